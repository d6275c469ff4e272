/*
 * With exactly three buttons, sets popupState and enables each button, or shows its disabled
 * overlay, depending on whether that first package is still purchasable.
 */
using KritikaMobile.Network;
using KritikaMobile.Network.Model;

public class PopupEventLifetime : PopupEventLimited
{
	public override void Init()
	{
        base.Init();

        if (listButtons.Count != 3)
        {
            return;
        }

        popupState = LimitedPackageManager.LimitedPackageType.EventLifeTime;

		for( int i = 0; i < 3; ++i)
		{
			listButtons[i].GetComponent<UIButton>().isEnabled = SingletonMonoBehaviour<AccountManager>.Instance.IsPurchasableFirstPackage(i);
			listButtons[i].disabled.SetActive(!SingletonMonoBehaviour<AccountManager>.Instance.IsPurchasableFirstPackage(i));
		}
	}
}
