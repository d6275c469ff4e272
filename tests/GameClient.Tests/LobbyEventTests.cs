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

        void EnterLobby(string characterId = "1")
        {
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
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
            update.Hide();
            Frames();
            EventAttendRewardList[] days = Found<UIEventAttend>().AttendListParent.GetComponentsInChildren<EventAttendRewardList>();
            Assert.Equal(StaticDataManager.Instance.loginRewardData[Constants.DEFAULT_REWARD_MONTH].LoginRewardList.Count, days.Length);
            Assert.True(days.Single(day => day.name == "AttendRewardList_0").iconLine.activeSelf);
            Assert.False(days.Single(day => day.name == "AttendRewardList_1").iconLine.activeSelf);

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
            Found<PopupUpdateAttendReward>().Hide();
            Frames();
            Found<UIEventAttend>().Hide();
            Frames();
            PopupReturnAccountReward popup = Found<PopupReturnAccountReward>();
            Assert.True(popup.rewardList[0].selected.gameObject.activeSelf);
            Assert.False(popup.rewardList[1].received.gameObject.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Popup.Return.Reward.Attend"), 1, 6), popup.attendLabel.text);
        }

        PopupEventGrowupLevel growup;

        // 레벨업 성장 패키지 창: 로비가 (구매 팝업을 닫은 뒤) 여는 것처럼 연다.
        void OpenLevelUpPackage()
        {
            growup = (PopupEventGrowupLevel)LimitedPackageManager.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventGrowupLevel);
            Frames();
        }

        EventGrowupLeftItem Normal(int level) => growup.leftGrid.GetComponentsInChildren<EventGrowupLeftItem>(true).Single(row => row.level == level);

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

            Assert.False(Normal(35).ButtonGet.activeSelf);   // 아직 닿지 않은 레벨
            growup.ClickNormalReceive(15);   // 받은 것을 다시
            Frames();
            growup.ClickNormalReceive(35);
            Frames();
            // 특별 보상은 패키지를 사야 받는다.
            growup.rightGrid.GetComponentsInChildren<EventGrowupRightItem>(true).Single(row => row.level == 15).OnClickReceiveBtn();
            Frames();

            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUP.NeedBuy"), UnityEngine.Object.FindObjectsOfType<Popup>().Last().message);
            Assert.Equal(mails, ServerCharacter("1").mailList.Count);
            Assert.Equal((0x40, 0), (Server.levelUpPackages["1"].normalRewardInfo, Server.levelUpPackages["1"].specialRewardInfo));
        }

        // 공격력 성장 패키지는 70 레벨에 레벨업 패키지의 일반 보상을 모두 받은 뒤에 열리고, 보상은 패키지를 사야 받는다.
        [Fact]
        public void PowerUpPackageRewardsAreRefusedUnbought()
        {
            ServerCharacter("1").level = 70;
            Server.levelUpPackages["1"] = new LevelUpPackageInfoModel { normalRewardInfo = 127 };
            EnterLobby("1");
            var popup = (PopupEventGrowupATKPower)LimitedPackageManager.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventGrowupATKPower);
            Frames();
            Assert.Equal(1, popup.popupIndex);
            EventGrowupATKPowerItem first = popup.ScrollGrid.GetComponentsInChildren<EventGrowupATKPowerItem>(true).Single(row => row.idx == 0);
            Assert.True(first.ButtonGet.activeSelf);
            int mails = ServerCharacter("1").mailList.Count;

            Click(first.ButtonGet);
            Assert.Equal(Locale.Locale.Localize("UI.EventCustomized.CUSTOMIZED_GROWUPPOWER.NeedBuy"), UnityEngine.Object.FindObjectOfType<Popup>().message);
            string refused = null;
            KritikaMobile.Network.NetworkManager.Instance.RequestAuto("Package/Get/Powerup/Reward", MessageData.Data("type", "powerup1", "power", 0), response => refused = "answered",
                error => { refused = error.Message; return true; });
            Frames();
            Assert.Equal("power-up package powerup1 not bought", refused);
            Assert.Equal(mails, ServerCharacter("1").mailList.Count);
            Assert.Equal(0, Server.powerUpPackages["1/powerup1"].powerUpPackageInfo);
        }

        // 스테이지 선택 화면 (로비의 스테이지 모드 칸이 연다) 의 스태미나 소비 이벤트 (NormalStaminaEventController): 그 씬이 주는 대로 만든다.
        NormalStaminaEventController StaminaEvent()
        {
            GameObject root = new GameObject("NormalStaminaEvent");
            root.SetActive(false);
            NormalStaminaEventController controller = root.AddComponent<NormalStaminaEventController>();
            T Part<T>(string name) where T : Component
            {
                GameObject go = new GameObject(name);
                go.transform.parent = root.transform;
                return go.GetComponent<T>() ?? go.AddComponent<T>();
            }
            controller.staminaEventTooltip = Part<Transform>("Tooltip").gameObject;
            controller.buttonReward = Part<UIButton>("Button_Reward").gameObject;
            controller.buttonReward.AddComponent<BoxCollider>();
            controller.buttonReward.GetComponent<UIButton>().onClick.Add(new EventDelegate(controller, "OnButtonRewardEvent"));
            controller.slider = Part<UISlider>("Slider");
            controller.level = Part<UILabel>("Label_Level");
            controller.comsumption = Part<UILabel>("Label_Consumption");
            controller.itemSlot = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/ItemSlot"))).GetComponent<ItemSlot>();
            root.SetActive(true);
            Frames();
            return controller;
        }

        [Fact]
        public void SpentStaminaEarnsTheStepRewardOnceAndMovesToTheNextStep()
        {
            // 보통 스테이지에 스태미나 40 을 썼다 (1 단계는 30).
            ServerCharacter("1").inventory.Add(new InventoryModel { id = 9001, itemId = StaticdataConstants.NormalStaminaEventTicket, count = 40, level = 1, equipPart = -1 });
            EnterLobby();
            int cash = Server.accountModel.cash;
            UnityEngine.Object.FindObjectsOfType<ModeListContents>().First(mode => mode.type == ModeListController.StageModeType.STAGEMODE).SendMessage("OnClick");
            Frames();
            NormalStaminaEventController staminaEvent = StaminaEvent();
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
