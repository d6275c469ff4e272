/*
 * Applies a percentage discount to a price label while a matching game event runs, and restores
 * the label when the event ends. SetGameEvent ignores events of other types, hides the object when
 * a ticket component reports one available, and otherwise shows the discount, floors the reduced
 * price, passes the ratio to a discount component and registers the event with
 * DontDestroyOnLoadManager. isSaleEventActivated stops repeated calls from discounting an already
 * discounted price. GameEventEnded, subscribed only while enabled, matches the event id against
 * the type name and undoes the labels, the ratio and the flag.
 */
using System.Text;
using Locale;
using UnityEngine;
using StaticData;

public class CaratSaleEventController : MonoBehaviour, IUIGameEvent
{
    public GameEvent.GameEventType type;
    public UILabel saleLabel;
    public UILabel priceLabel;
    public GameObject discountRatioContainer;

    private string originalPrice;
	private bool isSaleEventActivated;

    //--------------------------------------------------------------------------------
    public void SetGameEvent(GameEvent gameEvent)
    {
        if (gameEvent.type != type)
        {
            return;
        }

        // 티켓이 있으면 이벤트를 취소한다.
        if (isTicketAvailable())
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // Already discounted: leaving now keeps the price label from being reduced a second time.
        if (isSaleEventActivated)
        {
            return;
        }

        // Saved before any change so GameEventEnded can put the undiscounted text back.
        originalPrice = priceLabel.text;

        StringBuilder s = new StringBuilder();
        s.Append("-");
        s.Append(gameEvent.rate);
        s.Append("%");
        saleLabel.text = s.ToString();

        // A rate of 20 gives 0.8, so a price of 999 becomes 799.2 and is floored to 799.
        float discount_ratio = (100 - gameEvent.rate) / 100f;
        float price = 0;
        if (float.TryParse(priceLabel.text, out price))
        {
            price *= discount_ratio;
            priceLabel.text = ((int)Mathf.FloorToInt(price)).ToString();
        }
        else
        {
            if (priceLabel != null)
                return;
        }

        if (discountRatioContainer != null)
        {
            // The component is found by its interface type through GetComponent(Type).
            IDiscountRatio d = (discountRatioContainer.GetComponent(typeof(IDiscountRatio))) as IDiscountRatio;
            d.SetDiscountRatio(discount_ratio);
        }

        DontDestroyOnLoadManager.Instance.AddGameEvent(gameEvent);

        isSaleEventActivated = true;
    }

    //--------------------------------------------------------------------------------
    void OnEnable()
    {
        // A new delegate wrapping the same method compares equal, so the matching removal in
        // OnDisable detaches this handler.
        DontDestroyOnLoadManager.OnGameEventEnded += new DontDestroyOnLoadManager.GameEventEnd(GameEventEnded);
    }

    //--------------------------------------------------------------------------------
    void OnDisable()
    {
        DontDestroyOnLoadManager.OnGameEventEnded -= new DontDestroyOnLoadManager.GameEventEnd(GameEventEnded);
    }

    public void GameEventEnded(string id)
    {
        // Event ids are compared with the enum member name of this controller's type.
        if (type.ToString() == id)
        {
            saleLabel.text = string.Empty;
            priceLabel.text = originalPrice;
            gameObject.SetActive(false);
			isSaleEventActivated = false;
            if (discountRatioContainer != null)
            {
                IDiscountRatio d = (discountRatioContainer.GetComponent(typeof(IDiscountRatio))) as IDiscountRatio;
                // A ratio of 1 tells the discount component that no discount applies.
                d.SetDiscountRatio(1);
            }


            if (type == GameEvent.GameEventType.GAMBLE_SPECIAL_BOX_CASH_DISCOUNT_RATE)
            {
                // For this type, every active controller in UIGambleBoxManager's SaleEventList is
                // also reset, using this controller's originalPrice and discount container.
                foreach (CaratSaleEventController caratListObj in UIGambleBoxManager.Instance.SaleEventList)
                {
                    if (caratListObj.gameObject.activeSelf == true)
                    {
                        caratListObj.saleLabel.text = string.Empty;
                        caratListObj.priceLabel.text = originalPrice;
                        caratListObj.gameObject.SetActive(false);
                        caratListObj.isSaleEventActivated = false;

                        if (discountRatioContainer != null)
                        {
                            IDiscountRatio d = (discountRatioContainer.GetComponent(typeof(IDiscountRatio))) as IDiscountRatio;
                            d.SetDiscountRatio(1);
                        }
                    }
                }
            }
        }
    }

    //--------------------------------------------------------------------------------
    private bool isTicketAvailable()
    {
        // Returns false when there is no container or it has no ITicketAvailable component.
        if (discountRatioContainer != null)
        {
            ITicketAvailable t = (discountRatioContainer.GetComponent(typeof(ITicketAvailable))) as ITicketAvailable;
            if (t != null)
            {
                return t.IsTicketAvailable();
            }
        }

        return false;
    }
}
