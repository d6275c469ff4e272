/*
 * Base types for static data records. Every record has an Id attribute and two virtual hooks,
 * Postprocess and OnDeserialized, which are empty by default. Overridable records also carry a
 * ParentId attribute that defaults to an empty string.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace StaticData
{
	[Serializable]
	public class IStaticData
	{
		[XmlAttribute("Id")]
		public string Id;

		public virtual void Postprocess()
		{
		}

		public virtual void OnDeserialized()
		{
			
		}
	}

	[Serializable]
	public abstract class IOverridableStaticData : IStaticData
	{
		[XmlAttribute("ParentId")]
		public string ParentId = string.Empty;
	}
}
