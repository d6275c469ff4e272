/*
 * Runs the gamble box and manufacture screens: it links itself to its child popups, builds a
 * GambleBoxController for the box type chosen in the inspector, and sends player input to that
 * controller. UI_Request methods pass work to the controller, and UI_Result methods accept an
 * error code plus data to refresh box lists, the upgrade panel and result popups. Opening a box
 * takes two steps that share resultGambleBoxOpen: UI_ResultOpen starts the motion and stores the
 * reward, then UI_OpenMotionEnd_RequestOpen shows the items, applies gold and cash and refreshes
 * the boxes. popupType records which confirm popup is up, so Escape handling in Update and
 * SendPopupOk or SendPopupNo know what to close or which scene to load. Free silver and golden
 * boxes are timed from account timestamps that this class reads and resets.
 */
using System;

using KritikaMobile.Network.Model;

using UnityEngine;

using StaticData;
using Locale;
using Lobby.GambleBox.UIStruct;
using GambleBox = Lobby.GambleBox.UIStruct.GambleBox;

using System.Collections.Generic;
using LogUtil = FenberixLogger;

public partial class UIGambleManager : MonoBehaviour
{
	/// <summary>
	/// Records which confirm popup this screen has raised. Escape closes a raised popup, and
	/// SendPopupOk and SendPopupNo pick a scene from this value and then reset it to None.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		RequestOpenSlot,
		SocketInvenFull,
		RateApp
	}

	[HideInInspector]
	public PopupType popupType = PopupType.None;

	/// <summary>
	/// Result codes passed to the UI_Result methods. Only Success counts as success; on any other
	/// code, UI_ResultOpen shows the member name itself as the popup text.
	/// </summary>
	public enum ErrorType
	{
		Success,
		WrongBoxId,
		CantBuyByCash,
		NotEnoughKeyOrTicket,
		NotEnoughGold,
		NotEnoughCash,
		NotEnoughExp,
		CantUpgrade,
	}

	public enum LevelType
	{
		Bronze,
		Silver,
		Golden,
	}

	/// <summary>
	/// Member names must equal the GambleBox.Id strings, because ids become members through
	/// Enum.Parse, which throws ArgumentException for an unknown name. When a box is opened, its
	/// name is also parsed into GambleBoxController.BoxId.
	/// </summary>
	public enum BoxId
	{
		// BoxType.GAMBLE
		BronzeBox,
		SilverBox,
		GoldenBox,
		SpecialBox,
		WeaponBox,
		HeadBox,
		UpperBox,
		LowerBox,
		GloveBox,
		ShoeBox,
		
		// BoxType.MANUFACTURE
		WeaponMakingBox,
		HeadMakingBox,
		UpperMakingBox,
		LowerMakingBox,
		GloveMakingBox,
		ShoeMakingBox,
		EaringMakingBox,
		NecklaceMakingBox,
		RingMakingBox,

		// BoxType.Socket
		SocketBronzeBox,
		SocketSilverBox,
		SocketGoldenBox,

		//BoxType.PET
		PetSummonBox_Low,
		PetSummonBox_Middle,
		PetSummonBox_Rare,
		PetSummonBox_Legendary,
		PetSummonBox_Superior,
		PetSummonBox_Ticket_Low,
		PetSummonBox_Ticket_Middle,
		PetSummonBox_Ticket_Rare,
		PetSummonBox_Ticket_Legendary,
		PetSummonBox_Ticket_Superior,

		PetCombineBox_Low,
		PetCombineBox_Middle,
		PetCombineBox_High,
		PetCombineBox_Rare,
		PetCombineBox_Legendary,


		MeteorCombine_Low,
		MeteorCombine_Middle,
		MeteorCombine_High,
		MeteorCombine_Rare,
		MeteorCombine_Legendary,

		MeteorCombineEvo_Low,
		MeteorCombineEvo_Middle,
		MeteorCombineEvo_High,

	}

	/// <summary>
	/// These names serve as ingredientInfo keys and as reward ItemId strings. In RANDOM_BOX mode
	/// they are matched against the names of the ingredientItems objects.
	/// </summary>
	public enum BoxKeyId
	{
		// BoxType.GAMBLE
		Bronze_GambleBox_Key,
		Silver_GambleBox_Key,
		Golden_GambleBox_Key,
		Specia_GambleBox_Key,
		Weapon_GambleBox_Ticket,
		Head_GambleBox_Ticket,
		Upper_GambleBox_Ticket,
		Lower_GambleBox_Ticket,
		Glove_GambleBox_Ticket,
		Shoes_GambleBox_Ticket,

		// BoxType.Common
		CASH,

		// BoxType.Socket
		Socket_Bronze_GambleBox_Key,
		Socket_Silver_GambleBox_Key,
		Socket_Golden_GambleBox_Key,

	}

	/// <summary>
	/// Member names must equal the clicked GameObject's name, because OnClickButtonEvent parses
	/// that name into this enum.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_Help
	}

	/// <summary>
	/// Chooses the screen's mode, which the GAMBLE, RANDOM_BOX and MAKING branches below depend on.
	/// It is handed to the controller in Awake.
	/// </summary>
	public StaticData.GambleBox.GambleBoxType currentGambleBoxType;
	/// <summary>
	/// Created in Awake. Every UI_Request method goes through it, so it must exist before
	/// UI_RequestShowWindow runs.
	/// </summary>
	GambleBoxController gambleBoxController;

	public LoadingPage loadingController;

	public GambleItemGetPopup gambleItemGetPopup;
	public GambleManufactureGetPopup gambleManufactureGetPopup;
	public GambleBoxSelectPopup gambleBoxSelectPopup;
	public GambleRandomBoxAniController popupGambleItemGet;
	public GambleBoxUpGrade gambleBoxUpGrade;
	public GambleBoxOpenMotion gambleBoxOpenMotion;
	public GameObject specialBoxPopup;
	public GameObject helpPopup;

	/// <summary>
	/// The names of these objects are key ids. In RANDOM_BOX mode, each object's child label shows
	/// the held count over that item's possession limit.
	/// </summary>
	public List<GameObject> ingredientItems = new List<GameObject>();

	/// <summary>
	/// Indexed by TabMenuType value, so index 0 must be the item tab and index 1 the socket tab.
	/// </summary>
	public List<UIToggle> tabs = new List<UIToggle>();

	public GameObject boxItem;
	public GameObject boxSocket;
	public GameObject shopGambleList;
	public GameObject freeGambleBox;
	public GameObject newSocketKey;
	/// <summary>
	/// Each entry gets this manager in Awake. In GAMBLE mode, each entry also gets the GambleBox
	/// whose Id matches its own.
	/// </summary>
	public List<GambleBoxItem> BoxList = new List<GambleBoxItem>();


	[HideInInspector]
	public TabMenuType selectedType;

	/// <summary>
	/// The level within the current tier, set by OnSetUpGradeInfo_Item. levelType holds the
	/// localized name of the tier.
	/// </summary>
	[HideInInspector]
	public int level;
	[HideInInspector]
	public string levelType;

	/// <summary>
	/// True once the main inventory (type 0) is at capacity. It blocks opening non-socket boxes and
	/// choosing a manufacture grade.
	/// </summary>
	[HideInInspector]
	public bool isInvenFull;

	/// <summary>
	/// Set by UI_RequestOpen and read again when the open result arrives and when the motion ends;
	/// a later request overwrites it.
	/// </summary>
	BoxId selectBoxId;
	string boxNam;
	/// <summary>
	/// The raw box level from the server; OnClickBox uses it to pick the quality option.
	/// </summary>
	private int currentBoxLevel;
	/// <summary>
	/// Together with selectLevelType, this decides in UI_ResultOpen whether a free-box timer
	/// restarts.
	/// </summary>
	private bool isFreeLevelType;
	private LevelType selectLevelType;

	public ManufactureBoxPopup manufactureBoxPopup;
	public List<ManufactureRequiredItemInfo> requiredItemInfoList = new List<ManufactureRequiredItemInfo>();

	/// <summary>
	/// The grade of the last manufacture request. It is reused for the open motion, the result
	/// popup and the name of the broadcast event.
	/// </summary>
	private GambleBoxController.QualityType currentGrade;

	/// <summary>
	/// Holds the reward from UI_ResultOpen until the open motion ends. Its gold and cash are totals
	/// that overwrite the player's values.
	/// </summary>
	private ResultOfGambleBox resultGambleBoxOpen = new ResultOfGambleBox();
	/// <summary>
	/// The box list from the server. In GAMBLE mode, OnSetBoxInfos appends a synthesized special
	/// box to it.
	/// </summary>
	private List<GambleBox> BoxInfos = new List<GambleBox>();
	/// <summary>
	/// Maps a part name or key name to its GambleBox. It is rebuilt from empty on every
	/// OnSetBoxInfos call.
	/// </summary>
	public Dictionary<string, GambleBox> ingredientInfo = new Dictionary<string, GambleBox>();

	public UILabel npcMessage;

	public GambleBoxController GetGambleBoxController()
	{
		return gambleBoxController;
	}

	/// <summary>
	/// Holds a pending open result. It shadows the UIStruct type of the same name, so items names
	/// that type in full.
	/// </summary>
	private class ResultOfGambleBox
	{
		public int cash;
		public int gold;
		public List<Lobby.GambleBox.UIStruct.ResultOfGambleBox> items = new List<Lobby.GambleBox.UIStruct.ResultOfGambleBox>();
	}

	/// <summary>
	/// Order matters here: child popups get their back-reference first, then the controller is
	/// built, and only then is the window data requested through it. After that come the tutorial
	/// hook, the analytics page view, the NPC text, the inventory check and the tab wiring.
	/// </summary>
	void Awake()
	{
		if (gambleBoxUpGrade != null) gambleBoxUpGrade.Manager = this;
		if (gambleItemGetPopup != null) gambleItemGetPopup.Manager = this;

		if (gambleManufactureGetPopup != null) gambleManufactureGetPopup.Manager = this;
		if (gambleBoxSelectPopup != null) gambleBoxSelectPopup.Manager = this;
		if (popupGambleItemGet != null) popupGambleItemGet.Manager = this;
		if (gambleBoxOpenMotion != null) gambleBoxOpenMotion.Manager = this;
		if (manufactureBoxPopup != null) manufactureBoxPopup.Manager = this;
		// A null entry is skipped. The other items still get their manager, and setup goes on.
		foreach (GambleBoxItem item in BoxList)
		{
			if (item == null)
				continue;
			item.Manager = this;
		}

		gambleBoxController = new GambleBoxController(this, currentGambleBoxType);

		UI_RequestShowWindow();

		SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterGambleBox();

		if (Application.loadedLevelName == StaticdataConstants.SCENE_MANUFACTURE)
		{
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/Making");
			
			if(npcMessage != null)
			{
				string message = Locale.Locale.Localize("UI.GambleBox.Manufacture.NCP.Text");
				string strLevel;

				// Builds the level hint. Levels 3 and 4 show "5", multiples of 5 show themselves,
				// and other levels show the surrounding multiples of 5: level 17 gives "15,20" and
				// level 2 gives "0,5".
				if (SingletonMonoBehaviour<PlayerManager>.Instance.level == 3 || SingletonMonoBehaviour<PlayerManager>.Instance.level == 4)
					strLevel = "5";
				else if (SingletonMonoBehaviour<PlayerManager>.Instance.level % 5 == 0)
					strLevel = SingletonMonoBehaviour<PlayerManager>.Instance.level.ToString();
				else
					strLevel = (SingletonMonoBehaviour<PlayerManager>.Instance.level - SingletonMonoBehaviour<PlayerManager>.Instance.level % 5).ToString()
						+ "," + (SingletonMonoBehaviour<PlayerManager>.Instance.level - SingletonMonoBehaviour<PlayerManager>.Instance.level % 5 + 5).ToString();

				message += "\n" + String.Format(Locale.Locale.Localize("UI.GambleBox.Npc.LevelRange"), strLevel);
				npcMessage.text = message;
			}

		}
		else if(Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE)
		{
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/GambleBox");
		}

		// Sets isInvenFull from the current inventory before any box can be clicked.
		var inven = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventoriesInfo();
		UI_ResultInventoryInfo(inven);

		// Tabs are wired only when there is more than one. Null entries get no handler, but the
		// indexing below still expects entries at 0 and 1.
		if (tabs.Count > 1)
		{
			foreach (UIToggle item in tabs)
			{
				if (item != null)
				{
					EventDelegate.Add(item.onChange, OnSelectTab);
				}
			}

			// TabButtonController.Type carries the enum name that OnSetPage parses back.
			tabs[(int)TabMenuType.ItemBox].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.ItemBox.ToString();
			tabs[(int)TabMenuType.SocketBox].gameObject.GetComponent<TabButtonController>().Type = TabMenuType.SocketBox.ToString();

			tabs[(int)TabMenuType.ItemBox].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.GambleBox.Tab0");
			tabs[(int)TabMenuType.SocketBox].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize("UI.GambleBox.Tab1");
		}

		// Shows the new-socket-key marker while the player flag is set; opening the socket tab
		// clears both.
		if (newSocketKey != null)
			newSocketKey.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey);
	}

	/// <summary>
	/// Acts only when the toggle that raised the change is now on.
	/// </summary>
	private void OnSelectTab()
	{
		if (UIToggle.current.value == true)
		{
			string _selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
			OnSetPage(_selectedTabType);
		}
	}

	void OnSetPage(string _selectedTabType)
	{
		// Enum.Parse throws ArgumentException if the string is not a TabMenuType name.
		this.selectedType = (TabMenuType)Enum.Parse(typeof(TabMenuType), _selectedTabType);

		switch (this.selectedType)
		{
			case TabMenuType.ItemBox:
				gambleBoxUpGrade.OnSetDataItem();
				boxSocket.SetActive(false);
				boxItem.SetActive(true);
				if (npcMessage != null)
				{
					string message = Locale.Locale.Localize("UI.GambleBox.Npc.Text");
					string strLevel;

					// Same level hint as in Awake: level 20 shows "20" and level 23 shows "20,25".
					if (SingletonMonoBehaviour<PlayerManager>.Instance.level == 3 || SingletonMonoBehaviour<PlayerManager>.Instance.level == 4)
						strLevel = "5";
					else if (SingletonMonoBehaviour<PlayerManager>.Instance.level % 5 == 0)
						strLevel = SingletonMonoBehaviour<PlayerManager>.Instance.level.ToString();
					else
						strLevel = (SingletonMonoBehaviour<PlayerManager>.Instance.level - SingletonMonoBehaviour<PlayerManager>.Instance.level % 5).ToString()
							+ "," + (SingletonMonoBehaviour<PlayerManager>.Instance.level - SingletonMonoBehaviour<PlayerManager>.Instance.level % 5 + 5).ToString();

					message += "\n" + String.Format(Locale.Locale.Localize("UI.GambleBox.Npc.LevelRange"), strLevel);
					npcMessage.text = message;
				}
				break;

			case TabMenuType.SocketBox:
				gambleBoxUpGrade.OnSetDataSocket();
				boxItem.SetActive(false);
				boxSocket.SetActive(true);
				if (npcMessage != null)
				{
					string message = Locale.Locale.Localize("UI.GambleBox.Npc.Text");
					npcMessage.text = message;
				}
				// Visiting the socket tab counts as having seen the new socket keys.
				SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey = false;
				if (newSocketKey != null)
					newSocketKey.SetActive(false);
				break;
		}

		
	}


	void Update()
	{
		// The free-box marker shows only in the shop scene on shop tab 0, and only while the
		// golden or the silver free timer has run out (negative remaining time).
		if (freeGambleBox != null)
		{
			freeGambleBox.SetActive((Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
									&& ((int)SingletonMonoBehaviour<UIShopManager>.Instance.selectedType == 0)
									&& ((GetFreeBoxRemainTime(LevelType.Golden).TotalMilliseconds < 0) || (GetFreeBoxRemainTime(LevelType.Silver).TotalMilliseconds < 0))
									);
		}
		// Each Escape press closes one layer, in priority order. During a tutorial it does
		// nothing. Otherwise it closes, in order: the tooltip, a raised confirm popup, the buying
		// popup, the function list and help. Then come the gamble scene's result, select and
		// special popups, and the manufacture result and box popups; while the manufacture open
		// motion plays, nothing happens. With nothing open, it acts as the lobby button.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				GameObject tooltip = GameObject.Find("Tooltip");
				GameObject functionallyList = GameObject.Find("PopupFunctionallyList");
				GameObject popupItemBuying = GameObject.Find("PopupItemBuying");
				if (SingletonMonoBehaviour<TutorialManager>.Instance.CurrentTutorial != null)
					return;
				else
				{
					if (tooltip != null)
					{
						tooltip.GetComponent<Tooltip>().CloseTooltip();
					}
					else if (popupType != PopupType.None)
					{
						Popup.HidePopup("Popup");
						popupType = PopupType.None;
					}
					else if (popupItemBuying != null)
					{
						popupItemBuying.GetComponent<PopupItemBuying>().Hide();
					}
					else if (functionallyList != null)
					{
						functionallyList.GetComponent<PopupFunctionallyList>().Hide();
					}
					else if (helpPopup != null && helpPopup.activeSelf == true)
					{
						helpPopup.GetComponent<PopupWindow>().Hide();
					}

					else if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE && popupGambleItemGet.gameObject.activeSelf == true)
					{
						// The result popup closes only once its animation has reached Complete, so
						// Escape cannot cut the reveal short.
						if (popupGambleItemGet.currentStep == GambleRandomBoxAniController.StepIndex.Complete)
						{
							popupGambleItemGet.Hide();
						}
					}
					else if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE && gambleBoxSelectPopup.gameObject.activeSelf == true)
					{
						gambleBoxSelectPopup.Hide();
					}
					else if (Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE && specialBoxPopup.activeSelf == true)
					{
						specialBoxPopup.SetActive(false);
					}
					else if (Application.loadedLevelName == StaticdataConstants.SCENE_MANUFACTURE && gambleBoxOpenMotion.gameObject.activeSelf == true)
					{
						return;
					}
					else if (Application.loadedLevelName == StaticdataConstants.SCENE_MANUFACTURE && gambleManufactureGetPopup.gameObject.activeSelf == true)
					{
						gambleManufactureGetPopup.Hide();
					}
					else if (Application.loadedLevelName == StaticdataConstants.SCENE_MANUFACTURE && manufactureBoxPopup.gameObject.activeSelf == true)
					{
						manufactureBoxPopup.Hide();
					}
					else
					{
						// Needs an object named Button_GoLobby in the scene, because
						// OnClickButtonEvent parses that object's name.
						GameObject buttonExit = GameObject.Find("Button_GoLobby");
						OnClickButtonEvent(buttonExit);
					}
				}
			}
		}
	}

	/// <summary>
	/// Static, so callers without a reference can use it. It finds the manager by the object name
	/// UIGambleManager and does nothing if that object is absent.
	/// </summary>
	public static void SetPopupType(PopupType _popupType)
	{
		GameObject obj = GameObject.Find("UIGambleManager");
		if (obj != null)
		{
			obj.GetComponent<UIGambleManager>().popupType = _popupType;
		}
	}

	public void OnClickButtonEvent(GameObject _go)
	{
		switch ((ButtonType)Enum.Parse(typeof(ButtonType), _go.name))
		{
			case ButtonType.Button_GoLobby:
				// In the shop scene the back button is ignored, and no click sound plays, because
				// the method returns before reaching it.
				if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
				{
					return;
				}
				SceneLoader.LoadBack();
				break;

			case ButtonType.Button_Help:
				helpPopup.GetComponent<PopupWindow>().Show();
				break;
		}
		// Adds the sound component lazily; every UI sound in this class follows this pattern.
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
	}

	/// <summary>
	/// Refreshes isInvenFull first, so the full-inventory check uses current data. Socket boxes
	/// skip that check and test for socket space instead.
	/// </summary>
	public void OnClickBox(GambleBox _info, Vector3 position, bool _isFree)
	{
		var inven = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventoriesInfo();
		UI_ResultInventoryInfo(inven);

		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();
		BoxId _boxId = (BoxId)Enum.Parse(typeof(BoxId), _info.Id);
		if (isInvenFull &&
			_boxId != BoxId.SocketBronzeBox &&
			_boxId != BoxId.SocketSilverBox &&
			_boxId != BoxId.SocketGoldenBox)
		{
			popupType = PopupType.RequestOpenSlot;
			if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
			{
				SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.RequestOpenSlot;
			}
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.SelectStage.SelectOpenSlot", 16);
			GameObject popup = GameObject.Find("Popup");
			// The two buttons lead to the inventory and pet scenes, through SendPopupOk and
			// SendPopupNo.
			popup.GetComponent<Popup>().OnSetPopupInfo(Locale.Locale.Localize("UI.Lobby.Inventory"), "button_red", Locale.Locale.Localize("UI.Lobby.Pet"), "button_red");
			popup.GetComponent<Popup>().OnSetCloseButton(true);
			return;
		}

		// Reset on every click; only silver and golden boxes pass their free flag on.
		gambleBoxSelectPopup.IsFree = false;
		int qualityOption = 0;
		switch (_boxId)
		{
			case BoxId.BronzeBox:

				// Bronze caps the option at 10: level 7 gives 7 and level 14 gives 10.
				if (currentBoxLevel < 10)
				{
					qualityOption = currentBoxLevel;
				}
				else
				{
					qualityOption = 10;
				}

				gambleBoxSelectPopup.OnSetData(_info, BoxInfos, position, gambleBoxController.GetGambleResultItem(_info.Id, qualityOption));

				break;
			case BoxId.SilverBox:

				// Silver gives 1 below level 10 and 10 above level 20; otherwise it takes the
				// level within ten, so 15 gives 5, and both 10 and 20 give 10.
				if (currentBoxLevel < 10)
				{
					qualityOption = 1;
				}
				else if (currentBoxLevel > 20)
				{
					qualityOption = 10;
				}
				else
				{
					qualityOption = ((currentBoxLevel - 1) % 10) + 1;
				}

				gambleBoxSelectPopup.IsFree = _isFree;
				gambleBoxSelectPopup.OnSetData(_info, BoxInfos, position, gambleBoxController.GetGambleResultItem(_info.Id, qualityOption));

				break;
			case BoxId.GoldenBox:

				// Golden follows the level only above 20: 25 gives 5 and 30 gives 10. Level 20 and
				// below give 1.
				if (currentBoxLevel > 20)
				{
					qualityOption = ((currentBoxLevel - 1) % 10) + 1;
				}
				else
				{
					qualityOption = 1;
				}

				gambleBoxSelectPopup.IsFree = _isFree;
				gambleBoxSelectPopup.OnSetData(_info, BoxInfos, position, gambleBoxController.GetGambleResultItem(_info.Id, qualityOption));

				break;
			case BoxId.SpecialBox:
				specialBoxPopup.GetComponent<PopupWindow>().Show();
				break;
			case BoxId.WeaponBox:
			case BoxId.HeadBox:
			case BoxId.UpperBox:
			case BoxId.LowerBox:
			case BoxId.GloveBox:
			case BoxId.ShoeBox:
				// Part boxes are shown without a preview result.
				gambleBoxSelectPopup.OnSetData(_info, BoxInfos, position, null);
				break;
			case BoxId.SocketBronzeBox:
			case BoxId.SocketSilverBox:
			case BoxId.SocketGoldenBox:
				// Checks room for one socket here; the count-based check runs again in
				// UI_RequestOpen.
				if (IsSocketInvenFull(1))
				{
					popupType = PopupType.SocketInvenFull;
					Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
					return;
				}
				gambleBoxSelectPopup.OnSetData(_info, BoxInfos, position, gambleBoxController.GetGambleResultItem(_info.Id, 1));
				break;
		}
	}

	/// <summary>
	/// Reports whether openCount more items would overflow the socket tab. With 29 of 30 slots
	/// held, opening 1 fits; with 30 held, it does not. If no socket tab is listed, it reports
	/// full.
	/// </summary>
	bool IsSocketInvenFull(int openCount)
	{
		var inven = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventoriesInfo();
		foreach (var item in inven)
		{
			if (item.InvenType == ItemData.InventoryTabType.SOCKET_TAB)
			{
				return (item.ItemCount + openCount) > item.Size;
			}
		}

		return true;
	}

	public void UI_RequestShowWindow()
	{
		gambleBoxController.OnPopupWindowOpen();
	}

	/// <summary>
	/// Box infos are applied even without an upgrade panel; the upgrade step needs the panel. When
	/// both gold costs are negative, the panel gets its end state.
	/// </summary>
	public void UI_ResultShowWindow(GambleInfo _gambleInfo)
	{
		OnSetBoxInfos(_gambleInfo.BoxInfos);
		if (gambleBoxUpGrade == null)
			return;

		OnSetUpGradeInfo_Item(_gambleInfo.BoxExp, _gambleInfo.BoxTotalExp, _gambleInfo.BoxLevel, _gambleInfo.ExpUpGold, _gambleInfo.LevelUpGold);

		if (_gambleInfo.ExpUpGold < 0 && _gambleInfo.LevelUpGold < 0)
		{
			gambleBoxUpGrade.OnSetEndData();
			return;
		}
	}

	/// <summary>
	/// Stores the caller's list itself rather than a copy, so appending the special box also
	/// changes that list.
	/// </summary>
	void OnSetBoxInfos(List<GambleBox> boxInfos)
	{
		BoxInfos = boxInfos;
		ingredientInfo = new Dictionary<string, GambleBox>();

		// Gamble 전용
		if (currentGambleBoxType == StaticData.GambleBox.GambleBoxType.GAMBLE)
		{
			// The special box is synthesized from the part boxes. The first part box with tickets
			// supplies the count and the icon. The weapon box also supplies its required count and
			// cash price, but only if the loop reaches it before stopping.
			GambleBox special = new GambleBox(null);
			string imagePath = "icon_gamble_weapon";
			// 티켓 정보
			foreach (GambleBox info in boxInfos)
			{
				if (info.Id == BoxId.WeaponBox.ToString())
				{
					special.RequiredItemCount = info.RequiredItemCount;
					special.PriceForCash = info.PriceForCash;
					if (info.KeyOrTicketCount > 0)
					{
						special.KeyOrTicketCount = info.KeyOrTicketCount;
						imagePath = "icon_gamble_weapon";
						break;
					}
				}
				else if (info.Id == BoxId.UpperBox.ToString())
				{
					if (info.KeyOrTicketCount > 0)
					{
						special.KeyOrTicketCount = info.KeyOrTicketCount;
						imagePath = "icon_gamble_upper";
						break;
					}
				}
				else if (info.Id == BoxId.LowerBox.ToString())
				{
					if (info.KeyOrTicketCount > 0)
					{
						special.KeyOrTicketCount = info.KeyOrTicketCount;
						imagePath = "icon_gamble_lower";
						break;
					}
				}
				else if (info.Id == BoxId.HeadBox.ToString())
				{
					if (info.KeyOrTicketCount > 0)
					{
						special.KeyOrTicketCount = info.KeyOrTicketCount;
						imagePath = "icon_gamble_head";
						break;
					}
				}
				else if (info.Id == BoxId.GloveBox.ToString())
				{
					if (info.KeyOrTicketCount > 0)
					{
						special.KeyOrTicketCount = info.KeyOrTicketCount;
						imagePath = "icon_gamble_hand";
						break;
					}
				}
				else if (info.Id == BoxId.ShoeBox.ToString())
				{
					if (info.KeyOrTicketCount > 0)
					{
						special.KeyOrTicketCount = info.KeyOrTicketCount;
						imagePath = "icon_gamble_foot";
						break;
					}
				}
			}

			// Fixed ids make this entry match the SpecialBox item and its key.
			special.Id = BoxId.SpecialBox.ToString();
			special.KeyOrTicketId = BoxKeyId.Specia_GambleBox_Key.ToString();
			special.imgPath = imagePath;
			BoxInfos.Add(special);
		}

		// 박스 리스트
		foreach (GambleBox info in boxInfos)
		{
			foreach (GambleBoxItem item in BoxList)
			{
				switch (currentGambleBoxType)
				{
					case StaticData.GambleBox.GambleBoxType.GAMBLE:
						if (item.Id == info.Id)
						{
							item.OnSetData(info);
						}

						break;
				}
			}
			// A duplicate key in ingredientInfo.Add and an unknown id in Enum.Parse both throw
			// ArgumentException. The error is logged and the remaining boxes still load.
			try
			{
				OnSetIngredient(info);
			}
			catch (ArgumentException e)
			{
				LogUtil.Log(e);
			}
		}

		switch (currentGambleBoxType)
		{
			case StaticData.GambleBox.GambleBoxType.RANDOM_BOX:
				{
					foreach (GameObject item in ingredientItems)
					{
						if (item == null)
							continue;
						if (ingredientInfo.ContainsKey(item.name))
						{
							// Shows held over maximum, for example "3/10". itemInfo is indexed by
							// the object's name, so each of these names must be a known item id.
							int count = ingredientInfo[item.name].KeyOrTicketCount;
							int max = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[item.name].MaxPossessionLimit;
							var component = item.GetComponentInChildren<UILabel>();
							if (component != null)
								component.text = count.ToString() + "/" + max.ToString();
						}
					}

					break;
				}
			case StaticData.GambleBox.GambleBoxType.MAKING:
				{
					foreach (var item in requiredItemInfoList)
					{
						if (item == null)
							continue;
						// Each required-item view receives the whole map and picks its own part
						// from it.
						item.OnSetData(ingredientInfo);
					}

					break;
				}
		}
	}

	/// <summary>
	/// Splits the server level into a tier and a level within that tier: 1–10 is Bronze, 11–20
	/// Silver and above 20 Golden. For example, 15 becomes Silver 5 and 25 becomes Golden 5; the
	/// Golden formula wraps every 20 levels, so 41 gives 1.
	/// </summary>
	void OnSetUpGradeInfo_Item(int currentExp, int totalExp, int level, int expUpGold, int levelUpGold)
	{
		LevelType type = LevelType.Bronze;
		currentBoxLevel = level;
		this.level = level > 20 ? ((level - 21) % 20) + 1 : ((level - 1) % 10) + 1;
		if (level < 11)
		{
			type = LevelType.Bronze;
		}
		else if (10 < level && level < 21)
		{
			type = LevelType.Silver;
		}
		else if (20 < level)
		{
			type = LevelType.Golden;
		}

		// Localization keys combine the mode and the tier, for example
		// UI.GambleBox.LevelType.RANDOM_BOX.Silver.
		levelType = Locale.Locale.Localize("UI.GambleBox.LevelType." + currentGambleBoxType.ToString() + "." + type.ToString());

		string desc = Locale.Locale.Localize("UI.GambleBox.LevelType.Desc." + currentGambleBoxType.ToString() + "." + type.ToString());
		gambleBoxUpGrade.OnSetDataItem(currentGambleBoxType, currentExp, totalExp, level, expUpGold, levelUpGold);
	}

	/// <summary>
	/// The values double as indexes into tabs.
	/// </summary>
	public enum TabMenuType
	{
		ItemBox,
		SocketBox,
	}


	/// <summary>
	/// Stores the box and its free flag for UI_ResultOpen; golden and silver boxes also set the
	/// tier of the free timer. Socket boxes are stopped here if count more items would overflow the
	/// socket tab.
	/// </summary>
	public void UI_RequestOpen(string boxId, int count, bool isCash, bool isFree)
	{
		selectBoxId = (BoxId)Enum.Parse(typeof(BoxId), boxId);
		isFreeLevelType = isFree;
		switch (selectBoxId)
		{
			case BoxId.GoldenBox:
				selectLevelType = LevelType.Golden;
				break;
			case BoxId.SilverBox:
				selectLevelType = LevelType.Silver;
				break;
			case BoxId.SocketBronzeBox:
			case BoxId.SocketSilverBox:
			case BoxId.SocketGoldenBox:
				if (IsSocketInvenFull(count))
				{
					popupType = PopupType.SocketInvenFull;
					Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
					return;
				}
				break;
		}
		gambleBoxController.Open(boxId, count, isCash, isFree);
	}

	/// <summary>
	/// Manufacture open. The grade is kept for the motion, the result popup and the broadcast, and
	/// the start sound plays as the request goes out.
	/// </summary>
	public void UI_RequestOpen(string boxId, int count, GambleBoxController.QualityType grade)
	{
		selectBoxId = (BoxId)Enum.Parse(typeof(BoxId), boxId);
		currentGrade = grade;
		gambleBoxController.OpenManufacture(boxId, count, grade);
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/CraftComplete_Start";
		gameObject.GetComponent<UISoundController>().Play();
	}

	/// <summary>
	/// Runs after the open motion and depends on resultGambleBoxOpen having been filled by a
	/// successful UI_ResultOpen.
	/// </summary>
	public void UI_OpenMotionEnd_RequestOpen()
	{
		switch (currentGambleBoxType)
		{
			case StaticData.GambleBox.GambleBoxType.MAKING:
				gambleManufactureGetPopup.Show();
				gambleManufactureGetPopup.Init();
				gambleManufactureGetPopup.OnSetData(resultGambleBoxOpen.items, currentGrade);
				foreach (var item in resultGambleBoxOpen.items)
				{
					// itemInfo is indexed by each reward ItemId, so every such id must exist in
					// static data.
					ItemData addItem = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[item.ItemId];
					SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage(addItem);
					StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage(1f));
					// A manufactured socket key turns on the new-key marker shown on the socket
					// tab.
					if (item.ItemId == "Socket_Bronze_GambleBox_Key" ||
						item.ItemId == "Socket_Silver_GambleBox_Key" ||
						item.ItemId == "Socket_Golden_GambleBox_Key")
					{
						SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSocketkey = true;
					}
					// Items above grade 2 are announced in the room. The event name is
					// "Manufacture_" plus the grade, parsed into Chatting.EventFrom, so a member
					// must exist for every grade used.
					if ((int)addItem.Grade > 2)
					{
						var message = new ItemMessage(addItem, (Chatting.EventFrom)Enum.Parse(typeof(Chatting.EventFrom), "Manufacture_" + currentGrade.ToString()), 0);
						SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(message.GetSendMessage());
					}
				}
				if (!gameObject.GetComponent<UISoundController>())
				{
					gameObject.AddComponent<UISoundController>();
				}
				gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/CraftComplete_End";
				gameObject.GetComponent<UISoundController>().Play();
				break;
			case StaticData.GambleBox.GambleBoxType.RANDOM_BOX:
				if (!gameObject.GetComponent<UISoundController>())
				{
					gameObject.AddComponent<UISoundController>();
				}
				gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/GambleBox_OpenMotionEnd";
				gameObject.GetComponent<UISoundController>().Play();
				if (popupGambleItemGet != null)
				{
					// The animated popup is used when assigned; otherwise the plain popup is used.
					popupGambleItemGet.OnSetData((GambleBoxController.BoxId)Enum.Parse(typeof(GambleBoxController.BoxId), selectBoxId.ToString()), resultGambleBoxOpen.items);
				}
				else
				{
					gambleItemGetPopup.OnSetData(selectBoxId, resultGambleBoxOpen.items);
				}
				foreach (var item in resultGambleBoxOpen.items)
				{
					ItemData addItem = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[item.ItemId];
					if ((int)addItem.Grade > 2)
					{
						// Enchant-group equipment is not announced, even at a high grade.
						if (addItem.EquipInfo == null || addItem.EquipInfo.Group != ItemData.Equip.EquipmentGroup.ENCHANT)
						{
							var message = new ItemMessage(addItem, (Chatting.EventFrom)Enum.Parse(typeof(Chatting.EventFrom), selectBoxId.ToString()), 0);
							SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(message.GetSendMessage());
						}
					}
				}

				break;
		}
		// Gold and cash are set to the server totals rather than added to.
		SingletonMonoBehaviour<PlayerManager>.Instance.gold = resultGambleBoxOpen.gold;
		SingletonMonoBehaviour<AccountManager>.Instance.Cash = resultGambleBoxOpen.cash;
		// Refreshes the box counts from the stored list.
		OnSetBoxInfos(BoxInfos);
	}

	/// <summary>
	/// On success, it first starts the sound and the motion, then stores the reward, which the
	/// motion end reads later. A free open restarts the matching timer locally.
	/// </summary>
	public void UI_ResultOpen(ErrorType errorType, ResultOfGambleBoxModel result)
	{
		if (errorType == ErrorType.Success)
		{
			switch (currentGambleBoxType)
			{
				case StaticData.GambleBox.GambleBoxType.RANDOM_BOX:
					if (!gameObject.GetComponent<UISoundController>())
					{
						gameObject.AddComponent<UISoundController>();
					}
					gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/GambleBox_OpenMotionStart";
					gameObject.GetComponent<UISoundController>().Play();
					if (popupGambleItemGet != null)
					{
						popupGambleItemGet.Show();
						popupGambleItemGet.Init(selectBoxId.ToString());
						if (isFreeLevelType) UpdateFreeBoxRemainTime(selectLevelType);
					}
					else
					{
						gambleBoxOpenMotion.OnSetData((GambleBoxController.BoxId)Enum.Parse(typeof(GambleBoxController.BoxId), selectBoxId.ToString()), currentGrade);
						if (isFreeLevelType) UpdateFreeBoxRemainTime(selectLevelType);
					}
					break;
				case StaticData.GambleBox.GambleBoxType.MAKING:
					gambleBoxOpenMotion.OnSetData((GambleBoxController.BoxId)Enum.Parse(typeof(GambleBoxController.BoxId), selectBoxId.ToString()), currentGrade);
					break;
			}

			resultGambleBoxOpen.gold = result.gold;
			resultGambleBoxOpen.cash = result.cash;
			List<Lobby.GambleBox.UIStruct.ResultOfGambleBox> temp = new List<Lobby.GambleBox.UIStruct.ResultOfGambleBox>();
			foreach (var item in result.getItemList)
			{
				temp.Add(new Lobby.GambleBox.UIStruct.ResultOfGambleBox(item.itemId, item.count, item.enhanceLevel));
			}
			resultGambleBoxOpen.items = temp;
		}
		else
		{
			// The raw enum name, for example NotEnoughGold, becomes the popup text.
			UI_OnShowPopup(errorType.ToString());
		}
	}

	public void UI_RequestExpUp()
	{
		gambleBoxController.AcquireExp();
	}

	public void UI_RequestLevelUp()
	{
		gambleBoxController.Upgrade();
	}

	/// <summary>
	/// Handles the result of an experience or level purchase. When gold is short, it offers a jump
	/// to the gold shop list.
	/// </summary>
	public void UI_ResultCampaignFund(ErrorType errorType, GambleInfo _gambleInfo)
	{
		if (errorType == ErrorType.Success)
		{
			OnSetUpGradeInfo_Item(_gambleInfo.BoxExp, _gambleInfo.BoxTotalExp, _gambleInfo.BoxLevel, _gambleInfo.ExpUpGold, _gambleInfo.LevelUpGold);
		}
		else if (errorType == ErrorType.NotEnoughGold)
		{
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300,
				Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"),
				20,
				string.Empty,
				Locale.Locale.Localize("UI.Common.Yes"),
				Locale.Locale.Localize("UI.Common.No"),
				() =>
				{
					PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
				}, null);
		}
		else
		{
			// Other errors use a localized key built from the enum name.
			UI_OnShowPopup("UI.UIGambleManager.ErrorMessage." + errorType.ToString());
		}
	}

	/// <summary>
	/// Replaces the list without refreshing any view.
	/// </summary>
	public void UI_UpdateGambleInfo(GambleInfo _gambleInfo)
	{
		this.BoxInfos = _gambleInfo.BoxInfos;
	}

	public void OnHideSpecialBoxPopup()
	{
		specialBoxPopup.GetComponent<PopupWindow>().Hide();
		// Turns off whichever toggle in group 1 is active.
		UIToggle toggle = UIToggle.GetActiveToggle(1);
		toggle.value = false;
	}

	/// <summary>
	/// Grade button handler. It shows the same full-inventory prompt as OnClickBox. A disabled
	/// grade stops the handler only for accessories; other disabled parts still open the popup.
	/// </summary>
	void OnClickGrade(GameObject _go)
	{
		if (!gameObject.GetComponent<UISoundController>())
		{
			gameObject.AddComponent<UISoundController>();
		}
		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();

		if (isInvenFull)
		{
			popupType = PopupType.RequestOpenSlot;
			if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
			{
				SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.RequestOpenSlot;
			}
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.SelectStage.SelectOpenSlot", 16);
			GameObject popup = GameObject.Find("Popup");
			popup.GetComponent<Popup>().OnSetPopupInfo(Locale.Locale.Localize("UI.Lobby.Inventory"), "button_red", Locale.Locale.Localize("UI.Lobby.Pet"), "button_red");
			popup.GetComponent<Popup>().OnSetCloseButton(true);
			return;
		}

		var manufactureGrade = _go.GetComponent<ManufactureGrade>();
		if (manufactureGrade.disable == true)
		{
			switch (manufactureGrade.parts)
			{
				case ManufactureRequiredItemInfo.Parts.accessory:
					return;
			}
		}
		manufactureBoxPopup.OnSetData(manufactureGrade.parts, manufactureGrade.Grade, manufactureGrade.ticketCount);
	}

	/// <summary>
	/// Making boxes map to part names (weapon, armor, accessory), and gamble and socket boxes map
	/// to their key ids; other ids are ignored. Enum.Parse throws for ids outside BoxId.
	/// </summary>
	void OnSetIngredient(GambleBox info)
	{
		switch ((BoxId)Enum.Parse(typeof(BoxId), info.Id))
		{
			case BoxId.WeaponMakingBox:
				ingredientInfo.Add(ManufactureRequiredItemInfo.Parts.weapon.ToString(), info);
				break;
			case BoxId.LowerMakingBox:
				ingredientInfo.Add(ManufactureRequiredItemInfo.Parts.armor.ToString(), info);
				break;
			case BoxId.EaringMakingBox:
				ingredientInfo.Add(ManufactureRequiredItemInfo.Parts.accessory.ToString(), info);
				break;
			case BoxId.BronzeBox:
				ingredientInfo.Add(BoxKeyId.Bronze_GambleBox_Key.ToString(), info);
				break;
			case BoxId.SilverBox:
				ingredientInfo.Add(BoxKeyId.Silver_GambleBox_Key.ToString(), info);
				break;
			case BoxId.GoldenBox:
				ingredientInfo.Add(BoxKeyId.Golden_GambleBox_Key.ToString(), info);
				break;
			case BoxId.SocketBronzeBox:
				ingredientInfo.Add(BoxKeyId.Socket_Bronze_GambleBox_Key.ToString(), info);
				break;
			case BoxId.SocketSilverBox:
				ingredientInfo.Add(BoxKeyId.Socket_Silver_GambleBox_Key.ToString(), info);
				break;
			case BoxId.SocketGoldenBox:
				ingredientInfo.Add(BoxKeyId.Socket_Golden_GambleBox_Key.ToString(), info);
				break;
		}
	}

	public void UI_OnShowPopup(string message)
	{
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel",
			450,
			300,
			message,
			15);
	}

	/// <summary>
	/// Estimates the power change from equipping a random drop of the given part and grade. The
	/// drop is picked at the player's level rounded down to a multiple of 5, so 17 uses 15, and
	/// "Special" is read as Legendary. Returns 0 when there is no candidate; because the pick is
	/// random, repeated calls can give different results.
	/// </summary>
	public int GetPower(string _part, string _grade)
	{
		if (_grade == "Special")
		{
			_grade = "Legendary";
		}
		var _itemGrade = (ItemData.ItemGrade)Enum.Parse(typeof(ItemData.ItemGrade), _grade);
		var _itemPart = (ItemData.Equip.PartType)Enum.Parse(typeof(ItemData.Equip.PartType), _part);
		var _inputLevel = SingletonMonoBehaviour<PlayerManager>.Instance.level - (SingletonMonoBehaviour<PlayerManager>.Instance.level % 5);

		var _remainItem = SingletonMonoBehaviour<StaticDataManager>.Instance.itemDropEquipList.RetrieveRandom(_inputLevel, _itemPart, _itemGrade, ItemData.Equip.EquipmentGroup.NORMAL, SingletonMonoBehaviour<PlayerManager>.Instance.Player.ClassData.ItemCategoryAbleToEquip);

		if (_remainItem == null)
		{
			return 0;
		}

		var _beforePower = SingletonMonoBehaviour<PlayerManager>.Instance.GetPower();
		// Uses the status without the current item in that slot plus the candidate's status, so
		// the difference reflects a swap.
		var _addStatus = SingletonMonoBehaviour<PlayerManager>.Instance.GetTotalStatusExceptEquipPart(_itemPart) + _remainItem.EquipInfo.Status;
		var _resultPower = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetPower(_addStatus.AttackPower, _addStatus.Armor, _addStatus.CriticalChance, _addStatus.AttackDamage, _addStatus.ReceivingDamageReduction, _addStatus.HealthPoint, _addStatus.Mana);

		return _resultPower - _beforePower;
	}

	/// <summary>
	/// Only updates isInvenFull; if no type-0 entry is present, the previous value stays, and with
	/// several type-0 entries the last one wins.
	/// </summary>
	public void UI_ResultInventoryInfo(BetterList<Lobby.Inventory.UIStruct.InventoryInfo> invenInfo)
	{
		foreach (var item in invenInfo)
		{
			// Inventory type 0 is checked against its size. It counts as full once ItemCount
			// reaches Size.
			if ((int)item.InvenType == 0)
				isInvenFull = item.ItemCount >= item.Size;
		}
	}

	public void UI_GamebleBoxSetEndData()
	{
		gambleBoxUpGrade.OnSetEndData();
	}

	/// <summary>
	/// Confirm button handler, keyed on popupType; for Error it only closes. popupType always
	/// returns to None afterwards.
	/// </summary>
	void SendPopupOk()
	{
		switch (popupType)
		{
			case PopupType.Error:
				break;
			case PopupType.RequestOpenSlot:
				LoadScence(StaticdataConstants.SCENE_INVENTORY);
				break;
			case PopupType.SocketInvenFull:
				LoadScence(StaticdataConstants.SCENE_SOCKET);
				break;
			case PopupType.RateApp:
				Application.OpenURL(Constants.RATE_GOOGLE);
				break;
		}
		popupType = PopupType.None;
	}

	/// <summary>
	/// Cancel button handler: only the open-slot prompt acts, leading to the pet scene.
	/// </summary>
	void SendPopupNo()
	{
		switch (popupType)
		{
			case PopupType.RequestOpenSlot:
				LoadScence(StaticdataConstants.SCENE_PET);
				break;
		}
		popupType = PopupType.None;
	}

	/// <summary>
	/// The shop's selected tab is passed along only when the target is the shop scene.
	/// </summary>
	private void LoadScence(string _scene)
	{
		SceneLoader.Load(_scene, (_scene == StaticdataConstants.SCENE_SHOP) ? SingletonMonoBehaviour<UIShopManager>.Instance.selectedType.ToString() : null);
	}

	/// <summary>
	/// Time left until the next free box: golden is due 3 days after the last free one, silver 1
	/// day after, and a negative value means it is available. Bronze returns 999 days, so it never
	/// reads as available.
	/// </summary>
	public TimeSpan GetFreeBoxRemainTime(LevelType levelType)
	{
        if (levelType == LevelType.Golden)
        {
            return SingletonMonoBehaviour<AccountManager>.Instance.lastGoldBoxFree.AddDays(3).Subtract(TimeUtil.NowUtc());
        }
        else if (levelType == LevelType.Silver)
        {
            return SingletonMonoBehaviour<AccountManager>.Instance.lastSilverBoxFree.AddDays(1).Subtract(TimeUtil.NowUtc());
        }
        else return new TimeSpan(999, 0, 0, 0);
	}
	/// <summary>
	/// Restarts the free timer by stamping the current time; bronze is ignored.
	/// </summary>
	public void UpdateFreeBoxRemainTime(LevelType levelType)
	{
		if (levelType == LevelType.Golden)
			SingletonMonoBehaviour<AccountManager>.Instance.lastGoldBoxFree = TimeUtil.NowUtc();
		else if (levelType == LevelType.Silver)
			SingletonMonoBehaviour<AccountManager>.Instance.lastSilverBoxFree = TimeUtil.NowUtc();
	}
}
