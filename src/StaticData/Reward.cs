using System.Xml.Serialization;

namespace StaticData
{
    #region 報酬
    /// <summary>
    /// 報酬
    /// </summary>
    [System.Serializable]
    public class Reward
    {
        #region アイテム報酬
        /// <summary>
        /// アイテム報酬
        /// </summary>
        [System.Serializable]
        public class Item
        {
            public string ItemId;
            public int Count;
        }
        #endregion

        public int Exp;
        public int Gold;
        public int Cash;
        /// <summary>
        /// Starts empty so a reward with no Item elements can be iterated without a null check.
        /// </summary>
        public Item[] Items = new Item[0];
        /// <summary>
        /// 메인 퀘스트: 이 퀘스트를 마치면 받을 수 있게 되는 다음 퀘스트 id.
        /// </summary>
        public string NextQuestId;
    }
    #endregion
}
