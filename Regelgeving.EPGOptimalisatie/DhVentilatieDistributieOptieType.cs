using System;

namespace Regelgeving.EPGOptimalisatie
{
   /// <summary>
   /// Type van de optie ventilatie distributie.
   /// De optie is gebonden aan een distributie.
   /// De optie wordt gebruikt om het luchtdichtheidsklasse te bepalen dat van toepassing is op de distributiekanalen.
   /// </summary>
   public class DhVentilatieDistributieOptieType : SelvaToOptieType
   {
      /// <summary>
      /// Default constructor
      /// </summary>
      public DhVentilatieDistributieOptieType():base(EPGOptimalisatieOptieType.VentilatieDistributie)
      {
         // Display name of this option type; the option kind itself is fixed by the base
         // constructor as VentilatieDistributie.
         Naam = "Ventilatie distributie";
      }
   }
}
