/*
 * Runs a guild shop screen. It builds a product list from static data sorted by guild level, asks
 * the server for live list data, shows details for a clicked item, and takes a chosen purchase
 * through local checks, a confirmation popup and a server buy request. The sort and the list are
 * built only while productList is empty, so ClearShop must run before InitializeShop can rebuild
 * them. OnClickBuy stores the quantity in buyCount, and OnBuy reads it back along with
 * guildShopItemInfo, so both must still describe the confirmed purchase when the response arrives.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public class GuildShopManager : MonoBehaviour
{
	/// <summary>
	/// Member names must match the buy buttons' GameObject names exactly, because OnClickBuy parses
	/// the clicked object's name into this type.
	/// </summary>
	public enum BuyButtonType
	{
		Button_Buy0 = 0,
		Button_Buy1 = 1,
		Button_Buy2 = 2,
	}
	
	public GuildShopListController guildShopListController;
	public GuildShopItemInfo guildShopItemInfo;

	public List<GuildShopBuyButton> buyButtons;

	/// <summary>
	/// UI products built from static data. An empty list means the shop has not been built yet,
	/// which gates both OnEnable and InitializeShop.
	/// </summary>
	List<Lobby.Shop.UIStruct.Product> productList = new List<Lobby.Shop.UIStruct.Product>();
	
	UISoundController soundController;

	/// <summary>
	/// Quantity of the pending purchase, from 1 to 3. OnClickBuy sets it, and the confirm callback
	/// and OnBuy use it again. It also indexes AdditionalCashList as buyCount - 1.
	/// </summary>
	int buyCount;

	void OnEnable()
	{
		// Cooldown timers are refreshed only once the list exists, so enabling the shop before
		// InitializeShop does nothing here.
		if( productList.Count > 0 )
		{
			guildShopListController.UpdateRepurchaseTime();
		}
	}

	/// <summary>
	/// Resets the shop so the next InitializeShop call passes its empty-list check and rebuilds the
	/// list.
	/// </summary>
	public void ClearShop()
	{
		productList.Clear();
		buyCount = 0;
	}

	public void InitializeShop()
	{
		// Builds only once per clear, and only for a player who belongs to a guild with a positive
		// id.
		if( productList.Count == 0 &&
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild != null &&
			SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.guildId > 0 )
		{
			// The list request is asynchronous. OnProductList later applies its data to the rows
			// that SetList below creates from static data.
			SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto( "Guild/ProductList",
			                                           MessageData.Data(),
			                                           OnProductList,
			                                           OnError );
			
			List<StaticData.GuildShopProduct> sortList = new List<StaticData.GuildShopProduct>(SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildShopInfo.ProductList);

			int guildLevel = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild != null ? 
				SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuild.level : 0;

			// Products the guild can already buy come first, highest required level first. Locked
			// products follow, lowest required level first. For example, with guild level 3 and
			// required levels 1, 5, 3, 4, the order becomes 3, 1, 4, 5.
			StaticFunctions.InsertionSort<StaticData.GuildShopProduct>( sortList
			        , (a, b)=>{
							if( a.RequiredGuildLevel <= guildLevel )
							{
								if( b.RequiredGuildLevel <= guildLevel )
								{
									if( a.RequiredGuildLevel > b.RequiredGuildLevel ) return -1;
									else if( a.RequiredGuildLevel < b.RequiredGuildLevel ) return 1;
									else return 0;
								}
								else
								{
									return -1;
								}
							}
							else
							{
								if( b.RequiredGuildLevel <= guildLevel ) return 1;
								else
								{
									if( a.RequiredGuildLevel > b.RequiredGuildLevel ) return 1;
									else if( a.RequiredGuildLevel < b.RequiredGuildLevel ) return -1;
									else return 0;
								}
							}
						} );
		
			foreach( var product in sortList )
			{
				Lobby.Shop.UIStruct.Product uiProductData = new Lobby.Shop.UIStruct.Product( product );
				
				productList.Add( uiProductData );			
			}
			
			guildShopListController.SetList( productList, OnClickItem );
			
			// The click sound component is created here, so OnClickItem and OnClickBuy depend on
			// InitializeShop having built the shop.
			soundController = gameObject.AddComponent<UISoundController>();
			soundController.prefabName = "Sound/Prefab/UI/Button_Click";
		}
		
		// The detail panel stays hidden until an item is clicked, even when the shop was already
		// built.
		guildShopItemInfo.gameObject.SetActive( false );
	}

	void OnProductList( string data )
	{
		// An empty response leaves the list built from static data unchanged.
		if( string.IsNullOrEmpty( data ) ) return;
		
		var info = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.GuildShopListModel>( data );

		guildShopListController.UpdateList( info );
	}

	bool OnError(KritikaMobile.Network.Model.GeneralErrorModel errorModel)
	{
		switch( errorModel.ErrorCode )
		{
		case 20029:
			break;
		case 20021:
			break;
		}
		
		return false;
	}

	/// <summary>
	/// Shows the clicked product in the detail panel, which OnClickBuy later reads for the product
	/// and item ids.
	/// </summary>
	void OnClickItem( GuildShopContent content )
	{
		soundController.Play();

		guildShopItemInfo.gameObject.SetActive( true );
		guildShopItemInfo.SetInfo( content );

		guildShopListController.ItemClicked( content );
	}

	public void OnClickBuy( GameObject go )
	{
		soundController.Play();

		// Enum.Parse throws if the clicked object's name is not one of the BuyButtonType names.
		BuyButtonType type = (BuyButtonType)System.Enum.Parse( typeof(BuyButtonType), go.transform.name );

		switch( type )
		{
		case BuyButtonType.Button_Buy0:
			buyCount = 1;
			break;
		case BuyButtonType.Button_Buy1:
			buyCount = 2;
			break;
		case BuyButtonType.Button_Buy2:
			buyCount = 3;
			break;
		}
		
		var product = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildShopInfo.ProductList.Find(obj => obj.Id == guildShopItemInfo.productInfo.ProductId );
		var item = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[guildShopItemInfo.productInfo.ItemId];

		// Stops with no popup if the selected product or its item is not in static data.
		if( product == null || item == null )
		{
			return;
		}
		// Only a triple purchase needs the VIP level, and the popup shows the required level.
		if( buyCount == 3 && StaticData.Constants.GUILDSHOP_TRIPLE_VIP_LIMIT > SingletonMonoBehaviour<AccountManager>.Instance.vipLevel )
		{
			string message = string.Format( Locale.Locale.Localize("UI.Guild.Error.VipRequired"), StaticData.Constants.GUILDSHOP_TRIPLE_VIP_LIMIT.ToString() );
			
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, message, 100 );
			return;
		}
		// Stops when the member's guild store points are below the product's Gsp price.
		if( product.Gsp > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint )
		{
			Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.Guild.Error.NotEnoughGSP"), 100 );
			return;
		}

		// For products with a drop rule, each possible drop is checked against inventory capacity
		// at its per-unit count times buyCount. The first item that would overflow is named in the
		// popup and the purchase stops.
		if( !string.IsNullOrEmpty( guildShopItemInfo.content.shopData.DropRuleId ) )
		{
			var dropRule = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[guildShopItemInfo.content.shopData.DropRuleId];

			if( dropRule != null )
			{
				foreach( var def in dropRule.RandomDropInfo.DropItemList )
				{
					if( StaticFunctions.Overflow( def.Id, def.Count * buyCount ) )
					{
						var overflowItem = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[def.Id];
						
						Popup.ShowPopup( Popup.PopupSetType.OneButton, "Root Panel", 500, 300, string.Format( Locale.Locale.Localize("UI.UISystemMessage.OverFlow")
						        , overflowItem.Name.Localize() ), 100 );
						return;
					}
				}
			}
		}
		
		// The extra cash cost depends on quantity: buying 2 reads AdditionalCashList[1]. When cash
		// is short, the Yes button opens the cash shop list instead of buying.
		if( product.AdditionalCashList[buyCount - 1] > SingletonMonoBehaviour<AccountManager>.Instance.Cash )
		{
			Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, Locale.Locale.Localize( "UI.SelectStage.NotEnoughRequestCash" ), 100,
			                string.Empty, Locale.Locale.Localize( "UI.Common.Yes" ), Locale.Locale.Localize( "UI.Common.No" ), ()=>{
				PopupFunctionallyList.ShowPopupFunctionallyList( "Root Panel", UIShopManager.ShopListType.Cash, 100 );
			}
			, null );
			return;
		}
	
		// Confirmation text is the item name and count, then a tagged block with the GSP price
		// and, only when it is above zero, the cash price. That block is closed by [-] before the
		// prompt.
		StringBuilder builder = new StringBuilder();

		builder.Append( string.Format( Locale.Locale.Localize("UI.Guild.Shop.Purchase.Item"), item.Name.Localize(), buyCount ) );
		builder.Append( "\n" );
		builder.Append( "[FF0000]" );
		builder.Append( product.Gsp.ToString() );
		builder.Append( " " );
		builder.Append( Locale.Locale.Localize("UI.Guild.GSP") );
		builder.Append( "\n" );

		if( product.AdditionalCashList[buyCount - 1] > 0 )
		{
			builder.Append( product.AdditionalCashList[buyCount - 1].ToString() );
			builder.Append( " " );
			builder.Append( Locale.Locale.Localize("UI.Common.Cash") );
			builder.Append( "\n" );
		}
		builder.Append( "[-]" );
		builder.Append( Locale.Locale.Localize("UI.Guild.Shop.Purchase.Message") );
		
		// The buy request is sent only from the Yes callback, which reads guildShopItemInfo and
		// buyCount at the moment the button is pressed.
		Popup.ShowPopup( Popup.PopupSetType.TwoButton, "Root Panel", 450, 300, builder.ToString(), 100,
		                string.Empty, Locale.Locale.Localize( "UI.Common.Yes" ), Locale.Locale.Localize( "UI.Common.No" ), ()=>{
			SingletonMonoBehaviour<KritikaMobile.Network.NetworkManager>.Instance.RequestAuto( "Guild/ProductBuy",
			                                           MessageData.Data( "ProductId", guildShopItemInfo.productInfo.ProductId, "Count", buyCount),
			                                           OnBuy,
			                                           OnError );
		}
		, null );
	}

	void OnBuy( string response )
	{
		// Copies the server's balances and counters into account and character state, replacing
		// the local values rather than adjusting them.
		var info = LitJson.JsonMapper.ToObject<KritikaMobile.Network.Model.GuildShopBuyModel>(response);

		SingletonMonoBehaviour<AccountManager>.Instance.Cash				= info.cash;
		SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount		= info.avatarBodyCount;
		SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount	= info.avatarWeaponCount;
		SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount		= info.avatarWingCount;
		
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold                          = info.gold;
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.guildController.myGuildMember.guildStorePoint         = info.gsp;
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.monsterWaveCount              = info.monsterWaveCount;
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.teamArenaCount                = info.teamArenaCount;
		SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.stamina						  = info.stamina;

		// The account's stored copy of the current character is replaced with a clone so that it
		// matches the values just written.
		for( int i = 0; i < SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList.Count; ++i )
		{
			if( SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList[i].id == SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.id )
			{
				SingletonMonoBehaviour<AccountManager>.Instance.characterInfoList[i] = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.Clone();
				break;
			}
		}
		
		// Inventory changes only when the response lists bought items.
		if( info.buyItemList != null && info.buyItemList.Count > 0 )
		{
			SingletonMonoBehaviour<InventoryManager>.Instance.UpdateInventory( info.buyItemList );
		}

		var item = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[guildShopItemInfo.productInfo.ItemId];
		
		if( item != null )
		{
			SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage( string.Format( Locale.Locale.Localize("UI.Guild.Shop.Purchase.Success"), item.Name.Localize(), 
			                                                                               buyCount ) );
		}

		// Per-item acquisition messages are added only for drop rules with more than one possible
		// item.
		if( !string.IsNullOrEmpty( guildShopItemInfo.content.shopData.DropRuleId ) )
		{
			var dropRule = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemDropRuleInfo[guildShopItemInfo.content.shopData.DropRuleId];
			
			if( dropRule.RandomDropInfo.DropItemList.Count > 1 )
			{
				foreach( var def in info.buyItemList )
				{
					var acquiredItem = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[def.itemId];
					
					if( acquiredItem != null )
					{
						SingletonMonoBehaviour<SystemManager>.Instance.AddSystemMessage( string.Format( Locale.Locale.Localize("UI.UISystemMessage.AcquiredItem")
						                                                                               , acquiredItem.Name.Localize(), def.count ) );
					}			
				}
			}
		}

		// GSP 구매
		var shopItem = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.guildShopInfo.ProductList.Find(obj => obj.Id == guildShopItemInfo.productInfo.ProductId );
		
		// Sends two analytics events: the item gained, with the product's count, and the guild
		// store points spent.
		if( shopItem != null )
		{	
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview( "/Guild/Shop", "Item-GuildShop", "ITEM-GET", shopItem.ItemId, shopItem.Count );
			
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.SetPlayerCustomDimension();
			SingletonMonoBehaviour<GoogleAnalytics>.Instance.analytics.TrackEventWithPageview( "/Guild/Shop", "Item-GuildShop", "ITEM-USE", StaticData.Constants.ITEM_GUILD_SHOP_POINT, shopItem.Gsp );
		}	
		
		// Queued system messages are displayed only after all of them have been added above.
		StartCoroutine( SingletonMonoBehaviour<SystemManager>.Instance.ShowSystemMessage() );
		
		// The cooldown is the product's hours turned into milliseconds from now in UTC; 24 hours
		// gives 86,400,000 ms. OnClick then refreshes the content.
		guildShopItemInfo.content.nextAvailableTime = TimeUtil.NowUtc().AddMilliseconds( (double)( guildShopItemInfo.content.shopData.CoolTimeHour * 60 * 60 * 1000 ) );
		guildShopItemInfo.content.OnClick();
	}
}
