namespace StaticData
{
    /// <summary>
    /// 피격자가 맞은 뒤 바라보는 방향 (Projectile.hitFaceDirectionType).
    /// </summary>
    public enum HitFaceDirectionType
    {
        None,
        FaceToAttacker,
    }
}
