/*
 * Computes combat numbers for characters and items from static tables: hit-time rates (damage
 * reduction, critical chance), a combat power score, per-item stats and a character's full stat
 * total. The constructor caches the attack power table and three helper modules, and every other
 * method reads StaticDataManager.Instance directly. Item stats branch by equip part: pets and
 * meteors have their own paths, sockets use a separate enhance table, and other gear combines the
 * base stats with EX promotion, enhancement, identify, absorb and gemcrafting. Each total-stat
 * overload starts from GetDefaultStatus for the level. It then adds equipped items, set effects,
 * passive and master skills, avatar collections, guild towers, the special meteor, pet sets and
 * season classes, and clamps once at the end. The team arena total removes gem stats and re-adds
 * socketed gems with a part-match multiplier.
 */
using KritikaMobile.Network.Model;
using System.Collections.Generic;
using UnityEngine;
using ItemStatus = StaticData.ClassData;
using System;

/// <summary>
/// 캐릭터/펫/아이템/오퍼/파수꾼/스킬/서브 캐릭터 등의 스테이터스 계산을 위한 모듈
/// </summary>
public class StatusModule
{
    /// <summary>
    /// Scale for partial stat sharing. GetMainStatus multiplies each sub character's AttackPower,
    /// Armor and CriticalChance by it, so a sub with 500 AttackPower adds 50. GetDefaultStatus also
    /// multiplies the level table's CriticalChance by it.
    /// </summary>
    private const float SubStatusFactor = 0.100f;

    /// <summary>
    /// Written into every status that GetDefaultStatus builds, together with the two constants
    /// below.
    /// </summary>
    private const float DefaultAttackSpeed      = 1.00f;
    private const float DefaultMovementSpeed    = 1.00f;
    private const float DefaultCriticalDamage   = 2.00f;    // 캐릭터 치명타 데미지 기본 값
    /// <summary>
    /// Prefix joined with the grade name, as NORMAL + itemData.Grade.ToString(), to form the key
    /// into meteorStatusData for normal meteors.
    /// </summary>
    private const string NORMAL = "Normal_";
    /// <summary>
    /// Prefix for the special meteor key in meteorStatusData, built the same way as NORMAL.
    /// </summary>
    private const string SPECIAL = "Special_";

    /// <summary>
    /// Armor base value, copied once in the constructor. Armor.Min, Armor.Max and the per-level
    /// list are read through attackPowerInfo on every call instead.
    /// </summary>
    private readonly float baseDamageReductionRate;
    private readonly float rateOfChangeOfArmor;
    /// <summary>
    /// Attack power table reference; the Min, Max and MinimumDemandValueList of both Armor and
    /// Critical are read through it at call time.
    /// </summary>
    private readonly StaticData.AttackPower attackPowerInfo;
    /// <summary>
    /// Critical rate of change and base value, copied once in the constructor like the armor pair.
    /// </summary>
    private readonly float rateOfChangeOfCritical;
    private readonly float baseCriticalChance;
    /// <summary>
    /// Handles identify stats for gear, pets and meteors, plus the pet base status used for prime
    /// bonuses.
    /// </summary>
    private readonly IdentifyStatusModule identifyStatusModule;
    /// <summary>
    /// Turns absorb lists into a status; only the gear path of GetItemStatus uses it.
    /// </summary>
    private readonly AbsorbStatusModule absorbStatusModule;
    /// <summary>
    /// Builds the pet description strings returned by the GetPetStatusDesc overloads.
    /// </summary>
    private readonly PetStatusSubModule petSubModule;

    /// <summary>
    /// StaticDataManager.Instance.attackPowerInfo must already be loaded, because the constructor
    /// reads its Armor and Critical values at once.
    /// </summary>
    public StatusModule()
    {
        attackPowerInfo = StaticData.StaticDataManager.Instance.attackPowerInfo;
        baseDamageReductionRate = attackPowerInfo.Armor.BaseValue;
        rateOfChangeOfArmor = attackPowerInfo.Armor.RateOfChange;
        rateOfChangeOfCritical = attackPowerInfo.Critical.RateOfChange;
        baseCriticalChance = attackPowerInfo.Critical.BaseValue;

        identifyStatusModule = new IdentifyStatusModule();
        absorbStatusModule = new AbsorbStatusModule();
        petSubModule = new PetStatusSubModule();
    }

    /// <summary>
    /// 데미지 감소율 계산
    /// 
    /// 데미지 d.r.설정값 + (방어구 수치 - 방어구 상수[레벨별 상이]) / 방어구 상수 * 변동 수치 
    /// 
    /// <br/> * 방어구 수치:         방어자의 방어구 수치
    /// <br/> * 방어구 상수:         공격자 레벨별로 설정되어있는 값
    /// <br/> * d.r.설정값:          전투 상수 큐브에 설정된 데미지 감소 증감율
    /// </summary>
    /// <param name="attackerLevel">공격자 레벨</param>
    /// <param name="defenderArmor">방어자 방어구 값</param>
    /// <returns></returns>
    public float GetDamageReductionRate(int attackerLevel, float defenderArmor)
    {
        // The attacker level becomes a 0-based index: level 1 reads entry 0, and levels 0 or below
        // are raised to entry 0 by Mathf.Max.
        float minimumArmor =
            attackPowerInfo.Armor.MinimumDemandValueList[Mathf.Max(0, attackerLevel - 1)];
        // Worked example: base 0.3, minimum 100, defender armor 150, rate 0.2 gives 0.3 + (150 -
        // 100) / 100 × 0.2 = 0.4. Armor below the minimum lowers the rate under the base value.
        float result =
            baseDamageReductionRate
            + (defenderArmor - minimumArmor) / minimumArmor * rateOfChangeOfArmor;
        // The result is held inside the table's Armor Min and Max. If Min were above Max, the Min
        // check would win because it runs first.
        if (result < attackPowerInfo.Armor.Min)
            result = attackPowerInfo.Armor.Min;
        else if (result > attackPowerInfo.Armor.Max)
            result = attackPowerInfo.Armor.Max;
        return result;
    }

    /// <summary>
    /// 치명타 적중율 계산
    /// 
    /// 크리 appr. + (크리* - 방어자 레벨별 크리 상수[레벨별 상이]) / 방어자 레벨별 크리 상수 * 변동 수치 
    /// 
    /// <br/> * 크리*                :           공격자의 치명타 값
    /// </summary>
    /// <param name="defenderLevel">방어자 레벨</param>
    /// <param name="defenderCriticalChanceRateDef">방어자의 치명타 감소 확률</param>
    /// <param name="attackerCriticalChance">
    /// 공격자의 치명타 값 (인벤터리가 모두 포함된 최종 Status.CriticalChance)
    /// </param>
    /// <param name="attackerBonusCriticalChance">
    /// 공격자의 치명타 확률 보너스 배율 (인벤터리가 모두 포함된 최종 Status.BonusCriticalChance)
    /// </param>
    /// <returns></returns>
    public float GetCriticalChanceRate(int defenderLevel, float defenderCriticalChanceRateDef,
        float attackerCriticalChance, float attackerBonusCriticalChance)
    {
        // The level list for the minimum critical value is picked by defender level, using the
        // same 0-based index rule as armor.
        float d = attackPowerInfo.Critical.MinimumDemandValueList[Mathf.Max(0, defenderLevel - 1)];
        // Worked example: base 0.05, d 200, attacker critical 300, rate 0.1 gives 0.05 + (300 -
        // 200) / 200 × 0.1 = 0.1.
        float result =
            baseCriticalChance
            + (attackerCriticalChance - d) / d * rateOfChangeOfCritical;
        if (result < attackPowerInfo.Critical.Min)
            result = attackPowerInfo.Critical.Min;
        else if (result > attackPowerInfo.Critical.Max)
            result = attackPowerInfo.Critical.Max;
        // The bonus is added after the table clamp, so the rate can pass the table Max. It is then
        // limited only by the Clamper range for CriticalChanceRate.
        result += attackerBonusCriticalChance;
        result = Utils.Clamper.getClamped(result, Utils.Clamper.Status.CriticalChanceRate);
        // The defender's reduction is clamped on its own range. No clamp runs after the
        // subtraction, so the returned value can be lower than the clamped attacker rate suggests.
        defenderCriticalChanceRateDef = Utils.Clamper
            .getClamped(defenderCriticalChanceRateDef, Utils.Clamper.Status.CriticalChanceRateDef);
        return result - defenderCriticalChanceRateDef;
    }

    /// <summary>
    /// Running sums and counts from CalculatePowerFactor. The four-value GetPower overloads turn
    /// them into average attack rates, so a factor can be computed once and reused.
    /// </summary>
    public struct PowerFactor
    {
        public float totalPhysicalAttackRate;
        public int totalPhysicalSkillCount;
        public float totalMagicalAttackRate;
        public int totalMagicalSkillCount;
    }

    /// <summary>
    /// Walks every skill in the class's table, not the character's list. An ACTIVE skill is counted
    /// when it is learned or has no prerequisites, but its rate and modifier are added only when
    /// learned. Example: three physical skills, two learned with rates 10 and 20, the third
    /// unlearned with no prerequisites, give total 30 over count 3, so the average is 10.
    /// </summary>
    public PowerFactor CalculatePowerFactor(
        List<CharInfo.Skill> skillList, 
        StaticData.ClassData.ClassType classType,
        SkillModifier skillModifier
    )
    {
        // The skill table is keyed by the class enum's name, so the same key is passed on to
        // IsAwakenVersionExist.
        StaticData.SkillData skillInfoList = StaticData.StaticDataManager.Instance.skill[classType.ToString()];

        // Every field is set below, because a struct local must be fully assigned before it is
        // returned.
        PowerFactor powerFactor;
        powerFactor.totalPhysicalAttackRate = 0.0f;
        powerFactor.totalPhysicalSkillCount = 0;
        powerFactor.totalMagicalAttackRate = 0.0f;
        powerFactor.totalMagicalSkillCount = 0;

        // A null skill list returns all zeros, which GetPower turns into zero averages.
        if (skillList != null)
        {
            foreach (StaticData.Skill skill in skillInfoList.values)
            {
                // Passive and other skill types add stats through GetSkillStatus and are left out
                // of power averages.
                if (skill.skillType != StaticData.SkillBase.SkillType.ACTIVE)
                    continue;

                // A base skill is skipped when the character owns one of its awakened versions, so
                // the two are not both counted.
                if (IsAwakenVersionExist(skill.id, classType.ToString(), skillList))
                    continue;

                // A null result means the character hasn't learned this skill; it can still be
                // counted below when it has no prerequisites.
                CharInfo.Skill characterSkill = skillList.Find(obj => obj.skillId == skill.id);
                
                // Each skill is sorted by its level-1 entry. A skill with both physical and
                // magical values above zero adds to both sums.
                if (skill.skillInfoPerLevelList[0].physicalApr > 0)
                {
                    if (characterSkill != null)
                    {
                        // skillLevel is 1-based: level 3 reads entry 2.
                        powerFactor.totalPhysicalAttackRate += skill.skillInfoPerLevelList[characterSkill.skillLevel - 1].attackPowerRate;

                        // The modifier is looked up by the base skill's id, so awakened variants
                        // share the bonus of their base skill.
                        if (skillModifier != null)
                            powerFactor.totalPhysicalAttackRate += skillModifier.GetModifier(skill.baseSkill.id);
                    }

                    // The count may include unlearned skills without prerequisites. This lowers
                    // the average, because their rate is not added.
                    if (characterSkill != null || skill.prerequisites.IsNullOrEmpty())
                        powerFactor.totalPhysicalSkillCount += 1;
                }

                // Magical side, using the same rules as the physical block above.
                if (skill.skillInfoPerLevelList[0].magicalApr > 0)
                {
                    if (characterSkill != null)
                    {
                        powerFactor.totalMagicalAttackRate += skill.skillInfoPerLevelList[characterSkill.skillLevel - 1].attackPowerRate;

                        if (skillModifier != null)
                            powerFactor.totalMagicalAttackRate += skillModifier.GetModifier(skill.baseSkill.id);
                    }

                    if (characterSkill != null || skill.prerequisites.IsNullOrEmpty())
                        powerFactor.totalMagicalSkillCount += 1;
                }
            }
        }

        // The struct is returned by value, so callers can keep and reuse it across GetPower calls.
        return powerFactor;
    }

    /// <summary>
    /// 캐릭터 전투력 계산
    /// </summary>
    /// <param name="skillList">캐릭터가 장착한 스킬 리스트</param>
    /// <param name="classType">캐릭터 직업군</param>
    /// <returns>캐릭터의 전투력</returns>
    public int GetPower(StaticData.ClassData.Status status, List<CharInfo.Skill> skillList,
            StaticData.ClassData.ClassType classType, SkillModifier skillModifier)
    {
        // Status-based overload. It feeds HealthPoint × BonusHealthPointRate as hp, so a 1.2 rate
        // on 5000 HP passes 6000.
        var factor = CalculatePowerFactor(skillList, classType, skillModifier);

        return GetPower(
            status.AttackPower,
            status.Armor,
            status.CriticalChance,
            status.AttackDamage,
            status.ReceivingDamageReduction,
            status.HealthPoint * status.BonusHealthPointRate,
            status.Mana,
            status.PTAttackPowerRate,
            status.MTAttackPowerRate,
            status.PTDamageReductionRate,
            status.MTDamageReductionRate,
            factor
        );
    }

    /// <summary>
    /// Same as the status overload but takes each stat directly; hp is used exactly as given, with
    /// no bonus rate applied.
    /// </summary>
    public int GetPower(float attackPower, float armor, float criticalChance, float attackDamage, 
            float receivingDamageReduction, float hp, float mp, float ptAttackPowerRate, 
            float mtAttackPowerRate, float ptDamageReductionRate, float mtDamageReductionRate, 
            List<CharInfo.Skill> skillList, StaticData.ClassData.ClassType classType, SkillModifier skillModifier)
    {
        var factor = CalculatePowerFactor(skillList, classType, skillModifier);

        return GetPower(
            attackPower,
            armor,
            criticalChance,
            attackDamage,
            receivingDamageReduction,
            hp,
            mp,
            ptAttackPowerRate,
            mtAttackPowerRate,
            ptDamageReductionRate,
            mtDamageReductionRate,
            factor
        );
    }

    /// <summary>
    /// Lets callers that already hold a PowerFactor skip walking the skill table again.
    /// </summary>
    public int GetPower(StaticData.ClassData.Status status, PowerFactor powerFactor)
    {
        return GetPower(
            status.AttackPower,
            status.Armor,
            status.CriticalChance,
            status.AttackDamage,
            status.ReceivingDamageReduction,
            status.HealthPoint * status.BonusHealthPointRate,
            status.Mana,
            status.PTAttackPowerRate,
            status.MTAttackPowerRate,
            status.PTDamageReductionRate,
            status.MTDamageReductionRate,
            powerFactor
        );
    }

    /// <summary>
    /// Core power formula. Average attack rates and PT/MT rates lift the attack term, PT/MT
    /// reduction rates lift the armor term, AttackDamage and ReceivingDamageReduction scale the
    /// combat part, and HP and MP are added last without scaling.
    /// </summary>
    public int GetPower(float attackPower, float armor, float criticalChance, float attackDamage, 
            float receivingDamageReduction, float hp, float mp, float ptAttackPowerRate, 
            float mtAttackPowerRate, float ptDamageReductionRate,
            float mtDamageReductionRate, PowerFactor powerFactor)
    {
        // A zero count gives an average of 0 instead of dividing by zero.
        float averageOfPhysicalAttackRate = 
            (powerFactor.totalPhysicalSkillCount == 0) ? 0.0f :
                powerFactor.totalPhysicalAttackRate / powerFactor.totalPhysicalSkillCount;

        float averageOfMagicalAttackRate = 
            (powerFactor.totalMagicalSkillCount == 0) ? 0.0f :
                powerFactor.totalMagicalAttackRate / powerFactor.totalMagicalSkillCount;

        // Example: averages 30 and 0, PT rate 0.9 and MT rate 0 give 0.7 + 30 / 60 + 0.9 / 9 =
        // 1.3.
        float convertedPhysicalAttackPower =
            0.70f + (averageOfPhysicalAttackRate + averageOfMagicalAttackRate) / 60.0f + 
                (ptAttackPowerRate + mtAttackPowerRate) / 9.0f;

        // Example: PT 0.7 and MT 0 give 0.7 / 14 + 1 = 1.05.
        float convertedPhysicalDamageReduction = 
            (ptDamageReductionRate + mtDamageReductionRate) / 14.0f + 1.00f;

        // The value can reach exactly zero only when negative inputs cancel the 0.7 base. Setting
        // it to 1 keeps the attack term from disappearing.
        if (convertedPhysicalAttackPower == 0.0f)
            convertedPhysicalAttackPower = 1.00f;

        // Worked example with the values above: 1000 × 1.3 + 0.5 × 400 × 1.05 + 0.5 × 100 = 1560.
        // With AttackDamage 0.1 that becomes 1716, and with ReceivingDamageReduction 0 it stays
        // 1716. Adding 0.12 × 5000 + 0.25 × 400 = 700 gives 2416. Mathf.RoundToInt rounds halves
        // to even.
        return Mathf.RoundToInt(
                    (
                        attackPower * convertedPhysicalAttackPower
                        + 0.5f * armor * convertedPhysicalDamageReduction
                        + 0.5f * criticalChance
                    )
                    * (1.00f + attackDamage)
                    * (1.00f + receivingDamageReduction)
                    + 0.12f * hp
                    + 0.25f * mp
                );
    }

    /// <summary>
    /// 스킬 계수 없이 기본 스테이터스만으로 센 전투력 (StageStatusCalculator 와 같은 식).
    /// </summary>
    public int GetPower(float attackPower, float armor, float criticalChance, float attackDamage,
            float receivingDamageReduction, float hp, float mp)
    {
        // Unlike the skill-aware overloads, hp and mp sit inside the damage multipliers here.
        // Example: 1000 + 200 + 50 + 600 + 100 = 1950, times 1.1 gives 2145.
        return Mathf.RoundToInt((attackPower + 0.5f * armor + 0.5f * criticalChance + 0.12f * hp + 0.25f * mp)
            * (1.00f + attackDamage) * (1.00f + receivingDamageReduction));
    }

    /// <summary>
    /// 해당 skillID의 각성스킬이 목표캐릭터명을 제거한 캐릭터에 존재하는지 체크
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="skillList"></param>
    /// <returns></returns>
    public bool IsAwakenVersionExist(string skillId, string classType, List<CharInfo.Skill> skillList)
    {
        // Looks up skillId in the class table; the skill must exist there for the awakenVersionIDs
        // read below.
        StaticData.SkillData skillInfoList = StaticData.StaticDataManager.Instance.skill[classType];
        // Without an awakened list the skill is never treated as superseded.
        if (null != skillInfoList[skillId].awakenVersionIDs)
        {
            foreach (var item in skillInfoList[skillId].awakenVersionIDs)
            { 
                // Returns true on the first awakened id found in the owned list; the list order
                // doesn't matter.
                if (skillList.Find(obj => obj.skillId == item) != null) return true;
            }
        }    

        return false;
    }

    /// <summary>
    /// 서브 및 메인의 스테이터스 합산
    /// </summary>
    /// <param name="main">메인</param>
    /// <param name="subList">서브</param>
    /// <returns>서브 스테이터스의 일부를 합한 메인</returns>
    public ItemStatus.Status GetMainStatus(ItemStatus.Status main, List<ItemStatus.Status> subList)
    {
        // A null list leaves main as it is. Only AttackPower, Armor and CriticalChance take the
        // 10% share from each sub.
        if (subList != null)
        {
            foreach (ItemStatus.Status sub in subList)
            {
                main.AttackPower += SubStatusFactor * sub.AttackPower;
                main.Armor += SubStatusFactor * sub.Armor;
                main.CriticalChance += SubStatusFactor * sub.CriticalChance;
            }
        }
        return main;
    }

    /// <summary>
    /// 아이템 감정 스텟 가져오기
    /// </summary>
    /// <param name="identifyList">아이템 감정 리스트(최대 3줄)</param>
    /// <param name="itemLevel">아이템 레벨</param>
    /// <param name="enhanceLevel">인첸레벨</param>
    /// <param name="identifyType">감정 종류</param>
    /// <returns>감정 스테이터스</returns>
    public ItemStatus.Status GetIdentifyStatus(List<ItemIdentifyModel> identifyList,
            int itemLevel, int enhanceLevel, IdentifyStatusModule.IdentifyType identifyType)
    {
        // Delegates to IdentifyStatusModule; pet and meteor paths call it with their own
        // IdentifyType.
        return identifyStatusModule.GetIdentifyStatus(identifyList, itemLevel, enhanceLevel, identifyType);
    }

    public ItemStatus.Status GetAbsorbStatus(List<ItemAbsorbModel> absorbList)
    {
        // Only the gear branch of the list-based GetItemStatus uses absorb stats.
        return absorbStatusModule.GetAbsorbStatus(absorbList);
    }

    public ItemStatus.Status GetPetBaseStatus(List<ItemIdentifyModel> identifyList, StaticData.ItemData.ItemGrade grade)
    {
        // Base status used by GetPetStatus to work out the prime bonus.
        return identifyStatusModule.GetPetBaseStatus(identifyList, grade);
    }

	/// <summary>
	/// List-based entry point. A null itemData gives an empty status. Pets and meteors go to their
	/// own list paths. Other items have identify (type Gear) and absorb statuses built here and are
	/// then sent through the status-based overload.
	/// </summary>
	public ItemStatus.Status GetItemStatus(StaticData.ItemData itemData, int enhanceLevel,
		List<ItemIdentifyModel> identifyList, List<ItemAbsorbModel> absorbList, int exLevel = 0, int reidentifyCount = 0)
	{
		if (itemData == null) return new ItemStatus.Status();

		if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
		{
			return GetPetStatus(itemData, enhanceLevel, identifyList);
		}
		else if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.METEOR)
		{
			return GetMeteorStatus(itemData, enhanceLevel, identifyList);
		}
		else
		{
			// Identify uses the item level and enhance level, and absorb is computed from its own
			// list before delegation.
			return GetItemStatus(itemData, enhanceLevel,
				GetIdentifyStatus(identifyList, itemData.ItemLevel, enhanceLevel, IdentifyStatusModule.IdentifyType.Gear),
				GetAbsorbStatus(absorbList), exLevel, reidentifyCount);
		}
	}

	/// <summary>
	/// Forwards a null base box. A pet sent through this overload therefore gets no prime bonus,
	/// because GetPetStatus adds it only with a box.
	/// </summary>
	public ItemStatus.Status GetItemStatus(StaticData.ItemData itemData, int enhanceLevel,
		ItemStatus.Status identifyStatus, ItemStatus.Status absorbStatus, int exLevel = 0, int reidentifyCount = 0)
	{
		return GetItemStatus(itemData, enhanceLevel, identifyStatus, absorbStatus, null
			, exLevel, reidentifyCount);
	}

    /// <summary>
    /// 아이템 스테이터스 (베이스 스테이터스 제외)
    /// </summary>
    /// <param name="itemInfo">독립된 스테이터스 데이터</param>
    /// <param name="enhanceLevel">강화 레벨 (장비, 펫 등)</param>
    /// <param name="identifyStatus">각인된 스테이터스 데이터 (각인이 되지 않은 경우 0으로 모듈에서 연산된 리스트를 제외하고 보내주면 됨)</param>
    /// <param name="absorbStatus">흡수된 스테이터스 데이터 (각인이 되지 않은 경우 0으로 모듈에서 연산된 리스트를 제외하고 보내주면 됨)</param>
    /// <param name="baseStatus">펫의 특수 스테이터스가 포함된 데이터 (펫 및 펫 아이템이 아닌 경우 0으로 보내주면 모듈에서 연산됨)</param>
    /// <returns>아이템 스테이터스</returns>
	public ItemStatus.Status GetItemStatus(StaticData.ItemData itemData, int enhanceLevel,
        ItemStatus.Status identifyStatus, ItemStatus.Status absorbStatus, ItemStatus.StatusBox baseStatus, int exLevel = 0, int reidentifyCount = 0)
    {
        // Socket enhance tickets and carving-part items contribute nothing. After the null check,
        // itemData.EquipInfo is read directly, so items reaching the Part check need EquipInfo
        // set.
        if (itemData == null || itemData.InventorySubTab == StaticData.ItemData.AccountTicketType.SOCKET_ENHANCE_TICKET ||
            itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING)
        {
            return new ItemStatus.Status();
        }
        else if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.PET)
        {
            // Pets take only identify plus any prime bonus; enhanceLevel is passed along but not
            // used there.
            return GetPetStatus(itemData, enhanceLevel, identifyStatus, baseStatus);
        }
        else if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.METEOR)
        {
            // For meteors the enhanceLevel argument is used as the meteor level index.
            return GetNormalMeteorStatus(itemData, enhanceLevel, identifyStatus);
        }
        else
        {
            // Remaining parts, including sockets, use the gear formula with EX, enhance, identify,
            // absorb and gemcrafting.
            return GetNormalItemStatus(itemData, enhanceLevel, identifyStatus, absorbStatus, exLevel, reidentifyCount);
        }
    }

    /// <summary>
    /// Order matters. The EX step first adjusts the base through ref and returns extra stats,
    /// enhancement then multiplies the adjusted base, and the EX extra, identify and absorb are
    /// added afterwards without enhancement. Opal sockets return before any enhance or additions.
    /// </summary>
    private ItemStatus.Status GetNormalItemStatus(StaticData.ItemData itemData, int enhanceLevel,
		ItemStatus.Status identifyStatus, ItemStatus.Status absorbStatus, int exLevel = 0, int reidentifyCount = 0)
    {
        ItemStatus.Status result = itemData.EquipInfo.Status;

		ItemStatus.Status forExStatus = new ItemStatus.Status();
		// EX promotion applies only to ExSuperior items with exLevel above 0; other items get a
		// zero status here.
		if (itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior && exLevel > 0)
		{
			forExStatus = StaticData.StaticDataManager.Instance.itemExPromoteData.ApplyStatus(ref result, exLevel);
		}
        
        ItemStatus.Status enhanceStatus;
        // Sockets take their multiplier from socketEnhanceTable, and all other gear from
        // equipmentEnhanceTable.
        if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET)
        {
            if (itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
            {
                // Opal sockets return their base status, after any EX adjustment, without
                // enhancement, identify or absorb.
                return result;
            }
            // enhanceLevel indexes the table directly, so level 0 reads entry 0. Adding 1.0 turns
            // each table value into a multiplier, for example 0.15 into ×1.15.
            enhanceStatus = StaticData.StaticDataManager.Instance.socketEnhanceTable.EnhanceValuePerLevel[enhanceLevel] + 1.0f;
        }
        else
        {
            /// 장비 강화: 공격력 = 기본 베이스 공격력 * ((강화 등급별 증감수치(주신/천신/신화) / 100) + 1)
            enhanceStatus = StaticData.StaticDataManager.Instance.equipmentEnhanceTable.EnhanceValuePerLevel[enhanceLevel] + 1.0f;
        }
        // The five flat stats are scaled by their multipliers, e.g. AttackPower 200 with ×1.15
        // becomes 230.
        result.Armor *= enhanceStatus.Armor;
        result.AttackPower *= enhanceStatus.AttackPower;
        result.HealthPoint *= enhanceStatus.HealthPoint;
        result.Mana *= enhanceStatus.Mana;
        result.CriticalChance *= enhanceStatus.CriticalChance;
        // Rate stats are additive: subtracting the 1.0 back recovers the raw table value. Base
        // 0.05 with table 0.02 gives 0.07. Items whose base rate is 0 gain nothing from
        // enhancement.
        if (result.AttackDamage != 0)
            result.AttackDamage += (enhanceStatus.AttackDamage - 1.0f);
        if (result.ReceivingDamageReduction != 0)
            result.ReceivingDamageReduction += (enhanceStatus.ReceivingDamageReduction - 1.0f);

        ///강화+EX+각시 적용
		result += forExStatus;
		// Identify and absorb are added after enhancement, so they aren't multiplied.
		result += identifyStatus;
		result += absorbStatus;

		// The gemcrafting effect is added only to sockets that have been reidentified. The
		// total-stat methods subtract it again from a socket's status before scaling the gem into
		// its host item.
		if (itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET
			&& reidentifyCount > 0)
		{
			result += GemcraftingStatus.GetGemcraftingEffect(itemData, reidentifyCount);
		}

		return result;
    }

    /// <summary>
    /// Builds the pet's base box and its Pet-type identify status from the same list, then applies
    /// the prime bonus.
    /// </summary>
    private ItemStatus.Status GetPetStatus(StaticData.ItemData itemData, int enhanceLevel, List<ItemIdentifyModel> identifyList)
    {
        ItemStatus.StatusBox baseStatus = new ItemStatus.StatusBox();
        baseStatus.status = GetPetBaseStatus(identifyList, itemData.Grade);

        return GetPetStatus(itemData, enhanceLevel, 
            GetIdentifyStatus(identifyList,
            itemData.ItemLevel,
            enhanceLevel,
            IdentifyStatusModule.IdentifyType.Pet),
            baseStatus);
    }

    /// <summary>
    /// 펫의 스테이터스 반환
    /// </summary>
    /// <param name="itemData"></param>
    /// <param name="identifyStatus"></param>
    /// <param name="baseStatus"></param>
    /// <returns></returns>
    private ItemStatus.Status GetPetStatus(StaticData.ItemData itemData, int enhanceLevel,
        ItemStatus.Status identifyStatus, ItemStatus.StatusBox baseStatus)
    {
        // With null itemData the status-based pet path returns an empty status.
        if (itemData == null) return new ItemStatus.Status();

        /// 프라임이 적용 되었을 경우 특수 계수 모두 합산
        if (itemData.Prime > 0 && baseStatus != null)
        {
            // Prime is a percentage of the base status: Prime 20 adds 0.2 × base on top of
            // identify. A null box or Prime 0 skips it.
            identifyStatus += (baseStatus.status * (itemData.Prime * 0.01f));
        }

        return identifyStatus;
    }

    /// <summary>
    /// Meteor identify is requested with item level and enhance level both 0, so those arguments
    /// don't affect the result.
    /// </summary>
    private ItemStatus.Status GetMeteorStatus(StaticData.ItemData itemData, int meteorLevel, List<ItemIdentifyModel> identifyList)
    {
        return GetNormalMeteorStatus(itemData, meteorLevel, GetIdentifyStatus(identifyList, 0, 0, IdentifyStatusModule.IdentifyType.Meteor));
    }

    /// <summary>
    /// Only METEOR_NORMAL items take a table value, and only the one field named by
    /// MeteorMainStatus. Other meteor categories return just the identify status.
    /// </summary>
    private ItemStatus.Status GetNormalMeteorStatus(StaticData.ItemData itemData, int meteorLevel, ItemStatus.Status identifyStatus)
    {
        if (itemData == null) return new ItemStatus.Status();

        ItemStatus.Status result = new ItemStatus.Status();
        StaticData.ItemIdentify.StatusType mainStatus = itemData.EquipInfo.MeteorMainStatus;

        if (itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
        {
            switch (mainStatus)
            {
                // The key joins NORMAL with the grade name, and meteorLevel indexes the level list
                // directly; each case copies a single field.
                case StaticData.ItemIdentify.StatusType.Armor: { result.Armor += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.Armor; break; }
                case StaticData.ItemIdentify.StatusType.AttackDamage: { result.AttackDamage += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.AttackDamage; break; }
                case StaticData.ItemIdentify.StatusType.AttackPower: { result.AttackPower += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.AttackPower; break; }
                case StaticData.ItemIdentify.StatusType.CriticalChance: { result.CriticalChance += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.CriticalChance; break; }
                case StaticData.ItemIdentify.StatusType.HealthPoint: { result.HealthPoint += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.HealthPoint; break; }
                case StaticData.ItemIdentify.StatusType.Mana: { result.Mana += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.Mana; break; }
                case StaticData.ItemIdentify.StatusType.MTAttackPowerRate: { result.MTAttackPowerRate += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.MTAttackPowerRate; break; }
                case StaticData.ItemIdentify.StatusType.MTDamageReductionRate: { result.MTDamageReductionRate += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.MTDamageReductionRate; break; }
                case StaticData.ItemIdentify.StatusType.PTAttackPowerRate: { result.PTAttackPowerRate += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.PTAttackPowerRate; break; }
                case StaticData.ItemIdentify.StatusType.PTDamageReductionRate: { result.PTDamageReductionRate += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.PTDamageReductionRate; break; }
                case StaticData.ItemIdentify.StatusType.ReceivingDamageReduction: { result.ReceivingDamageReduction += 
                    StaticData.StaticDataManager.Instance.meteorStatusData[NORMAL + itemData.Grade.ToString()].MeteorLevelDataList[meteorLevel].Status.ReceivingDamageReduction; break; }
                // Main status types not listed, such as All, log an error and add no table value.
                default: { Debug.LogError("Undefined Status for Meteor"); break; }
            }
        }

		// Identify is added for every meteor category, including the ones that skipped the table.
		result += identifyStatus;

		return result;
    }

    /// <summary>
    /// Bonus from a special meteor. Its table rate scales the summed total stats of equipped normal
    /// meteors whose grade is not above the special one's, and only the growth is returned.
    /// </summary>
    public ItemStatus.Status GetSpecialMeteorStatus(StaticData.ItemData itemData, int meteorLevel, List<Lobby.Inventory.SlotData> equippedNormalMeteorList)
    {
        ItemStatus.Status result = new ItemStatus.Status();
        ItemStatus.Status allNormalCategoryStatus = new ItemStatus.Status();

        // A null item, a non-special category, or a null or empty normal list returns an empty
        // status.
        if (itemData == null 
            || itemData.EquipInfo.Category != StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL 
            || equippedNormalMeteorList.IsNullOrEmpty())
        {
            return result;
        }

        foreach (Lobby.Inventory.SlotData slot in equippedNormalMeteorList)
        {
            // CompareTo on the grade enum compares underlying values, so normal meteors of equal
            // or lower grade value are included.
            if (slot.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL
                && itemData.Grade.CompareTo(slot.itemData.Grade) >= 0)
            {
                // TotalItemStatus of each matching normal meteor is summed, and the special
                // meteor's rate applies to that sum.
                allNormalCategoryStatus += slot.TotalItemStatus;
            }
        }

        ItemStatus.Status enhanceStatus = allNormalCategoryStatus;
        StaticData.ItemIdentify.StatusType mainStatus = itemData.EquipInfo.MeteorMainStatus;

        switch (mainStatus)
        {
            // All scales every field by AllStatus + 1, while each case below scales one field by
            // that field's table value + 1.
            case StaticData.ItemIdentify.StatusType.All:
                {
                    enhanceStatus *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].AllStatus + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.Armor:
                {
                    enhanceStatus.Armor *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.Armor + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.AttackDamage:
                {
                    enhanceStatus.AttackDamage *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.AttackDamage + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.AttackPower:
                {
                    enhanceStatus.AttackPower *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.AttackPower + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.CriticalChance:
                {
                    enhanceStatus.CriticalChance *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.CriticalChance + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.HealthPoint:
                {
                    enhanceStatus.HealthPoint *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.HealthPoint + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.Mana:
                {
                    enhanceStatus.Mana *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.Mana + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.MTAttackPowerRate:
                {
                    enhanceStatus.MTAttackPowerRate *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.MTAttackPowerRate + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.MTDamageReductionRate:
                {
                    enhanceStatus.MTDamageReductionRate *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.MTDamageReductionRate + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.PTAttackPowerRate:
                {
                    enhanceStatus.PTAttackPowerRate *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.PTAttackPowerRate + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.PTDamageReductionRate:
                {
                    enhanceStatus.PTDamageReductionRate *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.PTDamageReductionRate + 1.0f;
                    break;
                }
            case StaticData.ItemIdentify.StatusType.ReceivingDamageReduction:
                {
                    enhanceStatus.ReceivingDamageReduction *= StaticData.StaticDataManager.Instance.meteorStatusData[SPECIAL + itemData.Grade.ToString()].
                    MeteorLevelDataList[meteorLevel].Status.ReceivingDamageReduction + 1.0f;
                    break;
                }
            default: { Debug.LogError("Undefined Status for Meteor"); break; }
        }

        // Subtracting the unscaled sum leaves only the increase. Example: normal AttackPower 200
        // with rate 0.1 gives 220 - 200 = 20.
        result = enhanceStatus - allNormalCategoryStatus;

        return result;
    }

    /// <summary>
    /// 데이터 테이블로부터 스테이터스를 가져온다
    /// </summary>
    /// <param name="level">캐릭터 레벨</param>
    /// <returns>각 수치별 아이템을 제외한 스테이터스</returns>
	public ItemStatus.Status GetDefaultStatus(int level)
    {
        /// ST 테이블을 이용하고, 데미지 감소/치명타 확률 등은 각 상수 테이블에서 가져옴
        var statusInfo = StaticData.StaticDataManager.Instance.statusTableInfo.StatusList[level - 1];
        // The level is 1-based: level 1 reads StatusList entry 0.
        ItemStatus.Status result = new ItemStatus.Status();
        // AttackPower and Armor take 5% of the table value, e.g. 2000 becomes 100; HP and mana
        // below take 20%.
        result.AttackPower = statusInfo.AttackPower * 0.05f;
        result.Armor = statusInfo.Armor * 0.05f;
        result.HealthPoint = statusInfo.HealthPoint * 0.2f;
        result.Mana = statusInfo.Mana * 0.2f;
        // CriticalChance reuses SubStatusFactor, so it takes 10% of the table value.
        result.CriticalChance = statusInfo.CriticalChance * SubStatusFactor;
        result.CriticalDamage = DefaultCriticalDamage;
        result.AttackSpeed = DefaultAttackSpeed;
        result.MovementSpeed = DefaultMovementSpeed;
        result.AttackDamage = 0;
        result.BonusCriticalChance = 0;
        // BonusHealthPointRate starts at 1.0 because the status-based GetPower multiplies
        // HealthPoint by it; a 0 would remove HP from power.
        result.BonusHealthPointRate = 1.0f;
        // PotionRate also starts at 1.0; the other rate fields start at 0 so that later additions
        // are the whole bonus.
        result.PotionRate = 1.0f;
        result.MTAttackPowerRate = 0;
        result.MTDamageReductionRate = 0;
        result.PTAttackPowerRate = 0;
        result.PTDamageReductionRate = 0;
        return result;
    }

    /// <summary>
    /// Each avatar category adds the collection entry for its owned count, capped at that
    /// category's MaxCount. Counts of 0 or less add nothing. The wing count reads the
    /// AVATAR_ACCESSORY collection.
    /// </summary>
    public ItemStatus.Status GetAvatarCollectionStatus(int avatarWeaponCount, int avatarBodyCount, int avatarWingCount)
    {
        ItemStatus.Status result = new ItemStatus.Status();

        int avatarWeaponMaxCount = StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_WEAPON.ToString()].MaxCount;
        int avatarBodyMaxCount = StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].MaxCount;
        int avatarWingMaxCount = StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString()].MaxCount;

        if (avatarWeaponCount > 0)
        {
            // Counts above the maximum use the last entry: with max 10, a count of 12 reads entry
            // 9, and a count of 4 reads entry 3.
            if (avatarWeaponCount > avatarWeaponMaxCount)
            { 
                result += StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_WEAPON.ToString()].CollectionStatusList[avatarWeaponMaxCount - 1].Status;
            }
            else
            {
                result += StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_WEAPON.ToString()].CollectionStatusList[avatarWeaponCount - 1].Status;
            }
        }

        if (avatarBodyCount > 0)
        {
            if (avatarBodyCount > avatarBodyMaxCount)
            {
                result += StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].CollectionStatusList[avatarBodyMaxCount - 1].Status;
            }
            else
            {
                result += StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].CollectionStatusList[avatarBodyCount - 1].Status;
            }
        }

        if (avatarWingCount > 0)
        {
            if (avatarWingCount > avatarWingMaxCount)
            {
                result += StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString()].CollectionStatusList[avatarWingMaxCount - 1].Status;
            }
            else
            {
                result += StaticData.StaticDataManager.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString()].CollectionStatusList[avatarWingCount - 1].Status;
            }
        }

        // The three categories are summed into one status.
        return result;
    }

    /// <summary>
    /// 모든 아이템의 스테이터스 합산
    /// </summary>
    /// <param name="level">캐릭터 레벨</param>
    /// <param name="itemList">착용된 아이템 리스트</param>
    /// <param name="skillList">착용된 스킬 리스트</param>
    /// <param name="classType">캐릭터 직업군</param>
    /// <param name="subCharacterList">서브캐릭터 정보 리스트</param>
    /// <returns>아이템 스테이터스 합산</returns>
    public ItemStatus.Status GetTotalStatus(int level, List<Common.Equipment> itemList,
        List<CharInfo.Skill> skillList, StaticData.ClassData.ClassType classType, List<CharInfo.Skill> accountSkillList,
        List<SubCharacterInfoModel> subCharacterList, 
        int avatarWeaponCount, int avatarBodyCount, int avatarWingCount, List<GuildTowerModel> guildTowerList,
        List<SeasonClassInfoModel> seasonClassList, List<InventoryModel> otherPlayerPetList = null)
    {
        /// 모든 캐릭터 공통 베이스 스텟
        ItemStatus.Status status = GetDefaultStatus(level);

		ItemStatus.Status allOpalStatus = new ItemStatus.Status();

        // Collects the skills granted by equipped items; they are applied later against the "Item"
        // skill table.
        List<CharInfo.Skill> itemSkillList = new List<CharInfo.Skill>();

		// Equipped items are wrapped as SlotData so the set effect and special meteor methods can
		// take this list.
		List<Lobby.Inventory.SlotData> equippedItemList = new List<Lobby.Inventory.SlotData>();

        if (itemList != null)
        {
            // 상의, 하의, 장갑, 부츠, 투구, 견갑, 망토, 벨트, 검은 강화 수치 반영
            foreach (Common.Equipment item in itemList)
            {
                // Entries with equipPart -1 or 15 are left out of every step below.
                if (item.equipPart != -1 && item.equipPart != 15)
                {
                    // TotalEquipmentStatus is added whole in this overload; there is no separate
                    // gem multiplier here.
                    status += item.TotalEquipmentStatus;
                    AddItemSkill(itemSkillList, item.itemId);

                    equippedItemList.Add(new Lobby.Inventory.SlotData(item));

					allOpalStatus.Overlap(item.SocketedOpalStatus);
                }
            }
        }

        // Set effects are added into the running status before skill bonuses.
        CalcItemSetEffect(ref status, equippedItemList, classType);

        // Class passives use the class table, item-granted passives the "Item" table, and then
        // account master skills are added.
        status = GetSkillStatus(status, skillList, classType.ToString());
        status = GetSkillStatus(status, itemSkillList, "Item");
        status = GetMasterSkillStatus(status, accountSkillList);
        status += GetAvatarCollectionStatus(avatarWeaponCount, avatarBodyCount, avatarWingCount);
        status += GetTotalGuildTowerStatus(guildTowerList);

        // The special meteor bonus uses the same equipped list, so only meteors in itemList count.
        status += GetSpecialMeteorStatus(equippedItemList);

        // With no other player's pet list, pet sets are checked against the local pets through
        // IsExistingPet; otherwise the given list is used.
        if (otherPlayerPetList == null)
        {
            status += GetPetSetStatus();
        }
        else
        {
            status += GetPetSetStatus(otherPlayerPetList);
        }
        
        status += GetSeasonClassStatus(seasonClassList);

        // Clamping runs once after every source is added.
        return Utils.Clamper.getClampedStatus(status);
    }

    /// <summary>
    /// Adds each ItemSkillList entry of an item as a CharInfo.Skill with its table level. Opal
    /// socket items add none.
    /// </summary>
    private void AddItemSkill(List<CharInfo.Skill> itemSkillList, string itemId)
    {
        StaticData.ItemData itemData = StaticData.StaticDataManager.Instance.itemInfo[itemId];

        // A null EquipInfo doesn't stop the item; only an opal category does.
        if (itemData.EquipInfo != null && itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.SOCKET_OPAL)
        {
            return;
        }

        List<StaticData.ItemData.ItemSkill> skillList = StaticData.StaticDataManager.Instance.itemInfo[itemId].ItemSkillList;

        if (skillList != null)
        {
            for (int idx = 0; idx < skillList.Count; ++idx)
            {
                itemSkillList.Add(new CharInfo.Skill(skillList[idx].skillId, skillList[idx].skillLevel));
            }
        }
    }

    /// <summary>
    /// 스킬로 인한 스테이터스 계산 (대상 스킬이 "특정 발동 스킬 = 특수상시"인 경우에 해당. 기본기 및 패시브 등 포함)
    /// </summary>
    /// <param name="status">주어진 스테이터스</param>
    /// <param name="skillList">스킬 리스트</param>
    /// <param name="classType">캐릭터 직업군</param>
    /// <returns></returns>
    private ItemStatus.Status GetSkillStatus(ItemStatus.Status status, List<CharInfo.Skill> skillList, string classType)
    {
        // For each skill found in the given table, only PASSIVE skills apply. A skill is skipped
        // when its awakened version is in the same list, and otherwise every increase at its
        // 1-based level is added. Skills missing from the table are ignored.
        if (skillList != null)
        {
            foreach (CharInfo.Skill skill in skillList)
            {
                ///스킬 데이터에 해당 스킬 존재
                if (StaticData.StaticDataManager.Instance.skill[classType].IsContain(skill.skillId))
                {
                    StaticData.Skill StaticSkillData = StaticData.StaticDataManager.Instance.skill[classType][skill.skillId];
                    ///특수 상시인 경우
                    if (StaticSkillData.skillType == StaticData.SkillBase.SkillType.PASSIVE)
                    {
                        /// 각성스킬이 목표캐릭터명을 제거한 캐릭터에 가지고있는경우 패스
                        if (IsAwakenVersionExist(skill.skillId, classType, skillList))
                            continue;

                        // skillLevel 2 reads entry 1; all increase entries at that level are
                        // summed into the status.
                        foreach (var increaseStatus in StaticSkillData.skillInfoPerLevelList[skill.skillLevel - 1].increaseStatusList)
                        {
                            status += increaseStatus.StatusIncrement;
                        }
                    }
                }
            }
        }
        return status;
    }


    /// <summary>
    /// Adds the level-based increase of each PASSIVE master skill; ids not in the masterSkill table
    /// are skipped.
    /// </summary>
    public ItemStatus.Status GetMasterSkillStatus(ItemStatus.Status status, List<CharInfo.Skill> skillList)
    {
        if (skillList != null)
        {
            foreach (CharInfo.Skill skill in skillList)
            {
                if (StaticData.StaticDataManager.Instance.masterSkill.IsContain(skill.skillId))
                {
                    StaticData.MasterSkill staticSkillData = StaticData.StaticDataManager.Instance.masterSkill[skill.skillId];
                    if (staticSkillData.skillType == StaticData.SkillBase.SkillType.PASSIVE)
                    {
                        status += staticSkillData.GetIncreaseStatus(skill.skillLevel).StatusIncrement;
                    }
                }
            }
        }

        return status;
    }

    /// <summary>
    /// Starts from an empty status, so the result holds only the class or item skill bonus.
    /// </summary>
    public ItemStatus.Status GetSkillStatus(List<CharInfo.Skill> skillList, string classType)
    {
        return GetSkillStatus(new ItemStatus.Status(), skillList, classType);
    }

    /// <summary>
    /// Starts from an empty status, so the result holds only the master skill bonus.
    /// </summary>
    public ItemStatus.Status GetMasterSkillStatus(List<CharInfo.Skill> skillList)
    {
        return GetMasterSkillStatus(new ItemStatus.Status(), skillList);
    }



    /// <summary>
    /// 시스템 - 시즌 직업 보유 효과 버프(보유 효과 패시브 6종)
    /// </summary>
    /// <param name="seasonClassInfoList"></param>
    /// <returns></returns>
    public ItemStatus.Status GetSeasonClassStatus (List<SeasonClassInfoModel> seasonClassInfoList)
    {
        // Sums the PASSIVE skill bonuses of the owned season classes. A null or empty list returns
        // an empty status.
        ItemStatus.Status result = new ItemStatus.Status();

        if (null == seasonClassInfoList || seasonClassInfoList.Count == 0)
        {
            return result;
        }
        foreach (SeasonClassInfoModel seasonClassInfo in seasonClassInfoList)
        {
            // Entries without matching static info are skipped instead of failing.
            StaticData.SeasonClassInfo staticClassInfo = StaticFunctions.GetSeasonClassInfoByLevel(seasonClassInfo);
            if (null == staticClassInfo)
            {
                // 컨텐츠 예외처리 : 스킬ID가 빅테이블에 존재하지 않는 경우
                continue;
            }
            // Integer division maps level to skill level: level 70 gives (70 - 5) / 10 = 6, level
            // 15 gives 1, and levels 5 to 14 give 0.
            int skillLevel = (seasonClassInfo.level - 5) / 10;

            // The skill is read from the "SeasonClass" table using the id taken from the season
            // class info.
            StaticData.Skill staticSkillData = StaticData.StaticDataManager.Instance.skill["SeasonClass"][staticClassInfo.skillId];

            if (staticSkillData.skillType == StaticData.SkillBase.SkillType.PASSIVE)
            {
                // That computed skill level indexes skillInfoPerLevelList directly as an entry
                // index.
                foreach (StaticData.IncreaseStatus increaseStatus in staticSkillData.skillInfoPerLevelList[skillLevel].increaseStatusList)
                {
                    result += increaseStatus.StatusIncrement;
                }
            }
        }

        return result;
    }

    /// <summary>
	/// 길드타워 합산 스텟
	/// </summary>
	/// <param name="_guildTowerList"></param>
	/// <returns></returns>
	public ItemStatus.Status GetTotalGuildTowerStatus(List<GuildTowerModel> _guildTowerList)
    {
        // Each tower with a finished floor adds its stat value for that floor. The value from the
        // AllForGuildTower type is applied after the loop as a multiplier on the summed status: HP
        // 0.1 with an all value of 0.2 becomes 0.12.
        ItemStatus.Status result = new ItemStatus.Status();

        float resultAllPer = 0.0f;
        if (!_guildTowerList.IsNullOrEmpty())
        {
            foreach (GuildTowerModel data in _guildTowerList)
            {
                // finishFloor 0 means no bonus; floor n reads FloorList entry n-1.
                if (data.finishFloor > 0)
                {
                    StaticData.GuildTowerData staticData = StaticData.StaticDataManager.Instance.guildTowerData[data.strTowerId];
                    // Stat types not listed here add nothing and raise no error.
                    switch (staticData.Status)
                    {
                        /// HP증가 퍼센트
                        case StaticData.ItemIdentify.StatusType.HealthPoint: { result.HealthPoint += staticData.FloorList[data.finishFloor - 1].StatusValue; break; }
                        /// PT공격력증가 퍼센트
                        case StaticData.ItemIdentify.StatusType.PTAttackPowerRate: { result.PTAttackPowerRate += staticData.FloorList[data.finishFloor - 1].StatusValue; break; }
                        /// PT방어력증가 퍼센트
                        case StaticData.ItemIdentify.StatusType.PTDamageReductionRate: { result.PTDamageReductionRate += staticData.FloorList[data.finishFloor - 1].StatusValue; break; }
                        /// MT공격력증가 퍼센트
                        case StaticData.ItemIdentify.StatusType.MTAttackPowerRate: { result.MTAttackPowerRate += staticData.FloorList[data.finishFloor - 1].StatusValue; break; }
                        /// MT방어력증가 퍼센트
                        case StaticData.ItemIdentify.StatusType.MTDamageReductionRate: { result.MTDamageReductionRate += staticData.FloorList[data.finishFloor - 1].StatusValue; break; }
                        /// 전체 PER증가
                        case StaticData.ItemIdentify.StatusType.AllForGuildTower: { resultAllPer = staticData.FloorList[data.finishFloor - 1].StatusValue ; break; }
                    }
                }
            }

            /// 전체 PER은 모든 스테이터스 강화(x배율)
            result *= 1.0f + resultAllPer;
        }
        return result;
    }

    /// <summary>
    /// Splits the slots into the special meteor and the normal meteors. If the list has several
    /// special meteors, the last one is used.
    /// </summary>
    public ItemStatus.Status GetSpecialMeteorStatus(List<Lobby.Inventory.SlotData> list)
    {
        ItemStatus.Status result = new ItemStatus.Status();

        List<Lobby.Inventory.SlotData> normalMeteorList = new List<Lobby.Inventory.SlotData>();
        // When no special meteor is found, this placeholder stays, and the itemData check below
        // decides whether one was found.
        Lobby.Inventory.SlotData specialMeteor = new Lobby.Inventory.SlotData();

        foreach (Lobby.Inventory.SlotData slot in list)
        {
            if (slot.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_SPECIAL)
            {
                specialMeteor = slot;
            } 
            else if (slot.itemData.EquipInfo.Category == StaticData.ItemData.Equip.CategoryType.METEOR_NORMAL)
            {
                normalMeteorList.Add(slot);
            }
        }

        if (specialMeteor.itemData != null && !normalMeteorList.IsNullOrEmpty())
        {
            // The slot's level is cast to int and used as the meteor level index.
            result = GetSpecialMeteorStatus(specialMeteor.itemData, (int)specialMeteor.level, normalMeteorList);
        }
        
        return result;
    }

	/// <summary>
	/// Team arena total. Only equipped items count. Each item's socketed opal status is taken out
	/// and gathered into allOpalStatus, which is added once after the loop. Gems in carving sockets
	/// are re-added scaled by the part-match multiplier, without their gemcrafting effect.
	/// </summary>
	public ItemStatus.Status GetTotalStatusTeamArena(int level, List<Lobby.Inventory.SlotData> itemList,
        List<CharInfo.Skill> skillList, StaticData.ClassData.ClassType classType, List<CharInfo.Skill> accountSkillList,
        int avatarWeaponCount, int avatarBodyCount, int avatarWingCount, List<GuildTowerModel> guildTowerList,
        List<SeasonClassInfoModel> seasonClassList, List<InventoryModel> otherPlayerPetList = null)
	{
        /// 모든 캐릭터 공통 베이스 스텟
        ItemStatus.Status status = GetDefaultStatus(level);

		ItemStatus.Status allOpalStatus = new ItemStatus.Status();

        List<CharInfo.Skill> itemSkillList = new List<CharInfo.Skill>();
		if (!itemList.IsNullOrEmpty())
		{
			foreach (Lobby.Inventory.SlotData item in itemList)
            {
				// Unequipped items are skipped, so the same list can hold the whole inventory.
				if (!item.IsEquipped)
					continue;

				// NONE and SOCKET_CARVING parts add no stats, skills or opal.
				if (item.Part == StaticData.ItemData.Equip.PartType.NONE
					|| item.Part == StaticData.ItemData.Equip.PartType.SOCKET_CARVING)
				{
					continue;
				}

				///팀아레나에서 보석스펙 삭제(전체 제거)
				status += item.TotalItemStatusTeamArena(itemList);
				// The arena opal status is removed per item here and comes back once through
				// allOpalStatus.
				status -= item.SocketedOpalStatusTeamArena(itemList);

				/// 보석공예(장비에 장착중일 경우)
				if (item.gemSocketType != KritikaMobile.Network.Model.SocketType.None
					&& item.gemSocketItemId != default(long)
					&& item.gemSocketType != KritikaMobile.Network.Model.SocketType.Opal)
				{
					///팀아레나에서 보석공예 스펙 삭제(전체 제거)
					//////////////////////보석 강화 수치 증감
					float totalMutiPlyValceValue = 1.0f;

					/// 나의 효율 및 소켓 부위별 배율
					Lobby.Inventory.SlotData socket
						= itemList.Find(o => o.UniqueId == item.gemSocketItemId);

					// If no item in the list has that UniqueId, the item gets no gem contribution.
					if (null != socket)
					{
						// The socket type name is parsed case-insensitively into
						// SocketCarvingPart; a name with no matching member makes Enum.Parse
						// throw.
						StaticData.ItemData.SocketCarvingPart parentPart
							= (StaticData.ItemData.SocketCarvingPart)System.Enum.Parse(typeof(StaticData.ItemData.SocketCarvingPart), item.gemSocketType.ToString(), true);

						// A gem whose category matches the socket's part gets ×1.2, and otherwise
						// ×0.6. A gem with 100 AttackPower adds 120 or 60.
						if (socket.itemData.EquipInfo.Category != StaticData.ItemData.SocketCarvingPartToCategoryType(parentPart))
						{
							//부위 다름
							totalMutiPlyValceValue += (-0.4f);
						}
						else
						{
							//부위 같음
							totalMutiPlyValceValue += 0.2f;
						}

						/// 장착된 보석 강화 수치 증감
						ItemStatus.Status gemStatus = socket.TotalItemStatusTeamArena(itemList);

						// The gemcrafting effect is taken out before scaling, so the gem adds only
						// its scaled status without that effect.
						if (socket.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET
							&& socket.reidentifyCount > 0)
						{
							gemStatus -= GemcraftingStatus.GetGemcraftingEffect(socket.itemData, socket.reidentifyCount);
						}

						gemStatus *= totalMutiPlyValceValue;

						status += gemStatus;
					}
				}

                // Skills come from each counted item, including ones holding gems.
                AddItemSkill(itemSkillList, item.itemData.Id);

				// Overlap collects each item's opal status so it can be added once below.
				allOpalStatus.Overlap(item.SocketedOpalStatusTeamArena(itemList));
            }

			// The gathered opal status is added once, after all items.
			status += allOpalStatus;

		}

        // The full slot list is passed; CalcItemSetEffect does its own filtering by tab and part.
        CalcItemSetEffect(ref status, itemList, classType);

		status = GetSkillStatus(status, skillList, classType.ToString());
        status = GetSkillStatus(status, itemSkillList, "Item");
        status = GetMasterSkillStatus(status, accountSkillList);
        status += GetAvatarCollectionStatus(avatarWeaponCount, avatarBodyCount, avatarWingCount);
        // Special meteor bonus from the same slot list; only normal and special meteors in it are
        // used.
        status += GetSpecialMeteorStatus(itemList);

        // Pet set source chosen as in the equipment-based total.
        if (otherPlayerPetList == null)
        {
            status += GetPetSetStatus();
        }
        else
        {
            status += GetPetSetStatus(otherPlayerPetList);
        }

		status += GetTotalGuildTowerStatus(guildTowerList);
        status += GetSeasonClassStatus(seasonClassList);

		// One clamp over the summed arena status.
		return Utils.Clamper.getClampedStatus(status);            
	}

    /// <summary>
    /// 모든 아이템의 스테이터스 합산
    /// </summary>
    /// <param name="level">캐릭터 레벨</param>
    /// <param name="itemList">착용된 아이템 리스트</param>
    /// <param name="skillList">착용된 스킬 리스트</param>
    /// <param name="classType">캐릭터 직업군</param>
    /// <returns>아이템 스테이터스 합산</returns>
    public ItemStatus.Status GetTotalStatus(int level, List<Lobby.Inventory.SlotData> itemList,
        List<CharInfo.Skill> skillList, StaticData.ClassData.ClassType classType, List<CharInfo.Skill> accountSkillList,
        int avatarWeaponCount, int avatarBodyCount, int avatarWingCount, List<GuildTowerModel> guildTowerList,
        List<SeasonClassInfoModel> seasonClassList)
    {
        /// 모든 캐릭터 공통 베이스 스텟
        ItemStatus.Status status = GetDefaultStatus(level);

		// Gathers each item's socketed opal status, which was subtracted from the item's total
		// below, so the opal stats enter the total once after the loop.
		ItemStatus.Status allOpalStatus = new ItemStatus.Status();

        List<CharInfo.Skill> itemSkillList = new List<CharInfo.Skill>();

        if (itemList != null)
        {
            // 상의, 하의, 장갑, 부츠, 투구, 견갑, 망토, 벨트, 검은 강화 수치 반영
            foreach (Lobby.Inventory.SlotData item in itemList)
            {
                // Pet special items count even when not equipped.
                if (item.IsEquipped || item.IsPetSpecialType())
                {
                    // Normal parts take the full path with gems and opal; pet special items that
                    // fall outside it are handled in the else branch.
                    if (item.Part != StaticData.ItemData.Equip.PartType.NONE
                        && item.Part != StaticData.ItemData.Equip.PartType.SOCKET_CARVING)
                    {
                        // The opal part is taken out here and comes back through allOpalStatus.
                        status += item.TotalItemStatus - item.SocketedOpalStatus;

                        /// 보석공예(장비에 장착중일 경우)
                        if (item.gemSocketType != KritikaMobile.Network.Model.SocketType.None
                            && item.gemSocketItemId != default(long)
                            && item.gemSocketType != KritikaMobile.Network.Model.SocketType.Opal)
                        {
                            /// 나의 효율 및 소켓 부위별 배율
                            Lobby.Inventory.SlotData socket = SingletonMonoBehaviour<InventoryManager>.Instance.GetSocket(item.gemSocketItemId);
                            // If InventoryManager has no socket for the id, the slot list is
                            // searched by UniqueId.
                            if (socket == null)
                            {
                                foreach(Lobby.Inventory.SlotData tempItem in itemList)
                                {
                                    if (item.gemSocketItemId == tempItem.UniqueId)
                                    {
                                        socket = tempItem;
                                        break;
                                    }
                                }
                            }

                            if (null != socket)
                            {
                                // Starts at 1.0, then changes to 1.2 when the part matches or 0.6
                                // when it doesn't.
                                float totalMutiPlyValceValue = 1.0f;

                                //////////////////////보석 강화 수치 증감
                                StaticData.ItemData.SocketCarvingPart parentPart
                                    = (StaticData.ItemData.SocketCarvingPart)System.Enum.Parse(typeof(StaticData.ItemData.SocketCarvingPart), item.gemSocketType.ToString(), true);

                                if (socket.itemData.EquipInfo.Category != StaticData.ItemData.SocketCarvingPartToCategoryType(parentPart))
                                {
                                    //부위 다름
                                    totalMutiPlyValceValue += (-0.4f);
                                }
                                else
                                {
                                    //부위 같음
                                    totalMutiPlyValceValue += 0.2f;
                                }

                                /// 장착된 보석 강화 수치 증감
                                ItemStatus.Status gemStatus = socket.TotalItemStatus;

                                // The gemcrafting effect is removed before scaling, as in the
                                // arena total.
                                if (socket.itemData.EquipInfo.Part == StaticData.ItemData.Equip.PartType.SOCKET
                                    && socket.reidentifyCount > 0)
                                {
                                    gemStatus -= GemcraftingStatus.GetGemcraftingEffect(socket.itemData, socket.reidentifyCount);
                                }

                                gemStatus *= totalMutiPlyValceValue;

                                // The scaled gem status adds to the host item's contribution.
                                status += gemStatus;
                            }
                        }

                        // Item skills for normal parts use the item's table entry.
                        AddItemSkill(itemSkillList, item.itemData.Id);

						allOpalStatus.Overlap(item.SocketedOpalStatus);
                    }
                    else if (item.IsPetSpecialType())
                    {
                        // These pet special items add their full total and skills, with no opal or
                        // gem handling.
                        status += item.TotalItemStatus;
                        AddItemSkill(itemSkillList, item.itemData.Id);
                    }
                }
            }

			// The gathered opal status is added once, after all items.
			status += allOpalStatus;
        }

        CalcItemSetEffect(ref status, itemList, classType);

		status = GetSkillStatus(status, skillList, classType.ToString());
        status = GetSkillStatus(status, itemSkillList, "Item");
        status = GetMasterSkillStatus(status, accountSkillList);
        status += GetAvatarCollectionStatus(avatarWeaponCount, avatarBodyCount, avatarWingCount);
        status += GetSpecialMeteorStatus(itemList);
        // This overload always checks pet sets against the local pets.
        status += GetPetSetStatus();
		status += GetTotalGuildTowerStatus(guildTowerList);
        // 프리미엄 혜택 기간에는 모든 시즌 직업을 70레벨로 보유한 것으로 적용
        if (AccountManager.Instance.dailyPremiumKaratModule.remainDays > -1)
        {
            // The check uses PlayerManager's current character, not an argument, so it depends on
            // which character is active when this is called.
            if (GameUtilManager.Instance.IsMainCharacter(PlayerManager.Instance.currentCharacterInfo.order)
                 || GameUtilManager.Instance.IsSubCharacter(PlayerManager.Instance.currentCharacterInfo.order))
            {
                // Clear empties the caller's list when one was passed, so the caller sees it
                // replaced by the full class list.
                if (seasonClassList == null) seasonClassList = new List<SeasonClassInfoModel>();
                seasonClassList.Clear();
                foreach(StaticData.SeasonClassInfo classInfo in StaticData.StaticDataManager.Instance.seasonClassData.seasonClassList)
                {
                    SeasonClassInfoModel skillData = new SeasonClassInfoModel();
                    skillData.className = classInfo.className.ToString();
                    // Level 70 maps to skill level index (70 - 5) / 10 = 6 in
                    // GetSeasonClassStatus.
                    skillData.level = 70;

                    seasonClassList.Add(skillData);
                }
            }
        }
        status += GetSeasonClassStatus(seasonClassList);

        return Utils.Clamper.getClampedStatus(status);
    }

    /// <summary>
    /// Builds one status per sub character with only AttackPower, Armor and CriticalChance; a null
    /// list gives an empty list.
    /// </summary>
    public List<ItemStatus.Status> GetSubStatusList(List<SubCharacterInfoModel> subCharacterList)
    {
        List<ItemStatus.Status> result = new List<ItemStatus.Status>();
        if (subCharacterList != null)
        {
            foreach (SubCharacterInfoModel info in subCharacterList)
            {
                ItemStatus.Status newStatus = new ItemStatus.Status();
                newStatus.AttackPower = info.attackPower;
                newStatus.Armor = info.armor;
                newStatus.CriticalChance = info.criticalChance;

                result.Add(newStatus);
            }
        }

        return result;
    }

    /// <summary>
    /// A null model gives an empty status. Sub character stats are shared only when the model is a
    /// main character, and the result is clamped again after that addition.
    /// </summary>
    public ItemStatus.Status GetTotalStatus(CharacterInfoModel model)
    {
        if (model == null) return new ItemStatus.Status();
        // This call uses the Equipment-based overload and passes the model's pet inventory, so pet
        // sets use those pets rather than local ones.
        var result = GetTotalStatus(model.level, model.equipments, model.skillList, model.classType, model.accountSkillList, model.subCharacterList, model.avatarWeaponCount, model.avatarBodyCount,model.avatarWingCount, model.guildTowerList, model.seasonClassList, model.petInventoryModelList);
        List<ItemStatus.Status> subStatusList = new List<ItemStatus.Status>();

        if (GameUtilManager.Instance.IsMainCharacter(model.order))
        {
            subStatusList = GetSubStatusList(model.subCharacterList);
        }

        // An empty sub list leaves result unchanged.
        result = GetMainStatus(result, subStatusList);
        return Utils.Clamper.getClampedStatus(result);
    }

    /// <summary>
    /// 아이템 스킬 리스트 얻기
    /// </summary>
    /// <param name="itemList">장착된 아이템 리스트</param>
    /// <returns></returns>
    public List<StaticData.ItemData.ItemSkill> GetItemSkillList(List<Lobby.Inventory.SlotData> itemList)
    {
        // ExSuperior pets carry their skills as "id#level" strings; for example "abc#3" gives id
        // "abc" at level 3. All other items use their table skill list.
        List<StaticData.ItemData.ItemSkill> result = new List<StaticData.ItemData.ItemSkill>();
        foreach (Lobby.Inventory.SlotData item in itemList)
        {
            if (item.Part == StaticData.ItemData.Equip.PartType.PET && item.itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior)
            {
                if (!item.itemSkillId.IsNullOrEmpty())
                {
                    foreach (string itemSkill in item.itemSkillId)
                    {
                        string[] data = itemSkill.Split('#');
                        // Strings that don't split into exactly two parts are skipped; a
                        // non-numeric level makes int.Parse throw.
                        if (data.Length == 2)
                        {
                            StaticData.ItemData.ItemSkill newItemSkill = new StaticData.ItemData.ItemSkill();
                            newItemSkill.skillId = data[0];
                            newItemSkill.skillLevel = int.Parse(data[1]);
                            result.Add(newItemSkill);
                        }
                    }
                }
            }
            else
            {
                // Table skills are read by item id and appended in list order.
                result.AddRange(StaticData.StaticDataManager.Instance.itemInfo[item.itemData.Id].ItemSkillList);
            }
        }

        return result;
    }

    public List<StaticData.ItemData.ItemSkill> GetItemSkillList(List<Common.Equipment> itemList)
    {
        List<StaticData.ItemData.ItemSkill> result = new List<StaticData.ItemData.ItemSkill>();
        foreach (Common.Equipment item in itemList)
        {
            StaticData.ItemData itemData = StaticData.StaticDataManager.Instance.itemInfo[item.itemId];
            // equipPart is compared with InventoryType.Pet as an int, while the slot overload
            // checks PartType.PET.
            if (item.equipPart == (int)KritikaMobile.Network.Model.InventoryType.Pet && itemData.Grade == StaticData.ItemData.ItemGrade.ExSuperior)
            {
                if (!item.itemSkillId.IsNullOrEmpty())
                {
                    foreach(string itemSkill in item.itemSkillId)
                    {
                        string[] data = itemSkill.Split('#');
                        if(data.Length == 2)
                        {
                            StaticData.ItemData.ItemSkill newItemSkill = new StaticData.ItemData.ItemSkill();
                            newItemSkill.skillId = data[0];
                            newItemSkill.skillLevel = int.Parse(data[1]);
                            result.Add(newItemSkill);
                        }
                    }
                }
            }
            else
            {
                // Same as the slot overload: non-ExSuperior or non-pet items use their table
                // skills.
                result.AddRange(itemData.ItemSkillList);
            }
        }

        return result;
    }

    public void GetPetStatusDesc(Lobby.Inventory.SlotData  itemSlotInfo, string titleColor, string valueColor, out List<string> statusList, out List<string> statusTitleList)
    {
        // Passes no enhance dictionary; the other overload forwards one.
        petSubModule.GetPetStatusDesc(itemSlotInfo,null, titleColor, valueColor, out statusList, out statusTitleList);
    }

    public void GetPetStatusDesc(Lobby.Inventory.SlotData itemSlotInfo, Dictionary<string, float> enhanceDic, string titleColor, string valueColor, out List<string> statusList, out List<string> statusTitleList)
    {
        petSubModule.GetPetStatusDesc(itemSlotInfo, enhanceDic, titleColor, valueColor, out statusList, out statusTitleList);
    }

    public string GetPetStatusDesc2(Lobby.Inventory.SlotData itemSlotInfo)
    {
        return petSubModule.GetPetStatusDesc2(itemSlotInfo);
    }

    // 장비 세트 효과 적용
    private void CalcItemSetEffect(ref ItemStatus.Status status, List<Lobby.Inventory.SlotData> itemList, StaticData.ClassData.ClassType classType)
    {
        //일단 장비 아이템만 계산창에 추가하자. (상하갑투장부망벨)
        //넘어온 List<Lobby.Inventory.SlotData>를 서칭해서 장비 필터링
        List<Lobby.Inventory.SlotData> tempEquipmentList = new List<Lobby.Inventory.SlotData>();
        // Keeps only equipment-tab items whose part value lies strictly between NONE and PET.
        foreach (var iter in itemList)
        {
            if (iter.itemData.InventoryTab != StaticData.ItemData.InventoryTabType.EQUIPMENT_TAB)
                continue;
            if ((int)iter.Part > (int)StaticData.ItemData.Equip.PartType.NONE
                && (int)iter.Part < (int)StaticData.ItemData.Equip.PartType.PET)
                tempEquipmentList.Add(iter);
        }
        //게임기획에서 saintTierBonusItemSetEffect 테이블은 항상 낮은 Tier순서대로 주도록 유지
        //코드에서는 높은 Tier순서부터 검색하도록 만들었음.
        List<StaticData.ItemSetEffect.EnhanceLevelSet> saintTierBonusCopyList
            = new List<StaticData.ItemSetEffect.EnhanceLevelSet>();

        // Copies only level and attackPower, so reversing the copy leaves the table list
        // unchanged.
        foreach (var iter in StaticData.StaticDataManager.Instance.itemSetEffectData.enhanceLevelSetEffect.enhanceLevelSetList)
        {
            StaticData.ItemSetEffect.EnhanceLevelSet temp
                = new StaticData.ItemSetEffect.EnhanceLevelSet();
            temp.level = iter.level;
            temp.attackPower = iter.attackPower;

            saintTierBonusCopyList.Add(temp);
        }

        // 뒤집는다
        saintTierBonusCopyList.Reverse();

        foreach (var iter in saintTierBonusCopyList)
        {
            // The first tier, checked from the highest, where exactly 9 filtered items reach its
            // level adds its AttackPower. With tiers 10, 15 and 20, nine items at 15 or above but
            // below 20 get the 15 bonus.
            if (InventoryManager.GetEquippedCountAndOverEnhanceLevel(tempEquipmentList, iter.level) == 9)
            {
                status.AttackPower += iter.attackPower;
                // Only one enhance tier bonus applies.
                break;
            }
        }

        List<StaticData.ItemSetEffect.ExSuperiorCountSet> tempExSetBonusList
            = new List<StaticData.ItemSetEffect.ExSuperiorCountSet>();

        foreach (var iter in StaticData.StaticDataManager.Instance.itemSetEffectData.exSuperiorCountSetEffect.exSuperiorCountSetList)
        {
            StaticData.ItemSetEffect.ExSuperiorCountSet temp
                = new StaticData.ItemSetEffect.ExSuperiorCountSet();
            temp.count = iter.count;
            temp.attackPowerRate = iter.attackPowerRate;

            tempExSetBonusList.Add(temp);
        }

        // 뒤집는다
        tempExSetBonusList.Reverse();

        // Checked from the highest count like the enhance tiers; the first tier with exactly 9
        // qualifying items wins.
        foreach (var iter in tempExSetBonusList)
        {
            if (InventoryManager.GetEquippedCountAndOverExLevel(tempEquipmentList, iter.count) == 9)
            {
                StaticData.ClassData classData
                    = StaticData.StaticDataManager.Instance.ClassInfo[classType.ToString()];

                // The rate goes to PT or MT according to the class's base attack type. Other
                // attack types get nothing, but the loop still stops.
                if (classData.BaseAttackType == StaticData.ClassData.AttackType.PhysicalType)
                {
                    status.PTAttackPowerRate += iter.attackPowerRate;
                }
                else if (classData.BaseAttackType == StaticData.ClassData.AttackType.MagicalType)
                {
                    status.MTAttackPowerRate += iter.attackPowerRate;
                }

                break;
            }
        }
    }

    /// <summary>
    ///펫 세트 합산
    /// </summary>
    /// <returns></returns>
    public ItemStatus.Status GetPetSetStatus()
    {
        // A set's status is added when every pet in the set passes IsExistingPet.
        ItemStatus.Status result = new ItemStatus.Status();

        foreach (StaticData.PetSet petSetInfo in StaticData.StaticDataManager.Instance.petSetData.PetSetDataList)
        {
            int settedCount = 0;

            foreach (StaticData.PetSet.Pet pet in petSetInfo.PetList)
            {
                if (pet.IsExistingPet())
                {
                    settedCount += 1;
                }
            }

            // A set with an empty PetList matches at 0 and is always added.
            if (settedCount == petSetInfo.PetList.Count)
            {
                result += petSetInfo.SetStatus;
            }
        }

        return result;
    }

    /// <summary>
    ///펫 세트 합산
    /// </summary>
    /// <returns></returns>
    public ItemStatus.Status GetPetSetStatus(List<InventoryModel> petList)
    {
        // Checks sets against a given pet inventory. A null or empty list leaves every count at 0,
        // so only sets with empty pet lists are added.
        ItemStatus.Status result = new ItemStatus.Status();

        foreach (StaticData.PetSet petSetInfo in StaticData.StaticDataManager.Instance.petSetData.PetSetDataList)
        {
            int settedCount = 0;

            if (!petList.IsNullOrEmpty())
            {
                foreach (StaticData.PetSet.Pet pet in petSetInfo.PetList)
                {
                    // A pet counts when some entry has its id and at least the required enhance
                    // level; duplicates in the list don't count twice.
                    if (petList.Find(obj => obj.itemId == pet.PetId && obj.enhanceLevel >= pet.EnhanceLevel) != null)
                    { 
                        settedCount += 1;
                    }
                }
            }
            
            if (settedCount == petSetInfo.PetList.Count)
            {
                result += petSetInfo.SetStatus;
            }
        }

        return result;
    }
}
