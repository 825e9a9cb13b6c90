/*
 * Manages Revit views: it picks a view count by the active view's type, fills a default table of
 * level records, applies the configured capitalisation style to text notes, rooms, levels, view
 * names and sheet titles, finds unused view names, and shows a view either directly or as a 3D
 * section box cropped to an element. UpdateHoofdletterGebruik wraps its work in one transaction
 * group whose outcome depends on each RenameView result. RenameView opens its own transaction, so
 * it must run while no other transaction is open. ShowView and Show3DSectionBoxOnElement first
 * make a 3D view active when needed and then call SetSectionBoxOnElement. That method builds a box
 * from a wall's location line or an element's bounding box and hands it to the shared m_Kijkdoos
 * helper, or else falls back to a posted isolate command. Several methods assign the class-level
 * doc field from the active UI document before they use it.
 */
namespace LanlaVo.Navigator {

  public partial class ViewCommon
  {
    private string m_ToonViewTitle = string.Empty;

    /// <summary>
    /// Shared helper that applies the section box in SetSectionBoxOnElement. It receives the
    /// current UiApplication just before each use, so it needs no setup at construction.
    /// </summary>
    private KijkdoosCommon m_Kijkdoos = new KijkdoosCommon();

    private string m_Filter1Waarde = string.Empty;
    private bool m_FilterGewijzigd = true;
    private string m_Filter2Waarde = string.Empty;

    /// <summary>
    /// ShowView sets this to View2D after it has shown a view, including on the locked 3D path
    /// where the display stays in a 3D view.
    /// </summary>
    public ViewModeIds ViewModeId { 
      get { return m_ViewModeId; }
      set { m_ViewModeId = value; }
    }
    public Autodesk.Revit.DB.View ToonView {
      get { return m_ToonView; }
      set { m_ToonView = value; }
    }

    public int ToonViewIndex {
      get { return m_ToonViewIndex; }
      set { m_ToonViewIndex = value; }
    }
    public string ToonViewTitle {
      get { return m_ToonViewTitle; }
      set { m_ToonViewTitle = value; }
    }
    public Autodesk.Revit.DB.ViewType ToonViewType {
      get { return m_ToonViewType; }
      set { m_ToonViewType = value; }
    }
    public bool ViewLijstWisseling {
      get { return m_ViewLijstWisseling; }
      set { m_ViewLijstWisseling = value; }
    }

    /// <summary>
    /// Picks one of the per-type counters by the active view's type: 3D, floor plan, elevation,
    /// section or detail. Any other type, or no active view, gives 0. Only one branch can match
    /// because a view has a single ViewType.
    /// </summary>
    public int TotalViewCount {
      get {
        int iNum = 0;
        Autodesk.Revit.UI.UIDocument uidoc = UiApplication.ActiveUIDocument;
        Autodesk.Revit.DB.View aview = uidoc.ActiveView;
        if (aview != null) {
          uidoc.ActiveView = aview;
          if (aview.ViewType == Autodesk.Revit.DB.ViewType.ThreeD) {
            iNum = NumThreeDs;
          }
          if (aview.ViewType == Autodesk.Revit.DB.ViewType.FloorPlan) {
            iNum = NumPlans;
          }
          if (aview.ViewType == Autodesk.Revit.DB.ViewType.Elevation) {
            iNum = NumElevations;
          }
          if (aview.ViewType == Autodesk.Revit.DB.ViewType.Section) {
            iNum = NumSections;
          }
          if (aview.ViewType == Autodesk.Revit.DB.ViewType.Detail) {
            iNum = NumDetails;
          }
        }
        return iNum;
      }
    }

    private string m_PatroonBouwlaagnaam = string.Empty;

    private ViewModeIds m_ViewModeId = ViewModeIds.View3D;

    /// <summary>
    /// Creates maxBouwlaagnaamCount level records. Each gets i * 1000 passed through MToF for both
    /// elevation fields, so index 2 gives 2000 before conversion. The constructor then names
    /// entries 0 through 30. Those 31 fixed names need maxBouwlaagnaamCount to be at least 31, or
    /// the naming steps past the array; entries beyond 30 keep an empty name.
    /// </summary>
    public ViewCommon()
    {
      int listsize = maxBouwlaagnaamCount;

      m_bouwlaagnamen = new LevelRecord[listsize];

      double elev;
      for(int i=0;i < listsize;i++) {
        elev = (i * 1000);
        elev = ZenneZo.Utils.MToF(elev);
        m_bouwlaagnamen[i] = new LevelRecord { LevelName = "",
                                               LevelElevation   = elev,
                                               LevelProjectElevation = elev
        };
      }

      int ixnml = 0;
      m_bouwlaagnamen[ixnml].LevelName = "00_Begane grond"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "01_Eerste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "02_Tweede verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "03_Derde verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "04_Vierde verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "05_Vijfde verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "06_Zesde verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "07_Zevende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "08_Achtste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "09_Negende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "10_Tiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "11_Elfde verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "12_Twaalfde verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "13_Dertiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "14_Veertiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "15_Vijftiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "16_Zestiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "17_Zeventiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "18_Achttiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "19_Negentiende verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "20_Twintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "21_Eenentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "22_Tweeentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "23_Drieentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "24_Vierentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "25_Vijfentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "26_Zesentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "27_Zevenentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "28_Achtentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "29_Negenentwintigste verdieping"; ixnml++;
      m_bouwlaagnamen[ixnml].LevelName = "30_Dertigste verdieping";
    }

    /// <summary>
    /// Applies the current capitalisation style to the element kinds selected by the flags. Text
    /// notes, rooms and levels change in one transaction; view names and sheet titles change
    /// afterwards through RenameView, one transaction per view. Both stages sit in one transaction
    /// group that is kept only when no view rename returned Failed, so one failed view also undoes
    /// the text, room and level changes. A null or family document changes nothing and returns
    /// Succeeded.
    /// </summary>
    public Autodesk.Revit.UI.Result UpdateHoofdletterGebruik(Autodesk.Revit.DB.Document doc, bool Bouwlg = true, bool TitelsOpAfdrukbladen = true, bool Plgr = true, bool Aanz = true, bool Drsn = true, bool Det = true, bool DrieD = true, bool Afdrukbladen = true, bool RuimteBenamingen = true, bool LosseTeksten = true) {

      bool iresult = true;

      // The style already set in ZenneZo.Utils.eHoofdLetterGebr decides which path below runs for
      // text notes.

      if (doc != null && !doc.IsFamilyDocument) {

        // The group is closed at the end by Assimilate, which merges the inner transactions into
        // one undo step, or by RollBack.
        Autodesk.Revit.DB.TransactionGroup transgroup = new Autodesk.Revit.DB.TransactionGroup(doc);
        transgroup.Start("SOLRADEX: Hoofdlettergebruik instellen");

        Autodesk.Revit.UI.Result revresult = Autodesk.Revit.UI.Result.Succeeded;

        // This transaction is committed before the view pass because RenameView starts its own
        // transaction, and a document allows only one open transaction at a time.
        using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc)) {

          trans.Start("SOLRADEX: Wijzig tekst");

          if (LosseTeksten) {
            var losseteksten_collector = (new Autodesk.Revit.DB.FilteredElementCollector(doc)).OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_TextNotes).WhereElementIsNotElementType();
            if (losseteksten_collector != null) {
              foreach (Autodesk.Revit.DB.ElementId loseElementId in losseteksten_collector.ToElementIds() as System.Collections.Generic.IList<Autodesk.Revit.DB.ElementId>) {
                var losseTekst = doc.GetElement(loseElementId) as Autodesk.Revit.DB.TextNote;
                if (losseTekst != null) {
                  // A failure on one note is caught below, so the remaining notes are still
                  // processed.
                  try {

                    Autodesk.Revit.DB.FormattedText formtxt = losseTekst.GetFormattedText();
                    string origLosseTekst = losseTekst.Text;
                    string nieuweTekstRichText = origLosseTekst;

                    bool lhoofdChange = true;

                    // For styles other than all caps and no caps, the note is split into segments
                    // and each segment is converted on its own. All-caps formatting is cleared
                    // first.
                    if (ZenneZo.Utils.eHoofdLetterGebr != ZenneZo.Utils.eHoofdLetterGebruik.AllesKappen &&
                        ZenneZo.Utils.eHoofdLetterGebr != ZenneZo.Utils.eHoofdLetterGebruik.GeenKappen) {

                      if (null != formtxt) {
                        formtxt.SetAllCapsStatus(false);
                      }

                      int iBeginWoord = 0;
                      int iIndex = 0;

                      // Standaard zinsbegin:
                      bool lZinsbeginVolgende = false;

                      System.Collections.Generic.List<string> woord_list = new System.Collections.Generic.List<string>();

                      // A segment ends at a tab or carriage return, or at a space that follows
                      // '.', ':', '!' or '?', so ordinary spaces stay inside a segment. iIndex is
                      // the 1-based position of c and iBeginWoord is the 0-based start of the
                      // current segment. Example: for "Ab. cd" followed by a carriage return, the
                      // space at iIndex 4 ends a segment and "Ab." is converted. The return at
                      // iIndex 7 then converts "cd", taken from positions 4 and 5.
                      foreach (System.Char c in origLosseTekst) {

                        iIndex++;

                        bool isSpatie = (c == ' ');

                        bool lEindWoordGevonden = (c == '\t' || c == '\r');  // Tab is in dit geval hetzelfde als eindemarkering.
                        if (lZinsbeginVolgende && !lEindWoordGevonden) {
                          lEindWoordGevonden = isSpatie;
                        }

                        // The segment is put back as the text before iBeginWoord, then the
                        // converted segment, then the delimiter and everything after it. Positions
                        // are counted on the original text, so this splicing depends on each
                        // conversion keeping the segment's length.
                        if (lEindWoordGevonden) {

                          try {

                            string susbWoord = c.ToString();

                            // A segment made only of its delimiter, such as a second space after a
                            // full stop, is not converted. In that case the else branch of hulpEnd
                            // drops the delimiter from the tail because susbWoord already holds
                            // it.
                            if (iBeginWoord + 1 < iIndex) {
                              string hulpWoord = nieuweTekstRichText;
                              hulpWoord = hulpWoord.Remove(iIndex - 1);
                              if (iBeginWoord > 0) {
                                hulpWoord = hulpWoord.Remove(0, iBeginWoord);
                              }
                              woord_list.Add(hulpWoord);
                              if (iIndex > iBeginWoord) {
                                susbWoord = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, hulpWoord, ref formtxt, iBeginWoord, iIndex);
                              }
                            }

                            string hulpBegin = string.Empty;
                            // For the first segment iBeginWoord is 0, so nothing comes before it.
                            if (iBeginWoord > 0 && iBeginWoord < nieuweTekstRichText.Length) {
                              hulpBegin = nieuweTekstRichText.Remove(iBeginWoord);
                            }

                            string hulpEnd;
                            if (iBeginWoord + 1 < iIndex) {
                              hulpEnd = nieuweTekstRichText.Remove(0, iIndex - 1);
                            } else {
                              hulpEnd = nieuweTekstRichText.Remove(0, iIndex);
                            }

                            nieuweTekstRichText = hulpBegin + susbWoord + hulpEnd;

                            // Once any segment has been handled, the whole-text conversion below
                            // is skipped. Characters after the last delimiter are not passed
                            // through the per-segment conversion.
                            lhoofdChange = false;
                            iBeginWoord = iIndex;

                          } catch (System.Exception ex) {
                            string msg = ex.Message;
                          }
                        }

                        if (lZinsbeginVolgende && isSpatie) {
                          lZinsbeginVolgende = true; // verlenging vanwege >1 spatie na .:?!
                        } else {
                          lZinsbeginVolgende = c == '.' || c == ':' || c == '!' || c == '?';
                        }
                      }
                    }

                    // Runs for all caps and no caps. It also runs when the segment walk met no
                    // delimiter, and then the whole text is converted at once.
                    if (lhoofdChange) {

                      // Alles in een keer Alles Kappen of GeenKappen.
                      nieuweTekstRichText = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, origLosseTekst, ref formtxt);

                    }


                    // The note is written back when its text changed or formatting exists. Text is
                    // assigned only when there is no formatting or the style is all caps. In the
                    // other styles the change is carried by the formatted text that the converter
                    // updated through ref, and that formatted text is applied last.
                    if (origLosseTekst != nieuweTekstRichText || null != formtxt) {
                      if (formtxt == null || ZenneZo.Utils.eHoofdLetterGebr == ZenneZo.Utils.eHoofdLetterGebruik.AllesKappen) {
                        losseTekst.Text = nieuweTekstRichText;
                      }

                      if (null != formtxt) {
                        losseTekst.SetFormattedText(formtxt);
                      }
                    }

                  } catch (System.Exception ex) {
                    string msg = ex.Message;
                  }

                }
              }
            }
          }

          // Room and level names are converted as whole strings and assigned only when the result
          // differs, so unchanged elements are not modified.
          if (RuimteBenamingen) {
            var rooms_collector = (new Autodesk.Revit.DB.FilteredElementCollector(doc)).OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_Rooms).WhereElementIsNotElementType();
            if (rooms_collector != null) {
              foreach (Autodesk.Revit.DB.ElementId roomElementId in rooms_collector.ToElementIds() as System.Collections.Generic.IList<Autodesk.Revit.DB.ElementId>) {
                var room = doc.GetElement(roomElementId) as Autodesk.Revit.DB.Architecture.Room;
                if (room != null) {
                  string roomName = room.Name;
                  string convertRoomName = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, roomName);
                  if (roomName != convertRoomName) {
                    room.Name = convertRoomName;
                  }
                }
              }
            }
          }

          if (Bouwlg) {
            foreach (Autodesk.Revit.DB.Level level in new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Level))) {
              string levelName = level.Name;
              string convertLevelName = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, levelName);
              if (levelName != convertLevelName) {
                level.Name = convertLevelName;
              }
            }
          }
          trans.Commit();
        }


        if (TitelsOpAfdrukbladen | Afdrukbladen | Plgr | Aanz | DrieD | Drsn | Det) {

          // Passing this marker makes RenameView replace it with each view's current Title on
          // Sheet value, so existing titles are reconverted rather than overwritten; null leaves
          // titles alone.
          string setTitelAfdruk = null;
          if (TitelsOpAfdrukbladen) {
            setTitelAfdruk = "<Instelling Volgens Hoofdlettergebruik>";
          }

          // Templates are skipped. A view is handled when its converted name differs or titles are
          // requested.
          foreach (Autodesk.Revit.DB.View view in new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View))) {
            if (view != null && !view.IsTemplate) {

              string oldViewName = ZenneZo.ExtensionMethods.getViewName(view);
              string newViewName = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, oldViewName);

              if (oldViewName != newViewName || !string.IsNullOrEmpty(setTitelAfdruk)) {

                Autodesk.Revit.DB.View useView = view;

                // Branches are tested in this order, so a view that IsDetailView accepts is
                // handled as a detail even if a later test would also match. When a kind's own
                // flag is off but titles are on, the old name is passed so only the title changes.
                // View types outside these five branches are left unchanged.
                if (IsDetailView(doc, useView) && (Det | TitelsOpAfdrukbladen)) {
                  if (!Det) {
                    newViewName = oldViewName;
                  }
                  revresult = RenameView(doc, ref useView, newViewName, setTitelAfdruk);
                } else
                if (useView.ViewType == Autodesk.Revit.DB.ViewType.Elevation && (Aanz | TitelsOpAfdrukbladen)) {
                  if (!Aanz) {
                    newViewName = oldViewName;
                  }
                  revresult = RenameView(doc, ref useView, newViewName, setTitelAfdruk);
                } else
                if (useView.ViewType == Autodesk.Revit.DB.ViewType.Section && (Drsn | TitelsOpAfdrukbladen)) {
                  if (!Drsn) {
                    newViewName = oldViewName;
                  }
                  revresult = RenameView(doc, ref useView, newViewName, setTitelAfdruk);
                } else
                if (IsPlanView(useView) && (Plgr | TitelsOpAfdrukbladen)) {
                  if (!Plgr) {
                    newViewName = oldViewName;
                  }
                  revresult = RenameView(doc, ref useView, newViewName, setTitelAfdruk);
                } else
                if (useView.ViewType == Autodesk.Revit.DB.ViewType.ThreeD && (DrieD | TitelsOpAfdrukbladen)) {
                  if (!DrieD) {
                    newViewName = oldViewName;
                  }
                  revresult = RenameView(doc, ref useView, newViewName, setTitelAfdruk);
                }

                // iresult records a failure from any view, and that is what decides below whether
                // the group is kept.
                if (revresult == Autodesk.Revit.UI.Result.Failed) {
                  iresult = false;
                }
              }
            }
          }
        }

        if (transgroup != null && transgroup.HasStarted()) {

          if (iresult) {
            transgroup.Assimilate();
          } else {
            transgroup.RollBack();
          }
        }
      }

      if (iresult) {
        return Autodesk.Revit.UI.Result.Succeeded;
      } else {
        return Autodesk.Revit.UI.Result.Failed;
      }
    }

    /// <summary>
    /// Renames one view and can reset its Title on Sheet, inside its own transaction, so no other
    /// transaction may be open when it is called. It returns Succeeded when the name reads back as
    /// NewName, when a title was written, or when NewName is "{3D}". A null or empty NewName, a
    /// null document or view, or an unchanged name with no title returns Failed.
    /// </summary>
    public Autodesk.Revit.UI.Result RenameView(Autodesk.Revit.DB.Document doc, ref Autodesk.Revit.DB.View view, string NewName, string TitelOpAfdruk = null) {


      bool lresult = false;

      try {

        // "{3D}" is compared after ToUpper, so any casing of it is never renamed. Skipping it counts
        // as success.
        lresult = !string.IsNullOrEmpty(NewName) && NewName.ToUpper() == "{3D}";
        if (!string.IsNullOrEmpty(NewName) && NewName.ToUpper() != "{3D}" && doc != null && view != null) {
          string ViewName = ZenneZo.ExtensionMethods.getViewName(view);

          if (!ViewName.Equals(NewName) || !string.IsNullOrEmpty(TitelOpAfdruk)) {

            using (Autodesk.Revit.DB.Transaction viewNaamTrans = new Autodesk.Revit.DB.Transaction(doc, "SOLRADEX: Wijzig view " + ViewName)) {

              viewNaamTrans.Start();

              // A rename error is swallowed here; success is judged after commit by reading the
              // name back.
              if (!ViewName.Equals(NewName)) {
                try {
                  ZenneZo.ExtensionMethods.setViewName(ref view, NewName);
                } catch (System.Exception ex) {
                  string msg = ex.Message;
                }
              }

              // From here the requested name stands in as ViewName. An empty title therefore falls
              // back to the new name even if the rename itself failed.
              ViewName = NewName;

              if (TitelOpAfdruk != null) {

                Autodesk.Revit.DB.ParameterSet prmtrs = view.Parameters;
                try {

                  foreach (Autodesk.Revit.DB.Parameter prm in prmtrs) {

                    // The parameter is found by an exact match on its definition name, and only
                    // the first match is set.
                    if ("Title on Sheet" == prm.Definition.Name) {

                      // With the marker, a view whose title is "north wing" has that text read,
                      // converted with the current style and written back. An empty title is
                      // replaced by the converted view name.
                      if (TitelOpAfdruk == "<Instelling Volgens Hoofdlettergebruik>") {
                        TitelOpAfdruk = prm.AsString();
                      }

                      if (string.IsNullOrEmpty(TitelOpAfdruk)) {
                        TitelOpAfdruk = ViewName;
                      }

                      TitelOpAfdruk = ZenneZo.Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
                      prm.Set(TitelOpAfdruk);
                      lresult = true;
                      break;
                    }

                  }
                } catch (System.Exception ex) {
                  lresult = false;
                  string msg = ex.Message;
                }
              }

              viewNaamTrans.Commit();

              // Reading the name back can set the result to Succeeded even after the title step
              // failed.
              if (ZenneZo.ExtensionMethods.getViewName(view) == NewName) {
                lresult = true;
              }
            }
          }
        }
      } catch (System.Exception ex) {
        lresult = false;
        ex.ToString();
      }

      if (lresult == true) {
        return Autodesk.Revit.UI.Result.Succeeded;
      } else {
        return Autodesk.Revit.UI.Result.Failed;
      }
    }

    /// <summary>
    /// Returns true when any view, templates included, has exactly this name, apart from the view
    /// whose Id is IdNietTesten; a null Id checks every view. An exception during the scan is
    /// swallowed and gives false.
    /// </summary>
    public bool ViewNameBestaat(Autodesk.Revit.DB.Document doc, string viewname, Autodesk.Revit.DB.ElementId IdNietTesten) {
      bool lnResult = false;
      try {

        foreach (Autodesk.Revit.DB.View view in new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View))) {
          if (view != null && ZenneZo.ExtensionMethods.getViewName(view) == viewname) {
            if (IdNietTesten != null && view.Id != IdNietTesten) {
              lnResult = true;
              break;
            } else
            if (IdNietTesten == null) {
              lnResult = true;
              break;
            }
          }
        }

      } catch (System.Exception ex) {
        string msg = ex.Message;
      }

      return lnResult;
    }
    /// <summary>
    /// Returns the first candidate that ViewNameBestaat reports as free. An empty base becomes
    /// "View1". A trailing digit, or a number in the first parentheses, is split off as the
    /// starting counter; otherwise the counter starts at 0. The stripped base is tried first, then
    /// base plus counter, counting up.
    /// </summary>
    public string UniqueViewName(Autodesk.Revit.DB.Document doc, string BaseName, Autodesk.Revit.DB.ElementId viewid) {

      string result;

      int iHetonmogelijke = 0;
      if (string.IsNullOrEmpty(BaseName)) {
        BaseName = "View1";
      }

      result = BaseName;

      // Soms een vreemd viewnaam patroon.
      result = result.Replace("(b)(b)", "(b)");
      result = result.Replace("(a)(a)", "(a)");
      result = result.Replace("(n)(n)", "(n)");

      // Only the last character is tested, so a number of several digits is split one digit at a
      // time. Example: when IsNumeriek accepts "2", "Plan12" gives base "Plan1" and counter 2, so
      // the candidates are "Plan1", "Plan12", "Plan13" and onward. If int.TryParse rejects what
      // IsNumeriek accepted, the counter becomes 1. Names of two characters or fewer skip both
      // splits.
      if (BaseName.Length > 2) {

        string cijfers = BaseName.Remove(0, BaseName.Length - 1);
        if (IsNumeriek(cijfers)) {

          BaseName = BaseName.Remove(BaseName.Length - 1);

          if (!int.TryParse(cijfers, out iHetonmogelijke)) {
            iHetonmogelijke = 1;
          }
          result = BaseName;

        } else if (BaseName.Contains("(") && BaseName.Contains(")")) {

          int voor = BaseName.IndexOf("(");
          int na = BaseName.IndexOf(")");
          if (voor < na) {
            try {

              cijfers = BaseName.Remove(na);
              cijfers = cijfers.Remove(0, voor + 1);

              if (IsNumeriek(cijfers)) {

                BaseName = BaseName.Remove(voor);
                if (!int.TryParse(cijfers, out iHetonmogelijke)) {
                  iHetonmogelijke = 1;
                }
                result = BaseName;
              }
            } catch (System.Exception ex) {
              string msg = ex.Message;
            }
          }

        }
      }
      // Only the first check excludes viewid, so the view being renamed can keep its own name.
      // Once viewid is null, each later candidate must be unused by every view, that view
      // included.
      while (ViewNameBestaat(doc, result, viewid)) {
        result = BaseName + iHetonmogelijke;
        iHetonmogelijke++;
        viewid = null;
      }

      return result;
    }

    /// <summary>
    /// Builds a box in the section's local frame. X runs along the line, Y over the height and Z
    /// over the depth, and each axis is padded by marge on both sides. Example: a line of length 5
    /// with height 2, width 0.5 and marge 1 gives Min (-1,-1,-1) and Max (6,3,1.5).
    /// </summary>
    private Autodesk.Revit.DB.BoundingBoxXYZ CreateSectionBoundingBox(
      Autodesk.Revit.DB.XYZ startPoint, Autodesk.Revit.DB.XYZ endPoint, double height, double width, double marge = 1.0) {

      double depth = width;
      double length = (endPoint - startPoint).GetLength();
      
      return new Autodesk.Revit.DB.BoundingBoxXYZ
      {
        Min = new Autodesk.Revit.DB.XYZ(-marge, -marge, -marge),
        Max = new Autodesk.Revit.DB.XYZ(length + marge, height + marge, depth + marge),
        Transform = CreateSectionTransform(startPoint, endPoint)
      };
    }

    /// <summary>
    /// The transforms apply from right to left: shift by -length along X, rotate about Y by angle +
    /// π, stand up with a quarter turn about X, then move to startPoint offset by shift along the
    /// horizontal perpendicular. Traced for a line along +X (angle 0), local (x, y, z) lands at
    /// startPoint + (length - x, z, y). So local X 0 is at endPoint, local height becomes world Z
    /// and local depth becomes world Y.
    /// </summary>
    private Autodesk.Revit.DB.Transform CreateSectionTransform(
       Autodesk.Revit.DB.XYZ startPoint, Autodesk.Revit.DB.XYZ endPoint, double shift = 0.0) {
      var direction = endPoint - startPoint;
      var angle = Autodesk.Revit.DB.XYZ.BasisX.AngleOnPlaneTo(direction, Autodesk.Revit.DB.XYZ.BasisZ);
      var perpendicular = direction.CrossProduct(Autodesk.Revit.DB.XYZ.BasisZ).Normalize();
      
      return Autodesk.Revit.DB.Transform.CreateTranslation(startPoint + shift * perpendicular) *
          Autodesk.Revit.DB.Transform.CreateRotation(Autodesk.Revit.DB.XYZ.BasisX, System.Math.PI / 2) *
          Autodesk.Revit.DB.Transform.CreateRotation(Autodesk.Revit.DB.XYZ.BasisY, angle + System.Math.PI) *
          Autodesk.Revit.DB.Transform.CreateTranslation(-Autodesk.Revit.DB.XYZ.BasisX * direction.GetLength());
    }

    /// <summary>
    /// Crops activeview to the element through m_Kijkdoos when the element is a wall or a view and
    /// activeview is a 3D view. In every other case it shows a dialog, posts the isolate command
    /// and returns. Those cases include forceerRevitIsolate, a missing box and a failed
    /// ZetKijkdoos. It returns Succeeded on every path.
    /// </summary>
    public Autodesk.Revit.UI.Result SetSectionBoxOnElement(Autodesk.Revit.DB.View activeview, Autodesk.Revit.DB.Element element, bool forceerRevitIsolate) {

      Autodesk.Revit.UI.Result result = Autodesk.Revit.UI.Result.Cancelled;
      bool lweZijnKlaar = false;

      if (activeview != null && element != null && element.IsValidObject) {
       
        if (!forceerRevitIsolate) {
          
          if (element is Autodesk.Revit.DB.Wall || element is Autodesk.Revit.DB.View) {

            // For a view this is its world bounding box. A wall's box is replaced below by one
            // aligned to its location line when that line is available.
            Autodesk.Revit.DB.BoundingBoxXYZ bb = element.get_BoundingBox(null);

            if (bb != null && element is Autodesk.Revit.DB.Wall) {

              Autodesk.Revit.DB.Wall wall = element as Autodesk.Revit.DB.Wall;

              Autodesk.Revit.DB.LocationCurve baseline = null;
              try {
                baseline = wall.Location as Autodesk.Revit.DB.LocationCurve;
              } catch (System.Exception ex) {
                string msg = ex.Message;
              }

              if (baseline != null) {

                Autodesk.Revit.DB.Curve line = baseline.Curve;

                if (line != null) {
                  Autodesk.Revit.DB.XYZ wandstart = line.GetEndPoint(0);
                  Autodesk.Revit.DB.XYZ wandeind = line.GetEndPoint(1);

                  // Defaults of 10 and 1, in internal units, are used when the unconnected height
                  // parameter or the wall type is missing.
                  double unconnectedHeight = 10.0;
                  double width = 1.0;

                  Autodesk.Revit.DB.Parameter paramHeight = wall.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                  if (paramHeight != null && paramHeight.HasValue) {
                    unconnectedHeight = paramHeight.AsDouble();
                  }

                  Autodesk.Revit.DB.WallType wt = doc.GetElement(wall.GetTypeId()) as Autodesk.Revit.DB.WallType;
                  if (wt != null && wt.IsValidObject) {
                    width = wt.Width;
                  }

                  bb = CreateSectionBoundingBox(wandstart, wandeind, unconnectedHeight, width, 1.0);
                }
              }
            }

            if (bb != null) {

              // bbxpand and bbs refer to the same object as bb, so the centres must be computed
              // before Max and Min are reassigned.
              Autodesk.Revit.DB.BoundingBoxXYZ bbxpand = bb;
              Autodesk.Revit.DB.BoundingBoxXYZ bbs = bb;


              // Math.Sqrt(v * v) is |v|, so len_y is the mean of the absolute Min.Y and Max.Y. The
              // Y and Z half-sizes are then applied around their own original centres. Example: Min
              // (-1,-1,-1), Max (11,4,1.3) gives len_y 2.5 and len_z 1.15, so Y stays -1 to 4 and
              // Z stays -1 to 1.3.
              double len_y = System.Math.Sqrt(bbxpand.Min.Y * bbxpand.Min.Y) + System.Math.Sqrt(bbxpand.Max.Y * bbxpand.Max.Y);
              double len_z = System.Math.Sqrt(bbxpand.Min.Z * bbxpand.Min.Z) + System.Math.Sqrt(bbxpand.Max.Z * bbxpand.Max.Z);

              len_y /= 2;
              len_z /= 2;

              double orig_center_y = bbxpand.Min.Y + ((bbxpand.Max.Y - bbxpand.Min.Y) / 2);
              double orig_center_z = bbxpand.Min.Z + ((bbxpand.Max.Z - bbxpand.Min.Z) / 2);

              bbs.Max = new Autodesk.Revit.DB.XYZ(bbxpand.Max.X, orig_center_y + len_y, orig_center_z + len_z);
              bbs.Min = new Autodesk.Revit.DB.XYZ(bbxpand.Min.X, orig_center_y - len_y, orig_center_z - len_z);

              bb = bbs;

              doc = UiApplication.ActiveUIDocument.Document;

              // Only a 3D view can take the box. For any other view, result stays Cancelled and
              // the fallback below runs.
              Autodesk.Revit.DB.View3D view3D = activeview as Autodesk.Revit.DB.View3D;
              if (view3D != null) {
                m_Kijkdoos.UiApplication = UiApplication;
                result = m_Kijkdoos.ZetKijkdoos(doc, bb, view3D, true);
              }
            }
          }
        }
        lweZijnKlaar = result == Autodesk.Revit.UI.Result.Succeeded;
      }

      // Fallback: the posted command runs after control returns to Revit, not inside this call.
      if (!lweZijnKlaar) {

        string msg = "Deze view wordt bijgesneden volgens de elementselectie.";
        if (activeview != null && !string.IsNullOrEmpty(activeview.Name)) {
          msg = "De view " + activeview.Name + " wordt bijgesneden volgens de elementselectie.";
        }

        Autodesk.Revit.UI.TaskDialog.Show("View bijsnijden", msg, Autodesk.Revit.UI.TaskDialogCommonButtons.Ok);
        Autodesk.Revit.UI.RevitCommandId isolid = Autodesk.Revit.UI.RevitCommandId.LookupPostableCommandId(Autodesk.Revit.UI.PostableCommand.SelectByIsolateCategories);
        UiApplication.PostCommand(isolid);
        return Autodesk.Revit.UI.Result.Succeeded;
      }

      return result;
    }
    private static void wait(int millisecondsToWait) {

      var sw = System.Diagnostics.Stopwatch.StartNew();

      if (millisecondsToWait > 0) {
        do { } while (sw.ElapsedMilliseconds < millisecondsToWait);
      }
    }

    public Autodesk.Revit.UI.Result SetSectionBoxOnView(Autodesk.Revit.DB.View activeview, Autodesk.Revit.DB.View view) {

      Autodesk.Revit.UI.Result result = SetSectionBoxOnElement(activeview, view, false);

      return result;
    }

    /// <summary>
    /// Returns Cancelled for a null or invalid element. It returns Failed when there is no
    /// UiApplication, no usable project document, or the crop call does not succeed. When the
    /// active view is not 3D, the view from GetViewActive3D is made active first, so the crop
    /// targets it.
    /// </summary>
    public Autodesk.Revit.UI.Result Show3DSectionBoxOnElement(Autodesk.Revit.DB.Element element, bool forceerRevitIsolate) {

      bool lresult = false;

      if (element == null || !element.IsValidObject) {
        return Autodesk.Revit.UI.Result.Cancelled;
      }

      if (UiApplication != null) {

        Autodesk.Revit.UI.UIDocument uidoc = UiApplication.ActiveUIDocument;
        if (uidoc != null) {
          doc = uidoc.Document;
        }

        if (doc != null && doc.IsValidObject && !doc.IsFamilyDocument && uidoc != null && element != null && element.IsValidObject) {

          Autodesk.Revit.DB.View aview = uidoc.ActiveView;

          doc = UiApplication.ActiveUIDocument.Document;

          if (aview == null || aview.ViewType != Autodesk.Revit.DB.ViewType.ThreeD) {
            aview = GetViewActive3D(doc);
            uidoc.ActiveView = aview;
          }

          if (SetSectionBoxOnElement(aview, element, forceerRevitIsolate) == Autodesk.Revit.UI.Result.Succeeded) {
            lresult = true;
          }

        }
      }
      if (!lresult) {
        return Autodesk.Revit.UI.Result.Failed;
      }

      return Autodesk.Revit.UI.Result.Succeeded;
    }
    /// <summary>
    /// With ThreeDLockedMode in a valid project document, this stays in a 3D view and crops it to
    /// the given view's bounding box. Otherwise it activates the view itself, and that includes
    /// locked mode in a family document. Failed is returned when nothing was shown.
    /// </summary>
    public Autodesk.Revit.UI.Result ShowView(Autodesk.Revit.DB.View view, bool ThreeDLockedMode) {

      bool lresult = false;

      if (UiApplication != null) {

        Autodesk.Revit.UI.UIDocument uidoc = UiApplication.ActiveUIDocument;

        if (UiApplication != null && UiApplication.ActiveUIDocument != null) {
          doc = UiApplication.ActiveUIDocument.Document;
        }

        if (ThreeDLockedMode && doc != null && doc.IsValidObject && !doc.IsFamilyDocument) {

          if (uidoc != null && view != null) {

            Autodesk.Revit.DB.View aview = uidoc.ActiveView;
            doc = UiApplication.ActiveUIDocument.Document;

            if (aview == null || aview.ViewType != Autodesk.Revit.DB.ViewType.ThreeD) {
              aview = GetViewActive3D(doc);
              uidoc.ActiveView = aview;
            }
            if (SetSectionBoxOnView(aview, view) == Autodesk.Revit.UI.Result.Succeeded) {
              ViewModeId = ViewModeIds.View2D;
              lresult = true;
            }
          }

        } else if (uidoc != null && view != null) {

          try {
            uidoc.ActiveView = view;
            ViewModeId = ViewModeIds.View2D;
            lresult = true;
          } catch (System.Exception ex) {
            string msg = ex.Message;
            lresult = false;
          }
          // If activation threw, the first non-template view with the same Name is activated
          // instead, and an error there ends the search. This retry does not set ViewModeId, so it
          // keeps its previous value.
          if (!lresult && uidoc.Document != null && uidoc.Document.IsValidObject) {
            var allviews = new Autodesk.Revit.DB.FilteredElementCollector(uidoc.Document).OfClass(typeof(Autodesk.Revit.DB.View));
            if (allviews != null && System.Linq.Enumerable.Count(allviews) > 0) {
              foreach (Autodesk.Revit.DB.View aview in allviews) {
                if (!aview.IsTemplate) {
                  if (aview.Name == view.Name) {
                    try {
                      uidoc.ActiveView = aview;
                      lresult = true;
                      break;
                    } catch (System.Exception ex) {
                      string msg = ex.Message;
                      lresult = false;
                      break;
                    }
                  }
                }
              }
            }
          }
        }
      }
      if (!lresult) {
        return Autodesk.Revit.UI.Result.Failed;
      }
      return Autodesk.Revit.UI.Result.Succeeded;
    }
  }
}
