/*
 * Places copies of a part's fixed-size model in a target geometry, optionally repeated. Plaats
 * merges definitions, transforms one template copy to the start position, then adds aantal copies,
 * moving the template by repetitie after each one. The double overload turns a distance into a
 * translation along x. Example: aantal 3 with repetitie 600 gives copies at offsets 0, 600 and
 * 1200 from the position.
 */
using DhObject;
using DhGeometrie;
using FenteNia;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelMaatvast : DhKnoopLijnOnderdeel
    {
        public DhKnoopLijnOnderdeelMaatvast(DhInstantie instantie)
            : base(instantie)
        {
        }

        public virtual DhGeElementen Plaats(DhGeGeometrie doelGeometrie, DhGeTransformatie positie, int aantal = 1, DhGeTransformatie repetitie = null)
        {
            if (IsOnderdeelObjectGeen)
            {
                // With no object, an empty model is returned and the target is untouched; an
                // aantal of 0 or less still merges definitions but adds no copies.
                return new DhGe3DModel(); ;
            }
            doelGeometrie.MergeDefinities(Geometrie);
            DhGe3DModel klos = Geometrie.Model3D.Copy() as DhGe3DModel;
            klos.Transformeer(positie);
            DhGe3DModel plaatsModel = new DhGe3DModel();
            for (int idxKlos = 0; idxKlos < aantal; idxKlos++)
            {
                // A fresh copy is added on every pass because the template itself is then moved in
                // place.
                plaatsModel.AddRange(klos.Copy() as DhGeElementen);
                if (repetitie != null)
                {
                    klos.Transformeer(repetitie);
                }
            }
            doelGeometrie.Model3D.AddRange(plaatsModel);
            return plaatsModel;
        }

        public virtual DhGeElementen Plaats(DhGeGeometrie doelGeometrie, DhGeTransformatie positie, int aantal, double repetitie)
        {
            DhGeTransformatie herhaalPositie = new DhGeTransformatie(new DhGePunt(repetitie, 0, 0));
            return Plaats(doelGeometrie, positie, aantal, herhaalPositie);
        }

        public virtual double HOHmaat
        {
            get
            {
                return leesDoubleWaarde("h.o.h. afstand", 0);
            }
        }

    }
}
