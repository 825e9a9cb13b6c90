/*
 * Declares byte-backed enumerations for tuning source, caching work modes, caching report modes
 * and post-analysis sample test strictness; two are flag sets combined by bitwise OR.
 */
using System;


namespace ElriTra
{
    internal enum eWcGrTuningType : byte
    {
        HardCoded = 0,
        ConfigFile = 1,
        Applicatie = 2,
        Graph = 3
    }


    [Flags]
    public enum eWcGrCachingWerkModus : byte
    {
        Geen       = 0x00,
        MaakKc1    = 0x01,
        DoeAnalyse = 0x02,
        MaakKc2    = 0x04
    }


    [Flags]
    public enum eWcGrRapporteerCachingModus : byte
    {
        Geen = 0x00,
        MeetMachine = 0x01,
        Klassiek    = 0x02
    }


    public enum eWcGrSteekproefTestNaAnalyse : byte
    {
        Geen = 0,
        Mild = 1,
        Streng = 2
    }
}
