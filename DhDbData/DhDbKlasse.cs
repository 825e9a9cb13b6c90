/*
 * Holds one class record as public fields and offers static reads over the in-memory class set.
 * The record constructor copies the values of the basic record and turns the linked
 * BouwobjectKlasse record into its Id, or Guid.Empty when there is none. Lees and LeesLijst go
 * through private Intern methods. These take DhDbDataManager.LOCK_OBJECT, read from the KlasseSet
 * of the partition that GeefDeEersteDeBesteDatabasePartitie returns, and wrap any failure in a
 * DhDbException with its own code. The Bestaat overloads fill in default levels and all end in the
 * private BestaatIntern that returns DhDbLocatieInfo.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.Opdrachten.Item;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten.Klasse;
using DhDbData.Opdrachten;
using DhDbData.Info;


namespace DhDbData
{
    public class DhDbKlasse 
    {
        public Guid Id;
        public String AfbeeldNaam;
        public DhDbKlasseType KlasseType;
        public Guid BouwobjectKlasseId;
        public Byte DotInBotItemIdVolgNr;
        public Byte VolgNrInBotVoorTonen;
        public DhDbDeelobjectType DeelobjectType;
        public Byte AantDeelobjectTypen;
        public DhDbKlasseEnum KlasseEnum;
        public String NaamAfkorting;

        private const String TypeTag = "KLAS";

        /// <summary>
        /// A static constructor runs once, before the first instance is made or any static member
        /// is used, so every read here happens after the initialisation check.
        /// </summary>
        static DhDbKlasse()
        {
            DhDbDataManager.CheckInitialisatieIsGedaan();
        }

        /// <summary>
        /// Both sequence numbers start at 255, the largest Byte value, rather than 0; all other
        /// fields keep their defaults.
        /// </summary>
        public DhDbKlasse() {
            DotInBotItemIdVolgNr = 255;
            VolgNrInBotVoorTonen = 255;
        }

        internal DhDbKlasse(DhDbKlasseRec KlasRec)
        {
            DhDbKlasseBasisRec k = KlasRec.KlasseBasisRec;
            Id = k.Id;
            AfbeeldNaam = k.AfbeeldNaam;
            KlasseType = k.KlasseType;
            // A missing BouwobjectKlasse link is stored as Guid.Empty, so Guid.Empty in
            // BouwobjectKlasseId means that there is no link.
            if (KlasRec.BouwobjectKlasse == null)
            {
                BouwobjectKlasseId = Guid.Empty;
            }
            else
            {
                BouwobjectKlasseId = KlasRec.BouwobjectKlasse.KlasseBasisRec.Id;
            }
            DotInBotItemIdVolgNr = k.DotInBotItemIdVolgNr;
            VolgNrInBotVoorTonen = k.VolgNrInBotVoorTonen;
            DeelobjectType = k.DeelobjectType;
            AantDeelobjectTypen = k.AantDeelobjectTypen;
            KlasseEnum = k.KlasseEnum;
            NaamAfkorting = k.NaamAfkorting;
        }
        /// <summary>
        /// Kopieer alle records uit de populatie-Db naar deze Db.
        /// </summary>
        internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
        {
            // Any exception from the command is rethrown as a Severe DhDbException with the
            // original as inner exception, so callers see a single exception type.
            try
            {
                DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegAlleToeKlasse(), DbPartitie);

            }
            catch (Exception exc)
            {
                throw new DhDbException("KLASSE_VOEGALLETOE_ALGEMEEN",
                                        DhDbLogSeverity.Severe,
                                        "Toevoegen allen mislukt,KLAS",
                                        exc);
            }
        }

        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static Boolean BestaatInFysiekeDb(Guid id, Byte niveau)
        {
            return BestaatIntern(id, niveau, Guid.Empty, true);
        }

        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static Boolean BestaatInFysiekeDb(Guid id, Guid DatabaseId)
        {
            // With a database id the level is fixed at 253; the overloads that pass Guid.Empty use
            // the caller's level instead.
            return BestaatIntern(id, (Byte)253, DatabaseId, true);
        }

        /// <summary>
        /// Kijken of deze Id voorkomt in de Klasse-Tabel
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static Boolean Bestaat(Guid id)
        {
            // Without a level the check uses 255.
            return (Bestaat(id, (Byte)255));
        }

        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static Boolean Bestaat(Guid id, Byte niveau)
        {
            return BestaatIntern(id, niveau, Guid.Empty, false);
        }

        // Kijken of deze Id voorkomt in de Klasse-Tabel van een alternatieve database
        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static Boolean Bestaat(Guid id, Guid DatabaseId)
        {
            return BestaatIntern(id, (Byte)253, DatabaseId, false);
        }

        private static Boolean BestaatIntern(Guid id, Byte niveau, Guid DatabaseId, Boolean InFysiekeDb)
        {
            DhDbLocatieInfo Li = BestaatIntern(id, false, niveau, DatabaseId, InFysiekeDb);
            // At the alternative level only a definite True counts; for False and WeetNiet the
            // answer rests on InDefaultNivo alone.
            return (Li.InDefaultNivo || Li.InAlternatiefNivo == DhDbInDbNivo.True);
        }

        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static DhDbLocatieInfo Bestaat(Guid id, Boolean forceer)
        {
            return Bestaat(id, forceer, (Byte)255);
        }

        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static DhDbLocatieInfo Bestaat(Guid id, Boolean forceer, Byte niveau)
        {
            return BestaatIntern(id, forceer, niveau, Guid.Empty, false);
        }
        [Obsolete("De Bestaat-functies in DhDbKlasse zijn niet meer in gebruik", false)]
        public static DhDbLocatieInfo Bestaat(Guid id, Boolean forceer, Guid DatabaseId)
        {
            return BestaatIntern(id, forceer, (Byte)253, DatabaseId, false);
        }
        private static DhDbLocatieInfo BestaatIntern(Guid id, Boolean forceer, Byte niveau, Guid DatabaseId, Boolean InFysiekeDb)
        {
            // Logs an assertion with its code and returns null, so each public DhDbLocatieInfo
            // overload above passes null back to its caller.
            DhDbLog.LogAssert(false, "KLASSE_BESTAATI_NOTUSED");
            return null;
        }

        private static DhDbInfoKlasse LeesIntern(Guid KlasId)
        {
            // Holding the shared lock keeps this read from running at the same time as other code
            // that locks the same object.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    return DhDbDBPartitieSet.GeefDeEersteDeBesteDatabasePartitie().MemDbpManager.KlasseSet.LeesDoorUser(KlasId);
                }
                catch (Exception exc)
                {
                    // The message carries the key text from IdString(KlasId), which is "KLAS "
                    // followed by the Guid2String text of the id, because no name is passed.
                    throw new DhDbException("KLASSE_LEESI_ALGEMEEN",
                                                  DhDbLogSeverity.Severe,
                                                  "Lezen mislukt," + IdString(KlasId), exc);
                }
            }
        }

        public static DhDbInfoKlasse Lees(Guid KlasId)
        {
            return LeesIntern( KlasId ); 
        }

        private static List<DhDbInfoKlasse> LeesLijstIntern(DhDbKlasseType KlasseType)
        {
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                try
                {
                    return DhDbDBPartitieSet.GeefDeEersteDeBesteDatabasePartitie().MemDbpManager.KlasseSet.LeesLijstDoorUser(KlasseType);
                }
                catch (Exception exc)
                {
                    // The message names the class type by its ToString text, because a list read
                    // involves no Id.
                    throw new DhDbException("KLASSE_LEESLIJSTI_ALGEMEEN",
                                            DhDbLogSeverity.Severe,
                                            "Lijst lezen mislukt,KLAS,type=" + KlasseType.ToString(), exc);
                }
            }
        }

        /// <summary>
        /// Returns what LeesLijstDoorUser gives for the type, under the same lock and exception
        /// wrapping as Lees.
        /// </summary>
        public static List<DhDbInfoKlasse> LeesLijst(DhDbKlasseType KlasseType)
        {
            return LeesLijstIntern(KlasseType);
        }

        private static String IdString(Guid Id)
        {
            return IdString(Id, null);
        }
        private static String IdString(Guid Id, String Naam)
        {
            String S;
            // For Naam "X" this gives "KLAS [X]" directly followed by the Guid text. Null gives
            // "KLAS " and the Guid text. An empty Naam still gives "KLAS []".
            if (Naam == null)
            {
                S = String.Empty;
            }
            else
            {
                S = "[" + Naam + "]";
            }
            return ("KLAS " + S + DhDbDataManager.Guid2String(Id));
        }
    }
}
