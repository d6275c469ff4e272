/*
 * Drives the shop and lobby package windows of an offline game by clicks and frames, then checks
 * what each window shows and what the mock server holds. A purchase through the store reaches the
 * platform SDK, which answers "not paid" by default. TriedToBuy reads the log line that answer
 * leaves, and Paid turns payment on for a single action so the server mails the contents. Karat
 * packages are paid with in-game karat, and the tests check them on both the server account and
 * AccountManager. Click, OpenShop, ChooseTab, Shown, TakePopup and ServerHeld are inherited
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace GameClient.Tests
{
    // 상점의 패키지: 레벨업 패키지 (Button_EventPackage, Shop/InfoOfCashProduct), 특가 탭의 특가 패키지 (Shop/ProductItemInfoList),
    // 캐럿 패키지 (Shop/CashPackageInfo, 캐럿으로 Shop/BuyByCash), 펫 소환 패키지와 월정액 캐럿. 스토어로 사는 것은 플랫폼이
    // 결제하지 않았다고 답해 아무것도 주지 않고, 테스트가 결제됨으로 두면 서버가 구성품을 계정 메일로 보낸다.
    public class PackageTests : ShopScreenTest
    {
        /// <summary>
        /// Single throws when there is no instance and also when there is more than one, so a
        /// missing window fails the test and so does a leftover second window.
        /// </summary>
        static T Opened<T>() where T : Component => Object.FindObjectsOfType<T>().Single();

        // 특가 탭 (이미 열려 있지 않으면 탭 고르기에서 고른다) 의 버튼을 누른다.
        static void OpenPackage(string button)
        {
            // Skips ChooseTab when the special offers tab is already selected, so a second
            // OpenPackage in the same test goes straight to the button.
            if (Screen.selectedType != UIShopManager.TabMenuType.SpecialOffers)
                ChooseTab(UIShopManager.TabMenuType.SpecialOffers);
            // GameObject.Find only sees active objects, so the package button must be showing on
            // the tab for this click to reach it.
            Click(GameObject.Find(button));
            Frames();
        }

        /// <summary>
        /// Drops hidden slots, so only what the window shows counts, in itemSlotList order; the
        /// Equal assertions compare against that order.
        /// </summary>
        static string[] Items(PackageItemListController items) => items.itemSlotList.Where(slot => slot.gameObject.activeInHierarchy).Select(slot => slot.itemInfo.Id).ToArray();

        /// <summary>
        /// Matches the exact line logged when the platform refuses an unpaid purchase. True means
        /// the click reached the store; false means the store was never asked, as with a locked
        /// package or a running subscription.
        /// </summary>
        bool TriedToBuy(string pid) => log.Contains("Ralratia: purchase of " + pid + " not done: purchase not paid");

        static void Paid(Action buy)
        {
            // Payment is switched on before the click, and Frames lets the server's answer arrive,
            // since it comes on a later frame.
            Ralratia.RalratiaSdk.SetPurchasesPaid(true);
            try
            {
                buy();
                Frames();
            }
            finally
            {
                // Resets even when buy throws, so any later purchase in the same test gets the
                // unpaid answer again.
                Ralratia.RalratiaSdk.SetPurchasesPaid(false);
            }
        }

        // 제안하는 레벨 (Gradi 30, Scythe 15) 이 되어 로비가 레벨업 패키지를 제안한 (그 시간을 남긴) 뒤 상점에 간다: 상점의 레벨업 패키지
        // 버튼이 창을 열고, 창은 직업 계열의 패키지 (무기는 그 계열의 것) 를 보인다.
        PopupLevelupPackage OpenLevelupPackage(string characterId = "1", int level = 30, string weapon = "Work_WEAPON_Legendary")
        {
            EnterLobby(characterId);
            // Writes the offer time the lobby would save when it offers the level-up package; the
            // shop's Button_EventPackage depends on that offer.
            PlayerPrefsManager.Instance.Set("LevelupPackage", DateTime.Now);
            Click(GameObject.Find("Button_Shop"));
            RunUntil(() => UIShopManager.IsInit, 10, "the shop");
            Frames();
            Click(GameObject.Find("Button_EventPackage"));
            Frames();
            PopupLevelupPackage package = Opened<PopupLevelupPackage>();
            // The title carries the offer level; for character "3" (Scythe), level 15 is formatted
            // into the localized title.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.EventPackage.Title"), level), package.titleLabel.text);
            Assert.Equal("9.99", package.priceLabel.text);   // 스토어가 가진 값 (인앱 표의 ProductPrice)
            // The weapon comes first and depends on the class line, for example
            // Work_WEAPON_Legendary_SCYTHE for character "3".
            Assert.Equal(new[] { weapon, "GOLD_PACK_1K", "AWAKENING_POINT" }, Items(package.itemListController));
            return package;
        }

        [Fact]
        public void TheLevelUpPackageShowsItsContentsAndAnUnpaidPurchaseGivesNothing()
        {
            // Scythe is offered the package at level 15, with the scythe weapon.
            PopupLevelupPackage package = OpenLevelupPackage("3", 15, "Work_WEAPON_Legendary_SCYTHE");
            int mails = Server.accountMailList.Count;
            Click(package.transform.Find("Button_Buy"));
            Frames();
            Assert.True(TriedToBuy("store.levelpack_Scythe_15"));
            // An unpaid purchase still closes the window.
            Assert.Empty(Object.FindObjectsOfType<PopupLevelupPackage>());
            Assert.Equal(mails, Server.accountMailList.Count);
            // Null or empty means the server counted no package purchase.
            Assert.True(Server.accountModel.productPackageList.IsNullOrEmpty());
        }

        // 제안이 없는 캐릭터 (Reaper, 70 레벨) 에게는 레벨업 패키지 버튼이 없다.
        [Fact]
        public void WithoutALevelUpOfferTheShopHasNoLevelUpPackageButton()
        {
            // Character "7" (Reaper, level 70) gets no offer; the monthly button is still checked,
            // which shows the shop itself loaded.
            OpenShop("7");
            Assert.Null(GameObject.Find("Button_EventPackage"));
            Assert.NotNull(GameObject.Find("Button_EventMonthly"));
        }

        [Fact]
        public void APaidLevelUpPackageArrivesByMailAndIsCounted()
        {
            PopupLevelupPackage package = OpenLevelupPackage();
            int mails = Server.accountMailList.Count;
            // Payment is on only for this click, so the server sends exactly one mail.
            Paid(() => Click(package.transform.Find("Button_Buy")));
            Assert.Equal(mails + 1, Server.accountMailList.Count);
            Mail mail = Server.accountMailList.Last();
            // The window lists GOLD_PACK_1K, but the mail items hold only the weapon and awakening
            // points; the mail carries 50000 in value1.
            Assert.Equal(50000, mail.value1);
            Assert.Equal(new[] { ("Work_WEAPON_Legendary", 1), ("AWAKENING_POINT", 20) }, mail.mailItemList.Select(item => (item.itemId, item.count)));
            // Package 44 is the level-up package for this character, and its purchase count
            // becomes 1.
            Assert.Equal(1, Server.accountModel.productPackageList.Single(p => p.packageId == 44).count);
        }

        [Fact]
        public void TheSuperSalePackagesShowTheirItemsAndTwoPurchasesEachAndAnUnpaidPurchaseGivesNothing()
        {
            // Logs in through the platform first, so the store purchase has a logged-in platform
            // account behind it.
            OpenShop(throughPlatform: true);
            OpenPackage("Package_SuperSale");
            PopupSuperSalePackage package = Opened<PopupSuperSalePackage>();
            // Keeps only slots named itemList*; any other ItemSlot in the window is ignored.
            List<ItemSlot> items = package.GetComponentsInChildren<ItemSlot>().Where(slot => slot.name.StartsWith("itemList")).ToList();
            Assert.Equal(new[] { ("LAPIS", 100), ("GOLD_PACK_1K", 100), ("Pet_Summon_Rare_Ticket", 1), ("SOCKET_ENHANCEMENT_STONE", 10) }, items.Select(slot => (slot.itemInfo.Id, slot.itemSlotInfo.StackCount)));
            // With no recorded purchases, the first package shows two remaining purchases.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Package.SuperSale.Remain"), 2), package.transform.Find("remainCountList0").GetComponent<UILabel>().text);
            Assert.Equal("9.99", package.transform.Find("priceList1").GetComponent<UILabel>().text);

            int mails = Server.accountMailList.Count;
            // Buy_1 sells the second package, store.special_price_package_2.
            Click(package.transform.Find("Buy_1"));
            Frames();
            Assert.True(TriedToBuy("store.special_price_package_2"));
            // The window is deactivated, not destroyed.
            Assert.False(package.gameObject.activeSelf);
            Assert.Equal(mails, Server.accountMailList.Count);
        }

        // 로비의 특가 패키지 버튼도 같은 창을 연다. 두 번 산 특가 패키지는 잠겨 사기 버튼을 눌러도 스토어에 가지 않는다.
        [Fact]
        public void ASuperSalePackageBoughtTwiceIsLocked()
        {
            // Records two purchases of package 45, dated now; this is the package behind Buy_0 and
            // remainCountList0.
            Server.accountModel.productPackageList = new List<ProductPackageModel> { new ProductPackageModel { packageId = 45, count = 2, purchasedDate = DateTime.Now.ToString("yyyyMMddHHmmss") } };
            EnterLobby();
            Click(GameObject.Find("Button_SuperSalePackage"));
            Frames();
            PopupSuperSalePackage package = Opened<PopupSuperSalePackage>();
            // Opened from the lobby, the window is parented under the lobby's Root Panel.
            Assert.Equal(UILobbyManager.Instance.transform.Find("Root Panel"), package.transform.parent);
            Assert.True(package.transform.Find("disableList0").gameObject.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Package.SuperSale.Remain"), 0), package.transform.Find("remainCountList0").GetComponent<UILabel>().text);

            Click(package.transform.Find("Buy_0"));
            Frames();
            // The locked button never reaches the store, and the window stays open.
            Assert.False(TriedToBuy("store.special_price_package_1"));
            Assert.True(package.gameObject.activeSelf);
        }

        // 특가 탭의 캐럿 패키지 버튼으로 창을 열고 (값과 구성품은 Shop/CashPackageInfo 의 답) 사기를 누른다.
        static void BuyKaratPackage()
        {
            OpenPackage("Package_KaratAwakening");
            PopupKaratPackage package = Opened<PopupKaratPackage>();
            // The price "300" and the items come from the Shop/CashPackageInfo answer.
            Assert.Equal("300", package.labelPrice.text);
            Assert.Equal(new[] { "AWAKENING_POINT", "LAPIS" }, Items(package.itemListController));
            Click(package.transform.Find("Button_Buy"));
            // Waits one frame only, so the confirmation popup opened by the buy button is there
            // for Confirm.
            Frames(1);
        }

        static void Confirm()
        {
            // Last() picks the newest popup under the screen, which is the purchase confirmation.
            Click(Screen.GetComponentsInChildren<Popup>().Last().buttonYes);
            Frames();
        }

        /// <summary>
        /// Reads the client inventory, which is compared with the server's count below.
        /// </summary>
        int CharacterTicket(string itemId) => InventoryManager.Instance.GetCharacterTicketCount(itemId);

        // 캐럿 패키지는 캐럿으로 사고 구성품이 곧바로 들어온다. 같은 날 두 번째는 서버가 거절한다 (구매 수 제한).
        [Fact]
        public void AKaratPackageIsBoughtWithKaratOnceADay()
        {
            OpenShop();
            BuyKaratPackage();
            Confirm();
            // Cash starts at 1000, and 1000 - 300 = 700 on both the server and the client.
            Assert.Equal((700, 700), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            // AWAKENING_POINT goes from 10 (the starting value seen in the next test) to 40.
            Assert.Equal((40, 100), (ServerHeld("AWAKENING_POINT"), ServerHeld("LAPIS")));
            Assert.Equal((40, 100), (CharacterTicket("AWAKENING_POINT"), CharacterTicket("LAPIS")));

            BuyKaratPackage();
            Confirm();
            // The refusal shows two popups in this order: the generic error with code 20403, then
            // the count-limit message. TakePopup must take them in that order.
            Assert.Equal(Shown("UI.Error.ErrorWithCode", 20403), TakePopup());   // 창의 거절 처리는 false 를 돌려주어 네트워크의 기본 처리도 코드를 보인다
            Assert.Equal(Shown("UI.Shop.Error.CountLimit"), TakePopup());
            // The refused second purchase changed neither cash nor items.
            Assert.Equal((700, 40), (Server.accountModel.cash, ServerHeld("AWAKENING_POINT")));
        }

        // 캐럿이 값보다 적으면 모자란다는 창을 띄우고 보내지 않는다.
        [Fact]
        public void AKaratPackageWithoutTheKaratIsRefusedBeforeItIsSent()
        {
            // One karat below the price of 300.
            Server.accountModel.cash = 299;
            OpenShop();
            BuyKaratPackage();
            // The client refuses before any request or confirmation, so the server values stay as
            // they were.
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestCash"), TakePopup());
            Assert.Equal((299, 10), (Server.accountModel.cash, ServerHeld("AWAKENING_POINT")));
        }

        [Fact]
        public void ThePetSummonsPackagesCountTheirPurchasesAndAnUnpaidPurchaseGivesNothing()
        {
            OpenShop(throughPlatform: true);
            OpenPackage("Package_PetSummons");
            PopupPetSummonsPackage package = Opened<PopupPetSummonsPackage>();
            // With no purchases recorded, five remain.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.EventPetSummons.RemainCount"), 5), package.LabelRemainCount.text);
            // The first button sells store.pet_summons_package_1 at the store price of 4.99.
            Assert.Equal("4.99", package.listButtons[0].labelPrice.text);

            int mails = Server.accountMailList.Count;
            Click(package.listButtons[0]);
            Frames();
            Assert.True(TriedToBuy("store.pet_summons_package_1"));
            Assert.False(package.gameObject.activeSelf);
            Assert.Equal(mails, Server.accountMailList.Count);
        }

        // 펫 소환 패키지는 다섯 번까지: 다 사면 버튼이 모두 잠긴다.
        [Fact]
        public void PetSummonsPackagesAreLockedAfterFivePurchases()
        {
            // Five recorded purchases of package 5 use up the limit, so the window shows 0
            // remaining.
            Server.accountModel.productPackageList = new List<ProductPackageModel> { new ProductPackageModel { packageId = 5, count = 5, purchasedDate = DateTime.Now.ToString("yyyyMMddHHmmss") } };
            OpenShop();
            OpenPackage("Package_PetSummons");
            PopupPetSummonsPackage package = Opened<PopupPetSummonsPackage>();
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.EventPetSummons.RemainCount"), 0), package.LabelRemainCount.text);
            Assert.All(package.listButtons, button => Assert.True(button.disable.activeSelf && !button.GetComponent<UIButton>().isEnabled));
        }

        // 상점의 월정액 버튼 (Button_EventMonthly) 과 한정 패키지 버튼 (Button_EventLimit) 이 여는 기간 한정 창: 쓰는 중인 월정액은 남은 날만 알리고 다시 사지 않는다.
        [Fact]
        public void TheTimeLimitWindowRefusesASubscriptionStillRunning()
        {
            // A purchase time of now and a count of 1 make the normal monthly karat subscription a
            // running one.
            Server.accountModel.dailyKaratPurchaseTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            Server.accountModel.dailyKaratCount = 1;
            OpenShop(throughPlatform: true);
            Click(GameObject.Find("Button_EventMonthly"));
            Frames(1);
            PopupTimeLimitPackage package = Opened<PopupTimeLimitPackage>();
            // While the subscription runs, the karat button reads Apply instead of a price.
            Assert.Equal(Locale.Locale.Localize("UI.Event.TimeLimitPackage.Apply"), package.btnBuyKaratProduct.GetComponent<UILabel>().text);
            Assert.Equal("9.99", package.btnBuyPremiumProduct.GetComponent<UILabel>().text);

            Click(package.btnBuyKaratProduct);
            Assert.Equal(Shown("UI.Event.TimeLimitPackage.CaratPackage.RemainDays",
                string.Format(Locale.Locale.Localize("UI.Event.AttendDay"), AccountManager.Instance.dailyNormalKaratModule.remainDays - 1)), TakePopup());
            Assert.True(package.gameObject.activeSelf);
            Assert.False(TriedToBuy("store.daily_karat"));

            // 닫기가 창을 닫고, 상점의 한정 패키지 버튼 (Button_EventLimit) 도 같은 창을 연다.
            Click(package.transform.Find("Button_Close"));
            // One frame is enough for the close to take effect before the window search.
            Frames(1);
            Assert.Empty(Object.FindObjectsOfType<PopupTimeLimitPackage>());
            Click(GameObject.Find("Button_EventLimit"));
            Frames(1);
            Assert.Equal(Locale.Locale.Localize("UI.Event.TimeLimitPackage.Apply"), Opened<PopupTimeLimitPackage>().btnBuyKaratProduct.GetComponent<UILabel>().text);
        }

        // 로비의 월정액 버튼 (Button_Monthly) 이 여는 기간 한정 창: 사기 버튼은 이 기기 (안드로이드) 의 스토어 상품을 사고 창을 닫는다.
        // 스토어가 결제하지 않았다고 답하면 아무것도 오지 않는다.
        [Fact]
        public void TheLobbysTimeLimitWindowBuysThroughTheStoreAndAnUnpaidPurchaseGivesNothing()
        {
            EnterLobby();
            foreach (string product in new[] { "Karat", "Premium" })
            {
                // The window closes after each buy, so each loop pass reopens it from the lobby
                // button.
                Click(GameObject.Find("Button_Monthly"));
                Frames();
                Click(Opened<PopupTimeLimitPackage>().transform.Find("Button_Buy" + product));
                Frames();
                Assert.Empty(Object.FindObjectsOfType<PopupTimeLimitPackage>());
            }
            Assert.True(TriedToBuy("store.daily_karat") && TriedToBuy("store.premium_daily_karat"));
            // Both purchases went unpaid, so cash stays at its starting 1000.
            Assert.Equal((1000, 1000), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            // Neither subscription module reports remaining days after the unpaid purchases.
            Assert.Equal((-1, -1), (AccountManager.Instance.dailyNormalKaratModule.remainDays, AccountManager.Instance.dailyPremiumKaratModule.remainDays));
        }

        [Fact]
        public void TheMonthlyKaratPackageIsBoughtOnlyThroughTheStore()
        {
            OpenShop(throughPlatform: true);
            OpenPackage("Package_Monthly");
            PopupMonthlyPackage package = Opened<PopupMonthlyPackage>();
            Assert.Equal("4.99", package.priceLabel.text);

            Click(package.transform.Find("Button_Buy"));
            Frames();
            Assert.True(TriedToBuy("store.daily_karat"));
            // The unpaid purchase leaves both cash (1000) and VIP exp (0) unchanged.
            Assert.Equal((1000, 0), (Server.accountModel.cash, Server.accountModel.vipExp));

            // 결제되면 바로 받는 캐럿이 오고 매일 받는 기간이 시작된다.
            OpenPackage("Package_Monthly");
            Paid(() => Click(Opened<PopupMonthlyPackage>().transform.Find("Button_Buy")));
            // The paid purchase gives 700 karat right away: 1000 + 700 = 1700 on the server and
            // the client.
            Assert.Equal((1700, 1700), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            // Compares only the yyyyMMdd prefix of the yyyyMMddHHmmss timestamp, so the check
            // holds at any time of day.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), Server.accountModel.dailyKaratPurchaseTime.Substring(0, 8));
        }

        // 한정 패키지 창 (PopupEvent10Time): 인앱 표의 한정 상품마다 서버가 구성품을 준다 (Shop/LimitedProductInfo). 로비는 들어올 때
        // (남은 한정 패키지가 있으면) 스스로 띄우고, 이벤트 버튼 (Button_Event) 으로도 연다.
        PopupEvent10Time EnterLobby(string characterId = "1")
        {
            // C# overload resolution keeps only the derived class's method when it applies, so
            // every EnterLobby call in this class with zero or one argument lands here and logs in
            // through the platform. This two-argument call goes to the base method.
            EnterLobby(characterId, true);
            // Returns null when the lobby did not open the window on its own; more than one window
            // throws.
            return Object.FindObjectsOfType<PopupEvent10Time>().SingleOrDefault();
        }

        [Fact]
        public void TheLimitedPackagesShowTheirContentsAndAnUnpaidPurchaseGivesNothing()
        {
            PopupEvent10Time package = EnterLobby();
            // The account starts with ten limited packages remaining.
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), 10), package.RemainCountLabel.text);
            Event10TimeButton first = (Event10TimeButton)package.listButtons[0];
            Assert.Equal(("limited_package_1", "19.99"), (first.ProductId, first.labelPrice.text));
            // Only active slots count, so unused slots on the button are left out.
            Assert.Equal(new[] { ("CASH", 300), ("GOLD_PACK_1K", 100000), ("LAPIS", 50) },
                first.itemList.Where(slot => slot.gameObject.activeSelf).Select(slot => (slot.itemInfo.Id, slot.itemSlotInfo.StackCount)));
            Assert.Equal("Pet_Summon_Legendary_Ticket", ((Event10TimeButton)package.listButtons[1]).itemList[1].itemInfo.Id);

            int mails = Server.accountMailList.Count;
            Click(first);
            Frames();
            Assert.True(TriedToBuy("store.limited_package_1"));
            Assert.False(package.gameObject.activeSelf);
            Assert.Equal(mails, Server.accountMailList.Count);
        }

        // 남은 한정 패키지 수가 0 이면 로비가 창을 띄우지 않고, 이벤트 버튼으로 연 창의 상품 버튼은 모두 잠긴다.
        [Fact]
        public void TheLimitedPackagesAreLockedWhenNoneRemain()
        {
            // With zero packages remaining, the lobby does not open the window on entry, so the
            // next line expects null.
            Server.accountModel.packageCnt = 0;
            Assert.Null(EnterLobby());
            // Calls the lobby's handler directly with the event button instead of clicking it.
            UILobbyManager.Instance.OnClickButtonEvent(GameObject.Find("Button_Event"));
            Frames();
            PopupEvent10Time package = Opened<PopupEvent10Time>();
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.EventDefault.RemainCount"), 0), package.RemainCountLabel.text);
            // Every product button is both covered by its disabled overlay and set non-clickable.
            Assert.All(package.listButtons, button => Assert.True(button.disabled.activeSelf && !button.GetComponent<UIButton>().isEnabled));
        }
    }
}
