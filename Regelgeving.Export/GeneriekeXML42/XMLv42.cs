using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Regelgeving.Export.Monitoring90;

namespace Regelgeving.Export.GeneriekeXML42
{
    static partial class XMLv42
    {
        #region Constants

        /// <summary>
        /// GiveModuleName routine
        /// </summary>
        internal static String GiveModuleName()
        {
            return "Smart Twin NTA 8800";
        }

        /// <summary>
        /// GiveModuleVersion routine
        /// </summary>
        internal static String GiveModuleVersion(Int32 Version)
        {
            // Calculation versions 3 and 2 map to module versions 4.0 and 3.0; any other value,
            // including 1, gives 2.0.
            if (Version == 3) return "4.0";
            if (Version == 2) return "3.0";
            return "2.0";
        }

        /// <summary>
        /// The software version of this export (and the calculation module used)
        /// </summary>
        internal static String SoftwareVersionString(Int32 Version)
        {
            // For example, version 3 gives "Smart Twin NTA 8800 rekenkern 4.0".
            return String.Format("{0} rekenkern {1}", GiveModuleName(), GiveModuleVersion(Version));
        }

        /// <summary>
        /// The convertor Between The NTA8800 version and the Monitoring90 enum , what go to the monitoring90 file
        /// </summary>
        internal static Monitoring90.TypeCalculation GiveCalculationType(int version) {
          // Version 1 maps to the original NTA 8800 type and 2 to the 2022 revision; 3 and any
          // unknown value fall back to the 2023 revision.
          switch (version) {
            case 1:
              return Monitoring90.TypeCalculation.NTA_8800;
            case 2:
              return Monitoring90.TypeCalculation.NTA_88002022;
            case 3:
            default:
              return Monitoring90.TypeCalculation.NTA_88002023;
          }
        }
        #endregion Constants

        /// <summary>
        /// WriteXMLv42 routine
        /// </summary>
        internal static void WriteXMLv42(DhGebouwModel.DhGebouwModel buildingModel, string fullFilename, bool overwrite, int versionNTA8800 ,Regelgeving.NTA8800Data.NTA8800Building building)
        {
            // Create the result dataset (Create an Energieprestatie-item)
            var energieprestatie = new Energieprestatie();
            // Decimal(42, 0, 0, false, 1) is 42 with scale 1, which gives 4.2.
            energieprestatie.Versie = new Decimal(42, 0, 0, false, 1); // Version 4.2
            energieprestatie.Software = SoftwareVersionString(versionNTA8800);

            // Fill projectinformation
            var projectgegevens = new Projectgegevens();
            FillProjectinformation(projectgegevens, building, buildingModel);

            // Create a Gebouw-item
            var gebouw = new Gebouw();

            // Create a GebouwInvoer-item
            var gebouwInvoer = new GebouwInvoer();
            // The project data is linked before the input data is filled, so the fill routines
            // receive the input with its project data already attached.
            gebouwInvoer.Projectgegevens = projectgegevens;

            // Link the GebouwInvoer-item to the Gebouw-item
            gebouw.Invoer = gebouwInvoer;

            // Link the Gebouw-item to the Energieprestatie-item
            energieprestatie.Gebouw = gebouw;

            // Fill a list of all certificates
            List<BCRGCertificate> certificates = new List<BCRGCertificate>();

            // Fill building inputdata
            FillBuildingInputData(gebouwInvoer, building, buildingModel, ref certificates);

            // Create the required results dataset
            var gebouwResultaten = new GebouwResultaten();

            // Fill Results
            FillBuildingResults(gebouwResultaten, building);

            // Assign the results to the gebouw-item
            gebouw.Resultaten = gebouwResultaten;

            // Fill summary (which is not needed per se, but has to be filled by the standard)
            FillSummary(gebouw, building);

            // Fill certificates()BCRG)
            FillCertificates(energieprestatie, building, certificates);

            //
            // Now separately create a monitoring file
            //
            var energieprestatieMonitoringData = new Regelgeving.Export.Monitoring90.Energieprestatie();

            // Fill the monitoring file
            FillMonitoringFile(buildingModel, building, energieprestatieMonitoringData, versionNTA8800);

            // Write to xml file
            var fullXMLMEFilename = Path.ChangeExtension(fullFilename, ".xml");
            // This name is derived but never written; only the .xml file is produced.
            var fullXMLFilename = Path.ChangeExtension(fullFilename, ".2.xml");

            // Check whether the export file already exists
            var xmlFileInfo = new FileInfo(fullXMLMEFilename);
            // Only the .xml monitoring file is checked. Without overwrite the export stops before
            // anything is serialized, so an existing file is left as it is.
            if (xmlFileInfo.Exists)
            {
                if (overwrite)
                {
                    // The file is deleted before it is rewritten, so if serialization then fails,
                    // no export file remains at all.
                    xmlFileInfo.Delete();
                }
                else
                {
                    throw new LorsaLin.DhException(string.Format("EPG XML export file '{0}' already exists.", fullXMLMEFilename));
                }
            }

            // Serialize the epg results files
            string xmlEPString=string.Empty;
            var serializerEnergieprestatie = new XmlSerializer(typeof(Energieprestatie));
            using (var writer=new StringWriter())
            {
                serializerEnergieprestatie.Serialize(writer, energieprestatie);
                xmlEPString = writer.ToString();
            }

            // Replace start with a '\n' (there seems to be a bug in the   Serializer outputting a space at the start of the string
            xmlEPString = Environment.NewLine + xmlEPString.Substring(xmlEPString.IndexOf("\n")+1) + Environment.NewLine;

            // Replace
            string replacement = @"[[REPLACEME_energyprestationExportDataString]]";
            // A unique placeholder is serialized here so the full energy performance document can
            // be swapped in afterwards; the token must not occur anywhere else in the monitoring
            // output.
            energieprestatieMonitoringData.EPSurvey.SurveySourceData = replacement;

            var serializerEnergyprestationMonitoringData= new XmlSerializer(typeof(Regelgeving.Export.Monitoring90.Energieprestatie));
            using (var streamWriter = new StreamWriter(fullXMLMEFilename))
            {
                var xmlns = new XmlSerializerNamespaces();
                // The "tns" prefix is registered so the monitoring elements are written with that
                // namespace prefix.
                xmlns.Add("tns", "http://schemas.ep-online.nl/monitoringbestand");
                serializerEnergyprestationMonitoringData.Serialize(streamWriter, energieprestatieMonitoringData,xmlns);
            }
            //
            // Do a full string rplacement of the string, avoiding encoding issues. This is the workaround that still conforms the xsd. unfortunately
            //
            var xmlFull= File.ReadAllText(fullXMLMEFilename);
            // The energy performance XML is inserted as raw text in place of the placeholder, so
            // it is not escaped as element content the way serializing the string directly would
            // escape it.
            File.WriteAllText(fullXMLMEFilename, xmlFull.Replace(replacement, xmlEPString));
        }
    }

}
