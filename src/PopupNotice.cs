/*
 * Single-button system notice whose type decides what the confirm click does. The possible actions
 * are opening the store link, restarting at the Start scene, logging out, running a caller's
 * callback, or quitting. Open builds the localized message key from the type name, and ShowPopup
 * instantiates the prefab and initialises it with that type and callback.
 */
using UnityEngine;
using System.Text;

public class PopupNotice : Popup
{
    /// <summary>
    /// Callback run on confirm for the Reconnect and AddDataDownLoad types only.
    /// </summary>
    public delegate void OnConfirm();

    /// <summary>
    /// 팝업 타입(Yes/No타입이 필요할 수 있기 때문에...)
    /// </summary>
    public enum type
    {
        NewVersionDownLoad,
        AddDataDownLoad,
        NetworkConnectionFail,
        SessionExpired,
        Reconnect,
        DiskSpaceFail,
        LoginForbidden
    }

    private type popupType;
    private OnConfirm onConfirmEvent;

    // 팝업 초기화
    public void Init(int sizeX, int sizeY, string message, int depth, GameObject p, type noticeType, OnConfirm onConfirm)
    {
        // Depth and size are applied only when the UIPanel and background exist; the notice type
        // and callback are always stored.
        UIPanel _panel = gameObject.GetComponent<UIPanel>();
        if (_panel != null)
        {
            _panel.depth = depth;
        }

        if (background != null)
        {
            background.width = sizeX;
            background.height = sizeY;
        }

        sendMessageTarget = p;
        SetMessage(message);
        popupType = noticeType;
        onConfirmEvent = onConfirm;
    }

    // 단일 오브젝트로 만들기 위해 결정된 팝업 메세지 종류.
    public static void Open(type _type)
    {
        StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;
        sb.Append("UI.PopupNotice.Message.");
        // The key is "UI.PopupNotice.Message." plus the enum name, for example
        // "UI.PopupNotice.Message.SessionExpired". LoginForbidden borrows the
        // NetworkConnectionFail text but keeps its own type, so confirming it quits instead of
        // restarting.
        sb.Append(_type == type.LoginForbidden ? type.NetworkConnectionFail : _type);
        ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize(sb.ToString()), 120, _type, null);
    }

    // 꼬이는 문제로 복구 전용 팝업을 별도 생성
    public static void Open(type _type, OnConfirm onConfirm)
    {
        StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        sb.Length = 0;
        sb.Append("UI.PopupNotice.Message.");
        sb.Append(_type);
        ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize(sb.ToString()), 120, _type, onConfirm);
    }

    // 팝업 메서드
    public static void ShowPopup(Popup.PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth, PopupNotice.type noticeType, OnConfirm onConfirm)
    {
        // A new instance is loaded for each call; when "Root Panel" is not found it is left
        // unparented and without Init, yet still scaled and positioned.
        GameObject tempObject = Instantiate(Resources.Load("UI/PopupNotice")) as GameObject;

        if (!string.IsNullOrEmpty(parent))
        {
            GameObject tempParent = GameObject.Find(parent);
            if (tempParent != null)
            {
                tempObject.transform.parent = tempParent.transform;
                tempObject.name = "PopupNotice";
                // Init runs before OnSetPopuptype, so the type and callback are already stored
                // when the layout is chosen.
                tempObject.GetComponent<PopupNotice>().Init(sizeX, sizeY, message, depth, tempParent, noticeType, onConfirm);
                tempObject.GetComponent<PopupNotice>().OnSetPopuptype(type);
            }
        }

        tempObject.transform.localScale = Vector3.one;
        tempObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    // 팝업창을 닫는다.
    private void OnClickButtonEvent(GameObject go)
    {
        if (!gameObject.GetComponent<UISoundController>()) gameObject.AddComponent<UISoundController>();
        string prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().prefabName = prefabName;
        gameObject.GetComponent<UISoundController>().Play();

        // NewVersionDownLoad returns before Hide, so the popup stays open after the store link
        // opens.
        if (popupType == type.NewVersionDownLoad)
        {
            //google play store 이동
            Application.OpenURL(StaticData.Constants.GOOGLE_STORE_LINK);
            return;
        }
        else if (popupType == type.NetworkConnectionFail)
        {
            //게임 처음으로
            Application.LoadLevel("Start");
        }
        else if (popupType == type.SessionExpired)
        {
            //로그아웃
            SingletonMonoBehaviour<RalratiaManager>.Instance.Logout();
        }
        else if (popupType == type.Reconnect)
        {
            // 이벤트 호출
            if (onConfirmEvent != null)
                onConfirmEvent();
        }
        else if (popupType == type.DiskSpaceFail)
        {
            Application.Quit();
        }
        else if (popupType == type.AddDataDownLoad)
        {
            // 데이터 다운로드!
            // 이벤트 호출
            if (onConfirmEvent != null)
                onConfirmEvent();
        }
        else if (popupType == type.LoginForbidden)
        {
            // DiskSpaceFail and LoginForbidden both quit the application.
            Application.Quit();
        }
        // Every type except NewVersionDownLoad reaches Hide, including the types that also changed
        // scene, logged out or quit.
        Hide();
    }
}
