/*
 * Keeps the running damage total and hit count from one attacking NPC instance; GetReport copies
 * these into a HitBattleReport, converting the rank to its enum name.
 */
using StaticData;

public class HitBattleLog
{
    public string npcId;
    public NpcData.NPCRankType npcRank;
    public int npcLevel;
    public int damage;
    public int count;

    public HitBattleLog(string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        this.npcId = npcId;
        this.npcRank = npcRank;
        this.npcLevel = npcLevel;
    }

    public HitBattleReport GetReport()
    {
        return new HitBattleReport
        {
            damage = damage, count = count, npcId = npcId,
            npcRank = npcRank.ToString(), npcLevel = npcLevel
        };
    }
}
