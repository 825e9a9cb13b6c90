/*
 * Single-bit byte flags from 0x01 to 0x20, which combine with bitwise OR.
 */
using System;

namespace DhDbData.MemoryDb
{
    [Flags]
    public enum DhDbBedrijfVlaggenEnum : byte
    {
        Niets = 0,
        UitgebreidTonen = 0x01,
        HeeftCad = 0x02,
        HeeftBestek = 0x04,
        HeeftBrochure = 0x08,
        HeeftProducten = 0x10,
        HeeftBestekService = 0x20,
        /// <summary>
        /// 0x3E: every flag except UitgebreidTonen.
        /// </summary>
        BedrijfInformatieMask = HeeftCad | HeeftBestek | HeeftBrochure | HeeftProducten | HeeftBestekService,
    }
}
