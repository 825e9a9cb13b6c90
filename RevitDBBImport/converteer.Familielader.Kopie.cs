/*
 * Turns the message's 3D model into Revit family content. It picks the material and 3D stamp from
 * the message's elements and builds or reuses a Revit Material, which is put on sweeps. It also
 * prepares profile families: it makes a profile document from a template or empties an existing
 * one, loads it into the family document, and links it to a sweep with a name and a flip setting.
 * The methods share fields such as materiaalId, stijlDefId, stempeltje3DWeergave, stat and the
 * static ElementMaterial, so values set by one call feed the next. A recursive walk over CSG trees
 * collects the transformed base faces and holes of extrusions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhBerichtenService;
using DhGeometrie;
using AlroVik;
using System;
using System.Collections.Generic;
using System.IO;
using SolbeDex;
using TelteNor;
using Autodesk.Revit.Exceptions;
using ZenneZo;
using DhRevitDBBCommon.Materialen;
using DhGeometrieBewerkingen;
using System.Linq;

namespace RevitDBBImport
{
	public partial class converteer
	{
		public bool GeefMateriaalVanBericht(bool materiaalvastleggen = false)
		{
			bool result = false;
			if (Bericht == null || Bericht.Inhoud == null)
				return result;
			
			DhGeGeometrie c = Bericht.Inhoud.Container;
			if (c == null)
				return result;
			
			// Each element overwrites the three id fields. The loop stops at the first element
			// whose style definition has a 3D stamp. If no element has one, the fields hold the
			// last element's ids and stempeltje3DWeergave keeps its earlier value.
			foreach (DhGeElement ge in c.Model3D)
			{
				materiaalId = ge.MateriaalId;
				stijlDefId = ge.StijlDefObjectId;
				stijlObjectId = ge.StijlObjectId;

				DhGeAfbeeldstijlDefinitie stijldef = c.AfbeeldDefinities[stijlDefId] as DhGeAfbeeldstijlDefinitie;
				
				if (stijldef.Stempel3D != null)
				{
					stempeltje3DWeergave = stijldef.Stempel3D;

					break;
				}
			}
			
			// Only on request is a material built in ProjectDocument, from the fields the loop
			// just set.
			if (materiaalvastleggen)
				GeefElementMateriaal(ProjectDocument, materiaalId, stijlDefId, stijlObjectId, stempeltje3DWeergave);

			return result;
		}
		
		/// <summary>
		/// Looks up the raw-material properties for materiaalId, falls back to a CadCode match, and
		/// then has MaakMaterialVanDhg build the Revit material in doc.
		/// </summary>
		public Material GeefElementMateriaal(Document doc, DhGeObjectId materiaalId, Guid stijlDefId, Guid stijlObjectId, DhGeAfbeeldStempel3D stempeltje3DWeergave, bool forceerTekenstijlDef = false)
		{
			DhGeGeometrie container = Bericht.Inhoud.Container;

			m_DhgMateriaal = new DhgRevitMateriaal
			{
				GrondstofEigenschappen = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen, materiaalId.Id)
            };
			
			// The fallback runs when the lookup found nothing. It also runs when the entry found
			// has no CadCode and the raw-material dictionary is not empty.
			if (m_DhgMateriaal.GrondstofEigenschappen == null || (string.IsNullOrEmpty(m_DhgMateriaal.GrondstofEigenschappen.CadCode) && BCBGrondstoffenEigenschappen != null && BCBGrondstoffenEigenschappen.Count > 0))
			{
				string cadCode = string.Empty;
				// The property "CadCode_Grondstof" gives the code to look for. The first raw
				// material with an equal CadCode replaces the properties; with no match they stay
				// as found, possibly null.
				EigenschapDh eigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == "CadCode_Grondstof");
				
				if (eigenschap != null)
					cadCode = eigenschap.Waarde.ToString();
				
				if (!string.IsNullOrEmpty(cadCode) && BCBGrondstoffenEigenschappen != null)
				{
					foreach (DhRvGrondstofEigenschappen grondstof in BCBGrondstoffenEigenschappen.Values)
					{
						if (grondstof.CadCode == cadCode)
						{
							m_DhgMateriaal.GrondstofEigenschappen = grondstof;
							break;
						}
					}
				}
			}

			Material mt = DhRvDhgMatNaarRevit.MaakMaterialVanDhg(doc, materiaalId.Id, container, stijlDefId, stijlObjectId, stempeltje3DWeergave, m_DhgMateriaal.GrondstofEigenschappen, Guid.Empty, string.Empty, forceerTekenstijlDef);
			// The static ElementMaterial is replaced only when it is unset or its Revit object is
			// no longer valid. Later calls therefore return a fresh mt while the cache keeps the
			// first valid material.
			if (ElementMaterial == null || !ElementMaterial.IsValidObject)
			{
				converteer.ElementMaterial = mt;

				if (m_DhgMateriaal != null)
					m_DhgMateriaal.ZetEigenschappen(doc, materiaalId.Id, container, stijlDefId, stijlObjectId, stempeltje3DWeergave, m_DhgMateriaal.GrondstofEigenschappen, Guid.Empty, string.Empty);
			}

			return mt;
		}

		/// <summary>
		/// The material is taken in this order: the one passed in, then a newly built one, then the
		/// cached ElementMaterial. An exception from Set is swallowed and leaves the result false.
		/// </summary>
		public bool ZetMaterialOpSweep(Document famDocument, DhGeObjectId materiaalId, Material material, Sweep sweep, 
			Guid stijlDefId, Guid stijlObjectId, DhGeAfbeeldStempel3D stempeltje3DWeergave)
		{
			bool result = false;
			
			if (material == null)
				material = GeefElementMateriaal(famDocument, materiaalId, stijlDefId, stijlObjectId, stempeltje3DWeergave);
			
			if (material == null)
				material = converteer.ElementMaterial;
			
			if (material != null && sweep != null)
			{
				Parameter sweepMat = sweep.get_Parameter(BuiltInParameter.SWEEP_MATERIAL);
				
				if (sweepMat != null && !sweepMat.IsReadOnly)
				{
					try
					{
						sweepMat.Set(material.Id);
						MateriaalIsGezet = true;
						result = true;
					}
					catch (Exception exc)
					{
						exc.ToString();
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// Needs a modifiable document and a transaction recorded in stat as Started. It returns
		/// true even when the flip parameter is missing or read-only.
		/// </summary>
		private bool ZetProfileFlipped(Document famDocument, Sweep sweep, bool flip)
		{
			bool result = false;
			
			try
			{
				if (!famDocument.IsModifiable || stat != TransactionStatus.Started)
					return false;
				
				Parameter paramFlipped = sweep.get_Parameter(BuiltInParameter.SWEEP_FLIP_PROFILE_MANUAL);
				
				if (paramFlipped != null && !paramFlipped.IsReadOnly)
				{
					if (flip)
						paramFlipped.Set(1);
					else
						paramFlipped.Set(0);
				}
				
				result = true;
			}
			catch (Exception exc)
			{
				exc.ToString();
			}
			
			return result;
		}
		
		/// <summary>
		/// Under the same transaction guard, it can rename the profile family to a name from
		/// GeefFamilyNaamProfile, which may advance Volgnr. Only the first symbol is handled: it
		/// becomes the sweep's profile if it differs, gets the flip, and may take the description
		/// as its name. A family without symbols gives false.
		/// </summary>
		private bool KoppelProfielEnOmschrijving(Document famDocument, Family profileFam, Sweep sweep, bool WijzigProfileNaam, string omschrijving, ref int Volgnr, bool flip)
		{
			bool result = false;
			
			try
			{
				if (!famDocument.IsModifiable || stat != TransactionStatus.Started)
					return false;
				
				if (WijzigProfileNaam)
				{
					string profileNaam = GeefFamilyNaamProfile(famDocument, ref Volgnr, omschrijving);
					
					if (profileNaam != profileFam.Name)
						profileFam.Name = profileNaam;
										
				}
								
				foreach (ElementId eId in profileFam.GetFamilySymbolIds()) // Hoort maar 1 Te zijn 
				{
					Parameter paramProfile = sweep.get_Parameter(BuiltInParameter.SWEEP_PROFILE_SYMBOL);
					
					if (paramProfile != null && !paramProfile.IsReadOnly)
					{
						ElementId eIdOud = paramProfile.AsElementId();
						if (eIdOud != eId)
							paramProfile.Set(eId);
					}
					
					ZetProfileFlipped(famDocument, sweep, flip);
					
					if (!string.IsNullOrEmpty(omschrijving))
					{
						FamilySymbol fam = famDocument.GetElement(eId) as FamilySymbol;
						
						if (fam != null)
						{
							// Forbidden characters become '_' before the name is compared, so an
							// unchanged cleaned name is not set again.
							omschrijving = ZenneZo.Utils.VerwijderVerbodenKarakters(omschrijving, '_');
							
							if (fam.Name != omschrijving)
							{
								fam.Name = omschrijving;
							}
						}
					}
					
					result = true;
					break;
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
			
			return result;
		}

		/// <summary>
		/// Recursively combines each node's transform into the one passed down. The node kind is
		/// chosen by its exact type name, so subclasses of the two named types fall to the default
		/// branch.
		/// </summary>
		private void GeefGrondvlakkenVanExtrusies(DhGeRDFEngineConcept csgboomtop, DhGeOppervlakken grondvlakken, DhGeOppervlakken gaten, bool isGat, DhGeTransformatie transformatie)
		{
			transformatie *= csgboomtop.Transformatie;
			
			string typenaam = csgboomtop.GetType().ToString();
			
			switch (typenaam)
			{
				case "DhGeometrie.DhGePrimitivesCollection":
					
					DhGePrimitivesCollection primColl = csgboomtop as DhGePrimitivesCollection;
					
					for (int i = 0; i < primColl.Count; i++)
						GeefGrondvlakkenVanExtrusies(primColl[i], grondvlakken, gaten, isGat, transformatie);
					
					break;
				case "DhGeometrie.DhGeBooleanOperation":
					
					DhGeBooleanOperation boolop = csgboomtop as DhGeBooleanOperation;
					
					GeefGrondvlakkenVanExtrusies(boolop.EersteElement, grondvlakken, gaten, isGat, transformatie);
					
					// Once a branch is a hole it stays one for everything below it. Worked case:
					// Aftrekken(A, B) with isGat false sends A's profile to grondvlakken and B's
					// to gaten.
					if (!isGat)
						isGat = (boolop.Type == DhGeBooleanOperationType.Aftrekken);
					
					GeefGrondvlakkenVanExtrusies(boolop.TweedeElement, grondvlakken, gaten, isGat, transformatie);
					
					break;
					
				default:
					if (csgboomtop is DhGeExtrudedPolygon)
					{
						// The axes-only part of the accumulated transform is built with a zero
						// origin. Applying the full transform and then this part's inverse undoes
						// the orientation while keeping the accumulated offset.
						DhGePunten windingaten = transformatie.GeefKolommen();
						DhGeTransformatie routeOmwvlak = new DhGeTransformatie(windingaten[0], windingaten[1], windingaten[2], new DhGePunt());

						// The profile is copied so the model's own polygon is not transformed.
						DhGePolygoon ab = (csgboomtop as DhGeExtrudedPolygon).Profiel.Copy() as DhGePolygoon;
						((DhGePolylijn)ab).Transformeer(transformatie);
						((DhGePolylijn)ab).Transformeer(routeOmwvlak.Inverteer());

						if (!isGat)
							grondvlakken.Add(new DhGeOppervlak(ab));
						else
							gaten.Add(new DhGeOppervlak(ab));
					}
					
					break;
			}
		}
		
		/// <summary>
		/// Opens the profile family for editing and deletes all its curve elements in one
		/// transaction, with the status kept in stat. It commits through the failure preprocessor
		/// only if some delete reported removed ids, and otherwise rolls back. The opened document
		/// is returned either way.
		/// </summary>
		private Document MaakProfielLeeg(Document famDocument, FamilySymbol profileSymbol)
		{
			Document profDoc = famDocument.EditFamily(profileSymbol.Family);
			
			Transaction subtrans = new Transaction(profDoc);
			stat = subtrans.Start("BCB: Maak profiel leeg");
			
			List<Element> refs = ZenneZo.Utils.GetElementsOfType(profDoc, typeof(CurveElement));
			
			bool doorgaan = false;
			
			foreach (CurveElement cve in refs)
			{
				ICollection<ElementId> ids;

				ZenneZo.RevitVersieOndersteuning.delete(profDoc, cve, out ids);
				
				if (ids.Count > 0)
					doorgaan = true;
			}
			
			if (doorgaan)
			{
				FailureHandlingOptions failureOptions = subtrans.GetFailureHandlingOptions();
				failureOptions.SetFailuresPreprocessor(new FailurePreproccessor());
				
				stat = subtrans.Commit(failureOptions);
			}
			else
				stat = subtrans.RollBack();
			
			return profDoc;
		}
		
		/// <summary>
		/// Loads profDoc into famDocument. When CloseProfDoc is set, profDoc is closed without
		/// saving on success and on failure alike. A null profDoc gives true with profileFam null.
		/// </summary>
		private bool HaalProfileInDocument(Document profDoc, Document famDocument, out Family profileFam, bool CloseProfDoc = true)
		{
			profileFam = null;
			
			if (profDoc != null)
			{
				try
				{
					profileFam = profDoc.LoadFamily(famDocument, new ZenneZo.Utils.myLoadOptions());
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException exin)
				{
					exin.ToString();
					if (CloseProfDoc)
						profDoc.Close(false);
					return false;
				}
				catch (Exception exc)
				{
					exc.ToString();
					if (CloseProfDoc)
						profDoc.Close(false);
					return false;
				}
				
				if (CloseProfDoc)
					profDoc.Close(false);
			}
			
			return true;
		}
		
		/// <summary>
		/// Keeps the first sweepvolgnummer sweeps in collector order and removes the rest. Worked
		/// case: with 5 sweeps and sweepvolgnummer 3, the 4th and 5th go. A sweep that cannot be
		/// deleted is hidden from plan views instead.
		/// </summary>
		private bool VerwijderOvertolligeSweeps(Document famDocument, int sweepvolgnummer)
		{
			if (famDocument == null)
				return false;
			bool result = false;
			
			List<Element> elmts = ZenneZo.Utils.GetElementsOfType(famDocument, typeof(Sweep));
			
			if (elmts.Count > sweepvolgnummer)
			{
				int iTeller = 0;
				
				foreach (Sweep sweep in elmts)
				{
					iTeller++;
					
					if (iTeller > sweepvolgnummer && sweep != null)
					{
						bool doorgaan = false;
						try
						{
							famDocument.Delete(sweep.Id);
							result = true;
						}
						catch (Exception exc)
						{
							exc.ToString();
							doorgaan = true;
						}
						
						if (doorgaan)
						{
							try
							{
								Parameter param = sweep.get_Parameter(BuiltInParameter.FAM_SHOW_IN_PLAN_VIEWS);
								
								if (param != null && !param.IsReadOnly)
								{
									param.Set(0);
									result = true;
								}
							}
							catch (Exception exc)
							{
								exc.ToString();
							}
						}
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// The template folder comes from the project's application and the document is created by
		/// the family's application. If "Metric Profile.rft" is missing, the English subfolder is
		/// tried, unless the path already contains "English".
		/// </summary>
		private Document LaadNieuwProfileDocument(Document famDocument, Document ProjectDocument)
		{
			Document profDoc = null;
			
			string s = ProjectDocument.Application.FamilyTemplatePath;
			string msp = Path.Combine(s, "Metric Profile.rft");

			if (!File.Exists(msp) && !msp.Contains("English"))
			{
				s = s + "\\English";
				
				msp = Path.Combine(s, "Metric Profile.rft");
			}
			
			try
			{
				profDoc = famDocument.Application.NewFamilyDocument(msp);
			}
			catch (Exception exc)
			{
				if (exc != null)
				{
                    try
                    {
						// This fallback uses the same folder s, so it may be the English
						// subfolder. If this also fails, null is returned.
						msp = Path.Combine(s, "Profile.rft");
						profDoc = famDocument.Application.NewFamilyDocument(msp);
					}
					catch (Exception exc2)
					{
						exc2.Message.ToString();
					}
				}
			}

			return profDoc;
		}

		public bool Forceer1Schaal
		{
			get => m_Forceer1Schaal;
			set => m_Forceer1Schaal = value;
        }

		// Cut Element
		private void CutElement(ElementId eSolid, ElementId eVoid, Document famDocument)
		{
			Element solid = famDocument.GetElement(eSolid);
			Element voidEx = famDocument.GetElement(eVoid);
			SolidSolidCutUtils.AddCutBetweenSolids(famDocument, solid, voidEx);
		}

		/// <summary>
		/// Keyed by a pair of model element and scale set, each holding the profile polygons for
		/// that combination.
		/// </summary>
		public Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> polygonenPerSchaalSet
		{
			get
			{
				return m_polygonenPerSchaalSet;
			}
			set { m_polygonenPerSchaalSet = value; }
			
		}
		
		/// <summary>
		/// Builds the dictionary from the message's whole Model3D. The overload below uses one
		/// given polygon; both replace the stored dictionary and pass 0 as the fifth argument.
		/// </summary>
		public void ZetPolygonenPerSchaalSet(bool ProfielCentreren, bool ProfielSpiegelen, double ProfielRotatie)
        {
			DhGeGeometrie container = Bericht.Inhoud.Container;
			m_polygonenPerSchaalSet = GeefProfielPolygonen(container.Model3D, null, ProfielCentreren, ProfielSpiegelen, 0, ProfielRotatie);
		}
		
		public void ZetPolygonenPerSchaalSet(DhGePolygoon oppervlak, bool ProfielCentreren, bool ProfielSpiegelen, double ProfielRotatie)
        {
			m_polygonenPerSchaalSet = GeefProfielPolygonen(null, oppervlak, ProfielCentreren, ProfielSpiegelen, 0, ProfielRotatie);
		}
	}
}
