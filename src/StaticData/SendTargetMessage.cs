/*
 * Names a target and a method for a message-sending state, along with the flag AllowNotPlayer, and
 * builds Stage.State.SendTargetMessage from them. The binary form holds the base fields, then
 * TargetName, MethodName and AllowNotPlayer. Both strings have the same type, so swapping their
 * order in only one method would load the wrong values without any failure.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("SendTargetMessage")]
	[Serializable]
	public class SendTargetMessage : StateBase
	{
		public string TargetName;
		public string MethodName;
		public bool AllowNotPlayer;
		
		public SendTargetMessage() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.SendTargetMessage(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			SendTargetMessage state = _state as SendTargetMessage;
			StateBase.Serialize(stream, state);
			stream.Write(state.TargetName);
			stream.Write(state.MethodName);
			stream.Write(state.AllowNotPlayer);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			SendTargetMessage state = new SendTargetMessage();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.TargetName);
			stream.Read(ref state.MethodName);
			stream.Read(ref state.AllowNotPlayer);
			return state;
		}
	}
}
