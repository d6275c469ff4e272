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
		}
		return null;
	}

	// 로비의 미션 창 (PopupDailyQuest) 의 나머지: 탭 둘 (이름 "0" 일일 퀘스트, "1" 가이드 미션), 탭의 새 표시, 잠금,
	// 진행률, 일일 퀘스트 줄의 버튼, 마지막 일일 퀘스트 버튼, 가이드 미션 목록.
	static void QuestPopups(GameObject root, UILobbyManager lobby)
	{
		PopupDailyQuest popup = lobby.PopupDailyQuest;
		for (int i = 0; i < 2; i++)
		{
			UIToggle tab = Child<UIToggle>(popup.gameObject, i.ToString());
			tab.group = 40;
			tab.gameObject.AddComponent<BoxCollider>();
			popup.tabs.Add(tab);
			popup.newMarks.Add(Child<Transform>(tab.gameObject, "New").gameObject);
		}
		GiveAll(popup);
		popup.dailyQuestLock.SetActive(false);
		GiveAll(popup.missionCompleteGauge.AddComponent<IncreaseprogressBar>());

		// 일일 퀘스트: 줄의 상태 버튼은 누르면 그 줄의 OnButtonClickEvent, 마지막 퀘스트 버튼 (글 "Title_Button") 은 OnCompleteFinalDailyQuest
		DailyQuestListController quests = popup.dailyQuestListController;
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

	// 각성 창 (UI/13.Panel_Awaken): 창 (PopupAwakenBase, 각성 미션 목록) 과 같은 오브젝트의 초월 각성 페이지 둘 (초월 각성 미션,
	// 초월 각성 포인트 미션; 각자의 페이지 오브젝트는 그 탭에서 켜진다). 탭 넷 (AwakenTabType 순서), 준비 중 안내 (처음엔 꺼져 있다).
	static GameObject AwakenPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("13.Panel_Awaken");
		prefab.AddComponent<UIPanel>();
		PopupAwakenBase window = prefab.AddComponent<PopupAwakenBase>();
		for (int i = 0; i < 4; i++)
		{
			UIToggle tab = Child<UIToggle>(prefab, "Tab_" + (PopupAwakenBase.AwakenTabType)i);
			tab.group = 41;
			window.tabs.Add(tab);
		}
		Give(window, "toBeUpdated", "toBeUpdatedLabel");
		window.toBeUpdated.SetActive(false);
		window.awakenQuestListController = AwakenList<AwakenQuestListController>(window, prefab, AwakenMissionData.MissionType.Awakening);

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

	// 각성 성공 창 (UI/13.Panel_AwakenSuccess): 캐릭터 아이콘과 각성 직업 이름
	static GameObject AwakenSuccessPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("13.Panel_AwakenSuccess");
		GiveAll(prefab.AddComponent<AwakenSuccessController>());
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
}
