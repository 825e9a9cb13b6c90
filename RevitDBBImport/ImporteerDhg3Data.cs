/*
 * Builds extrusions in a family document from the 3D elements of a Dh geometry, and gives each one
 * a material and a detail-level visibility. ImportFromGeometrie first resolves the main material.
 * It opens its own transaction only when the document is not already modifiable. It then flattens
 * placements through Elementen, turns each element into one extrusion with MaakVorm, and sets that
 * extrusion's visibility from the element's scale set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;

namespace RevitDBBImport
{
    /// <summary>
    /// Zet de 3D elementen van een Dh geometrie (mm) om in vormen van een family document: een extrusie
    /// langs een rechte lijn wordt een extrusie van de rand van zijn basis, elk ander element een extrusie van zijn omhullende
    /// doos; een plaatsing wordt eerst in zijn delen gesplitst.
    /// De schalen van een element bepalen in welke detailniveaus de vorm te zien is.
    /// </summary>
    public class ImporteerDhg3Data
    {
        public Document ProjectDocument { get; set; }
        public Autodesk.Revit.ApplicationServices.Application CurrentApplication { get; set; }
        public int CoarseSchaal { get; set; }
        public int MediumSchaal { get; set; }
        public int FineSchaal { get; set; }
        public bool alleenIn3D { get; set; }
        public bool GebruikFamilyGeometrie { get; set; }
        public double X_Rotatie { get; set; }
        public double Y_Rotatie { get; set; }
        public XYZ Verplaatsing { get; set; }
        public bool MaakGroup { get; set; }
        public bool VulMateriaalOverride { get; set; }
        public int Nlsfb { get; set; }
        /// <summary>
        /// Guid.Empty means no main material: GeefHoofdmateriaal then returns null and the shapes
        /// keep their default material.
        /// </summary>
        public Guid HoofdmateriaalId { get; set; }
        public Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen { get; set; }
        public Category SubCategory { get; set; }
        public Category OwnerCategory { get; set; }
        public bool MateriaalByCategory { get; set; }

        public bool ImportFromGeometrie(DhGeGeometrie geom, Document doc, out Material materiaal) =>
            ImportFromGeometrie(geom, doc, out materiaal, default(DhRvTemplateFunctionData.ConverteerFunctie), false);

        public bool ImportFromGeometrie(DhGeGeometrie geom, Document doc, out Material materiaal, DhRvTemplateFunctionData.ConverteerFunctie functie, bool forceer)
        {
            // The material is resolved before the input checks, so the out value is filled even
            // when the method returns false with a valid document.
            materiaal = GeefHoofdmateriaal(doc);
            if (geom?.Model3D == null || doc == null || !doc.IsFamilyDocument)
                return false;
            // de aanroepers (batch conversie, bericht, EditFamily) geven het document zonder open transactie
            Transaction eigen = doc.IsModifiable ? null : new Transaction(doc, "Dhg importeren");
            eigen?.Start();
            int gemaakt = 0;
            foreach (DhGeElement element in Elementen(geom.Model3D.Cast<DhGeElement>()))
            {
                Extrusion vorm = MaakVorm(doc, element);
                if (vorm == null)
                    continue;
                // Both branches end in Zichtbaarheid, so solid and other elements get the same
                // scale-based visibility.
                vorm.SetVisibility(element is DhGeMassiefElement m ? GeefElementVisibility(m) : Zichtbaarheid(element));
                // Set only when the shape exposes a "Material" parameter; otherwise the lookup
                // yields null and nothing is set.
                if (materiaal != null)
                    vorm.LookupParameter("Material")?.Set(materiaal.Id);
                gemaakt++;
            }
            eigen?.Commit();
            // True only when at least one element produced an extrusion; skipped elements do not
            // count.
            return gemaakt > 0;
        }

        /// <summary> Alleen het materiaal: het hoofdmateriaal van de geometrie in het document. </summary>
        public bool ImportMaterialFromGeometrie(DhGeGeometrie geom, Document doc, out Material materiaal)
        {
            materiaal = GeefHoofdmateriaal(doc);
            return materiaal != null;
        }

        public static FamilyElementVisibility GeefElementVisibility(DhGeMassiefElement massief) => Zichtbaarheid(massief);

        // schalen 0-2 fijn, 4 gemiddeld, 6 en verder grof (zoals de batch conversie)
        static FamilyElementVisibility Zichtbaarheid(DhGeElement element)
        {
            var set = element.SchaalSet;
            // schaal(van, tot) tests the indices from van up to van + max(1, tot - van) - 1 that
            // lie below MaxAantal. For example, schaal(0, 3) tests 0, 1 and 2, and schaal(4, 5)
            // tests only 4. A set with only index 4 true therefore shows in Medium alone, while
            // index 3 or 5 alone shows at no level. A null set shows at all three levels.
            Func<int, int, bool> schaal = (van, tot) => Enumerable.Range(van, Math.Max(1, tot - van)).Any(i => i < DhGeSchaalSet.MaxAantal && set[i]);
            return new FamilyElementVisibility(FamilyElementVisibilityType.Model)
            {
                IsShownInFine = set == null || schaal(0, 3),
                IsShownInMedium = set == null || schaal(4, 5),
                IsShownInCoarse = set == null || schaal(6, DhGeSchaalSet.MaxAantal)
            };
        }

        static IEnumerable<DhGeElement> Elementen(IEnumerable<DhGeElement> lijst)
        {
            foreach (DhGeElement e in lijst)
            {
                // Placements are split and their parts run through Elementen again, so nested
                // placements end up as plain elements in model order.
                if (e is DhGeModelPlaatsing plaatsing)
                    foreach (var d in Elementen(plaatsing.Splits().Cast<DhGeElement>())) yield return d;
                else
                    yield return e;
            }
        }

        Extrusion MaakVorm(Document doc, DhGeElement element)
        {
            DhGePolygoon profiel;
            XYZ normaal;
            double lengte;
            // Only the first segment of the path counts, and only when it is a straight line
            // segment; a curved or missing path falls back to the bounding box.
            DhGeLijnSegment pad = (element as DhGe3DExtrusie)?.Pad?.Cast<DhGeSegment>().FirstOrDefault() as DhGeLijnSegment;
            if (pad != null && ((DhGe3DExtrusie)element).Basis?.GlobaleBuitenkant?.Count > 2)
            {
                // een extrusie langs een rechte lijn: de rand van de basis over de lengte van de lijn
                profiel = ((DhGe3DExtrusie)element).Basis.GlobaleBuitenkant.Copy() as DhGePolygoon;
                XYZ richting = DHGToRevit.NaarXYZ(pad.EindPunt) - DHGToRevit.NaarXYZ(pad.BeginPunt);
                normaal = richting.Normalize();
                lengte = pad.Lengte();
            }
            else
            {
                // Fallback: the rectangle of the bounding box at ZMin, extruded straight up along
                // BasisZ by its height; a box from Z 0 to 300 gives an extrusion of 300.
                DhGeBoundingBox bb = element.BoundingBox;
                if (bb == null) return null;
                profiel = new DhGePolygoon();
                profiel.Add(new DhGeLijnSegment(new DhGePunt(bb.XMin, bb.YMin, bb.ZMin), new DhGePunt(bb.XMax, bb.YMin, bb.ZMin)));
                profiel.Add(new DhGeLijnSegment(new DhGePunt(bb.XMax, bb.YMin, bb.ZMin), new DhGePunt(bb.XMax, bb.YMax, bb.ZMin)));
                profiel.Add(new DhGeLijnSegment(new DhGePunt(bb.XMax, bb.YMax, bb.ZMin), new DhGePunt(bb.XMin, bb.YMax, bb.ZMin)));
                profiel.Add(new DhGeLijnSegment(new DhGePunt(bb.XMin, bb.YMax, bb.ZMin), new DhGePunt(bb.XMin, bb.YMin, bb.ZMin)));
                normaal = XYZ.BasisZ;
                lengte = bb.ZMax - bb.ZMin;
            }
            // te dunne vormen laat Revit niet toe (zie de batch conversie)
            if (lengte < 1.6) return null;
            var rand = new CurveArray();
            foreach (DhGeSegment s in profiel)
            {
                Curve c = DhRevitDBBCommon.Annotation.DhRvLines.MaakCurve(s);
                if (c != null) rand.Append(c);
            }
            // Segments that MaakCurve cannot turn into a curve are dropped; with fewer than three
            // left there is no closed profile.
            if (rand.Size < 3) return null;
            var lussen = new CurveArrArray();
            lussen.Append(rand);
            XYZ oorsprong = DHGToRevit.NaarXYZ(profiel[0].BeginPunt);
            // The sketch plane passes through the profile's first point, with the extrusion
            // direction as its normal, so the profile must lie in that plane.
            SketchPlane vlak = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(normaal, oorsprong));
            return doc.FamilyCreate.NewExtrusion(true, lussen, vlak, ZenneZo.Utils.MToF(lengte));
        }

        Material GeefHoofdmateriaal(Document doc)
        {
            // Looks up the material name stored for HoofdmateriaalId. The first document material
            // whose name equals that name, or contains the Guid as text, is taken. Without a name
            // entry, only the Guid match remains.
            if (doc == null || HoofdmateriaalId == Guid.Empty) return null;
            string naam = BCBGrondstoffenEigenschappen != null && BCBGrondstoffenEigenschappen.TryGetValue(HoofdmateriaalId, out var g) ? g?.Naam : null;
            return new FilteredElementCollector(doc).OfClass(typeof(Material)).Cast<Material>()
                .FirstOrDefault(m => m.Name == naam || m.Name.Contains(HoofdmateriaalId.ToString()));
        }
    }
}
