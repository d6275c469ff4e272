using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 튜토리얼 (TutorialManager 와 Tuto* 단계): 로비와 화면이 캐릭터 레벨에 맞는 것을 시작하고 (Player/Character/startTutorial, 서버가
    // 계정에 마친 것으로 적는다), 오버레이 (UI/Tutorial) 의 다음 버튼으로 단계를 넘기며, 마친 튜토리얼은 다시 보이지 않는다.
    public class TutorialTests : OfflineGameTest
    {
        static TutorialManager Tutorials => TutorialManager.Instance;

        static int Position(string id) => StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(t => t.id == id) + 1;

        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        void OpenLobby()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            for (int i = 0; i < 5; i++) EngineHost.Frame(0.1f);
        }

        // 오버레이의 다음 버튼 (TutorialPrefabController.OnNextClick)
        void Next()
        {
            Tutorials.currentPrefabController.OnNextClick();
            for (int i = 0; i < 3; i++) EngineHost.Frame(0.1f);
        }

        [Fact]
        public void TheMasterLevelTutorialStartsInTheLobbyLeadsToTheMasterSkillsAndIsNotShownAgain()
        {
            ServerCharacter("1").level = 60;
            LogInAndSelect("1");
            OpenLobby();

            // 로비에 들어오면 60 레벨의 튜토리얼: 서버가 계정에 적고, 오버레이가 첫 단계를 보인다
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.MasterLevelTutorial));
            Assert.Contains(Position(TutorialManager.MasterLevelTutorial), Server.accountModel.tutorialList);
            Assert.Equal(0, Tutorials.currentStep);
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoMasterLevel.Step0"), Tutorials.currentPrefabController.DialogueLabel.text);

            // 13 단계는 스킬 버튼을 가리키고, 다음을 누르면 그 버튼이 눌려 스킬 화면에서 이어진다
            while (Tutorials.currentStep < 13) Next();
            Assert.True(Tutorials.currentPrefabController.Shadow.gameObject.activeSelf);
            Next();
            RunUntil(() => Tutorials.currentStep == 15, 20, "the tutorial on the skill screen");   // 14 단계는 스킬 화면을 기다려 오버레이를 다시 놓는다
            Assert.Equal(StaticdataConstants.SCENE_SKILL, Application.loadedLevelName);
            Assert.NotNull(Tutorials.currentPrefabController);
            // 15 단계: 마스터 스킬 탭을 누르게 한다
            Next();
            Assert.True(UISkillManager.Instance.masterSkillModule.activeSelf);
            // 18 단계는 MT_ARMOR 칸을 가리키고, 다음이 그 칸을 고른다
            while (Tutorials.currentStep < 19) Next();
            Assert.Equal("MT_ARMOR", UISkillManager.Instance.skillListController.selectSkillId);
            while (Tutorials.CurrentTutorial != null) Next();

            Assert.True(Tutorials.IsTutorialDone(TutorialManager.MasterLevelTutorial));
            Assert.Null(Object.FindObjectOfType<TutorialPrefabController>());

            // 로비에 돌아와도 다시 시작하지 않는다 (다시 로그인해도: 서버의 목록)
            LogInAndSelect("1");
            OpenLobby();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Null(Tutorials.GetComponent<TutoMasterLevel>());
            Assert.Null(Object.FindObjectOfType<TutorialPrefabController>());
            Assert.Single(Server.accountModel.tutorialList, p => p == Position(TutorialManager.MasterLevelTutorial));
        }

        void OpenEnhance()
        {
            Click(GameObject.Find("Button_Enhance"));
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_ENHANCE && UIEnhanceManager.IsInit, 10, "the enhance screen");
            for (int i = 0; i < 5; i++) EngineHost.Frame(0.1f);
        }

        // 강화 화면 (UIEnhanceManager.Init → OnEnterEnhance): 첫 강화 안내 (TutoEnhanceRe1) 를 마친 계정에게만 두 번째 안내를 한 번
        [Fact]
        public void TheEnhanceScreenStartsTheSecondEnhanceTutorialOnlyAfterTheFirstAndOnlyOnce()
        {
            LogInAndSelect("1");   // Gradi 30 레벨
            OpenLobby();
            OpenEnhance();
            Assert.Null(Tutorials.CurrentTutorial);   // 첫 안내를 하지 않았다

            Server.accountModel.tutorialList.Add(Position(TutorialManager.EnhanceRemindTutorial1));
            LogInAndSelect("1");
            OpenLobby();
            OpenEnhance();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.EnhanceRemindTutorial2));
            Assert.Contains(Position(TutorialManager.EnhanceRemindTutorial2), Server.accountModel.tutorialList);
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoEnhanceRe2.Step0"), Tutorials.currentPrefabController.DialogueLabel.text);
            Next();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.EnhanceRemindTutorial2));

            OpenLobby();
            OpenEnhance();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Null(Object.FindObjectOfType<TutorialPrefabController>());
        }

        // 오버레이에서 누를 수 있는 것: 다음 버튼이 보이면 그것, 아니면 켜진 화면 전체 자리 (DefaultCollider), 아니면 가리킨 자리 (TouchCollider)
        static GameObject Pressable(TutorialPrefabController overlay) =>
            overlay.NextButton.gameObject.activeInHierarchy ? overlay.NextButton.gameObject
            : overlay.DefaultCollider.gameObject.activeInHierarchy ? overlay.DefaultCollider.gameObject
            : overlay.TouchCollider.gameObject.activeInHierarchy && overlay.TouchCollider.size != Vector3.zero ? overlay.TouchCollider.gameObject : null;

        // 오버레이를 누른다. 오버레이가 잠시 비켜 화면을 만지게 두면 (몇 초) 다시 누를 것이 나올 때까지 기다린다.
        void Touch()
        {
            TutorialPrefabController overlay = Tutorials.currentPrefabController;
            for (int i = 0; i < 100 && Pressable(overlay) == null; i++) EngineHost.Frame(0.1f);
            Click(Pressable(overlay));
            for (int i = 0; i < 3; i++) EngineHost.Frame(0.1f);
        }

        // 지금 튜토리얼을 step 까지 누르며 넘긴다
        void TouchUntil(int step)
        {
            while (Tutorials.currentStep < step) Touch();
        }

        // 오버레이가 씬을 바꾸는 것을 누르고, 다음 씬에서 튜토리얼이 오버레이를 다시 놓을 때까지
        void TouchInto(string scene, int step)
        {
            Touch();
            RunUntil(() => Application.loadedLevelName == scene && Tutorials.currentStep == step && Tutorials.currentPrefabController != null, 30, scene);
            for (int i = 0; i < 3; i++) EngineHost.Frame(0.1f);
        }

        // 가리킨 것이 오버레이 아래로 옮겨졌고, 가리키는 것 (TouchPoint) 과 그 아래의 누르는 자리 (TouchCollider) 가 그 위에 있다
        static void AssertPointsAt(GameObject target)
        {
            TutorialPrefabController overlay = Tutorials.currentPrefabController;
            Assert.Same(overlay.transform, target.transform.parent);
            Assert.Same(overlay.TouchPoint.transform, overlay.TouchCollider.transform.parent);
            Assert.Equal(target.transform.position, overlay.TouchPoint.transform.position);
            Assert.False(overlay.NextButton.gameObject.activeSelf);
        }

        static ModeListContents Mode(ModeListController.StageModeType type) =>
            Object.FindObjectsOfType<ModeListContents>().Single(mode => mode.type == type);

        // Shadow (13 레벨) 의 로비 튜토리얼 TutoArena1 은 아레나 칸을 가리키고, 오버레이를 누르면 아레나 모드가 열리며 거기서 TutoArena2 가 이어진다
        [Fact]
        public void TheArenaTutorialPointsAtTheArenaEntryWhosePressOpensTheArenaModeWhereTheSecondArenaTutorialRuns()
        {
            LogInAndSelect("4");
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.ArenaTutorial1));
            AssertPointsAt(Mode(ModeListController.StageModeType.ARENA).gameObject);

            Touch();
            RunUntil(() => UIArenaModeManager.IsInit && Tutorials.IsCurrentTutorial(TutorialManager.ArenaTutorial2) && Tutorials.currentPrefabController != null, 30, "the second arena tutorial");
            Assert.Equal(StaticdataConstants.ARENA_MODE, Application.loadedLevelName);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.ArenaTutorial1));
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoArena2.Step0"), Tutorials.currentPrefabController.DialogueLabel.text);
            Touch();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Subset(new System.Collections.Generic.HashSet<int>(Server.accountModel.tutorialList),
                new System.Collections.Generic.HashSet<int> { Position(TutorialManager.ArenaTutorial1), Position(TutorialManager.ArenaTutorial2) });
        }

        // Ripper (20 레벨): 로비의 목록 순서대로 강화 이월 안내 (강화 버튼 → 강화 화면) 를 마치고, 로비에 돌아오면 타워 트라이얼 안내가
        // 도전 모드 칸 → 도전 모드 → 타워 트라이얼 버튼 → 타워 트라이얼 선택 화면으로 이끈다. 둘 다 서버에 마친 것으로 적힌다.
        [Fact]
        public void RippersLobbyTutorialsLeadThroughTheEnhanceScreenAndThenIntoTheTowerTrial()
        {
            LogInAndSelect("2");
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.EnhanceSuccessionTutorial));
            TouchUntil(3);
            AssertPointsAt(GameObject.Find("Button_Enhance"));
            TouchInto(StaticdataConstants.SCENE_ENHANCE, 5);
            while (Tutorials.CurrentTutorial != null) Touch();
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.EnhanceSuccessionTutorial));
            Assert.Null(Object.FindObjectOfType<TutorialPrefabController>());

            Click(GameObject.Find("Button_GoLobby"));
            RunUntil(() => UILobbyManager.IsInit && Tutorials.currentPrefabController != null, 30, "the lobby's next tutorial");
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.TowerTrialTutorial));
            TouchUntil(2);
            AssertPointsAt(Mode(ModeListController.StageModeType.MONSTERWAVE).gameObject);
            TouchInto(StaticdataConstants.CHANLLENGE_MODE, 4);
            AssertPointsAt(GameObject.Find("Button_TowerTrial"));
            TouchInto(StaticdataConstants.SCENE_TOWERTRIAL, 6);
            Assert.True(Tutorials.currentPrefabController.NextButton.gameObject.activeSelf);
            Touch();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(UISelectTowerTrialManager.IsInit);
            Assert.Subset(new System.Collections.Generic.HashSet<int>(Server.accountModel.tutorialList),
                new System.Collections.Generic.HashSet<int> { Position(TutorialManager.EnhanceSuccessionTutorial), Position(TutorialManager.TowerTrialTutorial) });
        }

        // Side (3 레벨): 트로피 안내가 뽑기 버튼 → 뽑기 화면으로 이끌어 (화면을 만지게 비켜 주는 동안을 지나) 끝나고, 로비에 돌아오면
        // 뽑기 다시 안내 (TutoGambleBoxRe1) 가 뽑기 버튼을 가리키며, 누르면 뽑기 화면에서 두 번째 안내가 이어진다.
        [Fact]
        public void SidesTrophyTutorialEndsOnTheGambleBoxAndTheGambleReminderThenLeadsThereAgain()
        {
            LogInAndSelect("8");
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.TrophyTutorial));
            TouchUntil(3);
            AssertPointsAt(GameObject.Find("Button_Gamble"));
            TouchInto(StaticdataConstants.SCENE_GAMBLE, 5);
            TouchUntil(14);
            Assert.False(Tutorials.currentPrefabController.DefaultCollider.gameObject.activeSelf);   // 5 초 동안 화면을 만지게 둔다
            while (Tutorials.CurrentTutorial != null) Touch();
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.TrophyTutorial));

            Click(GameObject.Find("Button_GoLobby"));
            RunUntil(() => UILobbyManager.IsInit && Tutorials.currentPrefabController != null, 30, "the gamble reminder");
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.GambleBoxRemindTutorial1));
            AssertPointsAt(GameObject.Find("Button_Gamble"));
            Touch();
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_GAMBLE && Tutorials.IsCurrentTutorial(TutorialManager.GambleBoxRemindTutorial2)
                && Tutorials.currentPrefabController != null, 30, "the second gamble reminder");
            Touch();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Subset(new System.Collections.Generic.HashSet<int>(Server.accountModel.tutorialList), new System.Collections.Generic.HashSet<int> {
                Position(TutorialManager.TrophyTutorial), Position(TutorialManager.GambleBoxRemindTutorial1), Position(TutorialManager.GambleBoxRemindTutorial2) });
        }

        // Reaper (70 레벨, 지옥 RG10_St09 를 깼다): 로비의 튜토리얼을 (목록에서 먼저 오는 것은 끝까지 누르고 로비로 돌아와) 넘기면
        // 엘리트 스테이지 안내가 스테이지 모드 칸을 가리키고, 누르면 스테이지 선택 화면에서 끝난다. 그 뒤 각성하면 각성 포인트 안내가 시작한다.
        [Fact]
        public void ReapersEliteStageTutorialEndsOnTheStageSelectAndAwakeningThenStartsTheAwakenPointTutorial()
        {
            LogInAndSelect("7");
            OpenLobby();
            while (!Tutorials.IsCurrentTutorial(TutorialManager.EliteStageTutorial))
            {
                Assert.NotNull(Tutorials.CurrentTutorial);
                while (Tutorials.CurrentTutorial != null) Touch();
                OpenLobby();
            }
            TouchUntil(4);
            AssertPointsAt(Mode(ModeListController.StageModeType.STAGEMODE).gameObject);
            TouchInto(StaticdataConstants.SELECT_STAGE, 6);
            while (Tutorials.CurrentTutorial != null) Touch();
            Assert.True(UISelectStageModeManager.IsInit);
            Assert.Equal(StaticdataConstants.SELECT_STAGE, Application.loadedLevelName);
            Assert.Contains(Position(TutorialManager.EliteStageTutorial), Server.accountModel.tutorialList);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.EliteStageTutorial));

            // 로비에서 각성하면 (각성 창의 미션을 캐시로 끝내고 모두 완료) 각성 포인트 안내가 시작해, 각성 창을 닫고 스킬 버튼 → 스킬 화면으로 이끈다
            OpenLobby();
            Assert.Null(Tutorials.CurrentTutorial);
            Click(GameObject.Find("Button_Awaken"));
            PopupAwakenBase awaken = PopupAwakenBase.GetAwakeningPopup();
            foreach (AwakenQuestListContents row in awaken.awakenQuestListController.GetComponentsInChildren<AwakenQuestListContents>().Where(row => row.Button_CASH_COMPLETABLE.activeSelf).ToArray())
            {
                Click(row.Button_CASH_COMPLETABLE);
                Click(Object.FindObjectOfType<Popup>().buttonYes.gameObject);
            }
            Click(awaken.awakenQuestListController.buttonComplete.gameObject);
            Assert.True(PlayerManager.Instance.currentCharacterInfo.isAwakened);
            RunUntil(() => Tutorials.IsCurrentTutorial(TutorialManager.AwakenPointTutorial) && Tutorials.currentPrefabController != null, 10, "the awaken point tutorial");
            TouchUntil(13);
            Assert.False(awaken.gameObject.activeInHierarchy);   // 12 단계가 각성 창을 닫았다
            AssertPointsAt(GameObject.Find("Button_Skill"));
            TouchInto(StaticdataConstants.SCENE_SKILL, 15);
            Touch();
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Contains(Position(TutorialManager.AwakenPointTutorial), Server.accountModel.tutorialList);
        }

        // 홀의 만들기 화면으로 캐릭터를 만든다 (HallTests 처럼: 빈 자리, 직업, 이름 확인, 만들기)
        void CreateCharacter(string button, string name)
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_HALL);
            RunUntil(() => UICharacterManager.IsInit && Application.loadedLevelName == StaticdataConstants.SCENE_HALL, 10, "the hall");
            for (int i = 0; i < 5; i++) EngineHost.Frame(0.1f);
            UICharacterManager hall = UICharacterManager.Instance;
            Click(hall.GetComponentsInChildren<CharacterSelectListContents>().First(row => string.IsNullOrEmpty(row.characterId)).gameObject);
            Click(GameObject.Find(button));
            hall.create.InputText.value = name;
            Click(GameObject.Find("Button_NameCheck"));
            Click(Object.FindObjectOfType<Popup>().labelConfirmButton.transform.parent.gameObject);
            Click(GameObject.Find("Button_Create"));
        }

        // 새 캐릭터의 만들기 튜토리얼 (TutoCreateCharacter): 계정이 아직 하지 않았으면 첫 스테이지 (RG01_St01, 쉬움) 를 시작해 읽는다.
        // 스테이지 안의 단계는 스테이지 화면의 일이다.
        [Fact]
        public void ANewCharacterPlaysTheCreateTutorialsFirstStageOnlyOnAnAccountThatHasNotPlayedIt()
        {
            Server.accountModel.characters.RemoveAll(c => c.classType == ClassData.ClassType.IceMagician || c.classType == ClassData.ClassType.Lolita);
            Server.accountModel.tutorialList = new System.Collections.Generic.List<int> { Position(TutorialManager.CreateTutorial) };
            LogIn();
            CreateCharacter("Button_IceMagician", "Neo");
            Frames();
            Assert.Equal(StaticdataConstants.SCENE_HALL, Application.loadedLevelName);
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Equal("Neo", PlayerManager.Instance.currentCharacterInfo.name);

            Server.accountModel.tutorialList.Clear();
            LogIn();
            CreateCharacter("Button_Lolita", "Neo2");
            RunUntil(() => Application.loadedLevelName == "RG01_St01", 5, "the first stage");
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.CreateTutorial));
            Assert.Equal(new[] { Position(TutorialManager.CreateTutorial) }, Server.accountModel.tutorialList);
            Assert.Equal(("RG01_St01", StageData.StageDifficultyType.EASY), (StageManager.Instance.CurrentStageID, StageManager.Instance.CurrentDifficulty));
            Assert.Equal("Neo2", PlayerManager.Instance.currentCharacterInfo.name);
        }
    }
}
