/*
 * Pins down the text returned by ExpressieVersimpelaar.Versimpel, which combines like terms in a
 * sum of numbers, bracketed variables and products. Empty input, a plain literal and a single
 * variable come back unchanged.
 */
using CylaZo.BlokDefinitie;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CylaZo.Tests
{
    [TestClass]
    public class ExpressieVersimpelaarTests
    {
        [TestMethod]
        public void TestLegeExpressie()
        {
            Assert.AreEqual("", ExpressieVersimpelaar.Versimpel(""));
        }

        [TestMethod]
        public void TestLiteralExpressie()
        {
            Assert.AreEqual("1", ExpressieVersimpelaar.Versimpel("1"));
        }

        [TestMethod]
        public void TestVariabeleExpressie()
        {
            Assert.AreEqual("[a]", ExpressieVersimpelaar.Versimpel("[a]"));
        }

        [TestMethod]
        public void TestNumeriekePlusExpressie()
        {
            Assert.AreEqual("2", ExpressieVersimpelaar.Versimpel("1+1"));
        }

        [TestMethod]
        public void TestNumeriekeMinExpressie()
        {
            Assert.AreEqual("1", ExpressieVersimpelaar.Versimpel("2-1"));
        }

        [TestMethod]
        public void TestNumeriekeMinExpressieMetResulaatNul()
        {
            Assert.AreEqual("0", ExpressieVersimpelaar.Versimpel("1-1"));
        }

        [TestMethod]
        public void TestVariabelePlusExpressie()
        {
            // Spaces around + and - are dropped from the output, so "[a] + [b]" becomes "[a]+[b]".
            Assert.AreEqual("[a]+[b]", ExpressieVersimpelaar.Versimpel("[a] + [b]"));
        }

        [TestMethod]
        public void TestVariabeleMinExpressie()
        {
            Assert.AreEqual("0", ExpressieVersimpelaar.Versimpel("[a]-[a]"));
        }

        [TestMethod]
        public void TestMixExpressie()
        {
            // Variables keep their order of appearance, and the constants are summed into one
            // trailing term: 200 - 100 gives +100.
            Assert.AreEqual("[a]+[b]+100", ExpressieVersimpelaar.Versimpel("[a] + 200 + [b] - 100"));
        }

        [TestMethod]
        public void TestVermenigVuldigingExpressie()
        {
            // Products are not evaluated: 2 * 100 stays as written, spaces included, while the
            // joining + loses its spaces.
            Assert.AreEqual("2 * 100+100", ExpressieVersimpelaar.Versimpel("2 * 100 + 100"));
        }

        [TestMethod]
        public void TestVariabeleVermenigVuldigingExpressie()
        {
            // Coefficients are collected per variable: [a] gets 3 - 2 - 1 = 0 and disappears, and
            // [b] gets 1 - 2 = -1 and is written as -[b].
            Assert.AreEqual("-[b]", ExpressieVersimpelaar.Versimpel("3 * [a] + [b] - 2 * [a] - 2 * [b] - [a]"));
        }

        [TestMethod]
        public void TestVariabeleVermenigVuldigingExpressieComplex()
        {
            // A product of two variables stays a term of its own and is not merged with [a] or
            // [b].
            Assert.AreEqual("[a] * [b]+[a]-[b]+2", ExpressieVersimpelaar.Versimpel("[a] * [b] + [a] - [b] + 2"));
        }
    }
}
