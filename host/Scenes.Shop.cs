using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 상점 씬 (Shop, UIShopManager) 과 뽑기 상자 씬 (GambleBox), 그리고 로비가 여는 상점 팝업들 (블랙마켓, 교환, VIP).
/// </summary>
public static partial class Scenes
{
	// 로비의 상점 버튼 (Button_Shop) 이 여는 화면. 매니저는 메시지 상자가 SendPopupOk/No 를 보내는 "Root Panel" 에 있다.
	static void BuildShop()
	{
		GameObject root = Root("UIShopManager");
		GameObject panel = root.transform.Find("Root Panel").gameObject;
		UIShopManager shop = panel.AddComponent<UIShopManager>();
		// 화면의 묶음: 탭 고르기, 상품 목록, 아바타, 뽑기, 패키지 (이름으로 하나만 켠다)
		// (처음엔 모두 꺼져 있다: 화면이 시작할 때 하나를 켠다)
		foreach (string page in new[] { "SelectTab", "Shop", "Avatar", "Gamble", "Package" })
		{
			shop.activeList.Add(Child<Transform>(panel, page).gameObject);
			shop.activeList[shop.activeList.Count - 1].SetActive(false);
		}
		GameObject list = shop.activeList[1];
		GameObject avatar = shop.activeList[2];
		// 탭 고르기의 탭들: "Tab_" + TabMenuType, 누르면 OnSelectTab, 새 상품·할인 표시
		foreach (string tab in Enum.GetNames(typeof(UIShopManager.TabMenuType)))
		{
			UIButton button = Button(shop.activeList[0], "Tab_" + tab, shop, "OnSelectTab");
			ShopTabItem item = button.gameObject.AddComponent<ShopTabItem>();
			GiveAll(item);
			item.IconNew.SetActive(false);
			item.IconSale.SetActive(false);
		}
		// 상품 목록 (스크롤 안의 그리드, 줄은 ShopListContents 프리팹) 과 아바타 부위마다 목록 하나
		shop.ShopListController = ShopList(list, "ShopList");
		shop.AvatarBodyListController = ShopList(avatar, "AvatarBodyList");
		shop.AvatarWeaponListController = ShopList(avatar, "AvatarWeaponList");
		shop.AvatarAccListController = ShopList(avatar, "AvatarAccList");
		// 아바타: 착용 칸 셋, 숨김 아이콘과 토글 셋, 가진 것만·숨김 토글, 부위마다 수집 수 ("Label_BodyCount" 들은 이름으로 찾는다)
		Give(shop, "Avatar/avatarBody", "Avatar/avatarWeapon", "Avatar/avatarAcc", "Avatar/checkHaveAvatar", "Avatar/checkHideAvatar", "Avatar/avatarHidePopup", "avatarCollectionHelpPopup", "Avatar/avatarStatus", "Avatar/lockBuyAll",
			"modelPan:MouseDragWheelController", "model3D", "petMesh");
		foreach (string part in new[] { "Body", "Weapon", "Acc" })
		{
			shop.AvatarHideIcons.Add(Child<UISprite>(avatar, "Icon_Hide" + part));
			shop.AvatarHideToggles.Add(Child<UIToggle>(shop.avatarHidePopup, "Toggle_Hide" + part));
			Child<UILabel>(Button(avatar, "Button_" + part + "Count", shop, "OnClickButtonEvent").gameObject, "Label_" + part + "Count");
		}
		// 각성 모습 숨기기 버튼 (누르면 OnClickButtonEvent 와 버튼의 AwakenHideButtonController: 배경, 직업 그림, 눈 그림, 각성 전의 흐린 글)
		GiveAll(Button(avatar, "Button_HideAwaken", shop, "OnClickButtonEvent").gameObject.AddComponent<AwakenHideButtonController>());
		shop.avatarHidePopup.SetActive(false);
		AvatarCollectionParts(shop.avatarCollectionHelpPopup);
		shop.avatarCollectionHelpPopup.SetActive(false);
		Child<UILabel>(shop.checkHideAvatar.gameObject, "Label");
		// 아바타 수집 능력치: 부위마다 수와 능력치 글
		AvatarStatusViewer status = shop.avatarStatus.AddComponent<AvatarStatusViewer>();
		status.statusGo = new List<GameObject>();
		foreach (string part in new[] { "Body", "Weapon", "Acc" })
		{
			GameObject row = Child<Transform>(shop.avatarStatus, "Status_" + part).gameObject;
			Child<UILabel>(row, "Label_Count");
			Child<UILabel>(row, "Label_Status");
			status.statusGo.Add(row);
		}
		shop.avatarStatus.SetActive(false);
		// 팝업들 (처음엔 꺼져 있다): 상품 정보, 사기 확인, 결과 글
		Give(shop, "PopupShopTooltip", "PopupItemBuying", "PopupCharacterNameChange", "PopupCharDetailInfo", "helpPopup:PopupWindow", "avatarHelpPopup:PopupWindow", "labelShopTab", "resultSuccess",
			"selectTab", "closeTabPet", "npcSpeechBalloon", "npcImage", "transferItemController", "packageListController:UIGrid");
		shop.labelSuccess = Child<UILabel>(shop.resultSuccess, "Label");
		shop.resultSuccess.SetActive(false);
		PopupItemBuying buying = shop.PopupItemBuying;
		buying.gameObject.SetActive(false);
		Give(buying, "iconSalePrice", "labelItem", "labelPrice", "labelSalePrice", "labelMessage", "itemBuying");
		foreach (string name in Enum.GetNames(typeof(PopupItemBuying.ButtonType)))
			Button(buying.gameObject, name, buying, "OnClickEvent");
		PopupShopTooltip tooltip = shop.PopupShopTooltip;
		tooltip.gameObject.SetActive(false);
		Give(tooltip, "tooltip", "labelPrice", "iconPrice", "buttonBuy", "buttonSellEnd", "buttonGuildShop", "buttonEquip", "buttonRemove", "buttonEquipAvatarAcc1", "buttonEquipAvatarAcc2");
		// 버튼: 사기, 판매 끝, 입기, 벗기, 장신구 칸 둘 (이름은 ButtonType, 누르면 OnClickEvent) 과 길드 아바타 안내 (누르면 OnShowGuildAvataNotice)
		GameObject[] buttons = { tooltip.buttonBuy, tooltip.buttonSellEnd, tooltip.buttonEquip, tooltip.buttonRemove, tooltip.buttonEquipAvatarAcc1, tooltip.buttonEquipAvatarAcc2 };
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].name = ((PopupShopTooltip.ButtonType)i).ToString();
			AddMessage(buttons[i], tooltip, "OnClickEvent");
		}
		ClickTo(tooltip.buttonGuildShop, tooltip, "OnShowGuildAvataNotice");
		GiveAll(tooltip.tooltip);
		// 아바타 정보 창: 아이템 칸, 능력치 세 줄과 그 이름
		Give(tooltip.tooltip.avatar, "itemImage:BoxCollider", "statusList*3", "statusTitleList*3");
		GiveAll(tooltip.tooltip.avatar);
		NameChangePopupParts(shop.PopupCharacterNameChange);
		TransferPopupParts(shop.transferItemController);
		foreach (Component popup in new Component[] { shop.PopupCharacterNameChange, shop.PopupCharDetailInfo, shop.helpPopup.transform, shop.avatarHelpPopup.transform, shop.transferItemController })
			popup.gameObject.SetActive(false);
		// 도움말 둘 (Button_Help 가 탭에 따라 연다): 닫기 버튼은 창의 Hide
		foreach (GameObject help in new[] { shop.helpPopup, shop.avatarHelpPopup })
			ClickTo(help, "Button_Close", help.GetComponent<PopupWindow>(), "Hide");
		// 레벨업 패키지 버튼 (누르면 OnClickButtonEvent, 안의 제목은 제안이 없으면 버튼째 끈다) 과 특가 패키지 목록
		shop.LevelupPackageTimer = Child<LevelupPackageTitle>(Button(root, "Button_EventPackage", shop, "OnClickButtonEvent").gameObject, "Label_Title");
		shop.LevelupPackageTimer.gameObject.AddComponent<UILabel>();
		PackageListController packages = shop.packageListController;
		packages.grid = packages.GetComponent<UIGrid>();
		packages.transform.parent = shop.activeList[4].transform;
		Give(packages, "powerupPackage", "growupPackage", "powerupPackageTitle", "maoCoinInfo", "levelupPackage");
		packages.powerupPackage.SetActive(false);
		// 특가 탭의 캐럿 패키지 버튼 (인앱 상품 karat_100): 값 글, 남은 수 글, 산 뒤의 잠금
		SinglePackageButtonContents karat = Child<SinglePackageButtonContents>(packages.gameObject, "Package_karat_100");
		karat.gameObject.AddComponent<UIButton>();
		karat.gameObject.AddComponent<BoxCollider>();
		karat.InAppId = "karat_100";
		Give(karat, "priceLabel", "remainderLabel", "disable");
		karat.disable.SetActive(false);
		GiveAll(packages.levelupPackage);
		// 묶음 상품 버튼 (누르면 그 창 프리팹을 연다): 특가 패키지, 캐럿 패키지 (각성 포인트), 월정액 캐럿. 펫 소환 패키지 버튼
		Child<PackageButtonContents>(packages.gameObject, "Package_SuperSale").packagePrefab = SuperSalePackagePrefab(EngineHost.CreatePrefab("Panel_SuperSalePackage"));
		Child<PackageButtonContents>(packages.gameObject, "Package_KaratAwakening").packagePrefab = KaratPackagePrefab(EngineHost.CreatePrefab("Panel_KaratPackage_KARAT_AWAKENING_POINT"), "KARAT_AWAKENING_POINT");
		Child<PackageButtonContents>(packages.gameObject, "Package_Monthly").packagePrefab = MonthlyPackagePrefab();
		Child<PetPackageButtonContents>(packages.gameObject, "Package_PetSummons");
		// 추천 상품 (전체와 탭마다): 그리드, 줄 프리팹, 읽는 중 글
		Give(shop, "mainRecommendedGrid", "categoryRecommendedGrid", "npcLabel", "mainRecommendedLoadingLabel", "categoryRecommendedLoadingLabel");
		ShopRow(Give1(shop, "@shopContentGameObject:BoxCollider").AddComponent<ShopListContents>());
		// 화면의 버튼 (로비로, 모두 사기, 되돌리기, VIP, 한정 패키지와 월정액 …): 누르면 OnClickButtonEvent
		foreach (string name in new[] { "Button_GoLobby", "Button_BuyAll", "Button_BackAgain", "Button_Help", "Button_VIP", "Button_EventLimit", "Button_EventMonthly", "Button_AvatarStatus", "Button_Inven" })
			Button(root, name, shop, "OnClickButtonEvent");
		PlayerInfo(root);
		Activate(root);
	}

	// 아바타 수집 창 (Button_AvatarStatus 가 연다): 최고 단계의 능력치 글 여섯, 수집 단계마다 한 줄의 목록 (스크롤 뷰 안의 그리드,
	// 줄 프리팹은 배경 그림과 단계·부위마다 능력치 둘의 글 일곱, 덮개, 부위마다 지금 단계 표시), 닫기 버튼 (Hide)
	static void AvatarCollectionParts(GameObject popup)
	{
		Give(popup.AddComponent<PopupAvatarCollectionHelp>(), "labels*6");
		ClickTo(popup, "Button_Close", popup.GetComponent<PopupAvatarCollectionHelp>(), "Hide");   // 닫기 버튼
		GameObject scroll = Child<UIPanel>(popup, "CollectionScroll").gameObject;
		scroll.AddComponent<UIScrollView>();
		AvatarCollectionListController list = Child<UIGrid>(scroll, "CollectionList").gameObject.AddComponent<AvatarCollectionListController>();
		list.avatarCollectionButton = EngineHost.CreatePrefab("AvatarCollectionButton");
		list.avatarCollectionButton.AddComponent<UISprite>();
		Give(list.avatarCollectionButton.AddComponent<AvatarCollectionListContents>(), "labels*7", "cover", "selectedIcons*3");
	}

	// 이름 변경 창 (이름 변경권을 사면 열린다): 상품과 값 글, 묻는 글, 새 이름 칸, 버튼들 (이름이 ButtonType, 누르면 OnClickEvent)
	static void NameChangePopupParts(PopupCharacterNameChange rename)
	{
		Give(rename, "labelItem", "labelRequest", "InputText");
		rename.InputText.label = Child<UILabel>(rename.InputText.gameObject, "Label");
		foreach (string name in Enum.GetNames(typeof(PopupCharacterNameChange.ButtonType)))
			Button(rename.gameObject, name, rename, "OnClickEvent");
	}

	// 이전 창 (이전권을 사면 열린다): 다른 캐릭터 줄 (MyCharacterContents 프리팹, 고르기 버튼은 OnClickButtonEvent) 의 그리드,
	// 옮길 아이템 칸 (UI/ItemSlot 프리팹) 의 그리드와 쪽 글, 글들, 옮기기·취소·쪽 넘기기 버튼
	static void TransferPopupParts(PopupTransferItemController transfer)
	{
		Give(transfer, "characterGrid", "itemGrid", "pageLabel", "transferTitleLabel", "transferDescLabel", "selectItemTitleLabel");
		transfer.characterSlotPrefab = EngineHost.CreatePrefab("MyCharacterContents");
		MyCharacterContents row = transfer.characterSlotPrefab.AddComponent<MyCharacterContents>();
		GiveAll(row);
		row.buttonSelect.onClick.Add(new EventDelegate(row, "OnClickButtonEvent"));
		transfer.itemSlotPrefab = (GameObject)Placeholder("UI/ItemSlot", typeof(GameObject));
		foreach (string name in new[] { "TransferButtonClicked", "CancelButtonClicked", "LeftButtonClicked", "RightButtonClicked" })
		{
			UIButton button = Child<UIButton>(transfer.gameObject, "Button_" + name.Replace("ButtonClicked", ""));
			button.onClick.Add(new EventDelegate(transfer, name));
			if (name == "TransferButtonClicked")
				transfer.transferButton = button;
		}
	}

	// 상점 목록: 스크롤 뷰 (UIPanel) 안의 그리드, 줄은 ShopListContents 프리팹 (누르면 정보, 사기 버튼은 OnClickButtonEvent)
	static ShopListController ShopList(GameObject page, string name)
	{
		GameObject scroll = Child<UIPanel>(page, name + "Scroll").gameObject;
		scroll.AddComponent<UIScrollView>();
		ShopListController list = Child<UIGrid>(scroll, name).gameObject.AddComponent<ShopListController>();
		list.ShopButton = EngineHost.CreatePrefab("ShopListButton");
		list.ShopButton.AddComponent<BoxCollider>();
		ShopListContents row = list.ShopButton.AddComponent<ShopListContents>();
		ShopRow(row);
		return list;
	}

	static void ShopRow(ShopListContents row)
	{
		foreach (string name in Enum.GetNames(typeof(ShopListContents.ButtonType)))
			Button(row.gameObject, name, row, "OnClickButtonEvent");
		row.buttonBuyPotion = row.transform.Find("Button_BuyPotion").GetComponent<UIButton>();
		GiveAll(row);
		row.iconCompare.AddComponent<UISprite>();
		row.iconSelected.SetActive(false);
	}

	// 로비의 뽑기 버튼 (Button_Gamble) 이 여는 화면 (UIGambleBoxManager, 랜덤 상자). 매니저는 "Root Panel" 에 있다.
	static void BuildGambleBox()
	{
		GameObject root = Root("UIGambleBoxManager");
		GameObject panel = root.transform.Find("Root Panel").gameObject;
		panel.SetActive(false);
		UIGambleBoxManager gamble = panel.AddComponent<UIGambleBoxManager>();
		// 상자 셋 (누르면 고르기 창): 열쇠 수와 가진 수, 상자·캐시·열쇠 그림, 무료 표시
		foreach (StaticData.GambleBox.GambleBoxLevel level in new[] { StaticData.GambleBox.GambleBoxLevel.Bronze, StaticData.GambleBox.GambleBoxLevel.Silver, StaticData.GambleBox.GambleBoxLevel.Golden })
		{
			GambleBoxContents box = Child<GambleBoxContents>(panel, "Box_" + level);
			box.gameObject.AddComponent<BoxCollider>();
			box.boxId = (GambleBoxController.BoxId)Enum.Parse(typeof(GambleBoxController.BoxId), level + "Box");
			box.boxLevel = level;
			GiveAll(box);
			box.icon_FreeAvailable.SetActive(false);   // 무료 표시는 금·은 상자가 무료일 때 스스로 켠다
			gamble.BoxList.Add(box);
		}
		Give(gamble, "labelNpcMsg", "labelSpecialTicketTitle", "PopupGambleBoxSelect", "PopupGambleItemGet", "gambleBoxUpGrade", "PopupSpecialBox:PopupWindow", "helpPopup:PopupWindow");
		// 상자 고르기 창 (처음엔 꺼져 있다): 한 번·여러 번 열기 버튼 (누르면 OnButtonClick, 안에 값 글, 제목 글, 잠금 그림 "disabled")
		PopupGambleBoxSelect select = gamble.PopupGambleBoxSelect;
		select.gameObject.SetActive(false);
		Give(select, "selecter", "icons*1");
		foreach (string name in new[] { "buttonOne", "buttonMany" })
		{
			GameObject button = Button(select.gameObject, name, select, "OnButtonClick").gameObject;
			Child<UISprite>(button, "disabled");
			Child<UILabel>(button, "Label_Count");
			Child<UILabel>(button, "Label_title");
			select.GetType().GetField(name).SetValue(select, button);
		}
		// 여는 연출과 결과 창 (처음엔 꺼져 있다): 상자 그림, 빛 효과 셋 (안에 UI3DEffectController), 얻은 아이템 하나 또는 열 칸
		GambleRandomBoxAniController get = gamble.PopupGambleItemGet;
		get.gameObject.SetActive(false);
		get.gameObject.AddComponent<BoxCollider>();
		Give(get, "anibox:UISprite", "openBox:UISprite", "items", "item:UIWidget", "iconBox", "iconBoxLight:UIWidget", "iconBackLight:UIWidget", "fieldLight1", "fieldLight2", "fieldLight3",
			"effectLight1", "effectLight2", "effectLight3", "labelLevel", "labelGrade", "items/getItems*10:UIWidget");
		foreach (GameObject light in new[] { get.effectLight1, get.effectLight2, get.effectLight3 })
			Child<UI3DEffectController>(light, "Effect");
		foreach (GameObject item in new List<GameObject>(get.getItems) { get.item })
			Give(item.AddComponent<GambleGetItemContents>(), "itemName", "itemSlot", "itemLight:UIWidget", "RareSummonEffect");
		ClickTo(get.gameObject, "Button_Close", get, "OnHide");   // 결과 창의 닫기 버튼
		// 상자 레벨: 경험치 막대, 경험치 올리기와 레벨 올리기 버튼 (누르면 OnClickEvent)
		GambleBoxUpGrade upgrade = gamble.gambleBoxUpGrade;
		Give(upgrade, "labelTitle", "labelDesc", "labelUpgrade", "labelLevelup", "labelLevel", "gaugeExp");
		upgrade.button_levelup = Button(upgrade.gameObject, "Button_LevelUp", upgrade, "OnClickEvent");
		upgrade.button_upgrade = Button(upgrade.gameObject, "Button_Upgrade", upgrade, "OnClickEvent");
		gamble.PopupSpecialBox.SetActive(false);
		gamble.helpPopup.SetActive(false);
		ClickTo(gamble.helpPopup, "Button_Close", gamble.helpPopup.GetComponent<PopupWindow>(), "Hide");   // 도움말 (Button_Help 가 연다) 의 닫기
		foreach (string name in Enum.GetNames(typeof(UIGambleBoxManager.ButtonType)))
			Button(root, name, gamble, "OnClickButtonEvent");
		PlayerInfo(root);
		panel.SetActive(true);
		Activate(root);
	}

	// 상점 화면들이 읽는 프리팹: 블랙마켓 창, 교환 창, VIP 창과 패키지 창들
	static void ShopPrefab(string path, GameObject go)
	{
		if (path == "UI/PopupBlackMarket")
			BlackMarketPrefab(go);
		if (path == "UI/Panel_Trade")
			TradePrefab(go);
		if (path == "UI/PopupVIPWindow")
			VipWindowPrefab(go);
		if (path == "UI/Panel_Package_LevelUp")
			LevelupPackagePrefab(go);
		if (path == "UI/Panel_TimeLimitPackage")
			TimeLimitPackagePrefab(go);
		if (path == "UI/12.Panel_EventPetSummons")
			PetSummonsPackagePrefab(go);
		if (path == "UI/12.Panel_EventPurchaseLimited")
			PurchaseLimitedPackagePrefab(go);
		if (path == "UI/PopupFunctionallyList")
			FunctionallyListPrefab(go);
		if (path == "UI/Panel_GoldShop")
			GoldShopPrefab(go);
		if (path == "UI/Panel_SuperSalePackage")
			SuperSalePackagePrefab(go);
		// 펫 화면과 메테오 화면이 들어올 때 띄우는 창: 슈페리어 펫 선택, 펫과 메테오의 캐럿 패키지
		if (path == "UI/12.Panel_ExSuperiorPetSelection")
			SuperiorPetSelectionPrefab(go);
		if (path == "UI/Panel_Package_Pet")
			KaratPackagePrefab(go, "KARAT_PET");
		if (path == "UI/Panel_Package_Meteor")
			KaratPackagePrefab(go, "KARAT_METEOR");
	}

	// 슈페리어 펫 선택 창 (UI/12.Panel_ExSuperiorPetSelection): 상품 쪽 (parent: 고른 +20 펫과 펫의 칸 (고르기 전엔 꺼져 있다) 과 이름 글,
	// 소환권 칸, 값 글 셋, 기간 글, 산 뒤의 잠금 둘 (처음엔 꺼져 있다), 고르기 버튼 둘 (InitSuperiorPet20, InitSuperiorPet), 사기 버튼 셋, 닫기),
	// 펫 고르기 쪽 (child, 처음엔 꺼져 있다: 그리드 안의 펫 칸 아홉 (처음엔 꺼져 있다, 누르면 그 칸을 들고 PetSelected), 확인 (ClickConfirm))
	static void SuperiorPetSelectionPrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupExSuperiorPetSelection selection = go.AddComponent<PopupExSuperiorPetSelection>();
		Give(selection, "parent", "child", "parent/superiorPet20", "parent/superiorPet", "parent/superiorTicket", "parent/superiorPet20Name", "parent/superiorPetName",
			"parent/priceLabelSuperior20", "parent/priceLabelSuperior", "parent/priceLabelSuperiorTicket", "parent/labelPurchasePeriod", "parent/disableButton20", "parent/disableButton",
			"child/grid", "child/grid/petList*9");
		foreach (GameObject part in new[] { selection.superiorPet20.gameObject, selection.superiorPet.gameObject, selection.disableButton20, selection.disableButton })
			part.SetActive(false);
		foreach (ItemSlot slot in selection.petList)
		{
			slot.GetComponent<UIButton>().onClick.Add(new EventDelegate(selection, "PetSelected") { parameters = new[] { new EventDelegate.Parameter(slot) } });
			slot.gameObject.SetActive(false);
		}
		ClickTo(selection.parent, "Button_SelectPet20", selection, "InitSuperiorPet20");
		ClickTo(selection.parent, "Button_SelectPet", selection, "InitSuperiorPet");
		ClickTo(selection.parent, "Button_BuyPet20", selection, "Buy20Superior");
		ClickTo(selection.parent, "Button_BuyPet", selection, "BuySuperior");
		ClickTo(selection.parent, "Button_BuyTicket", selection, "BuyTicket");
		ClickTo(selection.parent, "Button_Close", selection, "Close");
		ClickTo(selection.child, "Button_Confirm", selection, "ClickConfirm");
		selection.child.SetActive(false);
	}

	// 골드가 모자랄 때 여는 골드 상점 창 (UI/Panel_GoldShop): 상품 칸 여섯 (ButtonGoldShop: 누르면 그 상품을 산다, 이름과 값 글,
	// 할인 묶음 안의 할인 전후 값 글), 사기 확인 창 (PopupItemBuying: 버튼 이름이 ButtonType, 누르면 OnClickEvent), 닫기
	static void GoldShopPrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupGoldShop shop = go.AddComponent<PopupGoldShop>();
		Give(shop, "buttonList*6", "popupItemBuying");
		foreach (ButtonGoldShop button in shop.buttonList)
		{
			button.gameObject.AddComponent<UIButton>();
			button.gameObject.AddComponent<BoxCollider>();
			button.popupGoldShop = shop;
			Give(button, "labelName", "labelPrice", "objectSaleInfo", "objectSaleInfo/labelPriceBeforeSale", "objectSaleInfo/labelPriceAfterSale");
			button.objectSaleInfo.SetActive(false);
		}
		PopupItemBuying buying = shop.popupItemBuying;
		Give(buying, "iconSalePrice", "labelItem", "labelPrice", "labelSalePrice", "labelMessage", "itemBuying");
		foreach (string name in Enum.GetNames(typeof(PopupItemBuying.ButtonType)))
			Button(buying.gameObject, name, buying, "OnClickEvent");
		buying.gameObject.SetActive(false);
		ClickTo(go, "Button_Close", shop, "Hide");
	}

	// 스태미나·티켓·캐시가 모자랄 때 여는 구매 목록 창 (UI/PopupFunctionallyList): 제목과 종류 그림, 가진 수 글, 배경과 상자 (크기를 바꾼다),
	// 상품 줄의 그리드 (스크롤 뷰 안, 줄은 FunctionallySaleList 프리팹: 사기 버튼 Button_Buying → OnClickButtonEvent, 그림과 글들,
	// 월초 보너스 표시 안의 글), 캐시 목록의 VIP 정보 (단계 글, 다음 단계 글, 게이지, VIP 창 버튼) 와 월정액 날짜 글,
	// 오퍼월·한정 패키지·월정액 버튼 (줄처럼 그리드에도 들어가는 것: 누르면 창의 OpenOfferWall … ), 산 뒤의 결과 글, 사기 확인 창
	// (PopupItemBuying: 버튼 이름이 ButtonType, 누르면 OnClickEvent), 청약 철회 버튼, 닫기
	static void FunctionallyListPrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupFunctionallyList list = go.AddComponent<PopupFunctionallyList>();
		Give(list, "goBg:UISprite", "goBox:UISprite", "iconType", "labelTitle", "labelCount", "labelMothlyPackage", "resultSuccess", "resultSuccess/labelSuccess",
			"vipInfo", "vipInfo/labelVipLevel", "vipInfo/labelVipNextInfo", "vipInfo/vipLevelGauge", "PopupItemBuying");
		Gauge(list.vipLevelGauge);
		ClickTo(list.vipInfo, "Button_VIP", list, "OnShowPopupVIPWindow");
		list.resultSuccess.SetActive(false);
		GameObject scroll = Child<UIPanel>(go, "ListScroll").gameObject;
		scroll.AddComponent<UIScrollView>();
		list.gridScrollView = Child<UIGrid>(scroll, "List");
		list.prefabKaratButton = EngineHost.CreatePrefab("FunctionallySaleList");
		FunctionallySaleListContents row = list.prefabKaratButton.AddComponent<FunctionallySaleListContents>();
		row.buttonBuying = Button(list.prefabKaratButton, "Button_Buying", row, "OnClickButtonEvent");
		Give(row, "iconFirstOfMonth", "iconFirstOfMonth/labelFirstOfMonth");
		GiveAll(row);
		row.iconFirstOfMonth.SetActive(false);
		foreach (string name in new[] { "OfferWall", "EventLimited", "MonthlyPackage" })
		{
			GameObject button = ClickTo(go, "Button_" + name, list, "Open" + name).gameObject;
			button.AddComponent<BoxCollider>();
			button.AddComponent<FunctionallySaleListContents>();
			typeof(PopupFunctionallyList).GetField(name == "EventLimited" ? "buttonEventLimit" : "button" + name).SetValue(list, button);
		}
		PopupItemBuying buying = list.PopupItemBuying;
		buying.PopupFunctionallyList = list;
		Give(buying, "iconSalePrice", "labelItem", "labelPrice", "labelSalePrice", "labelMessage", "itemBuying");
		foreach (string name in Enum.GetNames(typeof(PopupItemBuying.ButtonType)))
			Button(buying.gameObject, name, buying, "OnClickEvent");
		buying.gameObject.SetActive(false);
		Child<RightToCancelButtonController>(go, "Button_RightToCancel").gameObject.AddComponent<UIButton>();
		ClickTo(go, "Button_Close", list, "Hide");
	}

	// 버튼 하나: 누르면 target 의 function (인자 없이)
	static UIButton ClickTo(GameObject parent, string name, MonoBehaviour target, string function)
	{
		UIButton button = Child<UIButton>(parent, name);
		button.onClick.Add(new EventDelegate(target, function));
		return button;
	}

	// 묶음 상품의 구성품 칸 넷 (PackageItemListController): 칸마다 아이템 칸과 이름 글, 처음엔 꺼져 있다
	static void PackageItems(PackageItemListController items)
	{
		Give(items, "itemObjectList*4", "labelNameList*4");
		items.itemSlotList = new List<ItemSlot>();
		foreach (GameObject item in items.itemObjectList)
		{
			items.itemSlotList.Add(Child<ItemSlot>(item, "ItemSlot"));
			ItemSlotParts(items.itemSlotList[items.itemSlotList.Count - 1]);
			item.SetActive(false);
		}
	}

	// VIP 창 (UI/PopupVIPWindow): 내 단계 글과 경험치 게이지, 단계 정보 둘 (단계, 혜택, 보상 글은 스크롤 패널 안, 보상 칸 넷, 깬 표시 …),
	// 앞뒤 버튼 (누르면 OnChangeVipLevelInfo), 내 단계 버튼 (누르고 있는 동안 내 단계의 정보: OnShowMyVipLevelInfo, 떼면 OnHideMyVipLevelInfo), 캐럿 충전 버튼 (OnClickEvent), 닫기
	static void VipWindowPrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupVIPWindow vip = go.AddComponent<PopupVIPWindow>();
		Give(vip, "labelMyVipLevel", "labelMyVipGauge", "myVipLevelGauge", "VipLevelInfo_0", "VipLevelInfo_1");
		Gauge(vip.myVipLevelGauge);
		foreach (VipLevelInfoController info in new[] { vip.VipLevelInfo_0, vip.VipLevelInfo_1 })
		{
			Give(info, "labelVipLevel", "labelVipBevefits", "update", "vipLevelInfo", "scrollIcon", "iconClear", "rewardItems");
			GameObject scroll = Child<UIPanel>(info.vipLevelInfo, "RewardInfoScroll").gameObject;
			scroll.AddComponent<UIScrollView>();
			info.labelVipRewardInfos = Child<UILabel>(scroll, "Label_RewardInfos");
			for (int i = 0; i < 4; i++)
			{
				info.rewardItemList.Add(Child<ItemSlot>(info.rewardItems, "RewardItem_" + i));
				ItemSlotParts(info.rewardItemList[i]);
			}
		}
		vip.buttonPrev = Button(go, "Button_Prev", vip, "OnChangeVipLevelInfo").gameObject;
		vip.buttonNext = Button(go, "Button_Next", vip, "OnChangeVipLevelInfo").gameObject;
		PressTo(Child<Transform>(go, "Button_MyVipLevel").gameObject, vip, "OnShowMyVipLevelInfo", "OnHideMyVipLevelInfo");
		Button(go, "Button_ChargeCash", vip, "OnClickEvent");
		ClickTo(go, "Button_Close", vip, "OnPressedButtonClosed");
	}

	// 레벨업 패키지 창 (UI/Panel_Package_LevelUp): 값, 제목, 설명 둘 (둘째는 남은 시간), 구성품 칸, 사기 (OnClickEvent) 와 닫기
	static void LevelupPackagePrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupLevelupPackage package = go.AddComponent<PopupLevelupPackage>();
		Give(package, "priceLabel", "titleLabel", "descriptionLabel1", "descriptionLabel2", "itemListController");
		PackageItems(package.itemListController);
		Button(go, "Button_Buy", package, "OnClickEvent");
		ClickTo(go, "Button_Close", package, "HideLevelupPackage");
	}

	// 특가 패키지 창 (특가 탭의 버튼이 여는 프리팹, 로비의 Button_SuperSalePackage 가 여는 UI/Panel_SuperSalePackage): 패키지 둘마다 남은 수, 값, 잠금,
	// 사기 버튼 (Buy_0, Buy_1 → Buy), 구성품 칸 넷 (패키지를 이어서 센다)
	static GameObject SuperSalePackagePrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupSuperSalePackage package = go.AddComponent<PopupSuperSalePackage>();
		Give(package, "remainCountList*2", "itemList*4", "itemNameList*4", "priceList*2", "disableList*2");
		for (int i = 0; i < 2; i++)
		{
			Button(go, "Buy_" + i, package, "Buy");
			go.transform.Find("disableList" + i).gameObject.SetActive(false);
		}
		ClickTo(go, "Button_Close", package, "Hide");
		return go;
	}

	// 캐럿 패키지 창 (특가 탭의 버튼이 여는 프리팹, 펫 화면의 UI/Panel_Package_Pet, 메테오 화면의 UI/Panel_Package_Meteor; packageName 이 묻는 묶음):
	// 구성품 칸, 값, 사기 (OnBuy) 와 닫기
	static GameObject KaratPackagePrefab(GameObject go, string packageName)
	{
		go.AddComponent<UIPanel>();
		PopupKaratPackage package = go.AddComponent<PopupKaratPackage>();
		package.packageName = packageName;
		Give(package, "itemListController", "labelPrice");
		PackageItems(package.itemListController);
		ClickTo(go, "Button_Buy", package, "OnBuy");
		ClickTo(go, "Button_Close", package, "OnHide");
		return go;
	}

	// 월정액 캐럿 창 (daily_karat): 값과 안내 글들, 사기 (OnClickEvent) 와 닫기
	static GameObject MonthlyPackagePrefab()
	{
		GameObject go = EngineHost.CreatePrefab("Panel_MonthlyPackage");
		go.AddComponent<UIPanel>();
		PopupMonthlyPackage package = go.AddComponent<PopupMonthlyPackage>();
		Give(package, "priceLabel", "labelImmedialtely", "labelDaily", "labelInfo_0", "labelInfo_1", "labelInfo_2");
		Button(go, "Button_Buy", package, "OnClickEvent");
		ClickTo(go, "Button_Close", package, "HideLevelupPackage");
		return go;
	}

	// 기간 한정 (월정액) 창 (UI/Panel_TimeLimitPackage): 캐럿과 프리미엄 캐럿의 사기 버튼 (값 글, 회색·보통 그림), 남은 날 글, 닫기
	static void TimeLimitPackagePrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupTimeLimitPackage package = go.AddComponent<PopupTimeLimitPackage>();
		foreach (string name in new[] { "Karat", "Premium" })
		{
			UILabel price = ClickTo(go, "Button_Buy" + name, package, "OnBuy" + name + "Product").gameObject.AddComponent<UILabel>();
			Child<UISprite>(price.gameObject, "Sprite_Gray");
			Child<UISprite>(price.gameObject, "Sprite_Normal");
			typeof(PopupTimeLimitPackage).GetField(name == "Karat" ? "btnBuyKaratProduct" : "btnBuyPremiumProduct").SetValue(package, price.gameObject);
		}
		Give(package, "normalKaratRemainLabel", "premiumKaratRemainLabel");
		ClickTo(go, "Button_Close", package, "OnClose");
	}

	// 펫 소환 패키지 창 (UI/12.Panel_EventPetSummons): 상품 버튼 둘 (값 글과 잠금, 누르면 그 상품을 산다), 남은 수 글, 닫기
	static void PetSummonsPackagePrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupPetSummonsPackage package = go.AddComponent<PopupPetSummonsPackage>();
		package.listButtons = new List<PopupPetSummonsButtons>();
		for (int i = 0; i < 2; i++)
		{
			PopupPetSummonsButtons button = Child<PopupPetSummonsButtons>(go, "Button_PetSummons_" + i);
			button.gameObject.AddComponent<UIButton>();
			button.index = i;
			Give(button, "labelPrice", "disable");
			button.disable.SetActive(false);
			package.listButtons.Add(button);
		}
		Give(package, "LabelRemainCount");
		ClickTo(go, "Button_Close", package, "CloseWithoutPurchase");
	}

	// 한정 패키지 창 (UI/12.Panel_EventPurchaseLimited, 기본 복지 상품): 기간과 남은 수 글, 첫 구매 표시, 상품 버튼 둘
	// (Event10TimeButton: 구성품 칸 다섯과 이름·수 글, 새 표시, 값 글, 잠금, 누르면 그 상품을 산다), 닫기 (ConfirmHide)
	static void PurchaseLimitedPackagePrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupEvent10Time package = go.AddComponent<PopupEvent10Time>();
		package.popupState = LimitedPackageManager.LimitedPackageType.EventDefault;
		Give(package, "NoticeLabel", "TitleLabel", "PeriodLabel", "RemainCountLabel", "firstPurchase");
		for (int i = 0; i < 2; i++)
		{
			Event10TimeButton button = Child<Event10TimeButton>(go, "Button_Limited_" + i);
			button.gameObject.AddComponent<UIButton>();
			button.index = i;
			button.parent = package;
			Give(button, "itemList*5", "itemNameList*5", "itemCountList*5:NumberFormatLabel", "labelPrice", "disabled", "iconNew", "FirstPurchase", "FirstPurchaseLabel");
			button.disabled.SetActive(false);
			button.iconNew.SetActive(false);
			package.listButtons.Add(button);
		}
		ClickTo(go, "Button_Close", package, "ConfirmHide");
	}

	// 교환 창 (UI/Panel_Trade, 로비의 Button_Trade): 탭 넷 (Tab_0..3, 누르면 OnClickTab) 과 새 표시, 가진 K 코인 글과 도움말 (K 코인 정보 버튼이 띄우고 누르면 닫힌다),
	// 교환 목록 (스크롤 뷰 안의 그리드, 줄은 TradeContent 프리팹: 받을 아이템 칸과 이름, 남은 시간, 재료 칸 둘과 그 수, 새 표시,
	// 교환 버튼은 Buy), 교환 확인 창 (처음엔 꺼져 있다: 받을 아이템과 재료 두 줄, 확인은 창의 ConfirmBuy, 취소는 Hide)
	static void TradePrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupTradeWindow trade = go.AddComponent<PopupTradeWindow>();
		for (int i = 0; i < 4; i++)
		{
			UIButton tab = Button(go, "Tab_" + i, trade, "OnClickTab");
			trade.tabs.Add(tab.gameObject.AddComponent<UIToggle>());
			trade.tabNewIcons.Add(Child<Transform>(tab.gameObject, "Icon_New").gameObject);
			trade.tabNewIcons[i].SetActive(false);
		}
		Give(trade, "kCoinCount", "helpKCoin", "popupConfirm");
		trade.helpKCoin.SetActive(false);
		ClickTo(go, "Button_KCoinInfo", trade, "OnShowKCoinInfo");
		ClickTo(trade.helpKCoin, trade, "OnCloseKCoinInfo");
		ClickTo(go, "Button_Close", trade, "Hide");   // 창의 닫기 버튼
		GameObject scroll = Child<UIPanel>(go, "TradeScroll").gameObject;
		scroll.AddComponent<UIScrollView>();
		trade.tradeItemListController = Child<UIGrid>(scroll, "TradeList").gameObject.AddComponent<TradeItemListController>();
		GameObject row = EngineHost.CreatePrefab("TradeContent");
		trade.tradeItemListController.Content = row.AddComponent<TradeContent>();
		Give(trade.tradeItemListController.Content, "resultItem", "materials*2", "counts*2");
		GiveAll(trade.tradeItemListController.Content);
		trade.tradeItemListController.Content.iconNew.gameObject.SetActive(false);
		Child<UIButton>(row, "Button_Trade").onClick.Add(new EventDelegate(trade.tradeItemListController.Content, "Buy"));
		PopupTradeConfirmWindow confirm = trade.popupConfirm;
		Give(confirm, "resultItem", "resultName", "resultCount", "labelMaterials*2", "gameObjectMaterials*2", "itemslotMaterials*2");
		Child<UIButton>(confirm.gameObject, "Button_Confirm").onClick.Add(new EventDelegate(trade, "ConfirmBuy"));
		Child<UIButton>(confirm.gameObject, "Button_Cancel").onClick.Add(new EventDelegate(confirm, "Hide"));
		confirm.gameObject.SetActive(false);
	}

	// 블랙마켓 창 (UI/PopupBlackMarket): 남은 시간, 캐시로 새로 고치기 (값 글과 버튼), 도움말 (도움말 버튼이 띄우고 누르면 닫힌다), 칸마다 한 줄 (처음 셋은 열려 있고 나머지는 값을 치러 연다),
	// 줄은 아이템 칸, 이름, 값 (그림과 글), 사기 버튼 (Button_Buying → OnClickButtonEvent) 과 잠금 버튼 (OnClickLock)
	static void BlackMarketPrefab(GameObject go)
	{
		go.AddComponent<UIPanel>();
		PopupBlackMarket market = go.AddComponent<PopupBlackMarket>();
		Give(market, "PopupHelp", "labelRemainTime", "labelUpdateCashValue", "resultSuccess", "labelSuccess", "gridScrollView", "saleEvent");
		GiveAll(market.saleEvent);
		market.PopupHelp.SetActive(false);
		ClickTo(go, "Button_Help", market, "OnShowHelp");
		ClickTo(market.PopupHelp, market, "OnHideHelp");
		ClickTo(go, "Button_Close", market, "Hide");   // 창의 닫기 버튼 (창을 없앤다)
		market.resultSuccess.SetActive(false);
		Child<UIButton>(go, "Button_UpdateList").onClick.Add(new EventDelegate(market, "UpdateBlackMarketListWithCash"));
		for (int i = 0; i < 3 + StaticData.StaticDataManager.Instance.constants.BlackMarketSlotPriceList.Count; i++)
		{
			BlackMarketListContents row = Child<BlackMarketListContents>(market.gridScrollView.gameObject, "BlackMarketList_" + i);
			row.buttonBuying = Button(row.gameObject, "Button_Buying", row, "OnClickButtonEvent").gameObject;
			UIButton rowLock = Child<UIButton>(row.gameObject, "Button_Lock");
			rowLock.onClick.Add(new EventDelegate(row, "OnClickLock"));
			row.buttonLock = rowLock.gameObject;
			Give(row, "slot", "labelName", "labelLockCashValue", "labelBuyingComplete", "labelPrice", "iconPrice");
			market.bmList.Add(row);
		}
	}
}
