/*
 * Returns the family parameter with a given name from a family document. If no such parameter
 * exists, it creates one through the FamilyManager, using the group, type and instance flag given.
 */
using Autodesk.Revit.DB;
using DhRevitAlgemeen;

namespace FamilyBeheer
{
	// ---------------------------------------------------------------------------
	public class ParameterBeheer
	{
		private const int RevitVersie = 2021;

		// --------------------------------------------
		public static FamilyParameter GeefFamilyParameter(Autodesk.Revit.DB.Document famDoc, FamilyManager famMgr, string ParamName, BuiltInParameterGroup Group, ParameterType ParamType, bool IsInstance)
		{
			FamilyParameter FamilyParameter = null;
			// Null is returned for a null, invalid or project document.
			if ((famDoc != null) && famDoc.IsValidObject && famDoc.IsFamilyDocument)
			{
				// A caller may pass null to use the document's own manager.
				if (famMgr == null) famMgr = famDoc.FamilyManager;
				FamilyParameter = famMgr.get_Parameter(ParamName); // zelfde als family.LookupParameter()
				if (FamilyParameter == null)
					FamilyParameter = FamMgrAddParameter(famMgr, ParamName, Group, ParamType, IsInstance);
			}

			return FamilyParameter;
		}

		// --------------------------------------------
		public static FamilyParameter FamMgrAddParameter(FamilyManager famMgr, string ParamName, BuiltInParameterGroup group, ParameterType type, bool Instance)
		{
			if (famMgr == null) return null;
			// Adding a parameter changes the family document, so Revit requires an open
			// transaction here.
			return famMgr.AddParameter(ParamName, group, type, Instance);
		}
	}
}
