/*
 * Maintenance notice popup for the main menu with two buttons: Confirm quits the game and the
 * second button opens the localized community page.
 */
using UnityEngine;
using System.Text;
using Locale;

public class PopupMaintenance : Popup
{
    // 메인메뉴 대량 패치 알림 전용 팝업

    // 단일 오브젝트로 만들기 위해 결정된 팝업 메세지 종류.
    public static void ShowPopup(string message)
    {
        // Fixed setup: two-button layout under "Root Panel", 600 by 300, depth 101, empty title,
        // Confirm as the yes label and the community label as the no label.
        ShowPopupInternal(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, message, 101,
                  string.Empty, Locale.Locale.Localize("UI.Common.Confirm"), Locale.Locale.Localize("UI.EnvrionmentSetting.Button.Community"));
    }

    // 팝업 메서드
    static void ShowPopupInternal(Popup.PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth, string _title, string _buttonYes, string _buttonNo)
    {
        // Loads and instantiates the prefab from Resources each time, so every call creates a new
        // popup object.
        GameObject tempObject = Instantiate(Resources.Load("UI/PopupMaintenance")) as GameObject;

        if (!string.IsNullOrEmpty(parent))
        {
            GameObject tempParent = GameObject.Find(parent);
            // Naming, Init, type and labels are applied only when the parent object is found.
            // Otherwise the instance stays at the scene root uninitialised, though the scale and
            // position below still apply.
            if (tempParent != null)
            {
                tempObject.transform.parent = tempParent.transform;
                // The shared UIStringBuilder buffer is cleared before use; with the empty title
                // the name is just "Popup_maintenance_".
                StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
                sb.Length = 0;
                sb.Append("Popup_maintenance_");
                sb.Append(_title);
                tempObject.name = sb.ToString();
                tempObject.GetComponent<PopupMaintenance>().Init(sizeX, sizeY, message, depth, tempParent);
                tempObject.GetComponent<PopupMaintenance>().OnSetPopuptype(type);
                tempObject.GetComponent<PopupMaintenance>().OnSetPopupInfo(_title, _buttonYes, _buttonNo);
            }
        }

        tempObject.transform.localScale = Vector3.one;
        tempObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    // 팝업창을 닫는다.
    void OnClickButtonEvent(GameObject _go)
    {
        // The sound controller is added on first click and reused. The handler runs before the
        // sound plays and before Hide.
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        string prefabName = "Sound/Prefab/UI/Button_Click";
        HandleOnClickButtonEvent(_go);
        gameObject.GetComponent<UISoundController>().prefabName = prefabName;
        gameObject.GetComponent<UISoundController>().Play();
        Hide();
    }

    protected override void HandleOnClickButtonEvent(GameObject _go)
    {
        // The clicked object's name must match a ButtonType member exactly, since Enum.Parse
        // throws on any other name.
        switch ((ButtonType)(System.Enum.Parse(typeof(ButtonType), _go.name)))
        {
            case ButtonType.Button_Confirm:
            case ButtonType.Button_Yes:
                // 게임종료
                Application.Quit();
                break;
            case ButtonType.Button_Close:
            case ButtonType.Button_No:
                // 커뮤니티 페이지로 이동
                Application.OpenURL(Locale.Locale.Localize("UI.EnvrionmentSetting.Info.Community.Link"));
                break;
        }
    }

}
