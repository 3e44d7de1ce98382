/*
 * A Form base that builds a close menu item which hides the form instead of closing it. Static
 * helpers focus a ComboBox before opening or closing its list, and let the user pick an .exe file.
 * The item is created here but not placed in any menu.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace MintPadCore.Util
{
	public class ShareForm:Form
	{
		
		protected MenuItem closeMenuItem;

		
		public ShareForm()
		{
            
			InitializeComponentManually();

		}

		protected void InitializeComponentManually()
		{
			
			closeMenuItem = new MenuItem();
			closeMenuItem.Text = "닫기";
			closeMenuItem.Click += new EventHandler(closeMenuItem_Click);
		}

		private void closeMenuItem_Click(Object sender, EventArgs e)
		{
			// Hide keeps the form object alive so it can be shown again.
			Hide();
		}

		public static void DropDown(ComboBox comboBox)
		{
			comboBox.Focus();
			comboBox.DroppedDown = true;
		}
		
		public static void DropUp(ComboBox comboBox)
		{
			comboBox.Focus();
			comboBox.DroppedDown = false;
		}

        public static String SelectPlayer()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = "";
            dlg.Filter = "실행파일(*.exe)|*.exe";
            DialogResult result = dlg.ShowDialog();
            // Only Cancel returns null; any other result returns the chosen path.
            if (result == DialogResult.Cancel)
                return null;
            return dlg.FileName;
        }
	}
}
