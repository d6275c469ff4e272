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
		// 소켓 세공 탭의 잠금 (레벨이 모자라면 켜진다, 글은 그 안): 누르면 여는 레벨을 알린다
		ClickTo(Give1(enhance, "tabs4/socketCarvingTabLock"), enhance, "OnClickSocketCarvingLock");
		Give(enhance, "tabs4/socketCarvingTabLock/socketCarvingTabLockLabel");
		GiveAll(enhance);
		// 소켓 세공 탭에서만 보이는 버튼: 누르면 보석 화면의 장비 탭으로 간다
		ClickTo(enhance.SocketButton.gameObject, enhance, "LoadSocketScene");
		foreach (UIToggle tab in enhance.tabs)
		{
			tab.group = 1;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		// 잠금 표시 (레벨이 모자라면 켜진다) 와 꺼진 채 시작하는 것들
		foreach (GameObject hidden in new[] { enhance.buttonClose, enhance.buttonEnhanceSuccessionClose, enhance.helpPopup, enhance.iconEnhanceUpEvent, enhance.helpReidentify })
			hidden.SetActive(false);
		ClickTo(enhance.helpPopup, "Button_Close", enhance.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말 (Button_Help 가 연다) 의 닫기
		Child<UILabel>(enhance.buttonClose, "Reidentify_CloseLabel");
		Child<UILabel>(enhance.buttonClose, "Revaluation_CloseLabel");
		Child<UILabel>(enhance.buttonEnhanceSuccessionClose, "EnhanceSuccession_CloseLabel");
		// 잠금 위의 버튼: 누르면 화면의 OnClickButtonEvent 가 여는 레벨을 알린다 (재감정·재세공은 Button_Close, 강화 이월은 Button_UnlockEnhanceSuccession)
		Button(enhance.buttonClose, "Button_Close", enhance, "OnClickButtonEvent");
		Button(enhance.buttonEnhanceSuccessionClose, "Button_UnlockEnhanceSuccession", enhance, "OnClickButtonEvent");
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
		// 재료 등급 거르기: 창의 거르기 버튼이 목록의 고르기 창을 연다
		ClickTo(selected.buttonChangeFilter, enhance.enhanceMaterialPageList, "ShowChangeFilterPopup");
		GradeFilter(enhance.enhanceMaterialPageList.filterOption, enhance.enhanceMaterialPageList, typeof(EnhanceMaterialPageListController.FilterType));
		PageList(selected.materialList, 4, 2);
		// 슈페리어 이상의 재세공은 마오 코인 재료 목록과 그 버튼들 (목록과 함께 켜진다)
		PageList(selected.maoRevaluationMaterialList = Child<EnhancePageListController>(selected.gameObject, "maoRevaluationMaterialList"), 4, 2);
		selected.maoRevaluationMaterialList.gameObject.SetActive(false);
		selected.maoRevaluationController = Child<MaoRevaluationController>(selected.maoRevaluationMaterialList.gameObject, "maoRevaluationController");
		// 버튼: 누르면 (OnClick) 창의 OnClickEvent 가 버튼 이름으로 할 일을 고른다. 마오 코인 목록에도 골드·캐시 버튼이 있다.
		selected.GoldButton = EnhanceButton<EnhanceButtonContents>(selected, selected.gameObject, "Button_Gold");
		selected.GoldButton2 = EnhanceButton<EnhanceButtonContents>(selected, selected.gameObject, "Button_Gold2");
		selected.CashButton = EnhanceButton<EnhanceButtonContents>(selected, selected.gameObject, "Button_Cash");
		selected.CashButton2 = EnhanceButton<EnhanceDiscoutButtonContents>(selected, selected.gameObject, "Button_Cash2");
		selected.TicketButton = Button(selected.gameObject, "Button_Ticket", selected, "OnClickEvent").gameObject;
		selected.SocketCarveButton = Button(selected.gameObject, "Button_SocketCarve", selected, "OnClickEvent").gameObject;
		MaoRevaluationController mao = selected.maoRevaluationController;
		mao.GoldButton = EnhanceButton<EnhanceButtonContents>(selected, mao.gameObject, "Button_Gold");
		mao.CashButton = EnhanceButton<EnhanceButtonContents>(selected, mao.gameObject, "Button_Cash");
		Button(mao.gameObject, "Button_MaoCoin", selected, "OnClickEvent");
		GiveAll(mao);
		GiveAll(selected);
		IdentifyRows(selected);
		// 강화 탭의 단계 표 버튼 (누르면 창의 OnShowEnhanceLevelInfo) 과 그 표 (장비는 여섯 열)
		ClickTo(selected.buttonEnhanceLevelInfo, selected, "OnShowEnhanceLevelInfo");
		EnhanceLevelTable(selected.ChangingAbillityEnhanceLevel, 6, selected);
		Button(selected.gameObject, "Button_Cancel", enhance, "OnClickButtonEvent");

		// 결과 창 (처음엔 꺼져 있다): 장비 칸, 바뀐 능력치, 성공·실패 표시와 연출 효과
		EnhanceResult(enhance.PopupEnhanceResult);
		enhance.PopupEnhanceItemfunc.gameObject.SetActive(false);
		GiveAll(enhance.PopupEnhanceItemfunc);

		PlayerInfo(root);
		Button(root, "Button_GoLobby", enhance, "OnClickButtonEvent");
		Button(root, "Button_Help", enhance, "OnClickButtonEvent");
		Activate(root);
	}

	// 화면 위의 플레이어 정보 (PlayerInfoController, 로비와 모든 화면이 같다): 이름, 레벨, 경험치, 전투력, 마스터 레벨, 각성 효과 둘,
	// 골드와 캐시 (PlayerInfoController 에 등록한다; 그 버튼은 누르면 OnClickButtonEvent: 골드 상점, 캐시 목록) 와 바로 가기 버튼 (ShowShortCutMenu).
	static void PlayerInfo(GameObject root)
	{
		PlayerInfoController info = Child<PlayerInfoController>(root, "PlayerInfo");
		Give(info, "labelPlayerId", "labelLevel", "labelExp", "labelExp2", "labelPower", "iconLocal", "gaugeExp:IncreaseprogressBar", "gaugeMaxExp:IncreaseprogressBar",
			"gameObjAwakeningEffect", "gameObjSuperAwakeningEffect", "characterMasterLevel");
		foreach (GameObject gauge in new[] { info.gaugeExp, info.gaugeMaxExp })
			GiveAll(gauge.GetComponent<IncreaseprogressBar>());
		Give(info.characterMasterLevel, "gradeIconSprite*3", "gradeBGSpriteList*2", "gradeIconSpriteSecond*3", "objectWing", "Label_Level", "Label_Title", "bgGameObject");
		PlayerInfoGold gold = Child<PlayerInfoGold>(info.gameObject, "Gold");
		Give(gold, "labelGold");
		Button(gold.gameObject, "Button_BuyGold", gold, "OnClickButtonEvent");
		PlayerInfoCash cash = Child<PlayerInfoCash>(info.gameObject, "Cash");
		Give(cash, "labelCash");
		Button(cash.gameObject, "Button_BuyCash", cash, "OnClickButtonEvent");
		ClickTo(Child<UIButton>(info.gameObject, "Button_ShortCut").gameObject, info, "ShowShortCutMenu");
	}

	// 메시지 상자의 답 (SendPopupOk, SendPopupNo) 은 "Root Panel" 로 간다: 화면 관리자는 그 오브젝트에 있다
	static T OnRootPanel<T>(GameObject root) where T : Component
	{
		return root.transform.Find("Root Panel").gameObject.AddComponent<T>();
	}

	// 로비의 보석 버튼이 여는 화면 (씬 Socket, UISocketManager): 탭 셋 (보석, 장비, 강화), 보석 칸들, 새긴 장비 목록, 보석 목록,
	// 고른 보석의 정보와 버튼들, 보석 강화·공예 창, 결과 창.
	static void BuildSocket()
	{
		GameObject root = Root("UISocketManager");
		UISocketManager socket = OnRootPanel<UISocketManager>(root);
		Give(socket, "tabs*3:TabButtonController", "helpPopup:PopupWindow", "EquipmentList", "EquipmentList/CarvedEquipments/CarvedEquipmentSlotList:UITable");
		RequestSellPopup(socket, "PopupRequestSell");   // 보석의 판매 버튼이 여는 판매 확인 창
		socket.CarvedEquipmentSlotList.transform.parent.gameObject.AddComponent<UIScrollView>();
		GiveAll(socket);
		foreach (UIToggle tab in socket.tabs)
		{
			tab.group = 1;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		foreach (GameObject hidden in new[] { socket.SelectionScreen, socket.DescriptionAboutOpal, socket.helpPopup, socket.GemcraftingHelpPopup, socket.iconEnhanceUpEvent, socket.BlindPanel })
			hidden.SetActive(false);
		ClickTo(socket.helpPopup, "Button_Close", socket.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말 (Button_Help 가 연다) 의 닫기
		// 보석 칸: UI/SocketSlot 프리팹 여섯 (SocketInvenData 의 줄마다), 3 열 2 줄
		SocketSlotController slots = socket.SocketSlotList;
		slots.ColumnCount = 3;
		slots.RowCount = 2;
		slots.Width = 110;
		slots.Height = 110;
		// 새긴 장비 목록: 5 열 (칸 수를 5 로 맞춰 채운다), 칸마다 감싸는 오브젝트 안의 UI/ItemSlot
		CarvedEquipmentSlotController carved = socket.CarvedEquipmentSlotList;
		carved.ColumnCount = 5;
		carved.Width = 110;
		carved.Height = 110;
		carved.EquipmentSlot = Child<Transform>(carved.gameObject, "EquipmentSlot").gameObject;
		carved.EquipmentSlot.SetActive(false);
		// 보석 목록: 4 열 3 줄, 쪽을 넘기면 화면 (IChangePage) 이 다음 쪽을 청한다
		PageList(socket.itemSlotList, 4, 3);
		socket.itemSlotList.IChangePageContainer = socket.gameObject;
		// 보석 등급 거르기: 목록의 거르기 버튼 (글은 그 안) 이 고르기 창을 연다
		Give(socket.itemSlotList, "Button_ChangeFilter/labelChangeFilter");
		GiveAll(socket.itemSlotList);
		ClickTo(socket.itemSlotList.transform.Find("Button_ChangeFilter").gameObject, socket.itemSlotList, "ShowChangeFilterPopup");
		GradeFilter(socket.itemSlotList.filterOption, socket.itemSlotList, typeof(SocketPageListController.FilterType));
		// 고른 보석 (또는 장비) 의 정보와 버튼들: 누르면 (OnClick) 화면의 OnClickEvent 가 버튼 이름으로 할 일을 고른다
		SocketSelectItemInfo info = socket.selectItemInfo;
		foreach (string button in new[] { "Button_Equip", "Button_UnEquip", "Button_Sell", "Button_Enhance", "Button_Gemcrafting", "Button_Gemcrafting_Disable" })
			typeof(SocketSelectItemInfo).GetField(button).SetValue(info, Button(info.gameObject, button, socket, "OnClickEvent").gameObject);
		GiveAll(info);
		Button(socket.SelectionScreen, "Button_Cancel", socket, "OnClickEvent");
		// 보석을 박을 장비를 고르는 동안의 가림막: 누르면 고르기를 그만둔다
		ClickTo(Child<Transform>(socket.SelectionScreen, "SocketCarveCancel").gameObject, socket, "OnSocketCarveCancel");

		// 보석 강화 창 (처음엔 꺼져 있다): 대상, 재료, 결과, 라피스 칸 (칸마다 아이템 칸과 이름 글), 확률 글, 골드·캐시 버튼
		PopupSocketEnhance enhance = socket.popupSocketEnhance;
		enhance.gameObject.SetActive(false);
		enhance.buttonGold = Button(enhance.gameObject, "Button_EnhanceGold", enhance, "OnClickEvent").gameObject;
		enhance.buttonCash = Button(enhance.gameObject, "Button_EnhanceCash", enhance, "OnClickEvent").gameObject;
		enhance.lockEnhanceAll = Button(enhance.gameObject, "Lock_EnhanceAll", enhance, "OnClickEvent").gameObject;
		Button(enhance.gameObject, "Button_Close", enhance, "OnClickButtonEvent");   // 닫기: PopupWindow 가 창의 OnPressedButtonClosed 를 부른다
		GiveAll(enhance);
		foreach (GameObject box in new[] { enhance.TargetSlot, enhance.ResultSlot, enhance.LapisSlot, enhance.MaterialSlot })
			SlotBox(box, "Label_ItemName", "Label_LapisCount");
		Child<UILabel>(enhance.MaterialSlot, "Label_NotEnoughEnhMaterial");
		foreach (GameObject rate in new[] { enhance.RateGold, enhance.RateCash, enhance.goEnhanceAllLeft, enhance.goEnhanceAllRight })
			Child<UILabel>(rate, "Label");

		// 보석 공예 창 (처음엔 꺼져 있다): 대상, 재료, 결과, 정수 칸, 확률 글, 도움말 표 (보석 일곱 × 단계 여섯), 공예 버튼.
		// 공예 버튼은 창의 검사를 지나 요청하고 (OnClickEvent), 화면의 결과 창을 연다 (ShowPopupGemcraftingResult).
		PopupSocketGemcrafting crafting = socket.popupSocketGemcrafting;
		crafting.gameObject.SetActive(false);
		UIButton craft = Button(crafting.gameObject, "Button_Gemcrafting", crafting, "OnClickEvent");
		craft.onClick.Add(new EventDelegate(socket, "ShowPopupGemcraftingResult"));
		crafting.buttonGold = craft.gameObject;
		Button(crafting.gameObject, "Button_Close", crafting, "OnClickButtonEvent");   // 닫기: PopupWindow 가 창의 OnPressedButtonClosed 를 부른다
		Give(crafting, "selectedSocket*7", "iconEssence:UISprite", "LabelRow1*6", "LabelRow2*6", "LabelRow3*6", "LabelRow4*6", "LabelRow5*6", "LabelRow6*6", "LabelRow7*6");
		GiveAll(crafting);
		foreach (GameObject box in new[] { crafting.TargetSlot, crafting.ResultSlot, crafting.essenceSlot, crafting.MaterialSlot })
			SlotBox(box, "Label_ItemName");
		Child<UILabel>(crafting.MaterialSlot, "Label_NotEnoughEnhMaterial");
		Child<UILabel>(crafting.RateGold, "Label");
		// 공예 도움말: 공예 창의 도움말 버튼이 열고, 도움말 창 (이름 PopupGemcraftingInfo) 을 누르면 닫힌다 (둘 다 화면의 OnClickButtonEvent)
		Button(crafting.gameObject, "Button_Gemcrafting_Help", socket, "OnClickButtonEvent");
		socket.GemcraftingHelpPopup.name = "PopupGemcraftingInfo";
		AddMessage(socket.GemcraftingHelpPopup, socket, "OnClickButtonEvent");
		// 정수 정보 (처음엔 꺼져 있다): 정수 정보 버튼이 그 정수의 설명과 함께 띄우고 (OnShowEssenceInfo), 누르면 닫힌다 (OnCloseEssenceInfo)
		crafting.essenceInfo.SetActive(false);
		crafting.essenceDesc.transform.parent = crafting.essenceInfo.transform;
		ClickTo(Child<Transform>(crafting.gameObject, "Button_EssenceInfo").gameObject, crafting, "OnShowEssenceInfo");
		ClickTo(crafting.essenceInfo, crafting, "OnCloseEssenceInfo");

		EnhanceResult(socket.PopupEnhanceResult);
		PlayerInfo(root);
		Button(root, "Button_GoLobby", socket, "OnClickButtonEvent");
		Button(root, "Button_Help", socket, "OnClickButtonEvent");
		Activate(root);
	}

	// 로비의 조합 버튼이 여는 화면 (씬 Combine, UICombineManager): 탭 셋 (승급, 부위 변경, 익스 슈페리어), 등급 (또는 익스 메뉴) 버튼 다섯,
	// 장비 목록, 재료를 고르는 창, 결과 창, 여럿을 한꺼번에 조합한 결과 상자, 최고 레벨 조합 창.
	static void BuildCombine()
	{
		GameObject root = Root("UICombineManager");
		UICombineManager combine = OnRootPanel<UICombineManager>(root);
		Give(combine, "tabs*3:TabButtonController", "helpPopup:PopupWindow", "panelButtons");
		// 등급 버튼: 이름이 Button_0..4 (누르면 화면의 OnClickButtonEvent), 안에 글 LabelButton_i 와 새 표시 IconNew_i
		for (int i = 0; i < 5; i++)
		{
			UIButton button = Button(combine.panelButtons.gameObject, "Button_" + i, combine, "OnClickButtonEvent");
			Child<UILabel>(button.gameObject, "LabelButton_" + i);
			Child<UISprite>(button.gameObject, "IconNew_" + i);
			combine.buttons.Add(button);
		}
		GiveAll(combine);
		foreach (UIToggle tab in combine.tabs)
		{
			tab.group = 1;
			GiveAll(tab.GetComponent<TabButtonController>());
		}
		combine.tabs[0].startsActive = true;
		Child<UILabel>(combine.lockUpgradeLegendary, "Label_Lock_UPGRADE_Legendary");
		// 레벨이 모자라 잠긴 전설 승급 버튼 위의 버튼: 누르면 화면의 OnClickButtonEvent 가 알린다
		Button(combine.lockUpgradeLegendary, "Button_NotEnoughLevel", combine, "OnClickButtonEvent");
		Child<UILabel>(combine.buttonExsuperiorLock, "Label");
		combine.helpPopup.SetActive(false);
		ClickTo(combine.helpPopup, "Button_Close", combine.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말 (Button_Help 가 연다) 의 닫기
		PageList(combine.itemList, 4, 4);
		// 슈페리어 부위 변경에서 부위를 고르는 창 (처음엔 꺼져 있다): 무작위, 최고 레벨, 부위마다 버튼 (이름이 할 일)
		GameObject parts = combine.PopupCombineSelectSuperiorPart;
		parts.SetActive(false);
		foreach (string part in new[] { "RANDOM", "MAX_LEVEL", "WEAPON", "HEAD", "UPPER", "LOWER", "HAND", "FOOT", "NECK", "EAR", "FINGER" })
		{
			GameObject button = Child<SelectSuperiorPartButtonController>(parts, part).gameObject;
			Child<UILabel>(button, "Label");
			if (part == "RANDOM") Child<UISprite>(button, "IconNew_RandomSuperior");
		}

		// 재료를 고르는 창 (처음엔 꺼져 있다): 후보 목록, 칸 묶음 (이름 끝이 칸 수, 칸은 CombineItemSlot_i), 버튼들 (이름이 할 일, 안에 값 글)
		PopupCombineSelectGrade select = combine.PopupCombineSelectGrade;
		select.gameObject.SetActive(false);
		select.combineItemList = Child<EnhancePageListController>(select.gameObject, "CombineItemList");
		PageList(select.combineItemList, 4, 2);
		select.slotBoxGroupList = new List<GameObject>();
		foreach (int count in new[] { 2, 3, 4, 6, 8, 12 })
			select.slotBoxGroupList.Add(CombineSlots(select.gameObject, "SlotGroup_" + count, "CombineItemSlot_", count));
		typeof(PopupCombineSelectGrade).GetField("exPromoteGroupList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(select, new List<GameObject> { CombineSlots(select.gameObject, "ExPromote_Group_3", "CombineItemSlot_", 3), CombineSlots(select.gameObject, "ExPromote_Group_4", "CombineItemSlot_", 4),
				CombineSlots(select.gameObject, "ExPromote_Group_5", "CombineItemSlot_", 5) });
		select.buttonFillSlot = CombineButton(select, "Button_FillSlot");
		select.buttonGold = CombineButton(select, "Button_CombineGold");
		select.buttonGoldCash = CombineButton(select, "Button_CombineCash");
		select.buttonGoldLapis = CombineButton(select, "Button_CombineLapis");
		select.buttonCombineAll = CombineButton(select, "Button_CombineAll");
		Give(select, "LapisCount/labelLapisCount");
		Button(select.labelLapisCount.transform.parent.gameObject, "Button_LapisInfo", select, "OnClickEvent");   // 라피스 안내 (helpLapis) 를 연다
		select.exPromoteInfoPage = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			select.exPromoteInfoPage[i] = Child<Transform>(select.gameObject, "exPromoteInfoPage" + i).gameObject;
			for (int l = 0; l < 5; l++)
				Child<UILabel>(select.exPromoteInfoPage[i], "l" + l);
		}
		GiveAll(select);
		Child<UILabel>(select.panelNotEnoughTagetList.gameObject, "Label_NotEnoughTargetList");
		select.helpLapis.SetActive(false);
		ClickTo(select.helpLapis, select, "OnHideLapisInfo");   // 라피스 안내는 누르면 닫힌다
		Child<UILabel>(select.iconAbsorbResultValue, "Label_Status");
		Child<UILabel>(select.iconAbsorbResultValue, "Label_StatusValue");

		// 결과 창 (처음엔 꺼져 있다): 재료 칸 묶음 (이름 끝이 재료 수, 칸은 ResultSlot_i) 과 빛, 결과 칸과 툴팁, 마오 코인 재조합
		PopupCombineResult result = combine.PopupCombineResult;
		result.gameObject.SetActive(false);
		Give(result, "itemSlotGroup");
		for (int count = 2; count <= 12; count++)
		{
			result.resultSlotList.Add(CombineSlots(result.itemSlotGroup, "Result_" + count, "ResultSlot_", count));
			result.lightSlotList.Add(Child<UIWidget>(result.itemSlotGroup, "Light_" + count).gameObject);
		}
		Give(result, "EquipItemTooltip", "ExSuperiorEffectTooltip");
		Give(result.EquipItemTooltip, "statusList*8", "statusTitleList*8", "identifyStatusList*8");
		GiveAll(result.EquipItemTooltip);
		for (int i = 0; i < 4; i++)
		{
			Child<UILabel>(result.ExSuperiorEffectTooltip.gameObject, "Label_Status_" + i);
			Child<UILabel>(result.ExSuperiorEffectTooltip.gameObject, "Label_Value_" + i);
		}
		GiveAll(result);
		GiveAll(result.AbsorbSocketTooltip);
		Button(result.maoCoinGroup, "Button_ReCombine", result, "OnClickRecombine");
		// 결과 창을 누르면 (SkipEffect1) 연출을 건너뛰어 결과를 보이고, 보인 뒤 (1 초) 에 누르면 닫는다 (OnHide)
		ClickTo(result.gameObject, result, "SkipEffect1");

		// 여럿을 한꺼번에 조합한 결과 상자 (처음엔 꺼져 있다): 상자, 빛 효과들, 나온 아이템 열 자리
		GambleRandomBoxAniController box = combine.PopupCombineAllResult;
		box.gameObject.SetActive(false);
		ClickTo(box.gameObject, "Button_Close", box, "OnHide");   // 결과 상자의 닫기 버튼
		Give(box, "anibox:UISprite", "iconBoxLight:UIWidget", "iconBackLight:UIWidget", "item:UIWidget:GambleGetItemContents", "getItems*10:UIWidget:GambleGetItemContents");
		GiveAll(box);
		foreach (GameObject light in new[] { box.effectLight1, box.effectLight2, box.effectLight3 })
			Child<UI3DEffectController>(light, "Effect");
		foreach (GameObject got in new List<GameObject>(box.getItems) { box.item })
		{
			GambleGetItemContents contents = got.GetComponent<GambleGetItemContents>();
			Give(contents, "itemLight:UIWidget");
			GiveAll(contents);
		}

		// 최고 레벨 조합 창 (처음엔 꺼져 있다): 버튼 이름이 할 일
		PopupCombineMaxLevel maxLevel = combine.PopupCombineMaxLevel;
		maxLevel.gameObject.SetActive(false);
		foreach (string button in new[] { "Button_SuccessionGold", "Button_SuccessionCash", "Button_Combine" })
			Button(maxLevel.gameObject, button, maxLevel, "OnClickButtonEvent");
		ClickTo(maxLevel.gameObject, "Button_Close", maxLevel, "Hide");   // 닫기 버튼
		GiveAll(maxLevel);

		PlayerInfo(root);
		Button(root, "Button_GoLobby", combine, "OnClickButtonEvent");
		Button(root, "Button_Help", combine, "OnClickButtonEvent");
		Activate(root);
	}

	// 조합 창의 칸 묶음: 이름 prefix + i 인 CombineItemSlot count 개
	static GameObject CombineSlots(GameObject parent, string name, string prefix, int count)
	{
		GameObject group = Child<Transform>(parent, name).gameObject;
		for (int i = 0; i < count; i++)
		{
			CombineItemSlot slot = Child<CombineItemSlot>(group, prefix + i);
			ItemSlotParts(slot);
		}
		group.SetActive(false);
		return group;
	}

	// 조합 창의 버튼: 누르면 (OnClick) 창의 OnClickEvent, 안에 골드·라피스·캐시 글
	static GameObject CombineButton(PopupCombineSelectGrade owner, string name)
	{
		GameObject button = Button(owner.gameObject, name, owner, "OnClickEvent").gameObject;
		foreach (string label in new[] { "Label_Gold", "Label_Lapis", "Label_Cash" })
			Child<UILabel>(button, label);
		return button;
	}

	// 창 안의 아이템 자리: 아이템 칸과 그 이름 글들
	static void SlotBox(GameObject box, params string[] labels)
	{
		ItemSlotParts(Child<ItemSlot>(box, "ItemSlot"));
		foreach (string label in labels)
			Child<UILabel>(box, label);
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
		// 결과 창을 누르면 연출을 건너뛰어 결과를 보이고 (SkipEffect1), 결과가 보인 지 1 초 뒤에 누르면 닫는다 (SkipEffect2)
		ClickTo(result.gameObject, result, "SkipEffect1");
		result.GetComponent<UIButton>().onClick.Add(new EventDelegate(result, "SkipEffect2"));
		foreach (Component popup in new Component[] { result.resultPetCombineSuccess, result.resultPetCombineFail, result.resultPetCombineAll })
			popup.gameObject.SetActive(false);
	}

	// 강화 창의 골드·캐시 버튼: 버튼 오브젝트가 값과 확률 글을 가진다
	static T EnhanceButton<T>(PopupEnhanceSelectedItem owner, GameObject parent, string name) where T : EnhanceButtonContents
	{
		T contents = Button(parent, name, owner, "OnClickEvent").gameObject.AddComponent<T>();
		GiveAll(contents);
		return contents;
	}

	// 등급 거르기 고르기 창 (처음엔 꺼져 있다): 거르기마다 버튼 (이름이 FilterType, 누르면 목록의 ChangeFilter) 과 닫기 버튼
	static void GradeFilter(GameObject option, MonoBehaviour list, Type filters)
	{
		option.SetActive(false);
		foreach (string name in Enum.GetNames(filters))
			Button(option, name, list, "ChangeFilter");
		ClickTo(Child<Transform>(option, "Button_CloseFilter").gameObject, list, "CloseFilterOption");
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

	// 장비 작업 화면들이 읽는 프리팹의 부품. 보석 칸 (UI/SocketSlot): 잠금과 여는 조건의 글, 보석을 보이는 아이템 칸; 잠긴 칸을 누르면 (OnClick) 열기를 묻는다.
	static void ItemScreenPrefabParts(string path, GameObject go)
	{
		if (path == "UI/SocketSlot")
		{
			SocketSlot slot = go.AddComponent<SocketSlot>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "OnButtonClick"));
			GiveAll(slot);
		}
	}
}
