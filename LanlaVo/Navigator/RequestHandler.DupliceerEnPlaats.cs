/*
 * Carries out queued navigator requests against the active Revit document. It opens a folder in
 * Windows Explorer, renames numbered PDF output, duplicates sheets, and places, copies or replaces
 * views on sheets. It also edits, places or deletes families and groups, forwards search terms,
 * and shows dialogs when no plan or elevation view exists. The methods share handler state:
 * ActieveView, ActieveAfdrukIndx, AfdrukLijst, m_Sheets, the Request queue and flags such as
 * OnderdrukToonDialoogAfdrukbladDupliceren and DupliceerViewVoorAfdruk. Copying a view onto a
 * sheet takes two steps: PlaatsViewOpAfdruk pushes requests, and
 * DupliceerViewOpAfdrukbladAfhandeling later finishes the job.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
//Autodesk
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using LanlaVo.Navigator.UI;

using ZenneZo;
using DhHelpers = ZenneZo;

using SolbeDex;
using Autodesk.Revit.DB.Mechanical;
using System.Printing;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Collections;
using Autodesk.Revit.ApplicationServices;
#endregion

namespace LanlaVo.Navigator
{
	public partial class RequestHandler : IExternalEventHandler
	{
		#region RequestHandler
		/// <summary>
		/// Brings an Explorer window for the location to the front, or launches explorer.exe with
		/// the path if none is found. A process becomes a candidate when its main window title is a
		/// suffix of the path, compared case-insensitively. For example, a window titled "Output"
		/// matches "C:\Proj\Output". The scan stops early only when the window's real path equals
		/// the target.
		/// </summary>
		private void OpenLocatieMetVerkenner(string teopenenLocatie)
		{
			Process activeProcess = null;
			try
			{
				Process[] procsArray = System.Diagnostics.Process.GetProcessesByName("explorer");
				if (procsArray != null && procsArray.Length > 0)
				{
					foreach (var proc in procsArray)
					{
						String pname = proc.ProcessName;
						if (!String.IsNullOrEmpty(pname))
						{
							if (pname == "explorer")
							{
								pname = proc.MainWindowTitle;
								if (!String.IsNullOrEmpty(pname))
								{
									// The title match alone is enough to record the process.
									// Scanning goes on so that a later window whose full path
									// matches can replace it, which ends the loop.
									if (teopenenLocatie.EndsWith(pname, StringComparison.InvariantCultureIgnoreCase))
									{
										activeProcess = proc;
										var actieveLocatie = string.Empty;
										try
										{
											// Reading the path can throw. In that case it counts
											// as empty, so the candidate stays recorded but does
											// not end the scan.
											actieveLocatie = GetActiveExplorerPath(proc.MainWindowHandle);
										}
										catch (Exception ex)
										{
											var b = ex.Message;
											actieveLocatie = string.Empty;
										}
										if (!string.IsNullOrEmpty(actieveLocatie) && actieveLocatie.Equals(teopenenLocatie, StringComparison.InvariantCultureIgnoreCase))
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				var b = ex.Message;
			}
			
            try
            {
                // activeProcess holds the exact path match or the last title match, and is null
                // when neither was found.
                if (activeProcess != null)
                {
                    SetForegroundWindow(activeProcess.MainWindowHandle);
                }
                else
                {
                    var app = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("windir"), "explorer.exe");
                    System.String Exception;

                    // The returned string is kept in a local named Exception and is not read
                    // afterwards.
                    Exception = ZenneZo.ProjectUtils.ExecuteCommand(app, teopenenLocatie);

                }
            }
            catch (Exception a)
            {
                var b = a.Message;
            }
        }
		/// <summary>
		/// Moves numbered output files to the file names held by the print list items. The "%04d"
		/// token in the output pattern is replaced by a one-based, four-digit counter that follows
		/// list order. For example, "out_%04d.pdf" gives "out_0001.pdf" for the first item and
		/// "out_0002.pdf" for the second.
		/// </summary>
		private void RenamePDFFiles(string SOLRADEXOutput, int max)
		{
			string afkorting = "%04d";
			int volgnr = 1;
			foreach (AfdrukLijstItem afdruk in AfdrukLijst)
			{
				string sourcefile = SOLRADEXOutput;
				sourcefile = sourcefile.Replace(afkorting, volgnr.ToString("D4"));
				string destfile = afdruk.PDFBestandsnaam;
				// A file that already has its target name, compared case-insensitively, is left
				// alone. A missing source file is skipped as well.
				if (!sourcefile.Equals(destfile, StringComparison.CurrentCultureIgnoreCase))
				{
					if (File.Exists(sourcefile))
					{
						try
						{
							// File.Move does not overwrite, so any existing target file is deleted
							// first.
							if (File.Exists(destfile))
							{
								File.Delete(destfile);
							}
							File.Move(sourcefile, destfile);
						}
						catch (Exception ex)
						{
							var b = ex.Message;
						}
					}
				}
				// The counter advances even for skipped items, which keeps numbers aligned with
				// list positions. No more than max items are processed, and a max of 1 or less
				// handles only the first item.
				if (volgnr >= max)
				{
					break;
				}
				volgnr++;
			}
		}

		#region AfdrukkenView
		/// <summary>
		/// Duplicates every sheet in a print list of more than one item, or just the current sheet
		/// otherwise. Each item is matched by element id to its position in m_Sheets.Sheets. That
		/// position becomes ActieveAfdrukIndx before DupliceerAfdrukblad runs, and items without a
		/// matching sheet are skipped.
		/// </summary>
		private void DupliceerAfdrukbladen(int mode, string text)
		{
			if (ApplicationDoc != null)
			{
				if (AfdrukLijst != null && AfdrukLijst.Count > 1)
				{
					AantalAfdrukbladenDupliceren = AfdrukLijst.Count;
					foreach (AfdrukLijstItem afdrukLijstItem in AfdrukLijst)
					{
						bool isOpgelezen = false;
						int viewSheetIndex = -1;
						foreach (SheetCommon.SheetRecord sheetRecord in m_Sheets.Sheets)
						{
							viewSheetIndex++;
							if (sheetRecord.ViewSheet.Id == afdrukLijstItem.Id)
							{
								isOpgelezen = true;
								break;
							}
						}
						if (isOpgelezen)
						{
							ActieveAfdrukIndx = viewSheetIndex;
							var taskDialogResult = DupliceerAfdrukblad(mode, text);
							// Any result other than Ok stops the run. This includes a fallback
							// duplication, which returns Cancel.
							if (taskDialogResult != TaskDialogResult.Ok)
							{
								break;
							}
							// After the first confirmed duplicate the confirmation dialog is
							// suppressed, so the user is asked only once per batch.
							OnderdrukToonDialoogAfdrukbladDupliceren = true;
						}
					}
				}
				else
				{
					AantalAfdrukbladenDupliceren = 1;
					DupliceerAfdrukblad(mode, text);
				}
			}
			// The suppression flag and the count are reset even when there is no document, so the
			// next single duplication asks again.
			OnderdrukToonDialoogAfdrukbladDupliceren = false;
			AantalAfdrukbladenDupliceren = 0;
		}
		/// <summary>
		/// Duplicates the active sheet with Revit's sheet duplication, then renames the views it
		/// created and opens the new sheet. Mode 1 keeps detailing, mode 2 makes dependent views,
		/// and any other value copies views only. If no duplicate was made, the work is passed to
		/// m_Sheets.DuplicateSheetViews. The result is Cancel unless the confirmation was answered
		/// or suppressed.
		/// </summary>
		private TaskDialogResult DupliceerAfdrukblad(int mode, string text)
		{
			TaskDialogResult taskDialogResult = TaskDialogResult.Cancel;
			bool heeftDuplicaat = false;
			Document doc = ApplicationDoc;
			if (doc != null)
			{
				ToonAfdrukblad("open het actieve afdrukblad");
				bool heeftSchermnaam = false;
				try
				{
					if (ActieveView != null && ActieveView.ViewType != ViewType.DrawingSheet)
					{
						heeftSchermnaam = true;
					}
				}
				catch (Exception ex)
				{
					var a = ex.Message;
				}
				// heeftSchermnaam can be true only when ActieveView is set, so ActieveView is
				// cleared whenever it is non-null. It is then re-read from the active UI document,
				// which the ToonAfdrukblad call above has just set.
				if (ActieveView != null || heeftSchermnaam)
				{
					ActieveView = null;
				}
				if (ActieveView == null && UiApplication != null)
				{
					ActieveView = UiApplication.ActiveUIDocument.ActiveView;
				}

				ViewSheet sourceViewSheet = ActieveView as ViewSheet;
				SheetDuplicateOption duplicateType = SheetDuplicateOption.DuplicateSheetWithViewsOnly;
				if (mode == 1)
				{
					duplicateType = SheetDuplicateOption.DuplicateSheetWithViewsAndDetailing;
				}
				else if (mode == 2)
				{
					duplicateType = SheetDuplicateOption.DuplicateSheetWithViewsAsDependent;
				}
				if (sourceViewSheet != null && sourceViewSheet.CanBeDuplicated(duplicateType))
				{
					if (OnderdrukToonDialoogAfdrukbladDupliceren)
					{
						taskDialogResult = TaskDialogResult.Ok;
					}
					else
					{
						taskDialogResult = SheetLijst.ToonDialoogAfdrukbladDupliceren(AantalAfdrukbladenDupliceren);
					}
					// A declined confirmation returns right away and also skips the fallback
					// further down.
					if (taskDialogResult != TaskDialogResult.Ok)
					{
						return taskDialogResult;
					}

					// Views are captured before duplication. Views beyond this earlier count are
					// later treated as the ones the duplicate created.
					DuplicateViewUtils.currentViews = (from v in ViewCommon.ViewsCollectorInPhase(doc) select v).ToList();
					ElementId duplicateId = null;
					try
					{
						// Duplicate must run inside an open transaction. If Start fails, the
						// transaction is rolled back and duplicateId stays null.
						DhHelpers.DBBTransaction.Create(doc, "SOLRADEX: Dupliceer afdrukblad");
						if (DhHelpers.DBBTransaction.Start(""))
						{
							duplicateId = sourceViewSheet.Duplicate(duplicateType);
							DhHelpers.DBBTransaction.Commit();
						}
						else
						{
							DhHelpers.DBBTransaction.RollBack();
						}
					}
					catch (Exception ex)
					{
						var a = ex.Message;
					}
					if (duplicateId != null)
					{
						heeftDuplicaat = true;
						try
						{
							if (DuplicateViewUtils.currentViews != null)
							{
								var allTiewsNow = (from v in ViewCommon.ViewsCollectorInPhase(doc) select v).ToList();
								// Renaming runs only when the number of views has grown. A
								// duplicate that adds no views leaves the names untouched.
								if (allTiewsNow != null && allTiewsNow.Count > DuplicateViewUtils.currentViews.Count)
								{
									DuplicateViewUtils.doc = doc;
									for (int i = DuplicateViewUtils.currentViews.Count; i < allTiewsNow.Count; i++)
									{
										View vw = allTiewsNow[i] as View;
										if (vw != null && vw.IsValidObject)
										{
											// The new sheet is renumbered from its own sheet
											// number and given the source sheet's name. Other new
											// views are renamed by the SOLRADEX naming rules, except
											// schedules and legends, which are skipped.
											if (vw.ViewType == ViewType.DrawingSheet)
											{
												ViewSheet vs = vw as ViewSheet;
												var oldNumber = vs.SheetNumber.ToString();
												var newTitle = sourceViewSheet.Name.ToString();
												m_Sheets.RenameSheet(doc, vs, oldNumber, newTitle, true);
											}
											else if (vw.ViewType != ViewType.Schedule && vw.ViewType != ViewType.Legend)
											{
												try
												{
													// The current name is stored before renaming so that
													// WijzigViewNaamVolgensSOLRADEX can refer back to it.
													DuplicateViewUtils.ReserveViewname = vw.getViewName();
													DuplicateViewUtils.WijzigViewNaamVolgensSOLRADEX(vw);
												}
												catch (Exception ex)
												{
													var a = ex.Message;
												}
											}
										}
									}
								}
							}
						}
						catch (Exception ep)
						{
							var e = ep.Message;
						}
						#region opent duplicaat afdrukblad
						// The new sheet becomes the active view and the sheet list is reloaded.
						// ActieveAfdrukIndx is set to -1 because the earlier index no longer
						// identifies the shown sheet.
						ViewSheet duplicateSheet = doc.GetElement(duplicateId) as ViewSheet;
						if (duplicateSheet != null && duplicateSheet.IsValidObject)
						{
							ActieveView = duplicateSheet;
							UiApplication.ActiveUIDocument.ActiveView = ActieveView;
							SheetLijst.ReadSheets(doc);
							SheetLijst.ActieveAfdruk = duplicateSheet.Name;
							ActieveAfdrukIndx = -1;
							ToonAfdrukblad("open het actieve afdrukblad");
						}
						#endregion
					}
				}
				// This path is reached when the active view is not a sheet, the sheet cannot be
				// duplicated in this mode, or the transaction failed. The current placeholder and
				// open views are kept so that the request series can return to them.
				if (!heeftDuplicaat)
				{
					ReeksPlaceHolderView = ActieveView;
					OpenViewsAtReeksStart = ApplicationCommand.m_uiApp.ActiveUIDocument.GetOpenUIViews();

					List<SheetCommon.SheetRecord> sheetRecords = m_Sheets.Sheets;
					// The index must point inside m_Sheets.Sheets. The Request queue is cleared
					// before DuplicateSheetViews fills it for this sheet.
					if (sheetRecords != null && ActieveAfdrukIndx >= 0 && ActieveAfdrukIndx < sheetRecords.Count)
					{
						SheetCommon.SheetRecord currentSheetRecord = sheetRecords[ActieveAfdrukIndx];
						ViewSheet viewSheet = currentSheetRecord.ViewSheet;
						if (viewSheet != null && sheetRecords.Count >= 1)
						{
							this.Request.Clear();
							m_Sheets.DuplicateSheetViews(ApplicationDoc, viewSheet, this.Request, mode);
						}
					}
				}
			}
			return taskDialogResult;
		}
		/// <summary>
		/// Processes the queued sheet duplication through m_Sheets.DuplicateSheet. The Request
		/// queue is then emptied whether or not any sheets were loaded.
		/// </summary>
		private void DupliceerAfdrukbladAfhandeling(string text)
		{
			if (ApplicationDoc != null)
			{
				List<SheetCommon.SheetRecord> sheetRecords = m_Sheets.Sheets;
				if (sheetRecords != null && sheetRecords.Count >= 1)
				{
					this.m_Sheets.DuplicateSheet(ApplicationDoc, this.Request);
				}
				this.Request.Clear();
			}
		}
		/// <summary>
		/// Second step of copying a view onto a sheet, which runs after the duplicate view exists.
		/// The flag is cleared first, so later placements move views again. The active print view
		/// is placed on SheetCommon.SourceSheet, which PlaatsViewOpAfdruk stored.
		/// </summary>
		private void DupliceerViewOpAfdrukbladAfhandeling(string text)
		{
			DupliceerViewVoorAfdruk = false;
			if (ApplicationDoc != null)
			{
				List<SheetCommon.SheetRecord> sheetRecords = m_Sheets.Sheets;
				if (sheetRecords != null && sheetRecords.Count >= 1)
				{
					ViewSheet duplicateSheet = null;
					ViewSheet bronAfdrukblad = SheetCommon.SourceSheet;
					#region maak het duplicaat actief op het afdrukblad
					View bronView = GeefActieveViewVanAfdruk();
					Viewport duplicateViewport = SheetCommon.MoveViewOnSheet(ApplicationDoc, bronView, bronAfdrukblad);
					if (bronView != null && this.SheetLijst != null)
					{
						// Request.GetBronId maps the placed view's id to another view id. The
						// sheet holding that view is loaded, and that view's viewport supplies the
						// position, rotation and type for the new viewport.
						ElementId duplicateViewId = this.Request.GetBronId(bronView.Id);
						View duplicateView = ApplicationDoc.GetElement(duplicateViewId) as View;
						duplicateSheet = this.SheetLijst.GetSheetVanView(duplicateView);
						this.SheetLijst.SetElementsOnSheet(duplicateSheet);
						Viewport originalViewport = this.SheetLijst.GetViewportIdFromView(duplicateViewId);
						if (originalViewport != null && duplicateViewport != null)
						{
							XYZ boxCenter = originalViewport.GetBoxCenter();
							ElementId orgViewportTypeId = originalViewport.GetTypeId();
							ViewportRotation rotation = originalViewport.Rotation;
							string viewName = bronView.getViewName();
							try
							{
								using (Transaction transaction = new Transaction(ApplicationDoc, "SOLRADEX: " + viewName + " op afdrukblad bijstellen"))
								{
									transaction.Start();
									duplicateViewport.SetBoxCenter(boxCenter);
									// A rotation of None is not written, so the new viewport keeps
									// the rotation it was placed with.
									if(rotation != ViewportRotation.None)
									{
										duplicateViewport.Rotation = rotation;
									}
									if (orgViewportTypeId != null)
									{
										duplicateViewport.ChangeTypeId(orgViewportTypeId);
									}
									transaction.Commit();
									// After the commit, the selection is replaced by only the new
									// viewport.
									ICollection<ElementId> ids = this.UiApplication.ActiveUIDocument.Selection.GetElementIds();
									ids.Clear();
									ids.Add(duplicateViewport.Id);
									this.UiApplication.ActiveUIDocument.Selection.SetElementIds(ids);
								}
							}
							catch (Exception ex)
							{
								var a = ex.Message;
							}
						}
					}
					#endregion
				}
				this.Request.Clear();
			}
		}
		/// <summary>
		/// Sets the flag so that PlaatsViewOpAfdruk queues a duplication instead of moving the view
		/// itself.
		/// </summary>
		private void KopieerEnPlaatsViewOpAfdruk(string text)
		{
			DupliceerViewVoorAfdruk = true;
			PlaatsViewOpAfdruk(text);
		}

		/// <summary>
		/// Places the active print view on a target sheet. The target is the sheet at
		/// ActieveAfdrukIndx, unless the active view is a sheet with a different name, in which
		/// case the active sheet is used. For example, with index 2 pointing at "A101" while "A102"
		/// is open, the view goes to "A102".
		/// </summary>
		private void PlaatsViewOpAfdruk(string text)
		{
			#region Maak contentinfo
			if (this.ApplicationDoc != null && this.m_Sheets != null)
			{
				List<SheetCommon.SheetRecord> sheetRecords = m_Sheets.Sheets;
				if (sheetRecords != null && sheetRecords.Count > 0)
				{
					ViewSheet currentViewSheet = this.ApplicationDoc.ActiveView as ViewSheet;
					ViewSheet sourceSheet = null;
					int currentIndx = ActieveAfdrukIndx;
					if (currentIndx >= 0)
					{
						sourceSheet = sheetRecords[currentIndx].ViewSheet;
					}
					string currentSheetName = string.Empty;
					if (currentViewSheet != null)
					{
						currentSheetName = currentViewSheet.Name.ToString();
					}
					if (sourceSheet == null || sourceSheet.Name.ToString() != currentSheetName)
					{
						if (currentViewSheet != null)
						{
							sourceSheet = currentViewSheet;
						}
					}
					View view = this.GeefActieveViewVanAfdruk();
					if (view != null && sourceSheet != null)
					{
						if (DupliceerViewVoorAfdruk)
						{
							ActieveView = view;
							if (ActieveView == null && UiApplication != null)
							{
								ActieveView = UiApplication.ActiveUIDocument.ActiveView;
							}
							// The placeholder and open views are stored so the queued series can
							// return to them afterwards.
							ReeksPlaceHolderView = ActieveView;
							OpenViewsAtReeksStart = ApplicationCommand.m_uiApp.ActiveUIDocument.GetOpenUIViews();

							ElementId vId = view.Id;
							// The order of the two pushes matters: the view is duplicated first,
							// and the placement handler then uses the duplicate. SourceSheet is
							// shared static state that the second request reads.
							this.Request.Push(RequestId.DupliceerViewMetAnnotatieReeks, vId);

							SheetCommon.SourceSheet = sourceSheet;
							ElementId sheetId = sourceSheet.Id;
							this.Request.Push(RequestId.DupliceerViewOpAfdrukbladAfhandeling, sheetId);
						}
						else
						{
							SheetCommon.OriginalSheet = null;
							bool replace = true;
							// Legends and schedules are placed with replace set to false, unless
							// the view is being moved from one sheet to another. For such a move,
							// the original sheet is passed through SheetCommon.OriginalSheet,
							// which is cleared otherwise.
							if (!FromOneSheetToAnotherSheet)
							{
								if (view.ViewType == ViewType.Legend || view.ViewType == ViewType.Schedule)
								{
									replace = false;
								}
							}
							else
							{
								SheetCommon.OriginalSheet = OrgineleAfdrukblad;
							}
							SheetCommon.MoveViewOnSheet(ApplicationDoc, view, sourceSheet, replace);
							// The active view and the stored print-view strings are cleared after
							// a direct placement.
							ActieveView = null;
							ActieveViewTitleVoorAfdruk = string.Empty;
							ActieveViewVoorAfdruk = string.Empty;
							ActieveViewTypeVoorAfdruk = string.Empty;
						}
					}
				}
			#endregion
			}
		}

		/// <summary>
		/// Puts ReplaceNewViewOnSheet on a sheet in place of the active print view. The target is
		/// the sheet at ActieveAfdrukIndx, or the active sheet when there is no index. Nothing
		/// happens when no replacement view is set.
		/// </summary>
		private void VervangViewOpAfdrukblad(string text)
		{
			View sourceView = this.ReplaceNewViewOnSheet;
			if (this.ApplicationDoc != null && this.m_Sheets != null && sourceView != null)
			{
				List<SheetCommon.SheetRecord> sheetRecords = m_Sheets.Sheets;
				if (sheetRecords != null && sheetRecords.Count > 0)
				{
					ViewSheet currentViewSheet = this.ApplicationDoc.ActiveView as ViewSheet;
					ViewSheet sourceSheet = null;
					int currentIndx = ActieveAfdrukIndx;
					if (currentIndx >= 0)
					{
						sourceSheet = sheetRecords[currentIndx].ViewSheet;
					}
					if (sourceSheet == null)
					{
						sourceSheet = currentViewSheet;
					}
					View view = GeefActieveViewVanAfdruk();
					if (view != null && sourceSheet != null && sourceView != null)
					{
						bool replace = true;
						SheetCommon.MoveViewOnSheet(ApplicationDoc, view, sourceSheet, replace, sourceView);

						// The replacement view becomes ActieveView, and the print-view strings are
						// cleared.
						ActieveView = sourceView;
						ActieveViewTitleVoorAfdruk = string.Empty;
						ActieveViewVoorAfdruk = string.Empty;
						ActieveViewTypeVoorAfdruk = string.Empty;

					}
				}
			}
		}

		/// <summary>
		/// If the active view's name differs from ActieveAfdrukNaam, the stored print sheet is
		/// shown first, so the copy lands on that sheet.
		/// </summary>
		private void KopieerEnPlaatsViewOpAfdrukEnActiveerAfdruk(string text)
		{
			if (this.ApplicationDoc != null)
			{
				if (ApplicationDoc.ActiveView.Name != this.ActieveAfdrukNaam)
				{
					ToonAfdrukblad(text);
				}
				KopieerEnPlaatsViewOpAfdruk(text);
			}
		}
		/// <summary>
		/// Same as the copying variant: the stored print sheet is shown first, and then the view is
		/// placed on it directly.
		/// </summary>
		private void PlaatsViewOpAfdrukEnActiveerAfdruk(string text)
		{
			if (this.ApplicationDoc != null)
			{
				if (ApplicationDoc.ActiveView.Name != this.ActieveAfdrukNaam)
				{
					ToonAfdrukblad(text);
				}
				PlaatsViewOpAfdruk(text);
			}
		}
		#endregion

		#region FamilyView
		/// <summary>
		/// Edits the family at ActieveFamilyIndx, which must be a valid index into
		/// m_Families.Families. The Family object is used when present, otherwise the record's
		/// Element.
		/// </summary>
		private void WijzigFamily(string text)
		{
			if (this.ApplicationDoc != null)
			{
				List<FamilyCommon.FamilyRecord> familyRecords = m_Families.Families;
				if (familyRecords != null)
				{
					int indx = ActieveFamilyIndx;
					Family family = familyRecords[indx].Family;
					Element element = familyRecords[indx].Element;
					if (family != null)
					{
						this.m_Families.WijzigFamily(family);
					}
					else if (element != null)
					{
						this.m_Families.WijzigFamily(element);
					}
				}
			}
		}
		/// <summary>
		/// Deletes the selected family or element. When a search filter is active and the indexed
		/// record's family name differs from ActieveFamily, the first record whose FamilyName
		/// equals ActieveFamily is used instead. No name lookup is done for system families.
		/// </summary>
		private void VerwijderFamily(string text)
		{
			if (this.ApplicationDoc != null)
			{
				List<FamilyCommon.FamilyRecord> familyRecords = m_Families.Families;
				if (familyRecords != null)
				{
					int indx = ActieveFamilyIndx;
					Family family = familyRecords[indx].Family;
					Element element = familyRecords[indx].Element;
					if (!DhHelpers.Utils.ElementIsSystemFamily(element))
					{
						if (family != null)
						{
							if (!String.IsNullOrEmpty(ActieveFamily))
							{
								if (!String.IsNullOrEmpty(FamiliesZoekFilter))
								{
									if (!family.Name.Equals(ActieveFamily))
									{
										foreach (var item in familyRecords)
										{
											bool breek = false;
											if (item.FamilyName.Equals(ActieveFamily))
											{
												family = item.Family;
												element = item.Element;
												breek = true;
											}
											if (breek)
											{
												break;
											}
										}
									}
								}
							}
						}
					}
					// A Family that is valid takes precedence, and the Element is used only as a
					// fallback. A record with neither, or with invalid objects, deletes nothing.
					if (family != null && family.IsValidObject)
					{
						this.m_Families.VerwijderFamily(ApplicationDoc, family);
					}
					else if (element != null && element.IsValidObject)
					{
						this.m_Families.VerwijderFamily(ApplicationDoc, element);
					}
				}
			}
		}

		/// <summary>
		/// Selects the group at ActieveGroupIndx on its own and posts Revit's Edit Group command,
		/// which acts on that selection. A null id, or an element that is not a Group, does
		/// nothing.
		/// </summary>
		private void WijzigGroup(string text)
		{
			#region Maak contentinfo
			if (this.ApplicationDoc != null)
			{
				List<FamilyCommon.GroupRecord> Grouprecords = m_Families.Groups;
				if (Grouprecords != null)
				{
					int indx = ActieveGroupIndx;
					ElementId grouptypeId = Grouprecords[indx].GroupId;
					if (grouptypeId == null)
					{
						return;
					}
					Group group = this.ApplicationDoc.GetElement(grouptypeId) as Group;
					if (group != null)
					{
						#region groepeer element zichbaar selecteren
						ICollection<ElementId> collectedIds = this.UiApplication.ActiveUIDocument.Selection.GetElementIds();
						collectedIds.Clear();
						collectedIds.Add(grouptypeId);
						this.UiApplication.ActiveUIDocument.Selection.SetElementIds(collectedIds);
						#endregion
						#region oproepen groep bewerken tekening
						// PostCommand runs only after this handler returns, so the selection must
						// already be set at this point.
						RevitCommandId rcid = RevitCommandId.LookupPostableCommandId(PostableCommand.EditGroup);
						UiApplication.PostCommand(rcid);
						#endregion
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Starts interactive placement of the record's group type. The same GroupId field is read
		/// here as a GroupType, and nothing happens if the element is not one.
		/// </summary>
		private void PlaatsGroup(string text)
		{
			#region Maak contentinfo
			if (this.ApplicationDoc != null)
			{
				List<FamilyCommon.GroupRecord> Grouprecords = m_Families.Groups;
				if (Grouprecords != null)
				{
					var aa = ActieveGroup;
					int indx = ActieveGroupIndx;
					ElementId grouptypeId = Grouprecords[indx].GroupId;
					GroupType grouptype = this.ApplicationDoc.GetElement(grouptypeId) as GroupType;
					if (grouptype != null)
					{
						UiApplication.ActiveUIDocument.PostRequestForElementTypePlacement(grouptype);
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Starts placing the selected family with ActieveFamilySymbol. The Family object is used
		/// when present, otherwise the record's Element.
		/// </summary>
		private void PlaatsFamily(string text)
		{
			#region Maak contentinfo
			if (this.ApplicationDoc != null)
			{
				List<FamilyCommon.FamilyRecord> familyRecords = m_Families.Families;
				if (familyRecords != null)
				{
					int indx = ActieveFamilyIndx;
					Family family = familyRecords[indx].Family;
					Element element = familyRecords[indx].Element;
					if (family != null)
					{
						this.m_Families.PlaatsFamily(family, ActieveFamilySymbol);
					}
					else if (element != null)
					{
						this.m_Families.PlaatsFamily(element, ActieveFamilySymbol);
					}
				}
			}
			#endregion
		}
		#endregion

		#region Window_Asbuilt
		/// <summary>
		/// A non-empty term list takes precedence over the single term. Nothing is sent when both
		/// are empty.
		/// </summary>
		private void VerstuurZoekopdrachtNaarBCB()
		{
			string zoekTerm = this.BCBZoekTerm;
			List<string> zoekTermen = this.BCBZoekTermen;
			if (zoekTermen != null && zoekTermen.Count > 0)
			{
				RevitDBBImport.StartApp.ActiveBerichtOnderschepper.ZoekopdrachtNaarDBB(zoekTermen);
			}
			else if (!string.IsNullOrEmpty(zoekTerm))
			{
				RevitDBBImport.StartApp.ActiveBerichtOnderschepper.ZoekopdrachtNaarDBB(zoekTerm);
			}
		}
		#endregion
		#endregion

		#region Dialog TaskDialog for Plattegrond

		/// <summary>
		/// Lets the user pick a base plan view in the NewViewFromView form, unless AlleenBericht
		/// asks for a message only. OK stores the chosen action, the view name and, when the name
		/// is not empty, the view. Ignore calls NieuwePlattegrond. The result is Cancel when the
		/// form is cancelled and Yes otherwise.
		/// </summary>
		private TaskDialogResult DialoogGeenPlattegrond(string ZoekViewNaam, ElementId ZoekFaseId, string ZoekFase, bool AlleenBericht, bool IsFamilydoc, List<string> viewTypes, string ViewTypeNaam = "plattegrond")
		{
			TaskDialogResult taskDialogResult = TaskDialogResult.Yes;


			System.Windows.Forms.DialogResult res = System.Windows.Forms.DialogResult.Cancel;
			bool exception = false;
			bool UiApplicationIsset = false;
			if (!AlleenBericht)
			{
				// Earlier choices are reset so that a cancelled dialog leaves no stale selection
				// behind.
				ActieKnop_ToonViewDialog = 0;
				GekozenBasisViewName = string.Empty;
				GekozenBasisView = null;
				NewViewFromView newViewFromView = new NewViewFromView();
				if (UiApplication != null)
				{
					try
					{
						newViewFromView.UiApplication = UiApplication;
						newViewFromView.ZoekFaseId = ZoekFaseId;
						newViewFromView.ZoekFase = ZoekFase;
						newViewFromView.FillTreeviewFaseKeuzeViews(null, null);
						newViewFromView.FillTreeviewAlleViews(null, viewTypes);
						newViewFromView.ZoekViewName = ZoekViewNaam;
						newViewFromView.NaamViewType = ViewTypeNaam;
						var viewType = UiApplication.ActiveUIDocument.ActiveView.ViewType;
						newViewFromView.btnPlaatsMarkeringEnabled = true;
					}
					catch (Exception e)
					{
						var a = e.Message;
						exception = true;
					}
					if (!exception)
					{
						res = newViewFromView.ShowDialog();
						if (res == System.Windows.Forms.DialogResult.OK)
						{
							ActieKnop_ToonViewDialog = newViewFromView.ActieKnop;
							GekozenBasisViewName = newViewFromView.ViewName;
							if (!string.IsNullOrEmpty(GekozenBasisViewName))
							{
								GekozenBasisView = newViewFromView.GekozenView;
							}
						}
						else if (res == System.Windows.Forms.DialogResult.Ignore)
						{
							NieuwePlattegrond();
						}
						UiApplicationIsset = true;
					}
				}
			}
			// res starts as Cancel, so it is still Cancel when the form was never shown. For
			// example, with AlleenBericht true the result becomes Cancel here and is then
			// overwritten by the message box below.
			if (res == System.Windows.Forms.DialogResult.Cancel)
			{
				taskDialogResult = TaskDialogResult.Cancel;
			}
			#region opent dialoog alleen als er geen andere mogelijkheden zijn:
			// The plain message is shown only when the form was not shown, which happens with
			// AlleenBericht, a missing UiApplication or a failed setup. The message box's Ok
			// becomes the result.
			if (!UiApplicationIsset)
			{
				TaskDialog mainDialog = new TaskDialog("Toon plattegrond");
				mainDialog.MainInstruction = "Geen plattegrond aanwezig.";
				if (IsFamilydoc)
				{
					mainDialog.MainContent = "In deze family zijn geen plattegronden gevonden." + "\n\n" +
					 "Een nieuwe plattegrond maken kan via het context-menu van SOLRADEX Navigator.";
				}
				else
				{
					mainDialog.MainContent = "In dit project zijn geen plattegronden gevonden voor deze fase." + "\n" +
					 "Kies van een fase een plattegrond en kies dan voor de gewenste fase om een overeenkomstige plattegrond te maken.\n\n" +
					 "Een nieuwe plattegrond maken kan via het context-menu van SOLRADEX Navigator.";
				}
				mainDialog.CommonButtons = TaskDialogCommonButtons.Ok;
				mainDialog.DefaultButton = TaskDialogResult.Ok;
				taskDialogResult = mainDialog.Show();
			}
			#endregion
			return taskDialogResult;

		}
		#endregion

		#region Dialog TaskDialog for Aanzicht
		/// <summary>
		/// Works like DialoogGeenPlattegrond, but for elevations. Its Ignore answer calls
		/// PlaatsNieuwElevationView, and its message text refers to elevations.
		/// </summary>
		private TaskDialogResult DialoogGeenAanzicht(string ZoekViewNaam, ElementId ZoekFaseId, string ZoekFase, bool AlleenBericht, bool IsFamilydoc, List<string> viewTypes, string ViewTypeNaam = "aanzicht")
		{
			TaskDialogResult taskDialogResult = TaskDialogResult.Yes;

			System.Windows.Forms.DialogResult res = System.Windows.Forms.DialogResult.Cancel;
			bool exception = false;
			bool UiApplicationIsset = false;
			if (!AlleenBericht)
			{
				ActieKnop_ToonViewDialog = 0;
				GekozenBasisViewName = string.Empty;
				GekozenBasisView = null;
				NewViewFromView newViewFromView = new NewViewFromView();
				if (UiApplication != null)
				{
					try
					{
						newViewFromView.UiApplication = UiApplication;
						newViewFromView.ZoekFaseId = ZoekFaseId;
						newViewFromView.ZoekFase = ZoekFase;
						newViewFromView.FillTreeviewFaseKeuzeViews(null, null);
						newViewFromView.FillTreeviewAlleViews(null, viewTypes);
						newViewFromView.ZoekViewName = ZoekViewNaam;
						newViewFromView.NaamViewType = ViewTypeNaam;
						var viewType = UiApplication.ActiveUIDocument.ActiveView.ViewType;
						// The marker button is enabled only when the active view is a floor,
						// ceiling, area or engineering plan. The plan variant enables it
						// unconditionally.
						if (viewType == ViewType.FloorPlan || viewType == ViewType.CeilingPlan || viewType == ViewType.AreaPlan || viewType == ViewType.EngineeringPlan)
						{
							newViewFromView.btnPlaatsMarkeringEnabled = true;
						}
						else
						{
							newViewFromView.btnPlaatsMarkeringEnabled = false;
						}

					}
					catch (Exception e)
					{
						exception = true;
					}
					if (!exception)
					{
						res = newViewFromView.ShowDialog();
						if (res == System.Windows.Forms.DialogResult.OK)
						{
							ActieKnop_ToonViewDialog = newViewFromView.ActieKnop;
							GekozenBasisViewName = newViewFromView.ViewName;
							if (!string.IsNullOrEmpty(GekozenBasisViewName))
							{
								GekozenBasisView = newViewFromView.GekozenView;
							}
						}
						else if (res == System.Windows.Forms.DialogResult.Ignore)
						{
							PlaatsNieuwElevationView();
						}
						UiApplicationIsset = true;
					}
				}
			}
			if (res == System.Windows.Forms.DialogResult.Cancel)
			{
				taskDialogResult = TaskDialogResult.Cancel;
			}
			#region opent dialoog alleen als er geen andere mogelijkheden zijn:
			if (!UiApplicationIsset)
			{
				TaskDialog mainDialog = new TaskDialog("Toon aanzicht");
				mainDialog.MainInstruction = "Geen aanzicht aanwezig.";
				if (IsFamilydoc)
				{
					mainDialog.MainContent = "In deze family zijn geen aanzichten gevonden." + "\n\n" +
					 "Een nieuw aanzicht maken kan via het context-menu van SOLRADEX Navigator.";
				}
				else
				{
					mainDialog.MainContent = "In dit project zijn geen aanzichten gevonden voor deze fase." + "\n" +
					 "Kies van een fase een aanzicht en kies dan voor de gewenste fase om een overeenkomstig aanzicht te maken.\n\n" +
					 "Een nieuw aanzicht maken kan via het context-menu van SOLRADEX Navigator.";
				}
				mainDialog.CommonButtons = TaskDialogCommonButtons.Ok;
				mainDialog.DefaultButton = TaskDialogResult.Ok;
				taskDialogResult = mainDialog.Show();
			}
			#endregion
			return taskDialogResult;
		}
		#endregion
	}
}
