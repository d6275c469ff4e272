/*
 * Counts opals that are socketed into equipped ear, neck or finger items and that match OpalId
 * with at least EnhanceLevel enhancement. It first gathers the socket ids held by those
 * accessories, then checks the equipped socket list against them.
 */
using System;
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class OpalEquip : Base
    {
        public string OpalId;
        public int EnhanceLevel;

        public override bool IsDone(ref int current)
        {
            int result = 0;
            var sockets = InventoryManager.Instance.GetEquippedSocketList();
            var opalUniqueIds = new List<Int64>();
            var equips = InventoryManager.Instance.GetEquippedItems(ItemData.InventoryTabType.EQUIPMENT_TAB);
            foreach (var e in equips)
            {
                if (e.itemData.EquipInfo.Part == ItemData.Equip.PartType.EAR ||
                    e.itemData.EquipInfo.Part == ItemData.Equip.PartType.NECK ||
                    e.itemData.EquipInfo.Part == ItemData.Equip.PartType.FINGER)
                {
                    // A zero gemSocketItemId is skipped and adds nothing to the list.
                    if (e.gemSocketItemId != 0)
                    {
                        opalUniqueIds.Add(e.gemSocketItemId);
                    }
                }
            }
            foreach (var socket in sockets)
            {
                // A socket counts only if an equipped accessory holds its UniqueId; opals held by
                // other parts are ignored.
                if (opalUniqueIds.Contains(socket.UniqueId) &&
                    socket.itemData.Id == OpalId &&
                    socket.enhanceLevel >= EnhanceLevel)
                {
                    result++;
                }
            }
            // Overwrites the caller's counter with the fresh count.
            current = result;
            return result >= Max;

        }
        public override string Localize(int current)
        {
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Socket.OpalEquip"), Max, current, EnhanceLevel,
                Locale.Locale.Localize("Shop.Product.Socket.Opal." + OpalId));
        }
    }
}
