/*
 * Stands in for the game server's shop endpoints. Do matches the request path against each shop
 * route in turn, answers through onResponse or onError with LitJson text, and changes the account
 * in MockDatabase and the character found from the url. The cash catalogue exists only as the
 * getList switch: AllProducts and ChildrenOf rebuild it by calling Do again with a bare path and
 * an EndsWith matcher, so buying, renaming, transfer, package info and store purchases all see
 * exactly the rows getList shows. Purchases check everything first and charge only once every
 * check passes, then hand items out through GiveBought or MockItemNetworkHandler. Black market
 * stock, daily purchase counts and the last black market id live in
 * MockDatabase.Instance.modeRecords.
 */
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using KritikaMobile.Network.Model;


namespace KritikaMobile.Network.Mock
{
    /// <summary>
    /// Holds only static members; constants and the catalogue are rebuilt on demand, and all state
    /// that changes is kept in MockDatabase.
    /// </summary>
    public class MockShopNetworkHandler
    {
        /// <summary>
        /// Builds one catalogue row, with the category stored as its int value and strProductId
        /// keeping the id as text, the form Rename matches on.
        /// </summary>
        static Product CreateProduct(string productId, string name, string itemId, bool pack, bool discount, int price, int salePrice, Shop.CategoryType category
                                   , int count, int usableClass, int level)
        {
            var product = new Product();
            // The id text must be numeric, since Convert.ToInt32 parses it: "57" gives 57, and a
            // non-numeric id throws here.
            product.productId = Convert.ToInt32(productId);
            product.productName = name;
            product.itemId = itemId;
            product.pack = pack;
            product.discount = discount;
            product.productPrice = price;
            product.salePrice = salePrice;
            product.category = (int)category;
            product.productPcs = count;
            product.usableClass = usableClass;
            product.usableLevel = level;
            product.strProductId = productId;
            return product;

        }
        
        
        
        /// <summary>
        /// One package product (pack) with its contents in the list's productPackChildList: key is
        /// its iap id, items are item id and count pairs.
        /// </summary>
        static void CreatePackage(CashProductListModel listModel, string productId, string name, string key, int price, int limitDayOrder, params object[] items)
        {
            // The package takes its first contents item as its own itemId, is listed as one piece
            // at level 1 in the PACKAGE category, and gets price as both list and sale price with
            // discount false. PriceOf therefore charges exactly price.
            Product product = CreateProduct(productId, name, (string)items[0], true, false, price, price, Shop.CategoryType.PACKAGE, 1, 0, 1);
            // The iap key or karat name replaces the numeric text, so cashpackage/info and
            // IsStoreProduct find the package by that key rather than by its number.
            product.strProductId = key;
            // A limit of 0 means no daily limit, because BuyByCash checks only values above 0.
            product.limitDayOrder = limitDayOrder;
            // items holds id and count pairs, so the step is 2 and items[0] is the first id. An
            // odd length throws at items[i + 1], and a pair in the wrong order throws at the
            // casts.
            for (int i = 0; i < items.Length; i += 2)
            {
                var child = new ProductPackageChild();
                child.productParentId = product.productId;
                // Child ids are parent * 100 + pair index: package 44 with three pairs gets 4400,
                // 4401 and 4402.
                child.productId = product.productId * 100 + i / 2;
                child.productName = name;
                child.itemId = (string)items[i];
                child.productPcs = (int)items[i + 1];
                // Children go into the shared list of this category's reply; ChildrenOf later
                // picks a package's own ones by productParentId.
                listModel.productPackChildList.Add(child);
            }
            listModel.productList.Add(product);
        }

        /// <summary>
        /// Called as matchUrl(url, pattern) for each route. Normal requests bring their own
        /// matcher; AllProducts and ChildrenOf pass one that tests pattern.EndsWith(url).
        /// </summary>
        public delegate bool MatchUrl(string url, string path);

        /// <summary>
        /// Returns true when the request was answered here, through onResponse or onError; false
        /// tells the caller the request was not answered here.
        /// </summary>
        public static bool Do(string url, Hashtable hashTbl, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError, MatchUrl matchUrl)
        {
            // buygold and buycash match but fall through and return false.
            if (matchUrl(url, "account/{0}/character/{1}/shop/getList"))
            {
                // Both lists start empty, so a category without packages still sends an empty
                // productPackChildList, which ChildrenOf filters without a null check.
                var listModel = new CashProductListModel();
                listModel.productList = new List<Product>();
                listModel.productPackChildList = new List<ProductPackageChild>();


                // 카테고리 없이 (NONE) 오면 상점 첫 화면의 목록: 모든 카테고리에서 할인 중인 상품
                if (hashTbl["Category"] == null)
                {
                    // Takes the discounted rows of the eight CASH_CATEGORIES, and totalCount
                    // follows the filtered count. This reply carries no package children, so
                    // package contents are not listed here.
                    listModel.productList = AllProducts().FindAll(obj => obj.discount);
                    listModel.totalCount = listModel.productList.Count;
                    onResponse(LitJson.JsonMapper.ToJson(listModel));
                    return true;
                }
                // Category arrives as a boxed int, which is what AllProducts and ChildrenOf store.
                // A category that no case lists leaves the switch without an answer, and Do then
                // falls through to return false.
                Shop.CategoryType category = (Shop.CategoryType)(int)hashTbl["Category"];
                switch (category)
                {
                    case Shop.CategoryType.CONSUME:

                        // Product ids run on across categories, 0 to 37, so each sample id is
                        // unique in the whole mock shop.
                        // 할인하지 않는 상품은 할인 값을 값과 같게 둔다: 목록과 사기 창은 값과 다른 할인 값을 보인다.
                        listModel.productList.Add(CreateProduct("0", "Hp 물약 10개들이 묶음", "HPPotion", false, false, 1000, 1000, category, 10, 0, 1));
                        // The discounted rows show their sale: PriceOf charges product 1 at 1600
                        // instead of 2000.
                        listModel.productList.Add(CreateProduct("1", "Hp 물약 20개들이 묶음", "HPPotion", false, true, 2000, 1600, category, 20, 0, 1));
                        listModel.productList.Add(CreateProduct("2", "Hp 물약 30개들이 묶음", "HPPotion", false, false, 3000, 3000, category, 30, 0, 1));
                        listModel.productList.Add(CreateProduct("3", "Mp 물약 10개들이 묶음", "MPPotion", false, false, 1000, 1000, category, 10, 0, 1));
                        listModel.productList.Add(CreateProduct("4", "Mp 물약 20개들이 묶음", "MPPotion", false, true, 2000, 1600, category, 20, 0, 1));
                        listModel.productList.Add(CreateProduct("5", "Mp 물약 30개들이 묶음", "MPPotion", false, false, 3000, 3000, category, 30, 0, 1));
                        // totalCount is written by hand here and has to change together with the
                        // rows above, six of them.
                        listModel.totalCount = 6;
                        
                        
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    
                    
                    
                    case Shop.CategoryType.TICKET:
                        
                        // One id variable serves every ticket group, and each row takes whichever
                        // id was set last, so keep each group under its own assignment.
                        var productId = StaticData.Constants.ITEM_MONSTERWAVE_TICKET_STRING;
                        listModel.productList.Add(CreateProduct("6", "몬스터 웨이브 티켓 1장", productId, false, false, 1, 1, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("7", "몬스터 웨이브 티켓 6장", productId, false, true, 5, 4, category, 6, 0, 1));
                        listModel.productList.Add(CreateProduct("8", "몬스터 웨이브 티켓 13장", productId, false, false, 10, 10, category, 13, 0, 1));
                        listModel.productList.Add(CreateProduct("9", "몬스터 웨이브 티켓 50장", productId, false, true, 30, 22, category, 50, 0, 1));

                        productId = StaticData.Constants.ITEM_ARENA_TICKET_STRING;
                        listModel.productList.Add(CreateProduct("10", "아레나 티켓 1장", productId, false, false, 1, 1, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("11", "아레나 티켓 6장", productId, false, true, 5, 4, category, 6, 0, 1));
                        listModel.productList.Add(CreateProduct("12", "아레나 티켓 13장", productId, false, false, 10, 10, category, 13, 0, 1));
                        listModel.productList.Add(CreateProduct("13", "아레나 티켓 20장", productId, false, true, 15, 20, category, 20, 0, 1));
                        // 팀 아레나 티켓: 매치의 티켓 묻기가 여는 목록 (PopupFunctionallyList) 이 이 카테고리에서 찾는다.
                        listModel.productList.Add(CreateProduct("57", "팀 아레나 티켓 1장", StaticData.Constants.ITEM_TEAM_ARENA_TICKET_STRING, false, false, 1, 1, category, 1, 0, 1));

                        productId = StaticData.Constants.ITEM_STAMINA_STRING;
                        listModel.productList.Add(CreateProduct("14", "스태미너 5", productId, false, false, 5, 5, category, 5, 0, 1));
                        listModel.productList.Add(CreateProduct("15", "스태미너 20", productId, false, true, 15, 4, category, 20, 0, 1));
                        listModel.productList.Add(CreateProduct("16", "스태미너 50", productId, false, false, 50, 50, category, 50, 0, 1));
                        listModel.productList.Add(CreateProduct("17", "스태미너 100", productId, false, true, 100, 20, category, 100, 0, 1));
                        // Kept at 13 to match the three groups of four and the team arena ticket added above.
                        listModel.totalCount = 13;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.GOLD:


                        // Gold and cash packs are listed together in this category, six of each.
                        // 골드는 천 골드 묶음 (GOLD_PACK_1K) 으로 판다: 캐시 탭은 첫 상품이 골드 묶음일 때 골드 목록으로 안다.
                        productId = Constants.ITEM_GOLD_PACK_1K_STRING;
                        // 할인하지 않는 묶음은 할인 값을 값과 같게 둔다: 골드 상점 (PopupGoldShop.Buy) 은 값보다 낮은 할인 값을 치를 값으로 읽는다.
                        listModel.productList.Add(CreateProduct("18", "골드 10000", productId, false, false, 5, 5, category, 10, 0, 1));
                        // PriceOf charges product 19 at its sale price, 13, not 15. The count of
                        // 30 is in GOLD_PACK_1K units, which GiveBought turns into gold.
                        listModel.productList.Add(CreateProduct("19", "골드 30000", productId, false, true, 15, 13, category, 30, 0, 1));
                        listModel.productList.Add(CreateProduct("20", "골드 50000", productId, false, false, 25, 25, category, 50, 0, 1));
                        listModel.productList.Add(CreateProduct("21", "골드 100000", productId, false, true, 50, 40, category, 100, 0, 1));
                        listModel.productList.Add(CreateProduct("22", "골드 300000", productId, false, false, 150, 150, category, 300, 0, 1));
                        listModel.productList.Add(CreateProduct("23", "골드 500000", productId, false, true, 250, 210, category, 500, 0, 1));

                        // The cash rows carry the CASH item, so GiveBought adds their count
                        // straight to account.cash. The CASH case lists every product whose itemId
                        // is CASH, these six among them.
                        productId = StaticdataConstants.CASH;
                        listModel.productList.Add(CreateProduct("24", "캐시 70", productId, false, false, 2200, 2200, category, 70, 0, 1));
                        listModel.productList.Add(CreateProduct("25", "캐시 175", productId, false, true, 5500, 5000, category, 175, 0, 1));
                        listModel.productList.Add(CreateProduct("26", "캐시 350", productId, false, false, 11000, 11000, category, 350, 0, 1));
                        listModel.productList.Add(CreateProduct("27", "캐시 700", productId, false, true, 22000, 20000, category, 700, 0, 1));
                        listModel.productList.Add(CreateProduct("28", "캐시 1750", productId, false, false, 55000, 55000, category, 1750, 0, 1));
                        listModel.productList.Add(CreateProduct("29", "캐시 3500", productId, false, true, 110000, 100000, category, 3500, 0, 1));
                        // The total is six gold rows plus six cash rows, 12.
                        listModel.totalCount = 12;

                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.WEAPON:
                        // 아바타는 아이템 하나에 상품 하나: 모두 사기 (ShopController.BuyWearingItems) 는 입어 본 아이템의 상품을 모두 보낸다.
                        listModel.productList.Add(CreateProduct("30", "전사 아바타 - 무기(무제한)", "Test_Warrior_Avatar_Weapon", false, false, 100, 100, category, 1, 0, 1));
                        // Each avatar row's item has an EquipInfo.Part, which decides the account
                        // avatar count that GiveBought raises, and only the first copy on the
                        // account raises it.
                        listModel.productList.Add(CreateProduct("43", "전사 아바타 - 무기 2(무제한)", "Test_Warrior_Avatar_Weapon2", false, false, 100, 100, category, 1, 0, 1));
                        listModel.totalCount = 2;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.BODY:
                        listModel.productList.Add(CreateProduct("32", "전사 아바타 - 몸(무제한)", "Test_Warrior_Avatar_Body", false, false, 100, 100, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("42", "전사 아바타 - 몸 2(무제한)", "Test_Warrior_Avatar_Body2", false, false, 120, 120, category, 1, 0, 1));
                        listModel.totalCount = 2;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                    case Shop.CategoryType.ACCESSORY:
                        listModel.productList.Add(CreateProduct("34", "전사 아바타 - 악세서리(무제한)", "Test_Warrior_Avatar_Accessory", false, false, 100, 100, category, 1, 0, 1));
                        listModel.totalCount = 1;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;


                    // 장비 탭: 캐시로 사는 계정 티켓. 이름 변경창과 이전창은 할인 값을 치르므로 할인 값을 값과 같게 둔다.
                    case Shop.CategoryType.ITEM:
                        // Rename finds product 38 by its text id and requires the
                        // CHARACTER_NAME_CHANGE_TICKET item. Transfer finds 39 to 41 by their
                        // numeric id and requires their item to sit in the account ticket tab.
                        listModel.productList.Add(CreateProduct("38", "캐릭터 이름 변경권", "CHARACTER_NAME_CHANGE_TICKET", false, false, 300, 300, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("39", "장비 이전권", "EQUIPMENT_TRANSFER_TICKET", false, false, 200, 200, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("40", "초월 장비 이전권", "EXSUPERIOR_EQUIPMENT_TRANSFER_TICKET", false, false, 400, 400, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("41", "문장 이전권", "SOCKET_TRANSFER_TICKET", false, false, 100, 100, category, 1, 0, 1));
                        listModel.totalCount = 4;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;

                    case Shop.CategoryType.PACKAGE:
                        // Rows 36 and 37 are plain products (pack false), so buying one gives its
                        // own item, not package children.
                        listModel.productList.Add(CreateProduct("36", "전사 아바타 - 패키지(무제한)", "Cash_Item_Empty_Box1", false, false, 100, 100, category, 1, 0, 1));
                        listModel.productList.Add(CreateProduct("37", "전사 아바타 - 패키지(7일)", "Cash_Item_Empty_Box1", false, false, 10, 10, category, 1, 0, 1));
                        // 묶음 상품: 스토어로 사는 것 (레벨업, 특가, 한정, 펫 소환) 은 인앱 표의 ProductId 가 가리키고 iap id 가 그 pid 다.
                        // 캐럿으로 사는 묶음은 iap id 가 그 이름 (PopupKaratPackage 가 묻는 CashPackageType) 이고 하루에 한 번 산다.
                        // 레벨업 패키지: 직업 계열마다 하나 (인앱 표의 levelpack_<계열>_<레벨> 이 모두 그 계열의 것을 가리킨다)
                        CreatePackage(listModel, "44", "전사 레벨업 패키지", "store.levelpack_Warrior_30", 0, 0, "Work_WEAPON_Legendary", 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "AWAKENING_POINT", 20);
                        CreatePackage(listModel, "52", "도적 레벨업 패키지", "store.levelpack_Rogue_30", 0, 0, "Work_WEAPON_Legendary_KNIFE", 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "AWAKENING_POINT", 20);
                        CreatePackage(listModel, "53", "낫 레벨업 패키지", "store.levelpack_Scythe_30", 0, 0, "Work_WEAPON_Legendary_SCYTHE", 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "AWAKENING_POINT", 20);
                        CreatePackage(listModel, "54", "마법사 레벨업 패키지", "store.levelpack_Mage_30", 0, 0, "Work_WEAPON_Legendary_MAGE", 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "AWAKENING_POINT", 20);
                        CreatePackage(listModel, "55", "에클레어 레벨업 패키지", "store.levelpack_eclair_30", 0, 0, "Work_WEAPON_Legendary_F_SWORD", 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "AWAKENING_POINT", 20);
                        CreatePackage(listModel, "56", "노블리아 레벨업 패키지", "store.levelpack_noblia_30", 0, 0, "Work_WEAPON_Legendary_BOMB", 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "AWAKENING_POINT", 20);
                        CreatePackage(listModel, "45", "특가 패키지 1", "store.special_price_package_1", 0, 0, "LAPIS", 100, Constants.ITEM_GOLD_PACK_1K_STRING, 100);
                        CreatePackage(listModel, "46", "특가 패키지 2", "store.special_price_package_2", 0, 0, "Pet_Summon_Rare_Ticket", 1, "SOCKET_ENHANCEMENT_STONE", 10);
                        // Karat packages cost 300 through PriceOf and can be bought once a day, as
                        // BoughtToday counts.
                        CreatePackage(listModel, "47", "각성 포인트 캐럿 패키지", "KARAT_AWAKENING_POINT", 300, 1, "AWAKENING_POINT", 30, "LAPIS", 50);
                        // 펫 화면과 메테오 화면이 들어올 때 띄우는 캐럿 패키지 (UI/Panel_Package_Pet, UI/Panel_Package_Meteor)
                        CreatePackage(listModel, "58", "펫 캐럿 패키지", "KARAT_PET", 300, 1, "Pet_Summon_Rare_Ticket", 3, "LAPIS", 50);
                        CreatePackage(listModel, "59", "메테오 캐럿 패키지", "KARAT_METEOR", 300, 1, Constants.ITEM_GOLD_PACK_1K_STRING, 50, "LAPIS", 50);
                        // Package 48's first item is CASH, so its own itemId is CASH and the CASH
                        // category lists it beside the cash rows.
                        CreatePackage(listModel, "48", "한정 패키지 1", "store.limited_package_1", 0, 0, StaticdataConstants.CASH, 300, Constants.ITEM_GOLD_PACK_1K_STRING, 100, "LAPIS", 50);
                        CreatePackage(listModel, "49", "한정 패키지 2", "store.limited_package_2", 0, 0, Constants.ITEM_GOLD_PACK_1K_STRING, 300, "Pet_Summon_Legendary_Ticket", 1);
                        CreatePackage(listModel, "50", "펫 소환 패키지 1", "store.pet_summons_package_1", 0, 0, "Pet_Summon_Rare_Ticket", 3);
                        CreatePackage(listModel, "51", "펫 소환 패키지 2", "store.pet_summons_package_2", 0, 0, "Pet_Summon_Legendary_Ticket", 1, "Pet_Summon_Rare_Ticket", 3);
                        // The count is taken from the list, not written by hand: 2 plain rows plus
                        // 15 packages gives 17.
                        listModel.totalCount = listModel.productList.Count;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;

                    // 캐시 카테고리 (캐시 목록 창이 묻는다): 상점이 파는 캐럿, 곧 아이템이 캐시인 상품. 창의 줄은 스토어의 상품 설명으로 만든다.
                    case Shop.CategoryType.CASH:
                        // Filters the full catalogue, so any product whose itemId is CASH appears,
                        // package 48 included. CASH is not in CASH_CATEGORIES, so AllProducts
                        // never calls back into this case.
                        listModel.productList = AllProducts().FindAll(obj => obj.itemId == StaticdataConstants.CASH);
                        listModel.totalCount = listModel.productList.Count;
                        onResponse(LitJson.JsonMapper.ToJson(listModel));
                        return true;
                }

            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/buygold"))
            {
                // Every character route returns false when the url names no known character, which
                // leaves the request unanswered here.
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // ProductId may arrive as a number or as text; Convert.ToString makes it the
                // static table's text id.
                BuyByGold(character, hashTbl["ShopId"] as string, System.Convert.ToString(hashTbl["ProductId"]), onResponse, onError);
                return true;
            }

            else if (matchUrl(url, "account/{0}/character/{1}/shop/buycash"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // A single buy goes through the list path as a one-element list, so it gets the
                // same all-or-none checks.
                BuyByCash(character, new List<long> { MockItemNetworkHandler.ToId(hashTbl["ProductId"]) }, onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/inapp/android"))
            {
                // 스토어가 결제했다고 답한 뒤에만 온다 (RalratiaManager.Buy): 상품의 캐럿을 주고 VIP 경험치를 올린다.
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // ProductId here is the store's pid text; through as, a value that is not a string
                // becomes null.
                BuyKarat(character, hashTbl["ProductId"] as string, onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/buycash/list"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // The avatar screen's list: one bad id refuses the whole list, and nothing is
                // charged.
                BuyByCash(character, MockItemNetworkHandler.ToIdList(hashTbl["ProductIdList"]), onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/blackmarket/info"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // 로비가 받아 둔 정보를 블랙마켓 창이 그대로 쓰므로 물건도 함께 준다.
                BlackMarketState state = GetBlackMarket(character, true);
                onResponse(LitJson.JsonMapper.ToJson(ToListModel(state)));
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/blackmarket/list"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // ForceRefresh counts only when it is a boxed bool true; a missing key or any
                // other type means a plain listing.
                bool forceRefresh = hashTbl["ForceRefresh"] is bool && (bool)hashTbl["ForceRefresh"];
                var account = MockDatabase.Instance.accountModel;
                if (forceRefresh)
                {
                    // 캐시를 내고 곧바로 물건을 바꾼다 (연 칸은 열린 채로).
                    int price = StaticDataManager.Instance.constants.BlackMarketRefreshCash;
                    // Cash is checked before anything changes, so a refusal leaves both the stock
                    // and the cash as they were.
                    if (account.cash < price)
                    {
                        MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
                        return true;
                    }
                    account.cash -= price;
                    // Setting refreshAt to MinValue marks the stock expired without redrawing it.
                    // The stocking call below then redraws it because MinValue <= UtcNow. slotSize
                    // is untouched, so opened slots stay open.
                    GetBlackMarket(character, false).refreshAt = DateTime.MinValue;
                }
                onResponse(LitJson.JsonMapper.ToJson(ToListModel(GetBlackMarket(character, true))));
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/blackmarket/buy"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                BuyBlackMarketItem(character, System.Convert.ToInt64(hashTbl["ItemId"]), onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/blackmarket/openslot"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                BlackMarketState state = GetBlackMarket(character, true);
                var account = MockDatabase.Instance.accountModel;
                List<int> prices = StaticDataManager.Instance.constants.BlackMarketSlotPriceList;
                // slotSize minus the free slots indexes the next slot's price: at 3 open slots
                // index 0 reads the first price, at 4 the second.
                int index = state.slotSize - BLACK_MARKET_FREE_SLOTS;
                // Past the end of the price list, or with no list, every slot that can be bought
                // is already open, and the request is refused with code -1.
                if (prices == null || index < 0 || index >= prices.Count)
                {
                    MockItemNetworkHandler.Refuse(onError, -1, "every black market slot is open");
                    return true;
                }
                if (account.cash < prices[index])
                {
                    MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
                    return true;
                }
                // Cash is taken and one more slot opens. The stock is not redrawn, because a
                // stocked market already holds an item for every slot that the price list allows.
                account.cash -= prices[index];
                state.slotSize++;
                var model = new BlackMarketOpenSlotModel();
                model.cash = account.cash;
                model.slotSize = state.slotSize;
                onResponse(LitJson.JsonMapper.ToJson(model));
                return true;
            }

            else if (matchUrl(url, "account/{0}/character/{1}/shop/exchange/list"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                var model = new ItemExchangeModelListModel();
                // Offers are rebuilt on each call from static data and the character's current
                // level, class and guild; they are never stored.
                model.itemExchangeModelList = GetExchanges(character);
                onResponse(LitJson.JsonMapper.ToJson(model));
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/exchange/get"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // Exchange rebuilds the same list, so an id names the same offer only while level
                // and guild membership stay unchanged between list and get.
                Exchange(character, System.Convert.ToInt64(hashTbl["ItemExchangeId"]), onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/getInfo"))
            {
                // 캐시 상품 하나와 그 구성품 (레벨업 패키지 창이 인앱 표의 ProductId 로 묻는다)
                Product product = AllProducts().Find(obj => obj.productId == MockItemNetworkHandler.ToId(hashTbl["ProductId"]));
                // ProductId is compared numerically; when no product matches, the refusal carries
                // the id as sent.
                AnswerProductInfo(product, "no product " + hashTbl["ProductId"], onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/cashpackage/info"))
            {
                // 캐럿으로 사는 묶음 상품: iap id 가 묻는 이름인 것
                string type = hashTbl["CashPackageType"] as string;
                // Only pack rows match, by strProductId: karat packages carry their karat name
                // there, store packages their store key.
                AnswerProductInfo(AllProducts().Find(obj => obj.pack && obj.strProductId == type), "no cash package " + type, onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/product/item/info"))
            {
                // 인앱 표에서 그 종류인 상품마다 이름과 구성품 (특가 패키지 창)
                var model = new ProductItemInfoListModel();
                model.productItemInfoModelList = new List<ProductItemInfoModel>();
                // Products come in the in-app table's order. A row outside PACKAGE has no children
                // in its category, so it gets an empty productItemList.
                foreach (Product product in StoreProducts(hashTbl["productType"] as string))
                {
                    var info = new ProductItemInfoModel();
                    info.productName = product.productName;
                    info.productItemList = new List<ProductItem>();
                    foreach (ProductPackageChild child in ChildrenOf(product))
                    {
                        var item = new ProductItem();
                        item.itemId = child.itemId;
                        item.count = child.productPcs;
                        info.productItemList.Add(item);
                    }
                    model.productItemInfoModelList.Add(info);
                }
                onResponse(LitJson.JsonMapper.ToJson(model));
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/shop/iap/info"))
            {
                // 인앱 표에서 그 종류 (LimitedType) 인 상품마다 상품과 구성품 (한정 패키지 창)
                var model = new LimitedProductInfoModel();
                model.productList = new List<ProductInfoModel>();
                // LimitedType is compared with the in-app row's type name through ToString.
                foreach (Product product in StoreProducts(hashTbl["LimitedType"] as string))
                {
                    model.productList.Add(ProductInfo(product));
                }
                onResponse(LitJson.JsonMapper.ToJson(model));
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/inventory/transfer"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // TicketItemId carries the transfer ticket's numeric shop product id, not an
                // inventory entry.
                Transfer(character, MockItemNetworkHandler.ToId(hashTbl["TicketItemId"]), MockItemNetworkHandler.ToId(hashTbl["ItemUniqueId"]), hashTbl["ToCharacterId"] as string, onResponse, onError);
                return true;
            }
            else if (matchUrl(url, "account/{0}/character/{1}/rename"))
            {
                var character = MockItemNetworkHandler.FindCharacter(url);
                if (character == null) return false;
                // ProductNo is matched against the text id, strProductId, such as "38".
                Rename(character, hashTbl["NewName"] as string, System.Convert.ToString(hashTbl["ProductNo"]), onResponse, onError);
                return true;
            }

            // Any other url, and a getList category that no case lists, is left to the caller.
            return false;
        }

        /// <summary>
        /// The trade shop's offers for the character: every Rare-or-better equipment it may wear at
        /// its level (tab 0), then the guild items (tab 1: guild supplies, and guild shop points for a
        /// guild member, as TradeContent checks), for K-coins by grade (Low 10, Rare 40, Legendary 50,
        /// ...). Ids are the offers' places in that order.
        /// </summary>
        private static List<ItemExchangeModeModel> GetExchanges(CharacterModel character)
        {
            // ClassInfo is keyed by the class type's enum name.
            ClassData classData = StaticDataManager.Instance.ClassInfo[character.classType.ToString()];
            List<ItemData> items = new List<ItemData>();
            foreach (ItemData item in StaticDataManager.Instance.itemInfo.Values)
            {
                // Only parts from WEAPON through FINGER in the enum's order count; an item with no
                // EquipInfo or another part is skipped.
                if (item.EquipInfo == null || item.EquipInfo.Part < ItemData.Equip.PartType.WEAPON || item.EquipInfo.Part > ItemData.Equip.PartType.FINGER) continue;
                // Items must be Rare or better and wearable now; a LimitLevel equal to the
                // character's level passes.
                if (item.Grade < ItemData.ItemGrade.Rare || item.EquipInfo.LimitLevel > character.level) continue;
                if (!classData.ItemCategoryAbleToEquip.Contains(item.EquipInfo.Category)) continue;   // 직업의 계열 장비만
                items.Add(item);
            }
            // Sorting by id makes the order, and so the ids numbered below, the same on every call
            // for the same character state.
            items.Sort((a, b) => string.CompareOrdinal(a.Id, b.Id));
            // The number of equipment offers is the boundary between tab 0 and tab 1.
            int equipments = items.Count;
            // Guild supplies are always offered. Guild shop points are offered only while MyGuild
            // finds the character's guild, and a guild member's count changes the list's length.
            items.Add(StaticDataManager.Instance.itemInfo[Constants.ITEM_GUILD_SUPPLIES]);
            if (MockGuildHandler.MyGuild(character) != null) items.Add(StaticDataManager.Instance.itemInfo[Constants.ITEM_GSP]);

            List<ItemExchangeModeModel> list = new List<ItemExchangeModeModel>();
            for (int i = 0; i < items.Count; ++i)
            {
                var exchange = new ItemExchangeModeModel();
                // The id is the offer's 1-based place in the list, and Exchange looks offers up by
                // it.
                exchange.itemExchangeId = i + 1;
                exchange.itemId = items[i].Id;
                exchange.amount = 1;
                exchange.enable = true;
                exchange.startDate = string.Empty;
                exchange.endDate = string.Empty;
                exchange.tabIndex = i < equipments ? 0 : 1;
                var material = new ItemExchangeMeterialModel();
                material.itemId = MockMeteorNetworkHandler.KCOIN;
                // The cost rises by 10 for each grade step: a grade whose enum value is 3 costs (3
                // + 1) * 10 = 40 K-coins.
                material.amount = ((int)items[i].Grade + 1) * 10;
                exchange.materialList = new List<ItemExchangeMeterialModel> { material };
                list.Add(exchange);
            }
            return list;
        }

        /// <summary>
        /// Trades the offer's materials (K-coins held as the KCOIN item) for its item.
        /// </summary>
        private static void Exchange(CharacterModel character, long exchangeId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // The offer is looked up in a list rebuilt from the character's current state, not
            // from the list the client was shown.
            ItemExchangeModeModel exchange = GetExchanges(character).Find(obj => obj.itemExchangeId == exchangeId);
            if (exchange == null)
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no such exchange " + exchangeId);
                return;
            }
            // Every material is checked before any is spent, so a shortfall leaves the inventory
            // untouched.
            foreach (ItemExchangeMeterialModel material in exchange.materialList)
            {
                if (MockItemNetworkHandler.CountOf(character.inventory, material.itemId) < material.amount)
                {
                    MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeMaterialNotFind, "not enough " + material.itemId);
                    return;
                }
            }

            var result = new ItemExchangeResultModel();
            result.buyItemList = new List<InventoryModel>();
            foreach (ItemExchangeMeterialModel material in exchange.materialList)
            {
                MockItemNetworkHandler.SpendItem(character, material.itemId, material.amount);
                // After spending, the reply carries each material's inventory entry as it now
                // stands.
                result.buyItemList.Add(character.inventory.Find(obj => obj.itemId == material.itemId));
            }
            // For guild shop points, the member's guildStorePoint is set to the resulting stack
            // count so both values agree.
            InventoryModel added = MockItemNetworkHandler.Gain(character, exchange.itemId, exchange.amount, exchange.enhanceLevel);
            if (exchange.itemId == Constants.ITEM_GSP) character.guildMember.guildStorePoint = added.count;
            result.buyItemList.Add(added);

            result.resultItem = new ItemModel();
            result.resultItem.itemId = exchange.itemId;
            result.resultItem.count = exchange.amount;
            // Account totals are copied into the reply after all changes.
            MockItemNetworkHandler.FillAccountValues(result, character);
            onResponse(LitJson.JsonMapper.ToJson(result));
        }

        // 이름 변경의 결과 (PopupCharacterNameChange.RenameResult)
        private const int RENAME_SUCCESS = 0;
        /// <summary>
        /// Values sent in CharacterRenameModel.resultCode.
        /// </summary>
        private const int RENAME_DUPLICATED = 1;
        private const int RENAME_INVALID_NAME = 2;

        /// <summary>
        /// Buys a transfer ticket (a cash product of the shop) and with it moves one of the
        /// character's items to another character of the account: an unequipped, unlocked
        /// Superior equipment for the equipment ticket, an ExSuperior one for the ExSuperior
        /// ticket, a socket gem for the socket ticket.
        /// </summary>
        private static void Transfer(CharacterModel character, long productId, long itemId, string toCharacterId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            Product product = AllProducts().Find(obj => obj.productId == productId);
            // The product must exist, its item must be in itemInfo, and that item must sit in
            // ACCOUNT_TICKET_TAB; otherwise the request is refused.
            ItemData ticket = product == null || !StaticDataManager.Instance.itemInfo.ContainKey(product.itemId) ? null : StaticDataManager.Instance.itemInfo[product.itemId];
            if (ticket == null || ticket.InventoryTab != ItemData.InventoryTabType.ACCOUNT_TICKET_TAB)
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no such transfer ticket " + productId);
                return;
            }
            InventoryModel item = character.inventory.Find(obj => obj.id == itemId);
            ItemData data = MockItemNetworkHandler.Data(item);
            CharacterModel target = MockDatabase.Instance.accountModel.characters.Find(obj => obj.id == toCharacterId);
            // fits starts false, so an item without data or EquipInfo, or a ticket sub tab that no
            // case lists, is refused.
            bool fits = false;
            if (data != null && data.EquipInfo != null)
            {
                switch (ticket.InventorySubTab)
                {
                    case ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET:
                        fits = data.Grade == ItemData.ItemGrade.Superior && data.InventoryTab == ItemData.InventoryTabType.EQUIPMENT_TAB;
                        break;
                    case ItemData.AccountTicketType.EQUIPMENT_TRANSFER_TICKET_EXSUPERIOR:
                        fits = data.Grade == ItemData.ItemGrade.ExSuperior && data.InventoryTab == ItemData.InventoryTabType.EQUIPMENT_TAB;
                        break;
                    case ItemData.AccountTicketType.SOCKET_TRANSFER_TICKET:
                        fits = data.EquipInfo.Part == ItemData.Equip.PartType.SOCKET;
                        break;
                }
            }
            // !fits is tested first, so item is dereferenced only after a matching item was found.
            // An equipped item (equipPart not -1), a locked item, an unknown target, or a move to
            // the same character is refused.
            if (!fits || item.equipPart != -1 || item.isLock || target == null || target == character)
            {
                MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CanNotTransportToAnother, "item " + itemId + " cannot go to " + toCharacterId);
                return;
            }
            var account = MockDatabase.Instance.accountModel;
            // The PriceOf price is charged only after every check has passed, so a refusal costs
            // nothing.
            int price = PriceOf(product);
            if (account.cash < price)
            {
                MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
                return;
            }
            account.cash -= price;
            // The same InventoryModel object moves into the target's list and keeps its id.
            character.inventory.Remove(item);
            target.inventory.Add(item);

            var result = new ItemTransferModel();
            result.cash = account.cash;
            result.item = item;
            onResponse(LitJson.JsonMapper.ToJson(result));
        }

        /// <summary>
        /// Buys a character name change ticket (productNo, a cash product of the shop) and renames
        /// the character with it; a name that breaks the name rules or is taken is answered in the
        /// result code and costs nothing.
        /// </summary>
        private static void Rename(CharacterModel character, string newName, string productNo, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // The ticket is found by its text id, so productNo must be the exact text, such as
            // "38".
            Product product = AllProducts().Find(obj => obj.strProductId == productNo);
            if (product == null || product.itemId != "CHARACTER_NAME_CHANGE_TICKET")
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no name change ticket " + productNo);
                return;
            }
            var model = new CharacterRenameModel();
            var account = MockDatabase.Instance.accountModel;
            int price = PriceOf(product);
            // The name checks come before the cash check, so a bad name is reported even when cash
            // is short.
            if (MockHallNetworkHandler.CheckNameForm(newName) != null)
            {
                model.resultCode = RENAME_INVALID_NAME;
            }
            else if (MockHallNetworkHandler.IsNameTaken(newName))
            {
                model.resultCode = RENAME_DUPLICATED;
            }
            else if (account.cash < price)
            {
                MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
                return;
            }
            else
            {
                // Cash and the name change together, and only on this branch.
                account.cash -= price;
                character.name = newName;
                model.resultCode = RENAME_SUCCESS;
            }
            onResponse(LitJson.JsonMapper.ToJson(model));
        }

        // 블랙마켓: 처음 열려 있는 칸 수, 물건이 바뀌는 주기
        private const int BLACK_MARKET_FREE_SLOTS = 3;
        /// <summary>
        /// Stock lasts one day from the moment it is drawn, measured in UTC.
        /// </summary>
        private static readonly TimeSpan BLACK_MARKET_REFRESH = TimeSpan.FromDays(1);

        /// <summary>
        /// Per-character market. slotSize starts at the free count, only openslot raises it, and
        /// restocking keeps it.
        /// </summary>
        public class BlackMarketState
        {
            public List<BlackMarketModel> items = new List<BlackMarketModel>();
            public int slotSize = BLACK_MARKET_FREE_SLOTS;
            /// <summary>
            /// UTC time when the stock expires; MinValue means it was never stocked or a restock
            /// was forced.
            /// </summary>
            public DateTime refreshAt;
        }

        // 캐릭터 id -> 블랙마켓
        private static Dictionary<string, BlackMarketState> blackMarkets { get { return MockDatabase.Instance.modeRecords.blackMarkets; } }

        /// <summary>
        /// The character's black market; with stock, an expired or new one gets fresh stock (one
        /// item a slot, opened or not), without it the old one is kept as it is.
        /// </summary>
        private static BlackMarketState GetBlackMarket(CharacterModel character, bool stock)
        {
            BlackMarketState state;
            // A new state starts expired, so the first stocking call fills it.
            if (!blackMarkets.TryGetValue(character.id, out state))
            {
                state = new BlackMarketState();
                state.refreshAt = DateTime.MinValue;
                blackMarkets.Add(character.id, state);
            }
            // Without stock the state comes back as it is, even when expired. If buy restocked,
            // the expired stock would be replaced and the requested id would no longer be found.
            if (stock && state.refreshAt <= DateTime.UtcNow)
            {
                // A fresh list replaces the old one, so purchase flags from the old stock are
                // gone.
                state.items = new List<BlackMarketModel>();
                List<ItemData> candidates = new List<ItemData>();
                foreach (ItemData item in StaticDataManager.Instance.itemInfo.Values)
                {
                    // Candidates are every item whose grade is not Empty, except the gold and cash
                    // items themselves.
                    if (item.Grade != ItemData.ItemGrade.Empty && item.Id != StaticdataConstants.GOLD && item.Id != StaticdataConstants.CASH)
                    {
                        candidates.Add(item);
                    }
                }
                // One item is drawn for each slot that can ever be open, which is 3 free slots
                // plus one per slot price; two prices give 5 items.
                int slots = BLACK_MARKET_FREE_SLOTS + StaticDataManager.Instance.constants.BlackMarketSlotPriceList.Count;
                // The loop stops early when there are no candidates, which leaves the stock empty.
                for (int i = 0; i < slots && candidates.Count > 0; ++i)
                {
                    // Items are picked with replacement, so the same item can fill more than one
                    // slot.
                    ItemData item = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                    var model = new BlackMarketModel();
                    // Ids come from one counter in modeRecords that is incremented before use, so
                    // each new stock item gets a fresh id.
                    model.blackMarketId = ++MockDatabase.Instance.modeRecords.lastBlackMarketId;
                    model.itemId = item.Id;
                    // The amount is the stack limit clamped to 1..10: a limit of 99 gives 10, 1
                    // gives 1, and 0 gives 1.
                    model.amount = System.Math.Max(1, System.Math.Min(item.MaxStackCount, 10));
                    model.order = i;
                    // 등급이 높을수록 비싸다: 캐시 또는 골드
                    model.paymentType = UnityEngine.Random.Range(0, 2);
                    int grade = (int)item.Grade + 1;
                    // Cash costs (grade value + 1) * 10. Gold costs (grade value + 1) * item level
                    // * 1000, with the level at least 1: grade value 2 at level 20 gives 3 * 20 *
                    // 1000 = 60000 gold.
                    model.paymentCnt = model.paymentType == 1 ? grade * 10 : grade * System.Math.Max(1, item.ItemLevel) * 1000;
                    state.items.Add(model);
                }
                state.refreshAt = DateTime.UtcNow + BLACK_MARKET_REFRESH;
            }
            return state;
        }

        // 물건이 바뀔 때가 지났거나 아직 없으면 remainTime 은 -1 (새 물건)
        private static BlackMarketListModel ToListModel(BlackMarketState state)
        {
            var model = new BlackMarketListModel();
            // The state's own list object goes into the reply; no copy is made.
            model.itemList = state.items;
            model.cash = MockDatabase.Instance.accountModel.cash;
            model.slotSize = state.slotSize;
            // Milliseconds until the stock expires: two hours left gives 7200000.
            model.remainTime = state.refreshAt > DateTime.UtcNow ? (long)(state.refreshAt - DateTime.UtcNow).TotalMilliseconds : -1;
            return model;
        }

        /// <summary>
        /// Buys one item of an open slot, once, for its gold or cash; the item joins the
        /// inventory.
        /// </summary>
        private static void BuyBlackMarketItem(CharacterModel character, long blackMarketId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            BlackMarketState state = GetBlackMarket(character, false);
            var account = MockDatabase.Instance.accountModel;
            BlackMarketModel item = state.items.Find(obj => obj.blackMarketId == blackMarketId);
            // Refused when the id is not in the current stock, was already bought, or sits in a
            // slot that is not open yet. Orders 0 to slotSize - 1 are the open slots.
            if (item == null || item.purchase || item.order >= state.slotSize)
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no such black market item");
                return;
            }
            // paymentType 1 is paid from account cash; any other value is paid from the
            // character's gold.
            if (item.paymentType == 1 ? account.cash < item.paymentCnt : character.gold < item.paymentCnt)
            {
                MockItemNetworkHandler.Refuse(onError, (int)(item.paymentType == 1 ? GeneralErrorCodeEnumModel.CashNotEnough : GeneralErrorCodeEnumModel.GoldNotEnough), "not enough to pay");
                return;
            }
            if (item.paymentType == 1) account.cash -= item.paymentCnt;
            else character.gold -= item.paymentCnt;
            // The item is marked bought, so a second buy of the same id is refused until a restock
            // replaces the stock.
            item.purchase = true;

            var result = new BlackMarketBuyModel();
            result.buyItemList = new List<InventoryModel>();
            // The item goes to the inventory through Gain with the slot's enhanceLv.
            result.buyItemList.Add(MockItemNetworkHandler.Gain(character, item.itemId, item.amount, item.enhanceLv));
            MockItemNetworkHandler.FillAccountValues(result, character);
            onResponse(LitJson.JsonMapper.ToJson(result));
        }

        // 상점이 캐시로 파는 상품: 카테고리마다 getList 가 보이는 그대로
        private static readonly Shop.CategoryType[] CASH_CATEGORIES = { Shop.CategoryType.CONSUME, Shop.CategoryType.TICKET, Shop.CategoryType.GOLD, Shop.CategoryType.ITEM,
            Shop.CategoryType.WEAPON, Shop.CategoryType.BODY, Shop.CategoryType.ACCESSORY, Shop.CategoryType.PACKAGE };

        /// <summary>
        /// Runs the getList case of Do for each CASH_CATEGORIES entry and collects the rows. Each
        /// call deserializes new Product objects, so changes made to them are not kept. onError can
        /// be null because the getList branch never calls it.
        /// </summary>
        private static List<Product> AllProducts()
        {
            List<Product> products = new List<Product>();
            foreach (Shop.CategoryType category in CASH_CATEGORIES)
            {
                Hashtable request = new Hashtable();
                request["Category"] = (int)category;
                // The matcher ignores the account and character parts:
                // pattern.EndsWith("shop/getList") holds only for the getList route.
                Do("shop/getList", request, json => products.AddRange(LitJson.JsonMapper.ToObject<CashProductListModel>(json).productList), null, (requested, path) => path.EndsWith(requested));
            }
            return products;
        }

        /// <summary>
        /// A package's contents, as the package list gives them in productPackChildList.
        /// </summary>
        private static List<ProductPackageChild> ChildrenOf(Product product)
        {
            List<ProductPackageChild> children = new List<ProductPackageChild>();
            Hashtable request = new Hashtable();
            request["Category"] = product.category;
            // Only the product's own category is asked, so a product outside PACKAGE gets an empty
            // list; children are picked by productParentId.
            Do("shop/getList", request, json => children.AddRange(LitJson.JsonMapper.ToObject<CashProductListModel>(json).productPackChildList.FindAll(obj => obj.productParentId == product.productId)), null, (requested, path) => path.EndsWith(requested));
            return children;
        }

        /// <summary>
        /// Pairs a product with its package contents; getInfo, cashpackage/info and iap/info all
        /// reply in this shape.
        /// </summary>
        private static ProductInfoModel ProductInfo(Product product)
        {
            var model = new ProductInfoModel();
            model.productInfo = product;
            model.productPackChildList = ChildrenOf(product);
            return model;
        }

        /// <summary>
        /// Replies with the product's info, or refuses with missing as the message when the lookup
        /// found nothing.
        /// </summary>
        private static void AnswerProductInfo(Product product, string missing, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            if (product == null)
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, missing);
                return;
            }
            onResponse(LitJson.JsonMapper.ToJson(ProductInfo(product)));
        }

        /// <summary>
        /// The cash products behind the in-app products of a type (InAppPurchase's ProductId), in
        /// the table's order.
        /// </summary>
        private static List<Product> StoreProducts(string productType)
        {
            // The catalogue is fetched once, and each in-app row's productId is then matched
            // against the products' numeric ids.
            List<Product> all = AllProducts();
            List<Product> products = new List<Product>();
            foreach (InAppPurchaseProduct row in StaticDataManager.Instance.inAppPurchaseInfo.ProductList)
            {
                // A row of another type, or one whose product is not in the catalogue, adds
                // nothing.
                Product product = row.productType.ToString() == productType ? all.Find(obj => obj.productId == row.productId) : null;
                if (product != null)
                {
                    products.Add(product);
                }
            }
            return products;
        }

        /// <summary>
        /// A package that the store sells (its iap id is an in-app product's pid) is paid only
        /// through the store, never with karat.
        /// </summary>
        private static bool IsStoreProduct(Product product)
        {
            // Non-pack rows are never store products; for packs, the iap key is looked up as a
            // pid.
            return product.pack && StaticDataManager.Instance.inAppPurchaseInfo.GetIAPProductOfPid(product.strProductId) != null;
        }

        /// <summary>
        /// One account mail with the given items (item id, count): gold and gold packs in value1,
        /// karat in value2, the rest attached.
        /// </summary>
        private static void SendAccountMail(string message, List<KeyValuePair<string, int>> items)
        {
            // A single ACCOUNT-type system mail collects every item.
            Mail mail = MockMailNetworkHandler.SendSystemMail(null, Mail.Type.ACCOUNT, message);
            foreach (KeyValuePair<string, int> item in items)
            {
                // Gold packs add up as gold in value1: 50 GOLD_PACK_1K items add 50 * 1000 =
                // 50000.
                if (item.Key == Constants.ITEM_GOLD_PACK_STRING) mail.value1 += item.Value * 100;
                else if (item.Key == Constants.ITEM_GOLD_PACK_1K_STRING) mail.value1 += item.Value * 1000;
                else if (item.Key == Constants.ITEM_GOLD_PACK_1M_STRING) mail.value1 += item.Value * 1000000;
                else MockMailNetworkHandler.Attach(mail, item.Key, item.Value, 0);
            }
        }

        // 할인 중이면 할인 가격 (상점 화면의 Product.GetCurrentPrice 와 같다)
        private static int PriceOf(Product product)
        {
            // The sale price applies only when sale or discount is set and the sale price is
            // positive. Product 1 (2000, discount, 1600) costs 1600, product 0 costs 1000, and a
            // sale price of 0 falls back to the list price.
            return (product.sale || product.discount) && product.salePrice > 0 ? product.salePrice : product.productPrice;
        }

        /// <summary>
        /// Buys a product of the static shop table (Shop/Shop: the category's gold products) with
        /// the character's gold.
        /// </summary>
        private static void BuyByGold(CharacterModel character, string shopId, string productId, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // 사기 창 (PopupItemBuying) 은 어느 탭에서나 ShopId 를 CONSUME 으로 보낸다: 상품 번호는 표 전체에서 하나뿐이니 그 카테고리에 없으면 표 전체에서 찾는다.
            Shop.ProductsOfCategory products = StaticDataManager.Instance.shopInfo.ProductsByCategory.Find(obj => obj.Category.ToString() == shopId && obj.ProductList.Exists(p => p.ProductId == productId))
                ?? StaticDataManager.Instance.shopInfo.ProductsByCategory.Find(obj => obj.ProductList.Exists(p => p.ProductId == productId));
            // Product ids are compared as text against the static table's ProductId.
            Shop.Product product = products == null ? null : products.ProductList.Find(obj => obj.ProductId == productId);
            if (product == null)
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no such product " + shopId + "/" + productId);
                return;
            }
            if (character.gold < product.Price)
            {
                MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.GoldNotEnough, "not enough gold");
                return;
            }
            // Gold comes from the character, not the account.
            character.gold -= product.Price;
            var result = new ResultOfBuyModel();
            result.buyItemList = new List<InventoryModel>();
            // GiveBought turns the table row's ItemId and Count into character values or inventory
            // entries.
            GiveBought(character, product.ItemId, product.Count, result.buyItemList);
            FillBuyValues(result, character);
            onResponse(LitJson.JsonMapper.ToJson(result));
        }

        /// <summary>
        /// Buys cash products (one, or the avatar screen's list) with the account's cash, all or
        /// none.
        /// </summary>
        private static void BuyByCash(CharacterModel character, List<long> productIds, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // One catalogue fetch serves every id in the list.
            List<Product> all = AllProducts();
            List<Product> bought = new List<Product>();
            int price = 0;
            // The first pass only checks and adds up; nothing changes until every id passes and
            // the total is affordable.
            foreach (long productId in productIds)
            {
                Product product = all.Find(obj => obj.productId == productId);
                if (product == null)
                {
                    MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no such product " + productId);
                    return;
                }
                if (IsStoreProduct(product))
                {
                    MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "product " + productId + " is sold by the store");
                    return;
                }
                // Only products with a positive limitDayOrder are counted against today's
                // purchases.
                if (product.limitDayOrder > 0 && BoughtToday(product) >= product.limitDayOrder)
                {
                    MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.BuyLimitCount, "product " + productId + " bought today already");
                    return;
                }
                bought.Add(product);
                // The total is the sum of PriceOf: products 1 and 4 give 1600 + 1600 = 3200.
                price += PriceOf(product);
            }
            var account = MockDatabase.Instance.accountModel;
            if (account.cash < price)
            {
                MockItemNetworkHandler.Refuse(onError, (int)GeneralErrorCodeEnumModel.CashNotEnough, "not enough cash");
                return;
            }
            account.cash -= price;
            var result = new ResultOfBuyModel();
            result.buyItemList = new List<InventoryModel>();
            foreach (Product product in bought)
            {
                if (product.limitDayOrder > 0)
                {
                    // Today's local date is stored with the raised count. A record from another
                    // day reads as 0 in BoughtToday, so the count starts over when the local date
                    // changes.
                    MockDatabase.Instance.modeRecords.dailyPurchases[product.productId] = new KeyValuePair<string, int>(DateTime.Now.ToString("yyyyMMdd"), BoughtToday(product) + 1);
                }
                // Packages hand out their children's items, not their own itemId.
                if (product.pack)
                {
                    foreach (ProductPackageChild child in ChildrenOf(product))
                    {
                        GiveBought(character, child.itemId, child.productPcs, result.buyItemList);
                    }
                    continue;
                }
                GiveBought(character, product.itemId, product.productPcs, result.buyItemList);
            }
            FillBuyValues(result, character);
            onResponse(LitJson.JsonMapper.ToJson(result));
        }

        // 오늘 산 수 (하루 한정 상품)
        private static int BoughtToday(Product product)
        {
            KeyValuePair<string, int> bought;
            // Records are (yyyyMMdd, count) keyed by product id; a missing record or one with
            // another date reads as 0.
            return MockDatabase.Instance.modeRecords.dailyPurchases.TryGetValue(product.productId, out bought) && bought.Key == DateTime.Now.ToString("yyyyMMdd") ? bought.Value : 0;
        }

        /// <summary>
        /// What a bought item becomes: gold, cash, stamina and monster wave tickets are the
        /// character's counts, anything else goes into the inventory. A new avatar of a part
        /// counts in the account's avatar collection.
        /// </summary>
        public static void GiveBought(CharacterModel character, string itemId, int count, List<InventoryModel> buyItemList)
        {
            // Check order matters: currency ids return early and never reach the inventory, the
            // reply list, or the avatar count.
            var account = MockDatabase.Instance.accountModel;
            if (itemId == StaticdataConstants.GOLD) { character.gold += count; return; }
            // 골드 묶음: 백, 천, 백만 골드씩 (상점 화면이 보이는 대로)
            if (itemId == Constants.ITEM_GOLD_PACK_STRING) { character.gold += count * 100; return; }
            // A gold pack count is multiplied by its size: a count of 30 gives 30 * 1000 = 30000
            // gold.
            if (itemId == Constants.ITEM_GOLD_PACK_1K_STRING) { character.gold += count * 1000; return; }
            if (itemId == Constants.ITEM_GOLD_PACK_1M_STRING) { character.gold += count * 1000000; return; }
            // Cash goes to the account, not the character.
            if (itemId == StaticdataConstants.CASH) { account.cash += count; return; }
            if (itemId == Constants.ITEM_STAMINA_STRING) { character.stamina += count; return; }
            if (itemId == Constants.ITEM_MONSTERWAVE_TICKET_STRING) { character.monsterWaveCount += count; return; }

            ItemData data = StaticDataManager.Instance.itemInfo.ContainKey(itemId) ? StaticDataManager.Instance.itemInfo[itemId] : null;
            // This runs before Gain below: an avatar counts only if no character of the account
            // holds that item yet. A second copy, or one another character owns, does not raise
            // the count, and equipment that is not an avatar raises none.
            if (data != null && data.EquipInfo != null && !account.characters.Exists(obj => obj.inventory.Exists(item => item.itemId == itemId)))
            {
                if (data.EquipInfo.Part == ItemData.Equip.PartType.AVATAR_BODY) account.avatarBodyCount++;
                else if (data.EquipInfo.Part == ItemData.Equip.PartType.AVATAR_WEAPON) account.avatarWeaponCount++;
                else if (data.EquipInfo.Part == ItemData.Equip.PartType.AVATAR_ACCESSORY) account.avatarWingCount++;
            }
            // Gain's resulting entry joins the reply list; an id missing from itemInfo still goes
            // through Gain without an avatar count.
            buyItemList.Add(MockItemNetworkHandler.Gain(character, itemId, count, 0));
        }

        /// <summary>
        /// The account values a purchase reply carries, as they are after it: the ticket counts
        /// and the avatar collection too, which the client takes from every reply.
        /// </summary>
        public static void FillBuyValues(ResultOfBuyModel result, CharacterModel character)
        {
            var account = MockDatabase.Instance.accountModel;
            MockItemNetworkHandler.FillAccountValues(result, character);
            // The arena and team arena counts are the inventory stacks of their ticket items, read
            // after the purchase.
            result.arenaCount = MockItemNetworkHandler.CountOf(character.inventory, Constants.ITEM_ARENA_TICKET_STRING);
            result.teamArenaCount = MockItemNetworkHandler.CountOf(character.inventory, Constants.ITEM_TEAM_ARENA_TICKET_STRING);
            result.avatarBodyCount = account.avatarBodyCount;
            result.avatarWeaponCount = account.avatarWeaponCount;
            result.avatarWingCount = account.avatarWingCount;
        }

        /// <summary>
        /// The verified store purchase of an InAppPurchase product: its karat (CashAmount) to the
        /// account, counted as VIP exp (a store bundle's items by account mail, a growth package
        /// marked bought on the character); the VIP level rises while the exp reaches the level's
        /// RequiredExp and a next level is listed.
        /// </summary>
        private static void BuyKarat(CharacterModel character, string pid, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
        {
            // pid is the store product id, sent after the store reports payment.
            InAppPurchaseProduct product = StaticDataManager.Instance.inAppPurchaseInfo.GetIAPProductOfPid(pid);
            bool growth = product != null && MockPackageNetworkHandler.IsGrowthPackage(product);
            // A negative cashAmount marks a product that is not karat. Only then, and when it is
            // not a growth package, is the matching pack looked up by the in-app row's productId.
            Product package = product == null || product.cashAmount >= 0 || growth ? null : AllProducts().Find(obj => obj.pack && obj.productId == product.productId);
            // Refused when the pid is unknown, or when a negative cashAmount matches neither a
            // pack nor a growth package.
            if (product == null || (product.cashAmount < 0 && package == null && !growth))
            {
                MockItemNetworkHandler.Refuse(onError, ServerString.ResponseCode.ItemExchangeDataNotFind, "no such in-app product " + pid);
                return;
            }
            var account = MockDatabase.Instance.accountModel;
            // Store packages add no cash and no VIP exp here; they mail their contents and count
            // the purchase.
            if (package != null)
            {
                // 스토어의 묶음 상품: 구성품을 계정 메일로 보내고 계정의 패키지 구매 기록 (PackageId) 에 센다.
                List<KeyValuePair<string, int>> items = new List<KeyValuePair<string, int>>();
                foreach (ProductPackageChild child in ChildrenOf(package))
                {
                    items.Add(new KeyValuePair<string, int>(child.itemId, child.productPcs));
                }
                SendAccountMail(package.productName, items);
                string now = DateTime.Now.ToString("yyyyMMddHHmmss");
                // The list stays null until the first store package creates it.
                if (account.productPackageList == null) account.productPackageList = new List<ProductPackageModel>();
                // packageId is compared as text and parsed to int only when a record is created,
                // so a non-numeric packageId throws there.
                ProductPackageModel record = account.productPackageList.Find(obj => obj.packageId.ToString() == product.packageId);
                if (record == null)
                {
                    record = new ProductPackageModel();
                    record.packageId = int.Parse(product.packageId);
                    account.productPackageList.Add(record);
                }
                record.count++;
                record.purchasedDate = now;
                account.lastPurchaseTime = now;
            }
            else if (!growth)
            {
                // cashAmount goes into both cash and vipExp: a 70-karat product adds 70 to each.
                account.cash += product.cashAmount;
                account.vipExp += product.cashAmount;
                // 월정액 캐럿 (일반, 프리미엄): 산 때부터 매일 받는 기간이 시작된다.
                if (product.productType == InAppPurchaseProduct.ProductType.DAILY_KARAT && product.Id == "premium_daily_karat")
                {
                    // The premium row is recognised by its id premium_daily_karat, and its counter
                    // starts again at 0.
                    account.dailyPremiumKaratPurchaseTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    account.dailyPremiumKaratCount = 0;
                }
                else if (product.productType == InAppPurchaseProduct.ProductType.DAILY_KARAT)
                {
                    // Any other DAILY_KARAT row restarts the normal daily karat period and
                    // counter.
                    account.dailyKaratPurchaseTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    account.dailyKaratCount = 0;
                }
            }
            // VIP 단계가 오르면 오른 단계마다 그 단계의 달성 보상이 계정 메일로 온다.
            List<VipData> levels = StaticDataManager.Instance.vipStaticData.VipDataList;
            // The current level's RequiredExp is compared with total vipExp, not subtracted, so
            // one purchase can climb several levels. With RequiredExp 100 and 300 at levels 0 and
            // 1, vipExp 350 goes from level 0 to 2. The last listed level is never passed, and a
            // negative RequiredExp stops the climb.
            while (account.vipLevel + 1 < levels.Count && levels[account.vipLevel].RequiredExp >= 0 && account.vipExp >= levels[account.vipLevel].RequiredExp)
            {
                account.vipLevel++;
                List<KeyValuePair<string, int>> rewards = new List<KeyValuePair<string, int>>();
                // Each level reached sends its own mail; a null reward list counts as empty and
                // sends nothing.
                foreach (SimpleItemModel reward in levels[account.vipLevel].AchieveRewardList ?? new List<SimpleItemModel>())
                {
                    rewards.Add(new KeyValuePair<string, int>(reward.Id, reward.Count));
                }
                if (rewards.Count > 0)
                {
                    SendAccountMail("VIP Lv." + account.vipLevel, rewards);
                }
            }
            // The reply is built after every change, so it carries the final cash, VIP level and
            // package records.
            var model = new BuyKaratModel();
            model.cash = account.cash;
            model.vipLevel = account.vipLevel;
            model.vipExp = account.vipExp;
            model.firstPackage = account.firstPackage;
            model.packageCnt = account.packageCnt;
            model.lastPurchaseTime = account.lastPurchaseTime;
            model.dailyKaratCount = account.dailyKaratCount;
            model.dailyKaratPurchaseTime = account.dailyKaratPurchaseTime;
            model.dailyPremiunKaratCount = account.dailyPremiumKaratCount;
            model.dailyPremiumKaratPurchaseTime = account.dailyPremiumKaratPurchaseTime;
            model.productPackageList = account.productPackageList;
            // 성장 패키지 (레벨업, 공격력): 캐릭터의 패키지를 산 것으로 하고, 보상은 패키지 창의 받기 버튼으로 받는다.
            if (growth)
            {
                // Growth packages change no cash or VIP exp here; BuyGrowthPackage gets the
                // character, the in-app row and the model before the model is serialized.
                MockPackageNetworkHandler.BuyGrowthPackage(character, product, model);
            }
            onResponse(LitJson.JsonMapper.ToJson(model));
        }
    }
}
