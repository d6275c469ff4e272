/*
 * Collects one stage's combat and reward statistics and turns them into a score and a rank. Stage
 * code calls OnStartStage to zero the counters. It then calls OnAttack, OnHit, OnKill, OnLoot and
 * OnDie as those events happen, and OnClear once at the end to fix the clear time; score and rank
 * are read after that. Combo counts live in ComboManager, which is reset and notified from here.
 * Gold, experience and conquer points are stored raw and multiplied by keyFactor when read through
 * the non-raw getters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Locale;
using SecureTypeForUnity;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
	private int _totalScore;

	private int _scoreTime;

	private int _scoreCombo;

	private int _killCount;

	private int _deathCount;

	private int _hitCount;

	private int _attackDamage;

	private int _normalAttackDamage;

	private int _skillAttackDamage;

	private int _reducedDamage;

	private int _criticalBonusDamage;

	private int _normalHitDamage;

	private int _skillHitDamage;

	private int _reducedHitDamage;

	private int _criticalBonusHitDamage;

	private int _hitDamage;

	private int _gold;

	private SecureInt _exp = 0;

	private int _time;

	private int _conquerPoint;

	private int _lastFloor;

	private Dictionary<string,int> killedNpcDic = new Dictionary<string,int>();

	public float subExpFactor = 1f;

	public static event KillAction OnKilled;

	private float GetStageDifficultyRateForScore()
	{
		switch (SingletonMonoBehaviour<StageManager>.Instance.CurrentDifficulty)
		{
		case StageData.StageDifficultyType.EASY:
			return 0.8f;
		case StageData.StageDifficultyType.NORMAL:
			return 1f;
		case StageData.StageDifficultyType.HARD:
			return 1.2f;
		case StageData.StageDifficultyType.HELL:
			return 1.4f;
		default:
			return 1f;
		}
	}

	/// <summary>
	/// Marking the object DontDestroyOnLoad keeps the singleton and its counters alive across scene
	/// loads, so values reset only through OnStartStage.
	/// </summary>
	public override void Init()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public Dictionary<string,int> KilledNpcDic
	{
		get
		{
			return killedNpcDic;
		}
	}

	public int currentCombo
	{
		get
		{
			return SingletonMonoBehaviour<ComboManager>.Instance.currentCombo;
		}
	}

	public int maxCombo
	{
		get
		{
			return SingletonMonoBehaviour<ComboManager>.Instance.maxCombo;
		}
	}

	public int hitCount
	{
		get
		{
			return _hitCount;
		}
	}

	public int attackDamage
	{
		get
		{
			return _attackDamage;
		}
	}

	public int hitDamage
	{
		get
		{
			return _hitDamage;
		}
	}

	public int deathCount
	{
		get
		{
			return _deathCount;
		}
	}

	public int killCount
	{
		get
		{
			return _killCount;
		}
	}

	public int gold
	{
		get
		{
			// keyFactor is an auto-property that starts at 0, so gold, exp and conquerPoint read 0
			// until it is set; rawGold and rawConquerPoint leave the factor out.
			return _gold * keyFactor;
		}
	}

	public int rawGold
	{
		get
		{
			return _gold;
		}
	}

	public int clearExp { get; set; }

	public int exp
	{
		get
		{
			// Example: stored exp 100, keyFactor 2 and subExpFactor 0.5 give 100; rawExp drops
			// keyFactor, and primitiveExp drops both factors.
			return (int)((int)_exp * keyFactor * subExpFactor);
		}
	}

	public int rawExp
	{
		get
		{
			return (int)((int)_exp * subExpFactor);
		}
	}

	public int primitiveExp
	{
		get
		{
			return (int)_exp;
		}
	}

	public int time
	{
		get
		{
			return _time;
		}
	}

	public int conquerPoint
	{
		get
		{
			return _conquerPoint * keyFactor;
		}
	}

	public int rawConquerPoint
	{
		get
		{
			return _conquerPoint;
		}
	}

	public int normalAttackDamage
	{
		get
		{
			return _normalAttackDamage;
		}
	}

	public int skillAttackDamage
	{
		get
		{
			return _skillAttackDamage;
		}
	}

	public int reducedDamage
	{
		get
		{
			return _reducedDamage;
		}
	}

	public int criticalBonusDamage
	{
		get
		{
			return _criticalBonusDamage;
		}
	}

	public int normalHitDamage
	{
		get
		{
			return _normalHitDamage;
		}
	}

	public int skillHitDamage
	{
		get
		{
			return _skillHitDamage;
		}
	}

	public int reducedHitDamage
	{
		get
		{
			return _reducedHitDamage;
		}
	}

	public int criticalBonusHitDamage
	{
		get
		{
			return _criticalBonusHitDamage;
		}
	}

	public int lastFloor
	{
		get
		{
			return _lastFloor;
		}
	}

	public int keyFactor { get; set; }

	/// <summary>
	/// Zeroes every per-stage counter and the combo state; killedNpcDic, clearExp, keyFactor and
	/// subExpFactor keep their values.
	/// </summary>
	public void OnStartStage()
	{
		_totalScore = 0;
		_scoreTime = 0;
		_scoreCombo = 0;
		_killCount = 0;
		_deathCount = 0;
		_hitCount = 0;
		_attackDamage = 0;
		_normalAttackDamage = 0;
		_skillAttackDamage = 0;
		_reducedDamage = 0;
		_criticalBonusDamage = 0;
		_normalHitDamage = 0;
		_skillHitDamage = 0;
		_reducedHitDamage = 0;
		_criticalBonusHitDamage = 0;
		_hitDamage = 0;
		_gold = 0;
		_exp = 0;
		_time = 0;
		_conquerPoint = 0;
		_lastFloor = 0;
		SingletonMonoBehaviour<ComboManager>.Instance.OnStartStage();
	}

	public void OnClear(string stageId)
	{
		// Time.timeSinceLevelLoad counts from the last scene load, so the clear time is measured
		// from when the stage scene loaded.
		_time = Mathf.FloorToInt(Time.timeSinceLevelLoad);
		// The time score falls as the clear time grows: 0 s gives 37500, 100 s about 34772 and 280
		// s about 1710, and anything over 280 s gets a flat 1000.
		if (_time > 280)
		{
			_scoreTime = 1000;
		}
		else
		{
			_scoreTime = Mathf.FloorToInt(3000f * ((1000f - Mathf.Pow((float)_time / 18f, 2.5f)) / 80f));
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// The per-type buckets leave out the critical bonus, which is summed on its own, so normal
	/// plus skill plus critical hit damage equals hitDamage; reducedDamage is added separately and
	/// never subtracted.
	/// </summary>
	public void OnHit(int damage, AttackType attackType, int criticalBonusDamage, int reducedDamage)
	{
		_hitCount++;
		_hitDamage += damage;
		switch (attackType)
		{
		case AttackType.NORMAL:
			_normalHitDamage += damage - criticalBonusDamage;
			break;
		case AttackType.SKILL:
			_skillHitDamage += damage - criticalBonusDamage;
			break;
		}
		_criticalBonusHitDamage += criticalBonusDamage;
		_reducedHitDamage += reducedDamage;
		SingletonMonoBehaviour<ComboManager>.Instance.OnHit();
	}

	public void OnAttack(int damage, AttackType attackType, int criticalBonusDamage, int reducedDamage)
	{
		_attackDamage += damage;
		// The combo value that ComboManager.OnAttack returns for this attack feeds the combo
		// score.
		UpdateScoreCombo(SingletonMonoBehaviour<ComboManager>.Instance.OnAttack());
		switch (attackType)
		{
		case AttackType.NORMAL:
			_normalAttackDamage += damage - criticalBonusDamage;
			break;
		case AttackType.SKILL:
			_skillAttackDamage += damage - criticalBonusDamage;
			break;
		}
		_criticalBonusDamage += criticalBonusDamage;
		_reducedDamage += reducedDamage;
	}

	/// <summary>
	/// Adds 500 plus 0.5664 * combo^1.82, floored, so every attack adds at least 500: combo 0 adds
	/// 500, and combo 10 adds about 537.
	/// </summary>
	private void UpdateScoreCombo(int combo)
	{
		_scoreCombo += Mathf.FloorToInt(500f + 0.5664f * (float)combo * Mathf.Pow((float)combo, 0.82f));
	}

	public void OnKill(int objExp, int conquerPoint)
	{
		_killCount++;
		// Experience is not granted in TOWER_TRIAL or GUILD_TOWER stages, but the kill count and
		// conquer points still grow there.
		if (SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.TOWER_TRIAL && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_TOWER)
		{
			_exp = (int)_exp + objExp;
		}
		_conquerPoint += conquerPoint;
		// Subscribers receive the kill count including this kill.
		if (OnKilled != null)
		{
			OnKilled(_killCount);
		}
	}

	public void OnLoot(Item item, Vector3 pos)
	{
		// Only gold items count, and not in GUILD_TOWER stages; a null item is ignored.
		if (item != null && item.itemData.Id == StaticData.StaticdataConstants.GOLD && SingletonMonoBehaviour<StageManager>.Instance.CurrentStageType != StageData.StageType.GUILD_TOWER)
		{
			_gold += item.StackCount;
			// The popup shows the keyFactor-scaled amount, and the position is divided by the
			// screen size, so a pixel position becomes a 0–1 fraction.
			SingletonMonoBehaviour<UIStageManager>.Instance.UI_OnShowGold(item.StackCount * keyFactor, pos.x / (float)Screen.width, pos.y / (float)Screen.height);
		}
	}

	public void OnDie()
	{
		_deathCount++;
		// A death also clears the hit count.
		_hitCount = 0;
	}

	public int score
	{
		get
		{
			// The combo score is capped at 600000, so it adds at most 3000 and the time score
			// dominates. Example: a 100 s clear (34772) with a capped combo gives 37772. The
			// getter also stores the result in _totalScore.
			_totalScore = Mathf.FloorToInt(Mathf.Min(600000, _scoreCombo) * 0.005f + _scoreTime);
			return _totalScore;
		}
	}

	public Rank rank
	{
		get
		{
			// Rank bands: below 21000 is B, below 26000 A, below 31000 S, below 36000 SS, and
			// otherwise SSS, so the 37772 example ranks SSS.
			int currentScore = score;
			Rank result = Rank.B;
			if (currentScore < 21000)
			{
				result = Rank.B;
			}
			else if (currentScore < 26000)
			{
				result = Rank.A;
			}
			else if (currentScore < 31000)
			{
				result = Rank.S;
			}
			else if (currentScore < 36000)
			{
				result = Rank.SS;
			}
			else
			{
				result = Rank.SSS;
			}
			return result;
		}
	}

	[Serializable]
	public enum Rank
	{
		B = 0,
		A = 1,
		S = 2,
		SS = 3,
		SSS = 4,
	}

	public enum AttackType
	{
		NORMAL = 0,
		SKILL = 1,
	}

	public delegate void KillAction(int count);
}
