/*
 * Turns Revit geometry into curve chains, and builds, clears, converts, saves and reloads family
 * documents for the BCB conversion. The two leesPolyline overloads filter geometry by the name of
 * its graphics style and make curve arrays from it. Templates are resolved by
 * SjabloonNaamGecontroleerd and opened by NieuwFamilyDocument. Genereer3DGegevens edits an
 * instance's family, empties it through Maak3DVormLeeg, converts it through IModelleer, draws
 * symbolic detail and loads it back. All of this shares Bericht, stat, FileName and
 * ProjectDocument with the rest of the partial class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using ZenneZo;
using DhRevitDBBCommon.Materialen;
using SolbeDex;
using Line = Autodesk.Revit.DB.Line;
using Transaction = Autodesk.Revit.DB.Transaction;
using Utils = DhRevitCommon.Utils;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Collects every Curve, and every PolyLine split into segments, whose style name fits the
        /// phase. It then chains them by endpoints within 0.04 into one CurveArray. The result
        /// holds one array, or none when no geometry matched.
        /// </summary>
        public CurveArrArray leesPolyline(Document doc, GeometryElement ge, int fase)
        {
            var curveLeave = new CurveArray();
            var OutterList = new List<Curve>();
            var CurceArrArrayToBeRetrurned = new CurveArrArray();

            OutterList.Clear();
            curveLeave.Clear();
            // Clamps the phase: a negative value becomes 1, and anything above 4 becomes 4, so
            // fase 7 is checked as 4. Zero passes unchanged.
            if (fase < 0) fase = 1;
            if (fase > 4) fase = 4;
            // After the clamp fase is a single digit, so its first character is the digit itself.
            var c = fase.ToString()[0];

            foreach (var item in ge)
            {
                var fa = doc.GetElement(item.GraphicsStyleId) as GraphicsStyle;
                if (fa != null)
                {
                    var g = (fa as GraphicsStyle).Name.ToUpper();
                    // For fase 2 the upper-cased name must be longer than 11 characters, with 'L'
                    // at index 3 and '2' at index 11. The length test keeps index 9 + fase inside
                    // the string.
                    if (g.Length > 9 + fase && g[3] == 'L' && g[9 + fase] == c)
                    {
                        if (item is Curve)
                            OutterList.Add(item as Curve);
                        else if (item is PolyLine)
                        {
                            var XYZ_PtArray = (item as PolyLine).GetCoordinates();
                            var prevPoint = XYZ_PtArray[0];
                            XYZ point = null;

                            // A point closer than GeoConv.minLengte to the last kept point is
                            // skipped without moving prevPoint. Runs of near-duplicate points
                            // therefore collapse into one segment that starts at the last kept
                            // point.
                            for (var k = 1; k < XYZ_PtArray.Count; k++)
                            {
                                point = XYZ_PtArray[k];
                                if (prevPoint.DistanceTo(point) <= GeoConv.minLengte)
                                    continue;
                                var curveTemp = RevitVersieOndersteuning.createLineBound(doc, prevPoint, point);
                                OutterList.Add(curveTemp);
                                prevPoint = point;
                            }
                        }
                    }
                }
            }

            // The count is taken before curves are removed. So there are at most listTeller - 1
            // passes, and each pass places or drops at most one curve.
            var listTeller = OutterList.Count;
            if (listTeller > 0)
            {
                var startCurve = OutterList[0];
                // xEnd1 and xEnd2 are the chain's current open ends. xEnd1Begin and xEnd2Begin
                // hold the end point that each side had before it was last extended.
                var xEnd1 = RevitVersieOndersteuning.getEndpoint(startCurve, RevitVersieOndersteuning.Eindpunt.Begin);
                var xEnd2 = RevitVersieOndersteuning.getEndpoint(startCurve, RevitVersieOndersteuning.Eindpunt.Einde);
                var xEnd1Begin = xEnd1;
                var xEnd2Begin = xEnd2;
                OutterList.RemoveAt(0);
                curveLeave.Append(startCurve);
                for (var i = 1; i < listTeller; i++)
                {
                    for (var j = 0; j < OutterList.Count; j++)
                    {
                        var curveTemp = OutterList[j];
                        var testBegin = RevitVersieOndersteuning.getEndpoint(curveTemp, RevitVersieOndersteuning.Eindpunt.Begin);
                        var testEnd = RevitVersieOndersteuning.getEndpoint(curveTemp, RevitVersieOndersteuning.Eindpunt.Einde);
                        // A curve whose two ends coincide within 0.04 is dropped unplaced, and
                        // that pass ends there.
                        if (testBegin.IsAlmostEqualTo(testEnd, 0.04))
                        {
                            OutterList.RemoveAt(j);
                            break;
                        }

                        // Case one: the candidate's begin meets the chain end, so it is appended
                        // and its end becomes the new end. A candidate whose far end lands on the
                        // end point held before the last extension is rejected.
                        if (xEnd2.IsAlmostEqualTo(testBegin, 0.04) && !xEnd1Begin.IsAlmostEqualTo(testEnd, 0.04))
                        {
                            curveLeave.Append(curveTemp);
                            OutterList.RemoveAt(j);
                            xEnd1Begin = xEnd2;
                            xEnd2 = testEnd;
                            break;
                        }

                        // Case two: the candidate's end meets the chain end. The curve is appended
                        // in its own direction, and only the tracked end moves to its begin.
                        if (xEnd2.IsAlmostEqualTo(testEnd, 0.04) && !xEnd1Begin.IsAlmostEqualTo(testBegin, 0.04))
                        {
                            curveLeave.Append(curveTemp);
                            OutterList.RemoveAt(j);
                            xEnd1Begin = xEnd2;
                            xEnd2 = testBegin;
                            break;
                        }

                        // Cases three and four do the same at the start side. Insert at index 0
                        // keeps the array ordered from xEnd1 to xEnd2.
                        if (xEnd1.IsAlmostEqualTo(testBegin, 0.04) && !xEnd2Begin.IsAlmostEqualTo(testEnd, 0.04))
                        {
                            curveLeave.Insert(curveTemp, 0);
                            OutterList.RemoveAt(j);
                            xEnd2Begin = xEnd1;
                            xEnd1 = testEnd;
                            break;
                        }

                        if (xEnd1.IsAlmostEqualTo(testEnd, 0.04) && !xEnd2Begin.IsAlmostEqualTo(testBegin, 0.04))
                        {
                            curveLeave.Insert(curveTemp, 0);
                            OutterList.RemoveAt(j);
                            xEnd2Begin = xEnd1;
                            xEnd1 = testBegin;
                            break;
                        }
                    }

                    // Both open ends meeting within 0.04 means the loop is closed, so the
                    // remaining passes are skipped.
                    if (xEnd1.IsAlmostEqualTo(xEnd2, 0.04))
                        break;
                }

                // This closure test uses the overload without an explicit tolerance. If it fails,
                // a message is shown, but the chain is still returned; curves never matched stay
                // in OutterList and are dropped.
                if (!xEnd1.IsAlmostEqualTo(xEnd2)) TaakDialoogTonen("Info", "Polylijn is niet gesloten", "");
                CurceArrArrayToBeRetrurned.Append(curveLeave);
                return CurceArrArrayToBeRetrurned;
            }

            return CurceArrArrayToBeRetrurned;
        }

        /// <summary>
        /// Takes the first PolyLine whose style name has 'L' at index 3 and '3' at index 12. It
        /// shifts each point by mov and returns it as one closed CurveArray, ignoring all later
        /// polylines.
        /// </summary>
        public CurveArrArray leesPolyline(Document doc, GeometryElement ge, XYZ mov)
        {
            var curveLeave = new CurveArray();
            var curveArrayNested = new CurveArrArray();
            var OutterList = new List<XYZ>();
            XYZ prevPt = null;
            XYZ pt = null;
            var teller = 0;
            foreach (var item in ge)
            {
                if (item is PolyLine)
                {
                    var Dpline = item as PolyLine;
                    var fa = doc.GetElement(item.GraphicsStyleId) as GraphicsStyle;
                    if (fa != null)
                    {
                        var g = fa.Name.ToUpper();
                        if (g[3] == 'L' && g[12] == '3')
                        {
                            OutterList.Clear();
                            curveLeave.Clear();
                            OutterList = Dpline.GetCoordinates() as List<XYZ>;

                            // Starting from the last point makes the first segment join the last
                            // point to the first, which closes the loop. If the two already
                            // coincide, that segment is within minLengte and is skipped.
                            prevPt = OutterList.Last() + mov;
                            for (var j = 0; j < OutterList.Count; j++)
                            {
                                pt = OutterList[j] + mov;
                                if (prevPt.DistanceTo(pt) <= GeoConv.minLengte)
                                    continue;

                                var curveTemp = RevitVersieOndersteuning.createLineBound(doc, prevPt, pt);
                                curveLeave.Append(curveTemp);
                                prevPt = pt;
                            }

                            curveArrayNested.Append(curveLeave);
                            teller++;
                            // The return sits inside the loop, so only the first match is used.
                            return curveArrayNested;
                        }
                    }
                }
            }

            return curveArrayNested;
        }


        /**
         * Gebruik de default template, tenzij een andere template is opgegeven.
         */
        public Document GetTemplateEnLaadDocument(string overruledTemplateNaam = "")
        {
            var templateHint = FamilySjabloonNaam;
            if (!string.IsNullOrEmpty(overruledTemplateNaam))
                templateHint = overruledTemplateNaam;

            // The test is a case-insensitive Contains, so "Generic Model" becomes "Generic
            // Model.rft" and a name already holding ".rft" anywhere is left as is.
            if (!templateHint.ToLower().Contains(".rft"))
                templateHint += ".rft";

            return NieuwFamilyDocument(templateHint);
        }

        /**
         * Teken general model en detaillijnen in het voor het detail getraceerde document. 
         */
        public BoundingBoxXYZ TekenDetailElementen(Document doc, XYZ mov, double rot, double scale)
        {
            // Takes the first View of any kind that the collector finds. TekenDetailModel draws
            // into it, and its bounding box is passed through.
            var v1 = new FilteredElementCollector(doc).OfClass(typeof(View)).FirstElement() as View;
            var newbox = TekenDetailModel(doc, v1, mov, rot, scale);
            return newbox;
        }

        /// <summary>
        /// Passed on to IModelleer.MateriaalByCategory before each 3D conversion in
        /// Genereer3DGegevens.
        /// </summary>
        public bool MateriaalByCategory
        {
            get => m_MateriaalByCategory;
            set => m_MateriaalByCategory = value;
        }

        /**
         * Maakt een family document leeg, dat wil zeggen: verwijdert 3D-vormen en lijnen zoals bijvoorbeeld
         * resulterend uit een eerdere conversie.
         */
        private Document Maak3DVormLeeg(Document famDocument)
        {
            // Gives null for a null, invalid or non-family document, and otherwise returns the
            // same document.
            if (famDocument == null || !famDocument.IsValidObject || !famDocument.IsFamilyDocument)
                return null;

            var t = new Transaction(famDocument);
            // The status of each transaction step is kept in the shared stat field.
            stat = t.Start("BCB: Maak 3D vorm leeg");
            var harde = false;
            var del = Utils.GetElementsOfType(famDocument, typeof(CurveElement));
            ICollection<ElementId> deleteset = default;
            // Generic forms are deleted first, then the curve elements collected above. harde
            // becomes true once any delete reports deleted ids.
            foreach (var ge in Utils.GetElementsOfType(famDocument, typeof(GenericForm)))
            {
                RevitVersieOndersteuning.delete(famDocument, ge, out deleteset);
                if (deleteset.Count > 0)
                    harde = true;
            }

            foreach (var c in del)
            {
                RevitVersieOndersteuning.delete(famDocument, c, out deleteset);
                if (deleteset.Count > 0)
                    harde = true;
            }

            // The failure preprocessor is attached and the transaction committed only when
            // something was deleted. Otherwise it is rolled back, leaving the document untouched.
            if (harde)
            {
                var failOpt = t.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                stat = t.Commit(failOpt);
            }
            else
            {
                stat = t.RollBack();
            }

            return famDocument;
        }

        /// <summary>
        /// famInstantie's family is opened for editing from famDoc and emptied. It is then filled
        /// by the 3D conversion and loaded back into famDoc. The edited family document is returned
        /// even when the conversion fails. Null comes back for a null instance or a family that
        /// cannot be edited.
        /// </summary>
        public Document Genereer3DGegevens(FamilyInstance famInstantie, Document famDoc, object Geom, XYZ verplaatsing = null,
            int SnedeIndexVoorSymbolic = -1)
        {
            Document prjDoc = null;
            if (famInstantie == null)
                return prjDoc;

            if (!famInstantie.Symbol.Family.IsEditable)
                return prjDoc;

            using (new PerfTimer("windowDoc.EditFamily"))
            {
                prjDoc = famDoc.EditFamily(famInstantie.Symbol.Family);
                Maak3DVormLeeg(prjDoc);
            }

            if (prjDoc != null)
            {
                var success = false;
                IModelleer.new3Dengine = true;
                IModelleer.Verplaatsing = verplaatsing;
                Category cat = null;
                var catId = famInstantie.Category.Id;

                if (catId.Equals(new ElementId(BuiltInCategory.OST_Windows)) || catId.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                {
                    // Looks for the hole-definition placement in the 3D model. Its "Hoogte
                    // Horizontale Snede" text, in millimetres, replaces the default of 400.
                    var gatDef = Bericht.Inhoud.Container.Model3D.OfType<DhGe2DVlakvormigePlaatsing>().FirstOrDefault(
                        c => c.Code == DhGeCadCode.GatDefinitieCode);

                    if (gatDef != null)
                    {
                        var horizontaleSnedeHoogteInMm = 400.0;
                        var value = gatDef.GeefTekstWaarde("Hoogte Horizontale Snede");
                        if (!string.IsNullOrWhiteSpace(value))
                            horizontaleSnedeHoogteInMm = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, value);

                        // Only a plan view named exactly "Ref. Level" is adjusted. Without one the
                        // view range stays as it is.
                        var level1 = new FilteredElementCollector(prjDoc).OfClass(typeof(ViewPlan))
                            .FirstOrDefault(c => c.Name == "Ref. Level");

                        if (level1 is ViewPlan)
                        {
                            var v = level1 as ViewPlan;

                            var pvr = v.GetViewRange();
                            var ct = new Transaction(prjDoc, "BCB: Viewrange bijstellen");
                            ct.Start();
                            // Only the cut plane of the "Ref. Level" plan is moved. The plan
                            // then cuts windows and doors at the configured height.
                            pvr.SetOffset(PlanViewPlane.CutPlane, Utils.MToF(horizontaleSnedeHoogteInMm));
                            v.SetViewRange(pvr);
                            ct.Commit();
                        }
                    }
                }

                var materiaalNaam = string.Empty;
                var OwnerFamilyCategory = famDoc.OwnerFamily.FamilyCategory;
                if (OwnerFamilyCategory != null)
                    materiaalNaam = OwnerFamilyCategory.Name;

                // These IModelleer settings are set on each call, before the conversion call
                // below.
                IModelleer.OwnerCategory = OwnerFamilyCategory;
                IModelleer.MateriaalByCategory = MateriaalByCategory;
                IModelleer.ProjectDocument = ProjectDocument;

                // cat is still null when it is passed here.
                if (IModelleer.converteer3DNaarDocument(prjDoc, BCBGrondstoffenEigenschappen, Bericht.PlaatsingsLaag,
                        Bericht.CoarseSchaal, Bericht.MediumSchaal, Bericht.FineSchaal,
                        Bericht.Is2DConversieGewenst, Bericht.VulMateriaalOverride,
                        cat, ConversieFunctie, Geom, Bericht.Forceer))
                {
                    var visib = 57406;

                    // The numeric visibility value is applied to the instance's family elements in
                    // famDoc.
                    Utils.FamilyElementVisibility(famDoc, famInstantie, visib);
                    /**
                     * use the ModelIndex property to make detail and then restore
                     */
                    var model3DIndex = Bericht.ModelIndex;
                    // -1 keeps the current Bericht.ModelIndex. Any other value takes its place
                    // while the symbolic detail is drawn.
                    if (SnedeIndexVoorSymbolic != -1)
                        Bericht.ModelIndex = SnedeIndexVoorSymbolic;

                    // A negative model index skips drawing the rotation symbol. mov null and rot 0
                    // draw it without offset or turn.
                    if (Bericht.ModelIndex >= 0)
                    {
                        double rot = 0;
                        XYZ mov = null;
                        /**
                         * Teken gewoon net als DLL een kleine verticale lijn om een draairichting te kunnen zien
                         */
                        var ct1 = new Transaction(prjDoc, "BCB: Draairichting plaatsen");
                        ct1.Start();
                        tekenSymbolicDetail(prjDoc, Bericht.ModelIndex, Bericht.Inhoud.Container, mov, rot, true, false);
                        var failOpt = ct1.GetFailureHandlingOptions();
                        failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                        ct1.Commit(failOpt);
                    }

                    // Restores the saved index. With ModelIndex 2 and SnedeIndexVoorSymbolic 5,
                    // the detail is drawn with 5 and the index goes back to 2. If both are equal,
                    // nothing was changed.
                    if (model3DIndex != SnedeIndexVoorSymbolic)
                        Bericht.ModelIndex = model3DIndex;

                    /**
                     *   Na detaillijn draaien grond 90 graden verdraaid i.v.m. richting draaisymbool
                     */
                    if (doelCategory == DhBCBclassNaarRevit.DhRevitObjectTypering.Grond)
                    {
                        // Every GenericForm in the family is turned by π/2 about the Z axis
                        // through the origin.
                        var ct = new Transaction(prjDoc, "BCB: Roteren");
                        ct.Start();

                        var myAxisZ = RevitVersieOndersteuning.createLineBound(prjDoc, XYZ.Zero, XYZ.BasisZ);
                        var deleteset = new FilteredElementCollector(prjDoc).WherePasses(new ElementClassFilter(typeof(GenericForm)))
                            .ToElementIds();
                        ElementTransformUtils.RotateElements(prjDoc, deleteset, myAxisZ, Math.PI / 2);
                        ct.Commit();
                    }

                    success = true;
                    // Loads the changed family back into famDoc with the converter's load options.
                    prjDoc.LoadFamily(famDoc, converteerLoadOptions());
                }

                return prjDoc;
            }

            return prjDoc;
        }

        /// <summary>
        /// Draws a filled region from profiel in view v1 and gives it line style gs. When a type
        /// named "KozijnMasker" exists, that type is used. Otherwise a copy of the first
        /// FilledRegionType is made under that name, and the region is drawn with the first type.
        /// Exceptions from the creation are swallowed, so the result can be null.
        /// </summary>
        public FilledRegion tekenKozijnMasker(Document doc, View v1, ElementId gs, CurveLoop profiel)
        {
            const string profielNaam = "KozijnMasker";
            var app = doc.Application.Create;
            FilledRegionType lst = null;
            FilledRegion t = null;
            var lst1 = Utils.GetElementsOfType(doc, typeof(FilledRegionType));
            var lst2 = Utils.GetElemByName(lst1, profielNaam);
            if (lst2 != null)
                lst = lst2 as FilledRegionType;
            else
            {
                lst = lst1[0] as FilledRegionType;
                lst.Duplicate(profielNaam);
            }

            try
            {
                var loops = new List<CurveLoop>
                {
                    profiel
                };

                t = FilledRegion.Create(doc, lst.Id, v1.Id, loops);

                t.SetLineStyleId(gs);
            }
            catch (Exception e)
            {
                e.ToString();
            }

            return t;
        }

        /// <summary>
        /// Builds an axis-aligned rectangle from two diagonal corners and hands it to the loop
        /// overload. For p1 (0,0,0) and p2 (2,1,0) the corners are (0,0), (2,0), (2,1) and (0,1).
        /// The two derived corners get Z 0. If any edge fails to build, null is returned without
        /// drawing.
        /// </summary>
        public FilledRegion tekenKozijnMasker(Document doc, View v1, ElementId gs, XYZ p1, XYZ p2)
        {
            var vec = p2 - p1;
            var app = doc.Application.Create;
            FilledRegion t = null;
            var pt1 = p1;
            var pt2 = new XYZ(p2.X, p1.Y, 0);
            var pt3 = p2;
            var pt4 = new XYZ(p1.X, p2.Y, 0);
            var profielLus = new CurveLoop();
            try
            {
                profielLus.Append(RevitVersieOndersteuning.createLineBound(doc, pt1, pt2));
                profielLus.Append(RevitVersieOndersteuning.createLineBound(doc, pt2, pt3));
                profielLus.Append(RevitVersieOndersteuning.createLineBound(doc, pt3, pt4));
                profielLus.Append(RevitVersieOndersteuning.createLineBound(doc, pt4, pt1));
            }
            catch (Exception e)
            {
                e.ToString();
                return t;
            }

            return tekenKozijnMasker(doc, v1, gs, profielLus);
        }

        /// <summary>
        /// Opens the named profile family for editing and removes all its curve elements. It adds
        /// cl as detail curves in its first plan view, loads it back into doc and closes it
        /// unsaved. False means only that no profile with that name was found.
        /// </summary>
        public bool tekenProfiel(Document doc, string ProfielNaam, CurveArray cl)
        {
            var lst = Utils.GetProfile(doc, ProfielNaam);
            if (lst == null)
                return false;

            var doc2 = doc.EditFamily(lst.Family);
            var ct = new Transaction(doc2);
            stat = ct.Start("BCB: Maak profiel");
            /**
             * Verwijder de bestaande detaillijnen
             */
            foreach (var ge in Utils.GetElementsOfType(doc2, typeof(CurveElement)))
            {
                ICollection<ElementId> setOfIDs = null;
                RevitVersieOndersteuning.delete(doc2, ge, out setOfIDs);
            }

            var view1 = new FilteredElementCollector(doc2).OfClass(typeof(ViewPlan)).FirstElement() as View;
            var ar = new CurveArray();
            // Copies the curves into a new array so the caller's array is not passed on.
            foreach (Curve cur in cl)
                ar.Append(cur);

            doc2.FamilyCreate.NewDetailCurveArray(view1, ar);
            stat = ct.Commit();
            doc2.LoadFamily(doc, new Utils.myLoadOptions());
            doc2.Close(false);
            return true;
        }

        /// <summary>
        /// Renames a bitmap and its "_height" companion to nieuweNaam. For example, steen.png
        /// becomes baksteen.png and steen_height.png becomes baksteen_height.png. An empty name or
        /// missing file returns bmpNaam unchanged.
        /// </summary>
        private string HernoemBitmapInProjectFolder(string bmpNaam, string nieuweNaam)
        {
            if (string.IsNullOrEmpty(bmpNaam)) return bmpNaam;
            if (string.IsNullOrEmpty(nieuweNaam)) return bmpNaam;
            if (!File.Exists(bmpNaam)) return bmpNaam;
            var originalImagePath = bmpNaam;
            var originalBumpImagePath = Path.Combine(Path.GetDirectoryName(bmpNaam),
                Path.GetFileNameWithoutExtension(bmpNaam) + "_height" + Path.GetExtension(bmpNaam));
            var OudeNaam = Path.GetFileNameWithoutExtension(bmpNaam);
            var newImagePath = originalImagePath.Replace(OudeNaam, nieuweNaam);
            var newBumpImagePath = originalBumpImagePath.Replace(OudeNaam, nieuweNaam);
            try
            {
                // On IOException the new path is returned and the height map is not touched.
                File.Move(originalImagePath, newImagePath);
            }
            catch (IOException)
            {
                return newImagePath;
                //already exist
            }

            try
            {
                // Any failure moving the height map, including a missing one, is ignored.
                File.Move(originalBumpImagePath, newBumpImagePath);
            }
            catch (Exception)
            {
            }

            return newImagePath;
        }

        /// <summary>
        /// True only when both arrays have the same length and the same bit at each position.
        /// </summary>
        public static bool layerCompare(BitArray col1, BitArray col2)
        {
            if (col1.Count != col2.Count)
                return false;

            for (var i = 0; i < col1.Length; i++)
                if (col1[i] != col2[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Order is ignored: it checks equal counts and that each item of col1 is in col2. So
        /// {"A","A"} against {"A","B"} also gives true.
        /// </summary>
        public static bool layerCompare(StringCollection col1, StringCollection col2)
        {
            if (col1.Count != col2.Count)
                return false;

            foreach (var item in col1)
                if (!col2.Contains(item))
                    return false;

            return true;
        }

        /**
         * Neem als template de Revit template naam uit argument templateHint.
         */
        private Document NieuwFamilyDocument(DhBCBclassNaarRevit templateHint)
        {
            return NieuwFamilyDocument(templateHint.revitTemplateNaam);
        }

        /// <summary>
        /// If the template file does not exist then it will return string.Empty
        /// </summary>
        public static string SjabloonNaamGecontroleerd(Document ProjectDocument, string naam)
        {
            var templatePath = ProjectDocument.Application.FamilyTemplatePath;
            var templateFile = Path.Combine(DhConfiguratie.GeefDigiHuisPad() + @"\Revit\" + ProjectDocument.Application.VersionNumber + @"\Family Templates\",
                naam);
            if (!templateFile.ToLower().EndsWith(".rft"))
                templateFile += ".rft";
            if (!File.Exists(templateFile))
                templateFile = string.Empty;
            return templateFile;
        }

        /**
         * Neem als template het bestand dat het argument aangeeft, in de map met family templates
         * uit de configuratie
         */
        private Document NieuwFamilyDocument(string templateHint)
        {
            var templateFile = SjabloonNaamGecontroleerd(ProjectDocument, templateHint);

            if (string.IsNullOrEmpty(templateFile) || !File.Exists(templateFile))
            {
                GeefTemplateNietGevondenMelding(templateFile);
                return null;
            }

            Document doc = null;
            try
            {
                doc = ProjectDocument.Application.NewFamilyDocument(templateFile);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                TaakDialoogTonen("Fout", "Sjabloon " + templateFile + " kan niet geladen worden!" +
                                 "\nBestand is wel gevonden. Naamgeving fout?", "");
                return null;
            }
            catch (Exception e)
            {
                GeefExceptionDialoog(e);
                return null;
            }

            return doc;
        }

        /// <summary>
        /// Saves the family document, always closes it unsaved afterwards, and in normal mode loads
        /// and returns the family symbol. Save errors are only traced, and headless requests return
        /// null.
        /// </summary>
        public FamilySymbol SaveFamilyEnLaadFamilyInstance(Document DoelFamilyDocument, bool ToonMeldingBijFalen = true)
        {
            FamilySymbol lst = null;
            try
            {
                if (IsHeadlessVerzoek)
                {
                    // Headless: for FileName C:\out\raam.rfa the file is saved as
                    // C:\out\<HeadlessGuid>.rfa. A <HeadlessGuid>.txt beside it records the
                    // original path; the extension includes its dot.
                    Utils.SaveAs(DoelFamilyDocument, FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid +
                                                     FileName.Substring(FileName.LastIndexOf(".")));

                    File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt",
                        FileName);
                }
                else
                {
                    Utils.SaveAs(DoelFamilyDocument, FileName);
                    // Only a normal save records the saved path in mOpgeslagenFamilyPad.
                    mOpgeslagenFamilyPad = FileName;
                }
            }
            catch (Exception e)
            {
                var error = e.ToString();
                Trace.Write(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " SaveFamilyEnLaadFamilyInstance: " + error);
            }
            finally
            {
                if (DoelFamilyDocument != null && DoelFamilyDocument.IsValidObject)
                {
                    DoelFamilyDocument.Close(false);
                }
            }

            if (!IsHeadlessVerzoek)
            {
                var lst1 = LaadFamilyInstance(ToonMeldingBijFalen, "", "");
                if (lst1 != null)
                    lst = lst1;
            }

            return lst;
        }
    }
}
