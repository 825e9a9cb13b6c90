/*
 * Shows a C1PrintDocument in an AfdrukvoorbeeldForm window and can remember that window's geometry
 * between sessions. Show applies a size, location and window state given by the caller, then opens
 * the form modally or modelessly, with or without an owner. LeesPersistenceSettings returns a
 * size, location and window state of the same types Show takes, read from the PersistenceSettings
 * store. When asked, Show attaches a FormClosing handler that writes the closing form's geometry
 * back to that store through SchrijfPersistenceSettings.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Code for consistent deployment of a PrinPreview control in a dialog.
    /// </summary>
    internal static class Afdrukvoorbeeld
    {
        /// <summary>
        /// Toont het afdrukvoorbeeld in een eenvoudig venster met enkel close knop
        /// </summary>
        /// <param name="C1Document">C1PrintDocument die getoond moet worden</param>
        internal static void Show(C1PrintDocument C1Document, IWin32Window Eigenaar, bool modal, Size Afmeting, Point Locatie, FormWindowState WindowState, bool InTaakbalk = false, bool OnthoudInstellingen = false)
        {
            AfdrukvoorbeeldForm frm = new AfdrukvoorbeeldForm(C1Document);
            frm.Size = Afmeting;
            frm.Location = Locatie;
            frm.ShowInTaskbar = InTaakbalk;
            frm.WindowState = WindowState;
            // The handler is attached only on request, so by default closing the preview leaves
            // the stored settings untouched.
            if (OnthoudInstellingen)
            {
                frm.FormClosing += new FormClosingEventHandler(frm_FormClosing);
            }

            // ShowDialog blocks until the window closes, while Show returns at once and leaves the
            // form open.
            if (modal == true)
            {
                if (Eigenaar != null)
                {
                    frm.ShowDialog(Eigenaar);
                }
                else
                {
                    frm.ShowDialog();
                }
            }
            else
            {
                if (Eigenaar != null)
                {
                    frm.Show(Eigenaar);
                }
                else
                {
                    frm.Show();
                }
            }
        }

        #region persistence settings
        private static void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sender is Form)
            {
                SchrijfPersistenceSettings(sender as Form);
            }
        }

        internal static void LeesPersistenceSettings(out Size afmeting, out Point locatie, out FormWindowState DialoogStaat)
        {
            // These fallback values stay in place if reading the settings throws before they are
            // overwritten.
            afmeting = new Size(800, 600);
            locatie = new Point(100, 100);
            DialoogStaat = FormWindowState.Normal;
            try
            {
                Properties.PersistenceSettings ps = Properties.PersistenceSettings.Default;
                locatie = ps.Dialooglocatie;
                afmeting = ps.Dialoogafmeting;

                // This builds a bounding box around all screens. Every edge starts at zero, so the
                // box always contains the origin, even when every screen lies elsewhere.
                int m_iLeftmost = 0;
                int m_iRightmost = 0;
                int m_iTopmost = 0;
                int m_iBottommost = 0;
                foreach (Screen scrLoop in Screen.AllScreens)
                {

                    if (scrLoop.Bounds.Bottom > m_iBottommost)
                    { m_iBottommost = scrLoop.Bounds.Bottom; }

                    if (scrLoop.Bounds.Top < m_iTopmost)
                    { m_iTopmost = scrLoop.Bounds.Top; }

                    if (scrLoop.Bounds.Left < m_iLeftmost)
                    { m_iLeftmost = scrLoop.Bounds.Left; }

                    if (scrLoop.Bounds.Right > m_iRightmost)
                    { m_iRightmost = scrLoop.Bounds.Right; }
                }

                // Only the top-left corner is checked, not the size. Example: screens spanning x
                // -1920..0 and 0..1920, height 1080, give left -1920, right 1920, top 0 and bottom
                // 1080. A stored location of (2500, 200) lies to the right of the box and is reset
                // to (0, 0).
                if (locatie.X < m_iLeftmost || locatie.X > m_iRightmost ||
                    locatie.Y < m_iTopmost || locatie.Y > m_iBottommost)
                {
                    locatie = new System.Drawing.Point(0, 0);
                }

                DialoogStaat = ps.Dialoogstaat;
            }
            catch
            {
            }
        }

        internal static void SchrijfPersistenceSettings(Form dialoog)
        {
            try
            {
                Properties.PersistenceSettings ps = Properties.PersistenceSettings.Default;
                if (dialoog.WindowState == FormWindowState.Normal)
                {
                    ps.Dialooglocatie = dialoog.Location;
                    ps.Dialoogafmeting = dialoog.Size;
                }
                else
                {
                    // When the form is maximized or minimized, RestoreBounds is stored. Reopening
                    // in Normal state then gets the last normal size and place, not the maximized
                    // bounds.
                    ps.Dialooglocatie = dialoog.RestoreBounds.Location;
                    ps.Dialoogafmeting = dialoog.RestoreBounds.Size;
                }
                ps.Dialoogstaat = dialoog.WindowState;

                // Any failure here, including in Save, is swallowed, so this handler never throws
                // while the window closes.
                ps.Save();
            }
            catch
            {
            }
        }
        #endregion
    }
}
