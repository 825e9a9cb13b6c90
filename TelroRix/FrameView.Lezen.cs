/*
 * Rebuilds a frame's drawing from its stored instance data and the given grid. It picks the active
 * series from the stored series name or from a profile's brand series, then groups each built-in
 * element's profiles under the id of its frame profile. Each stored infill is matched to a grid
 * cell by its location text. Every distinct frame-profile segment becomes a placement with contra
 * fittings, and each infill is then placed, split by stolp profiles or glazing bars, and aligned.
 * Problems go to the current session's error list, and any exception makes the method return
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;

namespace TelroRix
{
    public partial class FrameView
    {
        #region Methoden (1)

        /// <summary>
        /// Lees de opgebouwde kozijnen
        /// </summary>
        internal bool Lees(DhInstantie kozijn, DhInstantiesModel project, DhKozijnGrid grid)
        {
            // Everything runs inside one try block, so a throw anywhere ends the read with the
            // exception logged and false returned, and nothing placed so far is undone.
            try
            {
                // Lees de opgebouwde kozijnen
                DhKozijnSessie Sessie = DhKozijnSessieFactory.Huidig();
                FrameView AnzProjecten = Sessie.Aanzicht;

                // voor de opbouw van een inbouwelement
                List<DhInstantie> ProfielenKader = new List<DhInstantie>();
                List<DhInstantie> ProfielenKaderAll = new List<DhInstantie>();
                List<DhInstantie> ProfielenVastGlasAll = new List<DhInstantie>();
                // Maps a frame profile's ObjectId to the full build-up of the element it belongs
                // to, in stored order. The placement loop uses this list to split off the profiles
                // in front of and behind the frame profile. Dictionary.Add throws on a repeated
                // key, and the catch turns that into a false result.
                Dictionary<Guid, List<DhInstantie>> ProfielenInstanties = new Dictionary<Guid, List<DhInstantie>>();

                // profielen instanties bepalen voor een serie
                DhItem instProfielen = kozijn.Items[new Guid("34bfa864-468d-41d3-9a2e-ebe7581ce4da")];
                DhItem instVullingen = kozijn.Items[new Guid("ffe421e7-eef9-4edb-8d01-7402acc4e4ec")];
                DhItem serieNaam = kozijn.Items[new Guid("4ec7a1ae-ffe0-4b76-a586-925c3924b982")];

                // Selects the first series whose name contains the stored text, so list order
                // decides when several match. For example, a stored "70" matches any series name
                // that includes "70". The series is only read (Lees) when one is found.
                if (serieNaam != null && serieNaam.Waarde != null)
                {
                    string serienaam = serieNaam.Waarde.ToString();
                    Sessie.ActieveSerie = Sessie.KozijnSeries.Find(c => c.Naam.Contains(serienaam));
                    Sessie.ActieveSerie?.Lees();
                }
                else
                {
                    // Clearing the series here lets the per-profile brand lookup further down pick
                    // one instead.
                    Sessie.ActieveSerie = null;
                }

                // Eerst kijken of er anzichten aanwezig zijn!!
                if (instProfielen != null)
                {
                    DhItemOpbouw instProfOp = instProfielen as DhItemOpbouw;

                    // The sub-instances of the profile build-up item are the built-in elements.
                    // Each element carries its own per-view profile list.
                    DhBasisGuidLijst instInbouwlijstProf = project.GeefInstantieSubInstanties(kozijn.ObjectId, DhDbKlasseEnum.Instantie, instProfOp.ObjectId);
                    for (int itemNummer = 0; itemNummer < instInbouwlijstProf.Count; itemNummer++)
                    {
                        DhInstantie instInbouwElement = project.GeefInstantie(instInbouwlijstProf[itemNummer]);
                        // "Profiel per aanzicht"
                        DhItemOpbouw ipAanzicht = instInbouwElement.Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")] as DhItemOpbouw;
                        // Elements without a per-view profile item contribute nothing, not even a
                        // dictionary entry.
                        if (ipAanzicht == null) continue;
                        DhBasisGuidLijst bgl = project.GeefInstantieSubInstanties(instInbouwElement.ObjectId, DhDbKlasseEnum.Instantie, ipAanzicht.ObjectId);
                        // Stays Guid.Empty when the element has no frame profile. When an element
                        // has several, the last one becomes the key.
                        Guid profiel_kaderId = Guid.Empty;

                        List<DhInstantie> newOpbouwSet = new List<DhInstantie>();

                        foreach (Guid item in bgl)
                        {
                            DhInstantie instProfiel = project.GeefInstantie(item);
                            DhItemDeelObject ido = instProfiel.GeefItem("Soort") as DhItemDeelObject;
                            DhDeelObject kader = ido.Model[ido.Relatie[0]] as DhDeelObject;
                            // Only profiles whose "Soort" part object has this fixed id count as
                            // frame profiles. Only those go into ProfielenKader, which drives the
                            // placement loop below.
                            if (kader.ObjectId == new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"))
                            {
                                ProfielenKader.Add(instProfiel);
                                profiel_kaderId = instProfiel.ObjectId;
                            }
                            ProfielenKaderAll.Add(instProfiel);
                            // newOpbouwSet keeps the stored order. That order later defines which
                            // profiles sit before and which sit after the frame profile.
                            newOpbouwSet.Add(instProfiel);

                            // Only the first profile whose brand series exists in the session sets
                            // the series. Once it is set, this branch is skipped for all later
                            // profiles.
                            if (Sessie.ActieveSerie == null)
                            {
                                // een losse inbouwelement dan nog de serie opzoeken
                                DhItemDeelObject ido_serie = instProfiel.GeefItem("Merk serie") as DhItemDeelObject;
                                DhDeelObject deelMerkserie = instProfiel.Model[ido_serie.Relatie[0]] as DhDeelObject;
                                DhKozijnSerie gevondenSerie = Sessie.KozijnSeries.Find(c => c.Id == deelMerkserie.ObjectId);
                                if (gevondenSerie != null)
                                {
                                    Sessie.ActieveSerie = gevondenSerie;
                                    Sessie.ActieveSerie.Lees();
                                }
                            }

                        }
                        // The whole ordered build-up is stored under its frame profile's id, which
                        // is the key the placement loop looks up with inst.ObjectId.
                        ProfielenInstanties.Add(profiel_kaderId, newOpbouwSet);

                    }

                }


                DhBasisGuidLijst instVullinglijstProf = null;
                // vullingVlakken and vullingLocaties are kept index-aligned: position i of both
                // lists refers to the same cell.
                List<FrameGridCell> vullingVlakken = new List<FrameGridCell>();
                List<Tuple<DhInstantie, FrameGridCell>> vullingLocaties = new List<Tuple<DhInstantie, FrameGridCell>>();
                bool foutBijLezen = false;


                // vullingen

                if (instVullingen != null)
                {
                    DhItemOpbouw ipVulOp = instVullingen as DhItemOpbouw;
                    instVullinglijstProf = project.GeefInstantieSubInstanties(kozijn.ObjectId, DhDbKlasseEnum.Instantie, ipVulOp.ObjectId);


                    // Having more infills than grid cells is flagged, but reading still continues
                    // and every infill is processed.
                    if (instVullinglijstProf.Count > grid.Vlakken.Count)
                    {
                        foutBijLezen = true;
                        Sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Lees", string.Format("** Error ==> aantal vullingen groter dan aantal gridvlakken!")));

                    }

                    for (int itemNummer = 0; itemNummer < instVullinglijstProf.Count; itemNummer++)
                    {
                        DhInstantie instVulling = project.GeefInstantie(instVullinglijstProf[itemNummer]);
                        // locatie V
                        

                        string r1c1 = null;
                        // The stored location text is compared verbatim with each cell's Locatie
                        // property.
                        DhItem vulLocItem = instVulling.Items[new Guid("5b809369-9080-4cf8-bfbf-355516590940")];

                        if (vulLocItem.Waarde == null)
                        {
                            Sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Lees", string.Format("* Error vulling: {0} grid: {1} ", instVulling, r1c1)));
                            foutBijLezen = true;
                            // An infill without a location stops the loop, so any infills after it
                            // are not read.
                            break;
                        }
                        else
                            r1c1 = vulLocItem.Waarde.ToString();

                        // Find yields null when no cell has this location. That null is still
                        // recorded and is skipped later when the infills are placed.
                        FrameGridCell gridVlak = grid.Vlakken.Find(c => c.Locatie == r1c1);
                        // When a second infill names an occupied cell, it takes over that cell's
                        // slot, so each cell keeps only the last infill read for it.
                        if (vullingVlakken.Contains(gridVlak))
                        {
                            int indexOldGidVlak = vullingVlakken.IndexOf(gridVlak);
                            vullingVlakken[indexOldGidVlak] = gridVlak;
                            vullingLocaties[indexOldGidVlak] = Tuple.Create(instVulling, gridVlak);
                            foutBijLezen = false;

                        }
                        else
                        {
                            vullingVlakken.Add(gridVlak);
                            vullingLocaties.Add(Tuple.Create(instVulling, gridVlak));
                        }
                    }

                    // When reading failed, the stored infills are discarded and every grid cell is
                    // filled with the same fixed infill instead.
                    if (foutBijLezen == true)
                    {
                        Sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Lees", string.Format("Kozijn is op dit punt niet meer correct. Zou roze geschilderd moeten worden.")));
                        // The replacement uses the first fixed infill of the active segment's
                        // series.
                        DhKozijnVullingVast vullingRoze = Sessie.Kozijn.ActiefSegment.Serie.VullingVast[0];
                        DhKozijnPlaatsRequests pr = new DhKozijnPlaatsRequests();
                        foreach (var item in grid.Vlakken)
                        {
                            DhKozijnVullingKeuzeItem vki = new DhKozijnVullingKeuzeItem(vullingRoze, null, DhKozijnInbouwElementPlaatType.Glas, null) { InbouwElement = null };
                            // One request per grid cell, each with a fixed inside rotation and no
                            // built-in element.
                            pr.Add(new DhKozijnPlaatsRequest(vki, DhKozijnVullingDraaiRichtingEnum.VastBinnen, item));
                        }

                        Sessie.Aanzicht.PlaatsVullingen(pr);
                        // Profiles bordering exactly one infill are outer edges and are queued for
                        // alignment before redrawing.
                        ProfielenUitlijnen.AddRange(Profielen.Where(c => c.Relatie.AangrenzendeVullingen.Count == 1).ToList());

                        this.Uitlijnen();
                        this.Herteken();


                        // The fallback still reports success. The failure is visible only through
                        // the session's error list.
                        return true;
                    }
                }

                #region kleur aanzicht

                // The colour item is found by name. Only a value of type DhKleurverwijzing is
                // applied to the profile colours; any other value leaves them unchanged.
                DhItem kleurAanzicht = kozijn.Items["kleur"];
                if (kleurAanzicht != null)
                {
                    object kleuraanzichtstandaard = kleurAanzicht.DefaultWaarde;
                    object kleur = kleurAanzicht.Waarde;
                    if (kleur != null)
                    {
                        DhKleurverwijzing ifaceKleuraanzicht = kleur as DhKleurverwijzing;
                        if (ifaceKleuraanzicht != null)
                            this.ProfielKleuren.KleurProfielen = ifaceKleuraanzicht;
                    }

                }

                #endregion kleur aanzicht
                // Maak de profiel ketting
                List<DhGePolylijn> pkRand = new List<DhGePolylijn>();
                var pkInst = new List<Tuple<DhInstantie, DhGeSegment, bool>>();
                // Holds one entry per pair of frame profile and bordering cell. The infill loop
                // uses these entries to collect the profiles around each cell.
                var pkProfielKader = new List<Tuple<DhInstantie, FrameGridCell, DhKozijnProfielKaderPlaatsing>>();
                // Stores the midpoint of each frame segment already handled, so a second profile
                // on the same line can be recognised.
                List<DhGePunt> newRectAndPointList = new List<DhGePunt>();
                DhKozijnSerie serie = Sessie.ActieveSerie;


                foreach (DhInstantie inst in ProfielenKader)
                {
                    // Only the first segment of the profile's stored polyline is used as its
                    // location.
                    DhGePolylijn polyLijn = (DhKozijnProfielPlaatsing.LeesLocatie(inst, project) as DhGe1DElement).Polylijn;
                    DhGeSegment GeSegment = polyLijn.Segmenten.First();
                    DhGePunt p1 = GeSegment.BeginPunt;
                    DhGePunt p2 = GeSegment.EindPunt;
                    DhGePunt needle = GeSegment.GeefTussenPunt();
                    // Two frame profiles with the same segment midpoint are treated as one line.
                    // The later one is only traced and is not placed.
                    if (newRectAndPointList.Contains(needle))
                    {
                        // Deze lijn ligt dubbel!!
                        Sessie.Errors.Trace(string.Format("==> p1 = ({0},{1},{2}) p2= ({3},{4},{5})", p1.x, p1.y, p1.z, p2.x, p2.y, p2.z));
                        continue;
                    }
                    else
                    {
                        newRectAndPointList.Add(needle);
                    }
                    List<FrameGridCell> kozijnLocaties = null;
                    bool kozVoorOpDeel = false;
                    DhKozijnProfielUitlijningEnum ap = DhKozijnProfielUitlijningEnum.Binnen;


                    CYMELIA.DataExtractor.BepaalGeometrie(inst);

                    double refProfielWaarde = 0;
                    // kozijnLocaties is filled through the ref parameter. Later code reads its
                    // first cell and, when there are two, its second, as the cells on either side
                    // of the profile.
                    DhGeometrie.DhGeSegment refSegment = LigtOpGridVlak(GeSegment, vullingVlakken, ref kozijnLocaties, ref refProfielWaarde);

                    // A profile whose segment matches no infill cell is logged as an error and
                    // skipped, and the loop goes on with the next frame profile.
                    if (refSegment == null)
                    {

                        DhKozijnError dke = new DhKozijnError(DhKozijnErrorEnum.Fout, "Lees kozijn", "Kan locatie segment niet vinden!");
                        DhKozijnSessieFactory.Huidig().Errors.Add(dke);

                    }
                    else
                    {

                        // spui hele voor en achter deel van het element eruit


                        List<DhInstantie> opbouworde = ProfielenInstanties[inst.ObjectId];
                        // Splits the element's build-up around the frame profile. For example, a
                        // build-up [A, K, B] with frame profile K gives ref_index 1, a front list
                        // [A] and a back list [B].
                        int ref_index = opbouworde.IndexOf(inst);

                        List<DhInstantie> voorOpbouw = new List<DhInstantie>();
                        for (int index = 0; index < ref_index; index++)
                        {
                            DhInstantie element = opbouworde[index];
                            voorOpbouw.Add(element);
                        }

                        List<DhInstantie> achterOpbouw = new List<DhInstantie>();
                        for (int index = ref_index + 1; index < opbouworde.Count; index++)
                        {
                            DhInstantie element = opbouworde[index];
                            achterOpbouw.Add(element);
                        }

                        // These pick the outermost front and back profiles. With a build-up of
                        // only [K], both fall back to the frame profile itself.
                        DhInstantie wisselvoor = voorOpbouw.Count > 0 ? voorOpbouw.First() : inst;
                        DhInstantie wisselach = achterOpbouw.Count > 0 ? achterOpbouw.Last() : inst;



                        string kovcode = inst.Naam.ToLower();
                        // A frame profile whose name contains "tussen" or "wissel" is treated as
                        // standing between two cells.
                        kozVoorOpDeel = kovcode.Contains("tussen") || kovcode.Contains("wissel");
                        Sessie.Errors.Trace(string.Format("==> {0}, p1 = ({1},{2},{3}) p2= ({4},{5},{6})", kovcode, p1.x, p1.y, p1.z, p2.x, p2.y, p2.z));

                        // The reference segment's start direction, as an angle to the X axis,
                        // orients the profile sets built below.
                        double dblRefProfielOrientatie = new DhGePolylijn(refSegment).GeefStartRichting().HoekX();
                        var profielen = new List<DhKozijnBasisProfiel>();

                        // Each front profile is matched to a series switch profile first by
                        // structure and then by name. When no name matches, the first structural
                        // match is taken after tracing the miss.
                        for (int page = 0; page < voorOpbouw.Count; page++)
                        {
                            DhInstantie wisselProfA = voorOpbouw[page];
                            IEnumerable<DhKozijnProfielWissel> filteredWisselprofielen = serie.Wisselprofielen.Where(c => c.EqualsStructuur(wisselProfA));
                            DhKozijnProfielWissel profiel = filteredWisselprofielen.FirstOrDefault(c => c.Naam == wisselProfA.Naam);
                            if (profiel == null)
                            {
                                Sessie.Errors.Trace("** Error ==> Profiel " + wisselProfA.Naam + " niet gevonden!");
                                profiel = filteredWisselprofielen.First();
                            }

                            if (profiel != null)
                                profielen.Add(profiel);
                        }
                        // The frame profile is resolved the same way, against the series' frame
                        // profiles and comparing the instance names.
                        IEnumerable<DhKozijnProfielKader> filteredKozijnprofielen = serie.Kozijnprofielen.Where(c => c.EqualsStructuur(inst));
                        DhKozijnProfielKader profkader = filteredKozijnprofielen.FirstOrDefault(c => c.Instantie.Naam == inst.Naam);
                        if (profkader == null)
                        {
                            Sessie.Errors.Trace("** Error ==> Profiel " + inst.Naam + " niet gevonden!");
                            profkader = filteredKozijnprofielen.First();
                        }

                        if (profkader != null)
                            profielen.Add(profkader);


                        for (int page = 0; page < achterOpbouw.Count; page++)
                        {
                            DhInstantie wisselProfB = achterOpbouw[page];
                            IEnumerable<DhKozijnProfielWissel> filteredWisselprofielen = serie.Wisselprofielen.Where(c => c.EqualsStructuur(wisselProfB));
                            DhKozijnProfielWissel profiel = filteredWisselprofielen.FirstOrDefault(c => c.Naam == wisselProfB.Naam);
                            if (profiel == null)
                            {
                                Sessie.Errors.Trace("** Error ==> Profiel " + wisselProfB.Naam + " niet gevonden!");
                                profiel = filteredWisselprofielen.First();
                            }

                            if (profiel != null)
                                profielen.Add(profiel);
                        }

                        // The frame profile's position in the combined list equals the number of
                        // front profiles resolved. For [A, K, B] this is 1.
                        int ref_profiel_index = profielen.IndexOf(profkader);

                        Tuple<DhInstantie, FrameGridCell> voorTuple = vullingLocaties.Find(c => c.Item2 == kozijnLocaties[0]);
                        // Contra fitting A is derived from the outermost front profile, or from
                        // the frame profile when there is nothing in front of it.
                        DhKozijnPasvorm pasv = DhKozijnPasvorm.Maak(wisselvoor, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"), new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"), new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"), new Guid("a1732679-042c-4396-8d27-2a7e83421083"), new Guid("a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2"), DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraA, null);
                        pasv.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
                        DhKozijnPasvormTypeEnum typePasv = pasv.Type;

                        DhKozijnPasvorm contraB = null;
                        // A profile bordering two cells gets a second contra fitting, taken from
                        // the outermost back profile.
                        if (kozijnLocaties.Count == 2)
                        {

                            ap = DhKozijnProfielUitlijningEnum.Midden;
                            kozVoorOpDeel = true;
                            contraB = DhKozijnPasvorm.Maak(wisselach, new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"), new Guid("50072723-b093-442f-8252-3efb8bad40fb"), new Guid("1697ca24-491b-415b-b84e-704beee93993"), new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"), new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"), DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB, null);
                            contraB.VoegGlaszettingToe(new Guid("629fbe8c-5a3d-4481-bf34-1ef6d787bdf0"));
                        }

                        // The alignment is decided here from kozVoorOpDeel. The Midden value set
                        // above has effect only because that block also sets kozVoorOpDeel to
                        // true.
                        ap = kozVoorOpDeel ? DhKozijnProfielUitlijningEnum.Midden : DhKozijnProfielUitlijningEnum.Binnen;
                        DhKozijnProfielSetKader pfTuple = new DhKozijnProfielSetKader(profielen, ref_profiel_index, pasv, contraB, dblRefProfielOrientatie);

                        // The comparison needs the infills on both sides, so a profile named as
                        // an intermediate one that borders only one cell is left as read.
                        if (kozVoorOpDeel && kozijnLocaties.Count > 1)
                        {
                            // Each fitting's outside or inside type is compared with whether the
                            // infill on that side has "buiten" in its name.
                            bool boolPasvormA_IsBuiten = pfTuple.PasvormA.Type == DhKozijnPasvormTypeEnum.Buiten;
                            bool boolPasvormB_IsBuiten = pfTuple.PasvormB.Type == DhKozijnPasvormTypeEnum.Buiten;

                            Tuple<DhInstantie, FrameGridCell> vooInstant = vullingLocaties.Find(c => c.Item2 == kozijnLocaties[0]);
                            // Evaluates to null when no infill was recorded for the cell, and a
                            // null here also triggers a correction.
                            bool? tupleVoorIsBuiten = vooInstant?.Item1?.Naam.Contains("buiten");

                            Tuple<DhInstantie, FrameGridCell> achInstant = vullingLocaties.Find(c => c.Item2 == kozijnLocaties[1]);
                            bool? tupleAchterIsBuiten = achInstant?.Item1?.Naam.Contains("buiten");

                            if (tupleVoorIsBuiten == null || tupleAchterIsBuiten == null || tupleVoorIsBuiten.Value != boolPasvormA_IsBuiten || tupleAchterIsBuiten.Value != boolPasvormB_IsBuiten)
                            {
                                // On a mismatch, a set whose two fittings face the same way is
                                // reversed. A set whose fittings face different ways is mirrored.
                                if (boolPasvormA_IsBuiten == boolPasvormB_IsBuiten)
                                    pfTuple.Omkeren();
                                else
                                    pfTuple.Spiegel();
                            }
                        }
                        // Builds the candidate sets from the contra fittings, using a B side only
                        // for profiles between two cells. The set matching pfTuple is then looked
                        // up among them.
                        List<DhKozijnProfielSetKader> pfSets = DhKozijnProfielSetKader.Maak(pfTuple.PasvormA.Contra(), kozVoorOpDeel ? pfTuple.PasvormB.Contra() : null, dblRefProfielOrientatie, false);
                        DhKozijnProfielSet pfTup = DhKozijnProfielSet.Find(pfTuple, pfSets.Cast<DhKozijnProfielSet>().ToList());
                        if (pfTup == null)
                        {
                            // Without a matching set the first candidate is used. With no
                            // candidates at all, the throw is caught below and the read returns
                            // false.
                            if (pfSets.Count > 0)
                                pfTup = pfSets.First();
                            else
                                throw new DhKozijnException("Kozijn mogelijk corrupt.");
                        }
                        // The placement is drawn on the first bordering cell's drawing surface.
                        DhKozijnProfielKaderPlaatsing pad = new DhKozijnProfielKaderPlaatsing(pfTup, pfSets, kozijnLocaties[0].TekenVlak, refSegment, new DhKozijnProfielUitlijning(ap), Sessie.KleurSchema.TekenStijlAanzichtProfiel);

                        Profielen.Add(pad);
                        // ProfielVerlengden is keyed by the reference segment, so each placed
                        // segment has one entry.
                        ProfielVerlengden.Add(refSegment, pad);


                        pkInst.Add(Tuple.Create(inst, refSegment, kozVoorOpDeel));

                        // The same placement is recorded once for every bordering cell, so both
                        // neighbours of an intermediate profile can see it.
                        foreach (var item in kozijnLocaties)
                        {
                            pkProfielKader.Add(Tuple.Create(inst, item, pad));
                        }
                    }
                }


                // Entries whose cell could not be found are skipped here.
                foreach (var locatie in vullingLocaties)
                {
                    FrameGridCell vlak = locatie.Item2;
                    if (vlak != null)
                    {
                        DhInstantie instVulling = locatie.Item1;
                        List<Tuple<DhInstantie, FrameGridCell, DhKozijnProfielKaderPlaatsing>> tmpProfielInfo = pkProfielKader.FindAll(c => c.Item2 == vlak);

                        List<DhKozijnProfielPlaatsing> plaatsingprofielen = new List<DhKozijnProfielPlaatsing>();
                        List<DhKozijnProfielKaderPlaatsing> tmpProfielKader = tmpProfielInfo.Select(c => c.Item3).ToList();
                        // All frame placements that touch this cell are sorted before they are
                        // passed to build the infill placement.
                        plaatsingprofielen = SorteerKaderprofielen(tmpProfielKader, vlak);

                        DhKozijnVullingPlaatsing kozijnvulling = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(instVulling, project, vlak.TekenVlak, plaatsingprofielen, null);
                        DhKozijnVullingVastPlaatsing vp = null;
                        if (kozijnvulling != null)
                        {
                            // Width and Height are the counts the infill is divided into
                            // horizontally and vertically.
                            int bvProfielenHorizontaal = kozijnvulling.mVerdeling.Width;
                            int bvProfielenVerticaal = kozijnvulling.mVerdeling.Height;
                            if (kozijnvulling is DhKozijnVullingVastPlaatsing)
                                vp = kozijnvulling as DhKozijnVullingVastPlaatsing;
                            else
                            {
                                // Splitting happens when the sum exceeds 1. For example, Width 1
                                // and Height 1 (sum 2) splits, while Width 1 and Height 0 does
                                // not.
                                if ((bvProfielenHorizontaal + bvProfielenVerticaal) > 1)
                                {
                                    List<DhKozijnProfielStolp> stolpen = null;
                                    DhKozijnPasvorm PasvormB = null;
                                    DhKozijnVullingSponningTypeEnum soortSponning = DhKozijnVullingSponningTypeEnum.Binnen;
                                    DhKozijnVullingRekkendeRechthoekPlaatsing r = kozijnvulling as DhKozijnVullingRekkendeRechthoekPlaatsing;

                                    // A stretching rectangle takes its stolp profiles from the
                                    // active series' first vent or door infill. Any other
                                    // placement takes them from its own rotating infill.
                                    if (r != null)
                                    {
                                        stolpen = DhKozijnSessieFactory.ActieveKozijnSessie.ActieveSerie.VullingVleugelDeur[0].StolpProfielen;
                                        PasvormB = r.Rechthoek.PasvormLinks;
                                        soortSponning = r.SponningType;

                                    }
                                    else
                                    {
                                        DhKozijnVullingDraai d = kozijnvulling.Vulling as DhKozijnVullingDraai;
                                        stolpen = d.StolpProfielen;
                                        PasvormB = d.VleugelProfielen[0].PasvormB;
                                        soortSponning = d.SponningType;
                                    }

                                    // Missing stolp profiles end the read with false at once.
                                    // Infills already added stay, but the final alignment is
                                    // skipped.
                                    if (stolpen == null || stolpen.Count <= 0)
                                    {
                                        DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Melding, "Stolpplaatsing", "Serie heeft geen stolpprofielen."));
                                        return false;
                                    }
                                    // The default choice is the first stolp whose fitting suits
                                    // the B fitting of the neighbouring profile.
                                    DhKozijnProfielStolp st = stolpen.Find(c => c.PasvormSponningA.VoldoetVoor(PasvormB));

                                    DhKozijnPasvormTypeEnum sponZijde = soortSponning == DhKozijnVullingSponningTypeEnum.Buiten ? DhKozijnPasvormTypeEnum.Buiten : DhKozijnPasvormTypeEnum.Binnen;

                                    // if trespa, select virtuele door special
                                    DhKozijnVullingDraaiPlaatsing teb = kozijnvulling as DhKozijnVullingDraaiPlaatsing;
                                    if (teb != null)
                                    {
                                        // For rotating placements the choice is redone by rebate
                                        // side. Vertical sliding takes a stolp named "virtuele",
                                        // and every other movement takes one without that name.
                                        switch (teb.BewegingsKarakteristiek)
                                        {
                                            case DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal:
                                                st = stolpen.Find(c => c.PasvormSponningA.Type == sponZijde && c.Naam.Contains("virtuele"));
                                                break;
                                            default:
                                                st = stolpen.Find(c => c.PasvormSponningA.Type == sponZijde && !c.Naam.Contains("virtuele"));
                                                break;
                                        }
                                    }

                                    int aantalHorizontaal = kozijnvulling.InnerVullingPlaatsing.mVerdeling.Width;
                                    int aantalVerticaal = kozijnvulling.InnerVullingPlaatsing.mVerdeling.Height;
                                    // The choice item carries the division counts as its ratio
                                    // (Verhouding).
                                    DhKozijnVullingKeuzeItem o = new DhKozijnVullingKeuzeItem() { Verhouding = new System.Drawing.Size(bvProfielenHorizontaal, bvProfielenVerticaal) };
                                    kozijnvulling.Verdeel(bvProfielenHorizontaal, bvProfielenVerticaal, st, o);
                                }
                                // When the inner placement is a fixed infill, it is treated below
                                // as glazing, just like a directly fixed infill.
                                if (kozijnvulling.InnerVullingPlaatsing is DhKozijnVullingVastPlaatsing)
                                    vp = kozijnvulling.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                            }
                            if (vp != null)
                            {
                                bvProfielenHorizontaal = vp.mVerdeling.Width;
                                bvProfielenVerticaal = vp.mVerdeling.Height;
                                // Glazing bars are added when either count is above zero, using
                                // the bar from the infill's glazing system.
                                if (bvProfielenHorizontaal > 0 || bvProfielenVerticaal > 0)
                                {
                                    DhKozijnProfielGlasroede gro = vp.Beglazingsysteem.Glasroede;
                                    vp.Verdeel(bvProfielenHorizontaal, bvProfielenVerticaal, gro, null);
                                }
                            }

                            foreach (var item in kozijnvulling.Relatie.BevatRandprofielen)
                            {
                                double startOrientatie = item.Segment.GeefStartRichting().HoekX();
                                DhKozijnProfielSetKader.Maak(kozijnvulling.Vulling.GeefPasvorm(startOrientatie), null, startOrientatie, false);
                            }

                            // The drawing is refreshed after each infill is added.
                            Vullingen.Add(kozijnvulling);
                            this.Herteken();
                        }

                    }
                }
                // The normal path ends like the fallback: profiles bordering exactly one infill
                // are queued for alignment, then everything is aligned.
                ProfielenUitlijnen.AddRange(Profielen.Where(c => c.Relatie.AangrenzendeVullingen.Count == 1).ToList());
                this.Uitlijnen();



                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a corrupt-frame throw or a duplicate dictionary key, is
                // logged on the current session and reported as false.
                DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                return false;
            }
        }

        #endregion Methoden
    }
}
