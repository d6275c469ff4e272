using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	[Serializable]
	[XmlRoot("SeasonClassData")]
	public class SeasonClassData
	{
		[XmlArray("SeasonClassList")]
		[XmlArrayItem("SeasonClass")]
		public List<SeasonClassInfo> seasonClassList = new List<SeasonClassInfo>();

		/// <summary>
		/// classType 이 속한 계열 (각성, 초월 각성 포함) 의 시즌 직업, 없으면 null.
		/// </summary>
		public SeasonClassInfo GetByClassType(ClassData.ClassType classType)
		{
			foreach (SeasonClassInfo info in seasonClassList)
			{
				if (classType.IsClassOf(info.className))
				{
					return info;
				}
			}
			return null;
		}
	}
}
