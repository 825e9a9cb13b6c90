/*
 * Checks the numeric solvers: a simplex solver maximising under ≤ constraints, a linear equation
 * system built from fixed values, differences, sums and ratios, a least-squares line fit, and a
 * branch-and-bound search choosing one option per option type. V turns a list of numbers into a
 * DhVector. Keuze builds a branch-and-bound problem whose objective adds up the option values kept
 * in each option's Tag.
 */
using System.Collections.Generic;
using System.Linq;
using DhOplosser;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhOplosser054
{
    [TestClass]
    public class DhOplosserTests
    {
        /// <summary>
        /// Copies each number into a new DhVector of the same length, so V(3, 2) is the vector (3,
        /// 2).
        /// </summary>
        static DhVector V(params double[] w) { var v = new DhVector(w.Length); for (int i = 0; i < w.Length; i++) v[i] = w[i]; return v; }

        [TestMethod]
        public void Simplex_MaximaliseertOnderVoorwaarden()
        {
            // max 3x + 2y met x + y <= 4, x + 3y <= 6, x <= 3: optimum (3, 1)
            var lp = new DhSimplexOplosser(2);
            // At (3, 1) the objective is 3·3 + 2·1 = 11, and all three constraints are tight
            // there: 3 + 1 = 4, 3 + 3·1 = 6, x = 3.
            lp.ZetDoelFunctie(V(3, 2));
            lp.VoegVoorwaardeToe(V(1, 1), 4);
            lp.VoegVoorwaardeToe(V(1, 3), 6);
            lp.VoegVoorwaardeToe(V(1, 0), 3);
            Assert.IsTrue(lp.LosOp(out DhVector x));
            Assert.AreEqual(3, x[0], 1e-9);
            Assert.AreEqual(1, x[1], 1e-9);
            // A constraint with three coefficients in a two-variable problem raises DhException.
            Assert.ThrowsException<DhException>(() => lp.VoegVoorwaardeToe(V(1, 1, 1), 5));
        }

        [TestMethod]
        public void Simplex_OnbegrensdGedegenereerdEnNietBasisKolom()
        {
            // max x + y met x <= 2: y is onbegrensd
            var lp = new DhSimplexOplosser(2);
            lp.ZetDoelFunctie(V(1, 1));
            lp.VoegVoorwaardeToe(V(1, 0), 2);
            // For an unbounded problem LosOp returns false.
            Assert.IsFalse(lp.LosOp(out _));

            // max 2x + y met x - y <= 0, y <= 3: de rij met rechterlid 0 is de spilrij; optimum (3, 3)
            lp = new DhSimplexOplosser(2);
            lp.ZetDoelFunctie(V(2, 1));
            // At (3, 3) the objective is 2·3 + 3 = 9, with x − y = 0 and y = 3 both tight.
            lp.VoegVoorwaardeToe(V(1, -1), 0);
            lp.VoegVoorwaardeToe(V(0, 1), 3);
            Assert.IsTrue(lp.LosOp(out DhVector x));
            Assert.AreEqual(3, x[0], 1e-9);
            Assert.AreEqual(3, x[1], 1e-9);

            // max x met x + 2y <= 4, y <= 1: y blijft buiten de basis; optimum (4, 0)
            lp = new DhSimplexOplosser(2);
            lp.ZetDoelFunctie(V(1, 0));
            // At (4, 0) the first constraint is tight and y ≤ 1 is slack, giving objective 4.
            lp.VoegVoorwaardeToe(V(1, 2), 4);
            lp.VoegVoorwaardeToe(V(0, 1), 1);
            Assert.IsTrue(lp.LosOp(out x));
            Assert.AreEqual(4, x[0], 1e-9);
            Assert.AreEqual(0, x[1], 1e-9);
        }

        [TestMethod]
        public void Vergelijking_LostOpEnMeldtTegenstrijdigEnTekort()
        {
            var st = new DhVergelijking(3);
            // With one index, VoegVergelijkingToe fixes that unknown (x0 = 2); with two indices it
            // sets their difference.
            Assert.IsTrue(st.VoegVergelijkingToe(0, 2, out _));
            Assert.IsTrue(st.VoegVergelijkingToe(0, 1, 3, out _));       // x1 - x0 = 3
            // A contradicting equation is refused with false, and index names the earlier equation
            // it contradicts, equation 0 here.
            Assert.IsFalse(st.VoegVergelijkingToe(0, 5, out int index)); // x0 = 5 tegen x0 = 2
            Assert.AreEqual(0, index);
            // Three unknowns and two equations leave the system one equation short, so LosOp fails
            // and AantalTeKort returns 1.
            Assert.IsFalse(st.LosOp(out _, out _));
            Assert.AreEqual(1, st.AantalTeKort());
            // With x0 = 2 and x1 = 5, the sum 12 gives x2 = 5, and the ratio 2.5 · 2 = 5 agrees,
            // so both are accepted.
            Assert.IsTrue(st.VoegSomToe(12, out _));
            Assert.IsTrue(st.VoegVerhoudingToe(0, 2, 2.5, 0, out _));   // x2 = 2.5 x0, klopt met de som
            Assert.IsTrue(st.LosOp(out DhVector x, out int mis));
            // On success mis is -1.
            Assert.AreEqual(-1, mis);
            CollectionAssert.AreEqual(new[] { 2.0, 5, 5 }, Enumerable.Range(0, 3).Select(i => System.Math.Round(x[i], 9)).ToArray());

            var fout = new DhVergelijking(2);
            fout.VoegVergelijkingToe(0, 2, out _);
            fout.VoegVergelijkingToe(1, 3, out _);
            fout.VoegVergelijkingToe(0, 1, 5, out _);                   // x1 - x0 = 5 past niet bij 2 en 3
            // x0 = 2 and x1 = 3 give x1 − x0 = 1, not 5, so LosOp fails and mis names the third
            // equation, index 2.
            Assert.IsFalse(fout.LosOp(out _, out mis));
            Assert.AreEqual(2, mis);
        }

        [TestMethod]
        public void KleinsteKwadraten_OngelijkeReeksenGevenFalse()
        {
            // Series of different lengths (3 and 2) make LosOp return false.
            Assert.IsFalse(new DhKleinsteKwadratenOplosser(V(1, 2, 3), V(1, 2)).LosOp());
            // The points (0,1), (1,3) and (2,5) lie on y = 2x + 1, which meets the y axis at 1 and
            // the x axis at −1/2.
            var kk = new DhKleinsteKwadratenOplosser(V(0, 1, 2), V(1, 3, 5));
            Assert.IsTrue(kk.LosOp());
            Assert.AreEqual(1, kk.SnijpuntY, 1e-9);
            Assert.AreEqual(-0.5, kk.SnijpuntX, 1e-9);
        }

        static DhBranchBound Keuze(params double[][] waarden)
        {
            var bb = new DhBranchBound { MaxTeVindenOplossingen = 0 };
            foreach (var type in waarden)
            {
                var t = new DhBranchBoundOptieType();
                t.Opties.AddRange(type.Select(w => new DhBranchBoundOptie { Naam = "o" + w, Tag = w }));
                bb.OptieTypes.Add(t);
            }
            // DoelFunctie receives the problem and the chosen option index per type and adds up
            // their Tag values. For choice {1, 0, 1} over {3,5,2}, {4,6}, {1,2} that is 5 + 4 + 2
            // = 11.
            bb.DoelFunctie = (p, o) => o.Select((k, t) => (double)p.OptieTypes[t].Opties[k].Tag).Sum();
            return bb;
        }

        [TestMethod]
        public void BranchBound_KiestBesteToegestaneCombinatie()
        {
            var bb = Keuze(new double[] { 3, 5, 2 }, new double[] { 4, 6 }, new double[] { 1, 2 });
            bb.MaxTeVindenOplossingen = 2;
            // Both calls take (type, option, type, option); ZetVerplichting has a trailing flag.
            bb.ZetUitsluiting(0, 1, 1, 1);          // 5 niet met 6
            bb.ZetVerplichting(0, 2, 2, 0, false);  // 2 alleen met 1
            Assert.IsTrue(bb.LosOp());
            // The count is 3 × 2 × 2 = 12 combinations.
            Assert.AreEqual(12, bb.AantalTeBerekenenOplossingen);
            Assert.AreEqual(2, bb.Oplossingen.Count);
            // Both solutions score 11 (5 + 4 + 2 and 3 + 6 + 2). The unrestricted best, 5 + 6 + 2
            // = 13, is excluded.
            CollectionAssert.AreEqual(new[] { 1, 0, 1 }, bb.Oplossingen[0]);
            CollectionAssert.AreEqual(new[] { 0, 1, 1 }, bb.Oplossingen[1]);
            Assert.AreEqual(11, bb.Oplossingen[1].Waarde);
            var tekst = new System.Text.StringBuilder();
            bb.OplossingToString(bb.Oplossingen[0], tekst);
            // Each type is printed as option index, a colon and the option name, joined by " + ".
            Assert.AreEqual("1: o5 + 0: o4 + 1: o2", tekst.ToString());
        }

        [TestMethod]
        public void BranchBound_UitsluitingTussenHogereTypenGeldtOokVoorDeEersteCombinatie()
        {
            // Without the exclusion the best would be 1 + 10 + 10 = 21. Forbidding option 0 of
            // type 1 together with option 0 of type 2 leaves 11 as the best.
            var bb = Keuze(new double[] { 1, 1 }, new double[] { 10, 0 }, new double[] { 10, 0 });
            bb.ZetUitsluiting(1, 0, 2, 0);
            bb.LosOp();
            Assert.IsFalse(bb.Oplossingen.Any(o => o[1] == 0 && o[2] == 0));
            Assert.AreEqual(11, bb.Oplossingen[0].Waarde);
        }

        [TestMethod]
        public void BranchBound_TolerantieVoorwaardenEnFouten()
        {
            var bb = Keuze(new double[] { 0, 1, 2, 3, 4 }, new double[] { 0, 10 });
            // The condition drops every choice with option index 4 in type 0, leaving 3 + 10 = 13
            // as the best. A tolerance of 1.5 admits 12 but not 11, so exactly two solutions
            // remain.
            bb.DoelTolerantie = 1.5;
            bb.VoorwaardeFuncties.Add((p, o) => o[0] != 4);
            bb.LosOp();
            CollectionAssert.AreEqual(new[] { 13.0, 12 }, bb.Oplossingen.Select(o => o.Waarde).ToArray());

            // An exclusion within one type, or with option index 9 beyond the type's three
            // options, raises DhException. So does solving without an objective or without option
            // types.
            Assert.ThrowsException<DhException>(() => bb.ZetUitsluiting(0, 0, 0, 1));
            Assert.ThrowsException<DhException>(() => bb.ZetUitsluiting(0, 9, 1, 0));
            bb.DoelFunctie = null;
            Assert.ThrowsException<DhException>(() => bb.LosOp());
            Assert.ThrowsException<DhException>(() => new DhBranchBound { DoelFunctie = (p, o) => 0 }.LosOp());
        }
    }
}
