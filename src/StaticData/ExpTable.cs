using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 레벨업에 필요한 경험치. ExpTableList[level - 1] 이 level 에서 다음 레벨까지의 양이며, 음수는 최대 레벨.
	/// </summary>
	[Serializable]
	[XmlRoot("ExpTable")]
	public class ExpTable
	{
		[XmlArray("ExpTableList")]
		[XmlArrayItem("Exp")]
		public List<int> ExpTableList = new List<int>();
	}
}
