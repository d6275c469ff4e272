/*
 * Defines a forward-moving state that is loaded from XML or from a StaticDataStream, and
 * CreateIState turns it into the runtime Stage.State.Move. The stream holds no field names, so
 * Serialize and Deserialize must keep one field order: the StateBase fields, then Speed,
 * RotateSpeed, IgnoreAngle and TargetObjectType.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	/// <summary>
	/// 매 프레임 앞으로 이동. TargetObjectType 이 PLAYER 면 플레이어 쪽으로 RotateSpeed 만큼 돌고,
	/// NONE 이면 돌지 않습니다. IgnoreAngle 이하의 각도 차이는 무시합니다.
	/// </summary>
	[XmlTypeAttribute("Move")]
	[Serializable]
	public class Move : StateBase
	{
		public enum TargetType
		{
			NONE,
			PLAYER,
		}

		public float Speed;
		public float RotateSpeed;
		public float IgnoreAngle;
		public TargetType TargetObjectType;

		public Move() : base ()
		{
		}

		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.Move(gameObject, actionId, this);
		}

		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			Move state = _state as Move;
			StateBase.Serialize(stream, state);
			stream.Write(state.Speed);
			stream.Write(state.RotateSpeed);
			stream.Write(state.IgnoreAngle);
			// The enum is written through Write(Enum) as a 4-byte int, which is why Deserialize
			// reads it back with ReadEnum<TargetType>.
			stream.Write(state.TargetObjectType);
		}

		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			Move state = new Move();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.Speed);
			stream.Read(ref state.RotateSpeed);
			stream.Read(ref state.IgnoreAngle);
			stream.ReadEnum<TargetType>(ref state.TargetObjectType);
			return state;
		}
	}
}
