/*
 * Abstract base for floor-to-wall knot lines. It finds and caches the wall parent, and it reports
 * KnoopVloerWand as its identifying id. When it has no parent, it draws its stramien line as a
 * marker segment. The floor subclasses append their own id to the list returned here and read
 * WallParent to compute offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhDaken;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;
using FenteNia;
using LantaLio;
using GalreLin;
using Stramien.Geometrie;



namespace Stramien.Gevel {
    public abstract class DhKnooplijnVloer_Wand : DhKnooplijn {
        private DhInstantie mWallParent;
        public DhKnooplijnVloer_Wand(DhInstantie instantie) : base(instantie) {
            if (Analyseer()) { this.Analyseer(); }
        }
        protected DhInstantie WallParent {
            get {
                // Only a found parent is cached; a null lookup is repeated on each get.
                if (mWallParent == null) { mWallParent = GeefParentVanType(StructureItem.BuildingWalls); }
                return mWallParent;
            }
        }
        protected DhInstantie FloorParent { get { return GeefParentVanType(ParentTypes().FirstOrDefault()); } }
        public override List<Guid> OnderscheidendeDOIDs() {
            // A new list on each call, so subclasses can append their id without affecting other
            // results.
            return new List<Guid> { KNSO.KnoopVloerWand };
        }

        private bool Analyseer() {
            return true;
        }
        
        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie) {
            if (StramienKnooplijn != null) {
                var lijnsegment = new DhGeometrie.DhGeLijnSegment(StramienKnooplijn);
                
                if (Parent == null) {
                    // Registers the "lijnsegment" definition first, because the placement below
                    // refers to it by that name.
                    DhGeometrieBewerking.MaakBasisDefinitieLijnvormig("lijnsegment", doelGeometrie, null);
                    DhGe2DLijnvormigePlaatsing lijnsegInPars = new DhGeometrie.DhGe2DLijnvormigePlaatsing("lijnsegment", new DhGePolylijn(lijnsegment), new DhGeSchaalSet(true));
                    lijnsegInPars.WeergaveStatus = WeergaveStatusType.Markering;
                    doelGeometrie.Model3D.Add(lijnsegInPars as DhGeometrie.DhGe0DElement);
                }
            }
        }
    }
}
