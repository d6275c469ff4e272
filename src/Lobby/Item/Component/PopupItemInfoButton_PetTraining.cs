/*
 * Training button for a pet item. Init renames the button's GameObject to
 * "Button_TrainingByEquipment", and OnClick passes both the slot and that GameObject to
 * UIPetManager.OnClickPetTraining.
 */
using UnityEngine;

namespace Lobby.Item.Component
{
    public class PopupItemInfoButton_PetTraining : PopupItemInfo.IPopupItemInfoModule
    {
        Inventory.SlotData itemSlot;

        public override bool Init(Inventory.SlotData _itemSlot)
        {
            itemSlot = _itemSlot;
            // The object is renamed in Init, so the GameObject passed to OnClickPetTraining
            // already carries this name.
            this.gameObject.name = "Button_TrainingByEquipment";

            return true;
        }

        void OnClick()
        {
            PlaySound("Sound/Prefab/UI/Button_Click");

            SingletonMonoBehaviour<UIPetManager>.Instance.OnClickPetTraining(itemSlot, this.gameObject);
        }
    }
}
