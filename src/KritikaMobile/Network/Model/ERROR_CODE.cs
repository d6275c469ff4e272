namespace KritikaMobile.Network.Model
{
    /// <summary>
    /// 캐릭터 순서 변경 오류 코드 (GeneralErrorModel.ErrorCode). 값은 서버의 코드이고 UICharacterManager.ErrorType과 같다.
    /// </summary>
    public enum ERROR_CODE
    {
        ALREADY_USED_SLOT = 30021,
        NO_CHARACTER = 20013,
        ALREADY_USED_CLASS = 30022,
        LEVEL_IS_TOO_LOW = 20026,
        MAIN_ALREADY_CHANGED = 30023,
    }
}
