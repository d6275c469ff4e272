using System;
using System.Collections.Generic;
using UnityEngine;
using PartType = StaticData.ItemData.Equip.PartType;

/// <summary>
/// 로비의 랭킹 버튼이 여는 화면 (씬 Rank, UIRankManager): 랭킹 고르기 (모드마다 1~3 위와 남은 시즌 시간), 상세 랭킹 (전체·리그 탭,
/// 다섯 줄짜리 페이지, 고른 플레이어의 장비와 모델), 지난 시즌 1~3 위, 다른 플레이어의 상세 정보 창.
/// </summary>
public static partial class Scenes
{
	static void BuildRank()
	{
		GameObject root = Root("UIRankManager");
		// 매니저는 "Root Panel"에 있다: 그곳에 붙는 메시지 상자가 답 (SendPopupOk) 을 그 오브젝트에 보낸다.
		UIRankManager rank = root.transform.Find("Root Panel").gameObject.AddComponent<UIRankManager>();
		Give(rank, "helpPopup:PopupWindow", "selectRanking:SelectRankingController", "lastSeason:LastSeasonController", "detailRanking:DetailRankingController", "tabSeason",
			"tabSeason/seasonTabs*2:TabButtonController", "labelRankTitle", "popupCharDetailInfo", "popupEquipItemTooltip");
		rank.helpPopup.SetActive(false);
		ClickTo(rank.helpPopup, "Button_Close", rank.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말의 닫기 버튼
		// 시즌 탭: 이번 시즌 (켜진 채 시작) 과 지난 시즌
		foreach (UIToggle tab in rank.seasonTabs)
		{
			tab.group = 1;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		rank.seasonTabs[0].startsActive = true;
		Buttons(rank.gameObject, typeof(UIRankManager.ButtonType), rank, "OnClickButtonEvent");
		SelectRankingParts(rank.selectRanking.GetComponent<SelectRankingController>());
		DetailRankingParts(rank.detailRanking.GetComponent<DetailRankingController>());
		LastSeasonParts(rank.lastSeason.GetComponent<LastSeasonController>());
		CharDetailInfoParts(rank.popupCharDetailInfo);
		// 장비 툴팁 (처음엔 꺼져 있다): 능력치 여덟 줄
		rank.popupEquipItemTooltip.gameObject.SetActive(false);
		Give(rank.popupEquipItemTooltip, "statusList*8", "statusTitleList*8", "identifyStatusList*8");
		GiveAll(rank.popupEquipItemTooltip);
		Activate(root);
	}

	// 랭킹 고르기: 모드 버튼 여섯 (누르면 OnClickButtonEvent) 과 그 순서 (전투력, 마스터 레벨, 타워, 아레나, 팀 아레나, 몬스터 웨이브) 대로 1~3 위 이름 셋과 남은 시즌 시간
	static void SelectRankingParts(SelectRankingController select)
	{
		Give(select, "top3List*6:Top3RankingList", "rankingRemainSeasonTimeList*6");
		foreach (GameObject top3 in select.top3List)
		{
			Top3RankingList list = top3.GetComponent<Top3RankingList>();
			Give(list, "top3List*3:Top3RankingContents");
			foreach (GameObject row in list.top3List)
				GiveAll(row.GetComponent<Top3RankingContents>());
		}
		Buttons(select.gameObject, typeof(SelectRankingController.ButtonType), select, "OnClickButtonEvent");
	}

	// 상세 랭킹: 전체·리그 탭, 장비 칸 ("Equip-부위"), 다섯 줄 (한 사람과 팀 아레나), 내 순위, 페이지 넘기기, 모델과 펫, 상세 정보 버튼
	static void DetailRankingParts(DetailRankingController detail)
	{
		Give(detail, "labelLevel", "labelStatus", "labelName", "labelTeamArenaName", "labelAveragePower", "tabs*2:TabButtonController", "myRank", "labelMyRank", "page", "labelPage",
			"characterMasterLevel", "modelDragPanel:MouseDragWheelController", "modelParent", "petMesh", "seasonBackground:MeshRenderer");
		detail.seasonBackgroundTexture = new Texture { name = "RankSeasonBackground" };
		foreach (UIToggle tab in detail.tabs)
		{
			tab.group = 2;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		MasterLevelParts(detail.characterMasterLevel);
		foreach (PartType part in new[] { PartType.WEAPON, PartType.HEAD, PartType.UPPER, PartType.LOWER, PartType.HAND, PartType.FOOT, PartType.NECK, PartType.EAR, PartType.FINGER,
			PartType.AVATAR_WEAPON, PartType.AVATAR_BODY, PartType.AVATAR_ACCESSORY })
		{
			ItemSlot slot = Child<ItemSlot>(detail.gameObject, "Equip-" + part.ToString().ToLower());
			ItemSlotParts(slot);
			detail.equips.Add(slot);
		}
		// 줄: 누르면 (OnClick) 그 플레이어를 고른다. 팀 아레나 줄의 직업 그림 c1~c3 은 누르면 그 사람의 상세 정보 창을 연다.
		for (int i = 0; i < 5; i++)
		{
			RankListContents row = Child<RankListContents>(detail.gameObject, "Rank" + i);
			RankRowParts(row, i);
			detail.ranks.Add(row);
			TeamArenaRankListContents team = Child<TeamArenaRankListContents>(detail.gameObject, "TeamArenaRank" + i);
			RankRowParts(team, i);
			team.classIcon = new List<UISprite>();
			for (int c = 1; c <= 3; c++)
				team.classIcon.Add(Button(team.gameObject, "c" + c, team, "OnClickPlayerIcon").gameObject.AddComponent<UISprite>());
			Give(team, "awakenEffect*3", "superAwakenEffect*3");
			team.gameObject.SetActive(false);
			detail.teamArenaRanks.Add(team);
		}
		detail.buttonForward = Button(detail.page, "Button_ItemList_Forward", detail, "OnChangePage").gameObject;
		detail.buttonBack = Button(detail.page, "Button_ItemList_Back", detail, "OnChangePage").gameObject;
		Buttons(detail.gameObject, typeof(DetailRankingController.ButtonType), detail, "OnClickButtonEvent");
	}

	static void RankRowParts(RankListContents row, int index)
	{
		row.index = index;
		row.gameObject.AddComponent<BoxCollider>();
		Give(row, "masterLevel");
		MasterLevelParts(row.masterLevel);
		GiveAll(row);
		row.iconSelected.SetActive(false);
	}

	// 마스터 레벨 표시: 등급 그림 셋, 배경 둘, 둘째 그림 셋, 날개, 레벨과 제목 글
	static void MasterLevelParts(CharacterMasterLevel level)
	{
		Give(level, "gradeIconSprite*3", "gradeBGSpriteList*2", "gradeIconSpriteSecond*3", "objectWing", "Label_Level", "Label_Title", "bgGameObject");
	}

	// 지난 시즌: 1~3 위 칸 (누르면 그 사람의 상세 정보 창), 칸마다 모델을 돌리는 판과 모델 자리 (그 안의 펫 "Pet"), 배경과 조명
	static void LastSeasonParts(LastSeasonController last)
	{
		Give(last, "rankingTop3List*3:LastSeasonRankingContents", "modelDragPanelList*3:MouseDragWheelController", "modelParentList*3", "seasonBackground:MeshRenderer", "lightObject");
		last.seasonBackgroundTexture = new Texture { name = "RankSeasonBackground" };
		foreach (GameObject top in last.rankingTop3List)
		{
			LastSeasonRankingContents contents = top.GetComponent<LastSeasonRankingContents>();
			GiveAll(contents);
			top.AddComponent<BoxCollider>();
			top.AddComponent<UIButton>().onClick.Add(new EventDelegate(contents, "OnClickButtonEvent"));
		}
		foreach (GameObject model in last.modelParentList)
			Child<PetMeshController>(model, "Pet");
	}

	// 다른 플레이어의 상세 정보 창 (처음엔 꺼져 있다, 누르면 닫힌다): 이름과 직업, 능력치 열두 줄 (값 글과 그 부모의 이름 글), 장비 칸 (0~11 부위,
	// 12~17 보석, 마지막 펫), 메테오 칸 일곱, 길드 정보와 방문 버튼, 스킬 탭 둘과 스킬 목록 (UITable, 스크롤 뷰 안, 칸은 SkillSlot 프리팹)
	static void CharDetailInfoParts(PopupCharDetailInfo popup)
	{
		popup.gameObject.SetActive(false);
		popup.gameObject.AddComponent<BoxCollider>();
		Give(popup, "labelCharName", "labelClassType", "bgCharacter", "masterLevelController", "specialMeteor_DefaultLabel", "statusPanel", "etcPanel", "guildInfo", "guildName",
			"guildMemberCount", "guildLevel", "tabs*2:TabButtonController", "skillScroll/skillListController:UITable");
		popup.skillListController.transform.parent.gameObject.AddComponent<UIScrollView>();
		MasterLevelParts(popup.masterLevelController);
		for (int i = 0; i < 12; i++)
		{
			UILabel title = Child<UILabel>(popup.statusPanel, "Status_" + i);
			popup.statusLabels.Add(Child<UILabel>(title.gameObject, "Value").gameObject);
		}
		for (int i = 0; i < 12 + 6 + 1; i++)
		{
			ItemSlot slot = Child<ItemSlot>(popup.etcPanel, "Equip" + i);
			ItemSlotParts(slot);
			popup.equipments.Add(slot);
		}
		for (int i = 0; i < 7; i++)
		{
			ItemSlot slot = Child<ItemSlot>(popup.etcPanel, "Meteor" + i);
			ItemSlotParts(slot);
			popup.meteors.Add(slot);
		}
		foreach (UIToggle tab in popup.tabs)
		{
			tab.group = 3;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		popup.buttonVisit = Child<UIButton>(popup.guildInfo, "Button_Visit");
		popup.buttonVisit.onClick.Add(new EventDelegate(popup, "OnVisitGuild"));
		Child<UIButton>(popup.gameObject, "Button_Expand").onClick.Add(new EventDelegate(popup, "OnClickExpandButton"));
		SkillListController skills = popup.skillListController;
		skills.SkillSlot = EngineHost.CreatePrefab("SkillSlot");
		SkillSlot skillSlot = skills.SkillSlot.AddComponent<SkillSlot>();
		GiveAll(skillSlot);
		ClickTo(skills.SkillSlot, skillSlot, "OnSelectSkillSlot");   // 누르면 목록의 OnSelectSkillSlot 이 그 스킬의 정보 상자를 연다
		// 스킬 정보 상자: 이름과 설명 글, 닫기 버튼 (CloseSelectedSkillInfoBox)
		Give(skills, "selectedSkillInfoBox");
		Child<UILabel>(skills.selectedSkillInfoBox, "Label_SkillName");
		Child<UILabel>(skills.selectedSkillInfoBox, "Label_SkillInfo");
		ClickTo(skills.selectedSkillInfoBox, "Button_Close", skills, "CloseSelectedSkillInfoBox");
		skills.selectedSkillInfoBox.SetActive(false);
	}
}
