/// <summary>
/// Holds one shared StringBuilder that callers empty and reuse to build text.
/// </summary>
public class UIStringBuilder : SingletonMonoBehaviour<UIStringBuilder> {
    public System.Text.StringBuilder buffer = new System.Text.StringBuilder();
    public UIStringBuilder() {
    }
    public override void Init() {
    }
    public void Reset() {
        buffer.Length = 0;
    }
}
