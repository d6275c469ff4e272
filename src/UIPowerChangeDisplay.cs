/// <summary>
/// Pops up a single power-change indicator that tweens an arrow icon in and counts a number up from
/// zero. UI_OnShowPowerChange reuses the object named UIPowerChangeDisplay if one exists. Otherwise
/// it instantiates the prefab from Resources and, when the named parent is found, names, parents
/// and starts it. OnSetValue stops the previous run's coroutines and tweens. It also sets the arrow
/// sprite and label colours for a rise or fall and offsets the icon, then calls OnShow. OnShow runs
/// the count and fade-in, and the icon fades out after a second.
/// </summary>
public class UIPowerChangeDisplay : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject icon;
    public UISprite iconAllow;
    public UILabel labelValue;
    private int changeValue;
    private UnityEngine.Vector3 targetPos = new UnityEngine.Vector3(0f, 240f, 0f);
    public UIPowerChangeDisplay() {
    }
    public void OnShow() {
        base.StartCoroutine(OnChangeValue());
        TweenAlpha.Begin(icon, 0.2f, 1f).method = UITweener.Method.EaseIn;
        TweenPosition.Begin(icon, 0.2f, targetPos).method = UITweener.Method.EaseIn;
        base.StartCoroutine(OnHidePowerChangeDisplay(1f));
    }
    private System.Collections.IEnumerator OnChangeValue() {
        // Counts up in about ten steps: 57 gives a step of 5, showing 0, 5, ..., 55 and then 57.
        // Values under 10 step by 1. A negative value skips the loop and shows the value directly.
        // Each step waits at least one frame.
        int n = changeValue < 10 ? 1 : changeValue / 10;
        int i = 0;
        while (i <= changeValue) {
            yield return new UnityEngine.WaitForSeconds(0.001f);
            labelValue.text = i.ToString();
            i += n;
        }
        labelValue.text = changeValue.ToString();
    }
    private System.Collections.IEnumerator OnHidePowerChangeDisplay(float _delay) {
        // After the fade-in and count have had their second, this fades the icon out over 0.2
        // seconds.
        yield return new UnityEngine.WaitForSeconds(_delay * UnityEngine.Time.timeScale);
        TweenAlpha.Begin(icon, 0.2f, 0f);
        base.StartCoroutine(OnClearPowerChangeDisplay(0.2f));
    }
    private System.Collections.IEnumerator OnClearPowerChangeDisplay(float _delay) {
        yield return new UnityEngine.WaitForSeconds(_delay * UnityEngine.Time.timeScale);
    }
    public void Hide() {
        // The object is destroyed, so a later show creates a new one from Resources.
        base.gameObject.SetActive(false);
        UnityEngine.Object.Destroy((UnityEngine.Object)base.gameObject);
    }
    public void Show() {
        base.gameObject.SetActive(true);
    }
    public static void UI_OnShowPowerChange(string parent, bool isUp, int value) {
        // An existing display is reused and restarted with the new value instead of creating
        // another.
        if (UnityEngine.GameObject.Find("UIPowerChangeDisplay") != null) {
            UnityEngine.GameObject.Find("UIPowerChangeDisplay").GetComponent<UIPowerChangeDisplay>().OnSetValue(isUp, value);
            return;
        }
        UnityEngine.GameObject instance = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UI/UIPowerChangeDisplay")) as UnityEngine.GameObject;
        // If no parent is found, the clone keeps its default name and OnSetValue is not called.
        if (!string.IsNullOrEmpty(parent)) {
            UnityEngine.GameObject parentObject = UnityEngine.GameObject.Find(parent);
            if (parentObject != null) {
                ((UnityEngine.Object)instance).name = "UIPowerChangeDisplay";
                instance.transform.parent = parentObject.transform;
                // OnSetValue first looks the display up by the name assigned just above.
                instance.GetComponent<UIPowerChangeDisplay>().OnSetValue(isUp, value);
            }
        }
        instance.transform.localScale = UnityEngine.Vector3.one;
        instance.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
    }
    public void OnSetValue(bool isUp, int value) {
        if (UnityEngine.GameObject.Find("UIPowerChangeDisplay") == null) {
            return;
        }
        OnResetIcon();
        icon.GetComponent<UISprite>().alpha = 0f;
        // The icon starts 20 units below targetPos for a rise and 20 above it for a fall, and
        // OnShow then tweens it to targetPos.
        icon.transform.localPosition = targetPos + new UnityEngine.Vector3(0f, isUp ? -20f : 20f, 0f);
        iconAllow.spriteName = isUp ? "icon_up_arrow" : "icon_down_arrow";
        labelValue.text = "0";
        labelValue.gradientTop = isUp ? new UnityEngine.Color(0.8352941f, 0.98039216f, 0.06666667f) : new UnityEngine.Color(0.9490196f, 0.105882354f, 0.21960784f);
        labelValue.gradientBottom = isUp ? new UnityEngine.Color(0f, 0.91764706f, 0f) : new UnityEngine.Color(0.9647059f, 0.5176471f, 0.16078432f);
        changeValue = value;
        OnShow();
    }
    private void OnResetIcon() {
        if (UnityEngine.GameObject.Find("UIPowerChangeDisplay") == null) {
            return;
        }
        // These were started through IEnumerator, which stopping by name does not reach, so all
        // are stopped.
        base.StopAllCoroutines();
        base.StopCoroutine("OnHidePowerChangeDisplay");
        base.StopCoroutine("OnClearPowerChangeDisplay");
        // Resetting the tweens lets the new fade and slide start from their beginning values.
        if (icon.GetComponent<TweenAlpha>() != null) {
            icon.GetComponent<TweenAlpha>().ResetToBeginning();
        }
        if (icon.GetComponent<TweenPosition>() != null) {
            icon.GetComponent<TweenPosition>().ResetToBeginning();
        }
    }
}
