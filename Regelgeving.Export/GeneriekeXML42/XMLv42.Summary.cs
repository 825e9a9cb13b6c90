/*
 * Builds the summary block of an XML building record from an NTA 8800 calculation building,
 * writing into the Samenvatting of the XML building's input. It gathers facades, floors, roofs,
 * windows, doors and panels from every calculation zone of every climate zone, keeping only those
 * that border one of six outdoor, adjoining-building or ground boundary types. It then writes
 * average Rc, U and g values, window and shading percentages, and the ratio of total A_ls to
 * A_g_tot. Where one value must stand for the whole building, it takes the installations of the
 * climate zone with the largest A_g. Ventilation goes to the letter whose climate zones have the
 * largest total A_g.
 */
using DhGebouwModel;
using GalreLin;
using Regelgeving.CommonData;
using Regelgeving.Data.ENUM;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Export.GeneriekeXML42
{
    internal static partial class XMLv42
    {
        #region Samenvatting maken

        /// <summary>
        /// Overwrites the summary on each call and reads only from calculationBuilding. The
        /// Specified flags are set to false whenever their collections are empty, and the matching
        /// averages are then not computed.
        /// </summary>
        internal static void FillSummary(Gebouw xmlBuilding, NTA8800Building calculationBuilding)
        {
            // An existing Invoer is kept, so other input already filled on it survives. Only a
            // missing one is created, so that the Samenvatting can be attached below.
            if (xmlBuilding.Invoer == null)
            {
                xmlBuilding.Invoer = new GebouwInvoer();
            }

            // Boundary types that count toward the summary. A part whose AdjacentTo is any other
            // value is left out of every average and percentage below.
            List<BegrenzingTypeEnum> adjacentTypes = new List<BegrenzingTypeEnum>
            {
                BegrenzingTypeEnum.buitenlucht,
                BegrenzingTypeEnum.buitenluchtkierzij,
                BegrenzingTypeEnum.buitenluchtkierback,
                BegrenzingTypeEnum.aangrenzendverwarmdgebouw,
                BegrenzingTypeEnum.aangrenzendonverwarmdgebouw,
                BegrenzingTypeEnum.aangrenzendeaarde
            };

            // Each of these queries flattens climate zones, then calculation zones, then one kind
            // of part, in source order, keeping only parts whose AdjacentTo is in adjacentTypes.
            List<EnvelopePart> facades = calculationBuilding.ClimateZones
                .SelectMany(c => c.CalculationZones
                .SelectMany(z => z.Facades.Where(f => adjacentTypes.Contains(f.AdjacentTo)))).ToList();

            // Floors, and windows below, are cast to EnvelopePart to read AdjacentTo, while the
            // list keeps their own NTA8800Floor and NTA8800Window types.
            List<NTA8800Floor> floors = calculationBuilding.ClimateZones
                .SelectMany(c => c.CalculationZones
                .SelectMany(z => z.Floors.Where(f => adjacentTypes.Contains(((EnvelopePart)f).AdjacentTo)))).ToList();

            List<EnvelopePart> roofs = calculationBuilding.ClimateZones
                .SelectMany(c => c.CalculationZones
                .SelectMany(z => z.Roofs.Where(f => adjacentTypes.Contains(f.AdjacentTo)))).ToList();

            List<NTA8800Window> windows = calculationBuilding.ClimateZones
                .SelectMany(c => c.CalculationZones
                .SelectMany(z => z.Windows.Where(f => adjacentTypes.Contains(((EnvelopePart)f).AdjacentTo)))).ToList();

            List<EnvelopePart> doors = calculationBuilding.ClimateZones
                .SelectMany(c => c.CalculationZones
                .SelectMany(z => z.Doors.Where(f => adjacentTypes.Contains(f.AdjacentTo)))).ToList();

            List<EnvelopePart> panels = calculationBuilding.ClimateZones
                .SelectMany(c => c.CalculationZones
                .SelectMany(z => z.Panels.Where(f => adjacentTypes.Contains(f.AdjacentTo)))).ToList();

            // A new Samenvatting replaces any earlier one, so no value from a previous export
            // remains.
            xmlBuilding.Invoer.Samenvatting = new Samenvatting();

            // 3.1 4.13
            xmlBuilding.Invoer.Samenvatting.RcGevels = XmlExportNTA8800.CalculateAverageRc(facades);
            // The floor average is computed only when at least one qualifying floor exists, and
            // its Specified flag follows that count.
            if (floors.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.RcVloerenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.RcVloeren = XmlExportNTA8800.CalculateAverageRc(floors);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.RcVloerenSpecified = false;
            }

            // Roofs follow the same pattern: the flag is true and the average is filled only for a
            // non-empty list.
            if (roofs.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.RcDakenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.RcDaken = XmlExportNTA8800.CalculateAverageRc(roofs);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.RcDakenSpecified = false;
            }

            // 3.2 4.14
            if (windows.Count > 0)
            {
                // Both window flags are set together because U and g come from the same window
                // list.
                xmlBuilding.Invoer.Samenvatting.URamenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.GRamenSpecified = true;

                xmlBuilding.Invoer.Samenvatting.URamen = XmlExportNTA8800.CalculateAverageU(windows);
                xmlBuilding.Invoer.Samenvatting.GRamen = XmlExportNTA8800.CalculateAverageG(windows);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.URamenSpecified = false;
                xmlBuilding.Invoer.Samenvatting.GRamenSpecified = false;
            }

            // The door U value has no Specified flag here and is written from the filtered doors
            // in every case.
            xmlBuilding.Invoer.Samenvatting.UDeuren = XmlExportNTA8800.CalculateAverageU(doors);
            if (panels.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.UPanelenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.UPanelen = XmlExportNTA8800.CalculateAverageU(panels);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.UPanelenSpecified = false;
            }

            // 3.3
            xmlBuilding.Invoer.Samenvatting.PercentageRaam = XmlExportNTA8800.CalculateWindowPercentage(windows, facades);
            // The shading percentage is taken from the filtered windows alone. The window
            // percentage above relates those windows to the filtered facades.
            xmlBuilding.Invoer.Samenvatting.PercentageZonwering = XmlExportNTA8800.CalculateShadingPercentage(windows);

            // 3.4
            if (calculationBuilding.Results.A_g_tot > 0)
                xmlBuilding.Invoer.Samenvatting.VerhoudingVerliesGebruiksoppervlakte = Extensions.Afronden2(calculationBuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_ls)) / calculationBuilding.Results.A_g_tot);
            else
                xmlBuilding.Invoer.Samenvatting.VerhoudingVerliesGebruiksoppervlakte = 0;

            // 3.5 4.12
            xmlBuilding.Invoer.Samenvatting.Luchtdoorlatendheid = XmlExportNTA8800.CalculateAverageQv10(calculationBuilding);

            // Grootste klimaatzone
            NTA8800Data.ClimateZone BiggestClimate = calculationBuilding.ClimateZones.First(c => c.A_g == calculationBuilding.ClimateZones.Max(z => z.A_g));

            // 3.6
            HeatingGenerator Generator = BiggestClimate.HeatingInput.Generators[0];
            // Generator is the first generator of the climate zone with the largest A_g. On a tie,
            // First picks the earliest such zone in ClimateZones.
            xmlBuilding.Invoer.Samenvatting.OpwekkertypeVerwarming = TranslatePrimairyHeater(Generator.GeneratorType, Generator.BoilerType, Generator.HeaterType, Generator.EnergyCarrier);

            // The distribution medium is derived only from the OnePipeSystem setting of that same
            // largest climate zone.
            xmlBuilding.Invoer.Samenvatting.DistributiemediumVerwarming = DetermineHeatingDistributionMedium(BiggestClimate.HeatingInput.OnePipeSystem);

            // 3.7
            HotWaterGeneration HotWaterDevice = BiggestClimate.HotWaterInput
                .First(h => h.A_g_si_W == BiggestClimate.HotWaterInput.Max(i => i.A_g_si_W))
                .GenerationSystems[0];
            // The device is the first generation system of the hot-water input with the largest
            // A_g_si_W inside the largest climate zone. The earliest input wins on a tie.
            xmlBuilding.Invoer.Samenvatting.OpwekkertypeTapwater = TranslateHotWaterDevice(HotWaterDevice);

            // 3.8
            xmlBuilding.Invoer.Samenvatting.DoucheWTWAanwezig = calculationBuilding.ClimateZones.Any(c => c.HotWaterInput.Any(h => h.ShowerHeatRecoveryUnits.Count > 0));

            // 3.9
            List<CoolingSystem> cooling = calculationBuilding.ClimateZones
                .OrderByDescending(x => x.A_g)
                .Select(c => c.CoolingInput)
                .Where(i => i.CoolingSystemPresent).ToList();

            // cooling is ordered by descending A_g before filtering, so cooling[0] belongs to the
            // largest zone that has cooling. The sort is stable, so on equal A_g the order of
            // ClimateZones decides.
            if (cooling.Count > 0)
            {
                CoolingSystem Koelsysteem = cooling[0];
                xmlBuilding.Invoer.Samenvatting.KoelingAanwezig = true;
                // Only the first generator and the emission type of that cooling input feed the
                // summary.
                xmlBuilding.Invoer.Samenvatting.OpwekkertypeKoeling = TranslateCoolingGeneratorType(Koelsysteem.Generators[0].GeneratorType);
                xmlBuilding.Invoer.Samenvatting.DistributiemediumKoeling = DetermineCoolingDistributionMedium(Koelsysteem.Emission.EmissionType);
            }
            else
            {
                // These fields have no Specified flag, so without cooling fixed values are still
                // written.
                xmlBuilding.Invoer.Samenvatting.KoelingAanwezig = false;
                xmlBuilding.Invoer.Samenvatting.OpwekkertypeKoeling = TypeKoeltoestelEnumeration.Onbekend;
                xmlBuilding.Invoer.Samenvatting.DistributiemediumKoeling = KoeldistributieMediumEnumeration.directeexpansieinderuimte;
            }

            // 3.10
            double BiggestValue = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("A")).ToList().Sum(x => x.A_g);
            // A is the starting value, and BiggestValue holds the total A_g of zones whose
            // VentilationSystem starts with "A". Each later letter replaces it only when its total
            // is strictly greater. For example, A=100, C=100 and D=150 give Dc. With A=100 and
            // C=100 alone, A is kept. If no zone matches any letter, A remains.
            xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.A;

            double Temp = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("B")).ToList().Sum(x => x.A_g);
            // A strict comparison means an equal total never displaces an earlier letter.
            if (Temp > BiggestValue)
            {
                BiggestValue = Temp;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.B;
            }

            Temp = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("C")).ToList().Sum(x => x.A_g);
            if (Temp > BiggestValue)
            {
                BiggestValue = Temp;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.C;
            }

            Temp = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("D")).ToList().Sum(x => x.A_g);
            if (Temp > BiggestValue)
            {
                BiggestValue = Temp;
                // Systems starting with "D" are written as the Dc enumeration value.
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.Dc;
            }

            Temp = (calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("E")).ToList().Sum(x => x.A_g));
            if (Temp > BiggestValue)
            {
                BiggestValue = Temp;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.E;
            }

            // TypeWTW is never filled here, so its flag is cleared.
            xmlBuilding.Invoer.Samenvatting.TypeWTWSpecified = false;

            // True as soon as any one climate zone does not have DCFans set.
            xmlBuilding.Invoer.Samenvatting.WisselstroomVentilator = calculationBuilding.ClimateZones.Any(c => !c.VentilationInput.DCFans);

            // 3.11
            xmlBuilding.Invoer.Samenvatting.GemiddeldvermogenVerlichting = 0;

            // 3.13
            xmlBuilding.Invoer.Samenvatting.OppervlaktePV = calculationBuilding.ClimateZones.Sum(c => c.ProductionInput.PvModules.Sum(p => p.Surface));

            // True when any hot-water input in any climate zone lists at least one solar water
            // heater.
            xmlBuilding.Invoer.Samenvatting.ZonneboilerAanwezig = calculationBuilding.ClimateZones.Any(c => c.HotWaterInput.Any(h => h.SolarWaterHeaters.Count > 0));

            // 3.13.1
            xmlBuilding.Invoer.Samenvatting.WattpiekvermogenPV = calculationBuilding.ClimateZones.Sum(c => c.ProductionInput.PvModules.Sum(p => p.WattPeakPerM2 * p.Surface));

            // 3.14
            xmlBuilding.Invoer.Samenvatting.VerwarmingCollectief = HasCollectiveHeatingSystem(calculationBuilding);

            // 3.15
            xmlBuilding.Invoer.Samenvatting.TapwaterCollectief = HasCollectiveHotWaterSystem(calculationBuilding);

            // 3.16
            double BuildingHeight = ((CommonData.Building)calculationBuilding).Height;
            // The height is read through the CommonData.Building view of the calculation building
            // and copied unchanged.
            xmlBuilding.Invoer.Samenvatting.Gebouwhoogte = BuildingHeight;

            // 3.17
            xmlBuilding.Invoer.Samenvatting.VerticaleLeidingen = CalculateVerticalConduits(calculationBuilding);
        }

        #endregion Samenvatting maken
    }
}
