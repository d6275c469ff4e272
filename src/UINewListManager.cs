/// <summary>
/// Keeps a list of string ids marked as new for each key. Each list is loaded lazily from player
/// preferences and written back after every change. GetList loads a key's list on first use from a
/// space-separated string stored under PREFIX plus the key. Every mutating method then saves that
/// key straight away through the shared UIStringBuilder buffer. Lists are capped at NEWMAX entries.
/// Clear drops only the in-memory cache, so the next access reloads from preferences.
/// </summary>
public class UINewListManager : SingletonMonoBehaviour<UINewListManager> {
    /// <summary>
    /// Values are joined with a space when saved and split on it when loaded. A value containing a
    /// space therefore comes back as separate entries.
    /// </summary>
    private char[] separator = new char[]{' '};
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> newList = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
    public UINewListManager() {
    }
    public static readonly string PREFIX = "NewList_";
    public static readonly int NEWMAX = 150;
    public static readonly string GuildShop = "GuildShop";
    public static readonly string GuildMember = "GuildMember";
    public static readonly string ItemMeteor = "ItemMeteor";
    public static readonly string ItemExchange = "ItemExchange";
    public static readonly string ItemExchangeTab = "ItemExchangeTab";
    public System.Collections.Generic.List<string> GetList(string key) {
        if (!newList.ContainsKey(key)) {
            LoadNewList(key);
        }
        return newList[key];
    }
    public bool RemoveItem(string key, string value) {
        System.Collections.Generic.List<string> list = GetList(key);
        bool removed = list.Remove(value);
        Save(key);
        return removed;
    }
    public bool AddIfNewItem(string key, string value) {
        System.Collections.Generic.List<string> list = GetList(key);
        if (list.Contains(value)) {
            // A value already present returns false without saving.
            return false;
        }
        // At the cap the value is not stored, yet true is still returned and the list is saved.
        if (list.Count < NEWMAX) {
            list.Add(value);
        }
        Save(key);
        return true;
    }
    /// <summary>
    /// count tracks the size the list would have without the cap, so once it reaches NEWMAX nothing
    /// more is added. With 148 stored and four unseen values, the first two are added and the other
    /// two are dropped.
    /// </summary>
    public void AddItem<T>(string key, System.Collections.Generic.List<T> list, UINewListManager.GetValueFunc<T> func) {
        System.Collections.Generic.List<string> newItems = GetList(key);
        int count = newItems.Count;
        foreach (T item in list) {
            string value = func.Invoke(item);
            if (!newItems.Contains(value)) {
                if (count < NEWMAX) {
                    newItems.Add(value);
                }
                count++;
            }
        }
        Save(key);
    }
    public bool Exist(string key) {
        System.Collections.Generic.List<string> list = GetList(key);
        // Reports whether the key has any new entries at all.
        return list.Count > 0;
    }
    public bool Exist(string key, string value) {
        System.Collections.Generic.List<string> list = GetList(key);
        if (list.Contains(value)) {
            return true;
        }
        return false;
    }
    public void ClearNewList(string key) {
        System.Collections.Generic.List<string> list = GetList(key);
        list.Clear();
        Save(key);
    }
    private void LoadNewList(string key) {
        System.Text.StringBuilder keyBuilder = new System.Text.StringBuilder();
        keyBuilder.Append(PREFIX);
        keyBuilder.Append(key);
        string saved = SingletonMonoBehaviour<PlayerPrefsManager>.Instance.GetString(keyBuilder.ToString(), string.Empty);
        // A missing entry returns an empty string, which splits into one empty value. The
        // empty-value check turns that into an empty list.
        string[] values = saved.Split(separator);
        newList.Add(key, new System.Collections.Generic.List<string>());
        foreach (string value in values) {
            if (!string.IsNullOrEmpty(value)) {
                newList[key].Add(value);
            }
        }
    }
    public void Clear() {
        newList = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
    }
    public void Save(string key) {
        // Keys that were never loaded into the cache are not written.
        if (!newList.ContainsKey(key)) {
            return;
        }
        // The shared buffer is cleared here, so a caller must not hold text in it across this
        // call.
        System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        buffer.Length = 0;
        foreach (string value in newList[key]) {
            buffer.Append(value);
            buffer.Append(separator[0]);
        }
        System.Text.StringBuilder keyBuilder = new System.Text.StringBuilder();
        keyBuilder.Length = 0;
        keyBuilder.Append(PREFIX);
        keyBuilder.Append(key);
        // Trim removes the separator added after the last value.
        SingletonMonoBehaviour<PlayerPrefsManager>.Instance.SetString(keyBuilder.ToString(), buffer.ToString().Trim());
    }
    public override void Init() {
        // Keeps the cache alive across scene loads.
        UnityEngine.Object.DontDestroyOnLoad((UnityEngine.Object)base.gameObject);
    }
    public delegate string GetValueFunc<T>(T item);
}
