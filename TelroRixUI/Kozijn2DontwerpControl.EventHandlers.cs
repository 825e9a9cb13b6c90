/*
 * Windows Forms event handlers for the frame design control. Most of them pass a toolbar, menu or
 * tree action on to a control method: growing or shrinking the grid, merging or splitting panels,
 * undo and redo, placing or replacing fills, vents and sash profiles, and resetting or zooming the
 * view. The selection handlers keep the size panel kozijnVullingMaat1 in step with what is
 * selected in the 2D viewer. Other handlers send a measurement request to the CAD side, convert
 * the current elevation to a newly chosen series, or save debug geometry. Nearly all of them work
 * on the session from DhKozijnSessieFactory.Huidig() and on the control's Segment and Selection.
 */
using System;
using System.Windows.Forms;
using TelroRix;

using FenleRex;
using DhGeometrie;
using System.Collections.Generic;
using DhKozijnWzKern = TelroRix.DhKozijnWzKern;
using Dh3DViewer = Dh3DViewer;
using GalreLin;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using DBBCommonUI;
using CYMELIA;
using TelroRixUI.Controls;
using BelnoNor;
using DhGebouwModel.Grid;
using DhGebouwModel;
using System.Drawing.Printing;
using TorleVel;
using DhBerichtenService;

namespace TelroRixUI
{
    public partial class Kozijn2DontwerpControl : UserControl
    {
        #region event handlers

        void btn_grid_samenvoegen_Click(object sender, EventArgs e)
        {
            // Samenvoegen returns false when the selected panels cannot be merged, and the user
            // then gets a warning. tlb_samenvoegen_Click does the same.
            if (!this.Samenvoegen(true))
                DhKozijnWzKern.ToonMelding("Kan geselecteerde vlakken niet samenvoegen.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        void btn_grid_splits_Click(object sender, EventArgs e)
        {
            this.Splitsen();
        }
        public void btn_info_Click(object sender, EventArgs e)
        {
            // Setting Owner to the parent form keeps the dialog modal on top of the window that
            // hosts this control.
            FormKozijnInfo form = new FormKozijnInfo
            {
                Owner = this.ParentForm,
            };

            DialogResult diag = form.ShowDialog();
            // Only an OK result raises KozijnInfoGewijzigd, carrying the brand and name read back
            // from the session's frame. The dialog itself is expected to have written any edits to
            // the session.
            if (diag == DialogResult.OK)
            {
                var k = DhKozijnSessieFactory.Huidig().Kozijn;
                KozijnInfoGewijzigd(this, new DhKozijnInfoGewijzigdEventArgs(k.KozijnMerk, k.Naam));
            }
        }
        private void btn_nieuw_Click(object sender, EventArgs e)
        {
            // The new grid takes its size from the user's settings, as columns by rows. For
            // example, Kolommen 3 and Rijen 2 give ResetGrid a Size of width 3 and height 2.
            IDhKozijnUser ui = DhKozijnSessieFactory.Huidig().GebruikerInstellingen;
            ResetGrid(new Size(ui.Kolommen, ui.Rijen));
        }

        private void btn_redo_Click(object sender, EventArgs e)
        {
            this.Redo();
        }

        private void btn_resetgrid_Click(object sender, EventArgs e)
        {
            ResetGrid(false);
        }

        private void btn_rooster_Click(object sender, EventArgs e)
        {
            SelecteerVentilatierooster();
        }

        private void btn_rooster_DropDownClick(object sender, EventArgs e)
        {
            // With an empty drop-down menu there is nothing to choose from, so clicking the arrow
            // opens the vent selection, the same as clicking the button.
            if ((this.btn_rooster.DropDownControl as ContextMenuStrip).Items.Count == 0)
            {
                SelecteerVentilatierooster();
            }
        }

        private void btn_stolp_Click(object sender, EventArgs e)
        {
            VerdeelDraaiVullingen();
        }

        private void btn_stolp_DropDownClick(object sender, EventArgs e)
        {
            // When the drop-down has no items, clicking the arrow does the same as the main
            // button, so the user still gets the sash distribution.
            if ((this.btn_stolp.DropDownControl as ContextMenuStrip).Items.Count == 0)
            {
                this.btn_stolp_Click(sender, e);
            }
        }

        private void btn_undo_Click(object sender, EventArgs e)
        {
            this.Undo();
        }

        public void btn_vervang_Click(object sender, EventArgs e)
        {
            // The Tag on btn_vervang picks which replace dialog opens. A null Tag, or any text
            // other than the three handled here, does nothing. tlb_vervangen_Click uses the same
            // dispatch.
            if (btn_vervang.Tag != null)
            {
                string tag = btn_vervang.Tag.ToString();
                switch(tag)
                {
                    case "profiel":
                        SelecteerVariantProfiel();
                        break;

                    case "vulling":
                        SelecteerInbouwelement();
                        break;

                    case "rekkenderechthoek":
                        SelecteerRekkendeRechthoek();
                        break;
                }
            }
        }

        private void btn_verwijder_Click(object sender, EventArgs e)
        {
            VerwijderElement(true);
        }

        private void btn_verwijder_DropDownClick(object sender, EventArgs e)
        {
            // When the drop-down has no items, clicking the arrow falls back to the plain delete
            // of the main button.
            if ((this.btn_verwijder.DropDownControl as ContextMenuStrip).Items.Count == 0)
            {
                this.btn_verwijder_Click(sender, e);
            }
        }
        public void btn_vlakverdeling_Click(object sender, EventArgs e)
        {
            // Panel division from this button is fixed at two by two.
            // VlakverdelingSelector_TableSizeSelected takes the size picked in the table selector
            // instead.
            this.VerdeelVasteVullingen(2, 2);
        }

        private void btn_zoom_Click(object sender, EventArgs e)
        {
            this.ZoomGeheel();
        }

        private void mCmnuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Cancelling the Opening event stops the standard context menu from showing, and
            // ToonContextControl shows the control's own context UI in its place.
            e.Cancel = true;
            ToonContextControl();
        }

        private void cmenu_grid_min_links_Click(object sender, EventArgs e)
        {
            this.Verkleinen(DhKozijnRichtingEnum.Links);
        }

        private void cmenu_grid_min_rechts_Click(object sender, EventArgs e)
        {
            this.Verkleinen(DhKozijnRichtingEnum.Rechts);
        }
        
        private void cmenu_grid_min_boven_Click(object sender, EventArgs e)
        {
            this.Verkleinen(DhKozijnRichtingEnum.Boven);
        }

        private void cmenu_grid_min_onder_Click(object sender, EventArgs e)
        {
            this.Verkleinen(DhKozijnRichtingEnum.Onder);
        }

        private void cmenu_grid_min_Opening(object sender, CancelEventArgs e)
        {
            // Each shrink item is enabled only when the grid can lose one row or column on that
            // side, so a side that cannot shrink shows up greyed out.
            this.cmenu_grid_min_boven.Enabled = this.Segment.Grid.KanVerkleinen(DhKozijnRichtingEnum.Boven, 1);
            this.cmenu_grid_min_onder.Enabled = this.Segment.Grid.KanVerkleinen(DhKozijnRichtingEnum.Onder, 1);
            this.cmenu_grid_min_links.Enabled = this.Segment.Grid.KanVerkleinen(DhKozijnRichtingEnum.Links, 1);
            this.cmenu_grid_min_rechts.Enabled = this.Segment.Grid.KanVerkleinen(DhKozijnRichtingEnum.Rechts, 1);
        }

        private void cmenu_nieuw_gat_Click(object sender, EventArgs e)
        {
            // The expected answer type is stored first, so the reply from the CAD side can be
            // matched to this hole request.
            this.WachtOpMeetAntwoord = DhKozijnCADMeetVerzoek.msciGat;

            DhBerichtMeetVerzoekNaarCAD bm = new DhBerichtMeetVerzoekNaarCAD();
            bm.Ontvanger = CYMELIA.Utilities.BepaalActiefPakket();
            bm.IsKoppeling = false;
            bm.Afzender = DhBerichtenService.ePostAdres.DhACAD;
            // A fresh Guid gives each measurement request its own session id.
            bm.SessieID = Guid.NewGuid();

            // The request asks the CAD side for a polyline that gives the outer boundary, picked
            // with the select action.
            bm.TeMetenWaarde = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhPolylijn;
            bm.TeMetenWaardeType = DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.BuitenBegrenzing;


            bm.PlaatsingsLaag = "30";
            bm.MeetActie = DhBerichtMeetVerzoekNaarCAD.eMeetActie.DhSelecteren;

            // The request carries no content. Only the fields set above describe what is to be
            // measured.
            bm.Inhoud = null;
            // Window iets geven dat in de voorgrond mag (gekozen om main window te gebruiken)
            DBBCommonUI.ProgramHelpers.VerleenVoorgrondToestemming();

            // Sending comes after foreground permission is granted, so the window that answers the
            // request is allowed to come to the front.
            bm.Verstuur();
        }

        private void cmenu_nieuw_leeg_Click(object sender, EventArgs e)
        {
            this.Nieuw();
        }

        private void cmenu_open_kozijn_Click(object sender, EventArgs e)
        {
            this.OpenBestaandKozijn();
        }

        private void cmenu_nieuw_sjabloon_Click(object sender, EventArgs e)
        {
            this.NieuwMetSjabloon();
        }

        private void cmenu_opslaan_sjabloon_Click(object sender, EventArgs e)
        {
            this.OpslaanSjabloon();
        }

        /// <summary>
        /// Runs while the selection is still changing, and can alter it before it takes effect.
        /// </summary>
        private void dh2DViewer1_SelectieVeranderend(object sender, FenleRex.SelectieVeranderendEventArgs args)
        {
            // When a selection of several objects mixes grid objects with others, the grid objects
            // are dropped and the others stay. For example, 5 selected with 2 grid ids leaves 3.
            // If all 5 are grid ids, the counts are equal and nothing is removed, so a selection
            // made only of grid objects is kept.
            if (args.Selectie.Count > 1)
            {
                DhGeObjectIds selgrid = this.GeefSelectieGrid(args.Selectie);
                if ((selgrid.Count > 0) && (args.Selectie.Count > selgrid.Count))
                {
                    args.Selectie.RemoveRange(selgrid);
                    // Writes the trimmed list back through the args' Selectie property.
                    args.Selectie = args.Selectie;
                }
            }
        }

        private void dh2DViewer1_SelectieVeranderd(object sender, FenleRex.SelectieVeranderdEventArgs args)
        {
            // Without a segment or grid there is nothing to show in the size panel, so the handler
            // stops.
            if ((this.Segment == null) || (this.Segment.Grid == null))
                return;
            
            // evalSelectie builds the placement list reported to listeners below. Selected
            // profiles and child fills are added to it afterwards.
            List<DhKozijnPlaatsing> ml = this.Segment.evalSelectie(this.Selectie);

            // An empty selection switches the size panel to grid sizes. It shows the whole grid,
            // refreshes the options and returns without raising OnSelectieGewijzigd.
            this.kozijnVullingMaat1.IsGridMaten = args.Selectie.Count == 0;
            if (args.Selectie.Count == 0)
            {
                this.kozijnVullingMaat1.Clear();
                this.kozijnVullingMaat1.Grid = this.Segment.Grid;
                this.kozijnVullingMaat1.Editable = true;
                this.kozijnVullingMaat1.Toon();
                ZetOpties();
                return;
            }
            this.kozijnVullingMaat1.Clear();


            // The size panel shows one source, in this order: the parents of selected fills, then
            // selected grid panels, then the whole grid as a fallback.
            if (this.Segment.SelectieVullingen.Count > 0)
            {
                kozijnVullingMaat1.SelectedVullingen = this.Segment.SelectieVullingenParents;
            }
            else if (this.Segment.SelectieGridVlakken.Count > 0)
            {
                kozijnVullingMaat1.SelectedGridVlakken = this.Segment.SelectieGridVlakken;
            }
            else
            {
                kozijnVullingMaat1.Grid = this.Segment.Grid;
            }

            kozijnVullingMaat1.Editable = true;
            kozijnVullingMaat1.Toon();
            if (this.Segment.SelectieProfielen.Count > 0)
            {
                ml.AddRange(Segment.SelectieProfielen);
            }
            if (this.Segment.SelectieVullingenChilds.Count > 0)
            {
                ml.AddRange(Segment.SelectieVullingenChilds);
            }
            // mBezigMetSelectieZetten suppresses the notification while the selection is being
            // set, so listeners are not told about a change that comes from the notification path
            // itself.
            if (!mBezigMetSelectieZetten)
            {
                OnSelectieGewijzigd(ml);
            }
            ZetOpties();
        }

        private void dropDown_Opening(object sender, CancelEventArgs e)
        {
        }

        private void dropdownNieuwAanzicht_SizeSelected(object sender, TableSizeEventArgs e)
        {
            ResetGrid(e.SelectedSize);
        }

        private void dropDownVlakverdeling_Opening(object sender, CancelEventArgs e)
        {
        }

        private void item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tmi = sender as ToolStripMenuItem;
            // Holding Shift while clicking is passed on to PlaatsVulling as its last argument.
            bool shift = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
            // Only items tagged with a fill choice place anything. Other tags are ignored, and the
            // fill is placed with no turn direction.
            if ((tmi.Tag != null) && (tmi.Tag is DhKozijnVullingKeuzeItem))
            {
                DhKozijnVullingKeuzeItem vullingitem = tmi.Tag as DhKozijnVullingKeuzeItem;
                PlaatsVulling(vullingitem, DhKozijnVullingDraaiRichtingEnum.NietVanToepassing, shift);
            }
        }

        private void Kozijn2DontwerpControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+Z undoes only when the debug options are on, and it shows a message box before
            // the undo.
            if ( (e.Control) && (e.KeyCode == Keys.Z) && (DhKozijnWzKern.DebugOpties))
            {
                DhKozijnWzKern.ToonMelding("Undo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Undo();
            }
        }

        private void MaatWijziging(object sender, EventArgs e)
        {
            // Size changes are first processed on the elevation, then the frame is redrawn so the
            // view shows the new sizes.
            DhKozijnSessieFactory.Huidig().Aanzicht.VerwerkMaatwijzigingen();
            this.ToonKozijnInView();
        }

        private void mnu_vulling_beglazing_Click(object sender, EventArgs e)
        {
            int cnt = this.dh2DViewer1.Selectie.Count;
        }

        private void menuStolpKies_Click(object sender, EventArgs e)
        {
            // The clicked item's Tag carries the sash placement whose profile is to be chosen.
            DhKozijnVullingDraaiPlaatsing vp = (sender as ToolStripMenuItem).Tag as DhKozijnVullingDraaiPlaatsing;
            SelecteerStolpProfiel(vp);
        }

        private void menuVerwijderItem_Click(object sender, EventArgs e)
        {
            DhKozijnUIVerwijderPlaatsing vpref = null;
            // When the Tag is not a delete placement, null is passed to VerwijderElement.
            if ((sender as ToolStripMenuItem).Tag is DhKozijnUIVerwijderPlaatsing)
            {
                vpref = (sender as ToolStripMenuItem).Tag as DhKozijnUIVerwijderPlaatsing;
            }
            VerwijderElement(vpref);
        }

        private void Selector_TableSizeSelected(object sender, TableSizeEventArgs e)
        {

        }

        private void serieKeuzeControl1_SelectedItemChanged(object sender, DhKozijnSerieInlezenEventArgs e)
        {
            // The wait cursor stays on until the finally block restores it, whether or not the
            // conversion succeeds.
            this.Cursor = Cursors.WaitCursor;            
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            DhKozijnSegment seg = sessie.Kozijn.ActiefSegment;
 
            try
            {
                int serieIndex = this.serieKeuzeControl1.SelectedItem.Naam.IndexOf("binnen", 0, StringComparison.CurrentCultureIgnoreCase);
                // The frame's outside-frame flag follows the chosen series before any conversion
                // happens.
                sessie.Kozijn.IsBuitenkozijn = this.serieKeuzeControl1.SelectedItem.IsBuitenkozijnSerie;

                // An empty elevation has nothing to convert, so the series is simply assigned. A
                // filled elevation is converted only when the series really differs and the user
                // answers Yes. Otherwise the segment keeps its old series.
                if (seg.Aanzicht.IsEmpty)
                {
                    seg.Serie = serieKeuzeControl1.SelectedItem;
                }
                else if ((seg.Serie != this.serieKeuzeControl1.SelectedItem) &&
                     (DhKozijnWzKern.ToonMelding("Wilt u het bestaande aanzicht converteren naar de nieuwe serie?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes))
                {
                    Uitsnijden();

                    // Conversion goes through a template. The current segment is read into an
                    // in-memory XML template, the series is changed, and the template is written
                    // back onto the segment so the layout is rebuilt from the new series' parts.
                    DhKozijnSjabloon ts = new DhKozijnSjabloon(new XmlDocument(), true);
                    ts.leesKozijn(seg);

                    this.Segment.Serie = this.serieKeuzeControl1.SelectedItem;
                    sessie.ActieveSerie = this.Segment.Serie;
                    seg.Serie = this.serieKeuzeControl1.SelectedItem;
                    // schrijfKozijn reports whether writing the template back succeeded. Only then
                    // is the segment reassigned here.
                    if (ts.schrijfKozijn(seg, null)) // bestaande aanzicht uit sjabloon zetten
                    {
                        this.Segment = seg;
                    }
                    this.Cursor = Cursors.Default;
                }

                // The control is always re-pointed to the session's active segment, and the series
                // use is logged, whether or not a conversion happened.
                this.Segment = sessie.Kozijn.ActiefSegment;
                ZetStatistiekGebruikteSerie();
            }
            catch (Exception ec)
            {
                // Any failure during conversion is reported to the user; the finally still restores
                // the cursor.
                DhKozijnWzKern.ToonMelding(ec.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void tlb_grid_boven_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Boven);
        }

        private void tlb_grid_links_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Links);
        }

        private void tlb_grid_onder_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Onder);
        }

        private void tlb_grid_rechts_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Rechts);
        }

        private void tlb_redo_ButtonClick(object sender, EventArgs e)
        {
            // Redo is applied to the session history, and UndoRedo then brings the control up to
            // date with the restored state. tlb_undo_ButtonClick works the same way with Undo.
            DhKozijnSessieFactory.Huidig().Geschiedenis.Redo();
            this.UndoRedo();
        }

        private void tlb_redo_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Only drop-down items whose Tag is a history entry act. Other items are ignored.
            DhKozijnUndoRedo undoIt = e.ClickedItem.Tag as DhKozijnUndoRedo;
            if (undoIt != null)
            {
                DhKozijnSessieFactory.Huidig().Geschiedenis.Undo(undoIt);
                this.UndoRedo();
            }
        }

        private void tlb_redo_DropDownOpening(object sender, EventArgs e)
        {
        }

        private void tlb_reset_Click(object sender, EventArgs e)
        {

        }

        private void tlb_reset_DropDownOpening(object sender, EventArgs e)
        {
            // The tooltip shows the grid's factory size, for example "Reset naar origineel (3 x
            // 2)" for 3 columns and 2 rows. The reset button is enabled only when the elevation
            // holds something to reset.
            if ((Segment != null) && (Segment.Grid != null))
            {
                bool aanzichtok = (!this.Segment.Aanzicht.IsEmpty);
                this.toolTip1.SetToolTip(this.btn_nieuw, "Reset naar origineel (" + Segment.Grid.FabrieksKolommen + " x " + Segment.Grid.FabrieksRijen + ")");
                this.btn_nieuw.Enabled = aanzichtok;
            }
        }

        private void tlb_reset_leegmaken_Click(object sender, EventArgs e)
        {
            ResetGrid(false);
        }

        private void tlb_reset_naarorigineel_Click(object sender, EventArgs e)
        {
            // true resets to the factory grid. The clear handler above passes false.
            this.ResetGrid(true);

        }

        private void tlb_samenvoegen_Click(object sender, EventArgs e)
        {
            if (!this.Samenvoegen(true))
                DhKozijnWzKern.ToonMelding("Kan geselecteerde vlakken niet samenvoegen.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        private void tlb_splitsen_Click(object sender, EventArgs e)
        {
            this.Splitsen();
        }

        private void tlb_undo_ButtonClick(object sender, EventArgs e)
        {
            DhKozijnSessieFactory.Huidig().Geschiedenis.Undo();
            this.UndoRedo();
        }

        private void tlb_undo_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // As in the redo drop-down, only items whose Tag is a history entry are applied.
            DhKozijnUndoRedo redoIt = e.ClickedItem.Tag as DhKozijnUndoRedo;
            if (redoIt != null)
            {
                DhKozijnSessieFactory.Huidig().Geschiedenis.Redo(redoIt);
                this.UndoRedo();
            }
        }
        private void tlb_undo_DropDownOpening(object sender, EventArgs e)
        {
        }

        private void tlb_vervangen_Click(object sender, EventArgs e)
        {
            if (btn_vervang.Tag != null)
            {
                if (btn_vervang.Tag.ToString() == "profiel")
                {
                    SelecteerVariantProfiel(); 
                }
                else if (btn_vervang.Tag.ToString() == "vulling")
                {
                    SelecteerInbouwelement(); 
                }
                else if (btn_vervang.Tag.ToString() == "rekkenderechthoek")
                {
                    SelecteerRekkendeRechthoek(); 
                }
            }
        }
        
        private void tlb_ventilatie_Click(object sender, EventArgs e)
        {
            SelecteerVentilatierooster();
        }

        private void tlb_verwijder_Click(object sender, EventArgs e)
        {
            VerwijderElement(false);
        }
        private void tlb_vlakverdeling_Click(object sender, EventArgs e)
        {
            this.VerdeelVasteVullingen(2, 2);
        }

        private void tlb_zoom_Click(object sender, EventArgs e)
        {
            // With a selection, the zoom fits the combined bounding box of the selected grid
            // polygons and the selected elevation polygons. With nothing selected, it zooms to the
            // whole model.
            if (this.Selectie.Count>0)
            {
                DhGeBoundingBox bb = new DhGeBoundingBox();
                DhGePolygonen panelen = this.Segment.Grid.Polygonen(this.GeefSelectieGrid(this.Selectie));
                for(int i = 0; i < panelen.Count; i++)
                {
                    // The box is grown with += over every panel polygon, so several selected
                    // panels give one box around all of them.
                    bb += panelen[i].BoundingBox;
                }
                panelen = this.Segment.Aanzicht.Polygonen(this.GeefSelectieAanzicht(this.Selectie));
                for(int i = 0; i < panelen.Count; i++)
                {
                    bb += panelen[i].BoundingBox;
                }
                // Zoom with some margin around the element so that its boundaries are shown
                DhGePunten selectie = new DhGePunten();
                selectie.Add(bb.LinksOnderVoor);
                selectie.Add(bb.LinksBovenVoor);
                selectie.Add(bb.RechtsBovenVoor);
                selectie.Add(bb.RechtsOnderVoor);
                // The four corners of the box form a polygon, and offsetting it by 100.0 around
                // the Z axis enlarges it on every side before the viewer zooms to its bounding
                // box.
                DhGePolylijn selVakGroter = new DhGePolygoon(selectie).MaakOffset(DhGeRichting.ZAs(), 100.0);
                dh2DViewer1.ZetZoom(selVakGroter.BoundingBox);
            }
            else
            {
                dh2DViewer1.ZetZoomGeheel();
            }
            // The model is redrawn in both cases, so the new zoom is shown.
            this.dh2DViewer1.ToonModel();
        }

        private void tree_vullingen_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView tv = sender as TreeView;

            DhKozijnVulling vul = null;

            // A tree node can carry a fill choice item or a bare fill. Both give a fill whose
            // movement options are shown. A node with any other Tag leaves the options as they
            // are.
            if (tv.SelectedNode.Tag is DhKozijnVullingKeuzeItem)
            {
                vul = (tv.SelectedNode.Tag as DhKozijnVullingKeuzeItem).Vulling;
            }
            else if (tv.SelectedNode.Tag is DhKozijnVulling)
            {
                vul = (tv.SelectedNode.Tag as DhKozijnVulling);
            }

            if (vul != null)
            {
                ZetBewegingOpties(vul);
            }

            if (this.VullingPlaatsSelectieGewijzigd != null)
            {
                // The event always gets the Tag cast to a choice item. When the node holds a bare
                // fill, that cast gives null.
                this.VullingPlaatsSelectieGewijzigd(this, new DhKozijnVullingPlaatsSelectieEventArgs(tv.SelectedNode.Tag as DhKozijnVullingKeuzeItem));
            }
        }

        private void ZetStatistiekGebruikteSerie()
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            ListStat Productview = CYMELIA.Stats.Default["Productview"] as ListStat;
            Productview.Add(sessie.ActieveSerie.Naam + " © " + sessie.ActieveFabrikant);
        }

        private void tree_vullingen_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is DhKozijnVullingKeuzeItem)
            {
                // A double click on a fill choice acts like the first turn button, and only while
                // that button is enabled.
                if (btn_draai01.Enabled) btn_draai_Click(btn_draai01, EventArgs.Empty);
            }
        }

        private void ventilatieroosterMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem ventilatierooster = sender as ToolStripMenuItem;
            // Items without a Tag do nothing. A tagged item places the vent instance that its Tag
            // carries.
            if ((ventilatierooster != null) && (ventilatierooster.Tag != null))
            {
                this.PlaatsVentilatierooster((ventilatierooster.Tag as DhKozijnVentilatierooster).Instantie);
            }
        }

        private void ZoekRoosterMenuItem_Click(object sender, EventArgs e)
        {
            SelecteerVentilatierooster();
        }

        private void VerwijderRoosterMenuItem_Click(object sender, EventArgs e)
        {
            WisVentilatierooster();
        }

        private void VlakverdelingSelector_TableSizeSelected(object sender, TableSizeEventArgs e)
        {
            // The table selector's width and height are passed as the two division counts, so
            // picking 3 by 2 gives VerdeelVasteVullingen(3, 2).
            VerdeelVasteVullingen(e.SelectedSize.Width, e.SelectedSize.Height);
        }
        #endregion

        #region debug

        void mnu_debug_aanzichtopslaan_Click(object sender, EventArgs e)
        {
            DEBUGAanzichtOpslaan();
        }

        void mnu_debug_geefdagmaat_Click(object sender, EventArgs e)
        {
            DEBUGToonDagmaat();
        }

        void mnu_debug_serieinfo_Click(object sender, EventArgs e)
        {
            DEBUGToonSerieInfo();
        }

        void mnu_debug_kozijngeometrie_Click(object sender, EventArgs e)
        {
            DEBUGKozijnGeometrieOpslaan();
        }
        private void DEBUGAanzichtOpslaan()
        {

            // Saves the schematic elevation geometry to a .dhg file of the user's choice.
            // Cancelling the dialog writes nothing.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".dhg";
            sfd.FileName = string.Empty;
            sfd.Filter = "Geometrie bestanden (*.dhg)|*.dhg";
            sfd.Title = "Aanzicht opslaan naar .dhg";
            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                DhKozijnSessieFactory.Huidig().Aanzicht.AanzichtSchematisch.Write(sfd.FileName);
            }
        }

        private void DEBUGToonDagmaat()
        {
            // Shows one message box per selected fill placement, with the width and height of its
            // daylight opening taken from the bounding box of GeefDagmaat.
            DhGeObjectIds aanzSel = GeefSelectieAanzicht(Selectie);
            if (aanzSel.Count > 0)
            {
                List<DhKozijnVullingPlaatsing> vpl = DhKozijnSessieFactory.Huidig().Aanzicht.GeefVullingplaatsingen(aanzSel);
                foreach (DhKozijnVullingPlaatsing vulling in vpl)
                {
                    DhGePolygoon dagmaat = vulling.GeefDagmaat();
                    DhKozijnWzKern.ToonMelding("Dagmaat afmeting: "+ dagmaat.BoundingBox.Lengte.ToString()+" * "+ dagmaat.BoundingBox.Hoogte.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        private void DEBUGToonSerieInfo()
        {
            FormSerieInfo sinfo = new FormSerieInfo();
            sinfo.ShowDialog(this);
        }

        private void DEBUGKozijnGeometrieOpslaan()
        {
            // Like DEBUGAanzichtOpslaan, but it writes the complete geometry of the elevation
            // instead of the schematic one.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".dhg";
            sfd.FileName = string.Empty;
            sfd.Filter = "Geometrie bestanden (*.dhg)|*.dhg";
            sfd.Title = "Kozijn opslaan naar .dhg";
            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                DhKozijnSessieFactory.Huidig().Aanzicht.GeometrieCompleet.Write(sfd.FileName);
            }

        }

        #endregion

        #region undefined
        private void chkAlsEenVulling_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            // The check box state is stored in the user settings as the automatic merge option for
            // grid panels, so later actions that read this setting pick it up.
            DhKozijnSessieFactory.Huidig().GebruikerInstellingen.AutoMergeGridVlakken = chk.Checked;
        }

        private void dbbSplitsVullingHorizontaal_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.SplitsVertikaal);
        }

        private void dbbSplitsVullingVerticaal_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.SplitsHorizontaal);
        }

        private void cmenu_spiegel_Click(object sender, EventArgs e)
        {
            // The active segment is mirrored and redrawn, and OnKozijnGewijzigd lets listeners
            // know the frame has changed.
            DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Spiegel();
            ToonKozijnInView();
            OnKozijnGewijzigd();
        }

        private void cmenu_Rand_Rechts_Click(object sender, EventArgs e)
        {

        }

        private void cmenu_Rand_Click(object sender, EventArgs e)
        {
            var _sender = sender as ToolStripMenuItem;

            // Nothing happens without a selection. The menu item's Tag text picks the edge shape.
            // A Tag that matches none of the cases leaves randen at 0.
            if (this.Selectie.Count > 0)
            {
                int randen = 0;
                switch (_sender.Tag as string)
                {
                    case "Rechthoek": randen = (int)DhKozijnGrid.RandType.Rechthoek; break;
                    case "SchuinLB": randen = (int)DhKozijnGrid.RandType.SchuinLB; break;
                    case "SchuinRB": randen = (int)DhKozijnGrid.RandType.SchuinRB; break;
                    case "SchuinLO": randen = (int)DhKozijnGrid.RandType.SchuinLO; break;
                    case "SchuinRO": randen = (int)DhKozijnGrid.RandType.SchuinRO; break;
                    case "BoogLB": randen = (int)DhKozijnGrid.RandType.BoogLB; break;
                    case "BoogRB": randen = (int)DhKozijnGrid.RandType.BoogRB; break;
                    case "BoogLO": randen = (int)DhKozijnGrid.RandType.BoogLO; break;
                    case "BoogRO": randen = (int)DhKozijnGrid.RandType.BoogRO; break;
                    case "BoogB": randen = (int)DhKozijnGrid.RandType.BoogB; break;
                }

                // The cells to check are the grid cells of the selected fills' parents plus the
                // directly selected grid panels.
                List<FrameGridCell> gridVlakken = Segment.SelectieVullingenParents.Select(c => c.GeefGridvlak()).ToList();
                gridVlakken.AddRange(Segment.SelectieGridVlakken);

                for (int i = 0; i < gridVlakken.Count; i++)
                {
                    // -1 marks a cell that is null, and the comparison below skips it. For any
                    // other cell, its shape before MaakVorm is remembered.
                    int vormDat = -1;

                    FrameGridCell gridVlak = gridVlakken[i];

                    if (gridVlak != null)
                    {
                        vormDat = gridVlak.Vorm;
                    }

                    Segment.Grid.MaakVorm(Selectie, randen);

                    // When the cell's shape has changed, its fill is placed again as the same fill
                    // with the same movement characteristic, so it fits the new shape. For
                    // example, a cell with Vorm Rechthoek that gets BoogB differs and is replaced,
                    // while a cell that already had BoogB is left alone.
                    if ((vormDat != -1) && (vormDat != randen))
                    {
                        DhKozijnVullingPlaatsing vulpllVulling = gridVlak.GeefVulling();

                        if (vulpllVulling != null)
                        {
                            DhKozijnVullingKeuzeItem item = new DhKozijnVullingKeuzeItem(vulpllVulling.Vulling, null);
                            VervangVulling(Segment.SelectieVullingenParents, item, vulpllVulling.BewegingsKarakteristiek, false, false);
                        }
                    }
                }

                // After all cells are done, the frame is redrawn once and one change notification
                // is raised.
                this.ToonKozijnInView();
                OnKozijnGewijzigd();
            }
        }

        private void cmenu_MaakGat_Click(object sender, EventArgs e)
        {
            Segment.Grid.MaakGat();
            // Afhandelenwijziging follows the grid change, so the result of MaakGat is handled
            // like any other change.
            Afhandelenwijziging();
        }

        private void tree_vullingen_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {

        }
        private void vulVast_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            // Unchecked buttons get a 1-pixel light grey border. The checked one gets a 2-pixel
            // orange border, and its tab is brought forward.
            Color bordercolor = Color.LightGray;
            int bordersize = 1;

            if (rb.Checked)
            {
                bordercolor = Color.FromArgb(0xFF, 0x80, 0x00);
                bordersize = 2;

                tabVullingen.SelectedTab = tabVast;

                // Only when the tree has a root with child nodes is the selection handler re-run
                // for its current node, so the movement options and listeners match the fill shown
                // on this tab. vuRaam_CheckedChanged does the same for the window tab.
                if (tree_vulVast.Nodes.Count > 0 && tree_vulVast.Nodes[0].Nodes.Count > 0)
                    tree_vullingen_AfterSelect(tree_vulVast, new TreeViewEventArgs(tree_vulVast.SelectedNode));
            }

            rb.FlatAppearance.BorderColor = bordercolor;
            rb.FlatAppearance.BorderSize = bordersize;
        }
        private void vuRaam_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            Color bordercolor = Color.LightGray;
            int bordersize = 1;

            if (rb.Checked)
            {
                bordercolor = Color.FromArgb(0xFF, 0x80, 0x00);
                bordersize = 2;

                tabVullingen.SelectedTab = tabRaam;

                // As on the fixed tab, the selection handler re-runs only when the window tree has
                // a root with child nodes, so the options follow that tree's current node.
                if (tree_vulRaam.Nodes.Count > 0 && tree_vulRaam.Nodes[0].Nodes.Count > 0)
                    tree_vullingen_AfterSelect(tree_vulRaam, new TreeViewEventArgs(tree_vulRaam.SelectedNode));
            }

            rb.FlatAppearance.BorderColor = bordercolor;
            rb.FlatAppearance.BorderSize = bordersize;
        }
        #endregion
    }
}
