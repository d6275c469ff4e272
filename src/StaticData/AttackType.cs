namespace StaticData
{
    /// <summary>
    /// 투사체의 공격 종류. HitControllerInfo 가 자세(StanceType)와 이 값으로 피격 액션을 고릅니다.
    /// </summary>
    public enum AttackType
    {
        NONE,
    }
}
