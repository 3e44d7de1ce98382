/*
 * Loads bitmaps from disk. The whole file is read into memory and decoded from a MemoryStream, so
 * the file is closed before decoding. The color-keyed overload composites the image over a fixed
 * fill color into a new bitmap. CurrentProgramPath returns the folder of the executing assembly's
 * first module.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;

namespace MintPadCore.UI
{
	public class ImageUtil
	{
		public static String CurrentProgramPath()
		{
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
		}

		public static Bitmap GetImage(String imgPath)
		{
			if (!File.Exists(imgPath))
				return null;
			FileStream fileStream = new FileStream(imgPath, FileMode.Open, FileAccess.Read);
			byte[] data = new byte[fileStream.Length];
			int count = 0;
			do
			{
				// Read may return fewer bytes than asked, so it loops until the buffer is full.
				count += fileStream.Read(data, count, data.Length - count);
			} while (data.Length > count);
			fileStream.Close();
			// Image.FromStream needs its stream for the life of the bitmap, so it decodes from the
			// memory copy and not from the open file.
			MemoryStream imgStream = new MemoryStream(data);

			Bitmap img = null;
			try
			{
				// Decoding failures are swallowed and the method returns null.
				img = (Bitmap)Image.FromStream(imgStream);
			}
			catch (Exception)
			{
			}
			return img;
		}

		/// <summary>
		/// Pixels exactly matching trans are skipped, so the fixed fill beneath shows through.
		/// Returns null when the file is missing or cannot be decoded as an image.
		/// </summary>
		public static Bitmap GetImage(String str, Color trans)
		{
			Bitmap img = GetImage(str);
			if (img == null)
				return null;

			ImageAttributes imageAttr = new ImageAttributes();
			imageAttr.SetColorKey(trans, trans);

			Bitmap retImg = new Bitmap(img.Width, img.Height);
			Graphics gx = Graphics.FromImage(retImg);			
			Rectangle destRect = new Rectangle(0, 0, img.Width, img.Height);
            Color bgColor = Color.FromArgb(240, 255, 159);
            using (SolidBrush bgBrush = new SolidBrush(bgColor))
                gx.FillRectangle(bgBrush, 0, 0, retImg.Width, retImg.Height);
            gx.DrawImage(img, destRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttr);
            gx.Dispose();
            imageAttr.Dispose();
            // The decoded source is released, so the caller owns only retImg and must dispose it.
            img.Dispose();
			return retImg;
		}
	}
}
