/*
 * Builds a Revit window-frame family when the project has none for a given wuid, then places and
 * orients an instance of it. `PlaatsKozijnInstance` first collects the wall openings that line up
 * with the frame's insertion point. With exactly three openings, it draws their outlines into
 * nested profile families through `tekenProfiel` and imports the 3D model into a nested "3Dvorm"
 * family. Otherwise it imports the model straight into the family document. The family is saved to
 * a temporary .rfa, loaded into `mProjDoc`, and its first or named symbol is placed, hosted by a
 * wall or on a level. The remaining helpers share `mProjDoc`: they filter elements by id, set
 * level offsets, find or create a level rounded to a storey height, and find or duplicate a
 * single-layer wall type.
 */
using System;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ZenneZo;
using DhBerichtenService;
using LorsaLin;
using DhAppDhInfoLos;

using DhRevitDBBCommon.Annotation;
using DhGeometrie;
using TorleVel;
using static DhRevitDBBCommon.Family.DhRvTemplateFunctionData;
using Autodesk.Revit.UI.Events;

namespace RevitDBBImport
{
    public partial class WCGebouwImport : IExternalCommand
    {
        /// <summary>
        /// Returns the id of the placed instance, or null when no symbol could be found or built.
        /// As side effects it replaces `kozijnDat.mGaten`, moves `kozijnDat.mInsert`, and in the
        /// three-opening case translates `teConverterenModel` itself.
        /// </summary>
        private Autodesk.Revit.DB.ElementId PlaatsKozijnInstance(DhGeometrie.DhGe3DModel teConverterenModel, string wuid, string omschrijving, KozijnInfo kozijnDat, converteer conv)
        {
            Autodesk.Revit.DB.ElementId ret = null;
            Autodesk.Revit.DB.FamilySymbol fs = null;

            string attTypeNaam = string.Empty;
            // `omschrijving` and `attTypeNaam` are passed by ref and may be changed by the call.
            // The NLSFB code is formatted to two digits, so 5 becomes "05" and 31 stays "31".
            string familyNaam = converteer.GeefUniekeFamilyNaam(mProjDoc,
                ref omschrijving, ref attTypeNaam, wuid,
                DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ZetNaam, kozijnDat.mNlsfb.ToString("00"), "", false, false,
                "", "", false, false, DhRevitDBBCommon.Family.DhRvTemplateFunctionData.HostedPlaatsingsWijze.WallKozijn);

            // When a family for this wuid is already in the project, nothing is built below and
            // only that family's first symbol is used.
            Autodesk.Revit.DB.Family fam = DhBerichtOnderschepper.HaalFamilyUitProjectOpBasisVanWUID(mProjDoc, wuid,
                DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ZetNaam);

            // The first column of the rotation is the frame's local X direction. Near the end it
            // is compared with the wall tangent to decide whether to flip the placed instance.
            DhGeometrie.DhGeRichting richting = new DhGeometrie.DhGeRichting(kozijnDat.mRotatie.GeefKolommen()[0]);

            double height = 0;

            Autodesk.Revit.DB.Wall wall = null;
            double hoek = kozijnDat.mHoek;

            // `pntSbl` is the insertion point as a geometry point. It is the base for the probe
            // point tested against each wall opening.
            DhGePunt pntSbl = SolbeDex.GeoConv.NaarPunt(kozijnDat.mInsert);


            DhGeTransformatie trans = new DhGeTransformatie();
            trans.RoteerZ(hoek);

            // The fixed offset (50,0,50) is rotated by `hoek` around Z. With `hoek` 0 the probe
            // lies at insertion point + (50,0,50).
            DhGePunt translStbTop = new DhGePunt(50, 0, 50) * trans;
            DhGePunt pntStb = pntSbl + translStbTop;

            // The frame plane's normal is -Y turned by the same angle. Only its direction matters,
            // to give each opening distance a sign.
            DhGeRichting normVectorKozijnvlak = new DhGeRichting(0, -1, 0) * trans;

            // The list is rebuilt on every call, so openings from an earlier frame never carry
            // over.
            kozijnDat.mGaten = new List<KozijnData>();


            foreach (KeyValuePair<ElementId, wandData> kozijnInfo in mKozijnWallData)
            {
                wandData wandInfo = kozijnInfo.Value;
                if (wandInfo.WallOpeningen.Count >= 1)
                {
                    Wall wal = mProjDoc.GetElement(kozijnInfo.Key) as Wall;
                    var endp = (wal.Location as LocationCurve).Curve.GetEndPoint(0);
                    var wallNorm = wal.Orientation;
                    // Projecting the wall's start point and the insertion point onto the wall
                    // normal gives their offsets across the wall. Only walls whose offsets differ
                    // by at most 1.64 are searched for openings.
                    var endproj = wallNorm.DotProduct(endp);
                    var posproj = wallNorm.DotProduct(kozijnDat.mInsert);
                    if (!(Math.Abs(endproj - posproj) > 1.64))
                    {
                        foreach (DhGePolygoon polyGoon in wandInfo.WallOpeningen)
                        {

                            DhGeBoundingBox polybox = polyGoon.BoundingBox;
                            // The probe is projected onto the opening's base plane. The opening
                            // counts when that projection falls inside the polygon's bounding box,
                            // not necessarily inside the polygon itself.
                            DhGePunt pntProj = polyGoon.GeefBasisVlak().Projecteer(pntStb);

                            if (polybox.PuntInRuim(pntProj))
                            {
                                double afstand = (pntProj - pntStb).Afstand();
                                // The sign comes from the frame normal: a projection 100 away
                                // along the normal stores +100, and one 100 away against it stores
                                // -100. A probe lying in the plane stores 0.
                                int factor = Math.Sign(normVectorKozijnvlak.InProduct(pntProj - pntStb));
                                kozijnDat.mGaten.Add(new KozijnData(wandInfo.WallId, polyGoon, afstand * factor));
                            }
                        }
                    }
                }
            }

            // No family exists yet, so one is built from the "BCB Kozijn.rft" template under the
            // configured base path, in a folder named after the running Revit version number.
            if (fam == null)
            {
                string currAppVersion = mProjDoc.Application.VersionNumber;
                string pCuratedSubPath = Path.Combine(DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + currAppVersion + @"\Family Templates\", @"BCB Kozijn.rft");
                Autodesk.Revit.DB.Document projs = mApplication.NewFamilyDocument(pCuratedSubPath);
                if (projs == null)
                {
                    throw new Exception("Sjabloon 'BCB Kozijn.rft' kon niet worden geopend!");
                }
                FamilyManager fm = projs.FamilyManager;
                try
                {
                    // With a mark, everything after the last underscore is replaced by it:
                    // "31_Kozijn_123" with mark "K1" becomes "31_Kozijn_K1". With no underscore
                    // the name becomes just the mark.
                    if (!String.IsNullOrWhiteSpace(kozijnDat.mMerk))
                    {
                        //Haal trailing timestamp weg de BCB
                        familyNaam = familyNaam.Substring(0, familyNaam.LastIndexOf('_') + 1);
                        familyNaam += kozijnDat.mMerk;
                    }
                }
                catch
                { }
                // This transaction runs on the family document. In the three-opening branch it is
                // committed before the nested families are edited, and started again afterwards
                // for the parameter values.
                Transaction tr = new Transaction(projs, familyNaam);
                tr.Start();
                // The template's current type is renamed when it has one, otherwise a type is
                // created, so the family gets exactly one type named after the family.
                if (fm.CurrentType != null)
                {
                    fm.RenameCurrentType(familyNaam);
                }
                else
                {
                    fm.NewType(familyNaam);
                }
                try
                {
                    // Exceptions while coupling parameters are swallowed, so the family is still
                    // built without them.
                    converteer.KoppelFamilyParameters(wuid, conv, projs, true);
                }
                catch (Exception e)
                {
                    e.ToString();
                }
                if (kozijnDat.mCutWithVoids)
                {
                    projs.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_ALLOW_CUT_WITH_VOIDS).Set(1);
                }

                // Exactly three openings select the layered build with inner, cavity and outer
                // profiles. Any other count, including zero, takes the direct geometry import
                // below.
                if (kozijnDat.mGaten.Count == 3)
                {
                    FamilyInstance kozijnInstance = null;
                    // Searches the template's nested instances for the one whose name is "3Dvorm".
                    // Its family receives the imported 3D shape.
                    foreach (FamilyInstance fi in Utils.GetElementsOfType(projs, typeof(FamilyInstance)))
                    {
                        if (fi.Name == "3Dvorm")
                        {
                            kozijnInstance = fi;
                            // When the shared name builder produced this family name, a copy of it
                            // is rebuilt with "_3D" added to the description. Otherwise "_3D" is
                            // simply appended, so the nested family never shares the outer
                            // family's name.
                            if (converteer.FamilynameOpbouw != null && familyNaam == converteer.FamilynameOpbouw.FamilyName)
                            {
                                var namegever = new converteer.FamilyNameOpbouw();
                                namegever.CopyFrom(converteer.FamilynameOpbouw);
                                namegever.Omschrijving += "_3D";
                                namegever.HostedWijze = HostedPlaatsingsWijze.WallKozijn;
                                namegever.HerbouwFamilyName(false, true);
                                var nieuweNaam = namegever.FamilyName;
                                kozijnInstance.Symbol.Family.Name = nieuweNaam;
                            }
                            else
                            {
                                kozijnInstance.Symbol.Family.Name = familyNaam + "_3D";
                            }
                            break;
                        }
                    }

                    double kozijnBreedte = 0;
                    double kozijnHoogte = 0;
                    // The three transforms are applied to each outline in this order: move the
                    // insertion point to the origin, rotate about Z by `mHoek`, then rotate a
                    // quarter turn about X.
                    var rotTransX = ZenneZo.RevitVersieOndersteuning.createRotationTransform(XYZ.Zero, XYZ.BasisX, -Math.PI / 2);
                    var rot = ZenneZo.RevitVersieOndersteuning.createRotationTransform(XYZ.Zero, XYZ.BasisZ, kozijnDat.mHoek);
                    var trans2 = ZenneZo.RevitVersieOndersteuning.createTranslationTransform(-kozijnDat.mInsert);
                    // Committed here because `tekenProfiel` calls `EditFamily` on this document
                    // and loads the profiles back into it, which Revit does not allow while a
                    // transaction is open.
                    tr.Commit();
                    int cnt = 0;
                    double spbl = 0, spouw = 0;
                    // Openings are taken from lowest to highest signed distance. With distances
                    // -120, 30 and 200, they become Gat-Binnen, Gat-Spouw and Gat-Buiten
                    // respectively.
                    foreach (KozijnData optening in kozijnDat.mGaten.OrderBy(p => p.dist))
                    {
                        var curveNEW2 = new CurveArray();
                        DhGePolygoon gaat = optening.polygon;
                        for (int i = 0; i < gaat.Count; i++)
                        {
                            // Segments for which no curve can be made are skipped, so a profile
                            // may have fewer curves than the polygon has sides.
                            Autodesk.Revit.DB.Curve crvl = DhRvLines.MaakCurve(mProjDoc, gaat[i]);
                            if (crvl != null)
                            {
                                var curve3d = RevitVersieOndersteuning.createTransformedCopy(crvl, trans2); //translateer naar 0,0,0
                                curve3d = RevitVersieOndersteuning.createTransformedCopy(curve3d, rot); //doe oriëntatie teniet
                                curve3d = RevitVersieOndersteuning.createTransformedCopy(curve3d, rotTransX); //roteer 3d vorm
                                curveNEW2.Append(curve3d);
                            }
                        }
                        var wal = mProjDoc.GetElement(optening.WallId) as Autodesk.Revit.DB.Wall;
                        // The wall width is multiplied by `Utils.Feet` so it is in the same units
                        // as the stored opening distances.
                        var wallWidth = wal.Width * Utils.Feet;
                        switch (cnt)
                        {
                            case 0:
                                // For the inner and outer openings, |distance| minus half their
                                // wall's width is added to `spbl`. With -120 and 200 and walls 100
                                // wide, `spbl` = 70 + 150 = 220.
                                spbl += Math.Abs(optening.dist) - wallWidth * 0.5;
                                // Frame width and height are the inner opening's bounding-box
                                // length and depth, divided by `Utils.Feet`.
                                kozijnBreedte = (gaat.BoundingBox.Lengte / Utils.Feet);
                                kozijnHoogte = (gaat.BoundingBox.Diepte / Utils.Feet);
                                tekenProfiel(projs, "Gat-Binnen", curveNEW2);
                                break;
                            case 1:
                                tekenProfiel(projs, "Gat-Spouw", curveNEW2);
                                break;
                            case 2:
                                spbl += Math.Abs(optening.dist) - wallWidth * 0.5;
                                // The outer opening sets `spouw` to its bounding-box depth and
                                // `height` to the drop from the insertion Z to its lowest point.
                                // `height` later lowers the placement point, and this opening's
                                // wall becomes the host.
                                spouw = gaat.BoundingBox.Diepte / Utils.Feet;
                                height = kozijnDat.mInsert.Z - (optening.polygon.BoundingBox.ZMin / Utils.Feet);
                                tekenProfiel(projs, "Gat-Buiten", curveNEW2);
                                wall = mProjDoc.GetElement(optening.WallId) as Autodesk.Revit.DB.Wall;
                                break;
                        }
                        cnt++;
                    }

                    tr.Start();

                    Utils.SetParamValue(fm, "Width", kozijnBreedte);
                    Utils.SetParamValue(fm, "Height", kozijnHoogte);
                    // `splb` receives the summed distance from the loop, divided by `Utils.Feet`
                    // like the other lengths.
                    Utils.SetParamValue(fm, "splb", spbl / Utils.Feet);
                    Utils.SetParamValue(fm, "kozijnHoogte", kozijnHoogte);
                    // When the outer opening's depth exceeds `Utils.MToF(2100)`, the default sill
                    // height is set to 0.
                    if (spouw > Utils.MToF(2100))
                        Utils.SetParamValue(fm, "Default Sill Height", 0.0);

                    //Install type to instance
                    Parameter typeToInstancPara = kozijnInstance.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
                    if (typeToInstancPara != null)
                        typeToInstancPara.Set(1);// 1 = instance

                    //Toon verborgen lijnen
                    Parameter visInSectionPara = kozijnInstance.get_Parameter(BuiltInParameter.DPART_OVERRIDE_FLAG_SECTION);
                    if (visInSectionPara != null)
                        visInSectionPara.Set(57406); // 57406 = Show lines if model is cut
                    tr.Commit();
                    // Detail scales 6, 4 and 2 are used for coarse, medium and fine. The nested
                    // shape is imported with NLSFB 31, not the frame's own code.
                    ImporteerDhg3Data imp = new ImporteerDhg3Data();
                    imp.CurrentApplication = mApplication;
                    imp.CoarseSchaal = 6;
                    imp.MediumSchaal = 4;
                    imp.FineSchaal = 2;
                    imp.Nlsfb = 31;

                    DhGeGeometrie geomtry = new DhGeGeometrie();
                    DhGeTransformatie trans4 = new DhGeTransformatie();
                    // The model is shifted by half of `spbl` along Y, turned by `mHoek`: with
                    // `spbl` 220 the shift is 110. This moves the caller's model object itself.
                    DhGePunt trans5 = new DhGePunt(0,0.5*spbl,0);

                    DhGeTransformatie trans6 = new DhGeTransformatie();
                    trans6.RoteerZ(kozijnDat.mHoek);
                    trans5 = trans5 * trans6;
                    trans4.Verplaats(trans5);
                    teConverterenModel.Transformeer(trans4);

                    geomtry.Model3D = teConverterenModel;
                    // Opens the nested "3Dvorm" family for editing. The geometry goes into that
                    // family, converted with `NaarBeginData`.
                    var fqc = projs.EditFamily(kozijnInstance.Symbol.Family);

                    Material matdummy;
                    if (imp.ImportFromGeometrie(geomtry, fqc, out matdummy, DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.NaarBeginData, false))
                    {
                        Transaction tra4 = new Transaction(fqc, "BCB: spouwbreedte");
                        {
                            tra4.Start();
                            // The same `splb` value is written into the nested family. It is then
                            // loaded back into the outer family and closed without saving.
                            Utils.SetParamValue(fqc.FamilyManager, "splb", spbl / Utils.Feet);
                            tra4.Commit();
                            Utils.myLoadOptions lo = new Utils.myLoadOptions();
                            fqc.LoadFamily(projs, lo);
                            fqc.Close(false);

                            // The outer family is saved as familyNaam.rfa in the temp folder,
                            // overwriting any earlier file, and closed. Then only its symbol named
                            // `familyNaam` is loaded into the project.
                            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), familyNaam + ".rfa");
                            SaveAsOptions op = new SaveAsOptions();
                            op.OverwriteExistingFile = true;
                            projs.SaveAs(path, op);
                            projs.Close(false);

                            mProjDoc.LoadFamilySymbol(path, familyNaam, new Utils.myLoadOptions(), out fs);
                            try
                            {
                                // Failure to delete the temporary file is ignored; the symbol has
                                // already been loaded.
                                System.IO.File.Delete(path);
                            }
                            catch (Exception e)
                            {
                                e.ToString();
                            }


                        }
                    }
                }
                else
                {
                    ImporteerDhg3Data imp = new ImporteerDhg3Data();
                    imp.CurrentApplication = mApplication;
                    imp.CoarseSchaal = 6;
                    imp.MediumSchaal = 4;
                    imp.FineSchaal = 2;
                    // In the direct branch, the geometry is imported into the outer family
                    // document with the frame's own NLSFB code and `NaarFamilyData`.
                    imp.Nlsfb = kozijnDat.mNlsfb;

                    DhGeGeometrie geomtry = new DhGeGeometrie();
                    geomtry.Model3D = teConverterenModel;
                    Material dummyMateriaal;
                    bool impResult = imp.ImportFromGeometrie(geomtry, projs, out dummyMateriaal,
                        DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.NaarFamilyData, false);
                    // The transaction is committed whether or not the import succeeded. Only a
                    // successful import leads to saving and loading.
                    tr.Commit();

                    if (impResult)
                    {
                        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), familyNaam + ".rfa");
                        SaveAsOptions op = new SaveAsOptions();
                        op.OverwriteExistingFile = true;
                        projs.SaveAs(path, op);
                        projs.Close(false);

                        // Loading the whole family fills `fam`, and its symbol is picked below. If
                        // the import failed, `fam` stays null and the method returns null.
                        mProjDoc.LoadFamily(path, new Utils.myLoadOptions(), out fam);
                        try
                        {
                            System.IO.File.Delete(path);
                        }
                        catch (Exception e)
                        {
                            e.ToString();
                        }
                    }
                }
            }

            // Covers both an existing family and the direct branch: the first symbol id of the
            // family is taken.
            if (fs == null && fam != null)
            {
                foreach (ElementId ei in fam.GetFamilySymbolIds())
                {
                    fs = mProjDoc.GetElement(ei) as Autodesk.Revit.DB.FamilySymbol;
                    break;
                }
            }
            if (fs == null)
            {
                return ret;
            }
            // The symbol is activated and the document regenerated before any instance is created
            // from it.
            if (!fs.IsActive)
            {
                fs.Activate();
                mProjDoc.Regenerate();
            }

            try
            {
                // The frame mark becomes the symbol's type mark. Any exception is ignored.
                if (fs != null && kozijnDat.mMerk != "")
                {
                    Parameter param = fs.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);

                    if (param != null)
                    {
                        param.Set(kozijnDat.mMerk);
                    }
                }
            }
            catch
            {
            }
            // Half the symbol's bounding-box width along X is rotated with the frame and added to
            // the insertion point. For X from 0 to 4 with no rotation, the point moves +2 in X.
            BoundingBoxXYZ bb = fs.get_BoundingBox(null);
            DhGeometrie.DhGePunt offset = new DhGeometrie.DhGePunt((bb.Max.X - bb.Min.X) / 2, 0, 0);
            kozijnDat.mRotatie.Transformeer(offset);


            XYZ center = new XYZ(offset.x, offset.y, offset.z);
            kozijnDat.mInsert += center;

            // Any recorded opening means the frame is placed as a hosted instance in a wall.
            if (kozijnDat.mGaten.Count > 0)
            {
                // When the three-opening branch did not pick a wall, the wall of the opening with
                // the highest signed distance is used.
                if (wall == null)
                {
                    KozijnData wal = kozijnDat.mGaten.OrderBy(p => p.dist).Last();
                    wall = mProjDoc.GetElement(wal.WallId) as Autodesk.Revit.DB.Wall;
                }

                Level level = RevitVersieOndersteuning.getLevelOfElement(wall);

                // A vertical axis through the insertion point; the new instance is rotated about
                // it by `mHoek`.
                Line line = RevitVersieOndersteuning.createLineBound(null, kozijnDat.mInsert, kozijnDat.mInsert + XYZ.BasisZ);

                // The instance is lowered by `height`, which remains 0 unless the three-opening
                // branch set it.
                XYZ vLiftPos = new XYZ(kozijnDat.mInsert.X, kozijnDat.mInsert.Y ,kozijnDat.mInsert.Z - height);
                ret = mProjDoc.Create.NewFamilyInstance(vLiftPos, fs, wall,
                                                                    level,
                                                                    Autodesk.Revit.DB.Structure.StructuralType.NonStructural).Id;
                Autodesk.Revit.DB.ElementTransformUtils.RotateElement(mProjDoc, ret, line, kozijnDat.mHoek);

                Curve wandCurve = (wall.Location as LocationCurve).Curve;
                // The wall curve's normalized first derivative at the insertion point's projection
                // is its tangent there. It is compared with the frame direction below.
                var nc = wandCurve.ComputeDerivatives(wandCurve.Project(kozijnDat.mInsert).Parameter, false).BasisX.Normalize();
                DhGeometrie.DhGeRichting ncNorm = new DhGeometrie.DhGeRichting(nc.X, nc.Y, nc.Z);

                var fih = mProjDoc.GetElement(ret) as FamilyInstance;

                KozijnData gat = kozijnDat.mGaten.OrderBy(p => p.dist).Last();
                Wall gatwall = mProjDoc.GetElement(gat.WallId) as Autodesk.Revit.DB.Wall;

                // When the family has "Positie opening", it is set to the width of the wall
                // holding the highest-distance opening.
                Parameter positie = fih.LookupParameter("Positie opening");
                if (positie != null)
                {
                    positie.Set(gatwall.Width);
                }

                // A frame direction exactly opposite the wall tangent flips the hand. An exactly
                // equal direction rotates the instance and then flips the hand. Directions that
                // match neither are left as placed.
                if (richting.Equals(-ncNorm))
                {
                    if (fih.CanFlipHand)
                    {
                        fih.flipHand();
                    }
                }

                if (richting.Equals(ncNorm))
                {
                    if (fih.CanRotate)
                    {
                        fih.rotate();
                        fih.flipHand();
                    }
                }

                // For a mirrored rotation, `mHoek` is taken out first. Then a reversed X axis
                // flips the hand, or else a reversed Y axis flips the facing.
                if (kozijnDat.mRotatie.IsSpiegeling())
                {
                    DhGeometrie.DhGeTransformatie trans2 = new DhGeometrie.DhGeTransformatie(kozijnDat.mRotatie);
                    trans2.RoteerZ(-kozijnDat.mHoek);
                    if (trans2.GeefKolommen()[0].Equals(-DhGeometrie.DhGeRichting.XAs()) && fih.CanFlipHand)
                    {
                        fih.flipHand();
                    }
                    else if (trans2.GeefKolommen()[1].Equals(-DhGeometrie.DhGeRichting.YAs()) && fih.CanFlipFacing)
                    {
                        fih.flipFacing();
                    }
                }

            }
            else
            {
                // With no openings, the instance is placed unhosted on the first level the
                // collector returns.
                FilteredElementCollector levelCollector = new FilteredElementCollector(mProjDoc);
                Level level = levelCollector.OfClass(typeof(Level)).ToElements().FirstOrDefault() as Level;



                XYZ vLiftPos = new XYZ(kozijnDat.mInsert.X, kozijnDat.mInsert.Y, kozijnDat.mInsert.Z - height);

                ret = mProjDoc.Create.NewFamilyInstance(vLiftPos, fs,
                                                                    level,
                                                                    Autodesk.Revit.DB.Structure.StructuralType.NonStructural).Id;

            }


            return ret;
        }

        /// <summary>
        /// Looks up a profile family by name in `doc` and returns false when there is none.
        /// Otherwise it replaces that family's curves with `cl` and loads it back into `doc`. `doc`
        /// must have no open transaction when this is called.
        /// </summary>
        public bool tekenProfiel(Autodesk.Revit.DB.Document doc, string ProfielNaam, Autodesk.Revit.DB.CurveArray cl)
        {
            Autodesk.Revit.DB.FamilySymbol fs = ZenneZo.Utils.GetProfile(doc, ProfielNaam);
            if (fs == null)
            {
                return false;
            }

            Autodesk.Revit.DB.Document fqd2 = doc.EditFamily(fs.Family);
            Transaction tra3 = new Transaction(fqd2);
            {
                tra3.Start("Maak profiel");

                // Every existing curve element is deleted, so the profile holds only the new
                // outline.
                foreach (CurveElement elt in ZenneZo.Utils.GetElementsOfType(fqd2, typeof(CurveElement)))
                {
                    ICollection<ElementId> dels = null;
                    ZenneZo.RevitVersieOndersteuning.delete(fqd2, elt, out dels);
                }

                // Detail curves need a view; the family's first plan view is used.
                Autodesk.Revit.DB.View pIsc = new FilteredElementCollector(fqd2).OfClass(typeof(ViewPlan)).FirstElement() as Autodesk.Revit.DB.View;

                CurveArray array = new CurveArray();
                foreach (Curve curve in cl)
                {
                    array.Append(curve);
                }
                fqd2.FamilyCreate.NewDetailCurveArray(pIsc, array);

                tra3.Commit();

                Utils.myLoadOptions lops2 = new Utils.myLoadOptions();
                // Loads the edited profile back into `doc` using `Utils.myLoadOptions`, then
                // closes the family copy without saving.
                fqd2.LoadFamily(doc, lops2);
                fqd2.Close(false);
            }

            return true;
        }

        /// <summary>
        /// Collects the elements whose id is greater than `lastId`: with `lastId` 1000, element
        /// 1001 and later pass.
        /// </summary>
        private FilteredElementCollector GetElementsAfter(ElementId lastId)
        {
            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.ID_PARAM));
            FilterNumericRuleEvaluator eval = new FilterNumericGreater();
            ElementParameterFilter gat = new ElementParameterFilter(new FilterElementIdRule(pvp, eval, lastId));
            return new FilteredElementCollector(mProjDoc).WherePasses(gat);

        }

        /// <summary>
        /// Writes `levelOffset` as-is to the base or height offset of a wall, floor or roof. Other
        /// elements are left unchanged but still return true. Returns false on null or on an
        /// exception.
        /// </summary>
        private bool ZetLevel(Element obj, Level level, double levelOffset)
        {
            if (obj == null)
            {
                return false;
            }
            try
            {
                Autodesk.Revit.DB.Parameter param = null;
                if (obj is Wall)
                {
                    param = obj.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                }
                else if (obj is Floor)
                {
                    param = obj.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
                }
                else if (obj is RoofBase)
                {
                    param = obj.get_Parameter(BuiltInParameter.ROOF_LEVEL_OFFSET_PARAM);
                }
                if (param != null)
                {
                    param.Set(levelOffset);
                }
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rounds a height to a multiple of a 2900 storey and returns that level, with the
        /// remainder in `offset`. Adding 800 before rounding lets heights up to 650 below a storey
        /// boundary snap up to it.
        /// </summary>
        private Level GeefLevel(double hoogte, out double offset)
        {
            bool BGGleidenHoogte = true;
            offset = 0;
            double bouwLaag = 2900;
            // For 5000: (5000+800)/2900 = 2 gives a storey at 5800 and an offset of -800. For
            // 2000: 0.97 rounds to 1, so 2900 and -900. For -3000: the sign gives -1, so -2900 and
            // -100. A height of 0 gives storey 0.
            double counter = (double)Math.Round((Math.Abs(hoogte) + 800.0) / bouwLaag) * Math.Sign(hoogte);
            
            if (hoogte < 0)
            {
                offset = -400;

            }
            double feet = Utils.MToF(hoogte);
            // The offset is recomputed from the rounded storey value, independent of the earlier
            // assignment.
            offset = hoogte  - counter * bouwLaag;
            double bouwlaagHoogte = Utils.MToF(counter * bouwLaag);

            FilteredElementCollector collector = new FilteredElementCollector(mProjDoc);
            collector = collector.OfClass(typeof(Level));

            Level level=null;
            if (collector.Count() > 0)
            {
                // With the flag set true, levels are matched on the rounded storey height; the
                // other branch would match the exact height.
                if (BGGleidenHoogte)
                {
                    // Elevations are compared for exact equality with the converted value, so a
                    // level that differs only by rounding is not reused.
                    level = collector.FirstOrDefault(l => ((l as Level).Elevation == bouwlaagHoogte)) as Level;
                }
                else
                {
                    level = collector.FirstOrDefault(l => ((l as Level).Elevation == feet)) as Level;
                }
            }
            if (level == null)
            {
                if (BGGleidenHoogte)
                {
                    // A new level gets the storey value as its name, for example "5800".
                    level = Level.Create(mProjDoc, bouwlaagHoogte);
                    level.Name = (counter * bouwLaag).ToString();
                }
                else
                {
                    level = Level.Create(mProjDoc, feet);
                    level.Name = hoogte.ToString();
                }
            }

            return level;
        }

        /// <summary>
        /// Finds or creates a wall type named after the NLSFB code, material and thickness. When no
        /// material is found, the project's "Default" material is used.
        /// </summary>
        private WallType GeefWalltype(int nlsfb, string materiaalId, double muurdikte, Guid StijlDefObjectId,
                            DhGeAfbeeldStempel3D AfbeeldStempel)
        {

            Category matToCreate = DHGToRevit.GeefMateriaal(mProjDoc, new Guid(materiaalId), mGeom, "Walls", false, nlsfb, false, null, StijlDefObjectId, AfbeeldStempel);

            Autodesk.Revit.DB.Material mat = null;
            if (matToCreate != null)
            {
                mat = matToCreate.Material;
            }
            else
            {
                mat = Utils.GetElemByName(Utils.GetElementsOfType(mProjDoc, typeof(Autodesk.Revit.DB.Material)), "Default") as Autodesk.Revit.DB.Material;
            }
            // The first three characters of the material name are dropped unless it is "Default":
            // NLSFB 21, material "ab_steen" and thickness 100 give "21_BCB_steen 100".
            string walltypeNaam = nlsfb.ToString("00") + "_BCB_" + (mat.Name == "Default" ? mat.Name : mat.Name.Substring(3)) + " " + muurdikte;

            // A type with this exact name is returned unchanged.
            Autodesk.Revit.DB.WallType retWallType = Utils.GetFirstWallTypeNamed(mProjDoc, walltypeNaam);

            if (retWallType == null)
            {
                // Create a new basic wall type by duplicating an existing one, assuming any exist at all.
                List<Element> wallTypes =
                    Utils.GetElementsOfType(mProjDoc, typeof(WallType));

                // Search for an existing wall type with the same name.

                Autodesk.Revit.DB.WallType wallTypeNew = (wallTypes.FirstOrDefault(c => c.Name.Equals(walltypeNaam, StringComparison.InvariantCultureIgnoreCase)) as Autodesk.Revit.DB.WallType);

                // Use the first wall type as a basis.

                if (wallTypeNew == null)
                {
                    // Without a same-named type, the first basic wall type becomes the template
                    // for duplication.
                    foreach (Autodesk.Revit.DB.WallType wti in wallTypes)
                    {
                        if (wti.Kind == WallKind.Basic)
                        {
                            wallTypeNew = wti;
                            break;
                        }
                    }
                }
                // The duplicate takes the new name. Its function is set only for NLSFB 22 and 21;
                // other codes keep the function of the type it was copied from.
                retWallType = (wallTypeNew.Duplicate(walltypeNaam) as Autodesk.Revit.DB.WallType);
                Parameter structureParam = retWallType.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FUNCTION_PARAM);
                if (22 == nlsfb)
                {
                    //0 = buitenwand
                    structureParam.Set(0);
                }
                if (21 == nlsfb)
                {
                    //1 = binnenwand
                    structureParam.Set(1);
                }

                // Set the properties
                CompoundStructure structure = retWallType.GetCompoundStructure();

                // The duplicate's compound structure is replaced by one structural layer,
                // `Utils.MToF(muurdikte)` thick, in the chosen material.
                IList<CompoundStructureLayer> newLayers = new List<CompoundStructureLayer>();
                CompoundStructureLayer newLayer = new CompoundStructureLayer(Utils.MToF(muurdikte),
                                                        MaterialFunctionAssignment.Structure, mat.Id);
                newLayers.Add(newLayer);
                structure.SetLayers(newLayers);

                retWallType.SetCompoundStructure(structure);

            }

            return retWallType;
        }


    }

}
