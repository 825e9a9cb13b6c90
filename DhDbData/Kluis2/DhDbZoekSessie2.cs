/*
 * Represents one search session over a database partition group. The constructor numbers and tags
 * the session, takes six tuning flags from the caller, lets the "ZoekSessieVlaggen" config
 * parameter set override them, rejects one flag pair and only then registers the session with its
 * group. Reset returns the session and every memory search session in MemDbpZoekSessieList to the
 * Virgin state, and RuimOp detaches them. ControleerMemDbpEnZoekSessieStatus reports marks left
 * behind by a search. The SkipArchiefBos flags decide, through a static table for BoPop 88 to 90,
 * which BoPop values a search accepts.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;

namespace DhDbData.Kluis2
{
  internal class DhDbZoekSessie2
  {
    /// <summary>
    /// Copied once from DhDbGlobals in the static constructor; when true, a failed mark check
    /// throws instead of only logging.
    /// </summary>
    readonly static bool EXCEPTION_BIJ_FALEN_CONTROLE_MARKS_BIJ_ZOEKEN;

    [Flags]
    internal enum eDhDbSkipArchiefBos : byte
    {
      Geen = 0x00,
      SkipArchiefBosZichtbaar = 0x01,
      SkipArchiefBosOnzichtbaar = 0x02,
    }

    /// <summary>
    /// Indexed by BoPop minus 88, so only BoPop 88, 89 and 90 have entries: 88 and 89 hold
    /// SkipArchiefBosZichtbaar, 90 holds SkipArchiefBosOnzichtbaar.
    /// </summary>
    readonly static eDhDbSkipArchiefBos[] SkipArchiefBosPerBoPop;  //Per BoPop geeft per bit aan of de betreffende SkipArchiefBos-vlag voor die BoPop relevant is
    /// <summary>
    /// Six config entries in this order: 0 SkipArchiefBosZichtbaar, 1 SkipArchiefBosOnzichtbaar, 2
    /// and 3 the two virgin propagation flags, 4 and 5 the two evaluation flags. Every use checks
    /// for null first, and when it is null no config override is applied.
    /// </summary>
    readonly static byte[] ZoekSessieVlaggenOpties;
    const string ConfigParameterNaamVoorDbZoekSessieVlaggen = "ZoekSessieVlaggen";
    const int AantZoekSessieVlaggenOpties = 6;

    internal string Naam;
    internal Guid Id = Guid.Empty;
    /// <summary>
    /// Stays uint.MaxValue until the constructor draws a number; drawn numbers start at 1 because 0
    /// is reserved for SuperDbpg.
    /// </summary>
    internal uint KluisObjectNr = uint.MaxValue;
    internal string LogTag;
    internal string KluisObjectNrTag;
    internal DhDbDBPartitieGroep DatabasePartitieGroep;
    internal List<DhDbMemDbpZoekSessie> MemDbpZoekSessieList;
    internal DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum SessieZoekStatus;
    internal bool ErWasNonMatgrsCriterium;
    internal bool AfstandenOpnieuwBepalenNaVirginPropagatie = true;
    internal bool BegonnenMetOpbouwZoeken;
    internal bool VoerVirginPropagatieUitInBedrijfModus = true;

    /// <summary>
    /// Set per session by the constructor and possibly changed by config afterwards; ALLEEN_DOWN
    /// false together with SINGLESTEP true makes the constructor throw.
    /// </summary>
    internal bool PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN;
    internal const bool PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_DEFAULT = false;
    internal bool PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP;
    internal const bool PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP_DEFAULT = false;
    internal bool EVALUEER_RECEPTEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN;
    internal const bool EVALUEER_RECEPTEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN_DEFAULT = false;
    internal bool EVALUEER_DYNAMISCHE_BEREIKEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN;
    internal const bool EVALUEER_DYNAMISCHE_BEREIKEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN_DEFAULT = false;

    /// <summary>
    /// Only the constructor, VerwerkConfigFileSettings and ZetSkipArchiefBos assign this.
    /// </summary>
    eDhDbSkipArchiefBos SkipArchiefBos;


    /// <summary>
    /// Runs once, on first use of the class, in a fixed order: copy the global exception flag,
    /// check that the data manager is initialised, read the six config flags, then fill the BoPop
    /// table.
    /// </summary>
    static DhDbZoekSessie2()
    {
      EXCEPTION_BIJ_FALEN_CONTROLE_MARKS_BIJ_ZOEKEN = DhDbGlobals.EXCEPTION_BIJ_FALEN_CONTROLE_MARKS_BIJ_ZOEKEN;
      DhDbDataManager.CheckInitialisatieIsGedaan();

      ZoekSessieVlaggenOpties = DhDbGlobals.GetConfigParameterSet(ConfigParameterNaamVoorDbZoekSessieVlaggen, false, false, AantZoekSessieVlaggenOpties); //magOntbreken, magExtra, aantal
      SkipArchiefBosPerBoPop = new eDhDbSkipArchiefBos[/*90-88+1*/ 3]; 
      VulArraySkipArchiefBosPerPop();
    }

    /// <summary>
    /// Sets 88 and 89 in the loop and 90 separately. It asserts that slot 90 is still Geen before
    /// writing it and that the count of filled slots equals the array length (3), so changing the
    /// array size without adjusting this method trips an assert.
    /// </summary>
    static void VulArraySkipArchiefBosPerPop()
    {
      int AantGeinitialiseerdeBenodigdeElementen = 0;
      for (byte BoPop = 88; BoPop <= 89; BoPop++)
      {
        int Index = BoPop - 88;
        SkipArchiefBosPerBoPop[Index] = (eDhDbSkipArchiefBos)(eDhDbSkipArchiefBos.SkipArchiefBosZichtbaar); 
        AantGeinitialiseerdeBenodigdeElementen++;
      }
      int indexPop90 = 90 - 88;
      DhDbLog.LogAssert(SkipArchiefBosPerBoPop[indexPop90] == eDhDbSkipArchiefBos.Geen, "DTKLZS_VASKARCHBOPP_USED");
      SkipArchiefBosPerBoPop[indexPop90] = (eDhDbSkipArchiefBos)(eDhDbSkipArchiefBos.SkipArchiefBosOnzichtbaar);
      AantGeinitialiseerdeBenodigdeElementen++;
      DhDbLog.LogAssert(AantGeinitialiseerdeBenodigdeElementen == SkipArchiefBosPerBoPop.Length, "DTKLZS_VASKARCHBOPP_AANTAL");
    }


    /// <summary>
    /// Throws on an empty name and asserts a non-null group. The config override runs before the
    /// flag-pair check, so the check sees the final values. Registration with the group comes last,
    /// so a constructor that throws leaves no session in the group, although a KluisObjectNr has
    /// already been used up.
    /// </summary>
    internal DhDbZoekSessie2(string ZsNaam, DhDbDBPartitieGroep DatabasePartitieGroep, eDhDbSkipArchiefBos SkipArchiefBos, bool PropageerVirginInBedrijfmodusAlleenDown, bool PropageerVirginInBedrijfmodusAlleenDownSinglestep, bool EvalueerReceptenVoorVerzamelenZoekMatchWaarden, bool EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden) //constructor
    {
      if (string.IsNullOrEmpty(ZsNaam))
      {
        throw new DhDbException("DTKLZS_CTR_NONAME", DhDbLogSeverity.Alert, "ZoekSessie-Naam is leeg");
      }

      DhDbLog.LogAssert(DatabasePartitieGroep != null, "DTKLZS_CTR_NODBG");
      KluisObjectNr = DhDbKluisObjectNr.GeefVolgendeKluisObjectNr();
      KluisObjectNrTag = DhDbKluisObjectNr.GeefKluisObjectNrTag(KluisObjectNr, DhDbKluisObjectNr.DhDbKluisObjectNrTagType.Default);
      Id=Guid.NewGuid(); 
      Naam=ZsNaam; 
      // For example, group tag "{3}", number 7 and name "Zoek" give "[{3}{7}Zoek|", then the Guid,
      // then "]".
      LogTag="[" + DatabasePartitieGroep.KluisObjectNrTag + KluisObjectNrTag + ZsNaam + "|" + Id.ToString() + "]";
      this.DatabasePartitieGroep = DatabasePartitieGroep; //Moet worden ingesteld VOORDAT VoegToeZoekSessie wordt aangeroepen
      this.SkipArchiefBos = SkipArchiefBos;
      this.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN = PropageerVirginInBedrijfmodusAlleenDown;
      this.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP = PropageerVirginInBedrijfmodusAlleenDownSinglestep;
      this.EVALUEER_RECEPTEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN = EvalueerReceptenVoorVerzamelenZoekMatchWaarden;
      this.EVALUEER_DYNAMISCHE_BEREIKEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN = EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden;

      bool SkipArchiefBosZichtbaar;
      bool SkipArchiefBosOnzichtbaar;
      SkipArchiefBosEnum2Booleans(SkipArchiefBos, out SkipArchiefBosZichtbaar, out SkipArchiefBosOnzichtbaar);
      DhDbLog.LogTrace("DTKLZS_CTR_TRSTRT", DhDbLogSeverity.Debug,
        "Open ZS " + LogTag + " voor DBPG " + DatabasePartitieGroep.LogTag +
        ", flags=" + DhDbTools.Bools2String(new bool[] {
          SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar, PropageerVirginInBedrijfmodusAlleenDown, PropageerVirginInBedrijfmodusAlleenDownSinglestep, EvalueerReceptenVoorVerzamelenZoekMatchWaarden, EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden}
      ) );

      VerwerkConfigFileSettings();
      if (!PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN && PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP)
      {
        throw new DhDbException("DTKLZS_CTR_FLAGCOMBI", DhDbLogSeverity.Alert, "Open ZS " + LogTag + " Vlaggen-combinatie is niet toegestaan");
      }

      DatabasePartitieGroep.VoegToeZoekSessie(this);
    }

    /// <summary>
    /// Each of the six flags is passed by ref with its config entry, and a true return means the
    /// value was changed. The two skip flags are changed on local booleans, so the enum is rebuilt
    /// only when one of them changed. The other four flags are fields and change in place.
    /// </summary>
    void VerwerkConfigFileSettings()
    {
      if (ZoekSessieVlaggenOpties != null)
      {
        bool SkipArchiefBosZichtbaar;
        bool SkipArchiefBosOnzichtbaar;
        SkipArchiefBosEnum2Booleans(SkipArchiefBos, out SkipArchiefBosZichtbaar, out SkipArchiefBosOnzichtbaar);
        // Tracks only the two SkipArchiefBos booleans; it is not set for the other four flags
        // because those were already written to their fields.
        bool WijzigZonodigTuningBoolConformConfigParameterResult = false;

        if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref SkipArchiefBosZichtbaar, ZoekSessieVlaggenOpties[0]))
        {
          WijzigZonodigTuningBoolConformConfigParameterResult = true;
          DhDbLog.LogTrace("DTKLZS_VWCNFFLST_WYZFLAG0", DhDbLogSeverity.Debug, "Open ZS " + LogTag + ": setting SkipArchiefBosZichtbaar gewijzigd naar " + SkipArchiefBosZichtbaar.ToString() + " via ConfigFile");
        }

        if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref SkipArchiefBosOnzichtbaar, ZoekSessieVlaggenOpties[1]))
        {
          WijzigZonodigTuningBoolConformConfigParameterResult = true;
          DhDbLog.LogTrace("DTKLZS_VWCNFFLST_WYZFLAG1", DhDbLogSeverity.Debug, "Open ZS " + LogTag + ": setting SkipArchiefBosOnzichtbaar gewijzigd naar " + SkipArchiefBosOnzichtbaar.ToString() + " via ConfigFile");
        }

        if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref this.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN, ZoekSessieVlaggenOpties[2]))
        {
          DhDbLog.LogTrace("DTKLZS_VWCNFFLST_WYZFLAG2", DhDbLogSeverity.Debug, "Open ZS " + LogTag + ": setting PropageerVirginInBedrijfmodusAlleenDown gewijzigd naar " + PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN.ToString() + " via ConfigFile");
        }

        if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref this.PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP, ZoekSessieVlaggenOpties[3]))
        {
          DhDbLog.LogTrace("DTKLZS_VWCNFFLST_WYZFLAG3", DhDbLogSeverity.Debug, "Open ZS " + LogTag + ": setting PropageerVirginInBedrijfmodusAlleenDownSinglestep gewijzigd naar " + PROPAGEER_VIRGIN_IN_BEDRIJFMODUS_ALLEEN_DOWN_SINGLESTEP.ToString() + " via ConfigFile");
        }

        if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref this.EVALUEER_RECEPTEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN, ZoekSessieVlaggenOpties[4]))
        {
          DhDbLog.LogTrace("DTKLZS_VWCNFFLST_WYZFLAG4", DhDbLogSeverity.Debug, "Open ZS " + LogTag + ": setting EvalueerReceptenVoorVerzamelenZoekMatchWaarden gewijzigd naar " + EVALUEER_RECEPTEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN.ToString() + " via ConfigFile");
        }

        if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref this.EVALUEER_DYNAMISCHE_BEREIKEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN, ZoekSessieVlaggenOpties[5]))
        {
          DhDbLog.LogTrace("DTKLZS_VWCNFFLST_WYZFLAG5", DhDbLogSeverity.Debug, "Open ZS " + LogTag + ": setting EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden gewijzigd naar " + EVALUEER_DYNAMISCHE_BEREIKEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN.ToString() + " via ConfigFile");
        }

        if (WijzigZonodigTuningBoolConformConfigParameterResult)
        {
          this.SkipArchiefBos = SkipArchiefBosBooleans2Enum(SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
        }
      }
    }

    /// <summary>
    /// Puts the status back to Virgin and restores the four progress flags to their initial values
    /// (AfstandenOpnieuw… and VoerVirgin… true, the others false), then resets each memory session
    /// with the same cause tag. Tuning flags and SkipArchiefBos keep their values.
    /// </summary>
    internal void Reset(string OorzaakTag)
    {
      DhDbLog.LogTrace("DTKLZS_RESET_TRSTRT", DhDbLogSeverity.Hints, 
        "Reset ZS " + LogTag +
        " bij DBPG " + DatabasePartitieGroep.LogTag +
        " door " + OorzaakTag);

      SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin;
      this.AfstandenOpnieuwBepalenNaVirginPropagatie = true;
      ErWasNonMatgrsCriterium = false;
      VoerVirginPropagatieUitInBedrijfModus = true;
      BegonnenMetOpbouwZoeken = false;

      // MemDbpZoekSessieList must be set; RuimOp sets it to null, so neither Reset nor the mark
      // check may follow RuimOp.
      for (int i = 0; i < MemDbpZoekSessieList.Count; i++)
      {
        DhDbMemDbpZoekSessie MemDbpZoekSessie = MemDbpZoekSessieList[i];
        MemDbpZoekSessie.Reset(OorzaakTag);
      }
    }

    internal string GeefZoekSessieTag()
    {
      // For example, with status Virgin this gives ",ZS=" plus LogTag plus "[Virgin]".
      return ",ZS=" + LogTag + "[" + SessieZoekStatus.ToString() + "]";
    }

    /// <summary>
    /// Drops the group reference, cleans up each memory session, then drops the list itself.
    /// </summary>
    internal void RuimOp()
    {
      DatabasePartitieGroep = null;
      for (int i = 0; i < MemDbpZoekSessieList.Count; i++)
      {
        DhDbMemDbpZoekSessie MemDbpZoekSessie = MemDbpZoekSessieList[i];
        MemDbpZoekSessie.RuimOp();
      }
      MemDbpZoekSessieList = null;
    }

    /// <summary>
    /// Makes two checks for each memory session: WisMarkeringen(false) returning false means the
    /// partition still held marks, and any bot with a nonzero Mark is collected by class name. Both
    /// are logged as Critical. The exception comes only after all sessions are checked, so every
    /// leftover is logged first.
    /// </summary>
    internal void ControleerMemDbpEnZoekSessieStatus(string Tag)
    {
      bool ErWasFout = false;
      for (int i = 0; i < MemDbpZoekSessieList.Count; i++)
      {
        DhDbMemDbpZoekSessie MemDbpZoekSessie = MemDbpZoekSessieList[i];
        DhDbMemDbpManager MemDbpManager = MemDbpZoekSessie.MemDbpManager;
        if (!MemDbpManager.WisMarkeringen(false))
        {
          ErWasFout = true;
          string KluisObjectNrTag = MemDbpManager.DBPartitie.KluisObjectNrTagDefault; //KluisObjectNrTag nodig in bericht
          DhDbLog.LogError("DTKLZS_CMDBZSST_MARKSMEMDBP", DhDbLogSeverity.Critical, KluisObjectNrTag + " Markeringen waren niet verwijderd uit memory-databasepartitie, tag=[" + Tag + "]");
        }

        string StringVanGemarkeerdeBots = null;
        for (int j = 0; j < MemDbpZoekSessie.MemDbpZoekSessieBotRow.Length; j++)
        {
          DhDbMemDbpZoekSessieBot MemDbpZoekSessieBot = MemDbpZoekSessie.MemDbpZoekSessieBotRow[j];
          if (MemDbpZoekSessieBot.Mark != 0)
          {
            MemDbpZoekSessieBot.OnMarkeer();
            // For the first marked bot, null += "|" yields "|" because string concatenation treats
            // null as empty, so two marked bots give "|A|B|".
            if (StringVanGemarkeerdeBots == null)
            {
              StringVanGemarkeerdeBots += "|";
            }

            // Bot index j corresponds to class value j + 1, so index 0 is class 1.
            DhDbKlasseEnum Klasse = (DhDbKlasseEnum)(j + 1);
            StringVanGemarkeerdeBots += Klasse.ToString() + "|";
          }
        }
        if (StringVanGemarkeerdeBots != null)
        {
          ErWasFout = true;
          string KluisObjectNrTag = MemDbpManager.DBPartitie.KluisObjectNrTagDefault; //KluisObjectNrTag nodig in bericht
          DhDbLog.LogError("DTKLZS_CMDBZSST_MARKSZKSES", DhDbLogSeverity.Critical, KluisObjectNrTag + " Markeringen waren niet verwijderd uit memory-databasepartitie-zoeksessie in BOTs " + StringVanGemarkeerdeBots + ", tag=[" + Tag + "]");
        }
      }
      // Non-short-circuit & on two bools gives the same result as && here.
      if (EXCEPTION_BIJ_FALEN_CONTROLE_MARKS_BIJ_ZOEKEN & ErWasFout)
      {
        throw new DhDbException("DTKLZS_CMDBZSST_MARKS", DhDbLogSeverity.Critical, "Markeringen waren niet verwijderd uit memory-databasepartitie en/of memory-database-zoeksessie, tag=[" + Tag + "]");
      } 
    }

    internal eDhDbSkipArchiefBos GeefSkipArchiefBos()                                                       //DefBegin DTKLZS_GFYDSKARBO_DEF
    {
      return SkipArchiefBos;
    }                                                                                                       //DefEind 

    /// <summary>
    /// Only a boolean that differs from the current value is logged as a warning and then run
    /// through its config entry, so config still overrides the caller. An unchanged value skips the
    /// config check. For example, with current 0x01 and a call with (false, true), both values
    /// change and the result is 0x02 unless config overrides it.
    /// </summary>
    internal void ZetSkipArchiefBos(bool NewSkipArchiefBosZichtbaar, bool NewSkipArchiefBosOnzichtbaar)
    {
      bool SkipArchiefBosZichtbaar;
      bool SkipArchiefBosOnzichtbaar;
      SkipArchiefBosEnum2Booleans(SkipArchiefBos, out SkipArchiefBosZichtbaar, out SkipArchiefBosOnzichtbaar);
      bool Gewijzigd = false;
      if (NewSkipArchiefBosZichtbaar != SkipArchiefBosZichtbaar)
      {
        DhDbLog.LogTrace("DTKLZS_ZTSKARBO_WYZIG0", DhDbLogSeverity.Warning, "ZS " + this.LogTag + ": wijzig setting SkipArchiefBosZichtbaar van " + DhDbTools.Bool2String(SkipArchiefBosZichtbaar) + " naar " + DhDbTools.Bool2String(NewSkipArchiefBosZichtbaar));
        Gewijzigd = true;
        SkipArchiefBosZichtbaar = NewSkipArchiefBosZichtbaar;
        if (ZoekSessieVlaggenOpties != null)
        {
          if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref SkipArchiefBosZichtbaar, ZoekSessieVlaggenOpties[0]))
          {
            DhDbLog.LogTrace("DTKLZS_ZTSKARBO_WYZCONF0", DhDbLogSeverity.Info, "ZS " + this.LogTag + ": setting SkipArchiefBosZichtbaar gewijzigd naar " + SkipArchiefBosZichtbaar.ToString() + " via ConfigFile");
          }
        }
      }
      if (NewSkipArchiefBosOnzichtbaar != SkipArchiefBosOnzichtbaar)
      {
        DhDbLog.LogTrace("DTKLZS_ZTSKARBO_WYZIG1", DhDbLogSeverity.Warning, "ZS " + this.LogTag + ": wijzig setting SkipArchiefBosOnzichtbaar van " + DhDbTools.Bool2String(SkipArchiefBosOnzichtbaar) + " naar " + DhDbTools.Bool2String(NewSkipArchiefBosOnzichtbaar));
        Gewijzigd = true;
        SkipArchiefBosOnzichtbaar = NewSkipArchiefBosOnzichtbaar;
        if (ZoekSessieVlaggenOpties != null)
        {
          if (DhDbGlobals.WijzigZonodigTuningBoolConformConfigParameter(ref SkipArchiefBosOnzichtbaar, ZoekSessieVlaggenOpties[1]))
          {
            DhDbLog.LogTrace("DTKLZS_ZTSKARBO_WYZCONF1", DhDbLogSeverity.Info, "ZS " + this.LogTag + ": setting SkipArchiefBosOnzichtbaar gewijzigd naar " + SkipArchiefBosOnzichtbaar.ToString() + " via ConfigFile");
          }
        }
      }
      if (Gewijzigd)
      {
        SkipArchiefBos = SkipArchiefBosBooleans2Enum(SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
      }
    }

    /// <summary>
    /// Returns true when no skip flag is set or BoPop is outside 88 to 90. Otherwise it returns
    /// true only when the session flags and the table flag share no bit. With
    /// SkipArchiefBosZichtbaar set, BoPop 89 gives 0x01 &amp; 0x01, which is not zero, so false;
    /// BoPop 90 gives 0x02 &amp; 0x01 = 0, so true.
    /// </summary>
    internal bool BoPopIsOkMbtSkipArchiefBosSetting(byte BoPop)
    {
      bool IsOk;
      if (SkipArchiefBos == eDhDbSkipArchiefBos.Geen)
      {
        IsOk = true;
      }
      else if (BoPop < 88 || BoPop > 90)
      { 
        IsOk = true; 
      }
      else
      {
        int Index = BoPop - 88;
        eDhDbSkipArchiefBos SkipArchiefBosBoPopFlag = SkipArchiefBosPerBoPop[Index];
        IsOk = ((SkipArchiefBos & SkipArchiefBosBoPopFlag) == 0);
      }
      return IsOk;
    }

    /// <summary>
    /// For example, (true, true) gives 0x03 and (false, false) gives Geen.
    /// </summary>
    internal static eDhDbSkipArchiefBos SkipArchiefBosBooleans2Enum(bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
    {
      eDhDbSkipArchiefBos eSkipArchiefBos = eDhDbSkipArchiefBos.Geen;
      if (SkipArchiefBosZichtbaar)
      {
        eSkipArchiefBos |= eDhDbSkipArchiefBos.SkipArchiefBosZichtbaar;
      }
      if(SkipArchiefBosOnzichtbaar)
      {
        eSkipArchiefBos |= eDhDbSkipArchiefBos.SkipArchiefBosOnzichtbaar;
      }
      return eSkipArchiefBos;
    }

    /// <summary>
    /// The inverse of SkipArchiefBosBooleans2Enum: each boolean reads one bit, and any other bits
    /// are ignored.
    /// </summary>
    internal static void SkipArchiefBosEnum2Booleans(eDhDbSkipArchiefBos SkipArchiefBos, out bool SkipArchiefBosZichtbaar, out bool SkipArchiefBosOnzichtbaar)
    {
      SkipArchiefBosZichtbaar   = ((SkipArchiefBos & eDhDbSkipArchiefBos.SkipArchiefBosZichtbaar) != 0);
      SkipArchiefBosOnzichtbaar = ((SkipArchiefBos & eDhDbSkipArchiefBos.SkipArchiefBosOnzichtbaar) != 0);
    }
  }
}
