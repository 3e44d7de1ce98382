using System;
using System.Text;

 namespace MintPadCore.Util
{
	/// <summary>
	/// HtmlUtil에 대한 요약 설명입니다.
	/// </summary>
	public class HtmlUtil
	{
		/// <summary>
		/// string에서의 tag앞뒤에 " "을 제거한다.
		/// </summary>
		public static string RemoveTagSpace(string str, string tag)
		{
			//한 개만 존재할경우
			int firstIndex = str.IndexOf(tag);
			int secIndex = str.IndexOf(tag, firstIndex+1);
			
			if(firstIndex == -1 || secIndex == -1)
			{
				return str;
			}
			int cutStart = str.LastIndexOf("<", firstIndex);
			
			firstIndex = str.IndexOf(tag, secIndex+1);
			//tag가 없을때
			if(firstIndex == -1)
			{
				return str;
			}
			secIndex = str.IndexOf(tag, firstIndex+1);
			//tag가 두 개 없을때
			if(firstIndex == -1 || secIndex == -1)
			{
				return str;
			}
			int cutEnd = str.IndexOf(">", secIndex);
			// With no '<' before the first tag or '>' after the last, there is nothing to cut.
			if(cutStart == -1 || cutEnd == -1)
			{
				return str;
			}


			string retStr = str.Substring(0, cutStart) + str.Substring(cutEnd+1);
			return retStr;
		}

		/// <summary>
		/// Cuts from the '&lt;' before the first occurrence of tag through the '&gt;' after the
		/// second; with fewer than two, or no '&lt;' or '&gt;' to cut at, the string is returned
		/// unchanged.
		/// </summary>
		public static string RemoveCommentTag(string str, string tag)
		{
			//한 개만 존재할경우
			int firstIndex = str.IndexOf(tag);
			int secIndex = str.IndexOf(tag, firstIndex+1);
			
			if(firstIndex == -1 || secIndex == -1)
			{
				return str;
			}
			int cutStart = str.LastIndexOf("<", firstIndex);
			
			int cutEnd = str.IndexOf(">", secIndex);
			if(cutStart == -1 || cutEnd == -1)
			{
				return str;
			}
			
			string retStr = str.Substring(0, cutStart) + str.Substring(cutEnd+1);
			return retStr;
		}

		/// <summary>
		/// Tag Remove
		/// </summary>
		public static string RemoveTag(string str, string tag)
		{
			string strHeader = "<"+tag;
			string strTail = "/"+tag+">";
			int startIndex = 0;
			int beginIndex = 0;
			string lowerStr = str.ToLower();
			StringBuilder strB = new StringBuilder();
			while((startIndex = lowerStr.IndexOf(strHeader, beginIndex)) != -1)
			{
				strB.Append(StringUtilLevelTwo.SubstringStartEnd(str, beginIndex, startIndex-1));
				int tailIndex = lowerStr.IndexOf(strTail, startIndex);
				// An unclosed opening tag drops everything after it.
				if(tailIndex == -1)
				{
					return strB.ToString();
				}
				beginIndex = tailIndex+strTail.Length;
			}

			strB.Append(str.Substring(beginIndex));
			return strB.ToString();
		}

		
		public static string RemoveImgTag(string str)
		{
			//<img src='RgtRes/0502/190502.gif' width=531 height=298 alt='' border=0  style='cursor:hand;'>
			string strHeader = "<img";
			string strTail = ">";
			int startIndex = 0;
			int beginIndex = 0;
			StringBuilder strB = new StringBuilder();
			while((startIndex = str.ToLower().IndexOf(strHeader, beginIndex)) != -1)
			{
				strB.Append(str.Substring(beginIndex, startIndex-beginIndex));
				// With no closing '>', IndexOf gives -1, so beginIndex becomes 0, at or below
				// startIndex, which ends the loop; the unclosed tag and what follows are kept.
				beginIndex = str.IndexOf(strTail, startIndex+1)+strTail.Length;
				//마지막 >가 없을경우를 대비함.
				if(beginIndex <= startIndex)
				{
					beginIndex = startIndex;
					break;
				}
			}

			strB.Append(str.Substring(beginIndex));
			return strB.ToString();
		}


		//a href="" color="blue"><a href="">asdf</a>-_-
		public static string RemoveATag(string str)
		{
			string strHeader1 = "<a";
			int indexA = str.IndexOf(strHeader1);
			int indexB = str.IndexOf(">", indexA +1);

			string strTail = "</a>";
			int indexC = str.IndexOf(strTail, indexB +1);
			int indexD = str.IndexOf(">", indexC +1);

			if(indexA == -1 || indexB == -1 || indexC == -1 || indexD == -1)
			{
				strHeader1 = "<A";
				indexA = str.IndexOf(strHeader1);
			    indexB = str.IndexOf(">", indexA +1);

				strTail = "</A>";
				indexC = str.IndexOf(strTail, indexB +1);
				indexD = str.IndexOf(">", indexC +1);
			}

			if(indexA == -1 || indexB == -1 || indexC == -1 || indexD == -1)
			{
				return str;
			}

			StringBuilder strB = new StringBuilder();
			strB.Append(str.Substring(0, indexA));
			strB.Append(str.Substring(indexB+1, indexC-indexB-1));
			strB.Append(str.Substring(indexD+1));

			return RemoveATag(strB.ToString());
		}


		/// <summary>
		/// Javascript가 있을 을 주의
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string RemoveOnlyComment(string str)
		{
			StringBuilder strB = new StringBuilder();
			int endIndex = 0;
			int beginIndex = 0;
			while((beginIndex = str.IndexOf("<!--", endIndex)) != -1)
			{
				strB.Append(str.Substring(endIndex, beginIndex-endIndex));
				endIndex = (str.IndexOf("-->", beginIndex+1)+3);
				// An unclosed comment runs to the end of the text.
				if(endIndex < beginIndex+3)
				{
					break;
				}
			}

			if(beginIndex == -1)
				strB.Append(str.Substring(endIndex));
			return strB.ToString();
		}

		/// <summary>
		/// 문자열 형태의 태그하나를 완전히 삭제.. 
		/// <style><script>
		/// </summary>
		/// <param name="str"></param>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static string RemoveTagUpgrade(string str, string tag)
		{
			string strHeader = "<"+tag;
			string strTail = "/"+tag+">";
			StringBuilder strB = new StringBuilder();
			int endIndex = 0;
			int beginIndex = 0;
			// Removes each "<tag ... /tag>" block, for whole <style> or <script> elements.
			while((beginIndex = str.IndexOf(strHeader, endIndex)) != -1)
			{
				strB.Append(str.Substring(endIndex, beginIndex-endIndex));
				endIndex = (str.IndexOf(strTail, beginIndex+1)+strTail.Length);
				if(endIndex < beginIndex+strTail.Length)
				{
					break;
				}
			}

			if(beginIndex == -1)
				strB.Append(str.Substring(endIndex));
			return strB.ToString();
		}

		public static string RemoveJavascriptFunction(string str)
		{
			string strHeader = "function";
			string strTail = "}";
			StringBuilder strB = new StringBuilder();
			int endIndex = 0;
			int beginIndex = 0;
			while((beginIndex = str.IndexOf(strHeader, endIndex)) != -1)
			{
				beginIndex = str.IndexOf("{", beginIndex+1);
				// A "function" with no '{' after it is text, and is kept.
				if(beginIndex == -1)
				{
					break;
				}
				strB.Append(str.Substring(endIndex, beginIndex-endIndex));
				endIndex = (str.IndexOf(strTail, beginIndex+1)+strTail.Length);
				if(endIndex < beginIndex)
				{
					break;
				}
			}

			if(beginIndex == -1)
				strB.Append(str.Substring(endIndex));
			return strB.ToString();
		}

		
		/// <summary>
		/// Keeps only tags that start with one of the given names, plus the text between tags.
		/// Matching is by prefix, so "b" also keeps "&lt;br&gt;".
		/// </summary>
		public static string RemoveAllTagExceptTag(string str, string[] tags)
		{
			StringBuilder sb = new StringBuilder();
			int startIndex = 0;
			int beginIndex = -1;
			string temp = null;
			while((startIndex = str.IndexOf("<", beginIndex+1)) != -1)
			{
				if(startIndex != 0)
				{
					// The text since the previous '>' (or the start) is kept.
					sb.Append(str.Substring(beginIndex+1, startIndex-beginIndex-1));
				}
				beginIndex = str.IndexOf(">", startIndex+1);
				if(beginIndex < startIndex)
				{
					break;
				}
				
				temp = str.Substring(startIndex, beginIndex-startIndex+1);
				foreach(string tag in tags)
				{
					if(temp.StartsWith("<"+tag) || temp.StartsWith("</"+tag))
					{
						sb.Append(temp);
						break;
					}
				}
			}
			if(startIndex == -1)
				sb.Append(str.Substring(beginIndex+1));
			return sb.ToString();
		}


		/// <summary>
		/// Returns the text with all tags stripped and trimmed; an unclosed '&lt;' ends the scan.
		/// </summary>
		public static string RemoveAllTag(string str)
		{
			StringBuilder sb = new StringBuilder();
			int startIndex = 0;
			int beginIndex = -1;
			while((startIndex = str.IndexOf("<", beginIndex+1)) != -1)
			{
				if(startIndex != 0)
				{
					sb.Append(str.Substring(beginIndex+1, startIndex-beginIndex-1));
				}
				beginIndex = str.IndexOf(">", startIndex+1);
				if(beginIndex < startIndex)
				{
					break;
				}
			}
			if(startIndex == -1)
				sb.Append(str.Substring(beginIndex+1));
			return sb.ToString().Trim();
		}
		


		/// <summary>
		/// 닫히지 않는 rss의 item... 같은 경우 item의 끝을 넣어줌...
		/// </summary>
		/// <param name="str"></param>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static string RemoveTagUpgradeRss(string str, string tag)
		{
			string strHeader = "<"+tag;
			string strTail = "/"+tag+">";
			StringBuilder strB = new StringBuilder();
			int endIndex = 0;
			int beginIndex = 0;
			while((beginIndex = str.IndexOf(strHeader, endIndex)) != -1)
			{
				strB.Append(str.Substring(endIndex, beginIndex-endIndex));
				endIndex = (str.IndexOf(strTail, beginIndex+1)+strTail.Length);
				if(endIndex < beginIndex+strTail.Length)
				{
					// An unclosed block is kept as it is, with the text after it.
					endIndex = beginIndex;
					break;
				}
			}
			// The text after the last removed block is kept.
			strB.Append(str.Substring(endIndex));
			return strB.ToString();
		}


	}
}
