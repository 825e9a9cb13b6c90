namespace DhDbData
{
    /// <summary>
    /// Onbepaald is pinned to 0xff, away from the values 0 to 7 that follow declared order, and the
    /// byte type leaves room for new members below it.
    /// </summary>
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
        Onbepaald = 0xff
    }
}
