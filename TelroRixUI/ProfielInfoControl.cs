/*
 * Shows details of a window-frame profile item in two side-by-side parts: a property grid on the
 * left and a 2D drawing of its cross-section filling the rest. Each public Toon overload first
 * clears both parts through MaakLeeg, then fills the grid through a ToonInfo overload and the
 * drawing through ToonGeometrie. The ToonInfo overloads funnel down to the list version, which
 * turns each object's searchable, non-null items into name/value rows. ToonGeometrie picks one
 * section of the geometry from the snede and verticaal flags and gives it to the viewer, zoomed to
 * fit. The grid colors are read from the user settings once, in the constructor.
 */
using TelroRix;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BelnoNor.TreeGrid;
using DhGeometrie;
using FenleRexToolControls;
using LorsaLin;

namespace TelroRixUI
{
    public class ProfielInfoControl : UserControl
    {
        /// <summary>
        /// Header, text and highlight colors as "#RRGGBB" strings for the tree grid, derived from
        /// the settings in the constructor and fixed after that.
        /// </summary>
        readonly string cKleurHeader;
        readonly string cKleurTekst;
        readonly string cKleurHilite;
        const string cKleurAchtergrond = "#FFFFFF";
        const string cKleurHeaderTekst = "#000000";
        const int cMargeRegel = 2;

        private System.ComponentModel.IContainer components = null;
        private Dh2DViewer.Dh2DViewer dh2DViewer1;
        private TreeGrid treeGrid1;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProfielInfoControl()
        {
            InitializeComponent();

            var settings = Properties.Settings.Default;
            // ToArgb gives AARRGGBB, and dropping the first two hex digits removes alpha: opaque
            // red 0xFFFF0000 gives "FFFF0000", then "FF0000", then "#FF0000". This relies on an
            // eight-digit string, which an opaque color gives.
            cKleurHeader = "#" + settings.KleurVoorLicht.ToArgb().ToString("X").Substring(2);
            cKleurTekst = "#" + settings.KleurTekstLicht.ToArgb().ToString("X").Substring(2);
            cKleurHilite = "#" + settings.KleurHilite.ToArgb().ToString("X").Substring(2);

            // Two columns, property name and value; MaakRecord and ToonInfo add exactly two Veld
            // entries per row to match.
            treeGrid1.Init(new List<string>(new[] { "Eigenschap", "Waarde" }));
            treeGrid1.ZetRegelMarge(cMargeRegel);
            treeGrid1.ZetTabelkopKleur(cKleurHeader);
            treeGrid1.ZetLetterTypeKop("Tahoma", "8.25pt", true, cKleurHeaderTekst);
            treeGrid1.ZetRegelkleuren(cKleurAchtergrond, cKleurHilite, cKleurAchtergrond, cKleurHilite);
            treeGrid1.ZetLetterTypeInhoud("MS Sans Serif", "8.25pt", false, cKleurTekst);

            dh2DViewer1.AchtergrondKleur = System.Drawing.Color.White;
            dh2DViewer1.ElementFilter = FenleRex.ElementFilters.Alle;
            dh2DViewer1.SelectieKleur = settings.KleurHilite;
            // Search paths for the viewer: the base folder and the textures folder at the DigiHuis
            // level.
            dh2DViewer1.Paden = new string[] { DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis), DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.DigiHuis) };
            dh2DViewer1.Schaal = 1;
        }

        /// <summary>
        /// Toont alles undefined
        /// </summary>
        public void Toon()
        {
            MaakLeeg();
        }

        /// <summary>
        /// Toont de informatie voor een Kozijn Profiel Plaatsing
        /// </summary>
        /// <param name="plaatsing"></param>
        public void Toon(DhKozijnProfielPlaatsing plaatsing)
        {
            // A placement shows its profile set's rows plus status, application and alignment
            // rows, and a side section that faces left when IsVerticaal(true) holds.
            MaakLeeg();
            ToonInfo(plaatsing);
            ToonGeometrie(plaatsing.Geometrie, plaatsing.IsVerticaal(true));
        }

        /// <summary>
        /// Toont de informatie voor een Kozijn Profiel Set
        /// </summary>
        /// <param name="profielSet"></param>
        public void Toon(DhKozijnProfielSet profielSet)
        {
            MaakLeeg();
            ToonInfo(profielSet);
            // A set is drawn with verticaal false, so the SnedeNaarRechts section is shown.
            ToonGeometrie(profielSet.Geometrie, false);
        }

        /// <summary>
        /// Toont de informatie voor een Kozijn Profiel
        /// </summary>
        /// <param name="profiel"></param>
        public void Toon(DhKozijnBasisObject profiel)
        {
            MaakLeeg();
            // The single object is wrapped in a one-item list so it goes through the same row
            // builder as a profile set.
            List<DhKozijnBasisObject> profielen = new List<DhKozijnBasisObject>();
            profielen.Add(profiel);
            ToonInfo(profielen);
            ToonGeometrie(profiel.Geometrie,false);
        }

        /// <summary>
        /// Toont de informatie voor een Kozijn Vulling Plaatsing
        /// </summary>
        /// <param name="vulling"></param>
        public void Toon(DhKozijnVullingPlaatsing vulling)
        {
            // Defaults to snede false, so ToonGeometrie shows the full cross-section (Doorsnede)
            // and the verticaal flag has no effect.
            Toon(vulling, false, true);
        }

        /// <summary>
        /// Toont de informatie voor een Kozijn Vulling Plaatsing
        /// </summary>
        /// <param name="vulling"></param>
        public void Toon(DhKozijnVullingPlaatsing vulling, bool snede, bool verticaal)
        {
            // Only two filling kinds are handled; any other kind leaves both parts empty after
            // MaakLeeg. ToonInfo adds rows only for the stretching-rectangle kind, so a fixed
            // filling shows a drawing over an empty grid, and its verticaal is always passed as
            // false.
            MaakLeeg();
            if (vulling is DhKozijnVullingRekkendeRechthoekPlaatsing)
            {
                ToonInfo(vulling);
                ToonGeometrie(((DhKozijnVullingRekkendeRechthoekPlaatsing)vulling).Geometrie, snede, verticaal);
            }
            else if (vulling is DhKozijnVullingVastPlaatsing)
            {
                ToonInfo(vulling);
                ToonGeometrie(((DhKozijnVullingVastPlaatsing)vulling).Geometrie, snede, false);
            }

        }

        /// <summary>
        /// ToonModel runs after the model is cleared so the viewer redraws with nothing instead of
        /// keeping the previous picture.
        /// </summary>
        private void MaakLeeg()
        {
            treeGrid1.Leegmaken();
            dh2DViewer1.Model = null;
            dh2DViewer1.ToonModel();
        }

        /// <summary>
        /// Builds one two-column row; kanKinderenHebben only sets the "&gt;" leaf symbol, while
        /// heeftKinderen is stored as given.
        /// </summary>
        private Record MaakRecord(string id, bool heeftKinderen, bool kanKinderenHebben, string naam, string waarde)
        {
            Record record = new Record();
            record.Id = id;
            record.HeeftKinderen = heeftKinderen;
            if (kanKinderenHebben)
                record.BladSymbool = ">";

            record.Velden.Add(new Veld(naam, false));
            record.Velden.Add(new Veld(waarde, false));
            return record;
        }


        /// <summary>
        /// Shortcut that always asks for a side section (snede true).
        /// </summary>
        private void ToonGeometrie(DhGeGeometrie geometrie, bool verticaal)
        {
            ToonGeometrie(geometrie, true, verticaal);
        }

        private void ToonGeometrie(DhGeGeometrie geometrie, bool snede, bool verticaal)
        {
            // The model is cleared first so a null geometry, or a null section, leaves the viewer
            // empty; the ToonModel call at the end runs in every case.
            dh2DViewer1.Model = null;
            if (geometrie != null)
            {
                dh2DViewer1.AfbeeldDefinities = geometrie.AfbeeldDefinities;

                DhGe2DModel SBase2D = null;

                // Section choice: snede true with verticaal false gives SnedeNaarRechts, snede
                // true with verticaal true gives SnedeNaarLinks, and snede false gives Doorsnede
                // whatever verticaal is.
                SnedeType gekozenSnede = SnedeType.SnedeNaarRechts;

                if (snede)
                {
                    if (verticaal)
                        gekozenSnede = SnedeType.SnedeNaarLinks;
                }
                else
                {
                    gekozenSnede = SnedeType.Doorsnede;
                }

                SBase2D = geometrie.Snedes[gekozenSnede];


                if (SBase2D != null)
                {
                    var groot2DModel = SBase2D.GeefAfbeeldModel() as DhGe2DModel;
                    // The display model gets display definitions from the geometry before the
                    // viewer receives it.
                    TelroRix.DhKozijnGeometrieHelper.BepaalAfbeeldDefinities(groot2DModel, geometrie, true, GebruikerSmaakType.Onbepaald);
                    dh2DViewer1.Model = groot2DModel;
                }

                // Zoom mode and zoom-to-fit are applied even when no section model was found.
                dh2DViewer1.Tools.MuisModus = MuisModi.Zoomen;
                dh2DViewer1.ZetZoomGeheel();
            }
            dh2DViewer1.ToonModel();            
        }

        private void ToonInfo(List<DhKozijnBasisProfiel> profielen)
        {
            // Cast plus ToList builds a new list, so the caller's list of basic profiles is left
            // unchanged.
            ToonInfo(profielen.Cast<DhKozijnBasisObject>().ToList());
        }

        /// <summary>
        /// Each object adds its own batch of rows: only items flagged Zoekbaar with a non-null
        /// Waarde become rows, each with a new GUID id, the item name and the value's ToString. An
        /// object with no such items adds an empty batch.
        /// </summary>
        private void ToonInfo(List<DhKozijnBasisObject> profielen)
        {
            foreach (var profiel in profielen)
            {
                List<Record> veldLijst = new List<Record>();
                foreach (DhItem item in profiel.Instantie.Items)
                {
                    if (item.Zoekbaar)
                    {
                        if (item.Waarde != null)
                        {
                            Record record = new Record() {Id=Guid.NewGuid().ToString(), HeeftKinderen=false };
                            record.Velden.Add(new Veld(item.Naam, false));
                            if (item.Waarde != null)
                            {
                                record.Velden.Add(new Veld(item.Waarde.ToString(), false));
                                veldLijst.Add(record);
                            }
                        }
                    }
                }
                treeGrid1.VoegToeRange(veldLijst);
            }
        }

        private void ToonInfo(DhKozijnProfielSet profielset)
        {
            // A set shows the rows of all its profiles, one batch per profile, in list order.
            ToonInfo(profielset.Profielen);
        }

        private void ToonInfo(DhKozijnProfielPlaatsing plaatsing)
        {
            // The set's rows are added first, so the three placement rows appear below them.
            ToonInfo(plaatsing.ProfielSet);
            List<Record> veldLijst = new List<Record>();
            veldLijst.Add(MaakRecord(Guid.NewGuid().ToString(),false,false,"status",plaatsing.PlaatsingStatus.ToStringNL()));
            veldLijst.Add(MaakRecord(Guid.NewGuid().ToString(), false, false, "toepassing", plaatsing.ToepassingOmschrijving));
            veldLijst.Add(MaakRecord(Guid.NewGuid().ToString(), false, false, "uitlijning", plaatsing.Uitlijning.ToString()));

            treeGrid1.VoegToeRange(veldLijst);
        }

        private void ToonInfo(DhKozijnVullingPlaatsing vulling)
        {
            List<DhKozijnBasisObject> profielen = new List<DhKozijnBasisObject>();
            if (vulling is DhKozijnVullingRekkendeRechthoekPlaatsing)
            {
                // Only the stretching rectangle of a stretching-rectangle filling is listed; for
                // any other kind the method adds nothing.
                profielen.Add((((DhKozijnVullingRekkendeRechthoekPlaatsing)vulling).Vulling as DhKozijnVullingRekkendeRechthoek).RekkendeRechthoek);
                ToonInfo(profielen);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed here before the base class disposes the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The viewer is added before the left-docked grid; WinForms docks the later-added control
        /// first, so the grid takes its 248-pixel strip and the viewer fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.dh2DViewer1 = new Dh2DViewer.Dh2DViewer();
            this.treeGrid1 = new TreeGrid();
            this.SuspendLayout();
            // 
            // dh2DViewer1
            // 
            this.dh2DViewer1.Dock = DockStyle.Fill;
            this.dh2DViewer1.Location = new System.Drawing.Point(0, 0);
            this.dh2DViewer1.Name = "dh2DViewer1";
            this.dh2DViewer1.Size = new System.Drawing.Size(475, 336);
            this.dh2DViewer1.TabIndex = 4;
            this.dh2DViewer1.ToolsVisible = false;
            // 
            // treeGrid1
            // 
            this.treeGrid1.Location = new System.Drawing.Point(0, 0);
            this.treeGrid1.Name = "treeGrid1";
            this.treeGrid1.Size = new System.Drawing.Size(248, 160);
            this.treeGrid1.TabIndex = 5;
            this.treeGrid1.Dock = DockStyle.Left;
            // 
            // ProfielInfoControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.dh2DViewer1);
            this.Controls.Add(this.treeGrid1);
            this.Name = "ProfielInfoControl";
            this.Size = new System.Drawing.Size(475, 336);
            this.ResumeLayout(false);
        }

    }
}
