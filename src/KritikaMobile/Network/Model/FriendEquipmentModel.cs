/*
 * Serializable record of a friend's equipped item: item id, equip part, enhance level and identify
 * info.
 */
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class FriendEquipmentModel
    {
        public string itemId;
        public int equipPart;
        public short enhanceLevel;
        public List<ItemIdentifyModel> identifyInfo;       // 아이템 감정 정보
    }
}
