/*
 * Holds a mapping identified by three Guids: a main object, a property item of that main object,
 * and a mapped object. Every constructor and every static add, remove, exists and list operation
 * is marked Obsolete and only reports a failed assertion through DhDbLog with its own code, then
 * returns false or null where a value is required. No member touches a database or the memory
 * store. Only the two IdString helpers compute anything, turning the three Guids into one tagged
 * key text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

using DorviNo;
using ValleZa;

using DhDbData.MemoryDb;
using LorsaLin;
using DhDbData.Info;
using DhDbData.Kluis2;

namespace DhDbData
{
    public class DhDbObjectMapping
    {
        /// <summary>
        /// Together these three public fields form the identity of a mapping, and the instance
        /// IdString reads them in this order.
        /// </summary>
        public Guid HoofdAlgObjectId;
        public Guid HoofdEigenschapItemId;
        public Guid MapAlgObjectId;

        /// <summary>
        /// Prefix that starts every identity string built by IdString, placed before the three
        /// Guids.
        /// </summary>
        const string TypeTag = "OMAP";

        // let op; compatibilteit met REGCNF Xml
        [Obsolete("Deze class is niet in gebruik")]
        public DhDbObjectMapping()
        {
            // Asserting false flags any call to this constructor in the log; the public fields are
            // not assigned here.
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_001");
        }

        [Obsolete("Deze class is niet in gebruik")]
        public DhDbObjectMapping(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_002");
        }

        /// <summary>
        /// Takes a record from the data layer but reads nothing from it; the fields stay at
        /// whatever they were initialised to.
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        internal DhDbObjectMapping(DhDbObjectMappingRec OmapRec)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_003");
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static void VoegToe(DhDbObjectMapping o)
        {
            // Nothing is stored; the only effect of this call is the logged assertion.
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_004");
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static void VoegToe(DhDbObjectMapping o, byte niveau)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_005");
        }

        [Obsolete("Deze class is niet in gebruik")]
        internal static void VoegAlleToe(DhDbDBPartitie Database)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_006");
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static void Verwijder(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_007");
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static void Verwijder(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, byte niveau)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_008");
        }

        /// <summary>
        /// Callers get false without any lookup, so a false here does not mean the mapping is
        /// absent.
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static bool BestaatInFysiekeDb(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, byte niveau)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_009");
            return false;
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static bool Bestaat(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_010");
            return false;
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static bool Bestaat(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, byte niveau)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_011");
            return false;
        }


        [Obsolete("Deze class is niet in gebruik")]
        static private bool BestaatIntern(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, byte niveau, bool InFysiekeDb)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_012");
            return false;
        }

        /// <summary>
        /// This overload differs from the byte overload only by taking a bool, so a call resolves
        /// here only when a bool is passed; it returns null instead of location info.
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static DhDbLocatieInfo Bestaat(Guid hoofdObjectId, Guid hoofdEigenschapItemId, Guid mapObjectId, bool forceer)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_013");
            return null;
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static DhDbLocatieInfo Bestaat(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, bool forceer, byte niveau)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_014");
            return null;
        }

        [Obsolete("Deze class is niet in gebruik")]
        static private DhDbLocatieInfo BestaatIntern(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, bool forceer, byte niveau, bool InFysiekeDb)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_015");
            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, so a caller that enumerates the result without a null
        /// check will throw.
        /// </summary>
        [Obsolete("Deze class is niet in gebruik")]
        public static List<DhDbInfoObjectMapping> LeesLijst(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_016");
            return null;
        }

        [Obsolete("Deze class is niet in gebruik")]
        public static List<DhDbInfoObjectMapping> LeesLijst(Guid hoofdAlgObjectId, Guid hoofdEigenschapItemId, Guid mapAlgObjectId, byte niveau)
        {
            DhDbLog.LogAssert(false, "OBJECTMAPPING_ALLFUNC_017");
            return null;
        }
        
        /// <summary>
        /// Builds the key by joining the tag, a space, and the three Guids as rendered by
        /// Guid2String, separated by vertical bars, in the order main object, property item, mapped
        /// object; for Guids rendered as A, B and C the result is "OMAP A|B|C".
        /// </summary>
        static private string IdString(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId)
        {
            return TypeTag + " " + DhDbDataManager.Guid2String(HoofdAlgObjectId) + "|" + DhDbDataManager.Guid2String(HoofdEigenschapItemId)  + "|" + DhDbDataManager.Guid2String(MapAlgObjectId);
        }

        /// <summary>
        /// Instance form of the key, built from this object's three fields through the static
        /// overload so both forms produce the same text.
        /// </summary>
        private string IdString()
        {
            return DhDbObjectMapping.IdString(HoofdAlgObjectId, HoofdEigenschapItemId, MapAlgObjectId);
        }
    }
}
