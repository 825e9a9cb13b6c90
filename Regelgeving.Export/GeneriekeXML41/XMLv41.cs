/*
 * Converts an NTA 8800 building calculation into a monitoring XML file that has a version 4.1
 * energy-performance document embedded inside it. WriteXMLv41 builds the inner Energieprestatie
 * tree through the Fill helpers and builds the outer monitoring object separately. It serializes
 * the inner document to a string first. It then writes the outer document to disk with a marker
 * where the inner text belongs, reads the file back and swaps the marker for that text. The
 * version number passed in selects both the reported engine version and the monitoring calculation
 * type.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Vhe;
using GalreLin.ReferentieTabellen;
using Regelgeving.Common.Export;
using Regelgeving.Export.BeNext41;
using Regelgeving.Export.BeNext60;
using Regelgeving.Export.BeNext60.Schema;
using Regelgeving.Export.GeneriekeXML41;
using Regelgeving.Export.GeneriekeXML41.Simpleschema;
using Regelgeving.Export.Monitoring80;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800.DomeinModel;
using Regelgeving.NTA8800Data;
using Energieprestatie = Regelgeving.Export.GeneriekeXML41.Energieprestatie;

namespace Regelgeving.Export.GeneriekeXML41
{
    internal static partial class XMLv41
    {
        internal static string GiveModuleName()
        {
            return "Ralvitia NTA 8800";
        }

        /// <summary>
        /// Maps the NTA 8800 version to the engine version text: 3 gives "4.0", 2 gives "3.0", and
        /// any other value, including 1 or 0, falls back to "2.0".
        /// </summary>
        internal static string GiveModuleVersion(int Version)
        {
            if (Version == 3)
            {
                return "4.0";
            }
            if (Version == 2)
            {
                return "3.0";
            }
            return "2.0";
        }

        internal static string SoftwareVersionString(int Version)
        {
            // For example, version 3 gives "Ralvitia NTA 8800 rekenkern 4.0".
            return string.Format("{0} rekenkern {1}", GiveModuleName(), GiveModuleVersion(Version));
        }

        /// <summary>
        /// Version 1 maps to the original NTA 8800 type; 2, 3 and any other value map to the 2022
        /// type.
        /// </summary>
        internal static Regelgeving.Export.Monitoring80.TypeCalculation GiveCalculationType(int version)
        {
            switch (version)
            {
                case 1:
                    return Regelgeving.Export.Monitoring80.TypeCalculation.NTA_8800;
                case 2:
                    return Regelgeving.Export.Monitoring80.TypeCalculation.NTA_88002022;
                case 3:
                default:
                    return Regelgeving.Export.Monitoring80.TypeCalculation.NTA_88002022;
            }
        }

        /// <summary>
        /// Write the XMLv41 outputfile
        /// </summary>
        internal static void WriteXMLv41(DhGebouwModel.DhGebouwModel buildingModel, string fullFilename, bool overwrite, int versionNTA8800, NTA8800Building building)
        {
            var eprestatie = new Energieprestatie();

            // Start elements
            eprestatie.Versie = 4.1M;
            // Software
            eprestatie.Software = SoftwareVersionString(versionNTA8800);

            // Project invoer
            var projectgegevens = new Projectgegevens();
            FillProjectinformation(projectgegevens, building, buildingModel);
            Gebouw gebouw = new Gebouw();
            GebouwInvoer gebouwinvoer = new GebouwInvoer();
            gebouwinvoer.Projectgegevens = projectgegevens;
            gebouw.Invoer = gebouwinvoer;
            eprestatie.Gebouw = gebouw;
            // Add all building certificates, includeing that of the ruimten
            var alleBCRG = new System.Collections.Generic.List<BCRGCertificate>();

            // Must run before FillCertificates, since it collects into alleBCRG the certificates
            // of the building and its ruimten that step 4 then writes out.
            FillBuildingInputData(gebouwinvoer, building, buildingModel, ref alleBCRG);

            GebouwResultaten gebouwresultaten = new GebouwResultaten();
            FillBuildingResults(gebouwresultaten, building);
            gebouw.Resultaten = gebouwresultaten;

            FillSummary(gebouw, building);

            // Fill step 4: certificates
            FillCertificates(eprestatie, building, alleBCRG);

            // Monitoring file
            var eprestatie2 = new Regelgeving.Export.Monitoring80.Energieprestatie();
            // Fills the separate monitoring object, which becomes the outer document of the
            // written file.
            FillMonitoringFile(buildingModel, building, eprestatie2, versionNTA8800);

            FileInfo fileInfo = new FileInfo(fullFilename);
            // Whatever extension the caller passes, the file written is the .xml sibling, so
            // "out.epg" becomes "out.xml"; the existence check below applies to that path.
            string xmlFullFilename = Path.ChangeExtension(fullFilename, ".xml");
            fileInfo = new FileInfo(xmlFullFilename);
            if (fileInfo.Exists)
            {
                if (overwrite)
                {
                    fileInfo.Delete();
                }
                else
                {
                    // With overwrite false, an existing file stops the export before anything is
                    // written.
                    throw new DhException(string.Format("EPG XML export file '{0}' already exists.", fullFilename));
                }
            }

            // Serialize!

            // Serialize EPG to string
            var sEPG = string.Empty;

            XmlSerializer serializer = new XmlSerializer(typeof(Energieprestatie));
            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, eprestatie);

                // The declaration stripped below is the first line of this text; if the text held
                // no "\n", IndexOf would give -1 and Substring(0) would keep everything.
                sEPG = sw.ToString();
            }

            // The result has the encoding set to the result of writing to a StreamWrite with UTTF8encoding whihc we dont't need for this string.
            // we remove the first line 
            sEPG = Environment.NewLine +
                   sEPG.Substring(sEPG.IndexOf("\n") + 1) + Environment.NewLine;

            // assign to property
            const string SURVEY_SOURCE_PLACEHOLDER = "[[REPLACEME_energyprestationExportDataString]]";
            // The EPG text is not assigned here directly because the serializer would escape its
            // markup as character data; a marker is serialized instead and replaced by the raw XML
            // after writing.
            eprestatie2.EPSurvey.SurveySourceData = SURVEY_SOURCE_PLACEHOLDER;
            XmlSerializer serializer2 = new XmlSerializer(typeof(Regelgeving.Export.Monitoring80.Energieprestatie));
            using (StreamWriter fswriter = new StreamWriter(xmlFullFilename))
            {
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // Registers the "tns" prefix for the monitoring schema namespace so the outer
                // elements are written with that prefix.
                namespaces.Add("tns", "http://schemas.ep-online.nl/monitoringbestand");
                serializer2.Serialize(fswriter, eprestatie2, namespaces);
            }

            // Put the two together by replacing the placeholder with the serialized content.

            var xmlContent = File.ReadAllText(xmlFullFilename);
            // The replace works on the whole file text, so the marker must occur nowhere else in
            // the output; the file is then rewritten in place.
            File.WriteAllText(xmlFullFilename, xmlContent.Replace(SURVEY_SOURCE_PLACEHOLDER, sEPG));
        }
    }
}
