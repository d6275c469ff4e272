using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 메테오 종류(예: Normal_Rare)별 레벨 테이블. MeteorLevelDataList[레벨] 이 그 레벨의 데이터.
    /// </summary>
    [Serializable]
    [XmlType("MeteorStatusData")]
    public class MeteorStatusData : IStaticData
    {
        // 랜덤으로 붙는 스테이터스 개수
        public int StatusCount;

        [XmlArray("MeteorLevelDataList")]
        [XmlArrayItem("MeteorLevelData")]
        public List<MeteorLevelData> MeteorLevelDataList = new List<MeteorLevelData>();
    }
}
