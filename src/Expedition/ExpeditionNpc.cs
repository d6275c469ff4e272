/*
 * Models one expedition NPC by its rank, level, current and maximum hit points, and two
 * attributes. The constructor looks up hit points in the static level-status table for that rank.
 * SetAttribute converts attribute names into NpcAttribute values.
 */
using UnityEngine;
using KritikaMobile.Network.Model;
using StaticData;
using System;

namespace Expedition
{
    public class ExpeditionNpc
    {
        public int hp;
        public int currentHp;
        public NpcData.NPCRankType rank;
        public int level;
        public NpcAttribute attribute1;
        public NpcAttribute attribute2;

        public ExpeditionNpc(NpcData.NPCRankType rankType, int level)
        {
            rank = rankType;
            this.level = level;
            // InitHp reads rank and level, so both must be assigned before this call.
            InitHp();
        }

        public void SetAttribute(string attr1, string attr2)
        {
            this.attribute1 = ToEnum(attr1);
            this.attribute2 = ToEnum(attr2);
        }

        public NpcAttribute ToEnum(string attr)
        {
            // Enum.Parse is case-sensitive and throws on a name that NpcAttribute does not define.
            return (NpcAttribute)Enum.Parse(typeof(NpcAttribute), attr);
        }

        private void InitHp()
        {
            var rankType = rank.ToString();
            // Levels start at 1, so level N reads list entry N-1. If a rank has four entries,
            // level 5 gives 4 <= 4, and both hit point fields become 0.
            if (StaticDataManager.Instance.npcLevelStatusInfo[rankType].StatusList.Count <= level - 1)
            {
                currentHp = hp = 0;
                return ;
            }
            currentHp = hp = (int)StaticDataManager.Instance.npcLevelStatusInfo[rankType].StatusList[level -1].HealthPoint;
        }
    }
}
