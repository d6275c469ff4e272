using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Model;
using LitJson;
using StaticData;
using UnityEngine;
using Xunit;
using Difficulty = StageData.StageDifficultyType;
using Mission = StaticData.AwakenMission.Condition.ConditionType;
using Rank = StaticData.NpcData.NPCRankType;

namespace GameClient.Tests
{
    // 스테이지를 시작하고 끝낸 캐릭터의 진행 (경험치와 레벨업, 스테이지 라이센스, 쓴 스테이지 버프) 이 서버에서 규칙대로 계산되고
    // PlayerManager 가 그것을 받는지. 라이센스는 스테이지를 싸워 깨서 (StageTest), 경험치 표의 정확한 값이 드는 것은 결과 화면의
    // 요청을 손으로 보내서.
    public class PlayerProgressTests : StageTest
    {
        static List<int> ExpTable => StaticDataManager.Instance.expTable.ExpTableList;

        static int PowerOf(ClassData.Status status)
        {
            CharInfo info = Player.currentCharacterInfo;
            return GameUtilManager.Instance.statusModule.GetPower(status, info.skillContainer.skillList, info.classType, InventoryManager.Instance.skillModifier);
        }

        // 스테이지 선택 화면 (UISelectStageModeManager → SelectStageController.OnStage: Stage/Start) 과 스테이지 로딩이 부르는 것
        // (LoadingStagePipelineController → PlayerManager.StartStage) 만: 싸움 없이 정해 둔 경험치로 끝내는 판을 위해.
        void StartStage(Difficulty difficulty, params string[] buffs)
        {
            new GameObject("SelectStage").AddComponent<SelectStageController>().OnStage(difficulty, "RG01_St01", new List<string>(buffs), StageData.StageType.NORMAL, null);
            Frames();
            Player.StartStage();
        }

        // 결과 화면 (UIStageManager.GoSelectReward) 이 보내는 Player/Character/Update (처치 경험치, 주운 골드, 쓴 아이템) 와, 그 답을
        // 받은 OnUpdateCharacter 가 계정, PlayerManager, 인벤토리에 하는 것: 처치 경험치를 경험치 표의 정확한 값으로 보낸다.
        StageResultModel Finish(Difficulty difficulty, bool clear, int exp, int gold = 0)
        {
            StageResultModel result = null;
            NetworkManager.Instance.RequestAuto("Player/Character/Update", MessageData.Data(
                "Clear", clear, "Exp", exp, "Gold", gold, "StageId", "RG01_St01", "StageDifficulty", (int)difficulty,
                "UsedItemList", ItemManager.Instance.GetComsumedItemsToServer()), response =>
                {
                    result = JsonMapper.ToObject<StageResultModel>(response);
                    CharacterModel character = result.updatedCharacterInfo;
                    AccountManager.Instance.UpdateAccountLevel(result.accountModel);
                    Player.UpdateAll(character);
                    InventoryManager.Instance.UpdateInventory(character.inventorySlotSize, character.socketCount, character.inventorySocketSlotSize, character.inventory, character.itemSlots);
                    InventoryManager.Instance.UpdateInventory(ItemData.InventoryTabType.STAGE_BUFF_TAB, character.inventory);
                    Player.InitStageBuff();
                });
            Frames();
            return result;
        }

        [Fact]
        public void ClearingAStageWithAHeldBuffLevelsUpByTheExpTableAndUsesUpOneBuff()
        {
            LogInAndSelect("1");   // Gradi 30 레벨, 경험치 0, StageBuff_Test 3 개
            int powerBefore = (int)Player.currentCharacterInfo.power;

            StartStage(Difficulty.EASY, "StageBuff_Test");
            Assert.Equal("StageBuff_AttackUp", Assert.Single(Player.UseStageBuffList).id);
            // 처치 경험치 89990 + 클리어 경험치 10 = 30 레벨의 90000: 31 레벨, 경험치 0
            StageResultModel result = Finish(Difficulty.EASY, true, 89990, 100);

            Assert.Equal((31, 0, 90000), (ServerCharacter("1").level, ServerCharacter("1").exp, ServerCharacter("1").totalExp));
            Assert.Equal((31, 0), (Player.level, Player.exp));
            Assert.True(Player.CheckPlayerLevelUp());
            ClassData.Status status = Player.PlayerStatus;   // 레벨업 뒤에 스테이터스와 전투력을 다시 센다
            Assert.Equal(PowerOf(status), (int)Player.currentCharacterInfo.power);
            Assert.True(Player.currentCharacterInfo.power > powerBefore);
            // 골드: 주운 것 100 + 클리어 100 + 첫 클리어 보상 500; 스태미나: Fatigue 1
            Assert.Equal(110000 + 700, ServerCharacter("1").gold);
            Assert.Equal(49, ServerCharacter("1").stamina);
            Assert.Equal(new[] { "HPPotion", "MPPotion", "Work_HEAD_Low" }, result.rewardItemIdList.Select(item => item.itemId));   // 보상 화면의 상자 셋
            // 가진 버프를 썼다: 서버에서 하나 줄고, 끝난 뒤 버프 목록도 그 수를 센다
            Assert.Equal(2, ServerCharacter("1").inventory.Find(m => m.itemId == "StageBuff_Test").count);
            Assert.Equal(2, Player.currentCharacterInfo.buffItemList.Find(b => b.BuffItemId == "StageBuff_Test").Count);
        }

        [Fact]
        public void ExpCrossesSeveralLevelsAtOnceStopsAtTheTopLevelAndMovesTheRestToTheAccountUpToItsTopLevel()
        {
            ServerCharacter("3").level = Constants.MAXIMUM_LEVEL - 1;   // Scythe 69 레벨
            LogInAndSelect("9");   // Burst 2 레벨, 경험치 0, 버프 없음

            // 서버: 실패한 판도 처치 경험치는 받는다. 2 → 3 → 4 → 5 레벨, 7 이 남는다
            StartStage(Difficulty.EASY, "StageBuff_Test");
            Finish(Difficulty.EASY, false, ExpTable[1] + ExpTable[2] + ExpTable[3] + 7);
            Assert.Equal((5, 7), (ServerCharacter("9").level, ServerCharacter("9").exp));
            Assert.Equal((5, 7), (Player.level, Player.exp));
            // 가지지 않은 버프는 시작할 때 상점 값 (골드 1000) 으로 산다
            Assert.Equal(30000 - 1000, ServerCharacter("9").gold);

            // 다음 스테이지의 결과 화면은 시작할 때의 경험치에서 얻은 양을 센다
            StartStage(Difficulty.EASY);
            Assert.Equal(7, Player.prevExp);

            // 스테이지 안 (스페셜 스테이지의 처치, EnemyController → AddExp): 여러 레벨을 한 번에, 전투력도 다시 센다
            Player.levelUpOnUpdate = false;   // 로비가 앞의 레벨업을 보였다
            int power = Player.GetPower();
            // 서버가 올린 레벨은 게임 안의 레벨업이 아니다: 로비가 레벨업 패키지를 여는 표시 (InGameLevelup) 는 스테이지 안에서만 켜진다
            Assert.NotEqual("true", PlayerPrefsManager.Instance.GetString(PlayerPrefsManager.InGameLevelup));
            Player.AddExp(ExpTable[4] + ExpTable[5] - 7 + 3);
            Assert.Equal((7, 3), (Player.level, Player.exp));
            Assert.True(Player.CheckPlayerLevelUp());
            Assert.Equal("true", PlayerPrefsManager.Instance.GetString(PlayerPrefsManager.InGameLevelup));
            ClassData.Status status = Player.PlayerStatus;
            Assert.Equal(PowerOf(status), (int)Player.currentCharacterInfo.power);
            Assert.True(Player.currentCharacterInfo.power > power);

            // 마지막 레벨 (MAXIMUM_LEVEL) 에서 멈추고, 서버는 남은 경험치를 계정에 (계정 경험치 표로 레벨업) 준다
            SelectCharacter("3");
            StartStage(Difficulty.EASY);
            Player.AddExp(ExpTable[68] + 50000);
            Assert.Equal(Constants.MAXIMUM_LEVEL, Player.level);
            Assert.False(AccountManager.Instance.HaveNewSkill());
            Finish(Difficulty.EASY, false, ExpTable[68] + 25000);
            Assert.Equal((Constants.MAXIMUM_LEVEL, 0), (ServerCharacter("3").level, ServerCharacter("3").exp));
            Assert.Equal((2, 15000), (Server.accountModel.level, Server.accountModel.exp));   // 계정 1 → 2 레벨에 10000
            Assert.Equal((Constants.MAXIMUM_LEVEL, 2), (Player.level, (int)AccountManager.Instance.level));
            // 계정 2 레벨에 열리는 마스터 스킬 (MT_HP_UP): 레벨을 올린 응답 뒤에 새 스킬 표시, 스킬 화면을 열면 (UILobbyManager) 꺼진다
            Assert.True(AccountManager.Instance.HaveNewSkill());
            AccountManager.Instance.skillContainer.SetNewSkill(false);
            Assert.False(AccountManager.Instance.HaveNewSkill());

            // 계정의 마지막 레벨 (계정 경험치 표의 -1) 에서는 일일 퀘스트 (로비의 QuestManager.Complete) 의 보상 경험치가 쌓이기만 한다
            int top = StaticDataManager.Instance.accountExpTable.ExpTableList.Count;
            Server.accountModel.level = top;
            KritikaMobile.Network.Mock.MockQuestNetworkHandler.AddDailyProgress("3", c => c is StaticData.Quest.Condition.SendStaminaToFriends, 1);
            QuestManager.Instance.RequestDailyQuestList();
            Frames();
            QuestManager.Instance.Complete("Daily_SendStamina", QuestCategory.SUB);
            Frames();
            Assert.Equal((top, 15000 + 100), (Server.accountModel.level, Server.accountModel.exp));
            Assert.Equal(top, (int)AccountManager.Instance.level);
        }

        [Fact]
        public void TheFriendMarkCountsOnlyRequestsTheFriendWindowShowsAndHasNotShownYet()
        {
            LogInAndSelect("1");
            // Friend/List 의 답 (FriendContainer.OnFriendList): 신청 둘, 하나는 캐릭터를 지운 사람의 것
            FriendContainer friends = Player.currentCharacterInfo.friendContainer;
            friends.friendApplyList = new List<FriendApplyModel> { new FriendApplyModel { id = "a1" }, new FriendApplyModel { id = "a2", deleted = true } };
            Assert.True(Player.HaveNewFriendRequest());
            // 친구 창 (PopupFriendWindow.Init) 은 지운 캐릭터의 신청을 빼고 보여 주고, 보인 목록을 남긴다
            PlayerPrefsManager.Instance.Set("NewReceivedFriendList1", friends.friendApplyList.FindAll(a => !a.deleted));
            Assert.False(Player.HaveNewFriendRequest());
            friends.friendApplyList.Add(new FriendApplyModel { id = "a3" });
            Assert.True(Player.HaveNewFriendRequest());
        }

        [Fact]
        public void TheStageListOpensOnTheEpisodeOfTheLastStageAndOnTheFirstAfterAStageOfNoEpisode()
        {
            // 결과 화면이 SelectedStageId 에 남긴 스테이지의 에피소드를 스테이지 목록 (StageListController) 이 연다
            Assert.Equal("RG01", StageListController.CurrentEpisode("RG01_St02").Id);
            // 요일 던전처럼 에피소드에 없는 스테이지 다음에는 첫 에피소드 (목록이 곧 .Name 을 읽는다)
            Assert.Equal(StaticDataManager.Instance.episodeInfo.Values.First().Id, StageListController.CurrentEpisode("Daily_St01").Id);
        }

        // 라이센스: 일시정지 창에서 나간 판은 아무것도 열지 않는다. 싸워 깬 쉬움의 첫 클리어 보상 (RG01_St01_EASY) 이 이 스테이지의 보통과
        // 다음 스테이지의 쉬움을 연다. 보통을 깨면 어려움이 열린다. 다시 깬 쉬움은 보상을 다시 주지 않고 열린 난이도를 내리지 않는다.
        // 어려움까지 깨면 스테이지를 다 깼다.
        [Fact]
        public void AClearOpensTheLicencesOfItsFirstClearRewardOnceAndAFailureOpensNothing()
        {
            EnterStage("2");   // Ripper, 첫 스테이지의 쉬움만 열렸다
            StageManager stages = StageManager.Instance;
            Assert.Equal(Difficulty.NULL, Player.GetStageLicense("RG01_St02").diffcult);
            Press("Button_Pause");
            UIStageManager.Instance.popupPause.transform.Find("Button_Ok").SendMessage("OnClick");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            Assert.Equal(Difficulty.EASY, Assert.Single(ServerCharacter("2").stageLicense).diffcult);
            Assert.False(Player.GetStageLicense("RG01_St01").clearEasy);

            StartFromTheLobby(Difficulty.EASY);
            PlayToTheClear();
            Assert.True(Player.GetStageLicense("RG01_St01").clearEasy);
            Assert.True(stages.HasStageLicense("RG01_St01", Difficulty.NORMAL));
            Assert.False(stages.HasStageLicense("RG01_St01", Difficulty.HARD));
            Assert.True(stages.HasStageLicense("RG01_St02", Difficulty.EASY));
            Assert.False(Player.GetStageLicense("RG01_St02").clearEasy);
            Assert.Equal(100000 + 100 + 500 + ScoreManager.Instance.rawGold, ServerCharacter("2").gold);   // 클리어, 첫 클리어 보상, 주운 골드
            BackToTheLobby();

            StartFromTheLobby(Difficulty.NORMAL);
            PlayToTheClear();
            Assert.True(stages.HasStageLicense("RG01_St01", Difficulty.HARD));
            Assert.False(Player.isStageAllCleared("RG01_St01"));
            BackToTheLobby();

            int gold = ServerCharacter("2").gold;
            StartFromTheLobby(Difficulty.EASY);
            PlayToTheClear();
            Assert.Equal(gold + 100 + ScoreManager.Instance.rawGold, ServerCharacter("2").gold);
            Assert.Equal(Difficulty.HARD, Player.GetStageLicense("RG01_St01").diffcult);
            BackToTheLobby();

            StartFromTheLobby(Difficulty.HARD);
            PlayToTheClear();
            Assert.True(Player.isStageAllCleared("RG01_St01"));
            Assert.Equal(2, ServerCharacter("2").stageLicense.Count);
        }

        // 결과 화면들이 각성 미션에 알리는 값 (UIStageManager.OnUpdateCharacter: 열쇠 배수, 스테이지 종류 0; UITowerTrialManager:
        // 깬 층, 스테이지 종류 5; PlayerInfoController: 전투력이 바뀜) 으로 미션마다 그 조건이 가리키는 것만 센다.
        [Fact]
        public void AwakeningMissionsCountOnlyTheClearsKillsAndFloorsTheirConditionsName()
        {
            LogInAndSelect("7");   // Reaper, 70 레벨
            AwakeningManager.Instance.RequestAwakeningMissionList(true);   // 로비가 새 표시를 위해 받는 목록
            Frames();
            (float, QuestState) Progress(string id)
            {
                AwakenQuest quest = Player.awakeningMissionList.Find(q => q.questId == id);
                return (quest.currentCount, quest.questState);
            }
            void Clear(bool elite, int keyFactor, params Rank[] kills)
            {
                new GameObject("SelectStage").AddComponent<SelectStageController>().OnStage(Difficulty.EASY, "RG01_St01", new List<string>(), StageData.StageType.NORMAL, null, keyFactor, elite);
                Frames();
                for (int i = 0; i < kills.Length; i++) BattleManager.Instance.DieNpc(i + 1, "npc", kills[i], 1);   // EnemyController 가 죽을 때
                Player.UpdateAwakeningMissionList(Mission.StageClear, ScoreManager.Instance.keyFactor);
                Player.UpdateAwakeningMissionList(Mission.MonsterKill, 0);
                Player.UpdateAwakeningMissionList(Mission.EliteStageClear, 1);
                Player.UpdateAwakeningMissionList(Mission.EliteStageClearCount, 1);
            }

            // 쉬움 RG01_St01 을 열쇠 2 배로: 스테이지와 난이도가 맞는 미션만 배수만큼, 일반 스테이지의 보스 처치만, 엘리트 미션은 세지 않는다
            Clear(false, 2, Rank.NORMAL, Rank.BOSS, Rank.NORMAL);
            Assert.Equal((2f, QuestState.COMPLETABLE), Progress("Awaken_StageClear_St01_Easy"));
            Assert.Equal((0f, QuestState.ACCEPTED), Progress("Awaken_StageClear_St01_Normal"));
            Assert.Equal((0f, QuestState.ACCEPTED), Progress("Awaken_StageClear_St02"));
            Assert.Equal((1f, QuestState.ACCEPTED), Progress("Awaken_MonsterKill_Boss"));
            Assert.Equal((0f, QuestState.ACCEPTED), Progress("Awaken_MonsterKill_Tower"));
            Assert.Equal((0f, QuestState.ACCEPTED), Progress("Awaken_EliteStageClear"));
            Assert.Equal((0f, QuestState.ACCEPTED), Progress("Awaken_EliteStageClearCount"));

            // 엘리트 스테이지: 다른 스테이지를 가리키는 엘리트 미션은 빼고 센다; 처치는 이 스테이지의 기록만
            Clear(true, 1, Rank.BOSS);
            Assert.Equal((1f, QuestState.COMPLETABLE), Progress("Awaken_EliteStageClear"));
            Assert.Equal((0f, QuestState.ACCEPTED), Progress("Awaken_EliteStageClear_St02"));
            Assert.Equal((1f, QuestState.ACCEPTED), Progress("Awaken_EliteStageClearCount"));
            Assert.Equal((2f, QuestState.COMPLETABLE), Progress("Awaken_MonsterKill_Boss"));

            // 탑의 시련의 층 클리어: 10 층부터 한 번씩, 처치는 등급을 가리지 않는 탑의 시련 미션에
            Application.LoadLevel("TowerTrial");
            Frames();
            foreach (int floor in new[] { 9, 10, 12 })
            {
                BattleManager.Instance.DieNpc(floor, "npc", Rank.CHAMPION, 1);
                Player.UpdateAwakeningMissionList(Mission.TowerTrialClear, floor);
            }
            Player.UpdateAwakeningMissionList(Mission.MonsterKill, 5);
            Assert.Equal((2f, QuestState.COMPLETABLE), Progress("Awaken_TowerTrialClear"));
            Assert.Equal((3f, QuestState.COMPLETABLE), Progress("Awaken_MonsterKill_Tower"));

            // 스테이터스 미션은 지금의 스테이터스 값을 Value 에 견준다 (바뀐 횟수가 아니다)
            Player.UpdateAwakeningMissionList(Mission.AchieveStatus, 1);
            Assert.Equal((Player.PlayerStatus.HealthPoint, QuestState.ACCEPTED), Progress("Awaken_AchieveStatus_HealthPoint"));
        }
    }
}
