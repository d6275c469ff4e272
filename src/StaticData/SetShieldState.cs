/*
 * Selects a shield kind for a shield state and builds Stage.State.SetShieldState from it. The
 * binary pair writes the base fields, then ShieldState, which is read back with
 * ReadEnum<ShieldType>.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("SetShieldState")]
	[Serializable]
	public class SetShieldState : StateBase
	{
		public ShieldType ShieldState;

		/// <summary>
		/// Each member has an explicit number, so adding members does not renumber existing ones; 1
		/// and 6 through 98 are unassigned.
		/// </summary>
		public enum ShieldType
		{
			NONE 		= 0,

			SUPERARMOR	= 2,
			SSUPERARMOR	= 3,
			SSSUPERARMOR= 4,

			HIT_NODAMANGE = 5,

			UNHITABLE 	= 99
		}

		public SetShieldState() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.SetShieldState(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			SetShieldState state = _state as SetShieldState;
			StateBase.Serialize(stream, state);
			stream.Write(state.ShieldState);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			SetShieldState state = new SetShieldState();
			StateBase.Deserialize(stream, state);
			stream.ReadEnum<ShieldType>(ref state.ShieldState);
			return state;
		}
	}
}
