/*
 * Sell button that is hidden for equipped items and equipped potions. It shows either a KCoin
 * price or the gold sell price, and sends one of two sell requests depending on whether the item
 * is a consumable.
 */
using UnityEngine;

public class PopupItemInfoButton_Sell : PopupItemInfo.IPopupItemInfoModule
{
    public UILabel labelPrice;
    public UISprite iconBigKCoin;
    public UISprite iconTinyKCoin;
    private Lobby.Inventory.SlotData itemSlot;

    public override bool Init(Lobby.Inventory.SlotData _itemSlot)
    {
        itemSlot = _itemSlot;
        if (itemSlot.IsEquipped)
            return false;
        // Equipped potions are checked separately from IsEquipped, through the inventory UI
        // manager.
        if (SingletonMonoBehaviour<UIInventoryManager>.Instance.IsEquippedPotion(itemSlot))
            return false;

        // The KCoin count comes back as a string; exactly "0" selects the gold display, so any
        // other text, such as "15", is shown as a KCoin price.
        string kCoin = SingletonMonoBehaviour<InventoryManager>.Instance.getKCoinCount(itemSlot.UniqueId);
        if (kCoin != "0")
        {
            iconBigKCoin.spriteName = "icon_KCOIN";
            iconTinyKCoin.spriteName = "icon_KCOIN";
            labelPrice.text = kCoin;
        }
        else
        {
            iconBigKCoin.spriteName = "icon_item_sell";
            iconTinyKCoin.spriteName = "icon_GOLD";
            // Gold branch: sell icon, gold icon and the slot's SellPrice as text.
            labelPrice.text = itemSlot.SellPrice.ToString();
        }
        return true;
    }

    void OnClick()
    {
        PlaySound("Sound/Prefab/UI/Button_Click");
        // A consumable here means part NONE with a usable type other than NONE; such items go
        // through UI_RequestItemSell, everything else through UI_RequestPopupItemSell.
        if (itemSlot.Part == StaticData.ItemData.Equip.PartType.NONE
            && itemSlot.getUsableItemType() != ObjectBase.StatusType.NONE)
        {
            SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_RequestItemSell(itemSlot);
        }
        else
        {
            SingletonMonoBehaviour<UIInventoryManager>.Instance.UI_RequestPopupItemSell(itemSlot);
        }
    }
}
