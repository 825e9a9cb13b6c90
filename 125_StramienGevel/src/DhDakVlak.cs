using System.Linq;
using DhGeometrie;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using GalreLin;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een dakvlak.
    /// </summary>
    public class DhDakVlak : DhConstructieDeel
    {
        public DhDakVlak(DhInstantie instantie) : base(instantie) { }

        public DhGeOppervlak GeefOppervlakVoorZonnepanelen()
        {
            return GeefOppervlakVoorZonnepanelen(Geometrie());
        }

        /// <summary>
        /// Koppelt de paneelverdelingen van de constructies van het dakvlak aan het PV-systeem. Zonder PV-systeem
        /// wordt het systeem genomen waaraan al een paneelverdeling van dit dakvlak hangt; is er geen, dan gebeurt er niets.
        /// </summary>
        public static void ConnectPVSystemToPanels(DhInstantie roof, DhInstantie pvSystem, DhInstantie buildingInstance, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var panelLayouts = InstanceTree.GetSubInstances(roof, StructureItem.ConstructionFillings)
                .SelectMany(c => InstanceTree.GetSubInstances(c, StructureItem.SolarPanels)).ToList();
            pvSystem = pvSystem ?? panelLayouts.SelectMany(InstanceTree.GetParents)
                .FirstOrDefault(p => p != null && p.GeefDeelObjectIds().Contains(BDSO.PVSysteem));
            if (pvSystem == null) return;
            foreach (DhInstantie panelLayout in panelLayouts)
            {
                if (!InstanceTree.GetSubInstances(pvSystem, StructureItem.Panels).Any(p => p.ObjectId == panelLayout.ObjectId))
                    buildingModel.KoppelInstantie(panelLayout.ObjectId, StructureItem.Panels, pvSystem.ObjectId);
            }
        }
    }
}
