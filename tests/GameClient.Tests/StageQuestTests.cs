using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Difficulty = StageData.StageDifficultyType;

namespace GameClient.Tests
{
    // 스테이지가 채우는 퀘스트와 미션: 첫 스테이지 (RG01_St01) 를 싸워 깨면 결과 (Player/Character/Update) 로 서버가 센다 (클리어, 전투 기록의
    // 쓰러뜨린 몬스터). 로비의 미션 창과 각성 창이 서버의 진행을 보인다.
    public class StageQuestTests : StageTest
    {
        const string StageQuest = "Daily_StageClear_RG01_St01";   // 첫 스테이지를 보통 이상으로 한 번 (9~29 레벨)

        static PopupDailyQuest Missions => UILobbyManager.Instance.PopupDailyQuest;

        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        // 로비의 미션 버튼: 열 때마다 서버에서 일일 퀘스트 목록을 받는다
        static void OpenMissions()
        {
            if (Missions.gameObject.activeSelf) Click(GameObject.Find("Button_DailyQuest"));
            Click(GameObject.Find("Button_DailyQuest"));
        }

        static DailyQuestListContents Row(string questId) =>
            Missions.dailyQuestListController.GetComponentsInChildren<DailyQuestListContents>().Single(r => r.questId == questId);

        static string Shown(string questId)
        {
            DailyQuestListContents row = Row(questId);
            return row.Button_COMPLETED.activeSelf ? "COMPLETED" : row.Button_COMPLETABLE.activeSelf ? "COMPLETABLE" : row.Button_ACCEPTED.activeSelf ? "ACCEPTED" : "none";
        }

        QuestStateModel ServerQuest(string characterId, string questId) => Server.modeRecords.questStates[characterId][questId];

        // 일시정지 창에서 나가 로비로 (StageManager.ExitStage: 깨지 못한 판의 Player/Character/Update)
        void LeaveTheStage()
        {
            Press("Button_Pause");
            UIStageManager.Instance.popupPause.transform.Find("Button_Ok").SendMessage("OnClick");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }

        // Ripper (20 레벨) 가 첫 스테이지를 보통으로 싸워 깨면 그 스테이지에 묶인 일일 퀘스트를 서버가 세고, 로비의 미션 창에서 받을 수 있다.
        // 받기를 누르면 보상 (골드 1000, 경험치 200) 을 준다.
        [Fact]
        public void ClearingTheFirstStageFulfilsItsDailyQuestWhichTheMissionWindowThenPays()
        {
            EnterStage("2", Difficulty.EASY);   // 쉬움을 깨야 보통이 열린다
            PlayToTheClear();
            BackToTheLobby();
            StartFromTheLobby(Difficulty.NORMAL);
            PlayToTheClear();
            BackToTheLobby();

            OpenMissions();
            Assert.Equal("COMPLETABLE", Shown(StageQuest));
            Assert.Equal(1, ServerQuest("2", StageQuest).count);

            int gold = ServerCharacter("2").gold;
            Click(Row(StageQuest).Button_COMPLETABLE);
            Assert.Equal("COMPLETED", Shown(StageQuest));
            Assert.Equal((int)QuestState.COMPLETED, ServerQuest("2", StageQuest).questStatus);
            Assert.Equal(gold + 1000, ServerCharacter("2").gold);
            Assert.Equal(gold + 1000, Player.gold);
        }

        // 스테이지에 묶인 퀘스트는 그 난이도 아래의 클리어를 세지 않는다 (아무 스테이지나 깨는 Daily_StageClear 는 센다). 깨지 못하고 나간 판은
        // 어느 퀘스트에도 세지 않는다.
        [Fact]
        public void AClearBelowTheQuestsDifficultyAndAStageLeftUnclearedCountNothing()
        {
            // 클리어로 오른 레벨에 로비가 여는 탑의 시련 튜토리얼은 본 계정 (계정은 본 튜토리얼을 순서 + 1 로 가진다)
            Server.accountModel.tutorialList = new System.Collections.Generic.List<int> { StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(t => t.id == "TutoTowerTrial") + 1 };
            EnterStage("2", Difficulty.EASY);
            PlayToTheClear();
            BackToTheLobby();
            OpenMissions();
            Assert.Equal("ACCEPTED", Shown(StageQuest));
            Assert.Equal(0, ServerQuest("2", StageQuest).count);
            Assert.Equal(1, ServerQuest("2", "Daily_StageClear").count);

            StartFromTheLobby(Difficulty.NORMAL);
            ClearSector(1);
            LeaveTheStage();
            OpenMissions();
            Assert.Equal("ACCEPTED", Shown(StageQuest));
            Assert.Equal(0, ServerQuest("2", StageQuest).count);
            Assert.Equal(1, ServerQuest("2", "Daily_StageClear").count);
        }

        static AwakenQuestListContents AwakenRow(string questId) =>
            PopupAwakenBase.GetAwakeningPopup().awakenQuestListController.GetComponentsInChildren<AwakenQuestListContents>().Single(r => r.questId == questId);

        // 처치 미션 (각성 미션 MonsterKill): 깬 스테이지의 전투 기록 (결과의 BattleReport) 에서 미션의 등급과 스테이지 종류에 맞는 몬스터만
        // 센다. 첫 스테이지의 보스 하나는 보스 둘을 쓰러뜨리는 미션에 하나 (일반 NPC 둘은 세지 않는다), 탑의 시련의 처치 미션에는 아무것도 아니다.
        // 두 번 깨면 각성 창에서 받을 수 있다.
        [Fact]
        public void TheBossesFelledInClearedStagesCountOnTheKillMissionThatTheAwakeningWindowThenCompletes()
        {
            EnterStage("7");   // Reaper, 70 레벨
            PlayToTheClear();
            BackToTheLobby();
            Assert.Equal(1, ServerQuest("7", "Awaken_MonsterKill_Boss").count);
            Assert.Equal(0, ServerQuest("7", "Awaken_MonsterKill_Tower").count);

            StartFromTheLobby(Difficulty.EASY);
            PlayToTheClear();
            BackToTheLobby();
            Click(GameObject.Find("Button_Awaken"));
            Assert.True(AwakenRow("Awaken_MonsterKill_Boss").Button_COMPLETABLE.activeSelf);
            Assert.True(AwakenRow("Awaken_MonsterKill_Tower").Button_ACCEPTED.activeSelf);

            Click(AwakenRow("Awaken_MonsterKill_Boss").Button_COMPLETABLE);
            Assert.True(AwakenRow("Awaken_MonsterKill_Boss").Button_COMPLETED.activeSelf);
            Assert.Equal((int)QuestState.COMPLETED, ServerQuest("7", "Awaken_MonsterKill_Boss").questStatus);
        }
    }
}
