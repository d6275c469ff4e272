/*
 * Wraps one socket slot's open condition for XML serialization.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class SocketSlotData
    {
        [XmlElement("SocketOpenCondition")]
        public SocketOpenCondition SocketOpenCondition;
    }
}
