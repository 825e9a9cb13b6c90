/*
 * SQL fragments for the Partitie table: full dumps and dumps without the writer columns. The Mp
 * variants filter on @ParamPid, while the Sp variants read every row.
 */
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor Partitie-tabel
    /// </summary>
    internal static class DhDbQueryLibPartitie
    {
        // MEMO: Indien 'Partitie'-tabel uitbreiding krijgt of gereduceerd wordt, dan constanten bijstellen!

        internal const string PartitieWriterVelden =
            "PwGroep" +
            ", PwSessieId" +
            ", PwPrioriteit" +
            ", PwUserName" +
            ", PwServerName" +
            ", PwTimeStamp";

        /// <summary>
        /// The same six writer columns as PartitieWriterVelden, preceded by Pid and Naam. Both are
        /// written out in full, so an edit to one must be repeated in the other.
        /// </summary>
        internal const string PidEnNaamEnPartitieWriterVelden =
            "Pid" +
            ", Naam" +
            ", PwGroep" +
            ", PwSessieId" +
            ", PwPrioriteit" +
            ", PwUserName" +
            ", PwServerName" +
            ", PwTimeStamp";

        // --- SP-DUMP
        internal const string SpDbDump = "SELECT Partitie.* FROM Partitie;";

        // --- MP-DUMP
        internal const string MpDbDump = "SELECT Partitie.* FROM Partitie" + " WHERE (Pid=@ParamPid)" + ";";

        // --- SP-DUMP, ZONDER: PartitieWriterInfo
        internal const string SpDbDumpZonderPartitieWriterInfo = "SELECT ModusEncoding, Modus FROM Partitie;";

        // --- MP-DUMP, ZONDER: PartitieWriterInfo
        internal const string MpDbDumpZonderPartitieWriterInfo = "SELECT Pid, Naam, ModusEncoding, Modus FROM Partitie" + " WHERE (Pid=@ParamPid)" + ";";

        /// <summary>
        /// Matches the six comma-separated names in PartitieWriterVelden; change it together with
        /// that list.
        /// </summary>
        internal const int AantPartitieWriterVelden = 6;
        /// <summary>
        /// Eight: the six writer fields plus Pid and Naam, matching
        /// PidEnNaamEnPartitieWriterVelden.
        /// </summary>
        internal const int AantPartitieWriterVeldenMetPidEnNaam = AantPartitieWriterVelden + 2;
    }
}
