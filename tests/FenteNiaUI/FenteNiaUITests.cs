/*
 * Tests FenteNiaOnderwerp inside a DhWinForm shell: opening a text recipe, running it, stepping,
 * searching and showing errors. Test actions go through the shell's main menu items. Results are
 * read from the DhResultatenGrid in the Resultaten control, and the call stack from the CallStack
 * control.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EldaRio;
using FenteNia;
using FenteNiaUI;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.FenteNiaUI061
{
    [TestClass]
    public class FenteNiaUITests
    {
        /// <summary>
        /// Running Teller gives A := 2, then B := 2 * 3 = 6, then A := 6 + 1 = 7, so the messages
        /// end as A = 7 and B = 6.
        /// </summary>
        const string Recept = "Recepten tekstversie 1\nTeller\n\n<Variabelen>\nA : Uit : Getal\nB : Uit : Getal\n</Variabelen>\nA := 2\nB := A * 3\nA := B + 1\n";

        static string Bestand(string Tekst)
        {
            // A new GUID per call gives each test its own recipe file.
            string Pad = Path.Combine(Path.GetTempPath(), "fentenia_" + System.Guid.NewGuid() + ".txt");
            File.WriteAllText(Pad, Tekst);
            return Pad;
        }

        /// <summary>The shell as DhApp builds it, with the recipe subject.</summary>
        static DhWinForm Shell(out FenteNiaOnderwerp Onderwerp)
        {
            DhWinForm Hoofd = new DhWinForm();
            Hoofd.Dialoog.Attach(Hoofd, new DhHoofdMenu(Hoofd));
            Hoofd.MaakStandaardMenu();
            Onderwerp = new FenteNiaOnderwerp();
            Onderwerp.Opstarten();
            Onderwerp.InitialiseerDialoog(Hoofd);
            Hoofd.Dialoog.ShowAllControls();
            return Hoofd;
        }

        static List<string> Meldingen(DhWinForm Hoofd)
        {
            var Grid = (Hoofd.Dialoog.GetControl("Resultaten") as Control).Controls.OfType<DhResultatenGrid>().Single();
            // One message for each grid record, from index 0 to AantalRecords - 1.
            return Enumerable.Range(0, Grid.AantalRecords).Select(i => Grid.GeefResultaat(i).Melding).ToList();
        }

        [TestMethod]
        public void Recept_OpenenControlerenUitvoerenEnStappen()
        {
            using (DhWinForm Hoofd = Shell(out FenteNiaOnderwerp Onderwerp))
            {
                Assert.IsTrue(Onderwerp.OpenTekst(Bestand(Recept)).Resultaat);
                Assert.AreEqual("Teller", Onderwerp.Recept.Naam);
                Hoofd.HoofdMenu["Uitvoeren"].OnClick(Onderwerp);
                CollectionAssert.AreEqual(new[] { "A = 7", "B = 6" }, Meldingen(Hoofd));

                var Stack = (Hoofd.Dialoog.GetControl("CallStack") as Control).Controls.OfType<DhCallStackGrid>().Single();
                Hoofd.HoofdMenu["VolgendeUitvoeren"].OnClick(Onderwerp);
                // The first step runs only A := 2 and stops before the next statement, so B has no
                // value yet.
                CollectionAssert.AreEqual(new[] { "A = 2", "B = " }, Meldingen(Hoofd));
                // Row 0, column 1 of the call stack holds the statement that runs next.
                Assert.AreEqual("B := A * 3", Stack.HaalData(0, 1).Waarde);
                Hoofd.HoofdMenu["VolgendeUitvoeren"].OnClick(Onderwerp);
                Assert.AreEqual("A := B + 1", Stack.HaalData(0, 1).Waarde);
                Hoofd.HoofdMenu["VolgendeUitvoeren"].OnClick(Onderwerp);
                CollectionAssert.AreEqual(new[] { "A = 7", "B = 6" }, Meldingen(Hoofd));
                // The third step runs the last statement, the messages match a full run, and the
                // call stack is emptied.
                Assert.AreEqual(0, Stack.AantalRecords, "the last step ends the run");

                Hoofd.HoofdMenu["VolgendeUitvoeren"].OnClick(Onderwerp);
                Hoofd.HoofdMenu["Stoppen"].OnClick(Onderwerp);
                // Stepping again and then choosing Stoppen leaves the call stack empty.
                Assert.AreEqual(0, Stack.AantalRecords);
            }
        }

        [TestMethod]
        public void Zoeken_VariabeleEnOperatieInHetRecept()
        {
            using (DhWinForm Hoofd = Shell(out FenteNiaOnderwerp Onderwerp))
            {
                Onderwerp.OpenTekst(Bestand(Recept));
                var Zoek = (ZoekControl)Hoofd.Dialoog.GetControl("Zoeken");
                // The shell is never shown, so the protected OnLoad is invoked through reflection
                // to raise the search control's Load.
                typeof(UserControl).GetMethod("OnLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Zoek, new object[] { System.EventArgs.Empty });
                var Grid = Zoek.Controls.OfType<DhResultatenGrid>().Single();
                Zoek.ZoekOfVervang(new DhReZoekenVervangen { Aktie = eZoekenVervangenAktie.ZoekenVariabele, ZoekObject = "B" });
                // B occurs in two statements, B := A * 3 and A := B + 1, and the first hit is an
                // operation expression.
                Assert.AreEqual(2, Grid.AantalRecords);
                Assert.IsInstanceOfType(Grid.GeefResultaat(0).Object, typeof(DhReOperatieExpressie));
                Zoek.ZoekOfVervang(new DhReZoekenVervangen { Aktie = eZoekenVervangenAktie.ZoekenVariabele, ZoekObject = "C" });
                // A search for the undeclared C replaces the earlier hits with none.
                Assert.AreEqual(0, Grid.AantalRecords);
            }
        }

        [TestMethod]
        public void Fouten_InDeMeldingen()
        {
            using (DhWinForm Hoofd = Shell(out FenteNiaOnderwerp Onderwerp))
            {
                // Without the closing variables tag the opening fails, the error becomes the only
                // message, and Recept stays null.
                Assert.IsFalse(Onderwerp.OpenTekst(Bestand("Recepten tekstversie 1\nX\n\n<Variabelen>\n")).Resultaat);
                CollectionAssert.AreEqual(new[] { "Einde van variabelen-sectie ontbreekt in het recept" }, Meldingen(Hoofd));
                Assert.IsNull(Onderwerp.Recept);

                // The changed recipe uses C, which is not declared.
                Onderwerp.OpenTekst(Bestand(Recept.Replace("B := A * 3", "B := C * 3")));
                Hoofd.HoofdMenu["Controleren"].OnClick(Onderwerp);
                Assert.IsTrue(Meldingen(Hoofd).Count > 0);
                Hoofd.HoofdMenu["Uitvoeren"].OnClick(Onderwerp);
                List<string> Na = Meldingen(Hoofd);
                // Running the faulty recipe leaves three messages, and the first one names C.
                Assert.AreEqual(3, Na.Count);
                StringAssert.Contains(Na[0], "C");
            }
        }
    }
}
