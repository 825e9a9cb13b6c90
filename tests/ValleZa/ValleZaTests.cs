/*
 * Checks the data-model resources against the model built in code. A reader type is reached by
 * reflection and returns one line per table as "Tabel: veld, veld" for a model version. The
 * current version must match MaakHdhDatamodel line for line, older versions list their own tables,
 * and an undefined version gives an empty string. The last test checks field compatibility on type
 * and flags, independent of the field name.
 */
using System;
using System.Data;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ValleZa;

namespace ValleZaTests
{
    [TestClass]
    public class ValleZaTests
    {
        static string Lees(DhDbDataModelVersies v)
        {
            // GetType returns null for an unknown type name and GetMethod for an unknown method,
            // so a renamed reader ends in a NullReferenceException here.
            return (string)typeof(DhDbDataModel).Assembly.GetType("ValleZa.DhDbDataModelResourceLezer").GetMethod("Lees").Invoke(null, new object[] { v });
        }

        [TestMethod]
        public void ResourceBeschrijftHetModelDatMaakHdhDatamodelBouwt()
        {
            string[] regels = Lees(DhDbDataModelVersies.vHuidig).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            CollectionAssert.AreEqual(regels,
                DhDbDataModel.MaakHdhDatamodel().Tabellen.Select(t => t.Naam + ": " + string.Join(", ", t.Velden.Select(v => v.Naam))).ToArray());
        }

        [TestMethod]
        public void OudeVersiesHebbenHunEigenTabellen()
        {
            string v03 = Lees(DhDbDataModelVersies.v03);
            // The v03 table names equal the enum names in enum order, minus the Laatste and
            // Onbepaald entries.
            CollectionAssert.AreEqual(Enum.GetNames(typeof(DhDbTabellen_v03)).Where(n => n != "Laatste" && n != "Onbepaald").ToArray(),
                v03.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Substring(0, r.IndexOf(':'))).ToArray());
            StringAssert.Contains(v03, "Configuratie: naam, waarde\n");
            StringAssert.Contains(Lees(DhDbDataModelVersies.v04), "Eigenschap: AlgObjectId, EigenschapItemId, Waarde, Disciplines,");
            Assert.AreEqual("", Lees((DhDbDataModelVersies)7));
        }

        [TestMethod]
        public void VeldIsCompatibelOpTypeSleutelEnNullable()
        {
            var flexData = DhDbDataModel.MaakHdhDatamodel().Tabellen[0].Velden.Single(v => v.Naam == "FlexData");
            Assert.IsTrue(flexData.HeeftSsceDataType);
            Assert.AreEqual(SqlDbType.NText, flexData.SsceDataType);
            // A field with another name but the same flags is compatible, so the name isn't
            // compared; differing boolean flags make it incompatible.
            Assert.IsTrue(flexData.IsCompatible(new DhDbVeld("Anders", DbType.String, false, true, false)));
            Assert.IsFalse(flexData.IsCompatible(new DhDbVeld("FlexData", DbType.String, false, false, true)));
            Assert.IsFalse(flexData.IsCompatible(new DhDbVeld("FlexData", DbType.String, true, true, true)));
        }
    }
}
