using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 홀과 로비가 Resources 에서 읽는 프리팹: 게임 코드가 그 안에서 찾는 컴포넌트와 부품만 가진다.
/// </summary>
public static partial class Scenes
{
	// 홀과 로비의 프리팹 (경로), 이 파일이 모르는 경로면 null
	static GameObject LobbyPrefab(string path)
	{
		switch (path)
		{
			case "UI/CharacterCreateSelectButton": return CharacterCreateSelectButtonPrefab();
			case "UI/UISystemMessage": return SystemMessagePrefab();
			case "UI/UIEventAttend": return EventAttendPrefab();
			case "UI/PopupReturnAccountReward": return ReturnAccountRewardPrefab();
			case "UI/Panel_EventGrowupLevel": return GrowupLevelPrefab();
			case "UI/Panel_EventGrowupATKPower": return GrowupPowerPrefab();
			case "UI/Panel_EventCustomized2": return EventCustomizedPrefab();
			case "UI/ShortCut": return ShortCutPrefab();
			case "UI/UIPowerChangeDisplay": return PowerChangeDisplayPrefab();
		}
		return null;
	}

	// 플레이어 정보의 바로 가기 메뉴 (UI/ShortCut): 버튼마다 이름이 씬 (또는 Mail, DailyQuest, Trade, Awaken, SuperAwaken) 이고 누르면 메뉴의
	// OnClickButton 이 그 버튼과 함께 불린다. 버튼의 새·이벤트·무료 표시는 꺼진 채 시작한다. 메뉴 바탕을 누르면 (OnClick) 닫힌다.
	static GameObject ShortCutPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("ShortCut");
		prefab.AddComponent<BoxCollider>();
		ShortCutController menu = prefab.AddComponent<ShortCutController>();
		menu.buttonList = new List<ShortCutButton>();
		foreach (string name in new[] { "Lobby", "Inventory", "Skill", "Enhance", "Combine", "Socket", "Meteor", "Pet", "GambleBox", "Manufacture", "Shop", "Guild", "Hall",
			"Mail", "DailyQuest", "Trade", "Awaken", "SuperAwaken" })
		{
			GameObject button = Button(prefab, name, menu, "OnClickButton").gameObject;
			Type type = name == "DailyQuest" ? typeof(ShortCutButtonDailyQuest) : name == "Guild" ? typeof(ShortCutButtonGuild) : name == "Socket" ? typeof(ShortCutButtonSocket) : typeof(ShortCutButton);
			ShortCutButton shortCut = (ShortCutButton)button.AddComponent(type);
			GiveAll(shortCut);
			foreach (GameObject mark in new[] { shortCut.objectNew, shortCut.objectEvent, shortCut.objectFree })
				mark.SetActive(false);
			menu.buttonList.Add(shortCut);
		}
		return prefab;
	}

	// 전투력이 바뀌면 뜨는 표시 (UI/UIPowerChangeDisplay): 오르내림 화살표와 바뀐 값의 글이 든 아이콘 (그림)
	static GameObject PowerChangeDisplayPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("UIPowerChangeDisplay");
		Give(prefab.AddComponent<UIPowerChangeDisplay>(), "icon:UISprite", "icon/iconAllow", "icon/labelValue");
		return prefab;
	}

	// 공격력 성장 패키지 창 (UI/Panel_EventGrowupATKPower): 구매 버튼, 제목과 설명, 보상 줄 프리팹과 그 목록, 닫기 (ConfirmHide). 줄의 받기 버튼은 OnClickReceiveBtn.
	static GameObject GrowupPowerPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Panel_EventGrowupATKPower");
		PopupEventGrowupATKPower popup = prefab.AddComponent<PopupEventGrowupATKPower>();
		Give(popup, "NoticeLabel", "TitleLabel", "listButtons*1", "ScrollList", "@PrefabItem:EventGrowupATKPowerItem", "ScrollGrid", "SubTitleLabel", "BottomLabel");
		popup.listButtons[0].parent = popup;   // 구매 버튼은 누르면 창을 닫는다
		GiveAll(popup.listButtons[0]);
		EventGrowupATKPowerItem row = popup.PrefabItem.GetComponent<EventGrowupATKPowerItem>();
		GiveAll(row);
		row.ButtonGet.AddComponent<BoxCollider>();
		row.ButtonGet.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnClickReceiveBtn"));
		row.BgBlack.SetActive(false);
		ClickTo(prefab, "Button_Close", popup, "ConfirmHide");
		return prefab;
	}

	// 이달의 이벤트 창 (UI/Panel_EventCustomized2, PopupEventCustomized): 제목과 기간, 설명 글, 마오 그림, 종류 그림과 종류마다의 그림 넷 (처음엔 꺼져 있다,
	// 이번 기간의 것이 켜진다), 오른쪽 글 자리와 버튼 바탕, 구매 버튼 (EventCustomizedbutton: 제목·부제·값 글과 잠금, 종류 글과 그림 둘, 누르면 그 상품을 사고 창을 닫는다), 닫기 (ConfirmHide)
	static GameObject EventCustomizedPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Panel_EventCustomized2");
		prefab.AddComponent<UIPanel>();
		PopupEventCustomized popup = prefab.AddComponent<PopupEventCustomized>();
		popup.popupState = LimitedPackageManager.LimitedPackageType.EventCustomized;
		Give(popup, "NoticeLabel", "TitleLabel", "instructor", "iconType", "rightBtnBg2", "rightLabel1", "packageDescLabel");
		popup.iconTypes = new GameObject[4];
		for (int i = 0; i < popup.iconTypes.Length; i++)
		{
			popup.iconTypes[i] = Child<UISprite>(prefab, "IconType_" + i).gameObject;
			popup.iconTypes[i].SetActive(false);
		}
		EventCustomizedbutton buy = Child<EventCustomizedbutton>(prefab, "Button_Buy");
		popup.listButtons = new List<EventLimitedButtons> { buy };
		buy.gameObject.AddComponent<UIButton>();
		buy.gameObject.AddComponent<BoxCollider>();
		buy.parent = popup;
		Give(buy, "labelTitle", "labelSubTitle", "labelPrice", "disabled", "labelTypes*2", "iconTypes*2", "LabelType_1_2");
		buy.disabled.SetActive(false);
		ClickTo(prefab, "Button_Close", popup, "ConfirmHide");
		return prefab;
	}

	// 레벨업 성장 패키지 창 (UI/Panel_EventGrowupLevel): 구매 버튼, 왼쪽 (일반) 과 오른쪽 (특별) 보상 줄 프리팹과 그 목록, 닫기 (ConfirmHide). 줄의 받기 버튼은 OnClickReceiveBtn.
	static GameObject GrowupLevelPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Panel_EventGrowupLevel");
		PopupEventGrowupLevel popup = prefab.AddComponent<PopupEventGrowupLevel>();
		Give(popup, "NoticeLabel", "TitleLabel", "listButtons*1", "LabelPrice", "ListLeft", "ListRight", "@PrefabLeft:EventGrowupLeftItem", "@PrefabRight:EventGrowupRightItem", "leftGrid", "rightGrid");
		popup.listButtons[0].parent = popup;   // 구매 버튼은 누르면 창을 닫는다
		GiveAll(popup.listButtons[0]);
		foreach (MonoBehaviour row in new MonoBehaviour[] { popup.PrefabLeft.GetComponent<EventGrowupLeftItem>(), popup.PrefabRight.GetComponent<EventGrowupRightItem>() })
		{
			GiveAll(row);
			GameObject get = (GameObject)row.GetType().GetField("ButtonGet").GetValue(row);
			get.AddComponent<BoxCollider>();
			get.AddComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnClickReceiveBtn"));
			((GameObject)row.GetType().GetField("BgBlack").GetValue(row)).SetActive(false);
		}
		ClickTo(prefab, "Button_Close", popup, "ConfirmHide");
		return prefab;
	}

	// 이번 달 출석 화면 (UI/UIEventAttend): 보상 칸 프리팹 (EventAttendRewardList) 과 칸들이 놓이는 곳, 남은 날 글, 도움말 (처음엔 꺼져 있다:
	// 도움말 버튼이 띄우고 (OnShowHelpPopup), 누르면 닫힌다 (OnHideHelpPopup)), 닫기 (Hide: 복귀 출석 창을 띄우고 화면을 지운다)
	static GameObject EventAttendPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("UIEventAttend");
		UIEventAttend attend = prefab.AddComponent<UIEventAttend>();
		Give(attend, "helpPopup", "@AttendList:EventAttendRewardList", "AttendListParent", "labelAttendCount");
		attend.helpPopup.SetActive(false);
		ClickTo(prefab, "Button_Help", attend, "OnShowHelpPopup");
		ClickTo(attend.helpPopup, attend, "OnHideHelpPopup");
		ClickTo(prefab, "Button_Close", attend, "Hide");
		GiveAll(attend.AttendList.GetComponent<EventAttendRewardList>());
		return prefab;
	}

	// 출석 창의 하루: 받은 표시와 오늘 표시 (처음엔 꺼져 있다), 보상 칸들
	static void AttendDay(ReturnAccountRewardContents day)
	{
		GiveAll(day);
		day.received.gameObject.SetActive(false);
		day.selected.gameObject.SetActive(false);
	}

	// 이벤트 출석 창 (홀과 로비의 것, 처음엔 꺼져 있다): 이레의 보상 줄과 날마다 받은 표시. 닫으면 (Button_Close: Hide) 이번 달 출석 화면이 열린다.
	static void UpdateAttendParts(PopupUpdateAttendReward update)
	{
		update.gameObject.SetActive(false);
		Give(update, "helpPanel", "weekRewardList*7", "@rewardPrefab:ItemSlot", "rewardList*7");
		foreach (ReturnAccountRewardContents day in (List<ReturnAccountRewardContents>)typeof(PopupUpdateAttendReward).GetField("rewardList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(update))
			AttendDay(day);
		ClickTo(update.gameObject, "Button_Close", update, "Hide");
	}

	// 복귀 출석 창 (UI/PopupReturnAccountReward): 이레의 보상 줄 (UI/ItemSlot 같은 칸) 과 날마다 받은 표시, 출석 글, 닫기와 도움말 버튼
	static GameObject ReturnAccountRewardPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("PopupReturnAccountReward");
		PopupReturnAccountReward popup = prefab.AddComponent<PopupReturnAccountReward>();
		Give(popup, "@rewardPrefab:ItemSlot", "helpPopup", "attendLabel", "weekRewardList*7", "rewardList*7");
		popup.helpPopup.SetActive(false);
		ClickTo(prefab, "Button_Close", popup, "Hide");
		ClickTo(prefab, "Button_Help", popup, "ClickHelp");
		foreach (ReturnAccountRewardContents day in popup.rewardList)
			AttendDay(day);
		return prefab;
	}

	// 시스템 메시지 (UI/UISystemMessage): 돌아가며 쓰는 칸 넷 (처음엔 꺼져 있다), 칸마다 글 하나
	static GameObject SystemMessagePrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("UISystemMessage");
		UISystemMessage message = prefab.AddComponent<UISystemMessage>();
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Child<Transform>(prefab, "Message" + i).gameObject;
			Child<UILabel>(slot, "Label");
			slot.SetActive(false);
			message.goList.Add(slot);
		}
		return prefab;
	}

	// 만들기 화면의 직업 버튼: 누르면 (OnClick) 만들기 화면 (Panel_Create, 깨어날 때 찾는다) 의 OnButtonEvent 가 이 버튼과 함께 불린다. 직업 버튼끼리 한 묶음의 토글이다.
	static GameObject CharacterCreateSelectButtonPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("CharacterCreateSelectButton");
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<UIButton>();
		prefab.AddComponent<UIToggle>().group = 1;
		prefab.AddComponent<UIButtonMessage>().functionName = "OnButtonEvent";
		GiveAll(prefab.AddComponent<CharacterCreateSelectButton>());
		return prefab;
	}

	// 로비의 나머지: 버튼 (누르면 OnClickButtonEvent), 플레이어 정보, 모드 목록 (스테이지 모드에 스태미나), 설정 창, 접속 시간 보상 창, 이벤트 출석 창
	static void LobbyParts(GameObject root, UILobbyManager lobby)
	{
		foreach (LobbyButtonStatusController button in root.GetComponentsInChildren<LobbyButtonStatusController>(true))
		{
			button.gameObject.AddComponent<BoxCollider>();
			UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
			message.target = lobby.gameObject;
			message.functionName = "OnClickButtonEvent";
		}

		PlayerInfo(root);

		// 모드 목록: 스테이지 모드, 도전 모드, 아레나 (ModeButton 프리팹, 누르면 그 모드로). 스테이지 모드 칸은 스태미나와 충전 시간을 보인다.
		// 칸은 태그 UI_Button 이다 (튜토리얼이 모드의 칸을 찾는다).
		GameObject modeList = Child<UIGrid>(root, "ModeList").gameObject;
		lobby.ModeListController = modeList.AddComponent<ModeListController>();
		GameObject modeButton = EngineHost.CreatePrefab("ModeButton");
		modeButton.tag = TagManager.UIButton;
		modeButton.AddComponent<BoxCollider>();
		ModeListContents mode = modeButton.AddComponent<ModeListContents>();
		GiveAll(mode);
		StaminaController stamina = mode.stageModeType.AddComponent<StaminaController>();
		Give(stamina, "labelStamina", "labelTimeLeft", "staminaGauge:IncreaseprogressBar");
		GiveAll(stamina.staminaGauge);
		Child<UILabel>(mode.monsterWaveType, "Label_Ticket");
		Child<UILabel>(mode.arenaType, "Label_Ticket");
		Child<UILabel>(mode.arenaType, "Label_Ticket2");
		GiveAll(mode.supportBuff);
		GiveAll(mode.worldRaidDisplay);
		mode.worldRaidDisplay.gameObject.SetActive(false);
		lobby.ModeListController.ModeButton = modeButton;

		SettingWindow(lobby);

		// 이달의 이벤트 버튼 (살 수 있는 동안 보인다): 이름과 남은 시간 글, 새 표시 (처음엔 꺼져 있다), 기간 그림 넷. 누르면 (OnClick) 이달의 이벤트 창을 연다.
		lobby.eventCustomizedButton.AddComponent<BoxCollider>();
		EventCustomizedLobbyButton customized = lobby.eventCustomizedButton.AddComponent<EventCustomizedLobbyButton>();
		Give(customized, "iconList*4");
		GiveAll(customized);
		customized.newIcon.SetActive(false);

		// 숨긴 메뉴 (처음엔 꺼져 있다, Button_HideMenu 가 켜고 끈다) 와 첫 구매 창 (처음엔 꺼져 있다): 그 구매·닫기 버튼은 창 안에 있다.
		Give(lobby, "hideMenu", "PopupFirstPurchase");
		lobby.hideMenu.SetActive(false);
		foreach (string name in new[] { "Button_FirstPurchase_Purchase", "Button_FirstPurcahse_Close" })
			root.transform.Find(name).parent = lobby.PopupFirstPurchase.transform;
		lobby.PopupFirstPurchase.SetActive(false);

		// 이벤트 출석 창 (출석 버튼이 연다)
		Give(lobby, "popupUpdateAttendReward");
		PopupUpdateAttendReward update = (PopupUpdateAttendReward)typeof(UILobbyManager).GetField("popupUpdateAttendReward", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(lobby);
		UpdateAttendParts(update);

		// 접속 시간 보상 창 (처음엔 꺼져 있다): 보상마다 한 줄 (시간, 아이템 칸, 이름, 받기 버튼), 닫기 (OnClose). 버튼은 상태마다 색 그림 (Blue, Red, Gray) 하나를 켠다.
		Give(lobby, "PopupConnectingReward");
		PopupConnectingReward connecting = lobby.PopupConnectingReward;
		connecting.gameObject.SetActive(false);
		Give(connecting, "lbNextRewardTime", "rewardInfoList*3");
		ClickTo(connecting.gameObject, "Button_Close", connecting, "OnClose");
		foreach (ConnectingRewardInfo row in connecting.rewardInfoList)
		{
			GiveAll(row);
			row.rewardButton.gameObject.AddComponent<BoxCollider>();
			row.rewardButton.onClick.Add(new EventDelegate(row, "clickRewardButton"));
			Child<UILabel>(row.rewardButton.gameObject, "Label");
			foreach (string color in new[] { "Blue", "Red", "Gray" })
				Child<UISprite>(row.rewardButton.gameObject, color);
		}
	}

	// 설정 창 (처음엔 꺼져 있다): 탭 셋 (정보, 설정, 만든 사람) 과 설정 페이지의 항목들. 항목마다 한 묶음의 체크 상자이고, 누르면 (토글이 바뀐 뒤) OnClickEvent 가 그 상자와 함께 불린다.
	static void SettingWindow(UILobbyManager lobby)
	{
		Give(lobby, "PopupEnvironmentSetting");
		PopupEnvironmentSettingWindow window = lobby.PopupEnvironmentSetting;
		window.gameObject.SetActive(false);
		Give(window, "tabs*3:TabButtonController", "Setting", "Info", "InfoCN", "Maker", "firstLogInReward", "AllNotice", "ServerPushGameObj", "LocalPushGameObj",
			"BottomPushDescription", "cscodeLabel", "versionLabel");
		// Buttons 의 버튼들 (로그인·로그아웃, 캐릭터 선택, 계정 정보, 도움말, 문의, 약관, 커뮤니티; 뒤의 셋은 창이 보이거나 숨기는 것):
		// 누르면 OnClickButton 이 그 버튼과 함께 불린다 (버튼 이름으로 할 일을 고른다).
		window.LoginButton = Button(window.gameObject, "Button_LogIn", window, "OnClickButton").gameObject;
		window.LogOutButton = Button(window.gameObject, "Button_LogOut", window, "OnClickButton").gameObject;
		foreach (string name in new[] { "Button_GoCharacterSelect", "Button_GoHIVE", "Button_Help" })
			Button(window.gameObject, name, window, "OnClickButton");
		window.ContactUsButton = Button(window.gameObject, "Button_ContactUs", window, "OnClickButton").gameObject;
		window.ProvisionButton = Button(window.gameObject, "Button_Provision", window, "OnClickButton").gameObject;
		window.CommunityButton = Button(window.gameObject, "Button_Community", window, "OnClickButton").gameObject;
		foreach (UIToggle tab in window.tabs)
		{
			tab.group = 30;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		window.tabs[0].startsActive = true;
		PopupEnvironmentSettingWindowCheckBox.CheckBoxValue[] onOff = { PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.On, PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Off };
		var settings = new (string field, PopupEnvironmentSettingWindowCheckBox.Environment environment, PopupEnvironmentSettingWindowCheckBox.CheckBoxValue[] values)[] {
			("Graphic", PopupEnvironmentSettingWindowCheckBox.Environment.Graphic, new[] { PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.High,
				PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Middle, PopupEnvironmentSettingWindowCheckBox.CheckBoxValue.Low }),
			("BgSound", PopupEnvironmentSettingWindowCheckBox.Environment.BgSound, onOff),
			("EffectSound", PopupEnvironmentSettingWindowCheckBox.Environment.EffectSound, onOff),
			("MissionNavigation", PopupEnvironmentSettingWindowCheckBox.Environment.MissionNavigation, onOff),
			("ForceTouch", PopupEnvironmentSettingWindowCheckBox.Environment.ForceTouch, onOff),
			("AllPush", PopupEnvironmentSettingWindowCheckBox.Environment.AllPushNotice, onOff),
			("ServerPush", PopupEnvironmentSettingWindowCheckBox.Environment.ServerPushNotice, onOff),
			("LocalPush", PopupEnvironmentSettingWindowCheckBox.Environment.LocalPushNotice, onOff) };
		int group = 31;
		foreach (var setting in settings)
		{
			var boxes = new List<PopupEnvironmentSettingWindowCheckBox>();
			foreach (PopupEnvironmentSettingWindowCheckBox.CheckBoxValue value in setting.values)
			{
				GameObject go = Child<Transform>(window.Setting, setting.field + "_" + value).gameObject;
				go.AddComponent<BoxCollider>();
				go.AddComponent<UIToggle>().group = group;
				UIButtonMessage message = go.AddComponent<UIButtonMessage>();
				message.target = window.gameObject;
				message.functionName = "OnClickEvent";
				PopupEnvironmentSettingWindowCheckBox box = go.AddComponent<PopupEnvironmentSettingWindowCheckBox>();
				box.environment = setting.environment;
				box.value = value;
				Child<UILabel>(go, "Label");
				boxes.Add(box);
			}
			typeof(PopupEnvironmentSettingWindow).GetField(setting.field).SetValue(window, boxes);
			group++;
		}
	}
}
