/*
 * Defines NPC stat blocks and per-rank rates as static data. NpcStatus holds attack power, attack
 * speed, health, armor, movement speed, exp and the PT/MT attack power and damage reduction rates
 * as floats. NpcLevelStatusData holds a list of NpcStatus values, and NpcRankStatusRateData pairs
 * each NPC rank with an NpcStatusRate.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	namespace NpcStatusData
	{
		#region CharacterState
		[Serializable]
		public class NpcStatus
		{
			public float AttackPower;
			public float AttackSpeed;
			public float HealthPoint;

			public float Armor;

			public float MovementSpeed;
			
			public float Exp;

			public float PTAttackPowerRate;
			public float PTDamageReductionRate;
			public float MTAttackPowerRate;
			public float MTDamageReductionRate;
		}

		[Serializable]
		public class NpcStatusRate
		{
			public float AttackPowerRate;
			public float AttackSpeedRate;
			public float HealthPointRate;

			public float ArmorRate;

			public float MovementSpeedRate;

			public float ExpRate;

			/// <summary>
			/// The four PT and MT rates default to 1.0 when left unset, while the other six rates
			/// default to 0.
			/// </summary>
			public float PTAttackPowerRateRate = 1.0f;
			public float PTDamageReductionRateRate = 1.0f;

			public float MTAttackPowerRateRate = 1.0f;
			public float MTDamageReductionRateRate = 1.0f;
		}
		#endregion
	}


    #region Original_Status / ExcelTable DataBase using NpcLevelStatusData, NpcRankStatusRateData
	[Serializable]
	public class NpcLevelStatusData : IStaticData
	{
		public List<StaticData.NpcStatusData.NpcStatus> StatusList;

		public override void Postprocess()
		{
		}
	}

	[Serializable]
	public class NpcRankStatusRateData
	{
		[Serializable]
		public class RankStatusRate
		{
			public NpcData.NPCRankType Rank;
			public StaticData.NpcStatusData.NpcStatusRate NpcStatusRate;
		}

		public List<RankStatusRate> RankStatusList;
	}
	#endregion
}
