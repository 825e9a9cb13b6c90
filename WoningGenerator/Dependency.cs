using System.Collections.Generic;
using System.Linq;
using DhGebouwModel.Entities;
using DhGebouwModel.Entities.Gebouwbroken;

namespace WoningGenerator
{
    /// <summary>
    /// Dependency, baseclass for all kind of dependencies, i.e. dependency based on id or rekenmodel path
    /// </summary>
    public abstract class Dependency
    {
        /// <summary>
        /// Dependency is dependent on existence of object
        /// </summary>
        public bool IsVereistDependency { get; set; }
    }
    /// <summary>
    /// Dependency based on path in rekenmodel
    /// </summary>
    public class PadDependency : Dependency
    {
        public List<string> Pad { get; set; }
        public Gebouwbrok Doel { get; set; }

        public PadDependency()
        {

        }

        public PadDependency(List<string> pad, bool isVereistDependency)
        {
            Pad = pad;
            IsVereistDependency = isVereistDependency;
        }

        /// <summary>
        /// Copy tool
        /// </summary>
        /// <returns></returns>
        public PadDependency Copy()
        {
            // The list is copied, so changing the copy's Pad leaves this one alone. Doel stays the
            // same object.
            return new PadDependency(Pad.ToList(), IsVereistDependency) { Doel = Doel };
        }
        /// <summary>
        /// Hashcode bassed on combined hashcode of el in Pad
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Elements are combined in order, so "a.b" and "b.a" usually hash differently.
            // The IsVereistDependency flag is folded in, so a required and an optional dependency
            // on the same path usually differ.
            return Pad.Aggregate(17, (acc, s) => unchecked(acc * 31 + s.GetHashCode())) ^ IsVereistDependency.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality is decided by the flag and by comparing the elements of Pad in order.
            var other = obj as PadDependency;
            if (other != null) return IsVereistDependency == other.IsVereistDependency && Pad.SequenceEqual(other.Pad);
            return false;
        }
        public override string ToString()
        {
            // Gives, for example, "Woning.Dak (vereist)" for a required dependency with the path
            // Woning and Dak.
            return string.Join(".", Pad) + (IsVereistDependency ? " (vereist)" : "");
        }
    }
    /// <summary>
    /// Dependency, based on unique id of object
    /// </summary>
    public class IdDependency : Dependency
    {
        public System.Guid Id { get; set; }
        public PadDependency Pad { get; set; }

        public IdDependency()
        {

        }
        public IdDependency(System.Guid id, PadDependency pad, bool isVereistDependency)
        {
            Id = id;
            Pad = pad;
            IsVereistDependency = isVereistDependency;
        }
        /// <summary>
        /// Hashcode based on combined hashcode of Guid and bool
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Combines Id with the required flag. Pad is not part of the hash or equality.
            return Id.GetHashCode() ^ IsVereistDependency.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality rests on Id and the required flag, so Pad is ignored here too.
            IdDependency other = obj as IdDependency;
            return other != null && Id == other.Id && IsVereistDependency == other.IsVereistDependency;
        }
        public override string ToString()
        {
            return Id.ToString() + (IsVereistDependency ? " (vereist)" : "");
        }
    }
}
