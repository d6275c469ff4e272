namespace StaticData
{
    /// <summary>
    /// 클라이언트 쪽에서 판정하는 오류 코드 (GeneralErrorModel.ErrorCode 와 같은 값 공간).
    /// </summary>
    public enum ClientErrorCode
    {
        /// <summary>
        /// 스테이지 결과 전송 실패: 네트워크 자체가 실패한 경우로, 다시 보내면 된다.
        /// </summary>
        STAGE_FAIL = KritikaMobile.Network.WWWNetworkConnector.ERROR_NETWORK,
    }
}
