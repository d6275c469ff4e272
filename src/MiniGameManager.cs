/*
 * Drives a set of NGUI lobby widgets: event reward rows, limited-package buttons, event list
 * entries, the friend list and its rows, lobby button placement with new-icon badges, and a
 * countdown for support buffs. Most components fill their labels from Locale keys built from
 * levels, indexes or enum values. They read shared game state through SingletonMonoBehaviour
 * instances such as PlayerManager, AccountManager and UILobbyManager. The friend list fills its
 * rows through UIScrollViewExternal, and each row reports clicks back to the FriendList on its
 * parent transform, which tracks the selection and forwards the chosen model to the friend popup.
 * Sending stamina to all friends goes out as a network request, and its response callback updates
 * the cached friend models and disables the matching rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Locale;
using StaticData;

public class EventGrowupRightItem : MonoBehaviour
{
	public GameObject LvObj;
	public GameObject LabelImmidiately;
	public UILabel LabelLv;
	public UILabel LabelTitle;
	public UILabel LabelTitle1;
	public UILabel LabelTitle2;
	public GameObject ButtonGet;
	public UILabel LabelProgress;
	public GameObject BgBlack;
	public GameObject Addition;
	public UISprite AddItem;
	public UILabel AddItemEnhance;
	public GameObject IconCarat;
	public GameObject IconInventory;
	public int level;
	
	private PopupEventGrowupLevel parent;
	
	/// <summary>
	/// Clears the three title labels, then fills the layout for the given level, and finally sets
	/// the claim button for the claim state.
	/// </summary>
	public void SetData(int level, bool isReceived, PopupEventGrowupLevel parent, bool product = false)
	{
		this.parent = parent;
		this.level = level;
		
		LabelTitle.text = string.Empty;
		LabelTitle1.text = string.Empty;
		LabelTitle2.text = string.Empty;
		
		// The reward key is the Cash key suffixed with the level, so level 40 reads
		// "UI.EventCustomized.CUSTOMIZED_GROWUP.Cash40". It is computed once and placed in
		// whichever title label the chosen layout uses.
		var reward = string.Format(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Cash" + level));
		// Level 0 is the immediate reward: no level badge or extra item, only the immediate marker
		// and the reward in the second title label.
		if (level == 0)
		{
			LvObj.SetActive(false);
			Addition.SetActive(false);
			
			LabelImmidiately.SetActive(true);
			
			LabelTitle2.text = reward;
		}
		else if (level == 1)
		{
			// Level 1 swaps the carat icon for the inventory icon and shows the inventory text
			// instead of a cash reward.
			IconCarat.SetActive(false);
			IconInventory.SetActive(true);
			LvObj.SetActive(false);
			Addition.SetActive(false);
			LabelImmidiately.SetActive(false);
			
			LabelTitle.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Inventory");
		}
		else
		{
			// Levels 2 and up show an "Lv." badge. Below 35 only the cash reward is shown; from 35
			// on an extra item icon named after the level appears, so level 40 uses sprite
			// "icon_lvup_40" with title lines from Cash40 and RewardLv40.
			LvObj.SetActive(true);
			LabelLv.text = "Lv." + level;
			
			if (level < 35)
			{
				LabelTitle.text = reward;
				
				Addition.SetActive(false);
			}
			else
			{
				Addition.SetActive(true);
				AddItem.spriteName = "icon_lvup_" + level;
				
				// Only level 65 writes the enhancement text; other levels leave the label as it
				// already is.
				if (level == 65)
				{
					AddItemEnhance.text = "+8";
				}
				
				LabelTitle1.text = reward;
				LabelTitle2.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.RewardLv" + level);
			}
		}
		
		// A claimed row hides the button, shows the Button2 text and turns on the black overlay. A
		// row above the player's current level hides the button and shows Button1. Otherwise the
		// button is shown so the reward can be claimed.
		if (isReceived)
		{
			ButtonGet.SetActive(false);
			LabelProgress.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button2");
			
			BgBlack.SetActive(true);
		}
		else if (SingletonMonoBehaviour<PlayerManager>.Instance.level < level)
		{
			ButtonGet.SetActive(false);
			LabelProgress.text = Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button1");
		}
		else
		{
			ButtonGet.SetActive(true);
		}
	}
	
	public void OnClickReceiveBtn()
	{
		// Claims go through the owning popup with this row's level, so SetData must have run first
		// to set both parent and level.
		parent.ClickSpecialReceive(level);
	}
}

/// <summary>
/// Shows one limited-package offer and buys it with cash when clicked; Price must be set before
/// Init, and ProductId before a click.
/// </summary>
public class EventLimitedButtons : MonoBehaviour
{
	public int index = 0;
	public UILabel labelTitle = null;
	public UILabel labelSubTitle = null;
	public UILabel labelPrice = null;
	public PopupEventLimited parent = null;
	public GameObject disabled;
	public List<UILabel> labelTypes = new List<UILabel>();
	public List<UILabel> labelValues = new List<UILabel>();
	
	private string productId = null;
	protected string price = null;
	
	/// <summary>
	/// Scratch buffer reused for every key; setting Length to 0 empties it before each key is
	/// built.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	
	public string ProductId
	{
		get
		{
			return productId;
		}
		set
		{
			productId = value;
		}
	}
	
	public string Price
	{
		get
		{
			return price;
		}
		set
		{
			price = value;
		}
	}
	
	/// <summary>
	/// Builds each Locale key from the package type and this button's index. For type T and index 2
	/// this gives "UI.T.2_Title", "UI.T.2_SubTitle", "UI.T.2_Type_0" and "UI.T.2_Value_0".
	/// </summary>
	public virtual void Init(LimitedPackageManager.LimitedPackageType type)
	{
		builder.Length = 0;
		builder.Append("UI.");
		builder.Append(type);
		builder.Append(".");

		string prefix = builder.ToString();

		if (labelTitle != null) {
			builder.Length = 0;
			builder.Append(prefix);
			builder.Append(index);
			builder.Append("_Title");
			labelTitle.text = Locale.Locale.Localize(builder.ToString());
		}
		
		if (labelSubTitle != null) {
			builder.Length = 0;
			builder.Append(prefix);
			builder.Append(index);
			builder.Append("_SubTitle");
			labelSubTitle.text = Locale.Locale.Localize(builder.ToString());			
		}

		if (labelPrice != null) {
			// The price label takes the Price string as it was set, without localization.
			labelPrice.text = price;
		}

		for (int i = 0, count = labelTypes.Count; i < count; i++) {
			
			if (labelTypes[i] != null) {
				builder.Length = 0;
				builder.Append(prefix);
				builder.Append(index);
				builder.Append("_Type_");
				builder.Append(i);
				labelTypes[i].text = Locale.Locale.Localize(builder.ToString());
			}
			// labelValues is indexed with the same i as labelTypes, so it needs at least as many
			// entries as labelTypes.
			if (labelValues[i] != null) {
				builder.Length = 0;
				builder.Append(prefix);
				builder.Append(index);
				builder.Append("_Value_");
				builder.Append(i);
				labelValues[i].text = Locale.Locale.Localize(builder.ToString());
			}
		}
	}

	public virtual void SetData(KritikaMobile.Network.Model.ProductInfoModel product)
	{
	}
	
	private void OnClick()
	{
		// Looks up the purchase info by ProductId in the static in-app purchase table, starts a
		// cash purchase, then closes the owning popup if one is linked.
		ShopController shopController = new ShopController();
		shopController.BuyByCash(SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo[productId]);
		
		if (parent != null)
		{
			parent.Hide();	
		}
	}
}

public class EventListContents : MonoBehaviour
{
	public int index = 0;
	public GameObject iconNew = null;
	public GameObject iconVip = null;
	public UILabel labelEventType = null;
	
	private PopupEventWindow.EventListType type;

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	/// <summary>
	/// Clears both badges first so a reused entry does not keep an old new icon, then fills the
	/// label for the given type; other types leave the label unchanged.
	/// </summary>
	public void OnSetData(PopupEventWindow.EventListType _type)
	{
		OnReset();
		System.Text.StringBuilder builder = new System.Text.StringBuilder();	
		type = _type;
		
		switch(type)
		{
		case PopupEventWindow.EventListType.ATTENDCOUNT:
		{
			if (SingletonMonoBehaviour<AccountManager>.Instance.isAttend)
			{
				iconNew.SetActive(true);
			}
			// The text is wrapped in an NGUI color tag, and "[-]" restores the previous color.
			builder.Append("[1e0909]");
			builder.Append(Locale.Locale.Localize("UI.Event.ATTENDCOUNT"));
			builder.Append("[-]");
			labelEventType.text = builder.ToString();
		}
			break;
		case PopupEventWindow.EventListType.VIP:
		{
			int curVipLevel = (int)(SingletonMonoBehaviour<AccountManager>.Instance.vipLevel);
			int maxVip = 1;
			
			// The VIP line is formatted with two arguments: the current VIP level and a max value
			// of 1.
			string string_VIP = string.Format(Locale.Locale.Localize("UI.Event.VIP"), curVipLevel.ToString(), maxVip.ToString());
			builder.Append("[1e0909]");
			builder.Append(string_VIP);
			builder.Append("[-]");
			labelEventType.text = builder.ToString();
		}
			break;
		}
	}
	
	private void OnClick()
	{
		switch(type)
		{
		case PopupEventWindow.EventListType.ATTENDCOUNT:
		{
			// The month comes from UTC shifted by the account's timezone offset in milliseconds,
			// giving a key such as "3". If the login reward table has no entry for that month, the
			// default month key is used so the lookup below finds data.
			string stMonth = System.DateTime.UtcNow.AddMilliseconds((double)SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset).Month.ToString();
			stMonth = StaticDataManager.Instance.loginRewardData.ContainKey(stMonth) ? stMonth : Constants.DEFAULT_REWARD_MONTH;

			UIEventAttend.UI_OnShowEventAttend("Root Panel", SingletonMonoBehaviour<AccountManager>.Instance.attendCount,
		                                             SingletonMonoBehaviour<AccountManager>.Instance.isAttend, SingletonMonoBehaviour<StaticDataManager>.Instance.loginRewardData[stMonth].LoginRewardList);
		}
			break;
		case PopupEventWindow.EventListType.VIP:
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnShowPopupEvent();
		}
			break;
		}
	}
	
	private void OnReset()
	{
		iconNew.SetActive(false);
		iconVip.SetActive(false);
	}
}

public class FriendList : MonoBehaviour
{
	public enum SendStaminaState
	{
		WAIT,
		READY,
		FINISH
	}

	/// <summary>
	/// Passed to UIScrollViewExternal.Init each time the rows are rebuilt.
	/// </summary>
	public GameObject FriendButton = null;
	
	/// <summary>
	/// Index of the selected row, or -1 when none; rows compare against it when filled so their
	/// highlight is restored.
	/// </summary>
	[HideInInspector]
	public int SelectedIndex = -1;
	
	public FriendListContents selectedFriendListContent = null;
	/// <summary>
	/// Set to READY once a send-all response has been passed to the lobby.
	/// </summary>
	public SendStaminaState mailState = SendStaminaState.FINISH;
	private PopupFriendWindow.TabMenuType selectTapType;
	
	private List<FriendModel> friendListData;
	private List<FriendApplyModel> friendApplyListData;

	void Awake()
	{
		friendListData = null;
		friendApplyListData = null;
	}
	
	public PopupFriendWindow.TabMenuType SelectTapType
	{
		get
		{
			return selectTapType;
		}
		set
		{
			selectTapType = value;
		}
	}
	
	/// <summary>
	/// The two list setters exclude each other: assigning one clears the other. This means at most
	/// one list is shown, and a selected index refers to one model type.
	/// </summary>
	public List<FriendModel> FriendListData
	{
		set
		{
			friendListData = value;
			friendApplyListData = null;
		}
	}

	public List<FriendApplyModel> FriendApplyListData
	{
		set
		{
			friendListData = null;
			friendApplyListData = value;
		}
	}
	
	/// <summary>
	/// Resets the selection and rebuilds the scroll view from whichever list is set. Outside the
	/// striker tab, a missing or empty list also clears the popup's character info with null.
	/// </summary>
	public void OnSetListData()
	{
		SelectedIndex = -1;
		
		if (friendListData != null)
		{
			FriendListScrollView();
		}
		
		else if (friendApplyListData != null)
		{
			FriendApplyListScrollView();
		}
		
		if (selectTapType != PopupFriendWindow.TabMenuType.SelectStriker)
		{
			if (friendListData != null && friendListData.Count > 0)
			{
				FriendListScrollView();
			}
			else
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.PopupFriendWindow.OnSetCharacInfo(null);
			}
			
			if (friendApplyListData != null && friendApplyListData.Count > 0)
			{
				FriendApplyListScrollView();
			}
			else
			{
				SingletonMonoBehaviour<UILobbyManager>.Instance.PopupFriendWindow.OnSetCharacInfo(null);
			}
		}
	}
	
	public void OnRemoveFriend(int index)
	{
		UIScrollViewExternal uiScrollView = gameObject.GetComponent<UIScrollViewExternal>();
		if (uiScrollView != null)
		{
			uiScrollView.RemoveItem(index);
		}
	}
	
	/// <summary>
	/// Sort comparer that orders rows by last access time, newest first, because b is compared to
	/// a.
	/// </summary>
	public static int recentLoginFriendSort(Transform a, Transform b)
	{
		FriendListContents aFriendListContents = a.GetComponent<FriendListContents>();
		FriendListContents bFriendListContents = b.GetComponent<FriendListContents>();
		
		return bFriendListContents.GetLastAccessTime.CompareTo(aFriendListContents.GetLastAccessTime);
	}
	
	/// <summary>
	/// Highlights the row whose Index matches and clears all the others. The same index picks the
	/// model from the active list, so row indexes must match list positions, as the scroll view
	/// callbacks set them.
	/// </summary>
	public void OnSelecFriendListContents(int _index)
	{
		FriendListContents[] contents = gameObject.GetComponentsInChildren<FriendListContents>();
		
		foreach (FriendListContents content in contents)
		{
			if (content.Index == _index)
			{
				content.IsSelected = true;
				SelectedIndex = _index;
				selectedFriendListContent = content;
				
				if (friendListData != null)
				{
					SingletonMonoBehaviour<UILobbyManager>.Instance.PopupFriendWindow.OnSetCharacInfo(friendListData[_index]);
				}
				else if (friendApplyListData != null)
				{
					SingletonMonoBehaviour<UILobbyManager>.Instance.PopupFriendWindow.OnSetFriendApply(friendApplyListData[_index]);
				}
			}
			else
			{
				content.IsSelected = false;
			}
		}
	}
	
	public void SendStaminaAll() 
	{
		// Asks the server to send stamina mail to all friends; the reply is handled in
		// OnSendStaminaAll.
		SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto("Mail/SendAll",
			MessageData.Data("MailType", Mail.Type.STAMINA),
		    new KritikaMobile.Network.NetworkManager.OnResponse(OnSendStaminaAll));
	}

	void OnSendStaminaAll(string response) 
	{
		KritikaMobile.Network.Model.MailAllResponseModel model = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.MailAllResponseModel>(response);
		
		// A missing or empty id list means nothing was sent, so nothing is updated.
		if (model.friendIdList == null || model.friendIdList.Count == 0)
		{
			return;
		}
		
		List<FriendModel> friendList = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.friendList;
		if (friendList == null)
		{
			return;
		}

		// Each returned id found in the cached friend list gets its send time stamped with now,
		// bumps the stamina send count, and advances the daily quest once. Three matched ids
		// therefore mean three quest updates.
		foreach (string friendId in model.friendIdList)
		{
			FriendModel friend = friendList.Find(obj => obj.id == friendId);
			if (friend != null)
			{
				friend.SetStaminaSendTime(TimeUtil.GetCurrentUnixTime());
				++SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.friendContainer.staminaSendCount;
				SingletonMonoBehaviour<PlayerManager>.Instance.UpdateDailyQuestList(Stage.Quest.UIStruct.ConditionType.SendStaminaToFriends);
			}
		}

		// Rows for friends who received stamina are disabled so they cannot be sent to again.
		FriendListContents[] contents = gameObject.GetComponentsInChildren<FriendListContents>();
		foreach (FriendListContents content in contents)
		{
			if(model.friendIdList.Contains(content.Friend.id))
			{
				content.IsEnable = false;
			}

		}

		// The mail notice and the READY state are applied only when the lobby manager is
		// initialized.
		if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnMailSend(Mail.Type.STAMINA, model);
			mailState = SendStaminaState.READY;
		}
		
		StartCoroutine(SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage());
	}

	private void FriendListScrollView()
	{
		UIScrollViewExternal uiScrollView = gameObject.GetComponent<UIScrollViewExternal>();
		if (uiScrollView != null)
		{
			uiScrollView.RemoveAll();
			// Existing items are removed before Init so the view is rebuilt to the new count. The
			// callback checks the index against the list count before filling a row.
			uiScrollView.Init(friendListData.Count, (item, index) => {
				if(friendListData.Count > index)
				{
					item.Target.GetComponent<FriendListContents>().Index = index;
					item.Target.GetComponent<FriendListContents>().OnSetData(selectTapType, friendListData[index]);
				}
			}, FriendButton);	
			uiScrollView.ResetPosition();
		}
	}
	
	private void FriendApplyListScrollView()
	{
		UIScrollViewExternal uiScrollView = gameObject.GetComponent<UIScrollViewExternal>();
		if (uiScrollView != null)
		{
			uiScrollView.RemoveAll();
			uiScrollView.Init(friendApplyListData.Count, (item, index) => {
				if(friendApplyListData.Count > index)
				{
					item.Target.GetComponent<FriendListContents>().Index = index;
					item.Target.GetComponent<FriendListContents>().OnSetData(selectTapType, friendApplyListData[index]);
				}
			}, FriendButton);	
			uiScrollView.ResetPosition();
		}
	}
}

public class FriendListContents : MonoBehaviour
{
	public enum ButtonType
	{
		Button_FriendListContents
	}
	
	public UIButton buttonFriendListContents;
	public GameObject iconSelected;
	public GameObject iconButton;
	public UISprite iconClass;
	public UILabel labelId;
	public UILabel labelClassLevel;
	public UILabel labelButton;
	
	public GameObject awakeningEffect;
	public GameObject superAwakeningEffect;
	
	private PopupFriendWindow.TabMenuType buttonSetType;
	private string selectedId;
	/// <summary>
	/// Assigned only by the FriendModel overload of OnSetData; the apply-model overload does not
	/// touch it.
	/// </summary>
	private FriendModel friend;
	
	private int index;
	private bool selectFlag;
	private StringBuilder builder = new StringBuilder();
	private bool isEnable = true;
	
	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public FriendModel Friend
	{
		get
		{
			return friend;
		}
	}
	
	/// <summary>
	/// Setting the selection also reapplies isEnable to the button, so re-highlighting a row keeps
	/// a disabled send button disabled.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return selectFlag;
		}
		set
		{
			selectFlag = value;
			iconSelected.SetActive(selectFlag);
			
			buttonFriendListContents.isEnabled = isEnable;
		}
	}
	
	public bool IsEnable
	{
		get
		{
			return isEnable;
		}
		
		set
		{
			isEnable = value;
			buttonFriendListContents.isEnabled = value;
		}
	}
	
	/// <summary>
	/// Falls back to 1 when no friend model is attached, so such rows sort toward the end in
	/// recentLoginFriendSort.
	/// </summary>
	public long GetLastAccessTime
	{
		get
		{
			if (friend != null)
			{
				return friend.lastAccessTime;
			}
			
			return 1;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	/// <summary>
	/// Plays the click sound, adding a UISoundController on first use, then maps the clicked
	/// object's name to ButtonType. Enum.Parse throws if the name is not a member name, so the
	/// button object must be named Button_FriendListContents.
	/// </summary>
	void OnClickButtonEvent(UnityEngine.GameObject _go)
	{
		UISoundController uiSoundController = gameObject.GetComponent<UISoundController>();
		if (uiSoundController == null)
		{
			uiSoundController = gameObject.AddComponent<UISoundController>();
		}
		uiSoundController.prefabName = "Sound/Prefab/UI/Button_Click";
		uiSoundController.Play();
		
		ButtonType type = (ButtonType)Enum.Parse(typeof(ButtonType), _go.name);
		switch (type)
		{
		case ButtonType.Button_FriendListContents:
			OnClickButtonType();
			break;
		}
	}
	
	public void OnSetData(PopupFriendWindow.TabMenuType _tabMenu, FriendModel _friend)
	{
		friend = _friend;
		OnSetData(_tabMenu, _friend.id, _friend.classType, _friend.name, _friend.level);
	}
	
	public void OnSetData(PopupFriendWindow.TabMenuType _tabMenu, FriendApplyModel _friendApply)
	{
		OnSetData(_tabMenu, _friendApply.id, _friendApply.classType, _friendApply.characterName, _friendApply.characterLevel);
	}
	
	/// <summary>
	/// Common filler for both overloads: stores the id used by the button actions and the tab that
	/// decides the button layout.
	/// </summary>
	private void OnSetData(PopupFriendWindow.TabMenuType _tabMenu, string id, StaticData.ClassData.ClassType classType, string name, int level)
	{
		selectedId = id;
		buttonSetType = _tabMenu;
		
		// The class sprite and both awakening flags come from ClassInfo, keyed by the class type's
		// name.
		iconClass.spriteName = StaticData.StaticDataManager.Instance.ClassInfo[classType.ToString()].friendSpriteName;
		labelId.text = name;
		
		builder.Length = 0;
		builder.Append(Locale.Locale.Localize("UI.Class." + classType));
		builder.Append(" ");
		// The label reads the localized class name, a space, then the localized level text
		// formatted with the level.
		builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), level.ToString()));
		
		labelClassLevel.text = builder.ToString();
		
		// Rows are reused by the scroll view, so the highlight is recomputed from the parent
		// list's SelectedIndex. Index has to be assigned before this call, as the scroll view
		// callbacks do.
		if (transform.parent.GetComponent<FriendList>() != null && transform.parent.GetComponent<FriendList>().SelectedIndex == index)
		{
			IsSelected = true;
		}
		else
		{
			IsSelected = false;
		}
		
		OnSetButtonType();
		
		awakeningEffect.SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classType.ToString()].isAwakened);
		superAwakeningEffect.SetActive(SingletonMonoBehaviour<StaticDataManager>.Instance.ClassInfo[classType.ToString()].isSuperAwakened);
	}

	private void OnSetButtonType()
	{
		switch (buttonSetType)
		{
		case PopupFriendWindow.TabMenuType.CurrentFriend :
			labelButton.text = string.Empty;
			iconButton.SetActive(true);
			// On the current friends tab, the send button is enabled only when the friend's
			// stamina available time is earlier than the current Unix time. For example,
			// staminaAvlTime 1000 with now 999 keeps it disabled. This reads friend, so the tab
			// needs the FriendModel overload.
			IsEnable = friend.staminaAvlTime < TimeUtil.GetCurrentUnixTime();
			break;
		case PopupFriendWindow.TabMenuType.ReceivedFriend : 
			labelButton.text = Locale.Locale.Localize("UI.Friend.AcceptFriend");
			iconButton.SetActive(false);
			IsEnable = true;
			break;
		case PopupFriendWindow.TabMenuType.RecommendedFriend : 
			labelButton.text = Locale.Locale.Localize("UI.Friend.RequestFriend");
			iconButton.SetActive(false);
			IsEnable = true;
			break;
		case PopupFriendWindow.TabMenuType.SelectStriker :
			labelButton.text = Locale.Locale.Localize("UI.Friend.SelectStriker");
			iconButton.SetActive(false);
			IsEnable = true;
			break;
		}
	}
	
	public void OnClickButtonType()
	{
		switch (buttonSetType)
		{
		case PopupFriendWindow.TabMenuType.CurrentFriend :
			if (IsEnable)
			{
				// Disabled before the request so a second tap cannot send stamina twice.
				IsEnable = false;
				
				SingletonMonoBehaviour<UILobbyManager>.Instance.MailStaminaSend(selectedId);
			}
			break;
		case PopupFriendWindow.TabMenuType.ReceivedFriend :
			// Accepting first selects this row in the parent list, then asks the lobby to accept
			// the stored id.
			transform.parent.GetComponent<FriendList>().OnSelecFriendListContents(index);
			SingletonMonoBehaviour<UILobbyManager>.Instance.FriendAccept(selectedId);
			break;
		case PopupFriendWindow.TabMenuType.RecommendedFriend :
			// Requesting selects the row through OnClick, then sends a friend request for the
			// stored id.
			OnClick();
			SingletonMonoBehaviour<UILobbyManager>.Instance.FriendRequest(selectedId);
			break;
		case PopupFriendWindow.TabMenuType.SelectStriker :
			break;
		}
	}
	
	/// <summary>
	/// Selects this row in the parent list, except on the striker tab or when the parent has no
	/// FriendList.
	/// </summary>
	private void OnClick()
	{
		if (buttonSetType == PopupFriendWindow.TabMenuType.SelectStriker)
		{
			return;
		}
		
		if (transform.parent.GetComponent<FriendList>() == null)
		{
			return;
		}
		
		transform.parent.GetComponent<FriendList>().OnSelecFriendListContents(index);
	}
}

public class LobbyButtonStatusController : MonoBehaviour
{
	public int index = 0;

	public GameObject iconNew = null;
	public GameObject iconEvent = null;
	public GameObject CloseButton = null;
	public UILabel labelCloseLevel = null;

	public bool			isBottomRight;
	public bool			isBottomLeft;
	
	/// <summary>
	/// Orders buttons by index in descending order, so a higher index comes first.
	/// </summary>
	public static int LobbyButtonSort(Transform a, Transform b)
	{
		LobbyButtonStatusController aBtnCon = a.GetComponent<LobbyButtonStatusController>();
		LobbyButtonStatusController bBtnCon = b.GetComponent<LobbyButtonStatusController>();

		return bBtnCon.index.CompareTo(aBtnCon.index);
	}

	/// <summary>
	/// Closed buttons are parked under the lobby's hidden transform at its origin. Open buttons
	/// move to the bottom-right or bottom-left grid according to their flags, and stay where they
	/// are if neither flag is set.
	/// </summary>
	public void OnSetCloseButton(bool isClose, string _value = null)
	{
		if ( true == isClose )
		{
			transform.parent = SingletonMonoBehaviour<UILobbyManager>.Instance.hideButtonTransform;
			transform.localPosition = Vector3.zero;
			return;
		}

		if(true == isBottomRight)
			transform.parent = SingletonMonoBehaviour<UILobbyManager>.Instance.rightBottomGrid.transform;
		else if(true == isBottomLeft)
			transform.parent = SingletonMonoBehaviour<UILobbyManager>.Instance.leftBottomGrid.transform;
	}

	public void OnActiveNewIcon(bool _active)
	{
		// Expects a name with at least one underscore; the part after the first underscore decides
		// the behaviour, so "Button_Mail" yields "Mail".
		string[] objName = gameObject.name.Split('_');
		
		if (iconNew != null)
		{
			if (	objName[1] == "Mail"
			    ||	objName[1] == "Monthly"
			    ||	objName[1] == "Friend"
			    ||	objName[1] == "Guild"
			    ||	objName[1] == "Knowhow"
			    ||	objName[1] == "Event"
			    ||	objName[1] == "DailyQuest"
			    ||	objName[1] == "Awaken"
			    ||	objName[1] == "SuperAwaken"
			    ||	objName[1] == "BlackMarket"
			    ||	objName[1] == "Trade"
			    ||	objName[1] == "Meteor"
			    ||	objName[1] == "ConnectingReward"
			    ||	objName[1] == "SuperSalePackage"
			   )
				// 무조건 갱신되어야 Status를 갖는 버튼일 경우 On/Off를 체크합니다.
			{
				// Named buttons follow _active both ways, so their badge can also be turned off.
				iconNew.SetActive(_active);
			}
			else
			{
				// 기본 On/Off는 On이 되면 Off할 수 없습니다.
				iconNew.SetActive((false == iconNew.activeSelf) ? _active : true);
			}
		}
	}
}

public class LobbySupportBuffDisplayController : MonoBehaviour {

	public UnityEngine.GameObject	goMaoSupport;
	public UnityEngine.GameObject	goMonsterwaveSweep;
	public UILabel					timeLeft;

	/// <summary>
	/// End time of the active buff, read by the timer coroutine on each tick.
	/// </summary>
	private DateTime				expireDate;

	/// <summary>
	/// Expiry is the buff start time plus its duration in minutes. The display, its icon and the
	/// countdown turn on only while now is before that; otherwise nothing is changed.
	/// </summary>
	public void SetData(ModeListController.StageModeType _type)
	{
		switch(_type)
		{
			case ModeListController.StageModeType.STAGEMODE:
			{
				expireDate = SingletonMonoBehaviour<AccountManager>.Instance.maoSupportStart.AddMinutes(Constants.MAOSUPPORT_DURATION_IN_MIN);
				if ( TimeUtil.NowUtc() < expireDate )
				{
					gameObject.SetActive(true);
					goMaoSupport.SetActive(true);
					StartCoroutine(ActivatedTimer());
				}
			}
			break;

			case ModeListController.StageModeType.MONSTERWAVE:
			{
				expireDate = SingletonMonoBehaviour<AccountManager>.Instance.mwSweepStart.AddMinutes(Constants.MONSTERWAVE_SWEEP_DURATION_IN_MIN);
				if ( TimeUtil.NowUtc() < expireDate )
				{
					gameObject.SetActive(true);
					goMonsterwaveSweep.SetActive(true);
					StartCoroutine(ActivatedTimer());
				}
			}
			break;
		}
	}

	/// <summary>
	/// Redraws the remaining time once per second by starting a fresh copy of itself after each
	/// wait, and hides the object once expiry has passed.
	/// </summary>
	private IEnumerator ActivatedTimer()
	{
		System.DateTime now = TimeUtil.NowUtc();
		if( now > expireDate )
		{
			gameObject.SetActive(false);
			yield break;
		}

		TimeSpan remain = expireDate.Subtract(now);

		// Uses the shared UIStringBuilder buffer, cleared first; the text is copied out to the
		// label before the yield.
		StringBuilder strBuilder = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		strBuilder.Length = 0;
		// Hours are unpadded, while minutes and seconds take two digits, so 1 h 5 min 3 s
		// remaining shows "1:05:03".
		if( remain.Hours > 0 )
			strBuilder.Append(remain.Hours.ToString());
		else
			strBuilder.Append("0");

		strBuilder.Append(":");
		if( remain.Minutes > 0 )
			strBuilder.Append( remain.Minutes.ToString("d2") );
		else
			strBuilder.Append("00");

		strBuilder.Append(":");
		if( remain.Seconds > 0 )
			strBuilder.Append( remain.Seconds.ToString("d2") );
		else
			strBuilder.Append("00");

		timeLeft.text = strBuilder.ToString();

		yield return new WaitForSeconds(1.0f);

		StartCoroutine(ActivatedTimer());
	}
}
