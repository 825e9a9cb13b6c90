/*
 * Key that identifies an object mapping by three Guids, with value equality and a hash computed
 * once at construction, so it can serve as a hash key.
 */
using System;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Sleutel voor een object-mapping.
    /// </summary>
    internal class DhDbObjectMappingKeyRec
    {
        internal Guid HoofdAlgObjectId;
        internal Guid HoofdEigenschapItemId;
        internal Guid MapAlgObjectId;
        internal int HashCode;

        internal DhDbObjectMappingKeyRec(Guid HoofdAlgObjectId, Guid HoofdEigenschapItemId, Guid MapAlgObjectId)
        {
            this.HoofdAlgObjectId = HoofdAlgObjectId;
            this.HoofdEigenschapItemId = HoofdEigenschapItemId;
            this.MapAlgObjectId = MapAlgObjectId;
            // XOR is order-independent, so keys with their ids swapped collide in hash, but Equals
            // still tells them apart.
            HashCode = HoofdAlgObjectId.GetHashCode() ^ HoofdEigenschapItemId.GetHashCode() ^ MapAlgObjectId.GetHashCode();
        }

        /// <summary>
        /// Leaves all ids empty and HashCode 0.
        /// </summary>
        internal DhDbObjectMappingKeyRec() { }

        public override int GetHashCode()
        {
            return HashCode;
        }

        public override bool Equals(object obj)
        {
            return obj is DhDbObjectMappingKeyRec && (this.HoofdAlgObjectId == ((DhDbObjectMappingKeyRec)obj).HoofdAlgObjectId && this.HoofdEigenschapItemId == ((DhDbObjectMappingKeyRec)obj).HoofdEigenschapItemId && this.MapAlgObjectId == ((DhDbObjectMappingKeyRec)obj).MapAlgObjectId);
        }
    }
}
