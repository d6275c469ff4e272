namespace System
{
	/// <summary>
	/// 날짜 비교: 같은 날(년월일), 같은 달(년월)인지 지금 시각과 견준다. Now는 기기 시간, UtcNow는 UTC.
	/// </summary>
	public static class DateTimeExtension
	{
		public static bool IsEqualsNow(this DateTime dateTime)
		{
			return dateTime.Date == DateTime.Now.Date;
		}

		public static bool IsEqualsUtcNow(this DateTime dateTime)
		{
			return dateTime.Date == DateTime.UtcNow.Date;
		}

		public static bool IsMonthEqualsNow(this DateTime dateTime)
		{
			return IsSameMonth(dateTime, DateTime.Now);
		}

		public static bool IsMonthEqualsUtcNow(this DateTime dateTime)
		{
			return IsSameMonth(dateTime, DateTime.UtcNow);
		}

		static bool IsSameMonth(DateTime a, DateTime b)
		{
			return a.Year == b.Year && a.Month == b.Month;
		}
	}
}
