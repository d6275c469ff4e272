/*
 * Enhance button for a pet item. Init always accepts the slot, and OnClick looks up the pet
 * enhancement table row keyed by the item grade's enum name. It shows a max-level popup when the
 * pet's enhanceLevel has reached that row's enhancementLimit, and otherwise passes the slot to
 * UIPetManager.OnClickPetEnhance.
 */
using UnityEngine;

namespace Lobby.Item.Component
{
    public class PopupItemInfoButton_PetEnhance : PopupItemInfo.IPopupItemInfoModule
    {
        Inventory.SlotData itemSlot;

        public override bool Init(Inventory.SlotData _itemSlot)
        {
            itemSlot = _itemSlot;

            return true;
        }

        void OnClick()
        {
            PlaySound("Sound/Prefab/UI/Button_Click");

            StaticData.ItemData.ItemGrade grade = itemSlot.itemData.Grade;
            StaticData.EnhancementData data = StaticData.StaticDataManager.Instance.petEnhancementData[grade.ToString()];

            if(data == null) {
                return;
            }

            // For example, with an enhancementLimit of 10 and an enhanceLevel of 10, the check
            // holds and the max-level popup appears instead of the enhance flow.
            if(data.enhancementLimit <= itemSlot.enhanceLevel) {
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Pet.Management.Enhance.MaxLevel"), 10001);
                return;
            }

            SingletonMonoBehaviour<UIPetManager>.Instance.OnClickPetEnhance(itemSlot);
        }
    }
}
