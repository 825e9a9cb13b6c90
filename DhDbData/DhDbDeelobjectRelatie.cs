/*
 * Stores and queries relations between a BouwobjectId, a DeelobjectItemId and a DeelobjectId
 * through DhDbKluis2Manager. Writes resolve the target partition and level with
 * BepaalParametersVoorSchrijvendeOpdrachten, wrap the change in an opdracht object and pass it to
 * VoerOpdrachtUitVoorDbp. Reads resolve a partition, a partition group, a level and flags with
 * BepaalParametersVoorLezendeOpdrachten. They then either query one partition's in-memory
 * DeelobjectRelatieSet directly or run an opdracht and take its result. Every public operation
 * runs under DhDbDataManager.LOCK_OBJECT and rewraps any exception in a DhDbException. The static
 * constructor makes DhDbDataManager check its initialisation before the type is first used.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Info;
using DhDbData.Kluis2;
using DhDbData.Opdrachten.DeelobjectRelatie;

namespace DhDbData
{
    public enum DeelobjectRelatieRectype { NieuweDatabaseRecord1, MuteerbareDatabaseRecord, NieuweDatabaseRecord2, RefDatabaseRecord };

    /// <summary>
    /// Instances only carry the three key Guids; all storage work goes through the static methods,
    /// which take either an instance (VoegToe) or the Guids separately.
    /// </summary>
    public class DhDbDeelobjectRelatie
    {
        //----- EXTERN BEKENDE VELDEN -----
        public Guid BouwobjectId;
        public Guid DeelobjectItemId;
        public Guid DeelobjectId;

        //----- INTERN GEBRUIKTE CONSTANTEN -----

        private const string TypeTag = "DOR";


        /// <summary>
        /// Statische constructor die ervoor zorgt dat de boel op Slot staat tot ook echt gelezen is
        /// wat we in deze assembly eerst wilden lezen.
        /// </summary>
        static DhDbDeelobjectRelatie()
        {
            // A static constructor runs once, before the first instance is created or any static
            // member is used, so every entry point below is covered by this check.
            DhDbDataManager.CheckInitialisatieIsGedaan();
        }

        //------ CONSTRUCTOR METHODS ------

        public DhDbDeelobjectRelatie() { }

        public DhDbDeelobjectRelatie(Guid bouwobjectId, Guid deelobjectItemId, Guid deelobjectId)
        {
            this.BouwobjectId = bouwobjectId;
            this.DeelobjectItemId = deelobjectItemId;
            this.DeelobjectId = deelobjectId;
        }

        /// <summary>
        /// Internal, so only this assembly can build an instance from a DhDbDeelobjectRelatieRec;
        /// just the three key fields are copied.
        /// </summary>
        internal DhDbDeelobjectRelatie(DhDbDeelobjectRelatieRec DorRec)
        {
            BouwobjectId = DorRec.BouwobjectId;
            DeelobjectItemId = DorRec.DeelobjectItemId;
            DeelobjectId = DorRec.DeelobjectId;
        }

        #region VoegToe(...) EN JE OMHULSEL(...)

        private static void VoegToeIntern(DhDbDeelobjectRelatie DeelObjRel, Guid DbPartitieSpecId, byte Niveau)
        {
            DhDbLog.LogAssert(DeelObjRel != null, "DEELOBJREL_VOEGTOEI_ISNULL");

            // All reads and writes in this class take the same LOCK_OBJECT, so partition
            // resolution and opdracht execution happen as one step with respect to other holders
            // of that lock.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitie dbPartitie;
                    // Niveau is passed by ref, so the level given to the opdracht and shown in an
                    // error message is the value this call may have adjusted, not necessarily the
                    // caller's.
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out dbPartitie);

                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(
                        new DhDbOpdrachtVoegToeDeelobjectRelatie(DeelObjRel, false, Niveau),
                        dbPartitie);

                }
                catch (Exception fout)
                {
                    // Any failure, including one from partition resolution, is rethrown as a
                    // DhDbException with severity Fout and the original as inner exception, so
                    // callers see one exception type.
                    throw new DhDbException(
                              "DEELOBJREL_VOEGTOEI_ALGEMEEN",
                              DhDbLogSeverity.Fout,
                              "Toevoegen mislukt," + DeelObjRel.IdString() + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId,
                              fout);
                }
            }
        }

        /// <summary>
        /// Niveau defaults to 0; this public wrapper adds nothing beyond the private method.
        /// </summary>
        public static void VoegToe(DhDbDeelobjectRelatie DeelObjRel, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            VoegToeIntern(DeelObjRel, DbPartitieSpecId, Niveau);
        }

        /// <summary>
        /// Voeg alle deelobjectrelatierecords uit het geheugen toe aan de gevraagde partitie. Dit
        /// typisch met het oog op het goedzetten van de initiële database.
        /// </summary>
        /// <param name="DbPartitie">Partitie waaraan toe te voegen.</param>
        /// <returns>-</returns>
        internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
        {
            try
            {
                // No lock is taken and no parameters are resolved here: the caller supplies a
                // resolved partition, and the opdracht carries no relation or level.
                DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(
                    new DhDbOpdrachtVoegAlleToeDeelobjectRelatie(),
                    DbPartitie);

            }
            catch (Exception fout)
            {
                throw new DhDbException(
                    "DEELOBJREL_VOEGALLETOE_ALGEMEEN",
                    DhDbLogSeverity.Fout,
                    "Toevoegen allen mislukt,DOR",
                    fout);
            }
        }
        #endregion

        #region VERWIJDER(...) EN JE OMHULSEL(...)

        private static void VerwijderIntern(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId,
            Guid DbPartitieSpecId, byte Niveau)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitie dbPartitie;
                    // Same resolution as for adding; the opdracht receives the three Guids instead
                    // of an instance.
                    DhDbKluis2Manager.BepaalParametersVoorSchrijvendeOpdrachten(DbPartitieSpecId, ref Niveau, out dbPartitie);

                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(
                        new DhDbOpdrachtVerwijderDeelobjectRelatie(BouwobjectId, DeelobjectItemId, DeelobjectId, Niveau),
                        dbPartitie);
                }
                catch (Exception fout)
                {
                    // The static IdString is used because there is no instance to call the
                    // instance form on.
                    throw new DhDbException(
                              "DEELOBJREL_VERWIJDERI_ALGEMEEN",
                              DhDbLogSeverity.Fout,
                              "Verwijderen mislukt," + DhDbDeelobjectRelatie.IdString(BouwobjectId, DeelobjectItemId, DeelobjectId) + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId,
                              fout);
                }
            }
        }

        public static void Verwijder(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId,
            Guid DbPartitieSpecId, byte Niveau = 0)
        {
            VerwijderIntern(BouwobjectId, DeelobjectItemId, DeelobjectId, DbPartitieSpecId, Niveau);
        }
        #endregion

        #region BestaatIntern(...) EN JE OMHULSEL(...)

        private static bool BestaatIntern(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DbPartitieSpecId, byte Niveau, bool InFysiekeDb)
        {
            DhDbLocatieInfo info = BestaatIntern(BouwobjectId, DeelobjectItemId, DeelobjectId, DbPartitieSpecId, Niveau, false, InFysiekeDb);
            // Collapses the location info to a bool: true when the relation is found at the
            // default level or when the alternative level reports DhDbInDbNivo.True.
            return info.InDefaultNivo || info.InAlternatiefNivo == DhDbInDbNivo.True;
        }

        private static DhDbLocatieInfo BestaatIntern(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DbPartitieSpecId, byte Niveau, bool Forceer, bool InFysiekeDb)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep partitieGroep;
                    DhDbDBPartitie partitie; // kan null zijn

                    // Forceer, Niveau and InFysiekeDb are ref, so the values tested below and put
                    // into the opdracht and error text are the resolved ones.
                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out partitie, out partitieGroep, ref Forceer, ref Niveau, ref InFysiekeDb);

                    // Shortcut: with a resolved single partition and no demand for the physical
                    // database, the answer comes from that partition's in-memory set; otherwise an
                    // opdracht runs with both the partition (possibly null) and the group.
                    if (partitie != null && !InFysiekeDb)
                    {
                        return partitie.MemDbpManager.DeelobjectRelatieSet.BestaatDoorUser( BouwobjectId, DeelobjectItemId, DeelobjectId);
                    }

                    DhDbOpdrachtBestaatDeelobjectRelatie opdracht = new DhDbOpdrachtBestaatDeelobjectRelatie(
                        BouwobjectId, DeelobjectItemId, DeelobjectId, Forceer, InFysiekeDb, Niveau);

                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(opdracht, partitie, partitieGroep);

                    // Info is filled by the opdracht while it runs, so it is read only after
                    // VoerOpdrachtUitVoorDbpSpec returns.
                    return opdracht.Info;
                }
                catch (Exception fout)
                {
                    // Unlike the write errors, this message also records the resolved forceer and
                    // fysiek flags, each rendered by Bool2Char.
                    throw new DhDbException(
                        "DEELOBJREL_BESTAATI_ALGEMEEN",
                        DhDbLogSeverity.Fout,
                        "Bestaat-functie mislukt,"
                        + DhDbDeelobjectRelatie.IdString(BouwobjectId, DeelobjectItemId, DeelobjectId)
                        + ",forceer=" + DhDbDataManager.Bool2Char(Forceer)
                        + ",nivo=" + Niveau
                        + ",fysiek=" + DhDbDataManager.Bool2Char(InFysiekeDb)
                        + ",DB(G)=" + DbPartitieSpecId,
                        fout);
                }
            }
        }

        public static bool Bestaat(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // Level 254 is replaced by 255 before the lookup, so both give the same result; every
            // other value passes through unchanged.
            if (Niveau == 254) Niveau = 255; //niet toegestaan
            return BestaatIntern(BouwobjectId, DeelobjectItemId, DeelobjectId, DbPartitieSpecId, Niveau, false);
        }

        public static bool BestaatInFysiekeDb(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // For the physical check both 255 and 254 are rejected by assertion, whereas Bestaat
            // maps 254 to 255.
            DhDbLog.LogAssert(Niveau != 255, "DEELOBJREL_BESTAAT_NIVOALL");
            DhDbLog.LogAssert(Niveau != 254, "DEELOBJREL_BESTAAT_NIVOALLF");
            // true is passed as InFysiekeDb, so the in-memory shortcut in BestaatIntern is taken
            // only if parameter resolution clears that flag.
            return BestaatIntern(BouwobjectId, DeelobjectItemId, DeelobjectId, DbPartitieSpecId, Niveau, true);
        }

        /// <summary>
        /// Versie om te gebruiken bij DatabaseMutaties
        /// </summary>
        public static DhDbLocatieInfo BestaatMetLocatie(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DatabaseGroepId, Boolean Forceer)
        {
            // Uses level 255 and the caller's Forceer. The group id goes where other methods pass
            // a partition spec id, and the full location info is returned rather than a bool.
            return BestaatIntern(BouwobjectId, DeelobjectItemId, DeelobjectId, DatabaseGroepId, 255, Forceer, false);
        }
        #endregion

        #region LEES, LEESLIJST(...) EN JE OMHULSEL(...)

        private static List<DhDbInfoDeelobjectRelatie> LeesLijstIntern(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DbPartitieSpecId, byte Niveau)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    DhDbDBPartitieGroep partitieGroep;
                    DhDbDBPartitie partitie; // kan null zijn
                    // Both flags start false and are passed by ref only because the resolution
                    // call requires them.
                    Boolean Forceer = false;
                    Boolean InFysiekeDb = false;

                    DhDbKluis2Manager.BepaalParametersVoorLezendeOpdrachten(DbPartitieSpecId, out partitie, out partitieGroep, ref Forceer, ref Niveau, ref InFysiekeDb);

                    // Unlike BestaatIntern, a resolved single partition is always read from
                    // memory; only when partition is null does the list come from an opdracht run
                    // with the partition group.
                    if (partitie != null)
                    {
                        return partitie.MemDbpManager.DeelobjectRelatieSet.LeesLijstDoorUser( BouwobjectId, DeelobjectItemId, DeelobjectId);
                    }

                    DhDbOpdrachtLeesLijstDeelobjectRelatie opdracht = new DhDbOpdrachtLeesLijstDeelobjectRelatie(BouwobjectId, DeelobjectItemId, DeelobjectId, Niveau);
                    DhDbKluis2Manager.VoerOpdrachtUitVoorDbpSpec(opdracht, partitie, partitieGroep);

                    // InfoLijst is filled by the opdracht during VoerOpdrachtUitVoorDbpSpec, so it
                    // is read only afterwards.
                    return opdracht.InfoLijst;

                }
                catch (Exception fout)
                {
                    throw new DhDbException(
                              "DEELOBJREL_LEESLIJSTI_ALGEMEEN",
                              DhDbLogSeverity.Fout,
                              "Lijst lezen mislukt," + DhDbDeelobjectRelatie.IdString(BouwobjectId, DeelobjectItemId, DeelobjectId) + ",nivo=" + Niveau + ",DB(G)=" + DbPartitieSpecId,
                              fout);
                }
            }
        }

        public static List<DhDbInfoDeelobjectRelatie> LeesLijst(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId, Guid DbPartitieSpecId, byte Niveau = 0)
        {
            // As in Bestaat, 254 is folded into 255, so a caller asking for 254 gets the same list
            // as for 255.
            if (Niveau == 254) Niveau = 255; // (alle niveau's) 
            return LeesLijstIntern(BouwobjectId, DeelobjectItemId, DeelobjectId, DbPartitieSpecId, Niveau);
        }

        #endregion

        #region Private methoden
        private static string IdString(Guid BouwobjectId, Guid DeelobjectItemId, Guid DeelobjectId)
        {
            // With Guids a, b and c the result is "DOR a|b|c", each Guid formatted by Guid2String;
            // the key appears only in exception messages.
            return "DOR " + DhDbDataManager.Guid2String(BouwobjectId) + "|" + DhDbDataManager.Guid2String(DeelobjectItemId) + "|" + DhDbDataManager.Guid2String(DeelobjectId);
        }

        private string IdString()
        {
            // Instance form of the key, used by VoegToeIntern's error message.
            return IdString(BouwobjectId, DeelobjectItemId, DeelobjectId);
        }
        #endregion


    }
}
