/*
 * Converts one Revit element to the geometry model. It picks one of the conversion methods of
 * DhWCElementNaarDhg by the element's runtime type and wraps that method's bool in a DhResultaat.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using DhRevitDBBCommon;
using LorsaLin;
using Wall = Autodesk.Revit.DB.Wall;

namespace DhExportNaarDhg
{
    public partial class DhWCElementNaarDhg
    {
        /// <summary>
        /// Zet één element om naar de geometrie via de omzetting van zijn soort. Wanden gaan als
        /// lijnvormige plaatsing, kozijnen via hun catalogusdefinitie. Andere soorten voegen niets toe.
        /// </summary>
        public DhResultaat ElementNaarDhg(Document doc, Element element, DhGeGeometrie Geom, DhGeElementen DhElementen, string ProjModModel)
        {
            // Stays false for element types that no branch handles.
            bool gelukt = false;
            // The order of the tests matters: a FamilyInstance that RevitBCBFilters marks as a
            // kozijn or door family is caught before the general FamilyInstance branch, and an
            // element matching several tests goes only to the first.
            if (element is Grid)
                gelukt = GridNaarDhg(doc, (Grid)element, Geom, DhElementen, ProjModModel);
            else if (element is FamilyInstance && (RevitBCBFilters.IsBCBKozijnFam((FamilyInstance)element) || RevitBCBFilters.IsBCBDoorFam((FamilyInstance)element)))
                gelukt = BCBKozijnNaarDhg(doc, (FamilyInstance)element, Geom, DhElementen, ProjModModel);
            else if (element is FamilyInstance)
                gelukt = FamilyInstanceNaarDhg(doc, (FamilyInstance)element, Geom, DhElementen, ProjModModel);
            else if (element is Wall)
                gelukt = WallNaarDhLijnvormig(doc, (Wall)element, Geom, DhElementen);
            else if (element is Floor)
                gelukt = VloerNaarDh(doc, (Floor)element, Geom, DhElementen);
            else if (element is RoofBase)
                gelukt = RoofNaarDh(doc, (RoofBase)element, Geom, DhElementen);
            else if (element is SpatialElement)
                gelukt = RuimtelijkElementNaarDh(doc, (SpatialElement)element, Geom, DhElementen);
            else if (element is Dimension)
                gelukt = DimensionNaarDh(doc, (Dimension)element, DhElementen);
            else if (element is Group)
                gelukt = GroepNaarDh(doc, (Group)element, Geom, DhElementen, ProjModModel);
            // Example: a Revit Level matches no branch, so the result is built from false.
            return new DhResultaat(gelukt);
        }
    }
}
