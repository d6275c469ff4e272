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

	static GameObject AwakenPrefab()
	{
		return null;
	}

	static GameObject AwakenSuccessPrefab()
	{
		return null;
	}

	static GameObject KnowhowPrefab()
	{
		return null;
	}
}
