/*
 * Describes a loggia floor junction against a facade and builds the preview shapes shown for it.
 * VoorbeeldWandVorm draws a sample wall: one vertical rectangle under the knot line is placed
 * twice, as outer and inner leaf, with thicknesses and the inner offset read from GhostWand, plus
 * a helper line, and the whole model is then lifted 1000. ExtraVloerVorm draws three horizontal
 * strips beside the knot line for floor finish, construction and insulation, each shifted by its
 * own setback and Offset(), plus a helper line. The identifier list and remaining overrides build
 * on their base versions.
 */
using System;
using System.Collections.Generic;
using DhGeometrie;
using DhStramien;

namespace Stramien.Gevel
{
    public class LoggiaAansluitingGevelEnVloer:DhKnooplijnVloer_Wand_Vloer
    {
        public LoggiaAansluitingGevelEnVloer(DhObject.DhInstantie inst):base(inst)
        { 
        }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            // Starting from the base list keeps the base identifiers, and the loggia floor
            // identifier is appended after them.
            List<Guid> retValue = base.OnderscheidendeDOIDs();
            retValue.Add(GalreLin.KNST.VloerLoggiaTegenGevelEnVloer);
            return retValue;
        }


        public override void SetPropertiesAndValues()
    	{
    		// Base setup runs first, so WallParent and FloorParent are read only after it has
    		// finished.
    		base.SetPropertiesAndValues();
    		
    		var wallParent = WallParent;
    		var floorParent = FloorParent;
        }
    	

    	protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
    	{
    		base.VerwerkKnoopGeometrie(doelGeometrie);
    	}

        protected override DhGeElementen VoorbeeldWandVorm(string code, string CodeLijnSegment)
        {
            DhGeLijnSegment lijn = new DhGeLijnSegment(StramienKnooplijn);
            DhGe3DModel retValue = new DhGe3DModel();

            // The rectangle spans the knot line and hangs 1000 below it along z, with its corners
            // in order around the outline.
            DhGePunten pts_buiten = new DhGePunten() {lijn.BeginPunt,lijn.EindPunt,lijn.EindPunt + new DhGePunt(0, 0, -1000),
                lijn.BeginPunt + new DhGePunt(0,0,-1000)};
            DhGePolygoon poly_buiten = new DhGePolygoon(pts_buiten);
            poly_buiten.Sluit();
            DhGe2DVlakvormigePlaatsing buitenblad = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(poly_buiten), new DhGeSchaalSet(true));
            // The face is extruded from 0 to minus the outer-leaf thickness.
            buitenblad.HoogteInfo = new DhGeHoogteInfo(0,-GhostWand.DikteBuitenBlad);
            retValue.Add(buitenblad);

            // The inner leaf reuses the same rectangle and is then shifted in y by Uitlijning;
            // with the default of 170 it lies 170 from the outer leaf.
            DhGe2DVlakvormigePlaatsing binnenblad = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(poly_buiten), new DhGeSchaalSet(true));
            binnenblad.HoogteInfo = new DhGeHoogteInfo(0,-GhostWand.DikteBinnenBlad);
            DhGeTransformatie trans = new DhGeTransformatie(new DhGePunt(0, GhostWand.Uitlijning, 0));
            binnenblad.Transformeer(trans);
            retValue.Add(binnenblad);

            // The helper line sits at fixed coordinates (x -1, z 0 to -1000), independent of the
            // knot line, and receives the same final lift as the leaves.
            DhGePunten begEind = new DhGePunten() { new DhGePunt(-1, 0, 0), new DhGePunt(-1, 0, -1000) };
            DhGe2DLijnvormigePlaatsing polylijn = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(begEind), new DhGeSchaalSet(true));
            polylijn.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            retValue.Add(polylijn);

            // Lifting everything 1000 in z makes the rectangles run from the knot line's height up
            // to 1000 above it, and the helper line run from z 0 to 1000.
            retValue.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, 1000)));
            return retValue;
        }

        protected override DhGeElementen ExtraVloerVorm(string vloerAfwerkingCode, string VloerConstructieCode, string IsolatieVlakCode, string CodeLijnSegment)
        {
            DhGeLijnSegment lijn = new DhGeLijnSegment(StramienKnooplijn);
            DhGe3DModel retValue = new DhGe3DModel();
            // This transformation is created once and applied to every strip and to the helper
            // line, so changing it moves the whole floor preview together.
            DhGeTransformatie trans = new DhGeTransformatie();

            // The rectangle reaches 1000 + T + O toward -y, where T is the setback and O is
            // Offset(); the shift below then moves it T - O toward +y. With T = 30 and O = 10, the
            // near edge lands 20 past the knot line and the far edge at -1020, so each strip is
            // 1000 + T wide.
            DhGePunten pts_buiten = new DhGePunten() {lijn.BeginPunt,lijn.EindPunt,lijn.EindPunt + new DhGePunt(0, -1000-TerugleggingVloerAfwerking()-Offset(),0),
                lijn.BeginPunt + new DhGePunt(0,-1000-TerugleggingVloerAfwerking()-Offset(),0)};
            DhGePolygoon poly_buiten = new DhGePolygoon(pts_buiten);
            poly_buiten.Sluit();
            poly_buiten.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerAfwerking()-Offset(), 0)));
            poly_buiten.Transformeer(trans);
            DhGe2DVlakvormigePlaatsing naarbuiten = new DhGe2DVlakvormigePlaatsing(vloerAfwerkingCode, new DhGeOppervlak(poly_buiten), new DhGeSchaalSet(true));
            naarbuiten.HoogteInfo = new DhGeHoogteInfo(0,AfwerkVloerDikte);
            retValue.Add(naarbuiten);

            DhGePunten pts_binnen = new DhGePunten() {lijn.BeginPunt,lijn.EindPunt,lijn.EindPunt + new DhGePunt(0, -1000-TerugleggingVloerConstructie()-Offset(),0),
                lijn.BeginPunt + new DhGePunt(0,-1000-TerugleggingVloerConstructie()-Offset(),0)};
            // The variable is reused here; the finish surface was already built from the previous
            // polygon.
            poly_buiten = new DhGePolygoon(pts_binnen);
            poly_buiten.Sluit();
            poly_buiten.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerConstructie()-Offset(), 0)));
            poly_buiten.Transformeer(trans);
            DhGe2DVlakvormigePlaatsing naarbinnen = new DhGe2DVlakvormigePlaatsing(VloerConstructieCode, new DhGeOppervlak(poly_buiten), new DhGeSchaalSet(true));
            naarbinnen.HoogteInfo = new DhGeHoogteInfo(0,VloerConstructieDikte);
            retValue.Add(naarbinnen);

            DhGePunten pts_dwars = new DhGePunten() {lijn.BeginPunt,lijn.EindPunt,lijn.EindPunt + new DhGePunt(0, -1000-TerugleggingVloerIsolatie()-Offset(),0),
                lijn.BeginPunt + new DhGePunt(0,-1000-TerugleggingVloerIsolatie()-Offset(),0)};
            poly_buiten = new DhGePolygoon(pts_dwars);
            poly_buiten.Sluit();
            poly_buiten.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerIsolatie()-Offset(), 0)));
            poly_buiten.Transformeer(trans);
            DhGe2DVlakvormigePlaatsing doorheen = new DhGe2DVlakvormigePlaatsing(IsolatieVlakCode, new DhGeOppervlak(poly_buiten), new DhGeSchaalSet(true));
            // Unlike the other strips, the insulation extrusion starts at the construction
            // thickness and runs down by the insulation thickness.
            doorheen.HoogteInfo = new DhGeHoogteInfo(VloerConstructieDikte,-VloerIsolatieDikte);
            retValue.Add(doorheen);

            // Coupling line at x -1 running 1000 toward -y, matching the depth of the floor strips.
            DhGePunten begEind = new DhGePunten() { new DhGePunt(-1, 0, 0), new DhGePunt(-1, -1000, 0) };
            // The line is marked as a drawing aid and is moved by trans, like the strips.
            DhGe2DLijnvormigePlaatsing polylijn = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(begEind), new DhGeSchaalSet(true));
            polylijn.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            polylijn.Transformeer(trans);
            retValue.Add(polylijn);

            return retValue;
        }
    }
}
