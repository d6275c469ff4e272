using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Difficulty = StageData.StageDifficultyType;

namespace GameClient.Tests
{
    // 로비의 모험 버튼으로 연 스테이지 선택 화면 (SelectStageMode, UISelectStageModeManager): 에피소드와 스테이지와 난이도를 고르고,
    // 버프와 도우미를 골라 시작하면 오프라인 서버의 Stage/Start 가 스태미나를 받고 게임이 그 스테이지의 씬을 읽는다.
    public class StageSelectTests : StageTest
    {
        readonly List<string> scenes = new List<string>();

        static UISelectStageModeManager Screen => UISelectStageModeManager.Instance;

        static PopupSelectStage StagePopup => Screen.PopupSelectStage;

        // 캐릭터가 가진 스테이지 라이센스 (서버의 계정): difficulty 까지 열렸고 clearEasy 면 쉬움을 깼다.
        void License(string characterId, string stageId, Difficulty difficulty, bool clearEasy = false)
        {
            ServerCharacter(characterId).stageLicense.Add(new StageLicenseModel { stageId = stageId, diffcult = difficulty, clearEasy = clearEasy });
        }

        // 로비의 모험 버튼 (ModeListContents.OnClick → UILobbyManager.UI_EnterModeType) 으로 스테이지 선택 화면에 간다.
        void OpenStageSelect(string characterId)
        {
            LogInAndSelect(characterId);
            Scenes.BuildScenes(scenes.Add);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.UI_EnterModeType(ModeListController.StageModeType.STAGEMODE);
            RunUntil(() => UISelectStageModeManager.IsInit, 10, "the stage select screen");
            Frames();
        }

        static void Click(Component button) => button.SendMessage("OnClick");

        // 보이는 버튼만 누를 수 있다
        static void Press(Component popup, string button)
        {
            Transform pressed = popup.transform.Find(button);
            Assert.True(pressed.gameObject.activeInHierarchy, button + " is not shown");
            Click(pressed);
        }

        // 지도의 스테이지 아이콘 (stageIconPrefab 으로 만든 것)
        static List<StageListIconContents> Icons => Screen.stageListRoot.GetComponentsInChildren<StageListIconContents>().ToList();

        // 화면의 "Root Panel" 에 뜬 메시지 상자의 글을 읽고 닫는다 (확인, 두 버튼이면 아니오).
        static string TakePopup()
        {
            Popup popup = Screen.GetComponentsInChildren<Popup>().Last();
            string text = popup.labelMessage.text;
            Click(popup.oneButton.activeSelf ? popup.oneButton.transform.Find("Button_Confirm") : popup.buttonNo.transform);
            Frames(1);
            return text;
        }

        static string Shown(string key, params object[] values) => "[322314]" + string.Format(Locale.Locale.Localize(key), values) + "[-]";

        static StageBuffListContents Buff(string shopId) => StagePopup.StageBuffListController.buffList.Select(slot => slot.GetComponent<StageBuffListContents>()).First(slot => slot.uniqueId == shopId);

        [Fact]
        public void AStageChosenOnTheMapStartsWithItsBuffHelperAndStaminaFactorAndLoadsItsScene()
        {
            Server.accountModel.nmBooster = true;   // 스태미나 배수 2, 3 배
            Server.modeRecords.friends["7"] = new List<string> { "2" };
            Server.modeRecords.friends["2"] = new List<string> { "7" };
            OpenStageSelect("7");   // Reaper, 70 레벨: 첫 에피소드를 다 깼다

            // 지도: 마지막 스테이지가 없으니 첫 에피소드
            Assert.Equal("UI.Episode.RG01.Name", Screen.labelEpisodeName.text);
            Assert.Equal(new[] { "01", "02" }, Icons.Select(icon => icon.labelIndex.text));
            Assert.Equal(new[] { false, false }, Icons.Select(icon => icon.iconStageLock.activeSelf));

            Click(Icons[0]);
            Frames();
            Assert.True(StagePopup.gameObject.activeSelf);
            // 다 깼으니 가장 높은 어려움이 골라져 있다
            Assert.True(StagePopup.buttonHard.value);
            Assert.False(StagePopup.iconLockHard.activeSelf);
            Assert.True(StagePopup.StartButton.activeSelf);
            Click(Screen.UseStaminaController.useStaminaList[2]);   // 3 배: 그 배수의 도움말이 뜨고, 누르면 닫힌다
            Assert.Equal("3", StagePopup.labelStaminaCnt.text);
            GameObject tooltip = Screen.UseStaminaController.useStaminaTooltip;
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.UseStamina_3"), tooltip.GetComponentInChildren<UILabel>().text);
            Click(tooltip.transform);
            Assert.False(tooltip.activeSelf);
            Click(Buff("StageBuff_Guard").checkBuff);               // 가지지 않은 캐시 버프: 시작할 때 산다
            Press(StagePopup, "Button_GameStart");
            Frames();

            // 도우미 고르기: 친구 Ripper 를 고르고 시작한다
            PopupSelectStriker striker = Screen.PopupSelectStriker;
            Assert.True(striker.gameObject.activeSelf);
            StrickerListContents ripper = striker.GetComponentsInChildren<StrickerListContents>().Single();
            Assert.Equal("Ripper", ripper.labelName.text);
            Click(ripper.buttonSelect);
            Press(striker, "Button_GameStart");
            Frames();

            Assert.Equal("RG01_St01", Application.loadedLevelName);
            Assert.Equal("RG01_St01", StageManager.Instance.CurrentStageID);
            Assert.Equal(Difficulty.HARD, StageManager.Instance.CurrentDifficulty);
            Assert.Equal("2", StageManager.Instance.currentStriker.Id);
            Assert.Equal(3, ScoreManager.Instance.keyFactor);
            Assert.Equal("StageBuff_ArmorUp", Assert.Single(PlayerManager.Instance.UseStageBuffList).id);
            // 스태미나: Fatigue 1 × 3, 캐시: 버프 값 20
            Assert.Equal((47, 47), (ServerCharacter("7").stamina, PlayerManager.Instance.currentCharacterInfo.stamina));
            Assert.Equal((980, 980), (Server.accountModel.cash, AccountManager.Instance.Cash));
        }

        // 스테이지 팝업의 시작 버튼이 거절하는 것: 스태미나 (배수까지), 레벨 (MinimumLevelToGetLicense), 지옥의 레벨, 라이센스. 거절하면 보내지 않는다.
        [Fact]
        public void TheStagePopupRefusesShortStaminaLowLevelHellBelowItsLevelAndAMissingLicence()
        {
            ServerCharacter("1").stamina = 4;
            License("1", "RG02_St01", Difficulty.HARD, clearEasy: true);
            License("1", "RG02_St02", Difficulty.EASY);
            Server.accountModel.nmBooster = true;
            OpenStageSelect("1");

            // 에피소드 목록에서 두 번째 에피소드로
            Click(Screen.GetComponentsInChildren<WorldListIconContents>().First(icon => icon.epId == "RG02"));
            Frames();
            Assert.Equal("UI.Episode.RG02.Name", Screen.labelEpisodeName.text);
            Assert.Equal(new[] { "RG02_St01", "RG02_St02" }, StaticDataManager.Instance.episodeInfo["RG02"].stageList);
            Assert.Equal(2, Icons.Count);

            Click(Icons[1]);   // RG02_St02: 40 레벨
            Frames();
            Press(StagePopup, "Button_GameStart");
            Assert.Equal(UISelectStageModeManager.PopupType.MinimumLevelToGetLicense, Screen.popupType);
            Assert.Equal(Shown("UI.SelectStage.MinimumLevelToGetLicense", 40), TakePopup());
            Press(StagePopup, "Button_Close");

            Click(Icons[0]);   // RG02_St01: 지옥은 70 레벨, 3 배 스태미나는 9
            Frames();
            Click(StagePopup.buttonHell);
            Assert.True(StagePopup.StartButton.activeSelf);
            Press(StagePopup, "Button_GameStart");
            Assert.Equal(UISelectStageModeManager.PopupType.NotHaveStageLicense, Screen.popupType);
            Assert.Equal(Shown("UI.SelectStage.HELL.RG01_St06.NotNecessaryLv", StageManager.HELl_NECESSARY_LEVEL), TakePopup());
            Click(Screen.UseStaminaController.useStaminaList[2]);
            Press(StagePopup, "Button_GameStart");
            Assert.Equal(UISelectStageModeManager.PopupType.NotEnoughStamina, Screen.popupType);
            TakePopup();
            Press(StagePopup, "Button_Close");

            // 라이센스가 없는 스테이지는 시작 버튼이 꺼져 있고, 꺼진 버튼은 앞 스테이지를 깨라고 한다
            Click(Screen.GetComponentsInChildren<WorldListIconContents>().First(icon => icon.epId == "RG01"));
            Frames();
            Click(Icons[1]);   // RG01_St02
            Frames();
            Assert.False(StagePopup.StartButton.activeSelf);
            Assert.True(StagePopup.StartButtonDisabled.activeSelf);
            Press(StagePopup, "Button_GameStart_Disabled");
            Assert.Equal(UISelectStageModeManager.PopupType.NotHaveStageLicense, Screen.popupType);
            TakePopup();

            Assert.Equal(StaticdataConstants.SELECT_STAGE, scenes.Last());
            Assert.Equal(4, ServerCharacter("1").stamina);
            Assert.DoesNotContain(log, line => line.Contains("Stage/Start"));
        }

        // 자동 시작 (도우미 창의 자동 시작 → 설정의 시작) 으로 첫 스테이지를 시작해 깨고 클리어 화면을 연다 (그 뒤로는 아무것도 누르지 않는다)
        void AutoStartAndClearTheFirstStage(string characterId)
        {
            OpenStageSelect(characterId);
            Click(Icons[0]);
            Frames();
            Press(StagePopup, "Button_GameStart");
            Frames();
            Press(Screen.PopupSelectStriker, "Button_AutoStart");
            Press(Screen.PopupSelectStriker.autoStartController, "Button_Close");   // 설정의 닫기: 자동 시작 없이 닫힌다, 다시 연다
            Assert.False(Screen.PopupSelectStriker.autoStartController.gameObject.activeSelf || InventoryOverflowManager.Instance.AutoStart);
            Press(StagePopup, "Button_GameStart");
            Frames();
            Press(Screen.PopupSelectStriker, "Button_AutoStart");
            Press(Screen.PopupSelectStriker.autoStartController, "Button_Start");
            UntilTheStage("RG01_St01");
            Assert.True(InventoryOverflowManager.Instance.AutoStart);
            PlayToTheClear();
        }

        // 자동 시작: 깬 뒤 아무것도 누르지 않아도 클리어 화면과 보상 화면의 강제 터치 글이 1 초를 세고 화면을 넘기고, 상자 하나를 고르고, 두 번째는
        // 넘긴다. 마지막 단계에서 (빠른 시작을 누르고) 스테이지 선택을 거쳐 같은 스테이지를 스스로 다시 시작한다 (스태미나를 쓴다).
        [Fact]
        public void AutoStartStartsTheSameStageAgainByItselfAfterItsClear()
        {
            AutoStartAndClearTheFirstStage("3");   // Scythe, 15 레벨: 첫 스테이지의 쉬움
            GameObject force = UIStageManager.Instance.clearController.forceLabel;
            RunUntil(() => force.activeSelf, 300, "the clear screen's countdown");
            Frames(1);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Stage.ForceSelect"), "[ffff00]1[-]"), force.GetComponent<UILabel>().text);

            RunUntil(() => scenes.Count(scene => scene == "RG01_St01") == 2, 600, "the stage started again");
            UntilTheStage("RG01_St01");
            Assert.Equal(new[] { StaticdataConstants.SCENE_LOBBY, StaticdataConstants.SELECT_STAGE, "RG01_St01", StaticdataConstants.LOADING_STAGE,
                StaticdataConstants.SELECT_STAGE, "RG01_St01", StaticdataConstants.LOADING_STAGE }, scenes);
            Assert.True(InventoryOverflowManager.Instance.AutoStart);
            Assert.Equal((48, 48), (ServerCharacter("3").stamina, PlayerManager.Instance.currentCharacterInfo.stamina));   // 두 판의 스태미나 (Fatigue 1 씩)
        }

        // 스태미나가 모자라면 서버가 자동 시작을 거절해 (화면의 스태미나 확인 없이 보낸다) 자동 시작이 멈추고 스테이지 선택에 머문다.
        [Fact]
        public void AutoStartStopsOnTheStageSelectWhenTheServerRefusesItForStamina()
        {
            ServerCharacter("3").stamina = 1;
            AutoStartAndClearTheFirstStage("3");
            Assert.Equal(0, ServerCharacter("3").stamina);

            RunUntil(() => log.Exists(line => line.StartsWith("[Error] Request Stage/Start failed: " + KritikaMobile.Network.Mock.MockStageNetworkHandler.ERROR_NOT_ENOUGH_STAMINA)), 600, "the refused start");
            Frames(5);
            Assert.False(InventoryOverflowManager.Instance.AutoStart);
            Assert.Equal(StaticdataConstants.SELECT_STAGE, scenes.Last());
            Assert.Equal(0, ServerCharacter("3").stamina);
        }

        // 마지막 스태미나로 깬 뒤의 빠른 시작: 스테이지 선택 화면이 확인 없이 보내고, 서버의 거절 (20023) 은 화면이 맡기지 않으니
        // 네트워크의 기본 처리가 그 코드를 메시지 상자 하나로 보인다.
        [Fact]
        public void FastStartWithNoStaminaLeftShowsTheServersRefusalWithItsCode()
        {
            ServerCharacter("3").stamina = 1;
            OpenStageSelect("3");
            Click(Icons[0]);
            Frames();
            Press(StagePopup, "Button_GameStart");
            Frames();
            Press(Screen.PopupSelectStriker, "Button_GameStart");
            UntilTheStage("RG01_St01");
            PlayToTheClear();
            PassTheSecondBox();
            Press("Button_FastStart");   // 처음 누름은 도움말
            Press("Button_FastStart");
            RunUntil(() => UISelectStageModeManager.IsInit && Screen.GetComponentInChildren<Popup>() != null, 10, "the refused fast start");

            Assert.Equal(0, ServerCharacter("3").stamina);
            Assert.Single(Screen.GetComponentsInChildren<Popup>());
            Assert.Equal(Shown("UI.Error.ErrorWithCode", KritikaMobile.Network.Mock.MockStageNetworkHandler.ERROR_NOT_ENOUGH_STAMINA), TakePopup());
            Assert.Empty(Screen.GetComponentsInChildren<Popup>());   // 확인이 상자를 닫는다
            Assert.Equal(StaticdataConstants.SELECT_STAGE, scenes.Last());
        }

        // 가진 것이 없는 버프와 마오 지원 티켓은 값을 치를 골드·캐시가 있어야 고를 수 있다.
        [Fact]
        public void ABuffOrSupportTicketBeyondTheGoldOrCashHeldIsRefused()
        {
            ServerCharacter("2").gold = 500;
            Server.accountModel.cash = 10;
            OpenStageSelect("2");
            Click(Icons[0]);
            Frames();

            // 부스터가 없으면 2 배는 잠겨 있다: 도움말만 뜨고 배수는 그대로
            Click(Screen.UseStaminaController.useStaminaList[1]);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.CloseUseStamina_2"), Screen.UseStaminaController.useStaminaTooltip.GetComponentInChildren<UILabel>().text);
            Assert.Equal(1, Screen.selectedUseStaminaIndex);

            Click(Buff("StageBuff_Test").checkBuff);    // 골드 1000
            Assert.Equal(Shown("UI.SelectStage.NotEnoughGold"), TakePopup());
            Click(Buff("StageBuff_Guard").checkBuff);   // 캐시 20
            Assert.Equal(Shown("UI.SelectStage.NotEnoughCash"), TakePopup());
            Assert.False(Buff("StageBuff_Test").checkBuff.value);
            Assert.False(Buff("StageBuff_Guard").checkBuff.value);
            Assert.Empty(Screen.GetSelectedBuffList());

            // 마오 지원 티켓 하나 (2000 골드)
            MaoSupportController mao = StagePopup.maoSupport.GetComponent<MaoSupportController>();
            Click(mao.stateObject[0].transform.Find("Button_BuyMaoSupport"));
            PopupBuyMaoSupport buy = mao.GetComponentInChildren<PopupBuyMaoSupport>();
            Click(buy.GetComponentsInChildren<UIButton>()[0]);
            Assert.Equal(Shown("UI.SelectStage.NotEnoughRequestGold"), TakePopup());
            Click(buy.transform.Find("Button_Close"));
            Assert.False(buy.gameObject.activeSelf);

            Assert.Equal((500, 10), (ServerCharacter("2").gold, Server.accountModel.cash));
            Assert.DoesNotContain(log, line => line.Contains("Shop/Stage/Buff/Purchase"));
        }

        // 마오 지원: 팝업에서 티켓을 다 채워 사면 (Shop/Stage/Buff/Purchase) 시작할 수 있고 (StartSupport), 그 뒤의 스테이지는 마오 지원을 받는다.
        [Fact]
        public void BuyingTheSupportTicketsFullLetsTheSupportStartAndTheNextStageRunsWithIt()
        {
            OpenStageSelect("1");
            Click(Icons[0]);
            Frames();
            MaoSupportController mao = StagePopup.maoSupport.GetComponent<MaoSupportController>();
            int full = StaticDataManager.Instance.itemInfo[Constants.ITEM_MAO_SUPPORT_TICKET].MaxStackCount;
            int price = StaticDataManager.Instance.constants.MaoSupportGoldPrice;
            Assert.Equal("(0/" + full + ")", mao.labelItemCount.text);
            Press(mao.stateObject[0].transform, "Button_Help");   // 도움말: 누르면 닫힌다
            Assert.Equal((true, string.Format(Locale.Locale.Localize("UI.SelectStage.MaoSupportTooltipDeactivated"), full)), (mao.deactivatedTooltip.activeSelf, mao.deactivatedTooltipLabel.text));
            Click(mao.deactivatedTooltip.transform);
            Assert.False(mao.deactivatedTooltip.activeSelf);

            Click(mao.stateObject[0].transform.Find("Button_BuyMaoSupport"));
            PopupBuyMaoSupport buy = mao.GetComponentInChildren<PopupBuyMaoSupport>();
            Click(buy.GetComponentsInChildren<UIButton>()[1]);   // 다 채우기
            Frames();

            Assert.Equal((110000 - price * full, 110000 - price * full), (ServerCharacter("1").gold, PlayerManager.Instance.gold));
            Assert.Equal(full, Server.accountModel.petTicketList.Find(m => m.itemId == Constants.ITEM_MAO_SUPPORT_TICKET).count);
            Assert.Equal(full, InventoryManager.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_MAO_SUPPORT_TICKET));
            Assert.True(mao.stateObject[1].activeSelf);   // 준비

            Click(mao.buttonActivate);
            Frames();
            Assert.True(mao.stateObject[2].activeSelf);   // 켜짐
            Press(mao.stateObject[2].transform, "Button_Help");
            Assert.True(mao.activatedTooltip.activeSelf);
            Assert.True(AccountManager.Instance.isUsingMaoSupport);
            Assert.Equal(0, InventoryManager.Instance.GetAccountKeyOrTicketCount(Constants.ITEM_MAO_SUPPORT_TICKET));

            Press(StagePopup, "Button_GameStart");
            Frames();
            Press(Screen.PopupSelectStriker, "Button_GameStart");
            Frames();
            Assert.Equal("RG01_St01", Application.loadedLevelName);
            Assert.True(StageManager.Instance.isUsingMaoSupport);
            // 스테이지의 플레이어는 마오 지원 버프 (MaoSupportBuff: 경험치 보너스) 를 받고, 화면에 마오 지원 표시가 켜진다
            PlayerManager player = PlayerManager.Instance;
            RunUntil(() => player.Player != null && player.Player.playerController != null && UIStageManager.IsInit, 20, "the stage");
            Frames(5);
            PlayerController me = player.Player.playerController;
            Assert.Contains(me.GetComponent<BuffController>().CurrentBuffObjectList, buff => buff.buffId == StaticdataConstants.MAO_SUPPORT_BUFF);
            StaticData.BaseStatusBuff bonus = (StaticData.BaseStatusBuff)StaticDataManager.Instance.buff[StaticdataConstants.MAO_SUPPORT_BUFF].LevelList[0].StateList[0];
            Assert.Equal(player.PlayerStatus.SubExpBonusRate + bonus.BonusSubExpRate, me.SubExpBonusRate, 0.0001f);
            Assert.True(GameObject.Find("MaoBuff").activeSelf);
        }

        // 월드맵 (WorldMap): 에피소드마다 진행 (깬 스테이지 / 스테이지) 을 보이고, 가운데의 열린 에피소드를 누르면 그 첫 스테이지로 스테이지 선택 화면을 연다.
        // 그 화면: 보스 스테이지 아이콘의 팁 버튼은 누르고 있는 동안 팁을 보이고, 스태미나 소비 이벤트의 도움말 버튼은 도움말을 띄운다 (누르면 닫힌다).
        [Fact]
        public void TheWorldMapOpensAnOpenEpisodeOnItsFirstStageWhoseBossTipAndStaminaEventHelpOpenAndClose()
        {
            LogInAndSelect("7");   // Reaper: 두 에피소드를 다 깼다
            Scenes.BuildScenes(scenes.Add);
            SceneLoader.Load(StaticdataConstants.SCENE_WORLDMAP);   // UISelectStageManager 의 Button_WorldMap
            RunUntil(() => UIWorldMapManager.IsInit, 10, "the world map");
            Frames(10);
            List<WorldMapListContents> cards = UIWorldMapManager.Instance.GetComponentsInChildren<WorldMapListContents>().ToList();
            Assert.Equal(new[] { "RG01", "RG02" }, cards.Select(card => card.stageId));
            Assert.Equal(new[] { "2 / 2", "2 / 2" }, cards.Select(card => card.Info.transform.Find("Label_Cont").GetComponent<UILabel>().text));
            Assert.All(cards, card => Assert.Equal(UIWorldMapManager.State.Open, card.state));

            Click(cards[1]);   // 가운데로
            Frames(10);
            Assert.Equal("UI.Episode.RG02.Name", UIWorldMapManager.Instance.worldMapListController.selectWorldTitle.text);
            Click(cards[1]);
            RunUntil(() => UISelectStageModeManager.IsInit, 10, "the stage select screen");
            Frames();

            Assert.Equal("UI.Episode.RG02.Name", Screen.labelEpisodeName.text);
            Assert.Equal("RG02_St01", Screen.stageId);

            StageListIconContents boss = Icons[0];   // RG02_St01: 보스 스테이지
            Assert.True(boss.buttonTip.activeSelf && !boss.tipInfo.activeSelf);
            boss.buttonTip.SendMessage("OnPress", true);
            Assert.True(boss.tipInfo.activeSelf);
            boss.buttonTip.SendMessage("OnPress", false);
            Assert.False(boss.tipInfo.activeSelf);
            NormalStaminaEventController staminaEvent = Screen.GetComponentInChildren<NormalStaminaEventController>();
            Click(staminaEvent.transform.Find("Button_Help"));
            Assert.True(staminaEvent.staminaEventTooltip.activeSelf);
            Click(staminaEvent.staminaEventTooltip.transform);
            Assert.False(staminaEvent.staminaEventTooltip.activeSelf);
        }

        [Fact]
        public void ALockedEpisodeOnTheWorldMapDoesNotOpen()
        {
            LogInAndSelect("1");
            Scenes.BuildScenes(scenes.Add);
            SceneLoader.Load(StaticdataConstants.SCENE_WORLDMAP);
            RunUntil(() => UIWorldMapManager.IsInit, 10, "the world map");
            Frames(10);
            WorldMapListContents locked = UIWorldMapManager.Instance.GetComponentsInChildren<WorldMapListContents>().First(card => card.stageId == "RG02");
            Assert.Equal(UIWorldMapManager.State.Lock, locked.state);

            Click(locked);
            Frames(10);
            Click(locked);
            Frames();
            Assert.Equal(StaticdataConstants.SCENE_WORLDMAP, scenes.Last());
        }

        // 엘리트 지도의 첫 에피소드 아이콘
        static EliteStageListIconContents FirstEliteIcon => Screen.GetComponentsInChildren<EliteStageListIconContents>().First(icon => icon.name == "EliteStage_0");

        // 엘리트 스테이지: 엘리트 라이센스 (RG10_St09 지옥 클리어) 가 있으면 시작하고, 그 씬의 NPC 들과 보스를 쓰러뜨려 깨면 엘리트 클리어 화면이 뜨고
        // 엘리트 끝 (Stage/Elite/Finish) 이 클리어 골드를 주고 보상 상자를 빈 칸에 넣어 그 화면의 보상으로 보인다. 화면을 누르면 스테이지 선택으로 가고,
        // 그 칸에 상자와 남은 시간이 보인다. 칸을 누르면 시간을 끝낼지 묻고 (동 상자는 골드로), 아니오면 그대로, 예면 값을 내고 열 수 있게 된다. 다시 누르면 상자를 받는다.
        [Fact]
        public void AnEliteStageStartsWithTheEliteLicenceAndItsClearPutsARewardBoxInASlotThatOpens()
        {
            OpenStageSelect("7");   // Reaper, 70 레벨: RG10_St09 를 지옥까지 깼다
            EliteStageListIconContents icon = FirstEliteIcon;
            Assert.False(icon.iconLock.activeSelf);

            Click(icon);
            Frames();
            PopupSelectEliteStage popup = Screen.PopupSelectEliteStage;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("UI.Stage.ELITE_Ep01.Name", popup.labelStageName.text);
            Press(popup, "Button_GameStart");
            UntilTheStage("ELITE_Ep01");
            Assert.True(StageManager.Instance.IsSelectEliteStage);
            Assert.Equal(50 - 5, ServerCharacter("7").stamina);

            PlayToTheClear();
            EliteStageClearController clear = UIStageManager.Instance.EliteStageClearController;
            string box = Server.modeRecords.eliteSlots["7"][0].itemId;
            Assert.Equal("EliteBox01_BronzeBox", box);
            Assert.Equal(box, clear.clearItem.itemSlotInfo.itemData.Id);
            Assert.Equal(("5000", 5500000 + 5000), (clear.labelGoldValue.text, ServerCharacter("7").gold));   // 클리어 골드 (쉬움의 보상 비율 1), 드롭 규칙이 없어 주운 골드는 없다
            Press(clear, "TouchArea");
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SELECT_STAGE, 10, "the stage select");
            Frames();

            // 칸 0: 동 상자, 3 시간에서 줄어드는 시간, 그 시간을 끝내는 골드 (EliteStageBox 의 SealedOffGold)
            EliteStageRewardBox slot = Screen.eliteRewardBoxList[0];
            Assert.Equal((true, "randombox_bronze", "Ep.1"), (slot.iconBox.gameObject.activeSelf, slot.iconBox.spriteName, slot.labelEpIndex.text));
            Assert.StartsWith("2:59:5", slot.lebelTimer.text);
            Assert.Equal((true, true, "3,000"), (slot.iconLock.activeSelf, slot.iconGold.activeSelf, slot.labelCashValue.text));
            Assert.False(Screen.eliteRewardBoxList[1].iconBox.gameObject.activeSelf);

            Click(slot);
            Assert.Equal(Shown("UI.SelectStage.EliteSlot.SealedOff", 3000), TakePopup());   // 아니오
            Assert.Equal((box, 5505000), (Server.modeRecords.eliteSlots["7"][0].itemId, ServerCharacter("7").gold));
            Click(slot);
            Click(Screen.GetComponentsInChildren<Popup>().Last().buttonYes);
            Frames();
            Assert.Equal((5505000 - 3000, 5505000 - 3000), (ServerCharacter("7").gold, Player.gold));
            Assert.Equal((false, true), (slot.iconLock.activeSelf, slot.labelOpen.gameObject.activeSelf));

            // 열린 상자를 누르면 상자가 인벤토리로 온다 (클라이언트와 서버), 칸은 빈다
            Click(slot);
            Frames();
            Assert.Null(Server.modeRecords.eliteSlots["7"][0].itemId);
            Assert.Equal(1, ServerCharacter("7").inventory.Find(item => item.itemId == box).count);
            Assert.Equal(1, InventoryManager.Instance.GetCharacterTicketCount(box));
            Assert.False(slot.iconBox.gameObject.activeSelf);
        }

        [Fact]
        public void AnEliteStageWithoutTheEliteLicenceDoesNotStart()
        {
            OpenStageSelect("1");
            EliteStageListIconContents icon = FirstEliteIcon;
            Assert.True(icon.iconLock.activeSelf);

            Click(icon);
            Frames();
            PopupSelectEliteStage popup = Screen.PopupSelectEliteStage;
            Assert.False(popup.StartButton.activeSelf);
            Press(popup, "Button_GameStart_Disabled");
            Assert.Equal(UISelectStageModeManager.PopupType.NotHaveStageLicense, Screen.popupType);
            TakePopup();
            Assert.Equal(StaticdataConstants.SELECT_STAGE, scenes.Last());
            Assert.Equal(50, ServerCharacter("1").stamina);
        }

        // 오늘의 요일 던전 (TodayStageInfo 에서 Weekdays 가 오늘인 스테이지)
        static string TodayStage => StaticDataManager.Instance.todayStageInfo.TodayStageList.First(id =>
            TimeUtil.parseWeekdays(StaticDataManager.Instance.stageInfo[id].Weekdays).Contains(System.DateTime.UtcNow.DayOfWeek));

        // 요일 던전 버튼: 오늘의 던전을 고른 팝업이 열리고, 무료 입장이 남았으면 시작한다 (스태미나 Fatigue, 오늘 들어간 수). 그 씬의 NPC 들과 보스를
        // 쓰러뜨려 깨면 Player/Character/Update 가 던전의 클리어 골드 (보통의 보상 비율 1.2) 를 주고 그 난이도를 깬 것으로 적는다.
        [Fact]
        public void TheDayDungeonButtonOpensTodaysDungeonAndAFreeEntryIsPlayedToItsClear()
        {
            OpenStageSelect("1");
            Click(Screen.transform.Find("Button_DayDungeon"));
            Frames();
            PopupDayDungeonSelect popup = Screen.PopupDayDungeonSelect;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(TodayStage, Screen.stageId);
            Assert.Equal("3/3", popup.labelStageCount.text);
            Click(popup.difficultyButtonList[1]);   // 보통
            Press(popup, "Button_GameStart");
            UntilTheStage(TodayStage);

            Assert.Equal(Difficulty.NORMAL, StageManager.Instance.CurrentDifficulty);
            Assert.Equal(50 - StaticDataManager.Instance.stageInfo[TodayStage].Fatigue, ServerCharacter("1").stamina);
            Assert.Equal(1, Server.accountModel.todayStageCount);
            Assert.True(Server.accountModel.enableTodayStage);
            Assert.Equal(1000, Server.accountModel.cash);

            PickTheRewardBoxes("1", TodayStage, () =>
            {
                PlayToTheClear();
                Assert.Equal(110000 + 3600, ServerCharacter("1").gold);   // 클리어 골드 3000 × 1.2, 드롭 규칙이 없어 주운 골드는 없다
                Assert.True(Player.GetStageLicense(TodayStage).clearNormal);
            });
        }

        // 클라이언트 가방과 서버의 그 아이템 수
        (int, int) Held(string characterId, string itemId) =>
            (InventoryManager.Instance.GetAll(ItemData.InventoryTabType.EQUIPMENT_TAB).Where(slot => slot.itemData.Id == itemId).Sum(slot => (int)slot.StackCount),
             ServerCharacter(characterId).inventory.Where(item => item.itemId == itemId).Sum(item => item.count));

        // 스테이지를 깨면 보상 화면의 상자 셋에 그 스테이지의 드롭 보상 셋이 들어간다. 고른 상자는 첫 보상 (클리어와 함께 받았다),
        // 캐시로 고른 두 번째 상자는 둘째 보상이다. 받은 것은 클라이언트와 서버에 있다.
        void PickTheRewardBoxes(string characterId, string stageId, System.Action playToTheClear)
        {
            List<DropRewardInfo.DropItemInfo> rewards = StaticDataManager.Instance.dropRewardInfo.Get(stageId, StageManager.Instance.CurrentDifficulty).DropInfos;
            (int, int) first = Held(characterId, rewards[0].Id), second = Held(characterId, rewards[1].Id);
            int cash = Server.accountModel.cash;
            playToTheClear();

            OpenTheRewardBoxes();
            SelectRewardController screen = UIStageManager.Instance.selectRewardController;
            Assert.Equal(rewards.Select(row => row.Id), screen.Items.Select(item => item.GetComponentInChildren<ItemSlot>().itemSlotInfo.itemData.Id));
            Press("Box2");
            Assert.Equal((first.Item1 + rewards[0].Count, first.Item2 + rewards[0].Count), Held(characterId, rewards[0].Id));
            Seconds(3);
            Press("Button_OneMore");
            GameObject.Find("Button_Yes").SendMessage("OnClick");   // 캐시를 쓸지 묻는 창
            Seconds(3);
            Press("Box3");
            Frames();
            Assert.Equal((second.Item1 + rewards[1].Count, second.Item2 + rewards[1].Count), Held(characterId, rewards[1].Id));
            cash -= KritikaMobile.Network.Mock.MockStageNetworkHandler.SELECT_REWARD_CASH;
            Assert.Equal((cash, cash), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
        }

        // 첫 에피소드의 두 번째 스테이지 (RG01_St02) 를 깬 Reaper 도 보상 상자 셋에서 고른다.
        [Fact]
        public void TheSecondStagesClearOffersThreeRewardBoxesAndPaysThePicks()
        {
            OpenStageSelect("7");
            Click(Icons[1]);
            Frames();
            Press(StagePopup, "Button_GameStart");
            Frames();
            Press(Screen.PopupSelectStriker, "Button_GameStart");
            UntilTheStage("RG01_St02");
            PickTheRewardBoxes("7", "RG01_St02", PlayToTheClear);
        }

        // 오늘의 무료 입장을 다 쓴 요일 던전: 팝업이 추가 입장 요금을 묻고, 예를 누르면 서버가 캐시로 받는다. 캐시가 모자라면 서버가 거절한다.
        [Fact]
        public void AnExtraDayDungeonEntryPaysItsFeeAndIsRefusedWithoutTheCash()
        {
            Server.accountModel.todayStageCount = 3;
            Server.accountModel.lastTodayStage = System.DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            Server.accountModel.cash = 10;
            OpenStageSelect("1");
            Click(Screen.transform.Find("Button_DayDungeon"));
            Frames();
            PopupDayDungeonSelect popup = Screen.PopupDayDungeonSelect;
            int fee = StaticDataManager.Instance.todayStageInfo.FeeList[0];

            Press(popup, "Button_GameStart");
            Assert.Equal(UISelectStageModeManager.PopupType.RequestEnterDayDungeon, Screen.popupType);
            Click(Screen.GetComponentInChildren<SalePopup>().buttonYes);
            Frames();
            Assert.Contains(log, line => line.StartsWith("[Error] Request Stage/Start failed: " + KritikaMobile.Network.Mock.MockItemNetworkHandler.ErrorNotEnoughCash));
            Assert.Equal((50, 10, 3), (ServerCharacter("1").stamina, Server.accountModel.cash, Server.accountModel.todayStageCount));

            Server.accountModel.cash = 1000;   // 캐시를 산 뒤
            Press(popup, "Button_GameStart");
            Click(Screen.GetComponentInChildren<SalePopup>().buttonYes);
            Frames();
            Assert.Equal(TodayStage, Application.loadedLevelName);
            Assert.Equal((1000 - fee, 1000 - fee), (Server.accountModel.cash, AccountManager.Instance.Cash));
            Assert.Equal(4, Server.accountModel.todayStageCount);
        }
    }
}
