/*
 * Handles one received placement message from start to finish. First it resets the static
 * conversion state on converteer. A post-processing step left by the previous call is run on its
 * own instead of a message. For window frames drawn from CAD it can show a frame overview loop.
 * The rest runs inside one TransactionGroup: it builds a converteer and template/function data
 * from GelezenBericht, reuses a type found by the message WUID or creates a new family or system
 * type, stores the message data on that type and starts placement. Fields such as
 * NabehandelingsOpdracht, LastConvRslt and AddedElementIds carry state to the next call.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using DhBerichtenService;
using DhGeometrie;
using DhObject;
using DhRevitAlgemeen;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.OpbouwPakket;
using DhRevitDBBCommonUI;
using DhRevitStandalone.NabehandelingInstantie;
using DhShared;
using DhShared.SketchUp;
using SolbeDex;
using AlroVik;
using Windows = Autodesk.Revit.DB.Architecture;

#endregion

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        #region methodes

        /// <summary>
        /// Handelt een ontvangen BCB-plaatsingsbericht af: converteert het naar een Revit family of
        /// systeemtype, slaat de berichtgegevens op en start het plaatsen in het model.
        /// </summary>
        public string AfhandelenBCBBericht(UIApplication app)
        {
            // Receives the payload from Utils.Request.Pull at the very end, when the pending
            // request is raised again.
            object requestData = null;
            string result = null;
            Document doc;
            UIDocument uiDoc;
            // Stays null until the frame overview loop or the conversion preparation creates it;
            // both places create it only when it is still null, so one message gets one converter.
            converteer converter = null;
            // Stays empty until the type name is read from the converter after type parameters are
            // stored; at the end it takes precedence over the family name in the transaction name.
            string istrevitFamilyTypeNaam = string.Empty;
            DhBerichtPlaatsingNaarRevit berichtSketchUpNaarRevit;
            // Filled with GetKozijnImage only when the frame overview returns a frame name; it is
            // passed to converter.ZetPNGImage, empty otherwise.
            string kozijnLogooos = string.Empty;
            // Starts empty, so the measure data is always fetched from the converter before
            // ZetMeetData.
            string meetdataString = string.Empty;
            string kozijnNamen = string.Empty;
            // Holds the series chosen in the frame overview; while it is empty, converter.ZetSerie
            // is not called.
            string merkAndereDoorspuling = string.Empty;
            // Starts false, so the first CAD-frame test inside the interactive branch always runs.
            bool isKozijnVanCad = false;
            bool isKozijn = false;

            #region voorbehandeling

            // The fields reset below are static on converteer and keep their values between
            // messages. Clearing them first stops the family description, name build-up or
            // material of a previous message from ending up in this one.
            using (new PerfTimer("AfhandelenBCBBericht (voorbehandeling)"))
            {
                converteer.IFCKlasse = string.Empty;
                converteer.IFCKlasseType = string.Empty;
                if (converteer.FamilyOmschrijvingMerkType == null)
                {
                    converteer.FamilyOmschrijvingMerkType = new converteer.OmschrijvingMerkType();
                }
                // Clear runs after the null check, so a newly created and a reused instance both
                // start empty.
                converteer.FamilyOmschrijvingMerkType.Clear();
                if (converteer.FamilynameOpbouw == null)
                {
                    converteer.FamilynameOpbouw = new converteer.FamilyNameOpbouw();
                }
                converteer.FamilynameOpbouw.ClearAndReset();
                // The material helper is only emptied when it exists; it is not created here.
                if (converteer.DhgMateriaal != null)
                {
                    converteer.DhgMateriaal.doelDocument = null;
                    converteer.DhgMateriaal.MaterialId = null;
                    converteer.DhgMateriaal.elementMateriaalId = Guid.Empty;
                }
                // Both values belong to the message being handled and are cleared for every new
                // one.
                OpslaanberichtInFamilyGedaan = false;
                GeometrieVerzoeken = null;

                // Every conversion started by this method is marked with the distributor id "bcb".
                converteer.ContentDistributorId = "bcb";

                uiDoc = app.ActiveUIDocument;

                doc = uiDoc.Document;

                // A project without a file path cannot be handled. This holds only when both the
                // active document and RevitDocument have no path, and a family document is exempt.
                // The user is told first, then the exception aborts the whole handling, so the
                // caller must catch it.
                if (doc != null && !doc.IsFamilyDocument && String.IsNullOrEmpty(doc.PathName) &&
                    RevitDocument != null && String.IsNullOrEmpty(RevitDocument.PathName))
                {
                    // Melding geven dat project eerst opgeslagen moet worden
                    UIHelperFuncties.ProjectMoetEerstOpgeslagenWordenMelding();
                    throw new Exception("Project niet opgeslagen.");
                }

                // A previous call that placed beams, windows/doors or a filled region leaves an
                // order here together with LastConvRslt. This call then only runs that
                // post-processing on the active document and returns, without reading any message.
                // Errors are written to debug output and swallowed, and finally clears both fields
                // so the step runs once.
                if (NabehandelingsOpdracht != eNabehandeling.nbNone)
                {
                    PerfTimer.Title = "Nabehandeling";
                    PerfTimer.ResultPath = @"C:\temp";
                    PerfTimer.ShowResults = false;
                    try
                    {
                        if (uiDoc != null && uiDoc.IsValidObject)
                        {
                            NabehandelingInstanties(uiDoc, LastConvRslt, NabehandelingsOpdracht);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                    }
                    finally
                    {
                        LastConvRslt = null;
                        NabehandelingsOpdracht = eNabehandeling.nbNone;
                    }
                    // The empty string is what every path returns that ends without a conversion.
                    return string.Empty;
                }

                // Cleared here as well, so an old LastConvRslt is never paired with an order that
                // a later step of this message sets.
                LastConvRslt = null;
                NabehandelingsOpdracht = eNabehandeling.nbNone;

                converteer.ElementMaterial = null;

                // Om plaatsverzoek-via-Revit-module toch eerst mee te verhuizen naar Revit window
                if (IsPlaatsverzoekVanBCB)
                {
                    // The foreground call and SetFocus both use revitWindowHandle, so the dialogs
                    // and placement that follow open in front of the Revit window with keyboard
                    // focus.
                    SetForegroundWindow(revitWindowHandle);

                    SetFocus(revitWindowHandle);
                }

                // Without a read message or target document there is nothing to convert.
                if (GelezenBericht == null)
                {
                    return string.Empty;
                }

                if (GelezenBericht == null || RevitDocument == null)
                {
                    return string.Empty;
                }

                // From here on the message is handled through berichtSketchUpNaarRevit; later
                // steps change its Omschrijving, PlaatsingsLaag and Forceer.
                berichtSketchUpNaarRevit = GelezenBericht;
                PerfTimer.Title = berichtSketchUpNaarRevit.Omschrijving;
                PerfTimer.ResultPath = @"C:\temp";
                PerfTimer.ShowResults = false;

                // isKozijn steers every frame-specific step below: the line-shaped option is
                // skipped, the converter is marked as a frame-module frame, and a placed window or
                // door gets the nbWindowDoor post-processing.
                isKozijn = DhRvTemplateFunctionData.IsDitEenBCBKozijn(berichtSketchUpNaarRevit);

                // Cleared for each message. It is checked before the exit after the frame overview
                // and at the very end to decide whether SyncWithoutRelinquishing runs.
                DoSyncCentralModel = false;

                // Headless requests skip the whole interactive frame selection and go straight to
                // conversion.
                if (IsHeadlessVerzoek == false)
                {
                    if (isKozijnVanCad == false)
                    {
                        // A frame message whose description ends with converteer.KozijnVolgensCAD
                        // counts as a frame drawn from CAD; both conditions must hold.
                        bool zijnKozijnMet = berichtSketchUpNaarRevit.Omschrijving.EndsWith(converteer.KozijnVolgensCAD);
                        isKozijnVanCad = isKozijn && zijnKozijnMet;

                        // A message whose description equals converteer.ToonKozijnoverzichtVerzoek
                        // only opens the frame placement dialog; this call then returns without
                        // converting anything.
                        if (isKozijnVanCad == false &&
                            berichtSketchUpNaarRevit.Omschrijving.Equals(converteer.ToonKozijnoverzichtVerzoek))
                        {
                            isKozijnVanCad = true;
                            converter = null;

                            // The dialog runs on its own form instance, which the using block
                            // disposes after the handler below is detached.
                            using (var eigenPlaatsDialog = new DhBerichtOnderschepper())
                            {
                                string dataXml = string.Empty;
                                ExternalCommandData commandData = null;
                                Result toonKozDialoogResult;
                                PlaatsKozijnDialoogActie pkdActie;
                                // dataXml starts empty and is passed by ref; commandData is null
                                // because no external command started this dialog.
                                toonKozDialoogResult = eigenPlaatsDialog.ToonPlaatsKozijnDialoog(app, uiDoc, doc, ref dataXml,
                                    out pkdActie, commandData);

                                // Only a successful dialog with the place action and no returned
                                // XML hooks the instance handler and leaves nbWindowDoor as order.
                                // The next call then post-processes the placed windows or doors
                                // through the early branch at the top.
                                if (string.IsNullOrEmpty(dataXml) && toonKozDialoogResult == Result.Succeeded &&
                                    pkdActie == PlaatsKozijnDialoogActie.PKA_Plaatsen)
                                {
                                    eigenPlaatsDialog.AddOnDocChangeFamInstance(app);
                                    NabehandelingsOpdracht = eNabehandeling.nbWindowDoor;
                                    app.ActiveUIDocument.Application.Application.DocumentChanged -=
                                        new EventHandler<DocumentChangedEventArgs>(eigenPlaatsDialog.OnDocumentChanged);
                                }
                            }
                            return string.Empty;
                        }
                    }

                    // A second way to recognise a CAD frame: the category maps to the detail-items
                    // template and the description ends with the CAD suffix, even when isKozijn is
                    // false.
                    if (isKozijnVanCad == false)
                    {
                        var plaatsData = new DhRvTemplateFunctionData();
                        DhRvTemplateFunctionData.DhCategoryBenamingen plaatsCategorie =
                            plaatsData.GeefDhCategoryNaam(berichtSketchUpNaarRevit.RevitCategory);
                        if (plaatsCategorie ==
                            DhRvTemplateFunctionData.DhCategoryBenamingen.DHCAT_TemplatesASRELATED_Detail_Items &&
                            berichtSketchUpNaarRevit.Omschrijving.EndsWith(converteer.KozijnVolgensCAD))
                        {
                            isKozijnVanCad = true;
                        }
                    }

                    if (isKozijnVanCad)
                    {
                        // For a workshared document, the latest model is reloaded before the
                        // overview, but only when CanEnableWorksharing also returns true.
                        if (doc.IsWorkshared)
                        {
                            if (doc.CanEnableWorksharing())
                            {
                                ReloadLatestWithMessage(doc, false);
                            }
                        }

                        bool plaatstKozijn;
                        bool afbreken;
                        // The loop repeats only while plaatstKozijn is true, which is set after a
                        // delete. For example, deleting a frame sets both flags; the next pass
                        // resets both to false and shows the overview again. Picking a frame or
                        // cancelling ends the loop.
                        do
                        {
                            // The overview-request description never gets a converter here; any
                            // other message gets one the first time round, and it is reused on
                            // later passes.
                            if ((converter == null) &&
                                !berichtSketchUpNaarRevit.Omschrijving.Equals(converteer.ToonKozijnoverzichtVerzoek))
                            {
                                converter = new converteer(RevitDocument, "", berichtSketchUpNaarRevit);
                            }

                            string kozijnserie = string.Empty;
                            if (converter != null)
                            {
                                // The series from the message "serie" property is passed by ref,
                                // so the overview can return a different series.
                                kozijnserie = converter.geefEigenschapUitBCB("serie");
                            }

                            plaatstKozijn = false;
                            afbreken = false;

                            Element deKozijnOfSymbol;
                            // The result is a frame name to place, a name with the prefix
                            // "Verwijder kozijn: " for a delete, or empty when the user cancels.
                            kozijnNamen = ToonKozijnOverzicht(uiDoc, doc, ref kozijnserie, converter, out deKozijnOfSymbol);

                            if (!string.IsNullOrEmpty(kozijnNamen))
                            {
                                // For a delete the prefix is stripped, so "Verwijder kozijn: K01"
                                // becomes "K01". The family is deleted only when the overview
                                // returned a valid FamilySymbol whose family and the UI document
                                // are valid. The failure message prefers the symbol name over the
                                // stripped text.
                                if (!string.IsNullOrEmpty(kozijnNamen) && kozijnNamen.StartsWith("Verwijder kozijn: "))
                                {
                                    const string prefix = "Verwijder kozijn: ";
                                    kozijnNamen = kozijnNamen.Remove(0, prefix.Length);
                                    string sVerwDoor = kozijnNamen;
                                    var dat = false;
                                    var nogExisterendFamilyInstanceSymbol = deKozijnOfSymbol as FamilySymbol;
                                    if (nogExisterendFamilyInstanceSymbol != null &&
                                        nogExisterendFamilyInstanceSymbol.IsValidObject)
                                    {
                                        sVerwDoor = nogExisterendFamilyInstanceSymbol.Name;
                                        Family nogExisterendFamilyInstanceSymbolFamily =
                                            nogExisterendFamilyInstanceSymbol.Family;
                                        if (nogExisterendFamilyInstanceSymbolFamily != null &&
                                            nogExisterendFamilyInstanceSymbolFamily.IsValidObject &&
                                            uiDoc != null &&
                                            uiDoc.IsValidObject)
                                        {
                                            dat = Utils.DeleteFamily(uiDoc.Document, nogExisterendFamilyInstanceSymbolFamily,
                                                "BCB: " + kozijnNamen);
                                        }
                                    }
                                    // Shown when no valid symbol was returned or
                                    // Utils.DeleteFamily reported false.
                                    if (!dat)
                                    {
                                        new TaskDialog("Kozijnoverzicht")
                                        {
                                            MainInstruction = "Kozijn verwijderen niet gelukt.",
                                            MainContent = "Het kozijn " + sVerwDoor + " uit het project verwijderen is niet gelukt.",
                                            CommonButtons = TaskDialogCommonButtons.Ok
                                        }.Show();
                                    }
                                    // Setting both flags makes the loop show the overview again
                                    // after the delete; afbreken is reset at the top of that pass,
                                    // so a delete alone never ends the handling.
                                    afbreken = true;
                                    plaatstKozijn = true;
                                }
                                else
                                {
                                    // The chosen frame name replaces the message description, and
                                    // the chosen series and the frame image are kept for the
                                    // converter.
                                    berichtSketchUpNaarRevit.Omschrijving = kozijnNamen;
                                    merkAndereDoorspuling = kozijnserie;
                                    kozijnLogooos = GetKozijnImage();
                                }
                            }
                            else
                            {
                                // An empty result means the user cancelled the overview.
                                afbreken = true;
                            }
                        } while (plaatstKozijn);

                        // After a cancel the handling stops here, before any transaction group is
                        // opened; the central model is synchronised only when a step above asked
                        // for it.
                        if (afbreken)
                        {
                            if (DoSyncCentralModel)
                            {
                                SyncWithoutRelinquishing(doc);
                            }
                            return string.Empty;
                        }
                    }
                }
            }
            #endregion

            #region conversie
            // All remaining work runs with a progress dialog owned by the Revit window; it is
            // disposed when this block ends, on every return inside it.
            using (var progress = new FormVoortgang(revitWindowHandle))
            {
                ConversieResultaat convRslt = null;

                bool istPasGebruik = false;

                Autodesk.Revit.DB.TransactionGroup transBerichtAfhandeling;
                TransactionStatus statusBerichtAfhandeling;

                string revitFamilyNaam = string.Empty;
                string revitFamilyTypeNaam = string.Empty;
                string revitClassName = string.Empty;

                // The progress dialog is put in a static field so conversion code elsewhere can
                // report progress through it.
                converteer.progress = progress;
                converteer.SorteerFamilyParameters = true;

                List<ElementId> selectedFamInstIds;
                FamilySymbol convRsltFamilySymbol;

                using (var watchVoorbereiden = new PerfTimer("AfhandelenBCBBericht (voorbereiden conversie)"))
                {
                    // One TransactionGroup wraps all transactions of this message, so the user
                    // sees one undo step. It is ended only by SluitBerichtAfhandelingTransactie:
                    // false on each early return rolls it back, true commits it.
                    transBerichtAfhandeling =
                        new Autodesk.Revit.DB.TransactionGroup(doc);
                    statusBerichtAfhandeling =
                        transBerichtAfhandeling.Start("BCB: Plaats object");

                    progress.ZetVoortgang(5, "voorbereiden conversie");

                    // Headless requests switch ProjectUtils to server mode and point the document
                    // path to ServerDoneMap. Interactive requests update the path only when
                    // ProjectUtils says it is needed, and then with an empty path.
                    if (IsHeadlessVerzoek)
                    {
                        ProjectUtils.IsServerVersie = true;
                        ProjectUtils.updatePadInDocument(doc, ServerDoneMap);
                    }
                    else
                    {
                        if (ProjectUtils.UpdateProjectpadInDocumentNodig)
                        {
                            ProjectUtils.updatePadInDocument(doc, "");
                        }
                    }

                    if ((string.IsNullOrEmpty(berichtSketchUpNaarRevit.PlaatsingsLaag) ||
                         berichtSketchUpNaarRevit.PlaatsingsLaag == ("--")))
                    {
                        berichtSketchUpNaarRevit.PlaatsingsLaag = "01";
                        // onnodig streepjes lastig bij filteren
                    }

                    // Forbidden characters in the description are replaced by a space before the
                    // description is used for naming and stored as family description.
                    berichtSketchUpNaarRevit.Omschrijving =
                        Utils.VerwijderVerbodenKaraktersExtended(berichtSketchUpNaarRevit.Omschrijving, ' ');
                    ZetFamilyOmschrijvingMerkType(berichtSketchUpNaarRevit);
                    // Despite its name, the flag ends true only when the IFC class is neither
                    // IFCWINDOW nor IFCDOOR and the category is neither "windows" nor "doors"
                    // (case-insensitive). For example, IFCWALL with "Walls" gives true, while
                    // IFCDOOR gives false without checking the category.
                    bool isWindowOrDoor = berichtSketchUpNaarRevit.IFCKlasse != "IFCWINDOW" &&
                                            berichtSketchUpNaarRevit.IFCKlasse != "IFCDOOR";
                    if (isWindowOrDoor)
                    {
                        isWindowOrDoor = !berichtSketchUpNaarRevit.RevitCategory.Equals("windows",
                                            StringComparison.CurrentCultureIgnoreCase) &&
                                         !berichtSketchUpNaarRevit.RevitCategory.Equals("doors",
                                            StringComparison.CurrentCultureIgnoreCase);
                    }

                    // Furniture handling applies only to interactive requests; a headless
                    // furniture message gets false.
                    bool isFurniture = berichtSketchUpNaarRevit.IFCKlasse.ToLower() == "ifcfurnishingelement" &&
                                       IsHeadlessVerzoek == false;
                    VoorbereidingDhgNaarRevit(berichtSketchUpNaarRevit.Inhoud.Container,
                        isWindowOrDoor,
                        isFurniture,
                        berichtSketchUpNaarRevit.CoarseSchaal,
                        berichtSketchUpNaarRevit.MediumSchaal,
                        berichtSketchUpNaarRevit.FineSchaal
                    );

                    progress.ZetVoortgang(10, "uitlezen BCB eigenschappen");
                    // Created here when the frame overview did not already make one.
                    if (converter == null)
                    {
                        converter = new converteer(RevitDocument, "", berichtSketchUpNaarRevit);
                        string namn1 = converter.FamilyNaam;
                    }

                    converter.IsKozijnModuleKozijn = isKozijn;
                    // Polygons per scale set on this form replace those the converter built from
                    // the message.
                    if (EigenPolygonenPerSchaalSet != null)
                    {
                        converter.polygonenPerSchaalSet = EigenPolygonenPerSchaalSet;
                    }

                    // istPasGebruik is true when the source is a native rfa, an rfa from storage
                    // or an rfa basis. In that case a non-empty converter type name replaces the
                    // static type name, and ReOrder runs only when that value actually changed.
                    istPasGebruik = converter.BronIsNativeRfa;

                    if (istPasGebruik == false)
                    {
                        istPasGebruik = converter.GebruikBCBRfaUitStorage || converter.GebruikRfaBasis;
                    }
                    if (istPasGebruik && string.IsNullOrEmpty(converter.RevitFamilyTypeName) == false)
                    {
                        if (converteer.FamilyOmschrijvingMerkType.Type != converter.RevitFamilyTypeName)
                        {
                            converteer.FamilyOmschrijvingMerkType.Type = converter.RevitFamilyTypeName;
                            converteer.FamilyOmschrijvingMerkType.ReOrder();
                        }
                    }

                    bool isDraadLijnVormig = false;
                    // The "wizard" property serves as reserve description when the template data
                    // are looked up.
                    string omschrijving = converter.geefEigenschapUitBCB("wizard");
                    // The line-shaped placement option is read only for non-frames; frames always
                    // pass false.
                    if (isKozijn == false)
                    {
                        isDraadLijnVormig = EigenschapDh.GeefLogischeWaarde(
                            converter.geefEigenschapUitBCB("plaatsoptie SOLRADEX lijnvormig"));
                    }

                    string logOmschrijving = berichtSketchUpNaarRevit.Omschrijving;
                    var rvTempFuncData = new DhRvTemplateFunctionData(
                        berichtSketchUpNaarRevit,
                        RevitDocument,
                        converter.BcbRevitTemplateOverride,
                        berichtSketchUpNaarRevit.RevitCategory,
                        berichtSketchUpNaarRevit.Omschrijving, // omschrijvingResult
                        omschrijving, // reserve omschrijvingResult
                        isDraadLijnVormig,
                        false);

                    // Without a usable template and conversion function nothing can be made. This
                    // early return rolls back the transaction group opened above.
                    if (rvTempFuncData == null || !rvTempFuncData.InvoerOk)
                    {
                        SluitBerichtAfhandelingTransactie(ref transBerichtAfhandeling, ref statusBerichtAfhandeling, string.Empty, false);
                        return string.Empty;
                    }
                    // The frame image is set even when it is empty, which happens for every
                    // message that did not come through the frame overview.
                    converter.ZetPNGImage(kozijnLogooos, false);

                    // For a CAD frame with a chosen frame name, each occurrence of the CAD suffix
                    // in the measure data is replaced by that name. For example, data ending in
                    // the suffix ends in the chosen frame name instead.
                    if (string.IsNullOrEmpty(meetdataString))
                    {
                        meetdataString = converter.GeefMeetData();
                        if (!string.IsNullOrEmpty(meetdataString) &&
                            isKozijnVanCad && !string.IsNullOrEmpty(kozijnNamen))
                        {
                            if (meetdataString.Contains(converteer.KozijnVolgensCAD))
                                meetdataString = meetdataString.Replace(converteer.KozijnVolgensCAD,
                                    kozijnNamen);
                        }
                    }
                    converter.ZetMeetData(meetdataString, false);

                    if (!string.IsNullOrEmpty(merkAndereDoorspuling))
                    {
                        converter.ZetSerie(merkAndereDoorspuling, false);
                    }

                    // logOmschrijving was taken just before the template data were built, so this
                    // detects a description changed by that constructor or the converter calls
                    // after it; the static family description then follows.
                    if (logOmschrijving != berichtSketchUpNaarRevit.Omschrijving)
                    {
                        converteer.FamilyOmschrijvingMerkType.Omschrijving =
                            berichtSketchUpNaarRevit.Omschrijving;
                    }
                    // The family template chosen by the template data becomes the converter
                    // override.
                    if (rvTempFuncData.FamilySjabloonNaam != converter.BcbRevitTemplateOverride)
                    {
                        converter.BcbRevitTemplateOverride = rvTempFuncData.FamilySjabloonNaam;
                    }

                    // For a family stretchable in one direction that comes from an rfa basis or
                    // native rfa, the converter conversion function wins over the one the template
                    // data picked.
                    if (converter.IsRekbaarInEenRichting)
                    {
                        if (converter.GebruikRfaBasis || converter.BronIsNativeRfa)
                        {
                            if (rvTempFuncData.ConversieFunctie != converter.ConversieFunctie)
                            {
                                rvTempFuncData.ConversieFunctie = converter.ConversieFunctie;
                            }
                        }
                    }
                    rvTempFuncData.IsKozijnModuleKozijn = isKozijn;
                    converter.SjabloonEnFunctieData = rvTempFuncData;
                }

                using (var watchDialoog = new PerfTimer("AfhandelenBCBBericht (dialogen conversie)"))
                {
                    // The variant dialog can cancel the whole conversion, which rolls back the
                    // group. A non-cancelled result is kept as a starting value that later lookups
                    // may replace.
                    convRslt = ToonDialoogVoorVariantPlaatsingen(converter);
                    if (convRslt != null && convRslt.ConversieGeannuleerd)
                    {
                        SluitBerichtAfhandelingTransactie(ref transBerichtAfhandeling, ref statusBerichtAfhandeling, string.Empty, false);
                        return string.Empty;
                    }

                    // When the converter proposes a new conversion function, its message replaces
                    // the working message and the family name is rebuilt.
                    if (converter.VoorstelNieuweConversieFunctie)
                    {
                        berichtSketchUpNaarRevit = converter.Bericht;
                        converter.GenereerFamilyNaamOpnieuw = true;
                        berichtSketchUpNaarRevit = converter.Bericht;
                    }

                    // A placeholder layer "01" or "--" is replaced by an NL-SfB code derived from
                    // category and description; when none is found it falls back to "01".
                    if (berichtSketchUpNaarRevit.PlaatsingsLaag == "01" || berichtSketchUpNaarRevit.PlaatsingsLaag == "--")
                    {
                        string nlSfbCode = converteer.GeefGecorigeerdeNlSfBCode(berichtSketchUpNaarRevit.RevitCategory, berichtSketchUpNaarRevit.Omschrijving);
                        if (!string.IsNullOrEmpty(nlSfbCode))
                        {
                            berichtSketchUpNaarRevit.PlaatsingsLaag = nlSfbCode;
                        }
                        else
                        {
                            berichtSketchUpNaarRevit.PlaatsingsLaag = "01";
                        }
                    }
                    #region draadVrijTekenen
                    // For free-drawn objects, each dimension above 0.8 replaces any existing
                    // property of that name with a new writable property in mm whose value is
                    // forced. For example, dikte 20 gives a "dikte" property of 20 and type name
                    // pattern "[dikte]mm". dikte 0.5 with breedte 600 and hoogte 300 gives
                    // "[breedte]x[hoogte]" instead.
                    if (berichtSketchUpNaarRevit.IsVrijTekenen)
                    {
                        double dikte = converter.BcbDikte;
                        double breedte = converter.BcbBreedte;
                        double hoogte = converter.BcbHoogte;

                        EigenschapDh dikteProp = ZoekEigenschap("dikte");
                        EigenschapDh breedteProp = ZoekEigenschap("breedte");
                        EigenschapDh hoogteProp = ZoekEigenschap("hoogte");
                        EigenschapDh lengteProp = ZoekEigenschap("lengte");

                        if (dikte > 0.8)
                        {
                            const string dikteDefaultWaarde = "";
                            if (dikteProp != null)
                            {
                                converteer.BCBEigenschappen.Eigenschappen.Remove(dikteProp);
                                dikteProp = null;
                            }
                            var op =
                                new EigenschapDh(
                                    "dikte",
                                    dikteDefaultWaarde,
                                    dikte,
                                    string.Empty,
                                    false,
                                    ParameterSoort.Met_eenheid,
                                    true,
                                    "mm",
                                    false);
                            op.ReadOnly = false;
                            op.IsFormula = false;
                            op.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(op);
                        }

                        if (breedte > 0.8)
                        {
                            const string breedteDefaultWaarde = "";
                            if (breedteProp != null)
                            {
                                converteer.BCBEigenschappen.Eigenschappen.Remove(breedteProp);
                                breedteProp = null;
                            }
                            var op =
                                new EigenschapDh(
                                    "breedte",
                                    breedteDefaultWaarde,
                                    breedte,
                                    string.Empty,
                                    false,
                                    ParameterSoort.Met_eenheid,
                                    true,
                                    "mm",
                                    false);
                            op.ReadOnly = false;
                            op.IsFormula = false;
                            op.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(op);
                        }
                        if (hoogte > 0.8)
                        {
                            const string hoogteDefaultWaarde = "";
                            if (hoogteProp != null)
                            {
                                converteer.BCBEigenschappen.Eigenschappen.Remove(hoogteProp);
                                hoogteProp = null;
                            }
                            var op =
                                new EigenschapDh(
                                    "hoogte",
                                    hoogteDefaultWaarde,
                                    hoogte,
                                    string.Empty,
                                    false,
                                    ParameterSoort.Met_eenheid,
                                    true,
                                    "mm",
                                    false);
                            op.ReadOnly = false;
                            op.IsFormula = false;
                            op.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(op);
                        }
                        // Properties replaced above were set to null, so for those names these
                        // calls receive null; found properties that were not replaced, including
                        // lengte, are passed as found.
                        SetEigenschapVrijtekenen(ref hoogteProp);
                        SetEigenschapVrijtekenen(ref lengteProp);
                        SetEigenschapVrijtekenen(ref breedteProp);
                        SetEigenschapVrijtekenen(ref dikteProp);
                        // Thickness takes precedence; breedte and hoogte set the type name pattern
                        // only when both exceed 0.8 and dikte does not.
                        if (dikte > 0.8)
                        {
                            const string modelNaamOpbouw = "[dikte]mm";
                            converter.RevitFamilyTypeNameOpbouw = modelNaamOpbouw;
                        }
                        else if (hoogte > 0.8 &&
                            breedte > 0.8)
                        {
                            const string modelNaamOpbouw = "[breedte]x[hoogte]";
                            converter.RevitFamilyTypeNameOpbouw = modelNaamOpbouw;
                        }
                    }
                    #endregion
                }

                #region controleerProjectFolder
                using (var watchProjectfolder = new PerfTimer("AfhandelenBCBBericht (projectfolder)"))
                {
                    // Headless requests use ServerDoneMap as project folder; interactive requests
                    // have the folders checked against the document.
                    progress.ZetVoortgang(15, "projectfolder bepalen");

                    if (IsHeadlessVerzoek)
                    {
                        ProjectUtils.IsServerVersie = true;
                        ProjectUtils.projDir = ServerDoneMap;
                    }
                    else
                    {
                        ControleOfMappenKloppen(doc);
                    }
                }
                #endregion

                #region BepalenFamilyNaam
                using (var watchFamilynaam = new PerfTimer("AfhandelenBCBBericht (familynaam)"))
                {
                    // The unique family name is decided here; the converter is then told to
                    // generate its name again, so the names read below reflect this result.
                    DhRvFamEigenschappen eigenFamGegevens = BepalenUniekeFamilyNaam(berichtSketchUpNaarRevit, converter, istPasGebruik);
                    converter.GenereerFamilyNaamOpnieuw = true;
                    DhBerichtServerData serverTagInhoud = null;
                    // The headless branch runs only when the form Tag holds DhBerichtServerData
                    // and family data were found. The message description becomes the family name,
                    // and a new project document is created from a template picked by category.
                    // "Roofs", "Floors" and "Walls" each have their own .rte; any other category
                    // uses default.rte from TemplateDirectory.
                    if (IsHeadlessVerzoek && this.Tag != null && this.Tag is DhBerichtServerData && eigenFamGegevens != null)
                    {
                        serverTagInhoud = this.Tag as DhBerichtServerData;
                        converter.IsHeadlessVerzoek = true;
                        revitFamilyNaam = converter.FamilyNaam;
                        revitFamilyTypeNaam = converter.FamilyTypeNaam;
                        converter.FamilyNaam = revitFamilyNaam;
                        converter.SubCategoryName = DhRvFamData.GeefSubCategoryNaam(eigenFamGegevens);
                        converter.CategoryName = DhRvFamData.GeefCategoryNaam(eigenFamGegevens);
                        converter.FamilyTypeUitNativeRvt = DhRvFamData.GeefFamilyTypeNative(eigenFamGegevens);
                        converter.HeadlessGuid = serverTagInhoud.BestandsnaamBasis;
                        berichtSketchUpNaarRevit.Omschrijving = revitFamilyNaam;

                        if (berichtSketchUpNaarRevit.RevitCategory == "Roofs")
                        {
                            converter.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverTagInhoud.TemplateDirectory, "default_roofs.rte"));
                        }
                        else if (berichtSketchUpNaarRevit.RevitCategory == "Floors")
                        {
                            converter.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverTagInhoud.TemplateDirectory, "default_floors.rte"));
                        }
                        else if (berichtSketchUpNaarRevit.RevitCategory == "Walls")
                        {
                            converter.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverTagInhoud.TemplateDirectory, "default_walls.rte"));
                        }
                        else
                        {
                            converter.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverTagInhoud.TemplateDirectory, "default.rte"));
                        }
                    }
                    else if (eigenFamGegevens != null)
                    {
                        // When no family data were found, revitFamilyNaam and revitFamilyTypeNaam
                        // stay empty for the lookup below.
                        revitFamilyNaam = converter.FamilyNaam;
                        revitFamilyTypeNaam = converter.FamilyTypeNaam;
                        converter.CategoryName = DhRvFamData.GeefCategoryNaam(eigenFamGegevens);
                        converter.SubCategoryName = DhRvFamData.GeefSubCategoryNaam(eigenFamGegevens);
                        converter.FamilyTypeUitNativeRvt = DhRvFamData.GeefFamilyTypeNative(eigenFamGegevens);
                    }

                    // With an rfa basis the class name comes from its rfa data; otherwise the
                    // converter derives it from the message.
                    if (converter.GebruikRfaBasis && converter.CurrentRfaData != null)
                    {
                        revitClassName = converter.CurrentRfaData.CategoryRfa;
                    }
                    else
                    {
                        revitClassName = converter.BepaalRevitClasseEnPlaatsingsActie(berichtSketchUpNaarRevit);
                    }
                }
                #endregion

                #region bewaar selectie
                using (var watchSelectie = new PerfTimer("AfhandelenBCBBericht (bewaar selectie)"))
                {
                    // The current selection is kept so that a replacement and the instance
                    // parameters can use it. When the selection is empty, the reserve selection is
                    // used, filtered to elements that still exist, and written back to the UI.
                    // Errors there only go to debug output.
                    selectedFamInstIds = uiDoc.Selection.GetElementIds().ToList();
                    if (selectedFamInstIds == null || selectedFamInstIds.Count <= 0)
                    {
                        // #48397 - voorkom verlies van selectie
                        if (Utils.ReserveSelectieVanElementen != null
                            && Utils.ReserveSelectieVanElementen.Count > 0)
                        {
                            selectedFamInstIds = Utils.ReserveSelectieVanElementen;
                            try
                            {
                                List<ElementId> teBehoudenSelectie = new List<ElementId>();
                                foreach (var eltid in selectedFamInstIds)
                                {
                                    var nogbestaat = doc.GetElement(eltid);
                                    if (nogbestaat != null && nogbestaat.IsValidObject)
                                    {
                                        teBehoudenSelectie.Add(eltid);
                                    }
                                }
                                uiDoc.Selection.SetElementIds(teBehoudenSelectie);
                                selectedFamInstIds = teBehoudenSelectie;
                                uiDoc.RefreshActiveView();
                            }
                            catch (Exception e)
                            {
                                Debug.WriteLine(e.Message);
                            }
                        }
                    }
                }
                #endregion

                using (var watchConversie = new PerfTimer("AfhandelenBCBBericht (conversie)"))
                {
                    Family fam = null;
                    Element existingElem = null;
                    if (fam == null)
                    {
                        IDictionary<int, string> ovveerruleProps = null;
                        string wuidStr = string.Empty;
                        if (berichtSketchUpNaarRevit != null)
                        {
                            wuidStr = berichtSketchUpNaarRevit.WUIDAlsString;
                        }
                        // Looks up a type already in the project by the message WUID and names;
                        // override properties for system types are returned through
                        // ovveerruleProps.
                        existingElem = HaalFamilyUitProjectOpBasisVanWUID(RevitDocument, wuidStr, revitFamilyNaam,
                            revitFamilyTypeNaam, ref ovveerruleProps, "", berichtSketchUpNaarRevit,
                            converter.BronIsNativeRfa);

                        if (existingElem == null)
                        {
                            // No existing type and a sweep system family is requested: the message
                            // and converter are forced to create it.
                            if (!berichtSketchUpNaarRevit.Forceer && converter.SweepSystemFamilyGevraagd())
                            {
                                berichtSketchUpNaarRevit.Forceer = true;
                                converter.Forceer = true;
                            }
                        }
                        else
                        {
                            string wuidStrB = berichtSketchUpNaarRevit.WUIDAlsString;
                            if (existingElem is Family)
                            {
                                // Within a found family, the symbol whose name equals
                                // revitFamilyTypeNaam becomes the result. When none matches,
                                // convRslt keeps the value from the variant dialog.
                                fam = existingElem as Family;
                                foreach (ElementId famSymId in fam.GetFamilySymbolIds())
                                {
                                    FamilySymbol famSymbol = doc.GetElement(famSymId) as FamilySymbol;
                                    if (famSymbol.Name == revitFamilyTypeNaam)
                                        convRslt = new ConversieResultaat(famSymbol, wuidStrB, string.Empty, string.Empty, string.Empty);
                                }
                            }
                            else if (existingElem is FamilySymbol)
                            {
                                // familysymbol kan verwijderd zijn
                                FamilySymbol famSymbol = doc.GetElement(existingElem.Id) as FamilySymbol;
                                // The symbol is fetched again by id from the active document
                                // before its name is compared.
                                if (famSymbol.Name == revitFamilyTypeNaam)
                                    convRslt = new ConversieResultaat(famSymbol, wuidStrB, string.Empty, string.Empty, string.Empty);
                            }
                            else if (existingElem is WallType)
                            {
                                List<DhRvOpbouwPakketToRevit.BladOpbouw> bladmateriaal = null;
                                // Existing wall, floor, ceiling and roof types are wrapped without
                                // layer build-up but with the override properties found in the
                                // lookup.
                                convRslt = new ConversieResultaat(existingElem as WallType, wuidStrB, bladmateriaal, ovveerruleProps);
                            }
                            else if (existingElem is FloorType)
                            {
                                List<DhRvOpbouwPakketToRevit.BladOpbouw> bladmateriaal = null;
                                convRslt = new ConversieResultaat(existingElem as FloorType, wuidStrB, bladmateriaal, ovveerruleProps);
                            }
                            else if (existingElem is CeilingType)
                            {
                                List<DhRvOpbouwPakketToRevit.BladOpbouw> bladmateriaal = null;
                                convRslt = new ConversieResultaat(existingElem as CeilingType, wuidStrB, bladmateriaal, ovveerruleProps);
                            }
                            else if (existingElem is RoofType)
                            {
                                List<DhRvOpbouwPakketToRevit.BladOpbouw> bladmateriaal = null;
                                convRslt = new ConversieResultaat(existingElem as RoofType, wuidStrB, bladmateriaal, ovveerruleProps);
                            }
                            else if (existingElem is ElementType)
                            {
                                // A generic element type is used as is, unless a sweep system
                                // family is requested. Then an existing sweep family is preferred;
                                // failing that, system families are made when a profile id exists;
                                // otherwise creation is forced.
                                convRslt = new ConversieResultaat(existingElem as ElementType, wuidStrB, string.Empty, string.Empty, string.Empty);
                                if (!berichtSketchUpNaarRevit.Forceer && convRslt != null && converter.SweepSystemFamilyGevraagd())
                                {
                                    ConversieResultaat sysFamConvRslt = converter.GeefSweepSystemFamily(doc, revitFamilyNaam,
                                        revitFamilyTypeNaam);
                                    if (sysFamConvRslt != null)
                                    {
                                        convRslt = sysFamConvRslt;
                                    }
                                    else if (converter.ProjectProfileId != null)
                                    {
                                        if (progress != null)
                                        {
                                            progress.ZetVoortgang(20, "Sytem Families aanmaken");
                                        }
                                        converter.CreateSystemFamilyForceer = berichtSketchUpNaarRevit.Forceer;
                                        convRslt = converter.MaakSystemFamilies(converter.familytypesLijnVormig,
                                            converter.plaatsLijnVormigfamilytype, ref convRslt);
                                    }
                                    else
                                    {
                                        berichtSketchUpNaarRevit.Forceer = true;
                                        converter.Forceer = true;
                                    }
                                }
                            }
                            else
                            {
                                // Any other element kind counts as not found, so a new family is
                                // made below.
                                existingElem = null;
                            }
                        }
                    }

                    // A new family is made when nothing was found, when creation is forced, or for
                    // any frame, so a frame is always rebuilt from the message.
                    if (existingElem == null || berichtSketchUpNaarRevit.Forceer || converter.IsEenKozijn)
                    {
                        // Frame type parameters are cleared, then read from the selected
                        // instances, stopping at the first for which GeefKozijnTypeParameters
                        // returns a non-empty set.
                        converteer.KozijnTypeParametersVerwerkt = false;
                        KozijnTypeParameters.Clear();
                        if (converter.IsEenKozijn)
                        {
                            foreach (ElementId famInstId in selectedFamInstIds)
                            {
                                Dictionary<string, object> kParameters = GeefKozijnTypeParameters(uiDoc, famInstId);
                                if (kParameters != null && kParameters.Count > 0)
                                {
                                    break;
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(FamilyNaamMetOverride))
                        {
                            converter.FamilyNaam = FamilyNaamMetOverride;
                        }

                        progress.ZetVoortgang(20, "aanmaken Family");
                        converter.BCBClassName = revitClassName;
                        converter.Geometrie = berichtSketchUpNaarRevit.Inhoud.Container;

                        // The converter receives the geometry and class name first;
                        // MaakNieuweFamily also gets the rfa file name from the message.
                        convRslt = converter.MaakNieuweFamily(doc, revitFamilyNaam, revitFamilyTypeNaam, progress, berichtSketchUpNaarRevit.RfaBestandsnaam);

                        if (convRslt == null)
                        {
                            // #6267
                            SluitBerichtAfhandelingTransactie(ref transBerichtAfhandeling, ref statusBerichtAfhandeling, string.Empty, false);
                            return string.Empty;
                        }

                        // When only a profile family was requested, a successful result is
                        // committed and the handling ends without placement.
                        if (convRslt.ConversieGelukt && converter.MaakAlleenProfielFamily)
                        {
                            SluitBerichtAfhandelingTransactie(ref transBerichtAfhandeling, ref statusBerichtAfhandeling, string.Empty, true);
                            progress.ZetVoortgang(100, "Gereed");
                            return string.Empty;
                        }
                    }

                    // A missing or failed conversion rolls back every change of this message.
                    if (convRslt == null || !convRslt.ConversieGelukt)
                    {
                        SluitBerichtAfhandelingTransactie(ref transBerichtAfhandeling, ref statusBerichtAfhandeling, string.Empty, false);

                        if (progress != null)
                        {
                            progress.ZetVoortgang(100, "Afgebroken");
                        }
                        return string.Empty;
                    }

                    // Reset, tenzij bij een plaatsverzoek een RegionType is aangemaakt
                    if (!(IsPlaatsverzoekVanBCB || IsPlaatsverzoekVanSOLRADEX) || !convRslt.ConversieGelukt || convRslt.type != ConversieResultaat.ResultaatType.RegionType)
                    {
                        AddedElementIds.Clear();
                    }

                    // geplaatste objecten oppakken
                    if (IsPlaatsverzoekVanBCB || IsPlaatsverzoekVanSOLRADEX)
                    {
                        // Subscribe to the document change event
                        AddOnDocChanged(UIApplication);
                        if (convRslt != null)
                        {
                            // Type 0 is a FamilySymbol. Element ids returned by PlaatsOfVervang
                            // are removed from the reserve selection and from the kept selection,
                            // so they are not treated as selected elements afterwards.
                            if (convRslt.ConversieGelukt && convRslt.type == 0)
                            {
                                bool wasElementSelected;
                                List<ElementId> elIdsFiltered;
                                wasElementSelected = PlaatsOfVervang(null, null, uiDoc, convRslt.FamilySymbol,
                                    out elIdsFiltered, IsHeadlessVerzoek);
                                if (Utils.ReserveSelectieVanElementen != null
                                    && Utils.ReserveSelectieVanElementen.Count > 0)
                                {
                                    foreach (var pt in elIdsFiltered)
                                    {
                                        try
                                        {
                                            Utils.ReserveSelectieVanElementen.Remove(pt);
                                            if (selectedFamInstIds != null && selectedFamInstIds.Count > 0)
                                                selectedFamInstIds.Remove(pt);
                                        }
                                        catch (Exception e)
                                        {
                                            // ignore
                                            Debug.Write(e);
                                        }
                                    }
                                }

                                // When placement worked on a selection and produced no new ids,
                                // the remaining selected ids count as added, so instance
                                // parameters are written to them later.
                                if (wasElementSelected && AddedElementIds.Count == 0 && selectedFamInstIds.Count > 0)
                                {
                                    foreach (var pt in selectedFamInstIds)
                                    {
                                        AddedElementIds.Add(pt);
                                    }
                                }

                                // A non-frame beam or column without a set material leaves nbBeam
                                // as order with this result, for the next call to finish.
                                if (!isKozijn && !converteer.MateriaalIsGezet &&
                                    convRslt.FamilySymbol != null &&
                                    convRslt.FamilySymbol.IsValidObject)
                                {
                                    string categoryName = string.Empty;
                                    categoryName = convRslt.FamilySymbol.Category.Name.ToString();
                                    if (categoryName == "Structural Framing" ||
                                        categoryName == "Structural Columns")
                                    {
                                        AddOnDocChangeFamInstance(UIApplication);
                                        NabehandelingsOpdracht = eNabehandeling.nbBeam;
                                        LastConvRslt = convRslt;
                                    }
                                }

                                // A frame that became a window or door leaves nbWindowDoor as
                                // order for the next call.
                                if (isKozijn &&
                                    convRslt.FamilySymbol != null && convRslt.FamilySymbol.IsValidObject)
                                {
                                    ElementId categoryId = convRslt.FamilySymbol.Category.Id;
                                    if (categoryId.Equals(new ElementId(BuiltInCategory.OST_Windows)) ||
                                        categoryId.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                                    {
                                        AddOnDocChangeFamInstance(UIApplication);
                                        NabehandelingsOpdracht = eNabehandeling.nbWindowDoor;
                                        LastConvRslt = convRslt;
                                    }
                                }
                            }
                            else if (convRslt.ConversieGelukt &&
                                     convRslt.type == ConversieResultaat.ResultaatType.RegionType &&
                                     AddedElementIds.Count == 0)
                            {
                                // A region is placed only when no ids were kept, and
                                // nbFilledRegion is left as order.
                                regionUI.PlaatsRegion(uiDoc, convRslt.RegionType, this.NlSfbLaag);
                                AddOnDocChangedVrijTekenen(UIApplication);
                                NabehandelingsOpdracht = eNabehandeling.nbFilledRegion;
                                LastConvRslt = convRslt;
                            }
                            else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.AreaData)
                            {
                                // Areas and rooms are placed with VerwerkGeplaatsteRoomsEnAreas as
                                // callback for the placed instance ids.
                                DoVerwerkInstantieIds = VerwerkGeplaatsteRoomsEnAreas;
                                ruimteUI.PlaatsOppervlak(app, convRslt.areaData.tag, convRslt.Wuid, berichtSketchUpNaarRevit.Omschrijving, DoVerwerkInstantieIds);
                            }
                            else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.RoomData)
                            {
                                DoVerwerkInstantieIds = VerwerkGeplaatsteRoomsEnAreas;
                                ruimteUI.PlaatsRuimte(app, convRslt.ruimteData.tag, convRslt.Wuid, berichtSketchUpNaarRevit.Omschrijving, DoVerwerkInstantieIds);
                            }

                            RemoveOnDocChanged(UIApplication);
                        }
                    }

                    // Voor intekenen Wall, Floor, Roof, Ceiling, vv naar model
                    if (convRslt != null)
                    {
                        // For system types, the message and type parameters are stored on the type
                        // first; interactive requests then start drawing it in the model.
                        if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.WallType)
                        {
                            OpslaanBerichtInWallType(RevitDocument, berichtSketchUpNaarRevit, convRslt.WallType, convRslt.OpbouwBladen, convRslt.SubWuids);
                            OpslaanTypeParametersElement(RevitDocument, berichtSketchUpNaarRevit, convRslt.WallType,
                                berichtSketchUpNaarRevit.PlaatsingsLaag,
                                berichtSketchUpNaarRevit.Merk, converteer.GeefRevitSysteemModelStr(berichtSketchUpNaarRevit), berichtSketchUpNaarRevit.KeyNote);

                            if (!IsHeadlessVerzoek)
                                wandenUI.PlaatsWand(uiDoc, convRslt.WallType, this.NlSfbLaag);
                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.RoofType)
                        {
                            OpslaanBerichtInRoofType(RevitDocument, berichtSketchUpNaarRevit, convRslt.Rooftype, convRslt.OpbouwBladen, convRslt.SubWuids);
                            OpslaanTypeParametersElement(RevitDocument, berichtSketchUpNaarRevit, convRslt.Rooftype,
                                berichtSketchUpNaarRevit.PlaatsingsLaag,
                                berichtSketchUpNaarRevit.Merk, converteer.GeefRevitSysteemModelStr(berichtSketchUpNaarRevit), berichtSketchUpNaarRevit.KeyNote);

                            if (!IsHeadlessVerzoek)
                                DakenUI.PlaatsDak(uiDoc, convRslt.Rooftype, this.NlSfbLaag);
                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.FloorType)
                        {
                            OpslaanBerichtInFloorType(RevitDocument, berichtSketchUpNaarRevit, convRslt.FloorType, convRslt.OpbouwBladen, convRslt.SubWuids);
                            OpslaanTypeParametersElement(RevitDocument, berichtSketchUpNaarRevit, convRslt.FloorType,
                                berichtSketchUpNaarRevit.PlaatsingsLaag,
                                berichtSketchUpNaarRevit.Merk, converteer.GeefRevitSysteemModelStr(berichtSketchUpNaarRevit), berichtSketchUpNaarRevit.KeyNote);

                            if (!IsHeadlessVerzoek)
                                VloerenUI.PlaatsVloer(uiDoc, convRslt.FloorType, this.NlSfbLaag);

                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.CeilingType)
                        {
                            OpslaanBerichtInCeilingType(RevitDocument, berichtSketchUpNaarRevit, convRslt.CeilingType, convRslt.OpbouwBladen, convRslt.SubWuids);
                            OpslaanTypeParametersElement(RevitDocument, berichtSketchUpNaarRevit, convRslt.CeilingType,
                                berichtSketchUpNaarRevit.PlaatsingsLaag,
                                berichtSketchUpNaarRevit.Merk, converteer.GeefRevitSysteemModelStr(berichtSketchUpNaarRevit), berichtSketchUpNaarRevit.KeyNote);

                            if (!IsHeadlessVerzoek)
                                PlafondsUI.PlaatsPlafond(uiDoc, convRslt.CeilingType, this.NlSfbLaag);
                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.ElementType)
                        {
                            OpslaanBerichtInElementType(RevitDocument, berichtSketchUpNaarRevit, convRslt.ElementType);
                            OpslaanTypeParametersElement(RevitDocument, berichtSketchUpNaarRevit, convRslt.ElementType,
                                berichtSketchUpNaarRevit.PlaatsingsLaag,
                                berichtSketchUpNaarRevit.Merk, converteer.GeefRevitSysteemModelStr(berichtSketchUpNaarRevit), berichtSketchUpNaarRevit.KeyNote);

                            if (!IsHeadlessVerzoek)
                                ElementenUI.PlaatsElement(uiDoc, convRslt.ElementType);
                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == 0)    // FamilySymbol
                        {
                            if (!IsHeadlessVerzoek)
                            {
                                // Instances already added are post-processed right away as beams,
                                // and the list is cleared.
                                if (AddedElementIds.Count > 0)
                                {
                                    NabehandelingInstanties(uiDoc, convRslt, eNabehandeling.nbBeam);
                                    AddedElementIds.Clear();
                                }
                            }
                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.RegionType)
                        {
                            OpslaanBerichtInRegionType(RevitDocument, berichtSketchUpNaarRevit, convRslt.RegionType);
                            // For the two free-drawing keynotes (case-insensitive), the stored
                            // keynote is replaced by the type name when one is known.
                            string ofType = berichtSketchUpNaarRevit.KeyNote;
                            if (!string.IsNullOrEmpty(revitFamilyTypeNaam))
                            {
                                if (berichtSketchUpNaarRevit.KeyNote.ToLower() == "vrij tekenen materialen"
                                    || berichtSketchUpNaarRevit.KeyNote.ToLower() == "vrij tekenen presentatie")
                                {
                                    ofType = revitFamilyTypeNaam;
                                }
                            }

                            OpslaanTypeParametersElement(RevitDocument, berichtSketchUpNaarRevit, convRslt.RegionType,
                                berichtSketchUpNaarRevit.PlaatsingsLaag,
                                berichtSketchUpNaarRevit.Merk, converteer.GeefRevitSysteemModelStr(berichtSketchUpNaarRevit), ofType);

                            if (!IsHeadlessVerzoek && AddedElementIds.Count > 0)
                            {
                                NabehandelingInstanties(uiDoc, convRslt, eNabehandeling.nbFilledRegion);
                            }
                        }
                    }

                    // Starts as the converted symbol; for a family or element type it is replaced
                    // by what OpslaanTypeParameters returns.
                    convRsltFamilySymbol = convRslt.FamilySymbol;
                    if (convRslt != null)
                    {
                        // Placeholder layers "01", "00" and "--" are corrected again. Unlike the
                        // earlier step there is no fallback, so whatever the correction returns is
                        // stored.
                        if (berichtSketchUpNaarRevit.PlaatsingsLaag == "01" || berichtSketchUpNaarRevit.PlaatsingsLaag == "00"
                                                                            || berichtSketchUpNaarRevit.PlaatsingsLaag == "--")
                        {
                            berichtSketchUpNaarRevit.PlaatsingsLaag = converteer.GeefGecorigeerdeNlSfBCode(berichtSketchUpNaarRevit.RevitCategory, berichtSketchUpNaarRevit.Omschrijving);
                        }
                        if (convRslt.ConversieGelukt && convRslt.type == 0)
                        {
                            OpslaanBerichtInFamily(RevitDocument, berichtSketchUpNaarRevit, convRslt.FamilySymbol.Family, converter.BronIsNativeRfa);
                            string famTypeName = string.Empty;
                            if (convRslt.FamilySymbol != null)
                            {
                                famTypeName = convRslt.FamilySymbol.Name;
                                // The converter type name wins over the symbol name when they
                                // differ.
                                if (string.IsNullOrEmpty(istrevitFamilyTypeNaam))
                                {
                                    istrevitFamilyTypeNaam = converter.FamilyTypeNaam;
                                }
                                if (!famTypeName.Equals(istrevitFamilyTypeNaam))
                                {
                                    famTypeName = istrevitFamilyTypeNaam;
                                }
                            }

                            // Variant types get the same type parameters first; the symbol
                            // returned for the main type is used for instance parameters and the
                            // transaction name.
                            if (convRslt != null && convRslt.VariantElementTypes != null)
                            {
                                foreach (var otherType in convRslt.VariantElementTypes)
                                {
                                    OpslaanTypeParameters(RevitDocument, berichtSketchUpNaarRevit, otherType,
                                        berichtSketchUpNaarRevit.PlaatsingsLaag,
                                        famTypeName, converter);
                                }
                            }

                            convRsltFamilySymbol =
                                OpslaanTypeParameters(RevitDocument, berichtSketchUpNaarRevit, convRslt.FamilySymbol,
                                    berichtSketchUpNaarRevit.PlaatsingsLaag,
                                    famTypeName, converter);

                            // Mirrored and left/right turning variants get frame-specific type
                            // parameters. For doors from an rfa basis whose symbol name ends with
                            // "_R", the brand is the name without its last two characters when
                            // longer than 3. For example, "D01_R" becomes "D01".
                            if (converter.Gebruik_BCB_Gepiegeld)
                            {
                                VerwerkKozijnSpecifiekeTypeParameters(RevitDocument, converter, convRsltFamilySymbol, converter.Symbol_BCB_Gespiegeld, converter.Kozijnmerk, string.Empty);
                                // These flags live on the converter and are reset once used, so
                                // they do not carry over.
                                converter.Gebruik_BCB_Gepiegeld = false;
                            }
                            else if (converter.Gebruik_BCB_LinksRechtsDraaiend)
                            {
                                if (converter.familytypeparameterszetten)
                                {
                                    string sLMerk = converter.Kozijnmerk;
                                    if (converter.GebruikRfaBasis && converter.CategoryName == "Doors" &&
                                        !string.IsNullOrEmpty(convRsltFamilySymbol.Name) &&
                                        convRsltFamilySymbol.Name.EndsWith("_R"))
                                    {
                                        sLMerk = convRsltFamilySymbol.Name;
                                        if (sLMerk.Length > 3) sLMerk = sLMerk.Remove(sLMerk.Length - 2);
                                    }
                                    VerwerkKozijnSpecifiekeTypeParameters(RevitDocument, converter, convRsltFamilySymbol, converter.Symbol_BCB_Linksdraaiend, converter.Kozijnmerk, sLMerk);
                                }
                                converter.Gebruik_BCB_LinksRechtsDraaiend = false;
                            }
                        }
                        else if (convRslt.ConversieGelukt && convRslt.type == ConversieResultaat.ResultaatType.ElementType)
                        {
                            OpslaanBerichtInElementType(RevitDocument, berichtSketchUpNaarRevit, convRslt.ElementType);
                            string famTypeName = string.Empty;
                            if (convRslt != null && convRslt.VariantElementTypes != null)
                            {
                                foreach (var otherType in convRslt.VariantElementTypes)
                                {
                                    OpslaanTypeParameters(RevitDocument, berichtSketchUpNaarRevit, otherType,
                                        berichtSketchUpNaarRevit.PlaatsingsLaag,
                                        famTypeName, converter);
                                }
                            }
                            convRsltFamilySymbol =
                                OpslaanTypeParameters(RevitDocument, berichtSketchUpNaarRevit, convRslt.ElementType,
                                    berichtSketchUpNaarRevit.PlaatsingsLaag,
                                    famTypeName, converter);
                        }
                        istrevitFamilyTypeNaam = converter.FamilyTypeNaam;
                    }
                    // Instance parameters go to AddedElementIds, which by now holds placed or
                    // selected instances, or is empty.
                    OpslaanInstanceParameters(berichtSketchUpNaarRevit, RevitDocument, AddedElementIds, convRsltFamilySymbol);
                }

                using (new PerfTimer("AfhandelenBCBBericht (afsluiten bewerkingen)"))
                {
                    // The transaction name takes the first of these that applies, checked in
                    // reverse: the built family description when the family names match, else the
                    // converter type name, else the symbol family name. For example, type name
                    // "T1" without a matching description gives "BCB: Invoegen T1".
                    string howPlacedFamilyType = string.Empty;
                    if (convRsltFamilySymbol != null)
                    {
                        howPlacedFamilyType = convRsltFamilySymbol.FamilyName;
                    }

                    if (!string.IsNullOrEmpty(istrevitFamilyTypeNaam))
                    {
                        howPlacedFamilyType = istrevitFamilyTypeNaam;
                    }

                    if (convRsltFamilySymbol != null &&
                        converteer.FamilynameOpbouw != null &&
                        !string.IsNullOrEmpty(converteer.FamilynameOpbouw.Omschrijving) &&
                        convRsltFamilySymbol.FamilyName == converteer.FamilynameOpbouw.FamilyName)
                    {
                        howPlacedFamilyType = converteer.FamilynameOpbouw.Omschrijving;
                    }

                    string transactieNaam = "BCB: Invoegen " + howPlacedFamilyType;
                    // Commits the group under the final name, so the single undo step shows what
                    // was inserted.
                    SluitBerichtAfhandelingTransactie(ref transBerichtAfhandeling, ref statusBerichtAfhandeling, transactieNaam, true);

                    // A request still pending on the external event is pulled and raised again
                    // when its id is not None.
                    if (Utils.ExEvent != null && Utils.Request != null)
                    {
                        CommonRequestId requestId = CommonRequestId.None;
                        Utils.Request.Pull(ref requestId, ref requestData);
                        if (requestId != CommonRequestId.None)
                        {
                            Utils.Request.Raise();
                        }
                    }
                }

                if (progress != null)
                {
                    progress.ZetVoortgang(100, "Family maken gereed");
                }
            }

            // The central model is synchronised after the progress dialog is closed, only when a
            // step above asked for it.
            if (DoSyncCentralModel)
            {
                SyncWithoutRelinquishing(doc);
            }

            #endregion

            return result;
        }

        #endregion

    }
}
