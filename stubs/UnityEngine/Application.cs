// Stand-in for the Unity engine (UnityEngine): Application (scene loading through EngineHost, paths, platform, quit) and SceneManagement.SceneManager.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static bool isLoadingLevel => EngineHost.IsLoadingScene;
        public static bool isPlaying => true;
        // 호스트/테스트가 바꿀 수 있는 기본값.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        // 엔진의 Assets 폴더: Resources 폴더가 그 안에 있다.
        public static string dataPath => System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(EngineHost.ResourcesFolder).TrimEnd('/', '\\'));
        /// <summary>
        /// Unity gives a folder per company and product, but here both paths sit under the system
        /// temp folder, and the folder is created on every read.
        /// </summary>
        public static string persistentDataPath => Folder("persistent");
        public static string temporaryCachePath => Folder("cache");

        static string Folder(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "GameClient", name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static void LoadLevel(string name) { EngineHost.QueueSceneLoad(name, false); }
        public static void LoadLevel(int index) { LoadLevel(SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.QueueSceneLoad(name, false); }
        public static void LoadLevelAdditive(string name) { EngineHost.QueueSceneLoad(name, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.QueueSceneLoad(name, true); }

        static string SceneName(int index)
        {
            if (index < 0 || index >= EngineHost.SceneNames.Count) throw new UnityException("Scene index " + index + " is not in EngineHost.SceneNames.");
            return EngineHost.SceneNames[index];
        }

        /// <summary>
        /// Only logs the URL, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.Quit();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel }; }
    }
}
