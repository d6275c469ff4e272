/*
 * Lists the socket slots, each carrying the condition that opens it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class SocketInvenData
    {
        [XmlElement("SocketSlotData")]
        public List<SocketSlotData> SocketSlotDataList;
    }
}
