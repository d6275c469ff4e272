/*
 * Collects per-battle statistics and copies them into plain report objects. NpcBattleLog counts
 * one NPC's skill uses, with PutSkill queuing skill ids that UseSkill later consumes, and
 * EndBattle fixing the elapsed time that GetSimpleBattleReport copies out. SkillSlotLog tracks,
 * per skill id, a use count and the shortest real-time gap between two uses, and GetReport
 * flattens that into SkillSlotReport entries. StageBattleReport bundles the NPC, slot and player
 * reports together.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;

public class NpcBattleLog
{
	public int instId;
	public string npcId;
	public NpcData.NPCRankType npcRank;
	public float attackDamage;				// NPCのエネミー側に与えるダメージ
	public float friendDamage;				// NPCが与える同陣営へのダメージ
	private float battleTime;				// 戦闘時間
	private float battleStartTime;			// 戦闘開始時間
	public int npcLevel;
	private bool battleStart;
	
	// スキル使用状況
	public Dictionary <string, int> skillCount;			// 使ったスキルのID,回数
	private HashSet<string> skillQueue;					// buffから使われたスキルの情報（スキルが空振りしたかどうかをログとる前に判定する）
	
	public NpcBattleLog(int _instId, string _npcId, NpcData.NPCRankType _npcRank, int _npcLevel)
	{
		instId = _instId;
		npcId = _npcId;
		npcRank = _npcRank;
		npcLevel = _npcLevel;
		// The battle clock starts at construction; battleTime stays 0 until EndBattle runs, so a
		// report taken earlier shows 0.
		battleStartTime = Time.timeSinceLevelLoad;
		skillQueue = new HashSet<string>();
		skillCount = new Dictionary<string, int>();
	}
	
	public NpcBattleReport GetSimpleBattleReport()
	{
		NpcBattleReport npcBattleReport = new NpcBattleReport();
		SkillUsedReport skillUsedReport = new SkillUsedReport();

		foreach (KeyValuePair<string,int> val in skillCount)
		{
			skillUsedReport.skillUsedList.Add(new SkillUsedReport.SkillUsed(val.Key,val.Value));
		}
		npcBattleReport.skillUsedReport = skillUsedReport;
		
		npcBattleReport.attackDamage = attackDamage;
		npcBattleReport.friendDamage = friendDamage;
		npcBattleReport.battleTime = battleTime;
		npcBattleReport.npcId = npcId;
		npcBattleReport.npcRank = npcRank.ToString();
		if (npcRank == NpcData.NPCRankType.PVP) {
			// PVP entries are reported one level lower, e.g. an npcLevel of 10 is reported as 9.
			npcBattleReport.npcLevel = npcLevel-1;
		} else {
			npcBattleReport.npcLevel = npcLevel;
		}
		
		return npcBattleReport;
	}

	public void UseSkill(string skillId)
	{
		if (string.IsNullOrEmpty(skillId)) {
			return;
		}

		// PopSkill runs first in every call and removes the id from the queue. Until the first
		// counted use, any skill counts; after that a skill counts only if PutSkill queued it, and
		// each queued entry allows one count. Example: after the first count, PutSkill("A")
		// followed by UseSkill("A") twice adds 1, not 2.
		if (!PopSkill(skillId) && battleStart) {
			//詠唱中の時以外はBuffによるスキル経験値カウントを行わないように対応
			return;
		}

		if (!skillCount.ContainsKey(skillId)) {
			skillCount.Add(skillId,0);
		}			
		skillCount[skillId]++;
		battleStart = true;
	}

	/// <summary>
	/// The queue is a set, so queuing the same id twice before a use still allows only one count.
	/// </summary>
	public void PutSkill(string skillId)
	{
		skillQueue.Add(skillId);
	}
	
	private bool PopSkill(string skillId)
	{
		return skillQueue.Remove(skillId);
	}
	
	public void EndBattle()
	{
		battleTime = Time.timeSinceLevelLoad-battleStartTime;
	}
}

public class NpcBattleReport
{
	public string npcId;
	public string npcRank;
	public float attackDamage;				// NPCのプレイヤー側に与えるダメージ
	public float friendDamage;				// NPCが与える同陣営へのダメージ
	public float battleTime;			// 戦闘時間
	public int npcLevel;
	public SkillUsedReport skillUsedReport;
}

public class PcBattleLog
{
	public int totalDamage;
	public bool dead;
	public int healHp;
	
	public PcBattleLog ()
	{
	}
	
	public void Clear()
	{
		totalDamage = 0;
		dead = false;
		healHp = 0;
	}
}

public class PcBattleReport
{
	public List<HitBattleReport> hitList;
	public int totalDamage;
	public int healHp;
	public bool dead;
	
}

/// <summary>
/// スキルスロットのログ記録
/// </summary>
public class SkillSlotLog
{
	public Dictionary<string, SkillSlotUsed> dic;
	
	public SkillSlotLog()
	{
		dic = new Dictionary<string, SkillSlotUsed>();
	}

	/// <summary>
	/// Example: uses at 10.0, 12.5 and 13.0 seconds give count 3 and minTime 0.5; the first use
	/// only records lastTime, because lastTime starts at -1.
	/// </summary>
	public void UseSkill(string _skillId)
	{
		if (!dic.ContainsKey(_skillId)) {
			dic.Add(_skillId, new SkillSlotUsed(_skillId));
		}
		var used = dic[_skillId];
		
		if (used.lastTime >= 0f) {
			var deltaTime = GetTime() - used.lastTime;			//現在時刻と、前に使った時刻の差
			if (used.minTime < 0f || used.minTime > deltaTime) {
				used.minTime = deltaTime;
			}
		}
		used.lastTime = GetTime();
		used.count += 1;
	}
	
	private float GetTime()
	{
		// realtimeSinceStartup is not affected by Time.timeScale, unlike the timeSinceLevelLoad
		// clock used by NpcBattleLog.
		return Time.realtimeSinceStartup;
	}

	public List<SkillSlotReport> GetReport()
	{
		var list = new List<SkillSlotReport>();
		foreach (var used in dic.Values) {
			list.Add(new SkillSlotReport(used.skillId, used.minTime, used.count));
		}
		return list;
	}
	
	/// <summary>
	/// Resets only the timing fields to -1, so entries and counts survive and no gap is measured
	/// across a Clear. A reported minCooltime of -1 means fewer than two uses since the last Clear.
	/// </summary>
	public void Clear()
	{
		if (dic != null) {
			foreach (var pair in dic) {
				pair.Value.lastTime = -1f;
				pair.Value.minTime = -1f;
			}
		}
	}

	/// <summary>
	/// スキルスロットの使用状況を格納するクラス
	/// </summary>
	public class SkillSlotUsed
	{
		public string skillId;
		public float minTime;			//スキルを使用するまでの最小クールタイム
		public float lastTime;			//前回使用時刻
		public int count;

		public SkillSlotUsed(string _skillId)
		{
			this.skillId = _skillId;
			minTime = -1f;
			lastTime = -1f;
			count = 0;
		}
	}
}

public class SkillSlotReport
{
	public string skillId;
	public float minCooltime;
	public int count;
	
	public SkillSlotReport(){}
	
	public SkillSlotReport(string _skillId, float _minCooltime, int _count)
	{
		skillId = _skillId;
		minCooltime = _minCooltime;
		count = _count;
	}
}

public class SkillUsedReport
{
	/// <summary>
	/// Created inline so GetSimpleBattleReport can add to it right after construction.
	/// </summary>
	public List<SkillUsed> skillUsedList = new List<SkillUsed>();	// 使用されたスキルのリスト
	
	public class SkillUsed
	{
		public string skillId;			// スキルID
		public int usedCount;			// 使用された回数
		
		public SkillUsed()
		{
		}
		
		public SkillUsed(string _skillId, int _usedCount)
		{
			skillId = _skillId;
			usedCount = _usedCount;
		}
	}
}

public class StageBattleReport
{
	public List <NpcBattleReport> npcBattleReportList;
	public List <SkillSlotReport> skillSlotReport;
	public PcBattleReport pcBattleReport;
	public int selectSkillSlot;
}
