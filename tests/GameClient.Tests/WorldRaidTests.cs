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

        [Fact]
        public void ThisWeeksBossStartsWithItsAdmissionAndItsFinishPutsTheDamageOnTheRanking()
        {
            LogInAndSelect("1");   // 30 레벨, 몬스터 웨이브 입장권 5 장
            PopupWorldRaidBossSelect popup = OpenBossSelect();
            WorldRaidBossListContents current = popup.bossList.Find(b => b.name == "WR_St01");   // 이번 시즌의 보스 (서버의 sequence 1)
            Assert.True(current.buttonEnter.activeSelf);
            Assert.True(popup.bossList.Find(b => b.name == "WR_St07").iconLock.activeSelf);   // 60 레벨부터

            UISelectWorldRaidManager screen = Enter(popup, "WR_St01");
            Assert.Equal(Locale.Locale.Localize("UI.WorldRaid.WR_St01.Name"), screen.labelBossName.text);
            Assert.Equal("100%", screen.labelBossHpPer.text);
            Assert.Equal("Gradi", screen.ranks[0].labelCharName.text);

            Press("Button_GameStart");

            Assert.Equal("WR_St01", scenes[scenes.Count - 1]);
            Assert.Equal(0, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(0, PlayerManager.Instance.monsterWaveCount);
            Assert.Equal(StageData.StageType.WORLD_RAID, StageManager.Instance.CurrentStageType);
            Assert.Equal("Gradi", StageManager.Instance.WorldBoss.name);   // 가장 강한 캐릭터의 도플갱어

            // 레이드 결과 (UIRaidInGameManager → WorldRaidController 의 WorldRaid/Finish): 전투 씬 없이는 돌지 않아 같은 값으로 보낸다.
            long gold = ServerCharacter("1").gold;
            MonsterWaveRewardModel result = Send<MonsterWaveRewardModel>("WorldRaid/Finish", MessageData.Data("Clear", true, "StageId", "WR_St01", "Damage", 5000L));
            Assert.Equal(5000, result.currentPoint);
            Assert.True(ServerCharacter("1").gold >= gold + 500);   // 1000 데미지 이상의 골드 (보상 상자가 골드일 수도 있다)

            SceneLoader.Load(StaticdataConstants.SCENE_WORLDRAID);
            RunUntil(() => UISelectWorldRaidManager.IsInit, 10, "the world raid screen");
            Frames();
            screen = UISelectWorldRaidManager.Instance;
            Assert.Equal("1", screen.myRank.labelRank.text);
            Assert.Equal(string.Format("{0}({1})", Locale.Locale.GetFormattedNumber(5000), 1), screen.myRank.labelPower.text);
        }

        // 거절: 잠긴 보스는 열리지 않고, 지난 시즌의 보스는 볼 수만 있고, 입장권이 입장료보다 적으면 입장권을 묻는다.
        [Fact]
        public void TheWorldRaidRefusesALockedBossAPastSeasonAndTooFewTickets()
        {
            ServerCharacter("1").monsterWaveCount = 4;
            LogInAndSelect("1");
            PopupWorldRaidBossSelect popup = OpenBossSelect();

            popup.bossList.Find(b => b.name == "WR_St07").SendMessage("OnClick");
            Frames();
            Assert.Equal(StaticdataConstants.CHANLLENGE_MODE, scenes[scenes.Count - 1]);

            UISelectWorldRaidManager screen = Enter(popup, "WR_St02");   // 지난 주의 보스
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
