/*
 * Holds the guild shop's products, read from a ProductList element of Product entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class GuildShopData
    {
        [XmlArray("ProductList")]
        [XmlArrayItem("Product")]
        public List<GuildShopProduct> ProductList = new List<GuildShopProduct>();
    }
}
