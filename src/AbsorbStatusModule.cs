/*
 * Sums the absorb bonuses in a list of item absorb records into one Status. For each record, the
 * equipment category is mapped to a socket category type. That type chooses both the status field
 * to raise and, through the static absorb table, the float bonus for the record's value. The bonus
 * is then added to the matching field, so records that share a field add up.
 */
using UnityEngine;
using System.Collections.Generic;
using StaticData;
using KritikaMobile.Network.Model;

public class AbsorbStatusModule {


	public StaticData.ClassData.Status GetAbsorbStatus (List<KritikaMobile.Network.Model.ItemAbsorbModel> absorbList)
	{
		// Accumulator; a null or empty list returns this new Status untouched rather than null.
		StaticData.ClassData.Status a_sAbsorb = new StaticData.ClassData.Status ();

		if( absorbList == null)
			return a_sAbsorb;

		for( int i = 0; i < absorbList.Count; ++i ){
			// The stored integer is cast to EquipCategory first; the same category type drives
			// both the field choice and the table lookup below.
			StaticData.ItemData.Equip.CategoryType equipCategoryType = StaticData.ItemData.Equip.GetSocketEquipCategoryType( (StaticData.ItemData.Equip.EquipCategory)absorbList[i].equipmentCategory );
			string socketAbsorbStatusType = StaticData.ItemExAbsorbData.GetStatusType(equipCategoryType);
			float floatAbsorb = 0;
			int levelUpAbsorb = 0;
			int restAbsorb = 0;	
			// Converts the record's raw absorb value for this category into the float bonus that
			// is added to the status.
			SingletonMonoBehaviour<StaticDataManager>.Instance.itemAbsorbInfo.GetAbsorbInfo( absorbList[i].value, equipCategoryType, out floatAbsorb, out levelUpAbsorb, out restAbsorb);

			// A status type matching none of these names adds nothing; two AttackPower records
			// giving 3 and 5 leave AttackPower raised by 8.
			if( socketAbsorbStatusType == "AttackPower" )
				a_sAbsorb.AttackPower += floatAbsorb;
			else if( socketAbsorbStatusType == "AttackDamage")
				a_sAbsorb.AttackDamage += floatAbsorb;
			else if( socketAbsorbStatusType == "CriticalChance")
				a_sAbsorb.CriticalChance += floatAbsorb;
			else if( socketAbsorbStatusType == "HealthPoint")
				a_sAbsorb.HealthPoint += floatAbsorb;
			else if( socketAbsorbStatusType == "Mana")
				a_sAbsorb.Mana += floatAbsorb;
			else if( socketAbsorbStatusType == "Armor")
				a_sAbsorb.Armor += floatAbsorb;
			else if( socketAbsorbStatusType == "ReceivingDamageReduction")
				a_sAbsorb.ReceivingDamageReduction += floatAbsorb;
			else if( socketAbsorbStatusType == "MTAttackPowerRate")
				a_sAbsorb.MTAttackPowerRate += floatAbsorb;
			else if( socketAbsorbStatusType == "MTDamageReductionRate")
				a_sAbsorb.MTDamageReductionRate += floatAbsorb;
			else if( socketAbsorbStatusType == "PTAttackPowerRate")
				a_sAbsorb.PTAttackPowerRate += floatAbsorb;
			else if( socketAbsorbStatusType == "PTDamageReductionRate")
				a_sAbsorb.PTDamageReductionRate += floatAbsorb;
		}

		return a_sAbsorb;
	}
	
}
