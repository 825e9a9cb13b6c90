/*
 * Defines the TapwaterAfgifte option kind and sets its Naam.
 */
namespace Regelgeving.EPGOptimalisatie
{
    public class DhTapwaterAfgifteOptieType : SelvaToOptieType
    {
        public DhTapwaterAfgifteOptieType() : base(EPGOptimalisatieOptieType.TapwaterAfgifte)
        {
            this.Naam = "Tapwater afgifte";
        }
    }
}
