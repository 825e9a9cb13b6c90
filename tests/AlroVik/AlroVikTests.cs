/*
 * Checks how properties read from an object's XML become Revit family parameters: which properties
 * are kept, how they are named, whether values are written as formulas or as values in internal
 * units, and how stored user parameters return in another family. The Revit tests use
 * RevitBestanden to make a folder, project and family, set SharedParamConfig.Default, load the
 * family and edit it. The other tests call the conversion and mapping helpers directly.
 */
using System.Linq;
using System.Text;
using AlroVik;
using Autodesk.Revit.DB;
using FamilyBeheerTests;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SharedParameters;
using ZenneZo;

namespace AlroVikTests
{
    [TestClass]
    public class AlroVikTests
    {
        /// <summary>
        /// Of these five properties, materiaal is expected to be dropped. Geluidwering (AltijdTonen
        /// 'nee') is read but not written to the family, and each unit is appended to its name,
        /// e.g. 'breedte (mm)'.
        /// </summary>
        const string Object = "<Object><Eigenschappen><Groep>"
            + "<Eigenschap Naam=\"breedte\" Waarde=\"930\" WaardeType=\"Getal\" Eenheid=\"mm\" />"
            + "<Eigenschap Naam=\"kleur\" Waarde=\"RAL 9010\" WaardeType=\"Tekst\" />"
            + "<Eigenschap Naam=\"brandklasse\" Waarde=\"B-s2,d0\" WaardeType=\"Tekst\" />"
            + "<Eigenschap Naam=\"geluidwering\" Waarde=\"32\" WaardeType=\"Getal\" Eenheid=\"dB\" AltijdTonen=\"nee\" />"
            + "<Eigenschap Naam=\"materiaal\" Waarde=\"hout\" WaardeType=\"Tekst\" />"
            + "</Groep></Eigenschappen></Object>";

        [TestMethod]
        public void EigenschappenVanEenDhObjectInDeFamilie()
        {
            string map = RevitBestanden.Map();
            // SharedParamConfig.Default is static state shared by every test, set before the
            // import so BCB_brandklasse can come in as a shared parameter.
            SharedParamConfig.Default.BCBSharedParamFolder = RevitBestanden.Parameters(map, "BCB_brandklasse:Text");
            Document doc = RevitBestanden.Project(map);
            Family fam = null;
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100"), out fam));
            Document famDoc = doc.EditFamily(fam);
            var bim = new DhByteArray();
            bim.AddRange(Encoding.UTF8.GetBytes(Object));
            var eigenschappen = new EigenschapVanDh(bim).Eigenschappen;
            CollectionAssert.AreEqual(new[] { "breedte (mm)", "kleur", "brandklasse", "geluidwering (dB)" }, eigenschappen.Select(e => e.Naam).ToList(), "materiaal is left out");

            // The import needs this transaction: Create, Start, VerwerkEigenschappen, Commit. With
            // both flags true, a number becomes a bare formula (930) and a text a quoted one.
            DBBTransaction.Create(famDoc, "Eigenschappen");
            DBBTransaction.Start();
            ImportNaarDh.VerwerkEigenschappen(doc, famDoc, eigenschappen, true, true, null);
            DBBTransaction.Commit();

            FamilyManager fm = famDoc.FamilyManager;
            CollectionAssert.AreEqual(new[] { "Breedte", "Kleur", "BCB_brandklasse" }, fm.GetParameters().Select(p => p.Definition.Name).ToList(), "mapped names; the hidden property is skipped");
            Assert.AreEqual("930", fm.get_Parameter("Breedte").Formula);
            Assert.AreEqual("\"RAL 9010\"", fm.get_Parameter("Kleur").Formula);
            Assert.IsTrue(fm.get_Parameter("BCB_brandklasse").IsShared);
        }

        [TestMethod]
        public void GebruikersParametersKomenGedeeldEnAlsInstantieTerugInDeFamilie()
        {
            string map = RevitBestanden.Map();
            string gedeeld = RevitBestanden.Parameters(map, "BCB_brandklasse:Text");
            SharedParamConfig.Default.BCBSharedParamFolder = gedeeld;
            // The GUID is taken from the second tab field of the file's second line. The parameter
            // line added to the door then uses the same shared definition.
            string guid = System.IO.File.ReadAllLines(gedeeld)[1].Split('\t')[1];
            string deur = RevitBestanden.Familie(map, "Deur", "OST_Doors");
            // The family file is text. These lines add a shared type parameter, a parameter
            // Opmerking that is later set per instance, and a type 900x2100 with BCB_brandklasse
            // EI30.
            System.IO.File.AppendAllText(deur, "parameter; BCB_brandklasse; Text; 0; " + guid + "\nparameter; Opmerking; Text; 1\ntype; 900x2100; Breedte=900; BCB_brandklasse=EI30\n");
            Document doc = RevitBestanden.Project(map);
            Family fam = null, raam = null;
            ElementId id = null;
            RevitBestanden.InTransactie(doc, () =>
            {
                doc.LoadFamily(deur, out fam);
                doc.LoadFamily(RevitBestanden.Familie(map, "Raam", "OST_Windows", "1200"), out raam);
                FamilyInstance deurInstantie = doc.Create.NewFamilyInstance(XYZ.Zero, (FamilySymbol)doc.GetElement(fam.GetFamilySymbolIds().First()), Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                deurInstantie.LookupParameter("Opmerking").Set("links");
                id = deurInstantie.Id;
            });
            // The door instance's parameters are stored and then restored into the window family.
            // The shared one must stay shared with its type value EI30, and Opmerking must stay an
            // instance parameter.
            var gebruikers = new GebruikersParametersPerElement(doc, new System.Collections.Generic.List<ElementId> { id }, new EigenschapVanDh());
            Document famDoc = doc.EditFamily(raam);
            RevitBestanden.InTransactie(famDoc, () => gebruikers.HerstelGebruikersParameters(doc, null, famDoc));
            FamilyParameter p = famDoc.FamilyManager.get_Parameter("BCB_brandklasse");
            Assert.IsTrue(p.IsShared, "the stored shared type parameter stays shared in the family");
            Assert.AreEqual("EI30", famDoc.FamilyManager.CurrentType.AsString(p));
            Assert.IsTrue(famDoc.FamilyManager.get_Parameter("Opmerking").IsInstance, "a stored instance parameter stays an instance parameter");
        }

        [TestMethod]
        public void NietAlleenLezenGeeftWaardenInPlaatsVanFormules()
        {
            string map = RevitBestanden.Map();
            Document doc = RevitBestanden.Project(map);
            Family fam = null;
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100"), out fam));
            Document famDoc = doc.EditFamily(fam);
            var eig = new EigenschapVanDh();
            eig.LeesEigenschappen(Object);
            // With both flags false, values are written instead of formulas. 930 mm becomes 930 /
            // 304.8 ≈ 3.051 feet, Revit's internal length, and no parameter keeps a formula.
            RevitBestanden.InTransactie(famDoc, () => ImportNaarDh.VerwerkEigenschappen(doc, famDoc, eig.Eigenschappen, false, false, null));
            FamilyManager fm = famDoc.FamilyManager;
            Assert.AreEqual(930 / 304.8, fm.CurrentType.AsDouble(fm.get_Parameter("Breedte")).Value, 1e-9);
            Assert.AreEqual("RAL 9010", fm.CurrentType.AsString(fm.get_Parameter("Kleur")));
            Assert.IsTrue(fm.GetParameters().All(p => string.IsNullOrEmpty(p.Formula)));
        }

        /// <summary>
        /// An unknown name gives ParameterSoort.Onbepaald and an empty string rather than an
        /// exception.
        /// </summary>
        [TestMethod]
        public void MappinglijstNamenSoortenEnGroepen()
        {
            var m = new ParameterMappingProvider();
            Assert.AreEqual("Breedte", m.GeefParameterNaam("breedte"));
            Assert.AreEqual(ParameterSoort.Family, m.GeefParameterSoort("breedte"));
            Assert.AreEqual(ParameterSoort.Shared, m.GeefParameterSoort("brandklasse"));
            Assert.AreEqual(ParameterSoort.NLRSShared, m.GeefParameterSoort("NL-SfB"));
            Assert.AreEqual("NL-SfB codering", m.GeefNLRSParameterOmschrijving("NLRS_C_code_SfB"));
            Assert.AreEqual(BuiltInParameterGroup.PG_FIRE_PROTECTION, m.GeefParametergroep("BCB_brandklasse"));
            Assert.AreEqual(BuiltInParameterGroup.PG_IDENTITY_DATA, m.GeefParametergroep("NLRS_C_code_SfB"));
            Assert.AreEqual(ParameterSoort.Onbepaald, m.GeefParameterSoort("onbekend"));
            Assert.AreEqual(string.Empty, m.GeefParameterNaam("onbekend"));
        }

        [TestMethod]
        public void WaardeTypeEnNaamVolgenDeEenheid()
        {
            Assert.AreEqual("Lengte", new EigenschapDh("dikte", "Getal", "300", "mm").WaardeType);
            Assert.AreEqual("Oppervlakte", new EigenschapDh("vlak", "Getal", "2", "m2").WaardeType);
            Assert.AreEqual("Hoek", new EigenschapDh("helling", "Getal", "30", "grd").WaardeType);
            var samengesteld = new EigenschapDh("rc", "Getal", "1,8", "m2K/W");
            Assert.AreEqual("Onbekend", samengesteld.WaardeType);
            Assert.AreEqual("rc (m2K/W)", samengesteld.ParameterNaam, "a composite unit goes into the name");
            Assert.AreEqual(2.5 * 1000 / 304.8, (double)new EigenschapDh("lengte", "Lengte", "2,5", "m").RevitWaarde, 1e-9);
            Assert.AreEqual(System.Math.PI / 2, (double)new EigenschapDh("hoek", "Hoek", "90", "grd").RevitWaarde, 1e-9);
            string waarde = "2,5 m";
            Assert.AreEqual("m", EigenschapDh.GetEenheidVanWaarde(ref waarde));
        }

        [TestMethod]
        public void TweeObjectenHoudenElkHunEigenEigenschappen()
        {
            var eerste = new EigenschapVanDh();
            eerste.LeesEigenschappen(Object);
            var tweede = new EigenschapVanDh();
            tweede.LeesEigenschappen("<Object><Eigenschappen><Groep><Eigenschap Naam=\"dikte\" Waarde=\"20\" WaardeType=\"Getal\" Eenheid=\"mm\" /></Groep></Eigenschappen></Object>");
            CollectionAssert.AreEqual(new[] { "breedte (mm)", "kleur", "brandklasse", "geluidwering (dB)" }, eerste.Eigenschappen.Select(e => e.Naam).ToList(), "the first object keeps its own properties");
            CollectionAssert.AreEqual(new[] { "dikte (mm)" }, tweede.Eigenschappen.Select(e => e.Naam).ToList());
        }

        [TestMethod]
        public void EenheidMetEenCijferNaDeEersteLetter()
        {
            string waarde = "1m2";
            Assert.AreEqual("m2", EigenschapDh.GetEenheidVanWaarde(ref waarde), "an area, not a length");
            Assert.AreEqual("1", waarde);
        }

        [TestMethod]
        public void WaardeTypeNamen()
        {
            Assert.AreEqual(eItemWaardeType.DhBool, EigenschapVanDh.TypeFromString("Logisch"));
            Assert.AreEqual(eItemWaardeType.DhDouble, EigenschapVanDh.TypeFromString("Oppervlakte"));
            Assert.AreEqual(eItemWaardeType.DhInt, EigenschapVanDh.TypeFromString("ElementId"));
            Assert.AreEqual(eItemWaardeType.DhBouwkundigObject, EigenschapVanDh.TypeFromString("Bouwkundig object"));
            Assert.ThrowsException<DhException>(() => EigenschapVanDh.TypeFromString("getal"));
        }
    }
}
