/*
 * Maps one LinkedAction XML element to a command string, start, end and change times, a next
 * action id and a group flag, with no logic of its own.
 */
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlTypeAttribute("LinkedAction")]
    public class LinkedAction
    {
        [XmlElementAttribute("Command")]
        public string command;

        [XmlElementAttribute("StartTime")]
        public float startTime;

        [XmlElementAttribute("EndTime")]
        public float endTime;

        [XmlElementAttribute("ChangeTime")]
        public float changeTime;

        [XmlElementAttribute("NextActionId")]
        public string nextActionId;

        [XmlElementAttribute("IsGroup")]
        public bool isGroup;
    }
}
