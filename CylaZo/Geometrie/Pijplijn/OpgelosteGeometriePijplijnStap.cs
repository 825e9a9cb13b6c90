/*
 * Produces knot-solved versions of the replaced-geometry meshes from
 * VervangenGeometriePijplijnStap, cached under the KnopenOplossen operation type. GeefGeometrie
 * hands CacheGeometrie a lambda that fetches the replaced meshes and one that runs
 * BerekenOpgelosteGeometrie. Null input gives an empty list, and any exception from solving is
 * logged and gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrieBewerkingen;
using Common.Logging;
using DhGeometrie;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
    public class OpgelosteGeometriePijplijnStap : GeometriePijplijnStap<List<Mesh>, List<Mesh>>
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<OpgelosteGeometriePijplijnStap>();
        private readonly VervangenGeometriePijplijnStap mVervangenGeometriePijplijnStap;

        public OpgelosteGeometriePijplijnStap(SessieManager sessieManager, VervangenGeometriePijplijnStap vervangenGeometriePijplijnStap)
        {
            SessieManager = sessieManager;
            mVervangenGeometriePijplijnStap = vervangenGeometriePijplijnStap;
            CacheMananager = GeometrieCacheManager<List<Mesh>, string>.MaakCacheManager("Opgeloste geometrie", BlokOperatieType.KnopenOplossen);
        }

        public List<Mesh> GeefGeometrie(VervangenGeometrieVerzoek verzoek)
        {
            return CacheGeometrie(verzoek, () =>
            {
                return mVervangenGeometriePijplijnStap.GeefGeometrie(verzoek);
            }, (vervangenGeometrie) =>
            {
                return BerekenOpgelosteGeometrie(verzoek, vervangenGeometrie);
            });
        }

        private List<Mesh> BerekenOpgelosteGeometrie(VervangenGeometrieVerzoek verzoek, List<Mesh> vervangenGeometrie)
        {
            // Null input from the previous step gives an empty list, not null. Null is kept for
            // the failure case below.
            if (vervangenGeometrie == null)
            {
                return new List<Mesh>();
            }

            try
            {
                // MapGeometry receives a function that runs DhGeKnoopOplosser.LosKnopenOp on a
                // copy of each geometry, so the input meshes' own geometry objects are not passed
                // to the solver.
                return vervangenGeometrie.MapGeometry(geom => DhGeKnoopOplosser.LosKnopenOp(geom.Copy() as DhGeGeometrie, true, true, true, false)).ToList();
            }
            catch (Exception ex)
            {
                var message = "Probleem bij oplossen geometrie: " + verzoek.Relatie;
                // Appends the message of the exception and of every inner exception. For example,
                // an exception A with inner exception B gives the header followed by
                // "\nA-message\nB-message".
                for(var thisEx = (ex as Exception); thisEx != null; thisEx = thisEx.InnerException)
                {
                    message += "\n" + thisEx.Message;
                }

                m_Logger.Error(message, ex);
            }
            return null;
        }
    }
}
