/*
 * Counts equipped socket items in the SOCKET part that match SocketId with at least EnhanceLevel
 * enhancement. The count is rebuilt on each check.
 */
using System;
using KritikaMobile.Network.Model;
using Lobby.Inventory;

namespace StaticData.GuideMissionCondition
{
    [Serializable]
    public class SocketEquip : Base
    {
        public string SocketId;
        public int EnhanceLevel;

        public override bool IsDone(ref int current)
        {
            int result = 0;
            var sockets = InventoryManager.Instance.GetEquippedSocketList();
            foreach (var socket in sockets)
            {
                // The part test keeps items in other parts out of the count, even when their Id
                // matches.
                if (socket.Part == ItemData.Equip.PartType.SOCKET &&
                    socket.itemData.Id == SocketId &&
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
            return string.Format(Locale.Locale.Localize("UI.GuideMission.Condition.Socket.Equip"), Max, current, EnhanceLevel,
                Locale.Locale.Localize("UI.Common." + SocketId));
        }
    }
}
