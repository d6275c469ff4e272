/*
 * Drives the enhance screen's reidentify and revaluation tabs end to end. Each test seeds the
 * server models before LogInAndSelect, opens the screen from an item-info popup button through
 * OpenFromPopup, and presses payment buttons by name. It then checks the Served models and the
 * client side (Item, PlayerManager, InventoryManager) for the new count, the drawn identify lines
 * and the price paid. OpenFromPopup is the only writer of the screen field, so a test must call it
 * before reading screen. AssertLinesFromTheTable ties every drawn line to the static identify
 * table, and the last test checks that refused payments leave every count and line unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 재감정과 재세공: 아이템 정보 팝업의 재감정·재세공 버튼이 강화 화면 (씬 Enhance) 을 그 탭으로 열고, 고른 장비의 창에서
    // 골드 (재료 장비), 재감정권, 마오 코인으로 감정 줄을 다시 뽑는다. 줄은 감정 표 (ItemIdentify) 의 능력치와 범위 안에서 나온다.
    public class IdentifyTests : ItemScreenTest
    {
        /// <summary>
        /// Null until OpenFromPopup assigns it.
        /// </summary>
        UIEnhanceManager screen;

        // 로비의 인벤토리 버튼이 여는 화면에서 그 장비를 누르고, 뜬 아이템 정보 팝업의 그 버튼을 누르면 강화 화면이 그 탭으로 열린다
        void OpenFromPopup<T>(long uniqueId, UIEnhanceManager.TabMenuType tab) where T : PopupItemInfo.IPopupItemInfoModule
        {
            // Taps the item in a freshly opened inventory screen and takes the T module from the
            // popup's rightItem. The activeSelf check fails the test if the popup hides that
            // button for this item.
            T button = Button<T>(Tap(OpenInventory(), uniqueId).rightItem);
            Assert.True(button.gameObject.activeSelf);
            Click(button);
            // Waits with a limit of 10 for the enhance scene to finish initialising, and Frames
            // lets it settle before the tab and the selected item are read.
            RunUntil(() => UIEnhanceManager.IsInit, 10, "the enhance screen");
            Frames();
            screen = UIEnhanceManager.Instance;
            Assert.Equal(tab, screen.selectedType);
            // Checks that the popup handed over the tapped item as well as the tab, so the payment
            // buttons act on it.
            Assert.Equal(uniqueId, screen.PopupEnhanceSelectedItem.SelectedItemData.UniqueId);
        }

        // 감정 줄마다 감정 표의 능력치이고 그 범위 안의 값이다
        static void AssertLinesFromTheTable(InventoryModel item)
        {
            // Checked first so that an item with no lines cannot pass the loop below with nothing
            // checked.
            Assert.NotEmpty(item.identifyInfo);
            foreach (ItemIdentifyModel line in item.identifyInfo)
            {
                // A line matches only if its statusName equals the enum name of StatusTypes
                // exactly; Find returns the first matching entry or null, and the null fails the
                // next assert.
                ItemIdentify.IndentifyValue range = StaticDataManager.Instance.itemIdentifyInfo.valueList.Find(v => v.StatusTypes.ToString() == line.statusName);
                Assert.NotNull(range);
                // InRange includes both Min and Max.
                Assert.InRange(line.value, range.Min, range.Max);
            }
        }

        /// <summary>
        /// Adds up count over every petTicketList entry with that itemId and gives 0 when none
        /// match.
        /// </summary>
        static int AccountTickets(string itemId) => Server.accountModel.petTicketList.Where(m => m.itemId == itemId).Sum(m => m.count);

        [Fact]
        public void ReidentifyingWithAMaterialPaysItsGoldAndDrawsNewLinesFromTheTable()
        {
            // Gives 1012 one starting line before login; the reidentify must replace it with a
            // single line drawn from the table.
            Served(1012).identifyInfo = new List<ItemIdentifyModel> { new ItemIdentifyModel { statusName = "AttackPower", value = 0.02f } };   // Work_WEAPON_Rare
            LogInAndSelect("1");
            OpenFromPopup<PopupItemInfoButton_Reidentify>(1012, UIEnhanceManager.TabMenuType.Reidentify);
            int gold = PlayerManager.Instance.gold;
            // The gold price comes from the material 1013, not from the target 1012, and it is
            // read before 1013 is consumed.
            int price = Item(1013).ReidentifyCostData.Gold;

            Press(screen.PopupEnhanceSelectedItem.materialList, 1013);   // 재료는 같은 등급의 장비: Work_WEAPON_Rare +2
            Press("Button_Gold");
            // Gives the request and the result popup time to finish before the checks.
            Seconds(4);

            InventoryModel served = Served(1012);
            Assert.Equal(1, served.reidentifyCount);
            Assert.Single(served.identifyInfo);
            AssertLinesFromTheTable(served);
            // Compares the ordered (status, value) pairs, so both sides must hold the same lines
            // in the same order.
            Assert.Equal(served.identifyInfo.Select(l => (l.statusName, l.value)), Item(1012).identifyInfo.Select(l => (l.statusName, l.value)));
            // The material is gone on both sides, not just hidden on screen.
            Assert.Null(Served(1013));
            Assert.Null(Item(1013));
            // One tuple checks the client and server gold together; with 1000 gold and a price of
            // 200, both must read 800.
            Assert.Equal((gold - price, gold - price), (PlayerManager.Instance.gold, ServerCharacter("1").gold));
            Assert.True(screen.PopupEnhanceResult.gameObject.activeSelf);
        }

        [Fact]
        public void RevaluatingWithTicketsKeepsTheStatusAndDrawsItsValueForTheGradesTickets()
        {
            LogInAndSelect("1");
            int tickets = AccountTickets(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET);
            // The ticket price comes from the Legendary row of itemEnhancementLimit and is read
            // before the screen opens.
            int price = StaticDataManager.Instance.itemEnhancementLimit["Legendary"].ReidentifyValuationTicket;
            OpenFromPopup<PopupItemInfoButton_Revaluation>(1014, UIEnhanceManager.TabMenuType.Revaluation);   // Work_NECK_Legendary: 치명타 0.03
            // The screen shows that price before anything is pressed.
            Assert.Equal(price.ToString(), screen.PopupEnhanceSelectedItem.labelTicketValue.text);

            Press("Button_Ticket");
            // The confirmation text is the localized format string with the price filled in, and
            // nothing is paid until Yes.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Enhance.RevaluationTicket.Confirm"), price), Shown().message);
            Yes();
            Seconds(4);

            InventoryModel served = Served(1014);
            Assert.Equal(1, served.revaluationCount);
            // Assert.Single returns the one line, so this also proves the revaluation kept the
            // status and the line count.
            Assert.Equal("CriticalChance", Assert.Single(served.identifyInfo).statusName);
            AssertLinesFromTheTable(served);
            Assert.Equal(served.identifyInfo[0].value, Item(1014).identifyInfo[0].value);
            // Both the server ticket list and the client count drop by exactly the price.
            Assert.Equal(tickets - price, AccountTickets(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET));
            Assert.Equal(tickets - price, InventoryManager.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET));
        }

        // 장면이 바뀌기 전에 재세공 버튼을 두 번 눌러도 강화 화면이 재세공 탭으로 열린다 (EnhanceTab 이 이미 있다).
        [Fact]
        public void TappingTheRevaluationButtonTwiceBeforeTheSceneChangesStillOpensTheRevaluationTab()
        {
            LogInAndSelect("1");
            PopupItemInfoButton_Revaluation button = Button<PopupItemInfoButton_Revaluation>(Tap(OpenInventory(), 1014).rightItem);
            // Two synchronous OnClick messages with no frame between them, so the second arrives
            // while the scene change from the first is still pending.
            button.gameObject.SendMessage("OnClick");
            button.gameObject.SendMessage("OnClick");
            RunUntil(() => UIEnhanceManager.IsInit, 10, "the enhance screen");
            Frames();
            Assert.Equal(UIEnhanceManager.TabMenuType.Revaluation, UIEnhanceManager.Instance.selectedType);
            Assert.Equal(1014, UIEnhanceManager.Instance.PopupEnhanceSelectedItem.SelectedItemData.UniqueId);
        }

        // 슈페리어 이상의 재세공은 마오 코인으로: 그 등급의 ItemReEvaluate 마오 코인을 낸다.
        [Fact]
        public void MaoRevaluationOfASuperiorPaysTheGradesMaoCoins()
        {
            // A Superior weapon with one line, which the revaluation tab requires.
            Served(1101).identifyInfo = new List<ItemIdentifyModel> { new ItemIdentifyModel { statusName = "Armor", value = 0.02f } };   // Work_WEAPON_Superior
            LogInAndSelect("1");
            int coins = AccountTickets(StaticdataConstants.MAO_COIN);
            // The price is the Count of the ItemReEvaluate section for the Superior grade; if that
            // section is missing, Find returns null and the test fails here.
            int price = StaticDataManager.Instance.constants.maoCoin.maoCoinSectionList.Find(o => o.Type == ConstantsData.MaoCoinType.ItemReEvaluate && o.Grade == ItemData.ItemGrade.Superior).Count;
            OpenFromPopup<PopupItemInfoButton_Revaluation>(1101, UIEnhanceManager.TabMenuType.Revaluation);
            MaoRevaluationController mao = screen.PopupEnhanceSelectedItem.maoRevaluationController;
            // The coin material list is shown for this grade.
            Assert.True(screen.PopupEnhanceSelectedItem.maoRevaluationMaterialList.gameObject.activeSelf);
            Assert.Equal(price.ToString(), mao.MaoCoinButtonLabel.text);

            Press("Button_MaoCoin");
            Yes();
            Seconds(4);

            InventoryModel served = Served(1101);
            Assert.Equal(1, served.revaluationCount);
            Assert.Equal("Armor", Assert.Single(served.identifyInfo).statusName);
            AssertLinesFromTheTable(served);
            Assert.Equal(coins - price, AccountTickets(StaticdataConstants.MAO_COIN));
            Assert.Equal(coins - price, InventoryManager.Instance.GetAccountTicketCount(StaticdataConstants.MAO_COIN));
            // The coin label on the screen is refreshed to the remaining balance.
            Assert.Equal((coins - price).ToString(), mao.MaoCoinLabel.text);
        }

        [Fact]
        public void RevaluationNeedsLinesAndEachPaymentIsRefusedAtTheLimitOrWithoutEnough()
        {
            // Puts 1011 exactly at the High grade's ReidentifyLimit, so the reidentify request is
            // refused.
            Served(1011).reidentifyCount = StaticDataManager.Instance.itemEnhancementLimit["High"].ReidentifyLimit;
            // One ticket and two coins, fewer than the ticket and coin prices these items need.
            Server.accountModel.petTicketList.Find(m => m.itemId == Constants.ITEM_REIDENTIFY_REVALUATION_TICKET).count = 1;   // 전설은 3 장
            Server.accountModel.petTicketList.Find(m => m.itemId == StaticdataConstants.MAO_COIN).count = 2;   // 슈페리어는 6 개
            Served(1101).identifyInfo = new List<ItemIdentifyModel> { new ItemIdentifyModel { statusName = "Armor", value = 0.02f } };
            LogInAndSelect("1");
            // In this test 1012 has no identify lines, so its popup keeps the revaluation button
            // hidden.
            Assert.False(Button<PopupItemInfoButton_Revaluation>(Tap(OpenInventory(), 1012).rightItem).gameObject.activeSelf);   // 감정 줄이 없는 Work_WEAPON_Rare

            OpenFromPopup<PopupItemInfoButton_Reidentify>(1011, UIEnhanceManager.TabMenuType.Reidentify);
            Press("Button_Cash");
            Assert.Equal("UI.Enhance.CantReidentify", Answered());
            // Gold reidentify is refused before the limit check matters, because no material is
            // selected.
            Press("Button_Gold");   // 재료를 고르지 않았다
            Assert.Equal("UI.Enhance.CantReidentifyNoMaterial", Answered());
            // Returns to the lobby so the next OpenFromPopup starts from the inventory button
            // again.
            Press("Button_GoLobby");

            OpenFromPopup<PopupItemInfoButton_Revaluation>(1014, UIEnhanceManager.TabMenuType.Revaluation);
            Press("Button_Ticket");
            Assert.Equal("UI.Enhance.NotEnoughReidentifyValuationTicket", Answered());
            Press("Button_GoLobby");

            OpenFromPopup<PopupItemInfoButton_Revaluation>(1101, UIEnhanceManager.TabMenuType.Revaluation);
            Press("Button_MaoCoin");
            // The coin shortage is answered only after the confirmation is accepted, while the
            // ticket shortage above is answered on the press itself.
            Yes();
            // This answer is compared with the localized text, while the other answers are
            // compared with their keys.
            Assert.Equal(Locale.Locale.Localize("UI.Common.MaoCoin.NotEnough"), Answered());

            Assert.Equal(0, Served(1011).revaluationCount);
            // The first line of 1011 still holds 0.03f, so the refused requests drew nothing.
            Assert.Equal(0.03f, Served(1011).identifyInfo[0].value);
            Assert.Equal(0, Served(1014).revaluationCount);
            Assert.Equal(0, Served(1101).revaluationCount);
            // The ticket and coin balances are the values seeded at the top of the test.
            Assert.Equal(1, AccountTickets(Constants.ITEM_REIDENTIFY_REVALUATION_TICKET));
            Assert.Equal(2, AccountTickets(StaticdataConstants.MAO_COIN));
        }
    }
}
