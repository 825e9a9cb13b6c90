using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor DeelobjectRelatie-tabel
    /// </summary>
    internal static class DhDbQueryLibDeelobjectRelatie
    {
        // --- SP-DUMP
        internal const string SpDbDump = "SELECT DeelobjectRelatie.* FROM DeelobjectRelatie" + " ORDER BY ";

        // --- MP-DUMP

        //         SELECT BO.Fid AS BoFid, DO.Fid AS DoFid, DOR.*
        //         FROM AlgObject AS BO INNER JOIN
        //              DeelobjectRelatie AS DOR ON BO.Tid = DOR.BouwobjectTid INNER JOIN
        //              AlgObject AS DO ON DOR.DeelobjectTid = DO.Tid
        //         WHERE (BO.Pid=@ParamPid)
        //         ORDER BY ?

        internal const string MpDbDump =
            "SELECT BO.Fid AS BoFid" +
                  ", DO.Fid AS DoFid" +
                  ", DOR.*" +
                  " FROM AlgObject AS BO INNER JOIN" +
                  " DeelobjectRelatie AS DOR ON BO.Tid = DOR.BouwobjectTid INNER JOIN" +
                  " AlgObject AS DO ON DOR.DeelobjectTid = DO.Tid" +
                  " WHERE (BO.Pid=@ParamPid)" +
                  " ORDER BY ";
    }
}
