using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    /// <summary>
    /// Dependency that refers to its target by numeric id; Pad is kept alongside it.
    /// </summary>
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

        public override int GetHashCode()
        {
            // Pad is left out, so two dependencies with the same id and type are equal whatever
            // their path.
            return Id.GetHashCode() ^ DependencyType.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Equality is decided by hash alone; an id of 0 with a type whose hash is 0 matches
            // any other pair whose hashes cancel out.
            return obj is IdDependency && GetHashCode().Equals(obj.GetHashCode());
        }

        public override string ToString()
        {
            string typeString = DependencyType == Gebouwbrok.DependencyType.Vereist
                ? "(vereist)"
                : DependencyType == Gebouwbrok.DependencyType.Cad ? "(cad)" : "";

            return Id + typeString;
        }
    }
}
