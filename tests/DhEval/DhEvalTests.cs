/*
 * Tests the formula evaluator. Reken parses a formula, assigns the given variables, executes it
 * and asserts that both steps succeeded, while ParseFout returns the message of a parse that must
 * fail. The tests cover operator precedence, result types, short-circuiting, type and parse error
 * messages, and the simple COM-facing wrapper. They also check that ToString keeps the brackets
 * that change the result.
 */
using DhEval;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhEval035
{
    [TestClass]
    public class DhEvalTests
    {
        /// <summary>
        /// Variables are assigned after Parse, because Parse creates an entry for each name found
        /// in the formula.
        /// </summary>
        static object Reken(string formule, params (string naam, object waarde)[] variabelen)
        {
            var e = new DhEvaluatie();
            e.Parse(formule);
            Assert.IsTrue(e.Resultaat.Resultaat, formule + ": " + e.Resultaat.Melding);
            foreach (var (naam, waarde) in variabelen)
                e.Variabelen[naam].Waarde = waarde;
            object uitkomst = e.Execute();
            Assert.IsTrue(e.Resultaat.Resultaat, formule + ": " + e.Resultaat.Melding);
            return uitkomst;
        }

        static string ParseFout(string formule)
        {
            var e = new DhEvaluatie();
            e.Parse(formule);
            Assert.IsFalse(e.Resultaat.Resultaat, formule);
            return e.Resultaat.Melding;
        }

        [TestMethod]
        public void Evaluatie_ParseCheckTypesExecuteMetVariabelen()
        {
            var e = new DhEvaluatie();
            e.Parse("H * B + O");
            // H, B and O each give one variable; setting their types lets CheckTypes pass, and 2 *
            // 3 + 0.5 = 6.5.
            Assert.AreEqual(3, e.Variabelen.Count);
            foreach (var (naam, waarde) in new[] { ("H", 2.0), ("B", 3.0), ("O", 0.5) })
            {
                e.Variabelen[naam].Waarde = waarde;
                e.Variabelen[naam].WaardeType = eItemWaardeType.DhDouble;
            }
            Assert.IsTrue(e.CheckTypes().Resultaat);
            Assert.AreEqual(6.5, e.Execute());
            // ToString writes each variable name in square brackets.
            Assert.AreEqual("[H] * [B] + [O]", e.ToString());
        }

        [TestMethod]
        public void Voorrang_VanOperatoren()
        {
            Assert.AreEqual(7, Reken("1 + 2 * 3"));
            Assert.AreEqual(9, Reken("(1 + 2) * 3"));
            Assert.AreEqual(3, Reken("8 - 3 - 2"));
            // ^ yields a double and binds tighter than *: 3^2 = 9.0, then 2 * 9.0 = 18.0.
            Assert.AreEqual(18.0, Reken("2 * 3 ^ 2"));
            Assert.AreEqual(-6, Reken("2 * -3"));
            Assert.AreEqual(true, Reken("1 < 2 AND 3 < 4"));
            // With the left side true, the division by zero on the right does not make the result
            // fail.
            Assert.AreEqual(true, Reken("1 + 1 = 2 OR 1 / 0 > 1"));
            // Read as (NOT 1 > 2) AND (1 > 2), which is true AND false, giving false.
            Assert.AreEqual(false, Reken("NOT 1 > 2 AND 1 > 2"), "NOT bindt sterker dan AND");
            Assert.AreEqual(true, Reken("NOT 1 > 2"), "NOT bindt zwakker dan >");
        }

        [TestMethod]
        public void Typen_EnUitkomsten()
        {
            // int + int stays int, while / on ints gives a double: 7 / 2 = 3.5. A decimal comma
            // parses as a number.
            Assert.IsInstanceOfType(Reken("2 + 3"), typeof(int));
            Assert.AreEqual(3.5, Reken("7 / 2"));
            Assert.AreEqual(3.5, Reken("3,5"));
            // Text plus a number joins them as text, and text comparison ignores case.
            Assert.AreEqual("a1", Reken("\"a\" + 1"));
            Assert.AreEqual(true, Reken("\"abc\" = \"ABC\""));
            Assert.AreEqual(true, Reken("\"b\" IN \"abc\" AND \"abc\" START \"A\""));
            // ALS takes condition and value pairs. With X = 2 the first condition is false and the
            // second true, giving "b".
            Assert.AreEqual("b", Reken("ALS(X > 2, \"a\", X <= 2, \"b\")", ("X", 2)));
            // Y is never assigned, and with X = 0 the left side is false, so the right side is not
            // evaluated.
            Assert.AreEqual(false, Reken("X > 1 AND Y", ("X", 0)), "AND rekent rechts niet uit als links onwaar is");

            var e = new DhEvaluatie();
            e.Parse("1 AND 2");
            // CheckTypes and Execute report the same mistake with different messages.
            DhResultaat typen = e.CheckTypes();
            Assert.IsFalse(typen.Resultaat);
            Assert.AreEqual("Operator kan alleen met logische expressies", typen.Melding);
            e.Execute();
            Assert.AreEqual("And kan alleen met logische expressies", e.Resultaat.Melding);
        }

        [TestMethod]
        public void Parse_FoutenWordenGemeld()
        {
            Assert.AreEqual("Onverwacht einde van de expressie", ParseFout("(1 + 2"));
            Assert.AreEqual("Illegaal token", ParseFout("12a"));
            Assert.AreEqual("Expressie eindigt met een operator", ParseFout("1 AND"));
            Assert.AreEqual("Aantal functie parameters is niet correct", ParseFout("ABS(1, 2)"));
            Assert.AreEqual("Losse ! is niet toegestaan", ParseFout("1 ! 2"));
        }

        [TestMethod]
        public void Com_ParseEnExecuteHBO()
        {
            var com = new DhEvalExpressie();
            // Parse evaluates a constant formula at once: 2 * 7 = 14.
            Assert.IsTrue(com.Parse("2 * (3 + 4)", out double getal));
            Assert.AreEqual(14, getal);
            // H, B and O are 2, 3 and 4: 2 * 3 * 4 + 1 = 25. A text result and an incomplete
            // formula both return false.
            Assert.IsTrue(com.ExecuteHBO("H * B * O + 1", 2, 3, 4, out getal));
            Assert.AreEqual(25, getal);
            Assert.IsFalse(com.Parse("\"tekst\"", out _));
            Assert.IsFalse(com.ExecuteHBO("H +", 1, 1, 1, out _));
        }

        [TestMethod]
        public void ToString_HoudtHaakjesRechtsBijGelijkeVoorrang()
        {
            // On the right of an equal-precedence operator the brackets are kept: 8 - (3 - 2) = 7,
            // where 8 - 3 - 2 would be 3, and 2^(3^2) = 2^9 = 512. The printed text must evaluate
            // to the same value.
            foreach (var (formule, waarde) in new[] { ("8 - (3 - 2)", (object)7), ("2^(3^2)", 512.0) })
            {
                var e = new DhEvaluatie();
                e.Parse(formule);
                Assert.AreEqual(formule, e.ToString());
                Assert.AreEqual(waarde, Reken(e.ToString()));
            }
        }
    }
}
