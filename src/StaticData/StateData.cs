/*
 * Defines the data for action states. Each class derives from StateBase, creates its runtime
 * Stage.State counterpart through CreateIState, and round-trips itself through a StaticDataStream.
 * In every class, a static Serialize casts the StateBase argument to its own type, writes the
 * shared StateBase part, then writes its own fields. The matching static Deserialize builds a
 * fresh instance, reads the StateBase part into it, then reads the same fields in the same order.
 * The byte layout is defined only by that matching call order, so any field added, removed or
 * moved in one method must change the same way in the other. ClassStatusBuff nests BaseStatusBuff
 * records, and BaseStatusBuff also applies its bonuses to a ClassData.Status.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using StaticData;
using StaticData.DataStream;

namespace StaticData
{
    [Serializable]
    [XmlType("ActionIndependentEffect")]
    public class ActionIndependentEffect : StateBase
    {
        public string effectPath;

        public ActionIndependentEffect()
        {
        }

        /// <summary>
        /// Each data class builds its matching runtime state from the GameObject it runs on, the
        /// owning action's id and this data object. The runtime state gets a reference to this same
        /// instance, as these are classes.
        /// </summary>
        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.ActionIndependentEffect(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            // Expects an ActionIndependentEffect. The StateBase header goes out before effectPath,
            // and Deserialize reads them back in that order.
            var state = _state as ActionIndependentEffect;

            StateBase.Serialize(stream, state);
            stream.Write(state.effectPath);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            // The fresh instance is filled one field at a time. If Deserialize read anything
            // Serialize did not write, or in another order, every later value in the stream would
            // shift.
            var state = new ActionIndependentEffect();
            
            StateBase.Deserialize(stream, state);
            stream.Read(ref state.effectPath);

            return state;
        }
    }

    [Serializable]
    [XmlType("AddStartBuff")]
    public class AddStartBuff : StateBase
    {
        [XmlElement("BuffName")]
        public string buffName;

        /// <summary>
        /// The default of 1 only matters when XML omits BuffLevel. Deserialize always overwrites it
        /// with the value from the stream.
        /// </summary>
        [XmlElement("BuffLevel")]
        public int buffLevel = 1;

        public AddStartBuff()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.AddStartBuff(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as AddStartBuff;

            StateBase.Serialize(stream, state);
            // buffName is written before buffLevel, and Deserialize mirrors that order.
            stream.Write(state.buffName);
            stream.Write(state.buffLevel);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new AddStartBuff();

            StateBase.Deserialize(stream, state);
            stream.Read(ref state.buffName);
            stream.Read(ref state.buffLevel);

            return state;
        }
    }

    [Serializable]
    [XmlType("AdditionalAttack")]
    public class AdditionalAttack : StateBase
    {
        /// <summary>
        /// All three start at 0 when XML leaves them out. The stream carries them as Count, then
        /// Probability, then AttackDamageRate.
        /// </summary>
        public int Count = 0;
        public float Probability = 0;
        public float AttackDamageRate = 0;

        public AdditionalAttack()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.AdditionalAttack(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as AdditionalAttack;

            StateBase.Serialize(stream, state);
            stream.Write(state.Count);
            stream.Write(state.Probability);
            stream.Write(state.AttackDamageRate);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new AdditionalAttack();

            StateBase.Deserialize(stream, state);
            stream.Read(ref state.Count);
            stream.Read(ref state.Probability);
            stream.Read(ref state.AttackDamageRate);

            return state;
        }
    }

    [Serializable]
    [XmlType("AllEnemySpeed")]
    public class AllEnemySpeed : StateBase
    {
        /// <summary>
        /// Has no initializer, so an XML entry without Speed leaves it at 0.
        /// </summary>
        public float Speed;

        public AllEnemySpeed()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.AllEnemySpeed(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as AllEnemySpeed;

            StateBase.Serialize(stream, state);
            stream.Write(state.Speed);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new AllEnemySpeed();

            StateBase.Deserialize(stream, state);
            stream.Read(ref state.Speed);

            return state;
        }
    }

    [Serializable]
    [XmlType("AttachToWeapon")]
    public class AttachToWeapon : StateBase
    {
        public Vector3Data  Position;
        public Vector3Data  Direction;

        public AttachToWeapon()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.AttachToWeapon(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as AttachToWeapon;

            StateBase.Serialize(stream, state);
            // The vectors go through VectorDataStream helpers instead of stream.Write, Position
            // before Direction in both methods.
            VectorDataStream.Write(stream, state.Position);
            VectorDataStream.Write(stream, state.Direction);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new AttachToWeapon();

            StateBase.Deserialize(stream, state);
            VectorDataStream.Read(stream, ref state.Position);
            VectorDataStream.Read(stream, ref state.Direction);

            return state;
        }
    }

    [Serializable]
    [XmlType("AvailableDirectionChange")]
    public class AvailableDirectionChange : StateBase
    {
        [XmlElement("Interpolation")]
        public bool interpolation = false;

        /// <summary>
        /// The defaults of false and 15 apply only when loading from XML; Deserialize replaces both
        /// with stream values.
        /// </summary>
        [XmlElement("InterpolationTime")]
        public float interpolationTime = 15f;

        public AvailableDirectionChange()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.AvailableDirectionChange(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as AvailableDirectionChange;

            StateBase.Serialize(stream, state);
            // The stream order differs from the declaration order: interpolationTime is written
            // and read before interpolation, and both methods must keep that order.
            stream.Write(state.interpolationTime);
            stream.Write(state.interpolation);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new AvailableDirectionChange();

            StateBase.Deserialize(stream, state);
            stream.Read(ref state.interpolationTime);
            stream.Read(ref state.interpolation);

            return state;
        }
    }

    [Serializable]
    [XmlType("BaseStatusBuff")]
    public class BaseStatusBuff : StateBase
    {
        /// <summary>
        /// Within AddBuffOnStatus, fields without Rate are flat amounts added to a stat, and Rate
        /// fields multiply it by (1 + rate). Every field starts at 0, which leaves the stat
        /// unchanged.
        /// </summary>
        public float BonusAttackPower = 0;
        public float BonusAttackPowerRate = 0;

        public float BonusAttackDamage = 0;

        public float BonusAttackSpeedRate = 0;
        public float BonusCriticalChance = 0;
        public float BonusHealthPoint = 0;
        public float BonusHealthPointRate = 0;
        public float BonusMana = 0;
        public float BonusManaRate = 0;
        public float BonusArmor = 0;
        public float BonusArmorRate = 0;
        public float BonusReceivingDamageReduction = 0;
        public float BonusMovementSpeedRate = 0;
        public float BonusThorns = 0;
        public float BonusThornsDef = 0;
        public float BonusCriticalDamage = 0;

        public float BonusConsumeManaReduction = 0;
        public float BonusCooltimeReduction = 0;
        public float BonusEscapeSuccessRate = 0;

        public float BonusDoubleAtkChance = 0;
        public float BonusDoubleAtkPowerRate = 0;

        public int BonusSuperArmorFlag = 0;

        public float BonusSubExpRate = 0;

        public float BonusPTAttackPowerRate = 0;
        public float BonusMTAttackPowerRate = 0;

        public BaseStatusBuff()
        {
        }

        /// <summary>
        /// Takes the status by ref so the changes land in the caller's variable. Where a stat has
        /// both a flat bonus and a rate, the flat amount is added first, so the rate also scales
        /// it. For example, AttackPower 100 with BonusAttackPower 20 and BonusAttackPowerRate 0.1
        /// becomes (100 + 20) × 1.1 = 132.
        /// </summary>
        public void AddBuffOnStatus(ref ClassData.Status originalStatus) 
        {
            originalStatus.AttackPower += BonusAttackPower;
            // The zero check only skips a multiply by 1.0, so removing it would not change the
            // result. A rate of -1 would multiply by 0 and zero the stat.
            if (BonusAttackPowerRate != 0)
            {
                originalStatus.AttackPower *= (1.0f + BonusAttackPowerRate);
            }

            // 공격력 고정 증가량
            originalStatus.AttackDamage += BonusAttackDamage;

            // 공격속도
            if (BonusAttackSpeedRate != 0)
            {
                // Attack speed has no flat bonus; only the rate applies. For example, 1.0 with
                // 0.25 gives 1.25.
                originalStatus.AttackSpeed *= (1.0f + BonusAttackSpeedRate);
            }

            // 치명타
            if (BonusCriticalChance != 0)
            {
                // Added with no clamping in this method, so 0.3 plus 0.8 yields 1.1.
                originalStatus.CriticalChance += BonusCriticalChance;
            }

            // 체력
            originalStatus.HealthPoint += BonusHealthPoint;
            if (BonusHealthPointRate != 0)
            {
                // A negative rate lowers the stat. HealthPoint 1000 with BonusHealthPoint 200 and
                // BonusHealthPointRate -0.5 gives (1000 + 200) × 0.5 = 600.
                originalStatus.HealthPoint *= (1.0f + BonusHealthPointRate);
            }

            // 마나
            originalStatus.Mana += BonusMana;
            if (BonusManaRate != 0)
            {
                originalStatus.Mana *= (1.0f + BonusManaRate);
            }

            // 방어력
            originalStatus.Armor += BonusArmor;
            if (BonusArmorRate != 0)
            {
                originalStatus.Armor *= (1.0f + BonusArmorRate);
            }

            // 받는 피해 감소량
            originalStatus.ReceivingDamageReduction += BonusReceivingDamageReduction;

            // 이동속도
            if (BonusMovementSpeedRate != 0)
            {
                // Like attack speed, movement speed is only scaled, never raised by a flat amount.
                originalStatus.MovementSpeed *= (1.0f + BonusMovementSpeedRate);
            }

            // 치명타 배율
            originalStatus.CriticalDamage += BonusCriticalDamage;
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.BaseStatusBuff(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as BaseStatusBuff;

            // Writes all 25 bonus fields after the StateBase header, in declaration order.
            // Deserialize repeats this sequence line for line.
            StateBase.Serialize(stream, state);
            stream.Write(state.BonusAttackPower);
            stream.Write(state.BonusAttackPowerRate);

            stream.Write(state.BonusAttackDamage);
            stream.Write(state.BonusAttackSpeedRate);

            stream.Write(state.BonusCriticalChance);
            stream.Write(state.BonusHealthPoint);
            stream.Write(state.BonusHealthPointRate);
            stream.Write(state.BonusMana);
            stream.Write(state.BonusManaRate);
            stream.Write(state.BonusArmor);
            stream.Write(state.BonusArmorRate);
            stream.Write(state.BonusReceivingDamageReduction);
            stream.Write(state.BonusMovementSpeedRate);

            stream.Write(state.BonusThorns);
            stream.Write(state.BonusThornsDef);
            stream.Write(state.BonusCriticalDamage);

            stream.Write(state.BonusConsumeManaReduction);
            stream.Write(state.BonusCooltimeReduction);
            stream.Write(state.BonusEscapeSuccessRate);

            stream.Write(state.BonusDoubleAtkChance);
            stream.Write(state.BonusDoubleAtkPowerRate);

            stream.Write(state.BonusSuperArmorFlag);

            stream.Write(state.BonusSubExpRate);

            stream.Write(state.BonusPTAttackPowerRate);
            stream.Write(state.BonusMTAttackPowerRate);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new BaseStatusBuff();

            StateBase.Deserialize(stream, state);
            // Reads the 25 bonus fields in the order Serialize wrote them. ClassStatusBuff also
            // calls this method for nested entries, so a change to this layout affects both record
            // types.
            stream.Read(ref state.BonusAttackPower);
            stream.Read(ref state.BonusAttackPowerRate);

            stream.Read(ref state.BonusAttackDamage);
            stream.Read(ref state.BonusAttackSpeedRate);

            stream.Read(ref state.BonusCriticalChance);
            stream.Read(ref state.BonusHealthPoint);
            stream.Read(ref state.BonusHealthPointRate);
            stream.Read(ref state.BonusMana);
            stream.Read(ref state.BonusManaRate);
            stream.Read(ref state.BonusArmor);
            stream.Read(ref state.BonusArmorRate);
            stream.Read(ref state.BonusReceivingDamageReduction);
            stream.Read(ref state.BonusMovementSpeedRate);

            stream.Read(ref state.BonusThorns);
            stream.Read(ref state.BonusThornsDef);
            stream.Read(ref state.BonusCriticalDamage);

            stream.Read(ref state.BonusConsumeManaReduction);
            stream.Read(ref state.BonusCooltimeReduction);
            stream.Read(ref state.BonusEscapeSuccessRate);

            stream.Read(ref state.BonusDoubleAtkChance);
            stream.Read(ref state.BonusDoubleAtkPowerRate);

            stream.Read(ref state.BonusSuperArmorFlag);

            stream.Read(ref state.BonusSubExpRate);

            stream.Read(ref state.BonusPTAttackPowerRate);
            stream.Read(ref state.BonusMTAttackPowerRate);

            return state;
        }
    }

	[Serializable]
	[XmlType("ChangeOwnerAction")]
	public class ChangeOwnerAction : StateBase 
	{
		/// <summary>
		/// Declares the four fields in a different order than the stream uses; see Serialize.
		/// </summary>
		[XmlElement("WhenOnUnbind")]
		public bool whenOnUnbind;
		[XmlElement("BaseAction")]
		public string baseAction;
		[XmlElement("ActionId")]
		public string actionId;

        /// <summary>
        /// Defaults to true, so XML must set IgnoreDestructibleobject to false to turn it off.
        /// </summary>
        [XmlElement("IgnoreDestructibleobject")]
        public bool ignoreDestructibleobject = true;

		public ChangeOwnerAction() 
        {
		}

        /// <summary>
        /// Inside this method the parameter actionId hides the field of the same name. The runtime
        /// state therefore receives the owning action's id, and it can reach the field only through
        /// the passed data object.
        /// </summary>
        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.ChangeOwnerAction(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as ChangeOwnerAction;

            StateBase.Serialize(stream, state);
            // The two booleans are written first, then baseAction and actionId. Deserialize reads
            // them in this same order, not in declaration order.
            stream.Write(state.whenOnUnbind);
            stream.Write(state.ignoreDestructibleobject);
            stream.Write(state.baseAction);
            stream.Write(state.actionId);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new ChangeOwnerAction();

            StateBase.Deserialize(stream, state);
            stream.Read(ref state.whenOnUnbind);
            stream.Read(ref state.ignoreDestructibleobject);
            stream.Read(ref state.baseAction);
            stream.Read(ref state.actionId);

            return state;
        }
	}

    /// <summary>
    /// Pairs a class type with a BaseStatusBuff. It is not a StateBase, so it has no Serialize of
    /// its own; ClassStatusBuff streams it inline. ClassTypeName is None when XML omits it.
    /// </summary>
    [Serializable]
    public class ClassStatus 
    {
        [XmlElement("BaseStatus")]
        public BaseStatusBuff BaseStatus;

        [XmlElement("ClassTypeName")]
        public ClassData.ClassType ClassTypeName = ClassData.ClassType.None;

        public ClassStatus()
        {
        }
    }

    [Serializable]
    [XmlType("ClassStatusBuff")]
    public class ClassStatusBuff : StateBase
    {
        /// <summary>
        /// XmlElement on a List makes each item a repeated ClassStatus element with no wrapper
        /// element around them.
        /// </summary>
        [XmlElement("ClassStatus")]
        public List<ClassStatus> ClassStatusList;

        public ClassStatusBuff()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.ClassStatusBuff(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as ClassStatusBuff;

            StateBase.Serialize(stream, state);

            // The layout is an existence flag for the list, then, if the list is present, a count.
            // Each entry follows as its class type, an existence flag for BaseStatus and, when
            // that is set, a full BaseStatusBuff record including its own StateBase header. A null
            // list writes only the flag, while an empty list writes the flag and a count of 0, so
            // the two stay distinct.
            stream.WriteExists(state.ClassStatusList);
            if (state.ClassStatusList != null)
            {
                stream.WriteLength(state.ClassStatusList.Count);
                foreach (var classStatus in state.ClassStatusList)
                {
                    stream.Write(classStatus.ClassTypeName);
                    stream.WriteExists(classStatus.BaseStatus);
                    if (classStatus.BaseStatus != null)
                    {
                        BaseStatusBuff.Serialize(stream, classStatus.BaseStatus);
                    }
                }
            }
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new ClassStatusBuff();

            StateBase.Deserialize(stream, state);

            // Mirrors the flag, so a list written as null comes back null rather than empty.
            if (!stream.ReadExists())
            {
                state.ClassStatusList = null;
            }
            else
            {
                state.ClassStatusList = new List<ClassStatus>();
                var length = stream.ReadLength();
                for (int i = 0; i < length; ++i)
                {
                    var classStatus = new ClassStatus();
                    // ClassTypeName was written with Write and is read back into the enum field
                    // with ReadEnum.
                    stream.ReadEnum(ref classStatus.ClassTypeName);
                    // BaseStatusBuff.Deserialize returns StateBase, so the result is cast back. A
                    // cleared flag leaves this entry's BaseStatus null, as it was when written.
                    classStatus.BaseStatus = stream.ReadExists() ? BaseStatusBuff.Deserialize(stream) as BaseStatusBuff : null;
                    state.ClassStatusList.Add(classStatus);
                }
            }

            return state;
        }
    }

    [Serializable]
    [XmlType("CreateProjectile")]
    public class CreateProjectile : StateBase
    {
        public string ProjectileId;
        public Vector3Data Position;
        public Vector3Data Direction;
        public Move.TargetType TargetObjectType;
        public bool OnGround;
        public bool OnlyHitTarget;

        public CreateProjectile()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.CreateProjectile(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as CreateProjectile;

            StateBase.Serialize(stream, state);
            stream.Write(state.ProjectileId);
            VectorDataStream.Write(stream, state.Position);
            VectorDataStream.Write(stream, state.Direction);
            // TargetObjectType is an enum and is read back with ReadEnum. The order is projectile
            // id, Position, Direction, target type, OnGround, then OnlyHitTarget, and both methods
            // must keep it.
            stream.Write(state.TargetObjectType);
            stream.Write(state.OnGround);
            stream.Write(state.OnlyHitTarget);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new CreateProjectile();

            StateBase.Deserialize(stream, state);
            stream.Read(ref state.ProjectileId);
            VectorDataStream.Read(stream, ref state.Position);
            VectorDataStream.Read(stream, ref state.Direction);
            stream.ReadEnum(ref state.TargetObjectType);
            stream.Read(ref state.OnGround);
            stream.Read(ref state.OnlyHitTarget);

            return state;
        }
    }

    [Serializable]
    [XmlType("DamageVamp")]
    public class DamageVamp : StateBase
    {
        /// <summary>
        /// vampType has no initializer, so it takes HP, the first member, when XML omits it.
        /// </summary>
        public enum VampType
        {
            HP,
            MP,
        }

        [XmlElement("VampType")]
        public VampType vampType;

        public float Probability;
        public float VampRatio;

        public DamageVamp()
        {
        }

        public override Stage.State.IState CreateIState(UnityEngine.GameObject gameObject, string actionId)
        {
            return new Stage.State.DamageVamp(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StateBase _state)
        {
            var state = _state as DamageVamp;

            StateBase.Serialize(stream, state);
            // The enum goes out before Probability and VampRatio, and Deserialize reads it back
            // with ReadEnum in the same position.
            stream.Write(state.vampType);
            stream.Write(state.Probability);
            stream.Write(state.VampRatio);
        }

        public static StateBase Deserialize(StaticDataStream stream)
        {
            var state = new DamageVamp();

            StateBase.Deserialize(stream, state);
            stream.ReadEnum(ref state.vampType);
            stream.Read(ref state.Probability);
            stream.Read(ref state.VampRatio);

            return state;
        }
    }
}
