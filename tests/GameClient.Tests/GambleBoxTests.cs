using System.Linq;
using KritikaMobile.Network.Mock;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 뽑기 버튼으로 연 뽑기 상자 화면 (GambleBox, UIGambleBoxManager): 상자를 누르고 고르기 창에서 열면 오프라인 서버가
    // 열쇠나 캐시를 받고 나온 것을 주며, 여는 연출 끝의 결과 창이 그것을 보인다. 상자 레벨은 골드로 경험치와 레벨을 올린다.
    public class GambleBoxTests : OfflineGameTest
    {
        static UIGambleBoxManager Screen => UIGambleBoxManager.Instance;

        static GambleBoxContents Box(GambleBoxController.BoxId id) => Screen.BoxList.Single(box => box.boxId == id);

        static void Click(Component button) => button.SendMessage("OnClick");

        void OpenGambleBox()
        {
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Gamble"));
            RunUntil(() => UIGambleBoxManager.IsInit, 10, "the gamble box screen");
            Frames();
        }

        // 상자를 누르고 고르기 창의 한 번 열기 버튼을 누른다.
        static void OpenOnce(GambleBoxController.BoxId id)
        {
            Click(Box(id));
            Assert.True(Screen.PopupGambleBoxSelect.gameObject.activeSelf);
            Click(Screen.PopupGambleBoxSelect.buttonOne.transform);
            Frames();
        }

        static string TakePopup()
        {
            Popup popup = Screen.GetComponentsInChildren<Popup>().Last();
            string text = popup.labelMessage.text;
            Click(popup.oneButton.activeSelf ? popup.oneButton.transform.Find("Button_Confirm") : popup.buttonNo.transform);
            Frames(1);
            return text;
        }

        int ServerHeld(string itemId) => ServerCharacter().inventory.Where(item => item.itemId == itemId).Sum(item => item.count);

        [Fact]
        public void ABoxOpensWithItsKeyAndTheResultPopupShowsWhatCameOut()
        {
            ServerCharacter().inventory.Add(MockItemNetworkHandler.NewItem("Bronze_GambleBox_Key", 2));
            int gold = ServerCharacter().gold, potions = ServerHeld("HPPotion") + ServerHeld("MPPotion");
            int limit = StaticDataManager.Instance.itemInfo["Bronze_GambleBox_Key"].MaxPossessionLimit;
            OpenGambleBox();
            Assert.Equal("2/" + limit, Box(GambleBoxController.BoxId.BronzeBox).labelOwnMaxCount.text);
            Assert.False(Box(GambleBoxController.BoxId.BronzeBox).icon_FreeAvailable.activeSelf);   // 청동 상자는 무료가 없다

            OpenOnce(GambleBoxController.BoxId.BronzeBox);
            GambleRandomBoxAniController result = Screen.PopupGambleItemGet;
            Assert.True(result.gameObject.activeSelf);
            RunUntil(() => result.currentStep == GambleRandomBoxAniController.StepIndex.Complete, 300, "the open motion");

            // 청동 상자 하나: 골드, 또는 물약 셋
            Assert.Equal(1, ServerHeld("Bronze_GambleBox_Key"));
            Assert.Equal("1/" + limit, Box(GambleBoxController.BoxId.BronzeBox).labelOwnMaxCount.text);
            string shown = result.item.GetComponent<GambleGetItemContents>().itemName.text;
            int gainedGold = ServerCharacter().gold - gold;
            if (gainedGold > 0)
            {
                Assert.Equal(string.Format(Locale.Locale.Localize("UI.GambleBox.Item.GetGold"), gainedGold), shown);
                Assert.Equal(ServerCharacter().gold, (int)PlayerManager.Instance.gold);
            }
            else
            {
                Assert.Equal(potions + 3, ServerHeld("HPPotion") + ServerHeld("MPPotion"));
                Assert.Contains(shown, new[] { "Item.HPPotion.Name", "Item.MPPotion.Name" });
            }
            Click(result.transform.Find("Button_Close"));   // 결과 창을 닫는다
            Assert.False(result.gameObject.activeSelf);
        }

        // 여는 연출 중에 결과 창을 누르면 연출을 건너뛰고 아이템을 보인다: 한 번 더 누르면 창이 닫힌다.
        [Fact]
        public void ASkippedOpenClosesOnTheNextClickOnTheResult()
        {
            ServerCharacter().inventory.Add(MockItemNetworkHandler.NewItem("Bronze_GambleBox_Key", 1));
            OpenGambleBox();
            OpenOnce(GambleBoxController.BoxId.BronzeBox);
            GambleRandomBoxAniController result = Screen.PopupGambleItemGet;
            Click(result);
            RunUntil(() => result.currentStep == GambleRandomBoxAniController.StepIndex.Open, 300, "the skipped open");
            Click(result);
            Frames();
            Assert.False(result.gameObject.activeSelf);
        }

        // 열쇠가 없으면 캐시로 열고 (청동 상자 10 캐시), 캐시도 모자라면 고르기 창이 거절하고 보내지 않는다.
        [Fact]
        public void WithoutAKeyTheBoxOpensForCashAndWithoutEnoughCashItIsRefused()
        {
            Server.accountModel.cash = 15;
            OpenGambleBox();
            OpenOnce(GambleBoxController.BoxId.BronzeBox);
            RunUntil(() => Screen.PopupGambleItemGet.currentStep == GambleRandomBoxAniController.StepIndex.Complete, 300, "the open motion");
            Assert.Equal((5, 5), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));

            OpenOnce(GambleBoxController.BoxId.BronzeBox);
            Assert.Equal("[322314]" + Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash") + "[-]", TakePopup());
            Assert.Equal(5, Server.accountModel.cash);
        }

        // 은 상자는 하루 한 번 무료로 열린다: 서버는 계정에 그 시간을 적고, 다시 로그인해도 (계정을 다시 읽어도) 화면은 무료 대신 남은 시간을 보인다.
        [Fact]
        public void AFreeSilverOpenIsWrittenToTheAccountAndStaysUsedAfterANewLogin()
        {
            int cash = Server.accountModel.cash;
            OpenGambleBox();
            Assert.True(Box(GambleBoxController.BoxId.SilverBox).icon_FreeAvailable.activeSelf);

            OpenOnce(GambleBoxController.BoxId.SilverBox);
            RunUntil(() => Screen.PopupGambleItemGet.currentStep == GambleRandomBoxAniController.StepIndex.Complete, 300, "the open motion");
            Assert.Equal(cash, Server.accountModel.cash);
            Assert.Equal(System.DateTime.UtcNow.ToString("yyyyMMdd"), Server.accountModel.lastFreeSilverBoxTime.Substring(0, 8));

            LogIn();
            Frames();
            Assert.False(Box(GambleBoxController.BoxId.SilverBox).icon_FreeAvailable.activeSelf);
            Assert.True(Box(GambleBoxController.BoxId.SilverBox).icon_FreeTimer.activeSelf);
        }

        // 상자 레벨: 경험치 올리기는 그 레벨의 골드로 경험치 한 칸, 레벨 올리기는 남은 경험치와 레벨업 골드를 한 번에 낸다.
        [Fact]
        public void TheBoxLevelRaisesItsExpAndLevelForGold()
        {
            OpenGambleBox();
            GambleBoxUpGrade upgrade = Screen.gambleBoxUpGrade;
            Assert.Equal(("500", "4,500"), (upgrade.labelUpgrade.text, upgrade.labelLevelup.text));

            Click(upgrade.button_upgrade);
            Frames();
            Assert.Equal(0.2f, upgrade.gaugeExp.value, 3);
            Assert.Equal(109500, ServerCharacter().gold);

            // 남은 80 경험치 (20 씩 넷, 2000) 와 레벨업 2000
            Assert.Equal("4,000", upgrade.labelLevelup.text);
            Click(upgrade.button_levelup);
            Frames();
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Common.Level"), 2), upgrade.labelLevel.text);
            Assert.Equal((105500, 105500), (ServerCharacter().gold, (int)PlayerManager.Instance.gold));
        }
    }
}
