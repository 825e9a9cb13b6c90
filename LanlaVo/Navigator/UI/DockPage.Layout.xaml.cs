/*
 * Binds the page's named XAML elements to fields and attaches their event handlers, then builds
 * the page's context menus. ConnectLayout finds each element by name with FindName, casts it to
 * its control type, stores it and subscribes its handlers. Its last step is calling
 * BuildContextMenus. BuildContextMenus fills the ContextMenu fields through CreateContextMenu,
 * which takes items from CreateMenuItem and CreatePerspectiveMenuItem in the order they are
 * passed. The element and menu fields stay null until ConnectLayout has run, so code that reads
 * them needs that call first.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanlaVo.Navigator.UI
{
	public partial class DockPage : Page
	{
		#region Named elements

		/// <summary>
		/// Set to the page itself in ConnectLayout rather than looked up by name, so it refers to
		/// this same instance.
		/// </summary>
		internal DockPage NavigatorDockPage;
		internal Button btnHelp;
		internal TextBlock lblProjectNr;
		internal TextBlock lblProjectName;
		internal TabControl tabControl;
		internal TabItem tabitemViews;
		/// <summary>
		/// The three grid rows are only looked up; no events are attached to them, so these fields
		/// are just handles for code that works with the rows.
		/// </summary>
		internal RowDefinition RowBouwlagen;
		internal RowDefinition RowScheiding;
		internal RowDefinition RowViewknoppen;
		internal ListBox ListBoxBouwlagen;
		internal ListBox ListBox2;
		internal ListBox ListBox3;
		internal Button btnNieuwBouwlaagBoven;
		internal RadioButton btn3D;
		internal RadioButton btnPlg;
		internal RadioButton btnAanz;
		internal RadioButton btnDrsn;
		internal RadioButton btnDet;
		internal Label lblViewCount;
		internal Button btnVwTerug;
		internal ComboBox cboxViewName;
		internal Button btnVwHeen;
		internal ComboBox cboxFilt1;
		internal ComboBox cboxFilt2;
		internal ListBox lbPhases;
		/// <summary>
		/// Each lrb radio button is bound to the same Click and right-click handlers as the rb
		/// button of the same suffix below, so either button of a pair runs the same code.
		/// </summary>
		internal RadioButton lrbBestaand;
		internal RadioButton lrbAangepast;
		internal RadioButton lrbNieuw;
		internal StackPanel stackpanelPhases;
		internal RadioButton rbBestaand;
		internal RadioButton rbAangepast;
		internal RadioButton rbNieuw;
		internal CheckBox cbPerspectief;
		internal Button btnNieuwBouwlaagOnder;
		internal CheckBox cbWerkblad;
		internal CheckBox cb3Dlocked;
		internal Label label1;
		internal CheckBox checkBoxSubLagen;
		internal TabItem tabitemTabellen;
		internal TextBox tboxFilterTabellen;
		internal TreeView TreeViewTabellen;
		internal ListBox ListBoxTabellen;
		internal TabItem tabitemAfdrukken;
		internal ListBox ListBoxAfdrukbladen;
		internal TextBox tboxFilterAfdrukbladen;
		internal TreeView TreeViewAfdrukbladen;
		internal TreeView TreeViewViewsZonderSheets;
		internal TabItem tabitemFamilies;
		internal TextBox tboxFilterFamilies;
		internal Button btnZoekOpInBCB;
		internal ListBox ListBoxFamilies2D;
		internal ListBox ListBoxFamilies;
		internal ListBox ListBoxTabCategories;
		internal TabItem tabitemGroups;
		internal TextBox tboxFilterGroups;
		internal TreeView TreeViewGroups;
		internal ListBox ListBoxGroups;

		#endregion

		#region Context menus

		/// <summary>
		/// Filled only by BuildContextMenus; each menu holds its own MenuItem instances, none
		/// shared with another menu.
		/// </summary>
		internal ContextMenu LevelContextMenu;
		internal ContextMenu LevelViewContextMenu;
		internal ContextMenu View3DContextMenu;
		internal ContextMenu PlanViewContextMenu;
		internal ContextMenu ElevationContextMenu;
		internal ContextMenu SectionContextMenu;
		internal ContextMenu DetailContextMenu;
		internal ContextMenu ViewNameContextMenu;
		internal ContextMenu PhasesContextMenu;
		internal ContextMenu TableItemContextMenu;
		internal ContextMenu TablesContextMenu;
		internal ContextMenu SheetContextMenu;
		internal ContextMenu ViewWithoutSheetContextMenu;
		internal ContextMenu ViewportContextMenu;
		internal ContextMenu FamilyContextMenu;
		internal ContextMenu GroupContextMenu;

		#endregion

		#region Layout

		/// <summary>
		/// Needs the page's XAML content loaded first, because FindName searches the page's name
		/// scope. A name it can't find returns null, the cast lets null through, and the next +=
		/// then throws NullReferenceException. An element of another type makes the cast throw
		/// InvalidCastException. A second run would attach every handler again, so each event would
		/// run its handler twice.
		/// </summary>
		private void ConnectLayout()
		{
			NavigatorDockPage = this;

			btnHelp = (Button)FindName(nameof(btnHelp));
			btnHelp.Click += btnHelp_Click;

			lblProjectNr = (TextBlock)FindName(nameof(lblProjectNr));
			// A right-button release raises both MouseUp and MouseRightButtonUp on the label, so
			// both handlers can run for one right-click unless the MouseUp handler checks which
			// button changed.
			lblProjectNr.MouseUp += lblProjectNr_MouseUp;
			lblProjectNr.MouseRightButtonUp += lblProjectNr_MouseRightButtonUp;

			lblProjectName = (TextBlock)FindName(nameof(lblProjectName));
			lblProjectName.MouseUp += lblProjectName_MouseUp;
			lblProjectName.MouseRightButtonUp += lblProjectName_MouseRightButtonUp;

			tabControl = (TabControl)FindName(nameof(tabControl));
			// SelectionChanged bubbles, so selection changes in the combo boxes, list boxes and
			// tree views inside the tabs also reach this handler unless they mark the event
			// handled.
			tabControl.SelectionChanged += TabControl_SelectionChanged;

			tabitemViews = (TabItem)FindName(nameof(tabitemViews));
			tabitemViews.MouseUp += TabItemViews_MouseUp;

			RowBouwlagen = (RowDefinition)FindName(nameof(RowBouwlagen));
			RowScheiding = (RowDefinition)FindName(nameof(RowScheiding));
			RowViewknoppen = (RowDefinition)FindName(nameof(RowViewknoppen));

			ListBoxBouwlagen = (ListBox)FindName(nameof(ListBoxBouwlagen));
			ListBoxBouwlagen.MouseUp += ListBoxBouwlagen_MouseUp;
			ListBoxBouwlagen.MouseRightButtonUp += ListBoxBouwlagen_MouseRightButtonUp;

			ListBox2 = (ListBox)FindName(nameof(ListBox2));
			ListBox2.MouseUp += ListBox2_MouseUp;

			ListBox3 = (ListBox)FindName(nameof(ListBox3));
			ListBox3.MouseUp += ListBox3_MouseUp;

			btnNieuwBouwlaagBoven = (Button)FindName(nameof(btnNieuwBouwlaagBoven));
			btnNieuwBouwlaagBoven.Click += btnNieuwBouwlaagBoven_Click;

			// Each view-type radio button gets a Click handler and a right-click handler; Click
			// fires on every click, even when the button is already checked, unlike Checked.
			btn3D = (RadioButton)FindName(nameof(btn3D));
			btn3D.Click += btn3D_Click;
			btn3D.MouseRightButtonUp += btn3D_MouseRightButtonUp;

			btnPlg = (RadioButton)FindName(nameof(btnPlg));
			btnPlg.Click += btnPlg_Click;
			btnPlg.MouseRightButtonUp += btnPlg_MouseRightButtonUp;

			btnAanz = (RadioButton)FindName(nameof(btnAanz));
			btnAanz.Click += btnAanz_Click;
			btnAanz.MouseRightButtonUp += btnAanz_MouseRightButtonUp;

			btnDrsn = (RadioButton)FindName(nameof(btnDrsn));
			btnDrsn.Click += btnDrsn_Click;
			btnDrsn.MouseRightButtonUp += btnDrsn_MouseRightButtonUp;

			btnDet = (RadioButton)FindName(nameof(btnDet));
			btnDet.Click += btnDet_Click;
			btnDet.MouseRightButtonUp += btnDet_MouseRightButtonUp;

			// lblViewCount, cb3Dlocked and label1 are looked up without any event being attached;
			// they are only stored for access through their fields.
			lblViewCount = (Label)FindName(nameof(lblViewCount));

			btnVwTerug = (Button)FindName(nameof(btnVwTerug));
			btnVwTerug.Click += btnVwTerug_Click;

			cboxViewName = (ComboBox)FindName(nameof(cboxViewName));
			cboxViewName.SelectionChanged += cboxViewName_SelectionChanged;
			cboxViewName.MouseRightButtonUp += cboxViewName_MouseRightButtonUp;
			cboxViewName.DropDownOpened += cboxViewName_DropDownOpened;

			btnVwHeen = (Button)FindName(nameof(btnVwHeen));
			btnVwHeen.Click += btnVwHeen_Click;

			cboxFilt1 = (ComboBox)FindName(nameof(cboxFilt1));
			// The drop-down opening and closing go to their own handlers, apart from
			// SelectionChanged, which can also fire without the drop-down when the selection is
			// changed from code or the keyboard.
			cboxFilt1.SelectionChanged += cboxFilt1_SelectionChanged;
			cboxFilt1.DropDownOpened += cboxFilt1_DropDownOpened;
			cboxFilt1.DropDownClosed += cboxFilt1_DropDownClosed;
			cboxFilt1.MouseRightButtonUp += CboxFilt1_MouseRightButtonUp;

			cboxFilt2 = (ComboBox)FindName(nameof(cboxFilt2));
			cboxFilt2.SelectionChanged += cboxFilt2_SelectionChanged;
			cboxFilt2.DropDownOpened += cboxFilt2_DropDownOpened;
			cboxFilt2.DropDownClosed += cboxFilt2_DropDownClosed;
			cboxFilt2.MouseRightButtonUp += CboxFilt2_MouseRightButtonUp;

			lbPhases = (ListBox)FindName(nameof(lbPhases));
			lbPhases.MouseRightButtonUp += lbPhases_MouseRightButtonUp;

			lrbBestaand = (RadioButton)FindName(nameof(lrbBestaand));
			lrbBestaand.Click += rbBestaand_Click;
			lrbBestaand.MouseRightButtonUp += rbBestaand_MouseRightButtonUp;

			lrbAangepast = (RadioButton)FindName(nameof(lrbAangepast));
			lrbAangepast.Click += rbAangepast_Click;
			lrbAangepast.MouseRightButtonUp += rbAangepast_MouseRightButtonUp;

			lrbNieuw = (RadioButton)FindName(nameof(lrbNieuw));
			lrbNieuw.Click += rbNieuw_Click;
			lrbNieuw.MouseRightButtonUp += rbNieuw_MouseRightButtonUp;

			stackpanelPhases = (StackPanel)FindName(nameof(stackpanelPhases));
			stackpanelPhases.MouseRightButtonUp += stackpanelPhases_MouseRightButtonUp;

			rbBestaand = (RadioButton)FindName(nameof(rbBestaand));
			rbBestaand.Click += rbBestaand_Click;
			rbBestaand.MouseRightButtonUp += rbBestaand_MouseRightButtonUp;

			rbAangepast = (RadioButton)FindName(nameof(rbAangepast));
			rbAangepast.Click += rbAangepast_Click;
			rbAangepast.MouseRightButtonUp += rbAangepast_MouseRightButtonUp;

			rbNieuw = (RadioButton)FindName(nameof(rbNieuw));
			rbNieuw.Click += rbNieuw_Click;
			rbNieuw.MouseRightButtonUp += rbNieuw_MouseRightButtonUp;

			cbPerspectief = (CheckBox)FindName(nameof(cbPerspectief));
			// Checked and Unchecked are also raised when IsChecked is set from code, so a
			// programmatic change runs these handlers too.
			cbPerspectief.Checked += cbPerspectief_Checked;
			cbPerspectief.Unchecked += cbPerspectief_Unchecked;

			btnNieuwBouwlaagOnder = (Button)FindName(nameof(btnNieuwBouwlaagOnder));
			btnNieuwBouwlaagOnder.Click += btnNieuwBouwlaagOnder_Click;

			cbWerkblad = (CheckBox)FindName(nameof(cbWerkblad));
			// Click, unlike Checked and Unchecked, is not raised when IsChecked is set from code,
			// so only a user click runs this handler.
			cbWerkblad.Click += cbWerkblad_Click;

			cb3Dlocked = (CheckBox)FindName(nameof(cb3Dlocked));

			label1 = (Label)FindName(nameof(label1));

			checkBoxSubLagen = (CheckBox)FindName(nameof(checkBoxSubLagen));
			checkBoxSubLagen.Unchecked += CheckBoxSubLagen_Unchecked;
			checkBoxSubLagen.Checked += CheckBoxSubLagen_Checked;

			tabitemTabellen = (TabItem)FindName(nameof(tabitemTabellen));
			tabitemTabellen.MouseUp += TabItemTabellen_MouseUp;

			tboxFilterTabellen = (TextBox)FindName(nameof(tboxFilterTabellen));
			// TextChanged fires on every edit, including each typed character and text set from
			// code, so the filter handler runs once per keystroke.
			tboxFilterTabellen.TextChanged += tboxFilterTabellen_TextChanged;

			TreeViewTabellen = (TreeView)FindName(nameof(TreeViewTabellen));
			// Right-clicks on the tree use the list box's right-click handler, so that handler's
			// sender can be either the TreeView or the ListBox.
			TreeViewTabellen.MouseRightButtonUp += ListBoxTabellen_MouseRightButtonUp;
			TreeViewTabellen.MouseUp += TreeViewTabellen_MouseUp;
			// MouseDoubleClick fires on the second click of a pair, and the MouseUp handler still
			// runs for both clicks of that pair.
			TreeViewTabellen.MouseDoubleClick += TreeViewTabellen_MouseDoubleClick;

			ListBoxTabellen = (ListBox)FindName(nameof(ListBoxTabellen));
			ListBoxTabellen.MouseUp += ListBoxTabellen_MouseUp;
			ListBoxTabellen.MouseRightButtonUp += ListBoxTabellen_MouseRightButtonUp;

			tabitemAfdrukken = (TabItem)FindName(nameof(tabitemAfdrukken));
			tabitemAfdrukken.MouseUp += TabItemAfdrukbladen_MouseUp;

			ListBoxAfdrukbladen = (ListBox)FindName(nameof(ListBoxAfdrukbladen));
			ListBoxAfdrukbladen.MouseUp += ListBoxAfdrukbladen_MouseUp;

			tboxFilterAfdrukbladen = (TextBox)FindName(nameof(tboxFilterAfdrukbladen));
			// PreviewKeyDown tunnels, so EnterClicked sees each key before the text box handles it
			// and before TextChanged.
			tboxFilterAfdrukbladen.PreviewKeyDown += EnterClicked;
			tboxFilterAfdrukbladen.TextChanged += tboxFilterAfdrukbladen_TextChanged;

			TreeViewAfdrukbladen = (TreeView)FindName(nameof(TreeViewAfdrukbladen));
			TreeViewAfdrukbladen.MouseUp += TreeViewAfdrukbladen_MouseUp;
			TreeViewAfdrukbladen.MouseRightButtonUp += TreeViewAfdrukbladen_MouseRightButtonUp;
			TreeViewAfdrukbladen.MouseDoubleClick += TreeViewAfdrukbladen_MouseDoubleClick;
			TreeViewAfdrukbladen.MouseEnter += TreeViewAfdrukbladen_MouseEnter;
			TreeViewAfdrukbladen.SelectedItemChanged += TreeViewAfdrukbladen_SelectedItemChanged;
			// Expanded and Collapsed are routed events raised on each TreeViewItem; adding the
			// handlers on the tree catches them as they bubble up from every item, including items
			// added after this call.
			TreeViewAfdrukbladen.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeViewItem_Expanded));
			TreeViewAfdrukbladen.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(TreeViewItem_Collapsed));
			// GotFocus and LostFocus bubble, so these fire when focus moves to or from any item
			// inside the tree, not only the tree itself.
			TreeViewAfdrukbladen.GotFocus += TreeViewAfdrukbladen_GotFocus;
			TreeViewAfdrukbladen.LostFocus += TreeViewAfdrukbladen_LostFocus;

			TreeViewViewsZonderSheets = (TreeView)FindName(nameof(TreeViewViewsZonderSheets));
			TreeViewViewsZonderSheets.MouseRightButtonUp += TreeViewViewsZonderSheets_MouseRightButtonUp;
			TreeViewViewsZonderSheets.MouseUp += TreeViewViewsZonderSheets_MouseUp;
			TreeViewViewsZonderSheets.MouseDoubleClick += TreeViewViewsZonderSheets_MouseDoubleClick;

			tabitemFamilies = (TabItem)FindName(nameof(tabitemFamilies));
			tabitemFamilies.MouseUp += TabItemFamilies_MouseUp;

			tboxFilterFamilies = (TextBox)FindName(nameof(tboxFilterFamilies));
			tboxFilterFamilies.TextChanged += tboxFilterFamilies_TextChanged;

			btnZoekOpInBCB = (Button)FindName(nameof(btnZoekOpInBCB));
			btnZoekOpInBCB.Click += btnZoekOpInBCB_Click;

			ListBoxFamilies2D = (ListBox)FindName(nameof(ListBoxFamilies2D));
			// The 2D list and the main families list share all three handlers, so each handler has
			// to tell from its sender which list raised the event.
			ListBoxFamilies2D.MouseUp += ListBoxFamilies_MouseUp;
			ListBoxFamilies2D.SelectionChanged += ListBoxFamilies_SelectionChanged;
			ListBoxFamilies2D.MouseRightButtonUp += ListBoxFamilies_MouseRightButtonUp;

			ListBoxFamilies = (ListBox)FindName(nameof(ListBoxFamilies));
			ListBoxFamilies.MouseUp += ListBoxFamilies_MouseUp;
			ListBoxFamilies.SelectionChanged += ListBoxFamilies_SelectionChanged;
			ListBoxFamilies.MouseRightButtonUp += ListBoxFamilies_MouseRightButtonUp;

			ListBoxTabCategories = (ListBox)FindName(nameof(ListBoxTabCategories));
			ListBoxTabCategories.MouseUp += ListBoxTabCategories_MouseUp;

			tabitemGroups = (TabItem)FindName(nameof(tabitemGroups));
			tabitemGroups.MouseUp += TabItemGroups_MouseUp;
			tabitemGroups.MouseDown += TabitemGroups_MouseDown;

			tboxFilterGroups = (TextBox)FindName(nameof(tboxFilterGroups));
			tboxFilterGroups.TextChanged += tboxFilterGroups_TextChanged;

			TreeViewGroups = (TreeView)FindName(nameof(TreeViewGroups));
			TreeViewGroups.MouseRightButtonUp += TreeViewGroups_MouseRightButtonUp;
			TreeViewGroups.MouseUp += TreeViewGroups_MouseUp;
			TreeViewGroups.MouseDoubleClick += TreeViewGroups_MouseDoubleClick;

			ListBoxGroups = (ListBox)FindName(nameof(ListBoxGroups));
			ListBoxGroups.MouseUp += ListBoxGroups_MouseUp;
			ListBoxGroups.SelectionChanged += ListBoxGroups_SelectionChanged;
			ListBoxGroups.MouseRightButtonUp += ListBoxGroups_MouseRightButtonUp;

			// Menus are created as the last step, so they stay null if any lookup above throws.
			BuildContextMenus();
		}

		/// <summary>
		/// Each menu gets fresh MenuItem instances even where menus list the same action, because a
		/// WPF MenuItem can have only one logical parent, and adding one item to two menus throws
		/// InvalidOperationException. A handler used in several menus runs the same method from
		/// each.
		/// </summary>
		private void BuildContextMenus()
		{
			// Method group arguments such as RenameLevel_Click become delegates bound to this
			// page, so the static CreateMenuItem still attaches instance handlers.
			LevelContextMenu = CreateContextMenu(
				CreateMenuItem(RenameLevel_Click),
				CreateMenuItem(DeleteLevel_Click),
				CreateMenuItem(InsertLevelAbove_Click),
				CreateMenuItem(InsertLevelUnder_Click),
				CreateMenuItem(InsertFloorPlan_Click),
				CreateMenuItem(InsertElevation_Click),
				CreateMenuItem(InsertSection_Click),
				CreateMenuItem(InsertDetail_Click),
				CreateMenuItem(InsertCamera_Click),
				CreatePerspectiveMenuItem(),
				CreateMenuItem(BrowserOrganisationSheets_Click),
				CreateMenuItem(Configuration_Click));

			// Repeats LevelContextMenu's items, with the three duplicate-view actions added after
			// InsertDetail_Click.
			LevelViewContextMenu = CreateContextMenu(
				CreateMenuItem(RenameLevel_Click),
				CreateMenuItem(DeleteLevel_Click),
				CreateMenuItem(InsertLevelAbove_Click),
				CreateMenuItem(InsertLevelUnder_Click),
				CreateMenuItem(InsertFloorPlan_Click),
				CreateMenuItem(InsertElevation_Click),
				CreateMenuItem(InsertSection_Click),
				CreateMenuItem(InsertDetail_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(InsertCamera_Click),
				CreatePerspectiveMenuItem(),
				CreateMenuItem(BrowserOrganisationSheets_Click),
				CreateMenuItem(Configuration_Click));

			// The five view-type menus all start with the delete and open actions, share the three
			// duplicate actions and end with a print action for their own view type.
			View3DContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteCboxItem_Click),
				CreateMenuItem(OpenAfdrukCboxItem_Click),
				CreateMenuItem(InsertDefault3D_Click),
				CreateMenuItem(InsertCamera_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(PrintView3D_Click));

			PlanViewContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteCboxItem_Click),
				CreateMenuItem(OpenAfdrukCboxItem_Click),
				CreateMenuItem(InsertFloorPlan_Click),
				CreateMenuItem(InsertCeilingPlan_Click),
				CreateMenuItem(InsertStructuralPlan_Click),
				CreateMenuItem(InsertAreaPlan_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(PrintViewPlgr_Click));

			ElevationContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteCboxItem_Click),
				CreateMenuItem(OpenAfdrukCboxItem_Click),
				CreateMenuItem(InsertElevation_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(PrintViewAanz_Click));

			SectionContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteCboxItem_Click),
				CreateMenuItem(OpenAfdrukCboxItem_Click),
				CreateMenuItem(InsertSection_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(PrintViewDrsn_Click));

			DetailContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteCboxItem_Click),
				CreateMenuItem(OpenAfdrukCboxItem_Click),
				CreateMenuItem(InsertDetail_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(PrintViewDet_Click));

			// Unlike the view-type menus, this one has no print item and ends with
			// Configuration_Click.
			ViewNameContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteCboxItem_Click),
				CreateMenuItem(OpenAfdrukCboxItem_Click),
				CreateMenuItem(PlaatsElevationCboxItem_Click),
				CreateMenuItem(PlaatsSectionCboxItem_Click),
				CreateMenuItem(PlaatsDetailCboxItem_Click),
				CreateMenuItem(DuplicateView_Click),
				CreateMenuItem(DuplicateViewWithDetailling_Click),
				CreateMenuItem(DuplicateViewAsDependet_Click),
				CreateMenuItem(Configuration_Click));

			PhasesContextMenu = CreateContextMenu(
				CreateMenuItem(OpenDialogPhases_Click),
				CreateMenuItem(Configuration_Click));

			// Holds the same eight create actions in the same order as TablesContextMenu, followed
			// by delete and duplicate, ten items in all.
			TableItemContextMenu = CreateContextMenu(
				CreateMenuItem(CreateScheduleItem_Click),
				CreateMenuItem(CreateLegendItem_Click),
				CreateMenuItem(CreateKeyNoteLegendItem_Click),
				CreateMenuItem(CreateMaterialTakeofItem_Click),
				CreateMenuItem(CreateSheetlijstItem_Click),
				CreateMenuItem(CreateNoteBlockItem_Click),
				CreateMenuItem(CreateViewlijstItem_Click),
				CreateMenuItem(CreateDraftingViewItem_Click),
				CreateMenuItem(DeleteScheduleItem_Click),
				CreateMenuItem(DuplicateScheduleItem_Click));

			TablesContextMenu = CreateContextMenu(
				CreateMenuItem(CreateScheduleItem_Click),
				CreateMenuItem(CreateLegendItem_Click),
				CreateMenuItem(CreateKeyNoteLegendItem_Click),
				CreateMenuItem(CreateMaterialTakeofItem_Click),
				CreateMenuItem(CreateSheetlijstItem_Click),
				CreateMenuItem(CreateNoteBlockItem_Click),
				CreateMenuItem(CreateViewlijstItem_Click),
				CreateMenuItem(CreateDraftingViewItem_Click));

			SheetContextMenu = CreateContextMenu(
				CreateMenuItem(RenameSheetItem_Click),
				CreateMenuItem(DeleteSheetItem_Click),
				CreateMenuItem(OpenSheet_Click),
				CreateMenuItem(CreateSheetItem_Click),
				CreateMenuItem(DuplicateSheetItem_Click),
				CreateMenuItem(DuplicateSheetWithDetaillingItem_Click),
				CreateMenuItem(DuplicateSheetAsDependetItem_Click),
				CreateMenuItem(PrintSheetItem_Click),
				CreateMenuItem(SelectAllSheetItems_Click),
				CreateMenuItem(BrowserOrganisationSheets_Click),
				CreateMenuItem(Configuration_Click));

			ViewWithoutSheetContextMenu = CreateContextMenu(
				CreateMenuItem(DeleteView_Click),
				CreateMenuItem(PlaceOnSheetItem_Click),
				CreateMenuItem(OpenView2_Click),
				CreateMenuItem(Configuration_Click));

			ViewportContextMenu = CreateContextMenu(
				CreateMenuItem(RemoveFromSheetItem_Click),
				CreateMenuItem(ReplaceViewOnSheet_Click),
				CreateMenuItem(OpenView_Click),
				CreateMenuItem(ViewNaarVoorgrond_Click));

			FamilyContextMenu = CreateContextMenu(
				CreateMenuItem(RenameFamItem_Click),
				CreateMenuItem(EditFamItem_Click),
				CreateMenuItem(DeleteFamItem_Click));

			GroupContextMenu = CreateContextMenu(
				CreateMenuItem(RenameGroupItem_Click),
				CreateMenuItem(EditGroupItem_Click));
		}

		/// <summary>
		/// Non-static because it attaches this page's own handlers directly. The item has both a
		/// MouseUp and a Click handler, so one click on it may reach both. Each call returns a new
		/// item, so the two level menus each get their own.
		/// </summary>
		private MenuItem CreatePerspectiveMenuItem()
		{
			var menuItem = new MenuItem();

			menuItem.MouseUp += ShowPerspective_MouseUp;
			menuItem.Click += ShowPerspective_Click;

			return menuItem;
		}

		/// <summary>
		/// Static because the click delegate already carries its target page; the new item gets
		/// only that one Click handler.
		/// </summary>
		private static MenuItem CreateMenuItem(RoutedEventHandler click)
		{
			var menuItem = new MenuItem();

			menuItem.Click += click;

			return menuItem;
		}

		/// <summary>
		/// Adds the items in argument order, so the order of the arguments is the order of the menu
		/// entries; with no arguments it returns an empty menu.
		/// </summary>
		private static ContextMenu CreateContextMenu(params MenuItem[] menuItems)
		{
			var contextMenu = new ContextMenu();

			foreach (var menuItem in menuItems)
			{
				contextMenu.Items.Add(menuItem);
			}

			return contextMenu;
		}

		#endregion
	}
}
