/*
 * Controls the enhance button in an item's info popup. Init accepts only items whose part
 * StaticData.ItemData.IsEnhanceable allows, and shows a lock overlay below OPEN_ENHANCE_LEVEL.
 * OnClick either shows a popup naming the required level or stores the slot as
 * InventoryManager.invenSelectedItem, writes "EnhanceTab"="Enhance" into the temporary scene
 * values and loads the enhance scene.
 */
using UnityEngine;
using System.Text;

namespace Lobby.Item.Component
{
    public class PopupItemInfoButton_Enhance : PopupItemInfo.IPopupItemInfoModule
    {
        public GameObject objectLock; // 장비슬롯 잠금

        Inventory.SlotData itemSlot;

        public override bool Init(Inventory.SlotData _itemSlot)
        {
            itemSlot = _itemSlot;
            
            if(StaticData.ItemData.IsEnhanceable(_itemSlot.itemData.EquipInfo.Part) == false) {
                return false;
            }

            // A locked state still returns true, so the button stays visible and OnClick explains
            // why it cannot be used.
            if(StaticData.Constants.OPEN_ENHANCE_LEVEL > SingletonMonoBehaviour<PlayerManager>.Instance.level) {
                if(objectLock != null)
                    objectLock.SetActive(true);
            }

            return true;
        }

        void OnClick()
        {
            if(StaticData.Constants.OPEN_ENHANCE_LEVEL > SingletonMonoBehaviour<PlayerManager>.Instance.level) {
                StringBuilder builder = new StringBuilder();
                builder.Append("[e10702][");
                builder.Append(Locale.Locale.Localize("UI.Lobby.Enhance"));
                builder.Append("][-]");

                StringBuilder builder2 = new StringBuilder();
                builder2.Append("[e10702]");
                builder2.Append(Locale.Locale.Localize("UI.Status.Level"));
                builder2.Append(" ");
                builder2.Append(StaticData.Constants.OPEN_ENHANCE_LEVEL);
                builder2.Append("[-]");

                // Argument {0} is the bracketed, colored feature name and argument {1} is the
                // colored "Level N" text built above.
                string message = string.Format(Locale.Locale.Localize("UI.Tutorial.CloseButton.Enhance"), builder.ToString(), builder2.ToString());

                Popup.ShowPopup(Popup.PopupSetType.OneButton, "Root Panel", 600, 300, message, 200, "Enhance");
            } else {
                // 강화 화면으로 이동
                SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = itemSlot;

                // Any earlier EnhanceTab entry is removed first, so the Add below never runs with
                // a key that is already present.
                if(SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("EnhanceTab"))
                    SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("EnhanceTab");

                // Tells the enhance scene to open on its Enhance tab.
                SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("EnhanceTab", "Enhance");

                SceneLoader.Load(StaticData.StaticdataConstants.SCENE_ENHANCE, null, false, true);
            }
        }
    }
}
