using System;
using System.Text;

namespace MintPadCore.Util
{
    /// <summary>
    /// Tag and attribute strippers for web text. Every search runs on a lower-cased copy while text
    /// is copied from the original, so matching ignores case and output keeps its casing; tag and
    /// attribute arguments must be passed in lower case.
    /// </summary>
    public class StringUtilLevelTwo
    {
        /// <summary>
        /// Removes each "&lt;tag ... /tag&gt;" span with its content. An unclosed start tag ends the
        /// loop, and the text from it on is kept as is.
        /// </summary>
        public static string RemoveTagPairIncludeContent(string substring, string tag)
        {
            string lowerString = substring.ToLower();
            string startTag = "<" + tag;//시작태그
            string endTag = "/" + tag + ">";//끝태그
            StringBuilder sb = new StringBuilder();
            int findstart;
            int next = 0;

            while ((findstart = lowerString.IndexOf(startTag, next)) != -1)
            {
                // Copies the text between the previous match end and this start tag;
                // SubstringStartEnd with y = x - 1 yields an empty string.
                sb.Append(SubstringStartEnd(substring, next, findstart-1));
                next = lowerString.IndexOf(endTag, findstart) + endTag.Length;

                if (next < findstart + endTag.Length)
                    break;
            }
            // Handles a start tag with no end tag: everything from that tag onward is kept as is.
            if (findstart != -1)
            {
                sb.Append(substring.Substring(findstart));
            }
            else
            {
                sb.Append(substring.Substring(next));
            }


            return sb.ToString();
        }

        /// <summary>
        /// Same as the single-tag form, but takes literal start and end markers.
        /// </summary>
        public static string RemoveTagPairIncludeContent(string substring, string startTag, string endTag)
        {
            string lowerString = substring.ToLower();

            StringBuilder sb = new StringBuilder();
            int findstart;
            int next = 0;
            while ((findstart = lowerString.IndexOf(startTag, next)) != -1)
            {
                sb.Append(SubstringStartEnd(substring, next, findstart - 1));
                // On a missing end marker the loop stops, and the text from the start marker on is
                // kept as is.
                next = lowerString.IndexOf(endTag, findstart) + endTag.Length;

                if (next < findstart + endTag.Length)
                    break;
            }
            sb.Append(substring.Substring(findstart != -1 ? findstart : next));


            return sb.ToString();
        }

        /// <summary>
        /// startTag와 endTag 안의 내용을제거하는 메소드 입니다.
        /// </summary>
        /// <param name="substring">대상 문자열</param>
        /// <param name="tag">시작,끝 tag</param>
        /// <returns>변환 된 문자열</returns>
        public static string RemoveTagPairExcludeContent(string substring, string tag)
        {
            string lowerString = substring.ToLower();
            string startTag = "<" + tag;//시작태그
            string endTag = "/" + tag;//끝태그
            StringBuilder sb = new StringBuilder();
            int findstart;
            int next = 0;

            int contentStart;
            int contentEnd;
            while ((findstart = lowerString.IndexOf(startTag, next)) != -1)
            {
                sb.Append(SubstringStartEnd(substring, next, findstart - 1));
                // contentStart is the first character after the start tag's closing '>'.
                contentStart = (lowerString.IndexOf(">", findstart)) + 1;
                next = lowerString.IndexOf(endTag, contentStart) + endTag.Length;
                // next moves past the '>' that closes the end tag, so the whole "</tag ...>" is
                // dropped.
                next = lowerString.IndexOf(">", next) + 1;
                // contentEnd is the last content character before the '<' of the end tag; for
                // "<b>hi</b>", contentStart = 3 and contentEnd = 4, keeping "hi".
                contentEnd = lowerString.LastIndexOf("<", next) - 1;
                // Empty content such as "<b></b>" gives contentEnd == contentStart - 1, and
                // SubstringStartEnd then appends an empty string.
                if (contentEnd == contentStart - 1)
                {
                    contentEnd = contentEnd;
                }
                else if (contentEnd < contentStart)
                {
                    // A negative or inverted range means the tag structure was not matched, so
                    // only the text gathered so far is returned.
                    return sb.ToString();
                }
                sb.Append(SubstringStartEnd(substring, contentStart, contentEnd));

                if (next < findstart)
                    break;
            }
            sb.Append(substring.Substring(next));
            return sb.ToString();
        }
        /// <summary>
        /// substring에서 tag에 해당하는 모든 문자열을 삭제하는 메소드 입니다.
        /// </summary>
        /// <param name="substring">대상 문자열</param>
        /// <param name="tag">삭제할 태그</param>
        /// <returns>변환 된 문자열</returns>
        public static string RemoveTagOnly(string substring, string tag)
        {
            string lowerString = substring.ToLower();
            string startTag = "<" + tag;//시작태그
            string endTag = ">";//끝태그
            StringBuilder sb = new StringBuilder();
            int findstart;
            int next = 0;
            while ((findstart = lowerString.IndexOf(startTag, next)) != -1)
            {
                sb.Append(SubstringStartEnd(substring, next, findstart - 1));

                next = lowerString.IndexOf(endTag, findstart) + endTag.Length;

                // A start tag with no '>' after it is kept as is, with the text after it.
                if (next < findstart + endTag.Length)
                    break;
            }
            sb.Append(substring.Substring(findstart != -1 ? findstart : next));
            return sb.ToString();
        }

        /// <summary>
        /// Strips double-quoted values first, then single-quoted, then unquoted ones ending at a
        /// space. The order matters because the unquoted pass would otherwise cut quoted values at
        /// their first space.
        /// </summary>
        public static string RemoveAttribute(string substring, string attribute)
        {
            substring = RemoveAttribute(substring, attribute, "\"");
            substring = RemoveAttribute(substring, attribute, "'");
            substring = RemoveAttributeFunc(substring, attribute);
            return substring;
        }

        public static string RemoveAttribute(string substring, string attribute, string deli)
        {
            string lowerString = substring.ToLower();
            string startTag = attribute + "=" + deli;//시작태그
            string endTag = deli;//끝태그
            StringBuilder sb = new StringBuilder();
            int findstart;
            int next = 0;
            while ((findstart = lowerString.IndexOf(startTag, next)) != -1)
            {
                sb.Append(SubstringStartEnd(substring, next, findstart - 1));

                // Searches for the closing delimiter after the opening one, so the opening quote
                // is not matched as the closing quote. A value with no closing quote is kept as is.
                next = lowerString.IndexOf(endTag, findstart + startTag.Length) + endTag.Length;

                if (next < findstart + endTag.Length)
                    break;
            }
            sb.Append(substring.Substring(findstart != -1 ? findstart : next));
            return sb.ToString();
        }

        public static string RemoveAttributeFunc(string substring, string attribute)
        {
            string lowerString = substring.ToLower();
            string startTag = attribute + "=";//시작태그
            StringBuilder sb = new StringBuilder();
            int findstart;
            int next = 0;
            while ((findstart = lowerString.IndexOf(startTag, next)) != -1)
            {
                sb.Append(SubstringStartEnd(substring, next, findstart - 1));

                // An unquoted value ends at the next space; the space itself is kept. With no
                // space, the value runs to the end of the text and the loop stops.
                next = lowerString.IndexOf(' ', findstart + startTag.Length);

                if (next < findstart)
                    break;
            }
            if (next != -1)
                sb.Append(substring.Substring(next));
            return sb.ToString();
        }

        /// <summary>
        /// Inclusive range: returns characters x through y, so y = x - 1 gives "" and y &lt; x - 1
        /// throws.
        /// </summary>
        public static string SubstringStartEnd(string str, int x, int y)
        {
            return str.Substring(x, y - x + 1);
        }

        /// <summary>
        /// substring에서 tag으로 끝나는 위치에 인덱스를 리턴
        /// 반드시 시작태그는 공백 없이<aa>형태로
        /// 끝태그는 공백없이 </aa>형태로 되어있어야됨
        /// </summary>
        /// <param name="substring">대상 문자열</param>
        /// <param name="tag">종료태그</param>
        /// <param name="startx">검색을 시작할 위치 문자열</param>
        /// <returns>종료 태그의 인덱스, or -1 when the end tag is missing</returns>
        public static int IndexOfEndTag(string substring, string tag, int startx)
        {
            string lowerString = substring.ToLower();
            int x = 0, searchFrom = startx;
            int depth = 0;

            while (true)
            {
                x = lowerString.IndexOf(tag, searchFrom);
                if (x == -1)
                    return -1;
                if (x > 0 && substring[x - 1] == '<')
                {
                    depth++;
                }
                else if (x > 0 && substring[x - 1] == '/')
                {
                    depth--;
                }
                else
                {
                    // A match not directly after '<' or '/' is text, not a tag, and does not
                    // change depth.
                    searchFrom = x + tag.Length;
                    continue;
                }
                searchFrom = x + tag.Length;
                if (depth == 0)
                {
                    break;
                }
            }
            searchFrom = lowerString.IndexOf(">", searchFrom);
            return searchFrom;
        }
    }
}
