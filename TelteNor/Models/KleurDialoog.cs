namespace TelteNor.Models
{
    /// <summary>
    /// De kleurkeuze die de pagina toont; de code roept geen leden aan (die staan in de pagina's van het portaal).
    /// </summary>
    public class KleurDialoog
    {
    }
}
