/*
 * Solar collector codes for tap water only or combined use, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum ZonnecollectorTypeEnum
    {
        Onbekend = -1,
        ZonneboilerTapwater = 0,
        ZonneboilerCombi = 1,
    }
}
