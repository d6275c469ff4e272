/*
 * Builds a sale popup from the UI/SalePopup resource and, on Start, fills its price label from the
 * first today-stage cash discount event in the account's event list. The popup is attached and
 * initialized only when the named parent object exists; otherwise it stays unparented but is still
 * reset to unit scale at the origin.
 */
using System.Collections.Generic;
using Locale;
using System.Text;
using UnityEngine;

public class SalePopup : Popup {

	public CaratSaleEventController saleEventController;

	public static void ShowPopup( PopupSetType type, string parent, int sizeX, int sizeY, string message, int depth )
	{
		GameObject box = (GameObject)Instantiate( Resources.Load("UI/SalePopup" ) );
		if ( !string.IsNullOrEmpty( parent ) )
		{
			GameObject parentObj = GameObject.Find( parent );
			if ( parentObj != null )
			{
				box.transform.parent = parentObj.transform;
				
				box.transform.localScale = Vector3.one;
				
				StringBuilder name = UIStringBuilder.Instance.buffer;
				name.Length = 0;
				name.Append( "Popup" );
				box.name = name.ToString();
				box.GetComponent<Popup>().Init( sizeX, sizeY, message, depth, parentObj );
				box.GetComponent<Popup>().OnSetPopuptype( type );
			}
		}
		
		box.transform.localScale = Vector3.one;
		box.transform.localPosition = new Vector3(0f,0f,0f);
	}

	void Start()
	{
		List<GameEvent> gameEventList = AccountManager.Instance.gameEventContainer.gameEventList;
		foreach( GameEvent gameEvent in gameEventList )
		{
			if( gameEvent.type == GameEvent.GameEventType.TODAY_STAGE_CASH_DISCOUNT_RATE )
			{
				saleEventController.SetGameEvent( gameEvent );

				// The rate is a percentage off: with a rate of 30 and a fee of 1000, discountRate
				// is 0.7 and the label shows floor(700) = 700.
				float discountRate = (100f - gameEvent.rate) / 100f;
				float price = ( PlayerManager.Instance.GetTodayStageFee() * discountRate );
				StringBuilder buffer = new StringBuilder();
				buffer.Append( "[322314]" );
				buffer.Append( string.Format( Locale.Locale.Localize( "UI.DayDungeon.Popup.AdditionEnter" ), Mathf.FloorToInt(price).ToString() ) );
				buffer.Append( "[-]" );
				saleEventController.priceLabel.text = buffer.ToString();
				return;
			}
		}
	}
}
