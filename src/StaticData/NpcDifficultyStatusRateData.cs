using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 난이도별 몬스터 능력치 배율. Difficulty 는 StageDifficultyType 이름에 스테이지의
	/// NpcDifficultyStatusRatePostFix 를 붙인 문자열이다 (예: "NORMAL", "HARD_Tower").
	/// </summary>
	[Serializable]
	[XmlRoot("NpcDifficultyStatusRate")]
	public class NpcDifficultyStatusRateData
	{
		[Serializable]
		public class DifficultyStatusRate
		{
			[XmlAttribute("Difficulty")]
			public string Difficulty;

			public NpcStatusData.NpcStatusRate NpcStatusRate = new NpcStatusData.NpcStatusRate();
		}

		[XmlArray("DifficultyStatusList")]
		[XmlArrayItem("DifficultyStatusRate")]
		public List<DifficultyStatusRate> DifficultyStatusList = new List<DifficultyStatusRate>();
	}
}
