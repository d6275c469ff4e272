using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network.Model;


namespace KritikaMobile.Network.Mock
{
    public class MockShopNetworkHandler
    {
        /// <summary>
        /// Builds one sample product; productId must be a decimal integer string, because it is
        /// stored both parsed and as the original text.
        /// </summary>
        static Product CreateProduct(string productId, string name, string itemId, bool pack, bool discount, int price, int salePrice, Shop.CategoryType category
                                   , int count, int usableClass, int level)
        {
            var product = new Product();
            // Throws FormatException on a non-numeric id, so every caller passes digits only.
            product.productId = Convert.ToInt32(productId);
            product.productName = name;
            product.itemId = itemId;
            product.pack = pack;
            product.discount = discount;
            product.productPrice = price;
            product.salePrice = salePrice;
            // Stored as the enum's integer value so the JSON carries a number, not a name.
            product.category = (int)category;
            product.productPcs = count;
            product.usableClass = usableClass;
            product.usableLevel = level;
            product.strProductId = productId;
            return product;

        }
        
        
        
        /// <summary>
        /// Decides whether a request url belongs to a route template such as
        /// "account/{0}/character/{1}/shop/getList".
        /// </summary>
        public delegate bool MatchUrl(string url, string path);

        /// <summary>
        /// Returns true only when a sample response was sent through onResponse; false tells the
        /// caller the request was not answered here. onError is never invoked.
        /// </summary>
        public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
        {
            // Only the listing route produces data; buygold and buycash match but fall through and
            // return false.
            if (matchUrl(url, "account/{0}/character/{1}/shop/getList"))
            {
                var listModel = new CashProductListModel();
                listModel.productList = new List<Product>();
                listModel.productPackChildList = new List<ProductPackageChild>();


                // The request table must hold a boxed int under "Category"; a missing key or
                // another boxed type throws InvalidCastException or NullReferenceException on
                // unboxing.
                Shop.CategoryType category = (Shop.CategoryType)(int)hashTbl["Category"];
                // A category with no case here leaves the switch and the method returns false, so
                // nothing is answered.
                switch (category)
                {
                    case Shop.CategoryType.CONSUME:

                        // Product ids run on across categories, 0 to 37, so each sample id is
                        // unique in the whole mock shop.
                        listModel.productList.Add(CreateProduct("0", "Hp 물약 10개들이 묶음", "HPPotion", false, false, 1000, 800, category, 10, 0, 1));
                        listModel.productList.Add(CreateProduct("1", "Hp 물약 20개들이 묶음", "HPPotion", false, true, 2000, 1600, category, 20, 0, 1));
                        listModel.productList.Add(CreateProduct("2", "Hp 물약 30개들이 묶음", "HPPotion", false, false, 3000, 2400, category, 30, 0, 1));
                        listModel.productList.Add(CreateProduct("3", "Mp 물약 10개들이 묶음", "MPPotion", false, false, 1000, 800, category, 10, 0, 1));
                        listModel.productList.Add(CreateProduct("4", "Mp 물약 20개들이 묶음", "MPPotion", false, true, 2000, 1600, category, 20, 0, 1));
                        listModel.productList.Add(CreateProduct("5", "Mp 물약 30개들이 묶음", "MPPotion", false, false, 3000, 2400, category, 30, 0, 1));
                        // totalCount is set by hand and must be kept equal to the number of
                        // products added above.
                        listModel.totalCount = 6;
                        
                        
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    
                    
                    
                    case Shop.CategoryType.TICKET:
                        
                        // One local is reused for three ticket kinds; each group of four entries
                        // uses the id assigned just before it.
                        var productId = StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING;
                        listModel.productList.Add(CreateProduct("6", "몬스터 웨이브 티켓 1장", productId, false, false, 1, 1, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("7", "몬스터 웨이브 티켓 6장", productId, false, true, 5, 4, category, 6, 0, 1));
                        listModel.productList.Add(CreateProduct("8", "몬스터 웨이브 티켓 13장", productId, false, false, 10, 8, category, 13, 0, 1));
                        listModel.productList.Add(CreateProduct("9", "몬스터 웨이브 티켓 50장", productId, false, true, 30, 22, category, 50, 0, 1));

                        productId = StaticData.Constants.ITEM_ARENA_TICKET_STRING;
                        listModel.productList.Add(CreateProduct("10", "아레나 티켓 1장", productId, false, false, 1, 1, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("11", "아레나 티켓 6장", productId, false, true, 5, 4, category, 6, 0, 1));
                        listModel.productList.Add(CreateProduct("12", "아레나 티켓 13장", productId, false, false, 10, 8, category, 13, 0, 1));
                        listModel.productList.Add(CreateProduct("13", "아레나 티켓 20장", productId, false, true, 15, 20, category, 20, 0, 1));

                        productId = StaticData.Constants.ITEM_STAMINA_STRING;
                        listModel.productList.Add(CreateProduct("14", "스태미너 5", productId, false, false, 5, 5, category, 5, 0, 1));
                        listModel.productList.Add(CreateProduct("15", "스태미너 20", productId, false, true, 15, 4, category, 20, 0, 1));
                        listModel.productList.Add(CreateProduct("16", "스태미너 50", productId, false, false, 50, 8, category, 50, 0, 1));
                        listModel.productList.Add(CreateProduct("17", "스태미너 100", productId, false, true, 100, 20, category, 100, 0, 1));
                        // Kept at 12 to match the three groups of four added above.
                        listModel.totalCount = 12;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.GOLD:


                        // Gold and cash packs are listed together in this category, six of each.
                        productId = StaticdataConstants.GOLD;
                        listModel.productList.Add(CreateProduct("18", "골드 10000", productId, false, false, 5, 1, category, 10000, 0, 1));
                        listModel.productList.Add(CreateProduct("19", "골드 30000", productId, false, true, 15, 13, category, 30000, 0, 1));
                        listModel.productList.Add(CreateProduct("20", "골드 50000", productId, false, false, 25, 22, category, 50000, 0, 1));
                        listModel.productList.Add(CreateProduct("21", "골드 100000", productId, false, true, 50, 40, category, 100000, 0, 1));
                        listModel.productList.Add(CreateProduct("22", "골드 300000", productId, false, false, 150, 130, category, 300000, 0, 1));
                        listModel.productList.Add(CreateProduct("23", "골드 500000", productId, false, true, 250, 210, category, 500000, 0, 1));

                        productId = StaticdataConstants.CASH;
                        listModel.productList.Add(CreateProduct("24", "캐시 70", productId, false, false, 2200, 2000, category, 70, 0, 1));
                        listModel.productList.Add(CreateProduct("25", "캐시 175", productId, false, true, 5500, 5000, category, 175, 0, 1));
                        listModel.productList.Add(CreateProduct("26", "캐시 350", productId, false, false, 11000, 10000, category, 350, 0, 1));
                        listModel.productList.Add(CreateProduct("27", "캐시 700", productId, false, true, 22000, 20000, category, 700, 0, 1));
                        listModel.productList.Add(CreateProduct("28", "캐시 1750", productId, false, false, 55000, 50000, category, 1750, 0, 1));
                        listModel.productList.Add(CreateProduct("29", "캐시 3500", productId, false, true, 110000, 100000, category, 3500, 0, 1));
                        // 6 gold plus 6 cash entries.
                        listModel.totalCount = 12;

                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.WEAPON:
                        // Both entries share one item id; they differ only in name, price and sale
                        // price.
                        listModel.productList.Add(CreateProduct("30", "전사 아바타 - 무기(무제한)", "Test_Warrior_Avatar_Weapon", false, false, 100, 80, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("31", "전사 아바타 - 무기(7일)", "Test_Warrior_Avatar_Weapon", false, false, 10, 8, category, 1, 0, 1));
                        listModel.totalCount = 2;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.BODY:
                        listModel.productList.Add(CreateProduct("32", "전사 아바타 - 몸(무제한)", "Test_Warrior_Avatar_Body", false, false, 100, 80, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("33", "전사 아바타 - 몸(7일)", "Test_Warrior_Avatar_Body", false, false, 10, 8, category, 1, 0, 1));
                        listModel.totalCount = 2;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.ACCESSORY:
                        listModel.productList.Add(CreateProduct("34", "전사 아바타 - 악세서리(무제한)", "Test_Warrior_Avatar_Accessory", false, false, 100, 80, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("35", "전사 아바타 - 악세서리(7일)", "Test_Warrior_Avatar_Accessory", false, false, 10, 8, category, 1, 0, 1));
                        listModel.totalCount = 2;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;


                    // Package samples are not flagged as packs and add nothing to
                    // productPackChildList, which stays empty.
                    case Shop.CategoryType.PACKAGE:
                        listModel.productList.Add(CreateProduct("36", "전사 아바타 - 패키지(무제한)", "Cash_Item_Empty_Box1", false, false, 100, 80, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("37", "전사 아바타 - 패키지(7일)", "Cash_Item_Empty_Box1", false, false, 10, 8, category, 1, 0, 1));
                        listModel.totalCount = 2;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                }

            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/buygold"))
            {
                

            }

            else if (matchUrl(url, "account/{0}/character/{1}/shop/buycash"))
            {

            }

            return false;
        }
    }
}
