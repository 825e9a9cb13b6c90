/*
 * Tests basic LorsaLin services. These are lookup and creation of types by name, culture-aware
 * value text, the two text forms of a Wuid and its hash, configuration paths from an override and
 * from the registry, XML round trips of a variable list, shared results in ContextCopy, and
 * durations in DhStackTrace. Several tests touch static or machine-wide state. The registry test
 * removes its value again in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;

namespace Dh.Tests.LorsaLin016
{
    [TestClass]
    public class LorsaLinTests
    {
        [ClassInitialize]
        public static void Start(TestContext _) => DhDll.Opstarten();

        [TestMethod]
        public void Registratie_ZoektEnMaaktTypeOpNaam()
        {
            Assert.AreEqual(typeof(DhBasisVariabele), DhRegistratie.ZoekType("LorsaLin.DhBasisVariabele"));
            // An unknown name gives null from ZoekType, but Maak throws ArgumentNullException for
            // it.
            Assert.IsNull(DhRegistratie.ZoekType("LorsaLin.Bestaatniet"));
            Assert.IsInstanceOfType(DhRegistratie.Maak("LorsaLin.DhBereikInterval"), typeof(DhBereikInterval));
            Assert.ThrowsException<ArgumentNullException>(() => DhRegistratie.Maak("LorsaLin.Bestaatniet"));
        }

        [TestMethod]
        public void Waarde_TekstHeenEnTerug()
        {
            var nl = new CultureInfo("nl-NL");
            // Writing uses the culture given, so nl-NL writes 2.5 as "2,5", while reading "2.5"
            // under nl-NL still yields 2.5.
            Assert.AreEqual("2,5", DhWaarde.WaardeToString(eItemWaardeType.DhDouble, 2.5, nl));
            Assert.AreEqual(2.5, DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, "2.5", nl));
            // null is written as NullString, and NullString reads back as null.
            Assert.AreEqual(DhWaarde.NullString, DhWaarde.WaardeToString(eItemWaardeType.DhInt, null));
            Assert.IsNull(DhWaarde.WaardeFromString(eItemWaardeType.DhInt, DhWaarde.NullString));
            // Every listed type name must survive TypeFromString and TypeToString unchanged;
            // "tekst" is refused.
            foreach (string naam in DhWaarde.GeefItemTypes())
                Assert.AreEqual(naam, DhWaarde.TypeToString(DhWaarde.TypeFromString(naam)));
            Assert.ThrowsException<DhException>(() => DhWaarde.TypeFromString("tekst"));
        }

        [TestMethod]
        public void Wuid_BeideVormenHeenEnTerugEnHash()
        {
            byte[] versie1 = new byte[20];
            // The 20-byte array and the short array below take the two text forms, and both must
            // convert back to the same bytes.
            versie1[0] = 1; versie1[9] = 0xAB; versie1[19] = 0x7F;
            string tekst = DhWaarde.WuidCompactNaarString(versie1);
            StringAssert.StartsWith(tekst, "BAAAAAAA");
            CollectionAssert.AreEqual(versie1, DhWaarde.WuidStringNaarCompact(tekst));

            byte[] vrij = { 0xFB, 0xFF, 0x3E, 7 };
            string base64 = DhWaarde.WuidCompactNaarString(vrij);
            // The free form must contain none of '+', '/' or '=' and still convert back byte for
            // byte.
            Assert.IsFalse(base64.Contains("+") || base64.Contains("/") || base64.Contains("="));
            CollectionAssert.AreEqual(vrij, DhWaarde.WuidStringNaarCompact(base64));

            string hash = DhWaarde.WuidStringNaarHash(tekst, "0123456789", 4);
            Assert.AreEqual(4, hash.Length);
            Assert.AreEqual(hash, DhWaarde.WuidStringNaarHash(tekst, "0123456789", 4));
            // Changing byte 3 must leave the hash unchanged.
            versie1[3] = 9;
            Assert.AreEqual(hash, DhWaarde.WuidStringNaarHash(DhWaarde.WuidCompactNaarString(versie1), "0123456789", 4), "de eerste acht bytes tellen niet mee");
        }

        [TestMethod]
        public void Configuratie_PadenUitOverrideEnRegister()
        {
            DhConfiguratie.ZetDigiHuisPad("/dh");
            // Under the override, Basis is the override path itself and Modellen is Data\Modellen
            // below it; Onbepaald throws.
            Assert.AreEqual(Path.Combine("/dh", @"Data\Modellen"), DhConfiguratie.GeefPad(DhConfiguratie.NivoType.DigiHuis, DhConfiguratie.PadType.Modellen));
            Assert.AreEqual("/dh", DhConfiguratie.GeefPad(DhConfiguratie.NivoType.DigiHuis, DhConfiguratie.PadType.Basis));
            Assert.ThrowsException<DhException>(() => DhConfiguratie.GeefPad(DhConfiguratie.NivoType.Onbepaald));

            // The key depends on the active version. Writing under LocalMachine needs write access
            // there, and the finally block removes only the value, not the key.
            string sleutel = @"Software\TaltaVio\" + DhConfiguratie.GeefActieveVersie();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(sleutel))
                key.SetValue("LocalBCBPad", "/bcb");
            try
            {
                Assert.AreEqual("/bcb", DhConfiguratie.GeefLocalBCBPad());
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(sleutel, true))
                    key.DeleteValue("LocalBCBPad");
            }
        }

        [TestMethod]
        public void Xml_LijstMetVariabelenHeenEnTerug()
        {
            var lijst = new DhBasisVariabelen();
            lijst.Add(new DhBasisVariabele { Naam = "breedte", WaardeType = eItemWaardeType.DhDouble });
            lijst.Add(new DhBasisVariabele { Naam = "naam", WaardeType = eItemWaardeType.DhString });

            // The list's id, the item ids and the value types all survive the round trip, and
            // items can be found by Naam.
            var terug = (DhBasisVariabelen)DhBasisObject.XmlReadString(lijst.XmlWriteString());
            Assert.AreEqual(2, terug.Count);
            Assert.AreEqual(lijst.ObjectId, terug.ObjectId);
            Assert.AreEqual(eItemWaardeType.DhString, terug["naam"].WaardeType);
            Assert.AreEqual(lijst[0].ObjectId, terug[0].ObjectId);
            Assert.ThrowsException<DhException>(() => DhBasisObject.XmlReadString("<kapot"));
        }

        [TestMethod]
        public void Resultaten_ContextCopyDeeltDeResultaten()
        {
            var resultaten = new DhResultaten();
            resultaten.Add(new DhResultaat("fout"));
            // The copy keeps the same ObjectId and the same result objects, not copies of them.
            var kopie = (DhResultaten)resultaten.ContextCopy();
            Assert.AreSame(resultaten[0], kopie[0]);
            Assert.AreEqual(resultaten.ObjectId, kopie.ObjectId);
        }

        [TestMethod]
        public void StackTrace_PopGeeftDeGeslotenNodeZijnDuur()
        {
            // The Alles filter lets the Methoden push be recorded. Pop closes the node for "a",
            // whose duration shows both on that node and in the root total. The checks ask for at
            // least 40 ms after a 50 ms sleep.
            DhStackTrace.StartLoggen(DhStackTrace.LogFilter.Alles, "wortel");
            DhStackTrace.Push(DhStackTrace.LogFilter.Methoden, "Methode", "a");
            System.Threading.Thread.Sleep(50);
            DhStackTrace.Pop();
            DhStackTrace.StopLoggen();
            Assert.IsTrue(DhStackTrace.Boom.Invoer[0].TotaleDuur >= 40, DhStackTrace.Boom.ToString());
            Assert.IsTrue(DhStackTrace.Boom.TotaleDuur >= 40, DhStackTrace.Boom.ToString());
        }
    }
}
