/*
 * Describes a follow-target state with no settings of its own. CreateIState builds
 * Stage.State.FollowTarget, and Serialize and Deserialize store only what StateBase writes.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("FollowTarget")]
	[Serializable]
	public class FollowTarget : StateBase
	{
		public FollowTarget() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.FollowTarget(gameObject, actionId, this);
		}

		/// <summary>
		/// Declared with new, so it hides StateBase.Serialize rather than overriding it; which
		/// version runs depends on the type named at the call.
		/// </summary>
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			FollowTarget state = _state as FollowTarget;
			StateBase.Serialize(stream, state);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			FollowTarget state = new FollowTarget();
			StateBase.Deserialize(stream, state);
			return state;
		}
	}
}
