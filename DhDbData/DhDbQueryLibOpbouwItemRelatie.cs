using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor OpbouwItemRelatie-tabel
    /// </summary>
    internal static class DhDbQueryLibOpbouwItemRelatie
    {
        // --- SP-DUMP
        internal const string SpDbDump = "SELECT OpbouwItemRelatie.* FROM OpbouwItemRelatie" + " ORDER BY ";

        // --- MP-DUMP

        internal const string MpDbDump =
            "SELECT AO.Fid AS AoFid" +
                  ", IT.Fid AS ItFid" +
                  ", OIR.*" +
                  " FROM AlgObject AS AO INNER JOIN" +
                  " OpbouwItemRelatie AS OIR ON AO.Tid = OIR.BovenObjectTid INNER JOIN" +
                  " Item AS IT ON OIR.OpbouwItemTid = IT.Tid" +
                  " WHERE (AO.Pid=@ParamPid)" +
                  " ORDER BY ";
    }
}
