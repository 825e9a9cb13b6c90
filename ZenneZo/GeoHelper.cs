using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.DB.Structure;
using System.Windows.Forms;

namespace ZenneZo
{

  /// <summary>
  /// Class omvat diverse functies om GEOMETRIE uit Revit te verzamelen
  /// </summary>
  public class GeoHelper
  {
    #region constante waarden
    /// grenswaarde voor vergelijking van vlak doorsnede
    public const double Precision = 0.0001;
    /// <summary>
    /// The value of the PI.
    /// </summary>
    public const double kPi = System.Math.PI;

    /// <summary>
    /// The kRevitPi is the pi used in Revit. (3.14159265358979)
    /// </summary>
    public const double kRevitPi = 3.14159265358979;

    /// <summary>
    /// (Pi)/2 
    /// </summary>
    public const double kHalfPi = kPi / 2.0;

    /// <summary>
    /// 2*Pi
    /// </summary>
    public const double kTwoPi = kPi * 2;

    /// <summary>
    /// 0 degree in radian
    /// </summary>
    public const double kRad0 = 0;
    /// <summary>
    /// 45 degree in radian
    /// </summary>
    public const double kRad45 = kPi / 4;
    /// <summary>
    /// 90 degree in radian
    /// </summary>
    public const double kRad90 = kPi / 2;
    /// <summary>
    /// 135 degree in radian
    /// </summary>
    public const double kRad135 = kPi * 3.0 / 4;
    /// <summary>
    /// 180 degree in radian
    /// </summary>
    public const double kRad180 = kPi;
    /// <summary>
    /// 270 degree in radian
    /// </summary>
    public const double kRad270 = kPi * 3.0 / 2;
    /// <summary>
    /// 360 degree in radian
    /// </summary>
    public const double kRad360 = kPi * 2;

    /// <summary>
    /// The origin point of Revit.
    /// </summary>
    public static readonly XYZ kOrigin = new XYZ(0, 0, 0);

    /// <summary>
    /// The x axis of Revit.
    /// </summary>
    public static readonly XYZ kXAxis = new XYZ(1, 0, 0);

    /// <summary>
    /// The y axis of Revit.
    /// </summary>
    public static readonly XYZ kYAxis = new XYZ(0, 1, 0);

    /// <summary>
    /// The z axis of Revit.
    /// </summary>
    public static readonly XYZ kZAxis = new XYZ(0, 0, 1);
    #endregion

    /// <summary>
    /// Method to get the face of a wall element
    /// </summary>
    /// <param name="wall">selected Wall</param>
    /// <param name="view">the current view</param>
    /// <param name="ExtOrInt">true if the external face needs to be returned, false if the internal face needs to be returned</param>
    /// <returns>exterior or interior face</returns>
    public static Face GetWallFace(Wall wall, View view, bool ExtOrInt)
    {
      // faces keeps only the last Solid found, so with several solids the earlier ones are
      // ignored; it stays null when the wall is null or has no solid.
      FaceArray faces = null;
      Face outFace = null;

      // ComputeReferences makes the returned face carry a reference that can be used for
      // dimensioning or hosting; View limits the geometry to what that view shows.
      Options opt = new Options();
      opt.ComputeReferences = true;
      opt.View = view;

      if (null != wall)
      {
        foreach (GeometryObject obj in wall.get_Geometry(opt))
        {
          if (obj is Solid)
          {
            faces = ((Solid)obj).Faces;
          }
        }
      }
      // The null check above covers only the wall; with a null wall, faces is still null and is
      // passed on as it is.
      if (ExtOrInt)
      {
        outFace = GetExteriorFace(faces);
      }
      else
      {
        outFace = GetInteriorFace(faces);
      }
      return outFace;
    }

    /// <summary>
    /// Methode om objecten te dupliceren
    /// </summary>
    /// <param name="doc">huidig document</param>
    /// <param name="Elements">te kopiëren elementen</param>
    /// <param name="VerplaatsingsVector">verplaaingsvector</param>
    /// <returns>Collectie van de elementID's van de gekopieerde elementen</returns>
    public static ICollection<ElementId> DuplicateElements(Document doc, ICollection<ElementId> Elements, XYZ VerplaatsingsVector)
    {
      // eerst groeperen
      Group grp = doc.Create.NewGroup(Elements);
      // vervolgens nieuw punt invoegen
      XYZ verplVector = VerplaatsingsVector.ToAPI();
      // The group's location point is the base for the copy; the new instance lands at that point
      // plus the offset, e.g. (10,5,0) + (3,0,0) gives (13,5,0).
      XYZ origPnt = (grp.Location as LocationPoint).Point;
      XYZ newPnt = new XYZ(origPnt.X + verplVector.X, origPnt.Y + verplVector.Y, origPnt.Z + verplVector.Z);
      // The placed copy shares the GroupType of the original group, so it has the same members.
      doc.Create.PlaceGroup(newPnt, grp.GroupType);
      // Only the original group is ungrouped, so the returned ids are the original elements. The
      // placed copy stays a group instance.
      return grp.UngroupMembers();
    }

    /// <summary>
    /// Method to get the face of an extrusion
    /// </summary>
    /// <param name="extrusion">selected extrusion</param>
    /// <param name="view">the current view</param>
    /// <param name="ExtOrInt">true if the external face needs to be returned, false if the internal face needs to be returned</param>
    /// <returns>exterior or interior face</returns>
    public static Face GetExtrusionFace(Extrusion extrusion, View view, bool ExtOrInt)
    {
      Face outFace = null;
      FaceArray faces = null;
      // A void extrusion is skipped and gives null.
      if (extrusion.IsSolid)
      {
        Options opt = new Options();
        opt.ComputeReferences = true;
        opt.View = view;

        // As with walls, only the last Solid's faces are kept.
        foreach (GeometryObject obj in extrusion.get_Geometry(opt))
        {
          if (obj is Solid)
          {
            faces = ((Solid)obj).Faces;
          }
        }
        if (ExtOrInt)
        {
          outFace = GetExteriorFace(faces);
        }
        else
        {
          outFace = GetInteriorFace(faces);
        }
      }
      return outFace;
    }

    /// <summary>
    /// method to return the exterior face
    /// </summary>
    /// <param name="faces">array of faces</param>
    /// <returns>the exterior face</returns>
    public static Face GetExteriorFace(FaceArray faces)
    {
      Face extFace = null;
      foreach (Face face in faces)
      {
        List<XYZ> pnts = new List<XYZ>();
        // The cast gives null if Vertices is not a List<XYZ>, and the foreach then throws; this
        // relies on the runtime type of the collection.
        foreach (XYZ pnt in face.Triangulate().Vertices as List<XYZ>)
        {
          pnts.Add(pnt);
        }
        // A face counts as exterior when its first four mesh vertices share one Y value, so it
        // lies in a plane of constant Y; this is an exact comparison with no tolerance.
        double Y0 = pnts[0].Y;
        double Y1 = pnts[1].Y;
        double Y2 = pnts[2].Y;
        double Y3 = pnts[Math.Min(3, pnts.Count - 1)].Y;
        // A mesh with only three vertices uses its last vertex in place of the fourth. If several
        // faces match, the last match wins; if none does, null is returned.
        if (Y0 == Y1 && Y1 == Y2 && Y2 == Y3 && Y3 == Y0)
        {
          extFace = face;
        }
      }
      return extFace;
    }

    /// <summary>
    /// method to get the inside face of a family
    /// </summary>
    /// <param name="faces">array of faces</param>
    /// <returns>the interior face</returns>
    public static Face GetInteriorFace(FaceArray faces)
    {
      // Picks the face whose vertices have the lowest mean Y. The null check on intFace makes the
      // first face the start value, so frontY = 0 never wins by itself.
      double frontY = 0;
      double midY = 0;
      Mesh mesh = null;
      Face intFace = null;
      foreach (Face face in faces)
      {
        midY = 0;
        mesh = face.Triangulate();
        foreach (XYZ pnt in mesh.Vertices)
        {
          midY += pnt.Y;
        }
        // Mean of the vertex Y values, e.g. Y values 2, 4, 6 give 4.
        midY = midY / mesh.Vertices.Count;
        if (frontY > midY || null == intFace)
        {
          intFace = face;
          frontY = midY;
        }
      }
      return intFace;
    }

    /// <summary>
    /// Method to make a flag on the start and end pnt of an vector
    /// </summary>
    /// <param name="mesh">mesh</param>
    /// <param name="startPoint">start point</param>
    /// <param name="endPoint">end point</param>
    /// <param name="thirdPnt">third point</param>
    public static void Distribute(Mesh mesh, ref XYZ startPoint, ref XYZ endPoint, ref XYZ thirdPnt)
    {
      // Takes vertex 0 and the vertices a third and two thirds of the way along the list, e.g. 9
      // vertices give indices 0, 3 and 6. With fewer than 3 vertices some indices coincide; with
      // none, indexing throws.
      int vertices = mesh.Vertices.Count;
      startPoint = mesh.Vertices[0];
      endPoint = mesh.Vertices[vertices / 3];
      thirdPnt = mesh.Vertices[(vertices / 3) * 2];
    }

    /// <summary>
    /// Check if an edge is vertical
    /// </summary>
    /// <param name="edge">edge to check</param>
    /// <returns>true if the edge is vertical</returns>
    public static bool IsVerticalEdge(Edge edge)
    {
      // Each point is measured from the first point, not from the previous one. Equal compares
      // only X and Y, so it returns true when a segment has almost no horizontal part; the length
      // along Z is not checked.
      List<XYZ> tesselationPnt = edge.Tessellate() as List<XYZ>;
      XYZ checkVector = new XYZ(0, 0, 1);
      XYZ start = tesselationPnt[0];
      for (int i = 1; i < tesselationPnt.Count; i++)
      {
        XYZ end = tesselationPnt[i];
        XYZ newVector = GetVector(start, end);
        if (Equal(newVector, checkVector))
          return true;
      }
      return false;
    }

    /// <summary>
    /// method to get the vector between two points
    /// </summary>
    /// <param name="startPoint">the start point</param>
    /// <param name="endPoint">the end point</param>
    /// <returns>the vector</returns>
    public static XYZ GetVector(XYZ startPoint, XYZ endPoint)
    {
      return new XYZ(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y, endPoint.Z - startPoint.Z);
    }

    /// <summary>
    /// method to get the intersection point of two lines
    /// </summary>
    /// <param name="line1">first line</param>
    /// <param name="line2">snd line</param>
    /// <returns>the intersection point</returns>
    public static XYZ GetIntersection(Line line1, Line line2)
    {
      IntersectionResultArray resultArr;
      SetComparisonResult result = line1.Intersect(line2, out resultArr);

      // Function throws exception unless result is Overlap.
      if (result != SetComparisonResult.Overlap)
        throw new InvalidOperationException("Input lines did not intersect.");

      // Overlap can still hold zero or several results; only a single point is taken as an answer.
      if (resultArr == null || resultArr.Size != 1)
        throw new InvalidOperationException(
          "Could not extract intersection point for lines.");

      return resultArr[0].XYZPoint;
    }

    /// <summary>
    /// vergelijk twee dubbele waarden
    /// </summary>
    /// <param name="d1">waarde 1</param>
    /// <param name="d2">waarde 2</param>
    /// <returns>true als de waarden hetzelfde zijn</returns>
    public static bool IsEqual(double d1, double d2)
    {
      // Absolute tolerance of 0.0001 in Revit internal units, so it does not scale with the size
      // of the values.
      if (Math.Abs(d1 - d2) < Precision) return true;
      return false;
    }

    /// <summary>
    /// two vectors have the same direction
    /// </summary>
    /// <param name="vectorA">vector A</param>
    /// <param name="vectorB">vector B</param>
    /// <returns>true if two vectors have the same direction</returns>
    private static bool Equal(XYZ vectorA, XYZ vectorB)
    {
      // Z is not compared, so vectors that differ only in Z count as equal.
      return !((Precision < System.Math.Abs(vectorA.X - vectorB.X)) || (Precision < System.Math.Abs(vectorA.Y - vectorB.Y)));
    }

    /// <summary>
    /// check of two vectors are the same direction
    /// </summary>
    /// <param name="firstVec">the first vector</param>
    /// <param name="secondVec">the second vector</param>
    /// <returns>true if the vectors are the same direction</returns>
    public static bool IsSameDirection(XYZ firstVec, XYZ secondVec)
    {
      XYZ firstVector = UnitVector(firstVec);
      XYZ secondVector = UnitVector(secondVec);
      // The dot product of two unit vectors is 1 when they are parallel, so IsSameDirection
      // compares it to 1 within Precision.
      return IsEqual(DotMatrix(firstVector, secondVector), 1);
    }

    /// <summary>
    /// get the result of the dot product
    /// </summary>
    /// <param name="p1">the fist point</param>
    /// <param name="p2">the second point</param>
    /// <returns>the dot product</returns>
    private static double DotMatrix(XYZ p1, XYZ p2)
    {
      double p1X = p1.X;
      double p1Y = p1.Y;
      double p1Z = p1.Z;
      double p2X = p2.X;
      double p2Y = p2.Y;
      double p2Z = p2.Z;
      return ((p1X * p2X) + (p1Y * p2Y) + (p1Z * p2Z));
    }

    /// <summary>
    /// check if two vector has opposite direction
    /// </summary>
    /// <param name="firstVec">the first point</param>
    /// <param name="secondVec">the second point</param>
    /// <returns>true if the two vectors have opposite direction</returns>
    public static bool IsOppositeDirection(XYZ firstVec, XYZ secondVec)
    {
      XYZ firstVector = UnitVector(firstVec);
      XYZ secondVector = UnitVector(secondVec);
      // A dot product of -1 between unit vectors means the vectors point in opposite directions.
      return IsEqual(DotMatrix(firstVector, secondVector), -1);
    }

    /// <summary>
    /// create a unit vector for a vector
    /// </summary>
    /// <param name="vector">vector</param>
    /// <returns>the unit vector</returns>
    public static XYZ UnitVector(XYZ vector)
    {
      // A zero-length vector divides by zero and gives NaN components, with no exception.
      double length = GetLength(vector);
      double X = vector.X / length;
      double Y = vector.Y / length;
      double Z = vector.Z / length;
      return new XYZ(X, Y, Z);
    }

    /// <summary>
    /// Calculate the length of a vector
    /// </summary>
    /// <param name="vector">the vector</param>
    /// <returns>the length of the vector</returns>
    public static double GetLength(XYZ vector)
    {
      double X = vector.X;
      double Y = vector.Y;
      double Z = vector.Z;
      return Math.Sqrt(X * X + Y * Y + Z * Z);
    }

    /// <summary>
    /// Calculate the length between two points
    /// </summary>
    /// <param name="startPoint">start point</param>
    /// <param name="endPoint">end point</param>
    /// <returns>the lenght between two points</returns>
    public static double GetLength(XYZ startPoint, XYZ endPoint)
    {
      // Same result as GetLength(GetVector(startPoint, endPoint)), e.g. (0,0,0) to (3,4,0) gives
      // 5.
      return Math.Sqrt(Math.Pow(endPoint.X - startPoint.X, 2) + Math.Pow(endPoint.Y - startPoint.Y, 2) + Math.Pow(endPoint.Z - startPoint.Z, 2));
    }

    /// <summary>
    /// Calculates the absolute difference between two numbers.
    /// </summary>
    /// <param name="start">The start value.</param>
    /// <param name="end">The end value.</param>
    /// <returns>The distance between the two values.</returns>
    public static double GetDistance(double start, double end)
    {
      return Math.Abs(start - end);
    }

  }
}
