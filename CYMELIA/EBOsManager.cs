using System;
using System.Collections.Generic;
using System.Linq;
using DhDbData.MemoryDb;
using System.Windows.Forms;
using Regelgeving.Rapportage;
using DhAppDhInfoLos;

namespace CYMELIA
{
  /// <summary>
  /// Beheert de verzameling van effectieve bedrijfsomschrijvingen.
  /// </summary>
  class EBOsManager
  {
    private List<DhDbZkBotZoekResultaat> mBOTZoekres = null;
    private List<DhDbZkBoZoekResultaat> mBOZoekres = null;
    private List<Guid> mFiatteerderRes = null;
    /// <summary>
    /// Indien gevuld: de EBO-ID's die genegeerd moeten worden bij het opvragen van de EBO's.
    /// </summary>
    private List<Guid> mNietGefiatteerdeEBOs = null;

    private List<Guid> mNietGoedgekeurd = null;

    private List<DhDbZkDoZoekResultaat> mDOZoekres = null;
    private Dictionary<Guid, Guid> mEboIDNaarKnijpFilterID = null;
    /// <summary>
    /// Both lists are cleared at the start of every GeefEBOs call, so they only describe the BOTs
    /// of the most recent request.
    /// </summary>
    private List<BOTInfo> mBOTMetAfstandZeroTotBron = new List<BOTInfo>();              // BOTs die tot effectieve omschrijvingen leiden met een al dan niet verklaarbare afstand van 0 van het bron(nen)bedrijf uit de best-pad berekening.
    private List<BOTInfo> mBOTMetAfstandEenTotBron = new List<BOTInfo>();               // BOTs die tot effectieve omschrijvingen leiden met een al dan niet verklaarbare afstand van 1 van het bron(nen)bedrijf uit de best-pad berekening.
    private List<DOInfo> mDOsActieveEBOs = new List<DOInfo>(); // DO's die in de actives EBO's voorkomen.
    private List<BedrInfo> mGoudenGidsBedrijven = new List<BedrInfo>();
    /// <summary>
    /// Start values int.MaxValue and int.MinValue mean no EBO has been seen; they are not reset
    /// between GeefEBOs calls, so the range grows over all calls.
    /// </summary>
    public int MinimumAfstandTotBron { get; private set; }
    public int MaximumAfstandTotBron { get; private set; }
    public List<BedrInfo> GoudenGidsBedrijven { get { return mGoudenGidsBedrijven; } }
    /// <summary>
    /// For these BOTs an EBO whose company cannot be found is assigned to the abstract company
    /// instead of null.
    /// </summary>
    private readonly List<Guid> cMerklozeBOTIds = new List<Guid>
    {
      new Guid("03fb8944-ca26-4d3e-877c-72699b531e84"), // Militaire haven r122.ifc
      new Guid("90d1ee14-df35-4b64-8db8-706d295f4d95"), // Militaire haven r1123.ifc
      new Guid("3f407005-8262-4aa5-ab1b-51b2fba69895"), // Militaire haven r113.ifc
      new Guid("4f7ace6e-264c-460b-be3e-c81a0c5a7d48"), // Militaire haven r2211.ifc
      new Guid("6731257b-abed-4d28-9298-b14934ae93db"), // Militaire haven r214.ifc
      new Guid("d669e40c-5dc4-4d54-b516-c1f2748966a2"), // Militaire haven r223.ifc
      new Guid("9e4c4791-fd6a-4e28-aaed-09928c87cac4"), // Militaire haven r224.ifc
      new Guid("232dfc9a-a406-462c-b359-aef390fa415a"), // Militaire haven r241.ifc
      new Guid("583d16e9-1f4e-4cb5-8fcf-352fc2b02ed2"), // Militaire haven r271.ifc
      new Guid("33e38269-baf4-4a6f-bb94-f9efeac2b146"), // Militaire haven r311a.ifc
      new Guid("f4356372-f7c4-4e0f-8842-6fb646089b85")  // Militaire haven r311b.ifc
    };

    /// <summary>
    /// Constructor van singuliere manager
    /// </summary>
    public EBOsManager()
    {
      MinimumAfstandTotBron = int.MaxValue;
      MaximumAfstandTotBron = int.MinValue;
      mEboIDNaarKnijpFilterID = new Dictionary<Guid, Guid>();
    }

    public EBOsManager(List<DhDbZkBotZoekResultaat> BOTZoekres, List<DhDbZkBoZoekResultaat> BOZoekres, List<DhDbZkDoZoekResultaat> DOZoekres, List<Guid> FiatteerderRes)
      : this() //roept de parameterloze ctor aan
    {
      mBOTZoekres = BOTZoekres;
      mBOZoekres = BOZoekres;
      mDOZoekres = DOZoekres;
      mFiatteerderRes = FiatteerderRes;
    }

    /// <summary>
    /// Stel in dat de gegeven EBO-ID genegeerd moet worden bij het opvragen van de EBO's.
    /// </summary>
    /// <param name="guid">De EBo-ID</param>
    public void ZetNietGefiatteerd(Guid guid)
    {
      if (mNietGefiatteerdeEBOs == null)
      {
        mNietGefiatteerdeEBOs = new List<Guid>();
      }
      mNietGefiatteerdeEBOs.Add(guid);
    }

    /// <summary>
    /// Stel in dat de gegeven EBO-ID genegeerd moet worden bij het opvragen van de EBO's.
    /// </summary>
    /// <param name="guid">De EBo-ID</param>
    public void ZetNietGoedgekeurd(Guid guid)
    {
      if (mNietGoedgekeurd == null)
      {
        mNietGoedgekeurd = new List<Guid>();
      }
      mNietGoedgekeurd.Add(guid);
    }

    /// <summary>
    /// Wis de verzameling niet zichtbaar te maken EBO's
    /// </summary>
    internal void ClearNietGoedgekeurd()
    {
      if (mNietGoedgekeurd != null)
      {
        mNietGoedgekeurd.Clear();
      }
    }

    /// <summary>
    /// Wist de filterinformatie van niet gefiatteerde EBO's en de fiatteersets voor knijpen
    /// </summary>
    public void ClearFiatteerders()
    {
      if (mNietGefiatteerdeEBOs != null)
      {
        mNietGefiatteerdeEBOs.Clear();
      }
      if (mEboIDNaarKnijpFilterID != null)
      {
        mEboIDNaarKnijpFilterID.Clear();
      }
    }

    /// <summary>
    /// Stelt de fiatteerder in van de gegeven EBO
    /// </summary>
    /// <param name="EboID">De Id van de EBO</param>
    /// <param name="FiatteerderID">De fiatteerder van de EBO</param>
    public void ZetFiatteerderVanEbo(Guid EboID, Guid FiatteerderID)
    {
      if (mEboIDNaarKnijpFilterID == null)
      {
        mEboIDNaarKnijpFilterID = new Dictionary<Guid, Guid>();
      }
      // Dictionary.Add throws ArgumentException when the same EBO is registered twice without
      // ClearFiatteerders in between.
      mEboIDNaarKnijpFilterID.Add(EboID, FiatteerderID);
    }

    /// <summary>
    /// Geeft de ID-van-een-ID-filterset: de fiatteerder van de gegeven EBO. Kan ook Guid.Empty opleveren.
    /// </summary>
    public Guid GeefFiatteerderVanEbo(Guid EboID)
    {
      Guid FiatteerderID = Guid.Empty;
      if (mEboIDNaarKnijpFilterID.ContainsKey(EboID))
      {
        FiatteerderID = mEboIDNaarKnijpFilterID[EboID];
      }
      return FiatteerderID;
    }

    /// <summary>
    /// Geef aan of het om een singulier object gaat.
    /// </summary>
    /// <returns>True als singulier, anders false.</returns>
    public bool IsSingulier()
    {
      // Being singular here depends only on whether BOT search results were supplied; a manager
      // built with a null BOTZoekres is singular too.
      return mBOTZoekres == null;
    }

    /// <summary>
    /// Retourneert de EBO's die bij de gegeven kandidaatconclusies horen.
    /// </summary>
    /// <param name="BOTIDs">De kandidaatconclusies waarvoor de EBO's gezocht moeten worden.</param>
    /// <returns>De lijst van ECO's</returns>
    public List<EBOVerzInfo> GeefEBOs(List<Guid> BOTIDs, int BOMinPop)
    {
      // These results are cleared before the null check, so a call that throws still empties them.
      mBOTMetAfstandZeroTotBron.Clear();
      mBOTMetAfstandEenTotBron.Clear();
      mGoudenGidsBedrijven.Clear();

      if (BOTIDs == null)
      {
        throw new ArgumentNullException("Geen BOT-ID's aangeleverd.");
      }
      List<EBOVerzInfo> lEBOs = new List<EBOVerzInfo>();
      foreach (Guid BOTID in BOTIDs)
      {
        lEBOs.AddRange(GeefEBOsIntern(BOTID, BOMinPop));
      }
      return lEBOs;
    }

    private List<EBOVerzInfo> GeefEBOsIntern(Guid BOTID, int BOMinPop)
    {
      List<EBOVerzInfo> lEBOs = new List<EBOVerzInfo>();
      Dictionary<DOList, EBOVerzInfo> dictDoListNaarEbo = new Dictionary<DOList, EBOVerzInfo>();

      BOTInfo BOT = BOTInfo.BOTBijBOTID[BOTID] as BOTInfo;
      if (BOT == null)
      {
        throw new Exception("BOT bij ID niet gevonden");
      }

      if (!IsSingulier())
      {
        if (mBOTZoekres.Count == 0)
        {
          return lEBOs;
        }

        int BOTIndex = BOTInfo.BOTDOTDOBoom.IndexOf(BOT);
        // The next BOT's BoIndex is the end bound, so the last BOT index is rejected as well.
        if (BOTIndex < 0 || (BOTIndex >= mBOTZoekres.Count - 1))
        {
          throw new IndexOutOfRangeException("BOT index buiten bereik");
        }

        int BoIndex = mBOTZoekres[BOTIndex].BoIndex;
        // Search results are flattened: EBOs of BOT i run from its BoIndex up to, but not
        // including, the BoIndex of entry i+1; e.g. 4 and 7 give EBOs 4, 5 and 6.
        int BoIndexMaxVoorVolgendeBOT = mBOTZoekres[BOTIndex + 1].BoIndex;

        // Zoek alle EBO's bij deze BOT
        for (int EBOIndex = BoIndex; EBOIndex < BoIndexMaxVoorVolgendeBOT; ++EBOIndex)
        {
          DhDbZkBoZoekResultaat EBO = mBOZoekres[EBOIndex];

          // Tel het EBO alleen mee als het is gefiatteerd
          if ((mNietGefiatteerdeEBOs == null || !mNietGefiatteerdeEBOs.Contains(EBO.EboId))
            && (mNietGoedgekeurd == null || !mNietGoedgekeurd.Contains(EBO.EboId))) // En als het is goedgekeurd.
          {
            // Indien we juist het gefilterde wilden hebben missen we het EBO van de Populariteits=<3 Gouden Gids
            if (EBO.Populariteit <= BOMinPop)
            {
              DOInfo Kenmerk = null;
              List<DOInfo> DOs = new List<DOInfo>();
              BedrInfo Bedr = DataExtractor.BepaalBedrijf(EBO.BoId);
              if (Bedr == null)
              { //De fiatteerder is niet gevonden. Dit is typisch het geval bij oude uitvoeringen.
                if (cMerklozeBOTIds.Contains(BOT.ID))
                {
                  Bedr = BedrInfo.AbstractBedr;
                }
              }

              // Vraag de bedrijven op die bij het EBO horen
              int DOMinIndex = mBOZoekres[EBOIndex].DoIndex;
              // Same layout one level down: the DOs of this EBO end where the next EBO's DoIndex
              // starts, so mBOZoekres needs one trailing entry.
              int DOMaxVoorVolgendeEBOIndex = mBOZoekres[EBOIndex + 1].DoIndex;
              for (int DOIndex = DOMinIndex; DOIndex < DOMaxVoorVolgendeEBOIndex; ++DOIndex)
              {
                DhDbZkDoZoekResultaat DOZoekres = mDOZoekres[DOIndex];

                DOInfo DO = DOInfo.DOBijDOID[DOZoekres.DoId] as DOInfo;
                // At most one feature DO is kept per EBO; if several occur, the last one wins.
                if (DO.DOT.IsKenmerk)
                {
                  Kenmerk = DO;
                }
                else
                {
                  DOs.Add(DO);
                }
              }

              EBOVerzInfo EboVerzamelinfo;
              // Kijk of we dit EBO al opgeslagen hebben, dat kunnen we alleen bij singuliere EBOS herkennen in deze situatie?!
              if (!dictDoListNaarEbo.TryGetValue(new DOList(DOs), out EboVerzamelinfo))
              {
                // EBO bestaat nog niet, nieuw aanmaken
                EboVerzamelinfo = new EBOVerzInfo(DOs, (int)EBO.AfstandTotBron, Bedr);
                lEBOs.Add(EboVerzamelinfo);

                dictDoListNaarEbo[new DOList(DOs)] = EboVerzamelinfo;

                // Houdt de BOTs bij met een afstand 0 tot het bron(nen)bedrijf Dit heeft alleen zin bij knijpen

                if (EBO.AfstandTotBron == 0 && mBOTMetAfstandZeroTotBron.Contains(EboVerzamelinfo.BOT) == false)
                {
                  mBOTMetAfstandZeroTotBron.Add(EboVerzamelinfo.BOT);
                }

                if (EBO.AfstandTotBron == 1 && mBOTMetAfstandEenTotBron.Contains(EboVerzamelinfo.BOT) == false)
                {
                  mBOTMetAfstandEenTotBron.Add(EboVerzamelinfo.BOT);
                }

                // Bepaal de minimale en maximale afstand tot het bron(nen)bedrijf.
                if (EBO.AfstandTotBron < MinimumAfstandTotBron)
                {
                  MinimumAfstandTotBron = (int)EBO.AfstandTotBron;
                }

                if (EBO.AfstandTotBron > MaximumAfstandTotBron)
                {
                  MaximumAfstandTotBron = (int)EBO.AfstandTotBron;
                }

                // Bewaar de DO's die in de EBO's staan
                DOs = DOs.Where(x => !string.IsNullOrEmpty(x.SysNaam) && !x.DOT.IsKenmerk && !x.DOT.IsGroepsKenmerk).ToList();
                DOs.RemoveAll(doInfo => mDOsActieveEBOs.Contains(doInfo));
                mDOsActieveEBOs.AddRange(DOs);
              }
              // Leg alle individuele gegevens vast in het bijbehorende EBO
              // We zijn er dan zeker vanuit dat er een EboVerzamelinfo is
              EboVerzamelinfo.Add(Kenmerk, EBO.EboId, EBO.BoId);
            }
            else
            {
              // EBO's met populariteit 94: neem de bedrijven op in een lijst
              if (EBO.Populariteit == DBBConstanten.cGoudenGidsPop94)
              {
                // Companies from these EBOs are kept apart in GoudenGidsBedrijven and produce no
                // EBOVerzInfo; a null company can also be added once.
                BedrInfo Bedr = DataExtractor.BepaalBedrijf(EBO.BoId);
                if (!mGoudenGidsBedrijven.Contains(Bedr))
                {
                  mGoudenGidsBedrijven.Add(Bedr);
                }
              }
            }
          }
        }
      }
      return lEBOs;
    }

    /// <summary>
    /// Geeft de DOs die in de EBOs zijn toegekend aan de gebouweigenschap.
    /// </summary>
    public List<DOInfo> GeefDOsActieveEBOs()
    {
      return mDOsActieveEBOs;
    }

    /// <summary>
    /// Retourneert de kandidaatconclusies van deze manager.
    /// </summary>
    public List<BOTInfo> GeefBOTs(int BOMinPop)
    {
      List<BOTInfo> lBOTs = new List<BOTInfo>();
      if (!IsSingulier())
      {
        if (mBOTZoekres.Count == 0)
        {
          return lBOTs;
        }

        int BOTIndex = 0;
        // The loop reads entry BOTIndex + 1, so mBOTZoekres needs one entry more than the tree has
        // BOTs.
        int LaatsteBOTIndex = BOTInfo.BOTDOTDOBoom.Count;

        // Zoek alle BOT's af
        for (; BOTIndex < LaatsteBOTIndex; ++BOTIndex)
        {
          int BoIndex = mBOTZoekres[BOTIndex].BoIndex;
          int BoIndexMaxVoorVolgendeBOT = mBOTZoekres[BOTIndex + 1].BoIndex;
          for (int EBOIndex = BoIndex; EBOIndex < BoIndexMaxVoorVolgendeBOT; ++EBOIndex)
          {
            DhDbZkBoZoekResultaat EBO = mBOZoekres[EBOIndex];
            // One EBO within the popularity bound is enough to include the BOT, so each BOT is
            // added at most once.
            if (EBO.Populariteit <= BOMinPop)
            {
              // Voeg de BOT toe als het EBO goedgekeurd is
              lBOTs.Add(BOTInfo.BOTDOTDOBoom[BOTIndex]);
              break;
            }
          }
        }
      }
      return lBOTs;
    }

    public List<BOTInfo> GeefBOTsMetAfstandZero()
    {
      // The live list is returned, so it changes with the next GeefEBOs call.
      return mBOTMetAfstandZeroTotBron;
    }

    public List<BOTInfo> GeefBOTsMetAfstandEen()
    {
      return mBOTMetAfstandEenTotBron;
    }

  }
}
