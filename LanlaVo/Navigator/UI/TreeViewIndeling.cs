using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;

using LanlaVo.Navigator.UI;
using LanlaVo.Navigator.Commands;

using TelroRix;
using ZenneZo;

namespace LanlaVo.Navigator.UI
{
    /// <summary>
    /// Holds the state of the sheet navigator tree: which items are selected, which sheet or view
    /// is active, which branches are expanded, and the bold marking of the active item.
    /// </summary>
    public class TreeViewIndeling
    {
        /// <summary>
        /// Achtergrond van geselecteerd item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        private static Brush m_BackgroundSelectedTreeViewItem;
        /// <summary>
        /// Achtergrond van een item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        private static Brush m_BackgroundTreeViewItem;
        /// <summary>
        /// Voorgrond van geselecteerd item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        private static Brush m_ForegroundSelectedTreeViewItem;
        /// <summary>
        /// Voorgrond van een item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        private static Brush m_ForegroundTreeViewItem;

        /// <summary>
        /// Lijst met ids van de geselecteerde afdrukbladen.
        /// </summary>
        private ICollection<ElementId> m_SelectedSheetIds;

        private ViewTag viewtag = new ViewTag();

        /// <summary>
        /// Afdrukblad
        /// </summary>
        private ViewSheet activesheet;

        /// <summary>
        /// Property voor afdrukbladen.
        /// </summary>
        private SheetCommon m_AfdrukbladenLijst;

        /// <summary>
        /// Nummer van actieve afdrukblad
        /// </summary>
        private int m_activesheetnumber = -1;
        private View m_sheetactiveview;

        /// <summary>
        /// Naam van actieve view
        /// </summary>
        private string m_sheetactiveviewname = string.Empty;

        /// <summary>
        /// Titel van actieve view
        /// </summary>
        private string m_sheetactiveviewtitle = string.Empty;

        /// <summary>
        /// List met TresuViewItems van afdrukbladen navigatie die zijn geselecteerd
        /// </summary>
        private List<TreeViewItem> m_SelectedTreeViewItems;

        /// <summary>
        /// Revit UIApplication.
        /// </summary>
        private UIApplication m_UIApplication;

        /// <summary>
        /// De huidige Revit-document.
        /// </summary>
        private Document m_doc;

        /// <summary>
        /// De Revit-aanvraaghandler.
        /// </summary>
        private RequestHandler m_Handler;

        /// <summary>
        /// De boomstructuur (treeview) met hyperlinks naar de Revit-afdrukbladen.
        /// </summary>
        private TreeView m_treeview;

        /// <summary>
        /// Geeft aan de de treeview is verwerkt.
        /// </summary>
        private bool m_TreeViewCompleet;

        /// <summary>
        ///Het aantal items in de boomstructuur.
        /// </summary>
        private int m_TreeViewItemsTotaal;

        /// <summary>
        /// Geeft aan dat de book van een item in de treeview is gezet.
        /// </summary>
        private bool m_TreeViewItemBoldIsGezet;

        /// <summary>
        /// De Revit UIApplication.
        /// </summary>
        public UIApplication UIApplication
        {
            get { return m_UIApplication; }
            set { m_UIApplication = value; }
        }

        /// <summary>
        /// De huidige Revit-document.
        /// </summary>
        public Document doc
        {
            get { return m_doc; }
            set
            {
                // The selected-id list is created only on the first assignment of a document, so
                // replacing the document later keeps the earlier selection.
                if (m_doc == null)
                {
                    m_SelectedSheetIds = new List<ElementId>();
                }
                m_doc = value;

            }
        }

        /// <summary>
        /// De Revit-aanvraaghandler.
        /// </summary>
        public RequestHandler Handler
        {
            get { return m_Handler; }
            set { m_Handler = value; }
        }

        /// <summary>
        /// De boomstructuur (treeview) met hyperlinks naar de Revit-afdrukbladen.
        /// </summary>
        public TreeView treeview
        {
            get { return m_treeview; }
            set { m_treeview = value; }
        }


        /// <summary>
        /// Geeft aan de de treeview is verwerkt.
        /// </summary>
        public bool TreeViewCompleet
        {
            get { return m_TreeViewCompleet; }
            set
            {
                m_TreeViewCompleet = value;
                // Resetting the total to 0 makes the getter count the tree again on its next read.
                if (!m_TreeViewCompleet) { TreeViewItemsTotaal = 0; }
            }
        }

        /// <summary>
        /// Aantal item in de boomstructuur.
        /// </summary>
        public int TreeViewItemsTotaal
        {
            get
            {
                // The count is cached, so a value above zero is returned unchanged until
                // TreeViewCompleet is set to false or the total is set to zero or less. For a root
                // with two children that each hold one child, the total is 1 + 2 + 2 = 5.
                if (m_TreeViewItemsTotaal <= 0)
                {
                    int x = 0;
                    // This assumes the tree has been assigned and that every top-level item is a
                    // TreeViewItem; any other item type makes the cast in the loop throw.
                    foreach (TreeViewItem tvi in this.treeview.Items)
                    {
                        x += 1;
                        TreeViewItemsTotaalTeller(tvi, ref x);
                    }
                    m_TreeViewItemsTotaal = x;
                }
                return m_TreeViewItemsTotaal;
            }
            set { m_TreeViewItemsTotaal = value; }
        }

        public bool TreeViewItemBoldIsGezet
        {
            get { return m_TreeViewItemBoldIsGezet; }
            set { m_TreeViewItemBoldIsGezet = value; }
        }

        /// <summary>
        /// Lijst met ids van de geselecteerde afdrukbladen.
        /// </summary>
        public ICollection<ElementId> SelectedSheetIds
        {
            get { return m_SelectedSheetIds; }
            set { m_SelectedSheetIds = value; }
        }

        /// <summary>
        /// Property voor de afdrukbladen.
        /// </summary>
        public SheetCommon AfdrukbladenLijst
        {
            get { return m_AfdrukbladenLijst; }
            set { m_AfdrukbladenLijst = value; }
        }

        /// <summary>
        /// Nummer van actieve afdrukblad
        /// </summary>
        public int activesheetnumber
        {
            get { return m_activesheetnumber; }
            set { m_activesheetnumber = value; }
        }

        /// <summary>
        /// Naam van actieve view
        /// </summary>
        public string sheetactiveviewname
        {
            get { return m_sheetactiveviewname; }
            set { m_sheetactiveviewname = value; }
        }

        /// <summary>
        /// Titel van actieve view
        /// </summary>
        public string sheetactiveviewtitle
        {
            get { return m_sheetactiveviewtitle; }
            set { m_sheetactiveviewtitle = value; }
        }

        /// <summary>
        /// List met TresuViewItems van afdrukbladen navigatie die zijn geselecteerd
        /// </summary>
        public List<TreeViewItem> SelectedTreeViewItems
        {
            get
            {
                // Created on first read, so callers never get null from this property.
                if (m_SelectedTreeViewItems == null) { m_SelectedTreeViewItems = new List<TreeViewItem>(); }
                return m_SelectedTreeViewItems;
            }
            set { m_SelectedTreeViewItems = value; }
        }

        /// <summary>
        /// Lijst met elementIds van submappen met treeviewitems in treeview afdrukbladen navigatie
        /// </summary>
        public List<TreeItemUitvouw> TreeItemsUitvouw
        {
            get { return m_treerecords; }
            set { m_treerecords = value; }
        }

        /// <summary>
        /// Each record stores a branch's tag and its expanded state, so the tree can be rebuilt
        /// with the same branches open.
        /// </summary>
        private List<TreeItemUitvouw> m_treerecords = new List<TreeItemUitvouw>();
        public class TreeItemUitvouw
        {
            private bool m_IsExpanded;
            private string m_Name;
            private string m_Tag;

            public bool IsExpanded { get { return m_IsExpanded; } set { m_IsExpanded = value; } }
            public string Name { get { return m_Name; } set { m_Name = value; } }
            public string Tag { get { return m_Tag; } set { m_Tag = value; } }
        }

        /// <summary>
        /// Reset TreeViewBoldIsGezet
        /// </summary>
        public void ResetTreeViewItemCounter()
        {
            TreeViewItemBoldIsGezet = false;
        }

        /// <summary>
        /// Bepaal het aantal items in de treeview
        /// </summary>
        /// <param name="TvItm">Treeview item</param>
        /// <param name="Counter">Item counter</param>
        private void TreeViewItemsTotaalTeller(TreeViewItem TvItm, ref int Counter)
        {
            // Adds one for every descendant at every depth; the caller has already counted this
            // item itself.
            foreach (TreeViewItem tvpi in TvItm.Items)
            {
                Counter += 1;
                TreeViewItemsTotaalTeller(tvpi, ref Counter);
            }
        }

        /// <summary>
        /// Achtergrond van geselecteerd item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        public static Brush BackgroundSelectedTreeViewItem
        {
            get
            {
                if (m_BackgroundSelectedTreeViewItem == null)
                {
                    byte R = 0;
                    byte G = 120;
                    byte B = 215;

                    // The brush is created on first use and then shared through the static field
                    // by every instance.
                    m_BackgroundSelectedTreeViewItem = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, R, G, B));                    
                }
                return m_BackgroundSelectedTreeViewItem;
            }
        }

        /// <summary>
        /// Achtergrond van een item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        public static Brush BackgroundTreeViewItem
        {
            get
            {
                if (m_BackgroundTreeViewItem == null)
                {
                    m_BackgroundTreeViewItem = Brushes.Transparent;
                }
                return m_BackgroundTreeViewItem;
            }
        }

        /// <summary>
        /// Voorgrond van geselecteerd item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        public static Brush ForegroundSelectedTreeViewItem
        {
            get
            {
                if (m_ForegroundSelectedTreeViewItem == null)
                {
                    m_ForegroundSelectedTreeViewItem = Brushes.White;
                }
                return m_ForegroundSelectedTreeViewItem;
            }
        }

        /// <summary>
        /// Voorgrond van een item in de tree view van de afdrukbladen-navigatie
        /// </summary>
        public static Brush ForegroundTreeViewItem
        {
            get
            {
                if (m_ForegroundTreeViewItem == null)
                {
                    m_ForegroundTreeViewItem = Brushes.Black;
                }
                return m_ForegroundTreeViewItem;
            }
        }


        /// <summary>
        /// Afdruktabel
        /// </summary>
        private View sheetactiveview
        {
            get { return m_sheetactiveview; }
            set
            {
                m_sheetactiveview = value;
                // A sheet never counts as the active view: assigning a ViewSheet clears the field,
                // so only a plain view sets the active name and title.
                if (m_sheetactiveview is Autodesk.Revit.DB.ViewSheet) { m_sheetactiveview = null; }

                if (m_sheetactiveview != null)
                {
                    // An active plain view takes precedence, so the active sheet is cleared.
                    this.activesheet = null;
                    this.sheetactiveviewname = m_sheetactiveview.getViewName();
                    this.sheetactiveviewtitle = m_sheetactiveview.Title;
                }
                else
                {
                    this.sheetactiveviewname = string.Empty;
                    this.sheetactiveviewtitle = string.Empty;
                }
            }
        }

        /// <summary>
        /// Works out the active sheet and the active view from the current document and the
        /// handler, then finds the sheet's position in AfdrukbladenLijst. Any exception is caught
        /// and ignored, which leaves the fields as far as they were set.
        /// </summary>
        public void AfdrukbladTreeViewInitProperties()
        {
            try
            {
                if (this.m_Handler != null)
                {
                    ViewSheet vsm = null;

                    if (this.doc != null)
                    {
                        vsm = this.doc.ActiveView as ViewSheet;
                        string actieveafdruk = string.Empty;
                        try
                        {
                            if (this.m_Handler != null)
                            {
                                if (this.m_Handler.ActieveAfdruk != null)
                                {
                                    actieveafdruk = this.m_Handler.ActieveAfdruk.Title;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string mes = ex.Message;
                        }

                        if (vsm != null)
                        {
                            if (vsm.ViewType == ViewType.DrawingSheet)
                            {
                                // The handler's sheet is replaced only when its title differs from
                                // the sheet now active, or when the handler has none yet.
                                if (!(this.m_Handler.ActieveAfdruk != null && vsm.Title == actieveafdruk))
                                {
                                    this.m_Handler.ActieveAfdruk = vsm;
                                }
                            }
                        }

                        this.activesheet = this.m_Handler.ActieveAfdruk;
                        // This must come after the previous line because the property setter
                        // clears activesheet when the active view is not a sheet.
                        this.sheetactiveview = this.doc.ActiveView;

                        if (this.activesheet == null && this.sheetactiveview == null)
                        {
                            this.activesheet = this.doc.ActiveView as ViewSheet;
                            this.m_Handler.ActieveAfdruk = this.activesheet;
                        }

                        // -1 means there is no active sheet, or it was not found in the list.
                        this.activesheetnumber = -1;

                        if (this.activesheet != null && this.AfdrukbladenLijst != null)
                        {
                            // The number is the sheet's index in AfdrukbladenLijst.Sheets. If no
                            // record matches, the loop runs to the end and the number equals the
                            // list count, which is past the last index.
                            this.activesheetnumber = 0;
                            foreach (SheetCommon.SheetRecord sr in this.AfdrukbladenLijst.Sheets)
                            {
                                if (sr.ViewSheet.Id == this.activesheet.Id)
                                {
                                    break;
                                }
                                else
                                {
                                    this.activesheetnumber += 1;
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception rerror)
            {
                string errorMessage = rerror.Message;
            }
        }

        // Selecteer afdrukbladen in revit
        public void ZetSelectieAfdrukbladenInRevit()
        {
            int Nmigrtees = 0;
            // With no ids, an empty collection is passed, which clears the Revit selection.
            if (SelectedSheetIds.Count > Nmigrtees)
            {
                if (UIApplication != null)
                    UIApplication.ActiveUIDocument.Selection.SetElementIds(SelectedSheetIds);
            }
            else
            {
                if (UIApplication != null)
                {
                    ICollection<ElementId> selIds = new List<ElementId>();

                    UIApplication.ActiveUIDocument.Selection.SetElementIds(selIds);
                }
            }
        }

        /// <summary>
        /// Voeg TreeViewItem en de onderliggende items toe aan SelectedTreeViewItems
        /// </summary>
        /// <param name="treeitem">TreeViewItem met afdrukblad</param>
        /// <param name="itemtoegevoegd">Geeft aan dat een item is toegevoegd</param>
        /// <returns>true als een item is toegevoegd</returns>
        public bool AddTreeViewSelectie(TreeViewItem treeitem, ref bool itemtoegevoegd, bool selected, int itmtype = -1)
        {
            bool ret = AddTreeViewItemSelectie(treeitem, ref itemtoegevoegd, selected, itmtype);
            if (ret) { itemtoegevoegd = true; }
            foreach (TreeViewItem ti in treeitem.Items)
            {
                if (ti != null)
                {
                    if (ti.HasItems)
                    {
                        AddTreeViewSelectie(ti, ref itemtoegevoegd, selected, itmtype);
                    }
                    ret = AddTreeViewItemSelectie(ti, ref itemtoegevoegd, selected, itmtype);
                    if (ret) { itemtoegevoegd = true; }
                }
            }
            return itemtoegevoegd;
        }

        /// <summary>
        /// Voeg TreeViewItem toe aan SelectedTreeViewItems
        /// </summary>
        /// <param name="tvitm">TreeViewItem met afdrukblad</param>
        /// <param name="itemtoegevoegd">Geeft aan dat een item is toegevoegd</param>
        /// <returns>true als een item is toegevoegd</returns>
        public bool AddTreeViewItemSelectie(TreeViewItem tvitm, ref bool itemtoegevoegd, bool selected, int itmtype = -1)
        {
           int tvitmtype = this.GetItemTypeAfdrukbladenTreeView(tvitm);
            // A negative itmtype accepts every item type, but a sheet id is added only when
            // itmtype matches the item's type exactly.
            if (tvitmtype == itmtype || itmtype < 0)
            {
                if (!this.SelectedTreeViewItemsContains(tvitm))
                {
                    SelectedTreeViewItems.Add(tvitm);
                    itemtoegevoegd = true;
                }
                if (tvitmtype == itmtype)
                {
                    int number = -1;
                    string viewnr = string.Empty;
                    if (this.viewtag.InqTagNumber(tvitm.Tag, ref number, ref viewnr))
                    {
                        // The tag's number is used as an index into the handler's SheetLijst, so
                        // it must lie within that list's range.
                        ViewSheet vwsheet = this.m_Handler.SheetLijst.Sheets[number].ViewSheet;
                        if (vwsheet != null)
                        {
                            if (this.SelectedSheetIds.Count == 0 || (!this.SelectedSheetIds.Contains(vwsheet.Id)))
                            {
                                this.SelectedSheetIds.Add(vwsheet.Id);
                                itemtoegevoegd = true;
                            }
                        }
                    }
                }
            }
            return itemtoegevoegd;
        }

        /// <summary>
        /// Replaces the saved expansion state with a snapshot of the current tree. This should be
        /// called before the tree is rebuilt, so that ZetTakUitvouw can restore the state
        /// afterwards.
        /// </summary>
        public void LeesBoomUitvouw(TreeView treeview)
        {
            if (treeview != null)
            {
                TreeItemsUitvouw.Clear();
                foreach (TreeViewItem treeViewItem in treeview.Items)
                {
                    if (treeViewItem != null)
                    {
                        LeesTakUitvouw(treeViewItem);
                    }
                }
            }
        }

        public void LeesTakUitvouw(TreeViewItem tvitem)
        {
            if (tvitem != null)
            {
                string s = string.Empty;
                if (tvitem.Tag != null)
                {
                    s = tvitem.Tag.ToString();
                }
                // Header.ToString() throws when an item has no header.
                TreeItemUitvouw tiu = new TreeItemUitvouw()
                {
                    Name = tvitem.Header.ToString(),
                    Tag = s,
                    IsExpanded = tvitem.IsExpanded
                };
                TreeItemsUitvouw.Add(tiu);

                if (tvitem.Items.Count > 0)
                {
                    foreach (TreeViewItem ti in tvitem.Items)
                    {
                        LeesTakUitvouw(ti);
                    }
                }
            }
        }

        /// <summary>
        /// Restores or forces a branch's expanded state by tag. ZetExPanded 0 restores the saved
        /// state, a negative value expands the branch only if it is selected, and a positive value
        /// always expands it. The last two also update the saved record. If no record has this tag,
        /// nothing changes.
        /// </summary>
        public void ZetTakUitvouw(ref TreeViewItem tvitem, string naam, string tag, int ZetExPanded = 0)
        {
            TreeItemUitvouw tiu = TreeItemsUitvouw.Find(x => x.Tag == tag);
            if (tiu != null)
            {
                if (ZetExPanded == 0)
                {
                    tvitem.IsExpanded = tiu.IsExpanded;
                }
                else if (ZetExPanded < 0)
                {
                    if (!tvitem.IsSelected)
                    {
                        tiu.IsExpanded = false;
                    }
                    else
                    {
                        tiu.IsExpanded = true;
                    }
                    tvitem.IsExpanded = tiu.IsExpanded;
                }
                else if (ZetExPanded > 0)
                {
                    tiu.IsExpanded = true;
                    tvitem.IsExpanded = tiu.IsExpanded;
                }
            }
        }
        
        /// <summary>
        /// Boomstructuur met afdrukbladen opmaken aan de hand van geselecteerde afdrukbladen die laatste zijn geopend
        /// </summary>
        /// <param name="afdrukbladitem">Een TreeView item met afdrukblad</param>
        /// <param name="vwsheet">Revit afdrukblad</param>
        /// <returns>true als in deze functie boomstructuur is opgemaakt met een geselecteerde afdruk</returns>
        public bool ZetAfdrukbladTreeViewSelectieOpmaak(TreeViewItem afdrukbladitem, ViewSheet vwsheet, ref bool takAfdrukbladitemUitvouwen)
        {
            bool ret = false;
            foreach (TreeViewItem tvi in this.SelectedTreeViewItems)
            {
                int viewitemtype = -1;
                int number = 0;
                // Tag.ToString() throws when a selected item has no tag. Only sheet items have a
                // tag that parses as an int; all other items take the view branch below.
                if (int.TryParse(tvi.Tag.ToString(), out number))
                {
                    viewitemtype = number;
                }
                if (viewitemtype >= 0)
                {
                    ret = ZetAfdrukbladTreeViewOpmaakAfdrukblad(afdrukbladitem, vwsheet, viewitemtype, ref takAfdrukbladitemUitvouwen);
                    if (ret) { break; }
                }
                else if (this.sheetactiveview != null)
                {
                    ret = ZetAfdrukbladTreeViewOpmaakView(afdrukbladitem, vwsheet, tvi, ref takAfdrukbladitemUitvouwen);
                    if (ret) { break; }
                }
            }
            return ret;
        }

        /// <summary>
        /// Boomstructuur met views opmaken aan de hand van geselecteerde afdrukblad
        /// </summary>
        /// <param name="afdrukbladitem">Treeview item met view</param>
        /// <param name="viewname">Revit view naam</param>
        /// <param name="viewtitle">Title van Revit view</param>
        /// <returns>true als in deze functie boomstructuur is opgemaakt met de views</returns>
        public bool ZetAfdrukbladTreeViewOpmaakView(TreeViewItem afdrukbladitem, string viewname, string viewtitle, ref bool takAfdrukbladitemUitvouwen)
        {
            // Returns true only when the view matches the active view.
            bool ret = false;
            if (viewname == this.sheetactiveviewname && viewtitle == this.sheetactiveviewtitle)
            {
                this.TreeViewItemFontWeightBold(afdrukbladitem);
                takAfdrukbladitemUitvouwen = true;
                ret = true;
                // Expands every ancestor so that the bold item can be seen.
                TreeViewItem parent = afdrukbladitem.Parent as TreeViewItem;
                while (parent != null)
                {
                    parent.IsExpanded = true;
                    parent = parent.Parent as TreeViewItem;
                }

            }
            return ret;
        }

        /// <summary>
        /// Boomstructuur met afdrukbladen opmaken aan de hand van geselecteerde afdrukbladen
        /// </summary>
        /// <param name="afdrukbladitem">Treeview item met afdrukblad</param>
        /// <param name="vwsheet">Revit afdrukblad</param>
        /// <returns>true als in deze functie boomstructuur is opgemaakt met een geselecteerde afdruk</returns>
        public bool ZetAfdrukbladTreeViewOpmaakAfdrukblad(TreeViewItem afdrukbladitem, ViewSheet vwsheet, int tvisheetNumber, ref bool takAfdrukbladitemUitvouwen)
        {
            bool ret = false;
            // A negative number means the index of the active sheet is looked up here. As in
            // AfdrukbladTreeViewInitProperties, if no match is found the index ends at the list
            // count.
            if (tvisheetNumber < 0 && this.activesheet != null)
            {
                tvisheetNumber = 0;
                foreach (SheetCommon.SheetRecord sr in this.AfdrukbladenLijst.Sheets)
                {
                    if (sr.ViewSheet.Id == this.activesheet.Id)
                    {
                        break;
                    }
                    else
                    {
                        tvisheetNumber += 1;
                    }
                }
            }
            if (tvisheetNumber >= 0)
            {
                int n = 0;
                int tvisheetindex = -1;
                string tvim = string.Empty;
                if (afdrukbladitem.Tag != null) { tvim = afdrukbladitem.Tag.ToString(); }

                if (int.TryParse(tvim, out n)) { tvisheetindex = n; }

                if (tvisheetindex >= 0 && tvisheetNumber == tvisheetindex)
                {
                    if (this.activesheet != null)
                    {
                        // When vwsheet is null, the sheet is taken from the list, which is the
                        // normal path; only a sheet passed in by the caller is added to
                        // SelectedSheetIds. No duplicate check is made, so repeated calls add the
                        // same id again.
                        bool normaal = (vwsheet == null);
                        if (normaal) { vwsheet = this.AfdrukbladenLijst.Sheets[tvisheetindex].ViewSheet; }
                        if (vwsheet != null && vwsheet.Title == this.activesheet.Title)
                        {
                            this.TreeViewItemFontWeightBold(afdrukbladitem);
                            takAfdrukbladitemUitvouwen = true;
                            TreeViewItem parent = afdrukbladitem.Parent as TreeViewItem;
                            while (parent != null)
                            {
                                parent.IsExpanded = true;
                                parent = parent.Parent as TreeViewItem;
                            }
                        }
                        if (!normaal) { this.SelectedSheetIds.Add(vwsheet.Id); }
                    }
                    // Returns true whenever the item's index matches, even if the titles differed
                    // and nothing was made bold.
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Boomstructuur met views opmaken aan de hand van geselecteerde afdrukblad
        /// </summary>
        /// <param name="afdrukbladitem">Treeview item met afdrukblad</param>
        /// <param name="vwsheet">Revit afdrukblad</param>
        /// <param name="tvi">Treeview item met afdrukblad</param>
        /// <returns>true als in deze functie boomstructuur is opgemaakt met de views</returns>
        public bool ZetAfdrukbladTreeViewOpmaakView(TreeViewItem afdrukbladitem, ViewSheet vwsheet, TreeViewItem tvi, ref bool takAfdrukbladitemUitvouwen)
        {
            bool ret = false;
            if (this.sheetactiveview != null)
            {
                View vw = null;
                if (this.viewtag.InqTagView(afdrukbladitem.Tag, ref vw))
                {
                    string viewnaam = string.Empty;
                    string viewtitle = string.Empty;
                    this.viewtag.InqTagViewName(afdrukbladitem.Tag, ref viewnaam, ref viewtitle);

                    ret = ZetAfdrukbladTreeViewOpmaakView(afdrukbladitem, viewnaam, viewtitle, ref takAfdrukbladitemUitvouwen);
                }
            }
            return ret;
        }

        /// <summary>
        /// De kleur van het TreeViewItem instellen
        /// </summary>
        /// <param name="TvItm"> Het TreeViewItem</param>
        public void TreeViewItemColorSelected(TreeViewItem TvItm)
        {
        }

        /// <summary>
        /// De kleur van het TreeViewItem instellen
        /// </summary>
        /// <param name="TvItm"> Het TreeViewItem</param>
        public void TreeViewItemColor(TreeViewItem TvItm)
        {
        }
        /// <summary>
        /// Sets the flag that makes ZetActiveViewInTreeView skip further passes until
        /// ResetTreeViewItemCounter is called.
        /// </summary>
        public void TreeViewItemFontWeightBold(TreeViewItem TvItm)
        {
            TvItm.FontWeight = FontWeights.Bold;
            this.TreeViewItemBoldIsGezet = true;
        }
        public void TreeViewItemFontWeightNormal(TreeViewItem TvItm)
        {
            TvItm.FontWeight = FontWeights.Normal;
        }
        private void TreeViewItemOpmaak(TreeViewItem treeviewitem, FontWeight ZetFontWeight)
        {
            if (treeviewitem != null)
            {
                foreach (TreeViewItem ti in treeviewitem.Items)
                {
                    if (ti != null)
                    {
                        ti.FontWeight = ZetFontWeight;
                        TreeViewItemOpmaak(ti, ZetFontWeight);
                    }
                }
            }
        }

        /// <summary>
        /// De kleur van het TreeViewItem instellen
        /// </summary>
        /// <param name="TvItm"> Het TreeViewItem</param>
        public void TreeViewItemOpmaakColor(TreeViewItem TvItm, bool selected = false)
        {
        }

        /// <summary>
        /// Controleer of het TreeViewItem in SelectedTreeViewItems voorkomt
        /// </summary>
        /// <param name="TvItm"> Het TreeViewItem</param>
        public bool SelectedTreeViewItemsContains(TreeViewItem TvItm)
        {
            bool ret = false;

            // The non-short-circuit & still evaluates Count when the list is null; the getter
            // never returns null, so this does not throw.
            ret = (TvItm != null && this.SelectedTreeViewItems != null & this.SelectedTreeViewItems.Count > 0);
            if (ret)
            {
                ret = this.SelectedTreeViewItems.Contains(TvItm);
                if (!ret)
                {
                    // Falls back to matching on equal headers, which finds items that are
                    // logically the same but belong to a rebuilt tree. Only the first item with a
                    // matching header is checked; after it, the loop stops. Type 3 (folder)
                    // matches on the header alone.
                    int tvitmtype = this.GetItemTypeAfdrukbladenTreeView(TvItm);
                    View vw = null;
                    this.viewtag.InqTagView(TvItm.Tag, ref vw);
                    foreach (TreeViewItem tvselItm in this.SelectedTreeViewItems)
                    {
                        if (tvselItm != null)
                        {
                            if (tvselItm.Header.ToString() == TvItm.Header.ToString())
                            {
                                if (tvitmtype == 1)
                                {
                                    if (tvselItm.Tag.ToString() == TvItm.Tag.ToString())
                                    {
                                        ret = true;
                                    }
                                    break;
                                }
                                else if (tvitmtype == 2)
                                {
                                    View vs = null;
                                    this.viewtag.InqTagView(tvselItm.Tag, ref vs);
                                    if (vs != null && vw != null)
                                    {
                                        ret = (vw.Id == vs.Id);
                                    }
                                    break;
                                }
                                else if (tvitmtype == 3)
                                {
                                    ret = true;
                                    break;
                                }
                                else { break; }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Controleer of een element tot een TreeViewItem behoort
        /// </summary>
        /// <param name="element">Naam, TreeViewItem of Revit view</param>
        /// <param name="TvItm"> Het TreeViewItem</param>
        /// <returns>TREUE als het element tot het TreeViewItem behoort</returns>
        public bool TreeViewItemIsObj(object element, TreeViewItem TvItm)
        {
            bool ret = false;

            if (element != null)
            {
                // An empty string is treated like a non-string, so it falls through to the
                // TreeViewItem and View checks.
                string str = element as string;
                if (!string.IsNullOrEmpty(str))
                {
                    ret = (TvItm.Header.ToString() == str);
                }
                else
                {
                    TreeViewItem tvItm = element as TreeViewItem;
                    if (tvItm != null)
                    {
                        View vs = null;
                        View vw = null;
                        if (this.viewtag.InqTagView(tvItm.Tag, ref vs))
                        {
                            if (this.viewtag.InqTagView(TvItm.Tag, ref vw))
                            {
                                ret = (vs.Id == vw.Id);
                            }
                        }

                    }
                    else if (this.TreeViewItemHasView(element, TvItm)) { ret = true; }
                }
            }

            return ret;
        }

        /// <summary>
        /// Controleer of een Revit view overeenkoomt met de tag van het treeviewItem
        /// </summary>
        /// <param name="element">De Revit view</param>
        /// <param name="TvItm"> Het TreeViewItem</param>
        /// <returns>TREUE als de view tot het TreeViewItem behoort</returns>
        public bool TreeViewItemHasView(object element, TreeViewItem TvItm)
        {
            bool ret = false;
            View viewitem = element as View;
            if (viewitem != null)
            {
                View vw = null;
                if (this.viewtag.InqTagView(TvItm.Tag, ref vw))
                {
                    ret = (viewitem.Id == vw.Id);
                }
            }
            return ret;
        }

        /// <summary>
        /// Zet de items van de treeview op een normale letterdikte
        /// </summary>
        /// <param name="treeview">De treeview</param>
        /// <param name="uitzondering">Element waarvan het TreeViewItem niet wordt aangepast</param>
        public void TreeViewFontWeightNormal(TreeView treeview, object uitzondering = null)
        {
            if (treeview != null)
            {
                if (treeview.Items.Count > 0)
                {
                    foreach (TreeViewItem ti in treeview.Items)
                    {
                        if (ti != null)
                        {
                            // A selected top-level item keeps its weight, as does one that matches
                            // uitzondering. All descendants are always reset, whether or not they
                            // are selected.
                            if (!ti.IsSelected)
                            {
                                bool ga_normaal = true;
                                if (uitzondering != null)
                                {
                                    if (TreeViewItemIsObj(uitzondering, ti)) { ga_normaal = false; }
                                }
                                if (ga_normaal) { TreeViewItemFontWeightNormal(ti); }
                            }
                            TreeViewItemOpmaak(ti, FontWeights.Normal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Laten zien in Treeview welke view afdrukblad actief is in revit
        /// </summary>
        /// <param name="treeview">Treeview van de Afdrukbladnavigatie</param>
        public void ZetActiveViewInTreeView(TreeView treeview)
        {
            if (treeview != null)
            {
                // Runs once per reset. A later call does nothing while the bold flag is still set.
                if (!this.TreeViewItemBoldIsGezet)
                {
                    foreach (TreeViewItem tvi in treeview.Items)
                    {
                        if (tvi != null)
                        {
                            bool takUitvouwen = false;
                            ZetAfdrukbladTreeViewOpmaakAfdrukblad(tvi, null, -1, ref takUitvouwen);
                            ZetActiveViewInTreeViewItem(tvi);
                        }
                    }
                }
            }
        }
        public void ZetActiveViewInTreeViewItem(TreeViewItem treeviewitem)
        {
            if (treeviewitem != null)
            {
                foreach (TreeViewItem ti in treeviewitem.Items)
                {
                    if (ti != null)
                    {
                        bool takUitvouwen = false;
                        this.ZetAfdrukbladTreeViewOpmaakAfdrukblad(ti, null, -1, ref takUitvouwen);
                        ZetActiveViewInTreeViewItem(ti);
                    }
                }
            }
        }
        /// <summary>
        /// Bepaal het item type van de treeviewitem van de afdrukbl navigator
        /// </summary>
        /// <returns>-1 == onbekend, 1 == Afdrukbladen, 2 == Views, 3 == Map</returns>
        public int GetItemTypeAfdrukbladenTreeView(TreeViewItem afdrukbladitem)
        {
            int afdrukbladitemnr = -1;
            if (afdrukbladitem != null)
            {
                afdrukbladitemnr = this.GetItemTypeAfdrukbladenTreeView(afdrukbladitem.Tag);
            }
            return afdrukbladitemnr;
        }

        /// <summary>
        /// Bepaal het item type van de treeviewitem van de afdrukbl navigator
        /// </summary>
        /// <returns>-1 == onbekend, 1 == Afdrukbladen, 2 == Views, 3 == Map</returns>
        public int GetItemTypeAfdrukbladenTreeView(object afdrukbladitemTag)
        {
            int itemtype = -1;
            if (afdrukbladitemTag != null)
            {
                string s = string.Empty;
                ViewTag.ViewTagRecord vwtagrec = afdrukbladitemTag as ViewTag.ViewTagRecord;
                if (vwtagrec != null)
                {
                    s = vwtagrec.IdName;
                }
                else
                {
                    s = afdrukbladitemTag.ToString();
                }
                if (!string.IsNullOrEmpty(s))
                {
                    // The order of these checks matters: a tag that contains "submap-" is a folder
                    // even if it also contains "view-". A tag that parses as an int is a sheet;
                    // anything else gives -1.
                    if (s.Contains("submap-")) { itemtype = 3; }
                    else if (s.Contains("view-")) { itemtype = 2; }
                    else
                    {
                        int number = -1;
                        if (int.TryParse(s, out number)) { itemtype = 1; }                        
                    }
                }
            }
            return itemtype;
        }
    }
}
