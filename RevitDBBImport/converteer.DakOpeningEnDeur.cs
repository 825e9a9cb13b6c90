/*
 * Builds Revit family symbols for roof openings, detail items and doors from the BELNELOR
 * properties and the Bericht geometry. Each builder loads a template family document, edits it
 * through the shared transaction field, then saves the family and loads it into the project. The
 * roof-opening and door builders rename the nested "3Dvorm" instance and size the opening
 * parameters. They commit before Genereer3DGegevens builds the 3D body, and open a new transaction
 * only where more edits follow. Roof openings tie their size by formula to NLRS_C_ parameters
 * found through ZoekNLRSParametersOpening and IsDeNLRSParameter, and draw a 2D symbolic detail
 * when the moving symbols cannot be set. Doors pick a template from property text, may add derived
 * dagmaat properties, and finally write an IFC door operation type onto the loaded symbol.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using AlroVik;

namespace RevitDBBImport
{
	public partial class converteer {
		/// <summary>
		/// zolang de eigeschap_van_dh (hier belnelorEigenschappen) globaal beschikbaar is, kan de body hieruit opgebouwd worden. 
		/// </summary>
		public FamilySymbol MaakDakOpening() {
			// An empty template name is passed on to GetTemplateEnLaadDocument; a null document
			// ends the build with no family.
			Document doc = GetTemplateEnLaadDocument("");
			if( doc == null) {
				return null;
			}
			
			// transaction and stat are class fields that helpers such as ZetFamilyType and
			// BeveiligdeCommit also use, so this transaction is the one they act on later.
			transaction = new Transaction (doc, FamilyNaam);
			stat = transaction.Start("BELNELOR: Maak dakopening family");
			ZetFamilyType(doc, false);
			ZetOmschrijving(doc, "");
			FamilyInstance viewBasedForm3D = null;
			List<FamBewegingskarakteristiek> symboolBewegings = new List<FamBewegingskarakteristiek>();
			// Section and elevation helpers are skipped. "3Dvorm" becomes the host of the
			// generated body, and if several match, the last one wins. Every "symbool
			// bewegingskarakteristiek" instance is wrapped so its parameters and visibility can be
			// set after the 3D body exists.
			foreach(var x in Utils.GetElementsOfType(doc, typeof(FamilyInstance))) {
				if( x.Name == "horDrsn" || x.Name == "verDrsn" || x.Name == "aanZicht") {
					continue;
				}
				if( x.Name == "3Dvorm") {
					viewBasedForm3D = x as FamilyInstance;
				}
				else if( x.Name.Contains("symbool bewegingskarakteristiek")) {
					symboolBewegings.Add(new FamBewegingskarakteristiek(doc, x as FamilyInstance));
				}
			}
			if( viewBasedForm3D != null) {
				// The nested 3D family is named from a copy of FamilynameOpbouw with "_3D"
				// appended and non-hosted placement, so the shared name builder itself keeps its
				// values.
				FamilyNameOpbouw newOpbouw = new FamilyNameOpbouw();
				newOpbouw.CopyFrom(FamilynameOpbouw);
				// Toch 3D opnemen in naam om duidelijk te maken dat niet in het 2D-document gekeken moet worden
				newOpbouw.Omschrijving = newOpbouw.Omschrijving + "_3D";
				newOpbouw.HostedWijze = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.NietHosted;
				newOpbouw.HerbouwFamilyName(false, true);
				string bulknaam = newOpbouw.FamilyName;
				viewBasedForm3D.Symbol.Family.Name = bulknaam;
			}
			// visibility rechtop? Of op z'n kant in een open dak?
			// Grootst belang bij het 3D-model, om te bepalen welk meerijdend symbool te zichtbaar/onzichtbaar te maken is
			bool kanRechtop = true;
			// A "toepassingsgebied" value containing "hellend" sets kanRechtop to false; a missing
			// property or a null value leaves it true.
			var eigTypePassend = BELNELOREigenschappen.Eigenschappen.Where(x => x.Naam == "toepassingsgebied").FirstOrDefault();
			if( eigTypePassend != null) {
				var w = eigTypePassend.Waarde;
				if( w != null) {
					string ws = w.ToString();
					if( ws.Contains("hellend")) {
						kanRechtop = false;
					}
				}
			}
			// The user is only asked when the IFC class, keynote or kind passes IsAlwaysVertical;
			// answering No leaves the family's placement setting as the template has it.
			if(IsAlwaysVertical(Bericht.IFCKlasse) || IsAlwaysVertical(Bericht.KeyNote) || IsAlwaysVertical(Bericht.Soort)) {
				if( TaakDialoogTonen("Dakvenster", "Plaatsgedrag", "Dakvenster altijd rechtop plaatsen (Always Vertical)?", TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
					TaskDialogIcon.TaskDialogIconNone) == TaskDialogResult.Yes) {
					MaakAlwaysVertical(doc.OwnerFamily, true);
				}
			}
			bool niethorizontaal = false;
			double lengte = 0;
			double breedte = 0;
			// When GeefGatParameters returns false, lengte and breedte stay 0 and niethorizontaal
			// stays false, so the OpeningsHoogte naming below is used.
			bool geefGatParms = GeefGatParameters(out EigenschapDh eigenschapDHBreedte, out EigenschapDh eigenschapDHLengte, out double sluitvervalPerKant);
			if( geefGatParms) {
				// The breedte property's value is read into lengte and the lengte property's value
				// into breedte; both go to GeefGatAfmeting in that order.
				eigenschapDHBreedte.GeefDoubleWaarde(eigenschapDHBreedte.Waarde, out lengte);
				eigenschapDHLengte.GeefDoubleWaarde(eigenschapDHLengte.Waarde, out breedte);
				// niethorizontaal depends only on the second property's name: a name containing
				// "lengte" selects the length parameters instead of the height parameters.
				niethorizontaal = eigenschapDHLengte.Naam.ToLower().Contains("lengte");
			}
			// Template "breedte" always becomes OpeningsBreedte, and "hoogte" becomes
			// OpeningsLengte or OpeningsHoogte. The SetParamValue and get_Parameter calls below
			// look these new names up.
			if( niethorizontaal) {
				// NIET VERGETEN! TransfereerParameterwaarden, gebruikt door de DakOpeningstemplates, doet het omgekeerde...
				WijzigParameterNaam(doc, "breedte", "OpeningsBreedte", false, out _);
				WijzigParameterNaam(doc, "hoogte", "OpeningsLengte", false, out _);
			}
			else {
				WijzigParameterNaam(doc, "breedte", "OpeningsBreedte", false, out _);
				WijzigParameterNaam(doc, "hoogte", "OpeningsHoogte", false, out _);
			}
			KoppelFamilyParameters(doc, true);
			// We bouwen het 3D-deel -- viewBaseForm uit het template. Nodig om de 3D-body te kunnen ontwerpen
			Document buildDocument = null;
			// afmeting supplies the origin and dMin for the body shift; breedteboven and
			// breedteonder are the two opening sizes written below.
			var afmeting = GeefGatAfmeting(doc, lengte, breedte, sluitvervalPerKant, geefGatParms, out double breedteboven, out double breedteonder);
			FamilyManager pManager = doc.FamilyManager;
			if ( afmeting != null) {
				FamilyParameter paramBreedte = null;
				FamilyParameter paramHoogte = null;
				FamilyParameter paramLengte = null;
				
				if( geefGatParms) {
					bool allParamsFound = false;
					FamilyParameterSet ParamSet = null;
					if( pManager != null) {
						ParamSet = pManager.Parameters;
					}
					if( ParamSet != null) {
						string volgnummer = "_01";
						// Tries the "_01" suffix, then "_02", then none. The ref parameters keep
						// whatever an earlier attempt found, so a later attempt only fills those
						// still null.
						allParamsFound = ZoekNLRSParametersOpening(ParamSet, ref paramBreedte, ref paramLengte, ref paramHoogte, niethorizontaal, volgnummer);
						if( ! allParamsFound) {
							volgnummer = "_02";
							allParamsFound =ZoekNLRSParametersOpening(ParamSet, ref paramBreedte, ref paramLengte, ref paramHoogte, niethorizontaal, volgnummer);
						}
						if( ! allParamsFound) {
							volgnummer = "";
							allParamsFound =ZoekNLRSParametersOpening(ParamSet, ref paramBreedte, ref paramLengte, ref paramHoogte, niethorizontaal, volgnummer);
						}
					}
				}

				bool breedteGekoppeld = false, hoogteGekoppeld=false, lengteGekoppeld = false;
				double b_mm, h_mm, l_mm;
				// h_mm and l_mm both come from breedteonder, because niethorizontaal decides
				// whether OpeningsHoogte or OpeningsLengte carries that size.
				b_mm = Utils.FToM(breedteboven);
				h_mm = Utils.FToM(breedteonder);
				l_mm = Utils.FToM(breedteonder);

				// A size of 0.01 or less counts as absent: that opening parameter keeps its
				// template value and is not turned into a type parameter.
				if( breedteboven > 0.01) {  
					Utils.SetParamValue(pManager, "OpeningsBreedte", breedteboven);
					Utils.InstanceToTypeParam(pManager, "OpeningsBreedte");
				}
				if( breedteonder > 0.01 & niethorizontaal) {
					Utils.SetParamValue(pManager, "OpeningsLengte", breedteonder);
					Utils.InstanceToTypeParam(pManager, "OpeningsLengte");
				}
				else if( breedteonder > 0.01) {
					Utils.SetParamValue(pManager, "OpeningsHoogte", breedteonder);
					Utils.InstanceToTypeParam(pManager, "OpeningsHoogte");
				}
				if( paramBreedte != null) {
					string formule = paramBreedte.Formula;
					string waarde = b_mm.ToString() + " mm";
					// The opening parameter gets the NLRS parameter's name as its formula when
					// that parameter's formula is the same size text, or when no usable size was
					// found. For example, b_mm 900 gives "900 mm", which matches an NLRS formula
					// "900 mm"; the NLRS parameter then drives the opening.
					if( formule == waarde || breedteboven <= 0.01) {
						FamilyParameter fp = pManager.get_Parameter("OpeningsBreedte");
						if( fp != null) {
							pManager.SetFormula(fp, paramBreedte.Definition.Name);
							breedteGekoppeld = true;
						}
					}
				}
				if( paramHoogte != null) {
					string formule = paramHoogte.Formula;
					string waarde = h_mm.ToString() + " mm";
					if( formule == waarde || breedteonder <= 0.01) {
						FamilyParameter fp = pManager.get_Parameter("OpeningsHoogte");
						if( fp != null) {
							pManager.SetFormula(fp, paramHoogte.Definition.Name);
							hoogteGekoppeld = true;
						}
					}
				}
				if( paramLengte != null) {
					string formule = paramLengte.Formula;
					string waarde = l_mm.ToString() + " mm";
					if( formule == waarde || breedteonder <= 0.01) {
						FamilyParameter fp = pManager.get_Parameter("OpeningsLengte");
						if( fp != null) {
							pManager.SetFormula(fp, paramLengte.Definition.Name);
							lengteGekoppeld = true;
						}
					}
				}
				if( geefGatParms) {
					// 226: de type-name: [serie] ['type' als ook 'breedte'x'hoogte] -> serie, type, breedte en hoogte parms vanuit OtL
					if( string.IsNullOrEmpty( RevitFamilyTypeNameOpbouw) && breedteGekoppeld && hoogteGekoppeld) {
						ConversieLogBronVariabele = "converteer.MaakDakOpening";
						RevitFamilyTypeNameOpbouw = "[serie] [type] [breedte]x[hoogte]";
					}
					// The annotation formulas use the NLRS parameter name when it is linked and a
					// fixed invariant-culture number otherwise. A linked length overrides the
					// height name.
					string revitBreedteParam = b_mm.ToString(System.Globalization.CultureInfo.InvariantCulture);
					if( breedteGekoppeld) {
						revitBreedteParam = paramBreedte.Definition.Name;
					}
					string revitHoogteParam = h_mm.ToString(System.Globalization.CultureInfo.InvariantCulture);
					if( hoogteGekoppeld) {
						revitHoogteParam = paramHoogte.Definition.Name;
					}
					if( lengteGekoppeld) {
						revitHoogteParam = paramLengte.Definition.Name;
					}
					// Ter annotatie
					FamilyParameter thisfp = pManager.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
					if(thisfp != null) {
						pManager.SetFormula(thisfp, revitBreedteParam);
					}
					thisfp = pManager.get_Parameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
					if( thisfp != null) {
						pManager.SetFormula(thisfp, revitHoogteParam);
					}
					if( thisfp == null) {
						thisfp = pManager.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
						if( thisfp != null) {
							pManager.SetFormula(thisfp, revitBreedteParam);
						}
						thisfp = pManager.get_Parameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
						if( thisfp != null) {
							pManager.SetFormula(thisfp, revitHoogteParam);
						}
					}
					else {
						// Rough width and rough height get the same formulas as width and height,
						// but only when the family has a height parameter.
						thisfp = pManager.get_Parameter(BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM);
						if( thisfp != null) {
							pManager.SetFormula(thisfp, revitBreedteParam);
						}
						thisfp = pManager.get_Parameter(BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM);
						if( thisfp != null) {
							pManager.SetFormula(thisfp, revitHoogteParam);
						}
					}
				}
			}
			// movZ shifts the body along Y. When the origin's Y is within 0.01 of zero and dMin is
			// negative, the body moves by -dMin, e.g. dMin -0.2 gives (0, 0.2, 0). Otherwise it
			// moves by -norm.Y, bringing the origin to Y = 0.
			XYZ movZ = XYZ.Zero;
			DhGeometrie.DhGePunt p = new DhGeometrie.DhGePunt(Utils.FToM(afmeting.oorsprong.x), Utils.FToM(afmeting.oorsprong.y), 0);
			XYZ norm = NaarXYZ(p);
			if( Math.Abs(norm.Y) < .01 && afmeting.dMin < 0) {
				movZ = new XYZ(0, -afmeting.dMin, 0);
			}
			else {
				movZ = new XYZ(0, -norm.Y, 0);
			}
			// kanRechtop is written as 1 or 0 into vis_venster_rechtop.
			if( kanRechtop) {
				Utils.SetParamValue(pManager, "vis_venster_rechtop", 1);
			}
			else {
				Utils.SetParamValue(pManager, "vis_venster_rechtop", 0);
			}

			// The transaction is committed before Genereer3DGegevens runs and restarted afterwards
			// for the symbol work. The returned helper document is closed without saving, and
			// errors while closing are ignored.
			stat = transaction.Commit();
			buildDocument = Genereer3DGegevens(viewBasedForm3D, doc, BcbGeometrie, movZ, -1);
			if( buildDocument != null) {
				if( buildDocument.IsValidObject) {
					try {
						buildDocument.Close(false);
					}
					catch( System.Exception) {
					}
				}
			}
			// Verwerk meerijdend symbool (positie + zet op zichtbaar of onzichtbaar)
			stat = transaction.Start();
			// Stays true unless every moving symbol accepts its parameters. Windows with no moving
			// symbols, with another kind of movement, or with any failed symbol get the symbolic
			// detail instead.
			bool symboolPlaatsBasisSymbol = true;
			string omschr = Bericht.Omschrijving.ToLower();
			if(symboolBewegings.Count > 0) {
				// Only descriptions containing "scharnierend", "tuimel" or "uitzet" get their
				// moving symbols positioned.
				if((omschr.Contains("scharnierend") || omschr.Contains("tuimel") || omschr.Contains("uitzet"))) {
					int index, snedeIndex;
					GeefModelIndexSnede(out index, out snedeIndex);
					EDraairichting draairichting = EDraairichting.ENotDefined;
					// The rotation direction comes from the open-state section when its index is
					// in range. A "gorter" "dakluik" description with no detectable direction
					// defaults to EDraaiLi.
					if( snedeIndex >= 0 && snedeIndex < Bericht.Inhoud.Container.Snedes.Count) { // Oftewel de open stand
						draairichting = GeefDraairichtingUit2DPolylijn(Bericht.Inhoud.Container.Snedes[snedeIndex]);
						if( draairichting == EDraairichting.ENotDefined && omschr.Contains("gorter") && omschr.Contains("dakluik")) {
							draairichting = EDraairichting.EDraaiLi;
						}
					}
					bool gelukt = true;
					// Every symbol is processed even after one fails; a single failure is enough
					// to fall back to the base symbol.
					foreach(FamBewegingskarakteristiek meerijdend in symboolBewegings) {
						if( ! meerijdend.ZetParameters(BcbGeometrie, omschr, draairichting)) {
							gelukt = false;
						}
					}
					symboolPlaatsBasisSymbol = ! gelukt;
				}
			}
			if( symboolPlaatsBasisSymbol) {
				// The fallback hides every moving symbol and draws the symbolic detail shifted
				// left by half the opening width.
				foreach(FamBewegingskarakteristiek meerijdend in symboolBewegings) {
					meerijdend.MaakOnzichtbaar();
				}
				// Teken detailelementen
				int index, snedeIndex;
				// Bericht.ModelIndex is pointed at the open section for the drawing call. When no
				// open section exists, GeefModelIndexSnede returns the old index and the value
				// does not change.
				Bericht.ModelIndex =  GeefModelIndexSnede(out index, out snedeIndex);
				tekenSymbolicDetail(doc, Bericht.ModelIndex, Bericht.Inhoud.Container, 
					new XYZ(afmeting.breedte/-2, 0, 0), 0, true);  // zet een symbol om de 2D-representatie neer
				// Zet het originspronkelijke model weer in
				if( index != snedeIndex) {
					Bericht.ModelIndex = index;
				}
			}
			// Creeer familynaam indien afwijkend van default
			if ( ! ( string.IsNullOrEmpty(RevitFamilyTypeNameOpbouw))) {
				// The new type name is always stored in FamilyTypeNaam but only applied to the
				// document while the transaction is running.
				string newfamTypeName = GeefFamilyTypeNaamUitOpbouw(RevitFamilyTypeNameOpbouw);
				if( ! string.IsNullOrEmpty(newfamTypeName)) {
					if( newfamTypeName != FamilyTypeNaam) {
						FamilyTypeNaam = newfamTypeName;
						if( null != transaction && transaction.HasStarted()) {
							ZetFamilyType(doc, false, FamilyTypeNaam);
						}
					}
				}
			}

			// When BeveiligdeCommit reports failure, nothing is saved or loaded and null is
			// returned.
			if(! BeveiligdeCommit(null)) {
				return null;
			}
			return SaveFamilyEnLaadFamilyInstance(doc, true);
		}
		#region Function: GeefModelIndex GeefSnede
		/// <summary>
		/// Returns the open-state section's index if the container has one, and the current model
		/// index otherwise. Both indices are passed out so callers can restore Bericht.ModelIndex.
		/// For example, ModelIndex 0 with the open section at 2 returns 2, with OudeIndex 0 and
		/// SnedeIndex 2.
		/// </summary>
		private int GeefModelIndexSnede(out int OudeIndex, out int SnedeIndex) {
			OudeIndex = Bericht.ModelIndex;
			SnedeIndex = Bericht.Inhoud.Container.Snedes.IndexOf(DhGeometrie.SnedeType.SNEDE_open);

			if( SnedeIndex != -1) {
				return SnedeIndex;
			}
			return OudeIndex;	// Geen open-portion gevonden; neem 3D-model dan maar.
		}
		#endregion
		/// <summary>
		/// Returns fpar when its name is "NLRS_C_" plus naamdeel, and null otherwise, including for
		/// a null fpar. Non-strict matching also accepts the "_01" and "_02" variants, e.g.
		/// naamdeel "breedte" accepts NLRS_C_breedte_02.
		/// </summary>
		private FamilyParameter IsDeNLRSParameter(FamilyParameter fpar, string naamdeel, bool strikt) {
			FamilyParameter retval = null; // stel dat meerdere NLRS_. bevat
			if( fpar != null) {
				bool condition = false;
				if( strikt) {
					condition = fpar.Definition.Name == "NLRS_C_" + naamdeel;
				}
				else {
					condition = fpar.Definition.Name == "NLRS_C_" + naamdeel || fpar.Definition.Name == "NLRS_C_" + naamdeel + "_01" || fpar.Definition.Name == "NLRS_C_" + naamdeel + "_02";
				}
				if( condition) {
					retval = fpar;
				}
			}
			return retval;
		}

		/// <summary>
		/// Fills each still-null ref with the first exact match: breedte plus volgnummer, and
		/// either lengte or hoogte plus volgnummer depending on DeLengteIsHoogte. Returns true and
		/// stops once the width and either the height or the length are set, which can include a
		/// value found on an earlier call with another suffix. An empty set returns false.
		/// </summary>
		private bool ZoekNLRSParametersOpening( FamilyParameterSet pset, ref FamilyParameter NLRSBreedte, ref FamilyParameter NLRSLengte,
			ref FamilyParameter NLRSHoogte, bool DeLengteIsHoogte, string volgnummer) {
			bool retval = false;
			foreach( FamilyParameter fparm in pset) {
				if ( NLRSBreedte == null) {
					NLRSBreedte = IsDeNLRSParameter(fparm, "breedte" + volgnummer, true);
				}
				if( DeLengteIsHoogte) {
					if( NLRSLengte == null) {
						NLRSLengte = IsDeNLRSParameter(fparm, "lengte" + volgnummer, true);
					}
				}
				else {
					if( NLRSHoogte == null) {
						NLRSHoogte = IsDeNLRSParameter(fparm, "hoogte" + volgnummer, true);
					}
				}
				if( NLRSBreedte != null) {
					if( NLRSHoogte != null || NLRSLengte != null) {
						retval = true;
						break;
					}
				}
			}
			return retval;
		}
		// we bouwen hier het fysieke detail
		public FamilySymbol MaakDetail( Document doc, string famName, XYZ mov, double rot, bool IsSymboolSnede) {
			using ( new ZenneZo.PerfTimer("converteer.MaakDetail")) {
				Document detaildoc = GetTemplateEnLaadDocument("");
				if ( detaildoc == null) {
					return null;
				}
				// Reassigns the shared transaction field, so this detail document's transaction
				// replaces any earlier one.
				transaction = new Transaction(detaildoc);
				stat = transaction.Start("BELNELOR: Maak Detail Item");
				// Draws the detail elements moved by mov and rotated by rot. A null bounding box
				// skips the type, the description and both flip controls.
				BoundingBoxXYZ boundingBox = TekenDetailElementen(detaildoc, mov, rot, 1);

				// Voeg een detaillijn toe als het geen symboolsnede betreft
				if( ! IsSymboolSnede) {
					tekenSymbolicDetail(detaildoc, Bericht.ModelIndex, Bericht.Inhoud.Container, new XYZ(0, 0, 0), 0, false);
				}

				if( null != boundingBox) {
					ZetFamilyType(detaildoc, false);
					ZetOmschrijving(detaildoc, string.Empty);
					// First throws when the template has no plan view. The flip controls are
					// placed MToF(100) to the right of the box at mid height and MToF(100) below
					// it at mid width.
					View viewPlan = ZenneZo.Utils.GetElementsOfType(detaildoc, typeof(ViewPlan)).First() as View;			
					XYZ pAnnot0 = new XYZ( boundingBox.Max.X + Utils.MToF(100), (boundingBox.Max.Y + boundingBox.Min.Y) * .5, 0);
					detaildoc.FamilyCreate.NewControl(ControlShape.BottomRight, viewPlan, pAnnot0);

					XYZ pAnnot1 = new XYZ((boundingBox.Max.X + boundingBox.Min.X) * .5, boundingBox.Min.Y - Utils.MToF(100), 0);
					detaildoc.FamilyCreate.NewControl(ControlShape.Top, viewPlan, pAnnot1);
				}

				KoppelFamilyParameters(detaildoc, true);
				try {
					// The warning preprocessor is attached before Commit so it handles the
					// commit's failures; UnjoinCantKeepJoined then runs on the same instance after
					// the commit.
					FailureHandlingOptions failOptions = transaction.GetFailureHandlingOptions();
					warning fp0 = new warning();
					failOptions.SetFailuresPreprocessor(fp0);
					transaction.SetFailureHandlingOptions(failOptions);

					stat = transaction.Commit();
					fp0.UnjoinCantKeepJoined(detaildoc);
				}
				catch( Exception ex) {
					// On any error, the transaction is rolled back and disposed, and no detail
					// symbol is returned.
					GeefExceptionDialoog(ex);
					stat = transaction.RollBack();
					transaction.Dispose();
					return null;
				}
				if( IsHeadlessVerzoek) {	// Zie OTLMoreTalk
					// In a headless request, the project document is saved in FileName's folder
					// under HeadlessGuid with FileName's extension. A HeadlessGuid .txt file
					// holding FileName is written beside it, e.g. C:\out\a.rfa gives
					// C:\out\<guid>.rfa and C:\out\<guid>.txt.
					ProjectDocument.SaveAs(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")));
					File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
					ProjectDocument.Close(false);
				}
				else {
					Utils.SaveAs(detaildoc, FileName);
				}

				Family detailF = null;
				using ( new ZenneZo.PerfTimer("DetailDoc.LoadFamily")) {
					try {
						// A failed load is shown in a dialog and leaves detailF null, so null is
						// returned once the detail document is closed.
						detailF = detaildoc.LoadFamily(doc, converteerLoadOptions());
					}
					catch(Exception ex) {
						TaakDialoogTonen("Info", ex.ToString(), "");
					}
				}
				detaildoc.Close(false);
				FamilySymbol detailT = null;
				if(null == detailF) {
					return detailT;
				}
				// Only the first symbol id is used; a family without symbols returns null.
				foreach( ElementId fId in detailF.GetFamilySymbolIds()) {
					detailT = doc.GetElement(fId) as FamilySymbol;
					break; // Neem de eerste van de symbolen
				}
				return detailT;
			}
		}
		#region Functie MaakDeur
		/// <summary>
		/// Maakt deuren, gebruik makend van MaakFamily en de BELNELOR-informatie gestegd in BELNELORInformatie, E_DH_BEWEGING en bericht
		/// </summary>
		public FamilySymbol MaakDeur() {
			string templateNaam = string.Empty;
			// Later checks override earlier ones, so a montagezijde containing "op de wand" wins
			// over type and subcategory. An empty name is passed on unchanged when nothing
			// matches.
			var eigType = BELNELOREigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Equals("type")).FirstOrDefault();
			if( eigType != null) {
				// A property without a Waarde gives a null string.
				string eigTypeVal = eigType.Waarde?.ToString();
				if( ! string.IsNullOrEmpty(eigTypeVal)) {
					if( eigTypeVal.ToLower().Contains("achter de dag") || eigTypeVal.ToLower().Contains("op de dag") || eigTypeVal.ToLower().Contains("in de dag")) {
						templateNaam = "BELNELOR Deur_Op de dag";
					}
				}
			}
			var eigSub = BELNELOREigenschappen.Eigenschappen.Where( eig => eig.Naam.ToLower().Equals("revit_subcategory")).FirstOrDefault();
			if( eigSub != null) {
				string eigDoel = eigSub.Waarde?.ToString();
				if( ! string.IsNullOrEmpty(eigDoel) && eigDoel.ToLower().Contains("afwijkende deuren")) {
					templateNaam = "BELNELOR Deur_Op de dag";
				}
			}
			var eigMontage = BELNELOREigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Equals("montagezijde")).FirstOrDefault();
			if( eigMontage != null) {
				string strEigMontage = eigMontage.Waarde?.ToString();
				if( ! string.IsNullOrEmpty(strEigMontage) && strEigMontage.ToLower().Contains("op de wand")) {
					templateNaam = "BELNELOR Deur_Op de dag omgekeerd";
				}
			}
			if( string.IsNullOrEmpty(templateNaam)) {
				// This description fallback applies only when none of the three properties exists.
				// The match is case-sensitive and needs the spaces around "op de dag".
				if( eigType == null && eigSub == null && eigMontage == null && Bericht.Omschrijving.Contains(" op de dag ")) {
					templateNaam = "BELNELOR Deur_Op de dag omgekeerd";
				}
			}
			if ( templateNaam == "BELNELOR Deur_Op de dag omgekeerd") {
				// The reversed template gets dagmaat properties derived from NaamEx matches when
				// they are missing. The width is reduced by 100 when above 100 (1000 gives 900),
				// and the height by 50 when above 50 (2100 gives 2050). Smaller values are copied
				// unchanged. The added properties stay in BELNELOREigenschappen for the later
				// steps.
				EigenschapDh bmd = BELNELOREigenschappen.Eigenschappen.Where( eig => eig.NaamEx.ToLower().Equals("breedte")).FirstOrDefault();
				EigenschapDh dagmdb = BELNELOREigenschappen.Eigenschappen.Where(eig => eig.NaamEx.ToLower().Equals("dagmaatbreedte")).FirstOrDefault();
				if( bmd != null && dagmdb == null) {
					bmd.GeefDoubleWaarde(bmd.Waarde, out double bmdw);
					if( bmdw > 100) {
						bmdw = bmdw - 100;
					}
					EigenschapDh nieuweDagBrEig = new EigenschapDh("dagmaatbreedte", // Volgens BelnelorProjectParms.csv
						"Lengte", bmdw, string.Empty, false,
						ParameterSoort.BASISPARAM, true, string.Empty, false);
					BELNELOREigenschappen.Eigenschappen.Add(nieuweDagBrEig);
				}
				EigenschapDh bmh = BELNELOREigenschappen.Eigenschappen.Where( eig => eig.NaamEx.ToLower().Equals("hoogte")).FirstOrDefault();
				EigenschapDh dagmdh = BELNELOREigenschappen.Eigenschappen.Where( eig => eig.NaamEx.ToLower().Equals("dagmaathoogte")).FirstOrDefault();
				if( bmh != null && dagmdh == null) {
					bmh.GeefDoubleWaarde(bmh.Waarde, out double bmhw);
					if( bmhw > 50) {
						bmhw = bmhw - 50;
					}
					EigenschapDh nieuweDagHgEig = new EigenschapDh("dagmaathoogte", //Volgens BELNELORProjectParams.csv
						"Lengte", bmhw, string.Empty, false,
						ParameterSoort.BASISPARAM, true, string.Empty, false);
					BELNELOREigenschappen.Eigenschappen.Add(nieuweDagHgEig);
				}
			}
			Document doc = GetTemplateEnLaadDocument(templateNaam);
			if( doc == null) {
				return null;
			}

			XYZ movZ = null;
			FamilyInstance viewBasedForm3D = null;
			// Only "3Dvorm" is kept; if several match, the last one wins.
			foreach(var x in Utils.GetElementsOfType(doc, typeof(FamilyInstance))) {
				if( x.Name == "horDrsn" || x.Name == "verDrsn" || x.Name == "aanZicht") {
					continue;
				}
				if( x.Name == "3Dvorm") {
					viewBasedForm3D = x as FamilyInstance;
				}
			}
			// Bepaal TYPE naam, ook afwijkende familytypenaam wordt met OTLMoreTalk bepaald
			transaction = new Transaction(doc, "BELNELOR: " + FamilyNaam);
			transaction.Start();
			if( viewBasedForm3D != null) {
				FamilyNameOpbouw newOpbouw = new FamilyNameOpbouw();
				newOpbouw.CopyFrom(FamilynameOpbouw);
				// Toch 3D opnemen in naam om duidelijk te maken dat niet in het 2D-document gekeken moet worden
				newOpbouw.Omschrijving = newOpbouw.Omschrijving + "_3D";
				newOpbouw.HostedWijze = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.NietHosted;
				newOpbouw.HerbouwFamilyName(false, true);
				string bulknaam = newOpbouw.FamilyName;
				viewBasedForm3D.Symbol.Family.Name = bulknaam;
			}
			ZetFamilyType(doc, false);
			GeefOpeningAfmetingen(doc, out GatDefinitieInformatie afmeting);

			FamilyManager pManager = doc.FamilyManager;
			if( afmeting != null) {
				// For DrafthulpPositie, bMin goes into PosX and the body stays in place. Otherwise
				// a bMin beyond 0.00001 moves the whole body by -bMin along X, e.g. bMin -0.5
				// gives (0.5, 0, 0). Below that, movZ stays null.
				if( ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.DrafthulpPositie) {
					Utils.SetParamValue(pManager, "PosX", afmeting.bMin);
				}
				else {
					if( Math.Abs(afmeting.bMin) > .00001) {
						movZ = new XYZ(- afmeting.bMin, 0, 0);	// De gehele body moet verschoven worden
					}
				}
				Utils.SetParamValue(pManager, "Width", afmeting.breedte);
				Utils.SetParamValue(pManager, "Height", afmeting.hoogte);
			}
			// Herplaatsbaar?
			Utils.ZetFamilyParameter(pManager, "NL_30_TM", "1", true, BuiltInParameterGroup.PG_IDENTITY_DATA);

			ZetOmschrijving(doc, string.Empty);
			KoppelFamilyParameters(doc, true);
			Document buildDocument = null;
			string bericht = Bericht.Omschrijving.ToLower();

			// SDTA-2258: Opdelen van de cmds in de transcactie in begin van de transactie en afsluiten in twee delen. Zo kunnen ze in de MaakFamilyInstance gezet worden.
			transaction.Commit();
			int index = -1;
			// Tourniquet doors pass -1; other doors pass the opened-state section's index, which
			// is also -1 when the container has none.
			if( ! bericht.Contains("tourniquet")) {
				index = Bericht.Inhoud.Container.Snedes.IndexOf(DhGeometrie.SnedeType.SNEDE_geopend);
			}			
			buildDocument = Genereer3DGegevens(viewBasedForm3D, doc, BcbGeometrie, movZ, index);
			if( buildDocument != null) {
				if( buildDocument.IsValidObject) {
					try {
						buildDocument.Close(false);
					}
					catch( System.Exception) {
					}
				}
			}
			FamilySymbol fSymbol = SaveFamilyEnLaadFamilyInstance(doc, true);
			// Keyword order decides: "kantel" or "snelloop" come first, then "schuif", "vouw",
			// "tourniquet" and "dubbel". For example, "dubbele schuifdeur 2-zijdig" becomes
			// DOUBLE_DOOR_SLIDING, because "2-zijdig" only changes the sliding and folding cases.
			if( bericht.Contains("kantel") || bericht.Contains("snelloop") || bericht.Contains("schuif") ||
				bericht.Contains("vouw") || bericht.Contains("tourniquet") || bericht.Contains("dubbel")) {
				string IFCOperation = string.Empty;
				if( bericht.Contains("kantel") || bericht.Contains("snelloop")) {
					IFCOperation = "ROLLINGUP";
				}
				else if( bericht.Contains("schuif")) {
					IFCOperation = "SLIDING_TO_LEFT";
					if (bericht.Contains("2-zijdig")) {
						IFCOperation = "DOUBLE_DOOR_SLIDING";
					}
				}
				else if( bericht.Contains("vouw")) {
					IFCOperation = "FOLDING_TO_LEFT";
					if (bericht.Contains("2-zijdig")) {
						IFCOperation = "DOUBLE_DOOR_FOLDING";
					}
				}
				else if( bericht.Contains("tourniquet")) {
					IFCOperation = "REVOLVING";
				}
				else if( bericht.Contains("dubbel")) {
					IFCOperation = "DOUBLE_DOOR_SINGLE_SWING";
				}
				if( ! string.IsNullOrEmpty(IFCOperation)) {
					// The operation type is set on the loaded symbol, so it needs its own
					// transaction on ProjectDocument. The write is skipped when ParameterOk
					// rejects the parameter or value.
					transaction = new Transaction(ProjectDocument, "BELNELOR: Zet IFC operation");
					transaction.Start();
					Parameter p = fSymbol.get_Parameter(BuiltInParameter.DOOR_OPERATION_TYPE);				
					if( ParameterOk(p, IFCOperation)) {
						p.Set(IFCOperation);
					}
					transaction.Commit();
				}
			}

			return fSymbol;
		}
		#endregion  // Functie MaakDeur
		/// <summary>
		/// True only for a non-null, writable parameter with a non-empty value.
		/// </summary>
		private static bool ParameterOk(Parameter parm, string value) {	// Bool informeert of value naar deze parameter geschreven kan worden
			return parm != null && ! string.IsNullOrEmpty(value) && ! parm.IsReadOnly;
		}
	}
}
