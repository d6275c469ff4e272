/*
 * In-app purchase catalog read from XML. PostProcess must run after deserialization and before the
 * indexer or ContainKey, because it builds the Id lookup dictionary and numbers the LIMITED_FIRST
 * products. Lookups by store pid instead scan ProductList linearly, comparing the iOS, Android,
 * Amazon and TStore ids. Those lookups therefore work without PostProcess.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	[XmlRoot("InAppPurchase")]
	public class InAppPurchase
	{
		[XmlElement("Product")]
		public List<InAppPurchaseProduct> ProductList;

		/// <summary>
		/// Built only by PostProcess and null until then, so the indexer and ContainKey depend on
		/// that call having run.
		/// </summary>
		private Dictionary<string, InAppPurchaseProduct> ProductDict;

		/// <summary>
		/// 게임 불러오기 전에 productInfo를 준비해둔다.
		/// </summary>
		public void PostProcess()
		{
			// Gives LIMITED_FIRST products zero-based indexes in list order. For example, if the
			// first and third products are LIMITED_FIRST, they get 0 and 1.
			int limittedFirstPayCounsNum = 0;
			// A new dictionary is made on each call, so running PostProcess again rebuilds the map
			// and restarts the indexes from zero.
			ProductDict = new Dictionary<string, InAppPurchaseProduct>();
			foreach (var product in ProductList)
			{
				if (product.productType == InAppPurchaseProduct.ProductType.LIMITED_FIRST)
				{
					product.index = limittedFirstPayCounsNum++;
				}
				// Dictionary.Add throws an ArgumentException when two products share an Id, and an
				// ArgumentNullException when an Id is null.
				ProductDict.Add(product.Id, product);
			}
		}

		public InAppPurchaseProduct this[string id]
		{
			get
			{
				// A missing id raises a UnityException that names the product type and the id, in
				// place of the dictionary's KeyNotFoundException.
				if (!ProductDict.ContainsKey(id))
				{
					throw new UnityException("StaticData " + typeof(InAppPurchaseProduct).ToString() +
					                         ", Id : " + id + " NotFound");
				}
				return ProductDict[id];
			}
		}
		
		public bool ContainKey(string id)
		{
			return ProductDict.ContainsKey(id);
		}

		public InAppPurchaseProduct.ProductType GetTypeOfPid(string pid)
		{
			// Takes the first product in which any of the four store pids equals the argument, and
			// returns NONE when no product matches. A null pid matches any product that leaves one
			// of those fields unset.
			InAppPurchaseProduct targetProduct = ProductList.Find(obj => obj.pidAndroid == pid || obj.pidiOs == pid || obj.pidAmazon == pid || obj.pidTStore == pid);

			if (targetProduct == null)
				return InAppPurchaseProduct.ProductType.NONE;

			return targetProduct.productType;
		}

        public InAppPurchaseProduct GetIAPProductOfPid(string pid)
        {
            // Uses the same match as GetTypeOfPid but returns the product itself, or null when no
            // product matches.
            return ProductList.Find(obj => obj.pidAndroid == pid || obj.pidiOs == pid || obj.pidAmazon == pid || obj.pidTStore == pid);
        }
	}

	[Serializable]
	[XmlRoot("Product")]
	public class InAppPurchaseProduct
	{
		/// <summary>
		/// The numeric values do not follow declaration order; MONTHLY_CARAT, for example, is 107.
		/// XmlSerializer writes member names, so the numbers matter only where a value is cast to
		/// int.
		/// </summary>
		public enum ProductType
		{
			NONE = -1,
			CARAT = 0,
			MONTHLY_CARAT = 107,
			LIMITED = 1,
			LIMITED_PERIOD = 2,
			LIMITED_FIRST = 3,
			LIMITED_LEVEL = 4,
			DAILY_KARAT = 5,
			CUSTOMIZED_AWAKENING_POINT = 6,
			CUSTOMIZED_EQUIPMENT = 7,
			CUSTOMIZED_GOLD = 8,
			CUSTOMIZED_LAPIS = 9,
			CUSTOMIZED_PET = 10,
			CUSTOMIZED_MONTHLY_ONCE = 90,
			LEVELUP = 102,
			CUSTOMIZED_POWERUP_PACKAGE1 = 103,
			CUSTOMIZED_POWERUP_PACKAGE2 = 104,
			CUSTOMIZED_SPECIAL_PRICE_PACKAGE = 105,
			CUSTOMIZED_MONTHLY_THRICE = 108,
		}

		[XmlAttribute("Id")]
		public string Id;
		[XmlElement("ProductType")]
		public ProductType productType;
        [XmlElement("PidiOS")]
        public string pidiOs;
        [XmlElement("PidAndroid")]
        public string pidAndroid;
        [XmlElement("PidAmazon")]
        public string pidAmazon;
        [XmlElement("PidTStore")]
        public string pidTStore;
		/// <summary>
		/// These defaults remain when an element is absent from the XML: price 0, cash amount and
		/// product id -1, and both period dates keep their initialized string.
		/// </summary>
		[XmlElement("ProductPrice")]
		public double productPrice = 0;
		[XmlElement("CashAmount")]
		public int cashAmount = -1;
		[XmlElement("ProductId")]
		public long productId = -1;
		[XmlElement("LimitedPeriodStartDate")]
		public string limitedPeriodStartDate = "19700101000000";
		[XmlElement("LimitedPeriodEndDate")]
		public string limitedPeriodEndDate = "19700101000000";
		[XmlElement("PackageId")]
		public string packageId;
		/// <summary>
		/// Not read from XML. PostProcess sets it for LIMITED_FIRST products, and every other
		/// product keeps 0.
		/// </summary>
		[XmlIgnoreAttribute]
		public int index;
	}
}
