/*
 * Checks that the generated Monitoring90 and GeneriekeXML42 schema classes survive an
 * XmlSerializer write and read through a temp file. HeenEnTerug serializes any value, reads it
 * back as a new object and removes the file. Each test fills a nested object and round-trips it.
 * It then compares enum values, array lengths and order, strings, booleans and decimals on the
 * copy.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using M = Regelgeving.Export.Monitoring90;
using G = Regelgeving.Export.GeneriekeXML42;

namespace Dh.Tests.RegelgevingExport
{
    [TestClass]
    public class ExportSchemaTests
    {
        /// <summary>
        /// Writing and reading use separate using blocks, so the writer is closed and the file
        /// complete before it is read.
        /// </summary>
        static T HeenEnTerug<T>(T waarde)
        {
            var ser = new XmlSerializer(typeof(T));
            // A fresh Guid name keeps repeated or parallel runs off each other's files.
            string pad = Path.Combine(Path.GetTempPath(), "dh-097-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (var w = File.CreateText(pad)) ser.Serialize(w, waarde);
                // The return leaves the reader's using first, so the file is closed by the time
                // the finally block deletes it, including when serialization throws.
                using (var r = File.OpenText(pad)) return (T)ser.Deserialize(r);
            }
            finally { File.Delete(pad); }
        }

        [TestMethod]
        public void MonitoringbestandGeschrevenEnGelezen()
        {
            // Amounts are decimals (m suffix), so 812.5 and 190 come back exact; the number of
            // dwellings is text in this schema.
            var ep = new M.Energieprestatie
            {
                EPObject = new M.EnergieprestatieEPObject { MainBuilding = new M.EnergieprestatieEPObjectMainBuilding { MainBuildingClass = M.BuildingClass.residential, NumberOfDwellings = "2" } },
                EPSurvey = new M.EnergieprestatieEPSurvey
                {
                    Summary = new M.EnergieprestatieEPSurveySummary
                    {
                        Labelklassegrenzen = new[] {
                            new M.EnergieprestatieEPSurveySummaryLabelklassegrens { klasse = M.Class.A1, Value = 105m },
                            new M.EnergieprestatieEPSurveySummaryLabelklassegrens { klasse = M.Class.B, Value = 190m } },
                        SurveyMethod = new M.EnergieprestatieEPSurveySummarySurveyMethod { Scope = M.Scope.specific, TypeCalculation = M.TypeCalculation.NTA_88002023, Status = M.BuildingStatus.nieuwbouw },
                    },
                    EnergyConsumption = new M.EnergieprestatieEPSurveyEnergyConsumption
                    {
                        ValueGas = new M.ValueGasType { scale = M.ValueElectricityTypeScale.m2, dimension = M.ValueGasTypeDimension.m3, Value = 812.5m },
                        ValueElectricity = new M.ValueElectricityType { dimension = M.ValueElectricityTypeDimension.kWh, Value = 2400m },
                    },
                    SurveySources = new M.EnergieprestatieEPSurveySurveySources { Surveyor = new M.EnergieprestatieEPSurveySurveySourcesSurveyor { Name = "Jansen", ExamNumber = "123" } },
                },
            };
            // All asserts below read from the deserialized copy, not from ep.
            var terug = HeenEnTerug(ep);
            Assert.AreEqual(M.BuildingClass.residential, terug.EPObject.MainBuilding.MainBuildingClass);
            Assert.AreEqual("2", terug.EPObject.MainBuilding.NumberOfDwellings);
            // Both label-class bounds come back in their written order, so index 1 is still class
            // B.
            Assert.AreEqual(2, terug.EPSurvey.Summary.Labelklassegrenzen.Length);
            Assert.AreEqual(M.Class.B, terug.EPSurvey.Summary.Labelklassegrenzen[1].klasse);
            Assert.AreEqual(190m, terug.EPSurvey.Summary.Labelklassegrenzen[1].Value);
            Assert.AreEqual(M.TypeCalculation.NTA_88002023, terug.EPSurvey.Summary.SurveyMethod.TypeCalculation);
            Assert.AreEqual(812.5m, terug.EPSurvey.EnergyConsumption.ValueGas.Value);
            // The gas dimension enum survives separately from its scale.
            Assert.AreEqual(M.ValueGasTypeDimension.m3, terug.EPSurvey.EnergyConsumption.ValueGas.dimension);
            Assert.AreEqual("Jansen", terug.EPSurvey.SurveySources.Surveyor.Name);
        }

        [TestMethod]
        public void GeneriekeXml42GebouwGeschrevenEnGelezen()
        {
            // The two tap water systems differ in every field checked, so the second one's values
            // show that array order is kept.
            var gebouw = new G.Gebouw
            {
                Invoer = new G.GebouwInvoer
                {
                    Projectgegevens = new G.Projectgegevens { Omschrijving = "Twee woningen", Nieuwbouw = true, Adres = new G.ProjectgegevensAdres { Postcode = "1234AB", Huisnr = "5" } },
                    Tapwatersystemen = new[] {
                        new G.TapwatersystemenTapwatersysteem { Omschrijving = "boven", Collectief = false, AangeslotenOppervlak = 60.5 },
                        new G.TapwatersystemenTapwatersysteem { Omschrijving = "beneden", Collectief = true, AangeslotenOppervlak = 70 } },
                    Rekenzones = new[] { new G.RekenzonesRekenzone(), new G.RekenzonesRekenzone() },
                },
            };
            var terug = HeenEnTerug(gebouw);
            Assert.AreEqual("1234AB", terug.Invoer.Projectgegevens.Adres.Postcode);
            Assert.IsTrue(terug.Invoer.Projectgegevens.Nieuwbouw);
            Assert.AreEqual(2, terug.Invoer.Tapwatersystemen.Length);
            // The literal 70 is compared against the double AangeslotenOppervlak.
            Assert.AreEqual(70, terug.Invoer.Tapwatersystemen[1].AangeslotenOppervlak);
            Assert.IsTrue(terug.Invoer.Tapwatersystemen[1].Collectief);
            Assert.AreEqual(2, terug.Invoer.Rekenzones.Length);
        }
    }
}
