/*
 * Pet status settings for one item grade, read from XML. They hold a status count, a list of
 * status types, a gamble box id for combining, and a list of per-level data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    public class PetStatusData : IStaticData
    {
        public override void Postprocess()
        {
        }

        [XmlElement("ItemGrade")]          public ItemData.ItemGrade                               itemGrade;
        [XmlElement("StatusCount")]        public int                                              statusCount;
        [XmlArray("StatusTypeList")]       public List<ItemIdentify.StatusType>                    statusTypeList;
        [XmlElement("CombineGambleBoxId")] public string                                           combineGambleBoxId;
        /// <summary>
        /// The level entries sit inside a PetLevelDataList wrapper, and each entry is an element
        /// named PetLevelData.
        /// </summary>
        [XmlArray("PetLevelDataList"), XmlArrayItem("PetLevelData")]
        public List<PetLevelData>          petLevelDataList;
    }
}
