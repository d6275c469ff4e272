using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 캐릭터 레벨별 기본 스테이터스 (StatusList[level - 1]). StatusModule.GetDefaultStatus 가 배율을 곱해 쓴다.
	/// </summary>
	[Serializable]
	[XmlRoot("StatusTable")]
	public class StatusTable
	{
		/// <summary>
		/// 한 레벨의 표 값 (ClassData.Status 가 아니다: 기본 스테이터스와 감정 수치에 곱하는 원본 수치 다섯 개).
		/// </summary>
		[Serializable]
		public class Status
		{
			public float AttackPower;
			public float Armor;
			public float HealthPoint;
			public float Mana;
			public float CriticalChance;
		}

		[XmlArray("StatusList")]
		[XmlArrayItem("Status")]
		public List<Status> StatusList = new List<Status>();
	}
}
