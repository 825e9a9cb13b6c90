/*
 * Gives a floor shell package a lookup for its insulation layer, taking the first entry from the
 * base class's GeefAlleIsolatie, or null when that yields nothing.
 */
using DhObject;
using System.Linq;

namespace LantaLio
{
    public class DhSchilPakketOpbouwVloer : DhSchilPakketOpbouw
    {
        #region Constructor

        public DhSchilPakketOpbouwVloer(
            DhObject.DhInstantie instantie, DhSchilPakketOpbouw.UitlijningsOpties UitLijningWand)
            : base(instantie, UitLijningWand)
        { }

        #endregion Constructor

        public DhSchilLaag OnderVloer()
        {
            return null;
        }

       

        public DhSchilLaag Constructie()
        {
            return null;
        }

        public DhSchilLaag Isolatie()
        {
            return GeefAlleIsolatie().FirstOrDefault();
        }
    }
}
