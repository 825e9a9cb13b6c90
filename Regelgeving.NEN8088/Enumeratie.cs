/*
 * Converts raw inputs into enums: a numeric fraction into a bypass type, and a free-text
 * description into a flow-control type.
 */
using System;

namespace Regelgeving.NEN8088
{
    public static class Enumeratie
    {
        public static BypassTypeEnum VanBypassaandeelNaarBypasstype(Double Bypassaandeel)
        {
            BypassTypeEnum bypassType = BypassTypeEnum.Onbekend;

            // Both limits are inclusive, and values outside 0 to 1 are clamped: -0.2 gives Geen,
            // 1.5 gives Volledig and 0.3 gives Gedeeltelijk. NaN fails both comparisons and also
            // ends up as Gedeeltelijk, so this method never returns the Onbekend default.
            if (Bypassaandeel <= 0.0) bypassType = BypassTypeEnum.Geen;
            else if (Bypassaandeel >= 1.0) bypassType = BypassTypeEnum.Volledig;
            else bypassType = BypassTypeEnum.Gedeeltelijk;

            return bypassType;
        }

        public static DebietregelingEnum VanStringNaarDebietregeling(String DebietregelingStr)
        {
            DebietregelingEnum Debietregeling = DebietregelingEnum.Onbekend;

            // Checks run in order and the first phrase found wins. Text containing only "geen"
            // maps to Overige, and text with none of the phrases stays Onbekend.
            if (DebietregelingStr.ToLower().Contains("smoorregeling")) Debietregeling = DebietregelingEnum.Smoorregeling;
            else if (DebietregelingStr.ToLower().Contains("inlaatklepverstelling")) Debietregeling = DebietregelingEnum.Inlaatklepverstelling;
            else if (DebietregelingStr.ToLower().Contains("waaierschoepverstelling")) Debietregeling = DebietregelingEnum.Waaierschoepverstelling;
            else if (DebietregelingStr.ToLower().Contains("toerenregeling")) Debietregeling = DebietregelingEnum.Toerenregeling;
            else if (DebietregelingStr.ToLower().Contains("geen")) Debietregeling = DebietregelingEnum.Overige;

            return Debietregeling;
        }
    }
}
