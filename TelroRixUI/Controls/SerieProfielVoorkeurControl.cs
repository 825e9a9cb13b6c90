/*
 * Shows the preferred profile sets and infill elements for one kozijn series as a vertical list of
 * ProfielGroepInfoControl groups, and keeps track of what the user picks. Laad stores the series
 * and template, reads the series, and then LaadVoorkeuren rebuilds the panel. Which groups appear
 * depends on the series' fill types and on counts in the template, and each group starts with an
 * earlier cached choice or else a default. Choices made in any ProfielGroepInfoControl arrive
 * through the static KeuzeVeranderd event, are cached under "serieId|groupkey", and trigger a
 * session reset and a 3D redraw. VulKeuzes and Info read the current groups back into a
 * DhKozijnSjabloonKeuze, matching each group by its key string.
 */
namespace TelroRixUI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using TelroRix;

    /// <summary>
    /// Het control voor beheer van profielen op serie niveau.
    /// </summary>
    public class SerieProfielVoorkeurControl : UserControl
    {
        /// <summary>
        /// Each constant is a group key: it is the first argument to ProfielGroepInfoControl.Init,
        /// it is matched against Sleutel in VulKeuzes, and it is appended to the series Id to form
        /// cache keys. The texts must therefore stay distinct, and renaming one leaves its cached
        /// choices unreachable.
        /// </summary>
        private const string VastBinnen = "Vast - Binnen";
        private const string VastBuiten = "Vast - Buiten";
        private const string RaamBinnen = "Raam - Binnen";
        private const string RaamBuiten = "Raam - Buiten";
        private const string DeurBinnen = "Deur - Binnen";
        private const string DeurBuiten = "Deur - Buiten";
        private const string TussenHorizontaal = "Tussen - Horizontaal";
        private const string TussenVerticaal = "Tussen - Verticaal";
        private const string InbouwGlas = "Glas";
        private const string InbouwPaneel = "Paneel";
        private const string OnderdorpelBinnen = "Onderdorpel - Binnen";
        private const string OnderdorpelBuiten = "Onderdorpel - Buiten";
        private const string BovendorpelBinnen = "Bovendorpel - Binnen";
        private const string BovendorpelBuiten = "Bovendorpel - Buiten";

        /// <summary>
        /// Series being edited, set by Laad and possibly null; while it is null the change handler
        /// ignores all events.
        /// </summary>
        private DhKozijnSerie mSerie;
        /// <summary>
        /// Template whose counts (draaiende ramen and deuren, beglaasde glasvlakken) and
        /// heeftBeglazing/heeftPanelen flags decide which groups LaadVoorkeuren builds; when it is
        /// null only the tussen groups can appear.
        /// </summary>
        private DhKozijnSjabloon mSjabloon;
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private GroepHeader groepHeader2;
        /// <summary>
        /// Profile choices keyed by "serieId|groupkey", each holding the chosen set and the variant
        /// list shown with it. Only ProfielGroepInfoControl_KeuzeVeranderd writes it and
        /// LaadVoorkeuren reads it. It lives as long as the control, so a choice survives later
        /// Laad calls and each series keeps its own entries.
        /// </summary>
        private Dictionary<string, Tuple<DhKozijnProfielSet, List<DhKozijnProfielSet>>> mCacheProfielen = new Dictionary<string, Tuple<DhKozijnProfielSet, List<DhKozijnProfielSet>>>();
        /// <summary>
        /// Same idea as the profile cache, but for glass and panel infill elements, keyed with
        /// InbouwGlas or InbouwPaneel.
        /// </summary>
        private Dictionary<string, DhKozijnInbouwElementPlaat> mCacheInbouwElementen = new Dictionary<string, DhKozijnInbouwElementPlaat>();

        /// <summary>
        /// Initialiseert een nieuwe instantie van het SerieProfielVoorkeurControl class.
        /// </summary>
        public SerieProfielVoorkeurControl()
        {
            // Builds the header and an empty flow panel; groups are added only by Laad.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the Kozijn profielset.
        /// </summary>
        public DhKozijnProfielSet Kozijnprofiel
        {
            get { return null; } set { }
        }

        /// <summary>
        /// Gets or sets the Vleugel profielset.
        /// </summary>
        public DhKozijnProfielSet Vleugelprofiel
        {
            get { return null; } set { }
        }

        /// <summary>
        /// Vul de controls met de huidge voorkeuren
        /// </summary>
        /// <param name="serie">De serie.</param>
        /// <param name="sjabloon">De sjabloon</param>
        public void Laad(DhKozijnSerie serie, DhKozijnSjabloon sjabloon)
        {
            // altijd luisteren
            ProfielGroepInfoControl.KeuzeVeranderd -= this.ProfielGroepInfoControl_KeuzeVeranderd;
            // KeuzeVeranderd is static on ProfielGroepInfoControl, so removing the handler before
            // adding it keeps exactly one subscription however often Laad runs. The handler then
            // receives changes from every such control, not only from the ones in this panel.
            ProfielGroepInfoControl.KeuzeVeranderd += this.ProfielGroepInfoControl_KeuzeVeranderd;

            // The series is stored even when it is null; in that case the panel keeps whatever
            // groups it showed before, and the handler is disabled.
            this.mSerie = serie;
            if (this.mSerie != null)
            {
                this.Cursor = Cursors.WaitCursor;

                // het opladen van de serie is nodig voor de lazy loading
                this.mSerie.Lees();
                // The template must be assigned before LaadVoorkeuren runs, because that method
                // reads its counts and flags.
                this.mSjabloon = sjabloon;
                this.LaadVoorkeuren();

                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Geeft de infomatie string terug
        /// </summary>
        /// <returns>De info</returns>
        public string Info()
        {
            // Uses a fresh choice object filled from the current groups, so the text reflects what
            // the panel shows now.
            DhKozijnSjabloonKeuze keuzes = new DhKozijnSjabloonKeuze();
            this.VulKeuzes(keuzes);

            // Names are collected in a fixed order: fixed profiles, raam, deur, infill, tussen,
            // onderdorpel and then bovendorpel, each only when its Heeft flag is set. With two
            // set, for example names A and B, the result is "A, B".
            List<string> lRijen = new List<string>();
            if (keuzes.HeeftProfielBinnen)
            {
                // For kader and vleugel sets the name comes from BasisProfiel; for infill, tussen
                // and dorpel entries the object's own Naam is used.
                lRijen.Add(keuzes.ProfielBinnen.BasisProfiel.Naam);
            }

            if (keuzes.HeeftProfielBuiten)
            {
                lRijen.Add(keuzes.ProfielBuiten.BasisProfiel.Naam);
            }

            if (keuzes.HeeftProfielRaamBinnen)
            {
                lRijen.Add(keuzes.ProfielRaamBinnen.BasisProfiel.Naam);
            }

            if (keuzes.HeeftProfielRaamBuiten)
            {
                lRijen.Add(keuzes.ProfielRaamBuiten.BasisProfiel.Naam);
            }

            if (keuzes.HeeftProfielDeurBinnen)
            {
                lRijen.Add(keuzes.ProfielDeurBinnen.BasisProfiel.Naam);
            }

            if (keuzes.HeeftProfielDeurBuiten)
            {
                lRijen.Add(keuzes.ProfielDeurBuiten.BasisProfiel.Naam);
            }

            if (keuzes.HeeftInbouwElementGlas)
            {
                lRijen.Add(keuzes.InbouwElementGlas.Naam);
            }

            if (keuzes.HeeftInbouwElementPaneel)
            {
                lRijen.Add(keuzes.InbouwElementPaneel.Naam);
            }

            if (keuzes.HeeftTussenProfielHorizontaal)
            {
                lRijen.Add(keuzes.ProfielTussenHorizontaal.Naam);
            }

            if (keuzes.HeeftTussenProfielVerticaal)
            {
                lRijen.Add(keuzes.ProfielTussenVerticaal.Naam);
            }

            if (keuzes.HeeftBinnenDorpel)
            {
                lRijen.Add(keuzes.ProfielOnderdorpelBinnen.Naam);
            }

            if (keuzes.HeeftBuitenDorpel)
            {
                lRijen.Add(keuzes.ProfielOnderdorpelBuiten.Naam);
            }

            if (keuzes.HeeftDorpelBovenBinnen)
            {
                lRijen.Add(keuzes.ProfielBovendorpelBinnen.Naam);
            }

            if (keuzes.HeeftDorpelBovenBuiten)
            {
                lRijen.Add(keuzes.ProfielBovendorpelBuiten.Naam);
            }

            // With nothing chosen the method returns an empty string.
            if (lRijen.Count > 0)
            {
                return string.Join(", ", lRijen.ToArray());
            }

            return string.Empty;
        }

        /// <summary>
        /// Implementeer de gemaakte keuzes
        /// </summary>
        /// <param name="keuzes">De keuzes control</param>
        public void VulKeuzes(DhKozijnSjabloonKeuze keuzes)
        {
            // The foreach casts every child to ProfielGroepInfoControl, which holds because
            // LaadVoorkeuren adds only such controls. Each key occurs at most once per load, so
            // each property is written by at most one group. Properties without a group keep the
            // value they had on the passed object.
            foreach (ProfielGroepInfoControl pgControl in this.flowLayoutPanel1.Controls)
            {
                switch (pgControl.Sleutel)
                {
                    case VastBinnen:
                        // The as-casts leave a property null when the group's set is not of the
                        // expected kader or vleugel type.
                        keuzes.ProfielBinnen = pgControl.Profiel as DhKozijnProfielSetKader;
                        break;
                    case VastBuiten:
                        keuzes.ProfielBuiten = pgControl.Profiel as DhKozijnProfielSetKader;
                        break;
                    case RaamBinnen:
                        keuzes.ProfielRaamBinnen = pgControl.Profiel as DhKozijnProfielSetVleugel;
                        break;
                    case RaamBuiten:
                        keuzes.ProfielRaamBuiten = pgControl.Profiel as DhKozijnProfielSetVleugel;
                        break;
                    case DeurBinnen:
                        keuzes.ProfielDeurBinnen = pgControl.Profiel as DhKozijnProfielSetVleugel;
                        break;
                    case DeurBuiten:
                        keuzes.ProfielDeurBuiten = pgControl.Profiel as DhKozijnProfielSetVleugel;
                        break;
                    case InbouwGlas:
                        keuzes.InbouwElementGlas = pgControl.InbouwElement;
                        break;
                    case InbouwPaneel:
                        keuzes.InbouwElementPaneel = pgControl.InbouwElement;
                        break;
                    case TussenHorizontaal:
                        // Tussen profiles are assigned without a cast, as the base profile set
                        // type.
                        keuzes.ProfielTussenHorizontaal = pgControl.Profiel;
                        break;
                    case TussenVerticaal:
                        keuzes.ProfielTussenVerticaal = pgControl.Profiel;
                        break;
                    case OnderdorpelBuiten:
                        keuzes.ProfielOnderdorpelBuiten = pgControl.Profiel as DhKozijnProfielSetKader;
                        break;
                    case OnderdorpelBinnen:
                        keuzes.ProfielOnderdorpelBinnen = pgControl.Profiel as DhKozijnProfielSetKader;
                        break;
                    case BovendorpelBinnen:
                        keuzes.ProfielBovendorpelBinnen = pgControl.Profiel as DhKozijnProfielSetKader;
                        break;
                    case BovendorpelBuiten:
                        keuzes.ProfielBovendorpelBuiten = pgControl.Profiel as DhKozijnProfielSetKader;
                        break;
                    // Keys not listed here are ignored.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The handler must be detached from the static event, because the event's delegate
            // list would otherwise keep this control reachable and keep calling into it after
            // disposal.
            ProfielGroepInfoControl.KeuzeVeranderd -= this.ProfielGroepInfoControl_KeuzeVeranderd;

            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialiseren van de voorkeuren en de profielen.
        /// </summary>
        private void LaadVoorkeuren()
        {
            // The current session supplies the view placements, the user's glass thickness and the
            // view that is redrawn later.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            // Old groups are removed first, so every call rebuilds the list. Controls are then
            // appended in display order: vast binnen, bovendorpel binnen, vast buiten, bovendorpel
            // buiten, tussen horizontal and vertical, raam, deur with its onderdorpel, and finally
            // glas and paneel.
            this.flowLayoutPanel1.Controls.Clear();

            // vast binnen/buiten
            var vastBinnen = this.mSerie.VullingVast.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten).ToList();
            // Fills are split by SponningType. vastBinnen, vleugelBinnen and deurBinnen hold
            // entries of type Buiten; vastSponBinnen, vleugelBuiten and deurBuiten hold entries of
            // type Binnen. The Binnen group keys go with the first three lists.
            var vastSponBinnen = this.mSerie.VullingVast.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen).ToList();
            var vleugelBinnen = this.mSerie.VullingVleugelRaam.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten).ToList();
            var vleugelBuiten = this.mSerie.VullingVleugelRaam.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen).ToList();
            var deurBinnen = this.mSerie.VullingVleugelDeur.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten).ToList();
            var deurBuiten = this.mSerie.VullingVleugelDeur.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen).ToList();

            var koProfielSet = sessie.Kozijn.ActiefSegment.Serie.Kozijnprofielen;

            // Ga op zoek naar de onderdorpel
            var onderdorpel = sessie.Aanzicht.AlleProfielen;
            // The onderdorpel variable holds all profile placements of the current view and is
            // filtered below for the bovendorpel, tussen and onderdorpel groups. profielSet and
            // profielSetVarianten are reused as out targets by every GeefDefaultProfielSet call.
            DhKozijnProfielSet profielSet = null;
            List<DhKozijnProfielSet> profielSetVarianten = null;
            string profielSetKey = string.Empty;
            // The two beglazing names are used only to choose among several fixed fills. A window
            // fill supplies the name before a door fill does, and each name stays empty unless the
            // template has at least one turning window or door on that side.
            string beglazingBinnen = string.Empty;
            string beglazingBuiten = string.Empty;

            if (vleugelBinnen.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBinnenDraaiendeRamen > 0)
            {
                beglazingBinnen = vleugelBinnen.First().Naam;
            }

            if (vleugelBuiten.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBuitenDraaiendeRamen > 0)
            {
                beglazingBuiten = vleugelBuiten.First().Naam;
            }

            if (string.IsNullOrEmpty(beglazingBinnen) && deurBinnen.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBinnenDraaiendeDeuren > 0)
            {
                beglazingBinnen = deurBinnen.First().Naam;
            }

            if (string.IsNullOrEmpty(beglazingBuiten) && deurBuiten.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBuitenDraaiendeDeuren > 0)
            {
                beglazingBuiten = deurBuiten.First().Naam;
            }

            // Entered when at least one of the three binnen fill lists is non-empty and the
            // template's binnen glasvlakken, ramen and deuren add up to more than zero. For
            // example, no fixed fills, one sash fill and one binnen raam gives 0+1+0 fills and a
            // count of 1, so the block runs but adds only the Bovendorpel group.
            if ((vastBinnen.Count + vleugelBinnen.Count + deurBinnen.Count) > 0 && this.mSjabloon != null && (this.mSjabloon.aantalBinnenBeglaasdeGlasvlakken + this.mSjabloon.aantalBinnenDraaiendeRamen + this.mSjabloon.aantalBinnenDraaiendeDeuren) > 0)
            {
                // Vast
                if (vastBinnen.Count > 0)
                {
                    profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, VastBinnen);
                    DhKozijnVullingVast vullingVast = vastBinnen.First();
                    // With several fixed fills, the one whose Naam equals beglazingBinnen is used.
                    // For fills A and B with beglazingBinnen B, that is B; when none matches, the
                    // first fill is used.
                    if (vastBinnen.Count > 1)
                    {
                        vullingVast = vastBinnen.Where(c => c.Naam == beglazingBinnen).FirstOrDefault();
                        if (vullingVast == null)
                        {
                            vullingVast = vastBinnen.First();
                        }
                    }

                    Tuple<DhKozijnProfielSet, List<DhKozijnProfielSet>> kozijnSetGecached;
                    // A cached choice wins over the fill's default, and cached groups are
                    // initialised with both flag arguments false.
                    if (this.mCacheProfielen.TryGetValue(profielSetKey, out kozijnSetGecached))
                    {
                        ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                        kozijnSet.Init(VastBinnen, kozijnSetGecached.Item1, kozijnSetGecached.Item2, false, false);
                        this.flowLayoutPanel1.Controls.Add(kozijnSet);
                    }
                    else if (vullingVast.GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                    {
                        // Reached only when GeefDefaultProfielSet returns true; otherwise no
                        // VastBinnen group is added.
                        ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                        kozijnSet.Init(VastBinnen, profielSet, profielSetVarianten, false, false);
                        this.flowLayoutPanel1.Controls.Add(kozijnSet);
                    }
                }

                // Selects placements whose description contains "bovendorpel" in any case; only
                // the first is shown, with flag arguments false and true. The buiten side runs the
                // same filter, so both Bovendorpel groups start from the same placement.
                List<DhKozijnProfielPlaatsing> profielOnderdorpelBinnen = onderdorpel.Where(c => c.ToepassingOmschrijving.ToLower().Contains("bovendorpel")).ToList();
                if (profielOnderdorpelBinnen.Count > 0)
                {
                    ProfielGroepInfoControl onderdorpelSet = new ProfielGroepInfoControl();
                    onderdorpelSet.Init(BovendorpelBinnen, profielOnderdorpelBinnen.First().ProfielSet, profielOnderdorpelBinnen.First().Varianten, false, true);
                    this.flowLayoutPanel1.Controls.Add(onderdorpelSet);
                }
            }

            // Mirrors the binnen block, using the Buiten template counts, the other three fill
            // lists and beglazingBuiten to pick a fixed fill.
            if ((vastSponBinnen.Count + vleugelBuiten.Count + deurBuiten.Count) > 0 && this.mSjabloon != null && (this.mSjabloon.aantalBuitenBeglaasdeGlasvlakken + this.mSjabloon.aantalBuitenDraaiendeRamen + this.mSjabloon.aantalBuitenDraaiendeDeuren) > 0)
            {
                // Vast
                if (vastSponBinnen.Count > 0)
                {
                    profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, VastBuiten);
                    DhKozijnVullingVast vullingVast = vastSponBinnen.First();
                    if (vastSponBinnen.Count > 1)
                    {
                        vullingVast = vastSponBinnen.Where(c => c.Naam == beglazingBuiten).FirstOrDefault();
                        if (vullingVast == null)
                        {
                            vullingVast = vastSponBinnen.First();
                        }
                    }

                    if (this.mCacheProfielen.ContainsKey(profielSetKey))
                    {
                        ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                        kozijnSet.Init(VastBuiten, this.mCacheProfielen[profielSetKey].Item1, this.mCacheProfielen[profielSetKey].Item2, false, false);
                        this.flowLayoutPanel1.Controls.Add(kozijnSet);
                    }
                    else if (vullingVast.GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                    {
                        ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                        kozijnSet.Init(VastBuiten, profielSet, profielSetVarianten, false, false);
                        this.flowLayoutPanel1.Controls.Add(kozijnSet);
                    }
                }

                List<DhKozijnProfielPlaatsing> profielOnderdorpelBuiten = onderdorpel.Where(c => c.ToepassingOmschrijving.ToLower().Contains("bovendorpel")).ToList();
                if (profielOnderdorpelBuiten.Count > 0)
                {
                    ProfielGroepInfoControl onderdorpelSet = new ProfielGroepInfoControl();
                    onderdorpelSet.Init(BovendorpelBuiten, profielOnderdorpelBuiten.First().ProfielSet, profielOnderdorpelBuiten.First().Varianten, false, true);
                    this.flowLayoutPanel1.Controls.Add(onderdorpelSet);
                }
            }

            // Selects tussen placements except those described as "stolpprofiel"; this block does
            // not depend on the template. Horizontal placements are those where IsVerticaal(true)
            // is false, and for each direction only the first placement's default set is used.
            List<DhKozijnProfielPlaatsing> tussEnProfielen = onderdorpel.Where(c => c.IsTussenPlaatsing && c.ToepassingOmschrijving.ToLower() != "stolpprofiel").ToList();

            if (tussEnProfielen.Count > 0)
            {
                // Tussen horizontaal
                List<DhKozijnProfielPlaatsing> tussenProfiel = tussEnProfielen.Where(c => !c.IsVerticaal(true)).ToList();
                if (tussenProfiel.Count != 0 && tussenProfiel.First().GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    // The horizontal group passes true as its first flag, while the vertical group
                    // passes false.
                    kozijnSet.Init(TussenHorizontaal, profielSet, profielSetVarianten, true, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }

                // Tussen verticaal
                List<DhKozijnProfielPlaatsing> tussenStolp = tussEnProfielen.Where(c => c.IsVerticaal(true)).ToList();
                if (tussenStolp.Count > 0 && tussenStolp.First().GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(TussenVerticaal, profielSet, profielSetVarianten, false, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
            }

            // Vleugel(Raam) Binnen
            if (vleugelBinnen.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBinnenDraaiendeRamen > 0)
            {
                // Cache lookup works as for fixed fills; on a miss, the default set of the first
                // fill of this kind is used.
                profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, RaamBinnen);
                if (this.mCacheProfielen.ContainsKey(profielSetKey))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(RaamBinnen, this.mCacheProfielen[profielSetKey].Item1, this.mCacheProfielen[profielSetKey].Item2, false, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
                else if (vleugelBinnen.First().GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                {
                    bool onderdorpelBinnen = false;
                    bool onderdorpelBuiten = false;

                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    // A default set whose name contains "onderdorpel" in any case sets the binnen
                    // flag here, and sets the buiten flag in the RaamBuiten branch.
                    if (profielSet.Naam.ToLower().Contains("onderdorpel"))
                    {
                        onderdorpelBinnen = true;
                    }

                    kozijnSet.Init(RaamBinnen, profielSet, profielSetVarianten, onderdorpelBinnen, onderdorpelBuiten);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
            }

            if (vleugelBuiten.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBuitenDraaiendeRamen > 0)
            {
                profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, RaamBuiten);
                if (this.mCacheProfielen.ContainsKey(profielSetKey))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(RaamBuiten, this.mCacheProfielen[profielSetKey].Item1, this.mCacheProfielen[profielSetKey].Item2, false, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
                else if (vleugelBuiten.First().GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                {
                    bool onderdorpelBinnen = false;
                    bool onderdorpelBuiten = false;

                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    if (profielSet.Naam.ToLower().Contains("onderdorpel"))
                    {
                        onderdorpelBuiten = true;
                    }

                    kozijnSet.Init(RaamBuiten, profielSet, profielSetVarianten, onderdorpelBinnen, onderdorpelBuiten);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
            }

            // Haal het onderdorpelprofiel op o.b.v. profielplaatsingen op onderdorpelniveau.
            var profielOnderdorpel = onderdorpel.Where(c => c.ToepassingOmschrijving.ToLower().Contains("onderdorpel")).ToList();

            // Deur Binnen
            if (deurBinnen.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBinnenDraaiendeDeuren > 0)
            {
                profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, DeurBinnen);
                if (this.mCacheProfielen.ContainsKey(profielSetKey))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(DeurBinnen, this.mCacheProfielen[profielSetKey].Item1, this.mCacheProfielen[profielSetKey].Item2, false, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
                else if (deurBinnen.First().GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                {
                    // Filter op standaard deursets
                    profielSetVarianten = profielSetVarianten.FindAll(delegate(DhKozijnProfielSet c) { return (c as DhKozijnProfielSetVleugel).IsDeurSet; });

                    // The variant list was just narrowed to vleugel sets with IsDeurSet, while the
                    // default set itself is kept as returned.
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(DeurBinnen, profielSet, profielSetVarianten, false, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }

                // The Onderdorpel group is added whenever this door block runs and an onderdorpel
                // placement exists, even if no door group was added above. It uses the first
                // matching placement, with the first flag true.
                if (profielOnderdorpel.Count != 0)
                {
                    // Onderdorpel bovenpaneel binnen
                    ProfielGroepInfoControl onderdorpelSet = new ProfielGroepInfoControl();

                    // Profiel onderdorpel
                    onderdorpelSet.Init(OnderdorpelBinnen, profielOnderdorpel.First().ProfielSet, profielOnderdorpel.First().Varianten, true, false);
                    this.flowLayoutPanel1.Controls.Add(onderdorpelSet);
                }
            }

            if (deurBuiten.Count > 0 && this.mSjabloon != null && this.mSjabloon.aantalBuitenDraaiendeDeuren > 0)
            {
                profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, DeurBuiten);
                if (this.mCacheProfielen.ContainsKey(profielSetKey))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(DeurBuiten, this.mCacheProfielen[profielSetKey].Item1, this.mCacheProfielen[profielSetKey].Item2, false, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
                else if (deurBuiten.First().GeefDefaultProfielSet(out profielSet, out profielSetVarianten))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();

                    bool onderdorpelOpVleugel = false;

                    // "dorpel" also matches names containing onderdorpel or bovendorpel, and the
                    // flag is set only for a non-null, non-empty default set.
                    if (profielSet != null && profielSet.Count != 0 && profielSet.Naam.ToLower().Contains("dorpel"))
                    {
                        // Controleer of het in de Default set een onderdorpel bevat.
                        onderdorpelOpVleugel = true;
                    }

                    kozijnSet.Init(DeurBuiten, profielSet, profielSetVarianten, onderdorpelOpVleugel, false);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }

                // Uses the same first placement as the binnen side, so both Onderdorpel groups
                // start with the same set.
                if (profielOnderdorpel.Count != 0)
                {
                    // Onderdorpel bovenpaneel buiten
                    ProfielGroepInfoControl onderdorpelSet = new ProfielGroepInfoControl();

                    // Profiel onderdorpel
                    onderdorpelSet.Init(OnderdorpelBuiten, profielOnderdorpel.First().ProfielSet, profielOnderdorpel.First().Varianten, true, false);
                    this.flowLayoutPanel1.Controls.Add(onderdorpelSet);
                }
            }

            // Inbouwelement - Glas
            if (this.mSjabloon != null && this.mSjabloon.heeftBeglazing)
            {
                profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, InbouwGlas);
                // Glas uses the infill cache; on a miss, a new glass element is created.
                if (this.mCacheInbouwElementen.ContainsKey(profielSetKey))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(InbouwGlas, this.mCacheInbouwElementen[profielSetKey]);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
                else
                {
                    DhKozijnVullingPlaatsing vulling = sessie.Aanzicht.Vullingen.FirstOrDefault(c => c is DhKozijnVullingVastPlaatsing);
                    // The thickness starts at the user's Glasdikte and is replaced by the
                    // DefaultDikte of the glazing system of the first fixed fill placement in the
                    // view, cast to int.
                    int dikte = sessie.GebruikerInstellingen.Glasdikte;
                    if (vulling != null)
                    {
                        dikte = (int)(vulling as DhKozijnVullingVastPlaatsing).Beglazingsysteem.DefaultDikte;
                    }

                    DhKozijnInbouwElementPlaat lInbouwElement = new DhKozijnInbouwElementPlaat(DhKozijnInstantieManager.MaakInstantieInbouwElement(DhKozijnInbouwElementPlaatType.Glas, dikte));
                    if (lInbouwElement != null)
                    {
                        ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                        kozijnSet.Init(InbouwGlas, lInbouwElement);
                        this.flowLayoutPanel1.Controls.Add(kozijnSet);
                    }
                }
            }

            // Inbouwelement - Paneel
            if (this.mSjabloon != null && this.mSjabloon.heeftPanelen)
            {
                profielSetKey = string.Format("{0}|{1}", this.mSerie.Id, InbouwPaneel);
                if (this.mCacheInbouwElementen.ContainsKey(profielSetKey))
                {
                    ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                    kozijnSet.Init(InbouwPaneel, this.mCacheInbouwElementen[profielSetKey]);
                    this.flowLayoutPanel1.Controls.Add(kozijnSet);
                }
                else
                {
                    // The panel thickness always comes from the user's Glasdikte, not from any
                    // placement.
                    DhKozijnInbouwElementPlaat lInbouwElement = new DhKozijnInbouwElementPlaat(DhKozijnInstantieManager.MaakInstantieInbouwElement(DhKozijnInbouwElementPlaatType.Paneel, DhKozijnSessieFactory.Huidig().GebruikerInstellingen.Glasdikte));
                    if (lInbouwElement != null)
                    {
                        ProfielGroepInfoControl kozijnSet = new ProfielGroepInfoControl();
                        kozijnSet.Init(InbouwPaneel, lInbouwElement);
                        this.flowLayoutPanel1.Controls.Add(kozijnSet);
                    }
                }
            }
        }

        /// <summary>
        /// Bijwerken van de profielkeuze
        /// </summary>
        /// <param name="sender">Het object</param>
        /// <param name="e">Het event</param>
        private void ProfielGroepInfoControl_KeuzeVeranderd(object sender, KeuzeVeranderdEventArgs e)
        {
            // Alleen acties ondernemen wanneer er een serie geladen is.
            if (this.mSerie != null)
            {
                // This key matches the one LaadVoorkeuren looks up: the series Id, "|", then the
                // sender's Sleutel.
                string key = string.Format("{0}|{1}", this.mSerie.Id, (sender as ProfielGroepInfoControl).Sleutel);
                // ModusProfiel decides which cache receives the change. In profile mode, the
                // sender's current variant list is stored with the chosen set so it can be offered
                // again on reload. Existing entries are replaced, so only the latest choice per
                // key is kept.
                if (e.ModusProfiel)
                {
                    var varianten = (sender as ProfielGroepInfoControl).Varianten;
                    if (this.mCacheProfielen.ContainsKey(key))
                    {
                        this.mCacheProfielen[key] = Tuple.Create(e.Profiel, varianten);
                    }
                    else
                    {
                        this.mCacheProfielen.Add(key, Tuple.Create(e.Profiel, varianten));
                    }
                }
                else
                {
                    if (this.mCacheInbouwElementen.ContainsKey(key))
                    {
                        this.mCacheInbouwElementen[key] = e.InbouwElement;
                    }
                    else
                    {
                        this.mCacheInbouwElementen.Add(key, e.InbouwElement);
                    }
                }

                // Update het aanzicht
                DhKozijnSessie lSessie = DhKozijnSessieFactory.Huidig();
                // The session is reset and then, if it has a view, the 3D view is redrawn so the
                // change becomes visible.
                lSessie.Reset();
                if (lSessie != null && lSessie.Aanzicht != null)
                {
                    lSessie.Aanzicht.Herteken3D();
                }
            }
        }

        /// <summary>
        /// Opbouw van de controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.groepHeader2 = new GroepHeader(this.components);
            this.SuspendLayout();

            // flowLayoutPanel1
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 25);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(232, 311);
            this.flowLayoutPanel1.TabIndex = 10;

            // groepHeader2
            this.groepHeader2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groepHeader2.BackColor = System.Drawing.Color.FromArgb(189, 201, 213);
            this.groepHeader2.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold);
            this.groepHeader2.Location = new System.Drawing.Point(0, 0);
            this.groepHeader2.Margin = new Padding(10, 0, 0, 0);
            this.groepHeader2.Name = "groepHeader2";
            this.groepHeader2.Size = new System.Drawing.Size(232, 23);
            this.groepHeader2.TabIndex = 4;
            this.groepHeader2.Text = "Voorkeur profielen";
            this.groepHeader2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // SerieProfielVoorkeurControl
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.groepHeader2);
            this.Name = "SerieProfielVoorkeurControl";
            this.Size = new System.Drawing.Size(232, 336);
            this.ResumeLayout(false);
        }
    }
}
