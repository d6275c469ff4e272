using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 길드 화면들 (씬 Guild, GuildTower, GuildWar, GuildWarEntrance) 과 그 화면이 Resources 에서 읽는 길드 팝업 프리팹.
/// 화면의 관리자는 팝업이 SendPopupOk / SendPopupNo 를 보내는 "Root Panel" 에 붙어 있다.
/// </summary>
public static partial class Scenes
{
	// 팝업 (UI/Popup) 의 답을 받는 화면 관리자: 씬의 "Root Panel" 오브젝트에 붙는다.
	static T RootPanelManager<T>(GameObject root) where T : Component
	{
		return root.transform.Find("Root Panel").gameObject.AddComponent<T>();
	}

	// 로비의 길드 아이콘 줄: 길드 타워 보스 아이콘 (남은 시간 타이머, 보스가 없으면 꺼진다) 과 길드전 점수
	static void GuildLobbyParts(UILobbyManager lobby)
	{
		Give(lobby, "guildIconGrid", "guildIconGrid/iconGuildBoss:GuildTowerTimerController", "guildIconGrid/guildWarLabel");
		GameObject boss = lobby.transform.Find("guildIconGrid/iconGuildBoss").gameObject;
		Give(boss.GetComponent<GuildTowerTimerController>(), "timerLabel");
		boss.SetActive(false);
	}

	// 로비의 길드 버튼이 여는 화면 (씬 Guild, UIGuildManager)
	static void BuildGuild()
	{
		GameObject root = Root("UIGuildManager");
		UIGuildManager guild = RootPanelManager<UIGuildManager>(root);
		GameObject panel = guild.gameObject;
		Give(guild, "GuildInfoWindow", "PopupGuildCreate", "PopupGuildMsgChange", "PopupGuildMemberAdmin", "PopupCharDetailInfo", "helpPopup:PopupWindow", "helpTitle", "helpDesc",
			"tabs*3:TabButtonController:UIButton", "msgTabs*2:TabButtonController", "guildMember", "guildRecommand", "button_0_New", "button_0_Icon_Shop", "button_0_Icon_CreateGuild",
			"button_1_Lock", "button_1_Icon_Tower", "button_1_Icon_JoinGuild", "optionPanel", "inputSearchGuild", "notExistRequest", "labelTitle", "labelGuildMemberSort", "guildManageNew",
			"guildSuppliesCount", "mainContents", "shop:GuildShopManager", "guildListOptionController", "newSeasonMark");
		foreach (GameObject hidden in new[] { guild.helpPopup, guild.PopupGuildCreate.gameObject, guild.PopupGuildMsgChange.gameObject, guild.PopupGuildMemberAdmin.gameObject,
			guild.PopupCharDetailInfo.gameObject, guild.optionPanel, guild.button_0_New, guild.guildManageNew, guild.newSeasonMark })
			hidden.SetActive(false);
		ClickTo(guild.helpPopup, "Button_Close", guild.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말의 닫기 버튼
		// 탭: 내 길드, 추천, 관리 (TabMenuType 순서), 메시지: 길드 메시지, 홍보 메시지. 한 묶음씩 켜진다.
		foreach (UIToggle tab in guild.tabs)
		{
			tab.group = 1;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		foreach (UIToggle tab in guild.msgTabs)
		{
			tab.group = 2;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		guild.inputSearchGuild.label = Child<UILabel>(guild.inputSearchGuild.gameObject, "Label");

		// 화면의 버튼 (이름이 UIGuildManager.ButtonType): 누르면 OnClickButtonEvent. 아래 왼쪽 두 버튼은 화면이 탭마다 이름을 바꾼다.
		foreach (string name in new[] { "Button_GoLobby", "Button_Help", "Button_Search", "Button_Option", "Button_Supply" })
			Button(panel, name, guild, "OnClickButtonEvent");
		guild.button_backRecommandList = Button(panel, "Button_BackRecommandList", guild, "OnClickButtonEvent").gameObject;
		guild.button_backRecommandList.SetActive(false);
		guild.buttonGuildMemberSort = Button(panel, "Button_GuildMemeberSort", guild, "OnClickButtonEvent").gameObject;
		guild.buttonGuildWar = Button(panel, "Button_GuildWar", guild, "OnClickButtonEvent").gameObject;
		guild.button_0 = Button(panel, "Button_GuildShop", guild, "OnClickButtonEvent").gameObject;
		guild.button_1 = Button(panel, "Button_GuildTower", guild, "OnClickButtonEvent").gameObject;
		foreach (GameObject button in new[] { guild.button_0, guild.button_1 })
		{
			Child<UILabel>(button, "Label");
			Child<UISprite>(button, "Icon_Lock");
		}
		// 옵션 창: 옵션 버튼 Option_0..6, 그 글 (Label_Option_n) 과 고른 표시 (Selected_Option_n)
		guild.guildListOptionController.labelOptionArr = new UILabel[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject option = Button(guild.optionPanel, "Option_" + i, guild, "OnClickButtonEvent").gameObject;
			guild.guildListOptionController.labelOptionArr[i] = Child<UILabel>(option, "Label_Option_" + i);
			guild.optionSelectedList.Add(Child<Transform>(option, "Selected_Option_" + i).gameObject);
		}

		GuildInfo(guild.GuildInfoWindow);
		GuildLists(guild);
		GuildPopups(guild);
		GuildShop(guild.shop.GetComponent<GuildShopManager>());
		guild.shop.SetActive(false);   // 상점은 상점 버튼을 누르면 켜진다
		PlayerInfo(root);
		Activate(root);
	}

	// 길드 정보 창: 길드 레벨·이름·경험치·정보·메시지, 자동 가입 토글, 탈퇴와 메시지 수정 버튼, 메시지 스크롤 버튼 (Button_Msg_0, 1), 타워 층 글 (Label_타워)
	static void GuildInfo(GuildInfoWindow window)
	{
		GiveAll(window);
		Give(window.guildExpBar, "label", "slider");
		// 자동 가입 토글: 누르면 먼저 OnClickAutoJoin (플레이어가 바꾼 것), 값이 바뀌면 그 토글로 OnCheckAutoJoin
		AddMessage(window.button_AutoJoin, window, "OnClickAutoJoin");
		UIToggle autoJoin = window.button_AutoJoin.AddComponent<UIToggle>();
		autoJoin.onChange.Add(new EventDelegate(() => window.OnCheckAutoJoin(autoJoin)));
		AddMessage(window.button_Leave, window, "LeaveGuild");
		AddMessage(window.button_ChangeMsg, window, "OnChangeMsg");
		Button(window.gameObject, "Button_Msg_0", window, "OnChangeMsgPos");
		Button(window.gameObject, "Button_Msg_1", window, "OnChangeMsgPos");
		foreach (string tower in Enum.GetNames(typeof(UIGuildTowerManager.TowerType)))
			Child<UILabel>(window.guildTowerInfo, "Label_" + tower);
	}

	// 버튼 오브젝트에 NGUI 버튼과 누르면 target 의 function 을 부르는 메시지
	static void AddMessage(GameObject go, Component target, string function)
	{
		go.AddComponent<UIButton>();
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target.gameObject;
		message.functionName = function;
	}

	// 길드 목록 (추천 길드: 스크롤 뷰, 줄은 GuildListContents 프리팹), 검색 결과와 가입 신청한 길드 칸, 길드원 목록 (줄은 GuildMemberListContents 프리팹)
	static void GuildLists(UIGuildManager guild)
	{
		GameObject panel = guild.gameObject;
		GuildListController list = Child<GuildListController>(panel, "GuildListController");
		list.gameObject.AddComponent<UIScrollView>();
		list.prefab = EngineHost.CreatePrefab("GuildListContents");
		GuildListRow(list.prefab.AddComponent<GuildListContents>(), GuildListContents.GuildListStatusType.Recommand);
		guild.GuildListController = list;
		guild.resultSearchGuild = Child<GuildListContents>(Child<Transform>(panel, "SearchGuild").gameObject, "resultSearchGuild");
		GuildListRow(guild.resultSearchGuild, GuildListContents.GuildListStatusType.Search);
		guild.acceptedGuild = Child<GuildListContents>(Child<Transform>(panel, "AcceptedGuild").gameObject, "acceptedGuild");
		GuildListRow(guild.acceptedGuild, GuildListContents.GuildListStatusType.Accept);
		guild.resultSearchGuild.gameObject.SetActive(false);
		guild.acceptedGuild.gameObject.SetActive(false);

		GuildMemberListController members = Child<GuildMemberListController>(panel, "GuildMemberListController");
		members.gameObject.AddComponent<UIScrollViewExternal>();
		members.gameObject.AddComponent<UIPanel>();
		guild.GuildMemberListController = members;
		GameObject row = members.GuildMemberButton = EngineHost.CreatePrefab("GuildMemberListContents");
		GuildMemberListContents contents = row.AddComponent<GuildMemberListContents>();
		row.AddComponent<BoxCollider>();
		Give(contents, "iconClass", "labelName", "labelLevel", "labelLastAccessTime", "labelActivityPoints", "iconSelected", "myGuild", "iconGuildMaster", "iconManager",
			"GuildAcceptRefusal", "AwakenEffect", "SuperAwakenEffect");
		// 내 길드 탭의 출석과 관리 버튼, 관리 탭의 수락과 거절 버튼 (이름이 GuildMemberListContents.ButtonType)
		contents.buttonAttendCheck = Button(contents.myGuild, "Button_AttendCheck", contents, "OnClickButtonEvent").gameObject;
		contents.buttonAdmin = Button(contents.myGuild, "Button_Admin", contents, "OnClickButtonEvent").gameObject;
		Button(contents.GuildAcceptRefusal, "Button_Accept", contents, "OnClickButtonEvent");
		Button(contents.GuildAcceptRefusal, "Button_Refusal", contents, "OnClickButtonEvent");
	}

	static void GuildListRow(GuildListContents row, GuildListContents.GuildListStatusType status)
	{
		row.status = status;
		row.gameObject.AddComponent<BoxCollider>();
		GiveAll(row);
	}

	// 길드 만들기, 메시지 수정, 길드원 관리 팝업 (처음엔 꺼져 있다)
	static void GuildPopups(UIGuildManager guild)
	{
		PopupGuildCreate create = guild.PopupGuildCreate;
		Give(create, "inputId");
		create.inputId.label = Child<UILabel>(create.inputId.gameObject, "Label");
		foreach (string name in Enum.GetNames(typeof(PopupGuildCreate.ButtonType)))
			Button(create.gameObject, name, create, "OnClickButtonEvent");

		PopupGuildMsgChange message = guild.PopupGuildMsgChange;
		Give(message, "labelMsgType", "inputId", "panelGuildMessage");
		message.inputId.label = Child<UILabel>(message.inputId.gameObject, "Label");
		foreach (string name in Enum.GetNames(typeof(PopupGuildMsgChange.ButtonType)))
			Button(message.gameObject, name, message, "OnClickButtonEvent");
		Button(message.gameObject, "Button_ChangeMsg_0", message, "OnChangeMsgPos");
		Button(message.gameObject, "Button_ChangeMsg_1", message, "OnChangeMsgPos");

		// 길드원 관리: 버튼 셋 (화면이 이름을 PopupGuildMemberAdmin.ButtonType 으로 바꾼다) 과 부길드장 권한 토글 둘
		PopupGuildMemberAdmin admin = guild.PopupGuildMemberAdmin;
		Give(admin, "iconClass", "labelName", "labelLevel", "changeAdmin");
		admin.button_0 = Button(admin.gameObject, "Button_ChangeMaster", admin, "OnClickButtonEvent");
		admin.button_1 = Button(admin.gameObject, "Button_ChangeManager", admin, "OnClickButtonEvent");
		admin.button_2 = Button(admin.gameObject, "Button_Ban", admin, "OnClickButtonEvent");
		foreach (UIButton button in new[] { admin.button_0, admin.button_1, admin.button_2 })
			Child<UILabel>(button.gameObject, "Label");
		Button(admin.gameObject, "Button_Close", admin, "OnClickButtonEvent");
		foreach (string name in new[] { "Check_AdminAll", "Check_AdminGuildTower" })
			Child<UIToggle>(admin.changeAdmin, name).group = 3;
	}

	// 길드 상점: 상품 그리드 (스크롤 뷰 안, 칸은 GuildShopContent 프리팹), 고른 상품 정보 (툴팁, 1·2·3 개 사기 버튼, 재구매 글, 잠금)
	static void GuildShop(GuildShopManager shop)
	{
		GameObject scroll = Child<UIScrollView>(shop.gameObject, "ScrollView").gameObject;
		scroll.AddComponent<UIPanel>();
		shop.guildShopListController = Child<GuildShopListController>(scroll, "guildShopListController");
		GameObject content = shop.guildShopListController.Content = EngineHost.CreatePrefab("GuildShopContent");
		content.AddComponent<BoxCollider>();
		GuildShopContent row = content.AddComponent<GuildShopContent>();
		Give(row, "labelPrice*2");
		GiveAll(row);
		row.iconNew.SetActive(false);
		row.lockObject.SetActive(false);
		row.iconSelected.gameObject.SetActive(false);

		GuildShopItemInfo info = shop.guildShopItemInfo = Child<GuildShopItemInfo>(shop.gameObject, "guildShopItemInfo");
		Give(info, "labelRepurchase*3", "lockObject");
		info.lockObject.SetActive(false);
		TooltipCommon tooltip = Child<TooltipCommon>(info.gameObject, "TooltipCommon");
		Give(tooltip, "bg:UISprite");
		GiveAll(tooltip);
		info.tooltips = new List<TooltipWindow> { tooltip };
		info.buyButtons = new List<GuildShopBuyButton>();
		for (int i = 0; i < 3; i++)
		{
			GuildShopBuyButton buy = Button(info.gameObject, "Button_Buy" + i, shop, "OnClickBuy").gameObject.AddComponent<GuildShopBuyButton>();
			buy.index = i;
			Give(buy, "labelTitle", "priceInfos*2", "labelPrice*3", "iconPrice*2");
			info.buyButtons.Add(buy);
		}
		shop.buyButtons = info.buyButtons;
	}

	// 길드 화면의 길드 타워 버튼과 길드전 화면의 입장 버튼이 여는 화면 (씬 GuildTower, UIGuildTowerManager): 타워 목록 두 쪽 (길드전이면 길드전 진영)
	static void BuildGuildTower()
	{
		GameObject root = Root("UIGuildTowerManager");
		UIGuildTowerManager tower = RootPanelManager<UIGuildTowerManager>(root);
		GameObject panel = tower.gameObject;
		Give(tower, "PopupGuildTowerResult", "PopupBuildGuildTowerStart", "PopupSelectGuildTower", "PopupStartGuildTower", "PopupDamageRankList", "pushPopup", "pushGuildWarPopup",
			"helpPopup:PopupWindow", "closePet", "closeMeteor", "labelPetClose", "labelMeteorClose", "labelGuildActivityPoints", "labelStatusName", "labelStatusValue", "towerList",
			"guildTowerGroup", "guildWarGroup", "guildWarMemberGroup");
		foreach (GameObject hidden in new[] { tower.PopupGuildTowerResult.gameObject, tower.PopupBuildGuildTowerStart.gameObject, tower.PopupSelectGuildTower.gameObject,
			tower.PopupStartGuildTower.gameObject, tower.PopupDamageRankList.gameObject, tower.pushPopup, tower.pushGuildWarPopup, tower.helpPopup })
			hidden.SetActive(false);
		ClickTo(tower.helpPopup, "Button_Close", tower.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말의 닫기 버튼
		// 인벤토리, 스킬, 강화할 장비, 메테오의 새 표시 (화면이 이름으로 찾는다)
		foreach (string mark in new[] { "Inventory_NEW", "Skill_NEW", "UpgradeItem_NEW", "Meteor_NEW" })
			Child<Transform>(panel, mark);
		// 화면의 버튼 (이름이 UIGuildTowerManager.ButtonType): 누르면 OnClickButtonEvent
		foreach (string name in new[] { "Button_GoLobby", "Button_Inventory", "Button_Skill", "Button_Pet", "Button_Help", "Button_Meteor", "Button_AttackMember",
			"Button_ChangeFieldType", "Button_BattleLog", "Button_PushGuildWarOpenPopup" })
			Button(panel, name, tower, "OnClickButtonEvent");
		tower.buttonPrev = Button(panel, "Button_Prev", tower, "OnClickButtonEvent").gameObject;
		tower.buttonNext = Button(panel, "Button_Next", tower, "OnClickButtonEvent").gameObject;
		tower.buttonLockPushGuildWar = Button(panel, "Button_LockPushGuildWar", tower, "OnClickButtonEvent").gameObject;
		Button(tower.pushPopup, "Button_SendPush", tower, "OnClickButtonEvent");
		Button(tower.pushPopup, "Button_CloseSendPush", tower, "OnClickButtonEvent");
		Button(tower.pushGuildWarPopup, "Button_PushGuildWar", tower, "OnClickButtonEvent");
		Button(tower.pushGuildWarPopup, "Button_PushGuildWarClose", tower, "OnClickButtonEvent");

		// 타워 목록: TowerType 순서의 아이콘 여섯 (누르면 OnClick), 길드전이면 타워마다 방어자 넷 (Member_0..3, 누르면 OnClick)
		for (int i = 0; i < 6; i++)
		{
			GuildTowerListIcon icon = Child<GuildTowerListIcon>(tower.towerList, "Tower_" + i);
			icon.Index = i;
			icon.info = new KritikaMobile.Network.Model.GuildTowerModel();
			GuildTowerIcon(icon);
			tower.towerIconList.Add(icon);
			GameObject members = Child<Transform>(tower.guildWarMemberGroup, "Members_" + i).gameObject;
			for (int n = 0; n < 4; n++)
			{
				GuildWarMemberListContents member = Child<GuildWarMemberListContents>(members, "Member_" + n);
				member.gameObject.AddComponent<BoxCollider>();
				GiveAll(member);
			}
			tower.guildWarMemberGroupList.Add(members);
		}
		GuildWarGroup(tower.guildWarGroup);
		GuildTowerPopups(tower);
		Activate(root);
	}

	// 타워 아이콘: 종류 그림, 보스와 그 배경, 잠금, 층·이름·남은 시간 글, 보스 시간 타이머
	static void GuildTowerIcon(GuildTowerListIcon icon)
	{
		icon.gameObject.AddComponent<BoxCollider>();
		Give(icon, "type", "iconBoss:UISprite", "iconBossBg", "iconLock", "labelTowerFloor", "labelTowerName", "labelTimer");
		icon.iconBoss.SetActive(false);
		icon.iconLock.SetActive(false);
		icon.gameObject.AddComponent<GuildTowerTimerController>().timerLabel = icon.labelTimer;
	}

	// 길드전 진영의 윗줄: 두 길드의 이름·레벨·점수 (쓰러진 타워 Tower_n 과 길드원 Member_n 표시), 남은 시간, 푸시 버튼, 진영 바꾸기 버튼의 그림과 글
	static void GuildWarGroup(GuildWarGroupController group)
	{
		GiveAll(group);
		foreach (GameObject score in new[] { group.myGuildScore, group.enemyGuildScore })
			for (int n = 0; n < 6; n++)
			{
				Child<UISprite>(score, "Tower_" + n);
				Child<UISprite>(score, "Member_" + n);
			}
	}

	static void GuildTowerPopups(UIGuildTowerManager tower)
	{
		// 타워 고르기: 확장, 길드전 탑 확장, 소환 버튼 (배경 그림이 권한을 나타낸다) 과 게이지
		PopupSelectGuildTower select = tower.PopupSelectGuildTower;
		select.buttonExpansion = Button(select.gameObject, "Button_Expansion", select, "OnClickEvent");
		select.expansionButtonBg = Child<UISprite>(select.buttonExpansion.gameObject, "Background");
		select.buttonAddExpansion = Button(select.gameObject, "Button_Expansion_Add", select, "OnClickEvent");
		select.addButtonBg = Child<UISprite>(select.buttonAddExpansion.gameObject, "Background");
		select.buttonSummons = Button(select.gameObject, "Button_Summons", select, "OnClickEvent");
		select.summonsButtonBg = Child<UISprite>(select.buttonSummons.gameObject, "Background");
		Button(select.gameObject, "Button_Close", select, "OnClickEvent");
		GiveAll(select);
		foreach (IncreaseprogressBar bar in new[] { select.expansionBar, select.summonsBar })
			Give(bar, "label", "slider");

		// 보스전 시작: 보스 체력, 남은 도전 수, 최대·누적 피해 순위 (탭 둘), 시작과 푸시 버튼
		PopupStartGuildTower start = tower.PopupStartGuildTower;
		start.buttonPush = Button(start.gameObject, "Button_SendPush", start, "OnClickEvent");
		Button(start.gameObject, "Button_GameStart", start, "OnClickEvent");
		Button(start.gameObject, "Button_Close", start, "OnClickEvent");
		Give(start, "tabs*2:TabButtonController");
		GiveAll(start);
		Give(start.bossHpGauge, "label", "slider");
		RankTabs(start.tabs);
		GuildTowerRankList(start.GuildTowerRankListController);

		// 피해 순위 (건설 결과 창을 닫으면)
		PopupDamageRankList ranks = tower.PopupDamageRankList;
		Give(ranks, "tabs*2:TabButtonController");
		GiveAll(ranks);
		RankTabs(ranks.tabs);
		GuildTowerRankList(ranks.GuildTowerRankListController);
		Button(ranks.gameObject, "Button_Close", ranks, "OnClickEvent");

		// 건설 연출과 결과 (닫기 버튼)
		PopupBuildGuildTowerStart build = tower.PopupBuildGuildTowerStart;
		Give(build, "towerIcon", "resultInfo", "scaleUp", "ing", "success", "successTxt:UILabel");
		GuildTowerIcon(build.towerIcon);
		build.towerIcon.IsActive = false;
		Button(build.gameObject, "Button_Close", build, "OnHide");
		GiveAll(tower.PopupGuildTowerResult);
		Button(tower.PopupGuildTowerResult.gameObject, "Button_Close", tower.PopupGuildTowerResult, "OnHide");
	}

	static void RankTabs(List<UIToggle> tabs)
	{
		foreach (UIToggle tab in tabs)
		{
			tab.group = 4;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		tabs[0].startsActive = true;
	}

	// 피해 순위 목록: 줄은 GuildTowerRankListContents 프리팹
	static void GuildTowerRankList(GuildTowerRankListController list)
	{
		list.gameObject.AddComponent<UIScrollViewExternal>();
		list.GuildTowerRankButton = EngineHost.CreatePrefab("GuildTowerRankListContents");
		GiveAll(list.GuildTowerRankButton.AddComponent<GuildTowerRankListContents>());
	}

	// 길드 화면의 길드전 버튼이 여는 화면 (씬 GuildWar, UIGuildWarManager): 길드전 정보, 공헌도·이번 시즌·지난 시즌 순위 (탭 셋), 보상표, 입장 버튼
	static void BuildGuildWar()
	{
		GameObject root = Root("UIGuildWarManager");
		UIGuildWarManager war = RootPanelManager<UIGuildWarManager>(root);
		GameObject panel = war.gameObject;
		Give(war, "rankingListController", "guildWarInfo", "characterInfo", "rewardInfo", "helpPopup", "guildWarResult");
		foreach (Component hidden in new Component[] { war.characterInfo, war.rewardInfo, war.helpPopup, war.guildWarResult })
			hidden.gameObject.SetActive(false);
		foreach (string name in new[] { "Button_Enter_GuildWar", "Button_ShowRankingReward", "Button_GoLobby", "Button_Help" })
			Button(panel, name, war, "OnClickButtonEvent");
		// 닫기 버튼: 도움말과 지난 대전 결과는 Hide, 보상표는 PopupWindow.OnClickButtonEvent 가 OnPressedButtonClosed 로 보낸다
		foreach (PopupWindow popup in new[] { war.helpPopup, war.guildWarResult })
			ClickTo(popup.gameObject, "Button_Close", popup, "Hide");
		Button(war.rewardInfo.gameObject, "Button_Close", war.rewardInfo, "OnClickButtonEvent");

		// 길드전 정보: 시즌, 남은 시간, 오늘의 보상, 공격·방어 표시, 두 길드의 점수판
		GuildWarDetailInfo info = war.guildWarInfo;
		GiveAll(info);
		foreach (GuildWarScoreBoardContents board in new[] { info.myGuild, info.otherGuild })
			GiveAll(board);
		GiveAll(war.guildWarResult);
		foreach (string result in new[] { "win", "draw", "lose" })
			war.guildWarResult.transform.Find(result).gameObject.SetActive(false);   // 결과마다 하나가 켜진다

		// 순위: 세 목록이 그리드와 제목 글을 같이 쓴다. 탭을 누르면 그 목록으로 바꾼다 (SetCurrentRankingType). 좌우 버튼은 쪽을 넘긴다.
		GuildWarRankListController ranking = war.rankingListController;
		UIGrid grid = Child<UIGrid>(ranking.gameObject, "Grid");
		GameObject labels = Child<Transform>(ranking.gameObject, "Labels").gameObject;
		UILabel[] shared = new UILabel[8];
		string[] names = { "rankLabel", "contentLabel", "nameLabel", "myRankTitleLabel", "myRankLabel", "myContentLabel", "myNameLabel", "pageLabel" };
		for (int i = 0; i < names.Length; i++)
			shared[i] = Child<UILabel>(labels, names[i]);
		GuildWarRankingListContribution contribution = Child<GuildWarRankingListContribution>(ranking.gameObject, "Contribution");
		GuildWarRankingListSeason current = Child<GuildWarRankingListSeason>(ranking.gameObject, "CurrentSeason");
		GuildWarRankingListSeason last = Child<GuildWarRankingListSeason>(ranking.gameObject, "LastSeason");
		current.IsCurrentSeason = true;
		foreach (GuildWarRankingListBase list in new GuildWarRankingListBase[] { contribution, current, last })
		{
			list.grid = grid;
			for (int i = 0; i < names.Length; i++)
				typeof(GuildWarRankingListBase).GetField(names[i]).SetValue(list, shared[i]);
			list.rankButtonPrefab = EngineHost.CreatePrefab(list is GuildWarRankingListContribution ? "GuildWarContributionButton" : "GuildWarRankingButton");
			GuildWarButtonContents row = (GuildWarButtonContents)list.rankButtonPrefab.AddComponent(list is GuildWarRankingListContribution ? typeof(GuildWarContributionButtonContents) : typeof(GuildWarRankingButtonContents));
			list.rankButtonPrefab.AddComponent<BoxCollider>();
			GiveAll(row);
			row.rankLabel.text = "0";   // 그리드가 순위 글을 숫자로 읽어 줄을 세운다 (채우기 전에도)
		}
		contribution.myRanking = Child<GuildWarContributionButtonContents>(contribution.gameObject, "MyRanking");
		GiveAll(contribution.myRanking);
		foreach (GuildWarRankingListSeason season in new[] { current, last })
		{
			season.myRanking = Child<GuildWarRankingButtonContents>(season.gameObject, "MyRanking");
			GiveAll(season.myRanking);
		}
		ranking.CurrentRankingList = contribution;
		foreach (GuildWarRankingListBase list in new GuildWarRankingListBase[] { contribution, current, last })
		{
			UIToggle tab = Child<UIToggle>(ranking.gameObject, "Tab_" + list.name);
			tab.group = 5;
			tab.startsActive = list == contribution;
			GuildWarRankingListBase shown = list;
			tab.onChange.Add(new EventDelegate(() => { if (UIToggle.current.value && ranking.CurrentRankingList != shown) ranking.SetCurrentRankingType(shown); }));
			tab.gameObject.AddComponent<BoxCollider>();
		}
		AddMessage(Child<Transform>(ranking.gameObject, "Button_Left").gameObject, ranking, "OnClickLeft");
		AddMessage(Child<Transform>(ranking.gameObject, "Button_Right").gameObject, ranking, "OnClickRight");

		// 순위 보상표: 구간 여섯 줄
		Give(war.rewardInfo, "labelMyRank", "iconMyRank", "rewardContents*6");
		foreach (TeamArenaRewardContents row in war.rewardInfo.rewardContents)
			GiveAll(row);
		Activate(root);
	}

	// 길드전 진영에서 방어자를 누르면 여는 화면 (씬 GuildWarEntrance, UIGuildWarEntranceManager): 방어자와 그 진영의 정보, 결투 시작 버튼
	static void BuildGuildWarEntrance()
	{
		GameObject root = Root("UIGuildWarEntranceManager");
		UIGuildWarEntranceManager entrance = RootPanelManager<UIGuildWarEntranceManager>(root);
		GameObject panel = entrance.gameObject;
		entrance.buttonGameStart = Button(panel, "Button_GameStart", entrance, "OnClickButtonEvent").gameObject;
		foreach (string name in new[] { "Button_GoLobby", "Button_Help", "Button_DropDown" })
			Button(panel, name, entrance, "OnClickButtonEvent");
		Give(entrance, "helpPopup:PopupWindow", "masterLevelController", "skillSlotList*4", "skillListController");
		entrance.helpPopup.SetActive(false);
		ClickTo(entrance.helpPopup, "Button_Close", entrance.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말의 닫기 버튼
		Give(entrance.masterLevelController, "gradeIconSprite*3", "gradeBGSpriteList*2", "gradeIconSpriteSecond*3", "objectWing", "Label_Level", "Label_Title", "bgGameObject");
		GiveAll(entrance);
		foreach (SkillSlot slot in entrance.skillSlotList)
			GiveAll(slot);
		// 능력치 열두 줄: 값 글과 그 부모의 이름 글
		for (int i = 0; i < 12; i++)
		{
			UILabel title = Child<UILabel>(entrance.dropdownCharacterDetails, "Status_" + i);
			entrance.statusLabels.Add(Child<UILabel>(title.gameObject, "Value").gameObject);
		}
		Activate(root);
	}

	// 길드 화면들이 Resources 에서 읽는 길드 팝업 프리팹: 그 팝업과 부품
	static void GuildPrefabParts(string path, GameObject go)
	{
		if (path == "UI/Panel_GuildWar_Supplies")
		{
			// 보급: 길드 보급품과 내 보급품, 길드원 순위 (줄은 GuildSuppliesRankListContents), 1·10·100·전부 내기 버튼과 그 잠금, 보급품 사기 버튼 (교환 창의 보급 탭)
			PopupGuildSupplies supplies = go.AddComponent<PopupGuildSupplies>();
			Give(supplies, "labelGuildTotalSupplies", "labelMySupplies", "rankListControl", "supplyButtonLockList*4");
			// 두 글은 게임의 UIUpdateLabel (플레이어 정보에 등록해 길드의 보급품과 가진 보급품을 쓴다)
			supplies.labelGuildTotalSupplies.gameObject.AddComponent<UIUpdateLabel>().type = UIUpdateLabel.Type.GuildSupplies;
			supplies.labelMySupplies.gameObject.AddComponent<UIUpdateLabel>().type = UIUpdateLabel.Type.MyGuildSupplies;
			supplies.objectSuppliesRankListContent = EngineHost.CreatePrefab("GuildSuppliesRankListContents");
			GiveAll(supplies.objectSuppliesRankListContent.AddComponent<GuildSuppliesRankListContents>());
			foreach (string name in new[] { "1Up", "10Up", "100Up", "MaxUp" })
				Button(go, name, supplies, "OnClickSupply");
			ClickTo(Child<Transform>(go, "Button_BuySupply").gameObject, supplies, "OnClickBuySupply");
			ClickTo(go, "Button_Close", supplies, "Hide");
		}
		else if (path == "UI/Panel_GuildWar_SelectAttacker")
		{
			// 공격자 고르기: 길드원 줄 (GuildWarSelectAttackerContents, 고르기·빼기 버튼), 고른 수, 저장 버튼
			PopupGuildWarSelectAttacker attackers = go.AddComponent<PopupGuildWarSelectAttacker>();
			Give(attackers, "labelListTitle", "labelSaveButton", "labelSaveHelp", "attackerListControl");
			attackers.buttonSave = Button(go, "Button_Save", attackers, "OnClickSave");
			GameObject row = attackers.objectAttackerContent = EngineHost.CreatePrefab("GuildWarSelectAttackerContents");
			GuildWarSelectAttackerContents contents = row.AddComponent<GuildWarSelectAttackerContents>();
			row.AddComponent<BoxCollider>();   // 줄을 누르면 (OnClick) 그 길드원의 상세 정보 (UI/PopupCharDetailInfo)
			contents.buttonSelect = Button(row, "ButtonSelect", contents, "OnClickSelect").gameObject;
			contents.buttonRelease = Button(row, "ButtonRelease", contents, "OnClickSelect").gameObject;
			GiveAll(contents);
		}
		else if (path == "UI/Panel_GuildWar_BattleLog")
		{
			// 전투 기록: 우리 길드·상대 길드 탭, 기록 줄 (GuildWarBattleLogContent)
			PopupGuildWarBattleLog logs = go.AddComponent<PopupGuildWarBattleLog>();
			Give(logs, "battleLogListControl", "tabs*2:TabButtonController");
			foreach (UIToggle tab in logs.tabs)
			{
				tab.group = 6;
				GiveAll(tab.GetComponent<TabButtonController>());
			}
			logs.objectBattleLog = EngineHost.CreatePrefab("GuildWarBattleLogContent");
			GiveAll(logs.objectBattleLog.AddComponent<GuildWarBattleLogContent>());
			ClickTo(go, "Button_Close", logs, "Hide");
		}
		else if (path == "UI/Panel_GuildWar_StartSeason")
		{
			// 새 시즌: 지난 시즌의 순위와 보상 (순위 보상 칸 둘, 개인 보상 칸), 길드 순위 목록 (줄은 GuildWarRankingContents)
			PopupGuildWarStartSeason season = go.AddComponent<PopupGuildWarStartSeason>();
			Give(season, "labelTitle", "labelMyRank", "rewardItemList*2", "rankListControl");
			foreach (UIItemAndNameLabel reward in season.rewardItemList)
				GiveAll(reward);
			GiveAll(season);
			season.rankContent = EngineHost.CreatePrefab("GuildWarRankingContents");
			GiveAll(season.rankContent.AddComponent<GuildWarRankingContents>());
			Button(go, "Button_Confirm", season, "Confirm");
		}
	}
}
