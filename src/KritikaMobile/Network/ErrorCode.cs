namespace KritikaMobile.Network
{
    /// <summary>
    /// 서버가 GeneralErrorModel.ErrorCode 로 보내는 오류 코드.
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>
        /// 스테이지 (길드 타워 포함) 진행 중의 오류.
        /// </summary>
        public enum Stage
        {
            GUILD_TOWER_BATTLE_EXPIRED = 30252,     // 길드 타워 전투 시간 종료
            GUILD_TOWER_PLAY_LIMIT = 30253,         // 길드 타워 전투 횟수 초과
            WRONG_OPERATION = 30802,                // 잘못된 요청 (파라미터 조작 가능성)
        }
    }
}
