/*
 * Maps one LinkedSkill XML element: a command, start, end and change times, a start action id, a
 * skill id, flags for skill type and grouping, and a list of exception ids.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlTypeAttribute("LinkedSkill")]
    public class LinkedSkill
    {
        /// <summary>
        /// SkillGroup.Postprocess uses this value as its dictionary key, so it must be non-null and
        /// unique within a group.
        /// </summary>
        [XmlElementAttribute("Command")]
        public string command;

        [XmlElementAttribute("StartTime")]
        public float startTime;

        [XmlElementAttribute("EndTime")]
        public float endTime;

        [XmlElementAttribute("ChangeTime")]
        public float changeTime;

        [XmlElementAttribute("StartActionId")]
        public string startActionId;

        [XmlElementAttribute("SkillId")]
        public string skillId;

        [XmlElementAttribute("IsSkillType")]
        public bool isSkillType;

        [XmlElementAttribute("IsGroup")]
        public bool isGroup;

        /// <summary>
        /// Read from ExceptionId items inside an ExceptionIdList wrapper element.
        /// </summary>
        [XmlArrayAttribute("ExceptionIdList")]
        [XmlArrayItemAttribute("ExceptionId")]
        public List<string> exceptionIdList;
    }
}
