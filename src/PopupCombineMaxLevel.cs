/*
 * A popup for combining max-level items, with optional enhancement succession paid in gold or
 * cash. Init stores the combine gold and item list, shows the popup and fills labels with levels,
 * material counts and costs. Those costs come from the first item's succession cost toward its
 * upgrade version. OnClickButtonEvent plays a click sound and chooses the upgrade type from the
 * button name. It then checks gold, cash and succession material, and either raises an error popup
 * through UICombineManager or requests the combine. Init must run before any click, because cost
 * and combineList are set only there.
 */
using System.Collections.Generic;
using Locale;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class PopupCombineMaxLevel : PopupWindow
{
    public enum ButtonType
    {
        Button_SuccessionGold = 0,
        Button_SuccessionCash = 1,
        Button_Combine = 2
    }

    public UILabel labelPrevLevel;
    public UILabel labelNextLevel;
    public UILabel labelSuccessionMaterialCount;
    public UILabel labelSuccessionMaterialGold;
    public UILabel labelSuccessionMaterialCash;
    public UILabel labelSuccessionGoldValue;
    public UILabel labelSuccessionCashValue;
    public UILabel labelCombineGoldValue;

    public ItemSlot slot;

    private List<SlotData> combineList;
    private SlotData.EnhanceSuccessionCostInfo cost;
    private int goldValue;

    public void Init(int _goldValue, List<SlotData> _combineList)
    {
        goldValue = _goldValue;
        combineList = _combineList;

        Show();

        labelSuccessionMaterialCount.text =
            SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_SUCCESSION_MATERIAL)
                .ToString();
        // The labels show the level cap minus 5 as the previous level and the cap as the next one.
        labelPrevLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), (Constants.MAX_CHARACTER_LEVEL - 5).ToString());
        labelNextLevel.text = string.Format(Locale.Locale.Localize("UI.Common.Level"), Constants.MAX_CHARACTER_LEVEL.ToString());
        // _combineList needs at least one entry; only the first item is shown and priced.
        slot.SetItemSlotInfo(_combineList[0]);

        // A temporary SlotData carrying the upgrade item; only its itemData feeds the cost lookup.
        var data = new SlotData();
        data.itemData = _combineList[0].UpgradeVersionItem;
        data.StackCount = 1;

        cost = _combineList[0].GetEnhanceSuccessionCost(data.itemData);
        labelSuccessionMaterialGold.text = string.Format("{0} : {1}", Locale.Locale.Localize("UI.Enhance.EnhanceSuccessionMaterial"),
            cost.GoldMaterial.ToString());
        labelSuccessionMaterialCash.text = string.Format("{0} : {1}", Locale.Locale.Localize("UI.Enhance.EnhanceSuccessionMaterial"),
            cost.CashMaterial.ToString());

        // The gold succession total adds combine gold to succession gold, so 1000 + 500 shows
        // 1500. The cash label shows succession cash alone, and the combine label shows plain
        // gold.
        var gold = goldValue + cost.Gold;

        labelSuccessionGoldValue.text = gold.ToString();
        labelSuccessionCashValue.text = cost.Cash.ToString();
        labelCombineGoldValue.text = goldValue.ToString();
    }

    public void OnClickButtonEvent(GameObject _go)
    {
        // The sound controller is added on the first click and reused after that.
        if (!gameObject.GetComponent<UISoundController>())
            gameObject.AddComponent<UISoundController>();

        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Button_Click";
        gameObject.GetComponent<UISoundController>().Play();

        var needItemCount = 0;
        var upgradeType = InventoryController.UpgradeType.DEFAULT;

        var isEnoughGold = true;
        var isEnoughCash = true;

        // Enum.Parse throws on a button name outside ButtonType; there is no base fallback in this
        // handler.
        var buttonType = (ButtonType) System.Enum.Parse(typeof (ButtonType), _go.name);
        switch (buttonType)
        {
            case ButtonType.Button_SuccessionGold:
                upgradeType = InventoryController.UpgradeType.GOLD_SUCCESSION;
                needItemCount = cost.GoldMaterial;
                // The comparison is strict: with a total of 1500 and exactly 1500 gold,
                // isEnoughGold is false.
                isEnoughGold = cost.Gold + goldValue < SingletonMonoBehaviour<PlayerManager>.Instance.gold;
                break;

            case ButtonType.Button_SuccessionCash:
                upgradeType = InventoryController.UpgradeType.CASH_SUCCESSION;
                needItemCount = cost.CashMaterial;
                isEnoughCash = cost.Cash < SingletonMonoBehaviour<AccountManager>.Instance.Cash;
                break;

            // Button_Combine keeps both flags true and needs no material, so only the material
            // check, with 0 needed, runs before the request.
            default:
                upgradeType = InventoryController.UpgradeType.DEFAULT;
                break;
        }

        // The checks run in the order gold, cash, material; the first failure shows its popup and
        // stops the request.
        if (isEnoughGold == false)
        {
            SingletonMonoBehaviour<UICombineManager>.Instance.popupType =
                UICombineManager.PopupType.NotEnoughRequestGold;
            SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestGold"));
            return;
        }

        if (isEnoughCash == false)
        {
            SingletonMonoBehaviour<UICombineManager>.Instance.popupType =
                UICombineManager.PopupType.NotEnoughRequestCash;
            SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, Locale.Locale.Localize("UI.SelectStage.NotEnoughRequestCash"));
            return;
        }

        if (SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount(Constants.ITEM_SUCCESSION_MATERIAL) < needItemCount)
        {
            SingletonMonoBehaviour<UICombineManager>.Instance.popupType = UICombineManager.PopupType.NotEnoughSuccessionMaterial;
            SingletonMonoBehaviour<UICombineManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Enhance.EnhanceSuccession.Error.NotEnoughMaterial"));
            return;
        }

        SingletonMonoBehaviour<UICombineManager>.Instance.UI_RequestCombineUpgrade(combineList, upgradeType);
        // This hides PopupCombineSelectGrade through the manager, not this popup.
        SingletonMonoBehaviour<UICombineManager>.Instance.PopupCombineSelectGrade.Hide();
    }
}
