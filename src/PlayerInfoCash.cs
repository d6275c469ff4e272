/*
 * Shows account cash in a label, adding any pending ChangeCash from a StageBuffListController
 * found by name when none is assigned; ResetControl zeroes that change and shows the plain
 * balance.
 */
using UnityEngine;

public class PlayerInfoCash : MonoBehaviour, PlayerInfoController.IPlayerInfo
{
	public UILabel labelCash;
    public StageBuffListController stageBuffListController;

	// Use this for initialization
	void Start ()
	{
		PlayerInfoController.Instance.Regist(this);
	}

	public void UpdateControl(CharInfo info)
	{
        // The lookup is retried on every update until an object named BuffList with the component
        // is found.
        if (stageBuffListController == null)
        {
            var obj = GameObject.Find("BuffList");
            if (obj != null)
            {
                stageBuffListController = obj.GetComponent<StageBuffListController>();
            }
        }

        // With no buff list the offset stays 0, e.g. cash 500 shows 500.
        var priceCash = 0;
        if (stageBuffListController != null)
        {
            priceCash = stageBuffListController.ChangeCash;
        }

        labelCash.text = Locale.Locale.GetFormattedNumber(AccountManager.Instance.Cash + priceCash);
    }

    public void ResetControl()
    {
        if (stageBuffListController != null)
        {
            stageBuffListController.ChangeCash = 0;
        }

        labelCash.text = Locale.Locale.GetFormattedNumber(AccountManager.Instance.Cash);
    }

    private void OnClickButtonEvent(GameObject _go)
    {
        PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Cash, 100);
    }
}
