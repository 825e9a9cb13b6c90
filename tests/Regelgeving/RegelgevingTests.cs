/*
 * Tests the Dutch text helpers, the rounding and formatting extensions, how a validation combines
 * its items into one result, and the usage-function enum list and lookups.
 */
using System.Globalization;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;

namespace Dh.Tests.Regelgeving089
{
    [TestClass]
    public class RegelgevingTests
    {
        [TestInitialize]
        public void Nederlands() => Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");

        [TestMethod]
        public void ToStringNL_GeeftJaNeeEnLeegVoorNull()
        {
            Assert.AreEqual("ja", true.ToStringNL());
            Assert.AreEqual("nee", ((bool?)false).ToStringNL());
            Assert.AreEqual("", ((bool?)null).ToStringNL());
            Assert.AreEqual("Woonfunctie woonwagen", GebruiksfunctieEnum.WoonfunctieWoonwagen.ToStringNL());
        }

        [TestMethod]
        public void ToString_VultDecimalenAanOokNaOverloop()
        {
            // ToString(n) always shows n decimals, even when rounding carries over, as 9.999 →
            // "10,00" shows.
            Assert.AreEqual("2,50", 2.5.ToString(2));
            Assert.AreEqual("3,00", 3.0.ToString(2));
            Assert.AreEqual("10,00", 9.999.ToString(2));
            Assert.AreEqual("12", 12.4.ToString(0));
        }

        [TestMethod]
        public void Afronden_OppervlakteBandenEnHelften()
        {
            // The number of decimals depends on size: 9.876 → 9.88 (two), 12.34 → 12.3 (one),
            // 123.4 → 123 (none).
            Assert.AreEqual(9.88, 9.876.AfrondenOpp(), 1e-9);
            Assert.AreEqual(12.3, 12.34.AfrondenOpp(), 1e-9);
            Assert.AreEqual(123, 123.4.AfrondenOpp(), 1e-9);
            Assert.AreEqual("12,3", 12.34.ToStringOpp());
            // The two overloads treat a half differently: without an argument 2.5 becomes 3, with
            // 0 decimals it becomes 2.
            Assert.AreEqual(3, 2.5.Afronden(), 1e-9);
            Assert.AreEqual(2, 2.5.Afronden(0), 1e-9);
            // Rounds upwards at two decimals, so 1.234 becomes 1.24.
            Assert.AreEqual(1.24, 1.234.AfrondenNaarBoven(2), 1e-9);
            // 0.3 is already a multiple of 0.1 and stays 0.3 after flooring.
            Assert.AreEqual(0.3, 0.3.AfrondenOpVeelVoudNaarOnder(0.1), 1e-9);
        }

        [TestMethod]
        public void Validatie_ZwaarsteSoortBepaaltResultaat()
        {
            // An empty validation is OK; after that the most severe item kind decides, in the
            // order Informatie, Waarschuwing, Fout.
            var validatie = new RegelgevingValidatie();
            Assert.AreEqual(ValidatieResultaatEnum.OK, validatie.Resultaat);
            validatie.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "info", "", "", null));
            validatie.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, "let op", "", "", null));
            Assert.AreEqual(ValidatieResultaatEnum.Waarschuwing, validatie.Resultaat);
            validatie.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "te klein", "", "Kozijn: 4", null, 30, 20));
            Assert.AreEqual(ValidatieResultaatEnum.Fout, validatie.Resultaat);
            Assert.AreEqual(1, validatie.Fouten.Count);
            Assert.AreEqual(1, validatie.Meldingen.Count);
        }

        [TestMethod]
        public void Enumeratie_LaatOnbekendWegEnVertaaltDigiHuisSoort()
        {
            // The list leaves out Onbekend; 87 members remain, as many as Gebruiksfuncties
            // returns.
            var lijst = Enumeratie.GeefEnumLijst<GebruiksfunctieEnum>();
            Assert.IsFalse(lijst.Contains(GebruiksfunctieEnum.Onbekend));
            Assert.AreEqual(87, lijst.Count);
            Assert.AreEqual(87, Enumeratie.Gebruiksfuncties().Count);
            Assert.AreEqual(GebruiksfunctieEnum.WoonfunctieWoonwagen, Enumeratie.VanDigiHuisNaarGebruiksfunctie("Woonfunctie", "Woonwagen"));
            // The second argument "zonder" is enough to pick the variant without a bed area; an
            // unknown main function such as "Schuur" gives Onbekend.
            Assert.AreEqual(GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied, Enumeratie.VanDigiHuisNaarGebruiksfunctie("Gezondheidszorgfunctie", "zonder"));
            Assert.AreEqual(GebruiksfunctieEnum.Onbekend, Enumeratie.VanDigiHuisNaarGebruiksfunctie("Schuur", ""));
        }
    }
}
