using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhObject;
using DhTests.Gebouwmodel;
using GalreLin;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using K = DorviNo.DhDbKlasseEnum;

namespace Dh.Tests.RegelgevingNTA8800
{
    /// <summary>The custom-advice parameters of a building model (MaatwerkadviesAnalysis) and the zone results it hands on.</summary>
    [TestClass]
    public class MaatwerkadviesAnalyseTests
    {
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();

        static DhGebouwModel.DhGebouwModel Model()
        {
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, "nta8800");
            Directory.CreateDirectory(Path.Combine(map, "model"));
            var magazijn = GebouwModelTests.MaakMagazijn(map, m =>
            {
                // the building is a room group of the building kind
                var geb = (DhBouwObject)Nieuw(m, K.RUG, "Woning", Guid.NewGuid());
                geb.VoegDeelObjectToe((DhDeelObject)Nieuw(m, K.RUGSO, "Gebouw", Regelgeving.DeelObjectIds.GebouwType));
                geb.VoegDeelObjectToe((DhDeelObject)Nieuw(m, K.RUGKM, "Standaard", Guid.NewGuid()));
                foreach (var p in new[] { Property.RoomGroupMWADeltaHeatResistance, Property.RoomGroupMWAReductionFactorAOR })
                {
                    var item = new DhItemEigenschap(p) { Naam = p.ToString(), WaardeType = eItemWaardeType.DhDouble };
                    m.GeefItemContainer(K.RUGKM).Items.Add(item);
                    item.WijzigStatus = eWijzigStatus.DhNieuw;
                    DhItem i = item.MaakAfhankelijkItem(item);
                    m[mIds["RUGKM"]].Items.Add(i);
                    i.WijzigStatus = eWijzigStatus.DhNieuw;
                }
            });
            var gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(magazijn, Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            Guid woning = gm.VoegInstantieToe(mIds["RUG"], new DhBasisGuidLijst { mIds["RUGSO"], mIds["RUGKM"] });
            Assert.IsTrue(gm.WijzigInstantieEigenschapWaarde(woning, Property.RoomGroupMWADeltaHeatResistance, 0.3));
            Assert.IsTrue(gm.WijzigInstantieEigenschapWaarde(woning, Property.RoomGroupMWAReductionFactorAOR, 0.8));
            return gm;
        }

        static DhDbObject Nieuw(DhModel m, K klasse, string naam, Guid id)
        {
            DhDbObject o = DhModel.MaakObject(klasse);
            o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            mIds[klasse.ToString()] = id;
            return o;
        }

        [TestMethod]
        public void Maatwerkadvies_GebouwParametersGelezen_ZonderRekenzoneFout()
        {
            MWAData mwa = MaatwerkadviesAnalysis.AnalyseParametersMWA(Model(), new NTA8800Building(), out RegelgevingValidatie res);
            Assert.AreEqual(0.3, mwa.DeltaHeatResistance, 1e-9);
            Assert.AreEqual(0.8, mwa.CorrectionFactorAOR, 1e-9);
            Assert.AreEqual("Geen rekenzone gevonden", res.Items.Cast<RegelgevingValidatieItem>().Single().Melding);

            Assert.IsNull(MaatwerkadviesAnalysis.AnalyseParametersMWA(null, new NTA8800Building(), out res));
            Assert.AreEqual(ValidatieResultaatEnum.Fout, res.Items.Cast<RegelgevingValidatieItem>().Single().Resultaat);
        }

        [TestMethod]
        public void Rekenzone_ElkeOrientatieEenmaalVoorgevuld()
        {
            // 089's orientation names several members per value; each value is one entry
            var zone = new CalculationZone();
            Assert.AreEqual(9, zone.Transmission.H_D_or.Count);
            Assert.AreEqual(12, zone.Heating.Q_sol_or[OrientatieEnum.S].Length);
            Assert.AreEqual(0.55, Table7_6.F_c(SunBlindsType.SunBlindsF_wind_0, OrientatieEnum.ZuidOost));
        }
    }
}
