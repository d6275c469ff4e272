/// <summary>
/// Shows queued text messages one at a time in a fixed set of pooled label objects that slide up
/// and fade out. Messages are appended to msgList on the object named UISystemMessage.
/// OnSetSystemMsg takes the first message and picks the next slot in goList round-robin. It slides
/// that slot from its oldY height to its newY height, fades it after 2 seconds and hides it 0.8
/// seconds later. It also calls itself again 1.2 seconds later, so the queue drains at that pace
/// until empty. The static UI_ methods find or create that object from Resources and forward to it.
/// </summary>
public class UISystemMessage : UnityEngine.MonoBehaviour {
    private int viewCnt;
    public System.Collections.Generic.List<UnityEngine.GameObject> goList = new System.Collections.Generic.List<UnityEngine.GameObject>();
    [UnityEngine.HideInInspector]
    public System.Collections.Generic.List<string> msgList = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Start and end heights for each slot. With four entries here, goList may hold at most four
    /// slots.
    /// </summary>
    private int[] oldY = new int[]{70, 20, -30, -80};
    private int[] newY = new int[]{210, 160, 110, 60};
    public UISystemMessage() {
    }
    public void OnSetSystemMsg() {
        if (msgList.Count == 0) {
            return;
        }
        // With no slot visible, the cycle restarts at slot 0. Otherwise it moves to the next slot
        // and wraps at goList.Count, so with four slots it goes 0, 1, 2, 3, 0. A slot still
        // showing is reused and its text replaced.
        bool anyActive = false;
        for (int i = 0, count = goList.Count; i < count; i++) {
            if (goList[i].activeSelf) {
                anyActive = true;
            }
        }
        if (!anyActive) {
            viewCnt = 0;
        } else {
            viewCnt++;
            if (viewCnt == goList.Count) {
                viewCnt = 0;
            }
        }
        goList[viewCnt].transform.localPosition = new UnityEngine.Vector3(0f, (float)oldY[viewCnt], 0f);
        // The near-instant alpha tween makes a previously faded slot visible again before it
        // slides.
        TweenAlpha.Begin(goList[viewCnt], 0.01f, 1f);
        goList[viewCnt].SetActive(true);
        goList[viewCnt].GetComponentInChildren<UILabel>().text = msgList[0];
        TweenPosition.Begin(goList[viewCnt], 0.4f, new UnityEngine.Vector3(0f, (float)newY[viewCnt], 0f));
        msgList.RemoveAt(0);
        // The slot index is passed by value, so later changes to viewCnt don't change which slot
        // fades.
        base.StartCoroutine(OnShowSystemMessage(2f, viewCnt));
        base.StartCoroutine(OnNextSystemMessage(1.2f));
    }
    private System.Collections.IEnumerator OnNextSystemMessage(float _delay) {
        yield return new UnityEngine.WaitForSeconds(_delay * UnityEngine.Time.timeScale);
        OnSetSystemMsg();
    }
    private System.Collections.IEnumerator OnShowSystemMessage(float _delay, int _cnt) {
        yield return new UnityEngine.WaitForSeconds(_delay * UnityEngine.Time.timeScale);
        TweenAlpha.Begin(goList[_cnt], 0.8f, 0f);
        // Deactivation waits the same 0.8 seconds as the fade.
        base.StartCoroutine(OnHideSystemMessage(0.8f, _cnt));
    }
    private System.Collections.IEnumerator OnHideSystemMessage(float _delay, int _cnt) {
        yield return new UnityEngine.WaitForSeconds(_delay * UnityEngine.Time.timeScale);
        goList[_cnt].SetActive(false);
    }
    public void Hide() {
        base.gameObject.SetActive(false);
        UnityEngine.Object.Destroy((UnityEngine.Object)base.gameObject);
    }
    public void Show() {
        base.gameObject.SetActive(true);
    }
    /// <summary>
    /// Creates the display with no message and leaves an existing one as is. If no parent is found,
    /// the clone keeps its default name, and later lookups by name miss it.
    /// </summary>
    public static void UI_Init(string parent) {
        if (UnityEngine.GameObject.Find("UISystemMessage") != null) {
            return;
        }
        UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/UISystemMessage")) as UnityEngine.GameObject;
        if (!string.IsNullOrEmpty(parent)) {
            UnityEngine.GameObject parentObject = UnityEngine.GameObject.Find(parent);
            if (parentObject != null) {
                ((UnityEngine.Object)instance).name = "UISystemMessage";
                instance.transform.parent = parentObject.transform;
            }
        }
        instance.transform.localScale = UnityEngine.Vector3.one;
        instance.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
    }
    public static void UI_OnSetMessage(string parent, string message) {
        if (UnityEngine.GameObject.Find("UISystemMessage") != null) {
            UnityEngine.GameObject.Find("UISystemMessage").GetComponent<UISystemMessage>().OnSetMessage(message);
            return;
        }
        UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/UISystemMessage")) as UnityEngine.GameObject;
        if (!string.IsNullOrEmpty(parent)) {
            UnityEngine.GameObject parentObject = UnityEngine.GameObject.Find(parent);
            if (parentObject != null) {
                ((UnityEngine.Object)instance).name = "UISystemMessage";
                instance.transform.parent = parentObject.transform;
                // The rename just above lets OnSetMessage's lookup by name find this instance.
                instance.GetComponent<UISystemMessage>().OnSetMessage(message);
            }
        }
        instance.transform.localScale = UnityEngine.Vector3.one;
        instance.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
    }
    public static void UI_OnSetOverflowItemList(string parent, System.Collections.Generic.List<string> list) {
        if (UnityEngine.GameObject.Find("UISystemMessage") != null) {
            UnityEngine.GameObject.Find("UISystemMessage").GetComponent<UISystemMessage>().OnSetOverflowItemList(list);
            return;
        }
        UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/UISystemMessage")) as UnityEngine.GameObject;
        if (!string.IsNullOrEmpty(parent)) {
            UnityEngine.GameObject parentObject = UnityEngine.GameObject.Find(parent);
            if (parentObject != null) {
                ((UnityEngine.Object)instance).name = "UISystemMessage";
                instance.transform.parent = parentObject.transform;
                instance.GetComponent<UISystemMessage>().OnSetOverflowItemList(list);
            }
        }
        instance.transform.localScale = UnityEngine.Vector3.one;
        instance.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
    }
    public void OnSetOverflowItemList(System.Collections.Generic.List<string> _list) {
        if (UnityEngine.GameObject.Find("UISystemMessage") == null) {
            return;
        }
        UISystemMessage systemMessage = UnityEngine.GameObject.Find("UISystemMessage").GetComponent<UISystemMessage>();
        foreach (string itemId in _list) {
            string message = string.Empty;
            // If Localize returns the key unchanged, that is taken as no translation, and the
            // item's static Name is localized instead.
            string itemName = Locale.Locale.Localize("UI.Common." + itemId);
            if (itemName == "UI.Common." + itemId) {
                StaticData.ItemData itemData = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[itemId];
                if (itemData != null && itemData.Name != null) {
                    itemName = Locale.Locale.Localize((string)itemData.Name);
                }
            }
            // Each id becomes one queued message, and the whole batch is then shown one message at
            // a time.
            message = string.Format(Locale.Locale.Localize("UI.UISystemMessage.OverFlow"), itemName);
            systemMessage.msgList.Add(message);
        }
        OnSetSystemMsg();
    }
    public void OnSetMessage(string message) {
        if (UnityEngine.GameObject.Find("UISystemMessage") == null) {
            return;
        }
        UISystemMessage systemMessage = UnityEngine.GameObject.Find("UISystemMessage").GetComponent<UISystemMessage>();
        // Messages go to the object found by name, which is the one the static UI_ methods call
        // this on.
        systemMessage.msgList.Add(message);
        OnSetSystemMsg();
    }
}
