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
        static string converted;
        readonly List<string> log = new List<string>();
        readonly List<string> scenes = new List<string>();
        readonly Action<string> previousLog = EngineHost.Log;

        public StartPathTests()
        {
            EngineHost.Reset();
            RalratiaSdk.Reset();
            EngineHost.ResourcesFolder = Converted();
            EngineHost.Log = log.Add;
            Scenes.Boot(scenes.Add);
            Run(Scenes.HallReached, 3000, "the hall");
        }

        // 게임이 예외를 로그에 남겼으면 (프레임 루프가 삼킨 것) 테스트가 실패한다.
        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.SceneLoading = null;
            EngineHost.PrefabSource = null;
            EngineHost.Log = previousLog;
            Assert.DoesNotContain(log, line => line.StartsWith("[Exception]"));
        }

        // 에디터처럼: 출하된 Resources를 임시 Resources 폴더에 복사해 변환한다 (실행마다 한 번).
        static string Converted()
        {
            if (converted != null) return converted;
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            string folder = Path.Combine(Path.GetTempPath(), "gameclient-start-" + Guid.NewGuid().ToString("N"), "Resources");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(folder, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            EngineHost.ResourcesFolder = folder;
            Scenes.ConvertStaticData();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(Path.GetDirectoryName(folder), true);
            return converted = folder;
        }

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
                return server.Request(url, param, onResponse, onError);
            }
        }

        [Fact]
        public void RequestAutoFillsTheAccountAndTheSelectedCharacter()
        {
            // 홀에서 캐릭터를 고르면 로비로 간다.
            UICharacterManager.Instance.OnSelectCharacter("2");
            Run(() => Application.loadedLevelName == StaticdataConstants.SCENE_LOBBY && UILobbyManager.IsInit, 100, "the lobby");

            FieldInfo connector = typeof(NetworkManager).GetField("networkConnector", BindingFlags.Instance | BindingFlags.NonPublic);
            var recorder = new RecordingConnector { server = (INetworkConnector)connector.GetValue(NetworkManager.Instance) };
            connector.SetValue(NetworkManager.Instance, recorder);
            string answer = null;
            NetworkManager.Instance.RequestAuto("Common/RefreshInfo", MessageData.Data(), response => answer = response);
            Run(() => answer != null, 10, "the answer");

            Assert.Equal(new[] { "account/" + AccountManager.Instance.id + "/character/2/common/refreshinfo" }, recorder.urls);
        }

        [Fact]
        public void RefusedCharacterNameReachesTheCallersOnError()
        {
            // 이미 있는 캐릭터의 이름으로 만들기: 오프라인 서버가 거절한다.
            string created = null;
            GeneralErrorModel refused = null;
            NetworkManager.Instance.Request("Player/Character/Create", MessageData.Data("CharacterName", "Gradi", "ClassType", (int)ClassData.ClassType.Lolita),
                response => created = response, error => { refused = error; return true; }, AccountManager.Instance.id);
            Run(() => refused != null || created != null, 10, "the answer");

            Assert.Null(created);
            Assert.Equal((int)UICharacterManager.ErrorType.NameDuplication, refused.ErrorCode);
        }
    }
}
