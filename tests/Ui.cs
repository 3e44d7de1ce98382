using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MintPadCore.UI;

namespace MintPadCore.Tests
{
    /// <summary>
    /// A pad screen at (0,0), 320x240, with BaseForm's protected calls opened to the tests.
    /// </summary>
    class PadForm : BaseForm
    {
        public int Ticks;

        public PadForm()
        {
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(0, 0, 320, 240);
        }

        public void Current(Panel p) { SetCurrentPanel(p); }
        public void Slide(Panel o, Panel n, ChangeMethod m) { PlayAnimation(o, n, m); }
        public void Show_Loading() { ShowLoading(); }
        public void Hide_Loading() { HideLoading(); }

        protected override void myTimer_Tick(object sender, EventArgs e)
        {
            Ticks++;
        }
    }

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
