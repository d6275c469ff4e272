using System;

namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 스테이지 라이센스
    /// </summary>
    [Serializable]
    public class StageLicenseModel
    {
        // 스테이지 라이센스 유형
        public enum StageLicenseType
        {
            /// <summary>
            /// Kinds of stage license.
            /// </summary>
            NORMAL,
            MONSTER_WAVE,
            ARENA,
            TOWER,
        }

        public string stageId;                // 스테이지 id       
        public int stageType;                 // 스테이지 유형
        /// <summary>
        /// Difficulty uses StageData.StageDifficultyType; the field name must match the server.
        /// </summary>
        public StageData.StageDifficultyType diffcult;              // 난이도
        /// <summary>
        /// Clear flag for each difficulty.
        /// </summary>
        public bool clearEasy;              // easy 클리어 여부
        public bool clearNormal;            // normal  ""
        public bool clearHard;              // hard "
        public bool clearHell;              // hell "
    }
}
