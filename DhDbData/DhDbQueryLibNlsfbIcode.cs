using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor Nlsfb-tabel
    /// </summary>
    internal static class DhDbQueryLibNlsfbIcode
    {
        // --- SP-DUMP, ZONDER TABEL-JOIN

        //         SELECT NSFB.*
        //         FROM NlsfbIcode AS NSFB
        //         ORDER BY ?

        internal const string SpDbDumpNoJoin = "SELECT NSFB.* FROM NlsfbIcode AS NSFB" + " ORDER BY ";

        // --- SP-DUMP, MET TABEL-JOIN

        //         SELECT NSFB.*
        //         FROM AlgObject AS AO INNER JOIN
        //              NlsfbIcode AS NSFB ON AO.Id = NSFB.AlgObjectId
        //         ORDER BY ?

        internal const string SpDbDumpJoin = "SELECT NSFB.*" +
                                             " FROM AlgObject AS AO INNER JOIN" +
                                             " NlsfbIcode AS NSFB ON AO.Id = NSFB.AlgObjectId" +
                                             " ORDER BY ";

        // --- MP-DUMP, zonder tabel-join

        //         SELECT NSFB.*
        //         FROM NlsfbIcode AS NSFB
        //         WHERE (NSFB.Pid=@ParamPid)
        //         ORDER BY ?

        internal const string MpDbDumpNoJoin = "SELECT NSFB.*" +
                                               " FROM NlsfbIcode AS NSFB" +
                                               " WHERE (NSFB.Pid=@ParamPid)" +
                                               " ORDER BY ";

        // --- MP-DUMP, met tabel-join

        //         SELECT NSFB.*
        //         FROM AlgObject AS AO INNER JOIN
        //              NlsfbIcode AS NSFB ON AO.Fid = NSFB.AlgObjectFid AND AO.Pid = NSFB.Pid
        //         WHERE (NSFB.Pid=@ParamPid)
        //         ORDER BY ?

        internal const string MpDbDumpJoin = "SELECT NSFB.*" +
                                             " FROM AlgObject AS AO INNER JOIN" +
                                             " NlsfbIcode AS NSFB ON AO.Fid = NSFB.AlgObjectFid AND AO.Pid = NSFB.Pid" +
                                             " WHERE (NSFB.Pid=@ParamPid)" +
                                             " ORDER BY ";

        // --- Tail

        internal const string DumpTail = ", " + "NSFB.NlsfbIcode" + ";";
    }
}
