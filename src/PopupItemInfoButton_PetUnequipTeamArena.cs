/*
 * Unequip button for team arena pets; it is shown for any item with an equipment part, and on
 * click removes the pet and closes the team arena pet tooltip.
 */
using UnityEngine;
using Lobby.Inventory;

public class PopupItemInfoButton_PetUnequipTeamArena : PopupItemInfo.IPopupItemInfoModule
{
    SlotData itemSlot;

    public override bool Init(SlotData _itemSlot)
    {
        itemSlot = _itemSlot;

        // Part NONE hides the button; every other part value shows it.
        return !_itemSlot.Part.Equals(StaticData.ItemData.Equip.PartType.NONE);
    }

    void OnClick()
    {
        // Nothing happens for a slot without item data or equip info, so no sound plays and
        // nothing is unequipped.
        if (itemSlot.itemData == null || itemSlot.itemData.EquipInfo == null)
            return;

        PlaySound("Sound/Prefab/UI/PetEquip");
        //해제
        SingletonMonoBehaviour<InventoryManager>.Instance.UnequipTeamArenaPet(itemSlot.UniqueId);
        // Closes the tooltip popup through its back-key handler after the unequip request has been
        // made.
        SingletonMonoBehaviour<UITeamArenaStart>.Instance.petTooltipPopup.BackKeyResponse();
    }
}
