using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 몬스터 데이터. 레벨별 능력치는 NpcLevelStatusData / 등급 배율과 곱하고 AdditionalStatus 를 더한다.
	/// </summary>
	[Serializable]
	[XmlType("NpcData")]
	public class NpcData : IStaticData
	{
		/// <summary>
		/// 계열(일반, 챔피언, 보스, 에픽 보스) 순서. RangedDamageReduction 은 값을 크기로 비교한다.
		/// </summary>
		public enum NPCRankType
		{
			NULL = -1,
			NORMAL = 0,
			EX_NORMAL,
			HELL_NORMAL,
			CHAMPION,
			EX_CHAMPION,
			DT_CHAMPION,
			HELL_CHAMPION,
			BOSS,
			DT_BOSS,
			HELL_BOSS,
			EPBOSS,
			DT_EPBOSS,
			HELL_EPBOSS,
			RAID,
			WORLD_RAID,
			EVENT,
			STRIKER,
			PVP,
		}

		public enum EventType
		{
			// 체력 비율이 Threshold 이하가 되면 ActionId 를 한 번 실행
			HP_RATE = 0,
		}

		/// <summary>
		/// 플레이어와의 거리가 Distance 보다 가까울 때 ProbabilityTableList 에서 행동을 고른다.
		/// </summary>
		[Serializable]
		public class ActionCondition
		{
			[Serializable]
			public class ProbabilityTable
			{
				[XmlAttribute("ActionId")]
				public string ActionId;

				// 0~1
				[XmlAttribute("Probability")]
				public float Probability;

				// 이 행동 뒤 모든 행동을 쉬는 시간 (초)
				[XmlAttribute("Cooltime")]
				public float Cooltime;
			}

			[XmlAttribute("Distance")]
			public float Distance;

			[XmlArray("ProbabilityTableList")]
			[XmlArrayItem("ProbabilityTable")]
			public List<ProbabilityTable> ProbabilityTableList = new List<ProbabilityTable>();
		}

		/// <summary>
		/// 체력 비율이 HpRate 이하일 때 쓰는 행동 조건들.
		/// </summary>
		[Serializable]
		public class ActionConditionGroup
		{
			[XmlAttribute("HpRate")]
			public float HpRate;

			[XmlArray("ActionConditions")]
			[XmlArrayItem("ActionCondition")]
			public List<ActionCondition> ActionConditions = new List<ActionCondition>();
		}

		[Serializable]
		public class EventCondition
		{
			[XmlAttribute("Type")]
			public EventType Type;

			[XmlAttribute("Threshold")]
			public float Threshold;

			[XmlAttribute("ActionId")]
			public string ActionId;
		}

		public Locale.Locale NpcName;
		public string ModelPath;
		public string AnimationPath;
		public Vector3Data Scale = new Vector3Data() { x = 1f, y = 1f, z = 1f };
		public CollisionShape CollisionShape;
		public string ActionListId;
		public NPCRankType Rank;
		// 받는 물리/마법 피해 감소율에 곱하는 배율
		public float PhysicalRate = 1.0f;
		public float MagicalRate = 1.0f;
		public string DefaultActionId;
		// 플레이어를 알아차리는 거리
		public float Sight;
		public string AiScript;

		[XmlArray("ActionConditions")]
		[XmlArrayItem("ActionCondition")]
		public List<ActionCondition> ActionConditions = new List<ActionCondition>();

		[XmlArray("ActionConditionGroupList")]
		[XmlArrayItem("ActionConditionGroup")]
		public List<ActionConditionGroup> ActionConditionGroupList = new List<ActionConditionGroup>();

		[XmlArray("EventConditions")]
		[XmlArrayItem("EventCondition")]
		public List<EventCondition> EventConditions = new List<EventCondition>();

		public NpcStatusData.NpcStatus AdditionalStatus = new NpcStatusData.NpcStatus();

		/// <summary>
		/// 보스 HP 게이지, 보스 마크, 보스 처치 클리어를 받는 등급.
		/// </summary>
		public static bool IsBossType(NPCRankType rank)
		{
			switch (rank)
			{
			case NPCRankType.BOSS:
			case NPCRankType.DT_BOSS:
			case NPCRankType.HELL_BOSS:
			case NPCRankType.EPBOSS:
			case NPCRankType.DT_EPBOSS:
			case NPCRankType.HELL_EPBOSS:
			case NPCRankType.RAID:
			case NPCRankType.WORLD_RAID:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// 공격 행동이 하나도 없는 몬스터 (자동 전투가 스킬을 아낀다).
		/// </summary>
		public bool IsNotAggressive()
		{
			if (EventConditions != null && EventConditions.Count > 0)
			{
				return false;
			}
			if (HasAction(ActionConditions))
			{
				return false;
			}
			if (ActionConditionGroupList != null)
			{
				foreach (ActionConditionGroup group in ActionConditionGroupList)
				{
					if (HasAction(group.ActionConditions))
					{
						return false;
					}
				}
			}
			return true;
		}

		static bool HasAction(List<ActionCondition> conditions)
		{
			if (conditions == null)
			{
				return false;
			}
			foreach (ActionCondition condition in conditions)
			{
				if (condition.ProbabilityTableList != null && condition.ProbabilityTableList.Count > 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
