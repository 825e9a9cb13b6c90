/*
 * Drives the SelriVo toolbox in a hosted Revit: the ribbon panel it builds, and its commands for
 * coarse selection, copying connectors, a family grid, copying parameters, parameter management,
 * NorlaRex roof types and type catalogues. Commands that open a modal dialog are answered by
 * InDialoog. It must be set up before host.Voer, because the modal dialog keeps Voer from
 * returning, and Veld finds the dialog's controls by name. Blok makes a 1 ft cube extrusion, and
 * Werkblad writes a small spreadsheet file for the NorlaRex form.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SelriVoTests
{
    [TestClass]
    public class SelriVoTests
    {
        static Examples.RevitHost Toolbox()
        {
            var host = new Examples.RevitHost();
            Assert.AreEqual(Result.Succeeded, host.Start(typeof(SelriVo.CsAddPanel).Assembly.Location, "SelriVo.CsAddPanel"));
            return host;
        }

        /// <summary> Acts in the command's modal dialog T once it shows. </summary>
        static void InDialoog<T>(Action<T> doe) where T : Form
        {
            // A Windows Forms timer ticks on this thread, and the modal dialog's message loop
            // keeps the ticks coming while the command waits. Every 50 ms the timer looks for an
            // open form of type T.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (f == null) return;
                // The timer is stopped before the action, so the action runs only once even if the
                // form stays open.
                timer.Stop();
                doe(f);
            };
            timer.Start();
        }

        static Extrusion Blok(Document doc, double x)
        {
            var lus = new CurveArray();
            // A 1 × 1 ft square with its lower-left corner at (x, 0, 0), extruded 1 ft up from the
            // XY plane as a solid.
            XYZ[] p = { new XYZ(x, 0, 0), new XYZ(x + 1, 0, 0), new XYZ(x + 1, 1, 0), new XYZ(x, 1, 0) };
            for (int n = 0; n < 4; n++) lus.Append(Line.CreateBound(p[n], p[(n + 1) % 4]));
            var profiel = new CurveArrArray();
            profiel.Append(lus);
            return doc.FamilyCreate.NewExtrusion(true, profiel, SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero)), 1);
        }

        /// <summary>
        /// Searches all nested controls by name and takes the first match; a missing name throws
        /// IndexOutOfRangeException.
        /// </summary>
        static T Veld<T>(Form f, string knop) where T : Control => (T)f.Controls.Find(knop, true)[0];

        [TestMethod]
        public void ToolboxBouwtHetPaneelMetDeKnoppen()
        {
            var host = Toolbox();
            // Panels are gathered over every tab, and exactly one of them must carry this name.
            RibbonPanel paneel = host.Ui.Ribbon.Tabs.SelectMany(t => host.Ui.Ribbon.PanelenVan(t)).Single(p => p.Name == "BCB Revit Toolbox 3");
            var knoppen = paneel.GetItems().OfType<PushButton>().ToList();
            // Fifteen push buttons; other item kinds on the panel are not counted.
            Assert.AreEqual(15, knoppen.Count);
            Assert.AreEqual("SelriVo.BatchConverter", knoppen.Single(k => k.Name == "batch convert").ClassName);
            Assert.IsTrue(knoppen.Single(k => k.Name == "naarDHG").AssemblyName.EndsWith("Dh.dll"), "the sibling assembly's path is made from this one's");
            Assert.IsNotNull(typeof(PushButton).GetProperty("Image").GetValue(knoppen.Single(k => k.Name == "Grid")), "the image is read from the resources");
        }

        [TestMethod]
        public void SelectCoarseSelecteertDeVormenDieGrofZichtbaarZijn()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            ElementId grof = null;
            RevitBestanden.InTransactie(doc, () =>
            {
                // Two blocks at x = 0 and x = 1. Only the first is visible at coarse detail, and
                // its id is kept for the assert.
                for (int i = 0; i < 2; i++)
                {
                    Extrusion e = Blok(doc, i);
                    e.SetVisibility(new FamilyElementVisibility(FamilyElementVisibilityType.Model) { IsShownInCoarse = i == 0 });
                    if (i == 0) grof = e.Id;
                }
            });
            Assert.AreEqual(Result.Succeeded, host.Voer("coarse", out _));
            CollectionAssert.AreEqual(new[] { grof }, host.UiApp.ActiveUIDocument.Selection.GetElementIds().ToList());
        }

        [TestMethod]
        public void CopyConnectorZonderConnectorKopieertNiets()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            // Counts every element, so any element the command adds would show up.
            int voor = new FilteredElementCollector(doc).ToElements().Count;
            Assert.AreEqual(Result.Succeeded, host.Voer("Copy connector", out _));
            Assert.AreEqual(voor, new FilteredElementCollector(doc).ToElements().Count);
        }

        [TestMethod]
        public void CopyConnectorKopieertDeConnectorMetZijnVormNaarDeGekozenFamilie()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            // The target family is opened first and the family with the connector second. The
            // dialog is then confirmed without changing its choice.
            Document doel = host.Open(RevitBestanden.Familie(map, "Doel", "OST_GenericModel", "A"));
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            ConnectorElement conn = null;
            RevitBestanden.InTransactie(doc, () =>
            {
                // A second block at x = 3 that holds no connector, so the copy must leave it out.
                Blok(doc, 3);
                // References are computed so that the face's Reference can host the pipe
                // connector. The first geometry object is taken as the block's solid.
                Face vlak = ((Solid)Blok(doc, 0).get_Geometry(new Options { ComputeReferences = true }).First()).Faces[0];
                conn = ConnectorElement.CreatePipeConnector(doc, Autodesk.Revit.DB.Plumbing.PipeSystemType.UndefinedSystemType, vlak.Reference);
            });
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { conn.Id });
            InDialoog<SelriVo.SelecteerDocument>(d => Veld<Button>(d, "btOk").PerformClick());
            Assert.AreEqual(Result.Succeeded, host.Voer("Copy connector", out _));
            Assert.AreEqual(1, new FilteredElementCollector(doel).OfClass(typeof(Extrusion)).Count(), "only the solid that holds the connector");
            Assert.AreEqual(Domain.DomainPiping, new FilteredElementCollector(doel).OfClass(typeof(ConnectorElement)).Cast<ConnectorElement>().Single().Domain);
        }

        [TestMethod]
        public void FamilyGridPlaatstElkTypeMetZijnNaamInKolommen()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            // A family with three types, A, B and C, and one block, loaded into a new project.
            Document fam = host.UiApp.Application.OpenDocumentFile(RevitBestanden.Familie(map, "Blok", "OST_GenericModel", "A", "B", "C"));
            RevitBestanden.InTransactie(fam, () => Blok(fam, 0));
            Document doc = RevitBestanden.Project(map, host);
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(fam, null));
            InDialoog<SelriVo.GridDialoog>(d =>
            {
                Veld<CheckedListBox>(d, "clbFamilies").SetItemChecked(0, true);
                Veld<NumericUpDown>(d, "nudKolommen").Value = 2;
                Veld<Button>(d, "btOk").PerformClick();
            });
            Assert.AreEqual(Result.Succeeded, host.Voer("Grid", out _));
            var plekken = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Select(i => ((LocationPoint)i.Location).Point).ToList();
            // The block is 1 ft wide, so each cell is 1.2 ft: A at (0,0) and B at (1.2,0) fill the
            // row, and C goes to (0,-1.2), with rows running down in -Y.
            CollectionAssert.AreEqual(new[] { "0,0", "1.2,0", "0,-1.2" }, plekken.Select(p => Math.Round(p.X, 6) + "," + Math.Round(p.Y, 6)).ToList(), "cells of 1.2 times the largest type, two a row");
            // One text note per type, for its name.
            Assert.AreEqual(3, new FilteredElementCollector(doc).OfClass(typeof(TextNote)).Count());
        }

        [TestMethod]
        public void KopieerPropZetDeAangevinkteParameterBijDeDoelen()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            string pad = Path.Combine(map, "Families", "Kast.rfa");
            // Two text parameters, Merk and Code, and a single type K.
            File.WriteAllText(pad, "#revit-standin family\nparameter; Merk; Text; 1\nparameter; Code; Text; 1\ntype; K\n");
            Document doc = RevitBestanden.Project(map, host);
            FamilyInstance[] kasten = new FamilyInstance[3];
            RevitBestanden.InTransactie(doc, () =>
            {
                doc.LoadFamily(pad, out Family f);
                var type = (FamilySymbol)doc.GetElement(f.GetFamilySymbolIds().First());
                for (int i = 0; i < 3; i++) kasten[i] = doc.Create.NewFamilyInstance(new XYZ(i, 0, 0), type, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                // Only the first cabinet gets values, so the others start empty and copied values
                // can be told apart.
                kasten[0].LookupParameter("Merk").Set("M1");
                kasten[0].LookupParameter("Code").Set("C1");
            });
            InDialoog<SelriVo.KopieerPropDialoog>(d =>
            {
                // The lists are picked by index: source 0 is taken as kasten[0], parameter 0 as
                // Merk and target 2 as kasten[2], so the asserts depend on that order.
                Veld<ComboBox>(d, "cbBron").SelectedIndex = 0;
                Veld<CheckedListBox>(d, "clbParameters").SetItemChecked(0, true);
                Veld<CheckedListBox>(d, "clbDoelen").SetItemChecked(2, true);
                Veld<Button>(d, "btOk").PerformClick();
            });
            Assert.AreEqual(Result.Succeeded, host.Voer("CopyProp", out _));
            Assert.AreEqual("M1", kasten[2].LookupParameter("Merk").AsString());
            Assert.IsFalse(kasten[2].LookupParameter("Code").HasValue, "an unchecked parameter");
            Assert.IsFalse(kasten[1].LookupParameter("Merk").HasValue, "an unchecked target");
        }

        [TestMethod]
        public void ParameterbeheerVoertNaamEnSoortDoorEnDraaitEenFoutTerug()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            // Diepte is added first, so that renaming a dialog row to it hits a name already
            // taken.
            RevitBestanden.InTransactie(doc, () => doc.FamilyManager.AddParameter("Diepte", GroupTypeId.Geometry, SpecTypeId.Length, false));
            InDialoog<SelriVo.ParamBeheer>(d =>
            {
                d.Parameters[0].Naam = "Diepte";
                // VoerDoor is called directly to check the refusal before a valid name is entered.
                Assert.IsFalse(d.VoerDoor(), "a name that is taken");
                d.Parameters[0].Naam = "Lengte";
                d.Parameters[0].IsInstance = true;
                Veld<Button>(d, "btOk").PerformClick();
            });
            // The command is looked up by this name, line break included.
            Assert.AreEqual(Result.Succeeded, host.Voer("Parameter\nBeheer", out _));
            Assert.IsTrue(doc.FamilyManager.get_Parameter("Lengte").IsInstance);
            Assert.IsNull(doc.FamilyManager.get_Parameter("Breedte"));
        }

        /// <summary> A workbook of one sheet with the rows as inline strings. </summary>
        static string Werkblad(string pad, params string[][] regels)
        {
            // A minimal .xlsx zip: the workbook lists one sheet, its relationship points to
            // sheet1.xml, and each row's cells are inline strings in order, without cell
            // references.
            using (var zip = new ZipArchive(File.Create(pad), ZipArchiveMode.Create))
            {
                // Each entry's writer is disposed before the next entry is made, because a zip
                // archive in create mode allows only one open entry at a time.
                void Schrijf(string naam, string xml) { using (var w = new StreamWriter(zip.CreateEntry(naam).Open())) w.Write(xml); }
                Schrijf("xl/workbook.xml", "<workbook xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main' xmlns:r='http://schemas.openxmlformats.org/officeDocument/2006/relationships'><sheets><sheet name='Blad1' sheetId='1' r:id='rId1'/></sheets></workbook>");
                Schrijf("xl/_rels/workbook.xml.rels", "<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'><Relationship Id='rId1' Type='http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet' Target='worksheets/sheet1.xml'/></Relationships>");
                Schrijf("xl/worksheets/sheet1.xml", "<worksheet xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main'><sheetData>"
                    + string.Concat(regels.Select(r => "<row>" + string.Concat(r.Select(c => "<c t='inlineStr'><is><t>" + c + "</t></is></c>")) + "</row>")) + "</sheetData></worksheet>");
            }
            return pad;
        }

        [TestMethod]
        public void NorlaRexMaaktDeDaktypesVanHetWerkbladInHetTemplate()
        {
            string map = RevitBestanden.Map();
            var host = Toolbox();
            RevitBestanden.Project(map, host);
            string template = Path.Combine(map, "template.rvt");
            // The template holds one roof type, Basis, with three layers of 22, 18 and 100 mm.
            File.WriteAllText(template, "daktype; Basis; 22 Finish2 27_Tengels; 18 Structure 27_NorlaRex-Spaanplaat; 100 Finish2 27_NorlaRex-EPS\n");
            // A header row, then two types whose Opbouw lists layer thicknesses separated by ';'.
            string blad = Werkblad(Path.Combine(map, "dakplaten.xlsx"), new[] { "Type", "Opbouw" }, new[] { "SlimFix 100", "22;18;100;12" }, new[] { "SlimFix 200", "22;18;200;12" });
            string info = null;
            InDialoog<SelriVo.NorlaRexForm>(d =>
            {
                // A path to a file that does not exist goes in first, and the label must stay
                // empty after OK.
                Veld<Control>(d, "tbExcelData").Text = Path.Combine(map, "ontbreekt.xlsx");
                Veld<Control>(d, "tbTemplate").Text = template;
                Veld<Control>(d, "tbSaveLocatie").Text = map;
                Veld<Button>(d, "btOk").PerformClick();
                Assert.AreEqual("", Veld<Label>(d, "lbSaveInfo").Text, "a sheet that is not there");
                Veld<Control>(d, "tbExcelData").Text = blad;
                Veld<Button>(d, "btOk").PerformClick();
                info = Veld<Label>(d, "lbSaveInfo").Text;
                d.Close();
            });
            Assert.AreEqual(Result.Succeeded, host.Voer("NorlaRex\nconvert", out _));
            string bewaard = Path.Combine(map, "NorlaRex Dakstijlen.rvt");
            Assert.AreEqual("2 types bewaard in " + bewaard, info);
            // SlimFix 200 takes the template's three layers with 22, 18 and 200 mm, and its fourth
            // value, 12, adds a Finish1 layer.
            CollectionAssert.Contains(File.ReadAllLines(bewaard), "daktype; SlimFix 200; 22 Finish2 27_Tengels; 18 Structure 27_NorlaRex-Spaanplaat; 200 Finish2 27_NorlaRex-EPS; 12 Finish1 27_NorlaRex-Spaanplaat");
        }

        [TestMethod]
        public void TypecatalogusLeestDeWaardenPerType()
        {
            string pad = Path.Combine(RevitBestanden.Map(), "kast.txt");
            // The header row starts with an empty cell, then names with ##-separated parts; Kast
            // 900 leaves B empty.
            File.WriteAllText(pad, ",B##LENGTH##MILLIMETERS,H##LENGTH##MILLIMETERS\nKast 600,600,2100\nKast 900,,2400\n");
            var parser = new SelriVo.TypeCatalogParser(pad);
            CollectionAssert.AreEqual(new[] { "Kast 600", "Kast 900" }, parser.Types);
            var waarden = parser.GeefTypeParameterWaarden("Kast 900");
            // An empty value is kept as an empty entry, in column order.
            Assert.AreEqual("B=|H=2400", string.Join("|", waarden.Select(w => w.Naam + "=" + w.Waarde)));
            // A header of two names and a row whose second field holds three values separated by
            // ';'. The parser is expected to throw System.Exception itself, since ThrowsException
            // does not accept a subclass.
            File.WriteAllText(pad, ",B,H\nKast 600,600;2100;9\n");
            Assert.ThrowsException<System.Exception>(() => new SelriVo.TypeCatalogParser(pad), "a field more than the header names");
        }

        [TestMethod]
        public void TypecatalogusMetEenLegeKolomnaamHoudtDeWaardenBijHunKolom()
        {
            string pad = Path.Combine(RevitBestanden.Map(), "kast.txt");
            // The third column has no name before its first ##. Its value x is dropped, and H
            // still gets 2100 rather than the value of the column before it.
            File.WriteAllText(pad, ",B##LENGTH##MILLIMETERS,##OTHER##,H##LENGTH##MILLIMETERS\nKast 600,600,x,2100\n");
            var waarden = new SelriVo.TypeCatalogParser(pad).GeefTypeParameterWaarden("Kast 600");
            Assert.AreEqual("B=600|H=2100", string.Join("|", waarden.Select(w => w.Naam + "=" + w.Waarde)));
        }
    }
}
