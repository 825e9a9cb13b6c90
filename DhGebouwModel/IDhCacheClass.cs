using LorsaLin;

namespace DhGebouwModel
{
    /// <summary>
    /// Cache that can be emptied by its owner.
    /// </summary>
    public interface ICache
    {
        void Clear();
    }


    /// <summary>
    /// Interface naar de dh++.Net klassen zetten omdat deze nu nog niet ondersteund wordt in COM interfaces van VBA. 
    /// </summary>
    public interface IDhCacheClass
    {
        /// <summary>
        /// Same clearing as ICache, under a name reachable from VBA over COM.
        /// </summary>
        void ClearCache();
    }
}
