/// <summary>
/// Holds a single preformatted score reward message.
/// </summary>
public class PopupArenaScoreRewardInfo : PopupWindow {
    public UILabel label;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    public void OnSetScoreRewardInfo(string _info) {
        this.label.text = _info;
    }
}
