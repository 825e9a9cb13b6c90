using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor OpbouwRelatie-tabel
    /// </summary>
    internal static class DhDbQueryLibOpbouwRelatie
    {
        // --- SP-DUMP
        internal const string SpDbDump = "SELECT OpbouwRelatie.* FROM OpbouwRelatie" + " ORDER BY ";

        // --- MP-DUMP

        internal const string MpDbDump =
            "SELECT AOUP.Fid AS AoUpFid" +
                  ", IT.Fid AS ItFid" +
                  ", AODN.Fid AS AoDnFid" +
                  ", ORL.*" +
                  " FROM AlgObject AS AOUP INNER JOIN" +
                  " OpbouwRelatie AS ORL ON AOUP.Tid = ORL.BovenObjectTid INNER JOIN" +
                  " Item AS IT ON ORL.OpbouwItemTid = IT.Tid INNER JOIN" +
                  " AlgObject AS AODN ON ORL.OnderBouwobjectTid = AODN.Tid" +
                  " WHERE (AOUP.Pid=@ParamPid)" +
                  " ORDER BY ";
    }
}
