namespace StaticData
{
    /// <summary>
    /// 공격이 깨뜨리는 슈퍼아머 단계 (Projectile.attackEffectToShieldState). 뒤의 값일수록 강합니다.
    /// </summary>
    public enum AttackEffectToShieldState
    {
        None,
        SuperArmorCrash,
        SsuperArmorCrash,
        SssuperAromrCrash,
    }
}
