/*
 * Picks one customized package for each period of the month and shows it. GetPeriod maps the
 * server-time day to a row of period. GetCustomizedProductType turns that row into one of four
 * product types and stores the row in the static nowPeriod. Init then lays out the title,
 * duration, icons and product list for that type. IsAbleToPurchase uses the same rows to allow one
 * purchase per period. Init(productType) reads nowPeriod, so nowPeriod must already hold 0 to 7
 * when that overload is called directly.
 */
using System;
using System.Text;
using StaticData;
using UnityEngine;

public class PopupEventCustomized : PopupEventLimited
{
	public UISprite instructor;
	public UISprite iconType;
	public GameObject[] iconTypes;
	public GameObject rightBtnBg2;
	public Transform rightLabel1;
	public UILabel packageDescLabel;

	/// <summary>
	/// Indexed by the type index chosen in Init (0 awakening point, 1 equipment, 2 gold, 3 lapis).
	/// posPeriodMarker places the type icon and posMao places the instructor sprite.
	/// </summary>
	private static Vector3[] posPeriodMarker =
	{
		new Vector3(150, -162, 0),
		new Vector3(-45, -83, 0),
		new Vector3(186, -137, 0),
		new Vector3(155, -137, 0),
	};

    private static Vector3[] posMao =
	{
		new Vector3(50f, -183, 0), 
		new Vector3(38f, -183, 0), 
		new Vector3(-5f, -183, 0), 
		new Vector3(50f, -183, 0), 
	};


    // Set Customized package data
	// Day =  1 ~  3 (3): 3    =>  0->0
	// Day =  4 ~  7 (4): 7    =>  1->0
	// Day =  8 ~ 11 (4): 11   =>  2->0
	// Day = 12 ~ 15 (4): 15   =>  3->0
    // Day = 16 ~ 19 (3): 19   =>  0->1
	// Day = 20 ~ 23 (4): 23   =>  1->1
	// Day = 24 ~ 27 (4): 27   =>  2->1
	// Day = 28 ~ 31 (3~4):31  =>  3->1
	public static int[,] period = { { 1,  3 }
								 , { 4,  7 }
								 , { 8, 11 }
								 , {12, 15 }
								 , {16, 19 }
								 , {20, 23 }
								 , {24, 27 }
								 , {28, -1 }
								  };
	public static int nowPeriod = -1;

    private int startDay;
	private int endDay;

	// Init
	public override void Init()
	{
		Init( GetCustomizedProductType() );
	}
	public void Init( StaticData.InAppPurchaseProduct.ProductType productType )
	{		
		Show();
		int typeIndex = 0;
		switch( productType )
		{ 
		case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_AWAKENING_POINT: 	typeIndex = 0; break;
		case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_EQUIPMENT: 			typeIndex = 1; break;
		case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_GOLD: 				typeIndex = 2; break;
		case StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_LAPIS: 				typeIndex = 3; break;
		}

		startDay = period[nowPeriod, 0];
		// period.Length counts all 16 cells, so period.Length/2 is the 8 rows. Rows 0 to 6 take
		// their end day from the table, while row 7 ends on the month's real last day, for example
		// 30 in a 30-day month.
		if(nowPeriod < period.Length/2 - 1)	// Normal
		{
			endDay = period[nowPeriod, 1];
		}
		else// last day of month
		{
			var MonthEndTime = TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset);
			endDay = DateTime.DaysInMonth(MonthEndTime.Year, MonthEndTime.Month);
		}
		
		StringBuilder sb = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;

		sb.Length = 0;
		sb.Append( "UI.EventCustomized." );
		sb.Append( productType );
		sb.Append( ".Title" );
		TitleLabel.text = Locale.Locale.Localize(sb.ToString());
		NoticeLabel.text = string.Format(Locale.Locale.Localize("UI.EventCustomized.Duration"), startDay, endDay);

		this.rightLabel1.localPosition = Vector3.zero;

		iconTypes[typeIndex].SetActive(true);
		// For equipment (index 1) the serialized iconType is kept instead of the active child's
		// sprite. When the sprite in use is null, the instructor name is built straight from the
		// product type.
		if( typeIndex != 1)
			iconType = iconTypes[typeIndex].GetComponent<UISprite>();
		if( iconType != null)
		{
			iconType.spriteName = "icon_" + productType.ToString();
			iconType.MakePixelPerfect();
			iconType.transform.localPosition = posPeriodMarker[typeIndex];

			instructor.spriteName = iconType.spriteName + "_npc";
		}
		else
		{
			instructor.spriteName = "icon_" + productType.ToString() + "_npc";
		}

		instructor.MakePixelPerfect();
        instructor.transform.localPosition = posMao[typeIndex];

		sb.Length = 0;
		sb.Append( "UI.EventCustomized." );
		sb.Append( productType );
		sb.Append( ".Desc" );
		packageDescLabel.text = Locale.Locale.Localize(sb.ToString());

		SetProductList( productType );
	}

	public static int GetPeriod( DateTime time )
	{
		// 7: last period of the month
		for( int i = 0; i < period.Length/2; i++)
		{
			if(time.Day <= period[i,1])
			{
				return i;
			}
		}

		return 7;
	}

	public static StaticData.InAppPurchaseProduct.ProductType GetCustomizedProductType()
	{
		nowPeriod = GetPeriod( TimeUtil.GetServerTime(SingletonMonoBehaviour<AccountManager>.Instance.timezoneRawOffset) );
		// Rows n and n+4 give the same type, so each type comes up twice a month, once in each
		// half.
		switch( nowPeriod )
		{
		case 0:
		case 4:			return StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_AWAKENING_POINT; 
		case 1:
		case 5:			return StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_EQUIPMENT; 
		case 2:
		case 6:			return StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_GOLD; 
		case 3:
		case 7:			return StaticData.InAppPurchaseProduct.ProductType.CUSTOMIZED_LAPIS; 
		}

		return StaticData.InAppPurchaseProduct.ProductType.NONE;
	}

	public static bool IsAbleToPurchase(DateTime now, DateTime lastPurchase)
	{
		// A last purchase from another month or year always allows buying. Within the same month,
		// buying is refused only when the last purchase day falls in the same row as now. Last
		// purchase on day 5 and now day 7 are both row 1, so the result is false; on day 8 now is
		// row 2, so it is true.
		if( now.Year != lastPurchase.Year || now.Month != lastPurchase.Month )	return true;

		int nowPeriod = GetPeriod(now);

		if(lastPurchase.Day <= period[0,1] && nowPeriod == 0) return false;
		if(lastPurchase.Day >  period[0,1] && lastPurchase.Day <= period[1,1] && nowPeriod == 1) return false;
		if(lastPurchase.Day >  period[1,1] && lastPurchase.Day <= period[2,1] && nowPeriod == 2) return false;
		if(lastPurchase.Day >  period[2,1] && lastPurchase.Day <= period[3,1] && nowPeriod == 3) return false;
		if(lastPurchase.Day >  period[3,1] && lastPurchase.Day <= period[4,1] && nowPeriod == 4) return false;
		if(lastPurchase.Day >  period[4,1] && lastPurchase.Day <= period[5,1] && nowPeriod == 5) return false;
		if(lastPurchase.Day >  period[5,1] && lastPurchase.Day <= period[6,1] && nowPeriod == 6) return false;
		if(lastPurchase.Day >  period[6,1] && nowPeriod == 7 ) return false;

		return true;
	}
}
