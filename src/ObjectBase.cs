/*
 * Abstract base for every combat object. It declares the stat properties that subclasses back, and
 * it holds the shared damage, heal and death flow. ApplyDamage clamps the incoming damage and
 * shows the floating number. It then lowers CurrentHealthPoint, lets the StateController react,
 * and shows, updates or removes the HP gauge. LateUpdate pins the object to the stage ground
 * height, moves a gauge that is on screen, and calls DieInternal once HP falls below 0.0001.
 * ChangeStatus is the path for healing and mana changes, and it caps values at the maximum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using static FloatingHeader;
using KritikaMobile.Network.Model;

using N = StaticData.NpcData;

public abstract class ObjectBase : MonoBehaviour
{
    public enum ObjectType
    {
        UNDEFINED,
        Player,
        NPC,
        OPPONENT,
        STRIKER,
        TEAMMATE,
        PET
    }

    /// <summary>
    /// Gives this enum its own XML type name, so XML serialization does not mix it up with other
    /// types called StatusType.
    /// </summary>
    [System.Xml.Serialization.XmlType("ObjectBaseStatusType")]
    public enum StatusType
    {
        NONE = -1,
        HP = 0,
        MP = 1,
        HPMP = 2,
    }

    [HideInInspector]
    public bool isDead;

    public bool isReallyDead
    {
        // Uses the same 0.0001 limit as LateUpdate, so an object counts as dead here in the same
        // frame that would trigger DieInternal, even before isDead is set.
        get
        {
            return isDead || CurrentHealthPoint < 0.0001f; 
        }
    }

    [HideInInspector]
    public Vector3 Scale;

    [HideInInspector]
    public StaticData.SetStance.StanceType Stance;

    /// <summary>
    /// These flags are counters, not booleans, so effects that overlap can each add and remove one.
    /// The shield is active while the count is above 0.
    /// </summary>
    [HideInInspector]
    public int UnhitableFlag;

    [HideInInspector]
    public int SuperArmorFlag;

    [HideInInspector]
    public int SSuperArmorFlag;

    [HideInInspector]
    public int SSSuperArmorFlag;

    [HideInInspector]
    public int HitNoDamage;

    /// <summary>
    /// Goes by priority: UNHITABLE first, then HIT_NODAMANGE, then the three super armor levels
    /// from strongest to weakest. An object with both UnhitableFlag 1 and SuperArmorFlag 2 reports
    /// UNHITABLE.
    /// </summary>
    public StaticData.SetShieldState.ShieldType ShieldState
    {
        get
        {
            if (UnhitableFlag > 0)
            {
                return StaticData.SetShieldState.ShieldType.UNHITABLE;
            }
            else if (HitNoDamage > 0)
            {
                return StaticData.SetShieldState.ShieldType.HIT_NODAMANGE;
            }
            else if (SSSuperArmorFlag > 0)
            {
                return StaticData.SetShieldState.ShieldType.SSSUPERARMOR;
            }
            else if (SSuperArmorFlag > 0)
            {
                return StaticData.SetShieldState.ShieldType.SSUPERARMOR;
            }
            else if (SuperArmorFlag > 0)
            {
                return StaticData.SetShieldState.ShieldType.SUPERARMOR;
            }
            else
            {
                return StaticData.SetShieldState.ShieldType.NONE;
            }
        }
    }

    [HideInInspector]
    public bool ignoreCrach;

    private int uiUpdateFrame = 0;

    protected Transform tr;

    /// <summary>
    /// True while the HP gauge shown by DisplayGauge is on screen. LateUpdate then moves the gauge
    /// with the object, and ApplyDamage updates it instead of adding a new one.
    /// </summary>
    protected bool sendPositionToUI = false;

    protected bool isBossRank;

    public abstract int Level { get; set; }

    public abstract float AttackPower { get; set; }

    public abstract float NTAttackPowerRate { get; set; }

    public abstract float CriticalChance { get; set; }

    public abstract float CriticalChanceRateDef { get; set; }

    public abstract float BonusCriticalChance { get; set; }

    public abstract float Armor { get; set; }

    public abstract float NTTotalArmor { get; }

    public abstract float NTArmorRate { get; set; }

    public abstract float PTDamageReductionRate { get; set; }

    public abstract float MTDamageReductionRate { get; set; }

    public abstract float PTAttackPowerRate { get; set; }

    public abstract float MTAttackPowerRate { get; set; }

    public abstract float HealthPoint { get; set; }

    public abstract float TotalHealthPoint { get; }

    public abstract float BonusHealthPointRate { get; set; }

    public abstract float Mana { get; set; }

    public abstract float BonusManaRate { get; set; }

    public abstract float CurrentHealthPoint { get; set; }

    public abstract float CurrentManaPoint { get; set; }

    public abstract float AttackDamage { get; set; }

    public abstract float AttackSpeed { get; set; }

    public abstract float BonusAttackSpeedRate { get; set; }

    public abstract float ReceivingDamageReduction { get; set; }

    public abstract float ConsumeManaReduction { get; set; }

    public abstract float CooldownReduction { get; set; }

    public abstract float EscapeSuccessRate { get; set; }

    public abstract float MovementSpeed { get; set; }

    public abstract float BonusMovementSpeedRate { get; set; }

    public abstract float CriticalDamage { get; set; }

    public abstract float CriticalDamageDef { get; set; }

    public abstract float thorns { get; set; }

    public abstract float thornsDef { get; set; }

    public abstract float doubleAtkChance { get; set; }

    public abstract float doubleAtkPowerRate { get; set; }

    public abstract float PotionRate { get; set; }

    public abstract float SubExpBonusRate { get; set; }

    public abstract float hpVampChance { get; set; }

    public abstract float hpVampAmount { get; set; }

    public abstract float mpVampChance { get; set; }

    public abstract float mpVampAmount { get; set; }

    public abstract float aprTypeBalance { get; set; }

    public abstract float Exp { get; set; }

    public abstract float ExGaugeBonusRate { get ; set; }

    public abstract float AdditionalBuffDuration { get; set; }

    public abstract void OnDieObject();

    public abstract bool IsPlayer();

    public abstract string GetActionListId();

    public abstract ObjectType ObjectBaseType();

    protected abstract void DieInternal();

    public abstract NpcData.NPCRankType GetRank();

    public abstract string GetDataId();

    public float GetBaseDamage()
    {
        return AttackDamage;
    }

    /// <summary>
    /// Shows the gauge for 2 seconds after a hit and then removes it. It is started and stopped by
    /// its string name, which StopCoroutine("DisplayGauge") needs in order to find it.
    /// </summary>
    IEnumerator DisplayGauge()
    {
        sendPositionToUI = true;
        yield return new WaitForSeconds(2.0f);
        sendPositionToUI = false;
        UIInGameManager.Instance.UI_OnRemoveHpGauge(GetInstanceID().ToString());
    }

    public virtual string GetSkillListId()
    {
        return GetActionListId();
    }

    /// <summary>
    /// Returns the damage as an int. A player gets the HP actually lost, rounded up. The early path
    /// for a champion gauge rounds down instead.
    /// </summary>
    protected int ApplyDamage(DamageInfo damageInfo, bool isCritical, bool isThorns, DefType defType)
    {
        // A dead object or a stage that is not playing takes no damage and shows no number.
        if (isDead || !SingletonMonoBehaviour<StageManager>.Instance.IsPlaying())
            return 0;

        // Any hit does at least 1, so a damage of 0.3 becomes 1 before the shield check. Under
        // HIT_NODAMANGE the hit is set to 0 after that.
        float receivedDamage = Mathf.Max(1f, damageInfo.damage);

        if (ShieldState == StaticData.SetShieldState.ShieldType.HIT_NODAMANGE)
        {
            receivedDamage = 0;
        }

        Vector3 damagePos = Camera.main.WorldToScreenPoint(transform.position);
        FloatingHeader.HeaderType headerType = FloatingHeader.HeaderType.PLAYER;

        if (tag == "NPC")
        {
            headerType = FloatingHeader.HeaderType.NPC;
        }

        // Later checks win: thorns beats critical, and critical beats the NPC or player header.
        if (isCritical)
            headerType = FloatingHeader.HeaderType.CRITICAL;

        if (isThorns)
            headerType = FloatingHeader.HeaderType.THORNS;

        // The screen position is divided by the screen size, so the UI gets coordinates from 0 to
        // 1.
        SingletonMonoBehaviour<UIInGameManager>.Instance.UI_OnShowDamage(receivedDamage, damagePos.x / Screen.width, damagePos.y / Screen.height, headerType, defType);

        float oldHealthPoint = CurrentHealthPoint;

        CurrentHealthPoint -= receivedDamage;

        // AfterHit runs after HP is lowered, so state reactions can already see the new value.
        AfterHit();

        // A player's figure is capped at the HP left. With 50 HP and 80 damage, HP goes to -30,
        // the figure becomes 50 - 0 = 50, and the return value is 50. Other objects return 80.
        if (IsPlayer())
        {
            receivedDamage = oldHealthPoint - (CurrentHealthPoint < 0 ? 0 : CurrentHealthPoint);
        }

        bool alive = CurrentHealthPoint > 0 ? true : false;

        if (!alive)
        {
            // On a fatal hit, the gauge gets a last update and is removed if it was shown, or if
            // this is the player or a boss. Other gauges are simply not added.
            if (sendPositionToUI || isPlayerController || isBossRank)
            {
                sendPositionToUI = false;
                StopCoroutine("DisplayGauge");

                UIInGameManager.Instance.UI_OnUpdateHpGaugeValue(GetInstanceID().ToString(), TotalHealthPoint, CurrentHealthPoint);
                UIInGameManager.Instance.UI_OnRemoveHpGauge(GetInstanceID().ToString());
            }
        }
        else
        {
            // When the gauge is already showing, team arena mates and opponents just get a value
            // update. Champion enemies update and return early. For any other object the 2 second
            // timer is stopped, so that coroutine no longer removes the gauge.
            if (sendPositionToUI)
            {
                if (this is EnemyController)
                {
                    EnemyController enemyController = this as EnemyController;
                    if (enemyController.isChamp)
                    {
                        UIInGameManager.Instance.UI_OnUpdateHpGaugeValue(GetInstanceID().ToString(), TotalHealthPoint, CurrentHealthPoint);
                        return Mathf.FloorToInt(receivedDamage);
                    }
                    else
                    {
                        StopCoroutine("DisplayGauge");
                    }
                }
                else if (this is TeamArenaMateController)
                {
                    UIInGameManager.Instance.UI_OnUpdateHpGaugeValue(GetInstanceID().ToString(), TotalHealthPoint, CurrentHealthPoint);
                }
                else if (this is TeamArenaOpponentController)
                {
                    UIInGameManager.Instance.UI_OnUpdateHpGaugeValue(GetInstanceID().ToString(), TotalHealthPoint, CurrentHealthPoint);
                }
                else
                {
                    StopCoroutine("DisplayGauge");
                }

                UIInGameManager.Instance.UI_OnUpdateHpGaugeValue(GetInstanceID().ToString(), TotalHealthPoint, CurrentHealthPoint);
            }
            else
            {
                if (this is EnemyController)
                {
                    EnemyController enemyController = this as EnemyController;

                    if (StaticData.NpcData.IsBossType(enemyController.npcData.Rank))
                    {
                        UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Boss", TotalHealthPoint, CurrentHealthPoint);
                    }
                    else if (enemyController.npcData.Rank == NpcData.NPCRankType.CHAMPION ||
                            enemyController.npcData.Rank == NpcData.NPCRankType.DT_CHAMPION ||
                            enemyController.npcData.Rank == NpcData.NPCRankType.HELL_CHAMPION)
                    {
                        UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), "Champion", TotalHealthPoint, CurrentHealthPoint);
                    }
                    else
                    {
                        UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), tag.ToString(), TotalHealthPoint, CurrentHealthPoint);
                    }
                }
                else if (this is TeamArenaMateController)
                {
                    TeamArenaMateController mateController = this as TeamArenaMateController;
                    UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), tag.ToString(), TotalHealthPoint, CurrentHealthPoint, mateController.mateInfo.name);
                }
                else if (this is TeamArenaOpponentController)
                {
                    TeamArenaOpponentController opponentController = this as TeamArenaOpponentController;
                    UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), tag.ToString(), TotalHealthPoint, CurrentHealthPoint, opponentController.opponent.name);
                }
                else
                {
                    UIInGameManager.Instance.UI_OnAddHpGauge(GetInstanceID().ToString(), tag.ToString(), TotalHealthPoint, CurrentHealthPoint);
                }
				
                StartCoroutine("DisplayGauge");
            }
        }

        // The low-HP warning turns on at 20% or less. For example, 200 of 1000 HP turns it on.
        // ChangeStatusHp turns it off again once HP is above 20%.
        if (IsPlayer() && CurrentHealthPoint / TotalHealthPoint <= 0.2f)
        {
            UIInGameManager.Instance.UI_StartHpWarning(true);
        }

        return Mathf.CeilToInt(receivedDamage);
    }

    public virtual int SetDamage(DamageInfo damageInfo, bool isCritical, bool isThorns, DefType defType)
    {
        return ApplyDamage(damageInfo, isCritical, isThorns, defType);
    }

    protected void InnerUpdate()
    {

    }

    protected bool InnerDie()
    {
        return true;
    }

    /// <summary>
    /// With rate set, delta is a percentage of the maximum. Otherwise it is a flat amount. HPMP
    /// applies the same delta to both.
    /// </summary>
    public void ChangeStatus(StatusType type, bool rate, float delta)
    {
        switch (type)
        {
            case StatusType.HP:
                ChangeStatusHp(rate, delta);
                break;
            case StatusType.MP:
                ChangeStatusMp(rate, delta);
                break;
            case StatusType.HPMP:
                ChangeStatusHp(rate, delta);
                ChangeStatusMp(rate, delta);
                break;
        }
    }

    private void ChangeStatusHp(bool rate, float delta)
    {
        // Negative or near-zero HP is raised to 0 first, so a heal starts from 0 and not from an
        // overkill amount.
        CurrentHealthPoint = CurrentHealthPoint < 0.0001f ? 0 : CurrentHealthPoint;

        float prevHP = CurrentHealthPoint;

        if (rate)
        {
            // A percentage turns into points here. For example, 30 with a TotalHealthPoint of 1000
            // becomes 300.
            delta = delta * 0.01f * TotalHealthPoint;
        }

        CurrentHealthPoint += delta;

        if(IsPlayer() && CurrentHealthPoint / TotalHealthPoint > 0.2f)
        {
            UIInGameManager.Instance.UI_StartHpWarning(false);
        }

        // HP is capped at TotalHealthPoint. A delta of 300 from 900 of 1000 ends at 1000.
        if (CurrentHealthPoint > TotalHealthPoint)
        {
            CurrentHealthPoint = TotalHealthPoint;
        }

        if (IsPlayer())
        {
            // The heal reported is the HP actually gained after the cap. In the example of 900 +
            // 300 capped at 1000, that is 100.
            BattleManager.Instance.HealPc(Mathf.FloorToInt(CurrentHealthPoint - prevHP));
        }

        if (UIInGameManager.IsInit)
            UIInGameManager.Instance.UI_OnUpdateHpGaugeValue(GetInstanceID().ToString(), TotalHealthPoint, CurrentHealthPoint);
    }

    private void ChangeStatusMp(bool rate, float delta)
    {
        // Mana is handled the same way as HP, with Mana as both the percentage base and the cap.
        // The MP gauge is keyed by the object's tag, not by its instance ID.
        CurrentManaPoint = CurrentManaPoint < 0 ? 0 : CurrentManaPoint;

        if (rate)
        {
            delta = delta * 0.01f * Mana;
        }

        CurrentManaPoint += delta;

        if (CurrentManaPoint > Mana)
        {
            CurrentManaPoint = Mana;
        }

        UIInGameManager.Instance.UI_OnUpdateMpGaugeValue(gameObject.tag, Mana, CurrentManaPoint);
    }

    /// <summary>
    /// Caches the transform and StateController that later methods use. It also sets thorns to 0
    /// before any status is copied.
    /// </summary>
    void Awake()
    {
        tr = transform;
        sendPositionToUI = false;

        thorns = 0;
        objectStateController = gameObject.GetComponent(typeof(StateController)) as StateController;

        isPlayerController = this is PlayerController;
    }

    void Start()
    {
    }

    public void PutOnGround()
    {
        Vector3 pos = tr.position;
        pos.y = SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.groundHeight;
        tr.position = pos;
    }

    /// <summary>
    /// While a stage exists, the object is snapped to the ground height every frame. After that, a
    /// visible gauge follows it, and death is checked once HP drops under the limit while isDead is
    /// still false.
    /// </summary>
    void LateUpdate()
    {
        if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStage)
        {
            tr.position = new Vector3(tr.position.x, SingletonMonoBehaviour<StageManager>.Instance.CurrentStage.groundHeight, tr.position.z);
        }

        if (sendPositionToUI)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            UIInGameManager.Instance.UI_OnUpdateHpGaugePos(GetInstanceID().ToString(), pos.x / Screen.width, pos.y / Screen.height);
        }

        if (CurrentHealthPoint < 0.0001f && !isDead)
        {
            DieInternal();
        }
    }

    /// <summary>
    /// Copies only the main stats. Bonus rates, thorns, vampire and double attack values are left
    /// as they are.
    /// </summary>
    protected void CopyStatus(ClassData.Status status)
    {
        AttackPower = status.AttackPower;
        AttackDamage = status.AttackDamage;
        Armor = status.Armor;
        HealthPoint = status.HealthPoint;
        Mana = status.Mana;
        CriticalChance = status.CriticalChance;
        CriticalDamage = status.CriticalDamage;
        AttackSpeed = status.AttackSpeed;
        MovementSpeed = status.MovementSpeed;
        ReceivingDamageReduction = status.ReceivingDamageReduction;
        ConsumeManaReduction = status.ConsumeManaReduction;
        CooldownReduction = status.CooldownReduction;
        EscapeSuccessRate = status.EscapeSuccessRate;
        PTAttackPowerRate = status.PTAttackPowerRate;
        PTDamageReductionRate = status.PTDamageReductionRate;
        MTAttackPowerRate = status.MTAttackPowerRate;
        MTDamageReductionRate = status.MTDamageReductionRate;
    }

    /// <summary>
    /// These hooks pass hits and attacks on to the StateController cached in Awake, and do nothing
    /// when there is none.
    /// </summary>
    public void BeforeHit(ref float damage, ObjectBase attackerObjBase, Projectile projectileData)
    {
        if (objectStateController != null)
        {
            objectStateController.BeforeHit(ref damage, attackerObjBase, projectileData);
        }
    }

    public void AfterHit()
    {
        if (objectStateController != null)
        {
            objectStateController.AfterHit();
        }
    }

    public void OnAttack(DamageInfo damage, ObjectBase defenderObj, DefType defType)
    {
        if (objectStateController != null)
        {
            objectStateController.OnAttack(damage, defenderObj, defType);
        }
    }

    private StateController objectStateController;

    private bool isPlayerController;

    /// <summary>
    /// Adds rate to doubleAtkPowerRate, but not below the minimum in general info. It returns the
    /// change actually made. For example, with a current value of 0.5, a minimum of 0.2 and a rate
    /// of -0.5, the value is set to 0.2 and -0.3 is returned, so the caller can undo exactly that
    /// amount.
    /// </summary>
    public float addDoubleAtkPowerRate(float rate)
    {
        float resultRate = doubleAtkPowerRate + rate;

        if (resultRate < StaticDataManager.Instance.generalInfo.doubleAtkPowerRateMin)
            resultRate = StaticDataManager.Instance.generalInfo.doubleAtkPowerRateMin;

        rate = resultRate - doubleAtkPowerRate;

        doubleAtkPowerRate = resultRate;

        return rate;
    }
}
