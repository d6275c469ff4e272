/*
 * Shop catalog data: products grouped by category, each with its own id and name, the item it
 * grants, a count and a price. The two category enums share the hundreds-based codes 101, 201,
 * 301, 401 and 501 for kinds other than equipment. MelnetraCategoryType splits equipment into ten
 * slots, adds UNKNOWN at -1 and has no member for ITEM at 102.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    [Serializable]
	public class Shop
	{
        [Serializable]
        public class Product
        {
            public string ProductId;
            public string ProductName;

            public string ItemId;
            public int Count;
            public int Price;
        }

        public enum CategoryType
        {
            NONE       = 0,
            WEAPON     = 1,//武器
            BODY       = 2,//防具
            ACCESSORY  = 3,//アクセサリ
            CONSUME    = 101,//消費アイテム
            ITEM       = 102,//クエストアイテム
            PACKAGE    = 201,//ギフトボックス
            GOLD       = 301,//装備強化素材
            TICKET     = 401,//パーツ
            CASH       = 501,//課金通貨
        }

        public enum MelnetraCategoryType
        {
            UNKNOWN    = -1,
            NONE       = 0,
            HANDS      = 1,//武器-手
            TOP        = 2,//防具-上半身
            BACK       = 3,//防具-背中
            BOTTOM     = 4,//防具-下半身
            HEAD       = 5,//防具-頭
            SHOES      = 6,//防具-足
            UPPERACC   = 7,//アクセサリ-首
            FACE       = 8,//アクセサリ-顔
            LOWER      = 9,//アクセサリ-腰より↓
            ASSORTED   = 10,//オールジャンル
            CONSUME    = 101,//消費アイテム
            PACKAGE    = 201,//ギフトボックス
            GOLD       = 301,//装備強化素材
            TICKET     = 401,//パーツ
            CASH       = 501,//課金通貨
        }

        [Serializable]
        public class ProductsOfCategory
        {
            public CategoryType Category;
            public List<Product> ProductList;
        }

		/// <summary>
		/// This is a list rather than a map, so finding a category means scanning it, and nothing
		/// prevents one category from appearing twice.
		/// </summary>
		public List<ProductsOfCategory> ProductsByCategory;
	}
}
