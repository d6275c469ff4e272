/// <summary>
/// 충돌 모양의 종류 (StaticData.CollisionShape.type).
/// </summary>
public enum CollisionShapeType
{
    SPHERE,
    BOX,
}
