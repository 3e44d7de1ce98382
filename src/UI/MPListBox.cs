/*
 * Draws a scrollable list of text rows straight onto the control and lets the user drag it with
 * the pointer. Each row is ITEM_HEIGHT pixels tall, and topPosition holds how many pixels of the
 * list are scrolled off the top. A press picks the row under the pointer, and a drag of 5 or more
 * pixels moves topPosition and drops the pick. The release raises Select with the picked index.
 * Each change only invalidates, and OnPaint redraws the visible rows from topPosition.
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
    public class MPListBox : UserControl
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

        /// <summary>
        /// Index of the first visible row. Each paint sets it and OnMouseDown reads it, so a press
        /// is mapped through the scroll state of the last paint.
        /// </summary>
        int startIndex;
        /// <summary>
        /// Row picked by the last press, or -1 when none is picked, which includes after a drag
        /// starts.
        /// </summary>
        int selectedIndex;
        int topPosition;
        int mouseDownX;
        int mouseDownY;
        int mouseMoveX;
        int mouseMoveY;
        int startTopPosition;

        Thread thread;

        public MPListBox()
        {
            Items = new List<MPListBoxItem>();
            startIndex = -1;
            topPosition = 0;
            selectedIndex = -1;
            this.BackColor = Color.White;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (SolidBrush backBrush = new SolidBrush(BackColor))
                g.FillRectangle(backBrush, new Rectangle(0, 0, Width, Height));
            if (startIndex == -1 && Items.Count != 0)
            {
                startIndex = 0;
            }
            int y = 0;
            // Example: topPosition 50 gives startIndex 1 and y -10, so only the lower 30 pixels of
            // row 1 show, at the top.
            startIndex = topPosition / ITEM_HEIGHT;
            y = -(topPosition % ITEM_HEIGHT);

            for (int index = startIndex; index < Items.Count; index++)
            {
                if (selectedIndex == index)
                {
                    g.FillRectangle(selectedBackgroundBrush, new Rectangle(0, y, Width, ITEM_HEIGHT));
                    g.DrawString(Items[index].Text, font, selectedForegroundBrush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                }
                else
                {
                    g.DrawString(Items[index].Text, font, brush, new RectangleF(0, y + ITEM_TOP_MARGIN, Width, ITEM_HEIGHT - ITEM_TOP_MARGIN));
                }

                using (Pen line = new Pen(Color.Gray, 1))
                    g.DrawLine(line, 0, y + ITEM_HEIGHT, Width, y + ITEM_HEIGHT);

                y += ITEM_HEIGHT;
                // Stops once the next row would start below the control, so rows further down are
                // not drawn.
                if (y > Height)
                    return;

            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // diff is how much of the first visible row is hidden. With topPosition 50 (diff 10,
            // startIndex 1), a press at Y 25 falls in the 30 visible pixels and picks row 1. A
            // press at Y 75 gives (75 - 30) / 40 + 1 + 1 = 3, the same as (50 + 75) / 40. The
            // index can pass the last row, and OnMouseUp checks for that.
            int diff = topPosition % ITEM_HEIGHT;
            if (e.Y < ITEM_HEIGHT - diff)
            {
                selectedIndex = startIndex;
            }
            else
            {
                selectedIndex = ((e.Y - (ITEM_HEIGHT - diff)) / ITEM_HEIGHT) + startIndex + 1;
            }

            mouseDownX = e.X;
            mouseDownY = e.Y;
            mouseMoveX = e.X;
            mouseMoveY = e.Y;
            // The drag offset is measured from the scroll and press point saved here, not from one
            // move to the next.
            startTopPosition = topPosition;
            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A mouse moving with no button held is no drag.
            if (e.Button == MouseButtons.None)
                return;
            // Moves of under 5 pixels from the last accepted move are ignored, so a small wobble
            // during a tap keeps the pick.
            if (Math.Abs(e.Y - mouseMoveY) < 5)
                return;

            mouseMoveX = e.X;
            mouseMoveY = e.Y;
            selectedIndex = -1;

            // Example: scroll 0, a press at Y 200 and the pointer now at 150 give topPosition 50.
            // Only the top is clamped, so the list can be dragged past its last row.
            topPosition = startTopPosition + mouseDownY - e.Y;
            if (topPosition < 0)
            {
                topPosition = 0;
            }
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Selection fires on release of any touch on a row that did not turn into a drag.
            if (selectedIndex != -1 && selectedIndex < Items.Count)
            {
                //선택된 아이템이라면
                MPListBoxSelectEventArgs args = new MPListBoxSelectEventArgs();
                // Handlers receive the args as EventArgs and cast them to MPListBoxSelectEventArgs
                // to read Index.
                args.Index = selectedIndex;
                if (select != null) select(this, args);
            }
            else
            {
                if (thread != null)
                    thread.Abort();
            }
        }

        private void animation()
        {
            for (int i = 0; i < 100; i++)
            {
                topPosition += 5;
                this.BeginInvoke(new EventHandler((object sender, EventArgs e) =>
                {
                    this.Refresh();
                }));

            }

        }
    }
}
