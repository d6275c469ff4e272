/*
 * Snapshot of an attacker's identity, with defaults kept when none is read.
 */
using StaticData;

public class AttackInfo
{
    public int instanceId;
    public string dataId = string.Empty;
    public NpcData.NPCRankType rank = NpcData.NPCRankType.EVENT;
    public int level = 1;
}
