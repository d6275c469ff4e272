/*
 * Describes a rage UI-event state with no fields of its own. CreateIState builds
 * Stage.State.RaiseUiEventRage from it. Serialize and Deserialize pass straight through to
 * StateBase, so the binary form holds only base fields.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("RaiseUiEventRage")]
	[Serializable]
	public class RaiseUiEventRage : StateBase
	{
		public RaiseUiEventRage() : base()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.RaiseUiEventRage(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			RaiseUiEventRage state = _state as RaiseUiEventRage;
			StateBase.Serialize(stream, state);
		}

		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			RaiseUiEventRage state = new RaiseUiEventRage();
			StateBase.Deserialize(stream, state);
			return state;
		}
	}
}
