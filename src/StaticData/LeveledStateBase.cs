/*
 * Adds a per-level bonus table to state data. GetBonus looks bonuses up by position. The binary
 * form writes a presence flag, then a count, then Level/Bonus pairs. The protected Deserialize
 * overload fills an instance created by a subclass, so the subclass can read its own fields
 * afterwards.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

using Stage.State;

namespace StaticData
{
	[XmlTypeAttribute("LeveledStateBase")]
	[Serializable]
	public class LeveledStateBase : StateBase
	{
		[XmlElement("LevelInfo")]
		public List<LevelInfo> LevelInfoList;

		public LeveledStateBase() : base ()
		{
		}

		public float GetBonus(int level)
		{
			// Levels are 1-based: on a three-entry list, GetBonus(2) returns
			// LevelInfoList[1].Bonus. The entries' Level fields are not checked, and a level of 0
			// or above Count throws ArgumentOutOfRangeException.
			return LevelInfoList[level -1].Bonus;
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			LeveledStateBase state = _state as LeveledStateBase;
			StateBase.Serialize(stream, state);
			
			// A null list is written as the absent flag alone. An empty list writes the flag and a
			// count of 0, and reads back as an empty list, not null.
			stream.WriteExists(state.LevelInfoList);
			if(state.LevelInfoList != null)
			{
				stream.WriteLength(state.LevelInfoList.Count);
				foreach(LevelInfo info in state.LevelInfoList)
				{
					stream.Write(info.Level);
					stream.Write(info.Bonus);
				}
			}
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			LeveledStateBase state = new LeveledStateBase();
			LeveledStateBase.Deserialize(stream, state);
			return state;
		}
		
		protected static void Deserialize(DataStream.StaticDataStream stream, LeveledStateBase state)
		{
			StateBase.Deserialize(stream, state);
			if(stream.ReadExists() == false)
			{
				state.LevelInfoList = null;
			}
			else
			{
				int length = stream.ReadLength();
				state.LevelInfoList = new List<LevelInfo>();
				for(int i=0; i<length; ++i)
				{
					LevelInfo info = new LevelInfo();
					stream.Read(ref info.Level);
					stream.Read(ref info.Bonus);
					state.LevelInfoList.Add(info);
				}
			}
		}
	}
}
