/*
 * Describes a kill-player state with no fields of its own. CreateIState builds
 * Stage.State.KillPlayer, and the binary pair stores only the StateBase fields. With no XmlType
 * attribute, XmlSerializer uses the class name as the XML type name.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[Serializable]
	public class KillPlayer : StateBase
	{
		public KillPlayer() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.KillPlayer(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			KillPlayer state = _state as KillPlayer;
			StateBase.Serialize(stream, state);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			KillPlayer state = new KillPlayer();
			StateBase.Deserialize(stream, state);
			return state;
		}
	}
}
