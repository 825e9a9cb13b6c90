/*
 * Builds the heating section of the export from a calculation result and holds the shared
 * translation helpers used to fill it. VulInstallatiesVerwarming creates one export system per
 * result system and first walks its generators. For each generator it sets the device kind, heat
 * pump source, supply temperature, CHP power class, monthly values and auxiliary energy. Only
 * after that loop does it derive the system's LT/HT level, copy that level back onto every
 * generator, and add distribution and pump data. Equivalence declarations found by name are
 * referenced by their list position, and that position is appended to the caller's list.
 */
using JetBrains.Annotations;
using Regelgeving;
using Regelgeving.NEN7120Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        #region Verwarming

        /// <summary>
        /// Systemen, Opwekkers and HulpenergieOpwekkers are all read by position, so index i in one
        /// lines up with index i in the export arrays. Each declaration hit appends its index to
        /// GebruikteVerklaringen without a duplicate check, so one declaration matching several
        /// generators is added several times.
        /// </summary>
        static void VulInstallatiesVerwarming([NotNull] GebouwInvoer gebouwInvoerData, [NotNull] Regelgeving.RegelgevingProjectGegevens projectGegevens, [NotNull] EPGResultaat resultaatEPG, [NotNull] ref List<int> GebruikteVerklaringen)
        {
            // Replaces any earlier array, so previous heating systems are discarded; slot i is
            // always filled from result system i.
            gebouwInvoerData.Verwarmingssystemen = new VerwarmingssystemenVerwarmingssysteem[resultaatEPG.Verwarming.Systemen.Count()];

            for (var verwarmingsysteemindex = 0; verwarmingsysteemindex < resultaatEPG.Verwarming.Systemen.Count(); verwarmingsysteemindex++)
            {
                var verwarmingsysteem = new VerwarmingssystemenVerwarmingssysteem();

                // Stored before its fields are set; later assignments still show up in the array
                // because the same object is referenced.
                gebouwInvoerData.Verwarmingssystemen[verwarmingsysteemindex] = verwarmingsysteem;
                var verwarmingsysteemEPG = resultaatEPG.Verwarming.Systemen[verwarmingsysteemindex];

                // Each flag becomes true as soon as one delivery system has the property, and both
                // stay false when there are no delivery systems; they feed the distribution
                // element after the generator loop.
                var iedereenIndBem = false;
                var iedereenIndReg = false;

                foreach (var afgifte in verwarmingsysteemEPG.Afgiftesystemen)
                {
                    iedereenIndBem |= afgifte.IndividueelBemeterd;
                    iedereenIndReg |= afgifte.IndividueleRegeling;
                }

                // The system id comes from the result's own Index, while generator ids below are
                // their position within this system, starting at "0".
                verwarmingsysteem.id = verwarmingsysteemEPG.Index.ToString();
                verwarmingsysteem.Omschrijving = verwarmingsysteemEPG.Naam;
                verwarmingsysteem.Individueel = verwarmingsysteemEPG.Individueel;
                verwarmingsysteem.EnergiefractieNietPrefObvAantToest = false;

                // Starts true and is narrowed by each generator, so a system without generators
                // ends up as LT.
                var heeftLTOpwekking = true;

                verwarmingsysteem.Warmteopwekkers = new VerwarmingssystemenVerwarmingssysteemWarmteopwekker[verwarmingsysteemEPG.Opwekkers.Count()];

                // Counted over all generators and written as text to the system-level auxiliary
                // energy element at the end.
                var aantalAanwezigWaakvlam = 0;

                for (var opwekkerIndex = 0; opwekkerIndex < verwarmingsysteemEPG.Opwekkers.Count(); opwekkerIndex++)
                {
                    var opwekkerEPG = verwarmingsysteemEPG.Opwekkers[opwekkerIndex];
                    if (opwekkerEPG.Waakvlam)
                        aantalAanwezigWaakvlam++;

                    var opwekker = new VerwarmingssystemenVerwarmingssysteemWarmteopwekker();

                    verwarmingsysteem.Warmteopwekkers[opwekkerIndex] = opwekker;

                    opwekker.id = opwekkerIndex.ToString();
                    opwekker.Omschrijving = opwekkerEPG.Naam;
                    // Unlisted carriers, including Geen, come back as warmtenet from
                    // VertaalEnergiedrager.
                    opwekker.Energiedrager = VertaalEnergiedrager(opwekkerEPG.Energiedrager);

                    var soortT = new VerwarmingssystemenVerwarmingssysteemWarmteopwekkerSoortToestel();
                    // is dit een "verklaring"?
                    var verklaringIndex = HeeftVerklaring(projectGegevens.Gelijkwaardigheidsverklaringen, opwekkerEPG.Naam, "verwarmingopwekker");
                    if (verklaringIndex >= 0)
                    {
                        // dit is een verklaring
                        soortT.Value = VerwarmingstoestelEnumeration.verklaring;
                        soortT.kwaliteitsverklaring = verklaringIndex.ToString();
                        GebruikteVerklaringen.Add(verklaringIndex);
                    }
                    else
                    {
                        // The device kind depends first on the system type, then for two system
                        // types on the generator type. Example: under an afvoeropwekker system,
                        // Satelliet gives kind warmtepomp with subtype WaterWater, while
                        // Warmtenetwerk replaces the kind with collectieveWarmtelevering and sets
                        // no subtype.
                        switch (verwarmingsysteemEPG.SysteemType)
                        {
                            // Generator types without a case keep warmtepomp and get no subtype.
                            case VerwarmingssysteemEnum.VerwarmingMetAfvoeropwekker:
                                soortT.Value = VerwarmingstoestelEnumeration.warmtepomp;
                                switch (opwekkerEPG.ToestelType)
                                {
                                    case VerwarmingstoestelEnum.LokaleOpwekker:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.LokaleOpwekker;
                                        break;
                                    case VerwarmingstoestelEnum.LuchtLucht:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.LuchtLucht;
                                        break;
                                    case VerwarmingstoestelEnum.LuchtWater:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.LuchtWater;
                                        break;
                                    case VerwarmingstoestelEnum.Satelliet:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.WaterWater;
                                        break;
                                    case VerwarmingstoestelEnum.Kascascade:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.KasCascade;
                                        break;
                                    case VerwarmingstoestelEnum.Warmtenetwerk:
                                        soortT.Value = VerwarmingstoestelEnumeration.collectieveWarmtelevering;
                                        break;
                                    case VerwarmingstoestelEnum.Elektrisch:
                                        soortT.Value = VerwarmingstoestelEnumeration.elektrischeWarmtepomp;
                                        break;
                                    case VerwarmingstoestelEnum.Accumulatiekachel:
                                        soortT.Value = VerwarmingstoestelEnumeration.accumulatieElektrisch;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            // The generator type is not consulted here; every generator in such a
                            // system gets warmtenetwerk.
                            case VerwarmingssysteemEnum.WarmtenetMetInregelStation:
                                soortT.Value = VerwarmingstoestelEnumeration.warmtenetwerk;
                                break;
                            // Same structure as the afvoeropwekker branch, but the starting kind
                            // is aardgas and Warmtenetwerk maps to externeWarmtelevering instead
                            // of collectieveWarmtelevering.
                            case VerwarmingssysteemEnum.WaterverwarmingMetCentralestookplaats:
                                soortT.Value = VerwarmingstoestelEnumeration.aardgas;
                                switch (opwekkerEPG.ToestelType)
                                {
                                    case VerwarmingstoestelEnum.LokaleOpwekker:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.LokaleOpwekker;
                                        break;
                                    case VerwarmingstoestelEnum.LuchtLucht:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.LuchtLucht;
                                        break;
                                    case VerwarmingstoestelEnum.LuchtWater:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.LuchtWater;
                                        break;
                                    case VerwarmingstoestelEnum.Satelliet:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.WaterWater;
                                        break;
                                    case VerwarmingstoestelEnum.Kascascade:
                                        opwekker.SubtypeToestel = SubtypeVerwarmingstoestelEnumeration.KasCascade;
                                        break;
                                    case VerwarmingstoestelEnum.Warmtenetwerk:
                                        soortT.Value = VerwarmingstoestelEnumeration.externeWarmtelevering;
                                        break;
                                    case VerwarmingstoestelEnum.Elektrisch:
                                        soortT.Value = VerwarmingstoestelEnumeration.elektrischeWarmtepomp;
                                        break;
                                    case VerwarmingstoestelEnum.Accumulatiekachel:
                                        soortT.Value = VerwarmingstoestelEnumeration.accumulatieElektrisch;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            // The remaining system types fix the kind regardless of generator; a
                            // system type with no case leaves soortT.Value at its default.
                            case VerwarmingssysteemEnum.Lokaalverwarmingsunit:
                                soortT.Value = VerwarmingstoestelEnumeration.kolenstoofBrander;
                                break;
                            case VerwarmingssysteemEnum.Elektrischekachel:
                                soortT.Value = VerwarmingstoestelEnumeration.elektrisch;
                                break;
                            case VerwarmingssysteemEnum.AirConditioning:
                                soortT.Value = VerwarmingstoestelEnumeration.airco;
                                break;
                            case VerwarmingssysteemEnum.Onbekend:
                                soortT.Value = VerwarmingstoestelEnumeration.onbekend;
                                break;
                            default:
                                break;
                        }
                    }
                    opwekker.SoortToestel = soortT;
                    // Defaults to inside; only a result value that is present overrides it, so a
                    // null BinnenEPCschil counts as inside.
                    opwekker.Binnen = true;

                    if (opwekkerEPG.BinnenEPCschil.HasValue)
                    {
                        opwekker.Binnen = opwekkerEPG.BinnenEPCschil.Value;
                    }

                    // Only Elektrisch and Accumulatiekachel generators have their source
                    // translated; every other generator, and any source without a case, keeps this
                    // default.
                    opwekker.BronWarmtepomp = BronWarmtepompEnumeration.eigeenSysteem;

                    if (opwekkerEPG.ToestelType == VerwarmingstoestelEnum.Elektrisch ||
                        opwekkerEPG.ToestelType == VerwarmingstoestelEnum.Accumulatiekachel)
                    {
                        switch (opwekkerEPG.WarmtepompBron)
                        {
                            case WarmtepompTypeEnum.ExternVanutiteBebouwing:
                                opwekker.BronWarmtepomp = BronWarmtepompEnumeration.eigenPand;
                                break;
                            case WarmtepompTypeEnum.Grondwater:
                                opwekker.BronWarmtepomp = BronWarmtepompEnumeration.grondwater;
                                break;
                            case WarmtepompTypeEnum.Oppervlaktewater:
                                opwekker.BronWarmtepomp = BronWarmtepompEnumeration.oppervlaktewater;
                                break;
                            case WarmtepompTypeEnum.Bodemlus:
                                opwekker.BronWarmtepomp = BronWarmtepompEnumeration.bodemlus;
                                break;
                            case WarmtepompTypeEnum.Buitenlucht:
                                opwekker.BronWarmtepomp = BronWarmtepompEnumeration.buitenlucht;
                                break;
                            default:
                                break;
                        }

                    }

                    // The flag as it stood before this generator is kept so the free-text branch
                    // below can recompute it without this generator's first verdict.
                    var ltVoorOpwekker = heeftLTOpwekking;
                    // A null supply temperature or text without "lt" (case-insensitive) clears the
                    // flag for the whole system. Example: generators with "LT" then "HT" leave it
                    // true, then false, so the system ends as HT.
                    heeftLTOpwekking &= opwekkerEPG.Aanvoertemperatuur != null && opwekkerEPG.Aanvoertemperatuur.ToLower().Contains("lt");

                    // "0" stays for null or blank text and for any text containing "lt" or "ht";
                    // only other free text produces a number.
                    opwekker.AanvoertempWarmtepomp = "0";
                    if (!string.IsNullOrWhiteSpace(opwekkerEPG.Aanvoertemperatuur))
                    {
                        if (!opwekkerEPG.Aanvoertemperatuur.ToLower().Contains("lt") &&
                            !opwekkerEPG.Aanvoertemperatuur.ToLower().Contains("ht"))
                        {
                            // For free-text temperatures without "lt" or "ht", this assignment
                            // combines the value accumulated from earlier generators with this
                            // text. A text containing "<= 70" gives HT, and any other text keeps
                            // the accumulated value.
                            heeftLTOpwekking = ltVoorOpwekker && !opwekkerEPG.Aanvoertemperatuur.ToLower().Contains("<= 70");
                            opwekker.AanvoertempWarmtepomp = "71";

                            // Bounds are tested from 70 downward and the first match wins: "<= 70"
                            // gives "69", "<= 55" gives "54", "<= 45" gives "45", and text
                            // matching none of them keeps "71".
                            if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 70"))
                                opwekker.AanvoertempWarmtepomp = "69";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 65"))
                                opwekker.AanvoertempWarmtepomp = "64";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 60"))
                                opwekker.AanvoertempWarmtepomp = "59";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 55"))
                                opwekker.AanvoertempWarmtepomp = "54";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 50"))
                                opwekker.AanvoertempWarmtepomp = "49";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 45"))
                                opwekker.AanvoertempWarmtepomp = "45";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 40"))
                                opwekker.AanvoertempWarmtepomp = "39";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 35"))
                                opwekker.AanvoertempWarmtepomp = "34";
                            else if (opwekkerEPG.Aanvoertemperatuur.Contains("<= 30"))
                                opwekker.AanvoertempWarmtepomp = "29";
                        }
                    }
                    // The regeneration flags and Csource are fixed values, not taken from the
                    // result.
                    opwekker.VoldoetAanT1414 = opwekkerEPG.Warmtepompkeur;
                    opwekker.DoubletRegeneratie = false;
                    opwekker.BodemRegeneratie = false;
                    opwekker.Csource = 1;
                    // The class starts as onbekend, and power of zero or less keeps it. Example:
                    // 1.5 gives kleiner3H1RE with HReLabel and kleiner2 without; 150 gives
                    // kleiner200; 800 gives kleiner1MW; anything above 25000000 stays onbekend.
                    opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.onbekend;
                    if (opwekkerEPG.ElektrVermogenWKK > 0)
                    {
                        if (opwekkerEPG.ElektrVermogenWKK <= 2)
                        {
                            if (opwekkerEPG.HReLabel)
                            {
                                opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.kleiner3H1RE;
                            }
                            else
                            {
                                opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.kleiner2;
                            }
                        }
                        else if (opwekkerEPG.ElektrVermogenWKK <= 20)
                        {
                            opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.kleiner20;
                        }
                        else if (opwekkerEPG.ElektrVermogenWKK <= 60)
                        {
                            opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.kleiner60;
                        }
                        else if (opwekkerEPG.ElektrVermogenWKK <= 200)
                        {
                            opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.kleiner200;
                        }
                        else if (opwekkerEPG.ElektrVermogenWKK <= 500)
                        {
                            opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.groter500Gelijk500;
                        }
                        else if (opwekkerEPG.ElektrVermogenWKK <= 1000)
                        {
                            opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.kleiner1MW;
                        }
                        else if (opwekkerEPG.ElektrVermogenWKK <= 25000000)
                        {
                            opwekker.ElektrVermogenWKK = ElektrischVermogenEnumeration.eenAPris;
                        }
                    }

                    opwekker.BouwjaarWKKNa2006 = opwekkerEPG.BouwjaarWKKNa2006;
                    // This reads the system's Temperatuurniveau inside the generator loop, so the
                    // value seen here is whatever the system holds at this point. WKK_LT is set
                    // again once the system-level level is assigned after all generators.
                    opwekker.WKK_LT = verwarmingsysteem.Temperatuurniveau == TemperatuurniveauEnumeration.LT;

                    opwekker.eHchpTh = opwekkerEPG.eHchpTh;
                    opwekker.eHchpEl = opwekkerEPG.eHchpEl;

                    opwekker.PHgen = opwekkerEPG.PHgen;
                    opwekker.PHgenForfaitair = opwekkerEPG.PHgenForfaitair;
                    opwekker.BetaHgen = opwekkerEPG.BetaHgen;
                    // Monthly strings are written with two decimals for the energy fraction and
                    // three for the efficiency.
                    opwekker.FHGen = MaakMaandwaardenStr(opwekkerEPG.Energiefractie, 2);
                    opwekker.nHGen = MaakMaandwaardenStr(opwekkerEPG.Opwekkingsrendement, 3);

                    // The auxiliary-energy list is read at the generator's own position, so it
                    // must hold at least as many entries as Opwekkers or this index throws.
                    var hulpenergieEPground = verwarmingsysteemEPG.HulpenergieOpwekkers[opwekkerIndex];

                    opwekker.Hulpenergie = new VerwarmingssystemenVerwarmingssysteemWarmteopwekkerHulpenergie();

                    opwekker.Hulpenergie.WHAuxGen = MaakMaandwaardenStr(hulpenergieEPground.W_H_aux_gen, 2);

                    // The characteristic-loss method is used only when all four of A, B, C and
                    // B_nom are strictly positive. If any one is zero or negative, the database
                    // method below is used.
                    if (hulpenergieEPground.A > 0 && hulpenergieEPground.B > 0 && hulpenergieEPground.C > 0 && hulpenergieEPground.B_nom > 0)
                    {
                        // A separate lookup with type "verwarminghulpenergie" under the same
                        // generator name; it only adds a reference and does not change the method
                        // chosen.
                        var ind = HeeftVerklaring(projectGegevens.Gelijkwaardigheidsverklaringen, opwekkerEPG.Naam, "verwarminghulpenergie");
                        if (ind >= 0)
                        {
                            opwekker.Hulpenergie.kwaliteitsverklaring = ind.ToString();
                            GebruikteVerklaringen.Add(ind);
                        }
                        opwekker.Hulpenergie.BerekeningswijzeHulpenergieVerwarming = BerekeningswijzeHulpenergieVerwarmingEnumeration.karakteristiekeverlies;

                        // ItemsElementName and Items are parallel arrays for an XmlSerializer
                        // choice: entry i names the element written for value i, so both need the
                        // same length and order. m_min is written as the fixed text "1", not from
                        // the result.
                        opwekker.Hulpenergie.ItemsElementName = new ItemsChoiceType[5];
                        opwekker.Hulpenergie.Items = new object[5];
                        opwekker.Hulpenergie.ItemsElementName[0] = ItemsChoiceType.A;
                        opwekker.Hulpenergie.Items[0] = hulpenergieEPground.A;
                        opwekker.Hulpenergie.ItemsElementName[1] = ItemsChoiceType.B;
                        opwekker.Hulpenergie.Items[1] = hulpenergieEPground.B;
                        opwekker.Hulpenergie.ItemsElementName[2] = ItemsChoiceType.C;
                        opwekker.Hulpenergie.Items[2] = hulpenergieEPground.C;
                        opwekker.Hulpenergie.ItemsElementName[3] = ItemsChoiceType.m_min;
                        opwekker.Hulpenergie.Items[3] = "1";
                        opwekker.Hulpenergie.ItemsElementName[4] = ItemsChoiceType.B_nom;
                        opwekker.Hulpenergie.Items[4] = hulpenergieEPground.B_nom;
                    }
                    else
                    {
                        // The database method writes four fields, with m_Min taken from the result
                        // record.
                        opwekker.Hulpenergie.BerekeningswijzeHulpenergieVerwarming = BerekeningswijzeHulpenergieVerwarmingEnumeration.database;
                        opwekker.Hulpenergie.ItemsElementName = new ItemsChoiceType[4];
                        opwekker.Hulpenergie.Items = new object[4];
                        opwekker.Hulpenergie.ItemsElementName[0] = ItemsChoiceType.m_Min;
                        opwekker.Hulpenergie.Items[0] = hulpenergieEPground.m_Min;
                        opwekker.Hulpenergie.ItemsElementName[1] = ItemsChoiceType.P_H_aux_gen_E;
                        opwekker.Hulpenergie.Items[1] = hulpenergieEPground.P_H_aux_gen_E;
                        opwekker.Hulpenergie.ItemsElementName[2] = ItemsChoiceType.P_H_aux_gen_spec;
                        opwekker.Hulpenergie.Items[2] = hulpenergieEPground.P_H_aux_gen_spec;
                        opwekker.Hulpenergie.ItemsElementName[3] = ItemsChoiceType.f_H_gen_ctr;
                        opwekker.Hulpenergie.Items[3] = hulpenergieEPground.f_H_gen_ctr;

                    }
                }

                // Runs only after every generator has updated the flag; LT requires all generators
                // to have passed.
                verwarmingsysteem.Temperatuurniveau = heeftLTOpwekking ? TemperatuurniveauEnumeration.LT : TemperatuurniveauEnumeration.HT;
                // Every generator gets the same flag, overwriting the value set inside the loop,
                // so this must stay after the level is assigned.
                foreach (var wo in verwarmingsysteem.Warmteopwekkers)
                    wo.WKK_LT = verwarmingsysteem.Temperatuurniveau == TemperatuurniveauEnumeration.LT;
                verwarmingsysteem.Warmtedistributie = new VerwarmingssystemenVerwarmingssysteemWarmtedistributie();
                // Fixed defaults for the distribution element, independent of the result.
                verwarmingsysteem.Warmtedistributie.ExtDistrForfaitair = true;
                verwarmingsysteem.Warmtedistributie.GebouwgebondenWarmte = false;
                verwarmingsysteem.Warmtedistributie.IndividueleBemetering = iedereenIndBem;
                verwarmingsysteem.Warmtedistributie.IndividueleRegeling = iedereenIndReg;
                verwarmingsysteem.Warmtedistributie.Koelmiddel = false;
                verwarmingsysteem.Warmtedistributie.Leidingdelen = new VerwarmingssystemenVerwarmingssysteemWarmtedistributieLeidingdeel[] { }; // Deze data komt niet uit de geometrie

                // Only a system with exactly one distribution system gets pipe and duct flags.
                // With none or several, only the fixed defaults above apply. Naam and Uitvoering
                // must be non-null here because ToLower is called on them.
                if (verwarmingsysteemEPG.Distributiesystemen.Count == 1)
                {
                    var distributiesysteem = verwarmingsysteemEPG.Distributiesystemen[0];

                    // Both texts are lowercased, but names are still compared exactly, including
                    // the "ï"; a name matching none of the cases sets nothing in the first block.
                    var naamd = distributiesysteem.Naam.ToLower();
                    var uitv = distributiesysteem.Uitvoering.ToLower();

                    // Any positive internal buffer tank efficiency marks the buffer tank flag
                    // true; zero or less marks it false.
                    verwarmingsysteem.Warmtedistributie.BuffervatBuitenVerwRuimte = distributiesysteem.RendementInternBuffervat > 0;

                    // The name block runs first and the implementation block after it can
                    // overwrite the same flags. Example: "leidingen langs gevels" with
                    // implementation "geïsoleerde leidingen ..." ends with GeisoleerdeLeidingen
                    // true.
                    if (naamd == "leidingen langs gevels")
                    {
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingen = false;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenBinnenOnverwRuimte = false;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenKruipruimte = false;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenBinnenOnverwRuimte = false;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenKruipruimte = false;
                    }
                    else if (naamd == "ongeïsoleerde verdeler/verzamelaar")
                    {
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeVerdelerVerzamelaar = true;
                    }
                    else if (naamd == "verdeler/verzamelaar")
                    {
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeVerdelerVerzamelaar = false;
                    }
                    else if (naamd == "centrale inblaas")
                    {
                        verwarmingsysteem.Warmtedistributie.InblGevelGeisoleerdeKanalen = false;
                        verwarmingsysteem.Warmtedistributie.InblGevelOngeisoleerdeKanalen = false;
                    }
                    else if (naamd == "gevel inblaas")
                    {
                        // Only the exact text "geïsoleerde luchtkanalen" counts as insulated; any
                        // other implementation for "gevel inblaas" marks the ducts as uninsulated.
                        if (uitv == "geïsoleerde luchtkanalen")
                        {
                            verwarmingsysteem.Warmtedistributie.InblGevelGeisoleerdeKanalen = true;
                            verwarmingsysteem.Warmtedistributie.InblGevelOngeisoleerdeKanalen = false;
                        }
                        else
                        {
                            verwarmingsysteem.Warmtedistributie.InblGevelGeisoleerdeKanalen = false;
                            verwarmingsysteem.Warmtedistributie.InblGevelOngeisoleerdeKanalen = true;
                        }
                    }

                    // An exact match clears the four location flags but leaves
                    // GeisoleerdeLeidingen as the name block set it.
                    if (uitv == "leidingen in verwarmde ruimte")
                    {
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenBinnenOnverwRuimte = false;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenKruipruimte = false;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenBinnenOnverwRuimte = false;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenKruipruimte = false;
                    }
                    else if (uitv.Contains("ongeïsoleerde leidingen"))
                    {
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingen = false;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenBinnenOnverwRuimte = false;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenKruipruimte = false;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenBinnenOnverwRuimte = true;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenKruipruimte = true;
                    }
                    else if (uitv.Contains("geïsoleerde leidingen") || uitv.Contains("luchtkanalen"))
                    {
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingen = true;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenBinnenOnverwRuimte = true;
                        verwarmingsysteem.Warmtedistributie.GeisoleerdeLeidingenKruipruimte = true;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenBinnenOnverwRuimte = false;
                        verwarmingsysteem.Warmtedistributie.OngeisoleerdeLeidingenKruipruimte = false;
                    }
                }
                
                verwarmingsysteem.Hulpenergie = new VerwarmingssystemenVerwarmingssysteemHulpenergie();

                // The number of generators with a pilot flame, written as text.
                verwarmingsysteem.Hulpenergie.AantalToestMetWaakvlam= aantalAanwezigWaakvlam.ToString();
                verwarmingsysteem.Hulpenergie.AanvCircPompAanwezig = verwarmingsysteemEPG.AanvullendeCirculatiePomp;
                verwarmingsysteem.Hulpenergie.HoofdCircPompAanwezig = verwarmingsysteemEPG.HoofdCirculatiePomp;
                // With a Specified flag of false, XmlSerializer leaves the matching element out,
                // so these zero values are not written.
                verwarmingsysteem.Hulpenergie.PHauxPuAd = 0;
                verwarmingsysteem.Hulpenergie.PHauxPuAdSpecified = false;
                verwarmingsysteem.Hulpenergie.PHauxPuHd = 0;
                verwarmingsysteem.Hulpenergie.PHauxPuHdSpecified = false;
                // The pump control settings are copied unchanged from the result system.
                verwarmingsysteem.Hulpenergie.PompRegelingAanvCircPomp = verwarmingsysteemEPG.PompRegelingAanvullendePomp;
                verwarmingsysteem.Hulpenergie.PompRegelingHoofdCircPomp = verwarmingsysteemEPG.PompRegelingHoofdPomp;
            }
        }

        #endregion
        #region Algemene functies
        /// <summary>
        /// Horecafunctie and BijeenkomstfunctieRestaurant both map to horecafunctie.
        /// OverigeGebruiksfunctie and any value without a case map to overig.
        /// </summary>
        static GebruiksfunctieEnumeration VertaalGebruiksfunctie(GebruiksfunctieEnum gebruiksfunctieEnum)
        {
            GebruiksfunctieEnumeration gf = GebruiksfunctieEnumeration.overig;
            switch (gebruiksfunctieEnum)
            {
                case GebruiksfunctieEnum.Kantoorfunctie:
                    gf = GebruiksfunctieEnumeration.kantoorfunctie;
                    break;
                case GebruiksfunctieEnum.Logiesfunctie:
                    gf = GebruiksfunctieEnumeration.logiesfunctie;
                    break;
                case GebruiksfunctieEnum.Celfunctie:
                    gf = GebruiksfunctieEnumeration.celfunctie;
                    break;
                case GebruiksfunctieEnum.Samenkomstfunctie:
                    gf = GebruiksfunctieEnumeration.samenkomstfunctie;
                    break;
                case GebruiksfunctieEnum.Sportfunctie:
                    gf = GebruiksfunctieEnumeration.sportfunctie;
                    break;
                case GebruiksfunctieEnum.Gezondheidsfunctie:
                    gf = GebruiksfunctieEnumeration.gezondheidsfunctie;
                    break;
                case GebruiksfunctieEnum.Industriefunctie:
                    gf = GebruiksfunctieEnumeration.industriefunctie;
                    break;
                case GebruiksfunctieEnum.Onderwijsfunctie:
                    gf = GebruiksfunctieEnumeration.onderwijsfunctie;
                    break;
                case GebruiksfunctieEnum.BijeenkomstfunctieKinderdagverblijf:
                    gf = GebruiksfunctieEnumeration.kinderdagverblijffunctie;
                    break;
                case GebruiksfunctieEnum.Bijeenkomstfunctie:
                    gf = GebruiksfunctieEnumeration.bijeenkomstfunctie;
                    break;
                case GebruiksfunctieEnum.Horecafunctie:
                    gf = GebruiksfunctieEnumeration.horecafunctie;
                    break;
                case GebruiksfunctieEnum.BijeenkomstfunctieRestaurant:
                    gf = GebruiksfunctieEnumeration.horecafunctie;
                    break;
                case GebruiksfunctieEnum.WinkelfunctieHyperMarket:
                    gf = GebruiksfunctieEnumeration.hypermarketFunctie;
                    break;
                case GebruiksfunctieEnum.WinkelfunctieSupermarkt:
                    gf = GebruiksfunctieEnumeration.supermarktfunctie;
                    break;
                case GebruiksfunctieEnum.WinkelfunctieDetailhandel:
                    gf = GebruiksfunctieEnumeration.winkelfunctie;
                    break;
                case GebruiksfunctieEnum.OverigeGebruiksfunctie:
                    gf = GebruiksfunctieEnumeration.overig;
                    break;
                case GebruiksfunctieEnum.BijeenkomstfunctieHotel:
                    gf = GebruiksfunctieEnumeration.hotelfunctie;
                    break;
                default:
                    gf = GebruiksfunctieEnumeration.overig;
                    break;
            }
            return gf;
        }

        /// <summary>
        /// Multikristallijn maps to Polykristallijn, and so does any value without a case; the
        /// result is wrapped in a new element object through Value.
        /// </summary>
        static ZonneEnergiesystemenZonneEnergiesysteemPaneeltype VertaalCeltype(ZonnestroompaneelCelTypeEnum CelType)
        {
            PaneeltypeEnum celtype;
            switch (CelType)
            {
                case ZonnestroompaneelCelTypeEnum.Amorf:
                    celtype = PaneeltypeEnum.Amorf;
                    break;
                case ZonnestroompaneelCelTypeEnum.Multikristallijn:
                    celtype = PaneeltypeEnum.Polykristallijn;
                    break;
                case ZonnestroompaneelCelTypeEnum.Monokristallijn:
                    celtype = PaneeltypeEnum.Monokristallijn;
                    break;
                case ZonnestroompaneelCelTypeEnum.UltraZuid:
                    celtype = PaneeltypeEnum.UltraZuid;
                    break;
                case ZonnestroompaneelCelTypeEnum.BIPV:
                    celtype = PaneeltypeEnum.BIPV;
                    break;
                case ZonnestroompaneelCelTypeEnum.BIPVUltraZuid:
                    celtype = PaneeltypeEnum.BIPVUltraZuid;
                    break;
                default:
                    celtype = PaneeltypeEnum.Polykristallijn;
                    break;
            }
            return new ZonneEnergiesystemenZonneEnergiesysteemPaneeltype { Value = celtype };
        }
        /// <summary>
        /// Any value without a case is treated as GeenBIPV.
        /// </summary>
        static ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype VertaalBouwintegratietype(BouwintegratieZonnestroompanelenEnum bouwintegratieZonnestroompanelenEnum)
        {
            BouwintegratietypeEnumeration bouwintegratietypeEnumeration;
            switch (bouwintegratieZonnestroompanelenEnum)
            {
                case BouwintegratieZonnestroompanelenEnum.GeenBIPV:
                    bouwintegratietypeEnumeration = BouwintegratietypeEnumeration.GeenBIPV;
                    break;
                case BouwintegratieZonnestroompanelenEnum.DakBIPV:
                    bouwintegratietypeEnumeration = BouwintegratietypeEnumeration.DakBIPV;
                    break;
                case BouwintegratieZonnestroompanelenEnum.GevelBIPV:
                    bouwintegratietypeEnumeration = BouwintegratietypeEnumeration.GevelBIPV;
                    break;
                default:
                    bouwintegratietypeEnumeration = BouwintegratietypeEnumeration.GeenBIPV;
                    break;
            }
            return new ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype { Value = bouwintegratietypeEnumeration };
        }

        /// <summary>
        /// Any value without a case falls back to N, the same as Noord.
        /// </summary>
        static OrientatieEnumeration VertaalOrientatie(OrientatieEnum BCBOrientatie)
        {
            OrientatieEnumeration orientatie;
            switch (BCBOrientatie)
            {
                case OrientatieEnum.Noord:
                    orientatie = OrientatieEnumeration.N;
                    break;
                case OrientatieEnum.NoordOost:
                    orientatie = OrientatieEnumeration.NO;
                    break;
                case OrientatieEnum.NoordWest:
                    orientatie = OrientatieEnumeration.NW;
                    break;
                case OrientatieEnum.Oost:
                    orientatie = OrientatieEnumeration.O;
                    break;
                case OrientatieEnum.Zuid:
                    orientatie = OrientatieEnumeration.Z;
                    break;
                case OrientatieEnum.ZuidOost:
                    orientatie = OrientatieEnumeration.ZO;
                    break;
                case OrientatieEnum.ZuidWest:
                    orientatie = OrientatieEnumeration.ZW;
                    break;
                case OrientatieEnum.West:
                    orientatie = OrientatieEnumeration.W;
                    break;
                default:
                    orientatie = OrientatieEnumeration.N;
                    break;
            }
            return orientatie;
        }

        /// <summary>
        /// Translates the internal energy carrier into the schema value. Both electricity variants
        /// map to one value, and so do both heat-delivery variants, and gas and LPG.
        /// </summary>
        static EnergiedragerEnumeration VertaalEnergiedrager(EnergiedragerEnum EnergiedragerEPG)
        {
            // This initial value is what Geen and any carrier without a case return; it differs
            // from warmtenetwerk, which the two heat-delivery carriers get.
            EnergiedragerEnumeration ed = EnergiedragerEnumeration.warmtenet;
            switch (EnergiedragerEPG)
            {
                case EnergiedragerEnum.Gas:
                    ed = EnergiedragerEnumeration.aardgas;
                    break;
                case EnergiedragerEnum.Elektriciteit:
                case EnergiedragerEnum.HoogwaardigeElektriciteit:
                    ed = EnergiedragerEnumeration.elektriciteit;
                    break;
                case EnergiedragerEnum.ExterneWarmteLevering:
                case EnergiedragerEnum.HoogwaardigeWarmtelevering:
                    ed = EnergiedragerEnumeration.warmtenetwerk;
                    break;
                case EnergiedragerEnum.Bio_LPG:
                    ed = EnergiedragerEnumeration.groen_gas;
                    break;
                case EnergiedragerEnum.LPG:
                    ed = EnergiedragerEnumeration.aardgas;
                    break;
                case EnergiedragerEnum.Stookolie:
                    ed = EnergiedragerEnumeration.gasolie;
                    break;
                case EnergiedragerEnum.Biomassa:
                    ed = EnergiedragerEnumeration.biomassa;
                    break;
                case EnergiedragerEnum.Bio_olie:
                    ed = EnergiedragerEnumeration.bio_olie;
                    break;
                case EnergiedragerEnum.Geen:
                    break;
            }

            return ed;
        }

        /// <summary>
        /// The loop runs from 0 to 12 inclusive, so the single value is written 13 times. That
        /// matches the 13 tokens of the array overload: a total plus twelve months.
        /// </summary>
        static string MaakMaandwaardenStr(double Waarde, int AantalDecimalen)
        {
            var str = string.Empty;
            for (var i = 0; i <= 12; i++)
            {
                // The space is skipped only while the string is still empty, so no separator comes
                // before the first token.
                if (!string.IsNullOrEmpty(str))
                {
                    str += @" ";
                }
                str += MaakStringVanDouble(Waarde, AantalDecimalen);
            }
            return str;
        }

        /// <summary>
        /// Writes the sum of the values first, then the twelve monthly values. Example: twelve
        /// values of 1 give the formatted 12 followed by twelve formatted 1s. An array with any
        /// other length gives an empty string, and a null array throws on Count().
        /// </summary>
        static string MaakMaandwaardenStr(double[] Waardes, int AantalDecimalen)
        {
            var str = string.Empty;
            if (Waardes.Count() == 12)
            {
                str = MaakStringVanDouble(Waardes.Sum(), AantalDecimalen);
                for (var i = 0; i < 12; i++)
                {
                    // str already holds the total here, so each monthly value is preceded by a
                    // space.
                    if (!string.IsNullOrEmpty(str))
                    {
                        str += @" ";
                    }
                    str += MaakStringVanDouble(Waardes[i], AantalDecimalen);
                }
            }
            return str;
        }

        /// <summary>
        /// Returns the position of the first declaration whose ObjectNaam and VerklaringType equal
        /// the given texts, compared case-sensitively with ==. Returns -1 for a null list or no
        /// match. Callers write this position as the quality reference and append it to their used
        /// list.
        /// </summary>
        static int HeeftVerklaring(List<Gelijkwaardigheidsverklaring> Verklaringen, string ObjectNaam, string TypeVerklaring)
        {
            var ind = -1;
            if (Verklaringen != null)
            {
                // The ind < 0 condition ends the loop at the first hit, so when entries are
                // duplicated the earliest one wins.
                for (var i = 0; ind < 0 && i < Verklaringen.Count; i++)
                {
                    if (Verklaringen[i].ObjectNaam == ObjectNaam && Verklaringen[i].VerklaringType == TypeVerklaring)
                    {
                        ind = i;
                    }
                }
            }
            return ind;
        }


        #endregion

    }
}
