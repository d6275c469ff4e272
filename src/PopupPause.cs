/*
 * Runs the in-stage pause popup, which freezes time and shows the stage title, the run's exp and
 * gold, the acquired items and a message chosen by stage type. Init picks the title and the
 * difficulty or grade suffix for each stage type, then formats the title label. Confirming plays a
 * click sound, restores time, calls AutoStart's click handler and leaves for a scene chosen by
 * stage type. Closing, by button or back key, plays the same sound, restores time and hides the
 * popup. While enabled the popup sits on the BackKeyManager stack, so the back key reaches
 * BackKeyResponse.
 */
using UnityEngine;

public class PopupPause : PopupWindow, IBackKeyResponse
{
	public enum ButtonType
	{
		Button_Yes,
		Button_No
	}

	public UILabel labelStageName;
	public UILabel labelQuest;
	public UILabel labelExpValue;
	public UILabel labelGoldValue;
	public UILabel labelPopupInfo;
	public PageListController itemSlotList;

	/// <summary>
	/// Reused across calls; its Length is reset to 0 before each use.
	/// </summary>
	private System.Text.StringBuilder builder = new System.Text.StringBuilder();

	public void Init()
	{
		gameObject.SetActive(true);

		TimeUtil.ChangeTimeScale(0f);

		string stageName = string.Empty;
		string difficulty = string.Empty;

		// The suffix has no leading space and is appended directly after the name; NORMAL yields
		// "/ [00bfff]" followed by the localized NORMAL text. The branches below may replace or
		// clear it.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty != StageData.StageDifficultyType.NULL)
		{
			difficulty = "/ [" + GetStageDifficultyColor(SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty) + "]" + Locale.Locale.Localize(GetStageDifficultytTxt(SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty));
		}

		// Every branch except GUILD_WAR sets stageName and labelPopupInfo. TOWER_TRIAL,
		// GUILD_TOWER and WORLD_RAID also clear the difficulty suffix, and TEAM_ARENA replaces it
		// with the opponent's grade.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
		{
			stageName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.monsterWaveGroupInfo[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID].Name;
			labelPopupInfo.text = Locale.Locale.Localize("UI.Pause.EndMonsterWave");
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
		{
			stageName = Locale.Locale.Localize("UI.ArenaMode.TeamArena");
			labelPopupInfo.text = Locale.Locale.Localize("UI.Pause.EndTeamArena");

			// The grade suffix is a color prefix from StaticFunctions plus the text for the key
			// "UI.Arena.Grade" followed by the grade value, so grade 3 reads the key
			// "UI.Arena.Grade3".
			difficulty = " / " + StaticFunctions.GetColorArenaGradeValue(SingletonMonoBehaviour<ArenaManager>.Instance.opponent.grade) + Locale.Locale.Localize("UI.Arena.Grade" + SingletonMonoBehaviour<ArenaManager>.Instance.opponent.grade.ToString());
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			// Floor 0 adds nothing; any other floor appends " - " plus the localized floor format
			// filled with the floor number.
			string floor = SingletonMonoBehaviour<UITowerTrialManager>.Instance.CurrentFloor == 0 ? string.Empty : " - " + string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), SingletonMonoBehaviour<UITowerTrialManager>.Instance.CurrentFloor.ToString());
			stageName = Locale.Locale.Localize("UI.Challenge.TowerTrial") + floor;
			difficulty = string.Empty;
			labelPopupInfo.text = Locale.Locale.Localize("UI.Pause.EndTowerTrial");
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
		{
			StaticData.GuildTowerData towerData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildTowerData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];
			// guildTowerFloor is treated as 1-based, so floor 1 reads FloorList element 0; the
			// value must be at least 1 for this index.
			StaticData.GuildTowerFloorData floorData = towerData.FloorList[SingletonMonoBehaviour<StageManager>.Instance.guildTowerFloor - 1];

			this.builder.Length = 0;
			this.builder.Append(towerData.Name.Localize());
			this.builder.Append(" ");
			this.builder.Append(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), SingletonMonoBehaviour<StageManager>.Instance.guildTowerFloor));
			stageName = builder.ToString();
			difficulty = string.Empty;
			labelPopupInfo.text = Locale.Locale.Localize("UI.GuildTower.Pause");
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
		{
			// Guild war sets only the info text; its title comes from the defender number further
			// down.
			labelPopupInfo.text = Locale.Locale.Localize("UI.Pause.GuildWar");
		}
        else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID)
        {
            StaticData.WorldRaidData raidData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.worldRaidData[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID];
            // A null raid entry gives an empty name. With useServerSetting the name is read from
            // the scene init values under "WorldRaidBossName", otherwise from the localized static
            // name.
            stageName = raidData != null ? raidData.useServerSetting ? SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["WorldRaidBossName"] : raidData.Name.Localize() : string.Empty;
            difficulty = string.Empty;
            labelPopupInfo.text = Locale.Locale.Localize("UI.Raid.InGame.Pause");
        }
		else
		{
			// Any other stage type, including NORMAL, uses the stage table name and the "end
			// stage" message.
			stageName = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.stageInfo[SingletonMonoBehaviour<StageManager>.Instance.CurrentStageID].Name;
			labelPopupInfo.text = Locale.Locale.Localize("UI.Pause.EndStage");
		}

		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
		{
			// The stored defender number is shown plus one, so a stored 0 is displayed as 1.
			int number = SingletonMonoBehaviour<DontDestroyOnLoadManager>.Instance.tempGuildWarDefender.number + 1;
			labelStageName.text = string.Format(Locale.Locale.Localize("UI.GuildWar.Defender.Number"), number.ToString());
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.IsSelectEliteStage)
		{
			// Elite stages show the name without the difficulty suffix.
			labelStageName.text = stageName;
		}
		else
		{
			labelStageName.text = stageName + difficulty;
		}

		labelExpValue.text = SingletonMonoBehaviour<ScoreManager>.Instance.exp.ToString();
		labelGoldValue.text = SingletonMonoBehaviour<ScoreManager>.Instance.gold.ToString();

		if (itemSlotList != null)
		{
			itemSlotList.InitItemList(SingletonMonoBehaviour<ItemManager>.Instance.GetAcquiredSlotItems());
		}
	}

	public void OnSetQuestInfo(string _info)
	{
		this.labelQuest.text = _info;
	}

	public void OnPressedButtonOk()
	{
		// The sound component is added on first use and reused on later presses.
		if (!this.gameObject.GetComponent<UISoundController>())
		{
			this.gameObject.AddComponent<UISoundController>();
		}

		this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		this.gameObject.GetComponent<UISoundController>().Play();

		// Time is restored before ExitStage is called.
		TimeUtil.ChangeTimeScale(1f);
		SingletonMonoBehaviour<UIStageManager>.Instance.AutoStart.OnClick();

		// Guild tower and guild war exit to their own scenes; every other type exits to the lobby.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
		{
			SingletonMonoBehaviour<StageManager>.Instance.ExitStage(StaticData.StaticdataConstants.SCENE_GUILDTOWER);
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
		{
			SingletonMonoBehaviour<StageManager>.Instance.ExitStage(StaticData.StaticdataConstants.SCENE_GUILDWARENTRANCE);
		}
		else
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				// Leaving a team arena through this button still records the AttendTeamArena daily
				// quest condition before going to the lobby.
				SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.AttendTeamArena);
			}

			SingletonMonoBehaviour<StageManager>.Instance.ExitStage(StaticData.StaticdataConstants.SCENE_LOBBY);
		}
	}

	/// <summary>
	/// Resumes the stage instead of leaving it: plays the click sound, restores time and hides the
	/// popup.
	/// </summary>
	public void OnPressedButtonClosed()
	{
		if (!this.gameObject.GetComponent<UISoundController>())
		{
			this.gameObject.AddComponent<UISoundController>();
		}

		this.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		this.gameObject.GetComponent<UISoundController>().Play();
		Locale.Locale.Localize("UI.Tex");
		TimeUtil.ChangeTimeScale(1f);

		Hide();
	}

	/// <summary>
	/// Same color and key tables as the death popup; unknown difficulties give "000000" and an
	/// empty key.
	/// </summary>
	private string GetStageDifficultyColor(StageData.StageDifficultyType _difficulty)
	{
		switch (_difficulty)
		{
			case StageData.StageDifficultyType.EASY:
				return "36e436";
			case StageData.StageDifficultyType.NORMAL:
				return "00bfff";
			case StageData.StageDifficultyType.HARD:
				return "f11f2e";
			case StageData.StageDifficultyType.HELL:
				return "ff0202";
			default:
				return "000000";
		}
	}

	private string GetStageDifficultytTxt(StageData.StageDifficultyType _difficulty)
	{
		switch (_difficulty)
		{
			case StageData.StageDifficultyType.EASY:
				return "UI.Common.EASY";
			case StageData.StageDifficultyType.NORMAL:
				return "UI.Common.NORMAL";
			case StageData.StageDifficultyType.HARD:
				return "UI.Common.HARD";
			case StageData.StageDifficultyType.HELL:
				return "UI.Common.HELL";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Pushing on enable and removing on disable keeps the popup registered with the back-key stack
	/// only while it is active.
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
		// Removal talks to the manager only when IsInit is true, while PushStack uses it
		// unconditionally.
		if(SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	/// <summary>
	/// The back key acts like the close button, resuming play, not like the exit button.
	/// </summary>
	public void BackKeyResponse()
	{
		OnPressedButtonClosed();
	}
}
