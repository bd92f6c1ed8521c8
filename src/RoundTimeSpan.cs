using System;

/// <summary>
/// Short text for a time span, in its two largest units: "1d 2h", "3h 5m", "4m 10s" or "7s".
/// </summary>
public static class RoundTimeSpan
{
	public static string ToRoundTimeSpan(TimeSpan span)
	{
		span = span.Duration();

		if (span.Days > 0)
			return span.Days + "d " + span.Hours + "h";
		if (span.Hours > 0)
			return span.Hours + "h " + span.Minutes + "m";
		if (span.Minutes > 0)
			return span.Minutes + "m " + span.Seconds + "s";
		return span.Seconds + "s";
	}
}
