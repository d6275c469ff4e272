using System;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class SkillDataStaticDatabase : OverridableStaticDatabase<SkillData>
    {
        /// <summary>
        /// A child skill has a non-empty ParentId that is also a key in this table; a ParentId
        /// naming no entry leaves the skill treated as standalone.
        /// </summary>
        private List<SkillData> GetChildSkillBase()
        {
            var childSkillList = new List<SkillData>();
            foreach (var skillData in dic.Values)
            {
                if (!String.IsNullOrEmpty(skillData.ParentId) && dic.ContainsKey(skillData.ParentId))
                {
                    childSkillList.Add(skillData);
                }
            }
            
            return childSkillList;
        }
        
        /// <summary>
        /// Before writing, each child entry is swapped for a skeleton holding only Id, ParentId and
        /// an empty skill list, so the parent's skills are not written twice.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        internal override void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            var childSkillList = GetChildSkillBase();
            // The child list is built first; entries are removed and added only after that, so the
            // dictionary is not changed while it is being enumerated.
            foreach (var childSkillData in childSkillList)
            {
                dic.Remove(childSkillData.Id);
                
                var skeleton = new SkillData();
                skeleton.Id = childSkillData.Id;
                skeleton.ParentId = childSkillData.ParentId;
                skeleton.skillList = new SkillBase[]{};

                dic.Add(skeleton.Id, skeleton);
            }
            
            base.OnSerializing(context);
        }

        /// <summary>
        /// The base class loads the table first; after that each child key is pointed at its
        /// parent's SkillData object.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            base.OnDeserialized(context);
            
            var childSkillList = GetChildSkillBase();
            foreach (var childSkillData in childSkillList)
            {
                dic.Remove(childSkillData.Id);
                // The child Id now maps to the parent's SkillData object itself, so the child's
                // own Id and ParentId are no longer reachable through this table.
                dic.Add(childSkillData.Id, dic[childSkillData.ParentId]);
            }
        }
    }
}
