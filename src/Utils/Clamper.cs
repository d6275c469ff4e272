/*
 * Clamps character stat values into minimum and maximum bounds from the static attack-power data.
 * Each Status value selects one bound table, and the data is fetched from StaticDataManager on
 * first use and kept in a static field. getClampedStatus clamps four fields of a status object
 * through getClamped and returns that object.
 */
using StaticData;
using System;

namespace Utils 
{
	public class Clamper {
		public enum Status{
			ExGaugeBonusRate, 
			CriticalChanceRate, 
			CriticalChanceRateDef, 
			CriticalDamage, 
			CriticalDamageDef,
			Thorns,
			ThornsDef,
			EscapeSuccessRate,
			AdditionalBuffDuration,
			AttackDamage,
			ReceivingDamageReduction

		};

		/// <summary>
		/// Cached after the first lookup, so later replacement of StaticDataManager's
		/// attackPowerInfo is not seen here.
		/// </summary>
		private static AttackPower attackPowerInfo = null;
		private static AttackPower.Table getTable(Status status)
		{
			if(attackPowerInfo == null)
				attackPowerInfo = StaticDataManager.Instance.attackPowerInfo;

			switch (status) {
			case Status.ExGaugeBonusRate:
				return attackPowerInfo.ExGaugeBonusRate;
			case Status.CriticalChanceRate:
				return attackPowerInfo.CriticalChanceRate;
			case Status.CriticalChanceRateDef:
				return attackPowerInfo.CriticalChanceRateDef;
			case Status.CriticalDamage:
				return attackPowerInfo.CriticalDamage;
			case Status.CriticalDamageDef:
				return attackPowerInfo.CriticalDamageDef;
			case Status.Thorns:
				return attackPowerInfo.Thorns;
			case Status.ThornsDef:
				return attackPowerInfo.ThornsDef;
			case Status.EscapeSuccessRate:
				return attackPowerInfo.EscapeSuccessRate;
			case Status.AdditionalBuffDuration:
					return attackPowerInfo.AdditionalBuffDuration;
			case Status.AttackDamage:
					return attackPowerInfo.AttackDamage;
			case Status.ReceivingDamageReduction:
					return attackPowerInfo.ReceivingDamageReduction;	
			// Status values without a matching table give null.
			default:
				return null;
			}
		}

		public static ClassData.Status getClampedStatus(ClassData.Status status)
		{
			// Only four of the eleven Status values are clamped here; other stats need getClamped
			// called directly.
			status.AttackDamage 		  = Clamper.getClamped(status.AttackDamage, Status.AttackDamage);
			status.CriticalDamage 		  = Clamper.getClamped(status.CriticalDamage, Status.CriticalDamage);
			status.EscapeSuccessRate 	  = Clamper.getClamped(status.EscapeSuccessRate, Status.EscapeSuccessRate);
			status.ReceivingDamageReduction = Clamper.getClamped(status.ReceivingDamageReduction, Status.ReceivingDamageReduction);

			return status;
		}

		public static float getClamped(float value, Status status) {
			AttackPower.Table table = getTable(status); 

			// With Min 0 and Max 100, 150 becomes 100 and -5 becomes 0.
			float clamped = Math.Max(table.Min, value);
				  clamped = Math.Min(table.Max, clamped);
			return clamped;
		}
	}
}
