using System;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Mode = ModeListController.StageModeType;

namespace GameClient.Tests
{
    // 시련의 탑: 로비 → 도전 모드 → 탑 선택 화면 (씬 SelectTowerTrial) → 층 고르기 → 시작 (Exstage/Tower/Start) → 층의 맵 씬.
    public class TowerTests : ModeTest
    {
        UISelectTowerTrialManager OpenTower()
        {
            EnterMode(Mode.MONSTERWAVE, () => UIChallengeModeManager.IsInit);
            Press("Button_TowerTrial");
            RunUntil(() => UISelectTowerTrialManager.IsInit, 10, "the tower trial screen");
            Frames();
            return UISelectTowerTrialManager.Instance;
        }

        static TowerTrialListContents Floor(UISelectTowerTrialManager screen, int floor)
        {
            return Array.Find(screen.TowerTrialListController.GetComponentsInChildren<TowerTrialListContents>(), icon => icon.info.FloorIndex == floor);
        }

        static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 30f) EngineHost.Frame();
        }

        static TowerSectorController Sector => TowerStageManager.Instance.currentSector;

        // 탑의 한 층 (맵 OrdealTW_Map01, TowerStageController): 입장권 하나로 시작하면 섹터 1 로 들어가 층 글과 제한 시간 (3 분) 이 뜨고, 웨이브가
        // 차례로 나온다 (졸개 둘, 그들이 쓰러지면 둘 더). 층을 깨면 게이트가 열리고, 자동 전투의 플레이어가 게이트를 지나면 보스 층 (섹터 2) 의
        // 들어서는 자리로 옮겨진다. 보스가 쓰러지면 맵의 모든 층이 깨져 스테이지가 깨지고, 승리 동작 뒤의 결과 화면이 Exstage/Tower/Finish 로
        // 클리어 골드와 보상을 받는다. 결과 화면을 누르면 탑 선택 화면이 오른 층과 다음 층을 보인다.
        [Fact]
        public void AFloorFoughtThroughItsSectorsToItsBossRaisesTheBestFloorShownNextTime()
        {
            LogInAndSelect("1");   // 30 레벨, 몬스터 웨이브 입장권 5 장
            UISelectTowerTrialManager screen = OpenTower();
            Assert.Equal(5, screen.TowerTrialListController.GetComponentsInChildren<TowerTrialListContents>().Length);
            Assert.True(Floor(screen, 1).IsSelected);
            Assert.False(Floor(screen, 1).iconLock.activeSelf);
            Assert.True(Floor(screen, 2).iconLock.activeSelf);
            Assert.Equal("5", screen.labelTicket.text);

            Press("Button_GameStart");
            Assert.Equal("OrdealTW_Map01", Application.loadedLevelName);
            Assert.Equal(4, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(("OrdealTW_P01", StageData.StageType.TOWER_TRIAL), (StageManager.Instance.CurrentStageID, StageManager.Instance.CurrentStageType));
            Assert.Equal("OrdealTW_Map01", TowerStageManager.Instance.currentMapId);

            // 섹터 1: 들어서는 연출 (3 초) 과 층의 시작 (2 초) 뒤에 첫 웨이브
            RunUntil(() => PlayerManager.Instance.Player != null && Sector != null, 20, "the tower stage");
            UITowerTrialManager ui = UITowerTrialManager.Instance;
            Seconds(4);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), "1"), ui.Label_Floor.text);
            Assert.Equal((1, 1), (Sector.SectorID, Sector.currentFloorNumber));
            Seconds(1.5f);
            Assert.Equal("2:59", ui.Label_Timer.text.Substring(0, 4));
            Assert.Equal(2, StageManager.Instance.CurrentStage.enemyList.FindAll(npc => npc.gameObject.activeSelf).Count);
            GameObject.Find("Toggle_Auto").SendMessage("OnClick");   // 자동 전투
            RunUntil(() => ScoreManager.Instance.killCount == 4, 600, "the sector 1 waves");
            Assert.Equal(1, (int)TowerStageManager.Instance.clearedFloorCount);
            Assert.True(Sector.towerGateController.isOpen);

            // 게이트를 지나면 섹터 2 (보스 층) 의 들어서는 자리로
            RunUntil(() => Sector.SectorID == 2, 600, "the gate to sector 2");
            RunUntil(() => PlayerManager.Instance.Player.PlayerGameObject.transform.position.z >= 24, 300, "the entry of sector 2");
            RunUntil(() => StageManager.Instance.IsCleared(), 900, "the boss");
            Assert.Equal(5, ScoreManager.Instance.killCount);

            long gold = ServerCharacter("1").gold;
            RunUntil(() => ui.RewardController.gameObject.activeSelf, 150, "the result");
            Frames();
            TowerTrialRewardController result = ui.RewardController;
            Assert.True(result.Clear.activeSelf);
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.TowerTrial.Reward.ResultFloor"), "1"), result.Label_ClearFloor.text);
            Assert.Equal(StaticFunctions.GetHourMinSec(Mathf.FloorToInt(TowerStageManager.Instance.clearTimeInSeconds)), result.Label_ClearTime.text);
            Assert.Equal(("300", "300"), (result.Label_Gold_Clear.text, result.Label_Gold_Score.text));   // 1 층의 클리어 골드 (탑의 적은 골드를 떨어뜨리지 않는다)
            Assert.True(ServerCharacter("1").gold >= gold + 300);   // 클리어 보상이 골드일 수도 있다
            Assert.Equal(ServerCharacter("1").gold, PlayerManager.Instance.gold);

            Press(result, "TouchArea");
            RunUntil(() => UISelectTowerTrialManager.IsInit, 20, "the tower trial screen");
            Frames();
            screen = UISelectTowerTrialManager.Instance;
            Assert.Equal("1", screen.labelBestFloor.text);
            Assert.True(Floor(screen, 2).IsSelected);   // 다음 층
            Assert.False(Floor(screen, 3).iconLock.activeSelf);
            Assert.True(Floor(screen, 4).iconLock.activeSelf);
            // 탑 순위 (Ranking/TotalRanking/Tower): 1 층에 오른 Gradi 가 1 위
            RankingModel top = Send<RankingInfoListModel>("Ranking/TotalRanking/Tower", MessageData.Data("RankingType", "TowerTrial", "TowerType", "PHYSICAL")).rankingInfoList[0];
            Assert.Equal(("Gradi", 1, 1), (top.name, top.rank, top.floor));
            // 마법 탑의 기록은 따로다: 아직 오른 층이 없어 순위에 아무도 없다.
            Press("Button_Magical");
            Assert.Equal("0", screen.labelBestFloor.text);
            Assert.True(Floor(screen, 2).iconLock.activeSelf);
            Assert.Empty(Send<RankingInfoListModel>("Ranking/TotalRanking/Tower", MessageData.Data("RankingType", "TowerTrial", "TowerType", "MAGICAL")).rankingInfoList);
        }

        // 층에서 쓰러지면 판은 실패로 끝난다 (TowerStageController.StageFail): 결과 화면이 실패와 그 층의 실패 골드를 보이고, 서버는 실패 골드만 주며
        // 오른 층은 그대로다.
        [Fact]
        public void APlayerFelledOnTheFloorFailsItForTheFailGoldAndTheBestFloorStays()
        {
            LogInAndSelect("1");
            OpenTower();
            Press("Button_GameStart");
            RunUntil(() => PlayerManager.Instance.Player != null && Sector != null, 20, "the tower stage");
            PlayerManager.Instance.Player.playerController.ChangeStatus(ObjectBase.StatusType.HP, true, -99.9f);   // HP 가 바닥인 플레이어
            long gold = ServerCharacter("1").gold;

            RunUntil(() => UITowerTrialManager.Instance.RewardController.gameObject.activeSelf, 900, "the failed result");
            Frames();
            TowerTrialRewardController result = UITowerTrialManager.Instance.RewardController;
            Assert.True(StageManager.Instance.IsFailed());
            Assert.True(result.Fail.activeSelf);
            Assert.Equal("50", result.Label_Gold_Clear.text);   // 1 층의 실패 골드
            Assert.Equal(gold + 50, ServerCharacter("1").gold);
            Assert.Empty(Server.modeRecords.Get("1").towerFloor);
        }

        // 잠긴 층은 시작하지 않고, 입장권이 층의 수보다 적으면 입장권을 묻는다.
        [Fact]
        public void TheTowerRefusesALockedFloorAndAStartWithoutTickets()
        {
            ServerCharacter("1").monsterWaveCount = 0;
            LogInAndSelect("1");
            UISelectTowerTrialManager screen = OpenTower();

            Floor(screen, 3).SendMessage("OnClick");
            Assert.Same(Floor(screen, 3).info, screen.selectedFloor);
            Press("Button_GameStart");
            Assert.Equal("UI.SelectStage.NeedToSelectStage", ShownPopup.message);
            AnswerPopup(true);

            Floor(screen, 1).SendMessage("OnClick");
            Press("Button_GameStart");
            string ticket = Locale.Locale.Localize("UI.Common.MONSTER_WAVE_TICKET");
            Assert.Equal(string.Format(Locale.Locale.Localize("UI.Shop.RequestTicket"), ticket, "[7c0000][" + ticket + "][-]"), ShownPopup.message);
            Assert.Equal(StaticdataConstants.SCENE_TOWERTRIAL, scenes[scenes.Count - 1]);
        }
    }
}
