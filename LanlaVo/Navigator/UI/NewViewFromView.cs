/*
 * Runs a modal dialog for switching views in a Revit document, offering three choices: open an
 * existing view from one tree, duplicate from a view listed in a second tree, or make a new one.
 * The caller sets UiApplication, ZoekFaseId and ZoekFase, then calls FillTreeviewFaseKeuzeViews
 * and FillTreeviewAlleViews. These cache the filtered views, sorted by title, and build trees that
 * mirror the project browser's folders. ActieKnop records the chosen action and drives the button
 * layout. Tree selections fill ViewTitle, which GekozenView resolves back to a View while storing
 * ViewName and ViewId. The Activating flag silences the layout and selection handlers while trees
 * are being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using Form = System.Windows.Forms.Form;
using View = Autodesk.Revit.DB.View;

namespace LanlaVo.Navigator.UI
{
    public partial class NewViewFromView : Form
    {
        #region Private members

        /// <summary>
        /// Default view type word that the NaamViewType setter substitutes into the duplicate
        /// button text and the caption.
        /// </summary>
        private string m_NaamViewType = "snede";
        private UIApplication m_uiApp;
        private string m_ViewName;
        private string m_ViewTitle;        
        private string m_ZoekViewName;
        private ElementId m_ZoekFaseId;
        private string m_ZoekFase;
        /// <summary>
        /// Set by GekozenView once a view matches, and also used there as a second match key
        /// besides the title.
        /// </summary>
        private ElementId m_ViewId;
        private int m_Count;
        /// <summary>
        /// True while a tree is being filled; VerplaatsKnoppen and the tree handlers then do
        /// nothing, so node changes made by the fill methods are not taken as user choices.
        /// </summary>
        private bool Activating = false;
        /// <summary>
        /// Views behind treeView1, searched by GekozenView when ActieKnop is 0; view node tags hold
        /// indexes into the list built in the same pass.
        /// </summary>
        private List<View> m_views_fase;
        /// <summary>
        /// Views behind treeView2, searched by GekozenView when ActieKnop is 1; view node tags are
        /// indexes into this list.
        /// </summary>
        private List<View> m_views_all;

        /// <summary>
        /// Chosen action: 0 opens an existing view from treeView1, 1 duplicates from a view in
        /// treeView2, 2 is the make-new choice. It starts at 0.
        /// </summary>
        private int m_ActieKnop;

        #endregion

        #region Constructor NewViewNr
        /// <summary>
        /// Form met twee opties, ZoekView
        /// </summary>
        public NewViewFromView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the controls exist; with ActieKnop still 0 it
            // stacks the lower buttons under treeView1.
            VerplaatsKnoppen();
        }
        #endregion

        #region Extra methods NewViewFromVIew

        /// <summary>
        /// Plaats/verplaats knoppen op basis van gekozen knop
        /// </summary>
        private void VerplaatsKnoppen()
        {
            if (!Activating)
            {
                // Stacks controls 6 pixels apart; with the designer sizes, treeView1 at top 79
                // with height 251 puts btnDupliceerView at 79 + 251 + 6 = 336 and
                // btnPlaatsMarkering at 336 + 34 + 6 = 376.
                if (this.ActieKnop == 0)
                {
                    this.btnDupliceerView.Top = this.treeView1.Top + this.treeView1.Height + 6;
                    this.btnPlaatsMarkering.Top = this.btnDupliceerView.Top + this.btnDupliceerView.Height + 6;
                    this.treeView1.Visible = true;
                    this.treeView2.Visible = false;
                }
                else
                if (this.ActieKnop == 1)
                {
                    // Moves the duplicate button up under the open button (39 + 34 + 6 = 79) and
                    // places treeView2 at 119 with treeView1's height of 251. btnPlaatsMarkering
                    // then lands at 119 + 251 + 6 = 376. Any other ActieKnop value, such as 2,
                    // leaves the layout as it is.
                    this.btnDupliceerView.Top = this.btnOpenBestaandeView.Top + this.btnOpenBestaandeView.Height + 6;
                    this.treeView2.Top = this.btnDupliceerView.Top + this.btnDupliceerView.Height + 6;
                    this.treeView2.Height = this.treeView1.Height;
                    this.btnPlaatsMarkering.Top = this.treeView2.Top + this.treeView2.Height + 6;
                    this.treeView1.Visible = false;
                    this.treeView2.Visible = true;
                }
            }
        }
        #endregion

        #region Form properties NewViewFromView
        /// <summary>
        /// UiApplication properties NewView
        /// </summary>
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set { m_uiApp = value; }
        }

        public int ActieKnop
        {
            get { return m_ActieKnop; }
            set 
            { 
                // Setting a new value only re-lays out the form. Setting the value it already has
                // while OK is enabled acts as confirmation: it runs the OK handler to resolve the
                // chosen view and sets DialogResult to OK, which closes a modal dialog. Pressing
                // the active action's button again with a view selected therefore confirms.
                bool veranderd = (m_ActieKnop != value);
                m_ActieKnop = value; 
                if (veranderd)
                {
                    VerplaatsKnoppen();
                }
                else
                if (this.btnOk != null && this.btnOk.Enabled)
                {
                    btnOk_Click(null, EventArgs.Empty);
                    DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// Naam van het viewtype
        /// </summary>
        public string NaamViewType
        {
            get { return m_NaamViewType; }
            set 
            { 
                m_NaamViewType = value; 
                label1.Text = "U wisselt van view. Wat wilt u doen?";
                // Replaces the lowercase word "view" in the button text, so "➔ Dupliceer view
                // van..." becomes "➔ Dupliceer snede van..." for the default "snede".
                string btn = btnDupliceerView.Text;
                btn = btn.Replace("view", m_NaamViewType);
                btnDupliceerView.Text = btn;
                string ttl = string.Empty;
                // The caption gets "View" replaced and " in fase: " plus ZoekFase appended to its
                // current text, so ZoekFase has to be set before this property.
                ttl = this.Text;
                ttl = ttl.Replace("View", m_NaamViewType);
                ttl = ttl + " in fase: " + this.ZoekFase;
                this.Text = ttl;
            }
        }

        /// <summary>
        /// Naam van de gezochte view
        /// </summary>
        public string ZoekViewName
        {
            get { return m_ZoekViewName; }
            set { m_ZoekViewName = value; }
        }

        /// <summary>
        /// Id van de fase waarin gezocht wordt
        /// </summary>
        public ElementId ZoekFaseId
        {
            get { return m_ZoekFaseId; }
            set { m_ZoekFaseId = value; }
        }

        /// <summary>
        /// Naam van de fase waarin gezocht wordt
        /// </summary>
        public string ZoekFase
        {
            get { return m_ZoekFase; }
            set { m_ZoekFase = value; }
        }

        /// <summary>
        /// Name van de aangemaakte view
        /// </summary>
        public string ViewName
        {
            get { return m_ViewName; }
            set 
            {
                m_ViewName = value;
                // Cuts everything from the first " - (" on, so "Snede A - (2)" becomes "Snede A";
                // a match at position 0 is kept. The value has to be non-null because IndexOf is
                // called on it.
                int pos = m_ViewName.IndexOf(" - (");
                if (pos > 0)
                {
                    m_ViewName = m_ViewName.Remove(pos);
                }
            }
        }

        /// <summary>
        /// Titel van de view die geselecteerd is
        /// </summary>
        public string ViewTitle
        {
            get { return m_ViewTitle; }
            set { m_ViewTitle = value; }
        }

        /// <summary>
        /// ElementId van de view die geselecteerd is
        /// </summary>
        public ElementId ViewId
        {
            get { return m_ViewId; }
            set { m_ViewId = value; }
        }

        /// <summary>
        /// Gekozen view-fase
        /// </summary>
        public View GekozenView
        {
            get
            {
                View view = null;
                // Returns null when no title is selected, when ActieKnop is 2, or when nothing in
                // the chosen list matches.
                if (!string.IsNullOrEmpty(ViewTitle))
                {
                    List<View> viewFase = null;
                    // The list searched follows the current action, so ViewTitle has to come from
                    // the tree that belongs to ActieKnop.
                    if (ActieKnop == 0)
                    {
                        viewFase = m_views_fase;
                    }
                    if (ActieKnop == 1)
                    {
                        viewFase = m_views_all;
                    }
                    if (viewFase != null)
                    {
                        foreach (View vw in viewFase)
                        {
                            // Matches on the title shown in the tree or on an already stored
                            // ViewId, and the first match in title order wins; it then stores that
                            // view's name and id for the caller.
                            if (ViewTitle == vw.Title || ViewId == vw.Id)
                            {
                                view = vw;
                                ViewName = vw.getViewName();
                                ViewId = vw.Id;
                                break;
                            }
                        }
                    }
                    else
                    {
                        view = null;
                    }
                }

                return view;
            }
        }
        #endregion

        #region Extra Method KiesView

        /// <summary>
        /// Geselecteerde Views, default de huidige view
        /// </summary>
        public int Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }
        /// <summary>
        /// Haal de map-items op voor een view
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static IList<FolderItemInfo> GetViewOrganisationFolderItems(Document doc, View view)
        {
            // Returns null when doc or view is null. Otherwise it returns the view's folder
            // entries under the browser organization currently used for views, which the fill
            // methods turn into nested tree nodes.
            IList<FolderItemInfo> folderItems = null;
            if (doc != null && view != null)
            {
                BrowserOrganization browserOrg = BrowserOrganization.GetCurrentBrowserOrganizationForViews(doc);
                folderItems = browserOrg.GetFolderItems(view.Id);
            }
            return folderItems;
        }

        /// <summary>
        /// Vuldt de viewTypes met alle mogelijke viewTypes
        /// </summary>
        /// <param name="viewTypes"></param>
        /// <returns></returns>
        private bool getAllViewTypes(ref List<string> viewTypes)
        {
            // Appends the eight accepted view type names as ViewType enum strings, which
            // ViewTypeOk compares against; the result is false only for a null list.
            if (viewTypes != null)
            {
                viewTypes.Add(ViewType.FloorPlan.ToString());
                viewTypes.Add(ViewType.EngineeringPlan.ToString());
                viewTypes.Add(ViewType.CeilingPlan.ToString());
                viewTypes.Add(ViewType.AreaPlan.ToString());
                viewTypes.Add(ViewType.Elevation.ToString());
                viewTypes.Add(ViewType.Section.ToString());
                viewTypes.Add(ViewType.Detail.ToString());
                viewTypes.Add(ViewType.ThreeD.ToString());
            }
            if (viewTypes != null && viewTypes.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vuldt de TreeView met een collectie van Views volgens het GekozenView
        /// </summary>
        /// <param name="views"></param>
        /// <param name="viewTypes"></param>
        public void FillTreeviewFaseKeuzeViews(FilteredElementCollector views, List<string> viewTypes)
        {
            if (this.UiApplication != null)
            {
                TreeView treeView = null;
                TreeNode commonNode = null;
                Activating = true;
                try
                {
                    // ZoekFaseId decides the passes. With a phase, pass 1 collects views for that
                    // phase and pass 2 collects with a null phase. Without a phase, only pass 2
                    // runs.
                    ElementId faseId = this.ZoekFaseId;
                    Document doc = this.UiApplication.ActiveUIDocument.Document;

                    if (viewTypes == null)
                    {
                        viewTypes = new List<string>();
                        getAllViewTypes(ref viewTypes);
                    }
                    int count = 1;
                    if (faseId == null)
                    {
                        count = 2;
                    }
                    for (int i = count; i < 3; i++)
                    {
                        if (i == 2)
                        {
                            faseId = null;
                        }
                        // A caller-supplied collector is used only on the first pass; pass 2
                        // always collects again.
                        if (views == null || i == 2)
                        {
                            views = ViewCommon.ViewsCollectorInPhase(doc, faseId);
                        }
                        if (views != null)
                        {
                            // Rebuilt on every pass, so after two passes the field holds only the
                            // second pass's list, and view node tags restart at 0 in each pass.
                            m_views_fase = new List<View>();
                            foreach (View ele in views.Cast<View>().OrderBy(view => view.Title))
                            {
                                // Skips null elements, templates and the project browser itself
                                // before the view type filter is applied.
                                bool viewTypeOk = (ele != null && !ele.IsTemplate && ele.ViewType != ViewType.ProjectBrowser);
                                if (viewTypeOk)
                                {
                                    viewTypeOk = ViewTypeOk((View)ele, viewTypes);
                                }
                                if (viewTypeOk)
                                {
                                    m_views_fase.Add((View)ele);
                                }
                            }
                        }
                        if (treeView == null)
                        {
                            treeView = this.treeView1;
                        }
                        // The tree is cleared only before the first pass that runs, so pass 2 adds
                        // to what pass 1 built.
                        if (i == count)
                        {
                            treeView.Nodes.Clear();
                        }
                        int snedenr = 0;
                        if (m_views_fase != null && m_views_fase.Count() > 0)
                        {
                            foreach (View view in m_views_fase)
                            {
                                bool togeve = view != null && snedenr < m_views_fase.Count();
                                // On pass 2, views whose phase parameter equals ZoekFaseId are
                                // skipped, because pass 1 already listed that phase; views whose
                                // phase parameter has no value stay in.
                                if (togeve && i == 2)
                                {
                                    BuiltInParameter builtInParameter = BuiltInParameter.VIEW_PHASE;
                                    Parameter param1 = view.get_Parameter(builtInParameter);
                                    if (param1.HasValue)
                                    {
                                        if (param1.AsElementId() == this.ZoekFaseId)
                                        {
                                            togeve = false;
                                        }
                                    }
                                }
                                if (togeve)
                                {
                                    bool treeHasChildren = false;
                                    TreeNode node1 = null;
                                    // Walks the view's folder entries level by level. At each
                                    // level it reuses an existing node with the same text and
                                    // "submap-" tag, or adds a new one, and then descends into it.
                                    // The "submap-" prefix is how the selection handlers tell
                                    // folder nodes from view nodes.
                                    IList<FolderItemInfo> items = GetViewOrganisationFolderItems(doc, view);
                                    string naam = string.Empty;
                                    string tag = string.Empty;
                                    if (items.Count() > 0)
                                    {
                                        foreach (FolderItemInfo folderItem in items)
                                        {
                                            TreeNode node = new TreeNode();
                                            naam = folderItem.Name;
                                            node.Text = naam;
                                            tag = "submap-" + naam;
                                            node.Tag = tag;
                                            if (node1 != null)
                                            {
                                                if (node1.Nodes.Cast<TreeNode>().Any(item => item.Text.ToString() == naam && item.Tag != null && item.Tag.ToString() == tag)) //if node exists
                                                {
                                                    foreach (TreeNode subnode in node1.Nodes)
                                                    {
                                                        if (subnode.Text.ToString() == naam)
                                                        {
                                                            node = subnode;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // commonNode remembers the parent of the first
                                                    // folder node added below another folder; only that
                                                    // branch is expanded after filling.
                                                    if (commonNode == null)
                                                    {
                                                        commonNode = node1;
                                                    }
                                                    node1.Nodes.Add(node);
                                                }
                                            }
                                            else
                                            {
                                                if (treeView.Nodes.Cast<TreeNode>().Any(item => item.Text.ToString() == naam && item.Tag != null && item.Tag.ToString() == tag)) //if node exists
                                                {
                                                    foreach (TreeNode subnode in treeView.Nodes)
                                                    {
                                                        if (subnode.Text.ToString() == naam)
                                                        {
                                                            node = subnode;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // When the first new folder sits at the root, that
                                                    // folder itself becomes the branch to expand.
                                                    if (commonNode == null)
                                                    {
                                                        commonNode = node;
                                                    }
                                                    treeView.Nodes.Add(node);
                                                }
                                            }
                                            node1 = node;
                                            if (node1 != null)
                                            {
                                                treeHasChildren = true;
                                            }
                                        }
                                    }
                                    //Names
                                    naam = view.Title;
                                    // The view node's tag is its index in m_views_fase, so the tag
                                    // never starts with "submap-". The node goes under the deepest
                                    // folder, or at the root when the view has no folder entries.
                                    TreeNode childNode = new TreeNode();
                                    childNode.Text = naam;
                                    childNode.Tag = snedenr;
                                    childNode.ToolTipText = view.Title;
                                    if (!treeHasChildren || node1 == null)
                                    {
                                        treeView.Nodes.Add(childNode);
                                    }
                                    else
                                    {
                                        node1.Nodes.Add(childNode);
                                    }
                                }
                                snedenr++;
                            }
                        }
                    }
                    // Expands only the branch recorded in commonNode, not the whole tree.
                    if (treeView != null && commonNode != null)
                    {
                        commonNode.ExpandAll();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends the fill silently with whatever nodes were added so far;
                    // Activating is still reset below.
                    string message = ex.Message;
                }
                Activating = false;
                // With no views to open, the open choice is disabled and the form switches to the
                // duplicate choice, which re-lays out because Activating is already false.
                if (treeView != null && treeView.Nodes.Count <= 0)
                {
                    this.btnOpenBestaandeView.Enabled = false;
                    this.ActieKnop = 1;
                }
            }
        }

        /// <summary>
        /// Vuldt de TreeView met een collectie van Views
        /// </summary>
        /// <param name="views"></param>
        /// <param name="viewTypes"></param>
        public void FillTreeviewAlleViews(FilteredElementCollector views, List<string> viewTypes)
        {
            if (this.UiApplication != null)
            {
                TreeView treeView = null;
                Activating = true;
                try
                {
                    Document doc = this.UiApplication.ActiveUIDocument.Document;

                    if (viewTypes == null)
                    {
                        viewTypes = new List<string>();
                        getAllViewTypes(ref viewTypes);
                    }
                    if (views == null)
                    {
                        // Without a caller-supplied collector, views are collected with a null
                        // phase.
                        views = ViewCommon.ViewsCollectorInPhase(doc, null);
                    }
                    if (views != null)
                    {
                        m_views_all = new List<View>();
                        foreach (View ele in views.Cast<View>().OrderBy(view => view.Title))
                        {
                            bool viewTypeOk = (ele != null && !ele.IsTemplate && ele.ViewType != ViewType.ProjectBrowser);
                            if (viewTypeOk)
                            {
                                viewTypeOk = ViewTypeOk((View)ele, viewTypes);
                            }
                            if (viewTypeOk)
                            {
                                m_views_all.Add((View)ele);
                            }
                        }
                    }
                    if (treeView == null)
                    {
                        treeView = this.treeView2;
                    }
                    // treeView2 is always cleared and built in one pass.
                    treeView.Nodes.Clear();
                    int snedenr = 0;
                    if (m_views_all != null)
                    {
                        foreach (View view in m_views_all)
                        {
                            if (view != null && snedenr < m_views_all.Count())
                            {
                                bool treeHasChildren = false;
                                TreeNode node1 = null;
                                // Builds the same folder hierarchy as FillTreeviewFaseKeuzeViews
                                // without tracking a branch to expand, because the whole tree is
                                // expanded afterwards.
                                IList<FolderItemInfo> items = GetViewOrganisationFolderItems(doc, view);
                                string naam = string.Empty;
                                string tag = string.Empty;
                                if (items.Count() > 0)
                                {
                                    foreach (FolderItemInfo folderItem in items)
                                    {
                                        TreeNode node = new TreeNode();
                                        naam = folderItem.Name;
                                        node.Text = naam;
                                        tag = "submap-" + naam;
                                        node.Tag = tag;
                                        if (node1 != null)
                                        {
                                            if (node1.Nodes.Cast<TreeNode>().Any(item => item.Text.ToString() == naam && item.Tag != null && item.Tag.ToString() == tag)) //if node exists
                                            {
                                                foreach (TreeNode subnode in node1.Nodes)
                                                {
                                                    if (subnode.Text.ToString() == naam)
                                                    {
                                                        node = subnode;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                node1.Nodes.Add(node);
                                            }
                                        }
                                        else
                                        {
                                            if (treeView.Nodes.Cast<TreeNode>().Any(item => item.Text.ToString() == naam && item.Tag != null && item.Tag.ToString() == tag)) //if node exists
                                            {
                                                foreach (TreeNode subnode in treeView.Nodes)
                                                {
                                                    if (subnode.Text.ToString() == naam)
                                                    {
                                                        node = subnode;
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                treeView.Nodes.Add(node);
                                            }

                                        }
                                        node1 = node;
                                        if (node1 != null)
                                        {
                                            treeHasChildren = true;
                                        }
                                    }
                                }
                                //Names
                                naam = view.Title;
                                TreeNode childNode = new TreeNode();
                                childNode.Text = naam;
                                childNode.Tag = snedenr;
                                childNode.ToolTipText = view.Title;
                                if (!treeHasChildren || node1 == null)
                                {
                                    treeView.Nodes.Add(childNode);
                                }
                                else
                                {
                                    node1.Nodes.Add(childNode);
                                }
                            }
                            snedenr++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are swallowed; the partly filled tree is still expanded and
                    // Activating is reset.
                    string message = ex.Message;
                }

                if (treeView != null)
                {
                    treeView.ExpandAll();
                }
                Activating = false;
                // With nothing to duplicate, the duplicate choice is disabled. The checks below
                // read the open button's state, so FillTreeviewFaseKeuzeViews has to run first.
                if (treeView != null && treeView.Nodes.Count <= 0)
                {
                    this.btnDupliceerView.Enabled = false;
                    // When opening was also disabled, the phase filter is dropped and treeView1 is
                    // refilled under ActieKnop 0 in a single pass with a null phase. If that still
                    // yields nothing, the refill disables the open button again and the form falls
                    // back to ActieKnop 2, the make-new choice.
                    if (!this.btnOpenBestaandeView.Enabled)
                    {
                        this.ZoekFaseId = null;
                        this.ActieKnop = 0;
                        FillTreeviewFaseKeuzeViews(null, null);
                    }
                    if (!this.btnOpenBestaandeView.Enabled && !this.btnDupliceerView.Enabled)
                    {
                        this.ActieKnop = 2;
                    }
                }
            }
        }

        private bool ViewTypeOk(View view, List<string> viewTypes)
        {
            // A null or empty type list accepts every view; otherwise the view's ViewType name has
            // to equal one of the strings, such as "Section" for ViewType.Section.
            ViewType vt = view.ViewType;
            bool toge = true;
            if (viewTypes != null && viewTypes.Count > 0)
            {
                toge = false;
                foreach (string vts in viewTypes)
                {
                    if (vts == vt.ToString())
                    {
                        toge = true;
                        break;
                    }
                }
            }
            return toge;
        }
        #region Properties NewViewFromView
        /// <summary>
        /// Lets the caller enable or disable the make-new choice.
        /// </summary>
        public bool btnPlaatsMarkeringEnabled
        {
            get { return this.btnPlaatsMarkering.Enabled; }
            set { this.btnPlaatsMarkering.Enabled = value; }
        }

        #endregion
        #endregion

        #region Events NewView

        /// <summary>
        /// btnOK, sluit de Form af
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Read only for its side effect: resolving the selected view stores ViewName and
            // ViewId. The button's DialogResult of OK then closes the dialog.
            View gekozenView = this.GekozenView;
        }

        private void btnAnnuleer_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region Event HelpRequested NewView

        private void NewViewFromView_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The caption help button and F1 both show the same help topic.
            ASDVRHelp.ToonHelp(27);
        }

        private void NewViewFromView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ASDVRHelp.ToonHelp(27);
        }

        #endregion

        #region Events KiesView

        /// <summary>
        /// Each action button sets ActieKnop; pressing the button of the action that is already
        /// active, with a view selected, confirms through the ActieKnop setter.
        /// </summary>
        private void btnOpenBestaandeView_Click(object sender, EventArgs e)
        {
            this.ActieKnop = 0;
        }

        private void btnDupliceerView_Click(object sender, EventArgs e)
        {
            this.ActieKnop = 1;
        }

        /// <summary>
        /// Besides setting ActieKnop to 2, this button has DialogResult Ignore in the designer, so
        /// it also closes a modal dialog with that result.
        /// </summary>
        private void btnPlaatsMarkering_Click(object sender, EventArgs e)
        {
            this.ActieKnop = 2;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!Activating)
            {
                // Assigns only when the value differs, because assigning the current value with OK
                // enabled would confirm and close the dialog on a mere selection.
                if (this.ActieKnop != 0)
                {
                    this.ActieKnop = 0;
                }
                // Folder nodes carry a "submap-" tag and clear the title, so OK stays disabled
                // until a view node is selected.
                if (treeView1.SelectedNode != null &&
                !treeView1.SelectedNode.Tag.ToString().StartsWith("submap-"))
                {
                    this.ViewTitle = this.treeView1.SelectedNode.Text.ToString();
                }
                else
                {
                    this.ViewTitle = string.Empty;
                }
                this.btnOk.Enabled = !String.IsNullOrEmpty(ViewTitle);
            }
        }

        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!Activating)
            {
                // The title is cleared before ActieKnop is set. If the setter's confirm branch
                // runs, the title is set again and the OK handler runs again below, so the stored
                // result matches the double-clicked node.
                this.ViewTitle = string.Empty;
                this.ActieKnop = 0;
                if (treeView1.SelectedNode != null &&
                !treeView1.SelectedNode.Tag.ToString().StartsWith("submap-"))
                {
                    this.ViewTitle = this.treeView1.SelectedNode.Text.ToString();
                }
                else
                {
                    this.ViewTitle = string.Empty;
                }
                this.btnOk.Enabled = !String.IsNullOrEmpty(ViewTitle);
                // A double click on a view node confirms at once; a double click on a folder node
                // confirms nothing.
                if (this.btnOk.Enabled)
                {
                    btnOk_Click(sender, e);
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        private void treeView2_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!Activating)
            {
                // Same guard as in treeView1: selecting here switches to the duplicate choice
                // without reaching the setter's confirm branch.
                if (this.ActieKnop != 1)
                {
                    this.ActieKnop = 1;
                }
                if (treeView2.SelectedNode != null &&
                !treeView2.SelectedNode.Tag.ToString().StartsWith("submap-"))
                {
                    this.ViewTitle = this.treeView2.SelectedNode.Text.ToString();
                }
                else
                {
                    this.ViewTitle = string.Empty;
                }
                this.btnOk.Enabled = !String.IsNullOrEmpty(ViewTitle);
            }
        }

        private void treeView2_DoubleClick(object sender, EventArgs e)
        {
            if (!Activating)
            {
                // Mirrors the treeView1 double-click handler with ActieKnop 1, but is wired to the
                // DoubleClick event instead of MouseDoubleClick.
                this.ViewTitle = string.Empty;
                this.ActieKnop = 1;
                if (treeView2.SelectedNode != null &&
                !treeView2.SelectedNode.Tag.ToString().StartsWith("submap-"))
                {
                    this.ViewTitle = this.treeView2.SelectedNode.Text.ToString();
                }
                else
                {
                    this.ViewTitle = string.Empty;
                }
                this.btnOk.Enabled = !String.IsNullOrEmpty(ViewTitle);
                if (this.btnOk.Enabled)
                {
                    btnOk_Click(sender, e);
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        #endregion
    }
}
