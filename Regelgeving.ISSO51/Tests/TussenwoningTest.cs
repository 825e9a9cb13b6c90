/*
 * Builds an in-memory model of a dwelling with ten heated rooms plus a "Buren" entry, then checks
 * per-room results of ISSO51Calculation against fixed whole numbers. Each test calls MaakWoning,
 * which fills the building's Rooms from the Maak* room helpers. Each room helper adds its envelope
 * parts through MaakSchilDeel. Rooms are keyed by the Guid fields, and parts point at neighbouring
 * rooms through the same Guids, so keys, links and test lookups all come from one instance of the
 * class. Every calculation call receives a room looked up by key and the same outside temperature
 * of -9.0.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.CommonData;

namespace Regelgeving.ISSO51.Tests
{
    /// <summary>
    /// MSTest makes a new instance of this class for each test method, so each test runs with
    /// freshly generated Guids and builds its own house; no room object or calculation is shared
    /// between tests.
    /// </summary>
    [TestClass]
    public class TussenwoningTest
    {
        /// <summary>
        /// Keys for the rooms. Each is a random Guid created with the instance, so the values
        /// change from run to run and no expectation may depend on them. What matters is that
        /// MaakWoning uses them as Rooms keys, the room helpers store them as AdjacentRoomId, and
        /// the tests look rooms up with them, all within the same instance.
        /// </summary>
        private Guid cIdWoonkamer = Guid.NewGuid();
        private Guid cIdKeuken = Guid.NewGuid();
        private Guid cIdEntree = Guid.NewGuid();
        private Guid cIdToilet = Guid.NewGuid();
        private Guid cIdSlaapkamer1 = Guid.NewGuid();
        private Guid cIdSlaapkamer2 = Guid.NewGuid();
        private Guid cIdSlaapkamer3 = Guid.NewGuid();
        private Guid cIdBadkamer = Guid.NewGuid();
        private Guid cIdOverloop = Guid.NewGuid();
        private Guid cIdZolder = Guid.NewGuid();
        /// <summary>
        /// Key of the Buren entry. Every part named "ws wand" links here with Algemene_Ruimte, and
        /// those are the only parts given a c_z value (0.5).
        /// </summary>
        private Guid cIdBuren = Guid.NewGuid();

        /// <summary>
        /// Runs the heat-balance step for the Entree room, then the building-level call, on the
        /// same calculation object, so anything the first call leaves on that object or on the room
        /// is visible to the second. No result is asserted, so this test fails only when a call
        /// throws, for example when a room key is missing from Rooms.
        /// </summary>
        [TestMethod]
        public void TussenwoningAansluitvermogenTest()
        {
            // Outside temperature handed to every calculation call; all three tests use -9.0.
            double T_e = -9.0;
            // The object initialiser assigns Building right after construction, before any
            // Calculate* method runs on the instance.
            ISSO51Calculation lISSO51 = 
                new ISSO51Calculation
                { 
                    Building = MaakWoning()
                };
            // Berekening ruimtetemperatuur met de warmtebalans
            // =================================================
            lISSO51.CalculateRoomTemperatureUsingHeatBalance(
                lISSO51.Building.Rooms[cIdEntree],
                T_e,
                0.05
                );
            // Berekening aansluitvermogen van gebouw
            // ======================================
            lISSO51.CalculateBuildingHeatingCapacity(T_e);

        }

        /// <summary>
        /// Checks the transmission result for each of the ten heated rooms, with Buren left out.
        /// MSTest stops the method at the first failing Assert, so one mismatch hides the results
        /// for every room after it.
        /// </summary>
        [TestMethod]
        public void TussenwoningWarmteverliesTransmissieTest()
        {
            // The expected numbers below hold for this input only; changing it means every
            // expectation in this method must be recomputed.
            double T_e = -9.0;
            ISSO51Calculation lISSO51 =
                new ISSO51Calculation
                {
                    Building = MaakWoning()
                };
            
            // Warmteverlies Transmissie berekenen
            // ===================================
            Assert.AreEqual(629, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdWoonkamer], T_e).Afronden(0), 0.001);
            // Each result goes through Afronden(0) before the comparison, and the 0.001 delta
            // leaves almost no slack: 363 passes only if the value after Afronden(0) lies between
            // 362.999 and 363.001.
            Assert.AreEqual(363, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdKeuken], T_e).Afronden(0), 0.001);
            Assert.AreEqual(114, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdEntree], T_e).Afronden(0), 0.001);
            Assert.AreEqual(15, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdToilet], T_e).Afronden(0), 0.001);
            Assert.AreEqual(265, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdSlaapkamer1], T_e).Afronden(0), 0.001);
            Assert.AreEqual(213, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdSlaapkamer2], T_e).Afronden(0), 0.001);
            Assert.AreEqual(188, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdSlaapkamer3], T_e).Afronden(0), 0.001);
            Assert.AreEqual(203, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdBadkamer], T_e).Afronden(0), 0.001);
            // The negative expectation belongs to Overloop, which has no Buitenlucht part and a
            // T_i of 20.5, below the 22.0 of most rooms it borders.
            Assert.AreEqual(-23, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdOverloop], T_e).Afronden(0), 0.001);
            // Zolder carries the largest Buitenlucht parts in the file, two dak entries of 20.33
            // and 20.58.
            Assert.AreEqual(411, lISSO51.CalculateRoomHeatLossTransmission(lISSO51.Building.Rooms[cIdZolder], T_e).Afronden(0), 0.001);
        }

        /// <summary>
        /// Same layout as the transmission test but for CalculateRoomHeatLossOutsideAir; here three
        /// of the ten expectations are negative (Entree, Toilet and Overloop).
        /// </summary>
        [TestMethod]
        public void TussenwoningWarmteverliesBuitenluchtTest()
        {
            double T_e = -9.0;
            ISSO51Calculation lISSO51 =
                new ISSO51Calculation
                {
                    Building = MaakWoning()
                };

            // Warmteverlies Buitenlucht berekenen
            // ===================================
            Assert.AreEqual(117, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdWoonkamer], T_e).Afronden(0), 0.001);
            Assert.AreEqual(12, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdKeuken], T_e).Afronden(0), 0.001);
            Assert.AreEqual(-3, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdEntree], T_e).Afronden(0), 0.001);
            // Toilet has the lowest T_i of the tested rooms, 18.0, against a T_t of 22.0, and it
            // also has the most negative expectation in this test.
            Assert.AreEqual(-30, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdToilet], T_e).Afronden(0), 0.001);
            Assert.AreEqual(51, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdSlaapkamer1], T_e).Afronden(0), 0.001);
            Assert.AreEqual(57, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdSlaapkamer2], T_e).Afronden(0), 0.001);
            Assert.AreEqual(72, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdSlaapkamer3], T_e).Afronden(0), 0.001);
            Assert.AreEqual(28, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdBadkamer], T_e).Afronden(0), 0.001);
            // Overloop is the only tested room built with q_is 0.0; every other tested room uses
            // 0.0001.
            Assert.AreEqual(-13, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdOverloop], T_e).Afronden(0), 0.001);
            // Zolder and Woonkamer have the two largest q_v values (0.026190 and 0.0291) and the
            // two largest expectations in this test.
            Assert.AreEqual(235, lISSO51.CalculateRoomHeatLossOutsideAir(lISSO51.Building.Rooms[cIdZolder], T_e).Afronden(0), 0.001);
        }

        /// <summary>
        /// Builds Woonkamer. Besides the outside wall and a Deur part facing Buitenlucht, it has
        /// Vloer_Plafond parts to Slaapkamer1, Slaapkamer2, Slaapkamer3, Badkamer and Overloop.
        /// Each of those rooms adds a Vloer part back to cIdWoonkamer with the same A value (10.68,
        /// 7.01, 3.67, 0.85 and 2.50).
        /// </summary>
        private ISSO51Room MaakWoonkamer()
        {
            // HasThermostat is set only for this room; the other rooms keep whatever default
            // ISSO51Room gives it.
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Woonkamer",
                    Type = RoomType.LivingRoom,
                    IsInside = true,
                    IsHeated = true,
                    HasThermostat = false,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.PreHeated,
                    T_i = 22.0,
                    T_t = 19.4,
                    q_is = 0.0001,
                    q_v = 0.0291,
                    DT1 = 0.0,
                    DT2 = 0.0,
                    DTv = -0.5
                };
            // EnvelopeParts is used straight after construction, so ISSO51Room must create that
            // list itself. Parts facing Buitenlucht get DU_TB 0.05, as every such part in this
            // file does, while parts toward rooms or Buren get 0.0.
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("buitenwand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 7.81, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam en deur", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 4.15, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond slpk1", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer1, 10.68, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond slpk2", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer2, 7.01, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond slpk3", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer3, 3.67, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond badk", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdBadkamer, 0.85, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi keuken", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdKeuken, 6.70, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi entree", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdEntree, 12.62, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond overloop", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdOverloop, 2.50, 2.5, 0.0));
            // Two separate "ws wand" parts (15.14 and 8.0) go to cIdBuren; each is its own list
            // entry with U 2.08 and c_z 0.5.
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 15.14, 2.08, 0.0, null, 0.5));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 8.0, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Keuken, the only room with DT1 1.0. Its partitions to Entree (7.54) and
        /// Slaapkamer3 (7.60) reappear with the same A in those rooms as "bi keuken" and "vloer
        /// keuken".
        /// </summary>
        private ISSO51Room MaakKeuken()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Keuken",
                    Type = RoomType.Kitchen,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.InsideAir,
                    T_i = 22.0,
                    T_t = 22.0,
                    q_is = 0.0001,
                    q_v = 0.021,
                    DT1 = 1.0,
                    DT2 = 0.0,
                    DTv = -0.5
                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("buitenwand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 2.85, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 3.85, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi keuken", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdKeuken, 6.70, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond slpk3", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer3, 7.60, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi entree", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdEntree, 7.54, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 7.54, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Entree, the room that TussenwoningAansluitvermogenTest hands to the heat-balance
        /// call, with T_i 19.4 and T_t 20.5. Its "bi keuken", "bi toilet", "plafond badk" and
        /// "plafond overloop" parts match, by A, the parts that Keuken, Toilet, Badkamer and
        /// Overloop add back towards it.
        /// </summary>
        private ISSO51Room MaakEntree()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Entree",
                    Type = RoomType.TrafficSpace,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.InsideAir,
                    T_i = 19.4,
                    T_t = 20.5,
                    q_is = 0.0001,
                    q_v = 0.007,
                    DT1 = 0.0,
                    DT2 = 0.0,
                    DTv = -0.5
                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("deur", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 2.10, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("buitenwand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 0.88, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi keuken", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdKeuken, 7.54, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi woonkamer", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdWoonkamer, 13.00, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi toilet", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdToilet, 7.49, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond badk", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdBadkamer, 5.24, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond overloop", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdOverloop, 0.85, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 11.82, 2.08, 0.0, null, 0.5));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, Guid.Empty, 6.09, 0.17, 0.0));

            return Ruimte;
        }

        /// <summary>
        /// Builds Toilet with T_i 18.0 and T_t 22.0. Its "bi entree" (7.49) and "plafond badk"
        /// (1.15) parts match the "bi toilet" parts of Entree and Badkamer.
        /// </summary>
        private ISSO51Room MaakToilet()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Toilet",
                    Type = RoomType.ToiletRoom,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.InsideAir,
                    T_i = 18.0,
                    T_t = 22.0,
                    q_is = 0.0001,
                    q_v = 0.007,
                    DT1 = 0.0,
                    DT2 = 0.0,
                    DTv = -0.5
                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 0.25, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("buitenwand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 2.25, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond badk", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdBadkamer, 1.15, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi entree", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdEntree, 7.49, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 2.86, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Slaapkamer1. The three bedrooms share T_i 22.0, T_t 19.4, DT1 2.0, DT2 -1.0 and
        /// DTv 0.0 and differ only in q_v and their parts. This room's parts to Slaapkamer2 (8.00),
        /// Slaapkamer3 (6.70), Overloop (2.20) and Zolder (10.68) are mirrored with the same A in
        /// those rooms.
        /// </summary>
        private ISSO51Room MaakSlaapkamer1()
        {
            // PreHeated is used here as for Woonkamer, Slaapkamer2, Slaapkamer3 and Zolder; the
            // other heated rooms use InsideAir.
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Slaapkamer 1",
                    Type = RoomType.Bedroom,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.PreHeated,
                    T_i = 22.0,
                    T_t = 19.4,
                    q_is = 0.0001,
                    q_v = 0.008442,
                    DT1 = 2.0,
                    DT2 = -1.0,
                    DTv = 0.0

                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 1.95, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("buitenwand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 4.75, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond zolder", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdZolder, 10.68, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer woonkamer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdWoonkamer, 10.68, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 2", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer2, 8.00, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 3", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer3, 6.70, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi overloop", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdOverloop, 2.20, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 10.20, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Slaapkamer2. Its parts to Slaapkamer1 (8.00), Overloop (5.48), Woonkamer (7.01)
        /// and Zolder (7.01) are mirrored with the same A in those rooms.
        /// </summary>
        private ISSO51Room MaakSlaapkamer2()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Slaapkamer 2",
                    Type = RoomType.Bedroom,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.PreHeated,
                    T_i = 22.0,
                    T_t = 19.4,
                    q_is = 0.0001,
                    q_v = 0.011610,
                    DT1 = 2.0,
                    DT2 = -1.0,
                    DTv = 0.0

                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("buitenwand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 4.18, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 1.30, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond zolder", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdZolder, 7.01, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer woonkamer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdWoonkamer, 7.01, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 1", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer1, 8.00, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi overloop", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdOverloop, 5.48, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 8.00, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Slaapkamer3, the only bedroom with a dak part to Buitenlucht (7.91) and the only
        /// one with Vloer parts to two rooms, Woonkamer (3.67) and Keuken (7.60). Its parts to
        /// Badkamer (7.26), Slaapkamer1 (6.70), Overloop (2.02) and Zolder (4.85) match the A
        /// values those rooms use back.
        /// </summary>
        private ISSO51Room MaakSlaapkamer3()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Slaapkamer 3",
                    Type = RoomType.Bedroom,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.PreHeated,
                    T_i = 22.0,
                    T_t = 19.4,
                    q_is = 0.0001,
                    q_v = 0.012303,
                    DT1 = 2.0,
                    DT2 = -1.0,
                    DTv = 0.0

                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("dak", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 7.91, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 1.00, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond zolder", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdZolder, 4.85, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer woonkamer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdWoonkamer, 3.67, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer keuken", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdKeuken, 7.60, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdBadkamer, 7.26, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 1", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer1, 6.70, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi overloop", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdOverloop, 2.02, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 9.28, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Badkamer, which, like Keuken, uses InsideAir with T_i and T_t both at 22.0. It
        /// has Vloer parts to Woonkamer (0.85) and Entree (5.24) and a Vloer_Plafond part to Zolder
        /// (3.29), each matching a part in that room.
        /// </summary>
        private ISSO51Room MaakBadkamer()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Badkamer",
                    Type = RoomType.Bathroom,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.InsideAir,
                    T_i = 22.0,
                    T_t = 22.0,
                    q_is = 0.0001,
                    q_v = 0.014,
                    DT1 = 2.0,
                    DT2 = -1.0,
                    DTv = 0.0

                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("dak", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 7.20, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 0.25, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer woonkamer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdWoonkamer, 0.85, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 3", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer3, 7.26, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi toilet", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdToilet, 1.15, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond zolder", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdZolder, 3.29, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi overloop", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdOverloop, 5.48, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer entree", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdEntree, 5.24, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 7.26, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Overloop. It has no Buitenlucht part, so every part links to another room or to
        /// Buren. Its partition values 2.20, 5.48, 2.02 and 5.48 match the "bi overloop" parts of
        /// Slaapkamer1, Slaapkamer2, Slaapkamer3 and Badkamer.
        /// </summary>
        private ISSO51Room MaakOverloop()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Overloop",
                    Type = RoomType.TrafficSpace,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.InsideAir,
                    T_i = 20.5,
                    T_t = 22.0,
                    q_is = 0.0,
                    q_v = 0.007,
                    DT1 = 2.0,
                    DT2 = -1.0,
                    DTv = 0.0

                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 1", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer1, 2.20, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 2", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer2, 5.48, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi slaapkamer 3", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer3, 2.02, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("bi badkamer", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Ruimte, cIdBadkamer, 5.48, 2.17, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer woonkamer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdWoonkamer, 2.50, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("plafond zolder", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Ruimte, cIdZolder, 3.27, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer entree", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdEntree, 0.85, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 4.22, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds Zolder. The two dak parts and the two identical 10.73 "ws wand" parts are added
        /// as separate entries. Its five Vloer parts repeat the A values of the Vloer_Plafond parts
        /// that Slaapkamer1-3, Badkamer and Overloop point at cIdZolder (10.68, 7.01, 4.85, 3.29
        /// and 3.27).
        /// </summary>
        private ISSO51Room MaakZolder()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Zolder",
                    Type = RoomType.Attic,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.SystemD_CentrallyBalanced,
                    VentilationAirType = RoomVentilationAirType.PreHeated,
                    T_i = 22.0,
                    T_t = 19.4,
                    q_is = 0.0001,
                    q_v = 0.026190,
                    DT1 = 2.0,
                    DT2 = -1.0,
                    DTv = 0.0

                };
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("dak", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 20.33, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("raam", EnvelopePartType.Deur, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 0.25, 1.5, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("dak", EnvelopePartType.Vloer_Plafond, BegrenzingTypeEnum.Buitenlucht, Guid.Empty, 20.58, 0.2, 0.05));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer slaapkamer 1", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer1, 10.68, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer slaapkamer 2", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer2, 7.01, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer slaapkamer 3", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdSlaapkamer3, 4.85, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer badkamer", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdBadkamer, 3.29, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("vloer overloop", EnvelopePartType.Vloer, BegrenzingTypeEnum.Ruimte, cIdOverloop, 3.27, 2.5, 0.0));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 10.73, 2.08, 0.0, null, 0.5));
            Ruimte.EnvelopeParts.Add(MaakSchilDeel("ws wand", EnvelopePartType.GevelOfDeurPaneel, BegrenzingTypeEnum.Algemene_Ruimte, cIdBuren, 10.73, 2.08, 0.0, null, 0.5));

            return Ruimte;
        }

        /// <summary>
        /// Builds the Buren entry that every "ws wand" part links to. It gets no envelope parts,
        /// sets T_i 10.0 but not T_t, and uses Unknown for its type and ventilation settings; no
        /// test computes a result for it.
        /// </summary>
        private ISSO51Room MaakBuren()
        {
            ISSO51Room Ruimte =
                new ISSO51Room
                {
                    Name = "Buren",
                    Type = RoomType.Unknown,
                    IsInside = true,
                    IsHeated = true,
                    VentilationSystemType = RoomVentilationSystemType.Unknown,
                    VentilationAirType = RoomVentilationAirType.Unknown,
                    T_i = 10.0,
                    q_is = 0.0,
                    q_v = 0.0,
                    DT1 = 0.0,
                    DT2 = 0.0,
                    DTv = 0.0
                };
            return Ruimte;
        }

        /// <summary>
        /// Assembles the building. Each call returns a new object graph, so assertions in one test
        /// never see rooms changed by another.
        /// </summary>
        private ISSO51Building MaakWoning()
        {
            // Rooms = { ... } is a nested collection initialiser: it calls Add on the collection
            // the new building already holds instead of assigning one, so ISSO51Building must
            // create Rooms itself. Each cId field that the room helpers store as an AdjacentRoomId
            // is added here as a key, so each such link names a room present in this building.
            ISSO51Building lWoning =
                new ISSO51Building
                {
                    Description = "ISSO51 Voorbeeld 2: Tussenwoning",
                    BuildingThermalMass = ThermalMassType.Medium,
                    FacadeInfiltration = FacadeInfiltrationType.Other,
                    IndividualHeatingSystem = true,
                    MaximumTemperatureDrop = 1.5,
                    CompliesWithRegulations = true,
                    Volume = 278.0,
                    Length = 9.0,
                    Width = 5.10,
                    Height = 6.0566,
                    Rooms =
                    {
                        { cIdWoonkamer, MaakWoonkamer() },
                        { cIdKeuken, MaakKeuken() },
                        { cIdBadkamer, MaakBadkamer() },
                        { cIdSlaapkamer1, MaakSlaapkamer1() },
                        { cIdSlaapkamer2, MaakSlaapkamer2() },
                        { cIdSlaapkamer3, MaakSlaapkamer3() },
                        { cIdEntree, MaakEntree() },
                        { cIdToilet, MaakToilet() },
                        { cIdOverloop, MaakOverloop() },
                        { cIdZolder, MaakZolder() },
                        { cIdBuren, MaakBuren() },
                    }
                };
            return lWoning;
        }

        /// <summary>
        /// Wraps one envelope part: Naam, Schiltype, Begrenzing, AangrenzendeRuimteId, A, U, DU_TB
        /// and c_z are copied onto the matching properties of a new ISSO51EnvelopePart. The
        /// trailing optional parameters let the room helpers leave them out; callers in this file
        /// pass c_z only for "ws wand" parts.
        /// </summary>
        private ISSO51EnvelopePart MaakSchilDeel (
            string Naam,
            EnvelopePartType Schiltype,
            BegrenzingTypeEnum Begrenzing,
            Guid AangrenzendeRuimteId,
            double A,
            double U,
            double DU_TB,
            double? Ta = null,
            double? c_z = null)
        {
            // c_z is assigned as a nullable double, so parts created without it carry null rather
            // than 0.
            ISSO51EnvelopePart lEnvelopePart =
                new ISSO51EnvelopePart
                { 
                    Name = Naam,
                    PartType = Schiltype,
                    AdjacentTo = Begrenzing,
                    AdjacentRoomId = AangrenzendeRuimteId,
                    A = A,
                    U = U,
                    DU_TB = DU_TB,
                    c_z = c_z
                };
            return lEnvelopePart;
        }
    }
}
