/*
 * Collects the starting points of an energy performance calculation from the building model, and
 * checks whether the layout of one calculation zone meets the zoning rules. VerzamelUitgangspunten
 * reads building data, then the constructions of every zone in mRekenzones, then every system in
 * mSystemen. Each starting point it finds is added both to mOpmerkingen, through
 * VoegUitgangspuntToe, and to the matching list of the out object. ControleerIndelingRekenzone
 * walks the sub-groups of one zone and tallies counts, areas, setpoints and ventilation values. It
 * adds errors and warnings to the same mOpmerkingen list and returns whether the hard checks
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA.RegelgevingDienst;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120
{

    /// <summary>
    /// Berekening van de energieprestatiecoefficiënt (epc) volgens NEN 7120 en op
    /// basis van het Gebouwmodel.
    /// </summary>
    public partial class Berekening
    {
        /// <summary>
        /// Builds the starting-point summary in four steps: building data, thermal bridge method,
        /// construction areas grouped by value, and installed systems. StuksPerPvPaneel only scales
        /// the PV area shown in the text and the total peak power. It does not scale the stored
        /// panel area.
        /// </summary>
        private void VerzamelUitgangspunten(out RegelgevingEpgUitgangspunten Uitgangsputen, int StuksPerPvPaneel = 1)
        {
            // Created first so that the Add calls below always have lists to write into.
            Uitgangsputen = new EpgUitgangspunten();
            // gebouwgegevens
            WoningtypeEnum Woningtype = WoningtypeEnum.Onbekend;
            // These Onbekend and zero defaults stay in force when no building id is set, and are
            // then passed on to Bepaal_q_v10_spec unchanged.
            DaktypeEnum Daktype = DaktypeEnum.Onbekend;
            VerdiepingEnum Verdieping = VerdiepingEnum.Onbekend;
            GeveltypeEnum Geveltype = GeveltypeEnum.Onbekend;
            var woningoppervlakte = 0.0;
            var Atot_spec = 0.0;
            var logieshoogte = 0.0;
            // standaard uitgaan van ruimere eisen in NEN 8088
            var BouwjaarInstallatie = cInstallatieJaar;
            // Passed by ref so that VerzamelGebouwGegevens can overwrite only the values it finds.
            // All other values keep their defaults.
            if (GebouwId != Guid.Empty)
            {
                VerzamelGebouwGegevens(GebouwId, ref Woningtype, ref Verdieping, ref Geveltype, ref Daktype, ref woningoppervlakte, ref Atot_spec, ref logieshoogte, ref BouwjaarInstallatie);
            }

            // uitgebreide berekening ISSO51
            var Omschrijving = "Lineaire koudebruggen volgens forfaitaire methode";
            // mUitgebreid only changes the description text here. No value in this method depends
            // on it.
            if (mUitgebreid)
            {
                Omschrijving = "Lineaire koudebruggen volgens uitgebreide methode";
            }

            // Every starting point below follows this same pair of calls: an information item for
            // mOpmerkingen and an entry in the out object.
            VoegUitgangspuntToe(Omschrijving, "bouwkundig koudebruggen");
            Uitgangsputen.Algemeen.Add(Omschrijving);

            //Berekening infiltratie
            #region constructies 
            var gevels = new Dictionary<string, double>();
            var vloeren = new Dictionary<string, double>();
            var daken = new Dictionary<string, double>();
            var aDaglichtopenings = new Dictionary<string, double>();
            var deuren = new Dictionary<string, double>();
            var beglazingU = new Dictionary<string, double>();
            var beglazingZTA = new Dictionary<string, double>();

            // Berekening constructies
            foreach (var zoneGuid in mRekenzones.Keys)
            {
                // The out value is printed in both branches. The return value only decides whether
                // the text says own input or flat-rate value. One line is added per zone, so
                // several zones can produce identical lines.
                if (Bepaal_q_v10_spec(zoneGuid, Woningtype, Daktype, Verdieping, BouwjaarInstallatie, out var q_v10_specDouble))
                {
                    Omschrijving = $"Infiltratie, eigen opgave q;v10;spec = {q_v10_specDouble:f3} dm³/(s∙m²)";
                }
                else // forfaitaire opgave
                {
                    Omschrijving = $"Infiltratie, forfaitaire waarde q;v10;spec = {q_v10_specDouble:f3} dm³/(s∙m²)";
                }

                VoegUitgangspuntToe(Omschrijving, "bouwkundig infiltratie");
                Uitgangsputen.Algemeen.Add(Omschrijving);

                var rekenzone = mRekenzones[zoneGuid];
                // Constructies
                foreach (var constructie in rekenzone.Constructies)
                {
                    // Reset for each construction. The branch taken below decides whether the key
                    // holds a U value or an Rc value.
                    var key = "";

                    // Deuren
                    if (constructie.ConstructieType == "Deur" || constructie.Naam.Contains(" - deur"))
                    {
                        // overige deuren
                        key = $"{constructie.U:f2}";
                        // A construction counts as a door if its type is "Deur" or its name
                        // contains " - deur". This test comes before the slope test, so a door is
                        // never counted as roof or facade, whatever its slope. Doors are grouped
                        // by U value, not Rc.
                        if (deuren.ContainsKey(key))
                        {
                            deuren[key] += constructie.A;
                        }
                        else
                        {
                            deuren.Add(key, constructie.A);
                        }
                    }
                    else if (constructie.Helling < 75)
                    {
                        // dakoppervlak
                        key = $"{constructie.Rc:f2}";
                        // Reached when Helling is below 75, which makes the element a roof. For
                        // example, slope 45 goes to daken, while slope 75 or 90 falls through to
                        // gevels.
                        if (daken.ContainsKey(key))
                        {
                            daken[key] += constructie.A;
                        }
                        else
                        {
                            daken.Add(key, constructie.A);
                        }
                    }
                    else
                    {
                        // geveloppervlak
                        key = $"{constructie.Rc:f2}";
                        if (gevels.ContainsKey(key))
                        {
                            gevels[key] += constructie.A;
                        }
                        else
                        {
                            gevels.Add(key, constructie.A);
                        }
                    }
                }

                // vloeren
                foreach (var vloer in rekenzone.Vloeren)
                {
                    // Floors are summed with Amidden rather than A, and grouped by Rc.
                    var key = $"{vloer.Rc:f2}";
                    if (vloeren.ContainsKey(key))
                    {
                        vloeren[key] += vloer.Amidden;
                    }
                    else
                    {
                        vloeren.Add(key, vloer.Amidden);
                    }
                }

                // Daglichtopeningen
                foreach (var opening in rekenzone.Daglichtopeningen)
                {
                    // totaal kozijnoppervlak
                    var key = $"{opening.U:f2}";
                    // One opening feeds three groupings: frame area A_w by U, glass area A_gl by
                    // U_gl, and the same A_gl again by g_gl. The glass area therefore appears in
                    // both glass totals.
                    if (aDaglichtopenings.ContainsKey(key))
                    {
                        aDaglichtopenings[key] += opening.A_w;
                    }
                    else
                    {
                        aDaglichtopenings.Add(key, opening.A_w);
                    }

                    // totaal beglazingoppervlak
                    key =  $"{opening.U_gl:f2}";
                    // Same glass area as the ZTA total below, grouped here by glass U value.
                    if (beglazingU.ContainsKey(key))
                    {
                        beglazingU[key] += opening.A_gl;
                    }
                    else
                    {
                        beglazingU.Add(key, opening.A_gl);
                    }

                    // Key is the g_gl value, so the ZTA text below carries no unit.
                    key = $"{opening.g_gl:f2}";
                    if (beglazingZTA.ContainsKey(key))
                    {
                        beglazingZTA[key] += opening.A_gl;
                    }
                    else
                    {
                        beglazingZTA.Add(key, opening.A_gl);
                    }
                }
            }

            // One starting point per distinct key, in dictionary enumeration order. Waarde is the
            // parsed key, so "3.50" becomes 3.5. Oppervlakte is the summed area for that key.
            foreach (var key in gevels.Keys)
            {
                Omschrijving = $"Rc-waarde gevels minimaal {key} m²K/W, voor {gevels[key]:f2} m² geveloppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig gevel");
                EpgUitgangspunt item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = gevels[key],
                    Waarde = Convert.ToDouble(key)
                };

                // Facade starting points are worded as a minimum Rc.
                Uitgangsputen.Gevels.Add(item);
            }

            foreach (var key in vloeren.Keys)
            {
                // Floor areas here are the summed Amidden values, not A.
                Omschrijving = $"Rc-waarde vloer minimaal {key} m²K/W, voor {vloeren[key]:f2} m² vloeroppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig vloer");
                var item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = vloeren[key],
                    Waarde = Convert.ToDouble(key)
                };

                // Floor items go to their own list, apart from roofs, though both are keyed by Rc.
                Uitgangsputen.Vloeren.Add(item);
            }

            foreach (var key in daken.Keys)
            {
                // Roofs are all constructions with a slope below 75 that were not doors.
                Omschrijving = $"Rc-waarde dak minimaal {key} m²K/W, voor {daken[key]:f2} m² dakoppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig dak");
                var item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = daken[key],
                    Waarde = Convert.ToDouble(key)
                };

                // Roof items are worded as a minimum Rc, like facades and floors.
                Uitgangsputen.Daken.Add(item);
            }
            // Frame, door and glass values are U values, so their texts say maximum instead of
            // minimum.
            foreach (var key in aDaglichtopenings.Keys)
            {
                Omschrijving = $"U-waarde kozijn maximaal {key} W/m²K, voor {aDaglichtopenings[key]:f2} m² kozijnoppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig kozijn");
                var item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = aDaglichtopenings[key],
                    Waarde = Convert.ToDouble(key)
                };

                // Frame items carry the whole opening area A_w, which includes the glass area.
                Uitgangsputen.Kozijnen.Add(item);
            }

            foreach (var key in deuren.Keys)
            {
                // Door items are keyed by U, unlike the other opaque parts.
                Omschrijving = $"U-waarde deur maximaal {key} W/m²K, voor {deuren[key]:f2} m² deuroppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig deur");
                var item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = deuren[key],
                    Waarde = Convert.ToDouble(key)
                };

                // Door items end up in Deuren, apart from the facade list.
                Uitgangsputen.Deuren.Add(item);
            }

            foreach (var key in beglazingU.Keys)
            {
                // Glass U and ZTA lines share the part name "bouwkundig glas" in mOpmerkingen, but
                // go to separate lists in the out object.
                Omschrijving = $"U-waarde glas maximaal {key} W/m²K, voor {beglazingU[key]:f2} m² glasoppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig glas");
                var item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = beglazingU[key],
                    Waarde = Convert.ToDouble(key)
                };

                Uitgangsputen.BeglazingU.Add(item);
            }

            // The glass area is counted again here under its g value, so the two glass totals
            // match.
            foreach (var key in beglazingZTA.Keys)
            {
                Omschrijving = $"ZTA-waarde glas maximaal {key}, voor {beglazingZTA[key]:f2} m² glasoppervlak";
                VoegUitgangspuntToe(Omschrijving, "bouwkundig glas");
                var item = new EpgUitgangspunt()
                {
                    Omschrijving = Omschrijving,
                    Oppervlakte = beglazingZTA[key],
                    Waarde = Convert.ToDouble(key)
                };

                // The ZTA key is a plain number with no unit, parsed back to a double for Waarde.
                Uitgangsputen.BeglazingZTA.Add(item);
            }
            #endregion

            // systemen
            foreach (var systeemId in mSystemen)
            {
                // Declared per system. The four system checks below are separate ifs, not
                // else-ifs, so one system can add lines to several categories.
                Guid SysteemId_Verwarming_Opwek;
                Guid SysteemId_Verwarming_Add;
                Guid SysteemId_Verwarming_Afgifte;
                Guid SysteemId_Verwarming_Dist;
                // Heating lines are only added when the ids could be resolved. An empty Guid below
                // means that part is absent.
                if (RegelgevingDataExtractor.IsVerwarmingssysteem(Gebouwmodel, systeemId))
                {
                    // assert: we hebben een verwarmingssysteem
                    if (BepaalSysteemIdsVerwarming(systeemId, out SysteemId_Verwarming_Opwek, out SysteemId_Verwarming_Add, out SysteemId_Verwarming_Dist, out SysteemId_Verwarming_Afgifte))
                    {
                        if (SysteemId_Verwarming_Opwek != Guid.Empty)
                        {
                            // The return value of GeefVeiligeEigenschapwaarde is not checked. The
                            // temperature level line is added whatever the lookup reports.
                            var regime = "";
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId_Verwarming_Opwek, "temperatuurniveau", out regime);

                            Omschrijving = "Opwektoestel " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId_Verwarming_Opwek);
                            VoegUitgangspuntToe(Omschrijving, "verwarming opwekker");
                            Uitgangsputen.Verwarming.Add(Omschrijving);
                            
                            Omschrijving = "Temperatuurniveau " + regime;
                            VoegUitgangspuntToe(Omschrijving, "verwarming opwekker");
                            Uitgangsputen.Verwarming.Add(Omschrijving);
                        }

                        // assert: SysteemId_Verwarming_Add has value?
                        if (SysteemId_Verwarming_Add != Guid.Empty)
                        {
                            // Additional heater, added only when its id is not empty.
                            Omschrijving = "Additioneel toestel " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId_Verwarming_Add);
                            VoegUitgangspuntToe(Omschrijving, "verwarming additioneel");
                            Uitgangsputen.Verwarming.Add(Omschrijving);                        
                        }

                        // assert: SysteemId_Verwarming_Afgifte has value?
                        if (SysteemId_Verwarming_Afgifte != Guid.Empty)
                        {
                            // The list created here is replaced by the out argument of the next
                            // call.
                            var Afgifte = new List<WarmteAfgifteEnum>();
                            // Only the list of emission types is used here. The floor-system flag
                            // and the highest temperature are not read in this method. One line is
                            // added per emission type.
                            BepaalAfgifteVerwarming(systeemId, SysteemId_Verwarming_Afgifte, out Afgifte, out var aanwezig_vloerafgiftesysteem, out var Afgifte_Hoogste_Temperatuur);
                            foreach (var afgift in Afgifte)
                            {
                                Omschrijving = "Warmteafgifte dmv " + afgift.ToShortStringNL();
                                VoegUitgangspuntToe(Omschrijving, "verwarming afgifte");
                                Uitgangsputen.Verwarming.Add(Omschrijving);
                            }                         
                        }
                    }
                }

                // Tap water ids, resolved below only for tap water systems.
                Guid SysteemId_Tapwater_Opw;
                Guid SysteemId_Tapwater_Add;
                Guid SysteemId_Tapwater_Dist;
                Guid SysteemId_Tapwater_Sec;
                if (RegelgevingDataExtractor.IsTapwatersysteem(Gebouwmodel, systeemId))
                {
                    // Tap water parts are only read when BepaalSysteemIdsTapwater succeeds.
                    if (BepaalSysteemIdsTapwater(systeemId, out SysteemId_Tapwater_Opw, out SysteemId_Tapwater_Add, out SysteemId_Tapwater_Dist, out SysteemId_Tapwater_Sec))
                    {
                        if (SysteemId_Tapwater_Opw != Guid.Empty)
                        {
                            // The generator name line is added even when the CW class lookup below
                            // fails.
                            Omschrijving = "Opwektoestel " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId_Tapwater_Opw);
                            VoegUitgangspuntToe(Omschrijving, "tapwater opwekker");
                            Uitgangsputen.Tapwater.Add(Omschrijving);
                            // The CW class line is only added when the property lookup succeeds.
                            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId_Tapwater_Opw, "CW-klasse", out var CWKlasse))
                            {
                                // TrimStart removes any leading run of these four characters, in
                                // any order and count. For example, "CW5" becomes "5" and "cw4"
                                // becomes "4".
                                var kar = new[] { 'c', 'C', 'w', 'W' };
                                Omschrijving = "CW klasse " + CWKlasse.TrimStart(kar);
                                VoegUitgangspuntToe(Omschrijving, "tapwater opwekker");
                                Uitgangsputen.Tapwater.Add(Omschrijving);
                            }                        
                        }

                        // Additional tap water device, added only when its id is not empty.
                        if (SysteemId_Tapwater_Add != Guid.Empty)
                        {
                            Omschrijving = "Additioneel toestel " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId_Tapwater_Add);
                            VoegUitgangspuntToe(Omschrijving, "tapwater additioneel");
                            Uitgangsputen.Tapwater.Add(Omschrijving);                        
                        }

                        // The shower heat recovery is looked up on the tap water system itself.
                        // Only its system id is used here.
                        if (BepaalSysteemDoucheWTW(systeemId, out var DoucheWTWSysteemId, out var DoucheWTWWarmteApparaat_Primair, out var DoucheWTWEtage))
                        {
                            Omschrijving = "Douchewtw " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, DoucheWTWSysteemId);
                            VoegUitgangspuntToe(Omschrijving, "tapwater douchewtw");
                            Uitgangsputen.Tapwater.Add(Omschrijving);                            
                        }

                        // The area is read from the collector id, guidZon, but the name comes from
                        // guidZaagT. The area lookup result is not checked and the area is printed
                        // with two decimals.
                        if (BepaalSysteemIdsZonneEnergie(systeemId, out var guidZaagT, out var guidZaagMLoc, out var guidZon, out var guidBoiler, out var guidZaagM, out var guidZsec))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, guidZon, "apertuuroppervlakte",
                                out double apertuur);
                            Omschrijving = $"Zonne-energiesysteem {RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, guidZaagT)}, {apertuur:f2} m²";
                            VoegUitgangspuntToe(Omschrijving, "tapwater zonneboiler");
                            Uitgangsputen.Tapwater.Add(Omschrijving);
                        }
                    }
                }

                // Cooling ids. Only the generator and additional ids are used below.
                Guid SysteemId_Koel_Opw;
                Guid SysteemId_Koel_Add;
                Guid SysteemId_Koel_Afg;
                Guid SysteemId_Koel_Dist;
                if (RegelgevingDataExtractor.IsKoelsysteem(Gebouwmodel, systeemId))
                {
                    // Emission and distribution ids are resolved but not turned into starting
                    // points.
                    if (BepaalSysteemIdsKoeling(systeemId, out SysteemId_Koel_Opw, out SysteemId_Koel_Add, out SysteemId_Koel_Afg, out SysteemId_Koel_Dist))
                    {
                        // Cooling generator, added only when its id is not empty.
                        if (SysteemId_Koel_Opw != Guid.Empty)
                        {
                            Omschrijving = "Opwektoestel " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId_Koel_Opw);
                            VoegUitgangspuntToe(Omschrijving, "koeling opwekker");
                            Uitgangsputen.Koeling.Add(Omschrijving);
                        }

                        if (SysteemId_Koel_Add != Guid.Empty)
                        {
                            // Additional cooling device, added only when its id is not empty.
                            Omschrijving = "Additioneel toestel " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId_Koel_Add);
                            VoegUitgangspuntToe(Omschrijving, "koeling additioneel");
                            Uitgangsputen.Koeling.Add(Omschrijving);                        
                        }
                    }
                }

                // Ventilation lines need BepaalSysteemVentilatie to return true.
                if (RegelgevingDataExtractor.IsVentilatiesysteem(Gebouwmodel, systeemId))
                {
                    // B2.6.2 Invoergegevens	
                    var q_v10_spec_rv_heeft_invoer = false;
                    // Filled in by BepaalSysteemVentilatie. Its supply, exhaust and distribution
                    // systems are read afterwards.
                    var Systeem = new EPGResultaatVentilatieSysteem();
                    // The input flag is always false at this call.
                    if (BepaalSysteemVentilatie(systeemId, q_v10_spec_rv_heeft_invoer, Systeem))
                    // als we niet de forfaitaire waarden gebruiken moeten we uitgangspunten opgeven
                    {
                        // Supply and exhaust each give one line, taken from the filled result
                        // object.
                        Omschrijving = "Toevoer " + Systeem.Toevoer.ToStringNL();
                        VoegUitgangspuntToe(Omschrijving, "ventilatie systeem");
                        Uitgangsputen.Ventilatie.Add(Omschrijving);

                        Omschrijving = "Afvoer " + Systeem.Afvoer.ToStringNL();
                        VoegUitgangspuntToe(Omschrijving, "ventilatie systeem");
                        Uitgangsputen.Ventilatie.Add(Omschrijving);

                        // One air tightness line is added per distribution system, so identical
                        // lines can appear.
                        foreach (var dist in Systeem.Distributiesystemen)
                        {
                            Omschrijving = "Luchtdichtheidsklasse " + dist.Luchtdichtheidsklasse.ToStringNL();
                            VoegUitgangspuntToe(Omschrijving, "ventilatie systeem");
                            Uitgangsputen.Ventilatie.Add(Omschrijving);

                        }
                    }
                }

                // PV systems give one item per panel with a positive aperture area.
                if (RegelgevingDataExtractor.IsPVsysteem(Gebouwmodel, systeemId))
                {
                    // Panels are the parts linked to the system through the cRelatiePanelen
                    // relation.
                    var panelen = Gebouwmodel.GeefBouwdeelOnderdelen(systeemId, cRelatiePanelen);
                    foreach (var panelId in panelen)
                    {
                        var apertuur = 0.0;
                        var Wp = 0.0;
                        // Wp is only read when the area lookup succeeds. Otherwise both stay zero
                        // and the panel is skipped below.
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, panelId, "apertuuroppervlakte", out apertuur))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, panelId, "Watt-piek vermogen per m²", out Wp);
                        }

                        // Panels with zero or negative area produce no starting point.
                        if (apertuur > 0)
                        {
                            // The system name is used, not the panel name, so every panel of one
                            // system is labelled alike.
                            string Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, systeemId);
                            var totWp = 0.0;
                            if (Wp > 0)
                            {
                                // For example, 2 per panel, area 1.6 m² and 200 Wp/m² give totWp
                                // 640 and the text "3.20 m²; 640 Wp". With the default of 1, or
                                // any value of 1 or less, the else branch gives 1.6 × 200 = 320.
                                if (StuksPerPvPaneel > 1)
                                { 
                                  totWp = StuksPerPvPaneel * apertuur * Wp;
                                  Omschrijving = $"{Naam}, {StuksPerPvPaneel * apertuur:f2} m²; {totWp:f0} Wp";
                                }
                                else
                                {
                                  totWp = apertuur * Wp;
                                  Omschrijving = $"{Naam}, {apertuur:f2} m²; {totWp:f0} Wp";
                                }
                            }
                            else
                            {
                                // Without a peak power, totWp stays 0, so the item's Waarde is 0.
                                Omschrijving = $"{Naam}, {apertuur:f2} m²";
                            }

                            VoegUitgangspuntToe(Omschrijving, "zonne-energie systeem");

                            // Oppervlakte holds the single-panel aperture, while Waarde includes
                            // the StuksPerPvPaneel multiplier.
                            var item = new EpgUitgangspunt()
                            {
                                Omschrijving = Omschrijving,
                                Oppervlakte = apertuur,
                                Waarde = totWp
                            };

                            Uitgangsputen.PVPanelen.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a starting point as an Informatie item under the category "uitgangspunten".
        /// Onderdeel names the part. These items share mOpmerkingen with the validation errors and
        /// warnings.
        /// </summary>
        private void VoegUitgangspuntToe(string Omschrijving, string Onderdeel)
        {
            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, Omschrijving, "uitgangspunten", Onderdeel));
        }

        /// <summary>
        /// Controleert of een ruimtegroep een rekenzone is conform NTA 8800,
        /// Publicatie 2013, 6.4.2.8.
        /// </summary>
        /// <param name="RekenzoneId">
        /// Instantie Guid van de ruimtegroep.
        /// </param>
        /// <remarks>
        /// In de rekenzone mogen alleen ruimtegroepen en ruimten zitten. Elke ruimte
        /// in een rekenzone mag maximaal een gebruiksfunctie hebben. 
        /// 
        /// Gebruiksfuncties die niet in dezelfde rekenzone mogen vallen:
        /// verblijfsgebied kantoor en verblijfsgebied cel
        /// verblijfsgebied kantoor en verblijfsgebied overige gebruiksfuncties
        /// verblijfsgebied winkel en verblijfsgebied overige gebruiksfuncties
        /// verblijfsgebied cel en verblijfsgebied overige gebruiksfuncties
        /// verblijfsgebied logiesfunctie en verblijfsgebied overige
        /// </remarks>
        private bool ControleerIndelingRekenzone(Guid RekenzoneId, double AgZone)
        {
            // NTA 8800 6.4.2.8
            var aantalGebruiksfuncties = 0;
            // Dwelling and non-dwelling counts and areas feed the mixed-use check after the loop.
            var aantalWoningbouw = 0;
            var aantalNietWoningbouw = 0;
            var Adt_wb = 0.0;
            var Adt_nwb = 0.0;
            var AhGroot = 0.0;
            var setpoint_max = 0.0;
            // Minimums start at 99 and maximums at 0, so the first real value replaces them. If no
            // function adds a value, the spread is 0 − 99 and the ratio is 0 / 99. Both then pass
            // their checks.
            var setpoint_min = 99.0;
            var q_g_max = 0.0;
            var q_g_min = 99.0;
            // Only cleared by the structural errors in the loop. The rule checks after the loop
            // are combined separately in the return value.
            var ok = true;
            var Ruimtegroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            // Walks every sub-group of the zone by index.
            for (var C = 0; C <= Ruimtegroepen.Count - 1; C++)
            {
                // A structure that is not a building is an error. The else-if means it is not
                // counted in any tally.
                if (CYMELIA.GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, Ruimtegroepen[C]))
                {
                    var Omschrijving = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Ruimtegroepen[C]) + " mag niet in een rekenzone liggen";
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Omschrijving, GeefEpgNaam(true), "Controle rekenzone", Ruimtegroepen[C], " ", " "));
                    ok = false;
                }
                // gebruiksfunctie and woningbouw
                else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, Ruimtegroepen[C]))
                {
                    // The use function decides the error check, the dwelling tally, the setpoint
                    // and the ventilation value below.
                    GebruiksfunctieEnum gebruiksfunctie = BepaalGebruiksfunctie(Ruimtegroepen[C]);

                    // Office and cell functions are errors here, but processing goes on, so they
                    // are still counted in the areas and limits.
                    if (new GebruiksfunctieEnum[]{
                        @GebruiksfunctieEnum.Kantoorfunctie, @GebruiksfunctieEnum.Celfunctie}.Contains(gebruiksfunctie))
                    {
                        var Omschrijving = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, Ruimtegroepen[C]) + " mag niet in een rekenzone liggen";
                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Omschrijving, GeefEpgNaam(true), "Controle rekenzone", Ruimtegroepen[C], " ", " "));
                        ok = false;
                    }

                    // AhGroot keeps the largest single function area, for the 90% test after the
                    // loop.
                    var Ah = BepaalGebruiksfunctieOppervlakte(Ruimtegroepen[C]);
                    // Alleen gebruiksfunctie met de grootste oppervlakte wordt gecontroleerd
                    if (Ah > AhGroot)
                    {
                        AhGroot = Ah;
                    }

                    aantalGebruiksfuncties += 1;
                    // A function of type Gbfgeenvanhetvorige counts in aantalGebruiksfuncties but
                    // in neither group. That makes the count equality in the mixed-use check fail.
                    if (HoortBijWoningbouw(gebruiksfunctie))
                    {
                        aantalWoningbouw += 1;
                        Adt_wb += BepaalGebruiksfunctieOppervlakte(Ruimtegroepen[C]);
                    }
                    else if(gebruiksfunctie != GebruiksfunctieEnum.Gbfgeenvanhetvorige)
                    {
                        aantalNietWoningbouw += 1;
                        Adt_nwb += BepaalGebruiksfunctieOppervlakte(Ruimtegroepen[C]);
                    }

                    // Gemiddelde en specifieke ventilatiecapaciteit niet in woonfunctie
                    if (!TeNegerenGebruiksfuncties().Contains(gebruiksfunctie))
                    {
                        // Setpoint from Tabel13_1. Only its spread matters after the loop.
                        var setpoint = Tabel13_1.T_int_set(gebruiksfunctie);
                        if (setpoint > setpoint_max)
                        {
                            setpoint_max = setpoint;
                        }
                        if (setpoint < setpoint_min)
                        {
                            setpoint_min = setpoint;
                        }

                        // These defaults are overwritten by the out call below, which runs once
                        // per counted function. Only Verdieping is used afterwards.
                        var Woningtype = WoningtypeEnum.Onbekend;
                        var Daktype = DaktypeEnum.Onbekend;
                        var Verdieping = VerdiepingEnum.Onbekend;
                        var Geveltype = GeveltypeEnum.Onbekend;
                        var woningoppervlakte = 0.0;
                        var Atot_spec = 0.0;
                        var logieshoogte = 0.0;
                        var BouwjaarInstallatie = cInstallatieJaar;
                        VerzamelGebouwGegevensRekenzone(RekenzoneId, out Woningtype, out Verdieping, out Geveltype, out Daktype, out woningoppervlakte, out Atot_spec, out logieshoogte, out BouwjaarInstallatie);

                        // True for every floor value other than Bgg, including Onbekend.
                        var HighRise = (int)Verdieping != (int)VerdiepingEnum.Bgg;
                        // Tracks the range of specific ventilation values, used for the factor-4
                        // warning.
                        var q_g = Tabel1.q_g_spec(gebruiksfunctie, HighRise);

                        if (q_g > q_g_max)
                        {
                            q_g_max = q_g;
                        }
                        if (q_g < q_g_min)
                        {
                            q_g_min = q_g;
                        }
                    }
                }
            }

            // Passes if the zone has no dwelling functions, or only dwelling functions. Otherwise
            // it passes if the non-dwelling area is under 50 or under half the dwelling area, and
            // every function is one of the two kinds. For example, 120 dwelling and 55
            // non-dwelling passes, since 55 < 60. With 70 non-dwelling it fails.
            var controleP2_2_2 = aantalWoningbouw <= 0;
            if (!controleP2_2_2)
            {
                controleP2_2_2 = aantalGebruiksfuncties == aantalWoningbouw;
            }
            if (!controleP2_2_2)
            {
                controleP2_2_2 = (Adt_nwb < 50 || Adt_nwb < 0.5 * Adt_wb) &&
                   aantalGebruiksfuncties == aantalWoningbouw + aantalNietWoningbouw;
            }
            if (!controleP2_2_2)
            {
                var Omschrijving = "Woonfunctie / logiesfunctie niet in logiesgebouw mag niet met een andere gebruiksfunctie in 1 rekenzone";
                // The error is added here, but ok is not changed. The result reaches the return
                // value through controleP2_2_2 itself.
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Omschrijving, GeefEpgNaam(true), "Controle rekenzone", RekenzoneId, " ", " "));
            }

            // setpoint verschil
            var controleP2_2 = false;
            // Passes if the largest function covers at least 90% of the zone, or if the setpoint
            // spread is 4 K or less. For example, 185 of 200 m² is 0.925 and passes whatever the
            // setpoints. With zero or negative AgZone it stays false, so both the no-area error
            // and the setpoint error are added.
            if (AgZone > 0)
            {
                controleP2_2 = AhGroot / AgZone >= .9 || setpoint_max - setpoint_min <= 4;
            }
            else
            {
                var Omschrijving = "Rekenzone heeft geen oppervlakte";
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Omschrijving, GeefEpgNaam(true), "Controle rekenzone", RekenzoneId, " ", " "));
            }
            if (!controleP2_2)
            {
                var Omschrijving = "Het verschil in setpointtemperatuur tussen twee gebruiksfuncties in 1 rekenzone mag niet groter zijn dan 4K";
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Omschrijving, GeefEpgNaam(true), "Controle rekenzone", RekenzoneId, " ", " "));
            }

            // Specifieke ventilatiecapaciteit verschil
            if (!(q_g_max / q_g_min <= 4))
            {
                // Only a warning, so it does not affect the return value. Because the test is
                // negated, a ratio that is NaN (0 / 0) or infinite (a minimum of 0) also triggers
                // it.
                var Omschrijving = "De specifieke ventilatiecapaciteit van twee gebruiksfuncties in 1 rekenzone mag niet meer dan een factor 4 verschillen, tenzij de verblijfsgebieden in open verbinding staan met elkaar of indien over meer dan 80% van vloeroppervlak VG's in die rekenzone dezelfde ventilatiecapaciteit is vereist";
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Omschrijving, GeefEpgNaam(true), "Controle rekenzone", RekenzoneId, " ", " "));
            }

            // True only if there were no structural errors, the mixed-use check passed and the
            // setpoint check passed.
            return ok && controleP2_2_2 && controleP2_2;
        }
    }
}
