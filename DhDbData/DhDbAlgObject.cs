using System;
using System.Collections.Generic;

using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten.AlgObject;
using DhDbData.Info;


namespace DhDbData
{
  // Algemene Objecten
  public class DhDbAlgObject
  {
    /// <summary>
    /// One descendant entry returned by GeefDoBoomNazatenEnHunBos in its NazaatDoList: the
    /// descendant's id plus two indices. The class only stores these values; its constructor copies
    /// the three arguments unchanged and does no checking.
    /// </summary>
    public class DhDbDoBoomNazaat
    {
      public Guid DoId; // Stel: DoOuder heeft DoNazaat
      public int OuderDoIndex; // Index van DoOuder
      public int BoIndex; // Index van BO<->DO verwijzing

      public DhDbDoBoomNazaat(Guid DoId, int OuderDoIndex, int BoIndex)
      {
        this.DoId = DoId;
        this.OuderDoIndex = OuderDoIndex;
        this.BoIndex = BoIndex;
      }
    }

    /// <summary>
    /// Entry of the GebruikendeBoList output of GeefDoBoomNazatenEnHunBos, holding only a BoId.
    /// </summary>
    public class DhDbBoBijDoBoomNazaat
    {
      public Guid BoId;

      public DhDbBoBijDoBoomNazaat(Guid BoId)
      {
        this.BoId = BoId;
      }
    }

    /// <summary>
    /// These four levels are volatile statics shared by all threads. Each starts at
    /// BasisOnderdeel_Diagnose. The first call of the matching operation logs at that level and
    /// then overwrites it with its TraceLevelRegulier constant, so later calls log at the regular
    /// level until ResetDynamischeTracelevels sets it back.
    /// </summary>
    static volatile DhDbLogSeverity TraceLevelMaakInstantie = DhDbLogSeverity.BasisOnderdeel_Diagnose;
    static volatile DhDbLogSeverity TraceLevelInstantieerEboVanafBo = DhDbLogSeverity.BasisOnderdeel_Diagnose;
    static volatile DhDbLogSeverity TraceLevelInstantieerVanafInstantie = DhDbLogSeverity.BasisOnderdeel_Diagnose;
    static volatile DhDbLogSeverity TraceLevelKopieerDeelmodel = DhDbLogSeverity.BasisOnderdeel_Diagnose;

    /// <summary>
    /// Regular levels that the dynamic levels switch to after the first logged call;
    /// KopieerDeelmodel switches to BasisOnderdeel_Details, the other three to BasisJob_Diagnose.
    /// </summary>
    const DhDbLogSeverity TraceLevelRegulierMaakInstantie = DhDbLogSeverity.BasisJob_Diagnose;
    const DhDbLogSeverity TraceLevelRegulierInstantieerEboVanafBo = DhDbLogSeverity.BasisJob_Diagnose;
    const DhDbLogSeverity TraceLevelRegulierInstantieerVanafInstantie = DhDbLogSeverity.BasisJob_Diagnose;
    const DhDbLogSeverity TraceLevelRegulierKopieerDeelmodel = DhDbLogSeverity.BasisOnderdeel_Details;

    public const uint VOLGNR_QUATANO = 0; // VolgNr=0 betekent "Niet van toepassing"
    
    /// <summary>
    /// new Guid() is Guid.Empty, so every id link starts unset; an empty DefinitieBouwobjectId
    /// makes VoegToe and the Wijzig calls force DefinitieBouwobjectIsIntern to true.
    /// </summary>
    public Guid Id = new Guid();
    /// <summary>
    /// VolgNr stays VOLGNR_QUATANO unless the record constructor is called with MetVolgNr; none of
    /// the public constructors set it.
    /// </summary>
    public uint VolgNr = 0;
    public Guid KlasseId = new Guid();
    public string Naam = null;
    public string Synoniemen = null;
    public DhDbAlgObjectType AlgObjectType;
    public byte Populariteit = 0;
    public Guid BoomouderAlgObjectId = new Guid();
    public Guid DefinitieBouwobjectId = new Guid();
    public Guid KnijpObjectId = new Guid();
    public string CYLEBEX_gebruiker = null;
    public string CYLEBEX_opmerking = null;


    #region VRIJE DATA

    /// <summary>
    /// Backing field that the record constructor writes directly, bypassing the null-to-empty rule
    /// of the FlexData setter.
    /// </summary>
    internal string mFlexData = string.Empty;

    //Zal mogelijk inhoudelijk gedefinieerd worden door het project dat de databasestructuur implementeert
    public string FlexData
    {
      get { return mFlexData; }
      // A null value is stored as string.Empty, so after this setter or the public constructors
      // FlexData holds no null.
      set
      {
        mFlexData = value;
        if (mFlexData == null)
          mFlexData = string.Empty;
      }
    }

    #endregion VRIJE DATA

    #region DOEL APPLICATIES

    /// <summary>
    /// Both known applications combined (BCB | CYLEBEX = 0x03), the same value DoelApplicaties
    /// starts with.
    /// </summary>
    internal const DhDbAlgObject.eDhDbDoelApplicaties DOELAPPLICATIES_COMPLEET = eDhDbDoelApplicaties.BCB | eDhDbDoelApplicaties.CYLEBEX;

    /// <summary>
    /// Starts with both flags set. The parameterless constructor keeps this, the parameterised
    /// constructors rebuild it from Geen, and the record constructor copies the record's value.
    /// </summary>
    internal DhDbAlgObject.eDhDbDoelApplicaties DoelApplicaties = eDhDbDoelApplicaties.BCB | eDhDbDoelApplicaties.CYLEBEX;

    /// <summary>
    /// Object wordt in BCB gebruikt.
    /// </summary>
    public bool VoorBCB
    {
      // Reads one bit through BevatDoelApplicaties and writes it through ZetDoelApplicaties,
      // leaving the other bit as it was.
      get { return BevatDoelApplicaties(this.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.BCB); }
      set { ZetDoelApplicaties(DhDbAlgObject.eDhDbDoelApplicaties.BCB, value); }
    }

    /// <summary>
    /// Object wordt in CYLEBEX gebruikt.
    /// </summary>
    public bool VoorCYLEBEX
    {
      get { return BevatDoelApplicaties(this.DoelApplicaties, DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX); }
      set { ZetDoelApplicaties(DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX, value); }
    }

    internal static bool BevatDoelApplicaties(DhDbAlgObject.eDhDbDoelApplicaties DoelApplicaties1, DhDbAlgObject.eDhDbDoelApplicaties DoelApplicaties2)
    {
      // True only when every bit of the second value is also set in the first. Example:
      // BCB|CYLEBEX = 3 checked for BCB = 1 gives 3 & 1 = 1, which equals 1, so true; CYLEBEX = 2
      // checked for BCB gives 0, so false. Checking for Geen always gives true.
      return (DoelApplicaties1 & DoelApplicaties2) == DoelApplicaties2;
    }

    private void ZetDoelApplicaties(DhDbAlgObject.eDhDbDoelApplicaties DoelApplicaties, bool ZetAan)
    {
      // Sets or clears only the given bits. Example: starting from 3, clearing BCB gives 3 & ~1 =
      // 2, leaving only CYLEBEX.
      if (ZetAan)
        this.DoelApplicaties |= DoelApplicaties;
      else
        this.DoelApplicaties &= ~DoelApplicaties;
    }
    #endregion DOEL APPLICATIES

    #region CYLEBEX INFO

    /// <summary>
    /// Prefix that IdString puts before every id in log and exception texts.
    /// </summary>
    private const string TypeTag = "AO";
    /// <summary>
    /// Every UTC year up to and including this one is collapsed to CYLEBEX_DATUM_QUATANO by
    /// MaakValideCylebexDatum.
    /// </summary>
    private const int CYLEBEX_DATUM_GRENSJAAR = 2000;
    public static readonly DateTime CYLEBEX_DATUM_QUATANO = new DateTime(CYLEBEX_DATUM_GRENSJAAR, 1, 1, 12, 0, 0, DateTimeKind.Utc);   // CYLEBEX-datum is DateTimeKind.Utc.
                                                                                                                           // Voor speciale QUATANO-waarde is tijd op 12 uur gezet; Dit is nodig omdat DateTime.ToLocalTime()
                                                                                                                           // resulteert in een tijd die negen uur eerder (Japan) tot en met
                                                                                                                           // drie uur later (Samoa) kan liggen; Hierdoor zou de QUATANO-datum in
                                                                                                                           // het jaar 1999 kunnen komen. 

    public DateTime CYLEBEX_datumLocalTime { get { return this.mCYLEBEX_datum.ToLocalTime(); } }

    /// <summary>
    /// Returns the stored value unchanged, with no conversion.
    /// </summary>
    public DateTime CYLEBEX_datumUTC { get { return this.mCYLEBEX_datum; } }

    /// <summary>
    /// Deze setter kan alleen reguliere data of Today instellen, geen speciale net_bk-datum.
    /// Begrenst de datum op regulier, d.w.z. jaartal na 2000.
    /// Als de ingevoerde tijd geen timezone(DateTimeKind.Utc) heeft, wordet het lokale tijd(DateTimeKind.Local) aangenomen.
    /// </summary>
    public DateTime CYLEBEX_datum
    {
      // There is no getter. Read CYLEBEX_datumUTC or CYLEBEX_datumLocalTime instead.
      set
      {
        // Every assignment goes through MaakValideCylebexDatum, so the stored value is UTC and
        // lies in 2001 or later unless it is QUATANO.
        this.mCYLEBEX_datum = MaakValideCylebexDatum(value);
      }
    }


    // Zet DT om naar DateTimeKind.Utc en stelt de geheime net_bk waarde in indien van toepassing.
    internal static DateTime MaakValideCylebexDatum(DateTime DT)
    {
      // ToUniversalTime leaves a Utc value unchanged and treats both Local and Unspecified values
      // as local time, so the result kind is always Utc.
      DateTime tempDT = DT.ToUniversalTime();
      // The check uses the UTC year. For example, 2000-12-31 15:00 UTC becomes QUATANO, while
      // 2001-01-01 00:30 UTC is kept.
      if (tempDT.Year <= CYLEBEX_DATUM_GRENSJAAR)
        tempDT = CYLEBEX_DATUM_QUATANO;
      // Both branches return a Utc value: either the converted input or the Utc-kind QUATANO
      // constant.
      return tempDT;
    }


    /// <summary>
    /// DateTime equality compares ticks only, so this is true exactly when the stored value is
    /// 2000-01-01 12:00, whatever its Kind.
    /// </summary>
    public bool CYLEBEX_datumIsQuatano { get { return this.mCYLEBEX_datum == CYLEBEX_DATUM_QUATANO; } }

    /// <summary>
    /// Kept in UTC. The internal record constructor writes it directly, without MaakValideCylebexDatum.
    /// </summary>
    internal DateTime mCYLEBEX_datum = CYLEBEX_DATUM_QUATANO;

    #endregion CYLEBEX INFO

    /// <summary>
    /// Runs once, before the type is first used by creating an instance or touching any static
    /// member, and calls DhDbDataManager.CheckInitialisatieIsGedaan at that point.
    /// </summary>
    static DhDbAlgObject()
    {
      DhDbDataManager.CheckInitialisatieIsGedaan();
    }


    /// <summary>
    /// Default true; VoegToe and the Wijzig calls also set it to true whenever
    /// DefinitieBouwobjectId is Guid.Empty.
    /// </summary>
    public bool DefinitieBouwobjectIsIntern = true;

    /// <summary>
    /// Leaves every field at its initializer: no name, empty ids, VolgNr 0, both applications,
    /// QUATANO date, empty FlexData. The Wijzig helpers use it to build a partial object that
    /// carries only an Id and the field to change.
    /// </summary>
    public DhDbAlgObject()
    {
    }

    /// <summary>
    /// Forwards with VoorBCB and VoorCYLEBEX both true, and with the CYLEBEX info left at QUATANO
    /// with no user and no remark.
    /// </summary>
    [Obsolete("Gebruik CTR met parameters VoorBCB en VoorCYLEBEX en evt. de 3 CYLEBEX-info velden")]
    public DhDbAlgObject(
      Guid id,
      Guid klasseId,
      string naam,
      string synoniemen,
      DhDbAlgObjectType algobjecttype,
      byte populariteit,
      bool definitieBouwobjectIsIntern,
      string flexData,
      Guid boomouderAlgObjectId,
      Guid definitieBouwobjectId,
      Guid knijpObjectId) : this(id, klasseId, naam, synoniemen, algobjecttype, populariteit, true, true, definitieBouwobjectIsIntern, flexData, boomouderAlgObjectId, definitieBouwobjectId, knijpObjectId)
    {
    }


    /// <summary>
    /// The CYLEBEX info starts as QUATANO, with no user and no remark.
    /// </summary>
    public DhDbAlgObject(
      Guid id,
      Guid klasseId,
      string naam,
      string synoniemen,
      DhDbAlgObjectType algobjecttype,
      byte populariteit,
      bool VoorBCB,
      bool VoorCYLEBEX,
      bool definitieBouwobjectIsIntern,
      string flexData,
      Guid boomouderAlgObjectId,
      Guid definitieBouwobjectId,
      Guid knijpObjectId) : this(id, klasseId, naam, synoniemen, algobjecttype, populariteit, VoorBCB, VoorCYLEBEX, definitieBouwobjectIsIntern, flexData, boomouderAlgObjectId, definitieBouwobjectId, knijpObjectId, CYLEBEX_DATUM_QUATANO, null, null)
    {
    }


    /// <summary>
    /// Sets every field except VolgNr, which stays 0. FlexData and CYLEBEX_datum go through their
    /// setters, so a null flexData becomes empty and the date is normalised. CYLEBEX_gebruiker and
    /// CYLEBEX_opmerking are stored as given, null included.
    /// </summary>
    public DhDbAlgObject(
      Guid id,
      Guid klasseId,
      string naam,
      string synoniemen,
      DhDbAlgObjectType algobjecttype,
      byte populariteit,
      bool VoorBCB,
      bool VoorCYLEBEX,
      bool definitieBouwobjectIsIntern,
      string flexData,
      Guid boomouderAlgObjectId,
      Guid definitieBouwobjectId,
      Guid knijpObjectId,
      DateTime CYLEBEX_datum,
      string CYLEBEX_gebruiker,
      string CYLEBEX_opmerking)
    {
      this.Id = id;
      this.KlasseId = klasseId;
      this.Naam = naam;
      this.Synoniemen = synoniemen;
      this.AlgObjectType = algobjecttype;
      this.Populariteit = populariteit;
      this.DefinitieBouwobjectIsIntern = definitieBouwobjectIsIntern;
      this.FlexData = flexData;
      this.BoomouderAlgObjectId = boomouderAlgObjectId;
      this.DefinitieBouwobjectId = definitieBouwobjectId;
      this.KnijpObjectId = knijpObjectId;
      // The flags are built up from Geen, so the default BCB|CYLEBEX does not apply here.
      this.DoelApplicaties = eDhDbDoelApplicaties.Geen;
      // Each flag is masked with TeChecken before it is ORed in, so only the BCB and CYLEBEX bits
      // can be set here. Example: VoorBCB true and VoorCYLEBEX false gives Geen | BCB = 0x01.
      const eDhDbDoelApplicaties TeChecken = eDhDbDoelApplicaties.BCB | eDhDbDoelApplicaties.CYLEBEX;
      if (VoorBCB)
        this.DoelApplicaties |= (eDhDbDoelApplicaties.BCB & TeChecken);
      if (VoorCYLEBEX)
        this.DoelApplicaties |= (eDhDbDoelApplicaties.CYLEBEX & TeChecken);
      // This goes through the setter, so the date is converted to UTC and a year up to 2000
      // becomes QUATANO.
      this.CYLEBEX_datum = CYLEBEX_datum;
      this.CYLEBEX_gebruiker = CYLEBEX_gebruiker;
      this.CYLEBEX_opmerking = CYLEBEX_opmerking;
    }


    /// <summary>
    /// Builds an object from a record and copies only the requested parts. Parts that are left out
    /// get fixed empty values: VolgNr 0, Synoniemen null, FlexData empty, CYLEBEX QUATANO/null/null.
    /// Compare such objects only with matching flags.
    /// </summary>
    internal DhDbAlgObject(DhDbAlgObjectRec AlgObjRec, bool MetVolgNr, bool InclSynoniemen, bool InclFlexData, bool InclCylebexInfo)
    {
      this.Id = AlgObjRec.Id;
      // Without MetVolgNr, VolgNr stays VOLGNR_QUATANO (0).
      if (MetVolgNr)
        this.VolgNr = AlgObjRec.VolgNr;
      this.KlasseId = AlgObjRec.KlasseId;
      this.Naam = AlgObjRec.Naam;
      if (InclSynoniemen)
        this.Synoniemen = AlgObjRec.Synoniemen;
      else
        this.Synoniemen = null;
      this.AlgObjectType = AlgObjRec.AlgObjectType;
      this.Populariteit = AlgObjRec.Populariteit;
      // Copied as stored in the record, with all its bits, not rebuilt from the two application
      // flags.
      this.DoelApplicaties = AlgObjRec.DoelApplicaties;
      this.DefinitieBouwobjectIsIntern = AlgObjRec.DefinitieBouwobjectIsIntern;
      // mFlexData is written directly, so a null in the record is kept as null instead of becoming
      // empty.
      if (InclFlexData)
        mFlexData = AlgObjRec.FlexData;
      else
        mFlexData = string.Empty;
      this.BoomouderAlgObjectId = AlgObjRec.BoomouderAlgObjectId;
      this.DefinitieBouwobjectId = AlgObjRec.DefinitieBouwobjectId;
      this.KnijpObjectId = AlgObjRec.KnijpObjectId;

      if (InclCylebexInfo)
      {
        this.mCYLEBEX_datum = AlgObjRec.CYLEBEX_datum;
        this.CYLEBEX_gebruiker = AlgObjRec.CYLEBEX_gebruiker;
        this.CYLEBEX_opmerking = AlgObjRec.CYLEBEX_opmerking;
      }
      else
      {
        this.mCYLEBEX_datum = CYLEBEX_DATUM_QUATANO;
        this.CYLEBEX_gebruiker = null;
        this.CYLEBEX_opmerking = null;
      }
    }

    #region AOSET OPERATIES

    // VoegToe, toevoeg operatie
    static void VoegToeIntern(DhDbAlgObject AlgObj, Guid DbPartitieSpecId, byte Niveau)
    {
      // The object must not be null; it is dereferenced straight after this assertion.
      DhDbLog.LogAssert(AlgObj != null, "ALGOBJECT_VOEGTOEI_ISNULL");
      // Als DefinitieBouwobject niet ingevuld is, dan is intern true
      // evenzo bij [aan.in.uit]stroomgebied
      if (AlgObj.DefinitieBouwobjectId == Guid.Empty)
        AlgObj.DefinitieBouwobjectIsIntern = true;

      // The single-object writes and reads in this class all take this same
      // DhDbDataManager.LOCK_OBJECT, so they run one at a time with each other and with any other
      // code holding that lock.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie Dbp;
          // Resolves the partition spec into the target partition Dbp. Niveau is passed by ref, so
          // the command and the exception text below get whatever value this call leaves in it.
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out Dbp);

          DhDbOpdrachtVoegToeAlgObject Opdracht
            = new DhDbOpdrachtVoegToeAlgObject(AlgObj, false, Niveau);
          // The command carries the object and the resolved level and runs against the resolved
          // partition.
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(Opdracht, Dbp);
        }
        catch (Exception E)
        {
          // Any failure, including one from parameter resolution, is wrapped in a DhDbException
          // with the object's id and name, the level and the partition spec, keeping the original
          // as inner exception.
          throw new DhDbException("ALGOBJECT_VOEGTOEI_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Toevoegen mislukt,"+AlgObj.IdString()+",nivo="+Niveau+",DB(G)="+DbPartitieSpecId,E);
        }
      }
    }


    public static void VoegToe(DhDbAlgObject AlgObj, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      VoegToeIntern(AlgObj, DbPartitieSpecId, Niveau);
    }


    /// <summary>
    /// Runs one add-all command directly against the given partition. It takes no lock here and has
    /// no per-object arguments, and failures are wrapped with a fixed message.
    /// </summary>
    internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
    {
      try
      {
        DhDbOpdrachtVoegAlleToeAlgObject Opdracht
          = new DhDbOpdrachtVoegAlleToeAlgObject();
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(Opdracht, DbPartitie);
      }
      catch (Exception E)
      {
        throw new DhDbException("ALGOBJECT_VOEGALLETOE_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Toevoegen allen mislukt,AO", E);
      }
    }

    // Wijzig / update operatie

    static void WijzigGeneriek(DhDbAlgObject AlgObj, DhDbWijzigModusAlgObject WijzigModus, Guid DbPartitieSpecId, byte Niveau)
    {
      // WijzigModus is passed with the object to the command; the helpers below pair each mode
      // with a partial object that has only the Id and that mode's field filled.
      DhDbLog.LogAssert(AlgObj != null, "ALGOBJECT_WIJZIGGEN_OBJNULL");
      // Als DefinitieBouwobject niet ingevuld is, dan is intern true
      // evenzo bij [aan.in.uit]stroomgebied
      if (AlgObj.DefinitieBouwobjectId == Guid.Empty)
        AlgObj.DefinitieBouwobjectIsIntern = true;

      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie Dbp;
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out Dbp);

          DhDbOpdrachtWijzigAlgObject Opdracht
            = new DhDbOpdrachtWijzigAlgObject(AlgObj, WijzigModus, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(Opdracht, Dbp);
        }
        catch (Exception E)
        {
          // The message adds the mode to the same details VoegToe reports.
          throw new DhDbException("ALGOBJECT_WIJZIGGEN_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Wijzigen mislukt,"+AlgObj.IdString()+",WijzMod="+WijzigModus+",nivo="+Niveau+",DB(G)="+DbPartitieSpecId,E);
        }
      }
    }

    public static void Wijzig(DhDbAlgObject AlgObj, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      // Sends the whole object with mode Alles.
      WijzigGeneriek(AlgObj, DhDbWijzigModusAlgObject.Alles, DbPartitieSpecId, Niveau);
    }

    /// <summary>
    /// Only Id and BoomouderAlgObjectId are filled; every other field of the partial object keeps
    /// its constructor default.
    /// </summary>
    public static void WijzigBoomouder(Guid AoId, Guid BoomouderId, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      DhDbAlgObject AlgObj = new DhDbAlgObject();
      AlgObj.Id = AoId;
      AlgObj.BoomouderAlgObjectId = BoomouderId;
      WijzigGeneriek(AlgObj, DhDbWijzigModusAlgObject.Boomouder, DbPartitieSpecId, Niveau);
    }

    /// <summary>
    /// Worked case: with DefinitieBouwobjectId = Guid.Empty and DefinitieBouwobjectIsIntern =
    /// false, WijzigGeneriek overwrites the flag to true before the command is built, so an empty
    /// definition is always sent as internal.
    /// </summary>
    public static void WijzigDefinitieBouwobjectTEST(Guid AoId, Guid DefinitieBouwobjectId, bool DefinitieBouwobjectIsIntern, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      DhDbAlgObject AlgObj = new DhDbAlgObject();
      AlgObj.Id = AoId;
      AlgObj.DefinitieBouwobjectId = DefinitieBouwobjectId;
      AlgObj.DefinitieBouwobjectIsIntern = DefinitieBouwobjectIsIntern;
      WijzigGeneriek(AlgObj, DhDbWijzigModusAlgObject.Definitie, DbPartitieSpecId, Niveau);
    }

    /// <summary>
    /// Same partial-object pattern, with mode KnijpObject.
    /// </summary>
    public static void WijzigKnijpObject(Guid AoId, Guid KnijpObjectId, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      DhDbAlgObject AlgObj = new DhDbAlgObject();
      AlgObj.Id = AoId;
      AlgObj.KnijpObjectId = KnijpObjectId;
      WijzigGeneriek(AlgObj, DhDbWijzigModusAlgObject.KnijpObject, DbPartitieSpecId, Niveau);
    }

    // Verwijder operatie
    static void VerwijderIntern(Guid AoId, bool MetDeelobjectRelaties,
      Guid DbPartitieSpecId, byte Niveau)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie Dbp;
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out Dbp);

          // Only the Id is needed, so no object is built; MetDeelobjectRelaties is handed to the
          // command unchanged.
          DhDbOpdrachtVerwijderAlgObject Opdracht
            = new DhDbOpdrachtVerwijderAlgObject(AoId, 
              MetDeelobjectRelaties, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(Opdracht, Dbp);
        }
        catch (Exception E)
        {
          // IdString(AoId) has no name part, since only the id is known here.
          throw new DhDbException("ALGOBJECT_VERWIJDERI_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Verwijderen mislukt,"+IdString(AoId)+",metDors="+DhDbTools.Bool2String(MetDeelobjectRelaties)+",nivo="+Niveau+",DB(G)="+DbPartitieSpecId,E);
        }
      }
    }

    // Doorverwijzing naar de interne methodevariant
    public static void Verwijder(Guid AoId, bool MetDeelobjectRelaties,
      Guid DbPartitieSpecId, byte Niveau = 0)
    {
      VerwijderIntern(AoId, MetDeelobjectRelaties, DbPartitieSpecId, Niveau);
    }

    #region Bestaat

    /// <summary>
    /// Asks the location overload with Forceer false and reduces its answer to a bool: true when
    /// the object is in the default level or the alternative level reports DhDbInDbNivo.True.
    /// </summary>
    static bool BestaatIntern(Guid AoId, Guid DbPartitieSpecId, byte Niveau, bool InFysiekeDb)
    {
      DhDbLocatieInfo LocatieInfo = BestaatIntern(AoId, DbPartitieSpecId, Niveau, false, InFysiekeDb);
      return LocatieInfo.InDefaultNivo || LocatieInfo.InAlternatiefNivo == DhDbInDbNivo.True;
    }
    // Interne methodevariant
    static DhDbLocatieInfo BestaatIntern(Guid AoId, Guid DbPartitieSpecId, byte Niveau, bool Forceer, bool InFysiekeDb)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitieGroep Dbpg;
          DhDbDBPartitie Dbp;
          // Forceer, Niveau and InFysiekeDb are all passed by ref, so the checks below use the
          // values this call leaves.
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out Dbp, out Dbpg, ref Forceer, ref Niveau, ref InFysiekeDb);

          // With a resolved single partition and no physical check, the answer comes from that
          // partition's in-memory AlgObjectSet without running a command.
          if (Dbp!=null && !InFysiekeDb)
            return Dbp.MemDbpManager.AlgObjectSet.BestaatDoorUser(AoId);

          // Otherwise a command runs against the partition or, when Dbp is null, against the
          // partition group Dbpg, and its Info holds the location result.
          DhDbOpdrachtBestaatAlgObject Opdracht
            = new DhDbOpdrachtBestaatAlgObject(AoId, Forceer, InFysiekeDb, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, Dbp, Dbpg);
          return Opdracht.Info;
        }
        catch (Exception E)
        {
          throw new DhDbException("ALGOBJECT_BESTAATI_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Bestaat-functie mislukt,"+IdString(AoId)+",forceer="+DhDbDataManager.Bool2Char(Forceer)+",nivo="+Niveau+",fysiek="+DhDbDataManager.Bool2Char(InFysiekeDb)+",DB(G)="+DbPartitieSpecId,E);
        }
      }
    }

    // Doorverwijzing naar de interne methodevariant
    public static bool Bestaat(Guid AoId, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      // Voor de veiligheid
      if (Niveau == 254)
        Niveau = 255;

      // Unlike Lees, level 254 here only becomes 255 and Forceer stays false; the physical check
      // is off.
      return BestaatIntern(AoId, DbPartitieSpecId, Niveau, false);
    }

    // Deze methode is bedoeld voor het synchroniseren en mag alleen aangeroepen worden voor
    // primaire databasegroepen: (BCB + AanK), (AanKarch) en CYLEBEX.
    // Hiermee wordt de aanwezigheid van een instantie/object in de feitelijke db gecontroleerd.
    // Check eerst met de Bestaat methode en daarna met deze methode;  Het is dan duidelijk indien het object
    // al administratief verwijderd is en via het centrale verwijder/opmerk mechanisme opgeruimd moet
    // worden of voor instanties alleen met de werkverzameling(ring) en de hieraan gekoppelde methode.
    public static bool BestaatInFysiekeDb(Guid AoId, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      // Levels 255 and 254 are not allowed here; the call always goes out with InFysiekeDb true.
      DhDbLog.LogAssert((Niveau != 255), "ALGOBJECT_BESTAAT_NIVOALL");
      DhDbLog.LogAssert((Niveau != 254), "ALGOBJECT_BESTAAT_NIVOALLF");
      return BestaatIntern(AoId, DbPartitieSpecId, Niveau, true);
    }

    public static DhDbLocatieInfo BestaatMetLocatie(Guid AoId, Guid DatabaseGroepId, bool Forceer)
    {
      // Uses fixed level 255 and passes the caller's group id as the partition spec and the
      // caller's Forceer, returning the full location info instead of a bool.
      return BestaatIntern(AoId, DatabaseGroepId, 255, Forceer, false);
    }

    #endregion Bestaat

    #region Lees


    // Interne methodevariant
    static DhDbInfoAlgObject LeesIntern(Object AoIdOfVolgNr, Guid DbPartitieSpecId,
      byte Niveau, bool Forceer)
    {
      // The key is either a Guid id or a uint VolgNr. Guid.Empty and VolgNr 0 return null before
      // the lock is taken, so no lookup is made for an unset key.
      if (AoIdOfVolgNr is Guid)
      {
        if ((Guid)AoIdOfVolgNr == Guid.Empty)
          return null;
      }
      else if (AoIdOfVolgNr is uint)
      {
        if ((uint)AoIdOfVolgNr == VOLGNR_QUATANO)
          return null;
      }
      else
        DhDbLog.LogAssert(false, "ALGOBJECT_LEESI_KEYTP");

      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitieGroep Dbpg;
          DhDbDBPartitie Dbp;
          // The shared resolver needs a physical-db flag, but key reads always start it at false
          // and do not use its value after the call.
          bool DummyInFysiekeDb=false;
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out Dbp, out Dbpg, ref Forceer, ref Niveau, ref DummyInFysiekeDb);
          // With a resolved partition the object is read from its in-memory set, and the key
          // object is passed through unchanged.
          if (Dbp != null)
            return Dbp.MemDbpManager.AlgObjectSet.LeesDoorUser(AoIdOfVolgNr);

          // Without a partition a command runs against the partition group; its Info is the
          // result.
          DhDbOpdrachtLeesAlgObject Opdracht
            = new DhDbOpdrachtLeesAlgObject(AoIdOfVolgNr, Forceer, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, Dbp, Dbpg);
          return Opdracht.Info;
        }
        catch (Exception E)
        {
          // IdString accepts the same Guid-or-uint key, so the message shows either form.
          throw new DhDbException("ALGOBJECT_LEESI_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Lezen mislukt,"+IdString(AoIdOfVolgNr)+",forceer="+DhDbDataManager.Bool2Char(Forceer)+",nivo="+Niveau+",DB(G)="+DbPartitieSpecId,E);
        }
      }
    }

    /// <summary>
    /// Level 254 becomes level 255 with Forceer true; any other level is passed with Forceer false.
    /// Example: Lees(id, spec, 254) calls LeesIntern(id, spec, 255, true).
    /// </summary>
    public static DhDbInfoAlgObject Lees(Guid AoId, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      bool Forceer = false;
      if (Niveau == 254)
      {
        Niveau = 255;
        Forceer = true;
      }
      return LeesIntern(AoId, DbPartitieSpecId, Niveau, Forceer);
    }

    /// <summary>
    /// Same level rule as the Guid overload, keyed by VolgNr; VolgNr 0 gives null.
    /// </summary>
    public static DhDbInfoAlgObject Lees(uint AoVolgNr, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      bool Forceer = false;
      if (Niveau == 254)
      {
        Niveau = 255;
        Forceer = true;
      }
      return LeesIntern(AoVolgNr, DbPartitieSpecId, Niveau, Forceer);
    }

    #endregion Lees

    #region Lees lijst

    // Interne methodevariant
    static List<DhDbInfoAlgObject> LeesLijstIntern(Guid KlasseId,
      DhDbAlgObjectType AlgObjectType, bool InclusiefSynoniemen,
      bool InclusiefFlexData, Guid DbPartitieSpecId, byte Niveau)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitieGroep Dbpg;
          DhDbDBPartitie Dbp;
          // List reads never force: Forceer and the physical flag both start false for the
          // resolver.
          bool Forceer = false;
          bool DummyInFysiekeDb = false;
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out Dbp, out Dbpg, ref Forceer, ref Niveau, ref DummyInFysiekeDb);
          // With a resolved partition the list comes from its in-memory set, given the class, type
          // and the two inclusion flags.
          if (Dbp != null)
            return Dbp.MemDbpManager.AlgObjectSet.LeesLijstDoorUser(KlasseId, AlgObjectType,
              InclusiefSynoniemen, InclusiefFlexData);

          DhDbOpdrachtLeesLijstAlgObject Opdracht
            = new DhDbOpdrachtLeesLijstAlgObject(KlasseId, AlgObjectType,
              InclusiefSynoniemen, InclusiefFlexData, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, Dbp, Dbpg);
          // Without a partition the command runs against the group and its InfoLijst is returned.
          return Opdracht.InfoLijst;
        }
        catch (Exception E)
        {
          throw new DhDbException("ALGOBJECT_LEESLIJSTI_ALGEMEEN", DhDbLogSeverity.Exception_Operational, "Lijst lezen mislukt,AO,type="+AlgObjectType+",klasse="+DhDbDataManager.Guid2String(KlasseId)+",synoniemen="+DhDbDataManager.Bool2Char(InclusiefSynoniemen)+",flexdata="+DhDbDataManager.Bool2Char(InclusiefFlexData)+",nivo="+Niveau+",DB(G)="+DbPartitieSpecId,E);
        }
      }
    }

    /// <summary>
    /// Level 254 becomes 255 without setting Forceer, matching Bestaat rather than Lees.
    /// </summary>
    public static List<DhDbInfoAlgObject> LeesLijst(Guid KlasseId,
      DhDbAlgObjectType AlgObjectType, bool InclusiefSynoniemen,
      bool InclusiefFlexData, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      if (Niveau == 254)
        Niveau = 255;

      return LeesLijstIntern(KlasseId, AlgObjectType, InclusiefSynoniemen,
        InclusiefFlexData, DbPartitieSpecId, Niveau);
    }

    #endregion Lees lijst

    #endregion AOSET OPERATIES


    /// <summary>
    /// Builds the label without a name part.
    /// </summary>
    internal static string IdString(object IdOfVolgNr)
    {
      return IdString(IdOfVolgNr, null);
    }


    /// <summary>
    /// Joins TypeTag, an optional bracketed name and the key. Examples: VolgNr 7 with no name gives
    /// AO 7; a Guid with name X gives AO [X] followed by DhDbDataManager.Guid2String of the id.
    /// Only Guid and uint keys are expected.
    /// </summary>
    static string IdString(object IdOfVolgNr, string Naam)
    {
      string StrNaam;
      if (Naam == null)
        StrNaam = String.Empty;
      else
        StrNaam = "[" + Naam + "]";
      
      string StrId;
      if (IdOfVolgNr is System.Guid)
        StrId = DhDbDataManager.Guid2String((System.Guid)IdOfVolgNr);
      else
      {
        DhDbLog.LogAssert((IdOfVolgNr is uint), "ALGOBJECT_IDSTR_KEYTP");
        StrId = ((uint)IdOfVolgNr).ToString();
      }
      return TypeTag + " " + StrNaam + StrId;
    }


    /// <summary>
    /// Instance form used in write error messages; it includes this object's Naam in brackets when
    /// that is not null.
    /// </summary>
    string IdString()
    {
      return IdString(this.Id, this.Naam);
    }


    /// <summary>
    /// Resolves the partition through BepaalDbpUitDbpSpecEnNiveau and reads both lists straight
    /// from its in-memory AlgObjectSet under the shared lock. No command runs, and exceptions are
    /// not wrapped into a DhDbException.
    /// </summary>
    public static void GeefDoBoomNazatenEnHunBos(Guid OuderDoId,
      out List<DhDbAlgObject.DhDbDoBoomNazaat> NazaatDoList,
      out List<DhDbAlgObject.DhDbBoBijDoBoomNazaat> GebruikendeBoList,
      Guid DbPartitieSpecId, byte Niveau = 0)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbDBPartitie Dbp;
        DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out Dbp);
        Dbp.MemDbpManager.AlgObjectSet.GeefDoBoomNazatenEnHunBos(OuderDoId, out NazaatDoList, out GebruikendeBoList);
      }
    }


    /// <summary>
    /// Under the shared lock: logs at the current dynamic level, switches that level to the regular
    /// one, checks the preconditions through DhDbKluis2Manager.CheckRandvoorwaarden, then delegates
    /// to AldeRenInstantieerLib.
    /// </summary>
    public static void MaakInstantie(DhDbAlgObject InstantieBo, Guid ZPid, params Guid[] DoIds)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbLog.LogTrace("ALGOBJECT_MKINST_TRSTRT", TraceLevelMaakInstantie, "Maak Instantie " + InstantieBo.Id + " in ZPID=" + ZPid);
        // The switch happens before the precondition check, so a first call that fails the check
        // still uses up the diagnostic level.
        TraceLevelMaakInstantie = TraceLevelRegulierMaakInstantie;

        DhDbKluis2Manager.CheckRandvoorwaarden(true, "maak instantie");

        AldeRenInstantieerLib.MaakInstantie(InstantieBo, ZPid, DoIds);
      }
    }


    /// <summary>
    /// Same sequence as MaakInstantie; the name, synonyms, popularity, both ZPids and the DoIds are
    /// handed to AldeRenInstantieerLib unchanged.
    /// </summary>
    public static void InstantieerEboVanafBo(Guid BoId, Guid InstantieId, string InstantieNaam,
      string InstantieSynoniemen, byte InstantiePopulariteit,
      Guid BronZPid, Guid DoelZPid, params Guid[] DoIds)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbLog.LogTrace("ALGOBJECT_INSTEBO_TRSTRT", TraceLevelInstantieerEboVanafBo, "Instantieer EBO " + InstantieId + " vanaf BO " + BoId + " van DB " + BronZPid + " naar DB " + DoelZPid);
        TraceLevelInstantieerEboVanafBo = TraceLevelRegulierInstantieerEboVanafBo;

        DhDbKluis2Manager.CheckRandvoorwaarden(true, "instantieer vanaf BO");

        AldeRenInstantieerLib.InstantieerEboVanafBo(BoId, InstantieId, InstantieNaam, InstantieSynoniemen,
          InstantiePopulariteit, BronZPid, DoelZPid, DoIds);
      }
    }


    /// <summary>
    /// Same sequence again; IboOpbouwRelatiesMeenemen and the target instance values are passed
    /// through unchanged.
    /// </summary>
    public static void InstantieerVanafInstantie(Guid BronIboId, Guid DoelInstantieId,
      bool IboOpbouwRelatiesMeenemen, string DoelInstantieNaam, string DoelInstantieSynoniemen,
      byte DoelInstantiePopulariteit, Guid BronZPid, Guid DoelZPid)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbLog.LogTrace("ALGOBJECT_INSVINS_TRSTRT", TraceLevelInstantieerVanafInstantie, "Instantieer vanaf instantie " + BronIboId + " van ZPID=" + BronZPid + " naar ZPID=" + DoelZPid);
        TraceLevelInstantieerVanafInstantie = TraceLevelRegulierInstantieerVanafInstantie;

        DhDbKluis2Manager.CheckRandvoorwaarden(true, "instantieer vanaf IBO");

        AldeRenInstantieerLib.InstantieerVanafInstantie(BronIboId, DoelInstantieId,
          IboOpbouwRelatiesMeenemen, DoelInstantieNaam, DoelInstantieSynoniemen,
          DoelInstantiePopulariteit, BronZPid, DoelZPid);
      }
    }


    /// <summary>
    /// Same sequence; after the first call its regular level is BasisOnderdeel_Details rather than
    /// BasisJob_Diagnose.
    /// </summary>
    public static void KopieerDeelmodel(Guid BronIboId, Guid BronDbId, Guid DoelDbId)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        DhDbLog.LogTrace("ALGOBJECT_KPDLMOD_TRSTRT", TraceLevelKopieerDeelmodel, "Kopieer deelmodel " + BronIboId + " van DB " + BronDbId + " naar DB " + DoelDbId);
        TraceLevelKopieerDeelmodel = TraceLevelRegulierKopieerDeelmodel;

        DhDbKluis2Manager.CheckRandvoorwaarden(true, "kopieer deelmodel");

        AldeRenInstantieerLib.KopieerDeelmodel(BronIboId, BronDbId, DoelDbId);
      }
    }


    /// <summary>
    /// Puts all four dynamic levels back to their start value, so the next call of each operation
    /// logs at the diagnostic level once more. It takes no lock; the fields are volatile.
    /// </summary>
    internal static void ResetDynamischeTracelevels()
    {
      TraceLevelMaakInstantie = DhDbLogSeverity.BasisOnderdeel_Diagnose;
      TraceLevelInstantieerEboVanafBo = DhDbLogSeverity.BasisOnderdeel_Diagnose;
      TraceLevelInstantieerVanafInstantie = DhDbLogSeverity.BasisOnderdeel_Diagnose;
      TraceLevelKopieerDeelmodel = DhDbLogSeverity.BasisOnderdeel_Diagnose;
    }


    /// <summary>
    /// Strings are compared ordinally, so null and empty Synoniemen differ. The CYLEBEX fields are
    /// compared only when both sides carry them.
    /// </summary>
    internal bool IsGelijk(DhDbAlgObject Ander, bool CylebexInfoAanwezig)
    {
      // DoelApplicaties is compared on all bits, not just on BCB and CYLEBEX.
      bool Gelijk = (this.Id == Ander.Id)
                    && (this.VolgNr == Ander.VolgNr)
                    && (this.KlasseId == Ander.KlasseId)
                    && (this.Naam == Ander.Naam)
                    && (this.Synoniemen == Ander.Synoniemen)
                    && (this.AlgObjectType == Ander.AlgObjectType)
                    && (this.Populariteit == Ander.Populariteit)
                    && (this.DefinitieBouwobjectIsIntern == Ander.DefinitieBouwobjectIsIntern)
                    && (this.FlexData == Ander.FlexData)
                    && (this.BoomouderAlgObjectId == Ander.BoomouderAlgObjectId)
                    && (this.DefinitieBouwobjectId == Ander.DefinitieBouwobjectId)
                    && (this.KnijpObjectId == Ander.KnijpObjectId)
                    && (this.DoelApplicaties == Ander.DoelApplicaties)
      ;
      // The CYLEBEX fields are checked only after all other fields match. DateTime equality
      // compares ticks only, so the Kind of the two dates is not compared.
      if (Gelijk && CylebexInfoAanwezig)
      {
        Gelijk = this.mCYLEBEX_datum == Ander.mCYLEBEX_datum
                 && this.CYLEBEX_gebruiker == Ander.CYLEBEX_gebruiker
                 && this.CYLEBEX_opmerking == Ander.CYLEBEX_opmerking
        ;
      }
      return Gelijk;
    }

    /// <summary>
    /// Lists the fields that differ between this object and Ander as old-&gt;new pairs, in a fixed
    /// order. It returns null when nothing differs; otherwise the text starts with a bar. Example:
    /// only Naam differs, A against B, giving |Naam: A-&gt;B |.
    /// </summary>
    internal string AfwijkendeVelden(DhDbAlgObject Ander, bool CylebexInfoAanwezig)
    {
      string Result = null;
      // Result starts as null; C# concatenation treats a null string as empty, so the first
      // difference simply starts the text.
      if (this.Id != Ander.Id)
        Result += "Id: " + this.Id + "->" + Ander.Id + " |";
      if (this.VolgNr != Ander.VolgNr)
        Result += "VolgNr: " + this.VolgNr + "->" + Ander.VolgNr + " |";
      if (this.KlasseId != Ander.KlasseId)
        Result += "KlasseId: " + this.KlasseId + "->" + Ander.KlasseId + " |";
      if (this.Naam != Ander.Naam)
        Result += "Naam: " + this.Naam + "->" + Ander.Naam + " |";
      if (this.Synoniemen != Ander.Synoniemen)
        Result += "Synoniemen: " + this.Synoniemen + "->" + Ander.Synoniemen + " |";
      if (this.AlgObjectType != Ander.AlgObjectType)
        Result += "AlgObjectType: " + this.AlgObjectType + "->" + Ander.AlgObjectType + " |";
      if (this.Populariteit != Ander.Populariteit)
        Result += "Populariteit: " + this.Populariteit + "->" + Ander.Populariteit + " |";
      if (this.DoelApplicaties != Ander.DoelApplicaties)
        Result += "DoelApplicaties: " + this.DoelApplicaties + "->" + Ander.DoelApplicaties + " |";
      if (this.DefinitieBouwobjectIsIntern != Ander.DefinitieBouwobjectIsIntern)
        Result += "DefinitieBouwobjectIsIntern: " + this.DefinitieBouwobjectIsIntern + "->" + Ander.DefinitieBouwobjectIsIntern + " |";
      // FlexData and CYLEBEX_opmerking are only named, their contents are not shown.
      if (this.FlexData != Ander.FlexData)
        Result += "FlexData|";
      if (this.BoomouderAlgObjectId != Ander.BoomouderAlgObjectId)
        Result += "BoomouderAlgObjectId: " + this.BoomouderAlgObjectId + "->" + Ander.BoomouderAlgObjectId + " |";
      if (this.DefinitieBouwobjectId != Ander.DefinitieBouwobjectId)
        Result += "DefinitieBouwobjectId: " + this.DefinitieBouwobjectId + "->" + Ander.DefinitieBouwobjectId + " |";
      if (this.KnijpObjectId != Ander.KnijpObjectId)
        Result += "KnijpObjectId: " + this.KnijpObjectId + "->" + Ander.KnijpObjectId + " |";

      if (CylebexInfoAanwezig)
      {
        if (this.mCYLEBEX_datum != Ander.mCYLEBEX_datum)
          Result += "mCYLEBEX_datum: " + this.mCYLEBEX_datum.ToString("G") + "->" + Ander.mCYLEBEX_datum.ToString("G") + " |";
        if (this.CYLEBEX_gebruiker != Ander.CYLEBEX_gebruiker)
          Result += "CYLEBEX_gebruiker: " + this.CYLEBEX_gebruiker + "->" + Ander.CYLEBEX_gebruiker + " |";
        if (this.CYLEBEX_opmerking != Ander.CYLEBEX_opmerking)
          Result += "CYLEBEX_opmerking|";
      }
      if (Result != null)
        Result = "|" + Result;
      return Result;
    }


    /// <summary>
    /// Byte-sized flags. BCB and CYLEBEX are separate bits, so both together are 0x03, and Geen
    /// means neither.
    /// </summary>
    [Flags]
    internal enum eDhDbDoelApplicaties : byte
    {
      Geen = 0x00,
      BCB = 0x01,
      CYLEBEX = 0x02
    }
  }
}
