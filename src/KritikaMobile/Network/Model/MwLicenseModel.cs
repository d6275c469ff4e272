using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 몬스터 물결 라이센스
    /// </summary>
    [Serializable]
    public class MwLicenseModel
    {
        /// <summary>
        /// 몬스터 물결 라이센스
        /// </summary>
        public string mwId;     // 몬스터 물결 id    
        /// <summary>
        /// Best records for the monster wave.
        /// </summary>
        public bool clear;      // 클리어 여부
        public int maxKill;     // 몬스터 물결 최대 처치 수
        public int maxPoint;    // 몬스터 물결 최대 획득 포인트
        public int maxGold;     // 몬스터 물결 최대 획득 골드
    }
}
