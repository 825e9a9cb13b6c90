using System.Linq;
using DhDaken;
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

        /// <summary>
        /// Zet een nieuwe paneelverdeling met het paneel, de verdeling en het te vullen vlak op de eerste vulling
        /// van het dakvlak (of op het dakvlak zelf zonder vulling); een bestaande paneelverdeling daar wordt ontkoppeld.
        /// </summary>
        public void ZetOppervlakVoorZonnepanelen(DhInstantie paneel, DhZonnepaneelVlakVerdeling verdeling, DhGeOppervlak oppervlak, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie vulling = InstanceTree.GetSubInstances(Instantie, StructureItem.ConstructionFillings).FirstOrDefault() ?? Instantie;
            foreach (DhInstantie oud in InstanceTree.GetSubInstances(vulling, StructureItem.SolarPanels).ToList())
                buildingModel.OntkoppelInstantie(oud.ObjectId, StructureItem.SolarPanels, vulling.ObjectId);
            DhInstantie layout = DhInstanceCreator.InstantiatePVSystemPanelLayoutPart(buildingModel, searchModel);
            buildingModel.KoppelInstantie(layout.ObjectId, StructureItem.SolarPanels, vulling.ObjectId);
            foreach (DhInstantie oud in InstanceTree.GetSubInstances(layout, StructureItem.PartPanel).ToList())
                buildingModel.OntkoppelInstantie(oud.ObjectId, StructureItem.PartPanel, layout.ObjectId);
            buildingModel.KoppelInstantie(paneel.ObjectId, StructureItem.PartPanel, layout.ObjectId);
            verdeling.SchrijfEigenschappen(layout);
            DhZonnePanelen.SchrijfPanelenLocatie(oppervlak, layout);
        }
    }
}
