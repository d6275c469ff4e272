/*
 * Debug overlay that draws a bold text box centred on screen with IMGUI for about three seconds
 * after each ShowBox.
 */
using UnityEngine;

public class UITestPopup : SingletonMonoBehaviour<UITestPopup>
{
    private string boxText = string.Empty;
    private bool show;
    private float showTime = 0.0f;
    private GUIStyle style = null;

    public override void Init()
    {
    }

    public void ShowBox(string text)
    {
        this.boxText = text;
        this.show = true;
        this.showTime = 3.0f;
    }

    private void Update()
    {
        // Visibility ends on the first frame that finds showTime below zero. A new ShowBox resets
        // the time to 3.
        if (this.showTime < 0.0f)
        {
            this.show = false;
        }

        this.showTime -= Time.deltaTime;
    }

    private void OnGUI()
    {
        if (this.show == false)
        {
            return;
        }

        // The style is read from GUI.skin, which is usable only inside OnGUI. It is the skin's own
        // box style, so the bold 24-point settings are applied to that style object.
        if (this.style == null)
        {
            this.style = GUI.skin.box;
            this.style.fontStyle = FontStyle.Bold;
            this.style.fontSize = 24;
        }

        var size = this.style.CalcSize(new GUIContent(this.boxText));
        var x = (Screen.width - (size.x + 20.0f)) * 0.5f;
        var y = (Screen.height - size.y) * 0.5f;
        GUI.Box(new Rect(x, y, size.x + 20.0f, size.y), this.boxText);
    }
}
