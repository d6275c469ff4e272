using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 펫 화면의 관리 밖 페이지 (소환, 조합, 익스 슈페리어, 도감) 와 관리 페이지의 교육·강화·부활·스킬 부품, 유물 제작 화면,
/// 강화 화면의 재감정·재세공 범위 표.
/// </summary>
public static partial class Scenes
{
	// BuildPet 이 부른다: pages 는 TabMenuType 순서의 페이지, list 는 화면의 펫 목록.
	static void PetPages(UIPetManager pet, GameObject[] pages, PetListController list)
	{
		// 화면 위의 플레이어 정보 (전투력), 강화·부활·조합 결과 창과 그 조합 성공·실패·모두 조합 결과의 부품
		PlayerInfo(pet.gameObject);
		PopupEnhanceResult result = pet.popupPetEnhanceResult;
		EnhanceResult(result);
		foreach (Component part in new Component[] { result.resultPetCombineSuccess, result.resultPetCombineFail, result.resultPetCombineAll })
			GiveAll(part);
		Give(result.resultPetCombineSuccess, "statusList*6", "statusValueList*6", "specialAbilityLabel*3");
		// 펫 목록의 줄 잠금마다 여는 버튼 (이름 뒤의 수가 줄 번호, 누르면 목록의 OnClickSlotGroupLock: 값은 잠금의 글)
		for (int row = 0; row < list.locks.Count; row++)
			Button(list.locks[row], "ButtonLock_" + row, list, "OnClickSlotGroupLock");

		// 소환: 상자마다 소환 버튼 (이름은 ButtonType, 누르면 페이지의 OnClickButtonEvent), 결과 창 둘 (한 번 더 버튼) 과 잠긴 버튼 툴팁
		PetSummonsController summons = pages[0].GetComponent<PetSummonsController>();
		Give(summons, "popupPetSummonsResult", "popupShowRareGradeOverPetAni", "popupSummonTooltipPanel", "deactivatedTooltip", "deactivatedTooltipLabel");
		string[] boxes = { "PetSummonBox_Low", "PetSummonBox_Middle", "PetSummonBox_Rare", "PetSummonBox_Legendary", "PetSummonBox_Superior",
			"PetSummonBox_Superior_Attack", "PetSummonBox_Superior_Ability", "PetSummonBox_Superior_Defense" };
		for (int i = 0; i < boxes.Length; i++)
		{
			SummonsButton button = Button(summons.gameObject, ((PetSummonsController.ButtonType)i).ToString(), summons, "OnClickButtonEvent").gameObject.AddComponent<SummonsButton>();
			button.parent = summons;
			button.Id = boxes[i];
			GiveAll(button);
			summons.buttonList.Add(button.gameObject);
		}
		// 소환한 펫 모델이 붙는 자리 (이름으로 찾는다)
		pet.summonsPetModel = Child<Transform>(summons.gameObject, "SummonsPet").gameObject;
		summons.popupSummonTooltipPanel.SetActive(false);
		summons.deactivatedTooltip.SetActive(false);
		ClickTo(summons.popupSummonTooltipPanel, summons, "OnCloseTooltip");   // 툴팁과 함께 켜지는 바탕: 누르면 툴팁을 닫는다
		foreach (PopupPetSummonsResult summoned in new[] { summons.popupPetSummonsResult, summons.popupShowRareGradeOverPetAni })
		{
			summoned.gameObject.SetActive(false);
			summoned.oneMoreButton = Button(summoned.gameObject, PetSummonsController.ButtonType.Button_OneMore.ToString(), summons, "OnClickButtonEvent").gameObject;
			Child<UILabel>(summoned.oneMoreButton, "Label");
			GiveAll(summoned);
			summoned.egg.AddComponent<UISprite>();
			summoned.successTxt.AddComponent<UILabel>();
			Give(summoned.EnhanceChangeAbillityInfo, "titles*8", "nexts*8", "labelSocketCarvingResult");
			summoned.specialAbilityLabel = new List<UILabel>();
			for (int i = 0; i < 3; i++)
				summoned.specialAbilityLabel.Add(Child<UILabel>(summoned.resultInfo, "Label_SpecialAbility" + i));
			for (int i = 0; i < 10; i++)
				summoned.getItems.Add(GetItemParts(Child<GambleGetItemContents>(summoned.ManyNest, "GetItem" + i)));
		}

		// 조합: 펫 목록은 화면의 것, 대상과 재료를 고르는 창 (처음엔 꺼져 있다) 에 조합·모두 조합 버튼
		PetCombineController combine = pages[2].GetComponent<PetCombineController>();
		combine.petListController = list;
		Give(combine, "labelItemCount", "combineView");
		combine.selectMaterialController = SelectMaterial(combine.gameObject, pages[1].GetComponent<PetManagementController>());
		combine.normalEnhanceController = combine.selectMaterialController.normalEnhanceController;
		combine.selectMaterialController.gameObject.SetActive(false);
		Button(combine.selectMaterialController.combine, "Button_Combine", combine, "Combine");
		Button(combine.selectMaterialController.combineAll, "Button_CombineAll", combine, "CombineAll");
		// 조합과 강화의 대상·재료 고르기 창의 취소: 누르면 화면의 OnCancel (지금 페이지가 고르기를 물린다)
		foreach (UIPetCombineSelectMaterialController select in new[] { combine.selectMaterialController, pages[1].GetComponent<PetManagementController>().selectMaterialController })
			ClickTo(select.gameObject, "Button_Cancel", pet, "OnCancel");

		// 도감: 펫 목록은 화면의 것, 고른 펫의 정보, 세트 목록 창 (처음엔 꺼져 있다: 세트마다 PetSetContents 한 줄, 펫 칸 넷과 그 그늘)
		PetBookController book = pages[4].GetComponent<PetBookController>();
		book.petListController = list;
		Give(book, "petInfoView", "popupPetSet");
		GiveAll(book.petInfoView);
		book.popupPetSet.SetActive(false);
		PetSetListController sets = book.popupPetSet.AddComponent<PetSetListController>();
		Give(sets, "grid");
		PetSetContents setRow = Give1(sets, "@petSetPrefab:PetSetContents").GetComponent<PetSetContents>();
		Give(setRow, "petList*4", "shadowList*4");
		GiveAll(setRow);
		GameObject help = Give1(sets, "help");
		help.SetActive(false);
		// 세트 목록을 여는 버튼 (도감 페이지), 목록의 도움말 버튼과 닫기, 도움말은 누르면 닫힌다
		ClickTo(book.gameObject, "Button_PetSet", book, "ShowPetSetPopup");
		ClickTo(book.popupPetSet, "Button_Help", sets, "ShowHelp");
		ClickHides(Child<Transform>(book.popupPetSet, "Button_Close").gameObject, book.popupPetSet);
		ClickHides(help, help);

		// 익스 슈페리어: 펫 목록은 화면의 것, 익스 슈페리어 펫 칸과 그 이름 글 아홉 (슈페리어 펫 아홉마다 하나, 칸을 누르면 목록으로 간다),
		// 제작 팝업 (닫기는 그 Hide) 과 결과 창 (처음엔 꺼져 있다)
		ExSuperiorPetController exSuperior = pages[3].GetComponent<ExSuperiorPetController>();
		exSuperior.petListController = list;
		Give(exSuperior, "petList*9", "petNameList*9");
		// 제작 팝업은 페이지 밖 (화면 아래: 열면 페이지가 꺼진다). 화면의 펫 목록에서 고르고, 제작 버튼 (고르기 전엔 꺼져 있다) 은 그 Manufacture
		ExSuperiorPetManufacture manufacture = Child<ExSuperiorPetManufacture>(pages[3].transform.parent.gameObject, "ExSuperiorPetManufacture");
		exSuperior.manufactureController = pet.pupupExSuperiorPetManufacture = manufacture;
		manufacture.parentPage = exSuperior;
		manufacture.petListController = list;
		manufacture.manufactureButton = ClickTo(manufacture.gameObject, "Button_Manufacture", manufacture, "Manufacture");
		manufacture.manufactureButton.gameObject.AddComponent<BoxCollider>();
		GiveAll(manufacture);
		GiveAll(exSuperior);
		manufacture.gameObject.SetActive(false);
		manufacture.petTablePopup.SetActive(false);
		ClickTo(manufacture.gameObject, "Button_Close", manufacture, "Hide");
		exSuperior.summonsResult.gameObject.SetActive(false);
	}

	// BuildPet 이 관리 페이지의 나머지를 채우기 전에 부른다: 버튼 (이름은 ButtonType, 누르면 페이지의 OnClickButtonEvent),
	// 강화의 대상·재료 고르기 창과 그 골드·캐시·초월 강화 버튼, 교육 창 (교육, 닫기 버튼은 창의 OnClickEvent), 장비 교육 고르기 창, 스킬 창, 부활 창
	static void PetManagementParts(PetManagementController management)
	{
		foreach (PetManagementController.ButtonType type in Enum.GetValues(typeof(PetManagementController.ButtonType)))
		{
			UIButton button = Button(management.gameObject, type.ToString(), management, "OnClickButtonEvent");
			if (type == PetManagementController.ButtonType.Button_Revive) management.buttonRevive = button;
			if (type == PetManagementController.ButtonType.Button_TrainingByEquipment) management.buttonTrainingByEquipment = button;
			if (type == PetManagementController.ButtonType.Button_TrainingByGold) management.buttonTrainingByGold = button;
			if (type == PetManagementController.ButtonType.Button_PetEnhance) management.buttonEnhance = button;
			if (type == PetManagementController.ButtonType.Button_Cancel) management.cancel = button.gameObject;
		}
		// 강화 버튼 묶음: 일반 (골드·캐시) 과 초월 (누르면 페이지의 EnhanceUltra). 창이 강화 단계에 따라 한 묶음만 켠다.
		management.selectMaterialController = SelectMaterial(management.gameObject, management);
		UIPetCombineSelectMaterialController select = management.selectMaterialController;
		Button(select.buttonNormalEnhance, "Button_EnhanceByGold", management, "EnhanceByGold");
		Button(select.buttonNormalEnhance, "Button_EnhanceByCash", management, "EnhanceByCash");
		ClickTo(select.buttonUltraEnhance, "Button_EnhanceUltra", management, "EnhanceUltra");
		PopupPetmanagement training = Child<PopupPetmanagement>(management.gameObject, "PopupPetmanagement");
		management.popupPetmanagement = training;
		GiveAll(training);
		training.buttonTraining = Button(training.gameObject, "Button_Training", training, "OnClickEvent");
		Button(training.gameObject, "Button_Cancel", training, "OnClickEvent");
		// 장비 교육을 고르는 창 (관리 페이지 아래: 고른 것을 부모에 알린다): 글과 버튼 셋 (이름은 ButtonType, 누르면 창의 OnClickEvent)
		PopupPetSelectTrainingByEquipment byEquipment = Child<PopupPetSelectTrainingByEquipment>(management.gameObject, "PopupPetSelectTrainingByEquipment");
		management.popupPetSelectTrainingByEquipment = byEquipment;
		GiveAll(byEquipment);
		foreach (PopupPetSelectTrainingByEquipment.ButtonType type in Enum.GetValues(typeof(PopupPetSelectTrainingByEquipment.ButtonType)))
			Button(byEquipment.gameObject, type.ToString(), byEquipment, "OnClickEvent");
		// 펫 스킬 버튼과 창 (처음엔 꺼져 있다): 고른 펫의 스킬 글, 닫기
		ClickTo(management.gameObject, "Button_PetSkill", management, "ShowPetSkill");
		Give(management, "petSkillPanel", "petSkillPanel/labelPetSkill");
		ClickTo(management.petSkillPanel, "Button_Close", management, "HidePetSkill");
		PetReborn(management);
	}

	// 부활 창 (슈페리어 이상): 능력치 이름 여섯 줄과 그 토글 (이름 "번호.능력치", 누르면 창의 ClickStatus), 설명과 캐시·마오 코인 글,
	// 캐시 부활·마오 코인 부활·닫기 버튼, 마오 코인 도움말 (처음엔 꺼져 있다, 여는·닫는 버튼)
	static void PetReborn(PetManagementController management)
	{
		PetMaoRebornController reborn = Child<PetMaoRebornController>(management.gameObject, "PopupMaoReborn");
		management.popupMaoReborn = reborn;
		Give(reborn, "statusNameList*6");
		reborn.statusToggleList = new List<UIToggle>();
		for (int i = 0; i < reborn.statusNameList.Count; i++)
		{
			UIToggle toggle = Button(reborn.gameObject, i + ".Status", reborn, "ClickStatus").gameObject.AddComponent<UIToggle>();
			toggle.group = 3;
			reborn.statusNameList[i].transform.parent = toggle.transform;
			reborn.statusToggleList.Add(toggle);
		}
		GiveAll(reborn);
		reborn.maoCoinHelp.SetActive(false);
		ClickTo(reborn.gameObject, "Button_Reborn", reborn, "ClickReborn");
		ClickTo(reborn.gameObject, "Button_MaoReborn", reborn, "ClickMaoReborn");
		ClickTo(reborn.gameObject, "Button_Close", reborn, "Hide");
		ClickTo(reborn.gameObject, "Button_MaoHelp", reborn, "ClickMaoHelp");
		ClickTo(reborn.maoCoinHelp, "Button_Close", reborn, "HideMaoHelp");
	}

	// 조합과 강화가 같이 쓰는 대상·재료 고르기 창: 조합의 결과 목록, 강화의 네 가지 강화 부품 (관리 페이지가 쓰는 것), 버튼 묶음
	static UIPetCombineSelectMaterialController SelectMaterial(GameObject parent, PetManagementController management)
	{
		UIPetCombineSelectMaterialController select = Child<UIPetCombineSelectMaterialController>(parent, "SelectMaterial");
		select.petManagementController = management;
		Give(select, "enhance", "enhance/buttonNormalEnhance", "enhance/buttonUltraEnhance");
		GiveAll(select);
		PetList(select.resultListController, 1);
		foreach (NormalEnhanceController enhance in new[] { select.normalEnhanceController, select.superior15EnhanceController, select.exSuperior15EnhanceController, select.exSuperior20EnhanceController })
		{
			enhance.parent = management;
			GiveAll(enhance);
		}
		foreach (EnhanceChangeAbillityInfo info in new[] { select.enhanceChangeAbillityInfo, select.enhanceChangeAbillityInfoNext })
			Give(info, "titles*8", "nexts*8", "labelSocketCarvingResult");
		// 강화 단계 표 (펫은 열 열, 배경이 단계 수만큼 늘어난다). 강화 묶음의 단계 표 버튼과 라피스 안내 버튼 (누르면 창의 OnShowEnhanceLevelInfo, OnShowLapisInfo), 안내의 닫기
		Child<UISprite>(select.ChangingAbillityEnhanceLevel, "Bg_EnhanceLevel");
		EnhanceLevelTable(select.ChangingAbillityEnhanceLevel, 10, select);
		ClickTo(select.enhance, "Button_EnhanceLevelInfo", select, "OnShowEnhanceLevelInfo");
		ClickTo(select.enhance, "Button_LapisInfo", select, "OnShowLapisInfo");
		ClickTo(select.lapisInfo, "Button_Close", select, "OnCloseLapisInfo");
		select.lapisInfo.SetActive(false);
		return select;
	}

	// 강화 단계 표 (처음엔 꺼져 있다): 능력치 셋의 이름 글, 단계 열마다 단계 글과 능력치 값 글 셋 (표는 이름으로 찾는다), 닫기 (누르면 target 의 OnHideEnhanceLevelInfo)
	static void EnhanceLevelTable(GameObject table, int steps, MonoBehaviour target)
	{
		for (int step = 0; step < steps; step++)
		{
			Child<UILabel>(table, "Label_EnhanceLevelStep_" + step);
			for (int row = 0; row < 3; row++)
				Child<UILabel>(table, "Label_EnhanceLevel_" + step + "_" + row);
		}
		for (int row = 0; row < 3; row++)
			Child<UILabel>(table, "Label_EnhanceLevelStatus_" + row);
		ClickTo(table, "Button_Close", target, "OnHideEnhanceLevelInfo");
		table.SetActive(false);
	}

	// 로비의 유물 제작 버튼이 여는 화면 (씬 Manufacture, UIManufactureManager)
	static void BuildManufacture()
	{
		GameObject root = Root("UIManufactureManager");
		UIManufactureManager manufacture = OnRootPanel<UIManufactureManager>(root);
		Give(manufacture, "helpPopup", "PopupManufactureBox", "PopupManufactureGetItem", "PopupManufactureBoxOpenMotion", "gambleBoxUpGrade", "labelNpcMsg");
		manufacture.helpPopup.AddComponent<PopupWindow>();
		manufacture.helpPopup.SetActive(false);
		GiveAll(manufacture.gambleBoxUpGrade);
		// 부위 묶음 (무기, 방어구, 장신구) 마다 재료 수와 등급 칸 넷: 칸을 누르면 화면의 OnClickGrade
		foreach (ManufactureRequiredItemInfo.Parts parts in Enum.GetValues(typeof(ManufactureRequiredItemInfo.Parts)))
		{
			ManufactureRequiredItemInfo info = Child<ManufactureRequiredItemInfo>(root, "RequiredItemInfo_" + parts);
			info.parts = parts;
			Give(info, "scrollPanel", "partIcon", "partLabel", "materialLabel", "normalMaterialCountLabel", "heroMaterialCountLabel");
			foreach (GambleBoxController.QualityType grade in new[] { GambleBoxController.QualityType.Low, GambleBoxController.QualityType.High, GambleBoxController.QualityType.Special, GambleBoxController.QualityType.Hero })
			{
				GameObject tile = Button(info.gameObject, "Grade_" + parts + "_" + grade, manufacture, "OnClickGrade").gameObject;
				tile.AddComponent<ManufactureGrade>().Grade = grade;
				foreach (string sprite in new[] { "icon_box", "icon_img", "icon_ingredient" })
					Child<UISprite>(tile, sprite);
				foreach (string label in new[] { "Label_Grade", "Label_Desc", "Label_ingredientCount" })
					Child<UILabel>(tile, label);
			}
			manufacture.requiredItemInfoList.Add(info);
		}
		// 제작 창 (처음엔 꺼져 있다): 부위 묶음의 부위 칸 (한 묶음 2 의 토글, 하나가 늘 골라져 있다), 재료 수, 제작·닫기 버튼
		ManufactureBoxPopup box = manufacture.PopupManufactureBox;
		box.gameObject.SetActive(false);
		Give(box, "IngredientCont", "IngredientIcon");
		foreach (string part in new[] { "MAIN_WEAPON", "HEAD", "UPPER", "LOWER", "HAND", "FOOT", "NECK", "EAR", "FINGER" })
		{
			ManufactureBoxItem item = Child<ManufactureBoxItem>(box.gameObject, "Item_" + part);
			item.Id = part;
			UIToggle toggle = item.gameObject.AddComponent<UIToggle>();
			toggle.group = 2;
			toggle.onChange.Add(new EventDelegate(item, "OnPlaySound"));
			GiveAll(item);
			(part == "MAIN_WEAPON" ? box.WeaponItemList : part == "NECK" || part == "EAR" || part == "FINGER" ? box.AccessoryItemList : box.ArmorItemList).Add(item);
		}
		Button(box.gameObject, "Button_Make", box, "OnMakeButtonClick");
		Button(box.gameObject, "Button_Close", box, "OnHide");
		// 제작 연출 (처음엔 꺼져 있다, 끝나면 화면에 알린다) 과 얻은 것 창: 한 개 칸과 여러 개 칸 열
		GambleBoxOpenMotion motion = manufacture.PopupManufactureBoxOpenMotion;
		motion.gameObject.SetActive(false);
		GiveAll(motion);
		GambleManufactureGetPopup got = manufacture.PopupManufactureGetItem;
		got.gameObject.SetActive(false);
		GiveAll(got);
		Button(got.gameObject, "Button_Close", got, "OnHide");   // 얻은 것 창을 닫는다 (제작 튜토리얼은 이때 넘어간다)
		got.ManufactureIconEffect.AddComponent<UISprite>();
		GetItemParts(got.item.AddComponent<GambleGetItemContents>());
		for (int i = 0; i < 10; i++)
			got.getItems.Add(GetItemParts(Child<GambleGetItemContents>(got.items, "GetItem" + i)));
		Button(root, "Button_GoLobby", manufacture, "OnClickButtonEvent");
		Activate(root);
	}

	// 얻은 것 한 칸: 아이템 칸, 이름, 빛 (그림)
	static GameObject GetItemParts(GambleGetItemContents item)
	{
		if (item.GetComponent<UIWidget>() == null)
			item.gameObject.AddComponent<UIWidget>();
		GiveAll(item);
		item.itemLight.AddComponent<UISprite>();
		return item.gameObject;
	}

	// 강화 화면의 고른 장비 창에서 재감정·재세공 탭에 켜지는 감정 범위 표: 능력치와 범위 글 다섯 줄 (이름으로 찾는다)
	static void IdentifyRows(PopupEnhanceSelectedItem selected)
	{
		for (int i = 0; i < 5; i++)
		{
			Child<UILabel>(selected.ChangingAbillityReidentify, "Title_ReidentifyInfo_" + i);
			Child<UILabel>(selected.ChangingAbillityReidentify, "Label_ReidentifyInfo_" + i);
		}
	}
}
