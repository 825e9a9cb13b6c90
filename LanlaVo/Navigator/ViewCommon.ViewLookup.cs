/*
 * Finds Revit views for a navigator and records which one is current: 3D views by name, phase, a
 * preselected ToonView or a position in ToonViewIndex, and 2D views by type, name or bounding box.
 * It also has helpers that map views to phases, levels, scales and sheet titles. The 3D and 2D
 * lookups store their result in the view3D or view2D field, and GetView2D also sets doc;
 * View2DPlgrOk later reads doc, view2D and Werkblad. ActiveerView does not switch the UI view; it
 * stores the view's name in the Actieve* property for its type, which GetViewActive3D reads back.
 * Phase filtering uses an equality filter on the VIEW_PHASE parameter.
 */
namespace LanlaVo.Navigator {

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.UI;
  using ZenneZo;

  public partial class ViewCommon {

    #region Me: Show View 

    /// <summary>
    /// Shows the given 3D view in the active document
    /// </summary>
    /// <param name="view3D"></param>
    /// <returns></returns>
    public Result Show3DView(View3D view3D) {
      // Activates view3D in the active UI document and reports Succeeded, Failed or Cancelled.
      // Cancelled comes back untouched when there is no UI application, no active UI document or
      // active view, or when view3D is null or no longer valid.
      var result = Result.Cancelled;
      UIDocument uiActiveDoc = null;
      if (UiApplication != null) {
        uiActiveDoc = UiApplication.ActiveUIDocument;
      }
      if (uiActiveDoc == null || view3D == null || !view3D.IsValidObject || uiActiveDoc.ActiveView == null || !uiActiveDoc.IsValidObject) {
        return result;
      }
      // The assignment is skipped when the view is already active, which counts as success. An
      // exception from the assignment becomes Failed, so the name-based retry below can run.
      if (uiActiveDoc.ActiveView.Id != view3D.Id) {
        try {
          uiActiveDoc.ActiveView = view3D;
          ViewModeId = ViewModeIds.View3D;
          result = Result.Succeeded;
        } catch (Exception e) {
          var msg = e.Message;
          result = Result.Failed;
        }
      } else {
        result = Result.Succeeded;
      }
      // dubbele View's:
      // Nieuwe methode: op naam
      if (result == Result.Failed) {
        if ((uiActiveDoc.Document != null) && (uiActiveDoc.Document.IsValidObject)) {
          var viewcol = new FilteredElementCollector(uiActiveDoc.Document).OfClass(typeof(View));
          if ((viewcol != null) && (viewcol.Count<Element>() > 0)) {
            foreach (View view in viewcol) {
              if (!(view.IsTemplate)) {
                if (view.Name == view3D.Name) {
                  try {
                    uiActiveDoc.ActiveView = view;
                    result = Result.Succeeded;
                    break;
                  } catch (Exception e) {
                    var msg = e.Message;
                    result = Result.Failed;
                    break;
                  }
                }
              }
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Get 3D view for BIM 360 user - more than one
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    public View3D GetHome3D(Document doc) {
      // Picks a home 3D view, stores it in the view3D field and returns it. It looks first for an
      // exact '{3D}' or the current user's '{3D - user}' view, then for any other '{3D - ...}'
      // view, then creates '{3D}' or falls back to the first non-template 3D view. It returns null
      // for a null or invalid document, or when nothing exists and creation is not allowed.
      View3D view3D = null;
      if (doc == null || doc.IsValidObject == false) {
        return view3D;
      }

      string name3D = "{3D}";
      string nameOwn3D = string.Empty;
      string user = string.Empty;
      if (UiApplication != null) {
        user = UiApplication.Application.Username;
        if (!(string.IsNullOrEmpty(user))) {
          // Example: Username 'u1' gives '{3D - u1}'. With an empty username only the plain '{3D}'
          // name is matched in the first pass.
          nameOwn3D = "{3D - " + user + "}";
        }
      }
      // Creating a view is allowed only for a valid project (non-family) document, and only when
      // ToegestaanCreateRevitEigen3DHome agrees.
      var flag = (doc.IsValidObject && (!doc.IsFamilyDocument));
      if (flag) {
        flag = ToegestaanCreateRevitEigen3DHome();
      }
      View3D firstView3D = null;
      var viewcol = new FilteredElementCollector(doc).OfClass(typeof(View3D));
      // First pass: in collector order, the first non-template view named '{3D}' or the user's own
      // name wins. firstView3D remembers the first non-template 3D view seen, for the final
      // fallback.
      foreach (View3D v in viewcol) {
        if (v == null || v.IsTemplate) {
          continue;
        }
        if (firstView3D == null) {
          firstView3D = v;
        }
        var viewName = (v).getViewName();
        if (viewName == name3D || (!(string.IsNullOrEmpty(nameOwn3D)) && viewName == nameOwn3D)) {
          view3D = v;
          this.view3D = view3D;
          return view3D;
        }
      } //Eerst zoeken naar predefined 3D-views
      // Second pass over the same collector: any name starting with '{3D - ' is taken, so another
      // user's home view is reused before a new one is created.
      foreach (View3D v in viewcol) {
        if (v == null || v.IsTemplate) {
          continue;
        }
        if (firstView3D == null) {
          firstView3D = v;
        }
        if ((v).getViewName().StartsWith("{3D - ")) {
          view3D = v;
          this.view3D = view3D;
          return view3D;
        }
      } //Zoeken naar een 3D-view die begint met {3D - }
      if (flag) {
        view3D = Create3DView(doc, name3D);
        this.view3D = view3D;
      } else {
        if (firstView3D != null) {
          view3D = firstView3D;
          this.view3D = firstView3D;
        }
      }
      return view3D;
    }

    /// <summary>
    /// Function returns view's based on current phase
    /// </summary>
    /// <param name="doc"></param>
    public View3D GetView3D(Document doc, bool activeerView) {
      // Default lookup: a null name becomes '{3D}', the view may be created when missing, and no
      // phase filter is applied.
      return GetView3D(doc, null, true, null, activeerView);
    }

    /// <summary>
    /// Geeft de huidige actieve 3d view.
    /// Indien niet aanwezig wordt een nieuw 3d-view gemaakt op basis van het Actieve-3D-naam
    /// Indien het Actieve3D-naam leeg is dan wordt standaard de view met naam "{3D}" gemaakt
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    /// <remarks></remarks>
    public View3D GetViewActive3D(Document doc) {
      // Looks up the 3D view last recorded by ActiveerView in Actieve3D, without recording it
      // again. A missing view is created only when that name is '{3D}', so for other names the
      // result can be null.
      return GetView3D(doc, Actieve3D, Actieve3D == "{3D}", null, false);
    }

    /// <summary>
    /// Function returns view's based on current phase
    /// </summary>
    /// <param name="doc"></param>
    public View3D GetView3D(Document doc, string viewname, bool aanmakenIndienNodig, ElementId actPhase, bool activeerView = true) {
      // Resolves a 3D view in this order: a ToonView that is a View3D; the view at position
      // ToonViewIndex among 3D views with the requested name; any qualifying 3D view; a
      // phase-independent '{3D}' search; then creation. The result lives in the view3D field, and
      // with activeerView the chosen name is recorded through ActiveerView.
      View3D view3D = null;
      View3D match = null;
      // Cleared first, so a view from an earlier call cannot be returned when nothing matches now.
      this.view3D = null;
      string name3D = "{3D}";
      if (viewname == null) {
        viewname = name3D;
      }
      FilteredElementCollector viewcol = null;
      // The default '{3D}' name is searched across all views. The phase filter applies only to
      // other names when a phase is given.
      if (actPhase == null || viewname == name3D) {
        viewcol = new FilteredElementCollector(doc).OfClass(typeof(View));
      } else {
        viewcol = ViewsCollectorInPhase(doc, actPhase);
      }
      int vwIndx = 0;
      var viewFound = false;
      var isToonView = false;
      var selectedTitle = string.Empty;
      if (ToonView != null) {
        //Indien ToonView opgegeven is, die view selecteren
        view3D = ToonView as View3D; // geen match als ToonView geen View3D is
        selectedTitle = ToonViewTitle;
      }
      // A ToonView that is a View3D ends the search here. Otherwise ToonViewTitle is still used in
      // the scan to recognise it by title.
      if (view3D != null) {
        this.view3D = view3D;
        //Maak de geselecteerde view actief
        if (activeerView) {
          ActiveerView(view3D);
        }
        viewFound = true;
      }
      if (!viewFound) {
        //Loop door alle 3dviews en kijk of de gegeven viewname gelijk is met een van de views.
        foreach (View v in viewcol) {
          view3D = v as View3D;
          // match is overwritten by each qualifying 3D view (non-template, accepted by
          // ViewInFilter). After the loop it holds the last one visited, which serves as a
          // fallback when no name matched.
          if (!viewFound && view3D != null && !(view3D.IsTemplate) && ViewInFilter(view3D)) {
            match = view3D;
            if ((ToonView != null) && (view3D.Title == selectedTitle)) {
              isToonView = true;
            }
            if (isToonView || string.IsNullOrEmpty(viewname) || view3D.getViewName() == viewname) {
              // The first name match is kept provisionally, and vwIndx counts only name matches.
              // Example: with ToonViewIndex 1 and two views named '{3D}', the first is stored at
              // index 0, and the second is chosen at index 1 and passed to m_Handler.ActieveView.
              if ((this.view3D == null) || (vwIndx == 0)) {
                this.view3D = view3D;
              }
              if ((vwIndx == ToonViewIndex) || isToonView) {
                this.view3D = view3D;
                if (activeerView) {
                  ActiveerView(view3D);
                }
                m_Handler.ActieveView = view3D;
                viewFound = true;
                break;
              }
              vwIndx += 1;
            }
          }
        }
      }
      try {
        // Falls back to the last qualifying 3D view even if its name differs. Any result named
        // '{3D}' is treated as found.
        if ((this.view3D == null) && (match != null)) {
          this.view3D = match;
        }
        if ((this.view3D != null && (this.view3D).getViewName() == name3D)) {
          viewFound = true;
        }
      } catch (System.Exception) {
      }
      // Reached only for an empty (not null) name together with a phase. It scans all 3D views for
      // '{3D}' regardless of phase, with vwIndx continuing from the first scan.
      if ((!viewFound) && (string.IsNullOrEmpty(viewname)) && (actPhase != null)) {
        //Loop door alle 3dviews en kijk of de gegeven viewname gelijk is met een van de views.
        viewcol = new FilteredElementCollector(doc).OfClass(typeof(View3D));
        foreach (View3D v in viewcol) {
          view3D = v;
          if (!viewFound && (!(view3D.IsTemplate)) && (view3D.getViewName()) == name3D) {
            if ((this.view3D == null) || (vwIndx == 0)) {
              this.view3D = view3D;
            }
            if (vwIndx == ToonViewIndex) {
              this.view3D = view3D;
              if (activeerView) {
                ActiveerView(view3D);
              }
              viewFound = true;
              break;
            } else {
              vwIndx += 1;
            }
          }
        }
      }
      // Creation happens only when nothing was found and the caller allows it. The created view is
      // stored, but viewFound stays false, so the steps below still run.
      if ((!viewFound) && aanmakenIndienNodig) {
        view3D = Create3DView(doc, viewname);
        this.view3D = view3D;
        if (activeerView) {
          ActiveerView(view3D);
        }
      }
      if (viewFound) {
        return this.view3D;
      }
      //Stel de gefilterde view's opnieuw in.
      ToonViewIndex = -1;
      // After ToonViewIndex is reset to -1, which no counter starting at 0 can match, a result for
      // the default name is recorded. For other names, a fallback whose name differs from viewname
      // is dropped, so the caller gets null rather than a differently named view.
      if ((string.IsNullOrEmpty(viewname)) || (viewname == "{3D}")) {
        if (activeerView) {
          ActiveerView(this.view3D);
        }
      } else {
        try {
          if ((this.view3D != null) && this.view3D.getViewName() != viewname) {
            this.view3D = null;
          }
        } catch (System.Exception) {
        }
      }
      return this.view3D;
    }

    /// <summary>
    /// Sets the view's VIEW_PHASE to Fase in its own transaction; FaseNaam only labels the
    /// transaction. Nothing happens for a null or invalid document or view, or for a null Fase.
    /// </summary>
    public static void SetFaseOpView(Document doc, View view, ElementId Fase, string FaseNaam = "") {
      if (doc != null && doc.IsValidObject && view != null && view.IsValidObject && Fase != null) {
        string viewName = view.getViewName();
        // The transaction is skipped when the same view name was last set to this phase and the
        // view still has that phase. The cache is static and is written only after a successful
        // commit.
        if ((!(string.IsNullOrEmpty(m_LastSetFaseViewName))) && (viewName == m_LastSetFaseViewName) && (Fase == m_LastSetFase) && (view.get_Parameter(BuiltInParameter.VIEW_PHASE) != null) && (view.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId() == Fase)) {
          return;
        }
        using (Transaction t = new Transaction(doc)) {
          try {
            t.Start("SOLRADEX: Zet fase " + FaseNaam);
            view.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(Fase);
            t.Commit();
            m_LastSetFaseViewName = viewName;
            m_LastSetFase = Fase;
          } catch (System.Exception e) {
            // Any exception, from Start, a missing VIEW_PHASE parameter or Set, is swallowed after
            // rollback. The phase and the cache both keep their old values.
            var Message = e.Message;
            t.RollBack();
          }
        }
      }
    }

    /// <summary>
    /// Finds the phase whose views include one with the same Title as the given view, or the active
    /// view when none is given. 'Nieuw', 'Aangepast' and 'Bestaand' are tried in that order, then
    /// every other phase, so a title present in several phases resolves to the first in this order.
    /// Family documents and sheets give null.
    /// </summary>
    public static ElementId GetViewPhaseId(Document doc, View view = null) {
      ElementId retval = null;
      if ((doc != null) && (doc.IsValidObject) && (doc.IsFamilyDocument == false)) {
        if (view == null) {
          view = doc.ActiveView;
        }
        if (view != null) {
          if (view.ViewType != ViewType.DrawingSheet) {
            string viewName = view.Title;
            //eerst in de Nieuw-fase zoeken
            ElementId phaseIdNieuw = Phases.GetPhaseId("Nieuw", doc);
            if (phaseIdNieuw != null) {
              var viewsInPhase = ViewsCollectorInPhase(doc, phaseIdNieuw);
              if (viewsInPhase != null) {
                foreach (View viewInPhase in viewsInPhase) {
                  if (viewInPhase.Title == viewName) {
                    return phaseIdNieuw;
                  }
                }
              }
            }
            ElementId phaseIdAangepast = Phases.GetPhaseId("Aangepast", doc);
            if (phaseIdAangepast != null) {
              var viewsInPhase = ViewsCollectorInPhase(doc, phaseIdAangepast);
              if (viewsInPhase != null) {
                foreach (View viewInPhase in viewsInPhase) {
                  if (viewInPhase.Title == viewName) {
                    return phaseIdAangepast;
                  }
                }
              }
            }
            ElementId phaseIdBestaand = Phases.GetPhaseId("Bestaand", doc);
            if (phaseIdBestaand != null) {
              var viewsInPhase = ViewsCollectorInPhase(doc, phaseIdBestaand);
              if (viewsInPhase != null) {
                foreach (View viewInPhase in viewsInPhase) {
                  if (viewInPhase.Title == viewName) {
                    return phaseIdBestaand;
                  }
                }
              }
            }
            // retval is assigned before the check, so when no title matches, the id of the last
            // phase in the collector is returned. null results only when the document has no
            // phases.
            retval = null;
            var col = new FilteredElementCollector(doc);
            col.OfClass(typeof(Phase));
            if (col != null) {
              foreach (Phase phase in col) {
                retval = phase.Id;
                if (retval != phaseIdBestaand && retval != phaseIdAangepast && retval != phaseIdNieuw) {
                  var viewsInPhase = ViewsCollectorInPhase(doc, retval);
                  if (viewsInPhase != null) {
                    foreach (View viewInPhase in viewsInPhase) {
                      if (viewInPhase.Title == viewName) {
                        return retval;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Returns the ids of views whose VIEW_PHASE equals the phase's id, so phase must not be null.
    /// GetViewsInPhaseId builds the same filter from an id directly.
    /// </summary>
    public static ICollection<ElementId> GetViewsInPhase(Document doc, Phase phase) {
      ElementParameterFilter parameterFilter = new ElementParameterFilter(new FilterElementIdRule(new ParameterValueProvider(new ElementId(BuiltInParameter.VIEW_PHASE)), new FilterNumericEquals(), phase.Id));
      var col = new FilteredElementCollector(doc).OfClass(typeof(View)).WherePasses(parameterFilter);
      return col.ToElementIds();
    }

    public static ICollection<ElementId> GetViewsInPhaseId(Document doc, ElementId phaseId) {
      ElementParameterFilter parameterFilter = new ElementParameterFilter(new FilterElementIdRule(new ParameterValueProvider(new ElementId(BuiltInParameter.VIEW_PHASE)), new FilterNumericEquals(), phaseId));
      var col = new FilteredElementCollector(doc).OfClass(typeof(View)).WherePasses(parameterFilter);
      return col.ToElementIds();
    }

    /// <summary>
    /// Reads the 'Associated Level' parameter by its display name and returns the id of the first
    /// level with that exact name. It returns null when IsPlanView rejects the view, the parameter
    /// is missing, or no level name matches.
    /// </summary>
    public static ElementId GetAssociatedLevelId(Document doc, View view = null) {
      ElementId retval = null;
      if (doc != null) {
        if (view == null) {
          view = doc.ActiveView;
        }
        if (IsPlanView(view)) {
          Parameter param = view.LookupParameter("Associated Level");
          if (param != null) {
            FilteredElementCollector levels = new FilteredElementCollector(doc);
            IList<Element> levelslist = levels.OfClass(typeof(Level)).ToElements();
            foreach (Element element in levelslist) {
              Level level = element as Level;
              if (level.Name == param.AsString()) {
                retval = level.Id;
                return retval;
              }
            }
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Same name lookup, but limited to the four plan types listed and returning the Level. When
    /// the parameter exists but no name matches, retval still holds the last level inspected, and
    /// that level is returned.
    /// </summary>
    public static Level GetAssociatedLevel(Document doc, View view = null) {
      Level retval = null;
      if (doc != null) {
        if (view == null) {
          view = doc.ActiveView;
        }
        if (view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.CeilingPlan || view.ViewType == ViewType.AreaPlan || view.ViewType == ViewType.EngineeringPlan) {
          Parameter param = view.LookupParameter("Associated Level");
          if (param != null) {
            FilteredElementCollector levels = new FilteredElementCollector(doc);
            IList<Element> levelslist = levels.OfClass(typeof(Level)).ToElements();
            foreach (Element element in levelslist) {
              retval = element as Level;
              if (retval.Name == param.AsString()) {
                return retval;
              }
            }
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Returns the view's Scale, for example 100 for 1:100, using the active view when none is
    /// given. It returns 0 only when doc is null.
    /// </summary>
    public static int GetScale(Document doc, View view) {
      int retval = 0;
      if (doc != null) {
        if (view == null) {
          view = doc.ActiveView;
        }
        retval = view.Scale;
      }
      return retval;
    }

    /// <summary>
    /// Stores the view's name in the Actieve* property for its type: plans in ActieveBouwlaag, plus
    /// elevations, sections, details and 3D views. Other types and null are ignored.
    /// </summary>
    public void ActiveerView(View view) {
      if (view != null) {
        var vType = view.ViewType;
        var viewName = view.getViewName();
        if (vType == ViewType.FloorPlan || vType == ViewType.CeilingPlan || vType == ViewType.AreaPlan || view.ViewType == ViewType.EngineeringPlan) {
          ActieveBouwlaag = viewName;
        } else if (vType == ViewType.Elevation) {
          ActieveAanzicht = viewName;
        } else if (vType == ViewType.Section) {
          ActieveDoorsnede = viewName;
        } else if (vType == ViewType.Detail) {
          ActieveDetail = viewName;
        } else if (vType == ViewType.ThreeD) {
          Actieve3D = viewName;
        }
      }
    }

    /// <summary>
    /// Returns all views, or, for a project document with a phase, only those whose VIEW_PHASE
    /// equals phaseId. Family documents ignore the phase, and a null document gives null.
    /// </summary>
    public static FilteredElementCollector ViewsCollectorInPhase(Document doc, ElementId phaseId = null) {
      if (doc != null) {
        //vanwege Family views
        if (phaseId != null && (doc.IsFamilyDocument == false)) {
          ElementParameterFilter parameterFilter = new ElementParameterFilter(new FilterElementIdRule(new ParameterValueProvider(new ElementId(BuiltInParameter.VIEW_PHASE)), new FilterNumericEquals(), phaseId));
          return new FilteredElementCollector(doc).OfClass(typeof(View)).WherePasses(parameterFilter);
        } else {
          return new FilteredElementCollector(doc).OfClass(typeof(View));

        }
      }
      return null;
    }

    /// <summary>
    /// The loop does not stop at a hit, so with duplicate names the last non-template view in
    /// collector order wins. No match, or a null name, yields null.
    /// </summary>
    public static FilteredElementCollector ViewsCollectorWithName(Document doc, string viewname) {
      ElementId viewid = null;
      //first: get the viewid with name = ViewName
      if (viewname != null) {
        var col = new FilteredElementCollector(doc).OfClass(typeof(View));
        if (col != null) {
          foreach (View view in col) {
            if (!(view.IsTemplate) && (view.getViewName() == viewname)) {
              viewid = view.Id;
            }
          }
        }
      }
      //view with viewid must have ViewName = ViewName
      return ViewsCollectorWithViewid(doc, viewid);
    }
    /// <summary>
    /// Filters views on ID_PARAM equal to viewid, giving a collector of at most that one view; a
    /// null id gives null.
    /// </summary>
    public static FilteredElementCollector ViewsCollectorWithViewid(Document doc, ElementId viewid) {
      if (viewid != null) {
        ElementParameterFilter vNameFilter = new ElementParameterFilter(new FilterElementIdRule(new ParameterValueProvider(new ElementId(BuiltInParameter.ID_PARAM)), new FilterNumericEquals(), viewid));
        return new FilteredElementCollector(doc).OfClass(typeof(View)).WherePasses(vNameFilter);
      }
      return null;
    }

    /// <summary>
    /// Tries VIEW_DESCRIPTION first, then a parameter whose definition name is 'Title on Sheet',
    /// then the view name. The last step runs only on an exactly empty string, so a null from
    /// AsString is returned as null; that step also needs e to be a View.
    /// </summary>
    public static string GetTitleOnSheet(Element e) {
      string retval = string.Empty;
      if ((e != null) && (e.IsValidObject)) {
        var param = e.get_Parameter(BuiltInParameter.VIEW_DESCRIPTION);
        if (param != null) {
          retval = param.AsString();
        }
        if (string.IsNullOrEmpty(retval)) {
          foreach (Parameter param1 in e.Parameters) {
            if (param1.Definition.Name == "Title on Sheet") {
              retval = param1.AsString();
              break;
            }
          }
        }
        if (retval == "") {
          retval = (e as View).getViewName();
        }
      }
      return retval;
    }

    /// <summary>
    /// Wraps viewType in a list, allows name shortening and leaves FilterDetail off. viewType must
    /// be a ViewType name such as 'Section', because the main overload compares against
    /// ViewType.ToString().
    /// </summary>
    public View GetView2D(ref bool Gevonden, Document document, string ViewNaam, ElementId actPhase, string viewType, BoundingBoxXYZ box, bool Werkblad) {
      doc = document;
      List<string> viewTypes = new List<string>();
      viewTypes.Add(viewType);
      return GetView2D(ref Gevonden, doc, ViewNaam, actPhase, viewTypes, box, Werkblad, true);
    }

    private bool IsNumeriek(string s) {
      int i;
      return int.TryParse(s, out i);
    }

    /// <summary>
    /// Tries SectionPhaseExtension on the name first. Only when that gives nothing does it look the
    /// phase up by id in doc; with a null doc the result stays empty.
    /// </summary>
    private string GetFaseAfk(Document doc, string fasenaam) {
      var retVal = Phases.SectionPhaseExtension(fasenaam);//een gerenommeerde Nederlandse fasenaam
      if (string.IsNullOrEmpty(retVal) && doc != null ) {
        retVal = Phases.SectionUserPhaseExtension(Phases.GetPhaseId(fasenaam, doc), doc); // elke willekeurige fasenaam
      }

      return retVal;
    }

    /// <summary>
    /// For a Section view whose name is longer than 2, strips a FaseNameExt suffix for 'Bestaand',
    /// 'Aangepast' or 'Nieuw' and returns the base name. ViewName is rewritten to the base plus the
    /// abbreviation of actPhase, and NaamIngekort is set. Other views come back unchanged. Uses the
    /// doc field.
    /// </summary>
    private string GetDrsnViewNameKern(ref string ViewName, View view, ElementId actPhase, ref bool NaamIngekort, bool Werkblad) {
      var retVal = ViewName;
      //Specifieke views
      if (ViewName.Length > 2) {
        if (view != null) {
          if (view.ViewType == ViewType.Section) {
            var faseafk = String.Empty;
            if (actPhase != null) {
              if (faseafk == "") {
                string ActFase = Phases.GetPhaseName(doc, actPhase, false);
                faseafk = GetFaseAfk(doc, ActFase);
              }
            }
            // k > viewNameLength - 4 requires the suffix to start in the last three positions.
            // Example: a 12-character name with a 2-character suffix at index 10 is cut to 10
            // characters. IndexOf finds the first occurrence, so the same text earlier in the name
            // prevents the cut.
            int k = ViewName.IndexOf(FaseNameExt("Bestaand"));

            int viewNameLength = ViewName.Length;
            if (k > 0 && k > viewNameLength - 4) {
              retVal = ViewName.Remove(k);
              ViewName = retVal + faseafk;
              NaamIngekort = true;
            } else {
              k = ViewName.IndexOf(FaseNameExt("Aangepast"));
              if (k > 0 && k > viewNameLength - 4) {
                retVal = ViewName.Remove(k);
                ViewName = retVal + faseafk;
                NaamIngekort = true;
              } else {
                k = ViewName.IndexOf(FaseNameExt("Nieuw"));
                if (k > 0 && k > viewNameLength - 4) {
                  retVal = ViewName.Remove(k);
                  ViewName = retVal + faseafk;
                  NaamIngekort = true;
                }
              }
            }

            // For work views, a 'WV_' found within the first three characters causes the first
            // three characters to be removed.
            if (Werkblad && retVal.IndexOf("WV_") >= 0 && retVal.IndexOf("WV_") < 3) {
              retVal = retVal.Remove(0, 3);
            }
          }
        }
      }
      return retVal;
    } // GetDrsnViewNameKern

    /// <summary>
    /// Searches views of the given types, or detail views when FilterDetail is set, for one
    /// matching ViewNaam. A bounding-box match, the ToonView or ViewLijstWisseling makes the choice
    /// definitive. Sets doc and view2D, reports through Resultaat whether a view was definitively
    /// chosen, and writes its position to ToonViewIndex; a provisional first name match can be
    /// returned with Resultaat false.
    /// </summary>
    public View GetView2D(ref bool Resultaat, Document document, string ViewNaam, ElementId actPhase, List<string> viewTypes, BoundingBoxXYZ box, bool Werkblad, bool ViewNaamMagVerkortWorden = true, bool FilterDetail = false) {
      Resultaat = false;
      bool Gevonden = false;
      doc = document;
      view2D = null;
      if (view2D == null) {
        FilteredElementCollector viewcol = null;
        if (actPhase == null) {
          viewcol = new FilteredElementCollector(doc).OfClass(typeof(View));
        } else {
          viewcol = ViewsCollectorInPhase(doc, actPhase);
        }
        if (viewcol != null) {
          bool isToonView = false;
          string selectedTitle = string.Empty;
          if (ToonView != null) {
            selectedTitle = ToonView.Title;
          }
          string viewname = null;
          StringComparison ic = StringComparison.OrdinalIgnoreCase;
          int vwIndx = 0;
          int gevondenViewIndex = 0;
          int aantalGeldigeViews = 0; //aantal niet-template doorsnedes in het project, gefilterd op Werkblad, Werkblad
          var viewNaam = ViewNaam;
          // When ViewNaam is the active view's name, GetDrsnViewNameKern strips a Section view's
          // phase suffix. Otherwise an underscore in the first three characters removes the first
          // three characters, e.g. '01_Begane grond' becomes 'Begane grond'.
          if (ViewNaamMagVerkortWorden && viewNaam.Length >= 4) {
            var viewName = ViewNaam;
            bool NaamIngekort = false;
            bool IngekortBasisOk = false;
            View viewinD = doc.ActiveView;
            // De viewNaam is die van de actieve view
            if (ZenneZo.ExtensionMethods.getViewName(viewinD) == viewName) {
              viewNaam = GetDrsnViewNameKern(ref viewName, viewinD, actPhase, ref NaamIngekort, Werkblad);
              IngekortBasisOk = viewName.Length > 2 && viewinD != null && viewinD.ViewType == ViewType.Section;
            }
            if (!IngekortBasisOk) {
              if (viewNaam.IndexOf("_") >= 0 && viewNaam.IndexOf("_") < 3) {
                viewNaam = viewNaam.Remove(0, 3);
              }
            }

          }
          // Drops one trailing digit and any spaces before it: 'Doorsnede 2' becomes 'Doorsnede'.
          // Only the last character is tested, so 'Doorsnede 12' becomes 'Doorsnede 1'.
          if (ViewNaamMagVerkortWorden && viewNaam.Length > 2) {
            var tempViewName = viewNaam.Remove(0, viewNaam.Length - 1);
            if (IsNumeriek(tempViewName)) {
              viewNaam = viewNaam.Remove(viewNaam.Length - 1);
              viewNaam = viewNaam.TrimEnd();
            }
          }
          // With a box the loop runs twice: the first pass also accepts a bounding-box match, and
          // a miss clears the box for a name-only pass. Without a box iLevel starts at 1, so only
          // one pass runs.
          int iLevel = 0;
          if (box == null) {
            iLevel = 1;
          }
          while (true) {
            foreach (View view in viewcol) {
              if (view.IsTemplate || !ViewInFilter(view)) {
                continue;
              }
              bool bShow = false;
              if (FilterDetail) {
                bShow = IsDetailView(doc, view);
              } else {
                var vType = view.ViewType;
                foreach (string viewType in viewTypes) {
                  if (viewType == vType.ToString()) {
                    bShow = true;
                    break;
                  }
                }
              }
              if (bShow) {
                // In a project document, only views whose work-view status equals Werkblad take
                // part. Family documents accept every view.
                if (doc.IsFamilyDocument || (Werkblad == IsWorkView(view))) {
                  if (ToonView == null) {
                    // The bounding-box test applies only without a ToonView and only in project
                    // documents. Both corners must be almost equal, and a match ends the pass as
                    // found.
                    if (box != null) {
                      if (doc.IsFamilyDocument == false) {
                        BoundingBoxXYZ boxBvc = view.get_BoundingBox(null);
                        if (box.Max.IsAlmostEqualTo(boxBvc.Max) && box.Min.IsAlmostEqualTo(boxBvc.Min)) {
                          view2D = view;
                          ActiveerView(view);
                          gevondenViewIndex = vwIndx;
                          Gevonden = true;
                          break;
                        }
                      }
                    }
                  }
                  if (Gevonden == false) {
                    if (ToonView != null && view.Title == selectedTitle) {
                      isToonView = true;
                    }
                    //eerste check
                    bool ingekort = false;
                    // The candidate's name is shortened like the search name, except for the
                    // ToonView and in detail mode. viewname then holds the base plus the phase
                    // abbreviation, and viewname_assigned holds the bare base.
                    viewname = view.getViewName();
                    string viewname_assigned = viewname;
                    if (isToonView == false && FilterDetail == false) {
                      viewname_assigned = GetDrsnViewNameKern(ref viewname, view, actPhase, ref ingekort, Werkblad);
                    }
                    // Case-insensitive test: an unshortened candidate matches when its name
                    // contains viewNaam, and a shortened one when viewNaam contains its base. The
                    // ToonView and an empty search name always pass.
                    if (isToonView || (string.IsNullOrEmpty(viewNaam)) || (!(ingekort) && ((viewname.IndexOf(viewNaam, ic) >= 0)) || (ingekort && (viewNaam.IndexOf(viewname_assigned, ic) >= 0)))) {
                      // The first passing view becomes the provisional result while
                      // aantalGeldigeViews is still 0.
                      if ((view2D == null || aantalGeldigeViews == 0)) {
                        view2D = view;
                      }
                      bool itemData = false;
                      if (ToonView != null) {
                        itemData = ToonView.Name == view.Name;
                      }
                      // Otherwise the view is only counted and the scan continues, leaving the
                      // first match as the result.
                      if (isToonView || (itemData) || (ViewLijstWisseling)) {
                        view2D = view;
                        ActiveerView(view);
                        gevondenViewIndex = vwIndx;
                        // In ThreeDLockedMode the handler's active view is cleared instead of set.
                        if (ThreeDLockedMode == false) {
                          m_Handler.ActieveView = view;
                        } else {
                          m_Handler.ActieveView = null;
                        }
                        Gevonden = true;
                        break;
                      } else {
                        // volgende view, toevoegen aan aantalgeldigeviews
                        aantalGeldigeViews += 1;
                      }
                    }
                  }
                  // vwIndx counts every view that passed the type and work-view checks, not only
                  // name matches, and this count becomes ToonViewIndex.
                  vwIndx += 1;
                }
              }
            }
            // ToonViewIndex gets the found position, which is 0 when nothing was chosen, and
            // view2D is returned even if it is provisional or null.
            if (Gevonden || iLevel >= 1) {
              ToonViewIndex = gevondenViewIndex;
              Resultaat = Gevonden;
              return view2D;
            }
            box = null;
            iLevel += 1;
          }
        }
      } else {
        return view2D;
      }
      // Reached only when ViewsCollectorInPhase returned null for a null document with a phase;
      // view2D stays null and Resultaat stays false.
      if (Gevonden == false) {
        Resultaat = Gevonden;
      }
      ToonViewIndex = -1;
      ActiveerView(view2D);
      Resultaat = Gevonden;
      return view2D;
    }

    /// <summary>
    /// Decides whether plan view v belongs to the level at Levels[BouwlaagIndx], which must be in
    /// range, and is the one to show. v must be a non-template plan view with the Werkblad status
    /// and a GenLevel of that name. The first such view, or any view when gevondenViewIndex is 0,
    /// is stored in view2D.
    /// </summary>
    private bool View2DPlgrOk(View v, int BouwlaagIndx, int gevondenViewIndex) {
      bool retval = false;
      if (v.IsTemplate == false) {
        var viewLevelName = Levels[BouwlaagIndx].Level.Name;
        Level viewLevel = null;
        var vType = v.ViewType;
        if (vType == ViewType.FloorPlan || vType == ViewType.CeilingPlan || vType == ViewType.AreaPlan || vType == ViewType.EngineeringPlan) {
          if (doc.IsFamilyDocument || (Werkblad == IsWorkView(v))) {
            viewLevel = v.GenLevel;
            if (viewLevel != null) {
              var levelName = viewLevel.Name;
              if (levelName == viewLevelName) {
                string viewTitle = v.Title;
                if ((view2D == null || gevondenViewIndex == 0)) {
                  view2D = v;
                }
                // ToonViewTitle is cut at a '(' lying beyond the character after the first ':', or
                // at any '(' past position 0 when there is no ':'. A candidate title containing
                // '(' only needs to contain the cut text; other titles must equal it.
                if (!(string.IsNullOrEmpty(ToonViewTitle))) {
                  string vwTitle = ToonViewTitle;
                  if (vwTitle.Contains("(")) {
                    int id = vwTitle.IndexOf("(");
                    if (id > vwTitle.IndexOf(":") + 1) {
                      vwTitle = vwTitle.Remove(id);
                    }
                  }
                  if (viewTitle.Contains("(")) {//zichtbaar op sheet
                    retval = viewTitle.Contains(vwTitle);
                  } else {
                    retval = (viewTitle.Equals(vwTitle));
                  }
                }
                // Without a title match, the view is accepted when gevondenViewIndex equals
                // ToonViewIndex.
                if (retval == false) {
                  retval = gevondenViewIndex == ToonViewIndex;
                }
              }
            }
          }
        }
      }
      return retval;
    }
  }
}
#endregion
