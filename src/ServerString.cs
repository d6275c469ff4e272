/// <summary>
/// Texts and codes the game server answers with.
/// </summary>
public class ServerString
{
	// GeneralErrorModel.ErrorCode 값 (서버 응답 코드)
	public static class ResponseCode
	{
		public const int ItemExchangeDataNotFind = 20014;
		public const int ItemExchangeTimeout = 20015;
		public const int LackOfSoulGem = 20020;
		public const int LackOfStackSpace = 20021;
		public const int LackOfInventorySpace = 20022;
		public const int ItemCategoryInvalid = 20024;
		public const int ItemExchangeMaterialNotFind = 20029;
	}
}
