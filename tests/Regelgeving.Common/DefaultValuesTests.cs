/*
 * Checks the default construction values looked up per construction-year band, and reading a
 * numeric property of an instance as a whole number by property name.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.Common;
using K = DorviNo.DhDbKlasseEnum;
using static Dh.Tests.RegelgevingSpui.RegelgevingModel;

namespace Dh.Tests.RegelgevingCommon092
{
    [TestClass]
    public class DefaultValuesTests
    {
        [TestMethod]
        public void ForfaitaireWaarden_PerBouwjaarband()
        {
            // 1945 and 1946 fall on either side of a band boundary, so their floor values differ.
            Assert.AreEqual(0.15, DefaultValues.MinimalRcFloor(1945));
            Assert.AreEqual(0.33, DefaultValues.MinimalRcFloor(1946));
            Assert.AreEqual(0.17, DefaultValues.MinimalRcFloor(1974));
            Assert.AreEqual(3.5, DefaultValues.MinimalRcRoof(2014));
            // A year of -1 still yields a roof value.
            Assert.AreEqual(0.22, DefaultValues.MinimalRcRoof(-1));
            Assert.AreEqual(2.9, DefaultValues.MinimalUGlass(2010));
        }

        [TestMethod]
        public void ReadPropertyDoubleAsInteger_OpNaam_OntbrekendeEigenschapGeeftNul()
        {
            var gm = Maak("analyse092", m =>
            {
                Bo(m, K.BD, "toestel", (K.BDSO, "Toestel"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
                Item(m, K.BDKM, "installatiejaar");
            });
            System.Guid toestel = Nieuw(gm, "toestel");
            gm.WijzigInstantieEigenschapWaarde(toestel, "installatiejaar", 1987.6);
            // 1987.6 comes back as 1987: the fraction is dropped, not rounded.
            Assert.AreEqual(1987, Analysis.ReadPropertyDoubleAsInteger(gm, toestel, "installatiejaar"));
            // A property name the model does not have gives 0 instead of an exception.
            Assert.AreEqual(0, Analysis.ReadPropertyDoubleAsInteger(gm, toestel, "bouwjaar"));
        }
    }
}
