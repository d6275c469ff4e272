using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스킬 슬롯 설정
    /// </summary>
    [Serializable]
    public class SetSlotModel
    {
        /// <summary>
        /// Slot ids; the list starts empty.
        /// </summary>
        public List<string> slots = new List<string>();
    }
}
