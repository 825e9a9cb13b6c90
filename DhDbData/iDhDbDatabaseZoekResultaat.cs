namespace DhDbData
{
    /// <summary>
    /// The search result of one database partition, as DhDbZoekApi.VerwerkZoekDeelOpdrachten
    /// hands it out; DhDbDatabaseZoekResultaat is the one that the search engine makes.
    /// </summary>
    public interface iDhDbDatabaseZoekResultaat
    {
    }
}
