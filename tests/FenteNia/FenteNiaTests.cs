/*
 * Covers the recipe engine: recipes are read from text files through FenteNiaDocument, then run,
 * stepped with the debugger, saved as text and binary, checked for errors, and edited as an
 * operation tree. Rij is a sample recipe that places a point P, computes Totaal, repeats a move of
 * P, and rotates and shifts a box. Bestand writes text to a new temporary file. Importeer reads it
 * and returns the recipe only on success. Invoer fills the inputs, including a 1 × 2 × 3 box,
 * before building runtime data.
 */
using System.IO;
using DhGeometrie;
using FenteNia;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.FenteNia060
{
    [TestClass]
    public class FenteNiaTests
    {
        /// <summary>
        /// Layout: a version header, the name, the description, then a variable block with lines of
        /// the form "name : direction : type", optionally followed by a // comment. The operations
        /// come after it, with tab indentation for nested steps.
        /// </summary>
        const string Rij = "Recepten tekstversie 1\nRij\nEen rij\n<Variabelen>\nBreedte : In : Getal // breedte\nAantal : In : Geheel getal\n"
            + "P : Uit : Punt\nTotaal : Uit : Getal\nBlok : In Uit : Geometrie\n</Variabelen>\nP := Punt (0, 0, 0)\nTotaal := Aantal * Breedte\n"
            + "Herhaal Aantal maal \n\tTransformeer P\n\t\tVerplaatsing X: Breedte\nTransformeer Blok\n\tRotatiehoek: 90\n\tRotatie-as: Z\n\tVerplaatsing X: Totaal\n";

        [ClassInitialize]
        public static void Start(TestContext _) { IFenteNiaService.InitaliseerDhDll(); }

        static string Bestand(string tekst)
        {
            string pad = Path.Combine(Path.GetTempPath(), "fentenia_" + System.Guid.NewGuid() + ".txt");
            File.WriteAllText(pad, tekst);
            return pad;
        }

        /// <summary>
        /// recept is null when the import fails.
        /// </summary>
        static DhResultaat Importeer(string tekst, out DhReRecept recept)
        {
            var doc = new FenteNiaDocument { BestandsNaam = Bestand(tekst) };
            DhResultaat r = doc.Importeren();
            recept = r.Resultaat ? (DhReRecept)doc.Inhoud : null;
            return r;
        }

        /// <summary>
        /// The inputs are set on the recipe's own variables, then MaakRuntimeData is called.
        /// </summary>
        static DhReRuntimeRecept Invoer(DhReRecept recept, double breedte, int aantal)
        {
            recept.Variabelen["Breedte"].Waarde = breedte;
            recept.Variabelen["Aantal"].Waarde = aantal;
            var g = new DhGeGeometrie();
            g.Model3D.Add(new DhGe3DElement(new DhGePunt(), new DhGeRichting(1, 0, 0), new DhGeRichting(0, 2, 0), new DhGeRichting(0, 0, 3)));
            recept.Variabelen["Blok"].Waarde = g;
            return (DhReRuntimeRecept)recept.MaakRuntimeData();
        }

        [TestMethod]
        public void VoerUit_HerhaaltEnTransformeertGeometrie()
        {
            Assert.IsTrue(Importeer(Rij, out DhReRecept recept).Resultaat);
            // Breedte 5.5 and Aantal 3 move P three times: 16.5. Totaal is 3 × 5.5 = 16.5. Turning
            // the box (x 0..1, y 0..2) by 90° about Z gives x −2..0 and y 0..1, and shifting by
            // 16.5 gives x 14.5..16.5.
            DhReRuntimeRecept rt = Invoer(recept, 5.5, 3);
            Assert.IsTrue(recept.VoerUit(rt), rt.Resultaat?.Melding);
            Assert.AreEqual(16.5, ((DhGePunt)rt.Variabelen["P"].Waarde).x, 1e-9);
            DhGeBoundingBox b = ((DhGeGeometrie)rt.Variabelen["Blok"].Waarde).Model3D[0].BoundingBox;
            Assert.AreEqual(14.5, b.LinksOnderVoor.x, 1e-9);
            Assert.AreEqual(16.5, b.RechtsBovenAchter.x, 1e-9);
            Assert.AreEqual(1, b.RechtsBovenAchter.y, 1e-9);
        }

        [TestMethod]
        public void Ontkever_StaptPerOperatieEnHoudtWaarden()
        {
            Importeer(Rij, out DhReRecept recept);
            DhReRuntimeRecept rt = Invoer(recept, 2, 2);
            rt.Variabelen.InitialiseerWaarden();
            // Stepping in, each Ontkever call runs to the next stop. When an end is found, it
            // becomes the start of the next call. Six calls cover the recipe; the second stops at
            // the repeat, and P ends at 2 × 2 = 4.
            var debug = new DhReDebug { StepType = DhReDebugStepType.StepIn };
            debug.Initialiseer(recept, rt);
            int stappen = 0;
            do
            {
                debug.BeginGevonden = false;
                Assert.IsTrue(recept.Ontkever(debug));
                if (++stappen == 2) Assert.AreEqual("Herhaal Aantal maal ", debug.EindOperatie.ToString());
                if (debug.EindeGevonden) debug.ZetBeginOperatie(recept, debug.EindOperatie);
            } while (debug.EindeGevonden);
            Assert.AreEqual(6, stappen);
            Assert.AreEqual(4.0, ((DhGePunt)rt.Variabelen["P"].Waarde).x, 1e-9);
        }

        [TestMethod]
        public void TekstEnBinair_GevenHetzelfdeRecept()
        {
            Importeer(Rij, out DhReRecept recept);
            // Both paths come from one temporary name with the extension changed. The recipe
            // should compare equal after a text round trip and after a binary round trip.
            string tekst = Path.ChangeExtension(Bestand(""), ".rt"), bin = Path.ChangeExtension(tekst, ".dhr");
            recept.WriteText(tekst);
            var terug = new DhReRecept();
            Assert.IsTrue(terug.ReadText(tekst).Resultaat);
            Assert.IsTrue(terug.ReceptEquals(recept));
            var service = new IFenteNiaService();
            Assert.IsTrue(service.SlaDitReceptOp(recept, bin));
            Assert.IsTrue(service.LeesDitRecept(bin).ReceptEquals(recept));
        }

        [TestMethod]
        public void Fouten_InTekstUitvoerenEnControle()
        {
            DhResultaat r = Importeer("Recepten tekstversie 1\nX\n\n<Variabelen>\nA : In : Getal\n</Variabelen>\n\t\tA := 1\n", out _);
            Assert.AreEqual("Er wordt te diep ingesprongen in regel 7", r.Melding);
            Assert.IsFalse(Importeer("Recepten tekstversie 2\nX\n", out _).Resultaat);
            Assert.IsFalse(Importeer("X\n", out _).Resultaat);

            // Misspelling the box in one step gives two check findings, the second saying Blok is
            // unused. Running then fails on the unknown name Blokk.
            Importeer(Rij.Replace("Transformeer Blok", "Transformeer Blokk"), out DhReRecept recept);
            var controle = new DhResultaten();
            recept.Controleer(controle);
            Assert.AreEqual(2, controle.Count);
            Assert.AreEqual("Blok variabele wordt niet gebruikt.", controle[1].Melding);
            DhReRuntimeRecept rt = Invoer(recept, 1, 1);
            Assert.IsFalse(recept.VoerUit(rt));
            Assert.AreEqual("Blokk variabele bestaat niet bij transformatie", rt.Resultaat.Melding);
        }

        [TestMethod]
        public void Configurator_GaatNaarDeStramienHandler()
        {
            // Setting Configurator to "Gebouw" makes the run raise the static
            // VoerUitStramienEvent, whose handler fills DhgUit. The handler is removed in finally
            // so it does not stay attached for other tests.
            Importeer("Recepten tekstversie 1\nC\n\n<Variabelen>\nConfigurator : Uit : Tekst\nInstantie : In : Tekst\nDhgUit : Uit : Geometrie\n</Variabelen>\nConfigurator := \"Gebouw\"\n", out DhReRecept recept);
            var rt = (DhReRuntimeRecept)recept.MaakRuntimeData();
            var gebouw = new DhGeGeometrie();
            DhReOperatieConfigurator.VoerUitStramien handler = r => { r.Variabelen[DhReOperatieGebouw.DhgUit].Waarde = gebouw; return true; };
            DhReOperatieGebouw.VoerUitStramienEvent += handler;
            try { Assert.IsTrue(recept.VoerUit(rt)); }
            finally { DhReOperatieGebouw.VoerUitStramienEvent -= handler; }
            Assert.AreSame(gebouw, rt.Variabelen["DhgUit"].Waarde);
        }

        [TestMethod]
        public void Parametriseer_AfbeeldstijlMetFouteParameter_Faalt()
        {
            // An expression naming an unknown parameter makes the run fail. The message ends with
            // " bij parametriseer operatie".
            Importeer("Recepten tekstversie 1\nS\n\n<Variabelen>\nStijl : In : Afbeeldingstijl\nUit : Uit : Afbeeldingstijl\n</Variabelen>\n"
                + "Parametriseer Stijl naar Uit\n\tA = Onbekend + 1\n\tB = 2\n", out DhReRecept recept);
            var stijl = new DhGeAfbeeldstijlDefinitie();
            stijl.Parameters.Add(new DhGeParameter("A", eItemWaardeType.DhDouble, 1.0));
            stijl.Parameters.Add(new DhGeParameter("B", eItemWaardeType.DhDouble, 1.0));
            recept.Variabelen["Stijl"].Waarde = stijl;
            var rt = (DhReRuntimeRecept)recept.MaakRuntimeData();
            Assert.IsFalse(recept.VoerUit(rt));
            StringAssert.EndsWith(rt.Resultaat.Melding, " bij parametriseer operatie");
        }

        [TestMethod]
        public void GeometriePlaatsen_LangeCode_TeltAlleenGevuldeModellen()
        {
            // The step is added in code because the text has no operations. The first run succeeds
            // with Model3D and two views filled. After one element is added to Model2D5, the run
            // fails with a message ending in the count 2.
            Importeer("Recepten tekstversie 1\nP\n\n<Variabelen>\nBron : In : Geometrie\nDoel : In Uit : Geometrie\n</Variabelen>\n", out DhReRecept recept);
            recept.Operaties.Add(new DhReOperatieGeometriePlaatsen { GeometrieVan = "Bron", GeometrieNaar = "Doel", CodeExpressie = "\"LangeCode1\"" });
            var bron = new DhGeGeometrie();
            bron.Model3D.Add(new DhGe3DElement(new DhGePunt(), new DhGeRichting(1, 0, 0), new DhGeRichting(0, 2, 0), new DhGeRichting(0, 0, 3)));
            bron.Snedes.Add(new DhGe2DModel(SnedeType.BovenAanzicht));
            bron.Snedes.Add(new DhGe2DModel(SnedeType.VoorAanzicht));
            recept.Variabelen["Bron"].Waarde = bron;
            recept.Variabelen["Doel"].Waarde = new DhGeGeometrie();
            var rt = (DhReRuntimeRecept)recept.MaakRuntimeData();
            Assert.IsTrue(recept.VoerUit(rt), rt.Resultaat?.Melding);

            bron.Model2D5.Add(new DhGe3DElement(new DhGePunt(), new DhGeRichting(1, 0, 0), new DhGeRichting(0, 2, 0), new DhGeRichting(0, 0, 3)));
            rt = (DhReRuntimeRecept)recept.MaakRuntimeData();
            Assert.IsFalse(recept.VoerUit(rt));
            StringAssert.EndsWith(rt.Resultaat.Melding, "maar het zijn er 2");
        }

        [TestMethod]
        public void TabelDocument_LfRegelsEnLegeRegel_GevenDeRijen()
        {
            // Tab-separated with LF line ends: the empty line is skipped, leaving two columns and
            // two rows.
            var doc = new DhReTabelDocument { BestandsNaam = Bestand("Id\tA\nr1\t5\n\nr2\t6\n") };
            Assert.IsTrue(doc.Lezen().Resultaat);
            var tabel = (DhReTabel)doc.Inhoud;
            Assert.AreEqual(2, tabel.Kolommen.Count);
            Assert.AreEqual(2, tabel.Rijen.Count);
            Assert.AreEqual("r2", tabel.Rijen[1].Id);
            Assert.AreEqual("6", tabel.Rijen[1].CelWaarden[1]);
        }

        [TestMethod]
        public void GeometrieSamenstellen_VultDeDoelvariabele()
        {
            // Both an existing and a null Doel end up holding a geometry with a front view.
            Importeer("Recepten tekstversie 1\nS\n\n<Variabelen>\nBlok : In : Geometrie\nDoel : In Uit : Geometrie\n</Variabelen>\n"
                + "Geometrie samenstellen in Doel\n\tBlok: \n\tvooraanzicht; 1; False; \n", out DhReRecept recept);
            var blok = new DhGeGeometrie();
            blok.Snedes.Add(new DhGe2DModel(SnedeType.VoorAanzicht));
            recept.Variabelen["Blok"].Waarde = blok;
            foreach (DhGeGeometrie doel in new[] { new DhGeGeometrie(), null })
            {
                recept.Variabelen["Doel"].Waarde = doel;
                var rt = (DhReRuntimeRecept)recept.MaakRuntimeData();
                Assert.IsTrue(recept.VoerUit(rt), rt.Resultaat?.Melding);
                Assert.IsNotNull((rt.Variabelen["Doel"].Waarde as DhGeGeometrie)?.Snedes[SnedeType.VoorAanzicht], doel == null ? "new geometry" : "given geometry");
            }
        }

        [TestMethod]
        public void Bewerken_ToevoegenZoekenVerwijderen()
        {
            // Operaties[2] is the repeat step. Inserting with Onder adds the new step as its
            // child, next to Transformeer P. GeefOperatiePositie then reports the repeat as the
            // anchor and sets the mode to Onder.
            Importeer(Rij, out DhReRecept recept);
            DhReOperatie herhaal = recept.Operaties[2];
            var extra = new DhReOperatieExpressie { VarResultaat = "Totaal", Expressie = "Totaal + 1" };
            recept.VoegOperatieToe(extra, InvoegMode.Onder, herhaal);
            Assert.AreEqual(2, herhaal.Operaties.Count);
            Assert.AreSame(extra, recept.ZoekOperatie(extra.ObjectId));
            InvoegMode waar = InvoegMode.Voor;
            Assert.AreSame(herhaal, recept.GeefOperatiePositie(extra, ref waar));
            Assert.AreEqual(InvoegMode.Onder, waar);
            recept.VerwijderOperatie(extra);
            Assert.IsNull(recept.ZoekOperatie(extra.ObjectId));

            // The position is read before removing. Re-inserting the first step there puts it back
            // at index 0.
            DhReOperatie eerste = recept.Operaties[0];
            DhReOperatie tov = recept.GeefOperatiePositie(eerste, ref waar);
            recept.VerwijderOperatie(eerste);
            recept.VoegOperatieToe(eerste, waar, tov);
            Assert.AreSame(eerste, recept.Operaties[0], "the first step goes back in front");
        }
    }
}
