/*
 * Builds the summary block of a building's XML input from the calculation model and the drawing
 * model. FillSummary first collects the building parts that border one of six adjacency types from
 * every calculation zone, and averages their Rc, U and g values with XmlExportNTA8800 helpers. For
 * each optional value it sets a matching Specified flag, depending on whether any parts were
 * found. Heating, hot-water and cooling types come from the climate zone with the largest A_g, or
 * from the largest zone that has cooling. The ventilation main type is the letter whose zones add
 * up to the most floor area.
 */
using Regelgeving.Export.XmlNTA8800;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;
using Regelgeving.CommonData;
using System.Linq;
using DhGebouwModel;

namespace Regelgeving.Export.GeneriekeXML40
{
    static partial class XMLv40
    {
        /// <summary>
        /// Static maps from a Guid to a uint. They are static, so every call into this partial
        /// class shares them for the life of the application domain.
        /// </summary>
        static Dictionary<Guid, uint> mZoneHeatingSystem = new Dictionary<Guid, uint>();
        static Dictionary<Guid, uint> mZoneCoolingSystem = new Dictionary<Guid, uint>();
        static Dictionary<Guid, uint> mZoneHotWaterSystem = new Dictionary<Guid, uint>();
        static Dictionary<Guid, uint> mZoneVentilationSystem = new Dictionary<Guid, uint>();

        /// <summary>
        /// Fills xmlBuilding.Invoer.Samenvatting in place. It needs at least one climate zone,
        /// because First and Max throw on an empty sequence. The largest zone must have a heating
        /// generator and a hot-water input with a generation system. A zone that reports cooling
        /// must have a generator.
        /// </summary>
        internal static void FillSummary(Gebouw xmlBuilding, NTA8800Building calculationBuilding,DhGebouwModel.DhGebouwModel model)
        {
            // An existing Invoer is kept. Only its Samenvatting is replaced below, so other input
            // sections survive a repeated call.
            if (xmlBuilding.Invoer == null)
            {
                xmlBuilding.Invoer = new GebouwInvoer();
            }

            // Only parts whose AdjacentTo is in this list take part in the averages and the window
            // percentage. Parts with any other adjacency are left out.
            List<BegrenzingTypeEnum> adjacentTypes = new List<BegrenzingTypeEnum>() { BegrenzingTypeEnum.Daken, BegrenzingTypeEnum.Gevels, BegrenzingTypeEnum.Water, BegrenzingTypeEnum.Ramen, BegrenzingTypeEnum.Deuren, BegrenzingTypeEnum.Vloeren };

            // Each query flattens every calculation zone of every climate zone. Facades, roofs,
            // doors and panels are cast to EnvelopePart, while floors and windows keep their own
            // element type for the averaging calls below.
            List<EnvelopePart> gevelConstructions = (from c in calculationBuilding.ClimateZones
                                                     from z in c.CalculationZones
                                                     from f in z.Facades
                                                     where adjacentTypes.Contains(f.AdjacentTo)
                                                     select (EnvelopePart)f).ToList();
            List<NTA8800Floor> vloerConstructions = (from c in calculationBuilding.ClimateZones
                                                     from z in c.CalculationZones
                                                     from f in z.Floors
                                                     where adjacentTypes.Contains(((EnvelopePart)f).AdjacentTo)
                                                     select f).ToList();
            List<EnvelopePart> dakConstructions = (from c in calculationBuilding.ClimateZones
                                                   from z in c.CalculationZones
                                                   from f in z.Roofs
                                                   where adjacentTypes.Contains(f.AdjacentTo)
                                                   select (EnvelopePart)f).ToList();
            List<NTA8800Window> windowConstruction = (from c in calculationBuilding.ClimateZones
                                                      from z in c.CalculationZones
                                                      from f in z.Windows
                                                      where adjacentTypes.Contains(((EnvelopePart)f).AdjacentTo)
                                                      select f).ToList();
            List<EnvelopePart> deurConstruction = (from c in calculationBuilding.ClimateZones
                                                   from z in c.CalculationZones
                                                   from f in z.Doors
                                                   where adjacentTypes.Contains(f.AdjacentTo)
                                                   select (EnvelopePart)f).ToList();
            List<EnvelopePart> panelConstruction = (from c in calculationBuilding.ClimateZones
                                                    from z in c.CalculationZones
                                                    from f in z.Panels
                                                    where adjacentTypes.Contains(f.AdjacentTo)
                                                    select (EnvelopePart)f).ToList();

            xmlBuilding.Invoer.Samenvatting = new Samenvatting();
            // RcGevels is always written, with no count check or Specified flag, even when no
            // facades match.
            xmlBuilding.Invoer.Samenvatting.RcGevels = XmlExportNTA8800.CalculateAverageRc(gevelConstructions);

            // Following the XmlSerializer convention, a false ...Specified flag leaves the element
            // out. An empty list therefore omits the value rather than averaging nothing.
            if (vloerConstructions.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.RcVloerenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.RcVloeren = XmlExportNTA8800.CalculateAverageRc(vloerConstructions);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.RcVloerenSpecified = false;
            }

            if (dakConstructions.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.RcDakenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.RcDaken = XmlExportNTA8800.CalculateAverageRc(dakConstructions);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.RcDakenSpecified = false;
            }

            // U and g both come from the same window list, so one count check guards both flags.
            if (windowConstruction.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.URamenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.GRamenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.URamen = XmlExportNTA8800.CalculateAverageU(windowConstruction);
                xmlBuilding.Invoer.Samenvatting.GRamen = XmlExportNTA8800.CalculateAverageG(windowConstruction);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.URamenSpecified = false;
                xmlBuilding.Invoer.Samenvatting.GRamenSpecified = false;
            }

            // UDeuren is written without a count check, so an empty door list still reaches
            // CalculateAverageU.
            xmlBuilding.Invoer.Samenvatting.UDeuren = XmlExportNTA8800.CalculateAverageU(deurConstruction);

            if (panelConstruction.Count > 0)
            {
                xmlBuilding.Invoer.Samenvatting.UPanelenSpecified = true;
                xmlBuilding.Invoer.Samenvatting.UPanelen = XmlExportNTA8800.CalculateAverageU(panelConstruction);
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.UPanelenSpecified = false;
            }
            // The window percentage uses the filtered windows and facades. Shading uses the
            // windows only.
            xmlBuilding.Invoer.Samenvatting.PercentageRaam = XmlExportNTA8800.CalculateWindowPercentage(windowConstruction, gevelConstructions);
            xmlBuilding.Invoer.Samenvatting.PercentageZonwering = XmlExportNTA8800.CalculateShadingPercentage(windowConstruction);

            // The ratio is the summed A_ls over A_g_tot, passed through Afronden2. For example,
            // 150 / 120 gives 1.25. A total of zero or less writes 0 instead of dividing.
            if (calculationBuilding.Results.A_g_tot > 0)
            {
                xmlBuilding.Invoer.Samenvatting.VerhoudingVerliesGebruiksoppervlakte = (calculationBuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.A_ls)) /
                    calculationBuilding.Results.A_g_tot).Afronden2();
            }
            else
            {
                xmlBuilding.Invoer.Samenvatting.VerhoudingVerliesGebruiksoppervlakte = 0;
            }

            xmlBuilding.Invoer.Samenvatting.Luchtdoorlatendheid = XmlExportNTA8800.CalculateAverageQv10(calculationBuilding);

            // Picks the climate zone with the largest A_g. On a tie, the first such zone in list
            // order wins.
            ClimateZone BiggestClimate = calculationBuilding.ClimateZones.First(c => c.A_g == calculationBuilding.ClimateZones.Max(z => z.A_g));

            // Only the first generator of the largest zone decides the heating generator type.
            HeatingGenerator generator = BiggestClimate.HeatingInput.Generators[0];
            xmlBuilding.Invoer.Samenvatting.OpwekkertypeVerwarming = TranslatePrimairyHeater(
                generator.GeneratorType,
                generator.BoilerType, generator.HeaterType, generator.EnergyCarrier);
            // The distribution medium is looked up in the drawing model through the heating
            // input's Id, not taken from the calculation model.
            xmlBuilding.Invoer.Samenvatting.DistributiemediumVerwarming = DetermineHeatingDistributionMedium(model,BiggestClimate.HeatingInput.Id);

            // Within the largest zone, takes the hot-water input with the largest A_g_si_W (the
            // first one on a tie), then its first generation system.
            HotWaterGeneration device = BiggestClimate.HotWaterInput.First(
                h => h.A_g_si_W == BiggestClimate.HotWaterInput.Max(i => i.A_g_si_W)).GenerationSystems[0];
            xmlBuilding.Invoer.Samenvatting.OpwekkertypeTapwater = TranslateHotWaterDevice(device);
            // Unlike the generator type, this flag looks at every zone. One shower heat recovery
            // unit anywhere makes it true.
            xmlBuilding.Invoer.Samenvatting.DoucheWTWAanwezig = calculationBuilding.ClimateZones.Any(c => c.HotWaterInput.Any(h => h.ShowerHeatRecoveryUnits.Count > 0));

            // Zones are sorted by A_g, largest first, and only those with cooling are kept.
            // systems[0] is therefore the largest cooled zone, which can differ from
            // BiggestClimate.
            List<CoolingSystem> systems = calculationBuilding.ClimateZones.OrderByDescending(x=>x.A_g).Select(c => c.CoolingInput).Where(i => i.CoolingSystemPresent).ToList();
            if (systems.Count > 0)
            {
                CoolingSystem system = systems[0];
                xmlBuilding.Invoer.Samenvatting.KoelingAanwezig = true;
                xmlBuilding.Invoer.Samenvatting.OpwekkertypeKoeling = TranslateCoolingGeneratorType(system.Generators[0].GeneratorType);
                xmlBuilding.Invoer.Samenvatting.DistributiemediumKoeling = DetermineCoolingDistributionMedium(model,system.Id);
            }
            else
            {
                // With no cooled zone, the type becomes NietGekoeld and the medium Lokaal, so both
                // elements still carry a value.
                xmlBuilding.Invoer.Samenvatting.KoelingAanwezig = false;
                xmlBuilding.Invoer.Samenvatting.OpwekkertypeKoeling = TypeKoeltoestelEnumeration.NietGekoeld;
                xmlBuilding.Invoer.Samenvatting.DistributiemediumKoeling = DistributieMediumEnumeration.Lokaal;
            }

            // Sums A_g over zones whose ventilation system string starts with each letter. A is
            // the default, and a later letter replaces it only with a strictly larger sum. For
            // example, A=0, B=100, C=100 and D=50 gives B, because C only ties. If no zone matches
            // any letter, A stays.
            double max = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("A")).ToList().Sum(x => x.A_g);
            xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.A;

            double sub = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("B")).ToList().Sum(x => x.A_g);
            if (sub > max)
            {
                max = sub;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.B;
            }
            sub = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("C")).ToList().Sum(x => x.A_g);
            if (sub > max)
            {
                max = sub;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.C;
            }
            sub = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("D")).ToList().Sum(x => x.A_g);
            if (sub > max)
            {
                max = sub;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.D;
            }
            sub = calculationBuilding.ClimateZones.Where(c => c.VentilationInput.VentilationSystem.StartsWith("E")).ToList().Sum(x => x.A_g);
            if (sub > max)
            {
                max = sub;
                xmlBuilding.Invoer.Samenvatting.VentilatieHoofdtype = VentilatieHoofdtypeEnumeration.E;
            }

            // The heat-recovery type element is always left out of the summary.
            xmlBuilding.Invoer.Samenvatting.TypeWTWSpecified = false;
            // True as soon as any one zone does not use DC fans.
            xmlBuilding.Invoer.Samenvatting.WisselstroomVentilator = calculationBuilding.ClimateZones.Any(c => c.VentilationInput.DCFans == false);

            // Lighting power is always written as 0.
            xmlBuilding.Invoer.Samenvatting.GemiddeldvermogenVerlichting = 0;
            // Total PV surface across all zones and all of their modules.
            xmlBuilding.Invoer.Samenvatting.OppervlaktePV = calculationBuilding.ClimateZones.Sum(c => c.ProductionInput.PvModules.Sum(p => p.Surface));
            xmlBuilding.Invoer.Samenvatting.ZonneboilerAanwezig = calculationBuilding.ClimateZones.Any(c => c.HotWaterInput.Any(h => h.SolarWaterHeaters.Count > 0));
            // Peak power is the sum of WattPeakPerM2 × Surface per module. For example, 10 m² at
            // 150 plus 5 m² at 200 gives 1500 + 1000 = 2500.
            xmlBuilding.Invoer.Samenvatting.WattpiekvermogenPV = calculationBuilding.ClimateZones.Sum(c => c.ProductionInput.PvModules.Sum(p => p.WattPeakPerM2 * p.Surface));
        }
    }
}
