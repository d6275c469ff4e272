using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 시간 관련 유틸. 서버가 보내는 시각(long)은 1970-01-01 UTC부터의 밀리초다.
/// </summary>
public static class TimeUtil
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime NowUtc()
    {
        return DateTime.UtcNow;
    }

    public static DateTime Now()
    {
        return DateTime.Now;
    }

    public static DateTime GetCurrentLocalTime()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// 현재 시각 (밀리초 unix time)
    /// </summary>
    public static long GetCurrentUnixTime()
    {
        return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
    }

    /// <summary>
    /// time(UTC)의 unix time (초)
    /// </summary>
    public static long GetTotalSecondsBySubtract(DateTime time)
    {
        return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// 밀리초 unix time을 시각으로. isUtc가 아니면 기기의 지역 시각.
    /// </summary>
    public static DateTime GetDateTime(long unixTimeMs, bool isUtc = false)
    {
        DateTime utc = UnixEpoch.AddMilliseconds(unixTimeMs);
        return isUtc ? utc : utc.ToLocalTime();
    }

    /// <summary>
    /// 지금부터 unixTimeMs까지 남은 기간. 지난 시각이면 음수.
    /// </summary>
    public static TimeSpan GetPeriod(long unixTimeMs)
    {
        return GetDateTime(unixTimeMs, true) - NowUtc();
    }

    /// <summary>
    /// 서버 시각 (UTC). 오프라인 서버는 이 기기의 시계를 쓴다.
    /// </summary>
    public static DateTime GetServerTime()
    {
        return DateTime.UtcNow;
    }

    /// <summary>
    /// 서버 지역 시각: UTC에 서버 시간대 오프셋(밀리초)을 더한다.
    /// </summary>
    public static DateTime GetServerTime(int timezoneRawOffset)
    {
        return GetServerTime().AddMilliseconds(timezoneRawOffset);
    }

    public static DateTime ServerTime
    {
        get { return GetServerTime(); }
    }

    /// <summary>
    /// unixTimeMs(지역 시각) 다음에 오는 첫 hour시 정각.
    /// </summary>
    public static DateTime NextHourOfDay(long unixTimeMs, int hour)
    {
        DateTime time = GetDateTime(unixTimeMs);
        DateTime next = time.Date.AddHours(hour);
        if (next <= time)
        {
            next = next.AddDays(1);
        }
        return next;
    }

    /// <summary>
    /// "Mon,Wed" 또는 "Monday|Friday", "1,3"(일요일 0) 형태의 요일 목록.
    /// </summary>
    public static List<DayOfWeek> parseWeekdays(string weekdays)
    {
        List<DayOfWeek> result = new List<DayOfWeek>();
        if (string.IsNullOrEmpty(weekdays))
        {
            return result;
        }

        foreach (string token in weekdays.Split(new char[] { ',', '|', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int number;
            if (int.TryParse(token, out number))
            {
                if (number >= 0 && number <= 6 && !result.Contains((DayOfWeek)number))
                {
                    result.Add((DayOfWeek)number);
                }
                continue;
            }

            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                if (day.ToString().StartsWith(token, StringComparison.OrdinalIgnoreCase) && token.Length >= 2)
                {
                    if (!result.Contains(day))
                    {
                        result.Add(day);
                    }
                    break;
                }
            }
        }
        return result;
    }

    public static void ChangeTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }
}
