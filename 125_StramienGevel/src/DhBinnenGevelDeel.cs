using DhObject;

namespace Stramien.Gevel
{
    /// <summary>
    /// Een deel van een binnenwand.
    /// </summary>
    public class DhBinnenGevelDeel : DhConstructieDeel
    {
        public DhBinnenGevelDeel(DhInstantie instantie) : base(instantie) { }
    }
}
