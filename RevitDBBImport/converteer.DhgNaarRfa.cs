/*
 * Converts the geometry request held in the converteer state into Revit content: ConversieFunctie
 * selects the builder, and the builder's output is wrapped in a ConversieResultaat. For layered
 * walls, roofs and floors, each thick non-membrane layer that carries a code triggers a follow-up
 * geometry request. During that request laagdiktelosseschil holds the layer thickness, and it is
 * reset to -1 afterwards. Beams and strips go through a placement dialog and build a profile
 * family, and can then create project system-family types from that profile; the type in use is
 * returned and the others are kept as variant types. Appliance-like IFC classes get a short type
 * code and template name taken from keywords in the description. Helpers switch documents through
 * a temporary project made from a template, and turn line-shaped placement mapping keys into
 * display labels.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using DhRevitDBBCommon.OpbouwPakket;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenneZo;

using System.Diagnostics;
using System.Runtime.CompilerServices;
using DhRevitCommonUI;
using Resultaat = Autodesk.Revit.UI.Result;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Runs one conversion. The ConversieFunctie value picks the builder, and the builder's
        /// result replaces convrslt. Several builders receive the incoming FamilySymbol so they can
        /// reuse an existing symbol. Exceptions from any builder are traced and swallowed, so the
        /// caller then gets whatever convResult held at that moment. The logging call runs after
        /// the switch whether or not it threw.
        /// </summary>
        public ConversieResultaat ConversieDhgNaarRfa(FormVoortgang progress, ConversieResultaat convrslt, Document doc)
        {
            // Reset at the start so a strip conversion from an earlier call does not leave the
            // single-scale flag set. MaakStrook3DMetVarianten turns it on again only for its
            // specific profiles.
            Forceer1Schaal = false;
            var convResult = convrslt;
            // A null input is replaced by an empty result so the cases that read
            // convResult.FamilySymbol below do not dereference null.
            if (convResult == null)
            {
                convResult = new ConversieResultaat();
            }

            // Created on first use. MaakSystemFamilies later reads and defaults its Fabrikant and
            // reads its Omschrijving.
            if (FamilynameOpbouw == null)
            {
                FamilynameOpbouw = new FamilyNameOpbouw();
            }
            // The using block closes after the logging call, so the timer covers the whole
            // dispatch including logging.
            using (new PerfTimer("converteer.ConversieDhgNaarRfa"))
            {
                // Holds the function name passed to the logger. It stays empty if an exception
                // happens before a case assigns it.
                string functie = string.Empty;
                try
                {
                    switch (ConversieFunctie)
                    {
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakWand:
                        {
                            functie = "MaakWand";
                            List<DhRvOpbouwPakketToRevit.BladOpbouw> pakket;
                            Dictionary<int, string> correcties = null;
                            // correcties is always null here. The layer list comes back through
                            // the out parameter of MaakWand and is stored in the result together
                            // with Wuid.
                            convResult = new ConversieResultaat(MaakWand(out pakket), Wuid, pakket, correcties);
                            // Follow-up layer requests run only interactively and only when the
                            // wall has more than one layer. A single-layer build gets no separate
                            // layer families.
                            if (!IsHeadlessVerzoek && pakket != null && pakket.Count > 1)
                            {
                                foreach (DhRvOpbouwPakketToRevit.BladOpbouw blad in pakket)
                                {
                                    // A layer qualifies when it is not a membrane and its
                                    // thickness is at least 0.2. For example, with layers of 0.1,
                                    // 0.25 and 0.3 where the 0.25 layer is a membrane, only the
                                    // 0.3 layer qualifies.
                                    if (blad.functieIndex !=  MaterialFunctionAssignment.Membrane && blad.dikte >= 0.2)
                                    {
                                        // Layers whose CAD code yields no id are skipped without
                                        // any request.
                                        string wuid = BCBCodering.GeefWuidUitCode(blad.CadCode);
                                        if (!string.IsNullOrEmpty(wuid))
                                        {
                                            // The layer thickness is exposed through this field
                                            // while the nested request runs, so the family it
                                            // builds can read it. The field is reset to -1 after
                                            // the loop.
                                            laagdiktelosseschil = blad.dikte;
                                            // Local copies go to the ref parameters, so the nested
                                            // call cannot change this converter's own FileName and
                                            // FamilyTypeNaam.
                                            var pathmetnaam = FileName;
                                            var FamilyTypeNaamHer = FamilyTypeNaam;
                                            // The shared Bericht is switched to the
                                            // constructive-layer action before each request and is
                                            // not switched back here.
                                            Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.MaakConstructieLaag;
                                            DhBerichtOnderschepper.GeometrieVerzoekNaarBCBEnMaakFamily(ProjectDocument,  wuid, Bericht, BCBGrondstoffenEigenschappen, 
                                                                                                                 Forceer, CoarseSchaal, MediumSchaal, 
                                                                                                                 FineSchaal, VulMateriaalOverride, ParentFamilyDocument, 
                                                                                                                  ref pathmetnaam, ref FamilyTypeNaamHer, false);
                                        }
                                    }
                                }
                                // -1 means no layer request is in progress. Later code sees this
                                // value once the loop has finished.
                                laagdiktelosseschil = -1;
                            }
                        }
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakDak:
                        {
                            functie = "MaakDak";
                            List<DhRvOpbouwPakketToRevit.BladOpbouw> arrLagen;
                            Dictionary<int, string> correcties = null;
                            // Same layer handling as the wall case, driven by the layers that
                            // MaakDak returns.
                            convResult = new ConversieResultaat(MaakDak(out arrLagen), Wuid, arrLagen, correcties);
                            if (!IsHeadlessVerzoek && arrLagen != null && arrLagen.Count > 1)
                            {
                                foreach (DhRvOpbouwPakketToRevit.BladOpbouw blad in arrLagen)
                                {
                                    if ( blad.functieIndex != MaterialFunctionAssignment.Membrane && blad.dikte >= 0.2)
                                    {
                                        string wuid = BCBCodering.GeefWuidUitCode(blad.CadCode);
                                        if (!string.IsNullOrEmpty(wuid))
                                        {
                                            laagdiktelosseschil = blad.dikte;
                                            var pathmetnaam = FileName;
                                            var FamilyTypeNaamHer = FamilyTypeNaam;
                                            Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.MaakConstructieLaag;
                                            DhBerichtOnderschepper.GeometrieVerzoekNaarBCBEnMaakFamily(ProjectDocument, wuid, Bericht, BCBGrondstoffenEigenschappen, 
                                                                                                                 Forceer, CoarseSchaal, MediumSchaal, 
                                                                                                                 FineSchaal, VulMateriaalOverride, ParentFamilyDocument, 
                                                                                                                 ref pathmetnaam, ref FamilyTypeNaamHer, false);
                                        }
                                    }
                                }
                                laagdiktelosseschil = -1;
                            }
                        }
                        break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakVloer:
                        {
                            functie = "MaakVloer";
                            List<DhRvOpbouwPakketToRevit.BladOpbouw> arrLagen;
                            Dictionary<int, string> correcties = null;
                            // Same layer handling as the wall case, driven by the layers that
                            // MaakVloer returns.
                            convResult = new ConversieResultaat(MaakVloer(out arrLagen), Wuid, arrLagen, correcties);
                            if (!IsHeadlessVerzoek)
                            {
                                if (arrLagen != null && arrLagen.Count > 1)
                                {
                                    foreach (DhRvOpbouwPakketToRevit.BladOpbouw blad in arrLagen)
                                    {
                                        if ( blad.functieIndex != MaterialFunctionAssignment.Membrane && blad.dikte >= 0.2)
                                        {
                                            string wuid = BCBCodering.GeefWuidUitCode(blad.CadCode);
                                            if (!string.IsNullOrEmpty(wuid))
                                            {
                                                laagdiktelosseschil = blad.dikte;
                                                var pathmetnaam = FileName;
                                                var FamilyTypeNaamHer = FamilyTypeNaam;
                                                Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.MaakConstructieLaag;
                                                DhBerichtOnderschepper.GeometrieVerzoekNaarBCBEnMaakFamily(ProjectDocument, wuid, Bericht, BCBGrondstoffenEigenschappen,
                                                                                                                     Forceer, CoarseSchaal, MediumSchaal, 
                                                                                                                     FineSchaal, VulMateriaalOverride, ParentFamilyDocument, 
                                                                                                                     ref pathmetnaam, ref FamilyTypeNaamHer, false);
                                            }
                                        }
                                    }
                                }
                                // In interactive mode this reset runs even when the list had one
                                // layer or none.
                                laagdiktelosseschil = -1;
                            }
                        }
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakToposolid:
                            functie = "MaakToposolid";
                            // No builder runs for this function, so the caller receives null.
                            convResult = null;
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakPlafond:
                        {
                            functie = "MaakPlafond";
                            List<DhRvOpbouwPakketToRevit.BladOpbouw> arrLagen;
                            Dictionary<int, string> correcties = null;
                            // Ceilings create no per-layer families. Only the layer-thickness
                            // field is reset, and only in interactive mode.
                            convResult = new ConversieResultaat(MaakPlafond(out arrLagen), Wuid, arrLagen, correcties);
                            if (!IsHeadlessVerzoek)
                            {
                                laagdiktelosseschil = -1;
                            }
                        }
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakDeur:
                            functie = "MaakDeur";
                            // With an RFA base the door is built as a general shape on the
                            // incoming symbol, bypassing the frame and door builders.
                            if (GebruikRfaBasis)
                            {
                                convResult = new ConversieResultaat(MaakAlgemeneVorm(progress, convResult.FamilySymbol), Wuid);
                            }
                            else 
                            {

                                // The wizard property from the source data chooses between the
                                // frame builder and the plain door builder. The comparison ignores
                                // case.
                                string wizard = geefEigenschapUitBCB("wizard");
                                if (wizard.ToLower() == "kozijn geavanceerd" || wizard.ToLower() == "kozijn")
                                {
                                    bool wzg;
                                    // A null symbol from the frame builder is treated as a cancel.
                                    // Otherwise wzg reports whether parameters were set.
                                    FamilySymbol fs = MaakKozijn(out wzg) as FamilySymbol;
                                    
                                    convResult = fs == null ? new ConversieResultaat(fs, Wuid){ConversieGeannuleerd = true} : new ConversieResultaat(fs, Wuid) {ParametersGezet = wzg};
                                }
                                else
                                {
                                    convResult = new ConversieResultaat(MaakDeur(), Wuid);
                                }
                            }
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakDakOpening:
                            functie = "MaakDakOpening";
                            convResult = new ConversieResultaat(MaakDakOpening(), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakWandOpening:
                            functie = "MaakWandOpening";
                            convResult = new ConversieResultaat(MaakWandOpening(), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakKozijn:
                            // Exterior frames can be routed to the general template. In that case
                            // the logged function name is MaakAlgemeneVorm, not MaakKozijn.
                            if (buitenkozijnenAlsAlgemeenTemplate())
                            { 
                                // Bouwkundige elementen worden op standaardwijze verwerkt.
                               functie = "MaakAlgemeneVorm";
                                convResult = new ConversieResultaat(MaakAlgemeneVorm(progress, convResult.FamilySymbol), Wuid);
                            }
                            else
                            { 
                               functie = "MaakKozijn";
                                bool wzg;
                                FamilySymbol fs = MaakKozijn(out wzg) as FamilySymbol;
                                // Same rule as the frame branch of MaakDeur: a null symbol marks
                                // the conversion as cancelled, and a symbol carries the
                                // parameters-set flag.
                                if (fs == null)
                                {
                                    convResult = new ConversieResultaat(fs, Wuid);
                                    convResult.ConversieGeannuleerd = true;
                                }
                                else
                                {                                  
                                    convResult = new ConversieResultaat(fs, Wuid);
                                    convResult.ParametersGezet = wzg;
                                }
                            }
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.Ruimte:
                            functie = "Ruimte";
                            Level ruimteLevel = null;
                            // The level is passed as null. The room result also carries the family
                            // name.
                            convResult = new ConversieResultaat(MaakRuimte(), Wuid, ruimteLevel, m_FamilyNaam);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.Oppervlak:
                            functie = "Oppervlak";
                            Level opervlakLevel = null;
                            // The level is passed as null here as well.
                            convResult = new ConversieResultaat(MaakOppervlak(), Wuid, opervlakLevel);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakVormMetSymbool:
                            functie = "MaakVormMetSymbool";
                            // true asks MaakSymbool for a shape together with the symbol. The
                            // MaakSymbool case below passes false.
                            convResult = new ConversieResultaat(MaakSymbool(true, doc, convResult.FamilySymbol), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakSymbool:
                            functie = "MaakSymbool";
                            convResult = new ConversieResultaat(MaakSymbool(false, doc, convResult.FamilySymbol), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakDetail:
                            functie = "MaakDetail";
                            // Free-drawn geometry becomes a line or a region in interactive mode.
                            // It is recognised either from the flag on the message or from the
                            // geometry at the message's model index.
                            if (Bericht.IsVrijTekenen || DhGeometrieHelpers.IsVrijTekenenGeometrie(BcbGeometrie, Bericht.ModelIndex))
                            {
                                if (!IsHeadlessVerzoek)
                                {
                                    // 2017_03_23 vrijtekenen lijn moet een lijn worden en vrijtekenen region een region. anders problemen bij node based.
                                    if (DhGeometrieHelpers.IsLijnVormig(BcbGeometrie, Bericht.ModelIndex))
                                    {
                                        Category lijnCat;
                                        convResult = new ConversieResultaat(MaakLijn(out lijnCat), Wuid, lijnCat);
                                    }
                                    else
                                    {
                                        Category regionCat;
                                        convResult = new ConversieResultaat(MaakRegion(out regionCat), Wuid, regionCat);
                                    }
                                    // This break leaves the whole switch, so free-drawn geometry
                                    // in interactive mode never reaches the zone or detail
                                    // handling below. In headless mode it falls through to that
                                    // handling.
                                    break;
                            }
                            }
                            // Zones become areas. Everything else becomes a detail, with a section
                            // symbol placed when the geometry marks one.
                            if (Bericht.IFCKlasse == "IFCZONE")
                            {
                                Level detailOppLevel = null;
                                convResult = new ConversieResultaat(MaakOppervlak(), Wuid, detailOppLevel);
                            }
                            else 
                            {
                                bool plaatsSnede = DhGeometrieHelpers.IsSymboolSnede(BcbGeometrie, Bericht.ModelIndex); // NEN2015
                                // The null and 0d arguments are fixed by this caller. Only the
                                // section flag varies.
                                convResult = new ConversieResultaat(MaakDetail(ProjectDocument, FamilyNaam, null, 0d, plaatsSnede), Wuid);
                            }
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakAlgemeenLijnvormig:
                            functie = "MaakAlgemeenLijnvormig";
                            convResult = new ConversieResultaat(MaakAlgemeenLijnvormig(progress), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakKolom:
                            functie = "MaakKolom";
                            convResult = new ConversieResultaat(MaakKolom(convResult.FamilySymbol), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.MaakLigger:
                            functie = "MaakLigger";
                            // deze methode kan varianten plaatsen. dan mag de familie niet verwacht intact blijven
                            // want dan wordt deze weggegooid. Want elke variant is een extra Symbol in deze family
                            convResult = MaakLiggerMetVarianten(convResult, progress);
                            // Is de gebruiker gestopt of is de conversie gelukt? dan geen algemene vorm maken
                            if (convResult.ConversieGeannuleerd || convResult.ConversieGelukt)
                            {
                                break;
                            }
                            // Reached only when the beam path neither succeeded nor was cancelled.
                            // The element is then rebuilt as a general shape with the fixed-shape
                            // beam template, using whatever symbol the beam path left in its
                            // result.
                            functie = "MaakAlgemeneVorm";
                            convResult = new ConversieResultaat(MaakAlgemeneVorm(progress, convResult.FamilySymbol, "BCB Ligger Vormvast"), Wuid);
                            break;
                        case DhRvTemplateFunctionData.ConverteerFunctie.Strook:
                            functie = "Strook";
                            // deze methode kan varianten plaatsen. dan mag de familie niet verwacht intact blijven
                            // want dan wordt deze weggegooid. Want elke variant is een extra Symbol in deze family
                            convResult = MaakStrook3DMetVarianten(progress, convResult);
                            break;
                        default:
                        {
                            functie = "AlgemeneVorm"; 
                            string sjabloon;
                            // For appliance-like IFC classes this returns a short code and a
                            // template name. For any other class both are empty, and
                            // MaakAlgemeneVorm receives empty strings.
                            string omschr = CheckKorteOmschrijving(out sjabloon);
                            convResult = new ConversieResultaat(MaakAlgemeneVorm(progress, convResult.FamilySymbol, sjabloon, omschr), Wuid);
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // The error is traced with a timestamp and not rethrown, so callers learn of
                    // it only through the returned result.
                    Trace.WriteLine(System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " Converteer.ConversieDhgNaarRfa: " + ex.ToString());
                    // Also reset here, because an exception inside a layer loop skips the reset
                    // after that loop.
                    laagdiktelosseschil = -1;
                }
                new BCB2RevitLogging(FamilyNaam, functie, this);
            }
            // A final reset ensures the field is -1 on return on every path.
            laagdiktelosseschil = -1;
            return convResult; 
        }

       
        /// <summary>
        /// Creates a new project from a fixed template, saves it under the local application data
        /// folder, and uses ToggleDocs to switch to it and back. Afterwards it closes the project
        /// and deletes it along with up to two numbered backup files. The document-opened and
        /// document-changed reactors are off during this and are switched back on after the try
        /// block, even when it fails. Nothing happens when doc or its active view is invalid.
        /// </summary>
        private void OpenEnSluitEenLeegRevitProject(Document doc)
        {
            if (doc != null && doc.IsValidObject)
            {
                View view1 = doc.ActiveView;
                Autodesk.Revit.ApplicationServices.Application app = doc.Application;

                if (app != null && view1 != null && view1.IsValidObject)
                {
                    try
                    {
                        string templatename = string.Empty;
                        string ver = app.VersionNumber;
                        string appTemplPath = app.FamilyTemplatePath;
                        // templatename starts empty, so the fixed template path below is always
                        // the one used.
                        if (string.IsNullOrEmpty(templatename))
                        {
                            // The template folder and file name both include the application's
                            // version number, so each version needs its own template file.
                            templatename = Path.Combine(DhConfiguratie.GeefDigiHuisPad() + "\\" + @"Revit\" + ver + @"\Templates\", @"SOLRADEX_" + ver + "_Invalshoeken.rte");
                        }

                        // eerste deel: Empty
                        string tempPathName = string.Empty;
                        // Without a LocalAppData variable no temporary path is built and no
                        // project is created. The reactors are still switched back on afterwards.
                        string tempPath = System.Environment.GetEnvironmentVariable("LocalAppData");
                        if (!string.IsNullOrEmpty(tempPath))
                        {
                            tempPath += "\\";
                        }
                        if (!string.IsNullOrEmpty(tempPath))
                        {
                            tempPathName = Path.Combine(tempPath, "Temp_AC_Conversion_Helper.rvt");
                        }

                        if (!string.IsNullOrEmpty(tempPathName))
                        {
                            // Turned off before NewProjectDocument so that creating, opening and
                            // saving the helper project is not handled by the project reactors.
                            ProjectUtils.OnDocumentOpenedReactorActief = false;
                            ProjectUtils.OnDocumentChangedReactorActief = false;
                            Document docTemp = app.NewProjectDocument(templatename);
                            if (docTemp != null && docTemp.IsValidObject)
                            {
                                // Overwriting is allowed because a file from an earlier run may
                                // still be at this path.
                                SaveAsOptions saveAsOptions = new SaveAsOptions
                                {OverwriteExistingFile = true};
                                // Save the project to a location on disk
                                docTemp.SaveAs(tempPathName, saveAsOptions);
                            }

                            // Documents are switched only when the save actually produced the
                            // file.
                            if (File.Exists(tempPathName))
                            {
                                ToggleDocs(view1, tempPathName);
                            }
                            if (docTemp != null && docTemp.IsValidObject)
                            {
                                // Closed without saving. ToggleDocs has already saved the copy it
                                // opened.
                                docTemp.Close(false);
                            }

                            // eindigen met opruimen
                            if (File.Exists(tempPathName))
                            {
                                System.IO.File.Delete(tempPathName);
                                // Saving can leave numbered backups beside the file. The .0001 and
                                // .0002 copies are removed in turn, and .0002 is only checked when
                                // .0001 existed.
                                tempPathName = tempPathName.Replace(".rvt", ".0001.rvt");
                                if (File.Exists(tempPathName))
                                {
                                    System.IO.File.Delete(tempPathName);
                                    tempPathName = tempPathName.Replace(".0001.rvt", ".0002.rvt");
                                    if (File.Exists(tempPathName))
                                    {
                                        System.IO.File.Delete(tempPathName);
                                    }
                                }
                            }
                            
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are swallowed. The message is read but not used.
                        var s = ex.Message;
                    }
                    // Re-enabled outside the try so a failure cannot leave the reactors switched
                    // off.
                    ProjectUtils.OnDocumentOpenedReactorActief = true;
                    ProjectUtils.OnDocumentChangedReactorActief = true;
                }
            }
        }

        /// <summary>
        /// Opens filepath2 and makes it active, then saves it. It then returns to the first
        /// document, by reopening its file when it has a path or, for an unsaved document, by
        /// showing the elements of view1 again. Finally the second document is closed through
        /// UiCloseHelper. Errors while opening, saving and closing the second document are
        /// swallowed.
        /// </summary>
        private void ToggleDocs(View view1, string filepath2)
        {
            Document doc1 = view1.Document;

            UIDocument uiDoc1 = new UIDocument(doc1);
            UIApplication uiApp = new UIApplication(doc1.Application);

            // Collected before switching, while view1 is still the active context. The ids are
            // used to bring an unsaved first document back into view.
            ICollection<ElementId> collectionIds = new FilteredElementCollector(doc1, view1.Id).WhereElementIsNotElementType().ToElementIds();

            Document doc2 = null;
            UIDocument uiDoc2 = null;

            try
            {
                uiDoc2 = uiApp.OpenAndActivateDocument(filepath2);
            }
            catch (Exception eerop2)
            {
                var rm = eerop2.Message;
            }
            // If opening failed, whichever document is active is used as the second document for
            // saving and closing.
            if (uiDoc2 == null ||  !uiDoc2.IsValidObject)
            {
                uiDoc2 = uiApp.ActiveUIDocument;
            }
            if (uiDoc2 != null && uiDoc2.IsValidObject)
            {
                try
                {
                    doc2 = uiDoc2.Document;
                    SaveOptions options = new SaveOptions();
                    doc2.Save(options);
                }
                catch (Exception eerop4)
                {
                    var rm4 = eerop4.Message;
                }
            }
            
            #region Openen van het project om het element daarin te zien.
            // A saved first document is reactivated by opening its path again. This call is not in
            // a try, so its failure propagates to OpenEnSluitEenLeegRevitProject, whose catch
            // swallows it.
            if (!string.IsNullOrEmpty(doc1.PathName))
            {
                uiApp.OpenAndActivateDocument(doc1.PathName);    
            }
            else
            {
                // naar oorspronkelijke document schakelen
                uiDoc1.ShowElements(collectionIds);
                uiDoc1.RefreshActiveView();
            }
            #endregion Openen van het project om het element daarin te zien.

            if (uiDoc2 != null && uiDoc2.IsValidObject)
            {
                // The helper gets the first document's path, which is empty for an unsaved
                // document.
                string FilepadRevit = doc1.PathName;
                RevitDBBImport.Converteer.UiCloseHelper uiCloseHelper = new RevitDBBImport.Converteer.UiCloseHelper(uiApp, FilepadRevit);
                // CloseAndSave runs first, then Close on the Document read earlier. Any exception
                // from the second call is ignored.
                uiCloseHelper.CloseAndSave(uiDoc2);
                try
                {
                    uiCloseHelper.Close(doc2);
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Lists the six IFC classes that CheckKorteOmschrijving handles, compared on the
        /// upper-cased class name.
        /// </summary>
        private bool familyKanKorteOmschrijvingHebben()
        {
            // ToUpper on a null class name throws, so Bericht.IFCKlasse must be set before this is
            // called.
            string ifcklasse = Bericht.IFCKlasse.ToUpper();
            if (ifcklasse.Equals("IFCFLOWTREATMENTDEVICE") ||
                ifcklasse.Equals("IFCELECTRICAPPLIANCE") ||
                ifcklasse.Equals("IFCFLOWTERMINAL") ||
                ifcklasse.Equals("IFCDISTRIBUTIONCHAMBERELEMENT") ||
                ifcklasse.Equals("IFCFURNISHINGELEMENT") ||
                ifcklasse.Equals("IFCFIRESUPPRESSIONTERMINALTYPE"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Derives a short type code from keywords in the lower-cased description and, when a code
        /// is found, the template to build it with. Both stay empty for other IFC classes or when
        /// no keyword matches. Within a class the first matching keyword of each if/else chain
        /// wins. Later chains can overwrite earlier ones.
        /// </summary>
        private string CheckKorteOmschrijving(out string sjabloon)
        {
            string TMNaam = string.Empty;
            sjabloon = string.Empty;
            // Classes outside the list return an empty code and an empty template.
            if (!familyKanKorteOmschrijvingHebben())
            {
                return TMNaam;
            }
            string omschr = Bericht.Omschrijving.ToLower();
            string ifcklasse = Bericht.IFCKlasse.ToUpper();
            #region Sjabloon apparatuur DhRvCategory.AttAppliances
            // For example, a flow treatment device described as 'Wasmachine 7kg' gives code 'wm'
            // and template BCB Apparatuur.
            if (ifcklasse.Equals("IFCFLOWTREATMENTDEVICE")) //  -.> Apparatuur :: Air terminals, Data Devices, Sanitair terminals, Electrical Fixtures
            {
                // DhRvCategory.AttAppliances
                if (omschr.Contains("wasmachine"))
                {
                    TMNaam = "wm";
                }
                else if (omschr.Contains("wasdroger"))
                {
                    TMNaam = "wd";
                }
                else if (omschr.Contains("vaatwasser"))
                {
                    TMNaam = "vw";
                }
                if (!string.IsNullOrEmpty(TMNaam))
                {
                    sjabloon = "BCB Apparatuur";
                }
            }
            else if (ifcklasse.Equals("IFCELECTRICAPPLIANCE")) //  -.> Apparatuur :: Air terminals, Data Devices, Sanitair terminals, Electrical Fixtures
            {
                // DhRvCategory.AttAppliances
                if (omschr.Contains("koelkast"))
                {
                    TMNaam = "kk";
                }
                else if (omschr.Contains("koel vries"))
                {
                    // 'koel vries' maps to the same code as 'koelkast'.
                    TMNaam = "kk";
                }
                else if (omschr.Contains("oven"))
                {
                    TMNaam = "ov";
                }

                // This is a separate chain, so a match here replaces a code set above. For
                // example, 'oven met wasmachine' ends as 'wm', and 'koelkast met kookplaat' ends
                // with no code because the cooking match clears it.
                if (omschr.Contains("wasmachine"))
                {
                    TMNaam = "wm";
                }
                else if (omschr.Contains("wasdroger"))
                {
                    TMNaam = "wd";
                }
                else if (omschr.Contains("vaatwasser"))
                {
                    TMNaam = "vw";
                }
                else if (omschr.Contains("kookplaat") || omschr.Contains("kooktoestel"))
                {

                    TMNaam = string.Empty;
                }
                else if (omschr.Contains("televisie") || omschr.Contains("flatscreen"))
                {
                    TMNaam = "tv";
                }
                else if (omschr.Contains("computer"))
                {
                    TMNaam = "c";
                }
                // The template is set only when a code survives both chains.
                if (!string.IsNullOrEmpty(TMNaam))
                {
                    sjabloon = "BCB Electrical Equipment";
                }
            }
            else if (ifcklasse.Equals("IFCFLOWTERMINAL")) //  -.> system parts
            {
                // DhRvCategory.AttMechanicalEquipment
                if (omschr.Contains("cv") && omschr.Contains("ketel"))
                {
                    TMNaam = "cv";
                }
                if (!string.IsNullOrEmpty(TMNaam))
                {
                    sjabloon = "BCB Mechanisch Onderdeel";
                }
            }
            else if (ifcklasse.Equals("IFCDISTRIBUTIONCHAMBERELEMENT")) //  -.>  dozen :: DhRvCategory.AttCaseWork
            {
                // Only 'meterkast' is recognised for this class.
                if (omschr.Contains("meterkast"))
                {
                    TMNaam = "mk";
                }
                if (!string.IsNullOrEmpty(TMNaam))
                {
                    sjabloon = "BCB Casework";
                }
            }
            else if (ifcklasse.Equals("IFCFURNISHINGELEMENT")) //  -.>  dozen :: DhRvCategory.AttFurnitureGenerieke Modellen :: DhRvCategory.AttGenericModel
            {
                // 'archiefkast' is tested before the general 'kast' test, because it also contains
                // 'kast'.
                if (omschr.Contains("archiefkast"))
                {
                    TMNaam = "ak";
                }
                else if (omschr.Contains("bureau") || omschr.Contains("tafel"))
                {
                    // Desks and tables get no code. Because this test comes before 'kast', 'bureau
                    // met kast' also ends with none.
                    TMNaam = string.Empty;
                }
                else if (omschr.Contains("kast") || omschr.Contains("ladeblok"))
                {
                    TMNaam = "k";
                }
                else if (omschr.Contains("blusdeken"))
                {
                    TMNaam = "bd";
                }
                if (!string.IsNullOrEmpty(TMNaam))
                {
                    sjabloon = "BCB Meubilair";
                }
            }
            else if (ifcklasse.Equals("IFCFIRESUPPRESSIONTERMINALTYPE")) //  -.> pipe accessoires :: DhRvCategory.AttFireSystem
            {
                // This branch assigns no template, so a code found here comes back with an empty
                // sjabloon.
                if (omschr.Contains("brandblusser"))
                {
                    TMNaam = "bb";
                }
                else if (omschr.Contains("blusdeken"))
                {
                    TMNaam = "bd";
                }
            }
            #endregion Sjabloon apparatuur
            return TMNaam;
        }

        /// <summary>
        /// Maakt. i.g.v. een ligger de ligger en kijkt of varianten gemaakt kunnen worden.
        /// </summary>
        /// <param name="convrslt"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        private ConversieResultaat MaakLiggerMetVarianten(ConversieResultaat convrslt,
                                                                 FormVoortgang progress)
        {
                // The value 80 is passed to the progress form before the placement dialog is
                // shown.
                if (progress != null)
                {
                    progress.ZetVoortgang(80, "profielen en materiaal maken");
                }
                ConversieResultaat returnVal = convrslt;
                // When the incoming result has a symbol, that same object is kept, so a cancel
                // marks the caller's result itself. Otherwise a fresh empty result is used.
                if (returnVal == null || returnVal.FamilySymbol == null)
                {
                    returnVal = new ConversieResultaat();
                }
                
                // true is passed for beams; the strip path passes false. Any outcome other than
                // Succeeded counts as a cancel.
                Result dlgsl = ToonDialoogLijnvormigePlaatsingen(true);

                if (dlgsl != Result.Succeeded)
                {
                    returnVal.ConversieGeannuleerd = true;
                    return returnVal;
                }

                // MaakLigger receives the existing symbol for reuse. When it returns null the
                // existing symbol is used instead, which is still null if none came in.
                FamilySymbol grfs = MaakLigger(ProfielNaarProject, returnVal.FamilySymbol);
                if (grfs == null)
                {
                    grfs = returnVal.FamilySymbol; // anders nieuw leeg familysymbol
                }
                // grfs wordt als symbool gebruikt als er geen variant buiten de familie is gemaakt.
                if (grfs != null)
                {
                    // A new result replaces returnVal, so flags on the incoming result are not
                    // carried over.
                    returnVal = new ConversieResultaat(grfs, Wuid);
                    // We maken alleen system-families als dat gewenst is.
                    if (!DialoogVariantPlaatsingenUitsluiten 
                    && ProfielNaarProject != DetailNiveau.None
                    && ProjectProfileId != null)
                    {
                        if (progress != null)
                        {
                            progress.ZetVoortgang(90, "System Families aanmaken");
                        }
                        // System families are created only when the dialog did not exclude
                        // variants, a profile detail level was chosen and a project profile id
                        // exists. When grfs is null none of this runs, and the empty or incoming
                        // result is returned.
                        returnVal = MaakSystemFamilies(familytypesLijnVormig, plaatsLijnVormigfamilytype, ref returnVal);
                    }
                }
            return returnVal;
        }


        /// <summary>
        /// Maakt. i.g.v. een huisprofiel de systemfamilies en indien gewenst altijd een plaatsing
        /// </summary>
        /// <param name="familytypes"></param>
        /// <param name="plaatsfamilytype"></param>
        /// <param name="conversieresultaat"></param>
        /// <returns></returns>
        public ConversieResultaat  MaakSystemFamilies(List<RevitSystemFamiliesTypes> familytypes, RevitSystemFamiliesTypes plaatsfamilytype,  ref ConversieResultaat conversieresultaat)
        {
            // Creates one project type per requested system-family kind from the profile
            // ProjectProfileId, named after the filtered IFC description, and records all created
            // types as variants. When the kind to place was created, a new result holding that
            // type replaces conversieresultaat through the ref parameter as well as the return
            // value. Otherwise the variants are stored on the existing result. Each kind is
            // attempted separately, so one failure does not stop the others.
            bool converterenGewenstVoorDezeFamilyType = false;
            string ifcomschrijving = Bericht.Omschrijving;
                // An empty manufacturer defaults to 'gen'.
                if (FamilynameOpbouw != null && string.IsNullOrEmpty(FamilynameOpbouw.Fabrikant))
                {
                FamilynameOpbouw.Fabrikant = "gen";
                }
                
                // Het hernoemen van het profiel met de IFC-omschrijving. Dit kan wel in een Try-block als het niet goed gaat.

                if (HernoemType && !GebruikRfaBasis && ProjectDocument != null)
                {
                    try
                    {
                        // ProfielFamily zit bij ProjectProfileId niet in docAct maar docProject. ProfielFamily zoeken in ProjectDocument
                        Element profelem = ProjectDocument.GetElement(ProjectProfileId);
                        if (profelem != null)
                        {
                            if (FamilynameOpbouw != null && profelem.Name != FamilynameOpbouw.Omschrijving)
                            {
                                using (Transaction t4 = new Transaction(ProjectDocument))
                                {
                                    stat = t4.Start("BCB: Hernoem profiel");
                                    
                                    profelem.Name = FamilynameOpbouw.Omschrijving;

                                    stat = t4.Commit();
                                }
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        string cb = er.Message;
                    }
                }

                // The created type matching plaatsfamilytype becomes the one handed back as the
                // result.
                ElementType profeltypeInCurrentUse = null;
                List<ElementType> list_maakProfileType = new List<ElementType>();
                foreach (RevitSystemFamiliesTypes sysFamTypes in familytypes)
                {
                    ElementType etGemaakt = null;
                    try
                    {
                        // A failure here leaves etGemaakt null, and that kind is skipped entirely.
                        etGemaakt = ZenneZo.ProjectUtils.NewSystemFamily(ProjectDocument, ProjectProfileId, DhRevitDiv.FilterFamilyNaam(ifcomschrijving), sysFamTypes);
                    }
                    catch (Exception er2)
                    {
                        string cb = er2.Message;
                    }
                    if (etGemaakt != null)
                    {
                        try
                        {
                            // The IFC export parameter gets the unfiltered description, while the
                            // type name uses the filtered one. Read-only parameters are left
                            // unchanged.
                            Transaction t7 = new Transaction(ProjectDocument);
                            stat = t7.Start("BCB: Maak profiel");
                            Parameter parIfcNaam = etGemaakt.get_Parameter(DhRvMeta.Param_IfcExportAs);
                            if (parIfcNaam != null && !parIfcNaam.IsReadOnly) // niet overschrijven als reserved
                            {
                                parIfcNaam.Set(ifcomschrijving);
                            }
                            stat = t7.Commit();
                        }
                        catch (Exception eerrop3)
                        {
                            string sbsb = eerrop3.Message;
                        }
                        // Added even when the parameter update failed, because the type already
                        // exists in the project.
                        list_maakProfileType.Add(etGemaakt);
                        // If plaatsfamilytype occurs more than once in familytypes, the last
                        // created match wins.
                        if (plaatsfamilytype == sysFamTypes)
                        {
                            profeltypeInCurrentUse = etGemaakt;
                            converterenGewenstVoorDezeFamilyType = true;
                        }
                    }
                }

                ConversieResultaat convrsltProfileSymbol = null;

                if (list_maakProfileType.Count > 0)
                {
                    if (profeltypeInCurrentUse != null)
                    {
                        convrsltProfileSymbol = new ConversieResultaat(profeltypeInCurrentUse, Wuid);
                        if (list_maakProfileType != null && list_maakProfileType.Count > 0)
                        {
                            convrsltProfileSymbol.BewaarVariantTypes(list_maakProfileType);
                        }
                    }
                    else
                    {
                        // Without a matching type, the variants are still recorded, on the
                        // caller's result.
                        if (conversieresultaat != null)
                        {
                            conversieresultaat.BewaarVariantTypes(list_maakProfileType);
                        }
                    }
                }

            if (converterenGewenstVoorDezeFamilyType && profeltypeInCurrentUse != null && convrsltProfileSymbol != null)
            {
                // Assigning the ref parameter also replaces the caller's variable, not only the
                // return value.
                conversieresultaat = convrsltProfileSymbol;
            }
            return conversieresultaat;
        }

        /// <summary>
        /// Maakt de strook. i.g.v. een huisprofiel de systemfamilies en indien gewenst altijd een plaatsing
        /// </summary>
        /// <param name="convrslt"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        private ConversieResultaat MaakStrook3DMetVarianten(FormVoortgang progress,
                                                                    ConversieResultaat convrslt)
        {
            // Follows the beam flow with the dialog argument false. It adds a single-scale flag
            // for specific profiles and can stop once the profile family exists.
            if (progress != null)
            {
                progress.ZetVoortgang(80, "profielen en materiaal maken");
            }
            ConversieResultaat returnVal = convrslt;
            // Same rule as for beams: the caller's result is kept only when it already holds a
            // symbol.
            if (returnVal == null || returnVal.FamilySymbol == null)
            {
                returnVal = new ConversieResultaat();
            }

            Result dlgsl = ToonDialoogLijnvormigePlaatsingen(false);

            if (dlgsl != Result.Succeeded)
            {
                returnVal.ConversieGeannuleerd = true;
                return returnVal;
            }

            // The flag is reset first. Only the exact description (ignoring case) or the specific
            // sender turns it on again.
            Forceer1Schaal = false;
            if (Bericht.Omschrijving.ToLower() == "ronde leuning hoeken variabel")
            {
                Forceer1Schaal = true; // hack gebruikt bij stap 2 om de overstap in detailniveau te voorkomen.
            }
            // ook de hardcoded profielen met afhelling
            if (Bericht.Afzender == ePostAdres._PpsPostAdres)
            {
                Forceer1Schaal = true; // hack gebruikt bij stap 2 om de overstap in detailniveau te voorkomen.
            }
            // A null symbol is replaced by the incoming one only when an RFA base is in use.
            // Otherwise the new result wraps null.
            FamilySymbol sweepFs = MaakStrook3D(progress, ProfielNaarProject);

            if (sweepFs == null)
            {
                if (GebruikRfaBasis)
                {
                    sweepFs = returnVal.FamilySymbol; // anders nieuw leeg familysymbol
                }
            }
            returnVal = new ConversieResultaat(sweepFs, Wuid);
            // When only the profile family is wanted, no system families are created.
            if (MaakAlleenProfielFamily)
            { 
                return returnVal;
            }
            // We maken alleen system-families als dat is gewenst.
            if (!DialoogVariantPlaatsingenUitsluiten
                && ProfielNaarProject != DetailNiveau.None
                && ProjectProfileId != null)
            {
                if (progress != null)
                {
                    progress.ZetVoortgang(90, "system-families aanmaken");
                }
                // Same conditions as for beams: variants not excluded, a profile detail level
                // chosen and a project profile id present.
                returnVal = MaakSystemFamilies(familytypesLijnVormig, plaatsLijnVormigfamilytype, ref returnVal);
            }
            return returnVal;
        }

  
        /// <summary>
        /// Geeft aan of de omschrijving volgens de mapping van de dialoog wordt uitgesloten.
        /// </summary>
        /// <param name="omschrijving"></param>
        /// <returns></returns>
        private bool LijnvormigePlaatsingUitsluitenVanDialoog(string omschrijving)
        {
            // Returns true when any key of the first mapping occurs as a case-sensitive substring
            // of the description and maps to UITSLUITEN. For example, a key 'leuning' with that
            // value excludes 'ronde leuning'. An empty description returns false. This method does
            // not load the mapping first.
            bool returnVal = false;
            if (string.IsNullOrEmpty(omschrijving))
            {
                return returnVal;
            }
            foreach (string kenm in m_MappingLijnvormigePlaatsingen1.Keys)
            {
                if (omschrijving.Contains(kenm))
                {
                    if (m_MappingLijnvormigePlaatsingen1[kenm] == "UITSLUITEN")
                    {
                        returnVal = true;
                        break;
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Methode die de string teruggeeft die moet worden gekoppeld aan een UIButton
        /// </summary>
        /// <param name="Kenmerk"></param>
        /// <param name="keuzelijn"></param>
        /// <param name="omschrijving"></param>
        /// <returns></returns>
        public string GeefLijnvormigePlaatsing(string Kenmerk, int keuzelijn, out string omschrijving)
        {
            // Looks up Kenmerk in mapping 1 or 2, chosen by keuzelijn. The mapped value is
            // returned through omschrijving and a display label as the result. Any other keuzelijn
            // leaves omschrijving empty, and the default case then returns that empty string.
            omschrijving = string.Empty;
            #region Lees de mapping
            // Loading is triggered only by an empty first mapping. The second mapping is not
            // checked before it is used.
            if (m_MappingLijnvormigePlaatsingen1 == null || m_MappingLijnvormigePlaatsingen1.Count == 0)
            {
                LeesMappinglijstLijnvormigePlaatsingen();
            }
            #endregion Lees de mapping
            Dictionary<string, string> lijst = null;

            if (keuzelijn == 1)
            {
                lijst = m_MappingLijnvormigePlaatsingen1;
            }
            else if (keuzelijn == 2)
            {
                lijst = m_MappingLijnvormigePlaatsingen2;
            }

            if (lijst != null)
            {
                // An empty list or key returns early with an empty string, skipping the label
                // switch.
                if (lijst.Count == 0 || string.IsNullOrEmpty(Kenmerk))
                {
                    return omschrijving;
                }
                if (lijst.ContainsKey(Kenmerk))
                {
                    omschrijving = lijst[Kenmerk];
                }
            }
            // Known kind keys become fixed labels. For example, 'gutter' gives 'Dakgoot (Gutter)'.
            // Any other mapped value, such as UITSLUITEN, is returned unchanged.
            switch (omschrijving)
            {
                case "generic":
                    return GM;
                case "structuralframing":
                    return SF;
                case "wallsweep":
                    return "Plint (Wall Sweep)";
                case "fascia":
                    return "Boeiboord (Fascia)";
                case "gutter":
                    return "Dakgoot (Gutter)";
                case "mullion":
                    return "Stijl en dorpel (Mullion)";
                case "railing":
                    return "Leuning (Railing)";
                case "slabedge":
                    return SE;
                default:
                    return omschrijving;
            }
        }
    }
}
