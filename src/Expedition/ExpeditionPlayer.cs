using System;

namespace Expedition
{
	/// <summary>
	/// 원정에 나간 대원 한 명의 기록. 원정이 끝나면 ResultInfo 가 계정별 PlayerPrefs 에 저장해 두고,
	/// 같은 날 다시 원정 화면에 들어오면 끝난 대원 목록으로 보여준다.
	/// </summary>
	[Serializable]
	public class ExpeditionPlayer
	{
		public string characterId = string.Empty;
		public string name = string.Empty;
		public string classType = string.Empty;		// ClassInfo 의 키 (ClassType 이름)
		public int level;
		public int power;
		public bool isAwakened;
		public bool isSuperAwakened;
		public long accumedDamage;						// 원정 동안 준 피해 합계

		public ExpeditionPlayer()
		{
		}

		public ExpeditionPlayer(CharInfo info)
		{
			characterId = info.id;
			name = info.name;
			classType = info.classType.ToString();
			level = (int)info.level;
			power = (int)info.power;
			isAwakened = info.isAwakened;
			isSuperAwakened = info.isSuperAwakened;
		}
	}
}
