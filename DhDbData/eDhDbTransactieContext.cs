/*
 * Eleven contexts with values 0 to 10. Geen is the default zero, and the six Partitie members run
 * from 5 to 10, after MutatieReeksVoorPartitie at 4.
 */
namespace DhDbData
{
    internal enum eDhDbTransactieContext
    {
        Geen,
        /// <summary>
        /// In StandaardFuncties t.b.v. SP-Db en MP-Db
        /// </summary>
        BasisOpdracht,
        VoegAlleToe,
        VolgNummersHc,
        MutatieReeksVoorPartitie,
        PartitieInlezen,
        PartitieInlezenMetMuterendeHCs,
        PartitieVerwijderen,
        PartitieKlonen,
        PartitieWriterInfoWijzigen,
        PartitieWriterInfoLezenEnWijzigen,
    }
}
