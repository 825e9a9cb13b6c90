/*
 * Converts DhGeometrie drawing data into Revit curves and line subcategories. MaakCurve turns
 * line, arc and ellipse segments into Revit curves, converting millimetres to feet.
 * CreateLineVanDhg gathers those curves into a CurveLoop, and GeefLine places them as detail
 * curves in a view. Subcategories are resolved through GeefLijnCategoryVlak, GeefLijnCategory and
 * the GeefMateriaalLijnCategory overload that takes a KijkwijzeType; that overload builds a name
 * from material, line type, colour, pen and scale, then reuses or creates a subcategory under a
 * built-in category. GeefTekenStijlVanLijn finds drawing styles by following model placements
 * through model definitions.
 */
namespace DhRevitDBBCommon.Annotation {
  using System;
  using System.Collections.Generic;
  using System.Drawing.Drawing2D;
  using System.Linq;

  using Autodesk.Revit.Attributes;
  using Autodesk.Revit.DB;

  using DhBasis.Definities.NBCALifecycle;
  using DhGeometrie;

  using ZenneZo;

  using SolbeDex;

  using DhRvCategory = DhRevitDBBCommon.Family.DhRvCategory;
  
  [Transaction(TransactionMode.Manual)]
  public class DhRvLines {
    #region Constanten
    /// <summary>
    /// Omzetting van Revit units (Feet) naar mm (coordinaatsysteem)
    /// </summary>
    private const double FEETFACTOR = 304.8;
    #endregion

    /// <summary>
    /// Builds a CurveLoop from the outline of LijnPlaatsing and returns, through subCategory, the
    /// line subcategory that GeefLijnCategory picks for it. Segments for which MaakCurve returns
    /// null, because they are below the minimum curve length, are left out. The loop can therefore
    /// hold fewer curves than the polyline has segments. Each appended curve gets the subcategory
    /// Id as its graphics style.
    /// </summary>
    public static CurveLoop CreateLineVanDhg(
      Document Doc,
      DhGeGeometrie Geo,
      DhGeElement LijnPlaatsing,
      int Schaal,
      Dictionary< Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen,
      BuiltInCategory builtInCat,
      ref Category subCategory) {
      DhGePolylijn outerPline = GeefPolylijnVanPlaatsing(LijnPlaatsing);
      // subCategory is assigned before the loop, so the caller receives it even when no curve is
      // created.
      subCategory = GeefLijnCategory(Doc, Geo, LijnPlaatsing, Schaal, BCBGrondstoffenEigenschappen, builtInCat);
      var stylename = subCategory.Name;

      ElementId paramId = ElementId.InvalidElementId;
      var subCats = Doc.Settings.Categories[BuiltInCategory.OST_Lines].SubCategories;

      var loop = new CurveLoop();
      for (int i = 0; i < outerPline.Count; i++) {
        // Uses the overload without a document, with the default minimum length and no previous
        // end point, so each segment is converted on its own.
        Curve crv = MaakCurve( outerPline[i]);
        if (crv == null)
          continue;
        if (outerPline.GeefZichtbaarheid(i))
          crv.SetGraphicsStyleId(subCategory.Id);
        else
          crv.SetGraphicsStyleId(subCategory.Id);
        if (crv != null)
          loop.Append(crv);
      }

      return loop;
    }

    /// <summary>
    /// Finds the drawing style for a free-drawn line definition. GeefMateriaalIdVrijTekenen
    /// supplies the display definition Id, which selects the display style definition. The
    /// placement chain below yields the display info and viewing angle used to choose a drawing
    /// style definition from it. IsMateriaal and MateriaalOverschrijven are overwritten only when
    /// the chain ends at an offset placement with an empty code; otherwise they keep the helper's
    /// values. Returns null when no drawing style definition matches.
    /// </summary>
    public static DhGeTekenStijl GeefTekenStijlVanLijn(Document Doc, DhGeGeometrie Geo, DhGeElementen Modeldef,ref bool IsMateriaal,ref bool MateriaalOverschrijven) {
      DhGeTekenStijl tekenStijl = null;
      DhGeModelPlaatsing modelPlaatsing = null;
      Guid tekenModeldefinitieId = Guid.Empty;
      Guid materiaalId = Guid.Empty;
      KijkwijzeType KijkwijzeType = KijkwijzeType.Snede;
      DhGeElement LineModelPlaatsing = null;
      DhGeometrieHelpers.GeefMateriaalIdVrijTekenen(Geo, Modeldef, ref tekenModeldefinitieId, ref materiaalId, ref KijkwijzeType, ref IsMateriaal,ref MateriaalOverschrijven,ref LineModelPlaatsing);
      DhGeAfbeeldstijlDefinitie afbeeldStijlDef = Geo.AfbeeldDefinities[tekenModeldefinitieId]
        as DhGeAfbeeldstijlDefinitie;
      string Code = string.Empty;
      DhGeAfbeeldInfo afbInfo = null;
      DhGeInvalshoek invalsHoek = null;
      // Follows the chain of model placements. A placement with a non-empty code points to another
      // model definition, and the loop goes on there. It stops at an offset placement with an
      // empty code, at a definition without an offset placement, or when a code resolves to no
      // definition.
      do {
        modelPlaatsing = null;
        // When a definition holds several model placements, the last one in enumeration order is
        // the one followed.
        foreach(DhGeElement el in Modeldef) {
          if(el is DhGeModelPlaatsing)
            modelPlaatsing = el as DhGeModelPlaatsing;
        }
        // Code starts as the current definition's own code; for other definition types it keeps
        // its previous value.
        if(Modeldef is DhGe2DVlakvormigeDefinitie || Modeldef is DhGe2DLijnvormigeDefinitie)
          Code = Modeldef is DhGe2DVlakvormigeDefinitie
                    ? ((DhGe2DVlakvormigeDefinitie)Modeldef).Code
                    : ((DhGe2DLijnvormigeDefinitie)Modeldef).Code;

        if(modelPlaatsing is DhGe2DOffsetPlaatsing) {
          if(modelPlaatsing.Code == "") {
            afbInfo = modelPlaatsing.AfbeeldInfo;
            // The viewing angle is fixed to 2D, technical taste and the before-construction state,
            // so only the placement's view mode varies between lines.
            invalsHoek = new DhGeInvalshoek(DimensieType.Dimensie2D,modelPlaatsing.AfbeeldInfo.Kijkwijze);

            invalsHoek.GebruikerSmaak = GebruikerSmaakType.Technisch;
            invalsHoek.BouwStatusInvalshoek = BouwStatusInvalshoekType.VoorDeBouw;

            // IsMateriaal is decided from the code of the definition holding the final placement,
            // read before Code is cleared on the next lines. The cleared code ends the loop.
            IsMateriaal = Materialen.DhRvDhgMatNaarRevit.IsGrondstofMateriaal(Code);
            MateriaalOverschrijven = modelPlaatsing.MateriaalOverschrijven;
            Code = modelPlaatsing.Code;
          }
          else {
            Code = modelPlaatsing.Code;
            // Moves on to the referenced definition. If the lookup gives nothing that is a
            // DhGeElementen, Modeldef becomes null and the loop stops.
            Modeldef = Geo.ModelDefinities[Code] as DhGeElementen;
          }
        }
        else
          break;
      } while(Code != "" && Modeldef != null);

      // afbInfo and invalsHoek are set only by the empty-code branch; on every other exit from the
      // loop they are passed on as null.
      DhGeTekenStijlDefinitie tekenStijlDef = afbeeldStijlDef.ZoekTekenStijlDef(afbInfo, invalsHoek);
      if(tekenStijlDef != null)
        tekenStijl = tekenStijlDef.TekenStijl;
      return tekenStijl;
    }
    /// <summary>
    /// Maakt Revit Curve vanuit DHG segment
    /// </summary>
    /// <param name="minlengte">De lengte in millimeters, -1 voor superkort</param>
    public static Curve MaakCurve(Document doelDocument, DhGeSegment segment, double minlengte = -1, double offset = 0) {
      double segLen = segment.Lengte();
      double segMaxLen = minlengte;
      // Without an explicit minimum, the threshold is GeoConv.minLengte scaled by FEETFACTOR,
      // which puts it in the same millimetre units as segLen.
      if (segMaxLen < 0)
        segMaxLen = GeoConv.minLengte * FEETFACTOR; // minimale lengte van een Revit curve
      // The 0.013 tolerance keeps segments just under the threshold. With a threshold of 5, a
      // length of 4.99 passes (4.99 + 0.013 = 5.003), while 4.98 is dropped (4.993).
      if (segLen + 0.013 < segMaxLen)
        return null;
      Curve curve = null;
      if (segment is DhGeLijnSegment) {
        DhGeLijnSegment seg = segment as DhGeLijnSegment;
        if (offset != 0) {
          DhGeRichting richting = seg.GeefStartRichting().Genormaliseerd();
          // The Z axis crossed with the segment direction gives the in-plane normal on its left.
          // For direction (1,0,0) that is (0,1,0), so a positive offset moves the line towards +Y
          // and a negative one towards −Y.
          DhGeRichting offsetRichting = DhGeRichting.ZAs().UitProduct(richting) * offset;
          // The shifted points are written back into the segment object itself, so the caller's
          // segment stays moved after this call.
          seg.BeginPunt += offsetRichting;
          seg.EindPunt += offsetRichting;
        }
        XYZ xyzBegin = SolbeDex.GeoConv.ToXYZ(seg.BeginPunt);
        XYZ xyzEind = SolbeDex.GeoConv.ToXYZ(seg.EindPunt);
        curve = RevitVersieOndersteuning.createLineBound(doelDocument, xyzBegin, xyzEind);
      }
      else if (segment is DhGeBoogSegment) {
        DhGeBoogSegment seg = segment as DhGeBoogSegment;
        XYZ xyzBegin = SolbeDex.GeoConv.ToXYZ(seg.BeginPunt);
        XYZ xyzEind = SolbeDex.GeoConv.ToXYZ(seg.EindPunt);
        XYZ xyzMiddel = SolbeDex.GeoConv.ToXYZ(seg.TussenPunt);
        curve = RevitVersieOndersteuning.createArc(doelDocument, xyzBegin, xyzEind, xyzMiddel);
      }
      else if (segment is DhGeEllipsSegment) {
        DhGeEllipsSegment seg = segment as DhGeEllipsSegment;
        XYZ xyzMiddel = SolbeDex.GeoConv.ToXYZ(seg.MiddelPunt);
        // Xradius ends up with MaxRadius and Yradius with MinRadius, both divided by FEETFACTOR.
        double majorRadius = seg.MinRadius / FEETFACTOR;
        double minorRadius = seg.MaxRadius / FEETFACTOR;
        // The ellipse axes are the first and second columns of the inverse of the base plane's
        // NaarLokaal transform, i.e. the plane's local X and Y directions in global coordinates.
        DhGePunt kolomX = seg.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
        XYZ xAs = new XYZ(kolomX.x, kolomX.y, kolomX.z);
        DhGePunt punt = seg.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
        XYZ yAs = new XYZ(punt.x, punt.y, punt.z);
        double Xradius = 0;
        double Yradius = 0;
        Xradius = minorRadius;
        Yradius = majorRadius;
        double beginParamet = GeoConv.HoekNaarParameter(seg.BeginHoek, minorRadius, majorRadius);
        double eindParamet = GeoConv.HoekNaarParameter(seg.EindHoek, minorRadius, majorRadius);
        // Negative parameters get 2π added, and begin is then moved a full turn back if it lies
        // past end, so the ellipse runs from begin up to end. For example, begin 5.5 and end 0.5
        // become −0.78 and 0.5.
        if (beginParamet < 0)
          beginParamet = Math.PI * 2 + beginParamet;
        if (eindParamet < 0)
          eindParamet = Math.PI * 2 + eindParamet;
        if (beginParamet > eindParamet)
          beginParamet = beginParamet - Math.PI * 2;
        curve = Ellipse.CreateCurve(xyzMiddel, Xradius, Yradius, xAs, yAs, beginParamet, eindParamet);
      }
      return curve;
    }
    /// <summary>
    /// Maakt Revit Curve vanuit DHG segment
    /// </summary>
    /// <param name="minlengte">De lengte in millimeters, -1 voor superkort</param>
    public static Curve MaakCurve(DhGeSegment segment,double minlengte=-1,XYZ VorigeEindPunt=null) {
      DhGeSegment huidigSegment = segment;
      double segLengte = segment.Lengte();
      if (VorigeEindPunt != null) {
        DhGePunt locBegin = GeoConv.ToDhGePunt(VorigeEindPunt);
        // The begin point is replaced on the passed segment object itself. The change persists for
        // the caller, and the length is measured again from the new begin point.
        huidigSegment.BeginPunt = locBegin;
      }
      segLengte = huidigSegment.Lengte();
      double segMaxLen = minlengte;
      // The 0.013 tolerance applies only to the default threshold. An explicit minlengte is
      // compared strictly, so a segment exactly at minlengte is kept.
      if (segMaxLen < 0) {
        segMaxLen = GeoConv.minLengte * FEETFACTOR; // minimale lengte van een Revit curve
        if (segLengte + 0.013 < segMaxLen)
          return null;
      }
      else if (segLengte < segMaxLen)
        return null;
      segment = huidigSegment;
      Curve curve = null;
      if (segment is DhGeLijnSegment) {
        DhGeLijnSegment seg = segment as DhGeLijnSegment;
        XYZ xyzBegin = new XYZ(seg.BeginPunt.x / FEETFACTOR, seg.BeginPunt.y / FEETFACTOR, seg.BeginPunt.z / FEETFACTOR);
        if (VorigeEindPunt != null)
          xyzBegin = VorigeEindPunt;
        XYZ xyzEind = new XYZ(seg.EindPunt.x / FEETFACTOR, seg.EindPunt.y / FEETFACTOR, seg.EindPunt.z / FEETFACTOR);
        bool doorgaan = false;
        try {
          // Any exception from Line.CreateBound, for instance for a degenerate line, is absorbed
          // and turns into a null result.
          curve = Line.CreateBound(xyzBegin, xyzEind);
          doorgaan = true;
        }
        catch (Exception ex) {
          string err = ex.Message;
        }
        if (!doorgaan)
          return null;
      }
      else if (segment is DhGeBoogSegment) {
        DhGeBoogSegment seg = segment as DhGeBoogSegment;
        XYZ xyzBegin = new XYZ(seg.BeginPunt.x / FEETFACTOR, seg.BeginPunt.y / FEETFACTOR, seg.BeginPunt.z / FEETFACTOR);
        if (VorigeEindPunt != null)
          xyzBegin = VorigeEindPunt;
        XYZ xyzEind = new XYZ(seg.EindPunt.x / FEETFACTOR, seg.EindPunt.y / FEETFACTOR, seg.EindPunt.z / FEETFACTOR);
        XYZ xyzMiddel = new XYZ(seg.TussenPunt.x / FEETFACTOR, seg.TussenPunt.y / FEETFACTOR, seg.TussenPunt.z / FEETFACTOR);
        // Arc.Create has no try block around it, so an exception here reaches the caller.
        curve = Arc.Create(xyzBegin, xyzEind, xyzMiddel);
      }
      else if (segment is DhGeEllipsSegment) {
        DhGeEllipsSegment seg = segment as DhGeEllipsSegment;
        // Same conversion as the ellipse branch of the other overload. Centre, radii, base plane
        // and angles come from the segment, so VorigeEindPunt plays no part here.
        XYZ xyzMiddel = GeoConv.ToXYZ(seg.MiddelPunt);
        double majorRadius = seg.MinRadius / FEETFACTOR;
        double minorRadius = seg.MaxRadius / FEETFACTOR;
        DhGePunt kolomX = seg.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[0];
        XYZ xAs = new XYZ(kolomX.x, kolomX.y, kolomX.z);
        DhGePunt punt = seg.GeefBasisVlak().NaarLokaal.Inverteer().GeefKolommen()[1];
        XYZ yAs = new XYZ(punt.x, punt.y, punt.z);
        double Xradius = 0;
        double Yradius = 0;
        Xradius = minorRadius;
        Yradius = majorRadius;
        double beginParamet = GeoConv.HoekNaarParameter(seg.BeginHoek, minorRadius, majorRadius);
        double eindParamet = GeoConv.HoekNaarParameter(seg.EindHoek, minorRadius, majorRadius);
        if (beginParamet < 0)
          beginParamet = Math.PI * 2 + beginParamet;
        if (eindParamet < 0)
          eindParamet = Math.PI * 2 + eindParamet;
        if (beginParamet > eindParamet)
          beginParamet = beginParamet - Math.PI * 2;
        curve = Ellipse.CreateCurve(xyzMiddel, Xradius, Yradius, xAs, yAs, beginParamet, eindParamet);
      }
      return curve;
    }
    /// <summary>
    /// Maakt op basis van de geometrie en de meegegeven modeldefinitie een Revit Line
    /// </summary>
    /// <param name="Doc">Revit document</param>
    /// <param name="Geo">Geometrie uit DHG file</param>
    /// <param name="ModelDef">Modeldefinitie met grafische omschrijving</param>
    /// <param name="LijnPlaatsing">Geometrie van de lijn bevat punten en tekenstijl</param>
    /// <param name="V1">Revit view waar we de lijn op zetten, bevat grenzen</param>
    /// <param name="Schaal">Schaal onder alles berekend moet worden</param>
    public static CurveElement GeefLine(Document Doc, DhGeGeometrie Geo, DhGeElementen ModelDef,
                                             DhGeElement LijnPlaatsing, View V1, int Schaal, DhGeTekenStijl tekenStijl, Dictionary<Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstofEigenschappen, BuiltInCategory BuiltInCat) {
      CurveElement revitLine = null;
      global::DhGeometrie.DhGeSchaalLijnStijl gs;
      Geo.AfbeeldDefinities.ZoekStijl(tekenStijl.LijnStijl, Schaal, out gs);
      DhGePolylijn seg1 = null;
      if (LijnPlaatsing is DhGe2DLijnvormigePlaatsing)
        seg1 = (LijnPlaatsing as DhGe2DLijnvormigePlaatsing).GlobalePolylijn;
      else if (LijnPlaatsing is DhGe1DElement)
        seg1 = ((LijnPlaatsing as DhGe1DElement)).Polylijn;
      if (seg1 != null) {
        try {
            Category category = GeefLijnCategory(Doc, Geo, LijnPlaatsing, Schaal,BCBGrondstofEigenschappen,BuiltInCat);
            CurveArray curves = new CurveArray();
            // Segments are converted independently and short ones are dropped, so gaps can appear
            // between the remaining curves.
            for (int j = 0; j < seg1.Count; j++) {
              Curve crv = MaakCurve(seg1[j],-1, null);
              if (crv != null)
                curves.Append(crv);
            }

            foreach (CurveElement curveElement in Doc.FamilyCreate.NewDetailCurveArray(V1, curves)) {
              if (revitLine == null)
                revitLine = curveElement;
              // Only the styles allowed for this element are checked; if none has the category's
              // name, the element keeps its default style.
              foreach (ElementId elementId in curveElement.GetLineStyleIds()) {
                var graphic_style = Doc.GetElement(elementId) as GraphicsStyle;
                if (graphic_style.Name == category.Name)
                  curveElement.LineStyle = graphic_style;
              }
            }
        }
        catch {
        }
      }
      return revitLine;

    }
    /// <summary>
    /// Neemt lijncategorie voor DetailCurveArray 
    /// </summary>
    public static Category GeefDetailLijnCategory(
        Document doelDocument,
        DhGeDefinities AfbeeldDefinities,
        string SnedeNaam,
        Guid elementMateriaalId,
        Guid StijlObjectId,
        int Schaal,
        Dictionary<Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstofEigenschappen) {
      var c = DashStyle.Solid;
      var lijnKleur = new Color(0, 0, 0);
      Category gracat = doelDocument.Settings.Categories[BuiltInCategory.OST_DetailComponents];

      if (elementMateriaalId != Guid.Empty && elementMateriaalId != DhGeElement.ZonderMateriaalId.Id) {
          c = DashStyle.Solid;
          var defLineType = 0;
          byte defRed = 0;
          byte defGreen = 0;
          lijnKleur = new Color((byte)defLineType, defRed, defGreen);
          var pStijlObjectId = StijlObjectId;
          DhGeTekenStijl tekenStijl;
          AfbeeldDefinities.ZoekStijl(pStijlObjectId,  out tekenStijl);
          DhGeSchaalLijnStijl  schaalLijnStijl;
          // tekenStijl is used without a check, so StijlObjectId must resolve to a drawing style.
          var pTekenStijl = tekenStijl.LijnStijl;
          AfbeeldDefinities.ZoekStijl(pTekenStijl, 2,  out schaalLijnStijl);
          if(schaalLijnStijl != null) {
            c = schaalLijnStijl.LijnType;
            lijnKleur = new Color(schaalLijnStijl.Kleur.R, schaalLijnStijl.Kleur.G, schaalLijnStijl.Kleur.B);
          }
      }
      else {
        Guid pStijlObjectId = StijlObjectId;
        DhGeTekenStijl tekenStijl;
        AfbeeldDefinities.ZoekStijl(pStijlObjectId,  out tekenStijl);
        DhGeSchaalLijnStijl schaalLijnStijl;
        var pTekenStijl = tekenStijl.LijnStijl;
        AfbeeldDefinities.ZoekStijl(pTekenStijl, 2 ,out schaalLijnStijl);
        if(schaalLijnStijl != null) {
          c = schaalLijnStijl.LijnType;
          lijnKleur = new Color(schaalLijnStijl.Kleur.R, schaalLijnStijl.Kleur.G, schaalLijnStijl.Kleur.B);
        }
      }
      //naam van de sub-category
      string pcLinestylename = "bcb_";
      // Non-solid lines are black, so their name carries no colour and all lines of one such type
      // share a subcategory.
      if (c != DashStyle.Solid)
        lijnKleur = new Color(0, 0, 0);

      // Custom takes the Solid name but, not being Solid, gets no colour suffix, giving
      // "bcb_Solid".
      switch (c) {
        case DashStyle.Custom:
          pcLinestylename += "Solid";
          break;
        case DashStyle.Dash:
          pcLinestylename += "Dash" ;
          break;
        case DashStyle.DashDot:
          pcLinestylename += "dash dot";
          break;
        case DashStyle.DashDotDot:
          pcLinestylename += "dash dot dot";
          break;
        case DashStyle.Dot:
          pcLinestylename += "dot";
          break;
        case DashStyle.Solid:
          pcLinestylename += "Solid";
          break;

      }
      // The colour components are concatenated without separators, so red 12, green 3 and blue 45
      // give "bcb_Solid rgb(12345)".
      if (c == DashStyle.Solid)
        pcLinestylename = pcLinestylename + " rgb(" + lijnKleur.Red.ToString() + lijnKleur.Green.ToString() + lijnKleur.Blue.ToString() + ")";


      Category gs = null;
      // An existing subcategory is reused as it is; its colour is set only at creation. Creating
      // one changes the document, so the caller must have a transaction open.
      if (gracat.SubCategories.Contains(pcLinestylename))
        gs = gracat.SubCategories[pcLinestylename];
      else {
        gs = doelDocument.Settings.Categories.NewSubcategory(gracat, pcLinestylename);
        if (gs != null)
          gs.LineColor = lijnKleur;
      }
      return gs;
    }
    /// <summary>
    /// Maakt of neemt een subcategory voor een lijn
    /// </summary>
    public static Category GeefLijnCategoryVlak(Document Doc, DhGeGeometrie Geo, DhGeElementen Modeldef, int Schaal, Dictionary<Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstofEigenschappen, BuiltInCategory builtinCat) {
      DhGeElement LijnElement = null;
      var RevitElementId=Guid.Empty; var  BimObjectId = Guid.Empty; KijkwijzeType KijkwijzeType = KijkwijzeType.Snede; bool IsMateriaal = true; bool MateriaalOverschrijven = true;
      var materiaalId = DhGeometrieHelpers.GeefMateriaalIdVrijTekenen(Geo, Modeldef,
        ref RevitElementId, ref BimObjectId, ref KijkwijzeType, ref IsMateriaal,  ref MateriaalOverschrijven,ref LijnElement);

      var GEOGrondstofEigenschappen =  Materialen.DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstofEigenschappen, materiaalId);

      var pIlineStyle = Geo.AfbeeldDefinities[BimObjectId];
      return GeefLijnCategory(Doc, Geo, LijnElement, Schaal,BCBGrondstofEigenschappen,builtinCat);
    }
    /// <summary>
    /// Neemt of maakt een subcategory voor een lijn afhankelijk van de attributen van de lijn.
    /// </summary>
    public static Category GeefLijnCategory(Document Doc, DhGeGeometrie Geo, DhGeElement DhElement, int Schaal, Dictionary<Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstofEigenschappen, BuiltInCategory builtinCat) {
      bool OnderdrukkenRand = false;
      var LineStijlObjectId = DhElement.StijlObjectId;
      var StijlObjectId = DhElement.StijlObjectId;
      var MateriaalObjectId = DhElement.MateriaalId.Id;
      var Kijkwijze = DhElement.AfbeeldInfo.Kijkwijze;

      var LineStijlPlaatsing = Geo.AfbeeldDefinities[LineStijlObjectId] as DhGeTekenStijl;
      string MatCode = string.Empty;
      var IsMateriaal = DhElement.IsMateriaal;
      var  MateriaalOverschrijven=DhElement.MateriaalOverschrijven;
      // Soms wordt de tekenstijl in de subdefinitie meegegeven
      if (DhElement is DhGeModelPlaatsing && ((DhGeModelPlaatsing)DhElement).Code != "") {
        MatCode = ((DhGeModelPlaatsing)DhElement).Code;
        var modelDef = Geo.ModelDefinities[MatCode] as DhGeElementen;

        DhGeElement LijnElement = null;
        MateriaalObjectId = DhGeometrieHelpers.GeefMateriaalIdVrijTekenen(Geo, modelDef, ref StijlObjectId, ref LineStijlObjectId, ref Kijkwijze,ref IsMateriaal, ref MateriaalOverschrijven,ref LijnElement);
        LineStijlPlaatsing = Geo.AfbeeldDefinities[LineStijlObjectId] as DhGeTekenStijl;
      }
      // Soms moet de rand worden onderdrukt
      if (DhElement is DhGe2DOffsetPlaatsing)
        OnderdrukkenRand = (((DhGe2DOffsetPlaatsing)DhElement).OnderdrukRand);
      return GeefMateriaalLijnCategory(Doc, Geo, Kijkwijze, Schaal, LineStijlPlaatsing, Materialen.DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstofEigenschappen,MateriaalObjectId),
        builtinCat, IsMateriaal, MateriaalOverschrijven, OnderdrukkenRand);
    }

    /// <summary>
    /// Neemt of maakt een subcategory voor een lijn afhankelijk van de attributen van de lijn.
    /// </summary>
    public static Category GeefMateriaalLijnCategory(Document Doc, DhGeGeometrie Geo, DhGeElementen Modeldef, int Schaal, Dictionary<Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstofEigenschappen, BuiltInCategory BuiltinCat) {
      var OnderdrukkenRand = false;
      bool IsMateriaal = true;
      bool MateriaalOverschrijven = true;
      var dhGeTekenStijl = GeefTekenStijlVanLijn(Doc, Geo, Modeldef, ref IsMateriaal, ref MateriaalOverschrijven);

      Guid elementId = Guid.Empty; Guid BimObjectId = Guid.Empty; KijkwijzeType KijkwijzeType = KijkwijzeType.Snede; DhGeElement LijnElement = null;

      var MateriaalObjectId= DhGeometrieHelpers.GeefMateriaalIdVrijTekenen(Geo, Modeldef,
                                                                           ref elementId,ref BimObjectId, ref KijkwijzeType,
                                                                               ref IsMateriaal,ref MateriaalOverschrijven,
                                                                               ref LijnElement);

      if (LijnElement is DhGe2DOffsetPlaatsing) OnderdrukkenRand = (((DhGe2DOffsetPlaatsing)LijnElement).OnderdrukRand);
        return GeefMateriaalLijnCategory(Doc, Geo, KijkwijzeType, Schaal
          ,dhGeTekenStijl, Materialen.DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstofEigenschappen, MateriaalObjectId), BuiltinCat,
          IsMateriaal, MateriaalOverschrijven,
          OnderdrukkenRand);

    }

    /// <summary>
    /// Produces the subcategory under BuiltinCat for one line. Line type and colour come from the
    /// first entry of the line style, or default to solid black when it is empty. The pen number
    /// comes from the material class, scale and view mode; these values and the line weight type
    /// form the subcategory name. A subcategory with that name is reused untouched; otherwise a new
    /// one is created and given colour, weight and pattern. GrondstofEigenschappen and
    /// dhGeTekenStijl are used without null checks.
    /// </summary>
    public static Category GeefMateriaalLijnCategory(Document Doc, DhGeGeometrie Geo, KijkwijzeType kijkwijze, int GekozenSchaalIndex, DhGeTekenStijl dhGeTekenStijl, Materialen.DhRvGrondstofEigenschappen GrondstofEigenschappen, BuiltInCategory BuiltinCat, bool IsMateriaal, bool MateriaalOverschrijven, bool OnderdrukRand) {
      var dhGeLijnStijl = dhGeTekenStijl.LijnStijl;
      var dhGeSchaalLijnStijlList = new List<DhGeSchaalLijnStijl>();
      for (int i = 0; i < dhGeLijnStijl.Count; i++) {
        if (dhGeLijnStijl[i].SchaalSet[GekozenSchaalIndex])
          dhGeSchaalLijnStijlList.Add(dhGeLijnStijl[i]);
      }

      var LinetypeEnum = DashStyle.Solid;
      var linecolor = new Color(0, 0, 0);
      if (dhGeLijnStijl.Count > 0) {
        LinetypeEnum = dhGeLijnStijl[0].LijnType;
        linecolor = new Color(dhGeLijnStijl[0].Kleur.R, dhGeLijnStijl[0].Kleur.G, dhGeLijnStijl[0].Kleur.B);
        Category graCat = Doc.Settings.Categories[BuiltinCat];
      }

      int gefilterdPenNummer = DhRvCategory.PennummerAanzicht;
      Materialen.DhRvPenAanMateriaal.Kijkwijze pal;
      if (kijkwijze == KijkwijzeType.Aanzicht) {
        pal = Materialen.DhRvPenAanMateriaal.Kijkwijze.Aanzicht;
      }
      else {
        pal = Materialen.DhRvPenAanMateriaal.Kijkwijze.Snede;
        gefilterdPenNummer = DhRvCategory.PennummerSnede;
      }

      // GekozenSchaalIndex is an index into the scale set; the scale it maps to is truncated to an
      // integer for the pen lookup.
      double schaal = DhGeSchaalSet.GeefSchaal(GekozenSchaalIndex);

      // gefilterdPenNummer is an out argument here, so the final pen number is the one this call
      // supplies.
      Materialen.DhRvPenAanMateriaal.GeefPenNummerBijHoofdMateriaalEnSchaal(GrondstofEigenschappen.RevitMaterialClass,
                                                                            (int) schaal, pal, out gefilterdPenNummer);

      var lineDikte = GeefGraphicsStyleTypeBijKijkwijze(kijkwijze);


      var subcategoryNaam = DhRvLinesNaamgeving.GeefSubCategoryNaam(BuiltinCat, IsMateriaal, MateriaalOverschrijven,
                                                                    GrondstofEigenschappen, lineDikte, LinetypeEnum,
                                                                    linecolor, gefilterdPenNummer, GekozenSchaalIndex);
      Category category = null;

      Category g = Doc.Settings.Categories[BuiltinCat];

      // A suppressed border overrides the computed name, so every such line shares the single
      // "Onzichtbaar" subcategory whatever its colour or pen.
      if(OnderdrukRand) subcategoryNaam = "Onzichtbaar";

      if(g.SubCategories.Contains(subcategoryNaam)) category = g.SubCategories[subcategoryNaam];
      else {
        Autodesk.Revit.DB.Transaction trans = null;
        // A transaction is opened only when the document is not already modifiable, and committed
        // only if it was opened here. Callers working inside their own transaction keep control of
        // it.
        if(!Doc.IsModifiable) {
          trans = new Autodesk.Revit.DB.Transaction(Doc, "Lijn category aanmaken");
          trans.Start();
        }
        category = Doc.Settings.Categories.NewSubcategory(g, subcategoryNaam);
        if(category != null) {
          category.LineColor = linecolor;

            try {
              // For a model category a Cut weight type is switched to Projection, and the pattern
              // further down uses the same, possibly switched, type. A failing SetLineWeight is
              // ignored and leaves the default weight.
              if (g.CategoryType == CategoryType.Model && lineDikte == GraphicsStyleType.Cut)
                lineDikte = GraphicsStyleType.Projection;
              category.SetLineWeight(gefilterdPenNummer, lineDikte);
            }
            catch (Exception ex) {
              ex.ToString();
            }

          if(LinetypeEnum != DashStyle.Solid) {
            var collector = new FilteredElementCollector(Doc).OfClass(typeof(LinePatternElement));
            var LinePatName = string.Empty;
            // Patterns are looked up by name among the document's line pattern elements.
            // DashDotDot uses the "Dash dot" pattern as well, Custom gets none, and a name with no
            // matching element leaves the line solid.
            switch(LinetypeEnum) {
              case DashStyle.Dash:
                LinePatName = "Dash";
                break;
              case DashStyle.Dot:
                LinePatName = "Dot";
                break;
              case DashStyle.DashDot:
                LinePatName = "Dash dot";
                break;
              case DashStyle.DashDotDot:
                LinePatName = "Dash dot";
                break;
              case DashStyle.Custom:
                LinePatName = string.Empty;
                break;
            }

            if(LinePatName != "") {
              LinePatternElement linePatEl = collector.Cast<LinePatternElement>()
                                                  .FirstOrDefault(linePattern => linePattern.Name == LinePatName);
              if(linePatEl != null)
                category.SetLinePatternId(linePatEl.Id, lineDikte);
            }
          }
        }

        if(trans != null) {
          trans.Commit();
          trans = null;
        }
      }

      return category;

    }

    /// <summary>
    /// default(KijkwijzeType) is the enum's zero value, which maps to Cut. Every other value,
    /// Aanzicht included when it is not zero, maps to Projection.
    /// </summary>
    public static GraphicsStyleType GeefGraphicsStyleTypeBijKijkwijze(KijkwijzeType kijkwijze) {
      GraphicsStyleType lineDikte;
      switch (kijkwijze) {
        case default(KijkwijzeType):
          lineDikte = GraphicsStyleType.Cut;
          break;
        case KijkwijzeType.Aanzicht:
          lineDikte = GraphicsStyleType.Projection;
          break;
        default:
          lineDikte = GraphicsStyleType.Projection;
          break;
      }

      return lineDikte;
    }

    /// <summary>
    /// Returns the outline to draw for a placement. A linear placement or 1D element gives its
    /// global polyline, and a surface placement gives its outer boundary. A 2D element gives its
    /// surface's outer boundary, transformed from the base plane to global coordinates. Other types
    /// give null; checks run in order, so an element matching several types takes the first branch.
    /// </summary>
    private static DhGePolylijn GeefPolylijnVanPlaatsing(DhGeElement LijnPlaatsing) {
      DhGePolylijn outerPline = null;
      if (LijnPlaatsing is DhGe2DLijnvormigePlaatsing)
        outerPline = (LijnPlaatsing as DhGe2DLijnvormigePlaatsing).GlobalePolylijn;
      else if (LijnPlaatsing is DhGe1DElement)
        outerPline = ((LijnPlaatsing as DhGe1DElement)).Polylijn;
      else if (LijnPlaatsing is DhGe2DVlakvormigePlaatsing) {
        outerPline = (LijnPlaatsing as DhGe2DVlakvormigePlaatsing).GlobaalOppervlak.Buitenkant;
      }
      else if (LijnPlaatsing is DhGe2DElement) {
        DhGeOppervlak opp = (LijnPlaatsing as DhGe2DElement).Oppervlak;
        outerPline = opp.BasisVlak.TransformeerNaarGlobaal(opp.Buitenkant);
      }

      return outerPline;
    }

    /// <summary>
    /// Gives the curve element LijnId the graphics style whose name equals SubCategory's name, if
    /// that style is among those allowed for the element. Non-curve elements and unmatched names
    /// leave the element unchanged.
    /// </summary>
    public static void ZetLineStyle(Document Doc, ElementId LijnId, Category SubCategory) {
      var linesubcatnaam = SubCategory.Name;
      Autodesk.Revit.DB.Element LijnRevit = Doc.GetElement(LijnId);
      if (LijnRevit is CurveElement) {
        foreach (ElementId elId in (LijnRevit as CurveElement).GetLineStyleIds()) {
          var grs = Doc.GetElement(elId) as GraphicsStyle;
          if (grs.Name == linesubcatnaam) {
            try {
              Autodesk.Revit.DB.Transaction Trans = new Transaction(Doc,"Zet line style");
              bool hadTransaction = false;
              // If Start fails, for example because a transaction is already open, the style is
              // still set but nothing is committed here. Any failure while setting the style is
              // silently dropped.
              try {
                Trans.Start();
                hadTransaction = true;
              }
              catch { }
              (LijnRevit as CurveElement).LineStyle = grs;
              if (hadTransaction) {
                Trans.Commit();
              }
            }
            catch (Exception) {
            }
          }
        }
      }

    }
  }
}
