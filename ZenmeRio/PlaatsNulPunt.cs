/*
 * Places a marker family instance at the origin of the open Revit family document, creating the
 * marker family first when needed. Execute finds a host work plane, then takes one of three paths:
 * build the marker .rfa from a template and save it before loading, load an .rfa already saved in
 * the temp folder, or, when the family is already in the document, place it only if no instance
 * with its name exists yet. Each document change runs in its own Manual transaction.
 * SetWorkPlaneAndPickObject separately lets the user pick a point on a temporary work plane taken
 * from a picked face.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using LorsaLin;
using ZenneZo;
using DhRevitDBBCommon.Family;

namespace ZenmeRio
  {
  [Transaction(TransactionMode.Manual),
   Regeneration(RegenerationOption.Manual),
   Journaling(JournalingMode.UsingCommandData)]
  public class PlaatsNulPunt : IExternalCommand
    {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
      {
      Document document = commandData.Application.ActiveUIDocument.Document;
      // The marker is added through document.FamilyCreate, so a project document is turned away
      // with Cancelled before anything is read or changed.
      if (! document.IsFamilyDocument)
        {
        TaskDialog.Show("Info", "BCB punt kan alleen in een Revit family worden geplaatst.");
        return Result.Cancelled;
        }
      // The sketch plane of the first View found that has one is the host plane for the instance placed below.
      View actieveView = Utils.GetElementsOfType(document, typeof(View)).OfType<View>().FirstOrDefault(v => v.SketchPlane != null);
      if (actieveView == null)
        {
        TaskDialog.Show("Error", "Geen view met een werkvlak gevonden.");
        return Result.Failed;
        }
      SketchPlane actieveSketchPane = actieveView.SketchPlane;
      string familyNaam = "BCB-Nulpunt";
      Transaction tsc = null;
      // The family lookup is by exact, case-sensitive name.
      Family family = new FilteredElementCollector(document)
                        .OfClass(typeof(Autodesk.Revit.DB.Family))
                        .FirstOrDefault(a => a.Name.Equals(familyNaam)) as Family;
      if (family == null)
        {
        #region maak nieuwe family
        //Maak nieuwe family
        String appDataPath = (Environment.GetEnvironmentVariable("DH_REVIT_TEMPMAP") ?? @"c:\temp\revit") + Path.DirectorySeparatorChar;
        var bestandsNaam = appDataPath + familyNaam + ".rfa";
        Document newDoc = null;
        FamilySymbol famSym;
        // A saved .rfa is reused as is; the template is only opened and the geometry only drawn
        // when no file exists yet, so deleting the file is what makes the family get rebuilt.
        if (! File.Exists(bestandsNaam))
          {
          #region laad template
          var templatebestand = "BCB Algemeen Model.rft";
          string template = document.Application.FamilyTemplatePath;
          // The template is looked up in a folder per Revit version under the path from
          // DhConfiguratie, not in the FamilyTemplatePath read just above.
          var newFamTemplate = Path.Combine(DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + document.Application.VersionNumber +
                                            @"\Family Templates\", templatebestand);
          if ( ! File.Exists(newFamTemplate))
            {
            TaskDialog.Show("Error", "Template " + newFamTemplate + " niet gevonden!");
            return Result.Failed;
            }
          try
            {
            newDoc = document.Application.NewFamilyDocument(newFamTemplate);
            if (newDoc == null)
              {
              return Result.Failed;
              }
            }
          catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
            // An ArgumentException is reported apart from other failures, to tell the user the
            // template file exists but could not be opened.
            TaskDialog.Show("Program Error",
                            "Template " + newFamTemplate +
                            " kan niet geladen worden!\nBestand is wel gevonden. Naam geving fout?");
            return Result.Failed;
            }
          catch (Exception exc)
            {
            TaskDialog.Show("Error", exc.ToString());

            return Result.Failed;
            }
          #endregion laad template

          // All edits to the new family document run in this one transaction, which is committed
          // before SaveAs.
          tsc = new Transaction(newDoc, "Teken het nulpunt");
          tsc.Start();

          FamilyManager familyManager = newDoc.FamilyManager;
          // The family gets a type named like the family, created when the template has none and
          // renamed otherwise, so LoadFamilySymbol below can find the symbol by that name.
          if (familyManager.CurrentType == null)
            {
            familyManager.NewType(familyNaam);
            }
          else if ( ! familyManager.CurrentType.Name.Equals(familyNaam))
            {
            familyManager.RenameCurrentType(familyNaam);
            }
          double rMeter = Utils.MToF(2.0);
          // streep is twice the circle radius, so each cross line runs from -2r to +2r and sticks
          // out r beyond the circle on both sides; with r = 1 each line is 4 long.
          double streep = 4*rMeter/2;

          Categories cats = newDoc.Settings.Categories;
          var bcbCat = "BCB_Nulpunt";
          
          Category family_mat = newDoc.Settings.Categories.get_Item(BuiltInCategory.OST_GenericModel) as Category;
          Category new_cat = null;
          // The subcategory under Generic Models is created and styled only once; if the template
          // already has it, its existing colour and weight are kept.
          if ( ! family_mat.SubCategories.Contains(bcbCat))
            {
            new_cat = cats.NewSubcategory(family_mat, bcbCat);
            new_cat.LineColor = new Color(250, 10, 0);
            new_cat.SetLineWeight(DhRvCategory.PennummerAanzicht, GraphicsStyleType.Projection);
            }
          else
            {
            new_cat = family_mat.SubCategories.get_Item(bcbCat);
            }

          // A full circle (0 to 2π) plus two crossing lines, all centred on the origin in the XY
          // plane, make up the marker, so the family origin sits at the cross.
          Arc arc = Arc.Create(new XYZ(), rMeter, 0.0, Math.PI * 2, XYZ.BasisX, XYZ.BasisY);
          Line lijn1 = Line.CreateBound(new XYZ(-streep, 0.0, 0.0), new XYZ(streep, 0.0, 0.0));
          Line lijn2 = Line.CreateBound(new XYZ(0.0, -streep, 0.0), new XYZ(0.0, streep, 0.0));
          Plane geometryPlane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ());
          SketchPlane sketchPlane = SketchPlane.Create(newDoc, geometryPlane);

          CurveElement nagelModelCurve = newDoc.FamilyCreate.NewModelCurve(arc, sketchPlane) as CurveElement;
          // Only the circle is given the subcategory's projection line style; the two lines keep
          // the default style.
          nagelModelCurve.LineStyle = new_cat.GetGraphicsStyle(GraphicsStyleType.Projection);

          ModelCurve lijnModelCurve1 = newDoc.FamilyCreate.NewModelCurve(lijn1, sketchPlane) as ModelCurve;
          ModelCurve lijnModelCurve2 = newDoc.FamilyCreate.NewModelCurve(lijn2, sketchPlane) as ModelCurve;

          tsc.Commit();
          // The folder is created just before saving, since nothing earlier writes to it.
          if ( ! Directory.Exists(appDataPath))
            {
            Directory.CreateDirectory(appDataPath);
            }
          newDoc.SaveAs(bestandsNaam,
                        new SaveAsOptions
                          {
                            Compact = true, OverwriteExistingFile = true
                          }
                       );
          // newDoc is closed without saving because SaveAs has just written it; the copy placed
          // below is loaded from the file.
          newDoc.Close(false);
          }
        #endregion
        famSym = null;
        #region laad ok

        tsc = new Transaction(document, "Naam aanpassen");
        tsc.Start();
        // famSym stays null when no symbol named familyNaam is loaded; the transaction then still
        // commits and nothing is placed.
        document.LoadFamilySymbol(bestandsNaam, familyNaam, new Utils.myLoadOptions(), out famSym);
        if (famSym != null)
          {
          // An inactive symbol must be activated and the document regenerated before an instance
          // can be created from it.
          if ( ! famSym.IsActive)
            {
            famSym.Activate();
            document.Regenerate();
            }
          // The instance goes at the origin on the work plane of the view found at the start.
          var gi = document.FamilyCreate.NewFamilyInstance(new XYZ(), famSym, actieveSketchPane, StructuralType.NonStructural);
          Parameter pInvis = gi.get_Parameter(BuiltInParameter.GENERIC_NON_PLANAR);
          // The parameter is set to 0 only when the instance has it; otherwise the instance is
          // left as created.
          if (pInvis != null)
            {
            pInvis.Set(0);
            }
          }
        tsc.Commit();
        #endregion
        }
      else
        {
        // Instances are matched by Name against the family name; when one exists the command
        // changes nothing and still returns Succeeded.
        FamilyInstance bestaandeInstantie = new FilteredElementCollector(document)
                                            .OfClass(typeof(FamilyInstance))
                                            .FirstOrDefault(a => a.Name.Equals(familyNaam)) as FamilyInstance;
        if (bestaandeInstantie == null)
          {
          tsc = new Transaction(document, "plaats");
          tsc.Start();
          FamilySymbol familySymbol = null;
          // Only a symbol named exactly like the family is used; the first match ends the loop,
          // after being activated if needed.
          foreach (ElementId id in family.GetFamilySymbolIds())
            {
            FamilySymbol fs = document.GetElement(id) as FamilySymbol;
            if (fs.Name.Equals(familyNaam))
              {
              familySymbol = fs;
              if (fs.IsActive)
                {
                break;
                }
              //The new symbol might not be activated automaticly:
              fs.Activate();
              document.Regenerate();
              break;
              }
            }
          // When no symbol matches, the transaction commits empty and the command still reports
          // success.
          if (familySymbol != null)
            {
            FamilyInstance gi = document.FamilyCreate.NewFamilyInstance(new XYZ(), familySymbol, actieveSketchPane, StructuralType.NonStructural);
            Parameter pInvis = gi.get_Parameter(BuiltInParameter.GENERIC_NON_PLANAR);
            if (pInvis != null)
              {
              pInvis.Set(0);
              }
            }
          tsc.Commit();
          }
        }
      return Result.Succeeded;
      }

    /// <summary>
    /// Returns true only when a point was picked; point_in_3d stays null when the picked element is
    /// not found, the face is not planar, or the point prompt is cancelled.
    /// </summary>
    public bool SetWorkPlaneAndPickObject(UIDocument uidoc, out XYZ point_in_3d)
      {
      point_in_3d = null;
      Document doc = uidoc.Document;
      Reference r = uidoc.Selection.PickObject(ObjectType.Face,
                                                "Please select a planar face to define work plane");
      Element e = doc.GetElement(r.ElementId);
      if (e != null)
        {
        PlanarFace planarFace = e.GetGeometryObjectFromReference(r) as PlanarFace;
        GeometryElement ge = e.get_Geometry(new Options());
        Transform instanceTransform = null;
        // The last GeometryInstance found supplies a transform that maps the face normal and
        // origin before the plane is built; without one the face's own values are used.
        foreach (GeometryObject o in ge)
          {
          GeometryInstance inst = o as GeometryInstance;
          if (null != inst)
            {
            instanceTransform = inst.Transform;
            }
          }
        if (planarFace != null)
          {
          Plane plane = null;
          if (instanceTransform != null)
            {
            plane = Plane.CreateByNormalAndOrigin(instanceTransform.OfVector(planarFace.FaceNormal),
                                                  instanceTransform.OfPoint(planarFace.Origin));
            }
          else
            {
            plane = Plane.CreateByNormalAndOrigin(planarFace.FaceNormal,
                                                  planarFace.Origin);
            }
          // The sketch plane and active work plane exist only so PickPoint has a plane to pick on;
          // RollBack afterwards removes both from the document.
          Transaction trans1 = new Transaction(doc);
          trans1.Start("Temporarily set work plane to pick point in 3D");
          SketchPlane skplane = SketchPlane.Create(doc, plane);
          uidoc.ActiveView.SketchPlane = skplane;
          uidoc.ActiveView.ShowActiveWorkPlane();

          try
            {
            point_in_3d = uidoc.Selection.PickPoint(
              "Please pick a point on the plane defined by the selected face");
            }
          catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }

          trans1.RollBack();
          }
        }
      return (point_in_3d != null);
      }
    }
  }
