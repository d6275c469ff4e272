using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 서버와 맞춰야 하는 가격, 레벨 같은 상수들. 목록은 등급(ItemGrade)이나 횟수를 인덱스로 읽는다.
    /// </summary>
    [Serializable]
    [XmlRoot("ConstantsData")]
    public class ConstantsData
    {
        public enum MaoCoinType
        {
            ItemReCombine,
            ItemReEvaluate,
            MeteorIdentify,
            PetReborn,
        }

        // 수호신의 지원 골드 가격
        public int MaoSupportGoldPrice;

        // 투기장 티켓 x2, x3, x5 사용이 열리는 VIP 레벨
        public int ArenaX2VipLevel;
        public int ArenaX3VipLevel;
        public int ArenaX5VipLevel;

        public int BlackMarketRefreshCash;

        public int ExSuperiorEnchantRingManufactureCost;

        public int SuperAwakenPointMissionAllCompletePoint;

        // 펫 강화 레벨(1부터)별 이펙트 경로, [강화 레벨 - 1]
        [XmlArray("PetEnhanceEffectList")]
        [XmlArrayItem("Path")]
        public List<string> PetEnhanceEffectList = new List<string>();

        // 합성 등급별 재료 캐시
        [XmlArray("CombineMaterialCashList")]
        [XmlArrayItem("Cash")]
        public List<int> CombineMaterialCashList = new List<int>();

        // 메테오 등급별 판매 가격
        [XmlArray("MeteorSellPriceList")]
        [XmlArrayItem("Price")]
        public List<int> MeteorSellPriceList = new List<int>();

        // 암시장 4번째 슬롯부터의 개방 캐시
        [XmlArray("BlackMarketSlotPriceList")]
        [XmlArrayItem("Cash")]
        public List<int> BlackMarketSlotPriceList = new List<int>();

        // 펫 환생 등급별 캐시
        public CashList petRebornCashList = new CashList();

        // 팀 아레나 상대 새로고침 횟수별 캐시
        public CashList teamArenaRefreshPriceList = new CashList();

        public MaoCoin maoCoin = new MaoCoin();

        [Serializable]
        public class CashList
        {
            [XmlElement("Cash")]
            public List<int> cashList = new List<int>();
        }

        [Serializable]
        public class MaoCoin
        {
            [XmlElement("MaoCoinSection")]
            public List<MaoCoinSection> maoCoinSectionList = new List<MaoCoinSection>();
        }

        /// <summary>
        /// 마오 코인 가격 한 줄: 종류, 등급, 회차(1부터)별 개수.
        /// </summary>
        [Serializable]
        public class MaoCoinSection
        {
            [XmlAttribute("Type")]
            public MaoCoinType Type;

            [XmlAttribute("Grade")]
            public ItemData.ItemGrade Grade;

            [XmlAttribute("Round")]
            public int Round;

            [XmlAttribute("Count")]
            public int Count;
        }
    }
}
