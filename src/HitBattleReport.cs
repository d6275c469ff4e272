/// <summary>
/// Plain report of one attacker's hits on the player, with rank as text.
/// </summary>
public class HitBattleReport
{
    public string npcId;
    public string npcRank;
    public int npcLevel;
    public int damage;
    public int count;
}
