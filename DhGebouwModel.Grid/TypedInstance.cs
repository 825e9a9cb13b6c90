/*
 * Wraps a DhInstantie, storing it unchanged, and tags it with a marker type T.
 */
using DhObject;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// T appears in no member, so it only distinguishes wrappers at compile time.
    /// </summary>
    public class TypedInstance<T> : ITypedInstance<T> where T : IInstanceType
    {
        public DhInstantie Instance { get; }

        public TypedInstance(DhInstantie instance)
        {
            Instance = instance;
        }

        /// <summary>
        /// Returns the wrapped instance's text, so a null Instance throws here.
        /// </summary>
        public override string ToString() => Instance.ToString();
    }
}
