/*
 * Defines the DoucheWarmteTerugwinning option kind by passing its enum value to the base and
 * setting its Naam.
 */
namespace Regelgeving.EPGOptimalisatie
{
    public class DhDoucheWarmteTerugwinningOptieType : SelvaToOptieType
    {
        public DhDoucheWarmteTerugwinningOptieType() : base(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning)
        {
            this.Naam = "Douche warmteterugwinning";

        }


    }
}
