using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using DhGeometrie;
using SolbeDex;
using ZenneZo;
using Point = DhGeometrie.DhGePunt;
using Polyline = DhGeometrie.DhGePolygoon;
using CurveArrayIterator = System.Collections.IEnumerator;
using SD = System.Drawing;



namespace RevitDBBImport
{
   public partial class BCBMetenInRevit
   {
      #region Menu
      private enum MeetElementTypes { None = 0, Ruimtes = 1, Gebieden = 2, Wanden = 21, Vloeren = 23, Daken = 27, Kozijnen = 30 }

      #endregion

      #region convert Solid naar 2DElement
      /// <summary>
      /// The face with the largest area is selected as the main 2D representation of the 3D element
      /// </summary>
      /// <remarks>
      /// If more faces have the same area then the one with the most edgeloops (with especially holes) is used.
      /// </remarks>
      /// <param name="solid"></param>
      /// <returns></returns>
      private DhGe2DElement Extract2DElementFromSolid(Solid solid)
      {
         // Picks the face with the greatest area; only an exact area tie falls back to the face
         // with more edge loops. First throws when the solid has no faces.
         Face grootsteVlak = solid.Faces.Cast<Face>()
                                            .OrderByDescending(face => face.Area)
                                            .ThenByDescending(face => face.EdgeLoops.Size)
                                            .First();
         List<DhGePolygoon> polygons = grootsteVlak
                                            .EdgeLoops
                                            .Cast<EdgeArray>()
                                            .Select(edgeloop => new DhGePolygoon(edgeloop.Cast<Edge>()
                                                                                         .Select(edge => ((Autodesk.Revit.DB.Edge)edge).AsCurveFollowingFace(grootsteVlak).getEndpoint(0).NaarPunt())))
                                            .OrderByDescending(poly => poly.Oppervlakte())
                                            .ToList();

         DhGeOppervlak oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), polygons.First());
         // All remaining loops of the face are added as holes.
         foreach (DhGePolygoon poly in polygons.Skip(1))
            oppervlak.Gaten.Add(poly);

         return new DhGe2DElement(oppervlak);
      }
      #endregion
   }
   
   #region ElementFilters
   // De filters klasses zijn toegevoegd omdat het niet mogelijk is om elementen in Revit te
   // selecteren door bijvoorbeeld de parameters mee te geven aan de selectie functie.
   #region LinearElementFilter
   /// <summary>
   /// Selection filter allowing only linear elements.
   /// </summary>
   public class LinearElementFilter : ISelectionFilter
   {
      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            // Only elements located by a straight line pass; arcs and other curves are rejected.
            return elem.Location is LocationCurve && (elem.Location as LocationCurve).Curve is Autodesk.Revit.DB.Line;
         }
      }

      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         // Returning false on references means only whole elements can be picked, never faces or
         // edges. The other filters do the same.
         return false;
      }
   }
   #endregion

   #region OverstekElementFilter
   /// <summary>
   /// Selection filter for overhang elements.
   /// </summary>
   public class OverstekElementFilter : ISelectionFilter
   {
      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            if (elem is FilledRegion)
            {
               return true;
            }
            if (elem is RoofBase)
            {
               return true;
            }
            if (elem is Floor)
            {
               return true;
            }
            return false;
         }
      }

      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         return false;
      }
   }
   #endregion

   #region BelemmeringElementFilter
   /// <summary>
   /// Selection filter for walls and filledregions (detail lines).
   /// </summary>
   public class BelemmeringElementFilter : ISelectionFilter
   {
      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            return elem is Wall || elem is FilledRegion;
         }
      }

      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         return false;
      }
   }
   #endregion

   #region AreaElementFilter
   /// <summary>
   /// Selection filter allowing area elements.
   /// </summary>
   public class AreaElementFilter : ISelectionFilter
   {
      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            // SpatialElement covers rooms, areas and spaces.
            return elem is Autodesk.Revit.DB.SpatialElement
                || elem is Wall
                || elem is Floor
                || elem is RoofBase
                || elem is FilledRegion;
         }
      }

      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         return false;
      }
   }
   #endregion

   #region VolumeElementFilter
   /// <summary>
   /// Selection filter allowing volume elements.
   /// </summary>
   public class VolumeElementFilter : ISelectionFilter
   {
      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            bool doorlaat = elem is Autodesk.Revit.DB.Architecture.Room
                         || elem is Autodesk.Revit.DB.Area
                         || elem is Autodesk.Revit.DB.FamilyInstance;
            // Rooms and areas always pass; a family instance passes only when its type's category
            // name contains "Mass" (case-sensitive).
            if (doorlaat && elem is FamilyInstance && !(elem as FamilyInstance).Symbol.Category.Name.Contains("Mass"))
               doorlaat = false;
            return doorlaat;
         }
      }
      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         return false;
      }
   }
   #endregion

   #region WindowElementFilter
   /// <summary>
   /// Selection filter allowing only windows and doors.
   /// </summary>
   public class WindowElementFilter : ISelectionFilter
   {

      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            bool doorlaat = elem is FamilyInstance;
            if (doorlaat)
               doorlaat = elem.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)) || elem.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors));
            if (doorlaat)
            {
               // The NL_30_TM parameter may sit on the type or on the instance; finding it on
               // either is enough.
               doorlaat = Utils.BCBLookupParameter((elem as FamilyInstance).Symbol, "NL_30_TM") != null;
               if (!doorlaat)
                  doorlaat = Utils.BCBLookupParameter(elem as FamilyInstance, "NL_30_TM") != null;
            }
            return doorlaat;
         }
      }
      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         return false;
      }
   }
   #endregion

   #region MassElementFilter
   /// <summary>
   /// Selection filter allowing only various mass families.
   /// </summary>
   public class MassElementFilter : ISelectionFilter
   {
      public bool AllowElement(Autodesk.Revit.DB.Element elem)
      {
         if (elem == null)
         {
            return false;
         }
         else
         {
            bool doorlaat = elem is FamilyInstance;
            if (doorlaat)
               doorlaat = elem.Category.Name.Contains("Mass");
            return doorlaat;
         }
      }
      public bool AllowReference(Autodesk.Revit.DB.Reference reference, XYZ position)
      {
         return false;
      }
   }
   #endregion



   #endregion

   #region CentroidVolume

   /// <summary>
   /// Container for associating a volume, its 3D centroid and its faces and edges.
   /// This may be either a solid or or an overall mass family including solids.
   /// </summary>
   class CentroidVolume
   {
      /// <summary>
      /// The lists start empty, so callers can Add without assigning first; the setters replace the
      /// whole list.
      /// </summary>
      List< FaceArray > m_AllFaces = new List< FaceArray >();
      List< EdgeArray > m_AllEdges = new List< EdgeArray >();
      /// <summary>
      /// The 3D centroid of a solid or mass
      /// </summary>
      public XYZ Centroid { get; set; }
      /// <summary>
      /// The volume of a solid or mass
      /// </summary>
      public double Volume { get; set; }
      /// <summary>
      /// A collection of face arrays belonging to the solid or mass
      /// </summary>
      public List< FaceArray > AllFaces
      {
         get
         {
            return m_AllFaces;
         }
         set
         {
            m_AllFaces = value;
         }
      }
      /// <summary>
      /// A collection of edge arrays belonging to the solid or mass
      /// </summary>
      public List< EdgeArray > AllEdges
      {
         get
         {
            return m_AllEdges;
         }
         set
         {
            m_AllEdges = value;
         }
      }
      /// <summary>
      /// A description of the volume, for debugging purposes
      /// </summary>
      /// <returns>
      /// Volume of the solid or mass and its 3D centroid.
      /// </returns>
      public override string ToString()
      {
         return RealString( Volume )
            + "@" + PointString( Centroid );
      }
      /// <summary>
      /// Remove too many digits and so obtain somewhat nicer output.
      /// </summary>
      /// <param name="a">A double value containing a floating point number.</param>
      /// <returns>Round to two decimals</returns>
      public static string RealString(double a)
      {
         // At most two decimals with trailing zeros dropped: 3.10 gives "3.1", 2.0 gives "2". The
         // decimal separator follows the current culture.
         return a.ToString("0.##");
      }
      /// <summary>
      /// Present a 3D geometrical coordinate in readable format.
      /// </summary>
      /// <param name="p">The 3D geometrical coordinates as XYZ object.</param>
      /// <returns>A string containing the xyz coordinates.</returns>
      public static string PointString(XYZ p)
      {
         return $"({RealString(p.X)},{RealString(p.Y)},{RealString(p.Z)})";
      }
      /// <summary>
      /// Return an element description string containing its
      /// element type, category name, family name, 
      /// symbol name, element id and element name.
      /// </summary>
      /// <remarks>
      /// Intended for debugging and code verification purposes.
      /// </remarks>
      /// <param name="e">Element</param>
      /// <returns>Information about the element</returns>
      public static string ElementDescription(Autodesk.Revit.DB.Element e)
      {
         if (e == null)
         {
            return "<null>";
         }
         FamilyInstance fi = e as FamilyInstance;

         string typeName = e.GetType().Name;

         string categoryName = e.Category == null
            ? string.Empty
            : e.Category.Name + " ";

         string familyName = fi == null
            ? string.Empty
            : fi.Symbol.Family.Name + " ";

         // The type name is left out when it equals the element name, so it is not printed twice.
         string symbolName = fi == null
             || e.Name.Equals(fi.Symbol.Name)
            ? string.Empty
            : fi.Symbol.Name + " ";

         // Example shape: "FamilyInstance Mass Box Box-A <123 Box-B>".
         return string.Format(
            "{0} {1}{2}{3}<{4} {5}>",
            typeName, categoryName, familyName, symbolName, e.Id.GetIdValue(),
            e.Name);
      }
   }
   #endregion
   #region MassVolume
   class MassVolume
   {
      /// <summary>
      /// This method is used to calculate the centroid of a solid (See DevTips #172)
      /// This algorithm uses tetrahedron decomposition technique 
      /// depending on the uniqueness of origin. Please see the 
      /// Theorem of Divergence to learn more 
      /// https://en.wikipedia.org/wiki/Divergence_theorem 
      /// </summary>
      /// <param name="solid"/> The solid geometry used to compute centroid and volume
      /// <returns>The centroid and volume of the solid, or null if tessellation fails</returns>
      public CentroidVolume GetCentroid(Solid solid)
      {
         CentroidVolume cv = new CentroidVolume();
         double doubleVolume; ;
         XYZ p0, p1, p2;
         XYZ gravityCenter;
         // set level of detail as tessellation control
         SolidOrShellTessellationControls sstc = new SolidOrShellTessellationControls();
         // Lowest detail in the 0 to 1 range; planar faces are still exact, curved faces are
         // approximated with fewer triangles, which shifts volume and centroid slightly.
         sstc.LevelOfDetail = 0.0;
         // Do tessellation and get the number of component.
         TriangulatedSolidOrShell tsos = null;
         try
         {
            tsos = SolidUtils.TessellateSolidOrShell(solid, sstc);
         }
         catch (Autodesk.Revit.Exceptions.InvalidOperationException)
         {
            // A solid that cannot be tessellated yields null; the element overload skips such
            // solids.
            return null;
         }
         int cCount = tsos.ShellComponentCount;
         // loop on each component
         for (int i = 0; i < cCount; i++)
         {
            TriangulatedShellComponent triShellComponent = tsos.GetShellComponent(i);
            // loop on each triangle
            int tCount = triShellComponent.TriangleCount;
            for (int j = 0; j < tCount; j++)
            {
               // get triangle
               TriangleInShellComponent triangle = triShellComponent.GetTriangle(j);
               // get vertextes
               p0 = triShellComponent.GetVertex(triangle.VertexIndex0);
               p1 = triShellComponent.GetVertex(triangle.VertexIndex1);
               p2 = triShellComponent.GetVertex(triangle.VertexIndex2);
               // calculate volume
               doubleVolume = p0.X * (p1.Y * p2.Z - p2.Y * p1.Z) + p0.Y * (p1.Z * p2.X - p2.Z * p1.X) + p0.Z * (p1.X * p2.Y - p2.X * p1.Y);
               // Centroid starts null and is created on the first triangle, so the += below has a
               // vector to add to.
               if (null == cv.Centroid)
               {
                  cv.Centroid = new XYZ();
               }
               cv.Centroid += doubleVolume * (p0 + p1 + p2);
               cv.Volume += doubleVolume;
            }
         }

         // A tetrahedron's centroid is (origin+p0+p1+p2)/4, and the sum was weighted by six times
         // each volume, so dividing by 4 times the summed six-fold volume yields the centroid.
         // Example: the single tetrahedron (0,0,0),(1,0,0),(0,1,0),(0,0,1) gives triple product 1,
         // centroid (1,1,1)/4 = (0.25,0.25,0.25).
         cv.Centroid /= (4 * cv.Volume);
         XYZ difference = cv.Centroid - solid.ComputeCentroid(); // for debugging only
         // Turns the summed six-fold volume into the real volume; for the example tetrahedron 1/6.
         // This must run after the centroid division, which needs the undivided sum.
         cv.Volume /= 6.0;
         double difference2 = cv.Volume - solid.Volume; // for debugging only
         return cv;
      }

      /// <summary>
      /// Returns centroid of mass, accommodating Solid,
      /// GeometryInstance and FamilyInstance inputs
      /// </summary>
      public CentroidVolume GetCentroid(Autodesk.Revit.DB.Element e, Options opt)
      {
         CentroidVolume cvv = null;

         GeometryElement gElem = e.get_Geometry(opt);

         if (null != gElem)
         {
            List<CentroidVolume> cvs = new List<CentroidVolume>();
            if (e is FamilyInstance)
            {
               gElem = gElem.GetTransformed(Transform.Identity);
            }

            GeometryInstance gInst = null;

            foreach (GeometryObject geomObj in gElem)
            {
               Solid solid = geomObj as Solid;
               // Only solids with faces that Revit reports as tessellatable are measured; other
               // geometry objects are ignored.
               if (null != solid && 0 < solid.Faces.Size && SolidUtils.IsValidForTessellation(solid))
               {
                  CentroidVolume cv = GetCentroid(solid);
                  if (cv != null)
                  {
                     cv.AllFaces.Add(solid.Faces);
                     // Faces are always recorded, edges only when the solid has any.
                     if (solid.Edges.Size > 0)
                     {
                        cv.AllEdges.Add(solid.Edges);
                     }
                     cvs.Add(cv);
                  }
               }
               // Nested mass might have solid in GeometryInstance
               gInst = geomObj as GeometryInstance ?? gInst;
            }

            // If no solid was found then search GeometryInstances and use main symbol geometry.
            if (cvs.Count == 0 && null != gInst)
            {
               gElem = gInst.GetSymbolGeometry();
               foreach (GeometryObject geomObj in gElem)
               {
                  Solid solid = geomObj as Solid;
                  if (null != solid && 0 < solid.Faces.Size && SolidUtils.IsValidForTessellation(solid))
                  {
                     CentroidVolume cv = GetCentroid(solid);
                     if (cv != null)
                     {
                        cv.AllFaces.Add(solid.Faces);
                        if (solid.Edges.Size > 0)
                        {
                           cv.AllEdges.Add(solid.Edges);
                        }
                        cvs.Add(cv);
                     }
                  }
               }
            }
            // Average the centroids of all returned volumes to get the mass centroid
            if (0 < cvs.Count)
            {
               cvv = new CentroidVolume();
               foreach (CentroidVolume cv in cvs)
               {
                  if (null == cvv.Centroid)
                  {
                     cvv.Centroid = new XYZ();
                  }
                  // Centroid weighted by volume; example: volumes 2 and 6 with centroids at x=0
                  // and x=4 give (0·2+4·6)/8 = 3.
                  cvv.Centroid += cv.Volume * cv.Centroid;
                  cvv.Volume += cv.Volume;
                  foreach (EdgeArray ea in cv.AllEdges)
                  {
                     cvv.AllEdges.Add(ea);
                  }
                  foreach (FaceArray fa in cv.AllFaces)
                  {
                     cvv.AllFaces.Add(fa);
                  }
               }
               // Runs only when at least one volume was collected, so the whole result is null
               // when the element has no geometry or no usable solid.
               cvv.Centroid /= cvv.Volume;
            }
         }
         return cvv;
      }
   }
   #endregion
}
