/*
 * Stores a position for a state that follows its owner, and builds Stage.State.FollowOwner from
 * it. Binary storage writes the base fields and then hands Position to the VectorDataStream
 * helpers. Deserialize calls the same helpers in the same order to fill the new object's field by
 * ref.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("FollowOwner")]
	[Serializable]
	public class FollowOwner : StateBase
	{
		public Vector3Data Position;
		
		public FollowOwner() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.FollowOwner(gameObject, actionId, this);
		}

		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			FollowOwner state = _state as FollowOwner;
			StateBase.Serialize(stream, state);
			StaticData.DataStream.VectorDataStream.Write(stream, state.Position);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			FollowOwner state = new FollowOwner();
			StateBase.Deserialize(stream, state);
			StaticData.DataStream.VectorDataStream.Read(stream, ref state.Position);
			return state;
		}
	}
}
