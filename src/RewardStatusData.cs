/// <summary>
/// 시즌 보상 상태 (RewardInfoModel.StageInfo.status): 0 아직 받지 않음, 1 받음.
/// </summary>
public class RewardStatusData
{
	public enum Status
	{
		None = 0,
		Received = 1,
	}
}
