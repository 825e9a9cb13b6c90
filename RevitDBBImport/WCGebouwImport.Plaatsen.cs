/*
 * Places imported 3D geometry in the Revit project as family instances. PlaatsFamilyInstance reads
 * the category and description for a WUID, derives a template name, sends "deur" templates to
 * PlaatsDeurInstance and most "kozijn" templates to PlaatsKozijnInstance, and otherwise reuses the
 * family found by WUID or builds one from a template, imports the geometry, saves it to a
 * temporary .rfa file and loads it. The instance is then placed at the insertion point, rotated
 * about the vertical axis and, for a reflecting transformation, mirrored. PlaatsDeurInstance hosts
 * its instance in the wall found at a shifted insertion point. NewSketchPlanePaseCurve builds a
 * sketch plane from a curve's start point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBasis.Tekening;
using DhBerichtenService;
using DhBerichtenService.ProjecteringsBeslissingService;
using DhGeometrie;
using DhGeometrie.Fabritiusconversie;
using DhGeometrieBewerkingen;
using DhGeometrieBewerkingen.Verf;
using TorleVel;
using DhObject;
using ZenneZo;
using ZenneZo.UI;
using DhRevitDBBCommon.ConverteerEigenschappen;
using DhRevitDBBCommon.Converteren;
using DhRevitDBBCommon.Family;
using AlroVik;
using RevitDBBImport.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;
using aar = DhAppDhInfoLos.perspectief.AARComponent;

namespace RevitDBBImport
{
	/// <summary>
	///     Handles the import operation.
	/// </summary>
	public partial class WCGebouwImport : IExternalCommand
	{
		#region Plaatsingsfuncties

		/// <summary>
		/// Converteren, samenstellen, inladen en plaatsen familie instance
		/// </summary>
		private ElementId PlaatsFamilyInstance(DhGe3DModel teConverterenModel, DhGeTransformatie rotatie,
			XYZ invoegPunt, int nlsfb, string wuid, bool cutWithVoids, string KozijnMerk = "")
		{
			//bepalen of er zowel met item2 als item3 gewerkt moet worden
			long minusEen = -1;
			// An empty model yields an ElementId of -1 instead of a placed element.
			if (teConverterenModel.Count == 0) return new ElementId(minusEen);
			double hoogte = teConverterenModel.BoundingBox.Hoogte;
			double breedte = teConverterenModel.BoundingBox.Diepte;
			double max = Math.Max(hoogte, breedte);
			var kolommen = rotatie.GeefKolommen();
			Plane p = null;
			if (rotatie.IsSpiegeling())
			{
				// The mirror plane runs through the insertion point and contains the vertical axis
				// and the horizontal part of the first column; a first column of (1,0,0) gives the
				// vertical X-Z plane through the point.
				p = Plane.CreateByThreePoints(invoegPunt + new XYZ(kolommen[0].x, kolommen[0].y, 0), invoegPunt + XYZ.BasisZ, invoegPunt);
			}

			// Angle in radians of the first column in plan, for example a column of (0,1) gives
			// π/2.
			var rotation = Math.Atan2(kolommen[0].y, kolommen[0].x);

			var kozijnInfo = default(KozijnInfo);

			string item3;
			string s;
			// Fills item3 (description) and s (Revit category) for this WUID; both drive the
			// conversion typing and the family name.
			LeesParameters(wuid, out item3, out s);

			DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie vPlaatsingsActie =
				DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Genereren;
			var plaatsingsBericht = new DhBerichtPlaatsingNaarRevit();
			plaatsingsBericht.RevitCategory = s;
			plaatsingsBericht.PlaatsingsActie =
				DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Genereren;

			var p1 = new converteer(mProjDoc, "");

			var vStatus = string.Empty;
			var rg = new DhGeRichtingen();
			var conversieFunc = converteer.BepaalConversieTyperingFunc(s, item3, rg, vPlaatsingsActie, ref vStatus);
			var vDhBCBclass = new DhBCBclassNaarRevit(conversieFunc, nlsfb.ToString());
			var s1 = vDhBCBclass.revitTemplateNaam;
			// "deur" is tested before "kozijn", so a template name containing both takes the door
			// path.
			if (s1.ToLower().Contains("deur"))
			{
				return this.PlaatsDeurInstance(teConverterenModel, rotatie, invoegPunt, wuid, item3);
			}
			if (s1.ToLower().Contains("kozijn"))
			{
				// For this one WUID the general frame template is used and the WUID is cleared, so
				// the generic path below runs its lookup and naming with an empty WUID.
				if (wuid == "D31FD-3D")
				{
					s1 = "BCB Algemeen Kozijn.rft";
					wuid = string.Empty;
				}
				else
				{
					s1 = "BCB Kozijn.rft";
					cutWithVoids = true;
					kozijnInfo = new KozijnInfo(invoegPunt, rotation, rotatie, 31, wuid, KozijnMerk, cutWithVoids);
					return this.PlaatsKozijnInstance(teConverterenModel, wuid, item3, kozijnInfo, p1);
				}
			}

			var extFileLoc1 = string.Empty;
			var uniekeFamilieNaam = converteer.GeefUniekeFamilyNaam(this.mProjDoc, ref item3, ref extFileLoc1, wuid, vPlaatsingsActie, nlsfb.ToString("00"), "", false, false, "", s);
			Family f = null;
			try
			{
				// A failing lookup is swallowed and leaves f null, which makes the code build a
				// new family.
				f = DhBerichtOnderschepper.HaalFamilyUitProjectOpBasisVanWUID(mProjDoc, wuid, vPlaatsingsActie);
			}
			catch (Exception e)
			{
				e.ToString();
			}

			if (f == null)
			{
				uniekeFamilieNaam = converteer.GeefUniekeFamilyNaam(mProjDoc, ref item3, ref extFileLoc1, wuid, vPlaatsingsActie, nlsfb.ToString("00"), "", false, false, "", s);
				if (wuid == "" && uniekeFamilieNaam.Length > 5)
				{
					var provehoehoek = uniekeFamilieNaam.Substring(0, 5) == "00_GM";
				}

				var version = mProjDoc.Application.VersionNumber;
				var addInData = DhConfiguratie.GeefSolsaRenPad();
				// Templates are read from the configured root under Revit, the running Revit
				// version number and Family Templates.
				var fileLoc = addInData + "\\Revit\\" + version + "\\Family Templates\\";
				var vDoc = mApplication.NewFamilyDocument(Path.Combine(fileLoc, s1)); //openen template voor parameter
				if (vDoc == null)
				{
					throw new Exception($"Template {s1} kon niet worden geopend!");
				}

				// Changes to family types and parameters need an open transaction on the family
				// document; it is committed before the geometry import.
				var addParTx = new Transaction(vDoc, "Koppel parameters");
				addParTx.Start();

				// Ensures the family has exactly one named type carrying the unique family name.
				if (vDoc.FamilyManager.CurrentType != null)
					vDoc.FamilyManager.RenameCurrentType(uniekeFamilieNaam);
				else
					vDoc.FamilyManager.NewType(uniekeFamilieNaam);

				try
				{
					converteer.KoppelFamilyParameters(wuid, p1, vDoc, true, "", "", true);
				}
				catch (Exception e)
				{
					e.ToString();
				}

				if (cutWithVoids)
					vDoc.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_ALLOW_CUT_WITH_VOIDS).Set(1);
				addParTx.Commit();

				var im = new ImporteerDhg3Data { CurrentApplication = mApplication, CoarseSchaal = 6, MediumSchaal = 4, FineSchaal = 2, Nlsfb = nlsfb };
				var modelLeveren = new DhGeGeometrie();
				modelLeveren.Model3D = teConverterenModel;
				// Wraps the model in a geometry container together with the definitions held in
				// mGeom before importing it into the family.
				modelLeveren.MergeDefinities(mGeom);
				Material mtrl;
				if (im.ImportFromGeometrie(modelLeveren, vDoc, out mtrl,
					DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.Doorsnede3D))
				{
					// The family is saved with overwrite enabled so a leftover file with the same
					// name does not block the save; LoadFamily then returns the loaded family
					// through f.
					var tempLocation = Path.Combine(Path.GetTempPath(), uniekeFamilieNaam + ".rfa");
					var loadopts = new SaveAsOptions(); loadopts.OverwriteExistingFile = true;
					vDoc.SaveAs(tempLocation, loadopts);
					vDoc.Close(false);
					mProjDoc.LoadFamily(tempLocation, new Utils.myLoadOptions(), out f);

					try
					{
						// A failed delete is ignored because the family is already loaded into the
						// project.
						File.Delete(tempLocation);
					}
					catch (Exception e)
					{
						e.ToString();
					}
				}
			}
			// Reached with f null when the import returned false or loading failed.
			if (f == null) return new ElementId(minusEen);
			ElementId retVal = null;
			FamilySymbol familyLibElement = null;

			// Only the first symbol is used; it must be active before NewFamilyInstance can place
			// it.
			foreach (ElementId symbolId in f.GetFamilySymbolIds())
			{
				familyLibElement = mProjDoc.GetElement(symbolId) as FamilySymbol;
				var parentFamilie = familyLibElement.Family;
				if (familyLibElement != null && !familyLibElement.IsActive)
					familyLibElement.Activate();

				break;
			}

			// Kozijnmerk instellen voor raam modellen.
			try
			{
				if (familyLibElement != null && KozijnMerk != "" )
				{
					// The type mark is set on the symbol, so it applies to every instance of that
					// type.
					var parameterKozijnMerk = familyLibElement.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
					if (null != parameterKozijnMerk)
					{
						parameterKozijnMerk.Set(KozijnMerk);
					}
				}
			}
			catch
			{
			}

			retVal = mProjDoc.Create.NewFamilyInstance(invoegPunt, familyLibElement, StructuralType.NonStructural).Id; // Plaatsingsfunctie
			// The rotation axis is the vertical line through the insertion point, so the element
			// turns in place.
			var rotationAxis = ZenneZo.RevitVersieOndersteuning.createLineBound(null,invoegPunt,invoegPunt + XYZ.BasisZ);
			ElementTransformUtils.RotateElement(mProjDoc, retVal, rotationAxis, rotation);
			if (p != null)
			{
				if (ElementTransformUtils.CanMirrorElement(mProjDoc, retVal))
				{
					// The highest element id is recorded before mirroring so the mirrored copy can
					// be found among the elements created afterwards; the unmirrored original is
					// then deleted and retVal switches to the copy.
					var id =
						new ElementId(
							new FilteredElementCollector(mProjDoc)
								.WhereElementIsNotElementType()
								.Max(e => Utils.GetIdValue(e.Id)));
					ElementTransformUtils.MirrorElement(mProjDoc, retVal, p);
					mProjDoc.Delete(retVal);
					retVal = this.GetElementsAfter(id).FirstElementId();
				}
			}
			return retVal;
		}

		private SketchPlane NewSketchPlanePaseCurve(Curve line)
		{
			var first = ZenneZo.RevitVersieOndersteuning.getEndpoint(line, RevitVersieOndersteuning.Eindpunt.Eerste);
			var second = ZenneZo.RevitVersieOndersteuning.getEndpoint(line, RevitVersieOndersteuning.Eindpunt.Laatste);
			XYZ v;
			// Exact coordinate comparison: a line from (0,0,0) to (0,5,3) has equal X and gets
			// BasisX; a line that differs in both X and Y falls through to BasisZ.
			if (first.X == second.X)
			{
				v = XYZ.BasisX;
			}
			else if (first.Y == second.Y)
			{
				v = XYZ.BasisY;
			}
			else
			{
				v = XYZ.BasisZ;
			}

			var plane = ZenneZo.RevitVersieOndersteuning.CreateNewPlane(v, first);
			return ZenneZo.RevitVersieOndersteuning.createSketchPlane(mProjDoc,plane);
		}

		private ElementId PlaatsDeurInstance(DhGe3DModel teConverterenModel, DhGeTransformatie rotatie,
			XYZ invoegPunt, string wuid, string omschrijving)
		{
			ElementId retVal = null;
			FamilySymbol fs = null;
			var extFileLoc1 = string.Empty;
			// Layer code "32" is used for the name, the message and NlSfbCode.
			var uniekeFamilieNaam = converteer.GeefUniekeFamilyNaam(mProjDoc, ref omschrijving, ref extFileLoc1, wuid, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Genereren, "32");
			var f = DhBerichtOnderschepper.HaalFamilyUitProjectOpBasisVanWUID(mProjDoc, wuid, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Genereren);
			// Without a family for this WUID, one is generated by MaakDeur from the model packed
			// in a placement message.
			if (f == null)
			{
				var bericht = new DhBerichtPlaatsingNaarRevit();
				bericht.Inhoud.Container.Model3D = teConverterenModel;
				bericht.PlaatsingsLaag = "32";
				ProjectUtils.projDir = Path.GetTempPath();
				var vC = new converteer(mProjDoc, uniekeFamilieNaam);
				vC.Bericht = bericht;
				vC.NlSfbCode = "32";
				vC.Bericht = bericht;
				vC.LoggingVoorRalviTia = vC.IModelleer.LoggingVoorRalviTia = true;
				fs = vC.MaakDeur();

				// Conversion errors are copied into ErrorLog under a line naming the family and
				// WUID.
				if (vC.IModelleer.ErrorLog.Count > 0)
				{
					this.ErrorLog.Add(string.Format("{0} (WUID: {1})", uniekeFamilieNaam, wuid));
					this.ErrorLog.AddRange(vC.IModelleer.ErrorLog);
				}
			}
			else
			{
				foreach (ElementId symbolId in f.GetFamilySymbolIds())
				{
					fs = mProjDoc.GetElement(symbolId) as FamilySymbol;
					break;
				}
			}

			// Activating and regenerating make the symbol usable before its bounding box is read.
			if (!fs.IsActive)
			{
				fs.Activate();
				mProjDoc.Regenerate();
			}


			var bb = fs.get_BoundingBox(null);
			// Offset of half the symbol's X extent, turned by the transformation in place; an
			// extent of 0.9 gives (0.45,0,0), which a 90° rotation turns into (0,0.45,0).
			var center = new DhGePunt((bb.Max.X - bb.Min.X) / 2, 0, 0);
			rotatie.Transformeer(center);
			var verpl = new XYZ(center.x, center.y, center.z);
			invoegPunt = invoegPunt + verpl;

			// Only the first wall whose bounding box contains the shifted point, within a
			// tolerance of 1/Utils.Feet, is used as host.
			var defWallBoundFilter = new BoundingBoxContainsPointFilter(invoegPunt, 1.0 / Utils.Feet);
			var classFilter = new ElementClassFilter(typeof(Wall));
			var combined = new LogicalAndFilter(defWallBoundFilter, classFilter);

			var wall =
				new FilteredElementCollector(mProjDoc)
				.WherePasses(combined)
				.FirstOrDefault() as Wall;
			if (wall != null)
			{
				retVal = mProjDoc.Create
					.NewFamilyInstance(invoegPunt,
						fs,
						wall,
						RevitVersieOndersteuning.getLevelOfElement(wall),
						StructuralType.NonStructural)
					.Id;

				var up = new DhGeRichting(rotatie.GeefKolommen()[0]);
				// Angle from the X axis, rounded to six decimals and signed by up.y; a column of
				// (0,-1) gives -1.570796.
				var gradenRotatie = Math.Round(Math.Acos(up.x), 6) * (up.y < 0 ? -1 : 1);
				var wallCurve = (wall.Location as LocationCurve).Curve;
				// Wall direction is the normalized tangent of the wall curve at the projection of
				// the insertion point.
				var richting = wallCurve.ComputeDerivatives(wallCurve.Project(invoegPunt).Parameter, false).BasisX.Normalize();
				var wallRichting = new DhGeRichting(richting.X, richting.Y, richting.Z);
				var fi = mProjDoc.GetElement(retVal) as FamilyInstance;
				// When the first column points against the wall direction, the hosted instance is
				// rotated.
				if (up.Equals(wallRichting * -1) && fi.CanRotate) //geinverteerd
				{
					fi.rotate();
				}
				if (rotatie.IsSpiegeling())
				{
					var test = new DhGeTransformatie(rotatie);
					// The transformation is turned back by the placement angle so only the
					// reflection remains; a reversed X column flips the hand, otherwise a reversed
					// Y column flips the facing.
					test.RoteerZ(-gradenRotatie);
					if (test.GeefKolommen()[0].Equals(-DhGeRichting.XAs()) && fi.CanFlipHand)
					{
						fi.flipHand();
					}
					else if (test.GeefKolommen()[1].Equals(-DhGeRichting.YAs()) && fi.CanFlipFacing)
					{
						fi.flipFacing();
					}
				}
			}
			else
			{
				// Without a host wall nothing is placed and the method returns null.
				mErrorLog.Add($"Wand niet gevonden bij plaatsen van deur met WUID: {wuid}");
			}

			return retVal;
		}

		#endregion
	}
}
