/*
 * Captures parameters of Revit elements and later writes them back. GebruikersParametersPerElement
 * collects, for each element id, its project parameters and family type and instance parameters
 * fetched with a name list built from fixed names plus the names in an EigenschapVanDh, storing
 * the three sets in one GebruikersParameters. HerstelProjectParameters writes the project sets
 * onto family instances inside its own transaction, and HerstelGebruikersParameters recreates and
 * fills the family sets in a family document. Both methods empty the sets they write, so a second
 * call writes nothing for those elements.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using ZenneZo;
using DhRevitCommonUI;
using SharedParameters;

namespace AlroVik
{
	/// <summary>
	/// Holds one element's id and three parameter sets as given; the getters return the same set
	/// objects, which the restore methods clear.
	/// </summary>
	public class GebruikersParameters
	{
		private ParameterSet mProjTypeParamsMetWaarde;
		private ParameterSet mGebruikersFamParams;
		private ParameterSet mGebruikersFamInstParams;
		private ElementId mElemId;
		public ElementId ElemId
		{
			get
			{
				return mElemId;
			}
		}
		public ParameterSet ProjTypeParamsMetWaarde
		{
			get
			{
				return mProjTypeParamsMetWaarde;
			}
		}
		public ParameterSet GebruikersFamParams
		{
			get
			{
				return mGebruikersFamParams;
			}
		}
		public ParameterSet GebruikersFamInstParams
		{
			get
			{
				return mGebruikersFamInstParams;
			}
		}

		public GebruikersParameters(ElementId ElemId, ParameterSet ProjTypeParamsMetWaarde, ParameterSet GebruikersParams, ParameterSet GebruikersInstParams)
		{
			mElemId = ElemId;
			mProjTypeParamsMetWaarde = ProjTypeParamsMetWaarde;
			mGebruikersFamParams = GebruikersParams;
			mGebruikersFamInstParams = GebruikersInstParams;
		}
	}
	public class GebruikersParametersPerElement
	{
		List<GebruikersParameters> mGebruikersParametersPerElement = new List<GebruikersParameters>();
		public List<GebruikersParameters> GebruikersParametersPerEle
		{
			get
			{
				return mGebruikersParametersPerElement;
			}
		}

		public GebruikersParametersPerElement(Document doc, List<ElementId> Instanties, EigenschapVanDh BCBEigenschappen)
		{
			// The lookup names begin with "materiaal", "BCB WUID" and both IFC parameter names,
			// followed by every Naam from Eigenschappen and DhSharedParameters; duplicates are
			// kept.
			List<string> parmNamen = new List<string>();
			parmNamen.Add("materiaal");
			parmNamen.Add("BCB WUID");
			parmNamen.Add(IFCParameters.ParmIfcExportAs());
			parmNamen.Add(IFCParameters.ParmIfcExportType());
			foreach (EigenschapDh ene in BCBEigenschappen.Eigenschappen)
			{
				parmNamen.Add(ene.Naam);
			}
			foreach (EigenschapDh ene in BCBEigenschappen.DhSharedParameters)
			{
				parmNamen.Add(ene.Naam);
			}

			foreach (ElementId elemid in Instanties)
			{
				Element elem = doc.GetElement(elemid);
				ParameterSet paramsMetWaarde = ProjectUtils.GetProjectParameters(doc, elem);
				ParameterSet gebruikersParams = new ParameterSet();
				ParameterSet gebruikersInstParams = new ParameterSet();
				// The empty sets made above are replaced by these results; the false call's set is
				// stored and later restored as type parameters, the true call's as instance
				// parameters.
				gebruikersParams = ZenneZo.Utils.GetGebruikerFamilyParameters(doc, elem, parmNamen, false);
				gebruikersInstParams = ZenneZo.Utils.GetGebruikerFamilyParameters(doc, elem, parmNamen, true);
				GebruikersParameters Info = new GebruikersParameters(elem.Id, paramsMetWaarde, gebruikersParams, gebruikersInstParams);
				mGebruikersParametersPerElement.Add(Info);
			}
		}

		#region Methods

		/// <summary>
		/// Calls DBBTransaction in the order Create, Start, Commit, so all writes share one
		/// transaction; only FamilyInstance elements are written and cleared, others keep their
		/// saved set.
		/// </summary>
		public void HerstelProjectParameters(Document doc)
		{
			DBBTransaction.Create(doc, "BCB: Zet parameters");
			DBBTransaction.Start("");

			foreach (GebruikersParameters gp in mGebruikersParametersPerElement)
			{
				Element elem = doc.GetElement(gp.ElemId);
				if (elem is FamilyInstance)
				{
					ZenneZo.Utils.SetParameters(null, elem as FamilyInstance, gp.ProjTypeParamsMetWaarde);
					gp.ProjTypeParamsMetWaarde.Clear();
				}
			}
			DBBTransaction.Commit();
		}

		/// <summary>
		/// FamDoc must be a family document with an open transaction, since FamilyManager changes
		/// need one; each failure is caught and that parameter skipped. With FamDoc null nothing is
		/// written or cleared, and a null famMgr is taken once from FamDoc and reused for later
		/// elements.
		/// </summary>
		public void HerstelGebruikersParameters(Document RevitDocument, FamilyManager famMgr, Document FamDoc)
		{
			foreach (GebruikersParameters gp in mGebruikersParametersPerElement)
			{
				if (FamDoc != null)
				{
					if (null == famMgr)
					{
						famMgr = FamDoc.FamilyManager;
					}
					foreach (Parameter param in gp.GebruikersFamParams)
					{
						try
						{
							// A parameter missing from the family is added, first as a shared
							// parameter when the source is shared, and otherwise, or if that gives
							// null, through FamMgrAddParameter with the same name, group and data
							// type as a type parameter.
							FamilyParameter NieuwParam = famMgr.get_Parameter(param.Definition.Name);
							if (null == NieuwParam)
							{
								bool makeInstance = false;

								if (param.IsShared)
								{
									NieuwParam = SharedParametersBeheer.GetSharedParamEnVoegToeAanFam(FamDoc, SharedParameters.SharedParametersBeheer.SharedParamFileType.SPF_Invalid, param.Definition.Name, makeInstance, false);
								}
								if (null == NieuwParam)
								{
									ForgeTypeId ftpeid = param.Definition.GetDataType();
									NieuwParam = ZenneZo.Utils.FamMgrAddParameter(famMgr, param.Definition.Name, param.Definition.ParameterGroup, ftpeid, false);
								}
							}
							if (null != NieuwParam)
							{
								// The value is copied by storage type, and StorageType.None is
								// skipped; FamilyManager.Set writes to the family's current type.
								switch (param.StorageType)
								{
									case StorageType.Double:
										double NieuwGetalWaarde = param.AsDouble();
										famMgr.Set(NieuwParam, NieuwGetalWaarde);
										break;
									case StorageType.Integer:
										int NieuwIntWaarde = param.AsInteger();
										famMgr.Set(NieuwParam, NieuwIntWaarde);
										break;
									case StorageType.ElementId:
										ElementId NieuwId = param.AsElementId();
										famMgr.Set(NieuwParam, NieuwId);
										break;
									case StorageType.String:
										string NieuwWaarde = param.AsString();
										famMgr.Set(NieuwParam, NieuwWaarde);
										break;
									default:
										break;
								}
							}
						}
						catch
						{
						}
					}
					gp.GebruikersFamParams.Clear();

					foreach (Parameter param in gp.GebruikersFamInstParams)
					{
						try
						{
							FamilyParameter NieuwParam = famMgr.get_Parameter(param.Definition.Name);
							if (null == NieuwParam)
							{
								// This is the same as the type loop except that the parameters are
								// added as instance parameters.
								bool makeInstance = true;

								if (param.IsShared)
								{
									NieuwParam = SharedParametersBeheer.GetSharedParamEnVoegToeAanFam(FamDoc, SharedParameters.SharedParametersBeheer.SharedParamFileType.SPF_Invalid, param.Definition.Name, makeInstance, false);
								}
								if (null == NieuwParam)
								{
									ForgeTypeId ftpeid = param.Definition.GetDataType();
									NieuwParam = ZenneZo.Utils.FamMgrAddParameter(famMgr, param.Definition.Name, param.Definition.ParameterGroup, ftpeid, makeInstance);
								}
							}
							if (null != NieuwParam)
							{
								switch (param.StorageType)
								{
									case StorageType.Double:
										double NieuwGetalWaarde = param.AsDouble();
										famMgr.Set(NieuwParam, NieuwGetalWaarde);
										break;
									case StorageType.Integer:
										int NieuwIntWaarde = param.AsInteger();
										famMgr.Set(NieuwParam, NieuwIntWaarde);
										break;
									case StorageType.ElementId:
										ElementId NieuwId = param.AsElementId();
										famMgr.Set(NieuwParam, NieuwId);
										break;
									case StorageType.String:
										string NieuwWaarde = param.AsString();
										famMgr.Set(NieuwParam, NieuwWaarde);
										break;
									default:
										break;
								}
							}
						}
						catch
						{
						}
					}
					gp.GebruikersFamInstParams.Clear();
				}
			}
		}
		#endregion
	}
}
