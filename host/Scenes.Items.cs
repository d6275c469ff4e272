using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// 장비 작업 화면들: 강화 (Enhance), 조합 (Combine), 보석 (Socket).
/// </summary>
public static partial class Scenes
{
	// 로비의 강화 버튼이 여는 화면 (씬 Enhance, UIEnhanceManager): 탭 다섯 (강화, 재감정, 재세공, 강화 이월, 소켓 세공),
	// 고를 수 있는 장비 목록, 고른 장비와 재료를 보이는 창, 결과 창.
	static void BuildEnhance()
	{
		GameObject root = Root("UIEnhanceManager");
		UIEnhanceManager enhance = OnRootPanel<UIEnhanceManager>(root);
		Give(enhance, "tabs*5:TabButtonController", "ticketSuccessionIcon:UISprite", "helpPopup:PopupWindow");
		GiveAll(enhance);
		foreach (UIToggle tab in enhance.tabs)
		{
			tab.group = 1;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		// 잠금 표시 (레벨이 모자라면 켜진다) 와 꺼진 채 시작하는 것들
		foreach (GameObject hidden in new[] { enhance.buttonClose, enhance.buttonEnhanceSuccessionClose, enhance.helpPopup, enhance.iconEnhanceUpEvent, enhance.helpReidentify })
			hidden.SetActive(false);
		Child<UILabel>(enhance.buttonClose, "Reidentify_CloseLabel");
		Child<UILabel>(enhance.buttonClose, "Revaluation_CloseLabel");
		Child<UILabel>(enhance.buttonEnhanceSuccessionClose, "EnhanceSuccession_CloseLabel");
		// 장비 목록: 4열 4줄, 칸은 UI/ItemSlot 프리팹
		PageList(enhance.itemList, 4, 4);

		// 고른 장비 창 (처음엔 꺼져 있다): 장비와 재료 칸, 재료 목록 (재료마다 확률), 골드·캐시·티켓 버튼
		PopupEnhanceSelectedItem selected = enhance.PopupEnhanceSelectedItem;
		selected.gameObject.SetActive(false);
		selected.materialList = Child<EnhanceMaterialPageListController>(selected.gameObject, "materialList");
		Give(selected, "enhanceSuccessionItemByGold:ItemSlot", "enhanceSuccessionItemByCash:ItemSlot",
			"goldLockList*2", "cashLockList*2", "warningList*1", "warningLabelList*1", "buttonChangeFilter", "EnhanceChangeAbillityInfo", "EnhanceChangeAbillityInfoNext");
		foreach (EnhanceChangeAbillityInfo info in new[] { selected.EnhanceChangeAbillityInfo, selected.EnhanceChangeAbillityInfoNext })
			Give(info, "titles*8", "nexts*8", "labelSocketCarvingResult");
		enhance.enhanceMaterialPageList = selected.materialList.GetComponent<EnhanceMaterialPageListController>();
		GiveAll(enhance.enhanceMaterialPageList);
		PageList(selected.materialList, 4, 2);
		// 슈페리어 이상의 재세공은 마오 코인 재료 목록과 그 버튼들 (목록과 함께 켜진다)
		PageList(selected.maoRevaluationMaterialList = Child<EnhancePageListController>(selected.gameObject, "maoRevaluationMaterialList"), 4, 2);
		selected.maoRevaluationMaterialList.gameObject.SetActive(false);
		selected.maoRevaluationController = Child<MaoRevaluationController>(selected.maoRevaluationMaterialList.gameObject, "maoRevaluationController");
		GiveAll(selected);
		IdentifyRows(selected);
		// 버튼: 누르면 (OnClick) 창의 OnClickEvent 가 버튼 이름으로 할 일을 고른다
		selected.GoldButton = EnhanceButton<EnhanceButtonContents>(selected, "Button_Gold");
		selected.GoldButton2 = EnhanceButton<EnhanceButtonContents>(selected, "Button_Gold2");
		selected.CashButton = EnhanceButton<EnhanceButtonContents>(selected, "Button_Cash");
		selected.CashButton2 = EnhanceButton<EnhanceDiscoutButtonContents>(selected, "Button_Cash2");
		selected.TicketButton = Button(selected.gameObject, "Button_Ticket", selected, "OnClickEvent").gameObject;
		selected.SocketCarveButton = Button(selected.gameObject, "Button_SocketCarve", selected, "OnClickEvent").gameObject;
		MaoRevaluationController mao = selected.maoRevaluationController;
		GiveAll(mao);
		mao.GoldButton = EnhanceButton<EnhanceButtonContents>(selected, "Button_MaoGold");
		mao.CashButton = EnhanceButton<EnhanceButtonContents>(selected, "Button_MaoCash");
		Button(mao.gameObject, "Button_MaoCoin", selected, "OnClickEvent");
		Button(selected.gameObject, "Button_Cancel", enhance, "OnClickButtonEvent");

		// 결과 창 (처음엔 꺼져 있다): 장비 칸, 바뀐 능력치, 성공·실패 표시와 연출 효과
		EnhanceResult(enhance.PopupEnhanceResult);
		enhance.PopupEnhanceItemfunc.gameObject.SetActive(false);
		GiveAll(enhance.PopupEnhanceItemfunc);

		PlayerInfo(root);
		Button(root, "Button_GoLobby", enhance, "OnClickButtonEvent");
		Activate(root);
	}

	// 화면 위의 플레이어 정보 (PlayerInfoController): 각성 효과 둘
	static void PlayerInfo(GameObject root)
	{
		Give(Child<PlayerInfoController>(root, "PlayerInfo"), "gameObjAwakeningEffect", "gameObjSuperAwakeningEffect");
	}

	// 메시지 상자의 답 (SendPopupOk, SendPopupNo) 은 "Root Panel" 로 간다: 화면 관리자는 그 오브젝트에 있다
	static T OnRootPanel<T>(GameObject root) where T : Component
	{
		return root.transform.Find("Root Panel").gameObject.AddComponent<T>();
	}

	// 강화·보석 결과 창 (PopupEnhanceResult): 처음엔 꺼져 있다
	static void EnhanceResult(PopupEnhanceResult result)
	{
		result.gameObject.SetActive(false);
		Give(result, "successTxt:UIWidget", "bgResultinfo:UIWidget", "lineResultinfo:UIWidget", "specialAbilityLabel*4", "EnhanceChangeAbillityInfo", "enhanceeSocketInfo");
		Give(result.EnhanceChangeAbillityInfo, "titles*8", "nexts*8", "labelSocketCarvingResult");
		Give(result.enhanceeSocketInfo, "statusList*8", "statusTitleList*8");
		GiveAll(result.enhanceeSocketInfo);
		GiveAll(result);
		foreach (Component popup in new Component[] { result.resultPetCombineSuccess, result.resultPetCombineFail, result.resultPetCombineAll })
			popup.gameObject.SetActive(false);
	}

	// 강화 창의 골드·캐시 버튼: 버튼 오브젝트가 값과 확률 글을 가진다
	static T EnhanceButton<T>(PopupEnhanceSelectedItem owner, string name) where T : EnhanceButtonContents
	{
		T contents = Button(owner.gameObject, name, owner, "OnClickEvent").gameObject.AddComponent<T>();
		GiveAll(contents);
		return contents;
	}

	// 쪽 목록 (PageListController): column 열 row 줄, 칸은 UI/ItemSlot 프리팹. 앞뒤 버튼은 쪽을 넘긴다.
	static void PageList(PageListController list, int column, int row)
	{
		list.Column = column;
		list.Row = row;
		list.Width = 110;
		list.Height = 110;
		Give(list, "buttonLeft", "buttonRight", "labelPage");
		list.buttonLeft.onClick.Add(new EventDelegate(list, "ChangePageLeft"));
		list.buttonRight.onClick.Add(new EventDelegate(list, "ChangePageRight"));
	}
}
