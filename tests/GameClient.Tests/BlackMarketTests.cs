/*
 * Exercises the black market window against the offline server: Stock writes a fixed list of six
 * items for character "1", OpenBlackMarket logs in and opens the window from the lobby, and each
 * action's confirmation box is answered through Answer. Purchases, slot unlocking and the paid
 * refresh are all checked on the server model and on the client's gold and cash together. Stock
 * must run before OpenBlackMarket so the window reads the prepared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Mock;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 블랙마켓 버튼이 여는 창 (PopupBlackMarket): 오프라인 서버의 오늘 물건을 칸마다 보이고, 골드나 캐시로 사고 (Shop/BlackMarketBuy),
    // 캐시를 치러 잠긴 칸을 연다 (Shop/BlackMarketOpenSlot). 확인은 창 위의 메시지 상자로 한다.
    public class BlackMarketTests : OfflineGameTest
    {
        /// <summary>
        /// Set by OpenBlackMarket; every later step reads the window through it.
        /// </summary>
        PopupBlackMarket market;

        /// <summary>
        /// These clicks send OnClick without running frames; Answer and the explicit Frames calls
        /// advance the engine.
        /// </summary>
        static void Click(Component button) => button.SendMessage("OnClick");

        static void Click(GameObject button) => button.SendMessage("OnClick");

        // 서버의 오늘 물건: 0 번은 골드 1000 의 HP 물약 다섯, 1 번은 캐시 10 의 MP 물약 다섯, 나머지는 골드 100 의 HP 물약 하나
        void Stock()
        {
            // The refresh time is set one day ahead.
            var state = new MockShopNetworkHandler.BlackMarketState { refreshAt = DateTime.UtcNow.AddDays(1) };
            // Six items with order 0 to 5: index 0 costs 1000 gold for 5 HP potions, index 1 costs
            // 10 cash (payment type 1) for 5 MP potions, and indexes 2 to 5 cost 100 gold for one
            // HP potion each.
            for (int i = 0; i < 6; i++)
                state.items.Add(new BlackMarketModel { blackMarketId = 100 + i, order = i, itemId = i == 1 ? "MPPotion" : "HPPotion", amount = i < 2 ? 5 : 1,
                    paymentType = i == 1 ? 1 : 0, paymentCnt = i == 0 ? 1000 : (i == 1 ? 10 : 100) });
            // Stored under character "1", the character OpenBlackMarket logs in.
            Server.modeRecords.blackMarkets["1"] = state;
        }

        void OpenBlackMarket()
        {
            // Login comes before the lobby loads, so the lobby is built for that character.
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            // The button is routed through the lobby manager's handler rather than a click
            // message.
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_BlackMarket"));
            Frames();
            market = GameObject.Find("PopupBlackMarket").GetComponent<PopupBlackMarket>();
        }

        // 창 위의 메시지 상자: 글을 읽고 예 (yes) 나 아니오를 누른다.
        string Answer(bool yes)
        {
            // Takes the last Popup under the window as the newest box.
            Popup popup = market.GetComponentsInChildren<Popup>().Last();
            // The text is read before the click, since answering may close or reuse the box.
            string text = popup.labelMessage.text;
            Click(yes ? popup.buttonYes : popup.buttonNo);
            Frames();
            return text;
        }

        /// <summary>
        /// Sums counts over every inventory stack of the item, so split stacks are counted
        /// together.
        /// </summary>
        int ServerHeld(string itemId) => ServerCharacter().inventory.Where(item => item.itemId == itemId).Sum(item => item.count);

        [Fact]
        public void ItemsAreBoughtForGoldOrCashAndALockedSlotOpensForCash()
        {
            Stock();
            OpenBlackMarket();
            Click(market.transform.Find("Button_Help"));   // 도움말: 열고, 누르면 닫힌다
            Assert.True(market.PopupHelp.activeSelf);
            Click(market.PopupHelp);
            Assert.False(market.PopupHelp.activeSelf);
            List<BlackMarketListContents> rows = market.bmList;
            // Gold prices are shown with a thousands separator and the gold icon; cash prices
            // plainly with the cash icon.
            Assert.Equal(("1,000", "icon_GOLD"), (rows[0].labelPrice.text, rows[0].iconPrice.spriteName));
            Assert.Equal(("10", "icon_CASH"), (rows[1].labelPrice.text, rows[1].iconPrice.spriteName));
            // The first three slots start unlocked and the last three locked.
            Assert.Equal(new[] { false, false, false, true, true, true }, rows.Select(row => row.buttonLock.activeSelf));
            // Starting potion counts are read so the checks after buying compare against them.
            int hp = ServerHeld("HPPotion"), mp = ServerHeld("MPPotion");

            Click(rows[0].buttonBuying);
            Answer(true);
            Click(rows[1].buttonBuying);
            Answer(true);
            // Paying 1000 gold leaves 109000 on both the server and the client, which implies
            // 110000 beforehand.
            Assert.Equal((109000, 109000), (ServerCharacter().gold, (int)PlayerManager.Instance.gold));
            // Cash goes from 1000 to 990 after the 10-cash item.
            Assert.Equal((990, 990), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((hp + 5, mp + 5), (ServerHeld("HPPotion"), ServerHeld("MPPotion")));
            Assert.Equal(Locale.Locale.Localize("UI.BlackMarket.BuyingComplete"), rows[0].labelBuyingComplete.text);
            Assert.False(rows[0].buttonBuying.activeSelf);

            // 넷째 칸: 50 캐시
            Assert.Equal("50", rows[3].labelLockCashValue.text);
            Click(rows[3].buttonLock);
            // The slot prompt is compared as the exact English text with its colour tags.
            Assert.Equal("[322314]Open a new slot for 50 Karat?[-]", Answer(true));
            Assert.Equal((940, 940), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            // Only the fourth slot has changed to unlocked.
            Assert.Equal(new[] { false, false, false, false, true, true }, rows.Select(row => row.buttonLock.activeSelf));

            // 캐시 20 으로 새로 고치면 물건이 바뀌고 연 칸은 열린 채로다.
            Click(GameObject.Find("Button_UpdateList"));
            Answer(true);
            // Refreshing costs 20 cash: 940 minus 20 is 920.
            Assert.Equal((920, 920), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.True(rows[0].buttonBuying.activeSelf);   // 산 칸에 새 물건
            Assert.Equal(new[] { false, false, false, false, true, true }, rows.Select(row => row.buttonLock.activeSelf));
            Click(market.transform.Find("Button_Close"));   // 창을 닫는다
            Frames();
            // Find returns null once the window object is destroyed, which needs the frame run
            // before it.
            Assert.Null(GameObject.Find("PopupBlackMarket"));
        }

        // 창이 보내기 전에 거절하는 것: 값보다 적은 골드, 칸 여는 값보다 적은 캐시.
        [Fact]
        public void APriceOrASlotBeyondTheGoldOrCashHeldIsRefused()
        {
            // 999 gold is one short of the 1000-gold item in slot 0.
            ServerCharacter().gold = 999;
            // 49 cash is one short of the 50-cash price to open the fourth slot.
            Server.accountModel.cash = 49;
            Stock();
            OpenBlackMarket();
            int hp = ServerHeld("HPPotion");

            Click(market.bmList[0].buttonBuying);
            Assert.Equal("[322314]" + Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold") + "[-]", Answer(false));
            Click(market.bmList[3].buttonLock);
            Assert.Equal("[322314]" + Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash") + "[-]", Answer(false));

            // Gold, cash and potions are all unchanged on the server, so neither refusal sent a
            // request.
            Assert.Equal((999, 49, hp), (ServerCharacter().gold, Server.accountModel.cash, ServerHeld("HPPotion")));
            Assert.True(market.bmList[0].buttonBuying.activeSelf);
            Assert.True(market.bmList[3].buttonLock.activeSelf);
        }
    }
}
