using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor Item-tabel
    /// </summary>
    internal static class DhDbQueryLibItem
    {
        // --- SP-DUMP

        //         SELECT Item.*
        //         FROM Item
        //         WHERE (ItemType <> 3) --- Mee-gekleurde deelobjecten eruit rammen
        //         ORDER BY ?

        internal const string SpDbDump =
            "SELECT Item.*" +
                  " FROM Item" +
                  " WHERE (ItemType <> 3)" +
                  " ORDER BY ";

        // --- MP-DUMP

        //         SELECT Item.*
        //         FROM Item
        //         WHERE (Pid=@ParamPid)
        //         ORDER BY ?

        internal const string MpDbDump =
            "SELECT Item.*" +
                  " FROM Item" +
                  " WHERE (Pid=@ParamPid)" +
                  " ORDER BY ";
    }
}
