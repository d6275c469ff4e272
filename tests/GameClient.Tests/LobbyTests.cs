/*
 * Tests drive the lobby offline by sending OnClick to its buttons, stepping frames, and checking
 * screens, labels and loaded scenes. EnterLobby logs in, loads the hall, picks a character row by
 * name, presses Select and waits for the lobby. OpenLobby instead reloads the lobby for a
 * character that is already selected. RecordingConnector is swapped into NetworkManager by
 * reflection, so one test can check every route the game called and the answer it got. The
 * callback given to Scenes.BuildScenes collects scene names, and the tests compare that list with
 * the one scene each button should load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KritikaMobile.Network;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 로비 (UILobbyManager): 홀에서 캐릭터를 골라 들어가고, 로비의 버튼을 누른다.
    public class LobbyTests : OfflineGameTest
    {
        // 게임이 보낸 주소와 오프라인 서버의 답 (게임의 INetworkConnector 경계)
        class RecordingConnector : INetworkConnector
        {
            /// <summary>
            /// One (url, answer) pair per answer, added in the order answers arrive. A failure is
            /// stored as "error " followed by the error code.
            /// </summary>
            public readonly List<(string url, string answer)> requests = new List<(string, string)>();
            /// <summary>
            /// The connector that Record replaced; every request is forwarded to it unchanged.
            /// </summary>
            public INetworkConnector server;

            /// <summary>
            /// Returns the wrapped connector's enumerator, so the caller still runs it; only the
            /// two callbacks are wrapped so they can record.
            /// </summary>
            public IEnumerator Request(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
            {
                // The error wrapper records first, then returns the caller's onError verdict, or
                // false when no onError was given.
                return server.Request(url, param, response => { requests.Add((url, response)); onResponse(response); },
                    error => { requests.Add((url, "error " + error.ErrorCode)); return onError != null && onError(error); });
            }
        }

        /// <summary>
        /// Must run before EnterLobby so the requests of the hall and the lobby pass through the
        /// recorder.
        /// </summary>
        RecordingConnector Record()
        {
            // networkConnector is a private instance field, so reflection is the only way in. If
            // the field is not found, GetValue throws a NullReferenceException.
            FieldInfo field = typeof(NetworkManager).GetField("networkConnector", BindingFlags.Instance | BindingFlags.NonPublic);
            var recorder = new RecordingConnector { server = (INetworkConnector)field.GetValue(NetworkManager.Instance) };
            field.SetValue(NetworkManager.Instance, recorder);
            return recorder;
        }

        /// <summary>
        /// SendMessage reaches the OnClick methods on the object's components, as a real press
        /// would. Frames then lets the reaction and any network answers finish before the asserts.
        /// </summary>
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            Frames();
        }

        // 홀에서 캐릭터를 눌러 고르고 선택 버튼으로 로비에 들어간다.
        void EnterLobby(string name)
        {
            LogIn();
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_HALL);
            // Waits at most 10 seconds; the text names the stage in the failure message.
            RunUntil(() => UICharacterManager.IsInit, 10, "the hall");
            EngineHost.Frame(0.2f);
            // First throws InvalidOperationException when no row in the hall has this
            // characterName.
            Click(UICharacterManager.Instance.GetComponentsInChildren<CharacterSelectListContents>().First(row => row.characterName == name).gameObject);
            Click(GameObject.Find("Button_Select"));
            // Needs both the loaded level name and the manager's IsInit before the lobby counts as
            // ready.
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            // Twenty frames of 0.1 s give two seconds of game time for the lobby's start-up
            // requests to be answered.
            for (int i = 0; i < 20; i++) EngineHost.Frame(0.1f);
        }

        // 고른 캐릭터로 로비를 (다시) 읽는다
        void OpenLobby()
        {
            // Assumes a character is already selected and the scenes are built, as in
            // LogInAndSelect followed by Scenes.BuildScenes.
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }

        // 플레이어 정보의 바로 가기 버튼이 연 메뉴
        static ShortCutController OpenShortCut()
        {
            Click(GameObject.Find("Button_ShortCut"));
            ShortCutController menu = Object.FindObjectOfType<ShortCutController>();
            // activeInHierarchy, not activeSelf: the menu and all of its parents must be shown.
            Assert.True(menu.gameObject.activeInHierarchy);
            return menu;
        }

        [Fact]
        public void SelectingACharacterEntersTheLobbyWithItsRequestsAnsweredAndShowsItsInfo()
        {
            // Installed before entry so the select request and the lobby's requests are all
            // captured.
            RecordingConnector recorder = Record();
            EnterLobby("Ripper");

            // Prefix for the per-character routes; 2 is Ripper's id, matching ServerCharacter("2")
            // below.
            string character = "account/" + AccountManager.Instance.id + "/character/2/";
            List<string> urls = recorder.requests.Select(r => r.url).ToList();
            Assert.Contains(character + "select", urls);
            foreach (string route in new[] { "event/time/info", "update", "checkLoginForbidden" })
                Assert.Contains("account/" + AccountManager.Instance.id + "/" + route, urls);
            foreach (string route in new[] { "friend/delete/requests/all", "friend/list", "mail/list", "shop/blackmarket/info", "shop/exchange/list", "quest/get/sub", "quest/get/guide", "reward/info" })
                Assert.Contains(character + route, urls);
            // Fails on an empty answer or any recorded "error <code>" entry.
            Assert.DoesNotContain(recorder.requests, r => string.IsNullOrEmpty(r.answer) || r.answer.StartsWith("error"));

            // 플레이어 정보와 스테이지 모드 칸: 서버가 준 레벨, 골드, 캐시, 스태미나
            var server = ServerCharacter("2");
            Assert.Equal("Ripper", PlayerInfoController.Instance.labelPlayerId.text);
            Assert.Equal(server.level.ToString(), PlayerInfoController.Instance.labelLevel.text);
            // Gold and cash are compared through Locale's number formatting so the separators
            // match the label text.
            Assert.Equal(Locale.Locale.GetFormattedNumber(server.gold), Object.FindObjectOfType<PlayerInfoGold>().labelGold.text);
            Assert.Equal(Locale.Locale.GetFormattedNumber(Server.accountModel.cash), Object.FindObjectOfType<PlayerInfoCash>().labelCash.text);
            // The label is "current/max", for example 40 stamina of 60 reads "40/60".
            Assert.Equal(server.stamina + "/" + server.staminaMax, Object.FindObjectOfType<StaminaController>().labelStamina.text);
            Assert.Equal("Power " + Locale.Locale.GetFormattedNumber(PlayerManager.Instance.GetPower()), PlayerInfoController.Instance.labelPower.text);
        }

        // 플레이어 정보의 골드 버튼은 골드 상점 (골드 묶음 여섯) 을, 캐시 버튼은 캐시 (캐럿) 목록을 연다.
        [Fact]
        public void TheInfoBarsGoldAndKaratButtonsOpenTheGoldShopAndTheKaratList()
        {
            LogInAndSelect("1");
            // Scenes must be built before OpenLobby can load a scene; null means nothing is
            // recorded.
            Scenes.BuildScenes(null);
            OpenLobby();

            Click(GameObject.Find("Button_BuyGold"));
            PopupGoldShop shop = Object.FindObjectOfType<PopupGoldShop>();
            Assert.True(shop.gameObject.activeInHierarchy);
            Assert.Equal(6, shop.buttonList.Count);

            Click(GameObject.Find("Button_BuyCash"));
            PopupFunctionallyList karat = GameObject.Find("PopupFunctionallyList").GetComponent<PopupFunctionallyList>();
            Assert.True(karat.gameObject.activeInHierarchy);
            Assert.Equal(UIShopManager.ShopListType.Cash, karat.shopType);
        }

        // 플레이어 정보의 바로 가기 버튼이 여는 메뉴 (UI/ShortCut): 씬 이름의 버튼은 그 씬을 읽고, 미션과 메일 버튼은 그 창 (UI/7.Panel_DailyQuest,
        // UI/5. Panel_Mail) 을 열어 서버의 일일 퀘스트와 메일을 보인다. 캐릭터 레벨이 모자란 버튼 (각성, 65 레벨) 은 메뉴에 없다.
        [Fact]
        public void TheShortCutMenuLoadsTheScenesOfItsButtonsAndOpensTheMissionAndMailPanels()
        {
            LogInAndSelect("1");   // Gradi 30 레벨
            var loaded = new List<string>();
            Scenes.BuildScenes(loaded.Add);
            // Each scene gets a fresh lobby and a fresh menu, because the previous press left the
            // lobby.
            foreach (string scene in new[] { StaticdataConstants.SCENE_INVENTORY, StaticdataConstants.SCENE_SKILL, StaticdataConstants.SCENE_ENHANCE, StaticdataConstants.SCENE_COMBINE,
                StaticdataConstants.SCENE_SOCKET, StaticdataConstants.SCENE_METEOR, StaticdataConstants.SCENE_PET, StaticdataConstants.SCENE_GAMBLE, StaticdataConstants.SCENE_MANUFACTURE,
                StaticdataConstants.SCENE_SHOP, StaticdataConstants.SCENE_GUILD, StaticdataConstants.SCENE_HALL })
            {
                OpenLobby();
                ShortCutController shortCut = OpenShortCut();
                // Cleared so the list holds only what this one press loads.
                loaded.Clear();
                // The menu child is named after the scene constant.
                shortCut.transform.Find(scene).SendMessage("OnClick");
                // A single frame: the list must then hold exactly this scene and no other.
                EngineHost.Frame();
                Assert.Equal(new[] { scene }, loaded);
                Frames();
            }

            OpenLobby();
            ShortCutController menu = OpenShortCut();
            // Hidden because Gradi, at level 30, is below level 65.
            Assert.False(menu.transform.Find("Awaken").gameObject.activeSelf);
            Click(menu.transform.Find("DailyQuest").gameObject);
            Assert.True(menu.isDailyQuestOpen);
            // Single picks the quest popup that is not the lobby's own instance, and throws unless
            // exactly one such popup exists.
            PopupDailyQuest missions = Object.FindObjectsOfType<PopupDailyQuest>().Single(popup => popup != UILobbyManager.Instance.PopupDailyQuest);
            // The ids are sorted, so the order of the rows does not matter.
            Assert.Equal(new[] { "Daily_GambleBox", "Daily_SendStamina", "Daily_StageClear" },
                missions.dailyQuestListController.GetComponentsInChildren<DailyQuestListContents>().Select(row => row.questId).OrderBy(id => id));
            Click(missions.transform.Find("Button_Close").gameObject);
            Assert.False(menu.isDailyQuestOpen);

            // The menu is opened again through its button before Mail is pressed.
            Click(OpenShortCut().transform.Find("Mail").gameObject);
            Assert.True(menu.isMailOpen);
            PopupMailWindow mail = Object.FindObjectsOfType<PopupMailWindow>().Single(window => window != UILobbyManager.Instance.PopupMailWindow);
            // The rows must list the account mail ids in the same order; NotEmpty keeps this from
            // passing when both lists are empty.
            Assert.Equal(PlayerManager.Instance.currentCharacterInfo.mailContainer.accountMailList.Select(m => m.mailId),
                mail.mailListController.GetComponentsInChildren<UIMaillistContents>().Select(row => row.mailId));
            Assert.NotEmpty(PlayerManager.Instance.currentCharacterInfo.mailContainer.accountMailList);
            Click(mail.transform.Find("Button_Close").gameObject);
            Assert.False(menu.isMailOpen);
        }

        // 로비의 숨긴 메뉴 버튼: 누르면 숨긴 메뉴가 열리고, 한 번 더 누르면 닫힌다.
        [Fact]
        public void TheHideMenuButtonOpensAndClosesTheHiddenMenu()
        {
            LogInAndSelect("1");
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            GameObject menu = UILobbyManager.Instance.hideMenu;
            // The menu starts hidden, so the two presses below show a real toggle.
            Assert.False(menu.activeSelf);

            Click(GameObject.Find("Button_HideMenu"));
            Assert.True(menu.activeSelf);
            Click(GameObject.Find("Button_HideMenu"));
            Assert.False(menu.activeSelf);
        }

        // 다른 화면을 여는 로비의 버튼과 모드 목록의 칸: 누르면 SceneLoader 가 그 씬을 읽는다 (호스트가 만들지 않는 씬은 빈 씬이다).
        [Fact]
        public void EachSceneButtonOfTheLobbyLoadsItsScene()
        {
            // Character 2; the loop below reloads the lobby before every button.
            LogInAndSelect("2");
            var loaded = new List<string>();
            Scenes.BuildScenes(loaded.Add);
            var expected = new List<(string button, string scene)> {
                ("Button_Inventory", StaticdataConstants.SCENE_INVENTORY), ("Button_Skill", StaticdataConstants.SCENE_SKILL), ("Button_Rank", StaticdataConstants.SCENE_RANK),
                ("Button_Shop", StaticdataConstants.SCENE_SHOP), ("Button_Manufacture", StaticdataConstants.SCENE_MANUFACTURE), ("Button_Enhance", StaticdataConstants.SCENE_ENHANCE),
                ("Button_Gamble", StaticdataConstants.SCENE_GAMBLE), ("Button_Socket", StaticdataConstants.SCENE_SOCKET), ("Button_Combine", StaticdataConstants.SCENE_COMBINE),
                ("Button_Pet", StaticdataConstants.SCENE_PET), ("Button_Meteor", StaticdataConstants.SCENE_METEOR), ("Button_Guild", StaticdataConstants.SCENE_GUILD),
                ("Button_Character", StaticdataConstants.SCENE_HALL),
                ("STAGEMODE", StaticdataConstants.SELECT_STAGE), ("MONSTERWAVE", StaticdataConstants.CHANLLENGE_MODE), ("ARENA", StaticdataConstants.ARENA_MODE) };
            foreach ((string button, string scene) in expected)
            {
                SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
                RunUntil(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 10, "the lobby");
                Frames();
                loaded.Clear();
                // Names starting with "Button_" are found as objects; the others are mode rows
                // matched by the name of their type enum value.
                GameObject pressed = button.StartsWith("Button_") ? GameObject.Find(button)
                    : Object.FindObjectsOfType<ModeListContents>().First(mode => mode.type.ToString() == button).gameObject;
                pressed.SendMessage("OnClick");
                EngineHost.Frame();
                Assert.Equal(new[] { scene }, loaded);
                // The scene must also be the loaded level, so the load happened and was not only
                // requested.
                Assert.Equal(scene, Application.loadedLevelName);
                Frames();   // 그 화면이 보낸 요청의 답이 온 뒤에 로비로 돌아간다
            }
        }
    }
}
