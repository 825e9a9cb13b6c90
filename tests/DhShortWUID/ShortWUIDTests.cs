/*
 * Tests the WUID shortening client against a local service host that is started once for the
 * class. StartService trusts the host's certificate and sets DH_WUID_SERVICE_URL to the host's
 * endpoint. A ServiceWrapper built with the fixed address therefore reaches the local host.
 * StopService clears the variable before disposing the host. Host.AantalAanroepen counts calls, so
 * a test can show that too-short WUIDs and SkipShortWuid do not reach the service.
 */
using System;
using System.Linq;
using DhShortWUID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WUIDService;

namespace DhShortWUIDTests
{
    [TestClass]
    public class ShortWUIDTests
    {
        /// <summary>
        /// One host is shared by all tests; its call counter is read before and after a test.
        /// </summary>
        static WUIDServiceHost Host;

        [ClassInitialize]
        public static void StartService(TestContext c)
        {
            Host = new WUIDServiceHost();
            Host.VertrouwCertificaat();
            Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", Host.Eindpunt);
        }

        [ClassCleanup(ClassCleanupBehavior.EndOfClass)]
        public static void StopService()
        {
            Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", null);
            Host.Dispose();
        }

        // As 047's DhWuidShortener builds it: the setting points the fixed address at the stand-in.
        static ServiceWrapper Service() { return new ServiceWrapper(60, "https://services.wuid.nl/WUIDService.svc"); }

        /// <summary>
        /// Builds a WUID of more than 1000 characters: the name, a slash, and the name repeated
        /// 1000 / length + 1 times. For example, "c" gives "c/" followed by 1001 c's.
        /// </summary>
        static string Wuid(string naam) { return naam + "/" + string.Concat(Enumerable.Repeat(naam, 1000 / naam.Length + 1)); }

        [TestMethod]
        public void EenWuidGaatKortEnWeerLang()
        {
            string w = Wuid("woning-12/dak");
            DhShortWUIDHelper k = Service().GeefShortWUID(w);
            Assert.AreEqual("OK", k.Mededeling);
            // The short code must be non-empty and shorter than 100 characters.
            Assert.IsTrue(k.ShortWUID.Length > 0 && k.ShortWUID.Length < 100);
            DhWUIDHelper l = Service().GeefWUID(k.ShortWUID);
            Assert.AreEqual(w, l.WUID);
        }

        [TestMethod]
        public void BulkGeeftEenAntwoordPerInvoerInVolgorde()
        {
            string[] ws = { Wuid("a/gevel"), "kort", Wuid("b/kozijn") };
            // Two long WUIDs and one short one give three answers, in input order.
            var korten = Service().GeefShortWUIDs(ws);
            Assert.AreEqual(3, korten.Count);
            // One long item is enough to send the whole batch, the short one included.
            Assert.IsTrue(korten.All(k => k.Mededeling == "OK"));
            CollectionAssert.AreEqual(ws, Service().GeefWUIDs(korten.Select(k => k.ShortWUID).ToArray()).Select(l => l.WUID).ToArray());
        }

        [TestMethod]
        public void TeKorteWuidsGaanNietNaarDeService()
        {
            int voor = Host.AantalAanroepen;
            // "kort" is too short to shorten, so the answer is Disabled.
            Assert.AreEqual("Disabled", Service().GeefShortWUID("kort").Mededeling);
            var korten = Service().GeefShortWUIDs(new[] { "a", "b" });
            Assert.IsTrue(korten.Count == 2 && korten.All(k => k.Mededeling == "Disabled" && k.ShortWUID == ""));
            Assert.AreEqual(voor, Host.AantalAanroepen);
        }

        [TestMethod]
        public void SkipShortWuidSchakeltOokUitbreidenUit()
        {
            int voor = Host.AantalAanroepen;
            // SkipShortWuid is static and shared by every wrapper, so it is reset in finally to
            // leave other tests unaffected.
            ServiceWrapper.SkipShortWuid = true;
            try
            {
                Assert.AreEqual("Disabled", Service().GeefShortWUID(Wuid("c")).Mededeling);
                // With the switch on, expanding short codes is disabled too, both singly and in
                // bulk.
                Assert.AreEqual("Disabled", Service().GeefWUID("0123").Mededeling);
                Assert.AreEqual(2, Service().GeefWUIDs(new[] { "1", "2" }).Count(l => l.Mededeling == "Disabled"));
            }
            finally { ServiceWrapper.SkipShortWuid = false; }
            Assert.AreEqual(voor, Host.AantalAanroepen);
        }

        [TestMethod]
        public void OnbekendeKorteCodeGeeftDeMededelingVanDeService()
        {
            // An unknown short code gives an empty WUID and passes on the service's own message.
            DhWUIDHelper l = Service().GeefWUID("ffffffffffffffff");
            Assert.AreEqual("", l.WUID);
            StringAssert.StartsWith(l.Mededeling, "Onbekende ShortWUID");
        }
    }
}
