/*
 * Part exposing its chamfer depth and front height from named instance values, both with 0 as the
 * fallback; unlike in the goot part, HoogteVoorzijde does not fall back to Hoogte.
 */
using DhGeometrie;
using DhObject;
using FenteNia;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelMuurplaat : DhKnoopLijnOnderdeel
    {
        public const string OpbouwItemNaam = "muurplaat";

        public DhKnoopLijnOnderdeelMuurplaat(DhInstantie instantie)
            : base(instantie)
        {            
        }

        public double DiepteAfschuining
        {
            get
            {
                return leesDoubleWaarde("diepte afschuining", 0);
            }
        }
        public double HoogteVoorzijde
        {
            get
            {
                return leesDoubleWaarde("hoogte voorzijde", 0);
            }
        }
    }
}
