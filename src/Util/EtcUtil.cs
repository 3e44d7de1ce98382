/*
 * Date, time and text helpers. GetTodayString joins the year with the zero-padded month and day,
 * so month 3 and day 7 become "03" and "07". GetCurrentTimeString appends Korean hour and minute
 * suffixes without padding. ConvertTitle and ReverseConvertTitle swap four HTML entities for their
 * characters and back.
 */
using System;
using System.Text;

namespace MintPadCore.Util
{
	public class EtcUtil
	{
		public static int[] GetToday()
		{
			DateTime currentDate = DateTime.Now;
			int year = currentDate.Year;
			int month = currentDate.Month;
			int day = currentDate.Day;
			return new int[] { year, month, day };
		}

		public static String GetTodayString()
		{
			int[] datas = GetToday();
			return "" + datas[0] + StringUtil.GetFixStringByInt(2, datas[1]) + StringUtil.GetFixStringByInt(2, datas[2]);
		}

		public static String GetCurrentTimeString()
		{
			DateTime currentDate = DateTime.Now;

			StringBuilder buf = new StringBuilder();
			buf.Append(currentDate.Hour + "시 " + currentDate.Minute + "분");
			return buf.ToString();
		}

		public static String ConvertTitle(String str)
		{
			str = str.Replace("&lt;", "<");
			str = str.Replace("&gt;", ">");
			str = str.Replace("&quot;", "\"");
			str = str.Replace("&#39;", "'");
			// Newlines become spaces here.
			str = str.Replace("\n", " ");
			return str;
		}
		public static String ReverseConvertTitle(String str)
		{
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");
			str = str.Replace("\"", "&quot;");
			str = str.Replace("'", "&#39;");
			// Every space becomes a newline, including spaces that were present before
			// ConvertTitle.
			str = str.Replace(" ", "\n");
			return str;
		}
	}
}
