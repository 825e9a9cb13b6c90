/*
 * Builds and caches the 2D cross-section drawing of a window frame along one cut line, from the
 * fill and profile placements of the active segment's view. Genereer cuts each placement against
 * the flattened cut line and merges the pieces. When a cut of the 3D model through a plane along
 * KijkRichting is produced, that cut replaces the merged result. It then adds reference points,
 * dimensions, marker text and insertion info through virtual hooks that subclasses can fill in.
 * Geometrie triggers generation on first read, and Herteken clears the cache so the next read
 * rebuilds everything. The placements met by the last generation are kept and exposed per kind.
 */
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Subclasses set Type and KijkRichting, which choose the 2D section model used and the
    /// direction of the cut plane, and may override the hooks.
    /// </summary>
    public abstract class DhKozijnSnede
    {
        private DhKozijn mKozijn = null;

        /// <summary>
        /// Index of this section within its list, exposed as Positie.
        /// </summary>
        private int mIndex;
        protected DhGeGeometrie mGeometrie = null;
        private DhGePolylijn mSnedelijn = null;
        /// <summary>
        /// Null until IsLeeg is first read; false once any fill outline of the view crosses the cut
        /// line.
        /// </summary>
        private Boolean? mIsLeeg = null;
        private DhGeRichting mKijkRichting;

        /// <summary>
        /// Resolved through the frame's active segment on every access, so generation uses
        /// whichever segment is active at that moment.
        /// </summary>
        protected FrameView Aanzicht { get { return mKozijn.ActiefSegment.Aanzicht; } }
        /// <summary>
        /// Lazy: the first read runs Genereer, and later reads return the cached result until
        /// Herteken sets it back to null.
        /// </summary>
        public DhGeGeometrie Geometrie { get { Genereer(); return mGeometrie; } }
        public virtual Boolean HeeftVullingen { get { return Vullingen.Count > 0; } }
        public Boolean IsActief { get; internal set; }
        public Boolean IsBerekend { get { return (mGeometrie != null); } }
        /// <summary>
        /// Recomputes on every read by intersecting each fill outline of the view with the cut
        /// line, so the true default only applies while mIsLeeg has no value.
        /// </summary>
        public Boolean IsLeeg
        {
            get
            {
                HeeftZichtbareElementen();
                Boolean retval = true;
                if (mIsLeeg.HasValue)
                {
                    retval = mIsLeeg.Value;
                }
                return retval;
            }
        }
        public DhGeRichting KijkRichting
        {
            get { return mKijkRichting; }
            protected set { mKijkRichting = value; }
        }
        public DhKozijn Kozijn { get { return mKozijn; } }
        /// <summary>
        /// Set to a new Guid for each instance by the constructor.
        /// </summary>
        public Guid LocatieId { get; private set; } = Guid.Empty;
        protected DhGeGeometrie mLocatieGeometrie = null;
        public int Positie { get { return mIndex; } }
        /// <summary>
        /// Filtered fresh from mPlaatsingen on each call; empty until Genereer has run, and
        /// reflects only the last generation.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> Profielen { get { return this.mPlaatsingen.OfType<DhKozijnProfielPlaatsing>().ToList(); } }
        private List<DhKozijnPlaatsing> mPlaatsingen = new List<DhKozijnPlaatsing>();
        /// <summary>
        /// Returns a new copy on each read with every point's z set to 0, so callers work in the
        /// flat plane; null when no cut line was given.
        /// </summary>
        public DhGePolylijn Snedelijn
        {
            get
            {
                DhGePolylijn retval = null;
                if (mSnedelijn != null)
                {
                    retval = mSnedelijn.Copy() as DhGePolylijn;
                    foreach (DhGePunt punt in retval.PolylijnPunten)
                    {
                        punt.z = 0;
                    }
                }
                return retval;
            }
        }
        public SnedeType Type { get; protected set; } = SnedeType.SnedeNaarLinks;
        /// <summary>
        /// Vullingplaatsingen in deze snede
        /// </summary>
        public List<DhKozijnVullingPlaatsing> Vullingen { get { return this.mPlaatsingen.OfType<DhKozijnVullingPlaatsing>().ToList(); } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="kozijn"></param>
        /// <param name="index"></param>
        /// <param name="snedelijn"></param>
        public DhKozijnSnede(DhKozijn kozijn, int index, DhGePolylijn snedelijn)
        {
            mKozijn = kozijn;
            mIndex = index;
            mSnedelijn = snedelijn;
            LocatieId = Guid.NewGuid();
        }

        /// <summary>
        /// Geef de maatlijnpunten van de profielen in deze snede.
        /// </summary>
        /// <returns></returns>
        public virtual DhGePunten GeefMaatlijnPunten()
        {
            DhGePunten retval = new DhGePunten();
            foreach (DhKozijnProfielPlaatsing profiel in Profielen)
            {
                retval.AddRange(profiel.GeefMaatlijnPunten(Snedelijn));
            }
            return retval.SorteerXYZ();
        }

        /// <summary>
        /// Geef de locatie van de geometrie.
        /// </summary>
        /// <returns></returns>
        public virtual DhGeGeometrie GeefLocatieGeometrie()
        {
            return mLocatieGeometrie;
        }

        /// <summary>
        /// Deze methode genereert de gehele geometrie van de snede, aan de hand van de plaatsingen.
        /// </summary>
        public virtual void Genereer()
        {
            // mGeometrie stays null until the merge is finished, so this check alone decides
            // whether generation runs.
            if (mGeometrie == null)
            {
                // Start a new list so placements from an earlier generation are not kept after
                // Herteken.
                mPlaatsingen = new List<DhKozijnPlaatsing>();
                // Alle snede elementen tbv samenvoegen
                List<DhGeGeometrie> inMultiLines = new List<DhGeGeometrie>();

                #region Vullingen
                foreach (DhKozijnVullingPlaatsing plaatsing in Aanzicht.Vullingen)
                {
                    // A divided fill is not cut itself: a fixed fill contributes its
                    // GlasroedePlaatsingen, a rotating fill its Stolpprofiel, and every inner fill
                    // is cut as well.
                    if (plaatsing.IsVerdeeld)
                    {
                        DhKozijnVullingVastPlaatsing vp = plaatsing as DhKozijnVullingVastPlaatsing;
                        if (vp != null)
                        {
                            foreach (DhKozijnProfielPlaatsing glasroede in vp.GlasroedePlaatsingen)
                            {
                                DhGeGeometrie snede = glasroede.GeefSnede(Snedelijn);
                                // Only placements whose cut is non-null are recorded, together
                                // with their cut piece.
                                if (snede != null)
                                {
                                    inMultiLines.Add(snede);
                                    mPlaatsingen.Add(glasroede);
                                }
                            }
                        }
                        else
                        {
                            DhKozijnVullingDraaiPlaatsing dp = plaatsing as DhKozijnVullingDraaiPlaatsing;
                            if (dp != null)
                            {
                                DhGeGeometrie snede = dp.Stolpprofiel.GeefSnede(Snedelijn);
                                if (snede != null)
                                {
                                    inMultiLines.Add(snede);
                                    mPlaatsingen.Add(dp);
                                }
                            }
                        }

                        foreach (DhKozijnVullingPlaatsing ivp in plaatsing.InnerVullingPlaatsingen)
                        {
                            DhGeGeometrie snede = ivp.GeefSnede(Snedelijn);
                            if (snede != null)
                            {
                                inMultiLines.Add(snede);
                                mPlaatsingen.Add(ivp);
                            }
                        }
                    }
                    else
                    {
                        DhGeGeometrie snede = plaatsing.GeefSnede(Snedelijn);
                        if (snede != null)
                        {
                            inMultiLines.Add(snede);
                            mPlaatsingen.Add(plaatsing);
                        }
                    }
                }
                #endregion

                #region Profielen
                // Profile placements are cut after the fills, so fills come first in mPlaatsingen.
                foreach (DhKozijnProfielPlaatsing plaatsing in Aanzicht.Profielen)
                {
                    DhGeGeometrie snede = plaatsing.GeefSnede(Snedelijn);
                    if (snede != null)
                    {
                        inMultiLines.Add(snede);
                        mPlaatsingen.Add(plaatsing);
                    }
                }
                #endregion

                // Combine all pieces into one geometry whose Snedes are indexed by SnedeType.
                DhGeGeometrie merge = DhKozijnGeometrieHelper.GeometrieSamenVoegen(inMultiLines);
                DhGePunt meestLinks = Snedelijn.GeefStartPunt();
                // Clamp the start of the cut line into the non-negative quadrant before it becomes
                // the plane origin; a start of (-20, 35) becomes (0, 35).
                if (meestLinks.x < 0) { meestLinks.x = 0; }
                if (meestLinks.y < 0) { meestLinks.y = 0; }
                // The last section model of the view's schematic drawing converts the local start
                // point into global coordinates for the plane origin.
                DhGePunt globaleOorsprongVlak = Aanzicht.AanzichtSchematisch.Snedes.Last.TransformeerNaarGlobaal(meestLinks);

                DhGeBasisVlakPlat vlak = new DhGeBasisVlakPlat(KijkRichting, globaleOorsprongVlak);
                // Cut the 3D model with a plane through that origin facing KijkRichting; the
                // result can be null.
                DhGe2DModel snedeModel = DhKozijnGeometrieHelper.MaakSnede(Aanzicht.Geometrie3D.Geometrie, vlak, Type, Aanzicht.BasisCadcodeGrondstof);
                // Without a 3D cut, the merged placement section of this Type is used as is;
                // otherwise that section is appended to the 3D cut and the 3D model's definitions
                // are merged into the merge.
                if (snedeModel == null)
                {
                    snedeModel = merge.Snedes[Type];
                }
                else
                {
                    // Definities herstellen
                    snedeModel.AddRange(merge.Snedes[Type]);
                    merge.MergeDefinities(Aanzicht.Geometrie3D.Geometrie);
                }
                // Keep only the chosen section model, so the generated geometry holds exactly this
                // one model.
                merge.Snedes.Clear();
                merge.Snedes.Add(snedeModel);
                // Cache before the hooks: they read Geometrie, and with mGeometrie set that
                // property returns at once instead of entering Genereer again.
                mGeometrie = merge;

                // Reference points are taken from the bounding box before any text or insertion
                // points are added by the later hooks.
                VoegReferentiePuntenToe();
                VoegMaatlijnenToe();
                VoegMerktekstToe();
                VoegInvoegInfoToe();
            }
        }

        /// <summary>
        /// Forceer herberekening van inhoud
        /// </summary>
        public void Herteken()
        {
            // Only drops the cached geometry; mPlaatsingen is replaced at the next generation.
            mGeometrie = null;
        }

        /// <summary>
        /// Maak vlak voor invoeging in Cad
        /// </summary>
        /// <param name="snijlijn"></param>
        /// <param name="richting"></param>
        /// <returns></returns>
        public static DhGeBasisVlakPlat SnedeVlak(DhGePolylijn snijlijn, DhGeRichting richting)
        {
            // A throwaway geometry with one SnedeNaarLinks model exists only to use that model's
            // TransformeerNaarGlobaal on the start point; unlike Genereer, the point is neither
            // flattened nor clamped.
            DhGeGeometrie tmp = new DhGeGeometrie();

            DhGe2DModel snedeOid = new DhGe2DModel(SnedeType.SnedeNaarLinks);
            tmp.Snedes.Add(snedeOid);
            DhGePunt oorsprong = snijlijn.GeefStartPunt();
            DhGePunt globaleOorsprong = tmp.Snedes.Last.TransformeerNaarGlobaal(oorsprong);

            return new DhGeBasisVlakPlat(richting, globaleOorsprong);
        }

        /// <summary>
        /// Voeg invoegpunten toe aan de snede.
        /// </summary>
        protected virtual void VoegInvoegInfoToe()
        {
            // Intermediate profiles are left out and the rest sorted with SorteerTussenpunt;
            // eerste and laatste are the first and last after sorting, each null when it is not a
            // frame placement.
            List<DhKozijnProfielPlaatsing> profielen = Profielen.Where(c => !c.IsTussenPlaatsing).ToList();
            profielen.Sort(DhKozijnProfielPlaatsing.SorteerTussenpunt);
            DhKozijnProfielKaderPlaatsing eerste = profielen.First() as DhKozijnProfielKaderPlaatsing;
            DhKozijnProfielKaderPlaatsing laatste = profielen.Last() as DhKozijnProfielKaderPlaatsing;

            // Template symbols for both ends are placed first, then the paired insertion points.
            VoegASDinvoegpuntenToe(eerste);
            VoegASDinvoegpuntenToe(laatste);

            VoegAlfaInvoegpuntenToe(eerste, laatste);

            // Bounding box of this section before the texts are placed: text goes at the
            // lower-left front corner for eerste and the lower-right front corner for laatste,
            // except that SnedeNaarLinks uses the upper-left front corner for laatste.
            DhGeBoundingBox box = DhKozijnGeometrieHelper.BepaalBoundingBox(mGeometrie, Type);
            DhGeSchaalSet schaalset = new DhGeSchaalSet(true);
            if (eerste != null && !string.IsNullOrEmpty(eerste.GeefInvoegtypeSOLRADEX()))
            {
                DhGePunt linksOnder = box.LinksOnderVoor;
                mGeometrie.Snedes[Type].PlaatsTekst(eerste.GeefInvoegtypeSOLRADEX(), linksOnder, "5", schaalset, false);
            }
            if (laatste != null && !string.IsNullOrEmpty(laatste.GeefInvoegtypeSOLRADEX()))
            {
                DhGePunt rechtsOnder = box.RechtsOnderVoor;
                if (Type == SnedeType.SnedeNaarLinks)
                {
                    rechtsOnder = box.LinksBovenVoor;
                }
                mGeometrie.Snedes[Type].PlaatsTekst(laatste.GeefInvoegtypeSOLRADEX(), rechtsOnder, "5", schaalset, false);
            }
        }

        /// <summary>
        /// Deze methode moet worden overschreven door erfgenamen die hierop kunnen inspringen.
        /// </summary>
        protected virtual void VoegMaatlijnenToe()
        {

        }

        /// <summary>
        /// Deze methode moet worden overschreven door erfgenamen die hierop kunnen inspringen.
        /// </summary>
        protected virtual void VoegMerktekstToe()
        {

        }

        /// <summary>
        /// Adds a clickable point at each of the four front corners of every section model's
        /// bounding box, skipping corners that are null or compare equal to a newly constructed
        /// DhGePunt.
        /// </summary>
        protected virtual void VoegReferentiePuntenToe()
        {
            for (int i = 0; i < Geometrie.Snedes.Count; i++)
            {
                DhGePunt referentiePunt = new DhGePunt();
                // Each model's plane is mapped back to its SnedeType to pick the bounding box for
                // that model.
                SnedeType st = DhGe2DModel.BasisVlakNaarSnede(Geometrie.Snedes[i].SnedeVlak);
                DhGeBoundingBox bb = DhKozijnGeometrieHelper.BepaalBoundingBox(Geometrie, st);
                if (bb.LinksOnderVoor != null && bb.LinksOnderVoor != referentiePunt)
                {
                    DhGeAanklikPunt punt = new DhGeAanklikPunt(bb.LinksOnderVoor);
                    Geometrie.Snedes[i].Add(punt);
                }
                if (bb.LinksBovenVoor != null && bb.LinksBovenVoor != referentiePunt)
                {
                    DhGeAanklikPunt punt = new DhGeAanklikPunt(bb.LinksBovenVoor);
                    Geometrie.Snedes[i].Add(punt);
                }
                if (bb.RechtsBovenVoor != null && bb.RechtsBovenVoor != referentiePunt)
                {
                    DhGeAanklikPunt punt = new DhGeAanklikPunt(bb.RechtsBovenVoor);
                    Geometrie.Snedes[i].Add(punt);
                }
                if (bb.RechtsOnderVoor != null && bb.RechtsOnderVoor != referentiePunt)
                {
                    DhGeAanklikPunt punt = new DhGeAanklikPunt(bb.RechtsOnderVoor);
                    Geometrie.Snedes[i].Add(punt);
                }
            }
        }

        /// <summary>
        /// Sets mIsLeeg to false as soon as one fill outline intersects the cut line, and to true
        /// when none does or the view has no fills.
        /// </summary>
        private void HeeftZichtbareElementen()
        {
            Boolean leeg = false;
            foreach (DhKozijnVullingPlaatsing plaatsing in Aanzicht.Vullingen)
            {
                DhGePolylijn vulling = plaatsing.Buitenkant as DhGePolylijn;
                if (vulling.Snij(Snedelijn).Count > 0)
                {
                    leeg = true;
                    break;
                }
            }
            mIsLeeg = !leeg;
        }

        /// <summary>
        /// Pairs insertion points of the first and last frame profile by Code and adds both points
        /// of each pair in this section's local coordinates; with codes A, B on eerste and B, C on
        /// laatste only the two B points are added. Outer frames add every matched pair as drawing
        /// aids with a scale set, other frames only pairs whose first point has type DhInvoegPunt.
        /// </summary>
        private void VoegAlfaInvoegpuntenToe(DhKozijnProfielKaderPlaatsing eerste, DhKozijnProfielKaderPlaatsing laatste)
        {
            // Any exception, including one from a null eerste or laatste, ends the loops and is
            // ignored, leaving the points added so far.
            try
            {
                List<DhKozijnInvoegPunt> puntenEerste = eerste.GeefInvoegpunten();

                List<DhKozijnInvoegPunt> puntenLaatste = laatste.GeefInvoegpunten();

                if (Kozijn.IsBuitenkozijn)
                {
                    for (int i = 0; i < puntenEerste.Count; i++)
                    {
                        DhKozijnInvoegPunt x1 = puntenEerste[i];
                        DhKozijnInvoegPunt x2 = puntenLaatste.Find(c => c.Code == puntenEerste[i].Code);
                        if (x2 != null)
                        {
                            DhGeInvoegPunt invoegpunt = new DhGeInvoegPunt(mGeometrie.Snedes[Type].TransformeerNaarLokaal(x1.Punt), new DhGeSchaalSet(true));
                            invoegpunt.WeergaveStatus = WeergaveStatusType.Tekenhulp;
                            mGeometrie.Snedes[Type].Add(invoegpunt);

                            invoegpunt = new DhGeInvoegPunt(mGeometrie.Snedes[Type].TransformeerNaarLokaal(x2.Punt), new DhGeSchaalSet(true));
                            invoegpunt.WeergaveStatus = WeergaveStatusType.Tekenhulp;
                            mGeometrie.Snedes[Type].Add(invoegpunt);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < puntenEerste.Count; i++)
                    {
                        DhKozijnInvoegPunt x1 = puntenEerste[i];
                        DhKozijnInvoegPunt x2 = puntenLaatste.Find(c => c.Code == puntenEerste[i].Code);
                        if (x1.Type == DhKozijnInvoegPuntTypeEnum.DhInvoegPunt && x2 != null)
                        {
                            DhGeInvoegPunt invoegpunt = new DhGeInvoegPunt(mGeometrie.Snedes[Type].TransformeerNaarLokaal(x1.Punt));
                            mGeometrie.Snedes[Type].Add(invoegpunt);

                            invoegpunt = new DhGeInvoegPunt(mGeometrie.Snedes[Type].TransformeerNaarLokaal(x2.Punt));
                            mGeometrie.Snedes[Type].Add(invoegpunt);
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// For every DhSjabloon point of the profile, places the definition named by its Code at
        /// that point, moved into local coordinates and on layer 3.
        /// </summary>
        private void VoegASDinvoegpuntenToe(DhKozijnProfielKaderPlaatsing profiel)
        {
            // An exception, including one from a null profile, stops placement for this profile
            // and is ignored.
            try
            {
                List<DhKozijnInvoegPunt> puntenEerste = profiel.GeefInvoegpunten();
                foreach (DhKozijnInvoegPunt x1 in puntenEerste)
                {
                    if (x1.Type == DhKozijnInvoegPuntTypeEnum.DhSjabloon)
                    {
                        // Reuse the definition for this code if one exists, otherwise register a
                        // new form-fixed one, so repeated codes share a single definition.
                        DhGe2DModelDefinitie model = mGeometrie.ModelDefinities[x1.Code] as DhGe2DModelDefinitie;
                        if (model == null)
                        {
                            model = new DhGe2DVormvasteDefinitie(x1.Code);
                            mGeometrie.ModelDefinities.Add(model);
                        }

                        DhGeModelPlaatsing plaatsing = model.MaakPlaatsing();
                        plaatsing.Laag = new DhGeLaag("3");

                        DhGeTransformatie trans = new DhGeTransformatie();
                        DhGePunt punt = mGeometrie.Snedes[Type].TransformeerNaarLokaal(x1.Punt);

                        trans.Verplaats(punt);
                        plaatsing.Transformeer(trans);
                        mGeometrie.Snedes[Type].Add(plaatsing);
                    }
                }
            }
            catch (Exception e)
            {

            }
        }
    }
}
