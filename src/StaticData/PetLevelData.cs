/*
 * Pairs a pet level's status values with its experience data.
 */
using System;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	public class PetLevelData 
	{
		[XmlElement("Status")]
		public ClassData.Status status;

		[XmlElement("ExpData")]
		public PetExpData petExpData;
	}
}
