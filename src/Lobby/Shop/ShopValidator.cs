/*
 * Checks shop requests (buying with gold or cash, buying the worn avatar set, wearing, taking off)
 * against the shop's product data and the player's state before anything else acts on them. Each
 * public method runs its checks in a fixed order and stops at the first failure, returning false;
 * true means every check passed. On a failure it reports an error type to UIShopManager, but only
 * while the shop scene is loaded. It keeps no fields; gold, cash and free slots are read live from
 * the PlayerManager, AccountManager and InventoryManager singletons at call time.
 */
using System.Collections.Generic;
using StaticData;
using Lobby.Shop.UIStruct;
using KritikaMobile.Network.Model;
using Product = Lobby.Shop.UIStruct.Product;


namespace Lobby.Shop
{
    public class ShopValidator
    {
        /// <summary>
        /// Nothing is set up here, so one instance can validate any number of requests.
        /// </summary>
        public ShopValidator()
        {
        }

        /// <summary>
        /// Checks, in order, that the product id is a key in productDic, that the product is sold
        /// for gold, and that the current character has enough gold.
        /// </summary>
        public bool BuyByGold(Dictionary<string, Product> productDic, string productId)
        {
            if (productDic.ContainsKey(productId) == false)
            {
                // The error result is sent only when the shop scene is loaded; in any other scene
                // the caller gets just false and must react to it itself.
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotExist, null);
                }
                return false;
            }

            if (productDic[productId].PaymentType != PayType.Gold)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.CantBuyByGold, null);
                }
                return false;
            }

            // GetCurrentPrice is compared with a strict less-than, so an exact balance passes:
            // gold 100 against price 100 returns true, gold 99 returns false.
            int price = productDic[productId].GetCurrentPrice();
            if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold < price)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotEnoughGold, null);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same three-step order as BuyByGold, but it requires a cash product and compares against
        /// the account's cash balance instead of the character's gold.
        /// </summary>
        public bool BuyByCash(Dictionary<string, Product> productDic, string productId)
        {
            if (productDic.ContainsKey(productId) == false)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotExist, null);
                }
                return false;
            }

            if (productDic[productId].PaymentType != PayType.Cash)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.CantBuyByCash, null);
                }
                return false;
            }

            Product productInfo = productDic[productId];
            int price = productInfo.GetCurrentPrice();

            if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < price)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotEnoughCash, null);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates buying every product in wearingProductList at once: each must exist and be a
        /// cash product. The summed item count must match eqiuppedAvatarItemCount and fit in the
        /// free avatar slots, and the summed price must be within cash. An empty list gives totals
        /// of 0 and passes only when eqiuppedAvatarItemCount is 0.
        /// </summary>
        public bool BuyWearingItems(Dictionary<string, Product> productInfoDic, BetterList<string> wearingProductList,
            Dictionary<string, List<ProductPackageChild>> packInfo, int eqiuppedAvatarItemCount)
        {
            var totalPrice = 0;
            var totalCount = 0;

            // 요청한 제품 리스트의 가격과 개수를 체크합니다.
            foreach (var productId in wearingProductList)
            {
                if (productInfoDic.ContainsKey(productId) == false)
                {
                    if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                    {
                        SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotExist, null);
                    }
                    return false;
                }

                if (productInfoDic[productId].PaymentType != PayType.Cash)
                {
                    if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                    {
                        SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.CantBuyByGold, null);
                    }
                    return false;
                }

                // Prices are summed only for products that passed both checks; any failing product
                // returns at once, so a partial total is never compared.
                totalPrice = totalPrice + productInfoDic[productId].GetCurrentPrice();
                // A product with an entry in packInfo counts as its number of child items, others
                // count as one: for [A, P] where P has 3 children, totalCount ends at 1 + 3 = 4.
                if (packInfo.ContainsKey(productId) != true)
                {
                    totalCount++;
                }
                else
                {
                    totalCount += packInfo[productId].Count;
                }
            }

            // 착용 중인 제품 개수와 요청한 제품 개수가 다를 경우 리턴합니다.
            if (totalCount != eqiuppedAvatarItemCount)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.InvalidEquippedAvatarItemInfo, null);
                }
                return false;
            }

            // 남은 아바타 슬롯이 요청한 개수보다 작으면 리턴합니다.
            if (SingletonMonoBehaviour<InventoryManager>.Instance.GetRemainSlotCount(StaticData.ItemData.InventoryTabType.AVATAR_TAB) < totalCount)
            {
                // The free avatar-tab slots must cover the full item count, so a 3-item package
                // needs three free slots, not one.
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotEnoughSlot, null);
                }
                return false;
            }

            // 보유 캐시가 총 가격보다 작으면 리턴합니다.
            if (SingletonMonoBehaviour<AccountManager>.Instance.Cash < totalPrice)
            {
                // Cash is checked last, against the summed price of the whole list; with prices
                // 300 and 500, a balance of 799 fails and 800 passes.
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultBuyItem(UIShopManager.ErrorType.NotEnoughCash, null);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// The already-worn check runs first, so a worn product reports AlreadyWeared even when it
        /// is missing from productInfoDic. A product passes only if it exists and is a cash
        /// product.
        /// </summary>
        public bool Wear(string productId, Dictionary<string, Product> productInfoDic, BetterList<string> wearingProductList)
        {
            // 이미 착용 중일 경우 리턴합니다.
            if (wearingProductList.Contains(productId))
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultWear(UIShopManager.ErrorType.AlreadyWeared, null);
                }
                return false;
            }

            if (productInfoDic.ContainsKey(productId) == false)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultWear(UIShopManager.ErrorType.NotExist, null);
                }
                return false;
            }

            Product productInfo = productInfoDic[productId];
            if (productInfo.PaymentType != PayType.Cash)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultWear(UIShopManager.ErrorType.WrongPart, null);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires an avatar part and IsEnable, which EquipItemData sets from whether the player's
        /// class may equip the item's category.
        /// </summary>
        public bool WearAvatarItem(EquipItemData equipItem)
        {
            if (!IsAvatarItem(equipItem.Part))
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultWear(UIShopManager.ErrorType.WrongPart, null);
                }
                return false;
            }

            if (equipItem.IsEnable == false)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultWear(UIShopManager.ErrorType.DisalbleToEquip, null);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Taking off is allowed only for an avatar part that has an entry in equippedItemInfo; a
        /// non-avatar part reports WrongPart before the dictionary is checked.
        /// </summary>
        public bool TakeOff(StaticData.ItemData.Equip.PartType part, Dictionary<StaticData.ItemData.Equip.PartType, EquipItemData> equippedItemInfo)
        {
            if (IsAvatarItem(part) == false)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultTakeOff(UIShopManager.ErrorType.WrongPart, null);
                }
                return false;
            }

            if (equippedItemInfo.ContainsKey(part) == false)
            {
                if (UnityEngine.Application.loadedLevelName == StaticdataConstants.SCENE_SHOP)
                {
                    SingletonMonoBehaviour<UIShopManager>.Instance.UI_ResultTakeOff(UIShopManager.ErrorType.NotExist, null);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// The three AVATAR_ parts listed below are the only parts counted as avatar parts; every
        /// other PartType returns false.
        /// </summary>
        private bool IsAvatarItem(StaticData.ItemData.Equip.PartType part)
        {
            switch (part)
            {
                case StaticData.ItemData.Equip.PartType.AVATAR_WEAPON:
                case StaticData.ItemData.Equip.PartType.AVATAR_BODY:
                case StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY:
                    return true;
                default:
                    return false;
            }
        }
    }
}
