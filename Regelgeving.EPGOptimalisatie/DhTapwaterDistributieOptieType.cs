/*
 * Defines the TapwaterDistributie option kind by passing its enum value to the base and setting
 * its Naam.
 */
using DhGebouwModel;


namespace Regelgeving.EPGOptimalisatie
{
    public class DhTapwaterDistributieOptieType : SelvaToOptieType
    {
        public DhTapwaterDistributieOptieType() : base(EPGOptimalisatieOptieType.TapwaterDistributie)
        {
            this.Naam = "Tapwater distributie";
        }
    }
}
