using System;
using MintPadCore.Util;
using Xunit;

namespace MintPadCore.Tests
{
    public class TextTests
    {
        [Fact]
        public void StringUtilPadsTwoDigitsAndEncodesEveryByte()
        {
            Assert.Equal("07", StringUtil.GetFixStringByInt(2, 7));
            Assert.Equal("12", StringUtil.GetFixStringByInt(2, 12));
            Assert.Equal("7", StringUtil.GetFixStringByInt(3, 7));
            Assert.Equal("%61%20%62", StringUtil.GetURLString("a b"));
        }

        [Fact]
        public void RemoveTagPairIncludeContentDropsPairsInAnyCaseAndKeepsTheTail()
        {
            Assert.Equal("xz", StringUtilLevelTwo.RemoveTagPairIncludeContent("x<b>y</b>z", "b"));
            Assert.Equal("ac", StringUtilLevelTwo.RemoveTagPairIncludeContent("a<B>b</B>c", "b"));
            // An unclosed start tag is kept as it is.
            Assert.Equal("hello<b>y", StringUtilLevelTwo.RemoveTagPairIncludeContent("hello<b>y", "b"));
        }

        [Theory]
        [InlineData("<a href=\"x y\" id=1>")]
        [InlineData("<a href='x y' id=1>")]
        [InlineData("<a href=x id=1>")]
        [InlineData("<a HREF=\"x y\" id=1>")]
        public void RemoveAttributeStripsEachQuoting(string html)
        {
            Assert.Equal("<a  id=1>", StringUtilLevelTwo.RemoveAttribute(html, "href"));
        }

        [Fact]
        public void HtmlUtilStripsTags()
        {
            Assert.Equal("Hello World tail", HtmlUtil.RemoveAllTag("<p>Hello <b>World</b></p> tail"));
            Assert.Equal("see link now", HtmlUtil.RemoveATag("see <a href=\"x\">link</a> now"));
            Assert.Equal("see link now", HtmlUtil.RemoveATag("see <A HREF=\"x\">link</A> now"));
            Assert.Equal("ac", HtmlUtil.RemoveTag("a<script>x</script>c", "script"));
        }

        [Fact]
        public void HtmlUtilUnclosedTags()
        {
            Assert.Equal("a", HtmlUtil.RemoveTag("a<script>x", "script"));
            Assert.Equal("Hello", HtmlUtil.RemoveAllTag("<p>Hello<b"));
            Assert.Equal("x y", HtmlUtil.RemoveAllTag("x <b>y</b>"));
        }

        [Fact]
        public void EtcUtilConvertsTitlesAndDates()
        {
            Assert.Equal("<a> \"q\" 'x' y", EtcUtil.ConvertTitle("&lt;a&gt; &quot;q&quot; &#39;x&#39;\ny"));
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), EtcUtil.GetTodayString());
        }

        [Fact]
        public void FileHandleSavesAndLoads()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            byte[] data = { 1, 2, 3, 0, 255 };
            FileHandle.SaveFile(path, data);
            Assert.Equal(data, FileHandle.LoadFile(path));
            System.IO.File.Delete(path);
            Assert.Null(FileHandle.LoadFile(path));
        }
    }
}
