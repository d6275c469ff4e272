/*
 * Keeps a count for each stage buff alongside the base inventory of the stage-buff tab. Every name
 * in StageBuffNameList is seeded with 0, so each known buff has an entry. Add, UpdateItem and
 * UpdateAll keep the counts in step with incoming slots and server models. GetBuffCount treats a
 * missing id as 0, and Clear empties both the counts and the base inventory.
 */
using UnityEngine;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;

namespace Lobby.Inventory
{
    public class BuffInventoryController :  AbstractInventoryController
    {
        /// <summary>
        /// Maps a buff item id to its stack count.
        /// </summary>
        private Dictionary<string, int> buffDic = new Dictionary<string, int>();

        public BuffInventoryController() : base(ItemData.InventoryTabType.STAGE_BUFF_TAB)
        {
            foreach (string item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.StageBuffNameList)
            {
                buffDic.Add(item, 0);
            }
        }

        public override bool Add(SlotData buff, int part, bool sort)
        {
            if (buffDic.ContainsKey(buff.itemData.Id))
            {
                // StackCount is cast down to int for storage.
                buffDic[buff.itemData.Id] = (int)buff.StackCount;
            } else
            {
                buffDic.Add(buff.itemData.Id, (int)buff.StackCount);
            }
            return base.Add(buff, part, sort);
        }

        public override void UpdateItem(InventoryModel invenModel, bool sort)
        {
            base.UpdateItem(invenModel, sort);
            // The indexer set adds the id if it is missing, so an update for an unseeded buff
            // still gets recorded.
            buffDic[invenModel.itemId] = invenModel.count;
        }

        // 스테이지 버프만 업데이트
        public void UpdateAll(List<InventoryModel> invenModelList, bool partially)
        {
            // A partial update keeps existing counts and overwrites only the ids it carries; a
            // full one starts from empty.
            if(!partially)
                buffDic.Clear();

            // Reseeds any stage buff missing after a clear with 0.
            foreach (string item in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.StageBuffNameList)
            {
                if(!buffDic.ContainsKey(item))
                {
                    buffDic.Add(item, 0);
                }
            }
            foreach (InventoryModel invenModel in invenModelList)
            {
                // Only models with tabIndex 3 change counts; all others in the list are ignored.
                if (invenModel.tabIndex == 3)
                {
                    if (buffDic.ContainsKey(invenModel.itemId))
                    {
                        buffDic[invenModel.itemId] = invenModel.count;
                    }
                    else
                    {
                        buffDic.Add(invenModel.itemId, invenModel.count);
                    }
                }
            }
            // Called only after every count has been refreshed.
            SingletonMonoBehaviour<PlayerManager>.Instance.InitStageBuff();
        }

        public Dictionary<string, int> GetBuff()
        {
            // Returns the live dictionary, so changes made by a caller alter this controller's
            // counts.
            return buffDic;
        }
        // buff count
        public int GetBuffCount(string buffId)
        {

            if (buffDic.ContainsKey(buffId))
                return buffDic[buffId];
            return 0;
        }

        public override void Clear()
        {
            // Leaves no seeded names behind; they come back on the next UpdateAll, while
            // GetBuffCount still returns 0 in the meantime.
            buffDic.Clear();
            base.Clear();
        }
    }
}
