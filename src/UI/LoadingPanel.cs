/*
 * Shows a small yellow panel with a caption that gains one dot per tick. ThreadRun is meant to run
 * on its own thread. It appends to the shared caption and queues Draw on the UI thread with
 * BeginInvoke. OnPaint calls the same Draw, which writes through the Graphics made once in the
 * constructor rather than the one passed to the paint event.
 */
using System;
using System.Threading;

namespace MintPadCore.UI
{
    public class LoadingPanel : System.Windows.Forms.Control
    {
        System.Drawing.Graphics g;
        public LoadingPanel()
        {
            this.Size = new System.Drawing.Size(150, 60);
            this.Location = new System.Drawing.Point(85, 90);
            this.BackColor = System.Drawing.Color.Yellow;
            // Kept for the control's lifetime, so both the paint path and the thread path draw
            // through this one object.
            g = this.CreateGraphics();
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw();
        }

        string str = "로딩중";
        /// <summary>
        /// Loops until the thread is aborted, redrawing every 100 ms with one more dot each time.
        /// </summary>
        public void ThreadRun()
        {
            for (;;)
            {
                // The draw is only queued, so it may run after more dots have been added and shows
                // whatever str holds by then.
                this.BeginInvoke(new EventHandler(delegate(object sender, EventArgs e)
                    {
                        Draw();
                    }));
                str += ".";
                Thread.Sleep(100);
            }
        }

        void Draw()
        {
            using (System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 10, System.Drawing.FontStyle.Bold))
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
                this.g.DrawString(str,
                   font,
                   brush,
                   new System.Drawing.RectangleF(0, 0, this.Width, this.Height));
        }
    }
}
