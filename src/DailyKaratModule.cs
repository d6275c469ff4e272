/*
 * Tracks a daily kara subscription. Update sets the day cap from the subscription type and an end
 * time from the purchase time. remainDays and remainCounts then work out what is left from that
 * end time and the server clock.
 */
using System;
using SecureTypeForUnity;
using StaticData;

public class DailyKaratModule {

	public enum DailyKaratType
	{
		MONTH = 1,
		WEEK = 2
	}

	private DateTime dailyKaratEndTime;
	private int dailyKaratCount;
	public int maxDays = Constants.DAILY_KARAT_MAX_DAYS;

	public DateTime DailyKaratEndTime {
		get {
			return dailyKaratEndTime;
		}
	}

	public int remainCounts 
	{
		get 
		{
			// When remainDays is 0 or -1, nothing is left. Otherwise a cap of 7 with 3 counted
			// gives 4, and the result never drops below 0.
			if (remainDays > 0)
			{
				if (dailyKaratCount < maxDays)
				{
					return maxDays - dailyKaratCount;
				}
				else
				{
					return 0;
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// 일일카라 남은기간
	/// </summary>
	public int remainDays
	{
		get
		{
			// A negative time span gives -1. Otherwise any part of a day rounds up, so 2.1 days
			// left gives 3 and exactly 0 gives 0.
			var remainTime = dailyKaratEndTime - TimeUtil.ServerTime;
            double remainDays = remainTime.TotalDays;
			if (remainDays < 0)
			{
				return -1;
			}
            return (int)Math.Ceiling(remainDays);
		}
	}

	public void Update(int _dailyKaratCount, DateTime _dailyKaratPurchaseTime, DailyKaratType type)
    {
        if(type == DailyKaratType.MONTH)
        {
            maxDays = Constants.DAILY_KARAT_MAX_DAYS;
        }
        else
        {
            maxDays = Constants.DAILY_KARAT_MAX_DAYS_WEEKTYPE;
        }

        // maxDays must be set before this line, because the end time falls maxDays + 1 days after
        // the purchase.
        dailyKaratEndTime = _dailyKaratPurchaseTime.AddDays(maxDays + 1);                
        dailyKaratCount = _dailyKaratCount;
	}
}
