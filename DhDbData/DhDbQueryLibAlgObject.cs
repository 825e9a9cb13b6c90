using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor AlgObject-tabel
    /// </summary>
    internal static class DhDbQueryLibAlgObject
    {
        /// <summary>
        /// The leading spaces let these parts be appended straight after the FROM clause. Every
        /// dump ends in ORDER BY with a trailing space, so the caller must append the sort column
        /// or the SQL is incomplete.
        /// </summary>
        private const string WHERE_PART = " WHERE (Pid=@ParamPid)";
        private const string ORDER_BY_PART = " ORDER BY ";

        // MEMO: Indien 'AlgObject'-tabel uitbreiding krijgt, dan constante bijstellen!
        /// <summary>
        /// Aantal sessie-info velden aanwezig in de 'AlgObject'-tabel
        /// </summary>
        internal const int AANT_CYLEBEX_INFO_VELDEN = 3;

        /* De ? staat voor "to be inserted" */

        // --- SP-SELECT
        internal const string SpDbSelect = "SELECT AlgObject.* FROM AlgObject";
        /// <summary>
        /// Lists the AlgObject columns without the session-info fields. AANT_CYLEBEX_INFO_VELDEN counts
        /// the columns left out here, so change both together.
        /// </summary>
        internal const string SpDbSelectZonderCylebexInfo = "SELECT Id,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit,FlexData,BoomouderAlgObjectId,DefinitieBouwobjectId,DefinitieBouwobjectXid,KnijpObjectId,BCB,CYLEBEX FROM AlgObject";

        // --- MP-SELECT
        internal const string MpDbSelect = "SELECT AlgObject.* FROM AlgObject";
        /// <summary>
        /// The MP variant uses the Tid, Fid and Pid keys instead of Id and Xid. Pid is the column
        /// WHERE_PART filters on.
        /// </summary>
        internal const string MpDbSelectZonderCylebexInfo = "SELECT Tid,Fid,Pid,VolgNr,KlasseId,Naam,Synoniemen,AlgObjectType,Populariteit,FlexData,BoomouderAlgObjectTid,DefinitieBouwobjectTid,DefinitieBouwobjectXFid,KnijpObjectTid,BCB,CYLEBEX FROM AlgObject";

        // --- SP-DUMP
        internal const string SpDbDump = SpDbSelect + ORDER_BY_PART;
        internal const string SpDbDumpZonderCylebexInfo = SpDbSelectZonderCylebexInfo + ORDER_BY_PART;

        // --- MP-DUMP
        internal const string MpDbDump = MpDbSelect + WHERE_PART + ORDER_BY_PART;
        internal const string MpDbDumpZonderCylebexInfo = MpDbSelectZonderCylebexInfo + WHERE_PART + ORDER_BY_PART;

    }
}
