/*
 * Selects one of four stances for a stance-setting state and builds Stage.State.SetStance from it.
 * Serialize writes the base fields, then StanceName, and Deserialize reads it back with
 * ReadEnum<StanceType>.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("SetStance")]
	[Serializable]
	public class SetStance : StateBase
	{
		public StanceType StanceName;
		
		/// <summary>
		/// Values run from 0 to 3 with no gaps, so a default-initialized StanceName is STAND.
		/// </summary>
		public enum StanceType
		{
			STAND			= 0,
			AIR				= 1,
			DOWN			= 2,
			DEAD			= 3,
		}
		
		public SetStance() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.SetStance(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			SetStance state = _state as SetStance;
			StateBase.Serialize(stream, state);
			stream.Write(state.StanceName);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			SetStance state = new SetStance();
			StateBase.Deserialize(stream, state);
			stream.ReadEnum<StanceType>(ref state.StanceName);
			return state;
		}
	}
}
