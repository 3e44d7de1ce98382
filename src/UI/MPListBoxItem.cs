/*
 * Holds the text of one list row and works out how much of that text fits a given width. The
 * constructor splits its input at the first bar into the main Text and a SubText. GetBackText
 * measures the text once and caches the longest start of it that fits. It also records the full
 * text's pixel size and, for wide texts, makes two bitmaps of it.
 */
using System;
using System.Windows.Forms;
using MintPadCore.Util;
using System.Drawing;

namespace MintPadCore.UI
{
    /// <summary>
    /// MPListBox 내부에 들어갈 ListBoxItem
    /// </summary>	
    public class MPListBoxItem : Control
    {
        public string Text;
        public int FontWidth = -1;
        public int FontHeight = -1;
        public string BackText;
        public string SubText;
        public Bitmap[] img;

        public MPListBoxItem(string text)
        {
            // The text before the first '|' becomes Text, and the rest after it becomes SubText.
            // With no bar, the whole string is Text and SubText stays null.
            int barPos = text.IndexOf("|");
            if (barPos == -1)
            {
                Text = text;
                return;
            }

            Text = StringUtilLevelTwo.SubstringStartEnd(text, 0, barPos - 1);
            SubText = StringUtilLevelTwo.SubstringStartEnd(text, barPos + 1, text.Length - 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        public string GetBackText(Graphics g, Font font, int width)
        {
            if (Text == null)
                return null;

            // When no start of the text fits, or Text is empty, BackText stays null and the next
            // call measures again.
            if (BackText == null)
            {
                // Tries the whole text first, then drops one character at a time. The first
                // measurement, of the full text, sets FontWidth and FontHeight. Example: with
                // width 200 and a 250-pixel text, shorter starts are tried until one is narrower
                // than 200.
                for (int i = Text.Length; i > 0; i--)
                {
                    string str = Text.Substring(0, i);
                    SizeF strSize = g.MeasureString(str, font);
                    if (FontWidth == -1)
                        FontWidth = (int)strSize.Width;
                    if (FontHeight == -1)
                        FontHeight = (int)strSize.Height;
                    if (strSize.Width < width)
                    {
                        BackText = str;
                        break;
                    }
                }

                
                // Only texts measured at 290 pixels or wider get bitmaps, each the full text's
                // size: img[0] is black on white and img[1] is white on black.
                if (FontWidth < 290) return BackText;

                img = new Bitmap[2];
                for (int j = 0; j < 2; j++)
                {
                    img[j] = new Bitmap(FontWidth, FontHeight);
                    using (Graphics imageGraphics = Graphics.FromImage(img[j]))
                    using (SolidBrush back = new SolidBrush(j == 1 ? Color.Black : Color.White))
                    using (SolidBrush fore = new SolidBrush(j == 0 ? Color.Black : Color.White))
                    {
                        imageGraphics.FillRectangle(back, new Rectangle(0, 0, FontWidth, FontHeight));
                        imageGraphics.DrawString(Text, font, fore, new RectangleF(0, 0, FontWidth, FontHeight));
                    }
                }
            }
            return BackText;
        }
    }


}
