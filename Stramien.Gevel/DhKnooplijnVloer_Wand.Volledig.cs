/*
 * Base for grid-line nodes joining a floor and a wall; it draws placeholder geometry for whichever
 * neighbour is missing. VerwerkKnoopGeometrie works only when the node has no Parent. It registers
 * surface and line definitions under fixed codes, then adds a preview wall when no facade or
 * common-wall parent is found and a preview floor when no floor parent is found, and it always
 * ends with the grid line as a hidden drawing aid. The preview shapes come from StramienKnooplijn,
 * GhostWand's leaf thicknesses and the shell thickness properties. Subclasses can move floor
 * layers back through the virtual Teruglegging and Offset methods.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using Stramien.Ruimte;
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel.Grid;

namespace Stramien.Gevel
{
    public abstract class DhKnooplijnVloer_Wand : DhKnooplijn
    {
        /// <summary>
        /// Cache for WallParent; a null value means no wall parent was found yet and makes the next
        /// read search again.
        /// </summary>
        protected DhInstantie mWallParent;
        public DhKnooplijnVloer_Wand(DhInstantie instantie) : base(instantie)
        {
            // The private Analyseer below runs only when the base analysis succeeds. GhostWand is
            // created afterwards in either case and supplies the leaf thicknesses and alignment
            // used by the preview wall.
            if (base.Analyseer())
            {
                Analyseer();
            }

            GhostWand = new DhKnooplijnVoorbeeldWand();
        }

        /// <summary>
        /// Of the subclasses shown, the floor-wall-floor node replaces this list, and only the
        /// balcony node builds on its own base's list.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            return new List<Guid> { GalreLin.KNSO.KnoopVloerWand };
        }

        private bool Analyseer()
        {
            return true;
        }


        /// <summary>
        /// Setbacks per floor layer, zero by default. In VoorbeeldVloerVorm each one shortens its
        /// layer's 1000-unit depth and shifts the layer by the same amount along Y, so the far edge
        /// stays put. Example: a setback of 50 gives depth 950 shifted by 50, spanning y 50 to
        /// 1000.
        /// </summary>
        public virtual double TerugleggingVloerAfwerking() { return 0; }
        public virtual double TerugleggingVloerConstructie() { return 0; }
        public virtual double TerugleggingVloerIsolatie() { return 0; }

        public override List<Guid> ParentTypes()
        {
            return LayoutGuids;
        }
        /// <summary>
        /// Subtracted both from each layer's depth and from its shift, so a nonzero value moves the
        /// far edge by twice its amount: Offset 20 with no setback gives depth 980 shifted by -20,
        /// spanning y -20 to 960.
        /// </summary>
        public virtual double Offset()
        {
            return 0;
        }
        /// <summary>
        /// The first two thicknesses are each other's negatives. With SchilDikte 300 and
        /// SchilUitlijning 100, the finish floor gets 200 and the construction gets -200. The
        /// insulation thickness is fixed at 100.
        /// </summary>
        protected double AfwerkVloerDikte { get => SchilDikte - SchilUitlijning; }
        protected double VloerConstructieDikte { get => SchilUitlijning - SchilDikte; }
        protected double VloerIsolatieDikte { get => 100;}
        protected DhInstantie WallParent
        {
            get
            {
                if (mWallParent == null)
                {
                    // Facades are searched first, and common walls only when no facade parent
                    // exists; if neither is found the field stays null.
                    mWallParent = GeefParentVanType(GalreLin.StructureItem.BuildingFacades);
                    if ( mWallParent == null )
                    {
                        mWallParent = GeefParentVanType(GalreLin.StructureItem.BuildingCommonWalls);
                    }
                }
                return mWallParent;
            }
        }
        protected DhInstantie FloorParent
        {
            get
            {
                // Not cached: each read repeats the lookup, using only the first entry of
                // ParentTypes.
                return GeefParentVanType(ParentTypes().FirstOrDefault());
            }
        }
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Without a grid line there is nothing to build previews from, so nothing is drawn.
            if (StramienKnooplijn == null)
                return;
            DhGeLijnSegment GhostLine = new DhGeLijnSegment(StramienKnooplijn);
            // Previews and the grid-line aid are drawn only for a node without a Parent.
            if (Parent == null)
            {
                DhGeTekenStijl WandBinnenVlakStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakBinnenKleur, true);
                DhGeTekenStijl VloerVlakStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakVlakKleur, true);
                DhGeTekenStijl VloerConstructieStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakConstructieKleur, true);
                DhGeTekenStijl VloerIsolatieStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakIsolatieKleur, true);
                // The placements built by the preview methods refer to these codes, which the
                // following calls register together with their styles.
                string CodeWandVlak = "wandvlak";
                string CodeVloerVlak = "vloervlak";
                string CodeVloerConstructie = "vloerconstructie";
                string CodeVloerIsolatie = "vloerisolatie";
                string CodeLijnSegment = "lijnsegment";
                DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(CodeWandVlak, doelGeometrie, WandBinnenVlakStijl);
                DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(CodeVloerVlak, doelGeometrie, VloerVlakStijl);
                DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(CodeVloerConstructie, doelGeometrie, VloerConstructieStijl);
                DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(CodeVloerIsolatie, doelGeometrie, VloerIsolatieStijl);

                DhGeometrieBewerking.MaakBasisDefinitieLijnvormig(CodeLijnSegment, doelGeometrie, null);
                
                // The wall and floor previews are decided independently, so either, both or
                // neither can be added, depending on which parents are missing.
                if (WallParent == null)
                {
                    doelGeometrie.Model3D.AddRange(VoorbeeldWandVorm(CodeWandVlak, CodeLijnSegment));
                }

                if (FloorParent == null)
                {
                    doelGeometrie.Model3D.AddRange(VoorbeeldVloerVorm(CodeVloerVlak, CodeVloerConstructie, CodeVloerIsolatie, CodeLijnSegment));
                }

                DhGeometrieBewerking.MaakBasisDefinitieLijnvormig(CodeLijnSegment, doelGeometrie, null);
                // The grid line itself is added in every drawn case, after whichever previews were
                // added.
                DhGe2DLijnvormigePlaatsing LinePart2 = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(GhostLine), new DhGeSchaalSet());
                LinePart2.WeergaveStatus = WeergaveStatusType.Tekenhulp; //Lijnsegment niet weergeven
                doelGeometrie.Model3D.Add(LinePart2);
            }
        }

        protected DhKnooplijnVoorbeeldWand GhostWand { get; set; }
        /// <summary>
        /// Builds a 1000-unit vertical rectangle below the grid line and places it twice. The first
        /// placement uses the outer-leaf thickness; the second uses the inner-leaf thickness and is
        /// shifted along Y by GhostWand.Uitlijning. A guide line at x = -1 from z 0 to -1000 is
        /// added as a drawing aid.
        /// </summary>
        protected virtual DhGeElementen VoorbeeldWandVorm(string code, string CodeLijnSegment)
        {
            DhGeLijnSegment GhostLine = new DhGeLijnSegment(StramienKnooplijn);
            DhGe3DModel Model = new DhGe3DModel();
            {
                //Achterzijde wand
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(GhostLine.BeginPunt);
                    punten.Add(GhostLine.EindPunt);
                    punten.Add(GhostLine.EindPunt + new DhGePunt(0, 0, -1000));
                    punten.Add(GhostLine.BeginPunt + new DhGePunt(0, 0, -1000));
                    DhGePolygoon polygoon = new DhGePolygoon(punten);
                    polygoon.Sluit();

                    DhGe2DVlakvormigePlaatsing polyline2dBuiten = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
                    polyline2dBuiten.HoogteInfo = new DhGeHoogteInfo(0, -GhostWand.DikteBuitenBlad);
                    Model.Add(polyline2dBuiten);

                    DhGe2DVlakvormigePlaatsing polyline2dBinnen = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
                    polyline2dBinnen.HoogteInfo = new DhGeHoogteInfo(0, -GhostWand.DikteBinnenBlad);
                    {
                        DhGeTransformatie halfwayTrns = new DhGeTransformatie(new DhGePunt(0, GhostWand.Uitlijning, 0));
                        polyline2dBinnen.Transformeer(halfwayTrns);
                    }
                    Model.Add(polyline2dBinnen);
                }
                //voorzijde wand
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(new DhGePunt(-1, 0, 0));
                    punten.Add(new DhGePunt(-1, 0, -1000));

                    DhGe2DLijnvormigePlaatsing LinePart1 = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(punten), new DhGeSchaalSet());
                    LinePart1.WeergaveStatus = WeergaveStatusType.Tekenhulp; //Lijnsegment niet weergeven
                    Model.Add(LinePart1);
                }
                // Lifting the whole model by 500 centres the 1000-unit wall on the grid line: for
                // a line at z = 0 it spans z 500 to -500.
                Model.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, 500)));
            }
            return Model;
        }

        /// <summary>
        /// Builds three floor layers from rectangles that run up to 1000 units along Y from the
        /// grid line, each trimmed by its own setback and by Offset. It also adds a guide line at x
        /// = -1 from y 0 to 1000 as a drawing aid.
        /// </summary>
        protected virtual DhGeElementen VoorbeeldVloerVorm(string vloerAfwerkingCode, string VloerConstructieCode, string IsolatieVlakCode, string CodeLijnSegment)
        {
            DhGeLijnSegment GhostLine = new DhGeLijnSegment(StramienKnooplijn);
            DhGe3DModel Model = new DhGe3DModel();
            DhGeTransformatie VloerTransf = new DhGeTransformatie();
            {
                //AfwerkvloerVlak
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(GhostLine.BeginPunt);
                    punten.Add(GhostLine.EindPunt);
                    punten.Add(GhostLine.EindPunt + new DhGePunt(0, 1000 - TerugleggingVloerAfwerking() - Offset(), 0));
                    punten.Add(GhostLine.BeginPunt + new DhGePunt(0, 1000 - TerugleggingVloerAfwerking() - Offset(), 0));
                    DhGePolygoon polygoon = new DhGePolygoon(punten);
                    polygoon.Sluit();

                    polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerAfwerking() - Offset(), 0)));
                    polygoon.Transformeer(VloerTransf);

                    DhGe2DVlakvormigePlaatsing polyline2d = new DhGe2DVlakvormigePlaatsing(vloerAfwerkingCode, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
                    // The finish layer takes AfwerkVloerDikte as its height value, while the
                    // construction layer below takes VloerConstructieDikte.
                    polyline2d.HoogteInfo = new DhGeHoogteInfo(0, AfwerkVloerDikte);
                    Model.Add(polyline2d);
                }
                //Vloerconstructie
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(GhostLine.BeginPunt);
                    punten.Add(GhostLine.EindPunt);
                    punten.Add(GhostLine.EindPunt + new DhGePunt(0, 1000 - TerugleggingVloerConstructie() - Offset(), 0));
                    punten.Add(GhostLine.BeginPunt + new DhGePunt(0, 1000 - TerugleggingVloerConstructie() - Offset(), 0));
                    DhGePolygoon polygoon = new DhGePolygoon(punten);
                    polygoon.Sluit();

                    polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerConstructie() - Offset(), 0)));
                    polygoon.Transformeer(VloerTransf);

                    DhGe2DVlakvormigePlaatsing polyline2d = new DhGe2DVlakvormigePlaatsing(VloerConstructieCode, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
                    polyline2d.HoogteInfo = new DhGeHoogteInfo(0, VloerConstructieDikte);
                    Model.Add(polyline2d);
                }
                //Vloerisolatie
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(GhostLine.BeginPunt);
                    punten.Add(GhostLine.EindPunt);
                    punten.Add(GhostLine.EindPunt + new DhGePunt(0, 1000 - TerugleggingVloerIsolatie() - Offset(), 0));
                    punten.Add(GhostLine.BeginPunt + new DhGePunt(0, 1000 - TerugleggingVloerIsolatie() - Offset(), 0));
                    DhGePolygoon polygoon = new DhGePolygoon(punten);
                    polygoon.Sluit();

                    polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerIsolatie() - Offset(), 0)));
                    polygoon.Transformeer(VloerTransf);

                    DhGe2DVlakvormigePlaatsing polyline2d = new DhGe2DVlakvormigePlaatsing(IsolatieVlakCode, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
                    // The insulation starts at VloerConstructieDikte and takes the fixed thickness
                    // of 100, negated.
                    polyline2d.HoogteInfo = new DhGeHoogteInfo(VloerConstructieDikte, -VloerIsolatieDikte);
                    Model.Add(polyline2d);
                }
                //voorzijde wand
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(new DhGePunt(-1, 0, 0));
                    punten.Add(new DhGePunt(-1, 1000, 0));

                    DhGe2DLijnvormigePlaatsing LinePart1 = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(punten), new DhGeSchaalSet());
                    LinePart1.WeergaveStatus = WeergaveStatusType.Tekenhulp; //Lijnsegment niet weergeven
                    LinePart1.Transformeer(VloerTransf);
                    Model.Add(LinePart1);
                }
            }
            return Model;
        }
       
    }
}
