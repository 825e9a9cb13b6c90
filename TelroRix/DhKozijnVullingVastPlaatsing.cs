using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using DhOplosser;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace TelroRix
{
    [Guid("B46A250C-6ED1-4D86-B862-D26B37A4707E")]
    public class DhKozijnVullingVastPlaatsing : DhKozijnVullingPlaatsing
    {
        #region Members

        /// <summary>
        /// Name of the element that XmlWrite creates to wrap all of this filling's data; the
        /// version constant below is written onto that same element.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnVullingVastPlaatsing";
        private const int mKlasseVersie = 1;
        /// <summary>
        /// Shared cache of the pane outline in 3D. InbouwElementVlak, InbouwElementVlak2 and
        /// InbouwElementVlak4 all fill and return this one field, so whichever getter runs first
        /// after Herteken decides its value for the others; XmlRead can also restore it from saved
        /// XML.
        /// </summary>
        private DhGePolygoon mInbouwelementVlak;
        /// <summary>
        /// The glass or panel plate itself; its Dikte feeds the pane height offset, the description
        /// text and the defaults of the glazing system.
        /// </summary>
        private DhKozijnInbouwElementPlaat mInbouwElement;
        /// <summary>
        /// This filling's private copy of the chosen filling's glazing system, made lazily by the
        /// Beglazingsysteem getter, so VerschaalBeglazing can rescale it without touching the
        /// shared choice.
        /// </summary>
        private DhKozijnBeglazingsysteem mBeglazingsysteem;
        /// <summary>
        /// Glazing bead placements. MaakPlaatsing creates one per carrier of Buitenkant; the 3D
        /// code reads index 0 only after checking that merged models exist.
        /// </summary>
        private List<DhKozijnProfielPlaatsing> mGlaslatten = new List<DhKozijnProfielPlaatsing>();
        /// <summary>
        /// Setting profiles on the frame-profile side. MaakPlaatsing adds one next to each bead, so
        /// index i pairs with bead i; Lees uses the bead count to split stored setting profiles
        /// between this list and the next.
        /// </summary>
        private List<DhKozijnProfielPlaatsing> mGzpProfiel = new List<DhKozijnProfielPlaatsing>();
        /// <summary>
        /// Setting profiles on the bead side, created only for beads whose profile has no built-in
        /// setting profile, so this list can be shorter than the bead list.
        /// </summary>
        private List<DhKozijnProfielPlaatsing> mGzpGlaslat = new List<DhKozijnProfielPlaatsing>();
        /// <summary>
        /// Glazing bar placements of a divided filling; Verdeel creates them as horizontal rows
        /// first, then vertical columns, and Verschaal rescales them by that same index order.
        /// </summary>
        private List<DhKozijnProfielPlaatsing> mGlasroeden = new List<DhKozijnProfielPlaatsing>();
        /// <summary>
        /// Ventilation grille placements; PlaatsVentilatierooster removes the first existing grille
        /// before adding a new one.
        /// </summary>
        private List<DhKozijnVentilatieroosterPlaatsing> mRoosters = new List<DhKozijnVentilatieroosterPlaatsing>();
        /// <summary>
        /// Faces drawn for the undivided infill in the schematic view; their KoppelId values are
        /// reported through ObjectIds, so they exist only after AanzichtSchematisch has run or
        /// XmlRead restored them.
        /// </summary>
        private List<DhGe2DElement> mVullingVlakken = new List<DhGe2DElement>();

        #endregion Members

        #region Constructors

        /// <summary>
        /// Creer een instantie van een vulling plaatsing vast.
        /// </summary>
        internal DhKozijnVullingVastPlaatsing() : base() { }

        /// <summary>
        /// Restores a filling from saved XML; all state, including the base class part, comes from
        /// XmlRead.
        /// </summary>
        internal DhKozijnVullingVastPlaatsing(XmlNode ParentNode) : base()
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Builds a filling from an instance in the project model; Lees reports problems through
        /// the session error list, and its true or false result is not kept here.
        /// </summary>
        internal DhKozijnVullingVastPlaatsing(DhInstantie instantie, DhInstantiesModel project, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            Lees(instantie, project, basisvlak, randprofielen, vullingDef);
        }

        /// <summary>
        /// Maak een kozijnvulling plaatsing obhv kozijn vulling keuze.
        /// </summary>
        internal DhKozijnVullingVastPlaatsing(DhKozijnVullingVast vulling, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
            : base(vulling, (DhKozijnProfielSet)null, basisvlak, randprofielen, inbouwElementType, inbouwElementDikte, inbouwElement)
        {
            // The system is copied only when nothing has set it yet. It has to exist before
            // VerschaalBeglazing, which compares the first edge profile's fit with the system's
            // contra fit.
            if (mBeglazingsysteem == null)
            {
                Beglazingsysteem = vulling.Beglazingsysteem.Copy(); // Geen referentie naar keuze (kan mogelijk multiple maten bevatten)
            }
            // On a fit mismatch the system is rescaled and the bead and setting lists are cleared,
            // which makes the following MaakPlaatsing take its creation branch instead of
            // rescaling old beads.
            this.VerschaalBeglazing(randprofielen);
            // Creates or sizes the element, beads and setting profiles along Buitenkant using the
            // passed element type, thickness and element.
            MaakPlaatsing(randprofielen, inbouwElementType, inbouwElementDikte, inbouwElement);
        }

        /// <summary>
        /// Deep copy used by Copy() and by Verdeel for every grid cell. The bead and setting lists,
        /// pane outline, element and grilles are copied item by item; each copied grille is
        /// registered to the new filling in the session relations.
        /// </summary>
        private DhKozijnVullingVastPlaatsing(DhKozijnVullingVastPlaatsing bron) : base(bron)
        {
            foreach (var glaslat in bron.GlaslatPlaatsingen)
            {
                // The as cast yields null for a copy of another type, and that null would be
                // stored in the list.
                GlaslatPlaatsingen.Add(glaslat.Copy() as DhKozijnProfielBeglazingPlaatsing);
            }

            foreach (var glaszettingProfielzijde in bron.GlaszettingProfielzijdePlaatsingen)
            {
                GlaszettingProfielzijdePlaatsingen.Add(glaszettingProfielzijde.Copy() as DhKozijnProfielBeglazingPlaatsing);
            }

            foreach (var glaszettingGlaslatzijde in bron.GlaszettingGlaslatzijdePlaatsingen)
            {
                GlaszettingGlaslatzijdePlaatsingen.Add(glaszettingGlaslatzijde.Copy() as DhKozijnProfielBeglazingPlaatsing);
            }
            // A null outline stays null in the copy and is rebuilt lazily by the outline getters
            // when first read.
            if (bron.mInbouwelementVlak != null)
                mInbouwelementVlak = bron.mInbouwelementVlak.Copy() as DhGePolygoon;
            mInbouwElement = bron.mInbouwElement.Copy() as DhKozijnInbouwElementPlaat;
            foreach (var rooster in bron.Ventilatieroosters)
            {
                var kopie = rooster.Copy() as DhKozijnVentilatieroosterPlaatsing;
                Ventilatieroosters.Add(kopie);
                // Nodig voor toewijzen subvlakken
                DhKozijnSessieFactory.Huidig().Aanzicht.Relaties.Add(kopie, this);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Geef het abstracte schematische aanzicht.
        /// </summary>
        public override DhGeGeometrie AanzichtSchematisch
        {
            // Builds the front-view drawing once and caches it in the base property. Grilles cut
            // strips off the outer drawing face one after another; a divided filling then merges
            // its own draw styles with the inner cells and bars, while an undivided one draws a
            // single face plus the grille faces and the profile schematics.
            get
            {
                if (base.AanzichtSchematisch == null)
                {
                    DhGeGeometrie resultaat = new DhGeGeometrie();
                    DhGe2DModel snede = new DhGe2DModel(SnedeType.VoorAanzicht);
                    resultaat.Snedes.Add(snede);
                    resultaat.AfbeeldDefinities.Add(Tekenstijl);
                    // VullingVlakken is rebuilt together with the drawing, so faces from an
                    // earlier build are dropped first.
                    VullingVlakken.Clear();
                    // A copy, because the grille loop replaces basisVlak with its shrunken
                    // remainders and must not alter TekenvlakBuitenkant itself.
                    DhGePolygoon basisVlak = TekenvlakBuitenkant.Copy() as DhGePolygoon;
                    if (HeeftVentilatierooster)
                    {
                        resultaat.AfbeeldDefinities.Add(DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtRooster);
                        foreach (var rooster in this.Ventilatieroosters)
                        {
                            DhGePolygoon uit = null;
                            // MaakOffsetEnkelSegment shifts only the grille's edge by the grille's
                            // glass deduction: the return value is the remaining face and uit is
                            // the cut-off strip, and the remainder becomes the start face for the
                            // next grille.
                            var prem = basisVlak.MaakOffsetEnkelSegment(rooster.Segment, rooster.Ventilatierooster.Glasaftrek, out uit);
                            // Without a strip there is no grille face; the exception leaves the
                            // schematic uncached and propagates to the caller of the getter.
                            if (uit == null)
                                throw new DhKozijnException("Kan rooster oppervlak niet bepalen.");
                            var roosterVlak = DhKozijnGeometrieHelper.MaakVlak(uit, DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtRooster);
                            rooster.Vlak = roosterVlak;
                            basisVlak = prem;
                        }
                    }

                    // In the divided case the result itself carries only draw style definitions;
                    // the cells and bars supply the geometry, and the grille faces computed above
                    // are not added to a snede in this branch.
                    if (IsVerdeeld)
                    {
                        List<DhGeGeometrie> schematischeLijnen = new List<DhGeGeometrie>();
                        schematischeLijnen.Add(resultaat);
                        foreach (var innerVullingPlaatsing in this.InnerVullingPlaatsingen)
                        {
                            // Each cell builds its own schematic through this same getter, so
                            // nested divisions are drawn recursively.
                            schematischeLijnen.Add(innerVullingPlaatsing.AanzichtSchematisch);
                        }
                        foreach (var glasroede in this.GlasroedePlaatsingen)
                        {
                            schematischeLijnen.Add(glasroede.AanzichtSchematisch);
                        }
                        base.AanzichtSchematisch = DhKozijnGeometrieHelper.GeometrieSamenVoegen(schematischeLijnen);
                    }
                    else
                    {
                        DhGe2DElement vlak = DhKozijnGeometrieHelper.MaakVlak(basisVlak, Tekenstijl);
                        // Tagging the face with this filling's ObjectId links a picked face back
                        // to the filling; ObjectIds reports this KoppelId too.
                        vlak.KoppelId = new DhGeObjectId(ObjectId);
                        VullingVlakken.Add(vlak);
                        snede.Add(vlak);

                        foreach (var rooster in Ventilatieroosters)
                        {
                            // The grille faces were set on the placements by the loop above, so
                            // this loop depends on that loop having run in the same call.
                            snede.Add(rooster.Vlak);
                        }

                        {
                            List<DhGeGeometrie> schematischeLijnen = new List<DhGeGeometrie>();
                            schematischeLijnen.Add(resultaat);
                            // When undivided, GeefProfielen returns the setting profiles and the
                            // beads, so their schematics are layered over the face.
                            foreach (var profiel in GeefProfielen())
                            {
                                schematischeLijnen.Add(profiel.AanzichtSchematisch);
                            }

                            base.AanzichtSchematisch = DhKozijnGeometrieHelper.GeometrieSamenVoegen(schematischeLijnen);
                        }
                    }
                }

                return base.AanzichtSchematisch;
            }
        }

        public DhKozijnBeglazingsysteem Beglazingsysteem
        {
            // Lazily takes a copy from the chosen filling; the value stays null when neither a
            // system nor a filling is set.
            get
            {
                if (mBeglazingsysteem == null)
                {
                    if (Vulling != null)
                    {
                        mBeglazingsysteem = ((DhKozijnVullingVast)Vulling).Beglazingsysteem.Copy(); // Geen referentie naar keuze (kan mogelijk multiple maten bevatten)
                    }
                }

                return mBeglazingsysteem;
            }
            // Private: the constructors, Lees_old and the lazy getter replace the system, other
            // members change the existing object through its own methods.
            private set { mBeglazingsysteem = value; }
        }

        /// <summary>
        /// Geef de draairichting van de vulling.
        /// </summary>
        public override DhKozijnVullingDraaiRichtingEnum BewegingsKarakteristiek
        {
            get { return base.BewegingsKarakteristiek; }
            // Accepts only NietVanToepassing, VastBinnen and VastBuiten; any other value, such as
            // a turning direction, is ignored and the previous value stays.
            set
            {
                switch (value)
                {
                    case DhKozijnVullingDraaiRichtingEnum.NietVanToepassing:
                    case DhKozijnVullingDraaiRichtingEnum.VastBinnen:
                    case DhKozijnVullingDraaiRichtingEnum.VastBuiten:
                        base.BewegingsKarakteristiek = value;
                        break;
                }
            }
        }

        public override double DaglichtOppervlak
        {
            // Daylight area: dividing by 1000 twice turns square millimetres into square metres,
            // so 800000 becomes 0.8. Elements of 40 or less in length or height count as having no
            // daylight.
            get
            {
                double res = 0;
                // Any exception, including one from a missing InbouwElement, is swallowed and the
                // area is reported as 0.
                try
                {
                    if (InbouwElement.Bounds2D.Lengte <= 40)
                        return res;

                    if (InbouwElement.Bounds2D.Hoogte <= 40)
                        return res;

                    // Uses the offset outline from GeefDaglichtOppervlak, not the raw pane
                    // outline.
                    var vlak = GeefDaglichtOppervlak();
                    if (vlak != null)
                        res = vlak.Oppervlakte() / 1000 / 1000;
                }
                catch (Exception)
                {
                }
                return res;
            }
        }

        /// <summary>
        /// Geef het 3D Geometrie object op basis van het segment.
        /// </summary>
        public override DhGeGeometrie Geometrie3D
        {
            // Builds the unprocessed 3D model once and stores it in the base property. Profiles
            // are included per orientation according to the session's vertical and horizontal
            // switches; then either the inner cells or the pane, then the grilles, all merged into
            // one geometry.
            get
            {
                if (mGeometrie3D == null)
                {
                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                    List<DhGeGeometrie> geometrieen = new List<DhGeGeometrie>();
                    // Evenwijdige profielen aanmaken
                    foreach (var profiel in GeefProfielen())
                    {
                        // IsVerticaal decides which session switch applies; with both switches off
                        // no profile geometry is added.
                        if ((profiel.IsVerticaal() && sessie.Teken3DProfielenVerticaal) ||
                            (!profiel.IsVerticaal() && sessie.Teken3DProfielenHorizontaal))
                        {
                            geometrieen.Add(profiel.Geometrie3D);
                        }
                    }

                    // A divided filling has no pane of its own; the cells carry their panes and
                    // are added through their own Geometrie3D.
                    if (IsVerdeeld)
                    {
                        foreach (var inner in InnerVullingPlaatsingen)
                        {
                            geometrieen.Add(inner.Geometrie3D);
                        }
                    }
                    else
                    {
                        // MaakGlasPlaat returns null when the pane outline is missing or has zero
                        // length or height; then no pane is drawn, and the session switch for
                        // built-in elements can suppress it as well.
                        DhGeGeometrie glasPlaat = MaakGlasPlaat(null, null);
                        if (glasPlaat != null && sessie.Teken3DInbouwelementen)
                        {
                            // Snedes worden niet gekopieerd vanuit inbouwelement geometrie, manuele conversie naar eigen filters
                            for (int i = 0; i < glasPlaat.Model2D5.Count; i++)
                            {
                                // Model placements get the filter key as a text value, with the
                                // mapping created when absent; massive elements get it as info.
                                // The two type checks are independent of each other.
                                if (glasPlaat.Model2D5[i] is DhGeModelPlaatsing)
                                {
                                    DhGeModelPlaatsing plaatsing = glasPlaat.Model2D5[i] as DhGeModelPlaatsing;
                                    if (plaatsing.TekstWaardes == null)
                                        plaatsing.TekstWaardes = new DhStringMappings();
                                    plaatsing.TekstWaardes.Add("KozijnInbouwElementModel2D5Filter", "KozijnInbouwElementModel2D5Filter");
                                }

                                DhGeMassiefElement element = glasPlaat.Model2D5[i] as DhGeMassiefElement;
                                if (element != null)
                                {
                                    element.ZetInfo("KozijnInbouwElementModel2D5Filter", "KozijnInbouwElementModel2D5Filter");
                                }
                            }

                            geometrieen.Add(glasPlaat);
                        }
                    }

                    foreach (var rooster in Ventilatieroosters)
                    {
                        geometrieen.Add(rooster.Geometrie3D);
                    }

                    // Geometrieen verbinden
                    DhGeGeometrie resultaat = DhKozijnGeometrieHelper.GeometrieSamenVoegen(geometrieen);
                    base.Geometrie3D = resultaat;
                }
                return base.Geometrie3D;
            }
        }

        /// <summary>
        /// Geef de 3D geometrie door op basis van het segment
        /// </summary>
        public override DhGeGeometrie Geometrie3DBewerkt
        {
            // Builds the processed 3D model, with joined mitres and identification info, once and
            // stores it in the base property. A divided filling merges its bars and adds each
            // cell's model; an undivided one either merges beads and setting profiles per group or
            // takes them one by one, then adds the pane. Grilles are added unless the parent
            // filling is divided.
            get
            {
                if (base.Geometrie3DBewerkt == null)
                {
                    List<DhGeGeometrie> geometrieen = new List<DhGeGeometrie>();

                    // Evenwijdige profielen aanmaken
                    var draai = VullingOuder?.Vulling as DhKozijnVullingDraai;
                    // draai is null unless the parent's filling is a turning filling; it is handed
                    // to the sleeve colour setup below.
                    var ouderVast = VullingOuder?.Vulling;
                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                    if (IsVerdeeld)
                    {
                        // Spejkers tekenintg beperkt zich tot de zichtbare snede.
                        // Voeg de roede ook samen met de rest, zodat bij afschot de spijker op het profiel blijft staan
                        var ge3Dmmodels = new List<DhGe3DModel>();

                        // Collectie voor de kleuren
                        var ge3Dmodels = new DhGeGeometrie();

                        // The sleeve colour is prepared before the bar geometry is requested and
                        // reset right after the loop, so the pair has to stay around the loop.
                        sessie.Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(draai, IsVerdeeld);
                        foreach (var profiel in GlasroedePlaatsingen)
                        {
                            if ((profiel.IsVerticaal() && sessie.Teken3DProfielenVerticaal) ||
                                (!profiel.IsVerticaal() && sessie.Teken3DProfielenHorizontaal))
                            {
                                // Read once and null-checked; a bar without processed geometry is
                                // left out of the merge.
                                var proflieGeometrieBewerkt = profiel.Geometrie3DBewerkt;
                                if (proflieGeometrieBewerkt != null)
                                {
                                    ge3Dmmodels.Add(proflieGeometrieBewerkt.Model2D5);
                                    ge3Dmodels.MergeDefinities(profiel.Geometrie3DBewerkt);
                                }
                            }
                        }
                        sessie.Aanzicht.ProfielKleuren.ResetHulsKleur();

                        // VoegSamen joins the bar models into combined models; it may return null,
                        // which the check below handles.
                        var allemodels = DhGeVerstek.VoegSamen(ge3Dmmodels);

                        // Eigenschappen spijkers bepalen
                        if (allemodels != null && allemodels.Count > 0)
                        {
                            // Identification uses the first bar's base profile instance for every
                            // merged model; a profile without instance gives an empty wuid string.
                            var prof = GlasroedePlaatsingen[0];
                            var profi = prof.ProfielSet.BasisProfiel.Instantie;
                            string profilInstantieID = profi == null ? "" : profi.WriteWuidString();
                            foreach (var mod in allemodels)
                            {
                                var massiefmodel = mod as DhGeMassiefElement;
                                if (massiefmodel != null)
                                {
                                    massiefmodel.ZetInfo("Kozijninfo", "Glaszroede:" + this.ToepassingOmschrijving);
                                    massiefmodel.ZetInfo("Kozijnwuid", profilInstantieID);
                                }
                            }
                        }
                        // Bar colours are applied to the merged models and the definitions
                        // collected above, with this filling passed as owner.
                        sessie.Aanzicht.ProfielKleuren.PasKleurToeOpRoede(allemodels, ge3Dmodels, this);
                        ge3Dmodels.Model2D5 = allemodels;

                        // A copy of the working geometry is added to the list of parts.
                        geometrieen.Add(ge3Dmodels.Copy() as DhGeGeometrie);

                        foreach (var inner in InnerVullingPlaatsingen)
                        {
                            // VullingOuder is set before the cell's processed geometry is read:
                            // the cell's getter uses it for the colour setup and to skip grilles
                            // when the parent is divided.
                            inner.VullingOuder = this;
                            geometrieen.Add(inner.Geometrie3DBewerkt);
                        }
                    }
                    else
                    {
                        var loken = new List<DhGe3DModel>();
                        var ge3Dmodels = new DhGeGeometrie();
                        DhGeGeometrie glasplaat;
                        // Samensmelten 3D modellen
                        if (sessie.GebruikerInstellingen != null && sessie.GebruikerInstellingen.ProfielSamensmelten3D)
                        {
                            // Same colour bracket as for the bars, here around the bead loop.
                            sessie.Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(draai, IsVerdeeld);

                            // Glaslatten samenvoegen
                            foreach (var profiel in GlaslatPlaatsingen)
                            {
                                if ((profiel.IsVerticaal() && sessie.Teken3DProfielenVerticaal) ||
                                (!profiel.IsVerticaal() && sessie.Teken3DProfielenHorizontaal))
                                {
                                    if (profiel.Geometrie3DBewerkt != null)
                                    {
                                        loken.Add(profiel.Geometrie3DBewerkt.Model2D5);
                                        ge3Dmodels.MergeDefinities(profiel.Geometrie3DBewerkt);
                                    }
                                }
                            }
                            sessie.Aanzicht.ProfielKleuren.ResetHulsKleur();
                            {
                                // Langs lopende profielen mogen niet samen gevoegd worden met geur
                                var mods = DhGeVerstek.VoegSamen(loken);
                                // Eigenschappen glaslatten bepalen
                                if (mods != null && mods.Count > 0)
                                {
                                    // A non-empty mods implies beads were merged, so index 0
                                    // exists; its base profile's instance supplies the wuid for
                                    // all merged bead models.
                                    var prof = this.GlaslatPlaatsingen[0];
                                    var profi = prof.ProfielSet.BasisProfiel.Instantie;
                                    string profilInstantieID = profi == null ? "" : profi.WriteWuidString();
                                    foreach (var mod in mods)
                                    {
                                        var massiefmodel = mod as DhGeMassiefElement;
                                        if (massiefmodel != null)
                                        {
                                            massiefmodel.ZetInfo("Kozijninfo", "Glaslatten:" + this.ToepassingOmschrijving);
                                            massiefmodel.ZetInfo("Kozijnwuid", profilInstantieID);
                                        }
                                    }
                                }

                                // Bead colours use the parent filling as owner, which is null for
                                // a top-level filling.
                                sessie.Aanzicht.ProfielKleuren.PasKleurToeOp(mods, ge3Dmodels, this.VullingOuder);
                                ge3Dmodels.Model2D5 = mods;

                                geometrieen.Add(ge3Dmodels.Copy() as DhGeGeometrie);
                            }

                            // Glaszettingen profielzijde samenvoegen

                            loken = new List<DhGe3DModel>();
                            // Fresh collections per group, so the three groups end up as separate
                            // geometries; unlike the beads, no definitions are merged into this
                            // group.
                            ge3Dmodels = new DhGeGeometrie();
                            foreach (var profiel in GlaszettingProfielzijdePlaatsingen)
                            {
                                if ((profiel.IsVerticaal() && sessie.Teken3DProfielenVerticaal) ||
                                    (!profiel.IsVerticaal() && sessie.Teken3DProfielenHorizontaal))
                                {
                                    var geom = profiel.Geometrie3DBewerkt;
                                    if (geom != null)
                                    {
                                        loken.Add(geom.Model2D5);
                                    }
                                }
                            }

                            {
                                var models = DhGeVerstek.VoegSamen(loken);
                                // Eigenschappen glaszettingen bepalen
                                if (models != null && models.Count > 0)
                                {
                                    // Only the first profile-side setting profile's instance is
                                    // read; its Naam, not its wuid, goes into the info text.
                                    var instantie = GlaszettingProfielzijdePlaatsingen[0].ProfielSet.BasisProfiel.Instantie;
                                    var glaszetting = instantie == null ? "" : instantie.WriteWuidString();
                                    foreach (var model in models)
                                    {
                                        var massiefmodel = model as DhGeMassiefElement;
                                        if (massiefmodel != null)
                                        {
                                            massiefmodel.ZetInfo("Kozijninfo", "Glaszetting:" + (instantie == null ? "" : instantie.Naam));
                                            // we hebben geen wuid voor deze combinatie....
                                        }
                                    }
                                }
                                ge3Dmodels.Model2D5 = models;
                                geometrieen.Add(ge3Dmodels.Copy() as DhGeGeometrie);
                            }

                            // Glaszettingen glaslatzijde samenvoegen
                            loken = new List<DhGe3DModel>();
                            ge3Dmodels = new DhGeGeometrie();
                            foreach (var profiel in GlaszettingGlaslatzijdePlaatsingen)
                            {
                                if ((profiel.IsVerticaal() && sessie.Teken3DProfielenVerticaal) ||
                                    (!profiel.IsVerticaal() && sessie.Teken3DProfielenHorizontaal))
                                {
                                    var geom = profiel.Geometrie3DBewerkt;
                                    if (geom != null)
                                    {
                                        loken.Add(geom.Model2D5);
                                    }
                                }
                            }

                            {
                                var models = DhGeVerstek.VoegSamen(loken);
                                // Eigenschappen glaszettingen bepalen
                                if (models != null && models.Count > 0)
                                {
                                    // For the bead side, the info text uses this filling's
                                    // description and the first profile's wuid, as for beads.
                                    var instantie = GlaszettingGlaslatzijdePlaatsingen[0].ProfielSet.BasisProfiel.Instantie;
                                    string glaszetting = instantie == null ? "" : instantie.WriteWuidString();
                                    foreach (var model in models)
                                    {
                                        var massiefmodel = model as DhGeMassiefElement;
                                        if (massiefmodel != null)
                                        {
                                            massiefmodel.ZetInfo("Kozijninfo", "Glaszetting:" + this.ToepassingOmschrijving);
                                            massiefmodel.ZetInfo("Kozijnwuid", glaszetting);
                                        }
                                    }
                                }
                                ge3Dmodels.Model2D5 = models;
                                geometrieen.Add(ge3Dmodels.Copy() as DhGeGeometrie);
                            }
                        }
                        else
                        {
                            // Unmerged path: every listed profile that passes the orientation
                            // switches adds its own processed geometry.
                            foreach (var profiel in GeefProfielen())
                            {
                                if ((profiel.IsVerticaal() && sessie.Teken3DProfielenVerticaal) ||
                                    (!profiel.IsVerticaal() && sessie.Teken3DProfielenHorizontaal))
                                {
                                    geometrieen.Add(profiel.Geometrie3DBewerkt);
                                }
                            }
                        }
                        {   // Bepaal 3D Inbouwelementen
                            // The pane is built without section planes, as in Geometrie3D.
                            glasplaat = MaakGlasPlaat(null, null);
                            if (sessie.Teken3DInbouwelementen && glasplaat != null)
                            {
                                // The 3D model replaces the 2.5D list, so the loop below tags the
                                // full 3D elements.
                                glasplaat.Model2D5 = glasplaat.Model3D;
                                for (int i = 0; i < glasplaat.Model2D5.Count; i++)
                                {
                                    if (glasplaat.Model2D5[i] is DhGeMassiefElement)
                                    {
                                        var elem = glasplaat.Model2D5[i] as DhGeMassiefElement;
                                        elem.ZetInfo("KozijnInbouwElementModel2D5Filter", "KozijnInbouwElementModel2D5Filter");
                                        // Every massive pane element is put on one fixed layer
                                        // name.
                                        elem.Laag.Naam = "NLSfb 00.Standaard";
                                        // Transparent plates are tagged as glass; opaque ones, and
                                        // the case without an element, as panel.
                                        if (mInbouwElement != null && mInbouwElement.IsDoorzichtig)
                                        {
                                            elem.ZetInfo("Kozijninfo", "Glas");
                                        }
                                        else
                                        {
                                            elem.ZetInfo("Kozijninfo", "Paneel");
                                        }
                                        elem.ZetInfo("Kozijnwuid", "");
                                    }

                                }
                                // Only opaque panels get the profile colours applied, with the
                                // element as owner.
                                if (mInbouwElement != null && !mInbouwElement.IsDoorzichtig)
                                {
                                    // Profiel kleuren
                                    DhKozijnSessie kozijn = DhKozijnSessieFactory.Huidig();
                                    kozijn.Aanzicht.ProfielKleuren.PasKleurToeOp(glasplaat.Model2D5, glasplaat, this.mInbouwElement);
                                }
                                geometrieen.Add(glasplaat);
                            }
                        }
                    }

                    // Cells of a divided parent skip their grilles; the parent adds its own
                    // grilles in this block, and since Verdeel makes cells by copying this
                    // filling, the copied grilles are not drawn once per cell.
                    if (!(VullingOuder?.IsVerdeeld ?? false))
                    {
                        foreach (var vr in Ventilatieroosters)
                        {
                            var ku = sessie.Aanzicht.ProfielKleuren;
                            // The session grille colour is applied before the geometry is added.
                            sessie.Aanzicht.ProfielKleuren.PasRoosterKleurToe(vr.Geometrie3DBewerkt.Model2D5, vr.Geometrie3DBewerkt, ku.KleurRooster);
                            geometrieen.Add(vr.Geometrie3DBewerkt);
                            // Eigenschappen instellen
                            if (vr.Geometrie3DBewerkt != null && vr.Geometrie3DBewerkt.Model2D5.Count > 0)
                            {
                                // The wuid comes from the placement's own instance, then from the
                                // grille definition's instance, else an empty string.
                                var instantie = vr.Instantie;
                                if (instantie == null)
                                    instantie = vr.Ventilatierooster.Instantie;

                                string ID = instantie == null ? "" : instantie.WriteWuidString();
                                foreach (var mod in vr.Geometrie3DBewerkt.Model2D5)
                                {
                                    var massiefmodel = mod as DhGeMassiefElement;
                                    if (massiefmodel != null)
                                    {
                                        massiefmodel.ZetInfo("Kozijninfo", "Rooster:" + this.ToepassingOmschrijving);
                                        massiefmodel.ZetInfo("Kozijnwuid", ID);
                                    }
                                }
                            }
                        }
                    }

                    // The merged result is stored in the base property and returned on later calls
                    // while it stays set.
                    var geometrie3DBewerkt = DhKozijnGeometrieHelper.GeometrieSamenVoegen(geometrieen);
                    base.Geometrie3DBewerkt = geometrie3DBewerkt;
                }

                return base.Geometrie3DBewerkt;
            }
        }

        /// <summary>
        /// Get the list of glaslatten.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GlaslatPlaatsingen
        {
            get { return mGlaslatten; }
            private set { mGlaslatten = value; }
        }

        /// <summary>
        /// Geef de lijst van glasroeden.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GlasroedePlaatsingen
        {
            get { return mGlasroeden; }
            private set { mGlasroeden = value; }
        }

        /// <summary>
        /// Geef de list van glaszetting plaatsingen.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GlaszettingProfielzijdePlaatsingen
        {
            get { return mGzpProfiel; }
            private set { mGzpProfiel = value; }
        }

        /// <summary>
        /// Get the list of glaszetting plaatsingen.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GlaszettingGlaslatzijdePlaatsingen
        {
            get { return mGzpGlaslat; }
            private set { mGzpGlaslat = value; }
        }

        public bool HeeftVentilatierooster
        {
            get { return Ventilatieroosters.Count > 0; }
        }

        public DhKozijnInbouwElementPlaat InbouwElement
        {
            get { return mInbouwElement; }
            // Setting the element also resets the glazing defaults from its thickness, on both the
            // chosen filling's system and this filling's copy. Vulling must already be set,
            // because both branches cast and read it.
            set
            {
                this.mInbouwElement = value;
                if (mInbouwElement != null)
                {
                    // A plate with an empty Naam is swapped for a new glass plate made with a
                    // fixed thickness value before the defaults are taken from it.
                    if (mInbouwElement.Naam == "")
                    {
                        var inst = DhKozijnInstantieManager.MaakInstantieGlas(21d);
                        mInbouwElement = new DhKozijnInbouwElementPlaat(inst);
                    }

                    ((DhKozijnVullingVast)Vulling).Beglazingsysteem.BepaalDefaults(mInbouwElement.Dikte);
                    // Both systems get their defaults from the same thickness; with no element
                    // only the chosen filling's system gets the user's default glass thickness.
                    Beglazingsysteem.BepaalDefaults(mInbouwElement.Dikte);
                }
                else
                {
                    ((DhKozijnVullingVast)Vulling).Beglazingsysteem.BepaalDefaults(DhKozijnSessieFactory.Huidig().GebruikerInstellingen.Glasdikte);
                }
            }
        }

        public DhGePolygoon InbouwElementVlak2
        {
            // Alternative pane-outline builder that works on the grid face, or
            // TekenvlakBuitenkant, edge by edge and shares the cache with InbouwElementVlak. For
            // every edge it picks the parallel edge profile, computes an inward offset from the
            // profile's fit anchor and any grille, and a height from the glazing point, setting
            // profile and element thickness; the first edge fixes the height for the others.
            get
            {
                if (mInbouwelementVlak == null)
                {
                    var sessie = DhKozijnSessieFactory.Huidig();

                    // Default distance between pane and instance point; a larger fixed value
                    // applies when the active series name contains a certain text.
                    var afstandGlasPlaatTotInstantiepunt = 4D;
                    if (sessie.ActieveSerie.Naam.IndexOf("Profine") >= 0)
                    {
                        afstandGlasPlaatTotInstantiepunt = 8D;
                    }

                    try
                    {
                        var glazen_rand_punten = new List<DhGeSegment>();
                        var prof_limiet = this.Relatie.BevatRandprofielen;
                        var kozmidden = DhKozijnGeometrieHelper.BepaalMidden(prof_limiet);
                        var grid = GeefGridvlak();
                        var g = grid?.Buitenkant;
                        // Falls back to TekenvlakBuitenkant when there is no grid face or it has
                        // no outer edge.
                        if (g == null)
                            g = TekenvlakBuitenkant;
                        for (int i = 0; i < g.Count; i++)
                        {
                            // Wanneer er ventilatieroosters zijn (zowel dagmaat als grid verminder de huidige ruimte zoals door het rooster bepaald is.
                            // Profielen 'strekken' zich hiermee uit.
                            var line = g[i];
                            // The edge profile parallel to this edge; a kader placement running
                            // counter-clockwise around the frame centre switches to fit B below.
                            var profiel = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(line, prof_limiet);
                            var pv = profiel.ProfielSet.PasvormA;

                            //
                            // Met isTegenDeKlok() kun je bepalen of het glas hoger of lager moet worden gezet
                            //
                            var afstand = -pv.Ankerpunt.y + 4D; // between the middle of the glass and the frame
                            var afstandTotGlas = pv.Xgewenst;
                            // Fit A uses minus the anchor y plus 4, so anchor y -10 gives 14. Fit
                            // B keeps the anchor's sign and grows away from zero by the distance:
                            // anchor y 10 gives 14 and -10 gives -14 with the default 4.
                            if (profiel is DhKozijnProfielKaderPlaatsing && (profiel as DhKozijnProfielKaderPlaatsing).IsTegenDeKlok(kozmidden))
                            {
                                pv = profiel.ProfielSet.PasvormB;
                                afstand = pv.Ankerpunt.y;
                                afstandTotGlas = pv.Xgewenst;
                                if (afstand > 0)
                                {
                                    afstand += afstandGlasPlaatTotInstantiepunt;
                                }
                                else
                                {
                                    afstand -= afstandGlasPlaatTotInstantiepunt;
                                }
                            }

                            // Rooster plaatsing
                            DhKozijnVentilatieroosterPlaatsing rooster = null;
                            foreach (var vrp in Ventilatieroosters)
                            {
                                // A grille matches when the segment found parallel to its own
                                // segment equals the current edge; the first match is used.
                                var segmentjes = DhKozijnGeometrieHelper.BepaalParallelSegment(vrp.Segment, g.Segmenten);
                                var alop = segmentjes.EqualsKozijnen(line);
                                if (alop)
                                {
                                    rooster = vrp;
                                    if (rooster == null)
                                        break;

                                    var glaasaftrek = rooster.Ventilatierooster.GlasaftrekPlaatsing.ZMax;
                                    // A matching grille pushes the edge further by its glass
                                    // deduction plus the fit's desired x minus the grille
                                    // placement's ZMax. Example: deduction 30, desired x 20 and
                                    // ZMax 15 add 35.
                                    afstand = afstand + rooster.Ventilatierooster.Glasaftrek + (afstandTotGlas - glaasaftrek);
                                    break;
                                }
                            }

                            // Profile-side setting profile with the same direction as the edge
                            // profile; the first match wins, and null means no height shift from a
                            // setting profile.
                            var glaslat = GlaszettingProfielzijdePlaatsingen.Find(c => c.Richting == profiel.Richting);

                            // Hoogte glasplaat
                            double zpas = 0D;
                            // Without a glazing point on the chosen fit, fit A is taken and both
                            // offset and height are recomputed, which discards any grille
                            // adjustment made above.
                            if (pv.HeeftGlaszetting)
                            {
                                zpas = pv.GlaszettingPunt.z;
                            }
                            else
                            {
                                pv = profiel.ProfielSet.PasvormA;
                                afstand = -pv.Ankerpunt.y;
                                afstandTotGlas = pv.Xgewenst;
                                zpas = pv.GlaszettingPunt.z;
                                // Moves the offset toward zero: by the distance when positive, by
                                // 4 otherwise; with the default distance, 10 becomes 6 and -10
                                // becomes -6.
                                afstand -= afstand > 0 ? afstandGlasPlaatTotInstantiepunt : -4D;
                            }

                            // When the system's contra fit is of type Binnen, the setting
                            // profile's height is added and the element thickness too; otherwise
                            // the height is subtracted and no thickness is added.
                            var isGlaszetting = Beglazingsysteem.PasvormContra.Type == DhKozijnPasvormTypeEnum.Binnen;

                            if (glaslat != null)
                            {
                                var glaszetting = glaslat as DhKozijnProfielBeglazingPlaatsing;
                                var yasStandaard = glaszetting.ProfielSet.PasvormA.Ygewenst;
                                // Example: glazing point z 5, setting Ygewenst 3 and thickness 24
                                // give 32 for a Binnen system and 2 otherwise.
                                zpas = isGlaszetting ? zpas + yasStandaard : zpas - yasStandaard;
                            }

                            if (isGlaszetting)
                            {
                                zpas += InbouwElement.Dikte;
                            }

                            // A copy of the profile's 3D segment, reversed when it runs
                            // counter-clockwise about Z around the frame centre, so the offset
                            // below goes toward the same side for every edge.
                            var profielSegment = profiel.GeefSegment3D().Copy() as DhGeSegment;
                            if (profiel.IsTegenDeKlok(kozmidden, DhGeRichting.ZAs()))
                                profielSegment.DraaiOm();
                            var pl = profielSegment.MaakOffset(-DhGeRichting.ZAs(), afstand); // This is our imaginary line on the glass where the glass meets the profile.

                            // Verander hoogte
                            var transfo = new DhGeTransformatie();
                            var punt = pl.BeginPunt.Copy() as DhGePunt;
                            if (glazen_rand_punten.Count == 0)
                            {
                                // Eerste punt bepaalt de hoogte van de glasplaat
                                punt.z -= zpas;
                            }
                            else
                            {
                                // De hoogte van de andere punten worden aangepast op basiss van het eerste punt
                                punt.z = glazen_rand_punten[0].BeginPunt.z;
                            }

                            // The line is translated only in z, by the difference between its
                            // start point and the adjusted point.
                            transfo.Verplaats(punt - pl.BeginPunt);
                            pl.Transformeer(transfo);
                            glazen_rand_punten.Add(pl);
                        }

                        // MaakPolygoon3 joins the offset edge lines into the outline; an exception
                        // anywhere in the loop is logged and leaves the cache empty.
                        mInbouwelementVlak = DhKozijnGeometrieHelper.MaakPolygoon3(glazen_rand_punten, false);
                    }
                    catch (Exception ex)
                    {
                        sessie.Errors.Exception(ex);
                    }
                }

                if (mInbouwelementVlak == null)
                {
                    return null;
                }
                // A degenerate outline, with zero length or height, is replaced by one made from
                // the points where consecutive edge profile segments intersect, all put at the z
                // of the bounding box's LinksOnderVoor corner.
                var bb = mInbouwelementVlak.BoundingBox;
                if (bb.Lengte == 0 || bb.Hoogte == 0)
                {
                    var zvlak = bb.LinksOnderVoor.z;
                    var profielen = this.Relatie.BevatRandprofielen.Select(c => c.Segment).ToList();
                    var punten = new DhGePunten();
                    int n = profielen.Count;
                    for (int i = 0; i < profielen.Count; i++)
                    {
                        var profiel = profielen[i];
                        // Next profile with wrap-around: with n = 4, i = 3 gives (3 + 4 + 1) % 4 =
                        // 0, closing the ring on the first profile.
                        var volgend = profielen[(i + n + 1) % n];
                        var snpunt = profiel.Snij(volgend);
                        foreach (var punt in snpunt)
                        {
                            // Points already collected are skipped, so a corner shared by two
                            // intersections appears once.
                            if (punten.Contains(punt))
                                continue;
                            punt.z = zvlak;
                            punten.Add(punt);
                        }
                    }
                    this.mInbouwelementVlak = new DhGePolygoon(punten);
                    this.mInbouwelementVlak.Sluit();
                }
                return mInbouwelementVlak;
            }
        }

        public DhGePolygoon InbouwElementVlak
        {
            // Main pane-outline builder, used by GeefContourmaat, MaakGlasPlaat, GeefSnede and the
            // daylight area. It walks Buitenkant, offsets each edge profile's 3D segment inward by
            // a distance from the profile fit and any grille, lowers it by the glass height, then
            // evens out heights and joins the lines into a polygon cached until Herteken.
            get
            {
                if (mInbouwelementVlak == null)
                {
                    var sessie = DhKozijnSessieFactory.Huidig();
                    try
                    {
                        // Default distance between pane and instance point; a larger fixed value
                        // applies when the active series name contains a certain text.
                        var afstandGlasPlaatTotInstantiepunt = 4D;
                        var mp = sessie.ActieveSerie.Naam;
                        var cons = new List<DhGeSegment>();

                        if (mp.IndexOf("Profine") >= 0)
                        {
                            afstandGlasPlaatTotInstantiepunt = 8D;
                        }
                        var profielenLimiet = this.Relatie.BevatRandprofielen;
                        // Centre of the drawing face, used to decide which side of each edge
                        // profile faces the pane.
                        var midden = TekenvlakBuitenkant.BoundingBox.Midden;
                        for (int i = 0; i < Buitenkant.Count; i++)
                        {
                            var rand = Buitenkant[i];
                            var rand_richting = rand.GeefStartRichting();
                            // The edge profile lying parallel to this Buitenkant edge, chosen from
                            // the related edge profiles.
                            var profiel = DhKozijnGeometrieHelper.BepaalParallelProfiel(rand, profielenLimiet);
                            var profielPlaatsing = profiel.GeefSegment3D().Copy() as DhGeSegment;
                            var pv = profiel.ProfielSet.PasvormA;

                            var afstand = afstandGlasPlaatTotInstantiepunt; // between the middle of the glass and the frame
                            var afstandTotGlas = pv.Xgewenst;
                            // Fit A: the offset is the distance minus the anchor y. Example:
                            // anchor y -12 with distance 4 gives 16.
                            afstand += -pv.Ankerpunt.y;
                            //
                            // Met isTegenDeKlok() kun je bepalen of het glas hoger of lager moet worden gezet
                            //
                            if (profiel.IsTegenDeKlok(midden))
                            {
                                // Counter-clockwise profiles use fit B, keep the anchor's sign and
                                // grow it by the distance (12 gives 16, -12 gives -16), and have
                                // their segment reversed before the offset is made.
                                pv = profiel.ProfielSet.PasvormB;
                                afstand = pv.Ankerpunt.y;
                                afstandTotGlas = pv.Xgewenst;
                                if (afstand > 0)
                                {
                                    afstand += afstandGlasPlaatTotInstantiepunt;
                                }
                                else
                                {
                                    afstand -= afstandGlasPlaatTotInstantiepunt;
                                }

                                profielPlaatsing.DraaiOm();
                            }

                            // Rooster plaatsing
                            DhKozijnVentilatieroosterPlaatsing vrp0 = null;
                            foreach (var vrp in Ventilatieroosters)
                            {
                                // Matching is by direction: the dot product with the grille's
                                // normalised direction must exceed 0.9, about 26 degrees or less
                                // for a unit edge direction, so an opposite direction does not
                                // match; the first match wins.
                                var richting = rand_richting.InProduct(vrp.Segment.GeefStartRichting().Genormaliseerd());
                                var alop = richting > 0.9;
                                if (alop)
                                {
                                    vrp0 = vrp;
                                    if (vrp0 == null)
                                        break;

                                    var glaasaftrek = vrp0.Ventilatierooster.GlasaftrekPlaatsing.ZMax;
                                    // Same adjustment as in InbouwElementVlak2: glass deduction
                                    // plus desired x minus the grille placement's ZMax.
                                    afstand = afstand + vrp0.Ventilatierooster.Glasaftrek + (afstandTotGlas - glaasaftrek);
                                    break;
                                }
                            }

                            // Hoogte glasplaat
                            var glaslatPlaatsing = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(rand, GlaszettingProfielzijdePlaatsingen);
                            double zpas = 0D;
                            // Without a glazing point the fit-A values replace everything,
                            // dropping any grille adjustment; the offset then moves toward zero by
                            // the distance, so 10 becomes 6 and -10 becomes -6 with distance 4.
                            if (pv.HeeftGlaszetting)
                            {
                                zpas = pv.GlaszettingPunt.z;
                            }
                            else
                            {
                                pv = profiel.ProfielSet.PasvormA;
                                afstand = -pv.Ankerpunt.y;
                                afstandTotGlas = pv.Xgewenst;
                                zpas = pv.GlaszettingPunt.z;
                                afstand -= afstand > 0 ? afstandGlasPlaatTotInstantiepunt : -afstandGlasPlaatTotInstantiepunt;
                            }

                            // Bepaal glaszetting zetting voor uiteindelijke positionering van glas.
                            var isGlaszetting = Beglazingsysteem.PasvormContra.Type == DhKozijnPasvormTypeEnum.Binnen;

                            // The profile-side setting profile parallel to this edge shifts the
                            // height by its Ygewenst, up for a Binnen system and down otherwise;
                            // the Binnen case then also adds the element thickness.
                            if (glaslatPlaatsing != null)
                            {
                                var glaszetting = glaslatPlaatsing as DhKozijnProfielBeglazingPlaatsing;
                                var yasStandaard = glaszetting.ProfielSet.PasvormA.Ygewenst;
                                zpas += isGlaszetting ? yasStandaard : -yasStandaard;
                            }

                            if (isGlaszetting)
                            {
                                zpas += InbouwElement.Dikte;
                            }

                            var zin = profielPlaatsing.MaakOffset(-DhGeRichting.ZAs(), afstand);      // This is our imaginary line on the glass where the glass meets the profile.

                            // Verander hoogte
                            var punt = zin.BeginPunt.Copy() as DhGePunt;
                            // Only z changes: the line is lowered by zpas, so a zpas of 32 moves
                            // an edge at z 0 to -32.
                            punt.z = punt.z - zpas;
                            var transfo = new DhGeTransformatie(punt - zin.BeginPunt);
                            zin.Transformeer(transfo);
                            cons.Add(zin);
                        }
                        // Sommige posities worden niet goed geplaatst omdat de hoogte niet gelijk is.
                        // de hoogte waarden die in het lijstje voorkomen, zijn gerond naar 1 decimaal omdat er kleine afrondingsverschillen tussen kunnen zitten.
                        var byHoogte = cons.GroupBy(c => Math.Round(c.BeginPunt.z, 1));
                        // When edges disagree, the height of the largest group wins; with equal
                        // counts the stable sort keeps first-seen order and the later group is
                        // taken. Example: 12.04, 12.02, 12.0 and 11.5 form groups 12.0 (three) and
                        // 11.5 (one), so every edge gets 12.0.
                        if (byHoogte.Count() > 1)
                        {
                            var eerste = byHoogte.OrderBy(c => c.Count()).Last();
                            var hoogtePas = eerste.Key;
                            // Both end points are overwritten with the rounded key, so all heights
                            // become the same multiple of 0.1.
                            cons.ForEach(c => { c.BeginPunt.z = hoogtePas; c.EindPunt.z = hoogtePas; });
                        }

                        mInbouwelementVlak = DhKozijnGeometrieHelper.MaakPolygoon3(cons, false);

                        // An outline under 10 in either direction is still cached, but an error is
                        // added to the session.
                        if (mInbouwelementVlak.BoundingBox.Lengte < 10 || mInbouwelementVlak.BoundingBox.Hoogte < 10)
                            sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Aanmaken glas", "Glasvorm niet correct"));
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged; the cache keeps whatever was assigned before the
                        // failure, which is null when it failed before the polygon was made.
                        sessie.Errors.Exception(ex);
                    }
                }

                return mInbouwelementVlak;
            }
        }

        public DhGePolygoon InbouwElementVlak4
        {
            // Third outline variant, sharing the same cache. It offsets the grid or drawing-face
            // edge itself rather than the profile segment: the offset is the distance plus the
            // absolute anchor y plus the distance from the edge line to the profile start, then
            // the line is lowered by zpas and heights are evened out as in InbouwElementVlak.
            get
            {
                if (mInbouwelementVlak == null)
                {
                    var sessie = DhKozijnSessieFactory.Huidig();
                    try
                    {
                        var mp = sessie.ActieveSerie.Naam;
                        var cons = new List<DhGeSegment>();
                        var afstandGlasPlaatTotInstantiepunt = 4D;
                        if (mp.IndexOf("Profine") >= 0)
                        {
                            afstandGlasPlaatTotInstantiepunt = 8D;
                        }
                        var prof_limiet = this.Relatie.BevatRandprofielen;

                        var grid = GeefGridvlak();
                        var buitenkant = grid?.Buitenkant;
                        if (buitenkant == null)
                            buitenkant = TekenvlakBuitenkant;
                        for (int i = 0; i < buitenkant.Count; i++)
                        {
                            // Wanneer er ventilatieroosters zijn (zowel dagmaat als grid verminder de huidige ruimte zoals door het rooster bepaald is.
                            // Profielen 'strekken' zich hiermee uit.
                            var line = buitenkant[i];
                            var rand_richting = line.GeefStartRichting();
                            var profiel = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(line, prof_limiet);
                            var profielPlaatsing = profiel.GeefSegment3D().Copy() as DhGeSegment;
                            var pv = profiel.ProfielSet.PasvormA;
                            // Only intermediate profiles choose between fits; one running
                            // counter-clockwise around the Buitenkant centre uses fit B.
                            if (profiel.IsTussenPlaatsing)
                            {
                                var midden = Buitenkant.BoundingBox.Midden;
                                if (DhKozijnGeometrieHelper.IsTegenDeKlok(profielPlaatsing, midden, DhGeRichting.ZAs()))
                                    pv = profiel.ProfielSet.PasvormB;
                            }

                            // The absolute anchor keeps the offset positive: anchor y 12 or -12
                            // both give 16 with distance 4.
                            var afstand = afstandGlasPlaatTotInstantiepunt + Math.Abs(pv.Ankerpunt.y); // between the middle of the glass and the frame
                            var afstandTotGlas = pv.Xgewenst;

                            // Rooster plaatsing
                            DhKozijnVentilatieroosterPlaatsing vrp0 = null;
                            foreach (var vrp in Ventilatieroosters)
                            {
                                var richting = rand_richting.InProduct(vrp.Segment.GeefStartRichting().Genormaliseerd());
                                // The first grille whose direction has a dot product above 0.9
                                // with this edge adjusts the offset, as in InbouwElementVlak.
                                var alop = richting > 0.9;
                                if (alop)
                                {
                                    vrp0 = vrp;
                                    var glaasaftrek = vrp0.Ventilatierooster.GlasaftrekPlaatsing.ZMax;
                                    afstand = afstand + vrp0.Ventilatierooster.Glasaftrek + (afstandTotGlas - glaasaftrek);
                                    break;
                                }
                            }

                            // Hoogte glasplaat
                            double zpas = 0D;
                            if (pv.HeeftGlaszetting)
                            {
                                zpas = pv.GlaszettingPunt.z;
                            }
                            else
                            {
                                pv = profiel.ProfielSet.PasvormA;
                                afstand = -pv.Ankerpunt.y;
                                afstandTotGlas = pv.Xgewenst;
                                zpas = pv.GlaszettingPunt.z;
                                afstand -= afstand > 0 ? afstandGlasPlaatTotInstantiepunt : -afstandGlasPlaatTotInstantiepunt;
                            }


                            var isGlaszetting = Beglazingsysteem.PasvormContra.Type == DhKozijnPasvormTypeEnum.Binnen;

                            var glaslatPlaatsing = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(line, GlaszettingProfielzijdePlaatsingen);
                            if (glaslatPlaatsing != null)
                            {
                                var glaszetting = glaslatPlaatsing as DhKozijnProfielBeglazingPlaatsing;
                                var yasStandaard = glaszetting.ProfielSet.PasvormA.Ygewenst;
                                zpas += isGlaszetting ? yasStandaard : -yasStandaard;
                            }

                            if (isGlaszetting)
                            {
                                zpas += InbouwElement.Dikte;
                            }

                            // Verander hoogte
                            var punt = new DhGePunt(profielPlaatsing.BeginPunt.x, profielPlaatsing.BeginPunt.y, line.BeginPunt.z);
                            // Distance from the edge's infinite line to the profile's start point
                            // taken at the edge's z; adding it measures the offset from the
                            // profile instead of from the edge.
                            var ruz = line.BepaalOneindigeAfstand(punt);
                            var zin = line.MaakOffset(-DhGeRichting.ZAs(), afstand + ruz);
                            // Lowered in z only, by zpas.
                            var transfo = new DhGeTransformatie(new DhGeRichting(0, 0, -zpas));

                            zin.Transformeer(transfo);
                            cons.Add(zin);
                        }

                        {
                            // Sommige posities worden niet goed geplaatst omdat de hoogte niet gelijk is.
                            // de hoogte waarden die in het lijstje voorkomen, zijn gerond naar 1 decimaal omdat er kleine afrondingsverschillen tussen kunnen zitten.
                            var byHoogte = cons.GroupBy(c => Math.Round(c.BeginPunt.z, 1));
                            // Same height harmonising as in InbouwElementVlak: the height of the
                            // largest group, rounded to one decimal, is set on every edge.
                            if (byHoogte.Count() > 1)
                            {
                                var eerste = byHoogte.OrderBy(c => c.Count()).Last();
                                var hoogtePas = eerste.Key;
                                cons.ForEach(c => { c.BeginPunt.z = hoogtePas; c.EindPunt.z = hoogtePas; });
                            }

                            mInbouwelementVlak = DhKozijnGeometrieHelper.MaakPolygoon3(cons, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and the cache keeps what was assigned before the
                        // failure.
                        sessie.Errors.Exception(ex);
                    }
                }

                return mInbouwelementVlak;
            }
        }

        /// <summary>
        /// Geef aan of er een mogelijkheid tot verdeling is.
        /// </summary>
        public override bool KanVerdelen
        {
            // Division is offered only when the chosen filling allows it, no grille is placed and
            // the filling is not divided yet.
            get
            {
                var resultaat = false;
                if (Vulling.KanVerdelen)
                {
                    if (Ventilatieroosters.Count == 0)
                    {
                        if (!IsVerdeeld)
                        {
                            resultaat = true;
                        }
                    }
                }
                return resultaat;
            }
        }

        /// <summary>
        /// Geef alle object id's van plaatsingen van deze vullingsplaatsing.
        /// </summary>
        public override DhGeObjectIds ObjectIds
        {
            // Gathers ids of beads and setting profiles, the schematic faces' KoppelId, grilles
            // and the inner cells recursively; faces appear only after AanzichtSchematisch has
            // built them.
            get
            {
                var resultaat = new DhGeObjectIds();
                foreach (var glaslat in GlaslatPlaatsingen)
                {
                    resultaat.AddRange(glaslat.ObjectIds);
                }

                foreach (var glaszetting in GlaszettingProfielzijdePlaatsingen)
                {
                    resultaat.AddRange(glaszetting.ObjectIds);
                }

                foreach (var glaszetting in GlaszettingGlaslatzijdePlaatsingen)
                {
                    resultaat.AddRange(glaszetting.ObjectIds);
                }

                // Ivm openen van fout tekeningen, opnemen kozijnvullingvlak met object id van vulling
                foreach (var vlak in VullingVlakken)
                {
                    resultaat.Add(vlak.KoppelId);
                }

                foreach (var rooster in Ventilatieroosters)
                {
                    resultaat.AddRange(rooster.ObjectIds);
                }

                foreach (var vulling in InnerVullingPlaatsingen)
                {
                    resultaat.AddRange(vulling.ObjectIds);
                }

                return resultaat;
            }
        }

        /// <summary>
        /// Geef een aanduiding of het om een binnenkozijn of een buitenkozijn gaat.
        /// </summary>
        public override DhKozijnVullingSponningTypeEnum SponningType
        {
            get
            {
                // A bitwise test on the contra fit type: when the Binnen flag is set the result is
                // Binnen, otherwise Buiten.
                var isBuitenKozijnKast = (DhKozijnPasvormTypeEnum.Binnen & Beglazingsysteem.PasvormContra.Type) == DhKozijnPasvormTypeEnum.Binnen;
                var resultaat = DhKozijnVullingSponningTypeEnum.Buiten;
                if (isBuitenKozijnKast)
                    resultaat = DhKozijnVullingSponningTypeEnum.Binnen;
                return resultaat;
            }
        }

        public override string ToepassingOmschrijving
        {
            // Text such as "Vast binnen 24mm": the sponning name in lower case, plus the element
            // thickness when an element exists. The thickness uses the current culture, so 24.5
            // can print as 24,5.
            get
            {
                var glaslat = Beglazingsysteem.SponningNaam;
                var omschrijving = "Vast " + glaslat.ToLower();
                if (InbouwElement != null)
                {
                    omschrijving += " " + InbouwElement.Dikte.ToString() + "mm";
                }

                return omschrijving;
            }
        }

        /// <summary>
        /// Geef de lijst met ventilatieroostersplaatsingen.
        /// </summary>
        public List<DhKozijnVentilatieroosterPlaatsing> Ventilatieroosters
        {
            get { return mRoosters; }
            protected set { mRoosters = value; }
        }

        /// <summary>
        /// Geef de vlakken die het binnenvlak van het inbouwelement vullen denkbeeldig.
        /// Kunnen meerdere zijn bij sprossen.
        /// </summary>
        public List<DhGe2DElement> VullingVlakken
        {
            get { return mVullingVlakken; }
            protected set { mVullingVlakken = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Bepaal de maximale ruitverdeling
        /// </summary>
        public override bool BepaalMaximaleVerdeling(out int horizontaal, out int verticaal)
        {
            // Both outputs start at 1 and stay 1 when division is not possible or no glazing bar
            // is wider than 1; the result is false only when KanVerdelen is false.
            horizontaal = 1;
            verticaal = 1;

            int aantal = 0;
            if (KanVerdelen)
            {
                var dagBoundingBox = TekenVlak.BoundingBox;
                var width = dagBoundingBox.Lengte;
                var hoogte = dagBoundingBox.Hoogte;

                // Breedte bepalen van de breedste glassprossen in het systeem
                double maxBreedte = 0;
                // The widest bar in the system is the width subtracted for each bar in the
                // estimate below.
                foreach (var item in this.Beglazingsysteem.Glasroeden)
                {
                    if (item.AanzichtBreedte > maxBreedte)
                        maxBreedte = item.AanzichtBreedte;
                }

                if (maxBreedte > 1)
                {
                    double nieuweWidth = width;
                    aantal = 0;
                    // Adds bars until each field is 200 or narrower. Example: width 900 and bar
                    // 50: one bar gives 425, two give 266.7, three give 187.5, so 3 is stored. The
                    // loop ends because the field width tends to minus the bar width as the count
                    // grows.
                    while (nieuweWidth > 200)
                    {
                        aantal++;
                        nieuweWidth = (width - aantal * maxBreedte) / (aantal + 1);
                    }
                    // The stored value is the number of bars, one less than the number of fields;
                    // a width of 200 or less stores 0.
                    horizontaal = aantal;

                    double nieuweheight = hoogte;
                    aantal = 0;
                    while (nieuweheight > 200)
                    {
                        aantal++;
                        // Same count for the height, with the same bar width.
                        nieuweheight = (hoogte - aantal * maxBreedte) / (aantal + 1);
                    }
                    verticaal = aantal;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maak een kopie van de kozijnvulling vast plaatsing.
        /// </summary>
        public override DhKozijnPlaatsing Copy()
        {
            // Deep copy through the private copy constructor.
            return new DhKozijnVullingVastPlaatsing(this);
        }

        /// <summary>
        /// Geef de contour maat van het kozijn waaraan de vulling zich zal voegen.
        /// </summary>
        public override DhGePolygoon GeefContourmaat()
        {
            // The contour is the cached pane outline from InbouwElementVlak and can be null.
            return InbouwElementVlak;
        }

        /// <summary>
        /// Geef het vlak dat representatief is voor de lichtdoorlaat bepaling.
        /// </summary>
        /// <returns></returns>
        public DhGePolygoon GeefDaglichtOppervlak()
        {
            // Returns an empty polygon when there is no outline; otherwise a new polygon from the
            // outline offset by 12 with a negative distance about the Z axis.
            var res = InbouwElementVlak;
            if (res == null)
                return new DhGePolygoon();
            var b = 12d;
            return new DhGePolygoon(res.MaakOffset(DhGeRichting.ZAs(), -b));
        }

        /// <summary>
        /// Geef de pasvorm waarmee een plaatsing gevoegd zal worden.
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        public override DhKozijnPasvorm GeefPasvorm(DhGeSegment segment)
        {
            // Ignores the segment and returns the contra fit of the chosen filling's system, not
            // of this filling's own copy.
            return ((DhKozijnVullingVast)Vulling).Beglazingsysteem.PasvormContra;
        }

        /// <summary>
        /// Geef alle subplaatsingen van het kozijn.
        /// </summary>
        /// <returns></returns>
        public override List<DhKozijnBasisObject> GeefAllePlaatsingen()
        {
            // Profile objects come from the profile sets of GeefProfielen; then either the cells'
            // objects recursively or the element, which adds a null entry when no element is set.
            List<DhKozijnBasisObject> resultaat = new List<DhKozijnBasisObject>();

            foreach (var plaatsing in GeefProfielen())
            {
                resultaat.AddRange(plaatsing.ProfielSet.Profielen);
            }

            if (IsVerdeeld)
            {
                foreach (var vulling in InnerVullingPlaatsingen)
                {
                    resultaat.AddRange(vulling.GeefAllePlaatsingen());
                }
            }
            else
            {
                resultaat.Add(InbouwElement);
            }

            return resultaat;
        }

        /// <summary>
        /// Geef alle profielen van de kozijnvulling.
        /// </summary>
        public override List<DhKozijnProfielPlaatsing> GeefAlleProfielen()
        {
            // Unlike GeefProfielen, a divided filling also adds the profiles of its cells
            // recursively.
            List<DhKozijnProfielPlaatsing> resultaat = new List<DhKozijnProfielPlaatsing>();

            if (!IsVerdeeld)
            {
                resultaat.AddRange(GlaszettingProfielzijdePlaatsingen);
                resultaat.AddRange(GlaszettingGlaslatzijdePlaatsingen);
                resultaat.AddRange(GlaslatPlaatsingen);
            }
            else
            {
                resultaat.AddRange(GlasroedePlaatsingen);

                foreach (var vulling in InnerVullingPlaatsingen)
                {
                    resultaat.AddRange(vulling.GeefAlleProfielen());
                }
            }

            return resultaat;
        }

        /// <summary>
        /// Geef het diepste element van de vulling.
        /// </summary>
        /// <returns></returns>
        public override DhKozijnBasisObject GeefDiepsteVullingElement()
        {
            return InbouwElement;
        }

        /// <summary>
        /// Geef de profielen van het bovenliggende element.
        /// </summary>
        public override List<DhKozijnProfielPlaatsing> GeefProfielen()
        {
            // Direct profiles only: bars when divided, otherwise the setting profiles and beads.
            // Saving, 3D building and the schematic view use this list.
            List<DhKozijnProfielPlaatsing> resultaat = new List<DhKozijnProfielPlaatsing>();

            if (IsVerdeeld)
            {
                resultaat.AddRange(GlasroedePlaatsingen);
            }
            else
            {
                resultaat.AddRange(GlaszettingProfielzijdePlaatsingen);
                resultaat.AddRange(GlaszettingGlaslatzijdePlaatsingen);
                resultaat.AddRange(GlaslatPlaatsingen);
            }

            return resultaat;
        }

        /// <summary>
        /// Geef de 3d snede van de vulling op basis van logische snede.
        /// </summary>
        public override DhGeGeometrie GeefSnede(DhGePolylijn snedelijn)
        {
            // Adds the pane and grille sections to the base section. Returns null, dropping the
            // base result, when there is no pane outline or the section line misses the outline.
            DhGeGeometrie resultaat = base.GeefSnede(snedelijn);
            if (resultaat != null)
            {
                List<DhGeGeometrie> gesneden = new List<DhGeGeometrie>();
                gesneden.Add(resultaat);

                // True when the normalised start direction has an x component above the point
                // tolerance; a vertical line or one running toward negative x gives false.
                bool draaiSnijden = snedelijn.GeefStartRichting().Genormaliseerd().x > DhGePunt.PuntTolerantie;

                DhGePolygoon model2D = null;
                if (InbouwElementVlak != null)
                    model2D = InbouwElementVlak.Copy() as DhGePolygoon;
                else
                    return null;

                DhGeTransformatie verplaats = new DhGeTransformatie();
                // The outline copy is moved to z 0 by its first point's z, so the intersection
                // with the section line happens in that plane.
                verplaats.Verplaats(new DhGePunt(0, 0, -model2D.PolylijnPunten[0].z));
                model2D.Transformeer(verplaats);

                var sessie = DhKozijnSessieFactory.Huidig();
                if (draaiSnijden)
                {
                    // No intersection means the line misses the pane, and null is returned.
                    DhGePunten snijpunten = model2D.Snij(snedelijn);

                    if (snijpunten.Count == 0)
                    {
                        return null;
                    }

                    snijpunten = snijpunten.SorteerXYZ();
                    new DhGePolylijn(snijpunten);
                    DhKozijnGeometrieHelper.BepaalDefaultSnijlijn(InbouwElementVlak, false);
                }
                else
                {
                    DhKozijnGeometrieHelper.BepaalDefaultSnijlijn(InbouwElementVlak, true);
                    DhGePunten snijpunten = model2D.Snij(snedelijn);

                    if (snijpunten.Count == 0)
                    {
                        return null;
                    }

                    snijpunten = snijpunten.SorteerXYZ();
                    new DhGePolylijn(snijpunten);
                }

                // Fixed base planes for the front and left views, handed to MaakGlasPlaat so the
                // pane is cut in both.
                var snedeHorizontaal = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht); //horizontaal
                var snedeVerticaal = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.LinkerAanzicht); // vertikaal

                // Only an undivided filling has a pane section of its own.
                if (this.IsVerdeeld == false)
                {
                    // glasplaat
                    DhGeGeometrie psnede = MaakGlasPlaat(snedeHorizontaal, snedeVerticaal);
                    gesneden.Add(psnede);
                }

                // Each grille adds its own section when it returns one.
                foreach (var item in Ventilatieroosters)
                {
                    DhGeGeometrie rpt = item.GeefSnede(snedelijn);
                    if (rpt != null)
                    {
                        gesneden.Add(rpt);
                    }
                }

                resultaat = DhKozijnGeometrieHelper.GeometrieSamenVoegen(gesneden);
            }

            return resultaat;
        }

        /// <summary>
        /// Bepaal of de vulling dezelfde profielplaatsing heeft.
        /// </summary>
        /// <param name="profiel"></param>
        /// <returns></returns>
        public override bool HeeftProfielPlaatsing(DhKozijnProfielPlaatsing profiel)
        {
            // Matches by segment equality in the order beads, profile-side, bead-side; bars are
            // searched only when the argument is a glazing bar placement.
            DhKozijnProfielPlaatsing plaatsing = GlaslatPlaatsingen.Find(c => c.Segment.EqualsKozijnen(profiel.Segment));

            if (plaatsing == null)
                plaatsing = GlaszettingProfielzijdePlaatsingen.Find(c => c.Segment.EqualsKozijnen(profiel.Segment));

            if (plaatsing == null)
                plaatsing = GlaszettingGlaslatzijdePlaatsingen.Find(c => c.Segment.EqualsKozijnen(profiel.Segment));

            if (plaatsing == null && profiel is DhKozijnProfielGlasroedePlaatsing)
                plaatsing = GlasroedePlaatsingen.Find(c => c.Segment.EqualsKozijnen(profiel.Segment));

            return plaatsing != null;
        }

        public override void Herteken()
        {
            // Clears the shared pane-outline cache first so the next read rebuilds it from the
            // current grilles, beads and element, then lets each grille and the base class clear
            // their own caches.
            mInbouwelementVlak = null;
            foreach (var rooster in Ventilatieroosters)
            {
                rooster.Herteken();
            }
            base.Herteken();
        }

        public bool isNaN(DhGePunt Punt)
        {
            // True when any coordinate is NaN; Lees uses it to reject unreadable locations.
            return (double.IsNaN(Punt.x) || double.IsNaN(Punt.y) || double.IsNaN(Punt.z));
        }

        /// <summary>
        /// Lees de vaste vulling in.
        /// </summary>
        /// <param name="vulling">De instantie van de vulling</param>
        /// <param name="project">Het model waarin de bovenliggende modellen bevinden</param>
        /// <param name="basisvlak">Het basisvlak op basis waarvan de vulling wordt bepaald.</param>
        /// <param name="randprofielen">De randprofielen voor de bepaling van de exacte positie van de onderdelen</param>
        /// <param name="vullingDef">De vulling op basis waarvan de specificaties bepaald kunnen worden.</param>
        public override bool Lees(DhInstantie vulling, DhInstantiesModel project, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            // Reads the filling from the project model. Sub-instances under three fixed item keys
            // give the sponning profiles, the element and the grilles. After choosing the filling
            // definition it reads the element, bars for multi-element fillings, beads and setting
            // profiles, then places grilles; a read problem falls back to MaakPlaatsing with
            // defaults and an exception is logged with false returned.
            var sessie = DhKozijnSessieFactory.Huidig();
            try
            {
                var result = true;

                var InbouwItem = new List<DhInstantie>();

                DhInstantie inbouwInstantie = null;

                // The item keys are fixed ids; a missing item leaves its list empty, so that part
                // is simply not read.
                var sponningenItem = vulling.Items[new Guid("09fd2dcb-6f53-4db5-b37f-478c2f37205e")] as DhItemOpbouw;
                var inbouwElementItem = vulling.Items[new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf")] as DhItemOpbouw;
                var ventilatierostersItem = vulling.Items[new Guid("03d01f21-b02e-4135-8a4e-3b2c1f52439f")] as DhItemOpbouw;

                // Alle spouing / sponning items verzamelen
                var spouingItemLijst = new DhBasisGuidLijst();
                if (sponningenItem != null)
                {
                    spouingItemLijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Opbouw, sponningenItem.ObjectId);
                }

                // Alle glasitems verzamelen
                var instantielijst = new DhBasisGuidLijst();
                if (inbouwElementItem != null)
                {
                    instantielijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Opbouw, inbouwElementItem.ObjectId);
                }

                // Alle roosters verzamelen
                var roosterItemLijst = new DhBasisGuidLijst();
                if (ventilatierostersItem != null)
                {
                    roosterItemLijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Opbouw, ventilatierostersItem.ObjectId);
                }

                // Items toevoegen aan ingang van InbouwItems
                foreach (var inbouw in instantielijst)
                {
                    DhInstantie inbouwInstance = project.GeefInstantie(inbouw);
                    InbouwItem.Add(inbouwInstance);
                }

                // Basisvlak and Buitenkant are set before any placement, since beads use TekenVlak
                // and MaakPlaatsing walks Buitenkant.
                Basisvlak = basisvlak;
                MaakBuitenkant(randprofielen);
                // Transparent style as default; BepaalTekenstijl corrects it once the element is
                // known.
                Tekenstijl = sessie.KleurSchema.TekenStijlAanzichtVullingTransparant;

                // Case-sensitive test on the instance name; it steers the fit lookup and the
                // fallback search term.
                var isBuitenkast = vulling.Naam.Contains("buiten");
                var pasvormContra = BepaalVullingPasvorm(randprofielen, isBuitenkast);

                //
                // Zoek specifieke vulling bij de profielen en het inbouwelement.
                //
                if (vullingDef == null)
                {
                    if (pasvormContra != null)
                    {
                        // First choice: a series filling whose system contra fit is satisfied by
                        // the fit found at the edge profiles.
                        vullingDef = sessie.ActieveSerie.VullingVast.Find(c => pasvormContra.VoldoetVoor(c.Beglazingsysteem.PasvormContra));
                    }

                    if (vullingDef == null)
                    {
                        var zoekstring = isBuitenkast ? "buiten" : "binnen";
                        // Second choice: the first series filling whose name contains "buiten" or
                        // "binnen", depending on the name test above.
                        vullingDef = sessie.ActieveSerie.VullingVast.Find(c => c.Naam.IndexOf(zoekstring) > -1);
                    }
                    // When neither search succeeds a warning is logged and a default placement is
                    // made.
                    if (vullingDef == null)
                    {
                        sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Inlezen vaste vulling", "Kan bestaande vulling niet terug vinden."));
                        MaakPlaatsing(randprofielen); // Plaatsing met default
                    }
                }

                // Assigned before InbouwElement, whose setter reads Vulling.
                Vulling = vullingDef;

                if (InbouwItem.Count > 0)
                {
                    // The first element instance decides the plate; when there are more, the
                    // filling is read as divided.
                    inbouwInstantie = InbouwItem[0];
                    var soortItem = inbouwInstantie.Items["Soort"] as DhItemDeelObject;
                    var soort = inbouwInstantie.Model[soortItem.Relatie[0]];
                    var opbouwItem = inbouwInstantie.Items["Opbouw"] as DhItemDeelObject;
                    var opbouw = inbouwInstantie.Model[opbouwItem.Relatie[0]];

                    //
                    // ***
                    // Maak Glaslatten, Glaszettingen en Inbouwelement
                    // ***
                    //
                    InbouwElement = new DhKozijnInbouwElementPlaat(inbouwInstantie, project);
                    DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend;
                    // The first plate is built only to learn whether it is transparent; that type
                    // is kept and the plate is then replaced by one made from a new glass instance
                    // for the same element instance.
                    inbouwElementType = InbouwElement.IsDoorzichtig ? DhKozijnInbouwElementPlaatType.Glas : DhKozijnInbouwElementPlaatType.Paneel;
                    InbouwElement = new DhKozijnInbouwElementPlaat(DhKozijnInstantieManager.MaakInstantieGlas(inbouwInstantie));

                    // deze situatie komt voor wanneer de opdeelprofielen op een andere plek op het kozijn zit.
                    if (InbouwItem.Count > 1)
                    {
                        // A multi-element filling places beads first, with the element just
                        // created.
                        MaakPlaatsing(randprofielen, inbouwElementType, InbouwElement.Dikte, InbouwElement);
                        for (int n = 1; n < InbouwItem.Count; n++)
                        {
                            // With exactly two element instances the system's bar becomes the
                            // first series bar whose Uitvoering contains "plakroede", when one
                            // exists.
                            if (InbouwItem.Count == 2)
                            {
                                // eerste instantie is instantie/profiel van kozijn, geen eigenschappen gezet
                                // instantie2 is de quickwire
                                var q = sessie.ActieveSerie.Glasroeden.Find(c => c.Uitvoering.Contains("plakroede"));
                                if (q != null)
                                    Beglazingsysteem.Glasroede = q;
                            }
                        }

                        DhItem kleur = null;
                        for (int i = 0; i < spouingItemLijst.Count; i++)
                        {
                            DhInstantie roedeInstantie = project.GeefInstantie(spouingItemLijst[i]);

                            // kleur is overwritten per sponning instance, so the last instance's
                            // colour is the one used below.
                            kleur = roedeInstantie.Items["kleur"];

                            var roedes = DhKozijnProfielGlasroede.Maak(roedeInstantie);
                            foreach (var item in roedes)
                            {
                                DhKozijnProfielSetBeglazing profielSet = new DhKozijnProfielSetBeglazing(item);
                                // Each bar uses the first segment of its stored location polyline.
                                var extra = DhKozijnProfielPlaatsing.LeesLocatie(spouingItemLijst[i], project);
                                var segment = extra.Polylijn.Segmenten.First();
                                var varianten = new List<DhKozijnProfielSet>();
                                varianten = DhKozijnProfielSetRoede.MaakVarianten(sessie.ActieveSerie.Glasroeden);
                                var plaatsing = new DhKozijnProfielGlasroedePlaatsing(profielSet, varianten, TekenVlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                                GlasroedePlaatsingen.Add(plaatsing);
                            }
                        }

                        // uiteindelijke glasroedekleur is wel de meest recente waarde.
                        if (kleur != null)
                        {
                            var kame = kleur.Waarde as DhKleurverwijzing;
                            if (kame != null)
                            {
                                var px = sessie.Aanzicht.ProfielKleuren;
                                // Colours are first-wins: an existing session bar colour is kept.
                                if (px.KleurRoede == null)
                                    px.KleurRoede = kame;
                            }
                        }

                        mVerdeling = Size.Empty;
                        // Stored division as "a;b"; parts that do not parse become 0 through
                        // TryParse, and a value without a semicolon leaves the size empty.
                        var frameLocatie = vulling.GeefEigenschapWaarde<string>(new Guid("22a7e5b9-c99c-4b7b-afd6-22eee29d9013"), null, true, true);
                        if (frameLocatie != null)
                        {
                            var strings = frameLocatie.Split(';');
                            if (strings.Length > 1)
                            {
                                int a;
                                int.TryParse(strings[0], out a);

                                int b;
                                int.TryParse(strings[1], out b);

                                mVerdeling = new Size(a, b);
                            }
                        }

                        // Bar geometry overrides the stored division. Example for three columns by
                        // two rows: three horizontal bars, one touching the smallest x, and four
                        // vertical bars, two touching the smallest y, give Size(3, 2). Coordinates
                        // are compared exactly, so a small rounding difference drops a bar from
                        // the count.
                        if (GlasroedePlaatsingen.Count > 0)
                        {
                            var horizontaal = 1;
                            var a = GlasroedePlaatsingen.Where(c => c.Segment.GeefStartRichting().IsParallel(DhGeRichting.XAs()));
                            if (a.Count() > 0)
                            {
                                var minX = a.Min(c => Math.Min(c.Segment.BeginPunt.x, c.Segment.EindPunt.x));
                                horizontaal = a.Count(c => c.Segment.BeginPunt.x == minX || c.Segment.EindPunt.x == minX) + 1;
                            }

                            var verticaal = 1;
                            var b = GlasroedePlaatsingen.Where(c => c.Segment.GeefStartRichting().IsParallel(DhGeRichting.YAs()));
                            if (b.Count() > 0)
                            {
                                var minY = b.Min(c => Math.Min(c.Segment.BeginPunt.y, c.Segment.EindPunt.y));
                                verticaal = b.Count(c => c.Segment.BeginPunt.y == minY || c.Segment.EindPunt.y == minY) + 1;
                            }

                            mVerdeling = new Size(verticaal, horizontaal);
                        }
                    }
                }

                var profielen = new List<DhInstantie>();
                var glaszettingprofielen = new List<DhInstantie>();

                for (int i = 0; i < spouingItemLijst.Count; i++)
                {
                    // Een glasroede bestaat uit 1 glaslat en 1 of meerdere glaszettingprofielen
                    // De glaszetting kan aan twee kanten zitten en heeft daarom een extra INT code.
                    var roedeInstantie = project.GeefInstantie(spouingItemLijst[i]);
                    // Each sponning instance has a sub-item under a fixed key; its first
                    // sub-instance's Soort decides bead or setting profile by comparing with a
                    // fixed object id.
                    var roedeOpbouwitem = roedeInstantie.Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")] as DhItemOpbouw;
                    if (roedeOpbouwitem != null)
                    {
                        var roedeInstantieLijst = project.GeefInstantieSubInstanties(roedeInstantie.ObjectId, DhDbKlasseEnum.Opbouw, roedeOpbouwitem.ObjectId);
                        var roedeItemInstance = project.GeefInstantie(roedeInstantieLijst[0]);
                        var item = roedeItemInstance.Items["Soort"] as DhItemDeelObject;
                        if ((roedeItemInstance.Model[item.Relatie[0]] as DhDeelObject).ObjectId == new Guid("023b6310-f259-4935-b1bf-554c70f680d3"))
                        {
                            profielen.Add(roedeItemInstance);
                        }
                        else
                        {
                            glaszettingprofielen.Add(roedeItemInstance);
                        }
                    }
                }

                if (InbouwElement != null)
                {
                    // The draw style follows the element's transparency.
                    BepaalTekenstijl(InbouwElement);

                    // Panel colour from the element instance, first-wins in the session.
                    var kleur = inbouwInstantie?.Items["kleur"];
                    if (kleur != null)
                    {
                        var kame = kleur.Waarde as DhKleurverwijzing;
                        if (kame != null)
                        {
                            var px = sessie.Aanzicht.ProfielKleuren;
                            if (px.KleurPaneel == null)
                                px.KleurPaneel = kame;
                        }
                    }
                }

                // Bead and setting definitions are searched in the chosen filling's system; a null
                // Vulling throws here and ends in the catch.
                var beglazingsysteem = (Vulling as DhKozijnVullingVast).Beglazingsysteem;

                foreach (var glaslatInstanties in profielen)
                {
                    // Glaslat
                    var glaslatSoort = DhKozijnProfielGlaslat.Find(beglazingsysteem.Glaslatten, glaslatInstanties, project);
                    if (glaslatSoort != null)
                    {
                        var profielSet = new DhKozijnProfielSetBeglazing(glaslatSoort);
                        var segment = DhKozijnProfielPlaatsing.LeesLocatie(glaslatInstanties, project).Polylijn.Segmenten.First();
                        // NaN coordinates stop bead reading, log a warning and mark the read as
                        // failed.
                        if (isNaN(segment.BeginPunt) || isNaN(segment.EindPunt))
                        {
                            sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Inlezen kozijn", "Kan glaslat " + vulling.Naam + " niet inlezen."));
                            result = false;
                            break;
                        }
                        var plaatsing = new DhKozijnProfielBeglazingPlaatsing(profielSet, TekenVlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                        GlaslatPlaatsingen.Add(plaatsing);
                    }
                }

                // Plaats glaszetting of LVC-profielen
                {
                    for (int i = 0; i < glaszettingprofielen.Count; i++)
                    {
                        var instantie = glaszettingprofielen[i];
                        DhKozijnProfielGlaszetting glaszettingSoort = null;
                        // Setting profiles are split by position: the first as many as there are
                        // beads go to the profile side, the rest to the bead side. Example: four
                        // beads and eight setting instances give four of each. The split depends
                        // on the stored order.
                        if (i < GlaslatPlaatsingen.Count)
                        {
                            glaszettingSoort = DhKozijnProfielGlaszetting.Find((Vulling as DhKozijnVullingVast).Beglazingsysteem.GlaszettingsProfielenProfielzijde, instantie, project);
                        }
                        else
                        {
                            glaszettingSoort = DhKozijnProfielGlaszetting.Find((Vulling as DhKozijnVullingVast).Beglazingsysteem.GlaszettingsProfielenGlaslatzijde, instantie, project);
                        }

                        if (glaszettingSoort != null)
                        {
                            var profielSet = new DhKozijnProfielSetBeglazing(glaszettingSoort);
                            var segment = DhKozijnProfielPlaatsing.LeesLocatie(instantie, project).Polylijn.Segmenten.First();
                            if (isNaN(segment.BeginPunt) || isNaN(segment.EindPunt))
                            {
                                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Inlezen kozijn", "Kan glaszetting " + vulling.Naam + " niet inlezen."));
                                result = false;
                                break;
                            }
                            var plaatsing = new DhKozijnProfielBeglazingPlaatsing(profielSet, TekenVlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                            if (i < GlaslatPlaatsingen.Count)
                            {
                                GlaszettingProfielzijdePlaatsingen.Add(plaatsing);
                            }
                            else
                            {
                                GlaszettingGlaslatzijdePlaatsingen.Add(plaatsing);
                            }
                        }
                    }
                }

                // A failed read falls back to a default placement; beads already read stay in the
                // list, so MaakPlaatsing rescales them when there are any.
                if (!result)
                {
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Wijzig kozijn", "Kan vulling " + vulling.Naam + " niet inlezen. Vulling wordt op basis van default gemaakt."));
                    MaakPlaatsing(randprofielen); // Plaatsing met default
                }

                // Relates this filling to its edge profiles without a parent.
                sessie.Aanzicht.Relaties.Add(this, randprofielen, null);

                //
                // Plaats Ventilatieroosters
                // opmerking: ventilatieroosters moeten op de dagmaat van het kozijn geplaatst worden.
                DhGePolygoon buiten = null;
                // Grilles go on the dagmaat face of the opening, which is written into buiten.
                DhKozijnGeometrieHelper.MaakVlakDagmaat(TekenVlak, randprofielen, out buiten);
                for (int roosterindex = 0; roosterindex < roosterItemLijst.Count; roosterindex++)
                {
                    DhGeSegment roostersegment = null;
                    DhInstantie roosterinstantie = project.GeefInstantie(roosterItemLijst[roosterindex]);
                    DhKozijnVentilatierooster rooster = new DhKozijnVentilatierooster(roosterinstantie, project);
                    try
                    {
                        var roosterPlaatsing = DhKozijnProfielPlaatsing.LeesLocatie(roosterinstantie, project);
                        roostersegment = roosterPlaatsing.Polylijn.Segmenten.First();
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        // Without a readable location the grille goes on the dagmaat edge whose
                        // start direction has angle 0 to the x axis, else on the first edge with a
                        // non-zero x component.
                        roostersegment = buiten.Segmenten.Find(c => c.GeefStartRichting().HoekX().EqualsMetTolerantie(0, DhGePunt.PuntTolerantie));
                        if (roostersegment == null)
                        {
                            roostersegment = buiten.Segmenten.Find(c => c.GeefStartRichting().x != 0);
                        }
                    }
                    // Placed without recomputing the dagmaat. Placing replaces an existing grille,
                    // so with several grille instances the last one remains.
                    this.PlaatsVentilatierooster(rooster, roostersegment, false);
                    //
                    // Element kleur
                    //
                    var roosterkleur = roosterinstantie.Items["kleur"]?.Waarde as DhKleurverwijzing;
                    if (roosterkleur != null)
                    {
                        var aanzicht = sessie.Aanzicht.ProfielKleuren;
                        if (aanzicht.KleurRooster == null)
                            aanzicht.KleurRooster = roosterkleur;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false.
                sessie.Errors.Exception(ex);
                return false;
            }
        }
        /// <summary>
        /// Alternative reader of the same instance layout. It detects a glazing-bar filling by the
        /// element's Soort and Opbouw ids; such a filling reads its bars and creates a virtual
        /// inner filling per element instance, otherwise beads and setting profiles are read. A
        /// final check compares the stored profile instances with the placements made and falls
        /// back to defaults on a mismatch.
        /// </summary>
        public bool Lees_old(DhInstantie vulling, DhInstantiesModel project, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            var sessie = DhKozijnSessieFactory.Huidig();
            try
            {
                var InbouwItem = new List<DhInstantie>();

                DhInstantie inbouwInstantie = null;
                var isRoedeInRandProfiel = false;

                var profielenItem = vulling.Items[new Guid("09fd2dcb-6f53-4db5-b37f-478c2f37205e")] as DhItemOpbouw;
                var inbouwElementItem = vulling.Items[new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf")] as DhItemOpbouw;
                var ventilatierostersItem = vulling.Items[new Guid("03d01f21-b02e-4135-8a4e-3b2c1f52439f")] as DhItemOpbouw;

                // Alle profielen verzamelen
                var profielenLijst = new DhBasisGuidLijst();
                if (profielenItem != null)
                {
                    profielenLijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Opbouw, profielenItem.ObjectId);
                }

                // Alle glasitems verzamelen
                var instantielijst = new DhBasisGuidLijst();
                if (inbouwElementItem != null)
                {
                    instantielijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Opbouw, inbouwElementItem.ObjectId);
                }

                // Alle roosters verzamelen
                var roosterItemLijst = new DhBasisGuidLijst();
                if (ventilatierostersItem != null)
                {
                    roosterItemLijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Opbouw, ventilatierostersItem.ObjectId);
                }

                // Items toevoegen aan ingang van InbouwItems
                foreach (var inbouw in instantielijst)
                {
                    DhInstantie inbouwInstance = project.GeefInstantie(inbouw);
                    InbouwItem.Add(inbouwInstance);
                }

                Basisvlak = basisvlak;
                MaakBuitenkant(randprofielen);
                Tekenstijl = sessie.KleurSchema.TekenStijlAanzichtVullingTransparant;

                // No name hint here, and the series search runs only when no definition was
                // passed.
                var pasvormContra = BepaalVullingPasvorm(randprofielen);
                //
                // Zoek specifieke vulling bij de profielen en het inbouwelement.
                //
                if (vullingDef == null && pasvormContra != null)
                {
                    vullingDef = sessie.ActieveSerie.VullingVast.Find(c => pasvormContra.VoldoetVoor(c.Beglazingsysteem.PasvormContra));
                }

                if (InbouwItem.Count > 0)
                {
                    var soortItem = InbouwItem[0].Items["Soort"] as DhItemDeelObject;
                    var soort = InbouwItem[0].Model[soortItem.Relatie[0]] as DhDeelObject;
                    var opbouwItem = InbouwItem[0].Items["Opbouw"] as DhItemDeelObject;
                    var opbouw = InbouwItem[0].Model[opbouwItem.Relatie[0]] as DhDeelObject;

                    // Both ids have to match for the bar path; otherwise the first element
                    // instance is used directly.
                    if (soort.ObjectId == new Guid("4aa45b1b-291b-4a99-b583-c1d827836498") && opbouw.ObjectId == new Guid("6507661a-fefd-4bbd-9c67-b2f5514670be"))
                    {
                        // Haal roedes op
                        for (int i = 0; i < profielenLijst.Count; i++)
                        {
                            var roedeInstantie = project.GeefInstantie(profielenLijst[i]);
                            var roedes = DhKozijnProfielGlasroede.Maak(roedeInstantie);
                            foreach (var item in roedes)
                            {
                                DhKozijnProfielSetBeglazing profielSet = new DhKozijnProfielSetBeglazing(item);
                                var extra = DhKozijnProfielPlaatsing.LeesLocatie(profielenLijst[i], project);
                                var segment = extra.Polylijn.Segmenten.First();
                                var varianten = new List<DhKozijnProfielSet>();
                                DhKozijnProfielGlasroedePlaatsing plaatsing = new DhKozijnProfielGlasroedePlaatsing(profielSet, varianten, TekenVlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                                GlasroedePlaatsingen.Add(plaatsing);
                            }
                        }
                        isRoedeInRandProfiel = true;

                        foreach (var instance in InbouwItem)
                        {
                            // Each element instance becomes a virtual inner filling read through
                            // the factory with the same drawing face and edge profiles.
                            DhKozijnVullingVastPlaatsing inner = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(instance, project, TekenVlak, randprofielen, null) as DhKozijnVullingVastPlaatsing;
                            if (inner != null)
                            {
                                inner.IsVirtueel = true;
                                InnerVullingPlaatsingen.Add(inner);
                            }
                        }

                        if (InnerVullingPlaatsingen.Count > 1)
                        {
                            var zero = GlasroedePlaatsingen[0].Segment.BeginPunt;
                            // Bars sharing the first bar's start x are counted: with two such bars
                            // there are three fields one way, and six element instances divided by
                            // three give two the other way, using integer division.
                            var aantalVertikaal = GlasroedePlaatsingen.Count(c => c.Segment.BeginPunt.x == zero.x) + 1;
                            var aantalHorizontaal = InbouwItem.Count / aantalVertikaal;
                            mVerdeling = new Size(aantalVertikaal, aantalHorizontaal);
                        }
                        else
                        {
                            // With a single inner filling its element instance and glazing system
                            // are taken over; with none the index throws and the catch returns
                            // false.
                            var plaatsing = InnerVullingPlaatsingen[0] as DhKozijnVullingVastPlaatsing;
                            inbouwInstantie = plaatsing.InbouwElement.Instantie;
                            this.Beglazingsysteem = plaatsing.Beglazingsysteem;
                        }
                    }
                    else
                    {
                        inbouwInstantie = InbouwItem[0];
                    }
                }

                if (isRoedeInRandProfiel == false)
                {
                    var glaslatlijst = new List<DhInstantie>();
                    var glaszettinglijst = new List<DhInstantie>();
                    for (int i = 0; i < profielenLijst.Count; i++)
                    {
                        var instantie = project.GeefInstantie(profielenLijst[i]);
                        var opbouwItem2 = instantie.Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")] as DhItemOpbouw;
                        if (opbouwItem2 != null)
                        {
                            var instantieListe = project.GeefInstantieSubInstanties(instantie.ObjectId, DhDbKlasseEnum.Opbouw, opbouwItem2.ObjectId);
                            var instance = project.GeefInstantie(instantieListe[0]);
                            var soortItem2 = instance.Items["Soort"] as DhItemDeelObject;
                            if ((instance.Model[soortItem2.Relatie[0]] as DhDeelObject).ObjectId == new Guid("023b6310-f259-4935-b1bf-554c70f680d3"))
                            {
                                glaslatlijst.Add(instance);
                            }
                            else
                            {
                                glaszettinglijst.Add(instance);
                            }
                        }
                    }

                    // Without a definition reading stops with a warning and false, before grilles
                    // are placed.
                    if (vullingDef == null)
                    {
                        sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Inlezen vaste vulling", "Kan bestaande vulling niet terug vinden."));
                        return false;
                    }

                    if (vullingDef != null)
                    {
                        Vulling = vullingDef;
                        // For the non-bar path the element comes straight from the instance read
                        // above.
                        InbouwElement = new DhKozijnInbouwElementPlaat(inbouwInstantie, project);

                        if (InbouwElement != null)
                        {
                            var kleur = inbouwInstantie.Items["kleur"];
                            if (kleur != null)
                            {
                                var kame = kleur.Waarde as DhKleurverwijzing;
                                if (kame != null)
                                {
                                    var px = sessie.Aanzicht.ProfielKleuren;
                                    if (px.KleurPaneel == null)
                                        px.KleurPaneel = kame;
                                }
                            }
                        }

                        foreach (var glaslatInstanties in glaslatlijst)
                        {
                            // Glaslat
                            var glaslatSoort = DhKozijnProfielGlaslat.Find((Vulling as DhKozijnVullingVast).Beglazingsysteem.Glaslatten, glaslatInstanties, project);
                            if (glaslatSoort != null)
                            {
                                var profielSet = new DhKozijnProfielSetBeglazing(glaslatSoort);
                                var segment = DhKozijnProfielPlaatsing.LeesLocatie(glaslatInstanties, project).Polylijn.Segmenten.First();
                                var plaatsing = new DhKozijnProfielBeglazingPlaatsing(profielSet, TekenVlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                                GlaslatPlaatsingen.Add(plaatsing);
                            }
                        }

                        // Plaats glaszetting
                        for (int i = 0; i < glaszettinglijst.Count; i++)
                        {
                            var instantie = glaszettinglijst[i];
                            DhKozijnProfielGlaszetting glaszettingSoort = null;
                            // Same position-based split as in Lees: setting profiles beyond the
                            // bead count go to the bead side.
                            if (i < GlaslatPlaatsingen.Count)
                            {
                                glaszettingSoort = DhKozijnProfielGlaszetting.Find((Vulling as DhKozijnVullingVast).Beglazingsysteem.GlaszettingsProfielenProfielzijde, instantie, project);
                            }
                            else
                            {
                                glaszettingSoort = DhKozijnProfielGlaszetting.Find((Vulling as DhKozijnVullingVast).Beglazingsysteem.GlaszettingsProfielenGlaslatzijde, instantie, project);
                            }

                            if (glaszettingSoort != null)
                            {
                                var profielSet = new DhKozijnProfielSetBeglazing(glaszettingSoort);
                                var segment = DhKozijnProfielPlaatsing.LeesLocatie(instantie, project).Polylijn.Segmenten.First();
                                var plaatsing = new DhKozijnProfielBeglazingPlaatsing(profielSet, TekenVlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                                if (i < GlaslatPlaatsingen.Count)
                                {
                                    GlaszettingProfielzijdePlaatsingen.Add(plaatsing);
                                }
                                else
                                {
                                    GlaszettingGlaslatzijdePlaatsingen.Add(plaatsing);
                                }
                            }
                        }
                    }
                }

                //
                // Controle op inlezen
                if (profielenLijst.Count != GlaslatPlaatsingen.Count + GlaszettingGlaslatzijdePlaatsingen.Count + GlaszettingProfielzijdePlaatsingen.Count + GlasroedePlaatsingen.Count)
                {
                    // Every stored profile instance should give one placement; a different total
                    // logs a warning and triggers the default placement.
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Wijzig kozijn", "Kan vulling " + vulling.Naam + " niet inlezen. Vulling wordt op basis van default gemaakt."));
                    MaakPlaatsing(randprofielen); // Plaatsing met default
                }

                sessie.Aanzicht.Relaties.Add(this, randprofielen, null);

                //
                // Plaats Ventilatieroosters
                // opmerking: ventilatieroosters moeten op de dagmaat van het kozijn geplaatst worden.
                DhGePolygoon buiten = null;
                DhKozijnGeometrieHelper.MaakVlakDagmaat(TekenVlak, randprofielen, out buiten);
                for (int roosterindex = 0; roosterindex < roosterItemLijst.Count; roosterindex++)
                {
                    DhGeSegment roostersegment = null;
                    DhInstantie roosterinstantie = project.GeefInstantie(roosterItemLijst[roosterindex]);
                    DhKozijnVentilatierooster rooster = new DhKozijnVentilatierooster(roosterinstantie, project);
                    try
                    {
                        var roosterPlaatsing = DhKozijnProfielPlaatsing.LeesLocatie(roosterinstantie, project);
                        roostersegment = roosterPlaatsing.Polylijn.Segmenten.First();
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        roostersegment = buiten.Segmenten.Find(c => c.GeefStartRichting().HoekX().EqualsMetTolerantie(0, DhGePunt.PuntTolerantie));
                        if (roostersegment == null)
                        {
                            roostersegment = buiten.Segmenten.Find(c => c.GeefStartRichting().x != 0);
                        }
                    }
                    this.PlaatsVentilatierooster(rooster, roostersegment, false);
                    //
                    // Element kleur
                    //
                    var roosterkleur = roosterinstantie.Items["kleur"]?.Waarde as DhKleurverwijzing;
                    if (roosterkleur != null)
                    {
                        var aanzicht = sessie.Aanzicht.ProfielKleuren;
                        if (aanzicht.KleurRooster == null)
                            aanzicht.KleurRooster = roosterkleur;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                sessie.Errors.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Sla dit element op in een fysiek model.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="opbouwRelatie"></param>
        /// <param name="ouder"></param>
        public override bool OpslaanIn(DhInstantiesModel project, DhItemOpbouw opbouwRelatie, DhInstantie ouder)
        {
            // Saves the filling as a copy of its instance tree under the parent, then stores
            // profiles, element, grilles and, when divided, cells and the division under that
            // copy's items. A missing item is logged and returns false; parts saved before that
            // point stay in the project.
            var sessie = DhKozijnSessieFactory.Huidig();
            if (Instantie == null)
            {
                // A new instance is made from a fixed template id when the filling has none.
                Instantie = DhKozijnInstantieManager.MaakInstantieVullingZonderFrame("3152cddb-6bfc-498a-9cb7-eecc0657c0b7");
            }
            // The instance name follows the description text, so it includes sponning name and
            // thickness.
            Instantie.WijzigNaam(ToepassingOmschrijving);

            var kopieInstantie = project.KopieerInstantieBoom(Instantie); // De instantie wordt gekopieerd vanwege Composities en opvragen relaties.
            project.WijzigInstantieLokatie(kopieInstantie.ObjectId, ModelLocatie());
            kopieInstantie.WijzigStatus = eWijzigStatus.DhNieuw;
            // Linked under the parent through the given build-up relation.
            project.KoppelInstantie(kopieInstantie.ObjectId, opbouwRelatie.ObjectId, ouder.ObjectId);

            DhItemOpbouw profielenItem = null;
            DhItemOpbouw inbouwelementItem = null;
            DhItemOpbouw ventilatieroosterItem = null;
            // The three build-up items are found by the same fixed ids that Lees reads.
            foreach (DhItemOpbouw opbouwItem in kopieInstantie.GeefOpbouwItems())
            {
                if (opbouwItem.ObjectId == new Guid("09fd2dcb-6f53-4db5-b37f-478c2f37205e"))
                    profielenItem = opbouwItem;

                if (opbouwItem.ObjectId == new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf"))
                    inbouwelementItem = opbouwItem;

                if (opbouwItem.ObjectId == new Guid("03d01f21-b02e-4135-8a4e-3b2c1f52439f"))
                    ventilatieroosterItem = opbouwItem;
            }
            if (profielenItem == null)
            {
                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Opslaan vulling vast", "Kan profielen niet opslaan omdat opbouwitem profielen niet bestaat!"));
                return false;
            }

            foreach (var profiel in GeefProfielen())
            {
                // A failed profile save is logged and saving continues with the next profile.
                if (!profiel.OpslaanIn(project, profielenItem, kopieInstantie))
                {
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Opslaan vulling vast", "Kan profielen niet opslaan omdat opbouwitem profielen niet bestaat!"));
                }
            }

            // The element's instance tree is copied and linked under the element item of the saved
            // filling.
            var kopieInbouwelement = project.KopieerInstantieBoom(InbouwElement.Instantie);
            project.WijzigInstantieLokatie(kopieInbouwelement.ObjectId, ModelLocatie());
            kopieInbouwelement.WijzigStatus = eWijzigStatus.DhNieuw;
            project.KoppelInstantie(kopieInbouwelement.ObjectId, inbouwelementItem.ObjectId, kopieInstantie.ObjectId);
            if (this.InbouwElement != null && this.InbouwElement.IsDoorzichtig == false)
            {
                // Opaque panels also store their colours on the saved element.
                sessie.Aanzicht.ProfielKleuren.OpslaanIn(kopieInbouwelement, InbouwElement);
            }

            // Grilles need a grille item; without one saving stops with false.
            if (ventilatieroosterItem == null && Ventilatieroosters.Count > 0)
            {
                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Opslaan vulling vast", "Kan ventilatierooster niet opslaan omdat opbouwitem rooster niet bestaat!"));
                return false;
            }

            foreach (var rooster in Ventilatieroosters)
            {
                rooster.OpslaanIn(project, ventilatieroosterItem, kopieInstantie);
            }

            if (IsVerdeeld)
            {
                if (inbouwelementItem == null && InnerVullingPlaatsingen.Count > 0)
                {
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Opslaan vulling vast", "Kan geneste vullingen niet opslaan omdat opbouwitem vullingen niet bestaat!"));
                    return false;
                }
                foreach (var vulling in InnerVullingPlaatsingen)
                {
                    vulling.OpslaanIn(project, inbouwelementItem, kopieInstantie);
                }

                // The division is stored as "width;height", so Size(3, 2) becomes "3;2", which
                // Lees parses back.
                DhKozijnInstantieManager.ZetEigenschapWaarde(kopieInstantie, new Guid("22a7e5b9-c99c-4b7b-afd6-22eee29d9013"), string.Format("{0};{1}", mVerdeling.Width, mVerdeling.Height), true);
            }

            base.OpslaanEigenschappen(kopieInstantie);
            return true;
        }

        /// <summary>
        /// Plaats het ventilatierooster in de vaste vulling
        /// </summary>
        /// <param name="rooster"></param>
        /// <param name="segment"></param>
        /// <param name="berekenDagmaat"></param>
        /// <returns></returns>
        internal bool PlaatsVentilatierooster(DhKozijnVentilatierooster rooster, DhGeSegment segment, bool berekenDagmaat = true)
        {
            // An existing grille is removed first; a failed removal returns false without placing
            // the new one.
            if (HeeftVentilatierooster)
            {
                // Ivm defensieve code binnen de strang bestaat mogelijk dat plaatsingen over de klasse is set by opslaan en lezen.
                // Om zeker te zijn dat de exsiterende wordt verwijderd hangen we aan het eerste element.
                if (!VerwijderVentilatierooster(mRoosters.First()))
                    return false;
            }

            var plaatsingssegment = segment;
            if (berekenDagmaat)
            {
                // With berekenDagmaat the segment is replaced by the parallel edge of the dagmaat
                // face when there is one.
                var dagmaat = GeefDagmaat();
                if (dagmaat != null)
                    plaatsingssegment = DhKozijnGeometrieHelper.BepaalParallelSegment2(segment, dagmaat.Segmenten);
            }
            var plaatsing = new DhKozijnVentilatieroosterPlaatsing(rooster, plaatsingssegment);
            mRoosters.Add(plaatsing);
            // Nodig voor toewijzen subvlakken
            DhKozijnSessieFactory.Huidig().Aanzicht.Relaties.Add(plaatsing, this);
            // Clears the caches so the pane outline is rebuilt with the grille's deduction.
            Herteken();
            return true;
        }

        /// <summary>
        /// Chooses a glazing bar and delegates. Requests of at most 1 by 1 and series without bars
        /// give false. Inside a sash the first series bar whose Uitvoering contains "ramen" is
        /// taken, elsewhere one containing "glas", both case-insensitive; failing that, a system
        /// bar matching the first edge profile's fit A, else the first series bar.
        /// </summary>
        internal override bool Verdeel(int horizontaal, int verticaal, DhKozijnVullingKeuzeItem vulling)
        {
            // Controle bij input
            if ((horizontaal <= 1) && (verticaal <= 1))
                return false;

            var glasRoeden = DhKozijnSessieFactory.Huidig().ActieveSerie.Glasroeden;
            if (glasRoeden.Count == 0)
                return false;

            // Selecteer glasroedeprofiel
            var profiel = this.Beglazingsysteem.Glasroede;
            var pv = this.Relatie.BevatRandprofielen;

            //
            // Default verdeling
            if (this.VullingOuder is DhKozijnVullingDraaiPlaatsing)
            {
                profiel = glasRoeden.Find(c => c.Uitvoering.IndexOf("ramen", StringComparison.InvariantCultureIgnoreCase) >= 0);
            }
            else
            {
                profiel = glasRoeden.Find(c => c.Uitvoering.IndexOf("glas", StringComparison.InvariantCultureIgnoreCase) >= 0);
            }

            // Profiel niet gevonden in specifieke systemen.
            // Original behaviour
            if ((profiel == null) && (glasRoeden.Count > 0))
            {
                var prof = pv[0];
                profiel = this.Beglazingsysteem.Glasroeden.Find(c => c.PasvormSponningA.EqualsBasis(prof.ProfielSet.PasvormA));
                if (profiel == null)
                    profiel = glasRoeden[0];
            }

            // Bewerk vulling zelf.
            this.Beglazingsysteem.Glasroede = profiel;

            // The chosen bar is stored in the system first, because the other overload takes its
            // bar from Beglazingsysteem rather than from its argument.
            return this.Verdeel(horizontaal, verticaal, profiel, null);
        }

        /// <summary>
        /// Divides into horizontaal by verticaal fields. Existing cells and bars are cleared, bars
        /// are laid on the dagmaat, cell faces come from the bar centre lines or, for a plakroede,
        /// one face, and each face gets a virtual copy of this filling related to its edge profiles
        /// or bars. A cell edge without a matching profile or bar clears everything and returns
        /// false.
        /// </summary>
        internal override bool Verdeel(int horizontaal, int verticaal, DhKozijnProfiel verdeelprofiel, DhKozijnVullingKeuzeItem vulling = null)
        {
            // Controle bij input
            if ((horizontaal <= 1) && (verticaal <= 1))
                return false;

            var sessie = DhKozijnSessieFactory.Huidig();
            //
            // Verdeel op basis van IJP methode
            //
            {
                // Stored so Verschaal and OpslaanIn can rebuild or save the division.
                this.mVerdeling = new Size(horizontaal, verticaal);
                this.InnerVullingPlaatsingen.Clear();
                this.GlasroedePlaatsingen.Clear();

                var buitenkozijn = GeefDagmaat();
                if (this.VullingOuder == null)
                {
                    var parent = GeefParent(this);
                    if (parent is DhKozijnVullingDraaiPlaatsing)
                    {
                        // A top-level filling inside a sash measures its opening from the sash
                        // profiles.
                        buitenkozijn = DhKozijnGeometrieHelper.BepaalDagmaatPolygoon((parent as DhKozijnVullingDraaiPlaatsing).Vleugelprofielen, this);
                    }
                }
                else
                {
                    // With a parent, the parent's inner fillings are divided with the same counts;
                    // for a vertical slider with a ratio width under 10 and more than one row, the
                    // vertical count comes from the ratio, Height for the first and Width for the
                    // others.
                    for (int i = 0; i < VullingOuder.InnerVullingPlaatsingen.Count; i++)
                    {
                        var v = VullingOuder.InnerVullingPlaatsingen[i];
                        var ve = verticaal;

                        if (VullingOuder?.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal)
                        {
                            var sv = VullingOuder as DhKozijnVullingDraaiPlaatsing;
                            var verhouding = sv.Verhouding;
                            if ((verticaal > 1) && (verhouding.Width < 10))
                                ve = i == 0 ? verhouding.Height : verhouding.Width;
                        }
                        v.InnerVullingPlaatsing.Verdeel(horizontaal, ve, verdeelprofiel, null);
                    }
                }

                // The argument is replaced by a copy of the system's bar, so the changes below
                // stay on the copy.
                verdeelprofiel = this.Beglazingsysteem.Glasroede;
                verdeelprofiel = verdeelprofiel.Copy() as DhKozijnProfiel;

                // Exact, case-sensitive comparison with "plakroede".
                var isPlakroede = verdeelprofiel.Uitvoering == "plakroede";
                if (isPlakroede)
                {
                    var defaultdikte = 36d;
                    var defaultbreedte = verdeelprofiel.Breedte;
                    var isMm = true;

                    // Bepalen breedte afmetingen
                    var l = DhKozijnSessieFactory.Huidig().ActieveSerie.Glasroeden.Find(c => c.Naam == verdeelprofiel.Naam);
                    // A plakroede is parametrised with its own width and a fixed depth, and a
                    // further fixed property value is set on its instance.
                    sessie.Kozijn.ParametriseerProfielen(verdeelprofiel, defaultbreedte, defaultdikte, true, isMm);
                    verdeelprofiel.Instantie.ZetEigenschap(new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b"), 25);

                    // Maak alle parameter waarden aan en zet naar juiste dikte
                    DhKozijnProfielSetRoede.MaakVarianten(new List<DhKozijnProfielGlasroede>() { (verdeelprofiel as DhKozijnProfielGlasroede) });
                }

                //
                // Check definitie in regard to uitvoering.
                //
                if ((Vulling.SponningType == DhKozijnVullingSponningTypeEnum.Buiten) && isPlakroede)
                {
                    // A plakroede in an outside sponning is reversed. Otherwise a bar whose
                    // sponning A fit has the Buiten flag is reversed when the sponning type equals
                    // the enum default, and one with the Binnen flag when the sponning is Buiten.
                    verdeelprofiel.Omkeren();
                }
                else if (verdeelprofiel.PasvormSponningA.Type.HasFlag(DhKozijnPasvormTypeEnum.Buiten) && (this.Vulling.SponningType == default(DhKozijnVullingSponningTypeEnum)))
                {
                    verdeelprofiel.Omkeren();
                }
                else if (verdeelprofiel.PasvormSponningA.Type.HasFlag(DhKozijnPasvormTypeEnum.Binnen) && (this.Vulling.SponningType == DhKozijnVullingSponningTypeEnum.Buiten))
                {
                    verdeelprofiel.Omkeren();
                }

                // Opzetten sprossen op basis van gedefinieerde aantallen velden
                DhKozijnProfielSetBeglazing ps = new DhKozijnProfielSetBeglazing(verdeelprofiel as DhKozijnProfielGlasroede);
                DhGeTekenStijl tekenStijlAanzicht = sessie.KleurSchema.TekenStijlAanzichtProfiel;

                double breedte = ps.Breedte;
                double halveBreedte = (breedte / 2);

                // Step = (opening + bar width) / fields. Example: opening 1000, bar 20, three
                // fields: step 340 and start 10 left of the opening, so bar centres lie 330 and
                // 670 from the left and each field is 320 wide, (1000 − 2 × 20) / 3.
                var br = buitenkozijn.BoundingBox;
                var stapX = (br.Lengte + breedte) / horizontaal;
                var stapY = (br.Hoogte + breedte) / verticaal;

                DhGePunt startPunt = br.LinksOnderVoor - new DhGePunt(halveBreedte, halveBreedte, 0);
                // Gebruik beide grenzen bij maken posities sprossen.
                var vlak = this.Basisvlak.BoundingBox;
                var schaalOrigineel = vlak.LinksOnderVoor;

                var profielSetten = new List<DhKozijnProfielSet>();
                profielSetten = DhKozijnProfielSetRoede.MaakVarianten(sessie.ActieveSerie.Glasroeden);
                // Cell boundaries: the bottom of Basisvlak, each horizontal bar centre, then the
                // top; the vertical list follows the same pattern in x.
                var horRedenPosities = new List<double>() { schaalOrigineel.y };
                // Each inner row line gets one bar per column, running right to left, so there are
                // (verticaal − 1) × horizontaal horizontal bars. Example 3 by 2: three horizontal
                // and four vertical bars.
                for (int v = 1; v < verticaal; v++)
                {
                    var posY = startPunt.y + (stapY * v);
                    var posX = startPunt.x;
                    horRedenPosities.Add(posY);
                    for (int h = 0; h < horizontaal; h++)
                    {
                        var segment = new DhGeLijnSegment(new DhGePunt(posX + stapX, posY, 0), new DhGePunt(posX, posY, 0));
                        var uitlijning = new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden);
                        DhKozijnProfielGlasroedePlaatsing plaatsing = new DhKozijnProfielGlasroedePlaatsing(ps, profielSetten, this.Basisvlak, segment, uitlijning, tekenStijlAanzicht);
                        GlasroedePlaatsingen.Add(plaatsing);
                        posX += stapX;
                    }
                }
                horRedenPosities.Add(schaalOrigineel.y + vlak.Hoogte);

                // Vertikale sprossen
                var vertRedenPosities = new List<double>() { schaalOrigineel.x };
                // Each inner column line gets one bar per row, running top to bottom; Verschaal
                // relies on this creation order when it rescales by index.
                for (int h = 1; h < horizontaal; h++)
                {
                    var posX = startPunt.x + (stapX * h);
                    var posY = startPunt.y;
                    vertRedenPosities.Add(posX);
                    for (int v = 0; v < verticaal; v++)
                    {
                        var segment = new DhGeLijnSegment(new DhGePunt(posX, posY + stapY, 0), new DhGePunt(posX, posY, 0));
                        var uitlijning = new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden);
                        DhKozijnProfielGlasroedePlaatsing plaatsing = new DhKozijnProfielGlasroedePlaatsing(ps, profielSetten, this.Basisvlak, segment, uitlijning, tekenStijlAanzicht);
                        GlasroedePlaatsingen.Add(plaatsing);
                        posY += stapY;
                    }
                }
                vertRedenPosities.Add(schaalOrigineel.x + vlak.Lengte);

                //
                // 2. Maak gridvlakken aan om te dienen als buitenkant van de vullingen
                //
                var profielen = this.Relatie?.BevatRandprofielen;
                var gridvlakken = new List<DhGePolygoon>();
                // A plakroede keeps one cell equal to Buitenkant; other bars split the opening
                // into a grid of faces.
                if ((verdeelprofiel as DhKozijnProfielGlasroede).Uitvoering.Contains("plakroede"))
                {
                    gridvlakken.Add(Buitenkant);
                }
                else
                {
                    gridvlakken = DhKozijnGeometrieHelper.MaakVlakken(vertRedenPosities, horRedenPosities);
                }
                var prof_met_ry = profielen.Find(c => !c.IsTussenPlaatsing);
                double rx_bij_eerste_plaatsing = 0;
                if (prof_met_ry != null)
                {
                    rx_bij_eerste_plaatsing = prof_met_ry.ProfielSet.PasvormA.Ankerpunt.z;
                }

                foreach (DhGePolygoon klein in gridvlakken)
                {
                    // Each cell is a deep copy of this filling, marked virtual.
                    var gridvulling = Copy() as DhKozijnVullingVastPlaatsing;
                    gridvulling.IsVirtueel = true;
                    // Controleren of het kind op de juiste relatie wordt gezet. Hangt samen met createing van vulllingplaatsing.
                    var profltjes = new List<DhKozijnProfielPlaatsing>();
                    for (int i = 0; i < klein.Count; i++)
                    {
                        var isDezelfde = false;
                        for (int n = 0; n < Buitenkant.Count; n++)
                        {
                            // A cell edge on the same carrier as a Buitenkant edge is bounded by
                            // the edge profile whose segment equals that Buitenkant edge.
                            if (klein[i].ZelfdeDragerKozijnen(Buitenkant[n]))
                            {
                                var rand = Buitenkant[n];
                                profltjes.Add(profielen.Find(c => c.Segment.EqualsKozijnen(rand)));
                                isDezelfde = true;
                                break;
                            }
                        }

                        if (!isDezelfde)
                        {
                            // Other cell edges have to contain the midpoint of a bar; otherwise
                            // the whole division is undone.
                            var profLength = GlasroedePlaatsingen.Find(c => klein[i].PuntOp(c.Segment.GeefTussenPunt()));
                            if (profLength == null)
                            {
                                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Roede verdeling", "Kan geen randprofiel bepalen bij verdeling"));
                                this.InnerVullingPlaatsingen.Clear();
                                this.GlasroedePlaatsingen.Clear();
                                return false;
                            }

                            profltjes.Add(profLength);
                        }
                    }

                    // The cell is related to its bounding profiles and bars, with this filling as
                    // parent.
                    sessie.Aanzicht.Relaties.Add(gridvulling, profltjes, this);

                    var vlk = DhKozijnGeometrieHelper.MaakVlak(klein, Tekenstijl);
                    sessie.Errors.Trace("** Verschaal(1) = vullingvastplaatsing");
                    // The cell is then scaled to its own face.
                    gridvulling.Verschaal(vlk);
                    InnerVullingPlaatsingen.Add(gridvulling);
                }

                foreach (var glasroede in GlasroedePlaatsingen)
                {
                    // Bars are related to this filling so they can be found and removed through
                    // the session relations.
                    sessie.Aanzicht.Relaties.Add(glasroede, this);
                }

                // Caches are cleared so the drawings show the new division.
                Herteken();
                return true;
            }
        }

        /// <summary>
        /// Refits the filling after the frame changes: the glazing system is checked against the
        /// first edge profile, the base part is rescaled, and a divided filling repositions its
        /// bars by index and scales its cells to the new grid faces. Without a relation nothing
        /// happens.
        /// </summary>
        public override void Verschaal()
        {
            var s = DhKozijnSessieFactory.Huidig();
            if (Relatie == null)
                return;
            // Runs before base.Verschaal; it clears the bead and setting lists when the fit no
            // longer matches.
            this.VerschaalBeglazing(Relatie.BevatRandprofielen);
            base.Verschaal();

            if (IsVerdeeld)
            {
                int profielIndex = 0;
                int horizontaal = this.mVerdeling.Width;
                int vertikaal = this.mVerdeling.Height;

                DhGeBoundingBox kozijnBoundingBox = GeefDagmaat().BoundingBox;
                DhGePunt kozijnOverhoeksePositie = kozijnBoundingBox.LinksOnderVoor;

                DhGeBoundingBox bbVlak = this.Basisvlak.BoundingBox;
                DhGePunt vullingpuntLinksOnder = bbVlak.LinksOnderVoor;

                var horRedenPosities = new List<double>() { vullingpuntLinksOnder.y };
                var vertRedenPosities = new List<double>() { vullingpuntLinksOnder.x };

                DhKozijnProfielPlaatsing pls = null;
                // The bar width comes from the first bar; without bars only the outer cell
                // boundaries are used, which gives one cell.
                if (this.mGlasroeden.Count > 0)
                {
                    // Schaal sprossen
                    pls = this.mGlasroeden[0];
                    var profielBreedte = pls.ProfielSet.Breedte;
                    var halveBreedte = profielBreedte * 0.5;
                    // Same step formula as Verdeel, so the positions match those created there.
                    var stapX = (kozijnBoundingBox.Lengte + profielBreedte) / horizontaal;
                    var stapY = (kozijnBoundingBox.Hoogte + profielBreedte) / vertikaal;
                    kozijnOverhoeksePositie = kozijnBoundingBox.LinksOnderVoor - new DhGePunt(halveBreedte, halveBreedte, 0);

                    // Horinzontale sprossen
                    for (int v = 1; v < vertikaal; v++)
                    {
                        var posY = kozijnOverhoeksePositie.y + (stapY * v);
                        var posX = kozijnOverhoeksePositie.x;
                        horRedenPosities.Add(posY);
                        for (int h = 0; h < horizontaal; h++)
                        {
                            // Horizontal bars are rebuilt left to right; the index runs over
                            // horizontal then vertical bars, so the list must hold (vertikaal − 1)
                            // × horizontaal + (horizontaal − 1) × vertikaal items in Verdeel's
                            // order.
                            var segment = new DhGeLijnSegment(new DhGePunt(posX, posY, 0), new DhGePunt(posX + stapX, posY, 0));
                            GlasroedePlaatsingen[profielIndex].Verschaal(this.Basisvlak, segment);
                            profielIndex++;
                            posX += stapX;
                        }
                    }

                    // Vertikale sprossen
                    for (int h = 1; h < horizontaal; h++)
                    {
                        var posX = kozijnOverhoeksePositie.x + (stapX * h);
                        var posY = kozijnOverhoeksePositie.y;
                        vertRedenPosities.Add(posX);
                        for (int v = 0; v < vertikaal; v++)
                        {
                            // Vertical bars are rebuilt bottom to top.
                            var segment = new DhGeLijnSegment(new DhGePunt(posX, posY, 0), new DhGePunt(posX, posY + stapY, 0));
                            GlasroedePlaatsingen[profielIndex].Verschaal(this.Basisvlak, segment);
                            profielIndex++;
                            posY += stapY;
                        }
                    }
                }

                horRedenPosities.Add(vullingpuntLinksOnder.y + bbVlak.Hoogte);
                vertRedenPosities.Add(vullingpuntLinksOnder.x + bbVlak.Lengte);

                if (pls != null)
                {
                    // A plakroede division has a single cell scaled to Buitenkant, and the method
                    // returns early.
                    if (pls.ProfielSet.BasisProfiel.Uitvoering.Contains("plakroede"))
                    {
                        // Controleer niet vlakken want bij restaureren word geen onnodige model aangemaakt.
                        var ne = DhKozijnGeometrieHelper.MaakVlak(Buitenkant, Tekenstijl);
                        this.InnerVullingPlaatsingen[0].Verschaal(ne);
                        return;
                    }
                }
                //
                // Plaats vullin in de opdeling
                //
                List<DhGePolygoon> gridvlakken = DhKozijnGeometrieHelper.MaakVlakken(vertRedenPosities, horRedenPosities);
                for (int i = 0; i < gridvlakken.Count; i++)
                {
                    DhGePolygoon grid = gridvlakken[i];
                    DhGe2DElement j = DhKozijnGeometrieHelper.MaakVlak(grid, Tekenstijl);
                    // Faces beyond the existing cell count are ignored.
                    if (i < InnerVullingPlaatsingen.Count)
                    {
                        InnerVullingPlaatsingen[i].Verschaal(j);
                    }
                }
            }
        }

        /// <summary>
        /// Vervang het beglazingsysteem
        /// </summary>
        /// <param name="systeem"></param>
        public bool VervangBeglazingsysteem(DhKozijnBeglazingsysteem systeem)
        {
            // Looks up the new system's bead and setting profiles in this filling's own system;
            // setting profiles fall back to a name match. Bead and profile-side setting must be
            // found; the bead-side one may stay null.
            var Glaslat = Beglazingsysteem.Glaslatten.Find(c => c.Equals(systeem.Glaslat));
            var GzProfielzijde = Beglazingsysteem.GlaszettingsProfielenProfielzijde.Find(c => c.Equals(systeem.GlaszettingProfielzijde));
            var GzGlaslatzijde = Beglazingsysteem.GlaszettingsProfielenGlaslatzijde.Find(c => c.Equals(systeem.GlaszettingGlaslatzijde));

            if (GzProfielzijde == null)
            {
                GzProfielzijde = Beglazingsysteem.GlaszettingsProfielenProfielzijde.Find(c => c.Naam.Equals(systeem.GlaszettingProfielzijde.Naam));
            }
            if (GzGlaslatzijde == null)
            {
                GzGlaslatzijde = Beglazingsysteem.GlaszettingsProfielenGlaslatzijde.Find(c => c.Naam.Equals(systeem.GlaszettingGlaslatzijde.Naam));
            }


            if (Glaslat != null && GzProfielzijde != null)
            {
                Beglazingsysteem.Glaslat = Glaslat;
                Beglazingsysteem.GlaszettingProfielzijde = GzProfielzijde;
                Beglazingsysteem.GlaszettingGlaslatzijde = GzGlaslatzijde;

                // After assigning, caches are cleared and all bead and setting lists emptied, so
                // MaakPlaatsing creates new placements with the current element type and
                // thickness.
                Herteken();

                GlaslatPlaatsingen.Clear();
                GlaszettingGlaslatzijdePlaatsingen.Clear();
                GlaszettingProfielzijdePlaatsingen.Clear();

                DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend;
                if (InbouwElement.IsDoorzichtig)
                {
                    inbouwElementType = DhKozijnInbouwElementPlaatType.Glas;
                }
                else
                {
                    inbouwElementType = DhKozijnInbouwElementPlaatType.Paneel;
                }

                MaakPlaatsing(Relatie.BevatRandprofielen, inbouwElementType, InbouwElement.Dikte, InbouwElement);

                return true;
            }
            else
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Beglazingsysteem vervangen", "Kan het beglazingsysteem niet vervangen omdat 1 of meerdere profielen uit het gewijzigde beglazingsysteem niet gevonden kon worden binnen het bestaande beglazingsysteem"));
                return false;
            }
        }

        /// <summary>
        /// Vervang het inbouwelement
        /// </summary>
        /// <param name="instantie"></param>
        public bool VervangInbouwelement(DhInstantie instantie)
        {
            // A null instance gives false.
            if (instantie != null)
            {
                var plaat = new DhKozijnInbouwElementPlaat(instantie);
                // The plate must be valid and the system must accept its thickness; otherwise the
                // previous default thickness is restored and false is returned.
                if (plaat.IsGeldig)
                {
                    var vorigeVriesdikte = this.Beglazingsysteem.DefaultDikte;
                    var succes = Beglazingsysteem.BepaalDefaults(plaat.Dikte);
                    if (succes)
                    {
                        // Grilles are removed before the element changes.
                        VerwijderVentilatieroosters();
                        // Setting InbouwElement applies the new thickness defaults again to both
                        // systems.
                        InbouwElement = new DhKozijnInbouwElementPlaat(plaat.Instantie);

                        Herteken();

                        // Lists are cleared after Herteken so MaakPlaatsing creates new beads and
                        // setting profiles for the new thickness.
                        GlaslatPlaatsingen.Clear();
                        GlaszettingGlaslatzijdePlaatsingen.Clear();
                        GlaszettingProfielzijdePlaatsingen.Clear();

                        DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend;
                        if (InbouwElement.IsDoorzichtig)
                        {
                            inbouwElementType = DhKozijnInbouwElementPlaatType.Glas;
                        }
                        else
                        {
                            inbouwElementType = DhKozijnInbouwElementPlaatType.Paneel;
                        }

                        MaakPlaatsing(Relatie.BevatRandprofielen, inbouwElementType, InbouwElement.Dikte, InbouwElement);

                        // Bepaal de tekenstijl van het inbouwElement
                        BepaalTekenstijl(plaat);
                        // The drawing face takes the new style's id.
                        TekenVlak.StijlObjectId = Tekenstijl.ObjectId;

                        return true;
                    }
                    else
                    {
                        Beglazingsysteem.BepaalDefaults(vorigeVriesdikte);
                        return false;
                    }
                }
                else
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Inbouwelement", "Kan de dikte van het geselecteerde inbouwelement niet bepalen. Kan het inbouwelement niet vervangen."));
                    return false;
                }
            }
            else
            {
                return (instantie != null);
            }
        }

        /// <summary>
        /// Vervang een bestaande plaatsing.
        /// </summary>
        /// <param name="segment">De locatie van de plaatsing</param>
        /// <param name="nieuwprofiel">Het profiel zelf</param>
        /// <param name="nieuweVarianten">De varianten van het nieuwe profiel</param>
        /// <param name="plaatsStatus">De status van de nieuwe plaatsing(en)</param>
        /// <param name="methode">De methode waarmee het profiel vervangen wordt</param>
        /// <param name="nieuwePlaatsingen"></param>
        /// <param name="overslaan"></param>
        internal override bool VervangPlaatsing(DhGeSegment segment, DhKozijnProfielSet nieuwprofiel, List<DhKozijnProfielSet> nieuweVarianten, DhKozijnPlaatsingStatusEnum plaatsStatus, DhKozijnVervangMethodeProfiel methode, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen, out List<DhKozijnProfielPlaatsing> overslaan)
        {
            // Finds the placement on this segment in the order beads, profile-side, bead-side,
            // bars, and delegates.
            DhKozijnProfielPlaatsing oudeplaatsing = this.GlaslatPlaatsingen.Find(c => c.Segment.EqualsKozijnen(segment));
            if (oudeplaatsing == null)
            {
                oudeplaatsing = GlaszettingProfielzijdePlaatsingen.Find(c => c.Segment.EqualsKozijnen(segment));
            }
            if (oudeplaatsing == null)
            {
                oudeplaatsing = GlaszettingGlaslatzijdePlaatsingen.Find(c => c.Segment.EqualsKozijnen(segment));
            }
            if (oudeplaatsing == null)
            {
                oudeplaatsing = GlasroedePlaatsingen.Find(c => c.Segment.EqualsKozijnen(segment));
            }

            return this.VervangPlaatsing(oudeplaatsing, nieuwprofiel, nieuweVarianten, plaatsStatus, methode, out nieuwePlaatsingen, out overslaan);
        }

        /// <summary>
        /// Vervang een bestaande plaatsing.
        /// </summary>
        /// <param name="oudeplaatsing">De bestaande plaatsing</param>
        /// <param name="nieuwprofiel">Het profiel zelf</param>
        /// <param name="nieuweVarianten">De varianten van het nieuwe profiel</param>
        /// <param name="plaatsStatus">De status van de nieuwe plaatsing(en)</param>
        /// <param name="methode">De methode waarmee het profiel vervangen wordt</param>
        /// <param name="nieuwePlaatsingen"></param>
        /// <param name="overslaan"></param>
        internal override bool VervangPlaatsing(DhKozijnProfielPlaatsing oudeplaatsing, DhKozijnProfielSet nieuwprofiel, List<DhKozijnProfielSet> nieuweVarianten, DhKozijnPlaatsingStatusEnum plaatsStatus, DhKozijnVervangMethodeProfiel methode, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen, out List<DhKozijnProfielPlaatsing> overslaan)
        {
            // Only bead and bar placements are replaced; for other placements the method returns
            // false with empty lists.
            nieuwePlaatsingen = new List<DhKozijnProfielPlaatsingVervanging>();
            overslaan = new List<DhKozijnProfielPlaatsing>();

            DhKozijnProfielPlaatsing plaatsing = null;

            // Caches are cleared before any replacement.
            this.Herteken();

            List<DhKozijnProfielPlaatsing> vervanggen = new List<DhKozijnProfielPlaatsing>();

            // Matching is by ObjectId.
            if (this.GlaslatPlaatsingen.Find(c => c.ObjectId == oudeplaatsing.ObjectId) != null)
            {
                //
                // De profielen die vervangen moeten worden terugzoeken
                // Wanneer methode positie slash lengte wordt profiel niet vervangen
                switch (methode)
                {
                    // LengtepositieWijzigenGH - VervangProfiel {}
                    case DhKozijnVervangMethodeProfiel.Selectie:
                    case DhKozijnVervangMethodeProfiel.Verlengd:
                        {
                            vervanggen.Add(oudeplaatsing);
                        }
                        break;
                    // LengtepositieWijzigenGH - VervangProfielAlleZijdes
                    case DhKozijnVervangMethodeProfiel.VerlengdRichting:
                        {
                            vervanggen.Add(oudeplaatsing);
                            DhKozijnProfielPlaatsing tegenovergesteld = GlaslatPlaatsingen.Find(c => c.ToepassingRichting == oudeplaatsing.ToepassingRichting.Tegenovergestelde());
                            if (tegenovergesteld != null)
                            {
                                vervanggen.Add(tegenovergesteld);
                            }
                        }
                        break;
                    // LengtepositieWijzigenGH - VervangProfielHeleRand
                    case DhKozijnVervangMethodeProfiel.HeleRand:
                        {
                            vervanggen.AddRange(this.GlaslatPlaatsingen);
                        }
                        break;
                }

                foreach (var profiel in vervanggen)
                {
                    plaatsing = new DhKozijnProfielBeglazingPlaatsing(nieuwprofiel, profiel)
                    {
                        PlaatsingStatus = plaatsStatus
                    };

                    nieuwePlaatsingen.Add(new DhKozijnProfielPlaatsingVervanging(profiel, plaatsing, nieuweVarianten));

                    // The replacement keeps the list position, which keeps the index pairing with
                    // the setting profiles.
                    GlaslatPlaatsingen[this.GlaslatPlaatsingen.IndexOf(profiel)] = plaatsing;
                }

                return true;
            }
            else if (this.GlasroedePlaatsingen.Find(c => c.ObjectId == oudeplaatsing.ObjectId) != null)
            {
                vervanggen.Add(oudeplaatsing);
                foreach (var v in vervanggen)
                {
                    plaatsing = new DhKozijnProfielGlasroedePlaatsing(nieuwprofiel, v)
                    {
                        PlaatsingStatus = plaatsStatus
                    };

                    nieuwePlaatsingen.Add(new DhKozijnProfielPlaatsingVervanging(v, plaatsing, nieuweVarianten));

                    // Bars are replaced in place as well.
                    this.GlasroedePlaatsingen[this.GlasroedePlaatsingen.IndexOf(v)] = plaatsing;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verwijder de verdeling.
        /// </summary>
        public override bool VerwijderVerdeling()
        {
            // Base removal first, then bar relations are dropped, the list cleared and the caches
            // reset.
            var resultaat = base.VerwijderVerdeling();

            foreach (var roede in this.GlasroedePlaatsingen)
            {
                DhKozijnSessieFactory.Huidig().Aanzicht.Relaties.Remove(roede);
            }

            this.GlasroedePlaatsingen.Clear();

            Herteken();
            return resultaat;
        }

        /// <summary>
        /// Verwijder alle ventilatieroosters van het kozijn.
        /// </summary>
        public bool VerwijderVentilatieroosters()
        {
            try
            {
                var res = true;
                // Runs backwards because each removal shrinks the list; one failed removal makes
                // the result false, and an exception returns false.
                for (int i = Ventilatieroosters.Count - 1; i >= 0; i--)
                {
                    if (!VerwijderVentilatierooster(Ventilatieroosters[i]))
                        res = false;
                }
                return res;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Verwijder het opgegeven ventilatierooster indien aanwezig
        /// </summary>
        /// <param name="rooster"></param>
        public bool VerwijderVentilatierooster(DhKozijnVentilatieroosterPlaatsing rooster)
        {
            // A grille not in the list returns false without changes.
            if (Ventilatieroosters.Contains(rooster))
            {
                DhKozijnSessieFactory.Huidig().Aanzicht.Relaties.Remove(rooster);
                mRoosters.Remove(rooster);
                Herteken();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads child nodes by name in a fixed order. Bead, setting and bar lists are all read as
        /// beading placements; the element comes from the third nested first child under
        /// InbouwElement, the base part from the child named by the base class name.
        /// SelectSingleNode returns null for a missing node, and the next dereference throws.
        /// </summary>
        internal override void XmlRead(XmlNode ParentNode)
        {
            LeesProfielPlaatsingen(ParentNode, "Glaslatten", mGlaslatten);
            LeesProfielPlaatsingen(ParentNode, "GlaszettingProfielzijde", mGzpProfiel);
            LeesProfielPlaatsingen(ParentNode, "GlaszettingGlaslatzijde", mGzpGlaslat);
            LeesProfielPlaatsingen(ParentNode, "Glasroeden", mGlasroeden);
            LeesRoosterPlaatsingen(ParentNode, "Roosters", mRoosters);
            mInbouwelementVlak = FrameXml.XmlReadPolygoon(ParentNode, "InbouwelementVlak");

            var node = ParentNode.SelectSingleNode("InbouwElement").FirstChild.FirstChild.FirstChild;
            DhInstantie instantie = FrameXml.XmlReadInstantieCompleet(node);

            mInbouwElement = new DhKozijnInbouwElementPlaat(instantie);
            // The draw style follows the restored element.
            this.BepaalTekenstijl(mInbouwElement);


            var vlakken = ParentNode.SelectSingleNode("Vlakken");
            XmlNodeList lv = vlakken.ChildNodes;
            for (int n = 0; n < lv.Count; n++)
            {
                DhGe2DElement vlak = FrameXml.XmlRead2DElement(lv[n]);
                mVullingVlakken.Add(vlak);
            }


            var Beglazingsysteem = ParentNode.SelectSingleNode("Beglazingsysteem");
            mBeglazingsysteem = DhKozijnBeglazingsysteem.XmlRead(Beglazingsysteem.FirstChild);
            // Base data is read last.
            base.XmlRead(ParentNode.SelectSingleNode("TelroRix.DhKozijnVullingPlaatsing"));
        }

        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Als eerste kind, de class naam nodig
            XmlElement result = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            // All lists follow as child groups; the outline, element and system only when set, and
            // the base part inside the same element.
            DhXml.XmlWriteVersion(result, mKlasseVersie);
            {
                XmlElement subnode = DhXml.XmlCreateElement(result, "Glaslatten");
                foreach (var item in mGlaslatten)
                {
                    item.XmlWrite(subnode);
                }
            }

            {
                XmlElement subnode = DhXml.XmlCreateElement(result, "GlaszettingProfielzijde");
                foreach (var item in mGzpProfiel)
                {
                    item.XmlWrite(subnode);
                }
            }

            {
                XmlElement subnode = DhXml.XmlCreateElement(result, "GlaszettingGlaslatzijde");
                foreach (var item in mGzpGlaslat)
                {
                    item.XmlWrite(subnode);
                }
            }

            {
                XmlElement subnode = DhXml.XmlCreateElement(result, "Glasroeden");
                foreach (var item in mGlasroeden)
                {
                    item.XmlWrite(subnode);
                }
            }

            if (mInbouwelementVlak != null)
            {
                FrameXml.XmlWrite(result, mInbouwelementVlak, "InbouwelementVlak");
            }

            {
                XmlElement subnode = DhXml.XmlCreateElement(result, "Roosters");
                foreach (var item in mRoosters)
                {
                    item.XmlWrite(subnode);
                }
            }

            {
                XmlElement subnode = DhXml.XmlCreateElement(result, "Vlakken");
                foreach (var item in mVullingVlakken)
                {
                    FrameXml.XmlWrite(subnode, item, "Vlak");
                }
            }

            if (mInbouwElement != null)
            {
                XmlElement inbouwElement = DhXml.XmlCreateElement(result, "InbouwElement");
                mInbouwElement.XmlWrite(inbouwElement);
            }

            if (mBeglazingsysteem != null)
            {
                XmlElement beglazingsysteem = DhXml.XmlCreateElement(result, "Beglazingsysteem");
                mBeglazingsysteem.XmlWrite(beglazingsysteem);
            }

            base.XmlWrite(result);
        }

        /// <summary>
        /// Fills Punten with the pane outline's vertices moved so the bounding box's lower-left
        /// corner is the origin, repeating the first vertex to close the ring; p1 gets that corner
        /// and plaat a copy of the element geometry.
        /// </summary>
        private void BepaalLokalePuntenGlasplaat(List<DhGePunt> Punten, out DhGePunt p1, out DhGeGeometrie plaat)
        {
            DhGeTransformatie verplaats = new DhGeTransformatie();
            p1 = this.InbouwElementVlak.BoundingBox.LinksOnderVoor;
            verplaats.Verplaats(-p1);

            for (int i = 0; i < InbouwElementVlak.Count; i++)
            {
                Punten.Add(InbouwElementVlak[i].BeginPunt * verplaats);
            }

            Punten.Add(InbouwElementVlak[0].BeginPunt * verplaats);
            plaat = InbouwElement.Geometrie.Copy() as DhGeGeometrie;
            DhGeTransformatie transfo = new DhGeTransformatie();
            transfo.RoteerX(-Math.PI / 2);
        }

        /// <summary>
        /// Transparent plates use the transparent infill style, others the closed one.
        /// </summary>
        private void BepaalTekenstijl(DhKozijnInbouwElementPlaat plaat)
        {
            if (plaat.IsDoorzichtig)
            {
                this.Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtVullingTransparant;
            }
            else
            {
                this.Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtVullingDicht;
            }
        }

        /// <summary>
        /// Lees alle randprofielen van een bestaande vulling in.
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="soort"></param>
        /// <param name="profielen"></param>
        private void LeesProfielPlaatsingen(XmlNode ParentNode, string soort, List<DhKozijnProfielPlaatsing> profielen)
        {
            // The node must exist; each child becomes a beading placement regardless of the list
            // it fills.
            var node = ParentNode.SelectSingleNode(soort);
            XmlNodeList l = node.ChildNodes;
            for (int n = 0; n < l.Count; n++)
            {
                DhKozijnProfielPlaatsing item = new DhKozijnProfielBeglazingPlaatsing(l[n]);
                profielen.Add(item);
            }
        }

        /// <summary>
        /// Lees alle randprofielen van een bestaande vulling in.
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="soort"></param>
        /// <param name="profielen"></param>
        private void LeesRoosterPlaatsingen(XmlNode ParentNode, string soort, List<DhKozijnVentilatieroosterPlaatsing> profielen)
        {
            // Each child becomes a grille placement.
            var node = ParentNode.SelectSingleNode(soort);
            XmlNodeList l = node.ChildNodes;
            for (int n = 0; n < l.Count; n++)
            {
                DhKozijnVentilatieroosterPlaatsing item = new DhKozijnVentilatieroosterPlaatsing(l[n]);
                profielen.Add(item);
            }
        }

        /// <summary>
        /// Builds the pane solid from the outline: sorted from the lower-left corner, moved to the
        /// origin, flattened to z 0, placed as a surface of the element geometry, then moved back
        /// and turned a quarter turn about X. Null when there is no outline or a side is 0, the
        /// latter also logged.
        /// </summary>
        private DhGeGeometrie MaakGlasPlaat(DhGeBasisVlakPlat snedeHorizontaal, DhGeBasisVlakPlat snedeVerticaal)
        {
            DhGeGeometrie plaat = null;
            if (InbouwElementVlak == null)
            {
                return null;
            }

            var lc = InbouwElementVlak.BoundingBox;
            if (lc.Lengte == 0 || lc.Hoogte == 0)
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Beglazing", "MaakGlasPlaat: Een van de afmetingen is 0"));
                return null;
            }
            DhGePolygoon model2D = InbouwElementVlak.SorteerPolylijnPunten(InbouwElementVlak.BoundingBox.LinksOnderVoor);

            DhGeBasisVlakPlat snedeHor = snedeHorizontaal;
            DhGeBasisVlakPlat snedeVert = snedeVerticaal;

            // Offset from lower-left to centre: for an 800 by 600 outline this is 400 by 300, the
            // origin of the section planes.
            var oppervlakOorsprong = InbouwElementVlak.BoundingBox.Midden - InbouwElementVlak.BoundingBox.LinksOnderVoor;

            // Verander naar origineel
            DhGePunt origineel = -InbouwElementVlak.BoundingBox.LinksOnderVoor;
            DhGeTransformatie translatie = new DhGeTransformatie(origineel);

            model2D.Transformeer(translatie);
            model2D.PolylijnPunten.FlattenZ();

            if ((snedeVerticaal != null) && (snedeHorizontaal != null))
            {
                // Section planes are copied with the new origin only when both are given;
                // otherwise the passed values, possibly null, are used.
                snedeHor = new DhGeBasisVlakPlat(snedeHorizontaal) { Oorsprong = oppervlakOorsprong };
                snedeVert = new DhGeBasisVlakPlat(snedeVerticaal) { Oorsprong = oppervlakOorsprong };
            }

            DhGeOppervlak model2DOppeverlak = new DhGeOppervlak(model2D);
            plaat = this.InbouwElement.Geometrie.PlaatsAlsOppervlak(model2DOppeverlak, snedeHor, snedeVert);
            plaat.HackAfbeeldstijlenOpBCBManier(this.InbouwElement.Instantie.Model);
            for (int i = 0; i < plaat.Snedes.Count; i++)
            {
                for (int j = 0; j < plaat.Snedes[i].Count; j++)
                {
                    // Height info of every section element is reset to zero.
                    plaat.Snedes[i][j].HoogteInfo = new DhGeHoogteInfo(0, 0);
                }
            }

            //
            // Actuele verplaatsen gedaan afgeleid van de zicht snede. In plaats van alleen voor zicht te bepalen
            //
            translatie = new DhGeTransformatie(-origineel);
            // The translation back to the outline's lower-left corner is combined with a rotation
            // of π/2 about X.
            translatie.RoteerX(Math.PI / 2);
            plaat.Transformeer(translatie);

            // A right-hand section is created when missing.
            plaat.MaakOntbrekendeSnede(SnedeType.SnedeNaarRechts);
            return plaat;
        }

        protected override void MaakPlaatsing(List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
        {
            // Delegates with no preferred profile.
            MaakPlaatsing(randprofielen, null, inbouwElementType, inbouwElementDikte, inbouwElement);
        }

        /// <summary>
        /// Maak de plaatsing van de ontbrekende kozijnonderdelen.
        /// </summary>
        /// <param name="randprofielen"></param>
        /// <param name="inbouwElementType"></param>
        /// <param name="inbouwElementDikte"></param>
        /// <param name="inbouwElement"></param>
        /// <param name="voorkeur">Optionele voorkeur voor het te plaatsen beglazingsprofiel</param>
        protected override void MaakPlaatsing(List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnProfielSet voorkeur, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
        {
            // Makes sure an element exists, sets the draw style, builds profile sets from the
            // glazing system and then either rescales existing beads and setting profiles per
            // carrier of Buitenkant or creates them, relating new ones to the nearest parallel
            // edge profile.
            var sessie = DhKozijnSessieFactory.Huidig();
            //
            // Als inbouwelement nog niet is ingesteld controle op de verschillende
            //
            var elementDikte = 0d;
            if (mInbouwElement != null)
            {
                elementDikte = mInbouwElement.Dikte;
            }
            else
            {
                // Fallback thickness is a fixed value that depends on whether the series is an
                // outer-frame series.
                elementDikte = sessie.ActieveSerie.IsBuitenkozijnSerie ? 21 : 5;
            }

            if (inbouwElement == null)
            {
                // Only when neither an argument nor a current element exists: first a glass from
                // the first edge profile's default glass size, else a plate of the requested type
                // and thickness.
                if (mInbouwElement == null)
                {
                    var cl = randprofielen[0].ProfielSet.PasvormA.GlasmaatDefault;
                    if (cl != string.Empty)
                    {
                        this.InbouwElement = new DhKozijnInbouwElementPlaat(DhKozijnInstantieManager.MaakInstantieGlas(cl));
                        if (InbouwElement != null)
                        {
                            elementDikte = InbouwElement.Dikte;
                        }
                    }

                    if (InbouwElement == null)
                    {
                        if (inbouwElementDikte != null)
                            elementDikte = inbouwElementDikte.Value;
                        InbouwElement = new DhKozijnInbouwElementPlaat(DhKozijnInstantieManager.MaakInstantieInbouwElement(inbouwElementType, elementDikte));
                    }
                }
            }
            else
            {
                // A passed element is copied, so the caller's object is not shared.
                InbouwElement = inbouwElement.Copy() as DhKozijnInbouwElementPlaat;
            }

            BepaalTekenstijl(InbouwElement);

            var vullingVast = this.Vulling;

            // The profile sets use copies of the system's profiles.
            var profielBeglazing = new DhKozijnProfielSetBeglazing(this.Beglazingsysteem.Glaslat.Copy() as DhKozijnProfielGlaslat);
            var profielBeglazingVarianten = new List<DhKozijnProfielSetBeglazing>();
            foreach (var item in Beglazingsysteem.GlaslatVarianten)
            {
                profielBeglazingVarianten.Add(new DhKozijnProfielSetBeglazing(item.Copy() as DhKozijnProfielGlaslat));
            }

            var profielBeglazingzijde = new DhKozijnProfielSetBeglazing(this.Beglazingsysteem.GlaszettingProfielzijde.Copy() as DhKozijnProfielGlaszetting);
            DhKozijnProfielSetBeglazing LVCBeglazingszijde = null;
            // A bead-side set is made only when the bead has no built-in setting profile; it stays
            // null otherwise.
            if (!this.Beglazingsysteem.Glaslat.HeeftGlaszettingsprofiel)
            {
                LVCBeglazingszijde = new DhKozijnProfielSetBeglazing(this.Beglazingsysteem.GlaszettingGlaslatzijde.Copy() as DhKozijnProfielGlaszetting);
            }

            //
            // De stukjes profiel langs de route natellen.
            //
            DhGeSegment vorige = null;
            // With existing beads, the first segment of each carrier rescales the parallel bead
            // and setting profiles; consecutive segments on the same carrier are skipped.
            if (this.GlaslatPlaatsingen.Count > 0)
            {
                vorige = null;
                foreach (var segment in Buitenkant.Segmenten)
                {
                    if (vorige == null || !DhKozijnExtensions.ZelfdeDragerKozijnen(vorige, segment))
                    {
                        var glaslat = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(segment, this.GlaslatPlaatsingen);
                        glaslat.Verschaal(this.Basisvlak, segment);
                        // Bead-side setting profiles exist only for beads without their own
                        // setting profile.
                        if (!(glaslat.ProfielSet.BasisProfiel as DhKozijnProfielGlaslat).HeeftGlaszettingsprofiel)
                        {
                            var profielZijde = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(segment, this.GlaszettingGlaslatzijdePlaatsingen);
                            profielZijde?.Verschaal(this.Basisvlak, segment);
                        }

                        var profielBin = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(segment, this.GlaszettingProfielzijdePlaatsingen);
                        profielBin?.Verschaal(this.Basisvlak, segment);
                    }
                    vorige = segment;
                }
            }
            else
            {
                // Plaatsingen aanmaken op basis van het 3D beeld
                vorige = null;
                foreach (var segment in Buitenkant.Segmenten)
                {
                    // Angle of the segment to the x axis, used to test whether the bead can be
                    // used there.
                    var hoek = segment.GeefStartRichting().HoekX();
                    if (vorige == null || !DhKozijnExtensions.ZelfdeDragerKozijnen(vorige, segment))
                    {
                        var keuzeBetreffendeHoek = profielBeglazingVarianten.FindAll(c => c.KanOnderHoek(hoek, false));
                        // If the current bead set cannot be used at this angle, the first variant
                        // that can is taken and stays selected for later segments; with none, an
                        // error is logged and the current set is kept.
                        if (profielBeglazing.KanOnderHoek(hoek, false) == false)
                        {
                            var veranderdeBeglazing = keuzeBetreffendeHoek.FirstOrDefault();
                            if (veranderdeBeglazing != null)
                            {
                                profielBeglazing = veranderdeBeglazing;
                            }
                            else
                            {
                                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Beglazing", string.Format("Kan geen glaslat vinden voor toepassingshoek {0}. Standaard glaslat wordt toegepast.", DhKozijnGeometrieHelper.GeefToepassingHoek(hoek, false))));
                            }
                        }

                        // De gewijzigde beglazing gaat verloren omdat opgeslagen profielen niet worden gekoppeld ahv.
                        // hoek en hoogte maar aan de hand van wuid. Hierdoor is er gekozen de tot. lengte van de varianten te beperken
                        // tot het geselecteerde item.
                        var glaslat = new DhKozijnProfielBeglazingPlaatsing(profielBeglazing, keuzeBetreffendeHoek.Cast<DhKozijnProfielSet>().ToList(), Basisvlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielBeglazing);
                        // The bead gets as variants only those valid for this angle.
                        GlaslatPlaatsingen.Add(glaslat);

                        var profielZijde = new DhKozijnProfielBeglazingPlaatsing(profielBeglazingzijde, Basisvlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), sessie.KleurSchema.TekenStijlAanzichtProfielBeglazing);
                        GlaszettingProfielzijdePlaatsingen.Add(profielZijde);

                        if (!(glaslat.ProfielSet.BasisProfiel as DhKozijnProfielGlaslat).HeeftGlaszettingsprofiel)
                        {
                            DhKozijnProfielPlaatsing profielGl = new DhKozijnProfielBeglazingPlaatsing(LVCBeglazingszijde, Basisvlak, segment, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), sessie.KleurSchema.TekenStijlAanzichtProfielBeglazing);
                            GlaszettingGlaslatzijdePlaatsingen.Add(profielGl);
                        }
                    }

                    vorige = segment;
                }

                // Plaatsingen aan relaties met randprofielen koppelen.
                vorige = null;
                // Second pass for relations. Index i is used for all three lists, which assumes
                // one bead per Buitenkant segment up to i.
                for (int i = 0; i < Buitenkant.Count; i++)
                {
                    if (vorige == null || !DhKozijnExtensions.ZelfdeDragerKozijnen(vorige, Buitenkant[i]))
                    {
                        var glazen = GlaslatPlaatsingen[i];
                        var glazenMidden = glazen.Segment.GeefTussenPunt();
                        // relaties toewijzen hangt af van de positie.
                        // Zoek rp op basis van afstand.
                        var pps = randprofielen.Find(c => c.isParallel(glazen) && c.Segment.BepaalOneindigeAfstand(glazenMidden) < 100.0);

                        var relaties = sessie.Aanzicht.Relaties;
                        relaties.Add(glazen, this, GlaslatPlaatsingen, pps); // Ontmoet bij aanmaken, parentvullingplaatsing nog niet beschikbaar.
                        relaties.Add(GlaszettingProfielzijdePlaatsingen[i], this, GlaszettingProfielzijdePlaatsingen, pps);

                        if (!(glazen.ProfielSet.BasisProfiel as DhKozijnProfielGlaslat).HeeftGlaszettingsprofiel)
                        {
                            // A bead-side setting profile is related to its bead rather than to an
                            // edge profile.
                            relaties.Add(GlaszettingGlaslatzijdePlaatsingen[i], this, GlaszettingGlaslatzijdePlaatsingen, glazen);
                        }
                    }

                    vorige = Buitenkant[i];
                }
            }
        }

        /// <summary>
        /// Checks whether the first edge profile's fit suits the system's contra fit; an
        /// intermediate kader placement running counter-clockwise relative to this filling uses fit
        /// B. On a mismatch the system is rescaled to a contra copy of that fit and the bead and
        /// setting lists are cleared so they are rebuilt; true reports that change.
        /// </summary>
        private bool VerschaalBeglazing(List<DhKozijnProfielPlaatsing> randprofielen)
        {
            var res = false;
            var randProfiel = randprofielen[0];

            // Voor een kader plaatsing is de a of b positie bepalend voor de afstandsposities.
            var pv = randProfiel.ProfielSet.PasvormA;
            if (randProfiel is DhKozijnProfielKaderPlaatsing && randProfiel.IsTussenPlaatsing && (randProfiel as DhKozijnProfielKaderPlaatsing).IsTegenDeKlok(this))
                pv = randProfiel.ProfielSet.PasvormB;
            if (pv.VoldoetVoor(Beglazingsysteem.PasvormContra) == false)
            {
                var pc = pv.Copy(DhKozijnPasvormSoortEnum.Contra);
                Beglazingsysteem.Verschaal(pc);
                mGlaslatten.Clear();
                mGzpProfiel.Clear();
                mGzpGlaslat.Clear();
                res = true;
            }
            return res;
        }
        #endregion Methods
    }
}
