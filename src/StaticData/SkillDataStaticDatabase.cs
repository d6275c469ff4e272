/*
 * Handles skill entries that share data during serialization. These are aliases, where the
 * dictionary key differs from the skill's Id, and children, whose ParentId is also a key in the
 * dictionary. Before serializing, such entries are swapped for skeleton SkillData that keep only
 * Id, ParentId and an empty skill list. Right after serializing, the real objects are put back
 * from replacedSkills. After deserializing, every entry whose ParentId is a key is pointed at its
 * parent's object, so the alias or child key shares that instance.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
    [Serializable]
    public class SkillDataStaticDatabase : OverridableStaticDatabase<SkillData>
    {
        [NonSerialized]
        private List<KeyValuePair<string, SkillData>> replacedSkills;

        private List<SkillData> GetChildSkillBase()
        {
            var childSkillList = new List<SkillData>();
            foreach (var skillData in dic.Values)
            {
                // A skill counts as a child only when its ParentId is non-empty and that id is
                // also a key in the dictionary.
                if (!String.IsNullOrEmpty(skillData.ParentId) && dic.ContainsKey(skillData.ParentId))
                {
                    childSkillList.Add(skillData);
                }
            }
            
            return childSkillList;
        }
        
        [System.Runtime.Serialization.OnSerializing]
        internal override void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            // The attribute on the base method calls this override once more; the entries are
            // already swapped then.
            if (replacedSkills != null) return;
            // Children are found, and swaps are gathered into a list, before dic is changed,
            // because a Dictionary cannot be modified while it is being enumerated.
            var childSkillList = GetChildSkillBase();
            replacedSkills = new List<KeyValuePair<string, SkillData>>();
            foreach (var pair in dic)
            {
                if (pair.Key != pair.Value.Id)
                {
                    replacedSkills.Add(pair);
                }
            }
            foreach (var childSkillData in childSkillList)
            {
                replacedSkills.Add(new KeyValuePair<string, SkillData>(childSkillData.Id, childSkillData));
            }
            foreach (var pair in replacedSkills)
            {
                dic.Remove(pair.Key);
                
                var skeleton = new SkillData();
                skeleton.Id = pair.Key;
                // An alias key gets ParentId set to the real Id, for example key "x2" holding Id
                // "x" gives a skeleton with ParentId "x". A child keeps its own ParentId.
                skeleton.ParentId = pair.Key != pair.Value.Id ? pair.Value.Id : pair.Value.ParentId;
                skeleton.skillList = new SkillBase[]{};

                dic.Add(skeleton.Id, skeleton);
            }
            
            base.OnSerializing(context);
        }

        [System.Runtime.Serialization.OnSerialized]
        private void RestoreReplacedSkills(System.Runtime.Serialization.StreamingContext context)
        {
            if (replacedSkills == null) return;
            foreach (var pair in replacedSkills)
            {
                // The indexer overwrites each skeleton with its original object under the same
                // key.
                dic[pair.Key] = pair.Value;
            }
            replacedSkills = null;
        }

        [System.Runtime.Serialization.OnDeserialized]
        internal override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // base runs first, so the dictionary is populated before children are resolved.
            base.OnDeserialized(context);
            
            var childSkillList = GetChildSkillBase();
            foreach (var childSkillData in childSkillList)
            {
                dic.Remove(childSkillData.Id);
                // Re-points the key at the parent's object. The skeleton {Id "x2", ParentId "x"}
                // becomes dic["x"], so "x2" and "x" share one instance.
                dic.Add(childSkillData.Id, dic[childSkillData.ParentId]);
            }
        }
    }
}
