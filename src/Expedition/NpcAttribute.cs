/// <summary>
/// 원정 NPC 의 공격/방어 속성. 서버의 npcGroup 문자열(attack1, defense1 …)이 이 이름으로 온다.
/// </summary>
public enum NpcAttribute
{
	NONE,
	PHYSICAL,
	MAGICAL,
}
