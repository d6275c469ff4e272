/*
 * Each test boots the game from its first scene and runs the engine frame loop until the hall is
 * reached, recording every loaded scene name and every log line. The constructor does this boot
 * for every test. Tests then check the account and characters the offline login produced, the URL
 * an automatic request is sent to, and how a refused character name reaches a popup. Dispose
 * restores the engine's log hook and fails the test if the frame loop logged an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using KritikaMobile.Network;
using KritikaMobile.Network.Mock;
using KritikaMobile.Network.Model;
using LitJson;
using Ralratia;
using StaticData;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    // 호스트와 같은 씬(host/Scenes.cs)으로 부트 씬부터 엔진의 프레임 루프를 돌려 홀까지 간다.
    public class StartPathTests : IDisposable
    {
        /// <summary>
        /// Every engine log line lands here. Run prints it when a wait fails, and Dispose scans it
        /// for "[Exception]".
        /// </summary>
        readonly List<string> log = new List<string>();
        readonly List<string> scenes = new List<string>();
        /// <summary>
        /// Captured as a field initializer, before the constructor swaps in log.Add, so Dispose can
        /// put the earlier hook back.
        /// </summary>
        readonly Action<string> previousLog = EngineHost.Log;

        public StartPathTests()
        {
            EngineHost.Reset();
            RalratiaSdk.Reset();
            EngineHost.ResourcesFolder = ConvertedResources.Folder;
            EngineHost.Log = log.Add;
            Scenes.Boot(scenes.Add);
            // The boot gets 3000 frames to reach the hall; otherwise the constructor's assertion
            // fails and prints the log.
            Run(Scenes.HallReached, 3000, "the hall");
        }

        // 게임이 예외를 로그에 남겼으면 (프레임 루프가 삼킨 것) 테스트가 실패한다.
        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.SceneLoading = null;
            EngineHost.Log = previousLog;
            // Exceptions the frame loop swallows only show up as "[Exception]" log lines, so this
            // check runs after every test.
            Assert.DoesNotContain(log, line => line.StartsWith("[Exception]"));
        }

        /// <summary>
        /// Steps frames until done is true or limit frames have passed. Done is checked once more
        /// because the loop also ends at the limit. For example, with limit 100 and done first true
        /// after frame 40, only 40 frames run.
        /// </summary>
        void Run(Func<bool> done, int limit, string what)
        {
            for (int frame = 0; frame < limit && !done(); frame++)
                EngineHost.Frame();
            Assert.True(done(), what + " not reached in " + limit + " frames (scene " + Application.loadedLevelName + "):\n" + string.Join("\n", log));
        }

        [Fact]
        public void BootReachesTheHallSignedInWithTheOfflineAccountsCharacters()
        {
            Assert.Equal(new[] { "Init", "Patch", "DefaultAssetBundle", "Start", "Hall" }, scenes);
            AccountManager account = AccountManager.Instance;
            Assert.Equal(MockAuthServer.GetUserKey(RalratiaSdk.OfflineUserId, RalratiaSdk.OfflineToken), account.id);
            // The expected characters come from the shipped MockDatabase.json. Each becomes "id
            // name classType", with the integer class cast to the enum, so both order and content
            // must match.
            JsonData shipped = JsonMapper.ToObject(File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, "MockDatabase.json")))["accountModel"]["characters"];
            IEnumerable<string> expected = Enumerable.Range(0, shipped.Count).Select(i => (string)shipped[i]["id"] + " " + (string)shipped[i]["name"] + " " + (ClassData.ClassType)(int)shipped[i]["classType"]);
            Assert.Equal(expected, account.characterInfoList.Select(c => c.id + " " + c.name + " " + c.classType));
        }

        // 오프라인 서버에 닿는 주소를 적어 두는 연결 (게임의 INetworkConnector 경계)
        class RecordingConnector : INetworkConnector
        {
            public readonly List<string> urls = new List<string>();
            public INetworkConnector server;

            public IEnumerator Request(string url, Hashtable param, NetworkManager.OnResponse onResponse, NetworkManager.OnError onError)
            {
                urls.Add(url);
                // Forwards to the wrapped server so the caller still gets the offline answer.
                return server.Request(url, param, onResponse, onError);
            }
        }

        [Fact]
        public void RequestAutoFillsTheAccountAndTheSelectedCharacter()
        {
            // 홀에서 캐릭터를 고르면 로비로 간다.
            UICharacterManager.Instance.OnSelectCharacter("2");
            Run(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 100, "the lobby");
            // Ten frames let the lobby's own startup requests finish, so the recorder installed
            // next sees only the test's request.
            for (int i = 0; i < 10; i++) EngineHost.Frame();   // 로비가 시작하며 보낸 요청들의 답이 다 온다

            FieldInfo connector = typeof(NetworkManager).GetField("networkConnector", BindingFlags.Instance | BindingFlags.NonPublic);
            // The private networkConnector field is read by reflection and wrapped, so the game's
            // calls pass through the recorder.
            var recorder = new RecordingConnector { server = (INetworkConnector)connector.GetValue(NetworkManager.Instance) };
            connector.SetValue(NetworkManager.Instance, recorder);
            string answer = null;
            NetworkManager.Instance.RequestAuto("Common/RefreshInfo", MessageData.Data(), response => answer = response);
            Run(() => answer != null, 10, "the answer");

            // Only one URL is expected. It shows that RequestAuto put in the account id and the
            // selected character "2" and lowercased "Common/RefreshInfo".
            Assert.Equal(new[] { "account/" + AccountManager.Instance.id + "/character/2/common/refreshinfo" }, recorder.urls);
        }

        // NGUI는 누른 버튼에 OnClick을 보낸다. 서버의 답은 다음 프레임에 온다.
        static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            // Three frames give the server's answer time to arrive after the click.
            for (int i = 0; i < 3; i++) EngineHost.Frame();
        }

        [Fact]
        public void RefusedCharacterNameReachesTheCallersOnError()
        {
            // 홀의 빈 자리를 눌러 만들기 화면을 열고, 이름을 적어 확인한 뒤 확인 팝업을 닫는다.
            UICharacterManager hall = UICharacterManager.Instance;
            // A row with an empty characterId is an empty slot, and clicking it opens the create
            // screen.
            Click(hall.GetComponentsInChildren<CharacterSelectListContents>().First(row => string.IsNullOrEmpty(row.characterId)).gameObject);
            hall.create.InputText.value = "Neo";
            Click(GameObject.Find("Button_NameCheck"));
            Assert.True(hall.create.isCheckedName);
            Click(GameObject.Find("Button_Confirm"));

            // 확인과 만들기 사이에 그 이름이 다른 기기에서 쓰였다: 오프라인 서버가 만들기를 거절하고, 홀이 그 오류를 팝업으로 보인다.
            MockDatabase.Instance.accountModel.characters.Add(new CharacterModel { id = "12", name = "Neo" });
            Click(GameObject.Find("Button_Create"));

            Popup shown = UnityEngine.Object.FindObjectOfType<Popup>();
            // The localized duplicate-name message is expected wrapped in the colour tags
            // "[322314]" and "[-]".
            Assert.Equal("[322314]" + Locale.Locale.Localize("UI.Hall.CharacterCreate.ErroType.NameDuplication") + "[-]", shown.labelMessage.text);
            Assert.Equal("Root Panel", shown.transform.parent.name);
            Assert.True(hall.create.gameObject.activeSelf);
            Assert.DoesNotContain(AccountManager.Instance.characterInfoList, c => c.name == "Neo");
        }
    }
}
