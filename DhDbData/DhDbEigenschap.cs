using System;
using System.Collections.Generic;
using System.Text;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;
using DhDbData.Kluis2;
using DhDbData.Opdrachten.Eigenschap;

namespace DhDbData
{
  /// <summary>
  /// De klasse DhDbEigenschap representeert een eigenschapregel uit het databasesysteem waarop de package
  /// DhDbData draait. In dit databasesysteem worden verzamelingen eigenschapregels bijgehouden om de gegevens
  /// (eigenschappen) horend bij de informatie-objecten vast te leggen. Objecten van deze klasse kunnen gebruikt
  /// worden om naar het databasesysteem te schrijven, of gegevens uit het databasesysteem te lezen.
  /// </summary> 
  public class DhDbEigenschap
  {
    /// <summary>
    /// Id van het informatie-object waartoe deze eigenschapregel behoort.
    /// </summary> 
    public Guid AlgObjectId;
    /// <summary>
    /// Id die de eigenschap waartoe deze eigenschapregel behoort unieke identificeert.
    /// </summary> 
    public Guid EigenschapItemId;
    /// <summary>
    /// Waarde die in deze eigenschapregel wordt vastgelegd.
    /// </summary>
    public string Waarde;
    /// <summary>
    /// Toelichting op de eigenschapregel, zoals die is vastgelegd in het databasesysteem.
    /// </summary>
    public string Toelichting;
    /// <summary>
    /// De classificatie van deze eigenschapregel.
    /// </summary>
    internal byte[] Classificaties;

    // Constanten voor de vlaggen die in de database worden vastgelegd:
    internal const byte VLAGBIT_ZOEKBAAR = (byte)01; //  0x01
    internal const byte VLAGBIT_WAARDESTATUSLOW = (byte)02; //  0x02
    internal const byte VLAGBIT_WAARDESTATUSHIGH = (byte)04; //  0x04
    internal const byte VLAGBIT_ALTIJDTONEN = (byte)08; //  0x08
    internal const byte VLAGBIT_VERPLICHTEINVOER = (byte)16; //  0x10
    internal const byte VLAGBIT_DYNBEREIKSTATUS = (byte)32; //  0x20
    internal const byte VLAGBIT_PLUSFILTER_EIG = (byte)64; //  0x40

    internal const byte VLAGMASK_WAARDESTATUS_RECEPT = (byte)6; //  0x06
    internal const byte VLAGMASK_ZOEKBAAR_OF_PLUSFILTER_EIG = (byte)65; //  0x41
    internal const byte VLAGBIT_NOT_ZOEKBAAR = (byte)254; //  inverted 0x01
    internal const byte VLAGBIT_NOT_WAARDESTATUSLOW = (byte)253; //  inverted 0x02
    internal const byte VLAGBIT_NOT_WAARDESTATUSHIGH = (byte)251; //  inverted 0x04
    internal const byte VLAGBIT_NOT_ALTIJDTONEN = (byte)247; //  inverted 0x08
    internal const byte VLAGBIT_NOT_VERPLICHTEINVOER = (byte)239; //  inverted 0x10
    internal const byte VLAGBIT_NOT_DYNBEREIKSTATUS = (byte)223; //  inverted 0x20
    internal const byte VLAGBIT_NOT_PLUSFILTER_EIG = (byte)191; //  inverted 0x40

    internal const string GEEN_WAARDE_STRING = "<geen waarde>";
    private const string TypeTag = "EIG";

    //Lijst met strings die representen de classificatie van deze eigenschapregel.
    private static readonly string[] EIG_CLASSIFICATIE_STRINGS = { "Fase ontwerp", "Fase uitwerking", "Fase uitvoering", 
                                                              "Applicatie tekenen", "Applicatie begroten", "Applicatie bestek", 
                                                              "Applicatie bouwfysica", "Applicatie regelgeving", "Int. esthetiek", 
                                                              "Int. bouwtechnisch", "Int. constructie", "Int. bouwfysica",
                                                              "Hoort bij Stabu", "Hoort bij vrij bestek", "Hoort bij NBD", 
                                                              "Hoort ook bij NBD" };

    // Classificaties toonbaar in DBB (name is overgenomen uit C++)
    internal static readonly byte[] CLASSIFICATIES_TOONBAAR_IN_DBB = { 0xF8 }; //  eerste drie (0x07) standaard eigs afwijzen


    private const int MAX_AANT_CLASSIFICATIES = 256;

    private const string CLASSIFICATIE_GEEN_STR = "Geen";
    private static readonly int AANT_CLASSIFICATIES = EIG_CLASSIFICATIE_STRINGS.Length;
    /// <summary>
    /// Rounds up to whole bytes, one bit per classification string: 16 strings give (16 + 7) / 8 =
    /// 2 bytes, 17 strings would give 3.
    /// </summary>
    private static readonly int MAX_AANT_CLASSIFICATIE_BYTES = (AANT_CLASSIFICATIES + 7) / 8;
    private static readonly int CLASSIFICATIE_AANT_RESTBITS = AANT_CLASSIFICATIES % 8;
    /// <summary>
    /// With 16 strings, AANT_CLASSIFICATIES is 16, so MAX_AANT_CLASSIFICATIE_BYTES is 2 and
    /// CLASSIFICATIE_AANT_RESTBITS is 0; the mask is then 0xFF and the antimask 0, which turns the
    /// surplus-bit check off. With 13 strings the rest would be 5 bits, giving mask 0x1F and
    /// antimask 0xE0.
    /// </summary>
    private static readonly byte CLASSIFICATIE_LAATSTE_BYTE_MASK = (byte)((CLASSIFICATIE_AANT_RESTBITS == 0) ? 0xFF : (1 << CLASSIFICATIE_AANT_RESTBITS) - 1);
    private static readonly byte CLASSIFICATIE_LAATSTE_BYTE_ANTIMASK = (byte)(0xFF - CLASSIFICATIE_LAATSTE_BYTE_MASK);
    /// <summary>
    /// Only true when the number of classifications is not a multiple of 8, so the last byte has
    /// bits that no classification string can map to.
    /// </summary>
    private static readonly bool CHECK_OP_OVERTOLLIGE_BITS = CLASSIFICATIE_LAATSTE_BYTE_ANTIMASK != 0;


    static DhDbEigenschap()
    {
      // Runs on first use of the class, before any member, so the data manager must already be
      // initialised; otherwise construction of the type fails.
      DhDbDataManager.CheckInitialisatieIsGedaan();
      // The limit of 256 strings keeps MAX_AANT_CLASSIFICATIE_BYTES at no more than 32 bytes.
      if (EIG_CLASSIFICATIE_STRINGS.Length > MAX_AANT_CLASSIFICATIES)
      {
        throw new DhDbException("EIGENSCHAP_SCTR_NCLASSIF", DhDbLogSeverity.Fatal, string.Format("Aantal Classificaties={0} mag niet groter zijn dan max={1}", EIG_CLASSIFICATIE_STRINGS.Length, MAX_AANT_CLASSIFICATIES));
      }

    }

    internal string mBereik = String.Empty;
    internal string mFlexData = String.Empty;
    internal string mMeetFlexData = String.Empty;
    /// <summary>
    /// The default 0xFF sets every flag bit; only the parameterless constructor keeps this value,
    /// and every other constructor overwrites it.
    /// </summary>
    internal byte EigVlaggen = 0xFF;

    /// <summary>
    /// Instantieert een lege eigenschapregel
    /// </summary> 
    public DhDbEigenschap()
    { }

    /// <summary>
    /// Instantieert een eigenschapregel met de volgende inhoud
    /// </summary>
    /// <param name="AlgObjectId">
    /// Informatie-object waartoe deze eigenschapregel behoort
    /// </param>
    /// <param name="EigenschapItemId">
    /// Eigenschap waartoe deze eigenschapregel behoort
    /// </param>
    /// <param name="Waarde">
    /// Waarde die wordt vastgelegd in deze eigenschapregel
    /// </param>
    /// <param name="Discipline">
    /// Discipline die wordt vastgelegd in deze eigenschapregel
    /// </param>
    /// <param name="WaardeStatus">
    /// Vaststaande waarde of ingevoerde waarde?
    /// </param>
    /// <param name="Zoekbaar">
    /// Vastgelegde eigenschap al dan niet zoekbaar maken?
    /// </param>
    /// <param name="AltijdTonen">
    /// Het al onder alle omstandigheden tonen van de waarde
    /// </param>
    /// <param name="VerplichteInvoer">
    /// De waarde van de eigenschap is verplicht in te vullen.
    /// Bij een te leveren eigenschap is de VerplichteInvoer altijd een IMPLICIETE invoereis.
    /// </param>
    /// <param name="DynBereikSatus">
    /// Geeft aan of de waarde van deze eigenschapregel van een dynamisch bereik is voorzien.
    /// </param>
    /// <param name="Bereik">
    /// Bereik(sinterval) waaraan de waarde van deze eigenschap moet voldoen.
    /// </param>
    /// <param name="FlexData">
    /// Met deze eigenschap aan te leveren extra gegevens (nooit meer dan 255 tekens)
    /// BV: een tekeningnummer gekoppeld aan een object (null bij ontbreken)
    /// </param>
    /// <param name="MeetFlexData">
    /// Met deze eigenschap aan te leveren extra meet-gegevens (nooit meer dan 255 tekens)
    /// BV: een bestektekst (null bij ontbreken) DEZE FUNCTIONALITEIT GEBRUIKT U NIET MEER !!!
    /// </param>
    /// Gebruik de onderstaande functie (zonder parameter Discipline):
    [Obsolete("Gebruik CTR met parameters Toelichting en Classificatie en zonder parameter Discipline")]
    public DhDbEigenschap(Guid AlgObjectId, Guid EigenschapItemId,
                          string Waarde, DhDbEigDiscipline Discipline,
                          DhDbEigWaardeStatus WaardeStatus,
                          Boolean Zoekbaar, Boolean AltijdTonen, Boolean VerplichteInvoer, Boolean DynBereikSatus,
                          string Bereik, string FlexData, string MeetFlexData)
      : this(AlgObjectId, EigenschapItemId, Waarde, DisciplinesToClassificaties(Discipline), WaardeStatus, Zoekbaar,
             AltijdTonen, VerplichteInvoer, DynBereikSatus, null, Bereik, FlexData, MeetFlexData)
    { }

    /// <param name="AlgObjectId">
    /// Informatie-object waartoe deze eigenschapregel behoort
    /// </param>
    /// <param name="EigenschapItemId">
    /// Eigenschap waartoe deze eigenschapregel behoort
    /// </param>
    /// <param name="Waarde">
    /// Waarde die wordt vastgelegd in deze eigenschapregel
    /// </param>
    /// <param name="Classificaties">
    /// De classificatie van deze eigenschapregel.
    /// </param>
    /// <param name="WaardeStatus">
    /// Vaststaande waarde of ingevoerde waarde?
    /// </param>
    /// <param name="Zoekbaar">
    /// Vastgelegde eigenschap al dan niet zoekbaar maken?
    /// </param>
    /// <param name="AltijdTonen">
    /// Het al onder alle omstandigheden tonen van de waarde
    /// </param>
    /// <param name="VerplichteInvoer">
    /// De waarde van de eigenschap is verplicht in te vullen.
    /// Bij een te leveren eigenschap is de VerplichteInvoer altijd een IMPLICIETE invoereis.
    /// </param>
    /// <param name="DynBereikSatus">
    /// Geeft aan of de waarde van deze eigenschapregel van een dynamisch bereik is voorzien.
    /// </param>
    /// <param name="Toelichting">
    /// Toelichting op de eigenschapregel, zoals die is vastgelegd in het databasesysteem.
    /// </param>
    /// <param name="Bereik">
    /// Bereik(sinterval) waaraan de waarde van deze eigenschap moet voldoen.
    /// </param>
    /// <param name="FlexData">
    /// Met deze eigenschap aan te leveren extra gegevens (nooit meer dan 255 tekens)
    /// BV: een tekeningnummer gekoppeld aan een object (null bij ontbreken)
    /// </param>
    /// <param name="MeetFlexData">
    /// Met deze eigenschap aan te leveren extra meet-gegevens (nooit meer dan 255 tekens)
    /// BV: een bestektekst (null bij ontbreken) DEZE FUNCTIONALITEIT GEBRUIKT U NIET MEER !!!
    /// </param>
    public DhDbEigenschap(Guid AlgObjectId, Guid EigenschapItemId,
                          string Waarde, byte[] Classificaties,
                          DhDbEigWaardeStatus WaardeStatus,
                          bool Zoekbaar, bool AltijdTonen, bool VerplichteInvoer, bool DynBereikSatus,
                          string Toelichting,
                          string Bereik, string FlexData, string MeetFlexData)
    {
      this.AlgObjectId = AlgObjectId;
      this.EigenschapItemId = EigenschapItemId;
      this.Waarde = Waarde;
      this.Toelichting = Toelichting;
      this.Bereik = Bereik;
      this.FlexData = FlexData;
      this.MeetFlexData = MeetFlexData;
      // Classificaties are stripped and validated here, so this constructor throws a DhDbException
      // on surplus bits. The internal constructors assign the array directly, without this check.
      SetClassificaties(Classificaties);
      DhDbEigWaardeStatus WaardeStatusRead = WaardeStatus;
      // The flag byte starts at 0 here, not at the field default of 0xFF, so only the flags
      // requested by the parameters end up set.
      this.EigVlaggen = 0;
      if ((WaardeStatusRead & DhDbEigWaardeStatus.DhVast) != 0)
      {
        this.EigVlaggen |= VLAGBIT_WAARDESTATUSLOW;  //  0x02;
      }
      if ((WaardeStatusRead & DhDbEigWaardeStatus.DhInvoer) != 0)
      {
        this.EigVlaggen |= VLAGBIT_WAARDESTATUSHIGH;  //  0x04;
      }
      if (Zoekbaar)
      {
        this.EigVlaggen |= VLAGBIT_ZOEKBAAR;  //  0x01;
      }
      if (AltijdTonen)
      {
        this.EigVlaggen |= VLAGBIT_ALTIJDTONEN;  //  0x08;
      }
      if (VerplichteInvoer)
      {
        this.EigVlaggen |= VLAGBIT_VERPLICHTEINVOER;  //  0x10;
      }
      if (DynBereikSatus)
      {
        this.EigVlaggen |= VLAGBIT_DYNBEREIKSTATUS;  //  0x20;
      }
    }
    internal DhDbEigenschap(Guid algObjectId, Guid eigenschapItemId, string waarde, byte[] classificaties, byte vlaggen,
                            string toelichting, string bereik, string flexData, string meetFlexData)
    {
      AlgObjectId = algObjectId;
      EigenschapItemId = eigenschapItemId;
      Waarde = waarde;
      Classificaties = classificaties;
      EigVlaggen = vlaggen;
      Toelichting = toelichting;
      // Null text fields are turned into empty strings, just as the Bereik, FlexData and
      // MeetFlexData setters do, so comparisons treat null and empty as the same.
      mBereik = bereik ?? String.Empty;
      mFlexData = flexData ?? String.Empty;
      mMeetFlexData = meetFlexData ?? String.Empty;
    }
    internal DhDbEigenschap(DhDbEigenschapRec EigRec)
    {
      // Each record is expected to hold at least one linked information object and item; their
      // head entries supply the two ids.
      DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
      DhDbItemRec Item = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
      this.AlgObjectId = AoRec.Id;
      this.EigenschapItemId = Item.Id;
      this.Waarde = EigRec.Waarde;
      this.Classificaties = EigRec.Classificaties;
      this.EigVlaggen = EigRec.EigVlaggen;
      this.Toelichting = EigRec.Toelichting;
      this.mBereik = EigRec.Bereik;
      this.mFlexData = EigRec.FlexData;
      this.mMeetFlexData = EigRec.MeetFlexData;
    }

    /// <summary>
    /// Geeft aan of dit object geheel gelijk is aan een ander eigenschapobject.
    /// </summary>
    /// <param name="Ander">
    /// het andere object waarmee de vergelijking plaatsvindt.
    /// </param>
    /// <returns>
    /// true als dit object geheel gelijk is aan een ander eigenschapobject,
    /// false als dit niet geheel gelijk is aan een ander eigenschapobject.
    /// </returns>
    public Boolean IsGelijk(DhDbEigenschap Ander)
    {
      // MeetFlexData takes no part in this comparison, so two rows differing only in that field
      // count as equal. Ander must not be null, since its fields are read directly.
      return
        AlgObjectId == Ander.AlgObjectId &&
        EigenschapItemId == Ander.EigenschapItemId &&
        Waarde == Ander.Waarde &&
        mBereik == Ander.mBereik &&
        mFlexData == Ander.mFlexData &&
        DhDbTools.ByteArrayCompare(Classificaties, Ander.Classificaties) &&
        EigVlaggen == Ander.EigVlaggen &&
        Toelichting == Ander.Toelichting;
    }

    internal String AfwijkendeVelden(DhDbEigenschap Ander, out bool AlleenZoekbaarheidVerschilt)
    {
      AlleenZoekbaarheidVerschilt = false;
      String Res = null;
      if (AlgObjectId != Ander.AlgObjectId)
      {
        Res = Res + "AlgObjectId: " + AlgObjectId + "->" + Ander.AlgObjectId + " |";
      }
      if (EigenschapItemId != Ander.EigenschapItemId)
      {
        Res = Res + "EigenschapItemId: " + EigenschapItemId + "->" + Ander.EigenschapItemId + " |";
      }
      if (Waarde != Ander.Waarde)
      {
        Res = Res + "Waarde: " + Waarde + "->" + Ander.Waarde + " |";
      }
      if (Toelichting != Ander.Toelichting)
      {
        Res = Res + "Toelichting" + "|";
      }
      if (mBereik != Ander.mBereik)
      {
        Res = Res + "Bereik" + "|";
      }
      if (mFlexData != Ander.mFlexData)
      {
        Res = Res + "FlexData" + "|";
      }
      if (!DhDbTools.ByteArrayCompare(this.Classificaties, Ander.Classificaties))
      {
        string ThisClas = DhDbTools.ByteArrayToString(this.Classificaties);
        string AnderClas = DhDbTools.ByteArrayToString(Ander.Classificaties);
        Res = Res + "Classificaties: [" + ThisClas + "]->[" + AnderClas + "]" + "|";
      }
      if (EigVlaggen != Ander.EigVlaggen)
      {
        // Zoekbaarheid counts as the only difference when no earlier field differed (Res is still
        // null) and the flags are equal once the zoekbaar bit is masked out. MeetFlexData is not
        // compared here, so a difference there alone does not show up.
        if (Res == null && (EigVlaggen & VLAGBIT_NOT_ZOEKBAAR) == (Ander.EigVlaggen & VLAGBIT_NOT_ZOEKBAAR))
        {
          AlleenZoekbaarheidVerschilt = true;
        }
        // Flags are shown in hexadecimal, for example "EigVlaggen: 3->2" when only the zoekbaar
        // bit was cleared from 0x03.
        Res = Res + "EigVlaggen: " + EigVlaggen.ToString("X") + "->" + Ander.EigVlaggen.ToString("X") + " |";
      }
      if (Res != null)
      {
        // A leading "|" is only added when at least one field differs; null means no field in this
        // list differs.
        Res = "|" + Res;
      }
      return Res;
    }

    /// <summary>
    /// Voegt dit object toe aan een fysieke database. 
    /// </summary>
    /// <param name="Eig">
    /// het te gebruiken object voor het toevoegen.
    /// </param>
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt voor het toevoegen
    /// </param> 
    private static void VoegToeIntern(DhDbEigenschap Eig, Guid DbPartitieSpecId, byte Niveau)
    {
      DhDbLog.LogAssert((Eig != null), "EIGENSCHAP_VOEGTOEI_ISNULL");
      // All reads and writes share DhDbDataManager.LOCK_OBJECT, so the memory database and the
      // partition are never changed by two threads at once.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie DbPartitie;
          // Niveau may be changed by this call, and the changed value is used both for the command
          // and for the error message.
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new AldeRenOpdrachtVoegToeEigenschap(Eig, Niveau), DbPartitie);
        }
        catch (Exception Ex)
        {
          throw new DhDbException("EIGENSCHAP_VOEGTOEI_ALGEMEEN", DhDbLogSeverity.Error,
                                  "Toevoegen mislukt," + Eig.IdString() + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, Ex);
        }
      }
    }
    /// <summary>
    /// Voegt dit object toe aan een fysieke database.
    /// </summary>
    /// <param name="Eig">
    /// het te gebruiken object voor het toevoegen.
    /// </param>
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt voor het toevoegen
    /// </param> 
    /// NB: zoekt de te gebruiken fysieke database op 
    ///    via de gevraagde database.
    public static void VoegToe(DhDbEigenschap Eig, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      VoegToeIntern(Eig, DbPartitieSpecId, Niveau);
    }

    /// <summary>
    /// Voegt alle eigenschappen toe aan de opgegeven database-partitie.
    /// </summary>
    /// <param name="DbPartitie"></param> 
    internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
    {
      try
      {
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new AldeRenOpdrachtVoegAlleToeEigenschap(), DbPartitie);
      }
      catch (Exception Ex)
      {
        throw new DhDbException("EIGENSCHAP_VOEGALLETOE_ALGEMEEN", DhDbLogSeverity.Error,
          "Toevoegen allen mislukt,EIG", Ex);
      }    
    }

    /// <summary>
    /// Wijzigt dit object in een fysieke database. 
    /// </summary>
    /// <param name="Eig">
    /// het te gebruiken object voor het toevoegen.
    /// </param>
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt voor het wijzigen
    /// </param> 
    private static void WijzigIntern(DhDbEigenschap Eig, Guid DbPartitieSpecId, byte Niveau)
    {
      DhDbLog.LogAssert((Eig != null), "EIGENSCHAP_WIJZIGI_ISNULL");
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie DbPartitie;
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigEigenschap(Eig, Niveau), DbPartitie);
        }
        catch (Exception Ex)
        {
          throw new DhDbException("EIGENSCHAP_WIJZIGI_ALGEMEEN", DhDbLogSeverity.Error,
                                  "Wijzigen mislukt," + Eig.IdString() + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, Ex);
        }
      }
    }
    /// <summary>
    /// Wijzigt dit object in een fysieke database.
    /// </summary>
    /// <param name="Eig">
    /// het te gebruiken object voor het toevoegen.
    /// </param>
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt voor het wijzigen
    /// </param>  
    /// NB: zoekt de te gebruiken fysieke database op 
    ///    via de gevraagde database.
    public static void Wijzig(DhDbEigenschap Eig, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      WijzigIntern(Eig, DbPartitieSpecId, Niveau);
    }

    /// <summary>
    /// Verwijderd een eigenschap in een fysieke database.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param> 
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt voor het verwijderen
    /// </param> 
    private static void VerwijderIntern(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitie DbPartitie;
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new AldeRenOpdrachtVerwijderEigenschap(AoId, EigItemId, Niveau), DbPartitie);
        }
        catch (Exception Ex)
        {
          throw new DhDbException
            ("EIGENSCHAP_VERWIJDERI_ALGEMEEN",
            DhDbLogSeverity.Error,
            "Verwijderen mislukt," + IdString(AoId, EigItemId) + ",nivo=" + Niveau +
            ",DB(G)=" + DbPartitieSpecId,
            Ex);
        }
      }
    }

    /// <summary>
    /// Verwijderd een eigenschap in een fysieke database.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param> 
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt voor het verwijderen
    /// </param>
    /// NB: zoekt de te gebruiken fysieke database op 
    ///    via de gevraagde database.
    public static void Verwijder(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau = 0)
    {
      VerwijderIntern(AoId, EigItemId, DbPartitieSpecId, Niveau);
    }
    /// <summary>
    /// Controleert of het gevraagde object in een database aanwezig is.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param>  
    /// <param name="DatabaseId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt bij de bestaan controle.
    /// </param> 
    /// <param name="InFysiekeDb">
    /// true als er in de fysieke-SQCE-database moet worden gekeken, false als MemDb moet worden gebruikt.
    /// </param> 
    /// <returns>
    /// true als het object bestaat, anders false.
    /// </returns> 
    private static Boolean BestaatIntern(Guid AoId, Guid EigItemId,
      Guid DatabaseId, byte Niveau, Boolean InFysiekeDb)
    {
      DhDbLocatieInfo LocInfo = BestaatIntern(AoId, EigItemId, DatabaseId, Niveau, false, InFysiekeDb);
      // Only a definite True in the alternative level counts; any other DhDbInDbNivo value is
      // reported as absent.
      return (LocInfo.InDefaultNivo || LocInfo.InAlternatiefNivo == DhDbInDbNivo.True);
    }

    /// <summary>
    /// hetzelfde als de BestaatIntern 'hierover' maar met 'forceer' en 'locatieInfo'
    /// (omdat functie BestaatMetLocatie met zelfde prototype moet, maar nu met forceer ipv InFysiekeDb....)
    /// (omdat functie Bestaat al overladen is met aantal parameters)
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param>  
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt bij de bestaan controle.
    /// </param> 
    /// <param name="Forceer"></param>
    /// <param name="InFysiekeDb"></param>
    /// <returns>
    /// LocatieInfo met nivo en/of forceer info
    /// </returns>
    private static DhDbLocatieInfo BestaatIntern(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau, bool Forceer, Boolean InFysiekeDb)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {

        try
        {
          DhDbDBPartitieGroep DbpGroep;
          DhDbDBPartitie DbPartitie;
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId,
            out DbPartitie, out DbpGroep, ref Forceer, ref Niveau, ref InFysiekeDb);

          // The memory database is tried first; only when it cannot decide, or a physical check
          // was asked for, is a command run against the stored partition.
          if (DbPartitie != null && !InFysiekeDb)
          {
            Boolean IsGevonden;
            DhDbLocatieInfo LocInfo = DbPartitie.MemDbpManager.EigenschapSet.BestaatDoorUser(AoId, EigItemId, out IsGevonden);
            if (IsGevonden)
            {
              return LocInfo;
            }
          }

          AldeRenOpdrachtBestaatEigenschap Opdr = new AldeRenOpdrachtBestaatEigenschap(AoId, EigItemId, Forceer, InFysiekeDb, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdr, DbPartitie, DbpGroep);
          return Opdr.Info;
        }
        catch (Exception Ex)
        {
          throw new DhDbException
            ("EIGENSCHAP_BESTAATI_ALGEMEEN",
            DhDbLogSeverity.Error,
            "Bestaat-functie mislukt," + IdString(AoId, EigItemId) + ",forceer=" +
            DhDbDataManager.Bool2Char(Forceer) + ",nivo=" + Niveau + ",fysiek=" + DhDbDataManager.Bool2Char(InFysiekeDb) +
            ",DB(G)=" + DbPartitieSpecId,
            Ex);
        }
      }
    }

    /// <summary>
    /// Controleert of de gevraagde eigenschap in MemDb  aanwezig is.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param>  
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt bij de bestaan controle.
    /// </param> 
    /// <returns>
    /// true als het object bestaat, anders false.
    /// </returns> 
    /// NB: zoekt de te gebruiken fysieke database op via de gevraagde database.
    public static Boolean Bestaat(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau = 0)
    {
      // F_NIVEAU is widened to all levels; unlike Lees, Forceer stays false here.
      if (Niveau == DhDbGlobals.DBP_NIVO_ALLES_FORCEER)  { Niveau = DhDbGlobals.DBP_NIVO_ALLES; }
      return BestaatIntern(AoId, EigItemId, DbPartitieSpecId, Niveau, false);
    }

    /// <summary>
    /// Controleert of de gevraagde eigenschap in de database aanwezig is.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param>  
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// alternatief nivo dat mogelijk wordt gebruikt bij de bestaan controle.
    /// </param> 
    /// <returns>
    /// true als het object bestaat, anders false.
    /// </returns>
    /// <remarks>
    /// NB: zoekt de te gebruiken fysieke database op via de gevraagde database.
    /// </remarks>
    public static Boolean BestaatInFysiekeDb(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau = 0)
    {
      // The physical check accepts only one concrete level; the all-levels values are rejected.
      DhDbLog.LogAssert((Niveau != DhDbGlobals.DBP_NIVO_ALLES), "EIGENSCHAP_BESTAAT_NIVOALL");
      DhDbLog.LogAssert((Niveau != DhDbGlobals.DBP_NIVO_ALLES_FORCEER), "EIGENSCHAP_BESTAAT_NIVOALLF");
      return BestaatIntern(AoId, EigItemId, DbPartitieSpecId, Niveau, true);
    }

    public static DhDbLocatieInfo BestaatMetLocatie(Guid AoId, Guid EigItemId, Guid DatabaseGroepId, bool Forceer)
    {
      return BestaatIntern(AoId, EigItemId, DatabaseGroepId, DhDbGlobals.DBP_NIVO_ALLES, Forceer, false);
    }

    /// <summary>
    /// Leest alle gegevens van de gevraagde eigenschap uit een database.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param>  
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// Alternatief nivo dat mogelijk wordt gebruikt bij het Lezen
    /// </param> 
    /// <param name="Forceer"> 
    /// Heeft Gebruiker remote-dbp'en ontdekt, en aanvaardt-ie die ook?
    /// true betkent; het leesresultaat komt uit alle local en remote-dbp'en.
    /// false betkent; het leesresultaat komt uit alle local-dbp'en.
    /// </param> 
    /// <returns>
    /// bij afwezigheid null.
    /// </returns> 
    /// NB: zoekt de te gebruiken fysieke database op via de gevraagde database.
    private static DhDbInfoEigenschap LeesIntern(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau, Boolean Forceer)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitieGroep DbpGroep;
          DhDbDBPartitie DbPartitie;
          Boolean InFysiekeDb = false;
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId,
            out DbPartitie, out DbpGroep, ref Forceer, ref Niveau, ref InFysiekeDb);

          // If the memory database reports the row as not found, the read falls through to a
          // command on the partition or group.
          if (DbPartitie != null)
          {
            Boolean IsGevonden;
            DhDbInfoEigenschap Info = DbPartitie.MemDbpManager.EigenschapSet.LeesDoorUser(AoId, EigItemId, out IsGevonden);
            if (IsGevonden)
            {
              return Info;
            }
          }

          AldeRenOpdrachtLeesEigenschap Opdr = new AldeRenOpdrachtLeesEigenschap(AoId, EigItemId, Forceer, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdr, DbPartitie, DbpGroep);
          return Opdr.Info;
        }
        catch (Exception Ex)
        {
          throw new DhDbException("EIGENSCHAP_LEESI_ALGEMEEN", DhDbLogSeverity.Error,
            "Lezen mislukt," + IdString(AoId, EigItemId) + ",forceer=" + DhDbDataManager.Bool2Char(Forceer) +
            ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, Ex);
        }
      }
    }

    /// <summary>
    /// Leest alle gegevens van de gevraagde eigenschap uit een database.
    /// </summary>
    /// <param name="AoId">
    /// informatieobjectId.
    /// </param> 
    /// <param name="EigItemId">
    /// eigenschapId.
    /// </param>  
    /// <param name="DbPartitieSpecId">
    /// fysieke database.
    /// </param> 
    /// <param name="Niveau">
    /// Alternatief nivo dat mogelijk wordt gebruikt bij het Lezen
    /// </param> 
    /// <returns>
    /// De infobrok met alle eigenschap-regel-gegevens.
    /// </returns> 
    /// NB: zoekt de te gebruiken fysieke database op 
    ///    via de gevraagde database.
    public static DhDbInfoEigenschap Lees(Guid AoId, Guid EigItemId,
      Guid DbPartitieSpecId, byte Niveau = 0)
    {
      bool Forceer = false;
      // F_NIVEAU means all levels with Forceer set, so the result also comes from remote
      // partitions.
      if (Niveau == DhDbGlobals.DBP_NIVO_ALLES_FORCEER)
      {
        Niveau = DhDbGlobals.DBP_NIVO_ALLES;
        Forceer = true;
      }
      return LeesIntern(AoId, EigItemId, DbPartitieSpecId, Niveau, Forceer);
    }

    /// <summary>
    /// Leest een lijst met gewenste eigenschapregels uit een database.
    /// Er kan worden bepaalt dat er alleen naar zoekbare eigenschapregels gezocht moet worden,
    /// of dat ook de 'blote' FlexData wordt afgeleverd.
    /// </summary>
    /// <param name="AoId">
    /// leessel optie: alleen de eigenschapregels van het opgegeven informatie-object
    /// worden opgezocht. Als Guid.Empty wordt opgegeven, dan worden alle informatie-objecten
    /// bij de selectie betrokken.
    /// </param>
    /// <param name="EigItemId">
    /// leessel optie: nadere selectie op type eigenschap. Als Guid.Empty wordt opgegeven,
    /// dan worden eigenschapregels van alle typen eigenschappen opgezocht.
    /// </param>
    /// <param name="AlleenZoekbareEigs">
    /// Selecteer uit de te lezen eigenschapregels alleen de Zoekbare eigenschapregels (true)
    /// of lees ook eigenschapregels die niet Zoekbaar gemaakt zijn? (false)
    /// </param>
    /// <param name="InclusiefFlexData">
    /// Lees naast de eigenschapregels ook eigenschapregels die erg veel data bevatten,
    /// namelijk 'de blote' FlexData velden?
    /// </param>
    /// <param name="DbPartitieSpecId">
    /// de database waarin de eigenschapregels zijn opgeslagen.
    /// </param> 
    /// <param name="Niveau">
    /// Het zoeknivo: in welk nivo van die database moet er worden gezocht?
    /// </param>
    /// NB: zoekt de te gebruiken fysieke database op 
    ///    via de gevraagde database.
    /// <returns>
    /// De opgebouwde lijst met gevonden DhDbEigenschapllen (met inhoud)
    /// </returns> 
    private static List<DhDbInfoEigenschap> LeesLijstIntern(Guid AoId, Guid EigItemId,
        Boolean AlleenZoekbareEigs,
        Boolean InclusiefFlexData, Guid DbPartitieSpecId, byte Niveau)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          DhDbDBPartitieGroep DbpGroep;
          DhDbDBPartitie DbPartitie;
          Boolean InFysiekeDb = false;
          Boolean Forceer = false;
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId,
            out DbPartitie, out DbpGroep, ref Forceer, ref Niveau, ref InFysiekeDb);

          if (DbPartitie != null)
          {
            Boolean IsGevonden;
            List<DhDbInfoEigenschap> InfoLijst = DbPartitie.MemDbpManager.EigenschapSet.LeesLijstDoorUser(AoId, EigItemId,
              AlleenZoekbareEigs, InclusiefFlexData, out IsGevonden);
            if (IsGevonden)
            {
              return InfoLijst;
            }
          }

          AldeRenOpdrachtLeesLijstEigenschap Opdr = 
            new AldeRenOpdrachtLeesLijstEigenschap(AoId, EigItemId, AlleenZoekbareEigs, InclusiefFlexData, Niveau);
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdr, DbPartitie, DbpGroep);
          return Opdr.InfoLijst;
        }
        catch (Exception Ex)
        {
          throw new DhDbException(
            "EIGENSCHAP_LEESLIJSTI_ALGEMEEN",
            DhDbLogSeverity.Error,
            "Lijst lezen mislukt," + IdString(AoId, EigItemId) + ",zoekbaar=" + DhDbDataManager.Bool2Char(AlleenZoekbareEigs) +
            ",flexdata=" + DhDbDataManager.Bool2Char(InclusiefFlexData) + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, Ex);
        }
      }
    }

    /// <summary>
    /// Leest een lijst met gewenste eigenschapregels uit een database.
    /// Er kan worden bepaalt dat er alleen naar zoekbare eigenschapregels gezocht moet worden,
    /// of dat ook de 'blote' FlexData wordt afgeleverd.
    /// </summary>
    /// <param name="AoId">
    /// leessel optie: alleen de eigenschapregels van het opgegeven informatie-object
    /// worden opgezocht. Als Guid.Empty wordt opgegeven, dan worden alle informatie-objecten
    /// bij de selectie betrokken.
    /// </param>
    /// <param name="EigItemId">
    /// leessel optie: nadere selectie op type eigenschap. Als Guid.Empty wordt opgegeven,
    /// dan worden eigenschapregels van alle typen eigenschappen opgezocht.
    /// </param>
    /// <param name="AlleenZoekbareEigs">
    /// Selecteer uit de te lezen eigenschapregels alleen de Zoekbare eigenschapregels (true)
    /// of lees ook eigenschapregels die niet Zoekbaar gemaakt zijn? (false)
    /// </param>
    /// <param name="InclusiefFlexData">
    /// Lees naast de eigenschapregels ook eigenschapregels die erg veel data bevatten,
    /// namelijk 'de blote' FlexData velden?
    /// </param>
    /// <param name="DbPartitieSpecId">
    /// de database waarin de eigenschapregels zijn opgeslagen.
    /// </param> 
    /// <param name="Niveau">
    /// Het zoeknivo: in welk nivo van die database moet er worden gezocht?
    /// </param>
    /// NB: zoekt de te gebruiken fysieke database op 
    ///    via de gevraagde database.
    /// <returns>
    /// De opgebouwde lijst met gevonden DhDbEigenschapllen (met inhoud)
    /// </returns> 
    public static List<DhDbInfoEigenschap> LeesLijst(Guid AoId, Guid EigItemId,
      Boolean AlleenZoekbareEigs,
      Boolean InclusiefFlexData, Guid DbPartitieSpecId, byte Niveau = 0)
    {
      // Unlike Lees, F_NIVEAU does not set Forceer here, so lists come from local partitions only.
      if (Niveau == DhDbGlobals.DBP_NIVO_ALLES_FORCEER) { Niveau = DhDbGlobals.DBP_NIVO_ALLES; }
      return LeesLijstIntern(AoId, EigItemId, AlleenZoekbareEigs, InclusiefFlexData,
        DbPartitieSpecId, Niveau);
    }

    private static string IdString(Guid AlgObjectId, Guid EigenschapItemId)
    {
      return "EIG " + DhDbDataManager.Guid2String(AlgObjectId) + "|" +
        DhDbDataManager.Guid2String(EigenschapItemId);
    }

    private string IdString()
    {
      return IdString(AlgObjectId, EigenschapItemId);
    }

    /// <summary>
    /// Geeft True wanneer het informatieobject van deze eigenschap in de tekening moet worden getoond.
    /// </summary>
    public Boolean AltijdTonen
    {
      get { return (EigVlaggen & VLAGBIT_ALTIJDTONEN) != 0; }
      set
      {
        if (value)
        {
          EigVlaggen |= DhDbEigenschap.VLAGBIT_ALTIJDTONEN;
        }
        else
        {
          // Clearing uses the inverted mask so that all other flag bits stay unchanged.
          EigVlaggen &= DhDbEigenschap.VLAGBIT_NOT_ALTIJDTONEN;
        }
      }
    } //property AltijdTonen

    /// <summary>
    /// Geeft True wanneer de waarde van deze eigenschap verplicht moet worden ingevoerd.
    /// </summary>
    public Boolean VerplichteInvoer
    {
      get { return (EigVlaggen & VLAGBIT_VERPLICHTEINVOER) != 0; }
      set
      {
        if (value)
        {
          EigVlaggen |= DhDbEigenschap.VLAGBIT_VERPLICHTEINVOER;
        }
        else
        {
          EigVlaggen &= DhDbEigenschap.VLAGBIT_NOT_VERPLICHTEINVOER;
        }
      }
    } //property VerplichteInvoer

    /// <summary>
    /// Geeft True wanneer de waarde van deze eigenschap van een dynamisch bereik is voorzien.
    /// </summary>
    public Boolean DynBereikStatus
    {
      get { return (EigVlaggen & VLAGBIT_DYNBEREIKSTATUS) != 0; }
      set
      {
        if (value)
        {
          EigVlaggen |= DhDbEigenschap.VLAGBIT_DYNBEREIKSTATUS;
        }
        else
        {
          EigVlaggen &= DhDbEigenschap.VLAGBIT_NOT_DYNBEREIKSTATUS;
        }
      }
    } //property DynBereikStatus

    /// <summary>
    /// Geeft True wanneer dit eigenschapobject zoekbaar is.
    /// </summary>
    public Boolean Zoekbaar
    {
      get { return (EigVlaggen & VLAGBIT_ZOEKBAAR) != 0; }
      set
      {
        if (value)
        {
          EigVlaggen |= DhDbEigenschap.VLAGBIT_ZOEKBAAR;
        }
        else
        {
          EigVlaggen &= DhDbEigenschap.VLAGBIT_NOT_ZOEKBAAR;
        }
      }
    } //property Zoekbaar

    /// <summary>
    /// Geeft de waarde status van dit eigenschapobject.
    /// </summary>
    public DhDbEigWaardeStatus WaardeStatus
    {
      get
      {
        byte Res = 0;
        // Both status bits may be set together, which yields DhVast | DhInvoer; with neither bit
        // set the result is 0.
        if ((EigVlaggen & VLAGBIT_WAARDESTATUSLOW) != 0) { Res = (byte)DhDbEigWaardeStatus.DhVast; }
        if ((EigVlaggen & VLAGBIT_WAARDESTATUSHIGH) != 0) { Res = (byte)(Res | (byte)DhDbEigWaardeStatus.DhInvoer); }
        return (DhDbEigWaardeStatus)Res;
      }
      set
      {
        DhDbEigWaardeStatus WaardeStatusRead = value;
        if ((WaardeStatusRead & DhDbEigWaardeStatus.DhVast) == 0)
        {
          EigVlaggen &= DhDbEigenschap.VLAGBIT_NOT_WAARDESTATUSLOW;
        }
        else
        {
          EigVlaggen |= DhDbEigenschap.VLAGBIT_WAARDESTATUSLOW;
        }
        if ((WaardeStatusRead & DhDbEigWaardeStatus.DhInvoer) == 0)
        {
          EigVlaggen &= DhDbEigenschap.VLAGBIT_NOT_WAARDESTATUSHIGH;
        }
        else
        {
          EigVlaggen |= DhDbEigenschap.VLAGBIT_WAARDESTATUSHIGH;
        }
      }
    } //property WaardeStatus

    /// <summary>
    /// Betreft de discipline van dit eigenschapobject.
    /// </summary>
    [Obsolete("Gebruik functies GetClassificaties en SetClassificaties")]
    public DhDbEigDiscipline Discipline
    {
      get { return ClassificatiesToDisciplines(Classificaties); }
      set { Classificaties = DisciplinesToClassificaties(value); }
    }

    [Obsolete("Svp functie weggooien als ook enum DhDbEigDiscipline wordt weggegooid")]
    private static byte[] DisciplinesToClassificaties(DhDbEigDiscipline Disciplines)
    {
      byte[] Cl;
      // The discipline value is split little-endian: the low byte goes first, and the high byte
      // only when it is needed. Example: 0x0102 gives { 0x02, 0x01 } and 0x0040 gives { 0x40 }. A
      // value of 0 becomes null, which matches the stripped form.
      ushort DisciplinesUShort = (ushort)Disciplines;
      if (DisciplinesUShort == 0)
      {
        Cl = null;
      }
      else if (DisciplinesUShort < 0x100)
      {
        Cl = new byte[1];
        Cl[0] = (byte)DisciplinesUShort;
      }
      else
      {
        Cl = new byte[2];
        Cl[0] = (byte)(DisciplinesUShort & 0xFF);
        Cl[1] = (byte)(DisciplinesUShort >> 8);
      }
      return Cl;
    }
    [Obsolete("Svp functie weggooien als ook enum DhDbEigDiscipline wordt weggegooid")]
    private static DhDbEigDiscipline ClassificatiesToDisciplines(byte[] Classificaties)
    {
      ushort DisciplinesUShort;
      if (Classificaties == null || Classificaties.Length == 0)
      {
        DisciplinesUShort = 0;
      }
      else if (Classificaties.Length == 1)
      {
        DisciplinesUShort = Classificaties[0];
      }
      else
      {
        // This is the inverse of DisciplinesToClassificaties. Bytes beyond index 1 are ignored, so
        // classifications above bit 15 are lost in this conversion.
        DisciplinesUShort = (ushort)(Classificaties[0] + (((ushort)Classificaties[1]) << 8));
      }
      return (DhDbEigDiscipline)DisciplinesUShort;
    }

    /// <summary>
    /// Geeft de classificatie van dit eigenschapobject terug.
    /// </summary>
    public byte[] GetClassificaties()
    {
      // A copy is returned so that callers cannot change the stored classification bytes without
      // passing through SetClassificaties and its validation.
      return this.Classificaties == null ? null : (byte[])this.Classificaties.Clone();
    }

    /// <summary>
    /// Betreft de classificatie van dit eigenschapobject.
    /// Kan ook worden gestript van leidende 0x00 bytes, dus input-array kan korter worden
    /// en er kan ook static worden aangeroepen voor input-array over meerdere eigenschappen,
    /// waardoor er ook geen dependancy is op een bepaald object (ivm synchroon-zijn met items)
    /// </summary>
    /// <exception cref="DhDbException">bij fout</exception>
    public void SetClassificaties(byte[] Classificaties)
    {
      this.Classificaties = StripClassificaties(Classificaties);
    }

    private static byte[] StripClassificaties(byte[] Classificaties)
    {
      byte[] NClas = null;
      if (Classificaties == null || Classificaties.Length == 0)
      {
        NClas = null;
      }
      else
      {
        int LastIndex = Classificaties.Length - 1;
        // The array is known to be non-empty here, so LastIndex starts at a valid index; the loop
        // walks back over trailing zero bytes and stops at -1 when every byte is zero.
        while (Classificaties[LastIndex] == 0)
        {
          LastIndex--;
          if (LastIndex == -1)  //  Whole array consists of 0's
          {
            NClas = null;
            break;
          }
        }
        // An all-zero input ends with NClas still null, so "no classification" is always stored as
        // null and never as an empty or zero-filled array. Example: { 0x05, 0x00 } becomes { 0x05
        // }.
        if (-1 != LastIndex)
        {
          NClas = new byte[LastIndex + 1];
          Array.Copy(Classificaties, NClas, LastIndex + 1);
        }
      }
      // Validation runs after stripping, so trailing zeros in the input never cause the TRAILZERO
      // error on this path; only the length and surplus-bit rules can still fail.
      ValideerClassificaties(NClas);
      return NClas;
    }

    /// <summary>
    /// Rules for a stored classification: either null, or at least one byte, a non-zero last byte,
    /// at most MAX_AANT_CLASSIFICATIE_BYTES bytes, and no bits in the last byte beyond the number
    /// of classification strings.
    /// </summary>
    internal static void ValideerClassificaties(byte[] Classificaties)
    {
      if (Classificaties != null)
      {
        if (Classificaties.Length == 0)
        {
          throw new DhDbException("EIGENSCHAP_VALCLASF_NOBYTES", DhDbLogSeverity.Fatal,
            "Classificatie bevat 0 bytes, zou dan null moeten zijn");
        }

        if (Classificaties[Classificaties.Length - 1] == 0)
        {
          string ClasStr = DhDbTools.ByteArrayToString(Classificaties);
          throw new DhDbException("EIGENSCHAP_VALCLASF_TRAILZERO", DhDbLogSeverity.Fatal,
            "Classificatie heeft trailing zero(s), Classificatie=[" + ClasStr + "]");
        }

        if (Classificaties.Length > MAX_AANT_CLASSIFICATIE_BYTES)
        {
          string ClasStr = DhDbTools.ByteArrayToString(Classificaties);
          throw new DhDbException("EIGENSCHAP_VALCLASF_NBYTES", DhDbLogSeverity.Fatal,
            string.Format("Classificatie gebruikt {0} bytes maar max={1}, Classificatie=[{2}]", Classificaties.Length, MAX_AANT_CLASSIFICATIE_BYTES, ClasStr));
        }
        if (CHECK_OP_OVERTOLLIGE_BITS)
        {
          // Surplus bits can only sit in the highest possible byte; shorter arrays cannot reach
          // beyond the known classifications.
          if (Classificaties.Length == MAX_AANT_CLASSIFICATIE_BYTES)
          {
            if ((Classificaties[MAX_AANT_CLASSIFICATIE_BYTES - 1] & CLASSIFICATIE_LAATSTE_BYTE_ANTIMASK) != 0)
            {
              string ClasStr = DhDbTools.ByteArrayToString(Classificaties);
              throw new DhDbException("EIGENSCHAP_VALCLASF_HIGHBITS", DhDbLogSeverity.Fatal,
                "In Classificatie zijn in hoogste byte overtollige bits gezet: " +
                  string.Format("0x{0:X2}, Classificatie=[{1}]", Classificaties[MAX_AANT_CLASSIFICATIE_BYTES - 1], ClasStr));
            }
          }
        }
      }
    }

    /// <summary>
    /// Betreft het bereik(sinterval) van de waarde van dit eigenschapobject.
    /// </summary>
    public string Bereik
    {
      get { return mBereik; }
      set
      {
        mBereik = value;
        if (mBereik == null)
        {
          mBereik = String.Empty;
        }
      }
    }

    /// <summary>
    ///  Met deze eigenschap aan te leveren extra gegevens (nooit meer dan 255 tekens)
    ///  BV: een tekeningnummer gekoppeld aan een object (null bij ontbreken)
    /// </summary>
    public string FlexData
    {
      get { return mFlexData; }
      set
      {
        mFlexData = value;
        if (mFlexData == null)
        {
          mFlexData = String.Empty;
        }
      }
    }

    /// <summary>
    ///  Met deze eigenschap aan te leveren extra meet-gegevens (nooit meer dan 255 tekens).
    ///  BV: een bestektekst (null bij ontbreken)  DEZE FUNCTIONALITEIT GEBRUIKT U NIET MEER !!!
    /// </summary>
    public string MeetFlexData
    {
      get { return mMeetFlexData; }
      set
      {
        mMeetFlexData = value;
        if (mMeetFlexData == null)
        {
          mMeetFlexData = String.Empty;
        }
      }
    }

    /// <summary>
    /// Geeft een tekenreeks met alle classificaties uit de classificatie van dit
    /// eigenschapobject, waarbij het aan te leveren parameter SeparatorStr als 
    /// tussenstring dient dat wordt ingevoegd tussen iedere twee classificaties.
    /// </summary>
    /// <param name="SeparatorStr">
    /// Tussenstring dat wordt ingevoegd tussen iedere twee classificaties.
    /// </param>
    /// <returns>
    /// Een tekenreeks met alle classificaties.
    /// </returns>
    [Obsolete("Deze functie is niet meer in gebruik, gebruik functie ClassificatiesToString")]
    public string DisciplineToString(string SeparatorStr)
    {
      return ClassificatiesToStringIntern(Classificaties, SeparatorStr, true);
    }

    /// <summary>
    /// Geeft een tekenreeks met alle classificaties uit een classificatie, waarbij het 
    /// aan te leveren parameter SeparatorStr als tussenstring dient dat wordt ingevoegd 
    /// tussen iedere twee classificaties.
    /// </summary>
    /// <param name="Discipline">
    /// De te converteren discpline informatie.
    /// </param>
    /// <param name="SeparatorStr">
    /// Tussenstring dat wordt ingevoegd tussen iedere twee classificaties.
    /// </param>
    /// <returns>
    /// Een tekenreeks met alle classificaties.
    /// </returns>
    [Obsolete("Deze functie is niet meer in gebruik, gebruik functie ClassificatiesToString")]
    public static string DisciplineToString(DhDbEigDiscipline Discipline, string SeparatorStr)
    {
      return ClassificatiesToStringIntern(DisciplinesToClassificaties(Discipline), SeparatorStr, true);
    }

    /// <summary>
    /// Geeft een tekenreeks met alle classificaties uit de classificatie van dit
    /// eigenschapobject, waarbij het aan te leveren parameter SeparatorStr als 
    /// tussenstring dient dat wordt ingevoegd tussen iedere twee classificaties.
    /// </summary>
    /// <param name="SeparatorStr">
    /// Tussenstring dat wordt ingevoegd tussen iedere twee classificaties.
    /// </param>
    /// <returns>
    /// Een tekenreeks met alle classificaties.
    /// </returns>
    public string ClassificatiesToString(string SeparatorStr)
    {
      return ClassificatiesToStringIntern(this.Classificaties, SeparatorStr, true);
    }

    /// <summary>
    /// Geeft een tekenreeks met alle classificaties uit een classificatie, waarbij het 
    /// aan te leveren parameter SeparatorStr als tussenstring dient dat wordt ingevoegd 
    /// tussen iedere twee classificaties.
    /// </summary>
    /// <param name="Classificaties">
    /// De te converteren classificatie.
    /// </param>
    /// <param name="SeparatorStr">
    /// Tussenstring dat wordt ingevoegd tussen iedere twee classificaties.
    /// </param>
    /// <returns>
    /// Een tekenreeks met alle classificaties.
    /// </returns>
    public static string ClassificatiesToString(byte[] Classificaties, string SeparatorStr)
    {
      // Stripping here also validates the caller's array, so invalid input throws a DhDbException
      // instead of producing text.
      return ClassificatiesToStringIntern(StripClassificaties(Classificaties), SeparatorStr, true);
    }

    /// <summary>
    /// Bit n of byte i stands for classification i * 8 + n, the index into
    /// EIG_CLASSIFICATIE_STRINGS. Example: { 0x05 } gives bits 0 and 2, so "Fase ontwerp" and "Fase
    /// uitvoering"; { 0x00, 0x01 } gives index 8, "Int. esthetiek". With AlsStrings false the
    /// indexes are returned as numbers instead, such as "0,2".
    /// </summary>
    internal static string ClassificatiesToStringIntern(byte[] Classificaties, string SeparatorStr, bool AlsStrings)
    {
      if (Classificaties == null || Classificaties.Length == 0)
      {
        if (AlsStrings)
        {
          return CLASSIFICATIE_GEEN_STR;
        }
        else
        {
          return null;
        }
      }
      StringBuilder SB = new StringBuilder();
      bool First = true;
      for (int ByteIndex = 0; ByteIndex < Classificaties.Length; ByteIndex++)
      {
        byte Cl = Classificaties[ByteIndex];
        int ClNr = ByteIndex * 8;
        // The loop stops as soon as no set bits remain in the byte, so high zero bits are not
        // visited.
        while (Cl > 0)
        {
          if ((Cl & 0x01) != 0)
          {
            DhDbLog.LogAssert(ClNr < EIG_CLASSIFICATIE_STRINGS.Length, "EIGENSCHAP_CLAS2STRS_INDXTOOBIG");
            string ClStr;
            if (AlsStrings)
            {
              ClStr = EIG_CLASSIFICATIE_STRINGS[ClNr];
            }
            else
            {
              ClStr = ClNr.ToString();
            }
            if (First)
            {
              SB.Append(ClStr);
              First = false;
            }
            else
            {
              SB.Append(SeparatorStr + ClStr);
            }
          }
          ClNr++;
          Cl >>= 1;
        }
      }
      // A non-null array with no set bit at all would leave First true; stripped classifications
      // never reach here that way, because an all-zero array becomes null.
      DhDbLog.LogAssert(!First, "EIGENSCHAP_CLAS2STRS_NOBITS");
      return SB.ToString();
    }

    internal static string AlleClassificatiesToString(string SeparatorStr)
    {
      if (EIG_CLASSIFICATIE_STRINGS == null || EIG_CLASSIFICATIE_STRINGS.Length == 0)
      {
        return null;
      }
      StringBuilder SB = new StringBuilder(EIG_CLASSIFICATIE_STRINGS[0]);
      for (int i = 1; i < EIG_CLASSIFICATIE_STRINGS.Length; i++)
      {
        SB.Append(SeparatorStr + EIG_CLASSIFICATIE_STRINGS[i]);
      }
      return SB.ToString();
    }

    /// <summary>
    /// Static functie  om te controleren of twee classificatie-arrays minstens 1 bit gemeen hebben
    /// </summary>
    /// <param name="Classificaties1"></param>
    /// <param name="Classificaties2"></param>
    /// <returns></returns>
    internal static bool ErIsOverlap(byte[] Classificaties1, byte[] Classificaties2)
    {
      // A null array means no classification, so it never overlaps anything. Only the common
      // length is compared, since the missing bytes of the shorter array count as zero.
      if (Classificaties1 == null || Classificaties2 == null) { return false; }
      int e = (Classificaties1.Length <= Classificaties2.Length) ? Classificaties1.Length : Classificaties2.Length;
      for (int i = 0; i < e; i++)
      {
        if ((Classificaties1[i] & Classificaties2[i]) != 0) { return true; }
      }
      return false;
    }
    
    /// <summary>
    /// Velden[3] to Velden[8] hold, in order, the vast, invoer, zoekbaar, altijd-tonen, verplicht
    /// and dynamisch-bereik fields; any other order of columns would set the wrong flags. The
    /// plus-filter bit is never set here.
    /// </summary>
    internal static byte HaalVlaggenUitDbVelden(object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
    {
      byte Vlaggen = 0;

      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[3], DbSoort)) { Vlaggen |= VLAGBIT_WAARDESTATUSLOW; }
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[4], DbSoort)) { Vlaggen = (byte)(Vlaggen | VLAGBIT_WAARDESTATUSHIGH); }
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[5], DbSoort)) { Vlaggen |= VLAGBIT_ZOEKBAAR; }
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[6], DbSoort)) { Vlaggen |= VLAGBIT_ALTIJDTONEN; }
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[7], DbSoort)) { Vlaggen |= VLAGBIT_VERPLICHTEINVOER; }
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[8], DbSoort)) { Vlaggen |= VLAGBIT_DYNBEREIKSTATUS; }

      return Vlaggen;
    }
  } //class DhDbEigenschap
}
