/*
 * Specialises the wall-type roof knot line for a roof edge. The default roof slope is zero and the
 * perpendicular roof direction is vertical (0,0,1). Its own analysis step does nothing and returns
 * true.
 */
using Stramien.Geometrie;
using GalreLin;
using DhObject;
using DhGeometrie;
using DhGebouwModel;
using LorsaLin;
using FenteNia;
using Stramien.Ruimte;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
	public abstract class DhKnooplijnDak_Wand_Dakrand : DhKnooplijnDak_Wand
    {
		public DhKnooplijnDak_Wand_Dakrand(DhInstantie instantie) : base(instantie) {
			if (base.Analyseer()) {
				Analyseer ();
			}
		}

		public override double DefaultDakHelling() {
			return 0.0;
		}

	    protected override DhGeRichting HaaksDakHoek
	    {
	        get { return new DhGeRichting(0, 0, 1); }
	    }

	    bool Analyseer() {
			return true;
		}
	}
}
