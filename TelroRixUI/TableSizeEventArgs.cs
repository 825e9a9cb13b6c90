/*
 * Event data holding a single Size, fixed at construction and exposed read-only as SelectedSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelroRixUI
{
    public class TableSizeEventArgs : EventArgs
    {
        private Size selectedSize;
        public TableSizeEventArgs(Size selectedSize)
        {
            this.selectedSize = selectedSize;
        }

        public Size SelectedSize
        {
            get { return selectedSize; }
        }
    }

}
