/*
 * Builds a fixed apartment model in memory and checks the heat values that ISSO51Calculation
 * produces for it against hard-coded expectations. The model has ten rooms: the eight that the
 * tests assert on, a stairwell room marked unheated, and a room named Buren. Each test method asks
 * MaakWoning for a fresh ISSO51Building and assigns it to a new ISSO51Calculation. It then runs
 * either the whole-building capacity calculation or one of the per-room heat loss methods, with -9
 * as the temperature argument. Rooms sit in the building's Rooms collection under Guid keys held
 * in instance fields, and envelope parts name their neighbouring room by those same Guids, so keys
 * and references must stay in step. Every envelope part is made by MaakSchilDeel, and results are
 * compared after rounding with Afronden, within a small tolerance.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.CommonData;
using Regelgeving.ISSO51;
using System;

namespace Regelgeving.ISSO51.Tests
{
    /// <summary>
    /// MSTest creates a new instance of this class for each test method, so the Guid fields at the
    /// bottom get new values per test and no room objects or computed results carry over from one
    /// test to the next.
    /// </summary>
    [TestClass()]
    public class PortiekwoningTest
    {
        #region Publiek

        /// <summary>
        /// Runs the full building calculation once, then checks the total plus three values for
        /// each of the eight asserted rooms. The room values are read from Phi_T, Phi_V and Phi_hu
        /// on the room objects after CalculateBuildingHeatingCapacity has run on the same Gebouw,
        /// so every room assertion must stay below that call.
        /// </summary>
        [TestMethod()]
        public void PortiekwoningAansluitvermogenTest()
        {
            // The same -9 is used by all three tests, and every expected number in this class is
            // tied to it; changing it here without changing the other two tests breaks the
            // agreement between the building-level and per-room expectations.
            Double Tb = -9;

            // The calculation gets only its Building before it runs; no other property is set, so
            // the results depend only on the model built by MaakWoning.
            ISSO51Calculation Gebouw = new ISSO51Calculation
            {
                Building = MaakWoning()
            };

            // Besides returning the building total, this call is what the later assertions rely on
            // to leave per-room results on the rooms. Skipping it would leave those properties
            // unset for the asserts below.
            Double testPhi_HL = Gebouw.CalculateBuildingHeatingCapacity(Tb);
            // Each result is rounded to the precision of its expected value, so this delta only
            // absorbs floating-point leftovers of the rounding, for example 845.2000000001. A real
            // difference of 0.1 in the last shown digit still fails.
            Double cMargeTest = 0.01;

            // The 1 passed to Afronden goes with expected values written to one decimal. The other
            // two tests pass 0 and expect whole numbers.
            int cAfronding = 1;

            // The total is asserted before any room value, so when it fails MSTest stops the test
            // there and none of the room checks run.
            Assert.AreEqual(5549.5, testPhi_HL.Afronden(cAfronding), cMargeTest); // Totaal

            // These Phi_T expectations agree with the transmission test further down once rounded
            // to whole numbers, for example 845.2 here and 845 there for Woonkamer. A change to
            // one set normally needs the matching change in the other.
            Assert.AreEqual(845.2, Gebouw.Building.Rooms[cIdWoonkamer].Phi_T.Afronden(cAfronding), cMargeTest); // Woonkamer
            Assert.AreEqual(437.5, Gebouw.Building.Rooms[cIdKeuken].Phi_T.Afronden(cAfronding), cMargeTest); // Keuken
            Assert.AreEqual(225.2, Gebouw.Building.Rooms[cIdBadkamer].Phi_T.Afronden(cAfronding), cMargeTest); // Badkamer
            Assert.AreEqual(403.7, Gebouw.Building.Rooms[cIdSlaapkamer1].Phi_T.Afronden(cAfronding), cMargeTest); // Slaapkamer1
            Assert.AreEqual(329.8, Gebouw.Building.Rooms[cIdSlaapkamer2].Phi_T.Afronden(cAfronding), cMargeTest); // Slaapkamer2
            Assert.AreEqual(461.8, Gebouw.Building.Rooms[cIdSlaapkamer3].Phi_T.Afronden(cAfronding), cMargeTest); // Slaapkamer3
            // The model gives Entree and Toilet a T_i of 18, while their inner walls border rooms
            // at 20 or 22. The transmission values expected for these two rooms are negative.
            Assert.AreEqual(-42.7, Gebouw.Building.Rooms[cIdEntree].Phi_T.Afronden(cAfronding), cMargeTest); // Entree
            Assert.AreEqual(-29.2, Gebouw.Building.Rooms[cIdToilet].Phi_T.Afronden(cAfronding), cMargeTest); // Toilet

            // The Phi_V block pairs with the outside-air test in the same way: 949 here and 949
            // there, 25.6 here and 26 there.
            Assert.AreEqual(949, Gebouw.Building.Rooms[cIdWoonkamer].Phi_V.Afronden(cAfronding), cMargeTest); // Woonkamer
            Assert.AreEqual(25.6, Gebouw.Building.Rooms[cIdKeuken].Phi_V.Afronden(cAfronding), cMargeTest); // Keuken
            Assert.AreEqual(114.8, Gebouw.Building.Rooms[cIdBadkamer].Phi_V.Afronden(cAfronding), cMargeTest); // Badkamer
            Assert.AreEqual(293.8, Gebouw.Building.Rooms[cIdSlaapkamer1].Phi_V.Afronden(cAfronding), cMargeTest); // Slaapkamer1
            Assert.AreEqual(404, Gebouw.Building.Rooms[cIdSlaapkamer2].Phi_V.Afronden(cAfronding), cMargeTest); // Slaapkamer2
            Assert.AreEqual(428.1, Gebouw.Building.Rooms[cIdSlaapkamer3].Phi_V.Afronden(cAfronding), cMargeTest); // Slaapkamer3
            // Entree is an InsideAir room with T_t 20 above its T_i of 18, and its expected Phi_V
            // is negative (-77.7, which becomes -78 in the outside-air test).
            Assert.AreEqual(-77.7, Gebouw.Building.Rooms[cIdEntree].Phi_V.Afronden(cAfronding), cMargeTest); // Entree
            // Toilet has T_t equal to its T_i (both 18) and expects a Phi_V of exactly 0.
            Assert.AreEqual(0.0, Gebouw.Building.Rooms[cIdToilet].Phi_V.Afronden(cAfronding), cMargeTest); // Toilet

            // No other test in this class checks Phi_hu, so these eight lines are its only
            // coverage. The two T_i 18 rooms, Entree and Toilet, expect 0 here.
            Assert.AreEqual(303, Gebouw.Building.Rooms[cIdWoonkamer].Phi_hu.Afronden(cAfronding), cMargeTest); // Woonkamer
            Assert.AreEqual(78.2, Gebouw.Building.Rooms[cIdKeuken].Phi_hu.Afronden(cAfronding), cMargeTest); // Keuken
            Assert.AreEqual(57.4, Gebouw.Building.Rooms[cIdBadkamer].Phi_hu.Afronden(cAfronding), cMargeTest); // Badkamer
            Assert.AreEqual(117.8, Gebouw.Building.Rooms[cIdSlaapkamer1].Phi_hu.Afronden(cAfronding), cMargeTest); // Slaapkamer1
            Assert.AreEqual(123.9, Gebouw.Building.Rooms[cIdSlaapkamer2].Phi_hu.Afronden(cAfronding), cMargeTest); // Slaapkamer2
            Assert.AreEqual(150.3, Gebouw.Building.Rooms[cIdSlaapkamer3].Phi_hu.Afronden(cAfronding), cMargeTest); // Slaapkamer3
            Assert.AreEqual(0.0, Gebouw.Building.Rooms[cIdEntree].Phi_hu.Afronden(cAfronding), cMargeTest); // Entree
            Assert.AreEqual(0.0, Gebouw.Building.Rooms[cIdToilet].Phi_hu.Afronden(cAfronding), cMargeTest); // Toilet
        }

        /// <summary>
        /// Calls CalculateRoomHeatLossTransmission directly for each room, with 1.0 as the third
        /// argument, and compares whole-number results. CalculateBuildingHeatingCapacity is never
        /// run in this test, so these values come from the per-room method on an untouched model.
        /// </summary>
        [TestMethod()]
        public void PortiekwoningWarmteverliesTransmissieTest()
        {
            // Must stay equal to the value in the first test, or its Phi_T expectations and the
            // ones here stop describing the same case.
            Double tb = -9;

            ISSO51Calculation Gebouw = new ISSO51Calculation
            {
                Building = MaakWoning()
            };

            // With rounding to 0 decimals and a delta of 0.001, the rounded result must land on
            // the integer itself. An unrounded 845.2 passes, but one that rounds to 846 fails.
            Assert.AreEqual(845, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdWoonkamer], tb, 1.0).Afronden(0), 0.001); // Woonkamer
            Assert.AreEqual(437, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdKeuken], tb, 1.0).Afronden(0), 0.001); // Keuken
            Assert.AreEqual(225, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdBadkamer], tb, 1.0).Afronden(0), 0.001); // Badkamer
            Assert.AreEqual(404, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdSlaapkamer1], tb, 1.0).Afronden(0), 0.001); // Slaapkamer1
            Assert.AreEqual(330, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdSlaapkamer2], tb, 1.0).Afronden(0), 0.001); // Slaapkamer2
            Assert.AreEqual(462, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdSlaapkamer3], tb, 1.0).Afronden(0), 0.001); // Slaapkamer3
            // Negative as in the first test: -42.7 there rounds to -43 here, and -29.2 rounds to
            // -29 on the next line.
            Assert.AreEqual(-43, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdEntree], tb, 1.0).Afronden(0), 0.001); // Entree
            Assert.AreEqual(-29, Gebouw.CalculateRoomHeatLossTransmission(Gebouw.Building.Rooms[cIdToilet], tb, 1.0).Afronden(0), 0.001); // Toilet
        }

        /// <summary>
        /// Same pattern as the transmission test, but for CalculateRoomHeatLossOutsideAir; each
        /// expectation is the first test's Phi_V rounded to a whole number.
        /// </summary>
        [TestMethod()]
        public void PortiekwoningWarmteverliesBuitenluchtTest()
        {
            Double tb = -9;

            ISSO51Calculation Gebouw = new ISSO51Calculation
            {
                Building = MaakWoning()
            };

            // Woonkamer and the three bedrooms are the OutsideAir rooms, and they carry the four
            // largest expectations here (949, 428, 404, 294). Keuken, Badkamer, Entree and Toilet
            // are InsideAir rooms.
            Assert.AreEqual(949, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdWoonkamer], tb, 1.0).Afronden(0), 0.001); // Woonkamer
            Assert.AreEqual(26, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdKeuken], tb, 1.0).Afronden(0), 0.001); // Keuken
            Assert.AreEqual(115, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdBadkamer], tb, 1.0).Afronden(0), 0.001); // Badkamer
            Assert.AreEqual(294, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdSlaapkamer1], tb, 1.0).Afronden(0), 0.001); // Slaapkamer1
            Assert.AreEqual(404, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdSlaapkamer2], tb, 1.0).Afronden(0), 0.001); // Slaapkamer2
            Assert.AreEqual(428, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdSlaapkamer3], tb, 1.0).Afronden(0), 0.001); // Slaapkamer3
            Assert.AreEqual(-78, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdEntree], tb, 1.0).Afronden(0), 0.001); // Entree
            // A zero expectation with a 0.001 delta still needs the unrounded value to round to 0,
            // so any value that rounds to 1 or -1 fails.
            Assert.AreEqual(0, Gebouw.CalculateRoomHeatLossOutsideAir(Gebouw.Building.Rooms[cIdToilet], tb, 1.0).Afronden(0), 0.001); // Toilet
        }

        #endregion Publiek

        #region Private

        /// <summary>
        /// Builds the living room. It is the only room with HasThermostat set and has the most
        /// envelope parts of any room, eleven: one from the initializer and ten from the Add calls.
        /// </summary>
        private ISSO51Room MaakWoonkamer()
        {
            // q_v equals A_g times 0.0009 (30.3 × 0.0009 = 0.02727), and the three bedrooms follow
            // the same ratio, so changing A_g alone leaves q_v unchanged. EnvelopeParts = { ... }
            // is a collection initializer: it adds to the list the room already holds instead of
            // assigning a new one, so the Add calls below append after this first part.
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Woonkamer",
                Type = RoomType.LivingRoom,
                IsInside = true,
                IsHeated = true,
                HasThermostat = true,
                VentilationAirType = RoomVentilationAirType.OutsideAir,
                A_g = 30.3,
                T_i = 20,
                q_is = 0.0,
                q_v = 0.02727,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0,
                EnvelopeParts = {
                    MaakSchilDeel("ws wand", Schiltype:EnvelopePartType.Wall, Begrenzing:BegrenzingTypeEnum.ToOutsideSub, Orientatie:OrientatieEnum.Unknown, AangrenzendeRuimteId:cIdBuren, A:19.35, U:2.08,DU_TB:0.0,
                    Ta:15, c_z:0.5) }
            };

            // Parts to the outside carry Guid.Empty as their adjacent id, because no room in the
            // model is on the other side. In the heated rooms they are the only parts with a
            // non-zero DU_TB (0.05) and an orientation other than Unknown.
            Room.EnvelopeParts.Add(MaakSchilDeel("buitenwand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 7.29, U: 0.2, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("raam", Schiltype: EnvelopePartType.Window, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 3.71, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("balkondeur", Schiltype: EnvelopePartType.Door, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.South, AangrenzendeRuimteId: Guid.Empty, A: 2.16, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("schil bij deur", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.South, AangrenzendeRuimteId: Guid.Empty, A: 0.36, U: 0.20, DU_TB: 0.05));
            // Every ToInsideSub wall between two flat rooms has a twin in the neighbouring room
            // with the same area and U. For example, 11.20 at 2.17 here matches "bi woonkamer" in
            // MaakSlaapkamer1. Editing one side without the other makes the two rooms disagree
            // about their shared wall.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 1", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer1, A: 11.20, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 2.51, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi toilet", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdToilet, A: 3.12, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBadkamer, A: 3.64, U: 2.17, DU_TB: 0.0, Ta: 22));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi keuken", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdKeuken, A: 7.36, U: 2.17, DU_TB: 0.0, Ta: 20));
            // In every heated room, floor and ceiling have an area equal to the room's A_g (30.3
            // here) and name cIdBuren as the adjacent room. Their Ta of 15 matches the T_i given
            // to that room in MaakBuren.
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 30.3, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 30.3, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds the kitchen, an InsideAir room whose T_t of 20 equals its T_i. It is the only
        /// room with a non-zero q_is (0.0001), and it still expects a positive Phi_V of 25.6.
        /// </summary>
        private ISSO51Room MaakKeuken()
        {
            // q_v is the same 0.02727 as in the living room even though A_g is 14.94, so the A_g ×
            // 0.0009 ratio of the living room and bedrooms does not hold here.
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Keuken",
                Type = RoomType.Kitchen,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.InsideAir,
                A_g = 14.94,
                T_i = 20,
                T_t = 20,
                q_is = 0.0001,
                q_v = 0.02727,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0,
                EnvelopeParts = {
                    MaakSchilDeel("ws wand", Schiltype:EnvelopePartType.Wall, Begrenzing:BegrenzingTypeEnum.ToOutsideSub, Orientatie:OrientatieEnum.Unknown, AangrenzendeRuimteId:cIdBuren, A:13.91, U:2.08,DU_TB:0.0,
                    Ta:15, c_z:0.5) }
            };

            // The shared-wall areas 7.36, 4.86 and 9.05 match the twin walls in MaakWoonkamer,
            // MaakBadkamer and MaakSlaapkamer2.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi woonkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdWoonkamer, A: 7.36, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBadkamer, A: 4.86, U: 2.17, DU_TB: 0.0, Ta: 22));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 2", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer2, A: 9.05, U: 2.17, DU_TB: 0.0, Ta: 20));
            // The kitchen's outside wall, window and door all face East, and each carries DU_TB
            // 0.05 like the other outside parts.
            Room.EnvelopeParts.Add(MaakSchilDeel("buitenwand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 3.98, U: 0.20, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("raam", Schiltype: EnvelopePartType.Window, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 1.20, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("deur", Schiltype: EnvelopePartType.Door, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 2.18, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 14.94, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 14.94, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds the bathroom, which has the highest T_i in the model (22) and a T_t of 18 below
        /// it. It has no part to the outside: five walls to flat rooms plus a floor and ceiling
        /// toward cIdBuren.
        /// </summary>
        private ISSO51Room MaakBadkamer()
        {
            // Unlike the living room and kitchen, this room starts with an empty EnvelopeParts, so
            // all seven parts come from the Add calls below.
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Badkamer",
                Type = RoomType.Bathroom,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.InsideAir,
                A_g = 4.77,
                T_i = 22,
                T_t = 18,
                q_is = 0.0,
                q_v = 0.023913,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0
            };

            // The walls' Ta values are the T_i of the room on the other side: 20 for Keuken and
            // Woonkamer and Slaapkamer 2, 18 for Toilet and Entree.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi keuken", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdKeuken, A: 4.86, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi woonkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdWoonkamer, A: 3.64, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi toilet", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdToilet, A: 3.14, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 4.86, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 2", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer2, A: 6.78, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 4.77, U: 2.5, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 4.77, U: 2.5, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds bedroom 1. Its outside wall, window and door all face North, and one of its walls
        /// borders the unheated stairwell.
        /// </summary>
        private ISSO51Room MaakSlaapkamer1()
        {
            // q_v 0.008442 equals 9.38 × 0.0009, the same ratio as in the living room.
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Slaapkamer 1",
                Type = RoomType.Bedroom,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.OutsideAir,
                A_g = 9.38,
                T_i = 20,
                q_is = 0.0,
                q_v = 0.008442,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0
            };

            Room.EnvelopeParts.Add(MaakSchilDeel("bi woonkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdWoonkamer, A: 11.20, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("buitenwand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 2.03, U: 0.20, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("raam", Schiltype: EnvelopePartType.Window, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 1.60, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("deur", Schiltype: EnvelopePartType.Door, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 2.78, U: 1.50, DU_TB: 0.05));
            // A ToInsideNonHeat wall to cIdTrappenhuis, a room the model marks unheated. Like the
            // matching walls in MaakSlaapkamer3 and MaakEntree, it has U 0.20 and DU_TB 0.0, and
            // no Ta is passed.
            Room.EnvelopeParts.Add(MaakSchilDeel("wand trappenhuis", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideNonHeat, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdTrappenhuis, A: 9.24, U: 0.20, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 8.37, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 9.38, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 9.38, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds bedroom 2, which borders four flat rooms and has an East-facing outside wall and
        /// window. q_v 0.011610 equals 12.9 × 0.0009.
        /// </summary>
        private ISSO51Room MaakSlaapkamer2()
        {
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Slaapkamer 2",
                Type = RoomType.Bedroom,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.OutsideAir,
                A_g = 12.9,
                T_i = 20,
                q_is = 0.0,
                q_v = 0.011610,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0
            };

            // Areas 9.05, 6.78, 3.12 and 9.05 match the twin walls in MaakKeuken, MaakBadkamer,
            // MaakEntree and MaakSlaapkamer3.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi keuken", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdKeuken, A: 9.05, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBadkamer, A: 6.78, U: 2.17, DU_TB: 0.0, Ta: 22));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 3.12, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 3", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer3, A: 9.05, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("buitenwand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 7.34, U: 0.20, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("raam", Schiltype: EnvelopePartType.Window, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 2.56, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 12.9, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 12.9, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds bedroom 3, with q_v 0.0123030 equal to 13.67 × 0.0009. It has walls to the
        /// stairwell and to cIdBuren as well as East-facing outside parts.
        /// </summary>
        private ISSO51Room MaakSlaapkamer3()
        {
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Slaapkamer 3",
                Type = RoomType.Bedroom,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.OutsideAir,
                A_g = 13.67,
                T_i = 20,
                q_is = 0.0,
                q_v = 0.0123030,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0
            };

            // Its "ws wand" is added through Add further down instead of through the initializer;
            // the list ends up the same either way.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 2", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer2, A: 9.05, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 4.59, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("wand trappenhuis", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideNonHeat, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdTrappenhuis, A: 7.29, U: 0.20, DU_TB: 0.0));
            // A wall with c_z 0.5 toward cIdBuren, like the "ws wand" parts of the living room and
            // kitchen. Its U of 2.08 differs from the 2.50 used for floors and ceilings.
            Room.EnvelopeParts.Add(MaakSchilDeel("ws wand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 13.64, U: 2.08, DU_TB: 0.0,
                Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("buitenwand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 4.40, U: 0.20, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("raam", Schiltype: EnvelopePartType.Window, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.East, AangrenzendeRuimteId: Guid.Empty, A: 2.89, U: 1.50, DU_TB: 0.05));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 13.67, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 13.67, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds the entree. Every part of this TrafficSpace room is a wall to another room or a
        /// floor or ceiling toward cIdBuren; it has none to the outside.
        /// </summary>
        private ISSO51Room MaakEntree()
        {
            // T_t 20 sits above T_i 18 here. q_v 0.032355 does not follow the A_g × 0.0009 ratio
            // (6.74 × 0.0009 = 0.006066).
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Entree",
                Type = RoomType.TrafficSpace,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.InsideAir,
                A_g = 6.74,
                T_i = 18,
                T_t = 20,
                q_is = 0.0,
                q_v = 0.032355,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0
            };

            // The entree borders all other seven asserted rooms except the kitchen, so its walls
            // pair with twins in six rooms plus the stairwell. Each area here must match the twin,
            // for example 6.38 with "bi entree" in MaakToilet.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBadkamer, A: 4.86, U: 2.17, DU_TB: 0.0, Ta: 22));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi toilet", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdToilet, A: 6.38, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi woonkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdWoonkamer, A: 2.51, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 1", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer1, A: 8.37, U: 2.17, DU_TB: 0.0, Ta: 20));
            // The largest of the three stairwell walls (7.86, against 9.24 in bedroom 1 and 7.29
            // in bedroom 3) uses the same U 0.20.
            Room.EnvelopeParts.Add(MaakSchilDeel("wand trappenhuis", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideNonHeat, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdTrappenhuis, A: 7.86, U: 0.20, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 3", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer3, A: 4.59, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 2", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer2, A: 3.12, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 6.74, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 6.74, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds the toilet, the smallest room (A_g 1.32), with five parts: three walls to flat
        /// rooms plus a floor and ceiling toward cIdBuren.
        /// </summary>
        private ISSO51Room MaakToilet()
        {
            // q_v 0.008442 is the same value as bedroom 1, not 1.32 × 0.0009. T_t and T_i are both
            // 18.
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Toilet",
                Type = RoomType.ToiletRoom,
                IsInside = true,
                IsHeated = true,
                VentilationAirType = RoomVentilationAirType.InsideAir,
                A_g = 1.32,
                T_i = 18,
                T_t = 18,
                q_is = 0.0,
                q_v = 0.008442,
                DT1 = 2.0,
                DT2 = -1.0,
                DTv = 0.0
            };

            // Areas 3.12, 6.38 and 3.14 match the twin walls in MaakWoonkamer, MaakEntree and
            // MaakBadkamer.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi woonkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdWoonkamer, A: 3.12, U: 2.17, DU_TB: 0.0, Ta: 20));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 6.38, U: 2.17, DU_TB: 0.0, Ta: 18));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBadkamer, A: 3.14, U: 2.17, DU_TB: 0.0, Ta: 22));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 1.32, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 1.32, U: 2.50, DU_TB: 0.0, Ta: 15, c_z: 0.5));

            return Room;
        }

        /// <summary>
        /// Builds the stairwell room, with IsInside and IsHeated false and every numeric property
        /// set to zero. It gives cIdTrappenhuis, which three walls name as their adjacent room, an
        /// entry in Rooms.
        /// </summary>
        private ISSO51Room MaakTrappenhuis()
        {
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Trappenhuis",
                Type = RoomType.TrafficSpace,
                IsInside = false,
                IsHeated = false,
                VentilationAirType = RoomVentilationAirType.Unknown,
                A_g = 0.0,
                T_i = 0.0,
                q_is = 0.0,
                q_v = 0.0,
                DT1 = 0.0,
                DT2 = 0.0,
                DTv = 0.0
            };

            // These parts mirror, by name and adjacent id, walls and outside parts that a
            // stairwell would have. Every one has A, U and DU_TB of 0, so any product of area and
            // U for them is 0.
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 3", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer3, A: 0.0, U: 0.0, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi entree", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdEntree, A: 0.0, U: 0.0, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 1", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToInsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdSlaapkamer1, A: 0.0, U: 0.0, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("buitenwand", Schiltype: EnvelopePartType.Wall, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 0.0, U: 0.0, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("raam", Schiltype: EnvelopePartType.Window, Begrenzing: BegrenzingTypeEnum.ToOutside, Orientatie: OrientatieEnum.North, AangrenzendeRuimteId: Guid.Empty, A: 0.0, U: 0.0, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("vloer", Schiltype: EnvelopePartType.Floor, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 0.0, U: 0.0, DU_TB: 0.0));
            Room.EnvelopeParts.Add(MaakSchilDeel("plafond", Schiltype: EnvelopePartType.Ceiling, Begrenzing: BegrenzingTypeEnum.ToOutsideSub, Orientatie: OrientatieEnum.Unknown, AangrenzendeRuimteId: cIdBuren, A: 0.0, U: 0.0, DU_TB: 0.0));

            return Room;
        }

        /// <summary>
        /// Builds the room stored under cIdBuren, which every floor, ceiling and "ws wand" part
        /// names as its adjacent room. It has no envelope parts, is marked inside and heated, and
        /// has T_i 15, the same value passed as Ta on those parts.
        /// </summary>
        private ISSO51Room MaakBuren()
        {
            ISSO51Room Room = new ISSO51Room
            {
                Name = "Buren",
                Type = RoomType.Unknown,
                IsHeated = true,
                IsInside = true,
                VentilationAirType = RoomVentilationAirType.Unknown,
                A_g = 0.0,
                T_i = 15,
                q_is = 0.0,
                q_v = 0.0,
                DT1 = 0.0,
                DT2 = 0.0,
                DTv = 0.0
            };
            // Returned with an empty EnvelopeParts list; nothing in this class adds parts to it.
            return Room;
        }

        /// <summary>
        /// Puts the ten rooms into one building. Each Maak method reads the Guid fields, which
        /// field initializers have already set before any method of this instance runs, so the ids
        /// used inside the rooms match the keys used here.
        /// </summary>
        private ISSO51Building MaakWoning()
        {
            // Rooms = { {key, room}, ... } is a collection initializer that calls Add with each
            // pair on the collection the building already holds. Each key is the Guid field the
            // envelope parts use as AdjacentRoomId, so these pairs decide which room every id
            // refers to.
            ISSO51Building Gebouw = new ISSO51Building
            {
                Description = "ISSO51 Voorbeeld 1: Portiekwoning",
                BuildingThermalMass = ThermalMassType.Medium,
                FacadeInfiltration = FacadeInfiltrationType.TwoOpposingFacades,
                IndividualHeatingSystem = true,
                MaximumTemperatureDrop = 1.5,
                CompliesWithRegulations = true,
                Volume = 183.40,
                Length = 10.42,
                Width = 9.30,
                Height = 2.90,
                Rooms = {{cIdWoonkamer, MaakWoonkamer()}, {cIdKeuken, MaakKeuken()}, {cIdBadkamer, MaakBadkamer()},
                     {cIdSlaapkamer1, MaakSlaapkamer1()}, {cIdSlaapkamer2, MaakSlaapkamer2()}, {cIdSlaapkamer3, MaakSlaapkamer3()},
                     {cIdEntree, MaakEntree()}, {cIdToilet, MaakToilet()}, {cIdTrappenhuis, MaakTrappenhuis()}, {cIdBuren, MaakBuren()} }
            };
            // A new building and new room objects come back on every call, so each test starts
            // from an unrun model.
            return Gebouw;
        }

        /// <summary>
        /// Copies its arguments onto a new ISSO51EnvelopePart, renaming the Dutch parameters to the
        /// part's properties. Ta and c_z are optional and default to null. Because c_z is copied as
        /// given, every part built without it, such as the outside walls and stairwell walls, holds
        /// null there.
        /// </summary>
        private ISSO51EnvelopePart MaakSchilDeel(String Naam,
                                                     EnvelopePartType Schiltype,
                                                     BegrenzingTypeEnum Begrenzing,
                                                     OrientatieEnum Orientatie,
                                                     Guid AangrenzendeRuimteId,
                                                     Double A,
                                                     Double U,
                                                     Double DU_TB,
                                                     Double? Ta = null,
                                                     Double? c_z = null)
        {
            // The adjacent id is stored as given, including Guid.Empty for parts to the outside.
            // This method checks neither that the id is a key in the building's Rooms nor that A
            // and U are positive.
            ISSO51EnvelopePart Deel = new ISSO51EnvelopePart
            {
                Name = Naam,
                PartType = Schiltype,
                AdjacentTo = Begrenzing,
                AdjacentRoomId = AangrenzendeRuimteId,
                Orientation = Orientatie,
                A = A,
                U = U,
                DU_TB = DU_TB,
                c_z = c_z
            };

            return Deel;
        }
        /// <summary>
        /// Each id is a new random Guid per class instance. It serves both as a Rooms key and as
        /// AdjacentRoomId on the parts of neighbouring rooms, so both uses always see the same
        /// value within one test.
        /// </summary>
        private Guid cIdWoonkamer = Guid.NewGuid();
        private Guid cIdKeuken = Guid.NewGuid();
        private Guid cIdBadkamer = Guid.NewGuid();
        private Guid cIdSlaapkamer1 = Guid.NewGuid();
        private Guid cIdSlaapkamer2 = Guid.NewGuid();
        private Guid cIdSlaapkamer3 = Guid.NewGuid();
        private Guid cIdEntree = Guid.NewGuid();
        private Guid cIdToilet = Guid.NewGuid();
        /// <summary>
        /// Referenced by the three ToInsideNonHeat walls in bedroom 1, bedroom 3 and the entree,
        /// and used as the key of the stairwell room.
        /// </summary>
        private Guid cIdTrappenhuis = Guid.NewGuid();
        /// <summary>
        /// The most referenced id: every floor, ceiling and "ws wand" part in the eight asserted
        /// rooms names it, and it is the key of the room built by MaakBuren.
        /// </summary>
        private Guid cIdBuren = Guid.NewGuid();

        #endregion Private
    }
}
