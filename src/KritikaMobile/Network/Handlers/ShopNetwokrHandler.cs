/*
 * Maps each shop request to a server route through NetworkHandlerMapping. The first attribute
 * argument is the request key; the second is a URL template in which {0} follows account/ and {1}
 * follows character/. Every method hands back its MessageData as a Hashtable unchanged, so any
 * shaping of a shop request has to happen where the MessageData is built. Adding a route means
 * adding a method with its own attribute, and its body can stay a plain ToHashTable call.
 */
using System.Collections;
namespace KritikaMobile.Network.Handlers
{
	public class ShopNetwokrHandler : NetworkHandler
	{

		/// <summary>
		/// The key says ProductList, the method is CashShopList and the route ends in shop/getList;
		/// the info route next to it uses shop/getInfo.
		/// </summary>
		[NetworkHandlerMapping("Shop/ProductList", "account/{0}/character/{1}/shop/getList")]
		public Hashtable CashShopList(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/InfoOfCashProduct", "account/{0}/character/{1}/shop/getInfo")]
		public Hashtable InfoOfCashProduct(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// Gold and cash purchases go to buygold and buycash. The cash list route nests under
		/// buycash/list, so its key carries the extra /List.
		/// </summary>
		[NetworkHandlerMapping("Shop/BuyByGold", "account/{0}/character/{1}/shop/buygold")]
		public Hashtable BuyByGold(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BuyByCash", "account/{0}/character/{1}/shop/buycash")]
		public Hashtable BuyByCash(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BuyByCash/List", "account/{0}/character/{1}/shop/buycash/list")]
		public Hashtable BuyByCashList(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// The four store purchases (iOS, Android, Amazon, TStore) differ only in the last segment
		/// under shop/inapp/. BuyKaratPrepare's key ends in Prepare while its route ends in
		/// preconfirm.
		/// </summary>
		[NetworkHandlerMapping("Shop/BuyKarat/iOS", "account/{0}/character/{1}/shop/inapp/ios")]
		public Hashtable BuyKaratIos(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BuyKarat/Android", "account/{0}/character/{1}/shop/inapp/android")]
		public Hashtable BuyKaratAndroid(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BuyKarat/Amazon", "account/{0}/character/{1}/shop/inapp/amazon")]
		public Hashtable BuyKaratAmazon(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BuyKarat/TStore", "account/{0}/character/{1}/shop/inapp/tstore")]
		public Hashtable BuyKaratTStore(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BuyKarat/Prepare", "account/{0}/character/{1}/shop/inapp/preconfirm")]
		public Hashtable BuyKaratPrepare(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// Unlike the other shop routes, this template has only the {0} slot and no character
		/// segment, so the request is made per account.
		/// </summary>
		[NetworkHandlerMapping("Shop/BuyOpenClassType", "account/{0}/shop/openclass")]
		public Hashtable BuyOpenClassType(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// The exchange and black market routes sit under shop/exchange/ and shop/blackmarket/, and
		/// each is passed through unchanged like the rest.
		/// </summary>
		[NetworkHandlerMapping("Shop/ExchangeItemList", "account/{0}/character/{1}/shop/exchange/list")]
		public Hashtable ExchangeItemList(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/ExchangeItemGet", "account/{0}/character/{1}/shop/exchange/get")]
		public Hashtable ExchangeItemGet(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BlackMarketList", "account/{0}/character/{1}/shop/blackmarket/list")]
		public Hashtable BlackMarketList(MessageData data)
		{
			return data.ToHashTable();
		}


		[NetworkHandlerMapping("Shop/BlackMarketInfo", "account/{0}/character/{1}/shop/blackmarket/info")]
		public Hashtable BlackMarketInfo(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BlackMarketBuy", "account/{0}/character/{1}/shop/blackmarket/buy")]
		public Hashtable BlackMarketBuy(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/BlackMarketOpenSlot", "account/{0}/character/{1}/shop/blackmarket/openslot")]
		public Hashtable BlackMarketOpenSlot(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/LimitedProductInfo", "account/{0}/character/{1}/shop/iap/info")]
		public Hashtable LimitedProductInfo(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// The key ends in InfoList, while the method is named ProductItemInfo and the route ends
		/// in product/item/info.
		/// </summary>
		[NetworkHandlerMapping("Shop/ProductItemInfoList", "account/{0}/character/{1}/shop/product/item/info")]
		public Hashtable ProductItemInfo(MessageData data)
		{
			return data.ToHashTable();
		}

		[NetworkHandlerMapping("Shop/CashPackageInfo", "account/{0}/character/{1}/shop/cashpackage/info")]
		public Hashtable CashPackageInfo(MessageData data)
		{
			return data.ToHashTable();
		}

		/// <summary>
		/// Stage buff purchase lives under the shop path as shop/stage/buff/purchase.
		/// </summary>
		[NetworkHandlerMapping("Shop/Stage/Buff/Purchase", "account/{0}/character/{1}/shop/stage/buff/purchase")]
		public Hashtable StageBuffPurchase(MessageData data)
		{
			return data.ToHashTable();
		}

	}
}
