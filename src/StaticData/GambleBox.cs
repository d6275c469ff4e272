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
}
