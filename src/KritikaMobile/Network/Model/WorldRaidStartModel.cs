/*
 * Wraps world boss info; unlike its neighbors it has no Serializable attribute.
 */
namespace KritikaMobile.Network.Model
{
    public class WorldRaidStartModel
    {
        public WorldBossInfo worldBossInfo;
    }
}
