using System;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 몬스터 웨이브: 로비 → 도전 모드 → 몬스터 웨이브 선택 → 시작 (MonsterWave/Start, 스테이지 씬) 또는 소탕 (MonsterWave/Start 의 Sweep, StartBatch).
    public class MonsterWaveTests : ModeTest
    {
        UISelectMonsterWaveManager OpenMonsterWave()
        {
            EnterMode(Mode.MONSTERWAVE, () => UIChallengeModeManager.IsInit);
            Press("Button_MonsterWave");
            RunUntil(() => UISelectMonsterWaveManager.IsInit, 10, "the monster wave screen");
            Frames();
            return UISelectMonsterWaveManager.Instance;
        }

        static MonsterWaveListContents Row(UISelectMonsterWaveManager screen, string stageId)
        {
            return screen.listController.buttonList.Find(row => row.stageId == stageId);
        }

        static void Pick(UISelectMonsterWaveManager screen, string stageId)
        {
            Row(screen, stageId).SendMessage("OnClick");
            Frames();
        }

        // 지난 판의 기록 (소탕과 순위 테스트의 전제): 판이 끝나면 결과 화면 (UIMonsterWaveManager) 이 보내는 MonsterWave/CharacterUpdate 를
        // 그 값으로 보낸다. 판을 끝까지 싸우는 길은 AMonsterWaveRunFoughtToTheEndOfItsTime… 가 본다.
        static MonsterWaveRewardModel FinishRun(string stageId, int point, int kill, int gold)
        {
            return Send<MonsterWaveRewardModel>("MonsterWave/CharacterUpdate", MessageData.Data("Clear", true, "StageId", stageId, "Point", point, "KillCount", kill, "Gold", gold));
        }

        // 웨이브 씬이 서고 카운트다운 (READY 셋, START!) 이 지날 때까지
        static MonsterWaveController Started()
        {
            MonsterWaveController stage = null;
            for (int frame = 0; frame < 30 && (stage == null || PlayerManager.Instance.Player == null); frame++)
            {
                EngineHost.Frame();
                stage = StageManager.Instance.CurrentStage as MonsterWaveController;
            }
            Assert.Equal("[FFF010]READY", UIMonsterWaveManager.Instance.CountDown.text);
            Seconds(4);
            return stage;
        }

        static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 30f) EngineHost.Frame();
        }

        // 몬스터 웨이브 한 판 (MonsterWaveController): 입장권 하나로 시작하면 웨이브 씬이 서고, 웨이브의 NPC 들이 살아 있는 수 만큼씩 나와
        // 플레이어에게 달려온다. 자동 전투를 켠 플레이어가 90 초 동안 쓰러뜨린 수와 점수가 화면에 오르고, 시간이 다 되면 판이 깨진다.
        // 화면을 누르면 결과 (MonsterWave/CharacterUpdate) 가 점수와 골드, 클리어 보너스를 보이고, 서버는 그 합계를 시즌 점수에, 처치 수와
        // 점수를 그 웨이브의 기록에 남긴다. 시즌 점수가 보상 단계를 넘으면 점수 보상 알림이 뜬다 (닫기로 닫는다).
        // 로비 버튼은 웨이브 선택 화면으로 돌아가 새 점수를 보이고, 거기서 뒤로 가면 도전 모드다.
        [Fact]
        public void AMonsterWaveRunFoughtToTheEndOfItsTimeScoresTheKillsAndKeepsTheRecord()
        {
            LogInAndSelect("1");   // 입장권 5 장, 30 레벨
            UISelectMonsterWaveManager screen = OpenMonsterWave();
            Assert.Equal("5", screen.MonsterWaveInfo.CardInfo.GetComponentInChildren<UILabel>().text);
            Assert.False(Row(screen, "MW_St01").iconStageLock.gameObject.activeSelf);
            Assert.True(Row(screen, "MW_St02").iconStageLock.gameObject.activeSelf);   // 40 레벨부터
            Pick(screen, "MW_St01");
            Press("Button_GameStart");
            Assert.Equal("MW_St01", Application.loadedLevelName);
            Assert.Equal(4, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(4, PlayerManager.Instance.monsterWaveCount);

            MonsterWaveController stage = Started();
            Assert.Equal(StageData.StageType.MONSTER_WAVE, StageManager.Instance.CurrentStageType);
            Assert.Equal(1, stage.GetCurrentWave());
            GameObject.Find("Toggle_Auto").SendMessage("OnClick");   // 자동 전투
            Seconds(20);
            UIMonsterWaveManager ui = UIMonsterWaveManager.Instance;
            int kills = ScoreManager.Instance.killCount;
            Assert.True(kills > 4);   // 첫 웨이브의 넷을 넘어 두 번째 웨이브 (보스) 까지
            Assert.Equal(kills.ToString(), ui.Label_KillCount.text);
            Assert.InRange(stage.TotalWaveTime, 69.5f, 70.5f);   // 90 초에서 20 초가 지났다
            Assert.Matches(@"^1:(09|10)\.\d$", ui.Label_Timer.text);
            RunUntil(() => StageManager.Instance.IsCleared(), 2400, "the end of the time");
            Assert.Equal("0:00.0", ui.Label_Timer.text);

            long gold = ServerCharacter("1").gold;
            int point = ScoreManager.Instance.conquerPoint, killed = ScoreManager.Instance.killCount;
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            EngineHost.Frame();
            Input.SetTouches();
            Frames();
            MonsterWaveRewardController result = ui.RewardController;
            Assert.True(result.Clear.activeSelf);
            int bonus = Mathf.FloorToInt(point * 0.2f);
            Assert.Equal((point.ToString(), bonus.ToString(), (point + bonus).ToString()), (result.Label_Subdue_Hunting.text, result.Label_Subdue_Clear.text, result.Label_Subdue_Score.text));
            Assert.Equal("500", result.Label_Gold_Clear.text);
            Assert.Equal(point + bonus, Server.modeRecords.Point("1", "MonsterWave").point);
            Assert.True(ServerCharacter("1").gold >= gold + int.Parse(result.Label_Gold_Score.text));   // 기본 보상 상자가 골드일 수도 있다
            Assert.Equal(ServerCharacter("1").gold, PlayerManager.Instance.gold);
            MwLicenseModel record = Assert.Single(ServerCharacter("1").mwLicense);
            Assert.Equal(("MW_St01", killed, point), (record.mwId, record.maxKill, record.maxPoint));
            // 시즌 점수가 0 에서 첫 보상 단계 (100) 를 넘었다: 점수 보상 알림이 뜨고 닫기로 닫는다
            Assert.True(ui.popupScoreRewardInfo.gameObject.activeSelf);
            Assert.StartsWith(string.Format(Locale.Locale.Localize("UI.MonsterWave.ScoreRewardInfo"), 100, ""), ui.popupScoreRewardInfo.label.text);
            Press(ui.popupScoreRewardInfo, "Button_Close");
            Assert.False(ui.popupScoreRewardInfo.gameObject.activeSelf);

            Press(result, "Button_GoLobby");
            RunUntil(() => UISelectMonsterWaveManager.IsInit, 20, "the monster wave screen");
            Frames();
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.Title.Score"), point + bonus), UISelectMonsterWaveManager.Instance.MonsterWaveInfo.LabelScore.text);
            Press("Button_GoLobby");   // 한 번의 뒤로 가기로 도전 모드
            Assert.Equal(StaticdataConstants.CHANLLENGE_MODE, scenes[scenes.Count - 1]);
        }

        // 웨이브에서 쓰러지면 판은 실패로 끝난다: MonsterWaveController 가 그때까지의 점수로 MonsterWave/CharacterUpdate (Clear 없이) 를 보내고,
        // 결과 화면이 실패와 그 점수를 보인다 (클리어 보너스 없이). 서버는 점수만 더하고 클리어 골드는 주지 않는다.
        [Fact]
        public void APlayerFelledInTheWavesEndsTheRunAsAFailureWithThePointsSoFar()
        {
            LogInAndSelect("1");
            UISelectMonsterWaveManager screen = OpenMonsterWave();
            Pick(screen, "MW_St01");
            Press("Button_GameStart");
            Started();
            PlayerController me = PlayerManager.Instance.Player.playerController;
            me.ChangeStatus(ObjectBase.StatusType.HP, true, -99.9f);   // HP 가 바닥인 플레이어
            long gold = ServerCharacter("1").gold;

            RunUntil(() => UIMonsterWaveManager.Instance.RewardController.gameObject.activeSelf, 900, "the failed result");
            Assert.True(me.isDead);
            MonsterWaveRewardController result = UIMonsterWaveManager.Instance.RewardController;
            Assert.True(result.Fail.activeSelf);
            Assert.False(result.Clear.activeSelf);
            Assert.Equal("0", result.Label_Subdue_Clear.text);
            Assert.Equal(ScoreManager.Instance.conquerPoint, Server.modeRecords.Point("1", "MonsterWave").point);
            Assert.Equal(gold + ScoreManager.Instance.gold, ServerCharacter("1").gold);
            Assert.False(Assert.Single(ServerCharacter("1").mwLicense).clear);
        }

        // 소탕: 기록이 있는 웨이브를 입장권으로 돌지 않고 끝낸다. 소탕이 켜져 있으면 "max" 는 가진 입장권을 모두 쓴다 (StartBatch).
        // 보상은 기록의 점수와 골드에 소탕한 수를 곱한 것이고, 소탕 결과 창이 그것과 받은 아이템을 보인다.
        [Fact]
        public void ASweepWithMaxUsesEveryTicketAndShowsTheRecordTimesTheRunsInTheSweepResult()
        {
            Server.accountModel.mwBooster = true;
            Server.accountModel.mwSweepStart = DateTime.UtcNow.ToString("yyyyMMddHHmmss");   // 소탕권을 막 썼다
            LogInAndSelect("1");
            FinishRun("MW_St01", 300, 40, 200);   // 지난 판의 기록
            SelectCharacter("1");
            UISelectMonsterWaveManager screen = OpenMonsterWave();
            Assert.True(screen.sweepTicketController.activated);
            Pick(screen, "MW_St01");

            GameObject.Find("ToggleSelectTicket_max").SendMessage("OnClick");
            Assert.Equal(4, screen.selectedUseTicketIndex);
            // 토글은 그 배율의 툴팁을 띄운다 (누르면 닫힌다)
            Assert.Equal((true, Locale.Locale.Localize("UI.SelectMonsterWave.UseTicket_max")), (screen.useTicketTooltip.activeSelf, screen.useTicketTooltip.GetComponentInChildren<UILabel>().text));
            screen.useTicketTooltip.SendMessage("OnClick");
            Assert.False(screen.useTicketTooltip.activeSelf);
            Press("Button_Sweep");

            Assert.Equal(0, ServerCharacter("1").monsterWaveCount);
            PopupMonsterWaveSweep popup = screen.popupSweepResult;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("5", popup.Label_ClearCount.text);
            Assert.Equal((300 * 5).ToString(), popup.Label_Subdue_Score.text);
            Assert.Equal((200 * 5).ToString(), popup.Label_Gold_Hunting.text);
            Assert.NotNull(popup.ItemList[0].GetComponentInChildren<ItemSlot>().itemSlotInfo);   // 판마다 기본 보상 하나
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.SelectMonsterWave.Title.Score"), 300 + 60 + 300 * 5), screen.MonsterWaveInfo.LabelScore.text);   // 지난 판은 클리어 보너스와 함께
            Assert.Equal(0, PlayerManager.Instance.monsterWaveCount);
            Assert.Equal(StaticdataConstants.SCENE_MONSTERWAVE, scenes[scenes.Count - 1]);
        }

        // 소탕 (입장권 하나): MonsterWave/Start 의 Sweep 뒤 결과 요청 (Sweep) 을 보내고 그 판의 기록만큼 받는다. 결과 창은 닫기로 닫는다.
        // 점수가 보상 단계 (500) 를 넘어 점수 보상 알림도 뜬다 (닫기로 닫는다). 점수 보상표와 시즌 보상표는 버튼이 열고 닫기가 닫는다.
        [Fact]
        public void ASweepOfOneTicketPaysTheRecordOnceWithoutLoadingTheStage()
        {
            LogInAndSelect("1");
            FinishRun("MW_St01", 300, 40, 200);
            SelectCharacter("1");
            UISelectMonsterWaveManager screen = OpenMonsterWave();
            Pick(screen, "MW_St01");

            Press("Button_Sweep");

            Assert.Equal(4, ServerCharacter("1").monsterWaveCount);
            Assert.Equal("1", screen.popupSweepResult.Label_ClearCount.text);
            Assert.Equal("300", screen.popupSweepResult.Label_Subdue_Score.text);
            Assert.Equal(StaticdataConstants.SCENE_MONSTERWAVE, scenes[scenes.Count - 1]);
            Press(screen.popupSweepResult, "Button_Close");
            Assert.False(screen.popupSweepResult.gameObject.activeSelf);
            Assert.True(screen.popupScoreRewardInfo.gameObject.activeSelf);
            Press(screen.popupScoreRewardInfo, "Button_Close");
            Assert.False(screen.popupScoreRewardInfo.gameObject.activeSelf);
            OpenAndClose("Button_Info", screen.RewardInfoList);
            OpenAndClose("Button_SeasonRank", screen.SeasonRewardInfoList);
        }

        // 순위가 바뀌면 (소탕이나 판이 끝난 뒤 다시 연 화면이 지난번에 본 순위와 다르면) 순위 변동 팝업이 지난 순위와 지금 순위를 보인다.
        [Fact]
        public void AClimbInTheMonsterWaveRankingShowsTheRankChangePopup()
        {
            Server.accountModel.mwBooster = true;
            Server.accountModel.mwSweepStart = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            Server.modeRecords.Point("2", "MonsterWave").point = 1000;   // Ripper 가 1 위
            LogInAndSelect("1");
            FinishRun("MW_St01", 300, 40, 200);
            SelectCharacter("1");
            UISelectMonsterWaveManager screen = OpenMonsterWave();
            Pick(screen, "MW_St01");
            Press("Button_Sweep");   // 600 점, 아직 2 위
            SceneLoader.Load(StaticdataConstants.SCENE_MONSTERWAVE);   // 이번 순위를 기억한다
            RunUntil(() => UISelectMonsterWaveManager.IsInit, 10, "the monster wave screen");
            Frames();
            screen = UISelectMonsterWaveManager.Instance;
            Assert.False(screen.PopupMonsterWaveChangeRank.gameObject.activeSelf);

            Pick(screen, "MW_St01");
            GameObject.Find("ToggleSelectTicket_max").SendMessage("OnClick");
            Press("Button_Sweep");   // 남은 입장권 넷: 1800 점, 1 위
            SceneLoader.Load(StaticdataConstants.SCENE_MONSTERWAVE);
            RunUntil(() => UISelectMonsterWaveManager.IsInit, 10, "the monster wave screen");
            Frames();

            PopupMonsterWaveChangeRank popup = UISelectMonsterWaveManager.Instance.PopupMonsterWaveChangeRank;
            Assert.True(popup.gameObject.activeSelf);
            int count = Server.accountModel.characters.Count;
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "2", (2f / count * 100f).ToString("f2")), popup.labelLastRank.text);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "1", (1f / count * 100f).ToString("f2")), popup.labelCurrentRank.text);
            Press(popup, "Button_Close");
            Assert.False(popup.gameObject.activeSelf);
        }

        // 지난 시즌에 점수가 있으면 화면이 시즌 시작 팝업을 열고, 그 확인 버튼이 지난 시즌 순위의 보상 (Reward/Get/MonsterWave) 을 메일함에 받는다.
        [Fact]
        public void LastSeasonsMonsterWaveRankPaysItsRewardThroughTheSeasonPopup()
        {
            KritikaMobile.Network.Mock.MockModeRecords.SeasonPoint last = Server.modeRecords.Point("1", "MonsterWave");
            last.season = KritikaMobile.Network.Mock.MockModeRecords.CurrentSeason - 1;
            last.point = 2000;
            LogInAndSelect("1");
            UISelectMonsterWaveManager screen = OpenMonsterWave();

            PopupMonsterWaveStartSeason popup = screen.PopupMonsterWaveStartSeason;
            Assert.True(popup.gameObject.activeSelf);
            Press(popup, "Button_Confirm");

            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal((1000, 100), (Server.accountModel.cash, Assert.Single(ServerCharacter("1").mailList).value2));   // 지난 시즌 1 위의 보상은 메일함에
            Assert.Equal((int)RewardStatusData.Status.Received, PlayerManager.Instance.RewardInfo.stageRewardInfo["MonsterWave"].status);
        }

        // 거절: 웨이브를 고르지 않은 시작, 잠긴 웨이브, 기록이 없는 소탕, 소탕이 아닌 "max", 배율보다 적은 입장권. 어느 것도 서버에 가지 않는다.
        [Fact]
        public void TheMonsterWaveScreenRefusesNoStageNoRecordMaxWithoutSweepAndFewerTicketsThanTheRate()
        {
            ServerCharacter("1").monsterWaveCount = 1;
            Server.accountModel.mwBooster = true;
            Server.accountModel.mwSweepStart = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            LogInAndSelect("1");
            UISelectMonsterWaveManager screen = OpenMonsterWave();

            Press("Button_GameStart");
            Assert.Equal("UI.SelectStage.NeedToSelectStage", ShownPopup.message);
            AnswerPopup(true);

            Pick(screen, "MW_St02");   // 잠긴 줄은 골라지지 않는다
            Assert.Empty(screen.SelectedStageId);
            Pick(screen, "MW_St01");
            Press("Button_Sweep");
            Assert.Equal("UI.SelectMonsterWave.Error.CannotFindClearRecordInfo", ShownPopup.message);
            AnswerPopup(true);

            GameObject.Find("ToggleSelectTicket_max").SendMessage("OnClick");
            Press("Button_GameStart");
            Assert.Equal("UI.SelectMonsterWave.Sweep.SweepMaxError", ShownPopup.message);
            AnswerPopup(true);

            GameObject.Find("ToggleSelectTicket_2").SendMessage("OnClick");   // 한 판에 입장권 둘
            Press("Button_GameStart");
            Assert.Equal(UISelectMonsterWaveManager.PopupType.RequestMonsterWaveTicket, screen.popupType);

            Assert.Equal(1, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(StaticdataConstants.SCENE_MONSTERWAVE, scenes[scenes.Count - 1]);
        }
    }
}
