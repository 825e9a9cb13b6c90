using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor Eigenschap-tabel
    /// </summary>
    internal static class DhDbQueryLibEigenschap
    {
        // --- SP-DUMP
        internal const string SpDbDump = "SELECT Eigenschap.* FROM Eigenschap" + " ORDER BY ";

        // --- MP-DUMP
        internal const string MpDbDump =
            "SELECT AO.Fid AS AoFid" +
                  ", IT.Fid AS ItFid" +
                  ", EIG.*" +
                  " FROM AlgObject AS AO INNER JOIN" +
                  " Eigenschap AS EIG ON AO.Tid = EIG.AlgObjectTid INNER JOIN" +
                  " Item AS IT ON EIG.EigenschapItemTid = IT.Tid" +
                  " WHERE (AO.Pid=@ParamPid)" +
                  " ORDER BY ";
    }
}
