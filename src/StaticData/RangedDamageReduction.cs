/*
 * Holds an NPC rank and a reduction rate for a ranged-damage-reduction state, which CreateIState
 * turns into Stage.State.RangedDamageReduction. The binary pair writes the base fields, then the
 * rank enum, then the rate.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("RangedDamageReduction")]
	[Serializable]
	public class RangedDamageReduction : StateBase
	{
		public NpcData.NPCRankType NpcRankLimitApplied;
		public float ReductionRate;

		public RangedDamageReduction() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.RangedDamageReduction(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			RangedDamageReduction state = _state as RangedDamageReduction;
			StateBase.Serialize(stream, state);
			stream.Write(state.NpcRankLimitApplied);
			stream.Write(state.ReductionRate);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			RangedDamageReduction state = new RangedDamageReduction();
			StateBase.Deserialize(stream, state);
			// The rank comes back through ReadEnum with its enum type named explicitly, pairing
			// with the plain Write used in Serialize.
			stream.ReadEnum<NpcData.NPCRankType>(ref state.NpcRankLimitApplied);
			stream.Read(ref state.ReductionRate);
			return state;
		}
	}
}
