using System.Linq;
using KritikaMobile.Network.Mock;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 교환 버튼 (Button_Trade) 이 여는 교환 창 (PopupTradeWindow): 서버의 교환 목록 (Shop/ExchangeItemList) 을 보이고,
    // 줄의 교환 버튼과 확인 창의 확인으로 K 코인을 아이템과 바꾼다 (Shop/ExchangeItemGet).
    public class TradeTests : OfflineGameTest
    {
        PopupTradeWindow OpenTrade(int kcoins)
        {
            ServerCharacter().inventory.Add(MockItemNetworkHandler.NewItem("KCOIN", kcoins));
            LogInAndSelect();
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Trade"));
            Frames();
            return PopupTradeWindow.GetTradePopup();
        }

        // 희귀 목걸이 하나는 K 코인 40 개
        static TradeContent Necklace(PopupTradeWindow trade) => trade.tradeItemListController.GetComponentsInChildren<TradeContent>().Single(row => row.productInfo.itemId == "Work_NECK_Rare");

        static void Click(Component button) => button.SendMessage("OnClick");

        int ServerKCoins() => ServerCharacter().inventory.Where(item => item.itemId == "KCOIN").Sum(item => item.count);

        [Fact]
        public void TheTradeWindowListsTheOffersAndTradesKCoinsForAnItem()
        {
            PopupTradeWindow trade = OpenTrade(60);
            Assert.True(trade.gameObject.activeSelf);
            Assert.Equal("60", trade.kCoinCount.text);
            TradeContent necklace = Necklace(trade);
            Assert.Equal(("KCOIN", 40), (necklace.productInfo.materialList.Single().itemId, necklace.productInfo.materialList.Single().amount));
            Assert.Equal("[FCFEFA]60/40[-]", necklace.counts[0].text);

            Click(necklace.transform.Find("Button_Trade"));
            Assert.True(trade.popupConfirm.gameObject.activeSelf);
            Assert.Equal("[" + Locale.Locale.Localize("Item.Work_NECK_Rare.Name") + "]", trade.popupConfirm.resultName.text);
            Click(trade.popupConfirm.transform.Find("Button_Confirm"));
            Frames();

            Assert.False(trade.popupConfirm.gameObject.activeSelf);
            Assert.Equal(20, ServerKCoins());
            Assert.Equal(1, ServerCharacter().inventory.Count(item => item.itemId == "Work_NECK_Rare"));
            Assert.Equal(20, InventoryManager.Instance.GetCharacterTicketCount("KCOIN"));
            Assert.Contains(InventoryManager.Instance.GetAll(ItemData.InventoryTabType.EQUIPMENT_TAB), slot => slot.itemData.Id == "Work_NECK_Rare");
            Assert.Equal("20", trade.kCoinCount.text);
            Assert.Equal("[FF3318]20/40[-]", Necklace(trade).counts[0].text);
        }

        // K 코인이 모자란 줄의 교환 버튼은 할 수 없다는 창만 띄우고 확인 창도 교환도 없다.
        [Fact]
        public void AnOfferWithoutEnoughKCoinsIsRefusedBeforeTheConfirmation()
        {
            PopupTradeWindow trade = OpenTrade(10);
            TradeContent necklace = Necklace(trade);
            Assert.Equal("[FF3318]10/40[-]", necklace.counts[0].text);

            Click(necklace.transform.Find("Button_Trade"));
            Frames(1);
            Assert.False(trade.popupConfirm.gameObject.activeSelf);
            Popup popup = Object.FindObjectsOfType<Popup>().Single();
            Assert.Equal("[322314]" + Locale.Locale.Localize("UI.Trade.UnableToBuy") + "[-]", popup.labelMessage.text);
            Assert.Equal(10, ServerKCoins());
            Assert.Equal(0, ServerCharacter().inventory.Count(item => item.itemId == "Work_NECK_Rare"));
        }
    }
}
