using System;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 이벤트와 보상: 접속 시간 보상, 출석, 성장 패키지, 스태미나 소비 보상.
    public class LobbyEventTests : OfflineGameTest
    {
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        static string Today => TimeUtil.GetServerTime(Server.accountModel.timezoneRawOffset).ToString("yyyyMMdd");

        [Fact]
        public void APlayTimeRewardIsTakenOnceAndArrivesByMail()
        {
            // 오늘 이미 11 분을 놀았다 (기기에 남은 오늘의 접속 시간, 서버가 아는 오늘).
            Server.timeEventDate = Today;
            Server.timeRewardListIdx = "1";
            PlayerPrefs.SetString(Server.GetKey() + Constants.TODAY_TOTAL_CONNECTING_TIME, TimeSpan.FromMinutes(11).Ticks.ToString());
            PlayerPrefs.SetString(Server.GetKey() + Constants.LAST_EVENT_UPDATE_TIME, DateTime.UtcNow.ToString());
            EnterLobby();
            int mails = ServerCharacter("1").mailList.Count;

            Click(GameObject.Find("Button_ConnectingReward"));
            PopupConnectingReward popup = UILobbyManager.Instance.PopupConnectingReward;
            ConnectingRewardInfo first = popup.rewardInfoList[0], second = popup.rewardInfoList[1];
            Assert.Equal((ConnectingRewardInfo.RewardState.PossibleGet, ConnectingRewardInfo.RewardState.TimeNotYet), (first.CurrentRewardState, second.CurrentRewardState));
            Click(first.rewardButton.gameObject);

            Assert.Equal(ConnectingRewardInfo.RewardState.AleadyGet, first.CurrentRewardState);
            Assert.Equal(Locale.Locale.Localize("UI.Lobby.Popup.ConnectingReward.GetReward"), UnityEngine.Object.FindObjectOfType<UISystemMessage>().goList[0].GetComponentInChildren<UILabel>().text);
            Assert.Equal(1, AccountManager.Instance.timeReward);
            Assert.Equal(1, Server.timeReward);
            Mail mail = ServerCharacter("1").mailList.Last();
            Assert.Equal((Mail.Type.EVENT, 1000), (mail.mailType, mail.value1));   // 첫 줄의 보상: 골드 1000

            // 받은 줄의 버튼은 눌리지 않고, 다시 보낸 요청은 서버가 거절한다. 아직 시간이 되지 않은 줄도 눌리지 않는다.
            Click(first.rewardButton.gameObject);
            Click(second.rewardButton.gameObject);
            first.clickRewardButton();
            Frames();
            Assert.Equal(mails + 1, ServerCharacter("1").mailList.Count);
            Assert.Equal(1, Server.timeReward);
            Click(popup.transform.Find("Button_Close").gameObject);   // 창의 닫기
            Assert.False(popup.gameObject.activeSelf);
        }

        static T Found<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        [Fact]
        public void TheDaysFirstLoginIsAnAttendanceWhoseRewardsComeOnceByAccountMail()
        {
            EnterLobby();
            AccountManager account = AccountManager.Instance;
            Assert.Equal((1, true, 1), (account.attendCount, account.isAttend, account.EventAttendCount));
            // 이번 달 첫날과 이벤트 첫날의 보상 (골드 1000 씩) 이 계정 메일함에: 어느 캐릭터의 목록에도 있다.
            Assert.Equal(new[] { 1000, 1000 }, Server.accountMailList.Select(mail => mail.value1));
            Assert.Equal(2, PlayerManager.Instance.currentCharacterInfo.mailContainer.accountMailList.Count);

            // 출석 버튼: 이벤트 출석 창 (첫날에 받은 표시), 닫으면 이번 달 출석 화면 (첫 칸이 오늘)
            Click(GameObject.Find("Button_Attend"));
            PopupUpdateAttendReward update = Found<PopupUpdateAttendReward>();
            Assert.True(update.gameObject.activeSelf);
            Assert.True(update.GetComponentsInChildren<ReturnAccountRewardContents>()[0].selected.gameObject.activeSelf);
            Click(update.transform.Find("Button_Close").gameObject);
            Assert.False(update.gameObject.activeSelf);
            EventAttendRewardList[] days = Found<UIEventAttend>().AttendListParent.GetComponentsInChildren<EventAttendRewardList>();
            Assert.Equal(StaticDataManager.Instance.loginRewardData[Constants.DEFAULT_REWARD_MONTH].LoginRewardList.Count, days.Length);
            Assert.True(days.Single(day => day.name == "AttendRewardList_0").iconLine.activeSelf);
            Assert.False(days.Single(day => day.name == "AttendRewardList_1").iconLine.activeSelf);
            UIEventAttend attend = Found<UIEventAttend>();   // 출석 화면의 도움말: 열고, 누르면 닫힌다
            Click(attend.transform.Find("Button_Help").gameObject);
            Assert.True(attend.helpPopup.activeSelf);
            Click(attend.helpPopup);
            Assert.False(attend.helpPopup.activeSelf);
            Click(attend.transform.Find("Button_Close").gameObject);   // 출석 화면의 닫기: 복귀한 플레이어가 아니면 다음 창은 없다
            Assert.Null(Found<UIEventAttend>());
            Assert.Null(Found<PopupReturnAccountReward>());

            // 같은 날 다시 로그인하면 출석이 아니고 보상도 없다.
            LogIn();
            Assert.Equal((1, false, 1), (AccountManager.Instance.attendCount, AccountManager.Instance.isAttend, AccountManager.Instance.EventAttendCount));
            Assert.Equal(2, Server.accountMailList.Count);
        }

        [Fact]
        public void AReturnAfterAWeekAwayStartsTheReturnAttendance()
        {
            Server.attendDate = TimeUtil.GetServerTime(Server.accountModel.timezoneRawOffset).AddDays(-10).ToString("yyyyMMdd");
            EnterLobby();
            Assert.Equal((1, true), (AccountManager.Instance.returnAttendCount, AccountManager.Instance.isReturnAttend));
            Assert.Contains(Server.accountMailList, mail => mail.message == "Return attendance day 1" && mail.value1 == 5000);

            // 이번 달 출석 화면을 닫으면 복귀 출석 창: 첫날에 받은 표시
            Click(GameObject.Find("Button_Attend"));
            Click(Found<PopupUpdateAttendReward>().transform.Find("Button_Close").gameObject);
            Click(Found<UIEventAttend>().transform.Find("Button_Close").gameObject);
            PopupReturnAccountReward popup = Found<PopupReturnAccountReward>();
            Assert.True(popup.rewardList[0].selected.gameObject.activeSelf);
            Assert.False(popup.rewardList[1].received.gameObject.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Popup.Return.Reward.Attend"), 1, 6), popup.attendLabel.text);

            // 창의 도움말 버튼이 도움말을 열고, 닫기 버튼이 창을 닫는다
            Click(popup.transform.Find("Button_Help").gameObject);
            Assert.True(popup.helpPopup.activeSelf);
            Click(popup.transform.Find("Button_Close").gameObject);
            Assert.Null(Found<PopupReturnAccountReward>());
        }

        PopupEventGrowupLevel growup;

        // 레벨업 성장 패키지 창: 로비가 (구매 팝업을 닫은 뒤) 여는 것처럼 연다.
        void OpenLevelUpPackage()
        {
            growup = (PopupEventGrowupLevel)LimitedPackageManager.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventGrowupLevel);
            Frames();
        }

        EventGrowupLeftItem Normal(int level) => growup.leftGrid.GetComponentsInChildren<EventGrowupLeftItem>(true).Single(row => row.level == level);

        EventGrowupRightItem Special(int level) => growup.rightGrid.GetComponentsInChildren<EventGrowupRightItem>(true).Single(row => row.level == level);

        [Fact]
        public void ALevelUpPackageRewardOfAReachedLevelIsSentByMailAndMarked()
        {
            EnterLobby("1");   // 30 레벨
            OpenLevelUpPackage();
            Assert.True(Normal(15).ButtonGet.activeSelf);
            Click(Normal(15).ButtonGet);

            Mail mail = ServerCharacter("1").mailList.Last();
            Assert.Equal(("Level-up package Lv.15", 30000), (mail.message, mail.value1));
            Assert.Equal(0x40, PlayerManager.Instance.currentCharacterInfo.levelUpPackageInfoModel.normalRewardInfo);
            Assert.Equal(0x40, Server.levelUpPackages["1"].normalRewardInfo);
            Assert.False(Normal(15).ButtonGet.activeSelf);
            Assert.True(Normal(15).BgBlack.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.RewardSend"), UnityEngine.Object.FindObjectOfType<Popup>().message);
        }

        [Fact]
        public void LevelUpPackageRewardsAreRefusedTwiceBeforeTheLevelOrUnbought()
        {
            EnterLobby("1");
            OpenLevelUpPackage();
            Click(Normal(15).ButtonGet);
            int mails = ServerCharacter("1").mailList.Count;

            // 받은 줄과 아직 닿지 않은 레벨의 줄에는 받기 버튼이 없다.
            Assert.False(Normal(15).ButtonGet.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button2"), Normal(15).LabelProgress.text);
            Assert.False(Normal(35).ButtonGet.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.Button1"), Normal(35).LabelProgress.text);
            // 특별 보상은 패키지를 사야 받는다: 줄의 받기 버튼
            Assert.True(Special(15).ButtonGet.activeSelf);
            Click(Special(15).ButtonGet);

            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.NeedBuy"), UnityEngine.Object.FindObjectsOfType<Popup>().Last().message);
            Assert.Equal(mails, ServerCharacter("1").mailList.Count);
            Assert.Equal((0x40, 0), (Server.levelUpPackages["1"].normalRewardInfo, Server.levelUpPackages["1"].specialRewardInfo));
        }

        // 공격력 성장 패키지 창: 로비가 여는 것처럼 연다. 70 레벨에 레벨업 패키지의 일반 보상을 모두 받은 뒤에 열린다.
        PopupEventGrowupATKPower OpenPowerUpPackage()
        {
            var popup = (PopupEventGrowupATKPower)LimitedPackageManager.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventGrowupATKPower);
            Frames();
            Assert.Equal(1, popup.popupIndex);
            return popup;
        }

        static EventGrowupATKPowerItem PowerRow(PopupEventGrowupATKPower popup, int idx) => popup.ScrollGrid.GetComponentsInChildren<EventGrowupATKPowerItem>(true).Single(row => row.idx == idx);

        // 패키지 창의 구매 버튼: 스토어 (플랫폼) 가 결제했다고 답하게 두고 누른다.
        static void BuyPaid(PopupEventLimited popup)
        {
            Ralratia.RalratiaSdk.SetPurchasesPaid(true);
            try
            {
                Click(popup.listButtons[0].gameObject);
            }
            finally
            {
                Ralratia.RalratiaSdk.SetPurchasesPaid(false);
            }
        }

        // 패키지 창의 닫기 (ConfirmHide): 창이 지워지고, 남은 기본 복지 상품이 있으면 (packageCnt) 그 창이 뜬다. 그 창도 닫기로 닫는다.
        void Close(PopupEventLimited popup)
        {
            Click(popup.transform.Find("Button_Close").gameObject);
            RunUntil(() => popup == null, 20, "the package window's close");
            PopupEvent10Time next = Found<PopupEvent10Time>();
            Click(next.transform.Find("Button_Close").gameObject);
            RunUntil(() => next == null, 20, "the default package window's close");
        }

        // 산 패키지: 구매 버튼 → 스토어의 결제 → 서버의 영수증 확인이 캐릭터의 패키지를 산 것으로 한다. 다시 연 창에는 구매 버튼이 없고,
        // 줄의 받기 버튼으로 보상이 메일로 온다 (한 번만). 공격력 패키지의 바로 받는 줄, 레벨업 패키지의 특별 보상 줄.
        [Fact]
        public void BoughtGrowthPackagesSendTheirRewardsByMailOnce()
        {
            Server.levelUpPackages["7"] = new LevelUpPackageInfoModel { normalRewardInfo = 127 };
            EnterLobby("7", throughPlatform: true);   // Reaper, 70 레벨
            CharInfo character = PlayerManager.Instance.currentCharacterInfo;
            int mails = ServerCharacter("7").mailList.Count;

            PopupEventGrowupATKPower power = OpenPowerUpPackage();
            BuyPaid(power);
            Assert.False(power.gameObject.activeSelf);
            Assert.Equal((1, 1), (Server.powerUpPackages["7/powerup1"].product, character.powerUpPackageInfoModel1.product));
            power = OpenPowerUpPackage();
            Assert.False(power.listButtons[0].gameObject.activeSelf);
            Click(PowerRow(power, 0).ButtonGet);
            Mail mail = ServerCharacter("7").mailList.Last();
            Assert.Equal(("Power-up package 0", 300), (mail.message, mail.value2));   // 캐럿 300
            Assert.Equal((100000000, 100000000), (Server.powerUpPackages["7/powerup1"].powerUpPackageInfo, character.powerUpPackageInfoModel1.powerUpPackageInfo));
            Assert.True(PowerRow(power, 0).BgBlack.activeSelf);
            Assert.False(PowerRow(power, 0).ButtonGet.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.RewardSend"), UnityEngine.Object.FindObjectsOfType<Popup>().Last().message);
            Close(power);

            OpenLevelUpPackage();
            BuyPaid(growup);
            Assert.Equal((1, 1), (Server.levelUpPackages["7"].product, character.levelUpPackageInfoModel.product));
            OpenLevelUpPackage();
            Assert.False(growup.listButtons[0].gameObject.activeSelf);
            Click(Special(15).ButtonGet);
            mail = ServerCharacter("7").mailList.Last();
            Assert.Equal(("Level-up package Lv.15", 100), (mail.message, mail.value2));
            Assert.Equal((0x40, 0x40), (Server.levelUpPackages["7"].specialRewardInfo, character.levelUpPackageInfoModel.specialRewardInfo));
            Assert.False(Special(15).ButtonGet.activeSelf);   // 받은 줄은 다시 받을 버튼이 없다
            Close(growup);
            Assert.Equal(mails + 2, ServerCharacter("7").mailList.Count);
            Assert.Equal((100000000, 0x40), (Server.powerUpPackages["7/powerup1"].powerUpPackageInfo, Server.levelUpPackages["7"].specialRewardInfo));
            Assert.Equal(1000, Server.accountModel.cash);   // 패키지는 캐럿을 주지 않는다 (보상의 캐럿은 메일로)
        }

        // 사지 않은 공격력 패키지의 보상은 받지 못한다. 구매 버튼을 눌러도 스토어가 결제하지 않았다고 답하면 아무것도 주지 않는다.
        [Fact]
        public void PowerUpPackageRewardsAreRefusedUnbought()
        {
            Server.levelUpPackages["7"] = new LevelUpPackageInfoModel { normalRewardInfo = 127 };
            EnterLobby("7", throughPlatform: true);   // Reaper, 70 레벨
            PopupEventGrowupATKPower popup = OpenPowerUpPackage();
            EventGrowupATKPowerItem first = PowerRow(popup, 0);
            Assert.True(first.ButtonGet.activeSelf);
            int mails = ServerCharacter("7").mailList.Count;

            Click(first.ButtonGet);
            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.NeedBuy"), UnityEngine.Object.FindObjectOfType<Popup>().message);
            string refused = null;
            KritikaMobile.Network.NetworkManager.Instance.RequestAuto("Package/Get/Powerup/Reward", MessageData.Data("type", "powerup1", "power", 0), response => refused = "answered",
                error => { refused = error.Message; return true; });
            Frames();
            Assert.Equal("power-up package powerup1 not bought", refused);

            Click(popup.listButtons[0].gameObject);
            Assert.Contains(log, line => line == "Ralratia: purchase of store.powerup_package_1 not done: purchase not paid");
            Assert.Equal(mails, ServerCharacter("7").mailList.Count);
            Assert.Equal((0, 0), (Server.powerUpPackages["7/powerup1"].product, Server.powerUpPackages["7/powerup1"].powerUpPackageInfo));
            Assert.Equal(0, PlayerManager.Instance.currentCharacterInfo.powerUpPackageInfoModel1.product);
        }

        // 로비의 이달의 이벤트 버튼: 한 달의 여덟 기간이 네 상품 종류를 돈다 (1~3 일, 4~7 일 … 28 일부터). 처음엔 새 표시가 있고, 누르면 지워지고 이번 기간의
        // 이벤트 창이 그 종류의 상품 하나로 뜬다. 구매 버튼은 스토어에 그 상품을 사러 가고 창을 닫는다: 결제하지 않았다고 답하면 아무것도 오지 않는다.
        [Fact]
        public void TheMonthlyEventButtonOpensThisPeriodsWindowAndAnUnpaidBuyGivesNothing()
        {
            EnterLobby(throughPlatform: true);
            int day = TimeUtil.GetServerTime(Server.accountModel.timezoneRawOffset).Day, period = Array.FindIndex(new[] { 3, 7, 11, 15, 19, 23, 27, 31 }, end => day <= end);
            string type = new[] { "AWAKENING_POINT", "EQUIPMENT", "GOLD", "LAPIS" }[period % 4];
            EventCustomizedLobbyButton button = UILobbyManager.Instance.eventCustomizedButton.GetComponent<EventCustomizedLobbyButton>();
            Assert.True(button.gameObject.activeSelf && button.newIcon.activeSelf && button.iconList[period % 4].activeSelf);
            Assert.Equal("UI.EventCustomized.CUSTOMIZED_" + type + ".ButtonLabel", button.name.text);

            Click(button.gameObject);
            Assert.False(button.newIcon.activeSelf);
            PopupEventCustomized popup = Found<PopupEventCustomized>();
            Assert.True(popup.gameObject.activeSelf && popup.iconTypes[period % 4].activeSelf);
            Assert.Equal("UI.EventCustomized.CUSTOMIZED_" + type + ".Title", popup.TitleLabel.text);
            Assert.Equal(("customized_" + type.ToLower(), "9.99"), (popup.listButtons[0].ProductId, popup.listButtons[0].labelPrice.text));
            // 구매 버튼 (EventCustomizedbutton): 그 종류의 제목 글과 종류 그림 둘
            EventCustomizedbutton buy = (EventCustomizedbutton)popup.listButtons[0];
            Assert.Equal("UI.EventCustomized.CUSTOMIZED_" + type + ".0_Title", buy.labelTitle.text);
            Assert.Equal(new[] { "icon_CUSTOMIZED_" + type + "_01", "icon_CUSTOMIZED_" + type + "_02" }, buy.iconTypes.Select(icon => icon.spriteName));

            int mails = Server.accountMailList.Count;
            Click(popup.listButtons[0].gameObject);
            Assert.Contains("Ralratia: purchase of store.customized_" + type.ToLower() + " not done: purchase not paid", log);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal((1000, mails), (Server.accountModel.cash, Server.accountMailList.Count));
            Assert.True(PopupEventCustomized.IsAbleToPurchase(TimeUtil.GetServerTime(Server.accountModel.timezoneRawOffset), AccountManager.Instance.lastPurchaseWeeklyPackage));
        }

        [Fact]
        public void SpentStaminaEarnsTheStepRewardOnceAndMovesToTheNextStep()
        {
            // 보통 스테이지에 스태미나 40 을 썼다 (1 단계는 30).
            ServerCharacter("1").inventory.Add(new InventoryModel { id = 9001, itemId = StaticdataConstants.NormalStaminaEventTicket, count = 40, level = 1, equipPart = -1 });
            EnterLobby();
            int cash = Server.accountModel.cash;
            // 로비의 스테이지 모드 칸이 스테이지 선택 화면을 연다: 그 화면의 보통 스테이지 스태미나 소비 이벤트
            UnityEngine.Object.FindObjectsOfType<ModeListContents>().First(mode => mode.type == ModeListController.StageModeType.STAGEMODE).SendMessage("OnClick");
            RunUntil(() => UISelectStageModeManager.IsInit, 10, "the stage select screen");
            Frames();
            NormalStaminaEventController staminaEvent = Found<NormalStaminaEventController>();
            Assert.Equal("40/30", staminaEvent.comsumption.text);
            Assert.True(staminaEvent.buttonReward.GetComponent<UIButton>().isEnabled);

            Click(staminaEvent.buttonReward);

            // 1 단계 보상 (KCOIN 10) 을 받고 2 단계 (60) 로: 남은 10 으로는 받을 수 없다.
            InventoryModel ticket = ServerCharacter("1").inventory.Find(item => item.itemId == StaticdataConstants.NormalStaminaEventTicket);
            Assert.Equal((2, 10), (ticket.level, ticket.count));
            Assert.Equal(10, ServerCharacter("1").inventory.Find(item => item.itemId == "KCOIN").count);
            Assert.Equal(10, InventoryManager.Instance.GetCharacterTicketCount("KCOIN"));
            Assert.Equal("10/60", staminaEvent.comsumption.text);
            Assert.False(staminaEvent.buttonReward.GetComponent<UIButton>().isEnabled);
            Assert.Equal(cash, Server.accountModel.cash);

            // 다시 보낸 요청은 서버가 거절한다.
            staminaEvent.OnButtonRewardEvent();
            Frames();
            Assert.Equal((2, 10), (ticket.level, ticket.count));
            Assert.Equal(10, ServerCharacter("1").inventory.Find(item => item.itemId == "KCOIN").count);
        }
    }
}
