/*
 * Holds the settings of a targeting state: distance and angle ranges as Vector2Data pairs and a
 * priority-targeting flag. CreateIState turns these settings into the runtime
 * Stage.State.ForceAutoTarget for a game object and action. Serialize and Deserialize handle the
 * base StateBase fields first and then these five values, so both must keep the same order.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	/// <summary>
	/// 상태가 붙을 때 한 번, 거리(distance)와 각도(angle) 범위 안의 대상을 향합니다.
	/// </summary>
	[XmlTypeAttribute("ForceAutoTarget")]
	[Serializable]
	public class ForceAutoTarget : StateBase
	{
		[XmlElement("Distance")] public Vector2Data distance = new Vector2Data();
		[XmlElement("Angle")] public Vector2Data angle = new Vector2Data();
		[XmlElement("EnablePriorityTargeting")] public bool enablePriorityTargeting;

		public ForceAutoTarget() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.ForceAutoTarget(gameObject, actionId, this);
		}

		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			ForceAutoTarget state = _state as ForceAutoTarget;
			StateBase.Serialize(stream, state);
			// Vector2Data 는 x, y 순서. null 이면 0 으로 씁니다.
			stream.Write(state.distance == null ? 0f : state.distance.x);
			stream.Write(state.distance == null ? 0f : state.distance.y);
			stream.Write(state.angle == null ? 0f : state.angle.x);
			stream.Write(state.angle == null ? 0f : state.angle.y);
			stream.Write(state.enablePriorityTargeting);
		}

		/// <summary>
		/// The constructor's field initializers create distance and angle, so unlike Serialize this
		/// never meets null; a null pair written as 0, 0 reads back as a zero-filled pair.
		/// </summary>
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			ForceAutoTarget state = new ForceAutoTarget();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.distance.x);
			stream.Read(ref state.distance.y);
			stream.Read(ref state.angle.x);
			stream.Read(ref state.angle.y);
			stream.Read(ref state.enablePriorityTargeting);
			return state;
		}
	}
}
