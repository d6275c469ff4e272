/*
 * Holds the angle for a direction-change state, read from the XML element Angle. CreateIState
 * hands this object to the runtime Stage.State.DirectionChange. Serialize and Deserialize write
 * and read the binary form in matching order: base fields first, then angle.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("DirectionChange")]
	[Serializable]
	public class DirectionChange : StateBase
	{
		[XmlElement("Angle")] public float angle;

		public DirectionChange() : base ()
		{
		}
		
		public override Stage.State.IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.DirectionChange(gameObject, actionId, this);
		}
		
		public static new void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			// _state must be a DirectionChange, because the as cast yields null for any other type
			// and reading state.angle from null throws.
			DirectionChange state = _state as DirectionChange;
			StateBase.Serialize(stream, state);
			stream.Write(state.angle);
		}
		
		public static new StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			DirectionChange state = new DirectionChange();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.angle);
			return state;
		}
	}
}
