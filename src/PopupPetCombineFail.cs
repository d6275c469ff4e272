/*
 * Shows the item returned from a failed pet combine: its name in the grade's color followed by the
 * localized stack count, and the item itself in the slot.
 */
using System.Linq;
using System.Text;
using StaticData;
using Lobby.Inventory;
using UnityEngine;
using Locale;
using Lobby;

public class PopupPetCombineFail : MonoBehaviour
{
    public ItemSlot itemSlot;
    public UILabel resultItem;
    public void Init(SlotData slot)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(StaticFunctions.GetColorItemGrade(slot.itemData.Grade));
        builder.Append("[");
        builder.Append((string)slot.itemData.Name);
        builder.Append("] ");
        builder.Append(string.Format(Locale.Locale.Localize("UI.Trade.ItemCount"), slot.StackCount));
        resultItem.text = builder.ToString();

        itemSlot.SetItemSlotInfo(slot);
    }
}
