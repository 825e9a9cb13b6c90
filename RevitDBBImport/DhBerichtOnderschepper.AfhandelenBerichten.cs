/*
 * Handles one placement message from BCB inside Revit and turns it into a Revit family or system
 * type, which is then placed. Each call takes one of three routes. If a previous call scheduled
 * post-processing, it finishes the instances placed then. If the message asks for a window/door
 * frame (kozijn), it lets the user pick, delete or cancel a frame in an overview dialog. Otherwise
 * it converts the message and places the result. Static state on converteer survives between
 * calls, so it is reset first. After preparation, the work runs inside one TransactionGroup that
 * each later return closes through SluitBerichtAfhandelingTransactie, with false on cancel or
 * failure and true on success.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhBerichtenService;
using ZenneZo;
using DhRevitDBBCommon.Family;
using AlroVik;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
    {
        #region AfhandelenBerichten

        /// <summary>
        /// Reads the message from GelezenBericht and writes into RevitDocument and the active
        /// document of app. Each early exit returns string.Empty. The normal end returns result,
        /// which this method never assigns, so it returns null there. A placement can set
        /// NabehandelingsOpdracht and LastConvRslt, which makes the next call run the
        /// post-processing route instead of a new conversion.
        /// </summary>
        public string AfhandelenBCBBericht(UIApplication app)
        {
            string result = null;
            Document doc;
            UIDocument uidoc;
            // Stays null until the kozijn overview loop or the preparation step creates it. A
            // converter built in the loop is reused by the conversion, so properties read there
            // and choices made there carry over.
            converteer cfg = null;
            // Type name of the family made by this call. It labels the closing transaction and is
            // the unit type passed to OpslaanTypeParameters; it falls back to cfg.FamilyTypeNaam
            // when empty.
            string gemaaktFamilyTypeNaam = string.Empty;
            DhBerichtenService.DhBerichtPlaatsingNaarRevit bericht;
            // These four values are filled only by a choice in the kozijn overview. Later they are
            // applied to cfg as image, measurement data, replaced description and series.
            string imgTag = string.Empty;
            string meetData = string.Empty;
            string andereKozijnType = string.Empty;
            string kozijnserie = string.Empty;
            // Becomes true when the message is recognised as a kozijn request by any of the three
            // checks below, which then routes it through the overview dialog.
            bool isEenKozijnOmschrijving = false;
            bool isKozijn = false;

            using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (voorbehandeling)"))
            {
                // These statics on converteer live across messages, so the IFC class values of the
                // previous conversion must be cleared before a new message is read.
                converteer.IFCKlasse = string.Empty;
                converteer.IFCKlasseType = string.Empty;

                // Created on first use, then cleared on every call, so a reused instance never
                // carries the description, mark or type of the previous message.
                if (converteer.FamilyOmschrijvingMerkType == null)
                {
                    converteer.FamilyOmschrijvingMerkType = new converteer.OmschrijvingMerkType();
                }
                converteer.FamilyOmschrijvingMerkType.Clear();

                if (converteer.FamilynameOpbouw == null)
                {
                    converteer.FamilynameOpbouw = new converteer.FamilyNameOpbouw();
                }
                converteer.FamilynameOpbouw.ClearAndReset();

                // Detaches the shared material helper from the document and material it pointed at
                // in the previous conversion, so no stale ids are reused against another document.
                if (converteer.DhgMateriaal != null)
                {
                    converteer.DhgMateriaal.doelDocument = null;
                    converteer.DhgMateriaal.MaterialId = null;
                    converteer.DhgMateriaal.elementMateriaalId = System.Guid.Empty;
                }

                OpslaanberichtInFamilyGedaan = false;
                GeometrieVerzoeken = null;
                // Marks the content source of this conversion as BCB for the converter code that
                // reads this static.
                converteer.ContentDistributorId = "bcb";

                uidoc = app.ActiveUIDocument;
                doc = uidoc.Document;
                if (doc != null)
                {
                    // The unsaved-project check applies only to a project (not family) document
                    // without a file path. It throws only when RevitDocument is also known and
                    // unsaved; when RevitDocument is null nothing is thrown here. The exception
                    // leaves the method before any transaction group is started.
                    if (!doc.IsFamilyDocument && String.IsNullOrEmpty(doc.PathName))
                    {
                        if (RevitDocument != null)
                        {
                            if (String.IsNullOrEmpty(RevitDocument.PathName))
                            {
                                DhRevitCommonUI.UIHelperFuncties.ProjectMoetEerstOpgeslagenWordenMelding();
                                throw new Exception("Project niet opgeslagen.");
                            }
                        }
                    }
                }

                // Post-processing route: an earlier call placed instances and recorded what to
                // finish (for example nbWindowDoor, nbBeam or nbFilledRegion) together with its
                // conversion result in LastConvRslt. This call only completes those instances and
                // returns, without reading the current message.
                if (NabehandelingsOpdracht != eNabehandeling.nbNone)
                {
                    PerfTimer.Title = "Nabehandeling";
                    PerfTimer.ResultPath = @"C:\temp";
                    PerfTimer.ShowResults = false;
                    try
                    {
                        // NabehandelingInstanties runs only for a UI document that is still valid;
                        // otherwise the pending work is dropped by the finally block.
                        if (uidoc != null)
                        {
                            if (uidoc.IsValidObject)
                            {
                                NabehandelingInstanties(uidoc, LastConvRslt, NabehandelingsOpdracht);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the post-processing is caught and not rethrown, so
                        // the finally block still runs and the method still returns string.Empty.
                        var x = ex.Message;
                    }
                    finally
                    {
                        // Reset in finally so the pending order is consumed exactly once, whether
                        // post-processing succeeded, failed or was skipped; the next call then
                        // handles a new message.
                        LastConvRslt = null;
                        NabehandelingsOpdracht = eNabehandeling.nbNone;
                    }

                    return string.Empty;
                }

                // Also cleared on the conversion route, so a stale pending order cannot be picked
                // up by a later call after this message is processed.
                LastConvRslt = null;
                NabehandelingsOpdracht = eNabehandeling.nbNone;
                converteer.ElementMaterial = null;
                // For a placement request from BCB, Revit's main window is brought to the
                // foreground and given focus, so the placement that follows happens in Revit.
                if (IsPlaatsverzoekVanBCB)
                {
                    SetForegroundWindow(revitWindowHandle);
                    SetFocus(revitWindowHandle);
                }

                // Without a read message there is nothing to convert; without a target document
                // there is nowhere to put the result. Both cases return before any transaction
                // starts.
                if (GelezenBericht == null)
                {
                    return string.Empty;
                }

                if (GelezenBericht == null || RevitDocument == null)
                {
                    return string.Empty;
                }
 
                bericht = GelezenBericht;
                PerfTimer.Title = bericht.Omschrijving;
                PerfTimer.ResultPath = @"C:\temp";
                PerfTimer.ShowResults = false;

                // Decides whether this is a frame from the kozijn module. It drives the first
                // kozijn check below, suppresses the linear free-draw option, blocks the beam
                // post-processing and schedules window/door post-processing after placement.
                isKozijn = DhRvTemplateFunctionData.IsDitEenBCBKozijn(bericht);
                // Cleared per message. If unshown calls made during the overview or the conversion
                // set it, the central model is synchronised at the cancel exit or at the end.
                DoSyncCentralModel = false;

                // Wanneer onze lader de aanroep heeft gedaan geen verdere dialogen in BCB toepassen
                if (!IsHeadlessVerzoek)
                {
                    #region alternate bcb kozijnoverzicht

                    // First kozijn check: a kozijn-module frame whose description ends with
                    // converteer.KozijnVolgensCAD. When that fails, a description equal to
                    // converteer.ToonKozijnoverzichtVerzoek opens the place-kozijn dialog instead
                    // of converting anything.
                    if (!isEenKozijnOmschrijving)
                    {
                        var omschrijving = bericht.Omschrijving.EndsWith(converteer.KozijnVolgensCAD);
                        //kozijnenoverzicht alternatief
                        isEenKozijnOmschrijving = isKozijn && omschrijving;

                        if (!isEenKozijnOmschrijving)
                        {
                            // Exact match on the overview request text. In that case the method
                            // always returns after the dialog, whatever the user did.
                            bool kozijnOpdracht = bericht.Omschrijving.Equals(converteer.ToonKozijnoverzichtVerzoek);
                            isEenKozijnOmschrijving = kozijnOpdracht;
                            if (kozijnOpdracht)
                            {
                                cfg = null;
                                // A separate form instance hosts the dialog and is disposed when
                                // the using block ends. ecd is passed as null because this call
                                // has no external command data.
                                using (DhBerichtOnderschepper form = new DhBerichtOnderschepper())
                                {
                                    string error = string.Empty;
                                    Autodesk.Revit.UI.ExternalCommandData ecd = null;
                                    PlaatsKozijnDialoogActie action;
                                    Result r = form.ToonPlaatsKozijnDialoog(app, uidoc, doc, ref error, out action, ecd);
                                    // Placement is handled only when the dialog gave no error,
                                    // returned Succeeded and the chosen action is PKA_Plaatsen;
                                    // any other outcome just returns.
                                    if (string.IsNullOrEmpty(error) && r == Result.Succeeded)
                                    {
                                        if (action == PlaatsKozijnDialoogActie.PKA_Plaatsen)
                                        {
                                            // Kozijn uit fam bron plaatsen afhandeling
                                            form.AddOnDocChangeFamInstance(app);
                                            // Setting nbWindowDoor makes the next call of this
                                            // method take the post-processing route for the frame
                                            // placed from the family source. After the add call,
                                            // the form's OnDocumentChanged handler is removed from
                                            // the application's DocumentChanged event.
                                            NabehandelingsOpdracht = eNabehandeling.nbWindowDoor;
                                            app.ActiveUIDocument.Application.Application.DocumentChanged -= form.OnDocumentChanged;
                                        }
                                    }
                                }
                                return string.Empty;
                            }
                        }
                    }

                    if (!isEenKozijnOmschrijving)
                    {
                        // Third kozijn check, independent of the kozijn module: the Revit category
                        // maps to DhWindows and the description ends with
                        // converteer.KozijnVolgensCAD.
                        var kozijnOpdracht =
                            new DhRvTemplateFunctionData().GeefDhCategoryNaam(bericht.RevitCategory) == DhRvTemplateFunctionData.DhCategoryBenamingen.DhWindows
                            &&
                            bericht.Omschrijving.EndsWith(converteer.KozijnVolgensCAD);
                        isEenKozijnOmschrijving = kozijnOpdracht;
                    }

                    if (isEenKozijnOmschrijving)
                    {
                        bool teherstellenundo = false;
                        var docwasalreadychanged = false;

                        // A workshared document is reloaded to the latest central state (with a
                        // message) before the overview is shown, but only when
                        // CanEnableWorksharing also returns true.
                        if (doc.IsWorkshared && doc.CanEnableWorksharing())
                        {
                            ReloadLatestWithMessage(doc, false);
                        }

                        // Repeats while the user deletes a frame, so the overview reopens after
                        // each deletion. It ends when the user picks a frame (conversion continues
                        // below) or returns nothing (treated as cancel).
                        do
                        {
                            if (cfg == null)
                            {
                                // The converter is built once on the first pass and reused by
                                // later passes and by the conversion; a description equal to the
                                // overview request never gets one here.
                                if (!bericht.Omschrijving.Equals(converteer.ToonKozijnoverzichtVerzoek))
                                {
                                    cfg = new converteer(RevitDocument, "", bericht);
                                }
                            }

                            string kozijnmerk = string.Empty;
                            if (cfg != null)
                            {
                                // The frame's series property is the starting mark for the
                                // overview. It is passed by ref, so the dialog can change it; a
                                // chosen frame then keeps the changed value as kozijnserie.
                                kozijnmerk = cfg.geefEigenschapUitBCB("serie");
                            }
                            docwasalreadychanged = false;
                            teherstellenundo = false;
                            Element kozijnType;
                            // The result encodes the user's choice. An empty string means cancel.
                            // Text starting with "Verwijder kozijn: " means delete that frame. Any
                            // other text is the description of the chosen frame. kozijnType holds
                            // the element that was selected in the dialog.
                            andereKozijnType = ToonKozijnOverzicht(uidoc, doc, ref kozijnmerk, cfg, out kozijnType);
                            if (!string.IsNullOrEmpty(andereKozijnType))
                            {
                                if (!string.IsNullOrEmpty(andereKozijnType) && andereKozijnType.StartsWith("Verwijder kozijn: "))
                                {
                                    var start = "Verwijder kozijn: ";
                                    // Strips the prefix to leave the frame name, for example
                                    // "Verwijder kozijn: K01" becomes "K01". That name appears in
                                    // the undo label and in the failure message.
                                    andereKozijnType = andereKozijnType.Remove(0, start.Length);
                                    string familyToDelete = andereKozijnType;
                                    bool kozijnVerwijderd = false;
                                    // Deletion is attempted only when the dialog returned a valid
                                    // FamilySymbol with a valid family and the UI document is
                                    // still valid. In that case the message names the symbol; in
                                    // every other case kozijnVerwijderd stays false and the
                                    // failure dialog is shown.
                                    if (kozijnType is FamilySymbol symb)
                                    {
                                        if (symb != null && symb.IsValidObject)
                                        {
                                            familyToDelete = symb.Name;
                                            Family fam = symb.Family;
                                            if (fam != null && fam.IsValidObject)
                                            {
                                                if (uidoc != null && uidoc.IsValidObject)
                                                {
                                                    kozijnVerwijderd = Utils.DeleteFamily
                                                    (
                                                        uidoc.Document,
                                                        fam,
                                                        "BCB: " + andereKozijnType
                                                    );
                                                }
                                            }
                                        }
                                    }

                                    if (!kozijnVerwijderd)
                                    {
                                        TaskDialog td = new TaskDialog("Kozijnoverzicht")
                                        {
                                            MainInstruction = "Kozijn verwijderen niet gelukt.",
                                            MainContent = "Het kozijn " + familyToDelete + " uit het project verwijderen is niet gelukt.",
                                            CommonButtons = TaskDialogCommonButtons.Ok
                                        };
                                        td.Show();
                                    }
                                    // Both flags are set so the loop runs again. teherstellenundo
                                    // is cleared again at the start of the next pass, so only a
                                    // cancel leaves it true after the loop.
                                    teherstellenundo = true;
                                    docwasalreadychanged = true;
                                }
                                else
                                {
                                    // The chosen frame becomes the message description, which the
                                    // conversion below uses. The possibly edited mark and the
                                    // frame image are kept to be written into the converter later.
                                    bericht.Omschrijving = andereKozijnType;
                                    kozijnserie = kozijnmerk;
                                    imgTag = GetKozijnImage();
                                }
                            }
                            else
                            {
                                // An empty result means the user closed the overview without a
                                // choice, so the message is not converted.
                                teherstellenundo = true;
                            }
                        }
                        while (docwasalreadychanged);

                        // Reached only on cancel: synchronise if something requested it, then
                        // return before the transaction group is started.
                        if (teherstellenundo)
                        {
                            if (DoSyncCentralModel)
                            {
                                SyncWithoutRelinquishing(doc);
                            }

                            return string.Empty;
                        }
                    }
                    #endregion
                }
            }

            // The progress form is owned by the Revit window and is also published on the static
            // converteer.progress, so the converter can report into it. Disposing it closes it on
            // every exit from this block.
            using (DhRevitCommonUI.FormVoortgang voortgang = new DhRevitCommonUI.FormVoortgang(revitWindowHandle))
            {
                ConversieResultaat cr = null;
                bool bronisnativerfa = false;
                TransactionGroup tGroup;
                TransactionStatus tstatus;
                string familyNaam = string.Empty;
                string familyTypeNaam = string.Empty;
                string familyRevitClass = string.Empty;
                converteer.progress = voortgang;
                converteer.SorteerFamilyParameters = true;
                List<ElementId> selIds;
                FamilySymbol fs;

                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (voorbereiden conversie)"))
                {
                    // All document changes of the conversion and placement are grouped here under
                    // "BCB: Plaats object". From this point, every return first closes the group
                    // through SluitBerichtAfhandelingTransactie.
                    tGroup = new TransactionGroup(doc);
                    tstatus = tGroup.Start("BCB: Plaats object");
                    voortgang.ZetVoortgang(5, "voorbereiden conversie");

                    // Server (headless) requests run in server mode, and the project path stored
                    // in the document is updated to ServerDoneMap. Interactive requests update it
                    // only when ProjectUtils reports that an update is needed.
                    if (IsHeadlessVerzoek)
                    {
                        ProjectUtils.IsServerVersie = true;
                        ProjectUtils.updatePadInDocument(doc, ServerDoneMap);
                    }
                    else
                    {
                        if (ProjectUtils.UpdateProjectpadInDocumentNodig)
                        {
                            ProjectUtils.updatePadInDocument(doc, string.Empty);
                        }
                    }

                    // An empty or "--" placement layer defaults to "01"; after the dialogs it may
                    // be replaced by a corrected NL-SfB code.
                    if (String.IsNullOrEmpty(bericht.PlaatsingsLaag) || bericht.PlaatsingsLaag == "--")
                    {
                        bericht.PlaatsingsLaag = "01";
                    }

                    // Forbidden characters in the description are replaced by spaces before it is
                    // used for family and type naming.
                    bericht.Omschrijving = Utils.VerwijderVerbodenKaraktersExtended(bericht.Omschrijving, ' ');
                    ZetFamilyOmschrijvingMerkType(bericht);

                    // Is true only when the IFC class is neither IFCWINDOW nor IFCDOOR and the
                    // Revit category is neither Windows nor Doors (case-insensitive). It is passed
                    // as the first flag to VoorbereidingDhgNaarRevit.
                    bool isVanuitWindowOfDoor = bericht.IFCKlasse != "IFCWINDOW" && bericht.IFCKlasse != "IFCDOOR";
                    //Voor windows en doors de ifcklasse niet eigen maken
                    if (isVanuitWindowOfDoor)
                    {
                        isVanuitWindowOfDoor = !bericht.RevitCategory.Equals("Windows", StringComparison.CurrentCultureIgnoreCase) &&
                                               !bericht.RevitCategory.Equals("Doors", StringComparison.CurrentCultureIgnoreCase);
                    }

                    // The furnishing case is compared in lower case and applies only to
                    // interactive requests, never to headless server requests.
                    bool isVanuitFurnishingElement = bericht.IFCKlasse.ToLower() == "ifcfurnishingelement" && !IsHeadlessVerzoek;

                    // nodig voor conversie //
                    VoorbereidingDhgNaarRevit(bericht.Inhoud.Container, isVanuitWindowOfDoor, isVanuitFurnishingElement, bericht.CoarseSchaal, bericht.MediumSchaal, bericht.FineSchaal);
                    voortgang.ZetVoortgang(10, "uitlezen BCB eigenschappen");

                    // The converter is created here only when the kozijn overview did not already
                    // create one, so any choices made in the overview survive.
                    if (cfg == null)
                    {
                        cfg = new converteer(RevitDocument, "", bericht);
                        string w = cfg.FamilyNaam;
                    }
                    cfg.IsKozijnModuleKozijn = isKozijn;

                    // When this form has its own polygon sets per scale, they replace the
                    // converter's own set.
                    if (this.EigenPolygonenPerSchaalSet != null)
                    {
                        cfg.polygonenPerSchaalSet = this.EigenPolygonenPerSchaalSet;
                    }
                    // The source counts as an rfa when the message holds a native rfa, when a BCB
                    // rfa from storage is used or when an rfa base is used. In that case the
                    // converter's Revit type name overrides the type part of the family
                    // description, which is then reordered.
                    bronisnativerfa = cfg.BronIsNativeRfa;
                    if (!bronisnativerfa)
                    {
                        bronisnativerfa = cfg.GebruikBCBRfaUitStorage || cfg.GebruikRfaBasis;
                    }
                    if (bronisnativerfa && !string.IsNullOrEmpty(cfg.RevitFamilyTypeName))
                    {
                        if (converteer.FamilyOmschrijvingMerkType.Type != cfg.RevitFamilyTypeName)
                        {
                            converteer.FamilyOmschrijvingMerkType.Type = cfg.RevitFamilyTypeName;
                            converteer.FamilyOmschrijvingMerkType.ReOrder();
                        }
                    }
                    bool vrijtekenLijnvormig = false;
                    // The wizard property selects the template function. The linear free-draw
                    // placement option is read only for non-kozijn messages and stays false
                    // otherwise.
                    string lftmp = cfg.geefEigenschapUitBCB("wizard");
                    if (!isKozijn)
                    {
                        vrijtekenLijnvormig = EigenschapDh.GeefLogischeWaarde(cfg.geefEigenschapUitBCB("plaatsoptie SOLRADEX lijnvormig"));
                    }

                    // Captured so that, if any of the following calls changes
                    // bericht.Omschrijving, the new value can be copied into the shared family
                    // description below.
                    var currentOmschrijving = bericht.Omschrijving;
                    DhRvTemplateFunctionData dhRvFunctionData = new DhRvTemplateFunctionData(
                            bericht, 
                            RevitDocument, 
                            cfg.BcbRevitTemplateOverride, 
                            bericht.RevitCategory, 
                            bericht.Omschrijving, 
                            lftmp, 
                            vrijtekenLijnvormig,
                            false
                    );
                    // When the message does not map to a valid template and function, the
                    // transaction group is closed without success and nothing is converted.
                    if (dhRvFunctionData == null || !dhRvFunctionData.InvoerOk)
                    {
                        SluitBerichtAfhandelingTransactie(ref tGroup, ref tstatus, string.Empty, false);
                        return string.Empty;
                    }

                    cfg.ZetPNGImage(imgTag, false);
                    // meetData is read from the converter here. When a frame was chosen in the
                    // overview, each occurrence of KozijnVolgensCAD in it is replaced by that
                    // frame's description; for example, a chosen "K02" replaces that text with
                    // "K02".
                    if (string.IsNullOrEmpty(meetData))
                    {
                        meetData = cfg.GeefMeetData();
                        if (!String.IsNullOrEmpty(meetData) && !string.IsNullOrEmpty(andereKozijnType))
                        {
                            if (isEenKozijnOmschrijving && meetData.Contains(converteer.KozijnVolgensCAD))
                            {
                                meetData = meetData.Replace(converteer.KozijnVolgensCAD, andereKozijnType);
                            }
                        }
                    }
                    cfg.ZetMeetData(meetData, false);

                    if (!string.IsNullOrEmpty(kozijnserie))
                    {
                        cfg.ZetSerie(kozijnserie, false);
                    }

                    if (currentOmschrijving != bericht.Omschrijving)
                    {
                        converteer.FamilyOmschrijvingMerkType.Omschrijving = bericht.Omschrijving;
                    }

                    // The template name decided by the function data wins over the converter's
                    // override, so both objects use the same family template.
                    if (dhRvFunctionData.FamilySjabloonNaam != cfg.BcbRevitTemplateOverride)
                    {
                        cfg.BcbRevitTemplateOverride = dhRvFunctionData.FamilySjabloonNaam;
                    }

                    // For elements stretchable in one direction that come from an rfa source, the
                    // converter's conversion function replaces the one chosen from the template
                    // data.
                    if (cfg.IsRekbaarInEenRichting)
                    {
                        if (cfg.GebruikRfaBasis || cfg.BronIsNativeRfa)
                        {
                            if (dhRvFunctionData.ConversieFunctie != cfg.ConversieFunctie)
                            {
                                dhRvFunctionData.ConversieFunctie = cfg.ConversieFunctie;
                            }
                        }
                    }

                    dhRvFunctionData.IsKozijnModuleKozijn = isKozijn;

                    // The function data is attached last, after all corrections above, so the
                    // converter sees the final template, conversion function and kozijn flag.
                    cfg.SjabloonEnFunctieData = dhRvFunctionData;
                }

                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (dialogen conversie)"))
                {
                    // Shows the dialog for variant placements. A cancel there ends the message,
                    // and the group is closed without success. A non-cancelled result stays in cr
                    // and can be kept if no existing type replaces it later.
                    cr = ToonDialoogVoorVariantPlaatsingen(cfg);
                    if (cr != null)
                    {
                        if (cr.ConversieGeannuleerd)
                        {
                            SluitBerichtAfhandelingTransactie(ref tGroup, ref tstatus, string.Empty, false);
                            return string.Empty;
                        }
                    }

                    // When the dialog proposed another conversion function, the converter holds an
                    // updated message. The local message is replaced by it, and the family name is
                    // marked to be generated again.
                    if (cfg.VoorstelNieuweConversieFunctie)
                    {
                        bericht = cfg.Bericht;
                        cfg.GenereerFamilyNaamOpnieuw = true;
                        bericht = cfg.Bericht;
                    }

                    // A default layer is replaced by the NL-SfB code corrected for the category
                    // and description; when no code comes back it stays "01".
                    if (bericht.PlaatsingsLaag == "01" || bericht.PlaatsingsLaag == "--")
                    {
                        string strNlSfBGecorrigeerd = converteer.GeefGecorigeerdeNlSfBCode(bericht.RevitCategory, bericht.Omschrijving);
                        if (!string.IsNullOrEmpty(strNlSfBGecorrigeerd))
                        {
                            bericht.PlaatsingsLaag = strNlSfBGecorrigeerd;
                        }
                        else
                        {
                            bericht.PlaatsingsLaag = "01";
                        }
                    }

                    // Free-draw message: each of thickness, width and height that exceeds 0.8
                    // replaces any existing property of the same name with a new editable RLong
                    // property in mm, marked to force its value. These dimensions also decide how
                    // the type name is built.
                    if (bericht.IsVrijTekenen)
                    {
                        double ab4 = cfg.BcbDikte;
                        double ls4 = cfg.BcbBreedte;
                        double hb4 = cfg.BcbHoogte;
                        EigenschapDh testEh4 = ZoekEigenschap("dikte");
                        EigenschapDh testEb4 = ZoekEigenschap("breedte");
                        EigenschapDh testEp4 = ZoekEigenschap("hoogte");
                        EigenschapDh testEl4 = ZoekEigenschap("lengte");
                        // Thickness wins when it exceeds 0.8. For example, thickness 2.5 gives a
                        // type name "[dikte]mm". With thickness 0, width 300 and height 200 the
                        // name becomes "[breedte]x[hoogte]". Otherwise no type name pattern is
                        // set.
                        if (ab4 > 0.8)
                        {
                            string strVal4 = string.Empty;
                            if (testEh4 != null)
                            {
                                converteer.BCBEigenschappen.Eigenschappen.Remove(testEh4);
                                testEh4 = null;
                            }
                            EigenschapDh eigenschap = new EigenschapDh("dikte", strVal4, ab4, string.Empty, false, ParameterSoort.RLong, true, "mm", false);
                            eigenschap.ReadOnly = false;
                            eigenschap.IsFormula = false;
                            eigenschap.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(eigenschap);
                        }
                        if (ls4 > 0.8)
                        {
                            string strVal4 = string.Empty;
                            if (testEb4 != null)
                            {
                                converteer.BCBEigenschappen.Eigenschappen.Remove(testEb4);
                                testEb4 = null;
                            }
                            EigenschapDh eigenschap = new EigenschapDh("breedte", strVal4, ls4, string.Empty, false, ParameterSoort.RLong, true, "mm", false);
                            eigenschap.ReadOnly = false;
                            eigenschap.IsFormula = false;
                            eigenschap.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(eigenschap);
                        }
                        if (hb4 > 0.8)
                        {
                            string strVal4 = string.Empty;
                            if (testEp4 != null)
                            {
                                converteer.BCBEigenschappen.Eigenschappen.Remove(testEp4);
                                testEp4 = null;
                            }
                            EigenschapDh eigenschap = new EigenschapDh("hoogte", strVal4, hb4, string.Empty, false, ParameterSoort.RLong, true, "mm", false);
                            eigenschap.ReadOnly = false;
                            eigenschap.IsFormula = false;
                            eigenschap.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(eigenschap);
                        }
                        // Properties replaced above were set to null, so only the properties still
                        // found (and always the length property) reach SetEigenschapVrijtekenen as
                        // non-null.
                        SetEigenschapVrijtekenen(ref testEp4);
                        SetEigenschapVrijtekenen(ref testEl4);
                        SetEigenschapVrijtekenen(ref testEb4);
                        SetEigenschapVrijtekenen(ref testEh4);
                        if (ab4 > 0.8)
                        {
                            string strTypeNameOpbouw = "[dikte]mm";
                            cfg.RevitFamilyTypeNameOpbouw = strTypeNameOpbouw;
                        }
                        else
                        {
                            if (hb4 > 0.8 && ls4 > 0.8)
                            {
                                string strTypeNameOpbouw = "[breedte]x[hoogte]";
                                cfg.RevitFamilyTypeNameOpbouw = strTypeNameOpbouw;
                            }
                        }
                    }
                }

                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (projectfolder)"))
                {
                    // aanpassen pad afhankelijk van wel of niet server unieke folder gebruiken
                    voortgang.ZetVoortgang(15, "projectfolder bepalen");
                    // Server requests write into the unique server folder as project directory.
                    // Interactive requests check the project's folders on the active document
                    // instead.
                    if (IsHeadlessVerzoek)
                    {
                        ProjectUtils.IsServerVersie = true;
                        ProjectUtils.projDir = this.ServerDoneMap;
                    }
                    else
                    {
                        ControleOfMappenKloppen(doc);
                    }
                }

                // FamilyName nu al bepalen voor PlaatsingsActie
                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (familynaam)"))
                {
                    // The unique family name is decided before placement, because the placement
                    // action depends on it. Regeneration is enabled afterwards so later steps can
                    // rebuild the name.
                    DhRvFamEigenschappen famEigenschappen = BepalenUniekeFamilyNaam(bericht, cfg, bronisnativerfa);
                    cfg.GenereerFamilyNaamOpnieuw = true;

                    DhBerichtServerData serverData = null;
                    // Server route, taken only when this form's Tag carries DhBerichtServerData.
                    // It copies names, categories and native type from the family properties, uses
                    // the server base filename as the guid, renames the message to the family name
                    // and opens a fresh project from a category template. For example, "Floors"
                    // uses default_floors.rte, and any category other than Roofs, Floors or Walls
                    // uses default.rte.
                    if (IsHeadlessVerzoek && this.Tag is DhBerichtServerData && famEigenschappen != null)
                    {
                        serverData = this.Tag as DhBerichtServerData;
                        cfg.IsHeadlessVerzoek = IsHeadlessVerzoek;

                        familyNaam = cfg.FamilyNaam;
                        familyTypeNaam = cfg.FamilyTypeNaam;

                        cfg.FamilyNaam = familyNaam;

                        cfg.SubCategoryName = DhRvFamData.GeefSubCategoryNaam(famEigenschappen);
                        cfg.CategoryName = DhRvFamData.GeefCategoryNaam(famEigenschappen);
                        cfg.FamilyTypeUitNativeRvt = DhRvFamData.GeefFamilyTypeNative(famEigenschappen);
                        cfg.HeadlessGuid = serverData.BestandsnaamBasis;
                        bericht.Omschrijving = familyNaam;

                        if (bericht.RevitCategory == "Roofs")
                        {
                            cfg.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverData.TemplateDirectory, "default_roofs.rte"));
                        }
                        else if (bericht.RevitCategory == "Floors")
                        {
                            cfg.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverData.TemplateDirectory, "default_floors.rte"));
                        }
                        else if (bericht.RevitCategory == "Walls")
                        {
                            cfg.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverData.TemplateDirectory, "default_walls.rte"));
                        }
                        else
                        {
                            cfg.ProjectDocument = app.Application.NewProjectDocument(Path.Combine(serverData.TemplateDirectory, "default.rte"));
                        }
                    }
                    else if (famEigenschappen != null)
                    {
                        familyNaam = cfg.FamilyNaam;
                        familyTypeNaam = cfg.FamilyTypeNaam;

                        cfg.CategoryName = DhRvFamData.GeefCategoryNaam(famEigenschappen);
                        cfg.SubCategoryName = DhRvFamData.GeefSubCategoryNaam(famEigenschappen);
                        cfg.FamilyTypeUitNativeRvt = DhRvFamData.GeefFamilyTypeNative(famEigenschappen);
                    }

                    // With an rfa base, the Revit class comes from the rfa's category. Otherwise
                    // the converter derives it from the message, together with the placement
                    // action.
                    if (cfg.GebruikRfaBasis && cfg.CurrentRfaData != null)
                    {
                        familyRevitClass = cfg.CurrentRfaData.CategoryRfa;
                    }
                    else
                    {
                        familyRevitClass = cfg.BepaalRevitClasseEnPlaatsingsActie(bericht);
                    }
                }

                // bewaar selectie van objecten bij opnieuw maken
                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (bewaar selectie)"))
                {
                    // The current selection is kept so it can be used for kozijn parameters and
                    // replacement. When it is empty, the reserve selection is used. Only ids that
                    // still resolve to an element are reselected in the UI and kept in selIds.
                    selIds = uidoc.Selection.GetElementIds().ToList();
                    if (selIds == null || selIds.Count <= 0)
                    {
                        if (ZenneZo.Utils.ReserveSelectieVanElementen != null && ZenneZo.Utils.ReserveSelectieVanElementen.Count > 0)
                        {
                            // Until the filtering below completes, selIds refers to the shared
                            // reserve list itself. If an exception stops the filtering, it keeps
                            // pointing there, and removals further down then change that list too.
                            selIds = ZenneZo.Utils.ReserveSelectieVanElementen;
                            try
                            {
                                List<ElementId> existingIds = new List<ElementId>();
                                foreach (ElementId eId in selIds)
                                {
                                    Element elm = doc.GetElement(eId);
                                    if (elm != null && elm.IsValidObject)
                                    {
                                        existingIds.Add(eId);
                                    }
                                }
                                // The filtered ids become the visible selection, and the view is
                                // refreshed so the user sees which elements will be used.
                                uidoc.Selection.SetElementIds(existingIds);
                                selIds = existingIds;
                                uidoc.RefreshActiveView();
                            }
                            catch (Exception ex)
                            {
                                var x = ex.Message;
                            }
                        }
                    }
                }

                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (conversie)"))
                {
                    Family newFamily = null;
                    Element newType = null;
                    if (newFamily == null)
                    {
                        IDictionary<int, string> typeParams = null;
                        string wuid = string.Empty;
                        if (bericht != null)
                        {
                            wuid = bericht.WUIDAlsString;
                        }
                        // Looks for a type already in the project for this message's WUID and the
                        // chosen names, so an existing type is reused instead of converting again.
                        // Type parameters found there come back through typeParams.
                        newType = HaalFamilyUitProjectOpBasisVanWUID(RevitDocument, wuid, familyNaam, familyTypeNaam, ref typeParams, "", bericht, cfg.BronIsNativeRfa);
                        // When nothing is found and the message does not force a rebuild, a
                        // requested sweep system family forces creation of a new family.
                        if (newType == null)
                        {
                            if (!bericht.Forceer)
                            {
                                if (cfg.SweepSystemFamilyGevraagd())
                                {
                                    bericht.Forceer = true;
                                    cfg.Forceer = true;
                                }
                            }
                        }
                        else if (newType != null)
                        {
                            string wuidAlsString = bericht.WUIDAlsString;
                            // For a family, a result is made only for the symbol whose name equals
                            // the chosen type name. When none matches, cr keeps the value from the
                            // variant dialog.
                            if (newType is Family family)
                            {
                                foreach (ElementId id in family.GetFamilySymbolIds())
                                {
                                    FamilySymbol newSymbol = doc.GetElement(id) as FamilySymbol;
                                    if (newSymbol.Name == familyTypeNaam)
                                    {
                                        cr = new ConversieResultaat(
                                            newSymbol, 
                                            wuidAlsString, 
                                            "", 
                                            "", 
                                            ""
                                        );
                                    }
                                }
                            }
                            else
                            {
                                if (newType is FamilySymbol symbol)
                                {
                                    FamilySymbol newSymbol = doc.GetElement(newType.Id) as FamilySymbol;
                                    if (newSymbol.Name == familyTypeNaam)
                                    {
                                        cr = new ConversieResultaat(
                                            newSymbol,
                                            wuidAlsString,
                                            "",
                                            "",
                                            ""
                                        );
                                    }
                                }
                                else if (newType is WallType wallType)
                                {
                                    // Existing wall, floor, ceiling and roof types are reused with
                                    // no layer build-up, but with the type parameters that the
                                    // lookup returned.
                                    List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                                    cr = new ConversieResultaat(
                                        newType as WallType,
                                        wuidAlsString,
                                        opbouwBladen,
                                        typeParams
                                    );
                                }
                                else if (newType is FloorType floorType)
                                {
                                    List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                                    cr = new ConversieResultaat(
                                        newType as FloorType,
                                        wuidAlsString,
                                        opbouwBladen,
                                        typeParams
                                    );
                                }
                                else if (newType is CeilingType ceilingType)
                                {
                                    List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                                    cr = new ConversieResultaat(
                                        newType as CeilingType,
                                        wuidAlsString,
                                        opbouwBladen,
                                        typeParams
                                    );
                                }
                                else if (newType is RoofType roofType)
                                {
                                    List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> opbouwBladen = null;
                                    cr = new ConversieResultaat(
                                        newType as RoofType,
                                        wuidAlsString,
                                        opbouwBladen,
                                        typeParams
                                    );
                                }
                                else if (newType is ElementType)
                                {
                                    // A generic element type is reused as is. If a sweep system
                                    // family is asked for and nothing is forced, an existing sweep
                                    // type replaces the result when found. Otherwise, system
                                    // families are created from the project profile, or, without a
                                    // profile, the message is forced to create a new family.
                                    cr = new ConversieResultaat(
                                        newType as ElementType,
                                        wuidAlsString,
                                        "",
                                        "",
                                        ""
                                    );

                                    if (!bericht.Forceer)
                                    {
                                        if (cr != null)
                                        {
                                            if (cfg.SweepSystemFamilyGevraagd())
                                            {
                                                // Wanneer hij niet gevonden kan worden, door maken system family om een toe te vegen profiel te verkijgen
                                                ConversieResultaat crGevonden = cfg.GeefSweepSystemFamily(doc, familyNaam, familyTypeNaam);
                                                if (crGevonden != null)
                                                {
                                                    cr = crGevonden;
                                                }
                                                else
                                                {
                                                    if (cfg.ProjectProfileId != null)
                                                    {
                                                        if (voortgang != null)
                                                        {
                                                            voortgang.ZetVoortgang(20, "Sytem Families aanmaken");
                                                        }
                                                        cfg.CreateSystemFamilyForceer = bericht.Forceer;
                                                        cr = cfg.MaakSystemFamilies(cfg.familytypesLijnVormig, cfg.plaatsLijnVormigfamilytype, ref cr);
                                                    }
                                                    else
                                                    {
                                                        bericht.Forceer = true;
                                                        cfg.Forceer = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other element kind is not reusable, and clearing newType
                                    // sends it into new family creation below.
                                    newType = null;
                                }
                            }
                        }
                    }

                    // A new family is built when no type was reused, when the message forces it or
                    // when the converter treats it as a frame. For frames, the selected elements
                    // are scanned until the first one that yields a non-empty type parameter set.
                    if (newType == null || bericht.Forceer || cfg.IsEenKozijn)
                    {
                        converteer.KozijnTypeParametersVerwerkt = false;
                        KozijnTypeParameters.Clear();
                        if (cfg.IsEenKozijn)
                        {
                            foreach (ElementId selId in selIds)
                            {
                                Dictionary<string, object> paramDict = GeefKozijnTypeParameters(uidoc, selId);
                                if (paramDict != null && paramDict.Count > 0)
                                {
                                    break;
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(FamilyNaamMetOverride))
                        {
                            cfg.FamilyNaam = FamilyNaamMetOverride;
                        }

                        voortgang.ZetVoortgang(20, "aanmaken Family");
                        cfg.BCBClassName = familyRevitClass;
                        cfg.Geometrie = bericht.Inhoud.Container;
                        // Creates the family from the message geometry under the Revit class
                        // determined earlier. A null result closes the group without success.
                        cr = cfg.MaakNieuweFamily(doc, familyNaam, familyTypeNaam, voortgang, bericht.RfaBestandsnaam);
                        if (cr == null)
                        {
                            SluitBerichtAfhandelingTransactie(ref tGroup, ref tstatus, string.Empty, false);
                            return string.Empty;
                        }

                        // When only a profile family was requested, the group is committed and the
                        // message ends here, without placement or type parameters.
                        if (cr.ConversieGelukt && cfg.MaakAlleenProfielFamily)
                        {
                            SluitBerichtAfhandelingTransactie(ref tGroup, ref tstatus, string.Empty, true);
                            voortgang.ZetVoortgang(100, "Gereed");
                            return string.Empty;
                        }
                    }

                    // A missing or failed conversion closes the group without success and shows
                    // "Afgebroken" as the final progress.
                    if (cr == null || !cr.ConversieGelukt)
                    {
                        SluitBerichtAfhandelingTransactie(ref tGroup, ref tstatus, string.Empty, false);
                        if (voortgang != null)
                        {
                            voortgang.ZetVoortgang(100, "Afgebroken");
                        }
                        return string.Empty;
                    }

                    // Added ids are kept only for a successful region type from a BCB or SOLRADEX
                    // placement request. For example, a successful family type from BCB clears
                    // them, so only elements added by this placement are counted.
                    if (!(IsPlaatsverzoekVanBCB || IsPlaatsverzoekVanSOLRADEX) || !cr.ConversieGelukt || cr.type != ConversieResultaat.ResultaatType.RegionType)
                    {
                        AddedElementIds.Clear();
                    }

                    // Placementtype afhandeling => plaats de element
                    if (IsPlaatsverzoekVanBCB || IsPlaatsverzoekVanSOLRADEX)
                    {
                        // The document-change handler is attached for the duration of the
                        // placement and removed after it, so it records what the placement adds.
                        AddOnDocChanged(UIApplication);
                        if (cr != null)
                        {
                            if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.Familytype)
                            {
                                // Places a new instance or replaces the selected ones with the new
                                // symbol. Replaced ids are removed from the reserve selection and
                                // from selIds, so they are not treated as still existing
                                // afterwards.
                                bool plaatsen_vervangen = PlaatsOfVervang(null, null, uidoc, cr.FamilySymbol, out List<ElementId> replacedIds, IsHeadlessVerzoek);

                                if (Utils.ReserveSelectieVanElementen != null && Utils.ReserveSelectieVanElementen.Count > 0)
                                {
                                    foreach (ElementId repId in replacedIds)
                                    {
                                        try
                                        {
                                            Utils.ReserveSelectieVanElementen.Remove(repId);
                                            if (selIds != null && selIds.Count > 0)
                                            {
                                                selIds.Remove(repId);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }

                                // When placing or replacing succeeded but no new ids were
                                // recorded, the selected elements count as added, so the instance
                                // parameters below are written to them.
                                if (plaatsen_vervangen && AddedElementIds.Count == 0 && selIds.Count > 0)
                                {
                                    foreach (ElementId selId in selIds)
                                    {
                                        AddedElementIds.Add(selId);
                                    }
                                }

                                // For a structural framing or column symbol whose material was not
                                // set, and that is not a kozijn, beam post-processing is scheduled
                                // for the next call of this method.
                                if (!isKozijn && !converteer.MateriaalIsGezet)
                                {
                                    if (cr.FamilySymbol != null && cr.FamilySymbol.IsValidObject)
                                    {
                                        string catnaam = string.Empty;
                                        catnaam = cr.FamilySymbol.Category.Name.ToString();
                                        if (catnaam == "Structural Framing" || catnaam == "Structural Columns")
                                        {
                                            AddOnDocChangeFamInstance(UIApplication);
                                            NabehandelingsOpdracht = eNabehandeling.nbBeam;
                                            LastConvRslt = cr;
                                        }
                                    }
                                }

                                // A kozijn whose symbol is in the Windows or Doors category
                                // schedules window/door post-processing. The first placed instance
                                // then receives its frame instance parameters on the next call.
                                if (isKozijn)
                                {
                                    // Plaatsing uitvoeren
                                    if (cr.FamilySymbol != null && cr.FamilySymbol.IsValidObject)
                                    {
                                        ElementId catid = cr.FamilySymbol.Category.Id;
                                        if ((catid.Equals(new ElementId(BuiltInCategory.OST_Windows))) || (catid.Equals(new ElementId(BuiltInCategory.OST_Doors))))
                                        {
                                            // Eerste instantie wordt gemaakt en via verwerking kozijninstantie parameters toegewezen.
                                            AddOnDocChangeFamInstance(UIApplication);
                                            NabehandelingsOpdracht = eNabehandeling.nbWindowDoor;
                                            LastConvRslt = cr;
                                        }
                                    }
                                }
                            }
                            else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.RegionType && AddedElementIds.Count == 0)
                            {
                                // Vrijtekenen: directe plaatsing via region methode (Autodesk api)
                                DhRevitCommonUI.regionUI.PlaatsRegion(uidoc, cr.RegionType, NlSfbLaag);
                                AddOnDocChangedVrijTekenen(UIApplication);
                                NabehandelingsOpdracht = eNabehandeling.nbFilledRegion;
                                LastConvRslt = cr;
                            }
                            else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.AreaData)
                            {
                                // Areas and rooms are placed by their own UI routines, which call
                                // back into VerwerkGeplaatsteRoomsEnAreas with the ids of the
                                // placed elements.
                                DoVerwerkInstantieIds = VerwerkGeplaatsteRoomsEnAreas;
                                DhRevitCommonUI.ruimteUI.PlaatsOppervlak(app, cr.areaData.tag, cr.Wuid, bericht.Omschrijving, DoVerwerkInstantieIds);
                            }
                            else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.RoomData)
                            {
                                DoVerwerkInstantieIds = VerwerkGeplaatsteRoomsEnAreas;
                                DhRevitCommonUI.ruimteUI.PlaatsRuimte(app, cr.ruimteData.tag, cr.Wuid, bericht.Omschrijving, DoVerwerkInstantieIds);
                            }

                            // Plaatsingen ook via de documentchanged
                            RemoveOnDocChanged(UIApplication);
                        }
                    }

                    // For system types, the message and the type parameters are stored in the new
                    // type. In interactive mode only, the matching Revit placement tool is then
                    // started with the NL-SfB layer.
                    if (cr != null)
                    {
                        if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.WallType)
                        {
                            OpslaanBerichtInWallType(RevitDocument, bericht, cr.WallType, cr.OpbouwBladen, cr.SubWuids, string.Empty, string.Empty);
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.WallType, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), bericht.KeyNote);
                            if (!IsHeadlessVerzoek)
                            {
                                DhRevitCommonUI.wandenUI.PlaatsWand(uidoc, cr.WallType, NlSfbLaag);
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.RoofType)
                        {
                            OpslaanBerichtInRoofType(RevitDocument, bericht, cr.Rooftype, cr.OpbouwBladen, cr.SubWuids, string.Empty, string.Empty);
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.Rooftype, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), bericht.KeyNote);
                            if (!IsHeadlessVerzoek)
                            {
                                DhRevitCommonUI.DakenUI.PlaatsDak(uidoc, cr.Rooftype, NlSfbLaag);
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.FloorType)
                        {
                            OpslaanBerichtInFloorType(RevitDocument, bericht, cr.FloorType, cr.OpbouwBladen, cr.SubWuids, string.Empty, string.Empty);
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.FloorType, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), bericht.KeyNote);
                            if (!IsHeadlessVerzoek)
                            {
                                DhRevitCommonUI.VloerenUI.PlaatsVloer(uidoc, cr.FloorType, NlSfbLaag);
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.ToposolidType)
                        {
                            OpslaanBerichtInToposolidType(RevitDocument, bericht, cr.ToposolidType, cr.OpbouwBladen, cr.SubWuids, string.Empty, string.Empty);
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.ToposolidType, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), bericht.KeyNote);
                            if (!IsHeadlessVerzoek)
                            {
                                DhRevitCommonUI.TereinUI.PlaatsTerrein(uidoc, cr.ToposolidType, NlSfbLaag);
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.CeilingType)
                        {
                            OpslaanBerichtInCeilingType(RevitDocument, bericht, cr.CeilingType, cr.OpbouwBladen, cr.SubWuids, string.Empty, string.Empty);
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.CeilingType, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), bericht.KeyNote);
                            if (!IsHeadlessVerzoek)
                            {
                                DhRevitCommonUI.PlafondsUI.PlaatsPlafond(uidoc, cr.CeilingType, NlSfbLaag);
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.ElementType)
                        {
                            OpslaanBerichtInElementType(RevitDocument, bericht, cr.ElementType);
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.ElementType, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), bericht.KeyNote);
                            if (!IsHeadlessVerzoek)
                            {
                                DhRevitCommonUI.ElementenUI.PlaatsElement(uidoc, cr.ElementType);
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.Familytype)
                        {
                            // A family type that already has added instances gets beam
                            // post-processing at once, after which the added list is cleared.
                            if (!IsHeadlessVerzoek)
                            {
                                // Plaatsvervanging hier enkel voor structural_beam
                                if (AddedElementIds.Count > 0)
                                {
                                    NabehandelingInstanties(uidoc, cr, eNabehandeling.nbBeam);
                                    AddedElementIds.Clear();
                                }
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.RegionType)
                        {
                            // The keynote names the region, except for the two free-draw keynotes
                            // "vrij tekenen materialen" and "vrij tekenen presentatie", which use
                            // the family type name when one exists.
                            OpslaanBerichtInRegionType(RevitDocument, bericht, cr.RegionType);
                            string ruimtenaam = bericht.KeyNote;
                            if (!string.IsNullOrEmpty(familyTypeNaam))
                            {
                                if(bericht.KeyNote.ToLower() == "vrij tekenen materialen" || bericht.KeyNote.ToLower() == "vrij tekenen presentatie")
                                {
                                    ruimtenaam = familyTypeNaam;
                                }
                            }
                            OpslaanTypeParametersElement(RevitDocument, bericht, cr.RegionType, bericht.PlaatsingsLaag, bericht.Merk, converteer.GeefRevitSysteemModelStr(bericht), ruimtenaam);
                            if (!IsHeadlessVerzoek)
                            {
                                if (AddedElementIds.Count > 0)
                                {
                                    NabehandelingInstanties(uidoc, cr, eNabehandeling.nbFilledRegion);
                                }
                            }
                        }
                    }

                    fs = cr.FamilySymbol;
                    if (cr != null)
                    {
                        // Default layers, now including "00", are replaced by the corrected NL-SfB
                        // code, and unlike the earlier step there is no fallback value here.
                        if (bericht.PlaatsingsLaag == "01" || bericht.PlaatsingsLaag == "00" || bericht.PlaatsingsLaag == "--")
                        {
                            bericht.PlaatsingsLaag = converteer.GeefGecorigeerdeNlSfBCode(bericht.RevitCategory, bericht.Omschrijving);
                        }
                        // The message is stored in the family. Type parameters are written to each
                        // variant type first and then to the main symbol, whose returned symbol
                        // replaces fs. The unit type is the made type name when it differs from
                        // the symbol name.
                        if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.Familytype)
                        {
                            OpslaanBerichtInFamily(RevitDocument, bericht, cr.FamilySymbol.Family, cfg.BronIsNativeRfa, null, "");
                            string unitType2 = string.Empty;
                            if (cr.FamilySymbol != null)
                            {
                                unitType2 = cr.FamilySymbol.Name;
                                if (string.IsNullOrEmpty(gemaaktFamilyTypeNaam))
                                {
                                    gemaaktFamilyTypeNaam = cfg.FamilyTypeNaam;
                                }
                                if (!unitType2.Equals(gemaaktFamilyTypeNaam))
                                {
                                    unitType2 = gemaaktFamilyTypeNaam;
                                }
                            }
                            if (cr != null)
                            {
                                if (cr.VariantElementTypes != null)
                                {
                                    foreach (ElementType eType in cr.VariantElementTypes)
                                    {
                                        OpslaanTypeParameters(RevitDocument, bericht, eType, bericht.PlaatsingsLaag, unitType2, cfg);
                                    }
                                }
                            }
                            fs = OpslaanTypeParameters(RevitDocument, bericht, cr.FamilySymbol, bericht.PlaatsingsLaag, unitType2, cfg);

                            // A mirrored frame and a left/right-turning frame each write their
                            // frame-specific type parameters once. The flag is then cleared so a
                            // reused converter does not apply them again.
                            if (cfg.Gebruik_BCB_Gepiegeld)
                            {
                                VerwerkKozijnSpecifiekeTypeParameters(RevitDocument, cfg, fs, cfg.Symbol_BCB_Gespiegeld, cfg.Kozijnmerk, string.Empty);
                                cfg.Gebruik_BCB_Gepiegeld = false;
                            }
                            else if (cfg.Gebruik_BCB_LinksRechtsDraaiend)
                            {
                                // Sytem familie hoeft geen KozijnParameters te hebben!
                                if (cfg.familytypeparameterszetten)
                                {
                                    string kozijnmerk = cfg.Kozijnmerk;
                                    // For doors from an rfa base whose type name ends in "_R", the
                                    // mark is the name without that suffix when the name is longer
                                    // than three characters. For example, "K12_R" gives "K12",
                                    // while "A_R" stays unchanged.
                                    if (cfg.GebruikRfaBasis && cfg.CategoryName == "Doors" && !string.IsNullOrEmpty(fs.Name))
                                    {
                                        if (fs.Name.EndsWith("_R"))
                                        {
                                            kozijnmerk = fs.Name;
                                            if (kozijnmerk.Length > 3)
                                            {
                                                kozijnmerk = kozijnmerk.Remove(kozijnmerk.Length - 2);
                                            }
                                        }
                                    }
                                    VerwerkKozijnSpecifiekeTypeParameters(RevitDocument, cfg, fs, cfg.Symbol_BCB_Linksdraaiend, cfg.Kozijnmerk, kozijnmerk);
                                }
                                cfg.Gebruik_BCB_LinksRechtsDraaiend = false;
                            }
                        }
                        else if (cr.ConversieGelukt && cr.type == ConversieResultaat.ResultaatType.ElementType)
                        {
                            // Element types get the same storage as families, but with an empty
                            // unit type and no frame-specific parameters.
                            OpslaanBerichtInElementType(RevitDocument, bericht, cr.ElementType);
                            string unitType2 = string.Empty;
                            if (cr != null)
                            {
                                if (cr.VariantElementTypes != null)
                                {
                                    foreach (ElementType eType in cr.VariantElementTypes)
                                    {
                                        OpslaanTypeParameters(RevitDocument, bericht, eType, bericht.PlaatsingsLaag, unitType2, cfg);
                                    }
                                }
                            }
                            fs = OpslaanTypeParameters(RevitDocument, bericht, cr.ElementType, bericht.PlaatsingsLaag, unitType2, cfg);
                        }
                        gemaaktFamilyTypeNaam = cfg.FamilyTypeNaam;
                    }

                    // Instance parameters zetten
                    OpslaanInstanceParameters(bericht, RevitDocument, AddedElementIds, fs);
                }

                using (new ZenneZo.PerfTimer("AfhandelenBCBBericht (afsluiten bewerkingen)"))
                {
                    // Transaction label priority: the symbol's family name, replaced by the made
                    // type name, and replaced again by the shared description when its family name
                    // equals the symbol's. For example, a made type "K12" gives "BCB: Invoegen
                    // K12".
                    string tOmschrijving = string.Empty;
                    if (fs != null)
                    {
                        tOmschrijving = fs.FamilyName;
                    }

                    if (!string.IsNullOrEmpty(gemaaktFamilyTypeNaam))
                    {
                        tOmschrijving = gemaaktFamilyTypeNaam;
                    }

                    if (fs != null && converteer.FamilynameOpbouw != null && !string.IsNullOrEmpty(converteer.FamilynameOpbouw.Omschrijving))
                    {
                        if (fs.FamilyName == converteer.FamilynameOpbouw.FamilyName)
                        {
                            tOmschrijving = converteer.FamilynameOpbouw.Omschrijving;
                        }
                    }

                    tOmschrijving = "BCB: Invoegen " + tOmschrijving;
                    // Commits the transaction group under the label built above; this is the only
                    // successful close that also follows a placement.
                    SluitBerichtAfhandelingTransactie(ref tGroup, ref tstatus, tOmschrijving, true);

                    // Pulls any request queued for the external event; if one was pending, the
                    // event is raised again so it is still handled.
                    if (Utils.ExEvent != null && Utils.Request != null)
                    {
                        CommonRequestId requestItem = CommonRequestId.None;
                        object o;
                        Utils.Request.Pull(out requestItem, out o);
                        if (requestItem != CommonRequestId.None)
                        {
                            Utils.Request.Raise();
                        }
                    }
                }

                if (voortgang != null)
                {
                    voortgang.ZetVoortgang(100, "Family maken gereed");
                }
            }

            // Synchronises with the central model only when something during this message
            // requested it; this happens after the transaction group is closed.
            if (DoSyncCentralModel)
            {
                SyncWithoutRelinquishing(doc);
            }

            return result;
        }

        #endregion
    }
}
