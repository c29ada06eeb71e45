using System;
using UnityEngine;

public static class TimeSpanEx
{
	/// <summary>
	/// For bonus time
	/// </summary>
	public static string ToBonusTimeString(this TimeSpan span)
	{
		// Uses only the Hours component, so days are dropped: 1 day 2 h 3 min 4 s gives
		// "02:03:04".
		return string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
	}
}
