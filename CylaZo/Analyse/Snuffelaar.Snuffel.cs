/*
 * Analyses a building model in three stages. It first finds a fixed chain of named groups: the
 * surroundings with outside air and soil, the building and its usage area, the energy groups, the
 * usage functions, the rest areas and the shell's building parts. It returns
 * SnuffelInformatie.Mislukt as soon as one of these is missing. It then calls ZoekKoppelingen and
 * walks the returned Koppeling list once, dispatching on Type to copy or create instances, give
 * them 3D locations and link them to groups, rooms and each other. Two collections filled during
 * that walk, the frame list and the room dictionary, are read by later entries, so the order of
 * the list decides what each entry can see. Afterwards it can trim side faces against two given
 * neighbours, pairs solar systems with groups of placements by orientation and pitch, and returns
 * timings taken from stopwatches and DateTime stamps.
 */
using CYMELIA;
using DBBCommonUI;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using GalreLin;
using CylaZo.Analyse;
using CylaZo.BlokDefinitie;
using CylaZo.Performance;
using CylaZo.WoningInstantie;
using Regelgeving;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace CylaZo.Analyse
{
    public partial class Snuffelaar
    {
        // Probeert op basis van de geometrie in het gebouwmodel relevante instanties aan te maken en te koppelen.
        private SnuffelInformatie Snuffel(DhGebouwModel.DhGebouwModel gebouwModel,
            bool berekenTransmissie,
            WoningInstantie.WoningInstantie opgegevenLinkerbuur,
            WoningInstantie.WoningInstantie opgegevenRechterbuur,
            bool geefWuidKoppelingen,
            IStopwatchService stopwatchService,
            out List<Koppeling> wuidKoppelingen)
        {
            // The start time is kept in snuffelStart. The first duration in the result runs from
            // here to zoekKoppelingenStart, which covers all group lookups below and the two
            // Initieer calls.
            m_Logger.Info("Snuffelen gestart");
            DateTime snuffelStart = DateTime.Now;

            // The out parameter is set before any early return, so it stays null on every Mislukt
            // path. It is filled only when geefWuidKoppelingen is true and the search has run.
            wuidKoppelingen = null;

            //Hier vastleggen we informatie over het resultaat van het snuffelen. Zie verder klas
            //SnuffelInformatie.
            //Bijvoorbeeld: is alles nodig gevonden voor een geslaagde berekening?
            bool alleInformatieAanwezig = true;

            IStopwatch snuffelAnalyseWatch = stopwatchService.StartStopwatch("SnuffelAnalyse");

            // Every instance id in the model is resolved, ids that give no instance are dropped,
            // and each instance is wrapped with its name. The list is searched later for the crawl
            // space, for direction-bearing constructions, room groups, solar systems and the
            // energy building. It grows when the Ruimtegroep branch makes a new living area.
            var allInstanties = gebouwModel.GeefAlleInstanties().Cast<Guid>().Select(x => gebouwModel.GeefInstantie(x)).ToList()
                .Where(x => x != null).Select(x => GebouwModelInstantie.Maak(x, x.Naam)).ToList();


            // These are the instances under the deel-object ids of "gebouw". Both the building
            // instance and the "omgeving" group are taken from this set.
            var bouwMuurInstanties = gebouwModel.GeefAlleInstanties(Regelgeving.DhBouwbesluitGlobaal.GeefDeelObjectIds("gebouw")).Cast<Guid>().Select(gebouwModel.GeefInstantie);

            // The building instance is picked from that set by AnalyseCommon.GeefGebouwInstantie.
            // Its sub-groups anchor the chain of lookups that follows.
            var woning = AnalyseCommon.GeefGebouwInstantie(bouwMuurInstanties);


            // The groups below are searched inside the building, so a missing building fails
            // here, with or without a residential function.
            if (woning == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen woning gevonden");
                return SnuffelInformatie.Mislukt;
            }

            // Outside air and soil are rooms of the "omgeving" group, found by exact name. Copied
            // constructions are later linked to BuitenLucht, crawl-space walls go to BuitenLucht
            // or BuitenBodem by their name, and frame constructions get buitenLucht passed along
            // with their adjacent rooms.
            var omgeving = bouwMuurInstanties.FirstOrDefault(x => x.Naam == "omgeving");

            if (omgeving == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen omgeving gevonden");
                return SnuffelInformatie.Mislukt;
            }

            var buitenLucht = gebouwModel.GeefRuimtegroepRuimtes(omgeving.ObjectId).Cast<Guid>().Select(gebouwModel.GeefInstantie).FirstOrDefault(x => x.Naam == "BuitenLucht");

            if (buitenLucht == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen buitenlucht gevonden");
                return SnuffelInformatie.Mislukt;
            }

            var buitenBodem = gebouwModel.GeefRuimtegroepRuimtes(omgeving.ObjectId).Cast<Guid>().Select(gebouwModel.GeefInstantie).FirstOrDefault(x => x.Naam == "BuitenBodem");

            if (buitenBodem == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen bodem gevonden");
                return SnuffelInformatie.Mislukt;
            }

            // Each group from here on is searched only among the sub-groups of the previous one:
            // building, usage area (gbo), energy building, climate zone, calculation zone. A
            // missing link anywhere ends the analysis with Mislukt. The gbo and the calculation
            // zone are kept because area totals are written to them later.
            var gbo = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(woning.ObjectId), "oppervlakte NEN 2580 gebruiksoppervlakte NEN 2580", gebouwModel);
            if (gbo == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen gbo gevonden");
                return SnuffelInformatie.Mislukt;
            }

            var energieGebouw = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId), "energieprestatiegroep energiegebouw", gebouwModel);

            if (energieGebouw == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen energiegebouw gevonden");
                return SnuffelInformatie.Mislukt;
            }


            var klimatiseringsZone = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(energieGebouw.ObjectId), "energieprestatiegroep klimatiseringszone", gebouwModel);

            if (klimatiseringsZone == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen klimatiseringszone gevonden");
                return SnuffelInformatie.Mislukt;
            }

            var rekenZone = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(klimatiseringsZone.ObjectId), "energieprestatiegroep rekenzone", gebouwModel);

            if (rekenZone == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen rekenzone gevonden");
                return SnuffelInformatie.Mislukt;
            }

            // Haal alle gebruiksfuncties op. Dit kan een woonfunctie en/of utiliteitsfuncties zijn.
            DhInstantie hoofdGebruiksFunctie = null;

            List<DhInstantie> gebruiksFuncties = new List<DhInstantie>();

            // With a residential function, the more specific name is tried first and plain
            // "woonfunctie" only when that is absent. The one found becomes the main usage
            // function.
            if (Woning.BPTHeeftWoonFunctie)
            {
                DhInstantie woonFunctie = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId), "woonfunctie gelegen in een woongebouw", gebouwModel);

                if (woonFunctie == null)
                {
                    woonFunctie = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId), "woonfunctie", gebouwModel);
                }

                if (woonFunctie == null)
                {
                    m_Logger.Info("Probleem bij snuffelen: geen woonfunctie gevonden");
                    return SnuffelInformatie.Mislukt;
                }

                gebruiksFuncties.Add(woonFunctie);
                hoofdGebruiksFunctie = woonFunctie;
            }

            // Utility functions are added after the residential one, so with both flags the
            // residential function stays the main one. With only the utility flag, the first
            // utility function found is used.
            if (Woning.BPTHeeftUtiliteitFunctie)
            {
                List<DhInstantie> utlGebruiksFuncties =
                    GeefGebruiksfunctieInstanties(gebouwModel.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId), gebouwModel);
                gebruiksFuncties.AddRange(utlGebruiksFuncties);
                if (hoofdGebruiksFunctie == null && gebruiksFuncties.Count > 0)
                {
                    hoofdGebruiksFunctie = gebruiksFuncties[0];
                }
            }


            // Reached when neither flag is set, or when the utility flag is set but no utility
            // function was found.
            if (hoofdGebruiksFunctie == null)
            {
                m_Logger.Info("Probleem bij snuffelen: geen hoofdgebruiksfunctie gevonden");
                return SnuffelInformatie.Mislukt;
            }

            DhInstantie restGebied = null;
            DhInstantie restGebiedSchillen = null;
            // Looks for the rest area and its shell variant below each usage function. With
            // utility functions, the first match over all functions is kept, told apart by whether
            // the filtered string ends in "schillen". Without them the list holds only the
            // residential function, so the else branch runs once, and it looks for two exact
            // strings.
            foreach (DhInstantie thisGebruiksFunctie in gebruiksFuncties)
            {
                if (Woning.BPTHeeftUtiliteitFunctie)
                {
                    if (restGebied == null)
                    {
                        restGebied = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(thisGebruiksFunctie.ObjectId), "bouwbesluitgebied restgebied", gebouwModel,
                            s => !s.EndsWith("schillen"));
                    }

                    if (restGebiedSchillen == null)
                    {
                        restGebiedSchillen = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(thisGebruiksFunctie.ObjectId), "bouwbesluitgebied restgebied", gebouwModel,
                            s => s.EndsWith("schillen"));
                    }
                }
                else
                {
                    restGebied = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(thisGebruiksFunctie.ObjectId), "bouwbesluitgebied restgebied", gebouwModel,
                        x => x == "Restgebied utiliteitsgebouw bouwbesluit");
                    restGebiedSchillen = GeefInstantieMetNaam(gebouwModel.GeefRuimtegroepSubRuimtegroepen(thisGebruiksFunctie.ObjectId), "bouwbesluitgebied restgebied", gebouwModel,
                        x => x == "Restgebied utiliteitsgebouw bouwbesluit schillen");
                }
            }

            if (restGebied == null)
            {
                m_Logger.Warn("Probleem bij snuffelen: geen restgebied gevonden");
                return SnuffelInformatie.Mislukt;
            }


            // Only with utility functions may the shell rest area be missing. In that case the
            // plain rest area stands in for it, so the shell room below is searched in that same
            // group.
            if (restGebiedSchillen == null)
            {
                if(Woning.BPTHeeftUtiliteitFunctie)
                    restGebiedSchillen = restGebied;
                else
                {
                    m_Logger.Info("Probleem bij snuffelen: geen restgebied schillen gevonden");
                    return SnuffelInformatie.Mislukt;
                }
            }


            // The room that describes the shell is found by exact name among the rooms of the
            // shell rest area. Its constructions give the building parts that joints hang on, and
            // copied constructions are linked to it.
            var standaardRuimtebeschrijving = gebouwModel.GeefRuimtegroepRuimtes(restGebiedSchillen.ObjectId).Cast<Guid>()
                .Select(gebouwModel.GeefInstantie).FirstOrDefault(x => x.Naam == "bouwbesluitruimte energieprestatie-uitwerking");

            if (standaardRuimtebeschrijving == null)
            {
                m_Logger.Info("Probleem bij snuffelen: geen EPG schillen gevonden");
                return SnuffelInformatie.Mislukt;
            }

            // Taken by exact name from all instances and used only as a fallback target for
            // crawl-space walls whose name does not match a specific space. It may be null.
            var kruipruimte = allInstanties.FirstOrDefault(x => x.instantie.Naam == "kruipruimte");

            // Collects every building part of every construction of the shell room into one flat
            // list. Each named part below is the first match by exact name in that list and may be
            // null.
            var buitenschil = gebouwModel.GeefRuimteConstructies(standaardRuimtebeschrijving.ObjectId).Cast<Guid>().Select(gebouwModel.GeefInstantie).ToList()
                                .SelectMany(x => gebouwModel.GeefConstructieBouwdelen(x.ObjectId).Cast<Guid>()).Select(gebouwModel.GeefInstantie).ToList();

            var bouwdeelUiterlijk = buitenschil.FirstOrDefault(x => x.Naam == "schil UiterlijkeBegrenzingBouwdeel");

            var bouwdeelKleinsteGebouwdeel = buitenschil.FirstOrDefault(x => x.Naam == "schil KleinsteGebouwdeel");

            var bouwdeelLichtstePunt = buitenschil.FirstOrDefault(x => x.Naam == "schil KleinsteGebouwdeel met Lichtstepunt");

            var bouwdeelErker = buitenschil.FirstOrDefault(x => x.Naam == "schil Erker");

            var bouwdeelTuimeldak = buitenschil.FirstOrDefault(x => x.Naam == "schil Tuimeldakkapel");

            var bouwdeelZijErker = buitenschil.FirstOrDefault(x => x.Naam == "schil zijErker");

            var bouwdeelUitbouw = buitenschil.FirstOrDefault(x => x.Naam == "schil Uitbouw");

            var bouwdeelAanbouw = buitenschil.FirstOrDefault(x => x.Naam == "schil Aanbouw");

            var bouwdeelKelder = buitenschil.FirstOrDefault(x => x.Naam == "schil Kelder");


            // At least one of these three parts exists past this check. Because every
            // non-perimeter joint's fallback chain ends with exactly these three, such a joint is
            // always linked to some part.
            if (bouwdeelLichtstePunt == null && bouwdeelUiterlijk == null && bouwdeelKleinsteGebouwdeel == null)
            {
                m_Logger.Info("Probleem bij snuffelen: geen schil of bouwdeel gevonden om knopen aan te koppelen");
                return SnuffelInformatie.Mislukt;
            }

            // Both searchers are initialised here, after the group checks and before
            // ZoekKoppelingen: one from the StartBOTs user setting, the other from
            // Zoektocht.Model.
            ZoekController.Initieer(DBBCommonUI.Properties.Settings.Default.StartBOTs);
            DataExtractor.Initieer(Zoektocht.Model);

            snuffelAnalyseWatch.Stop();


            // This stopwatch and zoekKoppelingenStart bracket the search. The search reports its
            // own sub-durations, which go straight into the result.
            IStopwatch koppelingenWatch = stopwatchService.StartStopwatch("ZoekKoppelingen");

            DateTime zoekKoppelingenStart = DateTime.Now;

            // Returns the list of Koppeling objects, each with a Type, a Naam, a Gebouwdeel,
            // placements and possibly an existing instance, plus timings. Everything below works
            // on this list.
            ZoekKoppelingInformatie zoekKoppelingenInformatie = ZoekKoppelingen(Woning, gebouwModel, stopwatchService, allInstanties);

            List<Koppeling> koppelingen = zoekKoppelingenInformatie.Koppelingen;

            koppelingenWatch.Stop();
            IStopwatch maakKoppelingenWatch = stopwatchService.StartStopwatch("MaakKoppelingen");

            // Entries not marked Gemapped are set aside once here. The Wuid branch measures each
            // appliance's distance to the nearest of them.
            var onMappedKoppelingen = koppelingen.Where(x => !x.Gemapped).ToList();

            // Only Wuid entries are handed back, and only on request. The list holds the same
            // Koppeling objects, so changes made in the loop below, such as a cached
            // ToestelRuimte, show through it.
            if (geefWuidKoppelingen)
            {
                wuidKoppelingen = koppelingen.Where(x => x.Type == "Wuid").ToList();
            }

            // discardKoppelingenStart and maakKoppelingenStart bracket only the two Log calls, and
            // that span is one of the durations in the result.
            DateTime discardKoppelingenStart = DateTime.Now;

            // Writes two log blocks: the sorted StramienConstructie values of all entries, then
            // one line per entry with name, type and building-part details.
            Log(new[] { "", "Gebruikte dhg's:" }.Concat(koppelingen.Select(x => x.Gebouwdeel.StramienConstructie).OrderBy(x => x)));
            Log(new[] { "", "Gevonden koppelingen:" }.Concat(koppelingen.Select(x => $"{x.Naam} ({x.Type}) {x.Gebouwdeel.StramienConstructie} {x.Gebouwdeel.Naam} {x.Gebouwdeel.BeschrijvendeTekst}")));

            DateTime maakKoppelingenStart = DateTime.Now;

            // Opens the span that closes at ruimteKoppelingenVerwijderd. It covers the whole loop
            // below and the call to NeggeInvoeger.
            DateTime verwijderKoppelingenStart = DateTime.Now;

            // Maps "room name in building-part name" to the room instance. It fills as Ruimte
            // entries are handled and is read by later frames, inner doors and NeggeInvoeger. A
            // frame or door therefore sees only rooms that come before it in the list.
            Dictionary<string, DhInstantie> ruimteKoppelingen = new Dictionary<string, DhInstantie>();

            // Records every frame handled so far with its polygon and building part. Constructions
            // cut openings for these frames, and overhangs and obstructions test against them. A
            // frame later in the list is not seen by a construction that comes earlier.
            List<KozijnInfo> kozijnen = new List<KozijnInfo>();

            // A single pass that dispatches on Type. An entry whose type is not named below, such
            // as XZV, does nothing in this loop.
            foreach (var koppeling in koppelingen)
            {
                if (koppeling.Type == "Knoop")
                {
                    // Each linear placement is one run of a joint. Cast throws if a Knoop entry
                    // holds a placement of another kind.
                    foreach (var plaatsing in koppeling.Plaatsingen.Cast<DhGe2DLijnvormigePlaatsing>().ToList())
                    {
                        // The polyline length goes through SchaalEnRondAf with factor 1. The three
                        // dimension names add it to the building's stored value instead of
                        // creating a joint, so two placements whose scaled lengths are 5000 and
                        // 3000 add 8000.
                        double length = AnalyseCommon.SchaalEnRondAf(plaatsing.Polylijn.Lengte(), 1);

                        if (koppeling.Naam == "woninglengte")
                        {
                            double current = gebouwModel.GeefInstantieEigenschapWaarde<double>(woning.ObjectId, GalreLin.Property.RoomGroupLength);

                            WijzigInstantieEigenschapWaarde(gebouwModel, woning.ObjectId, GalreLin.Property.RoomGroupLength, current + length);
                        }
                        else if (koppeling.Naam == "woningbreedte")
                        {
                            double current = gebouwModel.GeefInstantieEigenschapWaarde<double>(woning.ObjectId, GalreLin.Property.RoomGroupWidth);

                            WijzigInstantieEigenschapWaarde(gebouwModel, woning.ObjectId, GalreLin.Property.RoomGroupWidth, current + length);
                        }
                        else if (koppeling.Naam == "woninghoogte")
                        {
                            double current = gebouwModel.GeefInstantieEigenschapWaarde<double>(woning.ObjectId, GalreLin.Property.RoomGroupHeight);

                            WijzigInstantieEigenschapWaarde(gebouwModel, woning.ObjectId, GalreLin.Property.RoomGroupHeight, current + length);
                        }
                        else if (koppeling.Naam == "keuken_muur")
                        {
                            // Kitchen wall entries carry only a length and produce nothing here.
                            continue;
                        }
                        else
                        {
                            // A joint without an instance marks the result incomplete through
                            // alleInformatieAanwezig but does not stop the analysis. That
                            // placement is skipped.
                            if (koppeling.Instantie == null)
                            {
                                // Om de log niet vol te laten lopen, maar toch op te kunnen merken dat dit wel degelijk fout is, Warn i.p.v. Error.
                                m_Logger.Warn("Kan instantie van knoop " + koppeling.Naam + " niet vinden");
                                alleInformatieAanwezig = false;
                                continue;
                            }

                            // Each placement gets its own copy of the joint's instance tree. One
                            // Koppeling with three runs therefore yields three joints, each with
                            // its own JointLength.
                            var knoop = gebouwModel.KopieerInstantieBoom(koppeling.Instantie);
                            WijzigInstantieEigenschapWaarde(gebouwModel, knoop.ObjectId, GalreLin.Property.JointLength, length);

                            // Chooses the building part by name, in this order. A perimeter joint
                            // goes to the perimeter part, or to the outer-boundary part when there
                            // is none. For other joints, a missing specific part falls through to
                            // the next test. For example, "erker voor links" with no Erker part
                            // but with a Tuimeldakkapel part matches the plain "erker" test and
                            // goes to the Tuimeldakkapel part.
                            if (koppeling.Naam.StartsWith("perimeter"))
                            {
                                var perimeterBouwdeel = buitenschil.FirstOrDefault(x => x.Naam == "schil PerimeterBouwdeel");
                                if (perimeterBouwdeel == null)
                                {
                                    KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelUiterlijk.ObjectId);
                                }
                                else
                                {
                                    KoppelInstantie(gebouwModel, knoop.ObjectId, perimeterBouwdeel.ObjectId);
                                }
                            }
                            else if (koppeling.Naam.Contains("erker voor") && bouwdeelErker != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelErker.ObjectId);
                            }
                            else if (koppeling.Naam.Contains("erker zij") && bouwdeelZijErker != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelZijErker.ObjectId);
                            }
                            else if (koppeling.Naam.Contains("erker") && bouwdeelTuimeldak != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelTuimeldak.ObjectId);
                            }
                            else if (koppeling.Naam.Contains("uitbouw") && bouwdeelUitbouw != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelUitbouw.ObjectId);
                            }
                            else if (koppeling.Naam.Contains("aanbouw") && bouwdeelAanbouw != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelAanbouw.ObjectId);
                            }
                            else if (koppeling.Naam.Contains("kelder") && bouwdeelKelder != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelKelder.ObjectId);
                            }
                            else if (bouwdeelUiterlijk != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelUiterlijk.ObjectId);
                            }
                            else if (bouwdeelKleinsteGebouwdeel != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelKleinsteGebouwdeel.ObjectId);
                            }
                            else if (bouwdeelLichtstePunt != null)
                            {
                                KoppelInstantie(gebouwModel, knoop.ObjectId, bouwdeelLichtstePunt.ObjectId);
                            }


                            // The joint's location is a bar of square section per segment, drawn
                            // on the "Knopen" layer.
                            var ge3D = new DhGe3DElement();

                            ge3D.Laag = new DhGeLaag("Knopen");

                            // Width of the square section, so its corners lie at plus and minus
                            // 100 around the segment line.
                            const double doorsnee = 200;

                            foreach (var segment in plaatsing.GlobalePolylijn.Segmenten)
                            {
                                // The section lies in a plane whose normal is the segment's start
                                // direction at its begin point. The extrusion vector is the
                                // segment's end minus its begin in that plane's local coordinates,
                                // so the bar follows the segment.
                                DhGeBasisVlakPlat basisVlakData = new DhGeBasisVlakPlat(segment.GeefStartRichting(), segment.BeginPunt);
                                DhGePolygoon vlakData = new DhGePolygoon(new[]
                                    {
                                        new DhGePunt(-doorsnee/2,-doorsnee/2,0),
                                        new DhGePunt(-doorsnee/2,doorsnee/2,0),
                                        new DhGePunt(doorsnee/2,doorsnee/2,0),
                                        new DhGePunt(doorsnee/2,-doorsnee/2,0)
                                    });

                                var extrusie = new DhGe3DExtrusie(new DhGeOppervlak(basisVlakData, vlakData),
                                                new DhGePunt(), new DhGeLijnSegment(new DhGePunt(), basisVlakData.NaarLokaal*segment.EindPunt-basisVlakData.NaarLokaal*segment.BeginPunt),
                                                DhGeRichting.XAs());

                                // All bars are lifted by the placement's ReferentieHoogte, or not
                                // at all when the placement has no height info.
                                extrusie.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, plaatsing.HoogteInfo == null ? 0 : plaatsing.HoogteInfo.ReferentieHoogte)));

                                ge3D.Buitenkant.Oppervlakken.AddRange(extrusie.Buitenkant.Oppervlakken);
                            }

                            WijzigInstantieLokatie(gebouwModel, knoop.ObjectId, ge3D);
                        }
                    }
                }
                else if (koppeling.Type == "Kozijn")
                {
                    // Each flat placement of a frame produces its own frame copy and calculation
                    // construction. Placements of other kinds are skipped by OfType.
                    foreach (DhGe2DVlakvormigePlaatsing plaatsing in koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>())
                    {
                        if (koppeling.Instantie == null)
                        {
                            m_Logger.Warn("Kan instantie van kozijn " + koppeling.Naam + " niet vinden");
                        }
                        // The frame tree is copied per placement. Koppeling.Instantie is then set
                        // to the copy, so the next placement of the same entry copies from it.
                        DhInstantie kozijn = gebouwModel.KopieerInstantieBoom(koppeling.Instantie);
                        // Glass positions are adjusted only for frames that are not SOLRADEX frames.
                        if (!GebouwModelDataExtractor.IsSOLRADEXKozijn(gebouwModel, kozijn.ObjectId))
                        {
                            FixPositieGlasVlakkenGlas(gebouwModel, kozijn);
                            FixPositieGlasVlakkenRaamOfDeur("raam", gebouwModel, kozijn);
                            FixPositieGlasVlakkenRaamOfDeur("deur", gebouwModel, kozijn);
                        }
                        koppeling.Instantie = kozijn;

                        // A calculation construction is made for each frame copy. It gets the
                        // frame's own area, the angle from StelHoekLokaalIn, a canvas on the
                        // "Kozijnen" layer and the links to adjacent rooms.
                        DhInstantie constructie = MaakInstantie("Rekenconstructie", gebouwModel);

                        // The copy's location is cleared first. Its final location is set further
                        // down from the frame polygon.
                        WijzigInstantieLokatie(gebouwModel, kozijn.ObjectId, null);

                        // Builds the frame's face with a thickness from the placement. The true
                        // flag differs from the false passed for constructions and overhangs.
                        VlakMetDikte vlakMetDikte = MaakVlakVanT4(plaatsing, true, koppeling);

                        StelHoekLokaalIn(gebouwModel, vlakMetDikte, constructie);

                        // The area is read from the frame's "oppervlakte" item and rounded to two
                        // decimals, so 1.23456 becomes 1.23. A null Waarde makes the cast throw.
                        double kozijnOppervlak = Math.Round((double)kozijn.Items["oppervlakte"].Waarde, 2);

                        WijzigInstantieEigenschapWaarde(gebouwModel, constructie.ObjectId, Property.ConstructionArea, kozijnOppervlak);
                        WijzigInstantieEigenschapWaarde(gebouwModel, constructie.ObjectId, Property.ConstructionBuildingRegulationArea, kozijnOppervlak);

                        KoppelInstantie(gebouwModel, kozijn.ObjectId, constructie.ObjectId);

                        DhGePolygoon polygoon = vlakMetDikte.Vlak;

                        // BepaalKozijnSegment picks the edge that serves as the frame's base. Its
                        // begin point gives the lower height and its length the width, while the
                        // polygon's highest z gives the upper height. For a base at z 900 and a
                        // top at 2400, the height passed to SchaalEnRondAf is 1500.
                        DhGeSegment belangrijkstSegment = BepaalKozijnSegment(polygoon, koppeling);

                        var canvas3D = new DhGe3DElement();
                        canvas3D.Laag = new DhGeLaag("Kozijnen");
                        canvas3D.Buitenkant.Oppervlakken.Add(new DhGeOppervlak(vlakMetDikte.Vlak));
                        double hoogteOnder = belangrijkstSegment.BeginPunt.z;
                        double hoogteBoven = polygoon.BoundingBox.ZMax;

                        WijzigKozijnLokatieMeetdata(gebouwModel, kozijn, belangrijkstSegment);

                        // The frame is recorded before its adjacent rooms are checked, so
                        // constructions and obstructions later in the list will cut openings for
                        // it or test against it.
                        kozijnen.Add(new KozijnInfo(polygoon, kozijn, koppeling.Gebouwdeel));

                        WijzigInstantieLokatie(gebouwModel, constructie.ObjectId, canvas3D);
                        WijzigInstantieEigenschapWaarde(gebouwModel, kozijn.ObjectId, Property.BuildingPartWidth, AnalyseCommon.SchaalEnRondAf(belangrijkstSegment.Lengte(), 1));
                        WijzigInstantieEigenschapWaarde(gebouwModel, kozijn.ObjectId, Property.BuildingPartHeight, AnalyseCommon.SchaalEnRondAf(hoogteBoven - hoogteOnder, 1));

                        // Synchroniseer vlak zodat materialisatieknop ook beschikbaar is voor gevelelementen.
                        var kozijnCanvas = new DhGe3DElement();
                        // The second location puts the polygon on a default flat plane and moves
                        // it so its bounding box's LinksOnderVoor corner sits at the origin. This
                        // replaces the frame copy's cleared location, while the construction keeps
                        // the global canvas.
                        var kozijnVlak = new DhGeOppervlak(polygoon);
                        kozijnVlak.BasisVlak = new DhGeBasisVlakPlat();
                        var negatieveOffset = new DhGeTransformatie();
                        negatieveOffset.Verplaats(-kozijnVlak.Buitenkant.BoundingBox.LinksOnderVoor);
                        kozijnVlak.Buitenkant.Transformeer(negatieveOffset);
                        kozijnCanvas.Buitenkant.Oppervlakken.Add(kozijnVlak);
                        WijzigInstantieLokatie(gebouwModel, kozijn.ObjectId, kozijnCanvas);



                        // Adjacent rooms are looked up among the rooms registered so far, between
                        // the lower and upper heights. Entries whose Konstruktie is "Andere
                        // gevel/dak/kozijn" are dropped before the construction is linked.
                        var belemmeringen = BepaalAangrenzendeRuimtes(koppelingen, ruimteKoppelingen, hoogteOnder, hoogteBoven, polygoon, belangrijkstSegment).Where(x => x.Konstruktie != "Andere gevel/dak/kozijn").ToList();

                        KoppelKozijnConstructieAanAangrenzendeRuimtes(gebouwModel, belemmeringen, hoogteOnder, kozijn, constructie, buitenLucht);
                    }
                }
                else if (koppeling.Type == "Constructie")
                {
                    // These three mat or opening entries are placed once, from their first flat
                    // placement, and only when a room is found at that placement's point. First
                    // throws when there is no flat placement.
                    if (koppeling.Naam == "eetmat" || koppeling.Naam == "zitmat" || koppeling.Naam == "open verbinding")
                    {
                        DhGe2DVlakvormigePlaatsing plaatsing = koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().First();
                        var matRuimte = KoppelAanBijbehorendeRuimte(plaatsing.Punt.z, plaatsing.Punt, koppelingen);
                        if (matRuimte != null)
                        {
                            // The obstruction gets the entry's name and the placement's surface,
                            // moved by the location transform and then the global transform, and
                            // is linked to the room's instance.
                            DhInstantie belemmering = MaakInstantie("Belemmering", gebouwModel);
                            belemmering.Items["naam"].Waarde = koppeling.Naam;

                            DhGe3DElement belemmeringCanvas = new DhGe3DElement();

                            var planarVlak = plaatsing.Oppervlak.Copy() as DhGeOppervlak;
                            planarVlak.Transformeer(plaatsing.GeefLokatieTransformatie()*plaatsing.NaarGlobaal);
                            belemmeringCanvas.Buitenkant.Add(planarVlak);
                            gebouwModel.WijzigInstantieLokatie(belemmering.ObjectId, belemmeringCanvas);
                            gebouwModel.KoppelInstantie(belemmering.ObjectId, matRuimte.Instantie.ObjectId);
                        }
                    }
                    else if (koppeling.Naam == "gebruiksruimte")
                    {
                        // Unlike the mats, every placement is handled here. The room is looked up
                        // at the centre of the surface's bounding box in global coordinates, and
                        // placements with no room are skipped.
                        foreach (DhGe2DVlakvormigePlaatsing plaatsing in koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>())
                        {
                            var pos = plaatsing.Oppervlak.BoundingBox.Midden * plaatsing.NaarGlobaal;
                            var bijbehorendeRuimte = KoppelAanBijbehorendeRuimte(plaatsing.Punt.z, pos, koppelingen);
                            if (bijbehorendeRuimte == null)
                            {
                                continue;
                            }

                            DhInstantie belemmering = MaakInstantie("Belemmering", gebouwModel);
                            belemmering.Items["naam"].Waarde = koppeling.Naam;

                            //Pas de plaatsing toe

                            DhGe3DElement belemmeringCanvas = new DhGe3DElement();

                            var planarVlak = plaatsing.Oppervlak.Copy() as DhGeOppervlak;
                            planarVlak.Transformeer(plaatsing.GeefLokatieTransformatie()*plaatsing.NaarGlobaal);
                            belemmeringCanvas.Buitenkant.Add(planarVlak);
                            gebouwModel.WijzigInstantieLokatie(belemmering.ObjectId, belemmeringCanvas);
                            gebouwModel.KoppelInstantie(belemmering.ObjectId, bijbehorendeRuimte.Instantie.ObjectId);

                        }
                    }
                    else
                    {
                        // A sloped construction without an instance borrows one. The direction its
                        // surface faces is turned into a side name, and the first instance whose
                        // "richting" property matches that name, ignoring case, becomes the
                        // entry's instance.
                        if (koppeling.Instantie == null && koppeling.Naam.Contains("hellend"))
                        {
                            DhGe2DVlakvormigePlaatsing plaatsing = koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().First();

                            var canvas = new DhGe3DElement();
                            canvas.Laag = new DhGeLaag("Constructies");

                            DhGePolygoon polygon = MaakVlakVanT4(plaatsing, false, koppeling).Vlak;

                            DhGeRichting normaal = polygon.PolylijnPunten.BerekenNormaal().Genormaliseerd();

                            DhGeOppervlak oppervlak = new DhGeOppervlak(polygon);

                            canvas.Buitenkant.Oppervlakken.Add(oppervlak);

                            double angle = 0;

                            // For a vertical face, with normal z within HoekTolerantie of 0, the
                            // angle is that of the normal itself against -Y. Otherwise the start
                            // direction of the segment with the largest begin y is used, flipped
                            // so it points down or level, and only its horizontal part is
                            // measured.
                            if (Math.Abs(normaal.z) < DhGeRichting.HoekTolerantie)
                            {
                                angle = HoekCCW(-DhGeRichting.YAs(), normaal);
                            }
                            else
                            {
                                //Bepaal hoek met de algemene vector; dit is makkelijker dan het vlak te vragen wat 
                                //zijn hoek is.

                                DhGeRichting generalNormal = polygon.Segmenten.OrderBy(x => x.BeginPunt.y).Last().GeefStartRichting().Genormaliseerd();

                                if (generalNormal.z > 0)
                                {
                                    generalNormal *= -1;
                                }

                                angle = HoekCCW(-DhGeRichting.YAs(), new DhGeRichting(generalNormal.x, generalNormal.y, 0));

                            }

                            // Faces that are not horizontal get a side. An angle from 45 up to 135
                            // is "rechts", 135 up to 225 "achter", 225 up to 315 "links", and
                            // anything else "voor", so 90 gives "rechts" and 10 or 350 give
                            // "voor". Horizontal faces borrow nothing.
                            if (Math.Abs(normaal.z) < 1 - DhGeRichting.HoekTolerantie)
                            {
                                string richting = "";

                                if (angle >= 45 && angle < 135)
                                {
                                    richting = "rechts";
                                }
                                else if (angle >= 135 && angle < 225)
                                {
                                    richting = "achter";
                                }
                                else if (angle >= 225 && angle < 315)
                                {
                                    richting = "links";
                                }
                                else
                                {
                                    richting = "voor";
                                }


                                var hellendeConstructie = allInstanties.FirstOrDefault(x => gebouwModel.GeefInstantieEigenschap(x.instantie.ObjectId, "richting")?.Waarde != null &&
                                    gebouwModel.GeefInstantieEigenschap(x.instantie.ObjectId, "richting").Waarde.ToString().ToLowerInvariant() == richting);

                                if (hellendeConstructie != null)
                                {
                                    koppeling.Instantie = hellendeConstructie.instantie;
                                }
                            }
                        }

                        // If no instance was found or borrowed, only overhang names are handled.
                        // Any other entry without an instance gets no result.
                        if (koppeling.Instantie == null)
                        {
                            if (koppeling.Naam.ToLowerInvariant().Contains("overstek"))
                            {
                                // All placements of one overhang entry end up in a single combined
                                // Overstek instance. It is created the first time a placement
                                // overlaps a frame and extended after that.
                                var vlaksOverstek = koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().ToList();
                                DhInstantie gecombineerdeOverstek = null;
                                foreach (DhGe2DVlakvormigePlaatsing plaatsingOverstek in vlaksOverstek)
                                {
                                    var vlak = new
                                    {
                                        vlakMetDikte = MaakVlakVanT4(plaatsingOverstek, false, koppeling)
                                    };

                                    DhGeOppervlak normalVlak = null;

                                    // A vertical overhang face, with normal z near 0, becomes a
                                    // flat strip: the segment with the largest begin y, pushed out
                                    // along the face normal by the thickness. A 1200 long edge
                                    // with thickness 300 gives a 1200 by 300 strip. Other faces
                                    // are projected as they are.
                                    if (Math.Abs(vlak.vlakMetDikte.Vlak.GeefBasisVlak().Normaal.z) < DhGePunt.PuntTolerantie)
                                    {
                                        DhGeSegment belangrijkstSegment =  vlak.vlakMetDikte.Vlak.Segmenten.OrderBy(x => x.BeginPunt.y).Last();

                                        DhGeRichting normaal = vlak.vlakMetDikte.Vlak.GeefBasisVlak().Normaal * vlak.vlakMetDikte.Dikte;

                                        DhGePolygoon polygoonje = new DhGePolygoon(new[]
                                        {
                                            belangrijkstSegment.BeginPunt,
                                            belangrijkstSegment.EindPunt,
                                            belangrijkstSegment.EindPunt+normaal,
                                            belangrijkstSegment.BeginPunt+normaal
                                        });

                                        normalVlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), polygoonje.Projecteer(new DhGeBasisVlakPlat()));

                                    }
                                    else
                                    {
                                        normalVlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), vlak.vlakMetDikte.Vlak.Projecteer(new DhGeBasisVlakPlat()));
                                    }

                                    //Let op, gesloopte kozijnen zitten ook in de lijst. Teveel werk om die eruit te filteren.
                                    foreach (var kozijnje in kozijnen.ToList())
                                    {

                                        // Around each frame's first segment, a band reaches 1000
                                        // to either side, perpendicular to the segment in the
                                        // horizontal plane (Z crossed with the segment direction).
                                        // The band is therefore 2000 wide, and it is projected
                                        // like the overhang.
                                        var kozijnSegment = kozijnje.Polygoon.Segmenten[0];
                                        var wijdte = 1000;
                                        var kozijnCutoff = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(new[]
                                        {
                                            kozijnSegment.BeginPunt - DhGeRichting.ZAs().UitProduct(kozijnSegment.GeefStartRichting()).Genormaliseerd()*wijdte,
                                            kozijnSegment.EindPunt - DhGeRichting.ZAs().UitProduct(kozijnSegment.GeefStartRichting()).Genormaliseerd()*wijdte,
                                            kozijnSegment.EindPunt + DhGeRichting.ZAs().UitProduct(kozijnSegment.GeefStartRichting()).Genormaliseerd()*wijdte,
                                            kozijnSegment.BeginPunt + DhGeRichting.ZAs().UitProduct(kozijnSegment.GeefStartRichting()).Genormaliseerd()*wijdte
                                        })).Projecteer(new DhGeBasisVlakPlat());

                                        // The overlap is tested only when the projection is a
                                        // surface. An overlap with an area above 0.01 counts.
                                        if (kozijnCutoff is DhGeOppervlak)
                                        {
                                            var delen =
                                                DhGeOppervlak.BepaalDoorsnede(DhGeExtensies.FromList<DhGeOppervlak, DhGeOppervlakken>(new DhGeOppervlakken(), new List<DhGeOppervlak>{normalVlak,(kozijnCutoff as DhGeOppervlak)}));
                                            if (delen.Any(x => x.Oppervlakte() > 0.01))
                                            {
                                                var snijPunt = vlak.vlakMetDikte.Vlak.GeefStartPunt();

                                                // The overhang body is the face extruded upward from
                                                // its start point by the thickness, on the
                                                // "Overstekken" layer.
                                                var overstekGeom =
                                                    new DhGe3DExtrusie(
                                                        new DhGeOppervlak(new DhGeBasisVlakPlat(),
                                                            vlak.vlakMetDikte.Vlak),
                                                        snijPunt,
                                                        new DhGeLijnSegment(snijPunt,
                                                            snijPunt +
                                                            DhGeRichting.ZAs() * vlak.vlakMetDikte.Dikte),
                                                        DhGeRichting.XAs());

                                                overstekGeom.Laag = new DhGeLaag("Overstekken");

                                                // The first overlapping placement creates the
                                                // instance. Later ones copy its current location and
                                                // append their faces, so one instance collects all
                                                // overlapping pieces.
                                                if (gecombineerdeOverstek == null)
                                                {
                                                    gecombineerdeOverstek = MaakInstantie("Overstek",gebouwModel);
                                                    gecombineerdeOverstek.Items["naam"].Waarde = koppeling.Naam;
                                                    WijzigInstantieLokatie(gebouwModel, gecombineerdeOverstek.ObjectId, overstekGeom);
                                                }
                                                else
                                                {
                                                    var geom =
                                                        gebouwModel.GeefInstantieLokatie(gecombineerdeOverstek.ObjectId)
                                                            .Copy() as DhGe3DElement;
                                                    foreach (var resterende in overstekGeom.Buitenkant.Oppervlakken)
                                                    {
                                                        geom.Buitenkant.Add(resterende);
                                                    }
                                                    WijzigInstantieLokatie(gebouwModel, gecombineerdeOverstek.ObjectId, geom);
                                                }

                                                // Each overlap links the combined overhang to the
                                                // first construction of that frame, so one overhang
                                                // can be linked to several frames.
                                                KoppelInstantie(gebouwModel, gecombineerdeOverstek.ObjectId, gebouwModel.GeefBouwdeelConstructies(kozijnje.Instantie.ObjectId)[0]);
                                            }

                                        }


                                    }
                                }
                            }
                        }
                        else
                        {
                            // With an instance, each flat placement becomes one face of the
                            // construction, with its own area and angle.
                            var vlaksConstructie = koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().ToList();
                            foreach (DhGe2DVlakvormigePlaatsing plaatsingConstructie in vlaksConstructie)
                            {
                                DhInstantie constructieInstantie = koppeling.Instantie;

                                // The entry's instance serves as a template when it already has a
                                // 3D location or is linked to no room: a copy is made and linked
                                // here. Otherwise the instance itself takes this placement's face.
                                if (gebouwModel.GeefInstantieLokatie(constructieInstantie.ObjectId) is DhGe3DElement || gebouwModel.GeefConstructieRuimtes(koppeling.Instantie.ObjectId).Count == 0)
                                {
                                    constructieInstantie = gebouwModel.KopieerInstantieBoom(koppeling.Instantie);

                                    if (koppeling.Naam.Contains("kruipruimte"))
                                    {
                                        // The pattern takes the space name after "wand kruipruimte
                                        // lucht" or "bodem", stopping before a parenthesis. For
                                        // example, "wand kruipruimte bodem kruipruimte A" gives
                                        // "kruipruimte A", which is compared with instance names
                                        // that have trailing spaces trimmed.
                                        var match = Regex.Match(koppeling.Naam,
                                            "^wand kruipruimte (lucht|bodem)\\s+([^\\(]+)(\\s+\\(.*\\))?");

                                        var koppelGeslaagd = false;
                                        //Koppel dit aan de juiste kruipruimte
                                        if (match.Success)
                                        {
                                            var ruimte = allInstanties.FirstOrDefault(x => x.instantie.Naam.TrimEnd() == match.Groups[2].Value);
                                            if (ruimte != null)
                                            {
                                                koppelGeslaagd = true;
                                                KoppelInstantie(gebouwModel, constructieInstantie.ObjectId, ruimte.instantie.ObjectId);

                                            }
                                        }
                                        // Without a named match, the wall goes to the general
                                        // crawl space, or is only logged when none exists. Either
                                        // way it is then linked to outside air or soil, according
                                        // to the words in its name.
                                        if (!koppelGeslaagd)
                                        {
                                            if (kruipruimte == null)
                                            {
                                                m_Logger.Info("Probleem bij snuffelen: kon geen kruipruimte vinden om kruipruimte-wand aan te koppelen");
                                            }
                                            else
                                            {
                                                KoppelInstantie(gebouwModel, constructieInstantie.ObjectId, kruipruimte.instantie.ObjectId);
                                            }
                                        }

                                        if (koppeling.Naam.Contains("wand kruipruimte lucht"))
                                        {
                                            KoppelInstantie(gebouwModel, constructieInstantie.ObjectId, buitenLucht.ObjectId);

                                        }else if (koppeling.Naam.Contains("wand kruipruimte bodem"))
                                        {
                                            KoppelInstantie(gebouwModel, constructieInstantie.ObjectId, buitenBodem.ObjectId);
                                        }
                                    }
                                    else
                                    {
                                        // Any other copied construction joins the shell room and
                                        // outside air.
                                        KoppelInstantie(gebouwModel, constructieInstantie.ObjectId, standaardRuimtebeschrijving.ObjectId);
                                        KoppelInstantie(gebouwModel, constructieInstantie.ObjectId, buitenLucht.ObjectId);
                                    }

                                }
                                
                                // The construction's existing canvas is reused if it has one, so
                                // faces from earlier placements of the same uncopied instance add
                                // up on it.
                                var canvas = gebouwModel.GeefInstantieLokatie(constructieInstantie.ObjectId) as DhGe3DElement ?? new DhGe3DElement();
                                canvas.Laag = new DhGeLaag("Constructies");

                                DhGePolygoon polygon = MaakVlakVanT4(plaatsingConstructie, false, koppeling).Vlak;

                                DhGeRichting normaal = polygon.PolylijnPunten.BerekenNormaal().Genormaliseerd();

                                DhGeOppervlak constructieVlak = new DhGeOppervlak(polygon);

                                // This is the canvas area before this face is added. The area
                                // written at the end is the change since this point, measured
                                // after openings are cut.
                                var originalArea = canvas.Buitenkant.Oppervlakken.Sum(x => x.Oppervlakte());

                                canvas.Buitenkant.Oppervlakken.Add(constructieVlak);

                                double angle = 0;


                                // Same vertical test as for sloped entries without an instance.
                                // Here, though, a sloped face uses its plane normal, turned to
                                // point up or level, and measures only its horizontal part.
                                if (Math.Abs(normaal.z) < DhGeRichting.HoekTolerantie)
                                {
                                    angle = HoekCCW(-DhGeRichting.YAs(), normaal);
                                }
                                else
                                {
                                    //Bepaal hoek met de algemene vector; dit is makkelijker dan het vlak te vragen wat 
                                    //zijn hoek is.

                                    DhGeRichting generalNormal = (new DhGeOppervlak(polygon).BasisVlak as DhGeBasisVlakPlat).Normaal;

                                    if (generalNormal.z < 0)
                                    {
                                        generalNormal *= -1;
                                    }


                                    angle = HoekCCW(-DhGeRichting.YAs(), new DhGeRichting(generalNormal.x, generalNormal.y, 0));

                                }

                                // Non-horizontal faces get a local angle rounded to one decimal.
                                // Names containing "hellend" gain a side suffix from the same
                                // bands as above, so "hellend dak" at angle 180 becomes "hellend
                                // dak achter".
                                if (Math.Abs(normaal.z) < 1 - DhGeRichting.HoekTolerantie)
                                {
                                    WijzigInstantieEigenschapWaarde(gebouwModel, constructieInstantie.ObjectId, Property.ConstructionLocalAngle, Math.Round(angle, 1));

                                    if (koppeling.Naam.Contains("hellend"))
                                    {
                                        string way = "";

                                        if (angle >= 45 && angle < 135)
                                        {
                                            way = "rechts";
                                        }
                                        else if (angle >= 135 && angle < 225)
                                        {
                                            way = "achter";
                                        }
                                        else if (angle >= 225 && angle < 315)
                                        {
                                            way = "links";
                                        }
                                        else
                                        {
                                            way = "voor";
                                        }

                                        WijzigInstantieEigenschapWaarde(gebouwModel, constructieInstantie.ObjectId, Property.ConstructionName, koppeling.Naam + " " + way);
                                    }
                                }

                                // For every known frame, the first piece of the overlap between
                                // this face and the frame polygon is the opening. Frames that do
                                // not touch this face drop out.
                                var kozijnOpeningen = kozijnen.Select(x => new
                                    {
                                        polygoon = x.Polygoon,
                                        instantie = x.Instantie,
                                        opening = DhGeOppervlak.BepaalDoorsnede(DhGeExtensies.FromList<DhGeOppervlak, DhGeOppervlakken>(new DhGeOppervlakken(),
                                            new List<DhGeOppervlak> { constructieVlak, new DhGeOppervlak(x.Polygoon) })).FirstOrDefault(),
                                        origineel = x.Polygoon,
                                        gebouwdeel = x.Gebouwdeel
                                    }).Where(x => x.opening != null).ToList();

                                //Tijd om opnieuw het gat erin te branden.
                                foreach (var kozijn in kozijnOpeningen)
                                {
                                    // Each opening is subtracted from every face on the canvas,
                                    // including faces from earlier placements, and the canvas is
                                    // refilled with the remaining pieces.
                                    var zonderOpening = DhGeExtensies.FromList<DhGeOppervlak, DhGeOppervlakken>(new DhGeOppervlakken(),
                                        canvas.Buitenkant.Oppervlakken.SelectMany(vlak => DhGeOppervlak.BepaalVerschil(vlak, 
                                            DhGeExtensies.FromList<DhGeOppervlak, DhGeOppervlakken>(new DhGeOppervlakken(), new List<DhGeOppervlak> { kozijn.opening })).OfType<DhGeOppervlak>()));
                                    canvas.Buitenkant.Oppervlakken.Clear();
                                    canvas.Buitenkant.Oppervlakken.AddRange(zonderOpening);
                                }

                                // Layer build-ups are read from the entry's instance, not from a
                                // copy. With at least one, each opening gets an "overstek wand"
                                // whose depth is the first build-up's "dikte", or 100 when that
                                // value is null.
                                var opbouwen = gebouwModel.GeefInstantieSubInstanties(koppeling.Instantie.ObjectId, DhDbKlasseEnum.Opbouw);

                                if (opbouwen.Count > 0)
                                {
                                    double dikte = (double)(gebouwModel.GeefInstantie(opbouwen[0]).Items["dikte"].Waarde ?? 100d);

                                    foreach (var kozijn in kozijnOpeningen)
                                    {
                                        DhInstantie overstekWand = MaakInstantie("Overstek", gebouwModel);
                                        overstekWand.Items["naam"].Waarde = "overstek wand";

                                        // The frame polygon is put into its own plane's
                                        // coordinates. One of its local bounding-box edges, at
                                        // YMax or YMin and both running from XMin to XMax, is
                                        // turned back to global and set at the frame's top height.
                                        // A frame 1200 wide with its top at 2100 and dikte 300
                                        // gives a 1200 by 300 face at z 2100, reaching out along
                                        // the frame's normal.
                                        var bbPol = new DhGePolygoon(kozijn.origineel.PolylijnPunten.Select(x =>
                                            new DhGePunt(x.x, x.y, x.z)));

                                        var hoogte = bbPol.BoundingBox.ZMax;

                                        var poly = bbPol.GeefBasisVlak().TransformeerNaarLokaal(bbPol);

                                        DhGeSegment lijnVoor = new DhGeLijnSegment(
                                            new DhGePunt(poly.BoundingBox.XMin, poly.BoundingBox.YMax, 0),
                                            new DhGePunt(poly.BoundingBox.XMax, poly.BoundingBox.YMax, 0));
                                        DhGeSegment lijnAchter = new DhGeLijnSegment(
                                            new DhGePunt(poly.BoundingBox.XMin, poly.BoundingBox.YMin, 0),
                                            new DhGePunt(poly.BoundingBox.XMax, poly.BoundingBox.YMin, 0));

                                        lijnVoor.Transformeer(bbPol.GeefBasisVlak().NaarGlobaal);
                                        lijnAchter.Transformeer(bbPol.GeefBasisVlak().NaarGlobaal);

                                        var lijn = new[] { lijnVoor, lijnAchter }.OrderBy(x => x.Lengte()).Last();

                                        DhGePunt p0 = new DhGePunt(lijn.BeginPunt.x, lijn.BeginPunt.y, hoogte);
                                        DhGePunt p1 = new DhGePunt(lijn.EindPunt.x, lijn.EindPunt.y, hoogte);

                                        DhGeRichting normalK = bbPol.GeefBasisVlak().Normaal;

                                        var overstekCanvas = new DhGe3DElement();

                                        overstekCanvas.Buitenkant.Add(new DhGeOppervlak(new DhGeBasisVlakPlat(),
                                            new DhGePolygoon(new[]
                                            {
                                                p0, p1, p1 + normalK * dikte, p0 + normalK * dikte
                                            })));

                                        WijzigInstantieLokatie(gebouwModel, overstekWand.ObjectId, overstekCanvas);

                                        // The wall overhang is linked to the frame's first
                                        // opening-construction sub-instance. The [0] index throws
                                        // if there is none.
                                        KoppelInstantie(gebouwModel, overstekWand.ObjectId,
                                            gebouwModel.GeefSubInstantieInstanties(kozijn.instantie.ObjectId,
                                                DhDbKlasseEnum.OpeningConstructie)[0]);
                                    }
                                }

                                // Net area for this placement: the canvas total after adding and
                                // cutting, minus the total before, passed through SchaalEnRondAf
                                // with 1000000, the factor used for areas here. A face of
                                // 12,000,000 with one 2,000,000 opening inside it contributes a
                                // raw 10,000,000.
                                var afterArea = AnalyseCommon.SchaalEnRondAf(
                                    canvas.Buitenkant.Oppervlakken.Sum(x => x.Oppervlakte()) - originalArea, 1000000);
                                WijzigInstantieEigenschapWaarde(gebouwModel, constructieInstantie.ObjectId,
                                    Property.ConstructionArea, afterArea);
                                WijzigInstantieEigenschapWaarde(gebouwModel, constructieInstantie.ObjectId,
                                    Property.ConstructionBuildingRegulationArea, afterArea);
                                // The canvas, with openings cut, becomes the construction's
                                // location.
                                WijzigInstantieLokatie(gebouwModel, constructieInstantie.ObjectId, canvas);
                            }
                        }
                    }
                }
                else if (koppeling.Type == "Belemmering")
                {

                    // An obstruction is built from its first flat placement only. Its surface is
                    // moved to global coordinates and extruded upward from its start point,
                    // between ReferentieHoogte and ReferentieHoogte plus ElementHoogte; both are 0
                    // without height info.
                    DhGe2DVlakvormigePlaatsing vlakZijde = koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().FirstOrDefault();
                    if (vlakZijde != null)
                    {
                        DhGeOppervlak buitenZijde = vlakZijde.Oppervlak;
                        buitenZijde.Transformeer(vlakZijde.NaarGlobaal);


                        var hoogte = 0d;
                        var offset = 0d;

                        if (vlakZijde.HoogteInfo != null)
                        {
                            hoogte = vlakZijde.HoogteInfo.ElementHoogte;
                            offset = vlakZijde.HoogteInfo.ReferentieHoogte;
                        }

                        var middelPunt = buitenZijde.Buitenkant.GeefStartPunt();
                        var belemmeringZijde = new DhGe3DExtrusie(buitenZijde, middelPunt, new DhGeLijnSegment(middelPunt + new DhGePunt(0, 0, offset), middelPunt + DhGeRichting.ZAs() * (hoogte + offset)), DhGeRichting.XAs());

                        belemmeringZijde.Laag = new DhGeLaag("Belemmeringen");

                        var belemmeringGevonden = new List<Guid>();

                        // A frame counts as obstructed only when three things hold. It is not
                        // horizontal. The four back corners of the obstruction's bounding box are
                        // not all clearly on one side of the frame's plane, within PuntTolerantie.
                        // The middle of the frame's first segment is not inside the obstruction's
                        // base.
                        foreach (var kozijn in kozijnen)
                        {
                            var segment = kozijn.Polygoon.Segmenten[0];

                            var middenPunt = (segment.BeginPunt + segment.EindPunt) * 0.5;

                            var allePunten = 
                                new DhGePunt[] { belemmeringZijde.BoundingBox.LinksBovenAchter, belemmeringZijde.BoundingBox.LinksOnderAchter, belemmeringZijde.BoundingBox.RechtsBovenAchter, belemmeringZijde.BoundingBox.RechtsOnderAchter};

                            var normaal = (new DhGeOppervlak(kozijn.Polygoon).BasisVlak as DhGeBasisVlakPlat).Normaal;

                            if (normaal.z > 1 - DhGePunt.PuntTolerantie)
                                continue;

                            if (!allePunten.Select(x => normaal.InProduct(middenPunt - x)).ToList().Any(x => x > -DhGePunt.PuntTolerantie)) continue;

                            if (!allePunten.Select(x => normaal.InProduct(middenPunt - x)).ToList().Any(x => x < DhGePunt.PuntTolerantie)) continue;

                            if (belemmeringZijde.BoundingBox.PuntInRuim(middenPunt) && belemmeringZijde.Basis.PuntOp(belemmeringZijde.Basis.BasisVlak.Projecteer(middenPunt)))
                                continue;

                            // The first opening-construction sub-instance of each such frame is
                            // collected. The [0] index throws if the frame has none.
                            var opbouwGebouwdeel = gebouwModel.GeefSubInstantieInstanties(kozijn.Instantie.ObjectId,
                                DhDbKlasseEnum.OpeningConstructie)[0];
                            belemmeringGevonden.Add(opbouwGebouwdeel);
                        }

                        // Only obstructions that affect at least one frame become instances.
                        // "hoogte" is the extrusion's bounding-box depth, and each collected
                        // opening construction is linked.
                        if (belemmeringGevonden.Any())
                        {
                            DhInstantie belemmering = MaakInstantie("Belemmering", gebouwModel);
                            belemmering.Items["naam"].Waarde = koppeling.Naam;

                            WijzigInstantieLokatie(gebouwModel, belemmering.ObjectId, belemmeringZijde);

                            gebouwModel.WijzigInstantieEigenschapWaarde(belemmering.ObjectId, "hoogte", belemmeringZijde.BoundingBox.Diepte);

                            foreach (var belemmeringOpening in belemmeringGevonden)
                            {
                                gebouwModel.KoppelInstantie(belemmering.ObjectId, belemmeringOpening);

                            }
                        }
                    }
                }
                else if (koppeling.Type == "Wuid")
                {
                    // Deur binnen? Dan kijken of we een rekenconstructie kunnen aanmaken.

                    if (IsBinnenDeur(koppeling.Instantie))
                    {

                        // Inner doors whose first placement code starts with "<H" are left as they
                        // are; all others get a calculation construction.
                        if (koppeling.Plaatsingen.First().Code.StartsWith("<H"))
                        {
                            // Een 'deur' in een ruimtehoek is eigenlijk een kozijn dat zich toevallig in een hoek
                            // van een ruimte bevindt
                        }
                        else
                        {
                            // Collects registered rooms whose value is this very door instance.
                            // The first and last of these name the construction, and when both
                            // hold the same instance the single-room text is used. With none, the
                            // construction keeps its default name.
                            List<KeyValuePair<string, DhInstantie>> ruimtes = ruimteKoppelingen.Where(x => x.Value == koppeling.Instantie).ToList();


                            DhInstantie nieuweRekenConstructie = MaakInstantie("Rekenconstructie", gebouwModel);

                            if (ruimtes.Any())
                            {
                                var linkerRuimte = ruimtes.First();
                                var rechterRuimte = ruimtes.Last();

                                var linksRuimte = ruimtes.First();
                                object oLinksRuimteNaam = linksRuimte.Value.Items["naam"]?.Waarde ?? linksRuimte.Value.Naam;

                                if (linkerRuimte.Value == rechterRuimte.Value)
                                {
                                    nieuweRekenConstructie.Items["naam"].Waarde = $"deur grenzend aan {oLinksRuimteNaam} (geen tweede ruimte gevonden)";
                                }
                                else
                                {
                                    var luRuimte = ruimtes.Last();
                                    object oRechtsRuimteNaam = luRuimte.Value.Items["naam"]?.Waarde ?? luRuimte.Value.Naam;
                                    nieuweRekenConstructie.Items["naam"].Waarde = $"deur tussen {oLinksRuimteNaam} en {oRechtsRuimteNaam}";
                                }
                            }

                            // A fixed door face, 900 wide and 2000 high, on a plane with normal
                            // (0,1,0), moved by the first placement's location and global
                            // transforms. Its raw area of 1,800,000 goes through SchaalEnRondAf
                            // with 1000000 into both area properties.
                            var polyvlak = new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(0, 1, 0), new DhGePunt()), new DhGePolygoon(new[]
                            {
                            new DhGePunt(),
                            new DhGePunt(0,-2000,0),
                            new DhGePunt(900,-2000,0),
                            new DhGePunt(900,0,0)
                        }));

                            polyvlak.Transformeer(koppeling.Plaatsingen.First().GeefLokatieTransformatie() * koppeling.Plaatsingen.First().NaarGlobaal);


                            var canvas = new DhGe3DElement();
                            canvas.Laag = new DhGeLaag("Kozijnen");
                            canvas.Buitenkant.Oppervlakken.Add(polyvlak);
                            WijzigInstantieLokatie(gebouwModel, nieuweRekenConstructie.ObjectId, canvas);

                            var areaKozijn = AnalyseCommon.SchaalEnRondAf((polyvlak).Oppervlakte(), 1000000);

                            WijzigInstantieEigenschapWaarde(gebouwModel, nieuweRekenConstructie.ObjectId, Property.ConstructionBuildingRegulationArea, areaKozijn);
                            WijzigInstantieEigenschapWaarde(gebouwModel, nieuweRekenConstructie.ObjectId, Property.ConstructionArea, areaKozijn);

                            // The door is linked to the new construction, and the construction is
                            // linked to every matched room.
                            KoppelInstantie(gebouwModel, koppeling.Instantie.ObjectId, nieuweRekenConstructie.ObjectId);

                            // Koppel aanvullende ruimtes aan binnendeur, zodat deze vervolgens ook
                            // opgenomen worden in de blokkades in configaanmaker.
                            foreach (var ruimte in ruimtes)
                            {
                                KoppelInstantie(gebouwModel, nieuweRekenConstructie.ObjectId, ruimte.Value.ObjectId);
                            }
                        }
                    }
                    else
                    {
                        // Appliances and other non-door entries start here. The height is the
                        // first placement's z plus its ReferentieHoogte, or plus 0 without height
                        // info.
                        var plaatsing = koppeling.Plaatsingen.First();

                        var z = plaatsing.Punt.z + (plaatsing.HoogteInfo?.ReferentieHoogte ?? 0);

                        // The room is looked up once and cached on ToestelRuimte, which the Wuid
                        // list returned to the caller shares.
                        if (koppeling.ToestelRuimte == null)
                        {
                            DhGePunt punt = koppeling.Plaatsingen.First().Punt;

                            koppeling.ToestelRuimte = KoppelAanBijbehorendeRuimte(z, punt, koppelingen);
                        }

                        if (koppeling.ToestelRuimte != null)
                        {
                            // If linking fails, the entry is logged as an error and the rest of
                            // its handling, distance and canvas included, is skipped.
                            try
                            {
                                gebouwModel.KoppelInstantie(koppeling.Instantie.ObjectId, koppeling.ToestelRuimte.Instantie.ObjectId);
                            }
                            catch
                            {
                                m_Logger.Error($"Kon instantie {koppeling.Naam} uit {koppeling.Relatie} niet plaatsen. Vermoedelijk komt deze niet meer voor in de dataset");
                                continue;

                            }
                        }


                        // Distance is measured to unmapped entries whose StramienConstructie
                        // equals the placement's code, or to all unmapped entries when none match.
                        var prioriteitKoppelingen = onMappedKoppelingen.Where(x => x.Gebouwdeel.StramienConstructie == plaatsing.Code).ToList();

                        if (!prioriteitKoppelingen.Any())
                        {
                            prioriteitKoppelingen = onMappedKoppelingen;
                        }

                        var toestelHoogteInfo = koppeling.Plaatsingen.First().HoogteInfo;

                        // Same height as z above, applied to the position: the point plus
                        // ReferentieHoogte in z.
                        var toestelPositie = koppeling.Plaatsingen.First().Punt + new DhGePunt(0, 0, toestelHoogteInfo == null ? 0 : toestelHoogteInfo.ReferentieHoogte);

                        double hoogte = 0;

                        if (prioriteitKoppelingen.Any())
                        {
                            // The minimum straight-line distance from the appliance to the first
                            // placement of each candidate, heights included, rounded to two
                            // decimals. Candidates at (300,400,0) and (0,0,1000), with the
                            // appliance at the origin, give 500. With no candidates the value
                            // stays 0.
                            hoogte = Math.Round(prioriteitKoppelingen.Select(x => x.Plaatsingen.First()).Select(x => x.Punt + new DhGePunt(0, 0, x.HoogteInfo == null ? 0 : x.HoogteInfo.ReferentieHoogte)).Select(x => (toestelPositie - x).Afstand()).ToList().Min(), 2);
                        }


                        gebouwModel.WijzigInstantieEigenschapWaarde(koppeling.Instantie.ObjectId, "lengte tot opwekking", hoogte);

                        // The appliance is drawn as a 100 by 100 square around its x and y,
                        // extruded from z to z plus 100. An appliance at (1000,2000) spans 950 to
                        // 1050 in x and 1950 to 2050 in y.
                        var wuidRadius = 100.0;

                        var vlak = new DhGePolygoon(new[]
                        {
                            new DhGePunt(toestelPositie.x-wuidRadius / 2, toestelPositie.y-wuidRadius / 2, 0),
                            new DhGePunt(toestelPositie.x-wuidRadius / 2, toestelPositie.y+wuidRadius / 2, 0),
                            new DhGePunt(toestelPositie.x+wuidRadius / 2, toestelPositie.y+wuidRadius / 2, 0),
                            new DhGePunt(toestelPositie.x+wuidRadius / 2, toestelPositie.y-wuidRadius / 2, 0)
                        });


                        var wuidCanvas = new DhGe3DExtrusie(new DhGeOppervlak(new DhGeBasisVlakPlat(), vlak), new DhGePunt(), new DhGeLijnSegment(new DhGePunt(0, 0, z), new DhGePunt(0, 0, z + wuidRadius)), DhGeRichting.XAs());

                        wuidCanvas.Laag = new DhGeLaag("WUIDs");

                        gebouwModel.WijzigInstantieLokatie(koppeling.Instantie.ObjectId, wuidCanvas);

                    }

                }
                else if (koppeling.Type == "Ruimte" || koppeling.Type == "Ruimtegroep")
                {
                    // Each flat placement becomes a RuimteOfRuimteGroepDeel, which supplies the
                    // extrusion, surface, reference height and element height used below. The
                    // first part's heights stand for the whole room.
                    var hoogterOfVolumedelen = koppeling.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().Select(x => new RuimteOfRuimteGroepDeel(x)).ToList();

                    if (koppeling.Type == "Ruimte")
                    {
                        // The two characters at index 3 and 4 of the first placement code choose
                        // the kind of a new room. "BM", "BO", "BN" and "BC" map to fixed kinds,
                        // and anything else is decided by the name. A code shorter than 5
                        // characters makes Substring throw.
                        var ruimteNaam = koppeling.Plaatsingen.First().Code.Substring(3, 2);

                        DhInstantie ruimteInstantie = null;
                        // De ruimte bestond al (bijv. omdat deze oorspronkelijk aangemaakt was vanuit uitwisselingsformaat)
                        if (koppeling.Instantie != null)
                        {
                            // An existing instance is updated, not replaced. Areas change only
                            // when it has a "bouwbesluit oppervlakte" property, and the floor
                            // height takes the lower of the stored value and this part's, so a
                            // stored 2700 and a new 0 leave 0.
                            ruimteInstantie = koppeling.Instantie;

                            if (gebouwModel.GeefInstantieEigenschap(ruimteInstantie.ObjectId, "bouwbesluit oppervlakte") != null)
                            {
                                UpdateOppervlaktes(gebouwModel, ruimteInstantie, hoogterOfVolumedelen);
                            }

                            if (gebouwModel.GeefInstantieEigenschap(ruimteInstantie.ObjectId, "vloerhoogte t.o.v. peil") != null)
                            {
                                double huidige = gebouwModel.GeefInstantieEigenschapWaarde<double>(ruimteInstantie.ObjectId, Property.RoomFloorHeightRelativeToLevel);

                                WijzigInstantieEigenschapWaarde(gebouwModel, ruimteInstantie.ObjectId, Property.RoomFloorHeightRelativeToLevel, Math.Min(huidige, AnalyseCommon.SchaalEnRondAf(hoogterOfVolumedelen.First().ReferentieHoogte, 1)));
                            }
                        }
                        else if (ruimteKoppelingen.Any(x => x.Key == koppeling.Naam))
                        {
                            var match = ruimteKoppelingen.First(x => x.Key == koppeling.Naam);
                            ruimteInstantie = match.Value;

                            koppeling.Instantie = ruimteInstantie;

                            if (gebouwModel.GeefInstantieEigenschap(ruimteInstantie.ObjectId, "bouwbesluit oppervlakte") != null)
                            {
                                UpdateOppervlaktes(gebouwModel, ruimteInstantie, hoogterOfVolumedelen);
                            }
                            if (gebouwModel.GeefInstantieEigenschap(ruimteInstantie.ObjectId, "vloerhoogte t.o.v. peil") != null)
                            {
                                double huidige = gebouwModel.GeefInstantieEigenschapWaarde<double>(ruimteInstantie.ObjectId, Property.RoomFloorHeightRelativeToLevel);

                                WijzigInstantieEigenschapWaarde(gebouwModel, ruimteInstantie.ObjectId, Property.RoomFloorHeightRelativeToLevel, Math.Min(huidige, AnalyseCommon.SchaalEnRondAf(hoogterOfVolumedelen.First().ReferentieHoogte, 1)));
                            }
                        }
                        else
                        {
                            // Maak enkel een ruimte aan als koppeling.Instantie niet aangemaakt is vanuit uitwisselingsformaat

                            if (ruimteNaam == "BM")
                            {
                                ruimteInstantie = MaakInstantie("Verblijfsruimte", gebouwModel);
                            }
                            else if (ruimteNaam == "BO")
                            {
                                ruimteInstantie = MaakInstantie("Verkeersruimte", gebouwModel);
                            }
                            else if (ruimteNaam == "BN")
                            {
                                ruimteInstantie = MaakInstantie("TechnischeRuimte", gebouwModel);
                            }
                            else if (ruimteNaam == "BC")
                            {
                                ruimteInstantie = MaakInstantie("OnbenoemdeRuimte", gebouwModel);
                            }
                            else
                            {
                                // The name checks are case-sensitive. A name with both "bad" and
                                // "toilet" gives a bathroom with toilet, only "toilet" a toilet
                                // room, only "bad" a bathroom, and anything else an unnamed room.
                                bool isBadkamer = koppeling.Naam.Contains("bad");
                                bool isToilet = koppeling.Naam.Contains("toilet");

                                if (isBadkamer && isToilet)
                                    ruimteInstantie = MaakInstantie("BadruimteMetToilet", gebouwModel);
                                else if (isToilet)
                                    ruimteInstantie = MaakInstantie("Toiletruimte", gebouwModel);

                                else if (isBadkamer)
                                    ruimteInstantie = MaakInstantie("Badruimte", gebouwModel);
                                else
                                    ruimteInstantie = MaakInstantie("OnbenoemdeRuimte", gebouwModel);
                            }

                            if (ruimteInstantie != null)
                            {

                                koppeling.Instantie = ruimteInstantie;

                                // A new room gets its areas and floor height straight from the
                                // parts, without the property checks used for existing rooms.
                                UpdateOppervlaktes(gebouwModel, ruimteInstantie, hoogterOfVolumedelen);
                                WijzigInstantieEigenschapWaarde(gebouwModel, ruimteInstantie.ObjectId, Property.RoomFloorHeightRelativeToLevel, AnalyseCommon.SchaalEnRondAf(hoogterOfVolumedelen.First().ReferentieHoogte, 1));

                            }
                        }

                        if (ruimteInstantie != null)
                        {


                            // Extrusions of all parts that have one are added to the room's
                            // canvas, which may already hold geometry from earlier entries.
                            var canvas = gebouwModel.GeefInstantieLokatie(ruimteInstantie.ObjectId) as DhGe3DElement ?? new DhGe3DElement();
                            canvas.Laag = new DhGeLaag("Ruimtes");

                            foreach (var deel in hoogterOfVolumedelen.Where(x => x.Extrusie != null))
                            {
                                canvas.Buitenkant.Oppervlakken.AddRange(deel.Extrusie.Buitenkant.Oppervlakken);
                            }

                            WijzigInstantieLokatie(gebouwModel, ruimteInstantie.ObjectId, canvas);

                            // A name containing "keuken" flags the room as having space for a
                            // cooking appliance and a counter.
                            if (koppeling.Naam.Contains("keuken"))
                            {
                                WijzigInstantieEigenschapWaarde(gebouwModel, ruimteInstantie.ObjectId, Property.RoomSpaceForCookingAppliance, true);
                                WijzigInstantieEigenschapWaarde(gebouwModel, ruimteInstantie.ObjectId, Property.RoomSpaceForCounter, true);
                            }


                            // Registers the room for later frames, doors and NeggeInvoeger.
                            // Dictionary.Add throws when the same name and building part come a
                            // second time.
                            ruimteKoppelingen.Add(koppeling.Naam + " in " + koppeling.Gebouwdeel.Naam, ruimteInstantie);
                            ruimteInstantie.Items["naam"].Waarde = koppeling.Naam;

                            // BepaalDoorsnede finds the Ruimtegroep entry the room falls in. If
                            // there is none, the room goes to the rest area found at the start.
                            var ruimtegroep = BepaalDoorsnede(koppelingen, koppeling, "Ruimtegroep");

                            if (ruimtegroep == null)
                            {
                                // Vaste aanname, er is een restgebied


                                KoppelInstantie(gebouwModel, ruimteInstantie.ObjectId, restGebied.ObjectId);
                            }
                            else
                            {
                                var ruimteGroepInstantie = ruimtegroep.Instantie;

                                // A living-area group is replaced by the instance with the same id
                                // in allInstanties, which includes groups created earlier in this
                                // loop. If none is there, a DhException ends the analysis.
                                if (ruimtegroep.IsVerblijfsgebied)
                                {
                                    var foundInstantie = allInstanties.FirstOrDefault(x => x.instantie.ObjectId == ruimtegroep.Instantie.ObjectId);
                                    if (foundInstantie == null)
                                    {
                                        throw new DhException("Kan ruimtegroep niet vinden");
                                    }

                                    ruimteGroepInstantie = foundInstantie.instantie;
                                }
                                gebouwModel.KoppelInstantie(ruimteInstantie.ObjectId, ruimteGroepInstantie.ObjectId);
                            }


                            // The room height is the first part's ElementHoogte through
                            // SchaalEnRondAf with factor 1.
                            WijzigInstantieEigenschapWaarde(gebouwModel, ruimteInstantie.ObjectId, Property.RoomHeight, AnalyseCommon.SchaalEnRondAf(hoogterOfVolumedelen.First().ElementHoogte, 1));

                        }

                    }
                    else
                    {
                        // Room groups are resolved in three steps. The entry's own instance is
                        // tried first, then an existing instance whose project object name equals
                        // the entry name. Only after that is a living area made, linked either to
                        // the main usage function or to the group it falls in.
                        var toestelGeom = koppeling.Instantie;

                        if (toestelGeom == null)
                        {
                            var match = allInstanties.FirstOrDefault(x => gebouwModel.GeefProjectAanduidingObjectNaamOfLeeg(x.instantie.ObjectId) == koppeling.Naam);

                            if (match == null)
                            {
                                toestelGeom = MaakVerblijfsgebied(koppeling.Naam, null, gebouwModel);

                                // The new group is added to allInstanties, so a later entry with
                                // the same name finds it instead of making another.
                                allInstanties.Add(GebouwModelInstantie.Maak(toestelGeom, koppeling.Naam));

                                var ruimtegroep = BepaalDoorsnede(koppelingen, koppeling, "Ruimtegroep");

                                if (ruimtegroep == null)
                                {
                                    KoppelInstantie(gebouwModel, toestelGeom.ObjectId, hoofdGebruiksFunctie.ObjectId);
                                }
                                else
                                {
                                    var ruimteGroepInstantie = ruimtegroep.Instantie;

                                    if (ruimtegroep.IsVerblijfsgebied)
                                    {
                                        var foundInstantie = allInstanties.FirstOrDefault(x => x.instantie.ObjectId == ruimtegroep.Instantie.ObjectId);
                                        if (foundInstantie == null)
                                        {
                                            throw new DhException("Kan ruimtegroep niet vinden");
                                        }

                                        ruimteGroepInstantie = foundInstantie.instantie;
                                    }
                                    gebouwModel.KoppelInstantie(toestelGeom.ObjectId, ruimteGroepInstantie.ObjectId);
                                }
                            }
                            else
                            {
                                toestelGeom = match.instantie;
                            }

                        }

                        // All part extrusions are added to the group's canvas on the
                        // "Ruimtegroepen" layer, and earlier geometry of the group is kept.
                        var toestelCanvas = gebouwModel.GeefInstantieLokatie(toestelGeom.ObjectId) as DhGe3DElement ?? new DhGe3DElement();
                        toestelCanvas.Laag = new DhGeLaag("Ruimtegroepen");

                        foreach (var deel in hoogterOfVolumedelen)
                        {
                            toestelCanvas.Buitenkant.Oppervlakken.AddRange(deel.Extrusie.Buitenkant.Oppervlakken);
                        }

                        WijzigInstantieLokatie(gebouwModel, toestelGeom.ObjectId, toestelCanvas);


                        // Total surface area of the parts, through SchaalEnRondAf with 1000000.
                        // The branches below add it to a running total stored on the model, so
                        // several entries accumulate.
                        var afterArea = AnalyseCommon.SchaalEnRondAf(hoogterOfVolumedelen.Sum(x => x.Vlak.Oppervlakte()), 1000000);


                        if (GebouwModelDataExtractor.IsVerblijfsgebied(gebouwModel, toestelGeom.ObjectId))
                        {
                            WijzigInstantieEigenschapWaarde(gebouwModel, toestelGeom.ObjectId, Property.RoomGroupHeight, AnalyseCommon.SchaalEnRondAf(hoogterOfVolumedelen.First().ElementHoogte, 1));
                        }

                        // The usage-area entry adds to the gbo floor area and copies the new total
                        // to the calculation zone. It also copies it to the main usage function
                        // when there are no utility functions. With 80 stored and 20 added, all of
                        // them get 100.
                        if (koppeling.Naam == "gebruiksoppervlakte")
                        {
                            double current = gebouwModel.GeefInstantieEigenschapWaarde<double>(gbo.ObjectId, Property.RoomGroupFloorArea) + afterArea;

                            WijzigInstantieEigenschapWaarde(gebouwModel, gbo.ObjectId, Property.RoomGroupFloorArea, current);
                            WijzigInstantieEigenschapWaarde(gebouwModel, rekenZone.ObjectId, Property.RoomGroupUsageArea, current);

                            if (!Woning.BPTHeeftUtiliteitFunctie)
                            {
                                WijzigInstantieEigenschapWaarde(gebouwModel, hoofdGebruiksFunctie.ObjectId, Property.RoomGroupUsageArea, current);
                            }
                        }
                        else if (koppeling.Naam.ToLowerInvariant().Contains("functie"))
                        {
                            // Function groups add to their own usage area and write the same total
                            // including communal area. They are joined to the calculation zone
                            // once, guarded by HebbenInstantiesRelatie.
                            double current = gebouwModel.GeefInstantieEigenschapWaarde<double>(toestelGeom.ObjectId, Property.RoomGroupUsageArea);

                            var newValue = current + afterArea;

                            WijzigInstantieEigenschapWaarde(gebouwModel, toestelGeom.ObjectId, Property.RoomGroupUsageArea, newValue);
                            WijzigInstantieEigenschapWaarde(gebouwModel, toestelGeom.ObjectId, Property.RoomGroupUsageAreaIncludingCommunal, newValue);

                            if (!gebouwModel.HebbenInstantiesRelatie(rekenZone.ObjectId, toestelGeom.ObjectId))
                            {
                                gebouwModel.KoppelRuimtegroep(toestelGeom.ObjectId, rekenZone.ObjectId);
                            }
                        }
                        else
                        {
                            // Any other group adds to its regulation area and writes that same
                            // total as its floor area.
                            double current =
                                gebouwModel.GeefInstantieEigenschapWaarde<double>(toestelGeom.ObjectId, Property.RoomGroupBuildingRegulationArea) + afterArea;

                            WijzigInstantieEigenschapWaarde(gebouwModel, toestelGeom.ObjectId,
                                Property.RoomGroupBuildingRegulationArea, current);
                            WijzigInstantieEigenschapWaarde(gebouwModel, toestelGeom.ObjectId, Property.RoomGroupFloorArea, current);
                        }
                    }
                }
            }

            // Runs once, after the loop, on the complete room dictionary.
            NeggeInvoeger.CreeerNegges(ruimteKoppelingen, gebouwModel);

            var ruimteKoppelingenVerwijderd = DateTime.Now;

            var zijVlakTransmissieStart = DateTime.Now;

            // Side faces are compared with the two neighbours only when transmission is requested.
            // The neighbours' entries are found without creating instances.
            if (berekenTransmissie)
            {
                var zijVlakken = ZijgevelVlakken(koppelingen);

                var zijVlakkenLinkerBuurman =
                    ZijgevelVlakken(ZoekKoppelingenZonderInstantieren(opgegevenLinkerbuur, stopwatchService, gebouwModel, allInstanties));

                var zijVlakkenRechterBuurman =
                    ZijgevelVlakken(ZoekKoppelingenZonderInstantieren(opgegevenRechterbuur, stopwatchService, gebouwModel, allInstanties));

                // One bounding box is built per dwelling from all of its left and right side
                // faces.
                DhGeBoundingBox woningBox = new DhGeBoundingBox();

                foreach (var vlakKoppeling in zijVlakken.Linkerzijvlakken.Concat(zijVlakken.Rechterzijvlakken))
                {
                    woningBox.Verenig(vlakKoppeling.Vlak.BoundingBox);
                }


                DhGeBoundingBox buurmanLinksBox = new DhGeBoundingBox();

                foreach (var vlakKoppeling in zijVlakkenLinkerBuurman.Linkerzijvlakken.Concat(zijVlakkenLinkerBuurman.Rechterzijvlakken))
                {
                    buurmanLinksBox.Verenig(vlakKoppeling.Vlak.BoundingBox);
                }

                DhGeBoundingBox buurmanRechtsBox = new DhGeBoundingBox();

                foreach (var vlakKoppeling in zijVlakkenRechterBuurman.Linkerzijvlakken.Concat(zijVlakkenRechterBuurman.Rechterzijvlakken))
                {
                    buurmanRechtsBox.Verenig(vlakKoppeling.Vlak.BoundingBox);
                }

                // These shifts put each neighbour against the house: the left neighbour's max x
                // onto the house's min x, and the right neighbour's min x onto the house's max x.
                // With the house from 0 to 6000 and the left neighbour's box ending at 14000, the
                // shift is -14000.
                var offsetRechtervlakkenLinkerBuur = woningBox.XMin - buurmanLinksBox.XMax;
                var offsetLinkervlakkenRechterBuur = woningBox.XMax - buurmanRechtsBox.XMin;

                // Each left side face, projected onto a default flat plane, has every shifted and
                // projected face of the left neighbour subtracted; the right faces below use the
                // right neighbour. A face is kept when something is left and its own bounding box
                // is wider than 1200 in x.
                var linkerZijvlakken = zijVlakken.Linkerzijvlakken.Select(x => new
                {
                    koppeling = x.Koppeling,
                    vlakken = new List<DhGeOppervlak> { x.Vlak.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak },
                    breedte = Math.Abs(x.Vlak.BoundingBox.XMax - x.Vlak.BoundingBox.XMin)
                }).ToList().Select(x => new
                {
                    x.koppeling,
                    vlakken = x.vlakken.SelectMany(vlak => DhGeOppervlak.BepaalVerschil(vlak, DhGeExtensies.FromList<DhGeOppervlak, DhGeOppervlakken>(new DhGeOppervlakken(),
                        zijVlakkenLinkerBuurman.Linkerzijvlakken.Concat(zijVlakkenLinkerBuurman.Rechterzijvlakken).Select(y =>
                        {
                            var translatie = new DhGeTransformatie();
                            translatie.Verplaats(new DhGePunt(offsetRechtervlakkenLinkerBuur, 0, 0));
                            var c = y.Vlak.Copy() as DhGeOppervlak;
                            c.Transformeer(translatie);
                            return c.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak;
                        }))).OfType<DhGeOppervlak>()).ToList(),
                    x.breedte
                }).Where(x => x.vlakken.Any() && x.breedte > 1200).ToList();

                var rechterZijvlakken = zijVlakken.Rechterzijvlakken.Select(x => new
                {
                    koppeling = x.Koppeling,
                    vlakken = new List<DhGeOppervlak> { x.Vlak.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak },
                    breedte = Math.Abs(x.Vlak.BoundingBox.XMax - x.Vlak.BoundingBox.XMin)
                }).ToList();

                rechterZijvlakken = rechterZijvlakken.Select(x => new
                {
                    x.koppeling,
                    vlakken = x.vlakken.SelectMany(vlak => DhGeOppervlak.BepaalVerschil(vlak, DhGeExtensies.FromList<DhGeOppervlak, DhGeOppervlakken>(new DhGeOppervlakken(),
                        zijVlakkenRechterBuurman.Linkerzijvlakken.Concat(zijVlakkenRechterBuurman.Rechterzijvlakken).Select(y =>
                        {
                            var translatie = new DhGeTransformatie();
                            translatie.Verplaats(new DhGePunt(offsetLinkervlakkenRechterBuur, 0, 0));
                            var c = y.Vlak.Copy() as DhGeOppervlak;
                            c.Transformeer(translatie);
                            return c.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak;
                        }))).OfType<DhGeOppervlak>()).ToList(),
                    x.breedte
                }).Where(x => x.vlakken.Any() && x.breedte > 1200).ToList();

                // XZV entries are dropped, and one new entry is added per kept side face. It
                // carries the remaining pieces as flat placements, plus the original's name,
                // building part, instance and type.
                koppelingen = koppelingen.Where(x => x.Type != "XZV").ToList();

                foreach (var zijvlak in linkerZijvlakken.Concat(rechterZijvlakken))
                {
                    var nieuweZijVlakVormer = new Koppeling(zijvlak.koppeling.Naam,
                        zijvlak.koppeling.Gebouwdeel, "", zijvlak.koppeling.Instantie,
                        zijvlak.koppeling.IsVerblijfsgebied, zijvlak.koppeling.Type,
                        zijvlak.vlakken.Select(x => (DhGeModelPlaatsing)new DhGe2DVlakvormigePlaatsing("", x)).ToList());

                    koppelingen.Add(nieuweZijVlakVormer);

                }
            }

            // The transmission span ends at this stamp, and the panel span starts at the next one,
            // taken right after it.
            var zijVlakTransmissieAangemaakt = DateTime.Now;


            var constructiesenBelemmeringenVerwijderd = DateTime.Now;

            // The panel pass works on all non-XZV entries; with none, no system is linked.
            var echteKoppelingen = koppelingen.Where(x => x.Type != "XZV").ToList();
            if (echteKoppelingen.Any())
            {
                // Every placement is grouped by orientation and by pitch, both rounded to 0.1.
                // Orientation is HoekCCW of the normal's horizontal part against -Y; pitch is the
                // arccos of the absolute normal z, in degrees. A normal with z 0.5 gives pitch 60,
                // and a level face gives pitch 0. The longest outer segment of each surface is
                // kept as its sloping edge.
                var groep = echteKoppelingen.SelectMany(x => x.Plaatsingen).Select(x =>
                {
                    var smarkT4 = x as DhGe2DVlakvormigePlaatsing;
                    var normaal = smarkT4.Normaal;
                    var hellendSegment = smarkT4.Oppervlak.Buitenkant.Segmenten.OrderBy(s => s.Lengte()).Last();
                    return new
                    {
                        orientatieHoek = Math.Round(HoekCCW(-DhGeRichting.YAs(), new DhGeRichting(normaal.x, normaal.y, 0)), 1),
                        hellingsHoek = Math.Round(Math.Acos(Math.Abs(normaal.z)) * 180 / Math.PI, 1),
                        hellendSegment,
                        normaal,
                        smarkT4
                    };
                }).GroupBy(x => new { x.orientatieHoek, x.hellingsHoek }).ToList();

                // Solar systems are taken in name order and paired with placement groups in group
                // order by Zip, which stops at the shorter list, so three groups and two systems
                // give two pairs.
                var paneelSystemen = allInstanties.Where(x => x.instantie.Naam.Contains("zonnestroom")).OrderBy(x => x.instantie.Naam).ToList();

                var energieGebouwInstantie = allInstanties.FirstOrDefault(x => x.instantie.Naam == "energieprestatiegroep energiegebouw");

                // Nothing is linked unless an instance named exactly "energieprestatiegroep
                // energiegebouw" exists in allInstanties.
                if (energieGebouwInstantie != null)
                {
                    foreach (var paneelSysteem in groep.Zip(paneelSystemen, (paneelGroep, systeem) => new { paneelGroep, systeem }))
                    {
                        KoppelInstantie(gebouwModel, paneelSysteem.systeem.instantie.ObjectId, energieGebouwInstantie.instantie.ObjectId);

                        var paneelCanvas = paneelSysteem.paneelGroep.Select(x => x.smarkT4.Oppervlak).ToList();

                        // Panel counts and sizes, and the system's location, are written only when
                        // the system has a "panelen" build-up.
                        var paneelKop = GeefOpbouwInstantie("panelen", paneelSysteem.systeem.instantie, gebouwModel);

                        if (paneelKop != null)
                        {
                            // The size comes from the first placement of the group: the rounded
                            // sloping-edge length and ElementHoogte, the longer as length and the
                            // shorter as width. Values of 1650 and 990 give length 1650 and width
                            // 990. The count is the number of surfaces in the group.
                            var paneelLengte = Math.Round(paneelSysteem.paneelGroep.First().hellendSegment.Lengte(), 0);
                            var paneelHoogte = Math.Round((paneelSysteem.paneelGroep.First().smarkT4.HoogteInfo == null ? 0 : paneelSysteem.paneelGroep.First().smarkT4.HoogteInfo.ElementHoogte), 0);

                            WijzigInstantieEigenschapWaarde(gebouwModel, paneelKop.ObjectId, Property.PartNumberOfParts, (double)paneelCanvas.Count);
                            WijzigInstantieEigenschapWaarde(gebouwModel, paneelKop.ObjectId, Property.PartLength, Math.Max(paneelLengte, paneelHoogte));
                            WijzigInstantieEigenschapWaarde(gebouwModel, paneelKop.ObjectId, Property.PartWidth, Math.Min(paneelLengte, paneelHoogte));
                            WijzigInstantieEigenschapWaarde(gebouwModel, paneelKop.ObjectId, Property.PartPitch, paneelSysteem.paneelGroep.Key.hellingsHoek);
                            WijzigInstantieEigenschapWaarde(gebouwModel, paneelKop.ObjectId, Property.PartLocalAngle, paneelSysteem.paneelGroep.Key.orientatieHoek);

                            var paneelCan = new DhGe3DElement();

                            foreach (var paneel in paneelCanvas)
                            {
                                paneelCan.Buitenkant.Oppervlakken.Add(paneel);
                            }

                            gebouwModel.WijzigInstantieLokatie(paneelSysteem.systeem.instantie.ObjectId, paneelCan);

                        }

                    }
                }
            }


            DateTime end = DateTime.Now;

            // This stopwatch is stopped only here, so it covers the loop, the transmission step
            // and the panels.
            maakKoppelingenWatch.Stop();

            // Each duration is the span between two stamps taken above. The last one, from
            // constructiesenBelemmeringenVerwijderd to end, covers the solar panel pass.
            return new SnuffelInformatie(alleInformatieAanwezig, (zoekKoppelingenStart - snuffelStart).TotalMilliseconds,
                        zoekKoppelingenInformatie.DuurPlaatsingsInfo, zoekKoppelingenInformatie.DuurSmarkKoppelingen,
                        zoekKoppelingenInformatie.DuurWuidKoppelingen,
                        (maakKoppelingenStart - discardKoppelingenStart).TotalMilliseconds,
                        (ruimteKoppelingenVerwijderd - verwijderKoppelingenStart).TotalMilliseconds,
                        (zijVlakTransmissieAangemaakt - zijVlakTransmissieStart).TotalMilliseconds,
                        (end - constructiesenBelemmeringenVerwijderd).TotalMilliseconds);
        }
    }
}
