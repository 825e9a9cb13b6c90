/*
 * Runs the kozijn placement flow of a Revit add-in form. ToonPlaatsKozijnDialoog calls
 * ToonKozijnOverzicht in a loop. That method collects the door and window families in the
 * document, builds one list item and preview image per family, shows the DhRvKozijnOverzicht
 * dialog and returns the user's choice as a string. The caller reads that string by its "Plaats
 * kozijn: " or "Verwijder kozijn: " prefix, or by a changed serie, and turns it into a place,
 * delete or change action; the loop runs again after every delete attempt.
 * converteer.FamilynameOpbouw is cleared before the loop and at the end of each pass, and
 * ToonKozijnOverzicht also writes other static converteer members. The remaining helpers read
 * kozijn data from family type parameters and build preview images from an embedded Base64 PNG, a
 * file on disk or the Revit type preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DhBerichtenService;
using AlroVik;

using ZenneZo;
using DhRevitCommonUI;

using DhRevitDBBCommon;
using DhRevitDBBCommon.Family.UI;

namespace RevitDBBImport
{
    /// <summary>
    /// Declaratie van DhBerichtOnderschepper
    /// </summary>
    public partial class DhBerichtOnderschepper : Form
    {
        #region Control Events

        /// <summary>
        /// Toont de dialoog voor het plaatsen van kozijn om keuzes van de gebruiker te kunnen ontvangen.
        /// </summary>
        /// <param name="uiapp">De te gebruiken UIApplication instance.</param>
        /// <param name="uidoc">De te gebruiken UIDocument instance.</param>
        /// <param name="doc">Het active document.</param>
        /// <param name="serie">Het serie nummer dat teruggegeven dient te worden.</param>
        /// <param name="commandData">Het huidige ExternalCommandData object dat alle data voor het huidige commando bevat.</param>
        /// <returns>Het resultaat van het omgaan met de dialoog.</returns>
        public Result ToonPlaatsKozijnDialoog(UIApplication uiapp, UIDocument uidoc, Document doc, ref string serie, out PlaatsKozijnDialoogActie PKA, ExternalCommandData commandData)
        {
            // The result starts as Cancelled and is reset at the top of every pass, so only the
            // last pass decides what is returned, apart from the delete override after the loop.
            Result ret = Result.Cancelled;
            // PKA is assigned only here and inside the branches below. A pass that matches none of
            // the branches keeps the value from the previous pass.
            PKA = DhBerichtOnderschepper.PlaatsKozijnDialoogActie.PKA_None;

            // Opruimen oude data
            converteer.FamilynameOpbouw.ClearAndReset();
            // This variable is never assigned in this method. So ToonKozijnOverzicht always runs
            // here in its converter-less mode (revitelementWasVooraf true), which is the mode that
            // produces the "Plaats kozijn: " and "Verwijder kozijn: " prefixes.
            converteer converteerInterface = null;

            // MoetOpnieuwDraaien repeats the loop and becomes true only in the delete branch, so
            // the overview is shown again after every delete attempt, whether it succeeded or not.
            // RuimAcceptedElementsOp is never reset inside the loop, so one successful delete in
            // any pass is remembered until the end.
            bool MoetOpnieuwDraaien = false;
            bool RuimAcceptedElementsOp = false;
            // verderGaan marks that a pass ended in an explicit outcome: a change, a delete, a
            // failed placement or a cancel. A successful placement leaves it false.
            bool verderGaan;
            do
            {
                ret = Result.Cancelled;
                verderGaan = false;
                MoetOpnieuwDraaien = false;

                Element gekozenkozijnelement = null;
                // An empty return means the dialog was cancelled or the documents were not valid.
                // serie is passed by ref and comes back as the chosen WUID when the user asked to
                // change an existing kozijn.
                string kozijnelement = ToonKozijnOverzicht(uidoc, doc, ref serie, converteerInterface, out gekozenkozijnelement);

                if (!string.IsNullOrEmpty(kozijnelement))
                {
                    ret = Result.Succeeded;
                    // This test runs before the delete test. So whenever serie is non-empty, any
                    // result without the "Plaats kozijn: " or "Verwijder kozijn: " prefix takes
                    // this branch.
                    if (!string.IsNullOrEmpty(serie) && !string.IsNullOrEmpty(kozijnelement) && !kozijnelement.StartsWith("Plaats kozijn: ") && !kozijnelement.StartsWith("Verwijder kozijn: "))
                    {
                        // Reached, for example, when the dialog returned a plain mark such as
                        // "Merk 3" and serie is non-empty, either from the caller or because
                        // ToonKozijnOverzicht replaced it with the chosen WUID. That value is
                        // handed to ZoekOpdrachtBCB.Execute together with the command name.
                        PKA = DhBerichtOnderschepper.PlaatsKozijnDialoogActie.PKA_KozijnWijzigen;
                        // Er was sprake van een wijziging van een bestaand kozijn,
                        // start de kozijn basis command voor deze wijziging.
                        string wuid = serie;
                        ZoekOpdrachtBCB.Execute(commandData, "Kozijnwizard geavanceerd", wuid);

                        verderGaan = true;
                        MoetOpnieuwDraaien = false;
                    }
                    else if (!string.IsNullOrEmpty(kozijnelement) && kozijnelement.StartsWith("Verwijder kozijn: "))
                    {
                        PKA = DhBerichtOnderschepper.PlaatsKozijnDialoogActie.PKA_Verwijderen;
                        string cmp = "Verwijder kozijn: ";
                        // Strips the prefix so only the mark remains. For "Verwijder kozijn: Merk
                        // 2" this leaves "Merk 2", which is used in the transaction name and as
                        // the fallback name in the error message.
                        kozijnelement = kozijnelement.Remove(0, cmp.Length);

                        string fn = kozijnelement;
                        bool deleted = false;
                        // The family is deleted only when ToonKozijnOverzicht matched a record
                        // whose element is a valid FamilySymbol with a valid family. Otherwise
                        // deleted stays false and the failure dialog is shown.
                        FamilySymbol fs = gekozenkozijnelement as FamilySymbol;
                        if (fs != null && fs.IsValidObject)
                        {
                            fn = fs.Name;
                            Family f = fs.Family;
                            if (f != null && f.IsValidObject && uidoc != null && uidoc.IsValidObject)
                            {
                                deleted = ZenneZo.Utils.DeleteFamily(uidoc.Document, f, "BCB: Verwijder " + kozijnelement);
                            }
                        }
                        if (deleted)
                        {
                            RuimAcceptedElementsOp = true;
                        }
                        else
                        {
                            // A failed delete sets Failed, but the loop runs again and resets ret
                            // at its top. So the user only sees this message, and the returned
                            // result comes from a later pass.
                            TaskDialog tdlg = new TaskDialog("Kozijnoverzicht");
                            tdlg.MainInstruction = "Kozijn verwijderen niet gelukt.";
                            tdlg.MainContent = "Het kozijn " + fn + " uit het project verwijderen is niet gelukt.";
                            tdlg.CommonButtons = TaskDialogCommonButtons.Ok;
                            tdlg.Show();
                            ret = Result.Failed;
                        }
                        verderGaan = true;
                        MoetOpnieuwDraaien = true;
                    }
                    else if (!string.IsNullOrEmpty(kozijnelement) && kozijnelement.StartsWith("Plaats kozijn: ") && gekozenkozijnelement != null && gekozenkozijnelement.IsValidObject)
                    {
                        PKA = DhBerichtOnderschepper.PlaatsKozijnDialoogActie.PKA_Plaatsen;
                        // If the chosen element is not a FamilySymbol, the cast yields null and
                        // the pass ends with Succeeded and nothing placed.
                        gekozenkozijnelement = gekozenkozijnelement as FamilySymbol;
                        if (gekozenkozijnelement != null)
                        {
                            // Always true here because converteerInterface is never assigned. So
                            // the Revit application is passed to PlaatsOfVervang and also stored
                            // on the form's UIApplication property.
                            bool geselecteerdeelementvanrevit = converteerInterface == null;
                            UIApplication uiappvoorgeselecteerderelementen = null;
                            if (geselecteerdeelementvanrevit)
                            {
                                uiappvoorgeselecteerderelementen = uiapp;
                                this.UIApplication = uiapp;
                            }
                            List<ElementId> tempSelection;
                            // The ids PlaatsOfVervang returns in tempSelection are removed one by
                            // one from the shared ZenneZo.Utils.ReserveSelectieVanElementen list.
                            // An exception from a single removal is ignored, so the remaining ids
                            // are still processed.
                            bool succes = PlaatsOfVervang(this, uiappvoorgeselecteerderelementen, uidoc, gekozenkozijnelement as FamilySymbol, out tempSelection, false);
                            // verwijder selectie uit de reserve selectie
                            if (ZenneZo.Utils.ReserveSelectieVanElementen != null && ZenneZo.Utils.ReserveSelectieVanElementen.Count > 0)
                            {
                                foreach (ElementId eid in tempSelection)
                                {
                                    try
                                    {
                                        ZenneZo.Utils.ReserveSelectieVanElementen.Remove(eid);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            // Only a failed placement ends the pass with Failed. A successful one
                            // keeps ret at Succeeded and verderGaan false.
                            if (!succes)
                            {
                                ret = Result.Failed;
                                verderGaan = true;
                                MoetOpnieuwDraaien = false;
                            }
                        }
                    }
                }
                else
                {
                    // An empty mark from ToonKozijnOverzicht is treated as a cancel and stops the
                    // loop.
                    PKA = DhBerichtOnderschepper.PlaatsKozijnDialoogActie.PKA_Annuleren;
                    ret = Result.Cancelled;
                    verderGaan = true;
                    MoetOpnieuwDraaien = false;
                }
                // Clearing at the end of every pass stops a family name chosen in one pass from
                // being reused in the next. ToonKozijnOverzicht only fills FamilyName when it is
                // empty.
                converteer.FamilynameOpbouw.ClearAndReset();
            } while (MoetOpnieuwDraaien);

            // The override applies only when the final pass set verderGaan. Example: the user
            // deletes a kozijn, so RuimAcceptedElementsOp becomes true; the overview reopens and
            // the user cancels. ret is then Cancelled, but the method returns Succeeded because
            // something was removed.
            if (verderGaan)
            {
                if (RuimAcceptedElementsOp)
                {
                    ret = Result.Succeeded;
                }
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Methode om de fontsize te kunnen schalen bij het formulier.
        /// </summary>
        /// <param name="size">Een size-parameter.</param>
        /// <param name="frm">Het formulier waarvoor de font size geschaald moet worden.</param>
        /// <returns>De schaalfactor</returns>
        private int ScaleFontSize(int size, Form frm)
        {
            float dpiX, dpiY;
            // The Graphics object is disposed right after the DPI values are read, since only
            // those values are needed.
            using (Graphics graphics = frm.CreateGraphics())
            {
                dpiX = graphics.DpiX;
                dpiY = graphics.DpiY;
            }
            // Only the vertical DPI is used, and the factor is rounded to a whole number with
            // Math.Round's default to-even rounding. At 144 DPI, 1.5 rounds to 2 and a size of 9
            // becomes 18. At 120 DPI, 1.25 rounds to 1 and the size stays 9.
            double SchaalFactorDpi = dpiY / 96;
            int DynamicallyChangingVariable = (int)((size * Math.Round(SchaalFactorDpi) + 0));
            return DynamicallyChangingVariable;
        }

        /// <summary>
        /// Toont het kozijn overzicht dat beschikbaar is voor het plaatsen van kozijnen.
        /// </summary>
        /// <param name="uidoc">Het actieve Revit UIDocument.</param>
        /// <param name="doc">Het actieve Revit Document.</param>
        /// <param name="serievoorstel">Het serie-nummer.</param>
        /// <returns>De code voor het kozijn dat geplaatst moet gaan worden, dan wel de gedoopte naam ervan.</returns>
        public string ToonKozijnOverzicht(UIDocument uidoc, Document doc, ref string serievoorstel, converteer converteerInterface, out Element gekozenkozijnelement)
        {
            
            string kozijnelement = string.Empty;
            // Without a converter, the overview works on the kozijnen already in the project. With
            // a converter, it also reads the current Revit selection and proposes a new free mark.
            bool revitelementWasVooraf = converteerInterface == null;
            gekozenkozijnelement = null;
            if (doc != null && doc.IsValidObject && uidoc != null && uidoc.IsValidObject)
            {
                List<ElementId> selectie = null;
                string merk = string.Empty;
                if (!revitelementWasVooraf)
                {
                    // Builds the selection mark merk. The first selected door or window gives its
                    // record code, or its name when no record exists. A later element whose name
                    // differs from that first value turns merk into "*" and stops the scan.
                    selectie = uidoc.Selection.GetElementIds().ToList();
                    if (selectie != null && selectie.Count > 0)
                    {
                        string ltmerk1 = string.Empty;
                        Element ltElement1 = null;
                        foreach (ElementId entId in selectie)
                        {
                            Element ent = doc.GetElement(entId);

                            if (!string.IsNullOrEmpty(ent.Name))
                            {
                                if (ent.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)) || ent.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                                {
                                    string LTELEMENTNAAM = ent.Name;

                                    DhKozijnListViewRecord record1 = GetKozijnListViewRecord(ent);
                                    if (record1 != null)
                                    {
                                        LTELEMENTNAAM = record1.Code;
                                    }
                                    if (string.IsNullOrEmpty(ltmerk1))
                                    {
                                        ltmerk1 = LTELEMENTNAAM;
                                        ltElement1 = ent;
                                        merk = ltmerk1;
                                    }
                                    else
                                    {
                                        if (ltmerk1 != ent.Name)
                                        {
                                            merk = "*";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Collects door and window elements, keeps the ones AllowElement accepts and sorts
                // them by ElementTypeMark, so the list items appear in that order.
                ElementCategoryFilter familyInstanceCategoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
                ElementCategoryFilter myfamsymRevitCatFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
                LogicalOrFilter myLogicalFilter = new LogicalOrFilter(familyInstanceCategoryFilter, myfamsymRevitCatFilter);
                IList<Element> collection = (new FilteredElementCollector(doc).
                        WherePasses(myLogicalFilter).ToElements() as IList<Element>).
                            Where((Element elem) =>
                            {
                                return AllowElement(elem);
                            }).ToList().OrderBy<Element, string>((Element x) =>
                            {
                                return ElementTypeMark(x);
                            }).ToList();

                // Holds the lowercase family names already handled. Only the first element of each
                // family gets a list item, image and record. The same list is searched below for a
                // free mark.
                var documentFamilies = new List<string>();

                List<System.Windows.Forms.ListViewItem> items = new List<System.Windows.Forms.ListViewItem>();

                // The 128 by 128 size matches the size GetBitmapImage requests for Revit type
                // previews.
                ImageList myImageList = new ImageList()
                {
                    ImageSize = new Size(128, 128),
                    ColorDepth = ColorDepth.Depth24Bit
                };

                List<DhKozijnListViewRecord> records = new List<DhKozijnListViewRecord>();
                foreach (Element element in collection)
                {
                    FamilySymbol symbool = null;
                    if (element is FamilyInstance)
                    {
                        symbool = (element as FamilyInstance).Symbol;
                    }
                    else
                    {
                        symbool = element as FamilySymbol;
                    }
                    string kozijnCode = symbool.FamilyName.ToLower();
                    if (!documentFamilies.Contains(kozijnCode))
                    {
                        documentFamilies.Add(kozijnCode);
                        // The embedded or file-based PNG is tried first, with the Revit type
                        // preview as fallback. A family without any image still gets a list item,
                        // just without an ImageKey.
                        Image image = GetPNGImageFromFamily(element);
                        if (image == null)
                        {
                            Bitmap famimg = FamilyImage(doc, element);
                            if (famimg != null)
                            {
                                image = famimg;
                            }
                        }
                        if (image != null)
                        {
                            // Images are keyed by the lowercase family name, the same key that is
                            // set as ImageKey on the item.
                            myImageList.Images.Add(kozijnCode, image);
                        }

                        var item = new System.Windows.Forms.ListViewItem();
                        item.Text = element.Name;
                        if (image != null)
                        {
                            item.ImageKey = kozijnCode;
                        }

                        // The record is added to records even when the item itself is dropped
                        // below. This lets the delete and place lookups after the dialog still
                        // find it by WUID.
                        DhKozijnListViewRecord record = GetKozijnListViewRecord(element);
                        records.Add(record);
                        item.Tag = record;

                        // An item is dropped only when its text was replaced by a record code that
                        // an earlier item already shows; for example, two families both coded
                        // "K01" produce one "K01" item. Items whose name already equals the code
                        // are not checked for duplicates.
                        bool skipvlg = true;
                        if (!string.IsNullOrEmpty(record.Code))
                        {
                            if (item.Text != record.Code)
                            {
                                item.Text = record.Code;
                                foreach (System.Windows.Forms.ListViewItem igtrm in items)
                                {
                                    if (igtrm.Text == item.Text)
                                    {
                                        skipvlg = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (skipvlg)
                        {
                            items.Add(item);
                        }

                    }
                }

                string voorstelMerk = string.Empty;
                if (!revitelementWasVooraf)
                {
                    int merkNummer = 1;
                    // The search pattern is lowercase with underscores so it can be compared
                    // against the lowercase family names. The proposal shown to the user is the
                    // plain "Merk n" form.
                    voorstelMerk = "_merk " + merkNummer.ToString() + "_";
                    // Looks for the lowest free "Merk n". For example, if the lowercase family
                    // names contain "_merk 1_" and "_merk 2_", merkNummer ends at 3 and the proposal is
                    // "Merk 3". The match is a substring test, so "x_merk 1_y" also counts as
                    // taken.
                    while (StringListContainsMetWildcard(ref documentFamilies, voorstelMerk))
                    {
                        merkNummer++;
                        voorstelMerk = "_merk " + merkNummer.ToString() + "_";
                    }
                    voorstelMerk = "Merk " + merkNummer.ToString();
                }
                // Syncing with the central model is offered only when a converter is present and
                // the document reports both IsWorkshared and CanEnableWorksharing.
                bool syncprojectmetcentralmodel = converteerInterface != null;
                if (syncprojectmetcentralmodel)
                {
                    syncprojectmetcentralmodel = doc.IsWorkshared && doc.CanEnableWorksharing();
                }
                // These values are read from converteerInterface by name through GeefWaarde and
                // GeefBoolWaarde, and handed to the dialog as a separate record.
                DhKozijnListViewRecord metenvanvorigkozijn = new DhKozijnListViewRecord()
                {
                    Breedte = GeefWaarde("breedte", converteerInterface),
                    Hoogte = GeefWaarde("hoogte", converteerInterface),
                    Omtrek = GeefWaarde("omtrek", converteerInterface),
                    Oppervlakte = GeefWaarde("oppervlakte", converteerInterface),
                    UWaarde = GeefWaarde("U-Waarde", converteerInterface),
                    Binnenkozijn = GeefBoolWaarde("bevindt zich buiten", converteerInterface)
                };

                // The dialog receives the items and image list built above, the proposed mark, the
                // serie and the selection mark. ToonPlaatsKozijnDialoog is set from
                // revitelementWasVooraf.
                DhRvKozijnOverzicht dhf = new DhRvKozijnOverzicht(items, myImageList, metenvanvorigkozijn, revitelementWasVooraf)
                {
                    Merk = voorstelMerk,
                    Serie = serievoorstel,
                    BronSerieNieuwKozijn = serievoorstel,
                    ShowSyncProject = syncprojectmetcentralmodel,
                    SelectieKozijnMerk = merk,
                    ToonPlaatsKozijnDialoog = revitelementWasVooraf
                };
                DialogResult dlgResult = dhf.ShowDialog();
                if (dlgResult == System.Windows.Forms.DialogResult.OK)
                {
                    // When no family name is set yet, it is taken from the first list item whose
                    // record code equals the chosen mark and whose element is a valid
                    // FamilySymbol. If nothing matches, the name stays empty and the hosting mode
                    // is set to Indirecte_heterogeen instead.
                    if (converteer.FamilynameOpbouw != null && string.IsNullOrEmpty(converteer.FamilynameOpbouw.FamilyName))
                    {
                        string famName = string.Empty;
                        foreach (System.Windows.Forms.ListViewItem item in items)
                        {
                            DhKozijnListViewRecord rec = item.Tag as DhKozijnListViewRecord;
                            if (rec != null && rec.Code == dhf.Merk && rec.Elem != null && rec.Elem.IsValidObject)
                            {
                                FamilySymbol fsym = rec.Elem as FamilySymbol;
                                if (fsym != null)
                                {
                                    famName = fsym.FamilyName;
                                    break;
                                }
                            }
                        }

                        converteer.FamilynameOpbouw.FamilyName = famName;
                        if (string.IsNullOrEmpty(converteer.FamilynameOpbouw.FamilyName))
                        {
                            converteer.FamilynameOpbouw.HostedWijze = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.Indirecte_heterogeen;
                        }
                    }

                    // The mark from the dialog is trimmed and passed through
                    // VerwijderVerbodenKaraktersExtended with '_' before it is returned or
                    // prefixed below.
                    kozijnelement = dhf.Merk;
                    kozijnelement = kozijnelement.Trim();
                    kozijnelement = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(kozijnelement, '_');
                    // Only the first matching branch runs. Placing a new mark from a selection
                    // just clears the Revit selection. The delete and place branches add the
                    // prefixes that ToonPlaatsKozijnDialoog decodes and match a record by the
                    // dialog's WUID; they leave gekozenkozijnelement null when no record matches.
                    if (dhf.PlaatsNieuwKozijnMerk && !revitelementWasVooraf && selectie != null && selectie.Count > 0)
                    {
                        uidoc.SelectionElementsClear();
                    }
                    else if (dhf.VerwijderKozijnMerk & revitelementWasVooraf)
                    {
                        // A delete matches a record on WUID and on the element name or the record
                        // code equal to the mark. A placement, below, matches on the record code.
                        kozijnelement = "Verwijder kozijn: " + kozijnelement;
                        foreach (DhKozijnListViewRecord rec in records)
                        {
                            if (rec.WUID == dhf.WUID && rec.Elem != null && rec.Elem.IsValidObject && (rec.Elem.Name == dhf.Merk || rec.Code == dhf.Merk))
                            {
                                gekozenkozijnelement = rec.Elem;
                                break;
                            }
                        }
                    }
                    else if (dhf.PlaatsNieuwKozijnMerk & revitelementWasVooraf && !string.IsNullOrEmpty(dhf.WUID))
                    {
                        kozijnelement = "Plaats kozijn: " + kozijnelement;
                        foreach (DhKozijnListViewRecord rec in records)
                        {
                            if (rec.WUID == dhf.WUID && rec.Elem != null && rec.Elem.IsValidObject && rec.Code == dhf.Merk)
                            {
                                gekozenkozijnelement = rec.Elem;
                                break;
                            }
                        }
                    }
                    else if (dhf.VervangMetBehoudVanKozijnMerk && !string.IsNullOrEmpty(merk))
                    {
                        // Replacing while keeping the mark returns the selection mark instead of
                        // the dialog mark. merk is only set when a converter is present, so this
                        // branch needs one.
                        kozijnelement = merk;
                        if (!string.IsNullOrEmpty(dhf.Sjabloon))
                        {
                            converteer.DefaultKozijnSjabloon = dhf.Sjabloon;
                        }
                    }
                    else if (dhf.WijzigKozijnMerk && !string.IsNullOrEmpty(dhf.WUID))
                    {
                        // Passing the chosen WUID back through the ref parameter is what sends the
                        // caller into its change branch, because the returned mark carries no
                        // prefix.
                        serievoorstel = dhf.WUID;
                        if (!string.IsNullOrEmpty(dhf.Sjabloon))
                        {
                            converteer.DefaultKozijnSjabloon = dhf.Sjabloon;
                        }
                    }
                    else if (dhf.MaakSOLRADEXKozijnstaat)
                    {
                        // Reached only when none of the actions above applies.
                        StartSOLRADEXMaakkozijnstaat(doc);
                    }
                    // The inner-kozijn adjustments need a converter. They rewrite three properties
                    // in converteer.BCBEigenschappen, each only if it already exists: the NL-SfB
                    // layer, "bevindt zich buiten" and "uitvoering". Each one is replaced by
                    // removing the old entry and adding a new writable, non-formula entry with
                    // ForceerZetWaarde set.
                    if (dhf.Binnenkozijn && converteerInterface != null)
                    {
                        string NLSfBNaam = "NL-Sfb tabel 1";

                        string nlsfb = converteerInterface.geefEigenschapUitBCB(NLSfBNaam);
                        EigenschapDh nlsfbLaagEig = converteer.BCBEigenschappen.Eigenschappen.Where( eig => String.Compare(eig.Naam, NLSfBNaam, true) == 0).FirstOrDefault();
                        if (nlsfbLaagEig != null)
                        {
                            // The value from the property list replaces the one read through
                            // geefEigenschapUitBCB.
                            nlsfb = nlsfbLaagEig.Waarde.ToString();
                            converteer.BCBEigenschappen.Eigenschappen.Remove(nlsfbLaagEig);
                            nlsfbLaagEig = new AlroVik.EigenschapDh(NLSfBNaam, "Onbekend", nlsfb, string.Empty, false, AlroVik.ParameterSoort.MenselijkLeesbare, true, "", false);
                            // The '$' anchors the start so that only a leading "31" becomes "32".
                            // For example, "31.21" becomes "$31.21" and then "32.21". "21.31"
                            // becomes "$21.31", is left alone by Replace, and loses its '$' again
                            // to give "21.31".
                            nlsfb = '$' + nlsfb;
                            nlsfb = nlsfb.Replace("$31", "32");
                            if (nlsfb.StartsWith("$"))
                            {
                                nlsfb = nlsfb.Substring(1);
                            }
                            nlsfbLaagEig.Waarde = nlsfb;
                            nlsfbLaagEig.ReadOnly = false;
                            nlsfbLaagEig.IsFormula = false;
                            nlsfbLaagEig.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(nlsfbLaagEig);

                            // The full code goes to GelezenBericht.PlaatsingsLaag and NlSfbLaag.
                            // The converter gets only the first two characters, for example "32"
                            // from "32.21".
                            GelezenBericht.PlaatsingsLaag = nlsfb;
                            NlSfbLaag = nlsfb;
                            if (nlsfb.Length > 2)
                            {
                                nlsfb = nlsfb.Remove(2);
                            }
                            converteerInterface.NlSfbCode = nlsfb;
                        }

                        string BevindtZichBuiten = "bevindt zich buiten";
                        nlsfbLaagEig = converteer.BCBEigenschappen.Eigenschappen.Where(eig => String.Compare(eig.Naam, BevindtZichBuiten, true) == 0).FirstOrDefault();
                        if (nlsfbLaagEig != null)
                        {
                            // The parsed value is overwritten with false, so the property is
                            // always written as false here.
                            bool bevindt = AlroVik.EigenschapDh.GeefLogischeWaarde(nlsfbLaagEig.Waarde.ToString());
                            bevindt = false;
                            converteer.BCBEigenschappen.Eigenschappen.Remove(nlsfbLaagEig);
                            nlsfbLaagEig = new AlroVik.EigenschapDh(BevindtZichBuiten, "Logisch", bevindt, "", false, AlroVik.ParameterSoort.MenselijkLeesbare, true, "", false);
                            nlsfbLaagEig.Waarde = bevindt;
                            nlsfbLaagEig.ReadOnly = false;
                            nlsfbLaagEig.IsFormula = false;
                            nlsfbLaagEig.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(nlsfbLaagEig);
                        }

                        nlsfbLaagEig = converteer.BCBEigenschappen.Eigenschappen.Where(eig => String.Compare(eig.Naam, "uitvoering", true) == 0).FirstOrDefault();
                        if (nlsfbLaagEig != null)
                        {
                            // The previous value is read but then replaced, so "uitvoering" is
                            // always written as "binnenkozijn".
                            string uitv = nlsfbLaagEig.Waarde.ToString();
                            uitv = "binnenkozijn";
                            converteer.BCBEigenschappen.Eigenschappen.Remove(nlsfbLaagEig);
                            nlsfbLaagEig = new AlroVik.EigenschapDh("uitvoering", "Onbekend", uitv, string.Empty, false, AlroVik.ParameterSoort.MenselijkLeesbare, true, "", false);
                            nlsfbLaagEig.Waarde = uitv;
                            nlsfbLaagEig.ReadOnly = false;
                            nlsfbLaagEig.IsFormula = false;
                            nlsfbLaagEig.ForceerZetWaarde = true;
                            converteer.BCBEigenschappen.Eigenschappen.Add(nlsfbLaagEig);
                        }
                    }
                    // The sync choice is taken over only when a converter is present, because only
                    // then can the dialog offer the sync option.
                    if (!revitelementWasVooraf)
                    {
                        DoSyncCentralModel = dhf.SyncProject;
                    }
                }
                else
                {
                    // Any dialog result other than OK returns an empty mark, which the caller
                    // treats as a cancel.
                    kozijnelement = string.Empty;
                }
            }
            return kozijnelement;
        }
        #endregion

        #region Klasse-methodes
        /// <summary>
        /// Start SOLRADEX Maakkozijnstaat, met een reflectie aanroep naar de LanlaVo commando.
        /// </summary>
        /// <param name="doc"></param>
        private void StartSOLRADEXMaakkozijnstaat(Document doc)
        {
            if (doc != null && doc.IsValidObject)
            {
                // Without the SOLRADEX license, a message is shown, this form's DialogResult is
                // set to None and nothing is started.
                if (!ZenneZo.ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar)
                {
                    DhRevitCommonUI.UIHelperFuncties.RevitDialoog.TaakDialoogTonen("SOLRADEX Licentie", "Geen licentie actief", "De functie om automatisch een kozijnstaat in Revit te maken valt onder de licentie van SOLRADEX voor Revit.\n\nDeze licentie is niet actief op uw systeem op dit moment.", TaskDialogCommonButtons.Ok, TaskDialogIcon.TaskDialogIconInformation);
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return;
                }
                string methodenaam = "LanlaVo.SOLRADEXMaakKozijnstaat.Commands.StartMaakKozijnstaat";
                // Looks up a public instance method on this form's runtime type by exactly this
                // name and invokes it without arguments. When no such method is found, nothing
                // happens.
                MethodInfo mi = this.GetType().GetMethod(methodenaam);
                if (mi != null)
                {
                    mi.Invoke((object)this, null);
                }
            }
        }

        /// <summary>
        /// Controleer op overeenkomsten binnen de lijst met strings ten aanzien van de gegeven waarde.
        /// </summary>
        /// <param name="list">De lijst met te controleren strings.</param>
        /// <param name="value">De waarde die geadresseerd moet worden.</param>
        /// <returns>True wanneer de lijst een of meer overeenkomsten heeft, False wanneer dat niet het geval is.</returns>
        private bool StringListContainsMetWildcard(ref List<string> list, string value)
        {
            bool ret = false;
            // Both sides are lowercased and compared as substrings. The first hit returns true,
            // and an empty list returns false.
            value = value.ToLower();
            foreach (string s in list)
            {
                // deze methodenaam is niet helemaal accuraat: Contains is dat de lisdt de string bevat, niet dat de string de list bevat.
                if (s.ToLower().Contains(value))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Haalt het familiy-image op.
        /// </summary>
        /// <param name="FamilyDoc">Het Revit document dat de familie bevat.</param>
        /// <param name="elem">Het element van de familie.</param>
        /// <returns>Een Bitmap met het afbeelding van de familie.</returns>
        private Bitmap FamilyImage(Document FamilyDoc, Element elem)
        {
            // Returns null when the document or elem is null. Otherwise it calls GetBitmapImage
            // with the element's own name as the search name.
            if (FamilyDoc != null)
            {
                Bitmap bitmapImage = null;
                if (elem != null)
                {
                    bitmapImage = GetBitmapImage(FamilyDoc, elem.Name, elem);
                }
                return bitmapImage;
            }
            return null;
        }


        /// <summary>
        /// Maakt een afbeelding voor het opgegeven Revit document.
        /// </summary>
        /// <param name="doc">Het betreffende Revit document.</param>
        /// <param name="name">De naam vervat binnen het knooppunt.</param>
        /// <param name="elem">Het element dat gecontroleerd wordt.</param>
        /// <returns>Een bitmap object met de voor Revit gemaakte afbeelding.</returns>
        public static Bitmap GetBitmapImage(Document doc, string name, Element elem)
        {
            // The preview size matches the image list built in ToonKozijnOverzicht.
            Bitmap image = null;
            Size sizeImage = new Size(128, 128);

            if (doc == null || !doc.IsValidObject || elem == null)
            {
                return image;
            }

            Element element = null;
            if (elem != null)
            {
                element = elem;
            }
            if (element == null)
            {
                return image;
            }
            Family fam = null;
            // These are exact type comparisons. Only an element whose runtime type is exactly
            // Family or FamilySymbol takes the family path; family instances and other elements
            // take the category path below.
            if (element.GetType() == typeof(Family))
            {
                fam = element as Family;
            }
            if (fam == null && element.GetType() == typeof(FamilySymbol))
            {
                fam = (element as Autodesk.Revit.DB.FamilySymbol).Family;
            }

            if (fam != null)
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                collector.OfClass(typeof(FamilyInstance));

                // Searches all family instances in the document for the first one whose instance
                // name or symbol name equals name, ignoring case, and uses it instead of the given
                // element. If none matches, the original element is kept.
                foreach (FamilyInstance elem1 in collector)
                {
                    if (name.Equals(elem1.Name, StringComparison.CurrentCultureIgnoreCase) || name.Equals(elem1.Symbol.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        element = elem1;
                        break;
                    }
                }
                // The preview comes from the element's type. An element without a valid type id
                // gives null.
                ElementId typeId = element.GetTypeId();
                if (typeId == ElementId.InvalidElementId)
                {
                    return image;
                }
                ElementType type = doc.GetElement(typeId) as ElementType;
                if (type != null)
                {
                    image = type.GetPreviewImage(sizeImage);
                    return image;
                }
            }
            else
            {
                if (element.Category != null)
                {
                    ElementId typeId = element.GetTypeId();
                    // A type with an invalid id or a negative id value gives no image.
                    if (typeId == ElementId.InvalidElementId || ZenneZo.Utils.GetIdValue(typeId) < 0)
                    {
                        return image;
                    }

                    ElementType type = doc.GetElement(typeId) as ElementType;
                    if (type != null)
                    {
                        image = type.GetPreviewImage(sizeImage);
                        return image;
                    }
                }
                return image;
            }
            return image;
        }


        /// <summary>
        /// Haal het Kozijn-record op uit het gegeven Revit element.
        /// </summary>
        /// <param name="element">Het Revit element met daarin de veronderstelde kozijn-gegevens.</param>
        /// <returns>Het DhKozijnListViewRecord dat coorespondeert met het gegeven element.</returns>
        private DhKozijnListViewRecord GetKozijnListViewRecord(Element element)
        {
            // Null or invalid input returns null rather than an empty record.
            DhKozijnListViewRecord rec = new DhKozijnListViewRecord();

            if (element == null || !element.IsValidObject)
            {
                return null;
            }

            // Elem ends up as the FamilySymbol: the element itself when it is a symbol, or the
            // instance's symbol for a family instance. This is why later code can cast Elem to
            // FamilySymbol.
            FamilySymbol sbl = element as FamilySymbol;
            rec.Elem = sbl;
            FamilyInstance fInst = element as FamilyInstance;
            if (sbl == null && fInst != null && fInst.IsValidObject)
            {
                sbl = fInst.Symbol;
            }
            if (sbl != null && sbl.IsValidObject)
            {
                if (rec.Elem == null || rec.Elem.IsValidObject)
                {
                    rec.Elem = sbl;
                }
                // serie and Sjabloon are looked up on the type first and fall back to its family.
                // The WUID and the measurement parameters are read from the type only. A parameter
                // that is missing or has no value leaves the record field at its default.
                Parameter param = ZenneZo.Utils.BCBLookupParameter(sbl, "serie");
                if (param == null)
                {
                    param = ZenneZo.Utils.BCBLookupParameter(sbl.Family, "serie");
                }
                if (param != null && param.HasValue)
                {
                    rec.Serie = param.AsString();
                }
                param = ZenneZo.Utils.BCBLookupParameter(sbl, "Sjabloon");
                if (param == null)
                {
                    param = ZenneZo.Utils.BCBLookupParameter(sbl.Family, "Sjabloon");
                }
                if (param != null && param.HasValue)
                {
                    rec.Sjabloon = param.AsString();
                }
                param = sbl.LookupParameter(converteer.ParameterNameBCBWUID);
                if (param != null && param.HasValue)
                {
                    rec.WUID = param.AsString();
                }
                param = sbl.LookupParameter("NLRS_C_breedte");
                if (param != null && param.HasValue)
                {
                    rec.Breedte = ZenneZo.Utils.FToM(param.AsDouble());
                }
                param = sbl.LookupParameter("NLRS_C_hoogte");
                if (param != null && param.HasValue)
                {
                    rec.Hoogte = ZenneZo.Utils.FToM(param.AsDouble());
                }
                param = sbl.LookupParameter("NLRS_C_omtrek");
                if (param != null && param.HasValue)
                {
                    rec.Omtrek = ZenneZo.Utils.FToM(param.AsDouble());
                }
                param = sbl.LookupParameter("NLRS_C_oppervlakte");
                if (param != null && param.HasValue)
                {
                    // The result of F2ToM2 is divided by 1,000,000; for example, 2,400,000 becomes
                    // 2.4.
                    rec.Oppervlakte = ZenneZo.Utils.F2ToM2(param.AsDouble()) / (1000.0 * 1000.0);
                }
                param = sbl.LookupParameter("NLRS_B_Uwaarde");
                if (param != null && param.HasValue)
                {
                    // The U-value is taken as the raw double without any conversion.
                    rec.UWaarde = param.AsDouble();
                }
                // Binnenkozijn is true when the type mark starts with "32": "32.21" gives true and
                // "31.21" gives false.
                param = sbl.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK); //bundel
                if (param != null && param.HasValue)
                {
                    string bundel = param.AsString();
                    rec.Binnenkozijn = bundel.StartsWith("32");
                }
            }
            return rec;
        }

        /// <summary>
        /// Verkrijg een Image uit een gegeven element dat de naam van de gezochte afbeelding bevat.
        /// </summary>
        /// <param name="element">Het element dat gecontroleerd moet worden, afkomstig uit Revit.</param>
        /// <returns>Een afbeelding.</returns>
        private Image GetPNGImageFromFamily(Element element)
        {
            string CodingString = string.Empty;
            if (element == null || !element.IsValidObject)
            {
                return null;
            }
            FamilySymbol sbl = element as FamilySymbol;
            FamilyInstance fInst = element as FamilyInstance;
            if (sbl == null && fInst != null && fInst.IsValidObject)
            {
                sbl = fInst.Symbol;
            }
            if (sbl != null && sbl.IsValidObject)
            {
                // An embedded Base64 string in PNGImageString takes precedence. Only when it is
                // missing or empty is the image loaded from the path that GetPathToPNGImage
                // returns.
                Parameter param = ZenneZo.Utils.BCBLookupParameter(sbl, "PNGImageString");
                if (param != null && param.HasValue)
                {
                    CodingString = param.AsString();
                }
            }
            if (string.IsNullOrEmpty(CodingString))
            {
                string png = GetPathToPNGImage(element);
                return GetImageFromPath(png);
            }
            else
            {
                // Image.FromStream needs its stream for the image's whole lifetime, so the
                // MemoryStream is left open here. A string that is not valid Base64 or not an
                // image makes this throw.
                return Image.FromStream(new MemoryStream(Convert.FromBase64String(CodingString)));
            }
        }

        /// <summary>
        /// Verkrijg een string voor de gezochte afbeelding uit een gegeven pad.
        /// </summary>
        /// <param name="path">Het pad naar de afbeelding.</param>
        /// <returns>Een string voor de gegeven afbeelding.</returns>
        private string GetStringFromPNGImage(string path)
        {
            // Reverses the decoding in GetPNGImageFromFamily: the file image is saved in its own
            // RawFormat into memory and returned as Base64. A missing path or file gives an empty
            // string.
            var TestBitmap = GetImageFromPath(path);
            if (TestBitmap == null)
            {
                return string.Empty;
            }
            // Disposing the image releases the file that Image.FromFile keeps open.
            using (TestBitmap)
            {
                if (TestBitmap == null)
                {
                    return string.Empty;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    // Save Bitmap to Memory Stream - i.e. serialised
                    TestBitmap.Save(ms, TestBitmap.RawFormat);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Verkrijg een afbeelding op basis van een gegeven pad.
        /// </summary>
        /// <param name="path">Het pad naar de gewenste afbeelding.</param>
        /// <returns>Een afbeelding zoals MS dat begrijpt bij het gewenste pad.</returns>
        private System.Drawing.Image GetImageFromPath(string path)
        {
            // A null, empty or nonexistent path gives null. The returned image keeps its file
            // locked until the image is disposed.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (!File.Exists(path))
            {
                return null;
            }
            return System.Drawing.Image.FromFile(path);
        }

        /// <summary>
        /// Verkrijgt de string voor een kozijn object uit een ander element.
        /// </summary>
        /// <returns>De gewenste af te beelden string.</returns>
        private string GetKozijnImage()
        {
            // Asks GetPathToPNGImage for a path without an element and returns that image as
            // Base64 text, or an empty string when there is no file.
            string image = GetPathToPNGImage(null);
            return GetStringFromPNGImage(image);
        }
        #endregion

    }
}
