using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData;
using DhDbData.MemoryDb;
using DhDbData.Kluis2;
using DhDbData.Info;
using DhDbData.Opdrachten.OpbouwItemRelatie;

namespace DhDbData
{
  ///<summary>
  /// In dit object wordt de relatie tussen een bovenliggend Opbouw item en een onderliggend opbouwitem opgeslagen.
  ///</summary>
  ///<remarks>
  ///  LET OP !!! - BIJ AANPASSEN MOGELIJK 'Compare' FUNCTIE IN DhDbKlassenIeDhDbOpbouwItemRelatieCollectie AANPASSEN.
  ///</remarks>
  public class DhDbOpbouwItemRelatie
  {
    /// <summary>
    /// De id van het bovenliggende item. 
    ///</summary>
    public Guid BovenObjectId;

    ///<summary>
    /// De id van het item dat tot opbouw behoort. 
    ///</summary>
    public Guid OpbouwItemId;

    ///<summary>
    /// Het volgnummer waarmee het item in het object aangeroepen wordt. 
    ///</summary>
    public Byte PresentatieVolgnummer;

    ///<summary>
    /// Het verplicht bij elke samenstelling van het BovenObject gebruiken van het opbouw object (indien waar).
    ///</summary>
    public bool VerplichtBijSamenstellen { get { return (OirVlaggen & VLAGBIT_VERPLICHTBIJSAMENSTELLEN) != 0; } set { if (value) OirVlaggen |= VLAGBIT_VERPLICHTBIJSAMENSTELLEN; else OirVlaggen &= VLAGBIT_NOT_VERPLICHTBIJSAMENSTELLEN; } }
    /// <summary>
    /// The flag values 1, 2, 4 and 8 must remain distinct single bits, since they share one byte.
    /// Only the lowest four bits have a property.
    /// </summary>
    internal const Byte VLAGBIT_VERPLICHTBIJSAMENSTELLEN = 1;
    
    ///<summary>
    /// Het object wordt bij het samenstellen eenmalig gekopieerd, derhalve vastgelegd, en niet gecontroleerd op verouderde revisies en dergelijke.
    ///</summary>
    public bool Vastgelegd { get { return (OirVlaggen & VLAGBIT_VASTGELEGD) != 0; } set { if (value) OirVlaggen |= VLAGBIT_VASTGELEGD; else OirVlaggen &= VLAGBIT_NOT_VASTGELEGD; } }
    internal const Byte VLAGBIT_VASTGELEGD = 2;

    ///<summary>
    /// Bij het gebruik in invoervelden voor een bepaalde datasoort, bijvoorbeeld voor VBS-data, is het meerdere malen gebruiken van het OpbouwItemRelatie item toegestaan.
    ///</summary>
    public bool MeerMag { get { return (OirVlaggen & VLAGBIT_MEERMAG) != 0; } set { if (value) OirVlaggen |= VLAGBIT_MEERMAG; else OirVlaggen &= VLAGBIT_NOT_MEERMAG; } }
    internal const Byte VLAGBIT_MEERMAG = 4;
    
    ///<summary>
    /// Geeft aan dat bij binder-samenstelling deze opbouw niet zichtbaar moet zijn in de binder.
    ///</summary>
    public bool Verborgen { get { return (OirVlaggen & VLAGBIT_VERBORGEN) != 0; } set { if (value) OirVlaggen |= VLAGBIT_VERBORGEN; else OirVlaggen &= VLAGBIT_NOT_VERBORGEN; } }
    internal const Byte VLAGBIT_VERBORGEN = 8;

    private const string TypeTag = "OIR";


    /// <summary>
    /// Each NOT value must stay the bitwise complement of its flag within a byte. 254 = 0xFE = ~1,
    /// 253 = ~2, 251 = ~4 and 247 = ~8. Clearing a flag with &amp;= then keeps all other bits.
    /// Change both constants together when a bit moves.
    /// </summary>
    internal const Byte VLAGBIT_NOT_VERPLICHTBIJSAMENSTELLEN = 254;
    internal const Byte VLAGBIT_NOT_VASTGELEGD = 253;
    internal const Byte VLAGBIT_NOT_MEERMAG = 251;
    internal const Byte VLAGBIT_NOT_VERBORGEN = 247;

    /// <summary>
    /// Runs once, before the first use of this type. It calls the initialisation check even when
    /// only this DLL is used.
    /// </summary>
    static DhDbOpbouwItemRelatie()
    {
      // Deze chek is opgenomen om te bereiken dat ook een gebruiker die uitsluitend het gedeelte
      // DhDbData.DLL raadpleegt op een goede wijze het gebruik daarvan als beveiligd object kan beheren.
      DhDbDataManager.CheckInitialisatieIsGedaan();
    }

    /// <summary>
    /// Interne rekenveld met vlaggen voor dit object
    /// </summary>
    internal Byte OirVlaggen = 0;


    /// <summary>
    /// Default constructor.
    /// </summary>
    public DhDbOpbouwItemRelatie()
    {
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende opbouwitem.</param>
    /// <param name="OpbouwItemId">Het Guid van het onderliggende opbouwitem.</param>
    /// <param name="PresentatieVolgnummer">De presentatievolgorde van deze relatie.</param>
    /// <param name="VerplichtBijSamenstellen">Het verplicht bij elke samenstelling van het BovenObject gebruiken van het opbouw object (indien waar).</param>
    /// <param name="Vastgelegd">Het object wordt bij het samenstellen eenmalig gekopieerd, derhalve vastgelegd, en niet gecontroleerd op verouderde revisies en dergelijke.</param>
    /// <param name="MeerMag">Bij het gebruik in invoervelden voor een bepaalde datasoort, bijvoorbeeld voor VBS-data, is het meerdere malen gebruiken van het OpbouwItemRelatie item toegestaan.</param>
    /// <param name="Verborgen">Geeft aan dat bij binder-samenstelling deze opbouw niet zichtbaar moet zijn in de binder.</param>
    public DhDbOpbouwItemRelatie(Guid BovenObjectId, Guid OpbouwItemId, Byte PresentatieVolgnummer, 
                                  bool VerplichtBijSamenstellen, bool Vastgelegd, bool MeerMag, bool Verborgen)
    {
      this.BovenObjectId = BovenObjectId;
      this.OpbouwItemId = OpbouwItemId;
      this.PresentatieVolgnummer = PresentatieVolgnummer;
      // This reset makes the flag byte depend on the arguments only. Example: all four false
      // gives 0, all true gives 0x0F.
      this.OirVlaggen = 0;
      if (VerplichtBijSamenstellen)
        this.OirVlaggen |= VLAGBIT_VERPLICHTBIJSAMENSTELLEN;
      if (Vastgelegd)
        this.OirVlaggen |= VLAGBIT_VASTGELEGD;
      if (MeerMag)
        this.OirVlaggen |= VLAGBIT_MEERMAG;
      if (Verborgen)
        this.OirVlaggen |= VLAGBIT_VERBORGEN;
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende opbouwitem.</param>
    /// <param name="opbouwItemId">Het Guid van het onderliggende opbouwitem.</param>
    /// <param name="presentatieVolgnummer">De presentatievolgorde van deze relatie.</param>
    /// <param name="OirVlaggen">Interne rekenveld met vlaggen voor dit object</param>
    internal DhDbOpbouwItemRelatie(Guid BovenObjectId, Guid opbouwItemId, Byte presentatieVolgnummer, Byte OirVlaggen)
    {
      this.BovenObjectId = BovenObjectId;
      this.OpbouwItemId = opbouwItemId;
      this.PresentatieVolgnummer = presentatieVolgnummer;
      // The byte is taken as given, bits above the four named flags included.
      this.OirVlaggen = OirVlaggen;
    }
    
    
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="OirRec">Het OpbouwItemRelatieRec record waarvan het OpbouwItemRelatie object moet worden opgebouwd.</param>
    internal DhDbOpbouwItemRelatie(DhDbOpbouwItemRelatieRec OirRec)
    {
      this.BovenObjectId = OirRec.BovenObjectId;
      this.OpbouwItemId = OirRec.OpbouwItemId;
      this.PresentatieVolgnummer = OirRec.PresentatieVolgnummer;
      // Copies the stored flag byte unchanged, so any bits the record carries are kept.
      this.OirVlaggen = OirRec.OirVlaggen;
    }
    
    
    /// <summary>
    /// Methode waarmee de opbouwitemrelatievlaggen uit een array van databasevelden worden bepaald.
    /// </summary>
    /// <param name="Velden">Een array met Object[] objecten die uit de SQL-database afkomstige data bevat.</param>
    /// <param name="DbSoort">Geeft aan wat voor soort database het betreft waarvan de residentdata is gelezen.</param>
    /// <returns>Het Byte getal met opbouwitemrelatievlaggen.</returns>
    internal static Byte HaalVlaggenUitDbVelden(Object[] Velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
    {
      // Starts from zero, so only the four named bits can ever be set in the result. Example: only
      // columns 5 and 8 true gives 1 | 8 = 9.
      Byte vlaggen = 0;
      // De verplichtbijsamenstellenvlag van het Object wordt bepaald aan de hand van de kolom OirVerplichtBijSamenst is waar of onwaar.
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[5], DbSoort))
        vlaggen |= VLAGBIT_VERPLICHTBIJSAMENSTELLEN;

      // De vastgelegdvlag van het Object wordt bepaald aan de hand van de kolom OirVastgelegd is waar of onwaar.
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[6], DbSoort))
        vlaggen |= VLAGBIT_VASTGELEGD;

      // De meermagvlag van het Object wordt bepaald aan de hand van de kolom OirMeerMag is waar of onwaar.
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[7], DbSoort))
        vlaggen |= VLAGBIT_MEERMAG;

      // De verborgenvlag van het Object wordt bepaald aan de hand van de kolom OirVerborgen is waar of onwaar.
      if (DhDbDataManager.GeefBoolVeldWaarde(Velden[8], DbSoort))
        vlaggen |= VLAGBIT_VERBORGEN;

      // The field array must hold at least nine entries. Columns 5 to 8 map to the flags in bit
      // order 1, 2, 4, 8.
      return vlaggen;
    }


    ///<summary>
    /// Deze static klasse methode voegt een OpbouwItemRelatie object toe in de database waarvan de id
    /// opgegeven wordt als argument.
    ///</summary>
    ///<param name="OpbouwItemRel">Het toe te voegen OpbouwItemRelatie object.</param>
    ///<param name="DbPartitieSpecId">De database (groep)partitie of partitie-id van het toe te voegen OpbouwItemRelatie object.</param>
    ///<param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    private static void VoegToeIntern(DhDbOpbouwItemRelatie OpbouwItemRel, Guid DbPartitieSpecId, Byte Niveau)
    {
      // Only logs a failed assertion; execution continues with the same argument.
      DhDbLog.LogAssert(OpbouwItemRel != null, "OPBITEMREL_VOEGTOEI_ISNULL");

      // The check, the partition lookup and the write run under the shared data lock. Other
      // readers and writers using this lock cannot interleave with them.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          // Controle van de invoerwaarden en bepaling van de juiste partitie
          DhDbDBPartitie DbPartitie;
          // Niveau is passed by reference and may be adjusted here. The adjusted value is used for
          // the command and for the error text.
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);

          // Voer de bewerking uit.
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeOpbouwItemRelatie(OpbouwItemRel, Niveau), DbPartitie);
        }
        catch (Exception x)
        {
          // Fout afvangen en doorlaten naar de wereld buiten DodeHaas.
          throw new DhDbException("OPBITEMREL_VOEGTOEI_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen mislukt," + OpbouwItemRel.IdString() +
            ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), x);
        }
      }
    }


    /// <summary>
    /// Deze methode voegt het OpbouwItemRelatie object waarop het wordt aangeroepen toe aan de database.
    /// </summary>
    /// <param name="OpbouwItemRel">Het toe te voegen OpbouwItemRelatie object.</param>
    /// <param name="DbPartitieSpecId">Het Guid van de (groep)database partitie waarin het toe te voegen OpbouwItemRelatie object moet worden opgeslagen.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    public static void VoegToe(DhDbOpbouwItemRelatie OpbouwItemRel, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Aanroep methode met de eigenlijke implementatie
      VoegToeIntern(OpbouwItemRel, DbPartitieSpecId, Niveau);
    }


    /// <summary>
    /// Deze static klasse methode voegt de OpbouwItemRelatie objecten toe in de database waarvan de id
    /// opgegeven wordt als argument.
    /// </summary>
    /// <param name="DbPartitie">De database partitie van de toe te voegen OpbouwItemRelatie object.</param>
    internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
    {
      try
      {
        // Unlike the single-relation methods, this takes no shared data lock and performs no
        // parameter check. The partition object is used as given.
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegAlleToeOpbouwItemRelatie(), DbPartitie);
      }
      catch (Exception x)
      {
        throw new DhDbException("OPBITEMREL_VOEGALLETOE_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen allen mislukt,OIR", x);
      }
    }


    /// <summary>
    /// Deze static klasse methode wijzigt een OpbouwItemRelatie object in de database waarvan de id,
    /// opgegeven wordt als argument.
    /// </summary>
    /// <param name="OpbouwItemRel">Het te wijzigen OpbouwItemRelatie object.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id van het te wijzigen OpbouwItemRelatie object.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    private static void WijzigIntern(DhDbOpbouwItemRelatie OpbouwItemRel, Guid DbPartitieSpecId, Byte Niveau)
    {
      DhDbLog.LogAssert(OpbouwItemRel != null, "OPBITEMREL_WIJZIGI_ISNULL");

      // Same locking and parameter handling as adding, so a change here takes one relation from
      // one partition at one level.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          // Controle van de invoerwaarden en bepaling van de juiste partitie
          DhDbDBPartitie DbPartitie;
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);

          // Voer de bewerking uit.
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigOpbouwItemRelatie(OpbouwItemRel, Niveau), DbPartitie);
        }
        catch (Exception x)
        {
          // Fout afvangen en doorlaten naar de wereld buiten DodeHaas.
          throw new DhDbException("OPBITEMREL_WIJZIGI_ALGEMEEN", DhDbLogSeverity.Error, "Wijzigen mislukt," + OpbouwItemRel.IdString() +
            ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), x);
        }
      }
    }


    /// <summary>
    /// Deze methode wijzigt het OpbouwItemRelatie object waarop het wordt aangeroepen in de database.
    /// </summary>
    /// <param name="OpbouwItemRel">Het te wijzigen OpbouwItemRelatie object.</param>
    /// <param name="DbPartitieSpecId">Het Guid van de (groep)database partitie of de partitie waarin het te wijzigen OpbouwItemRelatie object moet worden opgeslagen.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    public static void Wijzig(DhDbOpbouwItemRelatie OpbouwItemRel, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Aanroep methode met de eigenlijke implementatie
      WijzigIntern(OpbouwItemRel, DbPartitieSpecId, Niveau);
    }


    /// <summary>
    /// Deze static klasse methode verwijdert de OpbouwItemRelatie met het opgegeven dat identificatienummer.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarvan het te verwijderen OpbouwItemRelatie object moet worden verwijderd.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    private static void VerwijderIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau)
    {
      // Deletion is identified by the id pair only; presentation number and flags play no part in
      // it.
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          // Controle van de invoerwaarden en bepaling van de juiste partitie
          DhDbDBPartitie DbPartitie;
          DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);

          // Voer de bewerking uit.
          DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVerwijderOpbouwItemRelatie(BovenObjectId, OpbouwItemId, Niveau), DbPartitie);
        }
        catch (Exception x)
        {
          // Fout afvangen en doorlaten naar de wereld buiten DodeHaas.
          throw new DhDbException("OPBITEMREL_VERWIJDERI_ALGEMEEN", DhDbLogSeverity.Error, "Verwijderen mislukt," + IdString(BovenObjectId, OpbouwItemId) +
            ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId.ToString(), x);
        }
      }
    }


    /// <summary>
    /// Deze static klasse methode verwijdert de OpbouwItemRelatie met het opgegeven dat identificatienummer.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarvan het te verwijderen OpbouwItemRelatie object moet worden verwijderd.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    public static void Verwijder(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Aanroep methode met de eigenlijke implementatie
      VerwijderIntern(BovenObjectId, OpbouwItemId, DbPartitieSpecId, Niveau);
    }


    /// <summary>
    /// Deze static klasse methode controleert of een OpbouwItemRelatie record met het opgegeven identificatienummer bestaat.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarin naar het OpbouwItemRelatie object moet worden gezocht.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    /// <param name="InFysiekeDb">Geeft aan of de test alleen in de fysieke database uitgevoerd moet worden.</param>
    /// <returns>True indien het record bestaat.</returns>
    private static bool BestaatIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau, bool InFysiekeDb)
    {
      // Forceer is always false here, so records not yet committed never count for this boolean
      // result.
      DhDbLocatieInfo locatieInfo = BestaatIntern(BovenObjectId, OpbouwItemId, DbPartitieSpecId, Niveau, false, InFysiekeDb);
      // True when the record is at the default level, or when the alternative level reports True.
      // Any other alternative state counts as not found.
      return locatieInfo.InDefaultNivo || locatieInfo.InAlternatiefNivo == DhDbInDbNivo.True;
    }


    /// <summary>
    /// Deze static klasse methode controleert of een OpbouwItemRelatie record met het opgegeven identificatienummer bestaat
    /// en retourneert ook de database waarin het record is gevonden.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarin naar het OpbouwItemRelatie object moet worden gezocht.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    /// <param name="Forceer">Geeft aan of een of meer (nog) niet gecommit-te OIR records ook meegenomen moeten worden bij de mogelijke bepaling van het resultaat.</param>
    /// <param name="InFysiekeDb">Geeft aan of de test alleen in de fysieke database uitgevoerd moet worden.</param>
    /// <returns>Een DhDbLocatieInfo object met informatie over de gevonden locatie.</returns>
    private static DhDbLocatieInfo BestaatIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau,
                                                  bool Forceer, bool InFysiekeDb)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          // Forceer, Niveau and InFysiekeDb can all be changed by this call. The tests below use
          // the changed values.
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out DhDbDBPartitie partitie, out DhDbDBPartitieGroep partitieGroep, ref Forceer, ref Niveau, ref InFysiekeDb);

          // A known partition is answered from the in-memory set, unless the physical database was
          // asked for explicitly. Level and force flag are not passed on in that case.
          if (partitie != null && !InFysiekeDb)
          {
            // DodeHaas is uitgevoerd met een user databasepaar, dus wordt de in
            // geheugen aanwezige database benaderd
            return partitie.MemDbpManager.OpbouwItemRelatieSet.BestaatDoorUser(BovenObjectId, OpbouwItemId);
          }
          else
          {
            // Voer de bewerking uit.
            DhDbOpdrachtBestaatOpbouwItemRelatie Opdracht = new
              DhDbOpdrachtBestaatOpbouwItemRelatie(BovenObjectId, OpbouwItemId, Forceer, InFysiekeDb, Niveau);
            // Without a single partition, the command runs for the partition group. Its location
            // info becomes the result.
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, partitie, partitieGroep);
            return Opdracht.Info;
          }
        }
        catch (Exception x)
        {
          // Fout afvangen en doorlaten naar de wereld buiten DodeHaas.
          throw new DhDbException("OPBITEMREL_BESTAATI_ALGEMEEN", DhDbLogSeverity.Error, "Bestaat-functie mislukt," + IdString(BovenObjectId, OpbouwItemId) +
            ",forceer=" + DhDbDataManager.Bool2Char(Forceer) + ",nivo=" + Niveau.ToString() + ",fysiek=" + DhDbDataManager.Bool2Char(InFysiekeDb) + ",DB(G)=" + DbPartitieSpecId, x);
        }
      }
    }


    /// <summary>
    /// Statische methode waarmee kan worden nagegaan of een OpbouwItemRelatie object met het opgegeven BovenObjectId en
    /// OpbouwItemId bestaat.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarin naar het OpbouwItemRelatie object moet worden gezocht.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    /// <returns>Geeft aan of het object bestaat.</returns>
    public static bool Bestaat(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Zoek altijd in alle niveaus
      if (Niveau == 254)
        Niveau = 255;

      // Levels 254 and 255 both mean searching all levels for this check.
      return BestaatIntern(BovenObjectId, OpbouwItemId, DbPartitieSpecId, Niveau, false);
    }


    /// <summary>
    /// Statische methode waarmee kan worden nagegaan of een OpbouwItemRelatie object met het opgegeven BovenObjectId en
    /// OpbouwItemId bestaat in de fysiek aanwezige database.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarin naar het OpbouwItemRelatie object moet worden gezocht.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    /// <returns>Geeft aan of het object bestaat in de fysieke database.</returns>
    public static bool BestaatInFysiekeDb(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Searching all levels is not allowed for the physical check; 255 and 254 are rejected by
      // assertion only.
      DhDbLog.LogAssert(Niveau != 255, "OPBITEMREL_BESTAAT_NIVOALL");

      DhDbLog.LogAssert(Niveau != 254, "OPBITEMREL_BESTAAT_NIVOALLF");

      return BestaatIntern(BovenObjectId, OpbouwItemId, DbPartitieSpecId, Niveau, true);
    }


    /// <summary>
    /// Statische methode waarmee kan worden nagegaan, of en waar een OpbouwItemRelatie object met het opgegeven BovenObjectId en
    /// OpbouwItemId bestaat.
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DatabaseGroepId">De database groep-id waarin naar het OpbouwItemRelatie object moet worden gezocht.</param>
    /// <param name="Forceer">Geeft aan of een of meer (nog) niet gecommit-te OIR records ook meegenomen moeten worden bij de mogelijke bepaling van het resultaat.</param>
    /// <returns>Een DhDbLocatieInfo object met informatie over de gevonden locatie.</returns>
    public static DhDbLocatieInfo BestaatMetLocatie(Guid BovenObjectId, Guid OpbouwItemId, Guid DatabaseGroepId, bool Forceer)
    {
      // Always searches all levels (255) and never limits itself to the physical database.
      return BestaatIntern(BovenObjectId, OpbouwItemId, DatabaseGroepId, 255, Forceer, false);
    }


    /// <summary>
    /// Deze static klasse methode leest het OpbouwItemRelatie object met het opgegeven identificatienummer uit de database
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarvan het te lezen OpbouwItemRelatie object moet worden gelezen.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    /// <param name="Forceer">Geeft aan of uit een eventueel aanwezige caches gelezen mag worden of dat dit geforceerd moet worden.</param>
    /// <returns>Het OpbouwItemRelatie object gevuld vanuit het opgegeven record.</returns>
    private static DhDbInfoOpbouwItemRelatie LeesIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau, bool Forceer)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          // A read of a single relation never asks for the physical database. Any change made by
          // the parameter call still decides the path.
          bool inFysiekeDb = false;
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out DhDbDBPartitie partitie, out DhDbDBPartitieGroep partitieGroep, ref Forceer, ref Niveau, ref inFysiekeDb);

          // Unlike BestaatIntern, any known partition is read from memory, whatever the physical
          // flag says.
          if (partitie != null)
          {
            // DodeHaas is uitgevoerd met een user databasepaar, dus wordt de in
            // geheugen aanwezige database benaderd
            return partitie.MemDbpManager.OpbouwItemRelatieSet.LeesDoorUser(BovenObjectId, OpbouwItemId);
          }
          else
          {
            // Voer de bewerking uit.
            DhDbOpdrachtLeesOpbouwItemRelatie Opdracht = new DhDbOpdrachtLeesOpbouwItemRelatie(BovenObjectId, OpbouwItemId, Forceer, Niveau);
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, partitie, partitieGroep);

            return Opdracht.Info;
          }
        }
        catch (Exception x)
        {
          // Fout afvangen en doorlaten naar de wereld buiten DodeHaas.
          throw new DhDbException("OPBITEMREL_LEESI_ALGEMEEN", DhDbLogSeverity.Error, "Lezen mislukt," + IdString(BovenObjectId, OpbouwItemId) +
            ",forceer=" + DhDbDataManager.Bool2Char(Forceer) + ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId, x);
        }
      }
    }


    /// <summary>
    /// Deze static klasse methode leest het OpbouwItemRelatie object met het opgegeven identificatienummer uit de database
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het Guid het item dat tot opbouw behoort.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarvan het te lezen OpbouwItemRelatie object moet worden gelezen.</param>
    /// <param name="Niveau">Het te wijzigen niveau. Alleen bij user databases toegestaan.</param>
    /// <returns>Het OpbouwItemRelatie object gevuld vanuit het opgegeven record.</returns>
    public static DhDbInfoOpbouwItemRelatie Lees(Guid BovenObjectId, Guid OpbouwItemId, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Forceer is only set for level 254. Then not-yet-cached data is read and the search
      // continues over all levels.
      bool forceer = false;
      // Zoek altijd in alle niveaus, en zoek door indien in een bepaald niveau niet gevonden, in dan
      // door in de andere niveaus.
      if (Niveau == 254)
      {
        // 254 becomes 255 plus forceer. A caller passing 255 directly gets all levels without
        // forceer.
        Niveau = 255;
        forceer = true;
      }

      // Uitvoeren eigenlijke leesbewerking
      return LeesIntern(BovenObjectId, OpbouwItemId, DbPartitieSpecId, Niveau, forceer);
    }


    /// <summary>
    /// Deze static klasse methode leest de OpbouwItemRelatie objecten met het opgegeven identificatienummer uit de database
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="ItemSpec">Het Guid van het item dat tot opbouw behoort of een filter voor de te lezen items.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarvan de te lezen OpbouwItemRelatie objecten moeten worden gelezen.</param>
    /// <param name="Niveau">Het te lezen niveau. Alleen bij user databases toegestaan.</param>
    /// <returns>De OpbouwItemRelatie objecten gevuld vanuit de opgegeven records.</returns>
    private static List<DhDbInfoOpbouwItemRelatie> LeesLijstIntern(Guid BovenObjectId, object ItemSpec, Guid DbPartitieSpecId, Byte Niveau)
    {
      lock (DhDbDataManager.LOCK_OBJECT)
      {
        try
        {
          bool inFysiekeDb = false;
          bool forceer = false;
          // Lists are always read without forceer and outside the physical-only mode.
          DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out DhDbDBPartitie partitie, out DhDbDBPartitieGroep partitieGroep, ref forceer, ref Niveau, ref inFysiekeDb);

          // With a known partition, level and filter type are left to the in-memory set.
          if (partitie != null)
          {
            // DodeHaas is uitgevoerd met een user databasepaar, dus wordt de in
            // geheugen aanwezige database benaderd
            return partitie.MemDbpManager.OpbouwItemRelatieSet.LeesLijstDoorUser(BovenObjectId, ItemSpec);
          }
          else
          {
            // Voer de bewerking uit.
            DhDbOpdrachtLeesLijstOpbouwItemRelatie Opdracht = new DhDbOpdrachtLeesLijstOpbouwItemRelatie(BovenObjectId, ItemSpec, Niveau);
            // ItemSpec is passed unchanged; it is either a single item guid or a filter object.
            DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, partitie, partitieGroep);

            return Opdracht.InfoLijst;
          }
        }
        catch (Exception x)
        {
          // Fout afvangen en doorlaten naar de wereld buiten DodeHaas.
          throw new DhDbException("OPBITEMREL_LEESLIJSTI_ALGEMEEN", DhDbLogSeverity.Error, "Lijst lezen mislukt," + IdEnSpecString(BovenObjectId, ItemSpec) +
            ",nivo=" + Niveau.ToString() + ",DB(G)=" + DbPartitieSpecId, x);
        }
      }
    }


    /// <summary>
    /// Deze static klasse methode leest de OpbouwItemRelatie objecten met het opgegeven identificatienummer uit de database
    /// </summary>
    /// <param name="BovenObjectId">Het Guid van het bovenliggende item.</param>
    /// <param name="ItemSpec">Het Guid van het item dat tot opbouw behoort of een filter voor de te lezen items.</param>
    /// <param name="DbPartitieSpecId">De database (groep)partitie of partitie-id waarvan de te lezen OpbouwItemRelatie objecten moeten worden gelezen.</param>
    /// <param name="Niveau">Het te lezen niveau. Alleen bij user databases toegestaan.</param>
    /// <returns>De OpbouwItemRelatie objecten gevuld vanuit de opgegeven records.</returns>
    public static List<DhDbInfoOpbouwItemRelatie> LeesLijst(Guid BovenObjectId, object ItemSpec, Guid DbPartitieSpecId, Byte Niveau=0)
    {
      // Zoek altijd in alle niveaus
      if (Niveau == 254)
        Niveau = 255;

      // Uitvoeren eigenlijke leesbewerking
      return LeesLijstIntern(BovenObjectId, ItemSpec, DbPartitieSpecId, Niveau);
    }


    /// <summary>
    /// Statische methode om een identificerende string te verkrijgen.
    /// </summary>
    /// <param name="BovenObjectId">Het id van het bovenliggende item.</param>
    /// <param name="ItemSpec">Het id van het opbouw item of een filterwaarde.</param>
    /// <returns>Een identificerende string.</returns>
    private static string IdEnSpecString(Guid BovenObjectId, object ItemSpec)
    {
      // Same prefix and separator as IdString, so log lines for lists and single relations look
      // alike.
      string Retour = TypeTag + " " + DhDbDataManager.Guid2String(BovenObjectId) + "|";

      // A guid spec is written bare; any other filter is written in brackets. Example: "OIR
      // <boven>|[filter]".
      if (ItemSpec is Guid)
      {
        Guid id = (Guid)ItemSpec;
        Retour += DhDbDataManager.Guid2String(id);
      }
      else
        Retour += "[" + ItemSpec.ToString() + "]";

      return Retour;
    }


    /// <summary>
    /// Statische methode om een identificerende string te verkrijgen.
    /// </summary>
    /// <param name="BovenObjectId">Het id van het bovenliggende item.</param>
    /// <param name="OpbouwItemId">Het id van het opbouw item.</param>
    /// <returns>Een identificerende string.</returns>
    private static string IdString(Guid BovenObjectId, Guid OpbouwItemId)
    {
      // Example: "OIR " + converted parent guid + "|" + converted item guid.
      return TypeTag + " " + DhDbDataManager.Guid2String(BovenObjectId) + "|" + DhDbDataManager.Guid2String(OpbouwItemId);
    }

    
    /// <summary>
    /// Methode om een identificerende string te verkrijgen.
    /// </summary>
    /// <returns>Een identificerende string.</returns>
    private string IdString()
    {
      return IdString(BovenObjectId, OpbouwItemId);
    }


    /// <summary>
    /// Methode waarmee een DhDbOpbouwItemRelatie object vergeleken kan worden met dit DhDbOpbouwItemRelatie object
    /// om te bepalen of ze gelijk zijn.
    /// </summary>
    /// <param name="Ander">Het andere OpbouwItemRelatie object.</param>
    /// <returns>Geeft aan of de objecten gelijk zijn.</returns>
    internal bool IsGelijk(DhDbOpbouwItemRelatie Ander)
    {
      // Het object wordt als gelijk gekenmerkt als de twee Guid's van het object, het presentatievolgnummer
      // en de vlaggen gelijk zijn.
      return BovenObjectId == Ander.BovenObjectId &&
             OpbouwItemId == Ander.OpbouwItemId &&
             PresentatieVolgnummer == Ander.PresentatieVolgnummer &&
             OirVlaggen == Ander.OirVlaggen;
    }


    /// <summary>
    /// Methode waarmee een oordeel kan worden gegeven over een (of meerdere) afwijkende velden
    /// tussen dit DhDbOpbouwItemRelatie object en een ander DhDbOpbouwItemRelatie object.
    /// </summary>
    /// <param name="Ander">Het andere OpbouwItemRelatie object.</param>
    /// <returns>Afwijkend veld</returns>
    internal string AfwijkendeVelden(DhDbOpbouwItemRelatie Ander)
    {
      // Stays null when nothing differs, so callers can test the result for null.
      string AfwijkendVeld = null;

      if (BovenObjectId != Ander.BovenObjectId)
        AfwijkendVeld += "BovenObjectId: " + BovenObjectId.ToString() + "->" + Ander.BovenObjectId.ToString() + " |";

      if (OpbouwItemId != Ander.OpbouwItemId)
        AfwijkendVeld += "OpbouwItemId: " + OpbouwItemId.ToString() + "->" + Ander.OpbouwItemId.ToString() + " |";

      if (PresentatieVolgnummer != Ander.PresentatieVolgnummer)
        AfwijkendVeld += "PresentatieVolgnummer: " + PresentatieVolgnummer.ToString() + "->" +
                        Ander.PresentatieVolgnummer.ToString() + " |";

      // Flags are shown in hexadecimal. Example: 0xFF to 0x05 gives "OirVlaggen: FF->5 |".
      if (OirVlaggen != Ander.OirVlaggen)
        AfwijkendVeld += "OirVlaggen: " + OirVlaggen.ToString("X") + "->" +
                        Ander.OirVlaggen.ToString("X") + " |";

      // The leading bar makes a non-empty result both start and end with "|". Example:
      // "|PresentatieVolgnummer: 1->2 |".
      if (AfwijkendVeld != null)
        AfwijkendVeld = "|" + AfwijkendVeld;

      return AfwijkendVeld;
    }
  } //DhDbOpbouwItemRelatie
} //DhDbData
