using System.Linq;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 골드가 모자란다는 상자의 예가 여는 골드 상점 창 (UI/Panel_GoldShop, PopupGoldShop): 상점의 골드 목록 (Shop/ProductList) 의
    // 골드 묶음을 칸마다 보이고, 칸을 누르고 사기 확인 창의 사기 버튼을 누르면 캐럿으로 산다 (Shop/BuyByCash).
    public class GoldShopTests : ItemScreenTest
    {
        // 골드가 10 뿐인 캐릭터로 강화 화면에서 장비와 재료를 골라 골드로 강화하면 골드가 모자란다고 묻는다: 예를 누른다.
        PopupGoldShop AnswerYesToTheEnhanceGoldRefusal()
        {
            ServerCharacter("1").gold = 10;
            LogInAndSelect("1");
            OpenFromLobby("Button_Enhance", () => UIEnhanceManager.IsInit);
            Press(UIEnhanceManager.Instance.itemList, 1013);
            Press(UIEnhanceManager.Instance.PopupEnhanceSelectedItem.materialList, 1003);
            Press("Button_Gold2");
            Assert.Equal("UI.SelectStage.NotEnoughRequestGold", Shown().message);
            Yes();
            PopupGoldShop shop = Object.FindObjectOfType<PopupGoldShop>();
            Assert.True(shop.gameObject.activeInHierarchy);
            return shop;
        }

        [Fact]
        public void YesOnTheGoldRefusalListsTheGoldPacksAndOneBoughtWithKaratGivesItsGold()
        {
            PopupGoldShop shop = AnswerYesToTheEnhanceGoldRefusal();
            // 골드 목록의 골드 묶음 여섯: 할인 중인 것은 할인 전후 값을 보인다
            Assert.Equal(new[] { "골드 10000", "골드 30000", "골드 50000", "골드 100000", "골드 300000", "골드 500000" }, shop.buttonList.Select(b => b.labelName.text));
            Assert.Equal(("5", false), (shop.buttonList[0].labelPrice.text, shop.buttonList[0].objectSaleInfo.activeSelf));
            ButtonGoldShop pack = shop.buttonList[1];
            Assert.Equal((false, "15", "13"), (pack.labelPrice.gameObject.activeSelf, pack.labelPriceBeforeSale.text, pack.labelPriceAfterSale.text));

            pack.SendMessage("OnClick");
            Assert.True(shop.popupItemBuying.gameObject.activeSelf);
            shop.popupItemBuying.transform.Find("Button_Buying").SendMessage("OnClick");
            Frames();

            Assert.Equal((987, 987), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((30010, 30010), (ServerCharacter("1").gold, PlayerManager.Instance.gold));
            Assert.Contains(Object.FindObjectOfType<UISystemMessage>().GetComponentsInChildren<UILabel>(),
                label => label.text == string.Format(Locale.Locale.Localize("UI.Shop.BuyResultSuccess"), Locale.Locale.Localize("UI.Common.Gold")));
        }

        // 캐럿이 값보다 적으면 사기 전에 모자란다고 묻고, 예는 골드 상점을 닫고 캐시 목록을 연다. 아무것도 사지 않는다.
        [Fact]
        public void APackBeyondTheKaratHeldIsRefusedAndYesOpensTheKaratList()
        {
            Server.accountModel.cash = 4;
            PopupGoldShop shop = AnswerYesToTheEnhanceGoldRefusal();

            shop.buttonList[0].SendMessage("OnClick");   // 골드 10000, 5 캐럿
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), Shown().message);
            Assert.False(shop.popupItemBuying.gameObject.activeSelf);
            Yes();

            Assert.False(shop.gameObject.activeSelf);
            Assert.Equal(UIShopManager.ShopListType.Cash, GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>().shopType);
            Assert.Equal((4, 4), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((10, 10), (ServerCharacter("1").gold, PlayerManager.Instance.gold));
            Assert.DoesNotContain(log, line => line.Contains("Request Shop/BuyByCash"));
        }
    }
}
