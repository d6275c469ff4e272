using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class GambleBoxData
    {
        /// <summary>
        /// Each GambleBox element in the XML becomes one entry; the list stays null when the data
        /// has none.
        /// </summary>
        [XmlElement("GambleBox")]
        public List<GambleBox> GambleBoxList;
    }
    [Serializable]
    public class GambleBoxItem
    {
        /// <summary>
        /// Weight is a relative chance among the items of the same box, not a percentage.
        /// </summary>
        public string ItemId;
        public int Count;
        public int Weight;
    }
    /// <summary>
    /// 뽑기/제작/펫 소환 상자 하나. 보상은 ItemDropRuleIdList 의 ItemDropRule 에서 나온다.
    /// </summary>
    [Serializable]
    public class GambleBox
    {
        public enum GambleBoxType
        {
            GAMBLE = 0,
            RANDOM_BOX = 1,
            MAKING = 2,
            SUMMON_PET = 3,
            MAKING_EXSUPERIOR_PET = 4,
        }

        // 이름이 스테이지 보상 이미지 경로(RewardImagePath)로도 쓰인다
        public enum GambleBoxLevel
        {
            Bronze = 0,
            Silver = 1,
            Golden = 2,
            Special = 3,
        }

        [XmlAttribute("Id")]
        public string Id;
        public GambleBoxType GambleType;
        public int RequiredGold;
        public int RequiredCash;
        /// <summary>
        /// 열쇠/티켓 아이템 Id 와 그 개수.
        /// </summary>
        public string RequiredItemId;
        public int RequiredItemCount;
        /// <summary>
        /// 제작에 재료로 드는 펫 아이템 Id (MAKING_EXSUPERIOR_PET).
        /// </summary>
        public string RequiredPet;
        [XmlArray("ItemDropRuleIdList")]
        [XmlArrayItem("ItemDropRuleId")]
        public List<string> ItemDropRuleIdList;
    }
}
