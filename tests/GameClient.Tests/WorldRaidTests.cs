using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 월드 레이드: 로비 → 도전 모드 → 보스 고르기 창 (이번 주 보스마다 한 칸) → 월드 레이드 화면 (씬 SelectWorldRaid, Scene/SelectWorldRaid) → 시작 (WorldRaid/Start) → 보스 스테이지.
    public class WorldRaidTests : ModeTest
    {
        PopupWorldRaidBossSelect OpenBossSelect()
        {
            EnterMode(Mode.MONSTERWAVE, () => UIChallengeModeManager.IsInit);
            Assert.False(UIChallengeModeManager.Instance.WorldRaidClose.activeSelf);
            Press("Button_WorldRaid");
            PopupWorldRaidBossSelect popup = UIChallengeModeManager.Instance.PopupWorldRaidBossSelect;
            Assert.True(popup.gameObject.activeSelf);
            return popup;
        }

        UISelectWorldRaidManager Enter(PopupWorldRaidBossSelect popup, string boss)
        {
            popup.bossList.Find(b => b.name == boss).SendMessage("OnClick");
            RunUntil(() => UISelectWorldRaidManager.IsInit, 10, "the world raid screen");
            Frames();
            return UISelectWorldRaidManager.Instance;
        }

        static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 30f) EngineHost.Frame();
        }

        // 이번 주의 보스 (WR_St01, WorldRaidDoppelGangerStageController): 입장료 (몬스터 웨이브 입장권 다섯) 로 시작하면 가장 강한 캐릭터 (Gradi)
        // 의 도플갱어가 서버의 남은 HP 로 서고, 카운트다운 뒤에 플레이어와 싸운다. 자동 전투의 플레이어가 준 대미지가 화면의 이번 점수에 오르고,
        // 제한 시간 (3 분) 이 다 되면 스테이지가 깨져 결과 화면이 WorldRaid/Finish 로 그 대미지를 시즌 점수에, 대미지 단계의 골드를 캐릭터에 준다.
        // 결과를 닫으면 월드 레이드 화면이 내 순위와 대미지, 줄어든 보스 HP 를 보이고, 지난 시즌에 쓰러뜨린 보스의 처치 결과가 스스로 열린다.
        // 그 확인 (Button_Confirm) 이 지난 시즌 보상 (Reward/Get/WorldRaid: 1 위의 캐시 100 과 처치 보상 캐시 50) 을 메일함에 받고 창을 닫는다.
        // 로비의 메일 창에서 그 메일을 받으면 클라이언트와 서버의 캐시가 오른다.
        [Fact]
        public void ThisWeeksBossFoughtToTheTimeLimitPutsTheDamageOnTheRanking()
        {
            KritikaMobile.Network.Mock.MockModeRecords.SeasonPoint last = Server.modeRecords.Point("1", "WorldRaid");
            last.season = KritikaMobile.Network.Mock.MockModeRecords.CurrentSeason - 1;   // 지난 시즌에 보스의 HP 만큼 때렸다
            last.point = 3000L * 1000;
            LogInAndSelect("1");   // 30 레벨, 몬스터 웨이브 입장권 5 장
            PopupWorldRaidBossSelect popup = OpenBossSelect();
            WorldRaidBossListContents current = popup.bossList.Find(b => b.name == "WR_St01");   // 이번 시즌의 보스 (서버의 sequence 1)
            Assert.True(current.buttonEnter.activeSelf);
            Assert.True(popup.bossList.Find(b => b.name == "WR_St07").iconLock.activeSelf);   // 60 레벨부터

            UISelectWorldRaidManager screen = Enter(popup, "WR_St01");
            Assert.Equal(Locale.Locale.Localize("UI.WorldRaid.WR_St01.Name"), screen.labelBossName.text);
            Assert.Equal("100%", screen.labelBossHpPer.text);
            Assert.Equal("Gradi", screen.ranks[0].labelCharName.text);
            OpenAndClose("Button_Info", screen.PopupHelp.transform);   // 도움말
            OpenAndClose("Button_SeasonRank", screen.SeasonRewardInfoList);   // 시즌 보상표

            Press("Button_GameStart");
            Assert.Equal("WR_St01", Application.loadedLevelName);
            Assert.Equal(0, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(0, PlayerManager.Instance.monsterWaveCount);
            Assert.Equal("Gradi", StageManager.Instance.WorldBoss.name);   // 가장 강한 캐릭터의 도플갱어

            RunUntil(() => PlayerManager.Instance.Player != null && Object.FindObjectOfType<DoppelgangerController>() != null, 20, "the raid stage");
            DoppelgangerController boss = Object.FindObjectOfType<DoppelgangerController>();
            Assert.Equal(StageData.StageType.WORLD_RAID, StageManager.Instance.CurrentStageType);
            Assert.Equal(ClassData.ClassType.Gradiberserker, boss.ClassInfo.ClassTypeName);
            Assert.Equal(3000L * 1000, (long)boss.TotalHealthPoint);   // 보스의 HP: 서버가 준 값
            Assert.Equal(boss.TotalHealthPoint, boss.CurrentHealthPoint);
            Seconds(6);   // 등장과 카운트다운
            GameObject.Find("Toggle_Auto").SendMessage("OnClick");   // 자동 전투
            Seconds(10);
            UIRaidInGameManager ui = UIRaidInGameManager.Instance;
            Assert.True(boss.CurrentHealthPoint < boss.TotalHealthPoint);
            Assert.Equal(Locale.Locale.GetFormattedNumber(ui.currentScore), ui.labelCurrentScore.text);
            float lost = boss.TotalHealthPoint - boss.CurrentHealthPoint;   // 보스가 받은 대미지 (타마다 정수로 센다)
            Assert.InRange(ui.currentScore, lost * 0.99f, lost * 1.01f);
            Assert.True(ui.newMark.activeSelf);   // 지난 기록 (0) 을 넘었다

            RunUntil(() => StageManager.Instance.IsCleared(), 5400, "the time limit");
            Assert.Equal("0:00.0", ui.labelTimer.text);
            long damage = ui.currentScore, gold = ServerCharacter("1").gold;
            RunUntil(() => ui.clearController.gameObject.activeSelf, 150, "the raid result");
            Frames();
            WorldRaidClearController result = ui.clearController;
            Assert.Equal(Locale.Locale.GetFormattedNumber(damage), result.labelDamage.text);
            int stepGold = damage >= 100000 ? 5000 : 500;   // 대미지 단계 (1000 이상 500, 100000 이상 5000)
            Assert.Equal(stepGold.ToString(), result.labelGold.text);
            Assert.Equal(damage, Server.modeRecords.Point("1", "WorldRaid").point);
            Assert.True(ServerCharacter("1").gold >= gold + stepGold);   // 보상 상자가 골드일 수도 있다
            Assert.Equal(ServerCharacter("1").gold, PlayerManager.Instance.gold);

            Seconds(1.5f);
            Press(result, "Button_Close");
            RunUntil(() => UISelectWorldRaidManager.IsInit, 20, "the world raid screen");
            Frames();
            screen = UISelectWorldRaidManager.Instance;
            Assert.Equal("1", screen.myRank.labelRank.text);
            Assert.Equal(string.Format("{0}({1})", Locale.Locale.GetFormattedNumber(damage), 1), screen.myRank.labelPower.text);
            Assert.Equal(Mathf.FloorToInt((3000000f - damage) / 3000000f * 100f) + "%", screen.labelBossHpPer.text);

            PopupWorldRaidBossKillResult kill = screen.PopupWorldRaidBossKillSuccess;
            Assert.True(kill.gameObject.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.BossKillSuccess"), StageManager.Instance.CurrentWorldRaidSeason, screen.labelBossName.text), kill.labelSesonInfo.text);
            Assert.Equal("Gradi", kill.heroes[0].transform.Find("Label_CharName").GetComponent<UILabel>().text);   // 지난 시즌 대미지 1 위
            Press(kill, "Button_Confirm");
            Assert.False(kill.gameObject.activeSelf);
            Assert.Equal((1000, 1000), (Server.accountModel.cash, AccountManager.Instance.Cash));   // 아직 메일함에
            Mail mail = Assert.Single(ServerCharacter("1").mailList);
            Assert.Equal(100 + 50, mail.value2);

            TakeMail(mail);
            Assert.Equal((1000 + 100 + 50, 1000 + 100 + 50), (Server.accountModel.cash, AccountManager.Instance.Cash));
        }

        // 순위 탭을 오가면 (그때마다 순위를 다시 받는다) 남은 시간이 다시 선다. 그래도 시간은 1 초에 1 초씩만 준다.
        [Fact]
        public void SwitchingTheRankTabsKeepsTheCountdownAtItsPace()
        {
            LogInAndSelect("1");
            UISelectWorldRaidManager screen = Enter(OpenBossSelect(), "WR_St01");
            for (int i = 0; i < 10; i++)
            {
                screen.tabs[1].SendMessage("OnClick");
                Frames();
                screen.tabs[0].SendMessage("OnClick");
                Frames();
            }
            int before = Minutes(screen.labelRemainTime.text);
            Seconds(60);
            Assert.InRange(before - Minutes(screen.labelRemainTime.text), 0, 2);
        }

        // "{0}d {1}h {2}m" 를 분으로
        static int Minutes(string text)
        {
            int[] n = System.Text.RegularExpressions.Regex.Matches(text, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
            return (n[0] * 24 + n[1]) * 60 + n[2];
        }

        // 거절: 잠긴 보스는 열리지 않고 (그 잠금은 열리는 레벨을 알린다), 지난 시즌의 보스는 볼 수만 있고, 입장권이 입장료보다 적으면 입장권을 묻는다.
        [Fact]
        public void TheWorldRaidRefusesALockedBossAPastSeasonAndTooFewTickets()
        {
            ServerCharacter("1").monsterWaveCount = 4;
            LogInAndSelect("1");
            PopupWorldRaidBossSelect popup = OpenBossSelect();

            WorldRaidBossListContents locked = popup.bossList.Find(b => b.name == "WR_St07");
            locked.SendMessage("OnClick");
            Frames();
            Assert.Equal(StaticdataConstants.CHANLLENGE_MODE, scenes[scenes.Count - 1]);
            locked.iconLock.SendMessage("OnClick");   // 잠금을 누르면 열리는 레벨을 알린다
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.SelectWorldRaid.CloseWorldRaid"), "[ff0000]" + StaticDataManager.Instance.worldRaidData["WR_St07"].Name + "[-]",
                "[ff0000]" + string.Format(Locale.Locale.Localize("UI.Common.Level"), 60) + "[-]"), ShownPopup.message);
            AnswerPopup(true);
            Assert.Null(ShownPopup);
            Press("Button_WorldRaidHide");   // 잠긴 보스는 열리지 않으니 창을 닫는다
            Assert.False(popup.gameObject.activeSelf);
            Press("Button_WorldRaid");

            UISelectWorldRaidManager screen = Enter(popup, "WR_St02");   // 지난 주의 보스: 아무도 싸우지 않았다
            Assert.Equal(("-", "0(0)", "-"), (screen.myRank.labelRank.text, screen.myRank.labelPower.text, screen.ranks[0].labelRank.text));
            Press("Button_GameStart");
            Assert.Equal("UI.SelectWorldRaid.NoEnter", ShownPopup.message);
            AnswerPopup(true);

            SceneLoader.LoadBack();
            RunUntil(() => UIChallengeModeManager.IsInit, 10, "the challenge screen");
            Frames();
            screen = Enter(OpenBossSelect(), "WR_St01");
            Press("Button_GameStart");
            Assert.Equal(UISelectWorldRaidManager.PopupType.RequestMonsterWaveTicket, screen.popupType);
            Assert.Equal(4, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(StaticdataConstants.SCENE_WORLDRAID, scenes[scenes.Count - 1]);
        }
    }
}
