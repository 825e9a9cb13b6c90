/*
 * Exposes a joinable object's Revit element, material name, material width, plane and solid, plus
 * a validity check.
 */
using Autodesk.Revit.DB;

namespace RevitDBBImport
{
	public interface IRevitJoinable
	{
		bool valid();

		Element getElement();

		string getMaterial(Autodesk.Revit.DB.Document doc);

		double getWidthOfMaterial();

		Autodesk.Revit.DB.Plane getPlane();

		Autodesk.Revit.DB.Solid getSolid();
	}
}
