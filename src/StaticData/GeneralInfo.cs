using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 게임 전체에 쓰이는 일반 설정값. 로드 후 Postprocess() 가 목록을 검색용 집합으로 만든다.
    /// </summary>
    [Serializable]
    [XmlRoot("GeneralInfo")]
    public class GeneralInfo
    {
        // 적 사망 시 이펙트 / 사운드 경로
        public string enemyDestoryVisualEffect = string.Empty;
        public string enemyDestorySoundEffect = string.Empty;

        // 스테이지 밖에서의 부활 비용
        public int resurrectCash;

        public float hitMoveSpeedFactor = 1.0f;

        public float doubleAtkPowerRateMin;

        public ColorData darkColor = new ColorData();

        public PvpExDamageRate pvpExDamageRate = new PvpExDamageRate();

        public JustCommandList justCommandList = new JustCommandList();

        public AllowDeadAction allowDeadAction = new AllowDeadAction();

        public void Postprocess()
        {
            justCommandList.Postprocess();
            allowDeadAction.Postprocess();
        }

        /// <summary>
        /// PvP 에서 필살기 데미지 배율.
        /// </summary>
        [Serializable]
        public class PvpExDamageRate
        {
            public float arena = 1.0f;
            public float rivalBattle = 1.0f;
            public float teamArena = 1.0f;
        }

        /// <summary>
        /// 입력 타이밍을 기다리지 않고 바로 실행되는 커맨드들.
        /// </summary>
        [Serializable]
        public class JustCommandList
        {
            [XmlElement("Command")]
            public List<string> commandList = new List<string>();

            [NonSerialized]
            [XmlIgnore]
            public HashSet<string> commandSet = new HashSet<string>();

            public void Postprocess()
            {
                commandSet = new HashSet<string>(commandList);
            }
        }

        /// <summary>
        /// 죽은 뒤에도 실행을 허용하는 액션 ID 들.
        /// </summary>
        [Serializable]
        public class AllowDeadAction
        {
            [XmlElement("ActionId")]
            public List<string> actionIdList = new List<string>();

            [NonSerialized]
            [XmlIgnore]
            public HashSet<string> actionIdSet = new HashSet<string>();

            public void Postprocess()
            {
                actionIdSet = new HashSet<string>(actionIdList);
            }
        }
    }
}
