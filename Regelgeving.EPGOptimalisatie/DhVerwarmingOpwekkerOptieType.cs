/*
 * Option type bound to EPGOptimalisatieOptieType.VerwarmingOpwekker through the base constructor,
 * with Naam set in the constructor.
 */
namespace Regelgeving.EPGOptimalisatie
{
    public class DhVerwarmingOpwekkerOptieType : SelvaToOptieType
    {
        public DhVerwarmingOpwekkerOptieType() :
            base(EPGOptimalisatieOptieType.VerwarmingOpwekker)
        {
            Naam = "Verwarming opwekker";
        }
    }
}
