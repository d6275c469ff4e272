/*
 * Ranking entry extended with season end, damage, boss, period, sequence and stage details.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class WRRankingInfoModel : RankingInfoModel
    {
        public string seasonFinishDateTime;
        public long damage;
        public string bossName;
        public int period;
        public int sequence;
        public string stageId;
        /// <summary>
        /// Defaults to long.MaxValue rather than zero when no value is supplied.
        /// </summary>
        public long bossMaxHp = long.MaxValue;
    }
}
