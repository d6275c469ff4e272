using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 액션 하나의 데이터. Action(액션 리스트)의 ActionList 에 들어갑니다.
    /// </summary>
    [Serializable]
    public class ActionData
    {
        public enum ActionType
        {
            ALL,        // 현재 액션 (한 번에 하나)
            MOVEMENT,   // 현재 액션과 함께 도는 이동 액션
            EFFECT,     // 따로 도는 효과 액션
        }

        /// <summary>
        /// AttackPower 의 APRTableByActionCategory 가 이 값으로 공격력 비율을 찾습니다.
        /// </summary>
        public enum CategoryType
        {
            NONE,
        }

        /// <summary>
        /// 재생 속도가 따르는 능력치. NONE 이면 속도 1.
        /// </summary>
        public enum SpeedDependencyType
        {
            NONE,
            ATTACK_SPEED,
            MOVE_SPEED,
        }

        /// <summary>
        /// Dictionary 키 비교용 (enum 을 박싱하지 않음).
        /// </summary>
        public struct ActionTypeEqualityComparer : IEqualityComparer<ActionType>
        {
            public bool Equals(ActionType x, ActionType y)
            {
                return x == y;
            }

            public int GetHashCode(ActionType obj)
            {
                return (int)obj;
            }
        }

        [XmlAttribute("Id")]
        public string ActionId;
        public string AnimationFilePath;
        public float PlayTime;
        public string NextActionId;
        public ActionType Type;
        public CategoryType Category;
        public SpeedDependencyType SpeedDependency;
        public float AttackPowerRate = 1f;
        public bool EnableDirectionChange;
        public bool AnimationDrivenMoving;
        public bool LimitAnimationMoving;
        public bool AnimationDrivenCamera;
        public CameraAnimationInfo CameraAnimationInfo;
        public bool EnableRepeat;
        public float PTAttackPowerRate;
        public float MTAttackPowerRate;
        [XmlArray("States")]
        public StateBase[] StateList;
        public EffectsData Effects;
        public string[] EffectPath;

        public ActionData()
        {
        }

        /// <summary>
        /// 상태 목록까지 통째로 복사합니다. 복사본의 상태를 고쳐도 테이블의 원본은 그대로입니다.
        /// </summary>
        public ActionData Clone()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (ActionData)formatter.Deserialize(stream);
            }
        }
    }
}
