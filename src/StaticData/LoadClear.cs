/*
 * Describes a load-clear state with no fields of its own. CreateIState builds
 * Stage.State.LoadClear, and Serialize and Deserialize carry only the StateBase fields. With no
 * XmlType attribute, the XML type name is the class name.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[Serializable]
	public class LoadClear : StateBase
	{
		public LoadClear() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.LoadClear(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			LoadClear state = _state as LoadClear;
			StateBase.Serialize(stream, state);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			LoadClear state = new LoadClear();
			StateBase.Deserialize(stream, state);
			return state;		
		}
	}
}
