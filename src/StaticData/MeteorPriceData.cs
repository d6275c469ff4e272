/*
 * Nests meteor price data read from XML. It holds a list of meteor identify entries, and each
 * entry holds price tables that map price category types to integer prices.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class MeteorPriceData
    {
        [Serializable]
        public class MeteorIdentify
        {
            [Serializable]
            public class MeteorPriceTable
            {
                [Serializable]
                public class CategoryPriceList
                {
                    [XmlElement("PriceCategoryType")]
                    public ItemData.PriceCategoryType PriceCategory;    // 파츠 타입
                    public int Price; // 비용
                }

                /// <summary>
                /// Each table lists its category prices as repeated CategoryPriceList elements,
                /// with no wrapping element.
                /// </summary>
                [XmlElement("CategoryPriceList")]
                public List<CategoryPriceList> MeteorCategoryPriceList;
            }

            [XmlElement("MeteorPriceTable")]
            public List<MeteorPriceTable> MeteorPriceTableList;
        }

        [XmlElement("MeteorIdentify")]
        public List<MeteorIdentify> MeteorIdentifyList;
    }
}
