namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 길드전 결투 도전
    /// </summary>
    public class GuildWarStartResponseModel
    {
        /// <summary>
        /// Defender to fight; the tower id and floor tell which tower slot they hold.
        /// </summary>
        public GuildWarPlayerModel enemy;       //상대 방어자
        public string towerId;                  //타워 식별자
        public int towerFloor;                  //길드타워 몬스터 층
        /// <summary>
        /// Result code of the challenge, set by the server.
        /// </summary>
        public int result;                      //결과
    }
}
