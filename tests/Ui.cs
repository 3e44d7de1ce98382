using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MintPadCore.Tests
{
    /// <summary>
    /// Pumps the test thread's message queue, so timers and BeginInvoke calls run.
    /// </summary>
    static class Ui
    {
        public static void Pump(int ms)
        {
            WaitUntil(() => false, ms);
        }

        public static bool WaitUntil(Func<bool> done, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > ms)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }
    }
}
