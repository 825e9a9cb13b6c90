/*
 * Defines the VentilatieVoorziening option kind by passing its enum value to the base and setting
 * its Naam.
 */
namespace Regelgeving.EPGOptimalisatie
{
    public class DhVentilatieVoorzieningOptieType : SelvaToOptieType
    {
        public DhVentilatieVoorzieningOptieType() : base(EPGOptimalisatieOptieType.VentilatieVoorziening)
        {
            this.Naam = "Ventilatie voorziening";
        }
    }
}
