/*
 * Pipeline step exposing its block operation type and a cache directory that can be read-only or
 * cleared.
 */
using CylaZo.Performance;

namespace CylaZo.Geometrie.Pijplijn
{
    public interface IGeometriePijplijnStap
    {
        BlokOperatieType GeefOperatieType();

        void ZetCacheDirectory(string cacheDirectory, bool alleenLezen);

        void ClearCache();

        string GeefCacheDirectory();
    }
}
