using DhObject;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een deel van een buitengevel of woningscheidende wand.
    /// </summary>
    public class DhBuitenGevelDeel : DhConstructieDeel
    {
        public DhBuitenGevelDeel(DhInstantie instantie) : base(instantie) { }
    }
}
