/*
 * Describes a restore state by a status type, a Rate flag and a Delta amount, which CreateIState
 * passes to Stage.State.Restore. Serialize writes the base fields, then Type, Rate and Delta.
 * Deserialize reads the enum with ReadEnum, then the bool and the float, in the same order.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("Restore")]
	[Serializable]
	public class Restore : StateBase
	{
		public ObjectBase.StatusType Type;
		public bool Rate;
		public float Delta;
		
		public Restore() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.Restore(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			Restore state = _state as Restore;
			StateBase.Serialize(stream, state);
			stream.Write(state.Type);
			stream.Write(state.Rate);
			stream.Write(state.Delta);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			Restore state = new Restore();
			StateBase.Deserialize(stream, state);
			stream.ReadEnum<ObjectBase.StatusType>(ref state.Type);
			stream.Read(ref state.Rate);
			stream.Read(ref state.Delta);
			return state;
		}
	}
}
