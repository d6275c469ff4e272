/// <summary>
/// Singleton MonoBehaviour exposing a decal name constant; its Init override does nothing.
/// </summary>
public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    public const string DecalName = "_Decal";

    public override void Init()
    {
    }
}
