/*
 * Holds a shader path and an action id for a shader-switching state, and builds
 * Stage.State.SetShader from them. Serialize and Deserialize store the base fields, then
 * ShaderPath.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("SetShader")]
	[Serializable]
	public class SetShader : StateBase
	{
		public string ShaderPath;
		public string SuperAwakenBuffEndActionId;

		public SetShader() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.SetShader(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			SetShader state = _state as SetShader;
			StateBase.Serialize(stream, state);
			stream.Write(state.ShaderPath);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			SetShader state = new SetShader();
			StateBase.Deserialize(stream, state);
			// Read after the base fields, mirroring the order in Serialize.
			stream.Read(ref state.ShaderPath);
			return state;

		}
	}
}
