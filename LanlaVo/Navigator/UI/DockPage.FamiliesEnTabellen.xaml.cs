/*
 * Handles the dock page's tab control, family search box, family and category lists, and the
 * context-menu actions for families, schedules and sheets. Most handlers copy the chosen item into
 * fields on m_Handler, such as active family name and index, search filter, new names, and
 * schedule or sheet index, and then call MakeRequest with a RequestId, so the model change itself
 * happens where that request is served. The CancelMouseUp and Activating flags gate most handlers.
 * The family list's left and right mouse-up handlers set CancelMouseUp, and entering a list item
 * clears it again. The right-click handler stores the hovered item's position in ListIndexRM,
 * which the context-menu actions read and then reset to -1.
 */
namespace LanlaVo.Navigator.UI;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using static RevitDBBImport.converteer;
using SharedParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using View = Autodesk.Revit.DB.View;
using Grid = System.Windows.Controls.Grid;
using DialogResult = System.Windows.Forms.DialogResult;

public partial class DockPage : Page
{
	/// <summary>
	/// Maps the selected tab's header text, matched as an exact string, to the matching button
	/// handler. It calls the handler only when m_TabbladStatus is not already that tab, so
	/// reselecting the current tab does not reload it. An unknown header only clears CancelMouseUp.
	/// </summary>
	private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// No tab load starts while a family click is being handled or the page is activating.
		if (this.CancelMouseUp || this.Activating)
		{
			return;
		}

		if (tabControl.SelectedItem is TabItem tItem)
		{
			switch (tItem.Header.ToString())
			{
				case "Views":
					if (m_TabbladStatus != Tabbladstatus.Views)
					{
						btnViews_Click(sender, e);
						// Clearing CancelMouseUp after the load lets the next list click be
						// handled again.
						this.CancelMouseUp = false;
					}
					break;
				case "Tabellen":
					if (m_TabbladStatus != Tabbladstatus.Tabellen)
					{
						btnTabellen_Click(sender, e);
						this.CancelMouseUp = false;
					}
					break;
				case "Afdrukken":
					if (m_TabbladStatus != Tabbladstatus.Afdrukbladen)
					{
						btnAfdrukbladen_Click(sender, e);
						this.CancelMouseUp = false;
					}
					break;

				case "Families":
					if (m_TabbladStatus != Tabbladstatus.Families)
					{
						btnFamilies_Click(sender, e);
						this.CancelMouseUp = false;
					}
					break;
				case "Groepen":
					if (m_TabbladStatus != Tabbladstatus.Groepen)
					{
						btnGroepen_Click(sender, e);
						this.CancelMouseUp = false;
					}
					break;

				default:
					this.CancelMouseUp = false;
					break;
			}
		}
	}
	private void ListBoxFamilies_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
	}

	/// <summary>
	/// Refilters the family list only when the trimmed text really changed. For example, "deur"
	/// followed by "deur " trims to the same value, so dialogWaardeGewijzigd is false and nothing
	/// is refiltered or sent to the handler.
	/// </summary>
	private void tboxFilterFamilies_TextChanged(object sender, TextChangedEventArgs e)
	{
		if (this.CancelMouseUp || this.Activating)
		{
			return;
		}

		if (e != null)
		{
			e.Handled = true;
		}

		// The comparison must come before the assignment on the next line; swapped, it would
		// always be false.
		bool dialogWaardeGewijzigd = this.FamiliesZoekFilter != tboxFilterFamilies.Text.Trim();

		this.FamiliesZoekFilter = tboxFilterFamilies.Text.Trim();
		if (dialogWaardeGewijzigd)
		{
			// Als FamiliesZoekFilter is gewijzigd:
			// Maak een lijst van Zoekwoorden
			m_LijstFamiliesZoekFilter = UpdateFamiliesZoekFilterWoorden();

			// Filter de Lijst
			FilterFamilyList(this.FamiliesActiveTabIs2D, true);

			// Update de huidige aanvraag met de dialoogwaarden.
			m_Handler.FamiliesZoekFilter = this.FamiliesZoekFilter;
		}
	}

	/// <summary>
	/// Clearing the old parent Grid's children detaches the list box, because a WPF element can
	/// have only one logical parent and adding it elsewhere while still attached throws. Every
	/// other child of that old grid is removed with it.
	/// </summary>
	private void AddListBoxToGrid(Grid grid, ListBox listbox)
	{
		// ref: http://stackoverflow.com/questions/1176030/change-parent-of-control-i-e-move-a-control-from-one-parent-control-to-another/1176046#1176046
		if (listbox.Parent is Grid oldParent) { oldParent.Children.Clear(); }
		grid.Children.Add(this.ListBoxFamilies);
	}

	/// <summary>
	/// Places the clicked family. It resolves the item to a FamilyRecord in
	/// m_Handler.FamiliesLijst, and falls back to KiesDeJuisteFamily when no Family object is found
	/// or it is no longer valid. It lets the user pick a type when the family has more than one,
	/// then requests PlaatsFamily.
	/// </summary>
	private void ListBoxFamilies_MouseUp(object sender, MouseButtonEventArgs e)
	{
		// Controleer huidigeTab index voordat we aan het proberen zijn te zoeken naar een familienaam
		bool FamiliesActiveTab2D = this.FamiliesActiveTabIs2D;
		if (this.CancelMouseUp)
		{
			return;
		}

		// Because && binds tighter than ||, each side checks only the list that belongs to the
		// active tab: the 2D list when FamiliesActiveTab2D is true, the other list otherwise.
		if (ListBoxFamilies2D.SelectedItem == null && FamiliesActiveTab2D || ListBoxFamilies.SelectedItem == null && !FamiliesActiveTab2D)
		{
			return;
		}

		if (e != null)
		{
			e.Handled = true;
		}
		// CancelMouseUp stays set after this handler and blocks further mouse-up, filter and tab
		// handling until the pointer enters a list item again.
		this.CancelMouseUp = true;

		FamilyItem CurrentlyVisibleItem = null;
		if (FamiliesActiveTab2D)
		{
			CurrentlyVisibleItem = ListBoxFamilies2D.SelectedItem as FamilyItem;
		}
		else
		{
			CurrentlyVisibleItem = ListBoxFamilies.SelectedItem as FamilyItem;
		}

		string ct = CurrentlyVisibleItem.Tag.ToString();
		// The item's own Index, not the list box position, is used below as the position in
		// FamiliesLijst.Families.
		m_Handler.ActieveFamilyIndx = CurrentlyVisibleItem.Index;

		if (m_Handler.FamiliesLijst.Families is { } FamiliesListCount)
		{
			Family actieveFamily = null;
			Element actieveFamObject = null;
			string naam = string.Empty;
			int indx = m_Handler.ActieveFamilyIndx;
			// An out-of-range index leaves family, element and name empty. The record then counts
			// as not a system family, so the code goes into the KiesDeJuisteFamily fallback.
			if (indx < FamiliesListCount.Count && indx >= 0)
			{
				actieveFamily = FamiliesListCount[indx].Family;
				actieveFamObject = FamiliesListCount[indx].Element;
				naam = FamiliesListCount[indx].FamilyName;
			}

			bool systemFamilie = false;
			// A record with an Element but no Family is checked for being a system family. Such
			// elements skip the fallback and the type picker and are placed through the element
			// branch at the end.
			if (actieveFamObject is { } aFO && actieveFamily == null)
			{
				systemFamilie = ZenneZo.Utils.ElementIsSystemFamily(aFO);
			}

			if (!systemFamilie)
			{
				if (actieveFamily == null || (!actieveFamily.IsValidObject))
				{
					// KiesDeJuisteFamily reads ListIndexRM as the list position, so ListIndexRM
					// holds the selected index only for this call. It is reset to -1 right after,
					// so no stale context-menu index remains.
					this.ListIndexRM = FamiliesActiveTab2D ? ListBoxFamilies2D.SelectedIndex : ListBoxFamilies.SelectedIndex;
					KiesDeJuisteFamily(out FamilyCommon.FamilyRecord actFamRec, out naam, out string orgNaam);
					this.ListIndexRM = -1;
					if (actFamRec != null)
					{
						actieveFamily = actFamRec.Family;
						actieveFamObject = actFamRec.Element;
						naam = actFamRec.FamilyName;
					}
				}
			}

			if ((actieveFamily != null))
			{
				m_Handler.ActieveFamily = naam;
				m_Handler.ActieveFamilySymbol = string.Empty;

				PickFamilySymbol pickFamilySymbol = new PickFamilySymbol();
				if (m_UIApp == null)
				{
					this.DoGetHandlers();
				}

				pickFamilySymbol.UiApplication = m_UIApp;
				pickFamilySymbol.FillDialog(actieveFamily);
				// Ignore is the default, so a family with one type or none skips the dialog and is
				// still placed. Any dialog result other than OK, such as Cancel, places nothing.
				DialogResult dr = DialogResult.Ignore;
				if (pickFamilySymbol.Count > 1)
				{
					dr = pickFamilySymbol.ShowDialog();
				}

				if (dr == DialogResult.OK)
				{
					m_Handler.ActieveFamilySymbol = pickFamilySymbol.FamilySymbolName;
					MakeRequest(RequestId.PlaatsFamily);
				}

				if (dr == DialogResult.Ignore)
				{
					MakeRequest(RequestId.PlaatsFamily);
				}
			}
			else if ((actieveFamObject != null))
			{
				MakeRequest(RequestId.PlaatsFamily);
			}
		}
	}

	// ListBox die met het Binden aangemaakt is, bevat twee tabs voor PNT en 2D items.
	private void ListBoxTabCategories_MouseUp(object sender, MouseButtonEventArgs e)
	{
		// Clicking a category refills only the family list for the current 2D or non-2D state from
		// FamiliesActiveTab and shows that list alone. m_Handler.ActieveFamily first gets the tab
		// name, then the first item's Tag when the refilled list is not empty.
		if (this.CancelMouseUp)
		{
			return;
		}

		if (e != null)
		{
			e.Handled = true;
		}

		bool FamiliesActiveTab2D = this.FamiliesActiveTabIs2D;

		m_Handler.ActieveFamily = this.FamiliesActiveTab;

		Visibility zichtbaar = Visibility.Visible;
		// Hidden, unlike Collapsed, keeps the hidden list's layout space, so the visible list
		// keeps its position.
		Visibility onzichtbaar = Visibility.Hidden;

		// Controleer huidigeTab index voordat we aan het proberen zijn te zoeken naar een familienaam
		if (FamiliesActiveTab2D)
		{
			ListBoxFamilies2D.Items.Clear();
			this.GetFamiliesNaarListBox(this.ListBoxFamilies2D, this.FamiliesActiveTab);
			ListBoxFamilies2D.Visibility = zichtbaar;
			ListBoxFamilies.Visibility = onzichtbaar;

			if (ListBoxFamilies2D.Items.Count > 0)
			{
				m_Handler.ActieveFamily = (ListBoxFamilies2D.Items[0] as FamilyItem).Tag.ToString();
			}
		}
		else
		{
			ListBoxFamilies.Items.Clear();
			this.GetFamiliesNaarListBox(this.ListBoxFamilies, this.FamiliesActiveTab);
			ListBoxFamilies.Visibility = zichtbaar;
			ListBoxFamilies2D.Visibility = onzichtbaar;

			if (ListBoxFamilies.Items.Count > 0)
			{
				m_Handler.ActieveFamily = (ListBoxFamilies.Items[0] as FamilyItem).Tag.ToString();
			}
		}
	}
	/// <summary>
	/// Refills the shared ListBoxFamilies for the clicked tab's header and moves it into that tab's
	/// content Grid. m_FamilyCategoryGrid remembers which grid now holds it, so the next click can
	/// empty that grid first.
	/// </summary>
	private void TabItem_MouseUp(object sender, MouseButtonEventArgs e)
	{
		if (this.CancelMouseUp)
		{
			return;
		}

		if (e != null)
		{
			e.Handled = true;
		}

		var lb = this.ListBoxFamilies;
		TabItem clickedTabItem = sender as TabItem;

		m_Handler.ActieveFamily = clickedTabItem.Content.ToString();

		// Precondition: the clicked tab's Content is a Grid, because it is cleared and used as the
		// new parent.
		Grid myGrid = clickedTabItem.Content as Grid;

		myGrid.Children.Clear();

		if (m_FamilyCategoryGrid is { } fcGrid)
		{
			fcGrid.Children.Clear();
		}

		this.GetFamiliesNaarListBox(lb, clickedTabItem.Header.ToString());

		this.ListBoxFamilies = lb;
		this.AddListBoxToGrid(myGrid, this.ListBoxFamilies);
		m_FamilyCategoryGrid = myGrid;
	}

	/// <summary>
	/// Records the position of the group item under the pointer for a later right-click. It also
	/// clears CancelMouseUp and Activating, which re-enables the click and tab handlers. If sender
	/// is not a ListBoxItem, the exception is swallowed and the previous index is kept; content not
	/// found in the list gives -1.
	/// </summary>
	private void OnMouseEnterGroupItem(object sender, MouseEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}

		try
		{
			m_MouseListBoxItemIndex = this.ListBoxGroups.Items.IndexOf((sender as ListBoxItem).Content);
		}
		catch (Exception)
		{
			// Ignore
		}
		this.CancelMouseUp = false;
		this.Activating = false;
	}

	/// <summary>
	/// Same as for groups, but the index is looked up in whichever family list the active tab
	/// shows. That index is what the right-click handler copies into ListIndexRM.
	/// </summary>
	private void OnMouseEnterFamilyItem(object sender, MouseEventArgs e)
	{
		if (e != null)
		{
			e.Handled = true;
		}

		try
		{
			if (FamiliesActiveTabIs2D)
			{
				m_MouseListBoxItemIndex = ListBoxFamilies2D.Items.IndexOf((sender as ListBoxItem).Content);
			}
			else
			{
				m_MouseListBoxItemIndex = ListBoxFamilies.Items.IndexOf((sender as ListBoxItem).Content);
			}
		}
		catch (Exception)
		{
			// Ignore
		}
		CancelMouseUp = false;
		this.Activating = false;
	}

	/// <summary>
	/// Opens the family context menu and stores the hovered item's position in ListIndexRM. The
	/// rename, delete and edit actions need that value to be at least 0. ActieveFamily is updated
	/// from the selected item's Tag only when both family lists have a selection.
	/// </summary>
	private void ListBoxFamilies_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
	{
		if (this.CancelMouseUp)
		{
			return;
		}

		bool FamiliesActiveTab2D = this.FamiliesActiveTabIs2D;
		FamilyItem CurrentlyVisibleItem = null;
		ListBox lb;
		if (ListBoxFamilies2D.SelectedItem != null && ListBoxFamilies.SelectedItem != null)
		{
			if (FamiliesActiveTab2D)
			{
				CurrentlyVisibleItem = ListBoxFamilies2D.SelectedItem as FamilyItem;
			}
			else
			{
				CurrentlyVisibleItem = ListBoxFamilies.SelectedItem as FamilyItem;
			}

			if (CurrentlyVisibleItem == null)
			{
				return;
			}

			string merk = string.Empty;
			if (CurrentlyVisibleItem.Tag != null)
			{
				merk = CurrentlyVisibleItem.Tag.ToString();
			}
			this.m_Handler.ActieveFamily = merk;
		}

		this.contextmenu = this.FindResource("cmMenuListBoxFamilies") as ContextMenu;
		this.contextmenu.PlacementTarget = sender as ListBoxItem;
		this.contextmenu.IsOpen = true;

		if (e != null)
		{
			e.Handled = true;
		}

		this.CancelMouseUp = true;
		lb = sender as ListBox;

		// m_MouseListBoxItemIndex comes from the last OnMouseEnterFamilyItem, so the item under
		// the pointer, not necessarily the selected one, is the menu's target.
		this.ListIndexRM = this.m_MouseListBoxItemIndex;
		if (FamiliesActiveTab2D)
		{
			this.ListBoxFamilies2D.SelectedIndex = lb.SelectedIndex;
		}
		else
		{
			this.ListBoxFamilies.SelectedIndex = lb.SelectedIndex;
		}

		this.m_CommandMenuStatus = CommandMenuStatus.Families;
	}

	/// <summary>
	/// Resolves the family that a context-menu action works on. It takes the Tag of the list item
	/// at ListIndexRM as ActieveFamily and reloads FamiliesLijst for the selected category tab. It
	/// then looks for the first record whose FamilyName equals that name exactly. If none matches,
	/// it uses the record at the clicked position, with a negative position clamped to 0. The
	/// outputs are that record or null, the resolved name, and orgnaam, the name before lookup or
	/// the fallback record's name.
	/// </summary>
	private void KiesDeJuisteFamily(out FamilyCommon.FamilyRecord actieveFamRec, out string naam, out string orgnaam)
	{
		// The handler's index is overwritten with the clicked item's index, because the stored index
		// may point at a different item.
		this.m_Handler.ActieveFamilyIndx = this.ListIndexRM; // Anders leest hij namelijk iets verkeerds uit.
		string actieveFamilyNaam = string.Empty;

		ListBox lbFam = this.FamiliesActiveTabIs2D ? this.ListBoxFamilies2D : this.ListBoxFamilies;
		FamilyItem CurrentlyVisibleItem = null;
		// When the index is outside the list, ActieveFamily keeps its earlier value and the name
		// search uses that.
		if ((lbFam.Items.Count > 0) && (lbFam.Items.Count > this.m_Handler.ActieveFamilyIndx) && (this.m_Handler.ActieveFamilyIndx >= 0))
		{
			CurrentlyVisibleItem = lbFam.Items[this.m_Handler.ActieveFamilyIndx] as FamilyItem;
			string merk = CurrentlyVisibleItem.Merk;
			this.m_Handler.ActieveFamily = CurrentlyVisibleItem.Tag.ToString();
			this.m_Handler.FamiliesZoekFilter = this.FamiliesZoekFilter;
		}

		naam = this.m_Handler.ActieveFamily;
		orgnaam = this.m_Handler.ActieveFamily;
		// indx is read after ListIndexRM was copied in, so the fallback uses the clicked position.
		// For example, ListIndexRM 3 with no name match and 5 records uses record 3; with only 2
		// records nothing is chosen and actieveFamRec stays null.
		int indx = this.m_Handler.ActieveFamilyIndx;
		actieveFamRec = null;

		// Zoek vervolgens het Revit Family Object met FamilyCommon!
		FamilyTabItem clickedTabItem = null;
		// With an empty category list no reload happens and actieveFamRec stays null.
		if (ListBoxTabCategories.Items.Count > 0)
		{
			clickedTabItem = ListBoxTabCategories.Items[ListBoxTabCategories.SelectedIndex] as FamilyTabItem;
		}

		if (clickedTabItem != null)
		{
			string huidigeFamilyTab = clickedTabItem.Tag.ToString();
			// The reload runs before Families is read, so the search covers the list for the
			// selected tab's Tag.
			this.m_Handler.FamiliesLijst.ReadFamilies(this.doc, huidigeFamilyTab);

			List<FamilyCommon.FamilyRecord> li = this.m_Handler.FamiliesLijst.Families;
			bool fGevonden = false;
			if (li.Count > 0)
			{
				if (!string.IsNullOrEmpty(this.m_Handler.ActieveFamily))
				{
					int i = 0;
					foreach (FamilyCommon.FamilyRecord famRec in li)
					{
						if (famRec.FamilyName.Equals(this.m_Handler.ActieveFamily))
						{
							naam = famRec.FamilyName;
							this.m_Handler.ActieveFamilyIndx = i;
							actieveFamRec = famRec;
							fGevonden = true;
							break;
						}
						i++;
					}
				}
			}

			if (!fGevonden)
			{
				if (indx < 0)
				{
					indx = 0;
				}

				if ((li.Count > 0) && (indx < li.Count))
				{
					FamilyCommon.FamilyRecord famRec = li[indx];
					naam = famRec.FamilyName;
					orgnaam = naam;
					this.m_Handler.ActieveFamily = naam;
					this.m_Handler.ActieveFamilyIndx = indx;
					actieveFamRec = famRec;

					if (actieveFamRec == null)
					{
						foreach (FamilyCommon.FamilyRecord famRec2 in li)
						{
							if (naam.IndexOf(famRec2.FamilyCaptionTrim) == 0)
							{
								naam = famRec2.FamilyName;
								orgnaam = naam;
								this.m_Handler.ActieveFamily = naam;
								this.m_Handler.ActieveFamilyIndx = indx;
								actieveFamRec = famRec2;

								return;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds a proposed name with FamilyCommon.GeefVoorstelFamilyNaam, then replaces it with the
	/// local overload's result whenever a record was found and the two differ. It shows
	/// RenameFamilyForm and requests WijzigFamilyNaam only when the trimmed new name is not empty
	/// and differs from orgnaam.
	/// </summary>
	private void RenameFamItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			return;
		}

		this.KiesDeJuisteFamily(out FamilyCommon.FamilyRecord actieveFamRec, out string naam, out string orgnaam);

		string new_name = FamilyCommon.GeefVoorstelFamilyNaam(this.doc, naam);
		RevitDBBImport.converteer.FamilyNameOpbouw new_family = null;
		string NLSfBCode = string.Empty;

		Family fam = null;
		if (actieveFamRec != null)
		{
			bool systemFamilie = false;
			if (actieveFamRec.Element is { } aFE && actieveFamRec.Family == null)
			{
				systemFamilie = ZenneZo.Utils.ElementIsSystemFamily(aFE);
			}

			if (!systemFamilie)
			{
				fam = actieveFamRec.Family;
				// orgnaam becomes the model's Family or Element Name, so the request carries the
				// model's current name rather than the list caption.
				orgnaam = actieveFamRec.Family.Name;
			}
			else
			{
				orgnaam = actieveFamRec.Element.Name;
			}

			string tmpNew_name = this.GeefVoorstelFamilyNaam(this.doc, naam, actieveFamRec, out NLSfBCode, out new_family);
			// If the local proposal is empty it still replaces the other one, and the fallback
			// below then gives "family".
			if (new_name != tmpNew_name)
			{
				new_name = tmpNew_name;
			}
		}

		if (string.IsNullOrEmpty(new_name))
		{
			new_name = "family";
		}

		RenameFamilyForm frm = new RenameFamilyForm()
		{
			PreviousName = naam,
			NewName = new_name,
			RevitDoc = this.doc,
			RevitFam = fam
		};

		if (new_family is { } nF)
		{
			frm.NLSfBCode = nF.NlSfbCode;
			frm.Fabrikant = nF.Fabrikant;
		}

		string category = string.Empty;
		// With a Family object, the category comes from its FamilyCategory. Otherwise naam is
		// assigned to the static FamilynameOpbouw, its category abbreviation is read and mapped.
		// GeefVoorstelFamilyNaam reads that same static object.
		if (actieveFamRec != null && actieveFamRec.Family is { } actieveFamRecFamily)
		{
			category = actieveFamRecFamily.FamilyCategory.Name.ToString();
		}
		else
		{
			FamilynameOpbouw.FamilyName = naam;
			category = FamilynameOpbouw.FamilyCategory;
			category = CategorieMappingProvider.GeefCategorieVanuitAfkorting(category);
		}

		frm.FillDialog(naam, category);

		if (frm.ShowDialog() == DialogResult.OK)
		{
			naam = frm.NewName;
			if (!string.IsNullOrEmpty(naam))
			{
				naam = naam.Trim();
			}

			string nieuweNLSfBCode = frm.NLSfBCode;
			string omschrijving = frm.Omschrijving;

			if ((!string.IsNullOrEmpty(naam)) && (orgnaam != naam))
			{
				this.m_Handler.OudeFamilyNaam = orgnaam;
				this.m_Handler.NieuweFamilyNaam = naam;

				// Dit omdat er extra code kon zijn ingevoerd, maar NLSfBCode niet gewijzigd is.
				if (NLSfBCode.Equals(nieuweNLSfBCode))
				{
					// For example, if the proposal's code was "21" and the form still shows "21",
					// an empty code is sent; if the form shows "22", "22" is sent.
					nieuweNLSfBCode = string.Empty;
				}

				this.m_Handler.NieuweOmschrijving = omschrijving;

				this.m_Handler.NieuweNLSfBCode = nieuweNLSfBCode;

				this.VerversLijst = true;

				this.MakeRequest(RequestId.WijzigFamilyNaam);
			}
		}

		// The index is cleared on every path after the guard, including a cancelled dialog.
		ListIndexRM = -1;
	}

	/// <summary>
	/// Proposes a family name for the record. For a loadable family it reads UNIFORMAT_CODE and the
	/// manufacturer in that order, so values[0] is the code and values[1] the manufacturer. It maps
	/// system-family type categories, fills a fresh FamilyNameOpbouw and rebuilds the name with
	/// HerbouwFamilyName. It returns an empty string and a null New_Family when the document is
	/// invalid or there is no record.
	/// </summary>
	private string GeefVoorstelFamilyNaam(Autodesk.Revit.DB.Document doc, string naam, FamilyCommon.FamilyRecord actieveFamRec, out string NLSfBCode, out RevitDBBImport.converteer.FamilyNameOpbouw New_Family)
	{
		string new_name = string.Empty;
		NLSfBCode = string.Empty;
		New_Family = null;
		if (doc == null || (!doc.IsValidObject))
		{
			return new_name;
		}

		if (actieveFamRec == null)
		{
			return new_name;
		}

		string fabrikant = string.Empty;
		List<BuiltInParameter> bis = new List<BuiltInParameter>();
		bis.Add(BuiltInParameter.UNIFORMAT_CODE);
		bis.Add(BuiltInParameter.ALL_MODEL_MANUFACTURER);
		List<string> values;
		if (actieveFamRec.Family is { } actieveFamRecFamily)
		{
			values = ZenneZo.Utils.GetParmValuesFromFamily(doc, actieveFamRecFamily, bis);
			if (values != null)
			{
				if (values.Count >= 1)
				{
					NLSfBCode = values[0];
				}
				if (values.Count >= 2)
				{
					fabrikant = values[1];
				}
			}
		}

		if (actieveFamRec.Family == null)
		{
			bool systemFamilie = ZenneZo.Utils.ElementIsSystemFamily(actieveFamRec.Element);
			if (systemFamilie)
			{
				// The comparison is case-insensitive through ToUpper, and the mapped value is
				// written back into the passed record's FamilyCategory. For example, "WallType"
				// becomes "Walls".
				if (actieveFamRec.FamilyCategory.ToUpper() == "WALLTYPE")
				{
					actieveFamRec.FamilyCategory = "Walls";
				}
				else if (actieveFamRec.FamilyCategory.ToUpper() == "FLOORTYPE")
				{
					// Kijk uit! Er is bij floors ook neergelegd betonvloeren in beton.
					// Die zouden eigenlijk aan betonvloeren moeten worden toegewezen.
					// Maar dat werkt op deze wijze niet.
					actieveFamRec.FamilyCategory = "Floors";
				}
				else if (actieveFamRec.FamilyCategory.ToUpper() == "ROOFTYPE")
				{
					actieveFamRec.FamilyCategory = "Roofs";
				}
				else if (actieveFamRec.FamilyCategory.ToUpper() == "CEILINGTYPE")
				{
					actieveFamRec.FamilyCategory = "Ceilings";
				}
			}

			// A system family with no parameter code falls back to the record's own SfbCode.
			if (systemFamilie && (string.IsNullOrEmpty(NLSfBCode)) && (actieveFamRec != null)
				&& (!string.IsNullOrEmpty(actieveFamRec.SfbCode)))
			{
				// Voorbeeld: Default-OudeComponentlaag- met fixed NLSfBCode = 060_
				NLSfBCode = actieveFamRec.SfbCode;
			}
		}

		string category = CategorieMappingProvider.GeefCategorieNLRSAfkorting(actieveFamRec.FamilyCategory);

		New_Family = new RevitDBBImport.converteer.FamilyNameOpbouw();
		New_Family.FamilyName = naam;
		New_Family.Analyseer = false;
		New_Family.NlSfbCode = NLSfBCode;
		New_Family.FamilyCategory = category;
		New_Family.HostedWijze = actieveFamRec.PlaatsingsWijze;

		// When there is still no code, "01" is the default. If the static FamilynameOpbouw was
		// last given this same name, its NlSfbCode replaces "01", with every underscore removed
		// when it ends in '_'. For example, "21_" becomes "21". An empty code there gives an empty
		// result, not "01".
		if (string.IsNullOrEmpty(New_Family.NlSfbCode))
		{
			// Set NL-SfB code to 01
			New_Family.NlSfbCode = "01";
			if (RevitDBBImport.converteer.FamilynameOpbouw.FamilyName.Equals(naam))
			{
				string sfbCode = RevitDBBImport.converteer.FamilynameOpbouw.NlSfbCode;
				if ((!string.IsNullOrEmpty(sfbCode)) && (sfbCode.EndsWith("_")))
				{
					// Onderlegger_Buitenkozijnfolie_*_*_BusNet_HR_010_020_015_
					sfbCode = sfbCode.Replace("_", "");
				}

				New_Family.NlSfbCode = sfbCode;
			}

			// The out code mirrors the final value, and RenameFamItem_Click compares the form's
			// code against it.
			NLSfBCode = New_Family.NlSfbCode;
		}

		// The manufacturer is copied only when the new object's Fabrikant reads "_gen" and the
		// parameter value is not empty, not the project's abstract brand and not "Abstract".
		if (New_Family.Fabrikant == "_gen")
		{
			if (!(string.IsNullOrEmpty(fabrikant)) && fabrikant != ProjectUtils.GetAbstractMerknaam() && !(fabrikant.Equals("Abstract")))
				{
				New_Family.Fabrikant = fabrikant;
			}
		}

		New_Family.HerbouwFamilyName(false, true);
		new_name = New_Family.FamilyName;
		return new_name;
	}

	/// <summary>
	/// Resolves the family at the context-menu position and requests VerwijderFamily. Only the
	/// handler state set by KiesDeJuisteFamily is used; the returned record and names are not. A
	/// category must be selected, because its item is read by SelectedIndex.
	/// </summary>
	private void DeleteFamItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			return;
		}

		int actieveFamilyIndx = this.m_Handler.ActieveFamilyIndx = this.ListIndexRM;

		FamilyCommon.FamilyRecord actieveFamRec;
		string naam, orgNaam;
		this.KiesDeJuisteFamily(out actieveFamRec, out naam, out orgNaam);

		FamilyTabItem clickedTabItem = this.ListBoxTabCategories.Items[this.ListBoxTabCategories.SelectedIndex] as FamilyTabItem;

		if (clickedTabItem != null)
		{
			VerversLijst = true;
			this.MakeRequest(RequestId.VerwijderFamily);
		}

		this.ListIndexRM = -1;
	}

	/// <summary>
	/// Same steps as deleting, but requests WijzigFamily and leaves VerversLijst unchanged.
	/// </summary>
	private void EditFamItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			return;
		}

		int actieveFamilyIndx = this.m_Handler.ActieveFamilyIndx = this.ListIndexRM;

		FamilyCommon.FamilyRecord actieveFamRec;
		string naam, orgNaam;
		this.KiesDeJuisteFamily(out actieveFamRec, out naam, out orgNaam);

		FamilyTabItem clickedTabItem = this.ListBoxTabCategories.Items[this.ListBoxTabCategories.SelectedIndex] as FamilyTabItem;

		if (clickedTabItem != null)
		{
			this.MakeRequest(RequestId.WijzigFamily);
		}

		this.ListIndexRM = -1;
	}

	/// <summary>
	/// Reloads the schedules and takes the first record whose ScheduleName occurs anywhere in
	/// ActieveTabel, then stores that exact name back. For example, "Doors copy" matches a "Doors"
	/// record listed before it. If ActieveTabelIndx is not below the count or nothing matches, naam
	/// keeps the handler's value and schRec is null.
	/// </summary>
	private void GetScheduleItem(ref string naam, out SchedulesCommon.ScheduleRecord schRec)
	{
		naam = this.m_Handler.ActieveTabel;
		schRec = null;
		int actieveScheduleIndx = this.m_Handler.ActieveTabelIndx;
		this.m_Handler.ScheduleLijst.ReadSchedules(this.doc);

		List<SchedulesCommon.ScheduleRecord> schedule = this.m_Handler.ScheduleLijst.Schedules;
		if (actieveScheduleIndx < schedule.Count)
		{
			foreach (SchedulesCommon.ScheduleRecord sch_rec in schedule)
			{
				if (naam.IndexOf(sch_rec.ScheduleName) >= 0)
				{
					naam = sch_rec.ScheduleName;
					this.m_Handler.ActieveTabel = naam;
					schRec = sch_rec;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Same approach for sheets, matching "number name" joined by one space, such as "A101 Ground".
	/// A match sets the number, the name and ActieveAfdruk. Without a match the handler's values
	/// are returned unchanged.
	/// </summary>
	private void GetSheetItem(ref string nr, ref string naam)
	{
		naam = this.m_Handler.ActieveAfdrukNaam;
		nr = this.m_Handler.ActieveAfdrukNr;
		int indx = this.m_Handler.ActieveAfdrukIndx;
		this.m_Handler.SheetLijst.ReadSheets(this.doc);

		List<SheetCommon.SheetRecord> sheet = this.m_Handler.SheetLijst.Sheets;
		if (indx < sheet.Count)
		{
			foreach (SheetCommon.SheetRecord sh_rec in sheet)
			{
				if (naam.IndexOf(sh_rec.SheetNumber + " " + sh_rec.SheetName) >= 0)
				{
					nr = sh_rec.SheetNumber;
					this.m_Handler.ActieveAfdrukNr = nr;
					naam = sh_rec.SheetName;
					this.m_Handler.ActieveAfdrukNaam = naam;
					this.m_Handler.ActieveAfdruk = sh_rec.ViewSheet;

					return;
				}
			}
		}
	}
	/// <summary>
	/// The form's dialog result is not checked: a request is made only when the name or the number
	/// comes back non-empty and different from the current one.
	/// </summary>
	private void RenameSheetItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			return;
		}

		int actieveBladIndx = this.m_Handler.ActieveAfdrukIndx = this.ListIndexRM;

		string huidigeNaam = string.Empty;
		string huidigeNr = string.Empty;

		this.GetSheetItem(ref huidigeNr, ref huidigeNaam);

		string nieuweNaam = huidigeNaam;
		string nieuweNr = huidigeNr;

		// Nieuwe methodiek met aparte form.
		RenameSheetForm frm = new RenameSheetForm()
		{
			PreviousNr = huidigeNr,
			NewNr = nieuweNr,
			PreviousName = huidigeNaam,
			NewName = nieuweNaam
		};

		frm.ShowDialog();

		nieuweNr = frm.NewNr;
		nieuweNaam = frm.NewName;

		// && binds tighter than ||. For example, the same name with the number changed from "A101"
		// to "A102" still sends the request, carrying both values.
		if (!string.IsNullOrEmpty(nieuweNaam) && (huidigeNaam != nieuweNaam) || (!string.IsNullOrEmpty(nieuweNr) && (huidigeNr != nieuweNr)))
		{
			this.m_Handler.NieuwAfdrukNr = nieuweNr;
			this.m_Handler.NieuweAfdrukNaam = nieuweNaam;
			this.VerversLijst = true;
			this.MakeRequest(RequestId.WijzigAfdrukbladNaam);
		}

		this._TrackMouseMove = true;
		ListIndexRM = -1;
	}

	/// <summary>
	/// Creation needs no selected item, so there is no ListIndexRM check; the index is still
	/// cleared, as in the other create handlers.
	/// </summary>
	private void CreateScheduleItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweTabel);
		this.ListIndexRM = -1;
	}

	private void CreateLegendItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweLegenda);
		this.ListIndexRM = -1;
	}

	private void CreateKeyNoteLegendItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweKeyNoteLegenda);
		this.ListIndexRM = -1;
	}

	private void CreateMaterialTakeofItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweMaterialTakeof);
		this.ListIndexRM = -1;
	}

	private void CreateSheetlijstItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweSheetlist);
		this.ListIndexRM = -1;
	}

	private void CreateNoteBlockItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweNoteBlocklist);
		this.ListIndexRM = -1;
	}

	private void CreateViewlijstItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweViewlist);
		this.ListIndexRM = -1;
	}

	private void CreateDraftingViewItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuweDraftingView);
		this.ListIndexRM = -1;
	}

	/// <summary>
	/// The request is sent whenever GetScheduleItem returns a name, which also includes the
	/// handler's unchanged ActieveTabel when no record matched.
	/// </summary>
	private void DeleteScheduleItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			this._TrackMouseMove = true;
			return;
		}

		int actieveTabelIndx = this.m_Handler.ActieveTabelIndx = this.ListIndexRM;

		string viewScheduleNaam = string.Empty;
		SchedulesCommon.ScheduleRecord viewSchedule;

		this.GetScheduleItem(ref viewScheduleNaam, out viewSchedule);
		if (!string.IsNullOrEmpty(viewScheduleNaam))
		{
			VerversLijst = true;
			this.MakeRequest(RequestId.VerwijderTabel);
		}

		ListIndexRM = -1;

		this._TrackMouseMove = true;
	}

	/// <summary>
	/// When the active view's name differs from the schedule's name, it searches every view in doc
	/// for that name, makes the match the UI's active view and returns it through view. It returns
	/// Failed for equal or empty names, when nothing matches, or on any exception.
	/// </summary>
	private Result ControleerEnActiveerViewTabellen(ref View view, View vwSchedule)
	{
		try
		{
			bool validView = false;
			string actView = view.getViewName();
			string vwScheduleNaam = vwSchedule.getViewName();

			if ((!string.IsNullOrEmpty(actView)) && actView != vwScheduleNaam)
			{
				// Ga alle tabellen af
				string compareNaam = vwScheduleNaam;
				foreach (Element item in new FilteredElementCollector(doc).OfClass(typeof(View)))
				{
					View itemAsView = item as View;
					if (itemAsView.getViewName() == compareNaam)
					{
						// Activeer het betreffende item
						UIDocument uidoc = m_UIApp.ActiveUIDocument;
						view = itemAsView;
						uidoc.ActiveView = view;
						validView = true;
						break;
					}
				}
			}

			return validView ? Result.Succeeded : Result.Failed;
		}
		catch (Exception)
		{
			return Result.Failed;
		}
	}

	/// <summary>
	/// Takes the schedule view from the list at ActieveTabelIndx, falling back to the record from
	/// GetScheduleItem. In Tabellen menu mode it activates that view first, then requests
	/// DupliceerTabel. The activation result is ignored, and the request goes out whenever the
	/// document has an active view.
	/// </summary>
	private void DuplicateScheduleItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			this._TrackMouseMove = true;
			return;
		}

		if ((this.doc != null) && (this.doc.IsValidObject))
		{
			int actieveTabelIndx = this.m_Handler.ActieveTabelIndx = this.ListIndexRM;

			string viewScheduleNaam = string.Empty;
			SchedulesCommon.ScheduleRecord viewSchedule;
			this.GetScheduleItem(ref viewScheduleNaam, out viewSchedule);

			if (!string.IsNullOrEmpty(viewScheduleNaam))
			{
				List<SchedulesCommon.ScheduleRecord> lstSchedule = this.m_Handler.ScheduleLijst.Schedules;
				if (lstSchedule == null)
				{
					return;
				}

				int indx = this.m_Handler.ActieveTabelIndx;
				View vwActiveSchedule = lstSchedule[indx].View;
				if (vwActiveSchedule == null)
				{
					vwActiveSchedule = viewSchedule.View;
				}

				if ((vwActiveSchedule != null) && (vwActiveSchedule.IsValidObject))
				{
					VerversLijst = true;
					View vwView = doc.ActiveView;
					if (this.m_CommandMenuStatus == CommandMenuStatus.Tabellen && (vwView != null))
					{
						Result controleResult = ControleerEnActiveerViewTabellen(ref vwView, vwActiveSchedule);
					}

					if (vwView != null)
					{
						VerversLijst = true;
						this.MakeRequest(RequestId.DupliceerTabel);
					}
				}
			}
		}

		this.ListIndexRM = -1;

		this._TrackMouseMove = true;
	}

	private void CreateSheetItem_Click(object sender, RoutedEventArgs e)
	{
		VerversLijst = true;
		this.MakeRequest(RequestId.NieuwAfdrukblad);
		this.ListIndexRM = -1;
		this._TrackMouseMove = true;
	}

	/// <summary>
	/// Follows the same steps as schedule deletion, but a found number alone is enough to send
	/// VerwijderAfdrukblad.
	/// </summary>
	private void DeleteSheetItem_Click(object sender, RoutedEventArgs e)
	{
		if (this.ListIndexRM < 0)
		{
			this._TrackMouseMove = true;
			return;
		}

		int actieveBladIndx = this.m_Handler.ActieveAfdrukIndx = this.ListIndexRM;

		string huidigeNaam = string.Empty;
		string huidigeNr = string.Empty;
		this.GetSheetItem(ref huidigeNr, ref huidigeNaam);

		if (!string.IsNullOrEmpty(huidigeNaam) || !string.IsNullOrEmpty(huidigeNr))
		{
			VerversLijst = true;

			this.MakeRequest(RequestId.VerwijderAfdrukblad);
		}

		ListIndexRM = -1;

		this._TrackMouseMove = true;
	}

	/// <summary>
	/// There is no ListIndexRM guard, so -1 can reach ActieveAfdrukIndx. GetSheetItem still matches
	/// by name, because -1 passes its bounds check. The freshly read sheet list goes to
	/// MaakAfdruklijst before the request.
	/// </summary>
	private void DuplicateSheetItem_Click(object sender, RoutedEventArgs e)
	{
		int actieveBladIndx = this.m_Handler.ActieveAfdrukIndx = this.ListIndexRM;

		string huidigeNaam = string.Empty;
		string huidigeNr = string.Empty;
		this.GetSheetItem(ref huidigeNr, ref huidigeNaam);

		if (!string.IsNullOrEmpty(huidigeNaam) || !string.IsNullOrEmpty(huidigeNr))
		{
			this.MaakAfdruklijst(this.m_Handler.SheetLijst.Sheets);
			VerversLijst = true;

			this.MakeRequest(RequestId.DupliceerAfdrukblad);
		}

		ListIndexRM = -1;

		this._TrackMouseMove = true;
	}

	/// <summary>
	/// Same steps as plain duplication, but requests DupliceerAfdrukbladMetAnnotatie.
	/// </summary>
	private void DuplicateSheetWithDetaillingItem_Click(object sender, RoutedEventArgs e)
	{
		int actieveBladIndx = this.m_Handler.ActieveAfdrukIndx = this.ListIndexRM;
		string huidigeNaam = string.Empty;
		string huidigeNr = string.Empty;
		this.GetSheetItem(ref huidigeNr, ref huidigeNaam);

		if (!string.IsNullOrEmpty(huidigeNaam) || !string.IsNullOrEmpty(huidigeNr))
		{
			this.MaakAfdruklijst(this.m_Handler.SheetLijst.Sheets);
			VerversLijst = true;

			this.MakeRequest(RequestId.DupliceerAfdrukbladMetAnnotatie);
		}

		ListIndexRM = -1;

		this._TrackMouseMove = true;
	}

	/// <summary>
	/// Same steps as plain duplication, but requests DupliceerAfdrukbladAlsAfhankelijk.
	/// </summary>
	private void DuplicateSheetAsDependetItem_Click(object sender, RoutedEventArgs e)
	{
		int actieveBladIndx = this.m_Handler.ActieveAfdrukIndx = this.ListIndexRM;
		string huidigeNaam = string.Empty;
		string huidigeNr = string.Empty;
		this.GetSheetItem(ref huidigeNr, ref huidigeNaam);

		if (!string.IsNullOrEmpty(huidigeNaam) || !string.IsNullOrEmpty(huidigeNr))
		{
			this.MaakAfdruklijst(this.m_Handler.SheetLijst.Sheets);
			VerversLijst = true;

			this.MakeRequest(RequestId.DupliceerAfdrukbladAlsAfhankelijk);
		}

		ListIndexRM = -1;

		this._TrackMouseMove = true;
	}
}
