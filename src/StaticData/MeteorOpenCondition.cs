using System;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 메테오 슬롯 하나가 열리는 조건: 캐릭터 레벨 또는 마스터(계정) 레벨이 Level 이상.
	/// </summary>
	[Serializable]
	public class MeteorOpenCondition
	{
		public enum LevelType
		{
			CHARACTER_LEVEL = 0,
			MASTER_LEVEL = 1,
		}

		[XmlElement("Type")]
		public LevelType Type;

		[XmlElement("Level")]
		public int Level;
	}
}
