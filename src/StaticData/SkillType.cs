namespace StaticData
{
	/// <summary>
	/// 직업이 아닌 스킬 테이블의 이름 (StaticDataManager.skill[SkillType.SeasonClass.ToString()]).
	/// </summary>
	public enum SkillType
	{
		SeasonClass,
	}
}
