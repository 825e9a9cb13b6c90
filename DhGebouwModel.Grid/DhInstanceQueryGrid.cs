using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhObject;
using GalreLin;
using System;
using System.Linq;

namespace DhGebouwModel.Grid
{
    public class DhInstanceQueryGrid
    {
        /// <summary>
        /// DHGBM-2455
        /// Haalt de oppervlakte van een wand excl gaten in m².
        /// Hiervan wordt de afwijkende alternatieve materialisatie gebruikt indien mogelijk, anders wordt de originele wand gebruikt.
        /// 
        /// DHGBM-2456
        /// Voor de originele wand worden de gaten van de hoofdwand en ALLE alternatieve materialisaties weggehaald
        /// </summary>
        public static double GetWallAreaMinusOpeningsInSquareMeters(DhInstantie instance)
        {
            // A building part (BD) is resolved to its grid parent; a
            // construction is used as is; any other class yields null and is rejected below.
            var wallInstance = instance.Klasse == DhDbKlasseEnum.BD ? ConstructionGeometry.GetGridParent(instance) :
                instance.Klasse == DhDbKlasseEnum.CON ? instance : null;

            // A construction used as facade or common wall sits under a further grid parent, so
            // one more step up is needed to reach the wall that owns the surface and openings.
            if (wallInstance != null && wallInstance.Klasse == DhDbKlasseEnum.Typeconstructie_Gebouwdeel)// walls used as facade- or common wall are no longer div 0
                wallInstance = ConstructionGeometry.GetGridParent(wallInstance);

            if (wallInstance == null)
                throw new DhException("Instance is not a wall construction or wall building part");

            var instantiesModel = instance.Model.InstantiesModel as DhInstantiesModel;

            // The first construction found among the wall's openings is treated as its alternative
            // materialisation; when one exists, its area is returned instead of the wall's own.
            var materialisation = instantiesModel.GeefSubInstantieInstanties(wallInstance.ObjectId, DhDbKlasseEnum.Typeconstructie_Basis, StructureItem.ConstructionOpenings).Cast<Guid>().Select(instantiesModel.GeefInstantie).FirstOrDefault();
            if (materialisation != null)
            {
                // The materialisation is passed in the first slot and the wall in the second, so
                // the wall's other openings are cut out of the materialisation's surface.
                return GetAlternativeMaterialisationAreaMinusOpeningsInSquareMeters(materialisation.Typed<IOpeningConstruction>(), wallInstance.Typed<IConstruction>());
            }


            var wallSurface = ConstructionGeometry.GetWorldSurface(wallInstance);
            var subInstances = InstanceTree.GetSubInstances(wallInstance, StructureItem.ConstructionOpenings);


            // Openings are merged before summing, so overlapping openings are subtracted only
            // once.
            var totalOpeningsArea = GetTotalOpeningsAreaInSquareMilliMeters(wallInstance.Typed<IConstruction>());
            var netArea = wallSurface.Oppervlakte() - totalOpeningsArea;
            // Geometry is in mm², so dividing twice by 1000 gives m²: 12,000,000 mm² of wall minus
            // 2,000,000 mm² of openings is 10 m².
            var areaInSquareMeters = netArea / 1000 / 1000;
            return areaInSquareMeters;
        }

        /// <summary>
        /// Returns the area of the union of all opening surfaces in mm²; with no openings the union
        /// is empty and the sum is 0.
        /// </summary>
        private static double GetTotalOpeningsAreaInSquareMilliMeters(ITypedInstance<IConstruction> construction)
        {
            var openings = construction.Openings();
            var openingsSurfaces = new DhGeOppervlakken();
            openingsSurfaces.AddRange(openings.Select(opening => ConstructionGeometry.GetWorldSurface(opening.Instance)));
            var vereniging = DhGeOppervlak.BepaalVereniging(openingsSurfaces);
            var sum = vereniging.Sum(surface => surface.Oppervlakte());
            return sum;
        }

        private static double GetAlternativeMaterialisationAreaMinusOpeningsInSquareMeters(ITypedInstance<IOpeningConstruction> alternativeMaterialisation, ITypedInstance<IConstruction> parent)
        {
            // The materialisation is itself one of the parent's openings, so it is left out;
            // otherwise it would subtract its own surface and leave nothing.
            var openings = parent.Openings().Where(opening => opening.Instance.ObjectId != alternativeMaterialisation.Instance.ObjectId).ToList();
            var openingsSurfaces = new DhGeOppervlakken();
            openingsSurfaces.AddRange(openings.Select(opening => ConstructionGeometry.GetWorldSurface(opening.Instance)));
            // Subtracting from the materialisation's surface means only openings overlapping it
            // reduce the result.
            var verschil = DhGeOppervlak.BepaalVerschil(ConstructionGeometry.GetWorldSurface(alternativeMaterialisation.Instance), openingsSurfaces);
            var sum = verschil.Sum(surface => surface.Oppervlakte());
            return sum / 1000 / 1000;
        }
    }
}
