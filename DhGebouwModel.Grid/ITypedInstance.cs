using DhObject;

namespace DhGebouwModel.Grid
{
    /// <summary>
    ///     Interface for instance type.
    /// </summary>
    public interface ITypedInstance<out T>
        where T : IInstanceType
    {
        /// <summary>
        ///     Gets the instance.
        /// </summary>
        /// <value>
        ///     The instance.
        /// </value>
        DhInstantie Instance { get; }
    }
}
