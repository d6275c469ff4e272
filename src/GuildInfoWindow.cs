/*
 * Fills the guild detail panel for a guild picked on the recommend tab or on the player's own
 * guild tabs. OnSetGuildInfoWindow is the entry point: given null it blanks the labels, hides the
 * three action buttons, zeroes the exp bar and resets the tower labels. Otherwise it sets the
 * buttons by role and tab, draws the exp bar and the info text from the static guild level table,
 * shows the auto-join state and message, and requests tower lists. One StringBuilder is shared by
 * every text step, each of which first sets its Length to 0. The message label scrolls inside a
 * panel, and OnSetGuildTowerInfo writes tower results into labels found by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UIControl;
using KritikaMobile.Network.Model;
using Locale;
using StaticData;
using UnityEngine;

public class GuildInfoWindow : MonoBehaviour {
	public UILabel labelGuildLevel;
	public UILabel labelGuildName;
	public UILabel labelGuildExpValue;
	public UILabel labelGuildInfo;
	public UILabel labelGuildMessage;
	public UILabel labelGuildExpPercent;
	public UILabel labelGuildAutoJoin;

	public IncreaseprogressBar guildExpBar;

	public GameObject button_AutoJoin;
	public GameObject button_Leave;
	public GameObject button_ChangeMsg;
	public GameObject guildTowerInfo;

	public UIPanel panelGuildMessage;

	[HideInInspector]
	public Guild				info					= null;

	/// <summary>
	/// Set after the own-guild tower list is requested, so reopening on non-recommend tabs requests
	/// it only once; a recommend-tab visit clears it so the next own-guild view requests again.
	/// </summary>
	bool						isGuildTowerListInfo	= false;
	bool						isMaster				= false;
	bool						isManager				= false;
	bool						isRecommandTab			= false;

	StringBuilder				builder					= new StringBuilder();
	/// <summary>
	/// Raised just before the toggle is set from code so OnCheckAutoJoin skips that call;
	/// OnClickAutoJoin lowers it so a user's click goes through.
	/// </summary>
	bool						isInit					= true;

	/// <summary>
	/// Message scroll buttons, looked up by object name on each non-null open and used by
	/// OnChangeMsgPos and ResultChangeMag.
	/// </summary>
	UIButton					buttonMsgUp				= null;
	UIButton					buttonMsgDown			= null;

	public void OnSetGuildInfoWindow(UIGuildManager.TabMenuType _selectedType, Guild _info) {
		info			= _info;

		if(info == null) {
			button_AutoJoin.SetActive(false);
			button_ChangeMsg.SetActive(false);
			button_Leave.SetActive(false);

			labelGuildLevel.text		= string.Empty;
			labelGuildName.text			= string.Empty;
			labelGuildInfo.text			= string.Empty;
			labelGuildMessage.text		= string.Empty;

			OnSetExpBar(0,1);

			OnSetGuildTowerInfo(null);
			return;
		} else {
			isRecommandTab	= _selectedType == UIGuildManager.TabMenuType.Recommand;
			isMaster		= SingletonMonoBehaviour<UIGuildManager>.Instance.isMaster;
			isManager		= SingletonMonoBehaviour<UIGuildManager>.Instance.isManager;

			// Auto-join and change-message buttons show only for a master or manager outside the
			// recommend tab; leave shows on every non-recommend tab.
			bool isNotRecommandTabButtonActive = ( isMaster || isManager ) && isRecommandTab == false;

			button_AutoJoin.SetActive( isNotRecommandTabButtonActive );
			button_ChangeMsg.SetActive( isNotRecommandTabButtonActive );
			button_Leave.SetActive( isRecommandTab == false );

			labelGuildLevel.text = info.level == 0 ? "1" : info.level.ToString();
			labelGuildName.text	= info.guildName.ToString();

			// Level table rows are zero-based, so level n reads row n - 1; a level of 0 reads
			// row 0, as it is displayed as 1.
			int levelIndex = info.level == 0 ? 0 : info.level - 1;
			// The bar's max is the level row's MaxExp; a negative MaxExp is drawn as max level by
			// OnSetExpBar.
			OnSetExpBar(info.exp, SingletonMonoBehaviour<StaticDataManager>.Instance.guildLevelTable.guildLevelDataList[levelIndex].MaxExp);

			builder.Length = 0;
			builder.AppendFormat("[ecc278]{0} :[-] {1}\n", Locale.Locale.Localize("UI.Guild.Master"), info.masterName);
			// The member cap and guild point cap come from the same level row.
			builder.AppendFormat("[ecc278]{0} :[-] {1}/{2}\n", Locale.Locale.Localize("UI.Guild.Member"), info.memberCount, SingletonMonoBehaviour<StaticDataManager>.Instance.guildLevelTable.guildLevelDataList[levelIndex].MaxMemberCount.ToString());
			builder.AppendFormat("[1fa8f6]{0} :[-]\n{1}/{2}\n", Locale.Locale.Localize("UI.Guild.GuildPoint"), Locale.Locale.GetFormattedNumber(info.activityPoint), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<StaticDataManager>.Instance.guildLevelTable.guildLevelDataList[levelIndex].GuildMaxAP));

			// The player's own daily points and daily cap are added only when the manager's
			// selected tab is not recommend.
			if (SingletonMonoBehaviour<UIGuildManager>.Instance.selectedType != UIGuildManager.TabMenuType.Recommand) {
				builder.AppendFormat("[1fa8f6]{0} :[-]\n{1}/{2}", Locale.Locale.Localize("UI.Guild.MyDailyPoint"), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.dailyActivityPoint), Locale.Locale.GetFormattedNumber(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.GetGuildMemberDailyMaxAP()));
			}
			labelGuildInfo.text = builder.ToString();

			labelGuildAutoJoin.text = string.Empty;

			// A visible toggle carries the auto-join state itself; when hidden, the state is
			// written as colored On or Off text instead.
			if( button_AutoJoin.gameObject.activeSelf ) {
				isInit = true;
				button_AutoJoin.GetComponent<UIToggle>().value	= info.autoAccept;
				button_AutoJoin.GetComponent<UIToggle>().enabled = isNotRecommandTabButtonActive;
			} else {
				builder.Length = 0;
				builder.Append( info.autoAccept ? "[2ceb1c]" : "[878787]" );
				builder.Append( info.autoAccept ? Locale.Locale.Localize("UI.Guild.AutoJoinOn") : Locale.Locale.Localize("UI.Guild.AutoJoinOff") );
				labelGuildAutoJoin.text = builder.ToString();
			}

			SetGuildMsg();

			// GameObject.Find searches the scene's active objects, so these two names must be
			// unique among them.
			buttonMsgUp		= GameObject.Find("Button_Msg_0").GetComponent<UIButton>();
			buttonMsgDown	= GameObject.Find("Button_Msg_1").GetComponent<UIButton>();
		}
		
		// Scrolling is offered only when the message label is taller than the panel's visible
		// height.
		buttonMsgUp.isEnabled	= labelGuildMessage.height > panelGuildMessage.GetViewSize ().y ? true : false;
		buttonMsgDown.isEnabled	= labelGuildMessage.height > panelGuildMessage.GetViewSize ().y ? true : false;

		if(isRecommandTab == false) {
			if(isGuildTowerListInfo == false)
				SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestGuildTowerList();
			
			isGuildTowerListInfo = true;
		} else {
			// For a recommended guild the other guild's towers are requested by its id on every
			// open.
			SingletonMonoBehaviour<PlayerManager>.Instance.guildTowerInfo.RequestOtherGuildTowerList(info.guildId);
			isGuildTowerListInfo = false;
		}
	}

	void OnSetExpBar(int _value, int _max) {
		
		// A negative max marks the top level: full gauge, max text and no value text. Otherwise
		// the percent is floored, e.g. 150 of 400 gives 37.5, shown as "37%", and the value reads
		// "150/400".
		if (_max < 0) {
			guildExpBar.OnSetGauege(1, 1);
			labelGuildExpPercent.text = Locale.Locale.Localize("UI.Guild.ExpMax");
			labelGuildExpValue.text = string.Empty;
			return;
		}

		guildExpBar.OnSetGauege(_value, _max);

		builder.Length			= 0;
		builder.Append(Mathf.FloorToInt((float)_value / (float)_max * 100f));
		builder.Append("%");
		labelGuildExpPercent.text = builder.ToString();

		builder.Length			= 0;
		builder.Append(_value);
		builder.Append("/");
		builder.Append(_max);
		labelGuildExpValue.text = builder.ToString();
	}

	//SelectedGuild AutoJoin
	public void OnCheckAutoJoin(UIToggle _toggle) {
		
		// Swallows the single callback caused by setting the toggle from code, then lets later
		// changes through to the manager.
		if (isInit) {
			isInit = false;
			return;
		}

		if(isInit == false) {
			SingletonMonoBehaviour<UIGuildManager>.Instance.PlayButtonSound();
			SingletonMonoBehaviour<UIGuildManager>.Instance.CheckAutoJoin(_toggle.value);
		}
	}

	public void OnClickAutoJoin() {
		isInit = false;
	}

	//SelectedGuild LeaveGuild
	public void LeaveGuild() {
		SingletonMonoBehaviour<UIGuildManager>.Instance.PlayButtonSound();
		SingletonMonoBehaviour<UIGuildManager>.Instance.RequestLeaveGuild( info.autoAccept );
	}

	//SlectecdGuild ChangeMsg
	public void OnChangeMsg() {
		SingletonMonoBehaviour<UIGuildManager>.Instance.PlayButtonSound();
		SingletonMonoBehaviour<UIGuildManager>.Instance.ShowPopupChangeGuildMsg(labelGuildMessage.text);
	}

	public void OnChangeMsgPos(GameObject _go) {
		buttonMsgUp.isEnabled = true;
		buttonMsgDown.isEnabled = true;

		// The button's name must have a third '_' part; "1" raises y by 62 and "0" lowers it, e.g.
		// "Button_Msg_0" lowers it.
		string	btnType		= _go.name.Split('_')[2];
		float	pos			= labelGuildMessage.transform.localPosition.y;
		float	movePos		= 62.0f;

		if(btnType == "1")
			pos += movePos;
		else if(btnType == "0")
			pos -= movePos;
		
		// A message shorter than the view doesn't scroll: both buttons go off and the position is
		// kept.
		if( labelGuildMessage.height < panelGuildMessage.GetViewSize().y) {
			buttonMsgUp.isEnabled	= false;
			buttonMsgDown.isEnabled	= false;
			return;
		}
		else {

			// pos is clamped to 0 through label height minus view height, and the button pointing
			// past the reached end is disabled; e.g. height 300 and view 200 give a range of 0 to
			// 100.
			if(pos <= 0.0f) {
				pos = 0.0f;
				buttonMsgUp.isEnabled	= false;
			}
			else if(pos >= labelGuildMessage.height - panelGuildMessage.GetViewSize ().y ) {
				pos = labelGuildMessage.height - panelGuildMessage.GetViewSize ().y;
				buttonMsgDown.isEnabled	= false;
			}
		}

		labelGuildMessage.transform.localPosition = new Vector3(labelGuildMessage.transform.localPosition.x, pos, 1.0f);
	}

	/// <summary>
	/// After a message change the label returns to y 0 and the scroll buttons are recomputed for
	/// the new height.
	/// </summary>
	public void ResultChangeMag(string _value) {
		labelGuildMessage.text = _value;
		labelGuildMessage.transform.localPosition = new Vector3(labelGuildMessage.transform.localPosition.x, 0.0f, 1.0f);

		buttonMsgUp.isEnabled	= labelGuildMessage.height > panelGuildMessage.GetViewSize ().y ? true : false;
		buttonMsgDown.isEnabled	= labelGuildMessage.height > panelGuildMessage.GetViewSize ().y ? true : false;
	}

	/// <summary>
	/// On own-guild tabs with message type 0 it shows info.message; the recommend tab and other
	/// types show messagePromo. Empty text and the default key both show the localized default
	/// text.
	/// </summary>
	public void SetGuildMsg() {
		if (info == null)
			return;

		labelGuildMessage.transform.localPosition = new Vector3(labelGuildMessage.transform.localPosition.x, 0.0f, 1.0f);
		
		string msg = string.Empty;
		
		if (!isRecommandTab && (int)SingletonMonoBehaviour<UIGuildManager>.Instance.selectedGuildMsgType == 0) {
			
			// A null message is split as empty so msgData[0] always exists; the warning cases read
			// msgData[1] and msgData[2], so those texts must carry that many '#'-separated parts,
			// e.g. "UI.Guild.Message.7DayWarning#x" fills the 7-day text with x.
			string[] msgData = (info.message ?? string.Empty).Split('#');
			string locale = msgData[0];
			
			
			if(string.IsNullOrEmpty(info.message))
				msg = Locale.Locale.Localize("UI.Guild.Message.Default");
			else if(info.message == "UI.Guild.Message.Default")
				msg = Locale.Locale.Localize("UI.Guild.Message.Default");
			else if(locale == "UI.Guild.Message.14DayWarning") {
				msg = string.Format(Locale.Locale.Localize("UI.Guild.Message.14DayWarning"), msgData[1], msgData[2]);
			}
			else if(locale == "UI.Guild.Message.7DayWarning") {
				msg = string.Format(Locale.Locale.Localize("UI.Guild.Message.7DayWarning"), msgData[1]);
			}
			else {
				msg = info.message;
			}
		}
		else {
			if(string.IsNullOrEmpty( info.messagePromo ))
				msg = Locale.Locale.Localize("UI.Guild.Message.Default");
			else if(info.messagePromo == "UI.Guild.Message.Default")
				msg = Locale.Locale.Localize("UI.Guild.Message.Default");
			else
				msg = info.messagePromo;
		}

		labelGuildMessage.text = msg;
	}

	public void OnSetGuildTowerInfo(List<GuildTowerModel> mlist) {

		// Every label under guildTowerInfo is reset to "-" first, so towers missing from the list
		// keep "-".
		if(mlist.IsNullOrEmpty()) {
			initTowerFloorLabels();
		}
		else {
			initTowerFloorLabels();
		
			foreach(GuildTowerModel item in mlist) {
				// Each tower's finished floor goes into the active object named "Label_" plus its
				// tower id, if it has a UILabel; a floor below 1 shows "-".
				GameObject towerObject = GameObject.Find("Label_" + item.strTowerId);
				UILabel towerLabel = towerObject != null ? towerObject.GetComponent<UILabel>() : null;
				
				if(towerLabel != null) {
					towerLabel.text	= item.finishFloor < 1 ? "-" : item.finishFloor.ToString();
				}
			}
		}
	}

	void initTowerFloorLabels() {
		UILabel[] labels = guildTowerInfo.GetComponentsInChildren<UILabel>();
		
		foreach(UILabel item in labels) {
			item.text = "-";
		}
	}
}
