/*
 * Runs the challenge-mode hub screen. On Start it locks or unlocks the tower trial and expedition
 * entries by level, asks the server for the scene's ranking data, and fills the rank, percentile
 * and top-ranker labels for monster wave, tower trial and world raid when the reply arrives.
 * Button clicks are mapped by the clicked object's name to a ButtonType and then load a scene,
 * open a sub-popup, or show a one-button notice explaining a lock. While the component is enabled
 * it sits on the back-key stack, so the back key acts like the lobby button.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using System;
using System.Text;
using UnityEngine;

public class UIChallengeModeManager : SingletonMonoBehaviour<UIChallengeModeManager>, IBackKeyResponse
{
	/// <summary>
	/// Member names must match the clicked GameObject names exactly, because OnClickButtonEvent
	/// turns the object name into this enum with Enum.Parse.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_Card,
		Button_MonsterWave,
		Button_TowerTrial,
		Button_WorldRaid,
		Button_WorldRaidHide,
		Button_Expedition,
		Button_Help
	}

	/// <summary>
	/// Records which notice is open. It is set before a popup is shown, and SendPopupOk and
	/// SendPopupNo reset it to None.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		NotEnoughMonsetWaveTicket,
		TowerTrialClosed
	}

	public PopupWorldRaidBossSelect PopupWorldRaidBossSelect;

	public UILabel labelMonsetWaveTicket;

	public UILabel labelMonsetWaveTopRanker;

	public UILabel labelMonsetWaveRank;

	public UILabel labelMonsetWaveTopRankerLeague;

	public UILabel labelMonsetWaveRankLeague;

	public UILabel titleMonsetWaveRankLeague;

	public UILabel labelTowerTrialTopRanker;

	public UILabel labelTowerTrialRank;

	public UILabel labelTowerTrialTopRankerLeague;

	public UILabel labelTowerTrialRankLeague;

	public UILabel titleTowerTrialRankLeague;

	public UILabel labelWorldRaidTopRanker;

	public UILabel labelWorldRaidRank;

	public UILabel labelWorldRaidTopRankerLeague;

	public UILabel labelWorldRaidRankLeague;

	public UILabel titleWorldRaidRankLeague;

	public UILabel labelExpeditionClear;

	public GameObject TowerTrialClose;

	public GameObject WorldRaidClose;

	public GameObject ExpeditionClose;

	public GameObject helpPopup;

	[SerializeField]
	public GameObject monsterWaveRankingReward;

	[SerializeField]
	public GameObject worldRaidRankingReward;

	[HideInInspector]
	public string userBossName = string.Empty;

	[HideInInspector]
	public bool isDamageCulcalation;

	[HideInInspector]
	public UIChallengeModeManager.PopupType popupType;

	/// <summary>
	/// One builder serves every click message. Each branch sets Length to 0 before appending, so no
	/// text from an earlier message leaks in.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	/// <summary>
	/// Holds the boss with the lowest MinimumLicenseLevel, chosen in OnSetWorldRaidInfo. It stays
	/// null until a server reply has been handled, and the world raid lock message reads its Name
	/// and level.
	/// </summary>
	private WorldRaidData closeWorldRaidData;

	public override void Init()
	{
	}

	private void Start()
	{
		// The request is asynchronous. The ranking labels and the world raid lock are filled later
		// in OnGetSceneChallenge, while the rest of Start runs at once.
		SingletonMonoBehaviour<NetworkManager>.Instance.RequestAuto("Scene/Challenge", MessageData.Data(new object[0]), new NetworkManager.OnResponse(OnGetSceneChallenge), new object[0]);
		RefreshTicketCount();
		SingletonMonoBehaviour<SoundManager>.Instance.BGMHelper.PlayLobbyBGM();
		TowerTrialClose.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level < Constants.OPEN_TOWERTRIAL_LEVEL);
		// The level label is found by its scene name and is only looked up while the lock overlay
		// is active.
		if (TowerTrialClose.activeSelf)
		{
			UILabel closeLevelLabel = GameObject.Find("Label_Closelevel").GetComponent<UILabel>();
			closeLevelLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_TOWERTRIAL_LEVEL.ToString());
		}
		// Expedition opens if any one character on the account has reached the level. An empty
		// character list keeps it locked.
		bool expeditionLocked = true;
		foreach (CharInfo characterInfo in SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList)
		{
			if ((int)characterInfo.level >= Constants.OPEN_EXPEDITION_ACCOUTLEVEL)
			{
				expeditionLocked = false;
				break;
			}
		}
		ExpeditionClose.SetActive(expeditionLocked);
		if (ExpeditionClose.activeSelf)
		{
			UILabel expeditionCloseLevelLabel = GameObject.Find("Label_ExpeditionCloselevel").GetComponent<UILabel>();
			expeditionCloseLevelLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_EXPEDITION_ACCOUTLEVEL.ToString());
		}
		OnGeExpeditionClearInfo();
		// The current character's base class name is localized and placed in brackets over all
		// three league rank columns.
		string className = Locale.Locale.Localize("UI.Class." + SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classData.GetBaseClassTypeName());
		titleMonsetWaveRankLeague.text = "[" + className + "]";
		titleTowerTrialRankLeague.text = "[" + className + "]";
		titleWorldRaidRankLeague.text = "[" + className + "]";
		setRewardInfoIcon();
	}

	private void OnGetMyMonsterWaveRankingInfo(RankingInfoModel model)
	{
		// Monster wave counts zero points as no record and shows "--" in both rank labels.
		// Otherwise the percentile is rank / cntRank * 100, so rank 25 of 1000 shows 2.50 with two
		// decimals. The league line uses rankLeague and cntRankLeague the same way.
		if (model.rankingInfo.point == 0L)
		{
			string noRecordText = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
			labelMonsetWaveRank.text = noRecordText;
			labelMonsetWaveRankLeague.text = noRecordText;
		}
		else
		{
			float rankPercent = (float)model.rankingInfo.rank / (float)model.rankingInfo.cntRank * 100f;
			labelMonsetWaveRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), model.rankingInfo.rank.ToString(), rankPercent.ToString("f2"));
			float leaguePercent = (float)model.rankingInfo.rankLeague / (float)model.rankingInfo.cntRankLeague * 100f;
			labelMonsetWaveRankLeague.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), model.rankingInfo.rankLeague.ToString(), leaguePercent.ToString("f2"));
		}
		labelMonsetWaveTopRanker.text = model.topRankerName;
		// A null league top ranker shows as empty text, while the overall top ranker name is
		// assigned as received.
		labelMonsetWaveTopRankerLeague.text = ((model.topLeagueRankerName != null) ? model.topLeagueRankerName : string.Empty);
	}

	private void UI_OnGetTowerRankingInfo(RankingInfoModel model)
	{
		// Tower trial decides "no record" from the floor reached, so a floor below 1 shows "--",
		// instead of checking points.
		if (model.rankingInfo.floor < 1)
		{
			string noRecordText = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
			labelTowerTrialRank.text = noRecordText;
			labelTowerTrialRankLeague.text = noRecordText;
		}
		else
		{
			float rankPercent = (float)model.rankingInfo.rank / (float)model.rankingInfo.cntRank * 100f;
			labelTowerTrialRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), model.rankingInfo.rank.ToString(), rankPercent.ToString("f2"));
			float leaguePercent = (float)model.rankingInfo.rankLeague / (float)model.rankingInfo.cntRankLeague * 100f;
			labelTowerTrialRankLeague.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), model.rankingInfo.rankLeague.ToString(), leaguePercent.ToString("f2"));
		}
		labelTowerTrialTopRanker.text = model.topRankerName;
		labelTowerTrialTopRankerLeague.text = ((model.topLeagueRankerName != null) ? model.topLeagueRankerName : string.Empty);
	}

	private void OnSetWorldRaidInfo()
	{
		// minLevel starts at the maximum character level. A boss whose minimum is not below it
		// never becomes closeWorldRaidData, and with an empty boss list the lock threshold stays
		// at the maximum level. Each boss entry is looked up in static data by its GameObject name
		// and gets its list position as its Index.
		int minLevel = Constants.MAX_CHARACTER_LEVEL;
		int i = 0;
		for (int count = PopupWorldRaidBossSelect.bossList.Count; i < count; i++)
		{
			WorldRaidData worldRaidData = SingletonMonoBehaviour<StaticDataManager>.Instance.worldRaidData[PopupWorldRaidBossSelect.bossList[i].name];
			PopupWorldRaidBossSelect.bossList[i].Index = i;
			PopupWorldRaidBossSelect.bossList[i].OnSetData(worldRaidData);
			// Because the comparison is strict, a tie keeps the earlier boss in the list as
			// closeWorldRaidData.
			if (minLevel > worldRaidData.MinimumLicenseLevel)
			{
				minLevel = worldRaidData.MinimumLicenseLevel;
				closeWorldRaidData = worldRaidData;
			}
		}
		OnSetLockWorldRaid(minLevel);
	}

	public void OnSetLockWorldRaid(int _min)
	{
		// The overlay shows when the player's level is below the lowest boss requirement. For
		// bosses needing 30 and 50, the minimum is 30, so a level 25 player sees the lock with
		// "30" as its level.
		WorldRaidClose.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.level < _min);
		if (WorldRaidClose.activeSelf)
		{
			UILabel closeLevelLabel = GameObject.Find("Label_WorldRaidCloselevel").GetComponent<UILabel>();
			closeLevelLabel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), _min.ToString());
		}
	}

	private void OnGetWorldRaidMyRankingInfo(WRRankingInfoModel info)
	{
		// A missing rankingInfo or a rank below 1 counts as no record. Unlike the other modes, the
		// overall top ranker name is also null-guarded here.
		if (info.rankingInfo == null || info.rankingInfo.rank < 1)
		{
			string noRecordText = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--");
			labelWorldRaidRank.text = noRecordText;
			labelWorldRaidRankLeague.text = noRecordText;
		}
		else
		{
			float rankPercent = (float)info.rankingInfo.rank / (float)info.rankingInfo.cntRank * 100f;
			labelWorldRaidRank.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), info.rankingInfo.rank.ToString(), rankPercent.ToString("f2"));
			float leaguePercent = (float)info.rankingInfo.rankLeague / (float)info.rankingInfo.cntRankLeague * 100f;
			labelWorldRaidRankLeague.text = string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), info.rankingInfo.rankLeague.ToString(), leaguePercent.ToString("f2"));
		}
		labelWorldRaidTopRanker.text = ((info.topRankerName != null) ? info.topRankerName : string.Empty);
		labelWorldRaidTopRankerLeague.text = ((info.topLeagueRankerName != null) ? info.topLeagueRankerName : string.Empty);
		// A negative seasonFinishTime sets isDamageCulcalation.
		isDamageCulcalation = (info.seasonFinishTime < 0);
		// The name is only overwritten when present, so a name taken earlier from
		// wrRankingInfoUserBoss survives a reply without one.
		if (info.bossName != null)
		{
			userBossName = info.bossName;
		}
		// The boss list and lock are refreshed before the popup receives the season and sequence.
		OnSetWorldRaidInfo();
		PopupWorldRaidBossSelect.OnSetSeasonInfo(info.season, info.sequence);
	}

	private void OnGeExpeditionClearInfo()
	{
		// The cleared-area count is expeditionMaxArea minus one. For example, 4 shows "3", and 1
		// or less shows "--".
		string clearedAreas = (SingletonMonoBehaviour<AccountManager>.Instance.expeditionMaxArea - 1 <= 0) ? "--" : (SingletonMonoBehaviour<AccountManager>.Instance.expeditionMaxArea - 1).ToString();
		labelExpeditionClear.text = string.Format(Locale.Locale.Localize("UI.Expedition.Region"), clearedAreas);
	}

	private void OnGetSceneChallenge(string response)
	{
		SceneChallengeModel sceneChallengeModel = JsonMapper.ToObject<SceneChallengeModel>(response);
		OnGetMyMonsterWaveRankingInfo(sceneChallengeModel.mwRankingInfo);
		UI_OnGetTowerRankingInfo(sceneChallengeModel.towerRankingInfo);
		// The user-boss name is set before wrRankingInfo is handled, and
		// OnGetWorldRaidMyRankingInfo may replace it with its own bossName.
		if (sceneChallengeModel.wrRankingInfoUserBoss != null)
		{
			userBossName = sceneChallengeModel.wrRankingInfoUserBoss.bossName;
		}
		OnGetWorldRaidMyRankingInfo(sceneChallengeModel.wrRankingInfo);
	}

	public void RefreshTicketCount()
	{
		labelMonsetWaveTicket.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount.ToString();
	}

	public void OnClickButtonEvent(GameObject _go)
	{
		// An object name that is not a ButtonType member makes Enum.Parse throw an
		// ArgumentException, and the click does nothing further.
		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
		case ButtonType.Button_GoLobby:
			SceneLoader.LoadBack();
			break;
		case ButtonType.Button_MonsterWave:
			LoadScene(StaticdataConstants.SCENE_MONSTERWAVE);
			break;
		case ButtonType.Button_TowerTrial:
			// Tower trial rechecks the level directly rather than reading the lock overlay's
			// state.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.level < Constants.OPEN_TOWERTRIAL_LEVEL)
			{
				popupType = PopupType.TowerTrialClosed;
				builder.Length = 0;
				// The bracketed hex and [-] tags colour the wrapped text in the label markup. The
				// level text and the mode name are both coloured this way.
				builder.Append("[e10702]");
				builder.Append(Locale.Locale.Localize("UI.Status.Level"));
				builder.Append(" ");
				builder.Append(Constants.OPEN_TOWERTRIAL_LEVEL.ToString());
				builder.Append("[-]");
				string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.TowerTrial"), "[e10702][" + Locale.Locale.Localize("UI.Challenge.TowerTrial") + "][-]", builder.ToString());
				UI_OnShowPopup(Popup.PopupSetType.OneButton, message);
			}
			else
			{
				LoadScene(StaticdataConstants.SCENE_TOWERTRIAL);
			}
			break;
		case ButtonType.Button_WorldRaid:
			// This branch relies on closeWorldRaidData having been set by a processed server
			// reply, since the message reads its Name and MinimumLicenseLevel.
			if (WorldRaidClose.activeSelf)
			{
				builder.Length = 0;
				builder.Append("[ff0000]");
				builder.Append(closeWorldRaidData.Name);
				builder.Append("[-]");
				string bossName = builder.ToString();
				builder.Length = 0;
				builder.Append("[ff0000]");
				builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), closeWorldRaidData.MinimumLicenseLevel.ToString()));
				builder.Append("[-]");
				string levelText = builder.ToString();
				string purpose = string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.CloseWorldRaid"), bossName, levelText);
				popupType = PopupType.Error;
				UI_OnShowPopup(Popup.PopupSetType.OneButton, purpose);
			}
			else
			{
				PopupWorldRaidBossSelect.Show();
			}
			break;
		case ButtonType.Button_WorldRaidHide:
			PopupWorldRaidBossSelect.OnHide();
			break;
		case ButtonType.Button_Expedition:
			if (ExpeditionClose.activeSelf)
			{
				// The expedition notice uses the shared builder only to hold a single formatted
				// string.
				builder.Length = 0;
				string openLevel = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_EXPEDITION_ACCOUTLEVEL.ToString());
				builder.Append(string.Format(Locale.Locale.Localize("UI.Challenge.ExpeditionClose"), openLevel));
				popupType = PopupType.Error;
				UI_OnShowPopup(Popup.PopupSetType.OneButton, builder.ToString());
			}
			else
			{
				LoadScene(StaticdataConstants.SCENE_EXPEDITION);
			}
			break;
		case ButtonType.Button_Help:
			helpPopup.GetComponent<PopupWindow>().Show();
			break;
		// The card button adds a UISoundController on first use, plays the click prefab, and opens
		// the functionality list for monster wave tickets on Root Panel. OnPlaySound repeats the
		// same sound steps.
		case ButtonType.Button_Card:
			if (!base.gameObject.GetComponent<UISoundController>())
			{
				base.gameObject.AddComponent<UISoundController>();
			}
			base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
			base.gameObject.GetComponent<UISoundController>().Play();
			PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.MONSTER_WAVE_TICKET, 100);
			break;
		}
	}

	/// <summary>
	/// Adds a UISoundController if none exists, then plays the button-click prefab through it.
	/// </summary>
	private void OnPlaySound()
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
	}

	public void LoadScene(string sceneName)
	{
		SceneLoader.Load(sceneName, null, true, false, null);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
	{
		// Every notice from this screen uses the same popup: 520 by 300 on Root Panel, with the
		// trailing value 20.
		Popup.ShowPopup(_type, "Root Panel", 520, 300, _str, 20);
	}

	private void setRewardInfoIcon()
	{
        // Only an entry whose status is 0 turns on an icon, and only for the MonsterWave and
        // WorldRaid keys. Icons are never switched off here.
        foreach (string key in SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo.Keys)
        {
            if (SingletonMonoBehaviour<PlayerManager>.Instance.RewardInfo.stageRewardInfo[key].status == 0)
            {
                if (key == "MonsterWave")
                {
                    monsterWaveRankingReward.SetActive(true);
                }
                else if (key == "WorldRaid")
                {
                    worldRaidRankingReward.SetActive(true);
                }
            }
        }
    }

	/// <summary>
	/// Closing the popup either way clears popupType, so later code sees no open notice.
	/// </summary>
	private void SendPopupOk()
	{
		popupType = PopupType.None;
	}

	private void SendPopupNo()
	{
		popupType = PopupType.None;
	}

	/// <summary>
	/// Enabling pushes this screen onto the back-key stack, and disabling removes it, so the stack
	/// tracks visibility.
	/// </summary>
	private void OnEnable()
	{
		PushStack();
	}

	private void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Removal is skipped when BackKeyManager is not initialised.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	/// <summary>
	/// The back key finds Button_GoLobby by name and routes it through the click handler, which
	/// calls SceneLoader.LoadBack.
	/// </summary>
	public void BackKeyResponse()
	{
		GameObject lobbyButton = GameObject.Find("Button_GoLobby");
		OnClickButtonEvent(lobbyButton);
	}
}
