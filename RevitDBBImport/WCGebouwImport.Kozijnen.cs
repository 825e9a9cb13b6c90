/*
 * Builds window-frame families in a Revit project and places them, and supplies helpers for
 * levels, wall types, profile sketches and id-based element queries. PlaatsKozijnInstance matches
 * the frame's insert point against the wall openings stored in mKozijnWallData. When no family
 * exists for the wuid, it builds one from a template and draws the inner, cavity and outer opening
 * outlines into profile families through tekenProfiel. It then imports the 3D geometry, saves the
 * family to a temporary file and loads it into mProjDoc. The placed instance is hosted on a wall,
 * rotated and flipped to match the frame's rotation matrix. GeefLevel and GeefWalltype find or
 * create levels and basic wall types by computed names, and ZetLevel writes an offset into the
 * matching built-in parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using DhBerichtenService;
using ZenneZo;
using DhRevitDBBCommon.Family;
using LorsaLin;
using SolbeDex;
using DhRevitDBBCommon.Annotation;



namespace RevitDBBImport
{
	public partial class WCGebouwImport : IExternalCommand
	{
		/// <summary>
		/// Returns the id of the new instance, or null when no family symbol could be found or
		/// loaded. A family found by wuid is reused as it is, but the opening search below still
		/// runs so that a host wall can be chosen.
		/// </summary>
		private ElementId PlaatsKozijnInstance(DhGe3DModel teConverterenModel, string wuid, string omschrijving, KozijnInfo kozijnDat, converteer conv)
		{
			ElementId eleid = null;
			FamilySymbol kozijnType = null;
			string geslecteerdeFamSymboolnaam = string.Empty;
			// The returned name becomes the family and type name of a newly built family.
			// omschrijving and geslecteerdeFamSymboolnaam are passed by ref and may be changed by
			// the call, and the NL-SfB code is formatted with two digits.
			string famName = converteer.GeefUniekeFamilyNaam(mProjDoc, ref omschrijving,
				ref geslecteerdeFamSymboolnaam, wuid,
				DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.WuidGekend, kozijnDat.mNlsfb.ToString("00"),
				"", false, false, "", "", false, false, DhRvTemplateFunctionData.HostedPlaatsingsWijze.Hosted,
				"", false, null, "");

			Family fam = DhBerichtOnderschepper.HaalFamilyUitProjectOpBasisVanWUID(mProjDoc, wuid,
				DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.WuidGekend);

            // This is the first column of the frame's rotation matrix, its local X axis. It is
            // compared later with the host wall's direction to decide on flipping.
            DhGeRichting wOrientation = new DhGeRichting(kozijnDat.mRotatie.GeefKolommen()[0]);
			double zOffset = 0;
			Wall kozijnWand = null;

			//Bereken positie van onderkant kozijn t.o.v. buitenkant kozijnbladhoogte;
			double rotatieHoek = kozijnDat.mHoek;
			DhGePunt positie = GeoConv.NaarPunt(kozijnDat.mInsert);
			DhGeTransformatie rotTransform = new DhGeTransformatie();
			rotTransform.RoteerZ(rotatieHoek);
			// The reference point lies 50 along local X and 50 up from the insert point, turned
			// about Z by mHoek, and is projected onto each opening below. drShl is local -Y turned
			// the same way and is used only to give the distances a sign.
			DhGePunt pkOut = new DhGePunt(50, 0, 50) * rotTransform;
			DhGePunt pOuterKozijn = positie + pkOut;
			DhGeRichting drShl = new DhGeRichting(0, -1, 0) * rotTransform;

			// maak gaten voor kozijnen
			kozijnDat.mGaten = new List<KozijnData>();
			// A wall counts only when it has openings and its plane lies within 1.64 of the insert
			// point along wall.Orientation. Both dot products use the same normal, so their
			// difference is the distance between two parallel planes.
			foreach (KeyValuePair<ElementId, wandData> p in mKozijnWallData)
			{
				wandData wd = p.Value;
				if (wd.WallOpeningen.Count < 1) continue;
				Wall wall = mProjDoc.GetElement(p.Key) as Wall;
				XYZ pWall = RevitVersieOndersteuning.getEndpoint(((LocationCurve)wall.Location).Curve, RevitVersieOndersteuning.Eindpunt.oorsprong);
				XYZ wallNormaal = wall.Orientation;
				double afstandWand = wallNormaal.DotProduct(pWall);
				double afstandKozijn = wallNormaal.DotProduct(kozijnDat.mInsert);
				if (Math.Abs(afstandWand - afstandKozijn) > 1.64) continue;
				foreach (DhGePolygoon r in wd.WallOpeningen)
				{
					DhGeBoundingBox bb = r.BoundingBox;
					DhGePunt pr = r.GeefBasisVlak().Projecteer(pOuterKozijn);
					// Each opening whose bounding box holds the projected reference point is
					// recorded with a signed distance. The distance is positive when the opening
					// lies on the local -Y side of the reference point.
					if (bb.PuntInRuim(pr))
					{
						var dist = (pr - pOuterKozijn).Afstand();
						var teken = Math.Sign(drShl.InProduct(pr - pOuterKozijn));
						kozijnDat.mGaten.Add(new KozijnData(wd.WallId, r, dist * teken));
					}
				}
			}

			// No family exists for this wuid, so a family document is opened from the template
			// under the configured folder, in the subfolder for the running Revit version. A null
			// document stops the import with an exception.
			if (null == fam)
			{
				string versie = mProjDoc.Application.VersionNumber;
				string sjabloonPad = System.IO.Path.Combine(DhConfiguratie.GeefSolsaRenPad() + "\\Revit\\" + versie + "\\Family Templates\\", "BCB Kozijn.rft");
				Document fam1 = mApplication.NewFamilyDocument(sjabloonPad);
				if (null == fam1)
				{
					throw new Exception("Sjabloon 'BCB Kozijn.rft' kon niet worden geopend!");
				}

				FamilyManager mgr = fam1.FamilyManager;
				try
				{
					if (!string.IsNullOrWhiteSpace(kozijnDat.mMerk))
					{
						// A mark replaces the text after the last underscore, so "31_Kozijn_A"
						// with mark "K2" becomes "31_Kozijn_K2". With no underscore, LastIndexOf
						// returns -1 and the name becomes the mark alone.
						famName = famName.Substring(0, famName.LastIndexOf('_') + 1);
						famName += kozijnDat.mMerk;
					}
				}
				catch { }

				// This transaction stays open into both branches below. The three-opening branch
				// commits it before drawing profiles and restarts it to set parameters, while the
				// other branch commits it after the geometry import.
				Transaction trans = new Transaction(fam1, famName);
				trans.Start();
				// A type named famName is guaranteed here, and LoadFamilySymbol below loads the
				// type by that name.
				if (null != mgr.CurrentType) { mgr.RenameCurrentType(famName); } else { mgr.NewType(famName); }
				try
				{
					converteer.KoppelFamilyParameters(wuid, conv, fam1, true, "", "", true);
				}
				catch (Exception ex)
				{
					ex.ToString();
				}
				if (kozijnDat.mCutWithVoids)
				{ fam1.OwnerFamily.get_Parameter((BuiltInParameter)(-1012811)).Set(1); }
				// Exactly three openings are handled as inner leaf, cavity and outer leaf. Any
				// other count, zero included, goes to the plain geometry import without profiles.
				if (3 == kozijnDat.mGaten.Count)
				{
					//plaats afmetingen met een kozijn model.
					FamilyInstance theKozijn = null;
					// The nested instance named "3Dvorm" later receives the imported 3D geometry.
					// Its family gets a "_3D" suffix, built through FamilyNameOpbouw when the
					// shared name builder holds famName.
					foreach (FamilyInstance fi in ZenneZo.Utils.GetElementsOfType(fam1, typeof(FamilyInstance)))
					{
						if (fi.Name == "3Dvorm")
						{
							theKozijn = fi;
							if ((null != converteer.FamilynameOpbouw) && (famName == converteer.FamilynameOpbouw.FamilyName))
							{
								converteer.FamilyNameOpbouw tehdFamName = new converteer.FamilyNameOpbouw();
								tehdFamName.CopyFrom(converteer.FamilynameOpbouw);
								tehdFamName.Omschrijving = tehdFamName.Omschrijving + "_3D";
								tehdFamName.HostedWijze = DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.Hosted;
								tehdFamName.HerbouwFamilyName(false, true);
								string fname = tehdFamName.FamilyName;
								theKozijn.Symbol.Family.Name = fname;
							}
							else
							{
								theKozijn.Symbol.Family.Name = famName + "_3D";
							}
							break;
						}
					}

                    //Verplaats kozijn naar  (0,0,0) ref plane

                    double hoogte = 0.0;
					double diepte = 0.0;
					// Opening curves are mapped into family coordinates by translating the insert
					// point to the origin, rotating by mHoek about Z, then rotating -90 degrees
					// about X. That last step turns an outline in a plane of constant Y into a
					// horizontal one.
					Transform mirrorTrans = RevitVersieOndersteuning.createRotationTransform(XYZ.Zero, XYZ.BasisX, -0.5 * Math.PI);
					Transform rotTrans = RevitVersieOndersteuning.createRotationTransform(XYZ.Zero, XYZ.BasisZ, kozijnDat.mHoek);
					Transform insertTrans = RevitVersieOndersteuning.createTranslationTransform(-kozijnDat.mInsert);
					// The commit is needed here because tekenProfiel calls EditFamily on fam1,
					// which Revit refuses while the document has an open transaction.
					trans.Commit();
					//plaatsen van gaten				
					int cnt = 0;
					double spLaagBreedte = 0;
					double spSnedePuntHoogte = 0;
					double gootHoogte = 0;
					// Openings are taken from lowest to highest signed distance, and cnt assigns
					// them to the inner, cavity and outer profiles in that order.
					foreach (KozijnData p in kozijnDat.mGaten.OrderBy(p => p.dist))
					{
						//maak profielen van gaten
						CurveArray altaten = new CurveArray();
						DhGePolygoon gaatPoly = p.polygon;
						for (int j = 0; j < gaatPoly.Count; j++)
						{
							// Edges for which MaakCurve returns null are skipped, so a profile can
							// have fewer curves than its polygon has edges.
							Curve ac = DhRvLines.MaakCurve(mProjDoc, gaatPoly[j], -1, 0);
							if (ac != null)
							{
								Curve acTrans = RevitVersieOndersteuning.createTransformedCopy(ac, insertTrans);
								acTrans = RevitVersieOndersteuning.createTransformedCopy(acTrans, rotTrans);
								acTrans = RevitVersieOndersteuning.createTransformedCopy(acTrans, mirrorTrans);
								altaten.Append(acTrans);
							}
						}

						Wall w = mProjDoc.GetElement(p.WallId) as Wall;
						double wdth = w.Width * Utils.Feet;
						switch (cnt)
						{
							case 0://binnengevel							
								// spLaagBreedte adds |dist| minus half the wall width for the
								// inner and outer openings only. For example, distances 100 and
								// 250 with wall widths of 100 give 50 + 200 = 250.
								spLaagBreedte += Math.Abs(p.dist) - (wdth * 0.5);
								double zMinKozijn = w.get_BoundingBox(null).Min.Z * Utils.Feet;
								double zMinKafBin = gaatPoly.BoundingBox.ZMin;
								double diffSPH = Math.Abs(zMinKozijn - zMinKafBin);
								// The family's width and height come from the inner opening's
								// bounding box, divided by Utils.Feet.
								gootHoogte = gaatPoly.BoundingBox.Lengte / Utils.Feet;
								hoogte = gaatPoly.BoundingBox.Diepte / Utils.Feet;
								tekenProfiel(fam1, "Gat-Binnen", altaten);
								cnt++;
								break;
							case 1: //spouw							
								tekenProfiel(fam1, "Gat-Spouw", altaten);
								cnt++;
								break;
							case 2: //buitengevel
								spLaagBreedte += Math.Abs(p.dist) - (wdth * 0.5);
								diepte = (gaatPoly.BoundingBox.Diepte) / Utils.Feet;
								// zOffset is the height of the insert point above the bottom of
								// the outer opening. It is subtracted when the instance is placed.
								zOffset = kozijnDat.mInsert.Z - (gaatPoly.BoundingBox.ZMin / Utils.Feet);
								tekenProfiel(fam1, "Gat-Buiten", altaten);
								// The outer-leaf wall becomes the host of the placed instance.
								kozijnWand = mProjDoc.GetElement(p.WallId) as Wall;
								break;
						}
					}
					//familyhoogte								
					trans.Start();
					Utils.SetParamValue(mgr, "Width", gootHoogte);
					Utils.SetParamValue(mgr, "Height", hoogte);				
					Utils.SetParamValue(mgr, "splb", (spLaagBreedte) / Utils.Feet);
					Utils.SetParamValue(mgr, "kozijnHoogte", hoogte);
					if (diepte > Utils.MToF((double)(2100)))
						Utils.SetParamValue(mgr, "Default Sill Height", 0.0);

					Parameter pgh = theKozijn.Symbol.Family.get_Parameter((BuiltInParameter)(-1012834));
					if (null != pgh) pgh.Set(1);
					Parameter pgh2 = theKozijn.get_Parameter((BuiltInParameter)(-1001808));
					if (null != pgh2) pgh2.Set(57406);
					//3D kozijn wordt toegevoegd
					trans.Commit();
					ImporteerDhg3Data importeerder = new ImporteerDhg3Data();
					importeerder.CurrentApplication = mApplication;
					importeerder.CoarseSchaal = 6;
					importeerder.MediumSchaal = 4;
					importeerder.FineSchaal = 2;
					importeerder.Nlsfb = 31;
					DhGeGeometrie kozijnGeometrie = new DhGeGeometrie();
					double minYY = teConverterenModel.BoundingBox.YMin; //diepte
					DhGeTransformatie translatie1 = new DhGeTransformatie();
					// The 3D model is shifted by half of spLaagBreedte along local Y, turned by
					// the frame angle, before it is imported.
					DhGePunt pTransToCenter = new DhGePunt(0, spLaagBreedte * 0.5, 0);
					DhGeTransformatie rotTransKzijn = new DhGeTransformatie();
					rotTransKzijn.RoteerZ(rotatieHoek);
					pTransToCenter *= rotTransKzijn;
					translatie1.Verplaats(pTransToCenter);
					teConverterenModel.Transformeer(translatie1);
					kozijnGeometrie.Model3D = teConverterenModel;
					// The nested family is edited as its own document and receives the geometry.
					// On success it gets the same splb value and is loaded back into fam1. fam1 is
					// then saved and loaded into the project, which sets kozijnType directly.
					Document theThreeDDoc = fam1.EditFamily(theKozijn.Symbol.Family);
					Material mat;
					bool resultaat = importeerder.ImportFromGeometrie(kozijnGeometrie, theThreeDDoc, out mat,
						DhRvTemplateFunctionData.ConverteerFunctie.Omhulling, false);
					if (resultaat)
					{
						Transaction tr1 = new Transaction(theThreeDDoc, "BCB: spouwbreedte");
						tr1.Start();
						Utils.SetParamValue(theThreeDDoc.FamilyManager, "splb", (spLaagBreedte) / Utils.Feet);
						tr1.Commit();

						Utils.myLoadOptions opties = new Utils.myLoadOptions();
						theThreeDDoc.LoadFamily(fam1, opties);
						theThreeDDoc.Close(false);
						// The temporary .rfa in the temp folder is overwritten if present and
						// deleted after loading; a failed delete is ignored.
						string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), famName + ".rfa");
						SaveAsOptions sao = new SaveAsOptions();
						sao.OverwriteExistingFile = true;
						fam1.SaveAs(path, sao);
						fam1.Close(false);
						mProjDoc.LoadFamilySymbol(path, famName, new Utils.myLoadOptions(), out kozijnType);

						//verwijder tijdelijk bestand
						try
						{
							System.IO.File.Delete(path);
						}
						catch (Exception ex)
						{
							ex.ToString();
						}
					}

				}
				else
				{
					//plaatsing zonder 3D kozijnvorm
					ImporteerDhg3Data importeerder = new ImporteerDhg3Data();
					importeerder.CurrentApplication = mApplication;
					importeerder.CoarseSchaal = 6;
					importeerder.MediumSchaal = 4;
					importeerder.FineSchaal = 2;
					importeerder.Nlsfb = kozijnDat.mNlsfb;
					DhGeGeometrie kozijnGeometrie = new DhGeGeometrie();
					kozijnGeometrie.Model3D = teConverterenModel;
					Material mat;
					bool resultaat = importeerder.ImportFromGeometrie(kozijnGeometrie, fam1, out mat,
						DhRvTemplateFunctionData.ConverteerFunctie.Opbouw, false);
					trans.Commit();

					if (resultaat)
					{
						string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), famName + ".rfa");
						SaveAsOptions sao = new SaveAsOptions();
						sao.OverwriteExistingFile = true;
						fam1.SaveAs(path, sao);
						fam1.Close(false);

						mProjDoc.LoadFamily(path, new Utils.myLoadOptions(), out fam);
						//verwijder tijdelijk bestand
						try
						{
							System.IO.File.Delete(path);
						}
						catch (Exception ex)
						{
							ex.ToString();
						}
					}
				}
			}
			// The first symbol of the family is used when no type was loaded directly, whether the
			// family was found by wuid or loaded in the plain branch.
			if (null == kozijnType && null != fam)
			{
				foreach (ElementId e in fam.GetFamilySymbolIds())
				{
					kozijnType = mProjDoc.GetElement(e) as FamilySymbol;
					break;
				}
			}
			if (null == kozijnType)
				return eleid;
			//activeer kozijn
			if (!kozijnType.IsActive)
			{
				// NewFamilyInstance needs an active symbol, and regenerating makes the activation
				// take effect first.
				kozijnType.Activate();
				mProjDoc.Regenerate();
			}
			//haal het merk op indien aanwezig	
			try
			{
				// Errors while writing the type mark are swallowed, so a mark never stops
				// placement.
				if (null != kozijnType && "" != kozijnDat.mMerk)
				{
					var param = kozijnType.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
					if (null != param)
					{ param.Set(kozijnDat.mMerk); }
				}
			}
			catch { }
			//tovoegging kozijn aan project
			BoundingBoxXYZ bbb = kozijnType.get_BoundingBox(null);
			// The insert point is shifted by half the symbol's X extent along the frame's rotated
			// X axis. A width of 3 with no rotation shifts it by 1.5 along X.
			DhGePunt ptRotRef = new DhGePunt((bbb.Max.X - bbb.Min.X) / 2, 0, 0);
			kozijnDat.mRotatie.Transformeer(ptRotRef);

			XYZ centerTrans = new XYZ(ptRotRef.x, ptRotRef.y, ptRotRef.z);
			kozijnDat.mInsert += centerTrans;
			// The host is the outer-leaf wall set above, or else the wall of the opening with the
			// largest signed distance.
			if (kozijnDat.mGaten.Count > 0)
			{
				//plaatsen van de kozijn
				if (null == kozijnWand)
				{
					KozijnData tmp = kozijnDat.mGaten.OrderBy(p => p.dist).Last();
					kozijnWand = mProjDoc.GetElement(tmp.WallId) as Wall;
				}
				Level hostLevel = RevitVersieOndersteuning.getLevelOfElement(kozijnWand);
				// The instance is placed at the insert point lowered by zOffset, then rotated by
				// mHoek about this vertical axis through the point.
				Line revitLine = RevitVersieOndersteuning.createLineBound((Document)null, kozijnDat.mInsert, kozijnDat.mInsert + XYZ.BasisZ);
				XYZ KozPlcIns = new XYZ(kozijnDat.mInsert.X, kozijnDat.mInsert.Y, kozijnDat.mInsert.Z - zOffset);
				eleid = mProjDoc.Create.NewFamilyInstance(KozPlcIns, kozijnType, kozijnWand, hostLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural).Id;
				ElementTransformUtils.RotateElement(mProjDoc, eleid, revitLine, kozijnDat.mHoek);
				//bepaal de oriëntatie van de wand en de hand van het kozijn
				var wandCurve = (kozijnWand.Location as LocationCurve).Curve;
				// This is the unit tangent of the host wall at the insert point's projection. If
				// it is opposite the frame's X axis, the hand is flipped. If equal, the instance
				// is rotated and its hand flipped, but only when the instance allows it.
				var oriën = wandCurve.ComputeDerivatives(wandCurve.Project(kozijnDat.mInsert).Parameter, false).BasisX.Normalize();
				DhGeRichting kozN2 = new DhGeRichting(oriën.X, oriën.Y, oriën.Z);
				FamilyInstance kozijnPlacedInstance = mProjDoc.GetElement(eleid) as FamilyInstance;
				var tmpwO = kozijnDat.mGaten.OrderBy(p => p.dist).Last();
				Wall tmpW = mProjDoc.GetElement(tmpwO.WallId) as Wall;
				Parameter kozijnOpFunction = kozijnPlacedInstance.LookupParameter("Positie opening");
				// When the family defines "Positie opening", it gets the width, in feet, of the
				// wall with the largest signed distance.
				if (null != kozijnOpFunction) { kozijnOpFunction.Set(tmpW.Width); }
				if (wOrientation.Equals(-kozN2) && kozijnPlacedInstance.CanFlipHand)
				{ kozijnPlacedInstance.flipHand(); }
				if (wOrientation.Equals(kozN2) && kozijnPlacedInstance.CanRotate)
				{ kozijnPlacedInstance.rotate(); kozijnPlacedInstance.flipHand(); }
				
				// For a mirrored matrix, the frame angle is removed first. A remaining X column of
				// -X flips the hand; otherwise a Y column of -Y flips the facing.
				if (kozijnDat.mRotatie.IsSpiegeling())
				{
					DhGeTransformatie tfm3 = new DhGeTransformatie(kozijnDat.mRotatie);
					tfm3.RoteerZ(-kozijnDat.mHoek);
					if (tfm3.GeefKolommen()[0].Equals(-DhGeRichting.XAs()) && kozijnPlacedInstance.CanFlipHand)
					{ kozijnPlacedInstance.flipHand(); }
					else if (tfm3.GeefKolommen()[1].Equals(-DhGeRichting.YAs()) && kozijnPlacedInstance.CanFlipFacing)
					{ kozijnPlacedInstance.flipFacing(); }
				}
			}
			else
			{
				// Without openings the instance is placed unhosted on the first level the
				// collector returns, and zOffset is still 0 here.
				FilteredElementCollector fec = (new FilteredElementCollector(mProjDoc)).OfClass(typeof(Autodesk.Revit.DB.Level));
				Autodesk.Revit.DB.Level hostLevel = (fec.ToElements()).FirstOrDefault() as Autodesk.Revit.DB.Level;
				XYZ KozPlcIns = new XYZ(kozijnDat.mInsert.X, kozijnDat.mInsert.Y, kozijnDat.mInsert.Z - zOffset);
				eleid = mProjDoc.Create.NewFamilyInstance(KozPlcIns,
					kozijnType, hostLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural).Id;
			}
			return eleid;
		}
		
		/// <summary>
		/// Replaces the sketch of the profile family ProfielNaam inside doc: it deletes all curve
		/// elements, draws cl as detail curves in the first plan view, and loads the family back
		/// into doc. It returns false without changes when doc lacks the profile, and doc must not
		/// have an open transaction.
		/// </summary>
		public bool tekenProfiel(Document doc, string ProfielNaam, CurveArray cl)
		{
			FamilySymbol tp = ZenneZo.Utils.GetProfile(doc, ProfielNaam);
			if (null == tp)
				return false;
			// Family al in het model 
			Document theDoc = doc.EditFamily(tp.Family);
			Transaction trans = new Transaction(theDoc);
			trans.Start("Maak profiel");
			foreach (CurveElement e in ZenneZo.Utils.GetElementsOfType(theDoc, typeof(CurveElement)))
			{
				ICollection<ElementId> dat = null;
				RevitVersieOndersteuning.delete(theDoc, e, out dat);
			}
			View planview = new FilteredElementCollector(theDoc).OfClass(typeof(ViewPlan)).FirstElement() as View;
			CurveArray cla = new CurveArray();
			foreach (Curve c in cl)
			{
				cla.Append(c);
			}
			theDoc.FamilyCreate.NewDetailCurveArray(planview, cla);

			trans.Commit();
			theDoc.LoadFamily(doc, new Utils.myLoadOptions());
			theDoc.Close(false);

			return true;
		}

		/// <summary>
		/// Collects every element of mProjDoc whose element id is numerically greater than lastId,
		/// through a parameter filter on the id parameter.
		/// </summary>
		private FilteredElementCollector GetElementsAfter(ElementId lastId)
		{
			ParameterValueProvider idValProvider = new ParameterValueProvider(new ElementId(BuiltInParameter.ID_PARAM));
			FilterNumericRuleEvaluator greaterEval = new FilterNumericGreater();
			ElementId ruleValId = lastId;
			FilterRule idRule = new FilterElementIdRule(idValProvider, greaterEval, ruleValId);
			ElementParameterFilter idFilter = new ElementParameterFilter(idRule);
			return new FilteredElementCollector(mProjDoc).WherePasses(idFilter);
		}

		/// <summary>
		/// Writes levelOffset, unconverted, into the base offset of a wall, the height above level
		/// of a floor or the level offset of a roof. It returns false for null or when Set throws.
		/// It returns true otherwise, even for other element types where nothing is set.
		/// </summary>
		private bool ZetLevel(Autodesk.Revit.DB.Element obj, Autodesk.Revit.DB.Level level, double levelOffset)
		{
			if (null != obj)
			{
				try
				{
					Parameter gpLevelParam = null;
					if (obj is Autodesk.Revit.DB.Wall)
					{ gpLevelParam = obj.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET); }
					else if (obj is Autodesk.Revit.DB.Floor)
					{ gpLevelParam = obj.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM); }
					else if (obj is Autodesk.Revit.DB.RoofBase)
					{ gpLevelParam = obj.get_Parameter(BuiltInParameter.ROOF_LEVEL_OFFSET_PARAM); }
					if (null != gpLevelParam) gpLevelParam.Set(levelOffset);
				}
				catch (Exception ex)
				{
					ex.ToString();
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rounds a height to a storey of 2900, adding 800 first. So 2500 gives round(3300/2900) =
		/// 1, level 2900 and offset -400; 0 gives level 0, and negative heights mirror this.
		/// Math.Round sends midpoints to even, so 650 gives 0 and 3550 gives 2.
		/// </summary>
		private Autodesk.Revit.DB.Level GeefLevel(double hoogte, out double offset)
		{
			const bool uitgaandVanBouwlaag = true; // anders alleen uitgaande vanAHN
			offset = 0;
			const double bouwlaagAfstand = 2900;
			double bouwlaagNummer = Math.Round((Math.Abs(hoogte) + 800) / bouwlaagAfstand) * Math.Sign(hoogte);
			if (hoogte < 0) offset = -400;
			double hoogteFeet = Utils.MToF(hoogte);
			// The offset stays in the units of hoogte and is not converted to feet.
			offset = hoogte - (bouwlaagNummer * bouwlaagAfstand);
			double hoogteReferentieFeet = Utils.MToF(bouwlaagNummer * bouwlaagAfstand);
			FilteredElementCollector fec = new FilteredElementCollector(mProjDoc);
			fec = fec.OfClass(typeof(Autodesk.Revit.DB.Level));
			Autodesk.Revit.DB.Level gpLevel = null;
			if (fec.Count() > 0)
			{
				if (uitgaandVanBouwlaag)
				{
					// Levels match only on exact equality of Elevation with the converted storey
					// height. Otherwise a level is created there and named after the storey
					// height, for example "2900".
					gpLevel = (fec.FirstOrDefault(l => (l as Autodesk.Revit.DB.Level).Elevation == hoogteReferentieFeet)) as Autodesk.Revit.DB.Level;
				}
				else
				{
					gpLevel = (fec.FirstOrDefault(l => (l as Autodesk.Revit.DB.Level).Elevation == hoogteFeet)) as Autodesk.Revit.DB.Level;
				}
			}
			if (null == gpLevel)
			{
				if (uitgaandVanBouwlaag)
				{
					gpLevel = Autodesk.Revit.DB.Level.Create(mProjDoc, hoogteReferentieFeet);
					gpLevel.Name = (bouwlaagNummer * bouwlaagAfstand).ToString();
				}
				else
				{
					gpLevel = Autodesk.Revit.DB.Level.Create(mProjDoc, hoogteFeet);
					gpLevel.Name = hoogte.ToString();
				}
			}
			return gpLevel;
		}

		/// <summary>
		/// Returns a basic wall type named after NL-SfB code, material and thickness, creating it
		/// when no type of that name exists.
		/// </summary>
		private WallType GeefWalltype(int nlsfb, string materiaalId, double muurdikte, System.Guid StijlDefObjectId,
			DhGeAfbeeldStempel3D AfbeeldStempel)
		{
			Autodesk.Revit.DB.Category cat = DHGToRevit.GeefMateriaal(mProjDoc, new System.Guid(materiaalId), mGeom,
				"Walls", false, nlsfb, false, null, StijlDefObjectId, AfbeeldStempel);
			Autodesk.Revit.DB.Material gpMateriaal = null;
			if (null != cat)
			{
				gpMateriaal = cat.Material;
			}
			else
			{
				// Without a category, the project material named "Default" is used.
				gpMateriaal = Utils.GetElemByName(ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(Autodesk.Revit.DB.Material)), "Default") as Autodesk.Revit.DB.Material;
			}
			// Name example: nlsfb 21, material "21_Beton" and thickness 100 give "21_BCB_Beton
			// 100". The first three characters are dropped unless the material name is "Default".
			string walltypeNaam = nlsfb.ToString("00") + "_BCB_" + ((gpMateriaal.Name == "Default") ? gpMateriaal.Name : gpMateriaal.Name.Substring(3)) + " " + muurdikte.ToString();
			Autodesk.Revit.DB.WallType gpWallType = Utils.GetFirstWallTypeNamed(mProjDoc, walltypeNaam);
			if (null == gpWallType)
			{
				#region nieuwe WallType aanmaken

				List<Autodesk.Revit.DB.Element> _wallTypesInDoc =
					ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(Autodesk.Revit.DB.WallType));
                // The lookup falls back to a case-insensitive name match, then to the first Basic
                // wall type, which is duplicated under the new name.
                Autodesk.Revit.DB.WallType _type =
					(
						from c in _wallTypesInDoc
						where c.Name.Equals(walltypeNaam, System.StringComparison.InvariantCultureIgnoreCase)
						select c
					).FirstOrDefault() as Autodesk.Revit.DB.WallType;

				if (null == _type)
				{
					foreach(Autodesk.Revit.DB.WallType wt in _wallTypesInDoc)
					{
						if(wt.Kind == WallKind.Basic)
						{
							_type = wt;
							break;
						}
					}  
				}

				gpWallType = _type.Duplicate(walltypeNaam) as Autodesk.Revit.DB.WallType;
				Parameter functieParam = gpWallType.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
				// Code 22 sets the function to 0 and code 21 to 1, which are interior and exterior
				// in Revit's WallFunction enumeration. Other codes keep the function of the copied
				// type.
				if (22 == nlsfb) functieParam.Set(0);
				if (21 == nlsfb) functieParam.Set(1);
				CompoundStructure structuur = gpWallType.GetCompoundStructure();
				IList<CompoundStructureLayer> _structureLayers = new List<CompoundStructureLayer>();
				// The copied structure is replaced by a single structure layer of the thickness
				// converted with MToF, carrying the chosen material.
				_structureLayers.Add(new CompoundStructureLayer(Utils.MToF(muurdikte), MaterialFunctionAssignment.Structure, gpMateriaal.Id));
				structuur.SetLayers(_structureLayers);
				gpWallType.SetCompoundStructure(structuur);
				#endregion
			}
			return gpWallType;
		}
	}
}
