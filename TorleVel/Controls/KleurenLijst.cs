/*
 * Wraps a docked, owner-drawn ListBox that shows DhKleurverwijzing items, each row painted by the
 * item's own Teken method. mWaarden and the ListBox items are kept in the same order, so a
 * selected index maps straight to mWaarden. Locked levels are held in a dictionary from level to
 * reason. A row whose level is locked is drawn with the locked flag, and hovering over it shows
 * that reason as a tooltip. Selection changes and double clicks are passed on as the control's own
 * events, with a count or an index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace TorleVel.Controls
{
    /// <summary>
    /// Lijst van kleurverwijzingen met naam, gamma, kleurvlak en bibliotheekicoon. Kleuren van
    /// vergrendelde niveaus staan grijs, met de reden als tooltip.
    /// </summary>
    internal class KleurenLijst : UserControl
    {
        public delegate void SelectieVeranderdDelegate(object sender, int AantalGeselecteerdeVerwijzingen);
        public event SelectieVeranderdDelegate SelectieVeranderd;
        public delegate void DubbelKlikDelegate(object sender, int VerwijzingIndex);
        public event DubbelKlikDelegate DubbelKlik;

        private readonly ListBox lbLijst = new ListBox();
        private readonly ToolTip ttReden = new ToolTip();
        private readonly Dictionary<NivoType, string> mVergrendeld = new Dictionary<NivoType, string>();
        private List<DhKleurverwijzing> mWaarden = new List<DhKleurverwijzing>();

        public KleurenLijst()
        {
            lbLijst.Dock = DockStyle.Fill;
            lbLijst.DrawMode = DrawMode.OwnerDrawFixed;
            // Row height is twice the font height plus 4 pixels, so a font height of 13 gives rows
            // of 30.
            lbLijst.ItemHeight = 2 * Font.Height + 4;
            // Without this the docked box would snap its height to whole rows instead of filling
            // its parent.
            lbLijst.IntegralHeight = false;
            lbLijst.SelectionMode = SelectionMode.MultiExtended;
            lbLijst.DrawItem += lbLijst_DrawItem;
            lbLijst.MouseMove += lbLijst_MouseMove;
            // Handlers receive the number of selected rows, not an index.
            lbLijst.SelectedIndexChanged += (sender, e) => SelectieVeranderd?.Invoke(this, AantalSelectie);
            // IndexFromPoint gives -1 for a double click below the last row, so handlers must
            // accept -1.
            lbLijst.MouseDoubleClick += (sender, e) => DubbelKlik?.Invoke(this, lbLijst.IndexFromPoint(e.Location));
            Controls.Add(lbLijst);
        }

        public bool Multiselectie
        {
            get { return lbLijst.SelectionMode == SelectionMode.MultiExtended; }
            set { lbLijst.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        public List<DhKleurverwijzing> Waarden
        {
            get { return mWaarden; }
            set
            {
                // Null becomes an empty list. The given list is kept by reference, and later
                // changes to it only show after Waarden is set again.
                mWaarden = value ?? new List<DhKleurverwijzing>();
                lbLijst.BeginUpdate();
                lbLijst.Items.Clear();
                lbLijst.Items.AddRange(mWaarden.ToArray());
                lbLijst.EndUpdate();
            }
        }

        public int AantalWaarden
        {
            get { return mWaarden.Count; }
        }

        public int AantalSelectie
        {
            get { return lbLijst.SelectedIndices.Count; }
        }

        public List<DhKleurverwijzing> Selectie
        {
            // Relies on mWaarden and the ListBox items having the same order.
            get { return lbLijst.SelectedIndices.Cast<int>().Select(i => mWaarden[i]).ToList(); }
            set
            {
                // Matches by ID, so other objects with the same ID select a row; IDs not in the
                // list are ignored and null selects nothing.
                HashSet<Guid> IDs = new HashSet<Guid>((value ?? new List<DhKleurverwijzing>()).Select(Verw => Verw.ID));
                lbLijst.BeginUpdate();
                lbLijst.ClearSelected();
                for (int i = 0; i < mWaarden.Count; i++)
                    if (IDs.Contains(mWaarden[i].ID)) lbLijst.SetSelected(i, true);
                lbLijst.EndUpdate();
                SelectieVeranderd?.Invoke(this, AantalSelectie);
            }
        }

        public void SelecteerAlles()
        {
            // Does nothing in single-select mode.
            if (!Multiselectie) return;
            lbLijst.BeginUpdate();
            for (int i = 0; i < mWaarden.Count; i++) lbLijst.SetSelected(i, true);
            lbLijst.EndUpdate();
        }

        public void DeselecteerAlles()
        {
            lbLijst.ClearSelected();
        }

        /// <summary>
        /// Schuift de eerste (of laatste) geselecteerde kleur in beeld.
        /// </summary>
        public void SelectieInBeeld(bool Eerste)
        {
            int Aantal = lbLijst.SelectedIndices.Count;
            if (Aantal == 0) return;
            int Index = lbLijst.SelectedIndices[Eerste ? 0 : Aantal - 1];
            // Counts the visible rows: a height of 95 with rows of 30 gives 3, and the minimum of
            // 1 covers a box shorter than one row. An index outside TopIndex to TopIndex+2 then
            // becomes the top row.
            int Zichtbaar = Math.Max(1, lbLijst.ClientSize.Height / lbLijst.ItemHeight);
            if (Index < lbLijst.TopIndex || Index >= lbLijst.TopIndex + Zichtbaar) lbLijst.TopIndex = Index;
        }

        public void ZetRechten(NivoType Niveau, bool Vergrendeld, string Reden)
        {
            // Locking again replaces the reason; unlocking a level that isn't locked changes
            // nothing. The repaint updates the grey rows.
            if (Vergrendeld) mVergrendeld[Niveau] = Reden;
            else mVergrendeld.Remove(Niveau);
            lbLijst.Invalidate();
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            // The inner list covers the whole control, so the menu must be on the list to open on
            // a right click.
            lbLijst.ContextMenuStrip = ContextMenuStrip;
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip is not in Controls, so it is disposed here instead of by the base.
            if (disposing) ttReden.Dispose();
            base.Dispose(disposing);
        }

        private void lbLijst_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Skips index -1, which occurs for an empty list, and any index past mWaarden.
            if (e.Index < 0 || e.Index >= mWaarden.Count) return;
            DhKleurverwijzing Verw = mWaarden[e.Index];
            Verw.Teken(e.Graphics, e.Bounds, BackColor, ForeColor, Font, (e.State & DrawItemState.Selected) != 0,
                (e.State & DrawItemState.Focus) != 0, mVergrendeld.ContainsKey(Verw.BiebNiveau), true);
        }

        private void lbLijst_MouseMove(object sender, MouseEventArgs e)
        {
            int Index = lbLijst.IndexFromPoint(e.Location);
            string Reden = null;
            // Reden stays null when the pointer is not over a row or that row's level isn't
            // locked.
            if (Index >= 0 && Index < mWaarden.Count) mVergrendeld.TryGetValue(mWaarden[Index].BiebNiveau, out Reden);
            // GetToolTip returns an empty string when none is set, hence the comparison with
            // empty. SetToolTip is only called when the text changes.
            if (ttReden.GetToolTip(lbLijst) != (Reden ?? string.Empty)) ttReden.SetToolTip(lbLijst, Reden);
        }
    }
}
