/*
 * Converts between DateTime values and whole-second counts measured from 2010-01-01 00:00 UTC, the
 * base that the static constructor sets up once.
 */
using System;


public static class DateTimeUtil {

	public static readonly DateTime BaseDateTime;
	public static long BaseTicks;

	static DateTimeUtil()
	{
		BaseDateTime = new DateTime(2010, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
		BaseTicks = BaseDateTime.Ticks;
	}

	public static long CurrentTimeLong()
	{
		var elapsed = DateTime.Now - BaseDateTime;
		return Convert.ToInt64(elapsed.TotalSeconds);
	}

	public static bool CheckFuture(long src, long now)
	{
		DateTime srcTime = DateTime.SpecifyKind(new DateTime(src * TimeSpan.TicksPerSecond + BaseTicks, DateTimeKind.Utc), DateTimeKind.Local);
		DateTime nowTime = DateTime.SpecifyKind(new DateTime(now * TimeSpan.TicksPerSecond + BaseTicks, DateTimeKind.Utc), DateTimeKind.Local);
		// Compares calendar days, not times: src 90000 and now 100000 both fall on day 2 of 2010,
		// so the result is false.
		if (srcTime.Year < nowTime.Year) return true;
		return srcTime.DayOfYear < nowTime.DayOfYear;
	}
}
