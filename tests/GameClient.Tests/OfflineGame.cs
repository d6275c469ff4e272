using System;
using System.Collections.Generic;
using System.IO;
using KritikaMobile.Network;
using KritikaMobile.Network.Mock;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

namespace GameClient.Tests
{
    // 에디터처럼: 출하된 Resources를 임시 Resources 폴더에 복사하고 XML을 바이너리로 변환한다 (실행마다 한 번).
    internal static class ConvertedResources
    {
        static readonly Lazy<string> folder = new Lazy<string>(Convert);

        public static string Folder => folder.Value;

        static string Convert()
        {
            string target = Path.Combine(Path.GetTempPath(), "gameclient-tests-" + Guid.NewGuid().ToString("N"), "Resources");
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            EngineHost.ResourcesFolder = target;
            Scenes.ConvertStaticData();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(Path.GetDirectoryName(target), true);
            return target;
        }
    }

    // 오프라인으로 시작한 게임: 정적 데이터는 테스트 실행마다 한 번 변환하고, 테스트마다 새 엔진에서
    // 바이너리를 읽고, 출하된 MockDatabase.json으로 새 오프라인 서버를 채운다.
    public abstract class OfflineGameTest : IDisposable
    {
        protected readonly List<string> log = new List<string>();
        readonly Action<string> previousLog;

        protected OfflineGameTest()
        {
            EngineHost.Reset();
            UnityEngine.Random.InitState(0);   // 테스트마다 같은 난수: 어느 순서로 돌아도 같은 결과
            EngineHost.ResourcesFolder = ConvertedResources.Folder;
            EngineHost.PrefabSource = Scenes.Placeholder;
            previousLog = EngineHost.Log;
            EngineHost.Log = line => log.Add(line);

            StaticDataManager data = StaticDataManager.Instance;
            data.StartCoroutine(data.InitData());
            RunUntil(() => data.isInitData, 500, "static data");

            Scenes.FillMockDatabase();
            // 부트 씬처럼: 새 기기의 스토어가 게임의 인앱 상품을 가진다
            Ralratia.RalratiaSdk.Reset();
            Scenes.FillStore();
            NetworkManager network = NetworkManager.Instance;
            network.Server = NetworkManager.ServerType.OFFLINE;
            network.StartCoroutine(network.InitData());
            RunUntil(() => network.isInit, 10, "network");
        }

        // 게임이 예외를 로그에 남겼으면 (코루틴이나 메시지 안에서 삼켜진 것) 테스트가 실패한다.
        public virtual void Dispose()
        {
            EngineHost.Reset();
            EngineHost.Log = previousLog;
            List<string> exceptions = log.FindAll(line => line.StartsWith("[Exception]"));
            if (exceptions.Count > 0) throw new InvalidOperationException("the game logged exceptions:\n" + string.Join("\n", exceptions));
        }

        protected static MockDatabase Server => MockDatabase.Instance;

        // 시작 화면이 플랫폼 로그인 뒤에 부르는 것: 게임 서버 로그인 (Login → PrepareLogin → Player/Account/Get).
        protected void LogIn()
        {
            SceneInitializationManager scene = SceneInitializationManager.Instance;
            scene.Login(Server.userId, Server.userPw);
            RunUntil(() => scene.isLogin || !scene.isLoggingIn, 50, "login");
            if (!scene.isLogin) throw new InvalidOperationException("login failed:\n" + string.Join("\n", log));
        }

        // 홀의 캐릭터 선택 (UICharacterManager → SceneInitializationManager.SelectCharacter).
        protected void SelectCharacter(string characterId)
        {
            bool selected = false;
            SceneInitializationManager.Instance.SelectCharacter(characterId, () => selected = true);
            RunUntil(() => selected, 50, "character select");
        }

        protected void LogInAndSelect(string characterId = "1")
        {
            LogIn();
            SelectCharacter(characterId);
        }

        // 서버의 답은 요청한 다음 프레임에 온다: 몇 프레임 돌린다.
        protected static void Frames(int count = 3)
        {
            for (int i = 0; i < count; i++) EngineHost.Frame();
        }

        protected void RunUntil(Func<bool> done, int limit, string what)
        {
            for (int frame = 0; frame < limit && !done(); frame++)
                EngineHost.Frame();
            if (!done()) throw new InvalidOperationException(what + " did not finish in " + limit + " frames:\n" + string.Join("\n", log));
        }

        // throughPlatform: 부트 씬과 시작 화면이 하는 것처럼 플랫폼 (결제하는 곳) 에 손님으로 로그인한 뒤 게임 서버에 로그인한다. 그리고 로비에 간다.
        protected void EnterLobby(string characterId = "1", bool throughPlatform = false)
        {
            if (throughPlatform)
            {
                RalratiaManager.Instance.Initialize();
                RalratiaManager.Instance.Login(true);
                RunUntil(() => SceneInitializationManager.Instance.isLogin, 50, "the platform login");
                SelectCharacter(characterId);
            }
            else
                LogInAndSelect(characterId);
            Scenes.BuildScenes(null);
            SceneLoader.Load(StaticdataConstants.SCENE_LOBBY);
            RunUntil(() => UILobbyManager.IsInit, 10, "the lobby");
            Frames();
        }

        protected CharacterModel ServerCharacter(string characterId = "1")
        {
            return Server.accountModel.characters.Find(c => c.id == characterId);
        }
    }
}
