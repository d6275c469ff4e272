/// <summary>
/// Getter and setter contract for a float discount ratio; no range is fixed here.
/// </summary>
public interface IDiscountRatio
{
	void SetDiscountRatio(float discountRatio);
	float GetDiscountRatio();
}
