/*
 * Revaluation button for enhanceable equipment that already has identify entries. Below the unlock
 * level it shows a lock overlay and a level-requirement popup on click. At or above that level a
 * click opens the enhance scene on the revaluation tab.
 */
using System.Text;
using UnityEngine;

public class PopupItemInfoButton_Revaluation : PopupItemInfo.IPopupItemInfoModule
{
    public GameObject objectLock;
    Lobby.Inventory.SlotData itemSlot;

    public override bool Init(Lobby.Inventory.SlotData _itemSlot)
    {
        itemSlot = _itemSlot;
        // EquipInfo is dereferenced directly, so the slot must carry equip info.
        if (!StaticData.ItemData.IsEnhanceable(_itemSlot.itemData.EquipInfo.Part))
            return false;
        // An item with no entries in identifyInfo gets no revaluation button.
        if (_itemSlot.identifyInfo.Count == 0)
            return false;

        // Under the unlock level the button still shows, only marked with the lock overlay.
        if (StaticData.Constants.OPEN_REVALUATION_LEVEL > PlayerManager.Instance.level)
        {
            if (objectLock != null) objectLock.SetActive(true);
        }

        return true;
    }

    void OnClick()
    {
        if (StaticData.Constants.OPEN_REVALUATION_LEVEL > PlayerManager.Instance.level)
        {
            // Same colour tags as the reidentify message: the title becomes [e10702][title][-] and
            // the level text [e10702]level N[-], passed as {0} and {1} to the localized format.
            StringBuilder title = new StringBuilder();
            title.Append("[e10702][");
            title.Append(Locale.Locale.Localize("UI.Enhance.Revaluation"));
            title.Append("][-]");
            StringBuilder levelText = new StringBuilder();
            levelText.Append("[e10702]");
            levelText.Append(Locale.Locale.Localize("UI.Status.Level"));
            levelText.Append(" ");
            levelText.Append(StaticData.Constants.OPEN_REVALUATION_LEVEL);
            levelText.Append("[-]");
            string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Reidentify"), title.ToString(), levelText.ToString());
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, message, 200);
        }
        else
        {
            // Hands the item and the "Revaluation" tab choice to the enhance scene through the
            // managers, then loads it.
            SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = itemSlot;
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues["EnhanceTab"] = "Revaluation";
            SceneLoader.Load(StaticData.StaticdataConstants.SCENE_ENHANCE);
        }
    }
}
