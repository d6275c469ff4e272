using System.Collections.Generic;
using StaticData;

/// <summary>
/// Mission navigation: marks the buttons that lead to a mission still in progress. The ids come
/// from the MissionNavigation table ("Daily_…", "Awaken_…", "SuperAwaken_…" are quest and mission
/// ids); an id is enabled while the option is on, its row is enabled and the player holds that
/// daily quest or awakening mission in the ACCEPTED state. The icons registered in iconList are
/// redrawn after every refresh.
/// </summary>
public class MissionNavigationMananger : SingletonMonoBehaviour<MissionNavigationMananger>
{
	public List<MissionNavigationIconController> iconList = new List<MissionNavigationIconController>();

	private HashSet<string> enableIdSet = new HashSet<string>();

	private bool isOn = true;

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
		// The option window stores the same key when it switches navigation on or off.
		isOn = bool.Parse(SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetStringAccount(PlayerPrefsManager.MissionNavigationSetting, "true"));
	}

	/// <summary>
	/// Switched by the option window, which calls RefreshMissionData afterwards.
	/// </summary>
	public bool On
	{
		get { return isOn; }
		set { isOn = value; }
	}

	public bool IsEnable(string id)
	{
		return isOn && enableIdSet.Contains(id);
	}

	/// <summary>
	/// Rebuilds the enabled ids from the table and the player's daily quests and awakening
	/// missions, then redraws every registered icon.
	/// </summary>
	public void RefreshMissionData()
	{
		enableIdSet.Clear();

		if (isOn && SingletonMonoBehaviour<StaticDataManager>.Instance.missionNavigationData != null)
		{
			foreach (NavigationData navigation in SingletonMonoBehaviour<StaticDataManager>.Instance.missionNavigationData.NavigationDataList)
			{
				if (navigation.enable && IsMissionInProgress(navigation))
				{
					enableIdSet.Add(navigation.id);
				}
			}
		}

		// Icons may disable themselves while redrawing, so a copy of the list is walked.
		foreach (MissionNavigationIconController icon in iconList.ToArray())
		{
			icon.SetIcon();
		}
	}

	public void OnRefreshAwakenMissionData()
	{
		RefreshMissionData();
	}

	/// <summary>
	/// isRefresh is true for the background refresh of the daily list and false for the list sent
	/// with the daily quest window; both replace the daily ids the same way.
	/// </summary>
	public void OnRefreshDailyMissionData(bool isRefresh)
	{
		RefreshMissionData();
	}

	private bool IsMissionInProgress(NavigationData navigation)
	{
		PlayerManager player = SingletonMonoBehaviour<PlayerManager>.Instance;

		// "SuperAwaken_" ids also contain "Awaken_", so both awakening kinds are looked up in the
		// one awakening mission list.
		if (navigation.IsAwaken || navigation.IsSuperAwaken)
		{
			if (player.awakeningMissionList == null)
			{
				return false;
			}
			return player.awakeningMissionList.Exists(obj => obj.questId == navigation.id && obj.questState == QuestState.ACCEPTED);
		}

		if (navigation.IsDaily)
		{
			if (player.dailyQuestList == null)
			{
				return false;
			}
			return player.dailyQuestList.Exists(obj => obj.QuestData.Id == navigation.id && obj.State == QuestState.ACCEPTED);
		}

		return false;
	}
}
