/*
 * Part of FrameView that rebuilds profile and fill placements from a stored frame instance, builds
 * the combined "Verzamelblad" section drawing, and saves placements, node counts and colours back
 * to the project. Lees_old2 groups each subframe's profile instances under the ids of its frame
 * profiles and turns each frame profile into an offset 2D segment. It then walks the edges of each
 * fill's grid cell to reuse a placement from Profielen or create a new kader placement from the
 * active series. The methods share FrameView's Profielen, Vullingen, ProfielVerlengden and
 * mTotaalComponent, plus the session from DhKozijnSessieFactory.Huidig(), whose ActieveSerie
 * Lees_old2 may set and later relies on. OpslaanIn derives node counts from the same Profielen and
 * Vullingen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelroRix;
using LorsaLin;
using DhObject;
using DhGeometrie;
using DhGebouwModel;

using DorviNo;

using CYMELIA;

using DhGe = DhGeometrie;
using DhKleur = TorleVel;

namespace TelroRix
{
    public partial class FrameView
    {
        #region KozijnManager

        /// <summary>
        /// Reads the frame in two passes: first subframes and their profiles, then fills, whose
        /// cell edges are matched to placements. It returns true when both passes finish. Any
        /// exception is reported to the session error log and gives false, but placements already
        /// added to Profielen, Vullingen and ProfielVerlengden stay in place.
        /// </summary>
        internal bool Lees_old2(DhInstantie kozijn, DhInstantiesModel project, DhKozijnGrid grid)
        {
            try
            {
                List<DhObject.DhInstantie> deelkozijnen = new List<DhObject.DhInstantie>();
                List<DhInstantie> kozijnprofielen = new List<DhInstantie>();
                List<DhInstantie> vullingen = new List<DhInstantie>();
                // Maps a frame profile id to the ordered list of all profile instances of its
                // subframe. Each frame profile of one subframe points to the same list object, so
                // instances appended after the key was set still show under that key.
                Dictionary<Guid, List<DhInstantie>> wissels = new Dictionary<Guid, List<DhInstantie>>();
                DhObject.DhItem item = kozijn.GeefItem(new Guid("34bfa864-468d-41d3-9a2e-ebe7581ce4da"));
                DhObject.DhItem itemKozijnvullingen = kozijn.Items[new Guid("ffe421e7-eef9-4edb-8d01-7402acc4e4ec")];

                if (item != null)
                {
                    DhObject.DhItemOpbouw opbouw = item as DhObject.DhItemOpbouw;
                    // Sub-instances of class DeelKozijn under the frame, taken from the build-up
                    // item found above.
                    DhBasisGuidLijst deelkozijnGuids = project.GeefInstantieSubInstanties(kozijn.ObjectId, DhDbKlasseEnum.DeelKozijn, opbouw.ObjectId);

                    for (int d = 0; d < deelkozijnGuids.Count; d++)
                    {
                        //  Het lezen van een DeelKozijn
                        DhObject.DhInstantie deelkozijn = project.GeefInstantie(deelkozijnGuids[d]);
                        // The "as" cast yields null when the item is not a build-up, and the check
                        // below then skips the whole subframe.
                        DhObject.DhItem itemKozijnprofiel = deelkozijn.Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")] as DhObject.DhItemOpbouw;
                        if (itemKozijnprofiel != null)
                        {
                            //  Het lezen van de opbouw van de Kozijnprofielen van een DeelKozijn
                            DhObject.DhItemOpbouw opbouwKozijnprofielen = itemKozijnprofiel as DhObject.DhItemOpbouw;
                            DhBasisGuidLijst kozijnprofielGuids = project.GeefInstantieSubInstanties(deelkozijn.ObjectId, DhDbKlasseEnum.DeelKozijn, opbouwKozijnprofielen.ObjectId);
                            // Collects the subframe's profiles in read order. A frame profile's
                            // position in this list later decides which neighbours give fit A (the
                            // first before it) and fit B (the last after it).
                            List<DhObject.DhInstantie> localwissels = new List<DhInstantie>();
                            Guid localKozijnprofielId = Guid.Empty;
                            for (int k = 0; k < kozijnprofielGuids.Count; k++)
                            {
                                //  Het lezen van de Kozijn profielen.
                                DhObject.DhInstantie kozijnProfiel = project.GeefInstantie(kozijnprofielGuids[k]);

                                //  Een DhItemDeelObject met een naam.
                                var itemKozijnSoorten = kozijnProfiel.GeefItem("Soort") as DhItemDeelObject;

                                //  Ophalen van het item met de naam.
                                var sd = itemKozijnSoorten.Model[itemKozijnSoorten.Relatie[0]] as DhObject.DhDeelObject;
                                // Only an instance whose "Soort" item relates, through its first
                                // relation, to the object with this id counts as a frame profile.
                                // Every other instance ends up only in the group list.
                                if (sd.ObjectId == new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"))
                                {
                                    kozijnprofielen.Add(kozijnProfiel);
                                    // Every frame profile of a subframe is a key to the group. If
                                    // it has none, the key stays Guid.Empty.
                                    localKozijnprofielId = kozijnProfiel.ObjectId;
                                    // Stores the shared list rather than a copy, so profiles read
                                    // after this one are still part of this key's group.
                                    wissels[kozijnProfiel.ObjectId] = localwissels;
                                }

                                // Every profile is appended whether or not it is a frame profile,
                                // keeping read order for the position split done later.
                                deelkozijnen.Add(kozijnProfiel);
                                localwissels.Add(kozijnProfiel);

                                // Reset actieve serie
                                if (DhKozijnSessieFactory.Huidig().ActieveSerie == null)
                                {
                                    // Runs only while no series is active. The first profile set
                                    // of this instance is looked up by id among the session's
                                    // series, and a match becomes active and is read. Later
                                    // instances then skip this block, and the lookups at 233 and
                                    // 240 depend on it having run.
                                    var profielsets = kozijnProfiel.GeefDeelObjecten(DhDbKlasseEnum.KozijnProfielSet);
                                    if (profielsets.Count > 0)
                                    {
                                        var serie = DhKozijnSessieFactory.Huidig().KozijnSeries.Find(c => c.Id == profielsets[0].ObjectId);
                                        if (serie != null)
                                        {
                                            DhKozijnSessieFactory.Huidig().ActieveSerie = serie;
                                            serie.Lees();
                                        }
                                    }
                                }
                            }

                            // A repeated key, for example two subframes without a frame profile
                            // both using Guid.Empty, replaces the earlier entry.
                            wissels[localKozijnprofielId] = localwissels;
                        }
                    }
                }

                // lijnen and localSegmenten are filled together, and only for frame profiles whose
                // geometry is found. A profile with no geometry gets no segment, so no fill edge
                // can later be matched to it.
                List<DhGePolylijn> lijnen = new List<DhGePolylijn>();
                List<System.Tuple<DhInstantie, DhGe.DhGeSegment>> localSegmenten = new List<Tuple<DhInstantie, DhGeSegment>>();
                foreach (var kozijnprofiel in kozijnprofielen)
                {
                    var deellocatie = DhKozijnProfielPlaatsing.LeesLocatie(kozijnprofiel, project);
                    var de = deellocatie as DhGe.DhGe1DElement;
                    var geo = CYMELIA.DataExtractor.BepaalGeometrie(kozijnprofiel);
                    if (geo != null)
                    {
                        var localUitlijning = DhKozijnProfielUitlijningEnum.Binnen;
                        // A name containing "tussen" in any letter case gives centred alignment,
                        // otherwise inner. The same rule chooses the placement alignment at 262,
                        // so segment and placement agree.
                        if (kozijnprofiel.Naam.ToLower().Contains("tussen"))
                        {
                            localUitlijning = DhKozijnProfielUitlijningEnum.Midden;
                        }

                        // The alignment decides how far the stored location line is shifted. The
                        // shifted polyline is then flattened in Z so it can be compared with 2D
                        // cell edges.
                        var offset = DhKozijnGeometrieHelper.GeefOffset3D(geo, new DhKozijnProfielUitlijning(localUitlijning));
                        var offsetKozijnprofiel = de.Polylijn.MaakOffset(DhGeRichting.ZAs(), offset);
                        offsetKozijnprofiel.PolylijnPunten.FlattenZ();
                        lijnen.Add(offsetKozijnprofiel);

                        // Only the first segment of each offset polyline is kept as the profile's
                        // key segment for edge matching.
                        localSegmenten.Add(System.Tuple.Create(kozijnprofiel, offsetKozijnprofiel.Segmenten.First()));
                    }
                }

                // Called once with all offset lines, after every frame profile has been processed.
                DhKozijnGeometrieHelper.BepaalBuitenkant(lijnen);

                if (itemKozijnvullingen != null)
                {
                    //  Het lezen van de Kozijn vullingen.
                    DhItemOpbouw opbouwKozijnvullingen = itemKozijnvullingen as DhItemOpbouw;
                    // Fills are sub-instances of the frame under the fills build-up item, read the
                    // same way as subframes.
                    DhBasisGuidLijst kozijnvullingGuids = project.GeefInstantieSubInstanties(kozijn.ObjectId, DhDbKlasseEnum.DeelKozijn, opbouwKozijnvullingen.ObjectId);
                    for (int v = 0; v < kozijnvullingGuids.Count; v++)
                    {
                        DhInstantie vulling = project.GeefInstantie(kozijnvullingGuids[v]);
                        vullingen.Add(vulling);

                        // The fill's location item is turned into a string and used as the key to
                        // find its grid cell by Locatie.
                        DhItem locItem = vulling.GeefItem(new Guid("5b809369-9080-4cf8-bfbf-355516590940"));
                        string Locatie = locItem.Waarde.ToString();
                        FrameGridCell localKozijnVlak = grid.Vlakken.Find(c => c.Locatie == Locatie);

                        List<DhKozijnProfielPlaatsing> vullingprofielen = new List<DhKozijnProfielPlaatsing>();

                        // One pass per edge of the cell's outer boundary. The boundary is moved to
                        // global coordinates so it can be compared with the global segments, and
                        // index j picks the edge.
                        for (int j = 0; j < localKozijnVlak.TekenVlak.Oppervlak.Buitenkant.Count; j++)
                        {
                            DhGePolygoon transVlak = localKozijnVlak.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(localKozijnVlak.TekenVlak.Oppervlak.Buitenkant);

                            // Matching order: first a placement whose segment has the same end
                            // points as the edge. Failing that, a placement lying on the edge is
                            // used only when exactly one qualifies, so two or more are treated as
                            // no match.
                            DhKozijnProfielPlaatsing kpl = Profielen.Find(c => c.Segment.HeeftGelijkePunten(transVlak[j]));
                            if (kpl == null)
                            {
                                var kpls = Profielen.FindAll(c => c.Segment.LigtOp(transVlak[j]));
                                if (kpls.Count == 1)
                                {
                                    kpl = kpls.First();
                                }
                            }

                            List<DhKozijnProfielPlaatsing> wisselSegmenten = new List<DhKozijnProfielPlaatsing>();

                            // With no placement found, a frame profile segment lying on the edge
                            // is tried. If there is none, the edge may be covered by several
                            // profiles, and the split cells are searched.
                            if (kpl == null)
                            {
                                List<DhInstantie> srtInstanties = new List<DhInstantie>();
                                var localWissels = localSegmenten.Find(c => c.Item2.LigtOp(transVlak[j]));
                                if (localWissels == null)
                                {
                                    // In each split cell, edges on the same carrier line as edge j
                                    // give either an existing placement with equal points, used
                                    // directly, or a frame profile segment with equal points,
                                    // queued for a new placement. One long edge can therefore
                                    // yield several profiles.
                                    foreach (FrameGridCell splitVlak in localKozijnVlak.Splits())
                                    {
                                        for (int i = 0; i < splitVlak.TekenVlak.Oppervlak.Buitenkant.Count; i++)
                                        {
                                            DhGePolygoon transSplits = splitVlak.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(splitVlak.TekenVlak.Oppervlak.Buitenkant);
                                            if (transSplits[i].ZelfdeDragerKozijnen(transVlak[j]))
                                            {
                                                kpl = Profielen.Find(c => c.Segment.HeeftGelijkePunten(transSplits[i]));
                                                if (kpl == null)
                                                {
                                                    localWissels = localSegmenten.Find(c => c.Item2.HeeftGelijkePunten(transSplits[i]));
                                                    if (localWissels != null)
                                                    {
                                                        srtInstanties.Add(localWissels.Item1);
                                                    }
                                                }
                                                else
                                                {
                                                    wisselSegmenten.Add(kpl);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    srtInstanties.Add(localWissels.Item1);
                                }

                                foreach (var nieuw in srtInstanties)
                                {
                                    // Example: a group [w1, p, w2, w3] with nieuw = p gives
                                    // position 1, so wisselA = [w1] and wisselB = [w2, w3]. nieuw
                                    // itself goes into neither list.
                                    var wisselgroep = wissels[nieuw.ObjectId];
                                    var wisselPositie = wisselgroep.IndexOf(nieuw);

                                    List<DhInstantie> wisselA = new List<DhInstantie>();
                                    List<DhInstantie> wisselB = new List<DhInstantie>();

                                    for (int i = 0; i < wisselgroep.Count; i++)
                                    {
                                        var wissel = wisselgroep[i];
                                        if (i < wisselPositie)
                                        {
                                            wisselA.Add(wissel);
                                        }
                                        else if (i > wisselPositie)
                                        {
                                            wisselB.Add(wissel);
                                        }
                                    }

                                    // Fit A comes from the first profile before nieuw and fit B
                                    // from the last after it. When a side is empty, nieuw itself
                                    // is used, so for the example above A uses w1 and B uses w3.
                                    DhInstantie srtPasvormA = wisselA.Count > 0 ? wisselA.First() : nieuw;
                                    DhInstantie srtPasvormB = wisselB.Count > 0 ? wisselB.Last() : nieuw;

                                    bool instantieIsTussenPlaatsing = nieuw.Naam.ToLower().Contains("tussen");

                                    // Fit A is always built with fixed ids as a ContraA contra
                                    // fit. Fit B is built only for a "tussen" profile, and stays
                                    // null otherwise, so the set is one-sided.
                                    var kpAanzichtA = DhKozijnPasvorm.Maak(srtPasvormA, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"), new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"), new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"), new Guid("a1732679-042c-4396-8d27-2a7e83421083"), new Guid("a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2"), DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraA);
                                    kpAanzichtA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
                                    DhKozijnPasvorm kpAanzichtB = null;
                                    if (instantieIsTussenPlaatsing)
                                    {
                                        kpAanzichtB = DhKozijnPasvorm.Maak(srtPasvormB, new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"), new Guid("50072723-b093-442f-8252-3efb8bad40fb"), new Guid("1697ca24-491b-415b-b84e-704beee93993"), new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"), new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"), DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB);
                                        kpAanzichtB.VoegGlaszettingToe(new Guid("629fbe8c-5a3d-4481-bf34-1ef6d787bdf0"));
                                    }

                                    // The application angle is the angle to the X axis of the end
                                    // direction of nieuw's stored location line. The cast must
                                    // yield a 1D element or a NullReferenceException is caught
                                    // below.
                                    var toepassingshoek = (DhKozijnProfielPlaatsing.LeesLocatie(nieuw, project) as DhGe.DhGe1DElement).Polylijn.GeefEindRichting().HoekX();

                                    DhKozijnProfielSetKader.Maak(kpAanzichtA, kpAanzichtB, toepassingshoek, false);

                                    // The collection is ordered as the A neighbours, then the
                                    // frame profile, then the B neighbours, each resolved in
                                    // ActieveSerie by structural equality. Instances with no
                                    // series match are dropped, which shifts later indices.
                                    List<DhKozijnBasisProfiel> basisprofielCollectie = new List<DhKozijnBasisProfiel>();
                                    for (int i = 0; i < wisselA.Count; i++)
                                    {
                                        var wiss = DhKozijnSessieFactory.Huidig().ActieveSerie.Wisselprofielen.Find(c => c.EqualsStructuur(wisselA[i]));
                                        if (wiss != null)
                                        {
                                            basisprofielCollectie.Add(wiss);
                                        }
                                    }

                                    var local = DhKozijnSessieFactory.Huidig().ActieveSerie.Kozijnprofielen.Find(c => c.EqualsStructuur(nieuw));
                                    if (local != null)
                                    {
                                        basisprofielCollectie.Add(local);
                                    }

                                    for (int i = 0; i < wisselB.Count; i++)
                                    {
                                        var wiss = DhKozijnSessieFactory.Huidig().ActieveSerie.Wisselprofielen.Find(c => c.EqualsStructuur(wisselB[i]));
                                        if (wiss != null)
                                        {
                                            basisprofielCollectie.Add(wiss);
                                        }
                                    }

                                    // Index of the frame profile in the collection, or -1 when no
                                    // series frame profile matched. Example: w1 matched and local
                                    // matched give pos = 1.
                                    int pos = basisprofielCollectie.IndexOf(local);

                                    var profielAl = new DhKozijnProfielSetKader(basisprofielCollectie, pos, kpAanzichtA, kpAanzichtB, toepassingshoek);
                                    // Candidate sets are built from the contra of each fit, with
                                    // the B side only for a "tussen" profile. Find then picks one
                                    // against the set described by profielAl.
                                    var profielen = DhKozijnProfielSetKader.Maak(kpAanzichtA.Contra(), instantieIsTussenPlaatsing ? kpAanzichtB.Contra() : null, toepassingshoek, false);

                                    var profielSet = DhKozijnProfielSet.Find(profielAl, profielen.Cast<DhKozijnProfielSet>().ToList());

                                    var profielPositie = DhKozijnProfielUitlijningEnum.Binnen;
                                    if (instantieIsTussenPlaatsing)
                                    {
                                        profielPositie = DhKozijnProfielUitlijningEnum.Midden;
                                    }

                                    // The key segment of nieuw. First cannot miss here, because
                                    // nieuw was taken from localSegmenten.
                                    var localSegment = localSegmenten.First(c => c.Item1.Equals(nieuw)).Item2;
                                    kpl = new DhKozijnProfielKaderPlaatsing(profielSet, profielen, localKozijnVlak.TekenVlak, localSegment, new DhKozijnProfielUitlijning(profielPositie),
                                    DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfiel);

                                    // Adding the new placement to Profielen makes it a candidate
                                    // for the segment lookups done for later edges and fills.
                                    Profielen.Add(kpl as DhKozijnProfielKaderPlaatsing);
                                    this.ProfielVerlengden.Add(localSegment, kpl);
                                    wisselSegmenten.Add(kpl);
                                }
                            }
                            else
                            {
                                wisselSegmenten.Add(kpl);
                            }
                            // All placements gathered for edge j are appended in edge order, so a
                            // fill's profile list follows its boundary.
                            vullingprofielen.AddRange(wisselSegmenten);
                        }

                        // The fill placement is built on the cell's drawing plane. A null result
                        // is skipped without failing the read.
                        var kozijnvulling = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(vulling, project, localKozijnVlak.TekenVlak, vullingprofielen.ToList());
                        if (kozijnvulling != null)
                        {
                            Vullingen.Add(kozijnvulling);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                return false;
            }
        }

        #endregion

        #region DhGeWindowMetAanzicht

        public DhGe2DVlakvormigeDefinitie MaakGatDefinitie()
        {
            // The definition and the placement below share the same hole definition code.
            return new DhGe2DVlakvormigeDefinitie(DhGeCadCode.GatDefinitieCode);
        }
        public DhGe2DVlakvormigePlaatsing MaakGatPlaatsing(DhGeOppervlak opp)
        {
            var kader = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, opp);
            // The placement gets a fixed layer name, a reference height of 0 with element height
            // 100, and a scale set.
            kader.Laag = new DhGeLaag() { Naam = "NLSfb ZB" };
            kader.HoogteInfo = new DhGeHoogteInfo()
            {
                ReferentieHoogte = 0,
                ElementHoogte = 100
            };
            kader.SchaalSet = new DhGeSchaalSet(true);

            // The 400 is only a start value. Without an active floor plan the written "Hoogte
            // Horizontale Snede" value stays the empty string.
            double hoogte = 400;
            DhKozijnSnede plattegrond = DhKozijnSessieFactory.Huidig().Aanzicht.Plattegronden.FirstOrDefault(c => c.IsActief);
            string waarde = "";
            if (plattegrond != null)
            {
                // The height is the y of the first point of the active floor plan's section line,
                // rounded to whole units, for example 2612.4 gives 2612 before conversion to text.
                hoogte = plattegrond.Snedelijn.PolylijnPunten.First().y;
                waarde = DhWaarde.WaardeToString(eItemWaardeType.DhDouble, Math.Round(hoogte, 0));
            }

            kader.ZetTekstWaarde("Hoogte Horizontale Snede", waarde);

            return kader;
        }

        public void MaakGeometrie()
        {
            // All work is delegated to MaakGeometrieVoorbereiden.
            MaakGeometrieVoorbereiden();
        }

        private void MaakTotaalComponent(DhGeGeometrie geo, DhGeTransformatie spiegel, string guiCode = null)
        {
            // The combined component is built at most once. While mTotaalComponent is set, calls
            // do nothing.
            if (mTotaalComponent == null)
            {
                try
                {
                    DhGe2DModel model = new DhGe2DModel(DhGe.SnedeType.Verzamelblad);
                    model.SnedeNaam = "Verzamelblad";

                    DhGeGeometrie totaalGeo = new DhGeGeometrie();

                    // When geo is null, nothing is built and no event is raised. mTotaalComponent
                    // stays null, so a later call tries again.
                    if (geo != null)
                    {
                        DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                        totaalGeo.MergeDefinities(geo);

                        // The right-facing section is required for the combined sheet. It is
                        // copied so placing it does not change geo's own section.
                        if (geo.Snedes[DhGe.SnedeType.SnedeNaarRechts] != null)
                        {
                            DhGeElementen pr = geo.Snedes[DhGe.SnedeType.SnedeNaarRechts].Copy() as DhGeElementen;
                            // The right-facing section is placed at the origin of the combined
                            // model.
                            MaakEnPlaatsSnedeAlsModelDefinitie(totaalGeo, model, pr, sessie.Kozijn.BepaalCadcode(DhGe.SnedeType.SnedeNaarRechts, guiCode), 0, 0, false);

                            totaalGeo.Snedes.Add(model);

                            IDhKozijnUser idt = sessie.GebruikerInstellingen;
                            double afstand = (double)idt.AfstandPlattegrond;
                            double doorsnedeAfstand = (double)idt.AfstandDoorsnede;
                            DhGeBoundingBox boundingBox = null;

                            // Offsets for the other sections are measured from the front view's
                            // bounding box when one exists, otherwise from the right-facing
                            // section.
                            if (mVooraanzicht != null)
                                boundingBox = mVooraanzicht.AfbeeldModel.BoundingBox;
                            else
                                boundingBox = pr.GeefAfbeeldModel().BoundingBox;

                            if (geo.Snedes[DhGe.SnedeType.SnedeNaarLinks] != null)
                            {
                                // The section is placed below the box: with a box bottom y of -100
                                // and AfstandPlattegrond 300, the offset is -400. An empty box
                                // gives 0.
                                double offset = !boundingBox.Empty ? boundingBox.LinksOnderVoor.y - afstand : 0;
                                double xOffsetLinks = 0;
                                DhGeElementen dsLeft = geo.Snedes[DhGe.SnedeType.SnedeNaarLinks].Copy() as DhGeElementen;
                                dsLeft.Transformeer(spiegel);
                                MaakEnPlaatsSnedeAlsModelDefinitie(totaalGeo, model, dsLeft, sessie.Kozijn.BepaalCadcode(DhGe.SnedeType.SnedeNaarLinks, guiCode), xOffsetLinks, offset, false);
                            }

                            if (geo.Snedes[DhGe.SnedeType.SnedeNaarLinks] != null)
                            {
                                double yOffsetRechts = 0;
                                // The section is placed right of the box: with a right x of 2000
                                // and AfstandDoorsnede 500, the x offset is 2500. An empty box
                                // gives 0.
                                double xOffsetRechts = !boundingBox.Empty ? boundingBox.RechtsOnderVoor.x + doorsnedeAfstand : 0;
                                DhGeElementen dsRight = geo.Snedes[DhGe.SnedeType.SnedeNaarLinks].Copy() as DhGeElementen;
                                dsRight.Transformeer(spiegel);
                                MaakEnPlaatsSnedeAlsModelDefinitie(totaalGeo, model, dsRight, sessie.Kozijn.BepaalCadcode(DhGe.SnedeType.SnedeNaarLinks, guiCode), xOffsetRechts, yOffsetRechts, true);
                            }

                            // The collected model is wrapped in one fixed-shape definition. Snedes
                            // is then cleared and holds only a model with a single placement of
                            // that definition.
                            var vormvastDefinitie = DhKozijnGeometrieHelper.MaakVormvasteSnede(model, DhGe.SnedeType.Verzamelblad, sessie.Kozijn.BepaalCadcode(DhGe.SnedeType.Verzamelblad, guiCode));
                            totaalGeo.ModelDefinities.Add(vormvastDefinitie);

                            var sneden = DhGe.DhGe2DModel.SnedeNaarString(DhGe.SnedeType.Verzamelblad);
                            totaalGeo.Snedes.Clear();
                            DhGe.DhGe2DModel verzamelmodel = new DhGe.DhGe2DModel(DhGe.DhGe2DModel.SnedeNaarBasisVlak(DhGe.SnedeType.Verzamelblad));
                            verzamelmodel.SnedeNaam = sneden;
                            verzamelmodel.Add(vormvastDefinitie.MaakPlaatsing());
                            totaalGeo.Snedes.Add(verzamelmodel);

                            mTotaalComponent = new DhKozijnGeometrie(totaalGeo, verzamelmodel, DhKozijnGeoModelEnum.Verzamel);

                            // Subscribers get a new DhKozijnGeometrie wrapping the stored
                            // component's geometry and the combined model.
                            MaakGeometrieCompleted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(new DhKozijnGeometrie(mTotaalComponent?.Geometrie, verzamelmodel, DhKozijnGeoModelEnum.Verzamel)));
                        }
                        else
                        {
                            // mTotaalComponent is still null on this path, so the event carries
                            // neither geometry nor model.
                            MaakGeometrieCompleted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(new DhKozijnGeometrie(mTotaalComponent?.Geometrie, null, DhKozijnGeoModelEnum.Verzamel)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                    // After an exception, the error is logged and the failure event is raised.
                    // mTotaalComponent stays null.
                    MaakGeometrieFailed?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Verzamel));
                }
            }
        }

        #endregion

        #region OpslaanIn

        /// <summary>
        /// Saves every profile placement, then fills, node counts and profile colours. The first
        /// failing step returns false, leaving earlier saves in the project. IsGewijzigd is cleared
        /// only when every step succeeds.
        /// </summary>
        public bool OpslaanIn(DhInstantiesModel project, DhObject.DhItemOpbouw opbouwProfielen, DhObject.DhItemOpbouw opbouwVulligen, DhObject.DhInstantie kozijn)
        {
            int sumVleugelprofielen = 0;
            // Corner nodes default to 4. A copy of Gat is cleaned, and if points remain, their
            // count is used instead, for example 6 for a six-point opening.
            int aantalHoekknopen = 4;

            DhGePolygoon gat = new DhGePolygoon(Gat);
            gat.Opschonen();
            if (gat.Count > 0)
            {
                aantalHoekknopen = gat.Count;
            }

            int aantalTKnopenFoeg = 0;
            int locAantalKruisKnopen = 0;

            // A failing profile save stops the method before fills, nodes and colours are written.
            foreach (var profiel in Profielen)
            {
                if (!profiel.OpslaanIn(project, opbouwProfielen, kozijn))
                {
                    return false;
                }
                if (profiel.IsTussenPlaatsing)
                {
                    aantalTKnopenFoeg++;
                }
            }

            // One extra T-node is added once any "tussen" placement exists, so 2 such placements
            // give 3.
            if (aantalTKnopenFoeg != 0)
            {
                aantalTKnopenFoeg++;
            }

            // With no fills build-up, fills are neither saved nor counted, so their sash profiles
            // add no nodes.
            if (opbouwVulligen != null)
            {
                foreach (var vulling in Vullingen)
                {
                    if (!vulling.OpslaanIn(project, opbouwVulligen, kozijn))
                    {
                        return false;
                    }
                    if (vulling is DhKozijnVullingDraaiPlaatsing)
                    {
                        int vleugelProfielen = (vulling as DhKozijnVullingDraaiPlaatsing).Vleugelprofielen.Count;
                        sumVleugelprofielen += vleugelProfielen;
                    }
                }
            }

            // Sash profiles are counted as corner nodes. Example: 4 corners plus one turn fill
            // with 4 sash profiles gives 8. Cross nodes are always 0 here.
            KnopenOpslaanInEigenschap(kozijn, aantalHoekknopen + sumVleugelprofielen, aantalTKnopenFoeg, locAantalKruisKnopen);

            if (!ProfielKleuren.OpslaanIn(kozijn))
            {
                return false;
            }

            IsGewijzigd = false;
            return true;
        }
        /// <summary>
        /// De waarde van de knopen opslaan in de eigenschap van het kozijn.
        /// </summary>
        private void KnopenOpslaanInEigenschap(DhObject.DhInstantie kozijn, int aantalHoekknopen, int aantalTknopen, int aantalKruisknopen)
        {
            // Written as four semicolon-separated counts with a fixed 0 last. For example, 8, 3
            // and 0 give "8;3;0;0".
            string eigenschapKnopen = string.Format("{0};{1};{2};{3}", aantalHoekknopen, aantalTknopen, aantalKruisknopen, 0);

            DhKozijnInstantieManager.ZetEigenschapWaarde(kozijn, new Guid("7fcaa042-553a-4370-a550-f73bbe56c435"), eigenschapKnopen, true);
        }

        #endregion

        #region  Serie

        /// <summary>
        /// Applies a changed series profile to the placements, then redraws. Herteken runs in every
        /// case, including when the profile is not a frame profile and nothing else happens.
        /// </summary>
        internal void ParametriseerProfielen(DhKozijnBasisObject profiel, bool kopie, bool overig)
        {
            if (profiel is DhKozijnProfielKader) 
            {
                if (kopie)
                {
                    foreach (var profielpl in Profielen)
                    {
                        // When kopie is set, each placement only refreshes its variants, and no
                        // replace requests are built.
                        profielpl.VariantenVernieuwen();
                    }
                }
                else
                {
                    DhKozijnVervangRequests lijst = new DhKozijnVervangRequests()
                    {
                        MethodeKaderaansluiting = DhKozijnVervangMethodeKaderaansluiting.Verlengd,
                        MethodeProfiel = DhKozijnVervangMethodeProfiel.Selectie
                    };

                    // Nieuwe set bouwen.
                    foreach (var profielpl in Profielen)
                    {
                        // The non-short-circuit | evaluates both sides. With overig set, every
                        // placement is included whatever its base profile.
                        if (profielpl.ProfielSet.BasisProfiel.EqualsStructuur(profiel) | overig)
                        {
                            var srtA = profielpl.ProfielSet.PasvormA.Copy(DhKozijnPasvormSoortEnum.Contra);
                            // Fit B stays the default hole fit except for "tussen" placements,
                            // which copy their own fit B as a contra fit.
                            DhKozijnPasvorm srtB = DhKozijnPasvorm.DefaultGat;
                            if (profielpl.IsTussenPlaatsing)
                            {
                                srtB = profielpl.ProfielSet.PasvormB.Copy(DhKozijnPasvormSoortEnum.Contra);
                            }

                            DhKozijnProfielSetCacheKey ck = new DhKozijnProfielSetCacheKey(srtA, srtB);
                            // The cache entry for this pair of fits is removed before new sets are
                            // built from the same fits.
                            DhKozijnSessieFactory.Huidig().Cache.Remove(ck);
                            var profielen = DhKozijnProfielSetKader.Maak(srtA, srtB, profielpl.ToepassingHoek, false);

                            // Each request carries the current set, the new candidates, and the
                            // placement's own alignment and status.
                            DhKozijnVervangRequest req = new DhKozijnVervangRequest(profielpl, profielpl.ProfielSet, profielen.Cast<DhKozijnProfielSet>().ToList<DhKozijnProfielSet>(), profielpl.Uitlijning, profielpl.PlaatsingStatus);
                            lijst.Add(req);
                        }
                    }

                    List<DhKozijnProfielPlaatsingVervanging> vervangingen;
                    // All requests are applied in one call. The returned replacements are not used
                    // here.
                    VervangProfielPlaatsingen(lijst, out vervangingen);
                }
            }

            Herteken();
        }

        #endregion

        #region Toevoegen Rooster

        public bool PlaatsVentilatierooster(DhKozijnVentilatierooster rooster, DhKozijnVullingPlaatsing vulling, DhGeSegment segment)
        {
            // Only fixed fills accept a grille. Any other fill returns false without opening a
            // history action.
            DhKozijnVullingVastPlaatsing vrs = vulling as DhKozijnVullingVastPlaatsing;
            if (vrs != null)
            {
                DhKozijnGeschiedenis geschiedenis = DhKozijnSessieFactory.Huidig().Geschiedenis;
                bool succes = false;
                try
                {
                    // The placement runs inside one history action, which is closed as succeeded
                    // or failed to match the result.
                    geschiedenis.BeginActie("Toevoegen van " + rooster.RoosterNaam);
                    succes = vrs.PlaatsVentilatierooster(rooster, segment,true);
                    if (succes)
                        geschiedenis.EindActieGelukt();
                    else
                        geschiedenis.EindActieMislukt();

                }
                catch
                {
                    // An exception also closes the action as failed and is not passed on, so the
                    // caller only sees false.
                    geschiedenis.EindActieMislukt();
                    succes = false;
                }
                return succes;
            }
            return false;
        }
        #endregion
        public bool PlaatsVullingen(DhKozijnPlaatsRequests plaatsverzoeken)
        {
            List<DhKozijnVullingPlaatsing> vullingen = new List<DhKozijnVullingPlaatsing>();
            // Forwards with false as the last argument. The list created above is replaced by the
            // out value, which is discarded.
            return PlaatsVullingen(plaatsverzoeken, out vullingen, false);
        }

    }
}
