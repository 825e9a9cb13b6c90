/*
 * Reads one heating-distribution component from a building model, identified by a Guid, and turns
 * its sub-object texts and properties into the values an optimisation option needs. These values
 * are the heating system kind, the transport medium, a reference and a correction option number,
 * pipe insulation, and pump-control flags. Initialiseer fills every field in one pass, and the
 * read-only properties expose the results afterwards. Until Initialiseer runs, the enums hold a
 * cast of -1 and the flags are false. The second class only describes the option type, with a
 * fixed display name.
 */
using System;
using System.Linq;

using Regelgeving.NEN7120Data;
using DbCommon;

namespace Regelgeving.EPGOptimalisatie
{
   /// <summary>
   /// Holds the distribution settings of one component, which are set only by Initialiseer.
   /// </summary>
   public class DhVerwarmingDistributieOptie : SelvaToOptie
   {
      private VerwarmingssysteemEnum mVerwarmingsSysteem;
      private TransportEnum mTransportMedium;
      private int mOptieCor;
      private int mOptieRef;
      private bool mHeeftGeisoleerdeLeidingen;
      private bool mPompRegeling;
      private bool mHeeftAanvullendePomp;
      private bool mPompRegelingAanvullendePomp;

      /// <summary>
      /// Until Initialiseer runs, the two enum fields hold (Enum)(-1), so they can be told apart
      /// from values that were actually derived.
      /// </summary>
      public DhVerwarmingDistributieOptie()
      {
         mTransportMedium = (TransportEnum)(-1);
         mOptieCor = 0;
         mOptieRef = 0;
         mHeeftGeisoleerdeLeidingen = false;
         mVerwarmingsSysteem = (VerwarmingssysteemEnum)(-1);
         mPompRegeling = false;
         mHeeftAanvullendePomp = false;
         mPompRegelingAanvullendePomp = false;
      }

      public TransportEnum TransportMedium
      {
         get { return mTransportMedium; }
      }

      public int OptieRef
      {
         get { return mOptieRef; }
      }

      public int OptieCor
      {
         get { return mOptieCor; }
      }

      public bool HeeftGeisoleerdeLeidingen
      {
         get { return mHeeftGeisoleerdeLeidingen; }
      }

      public VerwarmingssysteemEnum VerwarmingsSysteem
      {
         get { return mVerwarmingsSysteem; }
      }

      public bool PompRegeling
      {
         get { return mPompRegeling; }
      }

      public bool HeeftAanvullendePomp
      {
         get { return mHeeftAanvullendePomp; }
      }

      public bool PompRegelingAanvullendePomp
      {
         get { return mPompRegelingAanvullendePomp; }
      }

      /// <summary>
      /// The name and system kind come first, then the transport medium from the same
      /// "warmtetransport" property, then the option numbers, insulation and pumps.
      /// </summary>
      public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
      {
         Naam = GebouwModel.GeefInstantieNaam(DistributieId);
         BepaalSysteemVerwarming(GebouwModel, DistributieId, out mVerwarmingsSysteem);

         string warmtetransport;
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, DistributieId, "warmtetransport", out warmtetransport, null);
         mTransportMedium = Enumeratie.VanStringNaarTransport(warmtetransport);

         BepaalOptiesDistributieVerwarming(GebouwModel, DistributieId);
         mHeeftGeisoleerdeLeidingen = HeeftIeGeisoleerdeLeidingen(GebouwModel, DistributieId);

         Guid pompId = Guid.Empty;
         Guid aanvullendePompId = Guid.Empty;
         RegelgevingDataExtractor.BepaalCirculatiePompIds(GebouwModel, DistributieId, out pompId, out aanvullendePompId);
         // With no separate circulation pump found, pump control is read from the distribution
         // component itself.
         if (pompId != Guid.Empty)
         {
            mPompRegeling = HeeftPompregeling(GebouwModel, pompId);
         }
         else
         {
            mPompRegeling = HeeftPompregeling(GebouwModel, DistributieId);
         }
         // Without an additional pump id, both additional-pump flags keep the false set by the
         // constructor.
         if (aanvullendePompId != Guid.Empty)
         {
            mHeeftAanvullendePomp = true;
            mPompRegelingAanvullendePomp = HeeftPompregeling(GebouwModel, aanvullendePompId);
         }
      }

      /// <summary>
      /// The checks run in a fixed order, and the first match returns. "lokaal elektrisch" is
      /// compared before "lokaal" on sub-object 2. After that, "lucht" is searched before "water"
      /// in the transport text. Comparisons are case-insensitive after lowering, so for example
      /// "Luchtverwarming" gives Lucht. When nothing matches, the result is Onbekend.
      /// </summary>
      private void BepaalSysteemVerwarming(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId, out VerwarmingssysteemEnum Systeem)
      {
         Systeem = (VerwarmingssysteemEnum)(-1);
         string deelObject1 = "";
         string deelObject2 = "";
         string deelObject3 = "";
         string deelObject4 = "";
         string deelObject5 = "";
         GebouwModel.GeefOnderdeelDeelObjecten(DistributieId, out deelObject1, out deelObject2, out deelObject3, out deelObject4, out deelObject5);
         if (deelObject2.ToLower() == "lokaal elektrisch")
         {
            Systeem = VerwarmingssysteemEnum.LokaalElektrisch;
            return;
         }
         if (deelObject2.ToLower() == "lokaal" || deelObject3.ToLower() == "lokaal")
         {
            Systeem = VerwarmingssysteemEnum.Lokaal;
            return;
         }
         string warmtetransport = "";
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, DistributieId, "warmtetransport", out warmtetransport, null);
         if (warmtetransport.ToLower().Contains("lucht"))
         {
            Systeem = VerwarmingssysteemEnum.Lucht;
            return;
         }
         if (warmtetransport.ToLower().Contains("water"))
         {
            Systeem = VerwarmingssysteemEnum.Water;
            return;
         }
         Systeem = VerwarmingssysteemEnum.Onbekend;
      }

      /// <summary>
      /// Both numbers start at -1. A sub-object 3 text that is not listed leaves the reference at
      /// -1, and a sub-object 5 text that is not recognised leaves the correction at -1. The one
      /// exception is "lokaal", which sets both numbers to 0 in advance.
      /// </summary>
      private void BepaalOptiesDistributieVerwarming(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
      {
         mOptieRef = -1;
         mOptieCor = -1;
         string deelObject1 = "";
         string deelObject2 = "";
         string deelObject3 = "";
         string deelObject4 = "";
         string deelObject5 = "";
         GebouwModel.GeefOnderdeelDeelObjecten(DistributieId, out deelObject1, out deelObject2, out deelObject3, out deelObject4, out deelObject5);
         if (deelObject3.ToLower() == "lokaal")
         {
            mOptieRef = 0;
            mOptieCor = 0;
         }
         else if (deelObject3.ToLower() == "leidingen langs gevels")
         {
            mOptieRef = 0;
         }
         else if (deelObject3.ToLower() == "ongeïsoleerde verdeler/verzamelaar")
         {
            mOptieRef = 2;
         }
         else if (deelObject3.ToLower() == "verdeler/verzamelaar")
         {
            mOptieRef = 1;
         }
         else if (deelObject3.ToLower() == "centrale inblaas")
         {
            mOptieRef = 0;
         }
         else if (deelObject3.ToLower() == "gevel inblaas")
         {
            if (deelObject5.ToLower() == "geïsoleerde luchtkanalen")
            {
               mOptieRef = 1;
            }
            else
            {
               mOptieRef = 2;
            }
         }

         // Sub-object 5 can overwrite the correction of 0 that "lokaal" set earlier. The exact
         // phrase is tested first, and then the substring tests follow.
         if (deelObject5.ToLower() == "leidingen in verwarmde ruimte")
         {
            mOptieCor = 2;
            return;
         }
         // This test must come before the "geïsoleerde leidingen" test, because that text is a
         // substring of "ongeïsoleerde leidingen". For example, "ongeïsoleerde leidingen buiten"
         // gives 1 here and would otherwise give 0.
         if (deelObject5.ToLower().Contains("ongeïsoleerde leidingen"))
         {
            mOptieCor = 1;
            return;
         }
         if (deelObject5.ToLower().Contains("geïsoleerde leidingen") || deelObject5.ToLower().Contains("luchtkanalen"))
         {
            mOptieCor = 0;
         }
      }

      /// <summary>
      /// The result is true only when both pipes and ducts count as insulated. A non-empty
      /// sub-object 3 decides on its own, so any phrase other than the exact insulated one gives
      /// false, whatever sub-object 5 says.
      /// </summary>
      private bool HeeftIeGeisoleerdeLeidingen(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
      {
         string deelObject1 = "";
         string deelObject2 = "";
         string deelObject3 = "";
         string deelObject4 = "";
         string deelObject5 = "";
         GebouwModel.GeefOnderdeelDeelObjecten(DistributieId, out deelObject1, out deelObject2, out deelObject3, out deelObject4, out deelObject5);
         bool leidingenGeisoleerd = false;
         bool kanalenGeisoleerd = false;
         if (deelObject3 != "")
         {
            if (deelObject3.ToLower() == "geïsoleerde leidingen en kanalen")
            {
               leidingenGeisoleerd = true;
               kanalenGeisoleerd = true;
            }
         }
         else if (deelObject5 != "")
         {
            leidingenGeisoleerd = !deelObject5.ToLower().Contains("ongeïsoleerde leidingen");
            kanalenGeisoleerd = deelObject5.ToLower() == "geïsoleerde luchtkanalen";
         }
         return leidingenGeisoleerd && kanalenGeisoleerd;
      }

      /// <summary>
      /// Reads the boolean "regeling pomp" property of the given component, which is either a pump
      /// or the distribution itself.
      /// </summary>
      private bool HeeftPompregeling(DhGebouwModel.DhGebouwModel GebouwModel, Guid OnderdeelId)
      {
         bool regeling = false;
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "regeling pomp", out regeling, null);
         return regeling;
      }
   }

   /// <summary>
   /// Option type for heating distribution, bound to the VerwarmingDistributie enum value and given
   /// a fixed display name.
   /// </summary>
   public class DhVerwarmingDistributieOptieType : SelvaToOptieType
   {
      public DhVerwarmingDistributieOptieType()
         : base(EPGOptimalisatieOptieType.VerwarmingDistributie)
      {
         Naam = "Verwarming distributie";
      }
   }
}
