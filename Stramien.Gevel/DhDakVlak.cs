using System.Collections.Generic;
using System.Linq;
using DhDaken;
using DhGeometrie;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrieBewerkingen;
using Stramien.Geometrie;
using DhObject;
using GalreLin;
using Stramien.Ruimte;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een dakvlak.
    /// </summary>
    public class DhDakVlak : DhConstructieDeel
    {
        public DhDakVlak(DhInstantie instantie) : base(instantie) { }

        /// <summary>Its room constructions bound rooms as a roof.</summary>
        public override List<DhRuimteConstructie> GeefRuimteConstructies(DhGeTransformatie Trans = null)
        {
            var lijst = base.GeefRuimteConstructies(Trans);
            lijst?.ForEach(r => r.Type = DhRuimteConstructie.ConstructieType.Dak);
            return lijst;
        }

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

        /// <summary>
        /// Zet de helling van het dakvlak op de schoorstenen erin, zodat hun frames de dakhoek volgen.
        /// </summary>
        public static void UpdateChimneyFrames(DhInstantie roof, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            if (roof.Items[Property.ConstructionInclination] == null) return;
            double helling = roof.GeefEigenschapWaarde(Property.ConstructionInclination, 0.0, true, true);
            foreach (DhInstantie schoorsteen in InstanceTree.GetSubInstances(roof, StructureItem.ConstructionPhysicalObjects))
                if (schoorsteen.Items[StructureItem.BuildingPartChimneyFrame] != null)
                    schoorsteen.Set(Property.BuildingPartInclination, helling);
        }

        /// <summary>
        /// Brengt de dakgeometrie met de transformatie naar de woning en snijdt die op snijvlakHoogte tot de
        /// plattegrond naam. Null als de update geen sneden vraagt.
        /// </summary>
        public static DhGeGeometrie CreateRoofPlanViewsFromGeometrie(DhInstantie roof, DhGeGeometrie geometrie, double snijvlakHoogte, DhGeTransformatie transformatie, string naam)
        {
            var update = DhUpdateContext.Top();
            if (update != null && !update.CreateSectionsAndViews) return null;
            foreach (DhGeElement e in geometrie.Model3D)
                e.Transformeer(transformatie);
            var converter = new Dh3DNaar2DAanzichtConverter(geometrie) { IsDoorsnedeAanzicht = true };
            converter.ZetAanzichtRichting(SnedeType.BovenAanzicht);
            converter.SnedeHoogte = snijvlakHoogte;
            converter.CreatePlanView(GridConstructionCreator.FindOrCreatePlanView(geometrie, naam), true);
            return geometrie;
        }
    }
}
