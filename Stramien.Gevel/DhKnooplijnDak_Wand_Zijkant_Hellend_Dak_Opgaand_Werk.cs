/*
 * Abstract knot-line base that, once the base analysis succeeds, looks through the opbouw items
 * for one named "OpenStrootVoeg" and wraps it as an open head-joint part; a later match replaces
 * an earlier one.
 */
using Stramien.Geometrie;
using Stramien.Geometrie;
using DhObject;

namespace Stramien.Gevel
{
    public abstract class DhKnooplijnDak_Wand_Zijkant_Hellend_Dak_Opgaand_Werk : DhKnooplijnDak_Wand_Dakrand
    {
        private DhKnoopLijnOnderdeelOpenStootVoeg mOpenStootVoeg;

        public DhKnooplijnDak_Wand_Zijkant_Hellend_Dak_Opgaand_Werk(DhInstantie instantie)
            : base(instantie)
        {
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }
        private bool Analyseer()
        {
            foreach (var item in GeefOpbouwItems())
                if (item.Item1 == "OpenStrootVoeg") { mOpenStootVoeg = new DhKnoopLijnOnderdeelOpenStootVoeg(item.Item2); } ;



            return true;
        }
    }
}
