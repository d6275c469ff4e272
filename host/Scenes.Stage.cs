using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스테이지를 고르는 씬: 스테이지 선택 (SelectStageMode, UISelectStageModeManager) 과 월드맵 (WorldMap, UIWorldMapManager).
/// </summary>
public static partial class Scenes
{
	// 로비의 모험 버튼 (UILobbyManager.UI_EnterModeType STAGEMODE) 이 여는 화면. 매니저는 팝업이 메시지를 보내는 "Root Panel" 에 있다.
	static void BuildSelectStageMode()
	{
		GameObject root = Root("UISelectStageModeManager");
		GameObject panel = root.transform.Find("Root Panel").gameObject;
		Child<SelectStageController>(root, "GameController").gameObject.tag = "GameController";
		UISelectStageModeManager select = panel.AddComponent<UISelectStageModeManager>();
		Give(select, "PopupSelectStage", "PopupSelectEliteStage", "PopupDayDungeonSelect", "PopupSelectStriker", "UseStaminaController", "staminaController", "closeAutoStart",
			"stageListRoot", "@stageIconPrefab:StageListIconContents", "labelEpisodeName", "labelPower", "labelGold", "labelCash", "labelAddedExp", "addedExp");
		GiveAll(select.staminaController);
		GiveAll(select.staminaController.staminaGauge);
		UseStamina(select.UseStaminaController);

		// 에피소드 지도의 스테이지 아이콘: 선 (UIWidget), 보스 그림, 잠금, 난이도마다 별과 별 자리. 보스 스테이지의 팁 버튼은 누르고 있는 동안
		// 팁 (처음엔 꺼져 있다) 을 보인다 (누르면 OnClickTipInfo, 떼면 OnHideTipInfo).
		StageListIconContents icon = select.stageIconPrefab.GetComponent<StageListIconContents>();
		Give(icon, "iconBoss:UISprite", "starIcons*4", "starBgs*4");
		GiveAll(icon);
		icon.tipInfo.SetActive(false);
		PressTo(icon.buttonTip, icon, "OnClickTipInfo", "OnHideTipInfo");

		// 에피소드 목록 (눌러서 에피소드를 바꾼다): 에피소드마다 아이콘 하나
		WorldListIconController worldList = Child<WorldListIconController>(panel, "WorldList");
		for (int i = 0; i < StaticData.StaticDataManager.Instance.episodeInfo.Values.Count; i++)
		{
			WorldListIconContents world = Child<WorldListIconContents>(worldList.gameObject, "WorldIcon_" + i);
			world.index = i;
			GiveAll(world);
			worldList.worldIconList.Add(world);
		}

		// 엘리트 스테이지 지도: 엘리트 스테이지마다 "이름_순서" 아이콘, 그리고 보상 상자 칸 셋 ("이름_칸")
		GameObject eliteMap = Child<Transform>(panel, "EliteStageMap").gameObject;
		for (int i = 0; i < StaticData.StaticDataManager.Instance.stageInfo.GetEliteStageList().Count; i++)
			GiveAll(Child<EliteStageListIconContents>(eliteMap, "EliteStage_" + i));
		for (int i = 0; i < 3; i++)
		{
			EliteStageRewardBox box = Child<EliteStageRewardBox>(eliteMap, "EliteRewardBox_" + i);
			GiveAll(box);
			box.iconOpenEffect.AddComponent<TweenScale>();
			box.iconOpenEffect.AddComponent<TweenAlpha>();
			box.iconOpenEffect.SetActive(false);
			box.iconBox.gameObject.SetActive(false);   // 상자 모델을 받아야 켜진다
			select.eliteRewardBoxList.Add(box);
		}

		SelectStagePopup(select.PopupSelectStage, select.UseStaminaController);
		SelectEliteStagePopup(select.PopupSelectEliteStage);
		DayDungeonPopup(select.PopupDayDungeonSelect);
		SelectStrikerPopup(select.PopupSelectStriker);
		// 요일 던전 버튼: 오늘의 던전으로 팝업을 연다
		Child<UIButton>(panel, "Button_DayDungeon").onClick.Add(new EventDelegate(select, "OnShowDayDungeonPopup"));
		// 로비 버튼: 씬의 SelectStageController 가 로비로 간다
		ClickTo(Child<UIButton>(panel, "Button_GoLobby").gameObject, root.transform.Find("GameController").GetComponent<SelectStageController>(), "OnGoLobby");
		// 화면 위의 플레이어 정보 (스태미나를 산 뒤에 구매 목록 창이 갱신한다)
		PlayerInfo(root);
		NormalStaminaEvent(Child<NormalStaminaEventController>(panel, "NormalStaminaEvent"));
		Activate(root);
	}

	// 보통 스테이지의 스태미나 소비 이벤트: 단계 글, 쓴 스태미나 글과 게이지, 단계 보상 칸, 보상 받기 버튼 (OnButtonRewardEvent),
	// 도움말 (처음엔 꺼져 있다: 도움말 버튼 Button_Help 가 띄우고 (OnShowStaminaEventTooltip), 누르면 닫힌다 (OnCloseStaminaEventTooltip))
	static void NormalStaminaEvent(NormalStaminaEventController staminaEvent)
	{
		Give(staminaEvent, "staminaEventTooltip", "slider", "level", "comsumption", "itemSlot");
		staminaEvent.staminaEventTooltip.SetActive(false);
		ClickTo(Child<Transform>(staminaEvent.gameObject, "Button_Help").gameObject, staminaEvent, "OnShowStaminaEventTooltip");
		ClickTo(staminaEvent.staminaEventTooltip, staminaEvent, "OnCloseStaminaEventTooltip");
		UIButton reward = Child<UIButton>(staminaEvent.gameObject, "Button_Reward");
		reward.gameObject.AddComponent<BoxCollider>();
		reward.onClick.Add(new EventDelegate(staminaEvent, "OnButtonRewardEvent"));
		staminaEvent.buttonReward = reward.gameObject;
	}

	// 스태미나 배수 토글 넷 (ToggleUseStamina_1..4, 한 묶음, 누르면 OnClickButtonEvent 가 그 배수의 도움말을 띄운다): 켜진 그림과 배수의 스태미나 글.
	// 도움말은 누르면 닫힌다 (OnCloseUseStaminaTooltip).
	static void UseStamina(UseStaminaController useStamina)
	{
		Give(useStamina, "useStaminaTooltip");
		Child<UILabel>(useStamina.useStaminaTooltip, "Label");
		useStamina.useStaminaTooltip.SetActive(false);
		ClickTo(useStamina.useStaminaTooltip, useStamina, "OnCloseUseStaminaTooltip");
		for (int i = 1; i <= 4; i++)
		{
			UIToggle toggle = Child<UIToggle>(useStamina.gameObject, "ToggleUseStamina_" + i);
			toggle.group = 2;
			toggle.gameObject.AddComponent<UISprite>();
			AddMessage(toggle.gameObject, useStamina, "OnClickButtonEvent");
			toggle.activeSprite = Child<UISprite>(toggle.gameObject, "Active");
			useStamina.useStaminaList.Add(toggle);
			useStamina.labelStaminaCntList.Add(Child<UILabel>(toggle.gameObject, "Label"));
		}
	}

	// 스테이지 팝업 (처음엔 꺼져 있다): 난이도 토글 넷 (Button_난이도, 한 묶음), 버프, 보상 목록, 마오 지원, 시작 버튼 둘과 닫기
	static void SelectStagePopup(PopupSelectStage popup, UseStaminaController useStamina)
	{
		popup.gameObject.SetActive(false);
		popup.UseStaminaController = useStamina;
		foreach (string difficulty in new[] { "Easy", "Normal", "Hard", "Hell" })
		{
			UIToggle toggle = Child<UIToggle>(popup.gameObject, "Button_" + difficulty);
			toggle.group = 3;
			popup.diffButtons.Add(toggle);
		}
		popup.buttonEasy = popup.diffButtons[0];
		popup.buttonNormal = popup.diffButtons[1];
		popup.buttonHard = popup.diffButtons[2];
		popup.buttonHell = popup.diffButtons[3];
		GameObject[] start = StartButtons(popup);
		popup.StartButton = start[0];
		popup.StartButtonDisabled = start[1];
		Give(popup, "StageBuffListController", "RewardScroll/StageRewardItemListController:UITable", "maoSupport:MaoSupportController");
		GiveAll(popup);
		BuffList(popup.StageBuffListController);
		RewardList(popup.StageRewardItemListController);
		MaoSupport(popup.maoSupport.GetComponent<MaoSupportController>());
	}

	// 엘리트 스테이지 팝업 (처음엔 꺼져 있다): 보스 아이콘 (잠금 그림 "Icon_lock"), 버프, 보상 목록, 시작 버튼 둘과 닫기
	static void SelectEliteStagePopup(PopupSelectEliteStage popup)
	{
		popup.gameObject.SetActive(false);
		GameObject[] start = StartButtons(popup);
		popup.StartButton = start[0];
		popup.StartButtonDisabled = start[1];
		Give(popup, "StageBuffListController", "RewardScroll/StageRewardItemListController:UITable", "iconBoss");
		popup.iconBoss.iconLock = Child<Transform>(popup.iconBoss.gameObject, "Icon_lock").gameObject;
		GiveAll(popup.iconBoss);
		GiveAll(popup);
		BuffList(popup.StageBuffListController);
		RewardList(popup.StageRewardItemListController);
	}

	// 요일 던전 팝업 (처음엔 꺼져 있다): 일~토 요일 토글 (요일마다 잠금, 클리어 그림), 난이도 토글 넷, 보상 칸 셋, 시작과 닫기
	static void DayDungeonPopup(PopupDayDungeonSelect popup)
	{
		popup.gameObject.SetActive(false);
		Give(popup, "dayDungeonButtonList*7", "difficultyButtonList*4", "rewardItemList*3", "StageBuffListController");
		for (int day = 0; day < popup.dayDungeonButtonList.Count; day++)
		{
			GameObject button = popup.dayDungeonButtonList[day];
			button.AddComponent<UIToggle>().group = 5;
			button.AddComponent<DayDungeonContents>().index = day;
			Child<UISprite>(button, "Icon_Lock");
			Child<UISprite>(button, "Icon_Clear");
		}
		foreach (UIToggle toggle in popup.difficultyButtonList)
			toggle.group = 6;
		popup.iconLockList = new List<GameObject>();
		popup.iconClearList = new List<GameObject>();
		Button(popup.gameObject, "Button_GameStart", popup, "OnClickEvent");
		Button(popup.gameObject, "Button_Close", popup, "OnClickEvent");
		GiveAll(popup);
		BuffList(popup.StageBuffListController);
	}

	// 도우미 (스트라이커) 고르기 팝업 (처음엔 꺼져 있다): 친구 목록 (줄마다 Button_Select), 자동 시작 설정 (멈출 조건 토글과 시작·닫기 버튼), 시작, 자동 시작, 닫기
	static void SelectStrikerPopup(PopupSelectStriker popup)
	{
		popup.gameObject.SetActive(false);
		Give(popup, "strickerListContoller:UIScrollViewExternal", "levelLimit", "labelStrickerClose");
		// 자동 시작 설정은 도우미 창을 닫고 뜨는 화면의 팝업이다
		popup.autoStartController = Child<AutoStartSettingController>(popup.transform.parent.gameObject, "AutoStartSetting");
		GameObject row = Give1(popup.strickerListContoller, "@StrickerButton:StrickerListContents");
		StrickerListContents contents = row.GetComponent<StrickerListContents>();
		contents.buttonSelect = Button(row, "Button_Select", contents, "OnClickButtonEvent");
		GiveAll(contents);
		popup.autoStartController.gameObject.SetActive(false);
		GiveAll(popup.autoStartController);
		Child<UIButton>(popup.autoStartController.gameObject, "Button_Start").onClick.Add(new EventDelegate(popup.autoStartController, "AutoStartStage"));
		Child<UIButton>(popup.autoStartController.gameObject, "Button_Close").onClick.Add(new EventDelegate(popup.autoStartController, "Hide"));
		popup.StageStartButton = Button(popup.gameObject, "Button_GameStart", popup, "OnClickEvent");
		Button(popup.gameObject, "Button_AutoStart", popup, "OnClickEvent");
		Button(popup.gameObject, "Button_Close", popup, "OnClickEvent");
	}

	// 시작 버튼 (누르면 OnClickEvent), 스태미나 수를 보이는 꺼진 시작 버튼, 닫기 버튼. 시작 버튼 둘을 돌려준다.
	static GameObject[] StartButtons(Component popup)
	{
		GameObject start = Button(popup.gameObject, "Button_GameStart", popup, "OnClickEvent").gameObject;
		GameObject disabled = Button(popup.gameObject, "Button_GameStart_Disabled", popup, "OnClickEvent").gameObject;
		Child<UILabel>(disabled, "Label_StaminaCnt");
		Button(popup.gameObject, "Button_Close", popup, "OnClickEvent");
		return new[] { start, disabled };
	}

	// 스테이지 버프 칸: 버프 상점의 것마다 한 칸 (칸 순서 = index), 칸을 켜고 끄는 Check_Buff 토글
	static void BuffList(StageBuffListController buffs)
	{
		GiveAll(buffs);
		for (int i = 0; i < StaticData.StaticDataManager.Instance.buffShop.Count(); i++)
		{
			StageBuffListContents slot = Child<StageBuffListContents>(buffs.gameObject, "StageBuff_" + i);
			slot.index = i;
			GiveAll(slot);
			BuffSlotButtons(slot);
			buffs.buffList.Add(slot.gameObject);
		}
	}

	// 버프 칸의 버튼 (StageBuffListContents.ButtonType): 체크 토글 Check_Buff 와 가진 것이 없을 때의 Button_Plus. 누르면 칸의 OnClickButtonEvent
	// (아레나 버프 화면에서는 고른 것을 기억한다; 토글은 그 전에 바뀐다)
	static void BuffSlotButtons(StageBuffListContents slot)
	{
		slot.checkBuff.name = StageBuffListContents.ButtonType.Check_Buff.ToString();
		slot.buttonPlus.name = StageBuffListContents.ButtonType.Button_Plus.ToString();
		ClickTo(slot.checkBuff.gameObject, slot, "OnClickButtonEvent");
		ClickTo(slot.buttonPlus.gameObject, slot, "OnClickButtonEvent");
	}

	// 보상 목록: 스크롤 뷰 안의 표, 줄마다 첫 클리어 표시와 아이템 칸 (RewardItemSlot 프리팹)
	static void RewardList(StageRewardItemListController rewards)
	{
		rewards.transform.parent.gameObject.AddComponent<UIScrollView>();
		StageRewardItemContents row = Give1(rewards, "@RewardItemSlot:StageRewardItemContents").GetComponent<StageRewardItemContents>();
		Give(row, "firstClear", "slot");
		row.slot.AddComponent<BoxCollider>();
		ItemSlotParts(row.slot.AddComponent<ItemSlot>());
	}

	// 마오 지원: 상태마다 한 묶음 (꺼짐: 티켓 사기 버튼, 준비: 시작 버튼, 켜짐), 티켓 게이지, 티켓 사기 팝업 (하나, 다 채우기, 닫기)
	static void MaoSupport(MaoSupportController mao)
	{
		Give(mao, "stateObject*3", "popupBuyMaoSupport");
		Child<UIButton>(mao.stateObject[0], "Button_BuyMaoSupport").onClick.Add(new EventDelegate(mao, "ShowPopupBuyMaoSupport"));
		mao.buttonActivate = Child<UIButton>(mao.stateObject[1], "Button_Activate");
		mao.buttonActivate.onClick.Add(new EventDelegate(mao, "OnClickActivate"));
		GiveAll(mao);
		// 꺼짐과 켜짐의 도움말 버튼 (Button_Help): 그 상태의 도움말을 띄우고, 도움말은 누르면 닫힌다 (OnCloseTooltip)
		ClickTo(Child<Transform>(mao.stateObject[0], "Button_Help").gameObject, mao, "OnClickDeactivatedHelpTooltip");
		ClickTo(Child<Transform>(mao.stateObject[2], "Button_Help").gameObject, mao, "OnClickActivatedHelpTooltip");
		foreach (GameObject tooltip in new[] { mao.deactivatedTooltip, mao.activatedTooltip })
		{
			ClickTo(tooltip, mao, "OnCloseTooltip");
			tooltip.SetActive(false);
		}
		PopupBuyMaoSupport popup = mao.GetComponentInChildren<PopupBuyMaoSupport>(true);
		popup.gameObject.SetActive(false);
		typeof(PopupBuyMaoSupport).GetField("parent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(popup, mao);
		Give(popup, "buyOneButton", "buyAllButton");
		GiveAll(popup);
		popup.GetComponentsInChildren<UIButton>(true)[0].onClick.Add(new EventDelegate(popup, "BuyOne"));
		popup.GetComponentsInChildren<UIButton>(true)[1].onClick.Add(new EventDelegate(popup, "BuyAll"));
		ClickTo(popup.gameObject, "Button_Close", popup, "Hide");
	}

	// 월드맵 (UISelectStageManager 의 Button_WorldMap 이 연다): 에피소드 카드를 밀어 고르는 목록과 에피소드마다 토글 버튼 한 줄, 로비와 도움말 버튼
	static void BuildWorldMap()
	{
		GameObject root = Root("UIWorldMapManager");
		UIWorldMapManager worldMap = root.AddComponent<UIWorldMapManager>();
		GameObject panel = root.transform.Find("Root Panel").gameObject;
		worldMap.worldMapListController = Child<WorldMapListController>(panel, "WorldMapList");
		worldMap.worldMapListController.gameObject.AddComponent<UIGrid>();
		Give(worldMap.worldMapListController, "selectWorldTitle", "@WoldMapList:WorldMapListContents:UIButtonMessage");
		WorldMapListContents card = worldMap.worldMapListController.WoldMapList.GetComponent<WorldMapListContents>();
		card.GetComponent<UIButtonMessage>().functionName = "OnClickButtonEvent";
		Give(card, "IconStage", "IconState:UISprite", "Info", "IconClear");
		Child<UILabel>(card.Info, "Label_Name");
		Child<UILabel>(card.Info, "Label_Cont");
		worldMap.worldMapButtonController = Child<WorldMapButtonController>(panel, "WorldMapButtons");
		worldMap.worldMapButtonController.gameObject.AddComponent<UIGrid>();
		Give(worldMap.worldMapButtonController, "@Button:UIToggle:UIButtonMessage");
		worldMap.worldMapButtonController.Button.GetComponent<UIToggle>().group = 4;
		worldMap.worldMapButtonController.Button.GetComponent<UIButtonMessage>().functionName = "OnClickButtonEvent";
		Give(worldMap, "helpPopup:PopupWindow");
		worldMap.helpPopup.SetActive(false);
		Button(root, "Button_GoLobby", worldMap, "OnClickButtonEvent");
		Button(root, "Button_Help", worldMap, "OnClickButtonEvent");
		Activate(root);
	}
}
