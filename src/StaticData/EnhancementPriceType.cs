namespace StaticData
{
	/// <summary>
	/// 강화 단계(EnhancementData.EnhancementStep)의 비용 종류: Gold, Cash, Lapis, Essence 필드 중 어느 것을 받는지.
	/// </summary>
	public enum EnhancementPriceType
	{
		GOLD = 0,
		CASH = 1,
		LAPIS = 2,
		ESSENCE = 3,
	}
}
