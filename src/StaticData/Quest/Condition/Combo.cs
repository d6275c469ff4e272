/*
 * XML-mapped static data for a combo condition; its Count property re-exposes the base count.
 */
namespace StaticData.Quest.Condition
{
    [System.Xml.Serialization.XmlType("Combo")]
    public class Combo : Base
    {
        public int DesiredCombo;
        public new int Count { get { return base.Count; } set { base.Count = value; } }
    }
}
