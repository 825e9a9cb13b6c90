using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// Query-bouwstenen voor VolgNrAdmin-tabel
    /// </summary>
    internal static class DhDbQueryLibVolgNrAdmin
    {
        // --- SP-DUMP
        internal const string SpDbDump = "SELECT VolgNrAdmin.* FROM VolgNrAdmin;";

        // --- SP-DUMP, ZONDER: VolgNrLock
        internal const string SpDbDumpZonderVolgNrLock = "SELECT VolgNrHwmAlgObject, VolgNrHwmItem FROM VolgNrAdmin;";

        // --- MP-DUMP
        internal const string MpDbDump = "SELECT VolgNrAdmin.* FROM VolgNrAdmin" + " WHERE (Pid=@ParamPid)" + ";";

        // --- MP-DUMP, ZONDER: VolgNrLock
        internal const string MpDbDumpZonderVolgNrLock = "SELECT Pid, VolgNrHwmAlgObject, VolgNrHwmItem FROM VolgNrAdmin" + " WHERE (Pid=@ParamPid)" + ";";
    }
}
