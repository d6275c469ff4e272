/*
 * Works out and applies the damage of one hit from an attacker to a defender. Init must run first,
 * because it caches the scatter source, the base damage and the three ratios that split damage
 * into normal, PT and MT parts. Attack rejects missing or dead participants, then AttackInternal
 * computes the damage through attack power, scatter, critical hit, the ratio split, armor and
 * receiving reduction. It then applies the damage, triggers vamp and thorns, records the score and
 * grants ex gauge.
 */
using StaticData;
using UnityEngine;
using Utils;

public class AttackController
{
    /// <summary>
    /// Taken from BattleManager in Init; Attack fails until Init has run.
    /// </summary>
    DamageScatter scatter;

    float originDmg = 0.0f;
    /// <summary>
    /// Share of damage dealt as normal damage. PT and MT shares are scaled by the attacker's
    /// matching power rate less the defender's matching reduction rate.
    /// </summary>
    float sApr = 1.0f;
    float sPtApr = 0.0f;
    float sMtApr = 0.0f;

    public void Init(float damage, float _sApr, float _sPtApr, float _sMtApr)
    {
        scatter = SingletonMonoBehaviour<BattleManager>.Instance.GetDamageScatter();
        originDmg = damage;
        sApr = _sApr;
        sPtApr = _sPtApr;
        sMtApr = _sMtApr;
    }

    public void Attack(GameObject attacker, GameObject defender, Projectile projectileData, bool isDoubleAtk, StaticData.Skill skillData)
    {
        if (!attacker || !defender)
            return;

        ObjectBase targetObjBase = defender.GetComponent<ObjectBase>();
        if (!targetObjBase || targetObjBase.isDead)
            return;

        ObjectBase attackerObjBase = attacker.GetComponent<ObjectBase>();
        if (!attackerObjBase || attackerObjBase.isDead)
            return;

        if (defender != null)
        {
            EffectControllerV2 effectControllerV2 = defender.gameObject.GetComponent<EffectControllerV2>();

            if (effectControllerV2)
            {
                effectControllerV2.criticalHit();
            }
        }

        // The skill id passed on is empty when there is no skill data or when this is a double
        // attack, so double hits are not credited to the skill.
        AttackInternal(projectileData, attacker, defender, attackerObjBase, targetObjBase, originDmg, isDoubleAtk, skillData == null || isDoubleAtk ? string.Empty : skillData.id);
    }

    void AttackInternal(Projectile projectileData, GameObject attacker, GameObject defender, ObjectBase attackerObjBase, ObjectBase defenderObjBase, float currentDmg, bool isDoubleAtk, string baseSkillId)
    {
        if (isDoubleAtk)
        {
            // Scaling currentDmg here also changes the base that the score record uses later.
            currentDmg *= attackerObjBase.doubleAtkPowerRate;
        }

        float damageReductionRate = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetDamageReductionRate(attackerObjBase.Level, defenderObjBase.NTTotalArmor);


        float requestedCriticalChanceRate = SingletonMonoBehaviour<GameUtilManager>.Instance.statusModule.GetCriticalChanceRate(defenderObjBase.Level, defenderObjBase.CriticalChanceRateDef, attackerObjBase.CriticalChance,
            attackerObjBase.BonusCriticalChance);

        // 공격력
        var attackDamageDef = Clamper.getClamped(attackerObjBase.AttackDamage, Clamper.Status.AttackDamage);
        // With currentDmg 100 and a clamped AttackDamage of 0.5, this gives 150 before scatter.
        float totalDamage = currentDmg * (1f + attackDamageDef);

        //산포도 적용
        totalDamage = scatter.Scatter(totalDamage);

        // 크리티컬 
        bool isCritical = requestedCriticalChanceRate >= UnityEngine.Random.Range(0f, 1f);
        if (isCritical)
        {
            var criticalDamageDef = Clamper.getClamped(defenderObjBase.CriticalDamageDef, Clamper.Status.CriticalDamageDef);
            var criticalDamage = Clamper.getClamped(attackerObjBase.CriticalDamage, Clamper.Status.CriticalDamage);
            // The multiplier is the attacker's clamped critical damage minus the defender's
            // clamped defense, for example 1.5 − 0.2 = 1.3.
            totalDamage *= criticalDamage - criticalDamageDef;
        }

        // 쏜즈
        float thornsFactor = SingletonMonoBehaviour<BattleManager>.Instance.GetThornsFactor(defenderObjBase.thorns, attackerObjBase.thornsDef);

        // Reflected damage is first taken from the pre-reduction damage, weighted by all three
        // ratios and the attacker's PT and MT rates.
        float thornsDamage = totalDamage * (sApr + sPtApr * attackerObjBase.PTAttackPowerRate + sMtApr * attackerObjBase.MTAttackPowerRate) * thornsFactor;

        //ntdamage 계산
        float ntDamage = totalDamage * sApr;
        float ptDamage = totalDamage * sPtApr * (attackerObjBase.PTAttackPowerRate - defenderObjBase.PTDamageReductionRate);
        float mtDamage = totalDamage * sMtApr * (attackerObjBase.MTAttackPowerRate - defenderObjBase.MTDamageReductionRate);
        var receivingDamageReduction = Clamper.getClamped(defenderObjBase.ReceivingDamageReduction, Clamper.Status.ReceivingDamageReduction);
        // With 150 total damage, only the normal ratio 1, armor reduction 0.2 and receiving
        // reduction 0.1, this gives 150 × 0.8 × 0.9 = 108.
        totalDamage = (ntDamage + ptDamage + mtDamage) * (1 - damageReductionRate) * (1f - receivingDamageReduction);

        if (SingletonMonoBehaviour<BattleManager>.Instance.thornsDamageDefOn)
        {
            // When this battle flag is set, thorns use the damage after armor and receiving
            // reduction instead.
            thornsDamage = totalDamage * thornsFactor;
        }

        // The tripling applies only between a Player and an OPPONENT, in either direction.
        if ((((defenderObjBase.ObjectBaseType() == ObjectBase.ObjectType.OPPONENT && attackerObjBase.ObjectBaseType() == ObjectBase.ObjectType.Player) ||
            (defenderObjBase.ObjectBaseType() == ObjectBase.ObjectType.Player && attackerObjBase.ObjectBaseType() == ObjectBase.ObjectType.OPPONENT))))
        {
            if (projectileData.skillIdList != null)
            {
                // Each skill id is checked in order. The first "EmergencyEscape" id, or the first
                // deadly skill in the attacker's action list, triples the damage once, and then
                // the loop stops.
                foreach (var skillId in projectileData.skillIdList)
                {
                    if (skillId == "EmergencyEscape")
                    {
                        totalDamage *= 3f;
                        break;
                    }

                    var actionId = attackerObjBase.GetActionListId();
                    if (!string.IsNullOrEmpty(actionId))
                    {
                        if (SingletonMonoBehaviour<StaticDataManager>.Instance.skill[actionId].IsContain(skillId))
                        {
                            var skill = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[actionId][skillId];
                            if (skill.isDeadlySkill)
                            {
                                totalDamage *= 3f;
                                break;
                            }
                        }
                    }
                }
            }
        }

        // The floor of 1 applies before BeforeHit, which receives the damage by ref and may still
        // change it.
        totalDamage = Mathf.Max(1f, totalDamage);
        defenderObjBase.BeforeHit(ref totalDamage, attackerObjBase, projectileData);
        FloatingHeader.DefType defType = FloatingHeader.DefType.None;
        // Physical is chosen over magical when both parts apply to a defender with reduction.
        if (sPtApr > 0f && defenderObjBase.PTDamageReductionRate > 0f)
        {
            defType = FloatingHeader.DefType.Physical;
        }
        else if (sMtApr > 0f && defenderObjBase.MTDamageReductionRate > 0f)
        {
            defType = FloatingHeader.DefType.Magical;
        }


        //damage 보정 후 적용된 피해량
        int totalDamageInt = defenderObjBase.SetDamage(new DamageInfo(attackerObjBase, totalDamage, baseSkillId), isCritical, false, defType);

        attackerObjBase.OnAttack(new DamageInfo(attackerObjBase, totalDamageInt, baseSkillId), defenderObjBase, defType);

        DamageVamp(attackerObjBase, totalDamageInt);
        // Thorns go from defender back to attacker only if the defender survived, the factor is
        // positive and the attacker's shield is not UNHITABLE.
        if (!defenderObjBase.isReallyDead && thornsFactor > 0f && attackerObjBase.ShieldState != StaticData.SetShieldState.ShieldType.UNHITABLE)
        {
            attackerObjBase.SetDamage(new DamageInfo(defenderObjBase, thornsDamage, null), isCritical, true, FloatingHeader.DefType.None);
        }

        ScoreManager.AttackType attackType = ScoreManager.AttackType.SKILL;
        if (projectileData.skillIdList != null)
        {
            foreach (var item in projectileData.skillIdList)
            {
                // The hit counts as a normal attack if any of its skill ids contains the
                // NORMAL_ATTACK constant.
                if (item.Contains(Constants.NORMAL_ATTACK))
                {
                    attackType = ScoreManager.AttackType.NORMAL;
                    break;
                }
            }
        }

        var criticalDamageForScore = Clamper.getClamped(attackerObjBase.CriticalDamage, Clamper.Status.CriticalDamage);
        // The score gets the applied damage divided by the attacker's critical multiplier, for
        // example 300 / 1.5 = 200, and 0 when the hit was not critical.
        int criticalDamageForScoreInt = isCritical ? (int)(totalDamageInt / criticalDamageForScore) : 0;

        // 공격에 대한 기록 남기기
        if (defender.gameObject.tag == "Player" || defender.gameObject.tag == "ArenaMate")
        {
            SingletonMonoBehaviour<ScoreManager>.Instance.OnHit(totalDamageInt, attackType, criticalDamageForScoreInt, (int)(currentDmg * damageReductionRate));
        }
        else { SingletonMonoBehaviour<ScoreManager>.Instance.OnAttack(totalDamageInt, attackType, criticalDamageForScoreInt, (int)(currentDmg * damageReductionRate)); }

        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.CanApplyExGauge())
        {
            ApplyExGauge(attacker, attackerObjBase, defender, defenderObjBase, projectileData);
        }
    }

    /// <summary>
    /// Runs only for projectiles with gainEx. A Player attacker takes precedence over a Player
    /// defender.
    /// </summary>
    void ApplyExGauge(GameObject attacker, ObjectBase attackerObjBase, GameObject defender, ObjectBase defenderObjBase, Projectile projectileData)
    {
        //ex gauge
        if (projectileData.gainEx)
        {
            PlayerController playerController = null;

            if (attacker.tag == "Player")
            {
                playerController = attacker.GetComponent<PlayerController>();

                // Defaults to 1 per hit unless the first skill id is found in the player's action
                // skill table, which supplies exGaugePerHit.
                float hitExGauge = 1;
                if (projectileData.skillIdList != null && projectileData.skillIdList.Count > 0)
                {
                    var actionId = playerController.GetActionListId();

                    if (!string.IsNullOrEmpty(actionId))
                    {
                        if (SingletonMonoBehaviour<StaticDataManager>.Instance.skill[playerController.GetActionListId()].IsContain(projectileData.skillIdList[0]))
                        {
                            hitExGauge = SingletonMonoBehaviour<StaticDataManager>.Instance.skill[playerController.GetActionListId()][projectileData.skillIdList[0]].exGaugePerHit;
                        }
                    }
                }

                var exGaugeBonusRate = Clamper.getClamped(attackerObjBase.ExGaugeBonusRate, Clamper.Status.ExGaugeBonusRate);

                // A clamped bonus of 0.2 turns one hit of 1 gauge into 1.2.
                playerController.exGauge += hitExGauge * (1 + exGaugeBonusRate);
            }
            else if (defender.tag == "Player")
            {
                var exGaugeBonusRate = Clamper.getClamped(defenderObjBase.ExGaugeBonusRate, Clamper.Status.ExGaugeBonusRate);
                playerController = defender.GetComponent<PlayerController>();

                // A Player being hit gains its class's hitExGauge, scaled by its own bonus rate.
                playerController.exGauge += playerController.ClassInfo.hitExGauge * (1 + exGaugeBonusRate);
            }
        }
    }

    /// <summary>
    /// HP and MP steal are rolled separately, so one hit can trigger both, either or neither.
    /// </summary>
    void DamageVamp(ObjectBase attackerObjBase, int damage)
    {
        // The attacker's screen position is divided by the screen size below, so the UI gets
        // coordinates from 0 to 1.
        Vector3 vector = Camera.main.WorldToScreenPoint(attackerObjBase.transform.position);

        //HP흡수
        if (MathUtil.RandomSuccess(0.0f, 1.0f, attackerObjBase.hpVampChance))
        {
            float amount = Mathf.Max(damage * attackerObjBase.hpVampAmount, 1.0f); //  1 이하 표시 불가능해서 1로 변경

            attackerObjBase.ChangeStatus(ObjectBase.StatusType.HP, false, amount);

            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowDamage(amount, vector.x / Screen.width, vector.y / Screen.height, FloatingHeader.HeaderType.LIFE_STEAL, FloatingHeader.DefType.None);
        }

        //MP흡수
        if (MathUtil.RandomSuccess(0.0f, 1.0f, attackerObjBase.mpVampChance))
        {
            float amount = Mathf.Max(damage * attackerObjBase.mpVampAmount, 1.0f); //  1 이하 표시 불가능해서 1로 변경

            attackerObjBase.ChangeStatus(ObjectBase.StatusType.MP, false, amount);

            SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowDamage(amount, vector.x / Screen.width, vector.y / Screen.height, FloatingHeader.HeaderType.MANA_STEAL, FloatingHeader.DefType.None);
        }
    }
}
