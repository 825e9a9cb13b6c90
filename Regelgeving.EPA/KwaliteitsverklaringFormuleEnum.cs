namespace Regelgeving.EPA
{
    /// <summary>
    /// A value of zero means no formula is selected.
    /// </summary>
    public enum KwaliteitsverklaringFormuleEnum
    {
        // Onbekend is hier niet aanwezig, want een niet geselecteerde formule heeft waarde = 0
        Geen = 0,
        IthoCombinAir = 1,
    }
}
