/*
 * Loads a post-processing recipe (.dhr) for a request through the base step's CacheGeometrie. The
 * request's SubMap and Relatie select the file under the project's Recepten folder. A blank
 * relation, a missing file or content that is not a DhReRecept all yield null.
 */
using Common.Logging;
using FenteNia;
using CylaZo.Sessie;
using DhDocument;

namespace CylaZo.Geometrie.Pijplijn
{
    public class NabewerkingsReceptGeometriePijplijnStap : GeometriePijplijnStap<object, DhReRecept>
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<NabewerkingsReceptGeometriePijplijnStap>();

        public NabewerkingsReceptGeometriePijplijnStap(SessieManager sessieManager)
        {
            SessieManager = sessieManager;

            CacheMananager = GeometrieCacheManager<DhReRecept, string>.MaakCacheManager("Nabewerkinsrecept", Performance.BlokOperatieType.Nabewerken);
        }

        public DhReRecept GeefRecept(NabewerkingsReceptGeometrieVerzoek verzoek)
        {
            // This step needs no upstream input, so the first delegate returns null. The second
            // delegate builds the recipe from the request alone.
            return CacheGeometrie(verzoek,
                () => null,
                _ => BepaalNabewerkingsRecept(verzoek));
        }

        private DhReRecept BepaalNabewerkingsRecept(NabewerkingsReceptGeometrieVerzoek verzoek)
        {
            // A null or empty relation yields no recipe and touches no file.
            if (string.IsNullOrEmpty(verzoek.Relatie))
            {
                return null;
            }
            var nabewerkingsReceptBestand = BestandZoeker.GeefBestandAbsoluut(
                System.IO.Path.Combine(SessieManager.ProjectDir, "Recepten"),
                verzoek.SubMap,
                verzoek.Relatie + ".dhr");
            DhReRecept nabewerkingsRecept = null;
            // When the file is absent, the null initial value is returned.
            if (System.IO.File.Exists(nabewerkingsReceptBestand))
            {
                var nabewerkingsReceptDocument = new FenteNiaDocument { BestandsNaam = nabewerkingsReceptBestand };
                m_Logger.Trace("Inlezen recept " + nabewerkingsReceptBestand);
                // The as-cast turns document content of any other type into null rather than an
                // exception.
                nabewerkingsRecept = nabewerkingsReceptDocument.Inhoud as DhReRecept;
            }
            return nabewerkingsRecept;
        }
    }
}
