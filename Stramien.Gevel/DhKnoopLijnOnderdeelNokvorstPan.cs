/*
 * Maatvast part with item name "nok-, kepervorst" that reads its working length, with Lengte as
 * the fallback, and its inner height, with 0 as the fallback, from named instance values. It
 * places its copies through the inherited Plaats.
 */
using LorsaLin;
using DhGeometrie;
using DhObject;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelNokvorstPan : DhKnoopLijnOnderdeelMaatvast
    {
        public const string OpbouwItemNaam = "nok-, kepervorst";

        public DhKnoopLijnOnderdeelNokvorstPan(DhInstantie instantie) : base(instantie)
        {
        }

        public double WerkendeLengte
        {
            get
            {
                return leesDoubleWaarde("werkende lengte", this.Lengte);
            }
        }

        public double Binnenhoogte
        {
            get
            {
                return leesDoubleWaarde("binnenhoogte", 0);
            }
        } 
    }
}
