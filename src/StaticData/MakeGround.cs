/*
 * Holds a height and gravity for the ground state that CreateIState builds as
 * Stage.State.MakeGround. Its binary layout matches MakeAir field for field: base fields, height,
 * gravity. Nothing here writes the type into the stream, so the caller must choose the matching
 * Deserialize.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("MakeGround")]
	[Serializable]
	public class MakeGround : StateBase
	{
		[XmlElement("Height")] public float height; // 지면에서 띄울 높이
		[XmlElement("Gravity")] public float gravity; // 중력가속도
		
		public MakeGround() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.MakeGround(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			MakeGround state = _state as MakeGround;
			StateBase.Serialize(stream, state);
			stream.Write(state.height);
			stream.Write(state.gravity);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			MakeGround state = new MakeGround();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.height);
			stream.Read(ref state.gravity);
			return state;
		}
	}
}
