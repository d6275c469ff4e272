/*
 * Holds the opal enhancement table loaded from an ItemExAbsorbOpalEnhancement XML root: a flat
 * list of chance and gold, cash and lapis costs for each step, with no lookup logic.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
    [System.Serializable]
    [XmlRootAttribute("ItemExAbsorbOpalEnhancement")]
    public class ItemExAbsorbOpalEnhancement
    {
        [System.Serializable]
        [XmlTypeAttribute("EnhancementData")]
        public class ItemExAbsorbOpalEnhancementData
        {
            [XmlElement("Probability")] public float probability;
            [XmlElement("Gold")] public int gold;
            [XmlElement("Cash")] public int cash;
            [XmlElement("Lapis")] public int lapis;
        }

        [XmlElement("StepData")] public List<ItemExAbsorbOpalEnhancementData> stepDataList;
    }
}
