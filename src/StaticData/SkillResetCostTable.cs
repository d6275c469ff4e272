/*
 * Root ResetCost element: a single awakening reset cost plus a list of specialized costs, each
 * read from an int Cost element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	[XmlRoot("ResetCost")]
	public class SkillResetCostTable
	{
		[XmlElement("AwakeningCost")]
		public int		awakeningCost;			

		[XmlArray("SpecializedCostList")]
		[XmlArrayItem("Cost", typeof(int))]
		public List<int>	costList;
	}   
}
