/*
 * Carries a buff name and level for the set-buff state that CreateIState builds as
 * Stage.State.SetBuff. Unlike DoBuff, it has no default level and no runtime target. The binary
 * form is the base fields, then BuffName, then BuffLevel.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("SetBuff")]
	[Serializable]
	public class SetBuff : StateBase
	{
		public string BuffName;
		public int BuffLevel;
		
		public SetBuff() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.SetBuff(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			SetBuff state = _state as SetBuff;
			StateBase.Serialize(stream, state);
			stream.Write(state.BuffName);
			stream.Write(state.BuffLevel);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			SetBuff state = new SetBuff();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.BuffName);
			stream.Read(ref state.BuffLevel);
			return state;
		}
	}
}
