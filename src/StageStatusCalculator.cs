/*
 * Computes combat ratios and a power score from the static attack-power table. Armor and critical
 * values are scaled against a per-level required value and clamped to the table's bounds.
 */
using StaticData;
using UnityEngine;

public class StageStatusCalculator : StatusCalculator
{
	private readonly float baseDamageReductionRate;
	private readonly float rateOfChangeOfArmor;
	private readonly AttackPower attackPowerInfo;
	private readonly float rateOfChangeOfCritical;
	private readonly float baseCriticalChance;

	public StageStatusCalculator ()
	{
		attackPowerInfo = SingletonMonoBehaviour<StaticDataManager>.Instance.attackPowerInfo;

		baseDamageReductionRate = attackPowerInfo.Armor.BaseValue;
		rateOfChangeOfArmor = attackPowerInfo.Armor.RateOfChange;
		rateOfChangeOfCritical = attackPowerInfo.Critical.RateOfChange;
		baseCriticalChance = attackPowerInfo.Critical.BaseValue;
	}

	public float GetDamageReductionRate (int attackerLevel, float defenderArmor)
	{
		// Level 1 reads index 0, and so do levels below 1; e.g. base 0.2, required armor 100,
		// armor 150 and rate 0.1 give 0.2 + 0.5 × 0.1 = 0.25 before clamping.
		float minimumDemandArmor = attackPowerInfo.Armor.MinimumDemandValueList [Mathf.Max (0, attackerLevel - 1)];
		float val = baseDamageReductionRate + (defenderArmor - minimumDemandArmor) / minimumDemandArmor * rateOfChangeOfArmor;
		if (val < attackPowerInfo.Armor.Min) {
			val = attackPowerInfo.Armor.Min;
		} else if (val > attackPowerInfo.Armor.Max) {
			val = attackPowerInfo.Armor.Max;
		}
		return val;
	}

	public float GetCriticalChanceRate (int defenderLevel, float attackerCriticalChance)
	{
		// Same curve as armor, but indexed by the defender's level.
		float minimumDemandCritical = attackPowerInfo.Critical.MinimumDemandValueList [Mathf.Max (0, defenderLevel - 1)];
		float val = baseCriticalChance + (attackerCriticalChance - minimumDemandCritical) / minimumDemandCritical * rateOfChangeOfCritical;

		if (val < attackPowerInfo.Critical.Min) {
			val = attackPowerInfo.Critical.Min;
		} else if (val > attackPowerInfo.Critical.Max) {
			val = attackPowerInfo.Critical.Max;
		}
		return val;
	}

	/// <summary>
	/// E.g. attack 100, armor 40, critical 10, hp 1000 and mp 200 sum to 295; with attackDamage 0.2
	/// and reduction 0.1 that is 389.4, rounded to 389.
	/// </summary>
	public int GetPower (int level, float attackPower, float armor, float criticalChance, float attackDamage, float receivingDamageReduction, float hp, float mp)
	{
		//캐릭터 CP계산을 atk+방어구.(배율)*(방어력+치명타 확률).0.12*hp.0.25*mp). 
		return Mathf.RoundToInt ((attackPower + 0.5f * armor + 0.5f * criticalChance + 0.12f * hp + 0.25f * mp) * (1f + attackDamage) * (1f + receivingDamageReduction));
	}
}
