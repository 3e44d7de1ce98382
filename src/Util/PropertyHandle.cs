/*
 * Reads and writes a 'key: value' settings file next to the running module. LoadProperty reads it
 * as code page 949 into a Hashtable, skipping blank lines and lines starting with '#'.
 * SaveProperty either rebuilds an existing file line by line or, with no file, writes every table
 * entry. It then deletes the file and writes the result back as UTF-8. Load returns null for a
 * missing file or any error, and Save returns false on any error.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

namespace MintPadCore.Util
{
	/// <summary>
	/// PropertyHandle에 대한 요약 설명입니다.
	/// </summary>
	public class PropertyHandle
	{
		public static Hashtable LoadProperty(string filename)
		{
			
			Hashtable hash = new Hashtable();
			StreamReader input = null;
											
			try
			{
				//실행파일위치 + 디렉토리이름 추출
				string inName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName)
					+"\\"+filename;
					
				if(!File.Exists(inName))
				{
                    return null;
				}
				input = new StreamReader(inName, Encoding.GetEncoding(949));

				string line="";
				string tag, contents;
				
				while((line = input.ReadLine()) != null)
				{	
					//주석이거나 빈 라인
					if(line.Trim().Length == 0 || line.StartsWith("#"))
						continue;

					// Splits at the first ':', so 'time: 12:30' gives key 'time' and value
					// '12:30'. A line with no ':' throws, as does a repeated key in Add, and the
					// load returns null.
					tag = line.Substring(0,line.IndexOf(":")).Trim();
					contents = line.Substring(line.IndexOf(":")+1).Trim();

				
					hash.Add(tag,contents);
				}
				input.Close();
			}
			catch
			{
                return null;
			}
            finally
            {
                if (input != null)
                {
                    input.Close();
                }
            }
			return hash;
		}
		
		public static bool SaveProperty(string filename, Hashtable hash)
		{
			StreamReader input = null;
			MemoryStream ms = null;
			StreamWriter sw = null;
			try
			{
				//실행파일위치 + 디렉토리이름 추출
				string inName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName)
					+"\\"+filename;


				// An existing file is rebuilt line by line: comments, blank lines and lines
				// without a ':' are copied as they are. A value may hold colons, as in LoadProperty.
				if(File.Exists(inName))
				{
					input = new StreamReader(inName, Encoding.GetEncoding(949));
					ms = new MemoryStream();
					sw = new StreamWriter(ms, Encoding.GetEncoding(949));

					string line=null;
				
					while((line = input.ReadLine()) != null)
					{	
					
						//주석이거나 빈 라인
						if(line.Trim().Length == 0 || line.StartsWith("#"))
						{
							sw.Write(line);
							sw.WriteLine();
							continue;
						}
						
						string[] sp = line.Split(new char[] { ':' }, 2);
						
						if(sp.Length != 2)
						{
							sw.Write(line);
							sw.WriteLine();
							continue;
						}
									
						string tag = sp[0].Trim();
						string contents = sp[1].Trim();
					
						// Only keys present in both survive: a file key missing from the table is
						// dropped, and a table key missing from the file is not added.
						if(hash.ContainsKey(tag))
						{
							// Rewritten with exactly one space after the colon, whatever spacing
							// the file had.
							sw.Write(tag+": "+hash[tag]);
							sw.WriteLine();
						}
					}
					input.Close();
				}
				else
				{
					ms = new MemoryStream();
					sw = new StreamWriter(ms, Encoding.GetEncoding(949));
					
					IDictionaryEnumerator ide = hash.GetEnumerator();
					while(ide.MoveNext())
					{
						sw.Write(ide.Key+": "+ide.Value);
						sw.WriteLine();
					}				
				}
				// Closing sw closes ms too, but MemoryStream.ToArray below still works on a closed
				// stream.
				sw.Flush();
				sw.Close();
				

                File.Delete(inName);
                StreamWriter writer = new StreamWriter(inName, false, Encoding.UTF8);
                Byte[] buf = ms.ToArray();
                string text = Encoding.GetEncoding(949).GetString(buf, 0, buf.Length);
                char[] charbuf = text.ToCharArray();
                writer.Write(charbuf, 0, charbuf.Length);
                writer.Flush();
                writer.Close();
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				if(input != null) input.Close();
				if(ms != null) ms.Close();
			}
			
		}

	}
}
