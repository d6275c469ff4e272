using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 보상모드 결과
    /// </summary>
    [Serializable]
    public class RewardInfoModel
    {
        //해당 스테이지 보상 정보
        public Dictionary<string, StageInfo> stageRewardInfo;
    }

    /// <summary>
    /// 스테이지 보상 정보
    /// </summary>
    [Serializable]
    public class StageInfo
    {
        /// <summary>
        /// Reward state for one stage; both fields are codes.
        /// </summary>
        public int season;
        public int status;
    }

    /// <summary>
    /// 타임 이벤트 보상 모델
    /// </summary>
    [Serializable]
    public class RewardTimeEventModel
    {
        /// <summary>
        /// Reward value for the time event.
        /// </summary>
        public int timeReward;                // 타임 이벤트 보상
    }
}
