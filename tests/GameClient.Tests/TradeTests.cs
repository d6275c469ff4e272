using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 교환 버튼 (Button_Trade) 이 여는 교환 창 (PopupTradeWindow): 서버의 교환 목록 (Shop/ExchangeItemList) 을 보이고,
    // 줄의 교환 버튼과 확인 창의 확인으로 K 코인을 아이템과 바꾼다 (Shop/ExchangeItemGet). K 코인은 전설 이상의 장비를 팔아 받는다 (KCoinPriceTable).
    public class TradeTests : ItemScreenTest
    {
        PopupTradeWindow OpenTrade()
        {
            OpenFromLobby("Button_Trade", PopupTradeWindow.IsInit);
            return PopupTradeWindow.GetTradePopup();
        }

        // 희귀 목걸이 하나는 K 코인 40 개
        static TradeContent Necklace(PopupTradeWindow trade) => trade.tradeItemListController.GetComponentsInChildren<TradeContent>().Single(row => row.productInfo.itemId == "Work_NECK_Rare");

        [Fact]
        public void KCoinsOfASoldSuperiorItemTradeForAnItem()
        {
            LogInAndSelect();
            UIInventoryManager screen = OpenInventory();
            PopupItemInfoButton_Sell sell = Button<PopupItemInfoButton_Sell>(Tap(screen, 1103).rightItem);   // Work_EAR_Superior
            Assert.Equal(("60", "icon_KCOIN"), (sell.labelPrice.text, sell.iconTinyKCoin.spriteName));
            long gold = ServerCharacter().gold;
            Click(sell);
            Click(screen.popupRequestSell.transform.Find("Button_Sell"));
            Yes();
            Assert.Null(Served(1103));
            Assert.Equal((60, gold), (Held("KCOIN"), ServerCharacter().gold));

            PopupTradeWindow trade = OpenTrade();
            Assert.Equal("60", trade.kCoinCount.text);
            Click(trade.transform.Find("Button_KCoinInfo"));   // K 코인 도움말: 열고, 누르면 닫힌다
            Assert.True(trade.helpKCoin.activeSelf);
            Click(trade.helpKCoin.transform);
            Assert.False(trade.helpKCoin.activeSelf);
            TradeContent necklace = Necklace(trade);
            Assert.Equal(("KCOIN", 40), (necklace.productInfo.materialList.Single().itemId, necklace.productInfo.materialList.Single().amount));
            Assert.Equal("[FCFEFA]60/40[-]", necklace.counts[0].text);

            Click(necklace.transform.Find("Button_Trade"));
            Assert.True(trade.popupConfirm.gameObject.activeSelf);
            Assert.Equal("[" + Locale.Locale.Localize("Item.Work_NECK_Rare.Name") + "]", trade.popupConfirm.resultName.text);
            Click(trade.popupConfirm.transform.Find("Button_Confirm"));

            Assert.False(trade.popupConfirm.gameObject.activeSelf);
            Assert.Equal(20, Held("KCOIN"));
            Assert.Equal(1, Held("Work_NECK_Rare"));
            Assert.Equal(20, InventoryManager.Instance.GetCharacterTicketCount("KCOIN"));
            Assert.Contains(InventoryManager.Instance.GetAll(ItemData.InventoryTabType.EQUIPMENT_TAB), slot => slot.itemData.Id == "Work_NECK_Rare");
            Assert.Equal("20", trade.kCoinCount.text);
            Assert.Equal("[FF3318]20/40[-]", Necklace(trade).counts[0].text);
            Click(trade.transform.Find("Button_Close"));   // 창을 닫는다
            Assert.False(trade.gameObject.activeSelf);
        }

        // K 코인이 모자란 줄 (출하된 계정에는 K 코인이 없다) 의 교환 버튼은 할 수 없다는 창만 띄우고 확인 창도 교환도 없다.
        // 길드가 없으면 보급 탭 (Tab_1) 에는 보급품뿐이다: 길드 상점 포인트는 길드원에게만 있다.
        [Fact]
        public void AnOfferWithoutEnoughKCoinsIsRefusedBeforeTheConfirmation()
        {
            LogInAndSelect();
            PopupTradeWindow trade = OpenTrade();
            TradeContent necklace = Necklace(trade);
            Assert.Equal("[FF3318]0/40[-]", necklace.counts[0].text);

            Click(necklace.transform.Find("Button_Trade"));
            Assert.False(trade.popupConfirm.gameObject.activeSelf);
            Popup popup = Object.FindObjectsOfType<Popup>().Single();
            Assert.Equal("[322314]" + Locale.Locale.Localize("UI.Trade.UnableToBuy") + "[-]", popup.labelMessage.text);
            Assert.Equal(0, Held("Work_NECK_Rare"));

            Answered();
            Click(trade.tabs[1]);
            Assert.Equal(new[] { Constants.ITEM_GUILD_SUPPLIES }, trade.tradeItemListController.GetComponentsInChildren<TradeContent>().Select(row => row.productInfo.itemId));
        }
    }
}
