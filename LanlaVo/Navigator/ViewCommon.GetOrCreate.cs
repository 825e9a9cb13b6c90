/*
 * Finds or creates the plan, elevation, section and 3D views that the navigator shows in a Revit
 * document. Plan lookup filters plan views by level, view type, work-view flag and the stored view
 * title or index, activating each match on the way. Elevations and sections are looked up by name,
 * first with the source view's bounding box and then without, and are duplicated from the source
 * view when none fits. Most public methods store the given document in the shared doc field first,
 * and the private helpers then read that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Analysis;

using ZenneZo;

namespace LanlaVo.Navigator
{
	public partial class ViewCommon
	{
		public View GetView2DPlgr(Document document, int BouwlaagIndx, ElementId actPhase, string viewType, bool Werkblad)
		{
			// The shared doc field is set first because SelecteerPlanView and FilterPlanView read
			// doc rather than taking a document argument.
			doc = document;
			// view2D is cleared, so the lookup below runs on every call instead of returning the
			// previous result.
			view2D = null;
			if (view2D == null )
			{
				FilteredElementCollector col = null;

				// Without a phase, all views in the document are candidates; with a phase, only
				// the views from ViewsCollectorInPhase are.
				if (actPhase == null)
				{
					col = new FilteredElementCollector( doc )
						.OfClass( typeof( View ) );
				}
				else
				{
					col = ViewsCollectorInPhase(doc, actPhase);
				}

				if (col != null)
				{
					ElementClassFilter PlanFilter = new ElementClassFilter(typeof(ViewPlan));

					// Candidates are the plan views sorted by name, so the running index used in
					// FilterPlanView counts views in name order.
					var result = from view in col.WherePasses(PlanFilter).Cast<View>() orderby view.getViewName() select view ;

					int gevondenViewIndex = 0;
					Level associatedlevel = null;
					// A negative level index is clamped to 0, so the first level in Levels becomes
					// the target.
					if (BouwlaagIndx<0) 
					{
						BouwlaagIndx = 0;
					}
					string associatedlevelname = Levels[BouwlaagIndx].Level.Name;
					View viewtoshow = null;
					ViewType viewtype = ToonViewType;

					{
						// kijk naar de ingestelde view
						// controleer of view beschikbaar is
						if (viewtype != ViewType.Undefined)
						{
							// The stored ToonView is kept only if a non-template candidate has the
							// same name and view type.
							if (ToonView != null && ToonView.IsValidObject)
							{
								string viewname = ToonView.getViewName();
								foreach (View item in result)
								{
									if (item != null && !item.IsTemplate)
									{
										string resultname = item.getViewName();
										if (viewname.Equals(resultname))
										{
											if (ToonView.ViewType == item.ViewType)
											{
												viewtoshow = ToonView;
												break;
											}
										}
									}
								}
							}
							if (viewtoshow == null)
							{
								// Falls back to searching the candidates for the stored
								// ToonViewType on the target level.
								viewtoshow = SelecteerPlanView(result, associatedlevel, ref gevondenViewIndex, associatedlevelname, viewtype);
							}
						}
					}

					// Fallback chain of FloorPlan, CeilingPlan, EngineeringPlan, then AreaPlan.
					// Each check compares the result with the type tried last, and the type equal
					// to ToonViewType is skipped because it was already searched. For example,
					// when ToonViewType is FloorPlan and nothing was found, the search goes
					// straight to CeilingPlan.
					if (viewtoshow == null || viewtoshow.ViewType != viewtype)
					{
						viewtype = ViewType.FloorPlan;
						if (viewtype != ToonViewType)
						{
							viewtoshow = SelecteerPlanView(result, associatedlevel, ref gevondenViewIndex, associatedlevelname, viewtype);
						}
						if (viewtoshow == null || viewtoshow.ViewType != viewtype)
						{
							viewtype = ViewType.CeilingPlan;
							if ( viewtype != ToonViewType )
							{
								viewtoshow = SelecteerPlanView(result, associatedlevel, ref gevondenViewIndex, associatedlevelname, viewtype);
							}
						}
						if (viewtoshow == null || viewtoshow.ViewType != viewtype)
						{
							viewtype = ViewType.EngineeringPlan;
							if (viewtype != ToonViewType)
							{
								viewtoshow = SelecteerPlanView(result, associatedlevel, ref gevondenViewIndex, associatedlevelname, viewtype);
							}
						}
						if (viewtoshow == null || viewtoshow.ViewType != viewtype)
						{
							viewtype = ViewType.AreaPlan;
							if ( viewtype != ToonViewType )
							{
								viewtoshow = SelecteerPlanView(result, associatedlevel, ref gevondenViewIndex, associatedlevelname, viewtype);
							}
						}
					}
					view2D = viewtoshow;
					return view2D;
				}
			}
			else
			{
				return view2D;
			}
			// Reached only when no collector was built, and view2D is still null at this point.
			ToonViewIndex = -1;
			ActiveerView(view2D);
			m_Handler.ActieveView = view2D;
			return view2D;
		}

		/// <summary>
		/// Tries doc.ActiveView first if it is one of the candidates. It then walks the candidates
		/// in name order, passing the shared running index. Finally it walks them again, giving
		/// each view a fresh index of -1 so that the first view matching level, type and filter is
		/// accepted. gevondenViewIndex is not reset here, so a later view type continues counting
		/// from where the previous call stopped.
		/// </summary>
		private View SelecteerPlanView(IOrderedEnumerable<View> planviews, Level associatedlevel, ref int gevondenViewIndex, string associatedlevelname, ViewType viewtype)
		{
			View viewtoshow = null;
			View actiefview = doc.ActiveView;
			if (planviews.Contains(actiefview))
			{
				viewtoshow = FilterPlanView(associatedlevel, ref gevondenViewIndex, associatedlevelname, actiefview, viewtype);
			}
			// display the view, use current one, if it fails search for other view
			if (viewtoshow == null)
			{
				foreach (View viewtoopen in planviews)
				{
					if (!viewtoopen.IsTemplate)
					{
						viewtoshow = FilterPlanView(associatedlevel, ref gevondenViewIndex, associatedlevelname, viewtoopen, viewtype);
						if (viewtoshow != null)
						{
							break;
						}
					}
				}
				if (viewtoshow == null && planviews.Count() > 0)
				{
					foreach (View viewtoopen in planviews)
					{
						if (!viewtoopen.IsTemplate)
						{
							int keepviewindx = gevondenViewIndex;
							// Setting the index to -1 makes FilterPlanView accept the view without
							// comparing titles or indexes, and the caller's counter stays
							// unchanged.
							keepviewindx = -1;
							viewtoshow = FilterPlanView(associatedlevel, ref keepviewindx, associatedlevelname, viewtoopen, viewtype);
							if (viewtoshow != null)
							{
								break;
							}
						}
					}
				}
			}
			return viewtoshow;
		}

		/// <summary>
		/// Returns bron only if its type, work-view flag, view filter and generating level all
		/// match, and then also activates it. Every view that reaches the level check moves the
		/// running index on by one, whether or not it matches.
		/// </summary>
		private View FilterPlanView(Level associatedlevel, ref int gevondenViewIndex, string associatedlevelname, View bron, ViewType viewtype)
		{
			View viewtoshow = null;
			if (bron.ViewType == viewtype)
			{
				if (!doc.IsFamilyDocument)
				{
					// In project documents, the view's work-view state must equal the Werkblad
					// member; family documents skip this check.
					if (Werkblad != IsWorkView( bron ))
					{
						return null;
					}
				}
				if (ViewInFilter(bron))
				{
					// associatedlevel is a by-value parameter, so the level read here does not
					// reach the caller.
					associatedlevel = bron.GenLevel;
					if (associatedlevel != null && associatedlevel.Name == associatedlevelname)
					{
						bool match = false;
						if (gevondenViewIndex >= 0)
						{
							string newviewname = bron.Title;

							ViewPlan selectedToonView = ToonView as ViewPlan;
							if (!string.IsNullOrEmpty(ToonViewTitle) && selectedToonView != null && selectedToonView.IsValidObject)
							{
								bool fieldformat = false;
								string testtoonviewname = ToonViewTitle;
								string currentviewname = string.Empty;

								if (selectedToonView != null && selectedToonView.IsValidObject)
								{
									currentviewname = selectedToonView.getViewName();
								}
								// Name with a field part: when "(" appears after the ":" (or when
								// there is no ":" and "(" is not first), the text before "(" is
								// the field prefix. Example: current name "Plan (x)" gives prefix
								// "Plan ". With ToonViewTitle "00 Plan (x)" the prefix is found at
								// 3, the test name becomes "00 Plan", and it is then matched with
								// Contains.
								if (currentviewname.Contains("("))
								{
									// voor velden 
									int indexbracketopen = currentviewname.IndexOf("(");
									int indexseperator = currentviewname.IndexOf(":");
									if (indexbracketopen > (indexseperator + 1))
									{
										// is veld
										string fieldoindex = currentviewname.Remove(indexbracketopen);
										int indexvanveld = testtoonviewname.IndexOf(fieldoindex);
										// The prefix must occur after position 0 in the title;
										// otherwise the exact-title comparison is used.
										if (indexvanveld > 0)
										{
											testtoonviewname = testtoonviewname.Remove(indexvanveld) + fieldoindex;
											testtoonviewname = testtoonviewname.Trim();
											fieldformat = true;
										}
									}
								}
								if (fieldformat)
								{
									match = newviewname.Contains(testtoonviewname);
								}
								else
								{
									match = newviewname.Equals(testtoonviewname);
								}
							}
							if (!match)
							{
								// With no title match, the view is chosen by position instead. For
								// example, ToonViewIndex 1 picks the second qualifying view
								// counted so far.
								match = gevondenViewIndex == ToonViewIndex;
							}
						}
						else
						{
							match = true;
						}
						if (match)
						{
							ActiveerView(bron);
							viewtoshow = bron;
						}
						gevondenViewIndex = gevondenViewIndex + 1;
					}
				}
			}
			return viewtoshow;
		}

		/// <summary>
		/// Scans every ElevationMarker and checks each of its view slots, from 0 up to
		/// MaximumViewCount - 1. It returns the first marker that hosts viewid, or null if no
		/// marker does.
		/// </summary>
		private ElementId ElevationMarkerIdFromView(Document document, ElementId viewid)
		{
			ElementId elevationMarkerId = null;
			doc = document;
			FilteredElementCollector collector = new FilteredElementCollector( doc );
			ICollection<Element> Elementslist = collector.OfClass( typeof( ElevationMarker ) ).ToElements();
			foreach (Autodesk.Revit.DB.Element elev in Elementslist)
			{
				ElevationMarker em = elev as ElevationMarker;
				if (em != null)
				{
					for (int viewindex = 0; viewindex < em.MaximumViewCount; viewindex++)
					{
						if (em.GetViewId( viewindex ) == viewid)
						{
							elevationMarkerId = elev.Id;
							return elevationMarkerId;
						}
					}
				}
			}
			return elevationMarkerId;
		}

		// create a new view, can only exist once in a project (so we must find out if existing)
		public View GetOrCreatePlanView(Document document, ElementId BronViewId, ElementId ProjectFase, string TitelOpAfdruk, bool Werkblad, bool HeeftAfdruk, bool ToegestaanVoorAfdrukblad)
		{
			doc = document;
			View planview = null;
			if (doc != null)
			{
				View BronView = doc.GetElement( BronViewId ) as View;

				if (BronView != null)
				{
					// Uses the view's LevelId level and, if there is none, GenLevel. A view with
					// neither would give a null genlevel here.
					Level genlevel = doc.GetElement( BronView.LevelId ) as Level;
					if (genlevel == null )
					{
						genlevel = BronView.GenLevel as Level;
					}
					string bronlevelnaam = genlevel.Name;

					int bldindex = -1;

					if (Levels == null)
					{
						ReadLevels(doc);
					}
					if (Levels != null)
					{
						// bldindex ends at the first level whose name matches. If no name matches
						// it ends at the last index, and with an empty list it stays -1, which
						// GetView2DPlgr clamps to 0.
						foreach (LevelRecord itmlvl in Levels)
						{
							bldindex++;
							if (Levels[bldindex].Level.Name == bronlevelnaam)
							{
								break;
							}
						}

						string bronviewnaam = BronView.getViewName();
						string bronviewtype = BronView.ViewType.ToString();

						planview = GetView2DPlgr(doc, bldindex, ProjectFase, bronviewtype, Werkblad);
						// When HeeftAfdruk is false, a view already placed on a sheet (one whose
						// sheet-number parameter has a value) is rejected, so a new one gets
						// created.
						if (planview != null && !HeeftAfdruk)
						{
							if (planview.get_Parameter( BuiltInParameter.VIEWER_SHEET_NUMBER ).HasValue)
							{
								planview = null;
							}
						}
						if (planview == null)
						{
							string newviewnaamafdruk = bronviewnaam + " - " + Phases.GetPhaseName(doc, ProjectFase, false);
							if (!ToegestaanVoorAfdrukblad)
							{
								if (Werkblad && (newviewnaamafdruk.IndexOf("WV") < 0))
								{
									newviewnaamafdruk = "WV_" + newviewnaamafdruk;
								}
								// Replaces the name with the shortened level name plus the phase
								// name, adding the "WV_" prefix for work views.
								newviewnaamafdruk = LevelViewNameKort(bronlevelnaam) + " - " + ZenneZo.Phases.GetPhaseName(doc, ProjectFase, false);
								if (Werkblad)
								{
									newviewnaamafdruk = "WV_" + newviewnaamafdruk;
								}
							}
							TitelOpAfdruk = newviewnaamafdruk;
							TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
							// The title is always rebuilt and case-converted here, whatever
							// TitelOpAfdruk the caller passed in.
							planview = CreatePlanView(doc, genlevel, ProjectFase, TitelOpAfdruk, Werkblad);
						}
					}
				}
			}
			return planview;
		}

		// create a new elevation view, with corect name
		public View GetOrCreateElevation(Document document, ElementId BronViewId, ElementId ProjectFase, string TitelOpAfdruk, bool Werkblad, string NieuweViewNaam, bool HeeftAfdruk, bool ToegestaanVoorAfdrukblad)
		{
			doc = document;
			View elevview = null;
			if (doc != null)
			{
				// find the base data of the project
				try
				{
					View BronView = doc.GetElement( BronViewId ) as View;

					if (BronView != null)
					{
						string sourceviewname = BronView.getViewName();
						string currentviewtype = "Elevation";
						string faseNaam = Phases.GetPhaseName(doc, ProjectFase, false);

						BoundingBoxXYZ viewbouding = null;
						if (!string.IsNullOrEmpty(sourceviewname))
						{
							viewbouding = BronView.get_BoundingBox(null);
						}
						// eerst het naar bounding
						bool newview = false;
						// The first search uses the source view's bounding box, and a second
						// search drops it. The bounding box is only read when the source view has
						// a name.
						elevview = GetView2D(ref newview, doc, sourceviewname, ProjectFase, currentviewtype, viewbouding, Werkblad);
						if (elevview == null)
						{
							elevview = GetView2D(ref newview, doc, sourceviewname, ProjectFase, currentviewtype, null, Werkblad);
						}
						if (elevview != null && !HeeftAfdruk)
						{
							if (elevview.get_Parameter( BuiltInParameter.VIEWER_SHEET_NUMBER ).HasValue)
							{
								elevview = null;
							}
						}
						if (elevview == null)
						{
							// hij is er niet.
							string newviewnaamafdruk = sourceviewname+ " - " + faseNaam;
							// maak er een 
							if (!ToegestaanVoorAfdrukblad)
							{
								if (Werkblad)
								{
									newviewnaamafdruk = "WV " + newviewnaamafdruk;
								}
								// Searches without a phase for a view with the opposite work-view
								// flag. If one exists it becomes the result and nothing is
								// created.
								elevview = GetView2D(ref newview, doc, sourceviewname, null, currentviewtype, null, !Werkblad);
								if (elevview != null)
								{
									sourceviewname = elevview.getViewName();
									newviewnaamafdruk = sourceviewname + " - " + faseNaam;
									if (Werkblad)
									{
										newviewnaamafdruk = "WV " + newviewnaamafdruk;
									}
								}
							}
							if (elevview == null)
							{
								// A caller-supplied title takes precedence; the built name is used
								// only when the title is empty.
								if (string.IsNullOrEmpty(TitelOpAfdruk))
								{

									TitelOpAfdruk = newviewnaamafdruk;
								}
								TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
								elevview = CreateViewFrom(doc, BronViewId, ProjectFase, TitelOpAfdruk, Werkblad, NieuweViewNaam);
							}
						}
					}
				}
				finally
				{
					// Runs even when an exception is thrown. It ensures the source view itself is
					// never returned as the found or created view.
					if (elevview != null && elevview.Id == BronViewId)
					{
						elevview = null;
					}
				}
			}
			return elevview;            
		}

		public View GetOrCreateSection(Document document, ElementId BronViewId, ElementId ProjectFase, string TitelOpAfdruk, bool Werkblad, string NieuweViewNaam, bool HeeftAfdruk, bool ToegestaanVoorAfdrukblad)
		{
			doc = document;
			View sectionview = null;
			if (doc != null)
			{
				// find the base data of the project
				try
				{
					View BronView = doc.GetElement( BronViewId ) as View;
					if (BronView != null)
					{
						string sourceviewname = BronView.getViewName();
						string currentviewtype = "Section";
						string faseNaam = Phases.GetPhaseName(doc, ProjectFase, false);
						string sectionviewname = sourceviewname;
						string oldfasenaam = string.Empty;
						// Strips a trailing phase abbreviation from names of length 4 or more.
						// Example: "Doorsnede A VO" with abbreviation "VO" at 12, where 12 >= 14 -
						// 3, becomes "Doorsnede A " with the space kept. IndexOf finds the first
						// occurrence, so an abbreviation that also appears earlier in the name is
						// not stripped.
						if (sectionviewname.Length >= 4)
						{
							string currentfase = ZenneZo.Phases.GetPhaseName(doc, ProjectFase, false);
							oldfasenaam = GetFaseAfk(doc, currentfase);
							if (!string.IsNullOrEmpty(oldfasenaam))
							{
								// check het einde of deze aanwezig is
								int oldfaselpos = sectionviewname.IndexOf(oldfasenaam);
								if (oldfaselpos >= 1)
								{
									if (oldfaselpos >= (sectionviewname.Length - 3))
									{
										// strip het er af
										sectionviewname = sectionviewname.Remove(oldfaselpos);
									}
								}
							}
						}

						BoundingBoxXYZ viewbouding = null;
						if (!string.IsNullOrEmpty(sourceviewname))
						{
							viewbouding = BronView.get_BoundingBox(null);
						}
						// eerst het naar bounding
						bool newview = false;
						sectionview = GetView2D(ref newview, doc, sectionviewname, ProjectFase, currentviewtype, viewbouding, Werkblad);
						if (sectionview == null)
						{
							sectionview = GetView2D(ref newview, doc, sectionviewname, ProjectFase, currentviewtype, null, Werkblad);
						}
						if (sectionview != null && !HeeftAfdruk)
						{
							if (sectionview.get_Parameter( BuiltInParameter.VIEWER_SHEET_NUMBER ).HasValue)
							{
								sectionview = null;
							}
						}
						if (sectionview == null)
						{
							// hij is er niet.
							string newviewnaamafdruk = sourceviewname + " - " + ZenneZo.Phases.GetPhaseName(doc, ProjectFase, false);
							// maak er een 
							if (!ToegestaanVoorAfdrukblad)
							{
								if (Werkblad)
								{
									newviewnaamafdruk = "WV " + newviewnaamafdruk;
								}
								// This fallback search uses the unstripped source name, unlike the
								// two searches above.
								sectionview = GetView2D(ref newview, doc, sourceviewname, null, currentviewtype, null, !Werkblad);
								if (sectionview != null)
								{
									sourceviewname = sectionview.getViewName();
									newviewnaamafdruk = sourceviewname + " - " + ZenneZo.Phases.GetPhaseName(doc, ProjectFase, false);
									if (Werkblad)
									{
										newviewnaamafdruk = "WV " + newviewnaamafdruk;
									}
								}
							}
							if (sectionview == null)
							{
								if (string.IsNullOrEmpty(TitelOpAfdruk))
								{
									TitelOpAfdruk = newviewnaamafdruk;
								}
								TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
								sectionview = CreateViewFrom(doc, BronViewId, ProjectFase, TitelOpAfdruk, Werkblad, NieuweViewNaam);
							}
						}
					}
				}
				finally
				{
					if (sectionview != null && sectionview.Id == BronViewId)
					{
						sectionview = null;
					}
				}
			}
			return sectionview;            
		}

		/// <summary>
		/// Drops the first three characters when the name is longer than 4 and has an underscore at
		/// index 0, 1 or 2. Example: "00_Begane grond" becomes "Begane grond". Exactly three
		/// characters are removed wherever the underscore sits.
		/// </summary>
		public static string LevelViewNameKort(string Bouwlaag)
		{
			string Kort = Bouwlaag;
			if (Kort.Length > 4 && Kort.IndexOf("_") >=0 && Kort.IndexOf("_") < 3)
			{
				Kort= Kort.Remove(0, 3);
			}
			return Kort;
		}

		public Result CreateViewFrom(Document document, string BronViewNaam, ElementId ZetInFase, string FaseNaam)
		{
			doc = document;
			// Only the first view with the given name is duplicated. The result is Succeeded
			// whenever a collector exists, even if duplication returned no view.
			FilteredElementCollector col = ViewsCollectorWithName(doc, BronViewNaam);
			if (col == null )
			{
				return Result.Failed;
			}

			List<ElementId> viewLst = new List<ElementId>();
			viewLst.Add(col.FirstElementId());

			View newView = null ;

			newView = DuplicateViewUtils.DuplicateDraftingViews( doc, viewLst, doc, false) ;

			using (Transaction transaction = new Transaction(doc))
			{
				if (ZetInFase != null && newView != null)
				{
					transaction.Start( "SOLRADEX: Zet viewfase " + FaseNaam );
					newView.get_Parameter( BuiltInParameter.VIEW_PHASE ).Set( ZetInFase );
					transaction.Commit();
				}
			}
			return Result.Succeeded;
		}

		public View CreateViewFrom(Document document, ElementId BronViewId, ElementId ZetInFase, string TitelOpAfdruk, bool Werkblad, string NieuweViewNaam)
		{
			doc = document;
			View newView = null;
			if (doc != null && !doc.IsFamilyDocument )
			{
				FilteredElementCollector col = ViewsCollectorWithViewid(doc, BronViewId);
				if (col == null)
				{
					return null;
				}

				List<ElementId> viewLst = new List<ElementId>();
				ElementId id = col.FirstElementId();
				// als het een doorsnedeview is, dan naar het bijbehorende elevationmarker ook duplicate 
				ElementId emid = ElevationMarkerIdFromView(doc, id);
				if (emid != null)
				{
					viewLst.Add(emid);
				}
				viewLst.Add(id);
				newView = DuplicateViewUtils.DuplicateDraftingViews(doc, viewLst, doc, false);
				using (Transaction transaction = new Transaction(doc))
				{
					if (newView != null)
					{
						transaction.Start("SOLRADEX: Zet view parameters");
						ZetViewParameter(transaction, newView, Filter1Parameter, Filter1Waarde);
						ZetViewParameter(transaction, newView, Filter2Parameter, Filter2Waarde);
						if (ZetInFase != null)
						{
							newView.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ZetInFase);
						}
						TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
						// Counts the named parameters that were set, and the loop stops once three
						// have been handled. A repeated parameter name also counts toward the
						// three.
						int nogImplementerenItems = 0;
						try
						{
							foreach (Parameter iParameter in newView.Parameters)
							{
								if (iParameter.Definition.Name == "Title on Sheet" && TitelOpAfdruk != null)
								{
									if (Werkblad)
									{
										iParameter.Set("Werkblad, niet voor afdruk");
									}
									else
									{
										iParameter.Set(TitelOpAfdruk);
									}
									nogImplementerenItems++;
								}
								if (iParameter.Definition.Name == "NLRS_PR_project_browser_level1")
								{
									if (Werkblad)
									{
										iParameter.Set("WV");
									}
									else
									{
										iParameter.Set("PV");
									}
									nogImplementerenItems++;
								}
								if (iParameter.Definition.Name == "NLRS_PR_project_browser_level2")
								{
									iParameter.Set(newView.ViewType.ToString() + " View");
									nogImplementerenItems++;
								}
								if (nogImplementerenItems >= 3) break;
							}
						}
						catch 
						{
							// het is niet erg dat dit niet wordt gezet, maar de rest moet wel wodren afgesloten.
						}
						finally
						{
							transaction.Commit();
						}

						// als het een doorsnedeview is, en een werkblad dan naar het bijbehorende viewtype omrekenen.
						// doorsnedeview heet tegenwoordig sectionview.
						// de view van een doorsnedeview naar type doorsnede omrekenen.
						if (newView.ViewType == ViewType.Section)
						{
							// Duplicated sections get the section view type chosen by
							// GetSectionViewTypeId for the work-view flag. A failed change is
							// reported through ChangeViewTypeFout.
							ElementId viewtypeFamily = GetSectionViewTypeId(Werkblad);
							if (viewtypeFamily != null)
							{
								var result = ChangeViewType(newView, viewtypeFamily);
								if (result != Result.Succeeded)
								{
									ChangeViewTypeFout(newView.ViewType.ToString(), "Doorsnede");
								}
							}
						}

						if (!string.IsNullOrEmpty(NieuweViewNaam))
						{
							// The requested name is first made unique against other views (passing
							// the new view's id), and any rename error is dropped. The name is
							// then read back from the view, so NieuweViewNaam holds the actual
							// name.
							NieuweViewNaam = UniqueViewName(doc, NieuweViewNaam, newView.Id);
							try
							{
								transaction.Start("SOLRADEX: Viewnaam aanpassen");
								ExtensionMethods.setViewName(ref newView, NieuweViewNaam);
							}
							catch (Exception ex)
							{
								string x = ex.Message;
							}
							finally
							{
								transaction.Commit();
								NieuweViewNaam = newView.getViewName();
							}
						}
						else
						{
							NieuweViewNaam = newView.getViewName();
							if (!string.IsNullOrEmpty(NieuweViewNaam))
							{
								// For work views, the first "WV_" is removed from the duplicated
								// name, which is then made unique and applied. Example:
								// "WV_Doorsnede 1" becomes "Doorsnede 1".
								if (Werkblad && (NieuweViewNaam.Contains("WV_")))
								{ 
									NieuweViewNaam = NieuweViewNaam.Remove(NieuweViewNaam.IndexOf("WV_"), 3);
									NieuweViewNaam = UniqueViewName(doc, NieuweViewNaam, newView.Id);
									RenameView(doc, ref newView, NieuweViewNaam);
									NieuweViewNaam = newView.getViewName();
								}
							}
						}
					}
				}
			}
			return newView;
		}

		/// <summary>
		/// Posts the built-in default 3D view command when a UI application is available and the
		/// command can be posted. Revit runs posted commands after the current API call returns.
		/// </summary>
		public void Create3DHomeView()
		{
			RevitCommandId commandId = RevitCommandId.LookupPostableCommandId( PostableCommand.Default3DView );
			if (UiApplication != null && UiApplication.CanPostCommand( commandId ))
			{
				UiApplication.PostCommand( commandId );
			}
		}
		/// <summary>
		/// Gate checked by Create3DView. It returns false, so Create3DView skips its body and
		/// returns null.
		/// </summary>
		public bool ToegestaanCreateRevitEigen3DHome()
		{
			return false;
		}
		/// <summary>
		/// Creates an isometric view from the first three-dimensional view family type, orients it,
		/// commits, and then renames it to viewname. In family documents it only proceeds for the
		/// default name "{3D}". First() throws if no 3D view family type exists.
		/// </summary>
		public View3D Create3DView(Document document, string viewname = "{3D}")
		{
			doc = document;
			View3D view = null;
			if (ToegestaanCreateRevitEigen3DHome())
			{
				if ((doc != null && !doc.IsFamilyDocument) || (doc.IsFamilyDocument && viewname == "{3D}"))
				{
					IEnumerable<ViewFamilyType> vftypes = from elem in new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
														  let type = elem as ViewFamilyType
														  where type.ViewFamily == ViewFamily.ThreeDimensional
														  select type;

					using (Transaction transaction = new Transaction(doc))
					{
						transaction.Start( "SOLRADEX: Maak 3D view" );
						view = View3D.CreateIsometric(doc, vftypes.First().Id);
						if (view != null)
						{
							// Eye at (10,10,10), looking along +Z, with +Y as up.
							XYZ eye = new XYZ( 10, 10, 10 );
							XYZ viewforward = new XYZ( 0, 0, 1 );
							XYZ viewtop = new XYZ( 0, 1, 0 );
							ViewOrientation3D oneniethome = new ViewOrientation3D( eye, viewforward, viewtop );
							view.SetOrientation( oneniethome );
						}
						transaction.Commit();
						View rename = view;
						rename.getViewName();
						RenameView(doc, ref rename, viewname);
					}

				}
			}
			return view;
		}

		/// <summary>
		/// Removes the view template by setting ViewTemplateId to id -1. It opens its own
		/// transaction only when the document is not already modifiable, so it can also run inside
		/// a caller's open transaction. If that attempt throws, it retries once in a fresh
		/// transaction. Exceptions are swallowed, and Failed is returned only when both attempts
		/// fail.
		/// </summary>
		Result ZetViewZonderSjabloon(View view)
		{
			Result result = Result.Failed;
			try
			{
				Transaction transaction = null;
				if (!doc.IsModifiable)
				{
					transaction = new Transaction(doc);
					transaction.Start("SOLRADEX: Koppel Viewtemplate los");
				}
				int asta = -1;
				view.ViewTemplateId = new ElementId(asta);
				if (transaction != null && transaction.HasStarted())
				{
					transaction.Commit();
				}
				result = Result.Succeeded;
			}
			catch (Exception ex)
			{
				string s = ex.Message;
			}
			if (result == Result.Failed)
			{
				try
				{
					using (Transaction transaction = new Transaction(doc))
					{
						transaction.Start("SOLRADEX: Koppel Viewtemplate los");
						int asta = -1;
						view.ViewTemplateId = new ElementId(asta);
						if (transaction != null && transaction.HasStarted())
						{
							transaction.Commit();
						}
						result = Result.Succeeded;
					}
				}
				catch (Exception ex)
				{
					string s = ex.Message;
				}
			}
			return result;
		}
	}
}
