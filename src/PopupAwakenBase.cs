using System;
using System.Collections.Generic;
using UnityEngine;
using StaticData;
using Condition = StaticData.AwakenMission.Condition;

/// <summary>
/// Awakening mission window (UI/13.Panel_Awaken), one per scene, created on first use under
/// "Root Panel". The window's own component shows the awakening missions; the super-awakening
/// pages are further PopupAwakenBase components on the same object that follow the tab through
/// tabUpdated. Each component fills its own quest list.
/// </summary>
public class PopupAwakenBase : PopupWindow
{
	/// <summary>
	/// The value is stored in the "AwakenTab" preference, so the numbers must stay as they are.
	/// </summary>
	public enum AwakenTabType
	{
		Awaken = 0,
		AwakenPoint = 1,
		SuperAwaken = 2,
		SuperAwakenPoint = 3,
	}

	const string PREFAB_PATH = "UI/13.Panel_Awaken";

	public AwakenQuestListController awakenQuestListController;

	/// <summary>
	/// Shown by a page whose class has no missions of that kind yet, with toBeUpdatedLabel saying
	/// so. Every tab change hides it first.
	/// </summary>
	public GameObject toBeUpdated;

	public UILabel toBeUpdatedLabel;

	/// <summary>
	/// The tab toggles, in AwakenTabType order.
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>();

	public event Action<AwakenTabType> tabUpdated;

	private AwakenTabType tabType;

	private static PopupAwakenBase awakeningPopup;

	public static bool IsInit()
	{
		return awakeningPopup != null;
	}

	public static PopupAwakenBase GetAwakeningPopup()
	{
		if (awakeningPopup == null)
		{
			GameObject panel = Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
			GameObject rootPanel = GameObject.Find("Root Panel");
			// The window is the component of this exact class; the pages on the same object derive
			// from it.
			PopupAwakenBase[] popups = panel.GetComponents<PopupAwakenBase>();
			awakeningPopup = Array.Find(popups, obj => obj.GetType() == typeof(PopupAwakenBase)) ?? popups[0];
			awakeningPopup.transform.parent = rootPanel.transform;
			awakeningPopup.transform.localPosition = Vector3.zero;
			awakeningPopup.transform.localScale = Vector3.one;
		}
		return awakeningPopup;
	}

	/// <summary>
	/// Setting the tab stores it, selects its toggle and tells every page. The awakening tabs
	/// load the awakening missions here; the super-awakening pages load theirs on tabUpdated.
	/// </summary>
	public AwakenTabType TabType
	{
		get { return tabType; }
		set
		{
			tabType = value;
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetInt(PlayerPrefsManager.AwakenTab, (int)value);
			SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Save();

			if ((int)value < tabs.Count && tabs[(int)value] != null)
			{
				tabs[(int)value].value = true;
			}
			if (toBeUpdated != null)
			{
				toBeUpdated.SetActive(false);
			}

			if (value == AwakenTabType.Awaken || value == AwakenTabType.AwakenPoint)
			{
				awakenQuestListController.OnResetGrid();
				SingletonMonoBehaviour<AwakeningManager>.Instance.RequestAwakeningMissionList();
			}

			if (tabUpdated != null)
			{
				tabUpdated(value);
			}
		}
	}

	/// <summary>
	/// A tab's toggle (its onChange): the toggle turned on shows its tab, unless that tab is
	/// already shown (setting TabType turns its toggle on).
	/// </summary>
	public void OnChangeTab()
	{
		int index = tabs.IndexOf(UIToggle.current);
		if (UIToggle.current.value && index != (int)tabType)
		{
			TabType = (AwakenTabType)index;
		}
	}

	public virtual void OnSetData(List<AwakenQuest> list)
	{
		awakenQuestListController.OnSetListData(list);
	}

	public virtual void OnSetDataChange(string questId)
	{
		awakenQuestListController.OnSetDataChange(questId);
	}

	/// <summary>
	/// An awakening class (100 up to the super-awakening base) shows the awakening success
	/// window and closes this one.
	/// </summary>
	public virtual void OnAwakenResult(ClassData.ClassType classType)
	{
		if (classType >= ClassData.ClassType.GradiberserkerAwakening && classType < ClassData.ClassType.ClassType_Super_Awakening_Base)
		{
			GameObject awakenSuccessPopup = Instantiate(Resources.Load("UI/13.Panel_AwakenSuccess")) as GameObject;
			GameObject panel = GameObject.Find("Root Panel");
			AwakenSuccessController controller = awakenSuccessPopup.GetComponent<AwakenSuccessController>();

			controller.transform.parent = panel.transform;
			controller.transform.localPosition = Vector3.zero;
			controller.transform.localScale = Vector3.one;
			controller.gameObject.SetActive(true);
			controller.Init(AwakenSuccessController.AwakenType.Awaken);

			DestroyImmediate(this.gameObject);
		}
	}

	public virtual void OnPressedButtonMissionCompleteAll()
	{
		SingletonMonoBehaviour<AwakeningManager>.Instance.RequestAwakeningMissionCompleteAll();
	}

	/// <summary>
	/// Goes to the screen where the mission's condition is played; conditions met outside a
	/// particular screen (power, status, experience, monster kills) open stage selection.
	/// </summary>
	public void RequestAwakenQuestGo(AwakenQuest info)
	{
		Condition.Base condition = info.condition;
		string scene = StaticdataConstants.SELECT_STAGE;

		if (condition is Condition.MonsterWaveClear || condition is Condition.MonsterWavePoint)
		{
			scene = StaticdataConstants.SCENE_MONSTERWAVE;
		}
		else if (condition is Condition.WorldRaidPoint)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.showSelectWorldRaidBoss = true;
			scene = StaticdataConstants.CHANLLENGE_MODE;
		}
		else if (condition is Condition.ArenaWin)
		{
			SingletonMonoBehaviour<ArenaManager>.Instance.arenaType = ArenaManager.ArenaType.Arena;
			scene = StaticdataConstants.ARENA_OPPONENT;
		}
		else if (condition is Condition.TeamArenaWin)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.showSelectTeamArenaMemeber = true;
			scene = StaticdataConstants.ARENA_MODE;
		}
		else if (condition is Condition.TowerTrialClear)
		{
			scene = StaticdataConstants.SCENE_TOWERTRIAL;
		}
		else if (condition is Condition.Gamble)
		{
			scene = StaticdataConstants.SCENE_GAMBLE;
		}
		else if (condition is Condition.GemCrafting)
		{
			scene = StaticdataConstants.SCENE_SOCKET;
		}
		else if (condition is Condition.EquipExSuperiorLevel)
		{
			scene = StaticdataConstants.SCENE_ENHANCE;
		}
		else if (condition is Condition.Equipment)
		{
			scene = StaticdataConstants.SCENE_INVENTORY;
		}
		else if (condition is Condition.AwakenSkillLevelup)
		{
			scene = StaticdataConstants.SCENE_SKILL;
		}

		SceneLoader.Load(scene, null, true, false, null);
	}

	protected virtual void OnDestroy()
	{
		if (awakeningPopup == this)
		{
			awakeningPopup = null;
		}
	}
}
