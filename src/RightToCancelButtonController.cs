/*
 * Shows the button only for the ko and zh languages, and within those only on a cash shop list or
 * on the cash tab of an initialized shop. Clicking it opens the right-to-cancel view, but only for
 * ko.
 */
using UnityEngine;
using Locale;

public class RightToCancelButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {

		bool active = false;

		string lang = Locale.Locale.CurrentLanguage();
		if ( lang == "ko" || lang == "zh" )
		{
			active = true;
		}

		if ( active && transform.parent.name == "PopupFunctionallyList" )
		{
			active = transform.parent.gameObject.GetComponent<PopupFunctionallyList>().shopType == UIShopManager.ShopListType.Cash;
		}

		if ( active && UIShopManager.IsInit && transform.parent.name == "Shop" )
		{
			active = UIShopManager.Instance.selectedType == UIShopManager.TabMenuType.Cash;
		}

		gameObject.SetActive( active );
	}

	void OnClick()
	{
		string lang = Locale.Locale.CurrentLanguage();
		if ( lang == "ko" )
		{
			SingletonMonoBehaviour<RalratiaManager>.Instance.ShowRightToCancel();
		}
	}
}
