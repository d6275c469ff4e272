using System;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 노하우 기준 하나. type 은 StandardType 값이며 노하우 버튼 목록의 순서와 같다.
	/// </summary>
	[Serializable]
	[XmlType("Standard")]
	public class StandardInfo
	{
		public enum StandardType
		{
			ENHANCE = 0,
			GAMBLE_BOX,
			CRAFT,
			COMBINE,
			REIDENTIFY_REVALUATION,
			METEOR,
			PET,
			AVATAR,
			SUBCHARACTER,
			SKILL,
			SOCKET,
			BUFF,
			GUILD,
		}

		[XmlAttribute("Type")]
		public int type;

		// 강화 레벨, 부위 수 등 기준 개수
		[XmlAttribute("Count")]
		public int count;

		[XmlAttribute("Grade")]
		public ItemData.ItemGrade grade;

		[XmlAttribute("Percent")]
		public float percent;
	}
}
