/*
 * Turns the 2D sections carried in the Bericht message into Revit family geometry, and looks up
 * buildup properties from the BCBOpbouwEigenschappen source. TekenDetailModel and
 * tekenSymbolicDetail pick a section by index and draw it. Both drawing paths go through
 * Teken2DPolylijnen, which uses MaakCurveArray to turn each DhGePolylijn into Revit curves.
 * MaakDhGePolylijn does the reverse, with the GeefBoogSegment helpers rebuilding arcs. The static
 * flags m_MaakCurveArrayHeeftBoog and m_MaakDhGePolylijnHeeftBoog are reset by each call of their
 * method and read afterwards through the two HeeftBoog properties.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DhBerichtenService;
using DhGeometrie;
using SolbeDex;
using ZenneZo;
using DhRevitDBBCommon.Annotation;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using View = Autodesk.Revit.DB.View;

// Uitleg: http://help.autodesk.com/view/RVT/2013/ENU/?guid=GUID-83E2DBFC-7437-483B-BA30-FD2B4F805461
namespace RevitDBBImport
{
    #region Applicatie Code

    public partial class converteer
    {
        /// <summary>
        /// Returns property naam for buildup idx, but only when that buildup's thickness matches
        /// dikte. Returns empty when there is no source, "lijstleeg" when the list is null, and
        /// "DikteFout" when the thickness check fails. Returns empty when the name is not found.
        /// </summary>
        public string geefOpbouwEigenschapUitBCB(double dikte, int idx, string naam)
        {
            if (BCBOpbouwEigenschappen == null)
            { return string.Empty; }
            List<AlroVik.EigenschapDh> eigenschappen = BCBOpbouwEigenschappen.opbouwEigenschappen(idx);
            if (eigenschappen == null)
            { return "lijstleeg"; }
            bool dikteGelijk = false;
            try
            {
                // Only the first property whose name starts with "dikte" (case-insensitive) is
                // compared, because of the break. If none exists, dikteGelijk stays false.
                foreach (AlroVik.EigenschapDh eigenschap in eigenschappen)
                {
                    if (eigenschap.Naam.StartsWith("dikte", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Tolerance of 0.01: dikte 0.1 against Waarde 0.105 gives 0.005, which
                        // counts as equal; against 0.12 it gives 0.02, which is "DikteFout".
                        dikteGelijk = Math.Abs(Convert.ToDouble(eigenschap.Waarde) - dikte) < 0.01;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A Waarde that cannot be converted lands here, leaves dikteGelijk false and so
                // also yields "DikteFout".
                var m = ex.Message;
            }
            if (dikteGelijk)
            {
                foreach (AlroVik.EigenschapDh eigenschap in eigenschappen)
                {
                    // The name match is exact and case-sensitive. The first property with that
                    // name wins.
                    if (eigenschap.Naam == naam)
                    { return eigenschap.Waarde.ToString(); }
                }
            }
            else { return "DikteFout"; }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup by buildup index without the thickness check. Unlike the thickness overload,
        /// a null list gives an empty string rather than "lijstleeg".
        /// </summary>
        public string geefOpbouwEigenschapUitBCB(int idx, string naam)
        {
            if (BCBOpbouwEigenschappen == null)
            { return string.Empty; }
            List<AlroVik.EigenschapDh> eigenschappen = BCBOpbouwEigenschappen.opbouwEigenschappen(idx);
            if (eigenschappen == null)
            { return string.Empty; }
            foreach (AlroVik.EigenschapDh eigenschap in eigenschappen)
            {
                if (eigenschap.Naam == naam)
                { return eigenschap.Waarde.ToString(); }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup, but the property list is chosen by raw-material name instead of by index.
        /// </summary>
        public string geefOpbouwEigenschapUitBCB(string grondstofNaam, string naam)
        {
            if (BCBOpbouwEigenschappen == null)
            { return string.Empty; }
            List<AlroVik.EigenschapDh> eigenschappen = BCBOpbouwEigenschappen.opbouwEigenschappen(grondstofNaam);
            if (eigenschappen == null)
            { return string.Empty; }
            foreach (AlroVik.EigenschapDh eigenschap in eigenschappen)
            {
                if (eigenschap.Naam == naam)
                { return eigenschap.Waarde.ToString(); }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maakt een instantie van een detail met lijnen niet van een blok.
        /// Hiermee wordt skalering ook niet mogelijk.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="v1"></param>
        /// <param name="Verplaatsing"></param>
        /// <param name="Rotatie"></param>
        /// <param name="SchaalFactor"></param>
        /// <returns></returns>
        public BoundingBoxXYZ TekenDetailModel(Document doc, View v1, XYZ Verplaatsing, double Rotatie, double SchaalFactor = 1) // de boven liggende familie
        {
            // bb stays null when no section is found or when drawing throws, so callers must
            // handle a null result.
            BoundingBoxXYZ bb = null;
            // Electrical fixtures skip the section drawing and get the 3D symbol from TekenSymbool
            // plus a rotation instead.
            if (Bericht.RevitCategory != "Electrical Fixtures")
            {
                DHGToRevit r = new DHGToRevit();
                // The converter gets the message's coarse, medium and fine scale indices, so
                // per-element visibility follows the same levels as in Teken2DPolylijnen.
                r.CurrentApplication = doc.Application;
				r.CoarseSchaal = this.Bericht.CoarseSchaal;
                r.MediumSchaal = this.Bericht.MediumSchaal;
				r.FineSchaal = this.Bericht.FineSchaal;
				r.Schaal = Bericht.Schaal;
                r.alleenIn3D = Bericht.Is2DConversieGewenst;
                r.Rotatie = Rotatie;
                r.Verplaatsing = Verplaatsing;
                int nls = 0;
                // Only the first two characters of PlaatsingsLaag are parsed. For example, "21.1"
                // gives 21, and a non-numeric prefix leaves nls at 0.
                int.TryParse(Bericht.PlaatsingsLaag.Length > 2 ? Bericht.PlaatsingsLaag.Substring(0, 2) : Bericht.PlaatsingsLaag, out nls);
                r.Nlsfb = nls;
                DhGe2DModel Snede = null;
                int ModelIndex = Bericht.ModelIndex;
                // A ModelIndex of -1 falls back to section 1, not 0.
                if (ModelIndex == -1) { ModelIndex = 1; }
                // The index must be below Snedes.Count; otherwise Snede stays null and the method
                // returns null.
                if (Bericht.Inhoud.Container.Snedes.Count > ModelIndex)
                {
                    Snede = Bericht.Inhoud.Container.Snedes[ModelIndex];
                }
                if (Snede == null) { return bb; }
                var listOfModelDefinitions = Bericht.Inhoud.Container.AfbeeldDefinities;
                // Runs on the raw section before GeefAfbeeldModel below, so the displayed model is
                // built from the already processed definition.
                VerwijderDhGatPlaatsingIn2D(Bericht.Inhoud.Container.Snedes[ModelIndex] as IDhGeModelDefinitie, Bericht.Inhoud.Container.ModelDefinities);
                Snede = Snede.GeefAfbeeldModel() as DhGe2DModel;
                try
                {
                    double rotatieInRad = 0;
                    bool heeftTag = false;
                    // Matches are case-insensitive through ToLower. A north arrow is shrunk
                    // eightfold and turned a quarter turn (π/2); a foundation pile is shrunk by
                    // 2.5. Both are drawn with a tag.
                    if (Bericht.Omschrijving.ToLower().Contains("noordpijl"))
                    {
                        heeftTag = true;
                        SchaalFactor /= 8;
                        rotatieInRad = Math.PI/2;    
                    }
                    else if(Bericht.Omschrijving.ToLower().Contains("funderingspaal"))
                    {
						heeftTag = true;
						SchaalFactor /= 2.5;
                    }
                    bb = r.MaakDetail(doc, Snede, v1, Bericht.Inhoud.Container, listOfModelDefinitions, BCBGrondstoffenEigenschappen,SchaalFactor,rotatieInRad,heeftTag);
                }
                catch (Exception ex) { var m = ex.Message; }
            }
            else
            {
                TekenSymbool(doc); //symbool wordt het elektrawapen
                Line line2 = ZenneZo.RevitVersieOndersteuning.createLineBound(doc,XYZ.Zero, XYZ.BasisZ);
                // Collects every CurveElement in the whole document, not only the ones
                // TekenSymbool just made, and turns them all a quarter turn clockwise about the Z
                // axis through the origin.
                ICollection<ElementId> rotgroep = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(CurveElement))).ToElementIds();
                if (rotgroep.Count > 0)
                {
                    ElementTransformUtils.RotateElements(doc, rotgroep, line2, -Math.PI / 2);
                }
            }
            return bb;
        }

        /// <summary>
        /// Maakt een instantie van een detail met behulp van de symbolic lines.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="ModelIndex"></param>
        /// <param name="Geom">De geometrie waar de instantie vanaf wordt gemaakt</param>
        /// <param name="mov">Verplaatsings vector</param>
        /// <param name="rot">Rotatie waarde in radialen</param>
        /// <param name="groupElements">Indien waar worden de instanties in een groep geplaats als 2D detail.</param>
        /// <param name="namedgroup">Indien true wordt de groep apart opgeslagen zodanig dat hij aanpasbaar blijft</param>
        /// <returns></returns>
        public BoundingBoxXYZ tekenSymbolicDetail(Document doc, int ModelIndex, DhGeometrie.DhGeGeometrie Geom, XYZ mov, double rot, bool groupElements = false, bool namedgroup = false) // boven liggende familie
        {
            // The box starts at the origin with zero size and is only ever widened, so the
            // returned bounds always include the origin. With no valid section it comes back as
            // that zero box.
            BoundingBoxXYZ bbf = new BoundingBoxXYZ();
            bbf.set_Bounds(0, new XYZ(0.0, 0.0, 0.0));
            bbf.set_Bounds(1, new XYZ(0.0, 0.0, 0.0));

            // Drawing happens only for a valid ModelIndex and when the document's first View
            // element is found; that view is used for drawing and for measuring bounds.
            if (ModelIndex >= 0 && ModelIndex < Geom.Snedes.Count && Utils.GetElementsOfType(doc, typeof(View)).First() is View v)
            {
                ArrayList als = Teken2DPolylijnen(doc, v, Geom.Snedes[ModelIndex]);
                foreach (Element geg in als)
                {
                    if (rot != 0)
                    {
                        Line line2 = ZenneZo.RevitVersieOndersteuning.createLineBound(doc, XYZ.Zero, XYZ.BasisZ);
                        // The rotation is about the Z axis through the origin, applied before the
                        // move, and rot is passed through Utils.DToR first.
                        geg.Location.Rotate(line2, Utils.DToR(rot));
                    }

                    if (mov != null && !mov.EqualsPoint(XYZ.Zero))
                    {
                        geg.Location.Move(mov);
                    }

                    BoundingBoxXYZ ff2 = geg.get_BoundingBox(v);

                    // Each element's box in view v is merged by taking the minimum and maximum per
                    // axis, so bbf becomes the union of all drawn elements.
                    double minx = Math.Min(bbf.Min.X, ff2.Min.X);
                    double maxx = Math.Max(bbf.Max.X, ff2.Max.X);
                    double miny = Math.Min(bbf.Min.Y, ff2.Min.Y);
                    double maxy = Math.Max(bbf.Max.Y, ff2.Max.Y);
                    double minz = Math.Min(bbf.Min.Z, ff2.Min.Z);
                    double maxz = Math.Max(bbf.Max.Z, ff2.Max.Z);
                    bbf.set_Bounds(0, new XYZ(minx, miny, minz));
                    bbf.set_Bounds(1, new XYZ(maxx, maxy, maxz));
                }

                // Grouping puts symbolic curves on the "Plan Swing" subcategory and then uses a
                // temporary group to place the set again at the shifted midpoint.
                if (groupElements && als.Count > 0)
                {
                    try
                    {
                        ICollection<ElementId> groupinhoud = new List<ElementId>();
                        foreach (Element t in als)
                        {
                            // The subcategory parent follows the family category: doors and
                            // windows use their own category, and any other category uses Generic
                            // Model.
                            ElementId Catid= doc.OwnerFamily.FamilyCategory.Id;
                            Autodesk.Revit.DB.Category prtCat = null;
                            if (Catid.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                            {
                                prtCat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Doors);
                            }
                            else if(Catid.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                            {
                                prtCat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Windows);
                            }
                            else
                            {
                                prtCat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_GenericModel);
                            }

                            //categorie "Plan Swing".

                            string catname = "Plan Swing";

                            Autodesk.Revit.DB.Category cscat = null;
                            if (t is SymbolicCurve)
                            {
                                SymbolicCurve sc = t as SymbolicCurve;
                                GraphicsStyle gs = sc.Subcategory;
                                // The "Plan Swing" subcategory is created once and then reused. A
                                // new one gets a pen-number line weight and black lines.
                                if (prtCat.SubCategories.Contains(catname))
                                {
                                    cscat = prtCat.SubCategories.get_Item(catname);
                                }
                                else
                                {
                                    cscat = doc.Settings.Categories.NewSubcategory(prtCat, catname);
                                    cscat.SetLineWeight(DhRvCategory.PennummerAanzicht, gs.GraphicsStyleType);
                                    cscat.LineColor = new Autodesk.Revit.DB.Color(0, 0, 0);
                                    // Regenerates so the new subcategory's graphics style exists
                                    // before GetGraphicsStyle is asked for it below.
                                    doc.Regenerate();
                                }

                                sc.LineStyle =
                                    cscat.GetGraphicsStyle(GraphicsStyleType.Projection);
                                groupinhoud.Add(sc.Id);
                            } else { groupinhoud.Add(t.Id); }
                           
                        }
                        // Creeer groep met geplaatste 2D details.
                        Group grp = doc.FamilyCreate.NewGroup(groupinhoud);
                        if (grp != null)
                        {
                            // The group's location point, plus mov when mov is non-zero, is where
                            // a new instance of the group type is placed.
                            XYZ midpoint = (grp.Location as LocationPoint).Point;
                            if (mov != null && !mov.EqualsPoint(XYZ.Zero))
                            {
                                midpoint += mov;
                            }
                            GroupType grpType = grp.GroupType;
                            doc.FamilyCreate.PlaceGroup(midpoint, grpType);
                            // After placing, the original group is dissolved and its group type
                            // deleted, in that order.
                            grp.UngroupMembers();
                            doc.Delete(grpType.Id);
                        }
                    }
                    catch (Exception ex) { string x = ex.Message; }
                }
            }
            return bbf;
        }

        #region TekenSymbool
        /// <summary>
        /// Teken een symbool in het document met de opgegeven naam. Document is de wikkeling, niet het project.
        /// </summary>
        /// <param name="doc">Revit Document in de vorm van een geopende wikkeling</param>
        /// <returns>Waar als er symbolen zijn getekend</returns>
        public bool TekenSymbool(Document doc) // boven liggende familie
        {
            // als stays null when no 3D section exists, which is what makes the method return
            // false.
            ArrayList als = null;
            View v = Utils.GetFirstElemOfType(doc, typeof(View)) as View;
            DhGe2DModel geselecteerdeSnede = null;
            // Takes the first section whose name maps to SnedeType.DrieD and ignores any later
            // ones.
            for (int i = 0; i < Bericht.Inhoud.Container.Snedes.Count; i++)
            {
                if (DhGe2DModel.StringNaarSnede(Bericht.Inhoud.Container.Snedes[i].SnedeNaam) == SnedeType.DrieD)
                {
                    geselecteerdeSnede = Bericht.Inhoud.Container.Snedes[i];
                    break;
                }
            }
            if (geselecteerdeSnede != null)
            {
                als = Teken2DPolylijnen(doc,v,geselecteerdeSnede);
            }
            // True means Teken2DPolylijnen ran; it can still be true with an empty list when no
            // curve was made.
            return als != null;
        }
        #endregion

        #region Geeft draairichting uit 2d polylijn
        /// <summary>
        /// Derives a swing direction from the shape of the first two segments of qualifying
        /// elements. The loop does not stop at a match, so a later element can overwrite an earlier
        /// result.
        /// </summary>
        private EDraairichting GeefDraairichtingUit2DPolylijn(DhGe2DModel Model)
        {
            EDraairichting ed = EDraairichting.ENotDefined;
            bool isdriedimensionaal = DhGe2DModel.StringNaarSnede(Model.SnedeNaam) == SnedeType.DrieD;
            DhGeElementen elems = Model.GeefAfbeeldModel();
            for (int ei = 0; ei < elems.Count; ei++)
            {
                // In a 3D section an element qualifies when scale slot 0 is set; in any other
                // section it qualifies when IsSymbolic holds.
                if ((isdriedimensionaal && elems[ei].SchaalSet[0]) || (IsSymbolic(elems[ei]) && !isdriedimensionaal))
                {
                    DhGePolylijn Curve2D = null;
                    if (elems[ei] is DhGe2DLijnvormigePlaatsing) //2D en 3D
                    {
                        Curve2D = (elems[ei] as DhGe2DLijnvormigePlaatsing).Polylijn;
                    }
                    else if (elems[ei] is DhGe1DElement) //2D en 3D
                    {
                        Curve2D = (elems[ei] as DhGe1DElement).Polylijn;
                    }
                    else if (elems[ei] is DhGe2DVlakvormigePlaatsing) // Doors-Windows 3D
                    {
                        Curve2D = (elems[ei] as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant;
                    }
                    else if (elems[ei] is DhGe2DElement) // door-windows 2D
                    {
                        Curve2D = (elems[ei] as DhGe2DElement).Oppervlak.Buitenkant;
                    }

                    if (Curve2D != null && Curve2D.Segmenten.Count > 1)
                    {
                        DhGePunt beginP = Curve2D.Segmenten[0].BeginPunt;
                        DhGePunt eindP = Curve2D.Segmenten[0].EindPunt;
                        DhGePunt secondP = Curve2D.Segmenten[1].EindPunt;

                        // Begin point and the second segment's end lie at the same height (within
                        // 0.01): a horizontal base. EUitzet needs the first end below the base and
                        // within 10 of its x midpoint.
                        if (Math.Abs(beginP.y - secondP.y) < 0.01)   // Horizontale lijn
                        {
                            // Example: begin (0,0), first end (50,-30), second end (100,0): the
                            // midpoint x is 50, the difference is 0 and -30 < 0, so the result is
                            // EUitzet.
                            if (eindP.y < beginP.y && Math.Abs(eindP.x - (beginP.x + secondP.x) / 2) < 10) // Draaien naar rechts
                            {
                                ed = EDraairichting.EUitzet;
                            }
                        }
                        else if (Math.Abs(beginP.x - secondP.x) < 0.01)   // Verticale lijn
                        {
                            if (eindP.x > beginP.x) // Draaien boven
                            {
                                if (Math.Abs(eindP.y - (beginP.y + secondP.y) / 2) < 10)
                                {
                                    ed = EDraairichting.EDraaiLi;
                                }
                            }
                            else if (eindP.x < beginP.x) // Draaien onder
                            {
                                if (Math.Abs(eindP.y - (beginP.y + secondP.y) / 2) < 10)
                                {
                                    ed = EDraairichting.EDraaiRe;
                                }
                            }
                        }
                    }
                }
            }
            return ed;
        }
        #endregion

        /// <summary>
        /// Tekent de polylijnen van een model als symbolische lijnen of als detaillijnen.
        /// </summary>
        /// <param name="doelDocument">Het document waarin wordt getekend</param>
        /// <param name="V1">De view waarin wordt getekend</param>
        /// <param name="Model">Het model met de te tekenen elementen</param>
        /// <returns>De gemaakte lijnen</returns>
        public ArrayList Teken2DPolylijnen(Document doelDocument, View V1, DhGe2DModel Model)
        {
            // The same element filter and curve extraction as GeefDraairichtingUit2DPolylijn, but
            // here the result is drawn as Revit curves.
            bool isdriedimensionaal = DhGe2DModel.StringNaarSnede(Model.SnedeNaam) == SnedeType.DrieD;
            DhGeElementen elems = Model.GeefAfbeeldModel();
            ArrayList als = new ArrayList();
            for (int ei = 0; ei < elems.Count; ei++)
            {
                if ((isdriedimensionaal && elems[ei].SchaalSet[0]) || (IsSymbolic(elems[ei]) && !isdriedimensionaal))
                {
                    DhGePolylijn Curve2D = null;
                    // Line-like placements and 1D elements give their polyline; face-like
                    // placements and 2D elements give the outer boundary of their surface.
                    if (elems[ei] is DhGe2DLijnvormigePlaatsing)
                    {
                        Curve2D = (elems[ei] as DhGe2DLijnvormigePlaatsing).Polylijn;
                    }
                    else if (elems[ei] is DhGe1DElement)
                    {
                        Curve2D = (elems[ei] as DhGe1DElement).Polylijn;
                    }
                    else if (elems[ei] is DhGe2DVlakvormigePlaatsing)
                    {
                        Curve2D = (elems[ei] as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant;
                    }
                    else if (elems[ei] is DhGe2DElement)
                    {
                        Curve2D = (elems[ei] as DhGe2DElement).Oppervlak.Buitenkant;
                    }

                    if (Curve2D == null) { continue; }
                    // Converted to global coordinates before any further scaling, so the 1.1
                    // factor below works on the global curve.
                    Curve2D = Model.TransformeerNaarGlobaal(Curve2D);
                    // Outside a symbol definition only symbolic elements are drawn. In a 3D
                    // section, an element accepted only through scale slot 0 is skipped here.
                    if (!(Model is DhGe2DSymboolDefinitie) && !IsSymbolic(elems[ei])) { continue; }

                    if (Model is DhGe2DSymboolDefinitie)
                    {
                        DhGeTransformatie transformatie = new DhGeTransformatie();
                        // Symbol definitions are enlarged by a factor 1.1 before conversion.
                        transformatie.Schaal(1.1);
                        Curve2D.Transformeer(transformatie);
                    }
                    // Passing true applies the symbol minimum length, so very short pieces are
                    // dropped inside MaakCurveArray.
                    CurveArray ca = MaakCurveArray(doelDocument, Curve2D, true);
                    if (ca == null || ca.IsEmpty) { continue; }

                    CurveArrayIterator iterator = ca.ForwardIterator();
                    iterator.Reset();
                    while (iterator.MoveNext())
                    {
                        Curve curve = iterator.Current as Curve;
                        // Symbolic curves are made only in plan or section views of families that
                        // are not detail components. Every other case falls through to a detail
                        // curve.
                        if (Utils.GetIdValue(doelDocument.OwnerFamily.FamilyCategory.Id) != (int)BuiltInCategory.OST_DetailComponents
                            && (V1 is ViewPlan || V1 is ViewSection))
                        {
                            SketchPlane sp = V1.SketchPlane;
                            // A view without a sketch plane gets a new one built from its view
                            // direction and origin. If that still fails, the curve is skipped.
                            if (sp == null)
                            {
                                Plane vlak = ZenneZo.ExtensionMethods.CreateNewPlane(V1.ViewDirection, V1.Origin);
                                sp = ZenneZo.RevitVersieOndersteuning.createSketchPlane(doelDocument, vlak);
                            }
                            if (sp == null) { continue; }

                            // The message's fine, medium and coarse values are indices into the
                            // element's SchaalSet. An element hidden at all three levels is not
                            // drawn.
                            bool FijnZichtbaar = elems[ei].SchaalSet[Bericht.FineSchaal];
                            bool MediumZichtbaar = elems[ei].SchaalSet[Bericht.MediumSchaal];
                            bool GroffZichtbaar = elems[ei].SchaalSet[Bericht.CoarseSchaal];
                            if (!GroffZichtbaar && !MediumZichtbaar && !FijnZichtbaar) { continue; }

                            FamilyElementVisibility fev = new FamilyElementVisibility(FamilyElementVisibilityType.ViewSpecific);
                            fev.IsShownInFine = FijnZichtbaar;
                            fev.IsShownInMedium = MediumZichtbaar;
                            fev.IsShownInCoarse = GroffZichtbaar;

                            SymbolicCurve sc = doelDocument.FamilyCreate.NewSymbolicCurve(curve, sp);
                            sc.SetVisibility(fev);
                            als.Add(sc);
                            continue;
                        }
                        try
                        {
                            // A detail curve that Revit refuses throws; the exception is swallowed
                            // and only that curve is left out.
                            DetailCurve dc = doelDocument.FamilyCreate.NewDetailCurve(V1, curve);
                            als.Add(dc);
                        }
                        catch (Exception ex) { string m = ex.Message; }
                    }
                }
            }
            return als;
        }

        /// <summary>
        /// Bool wordt true als de curvearray een boog bevat.
        /// Controleer deze bool dan met MaakDhGePolylijn om af te kunnen fangen dat bachelpunten beginpunten worden
        /// </summary>
        public static bool MaakCurveArrayHeeftBoog { get { return m_MaakCurveArrayHeeftBoog; } }

        /// <summary>
        /// Set by MaakDhGePolylijn to whether its last arc could be added as an arc rather than as
        /// a straight chord.
        /// </summary>
        public static bool MaakDhGePolylijnHeeftBoog { get { return m_MaakDhGePolylijnHeeftBoog; } }


        /// <summary>
        /// Converts each polyline segment with DhRvLines.MaakCurve. Returns null for a null or
        /// empty polyline, and an array that can be partial when an exception stops the loop.
        /// </summary>
        public static CurveArray MaakCurveArray(Document doelDocument, DhGePolylijn Poly, bool SymboolToepassing = false)
        {
            // The static flag is reset on every call, so MaakCurveArrayHeeftBoog is only
            // meaningful right after the call it belongs to.
            m_MaakCurveArrayHeeftBoog = false;
            CurveArray ca = new CurveArray();
            try
            {
                if (Poly != null && Poly.Count > 0)
                {
                    XYZ begin = null;
                    XYZ eind = null;
                    XYZ hulpPunt = null;
                    bool volgendeBegintVanafPrevieus = false;
                    for (int i = 0; i < Poly.Count; i++)
                    {
                        // -1 means no minimum length; for symbols GeoConv.minLengteSymbool
                        // applies.
                        double minLengte = -1;
                        if (SymboolToepassing) { minLengte = GeoConv.minLengteSymbool; }

                        // When the previous segment gave no curve, the last accepted end point is
                        // passed in so this curve can start from it and the chain stays connected.
                        Curve c = DhRvLines.MaakCurve(Poly[i],minLengte,volgendeBegintVanafPrevieus?eind:null);

                        if (c!=null)
                        {
                            if (begin == null)
                            {
                                begin = c.GetEndPoint(0);
                            }
                            hulpPunt = c.GetEndPoint(1);
                            volgendeBegintVanafPrevieus = false;
                            eind = hulpPunt;
                            if (c!=null)
                            {
                                ca.Append(c);
                                // Arcs and ellipses both set the arc flag.
                                if (c is Arc || c is Ellipse)
                                { m_MaakCurveArrayHeeftBoog = true; }
                            }
                        }
                        else
                        { volgendeBegintVanafPrevieus =  true; }
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex) { string m = ex.Message; }
            return ca;
        }

        /// <summary>
        /// Rebuilds a DhGePolylijn from Revit curves. Gelukt reports whether the last handled curve
        /// was accepted, and the loop stops at the first curve that was not.
        /// </summary>
        public static DhGePolylijn MaakDhGePolylijn(CurveArray curvearray, bool DraaiboogOm, out bool Gelukt)
        {
            Gelukt = false;
            // A null array returns null with Gelukt false; an empty array returns an empty
            // polyline, also with Gelukt false.
            if (curvearray == null) { return null; }
            m_MaakDhGePolylijnHeeftBoog = false;
            DhGePolylijn retVal = new DhGePolylijn();
            try
            {
                DhGePunt Start = null;
                foreach (Curve c in curvearray)
                {
                    Arc ac = c as Arc;
                    Ellipse el = c as Ellipse;
                    Line l = c as Line;
                    if (l != null)
                    {
                        DhGeLijnSegment segment = new DhGeLijnSegment();
                        segment.BeginPunt = GeoConv.ToDhGePunt(l.GetEndPoint(0));
                        segment.EindPunt = GeoConv.ToDhGePunt(l.GetEndPoint(1));
                        double afstand = 0;
                        if (Start != null)
                        {
                            afstand = Start.Afstand(segment.BeginPunt);
                        }
                        // A line is accepted only when it starts within 0.0001 of the previous end
                        // point. Otherwise it is left out, Gelukt turns false and the loop ends.
                        if (Start == null || afstand < 0.0001)
                        {
                            Start = segment.EindPunt;
                            retVal.Add(segment);
                            Gelukt = true;
                        }
                        else { Gelukt = false; }

                    }
                    else if (ac != null)
                    {
                        // The arc is tried first in the requested direction; if adding it throws,
                        // it is tried again with the direction reversed.
                        DhGeBoogSegment ba = GeefBoogSegment(ac, DraaiboogOm);
                        try
                        {
                            retVal.Add(ba);
                            Start = ba.EindPunt;
                            Gelukt = true;
                        }
                        catch (Exception ex) 
                        {
                            var i = ex.Message; 
                            Gelukt = false;
                            try
                            {
                                ba = GeefBoogSegment(ac,!DraaiboogOm);
                                retVal.Add(ba);
                                Start = ba.EindPunt;
                                Gelukt = true;
                            }
                            catch(Exception ex1)
                            {
                                var j = ex1.Message;
                                Gelukt = false;
                            }
                        }
                        if (!Gelukt)
                        {
                            // As a last arc attempt, the segment is snapped onto the Revit arc's
                            // own end points and added again.
                            ControleBoogEindpunten(ac, ref ba);
                            try
                            {
                                retVal.Add(ba);
                                Gelukt = true;
                            }
                            catch (Exception ex)
                            {
                                var i = ex.Message;
                                Gelukt = false;
                            }
                            // If every arc attempt fails, the straight chord is added instead.
                            // Gelukt stays false, so the loop still stops after this curve.
                            if (!Gelukt)
                            {
                                DhGeLijnSegment segment = new DhGeLijnSegment();
                                segment.BeginPunt = GeoConv.ToDhGePunt(ac.GetEndPoint(0));
                                segment.EindPunt = GeoConv.ToDhGePunt(ac.GetEndPoint(1));
                                retVal.Add(segment);
                            }
                        }
                        // Overwritten for every arc, so the flag reflects only the most recent
                        // arc.
                        m_MaakDhGePolylijnHeeftBoog = Gelukt;
                    }
                    else if (el != null)
                    {
                        // Ellipses are reduced to their straight chord, which counts as accepted.
                        DhGeLijnSegment segment = new DhGeLijnSegment();
                        segment.BeginPunt = GeoConv.ToDhGePunt(el.GetEndPoint(0));
                        segment.EindPunt = GeoConv.ToDhGePunt(el.GetEndPoint(1));
                        retVal.Add(segment);
                        Start = segment.EindPunt;
                        Gelukt = true;
                    }
                    if (!Gelukt) { break; }
                }
            }
            catch (Exception ex) { string m = ex.Message; Gelukt = false; }
            return retVal;
        }


        /// <param name="arc"></param>
        /// <param name="DraaiOm">Indien waar wordt de draairichting van het boogsegment omgedraaid.</param>
        /// <returns></returns>
        private static DhGeBoogSegment GeefBoogSegment(Arc arc, bool DraaiOm = false)
        {
            // Converts a Revit arc into a DhGeBoogSegment, optionally reversed. If the arc built
            // from the start point is too long or too short, it is rebuilt from its angles, and
            // either way its end points are snapped to Revit's.
            DhGePunt begin = new DhGePunt();
            DhGePunt eind = new DhGePunt();
            DhGePunt middel = new DhGePunt();
            DhGeRichting rnorm = new DhGeRichting();
            begin = GeoConv.ToDhGePunt(arc.GetEndPoint(0));
            middel = GeoConv.ToDhGePunt(arc.Center); ;
            rnorm = new DhGeRichting(GeoConv.ToDhGePunt(arc.Normal));
            // The radius is multiplied by Utils.Feet, and below the Revit length goes through
            // Utils.FToM, so that both sides of the length check use the same unit.
            double straal = arc.Radius * Utils.Feet;
            double arc_start=0; double arc_end=Math.PI;
            GetArcStartEndAngle(arc,out arc_start,out arc_end);
            DhGeBoogSegment ba =null;
            // The sweep is end angle minus start angle: for example, from 0 to π/2 gives a quarter
            // arc.
            double delta = arc_end - arc_start;
            ba = GeefBoogSegment(begin, middel, straal, delta, rnorm);
            if (DraaiOm) { ba.DraaiOm(); }
            double derBoogLen = ba.Lengte();
            double ArcLengte = Utils.FToM(arc.Length);

            // When the length built from the start point differs by more than 0.01 from Revit's
            // length, the segment is built again from centre, radius and both angles.
            if (Math.Abs(derBoogLen - ArcLengte) > 0.01)
            {
                ba = GeefBoogSegment(middel, straal, arc_start, arc_end, rnorm);
                if (DraaiOm) { ba.DraaiOm(); }
                ControleBoogEindpunten(arc, ref ba); //Boog Segment is er al geweest en zal als het goed gaat goed gelijk zijn.
            }
            else
            {
                ControleBoogEindpunten(arc, ref ba); //Boog Segment is er al geweest en zal als het goed gaat goed gelijk zijn.
            }
            return ba;
        }

        private static DhGeBoogSegment GeefBoogSegment(DhGePunt Middel, double Straal, double VanHoek, double TotHoek, DhGeRichting Normaal)
        {
            // False = Pifagoras, True= eigen berekening van eindpuntl
            Boolean DoorRekenenAlsConvexeMax206Graden = true;
            // The flag is passed to the DhGeBoogSegment constructor; the comment above describes
            // it as choosing between Pythagoras and its own end-point calculation.
            return new DhGeBoogSegment(Middel, Straal, VanHoek, TotHoek, Normaal,DoorRekenenAlsConvexeMax206Graden);
        }

        private static DhGeBoogSegment GeefBoogSegment(DhGePunt Begin, DhGePunt Middel, double Straal, double Hoek, DhGeRichting Normaal)
        {
            Boolean DoorRekenenAlsConvexeMax206Graden = true;
            // Builds from begin point, centre, sweep angle and normal, with the same flag as the
            // angle-based overload.
            return new DhGeBoogSegment(Begin, Middel, Hoek, Normaal, DoorRekenenAlsConvexeMax206Graden);
        }

        /// <summary>
        /// Snaps each coordinate within 0.0001 of zero to exactly 0: for example, (0.00005, 2,
        /// -0.00003) becomes (0, 2, 0).
        /// </summary>
        private static DhGePunt SchoonPunt(DhGePunt punt)
        {
            DhGePunt schoonPunt = punt;
            if (Math.Abs(schoonPunt.x) < 0.0001) { schoonPunt.x = 0; }
            if (Math.Abs(schoonPunt.y) < 0.0001) { schoonPunt.y = 0; }
            if (Math.Abs(schoonPunt.z) < 0.0001) { schoonPunt.z = 0; }
            return schoonPunt;
        }

        /// <summary>
        /// Replaces the segment's end points with the Revit arc's exact end points. The arc end
        /// nearest the current BeginPunt becomes the new BeginPunt, so a reversed segment keeps its
        /// direction.
        /// </summary>
        private static void ControleBoogEindpunten(Arc arc, ref DhGeBoogSegment boogsegment)
        {
            DhGePunt eerste = new DhGePunt();
            DhGePunt tweede = new DhGePunt();
            eerste = GeoConv.ToDhGePunt(arc.GetEndPoint(0));
            tweede = GeoConv.ToDhGePunt(arc.GetEndPoint(1));
            // On a tie the else branch runs, so the arc's second end point becomes the begin.
            if (boogsegment.BeginPunt.Afstand(eerste) < boogsegment.BeginPunt.Afstand(tweede))
            {
                boogsegment.BeginPunt = eerste;
                boogsegment.EindPunt = tweede;
            }
            else
            {
                boogsegment.BeginPunt = tweede;
                boogsegment.EindPunt = eerste;
            }
        }
    }


    #endregion

}
