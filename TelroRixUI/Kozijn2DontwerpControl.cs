/*
 * Keeps the editing toolbar, the context menus and the filling trees in step with the current
 * Segment selection, and turns button clicks into placement, replacement, zoom and grid actions.
 * ZetOpties is the central step: it reads the selected grid faces, profiles and fillings, the
 * session history and the debug flag, then rewrites each button's Enabled state, Tag, tooltip and
 * menu items. The turn buttons carry their direction, or a direction with a division count, in
 * their Tag; ZetOpties reads it to give focus, and btn_draai_Click reads it to place or replace a
 * filling. ZetSelectieVullingBoom syncs a filling tree with a chosen filling, and ZoomGeheel fits
 * the 2D viewer to the selection or to the whole model.
 */
using DBBCommonUI;
using DhBerichtenService;
using DhGeometrie;
using TelroRix;
using FenleRex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelroRixUI
{
    /// <summary>
    /// Hiermee kan een plaatsing getekend worden
    /// </summary>
    public partial class Kozijn2DontwerpControl
    {
        /// <summary>
        /// Starts from fixed defaults and then overrides them from the current selection, so each
        /// call rebuilds the toolbar state from scratch. btn_vervang.Tag is left holding one of the
        /// markers "vulling", "profiel" or "rekkenderechthoek", or null when nothing can be
        /// replaced.
        /// </summary>
        private void ZetOpties()
        {
            btn_vervang.Enabled = false;
            btn_rooster.Enabled = false;
            btn_vlakverdeling.Enabled = false;
            btn_grid_splits.Enabled = true;
            btn_grid_crop.Enabled = false;
            btn_grid_samenvoegen.Enabled = false;
            btn_vlakverdeling.Enabled = true;

            var vullingen = Segment.SelectieVullingen;
            var prof = Segment.SelectieProfielen;
            var selectie = Selectie;
            var parents = Segment.SelectieVullingenParents;

            // opties die selectie van het editorgrid niet ondersteunen
            bool enabled = (Segment.SelectieGridVlakken.Count > 0) || parents.Count > 0;
            // Turn buttons 01 to 07 are usable when at least one grid face or one filling parent
            // is selected; for example one selected grid face with no fillings still enables them.
            btn_draai01.Enabled = enabled;
            btn_draai02.Enabled = enabled;
            btn_draai03.Enabled = enabled;
            btn_draai04.Enabled = enabled;
            btn_draai05.Enabled = enabled;
            btn_draai06.Enabled = enabled;
            btn_draai07.Enabled = enabled;
            // btn_draai08 stays disabled whatever the selection, although it still takes part in
            // the focus search below.
            btn_draai08.Enabled = false;

            bool isVervangbaar = false;
            if (Segment != null)
            {
                if (Segment.Grid != null)
                {
                    // Merging is offered as soon as two or more grid faces are selected without
                    // asking the grid; with zero or one selected face the grid's KanSamenvoegen
                    // decides.
                    btn_grid_samenvoegen.Enabled = (Segment.SelectieGridVlakken.Count > 1) || Segment.Grid.KanSamenvoegen(Segment.SelectieGridVlakken);
                    // Splitting is decided by the grid alone here; when Grid is null the default
                    // true set at the top stands.
                    btn_grid_splits.Enabled = Segment.Grid.KanSplitsen(Segment.SelectieGridVlakken);
                }

                // selecteer de het actief draaisymbool
                if (vullingen.Count > 0)
                {
                    // Only the first selected filling decides which turn button gets focus; the
                    // rest of a multiple selection is ignored.
                    var richting = vullingen[0].BewegingsKarakteristiek;
                    // Buttons are walked in the fixed order 01 to 08 and the loop stops at the
                    // first match, so the earliest matching button wins.
                    foreach (Button draai in new DBBIconButton[] { btn_draai01, btn_draai02, btn_draai03, btn_draai04, btn_draai05, btn_draai06, btn_draai07, btn_draai08 })
                    {
                        // Buttons whose Tag is not a direction and count tuple, such as a bare
                        // direction enum, are skipped.
                        var info = draai.Tag as Tuple<DhKozijnVullingDraaiRichtingEnum, int>;
                        if (info != null)
                        {
                            // For a divided filling the direction is not compared: buttons with a
                            // count of 1 are passed over, and the first with a count above 1 gets
                            // focus.
                            if (vullingen[0].IsVerdeeld)
                            {
                                if (info.Item2 > 1)     // <- nest zo ver mogelijk
                                {
                                    draai.Focus();
                                    break;
                                }
                                continue;
                            }
                            // For an undivided filling the first button whose direction equals the
                            // filling's BewegingsKarakteristiek gets focus.
                            if (info.Item1 == richting)
                            {
                                draai.Focus();
                                break;
                            }
                        }
                    }
                }
                // Cropping needs a view with at least one filling; a missing view disables it.
                btn_grid_crop.Enabled = Segment.Aanzicht != null ? Segment.Aanzicht.Vullingen.Count > 0 : false;

                // vervang alleen als er niks geselecteerd staat in het grid
                if (Segment.SelectieGridVlakken.Count == 0)
                {
                    isVervangbaar = IsSelectieVervangbaar(prof, vullingen);
                    var profielCount = prof.Count;
                    var vullingCount = vullingen.Count;
                    // Clearing the Tag keeps no marker from an earlier selection on the button.
                    if (!isVervangbaar)
                    {
                        toolTip1.SetToolTip(btn_vervang, "Selectie is niet te vervangen.");
                        btn_vervang.Tag = null;
                    }
                    else if (profielCount > 0 && vullingCount > 0)
                    {
                        // bepaal of profiel of vulling vervangen moet worden
                        // we moeten eerst kijken of een van de onderdelen bij een vulling is geplaatst
                        var profCount = 0;
                        var vullCount = 0;
                        // For each selected id, vullCount counts hits among the fillings and
                        // profCount among the profiles; only vullCount decides below. Example: two
                        // selected ids, one equal to a profile's ObjectId and one equal to a
                        // filling's InnerVullingPlaatsing.ObjectId, give profCount 1 and vullCount
                        // 1, so the filling is replaced.
                        for (var i = 0; i < selectie.Count; i++)
                        {
                            var id = selectie[i].Id;
                            foreach (var item in vullingen)
                            {
                                // A filling with an inner placement is matched by the inner
                                // placement's id, so the outer filling's own ObjectId does not
                                // count for it.
                                if (item.InnerVullingPlaatsing != null)
                                {
                                    if (id.Equals(item.InnerVullingPlaatsing.ObjectId))
                                        vullCount++;
                                }
                                else
                                {
                                    if (id.Equals(item.ObjectId))
                                        vullCount++;
                                }
                            }
                            foreach (var pro in prof)
                            {
                                if (id.Equals(pro.ObjectId))
                                    profCount++;
                            }
                        }
                        // als er 1 of meer vullingen een object delen dan moet er een vulling vervangen worden
                        if (vullCount > 0)
                        {
                            btn_vervang.Tag = "vulling";
                            toolTip1.SetToolTip(btn_vervang, "Vulling vervangen (Spatie)");
                        }
                        else
                        {
                            // No selected id matched any filling, so the mixed selection is
                            // handled as a profile replacement.
                            btn_vervang.Tag = "profiel";
                            toolTip1.SetToolTip(btn_vervang, "Profiel vervangen (Spatie)");
                        }
                    }
                    else if (profielCount > 0)
                    {
                        btn_vervang.Tag = "profiel";
                        toolTip1.SetToolTip(btn_vervang, "Profiel vervangen (Spatie)");
                    }
                    else if (vullingCount > 0)
                    {
                        // One stretching rectangle among the selected fillings is enough to choose
                        // the "rekkenderechthoek" marker; the tooltip keeps the plain filling
                        // text.
                        if (vullingen.OfType<DhKozijnVullingRekkendeRechthoekPlaatsing>().ToList().Count > 0)
                        {
                            btn_vervang.Tag = "rekkenderechthoek";
                            toolTip1.SetToolTip(btn_vervang, "Vulling vervangen (Spatie)");
                        }
                        else
                        {
                            btn_vervang.Tag = "vulling";
                            toolTip1.SetToolTip(btn_vervang, "Vulling vervangen (Spatie)");
                        }
                    }
                }
            }
            // Replace is enabled only with an empty grid selection and a selection that
            // IsSelectieVervangbaar accepts; a null Segment leaves it off.
            btn_vervang.Enabled = isVervangbaar;

            // verwijderen
            bool verwijderbaar = false;

            var parc = prof.OfType<DhKozijnProfielGlasroedePlaatsing>().ToList();       // winkelraam roeden
            var stpln = prof.OfType<DhKozijnProfielStolpPlaatsing>().ToList();        // vulling a stolpen
            var stlptteln = prof.OfType<DhKozijnProfielBeglazingPlaatsing>().ToList();        // beglazingsprofielen
            var hnstp = new List<DhKozijnProfielPlaatsing>();             // overige profielen

            // The list starts empty and then the whole selection
            // is appended. The roede, stolp and beglazing items are then taken out one occurrence
            // at a time. Whatever is left decides whether deleting is offered.
            hnstp.AddRange(prof);
            foreach (var item in parc)
                hnstp.Remove(item);
            foreach (var item in stpln)
                hnstp.Remove(item);
            foreach (var item in stlptteln)
                hnstp.Remove(item);

            // The menu is emptied on every call so items from earlier selections never pile up;
            // handlers are attached only to the newly made items.
            cmenu_verwijder.Items.Clear();
            // Deleting is offered only when every selected profile is a roede, stolp or beglazing
            // profile, or none is selected, and at least one filling parent is selected. Example:
            // one other profile plus a filling leaves hnstp.Count at 1, so deleting stays off.
            if (hnstp.Count == 0 && parents.Count > 0)
            {
                verwijderbaar = true;
                var verVl = new List<DhKozijnVullingPlaatsing>();
                var drVl = new List<DhKozijnVullingPlaatsing>();
                var vtRVl = new List<DhKozijnVullingPlaatsing>();

                // Fixed parents with a ventilation grille go to verVl and divided ones to vtRVl;
                // divided turn fillings go to drVl, and a turn filling's inner fixed filling is
                // checked for grille and division the same way. One fixed filling can land in both
                // verVl and vtRVl.
                foreach (var item in parents)
                {
                    if (item is DhKozijnVullingVastPlaatsing)
                    {
                        if ((item as DhKozijnVullingVastPlaatsing).HeeftVentilatierooster)
                            verVl.Add(item);
                        if (item.IsVerdeeld)
                            vtRVl.Add(item);
                    }
                    if (item is DhKozijnVullingDraaiPlaatsing)
                    {
                        if (item.IsVerdeeld)
                            drVl.Add(item);
                        if (item.InnerVullingPlaatsing is DhKozijnVullingVastPlaatsing vastPlaatsing)
                        {
                            if (vastPlaatsing.HeeftVentilatierooster)
                                verVl.Add(vastPlaatsing);
                            if (vastPlaatsing.IsVerdeeld)
                                vtRVl.Add(vastPlaatsing);
                        }
                    }
                }
                {
                    // verwijder een vulling
                    var tsmi = new ToolStripMenuItem("Vullingen");
                    // The first item always covers all selected parents as whole placements.
                    tsmi.Tag = new DhKozijnUIVerwijderPlaatsing(parents, DhKozijnUIVerwijderPlaatsingEnum.Plaatsing);
                    tsmi.Click += menuVerwijderItem_Click;
                    cmenu_verwijder.Items.Add(tsmi);

                    if (verVl.Count > 0)
                    {
                        tsmi = new ToolStripMenuItem("Ventilatie roosters");
                        tsmi.Tag = new DhKozijnUIVerwijderPlaatsing(verVl, DhKozijnUIVerwijderPlaatsingEnum.Rooster);
                        tsmi.Click += menuVerwijderItem_Click;
                        cmenu_verwijder.Items.Add(tsmi);
                    }
                    if (vtRVl.Count > 0)
                    {
                        tsmi = new ToolStripMenuItem("Roede verdelingen");
                        tsmi.Tag = new DhKozijnUIVerwijderPlaatsing(vtRVl, DhKozijnUIVerwijderPlaatsingEnum.Verdeling);
                        tsmi.Click += menuVerwijderItem_Click;
                        cmenu_verwijder.Items.Add(tsmi);
                    }
                    if (drVl.Count > 0)
                    {
                        tsmi = new ToolStripMenuItem("Stolpprofielen");
                        // The stolp profile item uses the Verdeling kind with the divided turn
                        // fillings, the same kind as the roede division item.
                        tsmi.Tag = new DhKozijnUIVerwijderPlaatsing(drVl, DhKozijnUIVerwijderPlaatsingEnum.Verdeling);
                        tsmi.Click += menuVerwijderItem_Click;
                        cmenu_verwijder.Items.Add(tsmi);
                    }
                    // verwijderen onderdeel
                    if (parc.Count > 0 || stpln.Count > 0)
                    {
                        // The current session's view is searched below for the turn filling that
                        // owns each selected stolp profile.
                        var aanzicht = DhKozijnSessieFactory.Huidig().Aanzicht;
                        if (cmenu_verwijder.Items.Count > 0)
                            cmenu_verwijder.Items.Add(new ToolStripSeparator());

                        if (parc.Count > 0)
                        {
                            // Roeden are grouped by the filling they sit in, so three roeden in
                            // one filling give one menu item for that filling.
                            var vul = new List<DhKozijnVullingPlaatsing>();
                            foreach (var item in parc)
                            {
                                var v = item.Relatie.ZitInVulling;
                                if (!vul.Contains(v)) vul.Add(v);
                            }
                            foreach (var item in vul)
                            {
                                tsmi = new ToolStripMenuItem("Roede verdeling in " + item.ToepassingOmschrijving);
                                tsmi.Tag = new DhKozijnUIVerwijderPlaatsing(item, DhKozijnUIVerwijderPlaatsingEnum.Verdeling);
                                tsmi.Click += menuVerwijderItem_Click;
                                cmenu_verwijder.Items.Add(tsmi);
                            }
                        }
                        if (stpln.Count > 0)
                        {
                            foreach (var stolp in stpln)
                            {
                                var vull = stolp.Relatie.ZitInVulling;
                                // Each selected stolp profile gets an item only if some turn
                                // filling in the view has exactly that profile as its
                                // Stolpprofiel; the first such filling is used.
                                var drQvul = aanzicht.AlleVullingen.OfType<DhKozijnVullingDraaiPlaatsing>().FirstOrDefault(c => c.Stolpprofiel == stolp);
                                if (drQvul != null)
                                {
                                    tsmi = new ToolStripMenuItem("Stolpprofiel in " + drQvul.ToepassingOmschrijving);
                                    tsmi.Tag = new DhKozijnUIVerwijderPlaatsing(drQvul, DhKozijnUIVerwijderPlaatsingEnum.Verdeling);
                                    tsmi.Click += menuVerwijderItem_Click;
                                    cmenu_verwijder.Items.Add(tsmi);
                                }
                            }
                        }
                    }

                    // A menu holding only the "Vullingen" item is cleared, so a menu is kept only
                    // when it offers a choice beyond deleting whole fillings.
                    if (cmenu_verwijder.Items.Count == 1)
                        cmenu_verwijder.Items.Clear();
                }
            }
            // Deleting stays enabled whenever the condition above held, even when the menu was
            // cleared.
            btn_verwijder.Enabled = verwijderbaar;

            // stolpen
            var drai = vullingen.OfType<DhKozijnVullingDraaiPlaatsing>().ToList();
            var rechtk = vullingen.OfType<DhKozijnVullingRekkendeRechthoekPlaatsing>().ToList();
            var vast = new List<DhKozijnVullingVastPlaatsing>();
            var ds = DhKozijnSessieFactory.Huidig();
            foreach (var item in vullingen.OfType<DhKozijnVullingVastPlaatsing>().ToList())
            {
                // Only fixed fillings not sitting inside another filling are collected; the ?.
                // makes a missing Relatie count as not nested.
                if (item.Relatie?.ZitInVulling == null)
                    vast.Add(item);
            }

            btn_vlakverdeling.Enabled = vast.Count > 0 && vast[0].KanVerdelen;
            btn_stolp.Enabled = drai.Count > 0 && drai[0].KanVerdelen;
            btn_stolp.Enabled = drai.Count > 0 || rechtk.Count > 0;
            btn_vlakverdeling.Enabled = true;

            cmenu_stolp.Items.Clear();
            if (drai.Count == 1)
            {
                var vuldraai = (drai[0].Vulling as DhKozijnVullingDraai);
                var delen = vuldraai.StolpProfielen.Count;
            }

            // ventilatieroosters
            // kan het ventilatierooster getoond worden
            bool toon_rooster = false;
            var vuls = new List<DhKozijnVullingPlaatsing>();
            // The grille check looks at the selected child fillings, not at the parents used for
            // deleting.
            var vuling = Segment.SelectieVullingenChilds.OfType<DhKozijnVullingVastPlaatsing>().ToList();

            // alleen roostermogelijkheden data laten ophalen als het nodig is
            if (vuling.Count > 0)
            {
                toon_rooster = true;
                // Every selected fixed child that already has grilles is collected in vuls.
                foreach (var item in vuling)
                {
                    if (item is DhKozijnVullingVastPlaatsing)
                    {
                        if ((item as DhKozijnVullingVastPlaatsing).Ventilatieroosters.Count > 0 ||
                            item.IsVirtueel || item.IsVerdeeld)
                        {
                            toon_rooster = true;
                            if ((item as DhKozijnVullingVastPlaatsing).Ventilatieroosters.Count > 0)
                            {
                                vuls.Add(item);
                            }
                        }
                    }
                    else
                        toon_rooster = false;
                }
            }
            btn_rooster.Enabled = toon_rooster || vuls.Count == 1;
            // With exactly one grille-bearing fixed filling selected the used grilles are not
            // shown again; zero or several do call ToonGebruikteVentilatieroosters.
            if (vuls.Count != 1)
                ToonGebruikteVentilatieroosters();

            // undo / redo
            btn_undo.Enabled = ds.Geschiedenis.CountUndo > 0;
            // The undo label names the last entry of ActiesUndo; it is read only when CountUndo is
            // above zero, so Last never runs on an empty list.
            if (btn_undo.Enabled)
            {
                btn_undo.Text = "Ongedaan maken " + ds.Geschiedenis.ActiesUndo.Last().Actie;
            }
            else
            {
                btn_undo.Text = "Ongedaan maken";
            }
            toolTip1.SetToolTip(btn_undo, btn_undo.Text);

            // The redo label names the first entry of ActiesRedo, again only when CountRedo is
            // above zero; the tooltip mirrors the button text.
            btn_redo.Enabled = ds.Geschiedenis.CountRedo > 0;
            if (btn_redo.Enabled)
            {
                btn_redo.Text = "Opnieuw " + ds.Geschiedenis.ActiesRedo.First().Actie;
            }
            else
            {
                btn_redo.Text = "Opnieuw";
            }
            toolTip1.SetToolTip(btn_redo, btn_redo.Text);

            // Saving as a template starts off and is turned on only when the view's complete
            // geometry is available; if reading it throws, the empty catch leaves it off.
            cmenu_opslaan_sjabloon.Enabled = false;
            try
            {
                if (Segment != null && Segment.Aanzicht != null && Segment.Aanzicht.GeometrieCompleet != null)
                    cmenu_opslaan_sjabloon.Enabled = true;
            }
            catch { }

            // nieuw venster
            cmenu_nieuw_sjabloon.Enabled = Segment != null ? Segment.Serie != null : false;

            // debugopties
            var toon = DhKozijnWzKern.DebugOpties;
            // These debug menu entries are visible only when DhKozijnWzKern.DebugOpties is set.
            toolStripSeparator5.Visible = toon;
            cmenu_maak_gat.Visible = toon;
            cmenu_nieuw_gat.Visible = toon;
            cmenu_gridvlak_vormen.Visible = toon;
        }
        /// <summary>
        /// The filling type and its Raam or Deur variant choose the radio option and the tree to
        /// search; any other type, or a turn filling of another Soort, leaves boom null and nothing
        /// changes. A null definition returns at once.
        /// </summary>
        private void ZetSelectieVullingBoom(DhKozijnVullingKeuzeItem vullingdef)
        {
            if (vullingdef == null) return;

            TreeView boom = null;
            switch (vullingdef?.Vulling)
            {
                case DhKozijnVullingVast c:
                    vulVast.Checked = true;
                    boom = tree_vulVast;
                    break;
                case DhKozijnVullingDraai menutype when menutype.Soort == DhKozijnVullingDraaiSoortEnum.Raam:
                case DhKozijnVullingRekkendeRechthoek rr when rr.Soort == DhKozijnVullingDraaiSoortEnum.Raam:
                    vuRaam.Checked = true;
                    boom = tree_vulRaam;
                    break;
                case DhKozijnVullingDraai menutype when menutype.Soort == DhKozijnVullingDraaiSoortEnum.Deur:
                case DhKozijnVullingRekkendeRechthoek rr when rr.Soort == DhKozijnVullingDraaiSoortEnum.Deur:
                    vulDeur.Checked = true;
                    boom = tree_vulDeur;
                    break;
            }
            if (boom == null)
                return;

            // Each top-level node's direct children are matched by InbouwElementType and
            // Vulling.Naam first; only if none match is that node's subtree searched by the
            // recursive overload, and the first hit ends the search.
            foreach (TreeNode item in boom.Nodes)
            {
                foreach (TreeNode node in item.Nodes)
                {
                    DhKozijnVullingKeuzeItem con = node.Tag as DhKozijnVullingKeuzeItem;
                    if (con != null)
                    {
                        if (con.InbouwElementType == vullingdef.InbouwElementType && con.Vulling.Naam == vullingdef.Vulling.Naam)
                        {
                            boom.SelectedNode = node;
                            return;
                        }
                    }
                }
                if (ZetSelectieVullingBoom(item, vullingdef))
                    return;
            }
        }
        /// <summary>
        /// Depth-first search from ouder. The else binds to the innermost if: a node with the same
        /// InbouwElementType and name but another Vulling instance returns false without looking at
        /// its children, while a node whose type or name differs, or whose Tag is no keuze item,
        /// lets the search go on into its children.
        /// </summary>
        private bool ZetSelectieVullingBoom(TreeNode ouder, DhKozijnVullingKeuzeItem vullingdef)
        {
            var i = ouder.Tag as DhKozijnVullingKeuzeItem;
            if (i != null)
                if (i.InbouwElementType == vullingdef.InbouwElementType)
                    if (i.Vulling.Naam == vullingdef?.Vulling.Naam)
                        if (i.Vulling == vullingdef?.Vulling)
                        {
                            ouder.TreeView.SelectedNode = ouder;
                            return true;
                        }
                        else
                            return false;

            foreach (TreeNode item in ouder.Nodes)
            {
                if (ZetSelectieVullingBoom(item, vullingdef))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Zoom het aanzicht geheel in of alleen de selectie indien aanwezig
        /// </summary>
        private void ZoomGeheel()
        {
            // With a selection, the zoom box merges the bounding boxes of the selected polygons in
            // both the grid and the view; without one the whole model is shown. ToonModel runs in
            // both cases.
            if (this.Selectie.Count > 0)
            {
                // maak een bounding box van alle selectie in beide grid en aanzicht editor
                var box = new DhGeBoundingBox();
                var polygonen = Segment.Grid.Polygonen(this.GeefSelectieGrid(this.Selectie));
                for (int i = 0; i < polygonen.Count; i++)
                {
                    // Each polygon's box is merged into box with +=.
                    box += polygonen[i].BoundingBox;
                }
                polygonen = Segment.Aanzicht.Polygonen(this.GeefSelectieAanzicht(this.Selectie));
                for (int i = 0; i < polygonen.Count; i++)
                {
                    box += polygonen[i].BoundingBox;
                }
                var p = new DhGePunten();
                p.Add(box.LinksOnderVoor);
                p.Add(box.LinksBovenVoor);
                p.Add(box.RechtsBovenVoor);
                p.Add(box.RechtsOnderVoor);
                var poly = new DhGePolygoon(p);
                // The four front corners of the merged box form a polygon that is offset by 100
                // around the Z axis; the viewer zooms to that offset outline's bounding box rather
                // than to the bare selection.
                DhGePolylijn offset = poly.MaakOffset(DhGeRichting.ZAs(), 100);
                this.dh2DViewer1.ZetZoom(offset.BoundingBox);
            }
            else
            {
                this.dh2DViewer1.ZetZoomGeheel();
            }
            this.dh2DViewer1.ToonModel();
        }

        #region VullingPlaatsing drai vulling tekenen deuren ect
        /// <summary>
        /// The tree to read from is the first control of the selected tab; with no tab selected
        /// tree_vullingen is used.
        /// </summary>
        private void btn_draai_Click(object sender, EventArgs e)
        {
            // sla het tabblad op
            TreeView boom = null;
            var tab = tabVullingen.SelectedTab;
            if (tab != null)
                boom = tab.Controls[0] as TreeView;
            else
                boom = tree_vullingen;

            // punt stays 1, meaning undivided, when the Tag holds only a direction.
            int punt = 1;
            DhKozijnVullingDraaiRichtingEnum richting = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
            DBBIconButton ddl = sender as DBBIconButton;
            // Every button wired here needs either a bare direction enum or a direction and count
            // tuple as Tag; any other Tag type makes the cast below throw.
            if (ddl.Tag is DhKozijnVullingDraaiRichtingEnum)
            {
                richting = (DhKozijnVullingDraaiRichtingEnum)ddl.Tag;
            }
            else
            {
                var tag = (Tuple<DhKozijnVullingDraaiRichtingEnum, int>)ddl.Tag;
                punt = tag.Item2;
                richting = tag.Item1;
            }

            var selectieVlPlaatsing = Segment.SelectieVullingenParents;
            // autoMerge below is true when Shift is held or when the user's AutoMergeGridVlakken
            // setting is off; with the setting on and no Shift it is false.
            var ds = DhKozijnSessieFactory.Huidig();

            // auto merge vlakken
            var autoMerge = (ModifierKeys & Keys.Shift) == Keys.Shift || !ds.GebruikerInstellingen.AutoMergeGridVlakken;

            // De geselecteerde vulling
            DhKozijnVullingKeuzeItem def = null;
            if (boom.SelectedNode != null)
            {
                var item = boom.SelectedNode.Tag as DhKozijnVullingKeuzeItem;
                if (item != null)
                {
                    def = item;
                    // def is the node's own Tag object and is changed in place: a count above 1
                    // becomes FrameSize(punt, 1), so a tag count of 3 gives FrameSize(3, 1), a
                    // count of 1 clears Verdeling to null, and glass roedes are reset to
                    // Size.Empty.
                    def.Verdeling = punt > 1 ? new FrameSize(punt, 1) : null;
                    def.GlasRoedes = System.Drawing.Size.Empty;
                }
            }

            // With no filling parent selected, a new filling is placed only when a tree item is
            // selected; otherwise the click does nothing.
            if (selectieVlPlaatsing.Count == 0)
            {
                if (def != null)
                    this.PlaatsVulling(def, richting, autoMerge);
            }
            else
            {
                //als er verschillende vullingen in de grid geselecteerd zijn dan nemen wij de vulling van het eerste driaad
                if (selectieVlPlaatsing.Select(c => c.Vulling).Distinct().ToList().Count > 1)
                {
                    // When the selected parents hold more than one distinct Vulling, only the
                    // first fixed placement found is taken out, even if there are several.
                    var part = selectieVlPlaatsing.Find(c => c is DhKozijnVullingVastPlaatsing);
                    if (part != null)
                        selectieVlPlaatsing.Remove(part);
                }
                // Afhandelenwijziging runs after a replacement but not after a new placement; def
                // may be null here.
                this.VervangVulling(selectieVlPlaatsing, def, richting, autoMerge, false);
                this.Afhandelenwijziging();
            }
        }
        #endregion

        #region Gridacties
        private void btn_grid_crop_Click(object sender, EventArgs e)
        {
            this.Uitsnijden();
        }
        private void btn_grid_plus_Click(object sender, EventArgs e)
        {
            // The Tag may carry the direction for the plus button; without a Tag it extends to the
            // left.
            DhKozijnRichtingEnum richting = DhKozijnRichtingEnum.Links;
            if (btn_grid_plus.Tag != null)
                richting = (DhKozijnRichtingEnum)btn_grid_plus.Tag;

            this.Uitbreiden(richting);
        }
        /// <summary>
        /// The side buttons extend the grid in a fixed direction each.
        /// </summary>
        private void btn_grid_links_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Links);
        }
        private void btn_grid_rechts_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Rechts);
        }
        private void btn_grid_boven_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Boven);
        }
        private void btn_grid_onder_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.Onder);
        }
        /// <summary>
        /// Splitting a column or a row goes through Uitbreiden with a split direction instead of a
        /// side.
        /// </summary>
        private void cmenu_grid_plus_splits_kolom_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.SplitsVertikaal);
        }
        private void cmenu_grid_plus_splits_rij_Click(object sender, EventArgs e)
        {
            this.Uitbreiden(DhKozijnRichtingEnum.SplitsHorizontaal);
        }
        #endregion
    }
}
