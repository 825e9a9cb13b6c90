using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.CommonData;
using Regelgeving.ISSO51;

namespace Dh.Tests.ISSO51
{
    [TestClass]
    public class ISSO51Tests
    {
        static readonly Guid Kamer = Guid.NewGuid(), Berging = Guid.NewGuid();

        static ISSO51Calculation Woning(double volume)
        {
            var kamer = new ISSO51Room { Name = "kamer", Type = RoomType.LivingRoom, IsInside = true, IsHeated = true, T_i = 20, T_t = 20, q_v = 0.02, q_is = 0.0001, VentilationAirType = RoomVentilationAirType.OutsideAir };
            kamer.EnvelopeParts.Add(new ISSO51EnvelopePart { PartType = EnvelopePartType.Wall, AdjacentTo = BegrenzingTypeEnum.Exterior, A = 10, U = 0.2, DU_TB = 0.05 });
            kamer.EnvelopeParts.Add(new ISSO51EnvelopePart { PartType = EnvelopePartType.Wall, AdjacentTo = BegrenzingTypeEnum.Inside, A = 5, U = 0.5, AdjacentRoomId = Berging });
            var berging = new ISSO51Room { Name = "berging", Type = RoomType.StorageRoom, IsInside = true, q_v = 0.002, VentilationAirType = RoomVentilationAirType.OutsideAir };
            berging.EnvelopeParts.Add(new ISSO51EnvelopePart { PartType = EnvelopePartType.Wall, AdjacentTo = BegrenzingTypeEnum.Exterior, A = 5, U = 0.4 });
            berging.EnvelopeParts.Add(new ISSO51EnvelopePart { PartType = EnvelopePartType.Wall, AdjacentTo = BegrenzingTypeEnum.Inside, A = 5, U = 0.5, AdjacentRoomId = Kamer });
            var b = new ISSO51Building { Volume = volume, BuildingThermalMass = ThermalMassType.Medium, CompliesWithRegulations = true, CalculateAdditionLimitedOperatingTime = false };
            b.Rooms[Kamer] = kamer;
            b.Rooms[Berging] = berging;
            return new ISSO51Calculation(b);
        }

        [TestMethod]
        public void AansluitvermogenMetOnverwarmdeRuimte()
        {
            var c = Woning(100);
            double phi = c.CalculateBuildingHeatingCapacity(-10);
            // unheated storage: heat balance of its outside wall and ventilation at -10 and the room wall at 20 (H 5*0.5)
            double H = 5 * 0.4 + 0.002 * 1200 + 5 * 0.5;
            Assert.AreEqual(Math.Round((5 * 0.4 * -10 + 0.002 * 1200 * -10 + 2.5 * 20) / H, 1), c.Building.Rooms[Berging].T_i, 1e-9);
            // transmission of the room: outside wall with its thermal bridge surcharge, the wall to the storage at its temperature
            Assert.AreEqual(10 * 0.25 * 30 + 5 * 0.5 * (20 - c.Building.Rooms[Berging].T_i), c.Building.Rooms[Kamer].Phi_T, 1e-6);
            // infiltration over the loss area A_u (outside parts only) and outside-air ventilation
            Assert.AreEqual(10, c.Building.Rooms[Kamer].A_u);
            Assert.AreEqual(0.0001 * 10 * 1200 * 30 + 0.02 * 1200 * 30, c.Building.Rooms[Kamer].Phi_V, 1e-6);
            Assert.IsTrue(phi > c.Building.Rooms[Kamer].Phi_T);
        }

        [TestMethod]
        public void OntwerpbuitentemperatuurUitTijdconstante()
        {
            // tau = c_eff * V / H_b; one kelvin warmer for every full 50 hours
            var klein = Woning(1);
            klein.CalculateBuildingHeatingCapacity();
            var groot = Woning(1000);
            groot.CalculateBuildingHeatingCapacity();
            Assert.AreEqual(-10.0, klein.Building.T_e);
            Assert.IsTrue(groot.Building.T_e > -10.0 && groot.Building.T_e == Math.Floor(groot.Building.T_e));
        }

        [TestMethod]
        public void OnbekendeRuimteEnBuurruimte()
        {
            var c = Woning(100);
            Assert.AreEqual(0, c.CalculateRoomEnergyNeeds(Guid.NewGuid(), -10, 1));
            // a wall to a room that is not in the building counts as a wall to outside (f = 1)
            c.Building.Rooms[Kamer].EnvelopeParts[1].AdjacentRoomId = Guid.NewGuid();
            Assert.AreEqual(10 * 0.25 * 30 + 5 * 0.5 * 30, c.CalculateRoomHeatLossTransmission(c.Building.Rooms[Kamer], -10), 1e-6);
        }

        [TestMethod]
        public void VerwarmdOppervlakAlBijEersteBerekening()
        {
            var c = Woning(100);
            // a heated outside wall below Rc 3 loses half of the room's heat loss of this run behind it
            c.Building.Rooms[Kamer].EnvelopeParts[0].IsHeatedSurface = true;
            c.CalculateBuildingHeatingCapacity(-10);
            Assert.IsTrue(c.Building.Rooms[Kamer].Phi_HL > 0);
            Assert.AreEqual(0.5 * c.Building.Rooms[Kamer].Phi_HL, c.Building.Rooms[Kamer].Phi_verlies, 1e-6);
        }

        [TestMethod]
        public void OnverwarmdeRuimteMetOnbekendeBuurruimte()
        {
            var c = Woning(100);
            // the storage's inside wall names a room that is not in the building: it adds nothing to the balance
            c.Building.Rooms[Berging].EnvelopeParts[1].AdjacentRoomId = Guid.NewGuid();
            c.CalculateBuildingHeatingCapacity(-10);
            Assert.AreEqual(-10.0, c.Building.Rooms[Berging].T_i);
        }
    }
}
