/*
 * Tests estimate definitions: a tree of bundles, estimate lines and cost items whose fields hold
 * literal text or [variable] references. The tree is saved, read back, filled with variable values
 * and generated into an estimate whose XML carries cost totals. Genereer writes the values into
 * the definition it is given and then builds a new estimate from it, so each test that sets values
 * starts from a fresh Definitie(). Every asserted sum follows from the prices, norms and
 * quantities in Definitie.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DhCufDef;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Soort = DhCufDef.DhCuMamo.DhCuMamoKostenSoort;

namespace DhCufDefTests
{
    [TestClass]
    public class DhCufDefTests
    {
        /// <summary>
        /// A value in square brackets becomes a reference to the variable named inside them;
        /// anything else is stored as literal text.
        /// </summary>
        static void V(DhCuVeld v, string s) { if (s.StartsWith("[")) v.ZetVariabele(s.Trim('[', ']')); else v.ZetTekst(s); }

        /// <summary>
        /// A null argument leaves its field unset. An hourly wage is always set together with its
        /// hour norm, so labour items get both.
        /// </summary>
        static DhCuMamo Mamo(Soort soort, string prijs, string uurloon = null, string norm = null, string perEenheid = null)
        {
            var m = new DhCuMamo { KostenSoort = soort };
            if (prijs != null) V(m.PrijsPerEenheid, prijs);
            if (uurloon != null) { V(m.Uurloon, uurloon); V(m.UurNorm, norm); }
            if (perEenheid != null) V(m.HoeveelheidPerEenheid, perEenheid);
            return m;
        }

        /// <summary>Wall bundle of [Opp] m2 (labour 45 x 0.5/m2, bricks 30 x 1.05/m2), a scaffold line under [Steiger], windows at [Prijs] x 4.</summary>
        static DhCuInhoud Definitie()
        {
            var inhoud = new DhCuInhoud();
            var wand = new DhCuBundeling(); V(wand.Code, "21"); V(wand.Hoeveelheid, "[Opp]"); inhoud.Add(wand);
            var metselwerk = new DhCuBegrotingsRegel(); V(metselwerk.Code, "21.1"); V(metselwerk.Hoeveelheid, "[Opp]"); wand.Add(metselwerk);
            metselwerk.Add(Mamo(Soort.DhCuLoon, null, "45", "0.5"));
            metselwerk.Add(Mamo(Soort.DhCumateriaal, "30", perEenheid: "1.05"));
            var steiger = new DhCuBegrotingsRegel(); V(steiger.Code, "21.2"); V(steiger.Conditie, "[Steiger]"); wand.Add(steiger);
            steiger.Add(Mamo(Soort.DhCuMaterieel, "250"));
            var kozijnen = new DhCuBundeling(); V(kozijnen.Code, "31"); V(kozijnen.Hoeveelheid, "4"); inhoud.Add(kozijnen);
            var kozijn = new DhCuBegrotingsRegel(); V(kozijn.Code, "31.1"); kozijnen.Add(kozijn);
            var o = Mamo(Soort.DhCuOnderaanneming, "[Prijs]"); V(o.Hoeveelheid, "4"); kozijn.Add(o);
            return inhoud;
        }

        /// <summary>
        /// waarden alternates variable name and value, so it must have even length. The values stay
        /// written into the passed definition afterwards.
        /// </summary>
        static DhCuInhoud Genereer(DhCuInhoud definitie, params object[] waarden)
        {
            for (int i = 0; i < waarden.Length; i += 2) definitie.Variabelen[(string)waarden[i]].Waarde = waarden[i + 1];
            var begroting = new DhCuInhoud();
            begroting.GenereerCuf(definitie);
            return begroting;
        }

        [TestMethod]
        public void Document_SavedAndRead_GeneratesTheEstimate()
        {
            DhCufDef.DhDll.Opstarten();
            // A unique temp file name keeps runs apart; one document saves to it and a second one
            // reads it.
            string pad = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cuf");
            var doc = new DhCuDocument();
            doc.ForceerBestandsNaam(pad);
            doc.Inhoud = Definitie();
            Assert.IsTrue(doc.Opslaan().Resultaat);
            doc.VerwijderCache();
            var gelezen = new DhCuDocument();
            gelezen.ForceerBestandsNaam(pad);
            var definitie = (DhCuInhoud)gelezen.Inhoud;
            // The variables read back come in this order, with Uit listed after the three the
            // definition refers to.
            Assert.AreEqual("Opp,Steiger,Prijs,Uit", string.Join(",", definitie.Variabelen.Cast<DhBasisVariabele>().Select(v => v.Naam)));

            // Prijs is passed as a string and is still priced as 850.
            var begroting = Genereer(definitie, "Opp", 120.0, "Steiger", 1, "Prijs", "850");
            Assert.IsTrue(begroting.IsCompleet);
            XmlElement b = (XmlElement)begroting.GenereerCufXml(out double som).DocumentElement.ChildNodes[1];
            // With Opp 120: labour 45 × 0.5 × 120 = 2700 over 60 hours, bricks 30 × 1.05 × 120 =
            // 3780, scaffold 250 because its condition is 1, and windows 850 × 4 = 3400.
            Assert.AreEqual(2700 + 3780 + 250 + 3400, som, 1e-9);
            Assert.AreEqual("60 2700 3780 250 3400", string.Join(" ", new[] { "UREN", "LOONKOSTEN", "MATERIAALKOSTEN", "MATERIEELKOSTEN", "ONDERAANNEMING" }.Select(b.GetAttribute)));
            // 31.5 is the brick price 30 times the 1.05 per unit.
            Assert.AreEqual("31.5", ((XmlElement)b.FirstChild.FirstChild).GetAttribute("MATERIAALPRIJS"));
        }

        [TestMethod]
        public void Conditions_AndMissingValues()
        {
            // Steiger 0 drops the scaffold line and Prijs stays unset. The estimate is incomplete
            // but still summed: 45 × 0.5 × 10 + 30 × 1.05 × 10 = 225 + 315 = 540.
            var zonder = Genereer(Definitie(), "Opp", 10.0, "Steiger", 0);
            Assert.IsFalse(zonder.IsCompleet);
            var doc = zonder.GenereerCufXml(out double som);
            Assert.AreEqual(45 * 0.5 * 10 + 30 * 1.05 * 10, som, 1e-9);
            Assert.AreEqual(1, doc.GetElementsByTagName("BUNDELING")[0].ChildNodes.Count);
            // With no variable values at all, generation throws a DhException; the other cases
            // here, each with Steiger set, only leave the estimate incomplete.
            Assert.ThrowsException<DhException>(() => new DhCuInhoud().GenereerCuf(Definitie()));
            // The text "ja" also counts as a true condition, so both lines stay in the first
            // bundle.
            Assert.AreEqual(2, Genereer(Definitie(), "Steiger", "ja").GenereerCufXml(out som).GetElementsByTagName("BUNDELING")[0].ChildNodes.Count);
        }

        [TestMethod]
        public void EstimateLine_WritesItsOwnCostTotals()
        {
            var definitie = Definitie();
            V(definitie[0][0][0].HoeveelheidPerEenheid, "2");
            var regels = Genereer(definitie, "Opp", 10.0, "Steiger", 1, "Prijs", "850").GenereerCufXml(out double som).GetElementsByTagName("BEGROTINGSREGEL");
            // labour at 2 units per m2 costs 45 x 0.5 x 2 x 10, as its 10 hours at 45
            Assert.AreEqual("450 315", string.Join(" ", new[] { "LOONKOSTEN", "MATERIAALKOSTEN" }.Select(((XmlElement)regels[0]).GetAttribute)));
            // The second estimate line is the scaffold and carries only its own 250.
            Assert.AreEqual("250", ((XmlElement)regels[1]).GetAttribute("MATERIEELKOSTEN"));
        }

        [TestMethod]
        public void Fields_ParseByType()
        {
            // An int field refuses a decimal and a string field takes any text. A field of an
            // unsupported type throws instead of answering false.
            Assert.IsFalse(new DhCuVeld<int>().ParseOk("2.5"));
            Assert.IsTrue(new DhCuVeld<string>().ParseOk("abc"));
            Assert.ThrowsException<ApplicationException>(() => new DhCuVeld<object>().ParseOk("1"));
            Assert.AreEqual("1.5", DhCuVeld.CufDoubleToString(1.5));
        }
    }
}
