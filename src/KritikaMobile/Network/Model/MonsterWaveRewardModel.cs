using System;
using System.Collections.Generic;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 몬스터 물결 포인트보상
    /// </summary>
    [Serializable]
    public class MonsterWaveRewardModel
    {
        /// <summary>
        /// A single reward entry for a wave checkpoint.
        /// </summary>
        [Serializable]
        public class RewardModel
        {
            public string itemId;             //아이템 아이디
            public int count;                 //보상 개수           
            public int enhanceLevel;          //강화 레벨
        }

        /// <summary>
        /// Rewards given for checkpoints that were reached.
        /// </summary>
        public List<RewardModel> rewardList;

        public CharacterModel updatedCharacterInfo;
        public List<string> overflowItemIdList;
        /// <summary>
        /// Account totals after the reward, such as gold and cash.
        /// </summary>
        public AccountModel accountModel;                     //어카운트 정보 보상 지급에 따른 골드, 캐시등의 수량반영


        public int currentPoint;          //현재 포인트
        /// <summary>
        /// Number of checkpoints cleared.
        /// </summary>
        public int clearedCount;          //클리어한 체크포인트
    }
}
