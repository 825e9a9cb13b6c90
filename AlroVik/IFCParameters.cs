/*
 * Writes IFC export values into Revit families and element types. ZetIfcExportAs passes the class
 * and type values to ZetIFCParameter, which finds or creates a string family parameter of that
 * name and sets it, but only when ProjectParameterBestaat finds no project parameter of that name
 * or Forced is true. ZetIFCParameters instead writes straight into existing, writable parameters
 * of an ElementType. Exceptions in both writers are caught and dropped.
 */
using Autodesk.Revit.DB;

using ZenneZo;
using DhRevitCommonUI;
using SharedParameters;

namespace AlroVik
{
	public static class IFCParameters
	{
		/// <summary>
		/// Walks the project's parameter bindings for a definition with exactly this name; null doc
		/// or a family document gives false. When nothing matches, def holds the last definition
		/// visited (null only with no bindings), so test the return value, not def.
		/// </summary>
		public static bool ProjectParameterBestaat(Document doc, string ParameterNaam, ref Definition def)
		{
			bool Gevonden = false;
			def = null;
			if (null != doc)
			{
				if (!doc.IsFamilyDocument)
				{
					DefinitionBindingMapIterator iterator = doc.ParameterBindings.ForwardIterator();
					iterator.Reset();
					while (iterator.MoveNext())
					{
						ElementBinding elem = iterator.Current as ElementBinding;
						def = iterator.Key;
						if ((null != def) && (def.Name== ParameterNaam))
						{
							Gevonden = true;
							break;
						}
					}
				}
			}
			return Gevonden;
		}

		/// <summary>
		/// Reads IfcExportAs from the project information; with doc null it returns null and leaves
		/// IFCExportAsValue as passed in.
		/// </summary>
		static Parameter InqIfcExportAs(Document doc, ref string IFCExportAsValue)
		{
			Parameter par = null;
			if (null != doc)
			{
				ProjectInfo pi = doc.ProjectInformation;
				IFCExportAsValue = string.Empty;
				par = pi.LookupParameter(ParmIfcExportAs());  
				if (null != par)
				{
					IFCExportAsValue = par.AsString();
				}
			}
			return par;
		}

		public static string ParmIfcExportAs()
		{
			return "IfcExportAs";
		}


		public static string ParmIfcExportType()
		{
			// IfcExportType als parameter staat voor een IFC type(naam) volgens gedocumenteerde standaarden.
			return "IfcExportType";
		}


		public static void ZetIfcExportAs(Document ProjDoc, Document FamDoc, string WaardeIfcClass, string WaardeIfcClassType, bool Forced = false)
		{
			ZetIFCParameter(ProjDoc, FamDoc, Forced, ParmIfcExportAs(), WaardeIfcClass);
			ZetIFCParameter(ProjDoc, FamDoc, Forced, ParmIfcExportType(), WaardeIfcClassType);
		}
		static void ZetIFCParameter(Document ProjDoc, Document FamDoc, bool Forced, string ParmName, string ParmValue)
		{
			// Nothing happens without both documents, with an invalid FamDoc or with an empty
			// value, so this path never clears an existing value.
			if ((null == ProjDoc) || (null == FamDoc) || (!FamDoc.IsValidObject))
			{
				return;
			}
			if (string.IsNullOrEmpty(ParmValue))
			{
				return;
			}
			try
			{
				Definition parmDefWaarIfcExportAs = null;
				bool ProjectParameterWaarIfcExportAsBestaat = ProjectParameterBestaat(ProjDoc, ParmName, ref parmDefWaarIfcExportAs);
				FamilyParameter famParmWaarIfcExportAs = null;
				FamilyParameter InstParmIfcMats = null;
				bool IfcMatMaakInstantie = false;
				if (!ProjectParameterWaarIfcExportAsBestaat | Forced | IfcMatMaakInstantie)
				{
					if (FamDoc.IsFamilyDocument)
					{
						// Lookup, creation and writing all need a family document, and the
						// FamilyManager calls need an open transaction there.
						famParmWaarIfcExportAs = FamDoc.FamilyManager.get_Parameter(ParmName);
					}

					if (null == famParmWaarIfcExportAs || IfcMatMaakInstantie)
					{
						if (!IfcMatMaakInstantie)
						{
							bool ParmGroup = false;

							// A missing parameter is first sought as a shared parameter; if that
							// gives null, a text parameter in the PG_TEXT group is added through
							// FamMgrAddParameter.
							famParmWaarIfcExportAs = SharedParametersBeheer.GetSharedParamEnVoegToeAanFam(FamDoc, SharedParameters.SharedParametersBeheer.SharedParamFileType.SPF_Invalid, ParmName, ParmGroup, false);
						}
						if (null == famParmWaarIfcExportAs && FamDoc.IsFamilyDocument)
						{
							// param type has to be string to store entire IDB query value:
							famParmWaarIfcExportAs = ZenneZo.Utils.FamMgrAddParameter(
														FamDoc.FamilyManager,
														ParmName,
														BuiltInParameterGroup.PG_TEXT, "Text", true);
						}
					}
					if ((null != famParmWaarIfcExportAs) 
						&& (famParmWaarIfcExportAs.StorageType == StorageType.String) 
						&& FamDoc.IsFamilyDocument && famParmWaarIfcExportAs.UserModifiable)
					{
						// Any formula is removed first so the fixed value can be set; non-string
						// or non-modifiable parameters are not written.
						FamDoc.FamilyManager.SetFormula(famParmWaarIfcExportAs, null);
						FamDoc.FamilyManager.Set(famParmWaarIfcExportAs, ParmValue);
					}
					if (IfcMatMaakInstantie && InstParmIfcMats != null && InstParmIfcMats.StorageType == StorageType.String
						&& FamDoc.IsFamilyDocument)
					{
						FamDoc.FamilyManager.Set(InstParmIfcMats, ParmValue);
					}
				}
			}
			catch (System.Exception ex)
			{
				string er = ex.Message;
			}

		}

		public static bool ZetIFCParameters(ElementType elemtype, string WaardeIfcClass, string WaardeIfcClasseType)
		{
			if ((null == elemtype) || !elemtype.IsValidObject)
			{
				return false;
			}
			bool ConsideredSuccessfull = false;
			try
			{
				// Eerst de standaard mappingen.
				Parameter IFCExportAs = elemtype.get_Parameter(ParmIfcExportAs());
				if ((null != IFCExportAs) && (!IFCExportAs.IsReadOnly))
				{
					IFCExportAs.Set(WaardeIfcClass);
				}

				// IFCClass receives the same class value as IfcExportAs; absent or read-only
				// parameters are skipped without error.
				Parameter IFClass = elemtype.get_Parameter("IFCClass");
				if ((null != IFClass) && (!IFClass.IsReadOnly))
				{
					IFClass.Set(WaardeIfcClass);
				}
				// An empty type value leaves IfcExportType unchanged.
				if (!string.IsNullOrEmpty(WaardeIfcClasseType))
				{
					Parameter IFCExportType = elemtype.get_Parameter(ParmIfcExportType());
					if ((null != IFCExportType) && (!IFCExportType.IsReadOnly))
					{
						IFCExportType.Set(WaardeIfcClasseType);
					}
				}
			}
			catch (System.Exception ex)
			{
				string Foutmelding = ex.Message;
				ConsideredSuccessfull = false;
			}

			return ConsideredSuccessfull;
		}
	}//class IFCParameters
}
