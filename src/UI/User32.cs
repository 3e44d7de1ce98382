/*
 * Declares coredll.dll window DC calls with int handles; a DC from GetWindowDC is released with
 * ReleaseDC.
 */
using System.Runtime.InteropServices;

namespace MintPadCore.UI
{
    class User32
    {
        [DllImport("coredll.dll")]

        public static extern int GetDesktopWindow();

        [DllImport("coredll.dll")]

        public static extern int GetWindowDC(int hWnd);

        [DllImport("coredll.dll")]

        public static extern int ReleaseDC(int hWnd, int hDC);
    }
}
