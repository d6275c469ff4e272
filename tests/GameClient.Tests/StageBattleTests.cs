using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Difficulty = StageData.StageDifficultyType;

namespace GameClient.Tests
{
    // 첫 스테이지 (RG01_St01) 를 로비에서 시작해 끝까지: 스테이지 씬과 LoadingStage, 전투, 클리어와 보상.
    public class StageBattleTests : OfflineGameTest
    {
        static PlayerManager Player => PlayerManager.Instance;

        // 로비에서 스테이지 선택 화면이 하는 것 (UISelectStageModeManager → SelectStageController.OnStage): Stage/Start 를 보내고
        // 스테이지 씬을 읽는다. 스테이지 씬이 LoadingStage 를 더하고 파이프라인이 플레이어를 만들 때까지 돌린다.
        void EnterStage(string characterId = "1", Difficulty difficulty = Difficulty.EASY)
        {
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            new GameObject("SelectStage").AddComponent<SelectStageController>().OnStage(difficulty, "RG01_St01", new List<string>(), StageData.StageType.NORMAL, null);
            RunUntil(() => Player.Player != null && Player.Player.PlayerGameObject != null && StageManager.Instance.CurrentStage != null, 20, "the stage");
            Frames(10);
        }

        // 화면의 조이스틱: 밀면 UIStageManager 에 OnMove (방향, "joystick") 를 보낸다 (놓으면 0)
        static void Stick(Vector2 direction)
        {
            UIStageManager.Instance.gameObject.SendMessage("OnMove", MessageData.Data("direction", direction, "type", "joystick"));
        }

        static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
        }

        static GameObject Me => Player.Player.PlayerGameObject;

        // 스테이지 씬이 LoadingStage 를 더하고, 파이프라인이 플레이어 (직업, 능력치, 스킬 버튼) 와 그 펫을 만들고, 씬의 NPC 가 데이터대로 선다.
        [Fact]
        public void TheFirstStageLoadsWithThePlayerItsPetAndTheNpcsOfTheScene()
        {
            EnterStage();

            Assert.Equal("RG01_St01", StageManager.Instance.CurrentStageID);
            PlayerController me = Player.Player.playerController;
            Assert.Equal("Gradiberserker", me.ClassInfo.Id);
            Assert.Equal(Player.PlayerStatus.HealthPoint, me.HealthPoint);
            Assert.Equal(me.TotalHealthPoint, me.CurrentHealthPoint);
            Assert.Equal(StageManager.Instance.CurrentStage.data.PlayerPosition.z, Me.transform.position.z);
            Assert.Equal("Stand", Me.GetComponent<ActionController>().CurrentActionId);
            Assert.Equal("Gradiberserker_NormalAttack", UIStageManager.Instance.skillSlotList[0].skillname);
            // 장착한 펫 (Work_Pet_Rare_1) 이 플레이어 뒤에 선다
            PetController pet = Object.FindObjectOfType<PetController>();
            Assert.Equal("Work_Pet_Rare_1", pet.PetId);
            Assert.Equal(Me.transform, pet.PlayerTr);
            // 섹터 1 의 NPC 둘과 섹터 2 의 보스: 스테이지의 몬스터 레벨과 쉬움의 배율로 능력치를 가진다
            List<EnemyController> npcs = StageManager.Instance.CurrentStage.enemyList.Cast<EnemyController>().ToList();
            Assert.Equal(new[] { "RG01_St01_Npc1", "RG01_St01_Npc1", "RG01_St01_Boss1" }, npcs.Select(npc => npc.npcData.Id));
            Assert.Equal(new[] { 1, 1, 2 }, npcs.Select(npc => npc.SectorID));
            float rate = StaticDataManager.Instance.NpcDifficultyStatusRate.DifficultyStatusList.Find(o => o.Difficulty.ToString() == "EASY").NpcStatusRate.HealthPointRate;
            Assert.Equal(StaticDataManager.Instance.npcLevelStatusInfo["NORMAL"].StatusList[0].HealthPoint * rate, npcs[0].CurrentHealthPoint);
            Assert.Equal(StaticDataManager.Instance.npcLevelStatusInfo["BOSS"].StatusList[0].HealthPoint * rate + npcs[2].npcData.AdditionalStatus.HealthPoint, npcs[2].CurrentHealthPoint);
            // 싸움은 아직이다: 섹터에 들어가기 전의 NPC 는 맞지 않는다
            Assert.All(npcs, npc => Assert.Equal(1, npc.UnhitableFlag));
        }
    }
}
