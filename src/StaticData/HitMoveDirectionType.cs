namespace StaticData
{
    /// <summary>
    /// 피격자가 밀려나는 방향 (Projectile.hitMoveDirectionType).
    /// </summary>
    public enum HitMoveDirectionType
    {
        FromAttacker,           // 공격자의 정면 방향
        FromProjectile,         // 투사체에서 피격자 쪽
        DragProjectileOffset,   // 투사체 기준 오프셋 지점으로 끌어당김
        ToAttacker,
        ToAttackerOffset,
        ToProjectile,
        ToProjectileOffset,
        FromToAttacker,         // 공격자의 정면 반대 방향
    }
}
