/*
 * Holds a game object's combat and progression stats in SecureTypeForUnity wrapper fields. Each
 * stat is exposed through an override of an ObjectBase property, so callers read and write plain
 * int and float values while storage stays in the wrapper types. Every getter converts the stored
 * wrapper to a primitive and every setter converts back, and no setter clamps or validates. Most
 * properties map one to one onto a field, but NTTotalArmor, Mana and TotalHealthPoint multiply a
 * base field by a bonus-rate property. Nothing is shared beyond these instance fields, and no call
 * order is required.
 */
using UnityEngine;

/// <summary>
/// Abstract, so only subclasses are created. Subclasses can reach the protected fields directly and
/// bypass the properties, which includes the raw mana base that Mana never returns unscaled.
/// </summary>
public abstract class SecureObjectBase : ObjectBase {
    /// <summary>
    /// Field initializers assign plain literals, so each field starts as a primitive converted into
    /// its wrapper type. Level starts at 1.
    /// </summary>
    protected SecureTypeForUnity.SecureInt _slevel										= 1;			// 레벨
    protected SecureTypeForUnity.SecureFloat _sattackPower                               = 1f;		// 공격력
    /// <summary>
    /// Fields named as bonus rates default to 1f because they act as multipliers, and a base times
    /// 1 is unchanged. Chances, reductions and additive rates default to 0f instead.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat _sbonusAttackPowerRate                      = 1f;		// 공격력 보너스 비율
    protected SecureTypeForUnity.SecureFloat _scriticalChance                            = 0f;		// 치명타 확률
    protected SecureTypeForUnity.SecureFloat _sbonusCriticalChance                       = 0f;		// 치명타 확률 보너스
    protected SecureTypeForUnity.SecureFloat _scriticalChanceRateDef                     = 0f;		// 치명타 확률 감소율
    protected SecureTypeForUnity.SecureFloat _sarmor                                     = 1f;		// 방어력
    protected SecureTypeForUnity.SecureFloat _sbonusArmorRate                            = 1f;		// 방어력 보너스 비율
    protected SecureTypeForUnity.SecureFloat _sptDamageReductionRate                     = 0f;		// 물리 공격 감소율
    protected SecureTypeForUnity.SecureFloat _smtDamageReductionRate                     = 0f;		// 마법 공격 감소율
    protected SecureTypeForUnity.SecureFloat _sptAttackPowerRate                         = 0f;		// 물리 공격력 증가 비율
    protected SecureTypeForUnity.SecureFloat _smtAttackPowerRate                         = 0f;		// 마법 공격력 증가 비율
    /// <summary>
    /// This is the base maximum health. TotalHealthPoint scales it by the health bonus rate, while
    /// HealthPoint returns it unscaled.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat _shealthPoint                               = 1f;		// 체력
    protected SecureTypeForUnity.SecureFloat _sbonusHealthPointRate                      = 1f;		// 체력 보너스 비율
    /// <summary>
    /// No getter returns this value unscaled. Mana multiplies it by BonusManaRate on read but
    /// stores into it unscaled on write.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat _smana                                      = 1f;		// 마나
    protected SecureTypeForUnity.SecureFloat _sbonusManaRate                             = 1f;		// 마나 보너스 비율
    /// <summary>
    /// Current health and mana start at 1 whatever the maximums are. Nothing in this class keeps
    /// them within TotalHealthPoint or Mana.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat _scurrentHealthPoint                        = 1f;		// 현재 체력
    protected SecureTypeForUnity.SecureFloat _scurrentManaPoint                          = 1f;		// 현재 마나
    /// <summary>
    /// Critical damage defaults to 2f, the only stat here that starts above 1.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat _scriticalDamage							= 2f;		// 치명타 대미지
    protected SecureTypeForUnity.SecureFloat _scriticalDamageDef                         = 0f;		// 치명타 대미지 감소율
    protected SecureTypeForUnity.SecureFloat _sattackDamage								= 0f;		// 공격대미지
    protected SecureTypeForUnity.SecureFloat _sattackSpeed								= 1f;		// 공격속도
    protected SecureTypeForUnity.SecureFloat _sbonusAttackSpeedRate						= 1f;		// 공격속도 보너스 비율
    protected SecureTypeForUnity.SecureFloat _sreceivingDamageReduction                  = 0f;		// 받는 대미지 감소
    protected SecureTypeForUnity.SecureFloat _sconsumeManaReduction						= 0f;		// 마나 소모 감소율 (스킬 사용시)
    protected SecureTypeForUnity.SecureFloat _scooldownReduction                         = 0f;		// 쿨다운 감소율 (스킬)
    protected SecureTypeForUnity.SecureFloat _sescapeSuccessRate							= 0f;		// 도망가기 성공률
    protected SecureTypeForUnity.SecureFloat _smovementSpeed                             = 1f;		// 이동속도
    protected SecureTypeForUnity.SecureFloat _sbonusMovementSpeedRate                    = 1f;		// 이동속도 보너스 비율
    protected SecureTypeForUnity.SecureFloat _sthorns                                    = 0f;		// 가시 대미지 증가율
    protected SecureTypeForUnity.SecureFloat _sthornsDef                                 = 0f;		// 가시 대미지 감소율
    protected SecureTypeForUnity.SecureFloat _sdoubleAtkChance                           = 0f;		// 연속 공격 확률
    protected SecureTypeForUnity.SecureFloat _sdoubleAtkPowerRate                        = 1f;		// 연속 공격 대미지 비율
    protected SecureTypeForUnity.SecureFloat _spotionRate                                = 1f;		// 포션 회복량 보너스 비율
    protected SecureTypeForUnity.SecureFloat _ssubExpBonusRate                           = 0f;		// 보조 경험치 보너스율
    /// <summary>
    /// The vamp fields lack the _s prefix but use the same SecureFloat type and are exposed like
    /// the others.
    /// </summary>
    protected SecureTypeForUnity.SecureFloat _hpVampChance                               = 0f;		// 체력 흡수 확률
    protected SecureTypeForUnity.SecureFloat _hpVampAmount                               = 0f;		// 체력 흡수 양
    protected SecureTypeForUnity.SecureFloat _mpVampChance                               = 0f;		// 마나 흡수 확률
    protected SecureTypeForUnity.SecureFloat _mpVampAmount                               = 0f;		// 마나 흡수 양
    protected SecureTypeForUnity.SecureFloat _aprTypeBalance                             = 0f;		// 물리, 마법 공격력 차이
    protected SecureTypeForUnity.SecureFloat _exp                                        = 0f;		// 현재 경험치
    protected SecureTypeForUnity.SecureFloat _exGaugeBonusRate                           = 0f;       // Expert Game 획득량 보너스 비율
    protected SecureTypeForUnity.SecureFloat _sadditionalBuffDuration                    = 0f;       // 버프 지속시간 증가 비율

    // Properties
    public override int Level
    {
        // The getter returns the SecureInt through its conversion to int, and the setter wraps the
        // incoming int. No bounds are applied, so zero or negative levels are stored as given.
        get
        {
            return this._slevel;
        }
        set
        {
            this._slevel = value;
        }
    }

    public override float AttackPower
    {
        get
        {
            return this._sattackPower;
        }
        set
        {
            this._sattackPower = value;
        }
    }
    /// <summary>
    /// NTAttackPowerRate reads and writes _sbonusAttackPowerRate, so the property name does not
    /// match its field. Trace uses by the field name as well as the property.
    /// </summary>
    public override float NTAttackPowerRate
    {
        get
        {
            return this._sbonusAttackPowerRate;
        }
        set
        {
            this._sbonusAttackPowerRate = value;
        }
    }
    public override float CriticalChance
    {
        get
        {
            return this._scriticalChance;
        }
        set
        {
            this._scriticalChance = value;
        }
    }
    public override float CriticalChanceRateDef
    {
        get
        {
            return this._scriticalChanceRateDef;
        }
        set
        {
            this._scriticalChanceRateDef = value;
        }
    }
    /// <summary>
    /// BonusCriticalChance is stored apart from CriticalChance, and this class never adds the two
    /// together.
    /// </summary>
    public override float BonusCriticalChance
    {
        get
        {
            return this._sbonusCriticalChance;
        }
        set
        {
            this._sbonusCriticalChance = value;
        }
    }
    public override float Armor
    {
        get
        {
            return this._sarmor;
        }
        set
        {
            this._sarmor = value;
        }
    }
    /// <summary>
    /// NTArmorRate backs _sbonusArmorRate and is the multiplier that NTTotalArmor reads.
    /// </summary>
    public override float NTArmorRate
    {
        get
        {
            return this._sbonusArmorRate;
        }
        set
        {
            this._sbonusArmorRate = value;
        }
    }
    public override float PTDamageReductionRate
    {
        get
        {
            return this._sptDamageReductionRate;
        }
        set
        {
            this._sptDamageReductionRate = value;
        }
    }
    public override float MTDamageReductionRate
    {
        get
        {
            return this._smtDamageReductionRate;
        }
        set
        {
            this._smtDamageReductionRate = value;
        }
    }
    public override float PTAttackPowerRate
    {
        get
        {
            return this._sptAttackPowerRate;
        }
        set
        {
            this._sptAttackPowerRate = value;
        }
    }
    public override float MTAttackPowerRate
    {
        get
        {
            return this._smtAttackPowerRate;
        }
        set
        {
            this._smtAttackPowerRate = value;
        }
    }
    public override float HealthPoint
    {
        get
        {
            return this._shealthPoint;
        }
        set
        {
            this._shealthPoint = value;
        }
    }
    public override float BonusHealthPointRate
    {
        get
        {
            return this._sbonusHealthPointRate;
        }
        set
        {
            this._sbonusHealthPointRate = value;
        }
    }
    public override float BonusManaRate
    {
        get
        {
            return this._sbonusManaRate;
        }
        set
        {
            this._sbonusManaRate = value;
        }
    }
    /// <summary>
    /// Setting current health stores the value as is. A value below zero or above TotalHealthPoint
    /// is not prevented here.
    /// </summary>
    public override float CurrentHealthPoint
    {
        get
        {
            return this._scurrentHealthPoint;
        }
        set
        {
            this._scurrentHealthPoint = value;
        }
    }
    public override float CurrentManaPoint
    {
        get
        {
            return this._scurrentManaPoint;
        }
        set
        {
            this._scurrentManaPoint = value;
        }
    }
    public override float CriticalDamage
    {
        get
        {
            return this._scriticalDamage;
        }
        set
        {
            this._scriticalDamage = value;
        }
    }
    public override float CriticalDamageDef
    {
        get
        {
            return this._scriticalDamageDef;
        }
        set
        {
            this._scriticalDamageDef = value;
        }
    }
    public override float AttackDamage
    {
        get
        {
            return this._sattackDamage;
        }
        set
        {
            this._sattackDamage = value;
        }
    }
    public override float AttackSpeed
    {
        get
        {
            return this._sattackSpeed;
        }
        set
        {
            this._sattackSpeed = value;
        }
    }
    public override float BonusAttackSpeedRate
    {
        get
        {
            return this._sbonusAttackSpeedRate;
        }
        set
        {
            this._sbonusAttackSpeedRate = value;
        }
    }
    public override float ReceivingDamageReduction
    {
        get
        {
            return this._sreceivingDamageReduction;
        }
        set
        {
            this._sreceivingDamageReduction = value;
        }
    }
    public override float ConsumeManaReduction
    {
        get
        {
            return this._sconsumeManaReduction;
        }
        set
        {
            this._sconsumeManaReduction = value;
        }
    }
    public override float CooldownReduction
    {
        get
        {
            return this._scooldownReduction;
        }
        set
        {
            this._scooldownReduction = value;
        }
    }
    public override float EscapeSuccessRate
    {
        get
        {
            return this._sescapeSuccessRate;
        }
        set
        {
            this._sescapeSuccessRate = value;
        }
    }
    public override float MovementSpeed
    {
        get
        {
            return this._smovementSpeed;
        }
        set
        {
            this._smovementSpeed = value;
        }
    }
    public override float BonusMovementSpeedRate
    {
        get
        {
            return this._sbonusMovementSpeedRate;
        }
        set
        {
            this._sbonusMovementSpeedRate = value;
        }
    }
    /// <summary>
    /// thorns and thornsDef keep the lowercase names of the ObjectBase members they override. They
    /// back a thorns damage increase and decrease pair.
    /// </summary>
    public override float thorns
    {
        get
        {
            return this._sthorns;
        }
        set
        {
            this._sthorns = value;
        }
    }
    public override float thornsDef
    {
        get
        {
            return this._sthornsDef;
        }
        set
        {
            this._sthornsDef = value;
        }
    }
    public override float doubleAtkChance
    {
        get
        {
            return this._sdoubleAtkChance;
        }
        set
        {
            this._sdoubleAtkChance = value;
        }
    }
    public override float doubleAtkPowerRate
    {
        get
        {
            return this._sdoubleAtkPowerRate;
        }
        set
        {
            this._sdoubleAtkPowerRate = value;
        }
    }
    public override float PotionRate
    {
        get
        {
            return this._spotionRate;
        }
        set
        {
            this._spotionRate = value;
        }
    }
    public override float SubExpBonusRate
    {
        get
        {
            return this._ssubExpBonusRate;
        }
        set
        {
            this._ssubExpBonusRate = value;
        }
    }
    public override float hpVampChance
    {
        get
        {
            return this._hpVampChance;
        }
        set
        {
            this._hpVampChance = value;
        }
    }
    public override float hpVampAmount
    {
        get
        {
            return this._hpVampAmount;
        }
        set
        {
            this._hpVampAmount = value;
        }
    }
    public override float mpVampChance
    {
        get
        {
            return this._mpVampChance;
        }
        set
        {
            this._mpVampChance = value;
        }
    }
    public override float mpVampAmount
    {
        get
        {
            return this._mpVampAmount;
        }
        set
        {
            this._mpVampAmount = value;
        }
    }
    public override float aprTypeBalance
    {
        get
        {
            return this._aprTypeBalance;
        }
        set
        {
            this._aprTypeBalance = value;
        }
    }
    /// <summary>
    /// Exp is stored as a float. This class never compares it with Level or changes Level from it.
    /// </summary>
    public override float Exp
    {
        get
        {
            return this._exp;
        }
        set
        {
            this._exp = value;
        }
    }
    public override float ExGaugeBonusRate
    {
        get
        {
            return this._exGaugeBonusRate;
        }
        set
        {
            this._exGaugeBonusRate = value;
        }
    }

    /// <summary>
    /// AdditionalBuffDuration wraps _sadditionalBuffDuration, which starts at 0f until a caller
    /// sets it.
    /// </summary>
    public override float AdditionalBuffDuration
    {
        get
        {
            return this._sadditionalBuffDuration;
        }
        set
        {
            this._sadditionalBuffDuration = value;
        }
    }
    /// <summary>
    /// Read-only total armor is the stored base armor times NTArmorRate. For example, base 10 and
    /// rate 1.5 give 15, and the defaults give 1. The base is read straight from the field, but the
    /// rate goes through the overridable property. A subclass overriding NTArmorRate therefore
    /// changes this result, while one overriding Armor does not.
    /// </summary>
    public override float NTTotalArmor
    {
        get
        {
            return this._sarmor * this.NTArmorRate;
        }
    }

    /// <summary>
    /// Reading returns the base mana times BonusManaRate, but writing stores the value as the new
    /// base without dividing. With base 100 and rate 1.2, Mana reads 120. Assigning Mana = Mana
    /// stores 120, and the next read gives 144, so only base values belong in this setter.
    /// </summary>
    public override float Mana
    {
        get
        {
            return this._smana * this.BonusManaRate;
        }
        set
        {
            this._smana = value;
        }
    }

    /// <summary>
    /// Read-only maximum health is _shealthPoint times BonusHealthPointRate, so 200 and 1.1 give
    /// 220. There is no setter, so change HealthPoint or the rate instead. As with NTTotalArmor,
    /// only the rate goes through a property.
    /// </summary>
    public override float TotalHealthPoint
    {
        get
        {
            return this._shealthPoint * this.BonusHealthPointRate;
        }
    }
}
