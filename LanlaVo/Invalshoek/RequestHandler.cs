/*
 * Handles requests queued through Request and runs them when Revit calls Execute on the external
 * event: Execute takes the pending request, refreshes the application and document references, and
 * dispatches to applying or clearing view templates, storing the InvalshoekSlot value, opening the
 * template manager, importing templates from a template project, or setting a display action on
 * selected elements. The UiApplication and ApplicationDoc setters push their values into the
 * ViewManipulaties helper and into ApplicationCommand.thisApp, so Execute sets UiApplication
 * before any action reads ApplicationDoc. The slot is stored in the project as the text JA or NEE
 * through a project utility, and applying a template keeps it in step with the helper's
 * loskoppelen flag.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DhBasisCommon;
using ZenneZo;
using DhRevitDBBCommon.AppBijwerken;
using LanlaVo.Navigator;
using LanlaVo.Transfer.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using LanlaVo.WeergaveOpmaak;
using DhRevitCommonUI;
using LorsaLin;

namespace LanlaVo.Invalshoek
{
    /// <summary>
    /// Revit runs Execute only when the owning external event is raised, so API calls that change
    /// documents are made from here and not from the panel.
    /// </summary>
    public class RequestHandler : IExternalEventHandler
    {
        public RequestInvalshoek Request
        {
            get { return m_request; }
        }
        public string GetName()
        {
            return "External Event Invalshoek";
        }

        public Document targetdoc
        {
            get { return m_targetdoc; }
            set { m_targetdoc = value; }
        }

        /// <summary>
        /// Setting this also overwrites ApplicationDoc with the active UI document's document (null
        /// when no document is active) and passes the UIApplication and active UIDocument to
        /// ApplicationCommand.thisApp; when set to null, ApplicationDoc keeps its previous value.
        /// </summary>
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set
            {
                m_uiApp = value;
                if (null != m_ViewManip)
                {
                    m_ViewManip.UiApplication = m_uiApp;
                }
                ApplicationCommand.thisApp.UiApplication = m_uiApp;
                if (null != m_uiApp)
                {
                    ApplicationCommand.thisApp.uiDoc = m_uiApp.ActiveUIDocument;
                    ApplicationDoc = (null != m_uiApp.ActiveUIDocument) ? m_uiApp.ActiveUIDocument.Document : null;
                }
            }
        }

        /// <summary>
        /// Each assignment is mirrored into ViewManip, so the handler and the helper read the same
        /// document.
        /// </summary>
        public Document ApplicationDoc
        {
            get { return m_appDoc; }
            set
            {
                m_appDoc = value;
                if (null != m_ViewManip)
                {
                    m_ViewManip.ApplicationDoc = m_appDoc;
                }
             }
        }
        /// <summary>
        /// A newly assigned helper gets the current UiApplication and ApplicationDoc at once, so it
        /// is usable before the next Execute.
        /// </summary>
        public ViewManipulaties ViewManip
        {
            get { return m_ViewManip; }
            set
            {
                m_ViewManip = value;
                if (null != m_ViewManip)
                {
                    m_ViewManip.UiApplication = UiApplication;
                    m_ViewManip.ApplicationDoc = ApplicationDoc;
                }
            }

        }
        
        public ViewManipulaties GetViewManip()
        {
            return m_ViewManip;
        }
        public ViewManipulaties.ViewTypes ActieveViewType
        {
            get { return m_ActieveViewType; }
            set {m_ActieveViewType=value;}
        }

        /// <summary>
        /// Maps each listed enum value to its own name; any value outside the listed cases yields
        /// an empty string.
        /// </summary>
        public string ActieveViewTypeString
        {
            get
            {
                switch (m_ActieveViewType)
                {
                    case ViewManipulaties.ViewTypes.None:
                        return "None";
                    case ViewManipulaties.ViewTypes.System:
                        return "System";
                    case ViewManipulaties.ViewTypes.FloorPlan:
                        return "FloorPlan";
                    case ViewManipulaties.ViewTypes.CeilingPlan:
                        return "CeilingPlan";
                    case ViewManipulaties.ViewTypes.AreaPlan:
                        return "AreaPlan";
                    case ViewManipulaties.ViewTypes.Elevation:
                        return "Elevation";
                    case ViewManipulaties.ViewTypes.Section:
                        return "Section";
                    case ViewManipulaties.ViewTypes.ThreeD:
                        return "ThreeD";
                    case ViewManipulaties.ViewTypes.Detail:
                        return "Detail";
                    default:
                        return string.Empty;
                }
            }
        }

        public string ActiveViewTemplateName
        {
            get { return m_ActiveViewTemplateName; }
            set { m_ActiveViewTemplateName = value; }
        }

        /// <summary>
        /// The value is also written to a static member of ViewManipulaties, so it is shared by
        /// every helper instance and not only by ViewManip.
        /// </summary>
        public string SchaduwAanViewTemplateName
        {
            get { return m_SchaduwAanViewTemplateName; }
            set { 
                m_SchaduwAanViewTemplateName = value;
                ViewManipulaties.SchaduwAanViewTemplateName = m_SchaduwAanViewTemplateName;
            }
        }

        /// <summary>
        /// Same pattern as the shadow-on name: the static member on ViewManipulaties is updated
        /// with each set.
        /// </summary>
        public string SchaduwUitViewTemplateName
        {
            get { return m_SchaduwUitViewTemplateName; }
            set
            {
                m_SchaduwUitViewTemplateName = value;
                ViewManipulaties.SchaduwUitViewTemplateName = m_SchaduwUitViewTemplateName;
            }
        }

        public bool InvalshoekSlot
        {
            get { return m_InvalshoekSlot; }
            set { m_InvalshoekSlot = value; }
        }

        /// <summary>
        /// Request.Take() runs before the document check, so a request that arrives while no
        /// project is open is taken and dropped. The Result values returned by the actions are
        /// discarded. The finally block runs on every exit, including both early returns and
        /// exceptions, so the panel's WakeUp is reached whenever dockPage exists.
        /// </summary>
        public void Execute(UIApplication uiapp)
        {
            try
            {
                RequestIdInvh request = Request.Take();
                // Assigning the property refreshes ApplicationDoc and the ViewManip references
                // before any action below reads them.
                UiApplication = uiapp;
                if (null == uiapp.ActiveUIDocument)
                {
                    return; // no project document open -> nothing to act on
                }

                switch (request)
                {
                    case RequestIdInvh.None:
                        {
                            return; // no request at this time -> we can leave immediately
                        }
                    case RequestIdInvh.SetViewTemplate:
                        {
                            ApplyViewTemplate();
                            break;
                        }
                    case RequestIdInvh.InvalhoekSlotSchakelen:
                        {
                            InvalshoekenSlotSchakelen();
                            break;
                        }
                    case RequestIdInvh.InvalhoekLoskoppelen:
                        {
                            ViewLoskoppelen();
                            break;
                        }
                    case RequestIdInvh.ManageViewTemplates:
                        {
                            ManageViewTemplates();
                            break;
                        }
                    case RequestIdInvh.ImportInvalshoekTemplates:
                        {
                            ImportViewTemplates();
                            break;
                        }
                    // Both display cases build a new Opmaak on the active UI document and differ
                    // only in the Actie passed.
                    case RequestIdInvh.VerbergElementen:
                        {
                            UIDocument uidoc = UiApplication.ActiveUIDocument;
                            Opmaak myInstance = new Opmaak();
                            myInstance.SelecteerEnZet(uidoc, WeergaveOpmaak.Opmaak.Actie.Verberg, false);
                            break;
                        }
                    case RequestIdInvh.TransparantElementen:
                        {
                            UIDocument uidoc = UiApplication.ActiveUIDocument;
                            Opmaak myInstance = new Opmaak();
                            myInstance.SelecteerEnZet(uidoc, WeergaveOpmaak.Opmaak.Actie.Transparant, false);
                            break;
                        }
                }
            }
            finally
            {
                // dockPage may be null, so it is checked before WakeUp is called.
                if (ApplicationCommand.thisApp.dockPage != null)
                {
                    ApplicationCommand.thisApp.dockPage.WakeUp();
                }
            }
            return;
        }

        /// <summary>
        /// Converts InvalshoekSlot to its stored text, true to JA and false to NEE, and writes it
        /// to ApplicationDoc only when it differs from the stored value. Example: stored NEE with
        /// InvalshoekSlot true gives JA, which differs, so the update runs; a second call with the
        /// same setting does no write.
        /// </summary>
        public Autodesk.Revit.UI.Result InvalshoekenSlotSchakelen()
        {
            Autodesk.Revit.UI.Result result = Result.Failed;
            string oudeIS = SOLRADEXProjectUtils.InqInvalshoekSlot(ApplicationDoc);
            string nieuweIS = string.Empty;
            if (InvalshoekSlot)
            {
                nieuweIS = "JA";
            }
            else
            {
                nieuweIS = "NEE";
            }
            if (nieuweIS != oudeIS)
            {
                SOLRADEXProjectUtils.updateInvalshoekSlot(ApplicationDoc, nieuweIS);
            }
            return result;
        }

        /// <summary>
        /// First stores the current InvalshoekSlot value, then clears the active view's template
        /// inside a transaction group; Assimilate merges the inner transaction into one undo entry,
        /// and only a Committed group status returns Succeeded.
        /// </summary>
        public Autodesk.Revit.UI.Result ViewLoskoppelen()
        {
            Autodesk.Revit.UI.Result result = Result.Failed;
            Document doc = UiApplication.ActiveUIDocument.Document;
            if (doc != null)
            {
                View view = doc.ActiveView;
                InvalshoekenSlotSchakelen();
                using (TransactionGroup tg = new TransactionGroup(doc))
                {
                    tg.Start("SOLRADEX: View loskoppelen");
                    using (Transaction tx = new Transaction(doc, "SOLRADEX: View loskoppelen"))
                    {
                        tx.Start();
                        // An ElementId of -1 is the invalid element id in the Revit API; assigning
                        // it to ViewTemplateId removes the view's template.
                        int i = -1;
                        // 'Controle op zetten' --> ViewTemplate
                        view.ViewTemplateId = new ElementId(i);
                        tx.Commit();
                    }
                    Autodesk.Revit.DB.TransactionStatus transactionStatus = tg.Assimilate();
                    if (transactionStatus == TransactionStatus.Committed)
                    {
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                    else
                    {
                        return Autodesk.Revit.UI.Result.Failed;
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Viewports selected on an active sheet take priority, and the active view is used only
        /// when the viewport pass reports no success. Example: a sheet with two selected viewports
        /// where one application succeeds gives Succeeded and the sheet itself is left alone; with
        /// nothing selected the pass returns Cancelled and the template goes to the active view
        /// with the sheet warning enabled.
        /// </summary>
        public void ApplyViewTemplate()
        {
            if ( ApplyViewTemplateToViewPorts() != Autodesk.Revit.UI.Result.Succeeded )
            {
                ApplyViewTemplateToActiveView();
            }
        }
        /// <summary>
        /// Only posts the command; Revit runs posted commands after the current API call returns,
        /// so the manager opens after Execute finishes.
        /// </summary>
        public void ManageViewTemplates()
        {
            StartManageViewTemplates();
        }
        /// <summary>
        /// Returns Cancelled, not Failed, on every path where nothing succeeded: no UI document, a
        /// non-sheet active view, a sheet with no elements, or a selection without viewports.
        /// ApplyViewTemplate treats all of these as the signal to fall back to the active view.
        /// </summary>
        private Autodesk.Revit.UI.Result ApplyViewTemplateToViewPorts()
        {
            bool wasSucceeded = false;
            if (UiApplication == null || UiApplication.ActiveUIDocument == null) { return Autodesk.Revit.UI.Result.Cancelled; }
            UIDocument uidoc = UiApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            FilteredElementCollector ViewPorts = null;
            ViewSheet viewsheet = doc.ActiveView as ViewSheet;
            if ((null != doc) && (null != viewsheet))
            {
                // The collector is scoped to the sheet view and so yields the elements visible in
                // that sheet; below it only has to be non-empty.
                ViewPorts = new FilteredElementCollector(viewsheet.Document, viewsheet.Id);
            }
            List<ElementId> listViewPorts = new List<ElementId>();
            if (null != viewsheet && null != ViewPorts && ViewPorts.Count() > 0)
            {
                ICollection<Autodesk.Revit.DB.ElementId> Ids = uidoc.Selection.GetElementIds();
                if (Ids.Count() > 0)
                {
                    // Only selected Viewport elements are kept; any other selected element is
                    // ignored.
                    foreach (ElementId id in Ids)
                    {
                        Element element = doc.GetElement(id);
                        if (element is Autodesk.Revit.DB.Viewport)
                        {
                            listViewPorts.Add(id);
                        }
                    }
                    if (listViewPorts.Count > 0)
                    {
                        foreach (ElementId viewportId in listViewPorts)
                        {
                            Autodesk.Revit.DB.Element element = doc.GetElement(viewportId);
                            if (null != element && element.GetType().Name == "Viewport")
                            {
                                Autodesk.Revit.DB.Viewport VP = element as Autodesk.Revit.DB.Viewport;
                                if (null != VP)
                                {
                                    ElementId vId = VP.ViewId;
                                    View view = doc.GetElement(vId) as View;
                                    if (null != view)
                                    {
                                        // Warnings are off for viewport targets, and one success
                                        // among several viewports is enough for Succeeded, even if
                                        // the others fail.
                                        if (ApplyViewTemplateToView(doc, view, false) == Autodesk.Revit.UI.Result.Succeeded)
                                        {
                                            wasSucceeded = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (wasSucceeded)
            {
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

        /// <summary>
        /// The sheet warning is enabled here because the active view may itself be placed on a
        /// sheet.
        /// </summary>
        public Autodesk.Revit.UI.Result ApplyViewTemplateToActiveView()
        {
            Result result = Result.Failed;
            Document doc = UiApplication.ActiveUIDocument.Document;
            if (doc != null)
            {
                View view = doc.ActiveView;
                result = ApplyViewTemplateToView(doc, view, true);
            }
            return result;
        }

        /// <summary>
        /// The constant is cast to PostableCommand and looked up as a command id, and the method
        /// returns Succeeded as soon as the command is posted, without knowing whether it later
        /// ran.
        /// </summary>
        public Autodesk.Revit.UI.Result StartManageViewTemplates()
        {
            Autodesk.Revit.UI.Result result = Result.Failed;
            Document doc = UiApplication.ActiveUIDocument.Document;
            if (doc != null)
            {
                const int ViewTemplatesManagerShow = 33683;
                RevitCommandId rc = RevitCommandId.LookupPostableCommandId((PostableCommand)ViewTemplatesManagerShow);
                UiApplication.PostCommand(rc);
                return Result.Succeeded;
            }
            return result;
        }
        /// <summary>
        /// Stores the slot as the inverse of ViewManip.loskoppelen, NEE when detaching and JA
        /// otherwise, writing only on a change and before any template work. Worksheet mode on the
        /// global handler can then force detaching, but only after the slot was stored, so the
        /// stored value still follows ViewManip.loskoppelen.
        /// </summary>
        public Autodesk.Revit.UI.Result ApplyViewTemplateToView(Document doc, View view, bool GeefWaarschuwing = true)
        {
            #region Loskoppelen en ook InvalshoekslotSchakelen
            bool Loskoppelen = ViewManip.loskoppelen;
            string prevInvalshoekSlot = SOLRADEXProjectUtils.InqInvalshoekSlot(ApplicationDoc);
            string newInvalshoekSlot = string.Empty;
            if (Loskoppelen)
            {
                newInvalshoekSlot = "NEE";
            }
            else
            {
                newInvalshoekSlot = "JA";
            }

            if (newInvalshoekSlot != prevInvalshoekSlot)
            {
                SOLRADEXProjectUtils.updateInvalshoekSlot(ApplicationDoc, newInvalshoekSlot);
            }

            // Each link of the global chain is null-checked before WerkbladMode is read; when
            // detaching is already requested the check is skipped.
            if (!Loskoppelen && (null != Navigator.ApplicationCommand.thisApp) && (null != Navigator.ApplicationCommand.thisApp.handler) && Navigator.ApplicationCommand.thisApp.handler.WerkbladMode)
            {
                Loskoppelen = true;
            }
            #endregion
            // Result starts as Cancelled, which is what the caller receives when the user declines
            // the warning.
            Autodesk.Revit.UI.Result result = Result.Cancelled;
            string AfdrukBladCombi = string.Empty;
            bool doorgaan = true;

            // The warning applies only when warnings are requested, the template stays attached,
            // and the view is valid and referenced from a sheet.
            if (GeefWaarschuwing && !Loskoppelen && null != view && view.IsValidObject)
            {
                bool AfdrukBladAanwezig = false;
                Parameter pBlad = view.get_Parameter(BuiltInParameter.VIEW_REFERENCING_SHEET);
                string sBladCombi = (null != pBlad) ? pBlad.AsString() : null;
                if (!string.IsNullOrEmpty(sBladCombi))
                {
                    AfdrukBladAanwezig = true;
                    Parameter pDetail = view.get_Parameter(BuiltInParameter.VIEW_REFERENCING_DETAIL);
                    // Builds the sheet and detail text shown to the user, e.g. sheet A101 and
                    // detail 3 give A101-3; a missing detail parameter leaves a trailing dash,
                    // A101-.
                    AfdrukBladCombi = sBladCombi + "-" + ((null != pDetail) ? pDetail.AsString() : string.Empty);
                }
                else
                {
                    AfdrukBladAanwezig = false;
                }

                if (AfdrukBladAanwezig)
                {
                    doorgaan = false;
                    TaskDialog WzTemplate = new TaskDialog("Invalshoek");
                    WzTemplate.MainInstruction = "Let op!";
                    WzTemplate.MainContent = "Als de weergave wordt aangepast wordt dit ook doorgevoerd op onderstaand afdrukblad: \n\n"
                                                + "'" + AfdrukBladCombi + "'\n\n"
                                                + "Doorgaan?";
                    WzTemplate.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                    // Any answer other than Yes, including closing the dialog, leaves doorgaan
                    // false, so the view is not changed.
                    if (WzTemplate.Show() == TaskDialogResult.Yes)
                    {
                        doorgaan = true;
                    }
                }
            }
            if (doorgaan)
            {
                // The static helper does the template work with the chosen template name and the
                // detach flag.
                result = ViewManipulaties.ApplyViewTemplateToView(doc, view, ActiveViewTemplateName,Loskoppelen);
                if (result == Result.Succeeded && null != ViewManip)
                {
                    // ActieveViewNaam is set only for the duration of
                    // RegistreerActieveViewTemplate and cleared right after, so the view name does
                    // not stay on the shared helper.
                    ViewManip.ActieveViewNaam = view.getViewName();
                    ViewManip.RegistreerActieveViewTemplate(ActiveViewTemplateName);
                    ViewManip.ActieveViewNaam = string.Empty;
                }
                return (result);
            }
            else
            {
                return (result);
            }
        }
        /// <summary>
        /// Needs both targetdoc and UiApplication; if either is null nothing happens and Succeeded
        /// is still returned. An unsaved target gets a dialog and also returns Succeeded. Import is
        /// skipped when the target already has any view whose name starts with the template prefix
        /// followed by I, so repeated calls do not import twice.
        /// </summary>
        public Autodesk.Revit.UI.Result ImportViewTemplates(string templatename = "", bool CloseTemplate = true)
        {
            try
            {
                if ((null != targetdoc) && (null != UiApplication))
                {
                    string targetdocPath = targetdoc.PathName;
                    if (string.IsNullOrEmpty(targetdocPath))
                    {
                        TaskDialog guard = new TaskDialog("Invalshoeken");
                        guard.MainInstruction = "Project opslaan.";
                        guard.MainContent = "Dit project is nog niet opgeslagen. Sla het project eerst op om de invalshoeken te importeren.";
                        guard.CommonButtons = TaskDialogCommonButtons.Ok;
                        guard.Show();
                    }
                    else
                    {
                        InvalshoekViewTemplate myinstance = new InvalshoekViewTemplate();
                        if ((new FilteredElementCollector(targetdoc).OfClass(typeof(Autodesk.Revit.DB.View)).Cast<Autodesk.Revit.DB.View>().Where<Autodesk.Revit.DB.View>(v => v.Name.StartsWith(myinstance.starttekenInvalshoekTemplates + "I")).Count() == 0))
                        {
                            string version = ApplicationDoc.Application.VersionNumber;
                            string familytemplateInvalshoeken = ApplicationDoc.Application.FamilyTemplatePath;
                            // With no name given, the path is built from the configured base
                            // folder, a Revit subfolder named after the application's version
                            // number and a Templates subfolder, e.g. version V gives
                            // Revit\V\Templates with V in the file name.
                            if (string.IsNullOrEmpty(templatename))
                            {
                                templatename = @"C:\ProgramData\SellaVel\DigiHuis\Revit\" + version + @"\Templates\SOLRADEX_" + version + @"_Invalshoeken.rte";
                                familytemplateInvalshoeken = DhConfiguratie.GeefDigiHuisPad() + "\\Revit" + @"\" + version + @"\Templates" + @"\";
                                templatename = System.IO.Path.Combine(familytemplateInvalshoeken, "SOLRADEX_" + version + @"_Invalshoeken.rte");

                            }
                            // If the chosen file is missing, a general template with only the
                            // version number in its name is tried in the same folder; when the
                            // caller passed its own name, that folder is the application's family
                            // template path instead.
                            if (!File.Exists(templatename))
                            {
                                templatename = System.IO.Path.Combine(familytemplateInvalshoeken, "SOLRADEX_" + version + ".rte");
                            }


                            UIDocument SOLRADEXTemplateDocument = null;
                            if (File.Exists(templatename))
                            {
                                // The document-opened reactor flag is switched off while the
                                // template is opened and activated, and switched back on right
                                // after.
                                ProjectUtils.OnDocumentOpenedReactorActief = false;
                                SOLRADEXTemplateDocument = UiApplication.OpenAndActivateDocument(templatename);
                                ProjectUtils.OnDocumentOpenedReactorActief = true;
                            }

                            if (null != SOLRADEXTemplateDocument)
                            {
                                Document SOLRADEXTemplateDoc = SOLRADEXTemplateDocument.Document;
                                if (null != SOLRADEXTemplateDoc)
                                {
                                    myinstance.ImportInvalshoekTemplates(SOLRADEXTemplateDoc, targetdoc);
                                    // Only when CloseTemplate is true is the template handed to
                                    // UiCloseHelper, which is given the target path; otherwise it
                                    // stays open as the active document.
                                    if (CloseTemplate)
                                    {
                                        UiCloseHelper uiHelper = new UiCloseHelper(UiApplication, targetdocPath);
                                        uiHelper.CloseAndSave(SOLRADEXTemplateDocument);
                                    }
                                }
                            }
                            else
                            {
                                // Reached when no template document was opened; the dialog shows
                                // the last path tried, which is the fallback name if the first
                                // file was missing.
                                TaskDialog guard = new TaskDialog("Invalshoeken");
                                guard.MainInstruction = "SOLRADEX project-sjabloon niet gevonden.";
                                guard.MainContent = "De invalshoeken konden niet worden ingeladen" + "\n" +
                                    "doordat het SOLRADEX project-sjabloon niet is gevonden op" + "\n" +
                                     templatename;
                                guard.CommonButtons = TaskDialogCommonButtons.Ok;
                                guard.Show();
                            }
                        }
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Revit's OperationCanceledException maps to Cancelled and any other exception to
                // Failed; Execute discards the result either way.
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                string TestMessage = ex.Message;
                return Result.Failed;
            }
            return Result.Succeeded;
        }
        private UIApplication m_uiApp = null;
        private Document m_appDoc = null;
        private RequestInvalshoek m_request = new RequestInvalshoek();
        /// <summary>
        /// Created eagerly, so the UiApplication and ApplicationDoc setters have a helper to update
        /// unless ViewManip is later set to null.
        /// </summary>
        private ViewManipulaties m_ViewManip = new ViewManipulaties();
        private string m_ActiveViewTemplateName = string.Empty;
        private string m_SchaduwAanViewTemplateName = string.Empty;
        private string m_SchaduwUitViewTemplateName = string.Empty;
        /// <summary>
        /// Defaults to FloorPlan, not None, until a caller sets it.
        /// </summary>
        private ViewManipulaties.ViewTypes m_ActieveViewType = ViewManipulaties.ViewTypes.FloorPlan;
        /// <summary>
        /// False by default, so a slot toggle before any set stores NEE.
        /// </summary>
        private bool m_InvalshoekSlot = false;
        /// <summary>
        /// Set by callers before an import request; ImportViewTemplates does nothing while it is
        /// null.
        /// </summary>
        private Document m_targetdoc = null;

    }
}
