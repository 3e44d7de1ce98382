/*
 * Copies screen pixels into new Bitmap objects with the coredll.dll BitBlt call. One overload
 * grabs a fixed region of the whole display, and the other grabs a rectangle from a given Graphics
 * surface. Both borrow the new bitmap's device context from a Graphics object, blit into it, and
 * release it before disposing that Graphics.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MintPadCore.UI
{
    public class Capture
    {
        /// <summary>
        /// Raster operation that copies source pixels unchanged onto the destination.
        /// </summary>
        const int SRCCOPY = 0xCC0020; /* dest = source */

        [DllImport("coredll.dll")]
        public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        [DllImport("coredll.dll")]
        public static extern int CreateDC(string s, IntPtr a, IntPtr b, IntPtr c);

        public static Bitmap DoCapture()
        {
            // Only the area at the display's top-left corner, from (0, 0), is copied.
            Rectangle r = new Rectangle(0, 0, 320, 240); //앱의 해상도 (캡쳐할 영역)

            //결국 전체 화면에 대한 DC를 우선 생성하는 것.
            int hdcSrc = CreateDC("DISPLAY", IntPtr.Zero, IntPtr.Zero, IntPtr.Zero); //원본 DC를 생성 한다.
            Bitmap captureBitmap = new Bitmap(r.Width, r.Height);

            Graphics g = Graphics.FromImage(captureBitmap);

            IntPtr hdcDest = g.GetHdc();
            //일단 Bitmap위에 원본 영역을 제대로 된 위치에 그려 주고,
            BitBlt(hdcDest, 0, 0, r.Width, r.Height, new System.IntPtr(hdcSrc), r.Left, r.Top, SRCCOPY); 
            g.ReleaseHdc(hdcDest);
            g.Dispose();
            // The display DC made by CreateDC is freed here, and the caller owns the returned
            // bitmap.
            GDI32.DeleteDC(hdcSrc);
            return captureBitmap;
        }

        public static Bitmap DoCapture(Graphics g, Rectangle rect)
        {
            Bitmap captureBitmap = new Bitmap(rect.Width, rect.Height);

            Graphics captureGraphics = Graphics.FromImage(captureBitmap);

            //원본 에서 출력될 Graphics
            IntPtr dcSrc = g.GetHdc();
            IntPtr dcDest = captureGraphics.GetHdc();
            BitBlt(dcDest, 0, 0, rect.Width, rect.Height, dcSrc, rect.Left, rect.Top, SRCCOPY);
            // g stays owned by the caller and only gets its DC back. captureGraphics was made
            // here, so it is disposed.
            g.ReleaseHdc(dcSrc);
            captureGraphics.ReleaseHdc(dcDest);
            captureGraphics.Dispose();
            return captureBitmap;
        }
    }
}
