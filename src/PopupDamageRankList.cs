/*
 * Shows the damage ranking for one guild tower run. Init fills the tower icon and the title from
 * static tower data and the reward floor, then asks the server for the tower's battle info. The
 * reply selects the MaxDamage tab and builds the list. Each tab change sorts the same member list
 * in place, from highest to lowest by maxDamage or by damage, hands it to the list controller and
 * rewrites the player's own rank line. Before the first reply arrives, ranking does nothing
 * because towerInfo is still null.
 */
#define CODE_ANALYSIS

using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;

public class PopupDamageRankList : PopupWindow {
	public UISprite iconTowerType;
	public UILabel labelTowerName;
	public UILabel labelMyRank;
	public GuildTowerRankListController GuildTowerRankListController;
	public List<UIToggle> tabs = new List<UIToggle>();
	private GuildTowerRankListContents.TabType selectedTabType;
	private GuildTowerModel info;
	private GuildTowerInfoModel towerInfo;
	private StringBuilder builder = new StringBuilder();

	private void Start()
	{
		// Toggle i gets the name of the TabType member whose value is i, so the order of the
		// toggle list must follow the enum values; OnSelectTab parses that name back into the
		// type.
		for (int i = 0, length = tabs.Count; i < length; i++)
		{
			UIToggle toggle = tabs[i];
			if(null != toggle)
			{
				toggle.gameObject.GetComponent<TabButtonController>().Type = Enum.GetName(typeof(GuildTowerRankListContents.TabType), i).ToString();
				EventDelegate.Add(toggle.onChange, new EventDelegate.Callback(OnSelectTab));
			}
		}
	}
	
	private void Update()
	{
	
	}

	public void Init(GuildTowerModel _info)
	{
		info = _info;
		string id = info.strTowerId;
		StaticData.GuildTowerData guildTowerData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildTowerData[id];
		string textReward = string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), info.finishFloor);

		// The shared builder is emptied by setting Length to 0 before each use, so the icon name
		// and the title do not run into each other.
		builder.Length = 0;
		builder.Append("icon_");
		builder.Append(id);
		iconTowerType.spriteName = builder.ToString();

		builder.Length = 0;
		builder.Append(textReward);
		builder.Append(" ");
		builder.Append((string)guildTowerData.Name);
		labelTowerName.text = builder.ToString();
		
		// towerInfo is not cleared here, so a reopened popup keeps the earlier tower's info until
		// this reply replaces it.
		NetworkManager.Instance.RequestAuto("GuildTower/Info", MessageData.Data("TowerId", id), OnRequestGuildTowerInfo);
	}
	
	private void OnRequestGuildTowerInfo(string data)
	{
		towerInfo = JsonMapper.ToObject<GuildTowerInfoModel>(data);

		// Every reply resets the sort to MaxDamage, whichever toggle is currently on.
		selectedTabType = GuildTowerRankListContents.TabType.MaxDamage;
		OnSetRankList();
	}

	private void OnClickEvent(GameObject _go)
	{
		if(null == _go.GetComponent<UISoundController>()) 
		{
			_go.AddComponent<UISoundController>();
		}
		
		_go.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		_go.GetComponent<UISoundController>().Play();		
		
		this.Hide();
	}

	private void OnSelectTab()
	{
		// onChange fires for the toggle that turns off as well as the one that turns on, so only
		// the newly selected tab re-sorts.
		if(UIToggle.current.value == true)
		{
			selectedTabType = (GuildTowerRankListContents.TabType) Enum.Parse(typeof(GuildTowerRankListContents.TabType), UIToggle.current.GetComponent<TabButtonController>().Type);
			OnSetRankList();
		}
	}

	private void OnSetRankList()
	{
		if(null == towerInfo)
		{
			return;
		}

		// The list is hidden when nobody fought, and a missing list is not sorted.
		this.GuildTowerRankListController.gameObject.SetActive(towerInfo.battleMemberList != null && towerInfo.battleMemberList.Count > 0);

		if (null != towerInfo.battleMemberList)
		switch (selectedTabType)
		{
			case GuildTowerRankListContents.TabType.MaxDamage:
				// Comparing b to a gives descending order, so damages 500 and 900 sort as 900,
				// 500; List.Sort is not stable, so equal values may swap places.
				towerInfo.battleMemberList.Sort((GuildTowerBattleMemberModel a, GuildTowerBattleMemberModel b) => (b.maxDamage.CompareTo(a.maxDamage)));
				break;
			default:
				towerInfo.battleMemberList.Sort((GuildTowerBattleMemberModel a, GuildTowerBattleMemberModel b) => (b.damage.CompareTo(a.damage)));
				break;		
		}

		// The controller receives the same list instance that was just sorted, not a copy.
		this.GuildTowerRankListController.SelectedTabType = selectedTabType;
		this.GuildTowerRankListController.GuildTowerRankListData = towerInfo.battleMemberList;
		
		OnSetSetGuildTowerMyRank();
	}
	
	/// <summary>
	/// The player's rank is the 1-based position of the first entry after the sorted list is
	/// scanned by character name; if names repeat, the last match wins, and with no match the label
	/// keeps its old text. The number shown comes from myInfo, not from the matched entry; with no
	/// myInfo the label shows "--" and "0".
	/// </summary>
	private void OnSetSetGuildTowerMyRank()
	{
		if(null == towerInfo.myInfo) 
		{
			labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), "--", "0");
		}
		else
		{
			for (int i = 0, length = towerInfo.battleMemberList.Count; i < length; i++) 
			{
				if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.name == towerInfo.battleMemberList[i].characterName) 
				{
					switch (selectedTabType)
					{
						case GuildTowerRankListContents.TabType.MaxDamage:
							labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), (i + 1).ToString(), Locale.Locale.GetFormattedNumber((long)towerInfo.myInfo.maxDamage));
							break;
						default:
							labelMyRank.text = string.Format(Locale.Locale.Localize("UI.GuildTower.MyRank"), (i + 1).ToString(), Locale.Locale.GetFormattedNumber((long)towerInfo.myInfo.damage));
							break;						
					}
				}
			}
		}
	}
}
