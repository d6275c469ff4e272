using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드타워
    /// </summary>
    [Serializable]
    public class GuildTowerModel
    {
        public string strTowerId;   //길드타워 ID
        public int finishFloor;     //도달한 층
        /// <summary>
        /// Starts at -1 so a tower with no floor sent by the server can be told apart from floor 0.
        /// </summary>
        public int floor = -1;      //층
        public string battleTime;   //마지막 전투 시간
        public int pushFlag;        //길드타워 진행상태

        /// <summary>
        /// Copies every field, so changing the copy leaves the original untouched; any new field
        /// must be added here too or copies will silently lose it.
        /// </summary>
        public GuildTowerModel Clone()
        {
            return new GuildTowerModel { strTowerId = strTowerId, finishFloor = finishFloor, floor = floor, battleTime = battleTime, pushFlag = pushFlag };
        }
    }
}
