/*
 * Chimney body made of one DhKnoopLijnOnderdeelMaatvast part built from the instance itself;
 * MaakGeometrie places that part at half the width, half the depth and the full height.
 */
using Stramien.Geometrie;
using Stramien.Gevel;

using LorsaLin;
using DhGeometrie;
using DhObject;
using FenteNia;
using GalreLin;

using DhGeometrieBewerkingen;

namespace Stramien.Schoorsteen
{
    public class DhSchoorsteen_doorvoer : DhSchoorsteen
    {
        public DhSchoorsteen_doorvoer(DhInstantie instantie) : base(instantie)
        {
            if (base.Analyseer())
            {
                // This private Analyseer hides the base one. The part is created only after the
                // base check returns true.
                Analyseer();
            }
        }

        #region methoden
        private new bool Analyseer()
        {
            mDoorvoerelement = new DhKnoopLijnOnderdeelMaatvast(Instantie);
            return true;
        }

        public DhGeGeometrie Geometrie
        {
            get
            {
                DhGeGeometrie brongeometrie = new DhGeGeometrie();
                return MaakGeometrie(brongeometrie);
            }
        }

        public override DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Without a part, the target is returned unchanged.
            if (mDoorvoerelement != null)
            {
                // For example, a width of 350, depth 500 and height 1200 give (175, 250, 1200).
                // The parent's shift of (-175, -250, …) then centres the part on the origin in x
                // and y.
                DhGePunt plaatsing = new DhGePunt(Breedte / 2.0, Diepte / 2.0, Hoogte);
                mDoorvoerelement.Plaats(doelGeometrie, new DhGeTransformatie(plaatsing), 1, (DhGeTransformatie)null);
            }
            return doelGeometrie;
        }
        #endregion methoden

        #region member variabelen
        private DhKnoopLijnOnderdeelMaatvast mDoorvoerelement;
        #endregion member variabelen
    }
}
