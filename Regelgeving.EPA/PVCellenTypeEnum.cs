/*
 * PV cell type codes for crystalline or amorphous cells, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum PVCellenTypeEnum
    {
        Onbekend = -1,
        mono_multikristallijn = 0,
        amorf = 1,
    }
}
