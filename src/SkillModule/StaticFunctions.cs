/*
 * Builds SkillInfo views for the UI from static per-level skill data and the server's record of a
 * learned skill. The list overload finds the learned entry by id and calls the single-skill
 * overload. That overload fills current and next-level specs for learned skills, and level 1 data
 * plus lock state for unlearned ones. BuildDescParamDic rewrites the attack power rate description
 * entry using player status and bonus APR. SetPtMt stores the physical and magical split from
 * PtMtModule.Balance. The awaken lookups scan the current character's class skill table for skills
 * that list an id as a prerequisite.
 */
using StaticData;
using System.Collections.Generic;
using UnityEngine;

namespace SkillModule
{
    public class StaticFunctions
    {
        /// <summary>
        /// A description entry under this key is moved to the PT or MT key when the skill's APR
        /// leans physical or magical.
        /// </summary>
        private const string DescAprKey = "AttackPowerRate";
        private const string DescPTAprKey = "PTAttackPowerRate"; 
        private const string DescMTAprKey = "MTAttackPowerRate";

        #region Private Function

        /// <summary>
        /// Returns the static dictionary itself when it is null, has no AttackPowerRate entry, or
        /// both APRs are zero or less. Otherwise it returns a rewritten copy. For example, with
        /// attackPowerRate 1.5, PTAttackPowerRate 0.1 and bonus 0.05 on a physical skill, the value
        /// becomes "165.00" under PTAttackPowerRate.
        /// </summary>
        private static Dictionary<string,DescParam> BuildDescParamDic(ClassData.Status playerStatus, SkillInfoPerLevel sipl, float bonusApr)
        {
            // 데미지 계산 시 사용됨 이 곳에서 PT, MT 비율을 수치화 시키는 부분은 필요 없음
            // 하지만 나올 때마다 설명을 처리하기에는 귀찮으니 (특히 스킬 북 UI)
            
            float PT // 1 또는 0 (알아서 처리됨)
                , MT;
            PtMtModule.Balance(playerStatus.AprTypeBalance, sipl.physicalApr, sipl.magicalApr, out PT, out MT);

            // 2가지 조건에 해당하지 않는 경우
            // 스킬 정보 없음 OR APR 수치 없음
            if( sipl.descParamDic == null || sipl.descParamDic.ContainsKey(DescAprKey) == false || (sipl.physicalApr <= 0f && sipl.magicalApr <= 0f))
            {
                // This is the shared static instance, so callers must not modify it.
                return sipl.descParamDic;
            }

            // 추가 보너스 Apr 수치가 있는 경우 재계산하여 보여준다.
            var retDescParams = new Dictionary<string, DescParam>();

            // Copies the entries so the swap below leaves the shared static dictionary's key set
            // and entries intact.
            foreach (var keyvalue in sipl.descParamDic)
            {
                retDescParams.Add(keyvalue.Key, keyvalue.Value.Clone());
            }

            if (PT > 0)
            {
                // temp is the cloned entry; renaming it and moving it to the new key leaves the
                // static entry as it was.
                var temp = retDescParams[DescAprKey];
                temp.name = DescPTAprKey;

                // "AttackPowerRate"
                temp.value = ((sipl.attackPowerRate + playerStatus.PTAttackPowerRate + bonusApr) * 100).ToString("f2");
                retDescParams.Remove(DescAprKey);
                retDescParams.Add(DescPTAprKey, temp);
            }
            else if (MT > 0)
            {
                var temp = retDescParams[DescAprKey];
                temp.name = DescMTAprKey;
                // "AttackPowerRate"
                temp.value = ((sipl.attackPowerRate + playerStatus.MTAttackPowerRate + bonusApr) * 100).ToString("f2");
                retDescParams.Remove(DescAprKey);
                retDescParams.Add(DescMTAprKey, temp);
            }
            else if (bonusApr > 0)
            {
               retDescParams[DescAprKey].value = ((sipl.attackPowerRate + bonusApr) * 100).ToString("f2");
            }
            
            return retDescParams;
        }

        /// <summary>
        /// Stores the PT/MT split for the given level in papr and mapr, using the same balance as
        /// BuildDescParamDic.
        /// </summary>
        private static void SetPtMt(SkillContainer.SkillInfo skillInfo, ClassData.Status playerStatus ,SkillInfoPerLevel sipl)
        {
            float PT
                , MT;
            PtMtModule.Balance(playerStatus.AprTypeBalance, sipl.physicalApr, sipl.magicalApr, out PT, out MT);

            skillInfo.mapr = MT;
            skillInfo.papr = PT;
        }

        /// <summary>
        /// Returns true when any skill of the current character's class lists skillId as a
        /// prerequisite. It searches the class of the current character, whatever class skillId
        /// came from.
        /// </summary>
        private static bool IsAwakenSkillExist(string skillId)
        {
            SkillData characterSkillData = StaticDataManager.Instance.skill[PlayerManager.Instance.currentCharacterInfo.classTypeString];

            foreach (var skill in characterSkillData.values)
            {
                if (skill.prerequisites.IsNullOrEmpty() == false)
                {
                    int index = System.Array.IndexOf(skill.prerequisites, skillId);
                    if (index >= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like IsAwakenSkillExist, but the dependent skill's id must also contain
        /// Constants.SUPER_AWAKEN.
        /// </summary>
        private static bool IsSuperAwakenSkillExist(string skillId)
        {
            SkillData characterSkillData = StaticDataManager.Instance.skill[PlayerManager.Instance.currentCharacterInfo.classTypeString];

            foreach (var skill in characterSkillData.values)
            {
                if (skill.prerequisites.IsNullOrEmpty() == false)
                {
                    int index = System.Array.IndexOf(skill.prerequisites, skillId);
                    if (index >= 0 && skill.id.Contains(Constants.SUPER_AWAKEN))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// A null skill means the skill is unlearned. The prerequisite and incompatible arrays are
        /// copied into new lists, so edits to the SkillInfo do not reach static data.
        /// </summary>
        public static SkillContainer.SkillInfo BuildSkillInfo(
            int characterLevel,
            ClassData.Status characterStatus,
            StaticData.Skill skillData, 
            CharInfo.Skill skill, // 서버에서 온 데이터
            float bonusApr
        )
        {
            SkillContainer.SkillInfo retSkillInfo = new SkillContainer.SkillInfo();

            retSkillInfo.id = skillData.id;
            retSkillInfo.type = skillData.skillType;
            retSkillInfo.nameId = skillData.nameId;
            retSkillInfo.descId = skillData.descId;
            retSkillInfo.simpleDescId = string.Empty;
            retSkillInfo.isAccount = false;
            retSkillInfo.isAwakening = skillData.isAwakeningSkill;
            retSkillInfo.isSuperAwakening = skillData.isSuperAwakeningSkill;
            retSkillInfo.incompatibles = skillData.incompatibles == null ? null : new List<string>(skillData.incompatibles);
            retSkillInfo.prerequisites = skillData.prerequisites == null ? null : new List<string>(skillData.prerequisites);
            
            if( skill != null )
            {
                #region 가지고 있는 스킬인 경우
                // skillLevel is 1-based, so a learned skill must be at least level 1 and within
                // the per-level table.
                SkillInfoPerLevel currentSipl = skillData.skillInfoPerLevelList[skill.skillLevel - 1]; // 가지고 있는 스킬 정보
                retSkillInfo.level = skill.skillLevel;
                retSkillInfo.currentSkillSpec.cooldown = currentSipl.cooldown;
                retSkillInfo.currentSkillSpec.consumeMp = currentSipl.consumeMp;
                retSkillInfo.currentSkillSpec.descParams = BuildDescParamDic(characterStatus, currentSipl, bonusApr);
                retSkillInfo.locked = false;
                retSkillInfo.newSkill = false;

                SetPtMt(retSkillInfo, characterStatus, currentSipl);

                SkillInfoPerLevel nextSipl = null;
                // Index skillLevel is the level after the current one; at the table's last level
                // there is none.
                if (skillData.skillInfoPerLevelList.Length > skill.skillLevel) // 배우지 않은 다음 레벨 정보가 있다면
                {
                    nextSipl = skillData.skillInfoPerLevelList[skill.skillLevel]; // 배우지 않은 다음 레벨 정보

                }

                // A next level marked hideInUi is handled the same as having no next level.
                if ( nextSipl != null && nextSipl.hideInUi == false)
                {
                    retSkillInfo.nextLevelGold = nextSipl.goldToLearn;
                    retSkillInfo.nextLevelCash = nextSipl.cashToLearn;
                    retSkillInfo.nextLevelAvailable = nextSipl.minLevelToLearn <= characterLevel;

                    retSkillInfo.nextSkillSpec.cooldown = nextSipl.cooldown;
                    retSkillInfo.nextSkillSpec.consumeMp = nextSipl.consumeMp;
                    retSkillInfo.nextSkillSpec.minLevelToLearn = nextSipl.minLevelToLearn;
                    retSkillInfo.nextSkillSpec.descParams = BuildDescParamDic(characterStatus, nextSipl, bonusApr);
                    if (retSkillInfo.isAwakening || retSkillInfo.isSuperAwakening)
                    {
                        retSkillInfo.nextLevelPoint = nextSipl.awakeningPointToLearn;
                    }
                }
                else // 다음 스킬 정보가 없는 경우
                {
                    // nextLevelCash keeps its default of -1 here, which GetSkillLearnType reads as
                    // Max when no awaken version exists.
                    retSkillInfo.nextLevelGold = -1;
                    retSkillInfo.nextLevelAvailable = false;

                    // Super awakening is checked first, so a skill with a super awaken follow-up
                    // never gets awakeningAvailable set here.
                    if (IsSuperAwakenSkillExist(skillData.id))
                    {
                        retSkillInfo.superAwakeningAvailable = true;
                    }
                    else if (IsAwakenSkillExist(skillData.id))
                    {
                        retSkillInfo.awakeningAvailable = true;
                    }
                }
                #endregion
            }
            else
            {
                #region 모르는 스킬이라면

                // An unlearned skill shows level 0, with its level 1 data as the next spec.
                SkillInfoPerLevel firstSkillLevel = skillData.skillInfoPerLevelList[0];
                retSkillInfo.level = 0;
                retSkillInfo.currentSkillSpec.cooldown = 0f;
                retSkillInfo.currentSkillSpec.consumeMp = 0f;
                retSkillInfo.nextLevelGold = firstSkillLevel.goldToLearn;
                retSkillInfo.nextLevelCash = firstSkillLevel.cashToLearn;
                if (retSkillInfo.isAwakening || retSkillInfo.isSuperAwakening)
                {
                    retSkillInfo.nextLevelPoint = firstSkillLevel.awakeningPointToLearn;
                }
                // For unlearned skills, availability is carried by newSkill and locked rather than
                // by nextLevelAvailable.
                retSkillInfo.nextLevelAvailable = false;
                retSkillInfo.nextSkillSpec.cooldown = firstSkillLevel.cooldown;
                retSkillInfo.nextSkillSpec.consumeMp = firstSkillLevel.consumeMp;
                retSkillInfo.nextSkillSpec.minLevelToLearn = firstSkillLevel.minLevelToLearn;
                retSkillInfo.nextSkillSpec.descParams = BuildDescParamDic(characterStatus, firstSkillLevel, bonusApr);
                SetPtMt(retSkillInfo, characterStatus, firstSkillLevel);

                
                #region 획득 가능 스킬
                // For example, at character level 30 a skill with minLevelToLearn 25 is new and
                // unlocked unless it is an awakening skill and the character is not awakened, in
                // which case it stays locked.
                if ( firstSkillLevel.minLevelToLearn <= characterLevel)
                {
                    if (retSkillInfo.isAwakening == false ||
                        (retSkillInfo.isAwakening && PlayerManager.Instance.currentCharacterInfo.isAwakened) )
                    {
                        retSkillInfo.newSkill = true;
                        retSkillInfo.locked = false;
                    }
                    else
                    {
                        retSkillInfo.newSkill = false;
                        retSkillInfo.locked = true;
                    }
                }
                else
                {
                    retSkillInfo.newSkill = false;
                    retSkillInfo.locked = true;
                }
                #endregion

                #endregion
            }

            return retSkillInfo;
        }



        /// <summary>
        /// list must not be null. A skill id missing from it returns null from Find and takes the
        /// unlearned path.
        /// </summary>
        public static SkillContainer.SkillInfo BuildSkillInfo(
            int characterLevel,
            ClassData.Status characterStatus,
            StaticData.Skill skillData,
            List<CharInfo.Skill> list,
            float bonusApr)
        {
            // 서버에서 오는 스킬 정보 리스트에서 검색
            CharInfo.Skill skill = list.Find(obj => obj.skillId == skillData.id);

            return BuildSkillInfo(characterLevel, characterStatus, skillData, skill, bonusApr);
        }
    }
}
