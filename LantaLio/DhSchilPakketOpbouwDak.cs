/*
 * Reads a roof shell package's layers by where they sit: the first outer layer is the finish,
 * negative-Positie layers are the construction, and positive-Positie layers minus the first are
 * the roof plate, all in the base collection's order.
 */
using GalreLin;
using System.Collections.Generic;
using System.Linq;

namespace LantaLio
{
    public class DhSchilPakketOpbouwDak : DhSchilPakketOpbouw
    {
        #region Constructor

        public DhSchilPakketOpbouwDak(
            DhObject.DhInstantie instantie, DhSchilPakketOpbouw.UitlijningsOpties UitLijningWand)
            : base(instantie, UitLijningWand)
        { }

        #endregion Constructor

        public DhSchilLaag DakAfwerking()
        {
            return this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten).FirstOrDefault();
        }

        public List<DhSchilLaag> Constructie()
        {
            return this.Where(x => x.Positie < 0).ToList();
        }

        public List<DhSchilLaag> DakPlaat()
        {
            // Positie values 1, 2, 3 give 2 and 3, and a layer at Positie 0 lands in neither list.
            return this.Where(x => x.Positie > 0).Skip(1).ToList();
        }

        protected override void DoeExtraCheckOpDitItem(DhObject.DhItem item)
        {
            if (item.ObjectId == StructureItem.BuildingPartInsulation)
            {
            }
        }
    }
}
