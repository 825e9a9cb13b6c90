/*
 * Builds a dwelling model for the circularity score and runs the calculation against a local WUID
 * service. The room groups form a chain woning, bouwwerk, gbo, energie, zone, with the
 * installation room under the zone and one installation construction in that room. Each
 * installation spec then adds a building part with one sub-part under that construction.
 * Properties are keyed by the PropertyIds Guids through Eigenschap, so they carry those ids. The
 * test points the calculation to the host through an environment variable around one call, then
 * checks totals, the unmapped and reusable objects and the generated links.
 */
using System;
using System.Linq;
using DhObject;
using GalreLin;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.Circularity;
using Regelgeving.CommonData;
using WUIDService;
using K = DorviNo.DhDbKlasseEnum;
using static Dh.Tests.RegelgevingSpui.RegelgevingModel;

namespace Dh.Tests.Circularity091
{
    /// <summary>The circularity score of a dwelling's installations (Bouwwerk, GBO, energy building, climate zone, installation room and construction).</summary>
    [TestClass]
    public class CalculationTests
    {
        /// <summary>
        /// Adds a property whose id is the given Guid to the class's item container. It then
        /// attaches a dependent item of it to the class's "Standaard" object, so that instances of
        /// that class carry it. Both items are marked new.
        /// </summary>
        static void Eigenschap(DhModel m, K klasse, Guid id, eItemWaardeType type = eItemWaardeType.DhDouble)
        {
            var item = new DhItemEigenschap(id) { Naam = id.ToString(), WaardeType = type };
            m.GeefItemContainer(klasse).Items.Add(item);
            item.WijzigStatus = eWijzigStatus.DhNieuw;
            DhItem i = item.MaakAfhankelijkItem(item);
            m[Object(m, klasse, "Standaard").ObjectId].Items.Add(i);
            i.WijzigStatus = eWijzigStatus.DhNieuw;
        }

        /// <summary>Installations NAME:OCIt:DP:WEIGHT[:NLSFB], each with one product of MCI 0.6, 20 kg a piece, 50 % recycled input.</summary>
        static Calculation Woning(string naam, params string[] installaties)
        {
            var gm = Maak(naam, m =>
            {
                // The object types are tied to the RUGSO, RUGST, RUST and CONSO identifiers for
                // the building, the usable area, the energy building, the climate zone, the
                // installation room and the installation.
                Object(m, K.RUGSO, "Bouwwerk", RUGSO.Bouwwerk); Object(m, K.RUGST, "GBO", RUGST.GebruiksoppervlakteNEN2580);
                Object(m, K.RUGST, "Energie", RUGST.EnergieGebouw); Object(m, K.RUGST, "Zone", RUGST.Klimatiseringszone);
                Object(m, K.RUST, "Installatieruimte", RUST.EPGInstallatieRuimte); Object(m, K.CONSO, "Installatie", CONSO.EPGInstallatie);
                Bo(m, K.GEB, "woning", (K.GEBTYP, ""), (K.GEBFNC, ""), (K.GEBSTR, ""), (K.GEBOPB, ""), (K.GEBKM, "Standaard"));
                // Each tuple gives template name, usage type and subtype; only "bouwwerk" gets a
                // usage type, and the other three get only a subtype.
                foreach (var g in new[] { ("bouwwerk", "Bouwwerk", ""), ("gbo", "", "GBO"), ("energie", "", "Energie"), ("zone", "", "Zone") })
                    Bo(m, K.RUG, g.Item1, (K.RUGSO, g.Item2), (K.RUGST, g.Item3), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
                Bo(m, K.RU, "ruimte", (K.RUSO, ""), (K.RUST, "Installatieruimte"), (K.RUOPB, ""), (K.RUKM, "Standaard"));
                Bo(m, K.CON, "installatie", (K.CONSO, "Installatie"), (K.CONST, ""), (K.CONVO, ""), (K.CONKM, "Standaard"));
                Bo(m, K.BD, "toestel", (K.BDSO, "Toestel"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
                Bo(m, K.OD, "pomp", (K.ODSO, "Pomp"), (K.ODPA, ""), (K.ODOPB, ""), (K.ODMS, ""), (K.ODKM, "Standaard"));
                // OCIt and DP are numbers; MRPI and NL-SfB are stored as text.
                foreach (var p in new[] { PropertyIds.BuildingPartOCIt, PropertyIds.BuildingPartDP }) Eigenschap(m, K.BDKM, p);
                Eigenschap(m, K.BDKM, PropertyIds.BuildingPartMRPI, eItemWaardeType.DhString); Eigenschap(m, K.BDKM, PropertyIds.BuildingPartNLSfB, eItemWaardeType.DhString);
                foreach (var p in new[] { PropertyIds.SubPartMCI, PropertyIds.SubPartWeightPerPiece, PropertyIds.SubPartBronGerecycled }) Eigenschap(m, K.ODKM, p);
            });
            // The pairs run top-down, so each parent either exists already or, for "woning" on the
            // first pass only, is created here. In reverse order, a parent made here would be
            // created a second time when its own turn came.
            foreach (var (onder, boven) in new[] { ("bouwwerk", "woning"), ("gbo", "bouwwerk"), ("energie", "gbo"), ("zone", "energie") })
            {
                Nieuw(gm, onder);
                gm.KoppelRuimtegroep(Inst[onder], Inst.ContainsKey(boven) ? Inst[boven] : Nieuw(gm, boven));
            }
            gm.KoppelRuimte(Nieuw(gm, "ruimte"), Inst["zone"]);
            gm.KoppelConstructie(Nieuw(gm, "installatie"), Inst["ruimte"]);
            // Each spec splits at ':' into name, OCIt, DP, weight and an optional NL-SfB code.
            foreach (var i in installaties.Select(s => s.Split(':')))
            {
                // Both items of one installation are created under their own names, so several
                // specs built from the same templates stay apart in Inst.
                Guid bd = Nieuw(gm, "toestel", i[0]), od = Nieuw(gm, "pomp", i[0] + " pomp");
                gm.WijzigInstantieNaam(bd, i[0]);
                gm.KoppelBouwdeel(bd, Inst["installatie"]);
                gm.KoppelOnderdeel(od, bd);
                // Invariant culture makes "0.5" parse with a point, whatever the thread's culture.
                gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartOCIt, double.Parse(i[1], System.Globalization.CultureInfo.InvariantCulture));
                gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartDP, double.Parse(i[2], System.Globalization.CultureInfo.InvariantCulture));
                // The weight travels inside the MRPI text together with shadow costs of 2 per
                // part; two mapped parts give the 4 checked below.
                gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartMRPI, "Weight: " + i[3] + "; Schaduwkosten: 2");
                if (i.Length > 4) gm.WijzigInstantieEigenschapWaarde(bd, PropertyIds.BuildingPartNLSfB, i[4]);
                // Every sub-part is identical: MCI 0.6, 20 kg a piece, 50 % recycled.
                gm.WijzigInstantieEigenschapWaarde(od, PropertyIds.SubPartMCI, 0.6);
                gm.WijzigInstantieEigenschapWaarde(od, PropertyIds.SubPartWeightPerPiece, 20.0);
                gm.WijzigInstantieEigenschapWaarde(od, PropertyIds.SubPartBronGerecycled, 50.0);
            }
            return new Calculation { BuildingModel = gm, BuildingId = Inst["woning"] };
        }

        [TestMethod]
        public void CalculateCircularityScore_WeegtPerGewicht_OngemaptEnHerbruikbaarApart()
        {
            Results r;
            // The host is disposed at the end of the block, after the variable has been cleared.
            using (var host = new WUIDServiceHost())
            {
                host.VertrouwCertificaat();
                Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", host.Eindpunt);
                // The boiler carries a 700-character NL-SfB code, long enough to push its link
                // over the length at which it is shortened.
                r = Woning("circulariteit", "ketel:0.5:70:100:" + new string('5', 700), "wtw:0.9:40:300", "kraan:0:90:5").CalculateCircularityScore();
                Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", null);
            }
            // no NL-SfB table: every mapped object is "Other"; the tap has no OCIt and is not mapped
            Assert.AreEqual(2, r.NrObjects);
            Assert.AreEqual("kraan", r.NonMapped.Single().naam);
            // 0.8 matches OCIt weighted by weight over the mapped parts: (0.5 * 100 + 0.9 * 300) /
            // 400. The tap's 5 kg is not part of the 400.
            Assert.AreEqual(0.8, r.OverallMCI);
            // 55 matches the plain mean of DP 70 and 40, not a mean weighted by weight.
            Assert.AreEqual(55, r.OverallDP);
            Assert.AreEqual(400, r.TotalWeight);
            Assert.AreEqual(4, r.Schaduwkosten);
            // the boiler (DP 70) reaches the threshold of 60, the heat recovery (40) does not
            Assert.AreEqual("ketel", r.Reusable.Cast<TheObject>().Single().naam);
            StringAssert.Contains(r.JsonOutput, "\"OverallMCI\":0.8");
            // a link over 1500 characters (the long NL-SfB code is in the WUID) is shortened by the service
            StringAssert.StartsWith(r.Other.objects.Single(o => o.naam == "ketel").bcblink, "https://building-portal.example/s/");
            // The heat recovery's link is short enough to keep its WUID as a query.
            StringAssert.StartsWith(r.Other.objects.Single(o => o.naam == "wtw").bcblink, "https://building-portal.example/?WUID=");
        }
    }
}
