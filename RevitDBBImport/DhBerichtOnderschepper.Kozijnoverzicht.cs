/*
 * Lets the user pick a door or window frame (kozijn) from the Revit project in a list dialog, then
 * places, deletes or edits it, or hands it to the frame wizard. ToonPlaatsKozijnDialoog runs
 * ToonKozijnOverzicht in a loop. ToonKozijnOverzicht collects door and window elements and builds
 * one list entry per family, with a preview image taken from a base64 PNG parameter, a PNG file or
 * the Revit type preview. It then shows DhRvKozijnOverzicht and encodes the user's choice in the
 * returned string, using a "Plaats kozijn: " or "Verwijder kozijn: " prefix and an out element.
 * GetKozijnListViewRecord turns a family type's parameters into the records that tag each list
 * entry and drive the lookups after the dialog closes. The static converteer.FamilynameOpbouw is
 * cleared before and after each pass, and the static converteer.BCBEigenschappen list is rewritten
 * when an inner frame is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using DhBerichtenService;
using AlroVik;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Family.UI;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
    {
        /// <param name="uiapp">UIApplication voor aanroepen View's</param>
        /// <param name="uidoc">UIDocument voor ophalen Selection</param>
        /// <param name="doc">Document waarvoor het kozijn overzicht moet worden geopend</param>
        /// <param name="PKA">De kozijnwizard moet worden gestart, voor aanpassen ('Sjablonen') of toevoegen geselecteerde</param>
        public Result ToonPlaatsKozijnDialoog(UIApplication uiapp, UIDocument uidoc, Document doc, ref string serie, out PlaatsKozijnDialoogActie PKA, ExternalCommandData commandData)
        {
            // Cancelled is the default result, so leaving through the cancel path needs no further
            // assignment.
            Result resultaat = Result.Cancelled;
            // PKA stays PKA_None when a "Plaats kozijn: " result comes back without a valid
            // element, because none of the branches below matches that case.
            PKA = PlaatsKozijnDialoogActie.PKA_None;

            // The static FamilyName is cleared so that ToonKozijnOverzicht sees it empty and fills
            // it from the chosen list entry.
            converteer.FamilynameOpbouw.ClearAndReset();

            // conv is never assigned in this method, so every pass calls ToonKozijnOverzicht with
            // a null interface. That puts the overview in offer mode (Aanbieden), and Aanroep
            // below is always true.
            converteer conv = null;

            // Set after a successful delete and never cleared. Once one frame is deleted, the
            // final result is Succeeded even if the user then cancels the reopened overview.
            bool volgendeKozijnAanbieden = false;

            // loopAgain is true only after a delete attempt, which reopens the overview.
            // blijfInloop marks that a branch handled the pass.
            bool loopAgain;
            bool blijfInloop;

            do
            {
                // Reset on each pass, so a Failed result from a failed delete does not carry over
                // into the next dialog.
                resultaat = Result.Cancelled;

                loopAgain = false;
                blijfInloop = false;
                // An empty string means cancel. A prefixed string asks for a place or delete, and
                // a bare mark goes to the wizard. gekozenkozijnelement is only filled for the
                // prefixed cases.
                string KozijnMerkType = ToonKozijnOverzicht(uidoc, doc, ref serie, conv, out var gekozenkozijnelement);
                if (!string.IsNullOrEmpty(KozijnMerkType))
                {
                    resultaat = Result.Succeeded;

                    // This prefix is also used to recognise the place request in the third branch.
                    string rootTekst = "Plaats kozijn: ";

                    // This branch is checked first. When serie is non-empty, any result that
                    // starts with neither "Plaats kozijn: " nor "Verwijder kozijn: " is sent to
                    // the frame wizard.
                    if (!string.IsNullOrEmpty(serie) && !string.IsNullOrEmpty(KozijnMerkType)
                        && ! KozijnMerkType.StartsWith(rootTekst) && ! KozijnMerkType.StartsWith("Verwijder kozijn: "))
                    {
                        // serie can arrive here already replaced through ref by the list entry's
                        // WUID when the user chose to edit (WijzigKozijnMerk). The wizard is then
                        // started with that WUID as its series.
                        PKA = PlaatsKozijnDialoogActie.PKA_KozijnWijzigen;

                        string kozijnserie = serie;
                        ZoekOpdrachtBCB.Execute(commandData, "Kozijnwizard geavanceerd", kozijnserie);
                        // The loop ends after the wizard is started, and the overview is not
                        // reopened.
                        blijfInloop = true;
                        loopAgain = false;
                    }
                    else if (!string.IsNullOrEmpty(KozijnMerkType) && KozijnMerkType.StartsWith("Verwijder kozijn: "))
                    {
                        PKA = PlaatsKozijnDialoogActie.PKA_Verwijderen;

                        rootTekst = "Verwijder kozijn: ";

                        // Strips the prefix: "Verwijder kozijn: K01" becomes "K01", which is used
                        // in the undo transaction name.
                        KozijnMerkType = KozijnMerkType.Remove(0, rootTekst.Length);

                        // The message text falls back to the mark and is replaced by the type name
                        // when a valid family type was found.
                        string kozijnMerkTypeUI = KozijnMerkType;

                        var deleteFamily = false;

                        // The element is null when no record matched the WUID and the name or
                        // code. deleteFamily then stays false and the failure dialog is shown.
                        FamilySymbol familySymbol = gekozenkozijnelement as FamilySymbol;
                        if (familySymbol != null && familySymbol.IsValidObject)
                        {
                            kozijnMerkTypeUI = familySymbol.Name;

                            Family f = familySymbol.Family;
                            if (f != null && f.IsValidObject)
                            {
                                if (uidoc != null && uidoc.IsValidObject)
                                {
                                    // The whole family of the chosen type is deleted, not only
                                    // that type.
                                    deleteFamily = Utils.DeleteFamily(uidoc.Document, f, "BCB: Verwijder " + KozijnMerkType);
                                }
                            }

                        }
                        // Only a successful delete marks the final result as Succeeded.
                        if (deleteFamily)
                        {
                            volgendeKozijnAanbieden = true;
                        }
                        else
                        {
                            new TaskDialog("Kozijnoverzicht")
                            {
                                MainInstruction = "Kozijn verwijderen niet gelukt.",
                                MainContent = "Het kozijn " + kozijnMerkTypeUI + " uit het project verwijderen is niet gelukt.",
                                CommonButtons = TaskDialogCommonButtons.Ok
                            }
                            .Show();

                            // Failed is only visible if the loop ends here. Because loopAgain is
                            // true, the next pass resets the result to Cancelled.
                            resultaat = Result.Failed;
                        }
                        // After any delete attempt the overview is shown again, so the user can
                        // continue with the updated list.
                        blijfInloop = true;
                        loopAgain = true;
                    }
                    else if (!string.IsNullOrEmpty(KozijnMerkType) && KozijnMerkType.StartsWith("Plaats kozijn: ") && gekozenkozijnelement != null && gekozenkozijnelement.IsValidObject)
                    {
                        PKA = PlaatsKozijnDialoogActie.PKA_Plaatsen;
                        var famsym = gekozenkozijnelement as FamilySymbol;
                        if (famsym != null)
                        {
                            // Aanroep is true when there is no converteer instance. uiapp is then
                            // both stored in the form's UIApplication property and passed to
                            // PlaatsOfVervang; otherwise null is passed.
                            var Aanroep = conv == null;
                            UIApplication uiAppVoorAanroepen = null;
                            if (Aanroep)
                            {
                                uiAppVoorAanroepen = uiapp;
                                UIApplication = uiapp;
                            }

                            // PlaatsOfVervang returns whether placing succeeded and gives back the
                            // ids of the elements it created.
                            bool PorV = PlaatsOfVervang(
                                this,
                                uiAppVoorAanroepen,
                                uidoc,
                                famsym, out var Nieuweids, false);

                            // Newly created elements are taken out of the shared reserve
                            // selection, so they are not treated as previously selected elements.
                            if (Utils.ReserveSelectieVanElementen != null
                                && Utils.ReserveSelectieVanElementen.Count > 0)
                            {
                                foreach (var eid in Nieuweids)
                                {
                                    // Als het element al uit de reserve lijst is verwijderd geeft dit een exceptie. We
                                    // willen deze exceptie vooralsnog niet hier uit laten bubbelen naar onder liggende
                                    // catches, dus vangen we hier af. Deze exceptie komt overigens nog niet voor,
                                    // maar is wel potentieel aanwezig.
                                    try
                                    {
                                        Utils.ReserveSelectieVanElementen.Remove(eid);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }

                            // On failure the result becomes Failed. On success Succeeded stays; in
                            // both cases loopAgain is false, so the loop ends.
                            if (PorV == false)
                            {
                                resultaat = Result.Failed;
                                blijfInloop = true;
                                loopAgain = false;
                            }
                        }
                    }
                }
                else
                {
                    // An empty result means the user closed or cancelled the overview, or the
                    // document was not valid.
                    PKA = PlaatsKozijnDialoogActie.PKA_Annuleren;
                    resultaat = Result.Cancelled;
                    blijfInloop = true;
                    loopAgain = false;
                }

                // Cleared after every pass, so the next pass and the caller start with an empty
                // FamilyName.
                converteer.FamilynameOpbouw.ClearAndReset();

            } while (loopAgain);

            // Both exits return the same value. The only adjustment is that an earlier successful
            // delete turns the result into Succeeded.
            if (blijfInloop)
            {
                if (volgendeKozijnAanbieden == true)
                {
                    resultaat = Result.Succeeded;
                }

                return resultaat;
            }

            return resultaat;
        }

        /// <summary>
        /// Berekend de schaal voor het tonen van het overzichtscherm op niet DPI96 beeldschermen.
        /// </summary>
        private int ScaleFontSize(int size, System.Windows.Forms.Form frm)
        {
            // The form's vertical DPI, relative to 96, gives the multiplier for the font size.
            float dpiY;

            // The Graphics object is disposed once the DPI has been read.
            using (var graphics = frm.CreateGraphics())
            {
                var dpiXA = graphics.DpiX;
                dpiY = graphics.DpiY;
            }

            // The scale is rounded to a whole number before multiplying. For size 9: 96 dpi gives
            // 1 and so 9; 120 dpi gives 1.25, rounded to 1, so 9; 144 dpi gives 1.5, rounded to
            // even 2, so 18; 240 dpi gives 2.5, rounded to even 2, so 18.
            var scale = dpiY / (float)96;

            var result = (int)Math.Round(size * Math.Round(scale) + 0);

            return result;
        }

        /// <summary>
        /// Toon het kozijnoverzichtsformulier.
        /// </summary>
        /// <param name="gekozenkozijnelement">Het momenteel geselecteerde kozijn, dus dat met de door de gebruiker gekozen code.</param>
        public string ToonKozijnOverzicht(UIDocument uidoc, Document doc, ref string serievoorstel, converteer converteerInterface, out Element gekozenkozijnelement)
        {
            // The mark stays empty when the document or UI document is invalid, or when the user
            // cancels. The caller reads an empty mark as cancel.
            var KozijnMerk = string.Empty;
            // Offer mode (no converteer interface) affects several things: it skips reading the
            // selection, the mark proposal and the sync option, and it is the only mode that
            // returns prefixed place or delete requests.
            var Aanbieden = (converteerInterface == null);

            gekozenkozijnelement = null;
            if (doc != null && doc.IsValidObject && uidoc != null && uidoc.IsValidObject)
            {
                // selIds stays null in offer mode; it is checked again before the selection is
                // cleared.
                List<ElementId> selIds = null;
                // The preselection passed to the dialog is the first selected frame's code or
                // name, "*" when the selection is mixed, and empty in offer mode or when nothing
                // suitable is selected.
                var Aanmerking = string.Empty;

                if (!Aanbieden)
                {
                    selIds = uidoc.Selection.GetElementIds().ToList();
                    if (selIds != null && selIds.Count > 0)
                    {
                        var MerkKozijns = string.Empty;
                        Element elem = null;
                        // Er geselecteerd zijn. Controleer of deze selecties dezelfde merk bevatten. Als een van de kozijn andere merk bevat dan wordt alle merken geselecteerd.
                        foreach (var id in selIds)
                        {
                            // Only door and window elements with a non-empty name take part in the
                            // preselection.
                            var element = doc.GetElement(id);
                            if (!string.IsNullOrEmpty(element.Name))
                            {
                                // Kijken we wel naar een kozijn element?
                                if (element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows))
                                    || element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                                {
                                    string MerkType = element.Name;
                                    // Dat is niet je ware, neem de code.
                                    DhKozijnListViewRecord KLV = GetKozijnListViewRecord(element);
                                    if (KLV != null)
                                    {
                                        MerkType = KLV.Code;
                                    }
                                    // The first qualifying frame sets both the stored mark and the
                                    // preselection.
                                    if (string.IsNullOrEmpty(MerkKozijns))
                                    {
                                        MerkKozijns = MerkType;
                                        elem = element;
                                        Aanmerking = MerkKozijns;
                                    }
                                    else
                                    {
                                        // A later frame whose type name differs from the stored
                                        // value switches the preselection to "*" and stops the
                                        // scan.
                                        if (MerkKozijns != element.Name)
                                        {
                                            // De meegegeven kozijnen bevatten niet alleen kozijn met hetzelfde merk. Dan alle kozijnen selecteren in het kozijnoverzicht.
                                            Aanmerking = "*";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Without an element-type filter the collector returns both placed instances and
                // family types of doors and windows. The sort order decides which element of a
                // family supplies its list entry, because only the first one per family is used.
                var deurFilter = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
                var kozijnFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
                var deurOfKozijnFilter = new LogicalOrFilter(deurFilter, kozijnFilter);
                var elements =
                    new FilteredElementCollector(doc)
                        .WherePasses(deurOfKozijnFilter)
                        .ToElements()
                        .Where(elem => AllowElement(elem))
                        .ToList()
                        .OrderBy(x => ElementTypeMark(x))
                        .ToList();
                // Holds lowercase family names. It serves both to keep one entry per family and to
                // build the mark proposal below.
                var AlleKozijnMerken = new List<String>();
                var Aanbiedlijst = new List<ListViewItem>();
                // The image size matches the 128 x 128 preview size requested in GetBitmapImage.
                var imageList = new ImageList() { ImageSize = new System.Drawing.Size(128, 128), ColorDepth = ColorDepth.Depth24Bit };
                // Holds one record per family, including families whose entry was dropped as a
                // duplicate code. The WUID lookups after the dialog search this list.
                var AlleKLVs = new List<DhKozijnListViewRecord>();
                
                foreach (var element in elements)
                {
                    // Instances are mapped to their family type, so instances and types of the
                    // same family resolve to the same family name.
                    FamilySymbol Type = null;
                    if (element is FamilyInstance)
                    {
                        Type = (element as FamilyInstance).Symbol;
                    }
                    else
                    {
                        Type = element as FamilySymbol;
                    }
                    // Names are compared in lowercase, so names that differ only in case share one
                    // entry and one image key.
                    var familyNaam = Type.FamilyName.ToLower();
                    if (!AlleKozijnMerken.Contains(familyNaam))
                    {
                        AlleKozijnMerken.Add(familyNaam);
                        // Probeer eerst het plaatje van uit het BCB resource pad te halen.
                        var image = GetPNGImageFromFamily(element);

                        if (image == null)
                        {
                            // Als het plaatje niet is gevonden uit BCB resource pad dan uit het project laden.
                            var vb = FamilyImage(doc, element);
                            if (vb != null)
                            {
                                image = vb;
                            }
                        }
                        if (image != null)
                        {
                            // The image is keyed by the lowercase family name, which the list item
                            // then references through ImageKey.
                            imageList.Images.Add(familyNaam, image);
                        }
                        var listitem = new ListViewItem();
                        listitem.Text = element.Name;
                        if (image != null)
                        {
                            listitem.ImageKey = familyNaam;
                        }
                        var klv = GetKozijnListViewRecord(element);
                        AlleKLVs.Add(klv);
                        listitem.Tag = klv;
                        // Duplicates are only checked when the item text was replaced by a code.
                        // If two families both carry code "K01", the first is listed and the
                        // second is skipped, but the second's record stays in AlleKLVs.
                        var DfltToevoegen = true;
                        if (!string.IsNullOrEmpty(klv.Code))
                        {
                            if (listitem.Text != klv.Code)
                            {
                                // Vervang de naam van het type door de code die aan het kozijn is meegegeven.
                                listitem.Text = klv.Code;
                                // Nu nog kijken of de code niet al in de listview aanwezig is.
                                foreach (ListViewItem litem in Aanbiedlijst)
                                {
                                    if (litem.Text == listitem.Text)
                                    {
                                        DfltToevoegen = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (DfltToevoegen)
                        {
                            Aanbiedlijst.Add(listitem);
                        }
                    }
                }
                // No mark is proposed in offer mode; the dialog then gets an empty Merk.
                var m = String.Empty;
                if (!Aanbieden)
                {
                    // The code looks for the first number whose "_merk n_" text occurs in no
                    // family name. For example, if family names contain "_merk 1_" and "_merk 2_",
                    // i ends at 3 and the proposal is "Merk 3".
                    var i = 1;
                    m = "_merk " + i + "_";
                    while (StringListContainsMetWildcard(ref AlleKozijnMerken, m))
                    {
                        i++;
                        m = "_merk " + i + "_";
                    }
                    m = "Merk " + i;
                }

                // The sync option is offered only outside offer mode, for a workshared document
                // for which CanEnableWorksharing also returns true.
                var ShowSyncProject = !Aanbieden;
                if (ShowSyncProject)
                {
                    ShowSyncProject = doc.IsWorkshared;
                    if (ShowSyncProject)
                    {
                        ShowSyncProject = doc.CanEnableWorksharing();
                    }
                }
                // This is the preset record shown in the dialog. Each value is read from the
                // converteer interface by property name.
                var WPRec = new DhKozijnListViewRecord()
                {
                    Breedte = GeefWaarde("breedte", converteerInterface),
                    Hoogte = GeefWaarde("hoogte", converteerInterface),
                    Omtrek = GeefWaarde("omtrek", converteerInterface),
                    Oppervlakte = GeefWaarde("oppervlakte", converteerInterface),
                    UWaarde = GeefWaarde("U-Waarde", converteerInterface),
                    Binnenkozijn = GeefBoolWaarde("bevindt zich buiten", converteerInterface)
                };
                // Serie and BronSerieNieuwKozijn both start from the caller's series proposal, and
                // ToonPlaatsKozijnDialoog mirrors offer mode.
                var kozijnoverzicht = new DhRvKozijnOverzicht(Aanbiedlijst, imageList, WPRec, Aanbieden)
                {
                    Merk = m,
                    Serie = serievoorstel,
                    BronSerieNieuwKozijn = serievoorstel,
                    ShowSyncProject = ShowSyncProject,
                    SelectieKozijnMerk = Aanmerking,
                    ToonPlaatsKozijnDialoog = Aanbieden
                };
                // Toon het overzicht.
                var resultaat = kozijnoverzicht.ShowDialog();
                // Kijk wat de gebruiker heeft gekozen.
                if (resultaat == DialogResult.OK)
                {
                    // The shared FamilyName is only filled when it is still empty. The value comes
                    // from the first list entry whose code equals the chosen mark and whose record
                    // holds a valid family type.
                    if (converteer.FamilynameOpbouw != null && string.IsNullOrEmpty(converteer.FamilynameOpbouw.FamilyName))
                    {
                        // We willen een kozijn plaatsen, dan moeten we eerst informatie hebben van het gekozen kozijn (FML inlaaien).
                        string Familyname = string.Empty;
                        foreach (var lvitem in Aanbiedlijst)
                        {
                            var klv = lvitem.Tag as DhKozijnListViewRecord;
                            if (klv != null && klv.Code == kozijnoverzicht.Merk && klv.Elem != null && klv.Elem.IsValidObject)
                            {
                                var element = klv.Elem as FamilySymbol;
                                if (element != null)
                                {
                                    Familyname = element.FamilyName;
                                    break;
                                }
                            }
                        }
                        converteer.FamilynameOpbouw.FamilyName = Familyname;
                        // When no listed family matches, the hosting placement mode is set to
                        // HW_GEEN.
                        if (string.IsNullOrEmpty(converteer.FamilynameOpbouw.FamilyName))
                        {
                            // Het kozijn komt uit de kant-en-klaar 'modellenbestannden'. We sluiten de familie af met deze autoplaatsingswijze.
                            converteer.FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.HW_GEEN;
                        }
                    }

                    // The chosen mark is trimmed, then its forbidden characters are replaced by
                    // '_' using the same helper as for other names, so the caller receives a
                    // cleaned mark.
                    KozijnMerk = kozijnoverzicht.Merk; // merk
                    KozijnMerk = KozijnMerk.Trim();
                    KozijnMerk = Utils.VerwijderVerbodenKaraktersExtended(KozijnMerk, '_');    // Ook replacen voor Merk.
                    // Only the first matching action is handled. Place-new with a selection
                    // outside offer mode only clears the selection, and the mark itself is
                    // returned unprefixed.
                    if (kozijnoverzicht.PlaatsNieuwKozijnMerk && ! Aanbieden && selIds != null && selIds.Count > 0)
                    {
                        // We verlaten het kozijnoverzichtsformulier, en selecteer alle elementen niet als gevolg van het processen van de identity data.
                        uidoc.SelectionElementsClear();
                    }
                    else if (kozijnoverzicht.VerwijderKozijnMerk & Aanbieden)
                    {
                        // The prefix is added even if no matching record is found below. The
                        // caller then receives a null element and reports the delete as failed.
                        KozijnMerk = "Verwijder kozijn: " + KozijnMerk;
                        // We verlaten het kozijnoverzichtsformulier en hebben een verzoek om het gekozen kozijn te verwijderen.
                        foreach (var lfitem in AlleKLVs)
                        {
                            // A delete matches a record on the WUID and then on either the type
                            // name or the code; the first match wins.
                            if (lfitem.WUID == kozijnoverzicht.WUID)
                            {
                                if (lfitem.Elem != null && lfitem.Elem.IsValidObject)
                                {
                                    if (lfitem.Elem.Name == kozijnoverzicht.Merk || lfitem.Code == kozijnoverzicht.Merk)
                                    {
                                        gekozenkozijnelement = lfitem.Elem;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (kozijnoverzicht.PlaatsNieuwKozijnMerk & Aanbieden && !string.IsNullOrEmpty(kozijnoverzicht.WUID))
                    {
                        // Place requires a WUID, and only a record whose WUID and code both match
                        // is accepted.
                        KozijnMerk = "Plaats kozijn: " + KozijnMerk;
                        // We verlaten het kozijnoverzichtsformulier, en zoeken het WUID op in de BCBSeries bibliotheek en familie zoeken.
                        foreach (var lvitem in AlleKLVs)
                        {
                            if (lvitem.WUID == kozijnoverzicht.WUID)
                            {
                                if (lvitem.Elem != null && lvitem.Elem.IsValidObject)
                                {
                                    if (lvitem.Code == kozijnoverzicht.Merk)
                                    {
                                        gekozenkozijnelement = lvitem.Elem;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (kozijnoverzicht.VervangMetBehoudVanKozijnMerk && !string.IsNullOrEmpty(Aanmerking))
                    {
                        // Aanmerking is only non-empty outside offer mode, so this returns the
                        // preselected code or "*". The dialog's template becomes the default
                        // template for the conversion.
                        KozijnMerk = Aanmerking;
                        // Wijzig kozijn met behoud van merk (eigenschappen)
                        if (!string.IsNullOrEmpty(kozijnoverzicht.Sjabloon))
                        {
                            converteer.DefaultKozijnSjabloon = kozijnoverzicht.Sjabloon;
                        }
                    }
                    else if (kozijnoverzicht.WijzigKozijnMerk && !string.IsNullOrEmpty(kozijnoverzicht.WUID))
                    {
                        // The WUID is written back through the ref parameter. The caller then
                        // starts the wizard with it, because the unprefixed mark reaches the
                        // wizard branch.
                        serievoorstel = kozijnoverzicht.WUID;
                        // Wijzig kozijn met behoud van merk (eigenschappen)
                        if (!string.IsNullOrEmpty(kozijnoverzicht.Sjabloon))
                        {
                            converteer.DefaultKozijnSjabloon = kozijnoverzicht.Sjabloon;
                        }
                    }
                    else if (kozijnoverzicht.MaakSOLRADEXKozijnstaat)
                    {
                        // Voer de opdracht SOLRADEX Maak kozijnstaat uit.
                        StartSOLRADEXMaakkozijnstaat(doc);
                    }
                    // The inner-frame rewrite of the shared property list only runs when a
                    // converteer interface was given, so never in offer mode.
                    if (kozijnoverzicht.Binnenkozijn && converteerInterface != null)
                    {
                        var NLSfBNaam = "NL-Sfb tabel 1";
                        // The value from the interface is replaced by the property in the shared
                        // list when that property exists.
                        var NLSfBLaag = converteerInterface.geefEigenschapUitBCB(NLSfBNaam);
                        var aaa = converteer.BCBEigenschappen.Eigenschappen.Where(eig => string.Compare(eig.Naam, NLSfBNaam, true) == 0);
                        EigenschapDh _eigenschap = System.Linq.Enumerable.FirstOrDefault(aaa);
                        if (_eigenschap != null)
                        {
                            NLSfBLaag = _eigenschap.Waarde.ToString();

                            converteer.BCBEigenschappen.Eigenschappen.Remove(_eigenschap);
                            _eigenschap = new EigenschapDh(NLSfBNaam, "Onbekend", NLSfBLaag);
                            // The "$" marks the start of the value, so only a leading 31 is
                            // rewritten. For example, "31.21" becomes "$31.21" and then "32.21".
                            // This is the prefix that GetKozijnListViewRecord tests to flag an
                            // inner frame.
                            NLSfBLaag = "$" + NLSfBLaag;
                            NLSfBLaag = NLSfBLaag.Replace("$31", "32");
                            _eigenschap.Waarde = NLSfBLaag;
                            _eigenschap.ReadOnly = false;
                            _eigenschap.IsFormula = false;
                            _eigenschap.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(_eigenschap);

                            GelezenBericht.PlaatsingsLaag = NLSfBLaag;
                            NlSfbLaag = NLSfBLaag;

                            // Only the first two characters become the NL-SfB code: "32.21" gives
                            // "32".
                            if (NLSfBLaag.Length > 2)
                            {
                                NLSfBLaag = NLSfBLaag.Remove(2);
                            }
                            converteerInterface.NlSfbCode = NLSfBLaag;
                        }
                        // Each property here is removed and replaced by a new writable,
                        // non-formula property with ForceerZetWaarde set, rather than changed in
                        // place.
                        var BevindtZichBuiten = "bevindt zich buiten";
                        var bzb = converteer.BCBEigenschappen.Eigenschappen.Where(eig => string.Compare(eig.Naam, BevindtZichBuiten, true) == 0);
                        _eigenschap = System.Linq.Enumerable.FirstOrDefault(bzb);
                        if (_eigenschap != null)
                        {
                            var BvB = EigenschapDh.GeefLogischeWaarde(_eigenschap.Waarde.ToString());
                            // The value read just above is overwritten, so the property is always
                            // stored as false.
                            BvB = false;    // Altijd de andere kant op draaien.
                            converteer.BCBEigenschappen.Eigenschappen.Remove(_eigenschap);
                            _eigenschap = new EigenschapDh(BevindtZichBuiten, "Logisch", BvB);
                            _eigenschap.Waarde = BvB;
                            _eigenschap.ReadOnly = false;
                            _eigenschap.IsFormula = false;
                            _eigenschap.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(_eigenschap);
                        }
                        var uitvoering = "uitvoering";
                        var uitv = converteer.BCBEigenschappen.Eigenschappen.Where(eig => string.Compare(eig.Naam, uitvoering, true) == 0);
                        _eigenschap = System.Linq.Enumerable.FirstOrDefault(uitv);
                        if (_eigenschap != null)
                        {
                            var uitvoer = _eigenschap.Waarde.ToString();
                            // The value read just above is overwritten, so the property is always
                            // stored as "binnenkozijn".
                            uitvoer = "binnenkozijn";
                            converteer.BCBEigenschappen.Eigenschappen.Remove(_eigenschap);
                            _eigenschap = new EigenschapDh(uitvoering, "Onbekend", uitvoer);
                            _eigenschap.Waarde = uitvoer;
                            _eigenschap.ReadOnly = false;
                            _eigenschap.IsFormula = false;
                            _eigenschap.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(_eigenschap);
                        }
                    }
                    // Lees de besturings toggles.
                    if (!Aanbieden)
                    {
                        // The sync toggle is only read outside offer mode, which matches where the
                        // sync option was offered.
                        DoSyncCentralModel = kozijnoverzicht.SyncProject;
                    }
                }
                else
                {
                    // A cancelled dialog returns an empty mark, which the caller treats as cancel.
                    KozijnMerk = string.Empty;
                }
            }
            return KozijnMerk;
        }

        private void StartSOLRADEXMaakkozijnstaat(Document doc)
        {
            // Nothing happens for an invalid document.
            if (doc != null && doc.IsValidObject)
            {
                // Kijken of beschikbaar
                if (!ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar)
                {
                    DhRevitCommonUI.UIHelperFuncties.RevitDialoog.TaakDialoogTonen("SOLRADEX Licentie", "Geen licentie actief", "De functie om automatisch een kozijnstaat in Revit te maken valt onder de licentie van SOLRADEX voor Revit.\n\nDeze licentie is niet actief op uw systeem op dit moment.", TaskDialogCommonButtons.Ok, TaskDialogIcon.TaskDialogIconInformation);
                    // When the license flag is not set, a notice is shown, the form's DialogResult
                    // is reset to None and the command is not started.
                    DialogResult = DialogResult.None;
                    return;
                }

                var strCmd = "LanlaVo.SOLRADEXMaakKozijnstaat.Commands.StartMaakKozijnstaat";

                // The code looks for a public instance method on this form's type whose name
                // equals the full string; if none is found, nothing is invoked.
                var strCmdInfo = this.GetType().GetMethod(strCmd);
                if (strCmdInfo != null)
                {
                    strCmdInfo.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as the value occurs anywhere inside an item, ignoring case; an
        /// empty list gives false. For example, "_merk 2_" matches "kozijn_merk 2_a".
        /// </summary>
        private bool StringListContainsMetWildcard(ref List<string> list, string value)
        {
            bool result = false;

            value = value.ToLower();
            foreach (var item in list)
            {
                if (item.ToLower().Contains(value))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for a null document or element; otherwise asks GetBitmapImage for a preview
        /// by the element's name.
        /// </summary>
        private System.Drawing.Bitmap FamilyImage(Document FamilyDoc, Element elem)
        {
            {
                if (FamilyDoc != null)
                {
                    System.Drawing.Bitmap image = null;
                    if (elem != null)
                    {
                        image = GetBitmapImage(FamilyDoc, elem.Name, elem);
                    }

                    return image;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns a 128 x 128 type preview, or null when the document is invalid, the element is
        /// null, or no type can be resolved.
        /// </summary>
        public static System.Drawing.Bitmap GetBitmapImage(Document doc, string name, Element elem)
        {
            System.Drawing.Bitmap bitmap = null;
            System.Drawing.Size size = new System.Drawing.Size(128, 128);
            if (doc == null || !doc.IsValidObject || elem == null)
            {
                return bitmap;
            }
            FamilyInstance instance = null;
            if (instance != null)
            {
                ElementId id = instance.GetTypeId();
                if (id == null)
                {
                    // Eid te vinden.
                    return bitmap;
                }
                ElementType elementType = doc.GetElement(id) as ElementType;
                if (elementType != null)
                {
                    bitmap = elementType.GetPreviewImage(size);
                    return bitmap;
                }
            }
            else
            {
                Element _elem = null;
                if (elem != null)
                {
                    _elem = elem;
                }
                if (_elem == null)
                {
                    return bitmap;
                }
                Family family = null;
                // The exact runtime type is compared, so only a Family or a FamilySymbol leads to
                // the family path.
                if (_elem.GetType() == typeof(Family))
                {
                    family = _elem as Family;
                }
                if (family == null && _elem.GetType() == typeof(FamilySymbol))
                {
                    family = ((FamilySymbol)_elem).Family;
                }
                if (family != null)
                {
                    FilteredElementCollector collector =
                        new FilteredElementCollector(doc);

                    collector.OfClass(typeof(FamilyInstance));
                    // For a family, the first instance in the document whose instance name or type
                    // name equals name (current culture, ignoring case) provides the type whose
                    // preview is used.
                    foreach (FamilyInstance fi in collector)
                    {
                        if (name.Equals(fi.Name, System.StringComparison.CurrentCultureIgnoreCase) || name.Equals(fi.Symbol.Name, System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            _elem = fi;
                            break;
                        }
                    }
                    ElementId id = _elem.GetTypeId();
                    if (id == null)
                    {
                        // Eid te vinden.
                        return bitmap;
                    }
                    ElementType elementType = doc.GetElement(id) as ElementType;
                    if (elementType != null)
                    {
                        bitmap = elementType.GetPreviewImage(size);
                        return bitmap;
                    }
                }
                else
                {
                    // Elements other than a family or family type, such as placed instances, use
                    // their own type. An id with a negative value yields no image.
                    if (_elem.Category != null)
                    {
                        ElementId id = _elem.GetTypeId();
                        if (id == null || Utils.GetIdValue(id) < 0)
                        {
                            // Eid te vinden.
                            return bitmap;
                        }
                        ElementType elementType = doc.GetElement(id) as ElementType;
                        if (elementType != null)
                        {
                            bitmap = elementType.GetPreviewImage(size);
                            return bitmap;
                        }
                    }
                    return bitmap;
                }
            }
            return bitmap;
        }

        private DhKozijnListViewRecord GetKozijnListViewRecord(Element element)
        {
            // Returns null for a null or invalid element; otherwise a record that can be partly
            // empty when parameters are missing.
            DhKozijnListViewRecord result = new DhKozijnListViewRecord();

            if (element == null || !element.IsValidObject)
            {
                return null;
            }

            FamilySymbol familySymbol = element as FamilySymbol;
            // The record's element is always the family type, taken directly or from an instance's
            // Symbol.
            result.Elem = familySymbol;

            FamilyInstance familyInstance = element as FamilyInstance;
            if (familySymbol == null && familyInstance != null && familyInstance.IsValidObject)
            {
                familySymbol = familyInstance.Symbol;
            }

            if (familySymbol != null && familySymbol.IsValidObject)
            {
                if (result.Elem == null || !result.Elem.IsValidObject)
                {
                    result.Elem = familySymbol;
                }

                // Series and template are looked up on the type first and fall back to the family
                // itself.
                Parameter param = Utils.BCBLookupParameter(familySymbol, "serie");
                if (param == null)
                {
                    param = Utils.BCBLookupParameter(familySymbol.Family, "serie");
                }
                if (param != null && param.HasValue)
                {
                    result.Serie = param.AsString();
                }

                param = Utils.BCBLookupParameter(familySymbol, "Sjabloon");

                if (param == null)
                {
                    param = Utils.BCBLookupParameter(familySymbol.Family, "Sjabloon");
                }

                if (param != null && param.HasValue)
                {
                    result.Sjabloon = param.AsString();
                }

                // The WUID is only read from the type.
                param = familySymbol.LookupParameter(converteer.ParameterNameBCBWUID);
                if (param != null && param.HasValue)
                {
                    result.WUID = param.AsString();
                }

                // Width, height and perimeter are converted with Utils.FToM.
                param = familySymbol.LookupParameter("NLRS_C_breedte");
                if (param != null && param.HasValue)
                {
                    result.Breedte = Utils.FToM(param.AsDouble());
                }

                param = familySymbol.LookupParameter("NLRS_C_hoogte");
                if (param != null && param.HasValue)
                {
                    result.Hoogte = Utils.FToM(param.AsDouble());
                }

                param = familySymbol.LookupParameter("NLRS_C_omtrek");
                if (param != null && param.HasValue)
                {
                    result.Omtrek = Utils.FToM(param.AsDouble());
                }

                param = familySymbol.LookupParameter("NLRS_C_oppervlakte");
                if (param != null && param.HasValue)
                {
                    // The area is converted with Utils.F2ToM2 and then divided by 1,000,000.
                    result.Oppervlakte = Utils.F2ToM2(param.AsDouble()) / 1000000.0;
                }

                param = familySymbol.LookupParameter("NLRS_B_Uwaarde");
                if (param != null && param.HasValue)
                {
                    result.UWaarde = param.AsDouble();
                }

                // An NL-SfB value starting with "32" marks an inner frame, which is the value the
                // inner-frame rewrite in ToonKozijnOverzicht produces.
                param = familySymbol.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);
                if (param != null && param.HasValue)
                {
                    string NLSfB = param.AsString();
                    result.Binnenkozijn = NLSfB.StartsWith("32");
                }

                var Merk = result.Code;
            }

            return result;
        }

        /// <summary>
        /// Prefers the base64 PNG stored in the type's "PNGImageString" parameter and falls back to
        /// a PNG file at the path GetPathToPNGImage gives. Returns null when neither exists.
        /// </summary>
        private System.Drawing.Image GetPNGImageFromFamily(Element element)
        {
            string KozijnPngString = string.Empty;
            if (element == null || !element.IsValidObject)
            {
                return null;
            }
            FamilySymbol familySymbol = element as FamilySymbol;
            FamilyInstance familyInstance = element as FamilyInstance;
            if (familySymbol == null && familyInstance != null && familyInstance.IsValidObject)
            {
                familySymbol = familyInstance.Symbol;
            }
            if (familySymbol != null && familySymbol.IsValidObject)
            {
                Parameter param = Utils.BCBLookupParameter(familySymbol, "PNGImageString");
                if (param != null && param.HasValue)
                {
                    KozijnPngString = param.AsString();
                }
            }
            if (string.IsNullOrEmpty(KozijnPngString))
            {
                string path = GetPathToPNGImage(element);
                return GetImageFromPath(path);
            }
            // The stream is not disposed; System.Drawing needs the source stream to stay open for
            // as long as the image is used.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(Convert.FromBase64String(KozijnPngString));

            return System.Drawing.Image.FromStream(ms);
        }

        /// <summary>
        /// Returns the base64 text of the image file at path, or an empty string when there is no
        /// image.
        /// </summary>
        private string GetStringFromPNGImage(string path)
        {
            System.Drawing.Image img = GetImageFromPath(path);
            if (img == null)
            {
                return string.Empty;
            }
            using (img)
            {
                if (img == null) return string.Empty;

                using (var ms = new System.IO.MemoryStream())
                {
                    // Saving in RawFormat keeps the file's own encoding, so a PNG stays PNG in the
                    // base64 text.
                    img.Save(ms, img.RawFormat);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns null for an empty path or a missing file. An image loaded from a file keeps that
        /// file locked until the image is disposed.
        /// </summary>
        private System.Drawing.Image GetImageFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (!System.IO.File.Exists(path))
            {
                return null;
            }

            return System.Drawing.Image.FromFile(path);
        }

        /// <summary>
        /// Returns the base64 text of the PNG at the path GetPathToPNGImage gives for no element,
        /// or an empty string when there is none.
        /// </summary>
        private string GetKozijnImage()
        {
            string path = GetPathToPNGImage(null);
            return GetStringFromPNGImage(path);
        }
    }
}
