using DhGebouwModel;
using DhObject;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// Deze interface ondersteunt het aanmaken van een <see cref="DhInstantie"/> object.
    /// </summary>
    public interface IInstanceDefault
    {

        /// <summary>
        ///     Creates an instance in the building model.
        /// </summary>
        /// <param name="buildingModel">The building model.</param>
        /// <param name="searchModel">The search model.</param>
        /// <returns>The created instance.</returns>
        DhInstantie CreateInstance(DhInstantiesModel buildingModel, DhModel searchModel);
    }
}
