/*
 * Holds attack-speed and move-speed values for a slow state, which CreateIState passes to
 * Stage.State.EventSlow. The binary Serialize/Deserialize pair stores the base fields, then
 * AttackSpeed, then MoveSpeed. Changing the write order without changing the read order would
 * misalign every later value.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("EventSlow")]
	[Serializable]
	public class EventSlow : StateBase
	{
		public float AttackSpeed;
		public float MoveSpeed;
		
		public EventSlow() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.EventSlow(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			EventSlow state = _state as EventSlow;
			StateBase.Serialize(stream, state);
			stream.Write(state.AttackSpeed);
			stream.Write(state.MoveSpeed);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			EventSlow state = new EventSlow();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.AttackSpeed);
			stream.Read(ref state.MoveSpeed);
			return state;
		}
	}
}
