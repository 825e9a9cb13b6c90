/*
 * Obsolete reason codes 0x00 to 0x07; BotEmpty follows 0x06 implicitly and gets 7.
 */
using System;

namespace DhDbData.MemoryDb
{
    [Obsolete("Gebruik zaken van Zoeken V2.0")]
    public enum DhDbZkAfwijsReden
    {
        Onbepaald = 0x00,
        DoNotFound = 0x01,
        IsNotDo = 0x02,
        DoAlNegActive = 0x03,
        DoAlPosSelected = 0x04,
        BotHasUnusedDot = 0x05,
        BotNotPosUsed = 0x06,
        BotEmpty
    }
}
