/*
 * Covers the whole form while a transition plays. Each DoAnimation adds the control on top, runs
 * DrawAnimation between two bitmaps, then removes it again. The forward call keeps its screen
 * capture in capture so that a later call with bNew false can animate back to it. Exceptions on
 * both of those paths are swallowed, so the overlay is still removed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MintPadCore.UI
{
	public class StartingControl : BaseControl
	{
		private BaseForm form;

		public Bitmap capture;

		public StartingControl(BaseForm form)
		{
			this.form = form;
			Size = new Size(this.form.Width, this.form.Height);
			Location = new Point(0, 0);
			Draw();
		}

		public void DoAnimation()
		{
			Bitmap bitmap = new Bitmap(320, 240);
			using (Graphics g = Graphics.FromImage(bitmap))
			using (SolidBrush white = new SolidBrush(Color.White))
				g.FillRectangle(white, new Rectangle(0, 0, 320, 240));
			DoAnimation(true, bitmap);
		}

		public void DoAnimation(bool bNew, Bitmap newImg)
		{
			form.Controls.Add(this);
			BringToFront();
			if (bNew)
			{
				try
				{
					capture = MintPadCore.UI.Capture.DoCapture();
					DrawAnimation(capture, newImg, MouseGestureType.LEFT);
				}
				catch
				{
				}
			}
			else
			{
				try
				{
					DrawAnimation(newImg, capture, MouseGestureType.RIGHT);
				}
				catch
				{
				}
			}
			form.Controls.Remove(this);
		}

		public void DoAnimation(Bitmap oldImg, Bitmap newImg, MouseGestureType t)
		{
			form.Controls.Add(this);
			BringToFront();
			DrawAnimation(oldImg, newImg, t);
			form.Controls.Remove(this);
		}
	}
}
