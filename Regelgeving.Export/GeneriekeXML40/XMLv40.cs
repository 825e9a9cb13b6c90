/*
 * Writes an energy performance export as one XML file in two stages. A detailed building document
 * (project data, input, results, summary and certificates) is filled in and serialized to a
 * string, and a separate monitoring document is built. The monitoring document is written to disk
 * with a placeholder in its source-data field. That placeholder is then swapped for the detailed
 * XML, so the detailed document sits inside the monitoring file as literal markup.
 */
#nullable enable
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.Support;
using Regelgeving.Support.WB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Regelgeving.Export.GeneriekeXML40
{
    internal static partial class XMLv40
    {
        internal static string GiveModuleName()
        {
            return "Ralvitia NTA 8800";
        }

        internal static string GiveModuleVersion(int Version)
        {
            return "2.0";
        }

        /// <summary>
        /// Joins the module name and version with the word "rekenkern", giving for example
        /// "&lt;module name&gt; rekenkern 2.0".
        /// </summary>
        internal static string SoftwareVersionString(int Version)
        {
            return string.Format("{0} rekenkern {1}", GiveModuleName(), GiveModuleVersion(Version));
        }

        /// <summary>
        /// Returns the name of the enum member, not its numeric value.
        /// </summary>
        internal static string GiveCalculationType()
        {
            return Xml.TypeCalculation.NTA_8800.ToString();
        }

        /// <summary>
        /// Throws DhException if the target .xml file exists and overwrite is false; otherwise any
        /// existing file is deleted and replaced.
        /// </summary>
        internal static void WriteXMLv40(DhGebouwModel.DhGebouwModel buildingModel, string fullFilename, bool overwrite, int versionNTA8800, NTA8800Building building)
        {
            XmlNTA8800.Projectgegevens projectInfo = new XmlNTA8800.Projectgegevens();
            FillProjectinformation(projectInfo, building, buildingModel);

            XmlNTA8800.Energieprestatie energieprestatie = new XmlNTA8800.Energieprestatie();
            energieprestatie.Versie = 4.0m;
            energieprestatie.Software = SoftwareVersionString(versionNTA8800);

            XmlNTA8800.Gebouw gebouw = new XmlNTA8800.Gebouw();
            XmlNTA8800.GebouwInvoer gebouwInput = new XmlNTA8800.GebouwInvoer();
            gebouwInput.Projectgegevens = projectInfo;
            gebouw.Invoer = gebouwInput;
            energieprestatie.Gebouw = gebouw;

            List<BCRGCertificate> certificates = new List<BCRGCertificate>();
            // The certificates list is filled here through ref and read again by FillCertificates,
            // so this call must come first.
            FillBuildingInputData(gebouwInput, building, buildingModel, ref certificates);

            XmlNTA8800.GebouwResultaten gebouwResult = new XmlNTA8800.GebouwResultaten();
            FillBuildingResults(gebouwResult, building);
            gebouw.Resultaten = gebouwResult;

            // By this point gebouw already holds both its input and its results.
            FillSummary(gebouw, building, buildingModel);

            FillCertificates(energieprestatie, building, certificates);

            Xml.Energieprestatie energieprestatieDeelBXML = new Xml.Energieprestatie();
            FillMonitoringFile(buildingModel, building, energieprestatieDeelBXML, versionNTA8800);

            // Opslaan naar bestand
            FileInfo fiEpsurvey = new System.IO.FileInfo(fullFilename);
            // Only the extension is swapped, so the folder part of the path stays as it is.
            string fileXml = Path.ChangeExtension(fullFilename, ".xml");
            string fileEpsurvey = Path.ChangeExtension(fullFilename, ".2.xml");

            fiEpsurvey = new System.IO.FileInfo(fileXml);
            if (fiEpsurvey.Exists)
            {
                if (overwrite) { fiEpsurvey.Delete(); }
                else { throw new DhException(string.Format("EPG XML export file '{0}' already exists.", fullFilename)); }
            }

            // GET XML DeelA
            string energieprestatiePartA_XML = System.String.Empty;
            XmlSerializer serializerASampleData = new XmlSerializer(typeof(XmlNTA8800.Energieprestatie));
            using (StringWriter writer = new StringWriter())
            {
                serializerASampleData.Serialize(writer, energieprestatie);
                energieprestatiePartA_XML = writer.ToString();
            }
            // Drops everything up to the first line break, which is the XML declaration, so the
            // fragment can be embedded. If there is no line break, IndexOf gives -1, +1 gives 0,
            // and the whole string is kept.
            energieprestatiePartA_XML = System.Environment.NewLine + energieprestatiePartA_XML.Substring(energieprestatiePartA_XML.IndexOf("\n") + 1) + System.Environment.NewLine;
            string replacementVariable = "[[REPLACEME_energyprestationExportDataString]]";
            // XmlSerializer escapes angle brackets in string values, so the detailed XML cannot be
            // assigned here directly; a plain marker is stored instead and replaced after writing.
            energieprestatieDeelBXML.EPSurvey.SurveySourceData = replacementVariable;

            XmlSerializer serializer = new XmlSerializer(typeof(Xml.Energieprestatie));
            using (StreamWriter writer = new StreamWriter(fileXml))
            {
                // DefaultNamespace="http://schemas.ep-online.nl/monitoringbestand" encoding="utf-8"
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Binds the monitoring namespace to the prefix "tns" in the written document.
                ns.Add("tns", "http://schemas.ep-online.nl/monitoringbestand");
                serializer.Serialize(writer, energieprestatieDeelBXML, ns);
            }

            // Ugly replacement of variable
            string fileContents = File.ReadAllText(fileXml);
            // Reads the whole file back and replaces every occurrence of the marker with the
            // unescaped detailed XML.
            File.WriteAllText(fileXml, fileContents.Replace(replacementVariable, energieprestatiePartA_XML));
        }
    }
}
