/*
 * Pairs a level number with its bonus value, forming one XML LevelInfo entry.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

namespace StaticData
{
	[Serializable]
	public class LevelInfo
	{
		[XmlElement("Level")]
		public int Level;
		[XmlElement("Bonus")]
		public float Bonus;
	}
}
