/*
 * Drives a three-tab friends popup for current friends, recommended players and received friend
 * applications. Init drops deleted entries, sorts friends by last access time (newest first) and
 * draws the page for selectedType. Tab toggles go through OnSelectTab to OnSetPage, except the
 * recommended tab, which asks the lobby manager for data and is drawn once
 * OnUpdateRecommendedFriendList receives it. OnSetCharacInfo and OnSetFriendApply fill the detail
 * labels and remember one selection, and OnClickTypeButton acts on it through the lobby manager.
 * The OnResult methods apply replies to the local lists, the shared friendList view and the count
 * labels.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using KritikaMobile.Network.Model;
using Locale;

public class PopupFriendWindow : PopupWindow
{
	public enum ButtonType
	{
		Button_InviteFacebook,
		Button_FriendSearch,
		Button_SendStaminaAll
	}

	public enum CurrentFriendButtonType
	{
		FriendDelete,
		SendGift,
		FriendInfo
	}

	public enum RecommendedFriendButtonType
	{
		ListRefresh,
		RequestFriend,
		FriendInfo
	}

	public enum ReceivedFriendButtonType
	{
		RefuseAccept,
		Accept,
		ReceivedFriendInfo
	}

	public enum TabMenuType
	{
		CurrentFriend,
		RecommendedFriend,
		ReceivedFriend,
		SelectStriker
	}

	public PopupFriendSearch PopupFriendSearch;
	public FriendList friendList;
	public TypeButtonContoller buttonType_0;
	public TypeButtonContoller buttonType_1;
	public UILabel labelFriendNum;
	public UILabel labelRemainGiftNum;
	public UILabel labelCharacterName;
	public UILabel labelCharacterClass;
	public UILabel labelCharacterInfo;
	public PopupCharDetailInfo popupCharDetailInfo;
	public GameObject SendStaminaAllButton;
	public List<UIToggle> tabs = new List<UIToggle>();
	/// <summary>
	/// Prefix for tab-title locale keys, joined with a TabMenuType name, e.g. "UI.Friend." +
	/// "CurrentFriend".
	/// </summary>
	private string FriendTag = "UI.Friend.";
	private List<FriendModel> currentFriendList;
	private List<FriendModel> recommendedFriendList;
	private List<FriendApplyModel> receivedFriendList;
	/// <summary>
	/// Starts as CurrentFriend, the enum's zero value, so the first Init draws the current-friends
	/// page.
	/// </summary>
	private PopupFriendWindow.TabMenuType selectedType;
	/// <summary>
	/// OnSetCharacInfo and OnSetFriendApply each null the other field, so at most one of this and
	/// selectFriendApply is set after either call.
	/// </summary>
	private FriendModel selectFriend;
	private FriendApplyModel selectFriendApply;
	/// <summary>
	/// One shared scratch buffer; every use sets Length to 0 first, so a value left over from an
	/// earlier label never leaks into the next one.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	/// <summary>
	/// Set to "DeleteFriend" when the delete confirmation opens; SendPopupOk checks it before
	/// deleting.
	/// </summary>
	public string PopupType;
	private int staminaCnt;
	/// <summary>
	/// True only while the current-friends page is shown; OnResultDeleteFriend uses it to decide
	/// which local list to remove the id from.
	/// </summary>
	private bool isFriendListDelete;

	public string GetSelectFriendName()
	{
		if (this.selectFriend == null)
		{
			return null;
		}
		return this.selectFriend.name;
	}

	public string GetSelectFriendApplyName()
	{
		return (this.selectFriendApply == null) ? null : this.selectFriendApply.characterName;
	}

	/// <summary>
	/// The change callback is registered on each non-null toggle first, then OnSetTab tags the
	/// tabs. OnSetTab indexes tabs 0 to 2, so the list needs at least three entries.
	/// </summary>
	private void Start()
	{
		using (List<UIToggle>.Enumerator enumerator = this.tabs.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				UIToggle current = enumerator.Current;
				if (current != null)
				{
					EventDelegate.Add(current.onChange, new EventDelegate.Callback(this.OnSelectTab));
				}
			}
		}
		this.OnSetTab();
	}

	private void Update()
	{
	}

	/// <summary>
	/// The clicked object's name must match a ButtonType member exactly, because Enum.Parse throws
	/// for any other name. The click sound component is added on first use and reused after that.
	/// </summary>
	private void OnClickEvent(GameObject _go)
	{
		if (!base.gameObject.GetComponent<UISoundController>())
		{
			base.gameObject.AddComponent<UISoundController>();
		}
		base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		base.gameObject.GetComponent<UISoundController>().Play();
		switch ((PopupFriendWindow.ButtonType)Enum.Parse(typeof(PopupFriendWindow.ButtonType), _go.name))
		{
		case PopupFriendWindow.ButtonType.Button_InviteFacebook:
			PopupFriendInvite.ShowPopupFriendInvite("Root Panel");
			break;
		case PopupFriendWindow.ButtonType.Button_FriendSearch:
			// Prefills the search field with localized hint text before the search popup opens.
			this.PopupFriendSearch.inputId.value = Locale.Locale.Localize("UI.Friend.InfoSearch");
			this.PopupFriendSearch.Show();
			break;
		case PopupFriendWindow.ButtonType.Button_SendStaminaAll:
			this.friendList.SendStaminaAll();
			break;
		}
	}

	public void OnPressedButtonClosed()
	{
		this.Hide();
	}

	/// <summary>
	/// Rebuilds every list from scratch. The recommended list stays empty until the lobby manager
	/// returns one.
	/// </summary>
	public void Init(List<FriendModel> _friendlist, List<FriendApplyModel> _friendApplyList)
	{
		this.currentFriendList = new List<FriendModel>();
		this.receivedFriendList = new List<FriendApplyModel>();
		this.recommendedFriendList = new List<FriendModel>();
		foreach (FriendModel current in _friendlist)
		{
			if (!current.deleted)
			{
				this.currentFriendList.Add(current);
			}
		}
		// Sorts on lastAccessTime descending. For example, times 300, 900 and 500 give the order
		// 900, 500, 300.
		this.currentFriendList = (from obj in this.currentFriendList
		orderby obj.lastAccessTime descending
		select obj).ToList<FriendModel>();
		foreach (FriendApplyModel apply in _friendApplyList)
		{
			if (!apply.deleted)
			{
				this.receivedFriendList.Add(apply);
			}
		}
		// The filtered applications are saved before the lobby manager refreshes the new-friend
		// mark.
		SingletonMonoBehaviour<PlayerPrefsManager>.Instance.Set<List<FriendApplyModel>>("NewReceivedFriendList1", this.receivedFriendList);
		SingletonMonoBehaviour<UILobbyManager>.Instance.UI_OnUpdateNewFriendMark();
		// Draws the page for the tab chosen before this call, which is CurrentFriend on the first
		// Init.
		this.OnSetPage(this.selectedType.ToString());
		// Friend label reads "Title : count/limit", with the limit taken from
		// GetFriendGiftMaxCount.
		this.builder.Length = 0;
		this.builder.Append(Locale.Locale.Localize("UI.Friend.Title"));
		this.builder.Append(" : ");
		this.builder.Append(this.currentFriendList.Count);
		this.builder.Append("/");
		this.builder.Append(SingletonMonoBehaviour<UILobbyManager>.Instance.GetFriendGiftMaxCount());
		this.labelFriendNum.text = this.builder.ToString();
		this.UpdateRemainGift();
		// With friends, the first tab opens. With none, the recommended tab opens instead.
		if (this.currentFriendList.Count > 0)
		{
			this.tabs[0].value = true;
		}
		else
		{
			// If the recommended toggle is already on, setting it again may not raise a change, so
			// the page type and the data request are set here directly.
			if (this.tabs[1].value)
			{
				this.selectedType = PopupFriendWindow.TabMenuType.RecommendedFriend;
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_UpdateRecommendedFriendList();
			}
			this.tabs[1].value = true;
		}
	}

	/// <summary>
	/// Receives the lobby manager's reply to UI_UpdateRecommendedFriendList. It redraws whatever
	/// page selectedType names, which is the recommended page when that tab asked for the data.
	/// </summary>
	public void OnUpdateRecommendedFriendList(List<FriendModel> _recommendedFriendList)
	{
		this.recommendedFriendList = _recommendedFriendList;
		this.OnSetPage(this.selectedType.ToString());
	}

	private void OnSetTab()
	{
		this.tabs[0].gameObject.GetComponent<TabButtonController>().Type = PopupFriendWindow.TabMenuType.CurrentFriend.ToString();
		this.tabs[1].gameObject.GetComponent<TabButtonController>().Type = PopupFriendWindow.TabMenuType.RecommendedFriend.ToString();
		this.tabs[2].gameObject.GetComponent<TabButtonController>().Type = PopupFriendWindow.TabMenuType.ReceivedFriend.ToString();
		this.tabs[0].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(this.FriendTag + PopupFriendWindow.TabMenuType.CurrentFriend.ToString());
		this.tabs[1].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(this.FriendTag + PopupFriendWindow.TabMenuType.RecommendedFriend.ToString());
		this.tabs[2].gameObject.GetComponent<TabButtonController>().Title = Locale.Locale.Localize(this.FriendTag + PopupFriendWindow.TabMenuType.ReceivedFriend.ToString());
	}

	/// <summary>
	/// UIToggle.current is the toggle that raised the change. The toggle-off half of a switch is
	/// ignored, so each tab change is handled once.
	/// </summary>
	private void OnSelectTab()
	{
		if (UIToggle.current.value)
		{
			string type = UIToggle.current.GetComponent<TabButtonController>().Type;
			PopupFriendWindow.TabMenuType tabMenuType = (PopupFriendWindow.TabMenuType)Enum.Parse(typeof(PopupFriendWindow.TabMenuType), type);
			// The recommended page is not drawn here; it is drawn when
			// OnUpdateRecommendedFriendList delivers the list.
			if (tabMenuType == PopupFriendWindow.TabMenuType.RecommendedFriend)
			{
				this.selectedType = tabMenuType;
				SingletonMonoBehaviour<UILobbyManager>.Instance.UI_UpdateRecommendedFriendList();
			}
			else
			{
				this.OnSetPage(type);
			}
			// The send-all-stamina button is shown only on the current-friends tab.
			if (tabMenuType == PopupFriendWindow.TabMenuType.CurrentFriend)
			{
				this.SendStaminaAllButton.SetActive(true);
			}
			else
			{
				this.SendStaminaAllButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The tab arrives as an enum member name and is parsed back, so any other string throws. The
	/// chosen type is handed to friendList before its data, and each case sets isFriendListDelete
	/// and the two action buttons' Type strings that OnClickTypeButton later compares.
	/// </summary>
	private void OnSetPage(string _selectedTabType)
	{
		this.selectedType = (PopupFriendWindow.TabMenuType)Enum.Parse(typeof(PopupFriendWindow.TabMenuType), _selectedTabType);
		this.friendList.SelectTapType = this.selectedType;
		Vector3 localPosition = (this.selectedType != PopupFriendWindow.TabMenuType.CurrentFriend) ? new Vector3(0f, -2f, 0f) : new Vector3(15f, -2f, 0f);
		switch (this.selectedType)
		{
		case PopupFriendWindow.TabMenuType.CurrentFriend:
		{
			this.isFriendListDelete = true;
			this.friendList.FriendListData = this.currentFriendList;
			this.friendList.OnSetListData();
			this.buttonType_0.gameObject.SetActive(true);
			this.buttonType_1.gameObject.SetActive(true);
			this.buttonType_0.Type = PopupFriendWindow.CurrentFriendButtonType.FriendDelete.ToString();
			this.buttonType_1.Type = PopupFriendWindow.CurrentFriendButtonType.FriendInfo.ToString();
			break;
		}
		case PopupFriendWindow.TabMenuType.RecommendedFriend:
		{
			this.isFriendListDelete = false;
			this.friendList.FriendListData = this.recommendedFriendList;
			this.friendList.OnSetListData();
			this.buttonType_0.gameObject.SetActive(false);
			this.buttonType_1.gameObject.SetActive(true);
			// This string equals CurrentFriendButtonType.FriendInfo's name, so both tabs reach the
			// same FriendInfo branch in OnClickTypeButton.
			this.buttonType_1.Type = PopupFriendWindow.RecommendedFriendButtonType.FriendInfo.ToString();
			break;
		}
		case PopupFriendWindow.TabMenuType.ReceivedFriend:
		{
			this.isFriendListDelete = false;
			this.friendList.FriendApplyListData = this.receivedFriendList;
			this.friendList.OnSetListData();
			this.buttonType_0.gameObject.SetActive(true);
			this.buttonType_0.Type = PopupFriendWindow.ReceivedFriendButtonType.RefuseAccept.ToString();
			this.buttonType_1.gameObject.SetActive(true);
			this.buttonType_1.Type = PopupFriendWindow.ReceivedFriendButtonType.ReceivedFriendInfo.ToString();
			break;
		}
		}
	}

	/// <summary>
	/// A null friend, or one with an empty id, clears the three detail labels. Otherwise the name,
	/// the class with its level and up to four stat lines are shown.
	/// </summary>
	public void OnSetCharacInfo(FriendModel _friend)
	{
		this.selectFriend = _friend;
		this.selectFriendApply = null;
		if (_friend == null || string.IsNullOrEmpty(_friend.id))
		{
			this.labelCharacterName.text = string.Empty;
			this.labelCharacterClass.text = string.Empty;
			this.labelCharacterInfo.text = string.Empty;
		}
		else
		{
			// Each part of the period is made positive. For example, a period of -2 days, -3 hours
			// and -15 minutes becomes "2 day 3 hour 15 minute" in the localized units, then goes
			// into the "UI.Friend.Before" format.
			TimeSpan period = TimeUtil.GetPeriod(_friend.lastAccessTime);
			string days = Mathf.Abs(period.Days) + Locale.Locale.Localize("UI.Common.Day");
			string hours = Mathf.Abs(period.Hours) + Locale.Locale.Localize("UI.Common.Hour");
			string minutes = Mathf.Abs(period.Minutes) + Locale.Locale.Localize("UI.Common.Minute");
			this.builder.Length = 0;
			this.builder.Append(days);
			this.builder.Append(" ");
			this.builder.Append(hours);
			this.builder.Append(" ");
			this.builder.Append(minutes);
			string lastAccessAgo = string.Format(Locale.Locale.Localize("UI.Friend.Before"), this.builder.ToString());
			this.labelCharacterName.text = _friend.name;
			this.builder.Length = 0;
			this.builder.Append(Locale.Locale.Localize("UI.Class." + _friend.classType.ToString()));
			this.builder.Append(" ");
			this.builder.Append(string.Format(Locale.Locale.Localize("UI.Common.Level"), _friend.level.ToString()));
			this.labelCharacterClass.text = this.builder.ToString();
			// Each stat line appears only when its value is above zero, so a friend with no arena
			// ranking shows no arena line. The bracketed hex tags set the caption and value
			// colors, and [-] ends each color.
			this.labelCharacterInfo.text = ((_friend.arenaRanking <= 0) ? string.Empty : ("[d47a5f]" + Locale.Locale.Localize("UI.Friend.ArenaRank") + " : [-][f0d8b4]" + _friend.arenaRanking + "[-]\n")) + ((_friend.waveRanking <= 0) ? string.Empty : ("[d47a5f]" + Locale.Locale.Localize("UI.Friend.MonsterWaveRank") + " : [-][f0d8b4]" + _friend.waveRanking + "[-]\n")) + ((_friend.power <= 0) ? string.Empty : ("[d47a5f]" + Locale.Locale.Localize("UI.Friend.Power") + " : [-][f0d8b4]" + _friend.power + "[-]\n")) + ((_friend.lastAccessTime <= 0L) ? string.Empty : ("[d47a5f]" + Locale.Locale.Localize("UI.Friend.LastAccessTime") + " : [-][f0d8b4]" + lastAccessAgo + "[-]\n"));
		}
	}

	/// <summary>
	/// The application view shows no rankings. Its class line uses a literal " Lv." rather than the
	/// localized level format. The last-access line is always shown, and the power line only when
	/// power is above zero.
	/// </summary>
	public void OnSetFriendApply(FriendApplyModel _friendApply)
	{
		this.selectFriend = null;
		this.selectFriendApply = _friendApply;
		this.labelCharacterInfo.text = string.Empty;
		if (_friendApply == null || string.IsNullOrEmpty(_friendApply.id))
		{
			this.labelCharacterName.text = string.Empty;
			this.labelCharacterClass.text = string.Empty;
		}
		else
		{
			this.labelCharacterName.text = _friendApply.characterName;
			this.builder.Length = 0;
			this.builder.Append(Locale.Locale.Localize("UI.Class." + _friendApply.classType.ToString()));
			this.builder.Append(" Lv.");
			this.builder.Append(_friendApply.characterLevel);
			this.labelCharacterClass.text = this.builder.ToString();
			TimeSpan period = TimeUtil.GetPeriod(_friendApply.lastAccessTime);
			string days = Mathf.Abs(period.Days) + Locale.Locale.Localize("UI.Common.Day");
			string hours = Mathf.Abs(period.Hours) + Locale.Locale.Localize("UI.Common.Hour");
			string minutes = Mathf.Abs(period.Minutes) + Locale.Locale.Localize("UI.Common.Minute");
			this.builder.Length = 0;
			this.builder.Append(days);
			this.builder.Append(" ");
			this.builder.Append(hours);
			this.builder.Append(" ");
			this.builder.Append(minutes);
			string lastAccessAgo = string.Format(Locale.Locale.Localize("UI.Friend.Before"), this.builder.ToString());
			this.labelCharacterInfo.text = ((_friendApply.power <= 0) ? string.Empty : ("[d47a5f]" + Locale.Locale.Localize("UI.Friend.Power") + " : [-][f0d8b4]" + _friendApply.power + "[-]\n")) + "[d47a5f]" + Locale.Locale.Localize("UI.Friend.LastAccessTime") + " : [-][f0d8b4]" + lastAccessAgo + "[-]\n";
		}
	}

	/// <summary>
	/// Matches the clicked button's Type string against the enum member names. Every branch except
	/// ListRefresh first checks that the matching selection has a non-empty id, and returns
	/// silently when it does not.
	/// </summary>
	public void OnClickTypeButton(MessageData data)
	{
		if (data == null)
		{
			return;
		}
		string buttonType = data.Get("Type").ToString();
		if (buttonType == PopupFriendWindow.CurrentFriendButtonType.FriendDelete.ToString())
		{
			if (!this.CheckSelectFriend())
			{
				return;
			}
			// Deletion is not sent yet. A two-button confirmation opens, and SendPopupOk performs
			// the delete afterwards.
			SingletonMonoBehaviour<UILobbyManager>.Instance.popupType = UILobbyManager.PopupType.DeleteFriend;
			this.PopupType = "DeleteFriend";
			this.builder.Length = 0;
			this.builder.Append(this.selectFriend.name);
			this.builder.Append(Locale.Locale.Localize("UI.Friend.DeleteFriend"));
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "6. Panel_Friend", 450, 300, this.builder.ToString(), 15);
			return;
		}
		if (buttonType == PopupFriendWindow.CurrentFriendButtonType.SendGift.ToString())
		{
			if (!this.CheckSelectFriend())
			{
				return;
			}
			SingletonMonoBehaviour<UILobbyManager>.Instance.MailStaminaSend(this.selectFriend.id);
			// Disables the selected list entry right after the stamina gift is requested.
			this.friendList.selectedFriendListContent.IsEnable = false;
			return;
		}
		if (buttonType == PopupFriendWindow.RecommendedFriendButtonType.ListRefresh.ToString())
		{
			return;
		}
		if (buttonType == PopupFriendWindow.RecommendedFriendButtonType.RequestFriend.ToString())
		{
			if (!this.CheckSelectFriend())
			{
				return;
			}
			SingletonMonoBehaviour<UILobbyManager>.Instance.FriendRequest(this.selectFriend.id);
			return;
		}
		if (buttonType == PopupFriendWindow.ReceivedFriendButtonType.RefuseAccept.ToString())
		{
			if (!this.CheckSelectFriendApply())
			{
				return;
			}
			SingletonMonoBehaviour<UILobbyManager>.Instance.FriendApplyDelete(this.selectFriendApply.id);
			return;
		}
		if (buttonType == PopupFriendWindow.ReceivedFriendButtonType.Accept.ToString())
		{
			if (!this.CheckSelectFriendApply())
			{
				return;
			}
			SingletonMonoBehaviour<UILobbyManager>.Instance.FriendAccept(this.selectFriendApply.id);
			return;
		}
		if (buttonType == PopupFriendWindow.CurrentFriendButtonType.FriendInfo.ToString())
		{
			if (!this.CheckSelectFriend())
			{
				return;
			}
			SingletonMonoBehaviour<UILobbyManager>.Instance.CharacterDetailInfo(this.selectFriend.name);
			return;
		}
		if (buttonType == PopupFriendWindow.ReceivedFriendButtonType.ReceivedFriendInfo.ToString())
		{
			if (!this.CheckSelectFriendApply())
			{
				return;
			}
			SingletonMonoBehaviour<UILobbyManager>.Instance.CharacterDetailInfo(this.selectFriendApply.characterName);
		}
	}

	/// <summary>
	/// Returns the list to its top position and clip offset, then nudges the scroll view upward.
	/// </summary>
	public void ClickMoveUp()
	{
		this.friendList.transform.localPosition = new Vector3(-255f, -58f);
		this.friendList.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 10f);
		this.friendList.GetComponent<UIScrollViewExternal>().Scroll(0.01f);
	}

	/// <summary>
	/// Acts only when the open tab has more than four entries. Each row beyond the fifth moves the
	/// list up 105 units and the clip offset down by the same amount. For example, 7 entries give 2
	/// extra rows: list y = 30 + 210 = 240, and clip y = -78 - 210 = -288.
	/// </summary>
	public void ClickMoveDown()
	{
		int overflowRows = this.getCurrentTabMenuCount();
		if (overflowRows > 4)
		{
			overflowRows -= 5;
			int listY = 30;
			int clipOffsetY = -78;
			listY += overflowRows * 105;
			clipOffsetY -= overflowRows * 105;
			this.friendList.transform.localPosition = new Vector3(-255f, (float)listY);
			this.friendList.GetComponent<UIPanel>().clipOffset = new Vector2(0f, (float)clipOffsetY);
			this.friendList.GetComponent<UIScrollViewExternal>().Scroll(-0.01f);
		}
	}

	/// <summary>
	/// SelectStriker, which has no list of its own, counts as 0.
	/// </summary>
	private int getCurrentTabMenuCount()
	{
		if (this.selectedType == PopupFriendWindow.TabMenuType.CurrentFriend)
		{
			return this.currentFriendList.Count;
		}
		if (this.selectedType == PopupFriendWindow.TabMenuType.RecommendedFriend)
		{
			return this.recommendedFriendList.Count;
		}
		if (this.selectedType == PopupFriendWindow.TabMenuType.ReceivedFriend)
		{
			return this.receivedFriendList.Count;
		}
		return 0;
	}

	/// <summary>
	/// Does nothing when no detail popup is assigned.
	/// </summary>
	public void OnCharacterDetailInfo(CharacterInfoModel targetRankerModel)
	{
		if (this.popupCharDetailInfo != null)
		{
			this.popupCharDetailInfo.gameObject.SetActive(true);
			this.popupCharDetailInfo.OnSetCharacterStatusInfo(targetRankerModel);
		}
	}

	/// <summary>
	/// True only for a selected friend whose id is neither null nor empty.
	/// </summary>
	private bool CheckSelectFriend()
	{
		return this.selectFriend != null && this.selectFriend.id != null && !(this.selectFriend.id == string.Empty);
	}

	private bool CheckSelectFriendApply()
	{
		return this.selectFriendApply != null && this.selectFriendApply.id != null && !(this.selectFriendApply.id == string.Empty);
	}

	/// <summary>
	/// Deletes only when the pending popup is the delete confirmation and a friend is still
	/// selected. The lobby popup state is reset in every case.
	/// </summary>
	private void SendPopupOk()
	{
		if (this.PopupType == "DeleteFriend" && this.selectFriend != null)
		{
			SingletonMonoBehaviour<UILobbyManager>.Instance.FriendDelete(this.selectFriend.id);
		}
		SingletonMonoBehaviour<UILobbyManager>.Instance.popupType = UILobbyManager.PopupType.None;
	}

	private void SendPopupNo()
	{
		SingletonMonoBehaviour<UILobbyManager>.Instance.popupType = UILobbyManager.PopupType.None;
	}

	/// <summary>
	/// Off the current-friends page, the id is looked up among received applications instead. The
	/// index is read before the entry is removed, because friendList.OnRemoveFriend needs the old
	/// position.
	/// </summary>
	public void OnResultDeleteFriend(string _friendId)
	{
		if (this.isFriendListDelete)
		{
			foreach (FriendModel current in this.currentFriendList)
			{
				if (current.id == _friendId)
				{
					int friendIndex = this.currentFriendList.FindIndex((FriendModel obj) => obj.id == _friendId);
					if (friendIndex >= 0)
					{
						this.currentFriendList.Remove(current);
						this.friendList.FriendListData = this.currentFriendList;
						this.friendList.OnRemoveFriend(friendIndex);
					}
					this.builder.Length = 0;
					this.builder.Append(Locale.Locale.Localize("UI.Friend.Title"));
					this.builder.Append(" : ");
					this.builder.Append(this.currentFriendList.Count);
					this.builder.Append("/");
					this.builder.Append(SingletonMonoBehaviour<UILobbyManager>.Instance.GetFriendGiftMaxCount());
					this.labelFriendNum.text = this.builder.ToString();
					this.UpdateRemainGift();
					// Stopping right after the removal matters, because the foreach would throw on
					// its next step once the list has changed.
					break;
				}
			}
		}
		else
		{
			foreach (FriendApplyModel apply in this.receivedFriendList)
			{
				if (apply.id == _friendId)
				{
					int applyIndex = this.receivedFriendList.FindIndex((FriendApplyModel obj) => obj.id == _friendId);
					if (applyIndex >= 0)
					{
						this.receivedFriendList.Remove(apply);
						this.friendList.FriendApplyListData = this.receivedFriendList;
						this.friendList.OnRemoveFriend(applyIndex);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Removes only the first recommended entry with this id. The loop breaks at once, since count
	/// would be stale after the removal.
	/// </summary>
	public void OnResultRquestFriend(string _friendId)
	{
		int i = 0;
		int count = this.recommendedFriendList.Count;
		while (i < count)
		{
			if (this.recommendedFriendList[i].id == _friendId)
			{
				this.recommendedFriendList.Remove(this.recommendedFriendList[i]);
				break;
			}
			i++;
		}
		this.friendList.FriendListData = this.recommendedFriendList;
	}

	/// <summary>
	/// Removes the application by index and updates the view. When the server returned the new
	/// friend, it is added and the friend list is sorted again by last access time. The count
	/// labels are refreshed even when the id was not found.
	/// </summary>
	public void OnResultAcceptFriend(string _friendApplyId, FriendModel friend)
	{
		if (this.receivedFriendList != null)
		{
			int applyIndex = this.receivedFriendList.FindIndex((FriendApplyModel obj) => obj.id == _friendApplyId);
			if (applyIndex >= 0)
			{
				this.receivedFriendList.RemoveAt(applyIndex);
				this.friendList.FriendApplyListData = this.receivedFriendList;
				this.friendList.OnRemoveFriend(applyIndex);
				if (friend != null)
				{
					this.currentFriendList.Add(friend);
					this.currentFriendList = (from obj in this.currentFriendList
					orderby obj.lastAccessTime descending
					select obj).ToList<FriendModel>();
				}
			}
		}
		this.builder.Length = 0;
		this.builder.Append(Locale.Locale.Localize("UI.Friend.Title"));
		this.builder.Append(" : ");
		this.builder.Append(this.currentFriendList.Count);
		this.builder.Append("/");
		this.builder.Append(SingletonMonoBehaviour<UILobbyManager>.Instance.GetFriendGiftMaxCount());
		this.labelFriendNum.text = this.builder.ToString();
		this.UpdateRemainGift();
	}

	public void OnResultAcceptAllFriend()
	{
		this.builder.Length = 0;
		this.builder.Append(Locale.Locale.Localize("UI.Friend.Title"));
		this.builder.Append(" : ");
		// The applications are counted before the list is cleared below, since they are now
		// friends. Clearing first would leave them out of the total.
		this.builder.Append(this.currentFriendList.Count + this.receivedFriendList.Count);
		this.builder.Append("/");
		this.builder.Append(SingletonMonoBehaviour<UILobbyManager>.Instance.GetFriendGiftMaxCount());
		this.labelFriendNum.text = this.builder.ToString();
		this.receivedFriendList = new List<FriendApplyModel>();
		this.friendList.FriendApplyListData = this.receivedFriendList;
		this.friendList.OnSetListData();
		this.UpdateRemainGift();
	}

	/// <summary>
	/// Remaining gifts equal the friend count minus the gifts already used, where used = max -
	/// left. For example, 10 friends, max 30 and left 25 give 10 - 5 = 5, shown as "5/10".
	/// </summary>
	public void UpdateRemainGift()
	{
		this.staminaCnt = this.currentFriendList.Count;
		int remainGift = this.staminaCnt - (SingletonMonoBehaviour<UILobbyManager>.Instance.GetFriendGiftMaxCount() - SingletonMonoBehaviour<UILobbyManager>.Instance.GetFriendGiftLeftCount());
		this.builder.Length = 0;
		this.builder.Append(Locale.Locale.Localize("UI.Friend.RemainGift"));
		this.builder.Append(" : ");
		this.builder.Append(remainGift);
		this.builder.Append("/");
		this.builder.Append(this.staminaCnt);
		this.labelRemainGiftNum.text = this.builder.ToString();
	}

	/// <summary>
	/// The selection index and detail labels are cleared before the row is removed. Nothing happens
	/// if the list has no UIScrollViewExternal.
	/// </summary>
	public void OnRemoveContents(int index)
	{
		UIScrollViewExternal component = this.friendList.GetComponent<UIScrollViewExternal>();
		if (component != null)
		{
			this.friendList.SelectedIndex = -1;
			this.labelCharacterName.text = string.Empty;
			this.labelCharacterClass.text = string.Empty;
			this.labelCharacterInfo.text = string.Empty;
			component.RemoveItem(index);
		}
	}
}
