// NOT an engine API: the driver of the Unity engine stand-in (UnityEngine), used by the host program and the tests to run frames, load scenes, serve Resources and catch the log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // 씬 로드 때 호출: (씬 이름, additive 여부). 호스트가 그 씬의 오브젝트를 만든다.
        public static Action<string, bool> SceneLoading;
        public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Action<string> Log = Console.WriteLine;
        // Resources.Load가 파일에서 찾지 못한 것을 물어보는 곳 (경로, 요청 타입).
        public static Func<string, Type, Object> PrefabSource;
        // 씬 번호 ↔ 이름 (빌드 순서). 모르는 이름은 로드할 때 뒤에 붙는다.
        public static readonly List<string> SceneNames = new List<string>();
        public static bool QuitRequested { get; private set; }

        internal static int building;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<(string name, bool additive, AsyncOperation op)> pendingLoads = new List<(string, bool, AsyncOperation)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedAccumulator;

        // 에셋(프리팹): 씬에 속하지 않아 Awake/Update를 받지 않고 Find에도 걸리지 않는다. Instantiate한 복제본은 씬 오브젝트다.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            objects.RemoveAll(o => o.destroyed);
            live.RemoveAll(m => m.destroyed);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // This loop runs at most ten fixed steps per frame, and any leftover above one step is
            // then dropped. The engine limits catch-up with Time.maximumDeltaTime instead, so
            // after a long frame the two can run a different number of FixedUpdate calls.
            for (int steps = 0; Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime && steps < 10; steps++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendToAll("FixedUpdate", null, true);
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Phase.Fixed);
                Time.deltaTime = dt;
            }
            if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0f;
            SendToAll("Update", null, true);
            RunInvokes();
            RunCoroutines(Phase.Normal);
            SendToAll("LateUpdate", null, true);
            RunCoroutines(Phase.EndOfFrame);
            // Scheduled destroys happen here, after the end-of-frame coroutines. The engine
            // destroys objects after the Update loop but before rendering, so in the engine a
            // WaitForEndOfFrame coroutine already finds them gone, while in this stub it still
            // sees them.
            RunDestroys();
            RunSceneLoads();
        }

        public static void Quit()
        {
            SendToAll("OnApplicationQuit", null, false);
            QuitRequested = true;
        }

        public static void Pause(bool paused)
        {
            SendToAll("OnApplicationPause", paused, false);
            SendToAll("OnApplicationFocus", !paused, false);
        }

        public static void Reset()
        {
            // 지우는 동안 (OnDisable, OnDestroy 에서) 새로 생긴 오브젝트도 지운다.
            while (objects.Exists(go => !go.destroyed && go.transform.parent == null))
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            live.Clear();
            pendingDestroys.Clear();
            pendingLoads.Clear();
            coroutines.Clear();
            invokes.Clear();
            SceneNames.Clear();
            fixedAccumulator = 0f;
            building = 0;
            QuitRequested = false;
            SceneLoading = null;
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            PlayerPrefs.DeleteAll();
            Resources.UnloadUnusedAssets();
            Time.Reset();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.ToArray().Where(o => !o.destroyed && !o.transform.root.gameObject.isAsset);
        }

        // 오브젝트가 계층에서 활성이 되었을 때: 아직 깨지 않은 스크립트에 Awake, 켜진 스크립트에 OnEnable.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.live) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.destroyed && child.gameObject.activeSelf && child.gameObject.live) Activate(child.gameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                live.Add(mb);
                Invoke(mb, "Awake", null, false);
            }
            if (mb.enabledValue && !mb.enableSent && !mb.destroyed && mb.gameObject.live)
            {
                mb.enableSent = true;
                Invoke(mb, "OnEnable", null, false);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb, true);
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.destroyed && child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) StopCoroutines(mb, c => true);
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Invoke(mb, "OnDisable", null, false);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject == null || !mb.gameObject.live || !mb.awoken) return;
            if (mb.enabledValue) Wake(mb);
            else Disable(mb, false);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in live.ToArray())
                {
                    if (mb.started || mb.destroyed || !mb.enableSent) continue;
                    mb.started = any = true;
                    Invoke(mb, "Start", null, false);
                }
                if (!any) return;
            }
        }

        static void SendToAll(string message, object arg, bool startedOnly)
        {
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.destroyed || (startedOnly && (!mb.started || !mb.enableSent))) continue;
                if (!startedOnly || FindMethod(mb.GetType(), message, 0) != null) Invoke(mb, message, arg, false);
            }
        }

        // 엔진이 메시지를 찾듯이: 이름으로, public/private, 상속된 것까지. 인자가 있으면 1개짜리를 먼저, 없으면 0개짜리를 먼저 찾는다.
        internal static bool Invoke(MonoBehaviour mb, string name, object arg, bool isSendMessage)
        {
            Type type = mb.GetType();
            MethodInfo m = arg != null ? FindMethod(type, name, 1) ?? FindMethod(type, name, 0) : FindMethod(type, name, 0) ?? (isSendMessage ? FindMethod(type, name, 1) : null);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            if (args != null && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0]))
            {
                Debug.LogError("Failed to call function " + name + " of class " + type.Name + ": wrong argument type " + args[0].GetType().Name);
                return true;
            }
            try
            {
                object result = m.Invoke(mb, args);
                // Here, any message whose method returns IEnumerator is started as a coroutine,
                // including Awake, OnEnable and Update. The engine allows this only for certain
                // messages such as Start, and reports a script error for Update or Awake written
                // as coroutines.
                if (result is System.Collections.IEnumerator routine && !mb.destroyed) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        static void RunDestroys()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.live) Deactivate(go);
                DestroyTree(go);
                go.transform.AttachTo(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb, true);
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.transform.destroyed = true;
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                CancelInvokes(mb, null);
                if (mb.awoken) Invoke(mb, "OnDestroy", null, false);
            }
            c.destroyed = true;
        }

        internal static AsyncOperation QueueSceneLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            pendingLoads.Add((name, additive, op));
            return op;
        }

        internal static bool IsLoadingScene => pendingLoads.Count > 0;

        static void RunSceneLoads()
        {
            // 이번 프레임 끝까지 요청된 것만; 로드 중에 새로 요청된 것은 다음 프레임에.
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var load in loads)
            {
                int index = SceneNames.IndexOf(load.name);
                if (index < 0) { SceneNames.Add(load.name); index = SceneNames.Count - 1; }
                if (!load.additive)
                {
                    foreach (GameObject go in SceneObjects().ToArray())
                        if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                    pendingDestroys.RemoveAll(p => p.Key.destroyed);
                    Application.loadedLevelName = load.name;
                    Application.loadedLevel = index;
                    Time.timeSinceLevelLoad = 0f;
                }
                SceneLoading?.Invoke(load.name, load.additive);
                load.op.isDone = true;
                if (!load.additive) SendToAll("OnLevelWasLoaded", index, false);
            }
        }
    }
}
