/*
 * Holds intensity and decay for a vertical camera shake, which CreateIState builds into
 * Stage.State.ShakeCameraVertical. It shares ShakeCamera's binary layout of base fields, Intensity
 * and Decay. Nothing in the bytes tells the two apart, so the caller must pick the matching
 * Deserialize.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("ShakeCameraVertical")]
	[Serializable]
	public class ShakeCameraVertical : StateBase
	{
		public float Intensity;
		public float Decay;
		
		public ShakeCameraVertical() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.ShakeCameraVertical(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			ShakeCameraVertical state = _state as ShakeCameraVertical;
			StateBase.Serialize(stream, state);
			stream.Write(state.Intensity);
			stream.Write(state.Decay);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			ShakeCameraVertical state = new ShakeCameraVertical();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.Intensity);
			stream.Read(ref state.Decay);
			return state;
		}
	}
}
