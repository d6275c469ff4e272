/*
 * Socket carving button for equipment whose part allows carving and which is not in the ENCHANT
 * group. It shows a lock overlay below the unlock level, and on click opens the enhance scene on
 * the socket carving tab.
 */
using UnityEngine;

public class PopupItemInfoButton_SocketCarving : PopupItemInfo.IPopupItemInfoModule
{
    [SerializeField]
    GameObject objectLock;
    Lobby.Inventory.SlotData itemSlot;

    public override bool Init(Lobby.Inventory.SlotData _itemSlot)
    {
        itemSlot = _itemSlot;
        // The null check on EquipInfo comes first, so the || chain stops before Part or Group are
        // read on an item without equip info.
        if (itemSlot.itemData.EquipInfo == null || !StaticData.ItemData.IsSocketCarvingAvailable(itemSlot.itemData.EquipInfo.Part) || itemSlot.itemData.EquipInfo.Group == StaticData.ItemData.Equip.EquipmentGroup.ENCHANT)
            return false;

        // Being under the level only adds the lock overlay; Init still returns true.
        if (StaticData.Constants.OPEN_SOCKETCARVING_LEVEL > PlayerManager.Instance.level)
        {
            if (objectLock != null) objectLock.SetActive(true);
        }

        return true;
    }

    void OnClick()
    {
        if (itemSlot.itemData == null || itemSlot.itemData.EquipInfo == null)
            return;

        SingletonMonoBehaviour<InventoryManager>.Instance.invenSelectedItem = itemSlot;
        // Any earlier EnhanceTab entry is removed first so the Add below never meets an existing
        // key.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.ContainsKey("EnhanceTab"))
            SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Remove("EnhanceTab");
        SingletonMonoBehaviour<PlayerManager>.Instance.temporarySceneInitValues.Add("EnhanceTab", "SocketCarving");
        SceneLoader.Load(StaticData.StaticdataConstants.SCENE_ENHANCE);
    }
}
