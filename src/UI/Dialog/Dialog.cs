/*
 * A BaseControl subclass that adds nothing to its parameterless base.
 */
using System.Windows.Forms;
using MintPadCore.Util;

namespace MintPadCore.UI.Dialog
{
	public class Dialog: BaseControl
	{
        public Dialog()
        {
        }
	}
}
