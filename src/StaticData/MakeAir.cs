/*
 * Holds a height and a gravity value for an airborne state, which CreateIState passes to
 * Stage.State.MakeAir. The binary pair writes the base fields, then height, then gravity.
 * Deserialize reads them back into a new instance in exactly that order.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("MakeAir")]
	[Serializable]
	public class MakeAir : StateBase
	{
		[XmlElement("Height")] public float height; // 공중에 떠야 할 높이
		[XmlElement("Gravity")] public float gravity; // 중력가속도
		
		public MakeAir() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.MakeAir(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			MakeAir state = _state as MakeAir;
			StateBase.Serialize(stream, state);
			stream.Write(state.height);
			stream.Write(state.gravity);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			MakeAir state = new MakeAir();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.height);
			stream.Read(ref state.gravity);
			return state;
		}
	}
}
