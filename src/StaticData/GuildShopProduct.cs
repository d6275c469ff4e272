using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 길드 상점 상품 한 개. AdditionalCashList 는 구매 횟수(0부터)별 추가 캐시이며 9999 는 구매 불가.
    /// </summary>
    [Serializable]
    public class GuildShopProduct
    {
        [XmlAttribute("Id")]
        public string Id;

        public string ItemId;

        // 한 번 살 때 받는 아이템 수
        public int Count = 1;

        public string DropRuleId;

        public int EnhanceLevel;

        public int Gsp;

        [XmlArray("AdditionalCashList")]
        [XmlArrayItem("Cash")]
        public List<int> AdditionalCashList = new List<int>();

        // 재구매 대기 시간(시간 단위), 9999 는 재구매 불가
        public int CoolTimeHour;

        public int RequiredGuildLevel;
    }
}
