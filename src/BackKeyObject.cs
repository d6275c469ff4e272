/*
 * Keeps this object registered with BackKeyManager while it is active; a back-key press runs
 * onClick, or hides the object when onClick is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackKeyObject : MonoBehaviour, IBackKeyResponse
{
    public List<EventDelegate> onClick;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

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
        BackKeyManager.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Unlike PushStack, removal is skipped until the manager reports IsInit.
        if (BackKeyManager.IsInit == true)
        {
            BackKeyManager.Instance.RemovePopup(this);
        }
    }

    public void BackKeyResponse()
    {
        // Hide disables the object, so OnDisable also removes it from the manager.
        if (onClick.IsNullOrEmpty())
        {
            Hide();
        }
        else
        {
            EventDelegate.Execute(onClick);
        }        
    }
}
