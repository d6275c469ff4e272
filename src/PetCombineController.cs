/*
 * Runs the pet merge page, where the player picks a target pet and then a material pet of the same
 * grade and asks the pet manager to merge them, or merges all pets of the target's grade at once.
 * PetSelected drives the two-step pick: the first valid pet becomes the target, opens the material
 * panel, shrinks the grid and filters it to eligible materials, and later picks become the
 * material. Combine and CombineAll check gold, VIP level and summon ticket room before sending a
 * request, while PetCombineResult and Canceled undo the selection state. targetId, materialId and
 * targetGrade are shared across all these calls.
 */
using UnityEngine;
using Lobby.Inventory;
using System.Collections.Generic;
using StaticData;
 
using Lobby;
using System.Text;

public class PetCombineController : MonoBehaviour, IPetPage {
    public UIPetCombineController combineView;
    public UIPetCombineSelectMaterialController selectMaterialController;
    public PetListController petListController;
    public NormalEnhanceController normalEnhanceController;
    public UILabel labelItemCount;

    /// <summary>
    /// Unique id of the merge target, set only in PetSelected when the material panel opens;
    /// Canceled and PetCombineResult leave it unchanged.
    /// </summary>
    long targetId = 0;
    long materialId = 0;
    /// <summary>
    /// Stays at the enum default until a target is picked, a case CombineAll checks when choosing
    /// the color for its confirm text.
    /// </summary>
    ItemData.ItemGrade targetGrade;
    /// <summary>
    /// Used by SetPetList for the item count label; CombineAll uses the shared UIStringBuilder
    /// buffer instead.
    /// </summary>
    StringBuilder builder = new StringBuilder();

    public void CombineAll()
    {
        // The buffer comes from a singleton, so each use first sets Length to 0 to drop whatever
        // an earlier user left in it.
        StringBuilder buff =  SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
        buff.Length =0;
        buff.Append("UI.Pet.");
        buff.Append(targetGrade.ToString());
        string grade = Locale.Locale.Localize(buff.ToString());
        // Merging all needs a minimum VIP level per grade: Middle 2, High 5, Rare 8. The same
        // number is passed as the second format argument of the error text.
        switch (targetGrade) 
        {
            case ItemData.ItemGrade.Low:
                if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel < 0)
                {
                    buff.Length =0;
                    buff.Append("UI.Pet.");
                    buff.Append(targetGrade.ToString());

                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Error.VIPRequired"), Locale.Locale.Localize(buff.ToString()), 0), 100);
                    return;
                }
                break;
            case ItemData.ItemGrade.Middle:
                if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel < 2)
                {
                    buff.Length =0;
                    buff.Append("UI.Pet.");
                    buff.Append(targetGrade.ToString());

                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Error.VIPRequired"), Locale.Locale.Localize(buff.ToString()), 2), 100);
                    return;
                }
                break;
            case ItemData.ItemGrade.High:
                if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel < 5)
                {
                    buff.Length =0;
                    buff.Append("UI.Pet.");
                    buff.Append(targetGrade.ToString());

                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Error.VIPRequired"), Locale.Locale.Localize(buff.ToString()), 5), 100);
                    return;
                }

                // High grade also needs room for one more rare summon ticket: with MaxStackCount
                // 99 and 99 held, 99 + 1 > 99 blocks the merge, while 98 held passes. A null item
                // entry skips this check.
                ItemData ticket = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo["Pet_Summon_Rare_Ticket"];
                if (ticket != null && SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Rare_Ticket") + 1 > ticket.MaxStackCount)
                {
                    // The Yes callback closes the material panel, restores the 4 by 4 grid and the
                    // unfiltered list, refreshes equip marks and switches to the Summons tab; No
                    // does nothing.
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Pet.CombineAll.Error.RareTicketFull"), 120, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate() 
                        {
                            selectMaterialController.gameObject.SetActive(false);
                            petListController.ChangeDisplay(4, 4);
                            petListController.Reset(null);
                            SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();

                            SingletonMonoBehaviour<UIPetManager>.Instance.ChangeTab(UIPetManager.TabMenuType.Summons);
                        }, null);
                    return;
                }
                break;
            case ItemData.ItemGrade.Rare:
                if (SingletonMonoBehaviour<AccountManager>.Instance.vipLevel < 8)
                {
                    buff.Length =0;
                    buff.Append("UI.Pet.");
                    buff.Append(targetGrade.ToString());

                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Error.VIPRequired"), Locale.Locale.Localize(buff.ToString()), 8), 100);
                    return;
                }

                // Rare grade makes the same room check against the legendary summon ticket.
                ItemData ticketLegendary = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo["Pet_Summon_Legendary_Ticket"];
                if (ticketLegendary != null && SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount("Pet_Summon_Legendary_Ticket") + 1 > ticketLegendary.MaxStackCount )
                {
                    Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Pet.CombineAll.Error.LegendaryTicketFull"), 120, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate() {
                            selectMaterialController.gameObject.SetActive(false);
                            petListController.ChangeDisplay(4, 4);
                            petListController.Reset(null);
                            SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();

                            SingletonMonoBehaviour<UIPetManager>.Instance.ChangeTab(UIPetManager.TabMenuType.Summons);
                        }, null);
                    return;
                }
                break;
            case ItemData.ItemGrade.Legendary:
            case ItemData.ItemGrade.Superior:
                // Legendary and Superior targets are refused outright; any grade not listed in the
                // switch falls through to the shared checks below.
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Pet.CombineAll.Error.GradeTooHigh"), 100);
                return;
            default:
                break;
        }

        // At least one displayable pet must remain in the list as it is currently filtered.
        if (petListController.GetTotalDisplayableItem() < 1)
        {
            Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Pet.CombineAll.Error.MaterialRequired"), 100);
            return;
        }

        // Looks for the box whose Id is PetCombineBox_ followed by the grade name, such as
        // PetCombineBox_Rare, and compares its RequiredGold with current gold; if no box matches,
        // no gold check is made.
        foreach(GambleBox box in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.gambleBoxData.GambleBoxList)
        {
            buff.Length =0;
            buff.Append("PetCombineBox_");
            buff.Append(targetGrade.ToString());
            
            if(box.Id == buff.ToString())
            {
                if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold < box.RequiredGold)
                {
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Pet.CombineAll.Error.NotEnoughGold"), 100);
                    return;
                }
                break;
            }
        }

        buff.Length = 0;
        // Wraps the bracketed grade name in the grade's color code and closes it with [-]; while
        // targetGrade is still the default, the color falls back to [000000].
        buff.Append(targetGrade!=default(ItemData.ItemGrade)?StaticFunctions.GetColorItemGrade(targetGrade):"[000000]"  );
        buff.Append("[");
        buff.Append(grade);
        buff.Append("]");
        buff.Append("[-]");
        Popup.ShowPopup(Popup.PopupSetType.TwoButton, "Root Panel", 600, 300, string.Format(Locale.Locale.Localize("UI.Pet.CombineAll.Confirm"), buff.ToString()), 120, string.Empty, Locale.Locale.Localize("UI.Common.Yes"), Locale.Locale.Localize("UI.Common.No"), delegate() {
             
                // The merge-all request is sent only from the Yes callback, after every check
                // above has passed.
                SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetCombineAll(targetId, targetGrade);
            }, null);
    }

    public void Combine (GameObject _go)
    {
        // Gold is compared with the price held by the material panel; when it falls short,
        // popupType is set on the manager before the two-button popup is shown.
        if (selectMaterialController.gamblePrice > SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.gold)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.popupType = UIPetManager.PopupType.NotEnoughRequestGold;

            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.TwoButton, "UI.SelectStage.NotEnoughRequestGold");
            return;
        }

        #region popup check
        // The ticket checked depends on the target grade: High checks the rare ticket, Rare the
        // legendary one and Legendary the superior one, while other grades skip the check.
        if(targetGrade == ItemData.ItemGrade.High )
        {
            if (!CheckTicketCount("Pet_Summon_Rare_Ticket"))
                return;
        }
        else if(targetGrade == ItemData.ItemGrade.Rare ) 
        {
            if (!CheckTicketCount("Pet_Summon_Legendary_Ticket"))
                return;
        }
        else if(targetGrade == ItemData.ItemGrade.Legendary ) 
        {
            if (!CheckTicketCount("Pet_Summon_Superior_Ticket"))
                return;
        }
        #endregion popup check

        // materialId stays 0 until a material is picked, and is set back to 0 after each merge
        // or cancel.
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestPetCombine(targetId, materialId);
    }

    public void CombineError ()
    {
    }

    /// <summary>
    /// Adds a UISoundController on first use, then points it at the merge start sound and plays it.
    /// </summary>
    void MenuEnhanceStartSound()
    {
        if(!gameObject.GetComponent<UISoundController>())
        {
            gameObject.AddComponent<UISoundController>();
        }
        gameObject.GetComponent<UISoundController>().prefabName = "Sound/Prefab/UI/Menu_Enhance_Start";
        gameObject.GetComponent<UISoundController>().Play();
    }

    private bool CheckEnahnceLevel()
    {
        return true;
    }

    /// <summary>
    /// Returns false and shows an error when holding one more of the ticket would exceed its
    /// MaxStackCount; a null item entry counts as room available.
    /// </summary>
    private bool CheckTicketCount(string ticketId)
    {
        ItemData ticket = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.itemInfo[ticketId];
        if (ticket != null && SingletonMonoBehaviour<InventoryManager>.Instance.GetAccountTicketCount(ticketId) + 1 > ticket.MaxStackCount )
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, Locale.Locale.Localize("UI.Pet.Combine.Error.InvalidItemCount"));
            return false;
        }

        return true;
    }

    public void Activated ()
    {
        petListController.selectedType = UIPetManager.TabMenuType.Combine;

        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEnhance(false);
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_RequestCombineList();
    }

    /// <summary>
    /// Works as a two-level back step: with the material panel open it closes it, restores the 4 by
    /// 4 grid and the unfiltered list and clears materialId; otherwise it leaves for the Management
    /// tab.
    /// </summary>
    public void Canceled ()
    {
        if (selectMaterialController.gameObject.activeSelf)
        {
            selectMaterialController.gameObject.SetActive(false);
            petListController.ChangeDisplay(4, 4);
            petListController.Reset(null);
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
            normalEnhanceController.Canceled();
            materialId = 0;
        }
        else
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.ChangeTab(UIPetManager.TabMenuType.Management);
        }
    }

    /// <summary>
    /// On success the panel closes and the grid goes back to 4 by 4; on failure only the chosen
    /// material is dropped and the target stays selected. Both paths clear materialId and play the
    /// merge start sound.
    /// </summary>
    public void PetCombineResult (bool success)
    {
        if (success)
        {	
            if (selectMaterialController.gameObject.activeSelf)
            {
                selectMaterialController.gameObject.SetActive(false);
            }
            petListController.ChangeDisplay(4, 4);
            materialId = 0;
        }
        else
        {
            selectMaterialController.MaterialDeselected();
            materialId = 0;
        }

        MenuEnhanceStartSound();
    }

    public void PetEnhanceResult (SlotData result, bool success)
    {
    }

    public void PetEquiped (SlotData pet, bool isActived)
    {
    }

    /// <summary>
    /// Pets that cannot be merged (Superior, ExSuperior, equipped or special type) show an error
    /// and clear the list selection; the special-type case reuses the equipped error text.
    /// </summary>
    public void PetSelected (SlotData pet)
    {
        // 슈퍼리어
        if(pet.itemData.Grade == ItemData.ItemGrade.Superior)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Combine.Error.Superior");
            petListController.DeselectAllItem();
            return;
        }
		
        //익스 슈페리어
        if(pet.itemData.Grade == ItemData.ItemGrade.ExSuperior)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Combine.Error.ExSuperior");
            petListController.DeselectAllItem();
            return;
        }

        //장착 펫
        if(pet.IsEquipped)
        {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Combine.Error.Equipped");
            petListController.DeselectAllItem();
            return;
        }
        //특수펫
        if(pet.IsPetSpecialType()) {
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_OnShowPopup(Popup.PopupSetType.OneButton, "UI.Pet.Combine.Error.Equipped");
            petListController.DeselectAllItem();
            return;
        }

        // With the panel already open, the pick becomes the material; only its id is stored, so a
        // later pick replaces it.
        if (selectMaterialController.gameObject.activeSelf)
        {
            selectMaterialController.MaterialSelected(pet);
            materialId = pet.UniqueId;
        }
        else
        {
            // The first valid pick becomes the target: the grid shrinks to 4 by 3, and targetId
            // and targetGrade are stored before the filter below reads them.
            selectMaterialController.gameObject.SetActive(true);
            selectMaterialController.Init(UIPetCombineSelectMaterialController.SelectMaterialType.Combine);
            selectMaterialController.PetSelected(pet);
            petListController.ChangeDisplay(4, 3);
            targetId = pet.UniqueId;
            targetGrade = pet.itemData.Grade;
			
            // Keeps only possible materials, meaning pets of the target's grade that are not the
            // target itself, not equipped and not special type; with a Rare target, for example,
            // other unequipped ordinary Rare pets stay listed.
            petListController.Reset((SlotData obj) => {
                return obj.itemData.Grade == targetGrade && obj.UniqueId != targetId && !obj.IsEquipped && !obj.IsPetSpecialType();
            });
            SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
        }
    }

    public void ResultPetEnhanceData (StaticData.ClassData.Status originalStatus, StaticData.ClassData.Status currentStatus, StaticData.ClassData.Status nextStatus)
    {
    }

    public void SetActive (bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetMaterialList (List<SlotData> materialList)
    {
    }

    public void SetPetList (List<SlotData> petList)
    {
        // A null list only sets the count label to 0 and leaves the current list, filter and marks
        // untouched.
        if (petList == null)
        {
            builder.Length = 0;
            builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
            builder.Append(" : ");
            builder.Append("0");
            labelItemCount.text = builder.ToString();
            return;
        }

        builder.Length = 0;
        builder.Append(Locale.Locale.Localize("UI.Inven.ItemCount"));
        builder.Append(" : ");
        builder.Append(petList.Count);
        labelItemCount.text = builder.ToString();

        // The list is sorted with PetSortFunction and shown unfiltered first; if the material
        // panel is still open, the material filter is applied again so a refreshed list keeps
        // showing only eligible materials.
        petListController.SetList(petList, StaticFunctions.PetSortFunction);
        petListController.Reset(null);
        
        if (selectMaterialController.gameObject.activeSelf)
        {
            petListController.Reset((SlotData obj) => {
                return obj.itemData.Grade == targetGrade && obj.UniqueId != targetId && !obj.IsEquipped && !obj.IsPetSpecialType();
            });
        }
        // Equip and new marks are refreshed after every non-null list update.
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_PetEquiped();
        SingletonMonoBehaviour<UIPetManager>.Instance.UI_SetNewMark();
    }

    public void ShowEnhanceResult (bool success)
    {
    }

    public void SpecialTypePetEquipped (PetInventoryController.PetEquipType type)
    {
    }
    
    public void SpecialTypePetUnequipped (PetInventoryController.PetEquipType type)
    {
    }
    
    public void UpdateEssenceAndLapis ()
    {
    }
}
