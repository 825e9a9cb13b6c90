/*
 * Byte-backed set of database operation codes. Members take implicit values 0 to 31 in declared
 * order, so Geen is 8 and default(DhDbFunctie) is VoegToe, not Geen.
 */
namespace DhDbData
{
    internal enum DhDbFunctie : byte
    {
        VoegToe,
        Wijzig,
        Verwijder,
        Lees,
        Bestaat,
        LeesLijst,
        HealthCheck,
        Standaard,
        Geen, VoegAlleToe, Best, BestaatPerSleutel, LeesLijstPerSleutel, ArgumentGevonden, RecordlijstGelezen, ObjectToegevoegd, ObjectVerwijderd, EvaluatieDb,
        BcbData, VerwijderBcbData, EigWijz, LeesEigenschap, LeesLijstEigenschap, VerwijderEigenschap, BestaatDeelobjectItemRelatie, LeesDeelobjectItemRelatie,
        VoegToeDeelobjectRelatie, VerwijderDeelobjectRelatie, LeesLijstDeelobjectRelatie, ObjMapBestLees, ObjMapLeesLijst, ObjMapVerwijder,
        /// <summary>
        /// Pinned to 255, well above the implicit 0 to 31 range.
        /// </summary>
        Onbepaald = 0xff
    }
}
