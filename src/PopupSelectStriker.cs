/*
 * Runs the popup for choosing a striker before a stage starts. Init clears the stage manager's
 * chosen striker, shows or hides the level lock, hands the list to the list controller and may
 * fire a tutorial step. Button clicks arrive through OnClickEvent, which either closes the popup,
 * starts the game through UISelectStageModeManager, or turns to the auto-start flow. Every button
 * plays its sound through setSound first.
 */
using System.Collections.Generic;
using Hall.Friend.UIStruct;
using StaticData;

public class PopupSelectStriker : PopupWindow
{
	public enum ButtonType
	{
		Button_Close = 0,
		Button_GameStart = 1,
		Button_AutoStart = 2
	}

	public StrickerListContoller strickerListContoller;

	public AutoStartSettingController autoStartController;

	public UnityEngine.GameObject levelLimit;

	public UIButton StageStartButton;

	private List<Hall.Friend.UIStruct.Striker> strikerList;

	public UILabel labelStrickerClose;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// The clicked object's name is parsed into ButtonType, so button objects must be named exactly
	/// like the enum members or Enum.Parse throws.
	/// </summary>
	private void OnClickEvent(UnityEngine.GameObject _go)
	{
		switch ((ButtonType)(int)System.Enum.Parse(typeof(ButtonType), ((UnityEngine.Object)_go).name))
		{
		case ButtonType.Button_Close:
			setSound("Sound/Prefab/UI/Button_Click");
			Hide();
			break;
		case ButtonType.Button_GameStart:
			setSound("Sound/Prefab/UI/Button_StageStart");
			// When auto-start is on and the inventory manager reports that it should stop at a
			// popup, the start button runs the auto-start flow instead of starting the game.
			if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart && SingletonMonoBehaviour<InventoryOverflowManager>.Instance.IsStopPopup())
			{
				OnAutoStartButtonClicked();
				break;
			}
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnGameStart();
			Hide();
			break;
		case ButtonType.Button_AutoStart:
			OnAutoStartButtonClicked();
			break;
		}
	}

	public void OnAutoStartButtonClicked()
	{
		setSound("Sound/Prefab/UI/Button_Click");
		// An active closeAutoStart object marks auto-start as locked, so a one-button notice with
		// the unlock level is shown and the popup stays open.
		if (SingletonMonoBehaviour<UISelectStageModeManager>.Instance.closeAutoStart.activeSelf)
		{
			string message = string.Format(Locale.Locale.Localize("UI.SelectStage.AutoStart.OpenLevel"), Constants.OPEN_AUTOSTART_LEVEL);
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.popupType = UISelectStageModeManager.PopupType.None;
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 20);
		}
		else
		{
			// Auto-start is unlocked, so its settings controller takes over and this popup hides.
			autoStartController.Init();
			Hide();
		}
	}

	/// <summary>
	/// Adds the sound component the first time it is needed, then sets the clip prefab and plays
	/// it.
	/// </summary>
	private void setSound(string prefabname)
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = prefabname;
		base.gameObject.GetComponent<UISoundController>().Play();
	}

	public void Init(List<Hall.Friend.UIStruct.Striker> _list)
	{
		labelStrickerClose.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_STRICKER);
		// Clears any earlier choice so no striker is carried over until the player selects one
		// again.
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.stricker = null;
		CharInfo currentCharacterInfo = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo;
		// The level-limit overlay shows for characters below level 9, for example level 8 shows it
		// and level 9 hides it.
		if ((int)currentCharacterInfo.level < 9)
		{
			levelLimit.SetActive(true);
		}
		else
		{
			levelLimit.SetActive(false);
		}
		strikerList = _list;
		strickerListContoller.OnSetListData(_list);
		// The tutorial hook runs only when at least one striker is offered.
		if (strikerList.Count > 0)
		{
			SingletonMonoBehaviour<TutorialManager>.Instance.OnOpenStrikerWindow();
		}
	}
}
