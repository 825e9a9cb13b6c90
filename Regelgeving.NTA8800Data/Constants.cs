namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Constants of the data part, imported with using static; the calculation's own constants
    /// stand in Regelgeving.NTA8800.Constants.
    /// </summary>
    public static class Constants
    {
    }
}
