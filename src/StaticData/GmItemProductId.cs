namespace StaticData
{
	/// <summary>
	/// 운영(GM) 상품으로만 주는 아이템의 id. 이 아이템들은 일반 아이템의 효과 계산에서 뺀다 (SkillModifier).
	/// </summary>
	public static class GmItemProductId
	{
		public const string METEOR600 = "METEOR600";
	}
}
