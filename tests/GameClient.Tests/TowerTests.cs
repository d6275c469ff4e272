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

        [Fact]
        public void AFloorStartsWithAMonsterWaveTicketAndItsFinishRaisesTheBestFloorShownNextTime()
        {
            LogInAndSelect("1");   // 30 레벨, 몬스터 웨이브 입장권 5 장
            UISelectTowerTrialManager screen = OpenTower();
            Assert.Equal(5, screen.TowerTrialListController.GetComponentsInChildren<TowerTrialListContents>().Length);
            Assert.True(Floor(screen, 1).IsSelected);
            Assert.False(Floor(screen, 1).iconLock.activeSelf);
            Assert.True(Floor(screen, 2).iconLock.activeSelf);
            Assert.Equal("5", screen.labelTicket.text);

            Press("Button_GameStart");

            Assert.Equal("OrdealTW_Map01", scenes[scenes.Count - 1]);
            Assert.Equal(4, ServerCharacter("1").monsterWaveCount);
            Assert.Equal(("OrdealTW_P01", StageData.StageType.TOWER_TRIAL), (StageManager.Instance.CurrentStageID, StageManager.Instance.CurrentStageType));
            Assert.Equal("OrdealTW_Map01", TowerStageManager.Instance.currentMapId);

            // 결과 화면 (UITowerTrialManager) 이 보내는 Exstage/Tower/Finish: 전투 씬 없이는 돌지 않아 같은 값으로 보낸다.
            long gold = ServerCharacter("1").gold;
            TowerFinishModel result = Send<TowerFinishModel>("Exstage/Tower/Finish", MessageData.Data("Clear", true, "StageId", "OrdealTW_P01", "LastClearFloor", 1, "Duration", 60));
            Assert.True(result.updatedCharacterInfo.gold >= gold + 300);   // 1 층의 클리어 골드 (클리어 보상이 골드일 수도 있다)
            Assert.NotEmpty(result.rewardItemIdList);

            SceneLoader.Load(StaticdataConstants.SCENE_TOWERTRIAL);
            RunUntil(() => UISelectTowerTrialManager.IsInit, 10, "the tower trial screen");
            Frames();
            screen = UISelectTowerTrialManager.Instance;
            Assert.Equal("1", screen.labelBestFloor.text);
            Assert.True(Floor(screen, 2).IsSelected);   // 다음 층
            Assert.False(Floor(screen, 3).iconLock.activeSelf);
            Assert.True(Floor(screen, 4).iconLock.activeSelf);
            // 탑 순위 (Ranking/TotalRanking/Tower): 1 층에 오른 Gradi 가 1 위
            RankingModel top = Send<RankingInfoListModel>("Ranking/TotalRanking/Tower", MessageData.Data("RankingType", "TowerTrial", "TowerType", "PHYSICAL")).rankingInfoList[0];
            Assert.Equal(("Gradi", 1, 1), (top.name, top.rank, top.floor));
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
