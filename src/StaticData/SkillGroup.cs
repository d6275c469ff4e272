/*
 * Reads LinkedSkill elements placed directly under the SkillGroup root, with no wrapper.
 * Postprocess then indexes them by command into linkedSkillDic for lookup.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    [System.Serializable]
    [XmlTypeAttribute("SkillGroup")]
    [XmlRootAttribute("SkillGroup")]
    public class SkillGroup : IStaticData
    {
        [XmlElementAttribute("LinkedSkill")]
        public List<LinkedSkill> linkedSkillList;

        [XmlIgnoreAttribute]
        public Dictionary<string, LinkedSkill> linkedSkillDic = new Dictionary<string, LinkedSkill>();

        /// <summary>
        /// 後処理
        /// </summary>
        public override void Postprocess()
        {
            if (linkedSkillList != null)
            {
                foreach (var linkedSkill in linkedSkillList)
                {
                    // Add throws on a duplicate or null command, and the dictionary is not cleared
                    // first. Commands must therefore be unique, and Postprocess must run only once
                    // per instance.
                    linkedSkillDic.Add(linkedSkill.command, linkedSkill);
                }
            }
        }
    }
}
