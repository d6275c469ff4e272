/// <summary>
/// State of the character's (super) awakening mission list, as the server names it in
/// AwakenMissionListModel.status.
/// </summary>
public enum AwakenMissionListStatus
{
	NONE,           // 미션 없음 (아직 레벨이 안 됨)
	PROGRESS,       // 진행 중인 미션이 있음
	WAITING,        // 다음 미션 시작을 기다림 (nextMissionStart)
	LEVEL_MAX,      // 모든 미션을 마침
}
