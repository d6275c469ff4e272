/*
 * Carries a buff name and level for a buff-applying state, plus a target object that is set at
 * runtime. CreateIState wraps it in Stage.State.DoBuff. Serialize and Deserialize copy the base
 * fields, then BuffName, then BuffLevel.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("DoBuff")]
	[Serializable]
	public class DoBuff : StateBase
	{
		public string BuffName;
		/// <summary>
		/// Defaults to 1, which XML loading keeps when no BuffLevel element is present; binary
		/// Deserialize overwrites it with the stored value.
		/// </summary>
		public int BuffLevel = 1;
		
		/// <summary>
		/// target is left out of both XML and binary serialization and is filled only through
		/// SetTarget.
		/// </summary>
		[NonSerializedAttribute ()]
        [XmlIgnoreAttribute()]
		public GameObject target;
		
		public DoBuff() : base ()
		{
		}
		
		public override void SetTarget(GameObject target)
		{
			this.target = target;
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.DoBuff(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			DoBuff state = _state as DoBuff;
			StateBase.Serialize(stream, state);
			stream.Write(state.BuffName);
			stream.Write(state.BuffLevel);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			DoBuff state = new DoBuff();
			StateBase.Deserialize(stream, state);
			stream.Read(ref state.BuffName);
			stream.Read(ref state.BuffLevel);
			return state;
		}
	}
}
