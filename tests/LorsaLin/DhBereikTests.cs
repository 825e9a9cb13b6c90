/*
 * Tests DhBereik, a list of parts that are intervals or value lists. The tests cover membership,
 * intersection, union, correction to the nearest allowed value, text output, binary and XML round
 * trips, and the process-wide range options. MaakBereik returns a new fixture on each call, so
 * changes one test makes to it stay within that test.
 */
using System.IO;
using System.Xml;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.LorsaLin016
{
    [TestClass]
    public class DhBereikTests
    {
        [ClassInitialize]
        public static void Start(TestContext _) => DhDll.Opstarten();

        // 0 <= x < 10 of x in {20, 30}
        private static DhBereik MaakBereik()
        {
            var bereik = new DhBereik(eBereikKategorie.DhBouwkundig);
            // With InclusiefMaximum set to false, 10 itself falls outside the range.
            bereik.Add(new DhBereikInterval(0, 10) { InclusiefMaximum = false });
            bereik.Add(new DhBereikLijst() { Waarden = { 20, 30 } });
            return bereik;
        }

        private static DhBereikInterval Blok(int min, int max) => new DhBereikInterval(min, max);

        [TestMethod]
        public void VoldoetWaarde_IntervalOfLijst()
        {
            var bereik = MaakBereik();
            foreach (int ja in new[] { 0, 9, 20, 30 })
                Assert.IsTrue(bereik.VoldoetWaarde(ja, eItemWaardeType.DhInt), ja.ToString());
            // -1 is below the interval, 10 is its excluded maximum, and 25 lies between the two
            // list values.
            foreach (int nee in new[] { -1, 10, 25 })
                Assert.IsFalse(bereik.VoldoetWaarde(nee, eItemWaardeType.DhInt), nee.ToString());
            Assert.AreEqual("0 <= waarde < 10 of waarde = 20 of waarde = 30", bereik.BereikToString("waarde"));
        }

        [TestMethod]
        public void BepaalDoorsnede_IntervalMetLijst()
        {
            var interval = new DhBereik();
            interval.Add(Blok(15, 25));
            // [15, 25] meets the fixture only at list value 20, so the result is one list part
            // holding 20. [21, 29] meets nothing, and the result is null rather than an empty
            // range.
            DhBereik doorsnede = interval.BepaalDoorsnede(MaakBereik());
            Assert.AreEqual(1, doorsnede.Count);
            CollectionAssert.AreEqual(new[] { 20 }, (doorsnede[0] as DhBereikLijst).Waarden);

            var buiten = new DhBereik();
            buiten.Add(Blok(21, 29));
            Assert.IsNull(buiten.BepaalDoorsnede(MaakBereik()));
        }

        [TestMethod]
        public void Verenig_OverlappendeIntervallenWordenEen()
        {
            var bereik = new DhBereik();
            bereik.Add(Blok(0, 5));
            bereik.Add(Blok(10, 15));
            // [4, 11] overlaps both [0, 5] and [10, 15], so all three merge into [0, 15]. [20, 21]
            // touches none of them and stays a separate part.
            bereik.Verenig(Blok(4, 11));
            Assert.AreEqual(1, bereik.Count);
            Assert.AreEqual(0, bereik[0].GeefMinimum());
            Assert.AreEqual(15, bereik[0].GeefMaximum());

            bereik.Verenig(Blok(20, 21));
            Assert.AreEqual(2, bereik.Count);
        }

        [TestMethod]
        public void WaardeCompare_ZonderMaximumKomtAchteraan()
        {
            var open = new DhBereikInterval(0, null);
            // A null maximum compares as larger than a bounded one with the same minimum, in both
            // directions.
            Assert.AreEqual(1, open.WaardeCompare(Blok(0, 10)));
            Assert.AreEqual(-1, Blok(0, 10).WaardeCompare(open));
        }

        [TestMethod]
        public void CorrigeerWaarde_KiestDeDichtstbijzijndeRegel()
        {
            var bereik = MaakBereik();
            // 27 lies 3 from 30 and 7 from 20, so it becomes 30. For 13, 10 is excluded, so the
            // nearest allowed int is 9. 22 lies 2 from 20 and 8 from 30, so it becomes 20.
            Assert.AreEqual(30, bereik.CorrigeerWaarde(27, eItemWaardeType.DhInt));
            Assert.AreEqual(9, bereik.CorrigeerWaarde(13, eItemWaardeType.DhInt));
            Assert.AreEqual(20, bereik.CorrigeerWaarde(22, eItemWaardeType.DhInt));
        }

        [TestMethod]
        public void Binair_SchrijvenEnLezen()
        {
            var bereik = MaakBereik();
            var stream = new MemoryStream();
            bereik.Write(new BinaryWriter(stream));
            // Rewinds the stream so Read starts at the first byte Write produced.
            stream.Position = 0;
            var gelezen = new DhBereik();
            gelezen.Read(new BinaryReader(stream));
            AssertGelijk(bereik, gelezen);
        }

        [TestMethod]
        public void Xml_SchrijvenEnLezen()
        {
            var bereik = MaakBereik();
            (bereik[1] as DhBereikLijst).Waarden.Add(2.5);
            var doc = new XmlDocument();
            bereik.XmlWrite(doc);
            var gelezen = new DhBereik();
            gelezen.XmlRead(doc);
            AssertGelijk(bereik, gelezen);
        }

        /// <summary>
        /// The read list part must name the new range as its Ouder.
        /// </summary>
        private static void AssertGelijk(DhBereik bereik, DhBereik gelezen)
        {
            Assert.IsInstanceOfType(gelezen[0], typeof(DhBereikInterval));
            CollectionAssert.AreEqual((bereik[1] as DhBereikLijst).Waarden, (gelezen[1] as DhBereikLijst).Waarden);
            Assert.IsTrue(bereik.ContextEquals(gelezen));
            Assert.AreSame(gelezen, gelezen[1].Ouder);
        }

        [TestMethod]
        public void BereikOpties_XmlSchrijvenEnLezen()
        {
            // The options are global, so the test sets DhAbsoluut, writes, changes it, reads back,
            // and sets it to DhWeigeren at the end.
            DhBereikOptie absoluut = DhGlobaleInstellingen.BereikOpties[eBereikKategorie.DhAbsoluut];
            absoluut.Terugkoppeling = eBereikTerugkoppeling.DhToestaan;
            var doc = new XmlDocument();
            DhGlobaleInstellingen.XmlWrite(doc);
            absoluut.Terugkoppeling = eBereikTerugkoppeling.DhWeigeren;
            DhGlobaleInstellingen.XmlRead(doc);
            DhBereikOpties opties = DhGlobaleInstellingen.BereikOpties;
            Assert.AreEqual(5, opties.Count);
            Assert.AreEqual(eBereikTerugkoppeling.DhToestaan, opties[eBereikKategorie.DhAbsoluut].Terugkoppeling);
            // DhCourant is never set in this test, so its DhPassief comes from the stored options.
            Assert.AreEqual(eBereikTerugkoppeling.DhPassief, opties[eBereikKategorie.DhCourant].Terugkoppeling);
            opties[eBereikKategorie.DhAbsoluut].Terugkoppeling = eBereikTerugkoppeling.DhWeigeren;
        }
    }
}
