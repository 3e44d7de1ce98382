/*
 * Downloads a URL's whole body with an HTTP GET into memory, reporting to an optional listener. It
 * sends DOWNLOAD_READY once the response stream is open, DOWNLOADING with the running byte total
 * after each read, and DOWNLOAD_END with the final total. Any exception, such as the one
 * GetResponse throws for an error status, gives null instead, and finally closes whatever was
 * opened.
 */
using System;
using System.IO ;
using System.Net ;
using System.Net.NetworkInformation;
using MintPadCore.Data;
using MintPadCore.Util;
using Microsoft.WindowsCE.Forms;


namespace MintPadCore.Util
{
	public class HttpUtil
	{
		
		public static byte[] HttpDownload(string url)
		{
			// Same download with no progress reports.
			return HttpDownload(url, null);
		}

		//공통사항
		public static byte[] HttpDownload(string url, HttpDownloadListener listener)
		{
			
			HttpWebRequest myRequest = null;
			HttpWebResponse myResponse = null;
			Stream st = null;
			MemoryStream ms = null;
						
			// Read may return fewer bytes than the 4 KB buffer holds, so a 10,000-byte body takes
			// at least three reads and three DOWNLOADING reports.
			byte[] tmp = new byte[4096];

			try
			{
				myRequest = (HttpWebRequest) HttpWebRequest.Create(url);
				myRequest.Method = "GET";
				myRequest.Accept = "*/*";
				myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; InfoPath.2; .NET CLR 2.0.50727)";
				
				

				myResponse = (HttpWebResponse) myRequest.GetResponse();

				// 응답을 읽기 위한 스트림
				st = myResponse.GetResponseStream();

				
			    if (listener != null)
			    {
			        listener.DownloadStatusChanged(HttpDownloadStatus.DOWNLOAD_READY,
			                                       null,
			                                       null);
			    }

			    // 스트림에서 읽어들인 바이트 수
				int nRead = 0;
				// 총 다운로드한 바이트
				int nTotalLength = 0;

				ms = new MemoryStream();
				while((nRead = st.Read(tmp, 0, tmp.Length)) != 0)
				{
					ms.Write(tmp, 0, nRead);
					nTotalLength += nRead;

                    if (listener != null)
                    {
                        listener.DownloadStatusChanged(HttpDownloadStatus.DOWNLOADING,
                                                               nTotalLength,
                                                                null);
                    }
				}

                if (listener != null)
                {
                    listener.DownloadStatusChanged(HttpDownloadStatus.DOWNLOAD_END,
                                                           nTotalLength,
                                                            null);
                }
				// The array is taken before finally closes ms.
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
