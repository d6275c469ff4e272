/*
 * Collects one stage's battle statistics for NPCs and for the player character. Live NPC logs are
 * keyed by instance id and created on first spawn, damage or death. DieNpc moves a log from the
 * live map into battleLogList, and only that list feeds GetBattleReport. Damage taken by the
 * player is always totalled, but it is broken down per attacking instance only in PvP or guild-war
 * stages.
 */
using System.Collections.Generic;
using StaticData;

public class BattleLogRepository
{
    private Dictionary<int, NpcBattleLog> npcLogDic;
    private Dictionary<int, HitBattleLog> hitLogDic;
    private List<NpcBattleLog> battleLogList;
    private PcBattleLog pcBattleLog;


    public BattleLogRepository()
    {
        npcLogDic = new Dictionary<int, NpcBattleLog>();
        hitLogDic = new Dictionary<int, HitBattleLog>();
        battleLogList = new List<NpcBattleLog>();
        pcBattleLog = new PcBattleLog();
    }

    /// <summary>
    /// Records the skill on every NPC still in the live map; logs already moved to battleLogList
    /// are not updated.
    /// </summary>
    public void PutSkill(string skillId)
    {
        Dictionary<int, NpcBattleLog>.ValueCollection values = npcLogDic.Values;
        foreach (NpcBattleLog npcBattleLog in values)
        {
            npcBattleLog.PutSkill(skillId);
        }
    }
    
    /// <summary>
    /// Returns the existing log or creates one, storing the level plus one: npcLevel 4 is stored as
    /// 5, while hit logs keep the raw level. For an instance, only the id, rank and level from the
    /// first call are kept.
    /// </summary>
    private NpcBattleLog GetNpcBattleLog(int instanceId, string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        if (!npcLogDic.ContainsKey(instanceId))
        {
            npcLogDic.Add(instanceId, new NpcBattleLog(instanceId, npcId, npcRank, npcLevel + 1));
        }
        return npcLogDic[instanceId];
    }

    private HitBattleLog GetHitBattleLog(int instanceId, string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        if (!hitLogDic.ContainsKey(instanceId))
        {
            hitLogDic.Add(instanceId, new HitBattleLog(npcId, npcRank, npcLevel));
        }

        return hitLogDic[instanceId];
    }

    public void HealPc(int hp)
    {
        pcBattleLog.healHp += hp;
    }

    public void DiePc()
    {
        pcBattleLog.dead = true;
    }

    /// <summary>
    /// After a revival the per-attacker breakdown and player totals start over, while NPC logs are
    /// kept.
    /// </summary>
    public void ResurrectPc()
    {
        hitLogDic.Clear();
        pcBattleLog.Clear();
    }

    private bool IsDetailedHit()
    {
        return SingletonMonoBehaviour<StageManager>.Instance.isPvpMode
               || (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType == StageData.StageType.GUILD_WAR);
    }

    public void DamagePc(int npcInstId, int damage, string npcId,
        NpcData.NPCRankType npcRank, int npcLevel)
    {
        pcBattleLog.totalDamage += damage;
        if (IsDetailedHit())
        {
            HitBattleLog hitLog = GetHitBattleLog(npcInstId, npcId, npcRank, npcLevel);
            hitLog.damage += damage;
            hitLog.count++;
        }
    }

    /// <summary>
    /// A null or empty skill id is counted as friendDamage; otherwise the damage goes to
    /// attackDamage and the skill use is recorded.
    /// </summary>
    public void DamageNpc(int instanceId, float damage, string npcId,
        NpcData.NPCRankType npcRank, string skillId, int npcLevel)
    {
        NpcBattleLog npcBattleLog = GetNpcBattleLog(instanceId, npcId, npcRank, npcLevel);
        if (string.IsNullOrEmpty(skillId))
        {
            npcBattleLog.friendDamage += damage;
        }
        else
        {
            npcBattleLog.attackDamage += damage;
            npcBattleLog.UseSkill(skillId);
        }
    }

    /// <summary>
    /// Creates a log if none exists, so an NPC that dies without a spawn call is still reported. A
    /// repeated death for an id already removed creates and appends a fresh log.
    /// </summary>
    public void DieNpc(int instanceId, string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        NpcBattleLog npcLog = GetNpcBattleLog(instanceId, npcId, npcRank, npcLevel);
        npcLogDic.Remove(instanceId);
        npcLog.EndBattle();
        battleLogList.Add(npcLog);
    }

    /// <summary>
    /// Boss-type logs are always included; other logs are included when MathUtil.RandomSuccess(0,
    /// logs left, quota left) succeeds. Every inclusion, bosses too, decrements reportCount, so
    /// bosses count against the quota.
    /// </summary>
    public List<NpcBattleReport> GetBattleReport(int reportCount)
    {
        List<NpcBattleReport> reportList = new List<NpcBattleReport>();
        NpcBattleLog npcLog;
        for (int i=0; i<battleLogList.Count; i++)
        {
            npcLog = battleLogList[i];
            if (NpcData.IsBossType(npcLog.npcRank)
                || MathUtil.RandomSuccess(0, battleLogList.Count - i, reportCount))
            {
                reportCount--;
                reportList.Add(battleLogList[i].GetSimpleBattleReport());
            }
        }
        return reportList;
    }

    public void SpawnNpc(int instanceId, string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        GetNpcBattleLog(instanceId, npcId, npcRank, npcLevel);
    }

    public PcBattleReport GetPcBattleReport()
    {
        PcBattleReport report = new PcBattleReport();
        List<HitBattleReport> hitList = new List<HitBattleReport>();

        foreach (KeyValuePair<int, HitBattleLog> item in hitLogDic)
        {
            hitList.Add(item.Value.GetReport());
        }

        report.hitList = hitList;
        report.totalDamage = pcBattleLog.totalDamage;
        report.healHp = pcBattleLog.healHp;
        report.dead = pcBattleLog.dead;

        return report;
    }

    public delegate void PrintCallback(int instId, NpcBattleLog log);
    /// <summary>
    /// With live true, walks the live map using its keys; otherwise walks the finished list using
    /// each log's own instId.
    /// </summary>
    public void Print(PrintCallback callback, bool live)
    {
        if (live)
        {
            foreach (var item in npcLogDic)
            {
                callback(item.Key, item.Value);
            }
        }
        else
        {
            foreach (var item in battleLogList)
            {
                callback(item.instId, item);
            }
        }
    }
}
