/*
 * Builds and runs a shop popup that lists stamina, ticket, gold or cash products for one
 * ShopListType. A static opener instantiates the prefab under a named parent and calls
 * ReqeustData, which lays out the frame and asks a new ShopController for one product category.
 * The static UI_ResultProductList overloads later find the instance by the GameObject name
 * "PopupFunctionallyList", filter the returned products for its shopType and pass them to
 * InitShopList, which rebuilds the grid rows. After a purchase, UI_ResultBuySuccess refreshes the
 * counts in the popup and in the current scene and shows a timed success banner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lobby.Shop.UIStruct;
using System.Collections;
using StaticData;
using CategoryType = StaticData.Shop.CategoryType;
using System.Text;

public class PopupFunctionallyList : MonoBehaviour, IBackKeyResponse 
{
	/// <summary>
	/// Set by the four-argument opener only when the parent object is found; IsInit reads it.
	/// </summary>
	private static PopupFunctionallyList popupFunctionallyList;

	public PopupItemBuying PopupItemBuying;
	public UISprite iconType;
	public UILabel labelTitle;
	public UILabel labelCount;
	public UILabel labelSuccess;
	
	public UILabel labelMothlyPackage;
	
	public GameObject resultSuccess;
	
	public GameObject goBg;
	public GameObject goBox;
	
	public GameObject buttonOfferWall;
	public GameObject buttonEventLimit;
	public GameObject buttonMonthlyPackage;
	
	public GameObject prefabKaratButton;
	public UIGrid gridScrollView;
	
	/* 
	 *VipLeve에 대한 정보. 
	 *VipInfo로 GameObject들이 붙어있다.
	 */
	public GameObject vipInfo;
	public IncreaseprogressBar vipLevelGauge;
	public UILabel labelVipLevel;
	public UILabel labelVipNextInfo;
	
	/// <summary>
	/// Rows created by InitShopList for the current list; clearProductList destroys them before a
	/// rebuild.
	/// </summary>
	List<FunctionallySaleListContents> products = new List<FunctionallySaleListContents>();
	
	private BetterList<Product> shopList;
	
	public UIShopManager.ShopListType shopType;
	public ShopController shopController;

	[HideInInspector]
	public ResultSuccessCallback resultSuccessCallback;
	
	public delegate void ResultSuccessCallback();
	
	/// <summary>
	/// Static, so one value is shared by every instance; SendPopupOk reads it to decide which shop
	/// list to reopen.
	/// </summary>
	private static PayType popupPayType;
	public static PayType PopupPayType {
		get {
			return popupPayType;
		}
		set {
			popupPayType = value;
		}
	}
	
	private Product buyingItem;
	public Product BuyingItem {
		get {
			return buyingItem;
		}
		set {
			buyingItem = value;
		}
	}
	
	/// <summary>
	/// Four-entry bonus tables, one per shop type, indexed by row position; rows at index 4 or
	/// later are given no BonusValue.
	/// </summary>
	private int[]		  bonusStaminaList = new int[4];
	private int[]		  bonusMonsterList = new int[4];
	private int[]		  bonusTeamArenaList = new int[4];
	private int[]		  bonusArenaList = new int[4];
	private int[]		  bonusGoldList = new int[4];
	
	/// <summary>
	/// Reused for several labels; each use sets Length to 0 first so earlier text does not carry
	/// over.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	
	#region prefab Funtion
	private static string GetPrefabPath()
	{
		// Path inside a Resources folder, as Resources.Load expects.
		return "UI/PopupFunctionallyList";
	}
	
	public static bool IsInit ()
	{
		// Unity's overloaded comparison makes a destroyed popup compare equal to null, so this
		// turns false after Hide destroys the instance.
		return popupFunctionallyList != null;
	}
	
	/*
	 * VipInfo 관련 Init
	 */	
	private void OnSetMyVipLevel()
	{
		// The VIP level is used directly as an index into VipDataList.
		uint vipLevel = SingletonMonoBehaviour<AccountManager>.Instance.vipLevel;
		VipData targetVipData = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList[(int)vipLevel];
		
		string vipLevelString = string.Format(Locale.Locale.Localize("UI.Event.VipLevel"), vipLevel.ToString());
		labelVipLevel.text = vipLevelString;
		
		// A negative RequiredExp marks the top level, where there is no next level to count
		// toward.
		if(targetVipData.RequiredExp < 0)
		{
			builder.Length = 0;
			// The text is wrapped in NGUI color markup, with the closing [-] tag ending the color.
			builder.Append("[fede05]");
			builder.Append(Locale.Locale.Localize("UI.Event.VipLevelMax"));
			builder.Append("[-]");
			labelVipNextInfo.text = builder.ToString();
			// At the top level the gauge is drawn full, using the RequiredExp of the
			// second-to-last entry as both the current and the maximum value.
			VipData data = SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList[
                SingletonMonoBehaviour<StaticDataManager>.Instance.vipStaticData.VipDataList.Count - 2];
			vipLevelGauge.OnSetGauege(data.RequiredExp, data.RequiredExp);
		}
		else
		{
			// For example, at level 3 with 320 exp and a RequiredExp of 500, the label shows 180
			// remaining toward level 4.
			labelVipNextInfo.text = string.Format(Locale.Locale.Localize("UI.Event.VipNextInfo"), 
					(targetVipData.RequiredExp - SingletonMonoBehaviour<AccountManager>.Instance.vipExp).ToString(), 
					(vipLevel+1).ToString());
			vipLevelGauge.OnSetGauege(SingletonMonoBehaviour<AccountManager>.Instance.vipExp, targetVipData.RequiredExp);
		}
	}
	
	public void OnShowPopupVIPWindow()
	{
		// The list is destroyed before the VIP window opens, so returning from it needs a new call
		// to an opener.
		Hide();
		
		PopupVIPWindow.ShowPopupVIPWindow("Root Panel");
	}
	
	public static void ShowPopupFunctionallyList(string parent, UIShopManager.ShopListType type, int depth)
	{
		//골드는 뽑기 팝업을 보여준다.
        switch(type)
        {
            // Gold requests open the separate gold shop popup instead of this list.
            case UIShopManager.ShopListType.Gold:
                PopupGoldShop popup = PopupGoldShop.GetGoldShopPopup();
                popup.Show();
            break;
            default:
                // Every other type goes through the full opener with no success callback.
                ShowPopupFunctionallyList(parent, type, depth, null);
            break;
        }
		
	}
	
	public static void ShowPopupFunctionallyList(string parent, UIShopManager.ShopListType type, int depth, ResultSuccessCallback callback)
	{
		// The prefab is instantiated even when no parent is given or found; only the steps below
		// depend on the parent.
		GameObject prefab = Instantiate(Resources.Load(GetPrefabPath())) as GameObject;
	
		if( !string.IsNullOrEmpty(parent)) {
            // 시나리오 완료 후 재열어질때의 탐색실패 문제씀.. 기능 작동에 문제는 없으나 Warning 뜨니 일단 수정.
            GameObject affectParent = GameObject.Find(parent);
            if( affectParent != null) {
                // This exact name is what the static result handlers pass to GameObject.Find to
                // reach the instance.
                prefab.name			 = "PopupFunctionallyList";
                prefab.transform.parent = affectParent.transform;
                // The product request is sent before the callback is stored; the callback is only
                // used once a purchase succeeds.
                prefab.GetComponent<PopupFunctionallyList>().ReqeustData( type);
                prefab.GetComponent<PopupFunctionallyList>().resultSuccessCallback = callback;


                popupFunctionallyList = prefab.GetComponent<PopupFunctionallyList>();
            }
		}
		
		// Reset after reparenting so the popup sits at the parent's origin at unit scale.
		prefab.transform.localScale	= Vector3.one;
		prefab.transform.localPosition = Vector3.zero;
	}
	#endregion

	/// <summary>
	/// Stores the list type, resets the frame and buttons to the default layout, and then requests
	/// one product category; the server reply arrives later through UI_ResultProductList.
	/// </summary>
	public void ReqeustData( UIShopManager.ShopListType _type)
	{
		shopType = _type;
		shopController = new ShopController();
			
		shopController.IsRquestPopupFunctionallyProduct = true;
		
		// Default frame size for non-cash lists; InitShopList may enlarge it once the number of
		// rows is known.
		goBg.GetComponent<UIWidget>().SetDimensions(1018, 490);
		goBox.GetComponent<UIWidget>().SetDimensions(974, 365);
		buttonOfferWall.SetActive(false);
		buttonEventLimit.SetActive(false);
		buttonMonthlyPackage.SetActive(false);
		
		labelCount.gameObject.SetActive(true);
		vipInfo.SetActive(false);
		
		if(shopType == UIShopManager.ShopListType.Gold)				//골드
		{
			shopController.GetProductList(CategoryType.GOLD, null);
		} 
		else if(shopType == UIShopManager.ShopListType.Cash)			// 캐쉬
		{
			labelCount.gameObject.SetActive(false);
			vipInfo.SetActive(true);
			OnSetMyVipLevel();
			
			// Remaining days of the daily karat package.
			int remainKaratPackageDays = SingletonMonoBehaviour<AccountManager>.Instance.dailyNormalKaratModule.remainDays;
			if(labelMothlyPackage != null)
			{
				// The day shown is the maximum plus one minus the remaining days; with a maximum
				// of 30 and 30 days left it reads day 1 of 30.
				string tmpDays = string.Format(Locale.Locale.Localize("UI.Event.MonthlyDays"), (StaticData.Constants.DAILY_KARAT_MAX_DAYS + 1 - remainKaratPackageDays) .ToString(), StaticData.Constants.DAILY_KARAT_MAX_DAYS.ToString());
				// With fewer than one remaining day the label is left empty.
				labelMothlyPackage.text = remainKaratPackageDays < 1 ? string.Empty : tmpDays;
			}
			
			shopController.GetProductList(CategoryType.CASH, null);
			buttonEventLimit.SetActive(true);
			buttonMonthlyPackage.SetActive(true);
			
			// The cash layout uses a taller frame to make room for the VIP block and the extra
			// buttons.
			goBg.GetComponent<UIWidget>().SetDimensions(1018, 620);
			goBox.GetComponent<UIWidget>().SetDimensions(974, 490);
		}
		else															// 티켓
		{
			shopController.GetProductList(CategoryType.TICKET, null);
		}
	}
	
	/// <summary>
	/// Result handler for the gold and cash categories; it does nothing if no object named
	/// "PopupFunctionallyList" exists.
	/// </summary>
	public static void UI_ResultProductList(UIShopManager.ErrorType errorType, BetterList<Product> productList)
	{
		// Popup의 상점 리스트가 만들어 질때 필요한 데이터 대상 처리, FunctionallyItem 제외한 데이터 리송신 
		
		BetterList<Product> shopList = new BetterList<Product>();

		if(GameObject.Find("PopupFunctionallyList") == null) {
			return;
		}
		
		PopupFunctionallyList scr = GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>();
		
		if(scr.shopType == UIShopManager.ShopListType.Gold)
		{
			//골드
			foreach (Product p in productList )
			{
				// Plain gold entries are kept as they are, while pack entries have their Count
				// scaled to the gold they give.
				if(p.ItemId == StaticData.StaticdataConstants.GOLD) {
					shopList.Add(p); 
				} else if(p.ItemId == StaticData.Constants.ITEM_GOLD_PACK_STRING) {
					// For example, a gold pack with Count 5 is listed as 500; the Product object
					// passed in is changed in place.
					p.Count = p.Count * 100;
					shopList.Add(p);
				} else if(p.ItemId == StaticData.Constants.ITEM_GOLD_PACK_1K_STRING) {
					p.Count = p.Count * 1000;
					shopList.Add(p);
				} else if(p.ItemId == StaticData.Constants.ITEM_GOLD_PACK_1M_STRING) {
					p.Count = p.Count * 1000000;
					shopList.Add(p);
				}
			}
		}
		else if(scr.shopType == UIShopManager.ShopListType.Cash)
		{
			//캐쉬
			foreach (Product p in productList)
			{
				// Only entries whose ItemId is the cash item are kept.
				if(p.ItemId == StaticData.StaticdataConstants.CASH) {
					shopList.Add(p);
				}
			}
		}
		// For shop types other than Gold and Cash, the list passed on is empty.
		scr.InitShopList(shopList);
	}	
	
	/// <summary>
	/// Result handler for stamina and ticket categories: it keeps each type's normal and forced
	/// items and sorts them.
	/// </summary>
	public static void UI_ResultProductList(UIShopManager.ErrorType errorType, BetterList<FunctionallyItem> funcItemsInfo, BetterList<Product> productList)
	{
		// Popup의 상점 리스트가 만들어 질때 필요한 데이터 대상 처리, FunctionallyItem 제외한 데이터 리송신 		
		BetterList<Product> shopList = new BetterList<Product>();

		if(GameObject.Find("PopupFunctionallyList") == null) {
			return;
		}
		
		PopupFunctionallyList scr = GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>();
		
		if( scr.shopType == UIShopManager.ShopListType.STAMINA) {
			foreach (Product p in productList )
			{
				if(p.ItemId == StaticData.Constants.ITEM_STAMINA_STRING || 
					p.ItemId == StaticData.Constants.ITEM_STAMINA_FORCED_STRING) {
					shopList.Add(p); 
				}
			}
		} else if( scr.shopType == UIShopManager.ShopListType.MONSTER_WAVE_TICKET) {
			foreach (Product p in productList )
			{
				if(p.ItemId == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING || 
					p.ItemId == StaticData.Constants.ITEM_MONSTERWAVE_TICKET_FORCED_STRING) {
					shopList.Add(p); 
				}
			}
		} else if( scr.shopType == UIShopManager.ShopListType.ARENA_TICKET) {
			foreach (Product p in productList )
			{
				if(p.ItemId == StaticData.Constants.ITEM_ARENA_TICKET_STRING ||
					p.ItemId == StaticData.Constants.ITEM_ARENA_TICKET_FORCED_STRING) {
					shopList.Add(p); 
				}
			}
		} else if( scr.shopType == UIShopManager.ShopListType.TEAM_ARENA_TICKET) {
			foreach (Product p in productList )
			{
				if(p.ItemId == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING ||
					p.ItemId == StaticData.Constants.ITEM_TEAM_ARENA_TICKET_FORCED_STRING) {
					shopList.Add(p); 
				}
			}
		} else if( scr.shopType == UIShopManager.ShopListType.TOWER_TRIAL_TICKET) {
			foreach (Product p in productList )
			{
				if(p.ItemId == StaticData.Constants.ITEM_TOWER_TRIAL_TICKET_STRING || 
					p.ItemId == StaticData.Constants.ITEM_TOWER_TRIAL_TICKET_FORCED_STRING) {
					shopList.Add(p); 
				}
			}
		}
		
		// Sorted ascending by Count, so rows run from the smallest bundle to the largest, for
		// example 1, 5, 10.
		shopList.Sort(delegate (Product x, Product y)
		{
			return x.Count.CompareTo(y.Count);
		}
		);
		
		scr.InitShopList(shopList);
	}
	
	/// <summary>
	/// Destroys the GameObject of each row, so the button objects are removed from the grid.
	/// </summary>
	private void clearProductList()
	{
		if(products.IsNullOrEmpty() == false)
		{
			for(int i = 0; i < products.Count ; i++)
			{
				Destroy(products[i].gameObject);
			}
		}
		products.Clear();
	}
	
	/// <summary>
	/// Clones the row prefab into the grid, names it with the given suffix, and gives the row a
	/// reference to this popup.
	/// </summary>
	private FunctionallySaleListContents instantiateKaratButton(string pname)
	{
		GameObject newProduct = Instantiate(prefabKaratButton) as GameObject;
		newProduct.name = prefabKaratButton.name + pname;
		
		newProduct.transform.parent		 = gridScrollView.transform;
		newProduct.transform.localScale	 = Vector3.one;
		newProduct.transform.localPosition = Vector3.zero;
		
		FunctionallySaleListContents contents = newProduct.GetComponent<FunctionallySaleListContents>();
		contents.popupFunctionallyList = this;
		return contents;
	}

	/// <summary>
	/// Builds six local entries whose price is 100 times the karat amount, for example 10 gives
	/// "1000", with pid, title and description all equal to that price and bonus equal to the karat
	/// amount.
	/// </summary>
	private List<KritikaMobile.Network.Model.InAppDescriptionData> GetInAppDescriptionList()
	{
		int[] karatArray = {10,20,50,100,200,500};
		List<KritikaMobile.Network.Model.InAppDescriptionData> result = new List<KritikaMobile.Network.Model.InAppDescriptionData>();
		
		for(int i = 0; i < karatArray.Length; i++)
		{
			KritikaMobile.Network.Model.InAppDescriptionData newData = new KritikaMobile.Network.Model.InAppDescriptionData();
			newData.price = (100 * karatArray[i]).ToString();
			newData.pid = newData.price;
			newData.paymentCode = "$";
			newData.bonus = karatArray[i];
			newData.localizedTitle = newData.pid;
			newData.localizedDescription = newData.pid;
			result.Add(newData);
		}
		
		return result;
	}
	
	private void instantiateBonusButton()
	{
		instantiateBonusButtonInternal(buttonMonthlyPackage);
		instantiateBonusButtonInternal(buttonEventLimit);
		instantiateBonusButtonInternal(buttonOfferWall);
	}
	
	
	/// <summary>
	/// Clones one of the three scene buttons that ReqeustData hid, activates the copy and places it
	/// in the grid.
	/// </summary>
	private void instantiateBonusButtonInternal(GameObject prefab)
	{
		GameObject newButton = Instantiate(prefab) as GameObject;
		newButton.SetActive(true);
		// Copying the source name keeps the "(Clone)" suffix that Instantiate adds off the new
		// button.
		newButton.name = prefab.name;
		newButton.transform.parent		 = gridScrollView.transform;
		newButton.transform.localScale   = Vector3.one;
		newButton.transform.localPosition = Vector3.zero;
	
		FunctionallySaleListContents contents = newButton.GetComponent<FunctionallySaleListContents>();
		contents.popupFunctionallyList = this;
		
	}
	
	public void InitShopList(BetterList<Product> _list)
	{
		builder.Length = 0;
		// The enum name forms the locale key, so STAMINA looks up "UI.Common.STAMINA" and fills it
		// into the title format.
		builder.Append("UI.Common.");
		builder.Append(shopType);
		labelTitle.text = string.Format(Locale.Locale.Localize("UI.Shop.BuyFuntion"), Locale.Locale.Localize(builder.ToString()));
		
		// Types matched by none of the checks below get an empty sprite name.
		string spriteName = string.Empty;
		
		if(shopType == UIShopManager.ShopListType.STAMINA)
		{
			spriteName = "icon_stamina";
		}
		
		if(shopType == UIShopManager.ShopListType.ARENA_TICKET)
		{
			 spriteName = "icon_Card_2";
		}
		
		if(shopType == UIShopManager.ShopListType.TEAM_ARENA_TICKET)
		{
			 spriteName = "icon_Card_4";
		}
		
		if(shopType == UIShopManager.ShopListType.MONSTER_WAVE_TICKET ||
			shopType == UIShopManager.ShopListType.TOWER_TRIAL_TICKET) 
		{
			 spriteName = "icon_Card_1";
		}
		
		if(shopType == UIShopManager.ShopListType.Gold)
		{
			 spriteName = "icon_GOLD";
		}
		
		if(shopType == UIShopManager.ShopListType.Cash)
		{
			 spriteName = "icon_CASH";
		}
		
		iconType.spriteName = spriteName;
		iconType.MakePixelPerfect();
		
		int[] tmpBonusList = null;
		
		// Old rows are destroyed before new ones are built, so repeated results do not stack rows.
		clearProductList();
		
		if(shopType == UIShopManager.ShopListType.Cash)
		{
			builder.Length = 0;
			builder.Append(SingletonMonoBehaviour<AccountManager>.Instance.Cash);
			builder.Append("/ 1000000");
			labelCount.text = builder.ToString();
		
			int index = 0;
			// List.Sort works in place, so this reorders the RalratiaManager's own
			// inAppDescription list, not a copy.
			List<KritikaMobile.Network.Model.InAppDescriptionData> sortedList = SingletonMonoBehaviour<RalratiaManager>.Instance.inAppDescription ;
			sortedList.Sort(KritikaMobile.Network.Model.InAppDescriptionData.SortPrice);
			
			foreach(KritikaMobile.Network.Model.InAppDescriptionData desc in sortedList)
			{
				// Only CARAT and MONTHLY_CARAT pids become rows. Index counts only these, so it
				// can differ from the position in sortedList.
				if(SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.GetTypeOfPid(desc.pid) == StaticData.InAppPurchaseProduct.ProductType.CARAT ||
					SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.GetTypeOfPid(desc.pid) == StaticData.InAppPurchaseProduct.ProductType.MONTHLY_CARAT)
				{
					// Rows are named with the filtered index, so names and Index values run 0, 1,
					// 2 across the kept entries only.
					FunctionallySaleListContents nexProductContents = instantiateKaratButton(index.ToString());
					nexProductContents.gameObject.SetActive(true);
					nexProductContents.Index = index;
					nexProductContents.BonusValue = desc.bonus;
					nexProductContents.OnSetCashData(shopType, desc);
					
					if( SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.GetTypeOfPid(desc.pid) == StaticData.InAppPurchaseProduct.ProductType.MONTHLY_CARAT)
					{
						StaticData.InAppPurchaseProduct iapProduct = SingletonMonoBehaviour<StaticDataManager>.Instance.inAppPurchaseInfo.GetIAPProductOfPid(desc.pid);
						
						if(iapProduct != null)
						{
							// The first-of-month bonus badge is shown when the package id is not
							// in the purchase record or its count is below 1; packageId must parse
							// as an int or int.Parse throws.
							if(SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic.ContainsKey(int.Parse(iapProduct.packageId)))
							{
								if( SingletonMonoBehaviour<AccountManager>.Instance.productPackageController.dic[int.Parse(iapProduct.packageId)].count < 1)
								{
									nexProductContents.labelFirstOfMonth.text = string.Format(Locale.Locale.Localize("Shop.Product.Cash.Bonus"), "+"+desc.localizedTitle);
									nexProductContents.labelFirstOfMonth.transform.parent.gameObject.SetActive( true);
								}
							}
							else
							{
								nexProductContents.labelFirstOfMonth.text = string.Format(Locale.Locale.Localize("Shop.Product.Cash.Bonus"), "+"+desc.localizedTitle);
								nexProductContents.labelFirstOfMonth.transform.parent.gameObject.SetActive( true);
							}
						}
					}
					
					index++;
					products.Add(nexProductContents);
				}
			}
			// The offer wall button goes after all the karat rows.
			instantiateBonusButtonInternal(buttonOfferWall);
		}
		else
		{
			//일반
			
			if(shopType == UIShopManager.ShopListType.STAMINA)
			{
				builder.Length = 0;
				builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina);
				builder.Append("/500");
				labelCount.text = builder.ToString();
			}
			else if( shopType == UIShopManager.ShopListType.MONSTER_WAVE_TICKET ||
                    shopType == UIShopManager.ShopListType.TOWER_TRIAL_TICKET)
			{
				builder.Length = 0;
				builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount);
				builder.Append("/");
				builder.Append(StaticData.Constants.MAX_MONSTER_WAVE_TICKET);
				labelCount.text = builder.ToString();
			}
			else if (shopType == UIShopManager.ShopListType.ARENA_TICKET)
			{
				builder.Length = 0;
				builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount);
				builder.Append("/");
				builder.Append(StaticData.Constants.MAX_ARENA_TICKET);
				labelCount.text = builder.ToString();
			}
			else if (shopType == UIShopManager.ShopListType.TEAM_ARENA_TICKET)
			{
				builder.Length = 0;
				builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount);
				builder.Append("/");
				builder.Append(StaticData.Constants.MAX_TEAM_ARENA_TICKET);
				labelCount.text = builder.ToString();
			}
			else if(shopType == UIShopManager.ShopListType.Gold)
			{
				builder.Length = 0;
				builder.Append(SingletonMonoBehaviour<PlayerManager>.Instance.gold);
				builder.Append("/ 1000000000");
				labelCount.text = builder.ToString();
			}

			if(shopType == UIShopManager.ShopListType.STAMINA)
			{
				tmpBonusList = bonusStaminaList;
			}	
			
			if(shopType == UIShopManager.ShopListType.ARENA_TICKET)
			{
				tmpBonusList = bonusArenaList;
			}	
			
			if(shopType == UIShopManager.ShopListType.TEAM_ARENA_TICKET)
			{
				tmpBonusList = bonusTeamArenaList;
			}
			
			if(shopType == UIShopManager.ShopListType.MONSTER_WAVE_TICKET ||
				shopType == UIShopManager.ShopListType.TOWER_TRIAL_TICKET)
			{
				tmpBonusList = bonusMonsterList;
			}
			
			if(shopType == UIShopManager.ShopListType.Gold)
			{
				tmpBonusList = bonusGoldList;
			}
			
			// Row i shows product i of the filtered list and takes bonus entry i when the bonus
			// table is long enough.
			for(int i = 0,nativesize = _list.size; i < nativesize; i++)
			{
				FunctionallySaleListContents newProduct = instantiateKaratButton(i.ToString());
				products.Add(newProduct);
		
				newProduct.gameObject.SetActive(true);
				newProduct.Index = i;
				if(tmpBonusList.Length > i)
				{
					newProduct.BonusValue = tmpBonusList[i];
				}
				newProduct.OnSetData(shopType, _list[i]);
			}
		}
		
		// Lays out the newly added rows in the grid.
		gridScrollView.Reposition();
		
		if(shopType != UIShopManager.ShopListType.Cash) {
			// Lists with more than 6 rows get the taller frame, for example 7 rows give 580 by 440
			// instead of 490 by 365; the cash layout keeps the size set in ReqeustData.
			goBg.GetComponent<UIWidget>().SetDimensions(1018,_list.size > 6?580:490);
			goBox.GetComponent<UIWidget>().SetDimensions(974,_list.size > 6 ? 440 : 365);
		}
	}
	
	public void OnShowRequestBuyingItem(Product _info)
	{
		PopupItemBuying.Show();
		PopupItemBuying.Init(_info, null);
	}
	
	/// <summary>
	/// Called after a purchase succeeds. It refreshes the ticket display of whichever scene is
	/// loaded, then this popup's own count or VIP block, and finally the banner and callback.
	/// </summary>
	public static void UI_ResultBuySuccess()
	{
		if(GameObject.Find("PopupFunctionallyList") == null) {
			return;
		}
		
		PopupFunctionallyList scr = GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>();
		
		if( scr.shopType == UIShopManager.ShopListType.ARENA_TICKET) {
			if(Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_OPPONENT)
			{
				SingletonMonoBehaviour<UIArenaOpponentManager>.Instance.UI_UpdateArenaTicket();
			}
			else if(Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_BUFF)
			{
				SingletonMonoBehaviour<UIArenaBuffManager>.Instance.UI_UpdateArenaTicket();
			}
		} else if( scr.shopType == UIShopManager.ShopListType.TEAM_ARENA_TICKET) {
			if( Application.loadedLevelName == StaticData.StaticdataConstants.ARENA_TEAMOPPONENT) {
				SingletonMonoBehaviour<UITeamArenaStart>.Instance.teamArenaInfo.UpdateArenaTicket();
			}
		} else if( scr.shopType == UIShopManager.ShopListType.MONSTER_WAVE_TICKET) {
			if( Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_MONSTERWAVE) {
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UI_UpdateArenaTicket();
			} else if( Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_TOWERTRIAL) {
				SingletonMonoBehaviour<UISelectTowerTrialManager>.Instance.UI_UpdateArenaTicket();
			}
			else if(Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_WORLDRAID)
			{
				SingletonMonoBehaviour<UISelectWorldRaidManager>.Instance.UI_UpdateArenaTicket();
			}
		}
			
		// The popup's count label is rebuilt with the same format InitShopList uses for this type.
		if( scr.shopType == UIShopManager.ShopListType.STAMINA) {
			scr.labelCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina + "/500";
			
			if(Application.loadedLevelName == StaticData.StaticdataConstants.SELECT_STAGE)
			{
				SingletonMonoBehaviour<UISelectStageModeManager>.Instance.staminaController.Set(
                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina, 
                    SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.nextStaminaUpdateTime);
			}
		} else if( scr.shopType == UIShopManager.ShopListType.MONSTER_WAVE_TICKET ||
                   scr.shopType == UIShopManager.ShopListType.TOWER_TRIAL_TICKET) {
			scr.labelCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount + 
					"/" + StaticData.Constants.MAX_MONSTER_WAVE_TICKET;
        } else if( scr.shopType == UIShopManager.ShopListType.ARENA_TICKET) {
			scr.labelCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.arenaCount + 
					"/" + StaticData.Constants.MAX_ARENA_TICKET;
		} else if( scr.shopType == UIShopManager.ShopListType.TEAM_ARENA_TICKET) {
			scr.labelCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount + 
					"/" + StaticData.Constants.MAX_TEAM_ARENA_TICKET;
		} else if( scr.shopType == UIShopManager.ShopListType.Gold) {
			scr.labelCount.text = SingletonMonoBehaviour<PlayerManager>.Instance.gold + "/ 1000000000";
		} else if( scr.shopType == UIShopManager.ShopListType.Cash) {
			// A cash purchase can change VIP exp, so the level, text and gauge are recomputed.
			scr.OnSetMyVipLevel();
			
			if( Application.loadedLevelName == StaticData.StaticdataConstants.SELECT_STAGE) {
				
			} else if( Application.loadedLevelName == StaticData.StaticdataConstants.SCENE_MONSTERWAVE) {
				SingletonMonoBehaviour<UISelectMonsterWaveManager>.Instance.UpdateVipInfo();
			}
		}

		// While the banner from an earlier success is still visible, this returns early, skipping
		// the player info refresh and the callback.
		if(scr.resultSuccess.activeSelf)
		{
			return;
		}
		
		SingletonMonoBehaviour<PlayerInfoController>.Instance.UpdateAll();
		
		scr.OnShowResultSuccess();
	}
		
	public void OnShowResultSuccess()
	{
		// The callback runs right away and does not wait for the banner to hide.
		StartCoroutine(ShowResultSuccess());
		
		if(resultSuccessCallback != null)
		{
			resultSuccessCallback();
		}
	}
	
	public IEnumerator ShowResultSuccess()
	{
		resultSuccess.SetActive(true);
		
		string locale = Locale.Locale.Localize("UI.Shop.BuyResultSuccess");
		
		string successStr = string.Format(locale, Locale.Locale.Localize("UI.Common." + shopType.ToString()));
		
		labelSuccess.text = successStr;
		
		// The banner stays visible for 1.6 seconds; destroying or deactivating the popup stops the
		// coroutine before it hides the banner.
		yield return new WaitForSeconds(1.6f);
		
		resultSuccess.SetActive(false);
	}
	
	public void OnReset()
	{
		
	}
	
	public void Hide()
	{
		// Deactivating first makes OnDisable remove the popup from the back-key stack at once,
		// because Destroy only takes effect at the end of the frame.
		gameObject.SetActive(false);
		Destroy (gameObject);
	}
	
	public void Show ()
	{
		gameObject.SetActive(true);
	}
	
	private void OpenOfferWall()
	{
		SingletonMonoBehaviour<RalratiaManager>.Instance.ShowOfferWall(true);
	}
	
	private void OpenEventLimited()
	{
		Hide();
		SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(
                LimitedPackageManager.LimitedPackageType.EventDefault, true);
	}
		
	private void OpenMonthlyPackage()
	{
		Hide();
		SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(
                LimitedPackageManager.LimitedPackageType.EventMonthly, true);
	}
	
	/// <summary>
	/// Closes this popup and reopens the shop that matches the static PopupPayType; Gold goes to
	/// the gold shop popup through the three-argument opener, and any other pay type only closes.
	/// </summary>
	private void SendPopupOk()
	{
		Hide();
		
		if(PopupPayType == PayType.Cash)
		{
			ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
		}
		else if(PopupPayType == PayType.Gold)
		{
			ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
		}
	}
	
	private void SendPopupNo()
	{
		
	}
	
	#region BackKeyMapping
	void OnEnable()
	{				
		// Each time the popup is enabled it is pushed onto the back-key stack, and OnDisable
		// removes it again.
		PushStack();	
	}
	
	void OnDisable()
	{
		RemoveStack();
	}
	
	/// <summary>
	/// Pushs the stack.	
	/// </summary>
	public void PushStack()
	{
		BackKeyManager.Instance.PushPopup(this);
	}
	
	/// <summary>
	/// Removes the stack.	
	/// </summary>
	public void RemoveStack()
	{
		// Removal is skipped when BackKeyManager.IsInit is false.
		if (BackKeyManager.IsInit) 
		{	
			BackKeyManager.Instance.RemovePopup(this);	
		}
	}
	
	public void BackKeyResponse()
	{
		// The back key closes and destroys the popup, the same as Hide.
		Hide();
	}
	#endregion
}
