namespace LocalUser.Inventory
{
	/// <summary>
	/// 메테오 세트의 슬롯 번호 (SlotData.MeteorSlot): 1 번이 스페셜 메테오가 들어가는 메인 슬롯이다.
	/// </summary>
	public static class MeteorSlot
	{
		public const int Main = 1;
	}
}
