/// <summary>
/// An empty component: it declares no fields and no behavior.
/// </summary>
public class UILabelFont : UnityEngine.MonoBehaviour {
    public UILabelFont() {
    }
}
