using System;

namespace MintPadCore.Util
{
    public class Platform
    {
        /// <summary>
        /// True only on desktop Windows; false on the device and under Mono on Linux.
        /// </summary>
        public static bool IsDesktopWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }
    }
}
