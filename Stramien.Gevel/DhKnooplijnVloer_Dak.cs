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
using DorviNo;



namespace Stramien.Gevel {
    public abstract class DhKnooplijnVloer_Dak : DhKnooplijn {
        private DhInstantie mRoofParent;
        public DhKnooplijnVloer_Dak(DhInstantie instantie) : base(instantie) {
            // The base class Analyseer gates the local check, which always returns true.
            if (base.Analyseer()) { this.Analyseer(); }
        }
        public override List<Guid> OnderscheidendeDOIDs() {
            return new List<Guid> { KNSO.KnoopVloerDak };
        }
        private bool Analyseer() {
            return true;
        }
        public override List<Guid> ParentTypes() {
            return LayoutGuids;
        }
        protected DhInstantie RoofParent {
            get {
                // Cached after the first non-null lookup. While no roof parent exists, the search
                // repeats on each access.
                if (mRoofParent == null) { mRoofParent = GeefParentVanType(StructureItem.BuildingRoofs); }
                return mRoofParent;
            }
        }
        /// <summary>
        /// Not cached: looks up the parent of the first type in ParentTypes each time, with the
        /// default Guid when that list is empty.
        /// </summary>
        protected DhInstantie FloorParent { get { return GeefParentVanType(ParentTypes().FirstOrDefault()); } }



        /// <summary>
        /// Verwerk de constructie van deze knoop, met name plaatsen knooponderdelen en -details, wanneer dit object door MeubelMakerDotNet in state knoopInConstructie wordt geplaatst
        /// <remarks>
        /// Het object zelf is altijd Skeleton
        /// De Interieur Constructeur (en een paar anderen)doen iets met de Skeletons en dus met de stramienlijnen
        /// </remarks>
        /// </summary>
        /// <param name="doelGeometrie">het doelmodel waar geometrie wordt toegevoegd</param>  
        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie) {
            if (StramienKnooplijn != null) {
                var lijnsegment = new DhGeometrie.DhGeLijnSegment(StramienKnooplijn);
                
                // Only a junction without a parent draws its own line. The "lijnsegment"
                // definition is created first because the placement refers to it by that name.
                if (Parent == null) {
                    DhGeometrieBewerking.MaakBasisDefinitieLijnvormig("lijnsegment", doelGeometrie, null);
                    DhGe2DLijnvormigePlaatsing lijnsegInPars = new DhGeometrie.DhGe2DLijnvormigePlaatsing("lijnsegment", new DhGePolylijn(lijnsegment), new DhGeSchaalSet(true));
                    lijnsegInPars.WeergaveStatus = WeergaveStatusType.Markering;
                    doelGeometrie.Model3D.Add(lijnsegInPars as DhGeometrie.DhGe0DElement);
                }
            }
        }
    }
}
