/*
 * Defines the static data for timed states, plus a small loader descriptor. Each state class
 * extends StateBase, keeps its settings as fields filled from XML or a binary StaticDataStream,
 * and builds its runtime Stage.State object through CreateIState, passing itself in. The binary
 * Serialize and Deserialize pairs first write or read StartTime and EndTime through StateBase,
 * then the subclass fields, so each pair must keep the same field order on both sides.
 * StaticDataLoadModule carries a type, path and scheme, and hands a loaded value to a setter
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Stage.State;
using UnityEngine;
using StaticData.DataStream;

namespace StaticData
{
    #region Attributes
    #region StateAttachments
    #region Effects
    #region basic
    #region Ui
    #region ZoomCamera

    /// <summary>
    /// Camera zoom settings; CreateIState wraps them in the runtime Stage.State.ZoomCamera.
    /// </summary>
    [System.Serializable]
    public class ZoomCamera : StateBase
    {
        public float Distance;

        public float Height;

        public float Time;

        public ZoomCamera()
        {
        }

        /// <summary>
        /// Passes this object itself, so the runtime state reads Distance, Height and Time from it.
        /// </summary>
        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return new Stage.State.ZoomCamera(gameObject, actionId, this);
        }
         
        /// <summary>
        /// Binary layout is StartTime, EndTime, Distance, Height, Time, and Deserialize below reads
        /// in exactly that order; reordering either side shifts every later value.
        /// </summary>
        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            // The caller must pass a ZoomCamera: the as-cast yields null for any other type, and
            // the base call then throws on its first field access.
            ZoomCamera state = _state as ZoomCamera;
            StaticData.StateBase.Serialize(stream, state);

            stream.Write(state.Distance);
            stream.Write(state.Height);
            stream.Write(state.Time);
        }

        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            // Builds a fresh instance so fields come only from the stream, in the same order
            // Serialize wrote them.
            ZoomCamera state = new ZoomCamera();
            StateBase.Deserialize(stream, state);

            stream.Read(ref state.Distance);
            stream.Read(ref state.Height);
            stream.Read(ref state.Time);
            return state;
        }
    }

    #endregion
    #endregion
    #endregion
    #region Gameplay
    #region Buff
    #region Stun
    /// <summary>
    /// Stun settings read from XML elements StopCurrentAction and AvailableShieldType.
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("Stun")]
    public class Stun : StateBase
    {
        [XmlElement("StopCurrentAction")]
        public bool stopCurrentAction;

        /// <summary>
        /// Keeps SSUPERARMOR when the XML omits this element or when the object is built in code.
        /// </summary>
        [XmlElement("AvailableShieldType")]
        public SetShieldState.ShieldType AvailableShieldType = SetShieldState.ShieldType.SSUPERARMOR;

        public Stun()
        {
        }
        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId) { return new Stage.State.Stun(gameObject, actionId, this); }

        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            Stun state = _state as Stun;
            StateBase.Serialize(stream, state);
            // The shield type goes before the stop flag, the reverse of declaration order;
            // Deserialize reads in this same order.
            stream.Write(state.AvailableShieldType);
            stream.Write(state.stopCurrentAction);
        }
         
        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            Stun state = new Stun();
            StateBase.Deserialize(stream, state);
            // The enum is read through ReadEnum, the counterpart to the Write call used for it in
            // Serialize.
            stream.ReadEnum(ref state.AvailableShieldType);
            stream.Read(ref state.stopCurrentAction);
            return state;
        }
    }
    #endregion
    #region SuperAwakenBuffBonusApr
    /// <summary>
    /// Holds a list of per-skill bonus attack power rates, keyed by skill id.
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("SuperAwakenBuffBonusApr")]
    public class SuperAwakenBuffBonusApr : StateBase {

        [XmlArray("SkillBonusAprList")]
        public SkillBonusApr[] SkillBonusAprList;


        public SuperAwakenBuffBonusApr(){}

        [System.Serializable]
        public class SkillBonusApr {
            [XmlAttribute("id")]
            public string SkillId;

            //퍼센트로 계산한 만큼의 보너스 공격력.
            public float BonusAttackPowerRate;
        }
        /// <summary>
        /// The runtime state receives this object and with it the whole SkillBonusAprList.
        /// </summary>
        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return new Stage.State.SuperAwakenBuffBonusApr(gameObject, actionId, this); ;
        }

        
        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            SuperAwakenBuffBonusApr state = _state as SuperAwakenBuffBonusApr;
            StateBase.Serialize(stream, state);
            // A null list is written as count 0, so the reader always gets a count; for example
            // two entries give the count 2 and then id, rate, id, rate.
            int count = state.SkillBonusAprList != null ? state.SkillBonusAprList.Length : 0;
            stream.Write(count);
            // With no entries nothing follows the count, which matches a reader that loops zero
            // times.
            if (count == 0)
                return;
            foreach (SkillBonusApr skillBonusApr in state.SkillBonusAprList) {
                stream.Write(skillBonusApr.SkillId);
                stream.Write(skillBonusApr.BonusAttackPowerRate);
            }
        }

        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            SuperAwakenBuffBonusApr state = new SuperAwakenBuffBonusApr();
            StateBase.Deserialize(stream, state);
            int count = 0;
            stream.Read(ref count);
            // A negative count becomes an empty array, so after deserializing the list is never
            // null, even when the writer had a null list.
            state.SkillBonusAprList = new SkillBonusApr[count < 0 ? 0 : count];
            // Elements must exist before reading, because the loop below fills fields through each
            // element's reference; SkillBonusApr is a class, so the ref reads change the objects
            // held in the array.
            for (int i = 0; i < state.SkillBonusAprList.Length; i++)
                state.SkillBonusAprList[i] = new SkillBonusApr();
            foreach(SkillBonusApr skillBonusApr in state.SkillBonusAprList){
                stream.Read(ref skillBonusApr.SkillId);
                stream.Read(ref skillBonusApr.BonusAttackPowerRate);
            }
            return state;
        }  
    }
    #endregion
    #region Teleport
    /// <summary>
    /// Teleport state with one flag, IsFront.
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("Teleport")]
    public class Teleport : StateBase
    {
        public bool IsFront;

        public Teleport()
        {
        }

        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return new Stage.State.Teleport(gameObject, actionId, this);
        } 

        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            Teleport state = _state as Teleport;
            StateBase.Serialize(stream, state);
            // Writes one bool after the base times.
            stream.Write(state.IsFront);
        }

        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            Teleport state = new Teleport();
            StateBase.Deserialize(stream, state);
            stream.Read(ref state.IsFront);
            return state;
        }
    }
    #endregion
    #region Undying
    /// <summary>
    /// Carries no fields of its own; only the base timing travels in the stream.
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("Undying")]
    public class Undying : StateBase
    {
        public Undying()
        {
        }

        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return new Stage.State.Undying(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            Undying state = _state as Undying;
            // Only StartTime and EndTime are written, and Deserialize reads only those two.
            StateBase.Serialize(stream, state);
        }

        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            Undying state = new Undying();
            StateBase.Deserialize(stream, state);
            return state;
        }
    }
    #endregion
    #region UpdateAITarget
    /// <summary>
    /// AI target update settings: how to pick a target and a cycle value.
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("UpdateAITarget")]
    public class UpdateAITarget : StateBase
    {
        public enum TargetSearchType { CLOSEST, UNHIT }

        [XmlElement("TargetSearchType")]
        public TargetSearchType targetSearchType = TargetSearchType.CLOSEST;

        /// <summary>
        /// Defaults to -1 when the XML omits UpdateCycle.
        /// </summary>
        [XmlElement("UpdateCycle")]
        public float updateCycle = -1f;

        public UpdateAITarget()
        {
        }

        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return new Stage.State.UpdateAITarget(gameObject, actionId, this);
        }

        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            UpdateAITarget state = _state as UpdateAITarget;
            StateBase.Serialize(stream, state);

            // The search type is written before the cycle, and Deserialize reads the enum first
            // through ReadEnum.
            stream.Write(state.targetSearchType);
            stream.Write(state.updateCycle);
        }

        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            UpdateAITarget state = new UpdateAITarget();
            StateBase.Deserialize(stream, state);

            stream.ReadEnum(ref state.targetSearchType);
            stream.Read(ref state.updateCycle);
            return state;
        }
    }
    #endregion
    #region UseExSkill
    /// <summary>
    /// Holds a single HpRate value for the runtime UseExSkill state.
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute("UseExSkill")]
    public class UseExSkill : StateBase
    {
        public float HpRate;
        public UseExSkill()
        {
        }

        public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return new Stage.State.UseExSkill(gameObject, actionId, this);
        }
        
        public static void Serialize(StaticDataStream stream, StaticData.StateBase _state)
        {
            UseExSkill state = _state as UseExSkill;
            StateBase.Serialize(stream, state);
            // Writes one float after the base times.
            stream.Write(state.HpRate);
        }

        public static StaticData.StateBase Deserialize(StaticDataStream stream)
        {
            UseExSkill state = new UseExSkill();
            StateBase.Deserialize(stream, state);
            stream.Read(ref state.HpRate);
            return state;
        }
    }
    #endregion
    #endregion
    #endregion
    #endregion
    #region Triggers
    #region Actions
    #region  ActionBase
    // XmlInclude entries let XmlSerializer accept and emit each listed subclass wherever a
    // StateBase is expected. A subclass that is not listed cannot be handled that way through a
    // StateBase-typed member.
    [System.Serializable]
    [
        XmlInclude(typeof(CreateProjectile)),
        XmlInclude(typeof(SetStance)),
        XmlTypeAttribute("State"),
        XmlInclude(typeof(Move)),
        XmlInclude(typeof(HitMove)),
        XmlInclude(typeof(MakeAir)),
        XmlInclude(typeof(ShakeCamera)),
        XmlInclude(typeof(ShakeCameraVertical)),
        XmlInclude(typeof(ZoomCamera)),
        XmlInclude(typeof(Restore)),
        XmlInclude(typeof(RaiseUiEvent)),
        XmlInclude(typeof(RaiseUiEventRage)),
        XmlInclude(typeof(IgnoreCollision)),
        XmlInclude(typeof(DoBuff)),
        XmlInclude(typeof(EventSlow)),
        XmlInclude(typeof(ChangeOwnerAction)),
        XmlInclude(typeof(DirectionChange)),
        XmlInclude(typeof(Stun)),
        XmlInclude(typeof(Undying)),
        XmlInclude(typeof(BaseStatusBuff)),
        XmlInclude(typeof(FollowOwner)),
        XmlInclude(typeof(AllEnemySpeed)),
        XmlInclude(typeof(StagePointBuff)),
        XmlInclude(typeof(UseExSkill)),
        XmlInclude(typeof(SetMaterialColor)),
        XmlInclude(typeof(LoadClear)),
        XmlInclude(typeof(ForceAutoTarget)),
        XmlInclude(typeof(ActionIndependentEffect)),
        XmlInclude(typeof(AttachToWeapon)),
        XmlInclude(typeof(SendTargetMessage)),
        XmlInclude(typeof(KillPlayer)),
        XmlInclude(typeof(AddStartBuff)),
        XmlInclude(typeof(RangedDamageReduction)),
        XmlInclude(typeof(DamageVamp)),
        XmlInclude(typeof(AdditionalAttack)),
        XmlInclude(typeof(Teleport)),
        XmlInclude(typeof(UpdateAITarget)),
        XmlInclude(typeof(FollowTarget)),
        XmlInclude(typeof(ClassStatusBuff)),
        XmlInclude(typeof(LeveledStateBase)),
        XmlInclude(typeof(IncreaseAttackPowerRate)),
        XmlInclude(typeof(SetShader)),
        XmlInclude(typeof(SuperAwakenBuffBonusApr)),
        XmlInclude(typeof(AvailableDirectionChange)),
        XmlInclude(typeof(SetShieldState)),
        XmlInclude(typeof(SetBuff)),
        XmlInclude(typeof(MakeGround))
    ]
    public class StateBase
    {
        // Both times stay at -1 unless XML or the stream sets them.
        public float StartTime = -1f;
        public float EndTime = -1f;

        public StateBase()
        {
        }

        // Does nothing here; any subclass may override it.
        public virtual void SetTarget(GameObject target)
        {
        }

        // Returns null unless a subclass overrides it; every state class in this namespace
        // overrides it to build its runtime counterpart.
        public virtual Stage.State.IState CreateIState(GameObject gameObject, string actionId)
        {
            return null;
        }

        // Each subclass Serialize calls this first, so the two times always lead a state's binary
        // record.
        protected static void Serialize(StaticDataStream stream, StaticData.StateBase state)
        {
            stream.Write(state.StartTime);
            stream.Write(state.EndTime);
        }

        // Mirrors Serialize: reads StartTime and then EndTime into an instance the subclass has
        // already built.
        protected static void Deserialize(StaticDataStream stream, StaticData.StateBase state)
        {
            stream.Read(ref state.StartTime);
            stream.Read(ref state.EndTime);
        }
    }
    #endregion
    #endregion
    #endregion
    #endregion
    #endregion

    #region Datas
    #region Loaders
    #region StaticDataLoadModule
    /// <summary>
    /// Describes one load job: the target type, a path, a scheme, and a callback that receives the
    /// loaded object.
    /// </summary>
    public class StaticDataLoadModule
    {
        #region Type
        public enum LoadScheme
        {
            DB,
            Simple,
            SimpleString,
        }
        #endregion

        private string _path;
        public string path { get { return _path; } }

        private LoadScheme _scheme; 
        public LoadScheme scheme { get { return _scheme; } }

        private System.Type _type;
        public System.Type type { get { return _type; } }

        private System.Action<object> _set;
        /// <summary>
        /// A write-only property: assigning it forwards the value to the callback, and does nothing
        /// when no callback was given.
        /// </summary>
        public object value { set { if (_set != null) _set(value); } }


        public StaticDataLoadModule(System.Type type, string path, LoadScheme scheme, System.Action<object> set)
        {
            _type = type;
            _path = path;
            _scheme = scheme;
            _set = set; 
        }

        /// <summary>
        /// The base version hands the given value straight to the callback through the value
        /// property, then yields once, so it can run as an enumerator step; subclasses may override
        /// it.
        /// </summary>
        public virtual System.Collections.IEnumerator Load(object value, bool isCoroutine)
        {
            this.value = value;
            yield return null;
        }
    }
    #endregion 
    #endregion
    #endregion
}
