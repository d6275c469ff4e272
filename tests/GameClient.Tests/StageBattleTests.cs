using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;
using Difficulty = StageData.StageDifficultyType;

namespace GameClient.Tests
{
    // 첫 스테이지 (RG01_St01) 에 들어가 싸우는 테스트의 바탕: 로비에서 스테이지를 시작하고, 조이스틱과 버튼으로 싸워 깬다.
    public abstract class StageTest : OfflineGameTest
    {
        protected static PlayerManager Player => PlayerManager.Instance;

        protected void EnterStage(string characterId = "1", Difficulty difficulty = Difficulty.EASY, string strikerName = null, params string[] buffs)
        {
            LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            StartFromTheLobby(difficulty, strikerName, buffs);
        }

        // 로비의 모험 칸 (UILobbyManager.UI_EnterModeType) 이 여는 스테이지 선택 화면에서, 그 화면의 시작이 하는 것 (UISelectStageModeManager →
        // 씬의 SelectStageController.OnStage): Stage/Start 를 보내고 스테이지 씬을 읽는다. 스테이지 씬이 LoadingStage 를 더하고 파이프라인이
        // 플레이어를 만들 때까지 돌린다. (화면의 팝업과 버튼을 누르는 길은 StageSelectTests 가 본다.)
        protected void StartFromTheLobby(Difficulty difficulty, string strikerName = null, params string[] buffs)
        {
            // 스테이지 선택 화면의 스트라이커 고르기 (UISelectStageModeManager.GetStrikerList): 로비가 시작할 때 받는 친구 목록 (Friend/List)
            // 의 지우지 않은 친구
            Hall.Friend.UIStruct.Striker striker = null;
            if (strikerName != null)
            {
                FriendContainer friends = Player.currentCharacterInfo.friendContainer;
                RunUntil(() => friends.friendList.Exists(f => f.name == strikerName && !f.deleted), 10, "the lobby's friend list");
                striker = new Hall.Friend.UIStruct.Striker(friends.friendList.Find(f => f.name == strikerName && !f.deleted));
            }
            UILobbyManager.Instance.UI_EnterModeType(ModeListController.StageModeType.STAGEMODE);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SELECT_STAGE && UISelectStageModeManager.IsInit, 10, "the stage select screen");
            Frames();
            GameObject.FindWithTag("GameController").GetComponent<SelectStageController>().OnStage(difficulty, "RG01_St01", new List<string>(buffs), StageData.StageType.NORMAL, striker);
            UntilTheStage("RG01_St01");
        }

        // 스테이지 씬을 읽고, 그 씬이 더한 LoadingStage 의 파이프라인이 플레이어를 만들 때까지 돌린다
        protected void UntilTheStage(string stageId)
        {
            RunUntil(() => Application.loadedLevelName == stageId, 10, "the stage scene");
            RunUntil(() => Player.Player != null && Player.Player.PlayerGameObject != null && StageManager.Instance.CurrentStage != null, 20, "the stage");
            Frames(10);
        }

        // 화면의 조이스틱: 밀면 UIStageManager 에 OnMove (방향, "joystick") 를 보낸다 (놓으면 0)
        protected static void Stick(Vector2 direction)
        {
            UIStageManager.Instance.gameObject.SendMessage("OnMove", MessageData.Data("direction", direction, "type", "joystick"));
        }

        protected static void Press(string button)
        {
            GameObject.Find(button).SendMessage("OnClick");
        }

        protected static GameObject Me => Player.Player.PlayerGameObject;

        protected static StageController Stage => StageManager.Instance.CurrentStage as StageController;

        protected static List<EnemyController> Npcs => StageManager.Instance.CurrentStage.enemyList.Cast<EnemyController>().ToList();

        // 조이스틱을 위로 밀어 (카메라에서 먼 쪽, +z) 그 자리까지 달린다
        protected void WalkTo(float z)
        {
            Stick(new Vector2(0, 1));
            RunUntil(() => Me.transform.position.z >= z, 300, "walking to z " + z);
            Stick(Vector2.zero);
            Frames(2);
        }

        // 기본 공격 버튼을 거듭 누른다
        protected void AttackUntil(System.Func<bool> done, int frames, string what)
        {
            for (int frame = 0; frame < frames && !done(); frame++)
            {
                if (frame % 10 == 0) Press("Button_DefaultAttack");
                EngineHost.Frame();
            }
            Assert.True(done(), what);
        }

        // 화면을 한 번 누른다 (UIInGameManager 가 Input.touchCount 를 본다)
        protected static void Touch()
        {
            Input.SetTouches(new Touch { phase = TouchPhase.Began });
            EngineHost.Frame();
            Input.SetTouches();
        }

        protected static void Seconds(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.5f) EngineHost.Frame(0.5f);
        }

        // 스테이지를 끝까지 싸운다: 보스 앞의 섹터들을 깨고, 보스 게이트를 지나 보스를 기본 공격으로 쓰러뜨리면 보스 클리어 연출 뒤에 스테이지가
        // 깨진다. 화면을 누르면 클리어 화면 (엘리트 스테이지는 엘리트 클리어 화면) 이 뜨고 결과 (Player/Character/Update, 엘리트 스테이지는
        // Stage/Elite/Finish) 를 보낸다.
        protected void PlayToTheClear()
        {
            int kills = ScoreManager.Instance.killCount + Npcs.Count;
            EnemyController boss = ToTheBoss();
            Assert.Equal(0, boss.UnhitableFlag);
            Assert.True(UIStageManager.Instance.bossGauge.gameObject.activeSelf);
            AttackUntil(() => boss.isDead, 600, "the boss falls");
            RunUntil(() => StageManager.Instance.IsCleared(), 400, "the clear");
            Assert.Equal(kills, ScoreManager.Instance.killCount);

            Seconds(2);
            Touch();
            Frames();
            Assert.True((StageManager.Instance.IsSelectEliteStage ? (Component)UIStageManager.Instance.EliteStageClearController : UIStageManager.Instance.clearController).gameObject.activeSelf);
        }

        // 섹터 하나를 깬다: 게이트 체커를 지나면 그 섹터의 NPC 들이 깨어나 다가오고 (다른 섹터의 NPC 는 맞지 않는다), 기본 공격에 쓰러진다.
        // 섹터가 깨지면 다음 섹터의 게이트가 열린다.
        protected void ClearSector(int sector)
        {
            WalkTo(Npcs.Where(npc => npc.SectorID == sector).Min(npc => npc.transform.position.z) - 3);
            Assert.All(Npcs, npc => Assert.Equal(npc.SectorID == sector ? 0 : 1, npc.UnhitableFlag));
            AttackUntil(() => Npcs.All(npc => npc.SectorID != sector), 300, "the sector " + sector + " NPCs fall");
            Assert.Equal(sector, Stage.lastClearedSector);
        }

        // 보스 앞의 섹터들 (첫 스테이지는 섹터 1 과 2, 다른 스테이지는 섹터 1) 중 아직 깨지 않은 것을 깨고 보스 구역에 들어서 보스 앞에 선다
        protected EnemyController ToTheBoss()
        {
            int bossSector = Npcs.Max(npc => npc.SectorID);
            for (int sector = 1; sector < bossSector; sector++)
                if (Npcs.Exists(npc => npc.SectorID == sector)) ClearSector(sector);
            EnemyController boss = Npcs.Single();
            WalkTo(boss.transform.position.z - 4);
            return boss;
        }

        // 클리어 화면을 눌러 보상 화면으로: 보상 셋이 상자 속으로 들어가고 상자를 고를 차례가 된다
        protected void OpenTheRewardBoxes()
        {
            Seconds(4);
            Press("TouchArea");
            Assert.True(UIStageManager.Instance.selectRewardController.gameObject.activeSelf);
            Seconds(5);
        }

        // 만들기 튜토리얼 (TutoCreateCharacter) 의 첫 스테이지를 끝까지 (단계마다 보는 것은 HallTests): 말은 다음 버튼, 가리키는 단계는 오버레이를
        // 누르고, 오버레이가 없는 동안 싸운다. 섹터 1 을 깨거나 섹터 2, 3 에 들어서면 오버레이가 돌아온다. 보상 상자 하나를 고르고 넘기면 끝난다.
        protected void PlayTheCreateTutorial()
        {
            TutorialManager tutorial = TutorialManager.Instance;
            RunUntil(() => Player.Player?.PlayerGameObject != null && tutorial.currentPrefabController != null, 30, "the stage and the tutorial");
            TutorialPrefabController overlay = tutorial.currentPrefabController;
            void Tap(Component part) { part.SendMessage("OnClick"); Frames(); }
            void EnterSector(int step)
            {
                Stick(new Vector2(0, 1));
                RunUntil(() => tutorial.currentStep == step, 300, "the tutorial's step " + step);
                Stick(Vector2.zero);
            }
            for (int step = 0; step < 3; step++) Tap(overlay.NextButton);
            Tap(overlay.DefaultCollider);
            Tap(overlay.DefaultCollider);
            ClearSector(1);
            Seconds(1);
            for (int step = 6; step < 9; step++) Tap(overlay.NextButton);
            EnterSector(10);
            RunUntil(() => Time.timeScale == 0, 60, "the pause at the skill slot");
            Tap(overlay.TouchCollider);
            ClearSector(2);
            EnterSector(12);
            Tap(overlay.NextButton);
            Tap(overlay.NextButton);
            PlayToTheClear();
            OpenTheRewardBoxes();
            Press("Box1");
            Seconds(3);
            Press("Button_Pass");
            Assert.True(tutorial.IsTutorialDone(TutorialManager.CreateTutorial));
        }

        // 보상 화면에서 첫 상자를 고르고, 두 번째 상자는 넘긴다 (Button_Pass): 마지막 단계의 버튼들이 뜬다
        protected void PassTheSecondBox()
        {
            OpenTheRewardBoxes();
            Press("Box1");
            Seconds(3);
            Press("Button_Pass");
        }

        // 보상 화면의 마지막 단계에서 보이고 눌리는 버튼들
        protected static IEnumerable<string> RewardButtons =>
            UIStageManager.Instance.selectRewardController.buttons.Where(b => b.gameObject.activeSelf && b.isEnabled).Select(b => b.name);

        protected static readonly string[] LastStepButtons = { "Button_SelectStage", "Button_NextStage", "Button_TryAgain", "Button_GotoLobby", "Button_FastStart" };

        // 보상 화면에서 첫 상자를 고르고, 두 번째 상자는 넘기고 (Button_Pass) 로비로 간다
        protected void BackToTheLobby()
        {
            PassTheSecondBox();
            Press("Button_GotoLobby");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }
    }

    // 첫 스테이지 (RG01_St01) 를 로비에서 시작해 끝까지: 스테이지 씬과 LoadingStage, 전투, 클리어와 보상.
    public class StageBattleTests : StageTest
    {
        // 첫 스테이지를 로비에서 끝까지: NPC 들과 보스가 플레이어의 공격에 쓰러져 스테이지가 깨지면, 클리어 화면과 Player/Character/Update 가
        // 클리어가 주는 경험치와 골드, 라이센스를 클라이언트와 서버에 준다. 보상 상자 (하나는 그냥, 하나는 캐시로) 를 고르면 마지막 단계의
        // 버튼들이 뜨고, 로비로 간다.
        [Fact]
        public void TheFirstStagePlayedFromTheLobbyClearsAndPaysWhatTheClearGives()
        {
            EnterStage();
            int killExp = Npcs.Sum(npc => Mathf.FloorToInt(npc.Exp));
            StageStaticData data = StaticDataManager.Instance.stageInfo["RG01_St01"];
            int clearGold = data.ClearGold + StaticDataManager.Instance.clearRewardInfo["RG01_St01_EASY"].Gold;   // 쉬움 배율 1, 첫 클리어 보상
            int hpPotions = ServerCharacter().inventory.Find(m => m.itemId == "HPPotion").count, mpPotions = ServerCharacter().inventory.Find(m => m.itemId == "MPPotion").count;
            int cash = Server.accountModel.cash;

            PlayToTheClear();
            Assert.Equal(killExp, ScoreManager.Instance.primitiveExp);
            int pickedGold = ScoreManager.Instance.rawGold;   // NPC 들이 떨어뜨려 주운 골드
            hpPotions += Player.normalDropList.Count(drop => drop.itemId == "HPPotion");   // 주운 물약

            // 클리어 화면 (얻는 경험치와 골드) 과 서버의 결과
            ClearController clear = UIStageManager.Instance.clearController;
            Assert.True(clear.gameObject.activeSelf);
            Assert.Equal((data.ClearExp + killExp).ToString(), clear.labelExpValue.text);
            Assert.Equal((data.ClearGold + pickedGold).ToString(), clear.labelGoldValue.text);
            Assert.Equal((30, data.ClearExp + killExp), (ServerCharacter().level, ServerCharacter().exp));
            Assert.Equal(110000 + clearGold + pickedGold, ServerCharacter().gold);
            Assert.Equal((data.ClearExp + killExp, 110000 + clearGold + pickedGold), (Player.exp, Player.gold));
            Assert.True(Player.GetStageLicense("RG01_St01").clearEasy);

            // 보상 상자: 처음 고른 것은 첫 보상 (HPPotion, 클리어와 함께 받았다), 두 번째는 캐시로 산다 (MPPotion 2 개)
            OpenTheRewardBoxes();
            Press("Box2");
            Assert.Equal(hpPotions + 1, ServerCharacter().inventory.Find(m => m.itemId == "HPPotion").count);
            Assert.Equal(hpPotions + 1, InventoryManager.Instance.GetItemData(ItemData.InventoryTabType.EQUIPMENT_TAB, 1).StackCount);
            Seconds(3);
            Press("Button_OneMore");
            GameObject.Find("Button_Yes").SendMessage("OnClick");   // 캐시를 쓸지 묻는 창
            Seconds(3);
            Press("Box3");
            Frames();
            Assert.Equal(mpPotions + 2, ServerCharacter().inventory.Find(m => m.itemId == "MPPotion").count);
            Assert.Equal(cash - KritikaMobile.Network.Mock.MockStageNetworkHandler.SELECT_REWARD_CASH, Server.accountModel.cash);
            Assert.Equal(Server.accountModel.cash, AccountManager.Instance.Cash);
            Assert.Equal(mpPotions + 2, InventoryManager.Instance.GetItemData(ItemData.InventoryTabType.EQUIPMENT_TAB, 2).StackCount);
            Assert.Equal(LastStepButtons, RewardButtons);   // 마지막 단계: 스테이지 선택, 다음 스테이지, 다시 하기, 로비, 빠른 시작

            Press("Button_GotoLobby");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
        }

        // NPC 의 드롭: Stage/Start 의 답이 스테이지의 드롭 규칙 (RG01_St01_NORMAL, RG01_St01_BOSS) 으로 서버가 굴린 드롭을 순위마다 가져온다
        // (일반 NPC 몫 둘, 보스 하나). 쓰러진 NPC 가 떨어뜨린 것을 줍는다: 골드는 점수에, 아이템은 얻은 목록에. 클리어 화면이 주운 골드를 더해
        // 보이고 아이템을 늘어놓는다. 서버는 주운 골드와 아이템을 준다.
        [Fact]
        public void TheNpcsDropWhatTheStartRolledAndTheClearPaysWhatWasPickedUp()
        {
            EnterStage();
            List<ItemModel> normal = Player.normalDropList, boss = Player.bossDropList;
            Assert.Equal(2, normal.Count);
            Assert.All(normal, drop => Assert.Contains(drop.itemId, new[] { Constants.ITEM_NONE_STRING, StaticdataConstants.GOLD, "HPPotion" }));
            Assert.Equal(("Making_Weapon_Material", 2), (Assert.Single(boss).itemId, boss[0].count));
            Assert.Empty(Player.champDropList);
            int gold = normal.Where(drop => drop.itemId == StaticdataConstants.GOLD).Sum(drop => drop.count);
            int potions = normal.Count(drop => drop.itemId == "HPPotion");
            int hpPotions = ServerCharacter().inventory.Find(m => m.itemId == "HPPotion").count;

            PlayToTheClear();
            Assert.Equal(gold, ScoreManager.Instance.rawGold);
            ClearController clear = UIStageManager.Instance.clearController;
            Assert.Equal((StaticDataManager.Instance.stageInfo["RG01_St01"].ClearGold + gold).ToString(), clear.labelGoldValue.text);
            List<(string, int)> shown = clear.itemSlotList.GetComponentsInChildren<ItemSlot>().Where(slot => slot.itemSlotInfo?.itemData != null).Select(slot => (slot.itemSlotInfo.itemData.Id, (int)slot.itemSlotInfo.StackCount)).ToList();
            Assert.Contains(("Making_Weapon_Material", 2), shown);
            Assert.Equal(potions > 0, shown.Contains(("HPPotion", potions)));

            // 서버: 클리어 골드와 첫 클리어 보상 골드에 주운 골드, 주운 재료, 주운 물약 (첫 보상 상자의 HPPotion 하나와 함께)
            int clearGold = StaticDataManager.Instance.stageInfo["RG01_St01"].ClearGold + StaticDataManager.Instance.clearRewardInfo["RG01_St01_EASY"].Gold;
            Assert.Equal(110000 + clearGold + gold, ServerCharacter().gold);
            Assert.Equal(2, ServerCharacter().inventory.Find(m => m.itemId == "Making_Weapon_Material").count);
            Assert.Equal(hpPotions + potions + 1, ServerCharacter().inventory.Find(m => m.itemId == "HPPotion").count);
        }

        // 두 번째 보상 상자는 캐시 (7) 가 있어야 산다: 모자라면 상점에 갈지 묻고 서버에는 아무것도 보내지 않으며, 예를 누르면 캐시 (캐럿) 목록이
        // 열린다. 넘기면 (Button_Pass) 마지막 단계의 버튼들이 뜨고, 스테이지 선택으로 돌아가면 그 화면의 로비 버튼이 로비로 간다.
        [Fact]
        public void WithoutTheCashTheSecondRewardBoxOpensTheKaratListAndSelectStageLeadsToAStageSelectWithALobbyButton()
        {
            Server.accountModel.cash = KritikaMobile.Network.Mock.MockStageNetworkHandler.SELECT_REWARD_CASH - 1;
            EnterStage();
            int mpPotions = ServerCharacter().inventory.Find(m => m.itemId == "MPPotion").count;
            PlayToTheClear();
            OpenTheRewardBoxes();
            Press("Box1");
            Seconds(3);

            Press("Button_OneMore");
            Popup shop = Object.FindObjectOfType<Popup>();
            Assert.Contains("UI.SelectStage.NotEnoughRequestCash", shop.labelMessage.text);
            shop.buttonYes.SendMessage("OnClick");
            Frames();
            PopupFunctionallyList karat = GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>();
            Assert.Equal(UIShopManager.ShopListType.Cash, karat.shopType);
            karat.transform.Find("Button_Close").SendMessage("OnClick");
            Assert.Equal(mpPotions, ServerCharacter().inventory.Find(m => m.itemId == "MPPotion").count);
            Assert.Equal(KritikaMobile.Network.Mock.MockStageNetworkHandler.SELECT_REWARD_CASH - 1, Server.accountModel.cash);

            Press("Button_Pass");
            Assert.Equal(LastStepButtons, RewardButtons);
            Press("Button_SelectStage");
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SELECT_STAGE && UISelectStageModeManager.IsInit, 10, "the stage select");
            Frames();
            Press("Button_GoLobby");
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
        }

        // 다음 스테이지와 다시 하기: 스테이지 선택으로 돌아가 그 스테이지 (다음 것, 같은 것) 의 팝업을 연다. 시작하면 그 스테이지를 읽는다.
        [Theory]
        [InlineData("Button_NextStage", "RG01_St02")]
        [InlineData("Button_TryAgain", "RG01_St01")]
        public void NextStageAndTryAgainOpenTheirStagesPopupOnTheStageSelectAndStartIt(string button, string stageId)
        {
            EnterStage();
            PlayToTheClear();
            PassTheSecondBox();

            Press(button);
            PopupSelectStage popup = null;
            RunUntil(() => UISelectStageModeManager.IsInit && (popup = UISelectStageModeManager.Instance.PopupSelectStage).gameObject.activeSelf, 10, "the stage popup");
            Assert.StartsWith((string)StaticDataManager.Instance.stageInfo[stageId].Name, popup.labelStageName.text);
            popup.transform.Find("Button_GameStart").SendMessage("OnClick");
            Frames();
            UISelectStageModeManager.Instance.PopupSelectStriker.transform.Find("Button_GameStart").SendMessage("OnClick");
            UntilTheStage(stageId);
            Assert.Equal((48, 48), (ServerCharacter().stamina, Player.currentCharacterInfo.stamina));   // 두 판의 스태미나 (Fatigue 1 씩)
        }

        // 빠른 시작: 처음 누르면 도움말만 뜨고 (누르면 닫힌다), 다시 누르면 스테이지 선택의 팝업 없이 같은 스테이지를 곧바로 시작해 스태미나를 쓴다.
        [Fact]
        public void FastStartShowsItsTooltipOnTheFirstPressAndThenStartsTheSameStageAgainAtOnce()
        {
            EnterStage();
            PlayToTheClear();
            PassTheSecondBox();
            FastStartButtonController fastStart = GameObject.Find("Button_FastStart").GetComponent<FastStartButtonController>();

            Press("Button_FastStart");
            Frames();
            Assert.True(fastStart.ToolTip.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.Result.Reward.FastStart.ToolTip2"), fastStart.ToolTipLabel.text);
            Assert.Equal("RG01_St01", Application.loadedLevelName);
            Assert.Equal(LastStepButtons, RewardButtons);
            fastStart.ToolTip.SendMessage("OnClick");
            Assert.False(fastStart.ToolTip.activeSelf);

            Press("Button_FastStart");
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SELECT_STAGE, 10, "the stage select");
            UntilTheStage("RG01_St01");
            Assert.Equal((48, 48), (ServerCharacter().stamina, Player.currentCharacterInfo.stamina));   // 두 판의 스태미나 (Fatigue 1 씩)
        }

        // 스테이지 안의 물약: HP 물약 칸 (ItemSlot_0) 을 누르면 (UIInGameManager.OnUseItem → InventoryManager.Use → ItemManager.UseItem →
        // 플레이어의 Restore 상태) HP 가 총 HP 의 30% 만큼 차고 칸의 수가 준다. 일시정지 창에서 나가면 (StageManager.ExitStage) 실패한
        // 판으로 Player/Character/Update 를 보내고, 서버의 그 칸도 준다. 로비로 돌아간다.
        [Fact]
        public void APotionUsedInTheStageRestoresHpAndComesOffTheStackOnTheServerWhenThePlayerLeaves()
        {
            EnterStage();
            PlayerController me = Player.Player.playerController;
            me.ChangeStatus(ObjectBase.StatusType.HP, true, -50f);   // 싸우다 HP 를 반 잃었다
            float hp = me.CurrentHealthPoint;
            ItemSlot potion = GameObject.Find("ItemSlot_0").GetComponent<ItemSlot>();
            Assert.Equal(("HPPotion", 10), (potion.itemSlotInfo.itemData.Id, (int)potion.itemSlotInfo.StackCount));

            potion.SendMessage("OnClick");

            float healed = Mathf.Min(me.TotalHealthPoint, hp + 0.3f * me.TotalHealthPoint * me.PotionRate);
            Assert.Equal(healed, me.CurrentHealthPoint, 0.01f);
            UILabel hpLabel = GameObject.Find("InGamePlayerInfo").GetComponent<InGamePlayerInfoController>().labelHp;
            Assert.Equal(Mathf.CeilToInt(me.CurrentHealthPoint) + "/" + Mathf.CeilToInt(me.TotalHealthPoint), hpLabel.text);
            Assert.Equal(9, InventoryManager.Instance.GetItemData(ItemData.InventoryTabType.EQUIPMENT_TAB, 1).StackCount);
            Assert.Equal(9, (int)potion.itemSlotInfo.StackCount);

            Press("Button_Pause");
            PopupPause pause = UIStageManager.Instance.popupPause;
            Assert.True(pause.gameObject.activeSelf);
            pause.transform.Find("Button_Ok").SendMessage("OnClick");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");

            Assert.Equal(9, ServerCharacter().inventory.Find(m => m.id == 1).count);
            Assert.Equal(9, InventoryManager.Instance.GetItemData(ItemData.InventoryTabType.EQUIPMENT_TAB, 1).StackCount);
            Assert.False(ServerCharacter().stageLicense.Exists(l => l.stageId == "RG01_St01" && l.clearEasy));
        }

        // 긴급 회피 (배운 EmergencyEscape): HP 가 30% 아래로 떨어지면 회피 버튼 (Button_EvadeSkill) 이 켜지고, 누르면 회피 동작을 하고
        // 쿨타임 (10 초) 동안 다시 눌리지 않는다. 켜지기 전에도 눌리지 않는다.
        [Fact]
        public void TheEscapeButtonLitWhenHpRunsLowFiresTheEscapeAndWaitsOutItsCooldown()
        {
            ServerCharacter().skillList.Add(new CharInfo.Skill { skillId = "EmergencyEscape", skillLevel = 1 });
            EnterStage();
            SpecialButtonController evade = GameObject.Find("Button_EvadeSkill").GetComponent<SpecialButtonController>();
            ActionController action = Me.GetComponent<ActionController>();
            Press("Button_EvadeSkill");
            Frames(2);
            Assert.NotEqual("EmergencyEscape", action.CurrentActionId);

            Player.Player.playerController.ChangeStatus(ObjectBase.StatusType.HP, true, -80f);
            RunUntil(() => evade.IsActiveButton, 60, "the escape button");
            Press("Button_EvadeSkill");
            Frames(2);
            Assert.Equal("EmergencyEscape", action.CurrentActionId);
            Assert.Equal("10", evade.labelCooldown.text);
            Assert.False(evade.GetComponent<BoxCollider>().enabled);
        }

        // EX 스킬 버튼 (Button_ExSkill): Ripper 가 배운 필살기 (Ripper_ExSkill01) 는 EX 게이지가 차야 나가고, 쓰면 게이지가 빈다.
        [Fact]
        public void TheExButtonFiresTheLearnedExSkillOnlyOnAFullGauge()
        {
            ServerCharacter("2").skillList.Add(new CharInfo.Skill { skillId = "Ripper_ExSkill01", skillLevel = 1 });
            EnterStage("2");
            PlayerController me = Player.Player.playerController;
            ActionController action = Me.GetComponent<ActionController>();
            Press("Button_ExSkill");
            Frames(2);
            Assert.NotEqual("ExSkill01", action.CurrentActionId);

            me.exGauge = 100f;   // 싸우다 EX 게이지가 찼다
            Press("Button_ExSkill");
            Frames(2);
            Assert.Equal("ExSkill01", action.CurrentActionId);
            Assert.Equal(0f, me.exGauge);
        }

        // 그 튜토리얼들을 이미 본 계정 (계정은 본 튜토리얼을 순서 + 1 로 가진다)
        void TutorialsDone(params string[] tutorials)
        {
            Server.accountModel.tutorialList = tutorials.Select(id => StaticDataManager.Instance.tutorialInfo.tutorialDataList.FindIndex(t => t.id == id) + 1).ToList();
        }

        // HP 가 바닥인 플레이어가 섹터 1 에 들어가 NPC 에게 맞아 죽는다: 죽는 동작 뒤에 죽음 창 (부활 값) 이 뜨고 스테이지가 멈춘다
        PopupDie DieInSector1()
        {
            TutorialsDone(TutorialManager.FirstDeathTutorial);
            EnterStage();
            PlayerController me = Player.Player.playerController;
            me.ChangeStatus(ObjectBase.StatusType.HP, true, -99.99f);
            WalkTo(11);
            PopupDie die = UIStageManager.Instance.popupDie;
            RunUntil(() => die.gameObject.activeSelf, 1800, "the death popup");
            Assert.True(me.isDead);
            Assert.False(StageManager.Instance.IsPlaying());
            Assert.Equal(StaticDataManager.Instance.resurrectInfo.GetFee(0).ToString(), die.labelCash.text);
            return die;
        }

        // 부활 (Stage/Resurrect): 죽음 창의 예를 누르면 서버가 계정 캐시에서 부활 값을 받고, 플레이어는 HP 를 다 채워 다시 싸운다.
        // 다음 부활은 값이 오른다.
        [Fact]
        public void ThePlayerKilledInTheStageRisesAgainForTheResurrectFee()
        {
            PopupDie die = DieInSector1();
            int cash = Server.accountModel.cash;

            die.transform.Find("Button_Yes").SendMessage("OnClick");
            Frames();

            Assert.Equal(cash - StaticDataManager.Instance.resurrectInfo.GetFee(0), Server.accountModel.cash);
            Assert.Equal(Server.accountModel.cash, AccountManager.Instance.Cash);
            Assert.False(die.gameObject.activeSelf);
            PlayerController me = Player.Player.playerController;
            Assert.False(me.isDead);
            Assert.Equal(me.TotalHealthPoint, me.CurrentHealthPoint);
            Assert.Equal("Resurrect", Me.GetComponent<ActionController>().CurrentActionId);
            Assert.True(StageManager.Instance.IsPlaying());
            Assert.Equal(StaticDataManager.Instance.resurrectInfo.GetFee(1), PopupDie.GetResurrectCash());
        }

        // 부활 값보다 캐시가 적으면 예는 상점 (캐시) 을 열 뿐 부활하지 않는다. 아니오를 누르고 도움말을 닫으면 실패한 판으로
        // Player/Character/Update 를 보내고 (처치 경험치만, 클리어 보상은 없다) 로비로 돌아간다.
        [Fact]
        public void WithoutTheFeeTheDeadPlayerGoesToTheShopOrGivesUpAndReturnsToTheLobby()
        {
            Server.accountModel.cash = StaticDataManager.Instance.resurrectInfo.GetFee(0) - 1;
            PopupDie die = DieInSector1();
            int gold = ServerCharacter().gold;

            die.transform.Find("Button_Yes").SendMessage("OnClick");
            Frames();
            Popup shop = Object.FindObjectOfType<Popup>();   // 캐시가 모자라니 상점에 갈지 묻는다
            Assert.Contains("UI.SelectStage.NotEnoughRequestCash", shop.labelMessage.text);
            shop.buttonNo.SendMessage("OnClick");
            Assert.True(Player.Player.playerController.isDead);
            Assert.Equal(StaticDataManager.Instance.resurrectInfo.GetFee(0) - 1, Server.accountModel.cash);
            Assert.True(die.gameObject.activeSelf);

            die.transform.Find("Button_No").SendMessage("OnClick");
            Assert.True(die.knowhowPopup.gameObject.activeSelf);
            die.knowhowPopup.transform.Find("Button_Close").SendMessage("OnClick");
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");

            Assert.Equal(gold, ServerCharacter().gold);
            Assert.False(ServerCharacter().stageLicense.Exists(l => l.stageId == "RG01_St01" && l.clearEasy));
        }

        // 화면에 떠 있는 대미지 글 (GaugeField 의 FloatingHeader): 값과 색 (흰색은 보통, 노란색은 치명타)
        static List<(int value, Color color)> DamageShown()
        {
            return UIStageManager.Instance.GaugeField.GetComponentsInChildren<FloatingHeader>().Select(h => (int.Parse(h.label.text), h.label.color)).ToList();
        }

        static void ClearDamageShown()
        {
            foreach (FloatingHeader header in UIStageManager.Instance.GaugeField.GetComponentsInChildren<FloatingHeader>()) header.gameObject.SetActive(false);
        }

        // 기본 공격 한 번의 대미지: 공격력 × 공격 대미지 보너스에 산포 (50 아래는 ±2, 그 위는 ±5%), 방어자의 방어 (공격자 레벨에 따른
        // 감소율) 와 받는 대미지 감소
        static (float low, float high) HitBand(ObjectBase attacker, ObjectBase defender)
        {
            float damage = attacker.AttackPower * attacker.NTAttackPowerRate * (1f + attacker.AttackDamage);
            float spread = damage < 50f ? 2f : damage * 0.05f;
            float through = (1f - GameUtilManager.Instance.statusModule.GetDamageReductionRate(attacker.Level, defender.NTTotalArmor)) * (1f - defender.ReceivingDamageReduction);
            return ((damage - spread) * through - 0.5f, (damage + spread) * through + 0.5f);
        }

        // 대미지와 치명타: 섹터 1 의 NPC 들이 기본 공격 한 번에 받는 대미지는 공격력이 방어를 거친 값 (±5%) 이고 흰 글로 뜬다.
        // 치명타 확률이 다 차면 보스가 받는 대미지는 그 값에 치명타 대미지 (공격자의 치명타 대미지 - 방어자의 치명타 방어) 를 곱한 것이고 노란 글로 뜬다.
        [Fact]
        public void AHitDealsTheAttackPowerThroughTheArmorAndACriticalMultipliesItByTheCriticalDamage()
        {
            EnterStage();
            PlayerController me = Player.Player.playerController;
            me.CriticalChance = 0;   // 치명타 확률 0: 방어자 레벨의 기준값 아래
            WalkTo(11);
            EnemyController npc = Npcs[0];
            (float low, float high) band = HitBand(me, npc);
            AttackUntil(() => DamageShown().Count == 2, 30, "both NPCs hit");
            Assert.All(DamageShown(), shown => Assert.InRange(shown.value, band.low, band.high));
            Assert.All(DamageShown(), shown => Assert.Equal(Color.white, shown.color));
            RunUntil(() => ScoreManager.Instance.killCount == 2, 10, "the NPCs fall");

            me.BonusCriticalChance = 1;   // 치명타 확률 100%
            EnemyController boss = ToTheBoss();
            ClearDamageShown();
            float hp = boss.CurrentHealthPoint;
            AttackUntil(() => DamageShown().Count == 1, 30, "the boss hit");
            float critical = me.CriticalDamage - boss.CriticalDamageDef;
            band = HitBand(me, boss);
            (int value, Color color) hit = DamageShown().Single();
            Assert.InRange(hit.value, band.low * critical, band.high * critical);
            Assert.Equal(Color.yellow, hit.color);
            Assert.Equal(Mathf.Max(0, hp - hit.value), Mathf.Max(0, boss.CurrentHealthPoint), 1f);
        }

        // NPC 의 AI (BasicAiScript, NPC 데이터의 거리별 행동표): 깨어났을 때 플레이어가 공격 거리 (2.5) 밖이면 플레이어 쪽으로 달려오고,
        // 공격은 그 거리 안에서만 고른다. 그 공격은 플레이어에게 NPC 의 공격력이 방어를 거친 대미지를 준다.
        [Fact]
        public void AnNpcRunsAtAFarPlayerAndChoosesItsAttackOnlyWithinItsReach()
        {
            EnterStage();
            WalkTo(9);   // 섹터 1 의 게이트 체커를 막 지났다: NPC 들은 5 만큼 떨어져 있다
            PlayerController me = Player.Player.playerController;
            EnemyController npc = Npcs[0];
            float reach = npc.npcData.ActionConditions.Find(c => c.ProbabilityTableList.Exists(p => p.ActionId == "Attack01")).Distance + npc.GetComponent<CharacterController>().radius;
            List<(string action, float distance)> seen = new List<(string, float)>();
            // 플레이어가 받은 대미지 (빨간 글): 글은 0.6 초만 뜨므로 뜰 때마다 적는다
            List<(int value, Color color)> hits = new List<(int, Color)>();
            List<FloatingHeader> shown = new List<FloatingHeader>();
            for (int frame = 0; frame < 900 && !(seen.Exists(s => s.action == "Attack01") && seen[seen.Count - 1].action == "Stand"); frame++)
            {
                EngineHost.Frame();
                string action = npc.GetComponent<ActionController>().CurrentActionId;
                if (seen.Count == 0 || seen[seen.Count - 1].action != action)
                    seen.Add((action, Vector3.Distance(npc.transform.position, Me.transform.position)));
                List<FloatingHeader> now = UIStageManager.Instance.GaugeField.GetComponentsInChildren<FloatingHeader>().ToList();
                hits.AddRange(now.Except(shown).Select(h => (int.Parse(h.label.text), h.label.color)));
                shown = now;
            }

            Assert.Equal("Run", seen.First(s => s.action != "Stand").action);
            Assert.True(seen.First(s => s.action == "Run").distance > reach);
            Assert.All(seen.Where(s => s.action == "Attack01"), s => Assert.True(s.distance < reach));
            (float low, float high) band = HitBand(npc, me);
            Assert.NotEmpty(hits);
            Assert.All(hits, hit => Assert.InRange(hit.value, band.low, band.high));
            Assert.All(hits, hit => Assert.Equal(Color.red, hit.color));
            Assert.True(me.CurrentHealthPoint < me.TotalHealthPoint);
        }

        // 상태의 효과 (보스의 격노): 보스는 맞으면 움찔한다 (Hit). HP 가 반 아래로 떨어지면 보스 AI 가 격노 (Rage) 를 고르고, 격노가 거는
        // 슈퍼아머 (SetShieldState) 아래에서는 맞아도 대미지만 받고 움찔하지 않는다. 격노가 끝나면 슈퍼아머도 풀린다.
        [Fact]
        public void TheBossRagingBelowHalfHpTakesHitsWithoutFlinchingUnderItsSuperArmor()
        {
            EnterStage();
            PlayerController me = Player.Player.playerController;
            me.AttackPower = 100;   // 약한 플레이어: 보스가 여러 번 맞는다
            me.CriticalChance = 0;
            EnemyController boss = ToTheBoss();
            ActionController bossAction = boss.GetComponent<ActionController>();

            AttackUntil(() => bossAction.CurrentActionId == "Hit", 300, "the boss flinches");
            Assert.True(boss.CurrentHealthPoint < boss.TotalHealthPoint);
            AttackUntil(() => bossAction.CurrentActionId == "Rage", 600, "the boss rages");
            Assert.True(boss.CurrentHealthPoint <= boss.TotalHealthPoint * 0.5f);
            Assert.Equal(StaticData.SetShieldState.ShieldType.SUPERARMOR, boss.ShieldState);

            float hp = boss.CurrentHealthPoint;
            WalkTo(boss.transform.position.z - 2);   // 밀려난 보스에게 다가가 때린다
            AttackUntil(() => boss.CurrentHealthPoint < hp, 30, "a hit in the rage");
            Assert.Equal("Rage", bossAction.CurrentActionId);
            RunUntil(() => bossAction.CurrentActionId != "Rage", 100, "the rage's end");
            Assert.Equal(StaticData.SetShieldState.ShieldType.NONE, boss.ShieldState);
        }

        // 넉백과 게이트: 보스 구역에 들어서면 뒤의 보스 게이트가 닫힌다. 게이트 앞으로 물러선 플레이어를 보스가 쳐서 밀어내도 (HitMove) 플레이어는
        // 닫힌 게이트의 벽에 막혀 (캐릭터 컨트롤러의 반지름만큼 앞에서) 멈춘다.
        [Fact]
        public void ThePlayerKnockedBackByTheBossStopsAtTheClosedBossGate()
        {
            EnterStage();
            PlayerController me = Player.Player.playerController;
            ToTheBoss();
            GameObject gate = GameObject.Find("Gate_Boss");
            Stick(new Vector2(0, -1));
            RunUntil(() => Me.transform.position.z <= gate.transform.position.z + 1, 100, "back at the gate");
            Stick(Vector2.zero);
            float stop = gate.transform.Find("Wall").GetComponent<Collider>().bounds.max.z + Me.GetComponent<CharacterController>().radius;
            for (int hit = 0; hit < 2; hit++)
            {
                float hp = me.CurrentHealthPoint;
                RunUntil(() => me.CurrentHealthPoint < hp, 600, "the boss's hit");
                Frames(30);
                Assert.Equal(stop, Me.transform.position.z, 0.01f);
            }
        }

        // 스킬: 첫 스킬 칸 (Button_Skill_1) 에 둔 배운 스킬을 누르면 그 스킬의 동작 (Skill01) 이 MP 를 쓰고 스킬의 공격력 배율로 친다.
        // 버튼이 쿨타임을 보이고, 쿨타임 동안과 MP 가 모자랄 때는 눌러도 쓰이지 않는다.
        [Fact]
        public void ASlottedSkillSpendsMpHitsByItsRateAndWaitsForItsCooldown()
        {
            ServerCharacter().skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01", skillLevel = 1 });   // 배워서 칸에 둔 스킬
            ServerCharacter().skillSlots[0] = "Gradiberserker_Skill01";
            EnterStage();
            PlayerController me = Player.Player.playerController;
            me.CriticalChance = 0;
            SkillInfoPerLevel level = StaticDataManager.Instance.skill["Gradiberserker"]["Gradiberserker_Skill01"].skillInfoPerLevelList[0];
            WalkTo(11);
            float mp = me.CurrentManaPoint;

            Press("Button_Skill_1");
            Frames(2);
            Assert.Equal("Skill01", Me.GetComponent<ActionController>().CurrentActionId);
            Assert.Equal(mp - level.consumeMp, me.CurrentManaPoint);
            RunUntil(() => DamageShown().Count == 2, 30, "the skill's hit");
            (float low, float high) band = HitBand(me, Npcs[0]);
            Assert.All(DamageShown(), hit => Assert.InRange(hit.value, band.low * level.attackPowerRate, band.high * level.attackPowerRate));
            SkillButtonController button = GameObject.Find("Button_Skill_1").GetComponent<SkillButtonController>();
            Assert.Equal(Mathf.CeilToInt(level.cooldown - 2 / 30f).ToString(), button.labelNum.text);

            // 쿨타임 동안은 쓰이지 않는다
            RunUntil(() => Me.GetComponent<ActionController>().CurrentActionId == "Stand", 60, "the skill's end");
            Press("Button_Skill_1");
            Frames(2);
            Assert.Equal("Stand", Me.GetComponent<ActionController>().CurrentActionId);
            Assert.Equal(mp - level.consumeMp, me.CurrentManaPoint);

            // 쿨타임이 지나도 MP 가 모자라면 쓰이지 않는다
            Seconds(level.cooldown);
            Assert.Equal(string.Empty, button.labelNum.text);
            me.CurrentManaPoint = level.consumeMp - 1;
            Press("Button_Skill_1");
            Frames(2);
            Assert.Equal("Stand", Me.GetComponent<ActionController>().CurrentActionId);
            Assert.Equal(level.consumeMp - 1, me.CurrentManaPoint);
        }

        // 버프와 그 상태: 스테이지 선택에서 고른 버프 (StageBuff_Test → StageBuff_AttackUp) 가 싸움이 시작될 때 플레이어에게 걸려 (BuffController,
        // BaseStatusBuff 상태) 공격력과 그 배율, 방어를 올린다. 화면의 캐릭터 버프와 스테이지 버프 아이콘이 켜지고, 치는 대미지도 그만큼 크다.
        [Fact]
        public void AStageBuffChosenAtTheStartRaisesTheAttackForTheFight()
        {
            EnterStage(buffs: "StageBuff_Test");
            PlayerController me = Player.Player.playerController;
            ClassData.Status status = Player.PlayerStatus;
            StaticData.BaseStatusBuff buff = (StaticData.BaseStatusBuff)StaticDataManager.Instance.buff["StageBuff_AttackUp"].LevelList[0].StateList[0];

            Assert.Equal(status.AttackPower + buff.BonusAttackPower, me.AttackPower, 0.01f);
            Assert.Equal(1 + buff.BonusAttackPowerRate, me.NTAttackPowerRate, 0.0001f);
            Assert.Equal(status.Armor + buff.BonusArmor, me.Armor, 0.01f);
            Assert.True(GameObject.Find("CharacterBuff").activeSelf);
            Assert.Equal("icon_StageBuff_AttackUp", GameObject.Find("StageBuff_STAGEBUFF_ATTACKUP/Background").GetComponent<UISprite>().spriteName);

            me.CriticalChance = 0;
            WalkTo(11);
            (float low, float high) band = HitBand(me, Npcs[0]);   // 버프가 올린 공격력과 배율로
            AttackUntil(() => DamageShown().Count == 2, 30, "both NPCs hit");
            Assert.All(DamageShown(), hit => Assert.InRange(hit.value, band.low, band.high));
        }

        // 스트라이커: 스테이지 선택에서 고른 친구 (Ripper) 가 보스 구역에 들어서면 플레이어 곁에 불려 나와 (CallStriker) 보스에게 달려가
        // 필살기로 친다. 스트라이커에게 보스가 받는 대미지는 모두 합쳐 총 HP 의 70% 까지다. 치고 나면 사라진다.
        [Fact]
        public void TheChosenFriendStrikesTheBossAsTheBossSectorOpensUpToSeventyPercentOfItsHp()
        {
            Server.modeRecords.friends["1"] = new List<string> { "2" };   // Ripper 는 Gradi 의 친구다
            Server.modeRecords.friends["2"] = new List<string> { "1" };
            EnterStage(strikerName: "Ripper");
            GameObject striker = GameObject.Find(StaticdataConstants.LOADING_STAGE).transform.Find("Striker").gameObject;   // 부를 때까지 꺼져 있다
            Assert.False(striker.activeSelf);
            Assert.Equal(ClassData.ClassType.Ripper, striker.GetComponent<StrikerController>().ClassInfo.ClassTypeName);
            EnemyController boss = ToTheBoss();
            Assert.True(striker.activeSelf);
            Assert.Equal("CallStriker", striker.GetComponent<ActionController>().CurrentActionId);
            RunUntil(() => striker == null, 300, "the strike");
            Assert.Equal(boss.TotalHealthPoint * 0.3f, boss.CurrentHealthPoint, 0.5f);
        }

        // 직업마다 (계정의 캐릭터 1~11 은 직업 0~10, 스킬 슬롯은 비었다): 그 직업의 동작과 기본 공격으로 첫 스테이지에 들어가 섹터 1 의 NPC 를 쓰러뜨린다.
        // 기본 공격의 대미지 종류는 직업의 기본 공격 스킬이 정한다: 마법 직업은 마법, 나머지는 물리 (방어가 있는 NPC 에게 그 표시가 뜬다).
        [Theory]
        [InlineData("1")] [InlineData("2")] [InlineData("3")] [InlineData("4")] [InlineData("5")] [InlineData("6")]
        [InlineData("7")] [InlineData("8")] [InlineData("9")] [InlineData("10")] [InlineData("11")]
        public void EveryClassEntersTheFirstStageAndFellsAnNpcWithItsNormalAttack(string characterId)
        {
            TutorialsDone(TutorialManager.CreateTutorial);   // 1 레벨 캐릭터를 로비가 만들기 튜토리얼로 보내지 않게
            EnterStage(characterId);
            ClassData classData = Player.Player.playerController.ClassInfo;
            Assert.Equal(ServerCharacter(characterId).classType.ToString(), classData.Id);
            // 스킬 버튼 (UIStageManager.SetSkillSlot): 0 번은 직업의 기본 공격, 1~4 번은 캐릭터의 빈 슬롯, 5 번 (초각성 슬롯) 은 초각성하지 않아 꺼져 있다
            Assert.Equal(new[] { classData.Id + "_NormalAttack", "", "", "", "", null }, UIStageManager.Instance.skillSlotList.Select(button => button.skillname));
            Assert.False(UIStageManager.Instance.skillSlotList[5].gameObject.activeSelf);
            WalkTo(11);
            foreach (EnemyController npc in Npcs) npc.PTDamageReductionRate = npc.MTDamageReductionRate = 0.1f;

            AttackUntil(() => ScoreManager.Instance.killCount >= 1, 600, classData.Id + " fells an NPC");
            string kind = classData.BaseAttackType == ClassData.AttackType.MagicalType ? "UI.Stage.Damage.MagicalDamage" : "UI.Stage.Damage.PhysicalDamage";
            FloatingHeader[] hits = UIStageManager.Instance.GaugeField.GetComponentsInChildren<FloatingHeader>();
            Assert.NotEmpty(hits);
            Assert.All(hits, hit => Assert.Equal(Locale.Locale.Localize(kind) + "\n", hit.labelMtPt.text));
        }

        // 펫: 장착한 펫이 플레이어 뒤에 서고, 플레이어가 달려가면 따라 달린다 (PetAiScript: 4 보다 멀어지면 쫓고 6 보다 멀면 뒤로 옮겨 온다)
        [Fact]
        public void TheEquippedPetFollowsThePlayerThroughTheStage()
        {
            EnterStage();
            PetController pet = Object.FindObjectOfType<PetController>();
            Assert.True(Vector3.Distance(pet.transform.position, Me.transform.position) <= 2.1f);
            List<string> actions = new List<string>();
            Stick(new Vector2(0, 1));
            for (int frame = 0; frame < 300 && Me.transform.position.z < 20; frame++)
            {
                EngineHost.Frame();
                string action = pet.GetComponent<ActionController>().CurrentActionId;
                if (actions.Count == 0 || actions[actions.Count - 1] != action) actions.Add(action);
                Assert.True(Vector3.Distance(pet.transform.position, Me.transform.position) <= 6.5f);
            }
            Stick(Vector2.zero);
            Assert.Contains("Run", actions);
            Assert.True(pet.transform.position.z > 12);
        }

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
            // 섹터 1 과 2 의 NPC 둘씩과 섹터 3 의 보스: 스테이지의 몬스터 레벨과 쉬움의 배율로 능력치를 가진다
            List<EnemyController> npcs = StageManager.Instance.CurrentStage.enemyList.Cast<EnemyController>().ToList();
            Assert.Equal(new[] { "RG01_St01_Npc1", "RG01_St01_Npc1", "RG01_St01_Npc1", "RG01_St01_Npc1", "RG01_St01_Boss1" }, npcs.Select(npc => npc.npcData.Id));
            Assert.Equal(new[] { 1, 1, 2, 2, 3 }, npcs.Select(npc => npc.SectorID));
            float rate = StaticDataManager.Instance.NpcDifficultyStatusRate.DifficultyStatusList.Find(o => o.Difficulty.ToString() == "EASY").NpcStatusRate.HealthPointRate;
            Assert.Equal(StaticDataManager.Instance.npcLevelStatusInfo["NORMAL"].StatusList[0].HealthPoint * rate, npcs[0].CurrentHealthPoint);
            Assert.Equal(StaticDataManager.Instance.npcLevelStatusInfo["BOSS"].StatusList[0].HealthPoint * rate + npcs[4].npcData.AdditionalStatus.HealthPoint, npcs[4].CurrentHealthPoint);
            // 싸움은 아직이다: 섹터에 들어가기 전의 NPC 는 맞지 않는다
            Assert.All(npcs, npc => Assert.Equal(1, npc.UnhitableFlag));
        }
    }
}
