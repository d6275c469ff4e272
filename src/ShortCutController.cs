/*
 * Runs a shortcut menu panel. On Start it lays out the activated buttons in a grid and hides the
 * rest. A click is routed by the clicked object's name either to a scene load, which asks for
 * confirmation while an expedition is running, or to a popup (mail, daily quest, awakening,
 * trade), and then the panel hides itself. The mail and daily-quest panels are created on first
 * use and kept in fields. Server callbacks reach those panels and refresh only the first
 * initialized manager in a fixed else-if order. The panel registers with BackKeyManager while
 * enabled, so the back key closes one open layer at a time.
 */
using System;
using System.Collections.Generic;

using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using Stage.Quest.UIStruct;
using Locale;


using UnityEngine;

public class ShortCutController : SingletonMonoBehaviour<ShortCutController>, IBackKeyResponse
{
	/// <summary>
	/// Order matters: activated buttons are placed in list order. The GameObject names "Mail",
	/// "Awaken", "SuperAwaken" and "Guild" are what the mark and timer updates search for.
	/// </summary>
	public List<ShortCutButton> buttonList;

	/// <summary>
	/// Null until ShowMail first instantiates the prefab; after that the same instance is reused.
	/// </summary>
	PopupMailWindow panelMail = null;
	/// <summary>
	/// Null until ShowDailyQuest first instantiates the prefab; reused after that, like panelMail.
	/// </summary>
	PopupDailyQuest panelDailyQuest = null;

	/// <summary>
	/// Grid origin in local space. Each next column adds intervalX and each next row adds
	/// intervalY, so rows go downward.
	/// </summary>
	private readonly Vector3 basePosition = new Vector3(57, -55);
	private const float intervalX = 103f;
	private const float intervalY = -102f;

	public bool isMailOpen
	{
		get{ return (panelMail!=null && panelMail.gameObject.activeSelf==true);	}
	}
	
	public bool isDailyQuestOpen
	{
		get{ return (panelDailyQuest!=null && panelDailyQuest.gameObject.activeSelf==true); }
	}
	
	public bool isAwakenOpen
	{
		// IsInit is tested first so GetAwakeningPopup is only reached once the popup exists.
		get{ return (PopupAwakenBase.IsInit() && PopupAwakenBase.GetAwakeningPopup().gameObject.activeSelf==true); }
	}

	void Start()
	{
		if(buttonList != null)
		{
			// The counters only advance for activated buttons, so hidden buttons leave no gaps in
			// the grid.
			int iX = 0, iY = 0;
			foreach(ShortCutButton button in buttonList)
			{
				if(button.isActivated == true)
				{
					// Example: the sixth activated button has iX=1 and iY=1, which gives (57+103,
					// -55-102) = (160, -157).
					button.transform.localPosition = new Vector3(basePosition.x + intervalX * iX, basePosition.y + intervalY * iY , 0);
					++iX;
					// Wraps to a new row after four columns.
					if(iX == 4)
					{
						iX = 0;
						++iY;
					}
				}
				else
				{
					button.gameObject.SetActive(false);
				}
			}
		}
	}

	void LoadScene(string sceneName)
	{
		// Read before clearing, since ClearAllSceneStack would discard it. Afterwards the stack
		// holds at most this one entry.
		KeyValuePair<string, string> prevScene = SingletonMonoBehaviour<PlayerManager>.Instance.GetPrevScene();
		SingletonMonoBehaviour<PlayerManager>.Instance.ClearAllSceneStack();
		// An empty key means there was no previous scene, so nothing is pushed back.
		if(!string.IsNullOrEmpty(prevScene.Key))
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.SetPrevSceneStack(prevScene.Key, prevScene.Value);
		}

		SceneLoader.Load(sceneName, null, true, false, null);
	}

	public void OnClickButton(GameObject obj)
	{
		// The sound component is added on the first click and reused afterwards.
		if( !gameObject.GetComponent<UISoundController>() )
		{
			this.gameObject.AddComponent<UISoundController>();
		}

		gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
		gameObject.GetComponent<UISoundController>().Play();


		// The clicked object's name must equal the scene constant exactly; this group of scenes
		// shares the same expedition check and LoadScene path.
		if(obj.name == StaticdataConstants.SCENE_GUILD 
			|| obj.name == StaticdataConstants.SCENE_INVENTORY 
			|| obj.name == StaticdataConstants.SCENE_SOCKET
			|| obj.name == StaticdataConstants.SCENE_METEOR
			|| obj.name == StaticdataConstants.SCENE_GAMBLE
			|| obj.name == StaticdataConstants.SCENE_ENHANCE
			|| obj.name == StaticdataConstants.SCENE_COMBINE
			|| obj.name == StaticdataConstants.SCENE_MANUFACTURE
			|| obj.name == StaticdataConstants.SCENE_LOBBY
			|| obj.name == StaticdataConstants.SCENE_PET
			|| obj.name == StaticdataConstants.SCENE_SHOP)
		{
			if(UIExpeditionManager.IsInit && UIExpeditionManager.Instance.IsExpeditionActivated() == true)
			{
				// The pause toggle is set before either popup appears, whatever the player then
				// chooses.
				UIExpeditionManager.Instance.buttonPause.value = true;
				if(UIExpeditionManager.Instance.IsExpeditionShowReward() == true)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton
						            , "Root Panel"
						            , 500
						            , 300
						            , Locale.Locale.Localize("UI.Expedition.CannotCancel")
						            , 101);
					// Returning here skips the SetActive(false) at the end, so the panel stays
					// open behind the notice.
					return;
				}
				else
				{
					// Only the Yes callback loads the scene and No does nothing. Execution still
					// falls through to the end, so the panel hides right away.
					Popup.ShowPopup(Popup.PopupSetType.TwoButton
						            , "Root Panel"
						            , 500
						            , 300
						            , Locale.Locale.Localize("UI.Expedition.IsCancel")
						            , 101
						            , string.Empty
						            , Locale.Locale.Localize("UI.Common.Yes")
						            , Locale.Locale.Localize("UI.Common.No")
						            , () =>	{LoadScene(obj.name);}
					               , null);
				}
			}
			else
			{
				LoadScene(obj.name);
			}
		}
		else if(obj.name == StaticdataConstants.SCENE_SKILL)
		{
			if(UIExpeditionManager.IsInit && UIExpeditionManager.Instance.IsExpeditionActivated() == true)
			{
				UIExpeditionManager.Instance.buttonPause.value = true;
				if(UIExpeditionManager.Instance.IsExpeditionShowReward() == true)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton
						            , "Root Panel"
						            , 500
						            , 300
						            , Locale.Locale.Localize("UI.Expedition.CannotCancel")
						            , 101);
					return;
				}
				else
				{
					Popup.ShowPopup(Popup.PopupSetType.TwoButton
						            , "Root Panel"
						            , 500
						            , 300
						            , Locale.Locale.Localize("UI.Expedition.IsCancel")
						            , 101
						            , string.Empty
						            , Locale.Locale.Localize("UI.Common.Yes")
						            , Locale.Locale.Localize("UI.Common.No")
						            , () =>
						            {
										// The new-skill flags are cleared on both the account and
										// the current character before the skill scene opens, in
										// both paths.
										SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.SetNewSkill(false);
										SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.SetNewSkill(false);
										LoadScene(obj.name);
									}
					               , null);
				}
			}
			else
			{
				SingletonMonoBehaviour<AccountManager>.Instance.skillContainer.SetNewSkill(false);
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.SetNewSkill(false);
				LoadScene(obj.name);
			}
		}
		else if(obj.name == StaticdataConstants.SCENE_HALL)
		{
			if(UIExpeditionManager.IsInit && UIExpeditionManager.Instance.IsExpeditionActivated() == true)
			{
				UIExpeditionManager.Instance.buttonPause.value = true;
				if(UIExpeditionManager.Instance.IsExpeditionShowReward() == true)
				{
					Popup.ShowPopup(Popup.PopupSetType.OneButton
						            , "Root Panel"
						            , 500
						            , 300
						            , Locale.Locale.Localize("UI.Expedition.CannotCancel")
						            , 101);
					return;
				}
				else
				{
					Popup.ShowPopup(Popup.PopupSetType.TwoButton
						            , "Root Panel"
						            , 500
						            , 300
						            , Locale.Locale.Localize("UI.Expedition.IsCancel")
						            , 101
						            , string.Empty
						            , Locale.Locale.Localize("UI.Common.Yes")
						            , Locale.Locale.Localize("UI.Common.No")
						            , () =>
						            {
										// The hall is loaded directly rather than through
										// LoadScene, so the scene stack is not rewritten. The
										// network client is closed first.
										SingletonMonoBehaviour<AccountManager>.Instance.OrderCharacterListByLastPlay();
										SingletonMonoBehaviour<MatriXClient>.Instance.Close(true);
										
										SceneLoader.Load(StaticData.StaticdataConstants.SCENE_HALL, null, false, true, null);
									}
					               , null);
				}
			}
			else
			{
				SingletonMonoBehaviour<AccountManager>.Instance.OrderCharacterListByLastPlay();
				SingletonMonoBehaviour<MatriXClient>.Instance.Close(true);
				
				SceneLoader.Load(StaticData.StaticdataConstants.SCENE_HALL, null, false, true, null);
			}
		}
		else if(obj.name == "Mail")
		{
			// Any name not matched by the branches below falls through and only hides the panel.
			ShowMail();
		}
		else if(obj.name == "DailyQuest")
		{
			ShowDailyQuest();
		}
		else if(obj.name == "Awaken")
		{
			ShowAwakening();
		}
		else if(obj.name == "SuperAwaken")
		{
			showSuperAwakening();
		}
		else if(obj.name == "Trade")
		{
			ShowTrade();
		}

		// Hides the panel after every handled click except the blocked-expedition returns above.
		this.gameObject.SetActive(false);
	}

	void ShowAwakening()
	{
		// Sets the click flag, shows the popup, then chooses a tab from the saved "AwakenTab"
		// value, whose default is -1.
		SingletonMonoBehaviour<PlayerManager>.Instance.IsAwakenQuestButtonClicked = true;
		PopupAwakenBase.GetAwakeningPopup().Show();
		int tabIndex = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("AwakenTab", -1);

		// -1 means no saved tab: an awakened character opens AwakenPoint, any other opens Awaken.
		if(tabIndex == -1)
		{
			if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened){
				PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.AwakenPoint;
			}else{
				PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.Awaken;
			}
		}
		else if(tabIndex == 0 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened){
			PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.AwakenPoint;
		}
		else{
			// Any other saved value is cast straight to the enum with no range check.
			PopupAwakenBase.GetAwakeningPopup().TabType = (PopupAwakenBase.AwakenTabType)tabIndex;
		}
	}

	/// <summary>
	/// Mirrors ShowAwakening but with the super tabs and the value 2, and it does not set
	/// IsAwakenQuestButtonClicked. Both methods read and share the same "AwakenTab" key.
	/// </summary>
	void showSuperAwakening(){
		PopupAwakenBase.GetAwakeningPopup().Show();
		int tabIndex = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetInt("AwakenTab", -1);
		if(tabIndex==-1){
			if(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened){
				PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwakenPoint;
			}else{
				PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwaken;
			}
		}else if(tabIndex == 2 && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened){
			PopupAwakenBase.GetAwakeningPopup().TabType = PopupAwakenBase.AwakenTabType.SuperAwakenPoint;
		}else{
			PopupAwakenBase.GetAwakeningPopup().TabType = (PopupAwakenBase.AwakenTabType)tabIndex;
		}
	}

	void ShowDailyQuest()
	{
		if(panelDailyQuest == null)
		{
			// Loaded from Resources on the first call only and placed under "Root Panel" when that
			// object exists, then scale and position are reset.
			GameObject obj = Instantiate( Resources.Load("UI/7.Panel_DailyQuest")) as GameObject;
			GameObject rootPanel = GameObject.Find("Root Panel");
			if(rootPanel != null)
			{
				obj.transform.parent = rootPanel.transform;
			}
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0,0,0);
			// Becomes null if the prefab has no PopupDailyQuest, which the check below guards.
			panelDailyQuest = obj.GetComponent<PopupDailyQuest>();
		}
		
		// Shows the panel, then requests the list. ResultDailyQuestList hands a list to the panel
		// only while it is active.
		if(panelDailyQuest != null)
		{
			// Show
			panelDailyQuest.Show();
			
			// Request Quest List
			SingletonMonoBehaviour<QuestManager>.Instance.RequestDailyQuestList();
		}
	}
	
	void ShowTrade()
	{
		PopupTradeWindow.GetTradePopup().Show();
	}

	public void ResultDailyQuestList(List<Stage.Quest.UIStruct.QuestInfo> list)
	{
		// A list that arrives while the panel is closed or was never created is dropped.
		if(panelDailyQuest != null && panelDailyQuest.gameObject.activeSelf == true)
		{
			panelDailyQuest.OnSetData(list);
		}
	}

	public void ChangeFinalDailyQuestStateToCompletable()
	{
		// Does nothing unless the daily-quest panel exists and is active.
		if(panelDailyQuest != null && panelDailyQuest.gameObject.activeSelf == true)
		{
			panelDailyQuest.OnSetDataChangeFinalDailyQuest();
		}
	}
	
	public void ResultDailyQuestGetReward(string questId, QuestCompleteModel questCompleteModel)
	{
		// Re-sends the quest list and refreshes player info before updating a screen's inventory
		// view.
		SingletonMonoBehaviour<QuestManager>.Instance.SendDailyQuestListToUI();

		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();

		// 아이템 변경 발생 UI 
		if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UpdateByMail(questCompleteModel.updatedCharacterInfo.inventory);
		}
		else if(SingletonMonoBehaviour<UIMeteorManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIMeteorManager>.Instance.UpdateByDailyQuest(questCompleteModel.updatedCharacterInfo.inventory);
		}
		else if(SingletonMonoBehaviour<UIPetManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.UpdateByMail();
		}			
		else if(SingletonMonoBehaviour<UICombineManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.UpdateByMail(questCompleteModel.updatedCharacterInfo.inventory);
		}
		else if(SingletonMonoBehaviour<UIEnhanceManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UpdateByMail(questCompleteModel.updatedCharacterInfo.inventory);
		}
		else if(SingletonMonoBehaviour<UIArenaOpponentManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_UpdateArenaTicket();
		}
		else if(SingletonMonoBehaviour<UISelectMonsterWaveManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UpdateByMail(questCompleteModel.updatedCharacterInfo.inventory);
		}
		else if(SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true)
		{
			// The stage-mode screen gets both the quest-specific update and the general refresh.
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByDailyQuest(questId);
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByMail();
		}
		else if(SingletonMonoBehaviour<UIArenaBuffManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UpdateByMail(questCompleteModel.updatedCharacterInfo.inventory);
		}
		else if(SingletonMonoBehaviour<UIManufactureManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIManufactureManager>.Instance.UpdateByMail();
		}
	}

	void ShowMail()
	{
		if(panelMail == null)
		{
			// Created in the same way as the daily-quest panel, but from the mail prefab.
			GameObject obj = Instantiate( Resources.Load("UI/5. Panel_Mail")) as GameObject;
			GameObject rootPanel = GameObject.Find("Root Panel");
			if(rootPanel != null)
			{
				obj.transform.parent = rootPanel.transform;
			}
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0,0,0);
			panelMail = obj.GetComponent<PopupMailWindow>();
		}

		// Unity's bool conversion is false both for null and for a destroyed object.
		if(panelMail)
		{
			// MailCallback is registered only after panelMail exists. The list is requested before
			// Show is called.
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.mailContainer.GetMailListFromShortCut(MailCallback);			
			panelMail.Show();
		}
	}

	void MailCallback()
	{
		panelMail.OnUpdateMailList();
	}

	/// <summary>
	/// Forwards the gained items to the mail panel, then refreshes the first initialized manager in
	/// this order with itemList. This chain adds world-raid and team-arena screens that the
	/// daily-quest chain lacks.
	/// </summary>
	public void OnMailRead(Mail.Type type, string mailId, List<InventoryModel> itemList, List<InventoryModel> gainItemList)
	{
		if(panelMail != null)
		{
			panelMail.OnMailRead(mailId, gainItemList);
		}

		// 아이템 변경 발생 UI 
		if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UIMeteorManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIMeteorManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UIPetManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.UpdateByMail();
		}			
		else if(SingletonMonoBehaviour<UICombineManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UICombineManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UIEnhanceManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIEnhanceManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UIArenaOpponentManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_UpdateArenaTicket();
		}
		else if(SingletonMonoBehaviour<UISelectMonsterWaveManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByMail();
		}
		else if(SingletonMonoBehaviour<UIArenaBuffManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UIManufactureManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIManufactureManager>.Instance.UpdateByMail();
		}
		else if(SingletonMonoBehaviour<UISelectWorldRaidManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectWorldRaidManager>.Instance.UpdateByMail(itemList);
		}
		else if(SingletonMonoBehaviour<UITeamArenaStart>.IsInit == true)
		{
			SingletonMonoBehaviour<UITeamArenaStart>.Instance.UpdateByMail();
		}
		
	}

	/// <summary>
	/// The overload without item lists only updates the mail panel and the stage-mode screen.
	/// </summary>
	public void OnMailRead(Mail.Type type, string mailId)
	{
		if(panelMail != null)
		{
			panelMail.OnMailRead(mailId);
		}

		if(SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByMail();
		}
	}

	/// <summary>
	/// Only the stage-mode screen is refreshed.
	/// </summary>
	public void OnMailReadStaminaAll()
	{
		if(SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByMail();
		}
	}

	public void OnMailDelete(Mail.Type type, string mailId)
	{
		// Does nothing if the mail panel has never been created.
		if(panelMail != null)
		{
			panelMail.OnMailDelete(mailId);
		}
	}

	public void OnUpdateNewMailMark()
	{
		// Skipped while the panel is hidden, so marks are only updated while it is shown.
		if(gameObject.activeSelf && buttonList != null)
		{
			foreach(ShortCutButton button in buttonList)
			{
				if(button.gameObject.name == "Mail")
				{
					// Sets the new-mail marker on the first button named "Mail" from HaveNewMail,
					// then stops searching.
					button.objectNew.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.HaveNewMail());
					break;
				}
			}
		}
	}


	public void OnUpdateNewAwakeningMark()
	{
		if(gameObject.activeSelf && buttonList != null)
		{
			foreach(ShortCutButton button in buttonList)
			{
				if(button.gameObject.name == "Awaken")
				{
					// If the mission cooldown has not passed or the level is below
					// OPEN_AWAKEN_LEVEL, the marker keeps its previous state.
					if(SingletonMonoBehaviour<AwakeningManager>.Instance.nextMissionStart <= 0 && SingletonMonoBehaviour<PlayerManager>.Instance.level >= StaticData.Constants.OPEN_AWAKEN_LEVEL)
					{
						button.objectNew.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsNewAwakenQuest == PlayerManager.NewMarkState.TRUE ? true : false);
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Same pattern as the awakening mark, but gated by the super-awakening cooldown and a power
	/// threshold. It runs from OnEnable each time the panel appears.
	/// </summary>
	void updateNewSuperAwakeningMark(){
		if(gameObject.activeSelf && buttonList != null){
			foreach(ShortCutButton button in buttonList){
				if(button.gameObject.name == "SuperAwaken"){
					if(SingletonMonoBehaviour<AwakeningManager>.Instance.superAwakenNextMissionStart <= 0
					   && SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.power >= StaticData.Constants.SUPER_AWAKENING_POWER){
						button.objectNew.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsNewSuperAwakenQuest == PlayerManager.NewMarkState.TRUE ? true : false);
					}
					break;
				}
			}
		}	
	}


	public void OnUpdateGuildTower(List<GuildTowerModel> guildTowerList)
	{
		// A total of 0 means no tower is currently building.
		TimeSpan nearBuildTowerTime = new TimeSpan(0,0,0);
		double nearBuildTowerTotalSecond = 0;

		if(guildTowerList != null)
		{
			for(int i = 0, max = guildTowerList.Count; i<max; ++i)
			{
				// Towers with floor -1 are skipped. Others use floor as a 1-based index into
				// FloorList.
				if(guildTowerList[i].floor == -1)
					continue;
				
				TimeSpan buildTowerTime = GuildTowerInfo.RemainTime(guildTowerList[i].battleTime, StaticData.StaticDataManager.Instance.guildTowerData[guildTowerList[i].strTowerId].FloorList[guildTowerList[i].floor-1].BuildTowerTime) ;
				
				if(buildTowerTime.TotalSeconds > 0)		// is build progress
				{
					// True when nothing has been found yet or this time is shorter. Example:
					// remaining times of 120s, 45s and 0s end with 45s.
					if((nearBuildTowerTotalSecond!=0 && nearBuildTowerTotalSecond > buildTowerTime.TotalSeconds) || nearBuildTowerTotalSecond == 0)
					{
						nearBuildTowerTotalSecond = buildTowerTime.TotalSeconds;
						nearBuildTowerTime = buildTowerTime;
					}
				}
			}
		}
		
		// With no tower building, the Guild button's timer is left unchanged.
		if(nearBuildTowerTotalSecond > 0 && gameObject.activeSelf && buttonList != null)
		{
			foreach(ShortCutButton button in buttonList)
			{
				if(button.gameObject.name == "Guild")
				{
					button.SetGuildTowerTimer(nearBuildTowerTime);
					break;
				}
			}
		}
	}

	public void OnTradeItem(ItemExchangeResultModel result)
	{
		// Refreshes only the first initialized manager in this order; the order differs from the
		// mail chain.
		if(SingletonMonoBehaviour<UISelectMonsterWaveManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UpdateByTrade(result);
		}
		else if(SingletonMonoBehaviour<UIPetManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIPetManager>.Instance.UpdateByTrade(result);
		}
		else if(SingletonMonoBehaviour<UIMeteorManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIMeteorManager>.Instance.UI_RequestItemList();
		}
		else if(SingletonMonoBehaviour<UIManufactureManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIManufactureManager>.Instance.UpdateByMail();
		}
		else if(SingletonMonoBehaviour<UISocketManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISocketManager>.Instance.RefreshSocketInventory();
		}
		else if(SingletonMonoBehaviour<UISelectStageModeManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UISelectStageModeManager>.Instance.UpdateByMail();
		}
		else if(SingletonMonoBehaviour<UIGambleBoxManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIGambleBoxManager>.Instance.UpdateByMail(result.buyItemList);
		}
		else if(SingletonMonoBehaviour<UIArenaModeManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaModeManager>.Instance.RefreshTicketCount();
		}	
		else if(SingletonMonoBehaviour<UIArenaOpponentManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_UpdateArenaTicket();
		}	
		else if(SingletonMonoBehaviour<UIArenaBuffManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_UpdateArenaTicket();
		}	
		else if(SingletonMonoBehaviour<UIChallengeModeManager>.IsInit == true)
		{
			SingletonMonoBehaviour<UIChallengeModeManager>.Instance.RefreshTicketCount();
		}
	}
	

	/// <summary>
	/// Hides the panel; OnDisable then removes it from the back-key stack.
	/// </summary>
	void OnClick()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes one layer per call in a fixed order: mail, daily quest, awakening popup, then the
	/// panel itself. Returns false when none of them is open.
	/// </summary>
	public bool ClosePopup()
	{
		if(panelMail != null && panelMail.gameObject.activeSelf == true)
		{
			panelMail.Hide();
			return true;
		}
		if(panelDailyQuest != null && panelDailyQuest.gameObject.activeSelf == true)
		{
			panelDailyQuest.Hide();
			return true;
		}
		if(PopupAwakenBase.IsInit() && PopupAwakenBase.GetAwakeningPopup().gameObject.activeSelf==true)
		{	
			PopupAwakenBase.GetAwakeningPopup().Hide();
			return true;
		}
		if(this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
			return true;
		}
		return false;
	}

	public bool IsActivePopup()
	{
		// True if any layer that ClosePopup can close is open, including the panel itself.
		if((panelMail != null && panelMail.gameObject.activeSelf == true)
		   	|| (panelDailyQuest != null && panelDailyQuest.gameObject.activeSelf == true) 
             || (PopupAwakenBase.IsInit() && PopupAwakenBase.GetAwakeningPopup().gameObject.activeSelf == true) 
		   	|| gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}

	void OnEnable()
	{
		// Registers with the back-key stack on every enable and refreshes the super-awakening
		// mark.
		PushStack();
		updateNewSuperAwakeningMark();
	}

	void OnDisable()
	{
		RemoveStack();
	}

	public void PushStack()
	{
		BackKeyManager.Instance.PushPopup(this);
	}
	
	public void RemoveStack()
	{
		// Unlike PushStack, this checks IsInit, so disabling never touches a BackKeyManager that
		// is not initialized.
		if(BackKeyManager.IsInit)
		{
			BackKeyManager.Instance.RemovePopup(this);
		}
	}
	
	public void BackKeyResponse()
	{
		// The bool result is ignored; one back press closes one layer.
		ClosePopup();
	}

	public override void Init()
	{
	}
}
