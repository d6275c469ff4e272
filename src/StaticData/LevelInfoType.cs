namespace StaticData.Expedition
{
    /// <summary>
    /// 원정대 경험치 보상 테이블이 어느 레벨을 기준으로 하는지 (캐릭터 레벨 / 계정 레벨).
    /// </summary>
    public enum LevelInfoType
    {
        Character,
        Account,
    }
}
