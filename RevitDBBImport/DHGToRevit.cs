/*
 * Reads a .dhg geometry file, turns it into a Revit generic-model family and starts placement of
 * an instance of it, and separately draws dhg 2D models as detail content. Execute drives the
 * import: it asks for a file, reads and flattens the geometry, fills a new family document through
 * ImporteerDhg3Data, may write door or frame size parameters, saves the family to a temporary
 * .rfa, loads it into the active document and prompts for placement. CreateElement,
 * CreateGeomCombination and GeomCombinationHelp turn dhg primitives and boolean trees into Revit
 * extrusions, revolutions, sweeps, blends and combinations, and they change the dhg objects'
 * transforms, lengths and profiles while doing so. MaakDetail draws a 2D model as filled regions
 * and detail lines, or in annotation families hands it to one combined import, and returns a
 * bounding box. The scale indexes, Schaal, Verplaatsing and mApplication are instance state that
 * Execute or the caller must set before these helpers read them.
 */
namespace RevitDBBImport
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using Autodesk.Revit.ApplicationServices;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Analysis;
	using Autodesk.Revit.DB.Plumbing;
	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.UI;
	using DhGeometrie;
	using ZenneZo;
	using SolbeDex;
	using DhRevitDBBCommon.Materialen;
	using DhRevitDBBCommon.Annotation;
	using DhRevitDBBCommon;
	using System.IO;
	using DhGeometrie = global::DhGeometrie;

	/// <summary>
	/// Manual transaction mode means Revit opens no transaction for this command, so every model
	/// change in this class runs inside a transaction it starts itself, such as the placement
	/// transaction and the door or frame size transactions in Execute.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	public class DHGToRevit : Autodesk.Revit.UI.IExternalCommand
	{
		/// <summary>
		/// Gets or sets the current application.
		/// </summary>
		/// <value>The current application.</value>
		public Autodesk.Revit.ApplicationServices.Application CurrentApplication
		{
			get
			{
				return mApplication;
			}
			set
			{
				mApplication = value;
			}
		}

		#region Variabelen

		/// <summary>
		/// The document that was active when Execute ran; the finished family is loaded into it and
		/// placed there.
		/// </summary>
		Autodesk.Revit.DB.Document mCurrentDocument;
		/// <summary>
		/// Set from the command data in Execute; CreateElement uses it to create curve arrays and
		/// sweep profiles and GeefPathFamTemplatesLocation reads its version number, so it must be
		/// set first, by Execute or through CurrentApplication.
		/// </summary>
		Autodesk.Revit.ApplicationServices.Application mApplication;
		/// <summary>
		/// The coarse, medium and fine values are indexes into an element's SchaalSet that
		/// MaakVisibilityInteger tests; Execute sets them to 6, 3 and 2.
		/// </summary>
		private int mCoarseSchaal;
		private int mMediumSchaal;
		private int mFineSchaal;
		/// <summary>
		/// Index into SchaalSet that MaakDetail and BuitenkantModel test to decide whether an
		/// element is drawn, and the scale handed to the filled-region type and line category
		/// lookups.
		/// </summary>
		private int mSchaal;

		public int CoarseSchaal
		{
			get { return mCoarseSchaal; }
			set { mCoarseSchaal = value; }
		}

		public int MediumSchaal
		{
			get { return mMediumSchaal; }
			set { mMediumSchaal = value; }
		}

		public int FineSchaal
		{
			get { return mFineSchaal; }
			set { mFineSchaal = value; }
		}

		public int Schaal
		{
			get { return mSchaal; }
			set { mSchaal = value; }
		}

		private bool mAlleenIn3D;

		public bool alleenIn3D
		{
			get { return mAlleenIn3D; }
			set { mAlleenIn3D = value; }
		}
		private bool mMaakGroup;
		/// <summary>
		/// Offset for annotation families; MaakDetail overwrites it with the negated, scaled centre
		/// of the 2D model, so a value set from outside does not survive that call.
		/// </summary>
		private Autodesk.Revit.DB.XYZ mVerplaatsing;

		public Autodesk.Revit.DB.XYZ Verplaatsing
		{
			get { return mVerplaatsing; }
			set { mVerplaatsing = value; }
		}

		private double mRotatie;

		public double Rotatie
		{
			get { return mRotatie; }
			set { mRotatie = value; }
		}
		public bool MaakGroup
		{
			get { return mMaakGroup; }
			set { mMaakGroup = value; }
		}
		private bool mVulMateriaalOverride;
		/// <summary>
		/// Static, so one naming choice is shared by every instance of the command in the session;
		/// it starts as Nieuw.
		/// </summary>
		public static MateriaalNaamgeving HuidigeMateriaalNaamgeving = MateriaalNaamgeving.Nieuw;
		public bool VulMateriaalOverride
		{
			get { return mVulMateriaalOverride; }
			set { mVulMateriaalOverride = value; }
		}

		private Guid mHoofdmateriaalId = Guid.Empty;
		public Guid HoofdmateriaalId
		{
			get { return mHoofdmateriaalId; }
			set { mHoofdmateriaalId = value; }
		}

		private int mNlsfb;
		public int Nlsfb
		{
			get { return mNlsfb; }
			set { mNlsfb = value; }
		}
		/// <summary>
		/// hoofdmateriaalcategorie
		/// </summary>
		private static Autodesk.Revit.DB.Category mHoofdmateriaalCategory = null;
		#endregion Variabelen

		#region Externe commando execute

		/// <summary>
		/// Tool om een dhg-bestand in te lezen en als een familie te importeren.
		/// </summary>
		/// <param name="commandData"></param>
		/// <param name="message"></param>
		/// <param name="elements"></param>
		/// <returns></returns>
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			// Initialises the three libraries whose types are used below before any dhg object is
			// created or read; every run of the command calls them again.
			LorsaLin.DhDll.Opstarten();

			DhGeometrie.DhDll.Opstarten();

			DhDocument.DhDll.Opstarten();

			// Both the application and the active document are captured per run; the helpers
			// further down read them from these fields rather than from commandData.
			mApplication = commandData.Application.Application;
			mCurrentDocument = commandData.Application.ActiveUIDocument.Document;

			//Openen van te importeren bestand
			string filePath = null;
			// A cancelled dialog leaves filePath null, and the whitespace check below turns that
			// into Result.Cancelled with a message.
			using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
			{
				openFileDialog.DefaultExt = "dhg";
				openFileDialog.Filter = "Geometrie bestanden (*.dhg)|*.dhg|Alle bestanden (*.*)|*.*";
				openFileDialog.Title = "Openen";
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					filePath = openFileDialog.FileName;
				}
			}
			if (string.IsNullOrWhiteSpace(filePath))
			{
				message = "Verwerken van dhg-bestand is geannuleerd.";
				return Result.Cancelled;
			}

			// A read failure ends the command with Result.Failed and the library's exception text,
			// before any Revit document has been created.
			DhGeGeometrie geom = new DhGeGeometrie();
			try
			{
				geom.Read(filePath);
			}
			catch (Exception e)
			{
				message = "Fout bij inlezen van dhg-bestand. Details: " + e.Message;
				return Result.Failed;
			}

			// The template is looked up by this file name inside the application's
			// FamilyTemplatePath folder; the same name also selects the import branch and the
			// size-parameter step below.
			string templateFilename = "Metric Generic Model.rft";

			Document doelDocument = null;
			try
			{
				// NewFamilyDocument throws when the template cannot be found or opened; its
				// message is returned unchanged with Result.Failed.
				doelDocument = mApplication.NewFamilyDocument(mApplication.FamilyTemplatePath + @"\" + templateFilename);
			}
			catch (Exception e)
			{
				message = e.Message;
				return Result.Failed;
			}

			// These are the SchaalSet indexes MaakVisibilityInteger reads; they are set on every
			// run before any geometry is converted.
			CoarseSchaal = 6;
			MediumSchaal = 3;
			FineSchaal = 2;

			//Geomtrie omvormen naar Revit-begrippenset
			Transaction transaction = new Transaction(mCurrentDocument, "BCB: family instance toevoegen");
			try
			{
				DhGe3DModel geom3DModel = new DhGe3DModel();
				// Walks the top-level 3D model backwards so RemoveAt(i) does not shift entries
				// still to be visited. Each fixed-shape placement places its dependent elements
				// into geom3DModel and is then removed, and all collected elements are appended
				// after the loop. A model [P1, B, P2] with placements P1 and P2 thus ends as [B]
				// followed by what P2 and then P1 placed.
				for (int i = geom.Model3D.Count - 1; i >= 0; i--)
				{
					var vormvastePlaatsing = geom.Model3D[i] as DhGe3DVormvastePlaatsing;

					if (vormvastePlaatsing == null) continue;
					vormvastePlaatsing.PlaatsAfhankelijkeElementen(geom3DModel);
					geom.Model3D.RemoveAt(i);
				}
				geom.Model3D.AddRange(geom3DModel);
				// The copy is taken after flattening and before the import, so the door and frame
				// size steps read geometry the import has not touched; the conversion code in this
				// class alters transforms, lengths and profiles of the objects it converts.
				var geom2 = geom.Copy() as DhGeGeometrie;
				// converteerObj supplies the load options used when an edited nested family is
				// loaded back, and later computes the opening sizes for doors and frames.
				converteer converteerObj = new converteer(doelDocument, "");
				// For a door template the geometry goes into the nested family of the instance
				// named 3Dvorm instead of into the template family itself.
				if (templateFilename.Equals("BCB Deur.rft", StringComparison.CurrentCultureIgnoreCase))
				{
					Autodesk.Revit.DB.FamilyInstance conInst = null;
					var originalDoc = doelDocument;
					// The loop does not stop at the first match, so with several instances named
					// 3Dvorm the last one found is used; with none, conInst stays null, EditFamily
					// throws and the outer catch returns Result.Failed.
					foreach (FamilyInstance consInst in ZenneZo.Utils.GetElementsOfType(doelDocument, typeof(FamilyInstance)))
					{
						if (consInst.Name == "3Dvorm")
						{
							conInst = consInst;
						}
					}

					// EditFamily opens the nested family as a document of its own; after the
					// import it is loaded back into doelDocument with the converter's load
					// options.
					var deurDoc = doelDocument.EditFamily(conInst.Symbol.Family);
					if (!ImportFromGeometrie(geom, deurDoc))
					{
						message = "Fout bij invoegen van geometrie.";
						return Result.Failed;
					}

					doelDocument = originalDoc;
					deurDoc.LoadFamily(doelDocument, converteerObj.converteerLoadOptions());
				}
				else if (templateFilename.Equals("BCB Kozijn.rft", StringComparison.CurrentCultureIgnoreCase))
				{
					Autodesk.Revit.DB.FamilyInstance conInst = null;
					var originalDoc = doelDocument;

					foreach (FamilyInstance consInst in ZenneZo.Utils.GetElementsOfType(doelDocument, typeof(FamilyInstance)))
					{
						if (consInst.Name == "3Dvorm")
						{
							conInst = consInst;
						}
					}
					var kozijnDoc = doelDocument.EditFamily(conInst.Symbol.Family);

					// The frame branch calls ImporteerDhg3Data directly to pass the Kozijn
					// conversion function, where the plain path passes the enum's default value;
					// the main material it reports is not used afterwards.
					ImporteerDhg3Data converteerData = new ImporteerDhg3Data();

					if (!converteerData.ImportFromGeometrie(geom, kozijnDoc, out var Hoofdmateriaal, DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.Kozijn, false))
					{
						message = "Fout bij invoegen van geometrie.";
						return Result.Failed;
					}

					doelDocument = originalDoc;
					kozijnDoc.LoadFamily(doelDocument, converteerObj.converteerLoadOptions());
				}
				else
				{
					// Plain template path: the geometry goes straight into the new family document
					// through the ImportFromGeometrie wrapper further down.
					if (!ImportFromGeometrie(geom, doelDocument))
					{
						message = "Fout bij invoegen van geometrie.";
						return Result.Failed;
					}
				}

				// Door sizes are written in their own transaction on the family document after the
				// import, because GeefOpeningAfmetingen reads that document. Width and Height are
				// set only when the call succeeds and returns information.
				if (templateFilename.Equals("BCB Deur.rft", System.StringComparison.CurrentCultureIgnoreCase))
				{
					// Tot slot de Deurmaten instellen
					var zetDeurMatenTransactie = new Autodesk.Revit.DB.Transaction(doelDocument, "BCB: Deurmaten");
					zetDeurMatenTransactie.Start();

					var bericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit();
					// The converter reads the pre-import copy geom2 through a placement message
					// whose content container is that copy.
					bericht.Inhoud = new DhGeometrie.DhGeInhoud() { Container = geom2 };
					converteerObj.Bericht = bericht;
					converteer.GatDefinitieInformatie info;
					if (converteerObj.GeefOpeningAfmetingen(doelDocument, out info)) //Gets the size of the wall cutout belonging to this door
					{
						if (info != null)
						{
							// deurmaten
							Autodesk.Revit.DB.FamilyManager familyMgr = doelDocument.FamilyManager;
							ZenneZo.Utils.SetParamValue(familyMgr, "Width", info.breedte);
							ZenneZo.Utils.SetParamValue(familyMgr, "Height", info.hoogte);
						}
					}
					zetDeurMatenTransactie.Commit();
				}
				else if (templateFilename.Equals("BCB Kozijn.rft", StringComparison.CurrentCultureIgnoreCase))
				{
					// Tot slot de Kozijnmaten instellen
					var zetKozijnMatenTransactie = new Autodesk.Revit.DB.Transaction(doelDocument, "BCB: Kozijnmaten");
					// geefKozijnOpeningAfmetingen fills up to three openings, infoBuitenKozijn,
					// infoSpouwblad and infoBinnenKozijn; each may stay null, which leaves its
					// parameters unwritten and its offset at 0.
					zetKozijnMatenTransactie.Start();

					converteer.GatDefinitieInformatie infoBuitenKozijn = null;
					converteer.GatDefinitieInformatie infoSpouwblad = null;
					converteer.GatDefinitieInformatie infoBinnenKozijn = null;

					var bericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit();
					bericht.Inhoud = new DhGeometrie.DhGeInhoud() { Container = geom2 };
					converteerObj.Bericht = bericht;

					if (converteerObj.geefKozijnOpeningAfmetingen(doelDocument, ref infoBuitenKozijn, ref infoSpouwblad, ref infoBinnenKozijn))
					{
						// Both values are fixed and go through MToF before being written to
						// BreedteSpouwlat and BuitenbladOmzetten.
						double breedteSpouwlat = 100.0;
						double buitenbladOmzetten = 100.0;

						double spouwbladOffset = 0;
						double middenBuitenKozijn = 0;
						double binnenKozijnOffset = 0;
						double hoogteBinnenKozijn = 0;
						double hoogteBuitenKozijn = 0;

						Autodesk.Revit.DB.FamilyManager familyMgr = doelDocument.FamilyManager;
						// binnenKozijnOffset is the negated bMin of the inner opening and is
						// combined with the outer centre further down.
						if (infoBinnenKozijn != null)
						{
							ZenneZo.Utils.SetParamValue(familyMgr, "biWidth", infoBinnenKozijn.breedte);
							ZenneZo.Utils.SetParamValue(familyMgr, "biPosZ", infoBinnenKozijn.hMax);

							hoogteBinnenKozijn = infoBinnenKozijn.hoogte;
							binnenKozijnOffset = -infoBinnenKozijn.bMin;
						}
						if (infoBuitenKozijn != null)
						{
							ZenneZo.Utils.SetParamValue(familyMgr, "Width", infoBuitenKozijn.breedte);
							ZenneZo.Utils.SetParamValue(familyMgr, "buHeight", infoBuitenKozijn.hoogte);
							ZenneZo.Utils.SetParamValue(familyMgr, "buPosZ", infoBuitenKozijn.hMax);

							hoogteBuitenKozijn = infoBuitenKozijn.hoogte;
							// middenBuitenKozijn is the centre of the outer opening across its
							// width, bMin plus half of breedte; bMin -1.5 with breedte 3.0 gives
							// 0.
							middenBuitenKozijn = infoBuitenKozijn.bMin + infoBuitenKozijn.breedte / 2;

							// The height is already in converted units, so the 2100 limit goes
							// through MToF before comparing; a taller outer frame gets a Default
							// Sill Height of 0.
							if (infoBuitenKozijn.hoogte > ZenneZo.Utils.MToF(2100))
							{
								//Defaultwaarde
								double waardeDefaultSillHeight = 0.0;
								ZenneZo.Utils.SetParamValue(familyMgr, "Default Sill Height", waardeDefaultSillHeight);
							}
						}
						if (infoSpouwblad != null)
						{
							// Een gelijke hoogte als binnen- of buitenkozijn wordt iets verhoogd
							double spouwbladHoogte = infoSpouwblad.hoogte;
							// A cavity height exactly equal to the inner or outer height is raised
							// by 0.01: inner 7.0 and cavity 7.0 give spHeight 7.01, while 7.0
							// against 6.99 is written unchanged. The test is exact equality on
							// doubles.
							if (spouwbladHoogte == hoogteBinnenKozijn || spouwbladHoogte == hoogteBuitenKozijn)
							{
								spouwbladHoogte += 0.01;
							}
							ZenneZo.Utils.SetParamValue(familyMgr, "spWidth", infoSpouwblad.breedte);
							ZenneZo.Utils.SetParamValue(familyMgr, "spHeight", spouwbladHoogte);
							ZenneZo.Utils.SetParamValue(familyMgr, "spPosZ", infoSpouwblad.hMax);

							spouwbladOffset = -infoSpouwblad.bMin;
						}
						// spPos and biPos are absolute distances from the outer centre. With
						// middenBuitenKozijn 0 and a cavity bMin of -1.2, spouwbladOffset is 1.2
						// and spPos 1.2; a missing cavity or inner opening keeps offset 0, so its
						// position becomes the absolute outer centre.
						ZenneZo.Utils.SetParamValue(familyMgr, "spPos", Math.Abs(spouwbladOffset + middenBuitenKozijn));
						ZenneZo.Utils.SetParamValue(familyMgr, "biPos", Math.Abs(binnenKozijnOffset + middenBuitenKozijn));
						ZenneZo.Utils.SetParamValue(familyMgr, "BreedteSpouwlat", ZenneZo.Utils.MToF(breedteSpouwlat));
						ZenneZo.Utils.SetParamValue(familyMgr, "BuitenbladOmzetten", ZenneZo.Utils.MToF(buitenbladOmzetten));
					}
					zetKozijnMatenTransactie.Commit();
				}

				// Het document tijdelijk opslaan
				var fullPathSaveLocation = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".rfa");
				var saveOptions = new SaveAsOptions();
				saveOptions.OverwriteExistingFile = true;
				doelDocument.SaveAs(fullPathSaveLocation, saveOptions);
				doelDocument.Close(false);

				// Loading into the active document needs an open transaction; if Start does not
				// return Started nothing is loaded or placed and the command still returns
				// Succeeded.
				if (transaction.Start() == TransactionStatus.Started)
				{
					Autodesk.Revit.DB.Family myfamilie = null;
					FilteredElementCollector allFamiliesCollector = new FilteredElementCollector(mCurrentDocument);

					allFamiliesCollector.OfClass(typeof(Autodesk.Revit.DB.Family));
					// An existing family is reused when its name equals the chosen path minus its
					// last four characters, so a path ending in kast.dhg is compared as ending in
					// kast; with no match the temporary .rfa is loaded and its new Family comes
					// back through the out parameter.
					foreach (Element familieElem in allFamiliesCollector)
					{
						if (familieElem.Name == filePath.Substring(0, filePath.Length - 4))
						{
							myfamilie = familieElem as Autodesk.Revit.DB.Family;
							break;
						}
					}

					if (myfamilie == null)
						mCurrentDocument.LoadFamily(fullPathSaveLocation, out myfamilie);

					// The temporary file is deleted whether or not it was loaded just now; a
					// failed delete is ignored.
					try
					{
						File.Delete(fullPathSaveLocation);
					}
					catch
					{
						//Verwijderen is niet essentieel
					}
					FamilySymbol gevondenFamilySymbol = null;
					// Only the first symbol id of the family is taken, since the loop breaks after
					// one pass. The transaction is committed before
					// PromptForFamilyInstancePlacement, which cannot run while a transaction is
					// open, and the user then picks the position interactively.
					foreach (ElementId elementId in myfamilie.GetFamilySymbolIds())
					{
						gevondenFamilySymbol = mCurrentDocument.GetElement(elementId) as FamilySymbol;
						break;
					}
					transaction.Commit();
					commandData.Application.ActiveUIDocument.PromptForFamilyInstancePlacement(gevondenFamilySymbol, new PromptForFamilyInstancePlacementOptions() { FaceBasedPlacementType = FaceBasedPlacementType.Default });
				}

				return Result.Succeeded;
			}
			catch (Exception e)
			{
				// Any exception from conversion, saving, loading or placement ends here; the
				// placement transaction is rolled back only if it was started, and the exception
				// text becomes the command's failure message.
				if (transaction.GetStatus() == TransactionStatus.Started)
				{
					transaction.RollBack();
				}

				message = e.Message;
				return Result.Failed;
			}
		}
		#endregion Externe commando execute

		#region Import van dhg geometrie

		/// <summary>
		/// Bepaalt de map met de Revit Family Templates.
		/// </summary>
		/// <returns></returns>
		private string GeefPathFamTemplatesLocation()
		{
			// Tries two folders for the running Revit version, the fixed ProgramData path first
			// and then one under LorsaLin.DhConfiguratie.GeefDigiHuisPad, and returns an empty
			// string when neither exists. For version number V both candidates end in
			// \Revit\V\Family Templates\ with a trailing backslash.
			string paadFamTemplates = string.Empty;

			// Doe een poging om de Revit Family Templates te bepalen. Dit moet ALTIJD lukken!
			// Zo niet dan doen we een aantal gok pogingen.

			string version = mApplication.VersionNumber;

			// 1) Via de Revit versie nummer. Dit kan tot problemen leiden als er in het DigiHuis installatiepakket geen directory voor bestaat.
			if (string.IsNullOrEmpty(paadFamTemplates))
			{
				paadFamTemplates = @"C:\ProgramData\SellaVel\DigiHuis\Revit\" + version + @"\Family Templates\";
			}

			// kijken of deze directory bestaat, zo niet dan proberen naar een Digihuis directory
			if (!System.IO.Directory.Exists(paadFamTemplates))
			{
				paadFamTemplates = LorsaLin.DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + version + @"\Family Templates\";
				if (!System.IO.Directory.Exists(paadFamTemplates))
				{
					// dan maar helemaal de default gebruiken
					paadFamTemplates = string.Empty;
				}
			}
			return paadFamTemplates;
		}
		#endregion Schrijven naar Revit document

		/// <summary>
		/// Alternatieve helpfunctie om snel dhg te kunnen importeren in een (Revit) document.
		/// </summary>
		/// <param name="geom">Dhg</param>
		/// <param name="doelDocument">Geopend Revit document, waarin dhg geplaatst moet worden.</param>
		/// <returns>True als de geometrie is ingevoegd.</returns>
		public bool ImportFromGeometrie(DhGeometrie.DhGeGeometrie geom, Autodesk.Revit.DB.Document doelDocument)
		{
			// Passes the default ConverteerFunctie and false for the last flag; the main material
			// coming back through the out parameter is discarded and the bool result of
			// ImporteerDhg3Data is returned unchanged.
			ImporteerDhg3Data data = new ImporteerDhg3Data();
			Autodesk.Revit.DB.Material Hoofdmateriaal;
			return data.ImportFromGeometrie(geom, doelDocument, out Hoofdmateriaal, default(DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie), false);
		}

		/// <summary>
		/// Geeft de wallcategorie terug behorende bij het gekozen materiaal.
		/// </summary>
		/// <param name="doelDocument"></param>
		/// <param name="elementMateriaalId"></param>
		/// <param name="Geom"></param>
		/// <param name="familyCategoryOverride"></param>
		/// <param name="NLSfb"></param>
		/// <param name="isHoofdMateriaal"></param>
		/// <param name="basisMateriaalOveride"></param>
		/// <param name="StijlDefObjectId"></param>
		/// <param name="stempel3DWeergave"></param>
		/// <returns></returns>
		public static Autodesk.Revit.DB.Category GeefMateriaal(Autodesk.Revit.DB.Document doelDocument, Guid elementMateriaalId, DhGeometrie.DhGeGeometrie Geom, bool vulMateriaalOverride, int NLSfb, bool isHoofdMateriaal, string basisMateriaalOveride, Guid StijlDefObjectId, DhGeometrie.DhGeAfbeeldStempel3D stempel3DWeergave)
		{
			// Forwards to the overload below with an empty familyCategoryOverride and every other
			// argument unchanged.
			return GeefMateriaal(doelDocument, elementMateriaalId, Geom, string.Empty, vulMateriaalOverride, NLSfb, isHoofdMateriaal, basisMateriaalOveride, StijlDefObjectId, stempel3DWeergave);
		}

		public static Autodesk.Revit.DB.Category GeefMateriaal(Autodesk.Revit.DB.Document doelDocument, Guid elementMateriaalId, DhGeometrie.DhGeGeometrie Geom, string familyCategoryOverride, bool vulMateriaalOverride, int NLSfb, bool isHoofdMateriaal, string basisMateriaalOveride, Guid StijlDefObjectId, DhGeometrie.DhGeAfbeeldStempel3D stempel3DWeergave)
		{
			// Returns null for every input, so callers of either overload receive no category.
			return null;
		}



		#region dhgnaarrevitconversie

		/// <summary>
		/// Methode die een revit element genereert obv. het dhg-element.
		/// </summary>
		/// <param name="concept"></param>
		/// <param name="isSolid"></param>
		/// <returns></returns>
		private Autodesk.Revit.DB.CombinableElement CreateElement(Autodesk.Revit.DB.Document doelDoc, DhGeometrie.DhGeRDFEngineConcept concept, bool isSolid, bool isVisible,
			Autodesk.Revit.DB.FamilyElementVisibility elementVisibility, Autodesk.Revit.DB.Category elementMateriaalCat, List<Autodesk.Revit.DB.ElementId> AangemaakteElementen)
		{
			// Picks a Revit form by the concrete dhg type of concept, builds it through
			// FamilyCreate in doelDoc, then sets visibility, subcategory, material association and
			// connectors on it. It changes concept in place: lengths are clamped, profiles and
			// paths are transformed and transforms are shifted, so one concept must not be
			// converted twice. It returns null when a profile cannot become curves, when an
			// extruded profile's area is too small, when a sweep fails, for a clipping operation,
			// whose parts are built through GeomCombinationHelp, and for any other concept type,
			// null included.
			using (new PerfTimer("CreateElement"))
			{
				Autodesk.Revit.Creation.FamilyItemFactory factory = doelDoc.FamilyCreate;
				Autodesk.Revit.DB.GenericForm form = null;

				if (concept is DhGeExtrudedPolygon)
				{
					var extrusie = concept as DhGeExtrudedPolygon;
					// Te korte extrusies krijgen een minimale lengte
					if (Math.Abs(extrusie.ExtrusionLength) < 1.6)
					{
						if (extrusie.ExtrusionLength == 0.0)
						{
							if (extrusie.Profiel.Tekenrichting() > 0)
								extrusie.ExtrusionLength = -1.6;
							else
								extrusie.ExtrusionLength = 1.6;
						}
						if (extrusie.ExtrusionLength < 0.0)
							extrusie.ExtrusionLength = -1.6;
						else
							extrusie.ExtrusionLength = 1.6;
					}

					DhGePolygoon profiel = extrusie.Profiel;
					// A profile whose area is not above DhGeRichting.HoekTolerantie creates
					// nothing, and the method returns null because form stays null.
					if (profiel.Oppervlakte() > DhGeRichting.HoekTolerantie)
					{
						DhGeTransformatie sketchTransformatie = extrusie.SketchPlane;
						// oorsprong is the translation column of the element's transform; the
						// inverse of the transform's rotation part expresses it in the element's
						// own axes, after which rotatie is rebuilt from the sketch plane's three
						// axis columns.
						DhGePunten kolommen = extrusie.Transformatie.GeefKolommen();
						DhGePunt oorsprong = kolommen[3];
						DhGeTransformatie rotatie = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], new DhGePunt());
						rotatie.Inverteer().Transformeer(oorsprong);
						rotatie = new DhGeTransformatie(sketchTransformatie.GeefKolommen()[0], sketchTransformatie.GeefKolommen()[1], sketchTransformatie.GeefKolommen()[2], new DhGePunt());

						// The length is made positive: a negative length is flipped, the origin is
						// lowered by it along local z, and the element's transform is moved back
						// by the same distance along the sketch plane's z. Length -50 thus gives
						// length 50 with origin z reduced by 50.
						if (extrusie.ExtrusionLength < 0.0)
						{
							extrusie.ExtrusionLength = -extrusie.ExtrusionLength;
							oorsprong.z -= extrusie.ExtrusionLength;
							DhGePunt verschuiving = new DhGePunt(0.0, 0.0, extrusie.ExtrusionLength);
							rotatie.Transformeer(verschuiving);
							extrusie.Transformatie.Verplaats(-verschuiving);
						}
						// The origin is rotated into the sketch plane's axes and becomes the
						// translation of rotatie, which then serves as the sketch plane; the
						// profile is placed with the element transform as it stands after any
						// shift above.
						rotatie.Transformeer(oorsprong);
						rotatie.Verplaats(oorsprong);
						sketchTransformatie = rotatie;
						profiel.Transformeer(extrusie.Transformatie);

						Autodesk.Revit.DB.CurveArrArray profielen = mApplication.Create.NewCurveArrArray();
						Autodesk.Revit.DB.CurveArray curves = MaakCurveArray(profiel);
						if (curves == null)
						{
							return null;
						}
						profielen.Append(curves);
						Autodesk.Revit.DB.Plane vlak = MaakPlane(sketchTransformatie);
						// GespiegeldInRevit reverses the direction, and dividing by
						// ZenneZo.Utils.Feet converts the length with the same factor NaarXYZ
						// applies to points.
						double lengte = extrusie.GespiegeldInRevit ? -extrusie.ExtrusionLength : extrusie.ExtrusionLength;
						lengte /= ZenneZo.Utils.Feet;
						Autodesk.Revit.DB.Extrusion nieuweExtrusie = null;
						using (new PerfTimer("FamilyItemFactory.NewExtrusion"))
						{
							Autodesk.Revit.DB.SketchPlane sketchPlane = ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDoc, vlak);
							nieuweExtrusie = factory.NewExtrusion(isSolid, profielen, sketchPlane, lengte);
						}
						form = nieuweExtrusie;
					}
				}
				else if (concept is DhGeExtrusionSet)
				{
					var extrusieSet = concept as DhGeExtrusionSet;
					// Te korte extrusies krijgen een minimale lengte
					if (Math.Abs(extrusieSet.Lengte) < 1.6)
					{
						int tekenrichting = 0;
						if (extrusieSet.Lengte == 0.0)
						{
							tekenrichting = extrusieSet.Profielen[0].Tekenrichting();
						}
						if (extrusieSet.Lengte < 0.0 || tekenrichting > 0)
							extrusieSet.Lengte = 1.6;
						else
							extrusieSet.Lengte = -1.6;
					}

					DhGeTransformatie sketchTransformatie = extrusieSet.SketchPlane;
					Autodesk.Revit.DB.CurveArrArray profielen = mApplication.Create.NewCurveArrArray();
					// Each profile with enough area is moved by the set's transform and added as
					// its own loop; small profiles and profiles without curves are skipped instead
					// of failing the set, and with no loop left the method returns null.
					for (int i = 0; i < extrusieSet.Profielen.Count; i++)
					{
						DhGePolygoon profiel = extrusieSet.Profielen[i];
						if (!(profiel.Oppervlakte() < DhGeRichting.HoekTolerantie))
						{
							profiel.Transformeer(extrusieSet.Transformatie);
							Autodesk.Revit.DB.CurveArray curves = MaakCurveArray(profiel);
							if (curves != null)
							{
								profielen.Append(curves);
							}
						}
					}
					if (profielen.Size == 0)
					{
						return null;
					}
					Autodesk.Revit.DB.Plane vlak = MaakPlane(sketchTransformatie);
					double lengte = extrusieSet.GespiegeldInRevit ? -extrusieSet.Lengte : extrusieSet.Lengte;
					lengte /= ZenneZo.Utils.Feet;
					Autodesk.Revit.DB.Extrusion nieuweExtrusie;
					using (new PerfTimer("FamilyItemFactory.NewExtrusion"))
					{
						nieuweExtrusie = factory.NewExtrusion(isSolid, profielen, ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDoc, vlak), lengte);
					}
					form = nieuweExtrusie;
				}
				else if (concept is DhGeRevolve)
				{
					var revolve = concept as DhGeRevolve;
					double startHoek, eindHoek;
					// The angles are ordered so startHoek is never larger than eindHoek; StartHoek
					// 3.0 with EindHoek 1.0 revolves from 1.0 to 3.0.
					if (revolve.StartHoek > revolve.EindHoek)
					{
						eindHoek = revolve.StartHoek;
						startHoek = revolve.EindHoek;
					}
					else
					{
						startHoek = revolve.StartHoek;
						eindHoek = revolve.EindHoek;
					}
					Autodesk.Revit.DB.CurveArrArray profielen = mApplication.Create.NewCurveArrArray();
					DhGePolygoon profiel = revolve.Profiel;
					profiel.Transformeer(revolve.SketchPlane);
					Autodesk.Revit.DB.CurveArray curves = MaakCurveArray(profiel);
					if (curves == null)
					{
						return null;
					}
					profielen.Append(curves);
					Autodesk.Revit.DB.Plane vlak = MaakPlane(revolve.SketchPlane);
					Autodesk.Revit.DB.SketchPlane sketchPlane = ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDoc, vlak);
					// The axis gets the same sketch-plane transform as the profile and goes
					// through DhRvLines.MaakCurve; the cast to Line gives null for any other curve
					// kind, and that null reaches NewRevolution.
					DhGeLijnSegment rotatieAs = revolve.As;
					rotatieAs.Transformeer(revolve.SketchPlane);
					Autodesk.Revit.DB.Line asLijn = DhRvLines.MaakCurve(rotatieAs, -1, null) as Autodesk.Revit.DB.Line;
					using (new PerfTimer("FamilyItemFactory.NewRevolution"))
					{
						form = factory.NewRevolution(isSolid, profielen, sketchPlane, asLijn, startHoek, eindHoek);
					}
				}
				else if (concept is DhGeSweep)
				{
					var sweep = concept as DhGeSweep;
					DhGeTransformatie transformatie = sweep.Transformatie;
					DhGePunten kolommen = transformatie.GeefKolommen();
					DhGeTransformatie rotatie = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], new DhGePunt());
					DhGeTransformatie padTransformatie = sweep.PadTransformatie;
					DhGeTransformatie vlakTransformatie = padTransformatie * transformatie;
					DhGePolygoon profiel = sweep.Profiel;
					DhGePolygoon pad = new DhGePolygoon(sweep.Pad);

					// For a mirroring transform the profile is mirrored in its own x before its
					// curves are made, while only the path is later transformed with the element
					// transform.
					if (transformatie.IsSpiegeling())
					{
						DhGeTransformatie spiegeling = new DhGeTransformatie(new DhGePunt(-1.0, 0.0, 0.0), new DhGePunt(0.0, 1.0, 0.0), new DhGePunt(0.0, 0.0, 1.0), new DhGePunt());
						profiel.Transformeer(spiegeling);
					}

					Autodesk.Revit.DB.CurveArrArray profielen = mApplication.Create.NewCurveArrArray();
					Autodesk.Revit.DB.CurveArray profielCurves = MaakCurveArray(profiel);
					if (profielCurves == null)
					{
						return null;
					}
					profielen.Append(profielCurves);
					Autodesk.Revit.DB.SweepProfile sweepProfiel = mApplication.Create.NewCurveLoopsProfile(profielen);

					// The path is moved by the path transform first; its first point, rotated by
					// the element's rotation part, then shifts the element transform by minus that
					// point, the path is transformed, and the opposite Verplaats undoes the shift.
					pad.Transformeer(padTransformatie);
					DhGePunt startPunt = pad.PolylijnPunten[0].Copy() as DhGePunt;
					rotatie.Transformeer(startPunt);
					transformatie.Verplaats(-startPunt);
					pad.Transformeer(transformatie);
					transformatie.Verplaats(startPunt);

					Autodesk.Revit.DB.CurveArray padCurves = MaakCurveArray(pad);
					if (padCurves == null)
					{
						return null;
					}
					Autodesk.Revit.DB.Plane vlak = MaakPlane(vlakTransformatie);
					Autodesk.Revit.DB.SketchPlane sketchPlane = ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDoc, vlak);
					// A failing NewSweep is swallowed: form stays null, nothing is created and the
					// method returns null.
					try
					{
						using (new PerfTimer("FamilyItemFactory.NewSweep"))
						{
							form = factory.NewSweep(isSolid, padCurves, sketchPlane, sweepProfiel, 0, Autodesk.Revit.DB.ProfilePlaneLocation.Middle);
						}
					}
					catch (Exception)
					{
					}
				}
				else if (concept is DhGeSweepSet)
				{
					var sweepSet = concept as DhGeSweepSet;
					Autodesk.Revit.DB.CurveArrArray profielen = mApplication.Create.NewCurveArrArray();
					// All profiles of the set become loops of one sweep profile without their
					// paired transforms being applied here; one profile that cannot become curves
					// makes the whole set return null.
					foreach (KeyValuePair<DhGePolygoon, DhGeTransformatie> profielEnTransformatie in sweepSet.ProfielenEnTransformaties)
					{
						Autodesk.Revit.DB.CurveArray curves = MaakCurveArray(profielEnTransformatie.Key);
						if (curves == null)
						{
							return null;
						}
						profielen.Append(curves);
					}
					Autodesk.Revit.DB.SweepProfile sweepProfiel = mApplication.Create.NewCurveLoopsProfile(profielen);

					DhGePolygoon pad = new DhGePolygoon(sweepSet.Pad);
					DhGeTransformatie transformatie = sweepSet.Transformatie;
					DhGePunten kolommen = transformatie.GeefKolommen();
					DhGeTransformatie rotatie = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], new DhGePunt());
					DhGeTransformatie padTransformatie = sweepSet.PadTransformatie;
					pad.Transformeer(padTransformatie);
					DhGePunt startPunt = pad.PolylijnPunten[0].Copy() as DhGePunt;
					rotatie.Transformeer(startPunt);
					transformatie.Verplaats(-startPunt);
					pad.Transformeer(transformatie);
					transformatie.Verplaats(startPunt);
					// The sweep plane comes from the path transform multiplied by the element
					// transform after the shift above has been undone.
					padTransformatie *= transformatie;

					Autodesk.Revit.DB.CurveArray padCurves = MaakCurveArray(pad);
					if (padCurves == null)
					{
						return null;
					}
					Autodesk.Revit.DB.Plane vlak = MaakPlane(padTransformatie);
					Autodesk.Revit.DB.SketchPlane sketchPlane = ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDoc, vlak);
					try
					{
						using (new PerfTimer("FamilyItemFactory.NewSweep"))
						{
							form = factory.NewSweep(isSolid, padCurves, sketchPlane, sweepProfiel, 0, Autodesk.Revit.DB.ProfilePlaneLocation.Middle);
						}
					}
					catch (Exception)
					{
					}
				}
				else if (concept is DhGeBlend)
				{
					var blend = concept as DhGeBlend;
					DhGePolygoon onderPolygoon = blend.EerstePolygoon;
					DhGePolygoon bovenPolygoon = blend.TweedePolygoon;
					DhGeTransformatie transformatie = blend.Transformatie;
					DhGePunten kolommen = transformatie.GeefKolommen();
					double hoogte = blend.Hoogte;
					// The top polygon is flattened to z = hoogte before transforming, with hoogte
					// negated when GespiegeldInBCB; a height of 300 that is mirrored puts every
					// top point at z -300.
					if (blend.GespiegeldInBCB)
					{
						hoogte *= -1.0;
					}
					for (int i = 0; i < bovenPolygoon.PolylijnPunten.Count; i++)
					{
						bovenPolygoon.PolylijnPunten[i].z = hoogte;
					}
					DhGeTransformatie rotatie = new DhGeTransformatie(kolommen[0], kolommen[1], kolommen[2], new DhGePunt(0.0, 0.0, 0.0));
					// The transform is shifted by minus the first bottom point, rotated into the
					// transform's axes, before both polygons are transformed; the sketch plane is
					// then built from that shifted transform.
					DhGePunt verschuiving = -(onderPolygoon.PolylijnPunten[0].Copy() as DhGePunt);
					rotatie.Transformeer(verschuiving);
					transformatie.Verplaats(verschuiving);
					onderPolygoon.Transformeer(transformatie);
					bovenPolygoon.Transformeer(transformatie);

					Autodesk.Revit.DB.Plane vlak = MaakPlane(transformatie);
					Autodesk.Revit.DB.SketchPlane sketchPlane = ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDoc, vlak);
					Autodesk.Revit.DB.CurveArray onderCurves = MaakCurveArray(onderPolygoon);
					Autodesk.Revit.DB.CurveArray bovenCurves = MaakCurveArray(bovenPolygoon);
					Autodesk.Revit.DB.Blend nieuweBlend;
					using (new PerfTimer("FamilyItemFactory.NewBlend"))
					{
						// NewBlend receives the top curves before the bottom curves; TopOffset is
						// then set to the blend height in feet.
						nieuweBlend = factory.NewBlend(isSolid, bovenCurves, onderCurves, sketchPlane);
					}
					nieuweBlend.TopOffset = hoogte / ZenneZo.Utils.Feet;
					form = nieuweBlend;
				}
				else if (concept is DhGeClippingOperation)
				{
					var clipping = concept as DhGeClippingOperation;
					// The void is moved to global coordinates through the clipping's global
					// transform times its own inverse, then paired with the solid in a new Union
					// that takes over the clipping's parent while the clipping's parent is
					// cleared. The combination GeomCombinationHelp returns is not kept and form
					// stays null, so this concept returns null although its parts exist in the
					// family.
					DhGeTransformatie naarGlobaal = clipping.GeefTransformatieNaarGlobaal() * clipping.Transformatie.Inverteer();
					clipping.RevitVoid.Transformeer(naarGlobaal);
					DhGeBooleanOperation boolOp = new DhGeBooleanOperation(clipping.Solid, clipping.RevitVoid, DhGeBooleanOperationType.Union, clipping.Transformatie);
					boolOp.Parent = clipping.Parent;
					clipping.Parent = null;
					GeomCombinationHelp(doelDoc, boolOp, elementVisibility, elementMateriaalCat, AangemaakteElementen);
				}

				if (form != null)
				{
					// Every created form gets the given family visibility; an invisible element
					// also gets IS_VISIBLE_PARAM set to 0.
					form.SetVisibility(elementVisibility);
					if (!isVisible)
					{
						form.get_Parameter(BuiltInParameter.IS_VISIBLE_PARAM).Set(0);
					}
					// Voids get the subcategory too, but only a solid has its material parameter
					// associated with a family parameter: materiaal when the category is
					// mHoofdmateriaalCategory, otherwise the parameter named after the category.
					// get_Parameter returns null when doelDoc has no parameter of that name.
					if (elementMateriaalCat != null)
					{
						form.Subcategory = elementMateriaalCat;
						if (form.IsSolid)
						{
							Autodesk.Revit.DB.Parameter materiaalParam = form.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
							Autodesk.Revit.DB.FamilyParameter familyParam = doelDoc.FamilyManager.get_Parameter(elementMateriaalCat == mHoofdmateriaalCategory ? "materiaal" : elementMateriaalCat.Name);
							doelDoc.FamilyManager.AssociateElementParameterToFamilyParameter(materiaalParam, familyParam);
						}
					}
					// The form id is recorded here, so a caller that also adds the id of the
					// returned element records it twice.
					AangemaakteElementen.Add(form.Id);

					// Connectoren plaatsen op de vlakken waar het nulpunt van de connector in ligt
					if (concept.Connectors.Count > 0)
					{
						Autodesk.Revit.DB.Options opties = new Autodesk.Revit.DB.Options();
						opties.ComputeReferences = true;
						System.Collections.IEnumerator geometrieEnum = form.get_Geometry(opties).GetEnumerator();
						// Only the first geometry object is used, cast to Solid. Each planar
						// face's UV box corners are evaluated to 3D points that form a box, and
						// every connector whose NulPunt lies inside gets a connector on that face,
						// so a point on a shared edge can yield one connector per face.
						if (geometrieEnum.MoveNext())
						{
							foreach (Autodesk.Revit.DB.Face vlak in (geometrieEnum.Current as Autodesk.Revit.DB.Solid).Faces)
							{
								if (vlak is Autodesk.Revit.DB.PlanarFace)
								{
									Autodesk.Revit.DB.BoundingBoxUV uvBox = vlak.GetBoundingBox();
									Autodesk.Revit.DB.XYZ minPunt = vlak.Evaluate(uvBox.Min);
									Autodesk.Revit.DB.XYZ maxPunt = vlak.Evaluate(uvBox.Max);
									DhGeBoundingBox vlakBox = new DhGeBoundingBox(GeoConv.NaarPunt(minPunt), GeoConv.NaarPunt(maxPunt));
									foreach (DhGeConnectorElement connector in concept.Connectors)
									{
										if (vlakBox.PuntInRuim(connector.NulPunt))
										{
											try
											{
												Autodesk.Revit.DB.ConnectorProfileType profielType = Autodesk.Revit.DB.ConnectorProfileType.Rectangular;
												Autodesk.Revit.DB.ConnectorElement connectorElement = null;
												// Connector types not listed create nothing; a
												// failure for one connector is caught so the
												// remaining connectors and faces are still tried.
												switch (connector.Type)
												{
													case ConnectorType.CableTray:
														connectorElement = Autodesk.Revit.DB.ConnectorElement.CreateCableTrayConnector(doelDoc, vlak.Reference);
														break;
													case ConnectorType.Conduit:
														connectorElement = Autodesk.Revit.DB.ConnectorElement.CreateConduitConnector(doelDoc, vlak.Reference);
														break;
													case ConnectorType.Duct:
														connectorElement = Autodesk.Revit.DB.ConnectorElement.CreateDuctConnector(doelDoc, Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir, profielType, vlak.Reference);
														break;
													case ConnectorType.Electrical:
														connectorElement = Autodesk.Revit.DB.ConnectorElement.CreateElectricalConnector(doelDoc, Autodesk.Revit.DB.Electrical.ElectricalSystemType.UndefinedSystemType, vlak.Reference);
														break;
													case ConnectorType.Pipe:
														// The pipe system stays UndefinedSystemType unless
														// the pipeSystem parameter is non-empty and parses
														// as an integer; a missing key or bad number is
														// ignored.
														PipeSystemType systeemType = PipeSystemType.UndefinedSystemType;
														try
														{
															if (connector.Parameters["pipeSystem"] != "")
															{
																systeemType = (PipeSystemType)ZenneZo.Utils.intParse(connector.Parameters["pipeSystem"]);
															}
														}
														catch (Exception)
														{
														}
														connectorElement = Autodesk.Revit.DB.ConnectorElement.CreatePipeConnector(doelDoc, systeemType, vlak.Reference);
														// Every dhg parameter is copied to the Revit
														// connector parameter of the same name, skipping
														// unknown and read-only ones. Radius is written to
														// Diameter as twice its value in feet, so Radius 50
														// gives 2 × 50 / Feet; other doubles are divided by
														// Feet, integers parsed, ElementId parameters
														// skipped and other storage types receive the raw
														// string.
														foreach (KeyValuePair<string, string> param in connector.Parameters)
														{
															try
															{
																string paramNaam = param.Key;
																if (paramNaam == "Radius")
																{
																	paramNaam = "Diameter";
																}
																Autodesk.Revit.DB.Parameter revitParam = connectorElement.LookupParameter(paramNaam);
																if (revitParam == null || revitParam.IsReadOnly)
																{
																	continue;
																}
																switch (revitParam.StorageType)
																{
																	case StorageType.Integer:
																		revitParam.Set(ZenneZo.Utils.intParse(param.Value));
																		break;
																	case StorageType.Double:
																		if (param.Key == "Radius")
																		{
																			revitParam.Set(ZenneZo.Utils.doubleParse(param.Value) / ZenneZo.Utils.Feet * 2.0);
																		}
																		else
																		{
																			revitParam.Set(ZenneZo.Utils.doubleParse(param.Value) / ZenneZo.Utils.Feet);
																		}
																		break;
																	case StorageType.ElementId:
																		break;
																	default:
																		revitParam.Set(param.Value);
																		break;
																}
															}
															catch (Exception)
															{
															}
														}
														break;
												}
											}
											catch (Exception)
											{
											}
										}
									}
								}
							}
						}
					}
				}
				return form;
			}
		}





		/// <summary>
		/// Geeft een geomcombination object terug op basis van een dhg booleanOperation object.
		/// </summary>
		/// <param name="doelDoc"></param>
		/// <param name="boolOp"></param>
		/// <param name="elementArray"></param>
		/// <param name="elementVisibility"></param>
		/// <param name="elementMateriaalCat"></param>
		/// <param name="transformatie"></param>
		/// <returns></returns>
		private GeomCombination CreateGeomCombination(Document doelDoc, DhGeBooleanOperation boolOp, CombinableElementArray elementArray, FamilyElementVisibility elementVisibility, Category elementMateriaalCat, DhGeTransformatie transformatie, List<Autodesk.Revit.DB.ElementId> AangemaakteElementen)
		{
			// transformatie accumulates the nested transforms: each call multiplies in
			// boolOp.Transformatie before placing children, and recursive calls pass the product
			// down while appending to the same elementArray. The innermost call of a chain
			// therefore combines everything that all levels appended, and each outer level returns
			// that result unchanged.
			transformatie *= boolOp.Transformatie;

			switch (boolOp.Type)
			{
				// Union: the first element is created as solid and the second as void (isSolid
				// false), both visible.
				case DhGeBooleanOperationType.Union:
					{
						// Join (optellen)
						if (boolOp.EersteElement is DhGeBooleanOperation)
						{
							// Tweede element transformeren naar absolute coordinaten
							boolOp.TweedeElement.Transformatie *= transformatie;
							// Extrusie heeft transformatie intern opgeslagen maakt eigen sketchplane
							if (boolOp.TweedeElement is DhGeExtrudedPolygon)
							{
								(boolOp.TweedeElement as DhGeExtrudedPolygon).SketchPlane *= transformatie;
							}

							// Het eventuele tweede element maakt als CombinableElement.
							var geomPrimColl = boolOp.TweedeElement as DhGePrimitivesCollection;
							// A collection's own transform is multiplied into each member, and
							// into the sketch plane of extrusions, before the member is created.
							if (geomPrimColl != null)
							{
								for (int i = 0; i < geomPrimColl.Count; ++i)
								{
									var geomPrim = geomPrimColl[i];
									// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
									geomPrim.Transformatie *= geomPrimColl.Transformatie;
									// Extrusie heeft transformatie intern opgeslagen maakt eigen sketchplane
									if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;
									var newElement = CreateElement(doelDoc, geomPrim, false, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
									if (newElement != null)
									{
										elementArray.Append(newElement);
										// CreateElement has already added this id, so
										// AangemaakteElementen receives it again here; the same
										// holds at each similar Add in these two methods.
										AangemaakteElementen.Add(newElement.Id);
									}
								}
							}
							// een enkel element
							else
							{
								var newElement = CreateElement(doelDoc, boolOp.TweedeElement, false, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
								if (newElement != null)
								{
									elementArray.Append(newElement);
									AangemaakteElementen.Add(newElement.Id);
								}
							}
							// De BooleanOperation recursief doorlopen
							return CreateGeomCombination(doelDoc, boolOp.EersteElement as DhGeBooleanOperation, elementArray, elementVisibility, elementMateriaalCat, transformatie, AangemaakteElementen);
						}
						else
						{
							// Transformeer beide elementen naar absolute coordinaten
							boolOp.EersteElement.Transformatie *= transformatie;
							boolOp.TweedeElement.Transformatie *= transformatie;
							// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
							if (boolOp.EersteElement is DhGeExtrudedPolygon) (boolOp.EersteElement as DhGeExtrudedPolygon).SketchPlane *= transformatie;
							if (boolOp.TweedeElement is DhGeExtrudedPolygon) (boolOp.TweedeElement as DhGeExtrudedPolygon).SketchPlane *= transformatie;
							var geomPrimColl = boolOp.EersteElement as DhGePrimitivesCollection;
							// Nested boolean operations inside a first-element collection are
							// built into their own combination through GeomCombinationHelp and
							// added as one element of this array.
							CombinableElement newElement = null;
							if (geomPrimColl != null)
							{
								for (int i = 0; i < geomPrimColl.Count; ++i)
								{
									var geomPrim = geomPrimColl[i];
									// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
									geomPrim.Transformatie *= geomPrimColl.Transformatie;
									// Extrusie heeft transformatie intern opgeslagen maakt eigen sketchplane
									if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;

									// Een geneste booleanOperation
									if (geomPrim is DhGeBooleanOperation)
									{
										newElement = GeomCombinationHelp(doelDoc, geomPrim as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
									}
									else
									{
										newElement = CreateElement(doelDoc, geomPrim, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
									}
									if (newElement != null)
									{
										elementArray.Append(newElement);
										AangemaakteElementen.Add(newElement.Id);
									}
								}
							}
							else
							{
								newElement = CreateElement(doelDoc, boolOp.EersteElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
								if (newElement != null)
								{
									elementArray.Append(newElement);
									AangemaakteElementen.Add(newElement.Id);
								}
							}

							geomPrimColl = boolOp.TweedeElement as DhGePrimitivesCollection;
							if (geomPrimColl != null)
							{
								for (int i = 0; i < geomPrimColl.Count; ++i)
								{
									var geomPrim = geomPrimColl[i];
									geomPrim.Transformatie *= geomPrimColl.Transformatie;
									// Extrusie heeft transformatie intern opgeslagen maakt eigen sketchplane
									if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;
									newElement = CreateElement(doelDoc, geomPrim, false, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
									if (newElement != null)
									{
										elementArray.Append(newElement);
										AangemaakteElementen.Add(newElement.Id);
									}
								}
							}
							else
							{
								newElement = CreateElement(doelDoc, boolOp.TweedeElement, false, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
								if (newElement != null)
								{
									elementArray.Append(newElement);
									AangemaakteElementen.Add(newElement.Id);
								}
							}
						}
					}
					break;
				// Subtract: the second element is created with isSolid true as well, both in the
				// chained and in the flat case.
				case DhGeBooleanOperationType.Subtract:
					{
						// Eerste element is zelf een booleanOperation
						if (boolOp.EersteElement is DhGeBooleanOperation)
						{
							// Transformeer het Tweedeelement naar absolute coordinaten
							boolOp.TweedeElement.Transformatie *= transformatie;
							if (boolOp.TweedeElement is DhGeExtrudedPolygon) (boolOp.TweedeElement as DhGeExtrudedPolygon).SketchPlane *= transformatie;

							// Voeg het eventuele tweede element toe aan de collection
							var newElement = CreateElement(doelDoc, boolOp.TweedeElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
							if (newElement != null)
							{
								elementArray.Append(newElement);
								AangemaakteElementen.Add(newElement.Id);
							}
							// Creer de nieuwe GeomCombination
							return CreateGeomCombination(doelDoc, boolOp.EersteElement as DhGeBooleanOperation, elementArray, elementVisibility, elementMateriaalCat, transformatie, AangemaakteElementen);
						}
						else
						{
							// Transformeer het tweede element naar absolute coordinaten
							if (boolOp.TweedeElement != null)
								boolOp.TweedeElement.Transformatie *= transformatie;

							// Extrusie heeft transformatie intern opgeslagen maakt eigen sketchplane
							if (boolOp.EersteElement is DhGeExtrudedPolygon) (boolOp.EersteElement as DhGeExtrudedPolygon).SketchPlane *= transformatie;
							if (boolOp.TweedeElement is DhGeExtrudedPolygon) (boolOp.TweedeElement as DhGeExtrudedPolygon).SketchPlane *= transformatie;

							var geomPrimColl = boolOp.EersteElement as DhGePrimitivesCollection;
							CombinableElement newElement = null;
							if (geomPrimColl != null)
							{
								// Pas transformatie van de geomprimcoll toe op alle elementen!
								transformatie *= geomPrimColl.Transformatie;

								// Here the collection's transform is folded into transformatie, so
								// each member gets the whole accumulated transform; in the union
								// case members receive only the collection's own transform because
								// the collection already carries the rest.
								for (int i = 0; i < geomPrimColl.Count; ++i)
								{
									var geomPrim = geomPrimColl[i];
									// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
									geomPrim.Transformatie *= transformatie;
									// Extrusie heeft transformatie intern opgeslagen maakt eigen sketchplane
									if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= transformatie;
									if (geomPrim is DhGeBooleanOperation)
									{
										newElement = GeomCombinationHelp(doelDoc, geomPrim as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
									}
									else
									{
										newElement = CreateElement(doelDoc, geomPrim, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
									}
									if (newElement != null)
									{
										elementArray.Append(newElement);
										AangemaakteElementen.Add(newElement.Id);
									}
								}
							}
							else
							{
								boolOp.EersteElement.Transformatie *= transformatie;
								newElement = CreateElement(doelDoc, boolOp.EersteElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
								if (newElement != null)
								{
									elementArray.Append(newElement);
									AangemaakteElementen.Add(newElement.Id);
								}
							}
							// The second element already got the outer transform earlier in this
							// branch; a null second element reaches CreateElement, which matches
							// no type and returns null, so nothing is appended.
							newElement = CreateElement(doelDoc, boolOp.TweedeElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
							if (newElement != null)
							{
								elementArray.Append(newElement);
								AangemaakteElementen.Add(newElement.Id);
							}
						}
					}
					break;
			}

			// With more than one element the array is combined when at least one item is a
			// GeomCombination or a solid GenericForm, whatever the flag's name says; an array of
			// voids only returns null. For [void, solid] the solid sets the flag and
			// CombineElements runs.
			if (elementArray.Size > 1)
			{
				bool isOnlySolids = false;
				foreach (Autodesk.Revit.DB.CombinableElement item in elementArray)
				{
					if (item is Autodesk.Revit.DB.GeomCombination)
					{
						// GeomCombinaties kunnen geen onderlaag van andere GeomCombinaties worden
						isOnlySolids = true;
						break;
					}
					if (item is Autodesk.Revit.DB.GenericForm && (item as Autodesk.Revit.DB.GenericForm).IsSolid)
					{
						isOnlySolids = true;
						break;
					}
				}
				if (isOnlySolids)
				{
					GeomCombination combinatie;
					using (new PerfTimer("Document.CombineElements"))
					{
						combinatie = doelDoc.CombineElements(elementArray);
					}
					return combinatie;
				}
				else
				{
					return null;
				}
			}
			else if (elementArray.Size == 1)
			{
				// A single element is returned only when it already is a combination; a single
				// plain form or an empty array gives null, though any created form stays in the
				// family.
				if (elementArray.get_Item(0) is GeomCombination)
					return elementArray.get_Item(0) as GeomCombination;
				else
					return null;
			}
			else
				return null;
		}

		/// <summary>
		/// Helper methode voor de GeomCombination methode.
		/// </summary>
		/// <param name="doelDoc"></param>
		/// <param name="boolOp"></param>
		/// <param name="elementVisibility"></param>
		/// <param name="elementMateriaalCat"></param>
		/// <returns></returns>
		private GeomCombination GeomCombinationHelp(Document doelDoc, DhGeBooleanOperation boolOp, FamilyElementVisibility elementVisibility, Category elementMateriaalCat, List<Autodesk.Revit.DB.ElementId> AangemaakteElementen)
		{
			// Each call has its own helpArray and combines it before returning, so nested boolean
			// operations become nested GeomCombinations. Each side is handled by kind: a
			// collection takes boolOp's transform and passes its own to every member, a nested
			// operation takes boolOp's transform and is recursed into, and a single primitive
			// takes it and is created directly.
			CombinableElementArray helpArray = new CombinableElementArray();

			// In a union the first side is created as solid and the second as void.
			if (boolOp.Type == DhGeBooleanOperationType.Union) // Join (optellen)
			{

				#region eerste element

				if (boolOp.EersteElement is DhGePrimitivesCollection) // gewone geometrische objecten (kubus, bolt, etc)
				{
					DhGePrimitivesCollection geomPrimColl = boolOp.EersteElement as DhGePrimitivesCollection;
					geomPrimColl.Transformatie *= boolOp.Transformatie;
					for (int i = 0; i < geomPrimColl.Count; ++i)
					{
						var geomPrim = geomPrimColl[i];
						// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
						geomPrim.Transformatie *= geomPrimColl.Transformatie;
						// Nested operations inside a collection skip the extrusion sketch-plane
						// update below; the recursive call applies their own transform to their
						// children.
						if (geomPrim is DhGeBooleanOperation)
						{
							var newElement = GeomCombinationHelp(doelDoc, geomPrim as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
							if (newElement != null)
							{
								helpArray.Append(newElement);
								AangemaakteElementen.Add(newElement.Id);
							}
							continue;
						}

						// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
						if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;
						var newElem = CreateElement(doelDoc, geomPrim, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
						if (newElem != null)
						{
							helpArray.Append(newElem);
							AangemaakteElementen.Add(newElem.Id);
						}
					}
				}
				else if (boolOp.EersteElement is DhGeBooleanOperation) // meer van deze boolean operations
				{
					boolOp.EersteElement.Transformatie *= boolOp.Transformatie;
					var newElem = GeomCombinationHelp(doelDoc, boolOp.EersteElement as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
					if (newElem != null)
					{
						helpArray.Append(newElem);
						AangemaakteElementen.Add(newElem.Id);
					}
				}
				else
				{
					// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
					if (boolOp.EersteElement is DhGeExtrudedPolygon) (boolOp.EersteElement as DhGeExtrudedPolygon).SketchPlane *= boolOp.Transformatie;
					boolOp.EersteElement.Transformatie *= boolOp.Transformatie;
					var newElem = CreateElement(doelDoc, boolOp.EersteElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
					if (newElem != null)
					{
						helpArray.Append(newElem);
						AangemaakteElementen.Add(newElem.Id);
					}
				}


				#endregion eerste element


				#region tweede element
				if (boolOp.TweedeElement is DhGePrimitivesCollection)
				{
					DhGePrimitivesCollection geomPrimColl = boolOp.TweedeElement as DhGePrimitivesCollection;
					geomPrimColl.Transformatie *= boolOp.Transformatie;
					for (int i = 0; i < geomPrimColl.Count; ++i)
					{
						var geomPrim = geomPrimColl[i];
						// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
						geomPrim.Transformatie *= geomPrimColl.Transformatie;
						if (geomPrim is DhGeBooleanOperation)
						{
							var newElement = GeomCombinationHelp(doelDoc, geomPrim as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
							if (newElement != null)
							{
								helpArray.Append(newElement);
								AangemaakteElementen.Add(newElement.Id);
							}
							continue;
						}

						// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
						if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;
						var newElem = CreateElement(doelDoc, geomPrim, false, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
						if (newElem != null)
						{
							helpArray.Append(newElem);
							AangemaakteElementen.Add(newElem.Id);
						}
					}
				}
				else if (boolOp.TweedeElement is DhGeBooleanOperation)
				{
					boolOp.TweedeElement.Transformatie *= boolOp.Transformatie;
					CombinableElement newElem = GeomCombinationHelp(doelDoc,
						boolOp.TweedeElement as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
					if (newElem != null)
					{
						helpArray.Append(newElem);
						AangemaakteElementen.Add(newElem.Id);
					}
				}
				else
				{
					// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
					if (boolOp.TweedeElement is DhGeExtrudedPolygon) (boolOp.TweedeElement as DhGeExtrudedPolygon).SketchPlane *= boolOp.Transformatie;
					boolOp.TweedeElement.Transformatie *= boolOp.Transformatie;
					var newElem = CreateElement(doelDoc, boolOp.TweedeElement, false, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
					if (newElem != null)
					{
						helpArray.Append(newElem);
						AangemaakteElementen.Add(newElem.Id);
					}
				}
				#endregion tweede element
			}
			else if (boolOp.Type == DhGeBooleanOperationType.Subtract)
			{
				#region eerste element
				// In a subtract both sides are created as solids, and the second side is skipped
				// entirely when it is null.
				if (boolOp.EersteElement is DhGePrimitivesCollection) // gewone geometrische objecten (kubus, bolt, etc)
				{
					DhGePrimitivesCollection geomPrimColl = boolOp.EersteElement as DhGePrimitivesCollection;
					geomPrimColl.Transformatie *= boolOp.Transformatie;
					for (int i = 0; i < geomPrimColl.Count; ++i)
					{
						var geomPrim = geomPrimColl[i];
						// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
						geomPrim.Transformatie *= geomPrimColl.Transformatie;
						if (geomPrim is DhGeBooleanOperation)
						{
							var newElement = GeomCombinationHelp(doelDoc, geomPrim as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
							if (newElement != null)
							{
								helpArray.Append(newElement);
								AangemaakteElementen.Add(newElement.Id);
							}
							continue;
						}

						// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
						if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;
						var newElem = CreateElement(doelDoc, geomPrim, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
						if (newElem != null)
						{
							helpArray.Append(newElem);
							AangemaakteElementen.Add(newElem.Id);
						}
					}
				}
				else if (boolOp.EersteElement is DhGeBooleanOperation) // meer van deze boolean operations
				{
					boolOp.EersteElement.Transformatie *= boolOp.Transformatie;
					var newElem = GeomCombinationHelp(doelDoc, boolOp.EersteElement as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
					if (newElem != null)
					{
						helpArray.Append(newElem);
						AangemaakteElementen.Add(newElem.Id);
					}
				}
				else
				{
					// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
					if (boolOp.EersteElement is DhGeExtrudedPolygon) (boolOp.EersteElement as DhGeExtrudedPolygon).SketchPlane *= boolOp.Transformatie;
					boolOp.EersteElement.Transformatie *= boolOp.Transformatie;
					var newElem = CreateElement(doelDoc, boolOp.EersteElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
					if (newElem != null)
					{
						helpArray.Append(newElem);
						AangemaakteElementen.Add(newElem.Id);
					}
				}
				#endregion eerste element


				#region tweede element
				if (boolOp.TweedeElement != null)
				{
					if (boolOp.TweedeElement is DhGePrimitivesCollection)
					{
						DhGePrimitivesCollection geomPrimColl = boolOp.TweedeElement as DhGePrimitivesCollection;
						geomPrimColl.Transformatie *= boolOp.Transformatie;
						for (int i = 0; i < geomPrimColl.Count; ++i)
						{
							var geomPrim = geomPrimColl[i];
							// Bij cascadering zet hier de transformatie van de geomprimcoll in de geomprim
							geomPrim.Transformatie *= geomPrimColl.Transformatie;
							if (geomPrim is DhGeBooleanOperation)
							{
								var newElement = GeomCombinationHelp(doelDoc, geomPrim as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
								if (newElement != null)
								{
									helpArray.Append(newElement);
									AangemaakteElementen.Add(newElement.Id);
								}
								continue;
							}

							// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
							if (geomPrim is DhGeExtrudedPolygon) (geomPrim as DhGeExtrudedPolygon).SketchPlane *= geomPrimColl.Transformatie;
							var newElem = CreateElement(doelDoc, geomPrim, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
							if (newElem != null)
							{
								helpArray.Append(newElem);
								AangemaakteElementen.Add(newElem.Id);
							}
						}
					}
					else if (boolOp.TweedeElement is DhGeBooleanOperation)
					{
						boolOp.TweedeElement.Transformatie *= boolOp.Transformatie;
						var newElement = GeomCombinationHelp(doelDoc, boolOp.TweedeElement as DhGeBooleanOperation, elementVisibility, elementMateriaalCat, AangemaakteElementen);
						if (newElement != null)
						{
							helpArray.Append(newElement);
							AangemaakteElementen.Add(newElement.Id);
						}
					}
					else
					{
						// Extrusie heeft transformatie intern opgeslagen, maakt eigen sketchplane
						if (boolOp.TweedeElement is DhGeExtrudedPolygon) (boolOp.TweedeElement as DhGeExtrudedPolygon).SketchPlane *= boolOp.Transformatie;
						boolOp.TweedeElement.Transformatie *= boolOp.Transformatie;
						var newElem = CreateElement(doelDoc, boolOp.TweedeElement, true, true, elementVisibility, elementMateriaalCat, AangemaakteElementen);
						if (newElem != null)
						{
							helpArray.Append(newElem);
							AangemaakteElementen.Add(newElem.Id);
						}
					}
				}
				#endregion tweede element
			}
			// Same combine rule as in CreateGeomCombination, but a helpArray with a single element
			// gives null here even when that element is a combination.
			if (helpArray.Size > 1)
			{
				bool isOnlySolids = false;
				foreach (Autodesk.Revit.DB.CombinableElement item in helpArray)
				{
					if (item is Autodesk.Revit.DB.GeomCombination)
					{
						// GeomCombinaties kunnen geen onderlaag van andere GeomCombinaties worden
						isOnlySolids = true;
						break;
					}
					if (item is Autodesk.Revit.DB.GenericForm && (item as Autodesk.Revit.DB.GenericForm).IsSolid)
					{
						isOnlySolids = true;
						break;
					}
				}
				if (isOnlySolids)
				{
					return doelDoc.CombineElements(helpArray);
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}
		#endregion dhgnaarrevitconversie
		#region attributen voor geometrie
		/// <summary>
		/// Controleert of het element in een 2D detail moet worden afgebeeld (Flags uit BICS).
		/// </summary>
		/// <param name="Ele">Het element dat wordt gecontroleerd.</param>
		/// <returns>True als gehele element moet worden weergegeven in een Revit detail (Generic Annotation).</returns>
		private bool BeeldAfIn2DDetail(DhGeometrie.DhGeElement Ele)
		{
			// An element is drawn in 2D only when AfbeeldenIn2D is set and its WeergaveStatus name
			// is neither Onzichtbaar nor BeeldSchermUit; the status is compared by its name
			// string.
			if (Ele.AfbeeldenIn2D
				&& Ele.WeergaveStatus.ToString() != "Onzichtbaar"
				&& Ele.WeergaveStatus.ToString() != "BeeldSchermUit")
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Maakt een geheel getal dat gebruikt kan worden als waarde voor de Visibility set parameters van een Revit element.
		/// </summary>
		/// <param name="Ele">Het betreffende dhg-element.</param>
		/// <returns>Waarde voor visibility set param.</returns>
		public int MaakVisibilityInteger(DhGeometrie.DhGeElement Ele)
		{
			// Returns -1 when the element is visible at all three scale indexes. Otherwise each
			// visible level adds its own bit, 32768 fine, 16384 medium and 8192 coarse, so fine
			// plus coarse gives 40960 and none gives 0. FineSchaal, MediumSchaal and CoarseSchaal
			// must be set before calling, as Execute does.
			int visibility = 0;
			// beeld altijd af als de visibilityset geheel aan staat. Het ging vroeger mis bij 3dvormen wanneer deze automatisch naar 'non-schaalgebonden' werd gezet, maar nog wel zichtbaar moesten zijn.
			if (Ele.SchaalSet[FineSchaal] && Ele.SchaalSet[MediumSchaal] && Ele.SchaalSet[CoarseSchaal])
				return -1;

			if (Ele.SchaalSet[FineSchaal])
				visibility += 32768; // 100000000
			if (Ele.SchaalSet[MediumSchaal])
				visibility += 16384; //  10000000
			if (Ele.SchaalSet[CoarseSchaal])
				visibility += 8192;  //   1000000

			return visibility;
		}
		#endregion dhg attributen
		#region AutoCad detail
		/// <summary>
		/// The axis columns are normalised so a scaled transform still gives unit directions;
		/// column 2 is not read, the plane normal follows from the x and y columns, and
		/// CreateByOriginAndBasis expects those two to be perpendicular.
		/// </summary>
		private Autodesk.Revit.DB.Plane MaakPlane(DhGeTransformatie trans)
		{
			DhGePunten kolommen = trans.GeefKolommen();
			// The plane has the scaled column 3 as origin and columns 0 and 1 as x and y directions.
			// Only column 3 is converted to feet.
			Autodesk.Revit.DB.XYZ Origin = NaarXYZ(kolommen[3]);
			Autodesk.Revit.DB.XYZ XVector = new Autodesk.Revit.DB.XYZ(kolommen[0].x, kolommen[0].y, kolommen[0].z).Normalize();
			Autodesk.Revit.DB.XYZ YVector = new Autodesk.Revit.DB.XYZ(kolommen[1].x, kolommen[1].y, kolommen[1].z).Normalize();

			return Autodesk.Revit.DB.Plane.CreateByOriginAndBasis(Origin, XVector, YVector);
		}
		/// <summary>
		/// Converts every segment with DhRvLines.MaakCurve and no minimum length; one failed
		/// segment makes the whole result null, so callers get all curves or none, and an empty
		/// polygon gives an empty, non-null array.
		/// </summary>
		private Autodesk.Revit.DB.CurveArray MaakCurveArray(DhGeometrie.DhGePolygoon polygoon)
		{
			Autodesk.Revit.DB.CurveArray crvArray = new Autodesk.Revit.DB.CurveArray();
			for (int i = 0; i < polygoon.Count; i++)
			{
				Autodesk.Revit.DB.Curve crv = DhRvLines.MaakCurve(polygoon[i], -1, null);
				if (crv != null)
				{
					crvArray.Append(crv);
				}
				else
				{
					return null;
				}
			}

			return crvArray;
		}
		/// <summary>
		/// Converteert een DhGePunt object naar een XYZ object.
		/// Coordinaten worden omgezet van mm naar voeten.
		/// </summary>
		/// <param name="punt"></param>
		/// <returns>XYZ met waarden in voeten.</returns>
		public static Autodesk.Revit.DB.XYZ NaarXYZ(DhGePunt punt)
		{
			// Used for plane origins; the direction vectors in MaakPlane are only normalised,
			// never divided by Feet.
			return new Autodesk.Revit.DB.XYZ((punt.x / ZenneZo.Utils.Feet), (punt.y / ZenneZo.Utils.Feet), (punt.z / ZenneZo.Utils.Feet));
		}
		/// <summary>
		/// Converteert een DhGePunt object naar een XYZ object.
		/// Coordinaten blijven zoals ze zijn.
		/// </summary>
		/// <param name="punt"></param>
		/// <returns> XYZ met hetzelfde waarden als het DhGePunt object.</returns>
		public static Autodesk.Revit.DB.XYZ ConvXYZ(DhGePunt punt)
		{
			return new Autodesk.Revit.DB.XYZ(punt.x, punt.y, punt.z);
		}

		/// <summary>
		/// Walks every element of ModelTweeD that BeeldAfIn2DDetail accepts at scale index Schaal.
		/// In an annotation family faces and lines are only collected and then passed together to
		/// DhRvMaterialen.importeerTekeningVanAutoCAD, and the result box becomes that element's
		/// box; in any other document faces become FilledRegions and lines detail curves in view
		/// v1, and bb grows by each drawn polyline. A null document returns null.
		/// </summary>
		public BoundingBoxXYZ MaakDetail(Autodesk.Revit.DB.Document doc, DhGe2DModel ModelTweeD, Autodesk.Revit.DB.View v1, DhGeometrie.DhGeGeometrie Geo, DhGeDefinities AfbeeldDefinities,
			Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen,
			double SchaalFactor = 1.0, double RotatieHoek = 0.0,
			bool ForceerMetLijnen = false)
		{
			if (doc == null) return null;

			using (PerfTimer pt = new PerfTimer("RevitDBBImport.MaakDetail"))
			{


				bool Fin2dFam;

				// The family kind is decided by the owner family's category name being exactly
				// Generic Annotations; Fin2dFam carries the same value.
				bool isAnnotationsfamilie = doc.IsFamilyDocument && doc.OwnerFamily.FamilyCategory.Name == "Generic Annotations";
				if (isAnnotationsfamilie)
				{
					Fin2dFam = true;
				}
				else
				{
					Fin2dFam = false;
				}

				// dhgLengteHeelKlein is the minimum curve length handed to MaakCurve for
				// filled-region boundaries: GeoConv.minLengteSymbool in annotation families, -1
				// otherwise.
				double dhgLengteHeelKlein = -1;

				if (Fin2dFam)
				{
					dhgLengteHeelKlein = GeoConv.minLengteSymbool;
				}

				List<VlakMetKleur> vlakkenMetKleuren = new List<VlakMetKleur>();
				List<Lijn> Lijnen = new List<Lijn>();
				DhGeBoundingBox grootsteBX = null;


				// bb starts inverted, min at 100000 and max at -100000, so the first polyline
				// merged by SetBoundingBoxVolgensPolylijn sets both bounds; when nothing is drawn
				// outside an annotation family the inverted box is returned as is.
				Autodesk.Revit.DB.BoundingBoxXYZ bb = new Autodesk.Revit.DB.BoundingBoxXYZ();
				bb.set_Bounds(0, new Autodesk.Revit.DB.XYZ(100000, 100000, 100000));
				bb.set_Bounds(1, new Autodesk.Revit.DB.XYZ(-100000, -100000, -100000));
				DhGeElementen Modellen = ModelTweeD;

				if (isAnnotationsfamilie)
				{
					// In an annotation family the model is centred: Verplaatsing becomes minus the
					// centre of the drawable faces times SchaalFactor, and each element is moved
					// by it below. Faces spanning x 0 to 200 and y 0 to 100 give centre (100, 50,
					// 0), and SchaalFactor 2 turns that into the offset (-200, -100, 0).
					Verplaatsing = MiddelpuntModel(Modellen);
					Verplaatsing = -Verplaatsing * SchaalFactor;
				}

				for (int i = 0; i < Modellen.Count; i++)
				{
					// Elements pass only when BeeldAfIn2DDetail accepts them and their SchaalSet
					// includes Schaal.
					if (BeeldAfIn2DDetail(Modellen[i])
					    && Modellen[i].SchaalSet[Schaal])
					{

						var stijlObjectId = Modellen[i].StijlObjectId;
						var materiaalId = Modellen[i].MateriaalId.Id;

						DhRvGrondstofEigenschappen md = null;
						// result first tells whether the material id has grondstof properties; for
						// surface placements it is replaced by IsGrondstofMateriaal on the
						// placement's code, and it is then passed to the filled-region type
						// lookup.
						bool result = BCBGrondstoffenEigenschappen.TryGetValue(materiaalId, out md);

						try
						{
							// Scaling runs only for factors above 0.01 other than 1.0, through
							// Transformeer on the model element. Any exception while scaling or
							// moving is ignored and the element is drawn as it is at that point.
							if (SchaalFactor > 0.01 && SchaalFactor != 1.0)
							{

								DhGeTransformatie tr = new DhGeTransformatie();
								tr.Schaal(SchaalFactor);
								Modellen[i].Transformeer(tr);
							}

							if (isAnnotationsfamilie && Verplaatsing != null)
							{
								DhGeTransformatie tr = new DhGeTransformatie();

								DhGePunt pntVerplaatsing = GeoConv.ToDhGePuntGeenGeoLenUnits(Verplaatsing);

								tr.Verplaats(pntVerplaatsing);

								// The rotation about Z is added to the same transform as the move,
								// and only in annotation families.
								if (RotatieHoek != 0.0)
								{
									tr.RoteerZ(RotatieHoek);
								}

								Modellen[i].Transformeer(tr);
							}
						}
						catch (Exception)
						{
						}


						// Surface elements: a placement uses the outer boundary of its global
						// surface, a plain 2D element has its outer boundary moved from its base
						// plane to global coordinates.
						if (Modellen[i] is DhGeometrie.DhGe2DVlakvormigePlaatsing || Modellen[i] is DhGe2DElement)
						{
							DhGePolylijn Grens = null;
							if (Modellen[i] is DhGe2DVlakvormigePlaatsing)
							{
								Grens =
									((DhGe2DVlakvormigePlaatsing)Modellen[i]).GlobaalOppervlak.Buitenkant;
								result = DhRvDhgMatNaarRevit.IsGrondstofMateriaal(((DhGe2DVlakvormigePlaatsing)Modellen[i]).Code);
							}
							else if (Modellen[i] is DhGe2DElement)
							{
								DhGeOppervlak opp = (Modellen[i] as DhGe2DElement).Oppervlak;
								Grens = opp.BasisVlak.TransformeerNaarGlobaal(opp.Buitenkant);

							}

							// In an annotation family the boundary is only collected with its
							// colour; grootsteBX keeps the box that is longer or taller than the
							// one kept so far.
							if (isAnnotationsfamilie && Grens != null)
							{
								if (vlakkenMetKleuren == null)
								{
									vlakkenMetKleuren = new List<VlakMetKleur>();
								}

								DhGeBoundingBox bx = Grens.BoundingBox;

								if (grootsteBX == null ||
									grootsteBX.Lengte < bx.Lengte ||
									grootsteBX.Hoogte < bx.Hoogte)
								{
									grootsteBX = bx;
								}

								// The colour comes from the massive fill style found through
								// ZoekStijl(vs.VlakStijl, 2, ...); with no drawing style or no
								// fill the colour stays null. BreedteLengte is the boundary box's
								// height times its length and later sets the order of the
								// collected faces.
								DhGeTekenStijl vs = Geo.AfbeeldDefinities[stijlObjectId] as DhGeTekenStijl;
								System.Collections.Generic.List<DhGeVlakArcering> plaatsingen;
								DhGeVlakMassief afbeelddef = null;
								if (vs != null)
								{
									Geo.AfbeeldDefinities.ZoekStijl(vs.VlakStijl, 2, out plaatsingen);
									Geo.AfbeeldDefinities.ZoekStijl(vs.VlakStijl, 2, out afbeelddef);
								}

								Autodesk.Revit.DB.Color k = null;

								if (afbeelddef != null)
								{
									DhGeAfbeeldStempel3D stempel = new DhGeAfbeeldStempel3D();
									stempel.Kleur = afbeelddef.Kleur;
									stempel.MengKleurTransparantie = afbeelddef.KleurTransparantie;

									k = new Autodesk.Revit.DB.Color(
										stempel.Kleur.Value.R,
										stempel.Kleur.Value.G,
										stempel.Kleur.Value.B);
								}

								VlakMetKleur vmk = new VlakMetKleur
								{
									Kleur = k,
									Polylijn = Grens,
									Oppervlakte = 0.0,
									BreedteLengte = bx.Hoogte * bx.Lengte
								};
								vlakkenMetKleuren.Add(vmk);
							}
							else
							{
								var nest_uuid = Modellen[i].StijlObjectId;

								DhGeTekenStijl nest_stijl_template = null;
								AfbeeldDefinities.ZoekStijl(nest_uuid, out nest_stijl_template);

								string NestNaam = string.Empty;

								var InstantieKijkwijze = Modellen[i].AfbeeldInfo.Kijkwijze;

								// Outside annotation families a filled-region type is looked up
								// from the style, scale, material properties and viewing mode;
								// without a boundary or a type nothing is drawn for the element.
								Autodesk.Revit.DB.FilledRegionType detType = DhRvFilledRegion.GeefFilledRegionTypeNieuw(doc, Geo, Schaal, nest_stijl_template, md, NestNaam, result, Modellen[i].MateriaalOverschrijven, InstantieKijkwijze);

								if (Grens != null && detType != null)
								{
									Autodesk.Revit.DB.CurveLoop curveLoop = new Autodesk.Revit.DB.CurveLoop();
									Autodesk.Revit.DB.XYZ startPtVlak = null;
									Autodesk.Revit.DB.XYZ prevPt = null;
									Autodesk.Revit.DB.XYZ endPtVlak = null;
									try
									{
										Dictionary<int, bool> alleenlijnen = new Dictionary<int, bool>();
										Autodesk.Revit.DB.XYZ lastEndPt = null;
										bool lastCurveWasNull = false;
										// A segment too short to become a curve is dropped and the
										// previous end point is handed to the next segment as its
										// start, keeping the loop connected. startPtVlak is the
										// first curve's start, endPtVlak the last curve's end and
										// prevPt the end of the curve before the last.
										for (int q = 0; q < Grens.Count; q++)
										{
											Autodesk.Revit.DB.Curve c = DhRvLines.MaakCurve(Grens[q], dhgLengteHeelKlein, lastCurveWasNull ? lastEndPt : null);
											if (c != null)
											{
												// Eerste startpunt van de curve loop opslaan
												if (startPtVlak == null) 
													startPtVlak = c.GetEndPoint(0);
												prevPt = endPtVlak;
												endPtVlak = c.GetEndPoint(1);
												lastCurveWasNull = false;
												lastEndPt = endPtVlak;
												if (Grens.GeefZichtbaarheid(q))
													alleenlijnen.Add(c.GetHashCode(), Grens.GeefZichtbaarheid(q));
											}
											else
												// het mag ook zijn dat de vorige curve in de lijst niet gemaakt kon worden (doordat de eindpunten amper of niet van elkaar verwijderd zijn)
												// in dat geval het startpunt van de volgende curve aan het vorige eindpunt gelijk stellen 
												lastCurveWasNull = true;
											if (c != null)
												curveLoop.Append(c);
										}

										// De filled region
										IList<Autodesk.Revit.DB.CurveLoop> fr = new List<Autodesk.Revit.DB.CurveLoop>();
										fr.Add(curveLoop);
										Autodesk.Revit.DB.FilledRegion sdr = null;
										try
										{
											sdr = Autodesk.Revit.DB.FilledRegion.Create(doc, detType.Id, v1.Id, fr);
										}
										catch (Exception ex)
										{
											// Only the open-loop error is recovered, matched on
											// the start of the exception message. First a closing
											// line from the last end back to the first start is
											// appended, but only when the two points lie more than
											// 0.8 divided by Feet apart.
											if (ex.Message.StartsWith("The boundaries collection contains open loops."))
											{
												// Probeer het startpunt aan het eindpunt te verbinden
												bool success = false;
												try
												{
													if (!startPtVlak.Equals(endPtVlak) && startPtVlak.DistanceTo(endPtVlak) > 0.8 / ZenneZo.Utils.Feet)
													{
														Autodesk.Revit.DB.Line closingLine = Autodesk.Revit.DB.Line.CreateBound(endPtVlak, startPtVlak);
														curveLoop.Append(closingLine);
														success = true;
													}
												}
												catch (Exception)
												{
													success = false;
												}

												// If no closing line was added, the last curve is
												// replaced by a line from prevPt to the first start:
												// all curves but the last are copied into a new loop
												// and the line appended. Curves A, B, C thus become
												// A, B and a line from B's end to A's start.
												if (!success)
												{
													// Als toch niet gelukt, vervang de laatste lijn door een lijn naar het startpunt
													if (prevPt != null)
													{
														int i2 = 0;
														int aant = curveLoop.Count();
														Autodesk.Revit.DB.Line closingLine = Autodesk.Revit.DB.Line.CreateBound(prevPt, startPtVlak);
														Autodesk.Revit.DB.CurveLoop clPL2 = new Autodesk.Revit.DB.CurveLoop();
														foreach (Autodesk.Revit.DB.Curve c in curveLoop)
														{
															i2++;
															if (i2 < aant)
															{
																clPL2.Append(c);
															}
														}
														clPL2.Append(closingLine);
														curveLoop = clPL2;
													}
												}

												// En probeer het nieuw opgeslagen curveLoop object te gebruiken als basis voor een nieuwe FilledRegion
												fr = new List<Autodesk.Revit.DB.CurveLoop>();
												fr.Add(curveLoop);

												// A failure of this second attempt is ignored and
												// leaves sdr null for the boundary style step below.
												try
												{
													sdr = Autodesk.Revit.DB.FilledRegion.Create(doc, detType.Id, v1.Id, fr);
												}
												catch (Exception)
												{
												}
											}
										}

										// The boundary line style follows the element's line
										// category, and bb grows by the boundary polyline; an
										// exception anywhere in this block silently skips the rest
										// of this element.
										Autodesk.Revit.DB.Category cat = DhRvLines.GeefLijnCategory(doc, Geo, Modellen[i], Schaal, BCBGrondstoffenEigenschappen, BuiltInCategory.OST_Lines);
										// De lijnen gebruikt door de filled regions instellen zodat end users later boundaries eventueel kunnen bewerken (filled regions nl.)
										DhRvFilledRegion.ZetBoundaryLineStyle(doc, sdr, cat);

										SetBoundingBoxVolgensPolylijn(Grens, ref bb);
									}
									catch (Exception)
									{
									}


								}
							}
						}
						else if (Modellen[i] is DhGeometrie.DhGe2DLijnvormigePlaatsing || Modellen[i] is DhGe1DElement)
						{
							// Line elements: a line placement uses its global polyline, a 1D
							// element its own polyline.
							DhGeometrie.DhGePolylijn lijn = null;
							if (Modellen[i] is DhGe2DLijnvormigePlaatsing)
							{
								lijn = ((DhGe2DLijnvormigePlaatsing)Modellen[i]).GlobalePolylijn;
							}
							else if (Modellen[i] is DhGe1DElement)
							{
								lijn = (Modellen[i] as DhGe1DElement).Polylijn;
							}

							// In annotation families lines are only collected; elsewhere they
							// become detail curves in v1 whose line style is the one named like
							// the element's line category. Segments that cannot become curves are
							// left out without failing the line.
							if (isAnnotationsfamilie && lijn != null)
							{
								Lijn l = new Lijn();
								l.Polylijn = lijn;
								Lijnen.Add(l);
							}
							else if (!isAnnotationsfamilie && lijn != null)
							{
								try
								{
									Autodesk.Revit.DB.Category cat = DhRvLines.GeefLijnCategory(doc, Geo, Modellen[i], Schaal, BCBGrondstoffenEigenschappen, BuiltInCategory.OST_DetailComponents);
									Autodesk.Revit.DB.CurveArray detCurveArray1 = new Autodesk.Revit.DB.CurveArray();
									for (int j = 0; j < lijn.Count; j++)
									{
										Autodesk.Revit.DB.Curve detCurve1 = DhRvLines.MaakCurve(lijn[j], -1, null);
										if (detCurve1 != null)
										{
											detCurveArray1.Append(detCurve1);
										}
									}
									foreach (Autodesk.Revit.DB.CurveElement al in doc.FamilyCreate.NewDetailCurveArray(v1, detCurveArray1))
									{
										foreach (Autodesk.Revit.DB.ElementId elid in al.GetLineStyleIds())
										{
											Autodesk.Revit.DB.GraphicsStyle gs1 = doc.GetElement(elid) as Autodesk.Revit.DB.GraphicsStyle;
											if (gs1.Name == cat.Name) al.LineStyle = gs1;
										}
									}
									SetBoundingBoxVolgensPolylijn(lijn, ref bb);
								}
								catch
								{
								}
							}

						}
					}
				}
				// alsNoot tells whether coloured faces were collected and graef whether lines
				// were; the combined import runs only in annotation families with at least one of
				// them.
				bool alsNoot = vlakkenMetKleuren != null && vlakkenMetKleuren.Count > 0;
				bool graef = Lijnen != null && Lijnen.Count > 0;
				if (isAnnotationsfamilie &&
				    (alsNoot || graef))
				{
					List<DhGePolylijn> allePols = new List<DhGePolylijn>();
					List<Autodesk.Revit.DB.Color> kleuren = new List<Autodesk.Revit.DB.Color>();
					if (alsNoot)
					{
						// Sorted descending by BreedteLengte, so the largest face boxes come
						// first; kleuren follows the same order with one colour per face, and the
						// line polylines appended after the faces have no colour entry.
						vlakkenMetKleuren.Sort(delegate(VlakMetKleur a, VlakMetKleur b)
						{
							return a.CompareTo(b);
						});

						foreach (VlakMetKleur vmk in vlakkenMetKleuren)
						{
							// De kleur voeg ook toe
							allePols.Add(vmk.Polylijn);
							kleuren.Add(vmk.Kleur);
						}
					}
					if (graef)
					{
						foreach (Lijn l in Lijnen)
						{
							allePols.Add(l.Polylijn);
						}
					}

					bool forceerMetLijnen = false;
					Autodesk.Revit.DB.XYZ verplaats = null;
					double lineWidth = 1.0;
					// graef is reset to the same value as alsNoot, so the flag passed to the
					// importer says whether coloured faces exist, not whether lines do.
					graef =
						alsNoot = (vlakkenMetKleuren != null && vlakkenMetKleuren.Count > 0);

					Autodesk.Revit.DB.ElementId eleId = DhRvMaterialen.importeerTekeningVanAutoCAD(doc, allePols, kleuren, lineWidth, verplaats, forceerMetLijnen, graef);

					# region forceerMetLijnen
					// With ForceerMetLijnen and both faces and lines present, the lines are
					// imported a second time on their own, with forceerMetLijnen true and no
					// colours; the element this second call returns is not used for the box.
					if (ForceerMetLijnen
					    && Lijnen != null && Lijnen.Count() > 0
					    && vlakkenMetKleuren != null && vlakkenMetKleuren.Count() > 0
					)
					{
						// Nog een keer de lijnen opnieuw tekenen zodat het lijken duidelijk wordt
						graef = false;
						alsNoot = false;
						allePols = new List<DhGePolylijn>();
						kleuren = new List<Autodesk.Revit.DB.Color>();
						foreach (Lijn l in Lijnen)
						{
							allePols.Add(l.Polylijn);
						}

						forceerMetLijnen = true;

						DhRvMaterialen.importeerTekeningVanAutoCAD(doc, allePols, kleuren, lineWidth, verplaats, forceerMetLijnen, alsNoot);
					}
					#endregion forceerMetLijnen
					// The box of the element from the first import, in the active view, becomes
					// the result; when that element is missing or invalid a fixed box from -10 to
					// 10 on every axis is returned instead.
					Autodesk.Revit.DB.Element el = eleId == null ? null : doc.GetElement(eleId);
					if (el != null && el.IsValidObject)
					{
						bb = el.get_BoundingBox(doc.ActiveView);
					}
					else
					{
						bb.set_Bounds(0, new Autodesk.Revit.DB.XYZ(10, 10, 10));
						bb.set_Bounds(1, new Autodesk.Revit.DB.XYZ(-10, -10, -10));
					}

				}

				return bb;
			}
		}

		/// <summary>
		/// Colours count as equal when Equals says so or when red, green and blue match one by one.
		/// </summary>
		private bool ColorsAreEqual(Autodesk.Revit.DB.Color a, Autodesk.Revit.DB.Color b)
		{
			return a.Equals(b) ||
				(a.Red == b.Red && a.Blue == b.Blue && a.Green == b.Green);
		}

		/// <summary>
		/// Grows bb so it also covers the polyline's box, converting every bound with
		/// GeoConv.ToRevitLenUnits; starting from an inverted box, the first call yields exactly
		/// the polyline's box.
		/// </summary>
		private void SetBoundingBoxVolgensPolylijn(DhGeometrie.DhGePolylijn Poly, ref Autodesk.Revit.DB.BoundingBoxXYZ bb)
		{
			DhGeBoundingBox polyBx = Poly.BoundingBox;

			double tmpMinX, tmpMaxX,
			tmpMinY, tmpMaxY,
			tmpMinZ, tmpMaxZ;

			tmpMinX = Math.Min(GeoConv.ToRevitLenUnits(polyBx.XMin), bb.Min.X);
			tmpMaxX = Math.Max(GeoConv.ToRevitLenUnits(polyBx.XMax), bb.Max.X);
			tmpMinY = Math.Min(GeoConv.ToRevitLenUnits(polyBx.YMin), bb.Min.Y);
			tmpMaxY = Math.Max(GeoConv.ToRevitLenUnits(polyBx.YMax), bb.Max.Y);
			tmpMinZ = Math.Min(GeoConv.ToRevitLenUnits(polyBx.ZMin), bb.Min.Z);
			tmpMaxZ = Math.Max(GeoConv.ToRevitLenUnits(polyBx.ZMax), bb.Max.Z);

			bb.set_Bounds(0, new Autodesk.Revit.DB.XYZ(tmpMinX, tmpMinY, tmpMinZ));
			bb.set_Bounds(1, new Autodesk.Revit.DB.XYZ(tmpMaxX, tmpMaxY, tmpMaxZ));
		}

		/// <summary>
		/// Returns the midpoint of the two corners, or the zero vector for a null box.
		/// </summary>
		private Autodesk.Revit.DB.XYZ MiddelpuntBox(Autodesk.Revit.DB.BoundingBoxXYZ Box)
		{
			Autodesk.Revit.DB.XYZ Verplaatsing = new Autodesk.Revit.DB.XYZ();
			if (Box != null)
			{
				Verplaatsing = (Box.Max + Box.Min) / 2;
			}
			return Verplaatsing;
		}
		/// <summary>
		/// The centre comes from BuitenkantModel in dhg coordinates without unit conversion; a null
		/// or empty model gives the zero vector.
		/// </summary>
		private Autodesk.Revit.DB.XYZ MiddelpuntModel(DhGeElementen Model2D)
		{
			Autodesk.Revit.DB.XYZ Verplaatsing = new Autodesk.Revit.DB.XYZ();

			Autodesk.Revit.DB.BoundingBoxXYZ buitenkant = BuitenkantModel(Model2D);
			if (buitenkant != null)
			{
				Verplaatsing = (buitenkant.Max + buitenkant.Min) / 2;
			}
			return Verplaatsing;
		}
		/// <summary>
		/// Builds the box of the outer boundaries of drawable surface elements with the same tests
		/// as MaakDetail; line elements are not included. It starts inverted at ±10000 in x and y
		/// but at 0 in z, so its z range always includes 0, and with no drawable surface the start
		/// box stays, whose centre is (10000 - 10000) / 2 = 0 on each axis.
		/// </summary>
		private Autodesk.Revit.DB.BoundingBoxXYZ BuitenkantModel(DhGeElementen Model2D)
		{
			Autodesk.Revit.DB.BoundingBoxXYZ buitenkant = null;
			if (Model2D == null)
			{
				return buitenkant;
			}

			if (Model2D.Count > 0)
			{
				buitenkant = new Autodesk.Revit.DB.BoundingBoxXYZ();
				buitenkant.Min = new Autodesk.Revit.DB.XYZ(10000, 10000, 0);
				buitenkant.Max = new Autodesk.Revit.DB.XYZ(-10000, -10000, 0);
			}
			for (int i = 0; i < Model2D.Count; i++)
			{
				if (BeeldAfIn2DDetail(Model2D[i])
				    && Model2D[i].SchaalSet[Schaal])
				{
					if (Model2D[i] is DhGe2DVlakvormigePlaatsing ||
					    Model2D[i] is DhGe2DElement)
					{
						DhGePolylijn Grens = null;
						if (Model2D[i] is DhGe2DVlakvormigePlaatsing)
						{
							Grens =
								((DhGe2DVlakvormigePlaatsing)Model2D[i]).GlobaalOppervlak.Buitenkant;
						}
						else if (Model2D[i] is DhGe2DElement)
						{
							DhGeOppervlak opp = (Model2D[i] as DhGe2DElement).Oppervlak;
							Grens = opp.BasisVlak.TransformeerNaarGlobaal(opp.Buitenkant);

						}

						// Box corners are compared in dhg coordinates as stored, without
						// conversion to Revit units.
						DhGeBoundingBox bx = Grens.BoundingBox;
						var tmpMinX = Math.Min(bx.LinksOnderVoor.x, buitenkant.Min.X);
						var tmpMinY = Math.Min(bx.LinksOnderVoor.y, buitenkant.Min.Y);
						var tmpMinZ = Math.Min(bx.LinksOnderVoor.z, buitenkant.Min.Z);

						var tmpMaxX = Math.Max(bx.RechtsBovenAchter.x, buitenkant.Max.X);
						var tmpMaxY = Math.Max(bx.RechtsBovenAchter.y, buitenkant.Max.Y);
						var tmpMaxZ = Math.Max(bx.RechtsBovenAchter.z, buitenkant.Max.Z);

						buitenkant.Min = new Autodesk.Revit.DB.XYZ(tmpMinX, tmpMinY, tmpMinZ);
						buitenkant.Max = new Autodesk.Revit.DB.XYZ(tmpMaxX, tmpMaxY, tmpMaxZ);
					}
				}

			}
			return buitenkant;
		}
		/// <summary>
		/// One face collected in an annotation family: its boundary, its colour and the box size
		/// that sets its place in the sorted list.
		/// </summary>
		private class VlakMetKleur : IComparable
		{
			DhGePolylijn m_Polylijn;
			Autodesk.Revit.DB.Color m_kleur;
			double m_oppervlakte;
			double m_BreedteLengte;
			public DhGePolylijn Polylijn
			{
				get { return m_Polylijn; }
				set { m_Polylijn = value; }
			}
			public Autodesk.Revit.DB.Color Kleur
			{
				get { return m_kleur; }
				set { m_kleur = value; }
			}
			public double Oppervlakte
			{
				get { return m_oppervlakte; }
				set { m_oppervlakte = value; }
			}
			public double BreedteLengte
			{
				get { return m_BreedteLengte; }
				set { m_BreedteLengte = value; }
			}
			/// <summary>
			/// Orders by BreedteLengte descending through the negated comparison, so a face with
			/// 200 sorts before one with 50; comparing with anything but a VlakMetKleur throws
			/// ArgumentException.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is VlakMetKleur)
				{
					VlakMetKleur temp = (VlakMetKleur)obj;
					return -BreedteLengte.CompareTo(temp.BreedteLengte);
				}
				throw new ArgumentException("object is not a VlakMetKleur");
			}	
		}
		/// <summary>
		/// Holds one line polyline collected for the combined import in annotation families.
		/// </summary>
		private class Lijn
		{
			DhGePolylijn m_Polylijn;
			public DhGePolylijn Polylijn
			{
				get { return m_Polylijn; }
				set { m_Polylijn = value; }
			}
		}
		#endregion AutoCad detail
	}
}
