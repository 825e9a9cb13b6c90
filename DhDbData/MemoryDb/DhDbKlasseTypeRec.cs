using DorviNo;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Object class DhDbKlasseTypeRec = record met KlasseType en verwijzingen naar
    /// Klasse-records en AlgObjectType-records.
    /// </summary>
    internal class DhDbKlasseTypeRec
    {
        internal DhDbKlasseType    KlasseType;
        internal DhDbMemDbpManager            MemDbpManager;

        /// <summary>
        /// These arrays are not filled in this constructor; until they are assigned elsewhere they
        /// are null.
        /// </summary>
        internal DhDbKlasseRec[]            RelatieKlasseType2KlasseRec;
        internal DhDbAlgObjectTypeRec[]    RelatieKlasseType2AoTypeRec;

        internal DhDbKlasseTypeRec(    DhDbKlasseType KlasseType,
                                    DhDbMemDbpManager MemDbpManager)
    {   this.KlasseType        = KlasseType;
            this.MemDbpManager    = MemDbpManager;
        }
    }
}
