/*
 * Scroll view over a list of guilds. Assigning GuildListData rebuilds the rows through
 * OnSetListData, assigning null clears them, and OnSelectImpl keeps the selected guild or null.
 */
using UIControl;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using UnityEngine;

public class GuildListController : UIScrollViewController<Guild> {
	
	List<Guild>	guildListData;
	Guild	selectedGuilList;

	[HideInInspector]
	public int SelectedIndex			= -1;

	void Awake() {
		// Clears the view on start through the setter's null branch.
		GuildListData = null;
	}

	public List<Guild> GuildListData {
		get { return guildListData; }
		set {
			if (value == null) {
				Clear();
			}
			else {
				guildListData = value;
				OnSetListData();
			}
		}
	}
	
	public Guild SelectedGuilList {
		get { return selectedGuilList; }
		set {
			selectedGuilList = value;
		}
	}
	
	public void OnSetListData() {
		SelectedIndex = -1;
		// An empty list clears the existing rows.
		if(GuildListData != null && GuildListData.Count > 0) {
			SetData(GuildListData);
		}
		else {
			Clear();
		}
	}

	public override void OnSelectImpl(Guild selectedItem, bool select) {
		if(select) {
			this.selectedGuilList = selectedItem;
		}
		else {
			this.selectedGuilList = null;
		}
	}

}
