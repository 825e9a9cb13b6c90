/*
 * Handles three kinds of incoming requests against the open Revit model and answers each through
 * one shared DhBerichtMeetResultaatNaarDBB, sent with Verstuur. The result object is created once
 * in the constructor and reused: every handler overwrites sender, receiver and session id, while
 * fields such as Bestandsnaam keep earlier values unless set again. AfhandelenBCBMeting routes a
 * measure request to a select routine or a draw routine, chosen by MeetActie and TeMetenWaarde,
 * and turns the Revit Result into a success status. AfhandelenImporteerBericht asks the user which
 * categories to read, captures the current selection with group members added, and calls the
 * ZoekNieuwe... routines. AfhandelenBCBControle either selects and zooms to requested elements,
 * switching to a view that shows them, or fills the result with checked measurements.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;
using DhGeometrie;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using DhRevitCommonUI;
using DhBerichtenService;
using IDhBerichtenService;
using ZenneZo;
using System.Linq;
using View = Autodesk.Revit.DB.View;

namespace RevitDBBImport {
  /// <summary>
  /// Deze klasse bevat alle "hulp" functies voor het meten van elementen in Revit
  /// </summary>
  public partial class BCBMetenInRevit
  {
    #region properties en datamembers
    /// <summary>
    /// Selection captured by AfhandelenImporteerBericht, with group members added; set to null
    /// before each import so a failed read leaves no earlier selection behind.
    /// </summary>
    private ICollection<ElementId> ActieveSelectie = null;
    /// <summary>
    /// DPI ratio cached by ScaleFontSize; it stays 0 until the first call measures the form, and
    /// after that it is not measured again.
    /// </summary>
    private double ScaleFontSizeFactor;

    private bool m_MeetVerzoekVerzendenToestaan = true;

    private bool MeetPolylijnNieuweMethode = true;

    // in meetResultaat komen de gemete elementen te staan
    private DhBerichtMeetResultaatNaarDBB meetResultaat;

    /// <summary>
    /// hier wordt de in-code naar de auto-generated get set verwerkt
    /// </summary>
    private DhBerichtMeetVerzoekNaarCAD m_BerichtMeetVerzoek;

    /// <summary>
    /// als bij diverse Revit commando's parameters niet uitgelezen kunnen worden dan worden de namen
    /// in deze list opgeslagen, indien gewenst (via setter) kunnen ze gemeld worden aan het eind van de functie
    /// </summary>
    private List<string> m_MeetDataOntbreektLijst = new List<string>();

    private bool m_GeefDataOntbreektMelding = true;

    /// <summary>
    /// Elementen die destijds aan het model toegevoegd zijn
    /// </summary>
    private List<ElementMeetWaarde> m_added_elements = new List<ElementMeetWaarde>();
    /// <summary>
    /// Punten die zijn toegevoegd voor berekeningen
    /// Xyz nummer kaart id db id xyz
    /// </summary>
    private List<XYZ> m_added_points = new List<XYZ>();
    /// <summary>
    /// Het Revit model waarin bepaalde elementen gezocht en gemeten moeten worden
    /// </summary>
    private UIApplication mUIApplication;

    /// <summary>
    /// Punt waarvan de coordinaten bepaald kunnen worden linksklik in Revit levert hier de (Pick)punt coordinaten in op
    /// </summary>
    private XYZ pickedPoint = new XYZ(0f, 0f, 0f);

    private bool m_VraagHellingshoek = true;
    /// <summary>
    /// m_GemetenWaarde through mInhoud are the per-measurement values that ResetInterneWaardes sets
    /// back to zero, empty or new; m_VraagHellingshoek is not among them and keeps its value.
    /// </summary>
    private double m_GemetenWaarde;
    private double m_Hellingshoek;
    private int m_KantelAs;
    private string m_GemetenWaardeAlsString = string.Empty;
    private DhGeInhoud mInhoud = new DhGeInhoud();
    #endregion  //properties en datamembers
    // eind class (private) data en methods

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="pApplication">Referentie naar het Revit application object</param>
    public BCBMetenInRevit(UIApplication pApplication)
    {
      // Created only here, so every request handled by this instance reuses the same result
      // object.
      meetResultaat = new DhBerichtMeetResultaatNaarDBB();
      // The application is stored so later calls can reach ActiveUIDocument at the moment they
      // run, not the document that was active at construction.
      this.UIApplication = pApplication;
    }

    /// <summary>
    /// functie die gaat over het inmeten van de verschillende BCB eigenschappen
    /// </summary>
    /// <param name="MetenBericht"></param>
    public void AfhandelenBCBMeting(DhBerichtMeetVerzoekNaarCAD MetenBericht)
    {
      // bericht opzetten
      this.meetResultaat.Afzender = ePostAdres.Revit;
      this.meetResultaat.Ontvanger = ePostAdres.CAD;
      // The session id from the request is copied so the reply can be matched to that request.
      this.meetResultaat.SessieID = MetenBericht.SessieID;

      // voorwaarde voor benodigde communicatie
      BerichtMeetVerzoek = MetenBericht;
      // Re-enabled for every request; the reply below is sent only if it is still true after the
      // chosen routine returns, otherwise nothing is sent at all.
      this.MeetVerzoekVerzendenToestaan = true;

      // standaard lege de toegevoegde elementen lijst
      AddedElements.Clear();

      // nu is voor de functies b.v. tekenEnMeetEenPolylijn() de waarde -1
      Result tekenEnMeetRes = Result.Failed;
      // foutmelding gebeurt binnen de functie wanneer nodig

      // Roep de juiste functie aan voor het uitleesverzoek
      if (MetenBericht.MeetActie == DhBerichtMeetVerzoekNaarCAD.eMeetActie.DhSelecteren) {

        // laat gebruiker een element selecteren
        switch (MetenBericht.TeMetenWaarde) {

          // Selection mode: the user picks an existing element. For VOLUME, an instance name
          // containing "belemmering" in any letter case (compared after ToLower) goes to the
          // obstruction selector. A TeMetenWaarde that matches no case leaves the result at
          // Failed, which is reported as NEE.
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.VOLUME:
          if (MetenBericht.InstantieNaam.ToLower().Contains("belemmering")) {
            tekenEnMeetRes = selecteerEenBelemmeringElement(MetenBericht.TeMetenEigenschap);
          } else {
            tekenEnMeetRes = selecteerEenVolumeElement(MetenBericht.TeMetenEigenschap);
          }
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.KOZIJNENMETEN:
          tekenEnMeetRes = selecteerEenKozijn(MetenBericht.TeMetenEigenschap);
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.LENGTE:
          tekenEnMeetRes = selecteerEenLengteElement(MetenBericht.TeMetenEigenschap);
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.OPPERVLAKTE:
          // Same pattern as VOLUME: an instance name containing "overstek" in any case picks the
          // overhang selector, and every other area request uses the generic area selector.
          if (MetenBericht.InstantieNaam.ToLower().Contains("overstek")) {
            tekenEnMeetRes = selecteerEenOverstekElement(MetenBericht.TeMetenEigenschap);
          } else {
            tekenEnMeetRes = selecteerEenOppervlakteElement(MetenBericht.TeMetenEigenschap);
          }
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.KOZIJNLOCATIE:
          tekenEnMeetRes = selecteerEenKozijnLocatie(MetenBericht.TeMetenEigenschap);
          break;

          // Gutter, roof edge and inner roof ridge requests all share the polyline selector and
          // pass their own TeMetenEigenschap.
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.GOOT:
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.DAKRAND:
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.INWENDIGE_DAKTOPPEN:
          tekenEnMeetRes = selecteerEenPolylijn(MetenBericht.TeMetenEigenschap);
          break;
        }
      } else {

        // Start interactieve sessie voor meting
        switch (MetenBericht.TeMetenWaarde) {

          // Drawing mode: IFCKlasse is compared exactly and with case, so "IFCSPACE" measures a
          // room, "IFCZONE" an area, and any other value, null included, falls back to drawing a
          // polygon.
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.VOLUME:
          if (MetenBericht.IFCKlasse == "IFCSPACE") {
            tekenEnMeetRes = tekenEnMeetEenRuimte(MetenBericht.TeMetenEigenschap);
          } else if (MetenBericht.IFCKlasse == "IFCZONE") {
            tekenEnMeetRes = TekenEnMeetEenArea(MetenBericht.TeMetenEigenschap);
          } else {
            tekenEnMeetRes = tekenEnMeetEenPolygoon();
          }
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.KOZIJNENMETEN:
          // Frame measurement in drawing mode uses the same polygon routine as area and generic
          // volume; the routines take no arguments here.
          tekenEnMeetRes = tekenEnMeetEenPolygoon();   //  waaronder het verzoek om kozijnafmetingen
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.LENGTE:
          tekenEnMeetRes = tekenEnMeetEenPolylijn();
          break;

          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.OPPERVLAKTE:
          tekenEnMeetRes = tekenEnMeetEenPolygoon();
          break;

          // In drawing mode KOZIJNLOCATIE joins the gutter and roof cases on the polyline routine,
          // whereas selection mode gives it its own selector.
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.KOZIJNLOCATIE:
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.GOOT:
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.DAKRAND:
          case DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.INWENDIGE_DAKTOPPEN:
          tekenEnMeetRes = tekenEnMeetEenPolylijn();
          break;
        }
      }

      // pak de gemeten waarde om op te sturen
      this.meetResultaat.MetenGelukt = (tekenEnMeetRes == Result.Succeeded) ? DhBerichtMeetResultaatNaarDBB.eMetingGelukt.JA :
                                     ((tekenEnMeetRes == Result.Failed) ? DhBerichtMeetResultaatNaarDBB.eMetingGelukt.NEE : DhBerichtMeetResultaatNaarDBB.eMetingGelukt.DhAfgebroken);
      // MetenGelukt was just set from the result: Succeeded gives JA, Failed gives NEE, and any
      // other value, such as Cancelled, gives DhAfgebroken. A success that added nothing to
      // AddedElements is still sent bare with status JA.
      if ((tekenEnMeetRes != Result.Succeeded) || (AddedElements.Count < 1)) {
        // als niet gelukt dan standaard verzenden doen zonder eventuele andere data
        if (this.MeetVerzoekVerzendenToestaan) {
          meetResultaat.Verstuur();
        }
      } else {
        if (this.MeetVerzoekVerzendenToestaan) {
          // Only on this path, a success with at least one added element, is
          // pakMeetwaardenOpOmTeVersturen called, and it runs before Verstuur so what it puts into
          // the result is part of the message.
          pakMeetwaardenOpOmTeVersturen(MetenBericht, true);
          meetResultaat.Verstuur();
        }
      }
    }

    /// <summary>
    /// Controleert of een element zichtbaar is in een specifieke view.
    /// </summary>
    /// <param name="view">De view waarin gecontroleerd wordt.</param>
    /// <param name="el">Het te controleren element.</param>
    /// <returns>True als het element zichtbaar is in de view.</returns>
    private bool IsElementVisibleInView(View view, Element el) {
      // Both arguments are checked before any Revit call. The result is true only if a collector
      // limited to the view's visible elements still returns this exact element.
      if (view == null) throw new ArgumentNullException("view");
      if (el == null) throw new ArgumentNullException("el");

      Document doc = el.Document;
      ElementId elemId = el.Id;
      // Equality rule on the element id parameter, so this filter lets through at most the element
      // itself.
      ElementParameterFilter isHiddenFilter = new ElementParameterFilter(
        ParameterFilterRuleFactory.CreateEqualsRule(new ElementId(BuiltInParameter.ID_PARAM), elemId)
        );

      // The category filter runs first as a quick filter, so the id rule is only tested on
      // elements of the same category. The element must have a category for this line to work.
      ElementCategoryFilter categoryFilter = new ElementCategoryFilter(el.Category.Id);

      // A collector built with a view id yields only elements visible in that view, so Any() on
      // the filtered result answers the visibility question.
      return new FilteredElementCollector(doc, view.Id)
        .WhereElementIsNotElementType()
        .WherePasses(categoryFilter)
        .WherePasses(isHiddenFilter)
      .Any();
    }
    /// <summary>
    /// Returns true only for a non-null, non-template view whose type is none of the listed kinds;
    /// SchakelNaarViewVoorElement tries the visibility test and activation only on views that pass.
    /// </summary>
    private bool viewFilterOk(View v) {
      if (v != null && !v.IsTemplate &&
        v.ViewType != ViewType.DraftingView &&
        v.ViewType != ViewType.DrawingSheet &&
        v.ViewType != ViewType.Legend &&
        v.ViewType != ViewType.Schedule &&
        v.ViewType != ViewType.ProjectBrowser &&
        v.ViewType != ViewType.SystemBrowser &&
        v.ViewType != ViewType.Rendering) {
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    /// Makes v the active view only when it passes viewFilterOk and the element is visible in it.
    /// Any exception from the check or the activation is caught and its message dropped, so the
    /// caller just sees the returned flag.
    /// </summary>
    private bool SchakelNaarViewVoorElement(View v, Element elem) {
      bool res = false;
      if (viewFilterOk(v)) {
        try {
          res = IsElementVisibleInView(v, elem);
          if (res) {
            // Setting ActiveView switches the Revit window to this view.
            UIApplication.ActiveUIDocument.ActiveView = v;
          }
        } catch (Exception exc) {
          String omsch = exc.Message;
        }
      }
      return res;
    }

    /// <summary>
    /// Walks the collector in order, skipping views in negeerViews (null or empty means none are
    /// skipped), and stops at the first view that SchakelNaarViewVoorElement activates. For
    /// example, with views A, B and C and A ignored, B is tried, and C only if B fails.
    /// </summary>
    private bool ZoekViewVoorElementMetCollectie(FilteredElementCollector collector, List<View> negeerViews, Element elem) {
      bool res = false;

      foreach (Element ev in collector) {
        // Non-view elements give null here, which viewFilterOk rejects, so they simply count as a
        // failed attempt.
        View v = ev as View;
        if ((negeerViews == null) || (negeerViews.Count <= 0) || (!negeerViews.Contains(v))) {
          res = SchakelNaarViewVoorElement(v, elem);
          if (res) {
            break;
          }
        }
      }
      return res;
    }

    /// <summary>
    /// True only when the import captured a non-empty selection; the dialog text tells the user
    /// that only selected elements are read in that case.
    /// </summary>
    private bool ZoekNieuwInSelectie {
      get {
        return (ActieveSelectie != null) && (ActieveSelectie.Count > 0);
      }
    }

    /// <summary>
    /// Import flow: set up the reply, ask which categories to read, capture the selection, run the
    /// category searches and send. Closing the dialog with anything but OK sends no reply.
    /// </summary>
    public void AfhandelenImporteerBericht(DhBerichtMeetVerzoekNaarCAD ImporteerBericht)
    {
      // bericht opzetten
      meetResultaat.Afzender = ePostAdres.Revit;
      meetResultaat.Ontvanger = ePostAdres.CAD;
      meetResultaat.SessieID = ImporteerBericht.SessieID;

      // Start-data progress and success are set up front, so the sent reply reports JA even when
      // the application was invalid and no category was searched.
      meetResultaat.MetingImporteerVoortgang = DhBerichtMeetResultaatNaarDBB.eMetingImporteerVoortgang.STARTGEGEVENS;
      meetResultaat.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.JA;

      // The missing-data notice is enabled and its list is replaced for every import, so names
      // collected by earlier requests do not carry over.
      GeefDataOntbreektMelding = true;
      m_MeetDataOntbreektLijst = new List<string>();

      #region dialoog

      // Initial checkbox states shown in the dialog: rooms, areas, walls and doors checked, walls
      // not exterior-only, doors exterior-only, family windows unchecked.
      bool includeRooms = true;
      bool includeAreas = true;
      bool includeWalls = true;
      bool onlyExteriorWalls = false;
      bool includeDoors = true;
      bool onlyExteriorDoors = true;
      bool includeFamilywindows = false;
      bool onlyExteriorFamilywindows = true;


      // Argument order sets the dialog mapping: c1 is includeAreas ("Gebieden"), c2 includeRooms
      // ("Ruimtes"), c3 includeWalls ("Schillen"), c4 includeDoors ("Kozijnen"). SIn is
      // onlyExteriorWalls ("Interieur" under Schillen), SEx onlyExteriorDoors ("Exterieur"), KIn
      // includeFamilywindows ("Interieur" under Kozijnen) and KEx onlyExteriorFamilywindows.
      var Result = DialoogImporteerNaargebouwModel("Importeren", ref includeAreas, ref includeRooms, ref includeWalls, ref includeDoors, ref onlyExteriorWalls, ref onlyExteriorDoors,
                                                   ref includeFamilywindows, ref onlyExteriorFamilywindows);

      if (Result == DialogResult.OK) {
        ActieveSelectie = null;
        // Model reading happens only with a valid application; otherwise the reply is sent with
        // just the start data.
        if ((UIApplication != null) && UIApplication.IsValidObject) {
          UIDocument uidoc = UIApplication.ActiveUIDocument;
          ActieveSelectie = SelectieUitlezen(uidoc);

          // Rooms and areas are searched in one call that receives both flags, so it runs when
          // either box is checked.
          if (includeRooms || includeAreas) {
            ZoekNieuweRoomsEnAreas(ImporteerBericht, includeRooms, includeAreas);
          }
          // The "Schillen" choice also triggers the floor and roof searches; the wall search
          // receives the walls and doors exterior flags.
          if (includeWalls) {
            ZoekNieuweWanden(ImporteerBericht, onlyExteriorWalls, onlyExteriorDoors);
            ZoekNieuweVloeren(ImporteerBericht);
            ZoekNieuweDaken(ImporteerBericht);
          }
          if (includeDoors) {
            // Frames are searched with the family-window flags taken from the two sub-options
            // under "Kozijnen".
            ZoekNieuweKozijnen(ImporteerBericht, includeFamilywindows, onlyExteriorFamilywindows);
          }
        }
        // verstuur het bericht
        meetResultaat.Verstuur();
      }
      #endregion
    }

    /// <summary>
    /// Returns the current selection ids with the members of each selected group appended, or null
    /// when the document is null or invalid. Only groups in the original selection are expanded: a
    /// nested group found as a member is added, but its own members are not. Example: selection {G}
    /// where G holds A and B gives {G, A, B}.
    /// </summary>
    private ICollection<ElementId> SelectieUitlezen(UIDocument uidoc) {
      //1) krijg de huidige selectie uit revit
      ICollection<ElementId> firstSel = null;
      List<ElementId> addToSel = new List<ElementId>();
      // check null or invalid
      if (uidoc != null && uidoc.IsValidObject) {
        firstSel = uidoc.Selection.GetElementIds();
        if (uidoc.Document != null && firstSel != null) {
          foreach (ElementId ident in firstSel) {
            try {
              Element el = uidoc.Document.GetElement(ident);
              if (el != null && el.IsValidObject) {
                Group el_group = el as Group;
                if (el_group != null && el_group.IsValidObject) {
                  IList<ElementId> groupMembers = el_group.GetMemberIds();
                  if (groupMembers != null && groupMembers.Count > 0) {
                    foreach (ElementId groupId in groupMembers) {
                      // Members already in the original selection are skipped so they are not
                      // listed twice.
                      if ((groupId != null) && !firstSel.Contains(groupId)) {
                        addToSel.Add(groupId);
                      }
                    }
                  }
                }
              }
            } catch (Exception ex) {
              String msg = ex.Message;
            }
          }
          // Members are added only after the loop, because adding to firstSel while enumerating it
          // would throw. Failures while adding are caught and the collection is returned as far as
          // it got.
          if (addToSel.Count > 0) {
            try {
              foreach (ElementId groupId in addToSel) {
                firstSel.Add(groupId);
              }
            } catch (Exception ex) {
              String msg = ex.Message;
            }
          }
        }
      }
      return firstSel;
    }

    #region helperfuncties
    /// <summary>
    /// The title-bar help button and the F1 help request both call ToonHelp with the same argument,
    /// so they open the same help.
    /// </summary>
    private void frmDialoogImporteerNaargebouwModel_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e) {
      TelteNor.BELNELORHelpToetsing.ToonHelp(10);
    }
    private void frmDialoogImporteerNaargebouwModel_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent) {
      TelteNor.BELNELORHelpToetsing.ToonHelp(10);
    }

    /// <summary>
    /// On the first call the form's vertical DPI is read and dpiY/96 is cached; later calls reuse
    /// it. With a factor other than 1 or 0 the result is size * Math.Round(factor) + 1. Examples:
    /// 144 dpi gives factor 1.5, which rounds to 2, so 12 becomes 25; 120 dpi gives 1.25, which
    /// rounds to 1, so 12 becomes 13; 96 dpi returns 12 unchanged.
    /// </summary>
    private int ScaleFontSize(int size, Form frm) {
      if (ScaleFontSizeFactor <= 0) {
        float dpiX;
        float dpiY;

        // CreateGraphics needs the form's handle; the Graphics object is disposed in the finally
        // block even if reading the DPI throws.
        Graphics graphics = frm.CreateGraphics();
        try {
          dpiX = graphics.DpiX;
          dpiY = graphics.DpiY;
        } finally {
          // Ensure the Graphics object is Disposed
          graphics.Dispose();
        }


        double factor = Convert.ToDouble(dpiY / 96);
        ScaleFontSizeFactor = factor;
      }
      if ((ScaleFontSizeFactor != 1) && (ScaleFontSizeFactor != 0)) {
        return (int)(size * Math.Round(ScaleFontSizeFactor) + 1);
      } else {
        return size;
      }
    }
    #region midi-dialogen
    /// <summary>
    /// Builds a fixed-size modal WinForms dialog in code. The eight checkboxes start from the ref
    /// values, and the values are written back only when the user confirms with OK, so on Cancel
    /// the caller keeps its own settings. The DialogResult is returned for the caller to test.
    /// </summary>
    public DialogResult DialoogImporteerNaargebouwModel(string title,
                                      ref bool c1, ref bool c2, ref bool c3, ref bool c4,
                                      ref bool SIn, ref bool SEx, ref bool KIn, ref bool KEx) {
      Form frm = new Form();
      Label lblMessage1 = new Label();
      Label lblMessage2 = new Label();
      Button btnOK = new Button();
      Button btnCancel = new Button();
      CheckBox chk1 = new CheckBox();
      CheckBox chk2 = new CheckBox();
      CheckBox chk3 = new CheckBox();
      CheckBox chk4 = new CheckBox();
      CheckBox chkSIn = new CheckBox();
      CheckBox chkSEx = new CheckBox();
      CheckBox chkKIn = new CheckBox();
      CheckBox chkKEx = new CheckBox();

      // All checkboxes sit inside the group box, so their locations below are relative to the
      // group, not to the form.
      GroupBox group = new GroupBox();
      group.Controls.Add(chk1);
      group.Controls.Add(chk2);
      group.Controls.Add(chk3);
      group.Controls.Add(chk4);
      group.Controls.Add(chkSIn);
      group.Controls.Add(chkSEx);
      group.Controls.Add(chkKIn);
      group.Controls.Add(chkKEx);

      frm.Font = System.Drawing.SystemFonts.DefaultFont;
      frm.AutoScaleMode = AutoScaleMode.Dpi;

      chk1.Checked = c1;
      chk2.Checked = c2;
      chk3.Checked = c3;
      chk4.Checked = c4;
      chkSIn.Checked = SIn;
      chkSEx.Checked = SEx;
      chkKIn.Checked = KIn;
      chkKEx.Checked = KEx;

      frm.Text = title;
      {
        lblMessage1.Text = "Geef aan welke onderdelen uitgelezen moeten worden uit het Revit model.";
        lblMessage2.Text = "(alleen elementen van een selectie indien selectie actief is)";
        btnOK.Text = "OK";
        btnCancel.Text = "Annuleren";
        btnOK.DialogResult = DialogResult.OK;
        btnCancel.DialogResult = DialogResult.Cancel;

        // Every pixel offset and size goes through ScaleFontSize, so the whole layout grows with
        // the screen DPI.
        int left1 = ScaleFontSize(12, frm); int left2 = ScaleFontSize(22, frm);
        int top = ScaleFontSize(16, frm); int widthL = ScaleFontSize(372, frm);

        lblMessage1.SetBounds(ScaleFontSize(9, frm), top, widthL, ScaleFontSize(13, frm));
        top += ScaleFontSize(23, frm);

        lblMessage2.SetBounds(ScaleFontSize(29, frm), top, widthL, ScaleFontSize(13, frm));
        top += ScaleFontSize(33, frm);

        int widthGrp = ScaleFontSize(152, frm);

        // This group size is provisional; it is set again after the last checkbox is placed and
        // its bottom is known.
        group.Location = new System.Drawing.Point(left1, top);
        group.Size = new System.Drawing.Size(ScaleFontSize(130, frm), top);
        group.Text = "Onderdelen";

        // left1 and top now restart as coordinates inside the group; left2 indents the sub-options
        // under "Schillen" and "Kozijnen".
        left1 = ScaleFontSize(11, frm); top = ScaleFontSize(20, frm);
        chk1.Location = new System.Drawing.Point(left1, top);
        chk1.Name = "checkbox1";
        chk1.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(17, frm));
        chk1.Text = "Gebieden";

        top += ScaleFontSize(30, frm);
        chk2.Location = new System.Drawing.Point(left1, top);
        chk2.Name = "checkbox2";
        chk2.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(17, frm));
        chk2.Text = "Ruimtes";

        top += ScaleFontSize(30, frm);
        chk3.Location = new System.Drawing.Point(left1, top);
        chk3.Name = "checkbox3";
        chk3.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(17, frm));
        chk3.Text = "Schillen";

        top += ScaleFontSize(30, frm);
        chkSIn.Location = new System.Drawing.Point(left2, top);
        chkSIn.Name = "cbSIn";
        chkSIn.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(17, frm));
        chkSIn.Text = "Interieur";

        top += ScaleFontSize(30, frm);
        chkSEx.Location = new System.Drawing.Point(left2, top);
        chkSEx.Name = "cbSEx";
        chkSEx.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(17, frm));
        chkSEx.Text = "Exterieur";

        top += ScaleFontSize(30, frm);
        chk4.Location = new System.Drawing.Point(left1, top);
        chk4.Name = "checkbox4";
        chk4.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(17, frm));
        chk4.Text = "Kozijnen";

        top += ScaleFontSize(30, frm);
        chkKIn.Location = new System.Drawing.Point(left2, top);
        chkKIn.Name = "cbKIn";
        chkKIn.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(ScaleFontSize(17, frm), frm));
        chkKIn.Text = "Interieur";

        top += ScaleFontSize(30, frm);
        chkKEx.Location = new System.Drawing.Point(left2, top);
        chkKEx.Name = "cbKEx";
        chkKEx.Size = new System.Drawing.Size(widthGrp, ScaleFontSize(ScaleFontSize(17, frm), frm));
        chkKEx.Text = "Exterieur";

        // chkKEx.Bottom is measured inside the group, so the group height becomes the last
        // checkbox's bottom plus a margin.
        top = chkKEx.Bottom;
        top += ScaleFontSize(23, frm);
        group.Size = new System.Drawing.Size(ScaleFontSize(190, frm), top);


        // group.Bottom is in form coordinates, so the buttons are placed a margin below the group.
        top = group.Bottom + ScaleFontSize(23, frm);
        left1 = ScaleFontSize(228, frm);
        btnOK.SetBounds(left1, top, ScaleFontSize(75, frm), ScaleFontSize(23, frm));
        left1 = ScaleFontSize(309, frm);
        btnCancel.SetBounds(left1, top, ScaleFontSize(75, frm), ScaleFontSize(23, frm));

        lblMessage1.AutoSize = true;
        lblMessage2.AutoSize = true;
        btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

        // The client area is sized from the Cancel button's right edge and the OK button's bottom,
        // so the form just encloses the buttons.
        int clientWidth = btnCancel.Right + ScaleFontSize(10, frm);
        int clientHeight = btnOK.Bottom + ScaleFontSize(6, frm);
        frm.ClientSize = new System.Drawing.Size(clientWidth, clientHeight);

        frm.Controls.AddRange(new Control[] { lblMessage1, lblMessage2, group, btnOK, btnCancel });

        frm.FormBorderStyle = FormBorderStyle.FixedDialog;
        frm.StartPosition = FormStartPosition.CenterScreen;
        frm.MinimizeBox = false;
        frm.MaximizeBox = false;
        frm.HelpButton = true;
        frm.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(frmDialoogImporteerNaargebouwModel_HelpButtonClicked);
        frm.HelpRequested += new System.Windows.Forms.HelpEventHandler(frmDialoogImporteerNaargebouwModel_HelpRequested);
        // Enter confirms with OK and Escape closes with Cancel, through the buttons' DialogResult
        // values.
        frm.AcceptButton = btnOK;
        frm.CancelButton = btnCancel;

        // ShowDialog blocks until the user closes the form.
        DialogResult diares = frm.ShowDialog();

        if (diares == DialogResult.OK) {
          c1 = chk1.Checked;
          c2 = chk2.Checked;
          c3 = chk3.Checked;
          c4 = chk4.Checked;
          SIn = chkSIn.Checked;
          SEx = chkSEx.Checked;
          KIn = chkKIn.Checked;
          KEx = chkKEx.Checked;
        }
        return diares;
      }
    }
    #endregion
    #endregion

    /// <summary>
    /// Answers a follow-up import request at once with start-data progress and success, without
    /// reading the model.
    /// </summary>
    public void AfhandelenImporteerVervolgBericht(DhBerichtMeetVerzoekNaarCAD ImporteerBericht)
    {
      // bericht opzetten
      this.meetResultaat.Afzender = ePostAdres.Revit;
      this.meetResultaat.Ontvanger = ePostAdres.CAD;
      this.meetResultaat.SessieID = ImporteerBericht.SessieID;

      this.meetResultaat.MetingImporteerVoortgang = DhBerichtMeetResultaatNaarDBB.eMetingImporteerVoortgang.STARTGEGEVENS;
      this.meetResultaat.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.JA;

      // verstuur het bericht
      meetResultaat.Verstuur();
    }

    /// <summary>
    /// Handles check requests: either select and show requested elements, which sends no reply, or
    /// export checked measurements, which does. Any other action is sent with only the header and
    /// success status.
    /// </summary>
    public void AfhandelenBCBControle(DhBerichtControleOpdrachtNaarApplicatie ControleBericht)
    {
      // bericht opzetten
      this.meetResultaat.Afzender = ePostAdres.Revit;
      this.meetResultaat.Ontvanger = ePostAdres.CAD;
      this.meetResultaat.SessieID = ControleBericht.SessieID;
      this.meetResultaat.Bestandsnaam = ControleBericht.Bestandsnaam;

      this.meetResultaat.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.JA;

      // if geforceerde export dan geen melding van de export
      if (ControleBericht.ControleActie == DhBerichtControleOpdrachtNaarApplicatie.eControleActie.STARTGEBOUWMODEL_EXPORT) {
        // The forced start-building export turns the missing-data notice off and is rewritten to
        // EXPORT_BC on the incoming message itself, so the switch and the send check below treat
        // it as a normal export.
        GeefDataOntbreektMelding = false;
        // de functie geeft geen verschil in output informatie tussen Startgebouw en gewoon export
        ControleBericht.ControleActie = DhBerichtControleOpdrachtNaarApplicatie.eControleActie.EXPORT_BC;
      } else {
        GeefDataOntbreektMelding = true;
      }

      // A fresh missing-data list for each check request.
      m_MeetDataOntbreektLijst = new List<string>();

      switch (ControleBericht.ControleActie) {
        // The current selection is cleared and each element found by a non-null PAIDs string is
        // added; the first flag is true only for the first element added. el keeps the lookup
        // result of the last non-null id, so the view search below runs only if that last lookup
        // found an element.
        case DhBerichtControleOpdrachtNaarApplicatie.eControleActie.SELECTEER_ELEMENT_IN_MODEL:
        var uidoc = UIApplication.ActiveUIDocument; 
        uidoc.SelectionElementsClear();
        bool first = true; 
        Element el = null;
        foreach (var meting in ControleBericht.Metingen) {
          if (meting != null) {
            var rids = meting.PAIDs.ToList();
            foreach (string s in rids) {
              if (s != null) {
                el = uidoc.Document.GetElement(s);
                if (el != null) {
                  uidoc.SelectionElementsAdd(el, first);
                  first = false;
                }
              }
            }
          }
        }
        // Views are searched in this order: the active view, then the other open views, then all
        // views in the document except those already tried; the search stops at the first view
        // where the element is visible.
        if (el != null) {
          // eerst gaan we naar element view position
          View viw = uidoc.ActiveView;
          bool isEelementVisibleInView = false;
          if (viw != null) {
            isEelementVisibleInView = IsElementVisibleInView(viw, el);
            if (!isEelementVisibleInView) {
              // speel met deze, zo niet kijk dan of we geen view combinatie kunnen zoeken
              if (el.Document != null && el.Document.IsValidObject) {
                var viewIgnore = new List<View>();
                viewIgnore.Add(viw);
                foreach (var openView in uidoc.GetOpenUIViews()) {
                  View ddv = el.Document.GetElement(openView.ViewId) as View;
                  if (ddv != viw) {
                    isEelementVisibleInView = SchakelNaarViewVoorElement(ddv, el);
                    if (isEelementVisibleInView) {
                      break;
                    } else {
                      // Open views that failed are collected so the full-document search does not
                      // try them again.
                      viewIgnore.Add(ddv);
                    }
                  }
                }
                if (!isEelementVisibleInView) {
                  // kan niet nu allemaal jammer
                  // probeer alle Views anders
                  FilteredElementCollector viewFc = new FilteredElementCollector(el.Document).OfClass(typeof(View));
                  if (viewFc != null && viewFc.Count() > 0) {
                    isEelementVisibleInView = ZoekViewVoorElementMetCollectie(viewFc, viewIgnore, el);
                  }
                }
              }
            }
          }
        }

        // ShowElements zooms to the current selection. Because elements is null, the failure path
        // collects nothing, and the message is not used here.
        string message = string.Empty;
        ElementSet elements = null;
        ICollection<ElementId> ids = uidoc.Selection.GetElementIds();

        ZoomToElements(uidoc, ids, ref message, elements);
        uidoc.RefreshActiveView();
        break;

        case DhBerichtControleOpdrachtNaarApplicatie.eControleActie.EXPORT_BC:
        // ControleBericht toevoegen
        meetResultaat.Meetwaarden = ControleBericht.Metingen.Select(meting => ControleerElement(meting)).ToList();
        break;
      }

      // verstuur het bericht indien het verzoek niet geweest is om een element te selecteren
      if (ControleBericht.ControleActie != DhBerichtControleOpdrachtNaarApplicatie.eControleActie.SELECTEER_ELEMENT_IN_MODEL) {
        // Every action except element selection ends with a reply, including actions the switch
        // does not handle.
        meetResultaat.Verstuur();
      }
    }
    #region helperfuncties

    /// <summary>
    /// Returns Cancelled for an invalid document or an empty id list, Succeeded when ShowElements
    /// works, and Failed when it throws. On failure the elements go into the given set when one is
    /// passed, and message explains the result.
    /// </summary>
    private Result ZoomToElements(UIDocument uidoc, ICollection<ElementId> ids, ref String message, ElementSet elements) {
      if (uidoc == null || !uidoc.IsValidObject) {
        return Result.Cancelled;
      }

      int n = ids.Count;

      if (0 == n) {
        message = "Please select at least one element to zoom to.";

        return Result.Cancelled;
      }

      try {
        uidoc.ShowElements(ids); // na deze call staat het element in de view.
      } catch {
        Document doc = uidoc.Document;

        foreach (ElementId id in ids) {
          Element e = doc.GetElement(id);

          if (elements != null) {
            elements.Insert(e);
          }
        }

        // The plural follows the count: one id gives "Cannot zoom to element.", three give "Cannot
        // zoom to elements."
        message = string.Format(
          "Cannot zoom to element{0}.",
          (1 == n ? "" : "s"));

        return Result.Failed;
      }

      return Result.Succeeded;
    }

    #region methoden
    /// <summary>
    /// reset interne data
    /// </summary>
    void ResetInterneWaardes()
    {
      // The lists are replaced with new instances rather than cleared, so a reference taken
      // earlier keeps its old contents.
      m_added_elements = new List<ElementMeetWaarde>();
      m_added_points = new List<XYZ>();
      m_GemetenWaarde = 0;
      m_Hellingshoek = 0;
      m_KantelAs = 0;
      m_GemetenWaardeAlsString = string.Empty;
      mInhoud = new DhGeInhoud(); // reset
    }
    #endregion
    #endregion  // helperfuncties
  }
}
