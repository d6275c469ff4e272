/*
 * Absorb entry pairing an equipment category with a value; the XmlElement attributes map the
 * fields to EquipmentCategory and Value elements, and Clone copies both fields.
 */
using System;
using System.Xml.Serialization;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 흡수 정보
    /// </summary>
    [Serializable]
    public class ItemAbsorbModel
    {
        [XmlElement(ElementName = "EquipmentCategory")]
        public string equipmentCategory;
        [XmlElement(ElementName = "Value")]
        public int value;

        public ItemAbsorbModel Clone()
        {
            return new ItemAbsorbModel { equipmentCategory = equipmentCategory, value = value };
        }
    }
}
