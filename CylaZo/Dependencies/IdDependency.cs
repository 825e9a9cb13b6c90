/*
 * Represents a dependency identified by an integer id and a dependency type, which may also carry
 * a path dependency. Equality and hashing use only the id and the type, and the text form is the
 * id followed by a type marker.
 */
using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    public class IdDependency : Dependency
    {
        public int Id { get; set; }
        public PadDependency Pad { get; set; }

        public IdDependency()
        {
        }

        public IdDependency(int id, PadDependency pad, Gebouwbrok.DependencyType dependencyType)
        {
            Id = id;
            Pad = pad;
            DependencyType = dependencyType;
        }

        /// <summary>
        /// The hash XORs the id's hash with the type's hash, which matches Equals, so equal
        /// instances always hash alike. Example: two instances with id 7 and the same type but
        /// different Pad values give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ DependencyType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality is decided by id and type; Pad is left out, as in GetHashCode.
            IdDependency other = obj as IdDependency;
            return other != null && Id == other.Id && DependencyType == other.DependencyType;
        }

        public override string ToString()
        {
            // Example: id 5 with type Vereist gives "5(vereist)", and id 5 with type Cad gives
            // "5(cad)". Every other type adds no suffix, so it gives just "5".
            string typeString = DependencyType == Gebouwbrok.DependencyType.Vereist
                ? "(vereist)"
                : DependencyType == Gebouwbrok.DependencyType.Cad ? "(cad)" : "";

            return Id + typeString;
        }
    }
}
