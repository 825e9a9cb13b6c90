/*
 * Tests the specification library against a small catalogue built on disk. A temporary folder gets
 * catalogue XML and two numbered stabusdb files, and a local StabuWebserviceServer serves the XML.
 * The settings point at both before DhDll starts and Catalogus opens. The folder, the service and
 * the open catalogue are static, shared by every test here and by the UI tests, which call Start
 * too. Tests build line lists with Maak on top of Bestek.PostToevoegen, then check editing, SnkAlg
 * results, SUF and OSF output, and document saving, mostly through the Soort-plus-Level summary
 * from Soorten.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BelroRia;
using DhDocument;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WebserviceStabu2OSF;

namespace Dh.Tests.BelroRia020
{
    [TestClass]
    public class BestekTests
    {
        /// <summary>
        /// In this catalogue 2141011 has two versions of variant 111.001 and one of 111.002, which
        /// the variant tests rely on.
        /// </summary>
        const string CatalogusXml = @"<StabuCatalogus Naam='STABU' Versie='2024.1'>
  <Hoofdstuk><ItemHeader Volgnummer='21' Titel='BETONWERK' Versie='3' />
    <Paragraaf><ItemHeader Volgnummer='01' Titel='ALGEMEEN' Versie='1' />
      <Artikel><ItemHeader Volgnummer='01' Titel='ALGEMENE BEPALINGEN' Versie='2' /><Rubriek Volgnummer='1' SpecificatieGroep='2101011' Titel='UITVOERING' /></Artikel>
    </Paragraaf>
    <Paragraaf><ItemHeader Volgnummer='41' Titel='GESTORT BETON' Versie='2' />
      <Artikel><ItemHeader Volgnummer='01' Titel='FUNDERINGEN' Versie='4' />
        <Rubriek Volgnummer='1' SpecificatieGroep='2141011' Titel='BETONSPECIE' /><Rubriek Volgnummer='2' SpecificatieGroep='2141012' Titel='WAPENING' />
        <Gerelateerd>0121410</Gerelateerd></Artikel>
      <Artikel><ItemHeader Volgnummer='02' Titel='VLOEREN' Versie='1' /><Gerelateerd>0121410</Gerelateerd></Artikel>
    </Paragraaf>
  </Hoofdstuk>
  <Specificatie><SpecificatieHeader SpecificatieGroep='2101011' SpecificatieVariant='111.001' Versie='1' Datum='15-01-2024' Titel='UITVOERING' /></Specificatie>
  <Specificatie><SpecificatieHeader SpecificatieGroep='2141011' SpecificatieVariant='111.001' Versie='2' Datum='01-02-2024' Titel='stortklaar' Fabrikantnaam='Betonmix' URL='http://127.0.0.1/b' />
    <SpecificatieConcept Vastetekst='Sterkteklasse: #'><Schraptekst><SC>C20/25</SC><SC>C30/37 [KLEUR]</SC></Schraptekst></SpecificatieConcept>
    <SpecificatieConcept Vastetekst='Milieuklasse: .....' />
    <SpecificatieConcept Opmerking='Indicatie'><Schraptekst><SC>Korrel: ..... mm</SC></Schraptekst></SpecificatieConcept>
  </Specificatie>
  <Specificatie><SpecificatieHeader SpecificatieGroep='2141011' SpecificatieVariant='111.001' Versie='1' Datum='01-02-2023' Titel='stortklaar' /></Specificatie>
  <Specificatie><SpecificatieHeader SpecificatieGroep='2141011' SpecificatieVariant='111.002' Versie='1' Datum='10-03-2024' Titel='zelfverdichtend' /></Specificatie>
  <Bouwdeel Code='27.30.20' SpecificatieGroep='D273020' Titel='LAMBRISERING' />
</StabuCatalogus>";

        /// <summary>
        /// Temporary catalogue folder; it is non-null after the first Start, and later calls use
        /// that to skip the setup.
        /// </summary>
        static string mMap;
        static StabuWebserviceServer mDienst;

        /// <summary>Once per run, also for 021's tests: the catalogue keeps the first service address.</summary>
        [ClassInitialize]
        public static void Start(TestContext _)
        {
            // A repeat call, as from the UI test class, only reopens the catalogue, which an
            // earlier class's cleanup may have closed through Sluiten.
            if (mMap != null)
            {
                Assert.IsTrue(Catalogus.Openen());
                return;
            }
            mMap = Map();
            File.WriteAllText(Path.Combine(mMap, "catalogus.xml"), CatalogusXml);
            // stabusdb.09 gives 2141011 a different text than stabusdb.10, so the keyword query in
            // the first test shows which file was read.
            File.WriteAllText(Path.Combine(mMap, "stabusdb.09"), "6\t2141011OUDE SPECIE\n");
            File.WriteAllText(Path.Combine(mMap, "stabusdb.10"), "6\t2141011BETONSPECIE\n6\tD273020LAMBRISERING\n3\t02BASIS\n3\t03BOUWDELEN\n");
            mDienst = new StabuWebserviceServer(Path.Combine(mMap, "catalogus.xml"));
            // The service address and the catalogue folder are both set before Opstarten and
            // Openen run.
            Environment.SetEnvironmentVariable("DH_STABU_WEBSERVICE_URL", mDienst.Url);
            DhGebruikersInstellingen.StabuPad = mMap;
            global::BelroRia.DhDll.Opstarten();
            Assert.IsTrue(Catalogus.Openen());
        }

        [ClassCleanup]
        public static void Stop() { Catalogus.Sluiten(); }

        static string Map()
        {
            // A fresh GUID-named folder per call keeps the files of different tests apart.
            string map = Path.Combine(Path.GetTempPath(), "bestek" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            return map;
        }

        /// <summary>
        /// Each argument is a post, optionally followed by a colon and a variant code.
        /// PostToevoegen sees the lines added so far, so a repeated post gets the next letter: the
        /// second "214101" becomes "214101b".
        /// </summary>
        static DhBestekRegels Maak(params string[] Posten)
        {
            var Regels = new DhBestekRegels();
            foreach (var Post in Posten.Select(p => p.Split(':')))
            {
                var Toegevoegd = new DhBestekRegels();
                Bestek.PostToevoegen(Post[0], Post.Length > 1 ? Post[1] : "", "", null, Regels, Toegevoegd);
                foreach (DhBestekRegel Regel in Toegevoegd)
                    Regels.Add(Regel);
            }
            return Regels;
        }

        static void Kies(DhBestekRegels Regels, string Tekst, string Voorwaarde = "")
        {
            // Finds the first strike-text option with that text; First throws when there is none.
            int i = Enumerable.Range(0, Regels.Count).First(n => Regels[n].Isschrap == "\\" && Regels[n].Tekst == Tekst);
            var Gekozen = new DhBestekRegels();
            Bestek.SchraptekstSelecteren(Regels[i], Regels, Gekozen, "", Voorwaarde);
            // Only the first selected line is kept, placed right after the option it came from.
            Regels.Insert(i + 1, Gekozen[0]);
        }

        /// <summary>
        /// Summarises a list as Soort plus Level per line, for example "GR0 KT1 SP2".
        /// </summary>
        static string Soorten(DhBestekRegels Regels) => string.Join(" ", Regels.Cast<DhBestekRegel>().Select(r => r.Soort + r.Level));

        [TestMethod]
        public void Catalogus_EngineOnHighestStabusdb_RequestsRoutedToEngineOrService()
        {
            Assert.AreEqual("STABU 2024.1", Catalogus.GeefVersie());
            // The keyword hit comes from stabusdb.10, not from the older stabusdb.09 that holds
            // the same code.
            CollectionAssert.AreEqual(new[] { "2141011BETONSPECIE" }, Catalogus.SnkAlg(Catalogus.STB_Trefw, "specie", 2, 10, ""));
            CollectionAssert.AreEqual(new[] { "02BASIS", "03BOUWDELEN" }, Catalogus.SnkAlg(Catalogus.STB_Cat, "", 2, 10, ""));
            // The empty code above lists stabusdb entries, while this longer code returns the two
            // rubrics of the FUNDERINGEN article from the catalogue XML.
            CollectionAssert.AreEqual(new[] { "012141011BETONSPECIE", "022141012WAPENING" }, Catalogus.SnkAlg(Catalogus.STB_Cat, "01214101004", 2, 10, ""));
            // STB_KT pads its title with spaces to a fixed column, unlike STB_AT below, which uses
            // one space.
            Assert.AreEqual("01214101004000000" + new string(' ', 21) + "FUNDERINGEN", Catalogus.SnkAlg(Catalogus.STB_KT, "01214101", 2, 1, "").Single());
            CollectionAssert.AreEqual(new[] { "01210101002000000 ALGEMENE BEPALINGEN", "01214101004000000 FUNDERINGEN", "01214102001000000 VLOEREN" },
                Catalogus.SnkAlg(Catalogus.STB_AT, "0121", 2, 10, ""));
            // The path list starts with an empty entry, then has one entry per level: chapter,
            // then paragraph.
            CollectionAssert.AreEqual(new[] { "", "21003000000-BETONWERK", "41002000000-GESTORT BETON" }, Catalogus.SnkAlg(Catalogus.STB_Path, "012141", 2, 1, ""));
            // An article number absent from the catalogue gives an empty array rather than an
            // error.
            Assert.AreEqual(0, Catalogus.SnkAlg(Catalogus.STB_KT, "01214107", 2, 1, "").Length);

            // An empty folder cannot be opened. The finally block restores the shared folder so
            // the remaining tests still find the catalogue, which is then reopened.
            DhGebruikersInstellingen.StabuPad = Map();
            try { Assert.IsFalse(Catalogus.Openen()); }
            finally { DhGebruikersInstellingen.StabuPad = mMap; }
            Assert.IsTrue(Catalogus.Openen());
        }

        [TestMethod]
        public void Catalogus_VariantsRelationsAndManufacturers()
        {
            // Variant 111.001 appears once here, although the catalogue holds two versions of it.
            CollectionAssert.AreEqual(new[] { "2141011000X00101130701 stortklaar", "2141011111001  2240201 STORTKLAAR", "2141011111002  1240310 ZELFVERDICHTEND" },
                Catalogus.SnkAlg(Catalogus.STB_SPT, "2141011", 2, 1, ""));
            // The count limits how many versions come back, newest first: 2 returns Versie 2 then
            // Versie 1, and 1 returns Versie 2 only.
            CollectionAssert.AreEqual(new[] { "2141011111001002240201 STORTKLAAR", "2141011111001001230201 STORTKLAAR" }, STBSPT.Uitvoeren("2141011111001", 2, ref mFabrikanten));
            CollectionAssert.AreEqual(new[] { "2141011111001002240201 STORTKLAAR" }, STBSPT.Uitvoeren("2141011111001", 1, ref mFabrikanten));
            // Both articles that list 0121410 under Gerelateerd are returned.
            CollectionAssert.AreEqual(new[] { "01214101400FUNDERINGEN", "01214102100VLOEREN" }, Catalogus.SnkAlg(Catalogus.STB_Rel, "0121410", 2, 1, ""));
            CollectionAssert.AreEqual(new[] { "D273020LAMBRISERING" }, Catalogus.SnkAlg(Catalogus.STB_Rel, "01273020", 2, 1, ""));
            // The manufacturer name and URL come from the Versie 2 header of variant 111.001; the
            // last two of the six slots are null.
            CollectionAssert.AreEqual(new[] { "", "Betonmix", "http://127.0.0.1/b", "", null, null }, Catalogus.SnkAlg(Catalogus.STB_Xr, "2141011111001002", 2, 1, ""));
        }
        static string[] mFabrikanten;

        [TestMethod]
        public void Catalogus_VariantTextLines()
        {
            // Each concept gives one line. The two strike options share a line, each prefixed with
            // a backslash, and the concept with only an Opmerking yields its single option text.
            CollectionAssert.AreEqual(new[] { "0101Sterkteklasse: #", "0201\\C20/25 \\C30/37 [KLEUR]", "0300Milieuklasse: .....", "0499Korrel: ..... mm" },
                Catalogus.SnkAlg(Catalogus.STB_Cat, "2141011111001002", 2, 1000, ""));
            // A version the catalogue lacks yields no lines.
            Assert.AreEqual(0, Catalogus.SnkAlg(Catalogus.STB_Cat, "2141011111001007", 2, 1000, "").Length);
        }

        [TestMethod]
        public void PostToevoegen_PostWithSpecificationsAndDirectVariant()
        {
            var Regels = Maak("214101:2141011111001", "214101", "210101", "219901", "214107");
            Assert.AreEqual("GR0 KT1 SP2 SP3 SPT4 SPT4 SPT4 SPT4 SPT4 SP2 SP2 LR1 KT1 SP2 SP2 SP2 LR1 KT1 SP2 SP2 LR1 KT1 SP2 LR1", Soorten(Regels));
            Assert.AreEqual("214101a", Regels[1].Post);
            Assert.AreEqual("FUNDERINGEN", Regels[1].Tekst);
            Assert.AreEqual("2141011111001", Regels[3].Variant);
            Assert.AreEqual("002240201", Regels[3].Versie);
            CollectionAssert.AreEqual(new[] { "Sterkteklasse: #", "Sterkteklasse: C20/25", "Sterkteklasse: C30/37 [KLEUR]", "Milieuklasse: .....", "Korrel: ..... mm" },
                Enumerable.Range(4, 5).Select(i => Regels[i].Tekst).ToArray());
            // The fixed text is option 00, each strike option is numbered after it, and lines
            // outside the strike text stay 00.
            CollectionAssert.AreEqual(new[] { "00", "01", "02", "00", "00" }, Enumerable.Range(4, 5).Select(i => Regels[i].Schrap).ToArray());
            Assert.AreEqual("214101b", Regels[12].Post);
            Assert.AreEqual("01.", Regels[18].Code);
            Assert.AreEqual("2101011111001", Regels[18].Variant);
            Assert.AreEqual("219901a", Regels[21].Post);
            Assert.AreEqual("1.", Regels[22].Code);
        }

        [TestMethod]
        public void Bewerken_GroupNoteFreeRubricCopyPasteDelete()
        {
            var Regels = Maak("214101:2141011111001", "210101");
            var Nieuw = new DhBestekRegels();
            Bestek.GroepToevoegen(Regels, null, Nieuw);
            Bestek.NotitieToevoegen(Regels, Regels[1], Nieuw);
            Bestek.VrijeRubriekToevoegen(Regels[1], Regels, Nieuw);
            // Regels[12] is the heading of the 210101 article; the two free-rubric calls together
            // leave a single SP2 line in Nieuw.
            Bestek.VrijeRubriekToevoegen(Regels[12], Regels, Nieuw);
            Assert.AreEqual("GR0 NOT1 SP2", Soorten(Nieuw));
            Assert.AreEqual(2, Nieuw[0].Groep);
            Assert.AreEqual("98", Nieuw[1].Schrap);
            Assert.AreEqual("19.", Nieuw[2].Code);
            var Spec = new DhBestekRegels();
            // Without a post, the specification stands at level 1 with its five text lines and a
            // closing line. The building part is then appended at level 3 with code ".01".
            Bestek.SpecificatieToevoegen("2141011111001", "", null, Regels, Spec);
            Bestek.BouwdeelToevoegen("2141011111002", Regels[2], Regels, Spec);
            Assert.AreEqual("SP1 SPT2 SPT2 SPT2 SPT2 SPT2 LR1 BD3", Soorten(Spec));
            Assert.AreEqual("STORTKLAAR|.01|ZELFVERDICHTEND", Spec[0].Tekst + "|" + Spec[7].Code + "|" + Spec[7].Tekst);

            var Kopie = new DhBestekRegels();
            Bestek.Kopieren(Regels[1], Regels, Kopie);
            Assert.AreEqual("KT1 SP2 SP3 SPT4 SPT4 SPT4 SPT4 SPT4 SP2 SP2 LR1", Soorten(Kopie));
            var Geen = new DhBestekRegels();
            // Copying from a rubric line copies nothing, whereas copying from the heading takes
            // the whole article through its closing line.
            Bestek.Kopieren(Regels[2], Regels, Geen);
            Assert.AreEqual(0, Geen.Count);

            var Groep = new DhBestekRegels();
            Bestek.Kopieren(Regels[0], Regels, Groep);
            Bestek.Plakken(Regels, Groep);
            Assert.IsTrue(Groep.Cast<DhBestekRegel>().All(r => r.Groep == 2));

            var Weg = new DhBestekRegels();
            // Deleting the variant line takes its five text lines with it.
            Bestek.Wissen(Regels[3], Regels, Weg);
            Assert.AreEqual("SP3 SPT4 SPT4 SPT4 SPT4 SPT4", Soorten(Weg));
        }

        [TestMethod]
        public void SchrijfSUFBestand_SelectedVariantAndStrikeText()
        {
            var Regels = Maak("214101:2141011111001", "210101");
            // Two strike options are chosen; the first applies only when the condition on DIKTE
            // holds.
            Kies(Regels, "Sterkteklasse: C20/25", "[DIKTE] > 100");
            Kies(Regels, "Sterkteklasse: C30/37 [KLEUR]");
            Regels.Variabelen["KLEUR"].Waarde = "grijs";
            Regels.Variabelen["DIKTE"].Waarde = 150;
            var Dik = new DhBestekRegels();
            // With DIKTE at 150 the condition [DIKTE] > 100 holds, so C20/25 is the one line
            // marked "-".
            Dik.GenereerBestekstekst(Regels);
            Assert.AreEqual("Sterkteklasse: C20/25", Dik.Cast<DhBestekRegel>().Single(r => r.Isschrap == "-").Tekst);
            Regels.Variabelen["DIKTE"].Waarde = 80;
            var Tekst = new DhBestekRegels();
            // With DIKTE at 80 the condition fails, so the unconditioned option wins, with [KLEUR]
            // replaced by its value "grijs".
            Tekst.GenereerBestekstekst(Regels);
            Assert.AreEqual("Sterkteklasse: C30/37 grijs", Tekst.Cast<DhBestekRegel>().Single(r => r.Isschrap == "-").Tekst);

            string Map = BestekTests.Map();
            // Writing to "bestek" produces "bestek.s01"; the first nine lines are skipped in the
            // comparison below.
            Bestek.SchrijfSUFBestand(Tekst, Path.Combine(Map, "bestek"), "1.0", "STABU");
            string[] Suf = File.ReadAllLines(Path.Combine(Map, "bestek.s01"));
            CollectionAssert.AreEqual(new[] { "@ST_BEGIN:", "214101a.004", "214101a.S01.004.2141011.111.001.002", "214101a.S01.004.2141011.111.001.002-I01-S02",
                "214101a.004-END", "", "210101 .002", "210101 .002-END", "", "", "@ST_END", "" }, Suf.Skip(9).ToArray());
            // An empty list writes no file at all.
            Bestek.SchrijfSUFBestand(new DhBestekRegels(), Path.Combine(Map, "leeg.txt"), "1.0", "STABU");
            Assert.IsFalse(File.Exists(Path.Combine(Map, "leeg.txt")));
        }

        [TestMethod]
        public void SchrijfSUFBestand_TweemaalMetSpecificatieAanHetEinde()
        {
            var Regels = Maak("214101:2141011111001");
            var Spec = new DhBestekRegels();
            Bestek.SpecificatieToevoegen("2141011111002", "", null, Regels, Spec);
            foreach (DhBestekRegel Regel in Spec)
                Regels.Add(Regel);
            string Bestand = Path.Combine(Map(), "bestek.s01");
            Bestek.SchrijfSUFBestand(Regels, Bestand, "1.0", "STABU");
            // The second write replaces the file, so one begin marker remains. The post's closing
            // line is present even with a specification after it.
            Bestek.SchrijfSUFBestand(Regels, Bestand, "1.0", "STABU");
            string[] Suf = File.ReadAllLines(Bestand);
            Assert.AreEqual(1, Suf.Count(r => r == "@ST_BEGIN:"));
            CollectionAssert.Contains(Suf, "214101a.004-END");
        }

        [TestMethod]
        public void OSF_TitlesAndExport()
        {
            string DigiHuis = Map();
            // OSF titles are read from Data/Database/OSFTitels.xml under the folder later passed
            // to ZetDigiHuisPad.
            Directory.CreateDirectory(Path.Combine(DigiHuis, "Data", "Database"));
            File.WriteAllText(Path.Combine(DigiHuis, "Data", "Database", "OSFTitels.xml"),
                "<dataroot><Versie>1</Versie><Posten><Post><Nummer>21</Nummer><Tekst>BETON</Tekst><Versie>3</Versie></Post>" +
                "<Post><Nummer>2141</Nummer><Tekst>GESTORT</Tekst><Versie>2</Versie></Post></Posten></dataroot>");
            DhConfiguratie.ZetDigiHuisPad(DigiHuis);
            var Osf = new DhOSFBestek { InstantieNaam = "Fundering", Wuid = "W1", OSFInfo = DhOSFTitels.BepaalOSFInfo("21.41.01") };
            // For "21.41.01" the title and version come from the Nummer 2141 entry, not from
            // chapter 21.
            Assert.AreEqual("214101 GESTORT 2", Osf.BestekPost.Id + " " + Osf.BestekPost.Titel + " " + Osf.BestekPost.Versie);
            Osf.EigenschapRegels.Add("Kleur");
            Osf.WaardeRegels.Add("grijs");
            var Xml = new XmlDocument();
            Xml.LoadXml(Osf.Exporteer());
            Assert.AreEqual("21.41.01-a", Xml.SelectSingleNode("//BestekPost/ItemHeader/Id").InnerText);
            // The property row becomes a strike text, and its value row becomes the fill-in text.
            Assert.AreEqual("\\Kleur.....", Xml.SelectSingleNode("//Specificatie/SpecificatieConcept/Schrapteksten/SC").InnerText);
            Assert.AreEqual("grijs", Xml.SelectSingleNode("//SpecificatieConceptInvulling/Invultekst").InnerText);
            Assert.AreEqual("https://bcb-online.nl/?WUID=W1", Xml.SelectSingleNode("//URL").InnerText);
            // A code with one separator fewer, one with dashes, and one whose chapter has no title
            // entry all raise DhException.
            foreach (string Fout in new[] { "21.4101", "21-41-01", "22.41.01" })
                Assert.ThrowsException<DhException>(() => DhOSFTitels.BepaalOSFInfo(Fout));
        }

        [TestMethod]
        public void Document_SavedAndReadWithStandardVariant()
        {
            string Map = BestekTests.Map();
            var Regels = Maak("214101:2141011111001");
            // Marking the variant line with a standard makes saving also write that standard file,
            // which is read back below.
            Regels[3].Standaard = "beton.xmlstd";
            var Doc = new BelroRiaDocument();
            Doc.ForceerBestandsNaam(Path.Combine(Map, "bestek.xml"));
            Doc.Inhoud = Regels;
            Assert.IsTrue(Doc.Opslaan().Resultaat);

            var Std = new BelroRiaDocument();
            Std.ForceerBestandsNaam(Path.Combine(Map, "beton.xmlstd"));
            var StdRegels = Std.Inhoud as DhBestekRegels;
            Assert.AreEqual("SP3 SPT4 SPT4 SPT4 SPT4 SPT4", Soorten(StdRegels));
            StdRegels[1].Tekst = "uit de standaard";
            Std.Opslaan();
            // The cache is cleared so the next document is read from disk.
            DhDocumentBeheer.VerwijderCache();

            var Gelezen = new BelroRiaDocument();
            Gelezen.ForceerBestandsNaam(Doc.BestandsNaam);
            var Inhoud = Gelezen.Inhoud as DhBestekRegels;
            Assert.AreEqual(Soorten(Regels), Soorten(Inhoud));
            // The text edited in the standard shows up in the main document, so its variant block
            // is taken from the standard when read.
            Assert.AreEqual("uit de standaard", Inhoud[4].Tekst);
            Assert.AreEqual("beton.xmlstd", Inhoud[3].Standaard);

            var Sjabloon = new DhBestekRegels();
            // A variant added from the standard file gives six lines, the first tagged with the
            // standard's name.
            Bestek.VariantToevoegen("2141011111001", Std.BestandsNaam, Regels[2], Regels, Sjabloon);
            Assert.AreEqual("beton.xmlstd", Sjabloon[0].Standaard);
            Assert.AreEqual(6, Sjabloon.Count);
        }

        [TestMethod]
        public void Document_BinaryVersionChecked()
        {
            var Doc = new BelroRiaDocument();
            Doc.ForceerBestandsNaam("a.xml");
            var Stroom = new MemoryStream();
            // Write and Read round-trip the file name through binary streams.
            Doc.Write(new BinaryWriter(Stroom));
            Stroom.Position = 0;
            var Gelezen = new BelroRiaDocument();
            Gelezen.Read(new BinaryReader(Stroom));
            Assert.AreEqual("a.xml", Gelezen.BestandsNaam);
            Stroom.Position = 0;
            // Overwriting the first four bytes with the Int32 value 2 makes Read reject the
            // stream, so the stream starts with a number that Read checks.
            new BinaryWriter(Stroom).Write(2);
            Stroom.Position = 0;
            Assert.ThrowsException<DhException>(() => Gelezen.Read(new BinaryReader(Stroom)));
        }
    }
}
