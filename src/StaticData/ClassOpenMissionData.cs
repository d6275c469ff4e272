using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace StaticData
{
	/// <summary>
	/// 잠긴 직업 (ClassType 100 이상) 을 여는 조건과 바로 여는 캐시. Postprocess 후 Get 으로 찾는다.
	/// </summary>
	[Serializable]
	[XmlRoot("ClassOpenMission")]
	public class ClassOpenMissionData
	{
		public enum ClassOpenMissionType
		{
			// 레벨 ValueList[1] 이상 캐릭터 ValueList[0] 명
			NumOfCharacterLevel = 0,
		}

		[Serializable]
		public class Mission
		{
			[XmlAttribute("ClassType")]
			public ClassData.ClassType ClassType = ClassData.ClassType.None;

			[XmlElement("MissionType")]
			public ClassOpenMissionType MissionType;

			// 0 이면 기간 한정 무료
			[XmlElement("OpenCash")]
			public int OpenCash;

			[XmlArray("ValueList")]
			[XmlArrayItem("Value")]
			public List<int> ValueList = new List<int>();
		}

		[XmlArray("MissionList")]
		[XmlArrayItem("Mission")]
		public List<Mission> MissionList = new List<Mission>();

		[NonSerialized]
		[XmlIgnore]
		private Dictionary<ClassData.ClassType, Mission> missionDict;

		public void Postprocess()
		{
			missionDict = new Dictionary<ClassData.ClassType, Mission>();
			foreach (Mission mission in MissionList)
			{
				missionDict.Add(mission.ClassType, mission);
			}
		}

		/// <summary>
		/// 없는 직업이면 null.
		/// </summary>
		public Mission Get(ClassData.ClassType classType)
		{
			Mission mission;
			return missionDict.TryGetValue(classType, out mission) ? mission : null;
		}
	}
}
