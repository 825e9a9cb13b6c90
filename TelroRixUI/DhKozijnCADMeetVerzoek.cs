namespace TelroRixUI
{
    /// <summary>
    /// De meting die de kozijn editor bij CAD gevraagd heeft.
    /// </summary>
    public enum DhKozijnCADMeetVerzoek
    {
        msciGeen,
        msciGat
    }
}
