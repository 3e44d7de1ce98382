// Stand-in for the .NET Compact Framework's Microsoft.WindowsCE.Forms, which no registry serves:
// only the LogFont description of a font and the enums that ListBoxControl sets, with their Win32
// values.
namespace Microsoft.WindowsCE.Forms
{
    public enum LogFontWeight
    {
        FW_NORMAL = 400
    }

    public enum LogFontCharSet : byte
    {
        DEFAULT_CHARSET = 1
    }

    public enum LogFontPrecision : byte
    {
        OUT_DEFAULT_PRECIS = 0
    }

    public enum LogFontClipPrecision : byte
    {
        CLIP_DEFAULT_PRECIS = 0
    }

    public enum LogFontQuality : byte
    {
        CLEARTYPE_QUALITY = 5
    }

    public enum LogFontPitchAndFamily : byte
    {
        Variable = 2,
        Roman = 0x10
    }

    public class LogFont
    {
        public int Height;
        public int Width;
        public int Escapement;
        public int Orientation;
        public LogFontWeight Weight;
        public byte Italic;
        public byte Underline;
        public byte StrikeOut;
        public LogFontCharSet CharSet;
        public LogFontPrecision OutPrecision;
        public LogFontClipPrecision ClipPrecision;
        public LogFontQuality Quality;
        public LogFontPitchAndFamily PitchAndFamily;
        public string FaceName;
    }
}
