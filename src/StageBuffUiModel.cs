/*
 * Plain data carrier for one buff slot: its ids, owned count, price and payment type, and display
 * title and description.
 */
using StaticData;

public class StageBuffUiModel
{
	public string BuffId;
	public string UniqueId;
	public int BuffLevel;
	public int Count = 0;
	public bool UsedBefore;
	public BuffShopData.PriceType PaymentType;
	public int Price;
	public string BuffTitle;
	public Locale.Locale BuffDescription;
	public StageBuffUiModel() { }
}
