/*
 * Hash key for AlgObject cluster relation info, compared by the pair of cluster id and AlgObject
 * id: two keys are equal only when both ids match. The hash XORs the two id hashes once in the
 * constructor. A swapped pair therefore gets the same hash but Equals still tells it apart, and
 * neither id may change while the key is stored.
 */
using DhDbData.Info;

namespace DhDbData.Opdrachten.AlgObjectClusterRelatie
{
    internal class DhDbHashKeyAlgObjectClusterRelatie
    {
        internal DhDbInfoAlgObjectClusterRelatie Info;
        private int hashCode;

        internal DhDbHashKeyAlgObjectClusterRelatie(DhDbInfoAlgObjectClusterRelatie o)
        {
            Info = o;
            int AlgObjectClusterIdHash = Info.Record.AlgObjectClusterId.GetHashCode();
            int AlgObjectIdHash = Info.Record.AlgObjectId.GetHashCode();
            hashCode = AlgObjectClusterIdHash ^ AlgObjectIdHash;
        }

        public override bool Equals(object obj)
        {
            bool ret = false;

            if (obj is DhDbHashKeyAlgObjectClusterRelatie)
            {
                AldeRenAlgObjectClusterRelatie ro = ((DhDbHashKeyAlgObjectClusterRelatie)obj).Info.Record;
                ret = (ro.AlgObjectClusterId == Info.Record.AlgObjectClusterId)
                      && (ro.AlgObjectId == Info.Record.AlgObjectId);
            }

            return ret;
        }

        public override int GetHashCode()
        {
            return hashCode;
        }
    }
}
