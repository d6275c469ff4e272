/*
 * Holds two set-bonus tables loaded from an ItemSetEffect XML root. One pairs enhance-level
 * thresholds with a flat attack power value; the other pairs ExSuperior item counts with an attack
 * power rate. Each table is wrapped in its own element, and the types do no lookup themselves.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    [System.Serializable]
    [XmlRootAttribute("ItemSetEffect")]
    public class ItemSetEffect
    {
        [System.Serializable]
        public class EnhanceLevelSet
        {
            [XmlElement("Level")] public int level;
            [XmlElement("AttackPower")] public int attackPower;
        }

        [System.Serializable]
        [XmlTypeAttribute("EnhanceLeveList")]
        public class EnhanceLevelSetEffect
        {
            [XmlElement("EnhanceLevelSet")] public List<EnhanceLevelSet> enhanceLevelSetList;
        }

        [System.Serializable]
        public class ExSuperiorCountSet
        {
            [XmlElement("Count")] public int count;
            [XmlElement("AttackPowerRate")] public float attackPowerRate;
        }

        [System.Serializable]
        [XmlTypeAttribute("ExSuperiorCountList")]
        public class ExSuperiorCountSetEffect
        {
            [XmlElement("ExSuperiorCountSet")] public List<ExSuperiorCountSet> exSuperiorCountSetList;
        }

        [XmlElement("EnhanceLevelList")] public EnhanceLevelSetEffect enhanceLevelSetEffect;
        [XmlElement("ExSuperiorCountList")] public ExSuperiorCountSetEffect exSuperiorCountSetEffect;
    }
}
