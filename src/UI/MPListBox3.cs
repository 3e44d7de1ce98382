/*
 * Shows a scrollable list of text rows that can be dragged past either end and flung. It draws
 * only the visible rows into a control-sized back buffer and copies that buffer to the screen. A
 * press picks a row, and a drag of 10 or more pixels moves topPosition with no limits and records
 * each move with its tick. On release, the list either springs back from an overscroll or measures
 * the last 100 ms of movement and starts a fling. The fling and the spring-back run on a
 * background thread that changes topPosition and posts Draw to the UI thread with BeginInvoke, and
 * Select fires on a double click on a row.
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
    public class MPListBox3 : UserControl
    {
        /// <summary>
        /// One drag sample: the pointer's Y and the StopWatch tick at which it was taken.
        /// </summary>
        private struct MousePosition
        {
            public int y;
            public long tick;
            public MousePosition(int y, long tick)
            {
                this.y = y;
                this.tick = tick;
            }
        }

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

        int startIndex;
        int selectedIndex;
        /// <summary>
        /// Scroll offset in pixels. A negative value shows blank space above row 0, and a value
        /// past the last row shows blank space below.
        /// </summary>
        int topPosition;
        int startTopPosition;
        int mouseDownX;
        int mouseDownY;
        int mouseMoveX;
        int mouseMoveY;
        StopWatch sw = new StopWatch();
        Bitmap bufImage;
        /// <summary>
        /// onGraphics draws to the screen, and offGraphics draws into bufImage.
        /// </summary>
        Graphics onGraphics;
        Graphics offGraphics;

        DateTime lastMoveTime;

        bool bAnimation = false;
        int oldMouseMoveX;
        int oldMouseMoveY;
        long moveTick = 0;
        /// <summary>
        /// Drag samples with the newest on top. OnMouseDown starts the stack with the press sample.
        /// </summary>
        Stack<MousePosition> mouseStack = new Stack<MousePosition>();
        

        Thread thread;

        public MPListBox3()
        {            
            
            
            Items = new List<MPListBoxItem>();
            this.BackColor = Color.White;
            // The thread is made here but not started. Each press aborts the current thread, and
            // each animation gets a new one.
            thread = new Thread(animation);
            onGraphics = CreateGraphics();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            int position = topPosition + e.Y;

            // Picks the row under the press from its position in the whole list. Example:
            // topPosition 50 and Y 75 give 125 / 40 = 3. The index may be past the last row.
            selectedIndex = position / ITEM_HEIGHT;

            // A press stops a running fling or spring-back.
            if (thread != null)
                thread.Abort();

            mouseDownX = e.X;
            mouseDownY = e.Y;
            mouseMoveX = e.X;
            mouseMoveY = e.Y;
            startTopPosition = topPosition;
            mouseStack.Clear();
            mouseStack.Push(new MousePosition(e.Y, sw.CurrentTick()));
            Draw();
        }

        /// <summary>
        /// A running fling or bounce is stopped, since it draws through this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (thread != null)
                thread.Abort();
            base.Dispose(disposing);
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
                onGraphics = CreateGraphics();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A mouse moving with no button held is no drag.
            if (e.Button == MouseButtons.None)
                return;

            // Moves of under 10 pixels from the last accepted move keep the pick and add no
            // sample.
            if (Math.Abs(e.Y - mouseMoveY) < 10)
            {
                bAnimation = false;
                return;
            }

            bAnimation = true;
            mouseStack.Push(new MousePosition(e.Y, sw.CurrentTick()));
            oldMouseMoveY = mouseMoveY;
            mouseMoveX = e.X;
            mouseMoveY = e.Y;
            selectedIndex = -1;

            int oldPos = topPosition;

            // The offset is not clamped, so the list follows the finger past either end and the
            // release brings it back.
            topPosition = startTopPosition + mouseDownY - e.Y;
            if (oldPos == topPosition)
                return;

            Draw();

            lastMoveTime = DateTime.Now;
            moveTick = sw.CurrentTick();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // A tap below the last row selects nothing.
            if (selectedIndex != -1 && selectedIndex < Items.Count)
            {
                MPListBoxSelectEventArgs args = new MPListBoxSelectEventArgs();
                args.Index = selectedIndex;
                if (select != null) select(this, args);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // A tap that never became a drag leaves the row selected and starts no fling. A list
            // that the press stopped past either end goes back.
            if (selectedIndex != -1)
            {
                //선택된 아이템이라면
                if (topPosition < 0)
                    StartBackAnimation(true);
                else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height))
                    StartBackAnimation(false);
                return;
            }



            long t2 = sw.CurrentTick();
            // If the newest sample is over 100 ms old, the finger rested before lifting and there
            // is no fling. Only an overscrolled list springs back.
            long dt_ms = sw.DeltaTime_ms(t2, mouseStack.Pop().tick);
            if (dt_ms > 100)
            {
                if ( topPosition < 0)
                {
                    isTop = true;
                    thread = new Thread(BackAnimation);
                    thread.Start();
                    return;
                }
                else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height))
                {
                    isTop = false;
                    thread = new Thread(BackAnimation);
                    thread.Start();
                    return;
                }
                return;
            }
            // Ends holding the Y of the oldest sample within the last 100 ms, so the fling
            // distance covers that window; the newest sample, popped above, is where it starts.
            int oldMouseMoveY = mouseMoveY;
            while(mouseStack.Count > 0)
            {
                MousePosition pos = mouseStack.Pop();
                dt_ms = sw.DeltaTime_ms(t2, pos.tick);
                if (dt_ms >= 100)
                    break;
                oldMouseMoveY = pos.y;
            }

            // Example: samples at Y 300 (120 ms ago), 260 (80 ms ago), 220 (40 ms ago) and 200
            // (newest, popped before the loop) leave oldMouseMoveY at 260. With the last move at
            // 200, isUp is true and topPosition will grow, and a release at 200 gives
            // flingDistance 60.
            isUp = mouseMoveY <= oldMouseMoveY;
            flingDistance = Math.Abs(e.Y - oldMouseMoveY);

            if (thread != null)
                thread.Abort();

            thread = new Thread(animation);
            thread.Start();
        }

        /// <summary>
        /// OnMouseUp and StartBackAnimation set these before starting the thread that reads them.
        /// </summary>
        int flingDistance = 0;
        bool isTop = false;
        bool isUp = false;
        /// <summary>
        /// Replaces the rows and draws at once. topPosition and selectedIndex are kept as they are.
        /// </summary>
        public void SetItems(string[] strs)
        {
            Items.Clear();
            foreach (string str in strs)
            {
                Items.Add(new MPListBoxItem(str));
            }

            Draw();
        }

        /// <summary>
        /// Aborts any running animation and starts a new thread that springs the list back, toward
        /// the top when isTop is true and toward the bottom otherwise.
        /// </summary>
        private void StartBackAnimation(bool isTop)
        {
            this.isTop = isTop;
                if (thread != null)
                    thread.Abort();

                thread = new Thread(BackAnimation);
                thread.Start();
        }

        private void animation()
        {
            // A faster flick gives more steps with shorter waits. Example: flingDistance 60 gives
            // speed 6, which means 23 steps of 5 pixels with 90 ms waits. A flingDistance of 200
            // gives speed 20 and 65 steps, and its negative interval is replaced by 5 ms.
            int speed = flingDistance / 10;
            int cnt = speed * 3;
            cnt += 5;
            int ms_interval = 150 - (speed * 10);
            ms_interval = ms_interval < 0 ? 5 : ms_interval;
            // How far past either end a fling may carry the list before it is turned back.
            int TOP_BOTTOM_ANIMATION_MARGIN = (100);
            for (int i = 0; i < cnt; i++)
            {
                this.BeginInvoke(new EventHandler((object sender, EventArgs e) =>
                {
                    Draw();

                    //위아래 TOP_BOTTOM_ANIMATION_MARGIN만큼 더 이동할 수 있게
                    if (topPosition < -TOP_BOTTOM_ANIMATION_MARGIN)
                    {
                        StartBackAnimation(true);
                        return;
                    }

                    else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height) + TOP_BOTTOM_ANIMATION_MARGIN)
                    {
                        StartBackAnimation(false);
                    }
                }));
                // The thread moves the offset right after posting, so a posted Draw shows whatever
                // value it finds when it runs.
                topPosition = isUp ? topPosition + 5 : topPosition - 5;
                Thread.Sleep(ms_interval);
            }

            // Slowing phase: 5-pixel steps with the wait growing by 5 ms each step until it passes
            // 150 ms. Starting from 90 ms, this adds 12 steps.
            while (true)
            {
                ms_interval += 5;
                if (ms_interval > 150)
                    break;
                this.BeginInvoke(new EventHandler((object sender, EventArgs e) =>
                {
                    //위아래 TOP_BOTTOM_ANIMATION_MARGIN만큼 더 이동할 수 있게
                    if (topPosition < -TOP_BOTTOM_ANIMATION_MARGIN)
                    {
                        StartBackAnimation(true);
                        return;
                    }

                    else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height) + TOP_BOTTOM_ANIMATION_MARGIN)
                    {
                        StartBackAnimation(false);
                        return;
                    }
                    Draw();
                }));
                topPosition = isUp ? topPosition + 5 : topPosition - 5;
                Thread.Sleep(ms_interval);
            }
            // A fling that stops inside the overscroll margin springs back on this same thread.
            // The bottom test here uses the back buffer height, which is the control height at the
            // first paint.
            if (topPosition < 0)
            {
                isTop = true;
                BackAnimation();
                return;
            }

            else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - bufImage.Height))
            {
                isTop = false;
                BackAnimation();
                return;
            }
            
        }

        /// <summary>
        /// Moves 5 pixels per 10 ms toward the nearer end. Near the target the offset is set one
        /// step short, so the next step lands on it exactly and the loop stops. The bottom end of
        /// a list shorter than the control is its top.
        /// </summary>
        private void BackAnimation()
        {
            while (true)
            {
                int bottom = Math.Max(0, Items.Count * ITEM_HEIGHT - bufImage.Height);
                if (isTop)
                {
                    topPosition += 5;
                }
                else
                {
                    topPosition -= 5;
                }
                this.BeginInvoke(new EventHandler((object sender, EventArgs e) =>
                {
                    Draw();
                }));
                Thread.Sleep(10);

                // Example moving toward the top from -12: the steps give -7, then -2. -2 is set to
                // -5, and the next step lands on 0 and stops the loop.
                if (isTop && topPosition > -5 && topPosition < 0)
                {
                    topPosition = -5;
                }
                else if (isTop && topPosition >= 0)
                {
                    break;
                }
                else if (!isTop && topPosition > bottom && topPosition < bottom + 5)
                {
                    topPosition = bottom + 5;
                }
                else if (!isTop && topPosition <= bottom)
                {
                    break;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            


            if (bufImage == null)
            {
                // Made once, at the size the control has at its first paint.
                bufImage = new Bitmap(this.Width, this.Height);
                offGraphics = Graphics.FromImage(bufImage);
            }

            Draw();
        }

        /// <summary>
        /// Draws the visible rows into the back buffer and copies it to the screen. A negative
        /// offset shows blank space above row 0, because rows with negative indexes are skipped,
        /// each moving the drawing position down by a row.
        /// Before the first paint there is no back buffer, and that paint draws the rows.
        /// </summary>
        private void Draw()
        {
            if (offGraphics == null)
                return;
            using (SolidBrush backBrush = new SolidBrush(BackColor))
                offGraphics.FillRectangle(backBrush, new Rectangle(0, 0, Width, Height));
            Pen line = new Pen(Color.Gray, 1);

            int y = 0;
            // Integer division and remainder truncate toward zero. Example: topPosition -50 gives
            // startIndex -1 and y 10. Row -1 is skipped, which moves y to 50, so row 0 starts 50
            // pixels down.
            startIndex = topPosition / ITEM_HEIGHT;
            y = -(topPosition % ITEM_HEIGHT);
            bool first = true;
            for (int index = startIndex; index < Items.Count; index++)
            {
                if (index < 0)
                {
                    y += ITEM_HEIGHT;
                    continue;
                }
                if (selectedIndex == index)
                {
                    offGraphics.FillRectangle(selectedBackgroundBrush, new Rectangle(0, y, Width, ITEM_HEIGHT));
                    offGraphics.DrawString(Items[index].Text, font, selectedForegroundBrush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                }
                else
                {
                    offGraphics.DrawString(Items[index].Text, font, brush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                }

                // The first drawn row also gets a line along its top edge.
                if (first)
                {
                    first = false;
                    offGraphics.DrawLine(line, 0, y, Width, y);
                }

                offGraphics.DrawLine(line, 0, y + ITEM_HEIGHT, Width, y + ITEM_HEIGHT);

                y += ITEM_HEIGHT;
                // Stops once the next row would start below the control.
                if (y > Height)
                    break;

            }
            line.Dispose();

            // Copies the whole buffer to the screen in one call.
            onGraphics.DrawImage(bufImage, 0, 0);
        }
    }
}
