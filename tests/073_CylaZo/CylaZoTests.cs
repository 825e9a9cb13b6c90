using System.IO;
using System.Linq;
using CylaZo.BlokDefinitie;
using CylaZo.Serializatie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Instantie = CylaZo.WoningInstantie.WoningInstantie;

namespace Dh.Tests.CylaZo
{
    [TestClass]
    public class CylaZoTests
    {
        private static Gebouwdeel Deel(Woning definitie, int id, string naam, string vereist, params string[] opties)
        {
            var deel = new Gebouwdeel { Id = id, Naam = naam, Vereist = vereist };
            for (int i = 0; i < opties.Length; i++)
            {
                var optie = new GebouwdeelOptie { Id = i + 1, Naam = opties[i], Parent = deel };
                optie.StatusPerTypologie.Add(definitie.Typologieen[0], new TypologieStatus { IsToegestaan = true, IsDefault = i == 0 });
                deel.Opties.Add(optie);
            }
            return deel;
        }

        [TestMethod]
        public void DefinitieUitYamlGeconfigureerd_KeuzeVolgtVereiste()
        {
            var definitie = new Woning();
            definitie.Gebouwbrokken.Add(Deel(definitie, 1, "Dak", "", "Plat", "Schuin"));
            definitie.Gebouwbrokken.Add(Deel(definitie, 2, "Dakkapel", "[Dak] = \"Schuin\"", "Geen", "Breed"));
            var pad = Path.Combine(Path.GetTempPath(), "cylazo-test.yaml");
            File.WriteAllText(pad, WoningYamlSerializer.SerializeWoningDefinitie(definitie));
            var gelezen = DhYamlDeserializer.Deserialize<Woning>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, File.ReadAllText(pad));
            gelezen.Sanitize(pad, BtwOverrides.Tarief2019, false);
            var dak = (Gebouwdeel)gelezen.GeefGebouwbrok("Dak");
            var kapel = (Gebouwdeel)gelezen.GeefGebouwbrok("Dakkapel");
            CollectionAssert.AreEqual(new[] { "Geen", "Breed" }, kapel.Opties.Select(o => o.Naam).ToArray());

            var woning = new Instantie(1, gelezen);
            woning.MaakDefaultsActief();
            CollectionAssert.AreEqual(new[] { "Dak" }, woning.ActieveGebouwdelen.Select(d => d.Naam).ToArray());
            woning.ZetActieveOptie(dak, dak.Opties[1]);
            woning.ZetActieveOptie(kapel, kapel.Opties[1]);
            Assert.AreEqual("Breed", woning.GeefActieveOptie(kapel).Naam);
            woning.ZetActieveOptie(dak, dak.Opties[0]);
            CollectionAssert.AreEqual(new[] { "Dak" }, woning.ActieveGebouwdelen.Select(d => d.Naam).ToArray());
            Assert.AreEqual("Parsen mislukt", woning.Eval("[Dak] = = \"Plat\"").Or(f => f, w => "value"));
        }

        [TestMethod]
        public void KapotteYaml_GeeftDhExceptionMetVersies()
        {
            var fout = Assert.ThrowsException<LorsaLin.DhException>(() => DhYamlDeserializer.Deserialize<Woning>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, "# Softwareversie: 2019.1.0\nGebouwbrokken: [\n"));
            StringAssert.Contains(fout.Message, "versie 2019.1.0");
            Assert.IsNotNull(fout.InnerException);
        }
    }
}
