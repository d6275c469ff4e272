/// <summary>
/// A button that holds a type string and shows it through a localized label. On click it plays a
/// click sound and sends ON_TYPE_BUTTON with that type to EventReceiver. Setting Type relabels the
/// first child UILabel from the key UI.TypeButton. plus the type. IsEnable also toggles the
/// UIButton, and clicks are ignored while it is false.
/// </summary>
public class TypeButtonContoller : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject EventReceiver;
    private string type;
    private bool isEnable = true;
    public TypeButtonContoller() {
    }
    public string Type {
        get {
            return type;
        }
        set {
            type = value;
            UILabel label = base.gameObject.GetComponentInChildren<UILabel>();
            label.text = Locale.Locale.Localize("UI.TypeButton." + type);
        }
    }
    public bool IsEnable {
        get {
            return isEnable;
        }
        set {
            isEnable = value;
            base.gameObject.GetComponent<UIButton>().isEnabled = value;
        }
    }
    private void Start() {
    }
    // Update is called once per frame
    private void Update() {
    }
    private void OnClick() {
        if (!isEnable) {
            return;
        }
        if (!(bool)(UnityEngine.Object)base.gameObject.GetComponent<UISoundController>()) {
            base.gameObject.AddComponent<UISoundController>();
        }
        base.gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        base.gameObject.GetComponent<UISoundController>().Play();
        // The type travels in the message data under the key Type.
        UnityEngine.GameObjectExtention.QuietSendMessage(EventReceiver, MessageConstants.ON_TYPE_BUTTON, MessageData.Data(new object[]{"Type", type}));
    }
}
