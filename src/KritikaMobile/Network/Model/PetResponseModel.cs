/*
 * Result of pet combine, growth and acquisition requests, with a step that applies RequiredItems
 * to the client's managers. UpdateRequiredItems writes each required item's count into player
 * gold, account cash, or the inventory's key, character key or ticket, enhanced socket and
 * advanced enhanced socket counts; any other item is deleted from the inventory by id and returned
 * to the caller.
 */
using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 펫 조합, 성장,획득 결과
    /// </summary>
    [Serializable]
    public class PetResponseModel
    {
        public int PetSlotSize;
        public bool Success;
        public List<InventoryModel> RequiredItems;
        public InventoryModel GainItem;
        public long OldPetId;
        public long NewPetId;
        public long IngredientPetId;
        public long BasePetId;
        public List<InventoryModel> PetList;
        public List<long> RemovedPetList;
        public int SpentGold;
        public int AcquiredGold;
        public string TeamArenaCharacterId;
        public int MaoCoin;
        public bool Lock;

        /// <summary>
        /// The branches are checked in order, so an item matching an earlier one never reaches a
        /// later one. Null or empty RequiredItems gives an empty list.
        /// </summary>
        public List<InventoryModel> UpdateRequiredItems()
        {
            List<InventoryModel> deleteItemList = new List<InventoryModel>();

            if (RequiredItems.IsNullOrEmpty() == false)
            {
                foreach (InventoryModel item in RequiredItems)
                {
                    // Counts are set, not added, so item.count is taken as the new total.
                    if (item.itemId == StaticData.StaticdataConstants.GOLD)
                    {
                        SingletonMonoBehaviour<PlayerManager>.Instance.gold = item.count;
                    }
                    else if (item.itemId == StaticData.StaticdataConstants.CASH)
                    {
                        SingletonMonoBehaviour<AccountManager>.Instance.Cash = item.count;
                    }
                    else if (SingletonMonoBehaviour<InventoryManager>.Instance.IsKeyItemId(item.itemId))
                    {
                        SingletonMonoBehaviour<InventoryManager>.Instance.SetKeyCount(item.itemId, item.count);
                    }
                    else if (SingletonMonoBehaviour<InventoryManager>.Instance.IsCharacterKeyItem(item.itemId))
                    {
                        SingletonMonoBehaviour<InventoryManager>.Instance.SetCharacterKeyOrTicketCount(item.itemId, item.count);
                    }
                    //강화 소켓 재료는 삭제하지 않고 개수만 갱신
                    else if (InventoryManager.Instance.IsEnhancedSocketItemId(item.itemId) == true)
                    {
                        InventoryManager.Instance.SetEnhancedSocketCount(item.itemId, item.count);
                    }
                    else if(InventoryManager.Instance.IsAdvEnhancedSocketItemId(item.itemId))
                    {
                        InventoryManager.Instance.SetAdvEnhancedSocketCount(item.itemId, item.count);
                    }
                    else
                    {
                        // Only this branch removes an entry; the same item is collected for the
                        // return value.
                        SingletonMonoBehaviour<InventoryManager>.Instance.DeleteInventoryItem(item.id);
                        deleteItemList.Add(item);
                    }
                }
            }

            return deleteItemList;
        }
    }
}
