/*
 * Lists the meteor slot open conditions, each serialized as a MeteorOpenCondition item. The list
 * starts out empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    public class MeteorSlotData
    {
        [XmlArrayItem("MeteorOpenCondition")]
        public List<MeteorOpenCondition> MeteorSlotOpenList = new List<MeteorOpenCondition>();
    }
}
