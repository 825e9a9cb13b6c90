/*
 * Builds a small store with one room object and two building-part objects, opens a building model
 * on it, places instances and checks how ModelOpbouw classifies them. Nieuw creates each store
 * object once per class and name, and keeps its id in ids under the class number joined to the
 * name. Bo makes a building object and attaches its part objects, and Id finds an object again by
 * that same key. The instances are placed with the ids of the same parts the store objects were
 * built from, in the order type, PA, opbouw, MS, KM.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DhGebouwModel;
using DhObject;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.NEN7120;
using K = DorviNo.DhDbKlasseEnum;

namespace Dh.Tests.RegelgevingNEN7120
{
    /// <summary>107's model rules on a model with a room, a heating climate system and a wall layer.</summary>
    [TestClass]
    public class ModelOpbouwTests
    {
        [TestMethod]
        public void InstallatiesWordenHerkendAanHunSoortEnOpbouw()
        {
            GebouwModelTests.Init();
            var ids = new Dictionary<string, Guid>();
            // Throws KeyNotFoundException if the class and name were never made by Nieuw.
            Guid Id(K k, string n) => ids[(int)k + n];
            void Bo(DhModel m, K klasse, string naam, params (K k, string n)[] delen)
            {
                var bo = (DhBouwObject)Nieuw(m, klasse, naam);
                foreach (var d in delen) bo.VoegDeelObjectToe((DhDeelObject)Nieuw(m, d.k, d.n));
            }
            DhDbObject Nieuw(DhModel m, K k, string n)
            {
                // Reuses an existing object, so parts such as BDKM "Standaard" exist once and are
                // shared by both building objects.
                if (ids.TryGetValue((int)k + n, out Guid id)) return m[id];
                DhDbObject o = DhModel.MaakObject(k);
                o.NaamTaalRegel = ""; o.Naam = n;
                m.Objecten.Add(o);
                o.WijzigStatus = eWijzigStatus.DhNieuw;
                // The key is the class's integer value followed by the name, e.g. the class number
                // then "Standaard".
                ids[(int)k + n] = o.ObjectId;
                return o;
            }
            string map = Path.Combine(GebouwModelTests.Basis, "nen7120");
            // The model subfolder has to exist before Open, which places Opslag.sdf in it.
            Directory.CreateDirectory(Path.Combine(map, "model"));
            var magazijn = GebouwModelTests.MaakMagazijn(map, m =>
            {
                Bo(m, K.RU, "Woonkamer", (K.RUSO, "Verblijfsruimte"), (K.RUST, "Woonkamer"), (K.RUOPB, ""), (K.RUKM, "Standaard"));
                // Both building objects have the same parts except for type and opbouw: cv is a
                // climate system with opbouw Verwarming, and blad is an outer wall with no opbouw.
                foreach (var b in new[] { ("cv", "Klimaatsysteem", "Verwarming"), ("blad", "Buitenwand", "") })
                    Bo(m, K.BD, b.Item1, (K.BDSO, b.Item2), (K.BDPA, ""), (K.BDOPB, b.Item3), (K.BDMS, ""), (K.BDKM, "Standaard"));
            });
            var gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(magazijn, Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            Guid Bd(string n, string so, string opb) => gm.VoegInstantieToe(Id(K.BD, n), new DhBasisGuidLijst { Id(K.BDSO, so), Id(K.BDPA, ""), Id(K.BDOPB, opb), Id(K.BDMS, ""), Id(K.BDKM, "Standaard") });
            Guid cv = Bd("cv", "Klimaatsysteem", "Verwarming"), blad = Bd("blad", "Buitenwand", "");
            Guid kamer = gm.VoegRuimteToe(Id(K.RU, "Woonkamer"), Id(K.RUSO, "Verblijfsruimte"), Id(K.RUST, "Woonkamer"), Id(K.RUOPB, ""), Id(K.RUKM, "Standaard"));

            var regels = new ModelOpbouw(gm);
            Assert.IsTrue(regels.IsVerwarmingssysteem(cv) && regels.IsInstallatie(cv) && regels.IsBepalend(cv));
            // cv is heating but not cooling, and blad is neither heating nor an installation, so
            // recognition follows type and opbouw.
            Assert.IsFalse(regels.IsKoelsysteem(cv) || regels.IsVerwarmingssysteem(blad) || regels.IsInstallatie(blad));
            Assert.IsFalse(regels.IsVerwarmingssysteem(kamer));
            // Without a model, ModelOpbouw refuses a relation between the room and cv.
            Assert.IsFalse(new ModelOpbouw().MagRelatie(kamer, cv));
        }
    }
}
