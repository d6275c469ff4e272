/*
 * Holds a bonus point rate for a stage point buff and builds Stage.State.StagePointBuff from it.
 * Serialize writes the base fields and then BonusPointRate, and Deserialize reads them back into a
 * new instance in that order.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("StagePointBuff")]
	[Serializable]
	public class StagePointBuff : StateBase
	{
		public float BonusPointRate;

		public StagePointBuff() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.StagePointBuff(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			StagePointBuff state = _state as StagePointBuff;
			StateBase.Serialize(stream, state);
			stream.Write(state.BonusPointRate);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			StagePointBuff state = new StagePointBuff();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.BonusPointRate);
			return state;
		}
	}
}
