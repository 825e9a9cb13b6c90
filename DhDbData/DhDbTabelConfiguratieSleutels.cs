/*
 * Four keys with values 0 to 3; ToString gives the names cased as written.
 */
namespace DhDbData
{
    internal enum DhDbTabelConfiguratieSleutels 
    {
        versie,
        Format,
        DbModus,
        DbTag,
    }
}
