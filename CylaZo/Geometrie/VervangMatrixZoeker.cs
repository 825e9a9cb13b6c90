/*
 * Builds one VervangMatrix per room under the instance named "woning" and finds the matrix whose
 * sub-objects match an instance. The model constructor picks "woning" from the "gebouw" instances
 * and walks its rooms through GeefRuimtes. It keeps only rooms that have DhRuimteknoop
 * sub-instances and builds each matrix from those with "frame" and "hoogte".
 */
using DhGebouwModel;
using DhObject;
using Regelgeving;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// Zoekt een specifieke VervangMatrix op uit een collectie.
    /// </summary>
    public class VervangMatrixZoeker
    {
        /// <summary>
        /// Starts with an empty list, so ZoekVervangMatrix returns null until callers add matrices
        /// to Matrices.
        /// </summary>
        public VervangMatrixZoeker()
        {
            Matrices = new List<VervangMatrix>();
        }

        public VervangMatrixZoeker(DhInstantiesModel gebouwModel)
        {
            //Zoek 'woning' instantie
            var woningRuimte = gebouwModel
                .GeefAlleInstanties(DhBouwbesluitGlobaal.GeefDeelObjectIds("gebouw"))
                .Cast<Guid>()
                .Select(id => gebouwModel.GeefInstantie(id))
                .ToList()
                .FirstOrDefault
                    (instantie => instantie.Naam == "woning");

            //Alle ruimtes vallend onder woning
            var ruimteInstantieLists = GeefRuimtes(woningRuimte.ObjectId, gebouwModel)
                .Where(id => gebouwModel
                    .GeefInstantieSubInstanties(id, DorviNo.DhDbKlasseEnum.DhRuimteknoop).Cast<Guid>().Any())    //Enkel ruimtes waarvan rekenknopen onder zitten
                .Select(ruimteId => gebouwModel
                    .GeefInstantieSubInstanties(ruimteId, DorviNo.DhDbKlasseEnum.DhRuimteknoop).Cast<Guid>()
                    .Select(id => gebouwModel.GeefInstantie(id)).ToList());

            // Each matrix gets one room's node instances, in the order the model returns them.
            Matrices = ruimteInstantieLists.Select(instantieSet => new VervangMatrix(instantieSet, new[] { "frame", "hoogte" })).ToList();
        }

        public List<VervangMatrix> Matrices { get; }

        public VervangMatrix ZoekVervangMatrix(DhInstantie instantie)
        {
            // SequenceEqual needs the same elements in the same order, so a reordered set does not
            // match. Returns null when no matrix matches.
            return Matrices.FirstOrDefault(matrix => matrix.DeelObjecten.SequenceEqual(VervangMatrix.GeefDeelObjecten(instantie)));
        }

        /// <summary>
        /// Haalt alle ruimtes op die onder een specifieke ruimte (incl. de ruimte zelf) vallen in het gebouwmodel.
        /// </summary>
        private static IEnumerable<Guid> GeefRuimtes(Guid instantieId, DhInstantiesModel gebouwModel)
        {
            // Yields the group's own rooms first.
            var ruimtes = gebouwModel.GeefRuimtegroepRuimtes(instantieId);
            foreach (Guid instantieGuid in ruimtes)
            {
                yield return instantieGuid;
            }

            // Then recurses depth-first into each sub-group. The method is lazy, so the model is
            // only read when the result is enumerated.
            var subRuimtegroepen = gebouwModel.GeefRuimtegroepSubRuimtegroepen(instantieId);
            foreach (Guid ruimte in subRuimtegroepen.Cast<Guid>().SelectMany(ruimtegroep => GeefRuimtes(ruimtegroep, gebouwModel))
            ) { yield return ruimte; }
        }
    }
}
