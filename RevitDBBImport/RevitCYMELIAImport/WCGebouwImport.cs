/*
 * These methods pick elements out of the converted model mGeom.Model3D by type, code or layer name
 * and pass each batch to placement helpers that create dimensions, rooms, areas, window frames,
 * WUID objects or family instances in mProjDoc. Handled elements are added to mGedaan, and
 * VerwerkOverigeObjecten uses that list to skip elements placed earlier, so the other passes need
 * to run before it. Exceptions are caught per batch or per element: some go to ErrorLog under a
 * heading written once per method, and the rest are discarded. The status text is set before each
 * placement.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Element=Autodesk.Revit.DB.Element;

namespace RevitDBBImport
{
  /// Deze klasse gebruikt de data die hem is aangeboden om de modelbouw in 
  /// Revit in te zetten.
  public partial class WCGebouwImport : IExternalCommand
  {
    /// <summary>
    /// Turns each dimension element into a chain of Revit dimensions in the view that
    /// ZoekDeBesteView picks from the element's base plane. Any exception ends the whole pass and
    /// is discarded, and in that case none of the dimensions is added to mGedaan.
    /// </summary>
    private void VerwerkMaten()
    {
      ZenneZo.Utils.SetStatusText("Verwerk Maten: ");
      DhGe3DModel geconverteerdeMaten = new DhGe3DModel() { Parent = mGeom };
      geconverteerdeMaten.AddRange(mGeom.Model3D.Where(ele => ele is DhGeMaatElement));
      // afbeeldModel is used only for the status text below, and the loop places the elements of
      // geconverteerdeMaten.
      DhGe3DModel afbeeldModel = DhGe3DModelBewerkingen.GeefAfbeeldModel(geconverteerdeMaten, true, true, true) as DhGe3DModel;
      try
      {
        ZenneZo.Utils.SetStatusText("Plaats Maten: " + afbeeldModel.TypeNaam);
        FilteredElementCollector fec = new FilteredElementCollector(mProjDoc);
        fec.OfClass(typeof(DimensionType));
        DimensionType dimType = null;
        // The first dimension type named "Linear Dimension Style" is used. If there is none,
        // dimType stays null and is passed to NewDimension that way.
        foreach (Element e in fec)
        {
          if (e.Name == "Linear Dimension Style")
          {
            dimType = e as DimensionType;
            break;
          }
        }

        // The views are collected once and shared by every dimension, so the document is not
        // queried again for each element.
        List<Element> views = ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(Autodesk.Revit.DB.View));

        foreach (DhGeMaatElement maat in geconverteerdeMaten)
        {
          DhGeLaag laag = maat.Laag;
          DhGeTekstStijl tekstStijl = maat.TekstStijl;
          DhGeLijnStijl maatlijnStijl = maat.MaatlijnStijl;
          int punten = maat.Count;
          DhGePunt pStart = maat.GeefStartPunt();
          bool heeftRepInfo = maat.HeeftRepetitieInfo;
          DhGeHoogteInfo hoogteInfo = maat.HoogteInfo;
          DhGeBasisVlakPlat povlak = maat.BasisVlak;
          XYZ orig = DHGToRevit.NaarXYZ(povlak.Oorsprong);
          XYZ normal = new XYZ(povlak.Normaal.x, povlak.Normaal.y, povlak.Normaal.z);

          Autodesk.Revit.DB.View xx = ZoekDeBesteView(views, orig, normal);
          // With N points this gives N-1 segments, because pStart moves to the end of each
          // segment. For example, 3 points give segments 0–1 and 1–2, and a single point gives
          // none.
          for (int n = 1; n < maat.Count; n++)
          {
            DhGePunt p2 = maat.GeefPunt(n);
            Line l = Line.CreateBound(DHGToRevit.NaarXYZ(pStart),
                                      DHGToRevit.NaarXYZ(p2));
            if (null != l)
            {
              Plane geomPlane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, 0));
              SketchPlane skplane6 = Autodesk.Revit.DB.SketchPlane.Create(mProjDoc, geomPlane);
              // A detail curve is drawn along the segment so that its two end point references can
              // anchor the dimension.
              DetailCurve detaill = mProjDoc.Create.NewDetailCurve(xx, l);
              ReferenceArray rArr = new ReferenceArray();
              rArr.Append(detaill.GeometryCurve.GetEndPointReference(0));
              rArr.Append(detaill.GeometryCurve.GetEndPointReference(1));
              Dimension dim = mProjDoc.Create.NewDimension(xx, l, rArr, dimType);
            }
            pStart = p2;
          }
        }
        // Reached only when every segment of every dimension was placed without an exception.
        mGedaan.AddRange(geconverteerdeMaten);
      }
      catch (Exception exc)
      {
        string s = exc.ToString();
      }
    }
    /// <summary>
    /// Turns each 2D surface placement whose code contains "9--B" into either an area or a room.
    /// Exceptions are not caught here, so one failure stops the pass.
    /// </summary>
    private void VerwerkRoomsEnAreas()
    {
      ZenneZo.Utils.SetStatusText("Plaats ruimtes: ");
      List<DhGeElement> ca = mGeom.Model3D.Where(ele => ele is DhGe2DVlakvormigePlaatsing
        && (ele as DhGe2DVlakvormigePlaatsing).Code.Contains("9--B")).ToList();
      foreach (DhGeElement element in ca)
      {
        if (element is DhGe2DVlakvormigePlaatsing plaatsing)
        {
          string roomArea = string.Empty;
          string naam = string.Empty;
          bool isOppervlak = false;
          // Only the codes "9--BL--5" and "9--BG--5" become areas, and every other matching code
          // becomes a room.
          switch (plaatsing.Code)
          {
            case "9--BL--5":
              roomArea = GEBRUIKSOPPERVLAKTE;
              naam = plaatsing.TekstWaardes["$1"];
              isOppervlak = true;
              break;
            case "9--BG--5":
              isOppervlak = true;
              break;
          }
          // For "9--BG--5" both values are still empty after the switch, so the area gets
          // VERBLIJFSGEBIED and text value $2. For "9--BL--5" the name falls back to $2 only when
          // $1 is blank.
          if (isOppervlak)
          {
            if (string.IsNullOrWhiteSpace(roomArea))
              roomArea = VERBLIJFSGEBIED;
            if (string.IsNullOrWhiteSpace(naam))
              naam = plaatsing.TekstWaardes["$2"];
            ZenneZo.Utils.SetStatusText("Plaats oppervlak: " + naam);
            PlaatsArea(roomArea, plaatsing, naam);
            mGedaan.Add(plaatsing);
          }
          else
          {
            // When TekstWaardes is null the room is placed with an empty name.
            if (plaatsing.TekstWaardes != null)
            {
              naam = plaatsing.TekstWaardes["$3"];
              ZenneZo.Utils.SetStatusText("Plaats ruimte: " + naam);
            }
            PlaatsRoom(plaatsing, naam);
            mGedaan.Add(plaatsing);
          }
        }
      }
    }
    /// <summary>
    /// Places window frames in two ways. Placements whose 2D fixed-shape definition contains a
    /// surface on a layer with "30" or "31" are placed one at a time with their own transform. 2D
    /// surface placements on such layers that have other non-3D definitions are grouped by their
    /// RevitGroepering text value and placed after the loop.
    /// </summary>
    private void VerwerkKozijnen()
    {
      // Makes sure the "*** Kozijnen ***" heading is logged only before the first single-placement
      // failure. Group failures below do not write it.
      bool eersteError = false;
      Dictionary<string, DhGe3DModel> kozijnModelGroepen = new Dictionary<string, DhGe3DModel>();
      foreach (DhGeElement ele in mGeom.Model3D)
      {
        if (ele is DhGeModelPlaatsing)
        {
          DhGeModelPlaatsing plaatsing = ele as DhGeModelPlaatsing;
          IDhGeModelDefinitie def = mGeom.ModelDefinities[plaatsing.Code];
          if (def is DhGe2DVormvasteDefinitie)
          {
            string omschrijving = (def as DhGe2DVormvasteDefinitie).GeefInfo("Omschrijving");
            // This is a substring test, so a layer named for example "130" or "31.1" also counts
            // as a frame layer.
            bool containsKozijnLayers = def.Elementen.Any(el => el is DhGe2DVlakvormigePlaatsing && (el.Laag.Naam.Contains("30") || el.Laag.Naam.Contains("31")));
            if (containsKozijnLayers)
            {
              DhGe3DModel model = new DhGe3DModel() { Parent = mGeom };
              model.Add(plaatsing);
              if (model.Count > 0)
              {
                try
                {
                  // The placement's location transform is combined with its transform to global
                  // coordinates, so the frame is placed in global position.
                  DhGeTransformatie transform = plaatsing.GeefLokatieTransformatie() * plaatsing.NaarGlobaal;
                  ZenneZo.Utils.SetStatusText("Plaats kozijn: " + model.TypeNaam);
                  PlaatsKozijn(model, transform);
                  mGedaan.Add(plaatsing);
                }
                catch (Exception exc)
                {
                  if (!eersteError)
                  {
                    ErrorLog.Add("*** Kozijnen ***");
                    eersteError = true;
                  }
                  ErrorLog.Add(string.Format("{0} (WUID: {1})", "Kan kozijn niet maken ", model.TypeNaam));
                  string s = exc.ToString();
                  ErrorLog.Add(s);
                }
              }
            }
          }
          else if (!(def is DhGe3DVormvasteDefinitie))
          {
            if (plaatsing is DhGe2DVlakvormigePlaatsing)
            {
              // A placement without a group name, or with a null TekstWaardes, is neither placed
              // nor added to mGedaan here.
              if (plaatsing.Laag.Naam.Contains("30") || plaatsing.Laag.Naam.Contains("31"))
              {
                if (plaatsing.TekstWaardes != null)
                {
                  string groep = plaatsing.TekstWaardes["RevitGroepering"];
                  if (!string.IsNullOrWhiteSpace(groep))
                  {
                    // The first placement seen for a group name creates that group's model, so
                    // First() below returns the earliest placement of the group.
                    if (!kozijnModelGroepen.ContainsKey(groep))
                    {
                      kozijnModelGroepen.Add(groep, new DhGe3DModel() { Parent = mGeom });
                    }
                    kozijnModelGroepen[groep].Add(plaatsing);
                  }
                }
              }
            }
          }
        }
      }
      // This runs once after the outer loop, so each group is placed once, using the transform
      // of its first placement. Grouped elements are never added to mGedaan here.
      if (kozijnModelGroepen.Count > 0)
      {
        foreach (DhGe3DModel model in kozijnModelGroepen.Values)
        {
          try
          {
            DhGeModelPlaatsing eerste = model.OfType<DhGeModelPlaatsing>().First();
            DhGeTransformatie transform = eerste.GeefLokatieTransformatie() * eerste.NaarGlobaal;
            ZenneZo.Utils.SetStatusText("Plaats kozijn: " + model.TypeNaam);
            PlaatsKozijn(model, transform);
          }
          catch (Exception exc)
          {
            ErrorLog.Add(string.Format("{0} (WUID: {1})", "Kan kozijnmodelGroepen niet maken ", model.TypeNaam));
            string s = exc.ToString();
            ErrorLog.Add(s);
          }
        }
      }
    }

    /// <summary>
    /// Places a WUID object in SubCategory for each 3D fixed-shape placement that is shown in 3D.
    /// Placements not shown in 3D are still added to mGedaan. A failure logs the placement's
    /// ObjectId.Id and the loop continues with the next placement.
    /// </summary>
    private void VerwerkGeneriekeObjectenMetWUID(string SubCategory)
    {
      bool eersteError = false;
      List<DhGeElement> vpl = mGeom.Model3D.Where(ele => ele is DhGe3DVormvastePlaatsing).ToList();
      foreach (DhGeElement plaatsing in vpl)
      {
        try
        {
          ZenneZo.Utils.SetStatusText("Plaats wuid object: " + plaatsing.TypeNaam);

          if (plaatsing.AfbeeldenIn3D)
          {
            PlaatsWuidObject(SubCategory, plaatsing as DhGe3DVormvastePlaatsing);
          }
          mGedaan.Add(plaatsing);
        }
        catch (Exception exc)
        {
          if (!eersteError)
          {
            ErrorLog.Add("*** Generieke Objecten Met WUID ***");
            eersteError = true;
          }
          ErrorLog.Add(string.Format("{0} (WUID: {1})", "Kan GeneriekeObjectenMetWUID niet maken ", plaatsing.ObjectId.Id));
          string s = exc.ToString();
          ErrorLog.Add(s);
        }
        j++;
      }
    }
    /// <summary>
    /// Places four fixed batches as family instances, each with a new default transformation and a
    /// zero offset: dormers on layers containing "37", kitchen parts on "73.S", roof finish on
    /// "47", and letterbox placements with code "BRIEFKST". It then places the model placements
    /// that are still left, one at a time. Only the dormer batch logs its errors.
    /// </summary>
    private void VerwerkOverigeObjecten()
    {
      bool eersteError = false;
      //dakkapellen
      DhGe3DModel DakkapelModel = new DhGe3DModel() { Parent = mGeom };
      DakkapelModel.AddRange(mGeom.Model3D.Where(ele => ele is DhGe2DVlakvormigePlaatsing && ele.Laag.Naam.Contains("37")));
      DhGe3DModel afbeeldModel = DhGe3DModelBewerkingen.GeefAfbeeldModel(DakkapelModel, true, true, false) as DhGe3DModel;
      try
      {
        ZenneZo.Utils.SetStatusText("Plaats dakkapel: " + afbeeldModel.TypeNaam);
        PlaatsFamilyInstance(afbeeldModel, new DhGeTransformatie(), new XYZ(), 37, "", false, "");
        // The batch is added only after a successful placement. If it fails, any of its elements
        // that are model placements can be placed again one by one by the final loop.
        mGedaan.AddRange(DakkapelModel);
      }
      catch (Exception exc)
      {
        if (!eersteError)
        {
          ErrorLog.Add("*** Overige Objecten ***");
          eersteError = true;
        }
        ErrorLog.Add(string.Format("{0} (WUID: {1})", "Kan Overig Object niet maken ", afbeeldModel.TypeNaam));
        string s = exc.ToString();
        ErrorLog.Add(s);
      }

      //keuken
      DhGe3DModel KeukenModel = new DhGe3DModel() { Parent = mGeom };
      // There is no type check here, so every element on a layer whose name contains "73.S" is
      // included, not only placements.
      KeukenModel.AddRange(mGeom.Model3D.Where(ele => ele.Laag.Naam.Contains("73.S")));
      DhGe3DModel afbeeldModel2 = DhGe3DModelBewerkingen.GeefAfbeeldModel(KeukenModel, true, true, false) as DhGe3DModel;
      try
      {

        ZenneZo.Utils.SetStatusText("Plaats keuken: " + afbeeldModel2.TypeNaam);
        PlaatsFamilyInstance(afbeeldModel2, new DhGeTransformatie(), new XYZ(), 73, "", false, "");
        mGedaan.AddRange(KeukenModel);
      }
      catch (Exception exc)
      {
        string s = exc.ToString();
      }

      //kap
      DhGe3DModel KapModel = new DhGe3DModel() { Parent = mGeom };
      KapModel.AddRange(mGeom.Model3D.Where(ele => ele.Laag.Naam.Contains("47")));
      DhGe3DModel afbeeldModel3 = DhGe3DModelBewerkingen.GeefAfbeeldModel(KapModel, true, true, false) as DhGe3DModel;
      try
      {
        ZenneZo.Utils.SetStatusText("Plaats dakafwerking: " + afbeeldModel3.TypeNaam);
        PlaatsFamilyInstance(afbeeldModel3, new DhGeTransformatie(), new XYZ(), 47, "", false, "");
        mGedaan.AddRange(KapModel);
      }
      catch (Exception exc)
      {
        string s = exc.ToString();
      }


      //brievenkast op kapdak
      DhGe3DModel BvKapModel = new DhGe3DModel() { Parent = mGeom };
      BvKapModel.AddRange(mGeom.Model3D.Where(ele => ele is DhGeModelPlaatsing && (ele as DhGeModelPlaatsing).Code.Contains("BRIEFKST")));
      DhGe3DModel afbeeldModel4 = DhGe3DModelBewerkingen.GeefAfbeeldModel(BvKapModel, true, true, false) as DhGe3DModel;
      try
      {

        ZenneZo.Utils.SetStatusText("Plaats dakafwerking: " + afbeeldModel4.TypeNaam);
        PlaatsFamilyInstance(afbeeldModel4, new DhGeTransformatie(), new XYZ(), 47, "", false, "");
        mGedaan.AddRange(BvKapModel);
      }
      catch (Exception exc)
      {
        string s = exc.ToString();
      }

      // Final sweep over all model placements. Placements on layers containing "NLSfb Y", "C",
      // "D", "E" or "01" are marked done without being placed, and the rest that are not yet in
      // mGedaan are placed one at a time.
      foreach (DhGeElement ele in mGeom.Model3D.Where(ele => ele is DhGeModelPlaatsing))
      {
        string s = ele.Laag.Naam;
        GeefNlsfb(ele);
        if (s.Contains("NLSfb Y") || s.Contains("NLSfb C") || s.Contains("NLSfb D") || s.Contains("NLSfb E") || s.Contains("NLSfb 01"))
        {
          mGedaan.Add(ele);
        }
        else
        {
          if (!mGedaan.Contains(ele))
          {
            DhGe3DModel okm = new DhGe3DModel() { Parent = mGeom };
            okm.Add(ele);

            DhGe3DModel afbeeldModel5 = DhGe3DModelBewerkingen.GeefAfbeeldModel(okm, true, true, false) as DhGe3DModel;
            try
            {
              // When the rendered model is empty nothing is placed, but the element is still added
              // to mGedaan. For example, a placement on "NLSfb 21" that renders to nothing is
              // marked done without being placed.
              if (afbeeldModel5.Count != 0)
              {
                ZenneZo.Utils.SetStatusText("Losse restjes op laag: " + s);
                PlaatsFamilyInstance(afbeeldModel5, new DhGeTransformatie(), new XYZ(), 0, "", false, "");
              }
              mGedaan.AddRange(okm);
            }
            catch (Exception exc)
            {
              string r = exc.ToString();
            }
          }
        }
      }
    }
  }
}
