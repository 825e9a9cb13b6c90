/*
 * Sprache parser combinators turn Invalshoek definition text into an InvalshoekDefinitie. A header
 * holds a name, "@ " and comma-separated scales; then comes one layer per line with visibility,
 * number, nine sublayer flags, scale overrides and optional colours. A legacy section parses older
 * headers and rule lines that pick a layer by number or letter code, optionally with a sublayer
 * after a dot and a negating "behalve " prefix. DhGeometrieLaagNaam maps a layer number back to a
 * display name through the same letter table.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Drawing;
using DhGeometrie;
using CYMELIA.Gebouwmodel;
using Sprache;

namespace CylaZo.BlokDefinitie 
{
    class InvalshoekParser
    {
        #region Grammar

        /// <summary>
        /// Only 'x' (true) or a single space (false) match; any other character makes the parser
        /// fail.
        /// </summary>
        public static Parser<bool> Zichtbaar =
            Parse.Char('x').Select(a => true)
            .Or(Parse.Char(' ').Select(a => false).Named("Zichtbaarheidsindicator"));

        /// <summary>
        /// Digits are parsed with int.Parse, so a digit run too long for an int throws instead of
        /// failing the parse.
        /// </summary>
        public static Parser<int> Nummer =
            Parse.Digit.AtLeastOnce().Text().Select(int.Parse).Named("Nummer");

        /// <summary>
        /// The whole text including "1:" goes to GeefSchaalIndex, so "1:100" is handed over as
        /// "1:100" and the parser yields the index it returns.
        /// </summary>
        public static Parser<int> Schaal =
            Parse.String("1:").Concat(Parse.Digit.AtLeastOnce()).Text().Select(DhGeSchaalSet.GeefSchaalIndex).Named("Schaal");

        /// <summary>
        /// Reads up to the first '@' without consuming it and trims the result; an empty name still
        /// succeeds.
        /// </summary>
        public static Parser<string> Naam =
            from text in Parse.CharExcept('@').Many().Text()
            select text.Trim();

        /// <summary>
        /// Accepts both CRLF and bare LF line endings.
        /// </summary>
        public static Parser<string> NewLine =
            Parse.String("\r\n").Or(Parse.String("\n")).Text().Named("Newline");


        /// <summary>
        /// "1:100 =&gt; 1:50" yields a pair of scale indexes, source first; the spaces around
        /// "=&gt;" are required.
        /// </summary>
        public static Parser<KeyValuePair<int, int>> SchaalOverride =
            (from schaal1 in Schaal 
             from ignore in Parse.String(" => ") 
             from schaal2 in Schaal
             select new KeyValuePair<int, int>(schaal1, schaal2))
             .Named("Schaaloverride");

        /// <summary>
        /// Kleur is declared further down but is only read inside the query's lambdas at parse
        /// time, so the field order still works; moving it out of a lambda would read a null field.
        /// Example line: "x 12 xx x  x x x 1:100 =&gt; 1:50 lijn=#FF0000". The overrides come
        /// before the optional space and colours, and any colour name not given is passed on as
        /// null.
        /// </summary>
        public static Parser<InvalshoekLaag> Laag =
            (from zichtbaar in Zichtbaar
             from ignore1 in Parse.WhiteSpace.AtLeastOnce()
             from nummer in Nummer
             from ignore2 in Parse.Char(' ')
             from sublagen in Zichtbaar.Repeat(9)
             from ignore3 in Parse.Char(' ')
             from overrides in SchaalOverride.DelimitedBy(Parse.String(", ")).Select(pairs => new ObservableDictionary<int,int>(pairs.Select(pair => new ObservableKeyValuePair<int,int>(pair.Key, pair.Value))))
             from ignore4 in Parse.Or(Parse.Char(' '), Parse.Return(' '))
             from kleuren in Kleur.DelimitedBy(Parse.String(", ")).Select(pairs => pairs.ToDictionary(kv => kv.Key, kv => kv.Value))
             select new InvalshoekLaag(nummer, zichtbaar, sublagen, kleuren.ContainsKey("lijn") ? kleuren["lijn"] : null, 
                                               kleuren.ContainsKey("vlak") ? kleuren["vlak"] : null, kleuren.ContainsKey("tekst") ? kleuren["tekst"] : null, overrides)).Named("Laag");

        /// <summary>
        /// "vlak=#00FF00" gives ("vlak", that colour); exactly six letters or digits are taken and
        /// converted by ColorTranslator.FromHtml.
        /// </summary>
        public static Parser<KeyValuePair<string, Color?>> Kleur =
            (from naam in Parse.Text(Parse.String("lijn").Or(Parse.String("vlak")).Or(Parse.String("tekst")))
             from ignore in Parse.String("=#")
             from htmlColor in Parse.LetterOrDigit.Repeat(6).Text()
             select new KeyValuePair<string, Color?>(naam, ColorTranslator.FromHtml("#" + htmlColor))).Named("Kleur");

        /// <summary>
        /// Scales are turned into a flag per index from 0 to MaxAantal-1: if the header lists
        /// scales with indexes 2 and 5, only positions 2 and 5 are true.
        /// </summary>
        public static Parser<InvalshoekDefinitie> Invalshoek =
            (from naam in Naam 
             from ignore in Parse.String("@ ")
             from schalen in Schaal.DelimitedBy(Parse.String(", "))
             from ignore2 in NewLine
             from lagen in Laag.DelimitedBy(NewLine)
             select new InvalshoekDefinitie(naam, Enumerable.Range(0, DhGeSchaalSet.MaxAantal).Select(schalen.Contains), lagen)).Named("Invalshoek");
        #endregion

        #region Legacy Parser
        /// <summary>
        /// Until consumes the " (" terminator, so "Plan (1:100" yields ("Plan", index of 1:100);
        /// any closing ')' is left unread.
        /// </summary>
        public static Parser<Tuple<string, int>> LegacyHeader = from naam in Parse.AnyChar.Until(Parse.String(" (")).Text()
                                                                from schaal in Schaal
                                                                select Tuple.Create(naam, schaal);

        /// <summary>
        /// A code such as "K1" is tried before the plain number, so letter-led codes never fall
        /// through to Nummer; a code that is not a key of mLetterLagen does not match here.
        /// </summary>
        public static Parser<Tuple<int?, int?>> DhGeometrieLaag =
            (from laag in
                 Parse.Upper.AtLeastOnce().Concat(Parse.Digit.Many()).Text().Where(naam => mLetterLagen.ContainsKey(naam)).Select(naam => (int?)int.Parse(mLetterLagen[naam])).
                 Or(Nummer.Select(nummer => (int?)nummer))
                 .Or(Parse.Return((int?)null))
             from sublaag in Parse.Char('.').Then(_ => DhGeometrieSubLaag).
                                Or(Parse.Return((int?)null))
             select Tuple.Create(laag, sublaag)).Named("DhGeometrieLaag");


        /// <summary>
        /// Maps letter codes to layer numbers stored as strings; EB and EC both map to "98".
        /// </summary>
        private static Dictionary<string, string> mLetterLagen = new Dictionary<string, string> () { {"EA", "2"}, {"ZA", "3"}, {"ZC", "4"}, {"ZB", "5"},
                                                                                              {"AA", "15"}, {"AB", "25"}, {"YJ", "35"}, {"YI", "36"}, 
                                                                                              {"YC", "46"}, {"YE", "68"}, {"EB", "98"}, {"EC", "98"}, 
                                                                                              {"YF", "102"}, {"YG", "103"}, {"YA", "106"}, {"YB", "107"}, {"YD", "108"}, 
                                                                                              {"K1", "109"}, {"BA", "110"}, {"BB", "111"}, {"BC", "112"}, {"BD", "113"}, 
                                                                                              {"YH", "114"}, {"YK", "115"}, {"K2", "117"}, {"BZ", "118"}, {"K3"  , "119"},
                                                                                              {"CA", "120"}, {"DA", "121"}, {"DB", "122"}, {"DC", "123"}, {"DD", "124"},
                                                                                              {"DE", "125"}, {"DG", "126"}, {"DH", "127"}
                                                                                             };
        
        /// <summary>
        /// Examples: 109 gives "NLSfb K1", 7 gives "NLSfb 07", 42 gives "NLSfb 42". For 98 the
        /// result depends on whether EB or EC is enumerated first.
        /// </summary>
        public static string DhGeometrieLaagNaam(int nummer)
        {
            // When no value matches, FirstOrDefault returns a default pair whose key is null,
            // which the next check catches.
            KeyValuePair<string, string> letterLaag = mLetterLagen.FirstOrDefault(kv => kv.Value == nummer.ToString());
            if (!string.IsNullOrEmpty(letterLaag.Key))
                return "NLSfb " + letterLaag.Key;

            if (nummer < 10)
                return string.Format("NLSfb 0{0}", nummer);

            return string.Format("NLSfb {0}", nummer);
        }

        /// <summary>
        /// A number is taken as is and a known word maps through mSubLagen; an unknown word is
        /// consumed but yields null, and no input yields null without consuming anything.
        /// </summary>
        public static Parser<int?> DhGeometrieSubLaag =
            (from laag in Nummer.Select(s => (int?)s).
                Or(Parse.Letter.AtLeastOnce().Text().Select(s => mSubLagen.ContainsKey(s) ? (int?)mSubLagen[s] : null))
                .Or(Parse.Return((int?)null))
             select (int?)laag).Named("DhGeometrieLaag");

        private static Dictionary<string, int> mSubLagen = new Dictionary<string, int>() { { "Standaard", 1 }, {"StandaardSpecifiek", 2},
                                                                                    { "Tekst", 3 }, { "TekstSpecifiek", 4},
                                                                                    { "Maat", 5 }, {"MaatSpecifiek", 6},
                                                                                    { "Symbool", 7 }, {"SymboolSpecifiek", 8}
                                                                                  };

        /// <summary>
        /// "behalve K1.Tekst" yields (true, 109, 3); "12" yields (false, 12, null).
        /// </summary>
        public static Parser<Tuple<bool, int?, int?>> LegacyRegel =
            (from inverteer in (from _ in Parse.String("behalve ") select true).Or(Parse.Return(false))
             from laag in DhGeometrieLaag
             select Tuple.Create(inverteer, laag.Item1, laag.Item2)).Named("LegacyLaag");

        #endregion
    }
}
