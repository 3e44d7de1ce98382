/*
 * Pins the behavior of the string helpers on normal and malformed input: zero padding,
 * percent-encoding, removal of tag pairs, single tags and attributes, HTML stripping, title
 * unescaping and file round trips. Many cases pass a tag, comment or quote that never closes and
 * state whether the rest of the text is kept or dropped. Calls that could loop forever on such
 * input go through Within, which fails the test after two seconds instead of hanging the run.
 */
using System;
using System.Threading.Tasks;
using MintPadCore.Util;
using Xunit;

namespace MintPadCore.Tests
{
    public class TextTests
    {
        [Fact]
        public void StringUtilPadsTwoDigitsAndEncodesEveryByte()
        {
            // The expected results show width 2 padding 7 to 07 and keeping 12, while width 3
            // leaves 7 unpadded, so the width is not a general fill length.
            Assert.Equal("07", StringUtil.GetFixStringByInt(2, 7));
            Assert.Equal("12", StringUtil.GetFixStringByInt(2, 12));
            Assert.Equal("7", StringUtil.GetFixStringByInt(3, 7));
            // Every byte is escaped, letters included: a becomes %61, space %20 and b %62.
            Assert.Equal("%61%20%62", StringUtil.GetURLString("a b"));
        }

        [Fact]
        public void RemoveTagPairIncludeContentDropsPairsInAnyCaseAndKeepsTheTail()
        {
            // The second case has upper-case tags and a lower-case name, so tag matching ignores
            // case.
            Assert.Equal("xz", StringUtilLevelTwo.RemoveTagPairIncludeContent("x<b>y</b>z", "b"));
            Assert.Equal("ac", StringUtilLevelTwo.RemoveTagPairIncludeContent("a<B>b</B>c", "b"));
            // An unclosed start tag is kept as it is.
            Assert.Equal("hello<b>y", StringUtilLevelTwo.RemoveTagPairIncludeContent("hello<b>y", "b"));
        }

        /// <summary>
        /// Runs f with a time limit, so a loop that never ends fails the test instead of hanging it.
        /// </summary>
        static string Within(Func<string> f)
        {
            // Wait returns false after 2000 ms, which fails the assertion; the task itself keeps
            // running, since a Task cannot be aborted.
            Task<string> run = Task.Run(f);
            Assert.True(run.Wait(2000));
            return run.Result;
        }

        [Fact]
        public void StringUtilLevelTwoKeepsWhatItCannotClose()
        {
            // The closed pair is removed even though a later start tag stays open, and that
            // unmatched tail is kept as it is.
            Assert.Equal("ac<b>y", StringUtilLevelTwo.RemoveTagPairIncludeContent("a<b>x</b>c<b>y", "b"));
            Assert.Equal("x<b>y", StringUtilLevelTwo.RemoveTagPairIncludeContent("x<b>y", "b"));
            // Custom delimiters behave the same way: [[x]] goes as a whole, while an unclosed [[
            // keeps the whole text.
            Assert.Equal("ac", StringUtilLevelTwo.RemoveTagPairIncludeContent("a[[x]]c", "[[", "]]"));
            Assert.Equal("abcdef[[x", StringUtilLevelTwo.RemoveTagPairIncludeContent("abcdef[[x", "[[", "]]"));
            // These run under a time limit because the tag or quoted value never closes; in each
            // case the input must come back unchanged.
            Assert.Equal("ab<img x", Within(() => StringUtilLevelTwo.RemoveTagOnly("ab<img x", "img")));
            Assert.Equal("<img x", Within(() => StringUtilLevelTwo.RemoveTagOnly("<img x", "img")));
            Assert.Equal("<a href=\"x y", Within(() => StringUtilLevelTwo.RemoveAttribute("<a href=\"x y", "href", "\"")));
            // An attribute at the very start of the text, with no tag before it, is also left in
            // place.
            Assert.Equal("href=\"x", Within(() => StringUtilLevelTwo.RemoveAttribute("href=\"x", "href", "\"")));
            // An unquoted value with no space after it runs to the end of the text.
            Assert.Equal("<a id=1 ", StringUtilLevelTwo.RemoveAttribute("<a id=1 href=x>", "href"));

            // The result is the index of the end tag's last character: in <b>x</b> the final '>'
            // is at 7, one leading character moves it to 8, and no end tag gives -1.
            Assert.Equal(7, StringUtilLevelTwo.IndexOfEndTag("<b>x</b>", "b", 0));
            Assert.Equal(8, StringUtilLevelTwo.IndexOfEndTag("b<b>x</b>", "b", 0));
            Assert.Equal(-1, StringUtilLevelTwo.IndexOfEndTag("<b>x", "b", 0));
        }

        [Theory]
        [InlineData("<a href=\"x y\" id=1>")]
        [InlineData("<a href='x y' id=1>")]
        [InlineData("<a href=x id=1>")]
        [InlineData("<a HREF=\"x y\" id=1>")]
        public void RemoveAttributeStripsEachQuoting(string html)
        {
            // Each quoting style, and an upper-case name, is removed with its value but not with
            // the spaces around it, which leaves two spaces before id.
            Assert.Equal("<a  id=1>", StringUtilLevelTwo.RemoveAttribute(html, "href"));
        }

        [Fact]
        public void HtmlUtilStripsTags()
        {
            // Text between tags is kept exactly, spaces included.
            Assert.Equal("Hello World tail", HtmlUtil.RemoveAllTag("<p>Hello <b>World</b></p> tail"));
            Assert.Equal("see link now", HtmlUtil.RemoveATag("see <a href=\"x\">link</a> now"));
            Assert.Equal("see link now", HtmlUtil.RemoveATag("see <A HREF=\"x\">link</A> now"));
            Assert.Equal("ac", HtmlUtil.RemoveTag("a<script>x</script>c", "script"));
        }

        [Fact]
        public void HtmlUtilRemoveLoopsKeepTheTextAroundWhatTheyRemove()
        {
            // Each comment is cut and the text between comments is kept; text with no comment
            // comes back as it is.
            Assert.Equal("abdegh", HtmlUtil.RemoveOnlyComment("ab<!--c-->de<!--f-->gh"));
            Assert.Equal("no comment here", HtmlUtil.RemoveOnlyComment("no comment here"));
            Assert.Equal("abcdef", HtmlUtil.RemoveTagUpgrade("ab<style>p{}</style>cd<style>q</style>ef", "style"));
            Assert.Equal("x", HtmlUtil.RemoveTagUpgrade("<style>q</style>x", "style"));
            Assert.Equal("plain", HtmlUtil.RemoveTagUpgrade("plain", "style"));
            // Only the braced body is removed: the header "function f(x)" and the space after the
            // closing brace stay.
            Assert.Equal("var a=1; function f(x) var b=2;", HtmlUtil.RemoveJavascriptFunction("var a=1; function f(x){return x;} var b=2;"));
            Assert.Equal("var a=1;", HtmlUtil.RemoveJavascriptFunction("var a=1;"));
            // Tags not in the list go, so <i>, </i> and <br> are removed while both <b> tags stay.
            Assert.Equal("ab<b>bold</b> and it<br>cd", HtmlUtil.RemoveAllTagExceptTag("ab<b>bold</b> and <i>it</i><br>cd", new[] { "b" }));
            // Each img tag goes but the spaces beside it stay, leaving two spaces before end.
            Assert.Equal("text  end", HtmlUtil.RemoveImgTag("<img src=a><img src=b>text <img src=c> end"));
            Assert.Equal("rest", HtmlUtil.RemoveTagUpgradeRss("<item>a</item>rest", "item"));
        }

        [Fact]
        public void HtmlUtilUnclosedTags()
        {
            // An unclosed script block is dropped up to the end of the text.
            Assert.Equal("a", HtmlUtil.RemoveTag("a<script>x", "script"));
            // A tag left open at the end of the text is dropped.
            Assert.Equal("Hello", HtmlUtil.RemoveAllTag("<p>Hello<b"));
            Assert.Equal("x y", HtmlUtil.RemoveAllTag("x <b>y</b>"));
            Assert.Equal("ab<b>x", HtmlUtil.RemoveAllTagExceptTag("ab<b>x<i", new[] { "b" }));
            Assert.Equal("abcdefgh", HtmlUtil.RemoveTagUpgrade("abcdefgh<style>x", "style"));
            Assert.Equal("<img x", HtmlUtil.RemoveImgTag("<img x"));
            Assert.Equal("ab<img x", HtmlUtil.RemoveImgTag("ab<img x"));
            // An unclosed comment, style or script block runs to the end of the text.
            Assert.Equal("ab", Within(() => HtmlUtil.RemoveOnlyComment("ab<!--x")));
            Assert.Equal("", HtmlUtil.RemoveTagUpgrade("<style>x", "style"));
            // Unlike RemoveTagUpgrade, the RSS variant keeps an unclosed start tag and everything
            // after it.
            Assert.Equal("ab<item>x", HtmlUtil.RemoveTagUpgradeRss("ab<item>x", "item"));
            Assert.Equal("call function now", HtmlUtil.RemoveJavascriptFunction("call function now"));
            // With no '<' before the tag or '>' after it there is nothing to cut.
            Assert.Equal("a -- b -- c", HtmlUtil.RemoveCommentTag("a -- b -- c", "--"));
            // Without a '>' after the second --, the comment stays; with one, the whole <!-- x -->
            // is cut along with its spaces.
            Assert.Equal("a<!-- b -- c", HtmlUtil.RemoveCommentTag("a<!-- b -- c", "--"));
            Assert.Equal("ab", HtmlUtil.RemoveCommentTag("a<!-- x -->b", "--"));
            Assert.Equal("1|2|3|4|5", HtmlUtil.RemoveTagSpace("1|2|3|4|5", "|"));
        }

        [Fact]
        public void EtcUtilConvertsTitlesAndDates()
        {
            // The lt, gt, quot and #39 entities are decoded and the newline becomes a space.
            Assert.Equal("<a> \"q\" 'x' y", EtcUtil.ConvertTitle("&lt;a&gt; &quot;q&quot; &#39;x&#39;\ny"));
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), EtcUtil.GetTodayString());
        }

        [Fact]
        public void FileHandleSavesAndLoads()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            byte[] data = { 1, 2, 3, 0, 255 };
            // Bytes including 0 and 255 must round trip unchanged; once the file is deleted,
            // LoadFile gives null.
            FileHandle.SaveFile(path, data);
            Assert.Equal(data, FileHandle.LoadFile(path));
            System.IO.File.Delete(path);
            Assert.Null(FileHandle.LoadFile(path));
        }
    }
}
