/*
 * Part whose extrusion is a single solid element rather than a copy of its 3D model. Both
 * overrides get the geometry through the base GeefExtrusieGeom, which merges definitions into the
 * target. They then wrap the solid from GeometrieBewerking in a new model, transform it and add it
 * to the target; a null geometry gives null and adds nothing.
 */
using System;

using DhGeometrie;
using DhObject;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelMastiek : DhKnoopLijnOnderdeelExtrusie
    {
        public const string OpbouwItemNaam = "mastiek";

        public DhKnoopLijnOnderdeelMastiek(DhInstantie instantie)
            : base(instantie)
        {
        }

        [Obsolete("GeefExtrusie(DhGeGeometrie doelgeom, double lengte, DhGeTransformatie trans) is deprecated, please use GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans ) instead.", false)]
        public override DhGeElementen GeefExtrusie(DhGeGeometrie doelgeom, double lengte, DhGeTransformatie trans)
        {
            // Going through GeefExtrusieGeom means the geometry is reset and rebuilt through
            // zetLengte before the solid is taken.
            DhGeGeometrie extrusieGeom = this.GeefExtrusieGeom(doelgeom, lengte);
            if (extrusieGeom == null)
            {
                return null;
            }
            DhGeElementen uitvoerModel = new DhGe3DModel();
            // The converted element is added as returned, with no type check on the result.
            uitvoerModel.Add(GeometrieBewerking.GeefMassiefElementUitModel3D(extrusieGeom, extrusieGeom.Model3D));
            uitvoerModel.Transformeer(trans);
            doelgeom.Model3D.AddRange(uitvoerModel);
            return uitvoerModel;
        }

        public override DhGeElementen GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans)
        {
            DhGeGeometrie extrusieGeom = this.GeefExtrusieGeom(doelgeom);
            if (extrusieGeom == null)
            {
                return null;
            }
            DhGeElementen uitvoerModel = new DhGe3DModel();
            uitvoerModel.Add(GeometrieBewerking.GeefMassiefElementUitModel3D(extrusieGeom, extrusieGeom.Model3D));
            uitvoerModel.Transformeer(trans);
            doelgeom.Model3D.AddRange(uitvoerModel);
            return uitvoerModel;
        }

        public double TopBreedte
        {
            get
            {
                return leesDoubleWaarde("topbreedte", 0);
            }
        }
    }
}
