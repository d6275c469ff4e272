using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 상점의 특가 탭의 캐럿 패키지 버튼 (SinglePackageButtonContents → RalratiaManager.Buy): 플랫폼이 결제하지 않았다고 답하면
    // 아무것도 주지 않고 확인 경로 (Shop/BuyKarat/Android) 도 보내지 않는다. 테스트가 스스로 결제됨으로 바꾸면 오프라인 서버가
    // 영수증을 받아 캐럿을 준다.
    public class PurchaseTests : ShopScreenTest
    {
        SinglePackageButtonContents OpenKaratPackage()
        {
            OpenShop(throughPlatform: true);
            ChooseTab(UIShopManager.TabMenuType.SpecialOffers);
            SinglePackageButtonContents button = Object.FindObjectsOfType<SinglePackageButtonContents>().Single(b => b.InAppId == "karat_100");
            // 이 기기의 스토어가 가진 값 (인앱 표의 ProductPrice)
            Assert.Equal("0.99", button.priceLabel.text);
            return button;
        }

        [Fact]
        public void AnUnpaidStorePurchaseGivesNothingAndIsNotVerified()
        {
            SinglePackageButtonContents button = OpenKaratPackage();
            button.SendMessage("OnClick");
            Frames();
            Assert.Contains(log, line => line == "Ralratia: purchase of store.karat_100 not done: purchase not paid");
            Assert.Equal((1000, 1000), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal(0, Server.accountModel.vipExp);
        }

        [Fact]
        public void APaidStorePurchaseIsVerifiedByTheServerAndGivesItsKarat()
        {
            SinglePackageButtonContents button = OpenKaratPackage();
            Ralratia.RalratiaSdk.SetPurchasesPaid(true);
            try
            {
                button.SendMessage("OnClick");
                Frames();
            }
            finally
            {
                Ralratia.RalratiaSdk.SetPurchasesPaid(false);
            }
            Assert.Equal((1100, 1100), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal((100, 100), (Server.accountModel.vipExp, (int)AccountManager.Instance.vipExp));
        }
    }
}
