/*
 * Wraps a model instance (DhInstantie) in an abstract base that other code reads for sizes, names,
 * geometry, marker positions and XML persistence. Each object keeps a source instance and a
 * working instance. The constructors copy the instance tree through the current session, while a
 * temporary copy shares the source object's working instance until MaakDefinitief gives it its own
 * copy. Width, depth, bounds, ranges and preview bitmaps are read from Guid-keyed items or from
 * DhKozijnGeometrieCache on first use and then kept in fields. Setters write back into the items
 * and call Ververs, which propagates values, reapplies filters and refreshes the cached geometry.
 * Marker placements from the cache are filtered by their markering text to find glazing points,
 * draught points and fit boxes.
 */
namespace TelroRix
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Xml;

    using CYMELIA;

    using LorsaLin;

    using DhDbData;
    using DhDbData.MemoryDb;

    using DhGebouwModel;

    using DhGeometrie;
    using DhGeometrie = global::DhGeometrie;

    using DhObject;

    using FenleRex;

    /// <summary>
    /// Dynamisch object voor kozijnproject.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public abstract class DhKozijnBasisObject
    {
        /// <summary>
        /// Used both as the XML element name written by XmlWrite and as the class name passed to
        /// every DhXml read in XmlRead, so changing it changes the stored format.
        /// </summary>
        private const String mKlasseNaam = "TelroRix.DhKozijnBasisObject";

        // Versie 1: VolgNummer opgeslagen.
        private const int mKlasseVersie = 2;    // Versie 2: IsDummy toegevoegd.

        /// <summary>
        /// Filled lazily by Bounds2D from the cached geometry. Nothing in this class clears it, so
        /// it keeps the first box computed.
        /// </summary>
        private DhGeBoundingBox mBounds2D;
        /// <summary>
        /// Set by the SpiegelX and SpiegelY setters. While it is true, Transformatie2D and
        /// Transformatie3D build a new transform on every read, and this class never sets it back
        /// to false.
        /// </summary>
        private Boolean mTransformatieOpnieuw;
        /// <summary>
        /// Working instance that items are read from and written to. For a temporary object it is
        /// the very same object as the source object's working instance.
        /// </summary>
        private DhInstantie mInstantie;
        /// <summary>
        /// Cached preview bitmaps for Snede and Aanzicht. Null means they are built on the next
        /// read, and their setters can put null back to force that.
        /// </summary>
        private Bitmap mSnede;
        private Bitmap mAanzicht;

        /// <summary>
        /// Mirror flags, part of Equals and GetHashCode and of the transforms. SpiegelY also swaps
        /// the left and right choice in GeefGlaszettingpunt and GeefPasvormPlaatsing, and SpiegelX
        /// enables the first step of AanzichtBreedte.
        /// </summary>
        private Boolean mSpiegelX;
        private Boolean mSpiegelY;

        /// <summary>
        /// Held transforms. They are rebuilt from the mirror flags when null or when
        /// mTransformatieOpnieuw is set.
        /// </summary>
        private DhGeTransformatie mTransformatie2D;
        private DhGeTransformatie mTransformatie3D;
        /// <summary>
        /// Null means the origin has not been moved (see IsOorsprongVerplaatst). Otherwise
        /// VerplaatsteOorsprongLokaal and GeefTochtplaatsingPunten convert this point into local
        /// section coordinates.
        /// </summary>
        private DhGePunt mVerplaatsteOorsprong;

        /// <summary>
        /// True only for objects made by the copy constructor with temp set. MaakDefinitief clears
        /// it once the object has its own instance copy.
        /// </summary>
        private Boolean mIsTijdelijk;
        /// <summary>
        /// Instance this object was modelled on. Equals, GetHashCode, Key and the variable fit-form
        /// check read it, and XmlWrite always stores it first.
        /// </summary>
        private DhInstantie mBronInstantie;
        /// <summary>
        /// Taken from the session in the two instance constructors and carried over unchanged by
        /// the copy constructor.
        /// </summary>
        private Int32 mCadcodeVolgnummer;
        /// <summary>
        /// -1 means not resolved yet; the VolgNummer getter replaces it on first read.
        /// </summary>
        private Int32 mVolgNummer = -1;

        /// <summary>
        /// Persisted since class version 2; XmlRead only reads it back from files of that version
        /// or later.
        /// </summary>
        private Boolean mIsDummy;

        /// <summary>
        /// Range caches, where null means not yet looked up. Once filled they hold either the
        /// item's own range object or a new empty one, and nothing in this class resets them.
        /// </summary>
        private DhBereik mVarBreedte;
        private DhBereik mVarHoogte;

        private DhBereikLijst mVarBreedteDef;
        private DhBereikLijst mVarHoogteDef;

        /// <summary>
        /// Null means not computed yet. The getters fill them once. The setters overwrite them only
        /// when they actually write an item.
        /// </summary>
        private Double? mBreedteCache;
        private Double? mDiepteCache;

        /// <summary>
        /// Voor optimalisatie van geometrie, deze variabelen staan in deze klasse om te voorkomen dat DhKozijnProfiel nog een variabele krijgt.
        /// </summary>
        protected Boolean mGeometrieGeoptimaliseerd = false;

        /// <summary>
        /// Geeft aan of de geometrie wordt geoptimileerd.
        /// </summary>
        protected Boolean mGeometrieOptimalisatieBezig = false;

        /// <summary>
        /// Uitvoering van dit object is specifiek voor de toepassing ervan.
        /// </summary>
        private String mUitvoering = String.Empty;

        /// <summary>
        /// Maakt een kopie van dit object.
        /// </summary>
        public abstract DhKozijnBasisObject Copy();

        /// <summary>
        /// Maakt een kopie van dit object, eventueel als tijdelijk object.
        /// </summary>
        public abstract DhKozijnBasisObject Copy(Boolean tijdelijk);

        /// <summary>
        /// Called when [constructing].
        /// </summary>
        /// <param name="instantie">De instantie waar dit object op gemodelleerd is.</param>
        protected DhKozijnBasisObject(DhInstantie instantie)
        {
            mBronInstantie = instantie;
            // The session is fetched once and used both for the tree copy and for drawing the next
            // cadcode sequence number.
            var sessie = DhKozijnSessieFactory.Huidig();
            mInstantie = sessie.KozijnModel.KopieerInstantieBoom(instantie);
            // Both fields end up referring to the object returned by KopieerInstantieBoom, not to
            // the passed instance.
            mBronInstantie = mInstantie;
            this.mCadcodeVolgnummer = sessie.GeefCadcodeVolgnummer();
        }

        /// <summary>
        /// Gives the same result as the single-argument constructor: source and working instance
        /// are both the tree returned by the session's KopieerInstantieBoom, and a new cadcode
        /// sequence number is drawn.
        /// </summary>
        protected DhKozijnBasisObject(DhInstantie instantie, DhInstantiesModel project)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            DhInstantie kopieInstantie = sessie.KozijnModel.KopieerInstantieBoom(instantie);
            mBronInstantie = kopieInstantie;
            mInstantie = kopieInstantie;
            this.mCadcodeVolgnummer = sessie.GeefCadcodeVolgnummer();
        }

        /// <summary>
        /// Copy constructor. With temp set, the new object uses the source's working instance as
        /// both its source and working instance and is marked temporary, so item edits through it
        /// land in that same shared object until MaakDefinitief runs. Otherwise it keeps the
        /// source's source instance and gets its own tree copied from the source's working
        /// instance.
        /// </summary>
        protected DhKozijnBasisObject(DhKozijnBasisObject bron, Boolean temp)
        {
            mBronInstantie = bron.mBronInstantie;
            if (temp)
            {
                mIsTijdelijk = true;
                mBronInstantie = bron.mInstantie;
                mInstantie = bron.mInstantie;
            }
            else
            {
                // If the source has no working instance, mInstantie stays null here. The first
                // Instantie read then calls MaakDefinitief, which copies from the inherited source
                // instance.
                if (bron.mInstantie != null)
                {
                    mInstantie = DhKozijnSessieFactory.Huidig().KozijnModel.KopieerInstantieBoom(bron.mInstantie);
                }
            }

            // Mirror flags, moved origin and cadcode number are carried over. The width, depth,
            // bounds, range and bitmap caches, the sequence number and IsDummy are not, so the
            // caches and the sequence number are rebuilt from the instance on first read.
            mSpiegelX = bron.mSpiegelX;
            mSpiegelY = bron.mSpiegelY;
            mVerplaatsteOorsprong = bron.mVerplaatsteOorsprong;

            this.mCadcodeVolgnummer = bron.mCadcodeVolgnummer;

            if (bron.mTransformatie2D != null)
            {
                mTransformatie2D = bron.mTransformatie2D;
            }

            if (bron.mTransformatie3D != null)
            {
                mTransformatie3D = bron.mTransformatie3D;
            }

            OpnieuwBerekenen();
        }

        /// <summary>
        /// Leaves every field at its default, so Instantie and BronInstantie stay null until
        /// something such as XmlRead assigns them.
        /// </summary>
        protected DhKozijnBasisObject()
        {
        }

        internal int AantalSponningVakken
        {
            get
            {
                // Counts the marker boxes whose markering target contains sponning; zero when the
                // geometry has none.
                List<DhGeModelPlaatsing> sponningen = this.GeefPasvormSponning();
                return sponningen.Count;
            }
        }

        /// <summary>
        /// Dit object eventueel aanpassen als het aangeleverd wordt als spiegeling.
        /// </summary>
        public Double AanzichtBreedte
        {
            get
            {
                // A mirrored part uses the internal view width first, but only when that value is
                // set. Otherwise it falls through to the next step.
                Double breedte = -1;
                if (SpiegelX && this.Instantie.Items[new Guid("7e15e159-742a-402e-80a5-af507b62f8d3")]?.Waarde != null)
                {
                    breedte = AanzichtBreedteIntern;
                }

                if (breedte < 0)
                {
                    DhItem item = this.Instantie.Items[new Guid("b16f90cd-94d7-41a8-98bc-439e009cd8b9")];
                    if (item?.Waarde != null)
                    {
                        breedte = Convert.ToDouble(item.Waarde);
                    }
                }

                if (breedte < 0)
                {
                    breedte = Breedte;
                }

                return breedte;
            }
        }

        /// <summary>
        /// De interne aanzichtbreedte van dit object, 0 als deze niet is opgegeven.
        /// </summary>
        public Double AanzichtBreedteIntern
        {
            get
            {
                // Defaults to 0 rather than -1. AanzichtBreedte only calls this after checking
                // that the same item has a value, so a missing item never reaches it there.
                Double breedte = 0;

                var item = this.Instantie.Items[new Guid("7e15e159-742a-402e-80a5-af507b62f8d3")];
                if (item?.Waarde != null)
                {
                    breedte = Convert.ToDouble(item.Waarde);
                }

                return breedte;
            }
        }

        /// <summary>
        /// Breedte.
        /// </summary>
        public Double Breedte
        {
            get
            {
                // The first read decides the value and caches it, including -1 when no item value,
                // default or geometry is found. Later reads return the cached number even if the
                // item changes, unless the setter has written a new one.
                if (!mBreedteCache.HasValue)
                {
                    // Initialiseer de waarde van breedte met -1
                    Double breedte = -1;

                    // Probeer de waarde van de eigen breedte te halen
                    var item = this.Instantie.Items[new Guid("cab72e60-2f18-4622-8e7e-85728c15a306")];
                    if (item != null)
                    {
                        if (item.Waarde != null)
                        {
                            breedte = Convert.ToDouble(item.Waarde);
                        }
                        else if (item.DefaultWaarde != null)
                        {
                            breedte = Convert.ToDouble(item.DefaultWaarde);
                        }
                    }

                    // Als breedte nog steeds negatief is, bereken deze op basis van de 2D bounding box als er geometrie aanwezig is
                    if (breedte < 0 && this.HeeftGeometrie)
                    {
                        // The width takes the bounding box's Lengte, while Diepte below takes the
                        // box's Diepte.
                        breedte = this.Bounds2D.Lengte;
                    }

                    mBreedteCache = breedte;
                }

                return mBreedteCache.Value;
            }

            // Private, so within this class only Parametriseer changes the width. With variable
            // fit forms, the value goes to an item on the instance reached through the opbouw
            // item's first relation, not to this object's own width item. That path expects the
            // opbouw item to exist with at least one relation. Ververs runs in that branch even
            // when nothing was written, but in the other branch only when the item exists.
            private set
            {
                if (this.HeeftVariabelePasvormen)
                {
                    // Zet de waarde van eigenbreedte bij de onderliggende instantie
                    var itemOpbouw = this.Instantie.Items[new Guid("f9fef330-d859-492f-8d33-2455ff9024e9")] as DhItemOpbouw;
                    var breedte = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);
                    if (breedte != null)
                    {
                        var itemEigenBreedte = breedte.Items[new Guid("932dcb4c-d92e-4646-bb11-ded909a3c4e2")];
                        if (itemEigenBreedte != null)
                        {
                            itemEigenBreedte.Waarde = value;

                            // Pas ook de cache aan
                            mBreedteCache = value;
                        }
                    }

                    this.Ververs();
                }
                else
                {
                    var item = this.Instantie.Items[new Guid("cab72e60-2f18-4622-8e7e-85728c15a306")];
                    if (item != null)
                    {
                        item.Waarde = value;

                        // Pas ook de cache aan
                        mBreedteCache = value;

                        this.Ververs();
                    }
                }
            }
        }

        /// <summary>
        /// Unieke identificatie van dit profiel in een profiellijst.
        /// </summary>
        public Int32 VolgNummer
        {
            get
            {
                // On first read the number defaults to 99 and is then replaced by the source
                // instance's volgnummer item when that holds a Double. Convert.ToInt32 rounds to
                // the nearest integer with ties to even, so 3.6 becomes 4 and 2.5 becomes 2. A
                // value outside the Int32 range throws, is caught and leaves 99. Setting -1 makes
                // the next read resolve it again.
                if (mVolgNummer < 0)
                {
                    mVolgNummer = 99;

                    // Geef VolgNummer opgeslagen volgnummer terug als het er is
                    if (BronInstantie != null)
                    {
                        var itemvolgnummer = BronInstantie.Items["volgnummer"];
                        if (itemvolgnummer != null && itemvolgnummer.Waarde != null && itemvolgnummer.WaardeType == LorsaLin.eItemWaardeType.DhDouble)
                        {
                            try
                            {
                                mVolgNummer = Convert.ToInt32((Double)itemvolgnummer.Waarde);
                            }
                            catch (Exception)
                            {
                                // we moeten alleen het item uitlezen, volgnummer vangt zelf al af.
                            }
                        }
                    }
                }

                return mVolgNummer;
            }

            set
            {
                mVolgNummer = value;
            }
        }

        /// <summary>
        /// Read-only from outside; assigned by the constructors and by XmlRead.
        /// </summary>
        public DhInstantie BronInstantie
        {
            get
            {
                return mBronInstantie;
            }
        }

        /// <summary>
        /// Bounds.
        /// </summary>
        public DhGeBoundingBox Bounds2D
        {
            get
            {
                // Computed once for the Snedetype section of the cached geometry and then kept.
                // Breedte and Diepte fall back to its Lengte and Diepte.
                if (mBounds2D == null)
                {
                    mBounds2D = DhKozijnGeometrieHelper.BepaalBoundingBox(this.Geometrie, this.Snedetype);
                }

                return mBounds2D;
            }
        }

        internal Int32 CadcodeVolgnummer
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Diepte.
        /// </summary>
        public Double Diepte
        {
            get
            {
                // Same rules as Breedte, using the depth item: value, then default, then the
                // bounds' Diepte when geometry exists, else -1, all cached on first read.
                if (!this.mDiepteCache.HasValue)
                {
                    // Initialiseer de waarde van diepte met -1
                    Double diepte = -1;

                    // Probeer de waarde van de eigen diepte te halen
                    var item = this.Instantie.Items[new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b")];
                    if (item != null)
                    {
                        if (item.Waarde != null)
                        {
                            diepte = Convert.ToDouble(item.Waarde);
                        }
                        else if (item.DefaultWaarde != null)
                        {
                            diepte = Convert.ToDouble(item.DefaultWaarde);
                        }
                    }

                    // Als Diepte nog steeds negatief is, bereken deze op basis van de 2D bounding box als er geometrie aanwezig is
                    if (diepte < 0 && this.HeeftGeometrie)
                    {
                        diepte = this.Bounds2D.Diepte;
                    }

                    this.mDiepteCache = diepte;
                }

                return this.mDiepteCache.Value;
            }

            // Protected, so subclasses may set it too. It mirrors the Breedte setter: the variable
            // fit-form branch writes the depth item of the instance at the opbouw item's first
            // relation, which is also the item VariabeleHoogte reads its range from in that
            // branch.
            protected set
            {
                if (this.HeeftVariabelePasvormen)
                {
                    // Zet de waarde van eigendiepte bij de onderliggende instantie
                    var itemOpbouw = this.Instantie.Items[new Guid("f9fef330-d859-492f-8d33-2455ff9024e9")] as DhItemOpbouw;
                    var diepte = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);
                    if (diepte != null)
                    {
                        var itemEigenDiepte = diepte.Items[new Guid("2a8371f5-6450-4fa0-a208-feb20c55fec1")];
                        if (itemEigenDiepte != null)
                        {
                            itemEigenDiepte.Waarde = value;

                            // Pas ook de cache aan
                            this.mDiepteCache = value;
                        }
                    }

                    this.Ververs();
                }
                else
                {
                    var item = this.Instantie.Items[new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b")];
                    if (item != null)
                    {
                        item.Waarde = value;

                        // Pas ook de cache aan
                        this.mDiepteCache = value;
                        this.Ververs();
                    }
                }
            }
        }

        /// <summary>
        /// Each read asks DhKozijnGeometrieCache for this object; other members call it repeatedly
        /// instead of holding the result.
        /// </summary>
        public virtual DhGeGeometrie Geometrie
        {
            get
            {
                return DhKozijnGeometrieCache.GeefGeometrie(this);
            }
        }

        public virtual DhGeGeometrie ZaagGeometrie
        {
            get
            {
                return DhKozijnGeometrieCache.GeefZaagGeometrie(this);
            }
        }

        /// <summary>
        /// Returns the same cache call as ZaagGeometrie unless a subclass overrides it.
        /// </summary>
        public virtual DhGeGeometrie AlternatieveZaagGeometrie
        {
            get
            {
                return DhKozijnGeometrieCache.GeefZaagGeometrie(this);
            }
        }

        public virtual DhGeGeometrie GatZaagGeometrie
        {
            get
            {
                return DhKozijnGeometrieCache.GeefGatZaagGeometrie(this);
            }
        }

        /// <summary>
        /// Is er een interne aanzichtbreedte aan dit object toegekend?
        /// </summary>
        public Boolean HeeftAanzichtBreedteIntern
        {
            get
            {
                // Uses HeeftItem, so a default value alone already counts as present.
                return this.HeeftItem(new Guid("7e15e159-742a-402e-80a5-af507b62f8d3"));
            }
        }

        /// <summary>
        /// Determines whether this instance has afwijkende uitvoering.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance has afwijkende uitvoering; otherwise, <c>false</c>.
        /// </returns>
        public virtual Boolean HeeftAfwijkendeUitvoering
        {
            // Base answer is false; subclasses can override it.
            get { return false; }
        }

        /// <summary>
        /// Is er een eigen breedte aan dit object toegekend?
        /// </summary>
        public Boolean HeeftEigenBreedte
        {
            get
            {
                // Checks the same item Breedte reads first. True means Breedte takes the item's
                // value or default instead of the bounding-box fallback, unless that number is
                // negative.
                return this.HeeftItem(new Guid("cab72e60-2f18-4622-8e7e-85728c15a306"));
            }
        }

        /// <summary>
        /// Is er een eigen diepte aan dit object toegekend?
        /// </summary>
        public Boolean HeeftEigenDiepte
        {
            get
            {
                return this.HeeftItem(new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b"));
            }
        }

        /// <summary>
        /// Controleer of het kozijnobject geometrie heeft
        /// </summary>
        public Boolean HeeftGeometrie
        {
            get
            {
                // Breedte and Diepte only use their bounding-box fallback when this is true.
                return DhKozijnGeometrieCache.BestaatGeometrie(this);
            }
        }

        /// <summary>
        /// Instantie waar dit object op gemodelleerd is.
        /// </summary>
        public DhInstantie Instantie
        {
            get
            {
                // Only a null working instance triggers MaakDefinitief. A temporary object already
                // holds the shared instance, so reading this does not detach it; MaakDefinitief
                // must be called for that. When both instances are null the result is null.
                if (mInstantie == null)
                {
                    this.MaakDefinitief();
                }

                return mInstantie;
            }
        }

        public Boolean HeeftVariabeleBreedte
        {
            get
            {
                // Decided by IsGeldig on the cached range, which is a new empty DhBereik when no
                // item supplied one.
                Boolean heeft = false;

                if (this.VariabeleBreedte != null)
                {
                    heeft = this.VariabeleBreedte.IsGeldig();
                }

                return heeft;
            }
        }

        public Boolean HeeftVariabeleBreedteDefaults
        {
            get
            {
                // True only when the cached default list holds at least one value.
                Boolean heeft = false;

                if (this.VariabeleBreedteDefaults != null)
                {
                    heeft = this.VariabeleBreedteDefaults.Waarden.Count > 0;
                }

                return heeft;
            }
        }

        public Boolean HeeftVariabeleHoogte
        {
            get
            {
                Boolean heeft = false;

                if (this.VariabeleHoogte != null)
                {
                    heeft = this.VariabeleHoogte.IsGeldig();
                }

                return heeft;
            }
        }

        public Boolean HeeftVariabeleHoogteDefaults
        {
            get
            {
                Boolean heeft = false;

                if (this.VariabeleHoogteDefaults != null)
                {
                    heeft = this.VariabeleHoogteDefaults.Waarden.Count > 0;
                }

                return heeft;
            }
        }

        /// <summary>
        /// True when either the width or the height range is valid; Parametriseer checks the two
        /// separately.
        /// </summary>
        public Boolean HeeftVariabeleMaten
        {
            get
            {
                if (this.HeeftVariabeleBreedte)
                {
                    return true;
                }

                if (this.HeeftVariabeleHoogte)
                {
                    return true;
                }

                return false;
            }
        }

        internal Boolean HeeftVariabelePasvormen
        {
            get
            {
                // Looks at the source instance, not the working one, and is evaluated on every
                // call. Any exception while reading, such as from a null source instance, goes to
                // the session's error list and the answer becomes false. Many members choose
                // between the related instance and their own items on this answer, and Key adds
                // the name when it is true.
                Boolean heftVariabelePasvormen = false;

                try
                {
                    if (this.BronInstantie.Items[new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d")] != null)
                    {
                        heftVariabelePasvormen = true;
                    }
                }
                catch (Exception ex)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                }

                return heftVariabelePasvormen;
            }
        }

        /// <summary>
        /// Welke hoek oplossing gebruikt hij? Dit wordt gebruikt om te bepalen bij overeenkomstige hoeken hoe er verder mee om gegaan moet worden.
        /// </summary>
        internal DhKozijnHoekOplossingEnum HoekOplossing
        {
            get
            {
                // The value is turned into text and parsed as an Int32. A missing item or
                // unparsable text gives Standaard, so a double 1 (text 1) parses while text 1.5
                // does not. Any parsed integer is cast to the enum as it stands.
                var result = DhKozijnHoekOplossingEnum.Standaard;
                var item = this.Instantie.Items[new Guid("c280333e-dd5f-4cd2-9958-05428a97138d")];
                if (item?.Waarde != null)
                {
                    int hoekOplossingValue = 0;
                    if (Int32.TryParse(item.Waarde.ToString(), out hoekOplossingValue))
                    {
                        result = (DhKozijnHoekOplossingEnum)hoekOplossingValue;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a dummy.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a dummy; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsDummy
        {
            // This class only sets it through XmlRead; subclasses may set it through the protected
            // setter. XmlWrite stores it.
            get
            {
                return this.mIsDummy;
            }

            protected set
            {
                this.mIsDummy = value;
            }
        }

        internal Boolean IsGeoptimaliseerd
        {
            // Exposes the protected optimisation flag, which this class itself never changes after
            // its initial false.
            get
            {
                return this.mGeometrieGeoptimaliseerd;
            }
        }

        internal Boolean IsOorsprongVerplaatst
        {
            get
            {
                // True once a moved origin has been assigned; GeefTochtplaatsingPunten then shifts
                // each draught point by it.
                return this.mVerplaatsteOorsprong != null;
            }
        }

        internal Boolean IsTijdelijk
        {
            get
            {
                return this.mIsTijdelijk;
            }
        }

        /// <summary>
        /// Geef de kenmerknaam als het kozijnobject een afwijkend kenmerk heeft.
        /// </summary>
        public String KenmerkNaam
        {
            get
            {
                // The kenmerk name is used only when the instance has a language-rule name. It
                // takes the first relation of the Kenmerk item and looks it up in the instance's
                // model as a DhDeelObject, and any miss falls back to Naam.
                // BepaalNaamVariabeleAfmetingen clears that rule, after which this returns the
                // generated Naam.
                if (!string.IsNullOrEmpty(this.Instantie.NaamTaalRegel))
                {
                    var kenmerkItem = this.Instantie.Items["Kenmerk"] as DhItemDeelObject;
                    if (kenmerkItem != null && kenmerkItem.Relatie.Count > 0)
                    {
                        var kenmerkDeelObject = this.Instantie.Model[kenmerkItem.Relatie[0]] as DhDeelObject;
                        if (kenmerkDeelObject != null)
                        {
                            return kenmerkDeelObject.Naam;
                        }
                    }
                }

                return this.Naam;
            }
        }

        /// <summary>
        /// Gets the Key waarde op basis van de ID van BronInstantie, waardoor opbouw soortgelijken als gelijk aanmerkt worden
        /// tenzij de type opbouw afhankelijke maten is(zoals 'Lichtopeningsbreedte').
        /// </summary>
        public String Key
        {
            get
            {
                // A fixed part gives just the source ObjectId. A part with variable fit forms
                // gives the ObjectId, a separator and its Naam, so two such parts from one source
                // with different generated names get different keys.
                var result = this.BronInstantie.ObjectId.ToString();

                if (HeeftVariabelePasvormen)
                {
                    result = result + " | " + Naam;
                }

                return result;
            }
        }

        internal List<DhGeModelPlaatsing> MarkeerPunten
        {
            get
            {
                // Each read fetches the placements from the geometry cache and applies
                // Transformatie2D to each one, so the result follows the current mirror flags.
                var markeerPunten = DhKozijnGeometrieCache.GeefMarkeerPunten(this);
                foreach (var markeerPunt in markeerPunten)
                {
                    markeerPunt.Transformeer(Transformatie2D);
                }

                return markeerPunten;
            }
        }

        internal List<DhGeModelPlaatsing> MarkeerVakken
        {
            get
            {
                var markeerVakken = DhKozijnGeometrieCache.GeefMarkeerVakken(this);
                foreach (var markeerVak in markeerVakken)
                {
                    markeerVak.Transformeer(Transformatie2D);
                }

                return markeerVakken;
            }
        }

        /// <summary>
        /// Naam.
        /// </summary>
        public String Naam
        {
            get
            {
                // Reads the field rather than Instantie, so asking for the name never triggers
                // MaakDefinitief. With no working instance it returns the text NULL.
                if (mInstantie != null)
                {
                    return this.mInstantie.Naam;
                }

                return "NULL";
            }
        }

        public Bitmap Snede
        {
            get
            {
                // Built once at 128 by 128 pixels with a one-pixel margin and then kept. Without
                // geometry a new blank bitmap is returned and not stored, so a later read tries
                // again.
                if (mSnede == null)
                {
                    int hoogte = 128;
                    int breedte = 128;
                    int marge = 1;
                    if (Geometrie == null)
                    {
                        return new Bitmap(hoogte, breedte);
                    }

                    Color achtergrond = DhKozijnSessieFactory.Huidig().KleurSchema.KleurSnedeAchtergrond;
                    ElementFilters filters = ElementFilters.Geometrisch | ElementFilters.Geometrisch;
                    // Copy is called on the geometry before each section is optimised for the
                    // viewer and a missing left section is added. The original Geometrie is still
                    // passed to Bepaal2DModel alongside the chosen 2D model.
                    DhGeGeometrie geometrie = Geometrie.Copy() as DhGeGeometrie;
                    foreach (var snede in geometrie.Snedes)
                    {
                        snede.OptimaliseerVoorViewer();
                    }

                    geometrie.MaakOntbrekendeSnede(SnedeType.SnedeNaarLinks);
                    SnedeType snedeType = Snedetype; // dit was altijd de sneden type die per kozijn object vastgezet was.
                    // The left section is used when present after MaakOntbrekendeSnede; only if
                    // that slot is still null does the Snedetype section get drawn.
                    if (geometrie.Snedes[SnedeType.SnedeNaarLinks] != null)
                    {
                        snedeType = SnedeType.SnedeNaarLinks;
                    }

                    DhGe2DModel bron2D = geometrie.Snedes[snedeType];

                    mSnede = DataExtractor.Bepaal2DModel(bron2D, Geometrie, Instantie, hoogte, breedte, marge, GebruikerSmaakType.Presentatie, achtergrond, filters, false, true, null);
                }

                return mSnede;
            }

            set
            {
                mSnede = value;
            }
        }

        public Bitmap Aanzicht
        {
            get
            {
                // Same size, margin, caching and blank-bitmap rules as Snede, but it draws the
                // front view section, which is added if missing and optimised for the viewer
                // first.
                if (mAanzicht == null)
                {
                    int hoogte = 128;
                    int breedte = 128;
                    int marge = 1;
                    if (Geometrie == null)
                    {
                        return new Bitmap(hoogte, breedte);
                    }

                    Color achtergrond = DhKozijnSessieFactory.Huidig().KleurSchema.KleurSnedeAchtergrond;
                    ElementFilters filters = ElementFilters.Geometrisch | ElementFilters.Geometrisch;
                    var geometrie = Geometrie.Copy() as DhGeGeometrie;
                    geometrie.MaakOntbrekendeSnede(SnedeType.VoorAanzicht);
                    var aanzichtModel = geometrie.Snedes[SnedeType.VoorAanzicht];
                    aanzichtModel.OptimaliseerVoorViewer();
                    mAanzicht = DataExtractor.Bepaal2DModel(aanzichtModel, Geometrie, Instantie, hoogte, breedte, marge, GebruikerSmaakType.Presentatie, achtergrond, filters, false, true, null);
                }

                return mAanzicht;
            }

            set
            {
                mAanzicht = value;
            }
        }

        public DhGeometrie.SnedeType Snedetype
        {
            get
            {
                // Always returns SnedeNaarVoor, so every section lookup in this class that goes
                // through Snedetype reads that section.
                DhGeometrie.SnedeType st = SnedeType.SnedeNaarVoor;

                return st;
            }
        }

        /// <summary>
        /// Dit object mag niet blijvend gedraaid worden als het zijn oorspronkelijke waardes met betrekking tot breedte en diepte moet behouden.
        /// </summary>
        internal Boolean SpiegelX
        {
            get
            {
                return mSpiegelX;
            }

            set
            {
                // Changing a mirror flag marks the transforms for rebuilding; it does not clear
                // the bitmaps, the bounds or the width and depth caches.
                mSpiegelX = value;
                OpnieuwBerekenen();
                mTransformatieOpnieuw = true;
            }
        }

        /// <summary>
        /// Dit object mag niet blijvend gedraaid worden als het zijn oorspronkelijke waardes met betrekking tot breedte en diepte moet behouden.
        /// </summary>
        internal Boolean SpiegelY
        {
            get
            {
                return this.mSpiegelY;
            }

            set
            {
                this.mSpiegelY = value;
                this.OpnieuwBerekenen();
                this.mTransformatieOpnieuw = true;
            }
        }

        internal DhItem ToepassingOrientatie
        {
            get
            {
                // Returns the item itself, possibly null. ToepassingOrientaties expects it to
                // exist, while KanOnderHoek checks for null.
                return this.Instantie.Items[new Guid("ed7e57dd-925a-425e-af3d-79d8d8dc9fb3")];
            }
        }

        /// <summary>
        /// Geef de toepassingorientaties van het object als tekst weer.
        /// </summary>
        public string ToepassingOrientaties
        {
            get
            {
                // Prefers the item's bouwkundig range, one RegelToString("T") text per rule joined
                // by comma and space, then the plain value, and otherwise the word alle. Two rules
                // give their texts as first, second.
                List<string> bereikItemTerms = new List<string>();

                if (this.ToepassingOrientatie.BouwkundigBereik != null && this.ToepassingOrientatie.BouwkundigBereik.Count > 0)
                {
                    for (int i = 0; i < this.ToepassingOrientatie.BouwkundigBereik.Count; i++)
                    {
                        bereikItemTerms.Add(this.ToepassingOrientatie.BouwkundigBereik[i].RegelToString("T"));
                    }
                }

                var terms = "alle";

                if (bereikItemTerms.Count > 0)
                {
                    terms = string.Join(", ", bereikItemTerms.ToArray());
                }
                else if (this.ToepassingOrientatie.Waarde != null)
                {
                    terms = this.ToepassingOrientatie.Waarde.ToString();
                }

                return terms;
            }
        }

        /// <summary>
        /// Transformatie.
        /// </summary>
        public DhGeTransformatie Transformatie2D
        {
            get
            {
                // A fresh transform gets the X mirror with argument Math.PI / 2 in 2D, while
                // Transformatie3D passes 0 for the same flag. The Y mirror passes 0 in both. A
                // value given through the setter only lasts until a rebuild is triggered.
                if (mTransformatie2D == null || mTransformatieOpnieuw)
                {
                    mTransformatie2D = new DhGeTransformatie();

                    if (SpiegelX)
                    {
                        mTransformatie2D.SpiegelX(Math.PI / 2);
                    }

                    if (SpiegelY)
                    {
                        mTransformatie2D.SpiegelY(0);
                    }
                }

                return mTransformatie2D;
            }

            set
            {
                mTransformatie2D = value;
            }
        }

        /// <summary>
        /// Transformatie.
        /// </summary>
        public DhGeTransformatie Transformatie3D
        {
            get
            {
                if (mTransformatie3D == null || mTransformatieOpnieuw)
                {
                    mTransformatie3D = new DhGeTransformatie();

                    if (SpiegelX)
                    {
                        mTransformatie3D.SpiegelX(0);
                    }

                    if (SpiegelY)
                    {
                        mTransformatie3D.SpiegelY(0);
                    }
                }

                return mTransformatie3D;
            }

            set
            {
                mTransformatie3D = value;
            }
        }

        /// <summary>
        /// Uitvoering van dit object met betrekking tot montagewijze.
        /// </summary>
        internal virtual String Uitvoering
        {
            get
            {
                // Empty string when the item or its value is missing, otherwise the value's
                // ToString. Subclasses may override this.
                var result = String.Empty;

                var item = this.Instantie.Items[new Guid("028722ef-2b36-4280-a17d-8cd22680a379")];
                if (item?.Waarde != null)
                {
                    result = item.Waarde.ToString();
                }

                return result;
            }
        }

        public DhBereik VariabeleBreedte
        {
            get
            {
                // Resolved once. With variable fit forms the range comes from the width item of
                // the instance at the first relation of the opbouw item, which is read from the
                // source instance. Otherwise it comes from this object's own width item, the one
                // Breedte reads. The cache holds the item's range itself, or a new empty DhBereik
                // if none was found.
                if (this.mVarBreedte == null)
                {
                    this.mVarBreedte = new DhBereik();
                    if (this.HeeftVariabelePasvormen)
                    {
                        var itemOpbouw = this.BronInstantie.Items[new Guid("f9fef330-d859-492f-8d33-2455ff9024e9")] as DhItemOpbouw;
                        var item = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);
                        if (item != null)
                        {
                            var itemEigenBreedte = item.Items[new Guid("932dcb4c-d92e-4646-bb11-ded909a3c4e2")];
                            if (itemEigenBreedte != null && itemEigenBreedte.BouwkundigBereik != null)
                            {
                                this.mVarBreedte = itemEigenBreedte.BouwkundigBereik;
                            }
                        }
                    }
                    else
                    {
                        var item = this.Instantie.Items[new Guid("cab72e60-2f18-4622-8e7e-85728c15a306")];
                        if (item != null && item.BouwkundigBereik != null)
                        {
                            this.mVarBreedte = item.BouwkundigBereik;                           
                        }
                    }
                }

                return this.mVarBreedte;
            }
        }

        public DhBereikLijst VariabeleBreedteDefaults
        {
            get
            {
                // Only the first entry of the item's courant range is used, and only when it is a
                // DhBereikLijst. Otherwise an empty list stays cached, which
                // HeeftVariabeleBreedteDefaults reports as false.
                if (this.mVarBreedteDef == null)
                {
                    this.mVarBreedteDef = new DhBereikLijst();
                    if (this.HeeftVariabelePasvormen)
                    {
                        var itemOpbouw = this.BronInstantie.Items[new Guid("f9fef330-d859-492f-8d33-2455ff9024e9")] as DhItemOpbouw;
                        var item = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);
                        if (item != null)
                        {
                            var itemEigenBreedte = item.Items[new Guid("932dcb4c-d92e-4646-bb11-ded909a3c4e2")];
                            if (itemEigenBreedte != null && itemEigenBreedte.CourantBereik != null && itemEigenBreedte.CourantBereik[0] is DhBereikLijst)
                            {
                                this.mVarBreedteDef = itemEigenBreedte.CourantBereik[0] as DhBereikLijst;
                            }
                        }
                    }
                    else
                    {
                        var item = this.Instantie.Items[new Guid("cab72e60-2f18-4622-8e7e-85728c15a306")];
                        if (item != null && item.CourantBereik != null && item.CourantBereik[0] is DhBereikLijst)
                        {
                            this.mVarBreedteDef = item.CourantBereik[0] as DhBereikLijst; 
                        }
                    }
                }

                return this.mVarBreedteDef;
            }
        }

        public DhBereik VariabeleHoogte
        {
            get
            {
                // Same lookup as VariabeleBreedte but with the depth item on the related instance.
                // Without variable fit forms it reads a separate height item from this object's
                // own instance, which is not the item Diepte uses.
                if (this.mVarHoogte == null)
                {
                    this.mVarHoogte = new DhBereik();
                    if (this.HeeftVariabelePasvormen)
                    {
                        var itemOpbouw = this.BronInstantie.Items[new Guid("f9fef330-d859-492f-8d33-2455ff9024e9")] as DhItemOpbouw;
                        var item = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);
                        if (item != null)
                        {
                            var itemEigenDiepte = item.Items[new Guid("2a8371f5-6450-4fa0-a208-feb20c55fec1")];
                            if (itemEigenDiepte != null && itemEigenDiepte.BouwkundigBereik != null)
                            {
                                this.mVarHoogte = itemEigenDiepte.BouwkundigBereik;
                            }
                        }
                    }
                    else
                    {
                        var item = this.Instantie.Items[new Guid("9a64a87e-fee6-4494-9f1d-5d8f17816c43")];
                        if (item != null && item.BouwkundigBereik != null)
                        {
                            this.mVarHoogte = item.BouwkundigBereik;
                        }
                    }
                }

                return this.mVarHoogte;
            }
        }

        public DhBereikLijst VariabeleHoogteDefaults
        {
            get
            {
                if (this.mVarHoogteDef == null)
                {
                    // Follows the VariabeleBreedteDefaults rules, using the same items that
                    // VariabeleHoogte reads.
                    this.mVarHoogteDef = new DhBereikLijst();

                    if (this.HeeftVariabelePasvormen)
                    {
                        var itemOpbouw = this.BronInstantie.Items[new Guid("f9fef330-d859-492f-8d33-2455ff9024e9")] as DhItemOpbouw;
                        var item = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);
                        if (item != null)
                        {
                            var itemEigenHoogte = item.Items[new Guid("2a8371f5-6450-4fa0-a208-feb20c55fec1")];
                            if (itemEigenHoogte != null && itemEigenHoogte.CourantBereik != null && itemEigenHoogte.CourantBereik[0] is DhBereikLijst)
                            {
                                this.mVarHoogteDef = itemEigenHoogte.CourantBereik[0] as DhBereikLijst;
                            }
                        }
                    }
                    else
                    {
                        var item = this.Instantie.Items[new Guid("9a64a87e-fee6-4494-9f1d-5d8f17816c43")];
                        if (item != null && item.CourantBereik != null && item.CourantBereik[0] is DhBereikLijst)
                        {
                            this.mVarHoogteDef = item.CourantBereik[0] as DhBereikLijst; 
                        }
                    }
                }

                return this.mVarHoogteDef;
            }
        }

        /// <summary>
        /// Verplaatste oorsprong ten opzichte van de geroteerde spiegeling locatie (x,y,z).<br/>
        /// Dit is een absolute<br/>
        /// Ook statisch object (dus gemiddelde). Als het object echter gebruikt wordt met items die variabeleMaten 
        /// hebben dan wordt er wel iets anders teruggegeven
        /// </summary>
        internal DhGePunt VerplaatsteOorsprong
        {
            get
            {
                return mVerplaatsteOorsprong;
            }

            set
            {
                mVerplaatsteOorsprong = value;
            }
        }

        /// <summary>
        /// Verplaatste oorsprong ten opzichte van de origine van de geometrie (x,y,z).
        /// Dit is een relatief punt.
        /// Als het object echter gebruikt wordt met items die variabeleMaten 
        /// hebben dan wordt er wel iets anders teruggegeven
        /// </summary>
        internal DhGePunt VerplaatsteOorsprongLokaal
        {
            get
            {
                // A null moved origin is returned as null. Otherwise it is converted to local
                // coordinates of the Snedetype section of the current geometry.
                var verplaatsteOorsprongLokaal = this.VerplaatsteOorsprong;
                if (verplaatsteOorsprongLokaal != null)
                {
                    verplaatsteOorsprongLokaal = this.Geometrie.Snedes[this.Snedetype].TransformeerNaarLokaal(verplaatsteOorsprongLokaal);
                }

                return verplaatsteOorsprongLokaal;
            }
        }

        /// <summary>
        /// Forceert het this.Instantie model zo dat alles filters etc juist worden uitgerekend op het moment dat de geometrie aangemaakt wordt.
        /// </summary>
        public void ForceerGeometrie()
        {
            // Builds the geometry in the cache, then reads Bounds2D only so that the box is
            // computed and stored, then reads the markings. Any failure in these steps is rethrown
            // as DhKozijnException carrying the object name and the original exception.
            try
            {
                DhKozijnGeometrieCache.ForceerGeometrie(this);

                DhGeBoundingBox bounds = this.Bounds2D;
                this.LeesMarkeringen();
            }
            catch (Exception ex)
            {
                throw new DhKozijnException(string.Format("Forceren van geometrie van {0} is mislukt.", this.Naam), ex);
            }
        }

        public override bool Equals(object obj)
        {
            // Any subclass instance qualifies, so the concrete type is not part of equality.
            if (obj is DhKozijnBasisObject)
            {
                // Equality compares the source instance by reference plus both mirror flags.
                // GetHashCode is built from the same values.
                if (mBronInstantie != ((DhKozijnBasisObject)obj).mBronInstantie)
                {
                    return false;
                }

                if (this.SpiegelX != ((DhKozijnBasisObject)obj).SpiegelX)
                {
                    return false;
                }

                if (this.SpiegelY != ((DhKozijnBasisObject)obj).SpiegelY)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Controleert of de instantie gelijk is aan de gegeven instantie.
        /// </summary>
        public bool EqualsStructuur(DhKozijnBasisObject obj)
        {
            // Structure is compared first through the instance overload, which subclasses may
            // override; if that fails, a case-insensitive name match still counts as equal.
            bool result = EqualsStructuur(obj.Instantie);

            if (!result)
            {
                result = this.Naam.Equals(obj.Naam, StringComparison.InvariantCultureIgnoreCase);
            }

            return result;
        }
        
        /// <summary>
        /// Controleert of de instantie gelijk is aan de gegeven instantie.
        /// </summary>
        public virtual bool EqualsStructuur(DhInstantie instantie)
        {
            // The structural comparison is delegated to EqualsStructuurOnderdeel. When it fails,
            // equal instance names ignoring case still make the result true.
            bool result = DhKozijnExtensions.EqualsStructuurOnderdeel(this.Instantie, instantie);

            if (!result)
            {
                result = this.Instantie.Naam.Equals(instantie.Naam, StringComparison.InvariantCultureIgnoreCase);
            }

            return result;
        }

        internal DhGePunt GeefGlaszettingpunt(DhKozijnPasvorm pasvorm)
        {
            DhGePunt glaszettingPunt;
            var glazettingplaatsingen = this.GeefGlaszettingPunten();
            // Without any gzp marker points this throws, naming the pasvorm's parent.
            if (glazettingplaatsingen.Count == 0)
            {
                throw new DhKozijnException(string.Format("Profiel {0} heeft geen glaszettingpunten.", pasvorm.Parent.Naam));
            }

            // A single point is used for every pasvorm, even one that the switch below would
            // reject.
            if (glazettingplaatsingen.Count == 1)
            {
                glaszettingPunt = glazettingplaatsingen[0].Punt;
            }
            else
            {
                glaszettingPunt = glazettingplaatsingen[0].Punt;
                // With several points SponningA takes the smallest x and SponningB the largest,
                // and a DhKozijnProfielKader mirrored in Y swaps the two. For x values 10, 40 and
                // 25, SponningA gives 10 and SponningB 40; on a mirrored kader SponningA gives 40.
                // Strict comparisons keep the first of equal points.
                switch (pasvorm.Pasvorm)
                {
                    case DhKozijnPasvormEnum.SponningA:
                        {
                            foreach (DhGeModelPlaatsing plaatsing in glazettingplaatsingen)
                            {
                                if (this is DhKozijnProfielKader && this.SpiegelY)
                                {
                                    if (plaatsing.Punt.x > glaszettingPunt.x)
                                    {
                                        glaszettingPunt = plaatsing.Punt;
                                    }
                                }
                                else
                                {
                                    if (plaatsing.Punt.x < glaszettingPunt.x)
                                    {
                                        glaszettingPunt = plaatsing.Punt;
                                    }
                                }
                            }
                        }

                        break;
                    case DhKozijnPasvormEnum.SponningB:
                        {
                            foreach (DhGeModelPlaatsing plaatsing in glazettingplaatsingen)
                            {
                                if (this is DhKozijnProfielKader && this.SpiegelY)
                                {
                                    if (plaatsing.Punt.x < glaszettingPunt.x)
                                    {
                                        glaszettingPunt = plaatsing.Punt;
                                    }
                                }
                                else
                                {
                                    if (plaatsing.Punt.x > glaszettingPunt.x)
                                    {
                                        glaszettingPunt = plaatsing.Punt;
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        throw new DhKozijnException("Ongeldige pasvorm voor het opvragen van een glaszettingpunt");
                }
            }

            // The chosen point is in coordinates of the Snedetype section and is returned in
            // global coordinates.
            glaszettingPunt = this.Geometrie.Snedes[Snedetype].TransformeerNaarGlobaal(glaszettingPunt);
            return glaszettingPunt;
        }

        /// <summary>
        /// Geeft de bounding box van de ingegeven pasvorm in globale coordinaten terug.
        /// </summary>
        /// <param name="pasvorm">De gevraagde pasvorm</param>
        /// <returns>De bounding box van de opgegeven pasvorm</returns>
        internal DhGeBoundingBox GeefPasvormPlaatsing(DhKozijnPasvormEnum pasvorm)
        {
            DhGeModelPlaatsing resultPlaatsing = null;
            DhGeBoundingBox resultBoundingBox = null;

            // Picks one marker box per requested pasvorm by comparing box centres in x: ContraA
            // takes the leftmost contra box, ContraB and Gat the rightmost of theirs. Strict
            // comparisons keep the first of equal centres. Any other pasvorm leaves the result
            // null.
            switch (pasvorm)
            {
                // haal een gevraagde contrabing/-gat vak op, linkse of rechtse
                case DhKozijnPasvormEnum.ContraA:
                    foreach (DhGeModelPlaatsing plaatsing in GeefPasvormContra())
                    {
                        if (resultPlaatsing == null)
                        {
                            resultPlaatsing = plaatsing;
                        }
                        else if (plaatsing.BoundingBox.Midden.x < resultPlaatsing.BoundingBox.Midden.x)
                        {
                            resultPlaatsing = plaatsing;
                        }
                    }

                    break;

                case DhKozijnPasvormEnum.ContraB:
                    foreach (DhGeModelPlaatsing plaatsing in GeefPasvormContra())
                    {
                        if (resultPlaatsing == null)
                        {
                            resultPlaatsing = plaatsing;
                        }
                        else if (plaatsing.BoundingBox.Midden.x > resultPlaatsing.BoundingBox.Midden.x)
                        {
                            resultPlaatsing = plaatsing;
                        }
                    }

                    break;

                case DhKozijnPasvormEnum.Gat:
                    foreach (DhGeModelPlaatsing plaatsing in GeefPasvormGat())
                    {
                        if (resultPlaatsing == null)
                        {
                            resultPlaatsing = plaatsing;
                        }
                        else if (plaatsing.BoundingBox.Midden.x > resultPlaatsing.BoundingBox.Midden.x)
                        {
                            resultPlaatsing = plaatsing;
                        }
                    }

                    break;

                // haal een gevraagde sponning vak op, kies op basis van het midden in x-richting
                case DhKozijnPasvormEnum.SponningA:
                    // Sponning boxes use MaakBoundingBox on each placement instead of its
                    // BoundingBox property, and SpiegelY swaps left and right. With centres 100
                    // and 300, SponningA gives 100, or 300 when mirrored; SponningB does the
                    // reverse.
                    foreach (DhGeModelPlaatsing plaatsing in GeefPasvormSponning())
                    {
                        DhGeBoundingBox plaatsingBereik = DhKozijnGeometrieHelper.MaakBoundingBox(plaatsing);

                        if (resultPlaatsing == null)
                        {
                            resultPlaatsing = plaatsing;
                        }
                        else
                        {
                            DhGeBoundingBox resultBereik = DhKozijnGeometrieHelper.MaakBoundingBox(resultPlaatsing);

                            if (this.SpiegelY == false)
                            {
                                if (plaatsingBereik.Midden.x < resultBereik.Midden.x)
                                {
                                    resultPlaatsing = plaatsing;
                                }
                            }
                            else
                            {
                                if (plaatsingBereik.Midden.x > resultBereik.Midden.x)
                                {
                                    resultPlaatsing = plaatsing;
                                }
                            }
                        }
                    }

                    break;

                case DhKozijnPasvormEnum.SponningB:
                    foreach (DhGeModelPlaatsing plaatsing in GeefPasvormSponning())
                    {
                        DhGeBoundingBox plaatsingBereik = DhKozijnGeometrieHelper.MaakBoundingBox(plaatsing);

                        if (resultPlaatsing == null)
                        {
                            resultPlaatsing = plaatsing;
                        }
                        else
                        {
                            DhGeBoundingBox resultBereik = DhKozijnGeometrieHelper.MaakBoundingBox(resultPlaatsing);

                            if (this.SpiegelY == false)
                            {
                                if (plaatsingBereik.Midden.x > resultBereik.Midden.x)
                                {
                                    resultPlaatsing = plaatsing;
                                }
                            }
                            else
                            {
                                if (plaatsingBereik.Midden.x < resultBereik.Midden.x)
                                {
                                    resultPlaatsing = plaatsing;
                                }
                            }
                        }
                    }

                    break;
            }

            // The box covers the placement point plus its global control points, converted to
            // global coordinates through the Snedetype section. This expects the placement to be a
            // DhGe2DObleroParametrischePlaatsing. Null means no box was found.
            if (resultPlaatsing != null)
            {
                var punten = new DhGePunten();

                DhGe2DObleroParametrischePlaatsing plaatsingDoos = resultPlaatsing as DhGe2DObleroParametrischePlaatsing;

                punten.Add(plaatsingDoos.Punt);
                punten.AddRange(plaatsingDoos.GlobaleControlePunten);

                punten = Geometrie.Snedes[Snedetype].TransformeerNaarGlobaal(punten);

                resultBoundingBox = new DhGeBoundingBox(punten);
            }

            return resultBoundingBox;
        }

        /// <summary>
        /// Turns each tpa marker point into a DhKozijnTochtPunt with its position, its normalised
        /// direction and the transform it used.
        /// </summary>
        internal List<DhKozijnTochtPunt> GeefTochtplaatsingPunten()
        {
            var result = new List<DhKozijnTochtPunt>();
            var plaatsingen = this.GeefTochtplaatsingen;
            foreach (var plaatsing in plaatsingen)
            {
                // Symbol and shape-fixed placements carry their own transform; any other placement
                // keeps a new default transform.
                DhGeTransformatie transformatie = new DhGeTransformatie();

                var symboolPlaatsing = plaatsing as DhGe2DSymboolPlaatsing;
                if (symboolPlaatsing != null)
                {
                    transformatie = symboolPlaatsing.Transformatie;
                }
                else
                {
                    var vormvastePlaatsing = plaatsing as DhGe2DVormvastePlaatsing;
                    if (vormvastePlaatsing != null)
                    {
                        transformatie = vormvastePlaatsing.Transformatie;
                    }
                }

                DhGeRichting richting = plaatsing.PlaatsRichting * transformatie;
                richting.Normaliseer();
                DhGePunt punt = plaatsing.Punt;
                // When the origin was moved, the moved origin converted into local SnedeNaarVoor
                // coordinates is added to the point; that is the same section Snedetype names.
                if (this.IsOorsprongVerplaatst)
                {
                    DhGePunt verplaatsteOorsprong = this.Geometrie.Snedes[SnedeType.SnedeNaarVoor].TransformeerNaarLokaal(this.VerplaatsteOorsprong);
                    punt += verplaatsteOorsprong;
                }

                result.Add(new DhKozijnTochtPunt(punt, richting, transformatie, string.Empty));
            }

            return result;
        }

        internal List<DhGeBoundingBox> GeefTochtplaatsingVakken()
        {
            var result = new List<DhGeBoundingBox>();
            // Collects boxes whose markering target contains TPS, ignoring case. Unlike
            // GeefPasvormPlaatsing, each box stays in the placement's own coordinates, with no
            // section transform.
            var tochtplaatsingen = this.GeefPasvormen("TPS");

            foreach (DhGeModelPlaatsing plaatsing in tochtplaatsingen)
            {
                if (plaatsing != null)
                {
                    var punten = new DhGePunten();

                    DhGe2DObleroParametrischePlaatsing plaatsingDoos = plaatsing as DhGe2DObleroParametrischePlaatsing;

                    punten.Add(plaatsingDoos.Punt);
                    punten.AddRange(plaatsingDoos.GlobaleControlePunten);

                    DhGeBoundingBox bb = new DhGeBoundingBox(punten);

                    result.Add(bb);
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Built from the same three values Equals compares, with 0 for a null source. X adds
            // bit 1 and Y adds bit 2, so one source gives its hash XORed with 0, 1, 2 or 3 for the
            // four flag combinations.
            return (mBronInstantie?.GetHashCode() ?? 0) ^ (mSpiegelX ? 1 : 0) ^ (mSpiegelY ? 2 : 0);
        }

        /// <summary>
        /// Controleer op basis van het gegeven hoek of het object op deze hoekoplossing voorkomt.
        /// </summary>
        /// <param name="correctieHoek">De correctie hoek.</param>
        internal Boolean KanOnderHoek(Double correctieHoek)
        {
            // Without an orientation item the answer is true. A strictest range, when present,
            // decides through VoldoetWaarde. Otherwise a plain value is compared with the angle by
            // EqualsMetTolerantie with argument 2. An item with neither range nor value also gives
            // true.
            Boolean result = true;
            Double hoek = correctieHoek;

            // Controleer of juiste toepassingsorientatie aanwezig is bij hoekoplossing
            var item = this.ToepassingOrientatie;
            if (item != null)
            {
                if (item.StrengsteBereik != null)
                {
                    result = item.StrengsteBereik.VoldoetWaarde(hoek, eItemWaardeType.DhDouble, 1);
                }
                else if (item.Waarde != null)
                {
                    result = DhKozijnExtensions.EqualsMetTolerantie(Convert.ToDouble(item.Waarde), hoek, 2);
                }
            }

            return result;
        }

        internal void MaakDefinitief()
        {
            // Runs for temporary objects and for objects without a working instance. The working
            // instance is replaced by a tree copied from the source instance, and the object stops
            // being temporary. For a temporary copy the source instance is the original object's
            // working instance, so the copy starts from that state. Without a source instance
            // nothing changes.
            if (this.IsTijdelijk || mInstantie == null)
            {
                if (mBronInstantie != null)
                {
                    mInstantie = DhKozijnSessieFactory.Huidig().KozijnModel.KopieerInstantieBoom(mBronInstantie);
                    mIsTijdelijk = false;
                }
            }
        }

        /// <summary>
        /// The parameterless form passes false for blijvend. The base boolean overload throws
        /// DhKozijnException, so subclasses that support it must override that overload.
        /// </summary>
        public virtual void Omkeren() => Omkeren(false);

        public virtual void Omkeren(Boolean blijvend)
        {
            throw new DhKozijnException("Omkeren niet geimplementeerd");
        }

        /// <summary>
        /// Parametriseer het object met de gegeven maten.
        /// </summary>
        /// <param name="breedte">De nieuwe breedte</param>
        /// <param name="hoogte">De nieuwe diepte</param>
        public void Parametriseer(double breedte, double hoogte)
        {
            // Nu het variabele maten toch eigenschappen zijn van objecten zelf hoef je niet altijd
            // ze eerst te controleren
            if (this.HeeftVariabeleBreedte)
            {
                // Only dimensions with a valid variable range are set, and the other argument is
                // ignored. For breedte 900 and hoogte 2100 with only a variable width, Breedte
                // becomes 900 and Diepte keeps its value.
                this.Breedte = breedte;
            }

            // The height argument is written as Diepte, through the same setter logic that handles
            // variable fit forms.
            if (this.HeeftVariabeleHoogte)
            {
                // Each setter has already called Ververs; after both, the name is regenerated from
                // the new sizes.
                this.Diepte = hoogte;
            }

            // Op nieuwe maten
            GeometrieOpnieuw();

            // Naam zetten op nieuwe maten
            this.BepaalNaamVariabeleAfmetingen();
        }

        /// <summary>
        /// Base throws DhKozijnException; only subclasses can give it behaviour.
        /// </summary>
        internal virtual void VerwijderOmkeerbaar()
        {
            throw new DhKozijnException("VerwijderOmkeerbaar niet geimplementeerd");
        }

        internal virtual void XmlRead(XmlNode ParentNode)
        {
            // The version is read with 2 as the current version, then the stored instances in the
            // order XmlWrite wrote them.
            var versie = DhXml.XmlReadVersion(ParentNode, mKlasseVersie, mKlasseNaam);

            var instanties = FrameXml.XmlReadInstanties(ParentNode);

            mBronInstantie = instanties.FirstOrDefault();
            // The second stored instance becomes the working instance. With only one stored, both
            // fields refer to the same instance and IsTijdelijk keeps its current value.
            mInstantie = instanties.Count > 1 ? instanties[1] : mBronInstantie;
            
            mSpiegelX = DhXml.XmlReadBool(ParentNode, "SpiegelX", mKlasseNaam);
            mSpiegelY = DhXml.XmlReadBool(ParentNode, "SpiegelY", mKlasseNaam);

            // Version 1 files have no IsDummy attribute, so the flag keeps its current value.
            if (versie >= 2)
            {
                mIsDummy = DhXml.XmlReadBool(ParentNode, "IsDummy", mKlasseNaam);
            }
        }        

        internal virtual void XmlWrite(XmlNode ParentNode)
        {
            // Writes one element named after mKlasseNaam with version, name, mirror flags and
            // dummy flag, then the source instance.
            var hoofdNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(hoofdNode, mKlasseVersie);
            DhXml.XmlWriteAttribute(hoofdNode, "Naam", Naam);
            DhXml.XmlWriteAttribute(hoofdNode, "SpiegelX", mSpiegelX);
            DhXml.XmlWriteAttribute(hoofdNode, "SpiegelY", mSpiegelY);
            DhXml.XmlWriteAttribute(hoofdNode, "IsDummy", mIsDummy);

            FrameXml.XmlWriteInstantie(hoofdNode, BronInstantie);

            // Sla de definitieve instantie op als deze verschilt van de oorspronkelijke instantie
            if (this.Instantie.BronVerwijzing != this.BronInstantie.BronVerwijzing)
            {
                // Written second so that XmlRead takes it as the working instance. Reading
                // Instantie above may first call MaakDefinitief when the working instance is null.
                FrameXml.XmlWriteInstantie(hoofdNode, Instantie);
            }
        }
        
        /// <summary>
        /// Bepaalt de naam van het object op basis van de variabele afmetingen.
        /// </summary>
        protected void BepaalNaamVariabeleAfmetingen()
        {
            // Only objects with variable fit forms get a generated name. This expects the instance
            // to hold the opbouw item linking to a kader instance with a Vorm deel-object, and one
            // of two opbouw items linking to a raam instance with a Vorm.
            if (this.HeeftVariabelePasvormen)
            {
                var itemOpbouw = this.Instantie.Items[new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d")] as DhItemOpbouw;
                var kozijnKader = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouw.Relatie[0]);

                var itemVorm = kozijnKader.GeefItem("Vorm") as DhItemDeelObject;
                var vormDo = kozijnKader.Model[itemVorm.Relatie[0]] as DhDeelObject;
                var kozijnKaderNaam = vormDo.Naam;

                var kozijnRaamNaam = String.Empty;
                var heeftVastCond = false;

                Guid relInstantie = Guid.Empty;
                // The first raam link is preferred. When it is missing the second is used, and
                // heeftVastCond is then passed as true to the application description.
                if (this.Instantie.Items[new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758")] != null)
                {
                    relInstantie = new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758");
                }
                else
                {
                    relInstantie = new Guid("a953b825-6169-44e9-8291-384d1bb0abfa");
                    heeftVastCond = true;
                }

                var itemOpbouwRaam = this.Instantie.Items[relInstantie] as DhItemOpbouw;
                var raam = DhKozijnSessieFactory.Huidig().KozijnModel.GeefInstantie(itemOpbouwRaam.Relatie[0]);
                var itemVormRaam = raam.Items["Vorm"] as DhItemDeelObject;
                var vormDoRaam = raam.Model[itemVormRaam.Relatie[0]] as DhDeelObject;
                kozijnRaamNaam = vormDoRaam.Naam;

                var toepassingsNaam = DhKozijnGeometrieHelper.GeefToepassingOmschrijving(this.Instantie.Items[new Guid("ed7e57dd-925a-425e-af3d-79d8d8dc9fb3")], heeftVastCond, false);

                // Sizes are formatted with the current culture: width 900 and depth 2100 give 900
                // x 2100, and a fractional size uses that culture's decimal separator.
                var afmetingen = string.Format("{0} x {1}", Breedte, Diepte);

                var naamBestaand = new List<string> { toepassingsNaam, " ", afmetingen, " ", kozijnRaamNaam, ", ", kozijnKaderNaam };

                // Parts are joined without extra separators as application, space, sizes, space,
                // raam name, comma and space, kader name, and EersteHoofdletter is applied to the
                // whole text.
                var naam = (String.Join(String.Empty, naamBestaand.ToArray())).EersteHoofdletter();

                // Clearing the language rule makes KenmerkNaam return this generated name.
                this.Instantie.NaamTaalRegel = string.Empty;
                this.Instantie.Naam = naam;
            }
        }

        /// <summary>
        /// Geeft een lijst met de glaszetting punten.
        /// </summary>
        /// <returns>Lijst met glaszetting punten</returns>
        protected List<DhGeModelPlaatsing> GeefGlaszettingPunten()
        {
            // Marker points whose markering target starts with gzp, ignoring case.
            return this.GeefMarkeerPunten("gzp");
        }

        protected List<DhGeModelPlaatsing> GeefPasvormContra()
        {
            // These wrappers search marker boxes by substring, so contra, gat and sponning match
            // any target containing that text.
            return this.GeefPasvormen("contra");
        }

        protected List<DhGeModelPlaatsing> GeefPasvormGat()
        {
            return this.GeefPasvormen("gat");
        }

        protected List<DhGeModelPlaatsing> GeefPasvormSponning()
        {
            return this.GeefPasvormen("sponning");
        }

        protected List<DhGeModelPlaatsing> GeefTochtplaatsingen
        {
            get
            {
                // tpa is matched as a prefix, because it goes through GeefMarkeerPunten.
                return this.GeefMarkeerPunten("tpa");
            }
        }

        /// <summary>
        /// Geeft de glasaftrek terug.
        /// </summary>
        /// <returns>Glasaftrek</returns>
        protected DhGeModelPlaatsing GeefGlasaftrek()
        {
            // First glasaftrek box, or null when there is none.
            return this.GeefPasvormen("glasaftrek").FirstOrDefault();
        }

        /// <summary>
        /// Verwerkt een wijziging op de buitenmaten.
        /// </summary>
        protected void GeometrieOpnieuw()
        {
        }

        /// <summary>
        /// Only the first mapping whose source is markering counts for each placement, and its
        /// target must start with doel, ignoring case. For doel gzp, a target gzp2 matches and xgzp
        /// does not. A placement without a markering mapping is left out.
        /// </summary>
        private List<DhGeModelPlaatsing> GeefMarkeerPunten(string doel)
        {
            var plaatsingen = new List<DhGeModelPlaatsing>();

            for (int i = 0; i < MarkeerPunten.Count; i++)
            {
                DhGeModelPlaatsing plaatsing = MarkeerPunten[i];

                foreach (DhStringMapping mapping in plaatsing.TekstWaardes)
                {
                    if (mapping.Bron.Equals("markering", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!mapping.Doel.StartsWith(doel, StringComparison.InvariantCultureIgnoreCase))
                        {
                            break;
                        }

                        plaatsingen.Add(plaatsing);
                        break;
                    }
                }
            }

            return plaatsingen;
        }

        /// <summary>
        /// Same scan over marker boxes, but the target only has to contain doel somewhere, ignoring
        /// case. For doel sponning, both sponningLinks and xsponning match.
        /// </summary>
        private List<DhGeModelPlaatsing> GeefPasvormen(string doel)
        {
            var plaatsingen = new List<DhGeModelPlaatsing>();

            for (int i = 0; i < this.MarkeerVakken.Count; i++)
            {
                DhGeModelPlaatsing plaatsing = this.MarkeerVakken[i];

                foreach (DhStringMapping mapping in plaatsing.TekstWaardes)
                {
                    if (string.Equals(mapping.Bron, "markering", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (mapping.Doel.IndexOf(doel, StringComparison.InvariantCultureIgnoreCase) == -1)
                        {
                            break;
                        }

                        plaatsingen.Add(plaatsing);
                        break;
                    }
                }
            }

            return plaatsingen;
        }

        /// <summary>
        /// Present means the item exists and has a value or a default; an item with both null
        /// counts as absent.
        /// </summary>
        private bool HeeftItem(Guid itemId)
        {
            var result = false;

            var item = this.Instantie.Items[itemId];
            if (item != null)
            {
                if (item.Waarde != null || item.DefaultWaarde != null)
                {
                    result = true;
                }
            }

            return result;
        }

        private void LeesMarkeringen()
        {
        }

        /// <summary>
        /// Transformaties voor grafische afbeelding aanpassen
        /// </summary>
        private void OpnieuwBerekenen()
        {
        }

        protected void Ververs()
        {
            // The order matters: values are propagated first, then the plus filter is applied on
            // top of them, and only then is the cached geometry rebuilt, so it sees both.
            // Bounds2D, the bitmaps and the range caches are not reset here.
            DhKozijnExtensions.WaardeDoorgeven(this.Instantie);

            // Eigenschappen van objecten zijn goed zo, maar objecten hebben eigenschappen afhankelijk van de positie van de filters.
            // WaardeDoorgeven van het Instantie object zorgt dat alle eigenschappen Up-To-Date zijn maar de filters nog niet,
            // dus moet er een +filter toegepast worden
            CYMELIA.InstantieManager.PasPlusfilterToe(this.Instantie, false);

            // Ook eventuele geometrie opnieuw vullen
            DhKozijnGeometrieCache.VerversGeometrie(this);
        }
        #region Flexibele opbouw

        /// <summary>
        /// Haal van de opgegeven eigenschapwaarde-instantie de objectId en de doIds die ervoor staan.
        /// </summary>
        /// <param name="instantie">Instantie van eigenschapwaarde-object van het kozijnondeerdeel.</param>
        /// <param name="opbouwItemId">OpbouwItemId van het kozijnondeerdeel, laat leeg voor Uitvoering.</param>
        /// <returns>Lijst met objectId+doIds van het ondeerdeel als het een eigenschap van het kozijnondeerdeel een flexibele eigenschap heet.</returns>
        internal static List<DhKozijnFlexHelftBoDoInfo> GeefOpbouwDoIds(DhInstantie instantie, Guid opbouwItemId)
        {
            // De resultatenlijst
            List<DhKozijnFlexHelftBoDoInfo> lijst = new List<DhKozijnFlexHelftBoDoInfo>();

            // De opbouwitem die flexibele reeks aanwijst.
            var reeksItem = instantie.Items[opbouwItemId] as DhItemOpbouw;
            // Returns an empty list when the item is missing or not an opbouw item, when its
            // kenmerk has no database object, or when no search result qualifies.
            if (reeksItem != null)
            {
                // Eerst opzoek naar een eigenschap met flexibele reeks die het object toegestaan is.
                Guid kenmerkOntwerpbouwObjectId = Guid.Empty;
                if (reeksItem.KenmerkItem != null && reeksItem.KenmerkItem.DbObject != null)
                {
                    kenmerkOntwerpbouwObjectId = reeksItem.KenmerkItem.DbObject.ObjectId;
                }

                if (kenmerkOntwerpbouwObjectId != Guid.Empty)
                {
                    // Instantie-zoek-api wordt gebruikt om vanuit de opbouwitem-relatie een gewenste eigenschap te zoeken.
                    var zoekOpdrachten = new List<DhDbZoekApi.iDhDbZoekDeelOpdracht>();
                    // Three sub-queries run in order in the session's search: a search from the
                    // opbouw relation of the kenmerk object and item id, then taking the result,
                    // then resetting the search state.
                    var zoekOpbouwRelatieOpdracht = new DhDbZoekApi.DhDbZoekVanuitOpbouwZoekDeelOpdracht(kenmerkOntwerpbouwObjectId, opbouwItemId);
                    var deelOpdrachtResultaat = new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
                    var resetZoekOpdracht = new DhDbZoekApi.DhDbResetZoekDeelOpdracht();

                    zoekOpdrachten.Add(zoekOpbouwRelatieOpdracht);
                    zoekOpdrachten.Add(deelOpdrachtResultaat);
                    zoekOpdrachten.Add(resetZoekOpdracht);

                    // Het gevraagde zoekresultaat eruit peuren.
                    foreach (iDhDbDatabaseZoekResultaat zr in DhDbZoekApi.VerwerkZoekDeelOpdrachten(DhKozijnSessieFactory.Huidig().ZoekSessieId, zoekOpdrachten).ToArray())
                    {
                        var memoryZr = (DhDbData.MemoryDb.DhDbDatabaseZoekResultaat)zr;
                        // Results are skipped entirely when the MA bot index is negative.
                        if (memoryZr != null && DhKozijnConst.BotIndex_MA >= 0)
                        {
                            // Result rows are stored as start offsets. The bo rows of the MA bot
                            // run from its BoIndex up to the next bot's BoIndex, and the do rows
                            // of each bo run likewise up to the next bo's DoIndex. For example,
                            // BoIndex 4 followed by 7 gives bo rows 4, 5 and 6.
                            for(int boIndex = memoryZr.BotZoekRes[DhKozijnConst.BotIndex_MA].BoIndex; boIndex < memoryZr.BotZoekRes[DhKozijnConst.BotIndex_MA + 1].BoIndex; boIndex++)
                            {
                                var isRavFlexReeks = true;
                                var doIds = new DhBasisGuidLijst();

                                for (int doIndex = memoryZr.BoZoekRes[boIndex].DoIndex; doIndex < memoryZr.BoZoekRes[boIndex + 1].DoIndex; doIndex++)
                                {
                                    // Flexibele reeksen van object bijhouden
                                    if (memoryZr.DoZoekRes[doIndex].Populariteit == 95 ||
                                        memoryZr.DoZoekRes[doIndex].Populariteit == 90 ||
                                        memoryZr.DoZoekRes[doIndex].Populariteit == 96)
                                    {
                                        // A do row with any of these three popularity values
                                        // rejects the whole bo, and the do ids gathered so far for
                                        // it are dropped.
                                        isRavFlexReeks = false;
                                        break;
                                    }

                                    doIds.Add(memoryZr.DoZoekRes[doIndex].DoId);
                                }

                                if (isRavFlexReeks)
                                {
                                    // Each accepted bo gives one entry with its bo id and all its
                                    // do ids in row order.
                                    DhKozijnFlexHelftBoDoInfo meerinfo = new DhKozijnFlexHelftBoDoInfo(memoryZr.BoZoekRes[boIndex].BoId, doIds);
                                    lijst.Add(meerinfo);
                                }
                            }
                        }
                    }
                }
            }

            return lijst;
        }

        #endregion
        
        #region Omkeren variabele breedtes en hoogtes

        /// <summary>
        /// Geef de gespiegelde bereik terug.
        /// </summary>
        /// <param name="bereik">DhBereik</param>
        /// <returns>DhBereik</returns>
        internal static DhBereik SpiegelBereik(DhBereik bereik)
        {
            // Builds a new range in the same category, with one converted rule per input rule. A
            // rule that is neither interval nor list is added as a new empty DhBereikRegel.
            var nieuw = new DhBereik(bereik.Kategorie);

            for (int i = 0; i < bereik.Count; i++)
            {
                DhBereikRegel regel = new DhBereikRegel();

                if (bereik[i] is DhBereikInterval)
                {
                    regel = bereik[i].Copy() as DhBereikInterval;

                    (regel as DhBereikInterval).Minimum = (Double)(bereik[i] as DhBereikInterval).Minimum - 180;
                    // Interval ends are shifted by 180 and wrapped by 360: the minimum is lowered
                    // and brought back above -45, the maximum raised and brought back to 315 or
                    // less. For [0, 90] the minimum goes to -180 then 180 and the maximum to 270,
                    // giving [180, 270]. Inclusiveness is kept.
                    if ((Double)(regel as DhBereikInterval).Minimum < -45)
                    {
                        (regel as DhBereikInterval).Minimum = (Double)(regel as DhBereikInterval).Minimum + 360;
                    }

                    (regel as DhBereikInterval).Maximum = (Double)(bereik[i] as DhBereikInterval).Maximum + 180;
                    if ((Double)(regel as DhBereikInterval).Maximum > 315)
                    {
                        (regel as DhBereikInterval).Maximum = (Double)(regel as DhBereikInterval).Maximum - 360;
                    }

                    (regel as DhBereikInterval).InclusiefMinimum = (bereik[i] as DhBereikInterval).InclusiefMinimum;
                    (regel as DhBereikInterval).InclusiefMaximum = (bereik[i] as DhBereikInterval).InclusiefMaximum;
                }
                else if (bereik[i] is DhBereikLijst)
                {
                    regel = new DhBereikLijst();

                    for (int k = 0; k < (bereik[i] as DhBereikLijst).Waarden.Count; k++)
                    {
                        Double waarde = (Double)(bereik[i] as DhBereikLijst).Waarden[k];

                        // List values are raised by 180 and wrapped once when above 315: 200 gives
                        // 380 and then 20, while 90 gives 270.
                        waarde += 180;
                        if (waarde > 315)
                        {
                            waarde -= 360;
                        }

                        (regel as DhBereikLijst).Waarden.Add(waarde);
                    }
                }

                nieuw.Add(regel);
            }

            return nieuw;
        }
        #endregion
    }
}
