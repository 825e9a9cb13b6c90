/*
 * Sixteen members with implicit values 0 to 15; Onbepaald at 0 is the default, and Globals is last
 * at 15.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbMemDbpTabellen
    {
        Onbepaald,
        Klasse,
        Item,
        AlgObject,
        AlgObjectCluster,
        AlgObjectClusterRelatie,
        Eigenschap,
        ItemMapping,
        ObjectMapping,
        DeelobjectItemRelatie,
        DeelobjectRelatie,
        OpbouwItemRelatie,
        OpbouwRelatie,
        NlsfbICode,
        NlsfbICodeRelatie,
        Globals,
    }
}
