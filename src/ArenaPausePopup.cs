/// <summary>
/// Registers the arena pause popup with BackKeyManager while enabled and unregisters it on disable,
/// skipping removal when the manager is not initialized; a back key press calls
/// UIArenaManager.OnControlPause.
/// </summary>
public class ArenaPausePopup : PopupWindow, IBackKeyResponse
{
    private void OnEnable()
    {
        PushStack();
    }

    private void OnDisable()
    {
        RemoveStack();
    }
    
    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
        {
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        SingletonMonoBehaviour<UIArenaManager>.Instance.OnControlPause();
    }
}
