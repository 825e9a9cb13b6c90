/*
 * Converts imported geometry and message data into Revit family content. leesPolyline gathers
 * curves from a geometry element, filtered by graphics style name, and chains them into one loop.
 * Genereer3DGegevens opens a placed instance's family for editing, empties it through
 * Maak3DVormLeeg, lets IModelleer rebuild the 3D model, adds symbolic detail and loads the family
 * back. Template lookup runs from GetTemplateEnLaadDocument through NieuwFamilyDocument to
 * SjabloonNaamGecontroleerd, which returns an empty string when the .rft file is missing. Other
 * helpers draw masking filled regions, rewrite profile families, rename texture files along with
 * their _height companion, compare layer sets, and save the finished family before loading it into
 * the project.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using ZenneZo;
using SolbeDex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;


namespace RevitDBBImport
{
    public partial class converteer
    {

        #region opslag eigenschappen (properties)

        /// <summary>
        /// Passed on to IModelleer.MateriaalByCategory in Genereer3DGegevens before the 3D
        /// conversion runs.
        /// </summary>
        public bool MateriaalByCategory { get { return m_MateriaalByCategory; } set { m_MateriaalByCategory = value; } }

        #endregion

        #region private hulpmethoden

        #region grafiek import (curve)

        /// <summary>
        /// Returns a CurveArrArray holding one chained CurveArray, or an empty CurveArrArray when
        /// no geometry object has a matching graphics style. fase picks the character compared in
        /// the style name and is clamped: below 0 becomes 1 and above 4 becomes 4, so 0 through 4
        /// pass unchanged.
        /// </summary>
        public CurveArrArray leesPolyline(Document doc, GeometryElement ge, int fase)
        {
            CurveArray cl = new CurveArray();
            List<Curve> cl1 = new List<Curve>();
            CurveArrArray cArrArray = new CurveArrArray();
            
            cl1.Clear();
            cl.Clear();

            if (fase<0)
            {
                fase = 1;
            }            
            if (fase>4)
            {
                fase = 4;
            }

            // Example: fase 2 gives faseChar '2', so a style name qualifies when it is longer than
            // 11 characters, has 'L' at index 3 and has '2' at index 11.
            char faseChar = fase.ToString()[0];

            foreach (GeometryObject obj in ge)
            {
                GraphicsStyle gs = doc.GetElement(obj.GraphicsStyleId) as GraphicsStyle;
                if (gs != null)
                {
                    string gsName = gs.Name.ToUpper();
                    // Upper-casing first makes the 'L' test case-insensitive, and the length check
                    // keeps index 9 + fase inside the string.
                    if (gsName.Length > 9 + fase && gsName[3] == 'L' && gsName[9 + fase] == faseChar)
                    {
                        // Curves are kept as they are; a PolyLine is split into bound lines
                        // between successive points.
                        if (obj is Curve)
                        {
                            cl1.Add(obj as Curve);
                        }
                        else if (obj is PolyLine)
                        {
                            IList<XYZ> cList = (obj as PolyLine).GetCoordinates();
                            XYZ c1 = cList[0];
                            XYZ c2 = null;
                            for (int index = 1; index < cList.Count; index++)
                            {
                                c2 = cList[index];
                                // A point closer than GeoConv.minLengte to the last accepted point
                                // is skipped and c1 is not advanced, so the next line starts from
                                // that last accepted point. No line is added from the final point
                                // back to the first.
                                if (c1.DistanceTo(c2) > GeoConv.minLengte)
                                    {
                                    Line l1 = RevitVersieOndersteuning.createLineBound(doc, c1, c2);
                                    cl1.Add(l1);
                                    c1 = c2;
                                }
                            }
                        }
                    }
                }
            }
            // The first curve seeds the chain, and startPoint and endPoint track its two open
            // ends. Each outer pass attaches at most one remaining curve, either at the end
            // (Append) or at the front (Insert at 0), or it drops one degenerate curve. The count
            // - 1 passes therefore suffice only when every curve connects. Curves that never touch
            // an open end within 0.04 are left out of the result.
            int aantalRetournrs = cl1.Count;
            if (aantalRetournrs > 0)
            {
                Curve cv = cl1[0];
                XYZ startPoint = RevitVersieOndersteuning.getEndpoint(cv, RevitVersieOndersteuning.Eindpunt.Begin);
                XYZ endPoint = RevitVersieOndersteuning.getEndpoint(cv, RevitVersieOndersteuning.Eindpunt.Eind);
                XYZ vorigeStartPoint = startPoint;
                XYZ vorigeEndPoint = endPoint;
                cl1.RemoveAt(0);
                cl.Append(cv);
                for (int index = 1; index < aantalRetournrs; index++)
                {
                    for (int i = 0; i < cl1.Count; i++)
                    {
                        Curve c = cl1[i];
                        XYZ p1 = RevitVersieOndersteuning.getEndpoint(c, RevitVersieOndersteuning.Eindpunt.Begin);
                        XYZ p2 = RevitVersieOndersteuning.getEndpoint(c, RevitVersieOndersteuning.Eindpunt.Eind);
                        // A curve whose two ends lie within 0.04 of each other is discarded. This
                        // uses up the pass without extending the chain.
                        if (p1.IsAlmostEqualTo(p2, 0.04))
                        {
                            cl1.RemoveAt(i);
                            break;
                        }
                        // The vorigeStartPoint test rejects a curve whose far end returns to the
                        // point the chain just left. Example: after A (0,0)-(1,0) and B
                        // (1,0)-(1,1), endPoint is (1,1) and vorigeStartPoint is (1,0). C
                        // (0,0)-(1,1) then matches through p2, is appended, and endPoint becomes
                        // (0,0).
                        if (endPoint.IsAlmostEqualTo(p1, 0.04) && !vorigeStartPoint.IsAlmostEqualTo(p2, 0.04))
                        {
                            cl.Append(c);
                            cl1.RemoveAt(i);
                            vorigeStartPoint = endPoint;
                            endPoint = p2;
                            break;
                        }
                        // Same as above, but the curve runs the other way relative to the chain,
                        // so its start point becomes the new open end.
                        if (endPoint.IsAlmostEqualTo(p2, 0.04) && !vorigeStartPoint.IsAlmostEqualTo(p1, 0.04))
                        {
                            cl.Append(c);
                            cl1.RemoveAt(i);
                            vorigeStartPoint = endPoint;
                            endPoint = p1;
                            break;
                        }
                        // Attaching at the front mirrors the end cases: the curve is inserted at
                        // index 0 and its other end becomes the new startPoint.
                        if (startPoint.IsAlmostEqualTo(p1, 0.04) && !vorigeEndPoint.IsAlmostEqualTo(p2, 0.04))
                        {
                            cl.Insert(c, 0);
                            cl1.RemoveAt(i);
                            vorigeEndPoint = startPoint;
                            startPoint = p2;
                            break;
                        }
                        if (startPoint.IsAlmostEqualTo(p2, 0.04) && !vorigeEndPoint.IsAlmostEqualTo(p1, 0.04))
                        {
                            cl.Insert(c, 0);
                            cl1.RemoveAt(i);
                            vorigeEndPoint = startPoint;
                            startPoint = p1;
                            break;
                        }
                    }
                    // Once both open ends meet within 0.04 the chain counts as closed, and no
                    // further curves are taken even if some remain.
                    if (startPoint.IsAlmostEqualTo(endPoint, 0.04))
                    {
                        break;
                    }
                }
                // This test uses the default tolerance of IsAlmostEqualTo. An open chain only
                // triggers the info dialog and is still returned.
                if (!startPoint.IsAlmostEqualTo(endPoint))
                {
                    TaakDialoogTonen("Info", "Polylijn is niet gesloten", "");
                }
                cArrArray.Append(cl);
            }
            return cArrArray;
        }

        /// <summary>
        /// Takes only the first PolyLine whose graphics style name has 'L' at index 3 and '3' at
        /// index 12, shifts every point by mov and returns it as one closed loop of lines. Returns
        /// an empty CurveArrArray if no PolyLine matches.
        /// </summary>
        public CurveArrArray leesPolyline(Document doc, GeometryElement ge, XYZ mov)
        {
            CurveArray cl = new CurveArray();
            CurveArrArray cArrArray = new CurveArrArray();
            List<XYZ> cl1 = new List<XYZ>();
            XYZ c1 = null;
            XYZ c2 = null;
            int index = 0;
            foreach (GeometryObject obj in ge)
            {
                if (obj is PolyLine)
                {
                    PolyLine o = obj as PolyLine;
                    GraphicsStyle gs = doc.GetElement(obj.GraphicsStyleId) as GraphicsStyle;
                    if (gs != null)
                    {
                        string gsName = gs.Name.ToUpper();
                        if (gsName[3] == 'L' && gsName[12] == '3')
                        {
                            cl1.Clear();
                            cl.Clear();
                            cl1 = o.GetCoordinates() as List<XYZ>;
                            // Starting from the last point makes the first line run from the last
                            // point to the first, which closes the loop. Example: points a, b, c
                            // give lines c-a, a-b, b-c, as long as each gap exceeds
                            // GeoConv.minLengte.
                            c1 = mov + cl1.Last();
                            for (int i = 0; i < cl1.Count; i++)
                            {
                                c2 = mov + cl1[i];
                                if (c1.DistanceTo(c2) > GeoConv.minLengte)
                                {
                                    Line l1 = RevitVersieOndersteuning.createLineBound(doc, c1, c2);
                                    cl.Append(l1);
                                    c1 = c2;
                                }
                            }
                            cArrArray.Append(cl);
                            index++;
                            
                            return cArrArray;
                        }
                    }
                }
            }
            return cArrArray;
        }
    #endregion

        /// <summary>
        /// Uses FamilySjabloonNaam unless a non-empty override is given, and appends .rft when the
        /// name does not contain it in any letter case. NieuwFamilyDocument then resolves the name
        /// and returns null if the template is not found.
        /// </summary>
        public Document GetTemplateEnLaadDocument(string overruledTemplateNaam = "")
        {
            string sjabloon = FamilySjabloonNaam;
            if (!string.IsNullOrEmpty(overruledTemplateNaam))
            {
                sjabloon = overruledTemplateNaam;
            }
            if (!sjabloon.ToLower().Contains(".rft"))
            {
                sjabloon += ".rft";
            }
            return NieuwFamilyDocument(sjabloon);
        }

        /// <summary>
        /// Draws into the first View the collector returns for doc.
        /// </summary>
        public BoundingBoxXYZ TekenDetailElementen(Document doc, XYZ mov, double rot, double scale)
        {
            View v1 = new FilteredElementCollector(doc).OfClass(typeof(View)).FirstElement() as View;
            return TekenDetailModel(doc, v1, mov, rot, scale);
        }

        /// <summary>
        /// Removes every GenericForm and then every CurveElement from a family document in one
        /// transaction, with the curve elements collected before any form is deleted. The
        /// transaction is committed, with FailurePreproccessor handling failures, only if some
        /// delete reported removed ids; otherwise it is rolled back. Returns null for a null,
        /// invalid or non-family document, and otherwise returns the same document.
        /// </summary>
        private Document Maak3DVormLeeg(Document famDocument)
        {
            if (famDocument == null || !famDocument.IsValidObject || !famDocument.IsFamilyDocument)
            {
                return null;
            }
            Transaction t = new Transaction(famDocument);
            stat = t.Start("BCB: Maak 3D vorm leeg");
            bool deletefound = false;
            List<Element> curveToDel = Utils.GetElementsOfType(famDocument, typeof(CurveElement));
            foreach (GenericForm genericFormElement in Utils.GetElementsOfType(famDocument, typeof(GenericForm)))
            {
                ICollection<ElementId> deleteIds;
                RevitVersieOndersteuning.delete(famDocument, genericFormElement, out deleteIds);
                if (deleteIds.Count > 0)
                {
                    deletefound = true;
                }
            }
            foreach (CurveElement curveElement in curveToDel)
            {
                ICollection<ElementId> deleteIds;
                RevitVersieOndersteuning.delete(famDocument, curveElement, out deleteIds);
                if (deleteIds.Count > 0)
                {
                    deletefound = true;
                }
            }
            if (deletefound)
            {
                FailureHandlingOptions foptions = t.GetFailureHandlingOptions();
                foptions.SetFailuresPreprocessor(new FailurePreproccessor());
                stat = t.Commit(foptions);
            }
            else
            {
                stat = t.RollBack();
            }
            return famDocument;
        }

        /// <summary>
        /// Returns null when the instance is null or its family cannot be edited. Otherwise it
        /// returns the edited family document, whether or not the conversion succeeds. The static
        /// IModelleer settings must be set before converteer3DNaarDocument, which also reads
        /// Bericht. Only on success are symbolic detail drawn, pipes rotated and the family loaded
        /// back into famDoc.
        /// </summary>
        public Document Genereer3DGegevens(FamilyInstance famInstantie, Document famDoc, object Geom, XYZ verplaatsing = null, int SnedeIndexVoorSymbolic = -1)
        {
            Document doc = null;
            if (famInstantie == null)
                return doc;
            if (!famInstantie.Symbol.Family.IsEditable)
                return doc;
            
            using (var pt = new PerfTimer("windowDoc.EditFamily"))
            {
                // EditFamily opens a separate family document, and Maak3DVormLeeg empties it so
                // the conversion starts without old forms or curves.
                doc = famDoc.EditFamily(famInstantie.Symbol.Family);
                Maak3DVormLeeg(doc);
            }

            if (doc != null)
            {
                bool geoRedResult = false;

                IModelleer.new3Dengine = true;
                IModelleer.Verplaatsing = verplaatsing;
                Category doelCat = null;

                ElementId catId = famInstantie.Category.Id;
                // The built-in category ids do not depend on the Revit display language.
                if (catId.Equals(new ElementId(BuiltInCategory.OST_Windows)) || catId.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                {
                    // Only windows and doors whose message model holds a placement with the hole
                    // definition code get their plan cut height adjusted.
                    var gat = Bericht.Inhoud.Container.Model3D.OfType<DhGe2DVlakvormigePlaatsing>().FirstOrDefault(c => c.Code == DhGeCadCode.GatDefinitieCode);
                    if (gat != null)
                    {
                        // Without a "Hoogte Horizontale Snede" value, 400 is used. The value is
                        // converted with Utils.MToF and set as the cut plane offset of the "Ref.
                        // Level" plan.
                        double scale = 400;
                        string sVal = gat.GeefTekstWaarde("Hoogte Horizontale Snede");
                        if (!string.IsNullOrWhiteSpace(sVal))
                        {
                            // Example: a text value of 1200 sets scale to 1200, which Utils.MToF
                            // converts before it becomes the cut plane offset.
                            scale = (double)DhWaarde.WaardeFromString(eItemWaardeType.StringWaarde, sVal);
                        }
                        Autodesk.Revit.DB.Element refLevelPlan = new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).FirstOrDefault(c => c.Name == "Ref. Level");
                        // The offset changes only when the family has a plan view named exactly
                        // Ref. Level. Revit accepts the view range change only inside an open
                        // transaction, hence the separate one.
                        if (refLevelPlan is ViewPlan)
                        {
                            ViewPlan refPlan = refLevelPlan as ViewPlan;
                            PlanViewRange pvr = refPlan.GetViewRange();
                            Transaction tx = new Transaction(doc, "BCB: Viewrange bijstellen");
                            tx.Start();
                            pvr.SetOffset(PlanViewPlane.CutPlane, Utils.MToF(scale));
                            refPlan.SetViewRange(pvr);
                            tx.Commit();
                        }
                    }
                }
                string CatNaamCAD = string.Empty;
                // The category comes from famDoc's owner family, not from the edited family
                // document, and is handed to IModelleer as OwnerCategory.
                Category currentFamCategory = famDoc.OwnerFamily.FamilyCategory;
                if (currentFamCategory != null)
                {
                    CatNaamCAD = currentFamCategory.Name;
                }

                IModelleer.OwnerCategory = currentFamCategory;  // alleen nodig voor niet adaptive 
                IModelleer.MateriaalByCategory = this.MateriaalByCategory;
                IModelleer.ProjectDocument = this.ProjectDocument;

                if (IModelleer.converteer3DNaarDocument(doc,
                                         this.BCBGrondstoffenEigenschappen,
                                         Bericht.PlaatsingsLaag,
                                         Bericht.CoarseSchaal,
                                         Bericht.MediumSchaal,
                                         Bericht.FineSchaal,
                                         Bericht.Is2DConversieGewenst,
                                         Bericht.VulMateriaalOverride,
                                         doelCat,
                                         ConversieFunctie,
                                         Geom,
                                         Bericht.Forceer))

                {
                    int famVizSlab = 57406;
                    // Applies the visibility setting famVizSlab to the instance in famDoc.
                    Utils.FamilyElementVisibility(famDoc, famInstantie, famVizSlab);
                    // When SnedeIndexVoorSymbolic is not -1, it temporarily replaces ModelIndex so
                    // tekenSymbolicDetail draws that section. The previous index is put back
                    // afterwards.
                    int oldnr = this.Bericht.ModelIndex;
                    if (SnedeIndexVoorSymbolic != -1)
                    {
                        this.Bericht.ModelIndex = SnedeIndexVoorSymbolic;
                    }

                    // A negative ModelIndex skips the symbolic detail.
                    if (this.Bericht.ModelIndex >= 0)
                    {
                        // is een sjabloon -> snede vlak mee conventeren :
                        double rot = 0;
                        XYZ mov = null;
                        Transaction t4 = new Transaction(doc, "BCB: Draairichting plaatsen");
                        t4.Start();
                        tekenSymbolicDetail( doc, Bericht.ModelIndex,  Bericht.Inhoud.Container,  mov,  rot,  true,  false);
                        FailureHandlingOptions foptions = t4.GetFailureHandlingOptions();
                        foptions.SetFailuresPreprocessor(new FailurePreproccessor());
                        t4.Commit(foptions);
                     }
                    if (oldnr != SnedeIndexVoorSymbolic)
                    {
                        this.Bericht.ModelIndex = oldnr;
                    }

                    if (doelCategory == ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.Pipe)
                    {
                        // Haak eind1 en eind2 worden omgedraaid. Daarom wordt het model om de verticale as gedraaid
                        Transaction t3 = new Transaction(doc, "BCB: Roteren");
                        t3.Start();
                        Line axis = RevitVersieOndersteuning.createLineBound(doc, XYZ.Zero, XYZ.BasisZ);
                        // Only GenericForm elements are turned, by a quarter turn (PI/2) about the
                        // Z axis through the origin.
                        ICollection<ElementId> elementsToRotate = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(GenericForm))).ToElementIds();
                        ElementTransformUtils.RotateElements(doc, elementsToRotate, axis, Math.PI / 2);
                        t3.Commit();
                    }
                    geoRedResult = true;
                    // Loading happens after every transaction on doc has been committed.
                    doc.LoadFamily(famDoc, converteerLoadOptions());
                }
                return doc;
            }
            return doc;
        }
        /// <summary>
        /// Fills the closed profile in view v1 with the filled region type named KozijnMasker and
        /// gives its outline the line style gs. When no type has that name, this region uses the
        /// first FilledRegionType in doc, and a copy named KozijnMasker is created that later calls
        /// find by name. Any exception from creation is swallowed and null is returned.
        /// </summary>
        public FilledRegion tekenKozijnMasker(Document doc, View v1, ElementId gs, CurveLoop profiel)
        {
            string filledRegionNaam = "KozijnMasker";

            Autodesk.Revit.Creation.Document createDoc = doc.Application.Create;
            FilledRegionType filledRT = null;
            FilledRegion filledR = null;

            List<Element> frTlist = Utils.GetElementsOfType(doc, typeof(FilledRegionType));
            Element frT = Utils.GetElemByName(frTlist, filledRegionNaam);
            if (frT != null)
            {
                filledRT = frT as FilledRegionType;
            }
            else
            {
                filledRT = frTlist[0] as FilledRegionType;
                filledRT.Duplicate(filledRegionNaam);
            }

            try
            {
                IList<CurveLoop> curveLoops = new List<CurveLoop>();
                curveLoops.Add(profiel);
                filledR = FilledRegion.Create(doc, filledRT.Id, v1.Id, curveLoops);
                filledR.SetLineStyleId(gs);
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return filledR;
        }

        /// <summary>
        /// Builds an axis-aligned rectangle with p1 and p2 as opposite corners and hands it to the
        /// profile overload. Example: p1 (0,0,0) and p2 (2,1,0) give corners (0,0), (2,0), (2,1)
        /// and (0,1). The two added corners get Z 0, while p1 and p2 keep their own Z. If a side
        /// cannot be created, the exception is swallowed and null is returned.
        /// </summary>
        public FilledRegion tekenKozijnMasker(Document doc, View v1, ElementId gs, XYZ p1, XYZ p2)
        {
            XYZ pvec = p2 - p1;

            Autodesk.Revit.Creation.Document createDoc = doc.Application.Create;
            FilledRegionType filledRT = null;
            FilledRegion filledR = null;

            XYZ p11 = p1;
            XYZ p12 = new XYZ(p2.X, p1.Y, 0);
            XYZ p22 = p2;
            XYZ p21 = new XYZ(p1.X, p2.Y, 0);

            CurveLoop curveLoop = new CurveLoop();

            try
            {
                curveLoop.Append(RevitVersieOndersteuning.createLineBound(doc, p11, p12));
                curveLoop.Append(RevitVersieOndersteuning.createLineBound(doc, p12, p22));
                curveLoop.Append(RevitVersieOndersteuning.createLineBound(doc, p22, p21));
                curveLoop.Append(RevitVersieOndersteuning.createLineBound(doc, p21, p11));
            }
            catch (Exception e)
            {
                e.ToString();
                return filledR;
            }
            return tekenKozijnMasker(doc, v1, gs, curveLoop);
        }

        /// <summary>
        /// Rewrites the profile family found by ProfielNaam. All its curve elements are deleted,
        /// the curves of cl are added as detail curves in its first plan view, and the family is
        /// loaded back into doc with Utils.myLoadOptions. The family document is then closed
        /// without saving. Returns false only when no profile is found.
        /// </summary>
        public bool tekenProfiel(Document doc, string ProfielNaam, CurveArray cl)
        {
            FamilySymbol fs = Utils.GetProfile(doc, ProfielNaam);
            if (fs == null)
            {
                return false;
            }
            Document doc1 = doc.EditFamily(fs.Family);

            Transaction t = new Transaction(doc1);
            stat = t.Start("BCB: Maak profiel");

            // eerst wissen:

            List<Element> curveToDel = Utils.GetElementsOfType(doc1, typeof(CurveElement));
            foreach (CurveElement curveElement in curveToDel)
            {
                ICollection<ElementId> deleteIds;
                RevitVersieOndersteuning.delete(doc1, curveElement, out deleteIds);
            }
            // maken:
            View v1 = new FilteredElementCollector(doc1).OfClass(typeof(ViewPlan)).FirstElement() as View;
            CurveArray c1 = new CurveArray();

            foreach (Curve curve in cl)
            {
                c1.Append(curve);
            }


            doc1.FamilyCreate.NewDetailCurveArray(v1, c1);

            stat = t.Commit();
            doc1.LoadFamily(doc, new Utils.myLoadOptions());
            doc1.Close(false);
            return true;
        }

        /// <summary>
        /// Renames a texture file to nieuweNaam together with its companion, whose name adds
        /// _height before the extension, and returns the new path. Every occurrence of the old base
        /// name in the full path is replaced, folder names included. Example: map\steen.png with
        /// nieuweNaam baksteen moves to map\baksteen.png, and map\steen_height.png moves to
        /// map\baksteen_height.png.
        /// </summary>
        private string HernoemBitmapInProjectFolder(string bmpNaam, string nieuweNaam)
        {
            // An empty name, an empty new name or a file that does not exist returns bmpNaam
            // unchanged.
            if (string.IsNullOrEmpty(bmpNaam))
            {
                return bmpNaam;
            }
            if (string.IsNullOrEmpty(nieuweNaam))
            {
                return bmpNaam;
            }
            if (!File.Exists(bmpNaam))
            {
                return bmpNaam;
            }

            string nieuweNaamPad = bmpNaam;
            string nieuweBumpNaamPad = Path.Combine(Path.GetDirectoryName(bmpNaam),
                                                    Path.GetFileNameWithoutExtension(bmpNaam) + "_height" +
                                                    Path.GetExtension(bmpNaam));
            string oudeNaam = Path.GetFileNameWithoutExtension(bmpNaam);

            string nieuweNaamPad2 = nieuweNaamPad.Replace(oudeNaam, nieuweNaam);
            string nieuweBumpNaamPad2 = nieuweBumpNaamPad.Replace(oudeNaam, nieuweNaam);

            try
            {
                File.Move(nieuweNaamPad, nieuweNaamPad2);
            }
            catch (IOException)
            {
                return nieuweNaamPad2;
            }
            try
            {
                File.Move(nieuweBumpNaamPad, nieuweBumpNaamPad2);
            }
            catch (Exception) {}

            return nieuweNaamPad2;
        }

        /// <summary>
        /// True when both BitArrays have the same length and every bit matches at the same index.
        /// </summary>
        public static bool layerCompare(BitArray col1, BitArray col2)
        {
            if (col1.Count != col2.Count)
            {
                return false;
            }
            for (int i = 0; i < col1.Length; i++)
            {
                if (col1[i] != col2[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True when both collections have equal counts and every string of col1 occurs in col2.
        /// Order is ignored and duplicates are not counted, so {A, A} and {A, B} compare equal.
        /// </summary>
        public static bool layerCompare(StringCollection col1, StringCollection col2)
        {
            if (col1.Count != col2.Count)
            {
                return false;
            }
            foreach (string str in col1)
            {
                if (!col2.Contains(str))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Uses the hint's revitTemplateNaam as the template name.
        /// </summary>
        private Document NieuwFamilyDocument(ZenneZo.DhBCBclassNaarRevit templateHint)
        {
            return NieuwFamilyDocument(templateHint.revitTemplateNaam);
        }

        /// <summary>
        /// Returns the full path of a family template under the folder from
        /// DhConfiguratie.GeefDigiHuisPad, or an empty string if that file does not exist. .rft is
        /// appended unless the path already ends with it in any letter case. Example: naam Kozijn
        /// with version number V gives &lt;base&gt;\Revit\V\Family Templates\Kozijn.rft.
        /// </summary>
        public static string SjabloonNaamGecontroleerd(Document ProjectDocument, string naam)
        {
            string sjablonen = ProjectDocument.Application.FamilyTemplatePath;
            string sNaamPad = Path.Combine(DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + ProjectDocument.Application.VersionNumber + "\\Family Templates\\", naam);
            if (!sNaamPad.ToLower().EndsWith(".rft"))
            {
                sNaamPad = sNaamPad + ".rft";
            }
            if (!File.Exists(sNaamPad))
            {
                sNaamPad = string.Empty;
            }
            return sNaamPad;
        }

        /// <summary>
        /// Returns a new family document from the checked template path, or null after a message.
        /// GeefTemplateNietGevondenMelding covers a missing file, a dialog naming the path covers
        /// an ArgumentException from Revit, and GeefExceptionDialoog covers any other exception.
        /// </summary>
        private Document NieuwFamilyDocument(string templateHint)
        {
            string sNaamPad = SjabloonNaamGecontroleerd(ProjectDocument, templateHint);
            if (string.IsNullOrEmpty(sNaamPad) || !File.Exists(sNaamPad))
            {
                GeefTemplateNietGevondenMelding(sNaamPad);
                return null;
            }
            Document doc = null;
            try
            {
                doc = ProjectDocument.Application.NewFamilyDocument(sNaamPad);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException aEx)
            {
                TaakDialoogTonen("Fout", "Sjabloon " + sNaamPad + " kan niet geladen worden!\nBestand is wel gevonden. Naamgeving fout?", "");
                return null;
            }
            catch (Exception eEx)
            {
                GeefExceptionDialoog(eEx);
                return null;
            }
            return doc;
        }

        /// <summary>
        /// Saves the family document, closes it in every case if it is still valid, and then loads
        /// it into the project. A headless request saves it next to FileName under HeadlessGuid
        /// with FileName's extension, plus a .txt of the same base name holding FileName. Nothing
        /// is loaded then, so null is returned. Example: out\raam.rfa gives
        /// out\&lt;HeadlessGuid&gt;.rfa and out\&lt;HeadlessGuid&gt;.txt. Otherwise the saved path
        /// is kept in mOpgeslagenFamilyPad and LaadFamilyInstance supplies the result.
        /// </summary>
        public FamilySymbol SaveFamilyEnLaadFamilyInstance(Document DoelFamilyDocument, bool ToonMeldingBijFalen = true)
        {
            FamilySymbol retval = null;
            try
            {
                if (IsHeadlessVerzoek)
                {
                    Utils.SaveAs(DoelFamilyDocument, FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + FileName.Substring(FileName.LastIndexOf(".")));
                    File.WriteAllText(FileName.Substring(0, FileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + HeadlessGuid + ".txt", FileName);
                }
                else
                {
                    Utils.SaveAs(DoelFamilyDocument, this.FileName);
                    mOpgeslagenFamilyPad = this.FileName;
                }
            }
            catch (Exception e)
            {
                string fout = e.ToString();
                Trace.Write(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + "SaveFamilyEnLaadFamilyInstance: " + fout);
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
                FamilySymbol fs = LaadFamilyInstance(ToonMeldingBijFalen, "", "");
                if (fs != null)
                {
                    retval = fs;
                }
            }
            return retval;
        }

        #endregion
    }
}
