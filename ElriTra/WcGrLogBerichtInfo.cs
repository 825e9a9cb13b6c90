using DorviNo;

namespace ElriTra
{
    /// <summary>
    /// Traceniveaus van de graph per soort bericht: clusterwijzigingen Trace03, de (veel talrijkere)
    /// node-evaluaties TraceMax.
    /// </summary>
    internal static class WcGrLogBerichtInfo
    {
        internal const DhDbLogSeverity LogTraceCluster = DhDbLogSeverity.Trace03;
        internal const DhDbLogSeverity LogTraceElmntEval = DhDbLogSeverity.TraceMax;
    }
}
