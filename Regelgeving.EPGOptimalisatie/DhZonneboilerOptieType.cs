/*
 * Defines the Zonneboiler option kind by passing its enum value to the base and setting its Naam.
 */
using Regelgeving.EPGOptimalisatie;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhZonneboilerOptieType : SelvaToOptieType
    {
        public DhZonneboilerOptieType() : base(EPGOptimalisatieOptieType.Zonneboiler)
        {
            this.Naam = "Zonneboiler";
        }
    }

}
