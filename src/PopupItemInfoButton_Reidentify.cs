/*
 * Reidentify button, offered for enhanceable equipment parts. Below the unlock level it shows a
 * lock overlay, and clicking it explains the level requirement in a popup. At or above that level
 * a click opens the enhance scene on the reidentify tab.
 */
using System.Text;
using UnityEngine;

public class PopupItemInfoButton_Reidentify : PopupItemInfo.IPopupItemInfoModule
{
    public GameObject objectLock;
    Lobby.Inventory.SlotData itemSlot;

    public override bool Init(Lobby.Inventory.SlotData _itemSlot)
    {
        itemSlot = _itemSlot;
        // Reads EquipInfo.Part without a null check, so this module expects an item that has equip
        // info.
        if (!StaticData.ItemData.IsEnhanceable(_itemSlot.itemData.EquipInfo.Part))
            return false;

        // A low level still returns true: the button stays visible with the lock shown rather than
        // being hidden.
        if (StaticData.Constants.OPEN_REIDENTIFY_LEVEL > PlayerManager.Instance.level)
        {
            if (objectLock != null) objectLock.SetActive(true);
        }

        return true;
    }

    void OnClick()
    {
        if (StaticData.Constants.OPEN_REIDENTIFY_LEVEL > PlayerManager.Instance.level)
        {
            // Builds colour-tagged texts for the message: [e10702]...[-] colours the enclosed
            // text, and the title is also wrapped in square brackets, giving [e10702][title][-]
            // and [e10702]level N[-].
            StringBuilder title = new StringBuilder();
            title.Append("[e10702][");
            title.Append(Locale.Locale.Localize("UI.Enhance.Reidentify"));
            title.Append("][-]");
            StringBuilder levelText = new StringBuilder();
            levelText.Append("[e10702]");
            levelText.Append(Locale.Locale.Localize("UI.Status.Level"));
            levelText.Append(" ");
            levelText.Append(StaticData.Constants.OPEN_REIDENTIFY_LEVEL);
            levelText.Append("[-]");
            // The localized format string receives the title as {0} and the level text as {1}.
            string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Reidentify"), title.ToString(), levelText.ToString());
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, message, 200);
        }
        else
        {
            // The selected item and the tab key are stored on long-lived managers before the scene
            // load, so the enhance scene can read them; the indexer overwrites any earlier tab
            // value.
            SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = itemSlot;
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] = "ReIdentify";
            SceneLoader.Load(StaticData.StaticdataConstants.SCENE_ENHANCE);
        }
    }
}
