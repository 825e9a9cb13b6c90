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
            // XOR over the path parts ignores their order and cancels parts that appear twice, so
            // "a.b" and "b.a" hash the same. Throws if Pad is null.
            return Pad.Aggregate(0, (acc, s) => acc ^ s.GetHashCode()) ^ DependencyType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality is decided by hash alone, which means colliding hashes count as equal.
            return obj is PadDependency && GetHashCode().Equals(obj.GetHashCode());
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
