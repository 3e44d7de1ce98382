using System;
using System.IO;
using System.Reflection;

namespace MintPadCore.Util
{
	public class FileHandle
	{
		public static string CurrentDirectory
		{
			// Directory of this assembly's first module, not the process working directory.
			get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName); }
		}

		/// <summary>
		/// Returns null for a missing file or any read error; an empty file gives an empty array.
		/// </summary>
		public static byte[] LoadFile(string filename)
		{
			byte[] datas = null;

			FileStream fileStream = null;
			try
			{
				if (!File.Exists(filename)) return null;
				fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

				datas = new byte[fileStream.Length];
				int readLength = 0;
				// Read may return fewer bytes than asked, so it repeats until the buffer is full.
				do
				{
					readLength += fileStream.Read(datas, readLength, datas.Length-readLength);
				} while (datas.Length > readLength);
			}
			catch
			{
				return null;
			}
			finally
			{
				if (fileStream != null) fileStream.Close();
			}
			return datas;
		}

		/// <summary>
		/// Overwrites any existing file; all errors are swallowed, so callers cannot tell whether
		/// it was written. The file is closed even when writing fails.
		/// </summary>
		public static void SaveFile(string filename, byte[] data)
		{
			try
			{
				using (FileStream fileStream = new FileStream(filename, FileMode.Create))
				{
					fileStream.Write(data, 0, data.Length);
					fileStream.Flush();
					fileStream.Close();
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
