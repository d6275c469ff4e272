/*
 * Drives the awakening window end to end against the offline server. Helpers log in, load the
 * lobby and post stage results straight to the server to advance missions. The tests then open the
 * window from a lobby button, complete missions by condition or by cash, and press the awaken
 * button. Each step is checked on both the server model and the client state. A mission's cash
 * completion, the stage clears and the tab choice all reach the server or the saved settings, so
 * later assertions depend on the calls made before them.
 */
using System.Linq;
using KritikaMobile.Network;
using KritikaMobile.Network.Mock;
using StaticData;
using UnityEngine;
using Xunit;
using ClassType = StaticData.ClassData.ClassType;

namespace GameClient.Tests
{
    // 로비의 각성 버튼과 초월 각성 버튼이 여는 각성 창 (PopupAwakenBase, UI/13.Panel_Awaken): 미션 목록, 미션 완료 (조건을 채웠거나
    // 캐시로 바로), 모두 완료하면 직업이 각성한다 (상점의 아바타 탭에서 각성 모습을 숨길 수 있다). 미션의 진행은 오프라인 서버가 센다 (스테이지 클리어).
    public class AwakeningTests : OfflineGameTest
    {
        /// <summary>
        /// Sends the NGUI-style OnClick message and then runs frames, so the state each click
        /// changes is settled before the next assertion.
        /// </summary>
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        /// <summary>
        /// Rebuilds the scene list and loads the lobby. It waits up to 10 seconds for both the
        /// level name and the lobby manager's init flag, then runs one more frame so lobby buttons
        /// exist before GameObject.Find is used.
        /// </summary>
        void OpenLobby()
        {
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            // Both conditions are needed: the level name can switch before the lobby manager
            // finishes initialising.
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }

        static void ClearStage(string stageId)
        {
            // Posts a cleared Easy run with zero exp and gold, as the stage result screen would.
            // Each call advances a stage-clear mission by one on the offline server; the empty
            // callback ignores the reply.
            NetworkManager.Instance.RequestAuto("Player/Character/Update", MessageData.Data("Clear", true, "Exp", 0, "Gold", 0, "StageId", stageId,
                "StageDifficulty", (int)StageData.StageDifficultyType.EASY, "UsedItemList", ItemManager.Instance.GetComsumedItemsToServer()), response => { });
            Frames();
        }

        /// <summary>
        /// Looks up rows as child components, so the count reflects the rows the list controller
        /// built from the mission data.
        /// </summary>
        static AwakenQuestListContents[] Rows(AwakenQuestListController list) => list.GetComponentsInChildren<AwakenQuestListContents>();

        /// <summary>
        /// Single throws unless exactly one row carries that quest id, so a duplicate or missing
        /// mission fails the test here.
        /// </summary>
        static AwakenQuestListContents Row(AwakenQuestListController list, string questId) => Rows(list).Single(row => row.questId == questId);

        /// <summary>
        /// Finds whichever Popup is live; the helpers assume only one message box is open at a
        /// time.
        /// </summary>
        static Popup Shown => Object.FindObjectOfType<Popup>();

        // 메시지 상자에 예 (한 버튼이면 확인)
        static void Yes()
        {
            Popup popup = Shown;
            // A one-button box has no yes button, so its confirm label's parent object is clicked
            // instead.
            Click(popup.oneButton.activeSelf ? popup.labelConfirmButton.transform.parent.gameObject : popup.buttonYes.gameObject);
        }

        // 남은 미션을 하나씩 캐시로 끝낸다: 줄이 보인 값을 서버가 받는다
        void CompleteByCash(AwakenQuestListController list)
        {
            // ToArray fixes which rows are paid before any click changes a button's active state.
            foreach (AwakenQuestListContents row in Rows(list).Where(row => row.Button_CASH_COMPLETABLE.activeSelf).ToArray())
            {
                // The price is parsed from the row's own label, so the test checks that the shown
                // price is the one the server charges.
                int cash = Server.accountModel.cash, price = int.Parse(row.cashLabel.text);
                Click(row.Button_CASH_COMPLETABLE);
                Assert.Equal(string.Format(Locale.Locale.Localize("UI.Lobby.Awaken.Popup.CashComplete"), price), Shown.message);
                Yes();
                // Server cash must drop by exactly the shown price; for example 1000 cash and a
                // price of 30 must leave 970.
                Assert.Equal(cash - price, Server.accountModel.cash);
                Assert.True(row.Button_COMPLETED.activeSelf);
            }
        }

        [Fact]
        public void ClearedAndKaratPaidMissionsLetTheAwakenButtonAwakenTheCharacterAndEachTabShowsItsPage()
        {
            LogInAndSelect("7");   // Reaper, 70 레벨
            OpenLobby();
            ClearStage("RG01_St01");
            ClearStage("RG01_St01");   // 쉬움 RG01_St01 두 번: 그 미션을 채운다

            // Two clears of Easy RG01_St01 come before the window opens, so the first list it
            // builds already shows that mission as completable.
            Click(GameObject.Find("Button_Awaken"));
            PopupAwakenBase popup = PopupAwakenBase.GetAwakeningPopup();
            AwakenQuestListController list = popup.awakenQuestListController;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(PopupAwakenBase.AwakenTabType.Awaken, popup.TabType);
            // One row is expected per entry in the static awakening mission table.
            Assert.Equal(StaticDataManager.Instance.awakenMissionData.Values.Count(), Rows(list).Length);
            AwakenQuestListContents cleared = Row(list, "Awaken_StageClear_St01_Easy");
            Assert.True(cleared.Button_COMPLETABLE.activeSelf);
            Assert.True(Row(list, "Awaken_StageClear_St02").Button_ACCEPTED.activeSelf);   // 쉬움 RG01_St02 는 이 미션의 조건이 아니다: 두 번 깬 것은 St01
            // The window's complete button stays disabled while any mission is unfinished.
            Assert.False(list.buttonComplete.isEnabled);

            // Completing by condition needs no confirmation box; the server records the quest as
            // COMPLETED under character "7".
            Click(cleared.Button_COMPLETABLE);
            Assert.True(cleared.Button_COMPLETED.activeSelf);
            Assert.Equal((int)QuestState.COMPLETED, Server.modeRecords.questStates["7"]["Awaken_StageClear_St01_Easy"].questStatus);
            // The completion rate label updates after a single mission is completed, here to 10%.
            Assert.Equal("10%", list.labelcompleteRate.text);

            // Every mission still showing a cash button is paid for, after which the awaken button
            // becomes enabled.
            CompleteByCash(list);
            Assert.True(list.buttonComplete.isEnabled);
            Click(popup.transform.Find("Button_AwakenCharacter").gameObject);   // 각성 미션 페이지의 각성 버튼

            // The class change is checked on the server character and on the client's current
            // character, so both sides must agree.
            Assert.Equal(ClassType.Scythe_01Awakening, ServerCharacter("7").classType);
            Assert.Equal(ClassType.Scythe_01Awakening, PlayerManager.Instance.currentCharacterInfo.classType);
            Assert.True(PlayerManager.Instance.currentCharacterInfo.isAwakened);
            AwakenSuccessController success = Object.FindObjectOfType<AwakenSuccessController>();   // 각성 성공 창이 열리고 각성 창은 닫혔다
            // Checked as one pair: the success window is showing while the awakening popup is no
            // longer initialised.
            Assert.Equal((true, false), (success.gameObject.activeSelf, PopupAwakenBase.IsInit()));
            Assert.Equal(Locale.Locale.Localize("UI.Class.Awaken.Scythe_01"), success.characterClassLabel.text);
            Click(success.gameObject);   // 누르면 닫힌다
            Assert.False(success.gameObject.activeSelf);

            // 다시 온 로비의 초월 각성 버튼 (각성 버튼 대신 보인다) 은 저장된 탭 (각성) 을 연다: 탭을 누르면 그 페이지를 보이고 저장한다
            OpenLobby();
            // After awakening the lobby shows the super awakening button, which still reopens the
            // tab saved earlier, here Awaken.
            Click(GameObject.Find("Button_SuperAwaken"));
            popup = PopupAwakenBase.GetAwakeningPopup();
            Assert.Equal(PopupAwakenBase.AwakenTabType.Awaken, popup.TabType);
            // The two super awakening pages are looked up once and then checked after every tab
            // click.
            GameObject superPage = popup.transform.Find("SuperAwaken").gameObject, pointPage = popup.transform.Find("SuperAwakenPoint").gameObject;
            // Each tuple lists the tab to click and whether the super page, the point page and the
            // to-be-updated notice should then be visible. Only the SuperAwakenPoint tab shows the
            // notice, and none of them shows the point page.
            foreach ((PopupAwakenBase.AwakenTabType tab, bool super, bool point, bool notice) in new[] {
                (PopupAwakenBase.AwakenTabType.SuperAwaken, true, false, false), (PopupAwakenBase.AwakenTabType.SuperAwakenPoint, false, false, true),
                (PopupAwakenBase.AwakenTabType.Awaken, false, false, false), (PopupAwakenBase.AwakenTabType.AwakenPoint, false, false, false) })
            {
                Click(popup.tabs[(int)tab].gameObject);
                // The tuple compares five things at once: the popup's current tab, the tab index
                // saved in PlayerPrefs (-1 if missing), and the three pages' visibility.
                Assert.Equal((tab, (int)tab, super, point, notice), (popup.TabType, PlayerPrefsManager.Instance.GetInt(PlayerPrefsManager.AwakenTab, -1),
                    superPage.activeSelf, pointPage.activeSelf, popup.toBeUpdated.activeSelf));
                Assert.Equal(Enumerable.Range(0, 4).Select(i => i == (int)tab), popup.tabs.Select(toggle => toggle.value));   // 그 탭만 켜졌다
                // The super awakening page shows its own mission list with the two super awakening
                // missions, compared after sorting by id.
                if (tab == PopupAwakenBase.AwakenTabType.SuperAwaken)   // 초월 각성 미션 페이지
                    Assert.Equal(new[] { "SuperAwaken_AchievePower", "SuperAwaken_StageClear_St02" }, Rows(popup.GetComponent<PopupSuperAwakenMission>().awakenQuestListController).Select(row => row.questId).OrderBy(id => id));
            }

            // 각성한 캐릭터는 상점의 아바타 탭에서 각성 모습을 숨긴다 (Button_HideAwaken): 직업 그림이 보이고, 누를 때마다 눈 그림과 그 캐릭터의 설정이 바뀐다.
            Click(GameObject.Find("Button_Shop"));
            // The shop scene loads asynchronously, so the test waits up to 10 seconds for its init
            // flag and then runs one more frame.
            RunUntil(() => UIShopManager.IsInit, 10, "the shop");
            Frames();
            Click(GameObject.Find("Tab_Avatar"));
            AwakenHideButtonController hide = GameObject.Find("Button_HideAwaken").GetComponent<AwakenHideButtonController>();
            // Before any click the icon is shown, the label hidden and the eye sprite open.
            Assert.Equal((true, false, "icon_eye"), (hide.Icon.gameObject.activeSelf, hide.Label.gameObject.activeSelf, hide.Toggle.spriteName));
            // Each pair gives the sprite and the saved hide setting expected after the next click:
            // the first click hides the look, the second shows it again.
            foreach ((string eye, bool hidden) in new[] { ("icon_eye_dim", true), ("icon_eye", false) })
            {
                Click(hide.gameObject);
                // The setting is read by the current character's name, so it is stored per
                // character.
                Assert.Equal((eye, hidden), (hide.Toggle.spriteName, StaticFunctions.GetAwakeningLookHideSetting(PlayerManager.Instance.currentCharacterInfo.name)));
            }
        }

        [Fact]
        public void AnAwakenedCharactersSuperAwakeningShowsTheSuccessWindow()
        {
            ServerCharacter("7").classType = ClassType.Scythe_01Awakening;   // Reaper, 70 레벨
            LogInAndSelect("7");
            OpenLobby();
            // A single clear of Easy RG01_St02 is enough to make that super awakening mission
            // completable.
            ClearStage("RG01_St02");

            Click(GameObject.Find("Button_SuperAwaken"));
            PopupAwakenBase popup = PopupAwakenBase.GetAwakeningPopup();
            PopupSuperAwakenMission super = popup.GetComponent<PopupSuperAwakenMission>();
            // For an already awakened character the window opens straight on the SuperAwaken tab.
            Assert.Equal(PopupAwakenBase.AwakenTabType.SuperAwaken, popup.TabType);
            Assert.Equal(new[] { "SuperAwaken_AchievePower", "SuperAwaken_StageClear_St02" }, Rows(super.awakenQuestListController).Select(row => row.questId).OrderBy(id => id));
            Assert.Equal(Locale.Locale.Localize("UI.Class.Super.Awaken.Scythe_01"), super.characterClassLabel.text);
            // This mission is completed by its condition; CompleteByCash then pays for the rest.
            Click(Row(super.awakenQuestListController, "SuperAwaken_StageClear_St02").Button_COMPLETABLE);
            CompleteByCash(super.awakenQuestListController);

            Click(super.transform.Find("SuperAwaken/Button_SuperAwaken").gameObject);   // 초월 각성 페이지의 버튼
            // The server character now holds the super awakened class, and the client flags it as
            // super awakened.
            Assert.Equal(ClassType.Scythe_01SuperAwakening, ServerCharacter("7").classType);
            Assert.True(PlayerManager.Instance.currentCharacterInfo.isSuperAwakened);
            AwakenSuccessController success = Object.FindObjectOfType<AwakenSuccessController>();
            Assert.True(success.gameObject.activeSelf);
            Assert.Equal(Locale.Locale.Localize("UI.Class.Super.Awaken.Scythe_01"), success.characterClassLabel.text);
            Assert.False(PopupAwakenBase.IsInit());   // 각성 창은 닫혔다
            Click(success.gameObject);   // 성공 창은 누르면 닫힌다
            Assert.False(success.gameObject.activeSelf);
        }

        [Fact]
        public void AwakeningIsRefusedBelowItsLevelShortOfKaratAndWithMissionsLeft()
        {
            ServerCharacter("1").level = Constants.SHOW_AWAKEN_LEVEL;   // Gradi: 버튼은 보이고 잠겨 있다
            LogInAndSelect("1");
            OpenLobby();

            // 로비: 각성 레벨 전에는 창을 열지 않고 열리는 레벨을 알린다
            Click(GameObject.Find("Button_Awaken"));
            Assert.False(PopupAwakenBase.IsInit());
            // The refusal message ends with the opening level inside a colour-closing tag, here
            // "Level" + OPEN_AWAKEN_LEVEL + "[-].".
            Assert.EndsWith("Level" + StaticData.Constants.OPEN_AWAKEN_LEVEL + "[-].", Shown.message);   // 열리는 레벨을 알린다
            Yes();

            SelectCharacter("7");   // Reaper, 70 레벨
            OpenLobby();
            Click(GameObject.Find("Button_Awaken"));
            AwakenQuestListController list = PopupAwakenBase.GetAwakeningPopup().awakenQuestListController;

            // 캐시가 모자라면 묻지 않고 상점을 권한다 (요청하지 않는다)
            Server.accountModel.cash = 1;
            // Server and client cash are both set to 1 so the client's own price check and the
            // server agree.
            AccountManager.Instance.Cash = 1;
            Click(Row(list, "Awaken_EliteStageClear").Button_CASH_COMPLETABLE);
            Assert.Equal(Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"), Shown.message);
            Click(Shown.buttonNo.gameObject);
            // The client refuses before sending anything, so no Quest/Complete request appears in
            // the log.
            Assert.DoesNotContain(log, line => line.Contains("Request Quest/Complete"));

            // 미션이 남았으면 서버가 각성시키지 않는다 (창의 버튼은 꺼져 있다), 캐시가 모자란 즉시 완료도
            Assert.False(list.buttonComplete.isEnabled);
            // Asks the server to complete the awakening while missions remain; the mock answers
            // with its not-completable error.
            NetworkManager.Instance.RequestAuto("Quest/Complete/All/AwakenMission", MessageData.Data(), response => { });
            NetworkManager.Instance.RequestAuto("Quest/Complete", MessageData.Data("QuestId", "Awaken_EliteStageClear", "CompleteByCash", true), response => { });
            Frames();
            // Each failure is checked by the exact error prefix the network layer logs together
            // with the mock handler's error code.
            Assert.Contains(log, line => line.StartsWith("[Error] Request Quest/Complete/All/AwakenMission failed: " + MockQuestNetworkHandler.ErrorNotCompletable));
            Assert.Contains(log, line => line.StartsWith("[Error] Request Quest/Complete failed: " + MockQuestNetworkHandler.ErrorNotEnoughCash));
            Assert.Equal(ClassType.Scythe_01, ServerCharacter("7").classType);
            // The refused cash completion leaves the mission uncompleted and the class unchanged.
            Assert.NotEqual((int)QuestState.COMPLETED, Server.modeRecords.questStates["7"]["Awaken_EliteStageClear"].questStatus);

            // 창의 닫기가 창을 닫는다
            PopupAwakenBase popup = PopupAwakenBase.GetAwakeningPopup();
            // The close button hides the popup object rather than leaving it active.
            Click(popup.transform.Find("Button_Close").gameObject);
            Assert.False(popup.gameObject.activeSelf);
        }
    }
}
