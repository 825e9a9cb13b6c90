/*
 * Builds a set of fixed CalculationZone fixtures for GALTANEXWoningbouwTest, one per method, and
 * each call constructs a new zone. Every method fills the same skeleton: the zone-level figures,
 * one roof, one ground floor, four facades, four windows, one vertical conduit, construction mass,
 * ceiling flag and a single usage function. The envelope parts come from the class's
 * CreateEnvelopePart, CreateFloor and CreateGlassPart helpers, called with positional arguments
 * only. The variants differ only in a few of those positions and in the orientations passed. The
 * methods share no fields, so they can be called in any order and any number of times.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.CommonData;
using Regelgeving.NEN1068.Models.Data;
using Regelgeving.NTA8800.Models.Data;
using Regelgeving.NTA8800.Models.Deprecated;
using Regelgeving.NTA8800.Models.Helpers;
using Regelgeving.NTA8800.Models.Items;
using Regelgeving.NTA8800.Models.Logic;
using Regelgeving.NTA8800Data;
using Regelgeving.Rapportage.AlgemeenRapport;
namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {
        #region RC2

        /// <summary>
        /// Baseline variant. In the sixth argument position the opaque parts take three different
        /// values: 0.22 for the roof, 0.15 for the floor and 0.85 for each facade. Every window
        /// passes 5.4 and 0.85 in its ninth and tenth positions. All later methods keep this layout
        /// and change only the values noted on them, so comparing a method with this one shows
        /// exactly what it varies.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW002a()
        {
            // These zone-level values are the same in every method here. A_g of 96 equals the roof
            // and floor fifth arguments summed (48 + 48) and also the UsageFunction area set
            // below.
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            // The roof passes orientation X and 0 in its last position, where the facades and
            // windows pass 90 and the floor passes 28. The seventh and eighth arguments (0.10 and
            // 0.04 here) stay fixed across all variants. The ninth stays 0 until the EPW004
            // methods set it.
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 0.22, 0.10, 0.04, 0, 0));
            // The floor is built with CreateFloor rather than CreateEnvelopePart and is the only
            // part bounded by FreeTerrain; every other part uses BegrenzingTypeEnum.Unheated. Its
            // ninth argument stays 0 in every variant, including the EPW004 ones that set that
            // position on the roof and facades.
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 0.15, 0.17, 0.04, 0, 28));
            // The four facade fifth arguments add up to 19.2 + 32.4 + 32.4 + 43.2 = 127.2. These
            // values and the name strings are kept in every method, and only the orientation and
            // the numeric arguments vary. In the EPW004 methods the name therefore no longer
            // matches the orientation passed.
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 19.2, 0.85, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 32.4, 0.85, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 32.4, 0.85, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 43.2, 0.85, 0.13, 0.04, 0, 90));
            // The four windows differ only in their names. Each passes 6 as its fifth argument, 24
            // across all four, and all of them share one orientation: ZUID here, the same as the
            // facade named Zuid. CreateGlassPart takes the 0.13 and 0.04 pair before its two
            // varying values, an order unlike the opaque-part helpers.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 5.4, 0.85, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 5.4, 0.85, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 5.4, 0.85, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 5.4, 0.85, 90));
            // Every method adds exactly one vertical conduit with N_FloorLayer 2 and Insulated
            // false.
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            // ConstructionMass N and LoweredCeiling false are assigned after the envelope parts.
            // Like the conduit, they are identical across all variants.
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            // A single bijeenkomst usage function covers the full 96, matching A_g, so the zone
            // area is not divided among several functions.
            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Same as GenerateTestingZoneEPW002a apart from the numeric inputs. Every opaque part now
        /// passes 2.5 in its sixth position instead of the mixed 0.22, 0.15 and 0.85. Each window
        /// passes 1.8 and 0.7 instead of 5.4 and 0.85. The orientations are still the baseline
        /// ones, with all four windows facing ZUID.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW002b()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            // The same 2.5 is used on the roof, the floor and all facades, so in this position the
            // opaque parts no longer differ from each other. The ninth argument is still 0 on
            // every part.
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 2.5, 0.10, 0.04, 0, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 2.5, 0.17, 0.04, 0, 28));
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 19.2, 2.5, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 32.4, 2.5, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 32.4, 2.5, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 43.2, 2.5, 0.13, 0.04, 0, 90));
            // The window pair 1.8 and 0.7 introduced here is reused unchanged by all six EPW004
            // methods.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Keeps the EPW002b layout but raises the sixth argument of every opaque part from 2.5 to
        /// 6. It also raises the window ninth argument from 1.8 to 2.7 while leaving the tenth at
        /// 0.7. Orientations remain the baseline ones.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW003a()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            // The value 6 set here on all opaque parts carries over to every EPW004 method. Those
            // methods differ from this one only in orientations, in window values and in the ninth
            // argument.
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 19.2, 6, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 32.4, 6, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 32.4, 6, 0.13, 0.04, 0, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 43.2, 6, 0.13, 0.04, 0, 90));
            // This is the only method that pairs 2.7 with 0.7 for the windows; the EPW004 methods
            // return to 1.8.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 2.7, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 2.7, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 2.7, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 6, 0.13, 0.04, 2.7, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Starts the EPW004 series. It keeps EPW003a's opaque values, returns the windows to 1.8
        /// and 0.7, and sets a nonzero ninth argument on the roof and facades. Here every facade is
        /// turned 45 degrees clockwise from its baseline direction, for example Zuid to ZUIDWEST
        /// and Noord to NOORDOOST. The windows follow the Zuid facade to ZUIDWEST.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004a()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            // The roof passes 0.162866 in its ninth position and each facade passes 0.162075,
            // while the floor keeps 0. All six EPW004 methods repeat these values, so they differ
            // from one another only in orientations.
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0.162866, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 19.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDOOST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 43.2, 6, 0.13, 0.04, 0.162075, 90));
            // The windows keep the orientation given to the facade named Zuid.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Variant that swaps the baseline directions in pairs. The facade named Zuid faces WEST
        /// and the one named West faces ZUID. Likewise the facade named Oost faces NOORD and the
        /// one named Noord faces OOST. The windows face WEST, again matching the facade named Zuid.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004b()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0.162866, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            // Each pair exchanges directions, so the 19.2 facade now sits on WEST and the 43.2
            // facade on OOST, while the two 32.4 facades take ZUID and NOORD.
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 19.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 43.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Variant with the facades on the four diagonals: Zuid on NOORDOOST, West on NOORDWEST,
        /// Oost on ZUIDOOST and Noord on ZUIDWEST. Unlike the other EPW004 methods, the windows
        /// face NOORDWEST, the direction of the facade named West, not the one named Zuid.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004c()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0.162866, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 19.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDOOST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 43.2, 6, 0.13, 0.04, 0.162075, 90));
            // This window orientation is the only difference between this method and
            // GenerateTestingZoneEPW004e, which uses the same facade layout.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Variant that swaps only Zuid and Noord: the 19.2 facade faces NOORD and the 43.2 facade
        /// faces ZUID, while West and Oost keep their baseline directions. The windows face NOORD
        /// together with the facade named Zuid.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004d()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0.162866, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 19.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 43.2, 6, 0.13, 0.04, 0.162075, 90));
            // With this layout all glazing faces NOORD and the largest facade value, 43.2, faces
            // ZUID, the reverse of the baseline.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Same facade layout as GenerateTestingZoneEPW004c, but the windows face NOORDOOST, the
        /// direction of the facade named Zuid. Comparing the two methods isolates the effect of the
        /// window orientation alone.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004e()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0.162866, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 19.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDWEST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDOOST, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUIDWEST, 43.2, 6, 0.13, 0.04, 0.162075, 90));
            // All four windows switch together; no method here splits the windows over more than
            // one orientation.
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORDOOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }

        /// <summary>
        /// Variant that moves each facade by a quarter turn, though not all in the same direction.
        /// Zuid faces OOST, West faces NOORD, Oost faces ZUID and Noord faces WEST. The windows
        /// face OOST with the facade named Zuid.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004f()
        {
            CalculationZone z = new CalculationZone
            {
                A_g = 96,
                N_woon = 1,
                N_woon_zi = 1.0,
                IsDomesticFunction = true
            };
            z.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.Unheated, OrientatieEnum.X, 48, 6, 0.10, 0.04, 0.162866, 0));
            z.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.Floor, BegrenzingTypeEnum.FreeTerrain, OrientatieEnum.X, 48, 6, 0.17, 0.04, 0, 28));
            // The two 32.4 facades now sit on NOORD and ZUID, and the 19.2 and 43.2 facades on
            // OOST and WEST, the reverse of the baseline, where the 32.4 pair faced WEST and OOST.
            z.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 19.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.NOORD, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.ZUID, 32.4, 6, 0.13, 0.04, 0.162075, 90));
            z.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Facade, BegrenzingTypeEnum.Unheated, OrientatieEnum.WEST, 43.2, 6, 0.13, 0.04, 0.162075, 90));
            z.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.Unheated, OrientatieEnum.OOST, 6, 0.13, 0.04, 1.8, 0.7, 90));
            z.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            }
            );
            z.ConstructionMass = ConstructionMassType.N;
            z.LoweredCeiling = false;

            // The usage function, like the other non-envelope settings, is identical to every
            // earlier method, so this method's result differs from GenerateTestingZoneEPW004a only
            // in facade and window orientations.
            z.UsageFunctions.Add(new UsageFunction
            {
                Area = 96,
                Function = GebruiksfunctieEnum.bijeenkomst
            });
            return z;
        }
        #endregion
    }
}
