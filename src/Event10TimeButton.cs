/*
 * Shows the contents of a limited-offer package on a button, in up to five item slots, each with a
 * name and a count label. Init runs the base setup and shows the first purchase marker once
 * AccountManager reports at least ten packages. SetData clears all slots, then fills them in order
 * from the product's combined child list, scaling gold pack counts to gold amounts.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;
using KritikaMobile.Network.Model;

public class Event10TimeButton : EventLimitedButtons
{
    /// <summary>
    /// Number of display slots; itemList, itemNameList and itemCountList each need at least this
    /// many entries.
    /// </summary>
    private const int maxItemCount = 5;

    public GameObject iconNew;
    public GameObject FirstPurchase;
    public UILabel FirstPurchaseLabel;
    public List<ItemSlot> itemList = new List<ItemSlot>();
    public List<UILabel> itemNameList = new List<UILabel>();
    public List<UILabel> itemCountList = new List<UILabel>();

	private string[] sortingOrder = {   StaticData.StaticdataConstants.CASH,
        "LAPIS",
        StaticData.Constants.ITEM_GOLD_PACK_STRING,
        StaticData.Constants.ITEM_GOLD_PACK_1K_STRING,
        StaticData.Constants.ITEM_GOLD_PACK_1M_STRING,
        StaticData.Constants.ITEM_GOLDEN_GAMBLEBOX_KEY_STRING,
        StaticData.Constants.ITEM_STAMINA_FORCED_STRING,
        StaticData.Constants.ITEM_REIDENTIFY_REVALUATION_TICKET,
        "PetSummonBox_Middle_Ticket"
    };

    public override void Init(LimitedPackageManager.LimitedPackageType type)
    {
        base.Init(type);

        if (FirstPurchase != null)
            FirstPurchase.SetActive(SingletonMonoBehaviour<AccountManager>.Instance.packageCnt >= 10);
    }

    public override void SetData(ProductInfoModel product)
    {
        ResetButton();

        int count = 0;
        var combinedProductList = product.GetCombinedProductList(product.productPackChildList);
        foreach (ProductPackageChild child in combinedProductList)
        {
            // Any cash child, including one past the fifth, sets the first purchase label from its
            // piece count.
            if (child.itemId == StaticData.StaticdataConstants.CASH)
            {
				FirstPurchaseLabel.text = string.Format (Locale.Locale.Localize ("UI.EventLimited.Firstpurchase"), child.productPcs, 5000);
            }

            // Children beyond the fifth are not shown.
            if (count < maxItemCount)
            {
                itemList[count].gameObject.SetActive(true);
                itemList[count].SetItemSlotInfo(new SlotData(child.itemId));
                itemList[count].itemSlotInfo.StackCount = child.productPcs;

                // Gold packs are shown as gold amounts: a 1M pack multiplies by 1,000,000, a 1K
                // pack by 1000 and the plain pack by 100. So 3 of the 1K pack show 3000.
                if (child.itemId == StaticData.Constants.ITEM_GOLD_PACK_1M_STRING)
                {
                    itemList[count].itemSlotInfo.StackCount *= 1000000;
                }
                else if (child.itemId == StaticData.Constants.ITEM_GOLD_PACK_1K_STRING)
                {
                    itemList[count].itemSlotInfo.StackCount *= 1000;
                }
                else if (child.itemId == StaticData.Constants.ITEM_GOLD_PACK_STRING)
                {
                    itemList[count].itemSlotInfo.StackCount *= 100;
                }

                itemList[count].iconPath.gameObject.SetActive(true);

                // The name comes from the item info set up by SetItemSlotInfo, and
                // NumberFormatLabel reformats the count text just written.
                itemNameList[count].text = itemList[count].itemInfo.Name;
                itemCountList[count].text = itemList[count].itemSlotInfo.StackCount.ToString();
                itemCountList[count].GetComponent<NumberFormatLabel>().Do();

                ++count;
            }
        }
    }

    private void ResetButton()
    {
        // Hides every slot and blanks its labels so nothing from an earlier product remains.
        for (int i = 0; i < maxItemCount; ++i)
        {
            itemList[i].gameObject.SetActive(false);
            itemNameList[i].text = string.Empty;
            itemCountList[i].text = string.Empty;
        }
    }
}
