/*
 * Shows and hides Windows Mobile shell parts for one form through SHFullScreen, and removes or
 * restores the form's menu. Each toggle flips a private flag holding the assumed current state,
 * and visible parts start as true. The flags are never read back from the shell, so changes made
 * elsewhere leave them out of step. ToggleFull switches full screen, menu and input button
 * together, and on desktop Windows only maximizes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MintPadCore.Util
{
	public class Toggle
	{
		/// <summary>
		/// Flag values for SHFullScreen's dwState. Each call here passes exactly one.
		/// </summary>
		public const uint SHFS_SHOWTASKBAR = 1u;

		public const uint SHFS_HIDETASKBAR = 2u;

		public const uint SHFS_SHOWSIPBUTTON = 4u;

		public const uint SHFS_HIDESIPBUTTON = 8u;

		public const uint SHFS_SHOWSTARTICON = 16u;

		public const uint SHFS_HIDESTARTICON = 32u;

		private Form form;

		private MainMenu menu;

		private bool _formIsFullscreen;

		private bool _sipButtonIsVisible = true;

		private bool _startIconIsVisible = true;

		private bool _menuIsVisible = true;

		private bool _taskbarIsVisible = true;

		private bool bFull;

		[DllImport("AYGShell.dll")]
		private static extern int SHFullScreen(IntPtr hwndRequester, uint dwState);

		public Toggle(Form f)
		{
			form = f;
			// Kept so that ToggleMenu can put the menu back after setting it to null.
			menu = form.Menu;
		}

		public void ToggleInput()
		{
			uint dwState = _sipButtonIsVisible ? SHFS_HIDESIPBUTTON : SHFS_SHOWSIPBUTTON;
			SHFullScreen(form.Handle, dwState);
			_sipButtonIsVisible = !_sipButtonIsVisible;
		}

		public void ToggleStartIcon()
		{
			uint dwState = _startIconIsVisible ? SHFS_HIDESTARTICON : SHFS_SHOWSTARTICON;
			SHFullScreen(form.Handle, dwState);
			_startIconIsVisible = !_startIconIsVisible;
		}

		public void ToggleMenu()
		{
			form.Menu = (_menuIsVisible ? null : menu);
			_menuIsVisible = !_menuIsVisible;
		}

		/// <summary>
		/// Changes only WindowState and records the taskbar as hidden when maximizing. SHFullScreen
		/// is not called here.
		/// </summary>
		public void ToggleFullScreen()
		{
			if (_formIsFullscreen)
			{
				form.WindowState = FormWindowState.Normal;
				_taskbarIsVisible = true;
			}
			else
			{
				form.WindowState = FormWindowState.Maximized;
				_taskbarIsVisible = false;
			}
			_formIsFullscreen = !_formIsFullscreen;
		}

		public void ToggleTaskbar()
		{
			// Does nothing unless the form is maximized.
			if (form.WindowState == FormWindowState.Maximized)
			{
				uint dwState = _taskbarIsVisible ? SHFS_HIDETASKBAR : SHFS_SHOWTASKBAR;
				SHFullScreen(form.Handle, dwState);
				_taskbarIsVisible = !_taskbarIsVisible;
			}
		}

		public void ToggleFull()
		{
			if (Platform.IsDesktopWindows)
			{
				ToggleFullScreen();
				return;
			}
			// Each part is checked before toggling, so parts already in the wanted state are not
			// flipped back.
			if (!bFull)
			{
				if (!_formIsFullscreen)
				{
					ToggleFullScreen();
				}
				if (_menuIsVisible)
				{
					ToggleMenu();
				}
				if (_sipButtonIsVisible)
				{
					ToggleInput();
				}
			}
			else
			{
				if (_formIsFullscreen)
				{
					ToggleFullScreen();
				}
				if (!_menuIsVisible)
				{
					ToggleMenu();
				}
				if (!_sipButtonIsVisible)
				{
					ToggleInput();
				}
			}
			bFull = !bFull;
		}

		public bool isFull()
		{
			return bFull;
		}
	}
}
