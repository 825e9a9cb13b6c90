/*
 * Checks the energy label: its PDF output, the label class and colour for an energy index, the
 * energy-index formula, and lookups in tables 10, 2 and 25.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PdfSharp.Pdf.IO;
using Regelgeving;
using Regelgeving.EPA;
using Standaard = Regelgeving.EPA.Formules.Standaard;
using ConstructieTypeEnum = Regelgeving.EPA.ConstructieTypeEnum;

namespace Dh.Tests.RegelgevingEPA
{
    [TestClass]
    public class EPATests
    {
        [TestMethod]
        public void Energielabel_DrieBladzijdenPdfMetMaatregelen()
        {
            var label = new EnergieLabel();
            label.Gegevens.Resultaten.EnergieIndex = 1.35;
            label.Gegevens.Opname.Straat = "Lindelaan";
            // The dwelling picture is chosen by dwelling type and variant.
            label.Gegevens.Opname.WonginAfbeelding = EnergieLabel.GeefWoningAfbeelding(DataWoningType.Galerijwoning, DataWoningVariantType.Tussen_midden);
            label.Gegevens.Verbeteringen.Add(EnergieLabel.Maatregelen.VloerIsolatie);
            label.Gegevens.Verbeteringen.Add(EnergieLabel.Maatregelen.Dakisolatie);
            // A fresh temp name per run keeps runs from writing to the same file.
            string pdf = Path.Combine(Path.GetTempPath(), "epa" + Guid.NewGuid().ToString("N") + ".pdf");
            label.OpslaanAlsPdf(pdf);
            // With two improvement measures the PDF has three pages, opened in import mode only to
            // count them.
            Assert.AreEqual(3, PdfReader.Open(pdf, PdfDocumentOpenMode.Import).PageCount);
        }

        [TestMethod]
        public void Labelklasse_GrenzenTellenMee()
        {
            Assert.AreEqual("G", EnergieLabel.GeefLabel(2.90));
            Assert.AreEqual("B", EnergieLabel.GeefLabel(1.30));
            Assert.AreEqual("A++", EnergieLabel.GeefLabel(0.50));
            // Indexes 0.2 and 1.0 get the same colour.
            Assert.AreEqual(EnergieLabel.GeefLabelKleur(0.2), EnergieLabel.GeefLabelKleur(1.0));
        }

        [TestMethod]
        public void Energieindex_TegenToelaatbaarGebruik_ZonderOppervlakGeweigerd()
        {
            double Averlies = Standaard.Bereken_Averlies(1, 120) + Standaard.Bereken_Averlies(0.5, 160);
            // The allowed use 46260 = 155 * 100 + 106 * 200 + 9560 for 100 m2 requires the two
            // Averlies calls to add up to 200. The index is the energy use divided by that allowed
            // use.
            Assert.AreEqual(60000 / (155 * 100 + 106 * 200 + 9560.0), Standaard.Bereken_EI(60000, 100, Averlies, out double Qtoelaatbaar), 1e-12);
            Assert.AreEqual(46260, Qtoelaatbaar);
            // A zero area is refused with a DhException.
            Assert.ThrowsException<LorsaLin.DhException>(() => Standaard.Bereken_EI(60000, 0, Averlies, out Qtoelaatbaar));
        }

        [TestMethod]
        public void Tabellen_WarmteweerstandEnOrientatie()
        {
            Assert.AreEqual(0.04, Tabel10.GeefRe(ConstructieTypeEnum.Gevel, ConstructieBegrenzingEnum.Serre));
            Assert.AreEqual(0.0, Tabel10.GeefRe(BegrenzingTypeEnum.Zolder));
            // A flat roof next to a garage has no Re in the table and throws.
            Assert.ThrowsException<LorsaLin.DhException>(() => Tabel10.GeefRe(ConstructieTypeEnum.Platdak, ConstructieBegrenzingEnum.Garage));
            Assert.AreEqual(Tabel2.GeefOrientatieGetal(OrientatieEnum.Oost), Tabel2.GeefOrientatieGetal(OrientatieEnum.West));
            Assert.AreEqual(0.33, Tabel2.GeefOrientatieGetal(OrientatieEnum.Zuid));
            // Without an orientation, the table gives 0.89.
            Assert.AreEqual(0.89, Tabel2.GeefOrientatieGetal());
            Assert.AreEqual(0.81, Tabel25_2011.GeefCorrectiefactor(2, 4250), 1e-12);
            // Four and 14000 give factor 1, so no correction.
            Assert.AreEqual(1, Tabel25_2011.GeefCorrectiefactor(4, 14000));
        }
    }
}
