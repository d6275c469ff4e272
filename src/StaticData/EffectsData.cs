/*
 * Describes timed visual or sound effects and keeps a list of them that survives both XML and
 * binary serialization. XmlSerializer reads and writes the public List as an EffectList array.
 * Binary serialization skips List and carries the private array instead, which OnSerializing fills
 * and OnDeserialized turns back into a list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	public class Effect
	{
		public enum DestroyType
		{
			NONE,
			ACTION_CHANGE,
		};
		public enum EffectType
		{
			VISUAL,
			SOUND,

			NONE
		}
		/// <summary>
		/// Defaults to VISUAL, the enum's zero value, not to NONE, which is 2.
		/// </summary>
		public EffectType Type;
		/// <summary>
		/// Stored under the element name DestroyType; left unset, it is NONE.
		/// </summary>
		[XmlElement("DestroyType")]
		public DestroyType DestroyTiming;
		public string EffectId;
		public float StartTime;
	}
	
	[Serializable]
	public class EffectsData
	{
		[NonSerialized]
		[XmlArray("EffectList")]
		public List<Effect> List = new List<Effect>();
		[XmlIgnore]
		private Effect[] serializedList;
		public bool ApplyAnimationSpeed;
		
		[OnSerializing]
		internal void OnSerializing(StreamingContext context)
		{
			// An empty list is stored as null, and OnDeserialized turns null back into an empty
			// list, so List is never null after a binary round trip.
			serializedList = (List == null || List.Count == 0) ? null : List.ToArray();
		}
		
		// After deserializing, rebuild the List
		[OnDeserialized]
		internal void OnDeserialized(StreamingContext context)
		{
			List = (serializedList == null) ? new List<Effect>() : new List<Effect>(serializedList);
			// Clearing the array leaves List as the only copy of the effects.
			serializedList = null;
		}
		public EffectsData Clone()
		{
			EffectsData data = new EffectsData();
			data.ApplyAnimationSpeed = ApplyAnimationSpeed;
			// This is a shallow copy: both objects share the same Effect instances, so editing an
			// Effect through the clone also changes the original, while adding or removing entries
			// does not.
			data.List = new List<Effect>(List);
			return data;
		}
	}	
}
