namespace TelroRix
{
    /// <summary>
    /// Lijst van plaatsverzoeken die samen in een keer geplaatst worden.
    /// </summary>
    public class DhKozijnPlaatsRequests : DhKozijnList<DhKozijnPlaatsRequest>
    {
    }
}
