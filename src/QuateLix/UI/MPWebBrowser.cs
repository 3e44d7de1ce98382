/*
 * A WebBrowser subclass whose only constructor calls the base one.
 */
using System.Windows.Forms;

namespace QuateLix.UI
{
	internal class MPWebBrowser: WebBrowser
	{
		public MPWebBrowser()
			: base()
		{
		}
	}
}
