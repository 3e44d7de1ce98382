/*
 * Switches a form to full screen by calling ToggleFull on a new Toggle for it.
 */
using System.Windows.Forms;
using MintPadCore.Util;

namespace QuateLix.Util.FullScreen
{
    public class FullScreen
    {
        public static void StartFullScreen(Form form)
        {
            new Toggle(form).ToggleFull();
        }
    }
}
