/*
 * A favourite identified by a path of names, with value equality on that path and ordering by its
 * segments joined into one string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace WoningGenerator
{
    public class Favoriet: IComparable
    {
        public ObservableCollection<string> Pad { get; set; }

        public Favoriet Copy()
        {
            return new Favoriet(Pad);
        }

        /// <summary>
        /// Leaves Pad null; equality, hashing and comparing need it set.
        /// </summary>
        public Favoriet() {}

        public Favoriet(System.Collections.Generic.IEnumerable<string> pad)
        {
            Pad = new ObservableCollection<string>(pad);
        }

        public override bool Equals(object obj)
        {
            return (obj is Favoriet) && (obj as Favoriet).Pad.SequenceEqual(Pad);
        }

        public override int GetHashCode()
        {
            // XOR of the segment hashes ignores order, so equal paths always share a hash.
            return Pad.Aggregate(0, (hash, s) => hash ^ s.GetHashCode());
        }

        public int CompareTo(object obj)
        {
            if(!(obj is Favoriet))
            {
                return -1;
            }
            return string.Join("", Pad).CompareTo(string.Join("", (obj as Favoriet).Pad));
        }
    }
}
