// Stand-in for the Unity engine (UnityEngine): Resources (text/binary files from EngineHost.ResourcesFolder, other assets from EngineHost.PrefabSource) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; name = ""; }

        public byte[] bytes => (byte[])data.Clone();

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] extensions = { "", ".txt", ".bytes", ".xml", ".json", ".csv" };
        // 엔진처럼 같은 경로는 같은 에셋을 돌려준다 (UnloadUnusedAssets까지).
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (loaded.TryGetValue((path, systemTypeInstance), out Object cached) && cached != null) return cached;
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) asset = LoadFile(path);
            if (asset == null && EngineHost.PrefabSource != null)
            {
                asset = EngineHost.PrefabSource(path, systemTypeInstance);
                if (asset != null && !systemTypeInstance.IsInstanceOfType(asset)) asset = null;
            }
            if (asset != null) loaded[(path, systemTypeInstance)] = asset;
            return asset;
        }

        static TextAsset LoadFile(string path)
        {
            if (string.IsNullOrEmpty(EngineHost.ResourcesFolder) || string.IsNullOrEmpty(path)) return null;
            foreach (string ext in extensions)
            {
                string file = Path.Combine(EngineHost.ResourcesFolder, path + ext);
                // Trying the bare path first lets a name that already ends in an extension load
                // here, while Unity expects the path without its extension.
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var entry in new List<KeyValuePair<(string, Type), Object>>(loaded))
                if (ReferenceEquals(entry.Value, assetToUnload)) loaded.Remove(entry.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Drops every cached entry at once and reports done immediately; Unity instead unloads
            // only assets nothing still references, over later frames.
            loaded.Clear();
            return new AsyncOperation { isDone = true };
        }
    }
}
