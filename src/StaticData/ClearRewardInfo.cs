/*
 * Holds a static reward for clearing. It has flat experience, gold and cash amounts, a list of
 * stage licenses that each pair a stage id with a difficulty, and a list of item id and count
 * pairs.
 */
using System.Collections.Generic;

namespace StaticData
{
    [System.Serializable]
    public class ClearRewardInfo : IStaticData
    {
        /// <summary>
        /// Nothing is derived after loading, so every field stays as it was read.
        /// </summary>
        public override void Postprocess()
        {

        }

        [System.Serializable]
        public class License
        {
            public string StageId;
            public StageData.StageDifficultyType Difficulty;
        }

        [System.Serializable]
        public class Item
        {
            public string ItemId;
            public int Count;
        }

        public int Exp;
        public int Gold;
        public int Cash;

        public List<License> Licenses;
        public List<Item> Items;
    }
}
