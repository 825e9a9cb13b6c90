using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhObject;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.Rapportage;
using Regelgeving.Spui;
using K = DorviNo.DhDbKlasseEnum;
using static Dh.Tests.RegelgevingSpui.RegelgevingModel;

namespace Dh.Tests.RegelgevingSpui
{
    /// <summary>A store with the building objects VUL makes and a building model on it, for the regulation checks.</summary>
    internal static class RegelgevingModel
    {
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();
        static readonly Dictionary<string, DhBasisGuidLijst> mDelen = new Dictionary<string, DhBasisGuidLijst>();
        internal static readonly Dictionary<string, Guid> Inst = new Dictionary<string, Guid>();

        internal static DhGebouwModel.DhGebouwModel Maak(string naam, Action<DhModel> vul)
        {
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, naam);
            Directory.CreateDirectory(Path.Combine(map, "model"));
            mIds.Clear(); mDelen.Clear(); Inst.Clear();
            var gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(GebouwModelTests.MaakMagazijn(map, vul), Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            return gm;
        }

        /// <summary>An instance of the building object NAAM (with its parts), kept in Inst under ALS (default NAAM).</summary>
        internal static Guid Nieuw(DhGebouwModel.DhGebouwModel gm, string naam, string als = null) => Inst[als ?? naam] = gm.VoegInstantieToe(mIds[naam], mDelen[naam]);

        internal static void Bo(DhModel m, K klasse, string naam, params (K klasse, string naam)[] delen)
        {
            var bo = (DhBouwObject)Object(m, klasse, naam);
            mIds[naam] = bo.ObjectId;
            mDelen[naam] = new DhBasisGuidLijst();
            foreach (var d in delen) { var o = (DhDeelObject)Object(m, d.klasse, d.naam); bo.VoegDeelObjectToe(o); mDelen[naam].Add(o.ObjectId); }
        }

        /// <summary>The store object of KLASSE named NAAM, made once (with the id ID when given).</summary>
        internal static DhDbObject Object(DhModel m, K klasse, string naam, Guid id = default(Guid))
        {
            if (mIds.TryGetValue((int)klasse + naam, out Guid bestaand)) return m[bestaand];
            DhDbObject o = DhModel.MaakObject(klasse);
            if (id != Guid.Empty) o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            mIds[(int)klasse + naam] = o.ObjectId;
            return o;
        }

        /// <summary>A property of the part object "Standaard" of KLASSE.</summary>
        internal static void Item(DhModel m, K klasse, string eigenschap, eItemWaardeType type = eItemWaardeType.DhDouble)
        {
            var item = new DhItemEigenschap(Guid.NewGuid()) { Naam = eigenschap, WaardeType = type };
            m.GeefItemContainer(klasse).Items.Add(item);
            item.WijzigStatus = eWijzigStatus.DhNieuw;
            DhItem i = item.MaakAfhankelijkItem(item);
            m[mIds[(int)klasse + "Standaard"]].Items.Add(i);
            i.WijzigStatus = eWijzigStatus.DhNieuw;
        }
    }

    /// <summary>The purge-ventilation check run on a small dwelling model.</summary>
    [TestClass]
    public class BerekeningTests
    {
        /// <summary>
        /// Building, GBO, a dwelling function and a school function that is no primary school; a living area (GEBIED m2)
        /// with the rooms KAMERS (Woonkamer of 20 m2, any other of 12 m2), each with a wall to outside air (south); a frame in the
        /// living room's wall with a window of 1 m2 opened 90 degrees.
        /// </summary>
        internal static DhGebouwModel.DhGebouwModel MaakModel(string naam, double gebied, params string[] kamers)
        {
            var gm = RegelgevingModel.Maak(naam, m =>
            {
                foreach (var g in new[] { ("gebouw", "Bouwwerk", ""), ("gbo", "Oppervlakte NEN 2580", "Gebruiksoppervlakte NEN 2580"), ("wonen", "Woonfunctie", ""), ("school", "Onderwijsfunctie", "Voor voortgezet onderwijs"), ("gebied", "Bouwbesluitgebied", "Verblijfsgebied") })
                    Bo(m, K.RUG, g.Item1, (K.RUGSO, g.Item2), (K.RUGST, g.Item3), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
                foreach (var r in new[] { ("Woonkamer", "Verblijfsruimte", "Woonkamer"), ("Slaapkamer", "Verblijfsruimte", "Slaapkamer"), ("Buitenlucht", "Buiten", "Lucht") })
                    Bo(m, K.RU, r.Item1, (K.RUSO, r.Item2), (K.RUST, r.Item3), (K.RUOPB, ""), (K.RUKM, "Standaard"));
                Bo(m, K.CON, "gevel", (K.CONSO, "Wand"), (K.CONST, "Buitenwand"), (K.CONVO, "Vlak"), (K.CONKM, "Standaard"));
                Bo(m, K.BD, "kozijn", (K.BDSO, "Kozijn"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
                Bo(m, K.OD, "raam", (K.ODSO, "Raam"), (K.ODPA, ""), (K.ODOPB, ""), (K.ODMS, ""), (K.ODKM, "Standaard"));
                foreach (var k in new[] { K.RUGKM, K.RUKM }) { Item(m, k, "vloeroppervlakte"); Item(m, k, "naam", eItemWaardeType.DhString); }
                Item(m, K.ODKM, "oppervlakte"); Item(m, K.ODKM, "hoek"); Item(m, K.CONKM, "oriëntatie", eItemWaardeType.DhString);
            });
            foreach (string i in new[] { "gebouw", "gbo", "wonen", "school", "gebied", "Buitenlucht", "kozijn", "raam" }.Concat(kamers))
                Nieuw(gm, i);
            gm.KoppelRuimtegroep(Inst["gbo"], Inst["gebouw"]);
            gm.KoppelRuimtegroep(Inst["wonen"], Inst["gbo"]);
            gm.KoppelRuimtegroep(Inst["school"], Inst["gbo"]);
            gm.KoppelRuimtegroep(Inst["gebied"], Inst["wonen"]);
            gm.WijzigInstantieEigenschapWaarde(Inst["gebied"], "vloeroppervlakte", gebied);
            gm.WijzigInstantieEigenschapWaarde(Inst["gebied"], "naam", "Verblijfsgebied");
            foreach (string r in kamers)
            {
                gm.WijzigInstantieEigenschapWaarde(Inst[r], "vloeroppervlakte", r == "Woonkamer" ? 20.0 : 12.0);
                gm.KoppelRuimte(Inst[r], Inst["gebied"]);
                gm.WijzigInstantieEigenschapWaarde(Inst[r], "naam", r);
                Guid gevel = Nieuw(gm, "gevel", "gevel " + r);
                gm.KoppelConstructie(gevel, Inst[r]);
                gm.KoppelConstructie(gevel, Inst["Buitenlucht"]);
                gm.WijzigInstantieEigenschapWaarde(gevel, "oriëntatie", "Z");
            }
            gm.KoppelBouwdeel(Inst["kozijn"], Inst["gevel Woonkamer"]);
            gm.KoppelOnderdeel(Inst["raam"], Inst["kozijn"]);
            gm.WijzigInstantieEigenschapWaarde(Inst["raam"], "oppervlakte", 1.0);
            gm.WijzigInstantieEigenschapWaarde(Inst["raam"], "hoek", 90.0);
            return gm;
        }

        static string[] Fouten(Berekening b, bool voldoet)
        {
            Assert.AreEqual(voldoet, b.VoldoetDoorspuibaarheid(new RegelgevingRapport(), out RegelgevingValidatie opmerkingen));
            return opmerkingen.Fouten.Select(f => f.Melding.Replace(",", ".")).ToArray();
        }

        [TestMethod]
        public void VoldoetDoorspuibaarheid_RuimteZonderRaamEnTeKleinGebied_VoldoetNiet()
        {
            var b = new Berekening { Gebouwmodel = MaakModel("spui", 40, "Woonkamer", "Slaapkamer"), GebouwId = Inst["gebouw"] };
            // the window (1 m2, J 1, 0.1 m/s) gives 100 dm3/s: the living room (3 x 20) passes, the bedroom has no
            // window (3 x 12), the area of 40 m2 needs 6 x 40; the school function (no primary school) has no requirement
            CollectionAssert.AreEqual(new[] { "Slaapkamer voldoet niet; er is nog minimaal 36.0dm3/s extra spuicapaciteit nodig", "Er is geen raam aanwezig in Slaapkamer",
                "Verblijfsgebied voldoet niet; er is nog minimaal 140.0dm3/s extra spuicapaciteit nodig", "Het gebouw voldoet niet aan de Bouwbesluiteisen voor doorspuibaarheid" }, Fouten(b, false));
            Assert.IsFalse(b.GebiedVoldoet[Inst["gebied"]]);
            CollectionAssert.AreEqual(new[] { Inst["raam"] }, b.GeefSpuivoorzieningen(Inst["Woonkamer"], null).Cast<Guid>().ToArray());
        }

        [TestMethod]
        public void VoldoetDoorspuibaarheid_OpeningshoekGeeftFactorJ_DichtRaamTeltNiet()
        {
            var b = new Berekening { Gebouwmodel = MaakModel("spui2", 15, "Woonkamer"), GebouwId = Inst["gebouw"] };
            CollectionAssert.AreEqual(new string[0], Fouten(b, true));
            Assert.AreEqual(0.1, b.RuimteLuchtsnelheid[Inst["Woonkamer"]]);
            // 42 degrees rounds to 40: J 0.71, 71 dm3/s, enough for the room (60), not for the area (90)
            b.Gebouwmodel.WijzigInstantieEigenschapWaarde(Inst["raam"], "hoek", 42.0);
            CollectionAssert.AreEqual(new[] { "Verblijfsgebied voldoet niet; er is nog minimaal 19.0dm3/s extra spuicapaciteit nodig", "Het gebouw voldoet niet aan de Bouwbesluiteisen voor doorspuibaarheid" }, Fouten(b, false));
            b.Gebouwmodel.WijzigInstantieEigenschapWaarde(Inst["raam"], "hoek", 0.0);
            Assert.AreEqual("Er is geen raam aanwezig in Woonkamer", Fouten(b, false)[1]);
        }

        [TestMethod]
        public void ModelOpbouw_EigenschappenPerSoort()
        {
            var opbouw = new Regelgeving.Spui.ModelOpbouw(MaakModel("spui3", 15, "Woonkamer"));
            Assert.AreEqual("vloeroppervlakte|gebruiksoppervlakte|vloeroppervlakte|vloeroppervlakte|", string.Join("|", new[] { "gbo", "wonen", "gebied", "Woonkamer", "Buitenlucht" }.Select(i => string.Join(",", opbouw.GeefRelevanteEigenschappen(Inst[i])))));
            Assert.AreEqual("oppervlakte,oriëntatie,hoek", string.Join(",", opbouw.GeefRelevanteEigenschappen(Inst["raam"])));
            // a frame in a wall to outside air counts; outside air itself has nothing that counts
            Assert.IsTrue(opbouw.IsBepalend(Inst["kozijn"]) && opbouw.IsBepalend(Inst["gebied"]) && !opbouw.IsBepalend(Inst["Buitenlucht"]));
        }
    }
}
