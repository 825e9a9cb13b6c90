/*
 * Turns the PV and PVT panels of a building model into a Production object that holds one PvModule
 * for each accepted panel. CollectProductionSystem picks one of two collection paths by model
 * type. A classic model is searched through its system ids, following PV systems and the solar
 * part of tap-water systems down to single panels. Any other model uses a map from construction to
 * panels and combines each panel's inclination and orientation with those of its construction.
 * Both paths read the same panel properties and classify them through the four public Determine
 * methods. A panel without positive area or valid orientation gets a warning in the caller's
 * result list instead of a module, and when no panel passes an empty Production is returned.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhObject;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;
using System;
using System.Collections.Generic;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Holds no state; every method is static and works only on the model passed in.
    /// </summary>
    public class ProductionAnalysis
    {
        #region Extracting production system
        /// <summary>
        /// Get all PV panels.
        /// </summary>
        /// <param name="Model">Reference to the model.</param>
        /// <param name="SystemIds">All systems.</param>
        /// <param name="Result">Result from the data extraction.</param>
        /// <returns>Information for production.</returns>
        public static Production CollectProductionSystem(DhInstantiesModel Model, DhBasisGuidLijst SystemIds, Dictionary<Guid, DhBasisGuidLijst> ConstructionPanelIds, RegelgevingValidatie Result)
        {
            // Klassiek models are searched through SystemIds and ignore ConstructionPanelIds; all
            // other model types use ConstructionPanelIds and ignore SystemIds.
            if (Model.ModelType == InstantiesModelType.Klassiek)
            {
                return CollectProductionSystemClassic(Model, SystemIds, Result);
            }
            else
            {
                return CollectProductionSystemGrid(Model, ConstructionPanelIds, Result);
            }
        }

        /// <summary>
        /// Get all PV panels.
        /// </summary>
        /// <param name="Model">Reference to the model.</param>
        /// <param name="ConstructionPanelIds">PV panels per construction.</param>
        /// <param name="Result">Result from the data extraction.</param>
        /// <returns>Information for production.</returns>
        static Production CollectProductionSystemGrid(DhInstantiesModel Model, Dictionary<Guid, DhBasisGuidLijst> ConstructionPanelIds, RegelgevingValidatie Result)
        {
            // Stays an empty Production, without modules, when no panel is accepted.
            var result = new Production();

            // Holds only accepted panel ids. A panel listed under several constructions is
            // therefore added once, with the values of the first construction under which it
            // passed, while a rejected panel is checked again under each later construction.
            HashSet<Guid> parts = new HashSet<Guid>();
            List<PvModule> pvModuleList = new List<PvModule>();
            foreach (Guid constructionPart in ConstructionPanelIds.Keys)
            {
                // Read once per construction and shared by all of its panels.
                double construcionInclination = Analysis.ReadPropertyDouble(Model, constructionPart, Property.ConstructionInclination, 0, true);
                OrientatieEnum constructionOrientation = Enumeratie.VanStringNaarOrientatie(Analysis.ReadPropertyString(Model, constructionPart, Property.ConstructionOrientation, ""));
                foreach (Guid pvGuid in ConstructionPanelIds[constructionPart])
                {
                    // Only add every pv panel once. Note that panel grids are resolved into panels together with the grid it self
                    if (!parts.Contains(pvGuid))
                    {
                        // Calculate the inclination. As we have a pv prt the lowest is -90deg (vertically overhead) and highest 90deg (flat)
                        double subPartInclination = Analysis.ReadPropertyDouble(Model, pvGuid, PropertyIds.SubPartInclination, 0, true);
                        OrientatieEnum pvOrientation = Enumeratie.VanStringNaarOrientatie(Analysis.ReadPropertyString(Model, pvGuid, PropertyIds.SubPartOrientation, ""));

                        // Inclination is the construction's value plus the panel's own, rounded by
                        // Afronden and cast to int: a 30 degree roof with a panel tilted 15 more
                        // gives 45. A panel orientation with integer value -1 counts as not set,
                        // and the construction's orientation is used instead.
                        PvModule newModule = new PvModule
                        {
                            Id = pvGuid.ToString(),
                            Description = Model.GeefInstantieNaam(pvGuid),
                            Inclination = (int)(construcionInclination + subPartInclination).Afronden(),
                            Orientation = (int)pvOrientation == -1 ? constructionOrientation : pvOrientation,
                            Surface = Analysis.ReadPropertyDouble(Model, pvGuid, PropertyIds.SubPartApertureArea, 0, true),
                            TypeOfCover = DetermineTypeOfCover(Model, pvGuid),
                            TypeOfIntegrationAndVentilationOfSolarPanels = DetermineTypeOfIntegration(Model, pvGuid),
                            TypeOfObstruction = DetermineTypeOfObstruction(Model, pvGuid),
                            TypeOfPvModule = DetermineTypeOfModule(Model, pvGuid),
                            WattPeakPerM2 = Analysis.ReadPropertyDouble(Model, pvGuid, PropertyIds.SubPartWattPeakPerM2, 0, true),
                            CertificateCode = Analysis.ReadPropertyString(Model, pvGuid, Property.PartCertificateCode, "")
                        };
                        // Overrule defaults if set.
                        newModule.b_b = Analysis.ReadPropertyDouble(Model, pvGuid, Property.PartRelativeWidthObstruction, newModule.b_b, true);
                        // Each read passes the module's current value as its default, so an absent
                        // property keeps the PvModule default.
                        newModule.h_b = Analysis.ReadPropertyDouble(Model, pvGuid, Property.PartRelativeHeightObstruction, newModule.h_b, true);
                        newModule.h_o = Analysis.ReadPropertyDouble(Model, pvGuid, Property.PartRelativeHeightOverhang, newModule.h_o, true);

                        // The checks run in order, so a panel without positive aperture area is
                        // reported only for its area, even when its orientation is also invalid.
                        // The source fields of these warnings are empty strings.
                        if (newModule.Surface <= 0)
                        {
                            Result.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "PV-paneel heeft geen geldige apertuuroppervlakte", "", "", pvGuid));
                        }
                        else if ((int)newModule.Orientation == -1)
                        {
                            // Reached only when neither the panel nor its construction supplied an
                            // orientation.
                            Result.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "PV-paneel heeft geen geldige oriëntatie", "", "", pvGuid));
                        }
                        else
                        {
                            pvModuleList.Add(newModule);
                            parts.Add(pvGuid);
                        }
                    }
                }
            }

            // Only set the modules if there are valid pv panels.
            if (pvModuleList.Count > 0)
            {
                // PvModules is assigned only when at least one panel was accepted.
                result = new Production();
                result.PvModules = pvModuleList;
            }

            return result;
        }

        /// <summary>
        /// Get all PV panels.
        /// </summary>
        /// <param name="Model">Reference to the model.</param>
        /// <param name="SystemIds">All systems.</param>
        /// <param name="Result">Result from the data extraction.</param>
        /// <returns>Information for production.</returns>
        private static Production CollectProductionSystemClassic(DhInstantiesModel Model, DhBasisGuidLijst SystemIds, RegelgevingValidatie Result)
        {
            // Panel ids are gathered first and modules are built in a second pass, so duplicates
            // reached through different systems can be dropped in one place.
            var producties = new Production();

            // collect systems where properties are
            DhBasisGuidLijst lProductieSysteemIds = new DhBasisGuidLijst();
            foreach (Guid SystemId in SystemIds)
            {
                // A PV system lists its parts under the Panels relation. A part whose property-set
                // name is exactly "paneelverdeling" is replaced by its Panel sub-parts, and any
                // other part is taken as a panel directly.
                if (RegelgevingDataExtractor.IsPVsysteem(Model, SystemId))
                {
                    DhBasisGuidLijst lSubIds = Model.GeefBouwdeelOnderdelen(SystemId, RelationIds.Panels);
                    foreach (Guid lSubId in lSubIds)
                    {
                        if (Model.GeefInstantieDeelObjectNaam(lSubId, DhDbKlasseEnum.BDTPPropertySet) == "paneelverdeling")
                        {
                            lProductieSysteemIds.AddRange(Model.GeefOnderdeelSubOnderdelen(lSubId, RelationIds.Panel));
                        }
                        else
                        {
                            lProductieSysteemIds.Add(lSubId);
                        }
                    }
                }
                else if (RegelgevingDataExtractor.IsTapwatersysteem(Model, SystemId))
                {
                    // For a tap-water system, only its related solar energy system counts, and
                    // only when that is a PVT system. Its parts come from the Panel relation
                    // through GeefOnderdeelSubOnderdelen, and "paneelverdeling" parts are expanded
                    // as above.
                    var lGeneratorenWarmwaterId = SystemAnalysis.GetRelationId(Model, SystemId, RelationIds.SolarEnergySystem);
                    if (lGeneratorenWarmwaterId != Guid.Empty)
                    {
                        if (RegelgevingDataExtractor.IsPVTsysteem(Model, lGeneratorenWarmwaterId))
                        {
                            DhBasisGuidLijst lSubIds = Model.GeefOnderdeelSubOnderdelen(lGeneratorenWarmwaterId, RelationIds.Panel);
                            foreach (Guid lSubId in lSubIds)
                            {
                                if (Model.GeefInstantieDeelObjectNaam(lSubId, DhDbKlasseEnum.BDTPPropertySet) == "paneelverdeling")
                                {
                                    lProductieSysteemIds.AddRange(Model.GeefOnderdeelSubOnderdelen(lSubId, RelationIds.Panel));
                                }
                                else
                                {
                                    lProductieSysteemIds.Add(lSubId);
                                }
                            }
                        }
                    }
                }
            }

            // collect data from pv panels
            List<PvModule> lPvList = new List<PvModule>();
            HashSet<Guid> lPvIds = new HashSet<Guid>();
            // A panel reached through two systems is only handled once.
            foreach (Guid lPVPaneelId in lProductieSysteemIds)
            {
                // Unlike the grid path, every visited id is recorded here, so a rejected panel is
                // not checked a second time.
                if (!lPvIds.Add(lPVPaneelId)) continue;
                // Only the panel's own inclination and orientation are used, since there is no
                // construction to fall back on; a panel without an orientation is rejected below.
                PvModule lPvData = new PvModule
                {
                    Id = lPVPaneelId.ToString(),
                    Description = Model.GeefInstantieNaam(lPVPaneelId),
                    Inclination = (int)(Analysis.ReadPropertyDouble(Model, lPVPaneelId, PropertyIds.SubPartInclination, 0, true)).Afronden(),
                    Orientation = Enumeratie.VanStringNaarOrientatie(Analysis.ReadPropertyString(Model, lPVPaneelId, PropertyIds.SubPartOrientation, "")),
                    Surface = Analysis.ReadPropertyDouble(Model, lPVPaneelId, PropertyIds.SubPartApertureArea, 0, true),
                    TypeOfCover = DetermineTypeOfCover(Model, lPVPaneelId),
                    TypeOfIntegrationAndVentilationOfSolarPanels = DetermineTypeOfIntegration(Model, lPVPaneelId),
                    TypeOfObstruction = DetermineTypeOfObstruction(Model, lPVPaneelId),
                    TypeOfPvModule = DetermineTypeOfModule(Model, lPVPaneelId),
                    WattPeakPerM2 = Analysis.ReadPropertyDouble(Model, lPVPaneelId, PropertyIds.SubPartWattPeakPerM2, 0, true),
                    CertificateCode = Analysis.ReadPropertyString(Model, lPVPaneelId, Property.PartCertificateCode, "")
                };
                // Overrule defaults if set.
                lPvData.b_b = Analysis.ReadPropertyDouble(Model, lPVPaneelId, Property.PartRelativeWidthObstruction, lPvData.b_b, true);
                lPvData.h_b = Analysis.ReadPropertyDouble(Model, lPVPaneelId, Property.PartRelativeHeightObstruction, lPvData.h_b, true);
                lPvData.h_o = Analysis.ReadPropertyDouble(Model, lPVPaneelId, Property.PartRelativeHeightOverhang, lPvData.h_o, true);

                // Same acceptance checks and warnings as the grid path.
                if (lPvData.Surface <= 0)
                {
                    Result.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "PV-paneel heeft geen geldige apertuuroppervlakte", "", "", lPVPaneelId));
                }
                else if ((int)lPvData.Orientation == -1)
                {
                    Result.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "PV-paneel heeft geen geldige oriëntatie", "", "", lPVPaneelId));
                }
                else
                {
                    lPvList.Add(lPvData);
                }
            }
            if (lPvList.Count > 0)
            {
                producties = new Production();
                producties.PvModules = lPvList;
            }

            return producties;
        }

        /// <summary>
        /// Looks for "pvt" in the main part's property name, ignoring case. Only then does the
        /// property set decide: "zonder afdekking" gives the uncovered type, and any other text,
        /// empty included, gives the covered type. Without "pvt", the panel is plain PV.
        /// </summary>
        public static TypeOfCover DetermineTypeOfCover(DhInstantiesModel Model, Guid PVPanelId)
        {
            if (Model.GeefInstantieDeelObjectNaam(PVPanelId, DhDbKlasseEnum.MainPartBDTProperties).ToLower().Contains("pvt"))
            {
                if (Model.GeefInstantieDeelObjectNaam(PVPanelId, DhDbKlasseEnum.BDTPPropertySet).ToLower().Contains("zonder afdekking")) return TypeOfCover.PVTWithoutCover;
                else return TypeOfCover.PVTWithWaterInlMixcedGlass;
            }
            else
            {
                return TypeOfCover.PV;
            }
        }

        public static TypeOfObstruction DetermineTypeOfObstruction(DhInstantiesModel Model, Guid PVPanelId)
        {
            // Compared after trimming but case-sensitively against exact texts. "volledige
            // belemmering", "meest ongunstig", an empty value and any unknown text all give Full.
            var lTekstId = Analysis.ReadPropertyString(Model, PVPanelId, PropertyIds.SubPartShading, "");

            // Determine obstruction object
            if (lTekstId.Trim() == "minimale belemmering")
            {
                return TypeOfObstruction.None;
            }
            else if (lTekstId.Trim() == "constante belemmering")
            {
                return TypeOfObstruction.ConstantObstruction;
            }
            else if (lTekstId.Trim() == "constante overstek")
            {
                return TypeOfObstruction.ConstantOverhang;
            }
            else if (lTekstId.Trim() == "zijbelemmering linkerzijde")
            {
                return TypeOfObstruction.LateralObstructionLeftSide;
            }
            else if (lTekstId.Trim() == "zijbelemmering rechterzijde")
            {
                return TypeOfObstruction.LateralObstructionRightSide;
            }
            else if (lTekstId.Trim() == "zijbelemmering beide zijden")
            {
                return TypeOfObstruction.LateralObstructionBothSide;
            }
            else if (lTekstId.Trim() == "volledige belemmering")
            {
                return TypeOfObstruction.Full;
            }
            else if (lTekstId.Trim() == "meest ongunstig")
            {
                return TypeOfObstruction.Full;
            }
            else
            {
                return TypeOfObstruction.Full;
            }
        }

        public static TypeOfPvModule DetermineTypeOfModule(DhInstantiesModel Model, Guid PVPanelId)
        {
            // The material comes from the property link name and the age class from the
            // classification name, and both are compared case-sensitively.
            var lType = Model.GeefInstantieDeelObjectNaam(PVPanelId, DhDbKlasseEnum.BDTPPropertyLink);
            var lClassificatie = Model.GeefInstantieDeelObjectNaam(PVPanelId, DhDbKlasseEnum.MainPartBDTC);
            var lMonocrystallijn = lType.Contains("monokristallijn");

            // Order matters: material words are tested before the classification, so a type naming
            // amorf never gets a year class, and amorf wins over cadmium, koper and film.
            // Otherwise the classification picks the year band, and "monokristallijn" in the type
            // picks mono over multi. For example, type "monokristallijn" with class "vanaf 2018"
            // gives Monocrystallijn2018, while an unmatched class gives Mono2014 or Multi2014.
            if (lType.Contains("amorf"))
            {
                if (lClassificatie.Contains("multi")) return TypeOfPvModule.AmorfnsiMulti;
                else return TypeOfPvModule.Amorf;
            }
            else if (lType.Contains("cadmium")) return TypeOfPvModule.CIS;
            else if (lType.Contains("koper")) return TypeOfPvModule.CulnS;
            else if (lType.Contains("film")) return TypeOfPvModule.Film;
            else if (lClassificatie.Contains("vanaf 2018")) return lMonocrystallijn ? TypeOfPvModule.Monocrystallijn2018 : TypeOfPvModule.Multi2018;
            else if (lClassificatie.Contains("t/m 2017")) return lMonocrystallijn ? TypeOfPvModule.Monocrystallijn2017 : TypeOfPvModule.Multi2017;
            else if (lClassificatie.Contains("t/m 2014")) return lMonocrystallijn ? TypeOfPvModule.Monocrystallijn2014 : TypeOfPvModule.Multicrystallijn2014;
            else if (lClassificatie.Contains("t/m 2010")) return lMonocrystallijn ? TypeOfPvModule.Monocrystallijn2010 : TypeOfPvModule.Multi2010;
            else return lMonocrystallijn ? TypeOfPvModule.Mono2014 : TypeOfPvModule.Multi2014; // terugkeerhaak op laatste verouderde typen omdat anders op 6jan2022 na middernacht deze berekningen niet meer uitgevoerd kunnen worden
        }

        /// <summary>
        /// Known as 'Meervoudig ingerf/verbluft opgesteld' used in PVotherTypeOfCover
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="PVPanelId"></param>
        /// <returns></returns>
        public static TypeOfIntegrationAndVentilationOfSolarPanels DetermineTypeOfIntegration(DhInstantiesModel Model, Guid PVPanelId)
        {
            // Lowercased before matching. "niet" is tested before "matig", so a text containing
            // both gives NotInlaoLaidOut, and empty or unmatched text gives WellInlaoLaidOut.
            var lTekstId = Analysis.ReadPropertyString(Model, PVPanelId, PropertyIds.SubPartImplementation, "").ToLower();

            if (lTekstId.Contains("niet")) return TypeOfIntegrationAndVentilationOfSolarPanels.NotInlaoLaidOut;
            else if (lTekstId.Contains("matig")) return TypeOfIntegrationAndVentilationOfSolarPanels.ReducedInlaoLaidOut;
            else return TypeOfIntegrationAndVentilationOfSolarPanels.WellInlaoLaidOut;
        }
        #endregion Extracting production system
    }
}
