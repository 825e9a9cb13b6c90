using System.Collections.Generic;
using System.Linq;
using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    /// <summary>
    /// Base for dependencies that differ by how they refer to a target.
    /// </summary>
    public abstract class Dependency
    {
        public Gebouwbrok.DependencyType DependencyType { get; set; }
    }

    /// <summary>
    /// Dependency that refers to its target by a path of names.
    /// </summary>
    public class PadDependency : Dependency
    {
        public List<string> Pad { get; set; }
        public Gebouwbrok Doel { get; set; }

        public PadDependency()
        {
        }

        public PadDependency(List<string> pad, Gebouwbrok.DependencyType dependencyType)
        {
            Pad = pad;
            DependencyType = dependencyType;
        }

        /// <summary>
        /// Copies the path list, while Doel stays the same reference.
        /// </summary>
        public PadDependency Copy()
        {
            return new PadDependency(Pad.ToList(), DependencyType){Doel = Doel};
        }

        public override int GetHashCode()
        {
            // The path parts are combined in order, so "a.b" and "b.a" usually hash differently.
            // Throws if Pad is null.
            return Pad.Aggregate(17, (acc, s) => unchecked(acc * 31 + s.GetHashCode())) ^ DependencyType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality is decided by the type and by comparing the path parts in order.
            var other = obj as PadDependency;
            return other != null && DependencyType == other.DependencyType && Pad.SequenceEqual(other.Pad);
        }

        public override string ToString()
        {
            string typeString = DependencyType == Gebouwbrok.DependencyType.Vereist
                ? "(vereist)"
                : DependencyType == Gebouwbrok.DependencyType.Cad ? "(cad)" : "";

            // Output looks like "a.b(vereist)"; any other type gets no suffix.
            return string.Join(".", Pad) + typeString;
        }
    }
}
