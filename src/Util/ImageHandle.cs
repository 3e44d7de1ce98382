/*
 * Maps one-letter status codes to status icons and loads bitmaps from files. GetStatusImage and
 * GetStatusImageIndex apply the same mapping, one returning the bitmap from StatusImage and the
 * other its index, so StatusImage needs at least four entries set by the caller. GetImage looks in
 * an image folder beside the running module, while GetImageFromPath takes a full path. Both read
 * the file into memory, close it, decode from a memory stream, and return null for a missing file
 * or undecodable data.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MintPadCore.Util
{
	/// <summary>
	/// ImageHandle에 대한 요약 설명입니다.
	/// </summary>
	public class ImageHandle
	{
		const string IMAGE_PATH = "image";
		public Bitmap[] StatusImage;
	    public ImageList FriendTreeImageList;
		/// <summary>
		/// 'O' gives 0, 'A' or 'M' gives 2, 'X' gives 3, and any other character, such as 'Z',
		/// gives 1.
		/// </summary>
		public Bitmap GetStatusImage(char c)
		{
			if(c == 'O')
			{
				return StatusImage[0];
			}
				//외출중
			else if(c =='A' || c == 'M')
			{
				return StatusImage[2];
			}
				//대화중
			else if(c =='X')
			{
				return StatusImage[3];
			}
				//퇴근	
			else
			{
				return StatusImage[1];			
			}
		}

	    /// <summary>
	    /// Must stay in step with GetStatusImage.
	    /// </summary>
	    public int GetStatusImageIndex(char c)
	    {

	        if (c == 'O')
	        {
	            return 0;
	        }
	        //외출중
	        else if (c == 'A' || c == 'M')
	        {
	            return 2;
	        }
	        //대화중
	        else if (c == 'X')
	        {
	            return 3;
	        }
	        //퇴근	
	        else
	        {
	            return 1;
	        }
	    }

		static public Bitmap GetImage(string str)
		{
			
			//실행파일위치 + 디렉토리이름 추출
			string imgName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName)
				+"\\"+IMAGE_PATH+"\\"+str;

			if(!File.Exists(imgName))
			{
				return null;
			}

			FileStream fs = new FileStream(imgName,FileMode.Open,FileAccess.Read);
			byte[] dataArray = new byte[fs.Length];
			int pos = 0;
			// Repeats because one Read may return less than asked, until the buffer holds the
			// whole file.
			do
			{
				pos += fs.Read(dataArray, pos, dataArray.Length - pos);
			}
			while (dataArray.Length > pos); // EOF까지 읽는다

			fs.Close();
			MemoryStream ms = new MemoryStream(dataArray);

			Bitmap ret = null;
			try
			{
				ret = (Bitmap)Image.FromStream(ms);

			}
			catch
			{
				
			}
			return ret;
		}

		static public Bitmap GetImageFromPath(string imgName)
		{
			if(!File.Exists(imgName))
			{
				return null;
			}

			FileStream fs = new FileStream(imgName,FileMode.Open,FileAccess.Read);
			byte[] dataArray = new byte[fs.Length];
			int pos = 0;
			do
			{
				pos += fs.Read(dataArray, pos, dataArray.Length - pos);
			}
			while (dataArray.Length > pos); // EOF까지 읽는다

			fs.Close();
			MemoryStream ms = new MemoryStream(dataArray);

			Bitmap ret = null;
			try
			{
				ret = (Bitmap)Image.FromStream(ms);

			}
			catch
			{
				
			}
			return ret;
		}

	}
}
