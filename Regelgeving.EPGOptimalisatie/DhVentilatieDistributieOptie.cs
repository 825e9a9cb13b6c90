using DhGebouwModel;
using Regelgeving.NEN8088;
using System;

namespace Regelgeving.EPGOptimalisatie
{

   /// <summary>
   /// Optie die bepaald welk luchtdichtheidsklasse van toepassing is op een gegeven distributie.
   /// De optie is gebonden aan een distributie.
   /// De optie wordt gebruikt om het luchtdichtheidsklasse te bepalen dat van toepassing is op de distributiekanalen.
   /// </summary>
   public class DhVentilatieDistributieOptie : SelvaToOptie
   {
      #region Eigenschappen

      /// <summary>
      /// Luchtdichtheidsklasse die op een distributie van toepassing is.
      /// </summary>
      private LuchtdichtheidsklasseEnum mLuchtdichtheidsKlasse;

      #endregion

      /// <summary>
      /// Constructor.
      /// </summary>
      public DhVentilatieDistributieOptie():base()
      {
         mLuchtdichtheidsKlasse = LuchtdichtheidsklasseEnum.Onbekend;
      }


      #region Properties

      /// <summary>
      /// Luchtdichtheidsklasse die op een distributie van toepassing is.
      /// </summary>
      public LuchtdichtheidsklasseEnum LuchtdichtheidsKlasse
      {
         get
         {
            return mLuchtdichtheidsKlasse;
         }
         set
         {
            mLuchtdichtheidsKlasse = value;
         }
      }

      #endregion

      /// <summary>
      /// Initialiseert een ventilatie distributie optie
      /// </summary>
      /// <param name="GebouwModel">Gebouwmodel</param>
      /// <param name="DistributieId">Distributie.</param>
      public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
      {
         // Reset first so a repeated call never keeps the class from an earlier duct system; it
         // stays Onbekend until a value is read.
         mLuchtdichtheidsKlasse = LuchtdichtheidsklasseEnum.Onbekend;

         // An empty id means no duct system is given, so the class is set to not applicable and no
         // name or property is read from the model.
         if (DistributieId == Guid.Empty)
         {
            mLuchtdichtheidsKlasse = LuchtdichtheidsklasseEnum.WaardeNietVanToepassing;
            return;
         }

         Naam = GebouwModel.GeefInstantieNaam(DistributieId);

         // Haal de waarde van de eigenschap op.
         string sWaardeNEN8088 = String.Empty;
         // The property value is read into sWaardeNEN8088; no validation object is passed, so
         // nothing is reported for a missing or invalid value.
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, DistributieId, "luchtdichtheidsklasse", out sWaardeNEN8088, (RegelgevingValidatie)null);
         // Whatever text came back, including an empty string, is converted here, so this
         // conversion decides the final class.
         mLuchtdichtheidsKlasse = Regelgeving.NEN7120.Berekening.VanStringNaarLuchtdichtheidsklasse(sWaardeNEN8088);
      }
   }
}
