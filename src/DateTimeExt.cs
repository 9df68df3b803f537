/*
 * Converts a DateTime to whole milliseconds since the Unix epoch, ignoring the value's Kind.
 */
using System;

public static class DateTimeExt
{
	private static readonly DateTime UnixEpoch = new DateTime (1970, 1, 1, 0, 0, 0);
		
	public static long ToUnixTime (this DateTime time)
	{
		return (long)((time - UnixEpoch).TotalMilliseconds);
	}
}
