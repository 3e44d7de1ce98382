/*
 * Declares coredll.dll calls for alpha-blending one DC onto another with a BlendFunction, reading
 * the calling thread's last error code, querying device capabilities, and setting the cursor.
 */
using System;
using System.Runtime.InteropServices;

namespace MintPadCore.UI
{ 
    public class PlatformAPIs
    {
        [DllImport("coredll.dll")]
        public static extern int AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction);
        
        [DllImport("coredll.dll")]
        public static extern int GetLastError();
        
        [DllImport("coredll.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("coredll.dll")]
        public static extern IntPtr SetCursor(System.IntPtr p);
    }
}
