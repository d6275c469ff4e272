using UnityEngine;

public class Guild {
	/// <summary>
	/// Values are explicit and start at 1, so no member equals the enum default of 0. Keep each
	/// number fixed when adding members.
	/// </summary>
	public enum PushType
	{
		BATTLE_START = 1,
		BOSS_DEADLY = 2,
		BATTLE_TIMEUP = 3,
		REQUEST_ATTACK = 4,
		
	}
	/// <summary>
	/// 길드 ID
	/// </summary>
	public long guildId;
	
	/// <summary>
	/// 길드 명
	/// </summary>
	public string guildName;
	
	/// <summary>
	/// 마스터 명
	/// </summary>
	public string masterName;
	
	/// <summary>
	/// 생성 시간
	/// </summary>
	public long createdTime;
	
	/// <summary>
	/// 길드 메시지
	/// </summary>
	public string message;
	
	/// <summary>
	/// 길드 홍보 메시지
	/// </summary>
	public string messagePromo;
	
	/// <summary>
	/// 멤버 수
	/// </summary>
	public int memberCount;
	
	/// <summary>
	/// 자동가입 여부
	/// </summary>
	public bool autoAccept;
	
	/// <summary>
	/// 길드 레벨
	/// </summary>
	public int level;
	
	/// <summary>
	/// 기금
	/// </summary>
	public int activityPoint;
	
	/// <summary>
	/// 현재 경험치
	/// </summary>
	public int exp;

	/// <summary>
	/// 길드 보급품
	/// </summary>
	public int guildSupplies;

	/// <summary>
	/// 길드 승점 보상 수령 카운트
	/// </summary>
	public int victoryPoint;
}
