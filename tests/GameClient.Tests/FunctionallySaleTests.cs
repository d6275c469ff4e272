using System.Collections.Generic;
using System.Linq;
using Ralratia;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 모자란 스태미나·티켓·캐시를 사는 목록 창 (UI/PopupFunctionallyList): 스테이지 선택 화면이 스태미나가 모자라 시작을 거절하면
    // 메시지 상자의 예가 이 창을 연다. 창은 상점의 티켓 목록 (Shop/ProductList) 의 스태미나 상품을 보이고, 줄의 사기 버튼과 사기 확인 창으로
    // 캐시 (Shop/BuyByCash) 나 골드 (Shop/BuyByGold) 로 산다. 캐시 목록은 스토어의 캐럿 상품을 보이고 스토어 (RalratiaManager.Buy) 로 산다.
    public class FunctionallySaleTests : OfflineGameTest
    {
        public override void Dispose()
        {
            RalratiaSdk.Reset();
            base.Dispose();
        }

        static UISelectStageModeManager Screen => UISelectStageModeManager.Instance;

        static void Click(Component button) => button.SendMessage("OnClick");

        static PopupFunctionallyList Shown => GameObject.Find("PopupFunctionallyList")?.GetComponent<PopupFunctionallyList>();

        static List<FunctionallySaleListContents> Rows(PopupFunctionallyList list) => list.gridScrollView.GetComponentsInChildren<FunctionallySaleListContents>().ToList();

        static string Message(string key) => "[322314]" + Locale.Locale.Localize(key) + "[-]";

        // 스태미나가 없는 캐릭터로 (부트 씬과 시작 화면처럼 플랫폼에 로그인해 로비가 스토어의 상품 설명을 받는다) 로비의 모험 버튼에서
        // 스테이지 선택 화면에 가서 첫 스테이지를 시작하면 스태미나를 사겠느냐고 묻는다: 예를 누른다.
        PopupFunctionallyList AnswerYesToTheStaminaRefusal()
        {
            ServerCharacter("1").stamina = 0;
            EnterLobby("1", true);
            UILobbyManager.Instance.UI_EnterModeType(ModeListController.StageModeType.STAGEMODE);
            RunUntil(() => UISelectStageModeManager.IsInit, 10, "the stage select screen");
            Frames();
            Click(Screen.stageListRoot.GetComponentsInChildren<StageListIconContents>().First());
            Frames();
            Click(Screen.PopupSelectStage.transform.Find("Button_GameStart"));
            Assert.Equal(UISelectStageModeManager.PopupType.NotEnoughStamina, Screen.popupType);
            Click(Screen.GetComponentsInChildren<Popup>().Last().buttonYes);
            Frames();
            return Shown;
        }

        [Fact]
        public void YesOnTheStaminaRefusalListsTheStaminaProductsAndOneBoughtWithKaratGivesItsStamina()
        {
            PopupFunctionallyList list = AnswerYesToTheStaminaRefusal();
            Assert.Equal(UIShopManager.ShopListType.STAMINA, list.shopType);
            Assert.Equal("0/500", list.labelCount.text);
            Assert.Equal("icon_stamina", list.iconType.spriteName);
            // 상점의 티켓 목록에서 스태미나 상품만, 수가 적은 것부터: 서버의 캐시 상품 넷과 정적 데이터의 골드 상품 하나
            List<FunctionallySaleListContents> rows = Rows(list);
            Assert.Equal(new[] { "[000000]스태미너 5[-]", "[000000]" + Locale.Locale.Localize("Item.STAMINA.Name") + "[-]", "[000000]스태미너 20[-]", "[000000]스태미너 50[-]", "[000000]스태미너 100[-]" },
                rows.Select(row => row.labelName.text));
            Assert.Equal(new[] { "icon_CASH", "icon_GOLD", "icon_CASH", "icon_CASH", "icon_CASH" }, rows.Select(row => row.iconPrice.spriteName));
            Assert.Equal(new[] { ("5", ""), ("10000", ""), ("15", "4"), ("50", ""), ("100", "20") }, rows.Select(row => (row.labelPrice.text, row.labelSalePrice.text)));

            // 20 스태미나를 할인 값 4 캐럿에: 사기 확인 창의 사기 버튼
            Click(rows[2].buttonBuying);
            Assert.True(list.PopupItemBuying.gameObject.activeSelf);
            Click(list.PopupItemBuying.transform.Find("Button_Buying"));
            Frames();

            Assert.Equal((20, 20), (ServerCharacter("1").stamina, PlayerManager.Instance.currentCharacterInfo.stamina));
            Assert.Equal((996, 996), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal("20/500", list.labelCount.text);
            Assert.StartsWith("20/", Screen.staminaController.labelStamina.text);
            Assert.True(list.resultSuccess.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Shop.BuyResultSuccess"), Locale.Locale.Localize("UI.Common.STAMINA")), list.labelSuccess.text);
        }

        // 창이 사기 전에 거절하는 것: 값보다 적은 골드나 캐럿 (모자란다는 상자: 캐럿의 예는 캐시 목록을 연다). 캐시 목록의 스토어 캐럿은
        // 스토어가 결제하지 않았다고 답하면 아무것도 주지 않는다.
        [Fact]
        public void TheListRefusesShortGoldOrKaratAndAStoreKaratLeftUnpaidGivesNothing()
        {
            ServerCharacter("1").gold = 9999;
            Server.accountModel.cash = 3;
            PopupFunctionallyList list = AnswerYesToTheStaminaRefusal();
            List<FunctionallySaleListContents> rows = Rows(list);

            Click(rows[1].buttonBuying);   // 골드 10000
            Popup refused = list.GetComponentInChildren<Popup>();
            Assert.Equal(Message("UI.SelectStage.NotEnoughRequestGold"), refused.labelMessage.text);
            Assert.Equal(UISelectStageModeManager.PopupType.Error, Screen.popupType);
            Click(refused.buttonNo);
            Frames(1);
            Assert.False(list.PopupItemBuying.gameObject.activeSelf);

            Click(rows[2].buttonBuying);   // 캐럿 4
            refused = list.GetComponentInChildren<Popup>();
            Assert.Equal(Message("UI.SelectStage.NotEnoughRequestCash"), refused.labelMessage.text);
            Click(refused.buttonYes);
            Frames();

            // 캐시 목록: VIP 정보와 이 기기의 스토어가 가진 인앱 표의 캐럿 상품 (값은 스토어의 것, 이름은 주지 않는다, 캐럿이 많은 것부터), 그 뒤에 오퍼월 버튼
            PopupFunctionallyList karat = Shown;
            Assert.Equal(UIShopManager.ShopListType.Cash, karat.shopType);
            Assert.True(karat.vipInfo.activeSelf);
            rows = Rows(karat);
            Assert.Equal(new[] { "FunctionallySaleList0", "FunctionallySaleList1", "Button_OfferWall" }, rows.Select(row => row.name));
            Assert.Equal(new[] { ("[000000]", "4.99"), ("[000000]", "0.99") }, rows.Take(2).Select(row => (row.labelName.text, row.labelPrice.text)));
            Click(rows[1].buttonBuying);
            Frames();

            Assert.Null(Shown);
            Assert.Contains(log, line => line == "Ralratia: purchase of store.karat_100 not done: purchase not paid");
            Assert.Equal((3, 3), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal(0, Server.accountModel.vipExp);
            Assert.Equal((9999, 0), (ServerCharacter("1").gold, ServerCharacter("1").stamina));
        }
    }
}
