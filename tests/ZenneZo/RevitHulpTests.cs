/*
 * Tests Revit helper routines on small projects described in text and opened through a Revit host.
 * Project writes a temp file that starts with level BG at elevation 0, followed by the given
 * lines, and Wand returns the first wall. Covers layer order in a wall's compound structure and
 * the effect of flipping the wall, the static transaction wrapper's start, rollback, nesting and
 * naming, and phase lookup and status.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Examples;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;

namespace ZenneZoTests
{
    [TestClass]
    public class RevitHulpTests
    {
        static Document Project(params string[] regels)
        {
            string pad = Path.Combine(Path.GetTempPath(), "zennezo-" + Guid.NewGuid() + ".txt");
            File.WriteAllLines(pad, new[] { "niveau; BG; 0" }.Concat(regels));
            return new RevitHost().Open(pad);
        }

        static Wall Wand(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().First();

        [TestMethod]
        public void OpbouwVanEenWandPerLaagVanBuitenNaarBinnen()
        {
            // Layers given as thickness, function and material: 100 brick finish, a 0 membrane,
            // 120 insulation and a 100 structural core. The total width is 320.
            Document doc = Project("wandtype; Spouw; 100 Finish1 Baksteen; 0 Membrane Folie; 120 Insulation Wol; 100 Structure NLRS_21_Kalkzandsteen_100", "wand; BG; Spouw; 0,0; 5000,0; 2700");
            var opbouw = ElementMetLagen.GeefOpbouw(doc, Wand(doc), true).Single();
            // The zero-thickness membrane is left out, and the material name is reduced to
            // Kalkzandsteen.
            CollectionAssert.AreEqual(new[] { "Baksteen", "Wol", "Kalkzandsteen" }, opbouw.curveList.Select(l => l.materialName).ToList());
            CollectionAssert.AreEqual(new[] { 100.0, 120, 100 }, opbouw.curveList.Select(l => Math.Round(l.dikte, 6)).ToList());
            // Feet × 304.8 gives mm. The 320 width is centred on the wall line, so the layer
            // centres sit at 160 − 50 = 110, 160 − 100 − 60 = 0 and −110.
            CollectionAssert.AreEqual(new[] { 110.0, 0, -110 }, opbouw.curveList.Select(l => Math.Round(l.curve.GetEndPoint(0).Y * 304.8, 6)).ToList());
            // Without the layered flag, one entry is returned whose thickness is the full wall
            // width.
            Assert.AreEqual(Wand(doc).Width, ElementMetLagen.GeefOpbouw(doc, Wand(doc)).Single().curveList[0].dikte);

            var lagen = ElementMetLagen.GeefOpbouwElementMetLagen(doc, Wand(doc)).Single().LagenList;
            // LagenList also skips the membrane, but it keeps the material element names
            // unchanged.
            CollectionAssert.AreEqual(new[] { "Baksteen", "Wol", "NLRS_21_Kalkzandsteen_100" }, lagen.Select(l => doc.GetElement(l.matId).Name).ToList());

            var t = new Transaction(doc, "omdraaien");
            t.Start();
            Wand(doc).Flip();
            t.Commit();
            CollectionAssert.AreEqual(new[] { "Kalkzandsteen", "Wol", "Baksteen" }, ElementMetLagen.GeefOpbouw(doc, Wand(doc), true).Single().curveList.Select(l => l.materialName).ToList());
        }

        [TestMethod]
        public void KernVanEenOmgedraaideWandBlijftDezelfdeLaag()
        {
            // Has two structural layers. The test takes whatever layers are marked core, and
            // AreEquivalent ignores their order after flipping.
            Document doc = Project("wandtype; Dubbel; 100 Finish1 Baksteen; 120 Insulation Wol; 100 Structure Kalkzandsteen; 50 Structure Beton", "wand; BG; Dubbel; 0,0; 5000,0; 2700");
            var kern = ElementMetLagen.GeefOpbouw(doc, Wand(doc), true).Single().curveList.Where(l => l.InCore).Select(l => l.materialName).ToList();
            Assert.AreNotEqual(0, kern.Count);
            var t = new Transaction(doc, "omdraaien");
            t.Start();
            Wand(doc).Flip();
            t.Commit();
            CollectionAssert.AreEquivalent(kern, ElementMetLagen.GeefOpbouw(doc, Wand(doc), true).Single().curveList.Where(l => l.InCore).Select(l => l.materialName).ToList());
        }

        [TestMethod]
        public void TransactieWordtTeruggedraaidEnDaarnaVastgelegd()
        {
            Document doc = Project("wandtype; W; 100", "wand; BG; W; 0,0; 5000,0; 2700");
            Parameter hoogte = Wand(doc).get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
            // Start fails when no transaction has been created.
            Assert.IsFalse(DBBTransaction.Start("zonder"));

            DBBTransaction.CreateSOLRADEX(doc, "Ophogen");
            Assert.IsTrue(DBBTransaction.Start());
            Assert.AreEqual("SOLRADEX: Ophogen", DBBTransaction.CurrentTransaction.GetName());
            hoogte.Set(hoogte.AsDouble() * 2);
            Assert.AreEqual(0, DBBTransaction.RollBack().Resultaten.Count);
            Assert.AreEqual("2700", hoogte.AsValueString());
            // A rollback undoes the height change, reports no errors and clears the list.
            Assert.IsNull(DBBTransaction.TransactionList);

            DBBTransaction.Create(doc, "SOLRADEX: Merk");
            DBBTransaction.Create(doc, "Binnenste");
            // A name that already has a prefix is kept as given, and a nested name gets a
            // different prefix from the one CreateSOLRADEX adds.
            Assert.AreEqual("BELNELOR: Binnenste", DBBTransaction.CurrentTransaction.GetName());
            DBBTransaction.Commit();
            Assert.IsTrue(DBBTransaction.Start());
            Wand(doc).get_Parameter(BuiltInParameter.ALL_MODEL_MARK).Set("W1");
            DBBTransaction.Commit();
            Assert.IsFalse(DBBTransaction.HasErrors());
            Assert.AreEqual("W1", Wand(doc).get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString());
            // After the final Commit the document is no longer modifiable, so no transaction is
            // left open.
            Assert.IsFalse(doc.IsModifiable);
        }

        [TestMethod]
        public void FasenMetHunStatusEnCode()
        {
            Document doc = Project("fase; Bestaand", "fase; NLRS_Sloop", "fase; Nieuw 2", "fase; Nieuw", "fase; Revisie");
            // Names come back in creation order.
            CollectionAssert.AreEqual(new[] { "Bestaand", "NLRS_Sloop", "Nieuw 2", "Nieuw", "Revisie" }, Phases.GetPhasesAsStrings(doc));
            ElementId nieuw = Phases.GetPhaseId("nieuw", doc);
            Assert.AreEqual("Nieuw", Phases.GetPhaseName(doc, nieuw));
            // Lookup ignores case, and with the flag set the NLRS_ prefix is removed from the
            // name.
            Assert.AreEqual("Sloop", Phases.GetPhaseName(doc, Phases.GetPhaseId("sloop", doc), true));
            Assert.IsNull(Phases.GetPhaseId("onbekend", doc));
            Assert.IsTrue(Phases.SOLRADEXStandaardFasesBeschikbaar(doc));
            // A project whose only phase has a different name fails the check.
            Assert.IsFalse(Phases.SOLRADEXStandaardFasesBeschikbaar(Project("fase; Bestaande toestand")));
            Assert.AreEqual('e', Phases.ExtractFaseCode(Phases.GetPhaseId("revisie", doc), doc));
            // A null phase id gives a space rather than throwing.
            Assert.AreEqual(' ', Phases.ExtractFaseCode(null, doc));

            Assert.AreEqual(Phases.PhaseStates.Nieuw, Phases.PhaseStatus(doc, nieuw));
            Assert.AreEqual(Phases.PhaseStates.Aangepast, Phases.PhaseStatus("NLRS_Sloop"));
            Assert.AreEqual(Phases.PhaseStates.Nieuw, Phases.PhaseStatus("bestaand en nieuw"));
            Assert.AreEqual(Phases.PhaseStates.RenvooiSlopen, Phases.PhaseStatus("Renvooi slopen"));
            Assert.AreEqual(Phases.PhaseStates.AsBuilt, Phases.PhaseStatus("Revisie"));
            Assert.AreEqual(Phases.PhaseStates.User, Phases.PhaseStatus("Fase 1"));
            // Names that no rule matches give User, and an empty name gives None.
            Assert.AreEqual(Phases.PhaseStates.None, Phases.PhaseStatus(""));
        }
    }
}
