/*
 * Places a chosen filling into one cell of the schematic frame grid and keeps the shared profile
 * registries consistent. PlaatsVulling walks each edge of the cell's global outline. An edge with
 * no profile yet gets a new one-sided frame profile. An edge that already carries profiles becomes
 * a shared divider whose profile set is rebuilt from the fittings on both sides, splitting
 * existing profiles and neighbouring cells where the edge only partly overlaps. The collected
 * profiles are sorted, turned into a filling placement and registered in Vullingen, Relaties,
 * Profielen, ProfielVerlengden and ProfielenUitlijnen before Uitlijnen runs, and the whole
 * placement is one history action that ends as succeeded or failed on every exit. Polygonen
 * separately returns global outlines of schematic elements whose link id is in a given set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using DhGeometrie;
using TorleVel;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// Schematische weergave van het kozijn aanzicht.
    /// Hiervan worden bewerkingen gedaan en zo kan zonder timelag direct teruggemeld worden naar de gebruiker.
    /// Deze wordt dan achter de schermen omgezet naar het 3DAanzicht.
    /// </summary>
    public partial class FrameView
    {
        #region // Function PlaatsVulling
        /// <summary>
        /// Plaatst een vulling op het aanzicht.
        /// </summary>
        /// <param name="vulling"></param>
        /// <param name="gridvlak"></param>
        /// <param name="vullingplaatsing"></param>
        /// <returns></returns>
        internal bool PlaatsVulling(DhKozijnVullingKeuzeItem vulling, FrameGridCell gridvlak, out DhKozijnVullingPlaatsing vullingplaatsing, out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen)
        {
            // Zet begintijd van deze taak.
            var sessie = DhKozijnSessieFactory.Huidig();
            // The trace line and the start time bracket the whole placement; the matching trace
            // after a successful commit reports the elapsed milliseconds.
            sessie.Errors.Trace($"Plaats vulling {vulling.GetType().Name} {vulling.Vulling.Naam}.");
            var timerStart = DateTime.Now;

            // Out values are initialised first so that every early return leaves a defined result:
            // no placement and an empty list of changed fillings.
            vullingplaatsing = null;
            // Collects every neighbouring filling whose profiles were replaced while this filling
            // was placed, gathered from both the divider replacement and the split handling.
            gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();
            List<DhKozijnVullingPlaatsing> alleGewijzigde = new List<DhKozijnVullingPlaatsing>();

            // Opens one undoable history action; every return path below closes it with
            // EindActieGelukt or EindActieMislukt, including the exception handler.
            sessie.Geschiedenis.BeginActie("plaatsen van " + vulling.Vulling.Naam);
            try
            {
                // Gathers the profile placements that will surround the new filling, one or more
                // per cell edge, in the order they are found; they are sorted before the filling
                // placement is built.
                var profielPlaatsingenVulling = new List<DhKozijnProfielPlaatsing>();

                // per vulling meerdere keren plaatsen omdat een vulling uit verschillende profielen kan bestaan
                var gridPolygoon = gridvlak.TekenVlak.Oppervlak.GlobaleBuitenkant;
                // Each edge of the cell's outer polygon in global coordinates is handled
                // separately, because a filling can need a different profile per side.
                for (var i = 0; i < gridPolygoon.Count; i++)
                {
                    var segmentUitGridVlak = gridPolygoon[i];
                    segmentUitGridVlak.Copy();

                    // The angle of the edge's end direction against the X axis tells which fitting
                    // of the filling applies on that side, and the same angle is passed on to
                    // profile-set creation.
                    var profielrichting = segmentUitGridVlak.GeefEindRichting();
                    double profielRichting = profielrichting.HoekX();

                    var vervangKaderProfielen = new List<DhKozijnProfielPlaatsingVervanging>();
                    DhKozijnProfielKaderPlaatsing pp = null;

                    // All existing profile placements lying on this edge; an empty result means
                    // the edge is a free outer side, otherwise the edge is shared with something
                    // already placed.
                    var test = Profielen.FindAll(c => c.Segment.EqualsKozijnen(segmentUitGridVlak));
                    if (test.Count == 0)
                    {
                        // Maak een kader (van 4 profielen) om de te plaatsen vulling
                        var vullingpasvormNieuweVulling = vulling.Vulling.GeefPasvorm(profielRichting);
                        // With a null second fitting the set is one-sided: it only has to match
                        // the new filling's fitting for this direction.
                        var profielsetVulling = DhKozijnProfielSetKader.Maak(vullingpasvormNieuweVulling, null, profielRichting, false);

                        // Fallback for a stretching rectangle filling: when no set fits its own
                        // fitting, the active series' stretching rectangle with the same rebate
                        // type is tried instead.
                        if (profielsetVulling.Count == 0 && vulling.Vulling is DhKozijnVullingRekkendeRechthoek && sessie != null && sessie.ActieveSerie?.VullingRekkendeRechthoeken?.Count > 0)
                        {
                            var rekkenRechtConcreet = sessie.ActieveSerie.VullingRekkendeRechthoeken.Find(c => (c.SponningType == vulling.Vulling.SponningType));
                            if (rekkenRechtConcreet != null)
                            {
                                vullingpasvormNieuweVulling = rekkenRechtConcreet.GeefPasvorm(profielRichting);
                                profielsetVulling = DhKozijnProfielSetKader.Maak(vullingpasvormNieuweVulling, null, profielRichting, false);
                            }
                        }

                        // Still no matching profile set means this side cannot be made; an error
                        // naming the side and the cell layout is logged and the action is rolled
                        // back.
                        if (profielsetVulling.Count == 0)
                        {
                            profielsetVulling = DhKozijnProfielSetKader.Maak(vullingpasvormNieuweVulling, null, profielRichting, false);
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Vulling plaatsing", "Kan geen " + DhKozijnGeometrieHelper.ToepassingHoekToString(profielRichting) + " vinden bij " + vulling.Vulling.Naam + " | " + gridvlak.Indeling);
                            sessie.Errors.Add(fout);
                            sessie.Geschiedenis.EindActieMislukt();
                            return false;
                        }

                        // A chosen colour is applied to the shared ProfielKleuren, so it affects
                        // later drawing of all profiles of that kind, not only this filling.
                        if (vulling.KleurNaam != string.Empty)
                        {
                            var kleurverwijzing = TorleVel.DhKleurenManager.Find(vulling.KleurNaam, "", "").FirstOrDefault();
                            if (kleurverwijzing != null)
                            {
                                // The colour slot depends on the filling kind: a fixed filling
                                // only colours panels when the built-in element is a sandwich
                                // panel, doors set the door colour, other turning or stretching
                                // parts set the moving-part colour, and a turning non-door also
                                // sets the glazing-bar colour.
                                switch (vulling.Vulling)
                                {
                                    case DhKozijnVullingVast vast:
                                        if (vulling.InbouwElementType == DhKozijnInbouwElementPlaatType.SandwichPaneel)
                                        {
                                            ProfielKleuren.KleurPaneel = kleurverwijzing;
                                        }
                                        break;

                                    case DhKozijnVullingDraai draai:
                                        // Set kleur voor deurtje in fast of normaal kozijn.
                                        if (draai.Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                                        {
                                            ProfielKleuren.KleurDeur = kleurverwijzing;
                                        }
                                        else
                                        {
                                            ProfielKleuren.KleurDraaiendDeel = kleurverwijzing;
                                            ProfielKleuren.KleurRoede = kleurverwijzing;
                                        }
                                        break;

                                    case DhKozijnVullingRekkendeRechthoek rekkend:
                                        // Set kleur voor deurtje in fast of normaal kozijn.
                                        if (rekkend.Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                                        {
                                            ProfielKleuren.KleurDeur = kleurverwijzing;
                                        }
                                        else
                                        {
                                            ProfielKleuren.KleurDraaiendDeel = kleurverwijzing;
                                        }
                                        break;
                                }
                            }
                        }


                        // For a fixed filling, sets without glazing bead are dropped only when
                        // some but not all lack it, so the list never becomes empty; for example 4
                        // sets with 1 lacking a bead leaves 3, while 4 lacking a bead leaves all
                        // 4.
                        if (vulling.Vulling is DhKozijnVullingVast)
                        {
                            var zonderGlaszetting = profielsetVulling.FindAll(c => c.PasvormA.HeeftGlaszetting == false);
                            if (zonderGlaszetting.Count() > 0 && zonderGlaszetting.Count < profielsetVulling.Count())
                            {
                                foreach (var c in zonderGlaszetting)
                                {
                                    profielsetVulling.Remove(c);
                                }
                            }
                        }

                        //  Bepaal defaultprofiel, binnenprofiel
                        DhKozijnPlaatsingStatusEnum state = DhKozijnPlaatsingStatusEnum.DefaultApp;
                        DhKozijnProfielSetKader basisKoopSet = null;
                        DhKozijnProfielSetKader bestaandeProfielSet = null;
                        // GeefDefaultProfiel picks the set to use from the candidates and also
                        // reports the placement status and a base set through its out parameters.
                        DhKozijnProfielSetKader defaultProfielSetKader = GeefDefaultProfiel(profielsetVulling, segmentUitGridVlak, bestaandeProfielSet, false, vulling.Vulling, out state, out basisKoopSet);
                        var splits = false;

                        // splits decides whether other placements on the same segment must be
                        // brought in line with the chosen base profile further down.
                        if (bestaandeProfielSet != null && bestaandeProfielSet.BasisProfiel.Equals(defaultProfielSetKader.BasisProfiel) == false)
                            splits = true;

                        // The new frame placement uses inward alignment, as it borders the filling
                        // from one side only, and keeps all candidate sets so the choice can be
                        // changed later.
                        pp = new DhKozijnProfielKaderPlaatsing(
                                defaultProfielSetKader,
                                profielsetVulling, gridvlak.TekenVlak,
                                segmentUitGridVlak,
                                new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen),
                                sessie.KleurSchema.TekenStijlAanzichtProfiel
                                );
                        pp.PlaatsingStatus = state;

                        //plaats het profiel in de totale lijst van profielen bij deze vulling
                        profielPlaatsingenVulling.Add(pp);

                        //plaats het profiel in de totale lijst van profielen
                        ProfielVerlengden.Add(segmentUitGridVlak, pp);

                        if (ProfielVerlengden[pp.Segment].Count > 1)
                        {
                            ProfielenUitlijnen.Add(pp);
                            var pp2 = new List<DhKozijnProfielPlaatsing>();
                            // A copy of the group is walked, because the loop body removes and
                            // adds entries in ProfielVerlengden for the same segment.
                            pp2.AddRange(ProfielVerlengden[pp.Segment]);
                            if (splits)
                            {
                                DhKozijnProfielSet tmpProfiel;
                                DhKozijnProfielSet basisSet;
                                // BepaalBasisProfiel supplies the base profile and set that all
                                // placements on this line should share; only when it succeeds are
                                // they rewritten.
                                if (this.BepaalBasisProfiel(pp.Segment, defaultProfielSetKader, out tmpProfiel, out basisSet))
                                {
                                    foreach (var item in pp2)
                                    {
                                        if (item.Segment.EqualsKozijnen(pp.Segment))
                                        {
                                            // basisSet is preferred; otherwise a candidate of this
                                            // filling with the same base profile as tmpProfiel is
                                            // used.
                                            var werkSet = basisSet ?? profielsetVulling.Find(c => c.BasisProfiel.Equals(tmpProfiel.BasisProfiel));

                                            DhKozijnProfielKaderPlaatsing nieuw = new DhKozijnProfielKaderPlaatsing(
                                                werkSet,
                                                profielsetVulling, gridvlak.TekenVlak,
                                                segmentUitGridVlak,
                                                new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen),
                                                DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfiel
                                                );
                                            // gebruikersprofielkeuze opsporen. 
                                            var index = profielPlaatsingenVulling.IndexOfProfiel(pp);
                                            if (index >= 0)
                                            {
                                                profielPlaatsingenVulling[index] = nieuw;
                                            }

                                            ProfielenUitlijnen.Remove(pp);
                                            ProfielenUitlijnen.Add(nieuw);
                                            ProfielVerlengden.Remove(pp.Segment, pp);
                                            ProfielVerlengden.Add(pp.Segment, nieuw);
                                        }
                                        else
                                        {
                                            var teVervangenProfialan = item as DhKozijnProfielKaderPlaatsing;
                                            List<DhKozijnVullingPlaatsing> gewijzigdes = new List<DhKozijnVullingPlaatsing>();
                                            // Placements of other fillings on the same line are
                                            // converted through VerwerkProfielWijziging, and the
                                            // fillings that changed because of it are reported to
                                            // the caller.
                                            VerwerkProfielWijziging(teVervangenProfialan, tmpProfiel, basisSet, out gewijzigdes);
                                            gewijzigdeVullingen.AddRange(gewijzigdes);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        var verlengen = new List<DhKozijnProfielKaderPlaatsing>();
                        var onverlengd = new List<DhGeSegment>();

                        // The cell splits its own edge at the existing profiles; pieces of the
                        // edge that no existing profile covers are collected in onverlengd and get
                        // fresh profiles further down.
                        if (gridvlak.SplitsSegment(segmentUitGridVlak, test, out var segmentenUitGrid, out var punten))
                        {
                            foreach (var nieuw in segmentenUitGrid)
                            {
                                if (nieuw != null)
                                {
                                    var bestaande = test.Find(c => c.Segment.EqualsKozijnen(nieuw));
                                    if (bestaande == null)
                                    {
                                        onverlengd.Add(nieuw);
                                    }
                                }
                            }
                        }

                        foreach (var bestaandeProfiel in test)
                        {
                            // An existing profile that reaches beyond this edge is cut into
                            // pieces; the pieces are centred, as they now lie between two
                            // fillings, and queued for alignment.
                            if (bestaandeProfiel.Splits(segmentUitGridVlak, out var gesplitst))
                            {
                                verlengen.AddRange(gesplitst);
                                // Splitsing van profiel
                                foreach (var item in gesplitst)
                                {
                                    item.Uitlijning.Uitlijning = DhKozijnProfielUitlijningEnum.Midden;
                                    ProfielenUitlijnen.Add(item);
                                }

                                // De profiel kunnen splitsen. Nu ook de vulling zelf splitsen.
                                foreach (var aangrenzend in bestaandeProfiel.Relatie?.AangrenzendeVullingen)
                                {
                                    var aangrenzendVlak = sessie.Kozijn.ActiefSegment.Grid.Vlakken.Find(c => c.TekenVlak.ObjectId == aangrenzend.Basisvlak.ObjectId);
                                    if (aangrenzendVlak != null)
                                    {
                                        aangrenzendVlak.SplitsSegment(bestaandeProfiel.Segment);
                                    }
                                }
                            }
                        }

                        // The centre of the cell's bounding box and the Z axis are the reference
                        // IsTegenDeKlok2 uses to decide on which side of the existing profile the
                        // new filling lies.
                        var basisPunt = gridPolygoon.BoundingBox.Midden;
                        var richtingNaarBuiten = DhGeRichting.ZAs(); // Userd to find seg point.

                        foreach (var bestaandePlaatsing in test)
                        {
                            DhKozijnVullingPlaatsing bestaandeVulling = bestaandePlaatsing.Relatie?.AangrenzendeVullingen.FirstOrDefault();

                            DhKozijnPasvorm pasvormBestaand = null;
                            DhKozijnPasvorm pasvormVantevoren = null;

                            // The fitting that the filling already next to the existing profile
                            // needs along its segment.
                            DhKozijnPasvorm pasvormNieuw = bestaandeVulling.GeefPasvorm(bestaandePlaatsing.Segment);

                            //richting bestaand zon detecteren
                            if (bestaandePlaatsing.IsTussenstijlRichtingOK() == false)
                            {
                                bestaandePlaatsing.Segment.DraaiOm();
                            }

                            profielRichting = bestaandePlaatsing.Segment.GeefEindRichting().HoekX();

                            var tegenDeKlok = bestaandePlaatsing.IsTegenDeKlok2(basisPunt, richtingNaarBuiten);
                            var bestaandeIsVulling = false;
                            var nieuweIsVulling = false;
                            // The side decides which fitting goes in slot A and which in slot B of
                            // the divider set; the two flags follow the slots, so
                            // bestaandeIsVulling always describes the filling that supplies slot A
                            // and nieuweIsVulling the one that supplies slot B.
                            if (tegenDeKlok)
                            {
                                pasvormBestaand = pasvormNieuw;
                                pasvormVantevoren = vulling.Vulling.GeefPasvorm(profielRichting);
                                bestaandeIsVulling = bestaandeVulling.Vulling is DhKozijnVullingVast;
                                nieuweIsVulling = vulling.Vulling is DhKozijnVullingVast;
                            }
                            else
                            {
                                pasvormVantevoren = pasvormNieuw;
                                pasvormBestaand = vulling.Vulling.GeefPasvorm(profielRichting);
                                nieuweIsVulling = bestaandeVulling.Vulling is DhKozijnVullingVast;
                                bestaandeIsVulling = vulling.Vulling is DhKozijnVullingVast;
                            }

                            // A divider set must match both fittings at once, unlike the one-sided
                            // sets used for free edges.
                            var profielKaders = DhKozijnProfielSetKader.Maak(pasvormBestaand, pasvormVantevoren, profielRichting, false);

                            if (profielKaders.Count == 0)
                            {
                                // Als we hier zijn is het profiel nog niet bekend, hier een kaders van maken waarop we kunnen plaatsen.
                                DhKozijnPasvorm newPasvorm = null;
                                // Alleen voor RekkendeBoven
                                if (sessie != null)
                                {
                                    // Only when the active series has stretching rectangles is a
                                    // substitute fitting made, the counterpart of the first frame
                                    // profile's rebate-A fitting, and for a stretching rectangle
                                    // filling that fitting is also written into the filling
                                    // itself.
                                    if (sessie.ActieveSerie?.VullingRekkendeRechthoeken?.Count > 0)
                                    {
                                        newPasvorm = sessie?.ActieveSerie?.Kozijnprofielen[0].PasvormSponningA.Contra();
                                        if (vulling.Vulling is DhKozijnVullingRekkendeRechthoek rekkendeVulling)
                                        {
                                            rekkendeVulling.RekkendeRechthoek.wijzigPasvorm(newPasvorm);
                                        }
                                    }
                                }

                                // Only fittings whose name contains "deur" are swapped for the
                                // substitute; newPasvorm stays null when the series has no
                                // stretching rectangles.
                                if (pasvormBestaand.Naam.Contains("deur"))
                                    pasvormBestaand = newPasvorm;
                                if (pasvormVantevoren.Naam.Contains("deur"))
                                    pasvormVantevoren = newPasvorm;

                                profielKaders = DhKozijnProfielSetKader.Maak(pasvormBestaand, pasvormVantevoren, profielRichting, false);
                            }

                            // No divider set even after the substitution means the shared edge
                            // cannot be built, so the action is rolled back with an error.
                            if (profielKaders.Count == 0)
                            {
                                // Als we hier zijn is het profiel nog niet bekend, oorzaak van de mislukking documenteren
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Vulling plaatsing", "Kan geen " + DhKozijnGeometrieHelper.ToepassingHoekToString(profielRichting) + " vinden bij " + vulling.Vulling.Naam + " | " + gridvlak.Indeling);
                                sessie.Errors.Add(fout);
                                sessie.Geschiedenis.EindActieMislukt();
                                return false;
                            }

                            // The same glazing-bead filter as for free edges, applied per side:
                            // slot A is filtered when its filling is fixed, slot B likewise, and
                            // each filter leaves the list untouched when every set would be
                            // removed.
                            if (bestaandeIsVulling)
                            {
                                var verwijderen = profielKaders.FindAll(c => c.PasvormA.HeeftGlaszetting == false);
                                if (verwijderen.Count > 0 && verwijderen.Count < profielKaders.Count)
                                {
                                    verwijderen.ForEach(c =>
                                    {
                                        profielKaders.Remove(c);
                                    });
                                }
                            }

                            if (nieuweIsVulling)
                            {
                                var verwijderen = profielKaders.FindAll(c => c.PasvormB.HeeftGlaszetting == false);
                                if (verwijderen.Count > 0 && verwijderen.Count < profielKaders.Count)
                                {
                                    verwijderen.ForEach(c =>
                                    {
                                        profielKaders.Remove(c);
                                    });
                                }
                            }

                            //bepaal defaultprofiel, tussenprofiel
                            var state = DhKozijnPlaatsingStatusEnum.DefaultApp;
                            DhKozijnProfielSet basisSet = null;
                            DhKozijnProfielSet basisProfiel = null;
                            // The preferred set is derived from the segment and the profiles this
                            // filling already has; an exact match among the candidates wins.
                            DhKozijnProfielSet defaultProfielVoorkeur = BepaalDefaultProfielVoorkeur(bestaandePlaatsing.Segment, profielPlaatsingenVulling.Cast<DhKozijnProfielKaderPlaatsing>().ToList(), null);
                            DhKozijnProfielSet defaultProfielSetKader = null;
                            defaultProfielSetKader = profielKaders.Find(c => c.Equals(defaultProfielVoorkeur));
                            if (defaultProfielSetKader == null)
                            {
                                // Without an exact match, the candidate sharing the base profile
                                // from BepaalBasisProfiel is taken; when both basisSet and
                                // basisProfiel are non-null, the basisProfiel lookup runs last and
                                // its result, even null, is kept.
                                if (this.BepaalBasisProfiel(bestaandePlaatsing.Segment, defaultProfielVoorkeur, out basisProfiel, out basisSet))
                                {
                                    if (basisSet != null)
                                    {
                                        defaultProfielSetKader = profielKaders.Find(c => c.BasisProfiel.Equals(basisSet.BasisProfiel));
                                    }
                                    if (basisProfiel != null)
                                    {
                                        defaultProfielSetKader = profielKaders.Find(c => c.BasisProfiel.Equals(basisProfiel.BasisProfiel));
                                    }
                                }
                            }

                            // Only when no candidate was found by preference or base profile does
                            // GeefDefaultProfiel choose, and only then is state updated from it.
                            DhKozijnProfielSet defaultProfiel = defaultProfielSetKader ?? this.GeefDefaultProfiel(profielKaders, bestaandePlaatsing.Segment, defaultProfielVoorkeur, tegenDeKlok, vulling.Vulling, out state, out DhKozijnProfielSetKader tmp);

                            // profielen in het grid array plaatsen
                            alleGewijzigde = new List<DhKozijnVullingPlaatsing>();
                            // The existing placement is replaced by a centred divider built from
                            // the chosen set and all candidates; the replacements made and the
                            // fillings affected come back through the out lists.
                            VervangProfielPlaatsing(bestaandePlaatsing, defaultProfiel, profielKaders.Cast<DhKozijnProfielSet>().ToList(), new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden), state, out vervangKaderProfielen, out alleGewijzigde);

                            // Changed neighbours are reported even if the check below then aborts
                            // the placement.
                            gewijzigdeVullingen.AddRange(alleGewijzigde);

                            // An empty replacement list means the existing profile could not be
                            // swapped, which ends the whole placement as failed.
                            if (vervangKaderProfielen.Count == 0)
                            {
                                // Plaatsen was niet mogelijk, gelukte niet, dus sessie afbreken
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Plaats vulling", "Kan " + vulling.Vulling.Naam + " niet plaatsen omdat het bestaande profiel (" + DhKozijnGeometrieHelper.ToepassingHoekToString(profielRichting) + ") niet vervangen kan worden.");
                                sessie.Errors.Add(fout);
                                sessie.Geschiedenis.EindActieMislukt();
                                return false;
                            }

                            // Only replacements lying on the shared segment become part of this
                            // filling, and only when it has no profile on that segment yet.
                            foreach (var item in vervangKaderProfielen.FindAll(c => c.NieuwePlaatsing.Segment.EqualsKozijnen(bestaandePlaatsing.Segment)))
                            {
                                var newProf = item.NieuwePlaatsing;
                                if (profielPlaatsingenVulling.Find(c => c.Segment.EqualsKozijnen(newProf.Segment)) == null)
                                {
                                    // The new profile is inserted before the last one already
                                    // collected; with 3 profiles it lands at index 2. The list is
                                    // sorted again after the loop, so this order is provisional.
                                    if (profielPlaatsingenVulling.Count > 0)
                                    {
                                        var index = profielPlaatsingenVulling.Count - 1;
                                        profielPlaatsingenVulling.Insert(index, newProf as DhKozijnProfielKaderPlaatsing);
                                    }
                                    else
                                    {
                                        profielPlaatsingenVulling.Add(newProf as DhKozijnProfielKaderPlaatsing);
                                    }
                                }
                            }
                        }

                        // Each piece cut from an existing profile gets its profile set chosen
                        // again among its own variants, taking this filling's profiles into
                        // account.
                        foreach (var verlengd in verlengen)
                        {
                            var state = DhKozijnPlaatsingStatusEnum.DefaultAppVerlengd;
                            DhKozijnProfielSetKader tmpSet = null;
                            DhKozijnProfielSet gebruikerStandaard = BepaalDefaultProfielVoorkeur(verlengd.Segment, profielPlaatsingenVulling.Cast<DhKozijnProfielKaderPlaatsing>().ToList(), null);
                            var defaultProfielKader = GeefDefaultProfiel(verlengd.Varianten.Cast<DhKozijnProfielSetKader>().ToList(), verlengd.Segment, gebruikerStandaard, false, vulling.Vulling, out state, out tmpSet);

                            if (defaultProfielKader != null)
                            {
                                List<DhKozijnProfielPlaatsingVervanging> vervangingen = null;
                                List<DhKozijnVullingPlaatsing> gewijzigd = null;

                                VervangProfielPlaatsing(verlengd, defaultProfielKader, verlengd.Varianten, verlengd.Uitlijning, state, out vervangingen, out gewijzigd);
                            }
                        }

                        DhKozijnProfielSetKader encontra = null;
                        // Edge pieces not covered by any existing profile get a new one-sided,
                        // centred profile based on the new filling's fitting for that piece's
                        // direction.
                        foreach (var nieuweSegment in onverlengd)
                        {
                            var withNieuweSegment = vulling.Vulling.GeefPasvorm(nieuweSegment.GeefEindRichting().HoekX());
                            var nieuweVulling = DhKozijnProfielSetKader.Maak(withNieuweSegment, null, nieuweSegment.GeefEindRichting().HoekX(), false);
                            var state = DhKozijnPlaatsingStatusEnum.DefaultApp;
                            DhKozijnProfielSet gebruikerStandaard = BepaalDefaultProfielVoorkeur(nieuweSegment, profielPlaatsingenVulling.Cast<DhKozijnProfielKaderPlaatsing>().ToList(), null);
                            encontra = null;
                            var defaultProfielKader = GeefDefaultProfiel(nieuweVulling, nieuweSegment, gebruikerStandaard, false, vulling.Vulling, out state, out encontra);
                            pp = new DhKozijnProfielKaderPlaatsing(
                                    defaultProfielKader,
                                    nieuweVulling, gridvlak.TekenVlak,
                                    nieuweSegment,
                                    new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden),
                                    DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfiel
                                    );
                            pp.PlaatsingStatus = DhKozijnPlaatsingStatusEnum.DefaultApp;

                            // The new profile is placed at the index of a profile ending where it
                            // begins, or appended when none does.
                            var plek = profielPlaatsingenVulling.FindIndex(c => c.Segment.EindPunt.Equals(pp.Segment.BeginPunt));

                            if (plek == -1)
                            {
                                profielPlaatsingenVulling.Add(pp);
                            }
                            else
                            {
                                profielPlaatsingenVulling.Insert(plek, pp);
                            }

                            // plaats het profiel in de totale lijst van profielen
                            ProfielVerlengden.Add(nieuweSegment, pp);
                            ProfielenUitlijnen.Add(pp);
                        }
                    }
                }

                // Sorting puts the surrounding profiles in the order the filling placement
                // expects, whatever order the edge handling produced.
                profielPlaatsingenVulling = DhKozijnGeometrieHelper.Sorteer_new(profielPlaatsingenVulling);

                vullingplaatsing = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(
                        vulling.Vulling,
                        vulling.Voorkeur,
                        gridvlak.TekenVlak,
                        profielPlaatsingenVulling.Cast<DhKozijnProfielPlaatsing>().ToList(),
                        vulling.InbouwElementType,
                        vulling.InbouwElementDikte,
                        vulling.InbouwElement
                        );

                // From here on the placement is registered, so the failure check after Uitlijnen
                // returns false with vullingplaatsing already set and added to the collections.
                Vullingen.Add(vullingplaatsing);

                // Voor een draai vulling gelden extra verwerkingen gekoppeld aan een gekozen blad
                if (vullingplaatsing is DhKozijnVullingDraaiPlaatsing && !string.IsNullOrEmpty(vulling.OnderVleugelWuid))
                {
                    var vulDraaiPlaatsing = vullingplaatsing as DhKozijnVullingDraaiPlaatsing;
                    var soort = (vulDraaiPlaatsing.Vulling as DhKozijnVullingDraai)?.Soort;

                    if (soort == DhKozijnVullingDraaiSoortEnum.Deur)
                    {
                        sessie.KozijnModel.VoegWuidStringToe(vulling.OnderVleugelWuid, out DhInstantie dhVleugelInst);

                        var onderVleugelProfiel = vulDraaiPlaatsing.Vleugelprofielen.Find(c => c.ToepassingRichting == DhKozijnOrientatieEnum.Onder);
                        var onderVleugelProfielSet = onderVleugelProfiel.Varianten.Find(p => p.NaamVolledig.Contains(dhVleugelInst.Naam));

                        if (onderVleugelProfielSet != null)
                        {
                            onderVleugelProfiel.ProfielSet = onderVleugelProfielSet;
                        }
                    }
                }

                // Links the filling to its surrounding profiles, so neighbours can later be found
                // through each profile's relation.
                Relaties.Add(vullingplaatsing, profielPlaatsingenVulling.Cast<DhKozijnProfielPlaatsing>().ToList(), null);

                // Profiles shared with other fillings may already be listed, so only new ones are
                // added to Profielen.
                foreach (DhKozijnProfielKaderPlaatsing item in profielPlaatsingenVulling)
                {
                    if (Profielen.Contains(item) == false)
                    {
                        Profielen.Add(item);
                    }
                }

                foreach (DhKozijnProfielKaderPlaatsing item in profielPlaatsingenVulling)
                {
                    if (item.IsTussenPlaatsing == false)
                    {
                        // The value is discarded; the read is kept only for the work the
                        // property's getter does itself, and only for profiles that are not
                        // intermediate placements.
                        _ = item.HoekoplossingInkorten;
                    }
                }

                // Alignment has to run before the clear opening is measured, since it positions
                // the profiles the opening is derived from.
                Uitlijnen();
                // A null clear opening means the edge profiles do not close around the filling,
                // which makes the placement fail even though it is already registered.
                if (vullingplaatsing.GeefDagmaat() == null)
                {
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Vulling plaatsen", string.Format("Kan vulling {0} niet plaatsen omdat de randprofielen niet op elkaar aansluiten.", vulling.Vulling.Naam)));
                    sessie.Geschiedenis.EindActieMislukt();
                    return false;
                }

                // Plaats Roede veredeling / laat veredeling in inbouwelement
                Size roedeVeredeling = vulling.GlasRoedes;
                // When the inner filling is fixed, the glazing-bar division is stored on the
                // built-in element's instance as "Width;Height", so a Size of 3 by 2 is written as
                // "3;2", and the inner filling is then divided into that grid.
                if (vullingplaatsing.InnerVullingPlaatsing is DhKozijnVullingVastPlaatsing vastPlaatsing)
                {
                    vastPlaatsing.InbouwElement.Instantie.ZetEigenschap(new Guid("22a7e5b9-c99c-4b7b-afd6-22eee29d9013"), string.Format("{0};{1}", roedeVeredeling.Width, roedeVeredeling.Height));
                    (vastPlaatsing.InbouwElement).mRoedeVeredeling = roedeVeredeling;
                    vullingplaatsing.InnerVullingPlaatsing.Verdeel(roedeVeredeling.Width, roedeVeredeling.Height, null);
                }

                // Als er ventilatierooster in opening moet dan wordt deze erbij geplaatst
                if (!string.IsNullOrEmpty(vulling.RoosterWuid))
                {
                    var roosterWuid = vulling.RoosterWuid;
                    DhKozijnVullingVastPlaatsing invulling = null;
                    // The grille goes into the fixed inner filling of a turning placement, or into
                    // the placement itself when that is a fixed one.
                    var draaiplaatsing = vullingplaatsing as DhKozijnVullingDraaiPlaatsing;
                    if (draaiplaatsing != null)
                    {
                        invulling = draaiplaatsing.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    }
                    else
                    {
                        invulling = vullingplaatsing as DhKozijnVullingVastPlaatsing;
                    }
                    // A grille is only placed when the built-in element has a thickness greater
                    // than zero.
                    if (invulling.InbouwElement.Dikte > 0)
                    {
                        sessie.KozijnModel.VoegWuidStringToe(roosterWuid, out DhInstantie roosterInst);

                        DhKozijnVentilatierooster rooster = new DhKozijnVentilatierooster(roosterInst);
                        // The grille is placed along the second segment of the inner filling's
                        // outer drawing face outline.
                        DhGeSegment segm = invulling.TekenvlakBuitenkant.Segmenten[1];
                        this.PlaatsVentilatierooster(rooster, invulling, segm);
                    }
                }

                // Een actie is af
                sessie.Geschiedenis.EindActieGelukt();
                // Redrawing happens after the history action is closed, so the view shows the
                // committed state.
                Herteken();

                // Timerinfo terug geven als het klaar is.
                sessie.Errors.Trace($"Vulling {vulling.GetType().Name} {vulling.Vulling.Naam} geplaats in {(DateTime.Now - timerStart).TotalMilliseconds.Afronden()} ms.");
                // Marks the frame view as changed only after a fully successful placement.
                IsGewijzigd = true;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged, closes the history action as failed and returns false;
                // out values keep whatever they held at that moment.
                sessie.Errors.Exception(ex);
                sessie.Geschiedenis.EindActieMislukt();
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Collects the global outer outlines of the schematic elements linked to the given ids;
        /// with no matching element the result is empty.
        /// </summary>
        public DhGePolygonen Polygonen(DhGeObjectIds ids)
        {
            var polygonen = new DhGePolygonen();

            // Only the first section of the schematic view is searched, so at least one section
            // has to exist.
            for (var i = 0; i < mAanzichtSchematisch.Snedes[0].Count; i++)
            {
                if (mAanzichtSchematisch.Snedes[0][i] is DhGe2DElement &&
                    ids.Contains(((DhGe2DElement)mAanzichtSchematisch.Snedes[0][i]).KoppelId))
                {
                    var element = mAanzichtSchematisch.Snedes[0][i] as DhGe2DElement;
                    DhGePolygoon bp;
                    // Each outline is moved from its element's base plane into global coordinates
                    // before it is added.
                    bp = element.Oppervlak.BasisVlak.TransformeerNaarGlobaal(element.Oppervlak.Buitenkant);
                    polygonen.Add(bp);
                }
            }
            return polygonen;
        }
    }
}
