/*
 * Abstract base for an ordered set of frame profiles built around one base profile: entries before
 * IndexBasisProfiel form side A, entries after it form side B. Derived values are built on first
 * read and cached: the combined geometry, the 2D bounding box, a 128x128 preview bitmap, a
 * description string, and draught points and zones. The flags SnedeMoetOpnieuw and
 * mGeometrieOpnieuw ask for a rebuild on the next read. The fits for sides A and B live in fields
 * that are cleared when the base index changes or a profile is inserted. Copy, GeefPasvormA/B,
 * Omkeren, VoldoetVoor and KanOmkeren throw unless a subclass overrides them. Static helpers
 * match, intersect and sort sets, and write or read the set's own XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DhGeometrie;
using FenleRex;
using GalreLin;

namespace TelroRix
{
    /// <summary>
    /// The debugger shows the string from the DebuggerDisplay property, in the form "A1 / A2 /
    /// Basis \ B1 \ B2".
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    public abstract class DhKozijnProfielSet
    {
        /// <summary>
        /// XmlWrite uses this as the element name for the set and writes mKlasseVersie beside it.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielSet";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Requested fit kinds for sides A and B. Both default to Sponning; the constructors and
        /// UpdateVerlenging can replace them, and XmlWrite stores them as Index() values.
        /// </summary>
        protected DhKozijnPasvormSoortEnum VerzoekSoortA = DhKozijnPasvormSoortEnum.Sponning;
        protected DhKozijnPasvormSoortEnum VerzoekSoortB = DhKozijnPasvormSoortEnum.Sponning;

        /// <summary>
        /// Cache for Bounds2D. Only its getter fills it, on first read, and later reads return the
        /// same box.
        /// </summary>
        private DhGeBoundingBox mBounds2D;

        /// <summary>
        /// Ordered profile list. mIndexBasisProfiel gives the base profile's position; the entries
        /// around it are the side A and side B profiles.
        /// </summary>
        private List<DhKozijnBasisProfiel> mProfielen = new List<DhKozijnBasisProfiel>();

        /// <summary>
        /// Index into the profile list. Setting it through IndexBasisProfiel also clears both
        /// cached fits.
        /// </summary>
        protected int mIndexBasisProfiel;
        /// <summary>
        /// When true, the next read of Snede redraws the preview bitmap. BepaalSnede and the copy
        /// constructor set it, and Snede clears it after drawing.
        /// </summary>
        protected bool SnedeMoetOpnieuw;

        /// <summary>
        /// Cached result of Geometrie. When mGeometrieOpnieuw is set, that getter rebuilds it on
        /// the next read.
        /// </summary>
        protected DhGeGeometrie mGeometrie;
        protected bool mGeometrieOpnieuw;
        /// <summary>
        /// Cached preview bitmap returned by Snede.
        /// </summary>
        private Bitmap mSnede;
        /// <summary>
        /// Maximum dimensions passed to the preview renderer. PreviewBoundingBox sets it and the
        /// copy constructor takes it over from the source set.
        /// </summary>
        private DhGeBoundingBox mMaximaleAfmetingen;

        /// <summary>
        /// Cached fits returned by PasvormA and PasvormB. The IndexBasisProfiel setter and Herteken
        /// reset them to null.
        /// </summary>
        protected DhKozijnPasvorm mPasvormA;
        protected DhKozijnPasvorm mPasvormB;
        /// <summary>
        /// Description text, built once by Omschrijving and then reused.
        /// </summary>
        private string mOmschrijving;
        /// <summary>
        /// Draught caches. An empty list counts as "not computed", so a set whose profiles give no
        /// points or zones computes them again on every read.
        /// </summary>
        private List<DhKozijnTochtPunt> mTochtPunten = new List<DhKozijnTochtPunt>();
        private List<DhGeBoundingBox> mTochtVakken = new List<DhGeBoundingBox>();
        /// <summary>
        /// Final tie-breaker for the sort comparers.
        /// </summary>
        private int mSortIndex;

        /// <summary>
        /// Leaves the profile list empty and the base index at 0.
        /// </summary>
        protected DhKozijnProfielSet() { }

        /// <summary>
        /// Each profile is stored as its own Copy(). Because the result is cast with 'as', a copy
        /// of another type would be stored as null. Setting IndexBasisProfiel through the property
        /// also clears the fits. A null request keeps the default Sponning for that side.
        /// </summary>
        protected DhKozijnProfielSet(List<DhKozijnBasisProfiel> profielen, int indexBasisprofiel, DhKozijnPasvorm verzoekA, DhKozijnPasvorm verzoekB)
        {
            Profielen.Clear();
            foreach (var p in profielen)
            {
                Profielen.Add(p.Copy() as DhKozijnBasisProfiel);
            }
            IndexBasisProfiel = indexBasisprofiel;
            if (verzoekA != null)
            {
                VerzoekSoortA = verzoekA.Soort;
            }
            if (verzoekB != null)
            {
                VerzoekSoortB = verzoekB.Soort;
            }
        }

        /// <summary>
        /// Stores the given profile object itself, not a copy. The index stays 0, so this profile
        /// becomes the base profile; side A asks for Sponning and side B for Gat.
        /// </summary>
        protected DhKozijnProfielSet(DhKozijnBasisProfiel basisprofiel)
        {
            Profielen.Clear();
            Profielen.Add(basisprofiel);
            VerzoekSoortA = DhKozijnPasvormSoortEnum.Sponning;
            VerzoekSoortB = DhKozijnPasvormSoortEnum.Gat;
        }

        /// <summary>
        /// Copy constructor. Each profile is copied with the tijdelijk flag passed on. The base
        /// index, the requested kinds and the preview bounds come from bron. Fits and the other
        /// caches start empty, and SnedeMoetOpnieuw makes the first Snede read draw a new bitmap.
        /// </summary>
        protected DhKozijnProfielSet(DhKozijnProfielSet bron, bool tijdelijk = false)
        {
            Profielen.Clear();
            foreach (var profiel in bron.Profielen)
            {
                Profielen.Add(profiel.Copy(tijdelijk) as DhKozijnBasisProfiel);
            }
            IndexBasisProfiel = bron.IndexBasisProfiel;
            VerzoekSoortA = bron.VerzoekSoortA;
            VerzoekSoortB = bron.VerzoekSoortB;
            SnedeMoetOpnieuw = true;
            mMaximaleAfmetingen = bron.mMaximaleAfmetingen;
        }

        /// <summary>
        /// Sum of the view widths of all profiles in the set. For example, profiles of 68 and 20
        /// give 88, and an empty set gives 0.
        /// </summary>
        public double AanzichtBreedte
        {
            get
            {
                double result = 0;
                for (int i = 0; i < Profielen.Count; i++)
                {
                    result += Profielen[i].AanzichtBreedte;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null when the index is outside the list, which includes an empty set. Breedte,
        /// Bounds2D and Omschrijving call members on this result directly.
        /// </summary>
        public DhKozijnBasisProfiel BasisProfiel
        {
            get
            {
                if (IndexBasisProfiel >= 0 && IndexBasisProfiel < this.Count)
                {
                    return Profielen[IndexBasisProfiel];
                }
                return null;
            }
        }

        /// <summary>
        /// With more than one profile, the width is the length of the combined 2D bounding box.
        /// With a single profile, it is that profile's own width.
        /// </summary>
        public double Breedte
        {
            get
            {
                if (Count > 1)
                {
                    return Bounds2D.Lengte;
                }
                return BasisProfiel.Breedte;
            }
        }

        /// <summary>
        /// Derived from Geometrie and the base profile's section type.
        /// </summary>
        public DhGeBoundingBox Bounds2D
        {
            get
            {
                if (mBounds2D == null)
                {
                    mBounds2D = DhKozijnGeometrieHelper.BepaalBoundingBox(Geometrie, BasisProfiel.Snedetype);
                }
                return mBounds2D;
            }
        }

        public int Count
        {
            get
            {
                return mProfielen.Count;
            }
        }

        /// <summary>
        /// Builds the debugger text: each side A name followed by " / ", then the base name, then "
        /// \ " before each side B name.
        /// </summary>
        public string DebuggerDisplay
        {
            get
            {
                string result = string.Empty;
                for (int i = 0; i < WisselProfielenA.Count; i++)
                {
                    result += WisselProfielenA[i].KenmerkNaam + " / ";
                }
                if (BasisProfiel != null)
                {
                    result += BasisProfiel.KenmerkNaam;
                }
                for (int j = 0; j < WisselProfielenB.Count; j++)
                {
                    result = result + " \\ " + WisselProfielenB[j].KenmerkNaam;
                }
                return result;
            }
        }

        /// <summary>
        /// Builds a new geometry with one front section (SnedeNaarVoor). The base profile's
        /// geometry is nested into it with the base profile's 2D and 3D transforms. Only the base
        /// profile is placed here. The result is cached until GeometrieOpnieuw sets the rebuild
        /// flag.
        /// </summary>
        public virtual DhGeGeometrie Geometrie
        {
            get
            {
                if (mGeometrie == null || mGeometrieOpnieuw)
                {
                    DhGeGeometrie newGeo = new DhGeGeometrie();

                    DhGe2DModel newSnede = new DhGe2DModel(SnedeType.SnedeNaarVoor);
                    newSnede.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.SnedeNaarVoor);

                    newGeo.Snedes.Add(newSnede);

                    // The 2D placement gets no parent transformation, only the base profile's own
                    // Transformatie2D.
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(newGeo, BasisProfiel.Geometrie, (DhGeTransformatie)null, BasisProfiel.Transformatie2D, BasisProfiel.CadcodeVolgnummer);

                    DhKozijnGeometrieHelper.MaakGenestePlaatsing3D(newGeo, BasisProfiel.Geometrie, null, BasisProfiel.Transformatie3D, BasisProfiel.CadcodeVolgnummer);

                    mGeometrie = newGeo;
                    mGeometrieOpnieuw = false;
                }
                return mGeometrie;
            }
        }

        /// <summary>
        /// Setting the index clears both fits, because those fits belong to one particular choice
        /// of base profile.
        /// </summary>
        public int IndexBasisProfiel
        {
            get
            {
                return mIndexBasisProfiel;
            }
            protected set
            {
                mIndexBasisProfiel = value;
                mPasvormA = null;
                mPasvormB = null;
            }
        }

        /// <summary>
        /// The base class reports false; subclasses may override this.
        /// </summary>
        internal virtual bool IsGeldig
        {
            get
            {
                return false;
            }
        }

        internal bool IsGeoptimaliseerd
        {
            get
            {
                // This is true only when no profile reports that it is not optimised.
                return Profielen.Find((c) => { return !c.IsGeoptimaliseerd; }) == null;
            }
        }
        /// <summary>
        /// True only when both fits exist and both are Sponning. If either fit is null, the result
        /// is false.
        /// </summary>
        internal bool IsTussenProfiel
        {
            get
            {
                var result = false;
                if (PasvormA != null && PasvormB != null)
                {
                    if (PasvormA.Soort == DhKozijnPasvormSoortEnum.Sponning && PasvormB.Soort == DhKozijnPasvormSoortEnum.Sponning)
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        internal virtual bool KanOmkeren
        {
            get
            {
                throw new DhKozijnException("KanOmkeren niet geimplementeerd");
            }
        }

        /// <summary>
        /// Joins the ObjectId of each profile's BronInstantie with "|", in list order. The same
        /// sources in reverse order therefore give a different key, and an empty set gives an empty
        /// string.
        /// </summary>
        public string Key
        {
            get
            {
                List<Guid> results = new List<Guid>();
                foreach (var p in Profielen)
                {
                    results.Add(p.BronInstantie.ObjectId);
                }
                return string.Join("|", results.ToArray());
            }
        }

        /// <summary>
        /// Returns the base profile's KenmerkNaam, or an empty string when there is no base
        /// profile.
        /// </summary>
        public string Naam
        {
            get
            {
                string result = string.Empty;
                if (BasisProfiel != null)
                {
                    var spiegelY = BasisProfiel.SpiegelY ? "-" : string.Empty;
                    result += BasisProfiel.KenmerkNaam;
                }
                return result;
            }
        }

        /// <summary>
        /// Gives "[A names] [base name] [B names]", with names separated by ", ". Brackets stay
        /// empty for a side without profiles.
        /// </summary>
        public string NaamVolledig
        {
            get
            {
                var naamA = new List<string>();
                var naamB = new List<string>();
                for (int i = 0; i < WisselProfielenA.Count; i++)
                {
                    naamA.Add(WisselProfielenA[i].Naam);
                }
                for (int i = 0; i < WisselProfielenB.Count; i++)
                {
                    naamB.Add(WisselProfielenB[i].Naam);
                }
                var hoofdProfiel = string.Empty;
                if (BasisProfiel != null)
                {
                    hoofdProfiel = BasisProfiel.Naam;
                }
                return "[" + string.Join(", ", naamA.ToArray()) + "] [" + hoofdProfiel + "] [" + string.Join(", ", naamB.ToArray()) + "]";
            }
        }

        /// <summary>
        /// Built on the first read and cached. The default is the rounded view width plus "mm",
        /// followed by " (internal width mm)" when the base profile has an internal width. When the
        /// active series uses wood as main material, the text becomes depth x width instead; for
        /// example, depth 67, width 114 and uitvoering "Standaard" give "67x114mm Standaard". Later
        /// changes to the profiles or the session do not update it.
        /// </summary>
        public string Omschrijving
        {
            get
            {
                if (mOmschrijving == null)
                {
                    var omschrijving = DhKozijnExtensions.Afronden(AanzichtBreedte) + "mm";
                    if (BasisProfiel.HeeftAanzichtBreedteIntern)
                    {
                        var correctie = DhKozijnExtensions.Afronden(BasisProfiel.AanzichtBreedteIntern);
                        omschrijving += " (" + correctie + "mm)";
                    }
                    // For wood, this replaces the whole text built above, including any
                    // internal-width part.
                    if (DhKozijnSessieFactory.Huidig().ActieveSerie.HoofdMateriaal == DhKozijnHoofdMateriaalEnum.Hout)
                    {
                        omschrijving = DhKozijnExtensions.Afronden(BasisProfiel.Diepte) + "x" + DhKozijnExtensions.Afronden(Breedte) + "mm";
                    }
                    mOmschrijving = omschrijving + " " + BasisProfiel.Uitvoering;
                }
                return mOmschrijving;
            }
        }

        public virtual DhKozijnPasvorm PasvormA
        {
            get
            {
                return mPasvormA;
            }
        }

        public virtual DhKozijnPasvorm PasvormB
        {
            get
            {
                return mPasvormB;
            }
        }

        /// <summary>
        /// Exposes the live list. Adding or removing through it skips Herteken, so the cached fits
        /// and other caches are not cleared.
        /// </summary>
        public List<DhKozijnBasisProfiel> Profielen
        {
            get
            {
                return mProfielen;
            }
            protected set
            {
                mProfielen = value;
            }
        }

        /// <summary>
        /// Write-only. The value is used the next time the preview is drawn; setting it does not
        /// mark the bitmap for redrawing.
        /// </summary>
        public DhGeBoundingBox PreviewBoundingBox
        {
            set
            {
                mMaximaleAfmetingen = value;
            }
        }

        /// <summary>
        /// Draws a 128x128 preview with a margin of 1. The sections are edited on the object
        /// returned by Geometrie.Copy().
        /// </summary>
        public Bitmap Snede
        {
            get
            {
                if (mSnede == null || SnedeMoetOpnieuw)
                {
                    int width = 128;
                    int height = 128;
                    int marge = 1;

                    Color backgroundKleur = DhKozijnSessieFactory.Huidig().KleurSchema.KleurSnedeAchtergrond;
                    var filter = ElementFilters.Geometrisch | ElementFilters.Geometrisch;

                    DhGe2DModel snede;
                    DhGeGeometrie newPreview = Geometrie.Copy() as DhGeGeometrie;

                    // For each section: form-fixed placements are expanded through Splits(), then
                    // model placements whose code starts with "smark" (in any case) are dropped,
                    // and the section's content is replaced with the result.
                    foreach (DhGe2DModel geoSnede in newPreview.Snedes)
                    {
                        //  Explode modelplaatsing in snede
                        DhGe2DModel newGeoSnede = geoSnede.CopyElementloos() as DhGe2DModel;
                        for (int i = 0; i < geoSnede.Count; i++)
                        {
                            if (geoSnede[i] is DhGe2DVormvastePlaatsing)
                            {
                                newGeoSnede.AddRange((geoSnede[i] as DhGe2DVormvastePlaatsing).Splits());
                            }
                            else
                            {
                                newGeoSnede.Add(geoSnede[i]);
                            }
                        }
                        // Verwijder tochtborstels uit snede
                        for (int i = newGeoSnede.Count - 1; i >= 0; i--)
                        {
                            if (newGeoSnede[i] is DhGeModelPlaatsing)
                            {
                                if ((newGeoSnede[i] as DhGeModelPlaatsing).Code.ToLowerInvariant().StartsWith("smark"))
                                {
                                    newGeoSnede.RemoveAt(i);
                                }
                            }
                        }
                        // overschrijf oorspronkelijke snede met nieuwe
                        geoSnede.Clear();
                        geoSnede.AddRange(newGeoSnede);
                    }

                    // Maak de snede aan indien deze niet aanwezig is
                    DhKozijnExtensions.MaakOntbrekendeSnede(newPreview, SnedeType.SnedeNaarLinks);
                    SnedeType snedeType = SnedeType.SnedeNaarVoor;
                    if (newPreview.Snedes[SnedeType.SnedeNaarLinks] != null)
                    {
                        snedeType = SnedeType.SnedeNaarLinks;
                    }
                    snede = newPreview.Snedes[snedeType];

                    // If the renderer gives no bitmap, an empty 128x128 bitmap made transparent at
                    // its own colour is used instead, so callers always get a Bitmap.
                    mSnede = DataExtractor.Bepaal2DModel(snede, Geometrie, BasisProfiel.Instantie, width, height, marge, GebruikerSmaakType.Technisch, backgroundKleur, filter, false, true, mMaximaleAfmetingen);
                    if (mSnede == null)
                    {
                        mSnede = new Bitmap(width, height);
                        mSnede.MakeTransparent(mSnede.GetPixel(0, 0));
                    }
                    // The flag is cleared only after a bitmap has been assigned. If an exception
                    // is thrown above, the next read tries again.
                    SnedeMoetOpnieuw = false;
                }
                return mSnede;
            }
        }

        /// <summary>
        /// Used by SorteerOpAfwijking and SorteerOpKaderaansluiting when all other criteria are
        /// equal.
        /// </summary>
        internal int SorteerIndex
        {
            get
            {
                return mSortIndex;
            }
            set
            {
                mSortIndex = value;
            }
        }

        /// <summary>
        /// Joins each profile's draught placement points in list order and caches the list once it
        /// is non-empty.
        /// </summary>
        internal List<DhKozijnTochtPunt> TochtprofielPunten
        {
            get
            {
                if (mTochtPunten.Count == 0)
                {
                    List<DhKozijnTochtPunt> punten = new List<DhKozijnTochtPunt>();
                    for (int i = 0; i < this.Count; i++)
                    {
                        List<DhKozijnTochtPunt> puntenProfiel = Profielen[i].GeefTochtplaatsingPunten();
                        punten.AddRange(puntenProfiel);
                    }
                    mTochtPunten = punten;
                }
                return mTochtPunten;
            }
        }

        /// <summary>
        /// Joins each profile's draught zones. For a profile whose origin has moved, each zone is
        /// first translated by that profile's local moved origin, so all zones end up in one shared
        /// frame.
        /// </summary>
        internal List<DhGeBoundingBox> TochtprofielVakken
        {
            get
            {
                if (mTochtVakken.Count == 0)
                {
                    List<DhGeBoundingBox> vakken = new List<DhGeBoundingBox>();
                    for (int i = 0; i < this.Count; i++)
                    {
                        List<DhGeBoundingBox> vakkenProfiel = Profielen[i].GeefTochtplaatsingVakken();
                        if (Profielen[i].IsOorsprongVerplaatst)
                        {
                            DhGeTransformatie transVak = new DhGeTransformatie();
                            transVak.Verplaats(Profielen[i].VerplaatsteOorsprongLokaal);
                            foreach (DhGeBoundingBox v in vakkenProfiel)
                            {
                                vakken.Add(v.Transformeer(transVak));
                            }
                        }
                        else
                        {
                            vakken.AddRange(vakkenProfiel);
                        }
                    }
                    mTochtVakken = vakken;
                }
                return mTochtVakken;
            }
        }

        /// <summary>
        /// Profiles at indices 0 to IndexBasisProfiel-1, cast with 'as', so a profile of another
        /// type appears as null. A new list is built on every read, and it is empty when the index
        /// is 0.
        /// </summary>
        public List<DhKozijnProfielWissel> WisselProfielenA
        {
            get
            {
                var results = new List<DhKozijnProfielWissel>();
                for (int i = 0; i < this.IndexBasisProfiel; i++)
                {
                    results.Add(mProfielen[i] as DhKozijnProfielWissel);
                }
                return results;
            }
        }

        /// <summary>
        /// Profiles after the base index up to the end of the list, cast the same way and built
        /// anew on every read.
        /// </summary>
        public List<DhKozijnProfielWissel> WisselProfielenB
        {
            get
            {
                var results = new List<DhKozijnProfielWissel>();
                for (int i = IndexBasisProfiel + 1; i < Profielen.Count; i++)
                {
                    results.Add(mProfielen[i] as DhKozijnProfielWissel);
                }
                return results;
            }
        }

        /// <summary>
        /// Only marks the preview for redrawing on the next Snede read; the geometry is not
        /// rebuilt.
        /// </summary>
        public void BepaalSnede()
        {
            SnedeMoetOpnieuw = true;
        }

        /// <summary>
        /// Subclasses must override this; the base version throws.
        /// </summary>
        internal virtual DhKozijnProfielSet Copy(bool tijdelijk = false)
        {
            throw new DhKozijnException("Override van methode vergeten");
        }

        /// <summary>
        /// Equal when both sets have the same number of profiles and the profiles are Equals
        /// pairwise in order. Fits, base index and requested kinds are not compared. GetHashCode
        /// keeps the base implementation.
        /// </summary>
        public override bool Equals(object obj)
        {
            DhKozijnProfielSet other = obj as DhKozijnProfielSet;
            if (other == null || this.Profielen.Count != other.Profielen.Count)
            {
                return false;
            }
            for (int i = 0; i < this.Profielen.Count; i++)
            {
                if (!this.Profielen[i].Equals(other.Profielen[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A null argument places no requirement on that side. A non-null argument needs this set's
        /// fit on that side to exist and to be EqualsUniek to it. For example, with pasvormA null,
        /// pasvormB given and this.PasvormB null, the result is false.
        /// </summary>
        public bool EqualsPasvormen(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
        {
            bool equal = true;
            if (pasvormA != null && this.PasvormA != null)
            {
                if (!this.PasvormA.EqualsUniek(pasvormA))
                {
                    equal = false;
                }
            }
            else if (pasvormA != null && this.PasvormA == null)
            {
                equal = false;
            }

            if (pasvormB != null && this.PasvormB != null)
            {
                if (!this.PasvormB.EqualsUniek(pasvormB))
                {
                    equal = false;
                }
            }
            else if (pasvormB != null && this.PasvormB == null)
            {
                equal = false;
            }

            return equal;
        }

        /// <summary>
        /// A null obj gives obj?.Count null, which never equals an int, so the method returns
        /// false. Otherwise the profiles are compared pairwise in order with EqualsStructuur.
        /// </summary>
        public bool EqualsStructuur(DhKozijnProfielSet obj)
        {
            if (Profielen.Count != obj?.Count)
            {
                return false;
            }

            for (int i = 0; i < Profielen.Count; i++)
            {
                if (!Profielen[i].EqualsStructuur(obj.Profielen[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Forces each profile's geometry, then reads Bounds2D only to fill its cache; that read
        /// also builds Geometrie if needed.
        /// </summary>
        internal void ForceerGeometrie()
        {
            foreach (var profiel in mProfielen)
            {
                profiel.ForceerGeometrie();
            }
            var bounds = this.Bounds2D;
        }

        /// <summary>
        /// Subclasses must override both fit factories; the base versions throw.
        /// </summary>
        internal virtual DhKozijnPasvorm GeefPasvormA(int aantalProfielen)
        {
            throw new DhKozijnException("Methode GeefPasvormA van DhKozijnProfielSet vergeten.");
        }

        internal virtual DhKozijnPasvorm GeefPasvormB(int aantalProfielen)
        {
            throw new DhKozijnException("Methode GeefPasvormB van DhKozijnProfielSet vergeten.");
        }

        /// <summary>
        /// Marks only the geometry for rebuilding. Bounds2D and the preview bitmap keep their
        /// cached values.
        /// </summary>
        internal void GeometrieOpnieuw()
        {
            this.mGeometrieOpnieuw = true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// True when any profile has a deviating uitvoering; false for an empty set.
        /// </summary>
        public virtual bool HeeftAfwijkendeUitvoering
        {
            get
            {
                for (int i = 0; i < this.Profielen.Count; i++)
                {
                    if (this.Profielen[i].HeeftAfwijkendeUitvoering)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Inserts the profile and clears the fits through Herteken. IndexBasisProfiel is not
        /// adjusted, so inserting at or before the base index changes which profile BasisProfiel
        /// returns.
        /// </summary>
        internal void Insert(DhKozijnBasisProfiel profiel, int index)
        {
            mProfielen.Insert(index, profiel);
            this.Herteken();
        }

        /// <summary>
        /// Uses List.IndexOf, which relies on the profile's Equals; returns -1 when the profile is
        /// absent.
        /// </summary>
        internal int IndexOf(DhKozijnBasisProfiel profiel)
        {
            return mProfielen.IndexOf(profiel);
        }

        /// <summary>
        /// Also treats a mirrored set as the same. For one frame profile, the source ObjectId must
        /// match and both fits must be EqualsUniek. For several profiles, the side counts must
        /// swap, profile i must match the other's profile at Count-1-i by source ObjectId, and the
        /// fits must match crosswise (A with B). For example, [w1, basis, w2] matches [w2, basis,
        /// w1]. This needs PasvormA and PasvormB to be set on both sets.
        /// </summary>
        internal bool IsHetzelfdeAls(DhKozijnProfielSet andere)
        {
            if (this.Equals(andere))
            {
                return true;
            }
            if (this.Count != andere.Count)
            {
                return false;
            }
            if (Profielen.Count == 1)
            {
                if (BasisProfiel is DhKozijnProfielKader)
                {
                    if (BasisProfiel.BronInstantie.ObjectId == andere.BasisProfiel.BronInstantie.ObjectId)
                    {
                        if (PasvormA.EqualsUniek(andere.PasvormA) && PasvormB.EqualsUniek(andere.PasvormB))
                        {
                            return true;
                        }
                    }
                }
            }
            else if (WisselProfielenA.Count == andere.WisselProfielenB.Count)
            {
                if (WisselProfielenB.Count == andere.WisselProfielenA.Count)
                {
                    for (int i = 0; i < Profielen.Count; i++)
                    {
                        if (Profielen[i].BronInstantie.ObjectId != andere.Profielen[andere.Profielen.Count - (i + 1)].BronInstantie.ObjectId)
                        {
                            return false;
                        }
                    }
                    if (PasvormA.EqualsUniek(andere.PasvormB) && PasvormB.EqualsUniek(andere.PasvormA))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the orientation to radians: Links π/2, Boven 0, Rechts -π/2, Onder π. The two
        /// Tussen cases use 0 and -π/2 and set tussen. Any other value gives 0 with tussen false.
        /// </summary>
        public bool KanOnderHoek(DhKozijnOrientatieEnum richting)
        {
            double zijdeRadialen = 0;
            bool tussen = false;

            switch (richting)
            {
                case DhKozijnOrientatieEnum.Links:
                    zijdeRadialen = Math.PI / 2;
                    break;
                case DhKozijnOrientatieEnum.Boven:
                    zijdeRadialen = 0;
                    break;
                case DhKozijnOrientatieEnum.Rechts:
                    zijdeRadialen = -Math.PI / 2;
                    break;
                case DhKozijnOrientatieEnum.Onder:
                    zijdeRadialen = Math.PI;
                    break;
                case DhKozijnOrientatieEnum.TussenHorizontaal:
                    zijdeRadialen = 0;
                    tussen = true;
                    break;
                case DhKozijnOrientatieEnum.TussenVerticaal:
                    zijdeRadialen = -Math.PI / 2;
                    tussen = true;
                    break;
            }
            return KanOnderHoek(zijdeRadialen, tussen);
        }

        /// <summary>
        /// Every profile must accept the application angle. For an intermediate position, the
        /// profiles on one side of the base are checked at the angle minus 180: side A when the
        /// base is not mirrored in Y, side B when it is. For example, with angle 90, index 1 and no
        /// mirror, profile 0 is checked at -90 and profiles 1 and 2 at 90.
        /// </summary>
        internal bool KanOnderHoek(double rad, bool tussen)
        {
            double zijdeHoek = DhKozijnGeometrieHelper.GeefToepassingHoek(rad, tussen);
            double hoek = zijdeHoek;
            for (int i = 0; i < Profielen.Count; i++)
            {
                hoek = zijdeHoek;
                if (tussen)
                {
                    if (i < IndexBasisProfiel && !BasisProfiel.SpiegelY)
                    {
                        hoek = zijdeHoek - 180;
                    }
                    else if (i > IndexBasisProfiel && BasisProfiel.SpiegelY)
                    {
                        hoek = zijdeHoek - 180;
                    }
                }
                if (!Profielen[i].KanOnderHoek(hoek))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks only the base profile. With tussen, the angle is shifted by -180 whether or not
        /// the base is mirrored.
        /// </summary>
        internal bool KanOnderHoek2(double rad, bool tussen)
        {
            double zijdeHoek = DhKozijnGeometrieHelper.GeefToepassingHoek(rad, tussen);
            double hoek = zijdeHoek;
            if (tussen)
            {
                if (!BasisProfiel.SpiegelY)
                {
                    hoek = zijdeHoek - 180;
                }
                else if (BasisProfiel.SpiegelY)
                {
                    hoek = zijdeHoek - 180;
                }
            }
            if (!BasisProfiel.KanOnderHoek(hoek))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirroring is possible when the set fits both the left and right sides, or both the top
        /// and bottom, each checked as a non-intermediate position.
        /// </summary>
        internal bool KanSpiegelen()
        {
            bool koppelStaand = KanOnderHoek(DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Links), false) && KanOnderHoek(DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Rechts), false);
            bool koppelLiggend = KanOnderHoek(DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Boven), false) && KanOnderHoek(DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Onder), false);

            return koppelStaand || koppelLiggend;
        }

        /// <summary>
        /// Passes MaakDefinitief on to every profile in the set.
        /// </summary>
        internal void MaakDefinitief()
        {
            foreach (var profiel in mProfielen)
            {
                profiel.MaakDefinitief();
            }
        }

        /// <summary>
        /// Reverses the full range from 0 to Count through the overridable range version.
        /// </summary>
        public virtual void Omkeren()
        {
            this.Omkeren(0, mProfielen.Count);
        }

        /// <summary>
        /// Subclasses must override this; the base version throws.
        /// </summary>
        public virtual void Omkeren(int start, int eind)
        {
            throw new DhKozijnException("Override van functie Omkeren vergeten.");
        }

        /// <summary>
        /// Copies only the requested fit kinds from the extended set; the profiles and fits stay as
        /// they are.
        /// </summary>
        internal void UpdateVerlenging(DhKozijnProfielSet verlengdeSet)
        {
            VerzoekSoortA = verlengdeSet.VerzoekSoortA;
            VerzoekSoortB = verlengdeSet.VerzoekSoortB;
        }

        /// <summary>
        /// Subclasses must override this; the base version throws.
        /// </summary>
        protected virtual bool VoldoetVoor(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
        {
            throw new DhKozijnException("Override van functie VoldoetVoor vergeten.");
        }

        /// <summary>
        /// Writes the set element with version, base index and requested kinds as attributes.
        /// PasvormA and PasvormB child elements are added only when those fits exist, followed by a
        /// Profielen element holding each profile's own XML. XmlRead looks up these same attribute
        /// and child names.
        /// </summary>
        internal virtual void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement setNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(setNode, mKlasseVersie);
            DhXml.XmlWriteAttribute(setNode, "IndexBasisProfiel", this.IndexBasisProfiel);
            DhXml.XmlWriteAttribute(setNode, "VerzoekSoortA", VerzoekSoortA.Index());
            DhXml.XmlWriteAttribute(setNode, "VerzoekSoortB", VerzoekSoortB.Index());
            if (PasvormA != null)
            {
                var pasA = DhXml.XmlCreateElement(setNode, "PasvormA");
                PasvormA.XmlWrite(pasA);
            }
            if (PasvormB != null)
            {
                var pasB = DhXml.XmlCreateElement(setNode, "PasvormB");
                PasvormB.XmlWrite(pasB);
            }
            var profielen = DhXml.XmlCreateElement(setNode, "Profielen");
            foreach (var p in Profielen)
            {
                p.XmlWrite(profielen);
            }
        }

        /// <summary>
        /// Each of the four recognised element names selects a constructor that reads the profile
        /// from the node. Any other name returns null.
        /// </summary>
        private static DhKozijnBasisObject LeesProfielNode(System.Xml.XmlNode profiel)
        {
            DhKozijnBasisObject result = null;
            switch (profiel.Name)
            {
                case "TelroRix.DhKozijnProfielGlaslat":
                    result = new DhKozijnProfielGlaslat(profiel);
                    break;
                case "TelroRix.DhKozijnProfielFrame":
                    result = new DhKozijnProfielGlaslat(profiel);
                    break;
                case "TelroRix.DhKozijnProfielGlaszetting":
                    result = new DhKozijnProfielGlaszetting(profiel);
                    break;
                case "TelroRix.DhKozijnProfielGlasroede":
                    result = new DhKozijnProfielGlasroede(profiel);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Clears both cached fits so that they are worked out again.
        /// </summary>
        protected void Herteken()
        {
            this.mPasvormA = null;
            this.mPasvormB = null;
        }

        /// <summary>
        /// Returns null for a null target or an empty candidate list. The first structural match
        /// wins. If no candidate has matching fits, the first candidate is returned. Among fit
        /// matches, the order is: view width within 0.5 and the same count, then width alone, then
        /// count alone, else null. For example, for a target of 88 with count 3, candidates of 88.3
        /// with count 2 and 70 with count 3 give the 88.3 set at the second step.
        /// </summary>
        public static DhKozijnProfielSet Find(DhKozijnProfielSet teZoekenSet, List<DhKozijnProfielSet> mogelijkeSets)
        {
            DhKozijnProfielSet result = null;

            if (teZoekenSet == null || mogelijkeSets.Count == 0)
            {
                return null;
            }

            result = mogelijkeSets.Find((c) => { return c.EqualsStructuur(teZoekenSet); });
            if (result != null)
            {
                return result;
            }

            var setsZelfdePasvormen = mogelijkeSets.FindAll((c) => { return c.EqualsPasvormen(teZoekenSet.PasvormA, teZoekenSet.PasvormB); });
            if (setsZelfdePasvormen.Count == 0)
            {
                return mogelijkeSets.FirstOrDefault();
            }

            result = setsZelfdePasvormen.Find((c) => { return (c.AanzichtBreedte.EqualsMetTolerantie(teZoekenSet.AanzichtBreedte, 0.5) && c.Count == teZoekenSet.Count); });
            if (result != null)
            {
                return result;
            }
            else
            {
                result = setsZelfdePasvormen.Find((c) => { return c.AanzichtBreedte.EqualsMetTolerantie(teZoekenSet.AanzichtBreedte, 0.5); });
            }
            if (result != null)
            {
                return result;
            }

            result = setsZelfdePasvormen.Find((c) => { return c.Count == teZoekenSet.Count; });
            return result;
        }

        /// <summary>
        /// Keeps the items of a, in a's order, for which some item in b is IsHetzelfdeAls.
        /// Duplicates in a are kept.
        /// </summary>
        public static List<DhKozijnProfielSet> GeefDoorsnede(List<DhKozijnProfielSet> a, List<DhKozijnProfielSet> b)
        {
            List<DhKozijnProfielSet> results = new List<DhKozijnProfielSet>();
            for (int i = 0; i < a.Count; i++)
            {
                var set = b.Find((c) => { return c.IsHetzelfdeAls(a[i]); });

                if (set != null)
                {
                    results.Add(a[i]);
                }
            }

            return results;
        }

        /// <summary>
        /// Order: a null x first, then sets without a deviating uitvoering, then base width, then
        /// base depth, then profile count (all ascending), and finally SorteerIndex.
        /// </summary>
        public static int SorteerOpAfwijking(DhKozijnProfielSet x, DhKozijnProfielSet y)
        {
            if (x == null) { return -1; }
            if (y == null) { return 1; }

            if (!x.HeeftAfwijkendeUitvoering && y.HeeftAfwijkendeUitvoering)
            {
                return -1;
            }
            else if (x.HeeftAfwijkendeUitvoering && !y.HeeftAfwijkendeUitvoering)
            {
                return 1;
            }

            if (x.BasisProfiel.Breedte < y.BasisProfiel.Breedte)
            {
                return -1;
            }
            else if (x.BasisProfiel.Breedte > y.BasisProfiel.Breedte)
            {
                return 1;
            }

            if (x.BasisProfiel.Diepte < y.BasisProfiel.Diepte)
            {
                return -1;
            }
            else if (x.BasisProfiel.Diepte > y.BasisProfiel.Diepte)
            {
                return 1;
            }

            if (x.Count < y.Count)
            {
                return -1;
            }
            else if (x.Count > y.Count)
            {
                return 1;
            }

            return x.SorteerIndex.CompareTo(y.SorteerIndex);
        }

        /// <summary>
        /// Sorts first on the name of fit B: names containing "inmetsel" come first, and other
        /// differing names use String.Compare. Equal names then follow the same criteria as
        /// SorteerOpAfwijking.
        /// </summary>
        public static int SorteerOpKaderaansluiting(DhKozijnProfielSet x, DhKozijnProfielSet y)
        {
            if (x == null) { return -1; }
            if (y == null) { return 1; }

            if (x.PasvormB.Naam != y.PasvormB.Naam)
            {
                if (x.PasvormB.Naam.Contains("inmetsel")) return -1;
                if (y.PasvormB.Naam.Contains("inmetsel")) return 1;
                return String.Compare(x.PasvormB.Naam, y.PasvormB.Naam);
            }

            if (!x.HeeftAfwijkendeUitvoering && y.HeeftAfwijkendeUitvoering)
            {
                return -1;
            }
            else if (x.HeeftAfwijkendeUitvoering && !y.HeeftAfwijkendeUitvoering)
            {
                return 1;
            }

            if (x.BasisProfiel.Breedte < y.BasisProfiel.Breedte)
            {
                return -1;
            }
            else if (x.BasisProfiel.Breedte > y.BasisProfiel.Breedte)
            {
                return 1;
            }

            if (x.BasisProfiel.Diepte < y.BasisProfiel.Diepte)
            {
                return -1;
            }
            else if (x.BasisProfiel.Diepte > y.BasisProfiel.Diepte)
            {
                return 1;
            }

            if (x.Count < y.Count)
            {
                return -1;
            }
            else if (x.Count > y.Count)
            {
                return 1;
            }

            return x.SorteerIndex.CompareTo(y.SorteerIndex);
        }

        /// <summary>
        /// Compares the cached description texts with String.Compare.
        /// </summary>
        public static int SorteerOpOmschrijving(DhKozijnProfielSet x, DhKozijnProfielSet y)
        {
            return String.Compare(x.Omschrijving, y.Omschrijving);
        }

        /// <summary>
        /// Reads from ParentNode.FirstChild, so the set element written by XmlWrite must be the
        /// first child. The stored integers are cast straight to the enum. A fit is created only
        /// when its child node exists and stays null otherwise. Profiles are not read here.
        /// </summary>
        protected static void XmlRead(System.Xml.XmlNode ParentNode, string klassenaam, out DhKozijnPasvormSoortEnum verzoekA, out DhKozijnPasvormSoortEnum verzoekB, out int indexBasisprofiel, out DhKozijnPasvorm pasvormA, out DhKozijnPasvorm pasvormB)
        {
            System.Xml.XmlNode setNode = ParentNode.FirstChild;

            verzoekA = (DhKozijnPasvormSoortEnum)DhXml.XmlReadInt(setNode, "VerzoekSoortA", klassenaam);
            verzoekB = (DhKozijnPasvormSoortEnum)DhXml.XmlReadInt(setNode, "VerzoekSoortB", klassenaam);
            indexBasisprofiel = DhXml.XmlReadInt(setNode, "IndexBasisProfiel", klassenaam);
            System.Xml.XmlNode pasvormANode = setNode.SelectSingleNode("PasvormA");
            pasvormA = null;
            if (pasvormANode != null)
            {
                pasvormA = new DhKozijnPasvorm(pasvormANode);
            }
            System.Xml.XmlNode pasvormBNode = setNode.SelectSingleNode("PasvormB");
            pasvormB = null;
            if (pasvormBNode != null)
            {
                pasvormB = new DhKozijnPasvorm(pasvormBNode);
            }
        }
    }
}
