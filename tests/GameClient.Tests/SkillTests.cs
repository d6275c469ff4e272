/*
 * Drives the offline game's skill screen through its UI. Each test first edits the offline
 * server's character or account model: gold, cash, levels, class, learned skills, slot sets and
 * awakening points. It then selects the character and opens the screen from the lobby, and presses
 * buttons by sending OnClick. After every press one engine step runs, so assertions see the
 * screen's reaction. They compare three places that must agree: the server model, the client
 * managers (PlayerManager, AccountManager, InventoryManager) and the visible labels. Popups are
 * read through Shown and closed through Answer. When a test changes the server model mid-way, it
 * selects the character and opens the screen again before pressing anything.
 */
using System.Collections.Generic;
using System.Linq;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비의 스킬 버튼이 여는 스킬 화면 (씬 Skill, UISkillManager): 스킬을 골라 배우기 버튼으로 배우고 올린다 (골드, 레벨이 모자라면 캐시,
    // 각성 스킬은 각성 포인트), 슬롯 편집, 각성 스킬 초기화, 마스터 스킬 (계정 레벨의 포인트).
    public class SkillTests : OfflineGameTest
    {
        /// <summary>
        /// The live UISkillManager singleton; only meaningful after OpenSkills has waited for
        /// UISkillManager.IsInit.
        /// </summary>
        static UISkillManager Screen => UISkillManager.Instance;

        /// <summary>
        /// Sends OnClick, then advances with Frames() so the click's handlers and any server reply
        /// are applied before the next lookup or assertion.
        /// </summary>
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        /// <summary>
        /// Needs a character already selected by LogInAndSelect or SelectCharacter. Goes to the
        /// lobby, presses its skill button and waits, up to the limit of 10 each, for the lobby and
        /// then the Skill scene; the label names the wait in a failure.
        /// </summary>
        void OpenSkills()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            // Both the level name and IsInit must hold, so the wait cannot end while another scene
            // is loaded, as when a test calls OpenSkills a second time.
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            Frames();
            Click(GameObject.Find("Button_Skill"));
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_SKILL && UISkillManager.IsInit, 10, "the skill screen");
            Frames();
        }

        /// <summary>
        /// Single throws when the skill has no row or more than one, so a wrong list fails right at
        /// the lookup.
        /// </summary>
        static SkillSlot Slot(string skillId) => Screen.skillListController.GetComponentsInChildren<SkillSlot>().Single(slot => slot.skillId == skillId);

        /// <summary>
        /// Found again on every access, so it shows the button's state for whatever skill is
        /// selected now.
        /// </summary>
        static SkillStateButtonController LevelUpButton => GameObject.Find("SkillLevelup").GetComponent<SkillStateButtonController>();

        static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

        static string Localize(string key) => Locale.Locale.Localize(key);

        /// <summary>
        /// The first Popup in the scene; the tests read it while only one message box is open.
        /// </summary>
        static Popup Shown => Object.FindObjectOfType<Popup>();

        /// <summary>
        /// Defaults to yes. A one-button box is closed through the parent of its confirm label,
        /// which is the button object; otherwise the yes or no button is pressed.
        /// </summary>
        static void Answer(bool yes = true)
        {
            Popup popup = Shown;
            Click(popup.oneButton.activeSelf ? popup.labelConfirmButton.transform.parent.gameObject : (yes ? popup.buttonYes : popup.buttonNo).gameObject);
        }

        // 창의 취소가 창을 닫고, 여는 버튼이 다시 연다
        static void CancelAndReopen(Component popup, GameObject opener)
        {
            // Cancel must close the popup, and pressing the opener again must bring it back for
            // the next step in the test.
            Click(popup.transform.Find("Button_Cancel").gameObject);
            Assert.False(popup.gameObject.activeSelf);
            Click(opener);
        }

        /// <summary>
        /// FirstOrDefault gives 0 when the skill is not in the list, so an unlearned skill reads as
        /// level 0.
        /// </summary>
        static int ServerLevel(CharacterModel character, string skillId) => character.skillList.Where(s => s.skillId == skillId).Select(s => s.skillLevel).FirstOrDefault();

        [Fact]
        public void TheLearnButtonLearnsAndLevelsTheSelectedSkillForItsGold()
        {
            // The start state described here is what makes the first row's cost the learning cost
            // of 100 gold.
            LogInAndSelect("1");   // Gradi 30 레벨, 배운 스킬 없음
            OpenSkills();
            int gold = ServerCharacter("1").gold;

            // 목록은 직업의 스킬 표 전부 (SkillContainer.GetSkillInfoList): 전투가 같은 표에서 읽는 평타와 긴급 회피도 든다.
            // 처음 고른 칸: 첫 스킬, 골드로 배운다
            Assert.Equal(new[] { "EmergencyEscape", "Gradiberserker_Passive01", "Gradiberserker_Skill01", "NormalAttack" }, Screen.skillListController.GetComponentsInChildren<SkillSlot>().Select(s => s.skillId).OrderBy(id => id));
            // Opening the screen selects this skill, so the first press of LevelUpButton learns it
            // without a click on its row.
            Assert.True(Slot("Gradiberserker_Skill01").slotSelected.activeSelf);
            Assert.Equal(Localize("UI.Skill.Learn"), LevelUpButton.labelButton.text);
            Assert.Equal(("100", "icon_GOLD"), (LevelUpButton.labelCost.text, LevelUpButton.IconCostType.spriteName));

            Click(LevelUpButton.gameObject);
            // A learn must change the server model and the client gold by the same amount: 100
            // here.
            Assert.Equal(1, ServerLevel(ServerCharacter("1"), "Gradiberserker_Skill01"));
            Assert.Equal(gold - 100, ServerCharacter("1").gold);
            Assert.Equal(gold - 100, PlayerManager.Instance.gold);
            Assert.Equal(string.Format(Localize("UI.Common.Level"), 1), Slot("Gradiberserker_Skill01").labelSkillLevel.text);
            Assert.EndsWith(" " + string.Format(Localize("UI.Common.Level"), 1), Label("Label_Current_Name"));
            // Once learned, the same button turns into a level-up quoting 500, the price of level
            // 2.
            Assert.Equal((Localize("UI.Skill.LevelUp"), "500"), (LevelUpButton.labelButton.text, LevelUpButton.labelCost.text));

            // 다른 칸을 골라 배우고, 첫 스킬을 다시 골라 올린다
            Click(Slot("Gradiberserker_Passive01").gameObject);
            Click(LevelUpButton.gameObject);
            Click(Slot("Gradiberserker_Skill01").gameObject);
            Click(LevelUpButton.gameObject);
            // Skill01 learned (100) and raised (500), Passive01 learned (100), so gold drops by
            // 700 in all.
            Assert.Equal((2, 1), (ServerLevel(ServerCharacter("1"), "Gradiberserker_Skill01"), ServerLevel(ServerCharacter("1"), "Gradiberserker_Passive01")));
            Assert.Equal(gold - 100 - 100 - 500, ServerCharacter("1").gold);
            // The client's skill container must follow the server, not only the slot labels.
            Assert.Equal(2, PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList.Find(s => s.skillId == "Gradiberserker_Skill01").skillLevel);

            // 도움말 버튼이 도움말을 열고, 그 닫기가 닫는다
            Click(GameObject.Find("Button_Help"));
            Assert.True(Screen.helpPopup.activeSelf);
            Click(Screen.helpPopup.transform.Find("Button_Close").gameObject);
            Assert.False(Screen.helpPopup.activeSelf);
        }

        [Fact]
        public void ASkillShortOfGoldIsRefusedAndOneAboveTheLevelIsSoldForKaratAfterAsking()
        {
            // 50 gold is below the 100 needed to learn Skill01; the passive is seeded at level 1
            // so its next level can be bought.
            ServerCharacter("9").gold = 50;   // Burst 2 레벨
            ServerCharacter("9").skillList.Add(new CharInfo.Skill { skillId = "BurstBreaker_Passive01", skillLevel = 1 });
            LogInAndSelect("9");
            OpenSkills();

            // 골드가 모자라다: 서버가 거절하고 화면은 골드 상점을 권한다
            Click(Slot("BurstBreaker_Skill01").gameObject);
            Click(LevelUpButton.gameObject);
            // The message and popupType come from the server's refusal, and the level must stay 0.
            Assert.Equal(Localize("UI.SelectStage.NotEnoughRequestGold"), Shown.message);
            Assert.Equal(UISkillManager.PopupType.NotEnoughGold, Screen.popupType);
            Assert.Equal(0, ServerLevel(ServerCharacter("9"), "BurstBreaker_Skill01"));
            // Declines the gold shop offer and stays on the skill screen.
            Answer(false);

            // 2 레벨은 5 레벨부터: 캐시 (5) 로 배울지 묻고, 예를 누르면 산다
            Click(Slot("BurstBreaker_Passive01").gameObject);
            // The character is below level 5, so the next level of this passive is quoted in cash:
            // 5.
            Assert.Equal(("5", "icon_CASH"), (LevelUpButton.labelCost.text, LevelUpButton.IconCostType.spriteName));
            int cash = Server.accountModel.cash;
            Click(LevelUpButton.gameObject);
            // The cash purchase asks first; it goes to the server only after the yes below.
            Assert.Equal(UISkillManager.PopupType.SkillLevelUpToCash, Screen.popupType);
            Answer();
            Assert.Equal(2, ServerLevel(ServerCharacter("9"), "BurstBreaker_Passive01"));
            // Server and client cash both drop by exactly the quoted 5.
            Assert.Equal(cash - 5, Server.accountModel.cash);
            Assert.Equal(cash - 5, (int)AccountManager.Instance.Cash);

            // 캐시도 모자라면 (3 레벨은 10): 서버가 거절하고 화면은 캐시 상점을 권한다
            Server.accountModel.cash = 9;
            // Level 3 costs 10 and the server now holds 9. The yes is given to the cash question,
            // and the server then refuses.
            Click(LevelUpButton.gameObject);
            Answer();
            Assert.Equal(Localize("UI.SelectStage.NotEnoughRequestCash"), Shown.message);
            // A refused purchase leaves the level at 2.
            Assert.Equal(2, ServerLevel(ServerCharacter("9"), "BurstBreaker_Passive01"));
        }

        [Fact]
        public void TheSlotEditorPutsTheSelectedActiveSkillInTheSlotPressedAndTheServerKeepsTheSet()
        {
            // One active and one passive learned, with an empty slot set on the server.
            ServerCharacter("1").skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01", skillLevel = 1 });
            ServerCharacter("1").skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Passive01", skillLevel = 1 });
            LogInAndSelect("1");
            OpenSkills();

            Click(GameObject.Find("Button_SetSlot"));   // 빈 세트는 배운 액티브 스킬로 채워 연다
            Assert.True(Screen.skillSlotController.opened);
            // The editor's first button holds the learned active skill as soon as it opens.
            Assert.Equal("Gradiberserker_Skill01", GameObject.Find("Button_Skill_0").GetComponent<SkillButtonController>().skillname);

            // 패시브 스킬은 슬롯에 넣지 않는다
            Click(Slot("Gradiberserker_Passive01").gameObject);
            Click(GameObject.Find("Button_Skill_1"));
            Assert.Equal(Localize("UI.Skill.CantSkillSlotAvailable"), Shown.message);
            Answer();
            // An empty string marks an empty slot; the refused passive was not placed.
            Assert.Equal("", GameObject.Find("Button_Skill_1").GetComponent<SkillButtonController>().skillname);

            // 고른 액티브 스킬을 3 번 칸으로 옮기고 확인
            Click(Slot("Gradiberserker_Skill01").gameObject);
            Click(GameObject.Find("Button_Skill_2"));
            // Confirm closes the editor and sends the set; the three assertions that follow check
            // server set 0, the server's current slots and the client container.
            Click(Screen.skillSlotController.transform.Find("Button_Confirm").gameObject);

            Assert.False(Screen.skillSlotController.opened);
            // The skill moved from index 0 to index 2, so index 0 is now empty. Each skill sits in
            // only one slot.
            Assert.Equal(new[] { "", "", "Gradiberserker_Skill01", "" }, ServerCharacter("1").skillSlotLists[0]);
            Assert.Equal(new[] { "", "", "Gradiberserker_Skill01", "" }, ServerCharacter("1").skillSlots);
            Assert.Equal(new[] { "", "", "Gradiberserker_Skill01", "" }, PlayerManager.Instance.currentCharacterInfo.skillContainer.skillSlotList);
            Assert.True(Slot("Gradiberserker_Skill01").slotCurNum.activeSelf);
            // The row's slot number is one-based: index 2 shows as "3".
            Assert.Equal("3", Slot("Gradiberserker_Skill01").labelSkillCurNum.text);

            // VIP 0: 둘째, 셋째 묶음 대신 잠긴 버튼이 있고, 누르면 그 묶음의 VIP 툴팁이 뜬다. 툴팁을 누르면 닫힌다.
            Assert.False(GameObject.Find("ButtonSlot1") || GameObject.Find("ButtonSlot2"));
            // Each locked set button is paired with its own tooltip key; clicking the tooltip
            // closes it before the next pair is tried.
            foreach ((string button, string tooltip) in new[] { ("ButtonSlot1Disable", "UI.Skill.Set.Set2Tooltip"), ("ButtonSlot2Disable", "UI.Skill.Set.Set3Tooltip") })
            {
                Click(GameObject.Find(button));
                Assert.Equal((true, Localize(tooltip)), (Screen.selectSetTooltip.activeSelf, Screen.labelSelectSetTooltip.text));
                Click(Screen.selectSetTooltip);
                Assert.False(Screen.selectSetTooltip.activeSelf);
            }
        }

        /// <summary>
        /// Client count of awakening points, compared against ServerPoints after each spend or
        /// refund.
        /// </summary>
        static int Points() => InventoryManager.Instance.GetKeyCount(Constants.ITEM_AWAKENING_POINT);

        /// <summary>
        /// Sums every inventory entry of the point item on the server character, in case there is
        /// more than one stack.
        /// </summary>
        int ServerPoints() => ServerCharacter("1").inventory.Where(i => i.itemId == Constants.ITEM_AWAKENING_POINT).Sum(i => i.count);

        [Fact]
        public void AnAwakenedCharacterAwakensAMasteredSkillForPointsPicksABranchAndResetsTheTreeForKarat()
        {
            // Awakening level, awakened class and Skill01 at level 3 are all needed for the button
            // to offer awakening.
            CharacterModel gradi = ServerCharacter("1");
            gradi.level = Constants.OPEN_AWAKEN_LEVEL;
            gradi.classType = ClassData.ClassType.GradiberserkerAwakening;
            gradi.skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01", skillLevel = 3 });   // 마지막 레벨
            // Find assumes character 1 already holds an entry for the point item; only its count
            // is set, to 20.
            gradi.inventory.Find(i => i.itemId == Constants.ITEM_AWAKENING_POINT).count = 20;
            LogInAndSelect("1");
            OpenSkills();

            // 마지막 레벨의 스킬: 버튼이 각성을 권하고 (포인트 3), 각성 창의 각성 버튼이 배운다
            Assert.Equal((Localize("UI.Skill.Awakening.Confirm"), "3", "icon_awakenig_point"), (LevelUpButton.labelButton.text, LevelUpButton.labelCost.text, LevelUpButton.IconCostType.spriteName));
            // The press only opens the awakening popup; nothing is spent until Button_Awaken.
            Click(LevelUpButton.gameObject);
            Assert.True(Screen.popupSkillAwakening.gameObject.activeSelf);
            Assert.Equal("3", Screen.popupSkillAwakening.labelCost.text);
            CancelAndReopen(Screen.popupSkillAwakening, LevelUpButton.gameObject);
            Click(Screen.popupSkillAwakening.transform.Find("Button_Awaken").gameObject);
            Assert.Equal(1, ServerLevel(gradi, "Gradiberserker_Skill01_Awaken"));
            // 20 - 3 = 17 on both server and client.
            Assert.Equal((17, 17), (ServerPoints(), Points()));
            // The base skill's row now stands for the awakened skill.
            Assert.NotNull(Slot("Gradiberserker_Skill01_Awaken"));   // 기본 스킬의 칸이 각성 스킬을 보인다

            // 각성 스킬의 다음 레벨 (포인트 4), 그 다음은 가지 둘 가운데 하나 (왼쪽 5, 오른쪽 6)
            Assert.Equal((Localize("UI.Skill.LevelUp"), "4"), (LevelUpButton.labelButton.text, LevelUpButton.labelCost.text));
            // Level 2 of the awakened skill costs 4, leaving 13.
            Click(LevelUpButton.gameObject);
            Assert.Equal(2, ServerLevel(gradi, "Gradiberserker_Skill01_Awaken"));
            // Past level 2 the button opens the branch picker instead of buying.
            Click(LevelUpButton.gameObject);
            PopupSkillAwakeningSelectTree tree = Screen.popupSkillAwakeningSelectTree;
            Assert.True(tree.gameObject.activeSelf);
            Assert.True(tree.rightNode.gameObject.activeSelf);
            CancelAndReopen(tree, LevelUpButton.gameObject);
            // The left branch costs 5: 13 - 5 = 8. The right branch stays unlearned.
            Click(tree.leftNode.gameObject);
            Assert.Equal(1, ServerLevel(gradi, "Gradiberserker_Skill01_Awaken_A"));
            Assert.Equal(0, ServerLevel(gradi, "Gradiberserker_Skill01_Awaken_B"));
            Assert.Equal((8, 8), (ServerPoints(), Points()));

            // 가지의 초기화: 가지와 각성 스킬의 포인트를 모두 돌려받고 (12), 1 레벨 각성의 초기화 값 (100 캐럿) 을 낸다
            Assert.True(Screen.buttonAwakeningSkillReset.activeSelf);
            Click(Screen.buttonAwakeningSkillReset);
            PopupSkillAwakeningReset reset = Screen.popupSkillAwakeningReset;
            CancelAndReopen(reset, Screen.buttonAwakeningSkillReset);
            // The popup's price is read from the static reset cost table, not from a constant.
            Assert.Equal(StaticDataManager.Instance.resetCostTable.awakeningCost.ToString(), reset.labelCash.text);
            int cash = Server.accountModel.cash;
            Click(reset.transform.Find("Button_Reset").gameObject);
            Assert.Equal(cash - StaticDataManager.Instance.resetCostTable.awakeningCost, Server.accountModel.cash);
            // 3 + 4 + 5 = 12 points come back: 8 + 12 = 20.
            Assert.Equal((20, 20), (ServerPoints(), Points()));
            // Only the base skill remains, at its level 3, on both server and client.
            Assert.Equal(new[] { "Gradiberserker_Skill01" }, gradi.skillList.Select(s => s.skillId));
            Assert.Equal(3, PlayerManager.Instance.currentCharacterInfo.skillContainer.skillList.Single().skillLevel);
            Assert.NotNull(Slot("Gradiberserker_Skill01"));

            // 각성한 캐릭터의 슬롯 편집은 초월 각성 칸 묶음이다: 그 버프 도움말 버튼이 도움말을 띄우고, 누르면 닫힌다
            Click(GameObject.Find("Button_SetSlot"));
            Click(GameObject.Find("Button_BuffHelp"));
            // Looked up under SuperAwakenSkillSlots, the slot group that awakened characters get.
            GameObject buffHelp = Screen.skillSlotController.transform.Find("SuperAwakenSkillSlots/BuffHelp").gameObject;
            Assert.True(buffHelp.activeSelf);
            Click(buffHelp);
            Assert.False(buffHelp.activeSelf);
        }

        // 각성 스킬이 든 세트를 열면 빈 칸을 그 기본 스킬로 채우지 않는다 (같은 스킬이 두 칸에 든다)
        [Fact]
        public void TheSlotEditorDoesNotFillAnEmptySlotWithTheBaseOfAnAwakenedSkillAlreadySlotted()
        {
            CharacterModel gradi = ServerCharacter("1");
            gradi.level = Constants.OPEN_AWAKEN_LEVEL;
            gradi.classType = ClassData.ClassType.GradiberserkerAwakening;
            gradi.skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01", skillLevel = 3 });
            gradi.skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01_Awaken", skillLevel = 1 });
            // Set 0 already holds the awakened skill; the base skill itself is in no slot.
            gradi.skillSlotLists[0] = new List<string> { "Gradiberserker_Skill01_Awaken", "", "", "" };
            LogInAndSelect("1");
            OpenSkills();

            Click(GameObject.Find("Button_SetSlot"));
            // Slots 1 to 3 stay empty, so the base skill is not placed next to its awakened form.
            Assert.Equal(new[] { "Gradiberserker_Skill01_Awaken", "", "", "" }, new[] { 0, 1, 2, 3 }.Select(i => GameObject.Find("Button_Skill_" + i).GetComponent<SkillButtonController>().skillname));
        }

        [Fact]
        public void AwakeningASkillIsRefusedBeforeTheCharacterAwakensAndShortOfPointsOrKarat()
        {
            CharacterModel gradi = ServerCharacter("1");
            gradi.skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01", skillLevel = 3 });
            // Skill01 is at its last level, so the button offers awakening, which must be refused
            // because the class has not awakened.
            LogInAndSelect("1");   // 각성하지 않은 Gradi
            OpenSkills();
            Click(LevelUpButton.gameObject);
            Assert.Equal(Localize("UI.Skill.Awakening.Error.UnableToAwaken.NotAwakened.PopupMessage"), Shown.message);
            // The refusal comes before the awakening popup opens.
            Assert.False(Screen.popupSkillAwakening.gameObject.activeSelf);
            Answer();

            gradi.classType = ClassData.ClassType.GradiberserkerAwakening;
            // Two points against the cost of 3. The class change is seen only after the character
            // is selected again on the next line.
            gradi.inventory.Find(i => i.itemId == Constants.ITEM_AWAKENING_POINT).count = 2;   // 각성에 3
            SelectCharacter("1");
            OpenSkills();
            Click(LevelUpButton.gameObject);
            Click(Screen.popupSkillAwakening.transform.Find("Button_Awaken").gameObject);
            Assert.Equal(Localize("UI.Skill.Awakening.Error.UnableToAwaken.NotEnoughSkillPoint.PopupMessage"), Shown.message);
            Answer();
            // Not enough points: nothing is learned.
            Assert.Equal(0, ServerLevel(gradi, "Gradiberserker_Skill01_Awaken"));

            // 캐럿이 모자란 초기화는 서버가 거절하고 화면은 캐시 상점을 권한다
            gradi.skillList.Add(new CharInfo.Skill { skillId = "Gradiberserker_Skill01_Awaken", skillLevel = 1 });
            // 10 cash is below the reset cost from the table.
            Server.accountModel.cash = 10;
            SelectCharacter("1");
            OpenSkills();
            Click(Screen.buttonAwakeningSkillReset);
            Click(Screen.popupSkillAwakeningReset.transform.Find("Button_Reset").gameObject);
            Assert.Equal(Localize("UI.SelectStage.NotEnoughRequestCash"), Shown.message);
            Assert.Equal(1, ServerLevel(gradi, "Gradiberserker_Skill01_Awaken"));
            // Neither the awakened skill nor the cash change when the reset is refused.
            Assert.Equal(10, Server.accountModel.cash);
        }

        /// <summary>
        /// Label under InfoSkillPoint showing the master points left to spend.
        /// </summary>
        static string PointLabel => GameObject.Find("InfoSkillPoint").GetComponentInChildren<UILabel>().text;

        [Fact]
        public void TheMasterTabSpendsTheAccountLevelsPointsOnMasterSkillsAndItsResetCostsGold()
        {
            Server.accountModel.level = 3;   // 포인트 셋
            LogInAndSelect("1");
            OpenSkills();
            // Tab index 1 switches the list to the master skills.
            Click(Screen.tabs[1].gameObject);

            Assert.True(Screen.masterSkillModule.activeSelf);
            Assert.Equal("3", PointLabel);
            Assert.Equal(new[] { "MT_ARMOR", "MT_HP_UP" }, Screen.skillListController.GetComponentsInChildren<SkillSlot>().Select(s => s.skillId).OrderBy(id => id));
            Click(Slot("MT_HP_UP").gameObject);
            // Opening the group and closing it with its close button must work before any
            // purchase.
            Click(Screen.buttonMasterLevelup.gameObject);   // 레벨업 묶음을 연다, 닫기 버튼이 닫는다
            Assert.True(Screen.masterSkillLevelUpButtonGroup.activeSelf);
            Click(Screen.masterSkillLevelUpButtonGroup.transform.Find("Button_Close").gameObject);
            Assert.False(Screen.masterSkillLevelUpButtonGroup.activeSelf);
            Click(Screen.buttonMasterLevelup.gameObject);

            // 열 번은 포인트가 모자라다 (보내지 않는다), 하나, 그리고 남은 만큼
            Click(Screen.masterSkillLevelUpButtonGroup.transform.Find("Button_LevelUp10").gameObject);
            // 10 levels need more than the 3 points held; the client refuses, so the server list
            // stays empty.
            Assert.Equal(Localize("UI.Skill.ErrorMessage.NotEnoughPoint"), Shown.message);
            Answer();
            Assert.Empty(Server.accountModel.skillList);
            // The level-up group is opened again with buttonMasterLevelup before each choice.
            Click(Screen.buttonMasterLevelup.gameObject);
            Click(Screen.masterSkillLevelUpButtonGroup.transform.Find("Button_LevelUp1").gameObject);
            Assert.Equal(1, Server.accountModel.skillList.Single(s => s.skillId == "MT_HP_UP").skillLevel);
            // One point spent: 3 - 1 = 2.
            Assert.Equal("2", PointLabel);
            // 최대: 레벨마다 계정 레벨이 하나 더 든다 (2 레벨은 계정 3 레벨), 그 다음은 계정 레벨이 모자라다
            Click(Screen.buttonMasterLevelup.gameObject);
            // Max stops at level 2, the last one account level 3 allows, leaving 1 point.
            Click(Screen.masterSkillLevelUpButtonGroup.transform.Find("Button_LevelUpMax").gameObject);
            Assert.Equal(2, Server.accountModel.skillList.Single().skillLevel);
            Assert.Equal("1", PointLabel);
            Click(Screen.buttonMasterLevelup.gameObject);
            Click(Screen.masterSkillLevelUpButtonGroup.transform.Find("Button_LevelUp1").gameObject);
            // Level 3 would need account level 4, so this is refused even though a point remains.
            Assert.Equal(Localize("UI.Skill.ErrorMessage.LowLevel"), Shown.message);
            Answer();
            Assert.Equal(2, Server.accountModel.skillList.Single().skillLevel);
            Assert.True(Screen.masterSkillLevelUpButtonGroup.activeSelf);   // 거절된 뒤에도 묶음의 닫기가 닫는다
            Click(Screen.masterSkillLevelUpButtonGroup.transform.Find("Button_Close").gameObject);
            Assert.False(Screen.masterSkillLevelUpButtonGroup.activeSelf);

            // 초기화: 묻고, 골드를 내고, 포인트가 돌아온다
            int gold = ServerCharacter("1").gold;
            // The reset first asks, through popupType MasterSkillReset, before sending.
            Click(GameObject.Find("Button_MasterSkillReset"));
            Assert.Equal(UISkillManager.PopupType.MasterSkillReset, Screen.popupType);
            Answer();
            Assert.Empty(Server.accountModel.skillList);
            Assert.Equal(gold - Constants.MASTERSKILL_RESET_GOLD, ServerCharacter("1").gold);
            Assert.Equal(gold - Constants.MASTERSKILL_RESET_GOLD, PlayerManager.Instance.gold);
            // All spent points come back: the label returns to 3, the account level.
            Assert.Equal("3", PointLabel);
        }

        [Fact]
        public void TheMasterResetIsRefusedShortOfGold()
        {
            Server.accountModel.level = 3;
            Server.accountModel.skillList.Add(new CharInfo.Skill { skillId = "MT_HP_UP", skillLevel = 2 });
            // One gold below the reset price, on character 2.
            ServerCharacter("2").gold = Constants.MASTERSKILL_RESET_GOLD - 1;
            LogInAndSelect("2");
            OpenSkills();
            Click(Screen.tabs[1].gameObject);

            Click(GameObject.Find("Button_MasterSkillReset"));
            // The refusal message carries the reset price formatted into it.
            Assert.Equal(string.Format(Localize("UI.Skill.MasterSkillReset.Error.NotEnoughGold"), Constants.MASTERSKILL_RESET_GOLD), Shown.message);
            Answer();
            Assert.Equal(2, Server.accountModel.skillList.Single().skillLevel);
            // Both the master skill level and the gold stay unchanged.
            Assert.Equal(Constants.MASTERSKILL_RESET_GOLD - 1, ServerCharacter("2").gold);
        }

        [Fact]
        public void TheLearnPreviewShowsTheAttackRateOfTheSkillTable()
        {
            // Skill01's next-level preview is read from the first entry of labelNextSkillSpecList
            // and must show the table's rate of 150%.
            LogInAndSelect("1");   // Gradi 30 레벨, 배운 스킬 없음
            OpenSkills();

            // 목록을 만들며 물리 비율로 고쳐 쓴 설명이 표의 값 (150) 을 바꾸지 않는다
            Assert.Contains(Localize("UI.Skill.AttackPowerRate") + " : 150%\n", Screen.labelNextSkillSpecList[0].text);
        }
    }
}
