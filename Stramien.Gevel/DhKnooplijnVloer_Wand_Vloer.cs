/*
 * Extends the floor-wall node to one with floor on both sides of the wall. Its id list holds only
 * its own node id, and its property setup is empty. Geometry drawing follows the base layout,
 * except that all previews depend on the wall parent alone. When no wall parent is found, it adds
 * the preview wall, the base preview floor and an extra construction layer on the opposite side of
 * the grid line. A floor parent is not checked here.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using System;
using System.Collections.Generic;
using DhGebouwModel.Grid;

namespace Stramien.Gevel
{
    public abstract class DhKnooplijnVloer_Wand_Vloer : DhKnooplijnVloer_Wand
    {
        public DhKnooplijnVloer_Wand_Vloer(DhInstantie inst) : base(inst)
        {
            // The base constructor has already run its own analysis and created GhostWand before
            // this point.
            if (Analyseer())
            {
                Analyseer();
            }
        }

        /// <summary>
        /// Replaces the base list instead of adding to it, so the floor-wall node id is not
        /// included.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            return new List<Guid> { GalreLin.KNSO.KnoopVloer_wand_vloer };
        }
        private bool Analyseer()
        {
            return true;
        }

        /// <summary>
        /// Adds no properties or values, so the balcony node's call to base here does nothing
        /// before it reads its parents.
        /// </summary>
        public override void SetPropertiesAndValues()
        {
        }
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            if (StramienKnooplijn == null)
                return;
            DhGeLijnSegment GhostLine = new DhGeLijnSegment(StramienKnooplijn);

            if (Parent == null)
            {
                DhGeTekenStijl WandBinnenVlakStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakBinnenKleur, true);
                DhGeTekenStijl VloerVlakStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakVlakKleur, true);
                DhGeTekenStijl VloerConstructieStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakConstructieKleur, true);
                DhGeTekenStijl VloerIsolatieStijl = DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakIsolatieKleur, true);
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

                
                    // Unlike the base, the floor previews here depend on the wall parent and not
                    // on FloorParent: with no wall parent all three preview groups are added,
                    // otherwise none are.
                    if (WallParent == null)
                    {
                    doelGeometrie.Model3D.AddRange(VoorbeeldWandVorm(CodeWandVlak, CodeLijnSegment));
                    doelGeometrie.Model3D.AddRange(VoorbeeldVloerVorm(CodeVloerVlak, CodeVloerConstructie, CodeVloerIsolatie, CodeLijnSegment));
                    doelGeometrie.Model3D.AddRange(ExtraVloerVorm(CodeVloerVlak, CodeVloerConstructie, CodeVloerIsolatie, CodeLijnSegment));
                    }
                DhGeometrieBewerking.MaakBasisDefinitieLijnvormig(CodeLijnSegment, doelGeometrie, null);

                // The grid line is added whenever Parent is null, even when a found wall parent
                // suppressed every preview.
                DhGe2DLijnvormigePlaatsing LinePart2 = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(GhostLine), new DhGeSchaalSet());
                LinePart2.WeergaveStatus = WeergaveStatusType.Tekenhulp; //Lijnsegment niet weergeven
                doelGeometrie.Model3D.Add(LinePart2);
            }
        }

            /// <summary>
            /// Mirrors the construction layer of VoorbeeldVloerVorm onto the negative Y side. The
            /// rectangle runs -1000 - setback - Offset from the grid line and is then shifted by
            /// setback - Offset. Example: setback 50 and Offset 0 give depth -1050 shifted by 50,
            /// spanning y 50 to -1000. The placement takes its definition code from the second
            /// argument, which the caller fills with the construction code.
            /// </summary>
            protected virtual DhGeElementen ExtraVloerVorm(string vloerAfwerkingCode, string code, string IsolatieVlakCode, string CodeLijnSegment)
            {
                DhGeLijnSegment GhostLine = new DhGeLijnSegment(StramienKnooplijn);
                DhGe3DModel Model = new DhGe3DModel();
                DhGeTransformatie VloerTransf = new DhGeTransformatie();
                {
                   //Vloerconstructie
                    {
                        DhGePunten punten = new DhGePunten();
                        punten.Add(GhostLine.BeginPunt);
                        punten.Add(GhostLine.EindPunt);
                        punten.Add(GhostLine.EindPunt + new DhGePunt(0, -1000 - TerugleggingVloerConstructie() - Offset(), 0));
                        punten.Add(GhostLine.BeginPunt + new DhGePunt(0, -1000 - TerugleggingVloerConstructie() - Offset(), 0));
                        DhGePolygoon polygoon = new DhGePolygoon(punten);
                        polygoon.Sluit();

                        polygoon.Transformeer(new DhGeTransformatie(new DhGePunt(0, TerugleggingVloerConstructie() - Offset(), 0)));
                        polygoon.Transformeer(VloerTransf);

                        DhGe2DVlakvormigePlaatsing polyline2d = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
                        // Uses the same height value as the base construction layer, so the layers
                        // on both sides of the wall get the same construction thickness.
                        polyline2d.HoogteInfo = new DhGeHoogteInfo(0, VloerConstructieDikte);
                        Model.Add(polyline2d);
                }
            }
                return Model;
            }
        }
 }
