namespace DhDbData.Kluis2
{
    /// <summary>
    /// What DhDbDBPartitieGroepSet keeps per id: a group of database partitions
    /// (DhDbDBPartitieGroep).
    /// </summary>
    internal interface iDhDbDBPartitieSpecificatie
    {
    }
}
