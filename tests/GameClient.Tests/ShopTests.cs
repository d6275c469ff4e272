using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Mock;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 상점 버튼으로 연 상점 (Shop, UIShopManager): 탭을 고르면 오프라인 서버가 그 탭의 상품 목록을 주고,
    // 줄의 사기 버튼과 사기 확인 창으로 골드 (Shop/BuyByGold) 나 캐시 (Shop/BuyByCash) 로 산다.
    public abstract class ShopScreenTest : OfflineGameTest
    {
        protected static UIShopManager Screen => UIShopManager.Instance;

        // 로비의 상점 버튼 (UILobbyManager.OnClickButtonEvent) 으로 상점에 간다.
        protected void OpenShop(string characterId = "1", bool throughPlatform = false)
        {
            EnterLobby(characterId, throughPlatform);
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Shop"));
            RunUntil(() => UIShopManager.IsInit, 10, "the shop");
            Frames();
        }

        protected static void Click(Component button) => button.SendMessage("OnClick");

        protected static void Click(GameObject button) => button.SendMessage("OnClick");

        // 탭 고르기 화면의 탭 ("Tab_" + TabMenuType)
        protected static void ChooseTab(UIShopManager.TabMenuType tab)
        {
            Click(GameObject.Find("Tab_" + tab));
            Frames();
        }

        // 목록의 줄 (화면에 보이는 상품)
        protected static List<ShopListContents> Rows(ShopListController list) => list.GetComponentsInChildren<ShopListContents>().ToList();

        // 줄의 사기 버튼을 누르고 사기 확인 창의 사기 버튼을 누른다.
        protected static void Buy(ShopListContents row)
        {
            Click(row.transform.Find("Button_BuyPotion"));
            Assert.True(Screen.PopupItemBuying.gameObject.activeSelf);
            Click(Screen.PopupItemBuying.transform.Find("Button_Buying"));
            Frames();
        }

        // 화면의 "Root Panel" 에 뜬 메시지 상자의 글을 읽고 닫는다 (확인, 두 버튼이면 아니오).
        protected static string TakePopup()
        {
            Popup popup = Screen.GetComponentsInChildren<Popup>().Last();
            string text = popup.labelMessage.text;
            Click(popup.oneButton.activeSelf ? popup.oneButton.transform.Find("Button_Confirm") : popup.buttonNo.transform);
            Frames(1);
            return text;
        }

        protected static string Shown(string key, params object[] values) => "[322314]" + string.Format(Locale.Locale.Localize(key), values) + "[-]";

        protected static int Held(string itemId) => InventoryManager.Instance.GetAll(ItemData.InventoryTabType.EQUIPMENT_TAB).Where(slot => slot.itemData.Id == itemId).Sum(slot => slot.StackCount);

        protected int ServerHeld(string itemId, string characterId = "1") => ServerCharacter(characterId).inventory.Where(item => item.itemId == itemId).Sum(item => item.count);

    }

    public class ShopTests : ShopScreenTest
    {
        [Fact]
        public void TheCommonTabListsItsProductsAndBuysOneWithGoldAndOneWithCash()
        {
            OpenShop();
            ChooseTab(UIShopManager.TabMenuType.Common);

            // 소모품 (서버의 캐시 상품 여섯과 정적 데이터의 골드 상품 둘) 다음에 티켓 열넷 (서버의 열셋과 정적 데이터의 골드 스태미나)
            List<ShopListContents> rows = Rows(Screen.ShopListController);
            Assert.Equal(22, rows.Count);
            Assert.Equal("[000000]Hp 물약 10개들이 묶음[-]", rows[0].labelName.text);
            ShopListContents goldPotions = rows.Single(row => row.info.ProductId == "1001");
            Assert.Equal(("1000", "icon_GOLD"), (goldPotions.labelButton.text, goldPotions.iconButton.spriteName));
            ShopListContents cashPotions = rows.Single(row => row.info.ProductId == "0");
            Assert.Equal(("1000", "icon_CASH"), (cashPotions.labelButton.text, cashPotions.iconButton.spriteName));   // 할인하지 않는 상품은 치를 값
            int potions = Held("HPPotion");

            Buy(goldPotions);
            Assert.Equal((109000, 109000), (ServerCharacter().gold, (int)PlayerManager.Instance.currentCharacterInfo.gold));
            Assert.Equal(potions + 10, Held("HPPotion"));
            Assert.True(Screen.resultSuccess.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Shop.BuyResultSuccess"), "[ " + Locale.Locale.Localize("Item.HPPotion.Name") + " ] "), Screen.labelSuccess.text);

            Buy(cashPotions);
            Assert.False(Screen.PopupItemBuying.iconSalePrice.activeSelf);
            Assert.Equal((0, 0), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal(potions + 20, Held("HPPotion"));
            Assert.Equal(potions + 20, ServerHeld("HPPotion"));
        }

        // 사기 전에 ShopValidator 가 거절하는 것: 골드나 캐시가 값보다 적으면 모자란다는 창을 띄우고 보내지 않는다.
        [Fact]
        public void APriceBeyondTheGoldOrCashHeldIsRefusedBeforeItIsSent()
        {
            ServerCharacter().gold = 999;
            Server.accountModel.cash = 999;
            OpenShop();
            ChooseTab(UIShopManager.TabMenuType.Common);
            List<ShopListContents> rows = Rows(Screen.ShopListController);
            int potions = Held("HPPotion");

            Buy(rows.Single(row => row.info.ProductId == "1001"));
            Assert.Equal(UIShopManager.PopupType.NotEnoughGold, Screen.popupType);
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestGold"), TakePopup());

            Buy(rows.Single(row => row.info.ProductId == "0"));
            Assert.Equal(UIShopManager.PopupType.NotEnoughCash, Screen.popupType);
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestCash"), TakePopup());

            Assert.Equal((999, 999), (ServerCharacter().gold, Server.accountModel.cash));
            Assert.Equal(potions, Held("HPPotion"));
            Assert.Equal(potions, ServerHeld("HPPotion"));
        }
    }
}
