/*
 * Loads shop product lists from the server and merges them with static shop data into a cache,
 * then serves purchases, price lookups and an avatar try-on preview from that cache. Each product
 * is stored in productInfoDic by product id string. The buy validators, price lookups and Wear all
 * look products up there, so a category must be loaded through GetProductList before its products
 * can be bought or worn. Results go to a passed callback first, then to PopupFunctionallyList when
 * isRquestPopupFunctionallyProduct is set, otherwise to UIShopManager. The preview keeps
 * equippedItemInfo, wearingProductList and isWearedPackageItem in step and redraws the weapon,
 * body and accessory meshes after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StaticData;
using static StaticData.Shop;
using Lobby.Shop;
using Lobby.Shop.UIStruct;
using Lobby.Inventory;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using Product = Lobby.Shop.UIStruct.Product;

public class ShopController
{
	/// <summary>
	/// Receives the outcome and product list for one category. It is invoked with Succeess both for
	/// a cached list and for a freshly built one.
	/// </summary>
	public delegate void OnResultProductList(UIShopManager.ErrorType errorType, BetterList<Product> productList);
	/// <summary>
	/// Receives products built from the inventory entries the server reports as bought. The list is
	/// empty when the server returns none.
	/// </summary>
	public delegate void OnBuySuccess(List<Product> list);
	
	/// <summary>
	/// True after the last Wear put on a package product. Wear and TakeOff then clear the whole
	/// preview through TakeAllOff instead of removing a single part.
	/// </summary>
	private bool isWearedPackageItem = false;
	
	/// <summary>
	/// When set, OnProductList and OnBuy route their result to PopupFunctionallyList and clear the
	/// flag, so it covers one response. The cached branch of GetProductList neither reads it nor
	/// clears it.
	/// </summary>
	private bool isRquestPopupFunctionallyProduct = false;
	public bool IsRquestPopupFunctionallyProduct 
	{
		get { return isRquestPopupFunctionallyProduct; }
		set { isRquestPopupFunctionallyProduct = value; }
	}
	
	/// <summary>
	/// Maps product id to UI product. Server and static entries with the same id overwrite each
	/// other, so the last one written wins. Every buy, price and wear lookup goes through this map.
	/// </summary>
	private Dictionary<string, Product> productInfoDic = new Dictionary<string, Product>();
	/// <summary>
	/// Holds one list per loaded category, so a category is fetched only once until OnClose clears
	/// the map. Category value 0 is never stored, so it is requested again on every call.
	/// </summary>
	private Dictionary<CategoryType, BetterList<Product>> productsDataByCategory = new Dictionary<CategoryType, BetterList<Product>>();  // 탭의 정보를 저장함.
	/// <summary>
	/// Maps a package's parent product id to its child entries. Children are appended on each
	/// response that lists them.
	/// </summary>
	private Dictionary<string, List<ProductPackageChild>> packageInfo = new Dictionary<string, List<ProductPackageChild>>();
	/// <summary>
	/// Holds at most one previewed item per equipment part; a new item for a part replaces the old
	/// one.
	/// </summary>
	private Dictionary<StaticData.ItemData.Equip.PartType, EquipItemData> equippedItemInfo = new Dictionary<StaticData.ItemData.Equip.PartType, EquipItemData>();
	/// <summary>
	/// Holds the ids of products currently tried on, in the order they were worn. TakeOff removes
	/// an id and TakeAllOff empties the list.
	/// </summary>
	private BetterList<string> wearingProductList = new BetterList<string>();
	/// <summary>
	/// These three functional items are passed along with every TICKET category result.
	/// </summary>
	private BetterList<FunctionallyItem> funcItems = new BetterList<FunctionallyItem>();
	
	private ShopValidator shopValidator = new ShopValidator();
	
	/// <summary>
	/// ITEM and CONSUME loads replace this list, while TICKET appends to it. Ticket recommendations
	/// therefore also draw from whatever an earlier ITEM or CONSUME load left here.
	/// </summary>
	private List<KritikaMobile.Network.Model.Product> categoryRecommendedList = new List<KritikaMobile.Network.Model.Product>();

	public ShopController() {
		funcItems.Add(new FunctionallyItem(FunctionallyItem.ItemType.Stamina));
		funcItems.Add(new FunctionallyItem(FunctionallyItem.ItemType.MonsterWave));
		funcItems.Add(new FunctionallyItem(FunctionallyItem.ItemType.Arena));
	}
	
	/// <summary>
	/// An uncached category is requested from the server, and the response is handled in
	/// OnProductList. A cached category is delivered at once from productsDataByCategory.
	/// </summary>
	public void GetProductList(CategoryType category, OnResultProductList callback)
	{
		if (!productsDataByCategory.ContainsKey(category))
		{
			// Accessory, body and weapon requests send null for Sale; every other category sends
			// true. The two branches differ in nothing else.
			if (category == CategoryType.ACCESSORY || category == CategoryType.BODY || category == CategoryType.WEAPON)
			{
				// When the category's value is 0, the Category key is omitted and only UsableClass
				// and Sale=true are sent.
				NetworkManager.Instance.RequestAuto("Shop/ProductList", ((int)category == 0) ? MessageData.Data(
				        "UsableClass", (int)StaticDataManager.Instance.ClassInfo[PlayerManager.Instance.currentCharacterInfo.classType.ToString()].ShopClassTypeName,
				        "Sale", true) : MessageData.Data(
				        "Category", (int)category,
				        "UsableClass", (int)StaticDataManager.Instance.ClassInfo[PlayerManager.Instance.currentCharacterInfo.classType.ToString()].ShopClassTypeName,
				        "Sale", null),
				        (data) => { OnProductList(category, data, callback); },
				        OnError);
			}
			else 
			{
				NetworkManager.Instance.RequestAuto("Shop/ProductList", ((int)category == 0) ? MessageData.Data(
				        "UsableClass", (int)StaticDataManager.Instance.ClassInfo[PlayerManager.Instance.currentCharacterInfo.classType.ToString()].ShopClassTypeName,
				        "Sale", true) : MessageData.Data(
				        "Category", (int)category,
				        "UsableClass", (int)StaticDataManager.Instance.ClassInfo[PlayerManager.Instance.currentCharacterInfo.classType.ToString()].ShopClassTypeName,
				        "Sale", true),
				        (data) => { OnProductList(category, data, callback); },
				        OnError);
			}
		}
		else
		{
			// A callback takes precedence. Without one, the shop UI is updated only when the shop
			// scene is loaded, while PopupFunctionallyList is always updated.
			if (callback != null)
				callback(UIShopManager.ErrorType.Succeess, productsDataByCategory[category]);
			else if (IsFunctionallyProduct(category))
			{
				if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
					UIShopManager.Instance.UI_ResultProductList(UIShopManager.ErrorType.Succeess, funcItems, productsDataByCategory[category]);
				PopupFunctionallyList.UI_ResultProductList(UIShopManager.ErrorType.Succeess, funcItems, productsDataByCategory[category]);
			}
			else
			{
				if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
					UIShopManager.Instance.UI_ResultProductList(UIShopManager.ErrorType.Succeess, productsDataByCategory[category]);
				PopupFunctionallyList.UI_ResultProductList(UIShopManager.ErrorType.Succeess, productsDataByCategory[category]);
			}
		}
	}
	
	// 기능성 상품인지 확인
	private bool IsFunctionallyProduct(CategoryType category)
	{
		// Only TICKET counts as functional. Its results are delivered together with funcItems.
		if (category == CategoryType.TICKET)
		{
			return true;
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Builds the UI list from server products first and static shop products after them. It
	/// records package children, refreshes recommendations, caches the list and then routes it.
	/// </summary>
	private void OnProductList(CategoryType category, string data, OnResultProductList callback)
	{
		// An empty response returns without caching or calling back, so the caller receives no
		// result at all.
		if (string.IsNullOrEmpty(data))
			return;
		
		CashProductListModel model = LitJson.JsonMapper.ToObject<CashProductListModel>(data);
		BetterList<Product> productListCUI = new BetterList<Product>();
		
		foreach (KritikaMobile.Network.Model.Product product in model.productList)
		{
			// Server entries whose category is 0 are skipped.
			if (product.category == 0)
				continue;
			
			Product uiProduct = new Product(product);
			// 샵에서 상품을 이미 요청했는지 확인해서 가격이랑 ID만 가지고 있는 Product에 StaticData로 받은 정보를 가지고 있는 Product cs를 컨버트시킨다.
			if (productInfoDic.ContainsKey(product.productId.ToString()))
				productInfoDic[product.productId.ToString()] = uiProduct;
			else
				productInfoDic.Add(product.productId.ToString(), uiProduct);
			productListCUI.Add(uiProduct);
		}
		
		// Static products are appended after the server ones. If both sources share an id, both
		// appear in the list, but only the static version stays in productInfoDic.
		ProductsOfCategory productsOfCategory = StaticDataManager.Instance.shopInfo.ProductsByCategory.Find(obj => obj.Category == category);	// 카테고리의 전체 상품
		if(productsOfCategory != null)
		{
			foreach(StaticData.Shop.Product staticProduct in productsOfCategory.ProductList)
			{
				Product shopProduct = new Product(staticProduct);
				if (productInfoDic.ContainsKey(staticProduct.ProductId))
					productInfoDic[staticProduct.ProductId] = shopProduct;
				else
					productInfoDic.Add(staticProduct.ProductId, shopProduct);
				productListCUI.Add(shopProduct);
			}
		}

		// Children are grouped by their parent's id. Wear later looks the group up with the
		// package's product id.
		foreach (ProductPackageChild child in model.productPackChildList)
		{
			var packageProductId = child.productParentId.ToString();
			
			if (!packageInfo.ContainsKey(packageProductId))
				packageInfo.Add(packageProductId, new List<ProductPackageChild>());
			
			packageInfo[packageProductId].Add(child);
		}
		
		
		setRecommendedProductList(category, model.productList);
		
		// Dictionary.Add throws if the category is already cached.
		if ((int)category != 0)	// 최근에 본 목록이라서 카테고리 정보를 업데이트 하면 안된다.
			productsDataByCategory.Add(category, productListCUI);

		// Routing order is callback, then the popup flag, then the shop UI when
		// UIShopManager.IsInit is true. If none of these applies, nothing is delivered.
		if (callback != null)
			callback(UIShopManager.ErrorType.Succeess, productListCUI);
		else if (IsFunctionallyProduct(category))
		{
			if(isRquestPopupFunctionallyProduct)
			{
				PopupFunctionallyList.UI_ResultProductList(UIShopManager.ErrorType.Succeess, funcItems, productListCUI);
				isRquestPopupFunctionallyProduct = false;
			}
			else if(UIShopManager.IsInit)
				UIShopManager.Instance.UI_ResultProductList(UIShopManager.ErrorType.Succeess, funcItems, productListCUI);
		}			
		else
		{			
			if (isRquestPopupFunctionallyProduct)
			{
				// This branch passes the list just built, which is also the list cached in
				// productsDataByCategory for every category except 0.
				PopupFunctionallyList.UI_ResultProductList(UIShopManager.ErrorType.Succeess, productListCUI);
				isRquestPopupFunctionallyProduct = false;
			}
			else if(UIShopManager.IsInit)
				UIShopManager.Instance.UI_ResultProductList(UIShopManager.ErrorType.Succeess, productListCUI);
			
		}
	}
	
	// 게임머니로 구매
	public void BuyByGold(CategoryType category, string productId)
	{
		// A rejected purchase returns here without sending a request.
		if (!shopValidator.BuyByGold(productInfoDic, productId))
		{
			return;
		}
		
		// ShopId carries the enum name of the category, not its numeric value.
		NetworkManager.Instance.RequestAuto("Shop/BuyByGold", 
			MessageData.Data("ShopId", category.ToString(), 
							 "ProductId", productId
							),
			OnBuy,
			OnError);
	}
	
	// 캐시로 구매
	public void BuyByCash(string productId, OnBuySuccess buyCallback, NetworkManager.OnError errorCallback)
	{
		if (!shopValidator.BuyByCash(productInfoDic, productId))
			return;
		
		// Convert.ToInt32 throws FormatException if the id is not numeric.
		int idToInt = System.Convert.ToInt32(productId);
		// A supplied error callback replaces OnError entirely, so OnError's shop UI messages are
		// not shown in that case.
		NetworkManager.Instance.RequestAuto("Shop/BuyByCash",
			MessageData.Data("ProductId", idToInt),
			(data) => { OnBuy(data, buyCallback); },
			(errorCallback != null) ? errorCallback : OnError);
	}
	
	/// <summary>
	/// Does nothing unless UIShopManager is initialised. Category 0 feeds the main banner; ITEM and
	/// TICKET feed the category banner.
	/// </summary>
	private void setRecommendedProductList(CategoryType category, List<KritikaMobile.Network.Model.Product> productList)
	{
		if(UIShopManager.IsInit)
		{
			if ((int)category == 0)
			{
				// From the products flagged newMain, at most 4 are chosen at random.
				List<KritikaMobile.Network.Model.Product> mainRecommendedIsNewList = productList.FindAll(o => { bool target = true; return o.newMain == target; });
				UIShopManager.Instance.SetMainRecommendedData(getRandomProductList(mainRecommendedIsNewList, 4));
			}
			else if (category == CategoryType.ITEM)
			{
				categoryRecommendedList = new List<KritikaMobile.Network.Model.Product>();
				
				categoryRecommendedList = productList.FindAll(o => { bool target = true; return o.newCategory == target; });
				
				UIShopManager.Instance.SetCategoryRecommendedData(getRandomProductList(categoryRecommendedList, 2));
				
			}
			else if (category == CategoryType.CONSUME)
			{
				// CONSUME refreshes the stored list but does not push anything to the UI.
				categoryRecommendedList = new List<KritikaMobile.Network.Model.Product>();
				
				categoryRecommendedList = productList.FindAll(o => { bool target = true; return o.newCategory == target; });
				
			}
			else if (category == CategoryType.TICKET)
			{
				// AddRange keeps entries from earlier ITEM or CONSUME loads, and all of them join
				// the random draw of 2.
				categoryRecommendedList.AddRange( productList.FindAll(o => { bool target = true; return o.newCategory == target; }) );
				UIShopManager.Instance.SetCategoryRecommendedData(getRandomProductList(categoryRecommendedList, 2));
				
			}
		}
	}
	
	/// <summary>
	/// Converts every entry to a UI product, then returns either all of them or max entries drawn
	/// without repeats.
	/// </summary>
	private List<Product> getRandomProductList(List<KritikaMobile.Network.Model.Product> list, int max)
	{
		List<Product> productList = new List<Product>();
		
		foreach (KritikaMobile.Network.Model.Product product in list)
		{
			productList.Add(new Product(product));
		}
		
		List<Product> randomProductList = new List<Product>();
		
		// When there are max or fewer entries, all of them come back in server order and nothing
		// is drawn at random.
		if (max >= productList.Count)
			return productList;

		for(int i = 0; i < max; i++)
		{
			// Random.Range with integers excludes the upper bound. With 5 products and max 2, the
			// first index comes from 0..4; that product is then removed, so the second comes from
			// 0..3, and no product is picked twice.
			int productIndex = UnityEngine.Random.Range(0, productList.Count);
			
			randomProductList.Add(productList[productIndex]);
			productList.RemoveAt(productIndex);
		}

		return randomProductList;
	}	
	
	// 인앱결제 상품을 구매
	public void BuyByCash(InAppPurchaseProduct product) {
		// Only the Android product id is passed to the purchase call.
		string productID = product.pidAndroid;
		RalratiaManager.Instance.Buy(productID);
	}
	
	// 장착 중인 아이템을 구매
	public void BuyWearingItems(List<string> purchaseList)
	{
		// purchaseList holds item ids, not product ids. Each item id is matched against every
		// cached product.
		if (!shopValidator.BuyWearingItems(productInfoDic, wearingProductList, packageInfo, equippedItemInfo.Count))
			return;
		
		List<int> purchaseIdList = new List<int>();
		for (int i = 0; i < purchaseList.Count; ++i)
		{
			KeyValuePair<string, Product> keyValue;
			
			for (var enumerator = productInfoDic.GetEnumerator(); enumerator.MoveNext(); )
			{
				keyValue = enumerator.Current;
				// Every product that sells the same item adds its id. An item id sold under two
				// products therefore puts two ids in the request.
				if (keyValue.Value.ItemId == purchaseList[i])
				{
					purchaseIdList.Add(Convert.ToInt32(keyValue.Value.ProductId));
				}
			}
		}

		// No request is sent when no item id matched a cached product.
		if (purchaseIdList.Count > 0)
		{
			NetworkManager.Instance.RequestAuto("Shop/BuyByCash/List",
			MessageData.Data("ProductIdList", purchaseIdList),
			OnBuy,
			OnError);
		}
	}
	
	/// <summary>
	/// productId is sent as the ticket's item id, and targetItemId identifies the item being moved
	/// to toCharacterId.
	/// </summary>
	public void BuyTransferTicket(long productId, long targetItemId, string toCharacterId)
	{
		NetworkManager.Instance.RequestAuto("Inventory/Transfer",
		MessageData.Data(	"TicketItemId", productId,
							"ItemUniqueId", targetItemId,
							"ToCharacterId", toCharacterId
		),
		OnTransfer,
		OnTransferError);
	}
	
	/// <summary>
	/// Hides the transfer panel and takes cash from the response. The moved item is then removed
	/// from the equipment tab, or failing that the socket tab, before the completion popup is
	/// shown.
	/// </summary>
	private void OnTransfer(string data)
	{
		ItemTransferModel transferData = LitJson.JsonMapper.ToObject<ItemTransferModel>(data);
		UIShopManager.Instance.transferItemController.gameObject.SetActive(false);
		AccountManager.Instance.Cash = transferData.cash;
		InventoryModel target = transferData.item;
		
		if (InventoryManager.Instance.IsItemExist(target.id, StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB))
 		{
			InventoryManager.Instance.DeleteInventoryItem(target.id);
		}
		else if (InventoryManager.Instance.IsItemExist(target.id, StaticData.ItemData.InventoryTabType.SOCKET_TAB))
		{
			InventoryManager.Instance.DeleteSocketItem(target.id);
		}
		
		Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.Transfer.Popup.Final"), 101);
	}
	
	/// <summary>
	/// Only the two handled codes show a popup, but the transfer panel is hidden for every error.
	/// </summary>
	private bool OnTransferError(GeneralErrorModel errorModel)
	{
		if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.CanNotTransportToAnother)
		{
			Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Shop.Transfer.Popup.Error"), 100);
		}
		else if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.CashNotEnough)
		{
			UIShopManager.Instance.popupType = UIShopManager.PopupType.NotEnoughCash;
			Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, "UI.SelectStage.NotEnoughRequestCash", 15);
		}
		UIShopManager.Instance.transferItemController.gameObject.SetActive(false);
		return false;
	}
	
	/// <summary>
	/// Returns the current price of the first product found for the item id, in dictionary
	/// enumeration order. It returns 0 when no product matches, which cannot be told apart from a
	/// price of 0.
	/// </summary>
	public int GetItemsPrice(string id)
	{
		KeyValuePair<string, Product> keyValue;
		
		for (var enumerator = productInfoDic.GetEnumerator(); enumerator.MoveNext(); )
		{
			keyValue = enumerator.Current;
			if (keyValue.Value.ItemId == id)
			{
				return keyValue.Value.GetCurrentPrice();
			}
		}
		
	    return 0;
	}
	
	// 상품이 사용가능한 상태인가?
	public bool IsAbleToBuy(string itemId)
	{
		KeyValuePair<string, Product> keyValue;
		
		for (var enumerator = productInfoDic.GetEnumerator(); enumerator.MoveNext(); )
		{
			keyValue = enumerator.Current;
			if (keyValue.Value.ItemId == itemId &&
				keyValue.Value.avataState == AvataStateType.OnSale)
			{
				return true;
			}
		}
	    return false;
	}

	/// <summary>
	/// Sums current prices of all tried-on products. Each id must still be in productInfoDic,
	/// otherwise the indexer throws KeyNotFoundException.
	/// </summary>
	public int GetWearingItemsPrice()
	{
		int sum = 0;
		foreach (string key in wearingProductList)
		{
			sum += productInfoDic[key].GetCurrentPrice();
		}

		return sum;
	}
	
	private void OnBuy(string data)
	{
		OnBuy(data, null);
	}
	
	/// <summary>
	/// Copies gold, stamina, wave and arena counts from the response into the current character. It
	/// also copies cash and avatar slot counts into the account, then refreshes inventory and logs
	/// each bought item before routing the result.
	/// </summary>
	private void OnBuy(string data, OnBuySuccess callback)
	{
		ResultOfBuyModel model = LitJson.JsonMapper.ToObject<ResultOfBuyModel>(data);
		PlayerManager.Instance.currentCharacterInfo.gold = model.gold;
		PlayerManager.Instance.currentCharacterInfo.stamina = model.stamina;
		PlayerManager.Instance.currentCharacterInfo.monsterWaveCount = model.monsterWaveCount;
		PlayerManager.Instance.currentCharacterInfo.teamArenaCount = model.teamArenaCount;
		
		AccountManager.Instance.Cash = model.cash;
		AccountManager.Instance.avatarWeaponCount = model.avatarWeaponCount;
		AccountManager.Instance.avatarBodyCount = model.avatarBodyCount;
		AccountManager.Instance.avatarWingCount = model.avatarWingCount;
		
		// The account's list entry for the current character is replaced by a Clone of it. Only
		// the first entry whose id matches is replaced.
		for(int i = 0; i < AccountManager.Instance.characterInfoList.Count; i++)
		{
			if(AccountManager.Instance.characterInfoList[i].id == PlayerManager.Instance.currentCharacterInfo.id)
			{
				AccountManager.Instance.characterInfoList[i] = PlayerManager.Instance.currentCharacterInfo.Clone();
				break;
			}
		}
		
		// A null or empty buy list skips both the inventory update and analytics.
		if (model.buyItemList != null && model.buyItemList.Count != 0)
		{
			InventoryManager.Instance.UpdateInventory(model.buyItemList);
			// Sends one analytics event per bought entry, carrying the item id and count.
			foreach (InventoryModel inventory in model.buyItemList)
			{
				GoogleAnalytics.Instance.SetPlayerCustomDimension();
				GoogleAnalytics.Instance.analytics.TrackEventWithPageview("/Lobby", "Item-Shop", "ITEM-GET", inventory.itemId, inventory.count);
			}
		}
		
		// Routing order is callback, then popup flag, then the shop scene. Outside the shop scene
		// with neither a callback nor the flag, only the state updates take effect.
		if (callback != null)
		{
			List<Product> buyItemList = new List<Product>();
			if (model.buyItemList != null)
			{
				foreach (InventoryModel inventory in model.buyItemList)
				{
					SlotData slotData = new SlotData(inventory);
					var product = new Product(slotData);
					buyItemList.Add(product);
				}
			}
			callback(buyItemList);
		}
		else if(isRquestPopupFunctionallyProduct)
		{
			PopupFunctionallyList.UI_ResultBuySuccess();
			isRquestPopupFunctionallyProduct = false;
		}
		else if (Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
		{
			List<Product> buyItemList = new List<Product>();
			if (model.buyItemList != null)
			{
				foreach (InventoryModel inventory in model.buyItemList)
				{
					SlotData slotData = new SlotData(inventory);
					var product = new Product(slotData);
					buyItemList.Add(product);
				}
			}
			UIShopManager.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.Succeess, buyItemList);
			
		}
	}
	
	/// <summary>
	/// Clears the preview when a package is worn, removes previewed items on the new item's part,
	/// then wears the product or each child of the package. It then re-applies an accessory and
	/// reports the equipped parts to the shop UI.
	/// </summary>
	public void Wear(string productId)
	{
		if (!shopValidator.Wear(productId, productInfoDic, wearingProductList))
			return;
		
		// 패키지 아이템을 장착하면 잘못 계산되서 모두 해제 시켜준다.
		if (isWearedPackageItem)
			TakeAllOff();
		
		// 미리보기로 입기를 이미 했다면 제거하고 다시 보여준다.
		StaticData.ItemData itemData = StaticDataManager.Instance.itemInfo[productInfoDic[productId].ItemId];
		foreach (string key in wearingProductList)
		{
			// Skips worn ids that are no longer cached instead of throwing on the lookup below.
			if (productInfoDic.ContainsKey(key) == false || productInfoDic.ContainsKey(productId) == false)
				continue;
			
			StaticData.ItemData wearingItemData = StaticDataManager.Instance.itemInfo[productInfoDic[key].ItemId];
            if (wearingItemData.EquipInfo.Part == itemData.EquipInfo.Part)
			{
				TakeOff(key);
            }
		}
		
		Product tempProduct = productInfoDic[productId];
		if (tempProduct.productServerData.pack)
        {   /* 프로덕트의 pack 필드가 true라면 패키지 아이템을 장착 시켜준다. */
            // A package with no recorded children reports NotExist and returns before its id is
            // added to wearingProductList.
            if (packageInfo.ContainsKey(productId) == false)
            {
                UIShopManager.Instance.UI_ResultWear(UIShopManager.ErrorType.NotExist, null);
                return;
            }
			
			foreach (ProductPackageChild childItem in packageInfo[productId])
			{   // 패키지 상품 리스트를 돌면서 각각의 상품을 착용시킨다.
			    WearAvatarItem(childItem.itemId);
			}
			
			isWearedPackageItem = true;
        }
        else
        {
			WearAvatarItem(tempProduct.ItemId);
			
			isWearedPackageItem = false;
        }
		
		wearingProductList.Add(productId);
		
		// 장착중인 액세서리의 미리보기가 일단 엑세서리 짤라내고 다시 붙이는게 좋아서 같이 갱신시켜줌
		bool isUpdated = false;
		// Re-applies only the first tried-on accessory. If none was tried on, the first equipped
		// accessory in equippedItemInfo is re-applied instead.
		foreach(var wearingItem in wearingProductList)
		{
			if (productInfoDic.ContainsKey(wearingItem))
			{
				StaticData.ItemData wearingItemData = StaticDataManager.Instance.itemInfo[productInfoDic[wearingItem].ItemId];
		        if (wearingItemData != null && wearingItemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
				{
					WearAvatarItem(productInfoDic[wearingItem].ItemId);
					isUpdated = true;
					break;
				}
			}
		}
		
		if (isUpdated == false)
		{
			foreach (var equippedItem in equippedItemInfo)
			{
				if (equippedItem.Value.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
				{
					WearAvatarItem(equippedItem.Value.ItemId);
					break;
				}
			}
		}
		
		// 몸 장착하다가 다른 창 갔다가 돌아온 경우 바디에 가방 날아가서 다시 붙임
        if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_BODY &&
			UIShopManager.Instance.avatarAcc.itemInfo != null && UIShopManager.Instance.avatarAcc.isActiveAndEnabled)
		{
			// 가방은 다시 붙이기만 한다: 입어 보지 않은 (가진) 가방은 입어 본 목록에 넣지 않는다.
			UpdateMesh(StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY, UIShopManager.Instance.avatarAcc.itemInfo.EquipInfo.EffectPath);
		}
		
		UIShopManager.Instance.UI_ResultWear(UIShopManager.ErrorType.Succeess, equippedItemInfo);
	}
	
	/// <summary>
	/// Builds the item's equip data and stores it under its part, then redraws that part's mesh. A
	/// rejected item changes nothing.
	/// </summary>
	private void WearAvatarItem(string itemId)
	{
		EquipItemData equipInfo = new EquipItemData(itemId);
		if (!shopValidator.WearAvatarItem(equipInfo))
			return;
		
		if (equippedItemInfo.ContainsKey(equipInfo.Part))
			equippedItemInfo[equipInfo.Part] = equipInfo;
		else
			equippedItemInfo.Add(equipInfo.Part, equipInfo);
		
		var equipmentMeshPath = equipInfo.MeshPath;
		// Accessories are shown through their effect path rather than a mesh path.
		if (equipInfo.Part == StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY)
			equipmentMeshPath = equipInfo.EffectPath;
		
		UpdateMesh(equipInfo.Part, equipmentMeshPath);
		// Stores a freshly built EquipItemData for the same part, replacing the one stored above.
		UpdateEquippedItemMeshInfo(equipInfo.Part, itemId);
	}
	
	private void UpdateWearingProductItem(StaticData.ItemData.Equip.PartType part)
	{
	
	}
	
	/// <summary>
	/// For weapon and body, an empty path restores the mesh of the item in the player's inventory.
	/// An accessory path, even an empty one, is passed straight through, and other parts are
	/// ignored.
	/// </summary>
	private void UpdateMesh(StaticData.ItemData.Equip.PartType part, string meshPath)
	{
		switch (part)
		{
		case StaticData.ItemData.Equip.PartType.AVATAR_WEAPON:
			if (string.IsNullOrEmpty(meshPath))
				UIShopManager.Instance.UpdateWeaponMesh(InventoryManager.Instance.GetCurrentWeaponMeshPath());
			else
				UIShopManager.Instance.UpdateWeaponMesh(meshPath);
			break;
		case StaticData.ItemData.Equip.PartType.AVATAR_BODY:
			if (string.IsNullOrEmpty(meshPath))
				UIShopManager.Instance.UpdatePlayerMesh(InventoryManager.Instance.GetCurrentBodyMeshPath());
			else
				UIShopManager.Instance.UpdatePlayerMesh(meshPath);
			break;
		case StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY:
			UIShopManager.Instance.UpdateAvatarAccesoryEffect(meshPath);
			break;
		default:
			break;
		}
	}
	
	private void UpdateEquippedItemMeshInfo(StaticData.ItemData.Equip.PartType part, string itemId)
	{
		EquipItemData data = new EquipItemData(itemId);
		if (equippedItemInfo.ContainsKey(part))
			equippedItemInfo[part] = data;
		else
			equippedItemInfo.Add(part, data);
	}
	
	/// <summary>
	/// Empties the preview state without redrawing meshes or resetting isWearedPackageItem.
	/// </summary>
	public void ClearWearingInfo()
	{
		equippedItemInfo.Clear();
		wearingProductList.Clear();
	}
	
	/// <summary>
	/// Clears the preview, reports the now empty dictionary and restores all three meshes from the
	/// inventory. It also resets the package flag, so the next Wear starts clean.
	/// </summary>
	public void TakeAllOff()
	{
		equippedItemInfo.Clear();
		wearingProductList.Clear();
		
		UIShopManager.Instance.UI_ResultTakeOff(UIShopManager.ErrorType.Succeess, equippedItemInfo);
		
		UIShopManager.Instance.UpdatePlayerMesh(InventoryManager.Instance.GetCurrentBodyMeshPath());
		UIShopManager.Instance.UpdateWeaponMesh(InventoryManager.Instance.GetCurrentWeaponMeshPath());
		UIShopManager.Instance.UpdateAvatarAccesoryEffect(InventoryManager.Instance.GetCurrentAvatarAccessoryPath());
		
		isWearedPackageItem = false;
	}
	
	public void TakeOff(StaticData.ItemData.Equip.PartType part)
	{
	    
	}
	
	/// <summary>
	/// Fails with NotExist if the id is not worn, not cached, or its part has no preview. While a
	/// package is worn it removes everything; otherwise it removes only this product's part.
	/// </summary>
	public void TakeOff(string productId)
	{
		// 장착 하지 않았는데 없애려는 경우
		if (!wearingProductList.Contains(productId))
		{
			UIShopManager.Instance.UI_ResultTakeOff(UIShopManager.ErrorType.NotExist, null);
			return;
		}
		
		if (!productInfoDic.ContainsKey(productId))
		{
			UIShopManager.Instance.UI_ResultTakeOff(UIShopManager.ErrorType.NotExist, null);
			return;
		}
		
		if (isWearedPackageItem)
		{
			TakeAllOff();
		}
		else
		{
			Product tempProduct = productInfoDic[productId];
			StaticData.ItemData itemData = StaticDataManager.Instance.itemInfo[tempProduct.ItemId];
			
			// 리스트에 없는 경우
			if (!equippedItemInfo.ContainsKey(itemData.EquipInfo.Part))
			{
				UIShopManager.Instance.UI_ResultTakeOff(UIShopManager.ErrorType.NotExist, null);
				return;
			}

			wearingProductList.Remove(productId);
			equippedItemInfo.Remove(itemData.EquipInfo.Part);
			// The empty path makes UpdateMesh fall back to the inventory mesh for weapon and body.
			UpdateMesh(itemData.EquipInfo.Part, string.Empty);
		}
	}
		
	/// <summary>
	/// Clears equippedItemInfo and the product, package and category caches, so the next
	/// GetProductList call requests from the server again. wearingProductList and
	/// categoryRecommendedList are left as they are.
	/// </summary>
	public void OnClose()
	{
		equippedItemInfo.Clear();
		productInfoDic.Clear();
		packageInfo.Clear();
		productsDataByCategory.Clear();
	}
	
	/// <summary>
	/// Maps five purchase error codes to shop UI results; any other code produces no UI call.
	/// </summary>
	private bool OnError(GeneralErrorModel errorModel)
	{
		if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.InventoryFull)
		{
			UIShopManager.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.OverFlow, null);
		}
		else if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.GoldNotEnough)
		{
			UIShopManager.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotEnoughGold, null);
		}
		else if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.BuyLimitCount)
		{
			UIShopManager.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.LimitCount, null);
		}
		else if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.BuyLimitTime)
		{
			UIShopManager.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.LimitTime, null);
		}
		else if (errorModel.ErrorCode == (int)GeneralErrorCodeEnumModel.BuyPeriodOver)
		{
			UIShopManager.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.InvalidDate, null);
		}
		return false;
	}
    
    /// <summary>
    /// Adds the product only when its id is absent, so an existing entry is never replaced.
    /// </summary>
    public void AddNotSaledAvatar(Product product)
    {
        if (!productInfoDic.ContainsKey(product.ProductId.ToString()))
        {
            productInfoDic.Add(product.ProductId.ToString(), product);
        }
    }

    /// <summary>
    /// Searches linearly by UniqueId and returns the first match, or null when none matches.
    /// </summary>
    public Product GetItemInfo(long uniqueId)
    {
        foreach (var productInfo in productInfoDic)
        {
            if (productInfo.Value.UniqueId == uniqueId) return productInfo.Value;
        }
        return null;
    }
}
