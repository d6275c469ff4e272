/*
 * Configures a hit-driven movement with direction, distance and speed loaded from XML, plus a time
 * value. CreateIState builds Stage.State.HitMove from it. The binary pair writes the base fields,
 * the direction vector, distance, speed and time, in that order.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("HitMove")]
	[Serializable]
	public class HitMove : StateBase
	{
		[XmlElement("Direction")] public Vector3Data direction;
		[XmlElement("Distance")] public float distance;
		[XmlElement("Speed")] public float speed;
		
		/// <summary>
		/// time is skipped by XML loading but is still written and read by the binary Serialize and
		/// Deserialize, so it survives only the binary round trip.
		/// </summary>
		[XmlIgnore()] public float time;

		public HitMove() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.HitMove(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			HitMove state = _state as HitMove;
			StateBase.Serialize(stream, state);
			StaticData.DataStream.VectorDataStream.Write(stream, state.direction);
			stream.Write(state.distance);
			stream.Write(state.speed);
			stream.Write(state.time);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			HitMove state = new HitMove();
			StateBase.Deserialize(stream, state);
			StaticData.DataStream.VectorDataStream.Read(stream, ref state.direction);
			stream.Read(ref state.distance);
			stream.Read(ref state.speed);
			stream.Read(ref state.time);
			return state;
		}
	}
}
