/*
 * Collects from the building model the data of a tap-water system's preferred generator, and of an
 * optional non-preferred generator, for one optimisation option. Initialiseer is the single entry
 * point. It stores the model and ids, reads the volume and insulation of the first storage vessel
 * related to the system, then reads power, auxiliary energy, energy carrier, type flags, CW class
 * and the EPC boundary flag of the preferred generator. A non-preferred generator, when supplied,
 * fills the parallel set of Additioneel fields. The private helpers map model class names and
 * labels to a device number, and CW-class text to an enum; until Initialiseer runs, every property
 * returns the constructor defaults.
 */
using System;

using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhOplosser;
using Regelgeving;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;

namespace Regelgeving.EPGOptimalisatie
{
   public class DhTapwaterOpwekkerOptie : SelvaToOptie
   {
      #region Constanten

      /// <summary>
      /// Relation name used both to test whether the system has storage vessels and to fetch them,
      /// so the two calls must use the same text.
      /// </summary>
      private const string cRelatieOpslagvat = "opslagvat";

      #endregion

      #region Variablen

      private double mOpwekkingsRendement;
      /// <summary>
      /// Can be taken over from the non-preferred generator's class when the preferred generator
      /// has none; see the end of Initialiseer.
      /// </summary>
      private CWklasseEnum mCWKlasse;
      private EnergiedragerEnum mEnergieDrager;
      /// <summary>
      /// Device number from BepaalToestelnummerTapwater; stays -1 until Initialiseer has run.
      /// </summary>
      private int mToestelNummer;
      private bool mIsWarmtePompBoiler = false;
      private bool mIsWarmtePomp = false;
      private bool mIsSorptieWarmtePomp = false;
      private bool mIsElektroBoiler = false;

      /// <summary>
      /// Set to true only when Initialiseer receives a non-preferred generator id; the Additioneel
      /// fields below carry read values only in that case.
      /// </summary>
      private bool mHeeftAdditioneelToestel;
      private double mOpwekkingsRendementAdditioneel;
      private CWklasseEnum mCWKlasseAdditioneel;
      private EnergiedragerEnum mEnergieDragerAdditioneel;
      private int mToestelNummerAdditioneel;
      private bool mIsAdditioneelWarmtePompBoiler = false;
      private bool mIsAdditioneelWarmtePomp = false;
      private bool mIsAdditioneelElektroBoiler = false;

      private VerwarmingstoestelEnum mTypeToestel;

      /// <summary>
      /// Read from the preferred generator's "binnen epc begrenzing" property as the last step of
      /// Initialiseer.
      /// </summary>
      private bool mBinnenEPCBegrenzing;

      /// <summary>
      /// Holds the negation of the system's "individueel systeem" property, not a value read
      /// directly.
      /// </summary>
      private bool mIsCollectief;
      /// <summary>
      /// Read from the first related storage vessel only; stays 0.0 when the system has no vessel
      /// relation or the relation lists no vessels.
      /// </summary>
      private double mTotaalVolumeOpslagVat;
      private double mIsolatieDikteOpslagVat;

      private double mNominaalVermogen;
      private bool mIsOpwekkerVerwarming;
      private bool mIsZonderVerwarmen;
      private bool mHulpEnergieInRendement;
      /// <summary>
      /// Auxiliary energy from the preferred generator's "hulpenergie reken" property; nothing of
      /// this kind is read for the non-preferred generator.
      /// </summary>
      private double mEigenHulpEnergie;

      private Guid mOpwekkerId;
      private Guid mAdditioneleOpwekkerId;
      private DhGebouwModel.DhGebouwModel mGebouwModel;

      #endregion

      #region Constructie

      /// <summary>
      /// Puts every field in an empty or GeenWaarde state; the real values only arrive through
      /// Initialiseer.
      /// </summary>
      public DhTapwaterOpwekkerOptie()
      {
         mOpwekkingsRendement = 0.0;
         mCWKlasse = CWklasseEnum.GeenWaarde;
         mEnergieDrager = EnergiedragerEnum.GeenWaarde;
         mTypeToestel = VerwarmingstoestelEnum.GeenWaarde;
         mBinnenEPCBegrenzing = false;
         mIsWarmtePompBoiler = false;
         mIsWarmtePomp = false;
         mIsSorptieWarmtePomp = false;
         mIsElektroBoiler = false;
         mToestelNummer = -1;
         mOpwekkerId = Guid.Empty;

         mHeeftAdditioneelToestel = false;
         mOpwekkingsRendementAdditioneel = 0.0;
         mCWKlasseAdditioneel = CWklasseEnum.GeenWaarde;
         mEnergieDragerAdditioneel = EnergiedragerEnum.GeenWaarde;
         mToestelNummerAdditioneel = -1;
         mIsAdditioneelWarmtePompBoiler = false;
         mIsAdditioneelWarmtePomp = false;
         mIsAdditioneelElektroBoiler = false;
         mToestelNummerAdditioneel = -1;
         mAdditioneleOpwekkerId = Guid.Empty;

         mTotaalVolumeOpslagVat = 0.0;
         mIsolatieDikteOpslagVat = 0.0;

         mNominaalVermogen = 0.0;
         mIsOpwekkerVerwarming = false;
         mIsZonderVerwarmen = false;

         mEigenHulpEnergie = 0.0;
         mHulpEnergieInRendement = false;

         mGebouwModel = null;
      }

      #endregion

      #region Eigenschappen

      /// <summary>
      /// One of only two settable properties. Initialiseer never writes either efficiency, so both
      /// keep 0.0 unless a caller assigns them.
      /// </summary>
      public double OpwekkingsRendement
      {
         get { return mOpwekkingsRendement; }
         set { mOpwekkingsRendement = value; }
      }

      public double OpwekkingsRendementAdditioneel
      {
         get { return mOpwekkingsRendementAdditioneel; }
         set { mOpwekkingsRendementAdditioneel = value; }
      }

      public CWklasseEnum CWKlasse
      {
         get { return mCWKlasse; }
      }

      public CWklasseEnum CWKlasseAdditioneel
      {
         get { return mCWKlasseAdditioneel; }
      }

      public EnergiedragerEnum EnergieDrager
      {
         get { return mEnergieDrager; }
      }

      public EnergiedragerEnum EnergieDragerAdditioneel
      {
         get { return mEnergieDragerAdditioneel; }
      }

      public VerwarmingstoestelEnum TypeToestel
      {
         get { return mTypeToestel; }
      }

      public bool BinnenEPCBegrenzing
      {
         get { return mBinnenEPCBegrenzing; }
      }

      public bool IsWarmtePompBoiler
      {
         get { return mIsWarmtePompBoiler; }
      }

      public bool IsAdditioneelWarmtePompBoiler
      {
         get { return mIsAdditioneelWarmtePompBoiler; }
      }

      public bool IsWarmtePomp
      {
         get { return mIsWarmtePomp; }
      }

      public bool IsAdditioneelWarmtePomp
      {
         get { return mIsAdditioneelWarmtePomp; }
      }

      public bool IsSorptieWarmtePomp
      {
         get { return mIsSorptieWarmtePomp; }
      }

      public bool IsElektroBoiler
      {
         get { return mIsElektroBoiler; }
      }

      public bool IsAdditioneelElektroBoiler
      {
         get { return mIsAdditioneelElektroBoiler; }
      }

      public bool IsCollectief
      {
         get { return mIsCollectief; }
      }

      public double TotaalVolumeOpslagVat
      {
         get { return mTotaalVolumeOpslagVat; }
      }

      public double IsolatieDikteOpslagVat
      {
         get { return mIsolatieDikteOpslagVat; }
      }

      public Guid OpwekkerId
      {
         get { return mOpwekkerId; }
      }

      public Guid AdditioneleOpwekkerId
      {
         get { return mAdditioneleOpwekkerId; }
      }

      public DhGebouwModel.DhGebouwModel GebouwModel
      {
         get { return mGebouwModel; }
      }

      public Int32 ToestelNummer
      {
         get { return mToestelNummer; }
      }

      public Int32 ToestelNummerAdditioneel
      {
         get { return mToestelNummerAdditioneel; }
      }

      public bool HeeftAdditioneelToestel
      {
         get { return mHeeftAdditioneelToestel; }
      }

      public double NominaalVermogen
      {
         get { return mNominaalVermogen; }
      }

      public bool IsOpwekkerVerwarming
      {
         get { return mIsOpwekkerVerwarming; }
      } 

      public bool IsZonderVerwarmen
      {
         get { return mIsZonderVerwarmen; }
      }

      public double EigenHulpEnergie
      {
         get { return mEigenHulpEnergie; }
      }

      public bool HulpEnergieInRendement
      {
         get { return mHulpEnergieInRendement; }
      }

      #endregion

      #region Publieke methoden

      /// <summary>
      /// Order matters here. The energy carrier must be read before BepaalToestelVerwarming, which
      /// receives it through the EnergieDrager property. The CW-class fallback must run after the
      /// non-preferred generator's class has been read.
      /// </summary>
      public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, Guid PreferenteOpwekkerId, Guid NietPreferenteOpwekkerId)
      {
         mGebouwModel = GebouwModel;

         mOpwekkerId = PreferenteOpwekkerId;
         mAdditioneleOpwekkerId = NietPreferenteOpwekkerId;

         // Bepaal ook de andere gegevens
         Naam = GebouwModel.GeefInstantieNaam(PreferenteOpwekkerId);

         // The property read is named "individueel systeem", so this local actually holds the
         // individual flag and IsCollectief becomes its negation.
         Boolean collectief = true;
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, SysteemId, "individueel systeem", out collectief);
         mIsCollectief = !collectief;

         // True only for a warm-water system whose class contains "warmtapwatersysteem".
         mIsZonderVerwarmen = IsTapwatersysteemZonderVerwarmen(GebouwModel, SysteemId);

         // Aanwezigheid opslagvaten in de relatie verifiëren
         ModelOpbouw NEN7120ModelOpbouw;
         // Volume and insulation thickness both come from the first vessel in the list; any
         // further vessels are not read.
         if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieOpslagvat))
         {
            DhBasisGuidLijst opslagvaten = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
            if (opslagvaten.Count > 0)
            {
               RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, opslagvaten[0], "vloeistof inhoud", out mTotaalVolumeOpslagVat);
               RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, opslagvaten[0], "isolatiedikte", out mIsolatieDikteOpslagVat);
            }
         }

         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "nominaal vermogen", out mNominaalVermogen);
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "rendement incl. hulpenergie", out mHulpEnergieInRendement);
         // Derived from the class name, the second sub-object and the HR labels; see
         // BepaalToestelnummerTapwater.
         mToestelNummer = BepaalToestelnummerTapwater(GebouwModel, PreferenteOpwekkerId);
         mEnergieDrager = SelvaToAlgemeen.BepaalEnergiedragerOpwekker(GebouwModel, PreferenteOpwekkerId);
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "hulpenergie reken", out mEigenHulpEnergie);
         
         // A single ModelOpbouw instance serves the type checks of both generators.
         NEN7120ModelOpbouw = new ModelOpbouw(GebouwModel);
         mIsElektroBoiler = NEN7120ModelOpbouw.IsElektroboiler(PreferenteOpwekkerId);
         mIsWarmtePomp = NEN7120ModelOpbouw.IsWarmtepomp(PreferenteOpwekkerId);
         // Unlike the other type flags, the heat-pump-boiler check comes from
         // RegelgevingDataExtractor rather than from ModelOpbouw.
         mIsWarmtePompBoiler = RegelgevingDataExtractor.IsWarmtepompboiler(GebouwModel, PreferenteOpwekkerId);
         mIsOpwekkerVerwarming = NEN7120ModelOpbouw.IsOpwekkerVerwarming(PreferenteOpwekkerId);
         mIsSorptieWarmtePomp = NEN7120ModelOpbouw.IsSorptieWarmtepomp(PreferenteOpwekkerId);
 
         // The same local is reused below for the non-preferred generator's CW class.
         String cwKlasse = String.Empty;
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "CW-klasse", out cwKlasse);
         mCWKlasse = VanStringNaarCWKlasse(cwKlasse);

         // For the non-preferred generator only the device number, CW class, energy carrier and
         // three type flags are read; its power, auxiliary energy and sorption flag are not.
         if (NietPreferenteOpwekkerId != Guid.Empty)
         {
            mToestelNummerAdditioneel = BepaalToestelnummerTapwater(GebouwModel, NietPreferenteOpwekkerId);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "CW-klasse", out cwKlasse);
            mCWKlasseAdditioneel = VanStringNaarCWKlasse(cwKlasse);

            mEnergieDragerAdditioneel = SelvaToAlgemeen.BepaalEnergiedragerOpwekker(GebouwModel, NietPreferenteOpwekkerId);
            mIsAdditioneelElektroBoiler = NEN7120ModelOpbouw.IsElektroboiler(NietPreferenteOpwekkerId);
            mIsAdditioneelWarmtePomp = NEN7120ModelOpbouw.IsWarmtepomp(NietPreferenteOpwekkerId);
            mIsAdditioneelWarmtePompBoiler = RegelgevingDataExtractor.IsWarmtepompboiler(GebouwModel, NietPreferenteOpwekkerId);

            mHeeftAdditioneelToestel = true;

         }

         // Example: a preferred generator without a CW class and a non-preferred one with "CW4"
         // gives CWKlasse CW4. When both have a class, the preferred generator's class stays.
         if (mCWKlasse == CWklasseEnum.GeenWaarde && mCWKlasseAdditioneel != CWklasseEnum.GeenWaarde)
         {
            mCWKlasse = mCWKlasseAdditioneel;
         }

         // Takes the EnergieDrager property, so it must come after the energy carrier lookup
         // above.
         SelvaToAlgemeen.BepaalToestelVerwarming(GebouwModel, PreferenteOpwekkerId, EnergieDrager, out mTypeToestel);

         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "binnen epc begrenzing", out mBinnenEPCBegrenzing);
      }

      #endregion

      #region Private methoden

      /// <summary>
      /// Tests in order: combi boiler, heat pump, warm-water appliance, flow-through appliance,
      /// then a fallback of 8. Class names are compared in lower case. The heat-pump test also
      /// looks at the second sub-object, so a warm-water appliance whose second sub-object contains
      /// "warmtepomp" gets 10, 11 or 12 rather than a warm-water number.
      /// </summary>
      private int BepaalToestelnummerTapwater(DhGebouwModel.DhGebouwModel GebouwModel, Guid _OpwekkerId)
      {
         int result = -1;

         // Eerst het onderdeel
         String OnderdeelKlasse = "";
         String _DeelObject1 = "";
         String _DeelObject2 = "";
         String _DeelObject3 = "";
         String _DeelObject4 = "";
         GebouwModel.GeefOnderdeelDeelObjecten(_OpwekkerId, out OnderdeelKlasse, out _DeelObject1, out _DeelObject2, out _DeelObject3, out _DeelObject4);

         Boolean hrwwLabel = false;
         String hrLabel = "";
         // Both labels are read up front, although only the combi-boiler and warm-water branches
         // use them.
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, _OpwekkerId, "HRww-label", out hrwwLabel);
         RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, _OpwekkerId, "HR-label", out hrLabel);

         // HRww-label is checked first, so a combi boiler with both labels gives 6. With only an
         // HR-label other than "geen" (case-insensitive) it gives 5; otherwise 4.
         if (OnderdeelKlasse.ToLower() == "cv combiketel")
         {
            if (hrwwLabel)
            {
               result = 6;
            }
            else if (hrLabel.ToLower() != "geen")
            {
               result = 5;
            }
            else
            {
               result = 4;
            }
         }
         else if (OnderdeelKlasse.ToLower().Contains("warmtepomp") || _DeelObject2.ToLower().Contains("warmtepomp"))
         {
            // Warmtepomp
            result = 12;
            // 12 stands unless the heat source maps to AquaWater, which gives 10, or 11 when the
            // heat-pump certificate flag is also set.
            String _warmtebron = "";
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, _OpwekkerId, "warmtebron", out _warmtebron);
            if (Enumeratie.VanStringNaarWarmtepomptype(_warmtebron) == WarmtepompTypeEnum.AquaWater)
            {
               result = 10;
               Boolean keur = false;
               RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, _OpwekkerId, "warmtepompkeur certificaat", out keur);
               if (keur == true)
               {
                  result = 11;
               }
            }
         }
         else if (OnderdeelKlasse.ToLower() == "warmwatertoestel" || OnderdeelKlasse.ToLower() == "warmwater toestel")
         {
            // These are exact, case-insensitive matches on the second sub-object: elektroboiler
            // gives 8 and gasgeiser gives 2. Anything else gives 3 with an HRww-label and 1
            // without.
            if (_DeelObject2.ToLower() == "elektroboiler")
            {
               result = 8;
            }
            else if (_DeelObject2.ToLower() == "gasgeiser")
            {
               result = 2;
            }
            else
            {
               if (hrwwLabel)
               {
                  result = 3;
               }
               else
               {
                  result = 1;
               }
            }
         }
         else if (_DeelObject2.ToLower().Contains("doorstroomtoestel"))
         {
            // Reached only for classes that are neither combi boiler, heat pump nor warm-water
            // appliance; a substring match gives 9.
            result = 9;
         }
         else
         {
            // Any other generator falls back to 8, the same number as an elektroboiler.
            result = 8;
         }
         return result;
      }

      /// <summary>
      /// Bepaalt A.d.h.v. een CW-klasse string de bijbehorende CWklasseEnum
      /// </summary>
      /// <param name="CWKlasseStr">String met de CW-klasse i.k.v. EPC-C2</param>
      /// <returns>De bijbehorende CWklasseEnum</returns>
      private CWklasseEnum VanStringNaarCWKlasse(String CWKlasseStr)
      {
         // Matching is exact and case-sensitive, so "cw4" or "CW4 " gives GeenWaarde.
         CWklasseEnum result = CWklasseEnum.GeenWaarde;
         if (CWKlasseStr == "CW1")
         {
            result = CWklasseEnum.CW1;
         }
         else if (CWKlasseStr == "CW1+")
         {
            result = CWklasseEnum.CW1plus;
         }
         else if (CWKlasseStr == "CW2")
         {
            result = CWklasseEnum.CW2;
         }
         else if (CWKlasseStr == "CW3")
         {
            result = CWklasseEnum.CW3;
         }
         else if (CWKlasseStr == "CW4")
         {
            result = CWklasseEnum.CW4;
         }
         else if (CWKlasseStr == "CW5")
         {
            result = CWklasseEnum.CW5;
         }
         else if (CWKlasseStr == "CW6")
         {
            result = CWklasseEnum.CW6;
         }
         return result;
      }

      /// <summary>
      /// Only an instance of type DhWarmwaterSysteem can qualify. Its bouwdeel class, not its
      /// onderdeel class, is checked in lower case for "warmtapwatersysteem".
      /// </summary>
      private bool IsTapwatersysteemZonderVerwarmen(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
      {
         if (GebouwModel.GeefInstantieType(SysteemId) == DorviNo.DhDbKlasseEnum.DhWarmwaterSysteem)
         {
            String _onderdeelKlasse = "";
            String _deelObject1 = "";
            String _deelObject2 = "";
            String _deelObject3 = "";
            String _deelObject4 = "";
            GebouwModel.GeefBouwdeelDeelObjecten(SysteemId, out _onderdeelKlasse, out _deelObject1, out _deelObject2, out _deelObject3, out _deelObject4);
            return _onderdeelKlasse.ToLower().Contains("warmtapwatersysteem");
         }

         return false;
      }

      #endregion
   }
}
