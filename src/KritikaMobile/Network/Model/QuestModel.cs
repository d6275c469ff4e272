using System;
using StaticData;

namespace KritikaMobile.Network.Model
{
    [Serializable]
    public class QuestCompleteModel
    {
        /// <summary>
        /// Account totals after the reward.
        /// </summary>
        public AccountModel accountModel;                       //어카운트 정보 보상 지급에 따른 골드, 캐시등의 수량반영
        public CharacterModel updatedCharacterInfo;             //캐릭터 정보 보상 지급에 따른 경험치 수량반영
        /// <summary>
        /// Ids of reward items that did not fit.
        /// </summary>
        public System.Collections.Generic.List<string> overflowItemIdList;         //초과 아이템 사유
        public System.Collections.Generic.List<InventoryModel> addedItemList;      //보상된 아이템 모델

        /// <summary>
        /// -1 marks a value the server did not send.
        /// </summary>
        public int missionCount = -1;           //미션 진행도
        /// <summary>
        /// -1 marks no next mission start time.
        /// </summary>
        public long nextMissionStart = -1;      //다음 미션 시작일

    }

    /// <summary>
    /// 일일, 주간, 메인 퀘스트 리턴 모델
    /// </summary>
    [Serializable]
    public class QuestStateModel
    {
        /// <summary>
        /// 퀘스트 완료 ID
        /// </summary>
        public string questId;
        /// <summary>
        /// Category of the quest.
        /// </summary>
        public QuestCategory questType;             //퀘스트 타입
        public int questStatus;                       //퀘스트 상태
        public long count;                          //진행 횟수
        /// <summary>
        /// MemberwiseClone makes a shallow copy; all fields here are value types or strings.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }
    }
}
