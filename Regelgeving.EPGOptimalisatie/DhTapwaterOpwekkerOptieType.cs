/*
 * Option type for tap-water generators, tied to the TapwaterOpwekker kind.
 */
namespace Regelgeving.EPGOptimalisatie
{
   public class DhTapwaterOpwekkerOptieType : SelvaToOptieType
   {
      public DhTapwaterOpwekkerOptieType() : base(EPGOptimalisatieOptieType.TapwaterOpwekker)
      {
         Naam = "Tapwater opwekker";
      }
   }
}
