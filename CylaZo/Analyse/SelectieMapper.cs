/*
 * Links the selectable placements of a house configuration to the construction instances of an
 * opened building model by comparing bounding boxes. Each part is expanded into one selectable
 * element per transformation, and each element's box is computed once from the session's selection
 * geometry. Each construction's box is then thickened if it is flat. An element matches a
 * construction when the two boxes overlap and their face areas are within a factor of two of each
 * other. The result holds one mapping per construction, and a mapping may list no elements.
 */
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using CylaZo.Geometrie;
using CylaZo.Sessie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public class SelectieMapper
    {
        public static SelectieMappings MapSelectie(WoningConfiguratie woningConfiguratie, DhGebouwModel.DhGebouwModel gebouwModel, Sessie.Sessie sessie)
        {
            // Returns null when there is no configuration, when the model is not a
            // DhInstantiesModel, or when that model is not opened.
            if (woningConfiguratie is null || (gebouwModel as DhInstantiesModel)?.HeeftModelGeopend != true)
            {
                return null;
            }

            var result = new SelectieMappings();

            var constructies = GeefConstructies(gebouwModel);

            Dictionary<SelecteerbaarElement, DhGeBoundingBox> selecteerbareElementen = GeefSelecteerbareElementen(woningConfiguratie).ToDictionary(elem => elem, elem => GeefBoundingBox(elem, sessie));

            foreach (DhInstantie constructie in constructies)
            {
                var constructieBoundingBox = DikOp(gebouwModel.GeefInstantieLokatie(constructie.ObjectId).BoundingBox);

                var overlappendeElementen = GeefOverlappendeElementen(constructieBoundingBox, selecteerbareElementen);

                result.Add(new SelectieMapping(overlappendeElementen, new List<DhInstantie> { constructie }));
            }

            return result;
        }

        /// <summary>
        /// Gives a flat box 400 units of thickness on each side along the first coordinate when
        /// Lengte is zero, otherwise along the second coordinate when Hoogte is zero; any other box
        /// is returned unchanged. Example: Lengte 0 at x=1000 becomes x 600 to 1400.
        /// </summary>
        private static DhGeBoundingBox DikOp(DhGeBoundingBox boundingBox, double hoeveelheid = 400)
        {
            if (boundingBox.Lengte < DhGePunt.PuntTolerantie)
            {
                return new DhGeBoundingBox(boundingBox.LinksOnderVoor - new DhGePunt(hoeveelheid, 0, 0), boundingBox.RechtsBovenAchter + new DhGePunt(hoeveelheid, 0, 0));
            }
            else if (boundingBox.Hoogte < DhGePunt.PuntTolerantie)
            {
                return new DhGeBoundingBox(boundingBox.LinksOnderVoor - new DhGePunt(0, hoeveelheid, 0), boundingBox.RechtsBovenAchter + new DhGePunt(0, hoeveelheid, 0));
            }

            return boundingBox;
        }

        /// <summary>
        /// Elements whose box is null are skipped because the null-conditional check yields false;
        /// the rest must overlap the construction's box and pass the size check.
        /// </summary>
        private static List<SelecteerbaarElement> GeefOverlappendeElementen(DhGeBoundingBox boundingBox, Dictionary<SelecteerbaarElement, DhGeBoundingBox> selecteerbareElementen) =>
            selecteerbareElementen.Keys.Select(elem => new { elem, elemBoundingBox = selecteerbareElementen[elem] })
                .Where(a => a.elemBoundingBox?.OverlaptRuim(boundingBox) ?? false)
                .Where(a => ZijnOngeveerEvenGroot(a.elemBoundingBox, boundingBox))
                .Select(a => a.elem)
                .ToList();

        /// <summary>
        /// Transforms every element of the Copy() result of the part's split-for-selection model by
        /// this placement's transformation and takes the combined box; returns null when the
        /// session gives no sub-model.
        /// </summary>
        private static DhGeBoundingBox GeefBoundingBox(SelecteerbaarElement selecteerbaarElement, Sessie.Sessie sessie)
        {
            var deelModel3D = sessie.BepaalDeelConfiguratieDeelmodel3D(selecteerbaarElement.WoningDeelConfiguratie, new DhGeDefinities(), GeometrieType.GesplitstVoorSelectie);
            if (deelModel3D is null)
            {
                return null;
            }

            var tmpModel = (DhGe3DModel)deelModel3D.Model.Copy();
            foreach (var tmpElement in tmpModel)
            {
                tmpElement.Transformeer(selecteerbaarElement.Transformatie);
            }

            return tmpModel.BoundingBox;
        }

        /// <summary>
        /// Builds one element for each pair of part and transformation, so a part without
        /// transformations adds none.
        /// </summary>
        private static List<SelecteerbaarElement> GeefSelecteerbareElementen(WoningConfiguratie woningConfiguratie)
            => woningConfiguratie.Delen.SelectMany(deel => deel.Transformaties, (deel, transformatie) => new SelecteerbaarElement(deel.VervangingsSleutel, transformatie, deel)).ToList();

        /// <summary>
        /// Resolves every construction id to its instance and drops the instances whose location is
        /// a DhGe0DElement.
        /// </summary>
        private static List<DhInstantie> GeefConstructies(DhInstantiesModel gebouwModel) => gebouwModel.GeefAlleConstructies().Cast<Guid>().Select(gebouwModel.GeefInstantie).Where(instantie => !(gebouwModel.GeefInstantieLokatie(instantie.ObjectId) is DhGe0DElement)).ToList();


        /// <summary>
        /// Multiplies the two largest of the three extents, which ignores the thinnest axis.
        /// Example: 3000 by 2400 by 10 gives 7,200,000.
        /// </summary>
        private static double BoundingBoxOppervlakte(DhGeBoundingBox boundingBox)
        {
            if (boundingBox == null)
                return 0;

            var assen = new List<double> { boundingBox.Lengte, boundingBox.Hoogte, boundingBox.Diepte }.OrderByDescending(x => x).ToList();
            return assen[0] * assen[1];
        }

        /// <summary>
        /// Accepts area ratios from 0.5 to 2. Example: 7,200,000 / 6,000,000 = 1.2 passes. A zero
        /// area in the divisor yields Infinity or NaN, and both fail the check.
        /// </summary>
        private static bool ZijnOngeveerEvenGroot(DhGeBoundingBox boundingBox1, DhGeBoundingBox boundingBox2)
        {
            double verhouding = BoundingBoxOppervlakte(boundingBox1) / BoundingBoxOppervlakte(boundingBox2);

            return verhouding >= 0.5 && verhouding <= 2;
        }
    }
}
