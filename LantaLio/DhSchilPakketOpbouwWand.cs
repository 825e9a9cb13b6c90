/*
 * Picks the named layers of a wall shell package: the inner and outer leaf by their position in
 * the shell, and the insulation or air cavity by material, because both share the eSpouwOfIsolatie
 * position. Each lookup returns the first match in collection order, or null.
 */
using DhGeometrieBewerkingen;
using System.Linq;

namespace LantaLio
{
    public class DhSchilPakketOpbouwWand : DhSchilPakketOpbouw
    {
        #region Constructor

        public DhSchilPakketOpbouwWand(
            DhObject.DhInstantie instantie, DhSchilPakketOpbouw.UitlijningsOpties UitLijningWand)
            : base(instantie, UitLijningWand)
        { }

        #endregion Constructor

        public DhSchilLaag Binnenblad()
        {
            return this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).FirstOrDefault();
        }

        public DhSchilLaag Buitenblad()
        {
            return this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten).FirstOrDefault();
        }

        public DhSchilLaag Isolatie()
        {
            // Matches the material id against the base field mIsolatieMateriaal.
            return this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie && x.MateriaalId.Id == mIsolatieMateriaal).FirstOrDefault();
        }

        public DhSchilLaag LuchtSpouw()
        {
            return this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie && x.MateriaalId.Id == DhGeNabewerking.LuchtMateriaal).FirstOrDefault();
        }
    }
}
