using System.Linq;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 튜토리얼 (TutorialManager 와 Tuto* 단계): 로비와 화면이 캐릭터 레벨에 맞는 것을 시작하고 (Player/Character/startTutorial, 서버가
    // 계정에 마친 것으로 적는다), 오버레이 (UI/Tutorial) 를 눌러 단계를 넘기며 (다음 버튼, 가리키는 단계는 누르는 자리나 화면 전체),
    // 마친 튜토리얼은 다시 보이지 않는다.
    public class TutorialTests : StageTest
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

        static TutorialPrefabController Overlay => Tutorials.currentPrefabController;

        // 오버레이를 누른다: 말하는 단계는 다음 버튼, 가리키는 단계 (다음 버튼이 숨는다) 는 가리킨 것 위의 자리 (TouchCollider) 나
        // 가리킨 것이 없으면 화면 전체 (DefaultCollider). 셋 다 누르면 TutorialPrefabController.OnNextClick.
        static void Press(Component part)
        {
            Assert.True(part.gameObject.activeInHierarchy, part.name + " is shown");
            part.gameObject.SendMessage("OnClick");
            for (int i = 0; i < 3; i++) EngineHost.Frame(0.1f);
        }

        static void Next() => Press(Overlay.NextButton);

        // 가리키는 단계: 다음 버튼이 숨고 가리키는 것과 그림자가 보인다
        static void AssertPointer()
        {
            Assert.False(Overlay.NextButton.gameObject.activeSelf);
            Assert.True(Overlay.TouchPoint.activeSelf && Overlay.Shadow.gameObject.activeSelf);
        }

        // 이름으로 가리킨 것 (단계의 touchPrefabTargetName): 누르는 자리가 그 위에 있고 화면 전체 자리는 꺼진다
        static void AssertTouchOn(string target)
        {
            AssertPointer();
            Assert.False(Overlay.DefaultCollider.gameObject.activeSelf);
            Assert.Equal(GameObject.Find(target).transform.position, Overlay.TouchCollider.transform.position);
        }

        // 마스터 레벨 튜토리얼 (TutoMasterLevel): 계정의 마스터 레벨은 최대 레벨 (70) 의 캐릭터가 쌓는 경험치로 오르므로 70 레벨에서.
        // 출하된 계정의 Reaper (70 레벨) 가 로비에 들어오면 시작하고 (로비 목록에서 엘리트 스테이지 튜토리얼보다 앞), 가리키는 단계 (6, 13, 15, 18)
        // 는 오버레이를 눌러 넘긴다: 13 은 스킬 버튼, 15 는 마스터 스킬 탭, 18 은 MT_ARMOR 칸 (찾기가 고른다) 을 누른다.
        [Fact]
        public void TheMasterLevelTutorialStartsInTheLobbyLeadsToTheMasterSkillsAndIsNotShownAgain()
        {
            LogInAndSelect("7");
            OpenLobby();

            // 로비에 들어오면 튜토리얼: 서버가 계정에 적고, 오버레이가 첫 단계를 보인다
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.MasterLevelTutorial));
            Assert.Contains(Position(TutorialManager.MasterLevelTutorial), Server.accountModel.tutorialList);
            Assert.Equal(0, Tutorials.currentStep);
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoMasterLevel.Step0"), Overlay.DialogueLabel.text);

            // 6 단계는 가리킨 것이 없다: 화면 전체를 누른다. 7 단계가 다시 말을 보인다
            while (Tutorials.currentStep < 6) Next();
            AssertPointer();
            Press(Overlay.DefaultCollider);
            Assert.True(Overlay.NextButton.gameObject.activeSelf);

            // 13 단계는 스킬 버튼을 가리키고, 그 자리를 누르면 그 버튼이 눌려 스킬 화면에서 이어진다 (14 단계가 화면을 기다려 오버레이를 다시 놓는다)
            while (Tutorials.currentStep < 13) Next();
            AssertTouchOn("Button_Skill");
            Press(Overlay.TouchCollider);
            RunUntil(() => Tutorials.currentStep == 15, 20, "the tutorial on the skill screen");
            Assert.Equal(StaticdataConstants.SCENE_SKILL, Application.loadedLevelName);

            // 15 단계: 마스터 스킬 탭
            AssertTouchOn("Tab_MasterSkill");
            Press(Overlay.TouchCollider);
            Assert.True(UISkillManager.Instance.masterSkillModule.activeSelf);

            // 18 단계는 MT_ARMOR 칸을 찾아 가리킨다 (화면 전체 자리로 누른다). 19, 20 단계도 가리키는 모양이라 화면을 누르고, 21 단계가 말을 보인다
            Next();
            Next();
            AssertPointer();
            Press(Overlay.DefaultCollider);
            Assert.Equal("MT_ARMOR", UISkillManager.Instance.skillListController.selectSkillId);
            Press(Overlay.DefaultCollider);
            Press(Overlay.DefaultCollider);
            Assert.Equal(21, Tutorials.currentStep);
            Next();

            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.MasterLevelTutorial));
            Assert.Null(Object.FindObjectOfType<TutorialPrefabController>());

            // 로비에 돌아와도 다시 시작하지 않는다 (다시 로그인해도: 서버의 목록). 그 다음의 엘리트 스테이지 튜토리얼이 시작한다.
            LogInAndSelect("7");
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.EliteStageTutorial));
            Assert.Null(Tutorials.GetComponent<TutoMasterLevel>());
            Assert.Single(Server.accountModel.tutorialList, p => p == Position(TutorialManager.MasterLevelTutorial));
        }

        // 첫 죽음 튜토리얼 (TutoFirstDeath): 스테이지에서 처음 죽으면 (UIStageManager.UI_ShowPlayerDie) 죽음 창 위에서 시작한다. 마지막 단계 (5) 는
        // 가리키는 단계라 화면을 눌러 끝내고, 그 죽음의 부활은 캐시 없이 된다 (StageManager.firstDeathTutorial). 다음 죽음에는 보이지 않는다.
        [Fact]
        public void TheFirstDeathInAStageShowsItsTutorialOverTheDeathPopupAndThatReviveIsFree()
        {
            EnterStage();   // Gradi, 30 레벨
            PlayerController me = Player.Player.playerController;
            me.ChangeStatus(ObjectBase.StatusType.HP, true, -99.99f);   // HP 가 바닥인 채로 섹터 1 의 NPC 에게 간다
            WalkTo(11);
            PopupDie die = UIStageManager.Instance.popupDie;
            RunUntil(() => die.gameObject.activeSelf && Overlay != null, 1800, "the death popup and the tutorial");
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.FirstDeathTutorial));
            Assert.Contains(Position(TutorialManager.FirstDeathTutorial), Server.accountModel.tutorialList);
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoFirstDeath.Step0"), Overlay.DialogueLabel.text);

            while (Tutorials.currentStep < 5) Next();
            AssertPointer();
            Press(Overlay.DefaultCollider);
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.FirstDeathTutorial));

            int cash = Server.accountModel.cash;
            die.transform.Find("Button_Yes").SendMessage("OnClick");
            Frames();
            Assert.False(me.isDead || die.gameObject.activeSelf);
            Assert.Equal((cash, cash), (Server.accountModel.cash, AccountManager.Instance.Cash));

            // 다시 죽으면 튜토리얼 없이 죽음 창만 뜬다
            me.ChangeStatus(ObjectBase.StatusType.HP, true, -99.99f);
            RunUntil(() => die.gameObject.activeSelf, 1800, "the second death popup");
            Frames();
            Assert.True(me.isDead);
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.Null(Object.FindObjectOfType<TutorialPrefabController>());
        }

        static PopupFriendWindow OpenFriendWindow()
        {
            Click(GameObject.Find("Button_Friend"));
            Frames(5);
            Assert.True(UILobbyManager.Instance.PopupFriendWindow.gameObject.activeSelf);
            return UILobbyManager.Instance.PopupFriendWindow;
        }

        static FriendListContents FriendRow(PopupFriendWindow window, string name) =>
            window.friendList.GetComponentsInChildren<FriendListContents>().First(row => row.labelId.text == name);

        // 친구 튜토리얼 (TutoFriend): 출하된 DemonBlade (8 레벨) 가 로비에 들어오면 시작한다. 친구와 추천 친구를 가리키는 단계는 가리킨 것이 없어
        // 화면을 눌러 넘긴다. 스트라이커 튜토리얼 (TutoStriker) 은 친구 튜토리얼을 본 계정에서, 스트라이커를 둘 수 있는 레벨 (9) 의 캐릭터가
        // 친구가 있어 스트라이커 창 (PopupSelectStriker) 을 열면 시작한다: DemonBlade 가 Gradi (30 레벨) 에게 보낸 친구 신청을 Gradi 가 받아들이고,
        // 스테이지 선택에서 스테이지의 시작을 누른다.
        [Fact]
        public void TheFriendTutorialRunsInTheLobbyAndThenTheStrikerTutorialWhenAFriendCanBeChosenAsStriker()
        {
            LogInAndSelect("6");
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.FriendTutorial));
            Assert.Contains(Position(TutorialManager.FriendTutorial), Server.accountModel.tutorialList);
            Next();
            AssertPointer();   // 1: ForceToSelectFriend
            Press(Overlay.DefaultCollider);
            AssertPointer();   // 2: ForceToSelectRecommendedFriend
            Press(Overlay.DefaultCollider);
            Next();            // 3: OnSelectFriend 가 말을 다시 보인다
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.FriendTutorial));

            // 친구 창의 추천 탭에서 Gradi 에게 신청한다. Gradi 는 받은 신청 탭에서 받아들인다.
            PopupFriendWindow window = OpenFriendWindow();
            FriendRow(window, "Gradi").buttonFriendListContents.SendMessage("OnClick");
            Frames();
            LogInAndSelect("1");
            OpenLobby();
            Assert.Null(Tutorials.CurrentTutorial);
            window = OpenFriendWindow();
            window.tabs[2].value = true;
            Frames();
            FriendRow(window, "DemonBlade").buttonFriendListContents.SendMessage("OnClick");
            Frames();

            // 스테이지 선택의 첫 스테이지 팝업에서 시작을 누르면 스트라이커 창에 DemonBlade 가 있고, 스트라이커 튜토리얼이 시작한다
            UILobbyManager.Instance.UI_EnterModeType(ModeListController.StageModeType.STAGEMODE);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SELECT_STAGE && UISelectStageModeManager.IsInit, 10, "the stage select screen");
            Frames();
            UISelectStageModeManager select = UISelectStageModeManager.Instance;
            Click(select.stageListRoot.GetComponentsInChildren<StageListIconContents>()[0].gameObject);
            Click(select.PopupSelectStage.transform.Find("Button_GameStart").gameObject);
            Assert.Equal("DemonBlade", select.PopupSelectStriker.GetComponentsInChildren<StrickerListContents>().Single().labelName.text);
            RunUntil(() => Tutorials.IsCurrentTutorial(TutorialManager.StrikerTutorial) && Overlay != null, 10, "the striker tutorial");
            Assert.Contains(Position(TutorialManager.StrikerTutorial), Server.accountModel.tutorialList);
            Next();
            AssertPointer();   // 1: ForceToSelectStriker
            Press(Overlay.DefaultCollider);
            Next();            // 2: OnSelectFriend
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.StrikerTutorial));
        }

        // 오버레이가 보이는 대로 누른다 (말은 다음 버튼, 가리키는 단계는 가리킨 것 위의 자리나 화면 전체). 오버레이가 숨은 동안 (화면을 기다리는
        // 단계) 은 기다린다.
        void PressThrough(string id)
        {
            for (int i = 0; i < 600 && Tutorials.IsCurrentTutorial(id); i++)
            {
                if (Overlay == null || !Overlay.gameObject.activeInHierarchy)
                    EngineHost.Frame(0.1f);
                else
                    Press(Overlay.NextButton.gameObject.activeSelf ? Overlay.NextButton : Overlay.DefaultCollider.gameObject.activeSelf ? (Component)Overlay.DefaultCollider : Overlay.TouchCollider);
            }
            Assert.True(Tutorials.IsTutorialDone(id), id + " is done");
        }

        // 스테이지 선택 튜토리얼 (TutoSelectStage, 1 레벨): 로비 목록에서 만들기와 장비 튜토리얼 다음이다. 출하된 Ice (1 레벨) 가 로비에 들어오면 만들기
        // 튜토리얼이 첫 스테이지로 데려가고, 돌아온 로비에서 장비 튜토리얼, 그 다음에 로비에 들어오면 스테이지 선택 튜토리얼이 시작해 스테이지 선택
        // 화면을 기다린다 (그 씬에서 오버레이를 놓는다). 20 단계부터는 두 번째 스테이지 (RG01_St02) 안에서 이어지고 (StageController 가 다시 놓는다),
        // 보상 상자를 고르면 (21) 과 버튼들이 뜨면 끝난다.
        [Fact]
        public void TheSelectStageTutorialFollowsTheCreateAndEquipmentTutorialsIntoTheSecondStage()
        {
            LogInAndSelect("10");
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.CreateTutorial));
            RunUntil(() => Application.loadedLevelName == "RG01_St01", 10, "the first stage");
            PlayTheCreateTutorial();
            Press("Button_GotoLobby");
            RunUntil(() => UILobbyManager.IsInit && Tutorials.IsCurrentTutorial(TutorialManager.EquipTutorial), 20, "the equipment tutorial in the lobby");
            Assert.Equal(1, PlayerManager.Instance.level);
            PressThrough(TutorialManager.EquipTutorial);

            // 다시 로비에 들어오면 스테이지 선택 튜토리얼: 오버레이는 스테이지 선택 화면에서 뜬다
            OpenLobby();
            Assert.True(Tutorials.IsCurrentTutorial(TutorialManager.SelectStage));
            Assert.Contains(Position(TutorialManager.SelectStage), Server.accountModel.tutorialList);
            Assert.True(Overlay == null);   // 로비의 오버레이는 없다 (마지막 것은 지워졌다)
            UILobbyManager.Instance.UI_EnterModeType(ModeListController.StageModeType.STAGEMODE);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SELECT_STAGE && Overlay != null, 20, "the tutorial on the stage select screen");
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoSelectStage.Step0"), Overlay.DialogueLabel.text);
            while (Tutorials.currentStep < 20) Next();

            // 두 번째 스테이지를 고르고 시작한다: 스테이지 안에서 20 단계의 오버레이가 다시 뜬다
            UISelectStageModeManager select = UISelectStageModeManager.Instance;
            Click(select.stageListRoot.GetComponentsInChildren<StageListIconContents>()[1].gameObject);
            Click(select.PopupSelectStage.transform.Find("Button_GameStart").gameObject);
            Click(select.PopupSelectStriker.transform.Find("Button_GameStart").gameObject);
            UntilTheStage("RG01_St02");
            RunUntil(() => Overlay != null, 20, "the tutorial in the second stage");
            Assert.Equal(20, Tutorials.currentStep);
            Assert.Equal(Locale.Locale.Localize("Tutorial.TutoSelectStage.Step20"), Overlay.DialogueLabel.text);

            // 깨고 보상 상자를 고르면 21 단계, 넘기면 (버튼들이 뜬다) 끝난다
            PlayToTheClear();
            OpenTheRewardBoxes();
            Press("Box1");
            Assert.Equal(21, Tutorials.currentStep);
            Seconds(3);
            Press("Button_Pass");
            Assert.Null(Tutorials.CurrentTutorial);
            Assert.True(Tutorials.IsTutorialDone(TutorialManager.SelectStage));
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
