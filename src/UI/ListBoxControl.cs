/*
 * Draws a vertically scrolling list of 48-pixel rows onto an off-screen image and copies that
 * image to the control, with touch dragging, fling scrolling, a snap-back at the ends and a
 * sideways ticker for the selected row. topPosition is the shared scroll offset in pixels. Draw
 * reads it, while the mouse handlers, SetSelectedIndex and the background animation threads write
 * it. A press picks a row and starts a 100 ms timer that later starts the ticker. Up and down
 * gestures start a fling thread that ends in BackAnimation, left and right gestures go out through
 * MouseGestureList, and a double-click raises Select. Background threads repaint by posting Draw
 * through BeginInvoke.
 */
using MintPadCore.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace MintPadCore.UI
{
	public struct MousePosition
	{
		public int y;

		public long tick;

		public MousePosition(int y, long tick)
		{
			this.y = y;
			this.tick = tick;
		}
	}

	public class ListBoxControl : BaseControl
	{
		/// <summary>
		/// Row height in pixels, used for every row-to-pixel conversion. For example, topPosition
		/// 100 gives first row 2 (100 / 48) drawn 4 pixels above the top (100 % 48).
		/// </summary>
		private const int ITEM_HEIGHT = 48;

		/// <summary>
		/// Shared by all instances and filled once by LoadImage. SelectImageIndex picks the entry
		/// Draw uses, so it must stay 0 or 1.
		/// </summary>
		private static Bitmap[] ImgNoSelect = new Bitmap[2];

		private static Bitmap[] ImgSelect = new Bitmap[2];

		public int SelectImageIndex = 0;

		public SolidBrush NoSelectedForegroundBrush = new SolidBrush(Color.Black);

		public SolidBrush SelectedForegroundBrush = new SolidBrush(Color.White);

		public SolidBrush SelectedForegroundBrushDown = new SolidBrush(Color.FromArgb(110, 110, 110));

		public List<MPListBoxItem> Items;

		/// <summary>
		/// -1 means no row. Tapping below the last row can leave an index at or past Items.Count,
		/// which TickerRun and OnDoubleClick check before use.
		/// </summary>
		public int SelectedIndex = -1;

		private EventHandler selectHandler;

		private EventHandler mouseGestureListHandler;

		private Font upFont;

		private Font downFont;

		private int startIndex;

		/// <summary>
		/// Pixels of list scrolled above the control's top. It goes negative, or past the end,
		/// while dragging or flinging beyond an edge.
		/// </summary>
		private int topPosition;

		/// <summary>
		/// Captured with mouseDownY in OnMouseDown so that OnMouseMove computes each drag offset
		/// from the press point and not from the previous move.
		/// </summary>
		private int startTopPosition;

		private int mouseDownY;

		private Thread animationThread;

		private Thread tickerThread;

		private System.Windows.Forms.Timer downCheckTimer;

		/// <summary>
		/// Horizontal shift of the selected row's text: 0 at rest and negative while scrolled left,
		/// stepped by TickerRun.
		/// </summary>
		private int tickerIndex;

		/// <summary>
		/// Hands the gesture to AnimationRun, whose thread start takes no argument.
		/// </summary>
		private MouseGestureEventArgs animationGestureEvent;

		private bool bTickerLeft = true;

		/// <summary>
		/// The Synchronized accessors lock on the instance. OnDoubleClick raises this event with an
		/// MPListBoxSelectEventArgs holding the row index.
		/// </summary>
		public event EventHandler Select
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				selectHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				selectHandler -= value;
			}
		}

		public event EventHandler MouseGestureList
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mouseGestureListHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mouseGestureListHandler -= value;
			}
		}

		public ListBoxControl(BaseForm form) : base(form)
		{
			LoadImage();
			Items = new List<MPListBoxItem>();
			base.MouseGesture += ListBoxControl_MouseGesture;
			// The timer starts disabled. DownCheckStart enables it on each press, and its tick
			// handler turns it off again.
			downCheckTimer = new System.Windows.Forms.Timer();
			downCheckTimer.Interval = 100;
			downCheckTimer.Tick += downCheckTimer_Tick;
			downCheckTimer.Enabled = false;
			Microsoft.WindowsCE.Forms.LogFont upLogFont = new Microsoft.WindowsCE.Forms.LogFont();
			upLogFont.Height = 22;
			upLogFont.Width = 7;
			upLogFont.Escapement = 0;
			upLogFont.Orientation = 0;
			upLogFont.Weight = Microsoft.WindowsCE.Forms.LogFontWeight.FW_NORMAL;
			upLogFont.Italic = 0;
			upLogFont.Underline = 0;
			upLogFont.StrikeOut = 0;
			upLogFont.CharSet = Microsoft.WindowsCE.Forms.LogFontCharSet.DEFAULT_CHARSET;
			upLogFont.OutPrecision = Microsoft.WindowsCE.Forms.LogFontPrecision.OUT_DEFAULT_PRECIS;
			upLogFont.ClipPrecision = Microsoft.WindowsCE.Forms.LogFontClipPrecision.CLIP_DEFAULT_PRECIS;
			upLogFont.Quality = Microsoft.WindowsCE.Forms.LogFontQuality.CLEARTYPE_QUALITY;
			upLogFont.PitchAndFamily = Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Variable | Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Roman;
			upLogFont.FaceName = "맑은 고딕";
			Microsoft.WindowsCE.Forms.LogFont downLogFont = new Microsoft.WindowsCE.Forms.LogFont();
			downLogFont.Height = 13;
			downLogFont.Width = 5;
			downLogFont.Escapement = 0;
			downLogFont.Orientation = 0;
			downLogFont.Weight = Microsoft.WindowsCE.Forms.LogFontWeight.FW_NORMAL;
			downLogFont.Italic = 0;
			downLogFont.Underline = 0;
			downLogFont.StrikeOut = 0;
			downLogFont.CharSet = Microsoft.WindowsCE.Forms.LogFontCharSet.DEFAULT_CHARSET;
			downLogFont.OutPrecision = Microsoft.WindowsCE.Forms.LogFontPrecision.OUT_DEFAULT_PRECIS;
			downLogFont.ClipPrecision = Microsoft.WindowsCE.Forms.LogFontClipPrecision.CLIP_DEFAULT_PRECIS;
			downLogFont.Quality = Microsoft.WindowsCE.Forms.LogFontQuality.CLEARTYPE_QUALITY;
			downLogFont.PitchAndFamily = Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Variable | Microsoft.WindowsCE.Forms.LogFontPitchAndFamily.Roman;
			downLogFont.FaceName = "맑은 고딕";
			// Only FaceName and Height reach the fonts (22 px for the title, 13 px for the sub
			// line). The other LogFont fields have no effect here.
			upFont = new Font(upLogFont.FaceName, upLogFont.Height, GraphicsUnit.Pixel);
			downFont = new Font(downLogFont.FaceName, downLogFont.Height, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Replaces all rows and redraws at once. SelectedIndex and topPosition are left as they
		/// are.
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
		/// Scrolls so the selected row sits at the top, for example index 3 gives topPosition 144.
		/// No redraw happens here.
		/// </summary>
		public void SetSelectedIndex(int index)
		{
			SelectedIndex = index;
			if (SelectedIndex == -1)
			{
				topPosition = 0;
				return;
			}
			topPosition = SelectedIndex * ITEM_HEIGHT;
		}

		public void SetTop()
		{
			topPosition = 0;
		}

		private void TickerStart()
		{
			// Aborts any running ticker first, so that only one thread moves tickerIndex.
			if (tickerThread != null)
			{
				tickerThread.Abort();
			}
			tickerIndex = 0;
			tickerThread = new Thread(TickerRun);
			tickerThread.Start();
		}

		private void TickerEnd()
		{
			if (tickerThread != null)
			{
				tickerThread.Abort();
			}
		}

		/// <summary>
		/// Returns at once when there is no valid selection or when the text fits within the image
		/// width less 30 pixels of margin. Otherwise it loops until aborted, moving tickerIndex 10
		/// px every 100 ms between 0 and width - FontWidth - 30 and pausing 1 s at each end. For
		/// example, width 240 and FontWidth 300 give a far end of -90. The clamps land on both ends
		/// exactly, so the equality test for the pause matches.
		/// </summary>
		private void TickerRun()
		{
			if (SelectedIndex < 0 || SelectedIndex >= Items.Count)
			{
				return;
			}
			if (Items[SelectedIndex].FontWidth < base.OffImage.Width - 30)
			{
				return;
			}
			int step = 10;
			while (true)
			{
				Thread.Sleep((tickerIndex == 0 || tickerIndex == base.OffImage.Width - Items[SelectedIndex].FontWidth - 30) ? 1000 : 100);
				if (bTickerLeft)
				{
					tickerIndex -= step;
					if (tickerIndex <= base.OffImage.Width - Items[SelectedIndex].FontWidth - 30)
					{
						tickerIndex = base.OffImage.Width - Items[SelectedIndex].FontWidth - 30;
						bTickerLeft = false;
					}
				}
				else
				{
					tickerIndex += step;
					if (tickerIndex >= 0)
					{
						tickerIndex = 0;
						bTickerLeft = true;
					}
				}
				// Repaints on the UI thread. If the control has been hidden by then, that callback
				// aborts this thread through TickerEnd.
				BeginInvoke((EventHandler)delegate
				{
					if (!base.Visible)
					{
						TickerEnd();
					}
					Draw();
				});
			}
		}

		private void AnimationStart()
		{
			// Flings and snap-backs share animationThread, so a new fling cuts off whichever one
			// is running.
			if (animationThread != null)
			{
				animationThread.Abort();
			}
			animationThread = new Thread(AnimationRun);
			animationThread.Start();
		}

		private void AnimationEnd()
		{
			if (animationThread != null)
			{
				animationThread.Abort();
			}
		}

		/// <summary>
		/// gesture.Value acts as a budget that drops by 2 per step, whatever the step size. Steps
		/// shrink and delays grow as the budget falls, which slows the scroll down. Once 30 or less
		/// remains, a row boundary is fixed as the target and the list creeps 3 px per 80 ms until
		/// it lands there.
		/// </summary>
		private void AnimationRun()
		{
			MouseGestureEventArgs gesture = animationGestureEvent;
			int remaining = gesture.Value;
			int delay = 0;
			int step = 10;
			bool snapping = false;
			int target = -1;
			while (remaining > 0)
			{
				if (remaining > 200)
				{
					step = 20;
					delay = 0;
				}
				else if (remaining > 150)
				{
					step = 15;
					delay = 0;
				}
				else if (remaining > 100)
				{
					step = 10;
					delay = 0;
				}
				else if (remaining > 90)
				{
					step = 8;
					delay = 20;
				}
				else if (remaining > 80)
				{
					step = 7;
					delay = 30;
				}
				else if (remaining > 70)
				{
					step = 6;
					delay = 40;
				}
				else if (remaining > 50)
				{
					step = 5;
					delay = 60;
				}
				else if (remaining > 30)
				{
					step = 3;
					delay = 80;
				}
				else
				{
					if (!snapping)
					{
						snapping = true;
						if (gesture.Type == MouseGestureType.UP)
						{
							// Boundary in the direction of travel. For example, at topPosition 100
							// UP targets 144 (100 / 48 * 48 + 48) and DOWN targets 96.
							target = topPosition / ITEM_HEIGHT * ITEM_HEIGHT + ITEM_HEIGHT;
						}
						else if (gesture.Type == MouseGestureType.DOWN)
						{
							target = topPosition / ITEM_HEIGHT * ITEM_HEIGHT;
						}
					}
					step = 3;
					delay = 80;
				}
				if (gesture.Type == MouseGestureType.UP)
				{
					topPosition += step;
					if (snapping && topPosition >= target)
					{
						topPosition = target;
					}
				}
				else if (gesture.Type == MouseGestureType.DOWN)
				{
					topPosition -= step;
					if (snapping && topPosition <= target)
					{
						topPosition = target;
					}
				}
				DrawAsync();
				Thread.Sleep(delay);
				// The loop can also end when the budget runs out before the target is reached.
				// BackAnimation still runs afterwards.
				remaining -= 2;
				if (snapping && topPosition == target)
				{
					break;
				}
				// Stops early once the list is more than a third of the view past the top, or once
				// the bottom third of the view is empty below the last row.
				if (topPosition < -base.OffImage.Height / 3 || topPosition > Items.Count * ITEM_HEIGHT - base.OffImage.Height / 3 * 2)
				{
					// Runs on this same thread, so the snap-back can still be aborted through
					// animationThread.
					BackAnimation();
					return;
				}
			}
			BackAnimation();
		}

		private void BackAnimationStart()
		{
			if (animationThread != null)
			{
				animationThread.Abort();
			}
			animationThread = new Thread(BackAnimation);
			animationThread.Start();
		}

		/// <summary>
		/// Returns at once when topPosition already lies between 0 and the last full-page offset.
		/// Otherwise it moves 10 px per step toward the violated edge and repaints each step.
		/// </summary>
		private void BackAnimation()
		{
			int step = 10;
			if (topPosition >= 0 && topPosition <= Items.Count * ITEM_HEIGHT - base.OffImage.Height)
			{
				return;
			}
			bool fromTop = topPosition < 0;
			while (true)
			{
				if (fromTop)
				{
					topPosition += step;
				}
				else
				{
					topPosition -= step;
				}
				BeginInvoke((EventHandler)delegate
				{
					Draw();
				});
				Thread.Sleep(1);
				// Landing at -step leaves exactly one step to 0. For example, -25 goes to -15,
				// then -5, which is reset to -10, then 0, and the loop ends. The bottom edge uses
				// the same trick.
				if (fromTop && topPosition > -step && topPosition < 0)
				{
					topPosition = -step;
				}
				else
				{
					if (fromTop && topPosition >= 0)
					{
						break;
					}
					if (!fromTop && topPosition > Items.Count * ITEM_HEIGHT - base.OffImage.Height && topPosition < Items.Count * ITEM_HEIGHT - base.OffImage.Height + step)
					{
						topPosition = Items.Count * ITEM_HEIGHT - base.OffImage.Height + step;
					}
					else
					{
						if (!fromTop && topPosition <= Items.Count * ITEM_HEIGHT - base.OffImage.Height)
						{
							break;
						}
						if (!fromTop && topPosition <= 0)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets background threads paint on the UI thread.
		/// </summary>
		private void DrawAsync()
		{
			BeginInvoke((EventHandler)delegate
			{
				Draw();
			});
		}

		private void DownCheckStart()
		{
			downCheckTimer.Enabled = true;
		}

		private void downCheckTimer_Tick(object sender, EventArgs e)
		{
			// One-shot timer. If a drag has left the row by now, SelectedIndex is -1 and no ticker
			// starts.
			downCheckTimer.Enabled = false;
			if (SelectedIndex != -1)
			{
				tickerIndex = 0;
				Draw();
				TickerStart();
			}
		}

		public void AllThreadStop()
		{
			AnimationEnd();
			TickerEnd();
			downCheckTimer.Enabled = false;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Stopping the fling and the ticker freezes the list under the finger. The row comes
			// from the absolute pixel offset, for example topPosition 100 and Y 30 give 130 / 48 =
			// row 2.
			base.OnMouseDown(e);
			AnimationEnd();
			TickerEnd();
			int position = topPosition + e.Y;
			SelectedIndex = position / ITEM_HEIGHT;
			startTopPosition = topPosition;
			mouseDownY = e.Y;
			DownCheckStart();
		}

		/// <summary>
		/// Movement inside the pressed row still counts as a tap. Leaving it cancels the selection
		/// and the list follows the finger from where the press began. A mouse moving with no
		/// button held is no drag.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.None)
			{
				return;
			}
			if (SelectedIndex != -1)
			{
				// The pressed row is recomputed from the press point and the current topPosition.
				// itemTop is its screen Y. For example, at topPosition 0 a press at Y 60 gives row
				// 1 with itemTop 48, so a move to Y 90 stays a tap and Y 100 cancels it.
				int position = topPosition + mouseDownY;
				SelectedIndex = position / ITEM_HEIGHT;
				int itemTop = SelectedIndex * ITEM_HEIGHT - topPosition;
				if (e.Y >= itemTop && e.Y <= itemTop + ITEM_HEIGHT)
				{
					return;
				}
			}
			// The ticker stops before the selection is cleared, since it reads the selected row.
			TickerEnd();
			SelectedIndex = -1;
			int previousTop = topPosition;
			// Moving the finger up 30 px from the press point gives topPosition 30 more than at
			// the press.
			topPosition = startTopPosition + mouseDownY - e.Y;
			if (previousTop == topPosition)
			{
				return;
			}
			Draw();
		}

		/// <summary>
		/// Snaps back after a drag past the top, or past the end measured with the control's
		/// Height, but the end case applies only to lists of more than five rows.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (topPosition < 0)
			{
				BackAnimationStart();
			}
			else if (Items.Count > 5 && topPosition > Items.Count * ITEM_HEIGHT - base.Height)
			{
				BackAnimationStart();
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			// Select is raised only for a row that exists. A double-click below the last row just
			// pulls a long list back into range.
			if (SelectedIndex != -1)
			{
				if (SelectedIndex >= Items.Count)
				{
					if (Items.Count > 5)
					{
						BackAnimationStart();
					}
					return;
				}
				MPListBoxSelectEventArgs selectEventArgs = new MPListBoxSelectEventArgs();
				selectEventArgs.Index = SelectedIndex;
				if (selectHandler != null)
				{
					selectHandler(this, selectEventArgs);
				}
			}
		}

		/// <summary>
		/// UP and DOWN store the gesture and start a fling that replaces any running one. LEFT and
		/// RIGHT are passed on as new event args that carry only the type.
		/// </summary>
		private void ListBoxControl_MouseGesture(object sender, EventArgs e)
		{
			MouseGestureEventArgs gesture = (MouseGestureEventArgs)e;
			if (gesture.Type == MouseGestureType.UP || gesture.Type == MouseGestureType.DOWN)
			{
				animationGestureEvent = gesture;
				AnimationStart();
			}
			else if (gesture.Type == MouseGestureType.LEFT || gesture.Type == MouseGestureType.RIGHT)
			{
				if (mouseGestureListHandler != null)
				{
					MouseGestureEventArgs listGesture = new MouseGestureEventArgs(gesture.Type);
					mouseGestureListHandler(this, listGesture);
				}
			}
		}

		/// <summary>
		/// Clears to white and paints rows from the first visible index until y passes Height, then
		/// copies the off-screen image to the screen. Rows whose titles are pre-rendered in img are
		/// drawn from those bitmaps with a colour key: black is transparent for the selected
		/// bitmap, white for the normal one.
		/// </summary>
		protected override void Draw()
		{
			base.Draw();
			using (SolidBrush white = new SolidBrush(Color.White))
			{
				offGraphics.FillRectangle(white, new Rectangle(0, 0, Width, Height));
			}
			int y = 0;
			startIndex = topPosition / ITEM_HEIGHT;
			// Integer division and remainder truncate toward zero. So topPosition -100 gives
			// startIndex -2 and y 4, and the skipped indices -2 and -1 still advance y, putting
			// row 0 at 100.
			y = -(topPosition % ITEM_HEIGHT);
			for (int i = startIndex; i < Items.Count; i++)
			{
				if (i >= 0)
				{
					if (Items[i].SubText == null)
					{
						Items[i].GetBackText(offGraphics, upFont, Width);
						if (SelectedIndex == i)
						{
							DrawImage(ImgSelect[SelectImageIndex], 0, y);
							if (Items[i].img == null)
							{
								// Centred vertically, with (48 - FontHeight) / 2 as the top
								// offset.
								offGraphics.DrawString(Items[i].Text, upFont, SelectedForegroundBrush, new RectangleF(15f, y + (ITEM_HEIGHT - Items[i].FontHeight) / 2, base.OffImage.Width - 30, Items[i].FontHeight));
							}
							else
							{
								ImageAttributes selectedKey = new ImageAttributes();
								selectedKey.SetColorKey(Color.Black, Color.Black);
								// A source X of -tickerIndex slides the strip left. tickerIndex
								// -40 shows the bitmap from x 40 onward.
								offGraphics.DrawImage(Items[i].img[1], new Rectangle(15, y + (ITEM_HEIGHT - Items[i].FontHeight) / 2, base.OffImage.Width - 30, 20), -tickerIndex, 0, base.OffImage.Width - 30, 20, GraphicsUnit.Pixel, selectedKey);
							}
						}
						else
						{
							DrawImage(ImgNoSelect[SelectImageIndex], 0, y);
							if (Items[i].img == null)
							{
								offGraphics.DrawString(Items[i].Text, upFont, NoSelectedForegroundBrush, new RectangleF(15f, y + (ITEM_HEIGHT - Items[i].FontHeight) / 2, base.OffImage.Width - 30, Items[i].FontHeight));
							}
							else
							{
								ImageAttributes normalKey = new ImageAttributes();
								normalKey.SetColorKey(Color.White, Color.White);
								offGraphics.DrawImage(Items[i].img[0], new Rectangle(15, y + (ITEM_HEIGHT - Items[i].FontHeight) / 2, base.OffImage.Width - 30, 20), 0, 0, base.OffImage.Width - 30, 20, GraphicsUnit.Pixel, normalKey);
							}
						}
					}
					else
					{
						Items[i].GetBackText(offGraphics, upFont, Width);
						if (SelectedIndex == i)
						{
							DrawImage(ImgSelect[SelectImageIndex], 0, y);
							if (Items[i].img == null)
							{
								// The selected title moves by tickerIndex and gets its full
								// FontWidth, so it can run past the right margin.
								offGraphics.DrawString(Items[i].Text, upFont, SelectedForegroundBrush, new RectangleF(15 + tickerIndex, y + 5, Items[i].FontWidth, 20f));
							}
							else
							{
								ImageAttributes selectedSubKey = new ImageAttributes();
								selectedSubKey.SetColorKey(Color.Black, Color.Black);
								offGraphics.DrawImage(Items[i].img[1], new Rectangle(15, y + 5, base.OffImage.Width - 30, 20), -tickerIndex, 0, base.OffImage.Width - 30, 20, GraphicsUnit.Pixel, selectedSubKey);
							}
							offGraphics.DrawString(Items[i].SubText, downFont, SelectedForegroundBrush, new RectangleF(17f, y + 29, base.OffImage.Width - 30, 15f));
						}
						else
						{
							DrawImage(ImgNoSelect[SelectImageIndex], 0, y);
							if (Items[i].img == null)
							{
								offGraphics.DrawString(Items[i].Text, upFont, NoSelectedForegroundBrush, new RectangleF(15f, y + 5, Items[i].FontWidth, 20f));
							}
							else
							{
								ImageAttributes normalSubKey = new ImageAttributes();
								normalSubKey.SetColorKey(Color.White, Color.White);
								offGraphics.DrawImage(Items[i].img[0], new Rectangle(15, y + 5, base.OffImage.Width - 30, 20), 0, 0, base.OffImage.Width - 30, 20, GraphicsUnit.Pixel, normalSubKey);
							}
							// The sub line of an unselected row is drawn with the grey brush.
							offGraphics.DrawString(Items[i].SubText, downFont, SelectedForegroundBrushDown, new RectangleF(17f, y + 29, base.OffImage.Width - 30, 15f));
						}
					}
				}
				y += ITEM_HEIGHT;
				// Stops once the next row would start below the control.
				if (y > Height)
				{
					break;
				}
			}
			onGraphics.DrawImage(base.OffImage, 0, 0);
		}

		private void LoadImage()
		{
			// Loads once, the first time any instance is built. Both unselected entries come from
			// the same resource, so SelectImageIndex only changes the selected background.
			if (ImgNoSelect[0] == null)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				string resourcePrefix = "MintPadCore.img.list.";
				ImgNoSelect[0] = new Bitmap(executingAssembly.GetManifestResourceStream(resourcePrefix + "new_list.png"));
				ImgNoSelect[1] = new Bitmap(executingAssembly.GetManifestResourceStream(resourcePrefix + "new_list.png"));
				ImgSelect[0] = new Bitmap(executingAssembly.GetManifestResourceStream(resourcePrefix + "new_list_select01.png"));
				ImgSelect[1] = new Bitmap(executingAssembly.GetManifestResourceStream(resourcePrefix + "new_list_select02.png"));
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Stops threads and the timer, then releases the graphics objects and the off-screen
			// image and sets them to null, along with Items.
			base.Dispose(disposing);
			AllThreadStop();
			Items.Clear();
			Items = null;
			if (animationThread != null)
			{
				animationThread.Abort();
			}
			animationThread = null;
			if (offGraphics != null)
			{
				offGraphics.Dispose();
			}
			if (onGraphics != null)
			{
				onGraphics.Dispose();
			}
			if (base.OffImage != null)
			{
				base.OffImage.Dispose();
			}
			offGraphics = null;
			onGraphics = null;
			base.OffImage = null;
		}
	}
}
