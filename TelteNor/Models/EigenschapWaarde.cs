namespace TelteNor.Models
{
    /// <summary>
    /// De eigenschap die de gebruiker bekijkt; de code roept geen leden aan (die staan in de pagina's van het portaal).
    /// </summary>
    public class EigenschapWaarde
    {
    }
}
