/*
 * Builds the CalculationZone fixtures that the residential GALTANEX tests compute on. Each
 * generator returns a new zone holding roofs, floors, facades, windows, one uninsulated vertical
 * conduit, heavy construction mass and Woonfunctie usage. The EPW006 zone has no floor. The caller
 * completes it by calling one of AddFloorEPW006a to AddFloorEPW006d, each of which appends a
 * FloorUnderGround floor with different settings. The EPW013 generators reuse one building block
 * at other sizes: 013a doubles it, 013b marks that doubled block as four apartments, the indexed
 * overload returns each of those four on its own, 013c is a quarter size and 013d holds ten
 * dwellings.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DHBDValidatie;

using OverdrachtType = Regelgeving.NTA8800Data.ElementType;
using BegrenzingTypeEnum = Regelgeving.NTA8800Data.BoundingType;
using System.Reflection.Emit;
using Regelgeving.CommonData;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800.Tests
{
    /// <summary>
    /// Onderstaande test is uitgewerkt voor het berekenen van de GALTANEX van appartementen. Hiervoor zijn er drie invullingen
    /// gebruikt. De berekening gebruikt daarvoor de naamconventie:
    ///     EPW0XY
    /// Met:
    ///     X = het nummer van de tabel waar de rekenhulp uit wordt gebruikt;
    ///     Y = de tabel variant. Deze is soms alleen aanwezig (en object dan ook alleen getest) als deze voor loopt op de
    ///         daadwerkelijk opgenomen rekenhulp tabel in de verordening.
    ///  
    /// </summary>
    public partial class GALTANEXWoningbouwTest
    {
        #region EPW: Modelgebouw GALTANEX berekening Woodbouw

        #region  EPW004: GALTANEX_woon - Woningbouw -Buitengevel oriëntaties afhankelijk; Isolatie afhankelijk
        /// <summary>
        /// Builds the EPW004g zone: one dwelling with A_g 96, one roof, one ExteriorSoil ground
        /// floor, four air facades and four windows. It uses the same facade figures as EPW006
        /// (19.2, 32.4, 32.4, 43.2) but passes the diagonal orientations SouthWest, NorthWest,
        /// SouthEast and NorthEast instead of the cardinal ones. The usage function area of 96
        /// equals A_g.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW004g()
        {

            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 96, N_woon=1, N_woon_zi=1, IsDomesticFunction=true};

            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                48d, 6, 0.1, 0.04, 0.162866, 0));
            // vloer begane grond
            zone.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.Horizontal,
                                48, 6, 0.17, 0.04, 0, 28));

            // gevels
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.SouthWest,
                                            19.2, 6, 0.13, 0.04, 0.162075, 90));
            // The orientation argument sets the direction, not the name: this West-named facade is
            // passed NorthWest.
            zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.NorthWest,
                                            32.4, 6, 0.13, 0.04, 0.162075, 90));
            // The Oost-named facade is passed SouthEast. It carries the same 32.4 as the
            // West-named one, so the two side facades differ only in direction.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.SouthEast,
                                            32.4, 6, 0.13, 0.04, 0.162075, 90));
            // The North-named facade is passed NorthEast. Together the four facade figures add up
            // to 19.2 + 32.4 + 32.4 + 43.2 = 127.2.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.NorthEast,
                                            43.2, 6, 0.13, 0.04, 0.162075, 90));


            // All four window calls pass identical arguments and the same SouthWest orientation,
            // so all the glass sits on one side of the zone.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.SouthWest,
                                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.SouthWest,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.SouthWest,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            // Removing or re-orienting one of these four calls is the only change needed to move
            // glass between orientations; the facades stay as they are.
            zone.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.SouthWest,
                                6, 0.13, 0.04, 1.8, 0.7, 90));


            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // LoweredCeiling is assigned explicitly, so the result does not depend on the value
            // the CalculationZone constructor leaves.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 96, Function = GebruiksfunctieEnum.Woonfunctie });

            // A new zone is created on every call, so a test can change the returned object
            // without affecting other tests.
            return zone;

        }
        #endregion
        #region  EPW006: GALTANEX_woon - Woningbouw -Buitengevel oriëntaties afhankelijk; begane grond
        /// <summary>
        /// Builds the EPW006 base zone. It has the same roof, facade and window figures as EPW004g,
        /// but uses the cardinal orientations and has no floor. The caller must add the ground
        /// floor with one of AddFloorEPW006a to AddFloorEPW006d. Each of those appends to Floors,
        /// so calling two of them leaves the zone with two floors of 48.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW006()
        {

            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 96, N_woon = 1, N_woon_zi = 1, IsDomesticFunction = true };

            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                48d, 6, 0.1, 0.04, 0.162866, 0));


            // gevels
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            19.2, 6, 0.13, 0.04, 0.162075, 90)); // south
            // The West-named facade is passed East; the orientation argument decides the
            // direction.
            zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                            32.4, 6, 0.13, 0.04, 0.162075, 90));
            // The Oost-named facade is passed West. Both side facades carry 32.4, so the total for
            // east plus west is the same either way.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                            32.4, 6, 0.13, 0.04, 0.162075, 90));
            // North carries the largest facade figure, 43.2, and gets no windows.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                            43.2, 6, 0.13, 0.04, 0.162075, 90));


            // All four windows are passed South, the same side as the 19.2 facade.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));


            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Set to the same value as in every other generator here, so LoweredCeiling is never a
            // variable between these cases.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 96, Function = GebruiksfunctieEnum.Woonfunctie });

            // Returned without a floor on purpose; a test must add one through an AddFloorEPW006
            // method before calculating.
            return zone;

        }


        /// <summary>
        /// Appends variant a to the given zone: a FloorUnderGround floor with z 0.5 and both R_bf
        /// and R_bw set to 6, the highest R_bf of the four variants. The CreateFloor arguments
        /// differ from the ExteriorSoil floor of EPW004g: 0.15 and 0.17 are passed where that floor
        /// passes 6 and 0.04.
        /// </summary>
        private void AddFloorEPW006a(CalculationZone Zone)
        {
            // vloer begane grond (R_bw en R_bf) >= 6.0 m2.K/W-
            NTA8800Floor floor = CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.FloorUnderGround, OrientatieEnum.Horizontal,
                                48, 0.15, 0.17, 0.17, 0, 28);
            // z is set after CreateFloor and has the same 0.5 in all four variants, so only R_bf
            // (and in variant d, h and U_xw) separates the cases.
            floor.z = 0.5;
            floor.R_bf = 6;
            floor.R_bw = 6;
            // HasVentilationFacility is true in every variant, so none of them covers the false
            // case.
            floor.HasVentilationFacility = true;
            // The floor is added last, after every property is set, so the zone never holds a
            // partly configured floor.
            Zone.Floors.Add(floor);
        }
        /// <summary>
        /// Appends variant b. It matches variant a except that R_bf is lowered to 3.5; R_bw stays
        /// at 6, even though the heading comment names both values.
        /// </summary>
        private void AddFloorEPW006b(CalculationZone Zone)
        {
            // vloer begane grond (R_bw en R_bf) >= 3.5 m2.K/W-
            NTA8800Floor floor = CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.FloorUnderGround, OrientatieEnum.Horizontal,
                                48, 0.15, 0.17, 0.17, 0, 28);
            floor.z = 0.5;
            // 3.5 is the only value that differs from variant a.
            floor.R_bf = 3.5;
            floor.R_bw = 6;
            floor.HasVentilationFacility = true;
            Zone.Floors.Add(floor);
        }
        /// <summary>
        /// Appends variant c, the lower edge of the R_bf values tried here (6, 3.5, 0), again with
        /// R_bw kept at 6.
        /// </summary>
        private void AddFloorEPW006c(CalculationZone Zone)
        {
            // vloer begane grond (R_bw en R_bf) >= 0 m2.K/W-
            NTA8800Floor floor = CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.FloorUnderGround, OrientatieEnum.Horizontal,
                                48, 0.15, 0.17, 0.17, 0, 28);
            floor.z = 0.5;
            // A zero R_bf is passed as-is, with no guard, to exercise the calculation's
            // zero-resistance case.
            floor.R_bf = 0;
            floor.R_bw = 6;
            floor.HasVentilationFacility = true;
            Zone.Floors.Add(floor);
        }
        /// <summary>
        /// Appends variant d. It equals variant a, plus h and U_xw, so that F_f can be checked
        /// against the formula in the comment below.
        /// </summary>
        private void AddFloorEPW006d(CalculationZone Zone)
        {
            // vloer begane grond > andere instellingen.
            NTA8800Floor floor = CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.FloorUnderGround, OrientatieEnum.Horizontal,
                                48, 0.15, 0.17, 0.17, 0, 28);
            floor.z = 0.5;
            floor.R_bf = 6;
            floor.R_bw = 6;
            floor.HasVentilationFacility = true;

            // test F_f = (z + h_i)/ (z + h_i + 0.21m)
            floor.h = 0.25;
            // With z = 0.5 and h = 0.25, the formula above gives (0.5 + 0.25) / (0.5 + 0.25 +
            // 0.21) = 0.75 / 0.96 ≈ 0.781. U_xw 0.16 is set only in this variant.
            floor.U_xw = 0.16;
            // Added after h and U_xw are set, like the other variants.
            Zone.Floors.Add(floor);
        }
        /// <summary>
        /// Builds the EPW006f zone as a whole, floor included. It uses the floor of variant a plus
        /// z_bw 0.5 and A_bw 14. It also splits each facade into an air part and a soil part, so
        /// the facade totals stay those of EPW006.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW006f()
        {
            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 96, N_woon = 1, N_woon_zi = 1, IsDomesticFunction = true };

            // Same CreateFloor arguments as the AddFloorEPW006 variants, built here directly
            // instead of through one of them.
            NTA8800Floor floor = CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.FloorUnderGround, OrientatieEnum.Horizontal,
                    48, 0.15, 0.17, 0.17, 0, 28);
            floor.z = 0.5;
            floor.R_bf = 6;
            floor.R_bw = 6;
            floor.HasVentilationFacility = true;
            // z_bw gets the same 0.5 as z.
            floor.z_bw = 0.5;
            // A_bw 14 equals the sum of the four soil facade figures below: 4 + 3 + 3 + 4.
            floor.A_bw = 14;
            zone.Floors.Add(floor);

            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                    48d, 6, 0.1, 0.04, 0.162866, 0));

            // gevels
            zone.Facades.Add(CreateEnvelopePart("gevel Zuid - lucht", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            15.2, 6, 0.13, 0.04, 0.162075, 90)); // south
            // The air facade figures are those of EPW006 minus their soil parts: 19.2 − 4 = 15.2,
            // 32.4 − 3 = 29.4 and 43.2 − 4 = 39.2. The air parts add to 113.2; with the 14 of soil
            // this gives the 127.2 of EPW006 again.
            zone.Facades.Add(CreateEnvelopePart("gevel West - lucht", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                            29.4, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("gevel Oost - lucht", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                            29.4, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("gevel Noord - lucht", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                            39.2, 6, 0.13, 0.04, 0.162075, 90));
            // The soil facades use ExteriorSoil and pass 0 in the three places where the air
            // facades pass 0.13, 0.04 and 0.162075.
            zone.Facades.Add(CreateEnvelopePart("gevel Zuid - grond", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.South,
                            4, 6, 0, 0, 0, 90));
            zone.Facades.Add(CreateEnvelopePart("gevel West - grond", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.East,
                            3, 6, 0, 0, 0, 90));
            zone.Facades.Add(CreateEnvelopePart("gevel Oost - grond", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.West,
                            3, 6, 0, 0, 0, 90));
            // The North soil part is 4, so North's air and soil parts again add to 43.2.
            zone.Facades.Add(CreateEnvelopePart("gevel Noord - grond", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.North,
                            4, 6, 0, 0, 0, 90));


            // The four South windows are unchanged from EPW006; all glass stays on the air
            // facades.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                            6, 0.13, 0.04, 1.8, 0.7, 90));


            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Kept equal to the other generators, so the soil split and the floor settings are the
            // only changes from EPW006.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 96, Function = GebruiksfunctieEnum.Woonfunctie });

            // Returned complete; unlike GenerateTestingZoneEPW006, no AddFloor call is needed.
            return zone;


        }
        #endregion

        #region  EPW013: GALTANEX_woon - Woningbouw - rekenhulp 500m2
        /// <summary>
        /// Builds EPW013a, a single dwelling with doubled size. A_g is 192, roof and floor are 96
        /// each, South is 38.4 = 2 × 19.2 and North is 86.4 = 2 × 43.2. West and East stay at 32.4,
        /// and eight windows replace four. The floor's last argument is 44 instead of 28, and the
        /// usage area of 192 equals A_g.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW013a()
        {
            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 192, N_woon = 1, N_woon_zi = 1, IsDomesticFunction = true };

            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                96, 6, 0.1, 0.04, 0.162866, 0));
            // vloer begane grond
            zone.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.Horizontal,
                                96, 6, 0.17, 0.04, 0, 44));

            // gevels
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            38.4, 6, 0.13, 0.04, 0.162075, 90)); // south
            // The West-named facade is passed East, as in EPW006.
            zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                            32.4, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                            32.4, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                            86.4, 6, 0.13, 0.04, 0.162075, 90));

            
            // Eight identical South windows, twice the four of EPW006.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 5", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 6", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 7", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            // The eighth window completes the doubling; the four-window generators stop at raam 4.
            zone.Windows.Add(CreateGlassPart("raam 8", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));


            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 2,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Same fixed LoweredCeiling as the other generators.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 192, Function = GebruiksfunctieEnum.Woonfunctie });

            return zone;
        }
        /// <summary>
        /// Builds EPW013b. Its envelope is the same as EPW013a, with the facades added in a
        /// different order. It is marked as four dwellings: N_woon and N_woon_zi are 4, the conduit
        /// has N_FloorLayer 4, the usage is split into four areas of 48, and
        /// PartOfResidentialBuilding is true.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW013b()
        {
            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 192, N_woon = 4, N_woon_zi = 4, IsDomesticFunction = true };

            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                        96, 6, 0.1, 0.04, 0.162866, 0));
            // vloer begane grond
            zone.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.Horizontal,
                                96, 6, 0.17, 0.04, 0, 44));

            // gevels
            zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                        32.4, 6, 0.13, 0.04, 0.162075, 90));
            // The Oost-named facade is passed West, as in EPW013a.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                        32.4, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                        38.4, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                        86.4, 6, 0.13, 0.04, 0.162075, 90));

            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 3", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 4", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 5", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 6", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 7", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));
            // Eight South windows, the same as EPW013a; the indexed overload hands out two to each
            // apartment.
            zone.Windows.Add(CreateGlassPart("raam 8", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));


            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 4,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Same fixed LoweredCeiling as EPW013a, so only the dwelling count and the usage split
            // differ from it.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 48, Function = GebruiksfunctieEnum.Woonfunctie });
            // The four usage functions of 48 add to 192, which matches A_g, and their count
            // matches N_woon 4.
            zone.UsageFunctions.Add(new UsageFunction { Area = 48, Function = GebruiksfunctieEnum.Woonfunctie });
            zone.UsageFunctions.Add(new UsageFunction { Area = 48, Function = GebruiksfunctieEnum.Woonfunctie });
            zone.UsageFunctions.Add(new UsageFunction { Area = 48, Function = GebruiksfunctieEnum.Woonfunctie });

            // Only this method and its indexed overload set PartOfResidentialBuilding; the other
            // generators leave the constructor's value.
            zone.PartOfResidentialBuilding = true; // appartement deelgebouw
            // Returns the whole four-apartment block; GenerateTestingZoneEPW013b(int) gives each
            // apartment on its own.
            return zone;
        }
        /// <summary>
        /// Returns one of the four apartments that make up EPW013b, chosen by ZoneIndex 1 to 4,
        /// each with A_g 48, one dwelling and a conduit of N_FloorLayer 1. Summed over the four
        /// indices, the parts equal EPW013b: roof 2 × 48 = 96, floor 2 × 48 = 96 (last argument 2 ×
        /// 22 = 44), side facades 2 × 16.2 = 32.4 each, South 4 × 9.6 = 38.4, North 4 × 21.6 = 86.4
        /// and windows 4 × 2 = 8. Any other index still returns a zone, with only South, North and
        /// two windows.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW013b(int ZoneIndex)
        {
            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 48, N_woon = 1, N_woon_zi = 1, IsDomesticFunction = true };

            // Indices 1 and 2 get the roof and indices 3 and 4 get the floor, so no apartment has
            // both. No check rejects values outside 1 to 4.
            if (ZoneIndex == 1 || ZoneIndex == 2)
            {
                //dak
                zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                    48, 6, 0.1, 0.04, 0.162866, 0));
            }
            // The floor passes 22 as its last argument, half of the 44 in EPW013b, so two floors
            // restore the total.
            if (ZoneIndex == 3 || ZoneIndex == 4)
            {
                // vloer begane grond
                zone.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.Horizontal,
                                    48, 6, 0.17, 0.04, 0, 22));
            }
            // gevels
            if(ZoneIndex == 1 || ZoneIndex == 3)
                zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                            16.2, 6, 0.13, 0.04, 0.162075, 90));
            // Indices 1 and 3 get the West-named facade (passed East) and 2 and 4 the Oost-named
            // one (passed West). Each apartment has exactly one side facade of 16.2, half of 32.4.
            if (ZoneIndex == 2 || ZoneIndex == 4)
                zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                            16.2, 6, 0.13, 0.04, 0.162075, 90));
            // South and North are added for every index, so each apartment carries a quarter of
            // the whole block's South and North facades.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                        9.6, 6, 0.13, 0.04, 0.162075, 90));
            // 21.6 is 86.4 divided by 4.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                        21.6, 6, 0.13, 0.04, 0.162075, 90));

            // Two windows per apartment; over the four indices this gives the eight windows of
            // EPW013b.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            6, 0.13, 0.04, 1.8, 0.7, 90));
            zone.Windows.Add(CreateGlassPart("raam 2", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                6, 0.13, 0.04, 1.8, 0.7, 90));


            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 1,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Same fixed LoweredCeiling, so the apartments sum to the whole block in every input.
            zone.LoweredCeiling = false;

            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 48, Function = GebruiksfunctieEnum.Woonfunctie });

            // Flagged like the whole EPW013b zone, so a per-apartment result can be compared with
            // the whole block.
            zone.PartOfResidentialBuilding = true; // appartement deelgebouw
            // A new zone is built for each index, so the four apartments share no objects.
            return zone;
        }
        /// <summary>
        /// Builds EPW013c, a small single dwelling with A_g 24. Roof and floor are 24 (the floor's
        /// last argument is 20), South is 4.8 = 19.2 / 4, North is 10.8 = 43.2 / 4, and each side
        /// facade is 16.2 = 32.4 / 2. It has one South window.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW013c()
        {
            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 24, N_woon = 1, N_woon_zi = 1, IsDomesticFunction = true };
 
            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                    24, 6, 0.1, 0.04, 0.162866, 0));
            // vloer begane grond
            zone.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.Horizontal,
                                24, 6, 0.17, 0.04, 0, 20));

            // gevels
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                    4.8, 6, 0.13, 0.04, 0.162075, 90));
            // Here the orientation matches the name: West-named is passed West and Oost-named
            // East, the reverse of EPW006 and EPW013a/b. Both are 16.2, so the totals are the same
            // either way.
            zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                        16.2, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                        16.2, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                        10.8, 6, 0.13, 0.04, 0.162075, 90));

            // A single window, a quarter of the four in EPW006.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                            6, 0.13, 0.04, 1.8, 0.7, 90));

            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 1,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Same fixed LoweredCeiling as the larger variants.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 24, Function = GebruiksfunctieEnum.Woonfunctie });
            // The usage area of 24 matches A_g.
            return zone;
        }
        /// <summary>
        /// Builds EPW013d, ten dwellings in one zone: A_g 960, N_woon and N_woon_zi 10, a conduit
        /// of N_FloorLayer 10 and usage 960. The facades are ten times those of EPW006 (192, 324,
        /// 324, 432). The roof and floor stay at the single-unit 48, with the floor's last argument
        /// at 28.
        /// </summary>
        private CalculationZone GenerateTestingZoneEPW013d()
        {
            // test obj init
            CalculationZone zone = new CalculationZone() { A_g = 960, N_woon = 10, N_woon_zi = 10, IsDomesticFunction = true };

            //dak
            zone.Roofs.Add(CreateEnvelopePart("dak", EnvelopePartType.Roof, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.Horizontal,
                                    48, 6, 0.1, 0.04, 0.162866, 0));
            // vloer begane grond
            zone.Floors.Add(CreateFloor("bg vloer", EnvelopePartType.ExteriorFloor, BegrenzingTypeEnum.ExteriorSoil, OrientatieEnum.Horizontal,
                                48, 6, 0.17, 0.04, 0, 28));

            // gevels
            zone.Facades.Add(CreateEnvelopePart("buitengevel Zuid", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                                        192, 6, 0.13, 0.04, 0.162075, 90));
            // As in EPW013c, the West-named facade is passed West and the Oost-named facade East.
            zone.Facades.Add(CreateEnvelopePart("buitengevel West", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.West,
                                        324, 6, 0.13, 0.04, 0.162075, 90));
            zone.Facades.Add(CreateEnvelopePart("buitengevel Oost", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.East,
                                        324, 6, 0.13, 0.04, 0.162075, 90));
            // 432 is 10 × 43.2.
            zone.Facades.Add(CreateEnvelopePart("buitengevel Noord", EnvelopePartType.Exterior, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.North,
                                        432, 6, 0.13, 0.04, 0.162075, 90));
            
            
            // One window passes 240 = 10 × 4 × 6, standing in for the forty identical windows of
            // ten EPW006 units.
            zone.Windows.Add(CreateGlassPart("raam 1", EnvelopePartType.Window, BegrenzingTypeEnum.ExteriorAir, OrientatieEnum.South,
                             240, 0.13, 0.04, 1.8, 0.7, 90));

            // daarnaast zijn er map defaults ingevuld in de constructor van de zone; dat moet pas veranderen als sommige van die instellingen voor deze berekening van belang of onbelangrijk zijn.
            // toevoegen leidingschachten
            zone.VerticalConduits.Add(new VerticalConduit()
            {
                Name = "default conduit",
                N_FloorLayer = 10,
                Insulated = false
            });

            // NTA 8800 paragraaf 9.4.4.1, tabel 9.16; waarden om in te vullen in de constructiemassa (default (middel)zwaar ) ingevuld (tabel 9.32)
            zone.ConstructionMass = ConstructionMassType.Heavy;
            // Same fixed LoweredCeiling as every other generator.
            zone.LoweredCeiling = false;


            //test case geval "zone 4-1"
            zone.UsageFunctions.Add(new UsageFunction { Area = 960, Function = GebruiksfunctieEnum.Woonfunctie });

            // Returned as one zone; this variant has no per-dwelling overload.
            return zone;
        }
        #endregion 

        #endregion 
    }

}
