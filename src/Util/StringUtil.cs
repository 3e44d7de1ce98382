/*
 * String helpers: two-digit zero padding, decoding bytes with the system default code page, and
 * percent-encoding every UTF-8 byte of a query.
 */
using System;
using System.Text;


namespace MintPadCore.Util
{
	public class StringUtil
	{
		public static String GetFixStringByInt(int len, int value)
		{ 
			String retValue = "";
			// Only len 2 pads: (2, 7) gives "07", while (4, 7) gives just "7".
			if (len == 2)
			{
				retValue = (value < 10) ? "0" + value : "" + value;
			}
			else
				retValue = "" + value;
			return retValue;
		}

		public static String GetKorString(byte[] data)
		{
			if (data == null) return null;
			return Encoding.Default.GetString(data, 0, data.Length);
		}

		 
		public static String GetURLString(String query)
		{
			Encoder utf8Encoder = Encoding.UTF8.GetEncoder();
			String retValue = "";

			char[] chars = query.ToCharArray();
			int byteCount = utf8Encoder.GetByteCount(chars, 0, chars.Length, false);
			byte[] byteBuffer = new byte[byteCount];
			utf8Encoder.GetBytes(chars, 0, chars.Length, byteBuffer, 0, true);

			// Every byte is escaped, ASCII included: "a b" becomes "%61%20%62".
			foreach (byte b in byteBuffer)
			{
				retValue += "%";
				retValue += b.ToString("X2");
			}
			return retValue;
		}
	}
}
