/*
 * Holds an intensity and a decay for a camera-shake state, which CreateIState passes to
 * Stage.State.ShakeCamera. The binary pair writes the base fields, then Intensity, then Decay.
 * Deserialize reads them back into a fresh instance in that order.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("ShakeCamera")]
	[Serializable]
	public class ShakeCamera : StateBase
	{
		public float Intensity;
		public float Decay;
		
		public ShakeCamera() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.ShakeCamera(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			ShakeCamera state = _state as ShakeCamera;
			StateBase.Serialize(stream, state);
			stream.Write(state.Intensity);
			stream.Write(state.Decay);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			ShakeCamera state = new ShakeCamera();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.Intensity);
			stream.Read(ref state.Decay);
			return state;
		}
	}
}
