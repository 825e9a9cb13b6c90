/*
 * Builds one small building model for the whole class. Start first fills a catalogue with room,
 * wall and building-part types, their sub-objects and two double properties. It opens a model on
 * that catalogue and adds three rooms and three walls of one type. Those walls are linked to two,
 * two and one room. A building part with Rc 3.5 is linked to the facade. The tests only read this
 * shared model and check boundary types, adjacent rooms and the envelope part with its area, Rc
 * and U.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhGebouwModel;
using DhObject;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using K = DorviNo.DhDbKlasseEnum;

namespace Dh.Tests.Regelgeving088
{
    /// <summary>A building model read into the regulation data: boundaries and neighbours of rooms through their constructions.</summary>
    [TestClass]
    public class ModelDataTests
    {
        /// <summary>
        /// Opened once in Start and read by every test in the class.
        /// </summary>
        static DhGebouwModel.DhGebouwModel mGm;
        /// <summary>
        /// Catalogue object ids, keyed by the class number followed by the name, because int +
        /// string concatenates; K.RU with "Woonkamer" gives the class number then "Woonkamer".
        /// </summary>
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();
        /// <summary>
        /// Instance ids by name, holding both rooms and walls, e.g. "Woonkamer" and "gevel".
        /// </summary>
        static readonly Dictionary<string, Guid> mInst = new Dictionary<string, Guid>();

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, "regelgeving");
            Directory.CreateDirectory(map);
            var magazijn = GebouwModelTests.MaakMagazijn(map, m =>
            {
                // Sub-objects are created once per class and name, so both living rooms share the
                // one "Verblijfsruimte" object.
                foreach (var r in new[] { ("Woonkamer", "Verblijfsruimte", "Woonkamer"), ("Slaapkamer", "Verblijfsruimte", "Slaapkamer"), ("Buitenlucht", "Buiten", "Lucht") })
                    Bo(m, K.RU, r.Item1, (K.RUSO, r.Item2), (K.RUST, r.Item3), (K.RUOPB, ""), (K.RUKM, "Standaard"));
                Bo(m, K.CON, "wand", (K.CONSO, "Wand"), (K.CONST, "Binnenwand"), (K.CONVO, "Vlak"), (K.CONKM, "Standaard"));
                Bo(m, K.BD, "blad", (K.BDSO, "Buitenwand"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
                // The wall area property gets a fresh id and is later set by its name; the part's
                // Rc gets the fixed PropertyIds id, which is also used to set its value.
                Item(m, K.CONKM, "Standaard", Guid.NewGuid(), "oppervlakte");
                Item(m, K.BDKM, "Standaard", Regelgeving.CommonData.PropertyIds.BuildingPartRc, "Rc");
            });
            mGm = new DhGebouwModel.DhGebouwModel();
            Directory.CreateDirectory(Path.Combine(map, "model"));
            Assert.IsTrue(mGm.Open(magazijn, Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            foreach (var r in new[] { ("Woonkamer", "Verblijfsruimte", "Woonkamer"), ("Slaapkamer", "Verblijfsruimte", "Slaapkamer"), ("Buitenlucht", "Buiten", "Lucht") })
                mInst[r.Item1] = mGm.VoegRuimteToe(Id(K.RU, r.Item1), Id(K.RUSO, r.Item2), Id(K.RUST, r.Item3), Id(K.RUOPB, ""), Id(K.RUKM, "Standaard"));
            // "binnenwand" separates two rooms, "gevel" separates a room from the outdoor space,
            // and "los" has a room on one side only; its null is filtered out when linking.
            foreach (var w in new[] { ("binnenwand", "Woonkamer", "Slaapkamer"), ("gevel", "Woonkamer", "Buitenlucht"), ("los", "Slaapkamer", null) })
            {
                // All three walls are instances of the same wall type; the chained assignment
                // stores each id under its wall name.
                Guid wand = mInst[w.Item1] = mGm.VoegConstructieToe(Id(K.CON, "wand"), Id(K.CONSO, "Wand"), Id(K.CONST, "Binnenwand"), Id(K.CONVO, "Vlak"), Id(K.CONKM, "Standaard"));
                foreach (string r in new[] { w.Item2, w.Item3 }.Where(r => r != null)) mGm.KoppelConstructie(wand, mInst[r]);
            }
            // Only the facade gets an area, 12.5, which the envelope test reads back as A.
            Assert.IsTrue(mGm.WijzigInstantieEigenschapWaarde(mInst["gevel"], "oppervlakte", 12.5));
            Guid blad = mGm.VoegInstantieToe(Id(K.BD, "blad"), new LorsaLin.DhBasisGuidLijst { Id(K.BDSO, "Buitenwand"), Id(K.BDPA, ""), Id(K.BDOPB, ""), Id(K.BDMS, ""), Id(K.BDKM, "Standaard") });
            Assert.IsTrue(mGm.WijzigInstantieEigenschapWaarde(blad, Regelgeving.CommonData.PropertyIds.BuildingPartRc, 3.5));
            // Linking the part to the facade is what gives the envelope part its Rc.
            mGm.KoppelBouwdeel(blad, mInst["gevel"]);
        }

        static void Bo(DhModel m, K klasse, string naam, params (K klasse, string naam)[] delen)
        {
            // The cast assumes the class makes a DhBouwObject; parts are cast to DhDeelObject the
            // same way.
            var bo = (DhBouwObject)Nieuw(m, klasse, naam);
            foreach (var d in delen) bo.VoegDeelObjectToe((DhDeelObject)Nieuw(m, d.klasse, d.naam));
        }

        /// <summary>
        /// Returns the existing object when the class and name were made before; otherwise it adds
        /// a new object to the model, marks it as new and records its id.
        /// </summary>
        static DhDbObject Nieuw(DhModel m, K klasse, string naam)
        {
            if (mIds.TryGetValue((int)klasse + naam, out Guid id)) return m[id];
            DhDbObject o = DhModel.MaakObject(klasse);
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            mIds[(int)klasse + naam] = o.ObjectId;
            return o;
        }

        /// <summary>
        /// Defines a double property in the class's item container, then adds an item derived from
        /// it to the named catalogue object, marking both as new.
        /// </summary>
        static void Item(DhModel m, K klasse, string naam, Guid id, string eigenschap)
        {
            var item = new DhItemEigenschap(id) { Naam = eigenschap, WaardeType = eItemWaardeType.DhDouble };
            m.GeefItemContainer(klasse).Items.Add(item);
            item.WijzigStatus = eWijzigStatus.DhNieuw;
            DhItem i = item.MaakAfhankelijkItem(item);
            m[Id(klasse, naam)].Items.Add(i);
            i.WijzigStatus = eWijzigStatus.DhNieuw;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a class and name that Nieuw never created.
        /// </summary>
        static Guid Id(K klasse, string naam) => mIds[(int)klasse + naam];

        [TestMethod]
        public void Begrenzing_VolgtDeRuimteAanDeAndereKant()
        {
            Assert.AreEqual(BegrenzingTypeEnum.Binnen, RegelgevingDataExtractor.BepaalBegrenzing(mGm, mInst["Woonkamer"], mInst["binnenwand"]));
            Assert.AreEqual(BegrenzingTypeEnum.BuitenLucht, RegelgevingDataExtractor.BepaalBegrenzing(mGm, mInst["Woonkamer"], mInst["gevel"]));
            // a construction with a room on one side only has no boundary
            Assert.AreEqual(BegrenzingTypeEnum.Onbekend, RegelgevingDataExtractor.BepaalBegrenzing(mGm, mInst["Slaapkamer"], mInst["los"]));
        }

        [TestMethod]
        public void AangrenzendeRuimtes_ElkeBuurEenmaal_BuitenApart()
        {
            // The living room reaches the bedroom through the inner wall and the outdoor space
            // through the facade, and each is listed once.
            var buren = RegelgevingDataExtractor.GeefAangrenzendeRuimtes(mGm, mInst["Woonkamer"]).Cast<Guid>().ToList();
            CollectionAssert.AreEquivalent(new[] { mInst["Slaapkamer"], mInst["Buitenlucht"] }, buren);
            CollectionAssert.AreEqual(new[] { mInst["Buitenlucht"] }, RegelgevingDataExtractor.GeefAangrenzendeBuitenRuimtes(mGm, mInst["Woonkamer"]).Cast<Guid>().ToList());
            Assert.AreEqual(mInst["Woonkamer"], RegelgevingDataExtractor.GeefAangrenzendeRuimte(mGm, mInst["Slaapkamer"], mInst["binnenwand"]));
            // The loose wall has no room on its other side, so Guid.Empty comes back.
            Assert.AreEqual(Guid.Empty, RegelgevingDataExtractor.GeefAangrenzendeRuimte(mGm, mInst["Slaapkamer"], mInst["los"]));
        }
    

        [TestMethod]
        public void Schildelen_GevelMetBouwdeel_GeeftOppervlakRcEnU()
        {
            // Of the living room's two walls only the facade, facing outside air, counts as an
            // envelope part.
            var delen = global::Regelgeving.Common.Analysis.CollectEnvelopeParts(mGm, mInst["Woonkamer"]);
            Assert.AreEqual(1, delen.Count);
            var gevel = delen[0];
            Assert.AreEqual(BegrenzingTypeEnum.BuitenLucht, gevel.AdjacentTo);
            Assert.AreEqual(12.5, gevel.A, 1e-9);
            Assert.AreEqual(3.5, gevel.Rc, 1e-9);
            global::Regelgeving.Common.Analysis.DetermineHeatTransferValues(gevel, false);
            // The expected U adds 0.1 and 0.04 to Rc: 1 / (3.5 + 0.14) = 1 / 3.64 ≈ 0.2747.
            Assert.AreEqual(1 / (3.5 + 0.1 + 0.04), gevel.U, 1e-9);
        }
    }
}
