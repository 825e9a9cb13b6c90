/*
 * Wraps a DhGroepsKenmerk as a deelobject and caches it in GroepskenmerkDictionary, keyed by the
 * Dh object. MaakOfZoekGroepsKenmerk returns the cached wrapper or creates one.
 */
using DhObject;

namespace JalviRix.BouwModel
{
    public class GroepsKenmerk : DeelObject
    {
        public DhGroepsKenmerk DhGroepsKenmerk
        {
            get
            {
                return DhDbObject as DhGroepsKenmerk;
            }
            private set
            {
                DhDbObject = value;
            }
        }
        private static GroepsKenmerk MaakIntern(DhGroepsKenmerk dhGroepsKenmerk)
        {
            GroepsKenmerk groepskenmerk = new GroepsKenmerk();

            groepskenmerk.DhGroepsKenmerk = dhGroepsKenmerk;
            // Every MaakIntern call overwrites the cache entry, so the item container variant also
            // replaces the wrapper that later searches return.
            BouwModel.HuidigModel.GroepskenmerkDictionary[dhGroepsKenmerk] = groepskenmerk;
            return groepskenmerk;
        }
        public static GroepsKenmerk MaakOfZoekGroepsKenmerk(DhGroepsKenmerk dhKenmerk)
        {
            GroepsKenmerk kenmerk = null;

            if (!BouwModel.HuidigModel.GroepskenmerkDictionary.TryGetValue(dhKenmerk, out kenmerk))
            {
                kenmerk = MaakIntern(dhKenmerk);
            }
            return kenmerk;
        }

        public static GroepsKenmerk MaakGroepsKenmerkVoorItemContainer(DhGroepsKenmerk dhKenmerk)
        {
            return MaakIntern(dhKenmerk);
        }
    }
}
