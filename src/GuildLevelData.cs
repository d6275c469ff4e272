/// <summary>
/// 길드 레벨 한 단계. guildLevelDataList[레벨 - 1] 로 읽는다.
/// </summary>
[System.Serializable]
public class GuildLevelData
{
	public int MaxExp;

	public int MaxMemberCount;

	public int GuildMaxAP;
}
