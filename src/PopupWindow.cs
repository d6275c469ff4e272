/*
 * Base popup window that turns button clicks into SendMessage calls on the clicked button's parent
 * and writes text into title and info labels. It also registers with the BackKeyManager stack
 * while active, so the back key hides it.
 */
using UnityEngine;

public class PopupWindow : MonoBehaviour, IBackKeyResponse
{
    /// <summary>
    /// Button object names must match these members exactly, because clicks are mapped by parsing
    /// the object's name.
    /// </summary>
    public enum ButtonType
    {
        Button_Confirm,
        Button_Close,
        Button_Ok,
        Button_Yes,
        Button_No,
    }

    public GameObject sendMessageTarget;

    private void DoSendMessage(string methodName)
    {
        // Nothing is sent when there is no target or the method name is empty.
        if (sendMessageTarget != null && methodName.Length > 0)
        {
            sendMessageTarget.SendMessage(methodName);
        }
    }

    protected virtual void OnClickButtonEvent(GameObject go)
    {
        // The target is replaced on every click with the button's parent, so any target set
        // earlier is not used here.
        sendMessageTarget = go.transform.parent.gameObject;

        // Close and No share the close message, and Ok and Yes share the ok message; Enum.Parse
        // throws on a name outside the enum.
        switch ((ButtonType)(System.Enum.Parse(typeof(ButtonType), go.name)))
        {
            case ButtonType.Button_Confirm:
                DoSendMessage("OnPressedButtonConfirm");
                break;
            case ButtonType.Button_Close:
            case ButtonType.Button_No:
                DoSendMessage("OnPressedButtonClosed");
                break;
            case ButtonType.Button_Ok:
            case ButtonType.Button_Yes:
                DoSendMessage("OnPressedButtonOk");
                break;
        }
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnSetTitle(string _title)
    {
        // GameObject.Find looks through every active object in the scene by name, not only this
        // popup's children; with no match nothing changes.
        GameObject tempObject = GameObject.Find("Label_Title");
        if (tempObject != null)
        {
            tempObject.GetComponent<UILabel>().text = _title;
        }
    }

    public void OnSetInfo(string _info)
    {
        GameObject tempObject = GameObject.Find("Label_Info");
        if (tempObject != null)
        {
            tempObject.GetComponent<UILabel>().text = _info;
        }
    }

    #region [IBackKeyResponse - Back 버튼 처리용 인터페이스]

    /// <summary>
    /// Activation pushes and deactivation removes the popup, so the stack tracks visibility;
    /// overrides must call these base methods to keep that.
    /// </summary>
    protected virtual void OnEnable()
    {
        PushStack();
    }

    protected virtual void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // The popup is removed only when BackKeyManager reports IsInit.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit) SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    /// <summary>
    /// Hiding deactivates the object, which removes it from the stack through OnDisable.
    /// </summary>
    public virtual void BackKeyResponse()
    {
        Hide();
    }

    #endregion
}
