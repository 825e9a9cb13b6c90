/*
 * Defines a plate-type knot-line part that only adds a constant item name and passes its instance
 * to the plate base.
 */
using DhObject;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelBinnenBoeiboord:DhKnoopLijnOnderdeelPlaat
    {
        public const string OpbouwItemNaam = "binnenboeiboord";

        public DhKnoopLijnOnderdeelBinnenBoeiboord(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}
