using System.Collections.Generic;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 모드 화면을 여는 테스트의 바탕: 읽힌 씬 이름을 모으고, 로비에서 모드 목록의 버튼 (ModeListContents → UI_EnterModeType) 을 누른다.
    public abstract class ModeTest : OfflineGameTest
    {
        protected readonly List<string> scenes = new List<string>();

        protected static void GiveServerItem(string characterId, long id, string itemId, int count)
        {
            Server.accountModel.characters.Find(c => c.id == characterId).inventory.Add(new InventoryModel { id = id, itemId = itemId, count = count, equipPart = -1 });
        }

        protected static int ServerItemCount(string characterId, string itemId)
        {
            InventoryModel model = Server.accountModel.characters.Find(c => c.id == characterId).inventory.Find(m => m.itemId == itemId);
            return model == null ? 0 : model.count;
        }

        protected void EnterMode(Mode mode, System.Func<bool> opened)
        {
            Scenes.BuildScenes(scene => scenes.Add(scene));
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            UILobbyManager.Instance.UI_EnterModeType(mode);
            RunUntil(opened, 10, mode.ToString());
            Frames();
        }

        // 화면의 버튼을 누른다 (NGUI 는 누른 오브젝트에 OnClick 을 보낸다). 서버의 답은 다음 프레임에 온다.
        protected static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
            Frames();
        }

        protected static void Press(Component under, string button)
        {
            under.transform.Find(button).gameObject.SendMessage("OnClick");
            Frames();
        }

        // 화면의 버튼이 연 창을 창의 닫기 버튼이 닫는다
        protected static void OpenAndClose(string button, Component window, string close = "Button_Close")
        {
            Press(button);
            Assert.True(window.gameObject.activeSelf);
            Press(window, close);
            Assert.False(window.gameObject.activeSelf);
        }

        protected static Popup ShownPopup => Object.FindObjectOfType<Popup>();

        protected static void AnswerPopup(bool yes)
        {
            Popup popup = ShownPopup;
            GameObject button = popup.oneButton.activeSelf ? popup.oneButton.transform.Find("Button_Confirm").gameObject : yes ? popup.buttonYes.gameObject : popup.buttonNo.gameObject;
            button.SendMessage("OnClick");
            Frames();
        }

        // 로비로 돌아가 메일 버튼 → 메일 창의 캐릭터 탭 (시즌 보상 메일) 에서 그 메일의 받기를 누른다. 메일 줄의 글을 돌려준다.
        protected string TakeMail(Mail mail)
        {
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            Press("Button_Mail");
            PopupMailWindow window = UILobbyManager.Instance.PopupMailWindow;
            Assert.True(window.gameObject.activeSelf);
            window.tabs[1].SendMessage("OnClick");
            Frames();
            UIMaillistContents row = System.Array.Find(window.mailListController.GetComponentsInChildren<UIMaillistContents>(), r => r.mailId == mail.mailId);
            Assert.True(row.okButton.activeSelf);
            row.okButton.SendMessage("OnClick");
            Frames();
            Assert.True(row.deleteButton.activeSelf);
            return row.labelMessage.text;
        }

        // 클라이언트가 보내는 그 요청의 답
        protected static T Send<T>(string route, MessageData data)
        {
            T result = default(T);
            NetworkManager.Instance.RequestAuto(route, data, response => result = JsonMapper.ToObject<T>(response));
            Frames();
            return result;
        }
    }

    // 아레나와 복수전: 로비 → 아레나 모드 → 상대 고르기 → 버프 화면 → 시작 (Exstage/Arena/Start) → 스테이지 "Arena".
    public class ArenaTests : ModeTest
    {
        UIArenaOpponentManager OpenArena()
        {
            EnterMode(Mode.ARENA, () => UIArenaModeManager.IsInit);
            Press("Button_Arena");
            RunUntil(() => UIArenaOpponentManager.IsInit, 10, "the arena opponents");
            Frames();
            return UIArenaOpponentManager.Instance;
        }

        // 상대 칸의 도전 버튼 → 버프 화면
        void Challenge(UIArenaOpponentManager screen, int grade)
        {
            Press(screen.opponents[grade], "Button_Challenge");
            RunUntil(() => UIArenaBuffManager.IsInit, 10, "the arena buff screen");
            Frames();
        }

        [Fact]
        public void AnArenaFightStartsAgainstTheChosenOpponentWithTwoTicketsAndLoadsTheArenaStage()
        {
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 5);
            LogInAndSelect("1");   // Gradi, 전투력 3000
            UIArenaOpponentManager screen = OpenArena();

            // 전투력이 가까운 셋을 약한 것부터: Shadow (쉬움), Scythe (보통), Ripper (어려움)
            Assert.Equal(new[] { "Shadow", "Scythe", "Ripper" }, screen.opponents.ConvertAll(o => o.labelName.text));
            Assert.Equal("5", screen.ArenaInfo.labelTicket.text);
            Assert.Equal("10:00", screen.labelTimer.text);
            // 배치전 (10 판) 중: 남은 판 수와 배치전 안내 툴팁 (누르면 닫힌다)
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.TestInfo"), "10"), screen.ArenaInfo.labelPreBattleCount.text);
            Press("Button_PreBattleInfo");
            Assert.True(screen.tooltipPreBattle.activeSelf);
            screen.tooltipPreBattle.SendMessage("OnClick");
            Assert.False(screen.tooltipPreBattle.activeSelf);
            OpenAndClose("Button_Reward", screen.PopupArenaRewardInfo);   // 점수 보상 안내
            OpenAndClose("Button_SeasonRank", screen.SeasonRewardInfoList);   // 시즌 보상표

            Challenge(screen, 2);
            UIArenaBuffManager buff = UIArenaBuffManager.Instance;
            Assert.Equal("Ripper", buff.ArenaOpponentContents.labelName.text);
            Assert.Equal(2, buff.selectedUseTicketCount);   // 기본 배율 x2
            // 배율 토글은 그 배율의 툴팁을 띄운다 (누르면 닫힌다)
            Press("ToggleSelectTicket_2");
            Assert.Equal((true, Locale.Locale.Localize("UI.Arena.UseTicket_2")), (buff.useTicketTooltip.activeSelf, buff.useTicketTooltip.GetComponentInChildren<UILabel>().text));
            buff.useTicketTooltip.SendMessage("OnClick");
            Assert.False(buff.useTicketTooltip.activeSelf);

            Press("Button_GameStart");

            Assert.Equal("Arena", Application.loadedLevelName);
            Assert.Equal(3, ServerItemCount("1", Constants.ITEM_ARENA_TICKET_STRING));
            Assert.Equal("2", ArenaManager.Instance.opponent.id);
            Assert.Equal(StageData.StageType.ARENA, StageManager.Instance.CurrentStageType);
            Assert.Equal(2, StageManager.Instance.lastArenaKeyFactor);
        }

        // 버프 화면의 PvP 버프: 고른 것은 기억되어 다음에 버프 화면을 열면 골라져 있다. 시작할 때 서버가 버프 상점 값 (캐시 20) 으로
        // 사서 쓰고, 싸움에 가져갈 버프로 돌려준다. 캐시가 그 값보다 적으면 고르지 못한다.
        [Fact]
        public void APvPBuffChosenOnTheBuffScreenIsBoughtAtTheStartAndGoesIntoTheFight()
        {
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 5);
            LogInAndSelect("1");
            Challenge(OpenArena(), 2);
            UIArenaBuffManager screen = UIArenaBuffManager.Instance;
            StageBuffListContents slot = screen.ArenaBuffListController.buffList[0].GetComponent<StageBuffListContents>();
            Assert.Equal("ArenaBuff_PointUp", slot.uniqueId);

            slot.checkBuff.gameObject.SendMessage("OnClick");
            Assert.Equal(new[] { "ArenaBuff_PointUp" }, screen.GetSelectedBuffList());
            Press("Button_GoArenaOpponent");
            RunUntil(() => UIArenaOpponentManager.IsInit, 10, "the arena opponents");
            Frames();
            Challenge(UIArenaOpponentManager.Instance, 2);
            screen = UIArenaBuffManager.Instance;
            Assert.True(screen.ArenaBuffListController.buffList[0].GetComponent<StageBuffListContents>().checkBuff.value);
            Assert.Equal(new[] { "ArenaBuff_PointUp" }, screen.GetSelectedBuffList());
            Press("Button_GameStart");

            Assert.Equal("Arena", Application.loadedLevelName);
            Assert.Equal(1000 - 20, Server.accountModel.cash);
            Assert.Equal("PvPPointUp", Assert.Single(PlayerManager.Instance.UseStageBuffList).id);
        }

        [Fact]
        public void APvPBuffCannotBeChosenWithoutItsCash()
        {
            Server.accountModel.cash = 10;
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 5);
            LogInAndSelect("1");
            Challenge(OpenArena(), 2);
            UIArenaBuffManager screen = UIArenaBuffManager.Instance;
            StageBuffListContents slot = screen.ArenaBuffListController.buffList[0].GetComponent<StageBuffListContents>();

            slot.checkBuff.gameObject.SendMessage("OnClick");

            Assert.Equal("UI.SelectStage.NotEnoughCash", ShownPopup.message);
            Assert.False(slot.checkBuff.value);
            Assert.Empty(screen.GetSelectedBuffList());
        }

        // 아레나 씬에서 싸움이 시작될 때까지: 상대 (꺼진 채 있던 ArenaOpponentController) 가 켜지고, 카운트다운 (READY 셋, START!) 이 지나면
        // 양쪽의 자동 전투 AI 가 움직이고 시간이 줄기 시작한다.
        UIArenaManager FightStarted()
        {
            RunUntil(() => ArenaManager.Instance.CurrentArenaController != null && Opponent != null, 20, "the arena stage");
            Assert.Equal("[FFF010]READY", UIArenaManager.Instance.CountDown.text);
            Seconds(4);
            Assert.True(ArenaManager.Instance.IsPlaying);
            return UIArenaManager.Instance;
        }

        static ArenaOpponentController Opponent => ArenaManager.Instance.CurrentArenaController.Opponent.arenaOpponentController;

        static PlayerController Me => PlayerManager.Instance.Player.playerController;

        static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 30f) EngineHost.Frame();
        }

        // 화면을 한 번 누른다 (UIArenaManager 가 Input.touchCount 를 본다)
        static void Touch()
        {
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            EngineHost.Frame();
            Input.SetTouches();
        }

        // 결과 창의 검은 바탕을 누르면 상대 고르기 화면으로 돌아간다
        UIArenaOpponentManager LeaveTheResult(PopupArenaResult result)
        {
            result.buttonBlack.SendMessage("OnClick");
            RunUntil(() => UIArenaOpponentManager.IsInit, 20, "the arena opponents");
            Frames();
            return UIArenaOpponentManager.Instance;
        }

        // 아레나 싸움 (ArenaStageController): 플레이어와 상대 (Ripper) 가 자동 전투 AI 로 서로 치고, HP 게이지가 준다. 상대가 쓰러지면
        // 스테이지가 이기고 ArenaManager 가 Exstage/Arena/Finish 를 보낸다: 서버는 상대의 승점을 입장권 배율 (x2) 만큼, 입장권마다 캐시 1 을 준다.
        // 화면을 누르면 결과 창 (이김, 보상, 대미지 비교) 이 뜨고, 검은 바탕을 누르면 상대 고르기 화면이 새 점수와 순위 변동 (2 위 → 1 위),
        // 배치전 (열 판) 이 끝난 팝업을 보인다.
        [Fact]
        public void AnArenaFightWonByKnockoutPaysTheWinPointTimesTheTicketsAndShowsTheResultAndTheRankChange()
        {
            KritikaMobile.Network.Mock.MockModeRecords.SeasonPoint mine = Server.modeRecords.Point("1", "Arena");
            mine.point = 90;
            mine.count = 9;   // 배치 아홉 판을 마쳤다: 이번이 열째 판
            Server.modeRecords.Point("2", "Arena").point = 95;   // Ripper 가 1 위
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 5);
            LogInAndSelect("1");
            UIArenaOpponentManager opponents = OpenArena();
            Assert.Equal(new[] { "0", "0", "1" }, opponents.opponents.ConvertAll(o => o.labelRank.text));   // 점수가 없는 Shadow, Scythe 는 순위 없음
            Assert.False(opponents.PopupArenaFinishPreBattle.activeSelf);
            Challenge(opponents, 2);   // Ripper, 입장권 x2
            Press("Button_GameStart");
            UIArenaManager ui = FightStarted();
            Assert.Equal(("Gradi", "Ripper"), (ui.playerName.text, ui.opponentName.text));
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Common.Level"), "20"), ui.opponentLevel.text);
            Me.AttackPower *= 5;   // 상대보다 훨씬 센 플레이어

            Seconds(2);
            Assert.True(Opponent.CurrentHealthPoint < Opponent.TotalHealthPoint);
            Assert.True(ui.opponentHp.slider.value < 1f);   // 상대의 HP 게이지가 준다 (1% 씩 따라간다)
            Assert.True(ArenaManager.Instance.IsPlayerWinning);   // 게이지가 앞선 쪽
            RunUntil(() => Opponent.isDead, 900, "the opponent falls");
            Frames();
            Assert.Equal("Dead", Opponent.GetComponent<ActionController>().CurrentActionId);
            Assert.True(ArenaManager.Instance.isWin);
            Assert.True(StageManager.Instance.IsCleared());
            int winPoint = System.Math.Max(5, 10 + (2000 - 3000) / 100);
            Assert.Equal(90 + winPoint * 2, Server.modeRecords.Point("1", "Arena").point);
            Assert.Equal(1000 + 2, Server.accountModel.cash);
            Assert.Equal(1000 + 2, AccountManager.Instance.Cash);

            Touch();
            PopupArenaResult result = ui.PopupArenaResult;
            Assert.True(result.gameObject.activeSelf);
            Assert.True(result.iconWin.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), winPoint), result.labelWinRewardScore.text);
            Assert.Equal(("Gradi", "Ripper"), (result.labelPlayerName.text, result.labelOpponentName.text));
            Seconds(2.1f);
            Assert.Equal("x2", result.labelCashx.GetComponent<UILabel>().text);
            ArenaResultDamageList normal = result.damageList[0];   // 기본 공격 대미지의 나눔 (%)
            Assert.True(int.Parse(normal.labelPlayerDamage.text) > int.Parse(normal.labelOpponentDamage.text));
            Assert.True(normal.IconPlayerDamage.activeSelf);
            // 100 점을 넘었다: 점수 보상 알림이 뜨고, 닫기 버튼이 닫는다
            Assert.True(result.PopupArenaScoreRewardInfo.gameObject.activeSelf);
            Assert.StartsWith(string.Format(Locale.Locale.Localize("UI.Arena.ScoreRewardInfo"), 100, ""), result.PopupArenaScoreRewardInfo.label.text);
            Press(result.PopupArenaScoreRewardInfo, "Button_Close");
            Assert.False(result.PopupArenaScoreRewardInfo.gameObject.activeSelf);

            UIArenaOpponentManager screen = LeaveTheResult(result);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.RewardPoint"), 90 + winPoint * 2), screen.ArenaInfo.labelScore.text);
            PopupArenaChangeRank rank = screen.PopupArenaChangeRank;
            Assert.True(rank.gameObject.activeSelf);
            int count = Server.accountModel.characters.Count;
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "2", (2f / count * 100f).ToString("f2")), rank.labelLastRank.text);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "1", (1f / count * 100f).ToString("f2")), rank.labelCurrentRank.text);
            Press(rank, "Button_Close");
            Assert.False(rank.gameObject.activeSelf);

            // 열째 판으로 배치전이 끝났다: 전투력의 배치 점수를 알리는 팝업 (전투력별 점수 표 ArenaPowerReward 는 비어 있어 0 점), 닫기 버튼이 닫는다.
            // 시즌에 한 번만 뜬다.
            GameObject finish = screen.PopupArenaFinishPreBattle;
            Assert.True(finish.activeSelf);
            Assert.Empty(StaticDataManager.Instance.arenaPowerRewardInfo.ArenaPointList);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.TestEnd"), 0), finish.transform.Find("Label_ArenaPreBattleFinishInfo").GetComponent<UILabel>().text);
            finish.transform.Find("Button_Close").SendMessage("OnClick");
            Assert.False(finish.activeSelf);
            SceneLoader.Load(StaticdataConstants.ARENA_OPPONENT);
            RunUntil(() => UIArenaOpponentManager.IsInit, 10, "the arena opponents");
            Frames();
            Assert.False(UIArenaOpponentManager.Instance.PopupArenaFinishPreBattle.activeSelf);
        }

        // 시간이 다 되면 (45 초) HP 가 적게 남은 쪽이 쓰러진다: 반을 잃고 시작한 약한 플레이어가 지면 진 연출 뒤 결과 창이 지고, Exstage/Arena/Finish 가
        // 승점의 반을 잃게 하고 상대를 복수전 목록에 올린다. 돌아간 상대 고르기 화면에 새 복수 상대 표시가 뜬다.
        [Fact]
        public void AtTheTimeOutTheSideWithLessHpFallsAndALossPutsTheOpponentOnTheRevengeList()
        {
            Server.modeRecords.Point("1", "Arena").point = 20;
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 5);
            LogInAndSelect("1");
            Challenge(OpenArena(), 1);   // Scythe
            Press("Button_GameStart");
            UIArenaManager ui = FightStarted();
            Me.CurrentHealthPoint = Me.TotalHealthPoint / 2;   // 반을 잃은, 약한 플레이어
            Me.AttackPower /= 4;

            Seconds(40);
            Assert.False(Me.isDead);
            Assert.False(Opponent.isDead);
            Assert.False(ArenaManager.Instance.IsPlayerWinning);
            RunUntil(() => Me.isDead, 300, "the time-out");
            Assert.Equal("0:00.0", ui.labelTimer.text);
            RunUntil(() => ui.PopupArenaResult.gameObject.activeSelf, 300, "the lost result");
            Frames();
            Assert.True(ui.PopupArenaResult.iconLose.activeSelf);
            Assert.False(ui.PopupArenaResult.reward.activeSelf);
            Assert.True(StageManager.Instance.IsFailed());
            int winPoint = System.Math.Max(5, 10 + (1500 - 3000) / 100);
            Assert.Equal(20 - winPoint / 2, Server.modeRecords.Point("1", "Arena").point);
            RevengeInfoModel revenge = Assert.Single(Server.modeRecords.Get("1").revengeList);
            Assert.Equal(("3", "Scythe", 1), (revenge.opponentCharacterId, revenge.characterName, revenge.grade));

            Seconds(2);
            Assert.True(LeaveTheResult(ui.PopupArenaResult).iconNewRevenge.activeSelf);
        }

        // 복수전: 목록의 복수 버튼은 복수전 입장권이 없으면 횟수 초기화 (캐시 140) 를 묻고 (아니오면 그대로), 목록의 초기화 버튼도 같은 것을
        // 묻는다. 산 뒤에는 초기화 버튼이 꺼지고, 복수 버튼이 그 상대와 버프 화면으로 간다. 시작하면 입장권 하나를 쓰고 상대의 등급으로 싸운다.
        [Fact]
        public void ARevengeBuysItsTicketsThenStartsAgainstTheOpponentWhoWon()
        {
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 5);
            LogInAndSelect("1");
            Send<ArenaResultModel>("Exstage/Arena/Finish", MessageData.Data("Clear", false, "OpponentCharacterId", "3", "OpponentDifficulty", 1, "RevengeId", -1L));
            UIArenaOpponentManager screen = OpenArena();

            Assert.True(screen.iconNewRevenge.activeSelf);   // 새 복수 상대
            Press("Button_Revenge");
            PopupSelectArenaRevengeList popup = screen.PopupSelectArenaRevengeList;
            Assert.True(popup.gameObject.activeSelf);
            Press(popup, "Button_Close");   // 닫기 버튼이 닫고, 복수 버튼이 다시 연다
            Assert.False(popup.gameObject.activeSelf);
            Press("Button_Revenge");
            ArenaRevengeListContents row = popup.GetComponentInChildren<ArenaRevengeListContents>();
            Assert.Equal("Scythe", row.labelName.text);
            Assert.Contains("0/5", popup.labelRevengeCount.text);

            Press(row, "Button_Revenge");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.RefreshRevengePointPopup"), "140"), ShownPopup.message);
            AnswerPopup(false);
            Assert.Equal(1000, Server.accountModel.cash);
            popup.buttonRefreshRevengeCount.SendMessage("OnClick");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.RefreshRevengePointPopup"), "140"), ShownPopup.message);
            AnswerPopup(true);
            Assert.Equal(1000 - 140, Server.accountModel.cash);
            Assert.Equal(1000 - 140, AccountManager.Instance.Cash);
            Assert.Contains("5/5", popup.labelRevengeCount.text);
            Assert.False(popup.buttonRefreshRevengeCount.isEnabled);

            Press(row, "Button_Revenge");
            RunUntil(() => UIArenaBuffManager.IsInit, 10, "the arena buff screen");
            Frames();
            Assert.Equal(ArenaManager.ArenaType.Revenge, ArenaManager.Instance.arenaType);
            Press("Button_GameStart");

            Assert.Equal("Arena", Application.loadedLevelName);
            Assert.Equal(4, ServerItemCount("1", Constants.ITEM_ARENA_REVENGE_TICKET_STRING));
            Assert.Equal(5, ServerItemCount("1", Constants.ITEM_ARENA_TICKET_STRING));
            Assert.Equal(("3", 1), (ArenaManager.Instance.opponent.id, ArenaManager.Instance.opponent.grade));
        }

        // 갱신은 캐시 1 을 묻고 상대를 다시 뽑는다. 캐시가 없으면 캐시 상점을 묻는다. 입장권이 배율보다 적으면 시작하지 않고 입장권을 묻는다.
        [Fact]
        public void RefreshCostsACashAndNeedsOneAndAStartNeedsTheTicketsOfItsRate()
        {
            GiveServerItem("1", 3001, Constants.ITEM_ARENA_TICKET_STRING, 1);
            LogInAndSelect("1");
            UIArenaOpponentManager screen = OpenArena();

            Press("Button_Refresh");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Arena.RefreshOpponent"), "1"), ShownPopup.message);
            AnswerPopup(true);
            Assert.Equal(999, Server.accountModel.cash);
            Assert.Equal(999, AccountManager.Instance.Cash);

            AccountManager.Instance.Cash = 0;
            Press("Button_Refresh");
            Assert.Equal("UI.SelectStage.NotEnoughRequestCash", ShownPopup.message);
            AnswerPopup(false);
            Assert.Equal(999, Server.accountModel.cash);

            Challenge(screen, 0);
            Press("Button_GameStart");
            Assert.Equal(UIArenaBuffManager.PopupType.RequestArenaTicket, UIArenaBuffManager.Instance.popupType);
            Assert.Equal(1, ServerItemCount("1", Constants.ITEM_ARENA_TICKET_STRING));
            Assert.Equal(StaticdataConstants.ARENA_BUFF, scenes[scenes.Count - 1]);
        }

        // 지난 시즌에 점수가 있으면 로비가 받은 보상 정보 (Reward/Info) 가 아레나 보상을 받을 것으로 두고, 상대 화면이 시즌 팝업을 연다.
        // 팝업의 확인 버튼 (Confirm) 은 지난 시즌 순위의 보상 (Reward/Get/Arena, 1 위: 캐시 100, 골드 10000) 을 메일함에 받고 한 번만 연다.
        // 그 메일을 로비의 메일 창에서 받으면 클라이언트와 서버의 캐시와 골드가 오른다.
        [Fact]
        public void LastSeasonsRankPaysItsRewardThroughTheSeasonPopupOnce()
        {
            KritikaMobile.Network.Mock.MockModeRecords.SeasonPoint last = Server.modeRecords.Point("1", "Arena");
            last.season = KritikaMobile.Network.Mock.MockModeRecords.CurrentSeason - 1;
            last.point = 120;
            LogInAndSelect("1");
            long gold = ServerCharacter("1").gold;
            UIArenaOpponentManager screen = OpenArena();

            PopupArenaStartSeason popup = screen.PopupArenaStartSeason;
            Assert.True(popup.gameObject.activeSelf);
            Press(popup, "Button_Confirm");

            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal((1000, 1000), (Server.accountModel.cash, AccountManager.Instance.Cash));   // 아직 메일함에
            Assert.Equal(gold, ServerCharacter("1").gold);
            Mail mail = Assert.Single(ServerCharacter("1").mailList);
            Assert.Equal((10000, 100), (mail.value1, mail.value2));
            Assert.Equal(1, PlayerManager.Instance.RewardInfo.stageRewardInfo["Arena"].status);
            SceneLoader.Load(StaticdataConstants.ARENA_OPPONENT);
            RunUntil(() => UIArenaOpponentManager.IsInit, 10, "the arena opponents");
            Frames();
            Assert.False(UIArenaOpponentManager.Instance.PopupArenaStartSeason.gameObject.activeSelf);

            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Mail.Arena.Message.Rank"), KritikaMobile.Network.Mock.MockModeRecords.CurrentSeason - 1, 1), TakeMail(mail));   // 몇 시즌의 몇 위 보상
            Assert.Equal((1000 + 100, 1000 + 100), (Server.accountModel.cash, AccountManager.Instance.Cash));
            Assert.Equal((gold + 10000, gold + 10000), ((long)ServerCharacter("1").gold, (long)PlayerManager.Instance.gold));
        }

        // 라이벌전: 아레나 모드 화면의 라이벌전 버튼 (캐릭터의 라이벌전 입장권) → 라이벌 상대 화면 → 도전 → 버프 화면 → 시작 (Exstage/RivalBattle/Start 가
        // 입장권 하나를 쓴다) → 스테이지 "Arena". 상대가 쓰러지면 Exstage/RivalBattle/Finish 가 그 단계의 캐시 (0 단계: 5) 를 주고, 결과 창을 나가면
        // 라이벌 상대 화면이 남은 입장권과 다음 단계 (+10%) 를 보인다.
        [Fact]
        public void ARivalBattleFromTheArenaModeScreenSpendsATicketAndAWinPaysItsStepsCash()
        {
            LogInAndSelect("1");
            EnterMode(Mode.ARENA, () => UIArenaModeManager.IsInit);
            Assert.Equal("5", UIArenaModeManager.Instance.labelRivalBattleCount.text);
            OpenAndClose("Button_Help", UIArenaModeManager.Instance.helpPopup.transform);
            Press("Button_RivalBattle");
            UIRivalBattleOpponentManager screen = RivalScreen();
            OpenAndClose("Button_Help", screen.helpPopup.transform);
            Assert.Equal("5", screen.labelTicket.text);
            RivalBattleListContents rival = screen.battleList[0];
            Assert.Equal(("Shadow", "+0%", "5"), (rival.labelCharName.text, rival.labelBonus.text, rival.labelReward.text));

            Press(rival, "Button_Challenge");
            RunUntil(() => UIArenaBuffManager.IsInit, 10, "the arena buff screen");
            Frames();
            Assert.Equal("5", UIArenaBuffManager.Instance.labelRivalBattlCount.text);
            Press("Button_GameStart");
            Assert.Equal(4, ServerCharacter("1").rivalBattleCount);
            Assert.Equal(StageData.StageType.RIVAL_BATTLE, StageManager.Instance.CurrentStageType);
            UIArenaManager ui = FightStarted();
            Assert.Equal("Shadow", ui.opponentName.text);
            Me.AttackPower *= 5;
            RunUntil(() => Opponent.isDead, 900, "the rival falls");
            Frames();
            Assert.Equal(1000 + 5, Server.accountModel.cash);

            Touch();
            PopupArenaResult result = ui.PopupArenaResult;
            Assert.True(result.iconWin.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.RivalBattle.RewardInfo"), "5"), result.labelWinRewardTeamArena.text);
            Seconds(2.1f);
            result.buttonBlack.SendMessage("OnClick");
            screen = RivalScreen();
            Assert.Equal("4", screen.labelTicket.text);
            Assert.Equal("+10%", screen.battleList[0].labelBonus.text);
        }

        UIRivalBattleOpponentManager RivalScreen()
        {
            RunUntil(() => UIRivalBattleOpponentManager.IsInit, 20, "the rival opponents");
            Frames();
            return UIRivalBattleOpponentManager.Instance;
        }

        // 아레나 모드 화면: 라이벌전은 라이벌전 입장권이, 팀 아레나는 계정에 35 레벨 캐릭터가 있어야 연다.
        [Fact]
        public void TheArenaModeScreenRefusesRivalBattleWithoutTicketsAndTeamArenaBelowLevel35()
        {
            ServerCharacter("1").rivalBattleCount = 0;
            ServerCharacter("7").level = 34;   // 계정의 가장 높은 캐릭터 (Reaper) 가 35 레벨 아래면
            LogInAndSelect("1");
            EnterMode(Mode.ARENA, () => UIArenaModeManager.IsInit);
            UIArenaModeManager screen = UIArenaModeManager.Instance;
            Assert.True(screen.TeamArenaClose.activeSelf);
            Assert.Equal(("", ""), (screen.labelArenaTopRanker.text, screen.labelArenaTopRankerLeague.text));   // 아직 아무도 점수가 없다

            Press("Button_RivalBattle");
            Assert.Equal("UI.Shop.NotEnoughRivaleBattleTicket", ShownPopup.message);
            AnswerPopup(true);
            Press("Button_TeamArena");
            Assert.Equal("UI.ArenaMode.TeamArenaClosed", ShownPopup.message);
            Assert.Equal(StaticdataConstants.ARENA_MODE, scenes[scenes.Count - 1]);
        }
    }
}
