/*
 * A popup whose Start shows or hides two disable buttons based on the account's first-package
 * purchase checks. While enabled it sits on the back key manager's stack, so the back key hides
 * it. Hiding a popup that is not single while packages remain opens the default event limited
 * popup next.
 */
using UnityEngine;

public class PopupBurstBreaker : MonoBehaviour, IBackKeyResponse
{
    public GameObject avatarDisableButton;
    public GameObject equipmentDisableButton;
    public bool isSinglePopup = true;
    void Start()
    {
        avatarDisableButton.SetActive(!SingletonMonoBehaviour<AccountManager>.Instance.IsPurchasableFirstPackage(3));
        equipmentDisableButton.SetActive(!SingletonMonoBehaviour<AccountManager>.Instance.IsPurchasableFirstPackage(4));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (!isSinglePopup && SingletonMonoBehaviour<AccountManager>.Instance.packageCnt != 0)
            SingletonMonoBehaviour<LimitedPackageManager>.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventDefault, true);
    }

    void OnEnable()
    {
        PushStack();
    }

    void OnDisable()
    {
        RemoveStack();
    }

    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }

    public void RemoveStack()
    {
        // Removal is skipped when the back key manager is not initialized, so disabling the popup
        // never goes through an uninitialized manager.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }

    public void BackKeyResponse()
    {
        // Hide deactivates the object, and OnDisable then takes it off the back key stack.
        Hide();
    }
}
