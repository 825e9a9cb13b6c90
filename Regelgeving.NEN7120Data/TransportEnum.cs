namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1 and quatano is 0, so "does not apply" and "not specified" are different values.
    /// </summary>
    public enum TransportEnum
    {
        Onbekend = -1,
        quatano = 0,
        water = 1,
        lucht = 2,
        waterenlucht = 3,
        geen = 4,
        vloeistof = 5,
        koudedrager = 6,
        Warmte = 7,
        Koude = 8
    }
}
