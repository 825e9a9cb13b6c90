/*
 * Replaces selected Revit elements by family instances, gives selected walls a new wall type, and
 * stores placement message data on families, element types and placed instances, including
 * structural material and window or door layer thicknesses. Each replacement opens a
 * DBBTransaction, reads the old element's location and level, deletes it, creates an instance of
 * the given FamilySymbol in its place, commits, and records the old and new ids through
 * Utils.RegistreerVervangenElement. The OpslaanBericht* methods wrap one id in a list and pass it,
 * with an optional map of layer ids to wuid strings, to OpslaanZoekGeschiedenisInElementen.
 * Material handling reads and updates shared state on converteer (MateriaalIsGezet,
 * StrucMaterialNaam, DhgMateriaal), so a later call can only read back a material already set.
 * OpslaanBerichtInFamily is guarded by a static flag that its first completed call sets, so later
 * calls do nothing until the flag is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Structure;

using DhRevitDBBCommon;
using DhRevitDBBCommon.OpbouwPakket;
using DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit;
using DhBerichtenService;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitAlgemeen;
using TorleVel;
using DhObject;
using DhGeometrieBewerkingen;
using DhGeometrie;

using ApplicatieBiblio = DhAppDhInfoLos;

namespace RevitDBBImport
{
  public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
  {
    /// <summary>
    /// Replaces a curtain wall by an instance of fs at the midpoint of the wall's location line,
    /// hosted in the wall that Utils.ElementZitInWall finds around it, if any. Returns false
    /// without changes for null or invalid input, a selection that is not a wall, or a wall that is
    /// not of curtain kind or has no curtain grid. Returns true only when the new instance is still
    /// valid after the commit; exceptions are caught, and the result then stays false unless it was
    /// already set.
    /// </summary>
    private static bool VervangCurtainWallVoorWindowDoor(UIDocument uidoc,
                                                         Element ElemSelected,
                                                         FamilySymbol fs, out bool OntwerpKozijnHeeftHost)
    {
      bool resultaat = false;
      // Assigned before the input checks because C# needs an out parameter set on every return
      // path; it stays true for every early return.
      OntwerpKozijnHeeftHost = true;

      if (uidoc == null || ElemSelected == null || !ElemSelected.IsValidObject || fs == null || !fs.IsValidObject)
        return resultaat;

      Document doc = uidoc.Document;

      Wall wall = ElemSelected as Wall;
      if (wall != null && wall.IsValidObject)
      {
        bool IsCurtainWall = wall.WallType.Kind == WallKind.Curtain;
        if (wall.CurtainGrid == null || !IsCurtainWall)
        {
          return resultaat;
        }

        LocationCurve wloc = wall.Location as LocationCurve;
        XYZ a = wloc.Curve.GetEndPoint(0);
        XYZ b = wloc.Curve.GetEndPoint(1);
        // Starts as the Z of the curve's start point and is replaced by the base offset below when
        // that parameter has a value.
        double ElevationZeroPoint = a.Z;

        Element hostWall = null;

        // The wall found here becomes the host of the new instance; when none is found, the
        // instance is created with a null host.
        Wall wallOfstructureingCurtain = Utils.ElementZitInWall(doc, wall.Id);

        OntwerpKozijnHeeftHost = wallOfstructureingCurtain != null;

        Parameter wallBaseOffsetParameter = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
        if (wallBaseOffsetParameter != null && wallBaseOffsetParameter.HasValue)
        {
          // Both endpoints take the base offset as their Z, so a location line at Z 3.0 with a
          // base offset of 0.5 gives endpoints at Z 0.5.
          ElevationZeroPoint = wallBaseOffsetParameter.AsDouble();
          a = new XYZ(a.X, a.Y, ElevationZeroPoint);
          b = new XYZ(b.X, b.Y, ElevationZeroPoint);
        }

        ElementId HostId;
        if (OntwerpKozijnHeeftHost)
        {
          HostId = wallOfstructureingCurtain.Id;
          if (HostId != null)
            hostWall = doc.GetElement(HostId);
        }

        ElementId levelId = wall.LevelId;
        Level level = doc.GetElement(levelId) as Level;

        try
        {
          DBBTransaction.Create(doc, "BCB: Vervang ontwerpkozijn");
          // Commit is only called when Start reports true, so a transaction that did not start is
          // never committed here.
          bool isTrans = DBBTransaction.Start("");

          ElementId wallId = wall.Id;
          // Midpoint of the two endpoints: a = (0,0,0.5) and b = (4,0,0.5) give hp = (2,0,0.5).
          XYZ hp = (a + b) / 2;

          // A symbol must be active before instances of it can be created.
          if (!fs.IsActive)
            fs.Activate();

          if (wall != null && wall.IsValidObject)
          {
            // Deletion and creation share one transaction, so both land in the same undo step.
            doc.Delete(wall.Id);
          }

          FamilyInstance fam2 = null;
          fam2 = doc.Create.NewFamilyInstance(hp, fs, hostWall, level, StructuralType.NonStructural);

          if (fam2 != null)
          {
            // Regenerate updates the model with the new instance before the commit and before its
            // validity is checked.
            doc.Regenerate();
          }

          if (isTrans)
            DBBTransaction.Commit();

          if (fam2 != null && fam2.IsValidObject)
            resultaat = true;

          // Records the deleted wall's id against the new instance's id.
          Utils.RegistreerVervangenElement(wallId, fam2.Id);

        }
        catch (Exception ex)
        {
          string msg = ex.Message;
        }
      }

      return resultaat;
    }

    /// <summary>
    /// Replaces any element by an unhosted instance of fs on the element's level, at its location
    /// point and with its rotation. When GeefWuid gives no wuid, the element's bounding box in the
    /// active view is read before deletion so the new instance can be centred on it and given
    /// specific parameters. Returns true once the commit step has been passed; exceptions are
    /// caught and give false.
    /// </summary>
    private static bool VervangElementAndereOpzet(UIDocument uidoc, Element ElemSelected, FamilySymbol fs)
    {
      bool resultaat = false;
      if (uidoc == null || ElemSelected == null || !ElemSelected.IsValidObject || fs == null || !fs.IsValidObject)
        return resultaat;

      Document doc = uidoc.Document;
      Element host = null;
      ElementId levelId = ElemSelected.LevelId;
      Level level = doc.GetElement(levelId) as Level;
      // Only point-based elements supply a point and rotation; otherwise p stays null, the steps
      // that use p throw, and the catch makes the method return false.
      LocationPoint lp = ElemSelected.Location as LocationPoint;
      XYZ p = null;
      double rotatie = 0;
      if (lp != null)
      {
        p = lp.Point;
        rotatie = lp.Rotation;
      }

      try
      {
        string msgtrans = ElemSelected.Name;
        DBBTransaction.Create(doc, "BCB: Vervang " + msgtrans);
        bool isTrans = DBBTransaction.Start("");
        ElementId elemId = ElemSelected.Id;

        string wuid = GeefWuid(ElemSelected);
        BoundingBoxXYZ bb = null;
        Autodesk.Revit.DB.View actView = null;
        // The bounding box is read here, before the delete below, because a deleted element no
        // longer has one.
        if (string.IsNullOrEmpty(wuid))
        {
          actView = doc.ActiveView;
          if (actView != null && actView.IsValidObject)
            bb = ElemSelected.get_BoundingBox(actView);
        }

        if (ElemSelected != null && ElemSelected.IsValidObject)
        {
          doc.Delete(ElemSelected.Id);
        }

        if (!fs.IsActive)
          fs.Activate();

        FamilyInstance fam2 = doc.Create.NewFamilyInstance(p, fs, host, level, StructuralType.NonStructural);

        // The axis runs vertically through p from Z 0 to Z 10; only its direction and position
        // matter, so a rotation of pi/2 turns the new instance a quarter turn counterclockwise in
        // plan, matching the old element.
        XYZ from = new XYZ(p.X, p.Y, 0);
        XYZ to = new XYZ(p.X, p.Y, 10);
        Line axis = Line.CreateBound(from, to);

        ElementTransformUtils.RotateElement(doc, fam2.Id, axis, rotatie);

        if (string.IsNullOrEmpty(wuid) && actView != null && bb != null)
        {
          // Centring and the specific parameters apply only to elements without a wuid whose
          // bounding box could be read.
          ZetMiddelPuntGelijk(doc, fam2, actView, bb);

          ZetSpecifiekeParameters(fam2);
        }

        if (isTrans)
          DBBTransaction.Commit();

        resultaat = true;

        Utils.RegistreerVervangenElement(elemId, fam2.Id);

      }
      catch (Exception ex)
      {
        string mg = ex.Message;
      }

      return resultaat;
    }

    /// <summary>
    /// Returns a transform from world coordinates into a frame whose Z axis is n. A normal within
    /// 1E-06 radians of +Z or -Z gives the identity, so -Z gives no flip. Otherwise the frame has X
    /// = BasisZ x n, Y = world Z and Z = n, and its inverse is returned. For n = (1,0,0), X is
    /// (0,1,0), and the world point (1,0,0) maps to (0,0,1).
    /// </summary>
    public static Transform GetTransformWorldToPlane(XYZ n)
    {
      Transform trans;
      // Axis-aligned case:
      if ((System.Math.Abs(XYZ.BasisZ.AngleTo(n)) < 1E-06) || (System.Math.Abs(XYZ.BasisZ.AngleTo(n) - System.Math.PI) < 1E-06))
      {
        trans = Transform.Identity;
      }
      else
      {
        // General case:
        XYZ u = XYZ.BasisZ.CrossProduct(n);
        Transform w2p = Transform.Identity;
        w2p.BasisX = u;
        w2p.BasisY = XYZ.BasisZ;
        w2p.BasisZ = n;
        trans = w2p.Inverse;
      }
      return trans;
    }

    /// <summary>
    /// Shows a Retry/Close dialog, filling in a default title, element text and content when these
    /// are empty. On Retry the selection is replaced by a list holding only InvalidElementId and
    /// herhaal is set to true, which makes the caller's loop run again. In every case the open
    /// DBBTransaction is rolled back, and the pressed button is returned.
    /// </summary>
    private static TaskDialogResult ToonPlaatsVervangFoutDialoog(UIDocument uidoc, string message, string titel, string maincontent, string elementmsg, ref bool herhaal)
    {
      if (String.IsNullOrEmpty(titel))
        titel = "Family plaatsen";

      if (String.IsNullOrEmpty(elementmsg))
        elementmsg = "het element";

      TaskDialog foutDlg = new TaskDialog(titel);
      string subTitel = "Selectie vervangen";
      foutDlg.MainInstruction = subTitel;

      if (String.IsNullOrEmpty(maincontent))
        maincontent = "Er wordt geprobeerd een geselecteerd element in het\nmodel te vervangen maar deze is van een ander type.\n\nKies 'Opnieuw' om " + elementmsg + " te plaatsen\nzonder de selectie te vervangen.";

      foutDlg.MainContent = maincontent;
      foutDlg.CommonButtons = TaskDialogCommonButtons.Retry | TaskDialogCommonButtons.Close;
      // Close is the default button, so confirming the dialog without choosing gives no retry.
      foutDlg.DefaultButton = TaskDialogResult.Close;
      TaskDialogResult tResult = foutDlg.Show();
      if (tResult == TaskDialogResult.Retry)
      {
        ElementId elemId = ElementId.InvalidElementId;
        List<ElementId> newSel = new List<ElementId>();
        newSel.Add(elemId);
        uidoc.Selection.SetElementIds(newSel);
        herhaal = true;
      }
      string meldtxt = "Unhandled PlaatsOfVervang Exception " + message;
      // The rollback follows the dialog for every button, so the caller's failed transaction is
      // undone before any retry.
      DBBTransaction.RollBack(null);

      return tResult;
    }

    /// <summary>
    /// Gives every selected element the wall type wt in one transaction. The counter is raised
    /// before it is tested, so the first pass sees 1 and works on the current selection. An empty
    /// selection, or a pass after a Retry from the dialog (count 2), hands over to a fresh call
    /// whose own counter starts at zero and which reads the selection again; sfbLaag is only passed
    /// on.
    /// </summary>
    private static void PlaatsOfVervang(UIDocument uidoc, WallType wt, string sfbLaag)
    {
      int keerEerderPlaatsGeprobeerd = 0;
      bool doeNogEens = true;
      while (doeNogEens)
      {
        keerEerderPlaatsGeprobeerd++;
        doeNogEens = false;
        List<ElementId> IdsSel = uidoc.Selection.GetElementIds().ToList();
        if (keerEerderPlaatsGeprobeerd <= 1)
        {
          IdsSel = uidoc.Selection.GetElementIds().ToList();
        }

        if (keerEerderPlaatsGeprobeerd > 1 || IdsSel.Count == 0)
        {
          PlaatsOfVervang(uidoc, wt, sfbLaag);
        }
        else
        {
          try
          {
            DBBTransaction.Create(uidoc.Document, "BCB: Vervang element");
#pragma warning disable CS0168 // De variabele 'isTrans' wordt gedeclareerd, maar wordt nooit gebruikt
            bool isTrans = DBBTransaction.Start("");
#pragma warning restore CS0168 // De variabele 'isTrans' wordt gedeclareerd, maar wordt nooit gebruikt

            foreach (ElementId id in IdsSel)
            {
              // An id that is not a wall gives null, the assignment throws, and the catch shows
              // the dialog for the whole selection.
              Wall superwand = uidoc.Document.GetElement(id) as Wall;

              superwand.WallType = wt;
            }

            DBBTransaction.Commit(null);

          }
          catch (Exception ex)
          {
#pragma warning disable CS0168 // De variabele 'fouttext' wordt gedeclareerd, maar wordt nooit gebruikt
            string fouttext = (ex.Message != null) ? ex.Message : "";
#pragma warning restore CS0168 // De variabele 'fouttext' wordt gedeclareerd, maar wordt nooit gebruikt
            ToonPlaatsVervangFoutDialoog(uidoc, ex.Message, "Wand plaatsen", "", "de wand", ref doeNogEens);
          }
        }
      }
    }

    /// <summary>
    /// Static flag shared by all callers; once OpslaanBerichtInFamily has set it, that method
    /// returns at once until something sets it back to false.
    /// </summary>
    public static bool OpslaanberichtInFamilyGedaan
    {
      get { return m_OpslaanberichtInFamilyGedaan; }
      set { m_OpslaanberichtInFamilyGedaan = value; }
    }
    /// <summary>
    /// Stores the message's search history on the family id. The family name is passed only for
    /// native rfa or catalog families and is empty otherwise; Wuids and Wuid are passed on with an
    /// empty search history.
    /// </summary>
    public static void OpslaanBerichtInFamily(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, Family fam, bool IsNativeRfaOrCatalog, IDictionary<int, string> Wuids = null, string Wuid = "")
    {
      if (OpslaanberichtInFamilyGedaan)
        return;

      List<ElementId> lijstMetDbbFam = new List<ElementId>();
      lijstMetDbbFam.Add(fam.Id);
      string famNaam = String.Empty;
      if (IsNativeRfaOrCatalog)
        famNaam = fam.Name;

      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetDbbFam, famNaam, Wuids, Wuid, "");

      OpslaanberichtInFamilyGedaan = true;
    }

    /// <summary>
    /// Builds a map of layer ids to wuid strings: a non-empty SubWuids dictionary is used as is,
    /// otherwise each BladOpbouw adds its LayerId with the wuid that BCBCodering.GeefWuidUitCode
    /// derives from its CadCode. Layers 1 and 2 thus give {1: wuid of layer 1, 2: wuid of layer 2}.
    /// Wuid and ZoekGeschiedenis are passed on only when Wuid is non-empty; otherwise both go out
    /// empty.
    /// </summary>
    private static void OpslaanBerichtInWallType(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht,
                                                WallType wt,
                                                List<BladOpbouw> Opbouw,
                                                IDictionary<int, string> SubWuids,
                                                string Wuid = "", string ZoekGeschiedenis = "")
    {
      List<ElementId> lijstMetWt = new List<ElementId>();
      lijstMetWt.Add(wt.Id);

      IDictionary<int, string> Wuids = new Dictionary<int, string>();
      if (SubWuids != null && SubWuids.Count > 0)
      {
        Wuids = SubWuids;
      }
      else if (Opbouw != null)
      {
        try
        {
          foreach (BladOpbouw bladopb in Opbouw)
          {
            string sfbCodeVanWandCadLayer = BCBCodering.GeefWuidUitCode(bladopb.CadCode);
            // Add throws on a repeated LayerId; the catch ends the loop and keeps the entries
            // added before it.
            Wuids.Add(bladopb.LayerId, sfbCodeVanWandCadLayer);
          }
        }
        catch (Exception ex)
        {
#pragma warning disable CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
          string msg = ex.Message;
#pragma warning restore CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
        }
      }

      if (!String.IsNullOrEmpty(Wuid))
      {
        OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetWt, "", Wuids, Wuid, ZoekGeschiedenis);
        return;
      }
      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetWt, "", Wuids, "", "");
    }

    /// <summary>
    /// Same scheme as the wall type variant, for a roof type. Here Wuid is compared with "" instead
    /// of tested with IsNullOrEmpty, so a null Wuid is passed on together with ZoekGeschiedenis.
    /// </summary>
    private static void OpslaanBerichtInRoofType(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht,
                                                 RoofType rt,
                                                 List<BladOpbouw> Opbouw,
                                                 IDictionary<int, string> SubWuids,
                                                 string Wuid = "", string ZoekGeschiedenis = "")
    {
      List<ElementId> lijstMetRt = new List<ElementId>();
      lijstMetRt.Add(rt.Id);

      IDictionary<int, string> Wuids = new Dictionary<int, string>();
      if (SubWuids != null && SubWuids.Count > 0)
      {
        Wuids = SubWuids;
      }
      else if (Opbouw != null)
      {
        try
        {
          foreach (BladOpbouw bladopb in Opbouw)
          {
            string sfbCodeVanWandCadLayer = BCBCodering.GeefWuidUitCode(bladopb.CadCode);
            Wuids.Add(bladopb.LayerId, sfbCodeVanWandCadLayer);
          }
        }
        catch (Exception ex)
        {
#pragma warning disable CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
          string msg = ex.Message;
#pragma warning restore CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
        }
      }

      if (Wuid != "")
      {
        OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetRt, "", Wuids, Wuid, ZoekGeschiedenis);
        return;
      }
      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetRt, "", Wuids, "", "");
    }

    /// <summary>
    /// Same scheme as the roof type variant, for a floor type; the Opbouw list is again keyed by
    /// LayerId, with the same duplicate rule.
    /// </summary>
    private static void OpslaanBerichtInFloorType(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht,
                                                  FloorType ft,
                                                  List<BladOpbouw> Opbouw,
                                                  IDictionary<int, string> SubWuids,
                                                  string Wuid = "", string ZoekGeschiedenis = "")
    {
      List<ElementId> lijstMetVt = new List<ElementId>();
      lijstMetVt.Add(ft.Id);

      IDictionary<int, string> Wuids = new Dictionary<int, string>();
      if (SubWuids != null && SubWuids.Count > 0)
      {
        Wuids = SubWuids;
      }
      else if (Opbouw != null)
      {
        try
        {
          foreach (BladOpbouw bladopb in Opbouw)
          {
            string sfbCodeVanWandCadLayer = BCBCodering.GeefWuidUitCode(bladopb.CadCode);
            Wuids.Add(bladopb.LayerId, sfbCodeVanWandCadLayer);
          }
        }
        catch (Exception ex)
        {
#pragma warning disable CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
          string msg = ex.Message;
#pragma warning restore CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
        }
      }
      if (Wuid != "")
      {
        OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetVt, "", Wuids, Wuid, ZoekGeschiedenis);
        return;
      }
      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetVt, "", Wuids, "", "");
    }

    /// <summary>
    /// Same scheme as the roof type variant, for a ceiling type.
    /// </summary>
    private static void OpslaanBerichtInCeilingType(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht,
                                                    CeilingType ct,
                                                    List<BladOpbouw> Opbouw,
                                                    IDictionary<int, string> SubWuids,
                                                    string Wuid = "", string ZoekGeschiedenis = "")
    {
      List<ElementId> lijstMetCt = new List<ElementId>();
      lijstMetCt.Add(ct.Id);

      IDictionary<int, string> Wuids = new Dictionary<int, string>();
      if (SubWuids != null && SubWuids.Count > 0)
      {
        Wuids = SubWuids;
      }
      else if (Opbouw != null)
      {
        try
        {
          foreach (BladOpbouw bladopb in Opbouw)
          {
            string sfbCodeVanWandCadLayer = BCBCodering.GeefWuidUitCode(bladopb.CadCode);
            Wuids.Add(bladopb.LayerId, sfbCodeVanWandCadLayer);
          }
        }
        catch (Exception ex)
        {
#pragma warning disable CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
          string msg = ex.Message;
#pragma warning restore CS0168 // De variabele 'msg' wordt gedeclareerd, maar wordt nooit gebruikt
        }
      }
      if (Wuid != "")
      {
        OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetCt, "", Wuids, Wuid, ZoekGeschiedenis);
        return;
      }
      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetCt, "", Wuids, "", "");
    }

    /// <summary>
    /// Filled region types carry no layer map, so null is passed for the wuids.
    /// </summary>
    private static void OpslaanBerichtInRegionType(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht,
                                                   FilledRegionType rt)
    {
      List<ElementId> lijstMetRt = new List<ElementId>();
      lijstMetRt.Add(rt.Id);

      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetRt, "", null, "", "");
    }

    /// <summary>
    /// Stores the search history on any element type, without a layer map or wuid.
    /// </summary>
    private static void OpslaanBerichtInElementType(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht,
                                                    ElementType et)
    {
      List<ElementId> lijstMetRt = new List<ElementId>();
      lijstMetRt.Add(et.Id);

      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, lijstMetRt, "", null, "", "");
    }

    /// <summary>
    /// In one transaction for all added ids, this sets the structural material of each family
    /// instance, writes the message's Omschrijving into a parameter found by GetParameterNoCase
    /// when that parameter already has a value, and moves instances of fs's family to fs. It then
    /// regenerates, commits and stores the search history on all ids. The transaction is opened on
    /// the form's RevitDocument while elements are read from doc, so both must be the same
    /// document. With a null or empty list no transaction is opened, but the search history call is
    /// still made.
    /// </summary>
    private void OpslaanInstanceParameters(DhBerichtPlaatsingNaarRevit RevitBericht, Document doc, List<ElementId> AddedElementIds, FamilySymbol fs)
    {
      if (AddedElementIds != null && AddedElementIds.Count > 0)
      {
        DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
        bool isTrans = DBBTransaction.Start("");
        foreach (ElementId id in AddedElementIds)
        {
          FamilyInstance geselecteerdInstance = doc.GetElement(id) as FamilyInstance;
          if (geselecteerdInstance != null && geselecteerdInstance.IsValidObject)
          {
            bool MateriaalGezet = false;
            // The returned material and MateriaalGezet are not used here; the call's effect lies
            // in the parameter and in the converteer state.
            StructuralMateriaalVastLeggen(doc, geselecteerdInstance, out MateriaalGezet);
          }
          Element el = doc.GetElement(id);
          Parameter ompschrParam = el.GetParameterNoCase("Omschrijving");
          if (ompschrParam != null && ompschrParam.HasValue)
          {
            ompschrParam.Set(RevitBericht.Omschrijving);
          }
          if (fs != null && el is FamilyInstance)
          {
            FamilyInstance fami = el as FamilyInstance;
            if (fami != null)
            {
              // Only instances of the same family change type; an instance of another family keeps
              // its symbol.
              if ((fami.Symbol).FamilyName == fs.FamilyName)
              {
                if (fami.Symbol.Name != fs.Name)
                {
                  fami.Symbol = fs;
                }
              }
            }
          }
        }
        RevitDocument.Regenerate();
        if (isTrans)
          DBBTransaction.Commit(null);
      }

      OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, AddedElementIds, "", null, "", "");
    }

    /// <summary>
    /// When a material has already been set and geforceerd is false, this only reads back the
    /// current material of the parameter. Otherwise it looks up the material by the message's name
    /// and writes it, in its own transaction when none is open, and only if it differs.
    /// MateriaalGezet is true only when the parameter ends up holding that material.
    /// </summary>
    public static Material StructuralMateriaalVastLeggen(Document doc, FamilyInstance faminst, out bool MateriaalGezet, string parameternaam = null, bool geforceerd = false)
    {
      // Starts from the shared flag, so a caller gets true when an earlier call already set the
      // material and the read-back below finds it.
      MateriaalGezet = converteer.MateriaalIsGezet;

      if (converteer.MateriaalIsGezet && !geforceerd)
      {
        if (doc != null && faminst != null)
        {
          Parameter parameter = null;
          if (String.IsNullOrEmpty(parameternaam))
            parameter = faminst.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
          else
            parameter = faminst.get_Parameter(parameternaam);
          if (parameter != null && !parameter.IsReadOnly)
          {
            ElementId id = parameter.AsElementId();
            // GetIdValue above zero rules out InvalidElementId and similar empty references.
            if (id != null && Utils.GetIdValue(id) > 0)
            {
              Material mat = doc.GetElement(id) as Material;
              MateriaalGezet = mat != null;
              return mat;
            }
          }
        }
        // Reached when there is no document or instance, no writable parameter, or no material id
        // stored in it.
        MateriaalGezet = false;
        return null;
      }

      // The name comes from the converted message; an empty name leaves foundMaterial null, so no
      // parameter is written and MateriaalGezet ends false.
      string materiaalVanuitMessage = converteer.StrucMaterialNaam;

      Material foundMaterial = null;
      if (!String.IsNullOrEmpty(materiaalVanuitMessage))
      {
        foundMaterial = Utils.GeefMateriaalMetNaam(doc, materiaalVanuitMessage);
      }

      if (faminst != null && foundMaterial != null && foundMaterial.IsValidObject)
      {
        ElementId existingId = null;
        Parameter strucMatParameter = null;
        if (String.IsNullOrEmpty(parameternaam))
          strucMatParameter = faminst.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
        else
          strucMatParameter = faminst.get_Parameter(parameternaam);
        if (strucMatParameter != null && !strucMatParameter.IsReadOnly)
        {
          existingId = strucMatParameter.AsElementId();
          // The parameter is written only when it holds a different material id, so an unchanged
          // value needs no transaction.
          if (foundMaterial.Id != existingId)
          {
            string msg = "BCB: Zet Structural Material";
            if (!String.IsNullOrEmpty(parameternaam))
              msg = "BCB: Zet " + parameternaam;
            // Inside an open transaction, such as the one of OpslaanInstanceParameters, the value
            // is set there; a second transaction on the document cannot start.
            if (doc.IsModifiable)
            {
              try
              {
                strucMatParameter.Set(foundMaterial.Id);
                existingId = strucMatParameter.AsElementId();
              }
              catch (Exception ex)
              {
                string meldtxt = ex.Message;
              }
            }
            else
            using (Transaction tr = new Transaction(doc, msg))
            {
              TransactionStatus ts = tr.Start(msg);
              try
              {
                strucMatParameter.Set(foundMaterial.Id);

                // The commit happens only when Start reported Started; otherwise the value set is
                // left to whatever transaction state the document has.
                if (ts == TransactionStatus.Started && tr != null && tr.HasStarted())
                  ts = tr.Commit();

                existingId = strucMatParameter.AsElementId();
              }

              catch (Exception ex)
              {
                string meldtxt = ex.Message;

                if (ts == TransactionStatus.Started && tr != null && tr.HasStarted())
                  ts = tr.RollBack();
              }

            }
          }
          // The shared material is updated whenever the parameter is writable, whether or not the
          // set above succeeded.
          converteer.DhgMateriaal.Material = foundMaterial;
          converteer.DhgMateriaal.MaterialId = foundMaterial.Id;
        }
        // True only when the id read back from the parameter matches the found material; a missing
        // or read-only parameter leaves existingId null and gives false.
        MateriaalGezet = existingId == foundMaterial.Id;
      }
      // Only the default structural material parameter updates the shared flag; a named parameter
      // leaves it unchanged.
      if (String.IsNullOrEmpty(parameternaam))
        converteer.MateriaalIsGezet = MateriaalGezet;

      return foundMaterial;
    }

    /// <summary>
    /// For a window or door inside a wall, its host or else the wall found by
    /// Utils.ElementZitInWall, this writes the thicknesses of the outer leaf, cavity, insulation
    /// and inner leaf into the writable instance parameters that GeefKozijnInstanceParameters
    /// returns. Walls with one layer or none return false. Returns true once layer data with more
    /// than one curve has been found, even when no parameter is written.
    /// </summary>
    public static bool SetWindowDoorParameters(Document doc, FamilyInstance faminst)
    {
      bool windowdoorparametersGezet = false;
      if (faminst == null || !faminst.IsValidObject)
        return windowdoorparametersGezet;

      if (!faminst.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)) && !faminst.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
        return windowdoorparametersGezet;

      Wall wall = null;
      ElementId id = faminst.Id;
      if (faminst.Host != null)
      {
        wall = faminst.Host as Wall;
      }

      if (wall == null)
      {
        wall = Utils.ElementZitInWall(doc, id);
      }

      if (wall == null || !wall.IsValidObject)
        return windowdoorparametersGezet;

      CompoundStructure wallcs = wall.WallType.GetCompoundStructure();
      if (wallcs != null && wallcs.IsValidObject)
      {
        // A single-layer wall has no leaves or cavity to split, so nothing is written.
        if (wallcs.LayerCount <= 1)
          return windowdoorparametersGezet;
        List<ElementMetLagen.wandData> DataVanWand = ElementMetLagen.GeefOpbouw(doc, wall, true);
        if (DataVanWand != null && DataVanWand.Count > 0 && DataVanWand[0].curveList.Count > 1)
        {
          List<ElementMetLagen.curveData> wandlaagGegevens = DataVanWand[0].curveList;
          WallLayr buitenblad = WandlaagBuitenblad(wandlaagGegevens);
          WallLayr luchtspouw = WandlaagLuchtspouw(wandlaagGegevens);
          WallLayr isolatie = WandlaagIsolatie(wandlaagGegevens);
          WallLayr binnenblad = WandlaagBinnenblad(wandlaagGegevens);

          windowdoorparametersGezet = true;

          // Semicolon-separated parameter names; each key is matched by its own name or by its
          // underscore form from Utils.ParameterNaamMetUnderscores.
          String dikteparameterfsb_ = "DikteBuitenafwerking;DikteHechtlaag;DikteBuitenblad;DikteLuchtspouw;DikteIsolatie;DikteBinnenblad";
          Dictionary<string, object> instanceParameters = GeefKozijnInstanceParameters(doc, id, false, dikteparameterfsb_);
          if (instanceParameters != null && instanceParameters.Count > 0)
          {
            foreach (string k in instanceParameters.Keys)
            {
              double pVal = 100;
              Parameter param = faminst.get_Parameter(k);
              if (param != null && !param.IsReadOnly)
              {
                // A writable key that matches none of the names below is set to 0.
                pVal = 0;
                string dKey = k;
                string dfsb_ = Utils.ParameterNaamMetUnderscores(k);
                if (dKey == "DikteBuitenblad" || dfsb_ == "dikte_buitenblad")
                {
                  pVal = buitenblad.dikte;
                }
                else if (dKey == "DikteLuchtspouw" || dfsb_ == "dikte_luchtspouw")
                {
                  pVal = luchtspouw.dikte;
                }
                else if (dKey == "DikteIsolatie" || dfsb_ == "dikte_isolatie")
                {
                  pVal = isolatie.dikte;
                }
                else if (dKey == "DikteBinnenblad" || dfsb_ == "dikte_binnenblad")
                {
                  pVal = binnenblad.dikte;
                }
                else if (dKey == "DikteBuitenafwerking" || dfsb_ == "dikte_buitenafwerking")
                {
                  // The outer finish takes the same thickness as the outer leaf.
                  pVal = buitenblad.dikte;
                }
                else if (dKey == "DikteHechtlaag" || dfsb_ == "dikte_hechtlaag")
                {
                  pVal = 0; // valt weg
                }

                string msg = "BCB: Zet kozijnparameters";
                if (!String.IsNullOrEmpty(k))
                  msg = "BCB: Zet " + k;
                // Each parameter has its own transaction, so a failing one is rolled back alone
                // and the ones written before it stay committed.
                DBBTransaction.Create(doc, msg);
                DBBTransaction.Start("");
                try
                {
                  pVal = Utils.MToF(pVal);
                  param.Set(pVal);
                  DBBTransaction.Commit();
                }
                catch (Exception)
                {
                  // roll back
                  DBBTransaction.RollBack(null);
                }
              }
            }
          }

        }
      }
      return windowdoorparametersGezet;
    }
  }
}
