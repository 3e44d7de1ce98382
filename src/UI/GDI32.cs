/*
 * Declares GDI functions from coredll.dll with every handle typed as int. Capture calls DeleteDC
 * from here to free the display DC it creates. A DC from CreateCompatibleDC is likewise released
 * with DeleteDC, and bitmaps with DeleteObject.
 */
using System.Runtime.InteropServices;

namespace MintPadCore.UI
{
    class GDI32
    {
        [DllImport("coredll.dll")]
        public static extern bool BitBlt(int hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, int hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("coredll.dll")]
        public static extern int CreateCompatibleBitmap(int hdc, int nWidth, int nHeight);

        [DllImport("coredll.dll")]
        public static extern int CreateCompatibleDC(int hdc);

        [DllImport("coredll.dll")]
        public static extern bool DeleteDC(int hdc);

        [DllImport("coredll.dll")]
        public static extern bool DeleteObject(int hObject);

        [DllImport("coredll.dll")]
        public static extern int GetDeviceCaps(int hdc, int nIndex);

        [DllImport("coredll.dll")]
        public static extern int SelectObject(int hdc, int hgdiobj);
    }
}
