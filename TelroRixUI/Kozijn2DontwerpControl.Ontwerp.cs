/*
 * Runs the design view of one frame segment: the load handler picks the segment and fills the
 * choice trees, and the edit methods change Segment through its grid or view. Afterwards most of
 * them call Afhandelenwijziging, which lets the segment evaluate the viewer's current selection,
 * rebuilds the viewer model, refreshes the options and raises KozijnGewijzigd. The viewer's
 * selection is the shared state: edits read it through the segment's selection lists, and many
 * clear it after changing the design. Grid rebuilds, resets, splits and merges are wrapped in
 * begin and end actions of the session history, whose undo and redo end in UndoRedo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DhGeometrie;
using DhObject;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Het ontwerp van het actieve segment: het grid en de vullingen in de viewer, de selectie,
    /// de grid bewerkingen en het plaatsen van vullingen.
    /// </summary>
    public partial class Kozijn2DontwerpControl
    {
        /// <summary>
        /// True only while ToonKozijnInView hands new definitions and a new model to the viewer,
        /// marking the selection changes that this replacement causes.
        /// </summary>
        private bool mBezigMetSelectieZetten;

        /// <summary>
        /// InitializeComponent must run first because it creates the viewer, series control and
        /// size control whose events are hooked here.
        /// </summary>
        public Kozijn2DontwerpControl()
        {
            InitializeComponent();
            dh2DViewer1.SelectieVeranderend += dh2DViewer1_SelectieVeranderend;
            dh2DViewer1.SelectieVeranderd += dh2DViewer1_SelectieVeranderd;
            serieKeuzeControl1.SelectedItemChanged += serieKeuzeControl1_SelectedItemChanged;
            kozijnVullingMaat1.MaatGewijzigd += MaatWijziging;
        }

        /// <summary>
        /// Raised by OnKozijnGewijzigd as the last step of Afhandelenwijziging, after the view and
        /// options are updated.
        /// </summary>
        public event KozijnGewijzigdDelegate KozijnGewijzigd;
        public event KozijnInfoGewijzigDelegate KozijnInfoGewijzigd;
        public event SelectieGewijzigdDelegate SelectieGewijzigd;
        public event VullingPlaatsSelectieGewijzigdDelegate VullingPlaatsSelectieGewijzigd;

        /// <summary>
        /// Het segment dat ontworpen wordt.
        /// </summary>
        public DhKozijnSegment Segment { get; set; }

        /// <summary>
        /// De meting die bij CAD gevraagd is en waarop een antwoord verwacht wordt.
        /// </summary>
        public DhKozijnCADMeetVerzoek WachtOpMeetAntwoord { get; set; }

        /// <summary>
        /// The viewer holds the only copy of the selection; this property reads it each time.
        /// </summary>
        private DhGeObjectIds Selectie
        {
            get { return dh2DViewer1.Selectie; }
        }

        private void Kozijn2DontwerpControl_Load(object sender, EventArgs e)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            // Without a preset segment, the active segment of the session's frame is used. It must
            // be set before the next lines read Segment.Serie.
            if (Segment == null)
                Segment = sessie.Kozijn.ActiefSegment;
            chkAlsEenVulling.Checked = sessie.GebruikerInstellingen.AutoMergeGridVlakken;
            // The segment's own series wins; the session's active series is the fallback.
            VulVullingBomen(Segment.Serie ?? sessie.ActieveSerie);
            // Null starts the turn buttons in the fixed layout.
            ZetBewegingOpties(null);
            ToonKozijnInView();
            ZetOpties();
        }

        /// <summary>
        /// Vult de bomen van de vaste vullingen, ramen en deuren uit de serie.
        /// </summary>
        private void VulVullingBomen(DhKozijnSerie serie)
        {
            // Without a series, each tree is only cleared and stays empty.
            VulBoom(tree_vulVast, "Vast", serie?.VullingVast);
            VulBoom(tree_vulRaam, "Raam", serie?.VullingVleugelRaam);
            VulBoom(tree_vulDeur, "Deur", serie?.VullingVleugelDeur);
        }

        private static void VulBoom<T>(TreeView boom, string naam, List<T> vullingen) where T : DhKozijnVulling
        {
            boom.Nodes.Clear();
            // This early return also guarantees that groep.Nodes[0] exists below.
            if (vullingen == null || vullingen.Count == 0)
                return;
            // One group node named after the kind, with one child per fill whose Tag is the choice
            // item that placing uses.
            TreeNode groep = boom.Nodes.Add(naam);
            foreach (T vulling in vullingen)
                groep.Nodes.Add(vulling.Naam).Tag = new DhKozijnVullingKeuzeItem(vulling, null);
            groep.Expand();
            boom.SelectedNode = groep.Nodes[0];
        }

        /// <summary>
        /// Zet de draairichtingen die de gekozen vulling kent op de draaiknoppen: een vaste vulling
        /// in 1, 2 of 3 delen, een raam of deur naar de tekst van de knop.
        /// </summary>
        private void ZetBewegingOpties(DhKozijnVulling vul)
        {
            // Null counts as fixed. Fixed fills get three VastBinnen entries, where the button
            // position is the number of parts: btn_draai02 gets (VastBinnen, 2). Turning fills get
            // eight directions, each with part count 1.
            bool vast = vul == null || vul is DhKozijnVullingVast;
            DhKozijnVullingDraaiRichtingEnum[] richtingen = vast
                ? new[] { DhKozijnVullingDraaiRichtingEnum.VastBinnen, DhKozijnVullingDraaiRichtingEnum.VastBinnen, DhKozijnVullingDraaiRichtingEnum.VastBinnen }
                : new[] { DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks, DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts, DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal,
                          DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet, DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal, DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks,
                          DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts, DhKozijnVullingDraaiRichtingEnum.DraaiBuitenDubbel };
            DBBCommonUI.DBBIconButton[] knoppen = { btn_draai01, btn_draai02, btn_draai03, btn_draai04, btn_draai05, btn_draai06, btn_draai07, btn_draai08 };
            for (int i = 0; i < knoppen.Length; i++)
            {
                // Buttons past the end of the list, such as buttons 4 to 8 in the fixed layout,
                // are hidden, disabled and lose their Tag.
                bool aanwezig = i < richtingen.Length;
                knoppen[i].Tag = aanwezig ? Tuple.Create(richtingen[i], vast ? i + 1 : 1) : null;
                knoppen[i].Visible = aanwezig;
                knoppen[i].Enabled = aanwezig;
            }
        }

        /// <summary>
        /// Toont het grid en het aanzicht van het segment in de viewer.
        /// </summary>
        private void ToonKozijnInView()
        {
            if (Segment == null)
                return;
            // The grid model and, when the view is not empty, the complete view geometry are
            // merged into one new 2D model, grid first. Each geometry's sections and display
            // definitions are added in turn.
            var model = new DhGe2DModel();
            var definities = new DhGeDefinities();
            foreach (DhGeGeometrie geometrie in new[] { Segment.Grid?.Model, Segment.Aanzicht.IsEmpty ? null : Segment.Aanzicht.GeometrieCompleet })
            {
                if (geometrie == null)
                    continue;
                foreach (DhGe2DModel snede in geometrie.Snedes)
                    model.AddRange(snede);
                definities.AddRange(geometrie.AfbeeldDefinities);
            }
            // The flag brackets only the two assignments that replace viewer content.
            mBezigMetSelectieZetten = true;
            dh2DViewer1.AfbeeldDefinities = definities;
            dh2DViewer1.Model = model;
            mBezigMetSelectieZetten = false;
            // After loading, the viewer zooms to fit the whole model before drawing.
            dh2DViewer1.ZetZoomGeheel();
            dh2DViewer1.ToonModel();
        }

        /// <summary>
        /// Na een wijziging: het ontwerp opnieuw tonen, de knoppen bijwerken en het melden.
        /// </summary>
        private void Afhandelenwijziging()
        {
            // The segment evaluates the current viewer selection before ToonKozijnInView replaces
            // the model. The options are set after the redraw, and the event comes last so that
            // listeners see the updated state.
            Segment.evalSelectie(Selectie);
            ToonKozijnInView();
            ZetOpties();
            OnKozijnGewijzigd();
        }

        private void OnKozijnGewijzigd()
        {
            KozijnGewijzigd?.Invoke(this, EventArgs.Empty);
        }

        private void OnSelectieGewijzigd(List<DhKozijnPlaatsing> selectie)
        {
            SelectieGewijzigd?.Invoke(this, new DhKozijnPlaatsingSelectieEventArgs(selectie));
        }

        /// <summary>
        /// De ids van de selectie die gridvlakken zijn.
        /// </summary>
        private DhGeObjectIds GeefSelectieGrid(DhGeObjectIds selectie)
        {
            // Requires Segment.Grid to be set. For example, a selection of one grid face and one
            // profile yields only the grid face.
            return selectie * Segment.Grid.ObjectIds;
        }

        /// <summary>
        /// De ids van de selectie die geen gridvlakken zijn: profielen en vullingen van het aanzicht.
        /// </summary>
        private DhGeObjectIds GeefSelectieAanzicht(DhGeObjectIds selectie)
        {
            return selectie - Segment.Grid.ObjectIds;
        }

        private void Uitbreiden(DhKozijnRichtingEnum richting)
        {
            // Grows by one step in the given direction, limited to the selected grid faces, and
            // redraws only when the segment reports a change.
            if (Segment.Uitbreiden(richting, 1, GeefSelectieGrid(Selectie)))
                Afhandelenwijziging();
        }

        private void Verkleinen(DhKozijnRichtingEnum richting)
        {
            // Shrinks by one step regardless of selection; it redraws only on a reported change.
            if (Segment.Verkleinen(richting, 1))
                Afhandelenwijziging();
        }

        private void Uitsnijden()
        {
            if (Segment.Uitsnijden())
                Afhandelenwijziging();
        }

        /// <summary>
        /// Splitst de geselecteerde samengevoegde gridvlakken weer in hun delen.
        /// </summary>
        private bool Splitsen()
        {
            // Faces that cannot be split add nothing. If none split, the list stays empty, and
            // WijzigGrid ends the history action as failed.
            return WijzigGrid("Grid splitsen", vlakken =>
            {
                var nieuw = new List<FrameGridCell>();
                foreach (FrameGridCell vlak in vlakken)
                    if (Segment.Grid.Splitsen(vlak, out List<FrameGridCell> delen))
                        nieuw.AddRange(delen);
                return nieuw;
            });
        }

        /// <summary>
        /// Voegt de geselecteerde gridvlakken samen tot een vlak.
        /// </summary>
        private bool Samenvoegen(bool tonen)
        {
            // A failed merge returns an empty list so WijzigGrid treats it as failure. With tonen
            // false, the caller does its own redraw.
            return WijzigGrid("Grid samenvoegen", vlakken =>
                Segment.Grid.Samenvoegen(vlakken, out List<FrameGridCell> nieuw) ? nieuw : new List<FrameGridCell>(), tonen);
        }

        private bool WijzigGrid(string actie, Func<List<FrameGridCell>, List<FrameGridCell>> bewerking, bool tonen = true)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            // The history action opens before any grid change so that undo covers the whole
            // operation.
            sessie.Geschiedenis.BeginActie(actie);
            // The operation gets a copy of the selected faces, not the segment's own list.
            List<FrameGridCell> gewijzigd = bewerking(new List<FrameGridCell>(Segment.SelectieGridVlakken));
            if (gewijzigd.Count == 0)
            {
                sessie.Geschiedenis.EindActieMislukt();
                return false;
            }
            // Only a non-empty result is processed and closed as a successful action. The viewer
            // selection is then cleared, since the selected faces were just changed.
            Segment.VerwerkGridAanpassing(gewijzigd);
            sessie.Geschiedenis.EindActieGelukt();
            dh2DViewer1.Selectie = new DhGeObjectIds();
            if (tonen)
                Afhandelenwijziging();
            return true;
        }

        /// <summary>
        /// Een nieuw grid van kolommen bij rijen zonder vullingen.
        /// </summary>
        private void ResetGrid(Size kolommenRijen)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Geschiedenis.BeginActie("Nieuw grid");
            // Size.Height gives rows and Width gives columns. Kolommen 3 and Rijen 2 become
            // Size(3, 2) and then Nieuw(2, 3).
            Segment.Grid = DhKozijnGrid.Nieuw(kolommenRijen.Height, kolommenRijen.Width);
            // A new empty view drops all placed fills and profiles, matching the new grid.
            Segment.Aanzicht = new FrameView();
            sessie.Geschiedenis.EindActieGelukt();
            Afhandelenwijziging();
        }

        /// <summary>
        /// Maakt het ontwerp leeg, of zet het grid terug naar de fabrieksindeling.
        /// </summary>
        private void ResetGrid(bool naarOrigineel)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            // The history action name depends on the mode.
            sessie.Geschiedenis.BeginActie(naarOrigineel ? "Reset naar origineel" : "Leegmaken");
            if (naarOrigineel)
                Segment.Grid.ResetNaarOrigineel();
            else
                Segment.Grid.ResetNaarLeeg();
            // In both modes the view is emptied, so no fills remain on the reset grid.
            Segment.Aanzicht = new FrameView();
            sessie.Geschiedenis.EindActieGelukt();
            Afhandelenwijziging();
        }

        private void Nieuw()
        {
            IDhKozijnUser ui = DhKozijnSessieFactory.Huidig().GebruikerInstellingen;
            ResetGrid(new Size(ui.Kolommen, ui.Rijen));
        }

        private void Undo()
        {
            DhKozijnSessieFactory.Huidig().Geschiedenis.Undo();
            UndoRedo();
        }

        private void Redo()
        {
            DhKozijnSessieFactory.Huidig().Geschiedenis.Redo();
            UndoRedo();
        }

        /// <summary>
        /// Na ongedaan maken of opnieuw: het segment van het herstelde kozijn tonen.
        /// </summary>
        private void UndoRedo()
        {
            // Segment is read again from the session's frame so that the control shows the segment
            // as the history left it. The stale selection is cleared.
            Segment = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment;
            dh2DViewer1.Selectie = new DhGeObjectIds();
            Afhandelenwijziging();
        }

        /// <summary>
        /// Plaatst de vulling in de geselecteerde gridvlakken: elk vlak apart, of de vlakken eerst
        /// samengevoegd tot een vlak.
        /// </summary>
        private bool PlaatsVulling(DhKozijnVullingKeuzeItem item, DhKozijnVullingDraaiRichtingEnum richting, bool perVlak)
        {
            // Works on a copy of the selected faces. With none selected, it returns false without
            // redrawing.
            List<FrameGridCell> vlakken = new List<FrameGridCell>(Segment.SelectieGridVlakken);
            if (vlakken.Count == 0)
                return false;
            // Faces are merged only when not placing per face and more than one is selected. If
            // the merge fails, the fill goes into each face separately.
            if (!perVlak && vlakken.Count > 1 && Segment.Grid.Samenvoegen(vlakken, out List<FrameGridCell> samen))
            {
                Segment.VerwerkGridAanpassing(samen);
                vlakken = samen;
            }
            var verzoeken = new DhKozijnPlaatsRequests();
            foreach (FrameGridCell vlak in vlakken)
                verzoeken.Add(new DhKozijnPlaatsRequest(item, richting, vlak) { Verdeling = item.Verdeling });
            bool gelukt = Segment.Aanzicht.PlaatsVullingen(verzoeken, out List<DhKozijnVullingPlaatsing> geplaatst, true);
            // Selection is cleared and the view redrawn even when placing failed; only the return
            // value reports the outcome.
            dh2DViewer1.Selectie = new DhGeObjectIds();
            Afhandelenwijziging();
            return gelukt;
        }

        /// <summary>
        /// Vervangt de vullingen door de gekozen vulling in hun gridvlakken; zonder keuze houden
        /// ze hun vulling met de nieuwe draairichting.
        /// </summary>
        private bool VervangVulling(List<DhKozijnVullingPlaatsing> plaatsingen, DhKozijnVullingKeuzeItem item, DhKozijnVullingDraaiRichtingEnum richting, bool perVlak, bool tonen)
        {
            var verzoeken = new DhKozijnPlaatsRequests();
            // Iterates a snapshot of the list. Fills without a grid face are skipped.
            foreach (DhKozijnVullingPlaatsing plaatsing in plaatsingen.ToList())
            {
                FrameGridCell vlak = plaatsing.GeefGridvlak();
                if (vlak != null)
                    verzoeken.Add(new DhKozijnPlaatsRequest(item ?? new DhKozijnVullingKeuzeItem(plaatsing.Vulling, null), richting, vlak) { Verdeling = item?.Verdeling });
            }
            // With no requests, PlaceVullingen is not called and the result is false.
            bool gelukt = verzoeken.Count > 0 && Segment.Aanzicht.PlaatsVullingen(verzoeken, out List<DhKozijnVullingPlaatsing> geplaatst, true);
            // Callers that replace several fills pass false and redraw once themselves.
            if (tonen)
                Afhandelenwijziging();
            return gelukt;
        }

        /// <summary>
        /// Verdeelt de geselecteerde vaste vullingen in kolommen bij rijen.
        /// </summary>
        private void VerdeelVasteVullingen(int kolommen, int rijen)
        {
            // Only fixed fills among the selection are divided.
            Verdeel(Segment.SelectieVullingenParents.OfType<DhKozijnVullingVastPlaatsing>(), kolommen, rijen);
        }

        /// <summary>
        /// Verdeelt de geselecteerde draaiende vullingen in twee delen met een stolp.
        /// </summary>
        private void VerdeelDraaiVullingen()
        {
            // Turning fills are split into two columns and one row.
            Verdeel(Segment.SelectieVullingenParents.OfType<DhKozijnVullingDraaiPlaatsing>(), 2, 1);
        }

        private void Verdeel(IEnumerable<DhKozijnVullingPlaatsing> vullingen, int kolommen, int rijen)
        {
            var verzoeken = new DhKozijnPlaatsRequests();
            foreach (DhKozijnVullingPlaatsing vulling in vullingen.ToList())
                verzoeken.Add(new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(vulling, null), vulling.BewegingsKarakteristiek, vulling.GeefGridvlak()) { Verdeling = new FrameSize(kolommen, rijen) });
            if (verzoeken.Count > 0)
                Segment.Aanzicht.PlaatsVullingen(verzoeken, out List<DhKozijnVullingPlaatsing> geplaatst, true);
            // Redraws even when nothing was selected.
            Afhandelenwijziging();
        }

        /// <summary>
        /// Een andere variant voor de geselecteerde profielen.
        /// </summary>
        private void SelecteerVariantProfiel()
        {
            // The variants of the first selected profile are offered, and the choice applies to
            // every selected profile.
            DhKozijnProfielPlaatsing profiel = Segment.SelectieProfielen.FirstOrDefault();
            if (profiel != null)
                KiesProfiel(profiel, Segment.SelectieProfielen);
        }

        private void SelecteerStolpProfiel(DhKozijnVullingDraaiPlaatsing vulling)
        {
            if (vulling?.Stolpprofiel != null)
                KiesProfiel(vulling.Stolpprofiel, new List<DhKozijnProfielPlaatsing> { vulling.Stolpprofiel });
        }

        private void KiesProfiel(DhKozijnProfielPlaatsing profiel, List<DhKozijnProfielPlaatsing> plaatsingen)
        {
            using (var form = new FormProfielSetKeuze { Profielen = profiel.Varianten, Selectie = profiel.ProfielSet })
            {
                // Cancel or no chosen set returns without changes or redraw.
                if (form.ShowDialog(ParentForm) != DialogResult.OK || form.Selectie == null)
                    return;
                var verzoeken = new DhKozijnVervangRequests();
                foreach (DhKozijnProfielPlaatsing p in plaatsingen.ToList())
                    verzoeken.Add(new DhKozijnVervangRequest(p, form.Selectie, p.Varianten, p.Uitlijning, p.PlaatsingStatus));
                Segment.Aanzicht.VervangProfielPlaatsingen(verzoeken, out List<DhKozijnProfielPlaatsingVervanging> nieuw);
            }
            Afhandelenwijziging();
        }

        /// <summary>
        /// Zoekt glas of een paneel in de catalogus voor de geselecteerde vullingen.
        /// </summary>
        private void SelecteerInbouwelement()
        {
            // Searches the catalogue for glass.
            DhInstantie gekozen = Zoek("Selecteer glas", true);
            if (gekozen == null)
                return;
            // One element object is shared by all selected fills. Each fill keeps its fill and
            // movement, and tonen false defers the redraw to one call at the end.
            var inbouwElement = new DhKozijnInbouwElementPlaat(gekozen);
            foreach (DhKozijnVullingPlaatsing vulling in Segment.SelectieVullingenParents.ToList())
                VervangVulling(new List<DhKozijnVullingPlaatsing> { vulling }, new DhKozijnVullingKeuzeItem(vulling.Vulling, null, inbouwElement), vulling.BewegingsKarakteristiek, false, false);
            Afhandelenwijziging();
        }

        /// <summary>
        /// Een andere rekkende rechthoek van de serie voor de geselecteerde vullingen.
        /// </summary>
        private void SelecteerRekkendeRechthoek()
        {
            var menu = new ContextMenuStrip();
            // A segment without a series gives no items, and the menu is not shown.
            foreach (DhKozijnVullingRekkendeRechthoek rr in Segment.Serie?.VullingRekkendeRechthoeken ?? new List<DhKozijnVullingRekkendeRechthoek>())
            {
                var item = new DhKozijnVullingKeuzeItem(rr, null);
                // The handler reads the selection when the item is clicked, and uses the first
                // selected fill's movement for all fills.
                menu.Items.Add(rr.Naam, null, (s, e) => VervangVulling(Segment.SelectieVullingenParents, item, Segment.SelectieVullingenParents[0].BewegingsKarakteristiek, false, true));
            }
            if (menu.Items.Count > 0)
                menu.Show(btn_vervang, new Point(0, btn_vervang.Height));
        }

        private DhInstantie Zoek(string melding, bool glas)
        {
            using (var form = new FormZoeken { Owner = ParentForm })
            {
                var zoekwaarden = new List<CYMELIA.ISel>();
                // For non-glass searches this call replaces melding with its panel message and
                // searches for panels, so the ventilation search shows that title.
                form.VerwerkSelectieVoorZoeken(ref zoekwaarden, ref melding, glas);
                // Returns the instance only when Zoek reports a chosen and created result.
                return form.Zoek(melding, zoekwaarden, Guid.Empty, null) ? form.Resultaat : null;
            }
        }

        /// <summary>
        /// Zoekt een ventilatierooster in de catalogus en plaatst het.
        /// </summary>
        private void SelecteerVentilatierooster()
        {
            DhInstantie gekozen = Zoek("Selecteer ventilatierooster", false);
            if (gekozen != null)
                PlaatsVentilatierooster(gekozen);
        }

        /// <summary>
        /// Plaatst het rooster boven in de dagmaat van de geselecteerde vaste vullingen.
        /// </summary>
        private void PlaatsVentilatierooster(DhInstantie instantie)
        {
            // One grille object is placed in every selected fixed fill.
            var rooster = new DhKozijnVentilatierooster(instantie);
            foreach (DhKozijnVullingPlaatsing vulling in Segment.SelectieVullingenParents.OfType<DhKozijnVullingVastPlaatsing>().ToList())
            {
                // The top edge is the segment with the largest sum of begin and end y, which is
                // twice its mid-height. For example, edges at y 0 and y 1200 give sums 0 and 2400,
                // so the latter is chosen.
                DhGeSegment boven = vulling.GeefDagmaat().Segmenten.Cast<DhGeSegment>().OrderByDescending(s => s.BeginPunt.y + s.EindPunt.y).FirstOrDefault();
                if (boven != null)
                    Segment.Aanzicht.PlaatsVentilatierooster(rooster, vulling, boven);
            }
            Afhandelenwijziging();
        }

        private void WisVentilatierooster()
        {
            // Removes every grille from each selected fixed fill.
            foreach (DhKozijnVullingVastPlaatsing vulling in Segment.SelectieVullingenParents.OfType<DhKozijnVullingVastPlaatsing>().ToList())
                vulling.VerwijderVentilatieroosters();
            Afhandelenwijziging();
        }

        /// <summary>
        /// Het roostermenu: de roosters die het kozijn al gebruikt, zoeken en verwijderen.
        /// </summary>
        private void ToonGebruikteVentilatieroosters()
        {
            // The menu is rebuilt on each call. The name set lists each grille name once, and the
            // Tag holds the grille of the first placement found.
            cmenu_ventilatieroosters.Items.Clear();
            var namen = new HashSet<string>();
            foreach (DhKozijnVullingVastPlaatsing vulling in Segment.Aanzicht.Vullingen.OfType<DhKozijnVullingVastPlaatsing>())
                foreach (DhKozijnVentilatieroosterPlaatsing plaatsing in vulling.Ventilatieroosters)
                    if (namen.Add(plaatsing.Ventilatierooster.RoosterNaam))
                        cmenu_ventilatieroosters.Items.Add(plaatsing.Ventilatierooster.RoosterNaam, null, ventilatieroosterMenuItem_Click).Tag = plaatsing.Ventilatierooster;
            // The search and delete items always come last.
            cmenu_ventilatieroosters.Items.Add("Zoek rooster...", null, ZoekRoosterMenuItem_Click);
            cmenu_ventilatieroosters.Items.Add("Verwijder rooster", null, VerwijderRoosterMenuItem_Click);
        }

        /// <summary>
        /// Het contextmenu van de selectie: verwijderen bij geselecteerde vullingen, anders nieuw.
        /// </summary>
        private void ToonContextControl()
        {
            // The delete menu is used when it has items; otherwise the new menu is used. It opens
            // at the cursor, converted to viewer coordinates.
            ContextMenuStrip menu = cmenu_verwijder.Items.Count > 0 ? cmenu_verwijder : cmenu_nieuw;
            menu.Show(dh2DViewer1, dh2DViewer1.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// Een nieuw ontwerp uit een gekozen kozijnsjabloon.
        /// </summary>
        private void NieuwMetSjabloon()
        {
            using (var form = new FormZoekKozijnVormen())
            {
                // After OK, Sjabloon is set, since the dialog refuses to close otherwise. The view
                // is redrawn only when writing into the segment succeeds.
                if (form.ShowDialog(ParentForm) == DialogResult.OK && form.Sjabloon.schrijfKozijn(Segment))
                    Afhandelenwijziging();
            }
        }

        /// <summary>
        /// Een ontwerp uit een opgeslagen sjabloonbestand.
        /// </summary>
        private void OpenBestaandKozijn()
        {
            using (var ofd = new OpenFileDialog { Filter = "Kozijn sjablonen (*.xml)|*.xml", Title = "Kozijn openen" })
            {
                if (ofd.ShowDialog(this) != DialogResult.OK)
                    return;
                var sjabloon = new DhKozijnSjabloon(new XmlDocument(), false);
                sjabloon.leesBestand(ofd.FileName);
                // Redraws only when writing the read template into the segment succeeds.
                if (sjabloon.schrijfKozijn(Segment))
                    Afhandelenwijziging();
            }
        }

        /// <summary>
        /// Slaat het ontwerp op als kozijnsjabloon.
        /// </summary>
        private void OpslaanSjabloon()
        {
            using (var sfd = new SaveFileDialog { DefaultExt = ".xml", Filter = "Kozijn sjablonen (*.xml)|*.xml", Title = "Opslaan als sjabloon" })
            {
                if (sfd.ShowDialog(this) != DialogResult.OK)
                    return;
                // Saving changes nothing in the design, so there is no redraw.
                var sjabloon = new DhKozijnSjabloon(new XmlDocument(), true);
                sjabloon.leesKozijn(Segment);
                sjabloon.schrijfBestand(sfd.FileName);
            }
        }

        private void VerwijderElement(bool metKnop)
        {
            // Selected fills are removed first, then selected profiles, from a snapshot list, with
            // metKnop passed through.
            foreach (DhKozijnPlaatsing plaatsing in Segment.SelectieVullingenParents.Cast<DhKozijnPlaatsing>().Concat(Segment.SelectieProfielen).ToList())
                Segment.Aanzicht.VerwijderPlaatsing(plaatsing, metKnop);
            dh2DViewer1.Selectie = new DhGeObjectIds();
            Afhandelenwijziging();
        }

        private void VerwijderElement(DhKozijnUIVerwijderPlaatsing verwijder)
        {
            // Null does nothing and skips the redraw.
            if (verwijder == null)
                return;
            foreach (DhKozijnVullingPlaatsing vulling in verwijder.Vullingen)
            {
                // Rooster removes grilles only from fixed fills, and other fills are skipped.
                // Verdeling removes only the division, and any other kind removes the whole fill.
                if (verwijder.Item == DhKozijnUIVerwijderPlaatsingEnum.Rooster)
                    (vulling as DhKozijnVullingVastPlaatsing)?.VerwijderVentilatieroosters();
                else if (verwijder.Item == DhKozijnUIVerwijderPlaatsingEnum.Verdeling)
                    vulling.VerwijderVerdeling();
                else
                    Segment.Aanzicht.VerwijderPlaatsing(vulling, true);
            }
            // Profiles are always removed, whatever the kind.
            foreach (DhKozijnProfielPlaatsing profiel in verwijder.Profielen)
                Segment.Aanzicht.VerwijderPlaatsing(profiel, true);
            Afhandelenwijziging();
        }

        private bool IsSelectieVervangbaar(List<DhKozijnProfielPlaatsing> profielen, List<DhKozijnVullingPlaatsing> vullingen)
        {
            // True when at least one profile or fill is given.
            return profielen.Count + vullingen.Count > 0;
        }
    }
}
