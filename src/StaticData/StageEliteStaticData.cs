/*
 * Adds the equipment part type a stage drops to the stage data; it is loaded through the base
 * class XmlInclude and reached via AsElite.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
    [Serializable]
    [XmlType("StageEliteStaticData")]
    public class StageEliteStaticData : StageStaticData
    {
        [XmlElement("DropPart")]
        public ItemData.Equip.PartType dropPart;

        public StageEliteStaticData()
            : base()
        {
        }

        public override void Postprocess()
        {
        }
    }
}
