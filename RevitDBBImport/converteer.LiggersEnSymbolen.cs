/*
 * Builds Revit family symbols for beams, linear strip elements and symbols from converted input.
 * Each builder creates or reopens a family document, draws geometry into it, binds family
 * parameters and loads the result into the project document. MaakLigger, MaakStrook3D and
 * MaakSymbool follow one pattern: pick a template name, open a new family document with
 * NieuwFamilyDocument, run edits inside the shared transaction field with its status kept in stat,
 * then hand the document to SaveFamilyEnLaadFamilyInstance. Because transaction and stat are class
 * fields reused by helpers such as VerwerkShowPreCut, steps check HasStarted or the status before
 * committing, and several steps commit and restart so nested family documents can be edited and
 * loaded back. RfaVanBCB instead opens an existing rfa path, renames its type and loads one
 * symbol, while small registry helpers read and write a stored symbol scale.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Forms = System.Windows.Forms;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using DhAppDhInfoLos;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Materialen;
using DhRevitDBBCommon.RoomArea;
using AlroVik;

using DhGeometrieBewerkingen; // abstracting the geometry calculation
using Document = Autodesk.Revit.DB.Document;

using Line = Autodesk.Revit.DB.Line;
using DhRevitDBBCommon.Family;

namespace RevitDBBImport
{
	public partial class converteer
	{
		/// <summary>
		/// Set only by MaakSymbool: reset to false at its start and set to true when the symbol
		/// drawing or conversion step reports failure.
		/// </summary>
		public bool ConversieFoutGedetecteerd
		{
			get
			{
				return m_ConversieFoutGedetecteerd;
			}
			private set
			{
				m_ConversieFoutGedetecteerd = value;
			}
		}
		public bool HernoemType
		{
			get
			{
				return m_HernoemType;
			}
			set
			{
				m_HernoemType = value;
			}
		}

		/// <summary>
		/// Used by MaakStrook3D as the type name passed to ZetFamilyType and, when not empty, as
		/// the rule name for the specific parameters and variant types; otherwise FamilyTypeNaam is
		/// used there.
		/// </summary>
		public string FamilyTypeName
		{
			get
			{
				return m_FamilyTypeName;
			}
			set
			{
				m_FamilyTypeName = value;
			}
		}

		/// <summary>
		/// Returns a beam family symbol. With an existing symbol and GebruikRfaBasis set, it first
		/// edits that family and reloads it; if the edit document cannot be opened, the existing
		/// symbol is returned as it is. When that path is not taken or does not succeed, a new
		/// family is built from the "BCB Ligger" template. Returns null when the template or new
		/// document is missing, geometry conversion fails, or committing the parameters throws.
		/// </summary>
		public FamilySymbol MaakLigger(DetailNiveau ProfielNaarProject, FamilySymbol Rfa = null)
		{
			FamilySymbol rfaFamilyType = Rfa;
			Document famDocument = null;
			// Tracks whether the family was reloaded or rebuilt; it decides whether a new family
			// is built below and whether the material and type checks at the end run.
			bool ControleerBrepFaces = false;
			// Becomes false only when the rfa-basis material step finds no structural material;
			// the final material assignment is then skipped.
			bool StandaardLijntype = true;
			bool isHertekenen = true;

            if ( Bericht.Afzender == ePostAdres.CADCoordinator )
            {
				// cad coordinator kiest geen schaal, maar gebruikt de schaal waarop de dbbimport staat ingesteld. 
	            Forceer1Schaal = true;
            }

            // Only this path tries to reuse the family that is already loaded in the project.
            if ( rfaFamilyType != null && GebruikRfaBasis )
			{
				// Aanpassen bestaande rfa-basis
				// Document van editable family openen

				try
				{
					// EditFamily can throw or return null; the fallback opens the family from
					// FileName when that file exists, and any exception leaves the document null.
					famDocument = ProjectDocument.EditFamily(rfaFamilyType.Family);
					// indien family openen niet kan lukt, probeer de family te openen via het bestandsnaam
					if(famDocument == null)
                    {
						string fullname = FileName;
						if(File.Exists(fullname))
                        {
							famDocument = ProjectDocument.Application.OpenDocumentFile(fullname);
                        }
                    }
				}
				catch (Exception ex)
				{
					string msg = ex.Message;
					famDocument = null;
				}
				// When neither way opens a document, the existing symbol is returned unchanged.
				if (famDocument == null)
				{
					return rfaFamilyType;
				}

				// Pasa de ligger parameter Show Precut aan
				ControleerBrepFaces = VerwerkShowPreCut(ref famDocument, true);
				// A true result from HernoemEnGeefProfielen also counts as success, so no new
				// family is built even if the reload in VerwerkShowPreCut returned false.
				if (HernoemEnGeefProfielen(this, famDocument, ProfielNaarProject))
				{
					ControleerBrepFaces = true;
				}
			}

            // Reached for a new beam, or when the rfa-basis edit neither reloaded nor adapted the
            // family.
            if (!ControleerBrepFaces)
			{
				FamilySymbol detailsymbool = null;
				// An empty template name stops the conversion with null.
				string resName = GeefLijnvormigSjabloon("BCB Ligger");
				if (string.IsNullOrEmpty(resName))
				{
					return null;
				}

				famDocument = NieuwFamilyDocument(resName);
				if (famDocument == null)
				{
					return null;
				}
				// Draws the 3D geometry into the new family document; false aborts with null
				// before any transaction is opened here.
				ControleerBrepFaces = converteer3DGeometrieNaarLigger(this, famDocument, ProfielNaarProject);

				if (!ControleerBrepFaces)
				{
					return null;
				}
				bool LoadFamily = false;
				// With Load false VerwerkShowPreCut returns false, so ControleerBrepFaces is false
				// from here on and the final material and type checks are skipped for this family.
				ControleerBrepFaces = VerwerkShowPreCut(ref famDocument, LoadFamily);

				bool StartTransaction = false;
				// A brand-new family, with no rfa basis or no existing symbol, gets its type,
				// material behaviour, shared flag and description set in a fresh transaction on
				// the new document.
				if (!GebruikRfaBasis || rfaFamilyType == null)
				{
					StartTransaction = true;
					transaction = new Transaction(famDocument, "BCB: Maak ligger");
					stat = transaction.Start();
					ZetFamilyType(famDocument, false, "");

					ZetMaterialBehaviour(famDocument);
					isHertekenen = false;


					// If making the family shared fails, SharedFamily is reset to what the
					// document reports.
					if (SharedFamily)
					{
						if (!MaakSharedFamily(famDocument))
						{
							SharedFamily = GetShared(famDocument);
						}
					}
					ZetOmschrijving(famDocument);
					// For a 2D conversion the pending changes are committed and a new transaction
					// started before the Right view's sketch plane is used; when that view has
					// none, a plane through the origin with the X axis as its normal is created.
					if(Is2DConversieGewenst)
					{ 
						stat = transaction.Commit();
						stat = transaction.Start();
						View planView = Utils.GetView(Utils.GetElementsOfType(famDocument, typeof(View)), "Right");
						SketchPlane skplane = planView.SketchPlane;
						if (skplane == null)
						{
							Plane extPlane = RevitVersieOndersteuning.CreateNewPlane(XYZ.BasisX, new XYZ(0, 0, 0));
							skplane = RevitVersieOndersteuning.createSketchPlane(famDocument, extPlane);
						}

						if(detailsymbool != null &&  skplane != null)
						{
							famDocument.FamilyCreate.NewFamilyInstance(XYZ.Zero, detailsymbool, skplane, StructuralType.NonStructural);
						}
					}
				}
				else if (rfaFamilyType != null)
				{
					// The rfa-basis branch first commits any transaction still open, because the
					// project's own family is opened for editing next.
					if (transaction != null && transaction.HasStarted())
					{
						stat = transaction.Commit();
					}

					// bij gebruik rfa-basis wordt de materiaal bijgewerkt
					if (isHertekenen)
					{
						bool IsValue;
						// The structural material found for the existing symbol sets
						// StandaardLijntype and is passed by name to ZetMaterialBehaviour; with no
						// material an empty name is passed.
						Material mt = StructuralMateriaalVastLeggen(ProjectDocument, rfaFamilyType, out IsValue);
						StandaardLijntype = mt != null;

						// Zet materiaal en behaviour
						Document eFamilyDoc = null;
						using (var PT = new PerfTimer("ProjectDocument.EditFamily"))
							eFamilyDoc = ProjectDocument.EditFamily(rfaFamilyType.Family);

						if (eFamilyDoc != null)
						{
							// The shared transaction field is reused; it is created here only when
							// null and started only when not already running.
							if (transaction == null)
							{
								transaction = new Transaction(eFamilyDoc);
							}

							if (!transaction.HasStarted())
							{
								stat = transaction.Start("BCB: Zet ligger eigenschappen");
							}

							string materialNaam = string.Empty;
							if (mt != null)
							{
								materialNaam = mt.Name;
							}

							bool resultaat = ZetMaterialBehaviour(eFamilyDoc, materialNaam);
							// Material changes are kept only when ZetMaterialBehaviour reports
							// success, otherwise rolled back; the transaction is then disposed and
							// cleared so the next step creates a new one.
							if (transaction.HasStarted())
							{
								if (resultaat)
								{
									stat = transaction.Commit();
								}
								else
								{
									stat = transaction.RollBack();
								}
							}
							transaction.Dispose();
							transaction = null;
						}
					}
				}

				// rfaAangepast starts true only when a transaction is still running here, which is
				// the case after the new-family branch left its changes uncommitted.
				bool rfaAangepast = stat == TransactionStatus.Started;

				// After the rfa branch the field is null, so a new transaction on famDocument is
				// made; the using block disposes it.
				if (transaction == null)
				{
					transaction = new Transaction(famDocument);
				}

				using (transaction)
				{
					if (transaction != null && !transaction.HasStarted())
					{
						stat = transaction.Start("BCB: Zet ligger eigenschappen");
					}

					// Declaration values are forced when the family already exists in the project
					// or was just set up here.
					bool forceerDeclaratieWaarde = familybestaatinproject || StartTransaction;

					// A non-empty StrucMaterialNaam adds a "materiaal" property to
					// BCBEigenschappen; an existing entry is left as it is, so repeated calls add
					// no duplicate.
					if (!string.IsNullOrEmpty(StrucMaterialNaam))
					{
						// gebruik de meegekregen parameternaam als materiaal
						EigenschapDh BCBWandStrucMateriaalEigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "materiaal").FirstOrDefault();
						// Toevoegen aan de collectie
						if (BCBWandStrucMateriaalEigenschap == null)
						{
							string paramelementen = string.Empty;
							BCBWandStrucMateriaalEigenschap = new EigenschapDh("materiaal", paramelementen, StrucMaterialNaam, "");
							BCBEigenschappen.Eigenschappen.Add(BCBWandStrucMateriaalEigenschap);
						}
					}
					// A true result means parameters were changed, so the transaction is committed
					// instead of rolled back.
					if (KoppelFamilyParameters(famDocument, forceerDeclaratieWaarde))
					{
						rfaAangepast = true;
					}

					try
					{
						// Changes are committed only when something was changed; an untouched
						// document is rolled back. An exception shows a dialog, rolls back and
						// returns null.
						if (stat == TransactionStatus.Started)
						{
							if (rfaAangepast == true)
							{
								stat = transaction.Commit();
							}
							else
							{
								stat = transaction.RollBack();
							}
						}
					}
					catch (Exception ex)
					{
						GeefExceptionDialoog(ex);
						if (stat == TransactionStatus.Started)
						{
							stat = transaction.RollBack();
						}
						return null;
					}
				}
				// ElementMaterial is cleared before the family is saved and loaded; a null result
				// from the load keeps the symbol passed in.
				ElementMaterial = null;
				FamilySymbol output = SaveFamilyEnLaadFamilyInstance(famDocument, false);
				if (output != null)
				{
					rfaFamilyType = output;
				}
			}
			EigenschapDh strucmatID = null;
            // The "Structural Material" property is looked up only when a structural material name
            // was given; its ParameterNaam drives a second material assignment below.
            if ( !string.IsNullOrEmpty(StrucMaterialNaam) )
            {
				strucmatID = BCBEigenschappen.Eigenschappen.Where( cata => cata.Naam == "Structural Material" ).FirstOrDefault();
            }
			string vasthoudFamName = string.Empty;
			if (rfaFamilyType!=null)
            {
				// The name is captured before the material steps and passed to
				// ControleerFamilyType.
				vasthoudFamName = rfaFamilyType.Name;
				// Material is assigned to the project symbol only after a successful reload and
				// when a material was found; the second call targets the parameter named by the
				// "Structural Material" property.
				if (ControleerBrepFaces && rfaFamilyType != null && StandaardLijntype)
				{
					bool aa;
					StructuralMateriaalVastLeggen(ProjectDocument, rfaFamilyType, out aa);
					if (strucmatID != null  && ! string.IsNullOrEmpty(strucmatID.ParameterNaam))
                    {
						bool IsValue = false;
						StructuralMateriaalVastLeggen(ProjectDocument, rfaFamilyType, out IsValue, strucmatID.ParameterNaam);
                    }
				}
			}

			// ControleerFamilyType may return a different symbol, which becomes the result; an
			// invalid or unnamed symbol is returned as it is.
			if (ControleerBrepFaces && rfaFamilyType != null && rfaFamilyType.IsValidObject && !string.IsNullOrEmpty(vasthoudFamName))
			{
				rfaFamilyType = ControleerFamilyType(famDocument, rfaFamilyType, vasthoudFamName);
			}
			return rfaFamilyType;
		}

		/// <summary>
		/// Turns the family's Show Precut in plan views off, inside its own transaction when the
		/// document is not already modifiable, and optionally loads the family into the project.
		/// Returns true only when Load is set and LoadFamily returns a family; with Load false or a
		/// null document it returns false. When a document is given it disposes and clears the
		/// shared transaction field, including one started by a caller.
		/// </summary>
		private bool VerwerkShowPreCut(ref Document famDocument, bool Load)
		{
			if (famDocument != null)
			{
				bool startedTransaction = false;
				if (famDocument.IsModifiable == false)
				{
					transaction = new Transaction(famDocument);
					stat = transaction.Start("BCB: Pas ligger parameter Show Precut aan");
					startedTransaction = stat == TransactionStatus.Started;
				}
				try
				{
					// Errors from setting the parameter are swallowed, so the commit and the
					// optional load still run.
					ZetShowFamilyPreCutInPlanViews(famDocument, false);
				}
				catch (Exception ex)
				{
					string msg = ex.Message;
				}
				finally
				{
					if (startedTransaction)
					{
						if (transaction != null && transaction.HasStarted())
						{
							stat = transaction.Commit();
						}
					}

					if (transaction != null)
					{
						transaction.Dispose();
						transaction = null;
					}
				}

				// Sla het ligger document op in revit project
				if (Load && ProjectDocument != null && ProjectDocument.IsValidObject)
				{
					// Loads the family into the project document with the custom load options; the
					// returned family decides the result.
					Family lggFamily = famDocument.LoadFamily(ProjectDocument, new ZenneZo.Utils.myLoadOptions());
					return lggFamily != null;
				}
			}
			return false;
		}

		/// <summary>
		/// Opens the family file at RfaPad, binds its parameters with forced declaration values,
		/// renames the current type to FamilyNaam, adds flip controls, then saves and closes it. It
		/// then loads the FamilyNaam symbol from the same path into the project. Progress is
		/// reported at 25, 40, 60 and 80 percent when a progress form is given, and the result
		/// carries the loaded symbol, which may be null.
		/// </summary>
		public ConversieResultaat RfaVanBCB(string RfaPad, FormVoortgang progress)
		{
			if (progress != null)
			{
				progress.ZetVoortgang(25, "Family openen");
			}

			Document famDocument = ProjectDocument.Application.OpenDocumentFile(RfaPad);
			transaction = new Transaction(famDocument, "BCB: Stel type naam in");
			transaction.Start();

			if (progress != null)
			{
				progress.ZetVoortgang(40, "koppelen familyparameters");
			}

			KoppelFamilyParameters(famDocument, true);

			if (famDocument.FamilyManager.CurrentType.Name != FamilyNaam)
			{
				try
				{
					famDocument.FamilyManager.RenameCurrentType(FamilyNaam);
				}
				catch (Exception ex)
				{
					// If renaming fails, FamilyNaam takes the current type name, so the later
					// LoadFamilySymbol asks for a type that exists.
					FamilyNaam = famDocument.FamilyManager.CurrentType.Name;
				}
			}

			if (progress != null)
			{
				progress.ZetVoortgang(60, "toevoegen flipcontrols");
			}

			using (var pt = new PerfTimer("voegFlipControlsToe"))
				VoegFlipControlsToe(null, famDocument);

			stat = transaction.Commit();
			// Close(true) saves the document to RfaPad, which the load below reads back from disk.
			famDocument.Close(true);

			if (progress != null)
			{
				progress.ZetVoortgang(80, "Family inladen");
			}

			FamilySymbol NewtypeFamSymb = null;

			// Loading into the project needs its own transaction on the project document.
			using (Transaction LoadTransact = new Transaction(ProjectDocument))
			{
				ZenneZo.Utils.myLoadOptions myLoadOpties = new ZenneZo.Utils.myLoadOptions();
				LoadTransact.Start("BCB: Laden FamilySymbol");

				using (var PT = new PerfTimer("DetailDoc.LoadFamily"))
					ProjectDocument.LoadFamilySymbol(RfaPad, FamilyNaam, myLoadOpties, out NewtypeFamSymb);

				LoadTransact.Commit();
			}
			return new ConversieResultaat(NewtypeFamSymb, Wuid, "", "", "");
		}

		/// <summary>
		/// Returns room data holding the first room tag found in the active view, or a null tag
		/// when the view has none.
		/// </summary>
		public DhRvRoomAreaData.RoomData MaakRuimte()
		{
			string familynaam_verwachting = FamilyNaam;
			int modelIndex = Bericht.ModelIndex;
			var inhoudContainer = Bericht.Inhoud.Container;

			// Ruimte id vinden
			View viewActif = ProjectDocument.ActiveView;
			FilteredElementCollector fec = new FilteredElementCollector(ProjectDocument, viewActif.Id);
			fec.WherePasses(new RoomTagFilter());
			RoomTag tag = fec.Count() > 0 ? fec.First() as RoomTag : null;
			DhRvRoomAreaData.RoomData retVal = new DhRvRoomAreaData.RoomData();
			retVal.tag = tag;
			return retVal;
		}

		/// <summary>
		/// Builds a linear swept family. It derives a Z rotation for the profile, chooses a line
		/// template, draws the sweep, and sets name, shared flag, type, description and parameters
		/// in one transaction. It then creates variant types and saves and loads the family.
		/// Returns null when no template or document is found, when MaakAlleenProfielFamily is set
		/// after the sweep is drawn, or when committing throws.
		/// </summary>
		public FamilySymbol MaakStrook3D(FormVoortgang progress, DetailNiveau ProfielNaarProject = DetailNiveau.Medium)
		{
			// Profiel normaal aanmaken op x-as
			bool UitgangspuntVoorzijdeProfiel = false;
			bool ControleerBrepFaces = true;
			double fDegToRad = 0;
			// The rotation is the first non-zero result of ProfileZ_Rotation over the name
			// build-up's description, then the message's Soort, then its Omschrijving; zero means
			// no rotation.
			if (FamilynameOpbouw != null)
			{
				fDegToRad = ProfileZ_Rotation(FamilynameOpbouw.Omschrijving);
			}
			if (Bericht != null && fDegToRad == 0)
			{
				fDegToRad = ProfileZ_Rotation(Bericht.Soort);
				if (fDegToRad == 0)
				{
					fDegToRad = ProfileZ_Rotation(Bericht.Omschrijving);
				}
			}
			string resName = String.Empty;
			// A SOLRADEX linear call picks its template directly, with the Void template when
			// Soort is "Void"; other calls resolve the name through GeefLijnvormigSjabloon.
			if (SOLRADEXAanroep && SOLRADEXAanroepType == eSOLRADEXAanroep.SOLRADEXLijnvormig)
			{
				// direct de sjabloonnaam kiezen
				resName = "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek.rft";
				if (Bericht.Soort == "Void")
				{
					resName = "BCB Algemeen Model Lijnvormig Void.rft";
				}
			}
			else
			{
				resName = GeefLijnvormigSjabloon(FamilySjabloonNaam);
				if (string.IsNullOrEmpty(resName))
				{
					return null;
				}
			}

			string s = resName;
			if (s.Contains("BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek"))
			{
				// voor lijnvormige strookelementen met verstek-snijding, controleer of polygonen is gevuld
				// indien aantal strekkingen groter is dan het aantal standaardprofielen, dan wordt extended family gebruikt.
				if (polygonenPerSchaalSet == null)
				{
					// Fills polygonenPerSchaalSet only when not computed yet, with the same flags
					// and rotation as the sweep.
					ZetPolygonenPerSchaalSet(UitgangspuntVoorzijdeProfiel, ControleerBrepFaces, fDegToRad);
				}
				// With more than three polygon sets the Ex template is used, but only if it
				// exists; otherwise the original name stays. For example, 4 sets and a present Ex
				// template give "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek Ex.rft"
				// after the extension step.
				if (polygonenPerSchaalSet != null && polygonenPerSchaalSet.Count > 3)
				{
					s = "BCB Algemeen Model Lijnvormig HoekVerdraaiing Verstek Ex";
					string srf = s;
					if (!familyTemplateBestaat(ref srf))
					{
						s = resName;
					}
				}

				resName = s;
			}
			// Names from every branch are made to end with .rft, so the Ex name without extension
			// becomes a template file name.
			if (!resName.EndsWith(".rft"))
			{
				resName += ".rft";
			}

			Document famDocument = NieuwFamilyDocument(resName);
			if (famDocument == null)
			{
				return null;
			}

			converteer3DGeometrieNaarSweepFam(this, famDocument, UitgangspuntVoorzijdeProfiel, fDegToRad, ProfielNaarProject);
			if (MaakAlleenProfielFamily) return null;

			transaction = new Transaction(famDocument);
			stat = transaction.Start("BCB: Maak family");

			// When the template is a Generic Models family but the name build-up carries another
			// category code, FileName is rebuilt from a copy with code _GM and no manufacturer,
			// keeping the original folder and extension; FamilynameOpbouw itself stays unchanged.
			if (famDocument.OwnerFamily.FamilyCategory.Name == "Generic Models" && FamilynameOpbouw != null && FamilynameOpbouw.CategoryCode != "_GM")
			{
				string name = Path.GetFileNameWithoutExtension(FileName);
				string FamNaam = string.Empty;
				string ext = Path.GetExtension(FileName);
				string path = Path.GetDirectoryName(FileName);
				FamilyNameOpbouw famOpbouwKopie = new FamilyNameOpbouw();
				famOpbouwKopie.CopyFrom(FamilynameOpbouw);
				famOpbouwKopie.Fabrikant = string.Empty;
				famOpbouwKopie.CategoryCode = "_GM";
				FamNaam = famOpbouwKopie.HerbouwFamilyName(false, true);
				FileName = Path.Combine(path, FamNaam);
				FileName += ext;
			}


			// Shared families are made only without an rfa basis; otherwise SharedFamily is
			// switched off.
			if (SharedFamily && !GebruikRfaBasis)
			{
				if (!MaakSharedFamily(famDocument))
				{
					SharedFamily = GetShared(famDocument);
				}
			}
			else
			{
				SharedFamily = false;
			}
			ZetFamilyType(famDocument, false, FamilyTypeName);
			ZetOmschrijving(famDocument);

			// Declaration values are forced only when the family does not yet exist in the
			// project.
			bool forceerDeclaratieWaarde = !familybestaatinproject;
			KoppelFamilyParameters(famDocument, forceerDeclaratieWaarde);

			// The rule name is FamilyTypeName, or FamilyTypeNaam when that is empty; the ref call
			// may change it before MaakVariantFamilyType uses it.
			string regelsNaam = FamilyTypeName;
			if (string.IsNullOrEmpty(regelsNaam))
			{
				regelsNaam = FamilyTypeNaam;
			}

			ControleerSpecifiekeParameters(famDocument, ref regelsNaam);
			try
			{
				if (transaction != null && transaction.HasStarted())
				{
					stat = transaction.Commit();
				}
			}
			catch (Exception ex)
			{
				GeefExceptionDialoog(ex);
				if (transaction != null && transaction.HasStarted())
				{
					stat = transaction.RollBack();
				}
				transaction.Dispose();
				return null;
			}
			// Variant types are created after the commit, then the family is saved and its symbol
			// loaded.
			MaakVariantFamilyType(famDocument, regelsNaam);
			return SaveFamilyEnLaadFamilyInstance(famDocument, true);
		}

		/// <summary>
		/// Reads the scale saved under "SOLRADEXRevitSymboolSchaal", falling back to the passed value
		/// when nothing is stored. A stored value of 0 or below, or text that does not parse,
		/// becomes 1; for example a stored "0" or "abc" yields 1, while no stored value with Schaal
		/// 50 yields 50.
		/// </summary>
		private static double GetSymboolSchaal(double Schaal)
		{
			double retVal;
			double origineleSchaalÖ = Schaal;
			double schaal = Schaal;
			try
			{
				string waardeAlsString = Schaal.ToString();
				string bewaardeWaardeAlsString = GetSOLRADEXRegistryString("SOLRADEXRevitSymboolSchaal", waardeAlsString);
				double.TryParse(bewaardeWaardeAlsString, out schaal);
				if (string.IsNullOrEmpty(bewaardeWaardeAlsString))
				{
					schaal = origineleSchaalÖ;
				}

				// de aanroep vanaf Autocad Symappl stuurt soms een slechte waarde. Vangen we hier op.
				if (schaal <= 0)
				{
					schaal = 1;
				}
				retVal = schaal;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
				// On any exception the passed scale is returned unchanged, without the correction
				// to 1.
				retVal = origineleSchaalÖ;
			}
			return retVal;
		}

		/// <summary>
		/// Writes a string value under the current user's SOLRADEX key. Returns false instead of
		/// throwing when the write fails.
		/// </summary>
		private static bool SetSOLRADEXRegistryString(string valueName, string Value)
		{
			bool retval = false;
			try
			{
				object ValueObj = Value;
				Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, ValueObj);
				retval = true;
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
				retval = false;
			}
			return retval;
		}

		private static string GetSOLRADEXRegistryString(string valueName, string defaultValue = "")
		{
			string regString = string.Empty;
			try
			{
				// Reads a string value from the current user's SOLRADEX key. A non-string value (for
				// example a DWORD) gives null through the "as" cast, and any exception yields an
				// empty string.
				object Value = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, defaultValue);
				// Registry.GetValue returns the default when the key exists but the value does
				// not, and null when the key itself is missing, which leaves the empty string.
				if (Value != null)
				{
					regString = Value as string;
				}
			}
			catch (Exception ex)
			{
				string msg = ex.Message;

			}
			return regString;
		}

		/// <summary>
		/// Builds a symbol family from either a shape-with-symbol template or a plain symbol
		/// template and returns the loaded symbol; an existing symbol with GebruikRfaBasis set is
		/// returned at once. The template's nested instances named symboolgroot, symboolklein,
		/// horDrsn and 3Dvorm decide how the 2D symbol is drawn. Afterwards 3D data is generated,
		/// parameters are bound and the family is saved and loaded. Null comes from a missing
		/// template or document, a failed transaction start or commit, or a failure while saving.
		/// </summary>
		public FamilySymbol MaakSymbool(bool IsVormMetSymbool, Document RevitProject, FamilySymbol Rfa = null)
		{
			ConversieFoutGedetecteerd = false;

			FamilySymbol rfaFamilyType = Rfa;
            if (rfaFamilyType != null && GebruikRfaBasis)
            {
				return rfaFamilyType;
            }

			// The original name build-up and FileName are kept so they can be restored when no
			// hosted name is generated.
			FamilyNameOpbouw FamOpbWĳzigen = FamilynameOpbouw;
			string FileNameWĳzigen = FileName;

			string resName = string.Empty;
			DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedWĳze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Standalone;
			bool isHostedOpHostEnStandalone = false;

			if (IsVormMetSymbool)
			{
				resName = bepaalVormMetSymboolSjabloon(ref HostedWĳze);
				if (string.IsNullOrEmpty(resName))
				{
					return null;
				}
				if (FamilynameOpbouw.HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.Host
					&& Bericht != null && !(Bericht.Soort.Contains("lichtaansluitpunt" )) ) 
					// letop! als aanroep via Bericht gebeurt, wordt normaal gesproken dan Soort="Contactdoos", "Lichtschakelaar" etc. meegegeven
					// het aanroepen via Bericht met soort = "lichtaansluitpunt" gebeurt alleen als de qaConverteer tool het toelaat met 2 categoriecodes per object. 
					// Dan is het zeker niet de bedoeling om de isHostedOpHostEnStandalone op te zetten.
				{
					isHostedOpHostEnStandalone = true;
				}
			}
			else
			{
				resName = bepaalSymboolSjabloon(ref HostedWĳze);
				if (string.IsNullOrEmpty(resName))
				{
					return null;
				}
			}

			Document detailDocument = NieuwFamilyDocument(resName);
			if (detailDocument == null)
			{
				return null;
			}

			// als de werkplaneBased = true, dan moet eerst de werkplaneBased en alwaysVertical eigenschap worden aangepast.
			if ( isHostedOpHostEnStandalone )
            {
				// Work-plane-based on and always-vertical off are committed in their own
				// transaction first; IModelleer then gets an X rotation of -90 degrees.
				transaction = new Transaction(detailDocument, "BCB: Wijzig Workplane Based");
				stat = transaction.Start();
				MaakWorkPlaneBased(detailDocument.OwnerFamily, true);
				MaakAlwaysVertical(detailDocument.OwnerFamily, false);
				stat = transaction.Commit();
				if (IModelleer != null)
				{
					IModelleer.X_Rotatie = ZenneZo.Utils.DToR(-90.0);
				}
            }

			
			Category detailcategory = detailDocument.OwnerFamily.FamilyCategory;
			string catcode = string.Empty;
            // Aanpassen FamilyCategory code
            if (detailcategory.Name != "Detail Items")
            {
				// For every category other than Detail Items, the category abbreviation goes into
				// the name build-up and the message is switched to a change placement for that
				// Revit category; catcode stays empty for detail items.
				catcode = ZenneZo.CategorieMappingProvider.GeefCategorieNLRSAfkorting(detailcategory.Name);
				Bericht.RevitCategory = detailcategory.Name;
				Bericht.PlaatsingsActie = DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Veranderen;
				FamilynameOpbouw.CategoryCode = catcode;
            }

			FamilyInstance triangelHorDrsnKlein = null;
			FamilyInstance dcirteElemDrsn3D = null;
			FamilyInstance symboolgroot = null;
			FamilyInstance symboolklein = null;
			// Nested instances are matched by exact name; when several share a name, the last one
			// found is kept.
			List<FamilyInstance> elementinstanties = Utils.GetElementsOfType(detailDocument, typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

			foreach(var x in elementinstanties)
            { 
				if ( x.Name == "symboolgroot")
                {
					symboolgroot = x;
                }
				else if ( x.Name == "symboolklein")
                {
					symboolklein = x;
                }
				else if (x.Name == "horDrsn")
				{
					triangelHorDrsnKlein = x;
				}
				else if (x.Name == "3Dvorm")
				{
					dcirteElemDrsn3D = x;
				}
			}

			// is detailsymool wel editable?
			try
			{
				// A start failure shows the error and aborts with null before any symbol is drawn.
				transaction = new Transaction(detailDocument, "BCB: Maak symbool");
				stat = transaction.Start();
			}
			catch (Exception ex)
			{
				GeefExceptionDialoog(ex);
				if (transaction != null && transaction.HasStarted())
				{
					stat = transaction.RollBack();
					transaction.Dispose();
				}
				return null;
			}
			Document wijzigDocument = null;
			ZetFamilyType(detailDocument, false);

			string SymboolFamilNaam = string.Empty;
			bool DoTekenSymbool = true; 
			// For a 2D conversion the scale factor is 20 for the "BCB Detail Component.rft"
			// template and 1 otherwise.
			if (Is2DConversieGewenst)
			{
				double SchaalFactor = 1;
				if ( ! string.IsNullOrEmpty ( resName ) && resName == "BCB Detail Component.rft" )
                {
					SchaalFactor = 20;
                }
				if (triangelHorDrsnKlein != null && triangelHorDrsnKlein.Symbol.Family.IsEditable)
				{
					// Oude aanroep ACAD symbool in detail-component     
					using (var PT = new PerfTimer("FamDoc.EditFamily"))
					{
						// The detail document's transaction is committed before EditFamily, since
						// Revit does not open a family for editing while its host document has a
						// transaction running; it is restarted after the nested family is loaded
						// back and closed.
						stat = transaction.Commit();
						wijzigDocument = detailDocument.EditFamily(triangelHorDrsnKlein.Symbol.Family);
					}
					if (wijzigDocument != null)
					{
						TekenDetailElementen(wijzigDocument, null, 0, SchaalFactor);
						using (var PT = new PerfTimer("SymboolDoc.LoadFamily"))
							wijzigDocument.LoadFamily(detailDocument, converteerLoadOptions());
						wijzigDocument.Close(false);
					}
					stat = transaction.Start();
				}
				else if (symboolgroot != null && symboolgroot.Symbol.Family.IsEditable)
    			{
					// Nieuwe aanroep ACAD symbool twee familyinstances met directe hoek verdraaiing. 

					ConversieFoutGedetecteerd = ConversieFout();
					ConversieFoutGedetecteerd = false;
					Family fWijzigSymbGroot = null;
					Family fWijzigSymbKlein = null ;
					// This path draws the large and small symbols through
					// MaakSymboolMetGrootEnKlein; its result sets ConversieFoutGedetecteerd and
					// the later tekenSymbolicDetail call is skipped.
					var maaktekenglukt = MaakSymboolMetGrootEnKlein( SchaalFactor, wijzigDocument, detailDocument, symboolgroot, symboolklein, out fWijzigSymbGroot, out fWijzigSymbKlein );
					ConversieFoutGedetecteerd = ! maaktekenglukt;
					DoTekenSymbool = false;
				}
				else
				{
					// Lege symboool
					TekenDetailElementen(detailDocument, null, 0, SchaalFactor);
				}
			}
			else if (triangelHorDrsnKlein != null && triangelHorDrsnKlein.Symbol.Family.IsEditable)
			{
				ConversieFoutGedetecteerd = false;

				// Conversie via Acad
				double Schaal = 20;
				// Without 2D conversion a horDrsn instance is filled through
				// DoeConversieViaAutoCAD at scale 20.
				Family WijzigSymbThree = DoeConversieViaAutoCAD( Schaal, wijzigDocument, detailDocument, triangelHorDrsnKlein );
				bool isConversieGlukt = WijzigSymbThree != null;
				ConversieFoutGedetecteerd = ! isConversieGlukt;
				// When that conversion fails, the nested family is opened directly and drawn with
				// TekenSymbool. All its curve elements are rotated by -90 degrees about the Z axis
				// through the origin, then the family is loaded back if the detail document has no
				// running transaction.
				if (ConversieFoutGedetecteerd)
				{
					if (transaction != null && stat == TransactionStatus.Started)
					{
						stat = transaction.Commit();
					}
					wijzigDocument = detailDocument.EditFamily( triangelHorDrsnKlein.Symbol.Family );   
					Transaction ScriptakelTransTwee = new Transaction(wijzigDocument, "BCB: Teken symbool");
					ScriptakelTransTwee.Start();
					TekenSymbool(wijzigDocument);

					Autodesk.Revit.DB.Line lijn = Autodesk.Revit.DB.Line.CreateBound(XYZ.Zero, XYZ.BasisZ);
					ICollection < ElementId > elements = new FilteredElementCollector(wijzigDocument)
						.WherePasses(new ElementClassFilter(typeof(CurveElement)))
						.ToElementIds();

					if (elements.Count > 0)
					{
						ElementTransformUtils.RotateElements(
							wijzigDocument, elements, lijn, -Math.PI / 2
						);
					}
					ScriptakelTransTwee.Commit();
					if (detailDocument != null && detailDocument.IsModifiable == false)
					{
						WijzigSymbThree = wijzigDocument.LoadFamily( detailDocument, converteerLoadOptions() );
					}
				}

				if (transaction != null && stat == TransactionStatus.Started)
				{
					stat = transaction.Commit();
				}
				// A fresh transaction on the detail document is started, and the standard symbol
				// family name is built from the converted family and message fields.
				transaction = new Transaction(detailDocument, "BCB: Maak symbool");
				stat = transaction.Start();
				SymboolFamilNaam = GeeftStandaardFamilyNaam( WijzigSymbThree, Bericht.Omschrijving, HostedWĳze, Bericht.PlaatsingsLaag, Bericht.Merk);
				if (wijzigDocument != null && wijzigDocument.IsValidObject == true)
				{
					wijzigDocument.Close(false);
				}
			}
			// A hosted placement with a symbol name rebuilds the family name and, when the file
			// name differs from it ignoring case, points FileName at that name with .rfa in the
			// same folder; otherwise any name change made during conversion is reverted to the
			// saved values.
			GenereerFamilyNaamOpnieuw = false;
			if ( HostedWĳze != DhRvTemplateFunctionData.HostedPlaatsingsWijze.Standalone && ! string.IsNullOrEmpty( SymboolFamilNaam ) )
			{
                FamilynameOpbouw.HostedWijze = HostedWĳze;
				FamilynameOpbouw.HerbouwFamilyName(false, true);

				string filenaamOud = FileName;
				string path = Path.GetDirectoryName(filenaamOud);
				if ( ! (Path.GetFileNameWithoutExtension(filenaamOud)
					.Equals(FamilynameOpbouw.FamilyName, StringComparison.CurrentCultureIgnoreCase)) )
				{
					FileName = Path.Combine(path, FamilynameOpbouw.FamilyName + ".rfa");
				}

			} else if ( FileName != FileNameWĳzigen || FamilynameOpbouw.FamilyName != FamOpbWĳzigen.FamilyName)
			{
				FamilynameOpbouw = FamOpbWĳzigen;
				FileName = FileNameWĳzigen;
			}
			// Makes sure a transaction is running, whatever the branches above left behind.
			if (transaction == null || !transaction.HasStarted() || stat != TransactionStatus.Started )
			{
				transaction = new Transaction(detailDocument, "BCB: Maak 3D vorm");
				stat = transaction.Start();
			}

			ZetOmschrijving(detailDocument);
			// The description is committed before Genereer3DGegevens returns a separate document
			// for the 3D nested instance, and the transaction is restarted afterwards.
			stat = transaction.Commit();

			Document document3D = Genereer3DGegevens(dcirteElemDrsn3D, detailDocument, BcbGeometrie);

			stat = transaction.Start();
			if (document3D != null && document3D.IsValidObject == true)
			{
				if (dcirteElemDrsn3D != null)
				{
					// The 3D shape shows at every detail level and in front/back and side views;
					// plan, cut and top/bottom visibility is off when IsVormMetSymbool is set.
					var fvis = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
					fvis.IsShownInCoarse = true;
					fvis.IsShownInMedium = true;
					fvis.IsShownInFine = true;
					fvis.IsShownInTopBottom = ! IsVormMetSymbool;
					fvis.IsShownInFrontBack = true;
					fvis.IsShownInLeftRight = true;
					fvis.IsShownInPlanRCPCut = ! IsVormMetSymbool;
					ZenneZo.Utils.FamilyElementVisibility(document3D, dcirteElemDrsn3D, fvis);
				}
				if (document3D != null && document3D.IsValidObject == true)
				{
					try
					{
						document3D.Close(false);
					}
					catch (Exception ex)
					{
						// de document is al gesloten
					}
				}
			}

			if (DoTekenSymbool)
			{
				tekenSymbolicDetail(detailDocument, Bericht.ModelIndex, Bericht.Inhoud.Container, XYZ.Zero, 0.0);
			}
			// Electrical families with category code EF that carry a symbol get extra parameters
			// checked, with a connection size and margin of 50 units each.
			if (IsVormMetSymbool && catcode == "EF" )
			{
				double verbindinggroteInEenheden = 50.0;
				double groteInEenhedenVanDeMarge = 50.0;
				ControleerAanvullendeElectraParameters(verbindinggroteInEenheden, groteInEenhedenVanDeMarge);

			}
			bool forceerDeclaratie = true;
			KoppelFamilyParameters(detailDocument, forceerDeclaratie);

			try
			{
				if (transaction != null && transaction.HasStarted())
				{
					stat = transaction.Commit();
				}
			}
			catch (Exception ex)
			{
				GeefExceptionDialoog(ex);
				if (transaction != null && transaction.HasStarted())
				{
					stat = transaction.RollBack();
					transaction.Dispose();
				}
				return null;
			}
			try
			{
				// A failure while saving or loading is caught and gives null.
				rfaFamilyType = SaveFamilyEnLaadFamilyInstance(detailDocument, true);
			}
			catch (Exception ex)
			{
				rfaFamilyType = null;
				string msg = ex.Message;
			}
			return rfaFamilyType;
		}

		/// <summary>
		/// Runs MaakSymboolMetGrootEnKlein with just this instance and no small symbol, returning
		/// the family it produced, or null when it reports failure.
		/// </summary>
		private Family DoeConversieViaAutoCAD( double SchaalFactor, Document symboolDocument, Document famDocument, FamilyInstance famsymb )
		{
			if ( MaakSymboolMetGrootEnKlein( SchaalFactor, symboolDocument, famDocument, famsymb, null, out Family symboolFamily, out Family notused ) )
			{
				return symboolFamily;
			}
            return null;
		}

		/// <summary>
		/// Reports a conversion error only when a DhgToDwgConversie object exists: the static
		/// ConversieFout flag decides, or otherwise the object's own ConversieFout check. When an
		/// error is found, the object's check is called once more before true is returned.
		/// </summary>
		private bool ConversieFout()
		{
			if (DhRevitDBBCommon.Materialen.DhRvMaterialen.DhgToDwgConversie != null)
			{
				bool Controle = DhRevitDBBCommon.Materialen.DhRvMaterialen.ConversieFout;
				if (!Controle)
				{
					Controle = DhRevitDBBCommon.Materialen.DhRvMaterialen.DhgToDwgConversie.ConversieFout();
				}
				if (Controle)
				{
					DhRevitDBBCommon.Materialen.DhRvMaterialen.DhgToDwgConversie.ConversieFout();
					return true;
				}
			}
			return false;
		}

	}
}
