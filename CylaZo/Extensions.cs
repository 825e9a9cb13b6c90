/*
 * String and enumerable helpers used across CylaZo: list utilities, a Sprache combinator for
 * delimited lists, mappers for block parameters and instance GUIDs, and the lookups that find a
 * WUID string for model placements and definitions. The WUID lookups recurse: a placement or
 * definition without a WUID in its own code is followed through its definition, a container
 * definition keyed by ">Z" plus its marker, or a placement whose code starts with ">", until a
 * code holding a WUID part or a ">~" definition with a "WUID" info entry is reached.
 */
using DhObject;
using DhGeometrie;
using System;
using System.Linq;
using System.Collections.Generic;
using Sprache;
using DhGebouwModel;
using LorsaLin;

namespace CylaZo
{
    public static class Extensions
    {
        public static IEnumerable<T> Prepend<T>(this IEnumerable<T> list, T elem)
        {
            return new T[] { elem }.Concat(list);
        }

        public static IEnumerable<T> Append<T>(this IEnumerable<T> list, T elem)
        {
            return list.Concat(new T[] { elem });
        }

        /// <summary>
        /// Yields every element except the last, for example [1, 2, 3] gives 1, 2; each value is
        /// yielded only once the next one is known.
        /// </summary>
        public static IEnumerable<T> Init<T>(this IEnumerable<T> list)
        {
            using (var curr = list.GetEnumerator())
            {
                curr.MoveNext();
                var val = curr.Current;
                while (curr.MoveNext())
                {
                    yield return val;
                    val = curr.Current;
                }
            }
        }

        /// <summary>
        /// Yields the prefixes from shortest to longest, but each one is the same List instance
        /// that grows afterwards, so callers must use or copy a prefix before advancing: for [a,
        /// b], collecting all three results gives three references to one list holding [a, b].
        /// </summary>
        public static IEnumerable<List<T>> Inits<T>(this IEnumerable<T> list)
        {
            var curInit = new List<T>();
            foreach (var elem in list)
            {
                yield return curInit;
                curInit.Add(elem);
            }
            yield return curInit;
        }

        public static IEnumerable<T> Tail<T>(this IEnumerable<T> list)
        {
            return list.Skip(1);
        }

        /// <summary>
        /// Lazy: yields obj, func(obj), and so on, stopping at the first value that fails
        /// predicate; if obj itself fails, nothing is yielded.
        /// </summary>
        public static IEnumerable<T> IterateWhile<T>(this T obj, Func<T,T> func, Func<T ,bool> predicate)
        {
            var current = obj;
            while (predicate(current))
            {
                yield return current;
                current = func(current);
            }
        }

        /// <summary>
        /// Item1 gets the elements matching predicate and Item2 the rest, each keeping input order.
        /// </summary>
        public static Tuple<List<T>, List<T>> Partition<T>(
            this IEnumerable<T> list,
            Func<T, bool> predicate)
        {
            var partition = new Tuple<List<T>, List<T>>(new List<T>(), new List<T>());
            foreach (var elem in list)
            {
                if (predicate(elem))
                {
                    partition.Item1.Add(elem);
                }
                else
                {
                    partition.Item2.Add(elem);
                }
            }

            return partition;
        }

        /// <summary>
        /// Splits on '|' and ' ' and takes the first part longer than 30 characters that contains
        /// "Ag" and does not end in '}' or ']'; returns null when no part qualifies.
        /// </summary>
        public static string WuidPart(this string code)
        {
            var wuidPart = code.Split('|', ' ')
                .FirstOrDefault(part =>
                    part.Length > 30
                    && part.Contains("Ag")
                    && !part.EndsWith("}")
                    && !part.EndsWith("]")
                    && !part.Contains(" "));

            // A match with "Ag" further in loses its first two characters.
            if (wuidPart != null && !wuidPart.StartsWith("Ag"))
                wuidPart = wuidPart.Substring(2);

            return wuidPart;
        }

        public static bool IsWuid(this string code)
        {
            return !string.IsNullOrEmpty(WuidPart(code));
        }

        private static string GeefWUID(string code)
        {
            var wuid = Extensions.WuidPart(code);
            return wuid;
        }

        public static bool IsWuidDefinitie(this IDhGeModelDefinitie definitie)
        {
            return IsWuid(definitie.Code)
                || IsErikKozijn(definitie.Code);
        }

        /// <summary>
        /// Codes starting with "&gt;~" also pass this test, so callers that must tell the two apart
        /// check IsErikKozijnTildeComponent first.
        /// </summary>
        public static bool IsErikKozijn(this string code)
        {
            return !string.IsNullOrEmpty(code)
                && code.StartsWith(">");
        }

        public static bool IsErikKozijnTildeComponent(string code)
        {
            return !string.IsNullOrEmpty(code)
                && code.StartsWith(">~");
        }

        public static bool IsPureWuidPlaatsing(this DhGeModelPlaatsing plaatsing)
        {
            return IsWuid(plaatsing.Code);
        }

        /// <summary>
        /// True when the code itself holds a WUID part, or when the placement's definition contains
        /// a placement whose code starts with "&gt;".
        /// </summary>
        public static bool IsWuidPlaatsing(this DhGeModelPlaatsing plaatsing)
        {
            if (IsWuid(plaatsing.Code))
                return IsWuid(plaatsing.Code);
            var definitie = plaatsing.ZoekModelDefinitie();
            if (definitie == null) return false;
            return definitie.Elementen.OfType<DhGeModelPlaatsing>().Any(p => IsErikKozijn(p.Code));
        }


        public static string GeefWUID(this DhGeModelPlaatsing plaatsing)
        {
            if (IsWuid(plaatsing.Code))
                return Extensions.GeefWUID(plaatsing.Code);

            // A marker "K1" looks up the container definition ">ZK1"; that definition takes
            // precedence over the placement's own definition.
            var markering = plaatsing.TekstWaardes?["Markering"];
            var erikDef = plaatsing.NaarContainer().ModelDefinities[">Z" + markering];

            if (erikDef != null)
            {
                return erikDef.GeefWUID();
            }
            var definitie = plaatsing.ZoekModelDefinitie();
            if (definitie == null) return null;
            return definitie.GeefWUID();
        }

        public static string GeefWUID(this IDhGeModelDefinitie definitie)
        {
            if (IsWuid(definitie.Code))
                return Extensions.GeefWUID(definitie.Code);

            // Checked before IsErikKozijn, since ">~" codes would also match that branch.
            if (IsErikKozijnTildeComponent(definitie.Code))
            {
                return (definitie as DhGeElementen).GeefInfo("WUID");
            }

            if (IsErikKozijn(definitie.Code))
            {
                // The ">~" placement's code is used as a key among the sibling definitions, and
                // the definition found there is resolved by the branch above.
                var plaatsing = definitie.Elementen.OfType<DhGeModelPlaatsing>().FirstOrDefault(p => IsErikKozijnTildeComponent(p.Code));
                if (plaatsing == null) return null;
                return (definitie.Parent as DhGeModelDefinities)[plaatsing.Code].GeefWUID();
            }
            else
            {
                // Plain definitions delegate to their first ">" placement, so the chain is plain
                // definition, then ">" definition, then ">~" definition.
                var plaatsing = definitie.Elementen.OfType<DhGeModelPlaatsing>().FirstOrDefault(p => IsErikKozijn(p.Code));

                if (plaatsing == null) return null;
                return plaatsing.ZoekModelDefinitie()?.GeefWUID();
            }
        }


        // Combinator to parse a list of elements with a separator
        public static Parser<IEnumerable<T>> DelimitedBy<T, U>(this Parser<T> parser, Parser<U> delimiter)
        {
            if (parser == null)
                throw new ArgumentNullException("parser");
            if (delimiter == null)
                throw new ArgumentNullException("delimiter");

            // Head is zero or one item, so empty input yields an empty sequence; tail collects
            // every following delimiter-plus-item pair.
            return from head in parser.Once().Or(Parse.Return(new T[0]))
                   from tail in Parse.Many(from separator in delimiter
                                           from item in parser
                                           select item)
                   select head.Concat(tail);
        }

        #region WoningGenerator
        public static string GeefMapping(this IEnumerable<BlokDefinitie.ParameterMapping> parameterMappings, string parameterNaam)
        {
            // Falls back to the parameter name itself when no mapping matches or the matching
            // mapping's Gebouwdeel is null.
            return parameterMappings.FirstOrDefault(map => map.Parameter == parameterNaam)?.Gebouwdeel ?? parameterNaam;
        }

        public static IEnumerable<DhInstantie> Instances(this DhBasisGuidLijst guids, DhInstantiesModel instanceModel)
        {
            // Each entry is cast to Guid and resolved through the given model, lazily.
            return guids.Cast<Guid>().Select(instanceModel.GeefInstantie);
        }
        #endregion
    }
}
