/*
 * Converts one imported building element into Revit geometry inside the partial WCGebouwImport
 * command, using the shared fields mGeom, mProjDoc, mKozijnWallData and wandGaten. Line-shaped
 * placements become one or more straight walls. Flat 2D elements and surface placements become one
 * wall per material layer, either from a baseline or from the outline profile, and their holes are
 * stored in mKozijnWallData. Massive elements go to PlaatsFamilyInstance, and parametric
 * placements with a height are only queued in wandGaten. Each branch gets its level and base
 * offset from GeefLevel and its wall type from GeefWalltype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using ZenneZo;
using DhRevitCommonUI;
using DhGeometrie;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Annotation;
using R22 = Autodesk.Revit.DB;
using DB = Autodesk.Revit.DB;
using System.Windows;
using DhGeometrieBewerkingen;

namespace RevitDBBImport
{
  public partial class WCGebouwImport : IExternalCommand
  {

    /// <summary>
    /// Returns true when the last wall variable is set, when a branch marks success, when a line
    /// placement is skipped or too short, or when any exception occurs. Returns false only in the
    /// surface branch, when the shape is too small or its baseline is too short. A false result
    /// therefore means nothing was placed because of size.
    /// </summary>
    private bool PlaatsWand (DhGeElement muurElement)
    {
      // Fallback result, used only when dbWall is still null at the end.
      bool plaatsingGelukt = false;
      // Holds the most recently created wall, and each branch overwrites it. A non-null value at
      // the end makes the method return true.
      DB.Wall dbWall = null;
      var wandDikte = 0.0;

      //uit nlsfb de categorie bepalen
      var nlsfb = GeefNlsfb(muurElement);
      // Every exception inside this block ends up in the catch and returns true, so a failed
      // element is reported the same way as a placed one.
      try
      {
        //bekijk elementsoort
        if (muurElement is DhGe2DLijnvormigePlaatsing)
        {
          DhGe2DLijnvormigePlaatsing muur = muurElement as DhGe2DLijnvormigePlaatsing;
          // The height is converted with ZenneZo.Utils.MToF before the 0.001 check. Elements below
          // that return true without creating a wall.
          if (ZenneZo.Utils.MToF(muur.HoogteInfo.ElementHoogte) < 0.001)
            return true; //solmortel in hierarchievorm

          // The wall definition is looked up by muur.Code, and its first offset placement is
          // taken. If there is none, First throws, and the catch returns true.
          var wandDikteDefinitie = (mGeom.ModelDefinities[muur.Code] as DhGe2DLijnvormigeDefinitie).AsQueryable().First(ele => ele is DhGe2DOffsetPlaatsing) as DhGe2DOffsetPlaatsing;
          var voor = wandDikteDefinitie.VanOffset;
          var na = wandDikteDefinitie.TotOffset;
          var plaatsingsAfstand = 0.0;

          // The centre line lies halfway between the two offsets. Example: VanOffset -0.1 and
          // TotOffset 0.2 give 0.05, and a mirrored placement gives -0.05. wandDikte then becomes
          // 0.1 + 0.2 = 0.3.
          plaatsingsAfstand = (voor + na) * 0.5;

          if (muur.PlaatsingIsGespiegeld)
            plaatsingsAfstand *= -1;

          //wand type bepalen
          wandDikte = Math.Abs(voor) + Math.Abs(na);
          DhGeAfbeeldStempel3D bovenStempel = null;
          // One wall type is chosen for every wall of this placement, from the material, the total
          // thickness and the style.
          var wType = GeefWalltype(GeefNlsfb(muurElement), muurElement.MateriaalId.Id.ToString(), wandDikte, muurElement.StijlDefObjectId, bovenStempel);

          // GeefLevel fills this as an out value, and it is later written as the wall's base
          // offset.
          var prevHoogte = 0.0;
          // When the normal is the Z axis, the polyline lies flat, and every segment becomes its
          // own wall at the centre-line offset.
          if (muur.Normaal.Equals(DhGeRichting.ZAs()))
          {

            foreach (DhGeSegment segment in muur.GlobalePolylijn.Segmenten)
            {
              // The level is chosen from each segment's start height, so segments at different
              // heights can land on different levels.
              var level = GeefLevel(segment.BeginPunt.z, out prevHoogte);
              var curve = DhRvLines.MaakCurve(mProjDoc, segment, -1.0, plaatsingsAfstand);
              // A null curve or one of 0.7 or shorter ends the whole method with true, and any
              // later segments are not placed.
              if (curve != null && curve.Length > 0.7)
              {
                dbWall = DB.Wall.Create(mProjDoc, curve, level.Id, true);
              }
              else
                return true;
              // Each created wall gets the type, base offset and nlsfb settings here, since dbWall
              // is overwritten per segment.
              dbWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(ZenneZo.Utils.MToF(muur.HoogteInfo.ElementHoogte));
              // Code 22 turns room bounding off for the wall.
              if (22 == nlsfb)//grafisch/topografisch
                dbWall.get_Parameter(DB.BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(0);
              // Code 28 blocks joins at both wall ends.
              if (28 == nlsfb) //PSE
              {
                DB.WallUtils.DisallowWallJoinAtEnd(dbWall, 0);
                DB.WallUtils.DisallowWallJoinAtEnd(dbWall, 1);
              }
              dbWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(ZenneZo.Utils.MToF(prevHoogte));
              // The type is assigned after creation, because this Wall.Create overload takes no
              // type.
              dbWall.WallType = wType;
            }
          }
          else //factor voor het bepalen van normaalrichting
          {
            //bepaal de laagste z-waarde.
            var lz = muur.GlobalePolylijn.PolylijnPunten.Min(p => p.z);
            //bepaal of bij dit punt de polylijn begint, bij negatieve hoogte andersom
            var basisPunt = muur.GlobalePolylijn.PolylijnPunten.Where(p => p.z == lz).First();
            //verplaats dit punt met de hoogte relatief tot de basislijn
            basisPunt += (DhGePunt)muur.Normaal * muur.HoogteInfo.ReferentieHoogte;
            //bepaal het eindPunt
            var eindPunt = basisPunt + (DhGePunt)muur.Normaal * muur.HoogteInfo.ElementHoogte;
            // For any other normal, the polyline is treated as standing. The wall runs from the
            // lowest polyline point, raised by ReferentieHoogte, for ElementHoogte along the
            // normal, and the level comes from that lowest z.
            var level = GeefLevel(lz, out prevHoogte);

            var richtingsFactor = -1.0;
            var curve = DhRvLines.MaakCurve(mProjDoc, new DhGeLijnSegment(basisPunt, eindPunt), richtingsFactor, 0);

            if (curve != null && curve.Length > 0.7)
            {
              dbWall = DB.Wall.Create(mProjDoc, curve, level.Id, true);
              // The polyline length becomes the wall height, so the polyline and the normal swap
              // roles compared with the flat case.
              dbWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(ZenneZo.Utils.MToF(muur.Polylijn.Lengte()));
              plaatsingGelukt = true;

              if (22 == nlsfb)//grafisch/topografisch
                dbWall.get_Parameter(DB.BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(0);

              if (28 == nlsfb) //PSE
              {
                DB.WallUtils.DisallowWallJoinAtEnd(dbWall, 0);
                DB.WallUtils.DisallowWallJoinAtEnd(dbWall, 1);
              }

              dbWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(ZenneZo.Utils.MToF(prevHoogte));
              dbWall.WallType = wType;
            }
            else
              return true;

          }
        }
        else if ((muurElement is DhGe2DElement) || (muurElement is DhGe2DVlakvormigePlaatsing))
        {

          // In this branch, xoff and yoff hold the start and end X of the baseline, and yWaarde
          // holds its Y. outy holds layers as "reference;material;thickness", separated by '|'.
          DhGeOppervlak oppevlak = null;
          DhGeBoundingBox bound = null;
          DhGeTransformatie matrix = null;
          DhGeTransformatie verplaatsen = new DhGeTransformatie();
          var outy = string.Empty;
          double xoff = 0;
          double yoff = 0;
          double hoogte = 0;
          double zoff = 0;
          var flipFactor = 1;
          var yWaarde = 0.0;

          if (muurElement is DhGe2DElement)
          {
            oppevlak = (muurElement as DhGe2DElement).Oppervlak;
            bound = (muurElement as DhGe2DElement).Oppervlak.BoundingBox;
            // The base plane must be a DhGeBasisVlakPlat. Any other plane gives a null matrix, and
            // the exception that follows is caught.
            matrix = (oppevlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;

            // When the plane's third column is Z, the element lies flat: its Y extent is the
            // thickness and ElementHoogte is the height. Otherwise it stands: ElementHoogte is the
            // thickness, the Z extent is the height, and the reference height is applied as a Z
            // shift.
            if (matrix.GeefKolommen()[2].Equals(new DhGeRichting(0, 0, 1)))
            {
              xoff = oppevlak.Buitenkant.BoundingBox.XMin;
              yoff = oppevlak.Buitenkant.BoundingBox.XMax;
              wandDikte = bound.YMax - bound.YMin;
              hoogte = muurElement.HoogteInfo.ElementHoogte;
            }
            else
            {
              xoff = oppevlak.Buitenkant.BoundingBox.XMin;
              yoff = oppevlak.Buitenkant.BoundingBox.XMax;
              wandDikte = muurElement.HoogteInfo.ElementHoogte;
              zoff = muurElement.HoogteInfo.ReferentieHoogte;
              hoogte = bound.ZMax - bound.ZMin;
            }

            yWaarde = oppevlak.Buitenkant.BoundingBox.YMin;

            verplaatsen.Verplaats(new DhGePunt(0, 0, zoff));

            // A 2D element always yields one layer, with reference 0 and its own material.
            outy = '0' + ";" + muurElement.MateriaalId.Id.ToString() + ";" + wandDikte.ToString();
          }
          else
          {
            var vlakVorm = muurElement as DhGe2DVlakvormigePlaatsing;

            oppevlak = vlakVorm.Oppervlak;
            bound = vlakVorm.Oppervlak.BoundingBox;
            // Combines the plane's local-to-global matrix with the placement's own transform.
            matrix = (oppevlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * vlakVorm.NaarGlobaal;
            var normgroot = new DhGeRichting(matrix.GeefKolommen()[2]);

            //match koord naar (0,0,0)
            var vlakVormPunt = oppevlak.Buitenkant.GeefStartPunt().Copy() as DhGePunt;
            // The outline is shifted so its start point is at the origin. The same point, rotated
            // by the matrix columns without translation, is added to the matrix so the global
            // position is kept.
            if (!vlakVormPunt.Equals(new DhGePunt()))
            {
              var trans = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.YAs(), DhGeRichting.ZAs(), -vlakVormPunt);
              vlakVorm.Oppervlak.Buitenkant.Transformeer(trans);
              var vroegKols = matrix.GeefKolommen();
              DhGeTransformatie ontm = new DhGeTransformatie(vroegKols[0],vroegKols[1], vroegKols[2], new DhGePunt());
              vlakVormPunt *= ontm;
              matrix.Verplaats(vlakVormPunt);
            }

            // For a flat panel, the longer extent is taken as the wall length. Example: a 5 × 0.2
            // box runs along X with thickness 0.2. If Y is the longer extent, the negated Y range
            // becomes the baseline and the matrix turns -90° about its origin.
            if (matrix.GeefKolommen()[2].Equals(new DhGeRichting(0, 0, 1)))
            { //vertex is Xas of Yas
              if ((bound.XMax - bound.XMin) > (bound.YMax - bound.YMin))
              {
                xoff = oppevlak.Buitenkant.BoundingBox.XMin;
                yoff = oppevlak.Buitenkant.BoundingBox.XMax;
                wandDikte = bound.YMax - bound.YMin;
              }
              else
              {
                xoff = (oppevlak.Buitenkant.BoundingBox.YMin) * -1;
                yoff = (oppevlak.Buitenkant.BoundingBox.YMax) * -1;
                wandDikte = bound.XMax - bound.XMin;
                matrix.RoteerZ(-(Math.PI / 2), matrix.GeefKolommen()[3]);
              }
              hoogte = muurElement.HoogteInfo.ElementHoogte;
              matrix.Verplaats(new DhGePunt(0, 0, muurElement.HoogteInfo.ReferentieHoogte));
            }
            else
            {
              // A standing panel whose X extent is larger than ElementHoogte runs along X.
              // Otherwise ElementHoogte becomes the baseline end, the X extent becomes the
              // thickness, and the matrix is shifted along the normal and turned for ±Y normals.
              // For -X and any other normal, the thickness and X range are taken from the first
              // case and flipFactor becomes -1.
              if (Math.Abs(oppevlak.Buitenkant.BoundingBox.XMax - oppevlak.Buitenkant.BoundingBox.XMin) > muurElement.HoogteInfo.ElementHoogte)
              { //test voor verticale paneeltjes, en hier dus niet 90 graden gespiegeld hoeven maken
                xoff = oppevlak.Buitenkant.BoundingBox.XMin;
                yoff = oppevlak.Buitenkant.BoundingBox.XMax;
                wandDikte = muurElement.HoogteInfo.ElementHoogte;
                zoff = muurElement.HoogteInfo.ReferentieHoogte;
                verplaatsen.Verplaats(new DhGePunt(0, 0, zoff));
              }
              else
              {
                yoff = muurElement.HoogteInfo.ElementHoogte;
                wandDikte = Math.Abs(oppevlak.Buitenkant.BoundingBox.XMax - oppevlak.Buitenkant.BoundingBox.XMin);
                var verplaatsPunt = normgroot * muurElement.HoogteInfo.ReferentieHoogte;
                matrix.Verplaats(verplaatsPunt);
                if (normgroot.Equals(DhGeRichting.YAs()))
                  matrix.RoteerZ((Math.PI / 2), matrix.GeefKolommen()[3]);
                else if (normgroot.Equals(-DhGeRichting.YAs()))
                  matrix.RoteerZ(-(Math.PI / 2), matrix.GeefKolommen()[3]);
                else if (normgroot.Equals(-DhGeRichting.XAs()))
                {
                  wandDikte = muurElement.HoogteInfo.ElementHoogte;
                  xoff = oppevlak.Buitenkant.BoundingBox.XMin;
                  yoff = oppevlak.Buitenkant.BoundingBox.XMax;
                  flipFactor = -1;
                }
                else
                {
                  wandDikte = muurElement.HoogteInfo.ElementHoogte;
                  xoff = oppevlak.Buitenkant.BoundingBox.XMin;
                  yoff = oppevlak.Buitenkant.BoundingBox.XMax;
                  flipFactor = -1;
                }
              }

              yWaarde = oppevlak.Buitenkant.BoundingBox.YMin;
              // The box is taken to global coordinates, so the wall height is the global Z extent.
              bound = bound.Transformeer(vlakVorm.NaarGlobaal);
              hoogte = bound.ZMax - bound.ZMin;
            }

            // A zero thickness means the layers come from the cross-section definition in the
            // container. Example: layers (0, 5, 0.1) and (0.1, 6, 0.2) give "0;5;0.1|0.1;6;0.2"
            // and a thickness of 0.3.
            if (wandDikte == 0)
            {
              var container = muurElement.NaarContainer();

              if(container != null)
              {
                var dwarskdoorsnede = container.ModelDefinities[(muurElement as DhGe2DVlakvormigePlaatsing).Code] as DhGe2DVlakvormigeDefinitie;

                if(dwarskdoorsnede != null)
                {
                  foreach (var item in dwarskdoorsnede.Where(p => p is DhGe2DOffsetPlaatsing).ToList())
                  {
                    var laagOffset = (DhGe2DOffsetPlaatsing)item;

                    outy = outy + laagOffset.HoogteInfo.ReferentieHoogte.ToString() + ";" + laagOffset.MateriaalId.Id.ToString() + ";" + laagOffset.HoogteInfo.ElementHoogte.ToString() + "|";
                    wandDikte = wandDikte + laagOffset.HoogteInfo.ElementHoogte;
                  }

                  // Removes the trailing '|' left after the last layer.
                  outy = outy.Substring(0, outy.Length - 1);
                }
              }
            }
            else
            {
              outy = '0' + ";" + muurElement.MateriaalId.Id.ToString() + ";" + wandDikte.ToString();
            }
          }

          // Shapes with a length of 31 or less, a height of 31 or less, or a thickness below 2.0
          // are rejected with false. Example: a length of 30 returns false before any wall is
          // made.
          if ((Math.Abs(yoff - xoff) <= 31) || (!(Math.Abs(wandDikte) >= 2.0)) || (Math.Abs(hoogte) <= 31))
            return false;

          var delen = outy.Split(new Char[] { '|' });



          foreach (var deel in delen)
          {
            var trup = deel.Split(new Char[] { ';' });

            double tickness = 0;
            // A thickness that cannot be parsed stays 0, and that layer is skipped.
            double.TryParse(trup[2], out tickness);

            if (tickness == 0)
              continue;

            DhGeAfbeeldStempel3D bovenStempel = null;
            // Each layer gets its own wall type, based on its material in trup[1] and its
            // thickness.
            var wtype = GeefWalltype(nlsfb, trup[1], tickness, muurElement.StijlDefObjectId, bovenStempel);
            var lihoo = 0.0;
            double.TryParse(trup[0], out lihoo);

            // verplaatsen is moved to the layer's centre, which is half the thickness plus the
            // layer reference. The move is along Y for flat panels and along Z otherwise, and
            // flipFactor is applied. The move carries over into later layers.
            if (matrix.GeefKolommen()[2].Equals(new DhGeRichting(0, 0, 1)))
              verplaatsen.Verplaats(new DhGePunt(0, 0.5 * tickness + lihoo, 0) * flipFactor);
            else if (Math.Abs(oppevlak.Buitenkant.BoundingBox.XMax - oppevlak.Buitenkant.BoundingBox.XMin) > muurElement.HoogteInfo.ElementHoogte)
              verplaatsen.Verplaats(new DhGePunt(0, 0, 0.5 * tickness + lihoo) * flipFactor);
            else
              verplaatsen.Verplaats(new DhGePunt(0, 0, (-0.5) * tickness + lihoo) * flipFactor);

            var prevHoogte = 0.0;
            var rechthoekVerstek = false;

            // Only a four-segment outline whose straight segments all run along ±X or ±Y counts as
            // a plain rectangle.
            if (oppevlak.Buitenkant.Count == 4)
            {
              rechthoekVerstek = true;

              foreach (var segment in oppevlak.Buitenkant.Segmenten)
              {
                if (!(segment is DhGeLijnSegment))
                {
                  rechthoekVerstek = false;
                  break;
                }
                else
                {
                  if (!((segment.GeefEindRichting().Genormaliseerd().Equals(DhGeRichting.XAs())) || (segment.GeefEindRichting().Genormaliseerd().Equals(-DhGeRichting.XAs())) || (segment.GeefEindRichting().Genormaliseerd().Equals(DhGeRichting.YAs())) || (segment.GeefEindRichting().Genormaliseerd().Equals(-DhGeRichting.YAs()))))
                  {
                    rechthoekVerstek = false;
                    break;
                  }
                }
              }
            }

            // Outlines with holes or non-rectangular shapes become a profile wall, built from the
            // cleaned copy of the outline. The copy is moved by verplaatsen first and then by
            // matrix.
            if ((oppevlak.Gaten.Count > 0) || (!rechthoekVerstek))
            {

              List<R22.Curve> points = new List<R22.Curve>();
              DhGePolygoon maakBuitenkant = oppevlak.Buitenkant.Copy() as DhGePolygoon;
              maakBuitenkant.Opschonen();
              maakBuitenkant.Transformeer(verplaatsen);
              maakBuitenkant.Transformeer(matrix);

              for (int i = 0; i < maakBuitenkant.Count; i++)
              {
                var curve = DhRvLines.MaakCurve(mProjDoc, ((DhGePolylijn)maakBuitenkant)[i], -1.0, 0);
                if (curve != null)
                  points.Add(curve);
              }

              // The level is chosen from the lowest point of the transformed outline.
              var level = GeefLevel(maakBuitenkant.PolylijnPunten.Min(p => p.z), out prevHoogte);

              ZenneZo.Utils.SetStatusText("Plaats wand: " + wtype.Name);

              // The wall is registered in mKozijnWallData under its id. The holes are only stored
              // there, moved with the same two transforms, and are not cut into the wall here.
              dbWall = DB.Wall.Create(mProjDoc, points, wtype.Id, level.Id, true);
              mKozijnWallData.Add(dbWall.Id, new wandData(dbWall.Id));

              for (int gat = 0; gat < oppevlak.Gaten.Count; gat++)
              {
                var maakGaten = (oppevlak.Gaten[gat].Copy() as DhGePolygoon);
                maakGaten.Transformeer(verplaatsen);
                maakGaten.Transformeer(matrix);

                mKozijnWallData[dbWall.Id].WallOpeningen.Add(maakGaten);
              }
            }
            else
            {
              // A rectangle becomes a baseline wall from (xoff, yWaarde) to (yoff, yWaarde), moved
              // the same way as the profile outline.
              var basisSegment = new DhGeLijnSegment(new DhGePunt(xoff, yWaarde, 0.0), new DhGePunt(yoff, yWaarde, 0.0));
              basisSegment.Transformeer(verplaatsen);
              basisSegment.Transformeer(matrix);
              var curve = DhRvLines.MaakCurve(mProjDoc, basisSegment, -1.0, 0);

              var level = GeefLevel(basisSegment.BeginPunt.z, out prevHoogte);

              // A baseline of 0.7 or shorter returns false for the whole element.
              if (curve.Length > 0.7)
              {
                dbWall = DB.Wall.Create(mProjDoc, curve, level.Id, true);
                dbWall.WallType = wtype;
              }
              else
                return false;

            }

            // Undoes the half-thickness part of the earlier shift before the next layer is
            // processed.
            if (matrix.GeefKolommen()[2].Equals(new DhGeRichting(0, 0, 1)))
              verplaatsen.Verplaats(new DhGePunt(0, -0.5 * tickness, 0));
            else
              verplaatsen.Verplaats(new DhGePunt(0, 0, (-0.5) * tickness));

            if (22 == nlsfb)//grafisch/topografisch
              dbWall.get_Parameter(DB.BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(0);

            if (28 == nlsfb) //PSE
            {
              DB.WallUtils.DisallowWallJoinAtEnd(dbWall, 0);
              DB.WallUtils.DisallowWallJoinAtEnd(dbWall, 1);
            }

            { //hoogte van de wand, te gebruiken voor (nog te maken) openingen
              var wandh = dbWall.get_Parameter(DB.BuiltInParameter.WALL_USER_HEIGHT_PARAM);
              // The height is written only when the parameter is writable.
              if (!wandh.IsReadOnly)
                wandh.Set(ZenneZo.Utils.MToF(hoogte));
              dbWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(ZenneZo.Utils.MToF(prevHoogte));
              var ff = dbWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
              {
                var active = -1;
                // Setting the top constraint to element id -1, the invalid id, leaves the wall's
                // top unconnected to any level.
                ff.Set(new R22.ElementId(active));

                plaatsingGelukt = true;
              }
            }
          }
        }
        else if (muurElement is DhGeMassiefElement)
        {
          // The massive element is wrapped in a new model of its own and placed as a family
          // instance with an identity transform at the origin.
          var volumeTest = new DhGe3DModel();
          volumeTest.Add(muurElement);

          PlaatsFamilyInstance(volumeTest, new DhGeTransformatie(), new DB.XYZ(), 22, string.Empty, false, string.Empty);

          plaatsingGelukt = true;
        }
        else if (muurElement is DhGe2DObleroParametrischePlaatsing)
        {
          var afGat = muurElement as DhGe2DObleroParametrischePlaatsing;

          {
            var afGatHoogte = afGat.HoogteInfo;
            // Only parametric placements with a height above the point tolerance are queued in
            // wandGaten. The element still counts as placed either way.
            if (afGatHoogte != null && afGatHoogte.ElementHoogte > DhGePunt.PuntTolerantie)
            {
              wandGaten.Add(afGat);
            }

            plaatsingGelukt = true;
          }
        }


        if (dbWall != null)
          return true;
      }
      catch (Exception)
      {
        return true;
      }

      return plaatsingGelukt;
    }

  }
}
