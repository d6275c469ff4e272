/*
 * Plain price data filled by the XML serializer: a list of tables, each giving a price for each
 * price category, with no lookup logic.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class ItemPriceTableData
    {
        [Serializable]
        public class ItemPriceTable
        {
            [Serializable]
            public class PriceTable
            {
                [XmlElement("PriceCategoryType")]
                public ItemData.PriceCategoryType PriceCategory;
                public int Price;
            }
 
            [XmlElement("CategoryPriceList")]
            public List<PriceTable> CategoryPriceList;
        }
 
        public List<ItemPriceTable> ItemLevelPriceList;
    }
}
