namespace Lobby.Shop.UIStruct
{
	/// <summary>
	/// 상품을 사는 재화. 0 은 골드, 1 은 캐시 (FunctionallySaleListContents 가 int 로 바꿔 쓴다).
	/// </summary>
	public enum PayType
	{
		Gold = 0,
		Cash = 1,
	}
}
