/*
 * Helpers for geometry models: chainable adds to object collections, typed casts, min/max with a
 * default, and tests on pipe-separated placement codes. IsWuid builds on WuidPart,
 * GrondstofCadCodePart builds on IsSchilCode, and IsWuidPlaatsing combines the code test with a
 * scan of the model definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using DhGeometrie;


namespace DhGeometrieBewerkingen
{
    public static class DhGeExtensies
    {
        /// <summary>
        /// Returns the same collection, so it can be chained after a constructor call.
        /// </summary>
        public static U FromList<T, U>(this U collectie, IEnumerable<T> lijst) where T : DhGeObject
                                                            where U : DhGeObjecten<T>
        {
            collectie.AddRange(lijst);

            return collectie;
        }

        public static U FromElement<T, U>(this U collectie, T element) where T : DhGeObject
                                                            where U : DhGeObjecten<T>
        {
            collectie.Add(element);

            return collectie;
        }

        //casting extension for the sake of readability and conciseness
        public static T As<T>(this object obj)
        {
            return (T)obj;
        }

        public static T ZoekModelDefinitie<T>(this DhGeModelPlaatsing plaatsing) where T : IDhGeModelDefinitie
        {
            return (T)plaatsing.ZoekModelDefinitie();
        }

        public static bool IsWuidPlaatsing(this DhGeModelPlaatsing plaatsing)
        {
            // A Wuid part in the placement's own code decides at once; otherwise the placements
            // inside its model definition are checked.
            if(IsWuid(plaatsing.Code))
                return IsWuid(plaatsing.Code);

            var mdef = plaatsing.ZoekModelDefinitie();

            if(mdef==null)
                return false;

            return mdef.Elementen.OfType<DhGeModelPlaatsing>().Any(p => IsErikKozijn(p.Code));


        }

        public static bool IsWuid(string code)
        {
            return !string.IsNullOrEmpty(WuidPart(code));

        }

        public static string WuidPart(string code)
        {
            // Only the first segment longer than 30 characters that fits the pattern counts; with
            // none, the result is null and IsWuid is false.
            var WuidPart = code.Split('|').FirstOrDefault(part => part.Length > 30 && Regex.IsMatch(part, @"^(..)?Ag[A-Za-z0-9\-_\)]+$"));

            // The pattern allows two leading characters before "Ag"; they are dropped, so "XYAg…"
            // yields "Ag…".
            if(WuidPart != null && !WuidPart.StartsWith("Ag")) /* 2 karakters WiQube */
                WuidPart = WuidPart.Substring(2);

            return WuidPart;
        }

        public static bool IsSchilCode(string Code)
        {
            // The last character must be '6', '7', '!' or '|'.
            if(Code.Length == 8)
            {
                var begin = Code[0];

                if( (begin >= '0' && begin <= '9') || begin == '-' || begin == '+' || begin == '=' || begin == ':' || begin == '"' || begin == ',')
                {
                    var einde = Code[7];

                    if((einde >= '6' && einde <= '7') || einde == '!' || einde == '|')
                        return true;
                }

                return false;
            }
            else
                return false;
        }

        public static string GrondstofCadCodePart(string code)
        {
            var GrondstofCadCodePart = "";
            var FirstPart = code.Split('|').First();

            // Example: "1AB4567!|rest" has the first segment "1AB4567!", which passes IsSchilCode
            // and gives "AB"; any other first segment gives "".
            if(IsSchilCode(FirstPart) && FirstPart != null)
                GrondstofCadCodePart = FirstPart.Substring(1, 2);

            return GrondstofCadCodePart;
        }

        public static bool IsErikKozijn(string code)
        {
             return !String.IsNullOrEmpty(code) && code.StartsWith(">");
        }

        public static T Minimum<T>(this IEnumerable<T> list, T defaultValue)
        {
            // An empty sequence returns defaultValue without reaching Min; a non-empty one is
            // enumerated twice.
            return !list.Any() ? defaultValue : list.Min();
        }

        public static T Maximum<T>(this IEnumerable<T> list, T defaultValue)
        {
            return !list.Any() ? defaultValue : list.Max();
        }


    }
}
