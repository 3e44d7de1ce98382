/*
 * Carries the picked row's index to the list boxes' Select handlers.
 */
using System;

namespace MintPadCore.UI
{
    public class MPListBoxSelectEventArgs : EventArgs
    {
        public int Index;

        public MPListBoxSelectEventArgs()
        {
        }
    }
}
