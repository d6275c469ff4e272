/*
 * Tests the challenge mode screen reached from the lobby's monster wave entry. The first test
 * posts a monster wave result through the server so the rank labels have data, then checks each
 * mode's rank text, the ticket count and the help popup, and presses through to the tower trial
 * scene. The second lowers levels and shows that the lobby and the challenge screen each refuse
 * modes below their opening level and stay on the current scene.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 도전 모드 화면 (씬 ChallengeMode, 로비의 모드 목록의 몬스터 웨이브가 연다): 모드마다 내 순위 (Scene/Challenge) 와 그 모드로 가는 버튼.
    public class ChallengeTests : ModeTest
    {
        [Fact]
        public void TheChallengeScreenShowsTheMonsterWaveRankAndOpensTheTowerTrial()
        {
            LogInAndSelect("1");
            // A cleared MW_St01 run worth 300 points and 40 kills gives character "1" a monster
            // wave rank before the screen opens.
            Send<MonsterWaveRewardModel>("MonsterWave/CharacterUpdate", MessageData.Data("Clear", true, "StageId", "MW_St01", "Point", 300, "KillCount", 40, "Gold", 0));
            EnterMode(Mode.MONSTERWAVE, () => UIChallengeModeManager.IsInit);
            UIChallengeModeManager screen = UIChallengeModeManager.Instance;

            RankingModel rank = Send<RankingInfoModel>("Ranking/MyRanking", MessageData.Data("RankingType", "MonsterWave")).rankingInfo;
            Assert.Equal(1, rank.rank);
            // The same percentage the screen shows, from rank over the rank count; for example
            // rank 1 of 4 gives 25, written as "25.00" by the f2 format.
            float percent = (float)rank.rank / rank.cntRank * 100f;
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "1", percent.ToString("f2")), screen.labelMonsetWaveRank.text);
            Assert.Equal("Gradi", screen.labelMonsetWaveTopRanker.text);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--"), screen.labelTowerTrialRank.text);   // 아직 오른 층이 없다
            Assert.Equal(("", ""), (screen.labelTowerTrialTopRanker.text, screen.labelTowerTrialTopRankerLeague.text));   // 아무도 오르지 않았다
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Rank.MyRankInfo"), "--", "--"), screen.labelWorldRaidRank.text);   // 월드 레이드 대미지 0: 순위 없음
            // The monster wave ticket label reads 5.
            Assert.Equal("5", screen.labelMonsetWaveTicket.text);
            Assert.False(screen.TowerTrialClose.activeSelf);
            // Opens the help popup with its button and checks it closes again.
            OpenAndClose("Button_Help", screen.helpPopup.transform);

            Press("Button_TowerTrial");
            // The tower trial opens as a new scene, so the last loaded scene name is checked.
            Assert.Equal(StaticdataConstants.SCENE_TOWERTRIAL, scenes[scenes.Count - 1]);
        }

        // 로비가 잠긴 모드에 보이는 글
        static string LobbyClosed(string mode, int level)
        {
            // The lobby's refusal text wraps the mode's name in brackets and the level text "Level
            // N" in the same colour tag, both filled into the mode's own localised template.
            return string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton." + mode), "[e10702][" + Locale.Locale.Localize("UI.Lobby." + mode) + "][-]",
                "[e10702]" + Locale.Locale.Localize("UI.Status.Level") + " " + level + "[-]");
        }

        // 레벨이 모자라면 로비는 몬스터 웨이브 (4 레벨) 와 아레나 (13 레벨) 를, 도전 모드는 타워 트라이얼 (20 레벨) 과 원정 (계정에 40 레벨) 을 열지 않는다.
        [Fact]
        public void ModesBelowTheirLevelAreRefusedInTheLobbyAndOnTheChallengeScreen()
        {
            ServerCharacter("7").level = 39;   // 원정: 계정의 가장 높은 캐릭터 (Reaper) 가 40 레벨 아래면
            LogInAndSelect("9");   // Burst, 2 레벨
            EnterMode(Mode.ARENA, () => UILobbyManager.IsInit);
            Assert.Equal(LobbyClosed("Arena", Constants.OPEN_ARENA_LEVEL), ShownPopup.message);
            AnswerPopup(true);
            // A second mode is entered through the lobby manager directly, since the first
            // refusal's box has just been answered.
            UILobbyManager.Instance.UI_EnterModeType(Mode.MONSTERWAVE);
            Frames();
            Assert.Equal(LobbyClosed("MonsterWave", Constants.OPEN_MONSTERWAVE_LEVEL), ShownPopup.message);
            Assert.Equal(StaticdataConstants.SCENE_LOBBY, scenes[scenes.Count - 1]);

            SelectCharacter("4");   // Shadow, 13 레벨
            // At level 13 monster wave is open, so the challenge screen loads while its tower
            // trial and expedition entries are covered by their closed overlays.
            EnterMode(Mode.MONSTERWAVE, () => UIChallengeModeManager.IsInit);
            UIChallengeModeManager screen = UIChallengeModeManager.Instance;
            Assert.True(screen.TowerTrialClose.activeSelf);
            Assert.True(screen.ExpeditionClose.activeSelf);
            Press("Button_TowerTrial");
            // The tower trial refusal is recorded by the screen's popup type rather than checked
            // by its text.
            Assert.Equal(UIChallengeModeManager.PopupType.TowerTrialClosed, screen.popupType);
            AnswerPopup(true);
            Press("Button_Expedition");
            // The expedition text is built from the account level constant through the common
            // level template.
            string level = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.OPEN_EXPEDITION_ACCOUTLEVEL.ToString());
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Challenge.ExpeditionClose"), level), ShownPopup.message);
            Assert.Equal(StaticdataConstants.CHANLLENGE_MODE, scenes[scenes.Count - 1]);
        }
    }
}
