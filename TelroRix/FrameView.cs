/*
 * Keeps a frame's profile and infill placements, their relations and extension data, and derives
 * many geometries from them: front and back views, plan and section cuts, 3D, edited 3D, 2.5D, a
 * schematic front view, the opening outline and bitmap previews. Most geometry getters first call
 * a Bepaal or Maak step with a null argument and then return the backing field. The Heeft
 * properties test those same fields without starting a build. Cut sets for plan and section are
 * taken from the current session's active segment grid on first read. Background workers are held
 * in a list that the busy check and the cancel method both read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using Dh2DMapper;
using Dh3DMapper;
using BelvoRia;
using DhOplosser;
using FenleRex;

namespace TelroRix
{
    public partial class FrameView
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnAanzicht";
        private const int mKlasseVersie = 1;

        public event MaakGeometrieCompletedDelegate MaakGeometrieCompleted;
        public event MaakGeometrieStartedDelegate MaakGeometrieStarted;
        public event MaakGeometrieAfgebrokenDelegate MaakGeometrieAfgebroken;
        public event MaakGeometrieFailedDelegate MaakGeometrieFailed;

        /// <summary>
        /// Created up front, so the getter returns a usable object unless a caller assigns null.
        /// </summary>
        private DhKozijnProfielKleur mProfielKleuren = new DhKozijnProfielKleur();
        /// <summary>
        /// Geometry caches: null means not built yet. The Heeft properties and IsGeometrieUptodate
        /// test these fields directly.
        /// </summary>
        private DhKozijnGeometrie mGeometrie3D;
        private DhKozijnGeometrie mGeometrie3DBewerkt;
        private DhKozijnGeometrie mGeometrie2D5;
        private DhGeGeometrie mGeometrieCompleet;
        /// <summary>
        /// Holds the last opening outline computed by Gat. Gat clears it when any step of the
        /// computation throws.
        /// </summary>
        private DhGePolygoon mGat;
        private bool mGespiegeld;

        /// <summary>
        /// When true, the next read of AanzichtSchematisch rebuilds the schematic even if one
        /// exists. The getter sets it back to false after rebuilding.
        /// </summary>
        private bool mAanzichtSchematischOpnieuw = false;
        private DhGeGeometrie mAanzichtSchematisch;

        /// <summary>
        /// Top-level profile placements of the frame. The copy constructor deep-copies each entry,
        /// and the alignment list below in the same way.
        /// </summary>
        List<DhKozijnProfielKaderPlaatsing> mProfielen = new List<DhKozijnProfielKaderPlaatsing>();
        private DhKozijnProfielVerlengden mProfielVerlengden = new DhKozijnProfielVerlengden();
        List<DhKozijnVullingPlaatsing> mVullingen = new List<DhKozijnVullingPlaatsing>();
        List<DhKozijnProfielKaderPlaatsing> mProfielenUitlijnen = new List<DhKozijnProfielKaderPlaatsing>();
        DhKozijnPlaatsingRelaties mRelaties = new DhKozijnPlaatsingRelaties();

        /// <summary>
        /// Per-view caches, each filled by its own on-demand step. IsGeometrieUptodate needs all of
        /// them, except the total component, to be non-null.
        /// </summary>
        private DhKozijnGeometrie mVooraanzicht;
        private DhKozijnGeometrie mAchteraanzicht;
        private DhKozijnGeometrie mPlattegrond;
        private DhKozijnGeometrie mTotaalComponent;
        private DhKozijnGeometrie mDoorsnede;
        private DhKozijnSnedeAanzicht mSnedeVooraanzicht;
        private DhKozijnSnedeAanzicht mSnedeAchteraanzicht;
        /// <summary>
        /// Cut sets taken lazily from the grid. They are subscribed to their position-change
        /// handlers once, when first created.
        /// </summary>
        private DhKozijnSneden mSnedenPlattegrond;
        private DhKozijnSneden mSnedenDoorsneden;

        /// <summary>
        /// When true, a cut set created afterwards is moved to its most interesting position at
        /// creation. Cut sets that already exist are not moved again.
        /// </summary>
        private bool mSnedesOptimaliseren;

        /// <summary>
        /// Background workers for geometry builds. While this list is non-empty in a multi-threaded
        /// session, IsGeometrieAanHetMaken reports busy.
        /// </summary>
        List<BackgroundWorker> mAchtergrondThreads = new List<BackgroundWorker>();
        List<string> mAchtergrondTheadsGeometrieOmschrijving = new List<string>();
        List<DhKozijnVerstekInfo> mVerstekInfo = new List<DhKozijnVerstekInfo>();
        bool mIsGewijzigd;

        /// <summary>
        /// Preview bitmaps are built on the first successful request and reused while the field is
        /// non-null.
        /// </summary>
        private Bitmap mIcon;
        private Bitmap mIcon2D;
        private bool mGeometrieAanHetMaken;
        private DhGePunt mOorsprong = new DhGePunt(0, 0, 0);

        /// <summary>
        /// Leaves both lists empty and every geometry cache null, so each view is built on first
        /// read.
        /// </summary>
        public FrameView()
        {

        }

        /// <summary>
        /// All state comes from XmlRead of the given node.
        /// </summary>
        internal FrameView(XmlNode node)
        {
            XmlRead(node);
        }

        /// <summary>
        /// Fills the placements through Lees from the instance, project and grid.
        /// </summary>
        internal FrameView(DhInstantie kozijn, DhGebouwModel.DhGebouwModel project, DhKozijnGrid grid)
        {
            Lees(kozijn, project, grid);
        }

        /// <summary>
        /// Deep copy of the placement data: the schematic view, 3D geometry, profiles, alignment
        /// profiles, extensions, relations and infills. The other view caches, cut sets and icons
        /// stay null, so the copy rebuilds them on demand. Colours get a fresh object and the
        /// mirrored flag starts false.
        /// </summary>
        internal FrameView(FrameView bron)
        {
            if (bron.mAanzichtSchematisch != null)
            {
                mAanzichtSchematisch = bron.mAanzichtSchematisch.Copy() as DhGeGeometrie;
            }
            mAanzichtSchematischOpnieuw = bron.mAanzichtSchematischOpnieuw;
            if (bron.mGeometrie3D != null)
            {
                // The 3D geometry is rebuilt from separate copies of its geometry, model and
                // display model, keeping the same type. The edited 3D geometry is not copied.
                mGeometrie3D = new DhKozijnGeometrie(bron.mGeometrie3D.Geometrie.Copy() as DhGeGeometrie, bron.mGeometrie3D.Model.Copy() as DhGeElementen, bron.mGeometrie3D.AfbeeldModel.Copy() as DhGeElementen, bron.mGeometrie3D.Type);
            }
            foreach (DhKozijnProfielKaderPlaatsing eenProfiel in bron.mProfielen)
            {
                mProfielen.Add(eenProfiel.Copy() as DhKozijnProfielKaderPlaatsing);
            }
            foreach (DhKozijnProfielKaderPlaatsing eenProfielUitlijning in bron.mProfielenUitlijnen)
            {
                mProfielenUitlijnen.Add(eenProfielUitlijning.Copy() as DhKozijnProfielKaderPlaatsing);
            }
            // Without source extensions, the fresh default object from the field initialiser is
            // kept.
            if (bron.mProfielVerlengden != null)
            {
                mProfielVerlengden = bron.mProfielVerlengden.Copy();
            }
            // No null test here, so the source must have a relations object.
            mRelaties = bron.mRelaties.Copy();
            foreach (DhKozijnVullingPlaatsing eenVulling in bron.mVullingen)
            {
                mVullingen.Add(eenVulling.Copy() as DhKozijnVullingPlaatsing);
            }
        }


        /// <summary>
        /// Rebuilt when missing or flagged. One front-view 2D model gets the display elements of
        /// every profile first, then every infill, and display definitions from each are merged.
        /// Infills with outer sponning go to the front of the model; others are appended. Example:
        /// profiles P1, P2 and infills V1 (outer) and V2 (other) give the order V1, P1, P2, V2.
        /// Several outer infills end up in reverse order, because each is inserted at index 0.
        /// </summary>
        public DhGeGeometrie AanzichtSchematisch
        {
            get
            {
                if (mAanzichtSchematisch == null || mAanzichtSchematischOpnieuw)
                {
                    mAanzichtSchematisch = new DhGeGeometrie();
                    DhGe2DModel model = new DhGe2DModel(SnedeType.VoorAanzicht);
                    mAanzichtSchematisch.Snedes.Add(model);

                    foreach (DhKozijnProfielPlaatsing eenProfiel in Profielen)
                    {
                        mAanzichtSchematisch.AfbeeldDefinities.Merge(eenProfiel.AanzichtSchematisch.AfbeeldDefinities);
                        model.AddRange(eenProfiel.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
                    }
                    foreach (DhKozijnVullingPlaatsing eenVulling in Vullingen)
                    {
                        mAanzichtSchematisch.AfbeeldDefinities.Merge(eenVulling.AanzichtSchematisch.AfbeeldDefinities);
                        if (eenVulling.SponningType == DhKozijnVullingSponningTypeEnum.Buiten)
                        {
                            model.InsertRange(0, eenVulling.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
                        }
                        else
                        {
                            model.AddRange(eenVulling.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
                        }
                    }

                    // Runs after the model holds all elements and before the rebuild flag is
                    // cleared.
                    HertekenDraaiRichtingen();

                    mAanzichtSchematischOpnieuw = false;
                }
                return mAanzichtSchematisch;
            }
        }

        /// <summary>
        /// Builds the back view on first read when it is missing, then returns the cached field.
        /// </summary>
        public DhKozijnGeometrie Achteraanzicht
        {
            get
            {
                BepaalAchterAanzichtIndienNietAanwezig(null);
                return mAchteraanzicht;
            }
        }

        /// <summary>
        /// For each top-level profile, adds the profiles of its profile set rather than the
        /// placement itself. Then adds every placement each infill reports.
        /// </summary>
        public List<DhKozijnBasisObject> AllePlaatsingen
        {
            get
            {
                List<DhKozijnBasisObject> plaatsingen = new List<DhKozijnBasisObject>();
                foreach (DhKozijnProfielPlaatsing eenProfiel in Profielen)
                {
                    plaatsingen.AddRange(eenProfiel.ProfielSet.Profielen);
                }
                foreach (DhKozijnVullingPlaatsing eenVulling in Vullingen)
                {
                    plaatsingen.AddRange(eenVulling.GeefAllePlaatsingen());
                }
                return plaatsingen;
            }
        }

        /// <summary>
        /// A new list is returned: top-level profiles first, then each infill's profiles. Changing
        /// the result does not change Profielen.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> AlleProfielen
        {
            get
            {
                List<DhKozijnProfielPlaatsing> plaatsingen = new List<DhKozijnProfielPlaatsing>(Profielen);
                foreach (DhKozijnVullingPlaatsing eenVulling in Vullingen)
                {
                    plaatsingen.AddRange(eenVulling.GeefAlleProfielen());
                }
                return plaatsingen;
            }
        }

        /// <summary>
        /// Adds each top-level infill, then its single inner infill if present, then the non-null
        /// entries of its inner list. Inner infills of those inner infills are not walked here.
        /// </summary>
        public List<DhKozijnVullingPlaatsing> AlleVullingen
        {
            get
            {
                List<DhKozijnVullingPlaatsing> vullingen = new List<DhKozijnVullingPlaatsing>();
                foreach (DhKozijnVullingPlaatsing eenVulling in Vullingen)
                {
                    vullingen.Add(eenVulling);
                    if (eenVulling.InnerVullingPlaatsing != null)
                    {
                        vullingen.Add(eenVulling.InnerVullingPlaatsing);
                    }
                    foreach (DhKozijnVullingPlaatsing eenInnerVulling in eenVulling.InnerVullingPlaatsingen)
                    {
                        if (eenInnerVulling != null)
                            vullingen.Add(eenInnerVulling);
                    }
                }
                return vullingen;
            }
        }

        /// <summary>
        /// Read from the current session's active series on every call; nothing is cached.
        /// </summary>
        public string BasisCadcodeGrondstof
        {
            get { return DhKozijnSessieFactory.Huidig().ActieveSerie.CadcodeGrondstof; }
        }

        /// <summary>
        /// On first read, takes the section cuts from the active segment's grid and subscribes once
        /// to position changes. It then computes the visible range and, if optimising is on, moves
        /// the vertical cut. Later reads return the same object.
        /// </summary>
        public DhKozijnSneden Doorsneden
        {
            get
            {
                if (mSnedenDoorsneden == null)
                {
                    mSnedenDoorsneden = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.GeefSnedenDoorsnede();
                    mSnedenDoorsneden.SnedePositieVeranderd += mSnedenDoorsneden_SnedePositieVeranderd;
                    mSnedenDoorsneden.BepaalZichtbaarBereik();

                    if (SnedesOptimaliseren)
                    {
                        mSnedenDoorsneden.ZetVerticaleSnedeOpMeestInteressant();
                    }
                }

                return mSnedenDoorsneden;
            }
        }

        /// <summary>
        /// Builds the 2.5D geometry on first read when missing, then returns the field.
        /// </summary>
        public DhKozijnGeometrie Geometrie2D5
        {
            get
            {
                BepaalGeometrie2D5IndienNietAanwezig(null);
                return mGeometrie2D5;
            }
        }

        /// <summary>
        /// Goes through the same on-demand step as Geometrie3DBewerkt, so both getters share one
        /// build path.
        /// </summary>
        public DhKozijnGeometrie Geometrie3D
        {
            get
            {
                BepaalGeometrie3DBewerktIndienNietAanwezig(null);
                return mGeometrie3D;
            }
        }

        public DhKozijnGeometrie Geometrie3DBewerkt
        {
            get
            {
                BepaalGeometrie3DBewerktIndienNietAanwezig(null);
                return mGeometrie3DBewerkt;
            }
        }

        /// <summary>
        /// MaakGeometrieCompleet runs on every read; this getter does not test whether the field is
        /// already filled.
        /// </summary>
        public DhGeGeometrie GeometrieCompleet
        {
            get
            {
                MaakGeometrieCompleet();
                return mGeometrieCompleet;
            }
        }

        public DhKozijnProfielKleur ProfielKleuren
        {
            get { return mProfielKleuren; }
            set { mProfielKleuren = value; }
        }

        public bool Gespiegeld
        {
            get { return mGespiegeld; }
            set { mGespiegeld = value; }
        }

        /// <summary>
        /// Recomputed on every read while the frame is not empty. It merges the outer edges of all
        /// infills, then the outlines of offset or non-inner-aligned profiles, into one outline.
        /// The result is flattened to z = 0 and normalised.
        /// </summary>
        public DhGePolygoon Gat
        {
            get
            {
                // Rotates the segment order so the outline starts at the segment whose begin point
                // has the lowest x, with ties broken by lowest y. Example: begin points (10,0),
                // (10,5), (0,5), (0,0) pick index 3, giving the order 3, 0, 1, 2. A null or
                // segment-less outline gives null. An outline already starting there is returned
                // as is.
                DhGePolygoon verifieerGat(DhGePolygoon omhullende)
                {
                    if (omhullende == null || omhullende.Segmenten.Count == 0)
                    {
                        return null;
                    }

                    DhGePunt lowerLeft = omhullende.GeefStartPunt();
                    DhGeSegment beginSeg = omhullende.Segmenten.OrderBy(mp => mp.BeginPunt.x)
                        .ThenBy(nr => nr.BeginPunt.y).First();
                    if (!lowerLeft.Equals(beginSeg.BeginPunt))
                    {
                        // FindIndex returns the first segment starting at that point. The modulo
                        // then wraps the walk back to index 0 after the last segment.
                        int beginInd = omhullende.Segmenten.FindIndex(c => c.BeginPunt.Equals(beginSeg.BeginPunt));
                        int maxInd = omhullende.Segmenten.Count;
                        List<DhGeSegment> nieuweSegmenten = new List<DhGeSegment>();
                        for (int l = 0; l < omhullende.Segmenten.Count; l++)
                        {
                            // Example with 4 segments and beginInd 3: l = 0..3 reads indices 3, 0,
                            // 1, 2.
                            nieuweSegmenten.Add(omhullende.Segmenten[(beginInd + l) % maxInd]);
                        }
                        omhullende = DhKozijnGeometrieHelper.MaakPolygoon(nieuweSegmenten, false);
                    }

                    return omhullende;
                }

                try
                {
                    if (!IsEmpty)
                    {
                        DhGePolygonen gatRaw;
                        DhGePolygonen gat = new DhGePolygonen();
                        DhGePolygonen overgeleverd = new DhGePolygonen();
                        // The union starts from the outer edge of the first infill. Each later
                        // infill is intersected, split and then merged into it. IsEmpty being
                        // false does not ensure Vullingen is non-empty: a frame with only profiles
                        // makes this index throw, and the outer catch then clears mGat so the
                        // getter returns null.
                        DhGePolygoon resultaat = Vullingen[0].Buitenkant;
                        try
                        {
                            #region sanerenVullingen
                            // Starts at 1 because the first infill seeds the running outline. Each
                            // union's first piece becomes the new outline, and any further pieces
                            // are kept in gat to be merged again later. If a step throws, the loop
                            // stops and the outline built so far is used.
                            for (int i = 1; i < Vullingen.Count; i++)
                            {
                                DhGePolygoon temp = Vullingen[i].Buitenkant;
                                DhGePolygonen tempPolygonen = new DhGePolygonen() { temp };
                                resultaat.SnijEnSplits(tempPolygonen);
                                // The same overgeleverd collection is passed to every union call
                                // in both merge passes.
                                DhGePolygonen console = resultaat.GeefVereniging(temp, overgeleverd);
                                resultaat = console[0];
                                if (console.Count > 1)
                                {
                                    for (int l = 1; l < console.Count; l++)
                                    {
                                        gat.Add(console[l]);
                                    }
                                }
                            }
                            #endregion
                        }
                        catch { }
                        gatRaw = new DhGePolygonen();

                        // Only frame profiles that are not intermediate placements are taken, and
                        // only if they are offset or not aligned inner. Example: inner alignment
                        // with offset 0 is skipped, while inner with offset 5, or any other
                        // alignment, is included. Their outlines join the leftover pieces in gat.
                        foreach (DhKozijnProfielKaderPlaatsing eenProfiel in Profielen.Where(c => c.IsTussenPlaatsing == false && (c.Uitlijning.Offset != 0 || c.Uitlijning.Uitlijning != DhKozijnProfielUitlijningEnum.Binnen)).ToList())
                        {
                            DhGePolygoon profielOmtrek = eenProfiel.GeefProfielOmtrek();
                            gat.Add(profielOmtrek);
                        }
                        // Second pass: merges each leftover piece and selected profile outline
                        // into the running outline, in list order. Extra pieces from these unions
                        // go to gatRaw rather than gat, so the loop bound does not grow.
                        for (int l = 0; l < gat.Count; l++)
                        {

                            DhGePolygoon temp = gat[l];
                            DhGePolygonen tempPolygonen = new DhGePolygonen() { temp };
                            resultaat.SnijEnSplits(tempPolygonen);
                            DhGePolygonen console = resultaat.GeefVereniging(temp, overgeleverd);
                            resultaat = console[0];
                            if (console.Count > 1)
                            {
                                for (int l1 = 1; l1 < console.Count; l1++)
                                {
                                    gatRaw.Add(console[l1]);
                                }
                            }


                        }
                        // Flattens every point of the merged outline to the plane z = 0 before
                        // normalising.
                        foreach (var t in resultaat.PolylijnPunten)
                        {
                            t.z = 0;
                        }
                        // mGat is assigned here and cleared when a step throws. When the frame is
                        // empty, the getter returns the last computed opening, or null if none was
                        // ever computed.
                        mGat = verifieerGat(resultaat);


                    }
                }
                catch (Exception)
                {
                    mGat = null;
                }


                return mGat;
            }
        }

        /// <summary>
        /// Wraps the opening outline in a surface and makes a placement from it. It then sets a
        /// scale set built with false, layer "5" and height info (-1, 0). Any exception while
        /// building is rethrown as DhKozijnException, with the original exception as the inner
        /// exception.
        /// </summary>
        public DhGe2DVlakvormigePlaatsing GatSOLRADEX
        {
            get
            {
                try
                {
                    DhGeOppervlak gat = new DhGeOppervlak(Gat);
                    DhGe2DVlakvormigePlaatsing resultaat = MaakGatPlaatsing(gat);
                    resultaat.SchaalSet = new DhGeSchaalSet(false);
                    resultaat.Laag = new DhGeLaag("5");
                    resultaat.HoogteInfo = new DhGeHoogteInfo(-1, 0);
                    return resultaat;
                }
                catch (Exception ex)
                {
                    _ = Gat;
                    throw new DhKozijnException("Kan gat t.b.v. aan SOLRADEX niet aanmaken.", ex);
                }
            }
        }

        /// <summary>
        /// These flags only test whether a cache field is filled. None of them starts a build.
        /// </summary>
        public bool Heeft3D
        {
            get { return mGeometrie3D != null; }
        }

        public bool Heeft3DBewerkt
        {
            get { return mGeometrie3DBewerkt != null; }
        }

        public bool HeeftGeometrieCompleet
        {
            get { return mGeometrieCompleet != null; }
        }

        public bool HeeftAchteraanzicht
        {
            get { return mAchteraanzicht != null; }
        }

        public bool HeeftDoorsnede
        {
            get { return mDoorsnede != null; }
        }

        public bool HeeftPlattegrond
        {
            get { return mPlattegrond != null; }
        }

        public bool HeeftVooraanzicht
        {
            get { return mVooraanzicht != null; }
        }

        /// <summary>
        /// An 800 × 800 render of the edited 3D geometry's 2.5D display model, on white at scale 4.
        /// It reads the field directly, so it returns null while the edited 3D geometry has not
        /// been built. Because nothing is cached in that case, a later read tries again.
        /// </summary>
        public Bitmap Icon
        {
            get
            {
                if (mIcon == null)
                {
                    int width = 800;
                    int height = 800;
                    if (mGeometrie3DBewerkt != null)
                    {
                        using (Dh3DMapper.Dh3DMapper mapper = new Dh3DMapper.Dh3DMapper(width, height))
                        {
                            DhGe3DModel model3D = mGeometrie3DBewerkt.Geometrie.Model2D5.GeefAfbeeldModel() as DhGe3DModel;
                            mapper.Model = model3D;
                            DhKozijnGeometrieHelper.BepaalAfbeeldDefinities(model3D, mGeometrie3DBewerkt.Geometrie, true, default(GebruikerSmaakType));
                            // Clears only the texture-fill bit and keeps the other display filter
                            // bits.
                            mapper.WeergaveFilter = mapper.WeergaveFilter & ~(WeergaveFilters.Textuurvullingen);
                            mapper.AfbeeldDefinities = mGeometrie3DBewerkt.Geometrie.AfbeeldDefinities;
                            mapper.AchtergrondKleur = Color.White;
                            // The arguments evaluate to 126 and 13.
                            mapper.Camera.ZetKijkrichting(52 + 74, 360 - 347, 0);
                            mapper.Schaal = 4;
                            mapper.ZetZichtStandaard();
                            mapper.ToonModel(out mIcon);
                        }
                    }
                }
                return mIcon;
            }
        }

        /// <summary>
        /// A 512 × 512 render of the front view at scale 6, cached after the first successful
        /// build. Reading Vooraanzicht builds the front view if it is missing.
        /// </summary>
        public Bitmap Icon2D
        {
            get
            {
                if (mIcon2D == null)
                {
                    int width = 512;
                    int height = 512;
                    if (Vooraanzicht != null)
                    {
                        using (Dh2DMapper.Dh2DMapper mapper = new Dh2DMapper.Dh2DMapper(width, height))
                        {
                            // Works on a copy, so removing the dimension and text elements does
                            // not change the cached front view.
                            DhGe2DModel model2D = Vooraanzicht.Geometrie.Snedes[SnedeType.VoorAanzicht].GeefAfbeeldModel().Copy() as DhGe2DModel;
                            model2D.VerwijderMaatElementen();
                            model2D.VerwijderTekstElementen();
                            mapper.Model = model2D;
                            DhKozijnGeometrieHelper.BepaalAfbeeldDefinities(model2D, Vooraanzicht.Geometrie, false, default(GebruikerSmaakType));
                            mapper.ElementFilter = 0;
                            mapper.ElementFilter |= ElementFilters.Elementen2D;
                            mapper.ElementFilter |= ElementFilters.Elementen2D;
                            mapper.AfbeeldDefinities = Vooraanzicht.Geometrie.AfbeeldDefinities;
                            // The magenta background is made transparent once rendering is done,
                            // so the icon has no background.
                            mapper.AchtergrondKleur = Color.Magenta;
                            mapper.Schaal = 6;
                            mapper.ZetZichtStandaard();
                            mapper.ToonModel(out mIcon2D);
                            mIcon2D.MakeTransparent(Color.Magenta);
                        }
                    }
                }
                return mIcon2D;
            }
        }

        /// <summary>
        /// A 128 × 128 front-view render at scale 4. It is not cached, so each read renders and
        /// returns a new Bitmap.
        /// </summary>
        public Bitmap Thumbnail
        {
            get
            {
                Bitmap resultaat = null;
                if (resultaat == null)
                {
                    int width = 128;
                    int height = 128;
                    if (Vooraanzicht != null)
                    {
                        using (Dh2DMapper.Dh2DMapper mapper = new Dh2DMapper.Dh2DMapper(width, height))
                        {
                            DhGe2DModel model2D = Vooraanzicht.Geometrie.Snedes[SnedeType.VoorAanzicht].GeefAfbeeldModel().Copy() as DhGe2DModel;
                            model2D.VerwijderMaatElementen();
                            model2D.VerwijderTekstElementen();
                            mapper.Model = model2D;
                            DhKozijnGeometrieHelper.BepaalAfbeeldDefinities(model2D, Vooraanzicht.Geometrie, false, default(GebruikerSmaakType));
                            mapper.ElementFilter = 0;
                            mapper.ElementFilter |= ElementFilters.Elementen2D;
                            mapper.ElementFilter |= ElementFilters.Elementen2D;
                            mapper.AfbeeldDefinities = Vooraanzicht.Geometrie.AfbeeldDefinities;
                            mapper.AchtergrondKleur = Color.Magenta;
                            mapper.Schaal = 4;
                            mapper.ZetZichtStandaard();
                            mapper.ToonModel(out resultaat);
                            resultaat.MakeTransparent(Color.Magenta);
                        }
                    }
                }
                return resultaat;
            }
        }

        /// <summary>
        /// Returns the depth of the base profile of the first profile with direction Links in the
        /// current plan cut. It returns 0 when there is no such cut or profile. Reading
        /// Plattegronden may create the cut set.
        /// </summary>
        public double Inbouwdiepte
        {
            get
            {
                double resultaat = 0;
                if (Plattegronden[Plattegronden.Huidige] != null)
                {
                    DhKozijnProfielPlaatsing pl = Plattegronden[Plattegronden.Huidige].Profielen.Find(c => c.ToepassingRichting == DhKozijnOrientatieEnum.Links);
                    if (pl != null)
                    {
                        resultaat = pl.ProfielSet.BasisProfiel.Diepte;
                    }
                }
                return resultaat;
            }
        }

        /// <summary>
        /// True only when there are no profiles and no infills. A frame with only profiles, or only
        /// infills, is not empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Profielen.Count == 0 && Vullingen.Count == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// In a multi-threaded session, any registered worker counts as busy, whatever the flag
        /// says. Otherwise only the flag decides.
        /// </summary>
        public bool IsGeometrieAanHetMaken
        {
            get
            {
                if (DhKozijnSessieFactory.Huidig().IsMultiThread && mAchtergrondThreads.Count > 0)
                {
                    return true;
                }
                return mGeometrieAanHetMaken;
            }
        }

        /// <summary>
        /// True when no top-level profile and no profile inside any infill is unoptimised. The
        /// infill loop returns at the first infill that has one. An empty frame gives true.
        /// </summary>
        public bool IsGeometrieGeoptimaliseerd
        {
            get
            {
                bool resultaat = Profielen.FindAll(c => c.IsGeometrieGeoptimaliseerd == false).Count == 0;
                if (resultaat)
                {
                    foreach (DhKozijnVullingPlaatsing eenVulling in Vullingen)
                    {
                        resultaat = eenVulling.GeefAlleProfielen().FindAll(c => c.IsGeometrieGeoptimaliseerd == false).Count == 0;
                        if (resultaat == false)
                        {
                            return false;
                        }
                    }
                }
                return resultaat;
            }
        }

        /// <summary>
        /// False while a build runs. Otherwise true only when front, back, plan, section, 3D,
        /// edited 3D and 2.5D are all filled. The complete geometry and the schematic view are not
        /// part of this check.
        /// </summary>
        public bool IsGeometrieUptodate
        {
            get
            {
                if (mGeometrieAanHetMaken)
                {
                    return false;
                }
                if (mVooraanzicht != null && mAchteraanzicht != null && mPlattegrond != null
                            && mDoorsnede != null && mGeometrie3D != null && mGeometrie3DBewerkt != null && mGeometrie2D5 != null)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsGewijzigd
        {
            get { return mIsGewijzigd; }
            internal set { mIsGewijzigd = value; }
        }

        /// <summary>
        /// Collects the link id of every 2D element in the schematic view's first cut. Reading
        /// AanzichtSchematisch rebuilds it first when missing or flagged. The flag is cleared after
        /// that rebuild, so the repeated reads inside the loop rebuild at most once.
        /// </summary>
        public DhGeObjectIds ObjectIds
        {
            get
            {
                DhGeObjectIds resultaat = new DhGeObjectIds();
                if (AanzichtSchematisch != null)
                {
                    for (int i = 0; i < AanzichtSchematisch.Snedes[0].Count; i++)
                    {
                        if (AanzichtSchematisch.Snedes[0][i] is DhGe2DElement)
                        {
                            resultaat.Add(((DhGe2DElement)AanzichtSchematisch.Snedes[0][i]).KoppelId);
                        }
                    }
                }
                return resultaat;
            }
        }

        /// <summary>
        /// On first read, takes the plan cuts from the active segment's grid and subscribes once to
        /// position changes. It then computes the visible range and, if optimising is on, moves the
        /// horizontal cut.
        /// </summary>
        public DhKozijnSneden Plattegronden
        {
            get
            {
                if (mSnedenPlattegrond == null)
                {
                    mSnedenPlattegrond = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.GeefSnedenPlattegrond();
                    mSnedenPlattegrond.SnedePositieVeranderd += mSnedenPlattegrond_SnedePositieVeranderd;
                    mSnedenPlattegrond.BepaalZichtbaarBereik();

                    if (SnedesOptimaliseren)
                    {
                        mSnedenPlattegrond.ZetHorizontaleSnedeOpMeestInteressant();
                    }
                }

                return mSnedenPlattegrond;
            }
        }

        public List<DhKozijnProfielKaderPlaatsing> Profielen
        {
            get { return mProfielen; }
            private set { mProfielen = value; }
        }

        /// <summary>
        /// A null assignment is replaced by an empty list, so this property does not return null
        /// after being set.
        /// </summary>
        internal List<DhKozijnProfielKaderPlaatsing> ProfielenUitlijnen
        {
            get { return mProfielenUitlijnen; }
            set
            {
                mProfielenUitlijnen = value;
                if (mProfielenUitlijnen == null)
                {
                    mProfielenUitlijnen = new List<DhKozijnProfielKaderPlaatsing>();
                }
            }
        }

        internal DhKozijnProfielVerlengden ProfielVerlengden
        {
            get { return mProfielVerlengden; }
        }

        public DhKozijnPlaatsingRelaties Relaties
        {
            get { return mRelaties; }
            set { mRelaties = value; }
        }

        public bool SnedesOptimaliseren
        {
            get { return mSnedesOptimaliseren; }
            set { mSnedesOptimaliseren = value; }
        }

        /// <summary>
        /// Runs the build-or-update step for the horizontal cut on every read before returning the
        /// plan geometry.
        /// </summary>
        public DhKozijnGeometrie SnedeHorizontaal
        {
            get
            {
                BepaalOfUpdateHorizontaleSnede(null);
                return mPlattegrond;
            }
        }

        /// <summary>
        /// Runs the build-or-update step for the vertical cuts on every read before returning the
        /// section geometry.
        /// </summary>
        public DhKozijnGeometrie SnedeVerticaal
        {
            get
            {
                BepaalOfUpdateVerticaleSnedes(null);
                return mDoorsnede;
            }
        }

        /// <summary>
        /// Returns the field as is; no build is started here, so it may be null.
        /// </summary>
        public DhKozijnGeometrie TotaalComponent
        {
            get { return mTotaalComponent; }
        }

        /// <summary>
        /// Builds the front view on first read when missing, then returns the field.
        /// </summary>
        public DhKozijnGeometrie Vooraanzicht
        {
            get
            {
                BepaalVoorAanzichtIndienNietAanwezig(null);
                return mVooraanzicht;
            }
        }

        public List<DhKozijnVullingPlaatsing> Vullingen
        {
            get { return mVullingen; }
            private set { mVullingen = value; }
        }

        /// <summary>
        /// Requests cancellation only for workers that are still busy. Workers are not removed from
        /// the list here, and each stops only when its own work checks for cancellation.
        /// </summary>
        public void AnnuleerGeometrieBerekeningen()
        {
            foreach (BackgroundWorker eenAchtergrondThread in mAchtergrondThreads)
            {
                if (eenAchtergrondThread.IsBusy)
                {
                    eenAchtergrondThread.CancelAsync();
                }
            }
        }


        /// <summary>
        /// Forwards the placement's segment to the segment-based overload, so the placement must
        /// not be null.
        /// </summary>
        internal bool BepaalBasisProfiel(DhKozijnProfielPlaatsing eenPlaatsing, DhKozijnProfielSet voorkeur, out DhKozijnProfielSet basisProfiel, out DhKozijnProfielSet profielSet)
        {
            return BepaalBasisProfiel(eenPlaatsing.Segment, voorkeur, out basisProfiel, out profielSet);
        }
    }
}
