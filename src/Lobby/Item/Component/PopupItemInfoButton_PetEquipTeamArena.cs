using UnityEngine;

namespace Lobby.Item.Component
{
    /// <summary>
    /// Equip button for assigning a pet to the team arena character shown in UITeamArenaStart. It
    /// is offered only when the pet is not already tied to that character.
    /// </summary>
    public class PopupItemInfoButton_PetEquipTeamArena : PopupItemInfo.IPopupItemInfoModule
    {
        private Inventory.SlotData itemSlot;

        public override bool Init(Inventory.SlotData _itemSlot)
        {
            this.itemSlot = _itemSlot;

            // Compares the slot's teamArenaCharacterId with the current character's id, so a pet
            // already assigned to this character is refused.
            return SingletonMonoBehaviour<UITeamArenaStart>.Instance.currentCharacter.id != this.itemSlot.teamArenaCharacterId;
        }

        private void OnClick()
        {
            if(this.itemSlot.itemData == null || this.itemSlot.itemData.EquipInfo == null)
                return;

            PlaySound("Sound/Prefab/UI/PetEquip");

            // When InventoryManager reports the same pet already equipped, a warning popup is
            // shown instead of equipping. In both cases the tooltip and pet equip popup are closed
            // afterwards.
            if(SingletonMonoBehaviour<InventoryManager>.Instance.IsTeamArenaEquippedSamePet(this.itemSlot))
                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 500, 300, Locale.Locale.Localize("UI.ArenaMode.TeamArena.Popup.SamePet"), 101);
            else
                SingletonMonoBehaviour<InventoryManager>.Instance.EquipTeamArenaPet(oldPet, this.itemSlot.UniqueId, SingletonMonoBehaviour<UITeamArenaStart>.Instance.currentCharacter.id);

            SingletonMonoBehaviour<UITeamArenaStart>.Instance.petTooltipPopup.BackKeyResponse();
            SingletonMonoBehaviour<UITeamArenaStart>.Instance.petEquipPop.Hide();
        }

        /// <summary>
        /// UniqueId of the pet currently assigned to the current team arena character, or 0 when
        /// none is. It searches the full pet list on each read, and it is read before
        /// EquipTeamArenaPet runs, so it reflects the earlier assignment.
        /// </summary>
        private long oldPet
        {
            get
            {
                var petInfo = SingletonMonoBehaviour<InventoryManager>.Instance.GetAllPetList().Find(o => o.teamArenaCharacterId == SingletonMonoBehaviour<UITeamArenaStart>.Instance.currentCharacter.id);

                if(petInfo != null)
                    return petInfo.UniqueId;

                return 0;
            }
        }
    }
}
