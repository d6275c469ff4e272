namespace Lobby.Shop.UIStruct
{
	/// <summary>
	/// 아바타 상품의 상태 (상점 목록의 버튼과 라벨이 이것으로 바뀐다).
	/// </summary>
	public enum AvataStateType
	{
		OnSale,
		NotSale,
		Owned,
		Equipped,
		Guild,
	}
}
