/*
 * Shows a scrollable list of text rows by rendering all of them once into a tall bitmap and then
 * copying a control-sized window of it at the scroll offset. Reset builds that bitmap from Items.
 * OnPaint and Draw both copy the window and paint the picked row over it in blue, and Draw writes
 * straight to a CreateGraphics surface so a drag shows at once. A drag keeps topPosition between 0
 * and the bitmap height less the control height. A release either raises Select or, after a quick
 * drag, starts a fling on a background thread that steps topPosition and posts clamping and
 * drawing to the UI thread through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using MintPadCore.Util;
using System.Threading;

namespace MintPadCore.UI
{
    /// <summary>
    /// Mint Pad 에서 사용되는 우리 나름의 ListBox UserControl
    /// </summary>	
    public class MPListBox2 : UserControl
    {
        private const int ITEM_HEIGHT = 40;
        public List<MPListBoxItem> Items;
        event EventHandler select;

        /// <summary>
        /// UI 상의 아이템이 선택될 때 발생하는 Event 입니다.
        /// </summary>
        public event EventHandler Select
        {
            add { select += value; }
            remove { select -= value; }
        }

        private Font font = new Font(FontFamily.GenericMonospace, 15, FontStyle.Bold);
        private SolidBrush brush = new SolidBrush(Color.Black);
        private SolidBrush selectedBackgroundBrush = new SolidBrush(Color.Blue);
        private SolidBrush selectedForegroundBrush = new SolidBrush(Color.White);
        private SolidBrush backGroundBrush = new SolidBrush(Color.White);

        private int ITEM_TOP_MARGIN = 10;

        int selectedIndex;
        int topPosition;
        int mouseDownX;
        int mouseDownY;
        int mouseMoveX;
        int mouseMoveY;
        /// <summary>
        /// Times each frame in ticks for the 3 ms pacing in OnPaint and Draw.
        /// </summary>
        StopWatch sw = new StopWatch();
        /// <summary>
        /// Holds the rendered rows. It stays null until the first Reset, which OnPaint and Draw
        /// call themselves when it is missing.
        /// </summary>
        Bitmap bufImage;
        Graphics g;
        Graphics onGraphics;

        /// <summary>
        /// Time of the last move that changed the scroll. OnMouseUp compares it with the release
        /// time to tell a fling from a drag that stopped.
        /// </summary>
        DateTime lastMoveTime;

        /// <summary>
        /// Scroll offset at the press. Drags are measured from it, and the fling takes its
        /// direction against it.
        /// </summary>
        int startTopPosition;
        Thread thread;

        internal const float FramesPerSecond = 300f;
        internal const float SecondsPerFrame = 1.0f / FramesPerSecond;

        public MPListBox2()
        {
            Items = new List<MPListBoxItem>();
            this.BackColor = Color.White;
            // The thread is made here but not started. OnMouseDown and OnMouseUp abort it before
            // another one starts.
            thread = new Thread(animation);
            onGraphics = this.CreateGraphics();
        }

        /// <summary>
        /// Prerenders every row into one bitmap as tall as all the items, and at least as tall as
        /// the control. Scrolling then copies a window of it. Call after Items changes.
        /// </summary>
        public void Reset()
        {
            topPosition = 0;
            selectedIndex = -1;

            if (bufImage != null)
            {
                bufImage.Dispose();
                bufImage = null;
                GC.Collect();

            }

            // With no rows, the bitmap is just the control's size filled with the back color, so
            // the window copy still has pixels to read.
            if (Items.Count == 0)
            {
                bufImage = new Bitmap(Width, Height);
                using (Graphics bufGraphics = Graphics.FromImage(bufImage))
                using (SolidBrush backBrush = new SolidBrush(BackColor))
                    bufGraphics.FillRectangle(backBrush, new Rectangle(0, 0, bufImage.Width, bufImage.Height));
            }
            else
            {
                // The bitmap is never shorter than the control. Example: 10 rows make 400 pixels,
                // while 3 rows on a 300-pixel control make 300, blank below the third row.
                bufImage = new Bitmap(Width, Math.Max(Height, Items.Count * ITEM_HEIGHT));
                Graphics bufGraphics = Graphics.FromImage(bufImage);
                SolidBrush backBrush = new SolidBrush(BackColor);
                Pen line = new Pen(Color.Gray, 1);
                bufGraphics.FillRectangle(backBrush, new Rectangle(0, 0, bufImage.Width, bufImage.Height));
                int y = 0;
                for (int index = 0; index < Items.Count; index++)
                {
                    y = index * ITEM_HEIGHT;
                    // Rows are drawn unpicked here. The picked row is painted over on each frame,
                    // so a new pick needs no Reset.
                    bufGraphics.DrawString(Items[index].Text, font, brush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                    bufGraphics.DrawLine(line, 0, y + ITEM_HEIGHT, Width, y + ITEM_HEIGHT);
                }
                line.Dispose();
                backBrush.Dispose();
                bufGraphics.Dispose();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            long t1 = sw.CurrentTick();

            base.OnPaint(e);
            
            if (bufImage == null)
                Reset();
            Graphics g = e.Graphics;
            // Copies the bitmap's rows from topPosition to topPosition + Height over the whole
            // control.
            g.DrawImage(bufImage, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, topPosition, this.Width, this.Height), GraphicsUnit.Pixel);

                if (selectedIndex != -1)
                {
                    // y is the picked row's top on screen, and it is negative when the row is
                    // partly scrolled off. A pick below the last row gets the blue band but no
                    // text.
                    int y = selectedIndex * ITEM_HEIGHT - topPosition;
                    g.FillRectangle(selectedBackgroundBrush, new Rectangle(0, y, Width, ITEM_HEIGHT));
                    if (selectedIndex < Items.Count)
                    {
                        g.DrawString(Items[selectedIndex].Text, font, selectedForegroundBrush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                    }
                }

            // Pending messages are processed here, so input handlers can run before this paint
            // returns.
            Application.DoEvents();

            long t2 = sw.CurrentTick();

            long dt_ms = sw.DeltaTime_ms(t2, t1);

            // If the frame took 3 ms or less, this waits until 3 ms have passed since t1, still
            // processing messages. Frames therefore come no faster than about one per 3 ms.
            long minimumInterval = 3;
            if (dt_ms <= minimumInterval)
            {
                while (sw.DeltaTime_ms(sw.CurrentTick(), t1) < minimumInterval)
                {
                    Thread.Sleep(0);
                    Application.DoEvents();
                }
            }

            Application.DoEvents();
        }

        /// <summary>
        /// The screen Graphics is made again at the new size: one made before keeps drawing within
        /// the size the control had then.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (onGraphics != null)
            {
                onGraphics.Dispose();
                onGraphics = this.CreateGraphics();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);


            int position = topPosition + e.Y;

            // Example: topPosition 50 and a press at Y 75 pick row (50 + 75) / 40 = 3. The index
            // may be past the last row.
            selectedIndex = position / ITEM_HEIGHT;
            
            mouseDownX = e.X;
            mouseDownY = e.Y;
            mouseMoveX = e.X;
            mouseMoveY = e.Y;

            // A press stops a running fling so that it does not keep scrolling under the finger.
            if (thread != null)
                thread.Abort();
            startTopPosition = topPosition;
            Draw();
            
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            
            base.OnMouseMove(e);
            // A mouse moving with no button held is no drag.
            if (e.Button == MouseButtons.None)
                return;

            // Moves of under 5 pixels from the last accepted move leave the pick standing.
            if (Math.Abs(e.Y - mouseMoveY) < 5)
                return;

            mouseMoveX = e.X;
            mouseMoveY = e.Y;
            selectedIndex = -1;
            int oldPos = topPosition;
            // Offset from the press. Example: scroll 0, a press at Y 200 and the pointer at 150
            // give 50.
            topPosition = startTopPosition + mouseDownY - e.Y;
            // The offset is clamped to the range 0 to the bitmap height less the control height.
            // Example: 10 rows (400 pixels) in a 300-pixel control give 0 to 100.
            if (topPosition < 0)
            {
                topPosition = 0;
            }
            else if ((topPosition > bufImage.Height - this.Height))
            {
                topPosition = bufImage.Height - this.Height;
            }

            // A move held at an end draws nothing and does not refresh lastMoveTime.
            if (oldPos == topPosition)
                return;

            Draw();
            lastMoveTime = DateTime.Now;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            
            base.OnMouseUp(e);

            // A tap below the last row selects nothing.
            if (selectedIndex != -1 && selectedIndex < Items.Count)
            {
                MPListBoxSelectEventArgs args = new MPListBoxSelectEventArgs();
                args.Index = selectedIndex;
                // Handlers cast the EventArgs to MPListBoxSelectEventArgs to read Index.
                if (select != null) select(this, args);
            }
            else
            {
                // A fling starts only when the release follows the last move within 50 ms.
                if ((DateTime.Now - lastMoveTime).TotalMilliseconds > 50)
                    return;
                if (thread != null)
                    thread.Abort();
                // A new thread is made for each fling, since a Thread object can be started only
                // once.
                thread = new Thread(animation);
                thread.Start();
            }

            

        }

        public void SetItems(string[] strs)
        {
            Items.Clear();
            foreach (string str in strs)
            {
                Items.Add(new MPListBoxItem(str));
            }

            // Reset rebuilds the bitmap and clears the scroll and the pick, and Draw then shows
            // the new rows at once.
            Reset();
            Draw();
        }

        private void animation()
        {
            // First phase: up to 10 steps of 10 pixels, one every 10 ms, continuing away from
            // startTopPosition in the drag's direction. It ends at once if the scroll is back at
            // the press offset.
            for (int i = 0; i < 10; i++)
            {
                if (topPosition > startTopPosition)
                    topPosition += 10;
                else if (topPosition < startTopPosition)
                    topPosition -= 10;
                else
                    return;
                Thread.Sleep(10);
                // Clamping runs on the UI thread just before each draw, so this thread can step
                // past an end before the value is pulled back.
                this.BeginInvoke(new EventHandler((object sender, EventArgs e) =>
                {
                    if (topPosition < 0)
                    {
                        topPosition = 0;
                    }
                    else if ((topPosition > bufImage.Height - this.Height))
                    {
                        topPosition = bufImage.Height - this.Height;
                    }
                    Draw();

                }));
            }

            // Second phase: 25 steps of 5 pixels that slow down. The first ten wait 10 ms each,
            // and the rest wait 10 + i * 5 ms, from 60 ms at i 10 to 130 ms at i 24. Together with
            // the first phase, the fling moves at most 100 + 125 = 225 pixels before clamping.
            for (int i = 0; i < 25; i++)
            {
                if (topPosition > startTopPosition)
                    topPosition += 5;
                else
                    topPosition -= 5;
                
                
                this.BeginInvoke(new EventHandler((object sender, EventArgs e) =>
                {
                    if (topPosition < 0)
                    {
                        topPosition = 0;
                    }
                    else if ((topPosition > bufImage.Height - this.Height))
                    {
                        topPosition = bufImage.Height - this.Height;
                    }
                    Draw();

                }));
                if (i < 10)
                    Thread.Sleep(10);
                else
                    Thread.Sleep(10 + i * 5);
            }
        }

        /// <summary>
        /// Paints the current window and the pick straight to the screen, without waiting for a
        /// paint message, and uses the same 3 ms pacing as OnPaint.
        /// </summary>
        private void Draw()
        {
            
            long t1 = sw.CurrentTick();

            if (bufImage == null)
                Reset();
            onGraphics.DrawImage(bufImage, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, topPosition, this.Width, this.Height), GraphicsUnit.Pixel);
            if (selectedIndex != -1)
            {
                int y = selectedIndex * ITEM_HEIGHT - topPosition;
                onGraphics.FillRectangle(selectedBackgroundBrush, new Rectangle(0, y, Width, ITEM_HEIGHT));
                if (selectedIndex < Items.Count)
                {
                    onGraphics.DrawString(Items[selectedIndex].Text, font, selectedForegroundBrush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                }
            }

            Application.DoEvents();

            long t2 = sw.CurrentTick();

            long dt_ms = sw.DeltaTime_ms(t2, t1);

            long minimumInterval = 3;
            if (dt_ms <= minimumInterval)
            {
                while (sw.DeltaTime_ms(sw.CurrentTick(), t1) < minimumInterval)
                {
                    Thread.Sleep(0);
                    Application.DoEvents();
                }
            }

            Application.DoEvents();
        }
    }
}
