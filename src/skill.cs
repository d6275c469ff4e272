/*
 * Holds the runtime state of one learned skill: its level, its cooldown timers and, for event-type
 * skills, whether its triggered effect is applied. Active skills go through IsUsable and Use,
 * which check level, cooldown and mana, then start the cooldown and spend mana. Event and unique
 * passive skills are driven by Update each frame, which ticks the timers and, through the
 * activation checker, adds or removes the skill's states on the owner under one key per skill. The
 * remaining members read base cooldowns from the static table or extend buff durations.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Skill
{
    public StaticData.Skill SkillData;
    public int Level;
    public float activationCooltime;

    /// <summary>
    /// used stops a non-repeating trigger from firing again until a reset, needReset marks that a
    /// reset check is pending, and isActive tracks whether the skill's states are applied.
    /// </summary>
    private bool used, needReset, isActive;
    public SecureTypeForUnity.SecureFloat CoolDown = 0f;

    /// <summary>
    /// Level is clamped down to the number of per-level entries. A level of 0 is kept and means not
    /// learned; every entry point checks for it before touching levelInfo.
    /// </summary>
    public Skill(StaticData.Skill SkillData, int Level)
    {
        this.SkillData = SkillData;
        if (SkillData.skillInfoPerLevelList.Length < Level)
            this.Level = SkillData.skillInfoPerLevelList.Length;
        else
            this.Level = Level;
    }

    private float _bonusApr = 0;
    public float bonusApr
    {
        get
        {
            return _bonusApr;
        }
        set
        {
            _bonusApr = value;
        }
    }

    public bool IsUsable(ObjectBase objectBase)
    {
        if (Level == 0)
        {
            return false;
        }

        if (CoolDown > 0f)
        {
            return false;
        }

        if (SkillData.skillInfoPerLevelList.Length < Level)
        {
            return false;
        }

        if (objectBase.CurrentManaPoint < ConsumeMp(objectBase))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Scales the cooldown by the owner's reduction, floored at zero: a 10-second cooldown with 0.3
    /// reduction gives 7, and a reduction above 1 gives 0.
    /// </summary>
    float SkillCooldown(ObjectBase objectBase)
    {
        float cdr = (1 - objectBase.CooldownReduction);
        if (cdr < 0)
        {
            cdr = 0;
        }
        return levelInfo.cooldown * cdr;
    }

    /// <summary>
    /// Mana cost after reduction, rounded down: a cost of 25 with 0.1 reduction gives 22.5, which
    /// floors to 22.
    /// </summary>
    public int ConsumeMp(ObjectBase objectBase)
    {
        return Mathf.FloorToInt(levelInfo.consumeMp * (1-objectBase.ConsumeManaReduction));
    }

    /// <summary>
    /// Repeats the IsUsable checks against the owner's ObjectBase, then commits in order: the
    /// cooldown starts, mana is spent and the MP gauge is refreshed.
    /// </summary>
    public bool Use(GameObject owner)
    {
        if (Level == 0)
            return false;

        if (CoolDown > 0f)
            return false;

        if (SkillData.skillInfoPerLevelList.Length < Level)
            return false;

        ObjectBase objectBase = owner.GetComponent<ObjectBase>();
        if (objectBase.CurrentManaPoint < ConsumeMp(objectBase))
            return false;

        // Deadly skills need an owner tagged Player. A PlayerController owner must also be in ex
        // mode, and using the skill empties its ex gauge.
        if (SkillData.isDeadlySkill)
        {
            if (owner.tag != "Player")
                return false;

            var playerController = objectBase as PlayerController;
            if (playerController)
            {
                if (playerController.exMode == false)
                    return false;

                owner.QuietSendMessage(MessageConstants.SET_EX_VALUE, MessageData.Data("exGauge", 0f));
            }
        }

        CoolDown = SkillCooldown(objectBase);

        objectBase.CurrentManaPoint -= ConsumeMp(objectBase);
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnUpdateMpGaugeValue(owner.tag, objectBase.Mana, objectBase.CurrentManaPoint);

        return true;
    }

    /// <summary>
    /// Level is 1-based, so this indexer holds only for a level between 1 and the list length.
    /// </summary>
    public StaticData.SkillInfoPerLevel levelInfo
    {
        get
        {
            return SkillData.skillInfoPerLevelList[Level - 1];
        }
    }

    /// <summary>
    /// Timers tick even at level 0 and while on cooldown. The reset and deactivation step runs
    /// every frame, but activation waits until both the skill cooldown and the activation cooldown
    /// have run out.
    /// </summary>
    public void Update(float dt , ObjectBase owner)
    {
        if (CoolDown > 0f)
            CoolDown -= dt;

        if (activationCooltime > 0f)
            activationCooltime -= dt;

        if (Level == 0)
            return;

        if (isEventType(owner))
        {
            PreUpdateEvent(owner);
        }

        if ((CoolDown > 0f) || (activationCooltime > 0f))
            return;

        if (isEventType(owner))
        {
            PostUpdateEvent(owner);
        }
    }

    void PreUpdateEvent(ObjectBase owner)
    {
        StaticData.SkillActivationInfo ai = levelInfo.activationInfo;
        // A met reset condition clears needReset even when the probability roll fails, and in that
        // case used stays set.
        if (needReset && SkillActivationInfoChecker.CheckActivationCondition(ai.resetCondition, owner))
        {
            needReset = false;
            if (SkillActivationInfoChecker.CheckProbability(ai.resetCondition.probability))
            {
                used = false;
            }
        }

        if (isActive && SkillActivationInfoChecker.CheckActivationCondition(ai.deactivationCondition, owner))
        {
            isActive = false;
            DeactiveSkill(owner);
        }
    }

    /// <summary>
    /// Unity's bool conversion of the owner also rejects a destroyed object.
    /// </summary>
    private bool isEventType(ObjectBase owner)
    {
        return (SkillData.skillType == StaticData.SkillBase.SkillType.EVENT || SkillData.skillType == StaticData.SkillBase.SkillType.UNIQUE_PASSIVE_SKILL) && owner;
    }

    void PostUpdateEvent(ObjectBase owner)
    {
        StaticData.SkillActivationInfo ai = levelInfo.activationInfo;

        // With no activation condition, the skill acts as an always-on passive that is activated
        // once and left active.
        if (ai.activationCondition == null)
        {
            if (isActive == false)
            {
                ActiveSkill(owner);
                isActive = true;
            }
            return;
        }

        if (ai.isRepeat || used == false)
        {
            if (SkillActivationInfoChecker.CheckActivationCondition(ai.activationCondition, owner))
            {
                // Repeating skills never mark used; both kinds arm a reset check and start the
                // activation cooldown.
                used = !ai.isRepeat;
                needReset = true;
                activationCooltime = ai.activationCooltime;
                isActive = true;
                ActiveSkill(owner);
            }
        }
    }

    void ActiveSkill(ObjectBase owner)
    {
        StaticData.SkillActivationInfo ai = levelInfo.activationInfo;

        // Without a condition the effect always applies. Emergency-escape skills add the owner's
        // escape success rate, clamped to the status limit.
        float p = ai.activationCondition == null ? 1: ai.activationCondition.probability;
        if (!string.IsNullOrEmpty(SkillData.id) && SkillData.id.StartsWith("EmergencyEscape"))
        {
            p = Utils.Clamper.getClamped(p + owner.EscapeSuccessRate, Utils.Clamper.Status.EscapeSuccessRate);
        }

        if (SkillActivationInfoChecker.CheckProbability(p))
        {
            StaticData.StateBase[] sa = ai.stateList;

            if (sa.IsNullOrEmpty() == false)
            {
                // The state key is the skill id plus "_skill", which DeactiveSkill uses to remove
                // the same states.
                owner.gameObject.GetComponent<StateController>().AddState(SkillData.id + "_skill", sa);

                if (owner.ObjectBaseType() == ObjectBase.ObjectType.Player || owner.ObjectBaseType() == ObjectBase.ObjectType.TEAMMATE)
                {
                    SingletonMonoBehaviour<UIInGameManager>.Instance.OnActivatedSkill(SkillData);
                }
            }
        }
    }

    void DeactiveSkill(ObjectBase owner)
    {
        StaticData.SkillActivationInfo ai = levelInfo.activationInfo;
        float p = ai.deactivationCondition == null ? 0: ai.deactivationCondition.probability;
        if (SkillActivationInfoChecker.CheckProbability(p))
        {
            owner.gameObject.GetComponent<StateController>().RemoveState(SkillData.id + "_skill");

            // Only the player's UI is told of a deactivation, while activation also notifies for
            // teammates.
            if (owner.ObjectBaseType() == ObjectBase.ObjectType.Player)
            {
                SingletonMonoBehaviour<UIInGameManager>.Instance.OnDeactivatedSkill(SkillData);
            }
        }
    }

    /// <summary>
    /// Finds the current character's learned level for the skill and returns the base cooldown for
    /// that level from the static table, with no reduction applied. It returns 0 when the skill is
    /// not learned or no level entry matches.
    /// </summary>
    public static float getSkillCoolTime(string skillId)
    {
        float cooltime = 0;
        foreach (var availableSkill in SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.skillList)
        {
            if (availableSkill.skillId.Equals(skillId))
            {
                foreach (var skilldata in SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.skill[SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.classTypeString][skillId].skillInfoPerLevelList)
                {
                    if (skilldata.level == availableSkill.skillLevel)
                    {
                        cooltime = skilldata.cooldown;
                        return cooltime;
                    }
                }
            }
        }

        return cooltime;
    }


    /// <summary>
    /// Only MOD_BUFF skills change the result. If the buff being applied is in this skill's buff
    /// list, the level's extra duration is added once; otherwise the result comes back unchanged.
    /// </summary>
    public UseSkillResult Use(UseSkillResult result, StaticData.BuffData buffData, int buffLevel)
    {
        if (SkillData.skillType != StaticData.SkillBase.SkillType.MOD_BUFF)
            return result;

        if (SkillData.buffIdList != null && levelInfo.buffModInfo != null)
        {
            for (int i = 0; i < SkillData.buffIdList.Length; i++)
            {
                if (buffData.Id == SkillData.buffIdList[i])
                {
                    result.additionalBuffDuration += levelInfo.buffModInfo.additionalBuffDuration;
                    break;
                }
            }
        }
        
        return result;
    }
}
