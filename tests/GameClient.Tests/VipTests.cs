/*
 * These tests drive the shop's VIP window through clicks and simulated presses, then read its
 * labels and reward slots. OpenVip clicks the VIP button, waits one frame, and looks the window up
 * by name. Level builds the expected localized level caption, and Rewards lists the item ids of
 * the filled reward slots. The first test checks the starting state at level 0 and paging. The
 * second makes a paid karat purchase, checks the server account and the mailed reward, then checks
 * the window again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 상점의 VIP 버튼이 여는 VIP 창 (PopupVIPWindow): 내 단계와 경험치, 단계마다 혜택과 달성 보상. 스토어 결제 (테스트가 결제됨으로 둔 것) 로
    // 캐럿을 사면 VIP 경험치가 오르고, 오른 단계의 달성 보상이 계정 메일로 온다.
    public class VipTests : ShopScreenTest
    {
        static PopupVIPWindow OpenVip()
        {
            Click(GameObject.Find("Button_VIP"));
            // GameObject.Find returns only active objects, so the window is looked up after a
            // frame has passed.
            Frames(1);
            return GameObject.Find("PopupVIPWindow").GetComponent<PopupVIPWindow>();
        }

        static string Level(int level) => string.Format(Locale.Locale.Localize("UI.Event.VipLevel"), level);

        /// <summary>
        /// Empty slots (null itemInfo) are skipped, and the filled slots keep their order, so level
        /// 1 yields LAPIS then GOLD.
        /// </summary>
        static string[] Rewards(VipLevelInfoController info) => info.rewardItemList.Where(slot => slot.itemInfo != null).Select(slot => slot.itemInfo.Id).ToArray();

        [Fact]
        public void TheVipWindowShowsTheLevelTheGaugeAndEachLevelsRewards()
        {
            OpenShop();
            PopupVIPWindow vip = OpenVip();
            // The gauge shows current exp over the threshold for the next level: 0 of 100 at the
            // start, and 100 of 500 after reaching level 1.
            Assert.Equal((Level(0), "0 / 100"), (vip.labelMyVipLevel.text, vip.labelMyVipGauge.text));
            // 지금 단계 (0, 보상 없음) 와 다음 단계 (1)
            Assert.Equal((Level(0), false, true), (vip.VipLevelInfo_0.labelVipLevel.text, vip.VipLevelInfo_0.rewardItems.activeSelf, vip.VipLevelInfo_0.iconClear.activeSelf));
            Assert.Equal((Level(1), false), (vip.VipLevelInfo_1.labelVipLevel.text, vip.VipLevelInfo_1.iconClear.activeSelf));
            Assert.Equal(new[] { "LAPIS", "GOLD" }, Rewards(vip.VipLevelInfo_1));
            // On the first page only Next is shown, and each Next click shifts both panels up by
            // one level.
            Assert.Equal((false, true), (vip.buttonPrev.activeSelf, vip.buttonNext.activeSelf));

            Click(vip.buttonNext);
            Assert.Equal((Level(1), Level(2)), (vip.VipLevelInfo_0.labelVipLevel.text, vip.VipLevelInfo_1.labelVipLevel.text));
            Assert.Equal(new[] { "AWAKENING_POINT", "Pet_Summon_Rare_Ticket" }, Rewards(vip.VipLevelInfo_1));
            Assert.True(vip.buttonPrev.activeSelf);

            // 0 단계의 내 단계 버튼: 누르고 있는 동안 VIP 가 되는 길을 알린다
            GameObject myLevel = vip.transform.Find("Button_MyVipLevel").gameObject;
            myLevel.SendMessage("OnPress", true);
            // The threshold 100 is wrapped in a colour code, and the whole message is closed with
            // "[-]".
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Event.OpenVipInfo"), "[7c0000]100") + "[-]", Object.FindObjectOfType<Popup>().message);
            myLevel.SendMessage("OnPress", false);
            Assert.Null(Object.FindObjectOfType<Popup>());
            // Releasing the press closes the popup and leaves the paged view where it was.
            Assert.Equal(Level(1), vip.VipLevelInfo_0.labelVipLevel.text);
        }

        [Fact]
        public void APaidKaratPurchaseRaisesTheVipLevelAndMailsTheLevelsReward()
        {
            OpenShop(throughPlatform: true);
            ChooseTab(UIShopManager.TabMenuType.SpecialOffers);
            // The paid flag is cleared in finally, so a failed purchase does not leave later
            // purchases paid.
            Ralratia.RalratiaSdk.SetPurchasesPaid(true);
            try
            {
                Object.FindObjectsOfType<SinglePackageButtonContents>().Single(b => b.InAppId == "karat_100").SendMessage("OnClick");
                Frames();
            }
            finally
            {
                Ralratia.RalratiaSdk.SetPurchasesPaid(false);
            }
            // The 100 karat package gives 100 exp, which reaches level 1's threshold exactly.
            Assert.Equal((1, 100), (Server.accountModel.vipLevel, Server.accountModel.vipExp));
            Mail reward = Server.accountMailList.Single(mail => mail.message == "VIP Lv.1");
            Assert.Equal(10000, reward.value1);
            Assert.Equal(("LAPIS", 10), (reward.mailItemList.Single().itemId, reward.mailItemList.Single().count));

            PopupVIPWindow vip = OpenVip();
            Assert.Equal((Level(1), "100 / 500"), (vip.labelMyVipLevel.text, vip.labelMyVipGauge.text));
            Assert.True(vip.VipLevelInfo_0.iconClear.activeSelf);
            Assert.Equal(new[] { "LAPIS", "GOLD" }, Rewards(vip.VipLevelInfo_0));

            // 다른 단계를 보다가 내 단계 버튼을 누르고 있으면 내 단계를 보이고, 떼면 보던 단계로 돌아간다.
            Click(vip.buttonNext);
            GameObject myLevel = vip.transform.Find("Button_MyVipLevel").gameObject;
            myLevel.SendMessage("OnPress", true);
            // While the button is held, the panels show the player's own level 1 and the level
            // after it.
            Assert.Equal((Level(1), Level(2)), (vip.VipLevelInfo_0.labelVipLevel.text, vip.VipLevelInfo_1.labelVipLevel.text));
            myLevel.SendMessage("OnPress", false);
            Assert.Equal((Level(2), Level(3)), (vip.VipLevelInfo_0.labelVipLevel.text, vip.VipLevelInfo_1.labelVipLevel.text));
        }
    }
}
