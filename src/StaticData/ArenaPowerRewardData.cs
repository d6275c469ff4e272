/*
 * Holds the list of PowerArenaPoint thresholds used to raise arena points from power, initialized
 * empty rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
    /// <summary>
    /// Powerに対してどれだけのアリーナPointを上昇させるか
    /// </summary>
    [System.Serializable]
    public class ArenaPowerRewardData
    {
        public List<PowerArenaPoint> ArenaPointList = new List<PowerArenaPoint>();
    }
}
