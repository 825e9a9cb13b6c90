/*
 * Carries out requests from a navigator panel against the open Revit document: it renames and
 * deletes levels and views, writes project settings, imports elements from a project template,
 * renames families, changes arrowheads and tick marks, opens or creates 2D plan and 3D views, and
 * opens schedules and related views. The methods take no real input from their string argument;
 * they read handler properties (active level, phase, family index, table index, work-view mode and
 * panel results) that must be set before the request runs. Several one-shot flags and result
 * strings are cleared after use so that a repeated request does not apply them again. Most work is
 * passed on to helper objects such as ViewLijst, m_Families, m_Kijkdoos and m_Schedules.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DigiHuisToepassingenData;
using DigiHuisToepassingenData.Data;
using DocumentUi;
using DocumentUi.DocumentUi;
using DRGV.Geometry;
using DRGV.Geometry.BCF;
using static LanlaVo.Navigator.FamilyCommon;
using FileDirEntryCommon;
using AlroVik;
using LanlaVo.Bedrijven;
using LanlaVo.G3D;
using LanlaVo.Hulpfuncties;
using LanlaVo.Invalshoek;
using LanlaVo.Navigator;
using LanlaVo.Transfer.Common;
using static LanlaVo.Navigator.SchedulesCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Document = Autodesk.Revit.DB.Document;
using LorsaLin;
using DhGeometrie;
using DhWzKozijnenUI.Dialogs;
using SharedParameters;

namespace LanlaVo.Navigator
{
    public partial class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// Renames the level named by ActieveBouwlaag to NieuweBouwlaagNaam; ViewLijst.RenameLevel
        /// does the work on ApplicationDoc.
        /// </summary>
        private void WijzigBouwlaagNaam(string text)
        {
            // Both names are read from handler properties when the request runs, so the panel must
            // set them before it raises the request.
            string levelname = ActieveBouwlaag;
            string nieuweBouwlaagNaam = NieuweBouwlaagNaam;

            ViewLijst.RenameLevel(ApplicationDoc, levelname, nieuweBouwlaagNaam);
        }

        /// <summary>
        /// Deletes the level whose name is in ActieveBouwlaag; finding the level and any
        /// transaction are left to ViewLijst.DeleteLevel.
        /// </summary>
        private void VerwijderBouwlaag(string text)
        {
            string levelname = ActieveBouwlaag;

            ViewLijst.DeleteLevel(ApplicationDoc, levelname);
        }

        /// <summary>
        /// Deletes the view held in ActieveView and then points ActieveView at whatever view the
        /// document now shows.
        /// </summary>
        private void VerwijderView(string text)
        {
            View viewToDelete = ActieveView;
            ViewLijst.DeleteView(ApplicationDoc, viewToDelete);
            // Reset after the delete so that later requests do not keep working with the deleted
            // view element.
            ActieveView = ApplicationDoc.ActiveView;
        }

        /// <summary>
        /// Runs the parameter structure upgrade only for project documents; for family documents or
        /// when no document is open it does nothing.
        /// </summary>
        private void UpgradeParametersProjectFamilies()
        {
            if (ApplicationDoc != null && !ApplicationDoc.IsFamilyDocument)
            {
                // The upgrade gets the application-wide UiApplication from ApplicationCommand
                // rather than the handler's own UiApplication.
                UpgradeFamilies upgradeFamilies = new UpgradeFamilies(ApplicationCommand.thisApp.UiApplication);
                upgradeFamilies.DoParameterstructuurVerbeterenInProject();
            }
        }

        /// <summary>
        /// Writes the panel's project settings into the document. When AlleenNLRSConversie is true,
        /// only the pending NLRS conversion is done. Otherwise each stored setting is read with an
        /// Inq call, compared with the panel value, and written only when the two differ, so
        /// settings that did not change cause no write. In a family document only the conversion
        /// can run.
        /// </summary>
        private void VastleggenProjectInstellingen(bool AlleenNLRSConversie)
        {
            if (ApplicationDoc != null)
            {
                if (!ApplicationDoc.IsFamilyDocument)
                {
                    // Short path: the conversion runs only if ConvertNLRS is set, and no other
                    // setting is touched.
                    if (AlleenNLRSConversie)
                    {
                        if (ConvertNLRS)
                        {
                            // The flag is cleared before converting so that the same conversion is
                            // not requested twice.
                            ConvertNLRS = false;
                            if (FamiliesLijst != null)
                            {
                                FamiliesLijst.ConvertAllFamiliesNLRS(null);
                            }
                        }
                    }
                    else
                    {
                        // The template import runs first, so the settings written below are
                        // applied after the template elements have been copied in.
                        if (ImportSOLRADEXSjabloon)
                        {
                            ImportSOLRADEXTemplate();
                        }
                        {
                            ImportSOLRADEXSjabloon = false;
                        }

                        // An empty BureauLocatie from the panel leaves the stored location as it
                        // is. The stored value is read without a document argument.
                        if (!String.IsNullOrEmpty(BureauLocatie))
                        {
                            string bureaulocatie = SOLRADEXProjectUtils.InqBureauLocatie();
                            if (bureaulocatie != BureauLocatie)
                            {
                                SOLRADEXProjectUtils.updateBureauLocatie(BureauLocatie);
                            }
                        }

                        // Capitalization setting. The panel value ActiefHoofdlettergebruik
                        // replaces the stored value only when they differ.
                        string hoofdletterGebruik = SOLRADEXProjectUtils.InqHoofdLetterGebruik(ApplicationDoc);
                        if (hoofdletterGebruik != ActiefHoofdlettergebruik)
                        {
                            hoofdletterGebruik = ActiefHoofdlettergebruik;
                            SOLRADEXProjectUtils.updateHoofdletterGebruikInDocument(ApplicationDoc, hoofdletterGebruik);
                        }

                        // Setting for extended project phases, same compare-then-write pattern.
                        string projectfasesUitgebreid = SOLRADEXProjectUtils.InqProjectfasesUitgebreid(ApplicationDoc);
                        if (projectfasesUitgebreid != ActiefProjectfasesUitgebreid)
                        {
                            projectfasesUitgebreid = ActiefProjectfasesUitgebreid;
                            SOLRADEXProjectUtils.updateProjectfasesUitgebreid(ApplicationDoc, projectfasesUitgebreid);
                        }

                        // Reading or writing the phase selection may throw; the exception is
                        // caught and dropped so the settings after it are still applied.
                        try
                        {
                            string projectfasesselectie = SOLRADEXProjectUtils.InqProjectfasesSelectie(ApplicationDoc);
                            if (projectfasesselectie != ActiefProjectfasesSelectie)
                            {
                                projectfasesselectie = ActiefProjectfasesSelectie;
                                SOLRADEXProjectUtils.updateProjectfasesSelectie(ApplicationDoc, projectfasesselectie);
                            }
                        }
                        catch (Exception ex)
                        {
                            string mssg = ex.Message;
                        }

                        // The four sheet prefix settings (details, sections, elevations, plans)
                        // each follow the same compare-then-write pattern. ToonViewPlattegrond2D
                        // later reads the plans prefix when it names a new plan view.
                        string voorvoegselDetailsAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselDetailsAfdrukblad(ApplicationDoc);
                        if (voorvoegselDetailsAfdrukblad != ActiefVoorvoegselDetailsAfdrukblad)
                        {
                            voorvoegselDetailsAfdrukblad = ActiefVoorvoegselDetailsAfdrukblad;
                            SOLRADEXProjectUtils.updateVoorvoegselDetailsAfdrukblad(ApplicationDoc, voorvoegselDetailsAfdrukblad);
                        }
                        string voorvoegselSnedenAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselSnedenAfdrukblad(ApplicationDoc);
                        if (voorvoegselSnedenAfdrukblad != ActiefVoorvoegselSnedenAfdrukblad)
                        {
                            voorvoegselSnedenAfdrukblad = ActiefVoorvoegselSnedenAfdrukblad;
                            SOLRADEXProjectUtils.updateVoorvoegselSnedenAfdrukblad(ApplicationDoc, voorvoegselSnedenAfdrukblad);
                        }
                        string voorvoegselAanzichtenAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselAanzichtenAfdrukblad(ApplicationDoc);
                        if (voorvoegselAanzichtenAfdrukblad != ActiefVoorvoegselAanzichtenAfdrukblad)
                        {
                            voorvoegselAanzichtenAfdrukblad =
                                ActiefVoorvoegselAanzichtenAfdrukblad;
                            SOLRADEXProjectUtils.updateVoorvoegselAanzichtenAfdrukblad(ApplicationDoc, voorvoegselAanzichtenAfdrukblad);
                        }
                        string voorvoegselPlattegrondenAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselPlattegrondenAfdrukblad(ApplicationDoc);
                        if (voorvoegselPlattegrondenAfdrukblad != ActiefVoorvoegselPlattegrondenAfdrukblad)
                        {
                            voorvoegselPlattegrondenAfdrukblad = ActiefVoorvoegselPlattegrondenAfdrukblad;
                            SOLRADEXProjectUtils.updateVoorvoegselPlattegrondenAfdrukblad(ApplicationDoc, voorvoegselPlattegrondenAfdrukblad);
                        }

                        // Renames existing elements to the current capitalization only when the
                        // panel asked for it. In the call, the levels flag comes first, the sheets
                        // flag fills the second and eighth positions, the views flag fills
                        // positions three to seven, then come rooms and text notes.
                        if (ProjectInstellingHoofdlettergebruikVerwerken)
                        {
                            bool bijwerkenViews = HoofdlettergebruikViewsBijwerken;
                            bool bijwerkenViewsheets = HoofdlettergebruikSheetsBijwerken;
                            bool bijwerkenLevels = HoofdlettergebruikLevelsBijwerken;
                            bool bijwerkenRooms = HoofdlettergebruikRuimtesBijwerken;
                            bool bijwerkenTextNotes = HoofdlettergebruikTextNotesBijwerken;
                            ViewLijst.UpdateHoofdletterGebruik(ApplicationDoc, bijwerkenLevels, bijwerkenViewsheets, bijwerkenViews, bijwerkenViews, bijwerkenViews, bijwerkenViews, bijwerkenViews, bijwerkenViewsheets, bijwerkenRooms, bijwerkenTextNotes);
                        }

                        // Cleared whether or not the update ran, so the element names are only
                        // rewritten again when the panel sets the flag once more.
                        ProjectInstellingHoofdlettergebruikVerwerken = false;

                        // Fonts are changed when at least one of the six font names is non-empty.
                        // All six are passed on, including the empty ones.
                        if (!String.IsNullOrEmpty(StandaardLetterTypeTekst) || !String.IsNullOrEmpty(StandaardLetterTypeMaat) ||
                            !String.IsNullOrEmpty(StandaardLetterTypeLabel) || !String.IsNullOrEmpty(StandaardLetterTypeGrid) ||
                            !String.IsNullOrEmpty(StandaardLetterTypeViewTitel) || !String.IsNullOrEmpty(StandaardLetterTypeOnderhoek))
                        {
                            string text_fnc = StandaardLetterTypeTekst;
                            string dimension_fnc = StandaardLetterTypeMaat;
                            string label_fnc = StandaardLetterTypeLabel;
                            string grid_fnc = StandaardLetterTypeGrid;
                            string viewtitle_fnc = StandaardLetterTypeViewTitel;
                            string underline_fnc = StandaardLetterTypeOnderhoek;
                            ViewCommon.ChangeFonts(ApplicationDoc, text_fnc, dimension_fnc, label_fnc, grid_fnc, viewtitle_fnc, underline_fnc);
                        }

                        // The conversion also runs on the full path, after fonts and settings have
                        // been written.
                        if (ConvertNLRS)
                        {
                            ConvertNLRS = false;
                            if (FamiliesLijst != null)
                            {
                                FamiliesLijst.ConvertAllFamiliesNLRS(null);
                            }
                        }

                        // Tag leader arrowheads are changed document-wide from the panel result,
                        // which is then emptied so it is not applied again.
                        if (!string.IsNullOrEmpty(ResultWijzigLabelKopjes))
                        {
                            if (FamiliesLijst != null)
                            {
                                FamiliesLijst.ChangeTagLeaderArrowHeads(ApplicationDoc, ResultWijzigLabelKopjes);
                            }

                            ResultWijzigLabelKopjes = String.Empty;
                        }

                        // Same for text note leader arrowheads.
                        if (!string.IsNullOrEmpty(ResultWijzigTekstKopjes))
                        {
                            if (FamiliesLijst != null)
                            {
                                FamiliesLijst.ChangeTextLeaderArrowHeads(ApplicationDoc, ResultWijzigTekstKopjes);
                            }

                            ResultWijzigTekstKopjes = String.Empty;
                        }

                        // The dimension tick mark choice is applied to five dimension style types:
                        // Linear, LinearFixed, Angular, ArcLength and Diameter. The result string
                        // is then emptied.
                        if (!String.IsNullOrEmpty(ResultWijzigMaatlijnKopjes))
                        {
                            if (FamiliesLijst != null)
                            {
                                FamiliesLijst.ChangeDimensionTickMarks(ApplicationDoc, ResultWijzigMaatlijnKopjes, DimensionStyleType.Linear);
                                FamiliesLijst.ChangeDimensionTickMarks(ApplicationDoc, ResultWijzigMaatlijnKopjes, DimensionStyleType.LinearFixed);
                                FamiliesLijst.ChangeDimensionTickMarks(ApplicationDoc, ResultWijzigMaatlijnKopjes, DimensionStyleType.Angular);
                                FamiliesLijst.ChangeDimensionTickMarks(ApplicationDoc, ResultWijzigMaatlijnKopjes, DimensionStyleType.ArcLength);
                                FamiliesLijst.ChangeDimensionTickMarks(ApplicationDoc, ResultWijzigMaatlijnKopjes, DimensionStyleType.Diameter);
                            }

                            ResultWijzigMaatlijnKopjes = String.Empty;
                        }
                    }

                    // The active view is refreshed only for project documents, after all settings,
                    // so the changes become visible.
                    m_uiApp.ActiveUIDocument.RefreshActiveView();
                }
                else if (ApplicationDoc.IsFamilyDocument && ConvertNLRS)
                {
                    ConvertNLRS = false;
                    if (FamiliesLijst != null)
                    {
                        FamiliesLijst.ConvertAllFamiliesNLRS(null);
                    }
                }
            }
        }


        /// <summary>
        /// Copies elements from the project template into the active project. The project must
        /// already be saved. The template comes from ImportVanSjabloon, or from the configured
        /// DigiHuis folder for the running Revit version. The template is opened, its elements and,
        /// when set, its view templates are copied, and then it is closed. Returns Cancelled on a
        /// Revit cancel and Failed on any other exception. Otherwise it returns Succeeded, also
        /// when only a message was shown.
        /// </summary>
        private Result ImportSOLRADEXTemplate()
        {
            try
            {
                // The target document is taken before the template is opened.
                // OpenAndActivateDocument makes the template the active document, so
                // ActiveUIDocument would point at the template afterwards.
                Document doc = null;

                if (UiApplication != null)
                {
                    doc = UiApplication.ActiveUIDocument.Document;
                }

                if (doc != null && UiApplication != null)
                {
                    // An empty PathName means the project has never been saved; the user is told
                    // to save first and nothing is imported.
                    string huidigBestand = doc.PathName;

                    if (string.IsNullOrEmpty(huidigBestand))
                    {
                        TaskDialog taskDialog = new TaskDialog("Project beheer")
                        {
                            MainInstruction = "Project opslaan.",
                            MainContent = "Dit project is nog niet opgeslagen. Sla het project eerst op om de elementen van het project-sjabloon te kunnen importeren.",
                            CommonButtons = TaskDialogCommonButtons.Ok
                        };
                        taskDialog.Show();
                    }
                    else
                    {
                        // The Revit version number is part of both the folder and the file name of
                        // the default template.
                        string revitversie = ApplicationDoc.Application.VersionNumber;


                        // A template chosen in the panel takes priority. When none is set, the
                        // path is built from the version number.
                        string templatedocument = ImportVanSjabloon;
                        if (string.IsNullOrEmpty(templatedocument))
                        {
                            templatedocument = @"C:\ProgramData\SellaVel\DigiHuis\Revit\" + revitversie +
                                               @"\Templates\SOLRADEX_" +
                                               revitversie + ".rte";
                        }

                        // With no template chosen in the panel, the path is always rebuilt from
                        // the configured DigiHuis folder, which overrides the default just set
                        // above. For Revit version 2022 the file name becomes SOLRADEX_2022.rte.
                        if (string.IsNullOrEmpty(ImportVanSjabloon))
                        {
                            string fdir = ApplicationDoc.Application.FamilyTemplatePath;

                            templatedocument = Path.Combine(DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + revitversie + @"\Templates\",
                                "SOLRADEX_" + revitversie + ".rte");
                        }


                        UIDocument openedDocument = null;

                        // A missing file leaves openedDocument null, which leads to the not-found
                        // message that shows the path that was tried.
                        if (File.Exists(templatedocument))
                        {
                            openedDocument = UiApplication.OpenAndActivateDocument(templatedocument);
                        }


                        if (openedDocument != null)
                        {
                            Document srcdoc = openedDocument.Document;

                            if (srcdoc != null)
                            {
                                // Elements go from the opened template (srcdoc) into the project
                                // captured earlier (doc).
                                SOLRADEXProjectUtils.ImportSjabloonElementen(srcdoc, doc);

                                // SOLRADEXProjectUtils.loadviewtemplates is a static switch; when
                                // it is set, view templates are imported by a separate handler
                                // that gets the template path and the project as targetdoc.
                                if (SOLRADEXProjectUtils.loadviewtemplates)
                                {
                                    LanlaVo.Invalshoek.RequestHandler solradex2INVRequestHandler = new LanlaVo.Invalshoek.RequestHandler { UiApplication = UiApplication, targetdoc = doc };
                                    solradex2INVRequestHandler.ImportViewTemplates(templatedocument, false);
                                }

                                // The template is closed through UiCloseHelper, which also gets
                                // the project path. Errors while closing are caught and dropped,
                                // so the import still counts as done.
                                try
                                {
                                    UiCloseHelper uiClose = new LanlaVo.Transfer.Common.UiCloseHelper(UiApplication, huidigBestand);
                                    uiClose.CloseAndSave(openedDocument);
                                }
                                catch (Exception exc)
                                {
                                    string mssg = exc.Message;
                                }
                            }
                        }
                        else
                        {
                            TaskDialog taskDialog = new TaskDialog("Project beheer")
                            {
                                MainInstruction = "Project-sjabloon niet gevonden.",
                                MainContent = "De sjabloon elementen konden niet worden ingeladen\ndoordat het project-sjabloon niet is gevonden op\n"
                                                + templatedocument,
                                CommonButtons = TaskDialogCommonButtons.Ok
                            };
                            taskDialog.Show();
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                string mssg = ex.Message;
                return Result.Failed;
            }

            return Result.Succeeded;
        }
        
        /// <summary>
        /// Renames the family of the record at ActieveFamilyIndx to NieuweFamilyNaam. A record
        /// holds either a loadable Family or only an Element; the element case is treated as a
        /// system family only if ElementIsSystemFamily agrees. After a successful rename of a
        /// loadable family, the new NL-SfB code and, for families that IsBCBKozijnFam accepts, the
        /// kozijnmerk from NieuweOmschrijving are written into the family.
        /// </summary>
        private void WijzigFamilyNaam(string text)
        {
            if (ApplicationDoc != null && ApplicationDoc.IsValidObject)
            {
                List<FamilyRecord> families = m_Families.Families;

                if (families != null)
                {
                    // ActieveFamilyIndx is used without a range check, so it must be a valid index
                    // into m_Families.Families.
                    int index = ActieveFamilyIndx;

                    Family family = families[index].Family;
                    Element familyElement = families[index].Element;

                    // cadFamily becomes true only when the record has no Family but does have an
                    // Element, and ElementIsSystemFamily confirms that element.
                    bool cadFamily = family == null && familyElement != null;
                    if (cadFamily)
                    {
                        cadFamily = ZenneZo.Utils.ElementIsSystemFamily(familyElement);
                    }
                    
                    string actueleFamilyNaam = string.Empty;
                    if (cadFamily && familyElement != null)
                    {
                        actueleFamilyNaam = familyElement.Name;
                    }
                    else if (family != null)
                    {
                       actueleFamilyNaam  = family.Name;
                    }

                    // Runs only when the current name differs from OudeFamilyNaam. Each pass reads
                    // the name again from family or familyElement and, when it equals
                    // OudeFamilyNaam, takes the record's Family (system case) or Element (loadable
                    // case).
                    if (!string.IsNullOrEmpty(actueleFamilyNaam))
                    {
                        if (!actueleFamilyNaam.Equals(OudeFamilyNaam))
                        {
                            foreach (FamilyRecord record in m_Families.Families)
                            {
                                if (cadFamily && familyElement != null)
                                {
                                    actueleFamilyNaam = familyElement.Name;
                                }
                                else if (family != null)
                                {
                                    actueleFamilyNaam = family.Name;
                                }

                                if (actueleFamilyNaam.Equals(OudeFamilyNaam))
                                {
                                    if (cadFamily)
                                    {
                                        family = record.Family;
                                    }
                                    else
                                    {
                                        familyElement = record.Element;
                                    }
                                }
                            }
                        }
                    }

                    // For a loadable family, the Family itself is the element to rename, so it
                    // replaces the record's Element.
                    if (!cadFamily)
                    {
                        if (family != null && family.IsValidObject)
                        {
                            familyElement = family;
                        }
                    }

                    // familyElement must be set here, so the record is expected to hold either a
                    // Family or an Element.
                    if (familyElement.IsValidObject)
                    {
                        string actueleNaam = familyElement.Name.ToString();
                        string NieuweNaam = NieuweFamilyNaam;

                        // The comparison is ordinal and case-sensitive, so changing only the
                        // capitalization still leads to a rename.
                        if (!actueleNaam.Equals(NieuweNaam))
                        {
                            Result result = m_Families.RenameFamily(ApplicationDoc, familyElement, NieuweNaam);

                            // The NL-SfB code and kozijnmerk are written only after a successful
                            // rename, and only for loadable families. Empty panel values leave
                            // them unchanged.
                            if (result == Result.Succeeded)
                            {
                                if (!cadFamily)
                                {
                                    if (!string.IsNullOrEmpty(NieuweNLSfBCode))
                                    {
                                        ZenneZo.Utils.SetNLSfBInFamily(ApplicationDoc, family, NieuweNLSfBCode);
                                    }

                                    string kozijnMerk = NieuweOmschrijving;

                                    if (!String.IsNullOrEmpty(kozijnMerk))
                                    {
                                        if (DhRevitDBBCommon.RevitBCBFilters.IsBCBKozijnFam(family))
                                        {
                                            ZenneZo.Utils.SetKozijnmerkInFamily(ApplicationDoc, family, kozijnMerk);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Changes the tag leader arrowheads to ResultWijzigLabelKopjes. The active family record
        /// only decides whether the change runs (it must have a Family or an Element). The call
        /// itself gets just the document and the result, so it works on the whole document. Unlike
        /// the settings path, the result string is not cleared afterwards.
        /// </summary>
        private void WijzigLabelKopjes(string text)
        {
            if (ApplicationDoc != null)
            {
                List<FamilyRecord> families = m_Families.Families;

                if (families != null)
                {
                    // ActieveFamilyIndx must be a valid index into the family list.
                    int index = ActieveFamilyIndx;

                    Family family = families[index].Family;
                    Element familyElement = null;
                    if (family != null)
                    {
                        familyElement = family;
                    }
                    else
                    {
                        familyElement = families[index].Element;
                    }

                    if (familyElement != null)
                    {
                        m_Families.ChangeTagLeaderArrowHeads(ApplicationDoc, ResultWijzigLabelKopjes);
                    }
                }
            }
        }

        /// <summary>
        /// Changes dimension tick marks to ResultWijzigMaatlijnKopjes, gated on the active family
        /// record like WijzigLabelKopjes. Only the Linear dimension style type is changed here,
        /// while the settings path changes five types.
        /// </summary>
        private void WijzigMaatlijnKopjes(string text)
        {
            if (ApplicationDoc != null)
            {
                List<FamilyRecord> families = m_Families.Families;

                if (families != null)
                {
                    int index = ActieveFamilyIndx;

                    Family family = families[index].Family;
                    Element familyElement = null;
                    if (family != null)
                    {
                        familyElement = family;
                    }
                    else
                    {
                        familyElement = families[index].Element;
                    }

                    if (familyElement != null)
                    {
                        m_Families.ChangeDimensionTickMarks(ApplicationDoc, ResultWijzigMaatlijnKopjes, DimensionStyleType.Linear);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the work plane display on for the document through m_Kijkdoos; VerbergWorkPlane
        /// turns it off with the same call.
        /// </summary>
        private void ToonWorkPlane(string text)
        {
            if (ApplicationDoc != null)
            {
                m_Kijkdoos.ToonWorkPlane(ApplicationDoc, true);
            }
        }

        private void VerbergWorkPlane(string text)
        {
            if (ApplicationDoc != null)
            {
                m_Kijkdoos.ToonWorkPlane(ApplicationDoc, false);
            }

        }

        /// <summary>
        /// Opens the 2D plan view for the active level, phase, plan type and work-view mode, and
        /// offers to create it when it does not exist. If creation is declined, a chooser dialog
        /// lets the user open another plan or use it as the base for a new one. Returns true only
        /// when a view was opened directly from the chooser (ActieKnop_ToonViewDialog 0); every
        /// other outcome returns false, even when a view is shown. Sets CancelAction when a dialog
        /// is declined or cancelled.
        /// </summary>
        private bool ToonViewPlattegrond2D(string text)
        {
            bool result = false;

            if (ApplicationDoc != null && ViewLijst != null)
            {
                bool openView = true;

                if (UiApplication != null)
                {
                    // ViewLijst works on its own UiApplication and document, so both are set
                    // before any lookup.
                    ViewLijst.UiApplication = UiApplication;
                }

                ViewLijst.doc = ApplicationDoc;
                string actievebouwlaag = ActieveBouwlaag;
                bool isFamilyDoc = ApplicationDoc.IsFamilyDocument;
                View viewToBe = null;

                // Setting ActieveViewType updates ActieveViewTypeString. That pair is used to
                // collect the type strings of floor, engineering, area and ceiling plans for the
                // chooser dialog.
                List<string> pgtypes = new List<string>();
                ActieveViewType = ViewCommon.ViewTypes.FloorPlan;
                pgtypes.Add(ActieveViewTypeString);
                ActieveViewType = ViewCommon.ViewTypes.EngineeringPlan;
                pgtypes.Add(ActieveViewTypeString);
                ActieveViewType = ViewCommon.ViewTypes.AreaPlan;
                pgtypes.Add(ActieveViewTypeString);
                ActieveViewType = ViewCommon.ViewTypes.CeilingPlan;
                pgtypes.Add(ActieveViewTypeString);

                // With no plan type chosen (None), floor plans are used. The chosen type's string
                // is then kept in ActiePlanType.
                if (ActiefPlanType == ViewCommon.ViewTypes.None)
                {
                    ActieveViewType = ViewCommon.ViewTypes.FloorPlan;
                }
                else
                {
                    ActieveViewType = ActiefPlanType;
                }

                string ActiePlanType = ActieveViewTypeString;

                // Looks for an existing plan by level index, phase, plan type and work-view mode.
                // If one is found, the creation branch is skipped and the view is simply shown.
                View newView = ViewLijst.GetView2DPlgr(ApplicationDoc, ActieveBouwlaagIndx, ActieveFase, ActiePlanType, WerkbladMode);

                if (newView == null)
                {
                    bool bijvoegen = !ApplicationDoc.IsFamilyDocument;
                    // Default title: the level name plus " - " and the phase name, unless the name
                    // already contains the phase, compared without regard to case. Level "Begane
                    // grond" with phase "Nieuw" gives "Begane grond - Nieuw".
                    string vtitle = actievebouwlaag;

                    if (!string.IsNullOrEmpty(vtitle) && !string.IsNullOrEmpty(ActieveFaseNaam))
                    {
                        if (vtitle.IndexOf(ActieveFaseNaam, System.StringComparison.CurrentCultureIgnoreCase) < 0)
                        {
                            vtitle = vtitle + " - " + ActieveFaseNaam;
                        }
                    }

                    // Work views carry the "WV_" prefix and other views must not. In work-view
                    // mode, "Begane grond - Nieuw" becomes "WV_Begane grond - Nieuw". Otherwise,
                    // the three characters of the first "WV_" are removed.
                    if (WerkbladMode)
                    {
                        if (vtitle.IndexOf("WV_") < 0)
                        {
                            vtitle = "WV_" + vtitle;
                        }
                    }
                    else
                    {
                        if (vtitle.Contains("WV_"))
                        {
                            vtitle = vtitle.Remove(vtitle.IndexOf("WV_"), 3);
                        }
                    }


                    // Asks before creating in a project document. Here the title is built from
                    // LevelViewNameKort, and the phase name is always appended without the
                    // contains check. Answering No sets CancelAction and leaves bijvoegen false,
                    // so the chooser dialog below still opens.
                    if (VraagVoorNieuwAanmaak && !ApplicationDoc.IsFamilyDocument)
                    {
                        bijvoegen = false;
                        vtitle = LevelViewNameKort;

                        if (!string.IsNullOrEmpty(ActieveFaseNaam))
                        {
                            vtitle = vtitle + " - " + ActieveFaseNaam;
                        }

                        if (WerkbladMode)
                        {
                            if (vtitle.IndexOf("WV_") < 0)
                            {
                                vtitle = "WV_" + vtitle;
                            }
                        }

                        TaskDialog aantekeningDialog = new TaskDialog("Nieuwe plattegrond");
                        aantekeningDialog.MainInstruction = "View: " + vtitle;
                        aantekeningDialog.MainContent = "Deze plattegrond bestaat nog niet.\n" + "Nu aanmaken en openen?";
                        aantekeningDialog.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                        aantekeningDialog.DefaultButton = TaskDialogResult.No;
                        TaskDialogResult aanmaakDialogResultaat = aantekeningDialog.Show();

                        if (aanmaakDialogResultaat == TaskDialogResult.Yes)
                        {
                            bijvoegen = true;
                        }
                        else
                        {
                            CancelAction = true;
                        }
                    }
                    else
                    {
                        // Reached when VraagVoorNieuwAanmaak is false or the document is a family.
                        // In a family document with the flag set, the view is created without
                        // asking.
                        bijvoegen = VraagVoorNieuwAanmaak;
                    }

                    Level bouwlaag = null;

                    // No creation agreed yet, so the chooser dialog is shown. A view picked there
                    // is read afterwards from GekozenBasisView when GekozenBasisViewName is not
                    // empty.
                    if (!bijvoegen)
                    {
                        ElementId viewPhaseId = ZenneZo.Phases.GetPhaseId(ActieveFaseNaam, ApplicationDoc);
                        TaskDialogResult dlgresult = DialoogGeenPlattegrond(vtitle, viewPhaseId, ActieveFaseNaam, isFamilyDoc, isFamilyDoc, pgtypes, "plattegrond");

                        

                        if (!string.IsNullOrEmpty(GekozenBasisViewName))
                        {
                            viewToBe = GekozenBasisView;
                        }


                        if (dlgresult == TaskDialogResult.Cancel)
                        {
                            CancelAction = true;
                        }




                        // The picked view's name becomes the level name and the title, and its
                        // phase name goes into HuidigeFaseNaam.
                        if (viewToBe != null && dlgresult != TaskDialogResult.Cancel)
                        {
                            actievebouwlaag = ZenneZo.ExtensionMethods.getViewName(viewToBe);
                            
                            ElementId viewPhase = ViewCommon.GetViewPhaseId(ApplicationDoc, viewToBe);
                            HuidigeFaseNaam = ZenneZo.Phases.GetPhaseName(ApplicationDoc, viewPhase, false);

                            vtitle = actievebouwlaag;
                            if (WerkbladMode)
                            {
                                if (vtitle.IndexOf("WV_") < 0)
                                {
                                    vtitle = "WV_" + vtitle;
                                }
                            }

                            // Open-directly case: the picked view becomes the active plan, and
                            // phase, work-view mode and level index are synced from it. The phase
                            // is only replaced when the view has one. openView is cleared because
                            // the view is shown here, and the final show step must not show it
                            // again.
                            if (ActieKnop_ToonViewDialog == 0) // eerste geval: kiesdialoog
                            {
                                newView = viewToBe;
                                ViewLijst.ActievePlattegrond = ZenneZo.ExtensionMethods.getViewName(newView);
                                ActievePlattegrond = ViewLijst.ActievePlattegrond;

                                ElementId planFase = ViewCommon.GetViewPhaseId(ApplicationDoc, newView);
                                if (planFase != null)
                                {
                                    ActieveFase = planFase;
                                }

                                WerkbladMode = ViewCommon.IsWorkView(newView);
                                actievebouwlaag = ZenneZo.ExtensionMethods.getViewName(newView);

                                bouwlaag = ViewLijst.Bouwlaag(actievebouwlaag);
                                ViewLijst.BouwlaagIndex = ViewLijst.BouwlaagIndx(actievebouwlaag);
                                ActieveBouwlaagIndx = ViewLijst.BouwlaagIndex;

                                ViewLijst.ShowView(newView, ThreeDLockedMode);
                                result = true;
                                openView = false;
                            }
                            else if (ActieKnop_ToonViewDialog == 1 && viewToBe != null)
                            {
                                newView = viewToBe;
                                openView = newView != null;

                                bijvoegen = true;
                                actievebouwlaag = ZenneZo.ExtensionMethods.getViewName(viewToBe);

                                bouwlaag = ViewLijst.Bouwlaag(actievebouwlaag);
                                ViewLijst.BouwlaagIndex = ViewLijst.BouwlaagIndx(actievebouwlaag);
                                ActieveBouwlaagIndx = ViewLijst.BouwlaagIndex;
                            }
                        }
                    }

                    // Creation: the level is looked up by name unless the chooser already found
                    // it.
                    if (bijvoegen)
                    {
                        if (bouwlaag == null)
                        {
                            bouwlaag = ViewLijst.Bouwlaag(actievebouwlaag);
                        }
                        
                        // The prefix is the stored plans prefix, converted to the document's
                        // capitalization.
                        string voorvoegsel = string.Empty;
                        voorvoegsel = SOLRADEXProjectUtils.InqVoorvoegselPlattegrondenAfdrukblad(ApplicationDoc);
                        voorvoegsel = ZenneZo.Utils.ConvertToHoofdLetterGebruik(ApplicationDoc, voorvoegsel);


                        // The phase suffix is added only when the title does not already contain
                        // the phase name.
                        string vtitle_fasenaam = string.Empty;
                        if (!string.IsNullOrEmpty(vtitle) && !string.IsNullOrEmpty(ActieveFaseNaam))
                        {
                            if (vtitle.IndexOf(ActieveFaseNaam, System.StringComparison.CurrentCultureIgnoreCase) < 0)
                            {
                                vtitle_fasenaam = " - " + ActieveFaseNaam;
                            }
                        }

                        // TrimStart removes the leading space when the prefix is empty. Prefix
                        // "PL", title "01 Verdieping" and phase "Nieuw" give "PL 01 Verdieping -
                        // Nieuw"; an empty prefix gives "01 Verdieping - Nieuw".
                        string volledigeViewTitel = voorvoegsel + " " + vtitle + vtitle_fasenaam;
                        volledigeViewTitel = volledigeViewTitel.TrimStart();
                        ViewPlan NieuwePlattegrond = ViewLijst.CreatePlanView(ApplicationDoc, bouwlaag, ActieveFase, volledigeViewTitel, WerkbladMode);

                        if (NieuwePlattegrond != null)
                        {
                            // The view template is activated and checked for the new plan's phase
                            // before the plan is shown.
                            ActiveerEnControleerViewTemplate(NieuwePlattegrond, ActieveFaseNaam);
                            newView = NieuwePlattegrond as View;
                        }

                        if (newView == null)
                        {// probeer het alsnog, bijv. in geval dat de SetFieldValue stukliep omdat de view open staat.
                            newView = ViewLijst.GetView2DPlgr(ApplicationDoc, ActieveBouwlaagIndx, ActieveFase, ActiePlanType, WerkbladMode);
                        }
                    }

                    // Keeps ViewLijst's active level in step with the level that was used,
                    // whenever one was found.
                    if (bouwlaag != null)
                    {
                        ViewLijst.ActieveBouwlaag = bouwlaag.Name.ToString();
                    }
                }

                if (newView != null && openView)
                {
                    ViewLijst.ShowView(newView, ThreeDLockedMode);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the name of the first phase, checked in the order "Nieuw", "Aangepast",
        /// "Bestaand", whose view collector holds a view with the same name as the given view. Uses
        /// the active view when none is passed. Returns an empty string for family documents or
        /// when nothing matches. Matching is by name, so a view with the same name in an earlier
        /// phase wins.
        /// </summary>
        public string GetViewPhase(Document doc, View view = null)
        {
            string result = string.Empty;

            if (doc != null && !doc.IsFamilyDocument)
            {
                if (view == null)
                {
                    view = doc.ActiveView;
                }

                string viewnaam = ZenneZo.ExtensionMethods.getViewName(view);

                // Phase ids are looked up by name, so these three phase names must exist in the
                // document for the checks to find anything.
                ElementId phaseId = ZenneZo.Phases.GetPhaseId("Nieuw", doc);
                FilteredElementCollector collector = ViewCommon.ViewsCollectorInPhase(doc, phaseId);

                if (collector != null)
                {
                    foreach (Element elem in collector)
                    {
                        if (ZenneZo.ExtensionMethods.getViewName(elem as View) == viewnaam)
                        {
                            result = ZenneZo.Phases.GetPhaseName(doc, phaseId, false);

                            return result;
                        }
                    }
                }

                phaseId = ZenneZo.Phases.GetPhaseId("Aangepast", doc);
                collector = ViewCommon.ViewsCollectorInPhase(doc, phaseId);

                if (collector != null)
                {
                    foreach (Element elem in collector)
                    {
                        if (ZenneZo.ExtensionMethods.getViewName(elem as View) == viewnaam)
                        {
                            result = ZenneZo.Phases.GetPhaseName(doc, phaseId, false);

                            return result;
                        }
                    }
                }

                phaseId = ZenneZo.Phases.GetPhaseId("Bestaand", doc);
                collector = ViewCommon.ViewsCollectorInPhase(doc, phaseId);

                if (collector != null)
                {
                    foreach (Element elem in collector)
                    {
                        if (ZenneZo.ExtensionMethods.getViewName(elem as View) == viewnaam)
                        {
                            result = ZenneZo.Phases.GetPhaseName(doc, phaseId, false);

                            return result;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Static, so one value is shared by every handler instance. It is used as the prefix of
        /// the browser parameter names set on new 3D views.
        /// </summary>
        public static string NLRS
        {
            get { return m_NLRS; }
            set { m_NLRS = value; }
        }

        /// <summary>
        /// Opens the 3D view for the active level and phase, named "3D_" + level + "_" + phase
        /// name; level "01" in phase "Nieuw" gives "3D_01_Nieuw". An existing view with that name
        /// is just shown. Otherwise a perspective view is created and given a section box. Its eye
        /// is placed above the level looking down, and its title and browser parameters are set.
        /// Project documents only.
        /// </summary>
        private void ToonViewPlattegrond3D(string text)
        {
            if (ApplicationDoc != null && !ApplicationDoc.IsFamilyDocument && ViewLijst != null)
            {
                if (UiApplication != null)
                {
                    ViewLijst.UiApplication = UiApplication;
                }

                ViewLijst.doc = ApplicationDoc;

                string actievebouwlaag = ActieveBouwlaag;

                ActieveViewType = ViewCommon.ViewTypes.ThreeD;
                string ActiePlanType = ActieveViewTypeString;

                // The level is looked up by name. Later steps read its Name and Elevation, so
                // ActieveBouwlaag must name an existing level.
                Level bouwlaag = ViewLijst.Bouwlaag(actievebouwlaag);
                View3D viewToBe = null;
                // viewToBe is always null here, so the section box is asked for without a
                // reference view.
                BoundingBoxXYZ kijkdoos = m_Kijkdoos.GeefKijkdoos(ApplicationDoc, viewToBe);

                string ActiveViewPhase = ZenneZo.Phases.GetPhaseName(ApplicationDoc, ActieveFase, false);
                actievebouwlaag = "3D_" + actievebouwlaag + "_" + ActiveViewPhase;

                Result viewResult = Result.Succeeded;


                // When the view already exists, it is shown as it is and none of the steps below
                // run, so its orientation and parameters stay untouched.
                View3D newView = ViewLijst.GetView3D(ApplicationDoc, actievebouwlaag, false, ActieveFase, true);
                if (newView != null)
                {
                    ViewLijst.Show3DView(newView);

                    return;
                }


                newView = ViewLijst.CreatePerspectiveView(ApplicationDoc, ActieveFase, actievebouwlaag);


                if (newView != null)
                {
                    // The initial box is applied first. Only when that succeeds is the view shown
                    // and the level section box set, and the box returned by that step replaces
                    // kijkdoos for the eye calculation.
                    viewResult = m_Kijkdoos.ZetKijkdoos(ApplicationDoc, kijkdoos, newView, true);
                    if (viewResult == Result.Succeeded)
                    {
                        ViewLijst.Show3DView(newView);
                        kijkdoos = ZetBouwlaagSectionbox3DView(UiApplication, (View3D) newView);
                    }
                }

                if (newView != null && viewResult == Result.Succeeded)
                {
                    ViewLijst.ActieveBouwlaag = bouwlaag.Name.ToString();

                    // Default eye X and Y of 10 are used only when no box is available.
                    double X = 10d;
                    double Y = 10d;

                    double Z = 10d;

                    if (kijkdoos != null)
                    {
                        double minX = kijkdoos.Min.X;
                        double maxX = kijkdoos.Max.X;
                        double minY = kijkdoos.Min.Y;
                        double maxY = kijkdoos.Max.Y;
                        double minZ = kijkdoos.Min.Z;
                        double maxZ = kijkdoos.Max.Z;
                        XYZ Origin = kijkdoos.Transform.Origin;
                        X = Origin.X;
                        Y = Origin.Y;
                        // The eye is placed over the box origin at a height above the box bottom
                        // of 0.85 times its larger horizontal extent. With min (0,0,0) and max
                        // (40,20,10), Z = 0 + 40 * 0.85 = 34.
                        Z = minZ + System.Math.Max((maxX - minX), (maxY - minY)) * 0.85;
                    }
                    else
                    {
                        // Without a box, the eye goes 30 internal units (feet in Revit) above the
                        // level elevation.
                        Z = bouwlaag.Elevation;
                        Z += 30d;
                    }

                    XYZ eye = new XYZ(X, Y, Z);
                    // ViewOrientation3D takes (eye, up, forward), so the view looks down along -Z with up
                    // along +Y. The eye position is committed in
                    // its own transaction, separate from the parameter changes.
                    XYZ forward = new XYZ(0, 30, 0);
                    XYZ up = new XYZ(0, 0, -30);

                    using (Transaction t2 = new Transaction(ApplicationDoc))
                    {
                        t2.Start("SOLRADEX: Maak perspectief view");
                        newView.SetOrientation(new ViewOrientation3D(eye, forward, up));
                        t2.Commit();
                    }

                    // Sets the sheet title and the two browser grouping parameters, found by
                    // definition name. The browser parameter names carry the NLRS prefix, so NLRS
                    // must be set for them to match.
                    using (Transaction t = new Transaction(ApplicationDoc))
                    {
                        t.Start("SOLRADEX: Zet view parameters");

                        string titleonsheet = "3D plattegrond";

                        int ctr = 0;

                        foreach (Parameter param in newView.Parameters)
                        {
                            if (param.Definition.Name == "Title on Sheet")
                            {
                                param.Set(titleonsheet);
                                ++ctr;
                            }

                            if (param.Definition.Name == RequestHandler.NLRS + "PR_project_browser_level1")
                            {
                                param.Set("PV");
                                ++ctr;
                            }

                            if (param.Definition.Name == RequestHandler.NLRS + "PR_project_browser_level2")
                            {
                                param.Set("3D View");
                                ++ctr;
                            }

                            // ctr counts values set, so the loop stops once all three parameters
                            // have been found instead of walking every parameter.
                            if (ctr >= 3)
                            {
                                break;
                            }
                        }

                        t.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the schedule of the record at ActieveTabelIndx. When the record has no schedule,
        /// it falls through to ToonLegend, then ToonRendering, then ToonDraftingView, each looking
        /// at the same record.
        /// </summary>
        private void ToonTabel(string text)
        {
            if (ApplicationDoc != null)
            {
                List<ScheduleRecord> tabellen = m_Schedules.Schedules;

                if (tabellen != null)
                {
                    // ActieveTabelIndx must be a valid index into m_Schedules.Schedules; it is not
                    // range-checked here.
                    int index = ActieveTabelIndx;

                    ViewSchedule vs = tabellen[index].ViewSchedule;
                    if (vs == null)
                    {
                        ToonLegend(text);
                        return;
                    }

                    m_Schedules.ShowSchedule(vs);
                }
            }
        }

        /// <summary>
        /// Second step of the chain: shows the record's legend, or passes on to ToonRendering when
        /// the record has none.
        /// </summary>
        private void ToonLegend(string text)
        {
            if (ApplicationDoc != null)
            {
                List<ScheduleRecord> tabellen = m_Schedules.Schedules;

                if (tabellen != null)
                {
                    int index = ActieveTabelIndx;

                    View viewLegend = tabellen[index].ViewLegend;
                    if (viewLegend == null)
                    {
                        ToonRendering(text);
                        return;
                    }

                    m_Schedules.ShowLegend(viewLegend);
                }
            }
        }

        /// <summary>
        /// Third step: shows the record's rendering view, or passes on to ToonDraftingView when
        /// there is none.
        /// </summary>
        private void ToonRendering(string text)
        {
            if (ApplicationDoc != null)
            {
                List<ScheduleRecord> tabellen = m_Schedules.Schedules;

                if (tabellen != null)
                {
                    int index = ActieveTabelIndx;

                    View viewRendering = tabellen[index].ViewRendering;
                    if (viewRendering == null)
                    {
                        ToonDraftingView(text);
                        return;
                    }

                    m_Schedules.ShowRendering(viewRendering);
                }
            }
        }

        /// <summary>
        /// Last step of the chain. The record's drafting view is passed to ShowDrafting without a
        /// null check, so what happens with no drafting view depends on ShowDrafting.
        /// </summary>
        private void ToonDraftingView(string text)
        {
            if (ApplicationDoc != null)
            {
                List<ScheduleRecord> tabellen = m_Schedules.Schedules;

                if (tabellen != null)
                {
                    int index = ActieveTabelIndx;

                    ViewDrafting viewDraftingView = tabellen[index].ViewDrafting;

                    m_Schedules.ShowDrafting(viewDraftingView);
                }
            }
        }

        /// <summary>
        /// Shows the record's rendering view directly, without the fallback chain used by
        /// ToonRendering.
        /// </summary>
        private void ToonRenderingView(string text)
        {
            if (ApplicationDoc != null)
            {
                List<ScheduleRecord> tabellen = m_Schedules.Schedules;

                if (tabellen != null)
                {
                    int index = ActieveTabelIndx;

                    View viewRendering = tabellen[index].ViewRendering;

                    m_Schedules.ShowRendering(viewRendering);
                }
            }
        }
    }
}
