/*
 * An eyedropper button: while the left button is held and the mouse moves, it samples the screen
 * colour under the pointer and raises KleurVeranderd with it as a KleurruimteRGB. The pixel or
 * pixels are read through the screen device context with GetDC/GetPixel. Depending on the size
 * picked in the context menu, one pixel or the average of a square of n×n pixels is used. Pressing
 * the button swaps in the eyedropper cursor and releasing it restores the previous cursor.
 * mVorigeKleur suppresses repeated events for an unchanged colour.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using TorleVel.Kleurruimten;

namespace TorleVel.Controls
{
    internal class PipetKnop : UserControl
    {
        [DllImport("user32", EntryPoint = "GetDC")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "ReleaseDC")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", EntryPoint = "GetPixel")]
        public static extern uint GetPixel(IntPtr hDC, int nXPos, int nYPos);

        public delegate void KleurVeranderdDelegate(object sender, Kleurruimte NieuweKleur);
        [System.ComponentModel.Category("Extra")]
        public event KleurVeranderdDelegate KleurVeranderd;

        private Bitmap mIcoon;
        private Cursor mCursor;
        private Cursor mVorigeCursor;
        private Color mVorigeKleur = Color.Empty;
        /// <summary>
        /// Side length of the sampled square in pixels: one of 1, 3, 5, 7 or 9, chosen through the
        /// context menu.
        /// </summary>
        private int mCursorbereik = 1;

        public PipetKnop()
        {
            InitializeComponent();

            mIcoon = Properties.Resources.Pipet;
            // Magenta pixels in the icon become transparent, so the button face shows through
            // them.
            mIcoon.MakeTransparent(Color.Magenta);
            using (System.IO.MemoryStream MS = new System.IO.MemoryStream(Properties.Resources.Pipet_cur)) {
                mCursor = new Cursor(MS);
            }

            this.ContextMenuStrip = new ContextMenuStrip();
            // Builds five entries, 1 x 1 up to 9 x 9; each Tag holds the size as a boxed int,
            // which PipetKnop_ContextClick reads back.
            for (int n = 1; n <= 9; n += 2) {
                ToolStripMenuItem MenuItem = new ToolStripMenuItem();
                MenuItem.Text = string.Format("{0} x {1}", n.ToString(), n.ToString());
                MenuItem.Checked = n == mCursorbereik;
                MenuItem.Tag = n;
                MenuItem.Click += new EventHandler(PipetKnop_ContextClick);
                this.ContextMenuStrip.Items.Add(MenuItem);
            }
        }

        #region Interne gebeurtenissen
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
                mIcoon.Dispose();
                mCursor.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion // Interne gebeurtenissen

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            // 
            // PipetKnop
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #region Interne gebeurtenissen
        private void PipetKnop_ContextClick(object sender, EventArgs e)
        {
            mCursorbereik = (int)(sender as ToolStripItem).Tag;
            // Only the clicked entry stays checked, so the menu behaves like a single choice.
            foreach (ToolStripMenuItem MenuItem in this.ContextMenuStrip.Items) {
                MenuItem.Checked = (MenuItem == sender);
            }
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.DesignMode) {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, ControlPaint.ContrastControlDark, ButtonBorderStyle.Dashed);
                return;
            }

            System.Windows.Forms.VisualStyles.PushButtonState TstStatus = System.Windows.Forms.VisualStyles.PushButtonState.Normal;
            // The face is drawn as pressed only while the left button is down and the pointer is
            // inside the button.
            if (Control.MouseButtons == MouseButtons.Left) {
                if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition))) {
                    TstStatus = System.Windows.Forms.VisualStyles.PushButtonState.Pressed;
                }
            }

            // Centres the icon: a 24-pixel button with a 16-pixel icon gives an offset of 4.
            Point Pt = new Point((this.Width - mIcoon.Width) / 2, (this.Height - mIcoon.Height) / 2);
            ButtonRenderer.DrawButton(e.Graphics, this.ClientRectangle, mIcoon, new Rectangle(Pt, mIcoon.Size), false, TstStatus);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left) {
                // We gaan aan de slag.
                mVorigeCursor = this.Cursor;
                this.Cursor = mCursor;
                // Refresh repaints immediately, so the pressed look and the cursor change show
                // during the drag.
                this.Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left) {
                this.Cursor = mVorigeCursor;
                this.Refresh();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left) {
                // We moseren rond met kleine pistoletjes.

                IntPtr hDC = GetDC(IntPtr.Zero);
                if (hDC == IntPtr.Zero) {
                    return; // abnormal
                }

                // e.Location is relative to the button, while the device context covers the
                // screen, so the point is converted to screen coordinates.
                Point Pt = this.PointToScreen(e.Location);
                Color NieuwKleur = Color.Empty;

                if (mCursorbereik == 1) {
                    NieuwKleur = ColorTranslator.FromWin32((int)GetPixel(hDC, Pt.X, Pt.Y));
                }
                else {
                    List<uint> Grabbelpakket = new List<uint>();
                    // For a size of 5, Staart is 2, so x and y each run from -2 to +2 around the
                    // pointer, giving 25 samples.
                    int Staart = mCursorbereik / 2;
                    for (int xx = Pt.X - Staart; xx <= Pt.X + Staart; xx++) {
                        for (int yy = Pt.Y - Staart; yy <= Pt.Y + Staart; yy++) {
                            Grabbelpakket.Add(GetPixel(hDC, xx, yy));
                        }
                    }

                    int R = 0;
                    int G = 0;
                    int B = 0;
                    for (int n = 0; n < Grabbelpakket.Count; n++) {
                        NieuwKleur = ColorTranslator.FromWin32((int)Grabbelpakket[n]);
                        R += NieuwKleur.R;
                        G += NieuwKleur.G;
                        B += NieuwKleur.B;
                    }
                    int lc = Grabbelpakket.Count;
                    // Integer division truncates each channel average; for example, a red total of
                    // 1000 over 9 samples becomes 111.
                    R /= lc;
                    G /= lc;
                    B /= lc;
                    NieuwKleur = Color.FromArgb(R, G, B);
                }

                if (ReleaseDC(IntPtr.Zero, hDC) == 0) {
                    // ReleaseDC returns 0 when the context could not be released.
                    throw new Exception("Niet in staat de device context vrij te geven.");
                }
                hDC = IntPtr.Zero;

                // mVorigeKleur starts as Color.Empty, so the first sample always raises the event;
                // it is not reset between drags.
                if (NieuwKleur == mVorigeKleur) {
                    return;
                }
                mVorigeKleur = NieuwKleur;

                if (KleurVeranderd != null) {
                    KleurVeranderd(this, new KleurruimteRGB(NieuwKleur));
                }
            }
        }

        #endregion // Interne gebeurtenissen
    }
}
