/*
 * Short number formatting: values under 1000 in magnitude print as-is, and larger ones are divided
 * by 1000, shown with at most one decimal and suffixed with K.
 */
using UnityEngine;

namespace Utils
{
	public static class Formatter {

		public static string ToKString(this long value)
		{
			long num = System.Math.Abs(value);
			
			if (num < 1000)
			{
				return value.ToString();
			}
			
			if (num >= 1000)
			{
				// For example, 1234 gives "1.2K", 1500 gives "1.5K" and -2000 gives "-2K". The
				// decimal separator follows the current culture.
				return string.Format("{0:0.#}", value / 1000f) + "K";
			}
		
			return "err";
		}


		
		public static string ToKString(this int value)
		{
			int num = System.Math.Abs(value);
			
			if (num < 1000)
			{
				return value.ToString();
			}
			
			if (num >= 1000)
			{
				return string.Format("{0:0.#}", value / 1000f) + "K";
			}
			
			return "err";
		}
		
	}
}
