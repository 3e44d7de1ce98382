using System.Runtime.InteropServices;

namespace MintPadCore.UI
{
    public enum ACBlendOptions : byte
    {
        AC_SRC_OVER = 0
    }

    public enum ACBlendFlags : byte
    {
        KDY0 = 0
    }

    /// <summary>
    /// The 4-byte BLENDFUNCTION that AlphaBlend takes by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BlendFunction
    {
        public ACBlendOptions BlendOp;
        public ACBlendFlags BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }
}
