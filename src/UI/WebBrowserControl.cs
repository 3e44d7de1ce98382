/*
 * A WebBrowser that keeps a reference to a form given at construction; its mouse-down handling
 * only calls the base class.
 */
using MintPadCore.UI;
using System.Windows.Forms;

namespace MintPadCore.UI
{
    public class WebBrowserControl : WebBrowser
    {
        public Form form;
        public WebBrowserControl(Form form)
        {
            this.form = form;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

    }
}
