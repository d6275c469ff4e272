/*
 * Drives a pet enhance panel that pairs one target pet with one material pet. Init shows the
 * panel, registers it on the parent as the current enhance controller, fills the target slot and
 * its grade-coloured name, and clears the material. SetMaterial fills the material side. Each
 * Enhance method sends the target UniqueId and a one-item material list to
 * InventoryManager.EnhancePet with its payment type, then plays the start sound. The lapis path
 * first checks essence and lapis, and on a shortage it shows a popup and sends nothing.
 */
using System.Collections.Generic;
using System.Text;
using Lobby.Inventory;
using StaticData;
using UnityEngine;

public class NormalEnhanceController : MonoBehaviour
{
    public PetManagementController parent;

    public ItemSlot target;
    public ItemSlot material;
    public UILabel targetName;
    public UILabel materialName;


    protected StringBuilder builder = new StringBuilder();

    #region Initialization
    public void Init(SlotData target)
    {
        gameObject.SetActive(true);
        // Registering here tells the parent that this panel now handles enhancement.
        parent.currentEnhanceController = this;
        this.target.SetItemSlotInfo(target);
        if (target == null)
        {
            targetName.text = string.Empty;
        }
        else
        {
            // The one builder is shared by Init and SetMaterial, so it is emptied before each name
            // is built.
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(target.itemData.Grade));
            builder.Append(target.itemData.Name);
            // "[-]" is the NGUI tag that ends the current colour, so the grade text from
            // GetColorItemGrade applies only to the name.
            builder.Append("[-]");
            targetName.text = builder.ToString();
        }
        // A new target always starts with no material chosen.
        material.SetItemNull();
        materialName.text = string.Empty;
    }

    public virtual bool SetMaterial(SlotData material)
    {
        this.material.SetItemSlotInfo(material);
        if (material == null)
        {
            materialName.text = string.Empty;
        }
        else
        {
            builder.Length = 0;
            builder.Append(StaticFunctions.GetColorItemGrade(material.itemData.Grade));
            builder.Append(material.itemData.Name);
            builder.Append("[-]");
            materialName.text = builder.ToString();
        }
        // This base version returns false in every case.
        return false;
    }
    #endregion
    public void DeselectMaterial()
    {
        material.SetItemNull();
        materialName.text = string.Empty;
    }

    public void Canceled()
    {
        gameObject.SetActive(false);
    }

    public void EnhanceByGold()
    {
        // This reads both slots' itemSlotInfo, so it needs a target from Init and a material from
        // SetMaterial.
        List<long> materialUIns = new List<long> { material.itemSlotInfo.UniqueId };
        SingletonMonoBehaviour<InventoryManager>.Instance.EnhancePet(target.itemSlotInfo.UniqueId, materialUIns, global::Lobby.Inventory.PetInventoryController.PetEnhancePaymentType.GOLD);
        startEnhanceSound();
    }

    public void EnhanceByCash()
    {
        List<long> materialUIns = new List<long> { material.itemSlotInfo.UniqueId };
        SingletonMonoBehaviour<InventoryManager>.Instance.EnhancePet(target.itemSlotInfo.UniqueId, materialUIns, PetInventoryController.PetEnhancePaymentType.CASH);
        startEnhanceSound();
    }

    public virtual void EnhanceByLapis(int requiredLapis, bool isEssenceEnough)
    {
        // With &&, a failed essence check skips the lapis check, so at most one popup appears.
        if (haveEssenceEnough(isEssenceEnough) && haveLapisEnough(requiredLapis))
        {
            List<long> materialUIns = new List<long> { material.itemSlotInfo.UniqueId };
            SingletonMonoBehaviour<InventoryManager>.Instance.EnhancePet(target.itemSlotInfo.UniqueId, materialUIns, PetInventoryController.PetEnhancePaymentType.LAPIS);
            startEnhanceSound();
        }
    }

    protected bool haveEssenceEnough(bool isEssenceEnough)
    {
        // Essence matters only for ExSuperior pets at enhance level 15 or higher. A pet at level
        // 14 passes whatever isEssenceNeeded says.
        if (target.itemSlotInfo.itemData.Grade == ItemData.ItemGrade.ExSuperior && target.itemSlotInfo.enhanceLevel >= 15)
        {
            // If essence is short but the type is not Dark, Light or Nature, no branch matches and
            // the method still returns true.
            if (!isEssenceEnough)
            {
                if (target.itemSlotInfo.itemData.EssenceType == ItemData.ItemEssenceType.DarkEssence)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughDarkEssence;
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, global::Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough.DarkEssence"));
                    return false;
                }
                else if (target.itemSlotInfo.itemData.EssenceType == ItemData.ItemEssenceType.LightEssence)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughLightEssence;
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, global::Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough.LightEssence"));
                    return false;
                }
                else if (target.itemSlotInfo.itemData.EssenceType == ItemData.ItemEssenceType.NatureEssence)
                {
                    SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughNatureEssence;
                    SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, global::Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnough.NatureEssence"));
                    return false;
                }
            }
        }
        return true;
    }

    protected bool haveLapisEnough(int requiredLapis)
    {
        // Owning exactly the required count passes: with 10 owned and 10 required, 10 < 10 is
        // false.
        if (SingletonMonoBehaviour<InventoryManager>.Instance.GetKeyCount("LAPIS") < requiredLapis)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughLapis;
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, global::Locale.Locale.Localize("UI.Pet.Management.Enhance.NotEnoughLapis"));
            return false;
        }
        return true;
    }

    protected void startEnhanceSound()
    {
        // The sound component is added only the first time, and later calls reuse it before
        // setting the prefab and playing.
        if (!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
        gameObject.GetComponent<UISoundController>().Play();
    }
}
