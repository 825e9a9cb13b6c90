/*
 * Tests for the window-frame library: sessions and series licences, templates read from XML, the
 * frame grid (stretching, extending, shrinking, merging, splitting), geometry helpers, the undo
 * history, profile colours and profiles read back from XML. Most tests start from NieuweSessie,
 * which builds a fresh session, hands it to the session factory and gives it a frame, so each test
 * sees its own grid. A template is read with leesBestand before it is asked for rows, columns or
 * fillings. Errors the library reports are read back from the session that NieuweSessie
 * registered, even where that session is never passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TelroRix;

namespace Dh.Tests.TelroRix052
{
    [TestClass]
    public class KozijnTests
    {
        /// <summary>
        /// An 1800 by 1500 cavity outline with one vertical stile at x 600 and one horizontal at y
        /// 1000, so the grid gets columns 600 and 1200 (1800 - 600) and rows 1000 and 500 (1500 -
        /// 1000).
        /// </summary>
        internal const string Sjabloon = @"<Merk><Naam>2x2</Naam><Geometrie>
  <Vlak type='Spouw'><Base><Profielen>
    <Profiel><Punt aan='begin'>0,0,0</Punt></Profiel><Profiel><Punt aan='begin'>1800,0,0</Punt></Profiel>
    <Profiel><Punt aan='begin'>1800,1500,0</Punt></Profiel><Profiel><Punt aan='begin'>0,1500,0</Punt></Profiel></Profielen></Base></Vlak>
  <Vlak type='Kozijn'><Base><Profielen/>
    <Tussenstijl><Profiel><Punt aan='begin'>600,0,0</Punt><Punt aan='einde'>600,1500,0</Punt></Profiel></Tussenstijl>
    <Tussenstijl><Profiel><Punt aan='begin'>0,1000,0</Punt><Punt aan='einde'>1800,1000,0</Punt></Profiel></Tussenstijl>
    <Vlak type='Vast'><Profielen><Profiel><Punt aan='begin'>0,0,0</Punt></Profiel></Profielen></Vlak></Base></Vlak>
</Geometrie></Merk>";

        /// <summary>
        /// The factory is given a function returning this very instance before anything else, so
        /// later library calls that fetch the session that way get this one; the licence read here
        /// is empty when there is no licence file, as SerieLicentieZonderBestandWeigert shows.
        /// </summary>
        static DhKozijnSessie NieuweSessie(int kolommen, int rijen)
        {
            var sessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingenValidatie();
            sessie.GebruikerInstellingen.Kolommen = kolommen;
            sessie.GebruikerInstellingen.Rijen = rijen;
            sessie.SerieLicentie = DhKozijnSerieLicentie.Lees();
            sessie.Kozijn = new DhKozijn(1, null);
            return sessie;
        }

        /// <summary>
        /// Each cell becomes its Indeling name and its rounded bounds, e.g. "R0C0:600x1000"; a
        /// merged cell shows its joined names, e.g. "R0C0|R0C1:2400x750".
        /// </summary>
        static string Cellen(DhKozijnGrid grid) => string.Join(" ", grid.Vlakken.Select(c => c.Indeling + ":" + Math.Round(c.Bounds().Lengte) + "x" + Math.Round(c.Bounds().Hoogte)));

        [TestMethod]
        public void SerieLicentieZonderBestandWeigert()
        {
            // With no licence file the licence is empty and refuses a given series, while Default
            // grants any id, even a new random one; importing a fresh, empty temp file fails and
            // hands back the exception.
            DhKozijnSerieLicentie licentie = DhKozijnSerieLicentie.Lees();
            Assert.IsTrue(licentie.IsEmpty);
            Assert.IsFalse(licentie.HeeftLicentie(new Guid("3b3f025f-632c-4341-a2ea-b46714c790a5")));
            Assert.IsTrue(DhKozijnSerieLicentie.Default.HeeftLicentie(Guid.NewGuid()));
            Assert.IsFalse(licentie.Import(System.IO.Path.GetTempFileName(), out Exception fout));
        }

        [TestMethod]
        public void KozijnUitSjabloonKrijgtDeStijlenAlsGrid()
        {
            DhKozijnSessie sessie = NieuweSessie(1, 1);
            var xml = new XmlDocument();
            xml.LoadXml(Sjabloon);
            var sjabloon = new DhKozijnSjabloon(new XmlDocument(), false);
            sjabloon.leesBestand(xml);
            // Rows come out top to bottom as 1000 then 500 and columns left to right as 600 then
            // 1200, matching the stile positions in Sjabloon.
            Assert.IsTrue(sjabloon.GeefRijKolomDefinities(out var rijen, out var kolommen));
            CollectionAssert.AreEqual(new[] { 1000d, 500d }, rijen.Select(c => c.Afmeting).ToArray());
            CollectionAssert.AreEqual(new[] { 600d, 1200d }, kolommen.Select(c => c.Afmeting).ToArray());

            // the grid follows the template; the filling needs a (licensed) series and is not placed
            Assert.IsFalse(sjabloon.schrijfKozijn(sessie.Kozijn.ActiefSegment));
            // The session's 1x1 frame is reshaped to the template's 2x2 grid even though writing
            // the frame as a whole reports failure.
            Assert.AreEqual("R0C0:600x1000 R0C1:1200x1000 R1C0:600x500 R1C1:1200x500", Cellen(sessie.Kozijn.ActiefSegment.Grid));
            Assert.AreEqual(0, sessie.Kozijn.ActiefSegment.Aanzicht.Vullingen.Count);
        }

        [TestMethod]
        public void SjabloonZonderSpouwGeeftGeenGrid()
        {
            DhKozijnSessie sessie = NieuweSessie(1, 1);
            var xml = new XmlDocument();
            xml.LoadXml("<Merk><Geometrie><Vlak type='Kozijn'/></Geometrie></Merk>");
            var sjabloon = new DhKozijnSjabloon(new XmlDocument(), false);
            sjabloon.leesBestand(xml);
            // The template is never handed the session, so the "Spouw" error is expected on the
            // session NieuweSessie registered with the factory.
            Assert.IsFalse(sjabloon.GeefRijKolomDefinities(out _, out _));
            StringAssert.Contains(sessie.Errors.Last().Omschrijving, "Spouw");
        }

        [TestMethod]
        public void IndelingVeranderen()
        {
            DhKozijnSessie sessie = NieuweSessie(2, 2);
            DhKozijnSegment segment = sessie.Kozijn.ActiefSegment;
            // Stretching the 2x2 grid to 2400 by 1500 shares the size evenly: 2400 / 2 = 1200 wide
            // and 1500 / 2 = 750 high per cell.
            sessie.Kozijn.kozijn_Oprekken(segment.Grid, sessie, 2400, 1500, true, true, false);
            Assert.AreEqual("R0C0:1200x750 R0C1:1200x750 R1C0:1200x750 R1C1:1200x750", Cellen(segment.Grid));

            // The added column takes the width of the existing ones: 2400 + 1200 = 3600.
            Assert.IsTrue(segment.Uitbreiden(DhKozijnRichtingEnum.Rechts, 1, new DhGeObjectIds()));
            Assert.AreEqual(3, segment.Grid.Kolommen);
            Assert.AreEqual(3600, segment.Grid.Breedte);

            // The first two cells are R0C0 and R0C1, side by side in the top row, so merging them
            // gives one cell of 1200 + 1200 = 2400 by 750.
            Assert.IsTrue(segment.Grid.Samenvoegen(segment.Grid.Vlakken.Take(2).ToList(), out _));
            Assert.AreEqual("R0C0|R0C1:2400x750", Cellen(segment.Grid).Split(' ')[0]);
            // cells that do not touch are not merged
            Assert.IsFalse(segment.Grid.Samenvoegen(new List<FrameGridCell> { segment.Grid.Vlakken[1], segment.Grid.Vlakken[2] }, out _));

            // Restoring the merged cell splits it back, so all 3 x 2 = 6 cells are present again.
            segment.Grid.HerstelOrgineel(segment.Grid.Vlakken[0]);
            Assert.AreEqual(6, segment.Grid.Vlakken.Count);
        }

        [TestMethod]
        public void VerkleinenSplitstEenSamengevoegdVlakDatUitstekt()
        {
            // cells 1..3 merged; removing two columns (rows) keeps cells 2 and 3 as columns (rows) 0 and 1
            foreach (bool kolommen in new[] { true, false })
            {
                // Four cells in one row (or one column); cells 1, 2 and 3 are merged, and
                // shrinking by two from the left (or bottom) removes cells 0 and 1. The merged
                // cell reaches into removed cell 1, so it is split and cells 2 and 3 remain as
                // single spans renumbered 0-0 and 1-1.
                DhKozijnGrid grid = NieuweSessie(kolommen ? 4 : 1, kolommen ? 1 : 4).Kozijn.ActiefSegment.Grid;
                Assert.IsTrue(grid.Samenvoegen(grid.Vlakken.Where(c => (kolommen ? c.KolomBegin : c.RijBegin) >= 1).ToList(), out _));
                Assert.IsTrue(grid.Verkleinen(kolommen ? DhKozijnRichtingEnum.Links : DhKozijnRichtingEnum.Onder, 2, out _));
                Assert.AreEqual("0-0 1-1", string.Join(" ", grid.Vlakken.Select(c => kolommen ? c.KolomBegin + "-" + c.KolomEind : c.RijBegin + "-" + c.RijEind).OrderBy(c => c)));
            }
        }

        [TestMethod]
        public void GatVanEenKozijnMetEenVlak()
        {
            DhKozijnGrid grid = NieuweSessie(1, 1).Kozijn.ActiefSegment.Grid;
            // On a one-cell frame the hole's outer outline spans the whole grid width.
            grid.MaakGat();
            Assert.IsTrue(grid.HeeftGat);
            Assert.AreEqual(grid.Breedte, grid.Buitenkant.BoundingBox.Lengte, 1e-6);
        }

        [TestMethod]
        public void KozijnMaatMerkEnXml()
        {
            DhKozijnSessie sessie = NieuweSessie(2, 1);
            DhKozijn kozijn = sessie.Kozijn;
            // Two columns stretched to 1200 by 1000 mm; perimeter and area come out in metres: 2 x
            // (1.2 + 1.0) = 4.4 and 1.2 x 1.0 = 1.2.
            kozijn.kozijn_Oprekken(kozijn.ActiefSegment.Grid, sessie, 1200, 1000, true, true, false);
            kozijn.MerkVoorvoegsel = "K";
            kozijn.MerkCode = "7";
            // The mark is the prefix followed by the code.
            Assert.AreEqual("K7", kozijn.KozijnMerk);
            Assert.AreEqual(4.4, kozijn.Omtrek, 1e-9);
            Assert.AreEqual(1.2, kozijn.Oppervlakte, 1e-9);
            StringAssert.StartsWith(kozijn.BepaalCadcode(SnedeType.Verzamelblad, "abc"), "Verzamelblad_K7_abc");
            // No profiles have been placed, so the totals hold no profile length.
            Assert.AreEqual(0, kozijn.BerekenTotalen().KozijnProfielLengte);

            var xml = new XmlDocument();
            kozijn.XmlWrite(xml.AppendChild(xml.CreateElement("Kozijn")));
            XmlElement node = (XmlElement)xml.DocumentElement.FirstChild;
            // XmlWrite adds one element named after the full type name, holding the mark prefix as
            // an attribute and a single child node.
            Assert.AreEqual("TelroRix.DhKozijn", node.Name);
            Assert.AreEqual("K", node.GetAttribute("MerkVoorvoegsel"));
            Assert.AreEqual(1, node.ChildNodes.Count);
            Assert.IsNotNull(kozijn.ActiefSegment.Aanzicht.GeometrieCompleet);
        }

        [TestMethod]
        public void KopieVanDeVerlengdenStaatLos()
        {
            // Adding the same segment twice, once to the copy and once to the original, tests that
            // the copy keeps its own list per segment: the copy holds two entries, the original
            // still one.
            var segment = new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(1200, 0, 0));
            var verlengden = new DhKozijnProfielVerlengden();
            verlengden.Add(segment, null);
            DhKozijnProfielVerlengden kopie = verlengden.Copy();
            kopie.Add(segment, null);
            Assert.AreEqual(2, kopie[segment].Count);
            Assert.AreEqual(1, verlengden[segment].Count);
        }

        [TestMethod]
        public void ToepassingshoekPerZijde()
        {
            // The inner call turns the Links orientation into an angle and the outer call turns
            // that angle into degrees, giving 270.
            Assert.AreEqual(270, DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Links), false), 1e-9);
            // within the tolerance of a quarter turn the angle becomes that quarter turn
            Assert.AreEqual(90, DhKozijnGeometrieHelper.GeefToepassingHoek(Math.PI * 88.5 / 180, false), 1e-9);
            // 85 degrees lies outside the snapping tolerance and is returned unchanged.
            Assert.AreEqual(85, DhKozijnGeometrieHelper.GeefToepassingHoek(Math.PI * 85 / 180, false), 1e-9);
            // An angle of minus pi is shown as the top side with 180 degrees.
            Assert.AreEqual("boven (180°)", DhKozijnGeometrieHelper.ToepassingHoekToString(-Math.PI));
        }

        [TestMethod]
        public void VlakkenEnPolygonen()
        {
            List<DhGePolygoon> vlakken = DhKozijnGeometrieHelper.MaakVlakken(new List<double> { 0, 600, 1800 }, new List<double> { 0, 1000 });
            CollectionAssert.AreEqual(new[] { 600000d, 1200000d }, vlakken.Select(v => Math.Round(v.Oppervlakte())).ToArray());

            var box = new DhGeBoundingBox(0, 1000, 0, 2000, 0, 0);
            // Splitting the 1000 by 2000 box at 500 puts the cut at y 1500, 500 below the top
            // edge: the first part starts there and the second part ends there.
            List<DhGePolygoon> delen = DhKozijnGeometrieHelper.splitsVlakkenVertikaal(500, box);
            Assert.AreEqual(1500, delen[0].BoundingBox.YMin, 1e-9);
            Assert.AreEqual(1500, delen[1].BoundingBox.YMax, 1e-9);

            // offset lines meet in corners
            var lijnen = new List<DhGeSegment>
            {
                new DhGeLijnSegment(new DhGePunt(-100, 10, 0), new DhGePunt(900, 10, 0)),
                new DhGeLijnSegment(new DhGePunt(990, -100, 0), new DhGePunt(990, 900, 0)),
                new DhGeLijnSegment(new DhGePunt(900, 490, 0), new DhGePunt(-100, 490, 0)),
                new DhGeLijnSegment(new DhGePunt(10, 900, 0), new DhGePunt(10, -100, 0)),
            };
            // The lines overrun each other: bottom at y 10, right at x 990, top at y 490, left at
            // x 10. Trimming them at their crossings gives a 980 by 480 rectangle.
            DhGePolygoon dag = DhKozijnGeometrieHelper.MaakPolygoon2(lijnen, false);
            Assert.AreEqual(980 * 480, dag.Oppervlakte(), 1e-6);

            // The points of all lists are taken together and the overall extremes come out first
            // and last: x 0 from the first list and x 1800 from the second.
            DhGePunten totaal = DhKozijnGeometrieHelper.BepaalTotaalmaatPunten(new List<DhGePunten>
                { new DhGePunten(new[] { new DhGePunt(600, 0, 0), new DhGePunt(0, 0, 0) }), new DhGePunten(new[] { new DhGePunt(1800, 0, 0) }) });
            Assert.AreEqual(0, totaal[0].x);
            Assert.AreEqual(1800, totaal[1].x);
        }

        [TestMethod]
        public void SessieOpDeCatalogusLeestDeSeries()
        {
            // the series search finds the catalogue's part with the kind and kenmerk it asks for; it is no product, so no series
            string map = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kozijnsessie_" + Guid.NewGuid().ToString("N"));
            // The example program runs a frame session against a new temp folder; the folder is
            // removed afterwards, and a failure to delete it is ignored so it cannot fail the
            // test.
            string uit = Dh.Tests.Voorbeeld.Draai("Kozijn sessie \"" + map + "\"");
            try { System.IO.Directory.Delete(map, true); } catch (System.IO.IOException) { }
            StringAssert.Contains(uit, "basisobjecten van kozijnen in het magazijn: 59 ontbreken");
            StringAssert.Contains(uit, "sessie gestart, series: 0" + Environment.NewLine);
        }

        [TestMethod]
        public void MislukteActieWordtAfgeslotenEnDeVolgendeGeregistreerd()
        {
            // After undo is switched on the session gets a new frame of one row and two columns.
            DhKozijnSessie sessie = NieuweSessie(2, 1);
            sessie.UndoRedoAan = true;
            sessie.Kozijn = new DhKozijn(1, null);
            // one row cannot shrink, so the action fails and is rolled back
            Assert.IsFalse(sessie.Kozijn.ActiefSegment.Verkleinen(DhKozijnRichtingEnum.Onder, 1));
            // The failed shrink leaves no entry behind: the extension is the only action in the
            // undo list.
            Assert.IsTrue(sessie.Kozijn.ActiefSegment.Uitbreiden(DhKozijnRichtingEnum.Rechts, 1, new DhGeObjectIds()));
            CollectionAssert.AreEqual(new[] { "Grid uitbreiden naar Rechts 1x" }, sessie.Geschiedenis.ActiesUndo.Select(a => a.Actie).ToArray());
        }

        [TestMethod]
        public void KleurenDelenDeGestempeldeStijl()
        {
            // Both elements point at the same style definition before any colour is applied.
            var geo = new DhGeGeometrie();
            var stijl = new DhGeAfbeeldstijlDefinitie();
            geo.AfbeeldDefinities.Add(stijl);
            var a = new DhGe0DElement { StijlDefObjectId = stijl.ObjectId };
            var b = new DhGe0DElement { StijlDefObjectId = stijl.ObjectId };
            var kleuren = new DhKozijnProfielKleur();
            // Colouring the first element copies the shared style rather than changing it;
            // colouring the second with the same colour reuses that copy, so one definition is
            // added in all.
            kleuren.PasKleurToeOp(a, geo, System.Drawing.Color.Red);
            kleuren.PasKleurToeOp(b, geo, System.Drawing.Color.Red);

            // the second element in the same colour gets the copy made for the first
            Assert.AreNotEqual(stijl.ObjectId, a.StijlDefObjectId);
            Assert.AreEqual(a.StijlDefObjectId, b.StijlDefObjectId);
            Assert.AreEqual(2, geo.AfbeeldDefinities.Count);
        }

        [TestMethod]
        public void VerkleinenMetMeerStappen()
        {
            // Start from a 2x2 grid stretched to 2400 wide, then add two columns at the right.
            DhKozijnSessie sessie = NieuweSessie(2, 2);
            DhKozijnSegment segment = sessie.Kozijn.ActiefSegment;
            sessie.Kozijn.kozijn_Oprekken(segment.Grid, sessie, 2400, 1500, true, true, false);
            Assert.IsTrue(segment.Uitbreiden(DhKozijnRichtingEnum.Rechts, 2, new DhGeObjectIds()));
            Assert.AreEqual(4, segment.Grid.Kolommen);

            // both added columns go again, as the undo text says
            Assert.IsTrue(segment.Verkleinen(DhKozijnRichtingEnum.Rechts, 2));
            Assert.AreEqual(2, segment.Grid.Kolommen);
            Assert.AreEqual(2400, segment.Grid.Breedte);
        }

        [TestMethod]
        public void SjabloonMetLegeGlasaanduidingGeeftDeVlakken()
        {
            // The returned session is not kept; the call is made only so the factory has a session
            // while the template is read.
            NieuweSessie(1, 1);
            var xml = new XmlDocument();
            // An empty fixed-glass element is inserted at the start of the template's geometry.
            xml.LoadXml(Sjabloon.Replace("<Geometrie>", "<Geometrie><Vastglas/>"));
            var sjabloon = new DhKozijnSjabloon(new XmlDocument(), false);
            sjabloon.leesBestand(xml);
            // With rows 1000 and 500 and columns 600 and 1200, the 2x2 grid yields one filling per
            // cell, four in all.
            Assert.IsTrue(sjabloon.GeefVlakDefinities(new List<double> { 1000, 500 }, new List<double> { 600, 1200 }, out var vullingen));
            Assert.AreEqual(4, vullingen.Count);
        }

        [TestMethod]
        public void MisluktePlaatsingSluitDeActieInDeGeschiedenis()
        {
            // A one-cell frame with undo switched on, made again after undo is enabled, as in
            // MislukteActieWordtAfgeslotenEnDeVolgendeGeregistreerd.
            DhKozijnSessie sessie = NieuweSessie(1, 1);
            sessie.UndoRedoAan = true;
            sessie.Kozijn = new DhKozijn(1, null);
            // a turning filling without sash profiles finds no frame profiles, so the placement fails
            var vulling = new DhKozijnVullingDraai(new List<DhKozijnProfielSetVleugel>(), new List<DhKozijnProfielStolp>(), null, DhKozijnVullingDraaiSoortEnum.Raam);
            var verzoeken = new DhKozijnPlaatsRequests();
            verzoeken.Add(new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(vulling, null), sessie.Kozijn.ActiefSegment.Grid.Vlakken[0]));
            Assert.IsFalse(sessie.Aanzicht.PlaatsVullingen(verzoeken, out _));

            // the next action is recorded under its own name
            sessie.Geschiedenis.BeginActie("volgende");
            // Naming the next action and ending it successfully must leave it as the last undo
            // entry, so the failed placement did not leave an action open that would swallow it.
            sessie.Geschiedenis.EindActieGelukt();
            Assert.AreEqual("volgende", sessie.Geschiedenis.ActiesUndo.Last().Actie);
        }

        // a profile as XmlWrite writes it: the class element, its own fitting shape, then the base data
        static XmlNode ProfielXml(string klasse, string pasvormNode, DhKozijnPasvormEnum pasvorm)
        {
            string g = Guid.Empty.ToString();
            var xml = new XmlDocument();
            // The fitting-shape element named by pasvormNode holds the fitting shape as its enum's
            // integer value; SpiegelX is set to True in the base data so tests can check the base
            // data is still read after the fitting shape.
            xml.LoadXml($"<TelroRix.{klasse} Versie='1'><{pasvormNode}><TelroRix.DhKozijnPasvorm Versie='4' Pasvorm='{(int)pasvorm}' Type='0' Soort='0' NaamId='{g}' TypeId='{g}' xId='{g}' yId='{g}' GlaszettingId='{g}' VariantId='{g}' ZelfstandigId='{g}' Naam='p' X='0' Y='0'/></{pasvormNode}>"
                + "<TelroRix.DhKozijnProfiel Versie='1'><TelroRix.DhKozijnBasisObject Versie='2' Naam='p' SpiegelX='True' SpiegelY='False' IsDummy='False'/></TelroRix.DhKozijnProfiel></TelroRix." + klasse + ">");
            return xml.DocumentElement;
        }

        [TestMethod]
        public void ProfielUitXmlHoudtZijnPasvorm()
        {
            // Each profile class must read the fitting shape from its own node name; SpiegelX
            // being true shows the base element after it was read as well.
            var glaslat = new DhKozijnProfielGlaslat(ProfielXml("DhKozijnProfielGlaslat", "PasvormContraB", DhKozijnPasvormEnum.ContraB));
            Assert.AreEqual(DhKozijnPasvormEnum.ContraB, glaslat.PasvormContraB?.Pasvorm);
            Assert.IsTrue(glaslat.SpiegelX);
            var glaszetting = new DhKozijnProfielGlaszetting(ProfielXml("DhKozijnProfielGlaszetting", "PasvormContraA", DhKozijnPasvormEnum.ContraA));
            Assert.AreEqual(DhKozijnPasvormEnum.ContraA, glaszetting.PasvormContraA?.Pasvorm);
            var roede = new DhKozijnProfielGlasroede(ProfielXml("DhKozijnProfielGlasroede", "PasvormSponningB", DhKozijnPasvormEnum.SponningB));
            Assert.AreEqual(DhKozijnPasvormEnum.SponningB, roede.PasvormSponningB?.Pasvorm);
            Assert.IsTrue(roede.SpiegelX);
            // the stile and draught profiles write their rebate B the same way
            var stolp = new DhKozijnProfielStolp(ProfielXml("DhKozijnProfielStolp", "PasvormSponningB", DhKozijnPasvormEnum.SponningB));
            Assert.AreEqual(DhKozijnPasvormEnum.SponningB, stolp.PasvormSponningB?.Pasvorm);
            Assert.IsTrue(new DhKozijnProfielTocht(ProfielXml("DhKozijnProfielTocht", "PasvormSponningB", DhKozijnPasvormEnum.SponningB)).SpiegelX);
        }
    }
}
