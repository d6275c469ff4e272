/*
 * Equipment enhance result popup with a cash discount panel. The panel is hidden on Init. When the
 * base shows the cash discount, the info panel moves left to (-360, -25) and the discount panel
 * receives the enhance count and the cash value.
 */
using UnityEngine;
using StaticData;
using Lobby.Inventory;
using Locale;

public class PopupEnhanceEquipmentResult : PopupEnhanceResult
{
    public GameObject EnhanceEquipmentInfo;
    public EnhanceEquipmentCashDiscount CashDiscount;

	public override void Init()
	{
		base.Init();
		CashDiscount.gameObject.SetActive(false);
	}

    protected override void setCashEnhanceDiscount()
    {
        base.setCashEnhanceDiscount();

        EnhanceEquipmentInfo.transform.localPosition = new Vector2(-360, -25);
        CashDiscount.gameObject.SetActive(true);

        CashDiscount.SetData(SingletonMonoBehaviour<UIEnhanceManager>.Instance.PopupEnhanceResult.SelectedItemData.enhanceCount, SingletonMonoBehaviour<UIEnhanceManager>.Instance.PopupEnhanceSelectedItem.CashValue);
    }
}
