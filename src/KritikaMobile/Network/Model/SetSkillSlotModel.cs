using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스킬 슬롯 설정
    /// </summary>
    [Serializable]
    public class SetSkillSlotModel
    {
        /// <summary>
        /// Skill slots of the active set.
        /// </summary>
        public List<string> slots;                              //스킬 슬롯
        /// <summary>
        /// Skill lists for each slot set; each inner list is one set.
        /// </summary>
        public List<List<string>> skillSlotLists;               //슬롯 세트별 스킬 목록
        /// <summary>
        /// Last skill slot used.
        /// </summary>
        public int lastSkillSlot;                               //마지막 스킬 슬롯
    }
}
