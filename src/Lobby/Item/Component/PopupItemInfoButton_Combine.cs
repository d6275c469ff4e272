/*
 * Decides whether an item's info popup offers the combine action and handles a press of that
 * button. Init stores the slot and returns false for slots it refuses: equipped items, ExSuperior
 * grade or higher, parts outside the allowed list, Low or Superior enchant items, and slots
 * holding a gem. Below the unlock level, Init still accepts the slot but shows the lock overlay,
 * and OnClick then explains the level requirement. Otherwise OnClick stores the slot in
 * InventoryManager.invenSelectedItem, sets a "Combine" scene-init value and loads the combine
 * scene.
 */
using UnityEngine;
using System.Text;

namespace Lobby.Item.Component
{
    public class PopupItemInfoButton_Combine : PopupItemInfo.IPopupItemInfoModule
    {
        /// <summary>
        /// Optional lock overlay; it is switched on only when the player is below
        /// OPEN_COMBINE_LEVEL, and a null reference is skipped.
        /// </summary>
        public GameObject objectLock; // 장비슬롯 잠금

        /// <summary>
        /// Slot passed to Init; OnClick reads it later, so Init must run first.
        /// </summary>
        Inventory.SlotData itemSlot;
        
        public override bool Init(Inventory.SlotData _itemSlot)
        {
            itemSlot = _itemSlot;

            // Equipped items and ExSuperior grade or higher never show the combine button.
            if(itemSlot.IsEquipped == true
                || itemSlot.itemData.Grade >= StaticData.ItemData.ItemGrade.ExSuperior)
                return false;

            // Only NONE, HEAD, UPPER, LOWER, HAND, FOOT, EAR, NECK and FINGER parts get past this
            // check; any other part is refused.
            if(itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.NONE
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.HEAD
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.UPPER
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.LOWER
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.HAND
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.FOOT
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.EAR
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.NECK
                                && itemSlot.itemData.EquipInfo.Part != StaticData.ItemData.Equip.PartType.FINGER)
                return false;

            // Enchant-group items of Low or Superior grade are refused.
            if(itemSlot.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT) {
                if(itemSlot.itemData.Grade == StaticData.ItemData.ItemGrade.Low
                    || itemSlot.itemData.Grade == StaticData.ItemData.ItemGrade.Superior)
                    return false;
            }

            // A nonzero gemSocketItemId means the slot carries a gem, so it is refused.
            if(itemSlot.gemSocketItemId != 0)
                return false;

            // A level gate only marks the button as locked and still returns true, so a locked
            // player sees the button and gets an explanation on click. For example, with an unlock
            // level of 30 and a player at level 25, the lock is shown.
            if(StaticData.Constants.OPEN_COMBINE_LEVEL > SingletonMonoBehaviour<PlayerManager>.Instance.level) {
                if(objectLock != null)
                    objectLock.SetActive(true);
            }

            return true;
        }

        void OnClick()
        {
            // Uses the same level test as Init, so the lock overlay and this popup always agree.
            if(StaticData.Constants.OPEN_COMBINE_LEVEL > SingletonMonoBehaviour<PlayerManager>.Instance.level) {
                StringBuilder builder = new StringBuilder();
                // Feature name in square brackets, wrapped in a color tag that "[-]" closes; it
                // becomes argument {0} of the localized message.
                builder.Append("[e10702][");
                builder.Append(Locale.Locale.Localize("UI.Lobby.Combine"));
                builder.Append("][-]");

                // "Level N" text in the same color tag, where N is OPEN_COMBINE_LEVEL; it becomes
                // argument {1}.
                StringBuilder builder2 = new StringBuilder();
                builder2.Append("[e10702]");
                builder2.Append(Locale.Locale.Localize("UI.Status.Level"));
                builder2.Append(" ");
                builder2.Append(StaticData.Constants.OPEN_COMBINE_LEVEL);
                builder2.Append("[-]");

                string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Combine"), builder.ToString(), builder2.ToString());

                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, message, 200, "Combine");
            } else {
                // Below max level, Superior or higher non-enchant gear is refused here.
                if(SingletonMonoBehaviour<PlayerManager>.Instance.level < StaticData.Constants.MAX_CHARACTER_LEVEL
                    && itemSlot.itemData.Grade >= StaticData.ItemData.ItemGrade.Superior && itemSlot.itemData.EquipInfo.Group != StaticData.ItemData.Equip.EquipmentGroup.ENCHANT) {
                    //신 등급 이상은 조합 불가(레벨이 만렙 이하일 때만)
                    Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, Locale.Locale.Localize("UI.Skill.Awakening.Error.LowLevel"), 200, "Combine");

                    // Returning here keeps the selected item and scene state untouched. Because
                    // Init already refused ExSuperior and above, this branch only catches grades
                    // from Superior up to just below ExSuperior.
                    return;
                }
                // 조합 화면으로 이동
                SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = itemSlot;
                // The combine scene reads this flag together with invenSelectedItem, so both are
                // set before the scene load.
                SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("Combine", "true");

                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_COMBINE, null, true, true);
            }
        }
    }
}
