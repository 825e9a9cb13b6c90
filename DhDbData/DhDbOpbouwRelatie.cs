using System;
using System.Collections.Generic;

using DorviNo;
using DhDbData.Info;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten.OpbouwRelatie;
using DhDbData.Kluis2;

namespace DhDbData
{
    /// <summary>
    ///     Relatie tussen een BouwItem en 2 Bouwobjecten.
    /// </summary>
    /// <remarks>
    ///     Deze relatie wordt gebruikt om MemoryDb-objecten met elkaar te verbinden. Als het BouwItem een BouwGroep is spreken
    ///     we van een Hierargische-relatie, in andere gevallen van een Drager-relatie.
    /// </remarks>
    public class DhDbOpbouwRelatie
    {
        /// <summary>
        ///     Naam-tag van dit type object (alleen als debug-info)
        /// </summary>
        private const string TypeTag = "OR";

        #region Public-Velden

        /// <summary>
        ///     Id van de boven-liggende memoryDB-object
        /// </summary>
        public Guid BovenObjectId;

        /// <summary>
        ///     De id die de Relatie in ToolOverzicht uniek aanduid
        /// </summary>
        /// <remarks>
        ///     Achtergrond is dat initieel bleek dat de relatie-records een uniek id nodig hebben die ze eenduidig id kan onderscheiden. Maar toen bleek dat ook altijd het bouwitem werd meegenomen in de id om te kunnen opzoeken waar de relatie bij hoorde (dit was nodig bij het opzoeken in een DLL cq envir-functionaliteit). Later is dan ook besloten het te gebruiken als database-primary-key. 
        /// </remarks>
        public Guid OpbouwItemId;

        /// <summary>
        ///     Id van de onder-liggende memoryDB-object
        /// </summary>
        public Guid OnderBouwobjectId;

        /// <summary>
        ///     Is dit een default-relatie
        /// </summary>
        public bool IsDefault;


        /// <summary>
        ///     De volgordenummer van de relatie (alleen gebruikt bij DragerMetHierarchie)
        /// </summary>
        public ushort VolgordeNr;
        #endregion

        /// <summary>
        /// The static constructor runs before the first use of this type, whether a static call or
        /// a new instance, so every entry point here first goes through the data manager's
        /// initialisation check. Moving that check into individual methods would leave some paths
        /// unchecked.
        /// </summary>
        static DhDbOpbouwRelatie() { DhDbDataManager.CheckInitialisatieIsGedaan(); }

        /// <summary>
        ///     Maak een relatie aan (zonder data nog in te vullen)
        /// </summary>
        public DhDbOpbouwRelatie() { }

        /// <summary>
        ///     Maak met behulp van losse waarden een relatie aan
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="IsDefault">Is dit een default-relatie</param>
        [Obsolete("Gebruik constructor met extra parameter: VolgordeNr")]
        public DhDbOpbouwRelatie(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, bool IsDefault) : this(BovenObjectId, OpbouwItemId, OnderBouwobjectId, IsDefault, 0) { }

        /// <summary>
        ///     Maak met behulp van losse waarden een relatie aan
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="IsDefault">Is dit een default-relatie</param>
        /// <param name="VolgordeNr">Volgorde van de relatie bij het drager-hierarchie-model</param>
        public DhDbOpbouwRelatie(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, bool IsDefault, ushort VolgordeNr)
        {
            // The parameters have the same names as the fields, so the this. prefix is required.
            // Without it each parameter would be assigned to itself and the fields would stay at
            // their defaults.
            this.BovenObjectId = BovenObjectId;
            this.OpbouwItemId = OpbouwItemId;
            this.OnderBouwobjectId = OnderBouwobjectId;
            this.IsDefault = IsDefault;
            this.VolgordeNr = VolgordeNr;
        }

        /// <summary>
        ///     Maak een record op basis van een opbouwrelatie-record
        /// </summary>
        internal DhDbOpbouwRelatie(AldeRenOpbouwRelatieRec OrRec)
        {
            // All five fields are copied. When a field is added, this constructor, the value
            // constructor, IsGelijk and AfwijkendeVelden must all be extended together, or the
            // copies and comparisons will silently ignore it.
            this.BovenObjectId = OrRec.BovenObjectId;
            this.OpbouwItemId = OrRec.OpbouwItemId;
            this.OnderBouwobjectId = OrRec.OnderBouwobjectId;
            this.IsDefault = OrRec.IsDefault;
            this.VolgordeNr = OrRec.VolgordeNr;
        }

        #region Toevoegen
        /// <summary>
        ///     Intern: Voeg deze opbouwrelatie toe aan de database
        /// </summary>
        /// <param name="OpbouwRel">De toe te voegen opbouwrelatie</param>
        /// <param name="DbPartitieSpecId">Toevoegen aan deze databasepartitie/-groepspecificatie</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij problemen met toevoegen</exception>
        private static void VoegToeIntern(DhDbOpbouwRelatie OpbouwRel, Guid DbPartitieSpecId, byte Niveau)
        {
            // This is checked before the lock is taken. The error text in the catch below needs
            // OpbouwRel to build its id string.
            DhDbLog.LogAssert(OpbouwRel != null, "OPBREL_VOEGTOEI_ISNULL");

            // All reads and writes in this class take the same global lock, so memory and store
            // are never changed and read at the same time through these entry points.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitie DbPartitie;
                    // Niveau may be changed by this call, for example to the level a write
                    // actually targets. The error text in the catch then reports that changed
                    // value. DbPartitie is only valid after this call, so the opdracht must come
                    // after it.
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);

                    // Voer opdracht uit met opdracht-klasse (MAG ENCRYPTIE-EXCEPTIES OPVANGEN)
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegToeOpbouwRelatie(OpbouwRel, Niveau), DbPartitie);
                }
                catch (Exception e)
                {
                    // Every failure, including a DhDbException from below, is wrapped once more
                    // with the original as inner exception. Callers therefore only ever see
                    // DhDbException, with the relation id, level and partition spec in the
                    // message.
                    throw new DhDbException("OPBREL_VOEGTOEI_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen mislukt," + OpbouwRel.IdString() + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, e);
                }
            }
        }

        /// <summary>
        ///     Voeg deze opbouwrelatie toe aan de database
        /// </summary>
        /// <param name="OpbouwRel">De toe te voegen opbouwrelatie</param>
        /// <param name="DbPartitieSpecId">Toevoegen aan deze databasepartitie/-groepspecificatie</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij problemen met toevoegen</exception>
        public static void VoegToe(DhDbOpbouwRelatie OpbouwRel, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // The public method only forwards. The default level 0 is only supplied here;
            // VoegToeIntern always receives an explicit level.
            VoegToeIntern(OpbouwRel, DbPartitieSpecId, Niveau);
        }

        /// <summary>
        ///     Voeg alle opbouwrelaties uit de partitie (default-groep) toe aan de content in memorydb
        /// </summary>
        internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
        {
            try
            {
                // This runs the bulk load for one already resolved partition. Unlike the other
                // operations it takes no lock and does no parameter resolution of its own.
                DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegAlleToeOpbouwRelatie(), DbPartitie);
            }
            catch (Exception e)
            {
                throw new DhDbException("OPBREL_VOEGALLETOE_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen allen mislukt,OR", e);
            }
        }
        #endregion

        #region Wijzigen
        /// <summary>
        ///     Intern: Overschrijf een opbouw-relatie (primaireKey = bovenObjectId + opbouwItemId + onderBouwObjectId) in de database
        /// </summary>
        /// <param name="OpbouwRel"></param>
        /// <param name="DbPartitieSpecId">Toegang tot de database</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij problemen met wijzigen</exception>
        private static void WijzigIntern(DhDbOpbouwRelatie OpbouwRel, Guid DbPartitieSpecId, byte Niveau)
        {
            // Same check as when adding: the error text in the catch uses the id string of
            // OpbouwRel.
            DhDbLog.LogAssert(OpbouwRel != null, "OPBREL_WIJZIGI_ISNULL");

            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitie DbPartitie;
                    // Same order as in VoegToeIntern: resolve partition and level first, then run
                    // the opdracht on that partition.
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);

                    // Voer opdracht uit met opdracht-klasse (MAG ENCRYPTIE-EXCEPTIES OPVANGEN)
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtWijzigOpbouwRelatie(OpbouwRel, Niveau), DbPartitie);
                }
                catch (Exception e)
                {
                    throw new DhDbException("OPBREL_WIJZIGI_ALGEMEEN", DhDbLogSeverity.Error, "Wijzigen mislukt,"+OpbouwRel.IdString() + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, e);
                }
            }
        }

        /// <summary>
        /// Overschrijf een opbouw-relatie (primaireKey = bovenObjectId + opbouwItemId + onderBouwObjectId) in de database
        /// </summary>
        /// <param name="OpbouwRel"></param>
        /// <param name="DbPartitieSpecId">Toegang tot de database</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij problemen met wijzigen</exception>
        public static void Wijzig(DhDbOpbouwRelatie OpbouwRel, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // The relation is overwritten by its key of three ids. IsDefault and VolgordeNr are
            // the values that can actually change through this call.
            WijzigIntern(OpbouwRel, DbPartitieSpecId, Niveau);
        }
        #endregion

        #region Verwijderen
        /// <summary>
        ///     Intern: Verwijder een opbouwrelatie uit het dhbouwoverzicht
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Werk in deze database</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het verwijderen van de relatie</exception>
        private static void VerwijderIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau)
        {
            lock(DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitie DbPartitie;
                    // Deletion is done by key only (the three ids), so no relation object and no
                    // null check are needed.
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out DbPartitie);

                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVerwijderOpbouwRelatie(BovenObjectId, OpbouwItemId, OnderBouwobjectId, Niveau), DbPartitie);
                }
                catch (Exception e)
                {
                    throw new DhDbException("OPBREL_VERWIJDERI_ALGEMEEN", DhDbLogSeverity.Error, "Verwijderen mislukt,"+IdString(BovenObjectId, OpbouwItemId, OnderBouwobjectId) + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, e);
                }
            }
        }

        /// <summary>
        ///     Verwijder een opbouwrelatie uit de database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Verwijder uit deze database</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij problemen met verwijderen</exception>
        public static void Verwijder(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau=0)
        {
            VerwijderIntern(BovenObjectId, OpbouwItemId, OnderBouwobjectId, DbPartitieSpecId, Niveau);
        }
        #endregion

        #region Bestaat
        /// <summary>
        ///     Intern: Geef aan of opbouwrelatie bestaat in database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Database(-groepspecificatie) waarin te kijken</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <param name="InFysiekeDb">Indien true: het effectief op schijf opgeslagen object</param>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het bepalen of de relatie bestaat</exception>
        private static bool BestaatIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau, bool InFysiekeDb)
        {
            // Forceer is always false on this route, so the plain bool checks never look in the
            // emergency-stash.
            DhDbLocatieInfo Info = BestaatIntern(BovenObjectId, OpbouwItemId, OnderBouwobjectId, DbPartitieSpecId, Niveau, false, InFysiekeDb);

            // A relation counts as found at the default level, or at the alternative level only
            // when that reports exactly DhDbInDbNivo.True. Every other value of InAlternatiefNivo
            // counts as not found.
            return Info.InDefaultNivo || Info.InAlternatiefNivo==DhDbInDbNivo.True;
        }

        /// <summary>
        ///     Intern: Geef aan of opbouwrelatie bestaat in database (en waar)
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Database(-groepspecificatie) waarin te kijken</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <param name="Forceer">Dwing nivo 255 af</param>
        /// <param name="InFysiekeDb">Indien true: het effectief op schijf opgeslagen object</param>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het bepalen of de relatie bestaat</exception>
        private static DhDbLocatieInfo BestaatIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau, bool Forceer, bool InFysiekeDb)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep Groep;
                    DhDbDBPartitie Partitie;
                    // Forceer, Niveau and InFysiekeDb are passed by ref and may come back changed.
                    // The branch below and the error text in the catch see the adjusted values,
                    // not the caller's.
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out Partitie, out Groep, ref Forceer, ref Niveau, ref InFysiekeDb);

                    // Voor lees-opdracht een databasepartitie: wees zuinig (gebruik dan gewone code)
                    if(Partitie!=null && !InFysiekeDb)
                    {
                        // This shortcut goes straight to the in-memory set of the single
                        // partition. Forceer and Niveau are not passed on from here, so they only
                        // take effect on the opdracht path below.
                        return Partitie.MemDbpManager.OpbouwRelatieSet.BestaatDoorUser(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
                    }

                    // This path is taken for a group specification or for a physical lookup. The
                    // answer, including where the relation was found, is carried back in
                    // Opdracht.Info.
                    AldeRenOpdrachtBestaatOpbouwRelatie Opdracht = new AldeRenOpdrachtBestaatOpbouwRelatie(BovenObjectId, OpbouwItemId, OnderBouwobjectId, Forceer, InFysiekeDb, Niveau);

                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, Partitie, Groep);

                    return Opdracht.Info;
                }
                catch (Exception e)
                {
                    // The error text includes all flags after resolution, so a failing lookup can
                    // be traced to the exact combination of stash, level and physical search.
                    throw new DhDbException("OPBREL_BESTAATI_ALGEMEEN", DhDbLogSeverity.Error, "Bestaat-functie mislukt,"+IdString(BovenObjectId, OpbouwItemId, OnderBouwobjectId)  + ",forceer=" + DhDbDataManager.Bool2Char(Forceer) + ",nivo=" + Niveau + ",fysiek=" + DhDbDataManager.Bool2Char(InFysiekeDb) + ",DB(G)=" + DbPartitieSpecId, e);
                }
            }
        }

        /// <summary>
        /// Geef aan of een opbouw-relatie bestaat in de database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Database(-groepspecificatie) waarin te kijken</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het bepalen of de relatie bestaat</exception>
        public static bool Bestaat(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau=0)
        {
            // Unlike Lees, level 254 is mapped to 255 here without setting Forceer. Bestaat
            // therefore never searches the emergency-stash; BestaatMetLocatie is the only
            // existence check that can.
            if (Niveau == 254)
            {
                Niveau = 255;
            }

            return BestaatIntern(BovenObjectId, OpbouwItemId, OnderBouwobjectId, DbPartitieSpecId, Niveau, false);
        }

        /// <summary>
        /// Geef aan of opbouw-relatie bestaat in déze database (niet in default- of terugval-database)
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Kijk in deze database</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        public static bool BestaatInFysiekeDb(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // Levels 255 and 254 span several levels or the stash. That has no meaning when asking
            // about the physical database only, so both are asserted away.
            DhDbLog.LogAssert(Niveau != 255, "OPBREL_BESTAAT_NIVOALL");
            DhDbLog.LogAssert(Niveau != 254, "OPBREL_BESTAAT_NIVOALLF");

            // InFysiekeDb=true skips the in-memory shortcut in BestaatIntern, even for a single
            // partition. The question then goes through an opdracht that looks at what is stored
            // on disk.
            return BestaatIntern(BovenObjectId, OpbouwItemId, OnderBouwobjectId, DbPartitieSpecId, Niveau, true);
        }

        /// <summary>
        ///     Geef doorgegeven opbouwrelatie-informatie en de locatie waar deze het best is te vinden.
        /// </summary>
        /// <remarks>
        ///     Een relatie die opgeroepen wordt, wordt steeds op twee locaties gezocht: 
        ///     In eerste aanleg de default-database; bij gebreke daarvan bij de terugval-database. Als 
        ///     bij beide databases in het betreffende nivo-niet wordt gevonden wordt gekeken of
        ///     er een encrypted bestand te vinden is waarvan de inhoud nog niet is omgezet in objecten.
        /// </remarks>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DatabaseGroepId">Kijk in deze databasegroep</param>
        /// <param name="Forceer">Kijk in de (eventueel deblokkeerde) emergency-stash</param>
        public static DhDbLocatieInfo BestaatMetLocatie(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DatabaseGroepId, bool Forceer)
        {
            // The level is always 255, so the lookup spans all levels. Only Forceer decides
            // whether the emergency-stash is included.
            return BestaatIntern(BovenObjectId, OpbouwItemId, OnderBouwobjectId, DatabaseGroepId, 255, Forceer, false);
        }
        #endregion

        #region Lezen
        /// <summary>
        /// Intern: Lees gespecificeerde opbouwrelatie-informatie uit de database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Lees uit deze database(groep)specificatie</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <param name="Forceer">Indien true: doe zoeken in emergency-stash</param>
        /// <returns>De gevraagde opbouwrelatie-informatie (null indien niet gevonden)</returns>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het lezen van de opbouwrelatie</exception>
        private static DhDbInfoOpbouwRelatie LeesIntern(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau, bool Forceer)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep Groep;
                    DhDbDBPartitie Partitie;
                    // Reads always start as non-physical. Only Forceer and the level decide where
                    // the lookup may go.
                    bool InFysiekeDb = false;
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out Partitie, out Groep, ref Forceer, ref Niveau, ref InFysiekeDb);

                    // Voor lees-opdracht een databasepartitie: wees zuinig (gebruik dan gewone code)
                    if (Partitie != null)
                    {
                        // For a single partition the relation is read from memory and Forceer is
                        // not used. Null comes back when the relation is not there, as the summary
                        // of LeesIntern states.
                        return Partitie.MemDbpManager.OpbouwRelatieSet.LeesDoorUser(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
                    }

                    DhDbOpdrachtLeesOpbouwRelatie Opdracht = new DhDbOpdrachtLeesOpbouwRelatie(BovenObjectId, OpbouwItemId, OnderBouwobjectId, Forceer, Niveau);

                    // Partitie is null on this path, so the opdracht runs against the group that
                    // was resolved above.
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, Partitie, Groep);

                    return Opdracht.Info;
                }
                catch (Exception e)
                {
                    throw new DhDbException("OPBREL_LEESI_ALGEMEEN", DhDbLogSeverity.Error, "Lezen mislukt,"+IdString(BovenObjectId, OpbouwItemId, OnderBouwobjectId) + ",forceer=" + DhDbDataManager.Bool2Char(Forceer) + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, e);
                }
            }
        }

        /// <summary>
        /// Lees gespecificieerde opbouw-relatie uit de database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="OpbouwItemId">De id die de Relatie in opbouwitemset uniek aanduid</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Lees uit deze database(groep)specificatie</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <returns>De gevraagde opbouwrelatie-informatie</returns>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het lezen van de opbouwrelatie</exception>
        public static DhDbInfoOpbouwRelatie Lees(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau=0)
        {
            // Level 254 means all levels including the emergency-stash. It becomes level 255 with
            // Forceer set, because the lower layers take the stash as a separate flag and not as a
            // level value.
            bool Forceer = false;

            // Indien nivo=254: lees alle nivos, inclusief de emergency-stash
            if (Niveau == 254)
            {
                Niveau = 255;
                Forceer = true;
            }

            return LeesIntern(BovenObjectId, OpbouwItemId, OnderBouwobjectId, DbPartitieSpecId, Niveau, Forceer);
        }

        /// <summary>
        /// Intern: Lees gespecificeerde opbouwrelatie-informatie uit de database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="ItemSpec">Het niet-ingevulde deel kan worden ingevuld als: GUID_EMPTY (voor opbouwitem), GridType-object (voor ondergeschikt BouwObject) en UInt32.MaxValue (voor ondergeschikt object)</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId">Lees uit deze database(groep)specificatie</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <returns>De gevraagde opbouwrelatie-informatie (null indien niet gevonden)</returns>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het lezen van de opbouwrelatie</exception>
        private static List<DhDbInfoOpbouwRelatie> LeesLijstIntern(Guid BovenObjectId, object ItemSpec, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep Groep;
                    DhDbDBPartitie Partitie;
                    bool InFysiekeDb = false;
                    bool Forceer = false;
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out Partitie, out Groep, ref Forceer, ref Niveau, ref InFysiekeDb);

                    // Voor lees-opdracht een databasepartitie: wees zuinig (gebruik dan gewone code)
                    if (Partitie != null)
                    {
                        // Same in-memory shortcut as in LeesIntern. ItemSpec is passed on
                        // unchanged, so its wildcard forms (Guid.Empty, a GridType object or
                        // UInt32.MaxValue) are interpreted by the set.
                        return Partitie.MemDbpManager.OpbouwRelatieSet.LeesLijstDoorUser(BovenObjectId, ItemSpec, OnderBouwobjectId);
                    }

                    AldeRenOpdrachtLeesLijstOpbouwRelatie Opdracht = new AldeRenOpdrachtLeesLijstOpbouwRelatie(BovenObjectId, ItemSpec, OnderBouwobjectId, Niveau);

                    // The list opdracht has no Forceer. The emergency-stash is never included in a
                    // list read, whatever level is given.
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(Opdracht, Partitie, Groep);

                    return Opdracht.InfoLijst;
                }
                catch (Exception e)
                {
                    throw new DhDbException("OPBREL_LEESLIJSTI_ALGEMEEN", DhDbLogSeverity.Error, "Lijst lezen mislukt," + IdEnSpecString(BovenObjectId, ItemSpec, OnderBouwobjectId) + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId, e);
                }
            }
        }

        /// <summary>
        /// Lees een gespecificieerde lijst met opbouw-relaties uit de database
        /// </summary>
        /// <param name="BovenObjectId">Id van de boven-liggende memoryDB-object</param>
        /// <param name="ItemSpec">Het niet-ingevulde deel kan worden ingevuld als: GUID_EMPTY (voor opbouwitem), GridType-object (voor ondergeschikt BouwObject) en UInt32.MaxValue (voor ondergeschikt object)</param>
        /// <param name="OnderBouwobjectId">Id van de onder-liggende memoryDB-object</param>
        /// <param name="DbPartitieSpecId"> Lees uit deze database(groep)specificatie</param>
        /// <param name="Niveau">Bewerk op dit niveau (default=0, alleen bij list-functies 254 of 255 toegestaan)</param>
        /// <returns>De gevraagde opbouwrelatie-informatie (null indien niet gevonden)</returns>
        /// <exception cref="DhDbException">Bij voorkomen van problemen met het lezen van de opbouwrelatie</exception>
        public static List<DhDbInfoOpbouwRelatie> LeesLijst(Guid BovenObjectId, object ItemSpec, Guid OnderBouwobjectId, Guid DbPartitieSpecId, byte Niveau=0)
        {
            // Level 254 only becomes 255 here. LeesLijstIntern takes no Forceer, so a list read
            // never includes the emergency-stash, even with 254.
            if (Niveau == 254)
            {
                Niveau = 255;
            }

            return LeesLijstIntern(BovenObjectId, ItemSpec, OnderBouwobjectId, DbPartitieSpecId, Niveau);
        }
        #endregion

        #region Id-string

        /// <summary>
        ///     Maak de string die uniek een object identificeerd (alleen als debug-info).
        /// </summary>
        /// <param name="BovenObjectId">Object boven</param>
        /// <param name="ItemSpec">Het niet-ingevulde deel kan worden ingevuld als: GUID_EMPTY (voor opbouwitem), GridType-object (voor ondergeschikt BouwObject) en UInt32.MaxValue (voor ondergeschikt object)</param>
        private static String IdEnSpecString(Guid BovenObjectId, object ItemSpec, Guid OnderBouwobjectId)
        {
            // The format is "OR boven|item|onder". A Guid item is written like the other ids; any
            // other ItemSpec is written with ToString between brackets, for example
            // UInt32.MaxValue gives "[4294967295]".
            String S = "OR " + DhDbDataManager.Guid2String(BovenObjectId) + "|";
            if (ItemSpec is Guid)
            {
                Guid ItemId = (Guid)ItemSpec;
                S += DhDbDataManager.Guid2String(ItemId);
            }
            else
            {
                S += "[" + ItemSpec.ToString() + "]";
            }

            S += "|" + DhDbDataManager.Guid2String(OnderBouwobjectId);

            return S;

        }

        /// <summary>
        ///     Maak de string die uniek een object identificeerd (alleen als debug-info).
        /// </summary>
        /// <param name="BovenObjectId">Object boven</param>
        private static String IdString(Guid BovenObjectId, Guid OpbouwItemId, Guid OnderBouwobjectId)
        {
            // This uses the same format as IdEnSpecString with a Guid item, so log lines of single
            // and list operations can be matched on the id part.
            return "OR " + DhDbDataManager.Guid2String(BovenObjectId) + "|" + DhDbDataManager.Guid2String(OpbouwItemId) + "|" + DhDbDataManager.Guid2String(OnderBouwobjectId);
        }

        /// <summary>
        ///     Maak de string die uniek een object identificeerd (alleen als debug-info).
        /// </summary>
        private string IdString()
        {
            return IdString(BovenObjectId, OpbouwItemId, OnderBouwobjectId);
        }

        /// <summary>
        ///     Geef aan of deze opbouwrelatie gelijk is aan de opgegeven andere opbouwrelatie
        /// </summary>
        /// <param name="Ander">De andere opbouwrelatie</param>
        internal bool IsGelijk(DhDbOpbouwRelatie Ander)
        {
            // This compares all five fields, including IsDefault and VolgordeNr. Two relations
            // with the same key (the three ids) but a different order number are therefore not
            // equal here.
            return BovenObjectId == Ander.BovenObjectId &&
                   OpbouwItemId == Ander.OpbouwItemId &&
                   OnderBouwobjectId == Ander.OnderBouwobjectId &&
                   IsDefault == Ander.IsDefault &&
                   VolgordeNr==Ander.VolgordeNr;

        }

        /// <summary>
        ///     Geef de velden waardes weer van deze opbouwrelatie waarvan de waarden afwijken van de andere opbouwrelatie
        /// </summary>
        /// <param name="Ander">De andere opbouwrelatie</param>
        internal string AfwijkendeVelden(DhDbOpbouwRelatie Ander)
        {
            // This starts as null so that null is returned when nothing differs. Appending to a
            // null string in C# works as appending to an empty string.
            string AfwijkendeVelden = null;

            if (BovenObjectId != Ander.BovenObjectId)
            {
                AfwijkendeVelden += "BovenObjectId: " + BovenObjectId + "->" + Ander.BovenObjectId + " |";
            }

            if (OpbouwItemId != Ander.OpbouwItemId)
            {
                AfwijkendeVelden += "OpbouwItemId: " + OpbouwItemId + "->" + Ander.OpbouwItemId + " |";
            }

            if (OnderBouwobjectId != Ander.OnderBouwobjectId)
            {
                AfwijkendeVelden += "OnderBouwobjectId: " + OnderBouwobjectId + "->" + Ander.OnderBouwobjectId + " |";
            }

            if (IsDefault != Ander.IsDefault)
            {
                AfwijkendeVelden += "IsDefault: " + IsDefault + "->" + Ander.IsDefault + " |";
            }

            if (VolgordeNr != Ander.VolgordeNr)
            {
                // For example, if only VolgordeNr differs with 1 here and 3 in Ander, the result
                // is "|VolgordeNr: 1->3 |".
                AfwijkendeVelden += "VolgordeNr: " + VolgordeNr + "->" + Ander.VolgordeNr + " |";
            }

            if (AfwijkendeVelden != null)
            {
                // The leading separator is only added when at least one field differs, so the
                // result is either null or starts and ends with "|".
                AfwijkendeVelden = "|" + AfwijkendeVelden;
            }

            return AfwijkendeVelden;
        }
        #endregion
    }
}
