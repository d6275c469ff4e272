/*
 * Names a physics layer for an ignore-collision state and builds Stage.State.IgnoreCollision from
 * it. The binary pair stores the base fields, then layerName.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("IgnoreCollision")]
	[Serializable]
	public class IgnoreCollision : StateBase
	{
		/// <summary>
		/// Starts as "Enemy"; XML loading keeps that value when LayerName is absent, while binary
		/// Deserialize replaces it with the stored string.
		/// </summary>
		[XmlElement("LayerName")] public string layerName = "Enemy";

		public IgnoreCollision() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.IgnoreCollision(gameObject, actionId, this);
		}

		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			IgnoreCollision state = _state as IgnoreCollision;
			StateBase.Serialize(stream, state);
			stream.Write(state.layerName);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			IgnoreCollision state = new IgnoreCollision();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.layerName);
			return state;
		}
	}
}
