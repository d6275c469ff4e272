/*
 * Runs the random gamble box screen. Init builds a GambleBoxController for RANDOM_BOX, loads sale
 * events and, outside the shop scene, fills the NPC and ticket labels. Clicking a box goes through
 * OnClickBox, which opens the select popup with a preview level taken from the current box level.
 * UI_RequestOpen checks socket inventory room and then calls the controller. UI_ResultOpen stores
 * the outcome and starts the opening animation, and UI_OpenMotionEnd_RequestOpen later applies the
 * balances and items and redraws the boxes. BoxInfos, currentBoxLevel, selectBoxId,
 * resultGambleBoxOpen, popupType and the shared StringBuilder carry state between these calls.
 */
using static Chatting;
using KritikaMobile.Network.Model;
using Lobby.GambleBox.UIStruct;
using Lobby.Inventory;
using StaticData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIGambleBoxManager : SingletonMonoBehaviour<UIGambleBoxManager>, IBackKeyResponse
{
	public enum BoxId
	{
		BronzeBox,
		SilverBox,
		GoldenBox,
		PlatinumBox,
		SpecialBox,
		WeaponBox,
		HeadBox,
		UpperBox,
		LowerBox,
		GloveBox,
		ShoeBox,
		EarringBox,
		NecklaceBox,
		RingBox,
		SocketBronzeBox,
		SocketSilverBox,
		SocketGoldenBox,
		SocketLegendaryBox
	}

	/// <summary>
	/// Names are compared as strings with box Ids in OnSetBoxInfos to find the per-part special
	/// boxes and their ticket labels.
	/// </summary>
	public enum SpecialBoxId
	{
		WeaponBox,
		HeadBox,
		UpperBox,
		LowerBox,
		GloveBox,
		ShoeBox,
		EarringBox,
		NecklaceBox,
		RingBox
	}

	/// <summary>
	/// Each value's name must equal the clicked GameObject's name, because OnClickButtonEvent
	/// parses the name into this enum.
	/// </summary>
	public enum ButtonType
	{
		Button_GoLobby,
		Button_Help
	}

	/// <summary>
	/// Records what the open popup is asking, so SendPopupOk and SendPopupNo know which scene to
	/// load. It is reset to None after an answer.
	/// </summary>
	public enum PopupType
	{
		None,
		Error,
		RequestOpenSlot,
		SocketInvenFull,
		RateApp
	}

	/// <summary>
	/// Holds the last open's outcome from UI_ResultOpen until UI_OpenMotionEnd_RequestOpen. This
	/// way gold, cash and items are applied only after the animation.
	/// </summary>
	private class ResultOfGambleBox
	{
		public int cash;

		public int gold;

		public List<Lobby.GambleBox.UIStruct.ResultOfGambleBox> items = new List<Lobby.GambleBox.UIStruct.ResultOfGambleBox>();
	}

	[HideInInspector]
	public UIGambleBoxManager.PopupType popupType;

	/// <summary>
	/// Scene widgets for each box. They are matched to BoxInfos entries by comparing
	/// boxId.ToString() with the entry Id.
	/// </summary>
	public List<GambleBoxContents> BoxList = new List<GambleBoxContents>();

	public List<CaratSaleEventController> SaleEventList = new List<CaratSaleEventController>();

	public UILabel labelNpcMsg;

	public UILabel labelSpecialTicketTitle;

	public PopupGambleBoxSelect PopupGambleBoxSelect;

	public GambleRandomBoxAniController PopupGambleItemGet;

	public GambleBoxUpGrade gambleBoxUpGrade;

	public GameObject PopupSpecialBox;

	public GameObject helpPopup;

	[HideInInspector]
	public StaticData.GambleBox.GambleBoxType currentGambleBoxType;

	[HideInInspector]
	public string currentGambleBoxId;

	/// <summary>
	/// Created in Init. UpdateByMail checks it for null because mail updates can arrive before Init
	/// has run.
	/// </summary>
	private GambleBoxController gambleBoxController;

	/// <summary>
	/// Assigned by reference from incoming GambleInfo lists. The SpecialBox entry that
	/// OnSetBoxInfos adds therefore goes into that same list object.
	/// </summary>
	private List<Lobby.GambleBox.UIStruct.GambleBox> BoxInfos = new List<Lobby.GambleBox.UIStruct.GambleBox>();

	private UIGambleBoxManager.ResultOfGambleBox resultGambleBoxOpen = new UIGambleBoxManager.ResultOfGambleBox();

	/// <summary>
	/// Box level from the latest GambleInfo. OnClickBox maps it to the preview level that each box
	/// tier shows.
	/// </summary>
	private int currentBoxLevel;

	/// <summary>
	/// Set by UI_RequestOpen and read later by UI_ResultOpen and the animation-end handler, so it
	/// must be set before an open result arrives.
	/// </summary>
	private GambleBoxController.BoxId selectBoxId;

	/// <summary>
	/// Keyed by event type name. Repeated special box discount controllers get numbered keys, which
	/// updateSaleEvent builds.
	/// </summary>
	private Dictionary<string, IUIGameEvent> SaleEventDictionary = new Dictionary<string, IUIGameEvent>();

	/// <summary>
	/// Scratch buffer shared by several methods. Each use first sets Length to 0.
	/// </summary>
	private StringBuilder builder = new StringBuilder();

	/// <summary>
	/// Sets up analytics, the controller and sale events in every scene. In the shop scene it
	/// returns before the NPC text, the special ticket title and the tutorial hook.
	/// </summary>
	public override void Init()
	{
		this.currentGambleBoxType = StaticData.GambleBox.GambleBoxType.RANDOM_BOX;
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
		SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackPageView("/GambleBox");
		this.gambleBoxController = new GambleBoxController(StaticData.GambleBox.GambleBoxType.RANDOM_BOX);
		this.gambleBoxController.OnPopupWindowOpen();
		this.updateSaleEvent();
		if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
		{
			return;
		}
		if (this.labelSpecialTicketTitle != null)
		{
			this.labelSpecialTicketTitle.text = Locale.Locale.Localize("UI.GambleBox.SpecialBoxTicketTitle");
		}
		this.OnSetNpcDialog();
		SingletonMonoBehaviour<TutorialManager>.Instance.OnEnterGambleBox();
	}

	public void OnClickButtonEvent(GameObject _go)
	{
		// Enum.Parse throws ArgumentException if the object's name is not a ButtonType name, so
		// the click sound is not reached in that case.
		switch ((UIGambleBoxManager.ButtonType)Enum.Parse(typeof(UIGambleBoxManager.ButtonType), _go.name))
		{
		case UIGambleBoxManager.ButtonType.Button_GoLobby:
			SceneLoader.LoadBack();
			break;
		case UIGambleBoxManager.ButtonType.Button_Help:
			this.helpPopup.GetComponent<PopupWindow>().Show();
			break;
		}
		// The sound component is added on first use and reused afterwards. The same pattern
		// appears before every sound played here.
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
	}

	/// <summary>
	/// Builds the NPC hint level from the player level. At 12: remainder 2, base 10, text "10". At
	/// 14: remainder 4, base 10, text "10,15". Any level below 5 gives "5".
	/// </summary>
	private void OnSetNpcDialog()
	{
		if (this.labelNpcMsg != null)
		{
			int level = SingletonMonoBehaviour<PlayerManager>.Instance.level;
			int remainder = level % 5;
			// level / 5 is already integer division, so for non-negative levels the floor keeps
			// the quotient. For 14 the result is 2 * 5 = 10.
			int levelBase = Mathf.FloorToInt((float)(level / 5)) * 5;
			string levelText = string.Empty;
			if (remainder == 4)
			{
				this.builder.Length = 0;
				this.builder.Append(levelBase);
				this.builder.Append(",");
				this.builder.Append(levelBase + 5);
				levelText = ((level >= 5) ? ((level % 5 != 0) ? this.builder.ToString() : levelBase.ToString()) : "5");
			}
			else
			{
				levelText = ((level >= 5) ? levelBase.ToString() : "5");
			}
			this.labelNpcMsg.text = string.Format(Locale.Locale.Localize("UI.GambleBox.NpcMessage"), levelText);
		}
	}

	public void UI_ResultShowWindow(GambleInfo _gambleInfo)
	{
		// Box widgets are refreshed first. currentBoxLevel is only updated when an upgrade panel
		// is present.
		this.OnSetBoxInfos(_gambleInfo.BoxInfos);
		if (this.gambleBoxUpGrade != null)
		{
			this.currentBoxLevel = _gambleInfo.BoxLevel;
			this.gambleBoxUpGrade.OnSetDataItem(StaticData.GambleBox.GambleBoxType.RANDOM_BOX, _gambleInfo.BoxExp, _gambleInfo.BoxTotalExp, _gambleInfo.BoxLevel, _gambleInfo.ExpUpGold, _gambleInfo.LevelUpGold);
		}
	}

	/// <summary>
	/// Uses the first SOCKET_TAB inventory. With 48 items, size 50 and openCount 3, 51 &gt; 50
	/// means full. If no socket inventory is found, it reports full, which blocks the open.
	/// </summary>
	private bool IsSocketInvenFull(int openCount)
	{
		List<AbstractInventoryController> inventories = SingletonMonoBehaviour<InventoryManager>.Instance.GetInventories();
		foreach (AbstractInventoryController current in inventories)
		{
			if (current.InvenType == ItemData.InventoryTabType.SOCKET_TAB)
			{
				return current.ItemCount + openCount > current.Size;
			}
		}
		return true;
	}

	public void OnClickBox(Lobby.GambleBox.UIStruct.GambleBox _info, Vector3 position, bool _isFree, float discountRatio)
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		// _info.Id must be a GambleBoxController.BoxId name, otherwise Enum.Parse throws before
		// any popup opens.
		GambleBoxController.BoxId boxId = (GambleBoxController.BoxId)Enum.Parse(typeof(GambleBoxController.BoxId), _info.Id);
		// Reset on every click, so only Silver and Golden boxes can pass the free flag to the
		// popup.
		this.PopupGambleBoxSelect.IsFree = false;
		int boxLevel = 0;
		switch (boxId)
		{
		case GambleBoxController.BoxId.BronzeBox:
			// Bronze previews min(level, 10): level 7 gives 7 and level 14 gives 10.
			if (this.currentBoxLevel < 10)
			{
				boxLevel = this.currentBoxLevel;
			}
			else
			{
				boxLevel = 10;
			}
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, this.gambleBoxController.GetGambleResultItem(_info.Id, boxLevel), discountRatio);
			break;
		case GambleBoxController.BoxId.SilverBox:
			// Silver uses 1 below level 10 and 10 above 20. Between those, (level - 1) % 10 + 1
			// gives 10→10, 11→1, 15→5, 20→10.
			if (this.currentBoxLevel < 10)
			{
				boxLevel = 1;
			}
			else if (this.currentBoxLevel > 20)
			{
				boxLevel = 10;
			}
			else
			{
				boxLevel = (this.currentBoxLevel - 1) % 10 + 1;
			}
			this.PopupGambleBoxSelect.IsFree = _isFree;
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, this.gambleBoxController.GetGambleResultItem(_info.Id, boxLevel), discountRatio);
			break;
		case GambleBoxController.BoxId.GoldenBox:
			// Golden cycles only above level 20: 21→1, 25→5, 30→10. Any lower level uses 1.
			if (this.currentBoxLevel > 20)
			{
				boxLevel = (this.currentBoxLevel - 1) % 10 + 1;
			}
			else
			{
				boxLevel = 1;
			}
			this.PopupGambleBoxSelect.IsFree = _isFree;
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, this.gambleBoxController.GetGambleResultItem(_info.Id, boxLevel), discountRatio);
			break;
		case GambleBoxController.BoxId.PlatinumBox:
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, this.gambleBoxController.GetGambleResultItem(_info.Id, 1), discountRatio);
			break;
		case GambleBoxController.BoxId.SpecialBox:
			this.PopupSpecialBox.GetComponent<PopupWindow>().Show();
			break;
		case GambleBoxController.BoxId.WeaponBox:
		case GambleBoxController.BoxId.HeadBox:
		case GambleBoxController.BoxId.UpperBox:
		case GambleBoxController.BoxId.LowerBox:
		case GambleBoxController.BoxId.GloveBox:
		case GambleBoxController.BoxId.ShoeBox:
			// Equipment part boxes pass no preview result. Outside the shop the popup is moved 170
			// units left here, and accessories are moved 290 units right below.
			if (!SingletonMonoBehaviour<UIShopManager>.IsInit)
			{
				position -= new Vector3(170f, 0f);
			}
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, null, discountRatio);
			break;
		case GambleBoxController.BoxId.EarringBox:
		case GambleBoxController.BoxId.NecklaceBox:
		case GambleBoxController.BoxId.RingBox:
			if (!SingletonMonoBehaviour<UIShopManager>.IsInit)
			{
				position += new Vector3(290f, 0f);
			}
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, null, discountRatio);
			break;
		case GambleBoxController.BoxId.SocketBronzeBox:
		case GambleBoxController.BoxId.SocketSilverBox:
		case GambleBoxController.BoxId.SocketGoldenBox:
		case GambleBoxController.BoxId.SocketLegendaryBox:
			// Checks room for one item before showing the popup. The shop manager's popupType is
			// also set, so whichever screen handles the answer knows it was a full socket
			// inventory.
			if (this.IsSocketInvenFull(1))
			{
				this.popupType = UIGambleBoxManager.PopupType.SocketInvenFull;
				Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
				if (SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.SocketInvenFull;
				}
				return;
			}
			this.PopupGambleBoxSelect.OnSetData(_info, this.BoxInfos, position, this.gambleBoxController.GetGambleResultItem(_info.Id, 1), discountRatio);
			break;
		}
	}

	/// <summary>
	/// Updates ticket labels for special part boxes, adds one combined SpecialBox entry, then
	/// pushes every entry to its matching widget.
	/// </summary>
	private void OnSetBoxInfos(List<Lobby.GambleBox.UIStruct.GambleBox> boxInfos)
	{
		this.BoxInfos = boxInfos;
		string chosenBoxName = string.Empty;
		int keyOrTicketCount = 0;
		int requiredItemCount = -1;
		int priceForCash = 0;
		foreach (Lobby.GambleBox.UIStruct.GambleBox current in boxInfos)
		{
			string[] names = Enum.GetNames(typeof(UIGambleBoxManager.SpecialBoxId));
			for (int i = 0; i < names.Length; i++)
			{
				string specialBoxName = names[i];
				// A special box with tickets gets a yellow count and a full-alpha sprite. A
				// special box without tickets gets grey text and alpha 0.6.
				if (specialBoxName.ToString() == current.Id)
				{
					// priceForCash is overwritten on every match, so after the loop it holds the
					// last matched special box's price.
					priceForCash = current.PriceForCash;
					// Only the first special box with tickets is chosen. If GloveBox has 0 and
					// ShoeBox has 2, ShoeBox supplies the count, the required count and the icon
					// "icon_ShoeBox".
					if (chosenBoxName == string.Empty && current.KeyOrTicketCount > 0)
					{
						chosenBoxName = specialBoxName;
						keyOrTicketCount = current.KeyOrTicketCount;
						requiredItemCount = current.RequiredItemCount;
						priceForCash = current.PriceForCash;
					}
					this.builder.Length = 0;
					this.builder.Append("Label_");
					this.builder.Append(specialBoxName);
					this.builder.Append("_TicketCnt");
					GameObject countLabel = GameObject.Find(this.builder.ToString());
					if (countLabel != null)
					{
						countLabel.GetComponent<UILabel>().text = ((current.KeyOrTicketCount <= 0) ? "[959595]" : "[f4fe58]") + current.KeyOrTicketCount.ToString();
						countLabel.GetComponentInChildren<UISprite>().alpha = ((current.KeyOrTicketCount <= 0) ? 0.6f : 1f);
					}
				}
			}
		}
		Lobby.GambleBox.UIStruct.GambleBox gambleBox = new Lobby.GambleBox.UIStruct.GambleBox(null);
		gambleBox.Id = GambleBoxController.BoxId.SpecialBox.ToString();
		gambleBox.KeyOrTicketId = GambleBoxController.BoxKeyId.Special_GambleBox_Key.ToString();
		gambleBox.KeyOrTicketCount = keyOrTicketCount;
		gambleBox.imgPath = "icon_" + chosenBoxName;
		// Falls back to the cash price when no chosen box gives a positive required count. This
		// includes the initial -1 when no special box has tickets, in which case the icon path is
		// just "icon_".
		gambleBox.RequiredItemCount = ((requiredItemCount <= 0) ? priceForCash : requiredItemCount);
		gambleBox.PriceForCash = priceForCash;
		this.BoxInfos.Add(gambleBox);
		foreach (Lobby.GambleBox.UIStruct.GambleBox boxInfo in this.BoxInfos)
		{
			foreach (GambleBoxContents boxContents in this.BoxList)
			{
				if (boxContents.boxId.ToString() == boxInfo.Id)
				{
					boxContents.OnSetData(boxInfo);
				}
			}
		}
	}

	public void UI_RequestOpen(string boxId, int count, bool isCash, bool isFree, int requiredCount)
	{
		// Stored before any check so the later result and animation handlers know which box was
		// opened.
		this.selectBoxId = (GambleBoxController.BoxId)Enum.Parse(typeof(GambleBoxController.BoxId), boxId);
		switch (this.selectBoxId)
		{
		case GambleBoxController.BoxId.SilverBox:
		case GambleBoxController.BoxId.GoldenBox:
			// A free open restarts the countdown only on the first widget for that box.
			if (isFree)
			{
				foreach (GambleBoxContents current in this.BoxList)
				{
					if (this.selectBoxId == current.boxId)
					{
						current.UpdateFreeBoxRemainTime(current.boxLevel);
						break;
					}
				}
			}
			break;
		case GambleBoxController.BoxId.SocketBronzeBox:
		case GambleBoxController.BoxId.SocketSilverBox:
		case GambleBoxController.BoxId.SocketGoldenBox:
		case GambleBoxController.BoxId.SocketLegendaryBox:
			// Socket boxes need room for the whole count. When the inventory is full, the popup is
			// shown and Open is never called.
			if (this.IsSocketInvenFull(count))
			{
				this.popupType = UIGambleBoxManager.PopupType.SocketInvenFull;
				Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 500, 300, "UI.Socket.RequestOpenSlot", 16);
				if (SingletonMonoBehaviour<UIShopManager>.IsInit)
				{
					SingletonMonoBehaviour<UIShopManager>.Instance.popupType = UIShopManager.PopupType.SocketInvenFull;
				}
				return;
			}
			break;
		}
		this.gambleBoxController.Open(boxId, count, isCash, isFree, requiredCount);
	}

	/// <summary>
	/// Runs when the opening animation ends. It shows the stored items, announces notable ones,
	/// then applies the stored balances and refreshes the boxes and sales.
	/// </summary>
	public void UI_OpenMotionEnd_RequestOpen()
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/GambleBox_OpenMotionEnd";
		base.gameObject.GetComponent<UISoundController>().Play();
		if (this.PopupGambleItemGet != null)
		{
			this.PopupGambleItemGet.OnSetData(StaticData.GambleBox.GambleBoxType.RANDOM_BOX, this.currentBoxLevel, this.selectBoxId, this.resultGambleBoxOpen.items);
		}
		foreach (Lobby.GambleBox.UIStruct.ResultOfGambleBox current in this.resultGambleBoxOpen.items)
		{
			ItemData itemData = SingletonMonoBehaviour<StaticDataManager>.Instance.itemInfo[current.ItemId];
			// Only items at or above the chat filter grade are announced, and enchant-group
			// equipment is skipped.
			if ((int)itemData.Grade >= (int)MessageFilterLevel.GainItemGrade && (itemData.EquipInfo == null || itemData.EquipInfo.Group != ItemData.Equip.EquipmentGroup.ENCHANT))
			{
				// The EventFrom value is parsed from the box's name, so each openable BoxId name
				// must also exist in EventFrom.
				ItemMessage message = new ItemMessage(itemData, (EventFrom)Enum.Parse(typeof(EventFrom), this.selectBoxId.ToString()), 0, 0);
				SingletonMonoBehaviour<MatriXClient>.Instance.SendRoomMessage(message.GetSendMessage());
			}
		}
		// These are assignments, not additions, so the stored values are used as the new totals.
		SingletonMonoBehaviour<PlayerManager>.Instance.gold = this.resultGambleBoxOpen.gold;
		SingletonMonoBehaviour<AccountManager>.Instance.Cash = this.resultGambleBoxOpen.cash;
		this.OnSetBoxInfos(this.BoxInfos);
		this.updateSaleEvent();
	}

	/// <summary>
	/// On success the result is only stored, and it is applied when the animation ends.
	/// NotEnoughGold offers the gold shop list. Any other error goes to a one-button popup.
	/// </summary>
	public void UI_ResultOpen(GambleBoxController.ErrorType errorType, ResultOfGambleBoxModel result)
	{
		if (errorType == GambleBoxController.ErrorType.None)
		{
			switch (this.currentGambleBoxType)
			{
			case StaticData.GambleBox.GambleBoxType.RANDOM_BOX:
				if (!base.gameObject.GetComponent<UISoundController>())
				{
					base.gameObject.AddComponent<UISoundController>();
				}
				base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/GambleBox_OpenMotionStart";
				base.gameObject.GetComponent<UISoundController>().Play();
				if (this.PopupGambleItemGet != null)
				{
					this.PopupGambleItemGet.Show();
					this.PopupGambleItemGet.Init(this.selectBoxId.ToString());
				}
				break;
			}
			this.resultGambleBoxOpen.gold = result.gold;
			this.resultGambleBoxOpen.cash = result.cash;
			List<Lobby.GambleBox.UIStruct.ResultOfGambleBox> list = new List<Lobby.GambleBox.UIStruct.ResultOfGambleBox>();
			foreach (ResultOfGambleBoxModel.Item current in result.getItemList)
			{
				list.Add(new Lobby.GambleBox.UIStruct.ResultOfGambleBox(current.itemId, current.count, current.enhanceLevel));
			}
			// A new list replaces the old one instead of clearing it. Any list already handed to
			// PopupGambleItemGet is not changed.
			this.resultGambleBoxOpen.items = list;
			return;
		}
		if (errorType == GambleBoxController.ErrorType.NotEnoughGold)
		{
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate
			{
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
			}, null);
			return;
		}
		// The message is the key prefix joined with the localized error type name, and the
		// combined text is not localized again.
		this.UI_OnShowPopup("UI.UIGambleManager.ErrorMessage." + Locale.Locale.Localize(errorType.ToString()));
	}

	public void UI_RequestExpUp()
	{
		this.gambleBoxController.AcquireExp();
	}

	public void UI_RequestLevelUp()
	{
		this.gambleBoxController.AcquireExpInBulk();
	}

	/// <summary>
	/// Handles experience purchases. On success it refreshes the level and the upgrade panel,
	/// without redrawing the boxes, and errors are handled as in UI_ResultOpen.
	/// </summary>
	public void UI_ResultCampaignFund(GambleBoxController.ErrorType errorType, GambleInfo _gambleInfo)
	{
		if (errorType == GambleBoxController.ErrorType.None)
		{
			this.currentBoxLevel = _gambleInfo.BoxLevel;
			this.gambleBoxUpGrade.OnSetDataItem(StaticData.GambleBox.GambleBoxType.RANDOM_BOX, _gambleInfo.BoxExp, _gambleInfo.BoxTotalExp, _gambleInfo.BoxLevel, _gambleInfo.ExpUpGold, _gambleInfo.LevelUpGold);
			return;
		}
		if (errorType == GambleBoxController.ErrorType.NotEnoughGold)
		{
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"), 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate
			{
				PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
			}, null);
			return;
		}
		this.UI_OnShowPopup("UI.UIGambleManager.ErrorMessage." + Locale.Locale.Localize(errorType.ToString()));
	}

	/// <summary>
	/// Only replaces the list. Widgets keep their old data until OnSetBoxInfos runs, which
	/// UpdateByMail does right after this call.
	/// </summary>
	public void UI_UpdateGambleInfo(GambleInfo _gambleInfo)
	{
		this.BoxInfos = _gambleInfo.BoxInfos;
	}

	public void OnHideSpecialBoxPopup()
	{
		this.PopupSpecialBox.GetComponent<PopupWindow>().Hide();
	}

	public void UI_GamebleBoxSetEndData()
	{
		this.gambleBoxUpGrade.OnSetEndData();
	}

	public void UI_OnShowPopup(string message)
	{
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 450, 300, message, 15);
	}

	public void UI_OnShowPopup(Popup.PopupSetType _type, string _str)
	{
		Popup.ShowPopup(_type, "Root Panel", 500, 300, _str, 20);
	}

	/// <summary>
	/// Acts on the popup's OK answer by popupType, then always resets it to None.
	/// </summary>
	private void SendPopupOk()
	{
		switch (this.popupType)
		{
		case UIGambleBoxManager.PopupType.None:
		case UIGambleBoxManager.PopupType.Error:
			break;
		case UIGambleBoxManager.PopupType.RequestOpenSlot:
			this.LoadScence(StaticdataConstants.SCENE_INVENTORY);
			break;
		case UIGambleBoxManager.PopupType.SocketInvenFull:
			this.LoadScence(StaticdataConstants.SCENE_SOCKET);
			break;
		case UIGambleBoxManager.PopupType.RateApp:
			Application.OpenURL(Constants.RATE_GOOGLE);
			break;
		}
		this.popupType = UIGambleBoxManager.PopupType.None;
	}

	private void SendPopupNo()
	{
		if (this.popupType == UIGambleBoxManager.PopupType.RequestOpenSlot)
		{
			// Below the pet unlock level, a one-button notice with a coloured level requirement is
			// shown instead of loading the pet scene. popupType stays Error and returns early, so
			// the reset below is skipped.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.accountMaxLevel < Constants.OPEN_PET_LEVEL)
			{
				this.popupType = UIGambleBoxManager.PopupType.Error;
				this.builder.Length = 0;
				this.builder.Append("[e10702]");
				this.builder.Append(Locale.Locale.Localize("UI.Status.Level"));
				this.builder.Append(" ");
				this.builder.Append(Constants.OPEN_PET_LEVEL);
				this.builder.Append("[-]");
				string str = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Pet"), "[e10702][" + Locale.Locale.Localize("UI.Lobby.Pet") + "][-]", this.builder.ToString());
				this.UI_OnShowPopup(Popup.PopupSetType.OneButton, str);
				return;
			}
			this.LoadScence(StaticdataConstants.SCENE_PET);
		}
		this.popupType = UIGambleBoxManager.PopupType.None;
	}

	private void LoadScence(string _scene)
	{
		// A start parameter is passed only for the shop scene, and it reads UIShopManager's
		// selected tab, so that instance must exist then.
		SceneLoader.Load(_scene, (_scene == StaticdataConstants.SCENE_SHOP) ? SingletonMonoBehaviour<UIShopManager>.Instance.selectedType.ToString() : null, true, false, null);
	}

	/// <summary>
	/// Rebuilds the key map. Three special box discount controllers get keys "TYPE", "TYPE0" and
	/// "TYPE1", leaving copyCount at 2. Any other type must appear once, because Dictionary.Add
	/// throws on a repeated key.
	/// </summary>
	private void updateSaleEvent()
	{
		this.SaleEventDictionary.Clear();
		int copyCount = 0;
		foreach (CaratSaleEventController current in this.SaleEventList)
		{
			if (current.type == GameEvent.GameEventType.GAMBLE_SPECIAL_BOX_CASH_DISCOUNT_RATE)
			{
				if (this.SaleEventDictionary.ContainsKey(current.type.ToString()))
				{
					this.SaleEventDictionary.Add(current.type.ToString() + copyCount, current);
					copyCount++;
				}
				else
				{
					this.SaleEventDictionary.Add(current.type.ToString(), current);
				}
			}
			else
			{
				this.SaleEventDictionary.Add(current.type.ToString(), current);
			}
		}
		foreach (GameEvent gameEvent in SingletonMonoBehaviour<AccountManager>.Instance.gameEventContainer.gameEventList)
		{
			if (this.SaleEventDictionary.ContainsKey(gameEvent.type.ToString()))
			{
				// Events for the four listed discount types go to their single controller. A
				// special box discount event goes to every numbered copy. Other matching types are
				// not applied here.
				if (gameEvent.type == GameEvent.GameEventType.GAMBLE_PLATINUM_BOX_CASH_DISCOUNT_RATE || gameEvent.type == GameEvent.GameEventType.GAMBLE_GOLDEN_BOX_CASH_DISCOUNT_RATE || gameEvent.type == GameEvent.GameEventType.GAMBLE_SOCKET_GOLDEN_BOX_CASH_DISCOUNT_RATE || gameEvent.type == GameEvent.GameEventType.GAMBLE_SOCKET_LEGENDARY_BOX_CASH_DISCOUNT_RATE)
				{
					this.SaleEventDictionary[gameEvent.type.ToString()].SetGameEvent(gameEvent);
				}
				else if (gameEvent.type == GameEvent.GameEventType.GAMBLE_SPECIAL_BOX_CASH_DISCOUNT_RATE)
				{
					string key = gameEvent.type.ToString();
					this.SaleEventDictionary[key].SetGameEvent(gameEvent);
					for (int i = 0; i < copyCount; i++)
					{
						key = gameEvent.type.ToString() + i;
						this.SaleEventDictionary[key].SetGameEvent(gameEvent);
					}
				}
			}
		}
	}

	/// <summary>
	/// Ticket counts from mailed items go into the controller first. Its gambleInfo is then copied
	/// into BoxInfos and redrawn.
	/// </summary>
	public void UpdateByMail(List<InventoryModel> itemList)
	{
		if (this.gambleBoxController == null)
		{
			return;
		}
		this.gambleBoxController.UpdateTicket(itemList);
		this.UI_UpdateGambleInfo(this.gambleBoxController.gambleInfo);
		this.OnSetBoxInfos(this.BoxInfos);
	}

	/// <summary>
	/// Keeps the screen on the back-key stack only while it is enabled.
	/// </summary>
	private void OnEnable()
	{
		this.PushStack();
	}

	private void OnDisable()
	{
		this.RemoveStack();
	}

	public void PushStack()
	{
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}

	public void RemoveStack()
	{
		// Skips removal when BackKeyManager reports that it is not initialized.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
		{
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}

	/// <summary>
	/// Looks up the lobby button by name and replays its click, so the back key goes back and plays
	/// the click sound.
	/// </summary>
	public void BackKeyResponse()
	{
		GameObject go = GameObject.Find("Button_GoLobby");
		this.OnClickButtonEvent(go);
	}
}
