/*
 * Collects, for one season class at one character level, the attack-power-rate bonuses that season
 * skills give to the class's own skills, plus the ids of its instant or untyped season skills.
 * Instances are built only through NewInstance, which reads the season class table, chooses the
 * first level band containing the character level and fills the modifier dictionary. GetModifier
 * then returns the bonus for a skill id, or 0 when none applies.
 */
using System.Collections.Generic;
using KritikaMobile;
using StaticData;
using static StaticData.ClassData;
using StaticData.Quest;
using KritikaMobile.Network.Model;
using Locale;

/// <summary>
/// 시즌 클래스의 시즌 특화 보정치만을 반영함
/// </summary>
public class SeasonSkillModifier {
    private ClassType _classType;
    private Dictionary<string, float> _modifier = new Dictionary<string, float>();

    private SeasonSkillModifier() {
    }

    public ClassType classType {
        get { return _classType; }
    }

    public int skillLevel { get; private set; }

    public List<string> skillList { get; private set; }

    /// <summary>
    /// With no season info or no pros list, an instance with an empty skill list and no modifiers
    /// is returned.
    /// </summary>
    public static SeasonSkillModifier NewInstance(ClassType classType, int charLevel) {
        SeasonSkillModifier instance = new SeasonSkillModifier();
        instance._classType = classType;
        instance.skillList = new List<string>();

        StaticData.SeasonClassInfo seasonClassInfo =
            SingletonMonoBehaviour<StaticDataManager>.Instance.seasonClassData.GetByClassType(classType);

        if (seasonClassInfo == null || seasonClassInfo.prosList == null) {
            return instance;
        }

        foreach (StaticData.SeasonClassPros proInfo in seasonClassInfo.prosList) {
            // The level band is inclusive at both ends: minLevel 10 and maxLevel 20 accept levels
            // 10 through 20.
            if (proInfo == null || proInfo.skillIdList == null || proInfo.minLevel > charLevel ||
                proInfo.maxLevel < charLevel) {
                continue;
            }
            // The table's skill level is made zero-based because AddModifier uses it as an index
            // into skillInfoPerLevelList: skillLevel 3 reads entry 2.
            instance.skillLevel = proInfo.skillLevel - 1;

            foreach (string skillId in proInfo.skillIdList) {
                // Skill ids absent from the "SeasonClass" skill table are skipped without error.
                if (!SingletonMonoBehaviour<StaticDataManager>.Instance.skill["SeasonClass"]
                    .IsContain(skillId)) {
                    continue;
                }

                StaticData.SkillBase skillBase =
                    SingletonMonoBehaviour<StaticDataManager>.Instance.skill["SeasonClass"]
                    .Get(skillId);

                instance.AddModifier(skillBase.AsSkillOpal(), instance.skillLevel);

                // Only INSTANT and NONE skills are listed in skillList; any skill that passed the
                // table check still goes through AddModifier first.
                if (skillBase.skillType == SkillBase.SkillType.INSTANT || skillBase.skillType == SkillBase.SkillType.NONE) {
                    instance.skillList.Add(skillId);
                }
            }
            // Only the first band that matches and has a skill list is used; later bands are
            // ignored even if they would also match.
            break;
        }

        return instance;
    }

    /// <summary>
    /// Unknown skill ids return 0, so callers can treat the result as an additive rate with no
    /// presence check.
    /// </summary>
    public float GetModifier(string skillId) {
        return _modifier.ContainsKey(skillId) ? _modifier[skillId] : 0f;
    }

    private void AddModifier(SkillOpal skill, int level) {
        // Only MOD_SKILL_APR skills whose target skill belongs to this class add a value; anything
        // else is ignored.
        if (skill != null && skill.skillType == SkillBase.SkillType.MOD_SKILL_APR && skill.targetSkill != null &&
            _classType.IsClassOf(skill.targetSkill.classTypeName)) {
            float val = skill.skillInfoPerLevelList[level].skillModInfo.additionalAttackPowerRate;
            // Per target skill the larger rate is kept: 0.2 then 0.1 leaves 0.2, and 0.1 then 0.2
            // leaves 0.2.
            if (_modifier.ContainsKey(skill.targetSkill.skillId) && _modifier[skill.targetSkill.skillId] > val) {
                return;
            }

            _modifier[skill.targetSkill.skillId] = val;
        }
    }
};
