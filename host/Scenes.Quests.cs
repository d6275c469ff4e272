using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 퀘스트와 성장: 로비의 미션 창 (일일 퀘스트, 가이드 미션), 각성 창과 각성 성공 창, 노하우 창, 스킬 화면 (Skill).
/// </summary>
public static partial class Scenes
{
	// 이 파일이 만드는 프리팹 (경로), 모르는 경로면 null
	static GameObject QuestPrefab(string path)
	{
		switch (path)
		{
			case "UI/13.Panel_Awaken": return AwakenPrefab();
			case "UI/13.Panel_AwakenSuccess": return AwakenSuccessPrefab();
			case "UI/Panel_Knowhow": return KnowhowPrefab();
			case "UI/7.Panel_DailyQuest": return DailyQuestPrefab();
		}
		return null;
	}

	// 바로 가기 메뉴가 여는 미션 창 (UI/7.Panel_DailyQuest, 꺼진 채 만들어 Show 로 켠다): 로비의 미션 창과 같다
	static GameObject DailyQuestPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("7.Panel_DailyQuest");
		prefab.SetActive(false);
		DailyQuestWindow(prefab.AddComponent<PopupDailyQuest>());
		return prefab;
	}

	// 미션 창 (PopupDailyQuest: 로비의 것과 바로 가기 메뉴가 여는 UI/7.Panel_DailyQuest): 일일 퀘스트 목록 (줄은 DailyQuestListContents 프리팹),
	// 탭 둘 (이름 "0" 일일 퀘스트, "1" 가이드 미션), 탭의 새 표시, 잠금, 진행률, 일일 퀘스트 줄의 버튼, 마지막 일일 퀘스트 버튼, 가이드 미션 목록, 닫기 버튼.
	static void DailyQuestWindow(PopupDailyQuest popup)
	{
		Give(popup, "dailyQuestListController:UIGrid", "addedExp", "labelAddedExp");
		DailyQuestListController quests = popup.dailyQuestListController;
		Give(quests, "labelcompleteRate", "completeRateGauge", "buttonComplete");
		GiveAll(Give1(quests, "@DailyQuestBotton:DailyQuestListContents").GetComponent<DailyQuestListContents>());
		for (int i = 0; i < 2; i++)
		{
			UIToggle tab = Child<UIToggle>(popup.gameObject, i.ToString());
			tab.group = 40;
			ClickTo(tab.gameObject, popup, "OnClickTabButton");   // 누르면 딸깍 소리
			popup.tabs.Add(tab);
			popup.newMarks.Add(Child<Transform>(tab.gameObject, "New").gameObject);
		}
		GiveAll(popup);
		popup.dailyQuestLock.SetActive(false);
		ClickTo(Child<Transform>(popup.gameObject, "Button_Close").gameObject, popup, "OnPressedButtonClosed");   // 창을 닫는다
		GiveAll(popup.missionCompleteGauge.AddComponent<IncreaseprogressBar>());

		// 일일 퀘스트: 줄의 상태 버튼은 누르면 그 줄의 OnButtonClickEvent, 마지막 퀘스트 버튼 (글 "Title_Button") 은 OnCompleteFinalDailyQuest
		GiveAll(quests.completeRateGauge);
		DailyQuestListContents row = quests.DailyQuestBotton.GetComponent<DailyQuestListContents>();
		foreach (GameObject button in new[] { row.Button_ACCEPTED, row.Button_COMPLETABLE, row.Button_COMPLETED })
			ClickTo(button, row, "OnButtonClickEvent");
		ClickTo(quests.buttonComplete.gameObject, quests, "OnCompleteFinalDailyQuest");
		Child<UILabel>(quests.buttonComplete.gameObject, "Title_Button");

		// 가이드 미션 목록 (가이드 미션 탭이 켠다): 다섯 줄의 페이지, 줄마다 번호, 목표, 보상 칸, 상태 버튼 (누르면 줄의 OnClick 이 그 버튼과 함께)
		GuideMissionListController guides = Child<GuideMissionListController>(popup.guideMission, "GuideMissionList");
		guides.gameObject.AddComponent<UIGrid>();
		guides.parentPopup = popup;
		// 그리드 안에는 줄만 있다: 글과 게이지, 페이지 보상은 미션 묶음에
		Give(guides, "@guideMissionPrefab:GuideMissionButtonController");
		guides.missionDescLabel = Child<UILabel>(popup.guideMission, "missionDescLabel");
		guides.missionCountLabel = Child<UILabel>(popup.guideMission, "missionCountLabel");
		GiveAll(guides.missionCountGauge = Child<IncreaseprogressBar>(popup.guideMission, "missionCountGauge"));
		guides.specialReward = Child<ItemSlot>(popup.guideMission, "specialReward");
		ItemSlotParts(guides.specialReward);
		guides.specialReward.gameObject.AddComponent<BoxCollider>();
		guides.specialLight = Child<Transform>(popup.guideMission, "specialLight").gameObject;
		GuideMissionButtonController guide = guides.guideMissionPrefab.GetComponent<GuideMissionButtonController>();
		Give(guide, "numberLabelList*2", "itemSlot:ItemSlot:BoxCollider");
		GiveAll(guide);
		foreach (GameObject button in new[] { guide.Button_ACCEPTED, guide.Button_COMPLETABLE, guide.Button_COMPLETED })
		{
			button.AddComponent<BoxCollider>();
			UIButtonMessage message = button.AddComponent<UIButtonMessage>();
			message.target = guide.gameObject;
			message.functionName = "OnClick";
		}
	}

	// 누르면 (OnClick) target 의 function 을 부르는 NGUI 버튼 (UIButton.onClick)
	static void ClickTo(GameObject button, MonoBehaviour target, string function)
	{
		button.AddComponent<BoxCollider>();
		(button.GetComponent<UIButton>() ?? button.AddComponent<UIButton>()).onClick.Add(new EventDelegate(target, function));
	}

	// 닫는 메서드가 없는 창: 누르면 (OnClick) 창의 PopupWindow (없으면 붙인다) 의 Hide 가 창을 끈다 (프리팹이면 복제본의 것)
	static void ClickHides(GameObject button, GameObject window)
	{
		ClickTo(button, window.GetComponent<PopupWindow>() ?? window.AddComponent<PopupWindow>(), "Hide");
	}

	// 각성 창 (UI/13.Panel_Awaken): 창 (PopupAwakenBase, 각성 미션 목록) 과 같은 오브젝트의 초월 각성 페이지 둘 (초월 각성 미션,
	// 초월 각성 포인트 미션; 각자의 페이지 오브젝트는 그 탭에서 켜진다). 탭 넷 (AwakenTabType 순서, 누르면 그 탭), 준비 중 안내 (처음엔 꺼져 있다),
	// 각성 버튼 (각성 미션 페이지의 것, 초월 각성 페이지의 초월 각성 버튼처럼).
	static GameObject AwakenPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("13.Panel_Awaken");
		prefab.AddComponent<UIPanel>();
		PopupAwakenBase window = prefab.AddComponent<PopupAwakenBase>();
		for (int i = 0; i < 4; i++)
		{
			UIToggle tab = Child<UIToggle>(prefab, "Tab_" + (PopupAwakenBase.AwakenTabType)i);
			tab.group = 41;
			tab.gameObject.AddComponent<BoxCollider>();
			tab.onChange.Add(new EventDelegate(window, "OnChangeTab"));   // 누르면 그 탭을 보인다
			window.tabs.Add(tab);
		}
		Give(window, "toBeUpdated", "toBeUpdatedLabel");
		window.toBeUpdated.SetActive(false);
		ClickTo(Child<Transform>(prefab, "Button_Close").gameObject, window, "Hide");   // 창을 닫는다
		window.awakenQuestListController = AwakenList<AwakenQuestListController>(window, prefab, AwakenMissionData.MissionType.Awakening);
		ClickTo(Child<Transform>(prefab, "Button_AwakenCharacter").gameObject, SingletonMonoBehaviour<AwakeningManager>.Instance, "RequestAwakenCharacter");   // 각성 버튼 (미션을 모두 마치면 각성하고 성공 창을 연다)

		// 초월 각성 미션 페이지: 캐릭터 아이콘과 초월 각성 직업 이름, 미션 목록, 초월 각성 버튼 (SuperAwakenCharacter)
		PopupSuperAwakenMission super = prefab.AddComponent<PopupSuperAwakenMission>();
		GameObject superPage = Child<Transform>(prefab, "SuperAwaken").gameObject;
		superPage.SetActive(false);
		typeof(PopupSuperAwakenMission).GetField("parent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(super, window);
		typeof(PopupSuperAwakenMission).GetField("superAwaken", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(super, superPage);
		super.toBeUpdated = window.toBeUpdated;
		super.toBeUpdatedLabel = window.toBeUpdatedLabel;
		super.characterIcon = Child<UISprite>(superPage, "characterIcon");
		super.characterClassLabel = Child<UILabel>(superPage, "characterClassLabel");
		super.awakenQuestListController = AwakenList<AwakenQuestListController>(super, superPage, AwakenMissionData.MissionType.SuperAwakening);
		ClickTo(Child<Transform>(superPage, "Button_SuperAwaken").gameObject, super, "SuperAwakenCharacter");

		// 초월 각성 포인트 미션 페이지: 보상 (포인트 칸) 과 대기 시간, 지금의 포인트, 더 없음 안내
		PopupSuperAwakenPointMission point = prefab.AddComponent<PopupSuperAwakenPointMission>();
		GameObject pointPage = Child<Transform>(prefab, "SuperAwakenPoint").gameObject;
		pointPage.SetActive(false);
		typeof(PopupSuperAwakenPointMission).GetField("parent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(point, window);
		typeof(PopupSuperAwakenPointMission).GetField("superAwakenPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(point, pointPage);
		point.toBeUpdated = window.toBeUpdated;
		point.toBeUpdatedLabel = window.toBeUpdatedLabel;
		point.Reward = Child<Transform>(pointPage, "Reward").gameObject;
		point.Delay = Child<Transform>(pointPage, "Delay").gameObject;
		point.SuperAwakenPoint = Child<ItemSlot>(point.Reward, "SuperAwakenPoint");
		ItemSlotParts(point.SuperAwakenPoint);
		point.currentSuperAwakenPointLabel = Child<UILabel>(pointPage, "currentSuperAwakenPointLabel");
		point.delayLabel = Child<UILabel>(point.Delay, "delayLabel");
		point.superAwakenNotAvailableLabel = Child<UILabel>(pointPage, "superAwakenNotAvailableLabel");
		point.awakenQuestListController = AwakenList<AwakenPointQuestListController>(point, pointPage, AwakenMissionData.MissionType.SuperAwakeningPoint);
		return prefab;
	}

	// 한 페이지의 미션 목록 (그리드에는 줄만): 줄 프리팹 (상태 버튼은 누르면 줄의 OnButtonClickEvent, 캐시 버튼은 OnClickCashButton),
	// 진행률과 모두 완료 버튼 (글 "Title_Button", 누르면 그 페이지의 OnPressedButtonMissionCompleteAll)
	static T AwakenList<T>(PopupAwakenBase page, GameObject parent, AwakenMissionData.MissionType type) where T : AwakenQuestListController
	{
		T list = Child<T>(Child<UIScrollView>(parent, type + "Scroll").gameObject, type + "List");
		list.type = type;
		list.AwakenQuestButton = EngineHost.CreatePrefab("AwakenQuestButton");
		AwakenQuestListContents row = list.AwakenQuestButton.AddComponent<AwakenQuestListContents>();
		GiveAll(row);
		foreach (GameObject button in new[] { row.Button_ACCEPTED, row.Button_COMPLETABLE, row.Button_COMPLETED })
			ClickTo(button, row, "OnButtonClickEvent");
		ClickTo(row.Button_CASH_COMPLETABLE, row, "OnClickCashButton");
		list.buttonComplete = Child<UIButton>(parent, "Button_CompleteAll");
		ClickTo(list.buttonComplete.gameObject, page, "OnPressedButtonMissionCompleteAll");
		Child<UILabel>(list.buttonComplete.gameObject, "Title_Button");
		list.labelcompleteRate = Child<UILabel>(parent, "labelcompleteRate");
		GiveAll(list.completeRateGauge = Child<IncreaseprogressBar>(parent, "completeRateGauge"));
		return list;
	}

	// 각성 성공 창 (UI/13.Panel_AwakenSuccess): 캐릭터 아이콘과 각성 직업 이름, 창을 누르면 닫힌다
	static GameObject AwakenSuccessPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("13.Panel_AwakenSuccess");
		GiveAll(prefab.AddComponent<AwakenSuccessController>());
		ClickHides(prefab, prefab);
		return prefab;
	}

	// 노하우 창 (UI/Panel_Knowhow): 노하우 버튼 목록 (KnowhowType 순서, 이름은 그 이름, 처음엔 꺼져 있다; 누르면 창의 OnClickButtonEvent,
	// 배경 "BG_Red" 는 잠김·기준 달성을 색으로 보인다), 닫기 (OnClickHelpClose), 도움말 페이지 (처음엔 꺼져 있다; 가기 버튼은 OnClickGo)
	static GameObject KnowhowPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Panel_Knowhow");
		PopupKnowhow popup = prefab.AddComponent<PopupKnowhow>();
		popup.popupButtonList = Child<Transform>(prefab, "ButtonList").gameObject;
		popup.buttonList = new List<GameObject>();
		foreach (PopupKnowhow.KnowhowType type in Enum.GetValues(typeof(PopupKnowhow.KnowhowType)))
		{
			GameObject button = Button(popup.popupButtonList, type.ToString(), popup, "OnClickButtonEvent").gameObject;
			Child<UISprite>(button, "BG_Red").spriteName = "button_red";
			button.SetActive(false);
			popup.buttonList.Add(button);
		}
		ClickTo(Child<Transform>(prefab, "Button_Close").gameObject, popup, "OnClickHelpClose");
		popup.popupHelp = Child<PopupKnowhowHelp>(prefab, "Help");
		GiveAll(popup.popupHelp);
		ClickTo(Child<Transform>(popup.popupHelp.gameObject, "Button_Go").gameObject, popup.popupHelp, "OnClickGo");
		popup.popupHelp.gameObject.SetActive(false);
		return prefab;
	}
	// 로비의 스킬 버튼이 여는 화면 (씬 Skill, UISkillManager, "Root Panel" 에 있어 메시지 상자의 답을 받는다): 탭 둘 (캐릭터 스킬, 마스터 스킬),
	// 스킬 목록 (칸 프리팹 SkillSlot, 누르면 그 스킬을 고른다), 고른 스킬의 이름·설명·지금과 다음 레벨, 배우기 버튼 (SkillLevelup),
	// 마스터 스킬의 레벨업 버튼 묶음과 초기화 버튼, 각성·가지 고르기·각성 초기화 창, 슬롯 편집 (슬롯 묶음 셋, 일반 네 칸과 초월 각성 다섯 칸).
	static void BuildSkill()
	{
		GameObject root = Root("UISkillManager");
		UISkillManager skill = OnRootPanel<UISkillManager>(root);
		// Init 이 이름으로 찾는 것들 (깨어날 때 켜져 있다)
		Child<UIDragScrollView>(Child<UIScrollView>(root, "DescScroll").gameObject, "Label_Desc").gameObject.AddComponent<UILabel>();
		foreach (string label in new[] { "Label_Name", "Label_Current_Name", "Label_Current_SkillInfo" })
			Child<UILabel>(root, label);
		SkillStateButton(Child<SkillStateButtonController>(root, "SkillLevelup"));
		Child<UILabel>(Child<Transform>(root, "InfoSkillPoint").gameObject, "Label");
		Button(root, "Button_SetSlot", skill, "OnClickButtonEvent");
		Button(root, "Button_GoLobby", skill, "OnClickButtonEvent");
		Button(root, "Button_Help", skill, "OnClickButtonEvent");

		for (int i = 0; i < 2; i++)
		{
			UIToggle tab = Child<UIToggle>(root, "Tab_" + (UISkillManager.TabMenuType)i);
			tab.group = 1;
			tab.startsActive = i == 0;
			tab.gameObject.AddComponent<BoxCollider>();
			GiveAll(tab.gameObject.AddComponent<TabButtonController>());
			skill.tabs.Add(tab);
		}
		Give(skill, "characterSkillModule", "masterSkillModule", "skillInfoNext", "skillInfoAwakening", "skillInfoSelectTree", "objSkillTreeNode*2",
			"labelNextSkillNameList*4", "labelNextSkillSpecList*2", "labelNextTitle", "selectSetTooltip", "labelSelectSetTooltip", "helpPopup:PopupWindow",
			"currentLabelPanel:UIScrollView", "normalNextLabelPanel:UIScrollView", "awakeningNextLabelPanel:UIScrollView");
		skill.helpPopup.SetActive(false);
		ClickHides(Child<Transform>(skill.helpPopup, "Button_Close").gameObject, skill.helpPopup);   // 도움말을 닫는다
		skill.selectSetTooltip.SetActive(false);
		ClickTo(skill.selectSetTooltip, skill, "HideSelectSetVipTooltip");   // 잠긴 슬롯 묶음의 VIP 툴팁은 누르면 닫힌다

		// 스킬 목록: 스크롤 안의 테이블, 칸은 눌러 고른다 (태그 UI_Button: 튜토리얼이 칸을 찾는다)
		skill.skillListController = Child<SkillListController>(Child<UIScrollView>(root, "SkillScroll").gameObject, "SkillList");
		GameObject slot = EngineHost.CreatePrefab("SkillSlot");
		slot.tag = "UI_Button";
		SkillSlot slotParts = slot.AddComponent<SkillSlot>();
		GiveAll(slotParts);
		ClickTo(slot, slotParts, "OnSelectSkillSlot");
		skill.skillListController.SkillSlot = slot;

		// 마스터 스킬: 다음 레벨 버튼, 레벨업 묶음 (1, 10, 100, 최대, 닫기; 처음엔 꺼져 있다), 포인트 하나일 때의 잠금, 초기화 버튼.
		// 닫기는 UIButton 없는 버튼 메시지라 레벨업을 보낼 때 묶음의 UIButton 을 끄는 잠금이 닿지 않는다 (거절된 뒤에도 닫힌다)
		skill.buttonMasterLevelup = SkillStateButton(Child<SkillStateButtonController>(skill.masterSkillModule, "MasterLevelup"));
		skill.masterSkillLevelUpButtonGroup = Child<Transform>(skill.masterSkillModule, "MasterLevelUpGroup").gameObject;
		foreach (string count in new[] { "1", "10", "100", "Max" })
			ClickTo(Child<Transform>(skill.masterSkillLevelUpButtonGroup, "Button_LevelUp" + count).gameObject, skill, "UI_AccountSkillLevelUp" + count);
		skill.masterSkillLevelUpButtonLock = Child<Transform>(skill.masterSkillLevelUpButtonGroup, "Lock").gameObject;
		GameObject close = Child<BoxCollider>(skill.masterSkillLevelUpButtonGroup, "Button_Close").gameObject;
		UIButtonMessage closeMessage = close.AddComponent<UIButtonMessage>();
		closeMessage.target = skill.gameObject;
		closeMessage.functionName = "UI_AccountSkillGroupHide";   // 묶음을 닫는다
		skill.masterSkillLevelUpButtonGroup.SetActive(false);
		skill.buttonMasterSkillReset = Button(skill.masterSkillModule, "Button_MasterSkillReset", skill, "OnClickButtonEvent").gameObject;

		// 각성 스킬 초기화 버튼 (각성한 스킬을 고르면 켜진다)
		ClickTo(skill.buttonAwakeningSkillReset = Child<Transform>(skill.characterSkillModule, "Button_AwakeningSkillReset").gameObject, skill, "UI_SkillAwakeningReset");
		ClickTo(skill.buttonSuperAwakeningSkillReset = Child<Transform>(skill.characterSkillModule, "Button_SuperAwakeningSkillReset").gameObject, skill, "UI_SkillSuperAwakeningReset");
		CaratSaleEventController sale = Child<CaratSaleEventController>(skill.characterSkillModule, "AwakeningResetSale");
		sale.type = GameEvent.GameEventType.AWAKENING_SKILL_RESET_CASH_DISCOUNT_RATE;
		GiveAll(sale);
		skill.SaleEventList.Add(sale);
		SkillAwakeningPopups(skill);
		SkillSlotEditor(skill);
		Activate(root);
	}

	// 배우기·레벨업 버튼: 누르면 (OnClick) 버튼의 SkillStateButtonController 가 받는다
	static SkillStateButtonController SkillStateButton(SkillStateButtonController button)
	{
		button.gameObject.AddComponent<BoxCollider>();
		button.gameObject.AddComponent<UIButton>();
		GiveAll(button);
		return button;
	}

	// 각성 창 (배우기 버튼), 가지 고르기 창 (가지 TreeNode0, TreeNode1: 누르면 OnClickLevelUp 이 그 가지와 함께), 각성 초기화 창 (초기화 버튼): 처음엔 꺼져 있다.
	// 창마다 취소 버튼 (OnCancel)
	static void SkillAwakeningPopups(UISkillManager skill)
	{
		GameObject popups = Child<Transform>(skill.gameObject, "AwakeningPopups").gameObject;
		PopupSkillAwakening awakening = skill.popupSkillAwakening = Child<PopupSkillAwakening>(popups, "PopupSkillAwakening");
		Give(awakening, "skillSpecPanel:UIScrollView", "skillDescPanel:UIScrollView");
		GiveAll(awakening);
		ClickTo(Child<Transform>(awakening.gameObject, "Button_Awaken").gameObject, awakening, "OnClickAwaken");
		ClickTo(Child<Transform>(awakening.gameObject, "Button_Cancel").gameObject, awakening, "OnCancel");

		PopupSkillAwakeningSelectTree tree = skill.popupSkillAwakeningSelectTree = Child<PopupSkillAwakeningSelectTree>(popups, "PopupSkillAwakeningSelectTree");
		tree.leftNode = Child<PopupSkillAwakeningSelectTreeNode>(tree.gameObject, "TreeNode0");
		tree.rightNode = Child<PopupSkillAwakeningSelectTreeNode>(tree.gameObject, "TreeNode1");
		foreach (PopupSkillAwakeningSelectTreeNode node in new[] { tree.leftNode, tree.rightNode })
		{
			GiveAll(node);
			node.gameObject.AddComponent<BoxCollider>();
			UIButtonMessage message = node.gameObject.AddComponent<UIButtonMessage>();
			message.target = tree.gameObject;
			message.functionName = "OnClickLevelUp";
		}
		GiveAll(tree);
		ClickTo(Child<Transform>(tree.gameObject, "Button_Cancel").gameObject, tree, "OnCancel");

		PopupSkillAwakeningReset reset = skill.popupSkillAwakeningReset = Child<PopupSkillAwakeningReset>(popups, "PopupSkillAwakeningReset");
		GiveAll(reset);
		ClickTo(Child<Transform>(reset.gameObject, "Button_Reset").gameObject, reset, "OnReset");
		ClickTo(Child<Transform>(reset.gameObject, "Button_Cancel").gameObject, reset, "OnCancel");
		foreach (Component popup in new Component[] { awakening, tree, reset })
			popup.gameObject.SetActive(false);
	}

	// 슬롯 편집 (Button_SetSlot 이 연다): 일반 네 칸과 초월 각성 다섯 칸 (칸 이름 Button_Skill_N, 초월 각성 칸은 Button_Skill_SuperAwaken:
	// 누르면 화면의 OnClickButtonEvent 가 고른 스킬을 그 칸에), 확인 (ConfirmChange), 슬롯 묶음 버튼 셋 (ButtonSlotN: 누르면 SelectSkillSet) 과
	// VIP 잠금 둘 (ButtonSlotNDisable: 누르면 화면의 ShowSelectSetVipTooltip)
	static void SkillSlotEditor(UISkillManager skill)
	{
		SkillSlotController editor = skill.skillSlotController = Child<SkillSlotController>(skill.characterSkillModule, "SkillSlotEditor");
		var fields = new Dictionary<string, object>();
		GameObject normal = Child<Transform>(editor.gameObject, "SkillSlots").gameObject;
		GameObject super = Child<Transform>(editor.gameObject, "SuperAwakenSkillSlots").gameObject;
		fields["skillSlots"] = normal;
		fields["superAwakenSkillSlots"] = super;
		fields["superAwakenSkillLock"] = Child<Transform>(super, "Lock").gameObject;
		fields["superAwakenBuffHelp"] = Child<Transform>(super, "BuffHelp").gameObject;
		((GameObject)fields["superAwakenBuffHelp"]).SetActive(false);
		ClickTo(Child<Transform>(super, "Button_BuffHelp").gameObject, editor, "ClickSuperAwakenHelpButton");   // 초월 각성 버프 도움말을 띄운다, 누르면 닫힌다
		ClickHides((GameObject)fields["superAwakenBuffHelp"], (GameObject)fields["superAwakenBuffHelp"]);
		fields["superAwakenBuffLabel"] = Child<UILabel>(super, "BuffLabel");
		foreach ((string field, GameObject parent, int count) in new[] { ("normalSkillButtonList", normal, 4), ("superAwakenSkillButtonList", super, 5) })
		{
			var buttons = new List<SkillButtonController>();
			for (int i = 0; i < count; i++)
			{
				SkillButtonController button = Button(parent, i < 4 ? "Button_Skill_" + i : "Button_Skill_SuperAwaken", skill, "OnClickButtonEvent").gameObject.AddComponent<SkillButtonController>();
				button.index = i;
				GiveAll(button);
				buttons.Add(button);
			}
			fields[field] = buttons;
		}
		foreach (KeyValuePair<string, object> field in fields)
			typeof(SkillSlotController).GetField(field.Key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(editor, field.Value);
		ClickTo(Child<Transform>(editor.gameObject, "Button_Confirm").gameObject, editor, "ConfirmChange");

		SkillSetButtonController sets = skill.skillSetButtonController = Child<SkillSetButtonController>(skill.characterSkillModule, "SkillSets");
		sets.selectSetButtonList = new List<UIButton>();
		sets.selectSetCheckIconList = new List<GameObject>();
		foreach (string name in new[] { "ButtonSlot0", "ButtonSlot1", "ButtonSlot2", "ButtonSlot1Disable", "ButtonSlot2Disable" })
			sets.selectSetButtonList.Add(name.EndsWith("Disable") ? Button(sets.gameObject, name, skill, "ShowSelectSetVipTooltip") : Button(sets.gameObject, name, sets, "SelectSkillSet"));
		for (int i = 0; i < 3; i++)
			sets.selectSetCheckIconList.Add(Child<Transform>(sets.selectSetButtonList[i].gameObject, "Check").gameObject);
	}
}
