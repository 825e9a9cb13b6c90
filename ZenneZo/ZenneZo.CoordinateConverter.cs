/*
 * Extension and static helpers for Revit API objects. Points are compared with a fixed 0.0001
 * per-axis tolerance, and points and bounding boxes are scaled through Utils.FToM and Utils.MToF.
 * Other helpers find an element's location, read parameters by case-insensitive name, and wrap
 * Revit members, material and view setters, and ExtensibleStorage string fields. CompareDouble
 * underlies EqualsPoint, EqualsPointXY and LookupElement. GetLocation falls back to the
 * active-view bounding box, and the WC variants pass their results through FromAPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ZenneZo
{
	// Interface Three Letters ENGLISH
	// |	WGS			WGS84 Global Coordinates
	// |	PCS			Peilsch.Coords in Netherlands
	// |	ACS			Arbitrary Coordinates System of Building
	// |	RCS			Revit COords System 
	// |	DCS			Drafting Coordinates System of SheetSet print-outs
	//
	// Interface Three Letters Dutch
	// |	WGS			WGS84 Global Coordinaten
	// |	PCS			Peilsch.Coords in Nederland
	// |	ACS			Arbitraire Coordinaten Stelsel van Gebouw
	// |	RCS			Revit Coords Systeem 		
	// |	DCS			Draftin Coordinaten Systeem van SheetSet print-outs
	// |
	// Information Text is ENGLISH
	//

	public static class ExtensionMethods
	{
		//
		// Distance Helpers
		//
		public static double PointDistance(this XYZ Point1, XYZ Point2)
		{
			return GeoHelper.GetLength(Point1, Point2);
		}
		public static bool EqualsPoint(this XYZ Point1, XYZ Point2)
		{
			// Each axis must agree within CompareDouble's 0.0001, so points 0.00009 apart on every
			// axis still count as equal.
			if(CompareDouble(Point1.X, Point2.X) == 0 && CompareDouble(Point1.Y, Point2.Y) == 0 && CompareDouble(Point1.Z, Point2.Z) == 0)
			{
				return true;
			}
			return false;
		}


		//
		// Coordinate Helpers
		//

		// Simpler coördinate transformations

		// BoundingBox
		public static BoundingBoxXYZ FromAPI(this BoundingBoxXYZ Bounds)
		{
			// Only Min and Max are converted and copied; any Transform on the source box is not
			// carried into the new one.
			return new BoundingBoxXYZ
			{
				Min = Bounds.Min.FromAPI(),
				Max = Bounds.Max.FromAPI()
			};
		}
		public static BoundingBoxXYZ ToAPI(this BoundingBoxXYZ Bounds)
		{
			return new BoundingBoxXYZ
			{
				Min = Bounds.Min.ToAPI(),
				Max = Bounds.Max.ToAPI()
			};
		}
		public static BoundingBoxXYZ GetBounds(this Element el)
		{
			// The box is taken for the document's active view, so the result depends on which view
			// is active.
			return el.get_BoundingBox(el.Document.ActiveView);
		}

		public static BoundingBoxXYZ GetBoundsWC(this Element el)
		{
			return el.get_BoundingBox(el.Document.ActiveView).FromAPI();
		}

		public static XYZ GetLocation(this Element el)
		{
			XYZ Loc = null;

			// Only an exact FamilyInstance type takes this path, not a subclass, and only when its
			// Location is a LocationPoint.
			if (el.GetType() == typeof(FamilyInstance) && el.Location is LocationPoint) { Loc = (el.Location as LocationPoint).Point; }
			else { Loc = el.GetBounds().Min; }
			// Every other element uses the minimum corner of its active-view bounding box as its
			// location.
			return Loc;
		}

		public static XYZ GetLocationWC(this Element el)
		{
			return el.GetLocation().FromAPI();
		}

		// XYZ
		public static XYZ AddX(this XYZ Loc, double X)
		{
			return new XYZ(Loc.X + X, Loc.Y, Loc.Z);
		}
		public static XYZ AddY(this XYZ Loc, double Y)
		{
			return new XYZ(Loc.X, Loc.Y + Y, Loc.Z);
		}
		public static XYZ AddZ(this XYZ Loc, double Z)
		{
			return new XYZ(Loc.X, Loc.Y, Loc.Z + Z);
		}

		// FromAPI == From Revit
		// ToAPI == To Revits
		public static XYZ FromAPI(this XYZ Point)
		{
			// Each axis goes through Utils.FToM and is then divided by 1000. ToAPI mirrors this
			// with Utils.MToF and a multiply by 1000, so a round trip returns the input only if
			// those two helpers undo each other.
			return new XYZ(Utils.FToM(Point.X) / 1000d,
								Utils.FToM(Point.Y) / 1000d,
									Utils.FToM(Point.Z) / 1000d);
		}
		public static XYZ ToAPI(this XYZ Point)
		{
			return new XYZ(Utils.MToF(Point.X) * 1000d,
								Utils.MToF(Point.Y) * 1000d,
									Utils.MToF(Point.Z) * 1000d);
		}

		public static bool EqualsPointXY(this XYZ Point1, XYZ Point2)
		{
			if (CompareDouble(Point1.X, Point2.X) == 0 && CompareDouble(Point1.Y, Point2.Y) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reset comes before MoveNext so the walk starts at the first item; Current is cast with
		/// as, so a non-Element entry would be added as null.
		/// </summary>
		public static List<Element> ToList(this ElementSet elementSet) // convert C set to C list.
		{
			List<Element> lNewList = new List<Element>();
			ElementSetIterator itO = elementSet.ForwardIterator();
			itO.Reset();
			while (itO.MoveNext())
			{
				Element oElement = itO.Current as Element;
				lNewList.Add(oElement);
			}
			return lNewList;
		}
		public static IndependentTag LookupElement(this List<IndependentTag> Elements, LocationPoint locationPoint)
		{
			// Every tag must have a LocationPoint, since the chained as-casts otherwise give null
			// before Point is read; returns the first tag within tolerance, or null.
			return Elements.Where(c => ((c as Element).Location as LocationPoint).Point.EqualsPoint(locationPoint.Point)).FirstOrDefault();
		}

		public static int CompareDouble(this double d1, double d2)
		{
			// The tolerance is absolute, not scaled by magnitude. Example: 1.00005 against 1.0
			// gives 0, while 1.0002 against 1.0 gives 1.
			if (Math.Abs(d1 - d2) < 0.0001)
			{
				return 0;
			}
			else
			{
				if (d1 < d2)
				{
					return -1;
				}
				else
			if (d2 < d1)
				{
					return 1;
				}
			}
			return 0;
		}
		public static Parameter GetParameterNoCase(this Element el, String Name)
		{
			if (el == null) return null;
			// Both names are lower-cased and trimmed, so " Width" matches "width"; the first match
			// in the parameter set is returned, and null means there was none.
			return el.Parameters.OfType<Parameter>().Where(c => c.Definition.Name.ToLower().Trim() == Name.ToLower().Trim()).FirstOrDefault();
		}
		/// <summary>
		/// Same match as the Element overload, but fam must not be null because it is not checked
		/// here.
		/// </summary>
		public static Parameter GetParameterNoCase(this FamilyInstance fam, String Name)
		{
			return fam.Parameters.OfType<Parameter>().Where(c => c.Definition.Name.ToLower().Trim() == Name.ToLower().Trim()).FirstOrDefault();
		}
		public static double GetDoubleParameterNoCase(this FamilyInstance fam, String Name)
		{
			var Parameter = fam.GetParameterNoCase(Name);
			if(Parameter != null)
			{
				// The display string from AsValueString is parsed with the current culture, so
				// unit text or a null string makes double.Parse throw; a missing parameter gives
				// 0.0.
				return double.Parse(Parameter.AsValueString());
			}
			return 0.0;
		}
		public static int GetIntParameterNoCase(this FamilyInstance fam, String Name)
		{
			var Parameter = fam.GetParameterNoCase(Name);
			if (Parameter != null)
			{
				// Same parsing rule as the double reader; a display value with a decimal part or
				// unit text makes int.Parse throw.
				return int.Parse(Parameter.AsValueString());
			}
			return 0;
		}
		public static string GetStringParameterNoCase(this FamilyInstance FamInst, String Name)
		{
			var Parameter = FamInst.GetParameterNoCase(Name);
			if (Parameter != null)
			{
				return Parameter.AsString();
			}
			// A missing parameter gives an empty string, while a present one returns whatever
			// AsString gives.
			return "";
		}
		public static double GetDoubleParameterNoCase(this FamilySymbol fam, String Name)
		{
			var Parameter = fam.GetParameterNoCase(Name);
			if (Parameter != null)
			{
				return double.Parse(Parameter.AsValueString());
			}
			return 0.0;
		}
		public static int GetIntParameterNoCase(this FamilySymbol fam, String Name)
		{
			var Parameter = fam.GetParameterNoCase(Name);
			if (Parameter != null)
			{
				return int.Parse(Parameter.AsValueString());
			}
			return 0;
		}
		public static string GetStringParameterNoCase(this FamilySymbol fam, String Name)
		{
			var Parameter = fam.GetParameterNoCase(Name);
			if (Parameter != null)
			{
				return Parameter.AsString();
			}
			return "";
		}

		// Revit Version Independent Helpers
		public static Category getCategory(this Document projDoc, BuiltInCategory category)
		{
			return Category.GetCategory(projDoc, category);
		}

		public static Plane GetPlane(this ReferencePlane plan)
		{
			// In C# an instance method wins over an extension method, so plan.GetPlane() calls
			// ReferencePlane's own method rather than recursing. The same holds for the wrappers
			// below.
			return plan.GetPlane();
		}

		public static Reference GetPlaneReference(this Level lev)
		{
			return lev.GetPlaneReference();
		}
		public static Plane CreateNewPlane(XYZ nor, XYZ org)
		{
			return Plane.CreateByNormalAndOrigin(nor, org);
		}
		public static Reference GetReference(this ReferencePlane plan)
		{
			return plan.GetReference();
		}
		public static Curve GetCurve(this BoundarySegment seg)
		{
			return seg.GetCurve();
		}

		public static XYZ FaceNormal(this PlanarFace face)
		{
			return face.FaceNormal;
		}

		public static Parameter get_Parameter(this Element fi, string v)
		{
			try
			{
				// First throws on an empty result, and the catch turns that, or any other
				// exception, into null; among same-named parameters the first is taken.
				return fi.GetParameters(v).First();
			}
			catch (Exception)
			{
			}
			return null;
		}
		public static Parameter get_Parameter(this ProjectInfo info, string v)
		{
			try
			{
				return info.GetParameters(v).First();
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static String getViewName(this View view)
		{
			String viewname = String.Empty;
			if (view != null) { viewname = view.Name; }
			return viewname;
		}

		public static ElementId getMaterialSurfacePatternID(this Material mat)
		{
			return mat.SurfaceForegroundPatternId;
		}
		public static ElementId getMaterialCutPatternID(this Material mat)
		{
			return mat.CutForegroundPatternId;
		}

		// New Method Appelation
		// Set -> ref void xxxName (setViewXxxName(ref View xxx))
		public static void setViewName(ref View view, string naam)
		{
			// Only the Name property is changed; the ref variable itself is never reassigned.
			view.Name = naam;
		}
		public static void setViewName(ref View3D view3D, string naam)
		{
			view3D.Name = naam;
		}
		public static void setViewName(ref ViewSection viewsection, string naam)
		{
			viewsection.Name = naam;
		}

		// Get -> ElementId xxxName
		// Set -> ref void xxxName (setViewXxxName(ref View xxx))
		public static void setMaterialCutPatternID(ref Material mat, ElementId id)
		{
			mat.CutForegroundPatternId = id;
		}

		public static void setMaterialSurfacePatternID(ref Material mat, ElementId id)
		{
			mat.SurfaceForegroundPatternId = id;
		}

		public static void setMaterialSurfacePatternColor(ref Material mat, Color kleur)
		{
			mat.SurfaceForegroundPatternColor = kleur;
		}
		public static void setMaterialCutPatternColor(ref Material mat, Color kleur)
		{
			mat.CutForegroundPatternColor = kleur;
		}

		public static void setEntityString(this Entity entity, Autodesk.Revit.DB.ExtensibleStorage.Field field, string value)
		{
			// A new default ForgeTypeId is passed because these Entity.Set and Get overloads take
			// a unit argument.
			var uit = new ForgeTypeId();
			entity.Set(field, value, uit);
		}
		public static void setEntityString(this Entity entity, string fieldname, string value)
		{
			var uit = new ForgeTypeId();
			entity.Set(fieldname, value, uit);
		}
		public static string getEntityString(this Entity entity, Autodesk.Revit.DB.ExtensibleStorage.Field field)
		{
			var uit = new ForgeTypeId();
			return (string)entity.Get<string>(field, uit);
		}
		public static string getEntityString(this Entity entity, string fieldname)
		{
			var uit = new ForgeTypeId();
			return (string)entity.Get<string>(fieldname, uit);
		}

	} // public static class ExtensionMethods
}
