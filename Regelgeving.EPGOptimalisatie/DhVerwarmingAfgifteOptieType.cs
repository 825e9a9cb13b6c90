/*
 * Option type for heating emission, tied to the VerwarmingAfgifte kind, with its display name.
 */
namespace Regelgeving.EPGOptimalisatie
{
   public class DhVerwarmingAfgifteOptieType : SelvaToOptieType
   {
      #region Constructie

      public DhVerwarmingAfgifteOptieType()
         : base(EPGOptimalisatieOptieType.VerwarmingAfgifte)
      {
         Naam = "Verwarming afgifte";
      }

      #endregion
   }
}
