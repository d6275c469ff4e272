using System;
using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 팀 아레나: 로비 → 아레나 모드 → 팀 아레나 화면 (씬 ArenaTeamOpponent) → 팀 셋 고르기 → 매치 (TeamArena/getopponents) → 시작 (TeamArena/Start) → 스테이지 "Arena_02".
    public class TeamArenaTests : ModeTest
    {
        // 화면은 처음에 계정의 앞 세 캐릭터를 팀으로 고른다 (ArenaInfo).
        UITeamArenaStart OpenTeamArena()
        {
            LogInAndSelect("7");
            EnterMode(Mode.ARENA, () => UIArenaModeManager.IsInit);
            Press("Button_TeamArena");
            RunUntil(() => UITeamArenaStart.IsInit, 10, "the team arena screen");
            Frames();
            UITeamArenaStart screen = UITeamArenaStart.Instance;
            Assert.Equal(new[] { "1", "2", "3" }, screen.selectedList.ConvertAll(c => c.id));
            return screen;
        }

        // 팀원 카드의 고르기 버튼 (누르면 카드의 OnClickSelect)
        static TeamArenaSelectItem PressCard(UITeamArenaStart screen, string characterId)
        {
            TeamArenaSelectItem card = screen.teamSelectController.GetTeamArenaPlayer(characterId);
            card.buttonSelect.SendMessage("OnClick");
            Frames();
            return card;
        }

        // 티켓이 없으면 매치가 티켓을 사겠느냐고 묻는다: 예는 팀 아레나 티켓 목록 (상점의 티켓 목록) 을 열고, 줄의 사기 버튼과
        // 사기 확인 창의 사기 버튼이 캐럿으로 한 장 산다 (Shop/BuyByCash).
        PopupFunctionallyList BuyTicket()
        {
            Press("Button_Match");
            AnswerPopup(true);
            PopupFunctionallyList list = GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>();
            Assert.Equal(UIShopManager.ShopListType.TEAM_ARENA_TICKET, list.shopType);
            FunctionallySaleListContents row = Assert.Single(list.gridScrollView.GetComponentsInChildren<FunctionallySaleListContents>());
            row.buttonBuying.SendMessage("OnClick");
            list.PopupItemBuying.transform.Find("Button_Buying").SendMessage("OnClick");
            Frames();
            return list;
        }

        // 매치: 펫이 없는 팀원이 있으면 그대로 할지 묻는다.
        void Match()
        {
            Press("Button_Match");
            Assert.Equal("UI.ArenaMode.TeamArena.Popup.PetNotSelected", ShownPopup.message);
            AnswerPopup(true);
        }

        // 티켓이 없는 Reaper 가 매치의 물음에서 산 티켓으로 매치하고 시작한다.
        [Fact]
        public void ATicketBoughtFromTheMatchQuestionLetsTheMatchShowTheOpposingTeamAndItsStartUsesItAndLoadsTheTeamArenaStage()
        {
            UITeamArenaStart screen = OpenTeamArena();
            Assert.Equal("0", screen.teamArenaInfo.labelTicket.text);

            PopupFunctionallyList list = BuyTicket();
            FunctionallySaleListContents row = list.gridScrollView.GetComponentInChildren<FunctionallySaleListContents>();
            Assert.Equal(("[000000]팀 아레나 티켓 1장[-]", "1", "icon_CASH"), (row.labelName.text, row.labelPrice.text, row.iconPrice.spriteName));
            Assert.Equal((999, 999), (Server.accountModel.cash, (int)AccountManager.Instance.Cash));
            Assert.Equal(1, ServerItemCount("7", Constants.ITEM_TEAM_ARENA_TICKET_STRING));
            Assert.Equal("1/" + Constants.MAX_TEAM_ARENA_TICKET, list.labelCount.text);
            Assert.Equal("1", screen.teamArenaInfo.labelTicket.text);
            Press(list, "Button_Close");
            Assert.Null(GameObject.Find("PopupFunctionallyList"));

            Match();

            // 내 팀이 아닌 캐릭터 가운데 Reaper 와 전투력이 가까운 셋: Side, DemonBlade, Burst
            Assert.Equal(new[] { "Side", "DemonBlade", "Burst" }, Array.ConvertAll(screen.opponentTeam.items, item => item.labelName.text));
            Assert.Equal(UITeamArenaStart.TeamArenaState.MATCH, screen.currentState);
            Assert.True(screen.buttonStart.activeSelf);
            Assert.False(screen.buttonMatch.activeSelf);

            Press("Button_Start");

            Assert.Equal(StaticdataConstants.SCENE_TEAMARENA, Application.loadedLevelName);
            Assert.Equal(0, ServerItemCount("7", Constants.ITEM_TEAM_ARENA_TICKET_STRING));
            Assert.Equal(new[] { "8", "6", "9" }, ArenaManager.Instance.teamOpponent.teamMembers.ConvertAll(m => m.id));
            Assert.Equal(new[] { "1", "2", "3" }, ArenaManager.Instance.teamMateInfoList.ConvertAll(m => m.id));
            Assert.Equal(StageData.StageType.TEAM_ARENA, StageManager.Instance.CurrentStageType);
        }

        // 카드의 고르기 버튼은 팀원을 빼고 넣는다: 넣은 카드는 팀의 차례 (순서 표시) 를 받고, 빠진 카드는 빨간 버튼을 보인다.
        // 카드의 펫 가방은 그 팀원의 펫 고르기 창을 열고, 창의 닫기 버튼이 닫는다.
        [Fact]
        public void PressingTheCardsTakesScytheOutOfTheTeamAndPutsReaperIn()
        {
            UITeamArenaStart screen = OpenTeamArena();
            TeamArenaSelectItem scythe = PressCard(screen, "3");
            Assert.Equal(new[] { "1", "2" }, screen.selectedList.ConvertAll(c => c.id));
            Assert.False(scythe.goRound.activeSelf);
            Assert.True(scythe.buttonRed.activeSelf);

            TeamArenaSelectItem reaper = PressCard(screen, "7");
            Assert.Equal(new[] { "1", "2", "7" }, screen.selectedList.ConvertAll(c => c.id));
            Assert.Equal("3", reaper.labelRound.text);
            Assert.False(reaper.buttonRed.activeSelf);

            TeamArenaPetEquipPop pets = screen.petEquipPop;
            reaper.petCover.SendMessage("OnClick");
            Frames();
            Assert.True(pets.gameObject.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.SelectPet"), "Reaper"), pets.titleLabel.text);
            pets.transform.Find("Button_Close").SendMessage("OnClick");
            Frames();
            Assert.False(pets.gameObject.activeSelf);
        }

        static TeamArenaStageController Stage => ArenaManager.Instance.CurrentTeamArenaController;

        // 팀 아레나 씬 (Arena_02) 과 LoadingTeamArenaStage 가 서고 첫 라운드가 시작될 때까지 (ROUND 1 과 카메라 연출, START!)
        UITeamArenaManager FirstRoundStarted()
        {
            RunUntil(() => Stage != null && PlayerManager.Instance.Player != null && Stage.Player.PlayerGameObject != null, 20, "the team arena stage");
            UITeamArenaManager ui = UITeamArenaManager.Instance;
            Assert.Equal("[FFF010]ROUND 1", ui.CountDown.text);
            RunUntil(() => ArenaManager.Instance.IsPlaying && Stage.TimeLimit < 30f, 150, "the first round");
            return ui;
        }

        // 팀 아레나 싸움 (TeamArenaStageController): 라운드마다 같은 자리의 팀원과 상대가 자동 전투 AI 로 맞서고 (제한 30 초), 라운드의 이김이 팀
        // 아이콘에 남는다. 두 라운드를 먼저 이긴 팀이 이기고, ArenaManager 가 TeamArena/Finish 를 보낸다: 서버는 승점과 라운드 수를 주고 전적에
        // 남긴다. 결과 창이 라운드 점수와 승점, 첫 라운드 보상의 알림 (누르면 닫힌다) 을 보이고, 검은 바탕을 누르면 팀 아레나 화면의 전적 버튼이 그 싸움을 보인다.
        [Fact]
        public void ATeamArenaFightWonInTwoRoundsScoresTheWinPointAndTheRecordButtonListsTheFight()
        {
            UITeamArenaStart screen = OpenTeamArena();
            BuyTicket();
            Match();
            Press("Button_Start");
            UITeamArenaManager ui = FirstRoundStarted();

            // 1 라운드: 팀의 첫 자리 (Gradi) 와 상대의 첫 자리 (Side)
            Assert.Equal(("1", "8"), (((TeamArenaMateController)Stage.Player.teamArenaCharacterController).mateInfo.id, ((TeamArenaOpponentController)Stage.Opponent.teamArenaCharacterController).opponent.id));
            Assert.True(ui.roundPlayerList[0].gameObject.activeSelf);
            Assert.Equal("Gradi", UIArenaManager.Instance.playerName.text);
            Assert.Equal("Side", UIArenaManager.Instance.opponentName.text);
            RunUntil(() => Stage.RoundResultList.Count == 1, 1200, "the first round's end");
            Assert.True(Stage.RoundResultList[0]);
            Assert.True(ui.winIcon.activeSelf);

            // 2 라운드: 두 번째 자리끼리 (Ripper 와 DemonBlade). 이기면 두 라운드를 이긴 팀이 이긴다.
            RunUntil(() => Stage.CurrentRound == 1 && ArenaManager.Instance.IsPlaying && Stage.TimeLimit < 30f, 300, "the second round");
            Assert.Equal(("2", "6"), (((TeamArenaMateController)Stage.Player.teamArenaCharacterController).mateInfo.id, ((TeamArenaOpponentController)Stage.Opponent.teamArenaCharacterController).opponent.id));
            Assert.True(ui.playerList[0].win.activeSelf);   // 1 라운드를 이긴 Gradi
            RunUntil(() => ui.teamArenaResultPopup.gameObject.activeSelf, 1500, "the match's end");
            Frames();
            Assert.True(ArenaManager.Instance.isWin);
            Assert.True(StageManager.Instance.IsCleared());

            PopupTeamArenaResult result = ui.teamArenaResultPopup;
            Assert.True(result.win.activeSelf);
            Assert.Equal(("2", "0"), (result.playerScore.text, result.opponentScore.text));
            int winPoint = ArenaManager.Instance.winPoint;
            Assert.EndsWith(string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), winPoint), result.rewardLabel.text);
            Assert.Equal(winPoint, Server.modeRecords.Point("7", "TeamArena").point);
            Assert.True(Assert.Single(Server.modeRecords.Get("7").warLogList).isWin);
            // 첫 싸움으로 라운드 보상의 첫 단계 (1 번) 에 닿았다: 그 알림은 누르면 닫힌다
            ExstageRewardItem reward = StaticDataManager.Instance.TeamArenaRoundRewardInfo.RewardList[0].ItemList[0];
            Assert.True(result.popupRoundReward.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.RoundRewardInfo"), 1, "[E8D73BFF][" + Locale.Locale.Localize(StaticDataManager.Instance.itemDropRuleInfo[reward.DropRuleId].ItemDescription) + "][-]"),
                result.popupRoundReward.transform.Find("Label_RoundReward").GetComponent<UILabel>().text);
            result.popupRoundReward.SendMessage("OnClick");
            Assert.False(result.popupRoundReward.activeSelf);
            Assert.True(result.gameObject.activeSelf);

            result.transform.Find("ButtonBlack").SendMessage("OnClick");
            RunUntil(() => UITeamArenaStart.IsInit, 20, "the team arena screen");
            Frames();
            Press("Button_record");
            PopupTeamArenaRecord record = UITeamArenaStart.Instance.teamArenaRecord;
            Assert.True(record.gameObject.activeSelf);
            TeamArenaRecordItem row = Assert.Single(record.grid.GetComponentsInChildren<TeamArenaRecordItem>());
            Assert.Equal("Side", row.labelId.text);
            Assert.True(row.sprWin.activeSelf);

            // 줄의 둘째 직업 그림 (c2) 은 상대 팀의 둘째 사람의 상세 정보 (Common/CharacterInfo) 를 연다.
            row.transform.Find("c2").SendMessage("OnClick");
            Frames();
            PopupCharDetailInfo info = record.detailInfo;
            Assert.True(info.gameObject.activeSelf);
            Assert.EndsWith(" / DemonBlade", info.labelCharName.text);
            Assert.Equal("Demon Blade", info.labelClassType.text);

            // 마스터 스킬 탭의 스킬 칸을 누르면 그 스킬의 정보 상자 (이름과 레벨) 가 뜨고, 상자의 닫기 버튼이 닫는다.
            Assert.Empty(info.skillListController.GetComponentsInChildren<SkillSlot>());   // 캐릭터 스킬 탭: DemonBlade 는 배운 스킬이 없다
            info.tabs[1].SendMessage("OnClick");
            SkillSlot slot = info.skillListController.GetComponentsInChildren<SkillSlot>().Single(s => s.skillId == "MT_HP_UP");
            slot.SendMessage("OnClick");
            GameObject box = info.skillListController.selectedSkillInfoBox;
            Assert.True(box.activeSelf);
            Assert.Equal(StaticDataManager.Instance.masterSkill["MT_HP_UP"].nameId + " " + string.Format(Locale.Locale.Localize("UI.Common.Level"), 0),
                box.transform.Find("Label_SkillName").GetComponent<UILabel>().text);
            box.transform.Find("Button_Close").SendMessage("OnClick");
            Assert.False(box.activeSelf);
            Press(record, "Button_Close");
            Assert.False(record.gameObject.activeSelf);
        }

        // 싸움 도중의 일시정지는 포기를 묻는다 (잃을 점수와 함께): 포기하면 (ArenaManager.OnGiveUpTeamArena) 진 것으로 끝나 TeamArena/Finish 가
        // 진 점수를 빼고 전적에 진 싸움을 남기며, 결과 창이 짐을 보인다.
        [Fact]
        public void PausingTheFightOffersGivingUpAndGivingUpLosesTheMatch()
        {
            Server.modeRecords.Point("7", "TeamArena").point = 20;
            OpenTeamArena();
            BuyTicket();
            Match();
            Press("Button_Start");
            UITeamArenaManager ui = FirstRoundStarted();

            UIArenaManager.Instance.buttonPause.SendMessage("OnClick");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.GivupInGame"), ArenaManager.Instance.playerLosePoint), ShownPopup.message);
            Assert.False(ArenaManager.Instance.IsPlaying);
            AnswerPopup(true);

            Assert.True(StageManager.Instance.IsFailed());
            Assert.False(ArenaManager.Instance.isWin);
            PopupTeamArenaResult result = ui.teamArenaResultPopup;
            Assert.True(result.gameObject.activeSelf);
            Assert.False(result.win.activeSelf);
            Assert.Equal(20 - ArenaManager.Instance.winPoint / 2, Server.modeRecords.Point("7", "TeamArena").point);
            Assert.False(Assert.Single(Server.modeRecords.Get("7").warLogList).isWin);
            Assert.Equal("[FF0000]" + string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), -ArenaManager.Instance.losePoint), result.rewardLabel.text);
        }

        // 매치한 뒤 로비 버튼은 포기를 묻고, 포기 (TeamArena/GiveUp) 는 진 것으로 전적에 남긴 뒤 잃은 점수를 보이고 돌아간다.
        [Fact]
        public void LeavingAfterAMatchGivesUpAsALoss()
        {
            UITeamArenaStart screen = OpenTeamArena();
            BuyTicket();
            Match();

            Press("Button_GoLobby");
            Assert.Equal("UI.ArenaMode.TeamArena.Popup.Giveup", ShownPopup.message);
            AnswerPopup(true);

            Assert.Equal(UITeamArenaStart.TeamArenaState.NONE, screen.currentState);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.GiveupResult"), ArenaManager.Instance.playerLosePoint), ShownPopup.message);
            TeamArenaWarLogListModel log = Send<TeamArenaWarLogListModel>("TeamArena/GetWarLog", MessageData.Data());
            Assert.False(Assert.Single(log.warLogInfoList).isWin);
            AnswerPopup(true);
            Assert.Equal(StaticdataConstants.ARENA_MODE, scenes[scenes.Count - 1]);
        }

        // 거절: 팀원이 셋이 아니면 매치하지 않고, 입장권이 없으면 입장권을 묻는다.
        [Fact]
        public void TheTeamArenaRefusesATeamOfTwoAndAMatchWithoutATicket()
        {
            UITeamArenaStart screen = OpenTeamArena();
            PressCard(screen, "3");   // 팀에서 뺀다
            Press("Button_Match");
            Assert.Equal("UI.ArenaMode.TeamArena.Popup.MinimumRequired", ShownPopup.message);
            AnswerPopup(true);

            PressCard(screen, "3");
            Press("Button_Match");
            string ticket = Locale.Locale.Localize("UI.Common.TEAM_ARENA_TICKET");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), ticket, "[7c0000][" + ticket + "][-]"), ShownPopup.message);
            AnswerPopup(false);
            Assert.Equal(UITeamArenaStart.TeamArenaState.NONE, screen.currentState);
            Assert.Equal(StaticdataConstants.ARENA_TEAMOPPONENT, scenes[scenes.Count - 1]);
        }

        // 갱신: 상대 팀을 다시 뽑고 값은 갱신할 때마다 오른다 (teamArenaRefreshPriceList). 캐시가 그 값보다 적으면 캐시 상점을 묻는다.
        [Fact]
        public void ARefreshRedrawsForItsRisingPriceAndIsRefusedWithoutTheCash()
        {
            Server.accountModel.cash = 15;
            UITeamArenaStart screen = OpenTeamArena();
            BuyTicket();   // 1 캐럿
            int cash = Server.accountModel.cash;
            Match();
            System.Collections.Generic.List<int> prices = StaticDataManager.Instance.constants.teamArenaRefreshPriceList.cashList;
            Assert.Equal(prices[0].ToString(), screen.labelRefreshCash.text);

            Press("Button_Refresh");
            AnswerPopup(true);
            Assert.Equal(cash - prices[0], Server.accountModel.cash);
            Assert.Equal(cash - prices[0], AccountManager.Instance.Cash);
            Assert.Equal(prices[1].ToString(), screen.labelRefreshCash.text);

            Press("Button_Refresh");
            AnswerPopup(true);
            Assert.Equal("UI.SelectStage.NotEnoughRequestCash", ShownPopup.message);
            Assert.Equal(cash - prices[0], Server.accountModel.cash);
        }
    }
}
