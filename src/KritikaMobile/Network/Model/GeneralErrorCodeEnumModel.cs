namespace KritikaMobile.Network.Model
{
	/// <summary>
	/// Server error codes of the shop and item routes (GeneralErrorModel.ErrorCode). The inventory
	/// code is the server's LackOfInventorySpace (ServerString.ResponseCode).
	/// </summary>
	public enum GeneralErrorCodeEnumModel
	{
		GoldNotEnough = 20010,
		CashNotEnough = 20011,
		InventoryFull = 20022,
		BuyLimitCount = 20403,
		BuyLimitTime = 20404,
		BuyPeriodOver = 20042,
		CanNotTransportToAnother = 20043,
	}
}
