/// <summary>
/// Shows the new mark when either the daily quest or the guide mission flag is set.
/// </summary>
public class ShortCutButtonDailyQuest : ShortCutButton
{
	void OnEnable()
	{
		SetNewMark( PlayerManager.Instance.IsDailyQuestNewMark || PlayerManager.Instance.IsGuideMissionNewMark );
	}
}
