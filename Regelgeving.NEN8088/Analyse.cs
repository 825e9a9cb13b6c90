/*
 * Classifies a free-text building description into dwelling type, floor position, facade type and
 * roof type using case-insensitive substring searches. The four methods are independent and can be
 * called in any order. Each one tests its phrases from top to bottom, returns the enum for the
 * first phrase found, and returns Onbekend when none matches.
 */
using System;

namespace Regelgeving.NEN8088
{
    public class Analyse
    {
        public static WoningtypeEnum BepaalWoningType(String GebouwUitvoering)
        {
            // Each test lowercases the whole input again, so matching ignores case. A null
            // description throws NullReferenceException here instead of yielding Onbekend.
            if (GebouwUitvoering.ToLower().Contains("tussenligging")) return WoningtypeEnum.Tussen;
            if (GebouwUitvoering.ToLower().Contains("hoekligging")) return WoningtypeEnum.Hoek;
            if (GebouwUitvoering.ToLower().Contains("vrijstaand")) return WoningtypeEnum.Vrijstaand;
            if (GebouwUitvoering.ToLower().Contains("meerlaags")) return WoningtypeEnum.Hoek;

            return WoningtypeEnum.Onbekend;
        }

        public static VerdiepingEnum BepaalVerdiepingType(String GebouwUitvoering)
        {
            // The first three position phrases all map to Enkellaags, so only the meerlaags phrase
            // produces a different floor type, Bovenste.
            if (GebouwUitvoering.ToLower().Contains("tussenligging")) return VerdiepingEnum.Enkellaags;
            if (GebouwUitvoering.ToLower().Contains("hoekligging")) return VerdiepingEnum.Enkellaags;
            if (GebouwUitvoering.ToLower().Contains("vrijstaand")) return VerdiepingEnum.Enkellaags;
            if (GebouwUitvoering.ToLower().Contains("meerlaags")) return VerdiepingEnum.Bovenste;

            return VerdiepingEnum.Onbekend;
        }

        public static GeveltypeEnum BepaalGevelType(String GebouwUitvoering)
        {
            // Each facade phrase must appear in full, so a description containing only "dubbele
            // huidgevel" matches none of them and gives Onbekend.
            if (GebouwUitvoering.ToLower().Contains("standaard gevel")) return GeveltypeEnum.Standaard;
            if (GebouwUitvoering.ToLower().Contains("dubbele huidgevel doorlopende tussenruimte")) return GeveltypeEnum.DubbeleHuidgevelDoorlopend;
            if (GebouwUitvoering.ToLower().Contains("dubbele huidgevel onderbroken tussenruimtes")) return GeveltypeEnum.DubbeleHuidgevelOnderbroken;
            if (GebouwUitvoering.ToLower().Contains("volgevel binnengalerij aan één zijde")) return GeveltypeEnum.Volgevel;

            return GeveltypeEnum.Onbekend;
        }

        public static DaktypeEnum BepaalDakType(String GebouwUitvoering)
        {
            // The half plat dak test must stay ahead of the plat dak test: "half plat dak"
            // contains "plat dak", so swapping them would classify every half-flat roof as Plat.
            if (GebouwUitvoering.ToLower().Contains("half plat dak")) return DaktypeEnum.HalfPlat;
            if (GebouwUitvoering.ToLower().Contains("plat dak")) return DaktypeEnum.Plat;
            if (GebouwUitvoering.ToLower().Contains("hellend dak")) return DaktypeEnum.Punt;

            return DaktypeEnum.Onbekend;
        }
    }
}
