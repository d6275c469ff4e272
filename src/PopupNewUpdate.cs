/*
 * Update-notice popup that records it was shown and disables its first button when package 5
 * cannot be bought; hiding it can chain into the event package popup.
 */
using Lobby;


public class PopupNewUpdate : UnityEngine.MonoBehaviour, IBackKeyResponse
{
	public UnityEngine.GameObject disableButton1;

    public bool isSinglePopup = true;

	void Start()
	{
		LimitedPackageManager.Instance.SetNewUpdatePopupHistory(true);

		disableButton1.SetActive(AccountManager.Instance.IsPurchasableFirstPackage(5) == false);
	}

	public void Hide()
	{
		gameObject.SetActive(false);

        // Chains only when this popup is part of a sequence and packageCnt is not zero.
        if(false == isSinglePopup && AccountManager.Instance.packageCnt != 0)
        {
            LimitedPackageManager.Instance.InstantiateEventLimitedPopup(LimitedPackageManager.LimitedPackageType.EventDefault, true);
        }
	}
	void OnEnable()
	{
		PushStack();
	}

	void OnDisable()
	{
		RemoveStack();
	}
	/// <summary>
	/// Enabling pushes this popup onto the back-key stack and disabling removes it, so the back key
	/// calls Hide.
	/// </summary>
	public void PushStack()
	{
		BackKeyManager.Instance.PushPopup(this);
	}
	
	public void RemoveStack()
	{
		if (BackKeyManager.IsInit)
		{
			BackKeyManager.Instance.RemovePopup(this);
		}
	}
	public void BackKeyResponse()
	{
		Hide();
	}
}
