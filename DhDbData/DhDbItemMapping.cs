/*
 * Declares a record of four Guids that links a main object and property item to a mapped object
 * and property item. It also declares a static add, remove, exists and list API for such mappings.
 * Every constructor and every static operation is marked Obsolete without the error flag. Each of
 * them only reports a failed assertion through DhDbLog.LogAssert with its own code, then returns
 * false or null where a value is expected. Only the two IdString helpers compute anything: they
 * render the four Guids as one key text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using DorviNo;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData
{
    public class DhDbItemMapping
    {
        /// <summary>
        /// Together with the next three fields this forms the identity of one mapping; IdString
        /// joins all four in this order, so reordering them changes every key text.
        /// </summary>
        public Guid HoofdAlgObjectId;
        public Guid HoofdEigenschapItemId;
        public Guid MapAlgObjectId;
        public Guid MapEigenschapItemId;

        /// <summary>
        /// Same four letters as the prefix that IdString writes; the prefix there is a literal, so
        /// changing this constant does not change the key text.
        /// </summary>
        private const String TypeTag = "IMAP";

        /// <summary>
        /// Obsolete with false means that using this member gives a compile warning, not an error.
        /// The body only logs an assertion with a unique code, so all four fields stay Guid.Empty.
        /// </summary>
        [Obsolete("Deze class is niet in gebruik", false)]
        public DhDbItemMapping()
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_001");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public DhDbItemMapping(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId)
        {
            // The arguments are not stored; the new instance keeps Guid.Empty in all four fields.
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_002");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        internal DhDbItemMapping(DhDbItemMappingRec ImapRec)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_003");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static void VoegToe(DhDbItemMapping o)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_004");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static void VoegToe(DhDbItemMapping o, Byte niveau)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_005");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        internal static void VoegAlleToe(Kluis2.DhDbDBPartitie Database)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_006");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static void Verwijder(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_007");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static void Verwijder(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId, Byte niveau)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_008");
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static Boolean BestaatInFysiekeDb(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, Guid mapEigenschapItemId, Byte niveau)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_009");
            // The boolean existence checks return false after the assertion, so a caller gets the
            // same answer as for a mapping that does not exist.
            return false;
        }
        
        [Obsolete("Deze class is niet in gebruik", false)]
        public static Boolean Bestaat(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, Guid mapEigenschapItemId)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_010");
            return false;
        }
        
        [Obsolete("Deze class is niet in gebruik", false)]
        public static Boolean Bestaat(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, Guid mapEigenschapItemId, Byte niveau)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_011");
            return false;
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        private static Boolean BestaatIntern(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, Guid mapEigenschapItemId, Byte niveau, Boolean InFysiekeDb)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_012");
            return false;
        }
        
        [Obsolete("Deze class is niet in gebruik", false)]
        public static DhDbLocatieInfo Bestaat(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, Guid mapEigenschapItemId, Boolean forceer)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_013");
            // The overloads that return DhDbLocatieInfo give null, so a caller that reads
            // InDefaultNivo from the result must check for null first.
            return null;
        }
        
        [Obsolete("Deze class is niet in gebruik", false)]
        public static DhDbLocatieInfo Bestaat(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId, Boolean forceer, Byte niveau)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_014");
            return null;
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        private static DhDbLocatieInfo BestaatIntern(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId, Boolean forceer, Byte niveau, Boolean InFysiekeDb)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_015");
            return null;
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static List<DhDbInfoItemMapping> LeesLijst(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_016");
            // List reads give null rather than an empty list, so code that iterates the result
            // must check for null.
            return null;
        }

        [Obsolete("Deze class is niet in gebruik", false)]
        public static List<DhDbInfoItemMapping> LeesLijst(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, Guid mapEigenschapItemId, Byte niveau)
        {
            DhDbLog.LogAssert(false, "ITEMMAPPING_ALLFUNC_017");
            return null;
        }

        private static String IdString(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId, Guid MapEigenschapItemId)
        {
            // Builds "IMAP " followed by the four Guid2String texts separated by "|". For Guids a,
            // b, c, d it yields "IMAP " + s(a) + "|" + s(b) + "|" + s(c) + "|" + s(d), with no
            // separator after the last one.
            return ("IMAP " + DhDbDataManager.Guid2String(HoofdAlgObjectId) + "|" + DhDbDataManager.Guid2String(HoofdEigenschapItemId) + "|" + DhDbDataManager.Guid2String(MapAlgObjectId) + "|" + DhDbDataManager.Guid2String(MapEigenschapItemId));
        }
        private String IdString()
        {
            // Uses the instance fields, so on an instance built by any constructor here it renders
            // four Guid.Empty values.
            return IdString(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId, MapEigenschapItemId);
        }
    }
}
