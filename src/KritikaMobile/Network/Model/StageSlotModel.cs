using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스테이지 슬롯
    /// </summary>
    [Serializable]
    public class StageSlotModel
    {
        public string itemId;         //아이템 아이디    
        /// <summary>
        /// Expected time the reward finishes.
        /// </summary>
        public long rewardTime;     //보상 완료 예상 시간
    }
}
