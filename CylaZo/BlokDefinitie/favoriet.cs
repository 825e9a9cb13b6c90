/*
 * Defines Favoriet, a path of strings that compares, hashes and orders by its contents, and
 * FunctieStatus, a name wrapper with a few predefined name strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    public class Favoriet : IComparable
    {
        public ObservableCollection<string> Pad { get; set; }

        /// <summary>
        /// Maakt een kopie van het pad
        /// </summary>
        public Favoriet Copy()
        {
            // The constructor copies the items into a new collection, so the copy's path can
            // change without affecting this one.
            return new Favoriet(this.Pad);
        }

        public Favoriet()
        {
        }

        public Favoriet(IEnumerable<string> pad)
        {
            Pad = new ObservableCollection<string>(pad);
        }

        public override bool Equals(object obj)
        {
            return (obj is Favoriet
                    &&
                    (obj as Favoriet).Pad.SequenceEqual(Pad));
        }

        public override int GetHashCode()
        {
            // XOR of the item hashes ignores item order, but equal paths still get equal hashes,
            // as Equals requires.
            return Pad.Aggregate(0, (hash, s) => hash ^ s.GetHashCode());
        }

        public int CompareTo(object obj)
        {
            if (!(obj is Favoriet))
            {
                return -1;
            }

            // Orders by the path items joined without a separator; any object that is not a
            // Favoriet gets -1, so this instance sorts before it.
            return string.Join("", Pad).CompareTo(string.Join("", (obj as Favoriet).Pad));
        }
    }

    public class FunctieStatus
    {
        public static string Geen = "Geen";
        public static string Geometrie = "Geometrie";
        public static string Gebouwmodel = "Gebouwmodel";
        public static string Energiepakket = "Energiepakket";
        public string Naam { get; set; }

        public FunctieStatus()
        {
        }

        public FunctieStatus(string naam)
        {
            Naam = naam;
        }

        public override int GetHashCode()
        {
            return Naam.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is FunctieStatus && GetHashCode() == obj.GetHashCode());
        }
    }
}
