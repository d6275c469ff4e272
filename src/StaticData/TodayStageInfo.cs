using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 요일 던전 스테이지 목록. 어느 요일에 열리는지는 각 스테이지의 Weekdays 가 정한다.
    /// </summary>
    [Serializable]
    public class TodayStageInfo
    {
        [XmlArray("TodayStageList")]
        [XmlArrayItem("StageId")]
        public List<string> TodayStageList = new List<string>();

        /// <summary>
        /// 무료 횟수를 넘긴 추가 입장의 캐시 요금. n 번째 추가 입장(0부터)은 FeeList[n], 목록을 넘으면 마지막 값.
        /// </summary>
        [XmlArray("FeeList")]
        [XmlArrayItem("Fee")]
        public List<int> FeeList = new List<int>();

        public int GetFee(int extraCount)
        {
            return ResurrectInfo.GetFee(FeeList, extraCount);
        }
    }
}
