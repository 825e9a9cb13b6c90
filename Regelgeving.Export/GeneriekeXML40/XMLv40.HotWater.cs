/*
 * Converts the hot water systems of an NTA 8800 building model into the tap water section of the
 * generic XML export. FillHotWaterInstallations walks every climate zone and each hot water system
 * in it, and writes one tap water system entry per system into the building input. Each entry gets
 * heaters, distribution, outlets, shower heat recovery and storage vessels. The private Translate
 * and Determine helpers turn model enums and measured values into export enums, mostly by fixed
 * ordered comparisons with a default value. Heater certificates are collected in the caller's
 * shared UsedCertificates list. Calculation zones are mapped to system ids in mZoneHotWaterSystem.
 */
using Regelgeving.Common.Data;
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {
        /// <summary>
        /// Fills BuildingInputData.Tapwatersystemen with one entry per hot water system. The array
        /// is replaced on each call. Certificates found on heaters are looked up in or added to
        /// UsedCertificates, so a code shared by several heaters ends up as one certificate with
        /// one id. Calculation zones of each climate zone are also recorded in mZoneHotWaterSystem
        /// under their system's id.
        /// </summary>
        internal static void FillHotWaterInstallations(GebouwInvoer BuildingInputData, NTA8800Data.NTA8800Building NTA, ref List<BCRGCertificate> UsedCertificates)
        {
            // This flag is declared once for the whole export, outside both loops. It is reset for
            // each system, set when any heater of that system uses an indirect storage vessel, and
            // read when that system's storage heating method is chosen.
            Boolean Indirect = false;
            // The array size is the total number of systems over all climate zones. The nested
            // loops below visit the same collections in the same order, so the index i stays
            // within the array and fills every slot.
            Int32 hotwatersystemcount = NTA.ClimateZones.Sum(c => c.HotWaterInput.Count());
            Int32 i = 0;
            // Replaces any earlier tap water array on the building input with a fresh one of
            // exactly hotwatersystemcount slots.
            BuildingInputData.Tapwatersystemen = new TapwatersystemenTapwatersysteem[hotwatersystemcount];
            foreach (NTA8800Data.ClimateZone z in NTA.ClimateZones)
            {
                foreach (NTA8800Data.HotWaterSystem d in z.HotWaterInput)
                {
                    // Cleared per system so an indirect heater in one system never changes the
                    // storage heating method of the next system.
                    Indirect = false;
                    BuildingInputData.Tapwatersystemen[i] = new TapwatersystemenTapwatersysteem();
                    // System ids start at 20 and follow the overall position across all climate
                    // zones. For example, the third system overall (i = 2) gets id "22". The same
                    // number is stored for the zones below.
                    BuildingInputData.Tapwatersystemen[i].id = $"{i + 20}";

                    // Every calculation zone of the climate zone is linked to a system, but only
                    // the first system that reaches a zone keeps it. With two systems in one
                    // climate zone, all its zones map to the first system's id, such as 20 and not
                    // 21.
                    foreach (var c in z.CalculationZones)
                    {
                        if (!mZoneHotWaterSystem.ContainsKey(c.ZoneId))
                            mZoneHotWaterSystem[c.ZoneId] = (UInt32)(i + 20);
                    }

                    BuildingInputData.Tapwatersystemen[i].Omschrijving = d.Description;
                    // The collective flag is the negation of the model's individual-installation
                    // flag.
                    BuildingInputData.Tapwatersystemen[i].Collectief = !d.IndividualInstallation;
                    BuildingInputData.Tapwatersystemen[i].AangeslotenOppervlak = d.A_g_si_W;
                    Int32 j = 0;
                    // One heater entry per generation system. Heater ids restart at "0" within
                    // each tap water system, so they are unique only inside their own system.
                    BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking = new TapwatersystemenTapwatersysteemTapwatertoestel[d.GenerationSystems.Count];
                    foreach (var g in d.GenerationSystems)
                    {
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j] = new TapwatersystemenTapwatersysteemTapwatertoestel();
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].id = $"{j}";
                        TapwatersystemenTapwatersysteemTapwatertoestelToestel toestel = new TapwatersystemenTapwatersysteemTapwatertoestelToestel();
                        // The device type is chosen from storage type, indirect vessel type,
                        // installation type and individual device type by TranslateHotWaterDevice.
                        // The detail level starts at minimal and is raised only when a certificate
                        // is attached.
                        toestel.Value = TranslateHotWaterDevice(g);
                        toestel.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                        // Blank or whitespace-only certificate codes are treated as no
                        // certificate, and the heater stays at the minimal detail level.
                        if (!String.IsNullOrWhiteSpace(g.CertificateCode))
                        {
                            Boolean NewCertificate;
                            BCRGCertificate Certificate = XmlExportNTA8800.FindOrAddCertificate(UsedCertificates, g.CertificateCode, out NewCertificate);
                            // Title and values are set only on a certificate newly added for this
                            // code. A certificate already in the list keeps the values written by
                            // the heater that first added it.
                            if (NewCertificate)
                            {
                                Certificate.Title = "tapwater opwekker";
                                // Each value is written only when it is positive, so a zero or
                                // negative efficiency, COP or standby loss leaves that key out of
                                // the certificate.
                                if (g.Efficiency > 0.0)
                                    Certificate.Values.Add("nWgen", g.Efficiency);
                                if (g.COPHeatPump > 0.0)
                                    Certificate.Values.Add("COP", g.COPHeatPump);
                                if (g.P_ls > 0.0)
                                    Certificate.Values.Add("Pls", g.P_ls);
                            }
                            // The heater points to the certificate by its id rather than embedding
                            // it, so several heaters can share one certificate entry.
                            toestel.kwaliteitsverklaring = Certificate.Id.ToString();
                            toestel.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.kwaliteitsverklaring;
                        }
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].Toestel = toestel;
                        // The description joins the Dutch texts of installation type and
                        // individual device type with " - ".
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].Omschrijving = $"{g.TypeOfInstallation.ToStringNL()} - {g.IndividualDeviceType.ToStringNL()}";
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].Energiedrager = TranslateEnergycarrier(g.Fuel);
                        // True only when the installation location is exactly atmosphere. Every
                        // other location value gives false.
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].BinnenThermischeSchil = g.InstallationLocation == NTA8800Data.InstallationLocation.atmosphere;
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].CWklasseSpecified = true;
                        BuildingInputData.Tapwatersystemen[i].TapwaterOpwekking[j].CWklasse = TranslateCwClass(g.CwClass);
                        // One indirect heater is enough to mark the whole system as indirect for
                        // the storage heating method chosen after this loop.
                        if (g.TypeOfStorageSystem == TypeOfStorageVessel.indirect)
                            Indirect = true;
                    }

                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie = new TapwatersystemenTapwatersysteemTapwaterdistributie();
                    // Recirculation is on for any circulation type other than no. The two flags
                    // below then tell whether hot tap water or heating water circulates. Any other
                    // circulation type sets both flags to false.
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Recirculatie = d.DistributionSystem.TypeOfCirculationSystem != TypeOfCirculationSystem.no;
                    // The location is Binnen, Buiten or Combinatie, based on the lengths of pipes
                    // in unheated rooms and of the circulation system.
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.LocatieDistributiesysteem = DetermineHotWaterDistributionLocation(d.DistributionSystem);
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.RecirculatieTapwater = d.DistributionSystem.TypeOfCirculationSystem == TypeOfCirculationSystem.hotwater;
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.RecirculatieCVwater = d.DistributionSystem.TypeOfCirculationSystem == TypeOfCirculationSystem.heatingwater;
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen = new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen();
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.detailniveau = ProjectgegevensBerekeningKoudebruggenDetailniveau.minimaal;
                    // The model's valve and pipe insulation values are mapped onto the coarser
                    // export enums by the helpers below.
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.IsolatieKleppen = TranslateInsulationValves(d.DistributionSystem.InsulatedValvesBrackets);
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.IsolatieLeiding = TranslateInsulationPiping(d.DistributionSystem.PipeInsulationThickness);
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.LeidinglengteOnverwarmd = d.DistributionSystem.LengthOfPipesInUnheatedRooms;
                    // Any non-zero depth counts as embedded. The absolute value makes a negative
                    // depth count as well.
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.IngebedInConstructie = Math.Abs(d.DistributionSystem.PipeDepthInConstruction) > 0;
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.Circulatiepomp = new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp();
                    // The circulation pump type is set to NattePomp for every system, whatever the
                    // model holds.
                    BuildingInputData.Tapwatersystemen[i].Tapwaterdistributie.Distributieleidingen.Circulatiepomp.Value = CirculatiepompEnumeration.NattePomp;
                    BuildingInputData.Tapwatersystemen[i].Afgifte = new TapwatersystemenTapwatersysteemAfgifte();
                    BuildingInputData.Tapwatersystemen[i].Afgifte.Uittappunten = new TapwatersystemenTapwatersysteemAfgifteUittappunten();
                    // Items is an object array, so it can hold either outlet records or a single
                    // boolean. Which one is written depends on DomesticUse.
                    if (d.DomesticUse)
                    {
                        BuildingInputData.Tapwatersystemen[i].Afgifte.Uittappunten.Items = new object[2];
                        TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt Keuken = new TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt();
                        // The kitchen outlet takes its diameter and length class from the model.
                        // Both values are binned by TranslatePipingDin and TranslatePipingLength.
                        Keuken.Din = TranslatePipingDin(d.KitchenDiameter);
                        Keuken.Keukentappunt = true;
                        Keuken.LengteUittapleiding = TranslatePipingLength(d.KitchenLength);
                        BuildingInputData.Tapwatersystemen[i].Afgifte.Uittappunten.Items[0] = Keuken;

                        TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt Toilet = new TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt();
                        // The second outlet always gets the smallest diameter class, Item8. Only
                        // its length comes from the model's bathroom length.
                        Toilet.Din = DinEnumeration.Item8;
                        Toilet.Keukentappunt = false;
                        Toilet.LengteUittapleiding = TranslatePipingLength(d.BathroomLength);
                        BuildingInputData.Tapwatersystemen[i].Afgifte.Uittappunten.Items[1] = Toilet;
                    }
                    else
                    {
                        // Outside domestic use, one boolean item is written: true when the pipe
                        // length is at most 3.0. For example, 3.0 gives true and 3.1 gives false.
                        BuildingInputData.Tapwatersystemen[i].Afgifte.Uittappunten.Items = new object[1];
                        BuildingInputData.Tapwatersystemen[i].Afgifte.Uittappunten.Items[0] = d.PipeLength <= 3.0;
                    }

                    // Each shower heat recovery unit becomes its own entry, with k as its index in
                    // the array.
                    if (d.ShowerHeatRecoveryUnits.Count > 0)
                    {
                        BuildingInputData.Tapwatersystemen[i].DoucheWTW = new TapwatersystemenTapwatersysteemDoucheWTW[d.ShowerHeatRecoveryUnits.Count];
                        Int32 k = 0;
                        foreach (NTA8800Data.HotWaterShowerHeatRecoveryUnit u in d.ShowerHeatRecoveryUnits)
                        {
                            TapwatersystemenTapwatersysteemDoucheWTW Douche = new TapwatersystemenTapwatersysteemDoucheWTW();
                            Douche.Type = TranslateShowerHruType(u.ConnectionMethod);
                            // When eta_W_sh_rcd is null, the value of
                            // OrientationShowerHeatRecoveryUnit is written as the efficiency
                            // instead.
                            Douche.Rendement = u.eta_W_sh_rcd ?? u.OrientationShowerHeatRecoveryUnit;
                            // Both horizontal flags come from the same test on
                            // OrientationShowerHeatRecoveryUnit: below 0.39 counts as horizontal.
                            // For example, 0.38 gives true and 0.39 gives false.
                            Douche.HorizontaalAangesloten = u.OrientationShowerHeatRecoveryUnit < 0.39;
                            Douche.HorizontaalAangesloten1 = u.OrientationShowerHeatRecoveryUnit < 0.39;
                            BuildingInputData.Tapwatersystemen[i].DoucheWTW[k] = Douche;
                            k++;
                        }
                    }
                    else
                    {
                        // Without units, one placeholder entry is still written, with type Item,
                        // efficiency 0 and no horizontal connection. Every system therefore has at
                        // least one shower heat recovery entry.
                        BuildingInputData.Tapwatersystemen[i].DoucheWTW = new TapwatersystemenTapwatersysteemDoucheWTW[1];
                        TapwatersystemenTapwatersysteemDoucheWTW Douche = new TapwatersystemenTapwatersysteemDoucheWTW();
                        Douche.Type = DoucheWTWEnumeration.Item;
                        Douche.Rendement = 0.0;
                        Douche.HorizontaalAangesloten = false;
                        Douche.HorizontaalAangesloten1 = false;
                        BuildingInputData.Tapwatersystemen[i].DoucheWTW[0] = Douche;
                    }

                    BuildingInputData.Tapwatersystemen[i].Voorraadvaten = new TapwatersystemenTapwatersysteemVoorraadvaten();
                    // The setup depends only on the number of storage systems: none gives Geen,
                    // one gives Een, more give Serie.
                    BuildingInputData.Tapwatersystemen[i].Voorraadvaten.OpstellingVoorraadvaten = TranslateHotWaterStorageSetup(d);
                    // With no storage vessels the heating method is marked unspecified, and
                    // StookmethodeVoorraadvaten is not set for that system.
                    if (BuildingInputData.Tapwatersystemen[i].Voorraadvaten.OpstellingVoorraadvaten == OpstellingVoorraadvatenEnumeration.Geen)
                        BuildingInputData.Tapwatersystemen[i].Voorraadvaten.StookmethodeVoorraadvatenSpecified = false;
                    else
                    {
                        BuildingInputData.Tapwatersystemen[i].Voorraadvaten.StookmethodeVoorraadvatenSpecified = true;
                        // The heating method needs the Indirect flag gathered from this system's
                        // heaters, so it can only be chosen after the heater loop.
                        BuildingInputData.Tapwatersystemen[i].Voorraadvaten.StookmethodeVoorraadvaten = TranslateHotWaterStorageType(d, Indirect);
                    }
                    // i advances once per system over all climate zones. It drives both the array
                    // slot and the id offset of 20.
                    i++;
                }
            }
        }

        /// <summary>
        /// Chooses the storage heating method by priority. Any solar water heater gives
        /// Zonnewarmte. Otherwise an indirect heater gives Indirect, and anything else stays
        /// Direct. A system with both solar heaters and an indirect heater therefore gets
        /// Zonnewarmte.
        /// </summary>
        private static StookmethodeVoorraadvatenEnumeration TranslateHotWaterStorageType(NTA8800Data.HotWaterSystem system, Boolean indirectlyHeated)
        {
            StookmethodeVoorraadvatenEnumeration Stookmethode = StookmethodeVoorraadvatenEnumeration.Direct;
            // Solar heaters are checked first, so they win over the indirectlyHeated flag.
            if (system.SolarWaterHeaters.Count > 0)
                Stookmethode = StookmethodeVoorraadvatenEnumeration.Zonnewarmte;
            else if (indirectlyHeated)
                Stookmethode = StookmethodeVoorraadvatenEnumeration.Indirect;
            return Stookmethode;
        }

        /// <summary>
        /// Maps the number of storage systems to a setup: 0 gives Geen, 1 gives Een, and 2 or more
        /// give Serie. The model's vessels themselves are not examined.
        /// </summary>
        private static OpstellingVoorraadvatenEnumeration TranslateHotWaterStorageSetup(NTA8800Data.HotWaterSystem HWS)
        {
            OpstellingVoorraadvatenEnumeration Opstelling = OpstellingVoorraadvatenEnumeration.Geen;
            if (HWS.StorageSystems.Count > 0)
            {
                if (HWS.StorageSystems.Count == 1)
                    Opstelling = OpstellingVoorraadvatenEnumeration.Een;
                else
                    Opstelling = OpstellingVoorraadvatenEnumeration.Serie;
            }
            return Opstelling;
        }

        /// <summary>
        /// Bins a pipe length into 2-unit classes, each named by its upper bound. Each test is
        /// strict, so a length exactly on a bound goes to the next class. For example, 3.99 gives
        /// Item4, 4.0 gives Item6 and 11.5 gives Item12.
        /// </summary>
        private static LengteUittapleidingEnumeration TranslatePipingLength(Double pipingLength)
        {
            LengteUittapleidingEnumeration LengthEnumeration = LengteUittapleidingEnumeration.Item14;
            // The tests run in ascending order, so the first bound the length falls below decides
            // the class. Lengths of 12 or more keep the default Item14. Zero and negative lengths
            // land in Item2.
            if (pipingLength < 2)
                LengthEnumeration = LengteUittapleidingEnumeration.Item2;
            else if (pipingLength < 4)
                LengthEnumeration = LengteUittapleidingEnumeration.Item4;
            else if (pipingLength < 6)
                LengthEnumeration = LengteUittapleidingEnumeration.Item6;
            else if (pipingLength < 8)
                LengthEnumeration = LengteUittapleidingEnumeration.Item8;
            else if (pipingLength < 10)
                LengthEnumeration = LengteUittapleidingEnumeration.Item10;
            else if (pipingLength < 12)
                LengthEnumeration = LengteUittapleidingEnumeration.Item12;
            return LengthEnumeration;
        }

        /// <summary>
        /// Bins an inner pipe diameter into three classes. Up to 8.01 gives Item8, up to 10.01
        /// gives Item10, and anything larger gives Item101.
        /// </summary>
        private static DinEnumeration TranslatePipingDin(Double pipingDiameter)
        {
            DinEnumeration DinEnumeration = DinEnumeration.Item101;
            // The 0.01 margin lets values just above a class bound stay in that class. For
            // example, 10.005 gives Item10, while 10.02 gives Item101.
            if (pipingDiameter <= 8.01)
                DinEnumeration = DinEnumeration.Item8;
            else if (pipingDiameter <= 10.01)
                DinEnumeration = DinEnumeration.Item10;
            return DinEnumeration;
        }

        /// <summary>
        /// Maps the model's insulation thickness onto three export classes. 20 and 30 mm both give
        /// Item20mm, and 10 and 15 mm give Item10mm. Every other thickness value gives
        /// Ongeïsoleerd.
        /// </summary>
        private static IsolatieleidingdikteEnumeration TranslateInsulationPiping(NTA8800Data.InsulationThickness pipeInsulationThickness)
        {
            IsolatieleidingdikteEnumeration DinEnumeration = IsolatieleidingdikteEnumeration.Ongeïsoleerd;
            if (pipeInsulationThickness == NTA8800Data.InsulationThickness.w20_mm || pipeInsulationThickness == NTA8800Data.InsulationThickness.w30_mm)
                DinEnumeration = IsolatieleidingdikteEnumeration.Item20mm;
            else if (pipeInsulationThickness == NTA8800Data.InsulationThickness.w10_mm || pipeInsulationThickness == NTA8800Data.InsulationThickness.w15_mm)
                DinEnumeration = IsolatieleidingdikteEnumeration.Item10mm;
            return DinEnumeration;
        }

        /// <summary>
        /// Only fully insulated valves and brackets give Volledig. none, and any value not tested
        /// here, give Niet.
        /// </summary>
        private static IsolatieKleppenEnumeration TranslateInsulationValves(NTA8800Data.InsulatedValvesBrackets insulatedValvesBrackets)
        {
            IsolatieKleppenEnumeration DinEnumeration = IsolatieKleppenEnumeration.Niet;
            if (insulatedValvesBrackets == NTA8800Data.InsulatedValvesBrackets.fully)
                DinEnumeration = IsolatieKleppenEnumeration.Volledig;
            else if (insulatedValvesBrackets == NTA8800Data.InsulatedValvesBrackets.none)
                DinEnumeration = IsolatieKleppenEnumeration.Niet;
            return DinEnumeration;
        }

        /// <summary>
        /// Translates the four named connection methods of a shower heat recovery unit. Any other
        /// method keeps Item, the same type used for the placeholder entry written when a system
        /// has no units.
        /// </summary>
        private static DoucheWTWEnumeration TranslateShowerHruType(ShowerHeatRecoveryUnitConnectionMethod connectionMethod)
        {
            DoucheWTWEnumeration Type = DoucheWTWEnumeration.Item;
            switch (connectionMethod)
            {
                case ShowerHeatRecoveryUnitConnectionMethod.both_in_and_outlet:
                    Type = DoucheWTWEnumeration.Collectief;
                    break;

                case ShowerHeatRecoveryUnitConnectionMethod.cold_side_only:
                    Type = DoucheWTWEnumeration.Koudepoort;
                    break;

                case ShowerHeatRecoveryUnitConnectionMethod.showerhead_only:
                    Type = DoucheWTWEnumeration.Inlaat;
                    break;

                case ShowerHeatRecoveryUnitConnectionMethod.showerhead_and_cold_side:
                    Type = DoucheWTWEnumeration.KoudepoortEnInlaat;
                    break;
            }
            return Type;
        }

        /// <summary>
        /// No pipe length in unheated rooms, including zero or negative values, keeps the
        /// distribution at Binnen.
        /// </summary>
        private static LocatieDistributiesysteemEnumeration DetermineHotWaterDistributionLocation(NTA8800Data.HotWaterDistribution distributionSystem)
        {
            LocatieDistributiesysteemEnumeration location = LocatieDistributiesysteemEnumeration.Binnen;
            if (distributionSystem.LengthOfPipesInUnheatedRooms > 0)
            {
                // A circulation system longer than the unheated pipe length counts as Combinatie.
                // For example, unheated 5 with circulation 12 gives Combinatie. Equal or shorter
                // circulation gives Buiten, as with unheated 5 and circulation 5.
                if (distributionSystem.LengthOfCirculationSystem > distributionSystem.LengthOfPipesInUnheatedRooms)
                    location = LocatieDistributiesysteemEnumeration.Combinatie;
                else
                    location = LocatieDistributiesysteemEnumeration.Buiten;
            }
            return location;
        }

        /// <summary>
        /// Maps the model's CW class to the export class. no_cw and CW1 to CW6 each have their own
        /// case.
        /// </summary>
        private static CWKlasseEnumeration TranslateCwClass(NTA8800Data.CwClass cwClass)
        {
            // Aanrecht is kept only for a CW class value that none of the cases below matches.
            CWKlasseEnumeration Cw = CWKlasseEnumeration.Aanrecht;
            switch (cwClass)
            {
                case NTA8800Data.CwClass.no_cw:
                    Cw = CWKlasseEnumeration.Item;
                    break;

                case NTA8800Data.CwClass.CW1:
                    Cw = CWKlasseEnumeration.Klasse1;
                    break;

                case NTA8800Data.CwClass.CW2:
                    Cw = CWKlasseEnumeration.Klasse2;
                    break;

                case NTA8800Data.CwClass.CW3:
                    Cw = CWKlasseEnumeration.Klasse3;
                    break;

                case NTA8800Data.CwClass.CW4:
                    Cw = CWKlasseEnumeration.Klasse4;
                    break;

                case NTA8800Data.CwClass.CW5:
                    Cw = CWKlasseEnumeration.Klasse5;
                    break;

                case NTA8800Data.CwClass.CW6:
                    Cw = CWKlasseEnumeration.Klasse6;
                    break;
            }
            return Cw;
        }

        /// <summary>
        /// Picks the export device type for one heater. The first split is on storage type:
        /// indirect storage is classified by the indirect vessel type, and any other storage type
        /// by installation type and individual device type. The tests run in order and the first
        /// match decides. Whatever matches nothing falls back to Onbekend.
        /// </summary>
        private static TapwatertoesteltypeEnumeration TranslateHotWaterDevice(NTA8800Data.HotWaterGeneration generator)
        {
            TapwatertoesteltypeEnumeration Type = TapwatertoesteltypeEnumeration.Onbekend;
            // For indirect storage, the fixed biomass, CHP and general vessel types are tested
            // first. Only after those can a heat pump vessel, or an installation of type
            // heat_pump_boiler, lead into the heat pump subtypes.
            if (generator.TypeOfStorageSystem == TypeOfStorageVessel.indirect)
            {
                if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.internally_indirect_fixed_biomass)
                    Type = TapwatertoesteltypeEnumeration.Biomassa;
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.internally_indirect_chp)
                    Type = TapwatertoesteltypeEnumeration.WKK;
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.internally_indirect_general)
                    Type = TapwatertoesteltypeEnumeration.Conventioneel;
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.internally_indirect_heatpump || generator.TypeOfInstallation == TypeOfInstallation.heat_pump_boiler)
                {
                    // The heat pump subtypes follow the individual device type. Exhaust and attic
                    // both give WarmtepompRetourlucht, and any unlisted device gives
                    // WarmtepompOverig.
                    if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_ground)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompBodem;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_exhaust || generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_attic)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompRetourlucht;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_water)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompGrondwater;
                    else
                        Type = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                }
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.indirect_iis)
                    Type = TapwatertoesteltypeEnumeration.ExterneWarmtelevering;
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.mantle_buffervat_hrke)
                    Type = TapwatertoesteltypeEnumeration.HR100;
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.mantle_buffervat_wtw)
                    Type = TapwatertoesteltypeEnumeration.HR107;
                else if (generator.TypeOfIndirectHeatedVessel == TypeOfIndirectHeatedVessel.mantle_buffervat_ley)
                    Type = TapwatertoesteltypeEnumeration.VR;
                else
                    Type = TapwatertoesteltypeEnumeration.Onbekend;
            }
            else
            {
                // Without indirect storage, booster heat pump, boiler_CH and district heating are
                // decided by installation type alone. Individual devices are resolved one level
                // deeper.
                if (generator.TypeOfInstallation == TypeOfInstallation.booster_heatpump)
                    Type = TapwatertoesteltypeEnumeration.Boosterwarmtepomp;
                else if (generator.TypeOfInstallation == TypeOfInstallation.boiler_CH)
                    Type = TapwatertoesteltypeEnumeration.Gasboiler;
                else if (generator.TypeOfInstallation == TypeOfInstallation.district_heating)
                    Type = TapwatertoesteltypeEnumeration.ExterneWarmtelevering;
                else if (generator.TypeOfInstallation == TypeOfInstallation.individual_device)
                {
                    // An individual device of type district_heating gives WarmtepompOverig here. A
                    // district heating installation type gives ExterneWarmtelevering instead.
                    if (generator.IndividualDeviceType == IndividualDeviceType.district_heating)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.electric_boiler)
                        Type = TapwatertoesteltypeEnumeration.Elektroboiler;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.electric_instantaneous)
                        Type = TapwatertoesteltypeEnumeration.ElektrischDoorstroomtoestel;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_ground)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompBodem;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_exhaust || generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_attic)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompRetourlucht;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_water)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompGrondwater;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.combiboiler_no_HRCW)
                        Type = TapwatertoesteltypeEnumeration.CombiGK;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.combiboiler_HRCW)
                        Type = TapwatertoesteltypeEnumeration.CombiGKHRCW;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.chp_boiler)
                        Type = TapwatertoesteltypeEnumeration.WKK;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.bathroom_geyser || generator.IndividualDeviceType == IndividualDeviceType.shower_geyser)
                        Type = TapwatertoesteltypeEnumeration.Badgeiser;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.kitchen_geyser)
                        Type = TapwatertoesteltypeEnumeration.Keukengeiser;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.combiboiler_HRE)
                        Type = TapwatertoesteltypeEnumeration.Onbekend;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.condensing_boiler)
                        Type = TapwatertoesteltypeEnumeration.Gasboiler;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.integrated_heatpump_boiler_attic_exteriorattic)
                        Type = TapwatertoesteltypeEnumeration.WarmtepompOverig;
                    else if (generator.IndividualDeviceType == IndividualDeviceType.mono_energy_boiler)
                        Type = TapwatertoesteltypeEnumeration.Biomassa;
                    else
                        Type = TapwatertoesteltypeEnumeration.Onbekend;
                }
                else
                    Type = TapwatertoesteltypeEnumeration.Heetwater;
            }
            // An installation type matched by none of the tests above ends as Heetwater.
            return Type;
        }
    }
}
