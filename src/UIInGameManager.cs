/*
 * Forwards in-game UI events to the UI manager for the current stage, judged afresh on every call
 * from StageManager.CurrentStageType. isStage covers six stage types, which mostly go to
 * UIStageManager, and isArena covers three, which mostly go to UIArenaManager. The two sets are
 * disjoint, so paired if checks reach at most one manager, and a type in neither set gets nothing.
 * A few calls route further by exact type to per-mode managers for tower trial, guild tower, guild
 * war, raid, monster wave and team arena. While enabled, the object sits on the BackKeyManager
 * stack and answers the back key with a pause or confirm popup, recording that popup's purpose in
 * popupType.
 */
using Lobby;
using Lobby.Inventory;
using System.Collections.Generic;
using Stage;
using Stage.Quest.UIStruct;
using StaticData;
using UnityEngine;

public class UIInGameManager : SingletonMonoBehaviour<UIInGameManager>, IBackKeyResponse
{
	public enum PopupType
	{
		None,
		Error,
		OpenLevelCheck,
		GoToLobby
	}

	/// <summary>
	/// Written by BackKeyResponse before a two-button popup is shown and read by SendPopupOk, where
	/// only GoToLobby leads to an action.
	/// </summary>
	[HideInInspector]
	public PopupType popupType;

	/// <summary>
	/// Reads CurrentStageType up to six times per access; true for MONSTER_WAVE, NORMAL,
	/// TOWER_TRIAL, GUILD_TOWER, WORLD_RAID and GUILD_WAR.
	/// </summary>
	public bool isStage
	{
		get
		{
			return SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR;
		}
	}

	/// <summary>
	/// True for ARENA, RIVAL_BATTLE and TEAM_ARENA, none of which isStage lists, so at most one of
	/// the two properties is true.
	/// </summary>
	public bool isArena
	{
		get
		{
			return SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.ARENA || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.RIVAL_BATTLE || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA;
		}
	}

	public override void Init()
	{
		// System messages are set up on "Root Panel", the same panel name every popup in this
		// class uses.
		UISystemMessage.UI_Init("Root Panel");
	}

	/// <summary>
	/// Only stage types have a reward selection; arena types ignore the call.
	/// </summary>
	public void GoSelectReward()
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.GoSelectReward();
		}
	}

	/// <summary>
	/// The two checks are independent ifs, but because the sets never overlap, a click reaches at
	/// most one manager; for a type outside both sets, nothing handles it.
	/// </summary>
	private void OnClickButtonEvent(GameObject _go)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.OnClickButtonEvent(_go);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.OnClickButtonEvent(_go);
		}
	}

	public void SetSkillSlot()
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.SetSkillSlot();
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.SetSkillSlot();
		}
	}

	public void UI_OnSetPlayerInfo(PlayerController _playerController)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnSetPlayerInfo(_playerController);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnSetPlayerInfo(_playerController);
		}
	}

	public void UI_OnSetArenaOpponentInfo(ArenaOpponentController _playerController)
	{
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnSetArenaOpponentInfo(_playerController);
		}
	}

	public void UI_OnAddHpGauge(string _index, string _type, float _max, float _current)
	{
		UI_OnAddHpGauge(_index, _type, _max, _current, string.Empty);
	}

	/// <summary>
	/// Only the stage path receives name (string.Empty when called through the four-argument
	/// overload); the arena manager's call takes no name, so arena gauges ignore it.
	/// </summary>
	public void UI_OnAddHpGauge(string _index, string _type, float _max, float _current, string name)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnAddHpGauge(_index, _type, _max, _current, name);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnAddHpGauge(_index, _type, _max, _current);
		}
	}

	public void UI_OnRemoveHpGauge(string _index)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnRemoveHpGauge(_index);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnRemoveHpGauge(_index);
		}
	}

	public void UI_OnUpdateHpGaugePos(string _index, float _posx, float _posy)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnUpdateHpGaugePos(_index, _posx, _posy);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnUpdateHpGaugePos(_index, _posx, _posy);
		}
	}

	public void UI_OnUpdateHpGaugeValue(string _index, float _max, float _current)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnUpdateHpGaugeValue(_index, _max, _current);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnUpdateHpGaugeValue(_index, _max, _current);
		}
	}

	public void UI_OnAddMpGauge(string _index, string _type, float _max, float _current)
	{
	}

	public void UI_OnUpdateMpGaugeValue(string _type, float _max, float _current)
	{
		// Uses else-if, unlike the HP gauge calls, but since the sets are disjoint the outcome is
		// the same.
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnUpdateMpGaugeValue(_type, _max, _current);
		}
		else if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnUpdateMpGaugeValue(_type, _max, _current);
		}
	}

	/// <summary>
	/// Only stage types show experience; arena types get no update.
	/// </summary>
	public void UI_OnUpdateExpGaugeValue(float _max, float _current)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnUpdateExpGaugeValue(_max, _current);
		}
	}

	public void UI_OnShowDamage(float _value, float _posx, float _posy, FloatingHeader.HeaderType damageType, FloatingHeader.DefType defType)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowDamage(_value, _posx, _posy, damageType, defType);
		}
		else if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnShowDamage(_value, _posx, _posy, damageType, defType);
		}
	}

	/// <summary>
	/// The Ex skill state is forwarded on the stage path only.
	/// </summary>
	public void UI_OnSetExSkillState(bool _isEnabled)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnSetExSkillState(_isEnabled);
		}
	}

	public void UI_OnUseExSkill()
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnUseExSkill();
		}
	}

	public void UI_OnShowEventSkillButton(float hideDelay, float skillCoolTime)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowEventSkillButton(hideDelay, skillCoolTime);
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnShowEventSkillButton(hideDelay, skillCoolTime);
		}
	}

	public void UI_OnUseEvadeSkill()
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnUseEvadeSkill();
		}
		if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnUseEvadeSkill();
		}
	}

	public void UI_OnGetStartCount(string text)
	{
		if (isStage)
		{
			// The per-mode countdown goes to the mode's own manager, not UIStageManager; NORMAL
			// appears in isStage but has no branch here, so its countdown is dropped.
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
			{
				SingletonMonoBehaviour<UIMonsterWaveManager>.Instance.UI_OnGetStartCount(text);
			}
			else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
			{
				SingletonMonoBehaviour<UITowerTrialManager>.Instance.UI_OnGetStartCount(text);
			}
			else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
			{
				SingletonMonoBehaviour<UIGuildTowerInGameManager>.Instance.UI_OnGetStartCount(text);
			}
			else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
			{
				SingletonMonoBehaviour<UIGuildWarInGameManager>.Instance.UI_OnGetStartCount(text);
			}
			else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID)
			{
				SingletonMonoBehaviour<UIRaidInGameManager>.Instance.UI_OnGetStartCount(text);
			}
		}
		else if (isArena)
		{
			// TEAM_ARENA counts down on its own manager, while ARENA and RIVAL_BATTLE share
			// UIArenaManager.
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				SingletonMonoBehaviour<UITeamArenaManager>.Instance.UI_OnGetStartCount(text);
			}
			else
			{
				SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnGetStartCount(text);
			}
		}
	}

	public void UI_RequestPotionSlots()
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_RequestPotionSlots();
		}
	}

	public void UI_SetPotionSlot(List<SlotData> list)
	{
		// GUILD_WAR is a stage type but is excluded here, so this call never fills its potion
		// slots, even though UI_RequestPotionSlots still forwards for it.
		if (isStage && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_WAR)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_SetPotionSlot(list);
		}
	}

	public void OnUseItem(long itemId)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.OnUseItem(itemId);
		}
	}

	public void UI_OnGetMainQuestInfo(Stage.Quest.UIStruct.QuestInfo data)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnGetMainQuestInfo(data);
		}
	}

	public void OnSetStageBuffStage()
	{
		// Only NORMAL and MONSTER_WAVE show the stage buff; other stage types skip it.
		if (isStage && (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL || SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE))
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.OnSetStageBuffStage();
		}
	}

	public void UI_ShowStageEnter()
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_ShowStageEnter();
		}
	}

	public void EnablePlayerController()
	{
	}

	public void DisablePlayerController()
	{
	}

	/// <summary>
	/// Unlike most dispatchers, this checks exact types before isArena, and each type has its own
	/// handler. For example, MONSTER_WAVE calls StageManager.SetClear rather than a UI manager, and
	/// TOWER_TRIAL matches no branch and is not an arena type, so nothing happens.
	/// </summary>
	public void OnClear()
	{
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
		{
			// For NORMAL, the clear handling does not run while UIStageManager has
			// reconnectPopupShown set.
			if (!SingletonMonoBehaviour<UIStageManager>.Instance.reconnectPopupShown)
			{
				SingletonMonoBehaviour<UIStageManager>.Instance.OnClear();
			}
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
		{
			SingletonMonoBehaviour<StageManager>.Instance.SetClear();
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
		{
			SingletonMonoBehaviour<UITeamArenaManager>.Instance.OnClear();
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_TOWER)
		{
			SingletonMonoBehaviour<UIGuildTowerInGameManager>.Instance.OnClear();
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR)
		{
			SingletonMonoBehaviour<UIGuildWarInGameManager>.Instance.OnClear();
		}
		else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.WORLD_RAID)
		{
			SingletonMonoBehaviour<UIRaidInGameManager>.Instance.OnClear();
		}
		else if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.OnClear();
		}
	}

	public void UI_OnShowStageClear()
	{
		if (isStage)
		{
			// Reads the type from StageManager, whereas UI_OnShowStageFail takes it from the
			// caller.
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowStageClear(SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType);
		}
	}

	public void UI_OnShowStageFail(StageData.StageType stageType)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowStageFail(stageType);
		}
	}

	public void UI_OnShowArenaWin()
	{
		if (isArena)
		{
			// TEAM_ARENA results go to UITeamArenaManager, and ARENA and RIVAL_BATTLE results go
			// to UIArenaManager.
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				SingletonMonoBehaviour<UITeamArenaManager>.Instance.UI_OnShowArenaWin();
			}
			else
			{
				SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnShowArenaWin();
			}
		}
	}

	public void UI_OnShowArenaLose()
	{
		if (isArena)
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TEAM_ARENA)
			{
				SingletonMonoBehaviour<UITeamArenaManager>.Instance.UI_OnShowArenaLose();
			}
			else
			{
				SingletonMonoBehaviour<UIArenaManager>.Instance.UI_OnShowArenaLose();
			}
		}
	}

	public void UI_StartHpWarning(bool isOn)
	{
		if (isStage)
		{
			// Stage types use the stage manager's warning controller; among arena types,
			// TEAM_ARENA is left out and gets no warning.
			SingletonMonoBehaviour<UIStageManager>.Instance.lowHpWarningController.HpWarning(isOn);
		}
		else if (isArena && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TEAM_ARENA)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.lowHpWarningController.HpWarning(isOn);
		}
	}

	public void OnActivatedSkill(StaticData.Skill skill)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.OnActivatedSkill(skill);
		}
		else if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.OnActivatedSkill(skill);
		}
	}

	public void OnDeactivatedSkill(StaticData.Skill skill)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.OnDeactivatedSkill(skill);
		}
		else if (isArena)
		{
			SingletonMonoBehaviour<UIArenaManager>.Instance.OnDeactivatedSkill(skill);
		}
	}

	public void OnSetBuff(BuffData _buffData, int _buffLevel, bool _isOnOff)
	{
		// Buffs whose ShowUi is false never reach either manager, whatever the stage type.
		if (_buffData.ShowUi)
		{
			if (isStage)
			{
				SingletonMonoBehaviour<UIStageManager>.Instance.OnSetBuff(_buffData, _buffLevel, _isOnOff);
			}
			else if (isArena)
			{
				SingletonMonoBehaviour<UIArenaManager>.Instance.OnSetBuff(_buffData, _buffLevel, _isOnOff);
			}
		}
	}

	private void LoadScence(string _scene)
	{
		SceneLoader.Load(_scene, null);
	}

	/// <summary>
	/// Auto play is toggled only for stage types.
	/// </summary>
	public void ToggleAuto(bool active)
	{
		if (isStage)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_ToggleAutoPlayer(active);
		}
	}

	public void UI_OnSetTimerOnOff(bool _isOn)
	{
		// Checks the exact type rather than isStage, so every other type ignores the timer call.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			SingletonMonoBehaviour<UITowerTrialManager>.Instance.UI_OnSetTimerOnOff(_isOn);
		}
	}

	public void UI_OnSetTowerTrialFloor(int _floor)
	{
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			SingletonMonoBehaviour<UITowerTrialManager>.Instance.UI_OnSetTowerTrialFloor(_floor);
		}
	}

	public void UI_OnSetTowerTrialArea(Locale.Locale _name)
	{
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
		{
			SingletonMonoBehaviour<UITowerTrialManager>.Instance.UI_OnSetTowerTrialArea(_name);
		}
	}

	public void UI_OnShowMsgAcquiredItem(Item _item, int inGameAcquiredItemCount)
	{
		// Items of grade 0 produce no message; of the rest, only TOWER_TRIAL and NORMAL show one,
		// each on its own manager.
		if (_item.itemData.Grade != 0)
		{
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.TOWER_TRIAL)
			{
				SingletonMonoBehaviour<UITowerTrialManager>.Instance.UI_OnShowMsgAcquiredItem(_item, inGameAcquiredItemCount);
			}
			else if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.NORMAL)
			{
				SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowMsgAcquiredItem(_item, inGameAcquiredItemCount);
			}
		}
	}

	/// <summary>
	/// Runs every frame, and once the stage reports cleared, any frame with at least one touch
	/// calls OnClear, so clear handling waits for a touch. For MONSTER_WAVE, that means
	/// StageManager.SetClear followed by the reward screen with state CLEAR.
	/// </summary>
	private void Update()
	{
		if (isStage && SingletonMonoBehaviour<StageManager>.Instance.IsCleared() && Input.touchCount > 0)
		{
			OnClear();
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.MONSTER_WAVE)
			{
				SingletonMonoBehaviour<UIMonsterWaveManager>.Instance.UI_OnShowStageReward(StageManager.StageState.CLEAR);
			}
		}
	}

	private void SendPopupOk()
	{
		// Only GoToLobby acts, leaving the stage for the lobby scene; Error and OpenLevelCheck do
		// nothing, and None has no case.
		switch (popupType)
		{
		case PopupType.Error:
			break;
		case PopupType.OpenLevelCheck:
			break;
		case PopupType.GoToLobby:
			SingletonMonoBehaviour<StageManager>.Instance.ExitStage(StaticdataConstants.SCENE_LOBBY);
			break;
		}
	}

	private void SendPopupTitleOk(string index)
	{
		switch (popupType)
		{
		case PopupType.Error:
			break;
		case PopupType.OpenLevelCheck:
			break;
		}
	}

	private void SendPopupClose()
	{
	}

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
		// RemovePopup is called only when BackKeyManager reports IsInit, while PushStack has no
		// such check.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	public void BackKeyResponse()
	{
		// In a stage with the pause popup hidden, the back key opens it, calling Show and then
		// Init. If the pause popup is already open, isArena is false, so control falls to the last
		// branch and the quit-game popup appears instead.
		if (isStage && !SingletonMonoBehaviour<UIStageManager>.Instance.popupPause.gameObject.activeSelf)
		{
			SingletonMonoBehaviour<UIStageManager>.Instance.popupPause.Show();
			SingletonMonoBehaviour<UIStageManager>.Instance.popupPause.Init();
		}
		else if (isArena)
		{
			// Play is paused and popupType is set to GoToLobby for every arena type, but only
			// ARENA and RIVAL_BATTLE are shown the go-to-lobby popup.
			SingletonMonoBehaviour<UIArenaManager>.Instance.OnControlPause();
			popupType = PopupType.GoToLobby;
			if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TEAM_ARENA)
			{
				Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Pause.GoToLooby"), 100);
			}
		}
		else
		{
			// Stage types outside both sets land here too; with popupType set to GoToLobby,
			// SendPopupOk exits to the lobby.
			popupType = PopupType.GoToLobby;
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Back.QuitGame"), 100);
		}
	}
}
