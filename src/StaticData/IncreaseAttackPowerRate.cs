/*
 * Extends the leveled state data with a skill id and a class type. Serialize and Deserialize go
 * through LeveledStateBase, so the base fields and level table come first, followed by
 * ClassTypeName and SkillId. No CreateIState override appears here, so the inherited one is used.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("IncreaseAttackPowerRate")]
	[Serializable]
	public class IncreaseAttackPowerRate : LeveledStateBase
	{
		[XmlElement("SkillId")] public string SkillId;
		[XmlElement("ClassTypeName")] public ClassData.ClassType ClassTypeName = ClassData.ClassType.None;

		public IncreaseAttackPowerRate() : base ()
		{
		}

		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			IncreaseAttackPowerRate state = _state as IncreaseAttackPowerRate;
			LeveledStateBase.Serialize(stream, state);
			// ClassTypeName is written before SkillId, the reverse of declaration order, and
			// Deserialize reads them in this same order.
			stream.Write(state.ClassTypeName);
			stream.Write(state.SkillId);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			IncreaseAttackPowerRate state = new IncreaseAttackPowerRate();
			LeveledStateBase.Deserialize(stream, state);
			stream.ReadEnum<ClassData.ClassType>(ref state.ClassTypeName);
			stream.Read(ref state.SkillId);
			return state;
		}
	}
}
