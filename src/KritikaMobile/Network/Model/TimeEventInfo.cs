/*
 * Serializable time-reward data: reward value, list index string and reset value.
 */
namespace KritikaMobile.Network.Model
{
    [System.Serializable]
    public class TimeEventInfo
    {
        public int timeReward;
        public string timeRewardListIdx;
        public int reset;
    }
}
