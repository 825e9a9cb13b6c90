/*
 * Runs the EPG energy-performance calculation on a building model and writes the results to an XML
 * file. Both entry points first calculate obstructions and overhangs on the model, then run the
 * NEN 7120 calculation and read its results. The Vul helpers then fill an Energieprestatie object,
 * and VulGebouwInvoer collects the indices of the equivalence declarations it uses, which become
 * the Kwaliteitsverklaringen list. SchrijfEPCheckXML serializes that object directly. SchrijfXML
 * adds a simplified-label block and software-specific elements, then wraps everything in an EPC
 * document with metadata, location, building and survey data. Along the way the static mCSJ_code
 * is reset and extended, and GeefCSJCode exposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Regelgeving.NEN7120.Xml;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        static System.Version GeefAppVersie()
        {
            return  new System.Version("2024.2.0.2");
        }

        static string GeefModuleNaam()
        {
            return "Toetsingsmodule 4: EPG-WB";
        }

        static string GeefModuleVersie()
        {
            return "6.1.1";
        }

        /// <summary>
        /// Joins the module name and version with the word versie, giving "Toetsingsmodule 4:
        /// EPG-WB versie 6.1.1". SchrijfEPCheckXML uses this combined text as Software. SchrijfXML
        /// uses only the bare name there and puts the version separately in the EPC tooling block.
        /// </summary>
        static string SoftwareVersieString()
        {
            return $"{GeefModuleNaam()} versie {GeefModuleVersie()}";
        }

        static string GeefBerekeningType()
        {
            return "NV_2014_add_1";
        }

        /// <summary>
        /// Returns the static mCSJ_code, so there is one value for the whole process. VulInvoerVE
        /// clears it and VulInstallatieKenmerken appends the _H.._T.._L.._Z.._P.. suffix. It
        /// therefore reflects the most recent SchrijfXML call, and a later export replaces it.
        /// SchrijfEPCheckXML does not reach VulInvoerVE and leaves it unchanged.
        /// </summary>
        public static string GeefCSJCode()
        {
            return mCSJ_code;
        }

        /// <summary>
        /// Convenience overload that builds a fresh RegelgevingProjectGegevens from the model's own
        /// project data and delegates to the full overload. That overload passes the same object to
        /// VulProjectgegevens a second time.
        /// </summary>
        public static bool SchrijfEPCheckXML(DhGebouwModel.DhGebouwModelInfo GebouwModelProjectGegevens, string volledigeBestandsNaam, bool overwrite = true)
        {
            Regelgeving.RegelgevingProjectGegevens projectGegevensRapport = new Regelgeving.RegelgevingProjectGegevens();
            VulProjectgegevens(projectGegevensRapport, GebouwModelProjectGegevens.ProjectGegevens);

            return SchrijfEPCheckXML(GebouwModelProjectGegevens, projectGegevensRapport, volledigeBestandsNaam, overwrite);
        }


        /// <summary>
        /// Returns false at once for a null or empty file name, before any calculation runs.
        /// Otherwise it returns true after writing, or throws, for example when the target file
        /// exists and overwrite is false.
        /// </summary>
        public static bool SchrijfEPCheckXML(DhGebouwModel.DhGebouwModelInfo GebouwModelProject, Regelgeving.RegelgevingProjectGegevens ProjectGegevens, string volledigeBestandsNaam, bool overwrite = true)
        {
            if (string.IsNullOrEmpty(volledigeBestandsNaam))
            {
                return false;
            }

            {
                // The RegelgevingBerekeningen object is discarded after this call, so its effect
                // can only last through the GebouwModel it was given. It runs before the NEN 7120
                // calculation below receives that same model object.
                Regelgeving.RegelgevingBerekeningen berekeningenAlgemeen = new Regelgeving.RegelgevingBerekeningen();
                berekeningenAlgemeen.Gebouwmodel = GebouwModelProject.GebouwModel;
                berekeningenAlgemeen.BerekenAlleBelemmeringenEnOverstekken();
            }

            bool epgUitgebreid = GebouwModelProject.EpgUitgebreid;
            bool isBuitenmaten = GebouwModelProject.Buitenmaten;

            Regelgeving.Rapportage.RegelgevingRapport rapport = null;

            //-- EPG

            Regelgeving.RegelgevingValidatie validatie;
            // The standard flags and version numbers are assigned before VoldoetEPC so that the
            // run uses them. The null rapport means no report object is passed into the
            // calculation.
            Regelgeving.NEN7120.Berekening berekeningNieuweVersieNEN7120 = new Regelgeving.NEN7120.Berekening();
            berekeningNieuweVersieNEN7120.Gebouwmodel = GebouwModelProject.GebouwModel;
            berekeningNieuweVersieNEN7120.NEN1068_2012 = true;
            berekeningNieuweVersieNEN7120.Versie7120 = 1;
            berekeningNieuweVersieNEN7120.Versie8088 = 1;
            berekeningNieuweVersieNEN7120.VoldoetEPC(epgUitgebreid, rapport, out validatie);

            // Both result objects are read only after VoldoetEPC has run. VerzamelGegevensRapport
            // supplies the building-level data (resultaatEPG), and Resultaten supplies the
            // EPGResultaat (resultaatEPCI) that most Vul helpers and the result block read.
            Regelgeving.NEN7120Data.EPGResultaatGebouw resultaatEPG = berekeningNieuweVersieNEN7120.VerzamelGegevensRapport();
            Regelgeving.NEN7120Data.EPGResultaat resultaatEPCI = berekeningNieuweVersieNEN7120.Resultaten;

            // The ProjectGegevens object the caller passed in goes through VulProjectgegevens
            // again here, with the model's project data, before any of its fields are copied into
            // the export.
            VulProjectgegevens(ProjectGegevens, GebouwModelProject.ProjectGegevens);

            Energieprestatie energieprestatieExportData = new Energieprestatie();

            // This export writes the combined name-and-version string as Software and reserves
            // exactly one Items slot, for the Gebouw. SchrijfXML reserves a second slot for the
            // simplified label.
            energieprestatieExportData.Versie = 3.1m;
            energieprestatieExportData.Software = SoftwareVersieString();
            energieprestatieExportData.Items = new object[1];

            // Filled by VulGebouwInvoer through the ref parameter. Each entry is an index into
            // ProjectGegevens.Gelijkwaardigheidsverklaringen and is turned into a
            // Kwaliteitsverklaring further down.
            List<int> QvIndices = new List<int>();
            { // Gebouw 
                Gebouw gebouw = new Gebouw();
                energieprestatieExportData.Items[0] = gebouw;
                gebouw.BronGebouwgegevens = BronGebouwgevensEnumeration.gebruik_ingevoerde_gegevens;
                {
                    GebouwInvoer gebouwInvoer = new GebouwInvoer();
                    gebouw.Invoer = gebouwInvoer;

                    // VulGebouwInvoer must run before the Kwaliteitsverklaringen loop below,
                    // because it is the only code here that adds entries to QvIndices.
                    VulGebouwInvoer(gebouwInvoer, berekeningNieuweVersieNEN7120.Rekenzones, resultaatEPCI, ProjectGegevens, ref QvIndices);
                    VulBouwkundig(gebouwInvoer, berekeningNieuweVersieNEN7120.Rekenzones, ProjectGegevens, resultaatEPG, resultaatEPCI);
                }
                GebouwResultaten gebouwResultaten = new GebouwResultaten();
                gebouw.Resultaten = gebouwResultaten;
                // The EPCheck export passes true as the last argument of VulGebouwResultaten,
                // where SchrijfXML passes false. This is the only difference between the two
                // Gebouw blocks.
                VulGebouwResultaten(gebouwResultaten, resultaatEPCI, true);
            }

            if (QvIndices.Count >= 0)
            {
                // One declaration is created per collected index, in collection order. For
                // example, QvIndices [2, 0] gives two entries with id "2" and "0", carrying the
                // document number and title of declarations 2 and 0. An empty list still produces
                // a zero-length array rather than null.
                energieprestatieExportData.Kwaliteitsverklaringen = new KwaliteitsverklaringenKwaliteitsverklaring[QvIndices.Count];

                for (int i = 0; i < QvIndices.Count; ++i)
                {
                    energieprestatieExportData.Kwaliteitsverklaringen[i] = new KwaliteitsverklaringenKwaliteitsverklaring();
                    energieprestatieExportData.Kwaliteitsverklaringen[i].id = QvIndices[i].ToString();
                    energieprestatieExportData.Kwaliteitsverklaringen[i].Documentnummer = ProjectGegevens.Gelijkwaardigheidsverklaringen[QvIndices[i]].Documentnummer;
                    energieprestatieExportData.Kwaliteitsverklaringen[i].Titel = ProjectGegevens.Gelijkwaardigheidsverklaringen[QvIndices[i]].Titel;

                    // With the Specified flag false, XmlSerializer leaves the GeldigTot value out
                    // of the output.
                    energieprestatieExportData.Kwaliteitsverklaringen[i].GeldigTotSpecified = false;

                    // Waardes is set to an empty array rather than left null, so every declaration
                    // carries no values.
                    energieprestatieExportData.Kwaliteitsverklaringen[i].Waardes = new KwaliteitsverklaringenKwaliteitsverklaringWaarde[0];
                }
            }

            System.IO.FileInfo bestandsInfo = new System.IO.FileInfo(volledigeBestandsNaam);
            // Changes only the trailing extension to force an .xml extension. A name without an
            // extension gets .xml appended.
            string volledigeBestandsNaamZonderExtensie = System.IO.Path.ChangeExtension(volledigeBestandsNaam, ".xml");
            bestandsInfo = new System.IO.FileInfo(volledigeBestandsNaamZonderExtensie);
            // The check is on the path after the extension change, so an existing file with the
            // .xml name is deleted when overwrite is true. When overwrite is false, the
            // DhException stops the export before anything is written.
            if (bestandsInfo.Exists)
            {
                if (overwrite)
                {
                    bestandsInfo.Delete();
                }
                else
                {
                    throw new LorsaLin.DhException(string.Format("EPG Xml export bestand '{0}' bestaat al.", volledigeBestandsNaam));
                }
            }

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Energieprestatie));

            // StreamWriter creates the file and writes UTF-8 by default. If serialization throws,
            // any old file has already been deleted and the new one may be incomplete.
            using (var streamWriter = new System.IO.StreamWriter(volledigeBestandsNaamZonderExtensie))
            {
                serializer.Serialize(streamWriter, energieprestatieExportData);
            }

            return true;
        }

        /// <summary>
        /// Same pattern as the EPCheck overload: it fills a fresh RegelgevingProjectGegevens from
        /// the model and delegates. The full overload writes an EPC document instead of a bare
        /// Energieprestatie.
        /// </summary>
        public static bool SchrijfXML(DhGebouwModel.DhGebouwModelInfo GebouwModelProjectGegevens, string volledigeBestandsNaam, bool overwrite = true)
        {
            Regelgeving.RegelgevingProjectGegevens projectGegevensRapport = new Regelgeving.RegelgevingProjectGegevens();
            VulProjectgegevens(projectGegevensRapport, GebouwModelProjectGegevens.ProjectGegevens);

            return SchrijfXML(GebouwModelProjectGegevens, projectGegevensRapport, volledigeBestandsNaam, overwrite);
        }

        /// <summary>
        /// Writes the full EPC document with the simplified label embedded. It returns false for a
        /// null or empty file name, true after writing, and throws when the file exists and
        /// overwrite is false.
        /// </summary>
        public static bool SchrijfXML(DhGebouwModel.DhGebouwModelInfo GebouwModelProject, Regelgeving.RegelgevingProjectGegevens ProjectGegevens, string volledigeBestandsNaam, bool overwrite = true)
        {
            if (string.IsNullOrEmpty(volledigeBestandsNaam))
            {
                return false;
            }

            {
                Regelgeving.RegelgevingBerekeningen berekeningenAlgemeen = new Regelgeving.RegelgevingBerekeningen();
                berekeningenAlgemeen.Gebouwmodel = GebouwModelProject.GebouwModel;
                berekeningenAlgemeen.BerekenAlleBelemmeringenEnOverstekken();
            }

            bool epgUitgebreid = GebouwModelProject.EpgUitgebreid;
            bool isBuitenmaten = GebouwModelProject.Buitenmaten;

            Regelgeving.Rapportage.RegelgevingRapport rapport = null;

            Regelgeving.RegelgevingValidatie validatie;

            //-- EPG

            Regelgeving.NEN7120.Berekening berekeningNieuweVersieNEN7120 = new Regelgeving.NEN7120.Berekening();
            berekeningNieuweVersieNEN7120.Gebouwmodel = GebouwModelProject.GebouwModel;
            berekeningNieuweVersieNEN7120.NEN1068_2012 = true;
            berekeningNieuweVersieNEN7120.Versie7120 = 1;
            berekeningNieuweVersieNEN7120.Versie8088 = 1;
            // This export calls BerekenEnergieIndex with the Buitenmaten setting and a fixed
            // false, where the EPCheck export calls VoldoetEPC. The result objects below are read
            // only after this run.
            berekeningNieuweVersieNEN7120.BerekenEnergieIndex(epgUitgebreid, isBuitenmaten, false, rapport, out validatie);

            Regelgeving.NEN7120Data.EPGResultaatGebouw resultaatEPG = berekeningNieuweVersieNEN7120.VerzamelGegevensRapport();
            Regelgeving.NEN7120Data.EPGResultaat resultaatEPCI = berekeningNieuweVersieNEN7120.Resultaten;

            VulProjectgegevens(ProjectGegevens, GebouwModelProject.ProjectGegevens);

            Energieprestatie energieprestatieExportData = new Energieprestatie();

            energieprestatieExportData.Versie = 3.1m;
            // Only the module name goes into Software here. The module version is written to the
            // EPC tooling element instead.
            energieprestatieExportData.Software = GeefModuleNaam();
            // Slot 0 holds the Gebouw and slot 1 the Vereenvoudigd_Label, so the array must have
            // room for both.
            energieprestatieExportData.Items = new object[2];

            List<int> QvIndices = new List<int>();
            { // Gebouw 
                Gebouw gebouw = new Gebouw();
                energieprestatieExportData.Items[0] = gebouw;
                gebouw.BronGebouwgegevens = BronGebouwgevensEnumeration.gebruik_ingevoerde_gegevens;
                {
                    GebouwInvoer gebouwInvoer = new GebouwInvoer();
                    gebouw.Invoer = gebouwInvoer;

                    VulGebouwInvoer(gebouwInvoer, berekeningNieuweVersieNEN7120.Rekenzones, resultaatEPCI, ProjectGegevens, ref QvIndices);
                    VulBouwkundig(gebouwInvoer, berekeningNieuweVersieNEN7120.Rekenzones, ProjectGegevens, resultaatEPG, resultaatEPCI);
                }
                GebouwResultaten gebouwResultaten = new GebouwResultaten();
                gebouw.Resultaten = gebouwResultaten;
                VulGebouwResultaten(gebouwResultaten, resultaatEPCI, false);
            }

            // Vereenvoudigd_Label
            {
                Vereenvoudigd_Label VE_Label = new Vereenvoudigd_Label();
                energieprestatieExportData.Items[1] = VE_Label;
                {
                    Vereenvoudigd_LabelNAW VE_Label_NAW = new Vereenvoudigd_LabelNAW();
                    // The NAW block is filled from ProjectGegevens alone, after the
                    // VulProjectgegevens call above.
                    VulNawGegevens(VE_Label_NAW, ProjectGegevens);
                    VE_Label.NAW = VE_Label_NAW;
                }
                {
                    Vereenvoudigd_LabelInvoer VE_Label_Invoer = new Vereenvoudigd_LabelInvoer();
                    // VulInvoerVE clears mCSJ_code before filling the label input, so after this
                    // call GeefCSJCode reflects this export only.
                    VulInvoerVE(VE_Label_Invoer, berekeningNieuweVersieNEN7120.Rekenzones, ProjectGegevens, resultaatEPG, resultaatEPCI);
                    VE_Label.Invoer = VE_Label_Invoer;
                }
            }

            // Receives resultaatEPCI, the EPGResultaat, in the parameter that VulSoftwareSpecifiek
            // calls resultaatEPG. It reads the heating and tap-water systems from that object.
            VulSoftwareSpecifiek(energieprestatieExportData, ProjectGegevens, resultaatEPCI);

            if (QvIndices.Count >= 0)
            {
                energieprestatieExportData.Kwaliteitsverklaringen = new KwaliteitsverklaringenKwaliteitsverklaring[QvIndices.Count];

                for (int i = 0; i < QvIndices.Count; ++i)
                {
                    energieprestatieExportData.Kwaliteitsverklaringen[i] = new KwaliteitsverklaringenKwaliteitsverklaring();
                    energieprestatieExportData.Kwaliteitsverklaringen[i].id = QvIndices[i].ToString();
                    energieprestatieExportData.Kwaliteitsverklaringen[i].Documentnummer = ProjectGegevens.Gelijkwaardigheidsverklaringen[QvIndices[i]].Documentnummer;
                    energieprestatieExportData.Kwaliteitsverklaringen[i].Titel = ProjectGegevens.Gelijkwaardigheidsverklaringen[QvIndices[i]].Titel;

                    energieprestatieExportData.Kwaliteitsverklaringen[i].GeldigTotSpecified = false;

                    energieprestatieExportData.Kwaliteitsverklaringen[i].Waardes = new KwaliteitsverklaringenKwaliteitsverklaringWaarde[0];
                }
            }

            System.IO.FileInfo bestandsInfo = new System.IO.FileInfo(volledigeBestandsNaam);
            string volledigeBestandsNaamZonderExtensie = System.IO.Path.ChangeExtension(volledigeBestandsNaam, ".xml");
            bestandsInfo = new System.IO.FileInfo(volledigeBestandsNaamZonderExtensie);
            if (bestandsInfo.Exists)
            {
                if (overwrite)
                {
                    bestandsInfo.Delete();
                }
                else
                {
                    throw new LorsaLin.DhException(string.Format("EPG Xml export bestand '{0}' bestaat al.", volledigeBestandsNaam));
                }
            }

            // The Energieprestatie built above is not written on its own. It is hung under
            // EPCSurvey.SurveySourceData further down, and this EPC object is the root that gets
            // serialized.
            Regelgeving.Energie.Xml.EPC myEPC = new Regelgeving.Energie.Xml.EPC();
            {
                {
                    Regelgeving.Energie.Xml.EPCEPCMeta epcMeta = new Regelgeving.Energie.Xml.EPCEPCMeta();
                    myEPC.EPCMeta = epcMeta;

                    Regelgeving.Energie.Xml.EPCEPCMetaTooling tooling = new Regelgeving.Energie.Xml.EPCEPCMetaTooling();
                    epcMeta.Tooling = tooling;
                    // Vendor key and version id come from the same fixed helpers as the Software
                    // strings, so changing the module name or version changes both places.
                    tooling.VendorSoftwareKey = GeefModuleNaam();
                    tooling.VendorSoftwareVersionId = GeefModuleVersie();
                }

                {
                    Regelgeving.Energie.Xml.EPCEPCObject epcObject = new Regelgeving.Energie.Xml.EPCEPCObject();
                    myEPC.EPCObject = epcObject;

                    Regelgeving.Energie.Xml.EPCEPCObjectMainBuilding epcObjectMainBuilding = new Regelgeving.Energie.Xml.EPCEPCObjectMainBuilding();
                    epcObject.MainBuilding = epcObjectMainBuilding;

                    // The building class and the dwelling count ("1") are fixed values, whatever
                    // the model contains.
                    epcObjectMainBuilding.MainBuildingClass = Regelgeving.Energie.Xml.BuildingClass.meergezins;

                    {
                        Regelgeving.Energie.Xml.ObjectLocationType objectLocationType = new Regelgeving.Energie.Xml.ObjectLocationType();
                        epcObjectMainBuilding.ObjectLocation = objectLocationType;

                        // Location of the main building comes from ProjectGegevens.GebouwGegevens.
                        // The reference buildings below use the same two helpers with their own
                        // data.
                        VulGebouwLocatie(ProjectGegevens.GebouwGegevens, objectLocationType);
                    }

                    {
                        Regelgeving.Energie.Xml.ObjectInformationType objectInformationType = new Regelgeving.Energie.Xml.ObjectInformationType();
                        epcObjectMainBuilding.ObjectInformation = objectInformationType;

                        VulGebouwType(ProjectGegevens.GebouwGegevens.GebouwType, objectInformationType);
                        VulGebouwSubType(ProjectGegevens.GebouwGegevens.GebouwSubtype, objectInformationType);
                        VulGebouwInformatie(resultaatEPG, ProjectGegevens.GebouwGegevens.Bouwjaar, ProjectGegevens.GebouwGegevens.Eigendomssituatie, resultaatEPCI, objectInformationType);
                    }

                    epcObjectMainBuilding.NumberOfDwellings = "1";

                    // Referentie gebouwen
                    int cnt = ProjectGegevens.VergelijkbareGebouwen.Count;
                    // With no comparable buildings, ReferenceBuildingList stays null, and
                    // XmlSerializer then writes no element for it. Otherwise there is one entry
                    // per VergelijkbareGebouwen item, in list order.
                    if (cnt > 0)
                    {
                        epcObject.ReferenceBuildingList = new Regelgeving.Energie.Xml.EPCEPCObjectReferenceBuilding[cnt];
                        for (int i = 0; i < cnt; ++i)
                        {
                            epcObject.ReferenceBuildingList[i] = new Regelgeving.Energie.Xml.EPCEPCObjectReferenceBuilding();
                            Regelgeving.Energie.Xml.ObjectLocationType objectLocationType = new Regelgeving.Energie.Xml.ObjectLocationType();
                            epcObject.ReferenceBuildingList[i].ObjectLocation = objectLocationType;
                            VulGebouwLocatie(ProjectGegevens.VergelijkbareGebouwen[i], objectLocationType);

                            Regelgeving.Energie.Xml.ObjectInformationType objectInformationType = new Regelgeving.Energie.Xml.ObjectInformationType();
                            epcObject.ReferenceBuildingList[i].ObjectInformation = objectInformationType;
                            VulGebouwType(ProjectGegevens.VergelijkbareGebouwen[i].GebouwType, objectInformationType);
                            VulGebouwSubType(ProjectGegevens.VergelijkbareGebouwen[i].GebouwSubtype, objectInformationType);
                            // Each reference building uses its own type, subtype, construction
                            // year and ownership. It still receives the same resultaatEPG and
                            // resultaatEPCI as the main building.
                            VulGebouwInformatie(resultaatEPG, ProjectGegevens.VergelijkbareGebouwen[i].Bouwjaar, ProjectGegevens.VergelijkbareGebouwen[i].Eigendomssituatie, resultaatEPCI, objectInformationType);

                        }
                    }
                }

                {
                    Regelgeving.Energie.Xml.EPCEPCSurvey epcSurvey = new Regelgeving.Energie.Xml.EPCEPCSurvey();
                    myEPC.EPCSurvey = epcSurvey;
                    {
                        Regelgeving.Energie.Xml.EPCEPCSurveySummary epcSurveySummary = new Regelgeving.Energie.Xml.EPCEPCSurveySummary();
                        epcSurvey.Summary = epcSurveySummary;

                        VulOpnameSamenvatting(ProjectGegevens, resultaatEPCI, epcSurveySummary);
                    }
                    {
                        Regelgeving.Energie.Xml.EPCEPCSurveyEnergyConsumption epcEnergyConsumption = new Regelgeving.Energie.Xml.EPCEPCSurveyEnergyConsumption();
                        epcSurvey.EnergyConsumption = epcEnergyConsumption;

                        VulEnergieVerbruik(GebouwModelProject.GebouwModel, resultaatEPCI, epcEnergyConsumption);
                    }

                    {
                        Regelgeving.Energie.Xml.EPCEPCSurveySurveySources epcSurveySources = new Regelgeving.Energie.Xml.EPCEPCSurveySurveySources();
                        epcSurvey.SurveySources = epcSurveySources;

                        // Each survey-source flag maps true to ja and false to nee. EPCCalculation
                        // is always nee, whatever the project data says.
                        epcSurveySources.BuildingBluePrint = ProjectGegevens.OpnameObvBouwtekening ? Regelgeving.Energie.Xml.EpbdYesNo.ja : Regelgeving.Energie.Xml.EpbdYesNo.nee;
                        epcSurveySources.BuildingObservation = ProjectGegevens.OpnameObvObservatie ? Regelgeving.Energie.Xml.EpbdYesNo.ja : Regelgeving.Energie.Xml.EpbdYesNo.nee;
                        epcSurveySources.ClientInformation = ProjectGegevens.OpnameObvInfoEigenaar ? Regelgeving.Energie.Xml.EpbdYesNo.ja : Regelgeving.Energie.Xml.EpbdYesNo.nee;
                        epcSurveySources.EPCCalculation = Regelgeving.Energie.Xml.EpbdYesNo.nee;
                    }
                    epcSurvey.SurveySourceData = new Regelgeving.Energie.Xml.EPCEPCSurveySourceData();
                    // The complete Energieprestatie, including Items, SoftwareSpecifiek and
                    // Kwaliteitsverklaringen, is nested here. It must be fully filled before
                    // serialization below.
                    epcSurvey.SurveySourceData.Energieprestatie = energieprestatieExportData;
                }

                // Energieprestatie is passed as an extra type so that the serializer can handle
                // the Energieprestatie object placed under SurveySourceData. The root element is
                // EPC.
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Regelgeving.Energie.Xml.EPC), new[] { typeof(Energieprestatie)});

                using (var streamWriter = new System.IO.StreamWriter(volledigeBestandsNaamZonderExtensie))
                {
                    serializer.Serialize(streamWriter, myEPC);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one SoftwareSpecifiek block with three free-form XML elements: an export version,
        /// general survey data, and per-system heating and tap-water details. Each element is
        /// created through XmlDocument and placed in the Any array, which XmlSerializer writes out
        /// as is.
        /// </summary>
        static void VulSoftwareSpecifiek(Energieprestatie energieprestatieExportData, Regelgeving.RegelgevingProjectGegevens ProjectGegevens, Regelgeving.NEN7120Data.EPGResultaat resultaatEPG)
        {
            XmlDocument doc = new XmlDocument();

            energieprestatieExportData.SoftwareSpecifiek = new EnergieprestatieSoftwareSpecifiek[1];
            energieprestatieExportData.SoftwareSpecifiek[0] = new EnergieprestatieSoftwareSpecifiek();
            energieprestatieExportData.SoftwareSpecifiek[0].software = "SelreTo";

            // The Any array has exactly three slots: 0 holds ExportVersie, 1 holds Algemeen, and 2
            // holds Installaties. Adding an element means enlarging this array.
            energieprestatieExportData.SoftwareSpecifiek[0].Any = new System.Xml.XmlElement[3];

            {
                System.Xml.XmlElement exportVersie = doc.CreateElement("ExportVersie", "");
                exportVersie.InnerText = "1.0.1";
                energieprestatieExportData.SoftwareSpecifiek[0].Any[0] = exportVersie;
            }

            // xdoc is the owner document of an element created by doc, so it is the same document.
            // Child nodes must come from the same document as the parent, or AppendChild throws.
            XmlDocument xdoc = energieprestatieExportData.SoftwareSpecifiek[0].Any[0].OwnerDocument;

            System.Xml.XmlElement opnamen = doc.CreateElement("Algemeen", "");
            energieprestatieExportData.SoftwareSpecifiek[0].Any[1] = opnamen;

            System.Xml.XmlNode opnamedatum = xdoc.CreateNode(XmlNodeType.Element, "Opnamedatum", "");
            // Both dates are written as eight digits in year, month, day order with no separators.
            opnamedatum.InnerText = ProjectGegevens.Opnamedatum.ToString("yyyyMMdd");
            opnamen.AppendChild(opnamedatum);

            System.Xml.XmlNode opnemer = xdoc.CreateNode(XmlNodeType.Element, "Opnemer", "");
            opnemer.InnerText = ProjectGegevens.Opnemer;
            opnamen.AppendChild(opnemer);

            System.Xml.XmlNode afmelddatum = xdoc.CreateNode(XmlNodeType.Element, "Afmelddatum", "");
            afmelddatum.InnerText = ProjectGegevens.Afmelddatum.ToString("yyyyMMdd");
            opnamen.AppendChild(afmelddatum);

            System.Xml.XmlNode afmeldnummer = xdoc.CreateNode(XmlNodeType.Element, "Afmeldnummer", "");
            afmeldnummer.InnerText = ProjectGegevens.Afmeldnummer;
            opnamen.AppendChild(afmeldnummer);


            // Verwarming en tapwater systemen
            {
                System.Xml.XmlElement systemen = doc.CreateElement("Installaties", "");
                energieprestatieExportData.SoftwareSpecifiek[0].Any[2] = systemen;

                // Verwarming
                for (int i = 0; i < resultaatEPG.Verwarming.Systemen.Count(); ++i)
                {
                    // One Verwarmingsysteem element is added per heating system, and its id
                    // attribute holds the system's Index.
                    Regelgeving.NEN7120Data.EPGResultaatVerwarmingSysteem verwarmingSysteem = resultaatEPG.Verwarming.Systemen[i];

                    System.Xml.XmlNode installatie = xdoc.CreateNode(XmlNodeType.Element, "Verwarmingsysteem", "");
                    System.Xml.XmlAttribute att = xdoc.CreateAttribute("id");
                    att.Value = verwarmingSysteem.Index.ToString();
                    installatie.Attributes.Append(att);
                    systemen.AppendChild(installatie);

                    // AfgifteGeregeld is Ja when at least one emission system has
                    // IndividueleRegeling set. A system without emission systems gives Nee.
                    bool geregeld = false;
                    foreach (Regelgeving.NEN7120Data.EPGResultaatVerwarmingAfgifte afgiftesysteem in verwarmingSysteem.Afgiftesystemen)
                    {
                        geregeld |= afgiftesysteem.IndividueleRegeling;
                    }

                    System.Xml.XmlNode gr = xdoc.CreateNode(XmlNodeType.Element, "AfgifteGeregeld", "");
                    gr.InnerText = geregeld ? "Ja" : "Nee";
                    installatie.AppendChild(gr);

                    // The two VerdelerVerzamelaar elements are written only when the system has
                    // exactly one distribution system. With none, or with several, both elements
                    // are left out for that heating system.
                    if (verwarmingSysteem.Distributiesystemen.Count == 1)
                    {
                        Regelgeving.NEN7120Data.EPGResultaatVerwarmingDistributie distributieSysteem = verwarmingSysteem.Distributiesystemen[0];

                        // Verdeler/verzamelaar.
                        string sysNaamLC = distributieSysteem.Naam.ToLower();
                        string sysUitvoeringLC = distributieSysteem.Uitvoering.ToLower();
                        // NOTE: distri is uitvoering ('Stoomverwarming / Warmwater (hoge tem.) [90 / 70 °C]' etc.), sys is 'naam' ('Distributie Woningbreed' etc.)
                        bool isV_of_VAanwezig = false;
                        bool isV_of_VIsolatieAanwezig = false;
                        // Only the lowercased Naam is tested, not Uitvoering. For example,
                        // "Verdeler/verzamelaar ongeïsoleerd" gives Aanwezig Ja and Geisoleerd
                        // Nee, and any name without "verdeler/verzamelaar" gives Nee for both.
                        if (sysNaamLC.ToLower().Contains(@"verdeler/verzamelaar"))
                        {
                            isV_of_VAanwezig = true;
                            if (!sysNaamLC.ToLower().Contains("ongeïsoleerd"))
                            {
                                isV_of_VIsolatieAanwezig = true;
                            }
                        }

                        {
                            System.Xml.XmlNode isv = xdoc.CreateNode(XmlNodeType.Element, "VerdelerVerzamelaarAanwezig", "");
                            isv.InnerText = isV_of_VAanwezig ? "Ja" : "Nee";
                            installatie.AppendChild(isv);
                        }

                        {
                            System.Xml.XmlNode isv = xdoc.CreateNode(XmlNodeType.Element, "VerdelerVerzamelaarGeisoleerd", "");
                            isv.InnerText = isV_of_VIsolatieAanwezig ? "Ja" : "Nee";
                            installatie.AppendChild(isv);
                        }
                    }
                }

                // Tapwater
                for (int i = 0; i < resultaatEPG.Tapwater.Systemen.Count(); ++i)
                {
                    Regelgeving.NEN7120Data.EPGResultaatTapwaterSysteem tapwaterSysteem = resultaatEPG.Tapwater.Systemen[i];

                    // One Tapwatersysteem element per tap-water system, with the system's Index as
                    // its id attribute.
                    System.Xml.XmlNode installatie = xdoc.CreateNode(XmlNodeType.Element, "Tapwatersysteem", "");
                    System.Xml.XmlAttribute att = xdoc.CreateAttribute("id");
                    att.Value = tapwaterSysteem.Index.ToString();
                    installatie.Attributes.Append(att);
                    systemen.AppendChild(installatie);

                    {
                        System.Xml.XmlNode tipGebr = xdoc.CreateNode(XmlNodeType.Element, "TypeGebruik", "");
                        // TypeGebruik is HeleWoning when
                        // Hulpfuncties.IsTapwaterSysteemVoorHeleWoning returns true for the
                        // system, otherwise AlleenKeuken.
                        tipGebr.InnerText = Regelgeving.NEN7120.Hulpfuncties.IsTapwaterSysteemVoorHeleWoning(tapwaterSysteem) ? "HeleWoning" : "AlleenKeuken";
                        installatie.AppendChild(tipGebr);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the simplified-label input in a fixed order: dwelling characteristics, then
        /// insulation, then installations. Before that it clears mCSJ_code, and
        /// VulInstallatieKenmerken appends to it at the end.
        /// </summary>
        static void VulInvoerVE(Vereenvoudigd_LabelInvoer VEInvoer, Dictionary<System.Guid, EPGRekenzone> RekenZones, Regelgeving.RegelgevingProjectGegevens ProjectGegevens, Regelgeving.NEN7120Data.EPGResultaatGebouw ResultaatGebouwEPG, Regelgeving.NEN7120Data.EPGResultaat ResultaatEPG)
        {
            mCSJ_code = string.Empty;
            // Bouwjaar is converted once and shared by the insulation and installation steps. A
            // value Convert.ToInt32 cannot turn into an int throws before the file is written.
            int bouwjaar = System.Convert.ToInt32(ProjectGegevens.GebouwGegevens.Bouwjaar);

            // VulWoningKenmerken and VulIsolatieKenmerken run first, so Woningtype and
            // Extreem_Goed_Geisoleerd already hold their values when VulInstallatieKenmerken reads
            // them.
            VulWoningKenmerken(VEInvoer, ProjectGegevens.GebouwGegevens);
            VulIsolatieKenmerken(VEInvoer, RekenZones, ResultaatGebouwEPG, bouwjaar);
            VulInstallatieKenmerken(VEInvoer, ResultaatEPG, bouwjaar);
        }

        /// <summary>
        /// Maps the calculated heating, tap-water and ventilation systems onto the simplified-label
        /// choices, and appends the code suffix built from them to mCSJ_code. Each category starts
        /// from a default and is refined only when the calculation has exactly one system of that
        /// kind.
        /// </summary>
        static void VulInstallatieKenmerken(Vereenvoudigd_LabelInvoer VEInvoer, Regelgeving.NEN7120Data.EPGResultaat ResultaatEPG, int Bouwjaar)
        {
            // HRCombiketel stays the answer when there are zero or several heating systems. The
            // same applies to a single system whose generators are all additional devices.
            VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.HRCombiketel;

            if (ResultaatEPG.Verwarming.Systemen.Count() == 1)
            {
                // Electric and district heating are decided from the system type alone. Any other
                // type is decided by its generators.
                Regelgeving.NEN7120Data.EPGResultaatVerwarmingSysteem systeem = ResultaatEPG.Verwarming.Systemen[0];
                if (systeem.SysteemType == Regelgeving.NEN7120Data.VerwarmingssysteemEnum.Elektrisch)
                {
                    VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.Elektrisch;
                }
                else if (systeem.SysteemType == Regelgeving.NEN7120Data.VerwarmingssysteemEnum.Stadsverwarming)
                {
                    VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.Stadsverwarming;
                }
                else
                {
                    // Zoek de HR combiketel of HR ketel op.
                    foreach (EPGResultaatVerwarmingOpwekker opwekker in ResultaatEPG.Verwarming.Systemen[0].Opwekkers)
                    {
                        // Every non-additional generator overwrites Verwarmingstoestel, so with
                        // several of them the last one in the list decides the outcome.
                        if (!opwekker.AdditioneelToestel)
                        {
                            // Warmtepomp is extra land voor lucht
                            if (opwekker.ToestelType == Regelgeving.NEN7120Data.VerwarmingstoestelEnum.ExtraLandVoorLucht || opwekker.ToestelType == Regelgeving.NEN7120Data.VerwarmingstoestelEnum.Warmtepomp)
                            {
                                VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.Warmtepomp;
                            }
                            else
                            {
                                // Bij niet individuele regeling is de combiketel of centrale verwarmingsketel
                                // HR en heeft die een keldervloer onder de ruimten?
                                if (!systeem.Individueel)
                                {
                                    // For a non-individual system in a stacked dwelling with a
                                    // basement floor, the keldervloer variants are chosen. The
                                    // continue then skips the plain HR/Combiketel assignment below
                                    // for this generator.
                                    if (VEInvoer.Woningtype == WoningtypeEnum.GestapelWoningLaagRisKeldervloer || VEInvoer.Woningtype == WoningtypeEnum.GestapelWoningHoogRisKeldervloer)
                                    {
                                        if (opwekker.ToestelType == Regelgeving.NEN7120Data.VerwarmingstoestelEnum.HRCombiketel || opwekker.ToestelType == Regelgeving.NEN7120Data.VerwarmingstoestelEnum.HRKetel)
                                        {
                                            VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.HRCombiketelKetelMetKeldervloerIsolatie;
                                        }
                                        else
                                        {
                                            VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.AndereKetelsMetKeldervloerIsolatie;
                                        }
                                        continue;
                                    }
                                }

                                if (opwekker.ToestelType == Regelgeving.NEN7120Data.VerwarmingstoestelEnum.HRCombiketel || opwekker.ToestelType == Regelgeving.NEN7120Data.VerwarmingstoestelEnum.HRKetel)
                                {
                                    VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.HRCombiketel;
                                }
                                else
                                {
                                    VEInvoer.Verwarmingstoestel = VerwarmingstoestelEnum.Combiketel;
                                }
                            }
                        }
                    }
                }
            }

            // The tap-water default Combiketel holds unless there is exactly one tap-water system.
            // Within it, the last non-additional generator decides.
            VEInvoer.WarmTapwatertoestel = WarmTapwatertoestelEnum.Combiketel;
            if (ResultaatEPG.Tapwater.Systemen.Count() == 1)
            {
                foreach (Regelgeving.NEN7120Data.EPGResultaatTapwaterOpwekker opwekker in ResultaatEPG.Tapwater.Systemen[0].Opwekkers)
                {
                    if (!opwekker.AdditioneelToestel)
                    {
                        // An electric generator maps to Combiketel. Otherwise Toestelnummer 2 maps
                        // to Boiler, 8 or 9 map to AndereKetel, and any other number maps to
                        // Combiketel.
                        if (opwekker.Energiedrager == Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit)
                        {
                            VEInvoer.WarmTapwatertoestel = WarmTapwatertoestelEnum.Combiketel;
                        }
                        else if (opwekker.Toestelnummer == 2)
                        {
                            VEInvoer.WarmTapwatertoestel = WarmTapwatertoestelEnum.Boiler;
                        }
                        else if (opwekker.Toestelnummer == 8 || opwekker.Toestelnummer == 9)
                        {
                            VEInvoer.WarmTapwatertoestel = WarmTapwatertoestelEnum.AndereKetel;
                        }
                        else
                        {
                            VEInvoer.WarmTapwatertoestel = WarmTapwatertoestelEnum.Combiketel;
                        }
                    }
                }
            }

            // Ventilation stays Natuurlijk unless there is exactly one ventilation system, or when
            // that system's type matches none of the branches below.
            VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.Natuurlijk;

            if (ResultaatEPG.Ventilatie.Systemen.Count() == 1)
            {
                Regelgeving.NEN7120Data.EPGResultaatVentilatieSysteem systeem = ResultaatEPG.Ventilatie.Systemen[0];
                if (systeem.Type == Regelgeving.NEN8088.VentilatiesysteemEnum.Natuurlijk)
                {
                    // For natural ventilation the year alone decides. For example, 1995 gives
                    // Natuurlijk, 2003 gives NatuurlijkVanaf2000, and 2010 gives
                    // E1_MechanischToevoerMechanischAfvoer.
                    if (Bouwjaar <= 1999)
                    {
                        VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.Natuurlijk;
                    }
                    else if (Bouwjaar <= 2005)
                    {
                        VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.NatuurlijkVanaf2000;
                    }
                    else
                    {
                        VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.E1_MechanischToevoerMechanischAfvoer;
                    }
                }
                else if (systeem.Type == Regelgeving.NEN8088.VentilatiesysteemEnum.Mechanisch_toe_Natuurlijk_af || systeem.Type == Regelgeving.NEN8088.VentilatiesysteemEnum.Natuurlijk_toe_Mechanisch_af)
                {
                    Boolean gelijkstroom = true;
                    foreach (EPGResultaatVentilatieVoorziening voorz in systeem.Voorzieningen)
                    {
                        if (voorz.IsVentilator)
                        {
                            gelijkstroom &= voorz.Gelijkstroom;
                        }
                    }

                    // For a single mechanical supply or exhaust, 2006 or later gives E1, and any
                    // earlier year, such as 1985, gives NatuurlijkVanaf2000.
                    if (Bouwjaar >= 2006)
                    {
                        VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.E1_MechanischToevoerMechanischAfvoer;
                    }
                    else
                    {
                        VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.NatuurlijkVanaf2000;
                    }
                }
                else if (systeem.Type == Regelgeving.NEN8088.VentilatiesysteemEnum.Mech_toe_Mech_af_zonder_tegenstroom || systeem.Type == Regelgeving.NEN8088.VentilatiesysteemEnum.Mech_toe_Mech_af_met_tegenstroom)
                {
                    Boolean gelijkstroom = true;
                    foreach (EPGResultaatVentilatieVoorziening voorz in systeem.Voorzieningen)
                    {
                        if (voorz.IsVentilator)
                        {
                            gelijkstroom &= voorz.Gelijkstroom;
                        }
                    }

                    // For balanced mechanical ventilation, 2006 or later, or a dwelling already
                    // marked Extreem_Goed_Geisoleerd, gives E2 with heat recovery. Otherwise 2000
                    // to 2005 gives WTW_2000_2005, and any other year, such as 1990, gives
                    // NatuurlijkVanaf2000.
                    if (Bouwjaar >= 2006 || VEInvoer.Extreem_Goed_Geisoleerd)
                    {
                        VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.E2_MechanischToevoerMechanischAfvoerMetWTW;
                    }
                    else
                    {
                        if (Bouwjaar >= 2000 && Bouwjaar <= 2005)
                        {
                            VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.WTW_2000_2005;
                        }
                        else
                        {
                            VEInvoer.Ventilatiesysteem = VentilatiesysteemEnum.NatuurlijkVanaf2000;
                        }
                    }
                }
            }

            // A fresh Duurzaamheid replaces any earlier one. Zonneboiler becomes true when the
            // result has at least one solar-collector system.
            VEInvoer.Duurzaamheid = new Duurzaamheid();

            // Duurzaam techniek.
            VEInvoer.Duurzaamheid.Zonneboiler = ResultaatEPG.ZonnecollectorSystemen.Count() > 0;
            double totaalOppervlaktePv = 0;
            foreach (Regelgeving.NEN7120Data.EPGResultaatPVSysteem PV in ResultaatEPG.Productie.PVSystemen)
            {
                totaalOppervlaktePv += PV.A_PV;
            }
            // The PV area is the sum of A_PV over all PV systems, passed through Afronden1. No PV
            // systems gives 0.
            VEInvoer.Duurzaamheid.Oppervlakte_PV = totaalOppervlaktePv.Afronden1();

            // The T digit comes from the tap-water choice: Combiketel gives 0, Boiler gives 6, and
            // AndereKetel gives 8.
            int hwTapwaterScenario = 0;
            if (VEInvoer.WarmTapwatertoestel == WarmTapwatertoestelEnum.Combiketel) hwTapwaterScenario = 0;
            else if (VEInvoer.WarmTapwatertoestel == WarmTapwatertoestelEnum.Boiler) hwTapwaterScenario = 6;
            else if (VEInvoer.WarmTapwatertoestel == WarmTapwatertoestelEnum.AndereKetel) hwTapwaterScenario = 8;
            
            // The suffix is appended, not assigned, so it follows whatever mCSJ_code holds at this
            // point. For example, Index() values 0 for heating and 2 for ventilation, a Boiler, a
            // solar boiler and no PV give "_H1_T6_L3_Z1_P0". The P digit tests the rounded PV
            // area.
            mCSJ_code += string.Format("_H{0}_T{1}_L{2}_Z{3}_P{4}",
                        VEInvoer.Verwarmingstoestel.Index() + 1,
                        hwTapwaterScenario,
                        VEInvoer.Ventilatiesysteem.Index() + 1,
                        (VEInvoer.Duurzaamheid.Zonneboiler ? 1 : 0),
                        (VEInvoer.Duurzaamheid.Oppervlakte_PV > 0 ? 1 : 0));

        }
    }
}
