/*
 * Tests of the touch lists and the base controls. The Touch helper fakes finger input by invoking
 * Control's protected mouse handlers through reflection. Each ListTests case adds controls to one
 * shown PadForm and pumps messages with Ui.Pump so animation threads can run. It then checks
 * picked indexes, gestures, drawn pixels and threads. Picked turns a Select subscription into a
 * function giving the last index picked, or null before any.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MintPadCore.UI;
using Xunit;

namespace MintPadCore.Tests
{
    /// <summary>
    /// Raises a control's protected mouse handlers as the touch screen would.
    /// </summary>
    static class Touch
    {
        public static MouseEventArgs At(int x, int y)
        {
            // Left button with one click, as a finger pressing.
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        public static void Hover(Control c, int x, int y)
        {
            // Button None marks a move with nothing pressed, which the lists must not treat as a
            // drag.
            Raise(c, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }

        static void Raise(Control c, string name, EventArgs e)
        {
            // The method is looked up on Control, but Invoke still dispatches virtually, so the
            // list classes' overrides run.
            typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(c, new object[] { e });
        }

        public static void Down(Control c, int x, int y) { Raise(c, "OnMouseDown", At(x, y)); }
        public static void Move(Control c, int x, int y) { Raise(c, "OnMouseMove", At(x, y)); }
        public static void Up(Control c, int x, int y) { Raise(c, "OnMouseUp", At(x, y)); }
        public static void DoubleClick(Control c) { Raise(c, "OnDoubleClick", EventArgs.Empty); }

        public static void Tap(Control c, int x, int y)
        {
            Down(c, x, y);
            Up(c, x, y);
        }

        public static void DoubleTap(Control c, int x, int y)
        {
            // Two taps followed by OnDoubleClick, for lists that pick a row only on a double
            // click.
            Tap(c, x, y);
            Tap(c, x, y);
            DoubleClick(c);
        }

        /// <summary>
        /// Press, moves in 10 px steps, release: a quick stroke.
        /// </summary>
        public static void Stroke(Control c, int x1, int y1, int x2, int y2)
        {
            Down(c, x1, y1);
            // Integer steps: from y 200 to 40 the moves land at 184, 168 and so on, the tenth
            // exactly on 40.
            for (int i = 1; i <= 10; i++)
                Move(c, x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
            Up(c, x2, y2);
        }

        public static string[] Rows(int n)
        {
            // Each row has text and subtext, such as "row 1|sub 1".
            return Enumerable.Range(0, n).Select(i => "row " + i + "|sub " + i).ToArray();
        }

        public const string Wide = "A row that is far too wide for the 320 pixel screen, so its text runs as a ticker";

        public static T Field<T>(object o, string name)
        {
            // Finds only a private instance field declared on the object's own runtime type, not
            // one inherited from a base class.
            return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
        }
    }

    public class ListTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a fresh shown form, disposed in
        /// Dispose.
        /// </summary>
        readonly PadForm form = new PadForm();

        public ListTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        T Add<T>(T c) where T : Control
        {
            c.Size = new Size(320, 240);
            form.Controls.Add(c);
            // The pump lets layout and the first paint happen at the new size before the test
            // touches the control.
            Ui.Pump(50);
            return c;
        }

        static Func<int?> Picked(Action<EventHandler> subscribe)
        {
            int? index = null;
            // The handler writes the captured local, so the returned function always reads the
            // latest index.
            subscribe((s, e) => index = ((MPListBoxSelectEventArgs)e).Index);
            return () => index;
        }

        [Fact]
        public void ListBoxControlSelectsScrollsAndPassesSideStrokes()
        {
            ListBoxControl list = new ListBoxControl(form);
            form.Controls.Add(list);
            list.SetItems(Touch.Rows(30));
            Func<int?> picked = Picked(h => list.Select += h);
            List<MouseGestureType> side = new List<MouseGestureType>();
            list.MouseGestureList += (s, e) => side.Add(((MouseGestureEventArgs)e).Type);

            // A mouse passing over the list without a button held does not drag it.
            Touch.Hover(list, 100, 200);
            // Press, release and double click at y 60 pick row 1.
            Touch.Down(list, 100, 60);
            Touch.Up(list, 100, 60);
            Touch.DoubleClick(list);
            Assert.Equal(1, picked());

            // An upward stroke of 160 px in ten quick steps flings the list; the 1.5 s pump lets
            // it coast and settle.
            Touch.Stroke(list, 100, 200, 100, 40);
            Ui.Pump(1500);
            // SelectedIndex is already set on the press; a row past 3 at the very top shows the
            // list scrolled.
            Touch.Down(list, 100, 10);
            Assert.True(list.SelectedIndex > 3);
            Touch.Up(list, 100, 10);

            // Horizontal strokes of 200 px reach MouseGestureList in the order made: rightward,
            // then leftward.
            Touch.Stroke(list, 20, 100, 220, 100);
            Touch.Stroke(list, 220, 100, 20, 100);
            Assert.Equal(new[] { MouseGestureType.RIGHT, MouseGestureType.LEFT }, side.ToArray());
            // Stops the list's threads before the form is disposed.
            list.AllThreadStop();
        }

        [Fact]
        public void ListBoxControlDrawsAWideRowInPlaceOnceItsTickerRan()
        {
            Bitmap[] drawn = new Bitmap[2];
            // Both runs must end with identical back buffers, so any offset the ticker gave the
            // wide row must be gone once the drag deselects it.
            for (int run = 0; run < 2; run++)
            {
                ListBoxControl list = new ListBoxControl(form);
                form.Controls.Add(list);
                list.SetItems(new[] { "a", Touch.Wide, "b" });
                Touch.Down(list, 100, 60);
                // Held, the wide row's ticker moves its text; the drag then leaves it unselected.
                if (run == 1)
                    Ui.Pump(1500);
                Touch.Move(list, 100, 160);
                // Cloned because the list draws into OffImage and is stopped and removed right
                // after.
                drawn[run] = (Bitmap)list.OffImage.Clone();
                list.AllThreadStop();
                form.Controls.Remove(list);
            }
            for (int x = 0; x < 320; x++)
                for (int y = 0; y < 240; y++)
                    Assert.Equal(drawn[0].GetPixel(x, y), drawn[1].GetPixel(x, y));
        }

        [Fact]
        public void MPListBoxTapSelects()
        {
            // Add sizes the list to 320 by 240 and pumps, so it is laid out before the tap.
            MPListBox list = Add(new MPListBox());
            list.Items.AddRange(Touch.Rows(3).Select(s => new MPListBoxItem(s)));
            Func<int?> picked = Picked(h => list.Select += h);
            // For MPListBox a single tap at y 50 picks row 1.
            Touch.Tap(list, 100, 50);
            Assert.Equal(1, picked());
            // A tap below the last row picks nothing.
            Touch.Tap(list, 100, 200);
            Assert.Equal(1, picked());
        }

        [Fact]
        public void MPListBox2TapSelectsAndQuickReleaseFlings()
        {
            MPListBox2 list = Add(new MPListBox2());
            list.SetItems(Touch.Rows(40));
            Func<int?> picked = Picked(h => list.Select += h);
            Touch.Tap(list, 100, 50);
            Assert.Equal(1, picked());
            // A hover with no button between taps must neither start a drag nor change the next
            // pick.
            Touch.Hover(list, 100, 10);
            Touch.Tap(list, 100, 50);
            Assert.Equal(1, picked());

            // The drag alone moves the list 100 px, so a tap at the top would land on row 2.
            Touch.Stroke(list, 100, 200, 100, 100);
            Ui.Pump(1500);
            // A pick above row 2 at y 5 shows the release carried the list on beyond what the drag
            // moved.
            Touch.Tap(list, 100, 5);
            Assert.True(picked() > 2);

            // A few rows after many: the drag has nowhere to go, and the rows stay in place.
            list.SetItems(Touch.Rows(3));
            Touch.Stroke(list, 100, 150, 100, 50);
            Ui.Pump(1000);
            // Row 1 is back at y 50, and a tap at y 200, below the three rows, leaves the last
            // pick unchanged.
            Touch.Tap(list, 100, 50);
            Assert.Equal(1, picked());
            Touch.Tap(list, 100, 200);
            Assert.Equal(1, picked());
        }

        [Fact]
        public void MPListBox3And4SelectOnDoubleTapOnly()
        {
            // Items are set before the lists are shown, as a program does.
            MPListBox3 list3 = new MPListBox3();
            list3.SetItems(Touch.Rows(10));
            Add(list3);
            MPListBox4 list4 = new MPListBox4();
            list4.SetItems(Touch.Rows(10));
            Add(list4);
            foreach (Control list in new Control[] { list3, list4 })
            {
                int? index = null;
                EventHandler h = (s, e) => index = ((MPListBoxSelectEventArgs)e).Index;
                // The handler goes through the typed variable, since Control's own Select is a
                // method, not this event.
                if (list is MPListBox3) list3.Select += h; else list4.Select += h;
                Touch.Hover(list, 100, 200);
                // A single press and release leaves index null: these lists pick only on a double
                // click.
                Touch.Down(list, 100, 50);
                Touch.Up(list, 100, 50);
                Assert.Null(index);
                Touch.Down(list, 100, 50);
                Touch.Up(list, 100, 50);
                Touch.DoubleClick(list);
                Assert.Equal(1, index);
            }
            // The back buffer is made at the first paint, at the size the list then has.
            Assert.Equal(new Size(320, 240), list4.OffImage.Size);

            // Pulled 90 px past its top, MPListBox3 leaves blank space above row 0's top line.
            Touch.Down(list3, 100, 10);
            // bufImage is read right after the move, without pumping, so the move must redraw it
            // at once.
            Touch.Move(list3, 100, 100);
            Bitmap drawn = Touch.Field<Bitmap>(list3, "bufImage");
            // Blank white remains at y 50; at y 90, exactly the 90 px pull, lies row 0's gray top
            // line.
            Assert.Equal(Color.White.ToArgb(), drawn.GetPixel(5, 50).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), drawn.GetPixel(5, 90).ToArgb());
        }

        [Fact]
        public void MPListBox3And4GoBackToTheirTop()
        {
            // Here the lists are shown before any items are set, the reverse of the previous test.
            MPListBox3 list3 = Add(new MPListBox3());
            MPListBox4 list4 = Add(new MPListBox4());
            foreach (Control list in new Control[] { list3, list4 })
            {
                int? index = null;
                EventHandler h = (s, e) => index = ((MPListBoxSelectEventArgs)e).Index;
                if (list is MPListBox3) list3.Select += h; else list4.Select += h;
                if (list is MPListBox3) list3.SetItems(Touch.Rows(3)); else list4.SetItems(Touch.Rows(3));

                // A short list dragged up a little and let go slowly goes back to its top.
                Touch.Down(list, 100, 100);
                Touch.Move(list, 100, 80);
                // The 150 ms pause makes the release slow, so no fling follows; the 600 ms pump
                // gives the list time to return.
                Ui.Pump(150);
                Touch.Up(list, 100, 80);
                Ui.Pump(600);
                // Row 1 at y 50 again shows the list is back at its top.
                Touch.DoubleTap(list, 100, 50);
                Assert.Equal(1, index);
                // A double-tap below the last row picks nothing.
                index = null;
                Touch.DoubleTap(list, 100, 200);
                Assert.Null(index);

                // A tap that stops the bounce from past the top lets the list go back all the same.
                if (list is MPListBox3) list3.SetItems(Touch.Rows(10)); else list4.SetItems(Touch.Rows(10));
                // Pulled down from y 10 to 100, past the top, and released slowly; the press at y
                // 120 then stops the bounce midway.
                Touch.Down(list, 100, 10);
                Touch.Move(list, 100, 100);
                Ui.Pump(150);
                Touch.Up(list, 100, 100);
                Touch.Down(list, 100, 120);
                Touch.Up(list, 100, 120);
                // A second later the list must be back at its top anyway, with row 1 at y 50.
                Ui.Pump(1000);
                Touch.DoubleTap(list, 100, 50);
                Assert.Equal(1, index);
            }
        }

        [Fact]
        public void MPListBox3FlingsTheWayTheFingerWent()
        {
            MPListBox3 list = Add(new MPListBox3());
            list.SetItems(Touch.Rows(20));
            Func<int?> picked = Picked(h => list.Select += h);
            // Only the last move is within 100 ms of the release: the list still goes on down.
            Touch.Down(list, 100, 200);
            Touch.Move(list, 100, 150);
            // The pause puts the first move outside the 100 ms window before release, so only the
            // 50 px from 150 to 100 counts toward the fling.
            Ui.Pump(150);
            Touch.Move(list, 100, 100);
            Touch.Up(list, 100, 100);
            Ui.Pump(1200);
            // A pick of row 2 or later at y 5 shows the list kept scrolling after the release.
            Touch.DoubleTap(list, 100, 5);
            Assert.True(picked() >= 2);
        }

        [Fact]
        public void MPListBox4StopsItsTickerWhenDisposed()
        {
            MPListBox4 list = Add(new MPListBox4());
            list.SetItems(new[] { Touch.Wide });
            // Pressing the only row, a wide one, starts its ticker thread.
            Touch.Down(list, 100, 20);
            // The ticker waits a second before it first moves the text.
            Ui.Pump(200);
            Thread ticker = Touch.Field<Thread>(list, "tickerThread");
            Assert.True(ticker.IsAlive);
            list.Dispose();
            // Dispose must end the ticker within 500 ms while it is still in its first wait.
            Assert.True(ticker.Join(500));
        }

        [Fact]
        public void MPListBoxItemSplitsAndFitsText()
        {
            MPListBoxItem item = new MPListBoxItem("a|b");
            Assert.Equal("a", item.Text);
            Assert.Equal("b", item.SubText);
            // A text without '|' has a null subtext, not an empty one.
            Assert.Null(new MPListBoxItem("a").SubText);

            using (Bitmap bmp = new Bitmap(320, 48))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 12))
            {
                float five = g.MeasureString("abcde", font).Width;
                float six = g.MeasureString("abcdef", font).Width;
                // The limit lies midway between the widths of five and six letters, so the text is
                // cut to the five that fit, with no mark added.
                Assert.Equal("abcde", new MPListBoxItem("abcdefghij").GetBackText(g, font, (int)((five + six) / 2)));
            }
        }

        class Pad : BaseControl
        {
            /// <summary>
            /// onGraphics is the control's protected drawing surface; its visible clip bounds show
            /// the area it can draw to.
            /// </summary>
            public RectangleF ScreenClip { get { return onGraphics.VisibleClipBounds; } }
        }

        [Fact]
        public void BaseControlDrawsToItsWholeSizeAfterAResize()
        {
            Pad pad = Add(new Pad());
            // After Add resizes the pad, the drawing surface must cover the full 320 by 240, not
            // the control's earlier size.
            Assert.Equal(new SizeF(320, 240), pad.ScreenClip.Size);
        }

        /// <summary>
        /// A 30 by 20 move gives no gesture; the others report the larger axis and its length. For
        /// example, 100,100 to 40,110 is LEFT 60, as the 60 px across outweighs the 10 px down.
        /// </summary>
        [Theory]
        [InlineData(100, 100, 130, 120, null, 0)]
        [InlineData(100, 100, 40, 110, MouseGestureType.LEFT, 60)]
        [InlineData(100, 100, 170, 90, MouseGestureType.RIGHT, 70)]
        [InlineData(100, 150, 110, 90, MouseGestureType.UP, 60)]
        [InlineData(100, 90, 95, 170, MouseGestureType.DOWN, 80)]
        public void BaseControlTurnsStrokesIntoGestures(int x1, int y1, int x2, int y2, MouseGestureType? type, int length)
        {
            Pad pad = Add(new Pad());
            MouseGestureEventArgs gesture = null;
            pad.MouseGesture += (s, e) => gesture = (MouseGestureEventArgs)e;
            // A mouse passing just before the press is no part of the stroke.
            Touch.Hover(pad, (x1 + x2) / 2, (y1 + y2) / 2);
            Touch.Down(pad, x1, y1);
            Touch.Up(pad, x2, y2);
            Assert.Equal(type, gesture == null ? (MouseGestureType?)null : gesture.Type);
            // Value is the length along the winning axis; the assertion uses 0 when no gesture
            // came.
            Assert.Equal(length, gesture == null ? 0 : gesture.Value);
        }

        [Fact]
        public void LoadingControlShowsWhileTheWorkRuns()
        {
            ManualResetEvent release = new ManualResetEvent(false);
            int worker = 0;
            // The work records its thread id and then blocks, so the spinner stays on the form
            // until release is set.
            LoadingControl.Start(form, () => { worker = Thread.CurrentThread.ManagedThreadId; release.WaitOne(); });
            Assert.True(Ui.WaitUntil(() => worker != 0, 2000));
            // The work must run on a thread other than the test's UI thread.
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, worker);
            Assert.Contains(form.Controls.Cast<Control>(), c => c is LoadingControl);
            release.Set();
            Assert.True(Ui.WaitUntil(() => !form.Controls.Cast<Control>().Any(c => c is LoadingControl), 2000));

            // Work that throws ends the spinner all the same.
            LoadingControl.Start(form, () => { throw new InvalidOperationException(); });
            // The spinner must leave the form within 2 s even though the work threw.
            Assert.True(Ui.WaitUntil(() => !form.Controls.Cast<Control>().Any(c => c is LoadingControl), 2000));
        }

        [Fact]
        public void StartingControlSlidesOutAndBack()
        {
            // The control count is kept so the end can check that the animation removes whatever
            // it adds.
            StartingControl start = new StartingControl(form);
            int before = form.Controls.Count;
            using (Bitmap red = new Bitmap(320, 240))
            {
                Graphics.FromImage(red).Clear(Color.Red);
                // DoAnimation(true, image) makes a 320 by 240 capture and ends with the given red
                // image at the centre.
                start.DoAnimation(true, red);
                Assert.Equal(new Size(320, 240), start.capture.Size);
                Assert.Equal(Color.Red.ToArgb(), start.OffImage.GetPixel(160, 120).ToArgb());
                // The stand-in blit leaves the capture blank: paint it as the screen would be.
                Graphics.FromImage(start.capture).Clear(Color.Green);
                // With false it ends showing the capture instead, here painted green.
                start.DoAnimation(false, red);
                Assert.Equal(Color.Green.ToArgb(), start.OffImage.GetPixel(160, 120).ToArgb());
            }
            // The form ends with as many controls as before the animations.
            Assert.Equal(before, form.Controls.Count);
        }
    }
}
