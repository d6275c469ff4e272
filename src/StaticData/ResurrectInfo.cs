/*
 * Resurrection fee table, with a static lookup that TodayStageInfo reuses for its own fee list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// 스테이지 안에서의 부활 비용. n 번째 부활(0부터)은 FeeList[n], 목록을 넘으면 마지막 값.
    /// </summary>
    [Serializable]
    public class ResurrectInfo
    {
        [XmlArray("FeeList")]
        [XmlArrayItem("Fee")]
        public List<int> FeeList = new List<int>();

        public int GetFee(int resurrectCount)
        {
            return GetFee(FeeList, resurrectCount);
        }

        public static int GetFee(List<int> feeList, int n)
        {
            if (feeList == null || feeList.Count == 0)
            {
                return 0;
            }
            int index = n < 0 ? 0 : n;
            // With fees 100, 200, 300: n = 1 gives 200, n = 5 clamps to 300, and n = -1 gives 100.
            return feeList[index >= feeList.Count ? feeList.Count - 1 : index];
        }
    }
}
