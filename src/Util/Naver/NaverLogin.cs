/*
 * Downloads pages that need a signed-in session. HttpDownloadWithCookie first gets a session
 * cookie by sending LoginId and LoginPassword to LoginAddress through GetCookie and caches it in a
 * static field. It then POSTs to the requested URL with that cookie in a Cookie header and returns
 * the whole body. Both requests turn any exception into null and close their streams and response
 * in finally. A failed login leaves the cache null, so the next download tries to log in again.
 */
using System;
using System.IO ;
using System.Net ;
using System.Text ;

namespace Util.Naver
{
	public class NaverLogin
	{
		public NaverLogin()
		{
		}

		/// <summary>
		/// Cookie header value from the first successful login; null until then, and not reset
		/// afterwards by this class.
		/// </summary>
		static string LoginCookie;

		/// <summary>
		/// The sign-in service's login address.
		/// </summary>
		public static string LoginAddress = "https://nid.naver.com/nidlogin.login";

		/// <summary>
		/// The account that HttpDownloadWithCookie logs in with.
		/// </summary>
		public static string LoginId = "sample_user";
		public static string LoginPassword = "PASSWORD_PLACEHOLDER";
		
		static private string GetCookie(string id, string pw)
		{
			HttpWebRequest myRequest = null;
			HttpWebResponse myResponse = null;
			Stream st = null;
			MemoryStream ms = null;

			try
			{
				// Every login field, the id and password included, goes into the query string; the
				// POST itself sends no body.
				StringBuilder url = new StringBuilder();
				url.Append(LoginAddress + "?");
				url.Append("url=http://cafe.naver.com");
				url.Append("&cert=no");
				url.Append("&nomap=0");
				url.Append("&saveID=0");
				url.Append("&ssllogin=0");
				url.Append("&id="+id);
				url.Append("&pw="+pw);
				url.Append("&sID=1");
				url.Append("&sLogin=false");

				myRequest = (HttpWebRequest) HttpWebRequest.Create(url.ToString());
				myRequest.Method = "POST";
				myRequest.Accept = "*/*";
				myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; InfoPath.2; .NET CLR 2.0.50727)";

				myResponse = (HttpWebResponse) myRequest.GetResponse();

				// 응답을 읽기 위한 스트림
				st = myResponse.GetResponseStream();

				WebHeaderCollection headerCol = myResponse.Headers;
				// GetValues gives one string per Set-Cookie header, or null when there is none, in
				// which case the login counts as failed.
				string[] cookie = headerCol.GetValues("Set-Cookie");
				string ret=null;
				if(cookie != null)
				{
					url = new StringBuilder();
					for(int i=0; i<cookie.Length; i++)
					{
						// Keeps each cookie up to and including its first ';': 'A=1; path=/' and
						// 'B=2; secure' become 'A=1;  B=2;' after Trim. A cookie without ';' adds
						// an empty string.
						url.Append(cookie[i].Substring(0, cookie[i].IndexOf(';')+1));
						url.Append("  ");
					}

					ret = url.ToString().Trim();
				}
				else
				{
					return null;
				}


				// 임시 버퍼
				byte[] tmp = new byte[4096];

				// 스트림에서 읽어들인 바이트 수
				int nRead = 0;
				// 총 다운로드한 바이트
				int nTotalLength = 0;

				ms = new MemoryStream();
				while((nRead = st.Read(tmp, 0, tmp.Length)) != 0)
				{
					ms.Write(tmp, 0, nRead);
					nTotalLength += nRead;
				}

				return ret;
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				// 스트림을 닫는다.
				if(ms != null) 
					ms.Close();

				if(st != null)
					st.Close();

				if(myResponse != null)
					myResponse.Close();
			}
		}

		/// <summary>
		/// 네이버에서만 다운로드를 받을수 있게..
		/// </summary>
		static public byte[] HttpDownloadWithCookie(string url)
		{
			if(LoginCookie == null)
			{
				LoginCookie = GetCookie(LoginId, LoginPassword);

				if(LoginCookie == null)
				{
					return null;
				}					
			}

			HttpWebRequest myRequest = null;
			HttpWebResponse myResponse = null;
			Stream st = null;
			MemoryStream ms = null;

			try
			{
				myRequest = (HttpWebRequest) HttpWebRequest.Create(url);
				myRequest.Method = "POST";
				myRequest.Accept = "*/*";
				myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; InfoPath.2; .NET CLR 2.0.50727)";

				WebHeaderCollection plusHead = myRequest.Headers;
				// WebHeaderCollection.Add splits the 'Cookie: value' string into header name and
				// value.
				plusHead.Add("Cookie: "+LoginCookie);

				myResponse = (HttpWebResponse) myRequest.GetResponse();

				// 응답을 읽기 위한 스트림
				st = myResponse.GetResponseStream();

				WebHeaderCollection headerCol = myResponse.Headers;
				string[] cookie = headerCol.GetValues("Set-Cookie");
								
				// 임시 버퍼
				byte[] tmp = new byte[4096];

				// 스트림에서 읽어들인 바이트 수
				int nRead = 0;
				// 총 다운로드한 바이트
				int nTotalLength = 0;

				ms = new MemoryStream();
				while((nRead = st.Read(tmp, 0, tmp.Length)) != 0)
				{
					ms.Write(tmp, 0, nRead);
					nTotalLength += nRead;
				}

				return ms.ToArray();
			}
			catch (Exception)
			{
				return null;
			}
			finally
			{
				// 스트림을 닫는다.
				if(ms != null) 
					ms.Close();

				if(st != null)
					st.Close();

				if(myResponse != null)
					myResponse.Close();
			}

			
		}
	}
}
