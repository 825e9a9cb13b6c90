/*
 * Works out, once per joint instance, the geometry that derived joint classes build on. It finds
 * the construction that holds the joint and reads slope, shell thickness, shell alignment and
 * finish thickness from it. It then moves the joint's world segment into a local frame that starts
 * at the origin. Almost every public getter calls AnalyseerBasisWaarden first, so the first read
 * runs the analysis and later reads reuse the cached fields. Derived classes supply the candidate
 * parent types, the default slope, the overhang correction and the actual shape output, which
 * Geometrie() wraps and post-processes. Static helpers do the same parent and build-up lookups for
 * any instance.
 */
using LorsaLin;
using DhDaken;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhInvoegen;
using DhObject;
using LantaLio;
using DhStramien;
using GalreLin;
using Stramien.Geometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Gevel
{
    /// <summary>
    /// Derived classes must implement SetPropertiesAndValues, ParentTypes, OnderscheidendeDOIDs and
    /// VerwerkKnoopGeometrie. They may override the default slope, the overhang correction, the
    /// perpendicular direction and the distinguishing composition ids.
    /// </summary>
    public abstract class DhKnooplijn
    {
        /// <summary>
        /// The joint instance that every lookup reads from; when it is null, Analyseer returns
        /// false.
        /// </summary>
        private readonly DhInstantie mInstantie;

        /// <summary>
        /// Structure item ids grouped by kind, where the wall group covers both facades and common
        /// walls.
        /// </summary>
        internal List<Guid> LayoutGuids = new List<Guid> { StructureItem.BuildingLayouts };
        internal List<Guid> WallGuids = new List<Guid> { StructureItem.BuildingFacades, StructureItem.BuildingCommonWalls };
        internal List<Guid> RoofGuids = new List<Guid> { StructureItem.BuildingRoofs };

        /// <summary>
        /// Set only by the analysis, and only when a parent construction or a tree parent is found.
        /// </summary>
        private DhInstantie mParent;

        /// <summary>
        /// The joint's own segment after it has been moved into the local frame.
        /// </summary>
        private DhGeLijnSegment mStramienKnooplijn;
        /// <summary>
        /// The offset segment in the local frame, shifted by the insulation thickness and by the
        /// overhang correction.
        /// </summary>
        private DhGeLijnSegment mBovenkantDakAfwerking;
        /// <summary>
        /// The offset segment as it was before the insulation shift; the overhang correction is
        /// still applied to it.
        /// </summary>
        private DhGeLijnSegment mOverstekSegment;
        private DhGeLijnSegment mSegmentOrigineel;
        private DhGeLijnSegment mOffsetSegmentOrigineel;

        private DhGeRichting mKnooplijnSegmentRichting;
        /// <summary>
        /// Cached result of KnooplijnenOpEindpunten, filled on first read of
        /// KnooplijnenOpKnooppunten.
        /// </summary>
        private List<Tuple<DhInstantie, bool>> mKnooplijnenOpKnooppunten;
        /// <summary>
        /// Slope in degrees; mHelling holds the same slope in radians and is always derived from
        /// it.
        /// </summary>
        protected double mHellingGrad;
        protected double mHelling;

        /// <summary>
        /// Default values that stay in use when the parent has no shell fills. With them the
        /// insulation thickness is 340 - 175 = 165.
        /// </summary>
        protected double mSchilDikte = 340.0;
        protected double mSchilUitlijning = 175.0;
        private double mDakAfwerkingDikte = 65.0;
        /// <summary>
        /// Start point of the top-of-finish segment after all shifts; it stays at the default point
        /// when no segment could be formed.
        /// </summary>
        DhGePunt mCorrectie = new DhGePunt();

        /// <summary>
        /// mAnalyseGedaan makes the analysis run once; mAnalyseActief detects a call back into the
        /// analysis while it is running.
        /// </summary>
        private bool mAnalyseGedaan = false;
        private bool mAnalyseActief = false;

        /// <summary>
        /// Construction type names, filled by Analyseer.
        /// </summary>
        private readonly List<string> mConstructieSoorten = new List<string>();

        public DhKnooplijn(DhInstantie instantie)
        {
            mInstantie = instantie;
        }

        /// <summary>
        /// Reads the count from "aantal constructies" and then the items "bouwdeel soort 1" up to
        /// "bouwdeel soort n". For example, a count of 2 adds the values of "bouwdeel soort 1" and
        /// "bouwdeel soort 2". If the list already holds that many entries, nothing is read again.
        /// The value is unboxed as int, so a count stored as another type throws.
        /// </summary>
        protected internal bool Analyseer()
        {
            if (mInstantie == null) return false;
            var count = (int)Instantie.Items["aantal constructies"].Waarde;

            if (count == mConstructieSoorten.Count) return true;

            for (int i = 0; i < count; i++)
            {
                var naamItem = $"bouwdeel soort {i + 1}";
                var soortItemWaarde = Instantie.Items[naamItem].Waarde.ToString();
                mConstructieSoorten.Add(soortItemWaarde);
            }
            return true;
        }

        /// <summary>
        /// Returns one tuple per build-up item: the lowercased item name, the first related
        /// instance, and the item's ObjectId as text. A null instance gives an empty list.
        /// </summary>
        public static List<Tuple<string, DhInstantie, string>> GeefOpbouwItems(DhInstantie inst)
        {
            var result = new List<Tuple<string, DhInstantie, string>>();
            DhInstantie instantieVoorOpbouwItems = inst;
            if (instantieVoorOpbouwItems == null)
                return result;
            var items = instantieVoorOpbouwItems.GeefOpbouwItems();

            //
            // Door deze code, kun je niet meer via het GOE een opbouw item aanpassen
            // Als je hier de preferentie kunt aangeven, is alles opgelost. 
            // Eigenlijk heb je op de bouwlagen het liefst ook het hele cluster stijlen
            // De items die we nu als basis hebben, hebben we ook op de bouwdelen
            // Als ik de juiste instantie ingeef, dan lukt alles goed.
            // 
            DhInstantie onderliggendInstantiePerSamenstellingItem = null;
            // If the instance has a JointComposition item with a relation, the items of that
            // composition instance are used in its place. The loop stops at the first such item.
            foreach (DhItemOpbouw item in items)
            {
                if (item.ObjectId == Property.JointComposition && item.Relatie != null && item.Relatie.Count > 0)
                {
                    onderliggendInstantiePerSamenstellingItem = instantieVoorOpbouwItems.Model[item.Relatie[0]] as DhInstantie;
                    break;
                }
            }
            if (onderliggendInstantiePerSamenstellingItem != null)
            {
                items = onderliggendInstantiePerSamenstellingItem.GeefOpbouwItems();
            }

            // Items whose first relation does not resolve to a DhInstantie are skipped as well.
            // Relations are always resolved through the original instance's model, even when the
            // items come from the composition.
            foreach (DhItemOpbouw item in items)
            {
                //
                // Dit voorkomt dat bevroren dan wel opgesloten instanties worden geselecteerd
                //
                if (item.Relatie == null || item.Relatie.Count == 0)
                    continue;

                var relatieInstantie = instantieVoorOpbouwItems.Model[item.Relatie[0]] as DhInstantie;
                if (relatieInstantie != null)
                {
                    result.Add(Tuple.Create(item.Naam.ToLower(), relatieInstantie, item.ObjectId.ToString()));
                }
            }
            return result;
        }

        public List<Tuple<string, DhInstantie, string>> GeefOpbouwItems()
        {
            List<Tuple<string, DhInstantie, string>> result = GeefOpbouwItems(Instantie);
            return result;
        }

        public DhInstantie Instantie => mInstantie;

        /// <summary>
        /// Instance linked by the first relation of the JointComposition item. It is null when that
        /// item is missing, is not a build-up item, or has no relation.
        /// </summary>
        protected DhInstantie SamenstellingInstantie
        {
            get
            {
                DhInstantie result = null;
                var jointCompostionItem = Instantie.Items[Property.JointComposition] as DhItemOpbouw;
                if (jointCompostionItem == null)
                    return result;
                if (jointCompostionItem.Relatie == null || jointCompostionItem.Relatie.Count == 0)
                    return result;

                result = Instantie.Model[jointCompostionItem.Relatie[0]] as DhInstantie;
                return result;
            }
        }

        /// <summary>
        /// Zero until Analyseer has filled the list.
        /// </summary>
        protected int AantalConstructies => mConstructieSoorten.Count();

        /// <summary>
        /// Does not start the analysis, so it reads false before the first analysis even when a
        /// parent would be found.
        /// </summary>
        public bool HeeftParent => mParent != null;

        /// <summary>
        /// Starts the analysis if needed, so a parent is set when one can be found.
        /// </summary>
        protected DhInstantie Parent
        {
            get
            {
                AnalyseerBasisWaarden();
                return mParent;
            }
        }

        public abstract void SetPropertiesAndValues();

        /// <summary>
        /// Order matters: the analysis takes the first type in this list that yields a
        /// construction.
        /// </summary>
        public abstract List<Guid> ParentTypes();

        public abstract List<Guid> OnderscheidendeDOIDs();

        /// <summary>
        /// Looks up BUILDING-class instances linked to the joint. It returns the first one that has
        /// at least one JOINT-class sub instance of the given type, or null when none does.
        /// </summary>
        protected DhInstantie GeefParentVanType(Guid vanType)
        {
            var instanceModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
            return instanceModel.GeefSubInstantieInstanties(Instantie.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .FirstOrDefault(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, vanType).Count > 0);
        }

        /// <summary>
        /// Same lookup as GeefParentVanType, but returns every matching construction; the list is
        /// empty when none match.
        /// </summary>
        protected List<DhInstantie> GeefParentsVanType(Guid vanType)
        {
            var instanceModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
            return instanceModel.GeefSubInstantieInstanties(Instantie.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .Where(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, vanType).Count > 0).ToList();
        }

        public static List<DhInstantie> GeefParentsVanType(DhInstantie instance, Guid vanType)
        {
            var instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
            return instanceModel.GeefSubInstantieInstanties(instance.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .Where(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, vanType).Count > 0).ToList();
        }

        /// <summary>
        /// Facades are tried first; common walls are tried only when no facade construction
        /// matches.
        /// </summary>
        public static DhInstantie GeefParentVanTypeWand(DhInstantie knoopInstantie)
        {
            DhInstantie parent = null;
            var instanceModel = knoopInstantie.Model.InstantiesModel as DhInstantiesModel;
            parent = instanceModel.GeefSubInstantieInstanties(knoopInstantie.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .FirstOrDefault(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, StructureItem.BuildingFacades).Count > 0);

            if (parent == null)
            {
                parent = instanceModel.GeefSubInstantieInstanties(knoopInstantie.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .FirstOrDefault(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, StructureItem.BuildingCommonWalls).Count > 0);
            }
            return parent;
        }

        /// <summary>
        /// Same lookup, restricted to roof constructions.
        /// </summary>
        public static DhInstantie GeefParentVanTypeDak(DhInstantie knoopInstantie)
        {
            var instanceModel = knoopInstantie.Model.InstantiesModel as DhInstantiesModel;
            return instanceModel.GeefSubInstantieInstanties(knoopInstantie.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .FirstOrDefault(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, StructureItem.BuildingRoofs).Count > 0);
        }

        /// <summary>
        /// Builds a construction part with the flag set to true and returns the package it finds; a
        /// null parent gives null.
        /// </summary>
        public static DhSchilPakketOpbouw GeefSchilOpbouw(DhInstantie VoorDezeOuder)
        {
            if (VoorDezeOuder == null)
                return null;
            var c = DhConstructieDeel.MaakConstructieDeel(VoorDezeOuder, true);
            var pakket = c.ZoekPakketOpbouw();
            return pakket;
        }

        private void AnalyseerBasisWaarden()
        {
            // Fields are not refreshed after the first run; a changed model needs a new object.
            if (mAnalyseGedaan)
            {
                return;
            }
            // Overrides or getters that run during the analysis would start it again; this throws
            // in that case.
            if (mAnalyseActief)
            {
                throw new DhException("Knooplijn Analyse voor " + Instantie.Naam + " recursief aan geroepen.");
            }
            mAnalyseActief = true;

            // Default 3000-long segments along X from the origin. They stay in place when there is
            // no parent or the parent has no shell fills.
            mSegmentOrigineel = new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(3000, 0, 0));
            mOffsetSegmentOrigineel = new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(3000, 0, 0));

            DhInstantie parent = null;
            var instanceModel = this.Instantie.Model.InstantiesModel as DhInstantiesModel;
            foreach (var p in ParentTypes())
            {
                // Every candidate type is tried in turn. The plain tree parent is used only when
                // no construction of any type in ParentTypes() holds the joint.
                parent = instanceModel.GeefSubInstantieInstanties(this.Instantie.ObjectId, DhDbKlasseEnum.BUILDING)
                .Cast<Guid>().Select(instanceModel.GeefInstantie)
                .FirstOrDefault(construction => instanceModel.GeefSubInstantieInstanties(construction.ObjectId, DhDbKlasseEnum.JOINT, p).Count > 0);
                if (parent != null) break;
            }
            // Falls back to the plain tree parent, which then takes the parent branch below as
            // well.
            if (parent == null) parent = InstanceTree.GetParent(this.Instantie);

            //
            // Wanneer je in html samenstellingsinstantie wilt tonen, je de parent voor dit knoopvlak wilt bepalen
            // en niet hoeft te weten of hij tot het juiste dak, gevel, vloer of verdiepingsvloer hoort
            //

            if (parent != null)
            {
                mParent = parent;
                var constructionPart = DhConstructieDeel.MaakConstructieDeel(parent);
                // With no construction part, mHellingGrad keeps its current value, which is 0 on a
                // first run, so mHelling becomes 0.
                if (constructionPart != null) mHellingGrad = constructionPart.Hellingshoek;
                mHelling = DhGeRichting.GradNaarRad(mHellingGrad);

                //
                // Er zijn OWO-systemen waarin wordt gewerkt met dakschilvullingen die dezelfde ConstructieReferentie kenmerken
                // Daar werd tot nu toe de eerste gebruikt om de uitlijning te bepalen, hier maken we daar verandering in: als
                // er meer dan een DakSchilvulling CR gebruikt wordt, kijken we in welk segment het onderdeel valt dat we top 
                // resulaat willen hebben en gebruiken die waarden.
                // 
                if (constructionPart != null && constructionPart.SchilVullingen.Count > 0)
                {
                    this.mSchilDikte = constructionPart.SchilVullingen.FirstOrDefault().SchilDikte;
                    this.mSchilUitlijning = constructionPart.SchilVullingen.FirstOrDefault().SchilUitlijning;

                    // Finish thickness comes from the first package entry; otherwise the default
                    // of 65 stays.
                    var pakket = constructionPart.ZoekPakketOpbouw();
                    if (pakket != null && pakket.Count != 0)
                    {
                        this.mDakAfwerkingDikte = pakket.FirstOrDefault().Dikte;
                    }

                    // Uses the segment that the construction part returns for this joint, else the
                    // joint's world line. The "as" cast gives null for a non-segment, which skips
                    // the local-frame block.
                    var correctieSegment = constructionPart.ZoekInSegmenten(Instantie);
                    if (correctieSegment != null)
                    {
                        mSegmentOrigineel = correctieSegment.Copy() as DhGeLijnSegment;
                    }
                    else
                    {
                        mSegmentOrigineel = ConstructionGeometry.GetWorldLine(Instantie) as DhGeLijnSegment;
                    }
                    // Without an offset segment, the offset copy equals the main segment, so both
                    // lines start together.
                    if (constructionPart != null) correctieSegment = constructionPart.ZoekInOffsetSegmenten(Instantie);
                    if (correctieSegment != null)
                    {
                        mOffsetSegmentOrigineel = correctieSegment.Copy() as DhGeLijnSegment;
                    }
                    else if (mSegmentOrigineel != null)
                    {
                        mOffsetSegmentOrigineel = mSegmentOrigineel.Copy() as DhGeLijnSegment;
                    }
                }
            }
            else
            {
                // Without a parent, the slope is DefaultDakHelling (35 unless overridden),
                // replaced by the instance's "helling" property when present. For example, 35
                // degrees gives about 0.6109 rad.
                bool isAanwezig = false;
                this.mHellingGrad = this.DefaultDakHelling();
                var helling = Instantie.GeefEigenschap("helling", ref isAanwezig);
                if (isAanwezig)
                {
                    this.mHellingGrad = (double)helling;
                }
                this.mHelling = DhGeRichting.GradNaarRad(mHellingGrad);
            }

            if (mSegmentOrigineel != null)
            {
                // The same two transforms are applied to both segments, so their relative offset
                // is kept. First the begin point is moved to the origin, then the rotations about
                // Z and Y take out the start direction's angles.
                var vanOpRichting = new DhGeTransformatie();
                var setEnRol = new DhGeTransformatie();

                var richting = mSegmentOrigineel.GeefStartRichting().Genormaliseerd();

                setEnRol.RoteerZ(-richting.HoekX());
                setEnRol.RoteerY(richting.HoekZ());

                vanOpRichting.Verplaats(-mSegmentOrigineel.BeginPunt);

                mStramienKnooplijn = new DhGeLijnSegment(mSegmentOrigineel);
                mStramienKnooplijn.Transformeer(vanOpRichting);
                mStramienKnooplijn.Transformeer(setEnRol);

                mBovenkantDakAfwerking = new DhGeLijnSegment(mOffsetSegmentOrigineel);
                mBovenkantDakAfwerking.Transformeer(vanOpRichting);
                mBovenkantDakAfwerking.Transformeer(setEnRol);

                // Normally the local segment direction; parentless joints with a JointSlopeX can
                // replace it below.
                mKnooplijnSegmentRichting = this.mStramienKnooplijn.GeefStartRichting().Genormaliseerd();

                // Voor daken die geen volgend dak constructies hebben, is het belangrijk dat we weten dat in het midden van het dak er ook constructie aanwezig is

                if (parent == null)
                {
                    // A nonzero JointSlopeX turns the direction into the X axis rotated about Y by
                    // minus that angle. For example, 30 rotates it by -30 degrees.
                    double dakConstructieDakrichtingsgraad = this.Instantie.GeefEigenschapWaarde<double>(Property.JointSlopeX);

                    if (dakConstructieDakrichtingsgraad != 0)
                    {
                        mKnooplijnSegmentRichting = new DhGeRichting(1, 0, 0);
                        var corrVoorDakRichtingsgraad = new DhGeTransformatie();
                        corrVoorDakRichtingsgraad.RoteerY(DhGeRichting.GradNaarRad(-dakConstructieDakrichtingsgraad));
                        corrVoorDakRichtingsgraad.Transformeer(mKnooplijnSegmentRichting);
                    }

                    bool isAanwezig = false;
                    // The overhang moves the segment by -overhang in Y and by tan(slope) times
                    // overhang in Z: up for names containing "nok", down otherwise. For example,
                    // 500 at 35 degrees gives a Z shift of about 350.1.
                    var overstek = Instantie.GeefEigenschap("overstekmaat", ref isAanwezig);
                    if (isAanwezig)
                    {
                        var overstekWaarde = DhWaarde.ObjectToDouble(overstek, out isAanwezig);
                        DhGeTransformatie corr = null;
                        if (Instantie.Naam.ToLower().Contains("nok"))
                        {
                            corr = new DhGeTransformatie(new DhGePunt(0.0, -overstekWaarde, Math.Tan(this.mHelling) * overstekWaarde));
                        }
                        else
                        {
                            corr = new DhGeTransformatie(new DhGePunt(0.0, -overstekWaarde, -(Math.Tan(this.mHelling) * overstekWaarde)));
                        }
                        mBovenkantDakAfwerking.Transformeer(corr);
                    }
                }

                //
                // Bepaal het overstek segment
                // 
                mOverstekSegment = new DhGeLijnSegment(mBovenkantDakAfwerking);

                // The overhang segment was copied before this shift, so it stays at the offset
                // level. Only the top-of-finish segment moves by shell thickness minus alignment,
                // 165 with the defaults.
                double isolatieDikte = mSchilDikte - mSchilUitlijning;
                // The shift follows HaaksDakHoek, perpendicular to the slope. At slope 0 that is
                // (0,0,1), so the segment rises 165.
                mBovenkantDakAfwerking.Transformeer(new DhGeTransformatie((DhGePunt)(HaaksDakHoek * isolatieDikte)));

                if (parent == null)
                {
                    // Only parentless joints get the derived overhang correction, applied to both
                    // segments; the base version is an identity transform.
                    DhGeTransformatie trans = this.CorrigeerOverstek();
                    mBovenkantDakAfwerking.Transformeer(trans);
                    mOverstekSegment.Transformeer(trans);
                }

                mCorrectie = mBovenkantDakAfwerking.BeginPunt;
            }
            // Done is also set when no segment was formed, so the defaults are returned from then
            // on without retrying.
            mAnalyseActief = false;
            mAnalyseGedaan = true;
        }

        /// <summary>
        /// Two locations match only when both the point and the offset are equal.
        /// </summary>
        private static bool puntengelijk(DhStramienLokatie p1, DhStramienLokatie p2)
        {
            return p1.Punt.Equals(p2.Punt) && p1.Offset.Equals(p2.Offset);
        }

        /// <summary>
        /// Base version returns an identity transform; derived classes override it to move
        /// parentless joints.
        /// </summary>
        protected virtual DhGeTransformatie CorrigeerOverstek()
        {
            DhGeTransformatie result = new DhGeTransformatie();
            return result;
        }


        /// <summary>
        /// Like the getters below, this runs the one-time analysis first and then returns the
        /// cached field.
        /// </summary>
        public DhGeLijnSegment StramienKnooplijn
        {
            get
            {
                AnalyseerBasisWaarden();
                return mStramienKnooplijn;
            }
        }
        public DhGeLijnSegment SegmentOrigineel
        {
            get
            {
                AnalyseerBasisWaarden();
                return mSegmentOrigineel;
            }
        }
        public DhGeLijnSegment OffsetSegmentOrigineel
        {
            get
            {
                AnalyseerBasisWaarden();
                return mOffsetSegmentOrigineel;
            }
        }
        /// <summary>
        /// Returns the offset segment after the insulation shift and any overhang correction.
        /// </summary>
        public DhGeLijnSegment BovenkantDakPakket
        {
            get
            {
                AnalyseerBasisWaarden();
                return mBovenkantDakAfwerking;
            }
        }
        /// <summary>
        /// Returns the offset segment without the insulation shift.
        /// </summary>
        public DhGeLijnSegment OverstekSegment
        {
            get
            {
                AnalyseerBasisWaarden();
                return mOverstekSegment;
            }
        }
        /// <summary>
        /// Begin point of BovenkantDakPakket after all shifts.
        /// </summary>
        public DhGePunt Correctie
        {
            get
            {
                AnalyseerBasisWaarden();
                return mCorrectie;
            }
        }

        public double SchilDikte
        {
            get
            {
                AnalyseerBasisWaarden();
                return this.mSchilDikte;
            }
        }

        public double SchilUitlijning
        {
            get
            {
                AnalyseerBasisWaarden();
                return this.mSchilUitlijning;
            }
        }

        public double HellingGrad
        {
            get
            {
                AnalyseerBasisWaarden();
                return mHellingGrad;
            }
        }
        public double Helling
        {
            get
            {
                AnalyseerBasisWaarden();
                return mHelling;
            }
        }

        public double DakAfwerkingDikte
        {
            get
            {
                AnalyseerBasisWaarden();
                return this.mDakAfwerkingDikte;
            }
        }

        /// <summary>
        /// Can differ from the direction of StramienKnooplijn for parentless joints that have a
        /// nonzero JointSlopeX.
        /// </summary>
        public DhGeRichting SegmentRichting
        {
            get
            {
                AnalyseerBasisWaarden();
                return this.mKnooplijnSegmentRichting;
            }
        }

        /// <summary>
        /// Used only when the joint has no parent and no "helling" property.
        /// </summary>
        public virtual double DefaultDakHelling()
        {
            return 35.0;
        }

        /// <summary>
        /// Unit vector (0, -sin a, cos a), perpendicular to the slope direction (0, cos a, sin a).
        /// For example, 35 degrees gives about (0, -0.574, 0.819). It reads mHellingGrad directly
        /// and does not start the analysis.
        /// </summary>
        protected virtual DhGeRichting HaaksDakHoek
        {
            get
            {
                double slopeRad = DhGeRichting.GradNaarRad(mHellingGrad);
                var sin = Math.Sin(slopeRad);
                var cos = Math.Cos(slopeRad);
                DhGeRichting r = new DhGeRichting(0, -sin, cos);
                return r.Genormaliseerd();
            }
        }

        /// <summary>
        /// Runs the analysis first, then computes the endpoint matches once and keeps them.
        /// </summary>
        protected List<Tuple<DhInstantie, bool>> KnooplijnenOpKnooppunten
        {
            get
            {
                AnalyseerBasisWaarden();
                if (mKnooplijnenOpKnooppunten == null)
                {
                    mKnooplijnenOpKnooppunten = KnooplijnenOpEindpunten();
                }
                return mKnooplijnenOpKnooppunten;
            }
        }

        /// <summary>
        /// Checks every joint of every roof in the building ancestor, except this one, against the
        /// begin and end of this joint's grid line. A match on the begin point is marked true and a
        /// match on the end point false. A joint can appear more than once, and the list is empty
        /// when no building ancestor exists.
        /// </summary>
        private List<Tuple<DhInstantie, bool>> KnooplijnenOpEindpunten()
        {
            var result = new List<Tuple<DhInstantie, bool>>();
            var buildingInstantie = InstanceTree.GetAncestor(Instantie, DhDbKlasseEnum.BUILDING);
            if (buildingInstantie == null)
                return result;

            var gridLine = ConstructionGeometry.GetGridLine(Instantie);
            foreach (DhInstantie roof in buildingInstantie.Typed<IBuilding>().Roofs().Instances())
            {
                foreach (DhInstantie ljt in roof.Typed<IConstruction>().Joints().Instances())
                {
                    if (ljt.ObjectId == Instantie.ObjectId)
                        continue;

                    foreach (var punt in ConstructionGeometry.GetGridLine(ljt).GeefBepalendePunten())
                    {
                        if (puntengelijk(punt, gridLine.BeginPunt))
                        {
                            result.Add(Tuple.Create(ljt, true));
                        }
                        if (puntengelijk(punt, gridLine.EindPunt))
                        {
                            result.Add(Tuple.Create(ljt, false));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Base version returns an empty list.
        /// </summary>
        public virtual List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return new List<Guid>();
        }

        /// <summary>
        /// The static flag is set while the derived code builds the geometry and reset in finally.
        /// A DhException stops the build, but the geometry gathered so far is still processed and
        /// returned.
        /// </summary>
        public DhGeGeometrie Geometrie()
        {
            DhGeGeometrie result = null;

            result = new DhGeGeometrie();
            try
            {
                DhKnoopLijnOnderdeel.GeometrieAanHetBerekenen = true;
                this.VerwerkKnoopGeometrie(result);
            }
            catch (DhException)
            {
                DhKnoopLijnOnderdeel.GeometrieAanHetBerekenen = false;
            }
            finally
            {
                DhKnoopLijnOnderdeel.GeometrieAanHetBerekenen = false;
            }

            // Tijdelijke ingreep met ObjectId reference bij geometrie: In de display C++ wordt gekeken
            // naar deze property en wordt in notificatie proces (update knoop op aanpassing modellinktree instantie)
            // aangepast
            var propValue = Instantie.ObjectId.ToString();
            // Tags every solid and model placement with the joint's object id as text.
            foreach (DhGeElement m in result.Model3D.Where(x => x is DhGeMassiefElement || x is DhGeModelPlaatsing))
            {
                if (m is DhGeModelPlaatsing)
                    (m as DhGeModelPlaatsing).ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, propValue);
                else if (m is DhGeMassiefElement)
                    (m as DhGeMassiefElement).ZetInfo(DhGeCadCode.ObjectVerwijzingCode, propValue);
            }

            //
            // Tijdelijke hack die de cad-regelmatigheid oplost
            //
            GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(result, Instantie.Model);


            // Makes sure a SNEDE_BUIZEN cut exists by adding an empty one when it is missing.
            if (result.Snedes[SnedeType.SNEDE_BUIZEN] == null)
            {
                DhGe2DModel buizen = new DhGe2DModel(SnedeType.SNEDE_BUIZEN);
                result.Snedes.Add(buizen);
            }

            return result;
        }

        /// <summary>
        /// Derived classes add their shapes to the geometry they are given.
        /// </summary>
        protected abstract void VerwerkKnoopGeometrie(DhGeGeometrie bron);

        public static double HalfPI
        {
            get { return Math.PI / 2; }
        }

        /// <summary>
        /// Returns origin plus the offset from Rela(hoek, afstand).
        /// </summary>
        protected DhGePunt Rela(DhGePunt origin, double hoekInRad, double afstand)
        {
            return new DhGePunt(origin) + Rela(hoekInRad, afstand);
        }

        /// <summary>
        /// Offset in the YZ plane: y = cos(angle) times distance and z = sin(angle) times distance.
        /// For example, 1000 at 35 degrees gives y about 819.2 and z about 573.6.
        /// </summary>
        protected DhGePunt Rela(double hoekInRad, double afstand)
        {
            DhGePunt p = new DhGePunt();

            var hoekCos = Math.Cos(hoekInRad);
            var zWaarde = Math.Sin(hoekInRad) * afstand;
            var yWaarde = hoekCos * afstand;

            p.y += yWaarde;
            p.z += zWaarde;
            return p;
        }

        /// <summary>
        /// Reads mHelling directly, so the analysis must have run before this is called.
        /// </summary>
        protected DhGePunt Rela(double afstand)
        {
            return Rela(mHelling, afstand);
        }

        /// <summary>
        /// Treats the distance as horizontal: y = distance and z = tan(slope) times distance. For
        /// example, 1000 at 35 degrees gives z about 700.2.
        /// </summary>
        protected DhGePunt RelaY(double afstand)
        {
            DhGePunt p = new DhGePunt();
            var zWaarde = Math.Tan(mHelling) * afstand;

            p.y += afstand;
            p.z += zWaarde;
            return p;
        }

        /// <summary>
        /// Treats the distance as vertical: z = distance and y = distance / tan(slope). For
        /// example, 1000 at 35 degrees gives y about 1428.1. At slope 0 the tangent is 0 and y
        /// becomes infinite.
        /// </summary>
        protected DhGePunt RelaZ(double afstand)
        {
            DhGePunt p = new DhGePunt();
            var tan = Math.Tan(mHelling);
            var yWaarde = afstand / tan;

            p.y += yWaarde;
            p.z += afstand;
            return p;
        }

    }
}
