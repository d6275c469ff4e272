/*
 * XML-mapped static data for a time-attack condition, with the limit in Seconds.
 */
namespace StaticData.Quest.Condition
{
    [System.Xml.Serialization.XmlType("TimeAttack")]
    public class TimeAttack : Base
    {
        public int Seconds;
    }
}
