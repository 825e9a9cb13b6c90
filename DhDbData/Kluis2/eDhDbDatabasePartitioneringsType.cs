namespace DhDbData.Kluis2
{
    /// <summary>
    /// <para>Het doel van dit enum-type is een omschrijving te geven van de paritionering van de database waartegen DB-data doet opereren.
    /// Ofwel: is de DB-data solo, ofwel met DB-kluis</para> 
    /// </summary>
    public enum eDhDbDatabasePartitioneringsType
    {
        /// <summary>
        /// Single-partition database
        /// </summary>
        SpDb = 0,

        /// <summary>
        /// Multi-partition database
        /// </summary>
        MpDb,
    }
}
