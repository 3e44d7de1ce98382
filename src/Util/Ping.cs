/*
 * Provides DNS helpers. GetIpAddressList returns an address only when the name resolves to exactly
 * one, and null otherwise or on any lookup error. LocalIP lists the addresses of "localhost", each
 * followed by CRLF, and lets exceptions through.
 */
using System.Net;
using System.Text;

namespace MintPadCore.Util
{
	public class Ping
	{
		public static string GetIpAddressList(string hostString)
		{
			try
			{
				IPHostEntry hostEntry = Dns.GetHostEntry(hostString);
				if (hostEntry.AddressList.Length == 1)
				{
					return hostEntry.AddressList[0].ToString();
				}
				return null;
			}
			catch
			{
				return null;
			}
		}

		public static string LocalIP()
		{
			StringBuilder stringBuilder = new StringBuilder();
			IPAddress[] addressList = Dns.GetHostEntry("localhost").AddressList;
			foreach (IPAddress iPAddress in addressList)
			{
				stringBuilder.Append(iPAddress.ToString());
				stringBuilder.Append("\r\n");
			}
			return stringBuilder.ToString();
		}
	}
}
