/*
 * Keeps, per Revit project path and view name, which view template of each of five kinds was last
 * registered, and applies templates to views. Each of the five set properties reads or writes its
 * value through getActieveViewRecord or setActieveViewRecord, which match records on
 * ApplicationDoc.PathName and the cached ActieveViewNaam. So ApplicationDoc must be set before
 * these properties can store or return anything. RegistreerActieveViewTemplate and
 * InqViewTemplateName route a template name to the right property by the kind that GetViewSetType
 * reads from its prefix. ApplyViewTemplateToView looks a template up by name and assigns it in a
 * transaction group, optionally adding a shadow template and then detaching the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using ZenneZo;

using DB = Autodesk.Revit.DB;

using Document = Autodesk.Revit.DB.Document;

namespace LanlaVo.Invalshoek {

    public class ViewManipulaties {
        #region Vars

        /// <summary>
        /// lijst met actieve views
        /// </summary>
        public List<ActieveViewRecord> ActieveViews;

        /// <summary>
        /// These backing fields only hold the last value read or written. Each getter overwrites
        /// its field from the matching record, or resets it to empty, on every read, so the record
        /// list is the real store.
        /// </summary>
        private string m_ActieveInvalshoek = string.Empty;

        private string m_ActieveSchaalset = string.Empty;

        private string m_ActieveCategorieset = string.Empty;

        private string m_ActieveDisplayset = string.Empty;

        /// <summary>
        /// Only ApplyViewTemplateToActiveView goes through the UI application; the record keys come
        /// from ApplicationDoc instead.
        /// </summary>
        private UIApplication m_uiApp;

        private Document m_appdoc;

        #endregion Vars

        #region Properties

        /// <summary>
        /// Get or set the Revit UI.
        /// </summary>
        public UIApplication UiApplication
            {
            get { return m_uiApp; }
            set { m_uiApp = value; }
            }

        /// <summary>
        /// Get or set the Revit document.
        /// </summary>
        public Document ApplicationDoc
            {
            get { return m_appdoc; }
            set { m_appdoc = value; }
            } // ApplicationDoc

        /// <summary>
        /// Get the Name of the active View
        /// </summary>
        public string ActieveViewNaam
            {
            get
                {
                // The name is fetched once and then cached, so a later change of active view is
                // not seen. Assigning an empty string makes the next read fetch the current view's
                // name again.
                if (string.IsNullOrEmpty(m_ActieveViewNaam) && ApplicationDoc != null) {
                    m_ActieveViewNaam = ApplicationDoc.ActiveView.getViewName();
                    }
                return m_ActieveViewNaam;
                }
            set { m_ActieveViewNaam = value; }
            }

        private string m_ActieveViewNaam = string.Empty;

        /// <summary>
        /// Overrulen actieve View Template
        /// </summary>
        private bool m_loskoppelen = true;

        /// <summary>
        /// Defaults to true. Once the project setting read below answers "JA" in any letter case,
        /// the field is forced to false, and nothing in the getter sets it back. A value assigned
        /// through the setter is overridden again on the next read while that setting stays "JA".
        /// </summary>
        public bool loskoppelen
            {
            get
                {
                if (LanlaVo.Navigator.SOLRADEXProjectUtils.InqInvalshoekSlot(ApplicationDoc).ToUpper() == "JA")
                    m_loskoppelen = false;
                return m_loskoppelen;
                }
            set { m_loskoppelen = value; }
            } // loskoppelen

        /// <summary>
        /// Copies one named field from the record whose project path and view name equal the
        /// current ones. It returns false when the document or list is null, a key is empty or no
        /// record matches. On false, value is left unchanged; the property getters then reset it
        /// themselves.
        /// </summary>
        private bool getActieveViewRecord( string field, ref string value )
            {
            var b = false;
            if (ApplicationDoc != null && ActieveViews != null) {
                var projectname = string.Empty;
                var viewname = string.Empty;
                // An exception while reading the keys is swallowed, leaving them empty, which
                // makes the lookup return false. PathName is also empty for a document that has
                // never been saved, so unsaved projects never match.
                try {
                    projectname = ApplicationDoc.PathName;
                    viewname = ActieveViewNaam;
                    }
                catch (Exception) {
                    }
                if (!string.IsNullOrEmpty(projectname) && !string.IsNullOrEmpty(viewname)) {
                    foreach (var actieveViewRecord in ActieveViews) {
                        // Keys are compared with ordinal, case-sensitive string equality, and the
                        // first matching record wins.
                        if (actieveViewRecord.ActieveProject == projectname && actieveViewRecord.ActieveViewName == viewname) {
                            if (field == "ActieveInvalshoek") {
                                value = actieveViewRecord.ActieveInvalshoek;
                                }
                            if (field == "ActieveSchaalset") {
                                value = actieveViewRecord.ActieveSchaalset;
                                }
                            if (field == "ActieveCategorieset") {
                                value = actieveViewRecord.ActieveCategorieset;
                                }
                            if (field == "ActieveDisplayset") {
                                value = actieveViewRecord.ActieveDisplayset;
                                }
                            if (field == "ActieveSchaduwset") {
                                value = actieveViewRecord.ActieveSchaduwset;
                                }
                            // A field name outside the five known ones still counts as found and
                            // returns true, with value untouched.
                            b = true;
                            break;
                            }
                        }
                    }
                }
            return b;
            } // getActieveViewRecord

        /// <summary>
        /// Writes one named field into the record for the current project path and view name,
        /// creating that record if none matches. It returns true only when the value was stored,
        /// and false when the document is null or a key is empty.
        /// </summary>
        private bool setActieveViewRecord( string field, string value )
            {
            var b = false;
            if (ApplicationDoc != null) {
                var vastgelegd = false;
                // The list is created lazily here, so a first write works even when no list was
                // assigned.
                if (ActieveViews == null)
                    ActieveViews = new List<ActieveViewRecord>();
                var projectname = string.Empty;
                var viewname = string.Empty;
                try {
                    projectname = ApplicationDoc.PathName;
                    viewname = ActieveViewNaam;
                    }
                catch (Exception) {
                    }
                if (!string.IsNullOrEmpty(projectname) && !string.IsNullOrEmpty(viewname)) {
                    foreach (var actieveViewRecord in ActieveViews) {
                        if (actieveViewRecord.ActieveProject == projectname && actieveViewRecord.ActieveViewName == viewname) {
                            if (field == "ActieveInvalshoek") {
                                actieveViewRecord.ActieveInvalshoek = value;
                                }
                            if (field == "ActieveSchaalset") {
                                actieveViewRecord.ActieveSchaalset = value;
                                }
                            if (field == "ActieveCategorieset") {
                                actieveViewRecord.ActieveCategorieset = value;
                                }
                            if (field == "ActieveDisplayset") {
                                actieveViewRecord.ActieveDisplayset = value;
                                }
                            if (field == "ActieveSchaduwset") {
                                actieveViewRecord.ActieveSchaduwset = value;
                                }
                            vastgelegd = true;
                            break;
                            }
                        }
                    // A new record starts with every field empty except the keys and the one field
                    // being written.
                    if (!vastgelegd && ActieveViews != null) {
                        var nieuwRecord = new ActieveViewRecord();
                        nieuwRecord.ActieveProject = projectname;
                        nieuwRecord.ActieveViewName = viewname;
                        if (field == "ActieveInvalshoek") {
                            nieuwRecord.ActieveInvalshoek = value;
                            }
                        if (field == "ActieveSchaalset") {
                            nieuwRecord.ActieveSchaalset = value;
                            }
                        if (field == "ActieveCategorieset") {
                            nieuwRecord.ActieveCategorieset = value;
                            }
                        if (field == "ActieveDisplayset") {
                            nieuwRecord.ActieveDisplayset = value;
                            }
                        if (field == "ActieveSchaduwset") {
                            nieuwRecord.ActieveSchaduwset = value;
                            }
                        ActieveViews.Add(nieuwRecord);
                        vastgelegd = true;
                        }
                    }
                if (vastgelegd)
                    b = true;
                }
            return b;
            } // setActieveViewRecord

        /// <summary>
        /// Get or set the Active View Template Name for this View
        /// </summary>
        public string ActieveInvalshoek
            {
            // The backing field is passed by ref, so a matching record overwrites it directly;
            // without a match it becomes empty rather than keeping an older value.
            get {
                if (!getActieveViewRecord("ActieveInvalshoek", ref m_ActieveInvalshoek))
                    m_ActieveInvalshoek = string.Empty;
                return m_ActieveInvalshoek;
                }
            set {
                // The backing field is assigned even when setActieveViewRecord stored nothing.
                // Because the getter resets it on a failed lookup, such a value is not returned by
                // the next read.
                setActieveViewRecord("ActieveInvalshoek", value);
                m_ActieveInvalshoek = value;
                }
            } // ActieveInvalshoek

        /// <summary>
        /// Get or set the Active View Template Name for this View
        /// </summary>
        public string ActieveSchaalset
            {
            get {
                if (!getActieveViewRecord("ActieveSchaalset", ref m_ActieveSchaalset))
                    m_ActieveSchaalset = string.Empty;
                return m_ActieveSchaalset;
                }
            set {
                setActieveViewRecord("ActieveSchaalset", value);
                m_ActieveSchaalset = value;
                }
            } // ActieveSchaalset

        /// <summary>
        /// Get or set the Active View Template Name for this View
        /// </summary>
        public string ActieveCategorieset
            {
            get {
                if (!getActieveViewRecord("ActieveCategorieset", ref m_ActieveCategorieset))
                    m_ActieveCategorieset = string.Empty;
                // Turns a null taken from a record into an empty string, so callers of this
                // property never see null.
                if (string.IsNullOrEmpty(m_ActieveCategorieset))
                    m_ActieveCategorieset = string.Empty;
                return m_ActieveCategorieset;
                }
            set {
                setActieveViewRecord("ActieveCategorieset", value);
                m_ActieveCategorieset = value;
                }
            } // ActieveCategorieset

        /// <summary>
        /// Get or set the Active View Template Name for this View
        /// </summary>
        public string ActieveDisplayset
            {
            get {
                if (!getActieveViewRecord("ActieveDisplayset", ref m_ActieveDisplayset))
                    m_ActieveDisplayset = string.Empty;
                return m_ActieveDisplayset;
                }
            set {
                setActieveViewRecord("ActieveDisplayset", value);
                m_ActieveDisplayset = value;
                }
            } // ActieveDisplayset

        /// <summary>
        /// No initializer, so this stays null until the getter runs; the getter then yields empty
        /// or the record's value.
        /// </summary>
        private string m_ActieveSchaduwset;

        /// <summary>
        /// Get or set the Active View Template Name for this View
        /// </summary>
        public string ActieveSchaduwset
            {
            get {
                if (!getActieveViewRecord("ActieveSchaduwset", ref m_ActieveSchaduwset))
                    m_ActieveSchaduwset = string.Empty;
                return m_ActieveSchaduwset;
                }
            set {
                setActieveViewRecord("ActieveSchaduwset", value);
                m_ActieveSchaduwset = value;
                }
            } // ActieveSchaduwset

        #endregion Properties

        /// <summary>
        /// Plain holder for one project path and view name pair and its five template names. Every
        /// field starts as an empty string, but the setters accept null.
        /// </summary>
        public class ActieveViewRecord {
            private string m_ActieveProject = string.Empty;
            private string m_ActieveViewName = string.Empty;
            private string m_ActieveInvalshoek = string.Empty;
            private string m_ActieveSchaalset = string.Empty;
            private string m_ActieveCategorieset = string.Empty;
            private string m_ActieveDisplayset = string.Empty;
            private string m_ActieveSchaduwset = string.Empty;
            public string ActieveProject
                {
                get { return m_ActieveProject; }
                set { m_ActieveProject = value; }
                }

            public string ActieveViewName
                {
                get { return m_ActieveViewName; }
                set { m_ActieveViewName = value; }
                }

            public string ActieveInvalshoek
                {
                get { return m_ActieveInvalshoek; }
                set { m_ActieveInvalshoek = value; }
                }

            public string ActieveSchaalset
                {
                get { return m_ActieveSchaalset; }
                set { m_ActieveSchaalset = value; }
                }

            public string ActieveCategorieset
                {
                get { return m_ActieveCategorieset; }
                set { m_ActieveCategorieset = value; }
                }

            public string ActieveDisplayset
                {
                get { return m_ActieveDisplayset; }
                set { m_ActieveDisplayset = value; }
                }

            public string ActieveSchaduwset
                {
                get { return m_ActieveSchaduwset; }
                set { m_ActieveSchaduwset = value; }
                }
            } // ActieveViewRecord

        #region ViewSetTypes
        /// <summary>
        /// Each non-None kind corresponds to one letter after the leading '#' of a template name,
        /// as read by GetViewSetType.
        /// </summary>
        public enum ViewSetTypes
            {
            None = 0,
            Invalshoek,
            Schaalset,
            Categorieset,
            Displayset,
            Schaduwset
            }

        /// <summary>
        /// Classifies a template name by its second character, which is only checked when the name
        /// starts with '#' and is longer than three characters. For example "#C Wanden" gives
        /// Categorieset, "#X Wanden" gives None, and "#C" is too short and gives None. templateName
        /// must not be null.
        /// </summary>
        public static ViewSetTypes GetViewSetType( string templateName )
            {
            var vt = ViewSetTypes.None;
            var s = templateName;
            // IndexOf(x) == 1 holds exactly when the character at index 1 is x, since index 0 is
            // already '#'.
            if (s.IndexOf("#") == 0 && s.Length > 3) {
                if (s.IndexOf("C") == 1) {
                    vt = ViewSetTypes.Categorieset;
                    }
                else if (s.IndexOf("D") == 1) {
                    vt = ViewSetTypes.Displayset;
                    }
                else if (s.IndexOf("I") == 1) {
                    vt = ViewSetTypes.Invalshoek;
                    }
                else if (s.IndexOf("S") == 1) {
                    vt = ViewSetTypes.Schaalset;
                    }
                else if (s.IndexOf("L") == 1) {
                    vt = ViewSetTypes.Schaduwset;
                    }
                }
            return vt;
            } // GetViewSetType

        /// <summary>
        /// Returns the stored name for the given kind in the current view, or an empty string for
        /// None.
        /// </summary>
        public string InqViewTemplateName( ViewSetTypes vstt )
            {
            var active_vtname = string.Empty;
            switch (vstt) {
                case ViewSetTypes.Invalshoek:
                    active_vtname = ActieveInvalshoek;
                    break;
                case ViewSetTypes.Schaalset:
                    active_vtname = ActieveSchaalset;
                    break;
                case ViewSetTypes.Categorieset:
                    active_vtname = ActieveCategorieset;
                    break;
                case ViewSetTypes.Displayset:
                    active_vtname = ActieveDisplayset;
                    break;
                case ViewSetTypes.Schaduwset:
                    active_vtname = ActieveSchaduwset;
                    break;
                }
            
            return active_vtname;
            } // InqViewTemplateName

        /// <summary>
        /// Stores the name under the kind its prefix selects, overwriting any earlier name of that
        /// kind for this view. Names without a recognised prefix return Failed and change nothing.
        /// </summary>
        public Result RegistreerActieveViewTemplate( string viewtemplatename )
            {
            var retVal = Result.Failed;
            switch (GetViewSetType(viewtemplatename)) {
                case ViewSetTypes.Invalshoek:
                    ActieveInvalshoek = viewtemplatename;
                    break;
                case ViewSetTypes.Schaalset:
                    ActieveSchaalset = viewtemplatename;
                    break;
                case ViewSetTypes.Categorieset:
                    ActieveCategorieset = viewtemplatename;
                    break;
                case ViewSetTypes.Displayset:
                    ActieveDisplayset = viewtemplatename;
                    break;
                case ViewSetTypes.Schaduwset:
                    ActieveSchaduwset = viewtemplatename;
                    break;
                default:
                    return retVal;
                }
            // Succeeded only means the name was classified; whether setActieveViewRecord actually
            // stored it is not checked.
            retVal = Result.Succeeded;
            return retVal;
            } // RegistreerActieveViewTemplate

        /// <summary>
        /// Pas het viewtemplate met naam 'MyViewTemplate' toe op de actieve view
        /// </summary>
        public void ApplyViewTemplateToActiveView()
            {
            // Works on the active UI document rather than ApplicationDoc. First() throws
            // InvalidOperationException when no template named "MyViewTemplate" exists.
            var doc = UiApplication.ActiveUIDocument.Document;

            // Zoek het viewtemplate 'MyViewTemplate'

            var viewTemplate = (from v in new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
                                where v.IsTemplate
                                && v.Name == "MyViewTemplate"
                                select v).First();

            // Pas het viewtemplate toe op de actieve View
            using (Autodesk.Revit.DB.Transaction transaction
                              = new Autodesk.Revit.DB.Transaction(doc, "SOLRADEX: Activeer Viewtemplate")) {
                // Changing a view's template modifies the document, so it must happen inside a
                // started transaction.
                transaction.Start();
                doc.ActiveView.ViewTemplateId = viewTemplate.Id;

                transaction.Commit();
                }
            } // ApplyViewTemplateToActiveView

        /// <summary>
        /// Zoek (Exact = true) een view (of evt (Exact = false) viewtemplate) met de gegeven naam
        /// </summary>
        /// <param name="doc">current ApplicationDoc</param>
        /// <param name="templateName">gezochte templatenaam</param>
        /// <param name="exact">geef exact for zoekopdracht boerst niet-exact </param>
        /// <returns></returns>
        public static View ViewsTemplate( Document doc, string templateName, bool exact = true )
            {
            // Returns the first view template whose name fits, or null when none does; ordinary
            // views never qualify.
            View refView = null;
            IEnumerable<View> viewfilter = null;
            // An exact search needs full equality. A non-exact search accepts any template whose
            // name contains the text, so "Wanden" would match "#C Wanden 1:100".
            if (exact) {
                viewfilter = from v in new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
                             where v.Name.Equals(templateName)
                             && v.IsTemplate
                             select v;
                }
            else {
                viewfilter = from v in new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
                             where v.Name.Contains(templateName)
                             && v.IsTemplate
                             select v;
                }
            // When several templates fit, the first in collector order is returned, so a short
            // non-exact search text can pick an unexpected template.
            if (viewfilter != null && viewfilter.Count() > 0) {
                refView = viewfilter.FirstOrDefault();
                var id = refView.Id;
                if (!refView.IsTemplate)
                    refView = null;
                }
            return refView;
            } // ViewsTemplate

        /// <summary>
        /// Apply a View Template on a View
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view"></param>
        /// <param name="ActiveViewTemplateName"></param>
        /// <param name="loskoppelen"></param>
        /// <returns></returns>
        public static Result ApplyViewTemplateToView( Document doc, View view, string ActiveViewTemplateName, bool loskoppelen )
            {
            // Missing input fails at once, before any lookup or transaction.
            if (doc == null || view == null || string.IsNullOrEmpty(ActiveViewTemplateName)) {
                return Result.Failed;
                }
            try {
                // Tries an exact name match first.
                var viewTemplate = ViewsTemplate(doc, ActiveViewTemplateName);
                View viewTmplt = null;
                if (viewTemplate == null) {
                    var templateNaam = ActiveViewTemplateName;
                    // Fallback for prefixed names: the first three characters are dropped and the
                    // rest is searched as a substring. For example "#C Wanden" becomes "Wanden".
                    if (templateNaam.IndexOf("#") == 0 && templateNaam.Length > 3) {
                        templateNaam = templateNaam.Remove(0, 3);
                        viewTemplate = ViewsTemplate(doc, templateNaam, false);
                        }
                    }

                if (viewTemplate != null) {
                    // The group collects the several transactions below, so the whole sequence can
                    // be merged by Assimilate at the end.
                    using (var transGrp = new DB.TransactionGroup(doc)) {
                        transGrp.Start("SOLRADEX: Zet viewtemplate");
                        using (var transaction = new DB.Transaction(doc, "SOLRADEX: Zet viewtemplate")) {
                            // When detaching, the found template is assigned first, so it is
                            // applied to the view before the shadow step and before the detach at
                            // the end.
                            if (loskoppelen) {
                                transaction.Start();
                                view.ViewTemplateId = viewTemplate.Id;
                                transaction.Commit();
                                }

                            // Names starting with "#L" skip the shadow step entirely.
                            if (ActiveViewTemplateName.IndexOf("#L") != 0) {
                                // Elevation and 3D views get the shadow-on template, but only when
                                // that static name is set and the template is found.
                                if ((view.ViewType == DB.ViewType.Elevation || view.ViewType == DB.ViewType.ThreeD) && SchaduwAanViewTemplateName != "") {
                                    viewTmplt = ViewsTemplate(doc, SchaduwAanViewTemplateName);
                                    if (viewTmplt != null) {
                                        transaction.Start();
                                        view.ViewTemplateId = viewTmplt.Id;
                                        transaction.Commit();
                                        }
                                    }
                                else {
                                    // Reached by every other view type, and also by elevation or
                                    // 3D views when no shadow-on name is set. Those views then get
                                    // the shadow-off template if that name is set and found.
                                    if (SchaduwUitViewTemplateName != "") {
                                        viewTmplt = ViewsTemplate(doc, SchaduwUitViewTemplateName);
                                        if (viewTmplt != null) {
                                            transaction.Start();
                                            view.ViewTemplateId = viewTmplt.Id;
                                            transaction.Commit();
                                            }
                                        }
                                    }
                                }

                            // When not detaching, the found template is assigned last, so it
                            // replaces any shadow template and stays on the view.
                            if (!loskoppelen) {
                                transaction.Start();
                                view.ViewTemplateId = viewTemplate.Id;
                                transaction.Commit();
                                }

                            // ElementId(-1) is Revit's invalid element id. Assigning it leaves the
                            // view with no template after the earlier assignments.
                            if (loskoppelen) {
                                transaction.Start();
                                var invalid = -1;
                                view.ViewTemplateId = new ElementId(invalid);
                                transaction.Commit();
                                }

                            } // using (DB.Transaction

                        // Commits the Transaction Group.

                        var trStatus = transGrp.Assimilate();
                        // Assimilate merges the group's transactions into one. The result is
                        // Succeeded only when that merge reports Committed.
                        if (trStatus == TransactionStatus.Committed)
                            return Result.Succeeded;
                        return Result.Failed;
                        } // using (DB.TransactionGroup
                    } // if (viewTemplate != null

                } // try

            catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                    // Instead of writing a message, just store the Result for this case
                    return Result.Cancelled;
                    }
                catch (Exception e) {
                    var s = e.Message;
                    // Handle something is wrong
                    return Result.Failed;
                    }
                // Reached when neither the exact nor the fallback lookup found a template.
                return Result.Failed;
            } // ApplyViewTemplateToView

        /// <summary>
        /// Names of the shadow templates used by ApplyViewTemplateToView. They start empty, which
        /// skips that step, and they are static, so one value holds for every instance and caller.
        /// </summary>
        public static string SchaduwAanViewTemplateName = string.Empty;

        public static string SchaduwUitViewTemplateName = string.Empty;

        /// <summary>
        /// Numbered from None = 0 upward. ApplyViewTemplateToView tests Revit's own DB.ViewType,
        /// not this enum.
        /// </summary>
        public enum ViewTypes
            {
            None = 0,
            System,
            FloorPlan,
            CeilingPlan,
            AreaPlan,
            Elevation,
            Section,
            ThreeD,
            Detail
            }
        #endregion ViewSetTypes
        } // class ViewManipulaties
    } // namespace LanlaVo.Invalshoek
