/*
 * Carries a skill id and an extra time for a UI-event state, and builds Stage.State.RaiseUiEvent
 * from them. Binary storage writes the base fields, then SkillId, then AdditionalTime. Deserialize
 * must read the string before the float, or the stream position would be off.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("RaiseUiEvent")]
	[Serializable]
	public class RaiseUiEvent : StateBase
	{
		public string SkillId;
		public float AdditionalTime;

		public RaiseUiEvent() : base()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.RaiseUiEvent(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			RaiseUiEvent state = _state as RaiseUiEvent;
			StateBase.Serialize(stream, state);
			stream.Write(state.SkillId);
			stream.Write(state.AdditionalTime);
		}

		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			RaiseUiEvent state = new RaiseUiEvent();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.SkillId);
			stream.Read(ref state.AdditionalTime);
			return state;
		}
	}
}
