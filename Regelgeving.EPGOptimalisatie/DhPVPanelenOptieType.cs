/*
 * Default option type for PV panels, registered under PVPanelen with the name "PV-Panelen".
 */
namespace Regelgeving.EPGOptimalisatie
{
    public class DhPVPanelenOptieType: SelvaToOptieType
    {
        public DhPVPanelenOptieType() 
            : base(EPGOptimalisatieOptieType.PVPanelen)
        {
            Naam = "PV-Panelen";
        }
    }
}
