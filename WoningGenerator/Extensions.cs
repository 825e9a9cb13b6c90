/*
 * Sequence helpers used across the generator, plus extensions that pick an identifier part out of
 * the Code string of model definitions and placements.
 */
using DhGebouwModel;
using DhGeometrie;

using System;
using System.Collections.Generic;
using System.Linq;

namespace WoningGenerator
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
        /// Lazily yields every element but the last, staying one step behind the enumerator; for
        /// [a, b, c] it yields a, b.
        /// </summary>
        public static IEnumerable<T> Init<T>(this IEnumerable<T> list)
        {
            IEnumerator<T> enumerator = list.GetEnumerator();
            enumerator.MoveNext();
            T prev = enumerator.Current;

            while (enumerator.MoveNext())
            {
                yield return prev;
                prev = enumerator.Current;
            }
        }

        /// <summary>
        /// Yields the prefixes from empty to full, but each step hands out the same List instance,
        /// grown by one element after each yield: for [a, b] it holds [], then [a], then [a, b] at
        /// the moment each is yielded.
        /// </summary>
        public static IEnumerable<List<T>> Inits<T>(this IEnumerable<T> list)
        {
            List<T> curInit = new List<T>();
            foreach(T elem in list)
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
        /// Yields obj, func(obj), func(func(obj)) and so on, testing predicate before each element;
        /// it ends only when predicate returns false.
        /// </summary>
        public static IEnumerable<T> IterateWhile<T>(this T obj, Func<T, T> func, Func<T, bool> predicate)
        {
            T current = obj;
            while(predicate(current))
            {
                yield return current;
                current = func(current);
            }
        }

        #region WUID

            /// <summary>
            /// The first '|'-separated part that is longer than 30 characters and does not end in
            /// '}', or null.
            /// </summary>
            private static string WuidPart(string code)
            {
                return code.Split('|').FirstOrDefault(part => part.Length > 30 && !part.EndsWith("}"));
            }

            private static bool IsWuid(string code)
            {
                return !string.IsNullOrEmpty(WuidPart(code));
            }

            private static string GeefWUID(string code)
            {
                string recast = WuidPart(code);
                if (recast == null)
                {
                    return null;
                }

                // When the first part is shorter than 30 characters, the found part is returned
                // whole; otherwise its first two characters are cut off.
                if (code.Split('|')[0].Length < 30)
                {
                    return recast;
                }

                return recast.Substring(2);
            }

            public static bool IsWuidDefinitie(this IDhGeModelDefinitie definitie)
            {
                return IsWuid(definitie.Code);
            }

            public static bool IsWuidPlaatsing(this DhGeModelPlaatsing plaatsing)
            {
                return IsWuid(plaatsing.Code);
            }

            public static string GeefWUID(this DhGeModelPlaatsing plaatsing)
            {
                return GeefWUID(plaatsing.Code);
            }

            public static string GeefWUID(this IDhGeModelDefinitie definitie)
            {
                return GeefWUID(definitie.Code);
            }

        #endregion WUID
    }
}
