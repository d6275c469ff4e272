/*
 * Singleton front end over a BattleLogRepository and a SkillSlotLog: it forwards combat events to
 * them and assembles a StageBattleReport. ResetManager rebuilds all of this on Init and on every
 * level load, so the logs cover one scene. It also hands out a cached DamageScatter and computes
 * the thorns factor, keeping the last result.
 */
using System.Collections.Generic;
using KritikaMobile.Network.Model;
using StaticData;
using UnityEngine;

public class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// Quota passed to the repository for how many NPC reports to sample.
    /// </summary>
    private const int reportCount = 10;
    public bool applyRandomDamage;
    public bool thornsDamageDefOn = false;

    [HideInInspector]
    [SerializeField]
    private float lastThornsSum = 0;

    /// <summary>
    /// Value of applyRandomDamage when the current scatter was created; a mismatch makes
    /// GetDamageScatter build a new one.
    /// </summary>
    private bool _applyRandomDamage;
    private DamageScatter damageScatter;
    private BattleLogRepository repository;
    private SkillSlotLog skillSlotLog;
    
    [SerializeField][HideInInspector]
    private bool sendReport = false;

    public override void Init()
    {
        ResetManager();
    }
    
    public void ResetManager()
    {
        sendReport = true;
        applyRandomDamage = true;
        _applyRandomDamage = true;
        lastThornsSum = 0f;
        thornsDamageDefOn = false;
        repository = new BattleLogRepository();
        skillSlotLog = new SkillSlotLog();
    }

    /// <summary>
    /// Creates the scatter on first use and replaces it when applyRandomDamage has changed since
    /// then; both flag values yield a RandomDamageScatter.
    /// </summary>
    public DamageScatter GetDamageScatter()
    {
        if (damageScatter == null || applyRandomDamage != _applyRandomDamage)
        {
            damageScatter = InstantiateDamageScatter();
        }
        return damageScatter;
    }


    /// <summary>
    /// Clamps thornsDef by the Clamper rules and returns thorns minus it, floored at 0: thorns 0.3
    /// with clamped def 0.1 gives 0.2, and def 0.5 gives 0.
    /// </summary>
    public float GetThornsFactor(float thorns, float thornsDef)
    {
        thornsDef = Utils.Clamper.getClamped(thornsDef, Utils.Clamper.Status.ThornsDef);
        lastThornsSum = Mathf.Max(0, thorns - thornsDef);
        return lastThornsSum;
    }

    private DamageScatter InstantiateDamageScatter()
    {
        _applyRandomDamage = applyRandomDamage;
        return new RandomDamageScatter();
    }
    
    /// <summary>
    /// Null or empty ids are dropped, so neither log records unnamed skills.
    /// </summary>
    public void UseSkill(string skillId)
    {
        if (string.IsNullOrEmpty(skillId))
        {
            return;
        }

        repository.PutSkill(skillId);
        skillSlotLog.UseSkill(skillId);
    }

    public void DamageNpc(int instanceId, float damage, string npcId, NpcData.NPCRankType rank, string skillId, int npcLevel)
    {
        repository.DamageNpc(instanceId, damage, npcId, rank, skillId, npcLevel);
    }

    /// <summary>
    /// The attacker fields come from AttackInfo and keep their defaults when no attacker was read.
    /// </summary>
    public void DamagePc(int damage, AttackInfo attackInfo)
    {
        repository.DamagePc(attackInfo.instanceId, (int)damage, attackInfo.dataId, attackInfo.rank, attackInfo.level);
    }

    public void DiePc()
    {
        repository.DiePc();
    }

    public void HealPc(int hp)
    {
        repository.HealPc(hp);
    }

    /// <summary>
    /// Revival also restarts the skill slot log.
    /// </summary>
    public void ResurrectPc()
    {
        skillSlotLog.Clear();
        repository.ResurrectPc();
    }

    public void DieNpc(int instanceId, string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        repository.DieNpc(instanceId, npcId, npcRank, npcLevel);
    }

    public void SpawnNpc(int instanceId, string npcId, NpcData.NPCRankType npcRank, int npcLevel)
    {
        repository.SpawnNpc(instanceId, npcId, npcRank, npcLevel);
    }

    /// <summary>
    /// Returns null when sendReport is false; ResetManager sets it back to true.
    /// </summary>
    public StageBattleReport GetBattleReport()
    {
        if (!sendReport)
        {
            return null;
        }

        return new StageBattleReport
        {
            npcBattleReportList = GetNpcBattleReport(),
            skillSlotReport = skillSlotLog.GetReport(),
            pcBattleReport = repository.GetPcBattleReport(),
            selectSkillSlot = SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.skillContainer.lastSkillSlot
        };
    }

    private List<NpcBattleReport> GetNpcBattleReport()
    {
        return repository.GetBattleReport(reportCount);
    }
    
    public void Print(BattleLogRepository.PrintCallback callback, bool live)
    {
        repository.Print(callback, live);
    }
    
    /// <summary>
    /// Starts fresh logs for every scene load.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        ResetManager();
    }
}
