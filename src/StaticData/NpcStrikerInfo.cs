using System;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 도우미 캐릭터 하나. NpcStrikerData 가 id 로 찾는다.
	/// </summary>
	[Serializable]
	[XmlType("NpcStriker")]
	public class NpcStrikerInfo
	{
		[XmlAttribute("Id")]
		public string id;
	}
}
