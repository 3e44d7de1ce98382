/*
 * A Control base that draws off screen into OffImage through offGraphics and copies to the screen
 * through onGraphics from CreateGraphics. Subclasses override Draw to paint the buffer and
 * DrawDirect to paint after it. Mouse down, drag and up events are stacked with StopWatch ticks,
 * and on mouse up MouseEventProcess turns the stroke into one MouseGesture event. DrawAnimation
 * slides one page out and another in, blitting each frame to the screen and sleeping between
 * frames, which blocks the calling thread. MouseEvent and MouseGestureEventArgs carry the stroke
 * points and the gesture result.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace MintPadCore.UI
{
	public class BaseControl : System.Windows.Forms.Control
	{
        /// <summary>
        /// Created lazily by Draw at the control's size at that moment; OnResize does not recreate
        /// it.
        /// </summary>
        public Bitmap OffImage;
		protected int SleepTime = 5;
		protected Stack<MouseEvent> mouseEventStack;
		protected Graphics offGraphics;
		protected Graphics onGraphics;
		/// <summary>
		/// Number of frames in each DrawAnimation slide; sleep below is the pause in milliseconds
		/// after each frame.
		/// </summary>
		private int count = 10;
		private int sleep = 5;
        /// <summary>
        /// One clock shared by every control and MouseEvent, so stroke timestamps can be compared.
        /// </summary>
        public static StopWatch StopWatch = new StopWatch();
		public event EventHandler MouseGesture;
		/// <summary>
		/// Cleared on each mouse down and set only after MouseEventProcess raises a gesture.
		/// </summary>
		protected bool bUsedGesture;

        public BaseControl()
		{
			onGraphics = CreateGraphics();
			mouseEventStack = new Stack<MouseEvent>();
		}

        protected BaseForm Form;
        /// <summary>
        /// Sizes the control to the whole form and places it at the origin.
        /// </summary>
        public BaseControl(BaseForm form)
        {
            Form = form;
            Size = new Size(Form.Width, Form.Height);
            Location = new Point(0, 0);
            onGraphics = CreateGraphics();
            mouseEventStack = new Stack<MouseEvent>();
        }

        public void DrawOffImage()
		{
			Draw();
		}

		protected void Sleep()
		{
			Thread.Sleep(SleepTime);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Draw();
			DrawDirect();
		}

		/// <summary>
		/// Background erasing is skipped; all painting is left to Draw and DrawDirect.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected virtual void DrawDirect()
		{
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

		/// <summary>
		/// The base version only makes sure the buffer exists and fills it white once; copying it
		/// to the screen is left to overrides and DrawAnimation.
		/// </summary>
		protected virtual void Draw()
		{
            if (OffImage == null)
            {
                OffImage = new Bitmap(Width, Height);
                offGraphics = Graphics.FromImage(OffImage);
                using (SolidBrush white = new SolidBrush(Color.White))
                    offGraphics.FillRectangle(white, 0, 0,
                        OffImage.Width, OffImage.Height);
            }
		}
		
		/// <summary>
		/// Fields are set to null after release, so a second Dispose releases nothing again.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

            if (OffImage != null)
                OffImage.Dispose();
            OffImage = null;

            if (offGraphics != null)
                offGraphics.Dispose();
            offGraphics = null;

            if (onGraphics != null)
                onGraphics.Dispose();
            onGraphics = null;
		}

		private Point mouseDownPoint;
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			bUsedGesture = false;
            // The DOWN event is stacked too, so it can serve as the far end of a quick stroke.
            mouseEventStack.Push(new MouseEvent(MouseEventType.DOWN, new Point(e.X, e.Y)));
            mouseDownPoint = new Point(e.X, e.Y);
        }

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// A mouse moving with no button held is no part of a stroke.
			if (e.Button == MouseButtons.None)
				return;
            mouseEventStack.Push(new MouseEvent(MouseEventType.MOVE, new Point(e.X, e.Y)));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
            mouseEventStack.Push(new MouseEvent(MouseEventType.UP, new Point(e.X, e.Y)));
            MouseEventProcess();
        }

		/// <summary>
		/// Walks the stroke backwards from the up point. Example: down at (10,100), drag, up at
		/// (210,110): dx is 200, so it is no tap; the earliest point within 200 ms that differs
		/// from (210,110) is (10,100), so gestureX is 200 and gestureY is -10, and the horizontal
		/// axis wins with RIGHT and Value 200. Equal magnitudes go to the vertical branch.
		/// </summary>
		protected void MouseEventProcess()
		{
			// OnMouseUp pushes before calling this; Pop throws InvalidOperationException on an
			// empty stack.
			MouseEvent e = mouseEventStack.Pop();
            Point firstPoint = e.MousePoint;
            // A value of -1 marks that no differing point was found.
            Point targetPoint = new Point(); targetPoint.X = -1; targetPoint.Y = -1;
            // Ends within 50 px of the down point on both axes count as a tap: no gesture is
            // raised.
            if (Math.Abs(firstPoint.X - mouseDownPoint.X) < 50
                && Math.Abs(firstPoint.Y - mouseDownPoint.Y) < 50)
            {
                mouseEventStack.Clear();
                return;
            }
            while (mouseEventStack.Count != 0)
            {
                MouseEvent pop = mouseEventStack.Pop();
                long time = StopWatch.DeltaTime_ms(e.Tick, pop.Tick);
                // Stops at the first event more than 200 ms from the up event, so only the end of
                // a long drag decides the direction.
                if (time > 200)
                    break;
                if (firstPoint.X != pop.MousePoint.X || firstPoint.Y != pop.MousePoint.Y)
                    targetPoint = pop.MousePoint;
            }
            mouseEventStack.Clear();
            // Every stacked point within the window equals the up point, so no direction can be
            // derived.
            if (targetPoint.X == -1)
                return;
            int gestureX = firstPoint.X - targetPoint.X;
            // Screen y grows downward, so it is subtracted the other way: a positive value means
            // the finger moved up.
            int gestureY = targetPoint.Y - firstPoint.Y;
            if (Math.Abs(gestureX) > Math.Abs(gestureY))
            {
                if (gestureX > 0)
                {
                    if (MouseGesture != null)
                        MouseGesture(this, new MouseGestureEventArgs(MouseGestureType.RIGHT, Math.Abs(gestureX)));
                }
                else
                {
                    if (MouseGesture != null)
                        MouseGesture(this, new MouseGestureEventArgs(MouseGestureType.LEFT, Math.Abs(gestureX)));
                }
            }
            else
            {
                if (gestureY > 0)
                {
                    if (MouseGesture != null)
                        MouseGesture(this, new MouseGestureEventArgs(MouseGestureType.UP, Math.Abs(gestureY)));
                }
                else
                {
                    if (MouseGesture != null)
                        MouseGesture(this, new MouseGestureEventArgs(MouseGestureType.DOWN, Math.Abs(gestureY)));
                }
            }
            this.bUsedGesture = true;
		}

		/// <summary>
		/// Requires offGraphics, so Draw must have run first. Frame i moves the old page by Width /
		/// count * i and places the new one next to it. With Width 240 and count 10, each step is
		/// 24 px and the last frame puts the new page at offset 0. Integer division leaves a gap:
		/// with Width 245 the step is still 24, so the final offset is 240 and 5 px remain.
		/// </summary>
		protected void DrawAnimation(Bitmap oldImg, Bitmap newImg, MouseGestureType type)
		{
			for (int i = 1; i < count + 1; i++)
			{
				if (type == MouseGestureType.LEFT)
				{
					offGraphics.DrawImage(oldImg, -Width / count * i, 0);
					offGraphics.DrawImage(newImg, oldImg.Width - Width / count * i, 0);
				}
				else if (type == MouseGestureType.RIGHT)
				{
					offGraphics.DrawImage(oldImg, Width / count * i, 0);
					offGraphics.DrawImage(newImg, -oldImg.Width + Width / count * i, 0);
				}
				else if (type == MouseGestureType.DOWN)
				{
					offGraphics.DrawImage(oldImg, 0, Height / count * i);
					offGraphics.DrawImage(newImg, 0, -oldImg.Height + Height / count * i);
				}
				else if (type == MouseGestureType.UP)
				{
					offGraphics.DrawImage(oldImg, 0, -Height / count * i);
					offGraphics.DrawImage(newImg, 0, oldImg.Height - Height / count * i);
				}
				onGraphics.DrawImage(OffImage, 0, 0);
				Thread.Sleep(sleep);
			}
		}

		/// <summary>
		/// Like the first overload, but it redraws fix at (x, y) over each frame so it stays still
		/// while the pages slide; a null fix is skipped.
		/// </summary>
		protected void DrawAnimation(Bitmap oldImg, Bitmap newImg,
			MouseGestureType type, Bitmap fix, int x, int y)
		{
			for (int i = 1; i < count + 1; i++)
			{
				if (type == MouseGestureType.LEFT)
				{
					offGraphics.DrawImage(oldImg, -Width / count * i, 0);
					offGraphics.DrawImage(newImg, oldImg.Width - Width / count * i, 0);
				}
				else if (type == MouseGestureType.RIGHT)
				{
					offGraphics.DrawImage(oldImg, Width / count * i, 0);
					offGraphics.DrawImage(newImg, -oldImg.Width + Width / count * i, 0);
				}
				else if (type == MouseGestureType.DOWN)
				{
					offGraphics.DrawImage(oldImg, 0, Height / count * i);
					offGraphics.DrawImage(newImg, 0, -oldImg.Height + Height / count * i);
				}
				else if (type == MouseGestureType.UP)
				{
					offGraphics.DrawImage(oldImg, 0, -Height / count * i);
					offGraphics.DrawImage(newImg, 0, oldImg.Height - Height / count * i);
				}
				if (fix != null) offGraphics.DrawImage(fix, x, y);
				onGraphics.DrawImage(OffImage, 0, 0);
				Thread.Sleep(sleep);
			}
		}
		/// <summary>
		/// The fixed image is drawn with color as its transparent key; DrawImageTrans ignores a
		/// null fix.
		/// </summary>
		protected void DrawAnimation(Bitmap oldImg, Bitmap newImg,
			MouseGestureType type, Bitmap fix, int x, int y, Color color)
		{
			for (int i = 1; i < count + 1; i++)
			{
				if (type == MouseGestureType.LEFT)
				{
					offGraphics.DrawImage(oldImg, -Width / count * i, 0);
					offGraphics.DrawImage(newImg, oldImg.Width - Width / count * i, 0);
				}
				else if (type == MouseGestureType.RIGHT)
				{
					offGraphics.DrawImage(oldImg, Width / count * i, 0);
					offGraphics.DrawImage(newImg, -oldImg.Width + Width / count * i, 0);
				}
				else if (type == MouseGestureType.DOWN)
				{
					offGraphics.DrawImage(oldImg, 0, Height / count * i);
					offGraphics.DrawImage(newImg, 0, -oldImg.Height + Height / count * i);
				}
				else if (type == MouseGestureType.UP)
				{
					offGraphics.DrawImage(oldImg, 0, -Height / count * i);
					offGraphics.DrawImage(newImg, 0, oldImg.Height - Height / count * i);
				}
				DrawImageTrans(offGraphics, fix, x, y, color);
				onGraphics.DrawImage(OffImage, 0, 0);
				Thread.Sleep(sleep);
			}
		}

		/// <summary>
		/// SetColorKey with the same low and high color skips only pixels that match alpha exactly;
		/// a null img draws nothing.
		/// </summary>
		protected void DrawImageTrans(Graphics g, Bitmap img, int x, int y, Color alpha)
		{ 
            if (img == null)
                return;
            using (ImageAttributes imageAttr = new ImageAttributes())
            {
                imageAttr.SetColorKey(alpha, alpha);
                g.DrawImage(img, new Rectangle(x, y, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttr);
            }
		}

        /// <summary>
        /// Draws into the off-screen buffer at the origin; nothing shows until the buffer is copied
        /// to the screen.
        /// </summary>
        protected void DrawImageTrans(Bitmap img, Color color)
		{
			DrawImageTrans(offGraphics, img, 0, 0, color);
		}

        protected void DrawImageTrans(Bitmap img, int x, Color color)
		{
			DrawImageTrans(offGraphics, img, x, 0, color);
		}

        /// <summary>
        /// Blends image onto gx with AlphaBlend at a constant alpha, where 255 is opaque.
        /// AlphaFormat 0 ignores any per-pixel alpha. Exceptions from AlphaBlend are caught so both
        /// device contexts are still released.
        /// </summary>
        protected void DrawAlpha(Graphics gx, Bitmap image, byte transp, int x, int y)
        {
            using (Graphics imageGraphics = Graphics.FromImage(image))
            {
                int lastError = PlatformAPIs.GetLastError();
                IntPtr imageHdc = imageGraphics.GetHdc();
                IntPtr destHdc = gx.GetHdc();
                BlendFunction blendFunc = new BlendFunction();
                blendFunc.BlendOp = ACBlendOptions.AC_SRC_OVER;
                blendFunc.BlendFlags = ACBlendFlags.KDY0;
                blendFunc.SourceConstantAlpha = transp;
                blendFunc.AlphaFormat = 0;
                try
                {
                    int imageBlendCaps = PlatformAPIs.GetDeviceCaps(imageHdc, 120);
                    int destBlendCaps = PlatformAPIs.GetDeviceCaps(destHdc, 120);
                    PlatformAPIs.AlphaBlend(destHdc, x, y, image.Width, image.Height,
                        imageHdc, 0, 0, image.Width, image.Height, blendFunc);
                }
                catch (Exception)
                {
                    lastError = PlatformAPIs.GetLastError();
                }
                imageGraphics.ReleaseHdc(imageHdc);
                gx.ReleaseHdc(destHdc);
            }
        }

		/// <summary>
		/// Both DrawImage overloads paint only the buffer.
		/// </summary>
		protected void DrawImage(Bitmap img)
		{
			offGraphics.DrawImage(img, 0, 0);
		}

		protected void DrawImage(Bitmap img, int x, int y)
		{
			offGraphics.DrawImage(img, x, y);
		}
	}
	/// <summary>
	/// The tick is taken when the event object is built, which happens inside the mouse handler.
	/// </summary>
	public class MouseEvent
	{
		public System.Int64 Tick;
		public Point MousePoint;
		public MouseEventType Type;

		public MouseEvent(MouseEventType t, Point p)
		{
			Type = t;
			MousePoint = p;
			Tick = BaseControl.StopWatch.CurrentTick();
		}
	}

	/// <summary>
	/// Value is the distance in pixels along the dominant axis; the one-argument constructor leaves
	/// it 0.
	/// </summary>
	public class MouseGestureEventArgs: EventArgs
	{
		public MouseGestureType Type;
		public int Value;

		public MouseGestureEventArgs(MouseGestureType t)
		{
			Type = t;
		}

		public MouseGestureEventArgs(MouseGestureType t, int v)
		{
			Type = t;
			Value = v;
		}
	}
}
