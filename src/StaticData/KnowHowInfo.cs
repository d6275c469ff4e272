using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 캐릭터 레벨 구간 [minLevel, maxLevel] 의 노하우 기준들.
	/// </summary>
	[Serializable]
	[XmlType("KnowHow")]
	public class KnowHowInfo
	{
		[XmlAttribute("MinLevel")]
		public int minLevel;

		[XmlAttribute("MaxLevel")]
		public int maxLevel;

		[XmlArray("StandardList")]
		[XmlArrayItem("Standard")]
		public List<StandardInfo> standardList = new List<StandardInfo>();

		/// <summary>
		/// 이 구간에 없는 기준이면 null (검사하지 않음).
		/// </summary>
		public StandardInfo GetStandard(StandardInfo.StandardType type)
		{
			return standardList.Find(standard => standard.type == (int)type);
		}
	}
}
