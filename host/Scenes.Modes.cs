using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 모드 화면들 (아레나 모드, 아레나 상대, 라이벌전 상대, 아레나 버프, 챌린지 모드, 몬스터 웨이브 선택, 타워 트라이얼, 월드 레이드 선택).
/// 팝업의 답 (SendPopupOk, SendPopupNo) 은 팝업이 붙는 "Root Panel" 로 가므로, 답을 받는 화면은 그 오브젝트에 있다.
/// </summary>
public static partial class Scenes
{
	// 화면의 뿌리와 그 "Root Panel" 에 붙은 화면 스크립트
	static T ModeScreen<T>(out GameObject root) where T : Component
	{
		root = Root(typeof(T).Name);
		return root.transform.Find("Root Panel").gameObject.AddComponent<T>();
	}

	// 버튼 이름이 ButtonType 의 이름인 버튼들 (누르면 target 의 function)
	static void Buttons(GameObject parent, Type buttonType, Component target, string function)
	{
		foreach (string name in Enum.GetNames(buttonType))
			Button(parent, name, target, function);
	}

	static void Hidden(params Component[] popups)
	{
		foreach (Component popup in popups)
			popup.gameObject.SetActive(false);
	}

	// 로비의 모드 목록 (ModeListContents → UILobbyManager.UI_EnterModeType) 의 아레나가 여는 화면: 아레나, 라이벌전, 팀 아레나
	static void BuildArenaMode()
	{
		GameObject root;
		UIArenaModeManager mode = ModeScreen<UIArenaModeManager>(out root);
		GiveAll(mode);
		// 팀 아레나 잠금 (레벨 글은 켜질 때 이름으로 찾는다), 도움말 (닫기 버튼은 창의 Hide), 보상 표시
		Child<UILabel>(mode.TeamArenaClose, "Label_Closelevel");
		mode.TeamArenaClose.SetActive(false);
		ClickTo(mode.helpPopup, "Button_Close", mode.helpPopup.AddComponent<PopupWindow>(), "Hide");
		foreach (GameObject hidden in new[] { mode.helpPopup, mode.arenaRankingReward, mode.teamArenaRankingReward, mode.PopupSelectTeamMemeber.gameObject })
			hidden.SetActive(false);
		SelectTeamMemberParts(mode.PopupSelectTeamMemeber);
		Buttons(mode.gameObject, typeof(UIArenaModeManager.ButtonType), mode, "OnClickButtonEvent");
		PlayerInfo(root);
		Activate(root);
	}

	// 아레나 상대 화면 (씬 ArenaOpponent): 상대 셋 (난이도 칸마다), 갱신 시간, 아레나 정보, 복수전 목록, 보상·시즌 팝업.
	// 상대 목록은 "GameController" 태그 오브젝트의 SelectArenaOpponentController 가 받는다.
	static void BuildArenaOpponent()
	{
		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		controller.AddComponent<SelectArenaOpponentController>();

		GameObject root;
		UIArenaOpponentManager arena = ModeScreen<UIArenaOpponentManager>(out root);
		GiveAll(arena);
		Hidden(arena.PopupSelectArenaRevengeList, arena.PopupSelectTeamMemeber, arena.PopupArenaRewardInfo, arena.PopupArenaStartSeason, arena.PopupArenaChangeRank,
			arena.SeasonRewardInfoList, arena.popupDailyQuest);
		foreach (GameObject hidden in new[] { arena.PopupArenaFinishPreBattle, arena.tooltipPreBattle, arena.iconNewRevenge })
			hidden.SetActive(false);
		// 배치전이 끝난 팝업 (알림 글 Label_ArenaPreBattleFinishInfo, 닫기 버튼) 과 배치전 툴팁 (누르면 닫힌다)
		Child<UILabel>(arena.PopupArenaFinishPreBattle, "Label_ArenaPreBattleFinishInfo");
		ClickTo(arena.PopupArenaFinishPreBattle, "Button_Close", arena, "OnCloseArenaFinishPreBattle");
		ClickTo(arena.tooltipPreBattle, arena, "OnCloseTooltipPreBattle");
		ArenaInfoParts(arena.ArenaInfo);
		SelectTeamMemberParts(arena.PopupSelectTeamMemeber);
		PlayerInfo(root);
		GiveAll(arena.ArenaOpponentRefreshButtonController);
		arena.ArenaOpponentRefreshButtonController.gameObject.AddComponent<UIButton>();
		ArenaRewardParts(arena.PopupArenaRewardInfo, arena.PopupArenaStartSeason, arena.PopupArenaChangeRank);
		Button(arena.SeasonRewardInfoList.gameObject, "Button_Close", arena.SeasonRewardInfoList, "OnClickButtonEvent");   // 시즌 보상표의 닫기 (OnPressedButtonClosed)
		// 복수전 목록: 줄마다 ArenaRevengeListContents 프리팹 (복수 버튼), 남은 횟수와 횟수 초기화 버튼, 닫기 버튼 (창의 OnClickButtonEvent → OnPressedButtonClosed)
		PopupSelectArenaRevengeList revenge = arena.PopupSelectArenaRevengeList;
		GiveAll(revenge);
		Button(revenge.gameObject, "Button_Close", revenge, "OnClickButtonEvent");
		ClickTo(revenge.buttonRefreshRevengeCount.gameObject, revenge, "OnPressButtonRefreshRevengePoint");   // 횟수가 남으면 꺼진다
		revenge.ArenaRevengeListController.gameObject.AddComponent<UIScrollViewExternal>();
		GameObject row = EngineHost.CreatePrefab("RevengeListButton");
		ArenaRevengeListContents contents = row.AddComponent<ArenaRevengeListContents>();
		GiveAll(contents);
		Button(row, "Button_Revenge", contents, "OnClickButtonEvent");
		revenge.ArenaRevengeListController.RevengeListButton = row;
		// 상대 칸: 쉬움, 보통, 어려움 (칸의 순서가 상대의 grade), 칸마다 도전 버튼
		for (int i = 0; i < 3; i++)
		{
			ArenaOpponentContents opponent = Child<ArenaOpponentContents>(arena.gameObject, "Opponent" + i);
			GiveAll(opponent);
			Button(opponent.gameObject, "Button_Challenge", opponent, "OnClickButtonEvent");
			arena.opponents.Add(opponent);
		}
		Buttons(arena.gameObject, typeof(UIArenaOpponentManager.ButtonType), arena, "OnClickButtonEvent");
		// 팀원 버튼은 화면이 팀 아레나일 때만 켜는 그 버튼이다 (Init)
		UnityEngine.Object.Destroy(arena.buttonSelectTeamMemeber);
		arena.buttonSelectTeamMemeber = arena.transform.Find("Button_SelectTeamMember").gameObject;
		Activate(root);
	}

	// 라이벌전 상대 화면 (씬 ArenaRivalBattleOpponent): 상대 칸 셋 (칸마다 도전 버튼), 갱신 시간, 라이벌전 입장권, 도움말.
	// 상대 목록은 "GameController" 태그 오브젝트의 SelectRivalController 가 받는다.
	static void BuildArenaRivalBattleOpponent()
	{
		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		controller.AddComponent<SelectRivalController>();

		GameObject root;
		UIRivalBattleOpponentManager rival = ModeScreen<UIRivalBattleOpponentManager>(out root);
		GiveAll(rival);
		ClickTo(rival.helpPopup, "Button_Close", rival.helpPopup.AddComponent<PopupWindow>(), "Hide");   // 도움말: 닫기 버튼이 닫는다
		rival.helpPopup.SetActive(false);
		GiveAll(rival.ArenaOpponentRefreshButtonController);
		PlayerInfo(root);
		for (int i = 0; i < 3; i++)
		{
			RivalBattleListContents row = Child<RivalBattleListContents>(rival.gameObject, "Rival" + i);
			GiveAll(row);
			Button(row.gameObject, "Button_Challenge", row, "OnClickButtonEvent");
			rival.battleList.Add(row);
		}
		Buttons(rival.gameObject, typeof(UIRivalBattleOpponentManager.ButtonType), rival, "OnClickButtonEvent");
		Activate(root);
	}

	// 팀원 고르기 창 (Button_SelectTeamMember 가 연다): 캐릭터 줄의 그리드 (줄은 TeamMemberButton 프리팹, 고르기 버튼 Button_Select 는 줄의 OnClickButtonEvent),
	// 닫기와 시작 버튼 (이름은 ButtonType, 누르면 창의 OnClickEvent)
	static void SelectTeamMemberParts(PopupSelectTeamMemeber popup)
	{
		Give(popup, "teamMemberListContoller:UIGrid");
		TeamMemberListContoller list = popup.teamMemberListContoller;
		list.TeamMemberButton = EngineHost.CreatePrefab("TeamMemberButton");
		TeamMemberListContents row = list.TeamMemberButton.AddComponent<TeamMemberListContents>();
		row.buttonSelect = Button(row.gameObject, "Button_Select", row, "OnClickButtonEvent");
		GiveAll(row);
		row.AwakenEffect.SetActive(false);
		Buttons(popup.gameObject, typeof(PopupSelectTeamMemeber.ButtonType), popup, "OnClickEvent");
	}

	// 아레나 정보: 시즌, 전투력, 점수, 순위, 입장권 (그림은 버튼 안), 배치전 수 (묶음째 꺼진다)
	static void ArenaInfoParts(ArenaInfo info)
	{
		Give(info, "Ticket/iconTicket", "PreBattle/labelPreBattleCount", "labelSeason", "labelPower", "labelScore", "labelRank", "labelTicket", "labelOpponentPower", "labelReward", "iconCash", "iconPlus");
		info.iconTicket.transform.parent.gameObject.AddComponent<UIButton>();
	}

	// 점수 보상 안내 (여섯 줄), 새 시즌과 순위 변동 팝업 (아레나와 팀 아레나).
	// 보상 안내의 닫기는 창의 OnClickButtonEvent (OnPressedButtonClosed), 새 시즌의 확인은 Confirm (지난 시즌 보상을 받고 닫는다), 순위 변동의 닫기는 Hide
	static void ArenaRewardParts(PopupArenaRewardInfo reward, PopupArenaStartSeason season, PopupArenaChangeRank rank)
	{
		Give(reward, "labelHelp", "rankList*6", "scoreList*6", "scoreRewardList*6", "scoreReceiveList*6");
		Give(season, "labelStartSeason", "labelLastSeason", "labelLastSeasonLeagueReward", "labelLastSeasonTotalReward", "labelLastSeasonScore", "labelCurrentScore", "scoreBox");
		Give(rank, "labelSeason", "labelLeagueInfo", "labelLastLeagueRank", "labelCurrentLeagueRank", "labelLastRank", "labelCurrentRank");
		Button(reward.gameObject, "Button_Close", reward, "OnClickButtonEvent");
		ClickTo(season.gameObject, "Button_Confirm", season, "Confirm");
		ClickTo(rank.gameObject, "Button_Close", rank, "Hide");
	}

	// 아레나 버프 화면 (씬 ArenaBuff): 고른 상대, 아레나 정보, 버프 목록 (PvP 버프 칸), 입장권 배율 토글 넷 (x2, x3, x5, x8), 시작 컨트롤러들
	static void BuildArenaBuff()
	{
		GameObject root;
		UIArenaBuffManager buff = ModeScreen<UIArenaBuffManager>(out root);
		GiveAll(buff);
		GiveAll(buff.ArenaOpponentContents);
		ArenaInfoParts(buff.ArenaInfo.AddComponent<ArenaInfo>());
		PlayerInfo(root);
		buff.iconRewardCash.AddComponent<UISprite>();
		Child<UILabel>(buff.useTicketTooltip, "Label");
		buff.useTicketTooltip.SetActive(false);
		ClickTo(buff.useTicketTooltip, buff, "OnCloseUseTicketTooltip");   // 토글이 띄운 툴팁은 누르면 닫힌다
		foreach (string name in new[] { "ToggleSelectTicket_2", "ToggleSelectTicket_3", "ToggleSelectTicket_5", "ToggleSelectTicket_8" })
		{
			UIToggle toggle = Button(buff.useTicketInfo, name, buff, "OnClickButtonEvent").gameObject.AddComponent<UIToggle>();
			toggle.group = 3;
			Child<UILabel>(toggle.gameObject, "Label");
			toggle.activeSprite = Child<UISprite>(toggle.gameObject, "Active");
			buff.useTicketList.Add(toggle);
		}
		// 버프 칸: PvP 버프마다 하나 (누르면 체크 토글)
		StageBuffListController buffs = buff.ArenaBuffListController;
		Give(buffs, "labelStageBuffName", "labelStageBuffDesc");
		StaticDataManager data = SingletonMonoBehaviour<StaticDataManager>.Instance;
		foreach (string shopId in data.buffShop.Keys)
		{
			if (data.buff[data.buffShop[shopId].BuffId].Category != "PvP")
				continue;
			StageBuffListContents slot = Child<StageBuffListContents>(buffs.gameObject, "Buff" + buffs.buffList.Count);
			GiveAll(slot);
			BuffSlotButtons(slot);
			slot.iconBuff.spriteName = "STAGEBUFF_" + data.buffShop[shopId].BuffId.ToUpper();   // 칸마다 그 버프의 그림
			slot.index = buffs.buffList.Count;
			buffs.buffList.Add(slot.gameObject);
		}
		Button(root, "Button_GoArenaOpponent", buff, "OnClickButtonEvent");
		Button(root, "Button_GameStart", buff, "OnClickButtonEvent");
		Button(root, "Button_Ticket", buff, "OnClickButtonEvent");
		Activate(root);
	}

	// 로비의 모드 목록의 도전 모드가 여는 화면 (씬 ChallengeMode): 몬스터 웨이브, 타워 트라이얼, 월드 레이드, 원정.
	// 잠긴 모드의 덮개는 켜질 때 그 레벨 글을 이름으로 찾는다. 월드 레이드의 보스 고르기 창은 보스마다 한 칸 (이름이 월드 레이드 id, 그 잠금을 누르면 열리는 레벨을 알린다)
	// 과 닫기 (Button_WorldRaidHide).
	static void BuildChallengeMode()
	{
		GameObject root;
		UIChallengeModeManager challenge = ModeScreen<UIChallengeModeManager>(out root);
		GiveAll(challenge);
		Child<UILabel>(challenge.TowerTrialClose, "Label_Closelevel");
		Child<UILabel>(challenge.WorldRaidClose, "Label_WorldRaidCloselevel");
		Child<UILabel>(challenge.ExpeditionClose, "Label_ExpeditionCloselevel");
		ClickTo(challenge.helpPopup, "Button_Close", challenge.helpPopup.AddComponent<PopupWindow>(), "Hide");   // 도움말: 닫기 버튼이 닫는다
		foreach (GameObject hidden in new[] { challenge.TowerTrialClose, challenge.WorldRaidClose, challenge.ExpeditionClose, challenge.helpPopup, challenge.monsterWaveRankingReward,
			challenge.worldRaidRankingReward, challenge.PopupWorldRaidBossSelect.gameObject })
			hidden.SetActive(false);
		foreach (string boss in SingletonMonoBehaviour<StaticDataManager>.Instance.worldRaidData.Keys)
		{
			WorldRaidBossListContents contents = Child<WorldRaidBossListContents>(challenge.PopupWorldRaidBossSelect.gameObject, boss);
			GiveAll(contents);
			ClickTo(contents.iconLock, contents, "OnShowClosePopup");   // 잠금 (레벨이 모자라면 켜진다): 누르면 열리는 레벨을 알린다
			challenge.PopupWorldRaidBossSelect.bossList.Add(contents);
		}
		Buttons(challenge.PopupWorldRaidBossSelect.gameObject, typeof(PopupWorldRaidBossSelect.ButtonType), challenge.PopupWorldRaidBossSelect, "OnClickButtonEvent");
		Buttons(challenge.gameObject, typeof(UIChallengeModeManager.ButtonType), challenge, "OnClickButtonEvent");
		PlayerInfo(root);
		Activate(root);
	}

	// 몬스터 웨이브 선택 화면 (씬 SelectMonsterWave): 웨이브 목록 (그룹마다 한 줄), 입장권 배율 토글 넷 (1, 2, 3, 소탕 중의 max), 소탕권, 정보·보상·시즌 팝업,
	// 소탕 결과 창 (보상 칸 셋, 닫기), 시작과 소탕 버튼. 시작 요청은 "GameController" 태그 오브젝트의 SelectMonsterWaveController 가 보낸다.
	static void BuildSelectMonsterWave()
	{
		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		controller.AddComponent<SelectMonsterWaveController>();

		GameObject root;
		UISelectMonsterWaveManager wave = ModeScreen<UISelectMonsterWaveManager>(out root);
		GiveAll(wave);
		Hidden(wave.PopupMonsterWaveStartSeason, wave.PopupMonsterWaveChangeRank, wave.SeasonRewardInfoList, wave.popupSweepResult, wave.popupScoreRewardInfo, wave.RewardInfoList);
		Child<UILabel>(wave.useTicketTooltip, "Label");
		wave.useTicketTooltip.SetActive(false);
		ClickTo(wave.useTicketTooltip, wave, "OnCloseUseTicketTooltip");   // 토글이 띄운 툴팁은 누르면 닫힌다
		foreach (string name in new[] { "ToggleSelectTicket_1", "ToggleSelectTicket_2", "ToggleSelectTicket_3", "ToggleSelectTicket_max" })
		{
			UIToggle toggle = Button(wave.gameObject, name, wave, "OnClickButtonEvent").gameObject.AddComponent<UIToggle>();
			toggle.group = 3;
			Child<UILabel>(toggle.gameObject, "Label");
			toggle.activeSprite = Child<UISprite>(toggle.gameObject, "Active");
			wave.useTicketList.Add(toggle);
		}
		wave.SelectedStageId = string.Empty;
		GiveAll(wave.MonsterWaveInfo);
		Child<UILabel>(wave.MonsterWaveInfo.CardInfo, "Label");
		Give(wave.RewardInfoList, "scoreList*6", "scoreRewardList*6", "scoreReceiveList*6");
		Give(wave.PopupMonsterWaveStartSeason, "labelStartSeason", "labelLastSeason", "labelLastSeasonReward", "labelLastSeasonScore", "labelCurrentScore", "scoreBox");
		GiveAll(wave.PopupMonsterWaveChangeRank);
		GiveAll(wave.popupScoreRewardInfo);
		// 닫기: 순위 변동, 시즌 보상표, 점수 보상표는 창의 OnClickButtonEvent (OnPressedButtonClosed), 새 시즌의 확인은 Confirm (지난 시즌 보상을 받는다),
		// 소탕 뒤의 점수 보상 알림은 Hide
		foreach (PopupWindow popup in new PopupWindow[] { wave.PopupMonsterWaveChangeRank, wave.SeasonRewardInfoList, wave.RewardInfoList })
			Button(popup.gameObject, "Button_Close", popup, "OnClickButtonEvent");
		ClickTo(wave.PopupMonsterWaveStartSeason.gameObject, "Button_Confirm", wave.PopupMonsterWaveStartSeason, "Confirm");
		ClickTo(wave.popupScoreRewardInfo.gameObject, "Button_Close", wave.popupScoreRewardInfo, "Hide");
		// 소탕권: 상태마다 한 묶음 (꺼짐, 준비, 켜짐)
		SweepTicketController sweep = wave.sweepTicketController;
		GiveAll(sweep);
		sweep.stateObject = new List<GameObject>();
		foreach (string state in Enum.GetNames(typeof(SweepTicketController.State)))
			sweep.stateObject.Add(Child<Transform>(sweep.gameObject, state).gameObject);
		// 소탕 결과: 보상 칸마다 아이템 칸과 이름 글 ("Label"), 닫기 버튼
		PopupMonsterWaveSweep result = wave.popupSweepResult;
		GiveAll(result);
		ClickTo(result.gameObject, "Button_Close", wave, "OnClickClosePopupSweepResult");
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = Child<Transform>(result.gameObject, "Reward" + i).gameObject;
			ItemSlotParts(Child<ItemSlot>(slot, "ItemSlot"));
			Child<UILabel>(slot, "Label");
			result.ItemList.Add(slot);
		}
		// 웨이브 목록: 스크롤 뷰 안, 그룹마다 한 줄 (누르면 OnClick)
		MonsterWaveListController list = wave.listController;
		list.transform.parent.gameObject.AddComponent<UIScrollView>();
		for (int i = 0; i < SingletonMonoBehaviour<StaticDataManager>.Instance.monsterWaveGroupInfo.Count(); i++)
		{
			MonsterWaveListContents row = Child<MonsterWaveListContents>(list.gameObject, "MonsterWaveButton" + i);
			GiveAll(row);
			row.gameObject.AddComponent<BoxCollider>();
			list.buttonList.Add(row);
		}
		Buttons(wave.gameObject, typeof(UISelectMonsterWaveManager.ButtonType), wave, "OnClickButtonEvent");
		Child<UIButton>(wave.gameObject, "Button_Sweep").onClick.Add(new EventDelegate(wave, "StartMonsterwaveSweep"));
		PlayerInfo(root);
		Activate(root);
	}

	// 팀 아레나 화면의 버튼 (매치, 시작, 갱신, 전적: 화면은 이름으로 가른다) 과 전적 창 (줄마다 TeamArenaRecordItem 프리팹, 상대 셋의 직업·레벨, 닫기 OnClose).
	// 줄의 직업 그림 c1~c3 은 누르면 그 사람의 상세 정보 창을 연다 (OnClickShowInfo: 이름 뒤의 수가 몇째 사람인지).
	static void TeamArenaParts(UITeamArenaStart arena)
	{
		foreach (KeyValuePair<GameObject, string> button in new Dictionary<GameObject, string> { { arena.buttonMatch, "Button_Match" }, { arena.buttonStart, "Button_Start" },
			{ arena.buttonRefresh, "Button_Refresh" }, { arena.buttonRecord, "Button_record" } })
		{
			button.Key.name = button.Value;
			button.Key.AddComponent<BoxCollider>();
			UIButtonMessage message = button.Key.AddComponent<UIButtonMessage>();
			message.target = arena.gameObject;
			message.functionName = "OnClickButtonEvent";
		}
		PopupTeamArenaRecord record = arena.teamArenaRecord;
		Give(record, "ScrollView/grid", "labelNoData");
		ClickTo(record.gameObject, "Button_Close", record, "OnClose");
		record.grid.transform.parent.gameObject.AddComponent<UIScrollView>();
		record.prefab = EngineHost.CreatePrefab("TeamArenaRecordItem");
		TeamArenaRecordItem item = record.prefab.AddComponent<TeamArenaRecordItem>();
		GiveAll(item);
		item.sprClass = new UISprite[3];
		item.labelLv = new UILabel[3];
		item.awakening = new GameObject[3];
		item.superAwakening = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			item.sprClass[i] = Button(item.gameObject, "c" + (i + 1), item, "OnClickShowInfo").gameObject.AddComponent<UISprite>();
			item.labelLv[i] = Child<UILabel>(item.gameObject, "Level" + i);
			item.awakening[i] = Child<Transform>(item.gameObject, "Awakening" + i).gameObject;
			item.superAwakening[i] = Child<Transform>(item.gameObject, "SuperAwakening" + i).gameObject;
		}
	}

	// 시련의 탑 선택 화면 (씬 SelectTowerTrial): 층 목록 (스크롤 패널 안, 층마다 UI/TowerTrialIcon 프리팹), 고른 층의 이름·권장 전투력, 입장권, 최고 층,
	// 물리·마법 탑 버튼, 시작 버튼. 시작 요청은 "GameController" 태그 오브젝트의 SelectMonsterWaveController 가 보낸다.
	static void BuildSelectTowerTrial()
	{
		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		controller.AddComponent<SelectMonsterWaveController>();

		GameObject root;
		UISelectTowerTrialManager tower = ModeScreen<UISelectTowerTrialManager>(out root);
		Give(tower, "ScrollView/TowerTrialListController");
		GiveAll(tower);
		GameObject scrollView = tower.TowerTrialListController.transform.parent.gameObject;
		scrollView.AddComponent<UIPanel>();
		typeof(TowerTrialListController).GetField("parentScrollView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(tower.TowerTrialListController, scrollView.AddComponent<UIScrollView>());
		Buttons(tower.gameObject, typeof(UISelectTowerTrialManager.ButtonType), tower, "OnClickButtonEvent");
		Child<UIButton>(tower.gameObject, "Button_Physical").onClick.Add(new EventDelegate(tower.TowerTrialListController, "SetPhysicalTowerData"));
		Child<UIButton>(tower.gameObject, "Button_Magical").onClick.Add(new EventDelegate(tower.TowerTrialListController, "SetMagicalTowerData"));
		PlayerInfo(root);
		Activate(root);
	}

	// 층 아이콘 프리팹 (UI/TowerTrialIcon): 잠금, 첫 클리어 보상, 도전, 고름 표시와 층 번호, 다음 층으로 잇는 선 넷, 바탕 그림 둘
	static void TowerTrialIconPrefab(GameObject prefab)
	{
		prefab.AddComponent<BoxCollider>();
		TowerTrialListContents icon = prefab.AddComponent<TowerTrialListContents>();
		GiveAll(icon);
		icon.lines = new List<GameObject>();
		for (int i = 0; i < 4; i++)
			icon.lines.Add(Child<Transform>(prefab, "Line" + i).gameObject);
	}

	// 월드 레이드 화면 (씬 SelectWorldRaid, 도전 모드의 보스 고르기 창에서 연다): 보스 정보와 체력 게이지, 전체·직업 순위 탭, 순위 네 줄과 내 순위,
	// 페이지 버튼, 월드 레이드 정보 (시즌, 데미지, 입장권), 처치 결과·시즌 보상·도움말 팝업, 시작 버튼
	static void BuildSelectWorldRaid()
	{
		GameObject root;
		UISelectWorldRaidManager raid = ModeScreen<UISelectWorldRaidManager>(out root);
		Give(raid, "tabs*2:TabButtonController", "ranks*4", "myRank");
		GiveAll(raid);
		foreach (UIToggle tab in raid.tabs)
		{
			tab.group = 4;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		raid.tabs[0].startsActive = true;
		foreach (RankListContents rank in raid.ranks)
			GiveAll(rank);
		GiveAll(raid.myRank);
		GiveAll(raid.WorldRaidInfo);
		GiveAll(raid.gaugeBosshp);
		Hidden(raid.PopupCharDetailInfo, raid.PopupWorldRaidBossKillSuccess, raid.PopupWorldRaidBossKillFail, raid.SeasonRewardInfoList);
		raid.PopupHelp.SetActive(false);
		// 처치 결과 (성공, 실패) 의 확인은 Confirm (지난 시즌 보상을 받고 닫는다), 시즌 보상표의 닫기는 창의 OnClickButtonEvent (OnPressedButtonClosed),
		// 도움말 (Button_Info 가 켜는 창, 스크립트가 없다) 의 닫기는 PopupWindow 의 Hide
		// 처치 결과의 글 (시즌, 리그·전체 순위 보상, 처치 보상) 과 성공 창의 영웅 셋 (대미지 순위, 이름, 대미지 글)
		foreach (PopupWorldRaidBossKillResult result in new[] { raid.PopupWorldRaidBossKillSuccess, raid.PopupWorldRaidBossKillFail })
		{
			GiveAll(result);
			ClickTo(result.gameObject, "Button_Confirm", result, "Confirm");
		}
		Give(raid.PopupWorldRaidBossKillSuccess, "heroes*3");
		foreach (GameObject hero in raid.PopupWorldRaidBossKillSuccess.heroes)
			foreach (string label in new[] { "Label_Rank", "Label_CharName", "Label_Damge" })
				Child<UILabel>(hero, label);
		Button(raid.SeasonRewardInfoList.gameObject, "Button_Close", raid.SeasonRewardInfoList, "OnClickButtonEvent");
		ClickTo(raid.PopupHelp, "Button_Close", raid.PopupHelp.AddComponent<PopupWindow>(), "Hide");
		Buttons(raid.gameObject, typeof(UISelectWorldRaidManager.ButtonType), raid, "OnClickButtonEvent");
		PlayerInfo(root);
		Activate(root);
	}

	// 원정 화면 (씬 Expedition, 도전 모드가 연다): 대원 고르기 (캐릭터마다 SelectMemberButton 프리팹 줄, 선택과 스킬 세트 버튼), 지난 원정의 대원 넷,
	// 지역 지도 (지역마다 UI/ExpeditionMapIcon, 내 위치 표시), 전투 (대원 넷과 NPC 넷, 일시정지 토글), 스킬 슬롯과 스킬 세트 버튼, 결과 팝업 (지역마다 보상 칸, 경험치 줄 넷, 닫기 ButtonBlack)
	static void BuildExpedition()
	{
		GameObject root;
		UIExpeditionManager expedition = ModeScreen<UIExpeditionManager>(out root);
		Give(expedition, "ExpeditionEndMemberList*4", "SelectMember/ExpeditionSelectMemberController", "mapIconMe:UISprite", "buttonPause");
		GiveAll(expedition);
		ClickTo(expedition.helpPopup, "Button_Close", expedition.helpPopup.AddComponent<PopupWindow>(), "Hide");   // 도움말: 닫기 버튼이 닫는다
		expedition.helpPopup.SetActive(false);
		Child<UILabel>(expedition.iconStart, "Label");
		foreach (ExpeditionSelectMemberContents member in expedition.ExpeditionEndMemberList)
			GiveAll(member);
		// 대원 고르기: 스크롤 목록, 줄마다 선택과 스킬 세트 버튼
		ExpeditionSelectMemberController select = expedition.ExpeditionSelectMemberController;
		select.gameObject.AddComponent<UIScrollViewExternal>();
		select.SelectMemberButton = EngineHost.CreatePrefab("SelectMemberButton");
		ExpeditionSelectMemberContents row = select.SelectMemberButton.AddComponent<ExpeditionSelectMemberContents>();
		GiveAll(row);
		Button(select.SelectMemberButton, "Button_Select", row, "OnClickButtonEvent");
		Button(select.SelectMemberButton, "Button_Skill", row, "OnClickButtonEvent");
		// 전투: 대원과 NPC 자리 넷씩 (처음엔 꺼진 전투 화면 안)
		for (int i = 0; i < 4; i++)
		{
			expedition.members.Add(BattleMember(expedition.Battle, "Member_" + i));
			expedition.npcs.Add(BattleMember(expedition.Battle, "Npc_" + i));
		}
		expedition.Battle.SetActive(false);
		// 스킬 슬롯 (일반과 초각성 슬롯 묶음, 잠금, 버프 도움말) 과 스킬 세트 버튼 셋 (VIP 가 낮으면 둘째, 셋째 대신 잠긴 버튼 둘)
		SkillSlotController skills = expedition.SkillSlotController;
		GiveAll(skills);
		Give(skills, "normalSkillButtonList*4", "superAwakenSkillButtonList*5");
		GiveAll(expedition.SkillSetButtonController);
		Give(expedition.SkillSetButtonController, "selectSetButtonList*5", "selectSetCheckIconList*3");
		// 결과 팝업
		PopupExpeditionResult result = expedition.PopupExpeditionResult;
		result.gameObject.SetActive(false);
		Give(result, "rewardItems*" + SingletonMonoBehaviour<StaticDataManager>.Instance.expeditionStageTable.StageList.Count, "expIconList*4");
		GiveAll(result);
		result.effectLight3.transform.parent = expedition.transform;   // 빛 연출은 창 밖: 창이 꺼진 뒤에도 OnHide 가 그 안의 효과를 찾는다
		Child<UI3DEffectController>(result.effectLight3, "Effect");
		Button(result.gameObject, "ButtonBlack", result, "OnHide");
		foreach (ExpeditionRewardItem reward in result.rewardItems)
			GiveAll(reward);
		Buttons(expedition.gameObject, typeof(UIExpeditionManager.ButtonType), expedition, "OnClickButtonEvent");
		PlayerInfo(root);
		Activate(root);
	}

	static ExpeditionBattleMemberContents BattleMember(GameObject battle, string name)
	{
		ExpeditionBattleMemberContents member = Child<ExpeditionBattleMemberContents>(battle, name);
		GiveAll(member);
		GiveAll(member.gaugeHp);
		GiveAll(member.iconSkill);
		return member;
	}

	// 지역 아이콘 프리팹 (UI/ExpeditionMapIcon): 번호·보상 그림과 번호 글, 다음 지역으로 잇는 선 둘
	static void ExpeditionMapIconPrefab(GameObject prefab)
	{
		ExpeditionMapIcon icon = prefab.AddComponent<ExpeditionMapIcon>();
		GiveAll(icon);
		icon.lines = new List<GameObject> { Child<Transform>(prefab, "Line0").gameObject, Child<Transform>(prefab, "Line1").gameObject };
	}
}
