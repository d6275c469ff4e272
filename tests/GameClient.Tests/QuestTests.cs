using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Mock;
using Lobby.Inventory;
using StaticData;
using UnityEngine;
using Xunit;
using Tab = StaticData.ItemData.InventoryTabType;

namespace GameClient.Tests
{
    // 로비의 미션 버튼이 여는 창 (PopupDailyQuest): 일일 퀘스트 탭과 가이드 미션 탭. 진행은 오프라인 서버가 센다
    // (스테이지를 깬 결과 화면의 Player/Character/Update, 스태미나 선물 같은 서버가 보는 일).
    public class QuestTests : OfflineGameTest
    {
        static UILobbyManager Lobby => UILobbyManager.Instance;

        static PopupDailyQuest Missions => Lobby.PopupDailyQuest;

        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        void OpenLobby()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            // 로비에서 로비를 다시 열면 (다른 캐릭터를 고른 뒤) 옛 로비가 아니라 새로 읽은 로비를 기다린다
            RunUntil(() => !Application.isLoadingLevel && Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }

        // 미션 버튼으로 창을 연다 (열려 있으면 닫고 다시 연다: 목록을 다시 받는다)
        void OpenMissions()
        {
            if (Missions.gameObject.activeSelf) Click(GameObject.Find("Button_DailyQuest"));
            Click(GameObject.Find("Button_DailyQuest"));
        }

        // 결과 화면이 스테이지를 깬 뒤에 보내는 것
        static void ClearStage(string stageId, StageData.StageDifficultyType difficulty = StageData.StageDifficultyType.EASY)
        {
            NetworkManager.Instance.RequestAuto("Player/Character/Update", MessageData.Data("Clear", true, "Exp", 0, "Gold", 0, "StageId", stageId,
                "StageDifficulty", (int)difficulty, "UsedItemList", ItemManager.Instance.GetComsumedItemsToServer()), response => { });
            Frames();
        }

        static DailyQuestListContents DailyRow(string questId) =>
            Missions.dailyQuestListController.GetComponentsInChildren<DailyQuestListContents>().Single(row => row.questId == questId);

        static string Shown(DailyQuestListContents row) =>
            row.Button_COMPLETED.activeSelf ? "COMPLETED" : row.Button_COMPLETABLE.activeSelf ? "COMPLETABLE" : row.Button_ACCEPTED.activeSelf ? "ACCEPTED" : "none";

        static int Stack(string itemId) =>
            InventoryManager.Instance.GetAll(Tab.EQUIPMENT_TAB).Where(slot => slot.itemData.Id == itemId).Sum(slot => (int)slot.StackCount);

        static int ServerStack(KritikaMobile.Network.Model.CharacterModel character, string itemId) =>
            character.inventory.Where(item => item.itemId == itemId).Sum(item => item.count);

        [Fact]
        public void TwoStageClearsCompleteTheDailyStageQuestWhoseRewardTheMissionPopupPays()
        {
            LogInAndSelect("1");   // Gradi 30 레벨
            OpenLobby();
            OpenMissions();

            // 일일 퀘스트 탭: 캐릭터 레벨의 일일 퀘스트 셋 (마지막 일일 퀘스트는 줄이 아니라 아래 버튼)
            Assert.True(Missions.gameObject.activeSelf);
            Assert.True(Missions.dailyQuest.activeSelf);
            Assert.Equal(new[] { "Daily_GambleBox", "Daily_SendStamina", "Daily_StageClear" },
                Missions.dailyQuestListController.GetComponentsInChildren<DailyQuestListContents>().Select(row => row.questId).OrderBy(id => id));
            DailyQuestListContents stage = DailyRow("Daily_StageClear");
            Assert.Equal("ACCEPTED", Shown(stage));
            Assert.Equal("300", stage.Label_exp.text);
            Assert.Equal(1500, (int)stage.itemSlot1.itemSlotInfo.StackCount);   // 골드가 첫 보상 칸

            // 아무 스테이지나 두 번 깨면 서버가 센다; 창을 다시 열면 받을 수 있다
            ClearStage("RG01_St01");
            ClearStage("RG01_St02");
            OpenMissions();
            Assert.Equal("COMPLETABLE", Shown(DailyRow("Daily_StageClear")));
            Assert.True(PlayerManager.Instance.IsDailyQuestNewMark);

            // 서버의 물약은 따로 센다: 클리어가 서버에서 준 첫 보상 (RG01_St01 의 HPPotion) 은 결과 화면이 답에서 읽는데, ClearStage 는 답을 읽지 않는다
            int gold = ServerCharacter("1").gold, exp = ServerCharacter("1").exp, potions = Stack("HPPotion"), serverPotions = ServerStack(ServerCharacter("1"), "HPPotion");
            Click(DailyRow("Daily_StageClear").Button_COMPLETABLE);

            Assert.Equal((gold + 1500, exp + 300), (ServerCharacter("1").gold, ServerCharacter("1").exp));
            Assert.Equal(gold + 1500, PlayerManager.Instance.gold);
            Assert.Equal(potions + 3, Stack("HPPotion"));
            Assert.Equal(serverPotions + 3, ServerStack(ServerCharacter("1"), "HPPotion"));
            Assert.Equal("COMPLETED", Shown(DailyRow("Daily_StageClear")));
            Assert.Equal("33%", Missions.dailyQuestListController.labelcompleteRate.text);   // 셋 가운데 하나
            Assert.Equal((int)QuestState.COMPLETED, Server.modeRecords.questStates["1"]["Daily_StageClear"].questStatus);

            Click(Missions.transform.Find("Button_Close").gameObject);   // 창의 닫기 버튼
            Assert.False(Missions.gameObject.activeSelf);
        }

        [Fact]
        public void TheFinalDailyQuestWaitsForTheOthersAndNoQuestIsPaidTwiceOrBeforeItsCount()
        {
            LogInAndSelect("1");
            OpenLobby();
            ClearStage("RG01_St01");   // 둘 가운데 하나
            OpenMissions();
            QuestManager quests = QuestManager.Instance;

            // 다 세지 않은 퀘스트: 창의 버튼은 가는 길을 보이고 (완료를 보내지 않는다), 서버도 거절한다
            Assert.Equal("ACCEPTED", Shown(DailyRow("Daily_StageClear")));
            quests.Complete("Daily_StageClear", QuestCategory.SUB);
            Frames();
            Assert.DoesNotContain(log, line => line.Contains("Request Quest/Complete"));
            int cash = Server.accountModel.cash;
            foreach (string early in new[] { "Daily_StageClear", Constants.DAILY_FINAL_SUB_QUEST })
                NetworkManager.Instance.RequestAuto("Quest/Complete", MessageData.Data("QuestId", early), response => { });
            Frames();
            Assert.Equal(2, log.Count(line => line.StartsWith("[Error] Request Quest/Complete failed: " + MockQuestNetworkHandler.ErrorNotCompletable)));
            Assert.False(Missions.dailyQuestListController.buttonComplete.isEnabled);

            // 셋을 다 받으면 마지막 일일 퀘스트 버튼이 켜지고, 누르면 그 보상 (캐시 10)
            ClearStage("RG01_St01");
            MockQuestNetworkHandler.AddDailyProgress("1", c => c is StaticData.Quest.Condition.SendStaminaToFriends, 1);   // 우편의 스태미나 선물
            MockQuestNetworkHandler.AddDailyProgress("1", c => c is StaticData.Quest.Condition.GambleOrMaking, 1);          // 뽑기 상자
            OpenMissions();
            foreach (string id in new[] { "Daily_StageClear", "Daily_SendStamina", "Daily_GambleBox" })
                Click(DailyRow(id).Button_COMPLETABLE);
            Assert.True(Missions.dailyQuestListController.buttonComplete.isEnabled);
            Click(Missions.dailyQuestListController.buttonComplete.gameObject);
            Assert.Equal(cash + 10, Server.accountModel.cash);
            Assert.Equal(cash + 10, (int)AccountManager.Instance.Cash);
            Assert.False(Missions.dailyQuestListController.buttonComplete.isEnabled);

            // 받은 것은 다시 주지 않는다
            NetworkManager.Instance.RequestAuto("Quest/Complete", MessageData.Data("QuestId", "Daily_StageClear"), response => { });
            Frames();
            Assert.Contains(log, line => line.StartsWith("[Error] Request Quest/Complete failed: " + MockQuestNetworkHandler.ErrorAlreadyCompleted));
            Assert.Equal(cash + 10, Server.accountModel.cash);
        }

        static GuideMissionButtonController[] GuideRows =>
            Missions.guideMission.GetComponentsInChildren<GuideMissionButtonController>().OrderBy(row => row.index).ToArray();

        [Fact]
        public void TheGuideTabPaysTheCurrentMissionAndMovesToTheNextWhoseButtonGoesToItsScreen()
        {
            ServerCharacter("1").stamina = 10;
            LogInAndSelect("1");
            OpenLobby();
            OpenMissions();
            Assert.Null(Missions.GetComponent<UISoundController>());
            Click(Missions.tabs[1].gameObject);
            Assert.Equal("Sound/Prefab/UI/Button_Click", Missions.GetComponent<UISoundController>().prefabName);   // 탭을 누르면 딸깍 소리 (OnClickTabButton)

            // 다섯 미션의 페이지: 첫 미션 (10 레벨) 은 받을 수 있고 뒤의 것은 잠겨 있다
            Assert.True(Missions.guideMission.activeSelf);
            Assert.False(Missions.dailyQuest.activeSelf);
            GuideMissionButtonController[] rows = GuideRows;
            Assert.Equal(5, rows.Length);
            Assert.True(rows[0].Button_COMPLETABLE.activeSelf);
            Assert.Equal(new[] { false, true, true, true, true }, rows.Select(row => row.Lock.activeSelf));
            Assert.Equal("STAMINA", rows[0].itemSlot.itemInfo.Id);
            GuideMissionListController list = Missions.guideMission.GetComponentInChildren<GuideMissionListController>();
            Assert.Equal("[00ff00]0[-]/5", list.missionCountLabel.text);
            Assert.Equal("StageBuff_Test", list.specialReward.itemInfo.Id);   // 페이지 끝 미션의 보상

            int gold = ServerCharacter("1").gold;
            Click(rows[0].Button_COMPLETABLE);

            Assert.Equal((15, gold + 500), (ServerCharacter("1").stamina, ServerCharacter("1").gold));
            Assert.Equal(15, PlayerManager.Instance.currentCharacterInfo.stamina);
            Assert.Equal((int)QuestState.COMPLETED, Server.modeRecords.questStates["1"]["Guide_Level10"].questStatus);
            rows = GuideRows;
            Assert.True(rows[0].Button_COMPLETED.activeSelf);
            Assert.True(rows[1].Button_ACCEPTED.activeSelf);   // 스킬 하나를 1 레벨로: 아직 없다
            Assert.False(rows[1].Lock.activeSelf);
            Assert.Equal("[00ff00]1[-]/5", list.missionCountLabel.text);
            Assert.Equal("Guide_SkillLevelup", PlayerManager.Instance.currentCharacterInfo.currentGuidMission.guideMission.Id);

            // 진행 중인 미션의 버튼은 그 일을 하는 화면으로 간다
            var loaded = new System.Collections.Generic.List<string>();
            Scenes.BuildScenes(loaded.Add);
            Click(rows[1].Button_ACCEPTED);
            Assert.Equal(new[] { StaticdataConstants.SCENE_SKILL }, loaded);
        }

        [Fact]
        public void AGuideRewardThatWouldOverflowIsNotAskedForAndTheServerPaysMissionsOnlyInOrderOnceMet()
        {
            LogInAndSelect("1");   // 스태미나가 가득 (50/50)
            OpenLobby();
            OpenMissions();
            Click(Missions.tabs[1].gameObject);

            // 스태미나 보상이 넘친다: 보내지 않고 넘치는 아이템을 알린다
            Click(GuideRows[0].Button_COMPLETABLE);
            Assert.DoesNotContain(log, line => line.Contains("Request Quest/Complete"));
            Assert.NotEqual((int)QuestState.COMPLETED, Server.modeRecords.questStates["1"]["Guide_Level10"].questStatus);
            Assert.Equal(50, ServerCharacter("1").stamina);

            // 서버: 앞의 미션을 받기 전의 미션, 서버가 보는 조건 (레벨, 스킬 레벨, 스테이지 클리어) 을 채우지 않은 미션은 주지 않는다
            ServerCharacter("1").stamina = 0;
            void Complete(string id, bool paid)
            {
                NetworkManager.Instance.RequestAuto("Quest/Complete", MessageData.Data("QuestId", id), response => { });
                Frames();
                Assert.Equal(paid, Server.modeRecords.questStates["1"][id].questStatus == (int)QuestState.COMPLETED);
            }
            Complete("Guide_SkillLevelup", false);
            Complete("Guide_Level10", true);
            Complete("Guide_SkillLevelup", false);
            NetworkManager.Instance.RequestAuto("Skill/LevelUp", MessageData.Data("SkillId", "Gradiberserker_Skill01", "PaymentType", StaticdataConstants.GOLD), response => { });
            Frames();
            Complete("Guide_SkillLevelup", true);
            Complete("Guide_StageClear_St02", false);
            ClearStage("RG01_St02");
            Complete("Guide_StageClear_St02", true);
            Assert.Equal(3, log.Count(line => line.StartsWith("[Error] Request Quest/Complete failed: " + MockQuestNetworkHandler.ErrorNotCompletable)));
        }

        // 로비의 미션 버튼: 가이드 미션 레벨 (3) 전에는 열리는 레벨만 알리고, 일일 퀘스트 레벨 (9) 전에는 가이드 미션 탭으로 열고 일일 퀘스트 탭을 잠근다
        [Fact]
        public void BelowTheirLevelsTheMissionButtonOnlyTellsTheLevelAndTheDailyTabIsLocked()
        {
            LogInAndSelect("9");   // Burst 2 레벨
            OpenLobby();
            Click(GameObject.Find("Button_DailyQuest"));
            Assert.False(Missions.gameObject.activeSelf);
            Assert.EndsWith("Level" + StaticData.Constants.OPEN_GUIDE_MISSION_LEVEL + "[-].", Object.FindObjectOfType<Popup>().message);

            SelectCharacter("8");   // Side 3 레벨
            OpenLobby();
            RunUntil(() => TutorialManager.Instance.currentPrefabController != null, 10, "Side's lobby tutorial");   // 시작하며 일일 퀘스트 창을 닫는 트로피 안내를 기다린다
            Click(GameObject.Find("Button_DailyQuest"));
            Assert.True(Missions.gameObject.activeSelf);
            Assert.True(Missions.dailyQuestLock.activeSelf);
            Assert.True(Missions.guideMission.activeSelf);
            Assert.False(Missions.dailyQuest.activeSelf);
        }
    }
}
