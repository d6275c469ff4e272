/*
 * One row of a guild list scroll view, bound to a Guild by SetData. It shows level, name, master,
 * the auto-join icon and, for rows with Accept status, a waiting text. It marks itself selected
 * when its index matches the parent GuildListController's SelectedIndex. A click calls the base
 * callback only on recommend rows, then always tells UIGuildManager which guild and status were
 * picked.
 */
using System;
using System.Text;
using UIControl;
using KritikaMobile.Network.Model;
using Locale;
using UnityEngine;

public class GuildListContents : UIScrollViewController<Guild>.IScrollViewItem {
	public enum GuildListStatusType {
		Recommand = 0,
		Search = 1,
		Accept = 2,
	}
	
	public UISprite			iconGuild;
	public UILabel 			labelGuildLevel;
	public UILabel 			labelGuildName;
	public UILabel			labelMasterName;
	public UILabel			labelAccept;
	public GameObject		iconSelected;
	public GameObject		iconAutJoin;
	public GuildListStatusType status;
	
	public Guild 			info;
	
	int						index			= 0;
	bool 					selectFlag 		= false;
	
	public int Index {
		get { return index; }
		set { index = value; }
	}
	
	/// <summary>
	/// Setting this also shows or hides the selection icon, keeping Select, Deselect and SetData in
	/// step with it.
	/// </summary>
	public bool IsSelected {
		get { return selectFlag; }
		set {
			selectFlag = value;
			iconSelected.SetActive( selectFlag );
		}
	}

	void OnClick() {
		if(status == GuildListStatusType.Recommand) {
			if ( callbackFunc != null) {
				callbackFunc (this, info);
			}
		}
		
		SingletonMonoBehaviour<UIGuildManager>.Instance.OnSelectedGuildListContents(status, info);
	}

	public override void SetData(Guild _info) {
		
		info		= _info;

		// Level 0 is shown as 1.
		labelGuildLevel.text = _info.level == 0 ? "1" : _info.level.ToString();
		labelGuildName.text	= _info.guildName.ToString();

		StringBuilder builder = new StringBuilder();

		builder.AppendFormat("{0} : {1}", Locale.Locale.Localize("UI.Guild.Master"), _info.masterName.ToString());
		builder.AppendLine();

		labelMasterName.text = builder.ToString();
		iconAutJoin.SetActive( _info.autoAccept );

		if ( labelAccept != null ) labelAccept.text = status == GuildListStatusType.Accept ? Locale.Locale.Localize("UI.Guild.AcceptWait") : string.Empty;

		// If the parent has no GuildListController, the row is never marked selected here.
		if( this.gameObject.transform.parent.GetComponent<GuildListController>() != null && 
			this.gameObject.transform.parent.GetComponent<GuildListController>().SelectedIndex == index ) {
			IsSelected = true;
		} else {
			IsSelected = false;
		}
	}

	public override Guild GetData() {
		return info;
	}
	
	public override void Select() {
		IsSelected = true;
	}
	
	public override void Deselect() {
		IsSelected = false;
	}
}
