/*
 * Lists guild war battle logs under Ally and Enemy tabs. Set turns on the first tab, and its
 * onChange leads to OnSetPage. Each tab's logs are fetched from the server once and cached; later
 * switches reuse the cache. The tab a reply belongs to travels with the request callback, and the
 * reply is stored reversed and shown only if that tab is still selected.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class PopupGuildWarBattleLog : PopupWindow {
	public UIScrollViewExternal battleLogListControl;
	public GameObject objectBattleLog;
	
	public enum TabMenuType { Ally, Enemy };
	[HideInInspector]
	public TabMenuType selectedType;
	
	private List<GuildWarLogModel> logListMyGuild;
	private List<GuildWarLogModel> logListEnemy;
	private TabMenuType logResponseType;
	
	public List<UIToggle> tabs = new List<UIToggle>();
	
	private void Start()
	{
		// index only advances for non-null toggles, so enum names follow the order of the toggles
		// that exist.
		int index = 0;
		
		foreach(var toggle in this.tabs)
		{
			if(null != toggle)
			{
				toggle.gameObject.GetComponent<TabButtonController>().Type = System.Enum.GetName(typeof(TabMenuType), index).ToString();
				index++;
				EventDelegate.Add(toggle.onChange, new EventDelegate.Callback(OnSelectTab));
			}
		}
	}
	
	private void OnSelectTab()
	{
		if(UIToggle.current.value == true)
		{
			string selectedTabType = UIToggle.current.GetComponent<TabButtonController>().Type;
			OnSetPage(selectedTabType);
		}
	}
	
	private void OnSetPage(string _selectedTabType)
	{
		selectedType = (TabMenuType) System.Enum.Parse(typeof(TabMenuType), _selectedTabType);
		
		switch (selectedType)
		{
			case TabMenuType.Ally:
				// Until a reply fills the cache it stays null, so selecting the tab again sends
				// another request; with no guild controller or guild, nothing is requested or
				// shown.
				if(null != logListMyGuild)
				{
					SetLogList(logListMyGuild);	
				}
				else
				{
					if(null != SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController)
					{
						if(null != SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild)
						{
							RequestLogList(true);
						}
					}
				}
				
				break;
			case TabMenuType.Enemy:
				if(null != logListEnemy)
				{
					SetLogList(logListEnemy);	
				}
				else
				{
					if(null != SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController)
					{
						if(null != SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild)
						{
							RequestLogList(false);
						}
					}
				}
				
				break;
		}
	}
	
	private void RequestLogList(bool isAlly)
	{
		// The tab is captured per request, and the callback writes it to logResponseType just
		// before parsing, so each reply is filed under its own tab.
		TabMenuType requestType = isAlly ? TabMenuType.Ally : TabMenuType.Enemy;
		NetworkManager.Instance.RequestAuto("GuildWar/Lobby/WarLog", MessageData.Data("IsAlly", isAlly), (response) => {
			logResponseType = requestType;
			OnGuildWarLogList(response);
		}, OnGuildWarError);	
	}
	
	public void Set()
	{
		tabs[0].value = true;
	}
	
	public void OnGuildWarLogList(string response) {
		GuildWarLogListModel model = LitJson.JsonMapper.ToObject<GuildWarLogListModel>(response);
				
		// The response is stored under the tab it was requested for, and shown only while that
		// tab is selected.
		switch(logResponseType)
		{
			case TabMenuType.Ally:
				logListMyGuild = model.logs;
				
				// Reverse works in place and runs once per reply, so [a, b, c] is cached as [c, b,
				// a] and is not reversed again when the cache is shown.
				if(false == logListMyGuild.IsNullOrEmpty()) {
					logListMyGuild.Reverse();
				}
				
				if(TabMenuType.Ally == selectedType)
					SetLogList(logListMyGuild);
				break;
			case TabMenuType.Enemy:
				logListEnemy = model.logs;
				
				if(false == logListEnemy.IsNullOrEmpty()) {
					logListEnemy.Reverse();
				}
				
				if(TabMenuType.Enemy == selectedType)
					SetLogList(logListEnemy);
				break;
		}
				
	}
	
	private void SetLogList(List<GuildWarLogModel> logList) {
		// A null list or a missing scroll view returns early and leaves the previous rows in
		// place.
		if(null == logList || null == battleLogListControl)
		{
			return;
		}
		
		battleLogListControl.RemoveAll();
		battleLogListControl.Init(logList.Count, (item, index) => {
            if (logList.Count > index) {
				item.Target.GetComponent<GuildWarBattleLogContent>().Index = index;				
				item.Target.GetComponent<GuildWarBattleLogContent>().OnSetData(logList[index]);
            }
        }, objectBattleLog);
		
		battleLogListControl.ResetPosition();
	}
	
	private bool OnGuildWarError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
	{
		return false;
	}
}
