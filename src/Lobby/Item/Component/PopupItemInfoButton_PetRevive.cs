/*
 * Revive button for a pet item: Init always accepts the slot, and OnClick plays the click sound
 * and passes the slot to UIPetManager.OnClickPetRevive.
 */
using UnityEngine;
using KritikaMobile.Network;
using SecureTypeForUnity;
using LitJson;

namespace Lobby.Item.Component
{
    using Component;
    using StaticData;

    public class PopupItemInfoButton_PetRevive : PopupItemInfo.IPopupItemInfoModule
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

            SingletonMonoBehaviour<UIPetManager>.Instance.OnClickPetRevive(itemSlot);
        }
    }
}
