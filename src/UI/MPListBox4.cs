/*
 * Draws a scrollable list of text rows into an off-screen bitmap and copies that bitmap to the
 * control. It supports touch-style dragging, flick momentum, spring-back at the ends, and a
 * sideways ticker for a selected row too wide to fit. The mouse handlers turn presses and drags
 * into a selected row and a scroll offset, topPosition. On release they start a worker thread
 * running animation or BackAnimation. Those threads and the ticker thread change topPosition or
 * tickerIndex and queue Draw on the UI thread with BeginInvoke. A new press aborts the thread held
 * in the thread field.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace MintPadCore.UI
{
    public class MPListBox4 : BaseControl
    {
        public List<MPListBoxItem> Items;

        public event EventHandler Select;
        public Font Font = new Font(FontFamily.GenericMonospace, 15, FontStyle.Bold);
        public SolidBrush brush = new SolidBrush(Color.Black);
        public SolidBrush SelectedBackgroundBrush = new SolidBrush(Color.Blue);
        public SolidBrush SelectedForegroundBrush = new SolidBrush(Color.White);
        public SolidBrush BackGroundBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Row i starts at i * 40 in content coordinates, and its text sits ITEM_TOP_MARGIN px
        /// below the row's top.
        /// </summary>
        const int ITEM_HEIGHT = 40;
        
        int ITEM_TOP_MARGIN = 10;
        

        /// <summary>
        /// -1 means no row is selected. A drag sets it to -1, which is how OnMouseUp tells a drag
        /// from a tap.
        /// </summary>
        int selectedIndex = -1;
        int startIndex;
        /// <summary>
        /// Pixels the content is scrolled up. The valid range is 0 to Items.Count * 40 minus the
        /// view height, or 0 if the list is shorter than the view; for 10 rows in a 240 px view the
        /// end is 160. Drags and flicks may leave it outside this range, and the spring-back
        /// returns it.
        /// </summary>
        int topPosition;
        /// <summary>
        /// topPosition at the moment of the press; drag offsets are measured from it together with
        /// mouseDownY.
        /// </summary>
        int startTopPosition;
        int mouseDownX;
        int mouseDownY;
        int mouseMoveX;
        int mouseMoveY;
        DateTime lastMoveTime;
        bool bAnimation;
        int oldMouseMoveX;
        int oldMouseMoveY;
        long moveTick;
        StopWatch sw = new StopWatch();

        Thread thread;

        /// <summary>
        /// Positions of the current press, newest on top: the press point and each accepted drag
        /// step, each with its stopwatch tick.
        /// </summary>
        Stack<MPMousePosition> mouseStack = new Stack<MPMousePosition>();
        public MPListBox4()
        {
            this.Items = new List<MPListBoxItem>();
            this.initialize();
            
        }
        
        void initialize()
        {
            this.BackColor = Color.White;
            // Both threads are created here but not started; the mouse handlers later replace them
            // with new threads that they start.
            thread = new Thread(new ThreadStart(animation));
            this.tickerThread = new Thread(new ThreadStart(ticker));
            // onGraphics draws straight onto the control, and Draw ends by copying the back buffer
            // through it.
            this.onGraphics = this.CreateGraphics();
        }

        /// <summary>
        /// Replaces every row with one built from each string, in order, and redraws. Before the
        /// first paint, Draw does nothing.
        /// </summary>
        public void SetItems(string[] strs)
        {
            this.Items.Clear();
            foreach (string str in strs)
            { 
                this.Items.Add(new MPListBoxItem(str));
            }
            Draw();
        }

        /// <summary>
        /// Scrolls so the chosen row is at the top; index 3 gives topPosition 120. It neither
        /// clamps to the scroll range nor redraws, and -1 scrolls to the top.
        /// </summary>
        public void SetSelectedIndex(int index)
        { 
            this.selectedIndex = index;
            if (this.selectedIndex == -1)
            {
                this.topPosition = 0;
            }
            else
            {
                this.topPosition = selectedIndex * ITEM_HEIGHT;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            this.Items.Clear();
            this.Items = null;

            this.mouseStack.Clear();
            this.mouseStack = null;
            
            // The worker threads are aborted so they stop changing state and queuing draws on a
            // disposed control.
            if (this.thread != null)
            { 
                thread.Abort();
            }
            thread = null;

            if (this.tickerThread != null)
            {
                this.tickerThread.Abort();
            }

            if (this.offGraphics != null)
            { 
                this.offGraphics.Dispose();
            }

            if (this.onGraphics != null)
            { 
                this.onGraphics.Dispose();
            }

            if (this.OffImage != null)
            { 
                this.OffImage.Dispose();
            }

            this.offGraphics = null;
            this.onGraphics = null;
            this.OffImage = null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Maps the press to a row in content coordinates. With topPosition 50 and e.Y 35,
            // mouseY is 85 and the row is 85 / 40 = 2. A press below the last row gives an index
            // past the end, which OnDoubleClick and ticker ignore.
            int mouseY = this.topPosition + e.Y;
            this.selectedIndex = mouseY / ITEM_HEIGHT;
            // A press stops any flick or spring-back at its current offset.
            if (thread != null)
            { 
                thread.Abort();
            }
            this.mouseDownX = e.X;
            this.mouseDownY = e.Y;

            this.mouseMoveX = e.X;
            this.mouseMoveY = e.Y;

            startTopPosition = this.topPosition;
            mouseStack.Clear();
            // Seeds the stack with the press point so a quick flick has a starting point.
            this.mouseStack.Push(new MPMousePosition(e.Y, sw.CurrentTick()));
            if (this.tickerThread != null)
            { 
                this.tickerThread.Abort();
            }
            // The ticker restarts at offset 0 for the pressed row. It returns at once unless that
            // row's text is at least as wide as the view.
            this.tickerIndex = 0;
            this.tickerThread = new Thread(new ThreadStart(this.ticker));
            this.tickerThread.Start();
            this.Draw();
            
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A mouse moving with no button held is no drag.
            if (e.Button == MouseButtons.None)
            {
                return;
            }
            // A move under 10 px from the last accepted position is ignored, so a tap with a
            // slight wobble still counts as a tap and keeps its selection.
            if (Math.Abs(e.Y - this.mouseMoveY) < 10)
            {
                bAnimation = false;
                
                return;
            }
            bAnimation = true; //vertical Animation

            this.mouseStack.Push(new MPMousePosition(e.Y, sw.CurrentTick()));
            this.oldMouseMoveY = this.mouseMoveY;
            this.mouseMoveX = e.X;
            this.mouseMoveY = e.Y;

            // Any real drag drops the selection, and the next lines stop the ticker.
            this.selectedIndex = -1;

            if (this.tickerThread != null)
            { 
                this.tickerThread.Abort();
            }

            int oldTop = this.topPosition;
            // The list follows the finger from the press point: with startTopPosition 80,
            // mouseDownY 200 and e.Y 150, topPosition becomes 130. Nothing clamps it here.
            this.topPosition = this.startTopPosition + this.mouseDownY - e.Y;
            if (oldTop != this.topPosition)
            {
                this.Draw();
            }
            else
            {
                return;
            }
            this.lastMoveTime = DateTime.Now;

            moveTick = sw.CurrentTick();
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A tap with no drag keeps its selection and starts no flick. A list that the press
            // stopped past either end goes back.
            if (this.selectedIndex != -1)
            { 
                if (this.topPosition < 0)
                {
                    this.StartBackAnimation(true);
                }
                else if (this.topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height))
                {
                    this.StartBackAnimation(false);
                }
                return;
            }

            long currentTick = sw.CurrentTick();
            MPMousePosition m = mouseStack.Pop();
            long deltaTick = sw.DeltaTime_ms(currentTick, m.tick);
            // The newest recorded position is more than 100 ms older than the release, so the
            // finger rested before lifting. There is no flick, only a return into range.
            if (deltaTick > 100)
            {
                if (this.topPosition < 0)
                {
                    isTop = true;
                    thread = new Thread(new ThreadStart(this.BackAnimation));
                    thread.Start();
                }
                else if (this.topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height))
                {
                    isTop = false;
                    thread = new Thread(new ThreadStart(this.BackAnimation));
                    thread.Start();
                }
                
                return;
            }
            
            int strokeStartY = m.y;

            // Walks back through older positions. A position within 100 ms of the release and at a
            // different height becomes the stroke start. If the start still equals the release
            // height, the first older point at a different height is taken and the walk stops. For
            // positions 200 (20 ms ago), 230 (60 ms) and 260 (150 ms), with release at 200, the
            // start becomes 230.
            while (this.mouseStack.Count > 0)
            {
                m = this.mouseStack.Pop();
                deltaTick = sw.DeltaTime_ms(currentTick, m.tick);
                if (m.y != e.Y && deltaTick < 100)
                {
                    strokeStartY = m.y;
                }
                else if (deltaTick >= 100 && strokeStartY == e.Y && e.Y != m.y)
                {
                    strokeStartY = m.y;
                    break;
                }
                
            }
            // isUp means the finger ended at or above the stroke start, which increases
            // topPosition just as an upward drag does. In the example above, flingDistance is 30.
            this.isUp = (e.Y <= strokeStartY);
            flingDistance = Math.Abs(e.Y - strokeStartY);

            if (this.thread != null)
            { 
                this.thread.Abort();
            }
            this.thread = new Thread(new ThreadStart(this.animation));
            this.thread.Start();
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // A tap below the last row selects nothing.
            if (this.selectedIndex != -1 && this.selectedIndex < this.Items.Count)
            {
                MPListBoxSelectEventArgs args = new MPListBoxSelectEventArgs();
                args.Index = this.selectedIndex;
                if (this.Select != null)
                {
                    this.Select(this, args);
                }
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The back buffer is made once, at the control's size when it is first painted.
            if (this.OffImage == null)
            {
                OffImage = new Bitmap(this.Width, this.Height);
                this.offGraphics = Graphics.FromImage(OffImage);
            }
            this.Draw();
        }

        /// <summary>
        /// Aborts any running momentum or spring-back thread held in thread, so the new spring-back
        /// replaces it.
        /// </summary>
        void StartBackAnimation(bool isTop)
        { 
            this.isTop = isTop;
            if (this.thread != null)
            { 
                this.thread.Abort();
            }
            this.thread = new Thread(new ThreadStart(this.BackAnimation));
            this.thread.Start();
        }

        /// <summary>
        /// flingDistance and isUp are set before the animation thread starts, and isTop before
        /// BackAnimation runs; the threads read these fields without locks.
        /// </summary>
        int flingDistance;
        bool isTop;
        bool isUp;

        /// <summary>
        /// Flick momentum: 5 px steps with the delay growing as it slows. For flingDistance 60, speed
        /// is 6, giving 23 steps at 40 ms and then a slowdown of steps until the delay passes 150
        /// ms.
        /// </summary>
        void animation()
        {
            // A long stroke drives the delay negative, and it is then clamped: flingDistance 150
            // gives speed 15, 50 steps and a 5 ms delay.
            int speed = flingDistance / 10;
            int count = speed * 3;
            count += 5;
            int delay = 100 - (speed * 10);
            delay = delay < 0 ? 5 : delay;
            // A flick may carry the list up to 100 px past either end before a spring-back takes
            // over.
            int TOP_BOTTOM_ANIMATION_MARGIN = 100;
            for (int i = 0; i < count; i++)
            {
                // Runs on the UI thread. It draws, and if the list is more than 100 px past an
                // end, StartBackAnimation aborts this thread and starts the spring-back.
                this.BeginInvoke(new EventHandler(delegate(object sender, EventArgs e)
                    {
                        Draw();
                        if (topPosition < -TOP_BOTTOM_ANIMATION_MARGIN)
                        {
                            this.StartBackAnimation(true);
                        }

                        else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height) + TOP_BOTTOM_ANIMATION_MARGIN)
                        {
                            this.StartBackAnimation(false);
                        }
                    }));

                topPosition = this.isUp ? topPosition + 5 : topPosition - 5;
                Thread.Sleep(delay);
            }
            // During the slowdown the delay grows 5 ms per step until it passes 150. Starting from
            // 40 ms, that is 22 more steps, at 45 through 150 ms.
            for(;;)
            {
                delay += 5;
                if (delay > 150)
                    break;
                this.BeginInvoke(new EventHandler(delegate(object sender, EventArgs e)
                    {
                        if (topPosition < -TOP_BOTTOM_ANIMATION_MARGIN)
                        {
                            this.StartBackAnimation(true);
                        }

                        else if (topPosition > Math.Max(0, Items.Count * ITEM_HEIGHT - this.Height) + TOP_BOTTOM_ANIMATION_MARGIN)
                        {
                            this.StartBackAnimation(false);
                        }
                        else
                        {
                            Draw();
                        }
                    }));

                topPosition = this.isUp ? topPosition + 5 : topPosition - 5;
                Thread.Sleep(delay);
            }

            // If the momentum leaves the list past an end, the spring-back runs on this same
            // thread.
            if (this.topPosition < 0)
            {
                this.isTop = true;
                this.BackAnimation();
            }
            else if (this.topPosition > Math.Max(0, this.Items.Count * ITEM_HEIGHT - this.OffImage.Height))
            {
                this.isTop = false;
                this.BackAnimation();
            }
        }

        /// <summary>
        /// Moves 5 px per 10 ms back toward the top (0) or the bottom (Items.Count * 40 - view
        /// height, or 0 for a list shorter than the view).
        /// </summary>
        void BackAnimation()
        {
            for (; ; )
            {
                // The bottom limit is recomputed at each step from the back buffer's height.
                int bottom = Math.Max(0, this.Items.Count * ITEM_HEIGHT - this.OffImage.Height);
                if (this.isTop == true)
                {
                    this.topPosition += 5;
                }
                else
                {
                    this.topPosition -= 5;
                }

                this.BeginInvoke(new EventHandler(delegate(object sender, EventArgs e)
                    {
                        Draw();
                    }));

                Thread.Sleep(10);

                // A step that lands within 5 px short of the end is set to exactly 5 px short, so
                // the next step ends on the limit. From -13 the offsets run -8, -3, then -5 and 0;
                // the bottom end works the same way.
                if (this.isTop == true && this.topPosition > -5 && this.topPosition < 0)
                {
                    this.topPosition = -5;
                    continue;
                }
                else if (this.isTop == true && this.topPosition >= 0)
                {
                    break;
                }
                else if (this.isTop == false && this.topPosition > bottom && this.topPosition < bottom + 5)
                {
                    this.topPosition = bottom + 5;
                    continue;
                }
                else if (this.isTop == false && this.topPosition <= bottom)
                {
                    break;
                }
            }
        }

        int tickerIndex;
        Thread tickerThread;
        void ticker()
        {
            // A missing or out-of-range selection ends the ticker at once.
            if (this.selectedIndex < 0 || this.selectedIndex >= this.Items.Count)
            {
                return;
            }

            // Text narrower than the view needs no scrolling.
            if (this.Items[this.selectedIndex].FontWidth < this.OffImage.Width)
            {
                return;
            }
            for (;;)
            {
                if (this.selectedIndex == -1)
                {
                    return;
                }

                // Wraps once the text has moved its full width left. For FontWidth 300, after
                // tickerIndex reaches -310 it resets to 0.
                if (this.tickerIndex * -1 > Items[this.selectedIndex].FontWidth)
                {
                    this.tickerIndex = 0;
                }

                this.BeginInvoke(new EventHandler(delegate(object sender, EventArgs e)
                    {
                        // Runs on the UI thread and aborts the ticker if the control has been
                        // hidden.
                        if (this.Visible == false)
                        {
                            this.tickerThread.Abort();
                        }
                        Draw();
                    }));

                // The text pauses 1 s at its start position, then moves 10 px left every 100 ms.
                Thread.Sleep(this.tickerIndex == 0 ? 1000 : 100);
                this.tickerIndex -= 10;
            }
        }

        /// <summary>
        /// Before the first paint there is no back buffer, and that paint draws the rows.
        /// </summary>
        protected override void Draw()
        {
            if (this.OffImage == null)
            {
                return;
            }
            base.Draw();
            
            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
            {
                this.offGraphics.FillRectangle(backBrush, new Rectangle(0, 0, Width, Height));
            }
            Pen line = new Pen(Color.Gray, 1);
            int position = 0;
            // Turns the scroll offset into the first visible row and its top edge: topPosition 90
            // gives row 2 at y -10. Negative offsets use truncating division, so -50 gives
            // startIndex -1 and position 10, and row 0 is drawn at 50.
            this.startIndex = topPosition / ITEM_HEIGHT;
            position = -(this.topPosition % ITEM_HEIGHT);
            bool isFirst = true;
            for (int i = this.startIndex; i < this.Items.Count; i++)
            {
                // Negative indices only advance position, which leaves blank space above row 0
                // during an overscroll past the top.
                if (i >= 0)
                {
                    this.Items[i].GetBackText(offGraphics, Font, Width); 
                    if (this.selectedIndex == i)
                    {
                        this.offGraphics.FillRectangle(this.SelectedBackgroundBrush, new Rectangle(0, position, Width, ITEM_HEIGHT));
                        // The selected row's text starts at x = tickerIndex, so the ticker slides
                        // it left.
                        this.offGraphics.DrawString(this.Items[i].Text, Font, this.SelectedForegroundBrush, new RectangleF(this.tickerIndex, position + ITEM_TOP_MARGIN, Items[i].FontWidth, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                    }
                    else
                    {
                        this.offGraphics.DrawString(this.Items[i].Text, Font, this.brush, new RectangleF(0, position + ITEM_TOP_MARGIN, Items[i].FontWidth, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                    }

                    // Only the first drawn row gets a line at its top; every row gets one at its
                    // bottom.
                    if (isFirst == true)
                    {
                        isFirst = false;
                        this.offGraphics.DrawLine(line, new Point(0, position), new Point(Width, position));
                    }
                    this.offGraphics.DrawLine(line, new Point(0, position + ITEM_HEIGHT), new Point(Width, position + ITEM_HEIGHT));
                }

                position += ITEM_HEIGHT;
                // Drawing stops once the next row would start below the view.
                if (position > Height)
                {
                    break;
                }
            }
            line.Dispose();
            // The finished frame reaches the screen in a single DrawImage.
            this.onGraphics.DrawImage(this.OffImage, 0, 0);
        }

        /// <summary>
        /// One recorded pointer height together with its stopwatch tick.
        /// </summary>
        private struct MPMousePosition
        {
            public int y; public long tick;
            public MPMousePosition(int y, long tick)
            {
                this.y = y;
                this.tick = tick;
            }
        }
    }
}
