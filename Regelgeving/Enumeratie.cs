/*
 * Turns enum types and source text into enum values. GeefEnumLijst and GeefCompleteEnumLijst read
 * any enum type through Enum.GetValues; the first drops negative members such as Onbekend at -1.
 * Gebruiksfuncties builds its list by counting instead of reading the values.
 * VanDigiHuisNaarGebruiksfunctie and VanStringNaarOrientatie compare lowercased text and fall back
 * to Onbekend when nothing matches. No state is kept, and every call builds a new list or value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving
{
    public static class Enumeratie
    {
        static Enumeratie()
        {
        }

        /// <summary>
        /// Casts the integers 0 up to the member count minus 2, so it returns one value fewer than
        /// Enum.GetValues counts. The values come from counting, not from the enum's own list, and
        /// aliases add to that count.
        /// </summary>
        public static List<GebruiksfunctieEnum> Gebruiksfuncties()
        {
            List<GebruiksfunctieEnum> gebruiksfuncties = new List<GebruiksfunctieEnum>();
            // we moeten de laatste (Onbekend) niet hebben
            for (int i = 0; i < Enum.GetValues(typeof(GebruiksfunctieEnum)).Length - 1; i++)
            {
                gebruiksfuncties.Add((GebruiksfunctieEnum)i);
            }
            return gebruiksfuncties;
        }

        /// <summary>
        /// Returns the members of enum T whose value is not negative, so Onbekend at -1 is left
        /// out. An enum without negative members comes back whole. The loop walks backwards so that
        /// each RemoveAt only shifts items already checked.
        /// </summary>
        public static List<T> GeefEnumLijst<T>()
        {
            // Enum.GetValues throws ArgumentException when T is not an enum. It gives one entry
            // per named member, so aliases appear as repeated values.
            List<T> enumlijst = Enum.GetValues(typeof(T)).Cast<T>().ToList();
            // haal de -1 waarden (typeOnbekend) uit de lijst
            for (int i = enumlijst.Count - 1; i >= 0; i--)
            {
                // tja, en dan moet je casten, want de waarde is als nummer niet te vergelijken
                if (Convert.ToInt32(enumlijst[i]) < 0)
                    enumlijst.RemoveAt(i);
            }
            return enumlijst;
        }

        /// <summary>
        /// Same as GeefEnumLijst but keeps negative members such as Onbekend.
        /// </summary>
        public static List<T> GeefCompleteEnumLijst<T>()
        {
            // omzetten naar lijst
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// Maps a Soort and SoortType pair to a GebruiksfunctieEnum by comparing lowercased text. A
        /// null Soort throws at the first ToLower. SoortType is only read after Soort has matched
        /// in a branch that tests it, so a null SoortType throws only for those Soort values.
        /// </summary>
        public static GebruiksfunctieEnum VanDigiHuisNaarGebruiksfunctie(string Soort, string SoortType)
        {
            GebruiksfunctieEnum gf = GebruiksfunctieEnum.Onbekend;

            // Each specific SoortType branch comes before the general branch for the same Soort;
            // swapping them would send the specific case to the general value. Woonwagen and
            // kinderopvang match by Contains, while the other SoortType tests need the whole text,
            // such as "met bedgebied".
            if (Soort.ToLower() == "woonfunctie" && SoortType.ToLower().Contains("woonwagen"))
            {
                gf = GebruiksfunctieEnum.WoonfunctieWoonwagen;
            }
            else if (Soort.ToLower() == "woonfunctie")
            {
                gf = GebruiksfunctieEnum.Woonfunctie;
            }
            else if (Soort.ToLower() == "bijeenkomstfunctie" && SoortType.ToLower().Contains("voor kinderopvang"))
            {
                gf = GebruiksfunctieEnum.BijeenkomstVoorKinderopvang;
            }
            else if (Soort.ToLower() == "bijeenkomstfunctie")
            {
                gf = GebruiksfunctieEnum.BijeenkomstOverig;
            }
            else if (Soort.ToLower() == "celfunctie")
            {
                gf = GebruiksfunctieEnum.Celfunctie;
            }
            else if (Soort.ToLower() == "gezondheidszorgfunctie" && SoortType.ToLower() == "met bedgebied")
            {
                gf = GebruiksfunctieEnum.GezondheidszorgMetBedgebied;
            }
            else if (Soort.ToLower() == "gezondheidszorgfunctie")
            {
                gf = GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied;
            }
            else if (Soort.ToLower() == "industriefunctie")
            {
                gf = GebruiksfunctieEnum.Industriefunctie;
            }
            else if (Soort.ToLower() == "kantoorfunctie")
            {
                gf = GebruiksfunctieEnum.Kantoorfunctie;
            }
            else if (Soort.ToLower() == "logiesfunctie" && SoortType.ToLower() == "gelegen in logiesgebouw")
            {
                gf = GebruiksfunctieEnum.LogiesfunctieLogiesgebouw;
            }
            else if (Soort.ToLower() == "logiesfunctie")
            {
                gf = GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw;
            }
            else if (Soort.ToLower() == "onderwijsfunctie")
            {
                gf = GebruiksfunctieEnum.Onderwijsfunctie;
            }
            else if (Soort.ToLower() == "overige gebruiksfunctie")
            {
                gf = GebruiksfunctieEnum.OverigeGebruiksfunctie;
            }
            else if (Soort.ToLower() == "sportfunctie" && SoortType.ToLower() == "matig verwarmd")
            {
                // The two sport subtypes are tested in turn. Any other SoortType, such as "met
                // zwembad en sauna", fails the exact comparison and falls to
                // SportfunctieAndersDanMatigVerwarmd.
                gf = GebruiksfunctieEnum.SportfunctieMatigVerwarmd;
            }
            else if (Soort.ToLower() == "sportfunctie" && SoortType.ToLower() == "met zwembad")
            {
                gf = GebruiksfunctieEnum.SportfunctieZwembad;
            }
            else if (Soort.ToLower() == "sportfunctie")
            {
                gf = GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd;
            }
            else if (Soort.ToLower() == "winkelfunctie")
            {
                gf = GebruiksfunctieEnum.Winkelfunctie;
            }
            else if (Soort.ToLower() == "gemeenschappelijke functie")
            {
                gf = GebruiksfunctieEnum.Gemeenschappelijk;
            }

            // Still Onbekend when no branch matched, including for an empty Soort.
            return gf;
        }

        /// <summary>
        /// String extension that accepts the Dutch abbreviation or the full Dutch word in any case,
        /// such as "ZW" or "Zuidwest". Anything else, including "NE" or text with surrounding
        /// spaces, gives Onbekend, and a null string throws at the ToLower call.
        /// </summary>
        public static OrientatieEnum VanStringNaarOrientatie(this string OrientatieStr)
        {
            OrientatieEnum orientatie = OrientatieEnum.Onbekend;
            OrientatieStr = OrientatieStr.ToLower();
            if (OrientatieStr == "n" || OrientatieStr == "noord")
                orientatie = OrientatieEnum.Noord;
            else if (OrientatieStr == "no" || OrientatieStr == "noordoost")
                orientatie = OrientatieEnum.NoordOost;
            else if (OrientatieStr == "o" || OrientatieStr == "oost")
                orientatie = OrientatieEnum.Oost;
            else if (OrientatieStr == "zo" || OrientatieStr == "zuidoost")
                orientatie = OrientatieEnum.ZuidOost;
            else if (OrientatieStr == "z" || OrientatieStr == "zuid")
                orientatie = OrientatieEnum.Zuid;
            else if (OrientatieStr == "zw" || OrientatieStr == "zuidwest")
                orientatie = OrientatieEnum.ZuidWest;
            else if (OrientatieStr == "w" || OrientatieStr == "west")
                orientatie = OrientatieEnum.West;
            else if (OrientatieStr == "nw" || OrientatieStr == "noordwest")
                orientatie = OrientatieEnum.NoordWest;
            return orientatie;
        }
    }
}
