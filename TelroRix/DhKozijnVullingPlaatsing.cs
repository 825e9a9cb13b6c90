/*
 * Places a fill inside a frame. It builds the fill's dagmaat outline and drawing plane from the
 * edge profiles around it, finds the grid cell the fill sits in, cuts sections, writes computed
 * values to a model instance, and saves itself to XML and reads itself back. Static factories pick
 * the vast, draai or rekkende rechthoek subclass from a definition's type, an XML element name or
 * ids found in a model instance. Building follows a fixed order: set Vulling and Basisvlak, then
 * MaakBuitenkant makes the dagmaat and TekenVlak, then the virtual MaakPlaatsing places the
 * subclass's elements; Verschaal repeats the last two steps from the relation's edge profiles.
 * Much of the shared state comes from the current session: the active segment's grid, the view's
 * list of all fills and its relations. Profiles, contour, pasvorm and division come from virtual
 * members whose base versions throw or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// A fill placement can hold one single inner placement (InnerVullingPlaatsing) and a list of
    /// inner placements that is used once the fill is divided; both take part in redraw, sections
    /// and XML. Relatie, Instantie, Tekenstijl and ToepassingOmschrijving are inherited from
    /// DhKozijnPlaatsing.
    /// </summary>
    public abstract class DhKozijnVullingPlaatsing : DhKozijnPlaatsing
    {
        #region Constructors

        /// <summary>
        /// Element name and version that XmlWrite puts on the node it creates.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnVullingPlaatsing";
        private const int mKlasseVersie = 1;
        /// <summary>
        /// Movement kind. The instance factory sets it from the name through draaiKenmerk; XML
        /// stores it as its Index() and XmlRead casts the stored integer back to the enum.
        /// </summary>
        private DhKozijnVullingDraaiRichtingEnum mBewegingsKarakteristiek;
        /// <summary>
        /// Inner placements of a divided fill. More than one entry makes IsVerdeeld true;
        /// VerwijderVerdeling empties the list.
        /// </summary>
        private List<DhKozijnVullingPlaatsing> mInnerVullingPlaatsingen = new List<DhKozijnVullingPlaatsing>();
        private DhGePolylijn mDraaiLijnAanzicht;
        private List<DhKozijnVerstekInfo> mVerstekInfo = new List<DhKozijnVerstekInfo>();
        private DhKozijnVulling mVulling;
        private DhKozijnVullingPlaatsing mVullingOuder;
        private DhGe2DElement mBasisvlak;
        private DhGe2DElement mTekenvlak;
        private DhGe2DElement mInbouwmaatVlak;
        private DhKozijnVullingSponningTypeEnum mSponningType;
        /// <summary>
        /// Single inner placement, kept apart from the list. GeefSnede merges it only when the fill
        /// is not divided, and GeefVullingOpHoogsteNivo finds parents through either link.
        /// </summary>
        private DhKozijnVullingPlaatsing mInnerVullingPlaatsing;
        private DhKozijnOpMaatMaakInfo mMaatInfo;
        private bool mIsVirtueel;
        private DhBereik mBreedteBeperking;
        private DhBereik mHoogteBeperking;

        /// <summary>
        /// Cached dagmaat polygon. MaakBuitenkant fills it, or the Dagmaat getter fills it on first
        /// read; assigning null makes the next read compute it again.
        /// </summary>
        private DhGePolygoon mDagmaat;
        private DhGePolygoon mContourMaat;
        protected List<DhKozijnProfielTochtPlaatsing> mTochtprofielen = new List<DhKozijnProfielTochtPlaatsing>();

        /// <summary>
        /// Section bounds: the plain pair includes the single inner placement, the Eigen pair
        /// covers only this placement's own profiles and divided parts. GeefSnede refreshes the
        /// pair that matches the cut direction.
        /// </summary>
        protected DhGeBoundingBox mSnedeBoundsHor = new DhGeBoundingBox();
        protected DhGeBoundingBox mSnedeBoundsVer = new DhGeBoundingBox();
        protected DhGeBoundingBox mSnedeBoundsHorEigen = new DhGeBoundingBox();
        protected DhGeBoundingBox mSnedeBoundsVerEigen = new DhGeBoundingBox();

        /// <summary>
        /// Division size. Any non-zero width or height makes IsVerdeeld true even with no inner
        /// placements, and XmlWrite stores it only in that case.
        /// </summary>
        public System.Drawing.Size mVerdeling = new System.Drawing.Size(0, 0);

        /// <summary>
        /// The order matters. Basisvlak and Tekenstijl must be set before MaakBuitenkant, which
        /// reads the plane and builds TekenVlak in that style. MaakBuitenkant must run before
        /// MaakPlaatsing so that the dagmaat exists. Because MaakPlaatsing is virtual, a subclass
        /// override runs here before the subclass constructor body, so it sees only that subclass's
        /// field initialisers.
        /// </summary>
        public DhKozijnVullingPlaatsing(DhKozijnVulling vulling, DhKozijnProfielSet voorkeur, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
        {
            mMaatInfo = new DhKozijnOpMaatMaakInfo();
            Vulling = vulling;
            Basisvlak = basisvlak;
            Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtVullingTransparant;
            MaakBuitenkant(randprofielen);
            MaakPlaatsing(randprofielen, voorkeur, inbouwElementType, inbouwElementDikte, inbouwElement);
        }

        /// <summary>
        /// Maakt een kopie van een DhKozijnVullingPlaatsing
        /// </summary>
        /// <remarks>Kopieert de eigenschappen niet!</remarks>
        /// <param name="bron">DhKozijnVullingPlaatsing</param>
        protected DhKozijnVullingPlaatsing(DhKozijnVullingPlaatsing bron) : base(bron)
        {
            // The instance is copied only when the source has one; otherwise it is left as the
            // base constructor set it.
            if (bron.Instantie != null)
            {
                mInstantie = bron.Instantie.Copy() as DhInstantie;
            }

            // MaatInfo and the Vulling definition are shared with the source, not copied, so
            // changing values in one MaatInfo shows in both placements.
            mMaatInfo = bron.mMaatInfo;
            Vulling = bron.Vulling;
            // Copy is called on the source's Basisvlak and TekenVlak, so neither may be null.
            Basisvlak = bron.Basisvlak.Copy() as DhGe2DElement;
            Tekenstijl = bron.Tekenstijl;
            TekenVlak = bron.TekenVlak.Copy() as DhGe2DElement;
            SponningType = bron.mSponningType;
        }

        /// <summary>
        /// Only MaatInfo is created. No outline or plane is built, so Basisvlak, TekenVlak and
        /// Vulling stay null until something assigns them.
        /// </summary>
        public DhKozijnVullingPlaatsing()
        {
            mMaatInfo = new DhKozijnOpMaatMaakInfo();
        }

        /// <summary>
        /// The base reads its own part of the node first; XmlRead then fills this class's fields
        /// from the same node.
        /// </summary>
        public DhKozijnVullingPlaatsing(XmlNode ParentNode) : base(ParentNode)
        {
            XmlRead(ParentNode);
        }

        #endregion Constructors

        #region Getters and setters

        /// <summary>Haalt de aanzicht schematische geometrie op</summary>
        /// <value>Geometrische representatie van het voorwerp</value>
        public override DhGeGeometrie AanzichtSchematisch { get => base.AanzichtSchematisch; set => base.AanzichtSchematisch = value; }

        /// <summary>Haalt of stelt de beweegkarakteristiek van de vulling in</summary>
        /// <value>De beweging als <see cref="DhKozijnVullingDraaiRichtingEnum"/></value>
        public virtual DhKozijnVullingDraaiRichtingEnum BewegingsKarakteristiek
        {
            get => mBewegingsKarakteristiek;
            set => mBewegingsKarakteristiek = value;
        }

        /// <summary>Haalt of stelt het referentievlak van de positionering op van de vulling in</summary>
        /// <value>Het referentievlak van de positionering als <see cref="DhGe2DElement"/></value>
        public DhGe2DElement Basisvlak
        {
            get => mBasisvlak;
            protected set => mBasisvlak = value;
        }

        /// <summary>Haalt de BoundingBox met het horizonatle snedegeometrieën op</summary>
        /// <value>De BoundingBox als <see cref="DhGeBoundingBox"/></value>
        public DhGeBoundingBox BoundingBoxSnedeHorizontaal => mSnedeBoundsHor;

        /// <summary>
        /// Bounds of the last horizontal section of this placement alone, without the single inner
        /// placement. TekenDraairichting places its symbols against these bounds.
        /// </summary>
        public DhGeBoundingBox BoundingBoxSnedeHorizontaalEigen => mSnedeBoundsHorEigen;

        /// <summary>Haalt de BoundingBox met het verticale snedegeometrieën op</summary>
        /// <value>De BoundingBox als <see cref="DhGeBoundingBox"/></value>
        public DhGeBoundingBox BoundingBoxSnedeVerticaal => mSnedeBoundsVer;

        /// <summary>
        /// Bounds of the last vertical section of this placement alone, without the single inner
        /// placement.
        /// </summary>
        public DhGeBoundingBox BoundingBoxSnedeVerticaalEigen => mSnedeBoundsVerEigen;

        /// <summary>Haalt of stelt de breedtebeperking van de vulling in</summary>
        public DhBereik BreedteBeperking
        {
            get => mBreedteBeperking;
            protected set => mBreedteBeperking = value;
        }

        /// <summary>Haalt de buitenmaat inclusief verlengde randprofielen van een x-y vlak buitenkant vulling op. Dit zijn de delen die de sponning overlappen.</summary>
        public DhGePolygoon Buitenkant => Basisvlak.Oppervlak.GlobaleBuitenkant.VerlengdenSamensmelten();

        /// <summary>
        /// Length of the contour polygon. It needs a subclass to override GeefContourmaat, because
        /// the base version throws.
        /// </summary>
        public double omtrekVulling => GeefContourmaat().Lengte();

        /// <summary>
        /// Zero in the base. OpslaanEigenschappen writes it for transparent vast fills, and divided
        /// by 1,000,000 for rekkende rechthoek fills.
        /// </summary>
        public virtual double DaglichtOppervlak => 0;

        /// <summary>Haalt de draailijn van een vulling op in aanzicht</summary>
        /// <value>De geometrie als dxfpolylijn</value>
        /// <remarks>Het formaat van de gelijst met punten is : (start x, start y, start z, eerste bolsterix, eerste bolstery, tweede bolsterix, tweede bolstery, eind x, eind y, eind z)</remarks>
        public DhGePolylijn DraaiLijnAanzicht
        {
            // Rebuilt on every read from the current TekenVlak bounds and BewegingsKarakteristiek,
            // so it follows later changes but returns a new polyline each time.
            get { BepaalDraaiLijnPunten(); return mDraaiLijnAanzicht; }
        }

        /// <summary>Haalt de geometrie op</summary>
        /// <value>De geometrische representatie van het object</value>
        public override DhGeGeometrie Geometrie
        {
            get
            {
                // Merges the geometry of each profile that GeefProfielen returns into one result;
                // only those profiles take part.
                var profielOmtrekken = GeefProfielen();
                var OmtrekKozijn = new List<DhGeGeometrie>();
                foreach (var randOmtrekBinnenkant in profielOmtrekken)
                {
                    OmtrekKozijn.Add(randOmtrekBinnenkant.Geometrie);
                }
                return DhKozijnGeometrieHelper.GeometrieSamenVoegen(OmtrekKozijn);
            }
        }

        /// <summary>
        /// Haalt true wanneer de vulling een breedte beperking heeft
        /// </summary>
        public bool HeeftBreedteBeperking => BreedteBeperking != null;

        public bool HeeftHoogteBeperking => HoogteBeperking != null;

        /// <summary>
        /// Haalt of stelt true wanner de maatbeperking is verwerkt in het gridvlak
        /// </summary>
        public bool MaatBeperkingVerwerkt { get; set; }

        /// <summary>
        /// Haalt true wanneer de vulling breedte of hoogte beperking heeft
        /// </summary>
        public bool HeeftMaatBeperking => HeeftBreedteBeperking || HeeftHoogteBeperking;

        /// <summary>
        /// Haalt of stelt de hoogtebeperking van de vulling in
        /// </summary>
        public DhBereik HoogteBeperking
        {
            get => mHoogteBeperking;
            protected set => mHoogteBeperking = value;
        }

        /// <summary>Haalt de buitenmaat van het inbouwelement (de platen) van een vulling op. Deze volgen direct op het laatste element van de sponning</summary>
        public DhGePolygoon InbouwmaatBuitenkant => InbouwmaatVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(InbouwmaatVlak.Oppervlak.Buitenkant);

        /// <summary>
        /// Plane of the inbouw element's outline. InbouwmaatBuitenkant reads it, and XML saves it
        /// as Inbouwmaatvlak; it is set through the protected setter or by XmlRead.
        /// </summary>
        public DhGe2DElement InbouwmaatVlak
        {
            get => mInbouwmaatVlak;
            protected set => mInbouwmaatVlak = value;
        }

        public DhKozijnVullingPlaatsing InnerVullingPlaatsing
        {
            get => mInnerVullingPlaatsing;
            protected set => mInnerVullingPlaatsing = value;
        }

        /// <summary>Haalt de gelst met innervullingplaatsingen op </summary>
        /// <remarks>Wanneer we onderling omgeving plaatsen let hier dan even op!</remarks>
        public List<DhKozijnVullingPlaatsing> InnerVullingPlaatsingen
        {
            get => mInnerVullingPlaatsingen;
            protected set => mInnerVullingPlaatsingen = value;
        }

        /// <summary>
        /// Haalt de dagmaat van de vulling op, of stelt deze in
        /// </summary>
        public DhGePolygoon Dagmaat
        {
            get
            {
                if (mDagmaat == null)
                {
                    // Computed from the relation's edge profiles on first read, so it needs
                    // Relatie; GeefDagmaat checks for Relatie before it gets here.
                    mDagmaat = DhKozijnGeometrieHelper.BepaalDagmaatPolygoon(Relatie.BevatRandprofielen, this);
                }
                return mDagmaat;
            }
            set => mDagmaat = value;
        }

        public DhGePolygoon ContourMaat
        {
            get => mContourMaat;
            set => mContourMaat = value;
        }

        /// <summary>
        /// Example: one inner placement with mVerdeling 0×0 gives false; two inner placements, or a
        /// size such as 2×1 with no inner placements, gives true.
        /// </summary>
        public bool IsVerdeeld => mInnerVullingPlaatsingen.Count > 1 || !mVerdeling.IsEmpty;

        /// <summary>
        /// Stored in XML as Virtueel; in this class it is only set when reading XML.
        /// </summary>
        public bool IsVirtueel
        {
            get => mIsVirtueel;
            protected set => mIsVirtueel = value;
        }

        /// <summary>
        /// A base placement reports that it cannot be divided; only an override can return true.
        /// </summary>
        public virtual bool KanVerdelen => false;

        public DhKozijnOpMaatMaakInfo MaatInfo
        {
            get => mMaatInfo;
            // Assigning MaatInfo recalculates its sizes at once. Without a grid cell the
            // centre-to-centre sizes are left as they are.
            set
            {
                mMaatInfo = value;
                BepaalMaatinfo();
            }
        }

        /// <summary>
        /// Fills MaatInfo from three polygons: dag sizes from the dagmaat bounds, hoh sizes from
        /// the grid cell outline and contour sizes from GeefContourmaat. The grid cell and contour
        /// are read only when a dagmaat exists; without one, the stored sizes stay as they were.
        /// BepaalDisplayWaarden runs in every case.
        /// </summary>
        public void BepaalMaatinfo()
        {
            DhKozijnSessieFactory.Huidig().Errors.Trace("** BepaalMaatinfo => DhKozijnVullingPlaatsing " + GeefGridvlak()?.Indeling);
            var dgmtLijn = GeefDagmaat();
            {
                if (dgmtLijn != null)
                {
                    // Bounding box Lengte is used as the width and Hoogte as the height, here and
                    // in the grid and contour blocks below.
                    mMaatInfo.DagBreedte = dgmtLijn.BoundingBox.Lengte;
                    mMaatInfo.DagHoogte = dgmtLijn.BoundingBox.Hoogte;

                    var gridvlak = GeefGridvlak();
                    if (gridvlak != null)
                    {
                        DhGeBoundingBox boundsHOH = gridvlak.Buitenkant.BoundingBox;
                        mMaatInfo.HohBreedte = boundsHOH.Lengte;
                        mMaatInfo.HohHoogte = boundsHOH.Hoogte;
                    }

                    var cm = GeefContourmaat();
                    if (cm != null)
                    {
                        mMaatInfo.ContourBreedte = cm.BoundingBox.Lengte;
                        mMaatInfo.ContourHoogte = cm.BoundingBox.Hoogte;
                    }
                }
            }
            mMaatInfo.BepaalDisplayWaarden();
        }

        /// <summary>
        /// Each read computes the dagmaat area again, scales it by 1/1,000,000 and stores the
        /// result in OppervlakteStatisch. Example: a 1000 by 2000 dagmaat gives 2,000,000 / 1000 /
        /// 1000 = 2. Without a dagmaat both values become 0.
        /// </summary>
        public double Oppervlakte
        {
            get
            {
                double oppervlakte = 0;
                var dgmtLijn = GeefDagmaat();
                if (dgmtLijn != null)
                {
                    oppervlakte = dgmtLijn.Oppervlakte() / 1000 / 1000;
                }
                OppervlakteStatisch = oppervlakte;
                return oppervlakte;
            }
        }

        /// <summary>
        /// Holds the last value that Oppervlakte computed; it changes only when Oppervlakte is read
        /// again.
        /// </summary>
        public double OppervlakteStatisch { get; set; }

        /// <summary>
        /// Haalt het type van de sponning waarin de vulling is geplaatst
        /// </summary>
        /// <value>Het type van de sponning waarin de vulling is geplaatst als <see cref="DhKozijnVullingSponningTypeEnum"/></value>
        public virtual DhKozijnVullingSponningTypeEnum SponningType
        {
            get => mSponningType;
            set => mSponningType = value;
        }

        /// <summary>Haalt het tekenvlak op van het beglazingsysteem </summary>
        /// <value>Het tekenvlak als <see cref="DhGe2DElement"/></value>
        /// <remarks>Dit is het vlak dat gebruikt wordt voor de tekening in aanzicht</remarks>
        public DhGe2DElement TekenVlak
        {
            get => mTekenvlak;
            protected set => mTekenvlak = value;
        }

        /// <summary>Haalt de buitenmaat van het tekenvlak op</summary>
        public DhGePolygoon TekenvlakBuitenkant
        {
            get
            {
                // Converts the plane's local outline to global coordinates through its base plane,
                // so TekenVlak must be set.
                return TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(TekenVlak.Oppervlak.Buitenkant);
            }
        }

        public List<DhKozijnProfielTochtPlaatsing> Tochtprofielen => mTochtprofielen;

        public List<DhKozijnVerstekInfo> VerstekInfo
        {
            get => mVerstekInfo;
            protected set => mVerstekInfo = value;
        }

        /// <summary>
        /// Haalt de definitie van de vulling op of stelt deze in
        /// </summary>
        public DhKozijnVulling Vulling
        {
            get => mVulling;
            protected set => mVulling = value;
        }

        /// <summary>
        /// Parent link. GeefVullingOpHoogsteNivo stops climbing once it is null, and
        /// GeefVullingOpHoogtesNivo searches only when it is set.
        /// </summary>
        public DhKozijnVullingPlaatsing VullingOuder
        {
            get => mVullingOuder;
            set => mVullingOuder = value;
        }

        #endregion Getters and setters

        #region Public methods

        /// <summary>
        /// Defaults the inbouw element type to Glas, whereas the full overload defaults to
        /// Onbekend.
        /// </summary>
        public static DhKozijnVullingPlaatsing MaakVullingPlaatsing(DhKozijnVulling vulling, DhKozijnProfielSet voorkeur, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen)
        {
            return MaakVullingPlaatsing(vulling, voorkeur, basisvlak, randprofielen, DhKozijnInbouwElementPlaatType.Glas);
        }

        /// <summary>
        /// Picks the subclass from the runtime type of the definition. Vast gets no profile
        /// preference; draai gets voorkeur only when it is a DhKozijnProfielSetVleugel, otherwise
        /// null through the as cast; rekkende rechthoek gets neither the preference nor the inbouw
        /// arguments. Any other definition type gives null. The time taken is traced in
        /// milliseconds.
        /// </summary>
        public static DhKozijnVullingPlaatsing MaakVullingPlaatsing(DhKozijnVulling vulling, DhKozijnProfielSet voorkeur, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
        {
            var StartTijd = DateTime.Now;
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Errors.Trace("Maak vulling " + vulling.GetType().Name + " " + vulling.Naam);
            DhKozijnVullingPlaatsing plaatsing = null;
            switch (vulling)
            {
                case DhKozijnVullingVast vast:
                    plaatsing = new DhKozijnVullingVastPlaatsing(vast, basisvlak, randprofielen, inbouwElementType, inbouwElementDikte, inbouwElement);
                    break;

                case DhKozijnVullingDraai draai:
                    plaatsing = new DhKozijnVullingDraaiPlaatsing(draai, voorkeur as DhKozijnProfielSetVleugel, basisvlak, randprofielen, inbouwElementType, inbouwElementDikte, inbouwElement);
                    break;

                case DhKozijnVullingRekkendeRechthoek rechthoek:
                    plaatsing = new DhKozijnVullingRekkendeRechthoekPlaatsing(rechthoek, basisvlak, randprofielen);
                    break;
            }
            sessie.Errors.Trace("Vulling " + vulling.GetType().Name + " " + vulling.Naam + " gemaakt in " + (DateTime.Now - StartTijd).TotalMilliseconds.Afronden() + " ms.");
            return plaatsing;
        }

        /// <summary>
        /// Maps the node's element name to the XML constructor of the matching subclass; any other
        /// name returns null.
        /// </summary>
        public static DhKozijnVullingPlaatsing MaakVullingPlaatsing(XmlNode Node)
        {
            DhKozijnVullingPlaatsing plaatsing = null;
            if (Node.Name == "TelroRix.DhKozijnVullingVastPlaatsing")
            {
                plaatsing = new DhKozijnVullingVastPlaatsing(Node);
            }
            else if (Node.Name == "TelroRix.DhKozijnVullingDraaiPlaatsing")
            {
                plaatsing = new DhKozijnVullingDraaiPlaatsing(Node);
            }
            else if (Node.Name == "TelroRix.DhKozijnVullingRekkendeRechthoekPlaatsing")
            {
                plaatsing = new DhKozijnVullingRekkendeRechthoekPlaatsing(Node);
            }
            return plaatsing;
        }

        /// <summary>
        /// Picks the subclass from the model. The first relation of the instance's Opbouw item is
        /// looked up in the model, and its ObjectId is compared with fixed ids. One id gives a
        /// draai placement. A second id leads on to the instance's Kenmerk item, whose first known
        /// id gives a vast placement and whose other two both give a rekkende rechthoek placement.
        /// Each placement made gets its BewegingsKarakteristiek from the name.
        /// </summary>
        public static DhKozijnVullingPlaatsing MaakVullingPlaatsing(DhInstantie vulling, DhInstantiesModel project, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            DhKozijnVullingPlaatsing plaatsing = null;
            // Falls back to ToString() when the name is empty, so draaiKenmerk always receives
            // some text.
            DhKozijnVullingDraaiRichtingEnum draai = DhKozijnVulling.draaiKenmerk(vulling.Naam == "" ? vulling.ToString() : vulling.Naam);
            var opbouw = vulling.Items["Opbouw"] as DhItemDeelObject;
            // Needs an Opbouw item with at least one relation that resolves to a DhDeelObject,
            // since the lines below dereference it.
            var wrde = vulling.Model[opbouw.Relatie[0]] as DhDeelObject;
            if (wrde.ObjectId == new Guid("c307159e-2b76-401c-b4ef-66550229f383"))
            {
                plaatsing = new DhKozijnVullingDraaiPlaatsing(vulling, project, basisvlak, randprofielen, vullingDef);
                plaatsing.BewegingsKarakteristiek = draai;
            }
            else if (wrde.ObjectId == new Guid("6507661a-fefd-4bbd-9c67-b2f5514670be"))
            {
                var kenmerkEig = vulling.Items["Kenmerk"] as DhItemDeelObject;
                var kenmerk = vulling.Model[kenmerkEig.Relatie[0]] as DhDeelObject;
                if (kenmerk.ObjectId == new Guid("3152cddb-6bfc-498a-9cb7-eecc0657c0b7"))
                {
                    plaatsing = new DhKozijnVullingVastPlaatsing(vulling, project, basisvlak, randprofielen, vullingDef);
                    plaatsing.BewegingsKarakteristiek = draai;
                }
                else if (kenmerk.ObjectId == new Guid("af9da621-c680-4536-8e9d-72222f18b9c3"))
                {
                    plaatsing = new DhKozijnVullingRekkendeRechthoekPlaatsing(vulling, project, basisvlak, randprofielen, vullingDef);
                    plaatsing.BewegingsKarakteristiek = draai;
                }
                else if (kenmerk.ObjectId == new Guid("84a3c41f-38b4-4d19-9a1b-ee579a90cf20"))
                {
                    plaatsing = new DhKozijnVullingRekkendeRechthoekPlaatsing(vulling, project, basisvlak, randprofielen, vullingDef);
                    plaatsing.BewegingsKarakteristiek = draai;
                }
            }
            else
            {
                // An unknown Opbouw id adds this warning and returns null; an unknown Kenmerk id
                // returns null with no warning.
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Vulling vast", "Foute vulling"));
            }

            return plaatsing;
        }

        public static DhKozijnVullingPlaatsing GeefVulling(DhInstantie vulling, DhInstantiesModel project, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            string naam = vulling.Naam;
            if (naam == "")
            {
                naam = vulling.ToString();
            }
            DhKozijnVullingDraaiRichtingEnum draai = DhKozijnVulling.draaiKenmerk(naam);
            var opbouw = vulling.Items["Opbouw"] as DhItemDeelObject;
            var wrde = vulling.Model[opbouw.Relatie[0]] as DhDeelObject;
            if (wrde.ObjectId == new Guid("c307159e-2b76-401c-b4ef-66550229f383"))
            {
            }
            else if (wrde.ObjectId == new Guid("6507661a-fefd-4bbd-9c67-b2f5514670be"))
            {
                var kenmerkEig = vulling.Items["Kenmerk"] as DhItemDeelObject;
                var kenmerk = vulling.Model[kenmerkEig.Relatie[0]] as DhDeelObject;
                if (kenmerk.ObjectId == new Guid("3152cddb-6bfc-498a-9cb7-eecc0657c0b7"))
                {
                }
                else if (kenmerk.ObjectId == new Guid("af9da621-c680-4536-8e9d-72222f18b9c3"))
                {
                }
                else if (kenmerk.ObjectId == new Guid("84a3c41f-38b4-4d19-9a1b-ee579a90cf20"))
                {
                }
            }
            else
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Vulling vast", "Foute vulling"));
            }

            return null;
        }

        /// <summary>
        /// Bepaalt/bereken de maximale verdeling voor deze vulling
        /// </summary>
        /// <param name="horizontaal"></param>
        /// <param name="verticaal"></param>
        /// <returns>True wanneer de vulling verdeeld kan worden</returns>
        public virtual bool BepaalMaximaleVerdeling(out int horizontaal, out int verticaal)
        {
            // Base answer: one part in each direction and false, meaning the fill cannot be
            // divided.
            horizontaal = 1;
            verticaal = 1;
            return false;
        }

        /// <summary>
        /// Bepaalt van alle profielen waartegen de vulling is geplaatst welke het meest in de richting van de hoek is geplaatst
        /// Gebruikt is geplaatst als parameter
        /// </summary>
        /// <returns>De minimale pasvorm van alle profielen</returns>
        protected DhKozijnPasvorm BepaalVullingPasvorm(List<DhKozijnProfielPlaatsing> randprofielen)
        {
            // The name test is case-sensitive, so only the lowercase substring "buiten" selects
            // the Buiten type; a null Vulling counts as Binnen.
            bool buitenSponning = Vulling?.Naam.Contains("buiten") ?? false;
            DhGePunt ankerPunt = Buitenkant.BoundingBox.Midden;
            DhGeRichting normaal = DhGeRichting.ZAs();

            // Goes through the edge profiles in list order. For each one it takes PasvormB when
            // the profile runs counter-clockwise around the centre of Buitenkant, seen along the Z
            // axis, and PasvormA otherwise, then returns a copy of the first pasvorm whose type
            // matches. If none match, it returns a copy of the first profile's PasvormA, so the
            // list must not be empty.
            for (int i = 0; i < randprofielen.Count; i++)
            {
                DhKozijnProfielPlaatsing profielPlaatsing = randprofielen[i];
                DhKozijnPasvormTypeEnum gevraagdType = buitenSponning ? DhKozijnPasvormTypeEnum.Buiten : DhKozijnPasvormTypeEnum.Binnen;
                DhKozijnPasvorm pasvorm = profielPlaatsing.IsTegenDeKlok(ankerPunt, normaal) ? profielPlaatsing.ProfielSet.PasvormB : profielPlaatsing.ProfielSet.PasvormA;
                if (pasvorm.Type == gevraagdType)
                {
                    return pasvorm.Copy();
                }
            }
            return randprofielen[0].ProfielSet.PasvormA.Copy();
        }

        /// <summary>
        /// Bepaalt van alle profielen waartegen de vulling is geplaatst welke het meest in de richting van de hoek is geplaatst
        /// Gebruikt is geplaatst als variabele parameter
        /// </summary>
        /// <returns>De minimale pasvorm van alle profielen</returns>
        protected DhKozijnPasvorm BepaalVullingPasvorm(List<DhKozijnProfielPlaatsing> randprofielen, bool buitenSponning)
        {
            // Same search as the other overload, except that the caller passes in the Buiten or
            // Binnen choice instead of it being taken from the fill's name.
            DhGePunt ankerPunt = Buitenkant.BoundingBox.Midden;
            DhGeRichting normaal = DhGeRichting.ZAs();

            for (int i = 0; i < randprofielen.Count; i++)
            {
                DhKozijnProfielPlaatsing profielPlaatsing = randprofielen[i];
                DhKozijnPasvorm pasvorm = profielPlaatsing.IsTegenDeKlok(ankerPunt, normaal) ? profielPlaatsing.ProfielSet.PasvormB : profielPlaatsing.ProfielSet.PasvormA;
                DhKozijnPasvormTypeEnum gevraagdType = buitenSponning ? DhKozijnPasvormTypeEnum.Buiten : DhKozijnPasvormTypeEnum.Binnen;
                if (pasvorm.Type == gevraagdType)
                {
                    return pasvorm.Copy();
                }
            }
            return randprofielen[0].ProfielSet.PasvormA.Copy();
        }

        public override DhKozijnPlaatsing Copy()
        {
            throw new DhKozijnException("Copy is niet geimplementeerd.");
        }

        /// <summary>Geef alle profielen van de vulling (inclusief de innervullingen)</summary>
        public virtual List<DhKozijnProfielPlaatsing> GeefAlleProfielen()
        {
            throw new DhKozijnException("Geef alle profielen niet geimplementeerd.");
        }

        /// <summary>
        /// Checks Relatie before reading Dagmaat, because the lazy getter needs the relation's edge
        /// profiles. A missing relation is logged as an error that names the placement and returns
        /// null, even when a dagmaat is already cached.
        /// </summary>
        public DhGePolygoon GeefDagmaat()
        {
            DhKozijnSessie d = DhKozijnSessieFactory.Huidig();
            d.Errors.Trace("Geefdagmaat => dhkozijnvullingplaatsing");

            if (Relatie == null)
            {
                d.Errors.Add(new DhKozijnError(
                    DhKozijnErrorEnum.Fout,
                    "GeefDagmaat",
                    ToepassingOmschrijving + " heeft foute data."
                    )
                );
                return null;
            }

            return Dagmaat;
        }

        /// <summary>Geef het gridvlak van de vulling</summary>
        /// <remarks>Zoekt op basis van de basis van de huidige vulling het gridvlak. Mocht het lukken dan zoekt deze methode op basis van de basis van de vulling
        /// op het hoogste nivo (bijv. een vulling in een deur sparringvlak). Als dit ook niet lukt zoekt de methode op basis van het buitenkantoppervlak van de vulling
        /// in het gridvlakkenlijst</remarks>
        /// <returns>Het gridvlak waar de vulling in zit</returns>
        public FrameGridCell GeefGridvlak()
        {
            // Searches the active segment's grid in four steps. First a cell whose drawing plane
            // id equals this Basisvlak's id; then one matching the top-level fill's Basisvlak id;
            // then the only cell whose origin lies within 100 of the top-level fill's plane
            // origin; last, the only cell within 100 of the plane origin of that fill's first edge
            // profile. When several cells are in range, a warning is added and the search goes on.
            var sessie = DhKozijnSessieFactory.Huidig();
            DhKozijnGrid grid = sessie.Kozijn.ActiefSegment.Grid;
            var tekenVlakId = Basisvlak.ObjectId.Id;
            var vlak = grid.Vlakken.Find(c => c.TekenVlak.ObjectId.Id == tekenVlakId);
            if (vlak != null)
            {
                return vlak;
            }
            var vulling = GeefVullingOpHoogsteNivo;
            tekenVlakId = vulling.Basisvlak.ObjectId.Id;
            vlak = grid.Vlakken.Find(c => c.TekenVlak.ObjectId.Id == tekenVlakId);
            if (vlak != null)
            {
                return vlak;
            }
            // The casts assume the base plane is a flat DhGeBasisVlakPlat; any other kind makes
            // the cast throw InvalidCastException.
            var oppPt = ((DhGeBasisVlakPlat)(vulling.Basisvlak.Oppervlak.BasisVlak)).Oorsprong;
            // Example: cells with origins 40 and 150 from the point give a single match, the first
            // one; two cells within 100 give a warning instead.
            var vlakken = grid.Vlakken.FindAll(c => c.Oorsprong.Afstand(oppPt) < 100);
            if (vlakken.Count == 1)
            {
                vlak = vlakken[0];
                if (vlak != null)
                {
                    return vlak;
                }
            }
            else if (vlakken.Count > 1)
            {
                sessie.Errors.Add(new DhKozijnError(
                    DhKozijnErrorEnum.Waarschuwing,
                    "Grid",
                    "Meerdere mogelijke gridvlakken gevonden bij het bijwerken van de koppeling met vulling " + ToepassingOmschrijving + ".",
                    "GeefGridVlak",
                    GetType().FullName,
                    this));
            }

            // Fallback
            var rndprofiel = vulling.Relatie.BevatRandprofielen[0];
            // Needs the top-level fill's relation to hold at least one edge profile. If this last
            // step finds no cell or several, null is returned.
            var randOppPt = ((DhGeBasisVlakPlat)(rndprofiel.Basisvlak.Oppervlak.BasisVlak)).Oorsprong;
            var randVlakken = grid.Vlakken.FindAll(c => c.Oorsprong.Afstand(randOppPt) < 100);
            if (randVlakken.Count == 1)
            {
                vlak = randVlakken[0];
            }
            else if (randVlakken.Count > 1)
            {
                sessie.Errors.Add(new DhKozijnError(
                    DhKozijnErrorEnum.Waarschuwing,
                    "Grid",
                    "Meerdere mogelijke gridvlakken gevonden bij het bijwerken van de koppeling met vulling " + ToepassingOmschrijving + ".",
                    "GeefGridVlak",
                    GetType().FullName,
                    this));
            }
            return vlak;
        }

        /// <summary>Haalt de vulling op die naast de huidige vulling ligt wanneer deze een vulling op hogere hoogte is</summary>
        public DhKozijnVullingPlaatsing GeefVullingOpHoogtesNivo(DhKozijnVullingPlaatsing vulling)
        {
            // Searches only when a parent is set. It then returns the placement in the view whose
            // single InnerVullingPlaatsing is this fill, or null when none has it; entries in
            // InnerVullingPlaatsingen are not matched here. Without a parent, the argument is
            // returned as it is.
            if (vulling.VullingOuder != null)
            {
                vulling = DhKozijnSessieFactory.Huidig().Aanzicht.AlleVullingen.Find(c => c.InnerVullingPlaatsing == vulling);
            }
            return vulling;
        }

        /// <summary>
        /// Haalt de hoogste vulling
        /// </summary>
        /// <returns>De hoogste vulling</returns>
        public DhKozijnVullingPlaatsing GeefVullingOpHoogsteNivo
        {
            get
            {
                // Climbs one parent at a time. Each parent is the fill in the view that holds the
                // current one as its single inner placement or in its inner list. The climb stops
                // at the first fill with no parent found, once the found fill has no VullingOuder,
                // or after at most seven steps: the test tel++ < 6 passes six times, so the body
                // runs up to seven times.
                var vullingen = DhKozijnSessieFactory.Huidig().Aanzicht.AlleVullingen;
                var tmp = this;
                int tel = 0;
                do
                {
                    var ouder = vullingen.Find(c => c.InnerVullingPlaatsing == tmp || c.InnerVullingPlaatsingen.Contains(tmp));
                    if (ouder == null)
                    {
                        return tmp;
                    }

                    tmp = ouder;
                }
                while (tel++ < 6 && tmp.VullingOuder != null);

                return tmp;
            }
        }

        public DhKozijnVullingPlaatsing GeefParent(DhKozijnVullingPlaatsing child)
        {
            // Reads the parent from the child's relation data instead of searching the view list,
            // so the child's Relatie must be set.
            return child.Relatie.ZitInVulling;
        }

        /// <summary>
        /// Works like GeefGridvlak() but on the given grid, and always starts from the top-level
        /// fill. When a cell is found by position rather than by id, the top-level fill's Basisvlak
        /// is replaced by that cell's drawing plane, so later id lookups succeed at the first step.
        /// For a divided fill, the plane origin of each inner part is tried in turn; the first
        /// point with exactly one cell within 100 wins.
        /// </summary>
        public FrameGridCell GeefGridvlak(DhKozijnGrid grid)
        {
            var sessie = DhKozijnSessieFactory.Huidig();
            var vulling = GeefVullingOpHoogsteNivo;
            var tekenVlakId = vulling.Basisvlak.ObjectId.Id;

            var vlak = grid.Vlakken.Find(c => c.TekenVlak.ObjectId.Id == tekenVlakId);
            if (vlak != null)
            {
                return vlak;
            }

            var ptLijst = new List<DhGePunt>();
            if (vulling.IsVerdeeld)
            {
                foreach (var verdeeldeVulling in vulling.InnerVullingPlaatsingen)
                {
                    ptLijst.Add(((DhGeBasisVlakPlat)(verdeeldeVulling.Basisvlak.Oppervlak.BasisVlak)).Oorsprong);
                }
            }
            else
            {
                var oppPt = ((DhGeBasisVlakPlat)(vulling.Basisvlak.Oppervlak.BasisVlak)).Oorsprong;
                ptLijst.Add(oppPt);
            }
            foreach (var punt in ptLijst)
            {
                var vlakken = grid.Vlakken.FindAll(c => c.Oorsprong.Afstand(punt) < 100);
                if (vlakken.Count == 1)
                {
                    vlak = vlakken[0];
                    vulling.Basisvlak = vlak.TekenVlak;

                    if (vlak != null)
                    {
                        return vlak;
                    }
                }
                else if (vlakken.Count > 1)
                {
                    sessie.Errors.Add(new DhKozijnError(
                        DhKozijnErrorEnum.Waarschuwing,
                        "Grid",
                        "Meerdere mogelijke gridvlakken gevonden bij het bijwerken van de koppeling met vulling " + ToepassingOmschrijving + ".",
                        "GeefGridVlak",
                        GetType().FullName,
                        this));
                }
            }
            // Fallback
            var randprofiel = vulling.Relatie.BevatRandprofielen[0];
            var randOppPt = ((DhGeBasisVlakPlat)(randprofiel.Basisvlak.Oppervlak.BasisVlak)).Oorsprong;
            var vlakken2 = grid.Vlakken.FindAll(c => c.Oorsprong.Afstand(randOppPt) < 100);
            if (vlakken2.Count == 1)
            {
                vlak = vlakken2[0];
                vulling.Basisvlak = vlak.TekenVlak;
            }
            else if (vlakken2.Count > 1)
            {
                sessie.Errors.Add(new DhKozijnError(
                    DhKozijnErrorEnum.Waarschuwing,
                    "Grid",
                    "Meerdere mogelijke gridvlakken gevonden bij het bijwerken van de koppeling met vulling " + ToepassingOmschrijving + ".",
                    "GeefGridVlak",
                    GetType().FullName,
                    this));
            }
            // Returns null when the fallback finds no cell or several; a cell found by the
            // fallback also rebinds Basisvlak.
            return vlak;
        }

        /// <summary>
        /// Cuts every divided part and every own profile with the line, and merges the pieces. The
        /// merged result sets the Eigen bounds for the cut direction. After that, the single inner
        /// placement is merged in, only when the fill is not divided, and the plain bounds are
        /// recomputed to include it. Returns null when no pieces were collected.
        /// </summary>
        public override DhGeGeometrie GeefSnede(DhGePolylijn snedelijn)
        {
            DhGeGeometrie geometrie = null;
            var tussenGeoms = new List<DhGeGeometrie>();
            if (IsVerdeeld)
            {
                foreach (var innerPlaatsing in InnerVullingPlaatsingen)
                {
                    tussenGeoms.Add(innerPlaatsing.GeefSnede(snedelijn));
                }
            }

            foreach (var profielPlaatsing in GeefProfielen())
            {
                var profielOmtrek = profielPlaatsing.GeefSnede(snedelijn);
                if (profielOmtrek != null)
                {
                    tussenGeoms.Add(profielOmtrek);
                }
            }
            if (tussenGeoms.Count > 0)
            {
                geometrie = DhKozijnGeometrieHelper.GeometrieSamenVoegen(tussenGeoms);
                DhGeRichting dr = snedelijn.GeefStartRichting();
                dr.Normaliseer();
                // The cut counts as horizontal only when the x of the normalised start direction
                // is greater than PuntTolerantie. Example: a direction of (1,0) is horizontal,
                // while (0,1) and (-1,0) take the vertical branch.
                bool horRichting = dr.x > DhGePunt.PuntTolerantie;
                if (horRichting)
                {
                    mSnedeBoundsHorEigen = DhKozijnGeometrieHelper.BepaalBoundingBox(geometrie, SnedeType.SnedeNaarRechts);
                    mSnedeBoundsHor = mSnedeBoundsHorEigen;
                }
                else
                {
                    mSnedeBoundsVerEigen = DhKozijnGeometrieHelper.BepaalBoundingBox(geometrie, SnedeType.SnedeNaarLinks);
                    mSnedeBoundsVer = mSnedeBoundsVerEigen;
                }
                if (InnerVullingPlaatsing != null && !IsVerdeeld)
                {
                    tussenGeoms.Clear();
                    tussenGeoms.Add(geometrie);
                    tussenGeoms.Add(InnerVullingPlaatsing.GeefSnede(snedelijn));
                    geometrie = DhKozijnGeometrieHelper.GeometrieSamenVoegen(tussenGeoms);

                    if (horRichting)
                    {
                        mSnedeBoundsHor = DhKozijnGeometrieHelper.BepaalBoundingBox(geometrie, SnedeType.SnedeNaarRechts);
                    }
                    else
                    {
                        mSnedeBoundsVer = DhKozijnGeometrieHelper.BepaalBoundingBox(geometrie, SnedeType.SnedeNaarLinks);
                    }
                }
                // Rotation symbols are drawn on horizontal cuts of every placement except vast
                // ones, using the merged geometry, which includes any single inner placement.
                if (horRichting && !(this is DhKozijnVullingVastPlaatsing))
                {
                    TekenDraairichting(geometrie);
                }
            }

            return geometrie;
        }

        /// <summary>
        /// Bepaalt de sponningmaat van de vulling op basis van de randprofielen
        /// </summary>
        /// <returns>De sponningmaat van de vulling als LightWeightPolygon</returns>
        public DhGePolygoon GeefSponningMaat()
        {
            // Needs the relation for its edge profiles; returns null without one.
            if (Relatie != null)
            {
                return DhKozijnGeometrieHelper.BepaalSponningPolygoon(Relatie.BevatRandprofielen, this);
            }

            return null;
        }

        public virtual DhGePolygoon GeefContourmaat()
        {
            throw new DhKozijnException("Geef contourmaat niet geimplementeerd.");
        }

        public virtual DhKozijnBasisObject GeefDiepsteVullingElement()
        {
            throw new DhKozijnException("GeefInbouwElement niet geimplementeerd.");
        }

        /// <summary>
        /// Haalt de pasvorm van de de vulling waarmee hij op het randprofiel aansluit
        /// </summary>
        /// <param name="segment">Het segment waar we naar de pasvorm zoeken</param>
        /// <remarks>Het segmenttype bepaalt welke pasvorm van het profiel we gebruiken</remarks>
        /// <returns>De pasvorm als DhKozijnPasvorm</returns>
        public virtual DhKozijnPasvorm GeefPasvorm(DhGeSegment segment)
        {
            throw new DhKozijnException("Geef pasvorm niet geimplementeerd.");
        }

        /// <summary>
        /// Geometrie, GeefSnede and Verschaal all call this, so a concrete subclass must override
        /// it; the base throws DhKozijnException.
        /// </summary>
        public virtual List<DhKozijnProfielPlaatsing> GeefProfielen()
        {
            throw new DhKozijnException("Geef profielen niet geimplementeerd.");
        }

        public virtual bool HeeftProfielPlaatsing(DhKozijnProfielPlaatsing profiel)
        {
            throw new DhKozijnException("Heeft profiel plaatsing niet geimplementeerd.");
        }

        public override void Herteken()
        {
            // Redraws the base first, then the single inner placement and each placement in the
            // list, and finally empties Tochtprofielen. Any Tochtprofielen have to be placed again
            // after a redraw.
            base.Herteken();
            if (InnerVullingPlaatsing != null)
            {
                InnerVullingPlaatsing.Herteken();
            }
            if (InnerVullingPlaatsingen != null)
            {
                InnerVullingPlaatsingen.ForEach(c => c.Herteken());
            }
            mTochtprofielen.Clear();
        }

        public virtual bool Lees(DhInstantie vulling, DhInstantiesModel project, DhGe2DElement basisvlak, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            throw new DhKozijnException("Lees niet geimplementeerd");
        }

        /// <summary>Maakt de vullingbuitenkant op basis van de opbouw en het basisvlak</summary>
        /// <remarks>Het buitenkant vlak zelf is het vlak waar de spekrepeling omheen wordt getekend</remarks>
        /// <param name="randprofielen">De randprofielen van het basisvlak</param>
        protected void MaakBuitenkant(List<DhKozijnProfielPlaatsing> randprofielen)
        {
            // Redraws first, which also empties Tochtprofielen. If a dagmaat polygon can be made
            // from Basisvlak and the edge profiles, it is cached and TekenVlak is built from it in
            // the current Tekenstijl.
            Herteken();
            if (DhKozijnGeometrieHelper.MaakVlakDagmaat(Basisvlak, randprofielen, out DhGePolygoon dgmtPoly))
            {
                mDagmaat = dgmtPoly;
                TekenVlak = DhKozijnGeometrieHelper.MaakVlak(dgmtPoly, Tekenstijl);
            }
            else
            {
                // Otherwise, edge profiles that lie together are aligned and the build is tried
                // once more. For each profile, every profile whose segment lies within 100 of its
                // segment midpoint joins its group. A group of two or more picks a reference: the
                // narrowest tussenplaatsing by ProfielSet.Breedte, or the first group member when
                // none is a tussenplaatsing. Every other member gets offsets against that
                // reference. If no group needed offsets, or the second try also fails, Dagmaat and
                // TekenVlak keep their earlier values.
                bool verschaald = false;
                foreach (var drp in randprofielen)
                {
                    var ptc = drp.Segment.GeefTussenPunt();
                    var aanliggendeRanden = randprofielen.Where(c => c.Segment.BepaalAfstand(ptc) < 100).ToList();
                    if (aanliggendeRanden.Count > 1)
                    {
                        var ofsttRand = aanliggendeRanden.Find(c => c.IsTussenPlaatsing);
                        var tussenProfielen = aanliggendeRanden.FindAll(c => c.IsTussenPlaatsing);
                        if (tussenProfielen.Any())
                        {
                            ofsttRand = tussenProfielen.Count > 1 ? tussenProfielen.Find(c => c.ProfielSet.Breedte == tussenProfielen.Min(x => x.ProfielSet.Breedte)) : tussenProfielen[0];
                        }
                        else
                        {
                            ofsttRand = aanliggendeRanden[0];
                        }

                        foreach (var rndPro in aanliggendeRanden)
                        {
                            if (rndPro != ofsttRand)
                            {
                                var isBuiten = false;
                                // Anchor heights come from PasvormB when the profile runs
                                // counter-clockwise relative to this placement and from PasvormA
                                // otherwise, for the reference and the member alike. Example: a
                                // reference anchor y of 20 and a member anchor y of 12 give an
                                // Offset of 8.
                                var bovenKant = ofsttRand.ProfielSet.PasvormA.Ankerpunt.y;
                                if (ofsttRand.IsTegenDeKlok(this))
                                {
                                    bovenKant = ofsttRand.ProfielSet.PasvormB.Ankerpunt.y;
                                }

                                double ofsDalend = bovenKant - rndPro.ProfielSet.PasvormA.Ankerpunt.y;
                                if (rndPro.IsTegenDeKlok(this))
                                {
                                    ofsDalend = bovenKant - rndPro.ProfielSet.PasvormB.Ankerpunt.y;
                                }
                                // With isBuiten false, the offsets are applied as computed rather
                                // than negated.
                                rndPro.Uitlijning.Offset = isBuiten ? -ofsDalend : ofsDalend;

                                // The schematic offset is half the width difference. Example: a
                                // reference width of 80 and a member width of 60 give 40 - 30 =
                                // 10.
                                double ofsSchem = ofsttRand.ProfielSet.Breedte / 2 - rndPro.ProfielSet.Breedte / 2;

                                rndPro.Uitlijning.OffsetSchematisch = isBuiten ? -ofsSchem : ofsSchem;

                                verschaald = true;
                            }
                        }
                    }
                }

                if (verschaald)
                {
                    // The offsets changed the profiles, so the dagmaat is built once more; the
                    // Dagmaat setter replaces the cache just as the first branch does.
                    if (DhKozijnGeometrieHelper.MaakVlakDagmaat(Basisvlak, randprofielen, out dgmtPoly))
                    {
                        Dagmaat = dgmtPoly;
                        TekenVlak = DhKozijnGeometrieHelper.MaakVlak(dgmtPoly, Tekenstijl);
                    }
                }
            }
        }

        /// <summary>Plaatst de inbouwelementen in de vulling</summary>
        /// <param name="randprofielen">Welke profielen de vulling begrenzen</param>
        /// <remarks>Het inbouwelement is het element waar het geheel uit bestaat dus bijv. dubbelglas, triple glas,...</remarks>
        /// <param name="inbouwElementDikte">> 0 forceer een dikte; = 0 gebruik default uit het project ("standaarddik paneel" that is); null gebruik glasdikte</param>
        protected virtual void MaakPlaatsing(List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
        {
        }

        /// <summary>Maakt de visuele representatie van de plaatsing van het beglazingsysteem op basis van de randprofielen</summary>
        /// <param name="randprofielen">De profielen die de sponning vormen waar het beglazingssysteem in zit</param>
        /// <param name="voorkeur">De voorkeur in gebruik van de set waar het bglazingsysteem in kan zitten</param>
        /// <param name="inbouwElementType">Het inbouwelement dat moet worden gebruikt of Onbekend wanneer de VullingEngine het mag kiezen.</param>
        /// <param name="inbouwElementDikte">> 0 forceer een dikte; = 0 gebruik default uit het project ("standaarddik paneel" that is); null gebruik glasdikte</param>
        protected virtual void MaakPlaatsing(List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnProfielSet voorkeur, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
        {
        }

        public override DhGeElement ModelLocatie()
        {
            // Wraps the Buitenkant computed at this call in a new 2D element; nothing is cached.
            return new DhGe2DElement(new DhGeOppervlak(Buitenkant));
        }

        /// <summary>
        /// Writes computed values to the project instance under fixed property ids. These are: the
        /// grid cell location when a cell is found; the area and perimeter, rounded to two
        /// decimals; an angle for draai and rekkende rechthoek placements; and daylight and contour
        /// data that depend on the type. Reading Oppervlakte here also refreshes
        /// OppervlakteStatisch.
        /// </summary>
        internal override void OpslaanEigenschappen(DhInstantie projectInstantie)
        {
            var gridVlak = GeefGridvlak();
            if (gridVlak != null)
            {
                DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("5b809369-9080-4cf8-bfbf-355516590940"), gridVlak.Locatie);
            }

            DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("0266bff1-5ffb-4316-9113-2789536bd27b"), Math.Round(Oppervlakte, 2));

            DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("76343073-03d2-472d-81c7-8a8381ec073e"), Math.Round(omtrekVulling, 2));

            if (this is DhKozijnVullingDraaiPlaatsing)
            {
                double hoek = 0;
                // Draai fills of kind Raam get 60 and every other draai kind gets 90; rekkende
                // rechthoek fills always get 90.
                if ((Vulling as DhKozijnVullingDraai).Soort == DhKozijnVullingDraaiSoortEnum.Raam)
                {
                    hoek = 60;
                }
                else
                {
                    hoek = 90;
                }

                DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("3909b00b-74c9-4fbb-8179-65b1bbf72c18"), Math.Round(hoek, 2), false);
            }
            else if (this is DhKozijnVullingRekkendeRechthoekPlaatsing)
            {
                double hoek = 90;
                DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("3909b00b-74c9-4fbb-8179-65b1bbf72c18"), Math.Round(hoek, 2), false);
            }

            if (this is DhKozijnVullingVastPlaatsing vullingVast)
            {
                // The daylight area is written only when the vast fill's inbouw element is
                // transparent.
                if (vullingVast.InbouwElement.IsDoorzichtig)
                {
                    DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("94bb62f7-3c5e-4610-a600-880d3d199151"), Math.Round(DaglichtOppervlak, 2));
                }

                var cm = GeefContourmaat();
                if (cm != null)
                {
                    double bBox = cm.BoundingBox.Lengte;
                    double hBox = cm.BoundingBox.Hoogte;
                    // The contour width (bounding Lengte) and height (Hoogte) are rounded to whole
                    // numbers and written as breedte and lengte on each linked instance whose
                    // opbouw name contains vullingen. The OppervlakteM2 value, rounded to two
                    // decimals, and the glazing system's SponningNaam are written with them.
                    var eigenschappen = GeefInstantielijstMet(projectInstantie, "vullingen");
                    foreach (var eig in eigenschappen)
                    {
                        DhKozijnInstantieManager.ZetEigenschapWaarde(eig, "breedte", Math.Round(bBox, 0));
                        DhKozijnInstantieManager.ZetEigenschapWaarde(eig, "lengte", Math.Round(hBox, 0));
                        DhKozijnInstantieManager.ZetEigenschapWaarde(eig, "oppervlakte", Math.Round(cm.OppervlakteM2(), 2));
                        string montageZijde = vullingVast.Beglazingsysteem.SponningNaam;
                        DhKozijnInstantieManager.ZetEigenschapWaarde(eig, "montagezijde", montageZijde);
                    }
                }
            }
            else if (this is DhKozijnVullingRekkendeRechthoekPlaatsing)
            {
                if (this is DhKozijnVullingRekkendeRechthoekPlaatsing vullingRecht)
                {
                    // Unlike the other values, this one is divided by 1,000,000 but not rounded.
                    // Example: 1,500,000 gives 1.5.
                    double daglicht = vullingRecht.DaglichtOppervlak / 1000000;
                    DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, new Guid("578c90ba-74ff-46b2-88d3-b2c3e201c748"), daglicht);
                }
            }
        }

        /// <summary>
        /// Goes through the opbouw items whose name contains the search term, ignoring case, and
        /// collects the instance that each one's first relation points to. Items with no relations,
        /// or whose target is not a DhInstantie, are skipped. Example: the term "vullingen" matches
        /// an item named "Vullingen boven".
        /// </summary>
        private List<DhInstantie> GeefInstantielijstMet(DhInstantie projectInstantie, string zoekterm)
        {
            var instantielijst = new List<DhInstantie>();
            var opbouwItems = projectInstantie.GeefOpbouwItems();
            foreach (DhItemOpbouw opbouw in opbouwItems)
            {
                if (opbouw != null && opbouw.Naam.ToLower().Contains(zoekterm.ToLower()))
                {
                    var relatie = opbouw.Relatie;
                    if (relatie?.Count > 0)
                    {
                        var inst = (projectInstantie.Model[relatie[0]] as DhInstantie);
                        if (inst != null)
                        {
                            instantielijst.Add(inst);
                        }
                    }
                }
            }
            return instantielijst;
        }

        /// <summary>
        /// The base places nothing, so Tochtprofielen stays empty unless an override fills it.
        /// </summary>
        public virtual void PlaatsTochtprofielen()
        {
        }

        /// <summary>
        /// A divided fill passes the same geometry to each inner part that is not vast, so each
        /// movable part draws its own symbol. An undivided fill draws only when the geometry has a
        /// SnedeNaarRechts section. It then draws the rotation symbol from BewegingsKarakteristiek
        /// within the Eigen horizontal bounds, with the flag set to true for draai or rekkende
        /// rechthoek fills of kind Deur. It also draws the TekenBwSymbool symbol when the frame's
        /// HeeftEisBrandwerend is set.
        /// </summary>
        internal virtual void TekenDraairichting(DhGeGeometrie geometrie)
        {
            if (IsVerdeeld)
            {
                foreach (var plaatsing in InnerVullingPlaatsingen)
                {
                    if (!(plaatsing is DhKozijnVullingVastPlaatsing))
                    {
                        plaatsing.TekenDraairichting(geometrie);
                    }
                }
            }
            else
            {
                if (geometrie.Snedes[SnedeType.SnedeNaarRechts] != null)
                {
                    var isLuchtdicht = false;
                    if (Vulling is DhKozijnVullingDraai vul)
                    {
                        isLuchtdicht = vul.Soort == DhKozijnVullingDraaiSoortEnum.Deur;
                    }
                    else if (Vulling is DhKozijnVullingRekkendeRechthoek vul2)
                    {
                        isLuchtdicht = vul2.Soort == DhKozijnVullingDraaiSoortEnum.Deur;
                    }
                    DhKozijnDraaiRichtingen.TekenDraaiRichting(
                        SnedeType.SnedeNaarRechts,
                        geometrie,
                        geometrie.Snedes[SnedeType.SnedeNaarRechts],
                        BoundingBoxSnedeHorizontaalEigen, BewegingsKarakteristiek, isLuchtdicht);

                    if (DhKozijnSessieFactory.Huidig().Kozijn.HeeftEisBrandwerend)
                    {
                        DhKozijnSymboolVeiligheid.TekenBwSymbool(
                            geometrie,
                            geometrie.Snedes[SnedeType.SnedeNaarRechts],
                            BoundingBoxSnedeHorizontaalEigen,
                            BewegingsKarakteristiek);
                    }
                }
            }
        }

        internal virtual bool Verdeel(int horizontaal, int verticaal, DhKozijnVullingKeuzeItem vulling = null)
        {
            throw new DhKozijnException("Verdeel methode van vullingplaatsing niet geimplementeerd.");
        }

        /// <summary>
        /// Verdeelt de vulling op basis van meegegeven aantal horizontaal & verticaal met een bepaald profiel
        /// </summary>
        /// <param name="horizontaal">hoeveel verdelingen horizontaal er moeten plaatsvinden</param>
        /// <param name="verticaal">hoeveel verdelingen verticaal er moeten plaatsvinden</param>
        /// <param name="verdeelprofiel">profiel waarmee de verdeling er plaats moet vinden</param>
        /// <returns></returns>
        internal virtual bool Verdeel(int horizontaal, int verticaal, DhKozijnProfiel verdeelprofiel, DhKozijnVullingKeuzeItem vulling)
        {
            throw new DhKozijnException("Verdeel methode van vullingplaatsing niet geimplementeerd.");
        }

        /// <summary>
        /// Replaces the reference plane, then rebuilds everything from it through Verschaal().
        /// </summary>
        public void Verschaal(DhGe2DElement basisvlak)
        {
            Basisvlak = basisvlak;

            Verschaal();
        }

        //; als de gridvlakken weer veranderen tijdens het verschalen gaat het hartstikke fout
        public virtual void Verschaal()
        {
            // Rebuilds from the relation's edge profiles in this order: outline and dagmaat, then
            // the subclass placement through the overload without a preference, then a redraw of
            // each profile and finally of this placement. Without a relation, a warning is logged
            // and the method returns before changing anything.
            var sessie = DhKozijnSessieFactory.Huidig();
            sessie.Errors.Trace("** Verschaal(2) = vullingvastplaatsing: " + ToepassingOmschrijving + " ");
            if (Relatie == null)
            {
                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Relatie tabel", "Relatie van " + ToepassingOmschrijving + " item " + ToepassingOmschrijving + " heeft geen waarde", "GeefBasisVlak", GetType().FullName, this));
                return;
            }
            var randprofielen = Relatie.BevatRandprofielen;
            MaakBuitenkant(randprofielen);
            MaakPlaatsing(randprofielen);
            var profielPlaatsingen = GeefProfielen();
            for (int i = 0; i < profielPlaatsingen.Count; i++)
            {
                profielPlaatsingen[i].Herteken();
            }
            // Redrawing last empties Tochtprofielen once more.
            Herteken();
        }

        internal virtual bool VervangPlaatsing(DhGeSegment segment, DhKozijnProfielSet nieuwprofiel, List<DhKozijnProfielSet> nieuweVarianten, DhKozijnPlaatsingStatusEnum plaatsStatus, DhKozijnVervangMethodeProfiel methode, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen, out List<DhKozijnProfielPlaatsing> overslaan)
        {
            throw new DhKozijnException("Vervang plaatsing niet geimplementeerd.");
        }

        internal virtual bool VervangPlaatsing(DhKozijnProfielPlaatsing oudeplaatsing, DhKozijnProfielSet nieuwprofiel, List<DhKozijnProfielSet> nieuweVarianten, DhKozijnPlaatsingStatusEnum plaatsStatus, DhKozijnVervangMethodeProfiel methode, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen, out List<DhKozijnProfielPlaatsing> overslaan)
        {
            throw new DhKozijnException("Vervang plaatsing niet geimplementeerd.");
        }

        /// <summary>
        /// Verwijderd de verdeling
        /// </summary>
        /// <returns>True wanneer er plaatsingen zijn verwijderd</returns>
        public virtual bool VerwijderVerdeling()
        {
            // Removes each inner placement from the view's relations, collects what the relations
            // report for removal, then empties the list. Returns true only when at least one
            // related placement was reported for removal.
            DhKozijnPlaatsingRelaties relaties = DhKozijnSessieFactory.Huidig().Aanzicht.Relaties;
            List<DhKozijnPlaatsing> profielPlaatsingen = new List<DhKozijnPlaatsing>();
            List<DhKozijnPlaatsing> overslaan = new List<DhKozijnPlaatsing>();

            foreach (var plaatsing in InnerVullingPlaatsingen)
            {
                relaties.Remove(plaatsing, out List<DhKozijnPlaatsing> LijstTeVerwijderen, out List<DhKozijnPlaatsing> LijstTeHandhaven);
                profielPlaatsingen.AddRange(LijstTeVerwijderen);
                overslaan.AddRange(LijstTeHandhaven);
            }

            InnerVullingPlaatsingen.Clear();

            return profielPlaatsingen.Count > 0;
        }

        #endregion Public methods

        #region Internal methods

        /// <summary>Sla de vulling op in de XML definitie</summary>
        /// <param name="ParentNode">Het ouderelement</param>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Writes a node named after mKlasseNaam holding the version, the movement index and
            // the Virtueel flag, plus a VullingDefinitie child that stays empty without a Vulling.
            // It then writes each plane, inner placement and MaatInfo that is set. Width and
            // height ranges are written in every case; the division size only when IsVerdeeld.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, mKlasseVersie);
            DhXml.XmlWriteAttribute(Node, nameof(BewegingsKarakteristiek), mBewegingsKarakteristiek.Index());
            DhXml.XmlWriteAttribute(Node, "Virtueel", mIsVirtueel);
            XmlElement n = DhXml.XmlCreateElement(Node, "VullingDefinitie");
            if (Vulling != null)
            {
                Vulling.XmlWrite(n);
            }
            if (Basisvlak != null)
            {
                FrameXml.XmlWrite(Node, Basisvlak, "Basisvlak");
            }
            if (TekenVlak != null)
            {
                FrameXml.XmlWrite(Node, TekenVlak, "Tekenvlak");
            }
            if (InbouwmaatVlak != null)
            {
                FrameXml.XmlWrite(Node, InbouwmaatVlak, "Inbouwmaatvlak");
            }
            if (TekenVlak != null && TekenvlakBuitenkant != null)
            {
                FrameXml.XmlWrite(Node, TekenvlakBuitenkant, "TekenvlakBuitenkant");
            }
            if (InnerVullingPlaatsing != null)
            {
                // The single inner placement goes under Innervulling and the list under
                // Innervullingen; each entry is written by its own XmlWrite.
                var innerNode = DhXml.XmlCreateElement(Node, "Innervulling");
                InnerVullingPlaatsing.XmlWrite(innerNode);
            }
            if (InnerVullingPlaatsingen.Count > 0)
            {
                var innerNode = DhXml.XmlCreateElement(Node, "Innervullingen");
                foreach (var plateInfo in InnerVullingPlaatsingen)
                {
                    plateInfo.XmlWrite(innerNode);
                }
            }
            if (MaatInfo != null)
            {
                XmlElement mi = DhXml.XmlCreateElement(Node, "Maatinfo");
                MaatInfo.XmlWrite(mi);
            }
            if (Instantie != null)
            {
                FrameXml.XmlWriteInstantie(Node, Instantie);
            }
            FrameXml.XmlWrite(Node, BreedteBeperking, "BreedteBeperking");
            FrameXml.XmlWrite(Node, HoogteBeperking, "HoogteBeperking");
            if (IsVerdeeld)
            {
                FrameXml.XmlWrite(Node, mVerdeling, "Verdeling");
            }
        }

        /// <summary>Lees de vulling uit de XML definitie</summary>
        /// <param name="ParentNode">De XML knoop waarvan het eigen element een kind is waaruit de instantie wordt gelezen</param>
        internal override void XmlRead(XmlNode ParentNode)
        {
            // Reads from the given node itself, not from a child: the integer movement kind cast
            // back to the enum, then Virtueel, the instance, the planes and MaatInfo. Tekenstijl
            // is set before TekenVlak is read so the plane can take its style id, and the
            // Tekenvlak element must be present because the style is assigned to it straight away.
            mBewegingsKarakteristiek = (DhKozijnVullingDraaiRichtingEnum)DhXml.XmlReadInt(ParentNode, nameof(BewegingsKarakteristiek), mKlasseNaam);
            mIsVirtueel = DhXml.XmlReadBool(ParentNode, "Virtueel", mKlasseNaam);
            mInstantie = FrameXml.XmlReadInstantie(ParentNode.SelectSingleNode("Instantie"));
            mBasisvlak = FrameXml.XmlRead2DElement(ParentNode, "Basisvlak");
            InbouwmaatVlak = FrameXml.XmlRead2DElement(ParentNode, "Inbouwmaatvlak");
            Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtVullingTransparant;
            mTekenvlak = FrameXml.XmlRead2DElement(ParentNode, "Tekenvlak");
            mTekenvlak.StijlObjectId = Tekenstijl.ObjectId;
            mMaatInfo = new DhKozijnOpMaatMaakInfo(ParentNode.SelectSingleNode("Maatinfo"));

            if (ParentNode.SelectSingleNode("Innervullingen") != null)
            {
                // Each child of Innervullingen goes through the factory that works on node names,
                // so its element name must be one of the three subclass names.
                foreach (var node in ParentNode.SelectSingleNode("Innervullingen").ChildNodes.OfType<XmlNode>().ToList())
                {
                    var innerPlaaing = MaakVullingPlaatsing(node);
                    mInnerVullingPlaatsingen.Add(innerPlaaing);
                }
            }

            mBreedteBeperking = FrameXml.XmlReadBereik(ParentNode, "BreedteBeperking");
            mHoogteBeperking = FrameXml.XmlReadBereik(ParentNode, "HoogteBeperking");
            mVerdeling = FrameXml.XmlReadSize(ParentNode, "Verdeling");
            // A VullingDefinitie node with a first child is required. That child's element name
            // picks the definition class, and any other name leaves mVulling unset.
            XmlNode n = ParentNode.SelectSingleNode("VullingDefinitie");
            switch (n.FirstChild.Name)
            {
                case "TelroRix.DhKozijnVullingVast":
                    mVulling = DhKozijnVullingVast.XmlRead(n.FirstChild);
                    break;

                case "TelroRix.DhKozijnVullingDraai":
                    mVulling = DhKozijnVullingDraai.XmlRead(n.FirstChild);
                    break;

                case "TelroRix.DhKozijnVullingRekkendeRechthoek":
                    mVulling = DhKozijnVullingRekkendeRechthoek.XmlRead(n.FirstChild);
                    break;
            }
        }

        /// <summary>
        /// Update de plaatsingen ahv het grid
        /// </summary>
        /// <param name="grid">Het grid</param>
        internal void XmlUpdate(DhKozijnGrid grid)
        {
            // Rebinds Basisvlak to the drawing plane of the cell that GeefGridvlak() finds; when
            // no cell is found, the old plane stays.
            var gridVlak = GeefGridvlak();
            if (gridVlak != null)
            {
                mBasisvlak = gridVlak.TekenVlak;
            }
        }

        #endregion Internal methods

        public void ZetMaatInfo(DhKozijnOpMaatMaakInfo info)
        {
            // Goes through the MaatInfo setter, so the sizes are recalculated straight away.
            MaatInfo = info;
        }

        #region Private methods

        protected void BepaalDraaiLijnPunten()
        {
            // Always starts from a new polyline and fills it for the front view from TekenVlak's
            // bounds and the movement kind, so TekenVlak must be set.
            mDraaiLijnAanzicht = new DhGePolylijn();
            DhKozijnDraaiRichtingen.BerekenDraaiLijn(SnedeType.VoorAanzicht, TekenVlak.BoundingBox, mBewegingsKarakteristiek, mDraaiLijnAanzicht);
        }

        #endregion Private methods
    }
}
