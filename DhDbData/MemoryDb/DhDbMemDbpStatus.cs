/*
 * Four states with values 0 to 3; a fresh value defaults to Initieel.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbMemDbpStatus
    {
        Initieel,
        StartVullen,
        Operationeel,
        InGebruik,
    }
}
