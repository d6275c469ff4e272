/*
 * Drives the meteor combine and evolution screen as a two-step picker. Init chooses the mode,
 * titles and list filter, and every click on the meteor list then reaches SelectedEventDelegate,
 * which picks either a target or a material depending on currentState. Picking a target opens the
 * material popup, narrows the list to valid materials and moves to the matching SelectMaterial
 * state; CancelSelectTarget undoes this. RequestCombine checks gold against the popup's fee and
 * sends target and material to InventoryManager, and OnResponseCombine shows the result and
 * returns to target picking. All these steps share target, material and currentState, so Init must
 * run before any click.
 */
using System;
using KritikaMobile.Network.Model;
using Lobby;
using Lobby.Inventory;
using Locale;
using UnityEngine;
using StaticData;

public class MeteorCombineController : MonoBehaviour
{
    /// <summary>
    /// Each mode has a target-picking state and a material-picking state, and RequestCombine sends
    /// a request only from the SelectMaterial states.
    /// </summary>
    public enum State
    {
        Combine,
        CombineSelectMaterial,
        Evolution,
        EvolutionSelectMaterial,
    }

    public enum Type
    {
        Combine,
        Evolution,
    }

    public UILabel titleRequestSelect;
    public UILabel titleExpectedList;
    public MeteorItemListController meteorItemList;
    public MeteorListManagerController meteorListManager;
    public PopupMeteorCombineSelectmaterial popupSelectMaterial;
    public PopupMeteorCombineResult popupCombineResult;
    
    public GameObject CombineToolTip;
    public UILabel CombineToolTipLabel;
    public UILabel MaterialNumberLabel;
    public ItemSlot ExampleItem;

    /// <summary>
    /// The chosen target is set only after it passes the grade checks. SetMaterialFilter's
    /// predicates read it, so it must be assigned before that filter runs.
    /// </summary>
    private SlotData target;
    /// <summary>
    /// Holds the last material clicked; a later click replaces it. CancelSelectTarget clears
    /// neither field, but the state change keeps RequestCombine from using the old pair.
    /// </summary>
    private SlotData material;

    private UISoundController soundController;

    private Type currentType;
    private State currentState;

    /// <summary>
    /// Resets the screen for the given mode: titles, material counter visibility, starting state
    /// and default filter are set per mode, then the list click handler is hooked and any earlier
    /// selection is dropped.
    /// </summary>
    public void Init(Type type)
    {
        currentType = type;
        
        switch (currentType)
        {
            case Type.Combine:
                titleRequestSelect.text = Locale.Locale.Localize("UI.Meteor.Combine.SelectTarget");
                titleExpectedList.text = Locale.Locale.Localize("UI.Meteor.Combine.ExpectedList");
                MaterialNumberLabel.gameObject.SetActive(true);
                currentState = State.Combine;
                SetCombineDefaultFilter();
                break;
            case Type.Evolution:
                titleRequestSelect.text = Locale.Locale.Localize("UI.Meteor.Evolution.SelectMeteor");
                titleExpectedList.text = Locale.Locale.Localize("UI.Meteor.Evolution.ExpectedList");
                MaterialNumberLabel.gameObject.SetActive(false);
                currentState = State.Evolution;
                SetEvolutionDefaultFilter();
                break;
        }
        meteorItemList.selectEventListener = SelectedEventDelegate;
        target = null;
        material = null;
        // The sound component is added only once, and RequestCombine finds it later with
        // GetComponent.
        if (soundController == null)
        {
            soundController = gameObject.AddComponent<UISoundController>();
        }
    }

    /// <summary>
    /// Lists meteors that can be combine targets: unequipped, fully enhanced, unlocked and not at
    /// the top grade as UIMeteorManager judges it. The return value of SetFilter is treated as the
    /// number of matches, and at zero the no-meteor tooltip is shown. This method only switches the
    /// tooltip on, never off.
    /// </summary>
    private void SetCombineDefaultFilter(int page=0)
    {
        var result = meteorListManager.SetFilter(item => !item.IsEquipped && item.isMaxEnhanced() && !item.isLock && !SingletonMonoBehaviour<UIMeteorManager>.Instance.isMaxGrade(item), page);
        if (result == 0)
        {
            CombineToolTip.SetActive(true);
            CombineToolTipLabel.text = Locale.Locale.Localize("UI.Meteor.Combine.NoMeteor");
        }
    }

    /// <summary>
    /// Works like the combine filter but skips the top-grade check, so maximum-grade meteors can
    /// still be picked for evolution.
    /// </summary>
    private void SetEvolutionDefaultFilter(int page = 0)
    {
        var result = meteorListManager.SetFilter(item => !item.IsEquipped && item.isMaxEnhanced() && !item.isLock, page);
        if (result==0)
        {
            CombineToolTip.SetActive(true);
            CombineToolTipLabel.text = Locale.Locale.Localize("UI.Meteor.Evolution.NoMeteor");
        }
    }

    /// <summary>
    /// Narrows the list to valid materials while keeping the current page. Both target and
    /// popupSelectMaterial.target must already be set, and each Select…Target method sets them
    /// before calling this.
    /// </summary>
    private void SetMaterialFilter(Lobby.Inventory.SlotData data)
    {
        switch (currentType)
        {
            case Type.Combine:
                // A combine material must have the target's grade, must not be the target itself,
                // and must be unequipped, fully enhanced and unlocked.
                int result = meteorListManager.SetFilter(item => item.itemData.Grade == data.itemData.Grade && item.UniqueId != target.UniqueId && !item.IsEquipped && item.isMaxEnhanced() && !item.isLock, meteorItemList.currentPage);
                if (result == 0)
                {
                    CombineToolTip.SetActive(true);
                    CombineToolTipLabel.text = Locale.Locale.Localize("UI.Meteor.Combine.MaterialNoMeteor");
                    ExampleItem.gameObject.SetActive(true);
                    ExampleItem.iconBg.spriteName = popupSelectMaterial.target.iconBg.spriteName;
                    ExampleItem.iconGrade.spriteName = popupSelectMaterial.target.iconGrade.spriteName;
                    ExampleItem.iconGrade.MakePixelPerfect();
                    ExampleItem.labelEnhance.text = "+5";
                    ExampleItem.iconPath.gameObject.SetActive(false);
                }
                else
                {
                    CombineToolTip.SetActive(false);
                    ExampleItem.gameObject.SetActive(false);
                }
                break;
            case Type.Evolution:
                string requiredId = string.Empty;

                // The material is the item that the target's evolution gamble box requires, and
                // the first box with a matching Id is used.
                foreach (GambleBox gambleBox in SingletonMonoBehaviour<StaticDataManager>.Instance.gambleBoxData.GambleBoxList)
                {
                    if (gambleBox.Id == data.itemData.EvolutionGambleBoxId)
                    {
                        requiredId = gambleBox.RequiredItemId;
                        break;
                    }
                }
                // An evolution material only needs the required item Id, a different unique id and
                // no lock, so equipped or unenhanced copies also pass.
                result = meteorListManager.SetFilter(item => item.itemData.Id == requiredId && item.UniqueId != target.UniqueId && !item.isLock, meteorItemList.currentPage);
                if (result == 0)
                {
                    CombineToolTip.SetActive(true);
                    CombineToolTipLabel.text = Locale.Locale.Localize("UI.Meteor.Evolution.MaterialNoMeteor");
                    ExampleItem.gameObject.SetActive(true);
                    ExampleItem.iconBg.spriteName = popupSelectMaterial.target.iconBg.spriteName;
                    ExampleItem.iconGrade.spriteName = popupSelectMaterial.target.iconGrade.spriteName;
                    ExampleItem.iconPath.gameObject.SetActive(true);
                    // The example icon name is "Meteor_Evolution_" followed by the target's icon
                    // sprite name minus its first 14 characters, so that name must be at least 14
                    // characters long.
                    ExampleItem.iconPath.spriteName = "Meteor_Evolution_" +popupSelectMaterial.target.iconPath.spriteName.Substring(14, popupSelectMaterial.target.iconPath.spriteName.Length-14);
                    ExampleItem.labelEnhance.text = string.Empty;
                }
                else
                {
                    CombineToolTip.SetActive(false);
                    ExampleItem.gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    public void HideExampleItem()
    {
        ExampleItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// Legendary or higher targets are refused with a popup and the state stays Combine. Otherwise
    /// the material popup opens, the list changes from the (4, 4) layout to (4, 3), and the
    /// material filter runs.
    /// </summary>
    private void SelectCombineTarget(SlotData data)
    {
        if (data.itemData.Grade >= ItemData.ItemGrade.Legendary)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineLegendary"), 20);
            return;
        }
        popupSelectMaterial.gameObject.SetActive(true);
        popupSelectMaterial.SetTarget(data, true);
        currentState = State.CombineSelectMaterial;
        target = data;
        meteorItemList.startPos.y = 152f;
        meteorItemList.ChangeDisplay(4, 3);
        SetMaterialFilter(data);
    }

    private void SelectEvolutionTarget(SlotData data)
    {
        if (data.itemData.Grade >= ItemData.ItemGrade.Legendary)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToCombineLegendary"), 20);
            return;
        }
        // Besides the Legendary rule, a meteor that is Rare or higher and already in the
        // METEOR_EVOLUTION category is refused.
        if (data.itemData.Grade >= ItemData.ItemGrade.Rare && data.itemData.EquipInfo.Category == ItemData.Equip.CategoryType.METEOR_EVOLUTION)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 490, 300, Locale.Locale.Localize("UI.Meteor.Error.UnableToEvolveRareEvolution"), 20);
            return;
        }
        popupSelectMaterial.gameObject.SetActive(true);
        popupSelectMaterial.SetTarget(data, false);
        currentState = State.EvolutionSelectMaterial;
        target = data;
        meteorItemList.startPos.y = 152f;
        meteorItemList.ChangeDisplay(4, 3);
        SetMaterialFilter(data);
    }

    /// <summary>
    /// Routes each list click by state. A target click also stores the current page in lastPage,
    /// and a material click hands the slot to the popup and remembers it. The click sound plays
    /// every time, even for refused targets.
    /// </summary>
    private void SelectedEventDelegate(SlotData obj)
    {
        switch (currentState)
        {
            case State.Combine:
                SelectCombineTarget(obj);
                meteorItemList.lastPage = meteorItemList.currentPage;
                break;
            case State.CombineSelectMaterial:
                popupSelectMaterial.SetMaterial(obj);
                material = obj;
                break;
            case State.Evolution:
                SelectEvolutionTarget(obj);
                meteorItemList.lastPage = meteorItemList.currentPage;
                break;
            case State.EvolutionSelectMaterial:
                popupSelectMaterial.SetMaterial(obj);
                material = obj;
                break;
        }
        soundController.prefabName = "Sound/Prefab/UI/Button_Click";
        soundController.Play();
    }

    /// <summary>
    /// Goes from material picking back to target picking by hiding the popup and tooltip and
    /// restoring the (4, 4) layout and the mode's default filter on the current page. In the
    /// target-picking states, only the popup is hidden.
    /// </summary>
    public void CancelSelectTarget()
    {
        if (popupSelectMaterial.gameObject.activeSelf)
        {
            popupSelectMaterial.gameObject.SetActive(false);
        }
        switch (currentState)
        {
            case State.CombineSelectMaterial:
                CombineToolTip.SetActive(false);
                meteorItemList.startPos.y = 152f;
                meteorItemList.ChangeDisplay(4, 4);
                SetCombineDefaultFilter(meteorItemList.currentPage);
                currentState = State.Combine;
                break;
            case State.EvolutionSelectMaterial:
                CombineToolTip.SetActive(false);
                meteorItemList.startPos.y = 152f;
                meteorItemList.ChangeDisplay(4, 4);
                SetEvolutionDefaultFilter(meteorItemList.currentPage);
                currentState = State.Evolution;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// When the popup's fee is more than the character's gold, a two-button popup offers the gold
    /// shop and nothing is sent. Otherwise the start sound plays and the request for the current
    /// material state goes to InventoryManager.
    /// </summary>
    public void RequestCombine()
    {
        if (popupSelectMaterial.fee > PlayerManager.Instance.currentCharacterInfo.gold)
        {
            Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 490, 300, "UI.SelectStage.NotEnoughRequestGold", 20, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"),
     (Popup.CallbackFunc)(() =>
         {
             PopupFunctionallyList.ShowPopupFunctionallyList("Root Panel", UIShopManager.ShopListType.Gold, 100);
         }), null);
            return;
        }
            
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
        gameObject.GetComponent<UISoundController>().Play();
        switch (currentState)
        {
            case State.CombineSelectMaterial:
                InventoryManager.Instance.CombineMeteor(target, material);
                break;
            case State.EvolutionSelectMaterial:
                InventoryManager.Instance.EvolutionMeteor(target, material);
                break;
        }
    }

    /// <summary>
    /// Enters the combine material step from outside the list, with the same Legendary check, but
    /// stores no lastPage and plays no click sound.
    /// </summary>
    public void SetTarget(Lobby.Inventory.SlotData data)
    {
        SelectCombineTarget(data);  
    }

    /// <summary>
    /// Shows the result using the target still held, then CancelSelectTarget puts the screen back
    /// to target picking.
    /// </summary>
    public void OnResponseCombine(SlotData slot)
    {
        popupCombineResult.Show();
        popupCombineResult.Init(target, slot);
        CancelSelectTarget();
    }


}
