/*
 * Holds a program's arguments and main form and runs that form's message loop: ProgramStart stores
 * the arguments, then blocks in Application.Run until the form closes, or returns at once if
 * MainForm is null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MintPadCore.Util;
using MintPadCore.UI;

namespace MintPadCore.UI
{
    public class PadApplication
    {
        public static Bitmap LastScreen;
        public String[] Argument;

        public BaseForm MainForm;

        
        
        public PadApplication()
        {
        }

        public void ProgramStart(String[] args)
        {
            this.Argument = args;
            if(MainForm != null)
                Application.Run(MainForm);
        }
    }
}
