/*
 * Builds a part's extruded geometry and adds a transformed copy of it to a target geometry.
 * GeefExtrusie first calls GeefExtrusieGeom, which merges the part's model definitions into the
 * target. It then copies the part's 3D model, transforms the copy and appends it to the target's
 * Model3D, returning the copy, or null when there is no geometry. The deprecated overloads reset
 * the geometry and set the length through zetLengte first; the current ones use the existing
 * Geometrie as is.
 */
using System;
using DhGeometrie;
using DhObject;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelExtrusie : DhKnoopLijnOnderdeel
    {
        public DhKnoopLijnOnderdeelExtrusie(DhInstantie instantie)
            : base(instantie)
        {
        } 
        [Obsolete("GeefExtrusie(DhGeGeometrie doelgeom, double lengte, DhGeTransformatie trans) is deprecated, please use GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans ) instead.", false)]
        public virtual DhGeElementen GeefExtrusie(DhGeGeometrie doelgeom, double lengte, DhGeTransformatie trans)
        {
            DhGeElementen uitvoerModel = null;
            DhGeGeometrie extrusieGeom = this.GeefExtrusieGeom(doelgeom, lengte);
            if (extrusieGeom != null)
            {
                // The transformation is applied to this copy rather than to the part's geometry;
                // if Copy does not yield a DhGe3DModel, the result is null and nothing is added to
                // the target.
                uitvoerModel = extrusieGeom.Model3D.Copy() as DhGe3DModel;
            }
            if (uitvoerModel != null)
            {
                uitvoerModel.Transformeer(trans);
                doelgeom.Model3D.AddRange(uitvoerModel);
            }
            return uitvoerModel;
        }
        public virtual DhGeElementen GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans)
        {
            DhGeElementen uitvoerModel = null;
            DhGeGeometrie extrusieGeom = this.GeefExtrusieGeom(doelgeom);
            if (extrusieGeom != null)
            {
                uitvoerModel = extrusieGeom.Model3D.Copy() as DhGe3DModel;
            }
            if (uitvoerModel != null)
            {
                uitvoerModel.Transformeer(trans);
                doelgeom.Model3D.AddRange(uitvoerModel);
            }
            return uitvoerModel;
        }
        [Obsolete("GeefExtrusieGeom(DhGeGeometrie doelgeom, double lengte) is deprecated, please use GeefExtrusieGeom(DhGeGeometrie doelgeom) instead.")]
        protected DhGeGeometrie GeefExtrusieGeom(DhGeGeometrie doelgeom, double lengte)
        {
            // The reset comes before zetLengte, whose returned geometry then becomes the extrusion
            // source.
            this.ResetGeometrie();
            DhGeGeometrie extrusieGeom = this.zetLengte(lengte);
            if (extrusieGeom != null)
            {
                // Definitions are merged before any placements are added, so the target can
                // resolve the codes that its new placements refer to.
                doelgeom.MergeDefinities(extrusieGeom);
            }
            return extrusieGeom;
        }
        protected DhGeGeometrie GeefExtrusieGeom(DhGeGeometrie doelgeom)
        {
            DhGeGeometrie extrusieGeom = this.Geometrie;
            if (extrusieGeom != null)
            {
                doelgeom.MergeDefinities(extrusieGeom);
            }
            return extrusieGeom;
        }
    }
}
