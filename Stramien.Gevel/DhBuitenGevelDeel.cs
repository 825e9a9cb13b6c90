using DhGebouwModel.Grid;
using DhObject;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een deel van een buitengevel of woningscheidende wand.
    /// </summary>
    public class DhBuitenGevelDeel : DhConstructieDeel
    {
        /// <summary>Its surface is the world surface of its instance, as the NEN 2580 areas read it.</summary>
        public DhBuitenGevelDeel(DhInstantie instantie) : base(instantie)
        {
            if (instantie.GetGridParent() != null) Oppervlak = instantie.GetWorldSurface();
        }
    }
}
