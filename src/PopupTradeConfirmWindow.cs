/*
 * Shows a confirmation popup for one trade. It fills the result item slot, the name and the count,
 * then one row per required material with its icon and a localized label comparing the owned count
 * with the required amount. Set turns the popup on and rebuilds every row on each call, reusing
 * one StringBuilder. Hide turns it off. Enabling and disabling the object pushes it onto and
 * removes it from the back-key manager's stack, so the device back key calls Hide while the popup
 * is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class PopupTradeConfirmWindow : MonoBehaviour, IBackKeyResponse
{
    public ItemSlot resultItem;
    public UILabel resultName;
    public UILabel resultCount;
    public List<UILabel> labelMaterials;
    public List<GameObject> gameObjectMaterials;
    public List<ItemSlot> itemslotMaterials;
    /// <summary>
    /// Shared buffer for label text. Its length is reset to zero before each label is built, so
    /// text from the previous label never carries over.
    /// </summary>
    readonly StringBuilder strBuilder = new StringBuilder ();

    public void Set(TradeContent content)
    {
        // Activating the object first runs OnEnable, which registers the popup with the back-key
        // manager before its content is filled.
        gameObject.SetActive(true);
        // Every material row is hidden first so rows left from an earlier trade with more
        // materials disappear. Only rows below materialList.Count are switched back on in the
        // loop.
        foreach(GameObject material in gameObjectMaterials)
            material.SetActive(false);
        
        var slotData = new Lobby.Inventory.SlotData(content.productInfo.itemId);
        slotData.StackCount = (int)1;
        slotData.enhanceLevel = (int)content.productInfo.enhanceLevel;
        // Meteor-category items show at level 0 and everything else at level 1. The same split is
        // applied to materials below and matches the level == 0 filter used when counting owned
        // meteor copies.
        if (StaticData.ItemData.IsMeteorCategory(slotData.itemData.EquipInfo.Category))
            slotData.level = (int)0;
        else
            slotData.level = (int)1;
        resultItem.SetItemSlotInfo(slotData);
        // The result name is wrapped in brackets, so an item named Sword shows as [Sword].
        strBuilder.Length = 0;
		strBuilder.Append("[");
        strBuilder.Append(content.resultItem.itemInfo.Name);
		strBuilder.Append("]");
        resultName.text = strBuilder.ToString();
        resultCount.text = string.Format(Locale.Locale.Localize("UI.Trade.ItemCount"), content.productInfo.amount);

        // Precondition: gameObjectMaterials, itemslotMaterials, labelMaterials and
        // content.materials must each hold at least materialList.Count entries, or the indexing
        // below throws.
        for (int i = 0; i < content.productInfo.materialList.Count; i++)
        {
            gameObjectMaterials[i].SetActive(true);
            var slotData_2 = new Lobby.Inventory.SlotData(content.productInfo.materialList[i].itemId);
            slotData_2.StackCount = (int)1;
            slotData_2.enhanceLevel = (int)content.productInfo.materialList[i].enhanceLevel;
            // A material with no EquipInfo is not equipment and always falls to level 1.
            if (slotData_2.itemData.EquipInfo != null && StaticData.ItemData.IsMeteorCategory(slotData_2.itemData.EquipInfo.Category))
                slotData_2.level = (int)0;
            else
                slotData_2.level = (int)1;
            itemslotMaterials[i].SetItemSlotInfo(slotData_2);

            strBuilder.Length = 0;
            // When the built slot is a meteor-category item with isLock false, the owned count
            // includes only unequipped, unlocked, level-0 copies at the required enhance level.
            // This is the same filter ConfirmBuy uses to pick meteor copies. Other materials count
            // every unequipped copy at that enhance level, whatever its lock or level.
            if (slotData_2.itemData.EquipInfo != null && StaticData.ItemData.IsMeteorCategory(slotData_2.itemData.EquipInfo.Category) && !slotData_2.isLock)
            {
                // The format receives three arguments in order: the localized material name, the
                // owned count and the required amount.
                strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Trade.MaterialItem"),
                    content.materials[i].itemInfo.Name.Localize(),
                    StaticFunctions.GetItemCount(
                        SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[content.productInfo.materialList[i].itemId]
                        , (obj) =>
                    {
                        return obj.itemData.Id == content.productInfo.materialList[i].itemId
                            && obj.IsEquipped == false
                            && !obj.isLock
                            && obj.enhanceLevel == content.productInfo.materialList[i].enhanceLevel
                            && obj.level == 0;
                    }),
                    content.productInfo.materialList[i].amount));
            }
            else
            {
                strBuilder.Append(string.Format(Locale.Locale.Localize("UI.Trade.MaterialItem"), 
                    content.materials[i].itemInfo.Name.Localize(),
                    StaticFunctions.GetItemCount(
                        SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[content.productInfo.materialList[i].itemId]
                        , (obj) =>
                    {
                        return obj.itemData.Id == content.productInfo.materialList[i].itemId
                            && obj.IsEquipped == false
                            && obj.enhanceLevel == content.productInfo.materialList[i].enhanceLevel;
                    }),
                    content.productInfo.materialList[i].amount));
            }

            labelMaterials[i].text = strBuilder.ToString();
        }
    }

    public void Hide()
    {
        // Guarded by IsInit so the popup can close even when the lobby UI manager does not exist.
        if (SingletonMonoBehaviour<UILobbyManager>.IsInit)
            SingletonMonoBehaviour<UILobbyManager>.Instance.OnPressButtonEvent();
        gameObject.SetActive(false);
    }
    #region Back Key Event
    private void OnEnable()
    {
        PushStack();
    }
    /// <summary>
    /// Hide deactivates the object, which lands here. This keeps the back-key stack in step with
    /// whether the popup is visible.
    /// </summary>
    private void OnDisable()
    {
        RemoveStack();
    }
    public void PushStack()
    {
        SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
    }
    public void RemoveStack()
    {
        // The IsInit check avoids touching Instance when the back-key manager is not initialized,
        // such as during teardown.
        if (SingletonMonoBehaviour<BackKeyManager>.IsInit)
            SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
    }
    public void BackKeyResponse()
    {
        Hide();
    }
    #endregion
}
