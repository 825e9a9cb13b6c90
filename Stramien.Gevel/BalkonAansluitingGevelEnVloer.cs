/*
 * Models the node where a balcony meets a facade and a floor, built on the floor-wall-floor node.
 * It adds a balcony parent that is looked up once found and then cached, and appends a
 * balcony-specific id to the distinguishing ids. It redraws the preview wall without the vertical
 * lift the base applies. Geometry processing is left to the base, which calls this preview wall
 * when no wall parent exists.
 */
using System;
using System.Collections.Generic;
using DhObject;
using Stramien.Ruimte;
using GalreLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
namespace Stramien.Gevel
{
    public class BalkonAansluitingGevelEnVloer : DhKnooplijnVloer_Wand_Vloer
    {
        /// <summary>
        /// Cache for BalconyParent; it stays null while no balcony parent is found, so the lookup
        /// is retried on every read until one exists.
        /// </summary>
        protected DhInstantie mBalconyParent;
        public BalkonAansluitingGevelEnVloer(DhInstantie inst) : base(inst)
        {
        }

        protected DhInstantie BalconyParent
        {
            get
            {
                if (mBalconyParent == null)
                {
                    mBalconyParent = GeefParentVanType(StructureItem.BuildingBalconies);
                }
                return mBalconyParent;
            }
        }

        /// <summary>
        /// The direct base returns a fresh list holding only the floor-wall-floor node id, so the
        /// result has two entries: that id followed by the balcony connection id.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            var list = base.OnderscheidendeDOIDs();
            list.Add(GalreLin.KNST.BalkonAansluitingGevelEnVloer);
            return list;
        }

        /// <summary>
        /// The direct base override is empty. Reading the three parents into discards forces their
        /// lookups now; WallParent and BalconyParent store what they find, while FloorParent
        /// repeats its lookup on each read.
        /// </summary>
        public override void SetPropertiesAndValues()
        {
            base.SetPropertiesAndValues();
            var _ = base.WallParent;
            var __ = BalconyParent;
            var ___ = base.FloorParent;
        }
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            base.VerwerkKnoopGeometrie(doelGeometrie);

        }

        protected override DhGeElementen VoorbeeldWandVorm(string code, string CodeLijnSegment)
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
                // A zero translation leaves the wall where it was built: for a grid line at z = 0
                // it spans z 0 to -1000, whereas the base version lifts it by 500 to span 500 to
                // -500.
                Model.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, 0)));
            }
            return Model;
        }
    }
}
