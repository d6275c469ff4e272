namespace StaticData
{
    /// <summary>
    /// 경직 대상 (FreezeInfo).
    /// </summary>
    public enum FreezeTargetType
    {
        All,        // 공격자와 피격자
        Attacker,
        Defender,
    }
}
