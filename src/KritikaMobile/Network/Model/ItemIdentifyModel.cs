/*
 * Identify entry pairing a status name with a float value; XmlElement attributes map the fields to
 * StatusName and Value elements, and Clone copies both fields.
 */
using System;
using System.Xml.Serialization;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 감정 정보
    /// </summary>
    [Serializable]
    public class ItemIdentifyModel
    {
        [XmlElement(ElementName = "StatusName")]
        public string statusName;
        [XmlElement(ElementName = "Value")]
        public float value;

        public ItemIdentifyModel Clone()
        {
            return new ItemIdentifyModel { statusName = statusName, value = value };
        }
    }
}
