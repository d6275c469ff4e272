/*
 * Projectile row read from XML, with each public field bound to one element or attribute. Any
 * field whose element is missing keeps the initializer value set here. The row covers the model
 * and animation, movement and lifetime, the attack it carries, how a hit target reacts, and visual
 * effects. A nested MaterialInfo holds a shader name and typed property values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 투사체 데이터. CreateProjectile 상태가 ProjectileId 로 찾습니다.
    /// </summary>
    [Serializable]
    [XmlType("Projectile")]
    public class Projectile : IStaticData
    {
        /// <summary>
        /// 맞은 대상의 재질을 잠시 바꾸는 정보.
        /// </summary>
        [Serializable]
        [XmlType("MaterialInfo")]
        public class MaterialInfo
        {
            /// <summary>
            /// Shared base of the three typed property entries below; name is the only member
            /// common to them.
            /// </summary>
            [Serializable]
            public class MaterialProperty
            {
                [XmlAttribute("Name")] public string name;
            }

            [Serializable]
            [XmlType("ColorProperty")]
            public class ColorProperty : MaterialProperty
            {
                /// <summary>
                /// The colour value is a child element, while the float and int values below are
                /// attributes.
                /// </summary>
                [XmlElement("Value")] public ColorData value;
            }

            [Serializable]
            [XmlType("FloatProperty")]
            public class FloatProperty : MaterialProperty
            {
                [XmlAttribute("Value")] public float value;
            }

            [Serializable]
            [XmlType("IntProperty")]
            public class IntProperty : MaterialProperty
            {
                [XmlAttribute("Value")] public int value;
            }

            /// <summary>
            /// This Duration belongs to MaterialInfo and is separate from the projectile's own
            /// Duration element.
            /// </summary>
            [XmlElement("Duration")] public float duration;
            [XmlElement("ShaderName")] public string shaderName;
            /// <summary>
            /// XmlElement on a list means entries appear as repeated Color, Float or Int elements
            /// directly under MaterialInfo, with no wrapping element. The initialized lists stay
            /// empty rather than null when none are present.
            /// </summary>
            [XmlElement("Color")] public List<ColorProperty> colorProperties = new List<ColorProperty>();
            [XmlElement("Float")] public List<FloatProperty> floatProperties = new List<FloatProperty>();
            [XmlElement("Int")] public List<IntProperty> intProperties = new List<IntProperty>();
        }

        [XmlElement("ModelPath")] public string modelPath;
        [XmlElement("AnimationPath")] public string animationPath;
        [XmlElement("ActionListId")] public string actionListId;
        [XmlElement("DefaultActionId")] public string defaultActionId;
        /// <summary>
        /// A missing Scale keeps 1,1,1 instead of the all-zero values a new Vector3Data would have.
        /// </summary>
        [XmlElement("Scale")] public Vector3Data scale = new Vector3Data { x = 1f, y = 1f, z = 1f };
        [XmlElement("CollisionShape")] public CollisionShape collisionShape = new CollisionShape();
        [XmlElement("Speed")] public float speed;
        [XmlElement("Duration")] public float duration;
        [XmlElement("UseActionTime")] public bool useActionTime;
        /// <summary>
        /// Defaults to 1 when the element is missing.
        /// </summary>
        [XmlElement("TimeToLive")] public int timeToLive = 1;
        [XmlElement("ReHitInterval")] public float reHitInterval;
        [XmlElement("DestroyWhenActionChanged")] public bool destroyWhenActionChanged;

        [XmlElement("AttackType")] public AttackType attackType;
        /// <summary>
        /// A missing AttackPowerRate keeps 1 and a missing ChangeHp keeps true. Plain fields
        /// without an initializer fall back to zero or false.
        /// </summary>
        [XmlElement("AttackPowerRate")] public float attackPowerRate = 1f;
        [XmlElement("AttackEffectToShieldState")] public AttackEffectToShieldState attackEffectToShieldState;
        [XmlElement("IsRangeAtk")] public bool isRangeAtk;
        [XmlElement("ChangeHp")] public bool changeHp = true;
        [XmlElement("GainEx")] public bool gainEx;
        /// <summary>
        /// Wrapped list: one SkillIdList element holding SkillId children, unlike the flat lists in
        /// MaterialInfo.
        /// </summary>
        [XmlArray("SkillIdList")] [XmlArrayItem("SkillId")] public List<string> skillIdList = new List<string>();

        // 맞은 대상의 반응
        [XmlElement("HitManager")] public bool hitManager = true;
        [XmlElement("NoHitMove")] public bool noHitMove;
        [XmlElement("HitMoveDirectionType")] public HitMoveDirectionType hitMoveDirectionType;
        [XmlElement("HitMoveDirectionOffset")] public Vector3Data hitMoveDirectionOffset = new Vector3Data();
        [XmlElement("HitMoveDistance")] public float hitMoveDistance;
        [XmlElement("HitMoveInitialSpeed")] public float hitMoveInitialSpeed;
        [XmlElement("HitFaceDirectionType")] public HitFaceDirectionType hitFaceDirectionType;
        [XmlElement("HitMakeAirAirHeight")] public float hitMakeAirAirHeight;
        [XmlElement("HitMakeAirAirGravity")] public float hitMakeAirAirGravity;
        [XmlElement("HitMakeAirGroundHeight")] public float hitMakeAirGroundHeight;
        [XmlElement("HitMakeAirGroundGravity")] public float hitMakeAirGroundGravity;
        /// <summary>
        /// FreezeInfo, HitActionList, ProjectileActionWhenHit and MaterialInfo have no initializer,
        /// so a row without those elements leaves them null.
        /// </summary>
        [XmlElement("FreezeInfo")] public FreezeInfo freezeInfo;
        [XmlArray("HitActionList")] public ActionAndStates[] hitActionList;
        [XmlElement("ProjectileActionWhenHit")] public ActionAndStates projectileActionWhenHit;

        // 효과
        [XmlElement("AttachVisualEffectId")] public string attachVisualEffectId;
        /// <summary>
        /// These three path lists are wrapped arrays with no item name set, so XmlSerializer
        /// expects its default string item element inside each wrapper.
        /// </summary>
        [XmlArray("EffectPath")] public List<string> effectPath = new List<string>();
        [XmlArray("RuntimeEffectPath")] public List<string> runtimeEffectPath = new List<string>();
        [XmlArray("SuperAwakenRuntimeEffectPath")] public List<string> _superAwakenRuntimeEffectPath = new List<string>();
        [XmlElement("SoundRuntimeEffectId")] public string soundRuntimeEffectId;
        [XmlElement("MaterialInfo")] public MaterialInfo materialInfo;

        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs to create rows.
        /// </summary>
        public Projectile()
        {
        }
    }
}
