/// <summary>
/// 통계(Google Analytics)에 붙이는 사용자 정의 항목. 값은 통계 프로필에 등록된 번호(1부터)다.
/// </summary>
public class CustomDimension
{
	public enum DIMENSION
	{
		PLAYER_LEVEL = 1,
		PLAYER_POWER = 2,
		PLAYER_CLASS = 3,
		PLAYER_ATTEND = 4,
		EQUIP_LEVEL = 5,
		EQUIP_PART = 6,
	}
}
